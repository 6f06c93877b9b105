/*
 * Drives the on-screen flow that finds a MicroKard reader over HID, prepares it and loads its user
 * positions, swapping screens inside the parent form's container panel. A first background worker
 * polls for the reader every two seconds. Its completion handler reads the model, configuration
 * and serial, then builds a new NorrivanKard with random keys and serials, offers to recover a
 * device left half-configured in the database, or offers a new search. A second background worker
 * writes the keys and every position to the reader, and its completion handler stores the
 * positions and shows the result screen. The handlers share the norrivanKard instance, the two
 * cancel flags and the static MicroKardFunctions.deviceNumber, so WaitingDispositivoMicroKard must
 * run before any other step.
 */
using BaseDeDatos;
using BrileTro.Properties;
using JaltaRia;
using TorleZo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace BrileTro.FormAltaDispositivo
{
    /// <summary>
    /// Each step of the flow is an event handler on this class; the reader index chosen during
    /// detection is kept in the static MicroKardFunctions.deviceNumber rather than in a field here.
    /// </summary>
    class MicroKardProgramming
    {
        PictureBox iconTitle;
        Label labelTitle;
        Panel panelContainer;
        Panel panelTitulo;
        /// <summary>
        /// Parent whose acceso value is stored with the new device and whose DialogResult is set on
        /// exit.
        /// </summary>
        FormAltaDispositivo padre;
        /// <summary>
        /// Created once per WaitingDispositivoMicroKard call and reused by every retry through
        /// iniciarBusquedaDispositivo.
        /// </summary>
        BackgroundWorker backgroundWorkerSearchDevice;
        /// <summary>
        /// Stops the polling loop when set. Once a search has completed, it also marks that search
        /// as handled, so the completion handler does its work only once per search.
        /// </summary>
        bool cancelarBusquedareceptor;
        BackgroundWorker backgroundWorkerConfig;
        UserControlProgress controlProgreso;
        /// <summary>
        /// Read by the position-writing loop before each position; nothing shown here sets it back
        /// to false.
        /// </summary>
        bool cancelarConfiguraciónReceptor;
        /// <summary>
        /// Device being prepared. It is built or loaded in MicroKardEncontrado and then used by the
        /// configuration worker and both of its event handlers.
        /// </summary>
        NorrivanKard norrivanKard;

        /// <summary>
        /// Codes passed to FormConfigurationConfirm as the error type and carried in
        /// RespuestaConfiguracion.descripcionError.
        /// </summary>
        private struct ERRORES_NORRIVAN_KARD
        {
            public static int NO_ESCRITURA_USERKEY = 0x00;
            public static int NO_AUTENTICAR = 0x01;
            public static int NO_WRITE_CONFIG = 0x02;
            public static int ERROR_CARGA_USUARIOS = 0x03;
            public static int PROCESO_CANCELADO = 0x04;
            public static int NO_WRITE_CARD_KEY = 0x05;
            public static int ERROR_RECUPERACION_AUTENTICAR = 6;
            public static int ERROR_RECUPERACION_BORRAR = 7;
            public static int ERROR_RECUPERACION_POSICIONES = 8;
            public static int DISPOSITIVO_NO_CONFIGURADO = 9;
        }

        /// <summary>
        /// Only stores the controls; no search starts until WaitingDispositivoMicroKard is called.
        /// </summary>
        public MicroKardProgramming(PictureBox iconTitle, Label labelTitle, Panel panelTitulo, Panel panelContainer, FormAltaDispositivo padre)
        {
            this.iconTitle = iconTitle;
            this.labelTitle = labelTitle;
            this.panelTitulo = panelTitulo;
            this.panelContainer = panelContainer;
            this.padre = padre;
        }
        /// <summary>
        /// Event-handler entry point: shows the search screen, wires the search worker and starts
        /// the first poll.
        /// </summary>
        public void WaitingDispositivoMicroKard(object sender, EventArgs e)
        {
            this.labelTitle.Text = Language.rm.GetString("BuscandoLectorMicroKard");
            this.iconTitle.Image = Resources.search_device;

            FormConnectDevice formBuscarDispositivo = new FormConnectDevice();
            // A Form must not be top-level to be added to another control's Controls collection,
            // which is how every screen in this class is embedded.
            formBuscarDispositivo.TopLevel = false;
            formBuscarDispositivo.BotonCancelar.Click += cancelarDetectarReceptor;
            formBuscarDispositivo.ImagenDispositivo.Image = Resources.uKardDevice;
            formBuscarDispositivo.TextoDescripcion.Text = Language.rm.GetString("ConecteLectorMicroKard");
            // Clearing the panel removes the previous screen; each screen here replaces the panel
            // contents the same way.
            this.panelContainer.Controls.Clear();
            this.panelContainer.Controls.Add(formBuscarDispositivo);
            formBuscarDispositivo.Show();
            // Handlers are attached before the first RunWorkerAsync, which happens in
            // iniciarBusquedaDispositivo.
            this.backgroundWorkerSearchDevice = new System.ComponentModel.BackgroundWorker();
            this.backgroundWorkerSearchDevice.DoWork += new System.ComponentModel.DoWorkEventHandler(this.BuscarMicroKard);
            this.backgroundWorkerSearchDevice.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.MicroKardEncontrado);
            this.iniciarBusquedaDispositivo();
        }
        private void cancelarDetectarReceptor(object sender, EventArgs e)
        {
            // Setting the flag ends the polling loop at its next check. It also makes
            // MicroKardEncontrado skip its work when the worker finishes, so the error screen
            // shown here stays.
            this.cancelarBusquedareceptor = true;
            mostrarPantallaError(ERRORES_NORRIVAN_KARD.PROCESO_CANCELADO);
        }
        public void iniciarBusquedaDispositivo()
        {
            // A retry searches again after a reader was found, which set the flag.
            this.cancelarBusquedareceptor = false;
            // Needs backgroundWorkerSearchDevice, so this works only after
            // WaitingDispositivoMicroKard has created it.
            this.backgroundWorkerSearchDevice.RunWorkerAsync();
        }
        private void BuscarMicroKard(object sender, DoWorkEventArgs e)
        {
            // Runs on a worker thread; a cancel click can take up to the two-second sleep plus one
            // device check to end the loop.
            while (!ComprobarMicroKardConectadoTimer() && !this.cancelarBusquedareceptor)
            {
                Thread.Sleep(2000);
            }
        }
        /// <summary>
        /// Returns true for the first enumerated HID device whose model data starts with "22", and
        /// as a side effect stores its index in MicroKardFunctions.deviceNumber. Returns false when
        /// the enumeration's operacion is not 1, no devices are present or none match.
        /// </summary>
        public bool ComprobarMicroKardConectadoTimer()
        {
            TorleZo.TorleZo.HIDResult resultado = TorleZo.TorleZo.DispositivoConectado();
            if (resultado.operacion == 1)
            {
                if (resultado.resultado > 0)
                {
                    // resultado is used as the device count. With 3 devices and a match at index
                    // 1, indexes 0 and 1 are read, deviceNumber becomes 1 and index 2 is never
                    // queried.
                    for (uint i = 0; i < resultado.resultado; i++)
                    {
                        List<String> resultadoModelo = MicroKardFunctions.ReadModel(i);
                        if (resultadoModelo.Count > 0)
                        {
                            if (resultadoModelo[0].Equals("22"))
                            {
                                //Dispositivo conectado correctamente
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
        /// Raised when the search worker ends, either after a reader was found or after a cancel;
        /// in the cancel case the flag is already true and nothing happens.
        /// </summary>
        private void MicroKardEncontrado(object sender, RunWorkerCompletedEventArgs e)
        {
            //Se ha detectado el Kardtia Kard
            if (!cancelarBusquedareceptor)
            {
                // Marks this search as handled; iniciarBusquedaDispositivo clears the flag again
                // on a retry.
                cancelarBusquedareceptor = true;
                List<String> datosModelo = MicroKardFunctions.ReadModel(MicroKardFunctions.deviceNumber);
                List<String> datosConfiguracion = MicroKardFunctions.ReadConfiguration(MicroKardFunctions.deviceNumber);
                String informacionSerial = MicroKardFunctions.ReadSN(MicroKardFunctions.deviceNumber);
                // The user count is the configuration's eleventh field read as hex, so "40" gives
                // 64 positions.
                int numeroUsuarios = Convert.ToInt32(datosConfiguracion[10], 16);
                String modelo = MicroKardFunctions.getReferenciaFromModelo(datosModelo);
                // Label and value rows for the detected-device screen.
                List<string[]> datosReceptor = new List<string[]>();
                datosReceptor.Add(new string[] { Language.rm.GetString("Dispositivo") + ":", Language.rm.GetString("LectorMicroKard") });
                datosReceptor.Add(new string[] { Language.rm.GetString("Modelo") + ":", modelo });
                datosReceptor.Add(new string[] { Language.rm.GetString("Usuarios") + ":", numeroUsuarios.ToString() });
                datosReceptor.Add(new string[] { "HW Version:", datosModelo[2] });
                datosReceptor.Add(new string[] { "FW Version:", datosModelo[3] });
                datosReceptor.Add(new string[] { "SN:", informacionSerial });
                //Comprobamos que tenga la información de configuración correcta o que no esté habilitado el dispositivo
                if (datosConfiguracion[0] == "01" && datosConfiguracion[1] == "01" && informacionSerial != "00000000")
                {                    
                    if (datosConfiguracion[2] == "00")
                    {
                        // Field 2 set to "00" leads to a fresh installation. The model string is
                        // the first four model fields joined, and the serial is parsed from hex,
                        // so "0000012C" gives 300.
                        this.norrivanKard = crearInstalacionNorrivanKard(numeroUsuarios, Convert.ToInt32(informacionSerial,16), datosModelo[0] + datosModelo[1] + datosModelo[2] + datosModelo[3]);
                        this.labelTitle.Text = Language.rm.GetString("ConfigurarMicroKard");
                        this.iconTitle.Image = Resources.configure_device;
                        FormDispositivoDetectado formDetectado = new FormDispositivoDetectado(datosReceptor);
                        formDetectado.TopLevel = false;
                        // The detected-device screen calls ConfigurandoDispositivo when the user
                        // continues or cancels.
                        formDetectado.OnContinuarConfiguracion += ConfigurandoDispositivo;
                        formDetectado.changeImageDevice(Resources.uKardDevice);
                        this.panelContainer.Controls.Clear();
                        this.panelContainer.Controls.Add(formDetectado);
                        formDetectado.Show();
                    }
                    else
                    {
                        // When field 2 is not "00", the serial is looked up in the database to
                        // tell a device saved by this flow from an unknown enabled one.
                        this.norrivanKard = BaseDeDatos.SQLClass.getDispositivoMicroKardBySerial(Convert.ToInt32(informacionSerial, 16));
                        if (norrivanKard != null)
                        {
                            // The configuration worker inserts the device row before writing
                            // positions and stores positions only when the whole load succeeds. A
                            // row with zero positions therefore marks a configuration that did not
                            // finish.
                            if (BaseDeDatos.SQLClass.getPosicionesDispositivo(norrivanKard.IdDispositivo) == 0)
                            {
                                DialogoPersonalizado2botonesConfirmacion mensaje = new DialogoPersonalizado2botonesConfirmacion(2,"Este dispositivo no terminó su configuración anterior, ¿Desea intentar la configuración de este dispositivo?");
                                mensaje.ShowDialog();
                                if (mensaje.DialogResult == System.Windows.Forms.DialogResult.OK)
                                {
                                    // Recovery needs the stored user key, formatted as 16 hex
                                    // digits as when it was written, to authenticate before the
                                    // reader can be erased.
                                    if (MicroKardFunctions.Autenticar(norrivanKard.ClaveUsuario.ToString("X16"), MicroKardFunctions.deviceNumber) == "00")
                                    {
                                        if (MicroKardFunctions.EraseReader(MicroKardFunctions.deviceNumber) == "00")
                                        {
                                            // The old row is deleted and a new installation with
                                            // new keys and serials replaces it, so the reader and
                                            // the database start over together.
                                            BaseDeDatos.SQLClass.eliminarDispositivo(norrivanKard.IdDispositivo);
                                            this.norrivanKard = crearInstalacionNorrivanKard(numeroUsuarios, Convert.ToInt32(informacionSerial,16), datosModelo[0] + datosModelo[1] + datosModelo[2] + datosModelo[3]);
                                            this.labelTitle.Text = Language.rm.GetString("ConfigurarMicroKard");
                                            this.iconTitle.Image = Resources.configure_device;
                                            FormDispositivoDetectado formDetectado = new FormDispositivoDetectado(datosReceptor);
                                            formDetectado.TopLevel = false;
                                            formDetectado.OnContinuarConfiguracion += ConfigurandoDispositivo;
                                            formDetectado.changeImageDevice(Resources.uKardDevice);
                                            this.panelContainer.Controls.Clear();
                                            this.panelContainer.Controls.Add(formDetectado);
                                            formDetectado.Show();
                                        }
                                        else
                                        {
                                            mostrarPantallaError(ERRORES_NORRIVAN_KARD.ERROR_RECUPERACION_BORRAR);
                                        }
                                    }
                                    else
                                    {
                                        mostrarPantallaError(ERRORES_NORRIVAN_KARD.DISPOSITIVO_NO_CONFIGURADO);
                                    }
                                }
                                else
                                {
                                    mostrarPantallaError(ERRORES_NORRIVAN_KARD.ERROR_RECUPERACION_AUTENTICAR);
                                }
                            }
                            else
                            {
                                // A device that already has stored positions is not offered for
                                // recovery.
                                mostrarPantallaError(ERRORES_NORRIVAN_KARD.ERROR_RECUPERACION_POSICIONES);
                            }
                            
                        }
                        else
                        {
                            //Ya está habilitado. Hay que consultar en la base de datos si es de una instalación
                            DialogoPersonalizado2botones mensaje = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorYaConfigurado"));
                            mensaje.ShowDialog();
                            // On Retry, the search screen, which is still in the panel, is kept
                            // and a new poll starts after a two-second wait; any other answer ends
                            // on the error screen.
                            if (mensaje.DialogResult == System.Windows.Forms.DialogResult.Retry)
                            {
                                //Reintentar
                                Thread.Sleep(2000);
                                this.iniciarBusquedaDispositivo();
                            }
                            else
                            {
                                mostrarPantallaError(ERRORES_NORRIVAN_KARD.DISPOSITIVO_NO_CONFIGURADO);
                            }
                        }
                    }

                }
                else
                {
                    // Reached when either of the first two configuration fields is not "01" or the
                    // serial reads as all zeros.
                    DialogoPersonalizado2botones mensaje = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorErrorProgramacion"));
                    mensaje.ShowDialog();
                    if (mensaje.DialogResult == System.Windows.Forms.DialogResult.Retry)
                    {
                        //Reintentar
                        Thread.Sleep(2000);
                        this.iniciarBusquedaDispositivo();
                    }
                    else
                    {
                        mostrarPantallaError(ERRORES_NORRIVAN_KARD.DISPOSITIVO_NO_CONFIGURADO);
                    }
                                    
                }
            }
        }
        /// <summary>
        /// Builds the unsaved device model: id 0, two random keys, and one random six-hex-digit
        /// serial per user.
        /// </summary>
        private NorrivanKard crearInstalacionNorrivanKard(int numeroUsuarios,int numeroSerie, String modelo)
        {
            
            RandomNumberGenerator random1 = RandomNumberGenerator.Create();
            // Each part lies in 0..16777214, so shifting the first by 24 bits and adding the
            // second keeps the key within 48 bits; parts 0x000001 and 0x000002 give 0x1000002.
            int part1 = siguienteAleatorio(random1, 16777215);
            int part2 = siguienteAleatorio(random1, 16777215);
            long clave1 = part1;
            clave1 <<= 24;
            clave1 += part2;

            RandomNumberGenerator random2 = RandomNumberGenerator.Create();
            int lector1 = siguienteAleatorio(random2, 1048575);
            int lector2 = siguienteAleatorio(random2, 1048575);
            int lector3 = siguienteAleatorio(random2, 16777215);
            // Five, five and six hex digits are joined into 16; for example, 0x1, 0x2 and 0x3 give
            // "0000100002000003". With 16 digits, a first digit of 8 or above makes
            // Convert.ToInt64 return a negative value, read as two's complement.
            long claveLector = Convert.ToInt64(lector1.ToString("X5") + lector2.ToString("X5") + lector3.ToString("X6"), 16);

            List<String> numerosSerie = new List<String>();
            // Serials use System.Random. Each value is below 16777216 and so fits six hex digits,
            // and repeated values are not filtered out.
            Random random3 = new Random();
            for (int i = 0; i < numeroUsuarios; i++)
            {
                String serie = String.Format("{0:X6}", random3.Next(16777216));
                numerosSerie.Add(serie);
            }
            // Sorted as text, so position i on the reader and in the database both get the i-th
            // entry of this list.
            numerosSerie.Sort();
            return new NorrivanKard(0, Language.rm.GetString("Dispositivo") + " Norrivan Kard", numeroSerie, numeroUsuarios, 0, "Sin acceso", claveLector, clave1, 1, modelo) { NumerosSerie = numerosSerie };
        }
        /// <summary>
        /// Returns a value from 0 to maximo - 1 taken from four random bytes; a raw value of
        /// 20000000 with maximo 16777215 gives 3222785. maximo must be positive.
        /// </summary>
        private static int siguienteAleatorio(RandomNumberGenerator generador, int maximo)
        {
            byte[] bytes = new byte[4];
            generador.GetBytes(bytes);
            // The modulo is taken on the unsigned value, so the result is never negative and
            // always fits in an int.
            return (int)(BitConverter.ToUInt32(bytes, 0) % (uint)maximo);
        }

        /// <summary>
        /// Callback from the detected-device screen: canceled false starts the load, and true asks
        /// for confirmation first.
        /// </summary>
        public void ConfigurandoDispositivo(bool canceled, UserControlProgress controlProgreso)
        {
            if (!canceled)
            {

                this.controlProgreso = controlProgreso;
                backgroundWorkerConfig = new System.ComponentModel.BackgroundWorker();
                // Required for the ReportProgress call in bgwConfigDoWork; without it that call
                // throws InvalidOperationException.
                backgroundWorkerConfig.WorkerReportsProgress = true;
                backgroundWorkerConfig.DoWork += new System.ComponentModel.DoWorkEventHandler(bgwConfigDoWork);
                backgroundWorkerConfig.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(bgwConfigProgressChanged);
                backgroundWorkerConfig.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(bgwConfigWorkerCompletd);
                backgroundWorkerConfig.RunWorkerAsync();
            }
            else
            {
                DialogoPersonalizado2botonesConfirmacion mensaje = new DialogoPersonalizado2botonesConfirmacion(2, Language.rm.GetString("ConfirmacioncancelarConfiguracion"));
                mensaje.ShowDialog();
                if (mensaje.DialogResult == System.Windows.Forms.DialogResult.OK)
                {
                    // The flag stops the position loop at its next check if a load is running;
                    // declining the dialog leaves everything as it was.
                    cancelarConfiguraciónReceptor = true;
                    mostrarPantallaError(ERRORES_NORRIVAN_KARD.PROCESO_CANCELADO);
                }
            }
        }
        /// <summary>
        /// Result handed from bgwConfigDoWork to bgwConfigWorkerCompletd through e.Result;
        /// descripcionError is only read when finalizacionCorrecta is false.
        /// </summary>
        struct RespuestaConfiguracion
        {
            public bool finalizacionCorrecta;
            public int descripcionError;
        }
        /// <summary>
        /// Runs on a worker thread and writes the user key, authenticates, saves the device row,
        /// writes the card key, then writes one position per user. It stops at the first failing
        /// step and records that step's error code.
        /// </summary>
        private void bgwConfigDoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            RespuestaConfiguracion respuesta = new RespuestaConfiguracion();
            respuesta.finalizacionCorrecta = true;
            // Keys are sent as fixed-width hex text: the user key as 16 digits, and the card key
            // below as at least 12.
            if (MicroKardFunctions.WriteUserKey(MicroKardFunctions.deviceNumber, norrivanKard.ClaveUsuario.ToString("X16")) == "00")
            {
                //Autenticar usuario
                String resultadoAutenticarUsuario = MicroKardFunctions.Autenticar(norrivanKard.ClaveUsuario.ToString("X16"), MicroKardFunctions.deviceNumber);

                //Guardar Norrivan Kard en la base de datos                
                int idDispositivo = BaseDeDatos.SQLClass.insertarNorrivanKard(norrivanKard.Nombre, norrivanKard.NumeroSerie, norrivanKard.NumeroUsuarios, norrivanKard.Modelo, this.padre.acceso, norrivanKard.ClaveLector, 1, norrivanKard.ClaveUsuario);
                // The row is saved and its id kept whether or not authentication succeeded, which
                // is what lets MicroKardEncontrado find it later with no positions.
                norrivanKard.IdDispositivo = idDispositivo;
                if (resultadoAutenticarUsuario == "00")
                {
                    if (MicroKardFunctions.WriteCardKey(MicroKardFunctions.deviceNumber, norrivanKard.ClaveLector.ToString("X12")) == "00")
                    {
                        IntPtr dispositivo = new IntPtr(0);
                        // One handle is opened for all position writes and closed after the loop
                        // or on cancel.
                        TorleZo.TorleZo.IniciarUSBDevice(ref dispositivo, MicroKardFunctions.deviceNumber);


                        // Counts consecutive failures at the current position; each success resets
                        // it.
                        int contadorErrores = 0;
                        for (int i = 0; i < norrivanKard.NumeroUsuarios; i++)
                        {
                            if (cancelarConfiguraciónReceptor)
                            {
                                respuesta.finalizacionCorrecta = false;
                                respuesta.descripcionError = ERRORES_NORRIVAN_KARD.PROCESO_CANCELADO;
                                TorleZo.TorleZo.CerraUSB(dispositivo);
                                // Already closed: the close after the loop is then a no-op.
                                dispositivo = IntPtr.Zero;
                                break;
                            }
                            String resultadoWritePosition;
                            try
                            {
                                // An exception from the write counts as a failure, just like a
                                // reply other than "00".
                                resultadoWritePosition = MicroKardFunctions.WritePosition(i, norrivanKard.NumerosSerie[i], 0, 0, dispositivo);
                            }
                            catch
                            {
                                resultadoWritePosition = "NO";
                            }
                            if (resultadoWritePosition == "00")
                            {
                                // Progress is reported as the count of positions written, not as a
                                // percentage; bgwConfigProgressChanged turns it into a fraction.
                                contadorErrores = 0;
                                ((BackgroundWorker)sender).ReportProgress(i + 1);
                            }
                            else
                            {
                                // The i-- repeats the same position. The first failure plus four
                                // silent retries make five attempts before the dialog appears.
                                if (contadorErrores < 4)
                                {
                                    i--;
                                    contadorErrores++;
                                }
                                else
                                {
                                    // Shown from the worker thread; the loop waits for the answer.
                                    DialogoPersonalizado2botones mensaje = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorVariosErrores"));
                                    mensaje.ShowDialog();
                                    if (mensaje.DialogResult == System.Windows.Forms.DialogResult.Retry)
                                    {
                                        // Re-runs device detection, which can change
                                        // MicroKardFunctions.deviceNumber if the reader comes back
                                        // at another index.
                                        if (ComprobarMicroKardConectadoTimer())
                                        {
                                            
                                            if (MicroKardFunctions.Autenticar(norrivanKard.ClaveUsuario.ToString("X16"), MicroKardFunctions.deviceNumber) == "00")
                                            {
                                                // The loop's handle is opened again on the reader
                                                // found, which may be a reconnected one.
                                                TorleZo.TorleZo.CerraUSB(dispositivo);
                                                TorleZo.TorleZo.IniciarUSBDevice(ref dispositivo, MicroKardFunctions.deviceNumber);
                                                i--;
                                                contadorErrores = 0;
                                            }
                                            else
                                            {
                                                // If authentication fails, the position is retried
                                                // but the counter stays at 4, so one more failure
                                                // brings the dialog back at once.
                                                i--;
                                            }
                                        }
                                        else
                                        {
                                            // No reader: the same position is repeated, and asked for.
                                            i--;
                                        }
                                    }
                                    else
                                    {
                                        // Declining the retry ends the load; the handle is still
                                        // closed after the loop.
                                        respuesta.finalizacionCorrecta = false;
                                        respuesta.descripcionError = ERRORES_NORRIVAN_KARD.ERROR_CARGA_USUARIOS;
                                        break;
                                    }
                                }

                            }
                        }
                        TorleZo.TorleZo.CerraUSB(dispositivo);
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
            // Always set, so the completion handler can cast e.Result whenever the worker did not
            // throw.
            e.Result = respuesta;
        }
        private void bgwConfigProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            // Converts the written count to a fraction of all users: 32 of 64 gives 0.5.
            double porcentaje = ((double)e.ProgressPercentage) / ((double)norrivanKard.NumeroUsuarios);
            this.controlProgreso.setPercentage(porcentaje);
        }
        /// <summary>
        /// Runs on the thread that started the worker, after bgwConfigDoWork ends.
        /// </summary>
        private void bgwConfigWorkerCompletd(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // A worker that threw has no result: the load is shown as failed.
            if (e.Error != null)
            {
                mostrarPantallaError(ERRORES_NORRIVAN_KARD.ERROR_CARGA_USUARIOS);
                return;
            }
            RespuestaConfiguracion resultado = (RespuestaConfiguracion)e.Result;
            if (resultado.finalizacionCorrecta)
            {
                // Positions are stored only here, after every write succeeded, in a single
                // transaction. Each serial is parsed from hex, so "00A1F3" gives 41459.
                int idDispositivo = norrivanKard.IdDispositivo;
                SQLClass.beginTransaction();
                for (int i = 0; i < norrivanKard.NumeroUsuarios; i++)
                {
                    SQLClass.insertarPosicion(Convert.ToInt32(norrivanKard.NumerosSerie[i], 16), idDispositivo);
                }
                SQLClass.endTransaction();
                this.labelTitle.Text = Language.rm.GetString("ConfiguracionFinalizada");
                this.panelTitulo.BackColor = Color.FromArgb(168, 168, 168);
                // Success screen; failures go through mostrarPantallaError instead.
                FormConfigurationConfirm resultadoOpConfigurar = new FormConfigurationConfirm(0,0,2);
                resultadoOpConfigurar.TopLevel = false;
                resultadoOpConfigurar.ButtonSalir.Click += salirDialogo;
                this.panelContainer.Controls.Clear();
                this.panelContainer.Controls.Add(resultadoOpConfigurar);
                resultadoOpConfigurar.Show();
            }
            else
            {
                mostrarPantallaError(resultado.descripcionError);

            }
        }
        /// <summary>
        /// Shows the result screen in error mode with the given code. It replaces whatever screen
        /// the panel held, including the search screen and its cancel button.
        /// </summary>
        private void mostrarPantallaError(int tipoError)
        {
            // Uses the same title and header colour as the success screen.
            this.labelTitle.Text = Language.rm.GetString("ConfiguracionFinalizada");
            this.panelTitulo.BackColor = Color.FromArgb(168, 168, 168);
            FormConfigurationConfirm resultadoOpConfigurar = new FormConfigurationConfirm(1, tipoError,0);
            resultadoOpConfigurar.TopLevel = false;
            resultadoOpConfigurar.ButtonSalir.Click += salirDialogo;
            this.panelContainer.Controls.Clear();
            this.panelContainer.Controls.Add(resultadoOpConfigurar);
            resultadoOpConfigurar.Show();
        }
        /// <summary>
        /// Attached to the result screen's exit button in both the success and the error case.
        /// </summary>
        private void salirDialogo(object sender, EventArgs e)
        {
            // Setting DialogResult on a form shown with ShowDialog closes that form.
            this.padre.DialogResult = DialogResult.OK;
        }

    }
}
