/*
 * Runs a two-stage setup of a Norrivan Kard installation inside a parent dialog: a receiver first,
 * then a reader, both reached over the shared port SerialPort.serialPortRFID, and finally saves
 * the device and its user slots through SQLClass. Each stage puts a form in panelContainer and
 * runs a BackgroundWorker that probes for the device every two seconds. It then shows the detected
 * data and, on confirmation, runs a second worker that writes to the device and reports progress
 * into the shared controlProgreso. The receiver stage must come first, because it creates the
 * norrivanKard instance (keys and slot serials) that the reader stage writes and the final save
 * stores. Cancel flags are set from the UI and polled by the workers, and cancels and worker
 * failures end on one error screen.
 */
using BaseDeDatos;
using JaltaRia;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Windows.Forms;
using BrileTro.Properties;
using System.Threading;

namespace BrileTro.FormAltaDispositivo
{
    class NorrivanKardProgramming
    {
        //VARIABLES INTERFAZ PROCESO GENERICO
        private PictureBox iconTitle;
        private Label labelTitle;
        private Panel panelContainer;
        private Panel panelTitulo;
        /// <summary>
        /// Parent dialog: its acceso value goes into the saved device row, and salirDialogo closes
        /// it.
        /// </summary>
        FormAltaDispositivo padre;
        /// <summary>
        /// Codes passed to mostrarPantallaError, which hands them to FormConfigurationConfirm as
        /// its second argument; the receiver worker stores them in
        /// RespuestaConfiguracion.descripcionError.
        /// </summary>
        private struct ERRORES_NORRIVAN_KARD
        {
            public static int NO_ESCRITURA_USERKEY = 0;
            public static int NO_AUTENTICAR = 1;
            public static int NO_WRITE_CONFIG = 2;
            public static int ERROR_CARGA_USUARIOS = 3;
            public static int PROCESO_CANCELADO = 4;
        }

        /// <summary>
        /// This is the result of the receiver worker: a success flag and, on failure, an
        /// ERRORES_NORRIVAN_KARD code.
        /// </summary>
        private struct RespuestaConfiguracion
        {
            public bool finalizacionCorrecta;
            public int descripcionError;
        }

        //backgroundworker receptor
        private BackgroundWorker backgroundWorkerSearchReceiver;
        /// <summary>
        /// Written by the cancel button on the UI thread. The search worker reads it after each
        /// probe, and ReceptorKardEncontrado reads it and then does nothing, since the error screen
        /// is already shown.
        /// </summary>
        private bool cancelarBusquedareceptor = false;

        private BackgroundWorker backgroundWorkerConfigReceiver;
        /// <summary>
        /// Progress display for whichever configuration worker is running. Each
        /// ConfigurandoDispositivo method sets it before starting its worker, and it is fed a
        /// fraction from 0 to 1.
        /// </summary>
        private UserControlProgress controlProgreso;
        /// <summary>
        /// Set only after the user confirms a cancel; the receiver slot loop checks it before each
        /// write.
        /// </summary>
        private bool cancelarConfiguraciónReceptor;

        //backgroundworker lector


        private BackgroundWorker backgroundWorkerSearchReader;
        /// <summary>
        /// Reader counterpart of cancelarBusquedareceptor, set by cancelarDetectarLector and read
        /// by BuscarLectorKard and LectorKardEncontrado.
        /// </summary>
        private bool cancelarBusquedaLector;

        /// <summary>
        /// Installation built in ReceptorKardEncontrado. The receiver worker writes its user key
        /// and slot serials, the reader worker writes its reader key, and the final handler saves
        /// it, so it must exist before either configuration stage runs.
        /// </summary>
        private NorrivanKard norrivanKard;

