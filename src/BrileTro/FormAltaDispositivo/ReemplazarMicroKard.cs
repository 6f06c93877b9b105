/*
 * Drives the replacement of a USB reader as a series of screens inside panelContainer. A connect
 * screen shows while a background worker polls HID devices every two seconds. Once a reader
 * reports model "22", a detected-device screen appears, and the run ends on a confirm or error
 * screen. The probe stores the matching reader's index in the static
 * MicroKardFunctions.deviceNumber, which every later reader call uses to address it. The found
 * handler checks configuration and capacity against the device record loaded into norrivanKard; a
 * second worker then writes user key, authentication, card key and one serial per position over an
 * opened USB handle, and a good load updates the device row.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using BrileTro.FormConfigurarDispositivo;
using System.Drawing;
using JaltaRia;
using System.ComponentModel;
using TorleZo;

namespace BrileTro.FormAltaDispositivo
{
    /// <summary>
    /// One instance handles one run; the search worker is built once and restarted for each retry,
    /// and the load worker needs norrivanKard, which only the found handler fills.
    /// </summary>
    class ReemplazarMicroKard
    {
        public delegate void FinalizarConfiguracion();
        /// <summary>
        /// Raised only from salirDialogo, when the user leaves the final confirm or error screen.
        /// </summary>
        public event FinalizarConfiguracion OnFinalizarConfiguracion;
        private PictureBox iconTitle;
        private Label labelTitle;
        private Panel panelContainer, panelTitulo;
        private FormReemplazarDispositivo padre;
        private Dispositivo dispositivo;

        //Buscar Dispositivo
        private BackgroundWorker backgroundWorkerSearchDevice;
        /// <summary>
        /// Set by the cancel button, and also by the found handler as soon as it starts;
        /// BuscarMicroKard clears it again when a retry restarts the search.
        /// </summary>
        private Boolean cancelarBusquedareceptor = false;
        //Configurar Dispositivo
        private BackgroundWorker backgroundWorkerConfig;
        private UserControlProgress controlProgreso;
        /// <summary>
        /// Read by the load worker before each position write; set when the user confirms
        /// cancelling.
        /// </summary>
        private bool cancelarConfiguraciónReceptor = false;
        /// <summary>
        /// Device record from the database; ClaveUsuario, ClaveLector, NumeroUsuarios and
        /// NumerosSerie feed the load worker and the progress handler.
        /// </summary>
        private NorrivanKard norrivanKard;
        /// <summary>
        /// ReadModel fields of the selected reader; indexes 0 to 3 are used.
        /// </summary>
        private List<string> modelo;
        /// <summary>
        /// Reader serial as hex text, parsed base 16 when the device row is updated.
        /// </summary>
        private string serial;

        /// <summary>
        /// Only stores the device and the form's controls; WaitingDispositivoMicroKard starts the
        /// flow.
        /// </summary>
        public ReemplazarMicroKard(Dispositivo dispositivo, PictureBox iconTitle, Label labelTitle, Panel panelTitulo, Panel panelContainer, FormReemplazarDispositivo padre)
        {
            this.dispositivo = dispositivo;
            this.iconTitle = iconTitle;
            this.labelTitle = labelTitle;
            this.panelTitulo = panelTitulo;
            this.panelContainer = panelContainer;
            this.padre = padre;
        }


        /// <summary>
        /// Shows the connect screen and wires the search worker's handlers once; the worker itself
        /// is started through iniciarBusquedaDispositivo, which the retry paths call again.
        /// </summary>
        public void WaitingDispositivoMicroKard()
        {
            labelTitle.Text = Language.rm.GetString("ConfigurarMicroKard");
            iconTitle.Image = Properties.Resources.search_device;

            FormConnectDevice fdevice = new FormConnectDevice();
            fdevice.TopLevel = false;
            fdevice.BotonCancelar.Click += cancelarDetectarReceptor;
            fdevice.ImagenDispositivo.Image = Properties.Resources.uKardDevice;
            fdevice.TextoDescripcion.Text = Language.rm.GetString("ConecteLectorMicroKard");
            panelContainer.Controls.Clear();
            panelContainer.Controls.Add(fdevice);
            fdevice.Show();

            backgroundWorkerSearchDevice = new BackgroundWorker();
            backgroundWorkerSearchDevice.DoWork += BuscarMicroKard;
            backgroundWorkerSearchDevice.RunWorkerCompleted += MicroKardEncontrado;
            iniciarBusquedaDispositivo();
        }

        /// <summary>
        /// The poll loop sees the flag within one two-second sleep and ends; MicroKardEncontrado
        /// then skips its work.
        /// </summary>
        private void cancelarDetectarReceptor(object sender, EventArgs e)
        {
            cancelarBusquedareceptor = true;
            mostrarPantallaError(ERRORES_NORRIVAN_KARD.PROCESO_CANCELADO);
        }

        /// <summary>
        /// Reuses the one search worker built in WaitingDispositivoMicroKard; each retry from
        /// MicroKardEncontrado starts a new run of it.
        /// </summary>
        public void iniciarBusquedaDispositivo()
        {
            backgroundWorkerSearchDevice.RunWorkerAsync();
        }

        /// <summary>
        /// Clears the cancel flag first, since the found handler leaves it set, then probes every
        /// two seconds until a reader is found or the user cancels.
        /// </summary>
        private void BuscarMicroKard(object sender, DoWorkEventArgs e)
        {
            cancelarBusquedareceptor = false;
            while (!ComprobarMicroKardConectadoTimer() && !cancelarBusquedareceptor)
            {
                Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// Asks the HID layer how many compatible devices exist, reads each one's model in index
        /// order and picks the first whose model[0] is "22". For example, with three devices where
        /// only index 1 matches, deviceNumber becomes 1 and true is returned. Any other outcome
        /// returns false and leaves deviceNumber unchanged.
        /// </summary>
        public bool ComprobarMicroKardConectadoTimer()
        {
            TorleZo.TorleZo.HIDResult resultado = TorleZo.TorleZo.DispositivoConectado();
            
            // Only an operacion of 1 goes on; resultado is then used as the number of devices to
            // look through.
            if(resultado.operacion == 1)//Dispositivocorrecto
            {
                if(resultado.resultado >= 1)
                {//Existe al menos 1 dispositivo USB HID compatible con Norrivan
                    for(uint i = 0; i < resultado.resultado; i++)
                    {
                        List<string> modeloMicroKard = MicroKardFunctions.ReadModel(i);
                        if (modeloMicroKard.Count > 0)
                        {
                            if (modeloMicroKard[0].Equals("22"))
                            {
                                MicroKardFunctions.deviceNumber = i;
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Runs when the search worker ends; with the cancel flag set it does nothing. Otherwise it
        /// reads model, configuration and serial from the selected reader, lists them, and chooses
        /// between continuing, a capacity error, retrying or cancelling.
        /// </summary>
        private void MicroKardEncontrado(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!cancelarBusquedareceptor)
            {
                cancelarBusquedareceptor = true;
                modelo = MicroKardFunctions.ReadModel(MicroKardFunctions.deviceNumber);
                List<String> configuracion = MicroKardFunctions.ReadConfiguration(MicroKardFunctions.deviceNumber);
                serial = MicroKardFunctions.ReadSN(MicroKardFunctions.deviceNumber);
                // Entry 10 is the user capacity in hex, used as it is: for example "64" gives 100.
                int numeroUsuarios = Convert.ToInt32(configuracion[10], 16);
                List<string[]> detectedDevice = new List<string[]>();
                detectedDevice.Add(new String[] { Language.rm.GetString("Dispositivo") + ":", Language.rm.GetString("LectorMicroKard") });
                detectedDevice.Add(new String[] { Language.rm.GetString("Modelo") + ":", "1 " + Language.rm.GetString("Rele") });
                detectedDevice.Add(new String[] { Language.rm.GetString("Usuarios") + ":", numeroUsuarios.ToString() });
                detectedDevice.Add(new String[] { "HW Version:", modelo[2] });
                detectedDevice.Add(new String[] { "FW Version:", modelo[3] });
                detectedDevice.Add(new String[] { "SN:", serial });

                //Controlar si es de OK
                if (configuracion[0] == "01" &&
                    configuracion[1] == "01" && serial != "00000000")
                {
                    // Only "00" in entry 2 lets the replacement go on; other values are treated as
                    // an already configured reader.
                    if (configuracion[2] == "00")
                    {
                        norrivanKard = BaseDeDatos.SQLClass.getDispositivoKard(dispositivo.IdDispositivo);
                        norrivanKard.NumerosSerie = BaseDeDatos.SQLClass.getNumerosSeriePosicion(dispositivo.IdDispositivo);
                        // The reader must hold at least as many users as the record being
                        // replaced: a reader of 100 for a record of 120 shows an information
                        // dialog and ends with CAPACIDAD_LECTOR.
                        if (numeroUsuarios >= norrivanKard.NumeroUsuarios)
                        {
                            labelTitle.Text = Language.rm.GetString("ConfigurarMicroKard");
                            iconTitle.Image = Properties.Resources.configure_device;
                            FormDispositivoDetectado detected = new FormDispositivoDetectado(detectedDevice);
                            detected.TopLevel = false;
                            detected.OnContinuarConfiguracion += ConfigurandoDispositivo;
                            detected.changeImageDevice(Properties.Resources.uKardDevice);
                            panelContainer.Controls.Clear();
                            panelContainer.Controls.Add(detected);
                            detected.Show();
                        }
                        else
                        {
                            DialogoPersonalizado dialog = new DialogoPersonalizado(1, Language.rm.GetString("ReceptorNoCapacidad"));
                            dialog.ShowDialog();
                            mostrarPantallaError(ERRORES_NORRIVAN_KARD.CAPACIDAD_LECTOR);
                        }
                    }
                    else
                    {
                        DialogoPersonalizado2botones dialog = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorYaConfigurado"));
                        dialog.ShowDialog();
                        // Retry waits two seconds and restarts the shared search worker; any other
                        // answer ends on the cancelled screen.
                        if (dialog.DialogResult == DialogResult.Retry)
                        {
                            Thread.Sleep(2000);
                            iniciarBusquedaDispositivo();
                        }
                        else
                        {
                            mostrarPantallaError(ERRORES_NORRIVAN_KARD.PROCESO_CANCELADO);
                        }
                    }
                    
                }
                else
                {
                    DialogoPersonalizado2botones dialog = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorErrorProgramacion"));
                    dialog.ShowDialog();
                    // Only Retry acts here; unlike the branch above, no error screen is shown for
                    // other answers.
                    if (dialog.DialogResult == DialogResult.Retry)
                    {
                        Thread.Sleep(2000);
                        iniciarBusquedaDispositivo();
                    }
                }
            }
        }
        /// <summary>
        /// Callback from the detected screen: if not cancelled, it starts the load worker with the
        /// given progress control. If cancelled, it asks for confirmation, and only OK sets the
        /// cancel flag and shows the cancelled screen.
        /// </summary>
        public void ConfigurandoDispositivo(bool canceled, UserControlProgress controlProgreso)
        {
            if (!canceled)
            {
                this.controlProgreso = controlProgreso;
                //Procedemos a la configuracion del dispositivo cargando los datos en el receptor
                backgroundWorkerConfig = new BackgroundWorker();
                backgroundWorkerConfig.WorkerReportsProgress = true;
                backgroundWorkerConfig.DoWork += bgwConfigDoWork;
                backgroundWorkerConfig.ProgressChanged += bgwConfigProgressChanged;
                backgroundWorkerConfig.RunWorkerCompleted += bgwConfigWorkerCompletd;
                backgroundWorkerConfig.RunWorkerAsync();
                

            }
            else
            {
                DialogoPersonalizado2botonesConfirmacion dialog = new DialogoPersonalizado2botonesConfirmacion(2, Language.rm.GetString("ConfirmacioncancelarConfiguracion"));
                dialog.ShowDialog();
                if (dialog.DialogResult == DialogResult.OK)
                {
                    //Cancelar operación
                    cancelarConfiguraciónReceptor = true;
                    mostrarPantallaError(ERRORES_NORRIVAN_KARD.PROCESO_CANCELADO);
                }
            }
        }
        /// <summary>
        /// Load worker result, boxed into e.Result; descripcionError is an ERRORES_NORRIVAN_KARD
        /// code, read only when finalizacionCorrecta is false.
        /// </summary>
        private struct RespuestaConfiguracion
        {
            public Boolean finalizacionCorrecta;
            public int descripcionError;
        }
        /// <summary>
        /// Runs on the worker thread. Each step must answer "00" before the next: user key,
        /// authentication, card key, then one write per position; the first failing step sets its
        /// code and skips the rest. The user key goes as 16 hex digits and the reader key as 12,
        /// for example 255 becomes "0000000000FF".
        /// </summary>
        private void bgwConfigDoWork(object sender, DoWorkEventArgs e)
        {
            RespuestaConfiguracion respuesta = new RespuestaConfiguracion();
            respuesta.finalizacionCorrecta = true;

            String userKeyResult = MicroKardFunctions.WriteUserKey(MicroKardFunctions.deviceNumber, norrivanKard.ClaveUsuario.ToString("X16"));

            if (userKeyResult == "00")
            {
                //Guardar la key
                String autenticarResult = MicroKardFunctions.Autenticar(norrivanKard.ClaveUsuario.ToString("X16"), MicroKardFunctions.deviceNumber);

                if (autenticarResult == "00")
                {
                    String cardKeyResult = MicroKardFunctions.WriteCardKey(MicroKardFunctions.deviceNumber, norrivanKard.ClaveLector.ToString("X12"));

                    if (cardKeyResult == "00")
                    {
                        // The position writes go through this handle, opened once for the loop and
                        // closed after it.
                        IntPtr hDevice = new IntPtr();
                        TorleZo.TorleZo.IniciarUSBDevice(ref hDevice, MicroKardFunctions.deviceNumber);
                        //Escribimos cada uno de los serial number en la posicion de memoria que le corresponde
                        int intentos = 0;
                        // Position i receives NumerosSerie[i], for i from 0 to NumeroUsuarios-1.
                        for (int i = 0; i < norrivanKard.NumeroUsuarios; i++)
                        {
                            // Checked once per position, so a cancel stops the load before the
                            // next write.
                            if (cancelarConfiguraciónReceptor)//Cancelar la operación
                            {
                                respuesta.finalizacionCorrecta = false;
                                respuesta.descripcionError = ERRORES_NORRIVAN_KARD.PROCESO_CANCELADO;
                                TorleZo.TorleZo.CerraUSB(hDevice);
                                // Already closed: the close after the loop is then a no-op.
                                hDevice = IntPtr.Zero;
                                break;
                            }
                            else
                            {
                                String writePositionResult = "";
                                try
                                {
                                    writePositionResult = MicroKardFunctions.WritePosition(i, norrivanKard.NumerosSerie[i], 0, 0, hDevice);
                                }
                                catch
                                {
                                    // A write that throws is handled as a failed one and enters
                                    // the retry path.
                                    writePositionResult = "NO";
                                }
                                if (writePositionResult == "00")
                                {
                                    // Reports positions done, i+1, not a percent: after index 9 of
                                    // 40 the handler gets 10, that is 0.25.
                                    intentos = 0;
                                    ((BackgroundWorker)sender).ReportProgress(1 + i);
                                }
                                else
                                {
                                    // Up to five tries in a row per position: i-- undoes the
                                    // loop's i++, and intentos counts 1 to 4 before the user is
                                    // asked.
                                    if (intentos < 4)
                                    {
                                        //Reintentamos escribir esa posición
                                        i--;
                                        intentos++;
                                    }
                                    else
                                    {
                                        // After five failures the user chooses between looking for
                                        // the reader again and ending with ERROR_CARGA_USUARIOS.
                                        DialogoPersonalizado2botones dialog = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorVariosErrores"));
                                        dialog.ShowDialog();
                                        if (dialog.DialogResult == DialogResult.Retry)
                                        {
                                            // The probe may store a different index in
                                            // deviceNumber if the attached devices changed; the
                                            // handle below is reopened on that index.
                                            if (ComprobarMicroKardConectadoTimer())
                                            {
                                                String autenticarResult2 = MicroKardFunctions.Autenticar(norrivanKard.ClaveUsuario.ToString("X16"), MicroKardFunctions.deviceNumber);
                                                if (autenticarResult2 == "00")
                                                {
                                                    // The loop's handle is opened again on the
                                                    // reader found.
                                                    TorleZo.TorleZo.CerraUSB(hDevice);
                                                    TorleZo.TorleZo.IniciarUSBDevice(ref hDevice, MicroKardFunctions.deviceNumber);
                                                    i--;
                                                    intentos = 0;
                                                }
                                                else
                                                {
                                                    // Authentication failed: the same position is
                                                    // retried with intentos still at 4, so one more
                                                    // failure returns to this dialog.
                                                    i--;
                                                }
                                            }
                                            else
                                            {
                                                // No reader: the same position is written again,
                                                // and asked for.
                                                i--;
                                            }
                                        }
                                        else
                                        {
                                            respuesta.finalizacionCorrecta = false;
                                            respuesta.descripcionError = ERRORES_NORRIVAN_KARD.ERROR_CARGA_USUARIOS;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        // Closes the handle on every way out of the loop.
                        TorleZo.TorleZo.CerraUSB(hDevice);
                    }
                    else
                    {
                        respuesta.finalizacionCorrecta = false;
                        respuesta.descripcionError = ERRORES_NORRIVAN_KARD.NO_WRITE_CARD_KEY;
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

            // The completion handler receives this struct unless the worker threw.
            e.Result = respuesta;
        }

        /// <summary>
        /// Divides positions written by NumeroUsuarios to give setPercentage a fraction from 0 to
        /// 1.
        /// </summary>
        private void bgwConfigProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            double porcentaje = (double)e.ProgressPercentage / (double)norrivanKard.NumeroUsuarios;
            controlProgreso.setPercentage(porcentaje);
        }

        private void bgwConfigWorkerCompletd(object sender, RunWorkerCompletedEventArgs e)
        {
            // A worker that threw has no result: the load is shown as failed.
            if (e.Error != null)
            {
                mostrarPantallaError(ERRORES_NORRIVAN_KARD.ERROR_CARGA_USUARIOS);
                return;
            }
            // Unboxes the struct the worker stored in e.Result.
            RespuestaConfiguracion respuesta = (RespuestaConfiguracion)e.Result;
            if (respuesta.finalizacionCorrecta)
            {
                // The stored model is the four ReadModel fields joined with no separator.
                String modeloDispositivo = modelo[0] +
                    modelo[1] +
                    modelo[2] + 
                    modelo[3];
                // The serial is parsed as hex: "0000ABCD" gives 43981, and values from "80000000"
                // up come out negative.
                BaseDeDatos.SQLClass.updateDispositvoReemplazar(dispositivo.IdDispositivo, modeloDispositivo, Convert.ToInt32(serial, 16));

                labelTitle.Text = Language.rm.GetString("ConfiguracionFinalizada");
                panelTitulo.BackColor = Color.FromArgb(168, 168, 168);

                // Same confirm form as the error screen, built with first argument 0 instead of 1
                // and third argument 2; its exit button ends the flow through salirDialogo.
                FormConfigurationConfirm ok = new FormConfigurationConfirm(0, 0, 2);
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

            FormConfigurationConfirm errorView = new FormConfigurationConfirm(1, tipoError, 0);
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
        /// Codes passed as tipoError to FormConfigurationConfirm: 0, 1, 5 and 3 are set by the load
        /// worker's steps in that order, 4 on cancel, and 6 by the capacity check in
        /// MicroKardEncontrado.
        /// </summary>
        struct ERRORES_NORRIVAN_KARD
        {
            public static int NO_ESCRITURA_USERKEY = 0;
            public static int NO_AUTENTICAR = 1;
            public static int NO_WRITE_CONFIG = 2;
            public static int ERROR_CARGA_USUARIOS = 3;
            public static int PROCESO_CANCELADO = 4;
            public static int NO_WRITE_CARD_KEY = 5;
            public static int CAPACIDAD_LECTOR= 6;
        }
    }
}
