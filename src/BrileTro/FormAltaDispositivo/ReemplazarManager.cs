/*
 * Drives the replacement of a receiver as a series of screens inside panelContainer. A connect
 * screen shows while a background worker polls the serial port every two seconds. Once a receiver
 * answers with its model, a detected-device screen appears, and the run ends on a confirm or error
 * screen. The found handler checks the receiver's configuration entries and loads the replaced
 * device's key and serial-number list into jaltaRia; a second worker then writes user key,
 * authentication, configuration and one serial per position while reporting progress. The workers
 * and the UI handlers share the cancel flags, jaltaRia, modeloReceptor and serial, and on a good
 * load the device row is updated with the new model and serial.
 */
using BrileTro.FormConfigurarDispositivo;
using JaltaRia;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace BrileTro.FormAltaDispositivo
{
    /// <summary>
    /// One instance handles one run; the search must reach ReceptorManagerEncontrado before
    /// ConfigurandoDispositivoReceptor runs, because the load worker reads jaltaRia, which only the
    /// found handler fills.
    /// </summary>
    class ReemplazarManager  
    {
        public delegate void FinalizarConfiguracion();
        /// <summary>
        /// Raised only from salirDialogo, when the user leaves the final confirm or error screen;
        /// with no subscriber nothing happens.
        /// </summary>
        public event FinalizarConfiguracion OnFinalizarConfiguracion;
        private PictureBox iconTitle;
        private Label labelTitle;
        private Panel panelContainer, panelTitulo;
        private FormReemplazarDispositivo padre;
        private Dispositivo dispositivo;
        /// <summary>
        /// Receiver serial as hex text, read in the found handler and parsed base 16 when the
        /// device row is updated after a good load.
        /// </summary>
        private string serial;
        /// <summary>
        /// ReadModel fields of the receiver; indexes 0 to 3 are used, so the list must have at
        /// least four entries once a receiver is found.
        /// </summary>
        private List<string> modeloReceptor;

        //Buscar Receptor
        private BackgroundWorker backgroundWorkerSearchReceiver;
        /// <summary>
        /// Set by the connect screen's cancel button; the poll loop stops on it and the found
        /// handler then does nothing. Nothing in this class clears it again.
        /// </summary>
        private Boolean cancelarBusquedareceptor = false;
        //Configurar Receptor
        private BackgroundWorker backgroundWorkerConfigReceiver;
        private UserControlProgress controlProgreso;
        /// <summary>
        /// Read by the load worker before each position write; set from the UI thread when the user
        /// confirms cancelling.
        /// </summary>
        private bool cancelarConfiguraciónReceptor = false;

        /// <summary>
        /// Device record loaded from the database in the found handler; it supplies ClaveUsuario,
        /// NumeroUsuarios and NumerosSerie to the load worker and the progress handler.
        /// </summary>
        JaltaRia jaltaRia;

        /// <summary>
        /// Only stores the device and the form's controls; nothing is shown until
        /// iniciarBusquedaReceptorManager is called.
        /// </summary>
        public ReemplazarManager(Dispositivo dispositivo, PictureBox iconTitle, Label labelTitle, Panel panelTitulo, Panel panelContainer, FormReemplazarDispositivo padre)
        {
            this.dispositivo = dispositivo;
            this.iconTitle = iconTitle;
            this.labelTitle = labelTitle;
            this.panelTitulo = panelTitulo;
            this.panelContainer = panelContainer;
            this.padre = padre;
        }


        /// <summary>
        /// Replaces whatever panelContainer holds with the connect screen and builds a fresh search
        /// worker on each call, so a retry from the found handler gets a new worker rather than
        /// restarting a finished one.
        /// </summary>
        public void WaitingReceptor()
        {
            labelTitle.Text = Language.rm.GetString("BuscandoReceptorKode");
            iconTitle.Image = Properties.Resources.search_device;

            FormConnectDevice fdevice = new FormConnectDevice();
            // A Form must stop being top-level before it can be added as a child control of the
            // panel.
            fdevice.TopLevel = false;
            fdevice.BotonCancelar.Click += cancelarDetectarReceptor;
            fdevice.ImagenDispositivo.Image = Properties.Resources.receptoreKode;
            fdevice.TextoDescripcion.Text = Language.rm.GetString("DescripcionBuscarKode");
            panelContainer.Controls.Clear();
            panelContainer.Controls.Add(fdevice);
            fdevice.Show();

            backgroundWorkerSearchReceiver = new BackgroundWorker();
            backgroundWorkerSearchReceiver.DoWork += BuscarReceptorManager;
            backgroundWorkerSearchReceiver.RunWorkerCompleted += ReceptorManagerEncontrado;
            backgroundWorkerSearchReceiver.RunWorkerAsync();
        }

        /// <summary>
        /// The poll loop sees the flag within one two-second sleep and ends;
        /// ReceptorManagerEncontrado then skips its work because the flag is set.
        /// </summary>
        private void cancelarDetectarReceptor(object sender, EventArgs e)
        {
            cancelarBusquedareceptor = true;
            mostrarPantallaError(ERRORES_JALTARIA.PROCESO_CANCELADO);
        }

        public void iniciarBusquedaReceptorManager()
        {
            WaitingReceptor();
        }

        /// <summary>
        /// Runs on the worker thread: probes, then sleeps two seconds between probes, so a receiver
        /// that is plugged in is noticed within about two seconds plus the probe time. It ends only
        /// on a successful probe or on cancel.
        /// </summary>
        private void BuscarReceptorManager(object sender, DoWorkEventArgs e)
        {
            while (!ComprobarReceptorManagerConectadoTimer() && !cancelarBusquedareceptor)
            {
                Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// Configures SerialPort.serialPort for the first detected receiver port, opens it, asks
        /// for the model and closes it again. Returns true only if the model list came back
        /// non-empty, and false when no port is found or any step throws. The later reads go
        /// through that same configured port object.
        /// </summary>
        public bool ComprobarReceptorManagerConectadoTimer()
        {
            try
            {
                // A count of at least one means a candidate port exists; with zero the method
                // falls through to the final return false.
                if (SerialPort.DetectarExistePortoReceptorManagerNorrivan() >= 1)
                {
                    String portName = SerialPort.DetectarPortoReceptorNorrivan();
                    //Inicializamos la comunicación
                    SerialPortComm.ConfigurePort(SerialPort.serialPort, portName);
                    SerialPortComm.OpenSerialPort(SerialPort.serialPort);
                    List<String> existeReceptor = ReceiverFunctions.ReadModel(SerialPort.serialPort);
                    SerialPortComm.CloseSerialPort(SerialPort.serialPort);
                    if (existeReceptor.Count != 0)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch
            {
                // A read that threw leaves the port open; it is closed so the next probe can
                // configure it again.
                SerialPortComm.CloseSerialPort(SerialPort.serialPort);
                return false;
            }
            return false;
        }

        /// <summary>
        /// Runs when the search worker ends, whether it found a receiver or was cancelled; with
        /// cancel set it does nothing. Otherwise it reads model, configuration and serial from the
        /// receiver, lists them, and decides between continuing, retrying or cancelling.
        /// </summary>
        private void ReceptorManagerEncontrado(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!cancelarBusquedareceptor)
            {
                // The model is read again here because the probe's result is not kept.
                modeloReceptor = ReceiverFunctions.ReadModel(SerialPort.serialPort);

                List<String> datosDispositivo = ReceiverFunctions.ReceiverModelStringByID(modeloReceptor[0], modeloReceptor[1]);
                List<String> configuracionReceptor = ReceiverFunctions.ReadConfiguration(SerialPort.serialPort);
                // Entry 11 of the configuration is hex and counts users in tens: for example "0A"
                // gives 10, and times 10 gives 100.
                int numeroUsuariosReceptor = Convert.ToInt32(configuracionReceptor[11], 16) * 10;
                serial = ReceiverFunctions.ReadSerial(SerialPort.serialPort);
                List<string[]> detectedDevice = new List<string[]>();
                detectedDevice.Add(new String[] { Language.rm.GetString("Dispositivo") + ":", datosDispositivo[0] });
                detectedDevice.Add(new String[] { Language.rm.GetString("Modelo") + ":", datosDispositivo[1] });
                detectedDevice.Add(new String[] { Language.rm.GetString("Usuarios") + ":", numeroUsuariosReceptor.ToString() });
                detectedDevice.Add(new String[] { "HW Version:", modeloReceptor[2] });
                detectedDevice.Add(new String[] { "FW Version:", modeloReceptor[3] });
                detectedDevice.Add(new String[] { "SN:", serial });

                //Controlar si es de OK
                if (configuracionReceptor[0] == "01" &&
                    configuracionReceptor[1] == "01" && serial != "00000000")
                {
                    // Only "00" in entry 2 lets the replacement go on; any other value is treated
                    // as an already configured receiver.
                    if (configuracionReceptor[2] == "00")
                    {
                        // The key and the position serial numbers come from the database record of
                        // the device being replaced, not from the receiver.
                        jaltaRia = BaseDeDatos.SQLClass.getDispositivoManager(dispositivo.IdDispositivo);
                        jaltaRia.NumerosSerie = BaseDeDatos.SQLClass.getNumerosSeriePosicion(dispositivo.IdDispositivo);
                        labelTitle.Text = Language.rm.GetString("ConfigurarReceptorKode");
                        iconTitle.Image = Properties.Resources.configure_device;
                        FormDispositivoDetectado detected = new FormDispositivoDetectado(detectedDevice);
                        detected.TopLevel = false;
                        // The detected screen calls back with a cancel flag and the progress
                        // control that the load worker will update.
                        detected.OnContinuarConfiguracion += ConfigurandoDispositivoReceptor;
                        detected.changeImageDevice(Utiles.getImagenReceptor(modeloReceptor[0], modeloReceptor[2]));
                        panelContainer.Controls.Clear();
                        panelContainer.Controls.Add(detected);
                        detected.Show();
                    }
                    else
                    {
                        DialogoPersonalizado2botones dialog = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorYaConfigurado"));
                        dialog.ShowDialog();
                        // Retry waits two seconds and starts a new search; any other answer ends
                        // on the cancelled error screen.
                        if (dialog.DialogResult == DialogResult.Retry)
                        {
                            Thread.Sleep(2000);
                            iniciarBusquedaReceptorManager();
                        }
                        else
                        {
                            mostrarPantallaError(ERRORES_JALTARIA.PROCESO_CANCELADO);
                        }
                    }
                }
                else
                {
                    DialogoPersonalizado2botones dialog = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorErrorProgramacion"));
                    dialog.ShowDialog();
                    if (dialog.DialogResult == DialogResult.Retry)
                    {
                        Thread.Sleep(2000);
                        iniciarBusquedaReceptorManager();
                    }
                    else
                    {
                        mostrarPantallaError(ERRORES_JALTARIA.PROCESO_CANCELADO);
                    }
                }
            }
        }

        /// <summary>
        /// Callback from the detected screen. If not cancelled, it keeps the progress control and
        /// starts the load worker. If cancelled, it asks for confirmation; only an OK answer sets
        /// the cancel flag and shows the cancelled screen, and any other answer changes nothing.
        /// </summary>
        public void ConfigurandoDispositivoReceptor(bool canceled, UserControlProgress controlProgreso)
        {
            if (!canceled)
            {
                this.controlProgreso = controlProgreso;
                //Procedemos a la configuracion del dispositivo cargando los datos en el receptor
                backgroundWorkerConfigReceiver = new BackgroundWorker();
                backgroundWorkerConfigReceiver.WorkerReportsProgress = true;
                backgroundWorkerConfigReceiver.DoWork += bgwConfigReceiverDoWork;
                backgroundWorkerConfigReceiver.ProgressChanged += bgwConfigReceiverProgresChanged;
                backgroundWorkerConfigReceiver.RunWorkerCompleted += bgwConfigReceiverWorkerCompletd;
                backgroundWorkerConfigReceiver.RunWorkerAsync();

            }
            else
            {
                DialogoPersonalizado2botonesConfirmacion dialog = new DialogoPersonalizado2botonesConfirmacion(2, Language.rm.GetString("ConfirmacioncancelarConfiguracion"));
                dialog.ShowDialog();
                if (dialog.DialogResult == DialogResult.OK)
                {
                    //Cancelar operación
                    cancelarConfiguraciónReceptor = true;
                    mostrarPantallaError(ERRORES_JALTARIA.PROCESO_CANCELADO);
                }
            }
        }
        /// <summary>
        /// Load worker result, boxed into e.Result; descripcionError holds an ERRORES_JALTARIA code
        /// and is read only when finalizacionCorrecta is false.
        /// </summary>
        private struct RespuestaConfiguracion
        {
            public Boolean finalizacionCorrecta;
            public int descripcionError;
        }
        //Segundo plano que envia por serial los parametros de la norrivan manager
        private void bgwConfigReceiverDoWork(object sender, DoWorkEventArgs e)
        {
            // Each step must answer "00" before the next runs: user key, authentication,
            // configuration, then position writes; the first step that fails sets its own error
            // code and skips the rest. The key goes as 16 uppercase hex digits, for example 255
            // becomes "00000000000000FF".
            RespuestaConfiguracion respuesta = new RespuestaConfiguracion();
            respuesta.finalizacionCorrecta = true;

            String userKeyResult = ReceiverFunctions.WriteUserKey(jaltaRia.ClaveUsuario.ToString("X16"), SerialPort.serialPort);
            if (userKeyResult == "00")
            {
                //Guardar la key
                String autenticarResult = ReceiverFunctions.Autenticar(jaltaRia.ClaveUsuario.ToString("X16"), SerialPort.serialPort);
                if (autenticarResult == "00")
                {
                    String configResult = ReceiverFunctions.WriteConfig("09", "00", "01", "00", "02", "04", "06", "08", "1111", "00", SerialPort.serialPort);
                    if (configResult == "00")
                    {
                        // The port stays open for the whole position loop and is closed after it.
                        SerialPortComm.OpenSerialPort(SerialPort.serialPort);
                        //Escribimos cada uno de los serial number en la posicion de memoria que le corresponde
                        int intentos = 0;
                        e.Result = true;
                        // Position i receives NumerosSerie[i], for i from 0 to NumeroUsuarios-1.
                        for (int i = 0; i < jaltaRia.NumeroUsuarios; i++)
                        {
                            // Checked once per position, so a cancel takes effect before the next
                            // write; the receiver is reset after the port is closed.
                            if (cancelarConfiguraciónReceptor)//Cancelar la operación
                            {
                                respuesta.finalizacionCorrecta = false;
                                respuesta.descripcionError = ERRORES_JALTARIA.PROCESO_CANCELADO;
                                SerialPortComm.CloseSerialPort(SerialPort.serialPort);
                                ReceiverFunctions.ResetReceiver(SerialPort.serialPort);
                                break;
                            }
                            else
                            {

                                String writePositionResult = "";
                                try
                                {
                                    writePositionResult = ReceiverFunctions.WritePosition(i, jaltaRia.NumerosSerie[i], 0, 0, "02", "00", "00", "00", SerialPort.serialPort);
                                }
                                catch
                                {
                                    // A write that throws counts as a failed write and goes
                                    // through the same retry path.
                                    writePositionResult = "NO";
                                }
                                if (writePositionResult == "00")
                                {
                                    // Success clears the retry counter and reports i+1 positions
                                    // done; for example, after index 24 of 50 the progress handler
                                    // gets 25, that is 0.5.
                                    intentos = 0;
                                    ((BackgroundWorker)sender).ReportProgress(1 + i);
                                }
                                else
                                {
                                    // A position is tried up to five times in a row: i-- undoes
                                    // the loop's i++ so the same i is written again, and intentos
                                    // counts 1 to 4 before the user is asked.
                                    if (intentos < 4)
                                    {
                                        //Reintentamos escribir esa posición
                                        i--;
                                        intentos++;
                                    }
                                    else
                                    {
                                        // After five failures the user chooses between reaching
                                        // the receiver again and ending the load with
                                        // ERROR_CARGA_USUARIOS.
                                        DialogoPersonalizado2botones dialog = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorVariosErrores"));
                                        dialog.ShowDialog();
                                        if (dialog.DialogResult == DialogResult.Retry)
                                        {
                                            // The loop's port is closed so that the probe can
                                            // configure it.
                                            SerialPortComm.CloseSerialPort(SerialPort.serialPort);
                                            if (ComprobarReceptorManagerConectadoTimer())
                                            {
                                                String autenticarResult2 = ReceiverFunctions.Autenticar(jaltaRia.ClaveUsuario.ToString("X16"), SerialPort.serialPort);
                                                // On good authentication the port is reopened and
                                                // the counter cleared, so the position again gets
                                                // five tries.
                                                if (autenticarResult2 == "00")
                                                {
                                                    SerialPortComm.OpenSerialPort(SerialPort.serialPort);
                                                    //Volver a iniciar la comunicación con la norrivan Manager
                                                    i--;
                                                    intentos = 0;
                                                }
                                                else
                                                {
                                                    // Authentication failed: the position is retried but
                                                    // intentos stays at 4, so one more failure goes
                                                    // straight back to this dialog.
                                                    i--;
                                                }

                                            }
                                            else
                                            {
                                                // No receiver: the same position is written again,
                                                // and asked for.
                                                i--;
                                            }
                                        }
                                        else
                                        {
                                            respuesta.finalizacionCorrecta = false;
                                            respuesta.descripcionError = ERRORES_JALTARIA.ERROR_CARGA_USUARIOS;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        // Closes the port on every way out of the loop, including after the cancel
                        // branch has already closed it.
                        SerialPortComm.CloseSerialPort(SerialPort.serialPort);
                    }
                    else
                    {
                        respuesta.finalizacionCorrecta = false;
                        respuesta.descripcionError = ERRORES_JALTARIA.NO_WRITE_CONFIG;
                    }
                }
                else
                {
                    respuesta.finalizacionCorrecta = false;
                    respuesta.descripcionError = ERRORES_JALTARIA.NO_AUTENTICAR;
                }
            }
            else
            {
                respuesta.finalizacionCorrecta = false;
                respuesta.descripcionError = ERRORES_JALTARIA.NO_ESCRITURA_USERKEY;
            }
            // Replaces the true set before the loop; the completion handler receives this struct
            // unless the worker threw.
            e.Result = respuesta;
        }

        /// <summary>
        /// ReportProgress carries the count of positions written, not a percentage; dividing by
        /// NumeroUsuarios gives setPercentage a fraction from 0 to 1.
        /// </summary>
        private void bgwConfigReceiverProgresChanged(object sender, ProgressChangedEventArgs e)
        {
            Double porcentaje = (Double)e.ProgressPercentage / (Double)jaltaRia.NumeroUsuarios;
            controlProgreso.setPercentage(porcentaje);
        }

        private void bgwConfigReceiverWorkerCompletd(object sender, RunWorkerCompletedEventArgs e)
        {
            // A worker that threw has no result: the load is shown as failed.
            if (e.Error != null)
            {
                mostrarPantallaError(ERRORES_JALTARIA.ERROR_CARGA_USUARIOS);
                return;
            }
            // Unboxes the struct the worker stored in e.Result.
            RespuestaConfiguracion respuesta = (RespuestaConfiguracion)e.Result;
            if (respuesta.finalizacionCorrecta)
            {
                // The stored model is the four ReadModel fields joined with no separator.
                String modelo = modeloReceptor[0] + modeloReceptor[1] + modeloReceptor[2] + modeloReceptor[3];
                // The serial is parsed as hex, for example "0000ABCD" gives 43981; Convert.ToInt32
                // with base 16 returns a negative number for values from "80000000" up.
                BaseDeDatos.SQLClass.updateDispositvoReemplazar(dispositivo.IdDispositivo, modelo, Convert.ToInt32(serial, 16));

                labelTitle.Text = Language.rm.GetString("ConfiguracionFinalizada");
                panelTitulo.BackColor = Color.FromArgb(168, 168, 168);

                // Same confirm form as mostrarPantallaError, built here with first argument 0
                // instead of 1; its exit button also ends the flow through salirDialogo.
                FormConfigurationConfirm ok = new FormConfigurationConfirm(0, 0, 0);
                ok.TopLevel = false;
                ok.ButtonSalir.Click += salirDialogo;
                panelContainer.Controls.Clear();
                panelContainer.Controls.Add(ok);
                ok.Show();
            }
            else//Mostrar pantalla de error en la configuración
            {
                mostrarPantallaError(respuesta.descripcionError);
            }
        }

        /// <summary>
        /// End screen for failures and cancel: the confirm form built with the error code replaces
        /// the panel content, and its exit button raises OnFinalizarConfiguracion through
        /// salirDialogo.
        /// </summary>
        private void mostrarPantallaError(int tipoError)
        {
            labelTitle.Text = Language.rm.GetString("ConfiguracionFinalizada");
            panelTitulo.BackColor = Color.FromArgb(168, 168, 168);

            FormConfigurationConfirm errorView = new FormConfigurationConfirm(1, tipoError, 1);
            errorView.TopLevel = false;
            errorView.ButtonSalir.Click += salirDialogo;
            panelContainer.Controls.Clear();
            panelContainer.Controls.Add(errorView);
            errorView.Show();
        }

        /// <summary>
        /// Raises OnFinalizarConfiguracion; the null check skips the call when nobody subscribed.
        /// </summary>
        private void salirDialogo(object sender, EventArgs e)
        {
            if(OnFinalizarConfiguracion != null)
                OnFinalizarConfiguracion();
            
            return;
        }

        /// <summary>
        /// Codes passed as tipoError to FormConfigurationConfirm: 0 to 3 follow the order of the
        /// load worker's steps (user key, authentication, configuration, positions) and 4 marks a
        /// cancel.
        /// </summary>
        struct ERRORES_JALTARIA
        {
            public static int NO_ESCRITURA_USERKEY = 0;
            public static int NO_AUTENTICAR = 1;
            public static int NO_WRITE_CONFIG = 2;
            public static int ERROR_CARGA_USUARIOS = 3;
            public static int PROCESO_CANCELADO = 4;
        }
    }
}