        /// <summary>
        /// Only stores the parent's controls; nothing is shown until WaitingReceptorKard runs.
        /// panelContainer holds one step's form at a time, because each step clears it before
        /// adding its own.
        /// </summary>
        public NorrivanKardProgramming(PictureBox iconTitle, Label labelTitle, Panel panelTitulo, Panel panelContainer, FormAltaDispositivo padre)
        {
            this.iconTitle = iconTitle;
            this.labelTitle = labelTitle;
            this.panelTitulo = panelTitulo;
            this.panelContainer = panelContainer;
            this.padre = padre;
        }
        /// <summary>
        /// Entry point, with an event-handler signature: shows the search form, wires a new search
        /// worker to BuscarReceptorKard and ReceptorKardEncontrado, and starts it.
        /// </summary>
        public void WaitingReceptorKard(object sender, EventArgs e)
        {

            labelTitle.Text = Language.rm.GetString("BuscandoReceptorKard");
            iconTitle.Image = Resources.search_device;

            FormConnectDevice formSearchDispositive = new FormConnectDevice();
            formSearchDispositive.TopLevel = false;
            formSearchDispositive.BotonCancelar.Text = Language.rm.GetString("Cancelar");
            formSearchDispositive.BotonCancelar.Click += (obj, ev) => cancelarDetectarReceptor(obj, ev);
            formSearchDispositive.TextoDescripcion.Text = Language.rm.GetString("DescripcionConectarReceptor");

            panelContainer.Controls.Clear();
            panelContainer.Controls.Add(formSearchDispositive);
            formSearchDispositive.Show();

            backgroundWorkerSearchReceiver = new BackgroundWorker();
            backgroundWorkerSearchReceiver.DoWork += (s, ev) => BuscarReceptorKard(s, ev);
            backgroundWorkerSearchReceiver.RunWorkerCompleted += (s, ev) => ReceptorKardEncontrado(s, ev);

            iniciarBusquedaReceptorKard();
        }

        /// <summary>
        /// Shows the error screen at once. The worker sees the flag only after its current sleep
        /// and one more probe, up to about two seconds later.
        /// </summary>
        private void cancelarDetectarReceptor(object sender, EventArgs e)
        {
            cancelarBusquedareceptor = true;
            mostrarPantallaError(ERRORES_NORRIVAN_KARD.PROCESO_CANCELADO);
        }

