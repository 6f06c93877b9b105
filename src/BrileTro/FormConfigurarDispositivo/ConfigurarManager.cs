/*
 * Runs a reconfiguration session for one registered Manager receiver over the general serial port,
 * replacing the contents of panelConfiguracion at each step. iniciarConfiguracionManager loads the
 * stored device record to pick the waiting-screen image, then starts a background worker that
 * probes every two seconds until any receiver answers with a model or the user cancels. The
 * completion handler reads model, configuration and serial. If the serial matches the stored
 * Dispositivo, it shows details, current settings and a configure button; otherwise it shows an
 * error screen. Configuring authenticates with the stored user key and writes the edited settings,
 * and Salir raises OnFinalizarConfiguracion.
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

namespace BrileTro.FormConfigurarDispositivo
{
    class ConfigurarManager
    {
        public delegate void FinalizarConfiguracion();
        /// <summary>
        /// Raised only from the Salir buttons on the success and error screens, so the owner learns
        /// when the session is over.
        /// </summary>
        public event FinalizarConfiguracion OnFinalizarConfiguracion;

        Panel panelTitulo;
        Panel panelConfiguracion;

        Dispositivo dispositivo;

        private BackgroundWorker bgwEsperaDispositivo;
        /// <summary>
        /// Set on the UI thread by the cancel button and read by both the worker loop and the
        /// completion handler; nothing here resets it to false.
        /// </summary>
        private Boolean cancelarBusqueda;

        private UserControlDispositivoDetectadoNuevo ucDispositivoDetectado;
        private UserControlConfiguration ucConfiguration;

        /// <summary>
        /// Raw configuration fields as hex strings, kept from the read so configurarDispostivo can
        /// send back the fields the user cannot edit.
        /// </summary>
        List<String> config;

        public ConfigurarManager(Panel panelTitulo, Panel panelConfiguracion, Dispositivo dispositivo)
        {
            this.dispositivo = dispositivo;
            this.panelTitulo = panelTitulo;
            this.panelConfiguracion = panelConfiguracion;
        }

        public void iniciarConfiguracionManager()
        {
            // The waiting-screen image uses characters 0–1 and 4–5 of the stored Modelo string, so
            // that string must have at least six characters, or Substring throws before the worker
            // starts.
            JaltaRia jaltaRia = BaseDeDatos.SQLClass.getDispositivoManager(dispositivo.IdDispositivo);

            bgwEsperaDispositivo = new BackgroundWorker();
            bgwEsperaDispositivo.DoWork += BuscarReceptorKode;
            bgwEsperaDispositivo.RunWorkerCompleted += ReceptorKodeEncontrado;

            FormConnectDevice formConnectDevice = new FormConnectDevice();
            formConnectDevice.TopLevel = false;
            formConnectDevice.BotonCancelar.Click += cancelarDetectarReceptor;
            formConnectDevice.ImagenDispositivo.Image = Utiles.getImagenReceptor(jaltaRia.Modelo.Substring(0, 2), jaltaRia.Modelo.Substring(4, 2));

            panelConfiguracion.Controls.Clear();
            panelConfiguracion.Controls.Add(formConnectDevice);
            formConnectDevice.Show();

            // Started last so the waiting screen and its cancel handler exist before the first
            // probe runs.
            bgwEsperaDispositivo.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread. Each pass probes first and checks the cancel flag second, so
        /// one more probe can run after a cancel.
        /// </summary>
        private void BuscarReceptorKode(object sender, DoWorkEventArgs e)
        {
            while (!ComprobarReceptorKodeConectadoTimer() && !cancelarBusqueda)
            {
                System.Threading.Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// Any non-empty model reply counts as connected, with no product or model value compared.
        /// The serial check in ReceptorKodeEncontrado is therefore what rejects a different unit.
        /// </summary>
        public bool ComprobarReceptorKodeConectadoTimer()
        {
            try
            {
                if (DetectarExistePortoReceptorManagerNorrivan() >= 1)
                {
                    string puertoUSB = DetectarPortoReceptorNorrivan();
                    ConfigurePort(serialPort, puertoUSB);


                    OpenSerialPort(serialPort);

                    List<String> result = ReadModel(serialPort);

                    // Closed before the count test, so a probe that returns normally leaves the
                    // port closed whichever way it decides.
                    CloseSerialPort(serialPort);

                    if (result.Count != 0)
                    {
                        return true;
                    }
                    return false;

                }
            }
            catch (Exception)
            {
                // A read that threw leaves the port open; it is closed so the next probe can
                // configure it again.
                CloseSerialPort(serialPort);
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
        /// cancelled screen is shown even if a receiver had answered.
        /// </summary>
        private void ReceptorKodeEncontrado(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!cancelarBusqueda)
            {
                List<String> modelo = ReadModel(serialPort);
                // Model fields 0 and 1 are turned into display strings; entry 0 is shown as the
                // device name and entry 1 as the model.
                List<String> receptorModel = ReceiverModelStringByID(modelo[0], modelo[1]);

                config = ReadConfiguration(serialPort);
                // Field 11 counts users in tens: "0A" gives 10 × 10 = 100 users.
                int numUsuarios = Convert.ToInt32(config[11], 16) * 10;

                String serial = ReadSerial(serialPort);
                // Parsed as base 16, so "1F40" gives 8000, then compared with the stored serial
                // number.
                int serie = Convert.ToInt32(serial, 16);

                //si estaban guardados los mismos numeros de serie...
                if (dispositivo.NumeroSerie == serie)
                {
                    //...creamos la lista de datos para mostrarlas en el panel de info de dispositivo detectado
                    List<String[]> infoDevice = new List<string[]>();
                    infoDevice.Add(new String[] { Language.rm.GetString("Dispositivo") + ":", receptorModel[0] });
                    infoDevice.Add(new String[] { Language.rm.GetString("Modelo") + ":", receptorModel[1] });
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
                    // This image comes from fields 0 and 2 of the live model reply, while the
                    // waiting screen used the stored Modelo string.
                    ucDispositivoDetectado.ImagenDispositivo.Image = Utiles.getImagenReceptor(modelo[0], modelo[2]);

                    // Controls are centred in the 484-pixel form and stacked with 20-pixel gaps
                    // below each previous bottom edge, so sizes must be final before the next
                    // Location is computed.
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
        /// screen stays.
        /// </summary>
        private void configurarDispostivo(object sender, EventArgs e)
        {
            UserControlConfiguration.ConfiguracionElegida configElegida = ucConfiguration.getConfiguracion();

            long claveUsuario = BaseDeDatos.SQLClass.getDispositivoManager(dispositivo.IdDispositivo).ClaveUsuario;

            // The Manager record's key is sent as 16 uppercase hex digits, zero-padded: 255
            // becomes "00000000000000FF".
            string autentificacion = Autenticar(claveUsuario.ToString("X16"), serialPort);

            if (autentificacion == "00")
            {
                // Fields 0, 6 to 10 and 12 go back as they were read; the edited mode, time and
                // temporization take their places, each as two hex digits.
                if (WriteConfig(config[0], configElegida.Modo.ToString("X2"), configElegida.Tiempo.ToString("X2"), config[6], config[7], config[8], config[9], config[10],
                        config[12], configElegida.Temporizacion.ToString("X2"), serialPort) == "00")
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

                    // Centres the button in the space left below the message: with a 300-pixel
                    // message, (551 − 300 − 50) / 2 = 100, so y = 400.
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
        /// Either error code builds the same message with icon type 2 and a red Salir button.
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
        /// Only DISPOSITIVO_DESCONOCIDO is tested in mostrarFormularioError; any other value takes
        /// the cancelled branch.
        /// </summary>
        private struct ERRORES_CONFIGURACION
        {
            public const int DISPOSITIVO_DESCONOCIDO = 0;
            public const int PROCESO_CANCELADO = 1;
        }
    }
}
