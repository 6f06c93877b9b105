/*
 * Finds a receiver on a serial port, checks whether it can be programmed, and loads a freshly
 * generated installation into it. A first BackgroundWorker polls the ports every two seconds until
 * a receiver reports its model. Its completion handler then reads model, configuration and serial,
 * and shows them. If the receiver is unprogrammed, it builds a JaltaRia with a random key and one
 * random serial per user. When the user continues, a second worker writes the key, authenticates,
 * writes the configuration and then writes each user position, reporting progress. Its completion
 * handler saves the installation and positions to the database or shows the error screen. The
 * jaltaRia field and the two cancel flags are the state shared between these steps, so
 * configuration can only start after a programmable receiver has been found.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BrileTro.Properties;
using JaltaRia;

namespace BrileTro.FormAltaDispositivo
{
    /// <summary>
    /// Swaps child forms inside panelContainer and updates the title label, icon and title panel
    /// that the parent form lends it.
    /// </summary>
    class ManagerProgramming
    {
        private PictureBox iconTitle;
        private Label labelTitle;
        private Panel panelContainer;
        private Panel panelTitulo;
        /// <summary>
        /// Supplies the acceso value stored with the installation, and receives DialogResult.OK
        /// when the user leaves the final screen.
        /// </summary>
        private FormAltaDispositivo padre;
        private BackgroundWorker backgroundWorkerSearchReceiver;
        /// <summary>
        /// Set only by the cancel button and never cleared here. The search loop stops on its next
        /// check, and the completion handler then skips all receiver handling.
        /// </summary>
        private bool cancelarBusquedareceptor;
        private BackgroundWorker backgroundWorkerConfigReceiver;
        private UserControlProgress controlProgreso;
        /// <summary>
        /// Set only after the user confirms cancelling. It is checked once per position inside the
        /// load loop.
        /// </summary>
        private bool cancelarConfiguraciónReceptor;
        /// <summary>
        /// Built in ReceptorManagerEncontrado and read by the configuration worker, the progress
        /// handler and the save step.
        /// </summary>
        private JaltaRia jaltaRia;
        public ManagerProgramming(PictureBox iconTitle, Label labelTitle, Panel panelTitulo, Panel panelContainer, FormAltaDispositivo padre)
        {
            this.iconTitle = iconTitle;
            this.labelTitle = labelTitle;
            this.panelTitulo = panelTitulo;
            this.panelContainer = panelContainer;
            this.padre = padre;
        }


        //************************************************BUSQUEDA RECEPTOR************************************//
        public void WaitingReceptor(object sender, EventArgs e)
        {
            labelTitle.Text = Language.rm.GetString("BuscandoReceptorKode");
            iconTitle.Image = Resources.search_device;

            // The form is made non-top-level so that it can be hosted as a child control of
            // panelContainer.
            FormConnectDevice formConnectDevice = new FormConnectDevice();
            formConnectDevice.TopLevel = false;
            formConnectDevice.BotonCancelar.Click += cancelarDetectarReceptor;
            formConnectDevice.ImagenDispositivo.Image = Resources.receptoreKode;
            formConnectDevice.TextoDescripcion.Text = Language.rm.GetString("DescripcionBuscarKode");
            panelContainer.Controls.Clear();
            panelContainer.Controls.Add(formConnectDevice);
            formConnectDevice.Show();

            // A new worker is created on each call, and retries reuse it through
            // iniciarBusquedaReceptorManager.
            backgroundWorkerSearchReceiver = new BackgroundWorker();
            backgroundWorkerSearchReceiver.DoWork += BuscarReceptorManager;
            backgroundWorkerSearchReceiver.RunWorkerCompleted += ReceptorManagerEncontrado;
            iniciarBusquedaReceptorManager();
        }

        /// <summary>
        /// Shows the cancelled screen at once. The search worker may keep sleeping for up to two
        /// seconds before it sees the flag and ends.
        /// </summary>
        private void cancelarDetectarReceptor(object sender, EventArgs e)
        {
            cancelarBusquedareceptor = true;
            mostrarPantallaError(ERRORES_JALTARIA.PROCESO_CANCELADO);
        }

        public void iniciarBusquedaReceptorManager()
        {
            // RunWorkerAsync throws if the worker is still busy. Retries call it from the
            // completion handler, when the previous run has already ended.
            backgroundWorkerSearchReceiver.RunWorkerAsync();
        }

        private void BuscarReceptorManager(object sender, DoWorkEventArgs e)
        {
            // The probe runs before the flag check, so one more probe happens even when
            // cancellation was already requested.
            while (!ComprobarReceptorManagerConectadoTimer() && !cancelarBusquedareceptor)
            {
                Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// Returns true only when at least one receiver port is detected and the model read returns
        /// a non-empty list. The port is closed again on both the success and the failure path. It
        /// is also used by the configuration worker to find the receiver again.
        /// </summary>
        public bool ComprobarReceptorManagerConectadoTimer()
        {
            try
            {
                if (SerialPort.DetectarExistePortoReceptorManagerNorrivan() >= 1)
                {
                    string porto = SerialPort.DetectarPortoReceptorNorrivan();
                    SerialPortComm.ConfigurePort(SerialPort.serialPort, porto);
                    SerialPortComm.OpenSerialPort(SerialPort.serialPort);
                    List<string> receiverModelID = ReceiverFunctions.ReadModel(SerialPort.serialPort);
                    SerialPortComm.CloseSerialPort(SerialPort.serialPort);
                    if (receiverModelID.Count != 0)
                    {
                        return true;
                    }
                    return false;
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
        /// Runs on the thread that started the search, here the UI thread, so it may replace
        /// controls and show dialogs. It reads the receiver again rather than relying on anything
        /// kept by the probe.
        /// </summary>
        private void ReceptorManagerEncontrado(object sender, RunWorkerCompletedEventArgs e)
        {
            // ha detectado un receptor en el proceso de busqueda
            if (!cancelarBusquedareceptor)
            {
                List<string> receiverModelID = ReceiverFunctions.ReadModel(SerialPort.serialPort);
                // The four model ID fields are used by position: 0 and 1 give the model name, 2 is
                // the hardware version and 3 the firmware version.
                List<string> receiverModel = ReceiverFunctions.ReceiverModelStringByID(receiverModelID[0], receiverModelID[1]);
                List<string> receiverConfig = ReceiverFunctions.ReadConfiguration(SerialPort.serialPort);

                // el número de usuarios está en decenas en el receptor 
                int numeroUsuarios = Convert.ToInt32(receiverConfig[11], 16) * 10;
                string serialReceptorString = ReceiverFunctions.ReadSerial(SerialPort.serialPort);

                List<string[]> datoDispositivo = new List<string[]>();

                datoDispositivo.Add(new string[] { Language.rm.GetString("Dispositivo") + ":", receiverModel[0] });
                datoDispositivo.Add(new string[] { Language.rm.GetString("Modelo") + ":", receiverModel[1] });

                // The count shown is already scaled: a configuration byte of "0A" is 10, so 100
                // users are shown.
                datoDispositivo.Add(new string[] { Language.rm.GetString("Usuarios") + ":", numeroUsuarios.ToString() });
                datoDispositivo.Add(new string[] { "HW Version:", receiverModelID[2] });

                datoDispositivo.Add(new string[] { "FW Version:", receiverModelID[3] });
                datoDispositivo.Add(new string[] { "SN:", serialReceptorString });

                // Only a receiver whose first two configuration bytes are "01" and whose serial is
                // not all zeros goes further. Any other receiver gets the error dialog below.
                if (receiverConfig[0] == "01" && receiverConfig[1] == "01" && serialReceptorString != "00000000")
                {
                    // el tercer byte de la configuración es el estado de programación
                    // si es 00 el receptor está sin configurar
                    if (receiverConfig[2] == "00") 
                    {
                        // The serial is parsed as hex, for example "0000A1B2" becomes 41394. The
                        // model string joins the four ID fields in order.
                        jaltaRia = crearInstalacionJaltaRia(numeroUsuarios, Convert.ToInt32(serialReceptorString, 16), receiverModelID[0] + receiverModelID[1] + receiverModelID[2] + receiverModelID[3]);
                        labelTitle.Text = Language.rm.GetString("ConfigurarReceptorKode");
                        iconTitle.Image = Resources.configure_device;
                        FormDispositivoDetectado formDispositivoDetectado = new FormDispositivoDetectado(datoDispositivo);
                        formDispositivoDetectado.TopLevel = false;
                        // Pressing continue calls ConfigurandoDispositivoReceptor with the
                        // progress control of this form.
                        formDispositivoDetectado.OnContinuarConfiguracion += ConfigurandoDispositivoReceptor;
                        formDispositivoDetectado.changeImageDevice(Utiles.getImagenReceptor(receiverModelID[0], receiverModelID[2]));
                        panelContainer.Controls.Clear();
                        panelContainer.Controls.Add(formDispositivoDetectado);
                        formDispositivoDetectado.Show();
                    }
                    else
                    {
                        // el receptor ha sido programado 
                        DialogoPersonalizado2botones dialogoPreguntarProgramacion = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorYaConfigurado"));
                        // Only Retry restarts the search, after a two-second pause on the UI
                        // thread. Any other answer leaves the current screen as it is.
                        dialogoPreguntarProgramacion.ShowDialog();
                        if (dialogoPreguntarProgramacion.DialogResult == DialogResult.Retry)
                        {
                            Thread.Sleep(2000);
                            iniciarBusquedaReceptorManager();
                        }
                    }
                }
                else
                {
                    // el receptor detectado no puede programarse
                    DialogoPersonalizado2botones dialogoPreguntarProgramacion = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorErrorProgramacion"));
                    // Same handling as for an already programmed receiver: Retry pauses two
                    // seconds and polls again.
                    dialogoPreguntarProgramacion.ShowDialog();
                    if (dialogoPreguntarProgramacion.DialogResult == DialogResult.Retry)
                    {
                        Thread.Sleep(2000);
                        iniciarBusquedaReceptorManager();
                    }
                }
            }
        }

        /// <summary>
        /// Draws four bytes, reads them as an unsigned 32-bit value and takes the remainder, giving
        /// 0 to maximo-1. For example, 3000000 with maximo 1048575 gives 902850. A maximo of zero
        /// throws DivideByZeroException.
        /// </summary>
        private static int numeroAleatorioSeguro(RandomNumberGenerator generador, int maximo)
        {
            byte[] bytes = new byte[4];
            generador.GetBytes(bytes);
            return (int)(BitConverter.ToUInt32(bytes, 0) % (uint)maximo);
        }

        private JaltaRia crearInstalacionJaltaRia(int numeroUsuarios, int numeroSerie, string modelo)
        {
            // se crea la key de proframación
            RandomNumberGenerator random = RandomNumberGenerator.Create();
            // The result is at most 1048574, so "X5" always yields exactly five hex digits. The
            // same holds for the 24-bit third part with "X6".
            int firstPart = numeroAleatorioSeguro(random, 1048575); //--> son 20 bits poque 2^20 son 1048576
            int secondPart = numeroAleatorioSeguro(random, 1048575);
            int thirdPart = numeroAleatorioSeguro(random, 16777215); //--> son 24 bits poque 2^24 son 16777216
            // Five, five and six digits make sixteen hex digits, the full width of Int64. For
            // example, parts 1, 2 and 3 give "0000100002000003". A leading digit of 8 or more
            // gives a negative value, but ToString("X16") later returns the same sixteen digits.
            Int64 keyValue = Convert.ToInt64(firstPart.ToString("X5") + secondPart.ToString("X5") + thirdPart.ToString("X6"), 16);
            // se crean los números de serie
            List<string> numberSeriesArray = new List<string>();
            // One six-digit hex serial is generated per user, from 000000 to FFFFFF.
            for (int usuario = 0; usuario < numeroUsuarios; usuario++)
            {
                string serialUser = String.Format("{0:X6}", numeroAleatorioSeguro(random, 16777216));
                numberSeriesArray.Add(serialUser);
            }
            random.Dispose();
            // Every entry has six upper-case hex digits, so this string sort is also numeric
            // order. Position N is written with the N-th entry after sorting.
            numberSeriesArray.Sort();
            // se crea la instalación con los datos ya creados
            int[] relayControlData = { 0x02, 0x04, 0x08, 0x01 };
            // The relay values 0x02, 0x04, 0x08 and 0x01 match the 2, 4, 8 and 1 passed to
            // insertarJaltaRia when saving.
            return new JaltaRia(0, Language.rm.GetString("Dispositivo") + " Norrivan Manager", numeroSerie, numeroUsuarios, 1,"Sin acceso" , keyValue, relayControlData, 1, modelo)
            {
                NumerosSerie = numberSeriesArray
            };
        }
        
        // método que hace la carga de datos en el disposito 
        public void ConfigurandoDispositivoReceptor(bool canceled, UserControlProgress controlProgreso)
        {
            // On continue, it keeps the progress control for the progress handler and starts the
            // loading worker.
            if (!canceled)
            {
                this.controlProgreso = controlProgreso;

                backgroundWorkerConfigReceiver = new BackgroundWorker();
                backgroundWorkerConfigReceiver.WorkerReportsProgress = true;
                backgroundWorkerConfigReceiver.DoWork += bgwConfigReceiverDoWork;
                backgroundWorkerConfigReceiver.ProgressChanged += bgwConfigReceiverProgresChanged;
                backgroundWorkerConfigReceiver.RunWorkerCompleted += bgwConfigReceiverWorkerCompletd;
                backgroundWorkerConfigReceiver.RunWorkerAsync();
            }
            else
            {
                // Only OK cancels. Any other answer leaves the load running and the screen
                // unchanged.
                DialogoPersonalizado2botonesConfirmacion dialogoCancelarConfiguracion = new DialogoPersonalizado2botonesConfirmacion(2, Language.rm.GetString("ConfirmacioncancelarConfiguracion"));
                dialogoCancelarConfiguracion.ShowDialog();
                if (dialogoCancelarConfiguracion.DialogResult == DialogResult.OK)
                {
                    cancelarConfiguraciónReceptor = true;
                    mostrarPantallaError(ERRORES_JALTARIA.PROCESO_CANCELADO);
                }
            }
        }

        #region DISPOSITIVO NORRIVAN MANAGER
        //ERRORES COMUNES
        private struct ERRORES_JALTARIA
        {
            /// <summary>
            /// These codes are stored in RespuestaConfiguracion.descripcionError and passed as the
            /// error type to FormConfigurationConfirm.
            /// </summary>
            public static int NO_ESCRITURA_USERKEY = 0;
            public static int NO_AUTENTICAR = 1;
            public static int NO_WRITE_CONFIG = 2;
            public static int ERROR_CARGA_USUARIOS = 3;
            public static int PROCESO_CANCELADO = 4;
        }

        // MÉTODOS NECESARIOS PARA SU PROGRAMACIÓN
        private void bgwConfigReceiverDoWork(object sender, DoWorkEventArgs e)
        {
            // The steps run in strict order, and each needs the reply "00" before the next starts.
            // The first failing step records its own code, and the later steps are skipped.
            RespuestaConfiguracion respuestaConfiguracion = new RespuestaConfiguracion();
            respuestaConfiguracion.finalizacionCorrecta = true;
            // antes de nada guardamos la memoria del receptor con la password
            if (ReceiverFunctions.WriteUserKey(jaltaRia.ClaveUsuario.ToString("X16"), SerialPort.serialPort) == "00")
            {
                // los datos de instalación del receptor se almacenan para autenticar
                if (ReceiverFunctions.Autenticar(jaltaRia.ClaveUsuario.ToString("X16"), SerialPort.serialPort) == "00")
                {
                    // los datos de instalación del receptor se configura
                    if (ReceiverFunctions.WriteConfig("09", "00", "01", "00", "02", "04", "06", "08", "1111", "00", SerialPort.serialPort) == "00")
                    {
                        // se abre el puerto de manera permanente
                        SerialPortComm.OpenSerialPort(SerialPort.serialPort);
                        // se almacena los numeros numeroSerie necesarios para el dispositivo, con la clave para acceder
                        //primero los usuarios
                        int numeroErrores = 0;
                        // hasta que los datos se cargan no cerrar el puerto
                        e.Result = true;
                        // numeroErrores counts consecutive failures on one position and is reset
                        // after each success. Failures one to four decrement usuario so the same
                        // position is written again. The fifth failure in a row shows the dialog.
                        for (int usuario = 0; usuario < jaltaRia.NumeroUsuarios; usuario++)
                        {
                            if (cancelarConfiguraciónReceptor)
                            {
                                respuestaConfiguracion.finalizacionCorrecta = false;
                                respuestaConfiguracion.descripcionError = ERRORES_JALTARIA.PROCESO_CANCELADO;
                                SerialPortComm.CloseSerialPort(SerialPort.serialPort);
                                // Cancelling closes the port, resets the receiver and leaves the
                                // loop with PROCESO_CANCELADO.
                                ReceiverFunctions.ResetReceiver(SerialPort.serialPort);
                                break;

                            }
                            string respuestaUsuario = "";
                            try
                            {
                                // An exception counts as a failed write, with the reply set to
                                // "NO".
                                respuestaUsuario = ReceiverFunctions.WritePosition(usuario, jaltaRia.NumerosSerie[usuario], 0, 0, "02", "00", "00", "00", SerialPort.serialPort);
                            }
                            catch
                            {
                                respuestaUsuario = "NO";
                            }
                            if (respuestaUsuario == "00")
                            {
                                numeroErrores = 0;
                                // se reporta el avance de la carga de datos en el receptor
                                ((BackgroundWorker)sender).ReportProgress(usuario + 1);
                            }
                            else if( numeroErrores<4 )
                            {
                                usuario--;
                                numeroErrores++;
                            }
                            else
                            {
                                // Retry probes for the receiver again. Any other answer ends the
                                // load with ERROR_CARGA_USUARIOS.
                                DialogoPersonalizado2botones dialogoPreguntarProgramacion = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorVariosErrores"));
                                dialogoPreguntarProgramacion.ShowDialog();
                                if (dialogoPreguntarProgramacion.DialogResult == DialogResult.Retry)
                                {
                                    // The loop's port is closed so that the probe can configure it.
                                    SerialPortComm.CloseSerialPort(SerialPort.serialPort);
                                    // If re-authentication succeeds, the port is reopened and the
                                    // position retried with a cleared error count. If it fails,
                                    // numeroErrores stays at 4, so the next failed write brings
                                    // the dialog back at once.
                                    if (ComprobarReceptorManagerConectadoTimer())
                                    {
                                        // se autentifica de nuevo y se continúa con el proceso, con la
                                        // clave tal como se escribió
                                        if (ReceiverFunctions.Autenticar(jaltaRia.ClaveUsuario.ToString("X16"), SerialPort.serialPort) == "00")
                                        {
                                            SerialPortComm.OpenSerialPort(SerialPort.serialPort);
                                            usuario--;
                                            numeroErrores = 0;
                                        }
                                        else
                                        {
                                            usuario--;
                                        }
                                    }
                                    else
                                    {
                                        // No receiver: the same position is repeated, and asked for.
                                        usuario--;
                                    }
                                }
                                else
                                {
                                    respuestaConfiguracion.finalizacionCorrecta = false;
                                    respuestaConfiguracion.descripcionError = ERRORES_JALTARIA.ERROR_CARGA_USUARIOS;
                                    break;
                                }
                            }
                        }
                        // Closes the port after the loop ends normally or through either break.
                        SerialPortComm.CloseSerialPort(SerialPort.serialPort);
                    }
                    else
                    {
                        respuestaConfiguracion.finalizacionCorrecta = false;
                        respuestaConfiguracion.descripcionError = ERRORES_JALTARIA.NO_WRITE_CONFIG;
                    }
                }
                else
                {
                    respuestaConfiguracion.finalizacionCorrecta = false;
                    respuestaConfiguracion.descripcionError = ERRORES_JALTARIA.NO_AUTENTICAR;
                }

            }
            else
            {
                respuestaConfiguracion.finalizacionCorrecta = false;
                respuestaConfiguracion.descripcionError = ERRORES_JALTARIA.NO_ESCRITURA_USERKEY;
            }
            e.Result = respuestaConfiguracion;
        }


        /// <summary>
        /// For example, 25 positions of 100 give 0.25. The value is passed to setPercentage as a
        /// fraction from 0 to 1.
        /// </summary>
        private void bgwConfigReceiverProgresChanged(object sender, ProgressChangedEventArgs e)
        {
            // calcula el avance con los números de usuario como progreso
            double progreso = (double)e.ProgressPercentage / (double)jaltaRia.NumeroUsuarios;
            controlProgreso.setPercentage(progreso);
        }

        /// <summary>
        /// Defaults to finalizacionCorrecta false and descripcionError 0, but the worker always
        /// sets both explicitly.
        /// </summary>
        private struct RespuestaConfiguracion
        {
            public bool finalizacionCorrecta;
            public int descripcionError;
        }

        /// <summary>
        /// Reading e.Result throws when the worker ended with an exception, so Error is checked
        /// first.
        /// </summary>
        private void bgwConfigReceiverWorkerCompletd(object sender, RunWorkerCompletedEventArgs e)
        {
            // A worker that threw has no result: the load is shown as failed.
            if (e.Error != null)
            {
                mostrarPantallaError(ERRORES_JALTARIA.ERROR_CARGA_USUARIOS);
                return;
            }
            RespuestaConfiguracion respuestaConfiguracion = (RespuestaConfiguracion)e.Result;
            if (respuestaConfiguracion.finalizacionCorrecta)
            {
                // el proceso de configuración ha finalizado correctamente se guarda en la BD
                int idJaltaRia = BaseDeDatos.SQLClass.insertarJaltaRia(jaltaRia.Nombre, jaltaRia.NumeroSerie, jaltaRia.NumeroUsuarios, jaltaRia.Modelo, padre.acceso, 9, 2, 4, 8, 1, 1, jaltaRia.ClaveUsuario);
                // All position inserts share one transaction, opened after the installation row
                // exists.
                BaseDeDatos.SQLClass.beginTransaction();
                for (int usuario = 0; usuario < jaltaRia.NumeroUsuarios; usuario++)
                {
                    // Each hex serial is stored as an integer, for example "00A1B2" becomes 41394.
                    BaseDeDatos.SQLClass.insertarPosicion(Convert.ToInt32(jaltaRia.NumerosSerie[usuario], 16), idJaltaRia);
                }
                BaseDeDatos.SQLClass.endTransaction();
                labelTitle.Text = Language.rm.GetString("ConfiguracionFinalizada");
                panelTitulo.BackColor = Color.FromArgb(168, 168, 168);
                // The arguments (0, 0, 0) select the success screen. mostrarPantallaError passes
                // (1, code, 1) instead.
                FormConfigurationConfirm formConfigurationConfirm = new FormConfigurationConfirm(0, 0,0);
                formConfigurationConfirm.TopLevel = false;
                formConfigurationConfirm.ButtonSalir.Click += salirDialogo;
                panelContainer.Controls.Clear();
                panelContainer.Controls.Add(formConfigurationConfirm);
                formConfigurationConfirm.Show();
            } else
            {
                mostrarPantallaError(respuestaConfiguracion.descripcionError);
            }
        }
  
        #endregion DISPOSITIVO NORRIVAN MANAGER

        /// <summary>
        /// Shows the result form with the given code. It is used for cancellations as well as
        /// failures, and sets the same title text as a successful finish.
        /// </summary>
        private void mostrarPantallaError(int tipoError)
        {
            labelTitle.Text = Language.rm.GetString("ConfiguracionFinalizada");
            panelTitulo.BackColor = Color.FromArgb(168, 168, 168);
            FormConfigurationConfirm formConfigurationConfirmError = new FormConfigurationConfirm(1, tipoError, 1);
            formConfigurationConfirmError.TopLevel = false;
            formConfigurationConfirmError.ButtonSalir.Click += salirDialogo;
            panelContainer.Controls.Clear();
            panelContainer.Controls.Add(formConfigurationConfirmError);
            formConfigurationConfirmError.Show();
        }

        /// <summary>
        /// Setting DialogResult on a form shown with ShowDialog closes it and returns OK to its
        /// caller.
        /// </summary>
        private void salirDialogo(object sender, EventArgs e)
        {
            padre.DialogResult = DialogResult.OK;
        }
    }
}
