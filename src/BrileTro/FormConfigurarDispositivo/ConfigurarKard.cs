/*
 * Runs a reconfiguration session for one registered receiver over the RFID serial port, replacing
 * the contents of panelConfiguracion at each step. iniciarConfiguracionKard shows a waiting screen
 * and starts a background worker that probes the port every two seconds until the expected product
 * and one-relay model answer or the user cancels. The completion handler then reads model,
 * configuration and serial. Only if the serial matches the stored Dispositivo does it show the
 * device details, the current settings and a configure button; otherwise an error screen appears.
 * Configuring authenticates with the stored user key and writes the edited settings back, and a
 * Salir button raises OnFinalizarConfiguracion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BrileTro.FormAltaDispositivo;
using static JaltaRia.ReceiverFunctions;
using static JaltaRia.SerialPort;
using static JaltaRia.SerialPortComm;
using static JaltaRia.Constantes;

namespace BrileTro.FormConfigurarDispositivo
{
    class ConfigurarKard
    {
        /// <summary>
        /// Raised only from the Salir buttons on the success and error screens, so the owner learns
        /// when the session is over.
        /// </summary>
        public delegate void FinalizarConfiguracion();
        public event FinalizarConfiguracion OnFinalizarConfiguracion;

        Panel panelTitulo;
        Panel panelConfiguracion;

        Dispositivo dispositivo;

        private BackgroundWorker bgwEsperaDispositivo;
        /// <summary>
        /// Set on the UI thread by the cancel button and read both by the worker loop and by the
        /// completion handler; nothing here resets it to false.
        /// </summary>
        private Boolean cancelarBusqueda;

        private UserControlDispositivoDetectadoNuevo ucDispositivoDetectado;
        private UserControlConfiguration ucConfiguration;

        /// <summary>
        /// Raw configuration fields as hex strings, read once the device is found and kept so
        /// configurarDispostivo can send back the fields the user cannot edit.
        /// </summary>
        List<String> config;

        public ConfigurarKard(Panel panelTitulo, Panel panelConfiguracion, Dispositivo dispositivo)
        {
            this.dispositivo = dispositivo;
            this.panelTitulo = panelTitulo;
            this.panelConfiguracion = panelConfiguracion;
        }

        /// <summary>
        /// Must be called on the UI thread: it swaps the panel contents, and the worker's
        /// completion handler later touches the same panel.
        /// </summary>
        public void iniciarConfiguracionKard()
        {

            bgwEsperaDispositivo = new BackgroundWorker();
            bgwEsperaDispositivo.DoWork += BuscarMicroKard;
            bgwEsperaDispositivo.RunWorkerCompleted += MicroKardEncontrado;

            FormConnectDevice formConnectDevice = new FormConnectDevice();
            formConnectDevice.TopLevel = false;
            formConnectDevice.BotonCancelar.Click += cancelarDetectarReceptor;
            formConnectDevice.ImagenDispositivo.Image = BrileTro.Properties.Resources.kardReceiver;

            panelConfiguracion.Controls.Clear();
            panelConfiguracion.Controls.Add(formConnectDevice);
            formConnectDevice.Show();

            // Started last so the waiting screen and its cancel handler are in place before the
            // first probe runs.
            bgwEsperaDispositivo.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread. Each pass probes first and checks the cancel flag second, so
        /// after a cancel one more probe can still run before the loop ends.
        /// </summary>
        private void BuscarMicroKard(object sender, DoWorkEventArgs e)
        {
            while (!ComprobarKardConectadoTimer() && !cancelarBusqueda)
            {
                System.Threading.Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// Returns true only when at least one matching port exists, it opens, and the first two
        /// model fields equal the expected product ID and one-relay model, each formatted as two
        /// uppercase hex digits (10 becomes "0A"). Any exception, including a reply with fewer than
        /// two fields, ends in false.
        /// </summary>
        public bool ComprobarKardConectadoTimer()
        {
            try
            {
                if (DetectarExistePuertoRFIDNorrivan() >= 1)
                {
                    string puertoUSB = DetectarPortoRFIDNorrivan();
                    ConfigurePort(serialPortRFID, puertoUSB);


                    OpenSerialPort(serialPortRFID);

                    List<String> result = ReadModel(serialPortRFID);

                    // The port is closed before the match test, so a probe that returns normally
                    // leaves it closed whether or not the device matched.
                    CloseSerialPort(serialPortRFID);

                    if (result[0] == NORRIVAN_RX_RFID_PRODUCT_ID.ToString("X2") && result[1] == NORRIVAN_RX_RFID_MODEL_1_RELE.ToString("X2"))
                    {
                        return true;
                    }

                }
            }
            catch (Exception)
            {
                // A read that threw leaves the port open; it is closed so the next probe can
                // configure it again.
                CloseSerialPort(serialPortRFID);
                return false;
            }
            return false;
        }

        private void cancelarDetectarReceptor(object sender, EventArgs e)
        {
            cancelarBusqueda = true;
        }

        /// <summary>
        /// Runs after the worker ends. The cancel flag alone picks the branch: if it is set, the
        /// cancelled screen is shown even if a device had answered; if it is clear, the last probe
        /// matched.
        /// </summary>
        private void MicroKardEncontrado(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!cancelarBusqueda)
            {
                List<String> modelo = ReadModel(serialPortRFID);

                config = ReadConfiguration(serialPortRFID);
                // Field 11 counts users in tens: a reply of "0A" gives 10 × 10 = 100 users.
                int numUsuarios = Convert.ToInt32(config[11], 16) * 10;

                String serial = ReadSerial(serialPortRFID);
                // The serial is parsed as base 16, so "1F40" gives 8000, and is compared with the
                // stored number; a mismatch means a different unit is plugged in.
                int serie = Convert.ToInt32(serial, 16);

                //si estaban guardados los mismos numeros de serie...
                if (dispositivo.NumeroSerie == serie)
                {
                    //...creamos la lista de datos para mostrarlas en el panel de info de dispositivo detectado
                    List<String[]> infoDevice = new List<string[]>();
                    infoDevice.Add(new String[] { Language.rm.GetString("Dispositivo") + ":", Language.rm.GetString("ReceptorKard") });
                    infoDevice.Add(new String[] { Language.rm.GetString("Modelo") + ":", "1 " + Language.rm.GetString("Rele") });
                    infoDevice.Add(new String[] { Language.rm.GetString("Usuarios") + ":", numUsuarios + "" });
                    infoDevice.Add(new String[] { "HW Version:", modelo[2] });
                    infoDevice.Add(new String[] { "FW Version:", modelo[3] });
                    infoDevice.Add(new String[] { "SN:", serial });

                    Form formConfig = new Form();
                    formConfig.FormBorderStyle = FormBorderStyle.None;
                    formConfig.TopLevel = false;
                    formConfig.Size = new Size(484, 551);

                    ucDispositivoDetectado = new UserControlDispositivoDetectadoNuevo();
                    ucDispositivoDetectado.mostrarInfoDevice(infoDevice);
                    ucDispositivoDetectado.ImagenDispositivo.Image = BrileTro.Properties.Resources.kardReceiver;

                    // Controls are centred in the 484-pixel form and stacked with 20-pixel gaps,
                    // each placed below the previous one's bottom edge, so each one's size must be
                    // final before the next Location is computed.
                    ucDispositivoDetectado.Location = new Point((formConfig.Width - ucDispositivoDetectado.Width) / 2, 20);
                    formConfig.Controls.Add(ucDispositivoDetectado);

                    UserControlConfiguration.ConfiguracionElegida configuracionRecibida = new UserControlConfiguration.ConfiguracionElegida();
                    // Fields 4, 13 and 5 hold mode, temporization and time; they seed the editor
                    // and are the only values the user can change.
                    configuracionRecibida.Modo = Convert.ToInt32(config[4], 16);
                    configuracionRecibida.Temporizacion = Convert.ToInt32(config[13], 16);
                    configuracionRecibida.Tiempo = Convert.ToInt32(config[5], 16);

                    ucConfiguration = new UserControlConfiguration();
                    ucConfiguration.Location = new Point((formConfig.Width - ucConfiguration.Width) / 2, ucDispositivoDetectado.Location.Y + ucDispositivoDetectado.Height + 20);
                    ucConfiguration.setConfiguration(configuracionRecibida);
                    formConfig.Controls.Add(ucConfiguration);


                    ButtonRectangle btnConfigurar = new ButtonRectangle();
                    btnConfigurar.Size = new Size(250, 50);
                    btnConfigurar.Location = new Point((formConfig.Width - btnConfigurar.Width) / 2, ucConfiguration.Location.Y + ucConfiguration.Height + 20);
                    btnConfigurar.Text = Language.rm.GetString("ConfigurarDispositivo");

                    btnConfigurar.Click += configurarDispostivo;
                    formConfig.Controls.Add(btnConfigurar);


                    panelConfiguracion.Controls.Clear();
                    panelConfiguracion.Controls.Add(formConfig);
                    formConfig.Show();
                    return;
                }
                else
                {
                    mostrarFormularioError(ERRORES_CONFIGURACION.DISPOSITIVO_DESCONOCIDO);
                    return;
                }
            }

            mostrarFormularioError(ERRORES_CONFIGURACION.PROCESO_CANCELADO);

        }

        /// <summary>
        /// If authentication or the write does not answer "00", nothing is shown and the settings
        /// screen stays as it was.
        /// </summary>
        private void configurarDispostivo(object sender, EventArgs e)
        {
            UserControlConfiguration.ConfiguracionElegida configElegida = ucConfiguration.getConfiguracion();

            long claveUsuario = BaseDeDatos.SQLClass.getDispositivoKard(dispositivo.IdDispositivo).ClaveUsuario;

            // The stored key is sent as 16 uppercase hex digits, zero-padded: a key of 255 becomes
            // "00000000000000FF".
            string autentificacion = Autenticar(claveUsuario.ToString("X16"), serialPortRFID);

            if (autentificacion == "00")
            {
                // The write reuses fields 0, 6 to 10 and 12 from the earlier read, and puts the
                // edited mode, time and temporization in their places, each as two hex digits.
                if (WriteConfig
                    (config[0], configElegida.Modo.ToString("X2"), configElegida.Tiempo.ToString("X2"), config[6], config[7], config[8], config[9], config[10],
                        config[12], configElegida.Temporizacion.ToString("X2"), serialPortRFID) == "00")
                {
                    Form formConfig = new Form();
                    formConfig.FormBorderStyle = FormBorderStyle.None;
                    formConfig.TopLevel = false;
                    formConfig.Size = new Size(484, 551);

                    panelTitulo.BackColor = Color.FromArgb(168, 168, 168);

                    UserControlConfirmMessage ucConfig = new UserControlConfirmMessage(1, Language.rm.GetString("ConfiguracionCorrecta"));

                    formConfig.Controls.Add(ucConfig);

                    ButtonRectangle btnConfigurar = new ButtonRectangle();
                    btnConfigurar.Size = new Size(250, 50);
                    btnConfigurar.Text = Language.rm.GetString("Salir");
                    btnConfigurar.Click += cerrarDialogo;
                    btnConfigurar.cambiarColor(Color.FromArgb(163, 192, 41), Color.FromArgb(217, 227, 30), Color.FromArgb(80, 80, 80), Color.FromArgb(80, 80, 80));

                    // The button is centred in the space left below the message: with a 300-pixel
                    // message, (551 − 300 − 50) / 2 = 100, so it sits at y = 400.
                    btnConfigurar.Location = new Point((formConfig.Width - btnConfigurar.Width) / 2, ucConfig.Height + (formConfig.Height - ucConfig.Height - btnConfigurar.Height) / 2);

                    formConfig.Controls.Add(btnConfigurar);

                    panelConfiguracion.Controls.Clear();
                    panelConfiguracion.Controls.Add(formConfig);
                    formConfig.Show();
                }
            }
        }

        /// <summary>
        /// Shared by both Salir buttons; does nothing when no handler is attached.
        /// </summary>
        private void cerrarDialogo(object sender, EventArgs e)
        {
            OnFinalizarConfiguracion?.Invoke();
        }




        /// <summary>
        /// Either error code builds the same message with icon type 2 and a red Salir button; only
        /// the parameter differs.
        /// </summary>
        private void mostrarFormularioError(int ERROR)
        {
            Form formConfig = new Form();
            formConfig.FormBorderStyle = FormBorderStyle.None;
            formConfig.TopLevel = false;
            formConfig.Size = new Size(484, 551);

            UserControlConfirmMessage ucError;

            if (ERROR == ERRORES_CONFIGURACION.DISPOSITIVO_DESCONOCIDO)
                ucError = new UserControlConfirmMessage(2, Language.rm.GetString("ConfiguracionErronea"));
            else // if ERROR = PROCESO_CANCELADO
                ucError = new UserControlConfirmMessage(2, Language.rm.GetString("ConfiguracionErronea"));

            formConfig.Controls.Add(ucError);

            ButtonRectangle btnConfigurar = new ButtonRectangle();
            btnConfigurar.Size = new Size(250, 50);
            btnConfigurar.Text = Language.rm.GetString("Salir"); ;
            btnConfigurar.Click += cerrarDialogo;
            btnConfigurar.cambiarColor(Color.FromArgb(240, 71, 68), Color.FromArgb(214, 63, 60), Color.FromArgb(230, 230, 230), Color.FromArgb(230, 230, 230));

            btnConfigurar.Location = new Point((formConfig.Width - btnConfigurar.Width) / 2, ucError.Height + (formConfig.Height - ucError.Height - btnConfigurar.Height) / 2);

            formConfig.Controls.Add(btnConfigurar);

            panelConfiguracion.Controls.Clear();
            panelConfiguracion.Controls.Add(formConfig);
            formConfig.Show();
        }

        /// <summary>
        /// Codes passed to mostrarFormularioError; only DISPOSITIVO_DESCONOCIDO is tested, and any
        /// other value takes the cancelled branch.
        /// </summary>
        private struct ERRORES_CONFIGURACION
        {
            public const int DISPOSITIVO_DESCONOCIDO = 0;
            public const int PROCESO_CANCELADO = 1;
        }
    }
}
