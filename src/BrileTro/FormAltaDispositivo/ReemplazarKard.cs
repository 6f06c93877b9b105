/*
 * Drives the on-screen replacement of a Kard device. The user picks reader or receiver. A
 * background worker then polls the RFID serial port every two seconds until a device of the
 * expected model answers, and the detected details are shown in panelContainer. When the
 * detected-device form raises its continue event, a second worker writes the key to the reader, or
 * writes the user key, configuration and every user slot to the receiver. While it runs, it
 * reports progress to the UserControlProgress it was handed. Both paths end in a
 * FormConfigurationConfirm whose exit button raises OnFinalizarConfiguracion. The cancel flags are
 * set on the UI thread and read by the workers between steps.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using BaseDeDatos;
using JaltaRia;
using BrileTro.FormConfigurarDispositivo;

namespace BrileTro.FormAltaDispositivo
{
    /// <summary>
    /// Has no window of its own. Every step replaces the children of panelContainer and updates the
    /// title label, icon and title panel handed in by the owning form.
    /// </summary>
    class ReemplazarKard
    {
        PictureBox iconTitle;
        Label labelTitle;
        Panel panelContainer;
        Panel panelTitulo;
        private FormReemplazarDispositivo padre;
        private Dispositivo dispositivo;
        /// <summary>
        /// Receiver serial as hex text. It is read when the receiver is found and parsed as base 16
        /// when the device record is updated.
        /// </summary>
        string serial;
        /// <summary>
        /// Model items read when the receiver is found. Items 2 and 3 fill the HW and FW rows, and
        /// items 0 to 3 are joined into the version stored after a successful load.
        /// </summary>
        List<String> modeloReceptor;
        BackgroundWorker backgroundWorkerSearchDevice;
        /// <summary>
        /// Set by the cancel button on the UI thread and checked by the search loop after each
        /// probe, so a cancel ends the loop within one two-second wait.
        /// </summary>
        bool cancelarBusqueda;
        BackgroundWorker backgroundWorkerConfig;
        UserControlProgress controlProgreso;
        /// <summary>
        /// Set only when the user confirms cancelling a receiver load. The slot loop checks it
        /// before each slot.
        /// </summary>
        bool cancelarConfiguracion;
        /// <summary>
        /// Source of the keys, the user count and the serial numbers written to the device. It is
        /// loaded at detection for the receiver and inside the worker for the reader.
        /// </summary>
        NorrivanKard norrivanKard;
        /// <summary>
        /// Raised only by the exit button of the final screen, after success or error.
        /// </summary>
        public event FinalizarConfiguracion OnFinalizarConfiguracion;


        /// <summary>
        /// Only stores the controls shared with the owning form. Nothing is shown until
        /// iniciarReemplazarKard or one of the Waiting handlers runs.
        /// </summary>
        public ReemplazarKard(Dispositivo dispositivo ,PictureBox iconTitle, Label labelTitle, Panel panelTitulo, Panel panelContainer, FormReemplazarDispositivo padre)
        {
            this.dispositivo = dispositivo;
            this.iconTitle = iconTitle;
            this.labelTitle = labelTitle;
            this.panelTitulo = panelTitulo;
            this.panelContainer = panelContainer;
            this.padre = padre;
        }


        //-------------------
        //RECEPTOR KARD
        //-------------------
        public void WaitingReceptorKard(object sender, EventArgs e)
        {
            // The search title here is a literal, while the reader path takes its title from the
            // resources.
            labelTitle.Text = "Buscando receptor Kard";
            iconTitle.Image = Properties.Resources.search_device;

            FormConnectDevice connectDevice = new FormConnectDevice();
            connectDevice.TopLevel = false;
            // Cancel sets cancelarBusqueda and shows the cancel screen at once. The worker stops
            // after its current probe, and its completion handler then does nothing because the
            // flag is set.
            connectDevice.BotonCancelar.Click += new EventHandler(cancelarDetectarReceptor);
            // Clearing first keeps a single embedded form in the container.
            panelContainer.Controls.Clear();
            panelContainer.Controls.Add(connectDevice);
            connectDevice.Show();


            // A new worker for each search, so it carries only the handlers attached here.
            backgroundWorkerSearchDevice = new BackgroundWorker();
            backgroundWorkerSearchDevice.DoWork += new DoWorkEventHandler(BuscarReceptorKard);
            backgroundWorkerSearchDevice.RunWorkerCompleted
                += new RunWorkerCompletedEventHandler(ReceptorKardEncontrado);

            iniciarBusquedaReceptorKard();
        }

        private void cancelarDetectarReceptor(object sender, EventArgs e)
        {
            this.cancelarBusqueda = true;
            mostrarPantallaError(ERRORES_NORRIVAN_KARD.PROCESO_CANCELADO);
        }

        /// <summary>
        /// Needs the worker created by WaitingReceptorKard. RunWorkerAsync throws
        /// InvalidOperationException while the worker is busy; the retry paths call this from the
        /// completion handler, after the worker has finished.
        /// </summary>
        public void iniciarBusquedaReceptorKard() {
            backgroundWorkerSearchDevice.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread and returns only when a receiver of the expected model answers
        /// or cancel is pressed, probing every two seconds.
        /// </summary>
        private void BuscarReceptorKard(object sender, DoWorkEventArgs e)
        {
            while (ComprobarReceptorConectadoTimer() == false && cancelarBusqueda ==false)
            {
                Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// Probe shared by the search loop and by the retry in the slot loop. It opens the detected
        /// port, reads the model and closes the port. It returns true only when item 0 equals the
        /// receiver product id and item 1 the one-relay model id, each formatted as two uppercase
        /// hex digits, so a constant of 10 is compared as "0A".
        /// </summary>
        public bool ComprobarReceptorConectadoTimer()
        {
            try
            {
                int n = SerialPort.DetectarExistePuertoRFIDNorrivan();
                // A count of zero means there is no candidate port, and no port is touched.
                if (n >= 1)
                {
                    string portName = SerialPort.DetectarPortoRFIDNorrivan();
                    SerialPortComm.ConfigurePort(SerialPort.serialPortRFID, portName);
                    SerialPortComm.OpenSerialPort(SerialPort.serialPortRFID);

                    //Lectura de datos
                    List<String> resultadosModelo = ReceiverFunctions.ReadModel(SerialPort.serialPortRFID);
                    // The port is closed before the model check, so a true result leaves it
                    // closed.
                    SerialPortComm.CloseSerialPort(SerialPort.serialPortRFID);

                    if (resultadosModelo[0] == Constantes.NORRIVAN_RX_RFID_PRODUCT_ID.ToString("X2"))
                    {
                        if (resultadosModelo[1] == Constantes.NORRIVAN_RX_RFID_MODEL_1_RELE.ToString("X2"))
                        {
                            return true;
                        }
                        else
                            return false;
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
            catch
            {
                // Any exception, such as a port error or a model list too short to index, counts
                // as not found, so the loop keeps polling.
                return false;
            }
        }

        /// <summary>
        /// Runs on the UI thread once the search worker ends. Unless the search was cancelled, it
        /// reads model, configuration and serial from serialPortRFID and chooses between the
        /// detected screen and a retry dialog.
        /// </summary>
        private void ReceptorKardEncontrado(object sender, RunWorkerCompletedEventArgs e)
        {

            if (!cancelarBusqueda)
            {

                modeloReceptor = ReceiverFunctions.ReadModel(SerialPort.serialPortRFID);
                    List<String> resultadosConfiguracion = ReceiverFunctions.ReadConfiguration(SerialPort.serialPortRFID);
                    // Item 11 is a hex byte scaled by ten: "0A" gives 10 and so 100 users, and
                    // "19" gives 25 and so 250.
                    int maxusuarios = Convert.ToInt32(resultadosConfiguracion[11], 16) * 10;
                    serial = ReceiverFunctions.ReadSerial(SerialPort.serialPortRFID);

                    //Variable con la información necesaria en el dialogo
                    List<String[]> descripcion = new List<string[]>();
                    descripcion.Add(new String[] { Language.rm.GetString("Dispositivo") + ":", Language.rm.GetString("ReceptorKard") });
                    descripcion.Add(new String[] { Language.rm.GetString("Modelo") + ":", "1 " + Language.rm.GetString("Rele") });
                    descripcion.Add(new String[] { Language.rm.GetString("Usuarios") + ":", maxusuarios.ToString() });
                    descripcion.Add(new String[] { "HW Version:", modeloReceptor[2] });
                    descripcion.Add(new String[] { "FW Version:", modeloReceptor[3] });
                    descripcion.Add(new String[] { "SN:", serial });


                    // Only a receiver with items 0 and 1 equal to "01" and a serial other than
                    // eight zeros goes on. Anything else gets the programming-error dialog.
                    if (resultadosConfiguracion[0] == "01" && resultadosConfiguracion[1] == "01" && serial != "00000000")
                    {
                        // Item 2 must be "00" to continue. Any other value shows the
                        // already-configured dialog.
                        if (resultadosConfiguracion[2] == "00")
                        {
                            // norrivanKard and its serial numbers are loaded here because the
                            // receiver worker reads ClaveUsuario, NumeroUsuarios and NumerosSerie
                            // without loading them.
                            norrivanKard = SQLClass.getDispositivoKard(this.dispositivo.IdDispositivo);
                            norrivanKard.NumerosSerie = SQLClass.getNumerosSeriePosicion(this.dispositivo.IdDispositivo);

                            labelTitle.Text = Language.rm.GetString("ConfigurarReceptorKard");
                            iconTitle.Image = Properties.Resources.configure_device;

                            // ConfigurandoDispositivoReceptor runs when this form raises its
                            // continue event, and it receives the progress control the worker will
                            // report to.
                            FormDispositivoDetectado formDispositivoDetectado = new FormDispositivoDetectado(descripcion);
                            formDispositivoDetectado.TopLevel = false;
                            formDispositivoDetectado.OnContinuarConfiguracion += new FormDispositivoDetectado.ContinuarConfiguracion(ConfigurandoDispositivoReceptor);
                            panelContainer.Controls.Clear();
                            panelContainer.Controls.Add(formDispositivoDetectado);
                            formDispositivoDetectado.Show();
                        }
                        else
                        {
                            DialogoPersonalizado2botones alertaPersonalizada = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorYaConfigurado"));
                            // A modal dialog, so the UI thread waits here until it is answered.
                            alertaPersonalizada.ShowDialog();

                            // Retry waits two seconds on the UI thread and restarts the same
                            // worker. Any other answer leaves the search screen as it is.
                            if (alertaPersonalizada.DialogResult == DialogResult.Retry)
                            {
                                Thread.Sleep(2000);
                                iniciarBusquedaReceptorKard();
                            }
                        }
                    }
                    else
                    {
                        DialogoPersonalizado2botones alertaPersonalizada = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorErrorProgramacion"));
                        alertaPersonalizada.ShowDialog();

                        if (alertaPersonalizada.DialogResult == DialogResult.Retry)
                        {
                            Thread.Sleep(2000);
                            iniciarBusquedaReceptorKard();
                        }
                    }
            }
            }
        //------------------
        //FIN RECEPTOR KARD
        //------------------

        public void iniciarReemplazarKard()
        {
            // The size is set, but Dock Fill then sizes the panel to panelContainer.
            FlowLayoutPanel panelLayout = new FlowLayoutPanel();
            panelLayout.Size = new System.Drawing.Size(484, 551);
            panelLayout.Dock = DockStyle.Fill;
            panelLayout.Padding = new Padding(10);


            ButtonTipoDispositivo botonLector = new ButtonTipoDispositivo(Language.rm.GetString("LectorKard"), Language.rm.GetString("DescripcionLectorKard"), Properties.Resources.norrivanKard);
            // Each button starts its own search flow, replacing this chooser.
            botonLector.Click += new EventHandler(WaitingLectorKard);
            panelLayout.Controls.Add(botonLector);

            ButtonTipoDispositivo botonReceptor = new ButtonTipoDispositivo(Language.rm.GetString("ReceptorKard"), Language.rm.GetString("DescripcionLectorKard"), Properties.Resources.kardReceiver);
            botonReceptor.Click += new EventHandler(WaitingReceptorKard);
            panelLayout.Controls.Add(botonReceptor);

            panelContainer.Controls.Clear();
            panelContainer.Controls.Add(panelLayout);
            panelLayout.Show();

        }

        //LECTORKARD
        public void WaitingLectorKard(object sender, EventArgs e)
        {
            labelTitle.Text = Language.rm.GetString("BuscandoLectorKard");
            iconTitle.Image = Properties.Resources.search_device;

            FormConnectDevice connectDevice = new FormConnectDevice();
            connectDevice.TopLevel = false;
            // Unlike the receiver search, the reader's connect screen gets its own image and text.
            connectDevice.ImagenDispositivo.Image = Properties.Resources.norrivanKard;
            connectDevice.TextoDescripcion.Text = Language.rm.GetString("ConecteLectorMicroKard");
            // The reader search shares the receiver's cancel handler and its flag.
            connectDevice.BotonCancelar.Click += new EventHandler(cancelarDetectarReceptor);
            panelContainer.Controls.Clear();
            panelContainer.Controls.Add(connectDevice);
            connectDevice.Show();

            backgroundWorkerSearchDevice = new BackgroundWorker();
            backgroundWorkerSearchDevice.DoWork += new DoWorkEventHandler(BuscarLectorKard);
            backgroundWorkerSearchDevice.RunWorkerCompleted
               += new RunWorkerCompletedEventHandler(LectorKardEncontrado);

            backgroundWorkerSearchDevice.RunWorkerAsync();


        }
        /// <summary>
        /// Same two-second polling as BuscarReceptorKard, but with the reader probe.
        /// </summary>
        private void BuscarLectorKard(object sender, DoWorkEventArgs e)
        {
            while (ComprobarLectorConectadoTimer() == false && cancelarBusqueda == false)
            {
                Thread.Sleep(2000);
            }
        }

        //DETECTAR LECTOR EN PUERTO
        public bool ComprobarLectorConectadoTimer()
        {
            try
            {
                int n = SerialPort.DetectarExistePuertoRFIDNorrivan();
                if (n >= 1)
                {
                    string portName = SerialPort.DetectarPortoRFIDNorrivan();
                    SerialPortComm.ConfigurePort(SerialPort.serialPortRFID, portName);
                    SerialPortComm.OpenSerialPort(SerialPort.serialPortRFID);

                    //Lectura de datos
                    List<String> resultadosModelo = ReceiverFunctions.ReadModelReader(SerialPort.serialPortRFID);
                    SerialPortComm.CloseSerialPort(SerialPort.serialPortRFID);

                    if (resultadosModelo[0] == Constantes.NORRIVAN_RFID_READER_PRODUCT_ID.ToString("X2"))
                    {
                        if (resultadosModelo[1] == Constantes.NORRIVAN_RFID_READER_MODEL_0.ToString("X2"))
                        {
                            return true;
                        }
                        else
                            return false;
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
            catch
            {
                return false;
            }
        }

        private void LectorKardEncontrado(object sender, RunWorkerCompletedEventArgs e)
        {
            // After a cancel, cancelarDetectarReceptor has already shown the error screen.
            if (cancelarBusqueda)
                return;
            // These locals hide the fields of the same names, so the reader path leaves
            // modeloReceptor and serial unchanged.
            List<string> modeloReceptor = ReceiverFunctions.ReadModelReader(SerialPort.serialPortRFID);
            string serial = ReceiverFunctions.ReadSerialReader(SerialPort.serialPortRFID);

            //Variable con la información necesaria en el dialogo
            List<String[]> descripcion = new List<string[]>();
            descripcion.Add(new string[] { Language.rm.GetString("Dispositivo") + ":", Language.rm.GetString("LectorKard") });
            descripcion.Add(new string[] { "HW Version:", modeloReceptor[2] });
            descripcion.Add(new string[] { "FW Version:", modeloReceptor[3] });
            descripcion.Add(new string[] { "SN:", serial });


            // ConfigurandoDispositivoLector runs when the user continues from this form.
            FormDispositivoDetectado newForm = new FormDispositivoDetectado(descripcion);
            newForm.TopLevel = false;
            newForm.OnContinuarConfiguracion += new FormDispositivoDetectado.ContinuarConfiguracion(ConfigurandoDispositivoLector);
            newForm.changeImageDevice(Properties.Resources.norrivanKard);
            panelContainer.Controls.Clear();
            panelContainer.Controls.Add(newForm);
            newForm.Show();

        }

        /// <summary>
        /// Called by the detected form's continue event. Continue starts the key-writing worker.
        /// Cancel goes straight to the cancel screen, with no confirmation dialog as on the
        /// receiver path.
        /// </summary>
        public void ConfigurandoDispositivoLector(bool cancelado, UserControlProgress controlProgreso)
        {
            if (!cancelado)
            {
                // Kept so the ProgressChanged handler, which runs on the UI thread, can update it.
                this.controlProgreso = controlProgreso;

                backgroundWorkerConfig = new BackgroundWorker();
                backgroundWorkerConfig.WorkerReportsProgress = true;
                backgroundWorkerConfig.DoWork += new DoWorkEventHandler(bgwConfigReaderDoWork);
                backgroundWorkerConfig.ProgressChanged += new ProgressChangedEventHandler(bgwConfigReaderProgresChanged);
                backgroundWorkerConfig.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwConfigReaderWorkerCompletd);

                backgroundWorkerConfig.RunWorkerAsync();

            } else {
                mostrarPantallaError(ERRORES_NORRIVAN_KARD.PROCESO_CANCELADO);
                    
            }
            
        }

        private void bgwConfigReaderDoWork(object sender, DoWorkEventArgs e)
        {
            this.norrivanKard = SQLClass.getDispositivoKard(this.dispositivo.IdDispositivo);
            // The reader path never loaded norrivanKard before this point, so it is read here on
            // the worker thread. X12 pads the key to 12 hex digits before reordenarDato. Whether
            // the reader took it is the result.
            e.Result = ReceiverFunctions.writeKeyLector(ReceiverFunctions.reordenarDato(norrivanKard.ClaveLector.ToString("X12")), SerialPort.serialPortRFID) == "00";

            // The key is already written when this runs. The loop only moves the bar, 100 steps of
            // 20 ms or about two seconds, followed by one more second before completion.
            for (int i = 0; i < 100; i++)
            {
                (sender as BackgroundWorker).ReportProgress(i);
                Thread.Sleep(20);
            }

            Thread.Sleep(1000);
        }

        private void bgwConfigReaderProgresChanged(object sender, ProgressChangedEventArgs e)
        {
            // Reports 0 to 99 map to 0.0 to 0.99, because this loop never reports 100.
            double progreso = (double)((double)e.ProgressPercentage / 100);
            controlProgreso.setPercentage(progreso);
        }

        private void bgwConfigReaderWorkerCompletd(object sender, RunWorkerCompletedEventArgs e)
        {
            // A worker that threw, or a reader that did not take its key, is not configured.
            if (e.Error != null || !(bool)e.Result)
            {
                mostrarPantallaError(ERRORES_NORRIVAN_KARD.ERROR_CARGA_USUARIOS);
                return;
            }
            labelTitle.Text = Language.rm.GetString("ConfiguracionFinalizada");
            panelTitulo.BackColor = System.Drawing.Color.FromArgb(168, 168, 168);

            // The success screen is built with all three arguments at zero, while
            // mostrarPantallaError passes 1, the error code and 1.
            FormConfigurationConfirm newForm = new FormConfigurationConfirm(0, 0, 0);
            newForm.TopLevel = false;
            newForm.ButtonSalir.Click += new EventHandler(salirDialogo);
            panelContainer.Controls.Clear();
            panelContainer.Controls.Add(newForm);
            newForm.Show();
        }
        //-----------------    
        //FIN LECTOR KARD
        //-----------------


        //CONFIGURAR RECEPTOR KARD
        public void ConfigurandoDispositivoReceptor(bool canceled, UserControlProgress controlProgreso)
        {
            if (!canceled)
            {
                this.controlProgreso = controlProgreso;

                backgroundWorkerConfig = new BackgroundWorker();
                backgroundWorkerConfig.WorkerReportsProgress = true;
                backgroundWorkerConfig.DoWork += new DoWorkEventHandler(bgwConfigReceiverDoWork);
                backgroundWorkerConfig.ProgressChanged += new ProgressChangedEventHandler(bgwConfigReceiverProgresChanged);
                backgroundWorkerConfig.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgwConfigReceiverWorkerCompletd);

                backgroundWorkerConfig.RunWorkerAsync();

            }
            else
            {
                DialogoPersonalizado2botonesConfirmacion alertaPersonalizada = new DialogoPersonalizado2botonesConfirmacion(2, Language.rm.GetString("ConfirmacioncancelarConfiguracion"));
                alertaPersonalizada.ShowDialog();

                if (alertaPersonalizada.DialogResult == DialogResult.OK)
                {
                    cancelarConfiguracion = true;
                    // This uses ERRORES_JALTARIA, whose PROCESO_CANCELADO has the same
                    // value, 4, as in ERRORES_NORRIVAN_KARD.
                    mostrarPantallaError(ERRORES_JALTARIA.PROCESO_CANCELADO);
                } 
                    
            }

        }

        /// <summary>
        /// Runs on the worker thread in a fixed order: write the user key, authenticate with it,
        /// write the configuration, then write one slot per user. Each step runs only if the one
        /// before returned "00". The first failure stores its ERRORES_NORRIVAN_KARD code in
        /// resultado, which is returned as e.Result on every path.
        /// </summary>
        private void bgwConfigReceiverDoWork(object sender, DoWorkEventArgs e)
        {

            RespuestaConfiguracion resultado = new RespuestaConfiguracion();
            // Starts as a success and is cleared by any failure or by a cancel.
            resultado.finalizacionCorrecta = true;

            // X16 pads the user key to 16 uppercase hex digits, so 0x1A is sent as
            // "000000000000001A".
            if (ReceiverFunctions.WriteUserKey(norrivanKard.ClaveUsuario.ToString("X16"),
                  SerialPort.serialPortRFID) == "00")
            {
                if (ReceiverFunctions.Autenticar(norrivanKard.ClaveUsuario.ToString("X16"),
                  SerialPort.serialPortRFID) == "00")
                {
                    // Fixed configuration values, sent exactly as written here.
                    if (ReceiverFunctions.WriteConfig("09", "00", "01", "00", "02", "04", "06", "08", "1111", "00",
                SerialPort.serialPortRFID) == "00")
                    {
                        // The port is opened for the slot loop here and closed after the loop.
                        SerialPortComm.OpenSerialPort(SerialPort.serialPortRFID);

                        // Counts consecutive failures of the current slot. Any success sets it
                        // back to zero.
                        int numErrores = 0;
                        e.Result = true;

                        // Slot i receives NumerosSerie[i]. If NumeroUsuarios is zero, the loop
                        // does not run and the result stays a success.
                        for (int i = 0; i < norrivanKard.NumeroUsuarios; i++)
                        {
                            // Checked before each slot, so a cancel confirmed on the UI thread
                            // takes effect before the next write. The port is closed, the receiver
                            // reset and the loop left.
                            if (cancelarConfiguracion)
                            {
                                resultado.finalizacionCorrecta = false;
                                resultado.descripcionError = ERRORES_NORRIVAN_KARD.PROCESO_CANCELADO;

                                SerialPortComm.CloseSerialPort(SerialPort.serialPortRFID);
                                ReceiverFunctions.ResetReceiver(SerialPort.serialPortRFID);
                                break;

                            }
                            else
                            {

                                string resultadosInsert;
                                try
                                {
                                    // Sends the slot index and that slot's serial number; the
                                    // other values are fixed and sent as written.
                                    resultadosInsert = ReceiverFunctions.WritePosition(i, norrivanKard.NumerosSerie[i], 0, 0,
                                        "02", "00", "00", "00", SerialPort.serialPortRFID);
                                }
                                catch
                                {
                                    // Any exception, including an index past the end of
                                    // NumerosSerie, is counted as a failed write.
                                    resultadosInsert = "NO";
                                }

                                if (resultadosInsert == "00")
                                {
                                    // Reports the number of slots written so far, i + 1, which the
                                    // progress handler divides by NumeroUsuarios.
                                    numErrores = 0;
                                    (sender as BackgroundWorker).ReportProgress(i + 1);
                                }
                                else
                                {
                                    // Lowering i makes the loop's i++ repeat the same slot. The
                                    // first four consecutive failures retry silently, taking
                                    // numErrores from 0 up to 4; the fifth finds 4 and asks the
                                    // user.
                                    if (numErrores < 4)
                                    {
                                        i = i - 1;
                                        numErrores++;
                                    }
                                    else
                                    {
                                        // This dialog is shown from the worker thread, and the
                                        // loop waits until it is answered.
                                        DialogoPersonalizado2botones alertaPersonalizada = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorVariosErrores"));
                                        alertaPersonalizada.ShowDialog();

                                        if (alertaPersonalizada.DialogResult == DialogResult.Retry)
                                        {
                                            // Retry probes the device again, once the loop's port
                                            // is closed so that the probe can configure it. The
                                            // probe closes the port, which is why the port is
                                            // reopened below after re-authentication. The counter
                                            // is reset only when both the probe and the
                                            // re-authentication succeed.
                                            SerialPortComm.CloseSerialPort(SerialPort.serialPortRFID);
                                            if (ComprobarReceptorConectadoTimer())
                                            {
#pragma warning disable CS0612 // El tipo o el miembro están haciéndose obsoletos
                                        // The re-authentication sends the plain X16 string, as
                                        // the first authentication does.
                                        if (ReceiverFunctions.Autenticar(norrivanKard.ClaveUsuario.ToString("X16"), SerialPort.serialPortRFID) == "00")
#pragma warning restore CS0612 // El tipo o el miembro están haciéndose obsoletos
                                                {
                                                    SerialPortComm.OpenSerialPort(SerialPort.serialPortRFID);
                                                    i = i - 1;
                                                    numErrores = 0;
                                                }
                                                else
                                                {
                                                    // After a failed re-authentication the slot is still
                                                    // repeated and numErrores stays at its value, so the
                                                    // next failure asks again.
                                                    i = i - 1;
                                                }
                                            }
                                            else
                                            {
                                                // No receiver: the slot is written again, and asked for.
                                                i = i - 1;
                                            }
                                        }
                                        else
                                        {
                                            // Any answer other than Retry ends the load with the
                                            // user-load error.
                                            resultado.finalizacionCorrecta = false;
                                            resultado.descripcionError = ERRORES_NORRIVAN_KARD.ERROR_CARGA_USUARIOS;
                                            break;
                                        }
                                    }

                                }
                            }


                        }

                        // Reached however the loop ends: after the last slot, by cancel or by
                        // giving up.
                        SerialPortComm.CloseSerialPort(SerialPort.serialPortRFID);
                    }
                    else
                    {
                        resultado.finalizacionCorrecta = false;
                        resultado.descripcionError = ERRORES_NORRIVAN_KARD.NO_WRITE_CONFIG;
                    }
                }
                else
                {
                    resultado.finalizacionCorrecta = false;
                    resultado.descripcionError = ERRORES_NORRIVAN_KARD.NO_AUTENTICAR;
                }
            } else
            {
                resultado.finalizacionCorrecta = false;
                resultado.descripcionError = ERRORES_NORRIVAN_KARD.NO_ESCRITURA_USERKEY;
            }

            // Overwrites the true stored before the loop, because the completion handler expects a
            // RespuestaConfiguracion.
            e.Result = resultado;

        }

        private void bgwConfigReceiverProgresChanged(object sender, ProgressChangedEventArgs e)
        {
            // Fraction of slots written: 25 of 50 users gives 0.5.
            double progreso = (double)((double)e.ProgressPercentage / norrivanKard.NumeroUsuarios);
            controlProgreso.setPercentage(progreso);
        }

        /// <summary>
        /// Runs on the UI thread. On success it stores the new version and serial for the device
        /// and shows the success screen; otherwise it shows the code carried in resultado.
        /// </summary>
        private void bgwConfigReceiverWorkerCompletd(object sender, RunWorkerCompletedEventArgs e)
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
                // Joins model items 0 to 3 read at detection, so "A", "B", "C" and "D" are stored
                // as "ABCD".
                string version_HW_FW = modeloReceptor[0] + modeloReceptor[1] + modeloReceptor[2] + modeloReceptor[3];


                // The hex serial is stored as an integer: "0000ABCD" becomes 43981.
                SQLClass.updateDispositvoReemplazar(dispositivo.IdDispositivo, version_HW_FW, Convert.ToInt32(serial, 16));


                labelTitle.Text = Language.rm.GetString("ConfiguracionFinalizada");
                panelTitulo.BackColor = System.Drawing.Color.FromArgb(168, 168, 168);

                FormConfigurationConfirm newForm = new FormConfigurationConfirm(0, 0, 0);
                newForm.TopLevel = false;
                newForm.ButtonSalir.Click += new EventHandler(salirDialogo);
                panelContainer.Controls.Clear();
                panelContainer.Controls.Add(newForm);
                newForm.Show();
            }
            else
            {
                mostrarPantallaError(resultado.descripcionError);
            }
           
        }

        //MUESTRA PANTALLA FINAL DE ERROR
        private void mostrarPantallaError(int tipoError) {
            // The one end screen for every failure and for both cancel paths, replacing whatever
            // the container holds.
            labelTitle.Text = Language.rm.GetString("ConfiguracionFinalizada");
            panelTitulo.BackColor = System.Drawing.Color.FromArgb(168, 168, 168);

            // tipoError is one of the ERRORES_NORRIVAN_KARD codes. The title reads
            // "ConfiguracionFinalizada" on failure as well as on success.
            FormConfigurationConfirm newForm = new FormConfigurationConfirm(1, tipoError, 1);
            newForm.TopLevel = false;
            newForm.ButtonSalir.Click += new EventHandler(salirDialogo);
            panelContainer.Controls.Clear();
            panelContainer.Controls.Add(newForm);
            newForm.Show();

        }

        /// <summary>
        /// Exit handler for both end screens. With no subscriber it does nothing.
        /// </summary>
        private void salirDialogo(object sender, EventArgs e)
        {
            OnFinalizarConfiguracion?.Invoke();
        }

        //------------------------
        //FIN CONFIGURAR RECEPTOR KARD
        //------------------------


        


        // prototipo del "delegate"
        public delegate void FinalizarConfiguracion();
        
        //Estructura para la respuesta de Norrivan Manager
        struct RespuestaConfiguracion
        {
            /// <summary>
            /// False after any failure or cancel. descripcionError then holds the code to show.
            /// </summary>
            public bool finalizacionCorrecta;
            public int descripcionError;
        }

        /*estructura códigos de errores de Norrivan Manager*/
        struct ERRORES_NORRIVAN_KARD
        {
            /// <summary>
            /// Codes handed to mostrarPantallaError. The receiver worker uses 0 to 3 for the step
            /// that failed and 4 for a cancel.
            /// </summary>
            public static int NO_ESCRITURA_USERKEY = 0;
            public static int NO_AUTENTICAR = 1;
            public static int NO_WRITE_CONFIG = 2;
            public static int ERROR_CARGA_USUARIOS = 3;
            public static int PROCESO_CANCELADO = 4;
        }

        /*estructura códigos de errores de Norrivan Manager*/
        struct ERRORES_JALTARIA
        {
            /// <summary>
            /// Same values as ERRORES_NORRIVAN_KARD. Only PROCESO_CANCELADO is used, in the
            /// receiver's confirmed cancel.
            /// </summary>
            public static int NO_ESCRITURA_USERKEY = 0;
            public static int NO_AUTENTICAR = 1;
            public static int NO_WRITE_CONFIG = 2;
            public static int ERROR_CARGA_USUARIOS = 3;
            public static int PROCESO_CANCELADO = 4;
        }
    }
}