        /// <summary>
        /// Starts the search worker. It must not already be running, since RunWorkerAsync throws on
        /// a busy BackgroundWorker. Called by WaitingReceptorKard and by the retry answers in
        /// ReceptorKardEncontrado.
        /// </summary>
        public void iniciarBusquedaReceptorKard()
        {
            backgroundWorkerSearchReceiver.RunWorkerAsync();
        }
        private void BuscarReceptorKard(object sender, DoWorkEventArgs e)
        {
            // The probe runs before the flag check, so each pass opens and closes the port once.
            // The worker ends with no result, so ReceptorKardEncontrado tells a found receiver
            // from a cancel only by the flag.
            while (!ComprobarReceptorConectadoTimer() && !cancelarBusquedareceptor)
            {
                Thread.Sleep(2000);
            }


        }
        /// <summary>
        /// Probe used by the search loop and by the retry path of the slot loop. It points the
        /// shared serialPortRFID at the detected port, opens it, reads the model and closes it,
        /// leaving the port configured but closed. It returns true only when the model's first two
        /// entries read "21" and "00"; no port, any other answer or any exception gives false.
        /// </summary>
        public bool ComprobarReceptorConectadoTimer()
        {
            try
            {
                if (SerialPort.DetectarExistePuertoRFIDNorrivan() >= 1)
                {
                    string portName = SerialPort.DetectarPortoRFIDNorrivan();

                    SerialPortComm.ConfigurePort(SerialPort.serialPortRFID, portName);
                    SerialPortComm.OpenSerialPort(SerialPort.serialPortRFID);
                    List<string> norrivanData = ReceiverFunctions.ReadModel(SerialPort.serialPortRFID);
                    SerialPortComm.CloseSerialPort(SerialPort.serialPortRFID);

                    // 0x21.ToString("X2") is the text "21", so the entries are compared as
                    // two-digit uppercase hex strings.
                    if (norrivanData[0] == 0x21.ToString("X2"))
                    {
                        if (norrivanData[1] == 0x00.ToString("X2"))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }


            }
            catch
            {
                return false;
            }
            return false;
        }



        /// <summary>
        /// Runs when the search worker ends. Unless the search was cancelled, it reads the model,
        /// configuration and serial from serialPortRFID and lists them. A receiver that passes the
        /// checks gets a new installation and the detected form, whose continue event leads to
        /// ConfigurandoDispositivoReceptor.
        /// </summary>
        private void ReceptorKardEncontrado(object sender, RunWorkerCompletedEventArgs e)
        {
            if (cancelarBusquedareceptor == false)
            {

                List<string> modelo = ReceiverFunctions.ReadModel(SerialPort.serialPortRFID);
                List<string> configuracion = ReceiverFunctions.ReadConfiguration(SerialPort.serialPortRFID);


                // Configuration entry 11 is hex in units of ten users: "0A" gives 10 * 10 = 100
                // slots, and "00" gives 0, in which case the slot loop later writes nothing.
                int numUsuarios = Convert.ToInt32(configuracion[11], 16) * 10;
                string serial;
                serial = ReceiverFunctions.ReadSerial(SerialPort.serialPortRFID);

                List<string[]> dataDispositvo = new List<string[]>();
                dataDispositvo.Add(new string[] { Language.rm.GetString("Dispositivo") + ":", Language.rm.GetString("ReceptorKard") });
                dataDispositvo.Add(new string[] { Language.rm.GetString("Modelo") + ":", "1 " + Language.rm.GetString("Rele") });
                dataDispositvo.Add(new string[] { Language.rm.GetString("Usuarios") + ":", numUsuarios.ToString() });
                dataDispositvo.Add(new string[] { "HW Version:", modelo[2] });
                dataDispositvo.Add(new string[] { "FW Version:", modelo[3] });
                dataDispositvo.Add(new string[] { "SN:", serial });

                // Entries 0 and 1 must both read "01" and the serial must not be all zeros;
                // otherwise the programming-error dialog is shown.
                if (configuracion[0] == "01" && configuracion[1] == "01" && serial != "00000000")
                {

                    if (configuracion[2] == "00")//comprobar que se puede configurar
                    {
                        // The serial text is parsed as hex, so "0001E240" gives 123456; the model
                        // string joins the first four model entries.
                        norrivanKard = crearInstalacionNorrivanKard(numUsuarios, Convert.ToInt32(serial, 16), modelo[0] + modelo[1] + modelo[2] + modelo[3]);

                        labelTitle.Text = Language.rm.GetString("ConfigurarReceptorKard");
                        iconTitle.Image = Resources.configure_device;

                        FormDispositivoDetectado formDispositivoDetectado = new FormDispositivoDetectado(dataDispositvo);
                        formDispositivoDetectado.TopLevel = false;
                        formDispositivoDetectado.OnContinuarConfiguracion += ConfigurandoDispositivoReceptor;

                        panelContainer.Controls.Clear();
                        panelContainer.Controls.Add(formDispositivoDetectado);
                        formDispositivoDetectado.Show();
                        return;

                    }
                    else
                    {
                        DialogoPersonalizado2botones d = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorYaConfigurado"));
                        d.ShowDialog();
                        // Retry waits two seconds and restarts the search worker, which ends in
                        // this handler again. Any other answer leaves the search screen in place
                        // with no worker running.
                        if (d.DialogResult == DialogResult.Retry)
                        {
                            Thread.Sleep(2000);
                            iniciarBusquedaReceptorKard();
                        }
                    }

                }
                else
                {
                    DialogoPersonalizado2botones d = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorErrorProgramacion"));
                    d.ShowDialog();
                    if (d.DialogResult == DialogResult.Retry)
                    {
                        Thread.Sleep(2000);
                        iniciarBusquedaReceptorKard();
                    }
                }

            }
        }

        /// <summary>
        /// Returns a value in [minimo, maximo) by reading four random bytes as an unsigned 32-bit
        /// number, taking it modulo the span and adding minimo. maximo must exceed minimo, since a
        /// zero span divides by zero. A span of 16777215 gives 0 to 16777214.
        /// </summary>
        private static int siguienteAleatorio(RandomNumberGenerator rng, int minimo, int maximo)
        {
            byte[] buffer = new byte[4];
            rng.GetBytes(buffer);
            uint valor = BitConverter.ToUInt32(buffer, 0);
            return minimo + (int)(valor % (uint)(maximo - minimo));
        }

        private NorrivanKard crearInstalacionNorrivanKard(int numeroUsuarios, int numeroSerie, string modelo)
        {
            RandomNumberGenerator generador = RandomNumberGenerator.Create();
            int high = siguienteAleatorio(generador, 0, 16777215);
            int low = siguienteAleatorio(generador, 0, 16777215);
            // The user key joins two 24-bit draws into 48 bits: high 1 and low 2 give
            // 0x000001000002, and X16 later pads it to 16 hex digits with four leading zeros.
            long claveUsuario = high;
            claveUsuario = claveUsuario << 24;
            claveUsuario += low;

            // The same generator serves all keys and slot serials, so they come from one stream.
            int high1 = siguienteAleatorio(generador, 0, 1048575);
            int mid = siguienteAleatorio(generador, 0, 1048575);
            int low2 = siguienteAleatorio(generador, 0, 16777215);

            // The reader key is built as text from five, five and six hex digits, 16 in all: 1, 2
            // and 3 give "0000100002000003", which parses as 0x100002000003.
            long claveLector = Convert.ToInt64(high1.ToString("X5") + mid.ToString("X5") + low2.ToString("X6"), 16);
            List<string> Nseries = new List<string>();

            // Draws one six-digit hex serial per user slot, from 0 to 0xFFFFFF; repeated values
            // are not removed.
            for (int i = 0; i < numeroUsuarios; i++)
            {
                string NserieUser = string.Format("{0:X6}", siguienteAleatorio(generador, 0, 0x1000000));
                Nseries.Add(NserieUser);
            }
            // The list is sorted as text; after that, index i is the serial written to receiver
            // slot i and saved for that slot.
            Nseries.Sort();
            NorrivanKard k = new NorrivanKard(0, Language.rm.GetString("Dispositivo") + " Norrivan Kard", numeroSerie, numeroUsuarios, 0, "Sin acceso", claveLector, claveUsuario, 1, modelo);
            k.NumerosSerie = Nseries;
            return k;
        }

        /// <summary>
        /// Continue handler of the receiver's detected form. If not cancelled, it starts a
        /// progress-reporting worker for the writes. If cancelled, it asks for confirmation: only
        /// OK sets the flag the slot loop checks and shows the error screen, and any other answer
        /// changes nothing.
        /// </summary>
        public void ConfigurandoDispositivoReceptor(bool canceled, UserControlProgress controlProgreso)
        {
            if (!canceled)
            {
                this.controlProgreso = controlProgreso;
                backgroundWorkerConfigReceiver = new BackgroundWorker();
                backgroundWorkerConfigReceiver.WorkerReportsProgress = true;
                backgroundWorkerConfigReceiver.DoWork += (s, ev) => bgwConfigReceiverDoWork(s, ev);
                backgroundWorkerConfigReceiver.ProgressChanged += (s, ev) => bgwConfigReceiverProgresChanged(s, ev);
                backgroundWorkerConfigReceiver.RunWorkerCompleted += (s, ev) => bgwConfigReceiverWorkerCompletd(s, ev);

                backgroundWorkerConfigReceiver.RunWorkerAsync();
            }
            else
            {
                DialogoPersonalizado2botonesConfirmacion d = new DialogoPersonalizado2botonesConfirmacion(2, Language.rm.GetString("ConfirmacioncancelarConfiguracion"));
                d.ShowDialog();
                if (d.DialogResult == DialogResult.OK)
                {
                    //cancelar
                    cancelarConfiguraciónReceptor = true;
                    mostrarPantallaError(ERRORES_NORRIVAN_KARD.PROCESO_CANCELADO);
                }
            }
        }

        /// <summary>
        /// Runs on the worker thread. The steps run in order: write the user key, authenticate with
        /// it, write the fixed configuration, then fill every slot. Each step needs the one before
        /// it to return "00", and the first step that fails sets its own error code and skips the
        /// rest.
        /// </summary>
        private void bgwConfigReceiverDoWork(object sender, DoWorkEventArgs e)
        {
            RespuestaConfiguracion respuesta = new RespuestaConfiguracion();
            respuesta.finalizacionCorrecta = true;

            //cargar clave de usuario
            string cargarClave = ReceiverFunctions.WriteUserKey(norrivanKard.ClaveUsuario.ToString("X16"), SerialPort.serialPortRFID);

            // Both keys go to the receiver as 16 hex digits, and success from the device is the
            // text "00".
            if (cargarClave == "00")
            {
                //enviar clave autenticacion inicial
                if (ReceiverFunctions.Autenticar(norrivanKard.ClaveUsuario.ToString("X16"), SerialPort.serialPortRFID) == "00")
                {
                    //escribir configuracion
                    if (ReceiverFunctions.WriteConfig("09", "00", "01", "00", "02", "04", "06", "08", "1111", "00", SerialPort.serialPortRFID) == "00")
                    {
                        // The port stays open for the whole slot loop and is closed once after it.
                        SerialPortComm.OpenSerialPort(SerialPort.serialPortRFID);
                        int numErrores = 0;
                        e.Result = false;



                        // A failed write repeats the same slot by stepping i back, up to four
                        // times, so a slot gets five tries before the user is asked. Trace:
                        // failures raise numErrores to 1, 2, 3 and 4, and the fifth failure finds
                        // 4 and shows the dialog. A success resets the count and reports i + 1
                        // slots done.
                        for (int i = 0; i < norrivanKard.NumeroUsuarios; i++)
                        {

                            // On cancel the port is closed and the receiver reset before leaving
                            // the loop; the close after the loop runs again.
                            if (cancelarConfiguraciónReceptor == true)
                            {
                                respuesta.finalizacionCorrecta = false;
                                respuesta.descripcionError = ERRORES_NORRIVAN_KARD.PROCESO_CANCELADO;
                                SerialPortComm.CloseSerialPort(SerialPort.serialPortRFID);
                                ReceiverFunctions.ResetReceiver(SerialPort.serialPortRFID);
                                break;
                            }

                            string Asignar = "";
                            try
                            {
                                // An exception from the write counts as a failed attempt, the same
                                // as an answer other than "00".
                                Asignar = ReceiverFunctions.WritePosition(i, norrivanKard.NumerosSerie[i], 0, 0, "02", "00", "00", "00", SerialPort.serialPortRFID);
                            }
                            catch
                            {
                                Asignar = "NO";
                            }

                            if (Asignar == "00")
                            {
                                numErrores = 0;
                                ((BackgroundWorker)sender).ReportProgress(i + 1);
                            }
                            else if (numErrores < 4)
                            {
                                i--;
                                numErrores++;
                            }
                            else
                            {
                                // Retry probes the receiver again and re-authenticates; any other
                                // answer stops the load with ERROR_CARGA_USUARIOS.
                                DialogoPersonalizado2botones d = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorVariosErrores"));
                                d.ShowDialog();
                                if (d.DialogResult == DialogResult.Retry)
                                {
                                    // The loop's port is closed so that the probe can configure it.
                                    SerialPortComm.CloseSerialPort(SerialPort.serialPortRFID);
                                    if (ComprobarReceptorConectadoTimer())
                                    {
                                        // The key as it was written and first authenticated.
                                        string authkey = norrivanKard.ClaveUsuario.ToString("X16");
                                        if (ReceiverFunctions.Autenticar(authkey, SerialPort.serialPortRFID) == "00")
                                        {
                                            // The port is reopened and the error count cleared
                                            // only when both the probe and the authentication
                                            // succeed, which gives the slot five fresh tries.
                                            SerialPortComm.OpenSerialPort(SerialPort.serialPortRFID);
                                            i--;
                                            numErrores = 0;
                                        }
                                        else
                                        {
                                            // Authentication failed: the slot is repeated with
                                            // numErrores still at 4, so its next failure brings
                                            // the dialog back at once.
                                            i--;
                                        }
                                    }
                                    else
                                    {
                                        // No receiver: the same slot is repeated, and asked for.
                                        i--;
                                    }
                                }
                                else
                                {
                                    // Any answer but Retry ends the load here, and the port is
                                    // closed after the loop.
                                    respuesta.finalizacionCorrecta = false;
                                    respuesta.descripcionError = ERRORES_NORRIVAN_KARD.ERROR_CARGA_USUARIOS;
                                    break;
                                }
                            }


                        }

                        SerialPortComm.CloseSerialPort(SerialPort.serialPortRFID);

                    }
                    else
                    {
                        respuesta.finalizacionCorrecta = false;
                        respuesta.descripcionError = ERRORES_NORRIVAN_KARD.NO_WRITE_CONFIG;
                    }
                }
                else
                {
                    respuesta.finalizacionCorrecta = false;
                    respuesta.descripcionError = ERRORES_NORRIVAN_KARD.NO_AUTENTICAR;
                }

            }
            else
            {
                respuesta.finalizacionCorrecta = false;
                respuesta.descripcionError = ERRORES_NORRIVAN_KARD.NO_ESCRITURA_USERKEY;
            }

            // Every normal return sets a RespuestaConfiguracion here, replacing the false set
            // before the loop.
            e.Result = respuesta;
        }
        private void bgwConfigReceiverProgresChanged(object sender, ProgressChangedEventArgs e)
        {
            // Slots done divided by the slot count: 25 of 100 gives 0.25.
            double percentage = (double)e.ProgressPercentage / norrivanKard.NumeroUsuarios;
            controlProgreso.setPercentage(percentage);
        }
        private void bgwConfigReceiverWorkerCompletd(object sender, RunWorkerCompletedEventArgs e)
        {
            // A worker that threw has no result: the load is shown as failed.
            if (e.Error != null)
            {
                mostrarPantallaError(ERRORES_NORRIVAN_KARD.ERROR_CARGA_USUARIOS);
                return;
            }
            // The cast holds because bgwConfigReceiverDoWork sets a RespuestaConfiguracion on
            // every path that returns normally.
            RespuestaConfiguracion respuesta = (RespuestaConfiguracion)e.Result;

            if (respuesta.finalizacionCorrecta)
            {
                // Success moves on to the reader stage with the same norrivanKard.
                WaitingLectorKard();
            }
            else
            {
                mostrarPantallaError(respuesta.descripcionError);
            }
        }
        /// <summary>
        /// Second stage, built like WaitingReceptorKard but with the reader's picture and text, its
        /// own search worker and its own cancel flag.
        /// </summary>
        public void WaitingLectorKard()
        {

            labelTitle.Text = Language.rm.GetString("BuscandoLectorKard");
            iconTitle.Image = Resources.search_device;

            FormConnectDevice formSearchDispositive = new FormConnectDevice();
            formSearchDispositive.TopLevel = false;
            formSearchDispositive.ImagenDispositivo.Image = Resources.norrivanKard;
            formSearchDispositive.BotonCancelar.Text = Language.rm.GetString("Cancelar");
            formSearchDispositive.BotonCancelar.Click += cancelarDetectarLector;
            formSearchDispositive.TextoDescripcion.Text = Language.rm.GetString("DescripcionConectarLector");

            panelContainer.Controls.Clear();
            panelContainer.Controls.Add(formSearchDispositive);
            formSearchDispositive.Show();

            backgroundWorkerSearchReader = new BackgroundWorker();
            backgroundWorkerSearchReader.DoWork += (s, ev) => BuscarLectorKard(s, ev);
            backgroundWorkerSearchReader.RunWorkerCompleted += (s, ev) => LectorKardEncontrado(s, ev);

            iniciarBusquedaLectorKard();
        }
        /// <summary>
        /// As for the receiver: the error screen is shown at once, and the search worker ends at
        /// its next check.
        /// </summary>
        private void cancelarDetectarLector(object sender, EventArgs e)
        {
            cancelarBusquedaLector = true;
            mostrarPantallaError(ERRORES_NORRIVAN_KARD.PROCESO_CANCELADO);
        }
        public void iniciarBusquedaLectorKard()
        {
            backgroundWorkerSearchReader.RunWorkerAsync();
        }
        private void BuscarLectorKard(object sender, DoWorkEventArgs e)
        {
            // Same polling as BuscarReceptorKard, using the reader probe.
            while (!ComprobarLectorConectadoTimer() && !cancelarBusquedaLector)
            {
                Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// Same as ComprobarReceptorConectadoTimer, but it reads the reader's model and expects
        /// "20" then "00".
        /// </summary>
        public bool ComprobarLectorConectadoTimer()
        {
            try
            {
                if (SerialPort.DetectarExistePuertoRFIDNorrivan() >= 1)
                {
                    string portName = SerialPort.DetectarPortoRFIDNorrivan();

                    SerialPortComm.ConfigurePort(SerialPort.serialPortRFID, portName);
                    SerialPortComm.OpenSerialPort(SerialPort.serialPortRFID);
                    List<string> norrivanData = ReceiverFunctions.ReadModelReader(SerialPort.serialPortRFID);
                    SerialPortComm.CloseSerialPort(SerialPort.serialPortRFID);

                    if (norrivanData[0] == 0x20.ToString("X2"))
                    {
                        if (norrivanData[1] == 0x00.ToString("X2"))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }


            }
            catch
            {
                return false;
            }
            return false;
        }
        private void LectorKardEncontrado(object sender, RunWorkerCompletedEventArgs e)
        {
            // A cancelled search already shows its error screen.
            if (cancelarBusquedaLector)
                return;

            // Unlike the receiver, no configuration check is made: any reader that passed the
            // probe gets the detected form.
            List<string> labelModelo = ReceiverFunctions.ReadModelReader(SerialPort.serialPortRFID);
            string serial = ReceiverFunctions.ReadSerialReader(SerialPort.serialPortRFID);

            List<string[]> dataDispositvo = new List<string[]>();
            dataDispositvo.Add(new string[] { Language.rm.GetString("Dispositivo") + ":", Language.rm.GetString("LectorKard") });
            dataDispositvo.Add(new string[] { "Modelo:", "" });
            dataDispositvo.Add(new string[] { "HW Version:", labelModelo[2] });
            dataDispositvo.Add(new string[] { "FW Version:", labelModelo[3] });
            dataDispositvo.Add(new string[] { "SN:", serial });

            FormDispositivoDetectado formDispositivoDetectado = new FormDispositivoDetectado(dataDispositvo);
            formDispositivoDetectado.TopLevel = false;
            formDispositivoDetectado.OnContinuarConfiguracion += ConfigurandoDispositivoLector;
            formDispositivoDetectado.changeImageDevice(Resources.norrivanKard);

            panelContainer.Controls.Clear();
            panelContainer.Controls.Add(formDispositivoDetectado);
            formDispositivoDetectado.Show();

        }

        /// <summary>
        /// Reuses the backgroundWorkerConfigReceiver field for the reader worker. A cancel here
        /// shows the error screen without asking for confirmation.
        /// </summary>
        public void ConfigurandoDispositivoLector(bool cancelado, UserControlProgress controlProgreso)
        {
            if (!cancelado)
            {
                this.controlProgreso = controlProgreso;
                backgroundWorkerConfigReceiver = new BackgroundWorker();
                backgroundWorkerConfigReceiver.WorkerReportsProgress = true;
                backgroundWorkerConfigReceiver.DoWork += (s, ev) => bgwConfigReaderDoWork(s, ev);
                backgroundWorkerConfigReceiver.ProgressChanged += (s, ev) => bgwConfigReaderProgresChanged(s, ev);
                backgroundWorkerConfigReceiver.RunWorkerCompleted += (s, ev) => bgwConfigReaderWorkerCompletd(s, ev);

                backgroundWorkerConfigReceiver.RunWorkerAsync();
            }
            else
            {
                mostrarPantallaError(ERRORES_NORRIVAN_KARD.PROCESO_CANCELADO);
            }
        }
        private void bgwConfigReaderDoWork(object sender, DoWorkEventArgs e)
        {
            // Whether the reader took its key is the result.
            e.Result = ReceiverFunctions.writeKeyLector(ReceiverFunctions.reordenarDato(norrivanKard.ClaveLector.ToString("X12")), SerialPort.serialPortRFID) == "00";

            // The bar is paced by time, not by the device, which has already answered by this
            // point: 100 steps of 20 ms, about two seconds, then one more second; the last value
            // reported is 99.
            for (int i = 0; i < 100; i++)
            {
                ((BackgroundWorker)sender).ReportProgress(i);
                Thread.Sleep(20);
            }

            Thread.Sleep(1000);

        }
        private void bgwConfigReaderProgresChanged(object sender, ProgressChangedEventArgs e)
        {
            // 99 of 100 gives 0.99, so this bar stops just short of full.
            double percentage = (double)e.ProgressPercentage / 100;
            controlProgreso.setPercentage(percentage);
        }
        private void bgwConfigReaderWorkerCompletd(object sender, RunWorkerCompletedEventArgs e)
        {
            // A reader that did not take its key leaves the device unsaved.
            if (e.Error != null || !(bool)e.Result)
            {
                mostrarPantallaError(ERRORES_NORRIVAN_KARD.ERROR_CARGA_USUARIOS);
                return;
            }
            // Saves the device row with both keys and the parent's acceso value; the returned id
            // links the slot rows. This insert is made before the transaction begins.
            int idActual = SQLClass.insertarNorrivanKard(norrivanKard.Nombre, norrivanKard.NumeroSerie, norrivanKard.NumeroUsuarios, norrivanKard.Modelo, padre.acceso, norrivanKard.ClaveLector, 1, norrivanKard.ClaveUsuario);


            // Only the slot inserts are grouped between beginTransaction and endTransaction.
            SQLClass.beginTransaction();

            for (int i = 0; i < norrivanKard.NumeroUsuarios; i++)
            {
                // Each slot serial is stored as its number: "00A1F3" is stored as 41459.
                SQLClass.insertarPosicion(Convert.ToInt32(norrivanKard.NumerosSerie[i], 16), idActual);
            }

            SQLClass.endTransaction();

            labelTitle.Text = Language.rm.GetString("ConfiguracionFinalizada");
            panelTitulo.BackColor = System.Drawing.Color.FromArgb(168, 168, 168);
            // The first argument is 0 for success and 1 for error; on error the second argument
            // carries an ERRORES_NORRIVAN_KARD code.
            FormConfigurationConfirm formConfigurationConfirm = new FormConfigurationConfirm(0, 0, 0);
            formConfigurationConfirm.TopLevel = false;
            // Exit closes the parent through salirDialogo, the same as from the error screen.
            formConfigurationConfirm.ButtonSalir.Click += (obj, ev) => salirDialogo(obj, ev);
            panelContainer.Controls.Clear();
            panelContainer.Controls.Add(formConfigurationConfirm);
            formConfigurationConfirm.Show();
        }


        /// <summary>
        /// Replaces whatever form panelContainer holds. It is called from the cancel buttons, the
        /// cancel confirmation and the completion handlers.
        /// </summary>
        private void mostrarPantallaError(int tipoError)
        {
            labelTitle.Text = Language.rm.GetString("ConfiguracionFinalizada");
            panelTitulo.BackColor = System.Drawing.Color.FromArgb(168, 168, 168);
            // Every failure and every cancel ends on this screen, with the code from
            // ERRORES_NORRIVAN_KARD.
            FormConfigurationConfirm formConfigurationConfirm = new FormConfigurationConfirm(1, tipoError, 0);
            formConfigurationConfirm.TopLevel = false;
            formConfigurationConfirm.ButtonSalir.Click += (obj, ev) => salirDialogo(obj, ev);
            panelContainer.Controls.Clear();
            panelContainer.Controls.Add(formConfigurationConfirm);
            formConfigurationConfirm.Show();
        }

        private void salirDialogo(object sender, EventArgs e)
        {
            // Setting DialogResult on a form shown with ShowDialog closes it. OK is returned after
            // both success and failure, so the caller cannot tell them apart by this value.
            padre.DialogResult = DialogResult.OK;
        }
    }
}
