/*
 * Runs the setup of a reader inside a host panel. iniciarConfiguracionMicroKard shows a connect
 * prompt and starts a background worker. The worker polls the HID devices every 2 seconds until
 * one matches, or until the user cancels through the shared cancelarBusqueda flag. On completion,
 * back on the UI thread, the code reads the reader's model, configuration and serial number, and
 * checks the serial against the Dispositivo record. It then shows either a details and settings
 * screen or an error screen. Saving authenticates with the key stored in the database, writes the
 * settings and shows a confirmation. Each Salir button raises OnFinalizarConfiguracion.
 */
using BaseDeDatos;
using BrileTro.FormAltaDispositivo;
using BrileTro.Properties;
using TorleZo;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace BrileTro.FormConfigurarDispositivo
{
    class ConfigurarMicroKard
    {
        /// <summary>
        /// Host panels whose contents are replaced at each step; dispositivo supplies the serial
        /// number to match and the database id for the key.
        /// </summary>
        private Panel panelTitulo;
        private Panel panelConfiguracion;
        private Dispositivo dispositivo;

        private BackgroundWorker bgwEsperaDispositivo;
        /// <summary>
        /// Written by the cancel handler and by the completion handler, and read by the worker loop
        /// on each pass; once it is true, MicroKardEncontrado does nothing.
        /// </summary>
        private bool cancelarBusqueda;

        private UserControlDispositivoDetectadoNuevo ucDispositivoDetectado;
        private UserControlConfiguration ucConfiguration;

        /// <summary>
        /// Hex strings read from the reader in MicroKardEncontrado: indices 6, 7 and 9 seed the
        /// settings control, 8 is written back unchanged, and 10 holds the user count;
        /// configurarDispostivo needs this to be filled first.
        /// </summary>
        private List<string> config;


        /// <summary>
        /// Raised by cerrarDialogo from the Salir button of both the success and the error screens.
        /// </summary>
        public event FinalizarConfiguracion OnFinalizarConfiguracion;
        struct ERRORES_CONFIGURACION
        {
            public const int DISPOSITIVO_DESCONOCIDO = 0;
        }

        /// <summary>
        /// Only stores references; nothing is shown or searched until iniciarConfiguracionMicroKard
        /// is called.
        /// </summary>
        public ConfigurarMicroKard(Panel panelTitulo, Panel panelConfiguracion, Dispositivo dispositivo)
        {
            this.dispositivo = dispositivo;
            this.panelTitulo = panelTitulo;
            this.panelConfiguracion = panelConfiguracion;
        }

        public void iniciarConfiguracionMicroKard()
        {
            // A new worker per call, with both handlers attached before RunWorkerAsync so the
            // completion event cannot be missed.
            bgwEsperaDispositivo = new BackgroundWorker();
            bgwEsperaDispositivo.DoWork += new DoWorkEventHandler(BuscarMicroKard);
            bgwEsperaDispositivo.RunWorkerCompleted += new RunWorkerCompletedEventHandler(MicroKardEncontrado);

            FormConnectDevice form = new FormConnectDevice();
            // TopLevel must be false, because WinForms refuses to add a top-level form to another
            // control's Controls collection.
            form.TopLevel = false;
            form.BotonCancelar.Click += new EventHandler(cancelarDetectarReceptor);
            form.BotonCancelar.Text = Language.rm.GetString("Cancelar");
            form.TextoDescripcion.Text = Language.rm.GetString("ConecteLectorMicroKard");
            form.ImagenDispositivo.Image = Resources.uKardDevice;

            panelConfiguracion.Controls.Clear();
            panelConfiguracion.Controls.Add(form);
            form.Show();

            // Started from the UI thread, so RunWorkerCompleted, and with it MicroKardEncontrado,
            // runs back on that thread and may touch the controls.
            bgwEsperaDispositivo.RunWorkerAsync();
        }

        /// <summary>
        /// Checks for the device before the flag and sleeps 2000 ms between tries, so a cancel can
        /// wait up to about 2 s to be seen. If the check throws, the exception ends DoWork and
        /// arrives as e.Error.
        /// </summary>
        private void BuscarMicroKard(object sender, DoWorkEventArgs e)
        {            
            while (!ComprobarMicroKardConectadoTimer() && !cancelarBusqueda)
            {
                Thread.Sleep(2000);
            }
        }

        /** Comprueba si un kard esta conectado. Devuelve true en caso positivo false en caso negativo.
        */
        public bool ComprobarMicroKardConectadoTimer()
        {
            // operacion 1 is taken as success and resultado as the device count. Indices are tried
            // in order and the first match is kept; for example, with resultado 3 and a match at
            // index 1, deviceNumber becomes 1 and index 2 is never read.
            TorleZo.TorleZo.HIDResult devicesConnected = TorleZo.TorleZo.DispositivoConectado();

            if (devicesConnected.operacion == 1)
            {
                if (devicesConnected.resultado >= 1)
                {
                    for (uint i = 0; i < devicesConnected.resultado; i++)
                    {
                        // Empty model lists are skipped. Text that is not hex makes
                        // Convert.ToUInt32 throw, which ends the search through e.Error.
                        List<String> model = MicroKardFunctions.ReadModel(i);

                        //Comprobamos si es un kard
                        if (model.Count > 0 && Convert.ToUInt32(model[0], 16) == 34)
                        {
                            // Static state written on the worker thread and read by the UI-thread
                            // handlers after completion.
                            MicroKardFunctions.deviceNumber = i;
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        private void cancelarDetectarReceptor(object sender, EventArgs e)
        {
            // Only raises the flag; the worker leaves its loop at its next check, and the
            // completion handler then skips all work.
            cancelarBusqueda = true;
        }

        private void MicroKardEncontrado(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!cancelarBusqueda)
            {
                cancelarBusqueda = true;
                // A search that threw found no reader, and deviceNumber is not one.
                if (e.Error != null)
                {
                    mostrarFormularioError(ERRORES_CONFIGURACION.DISPOSITIVO_DESCONOCIDO);
                    return;
                }
                // Indices 2 and 3 of the model list and 10 of the configuration list are read
                // unchecked, so the reader must return at least 4 and 11 entries.
                List<String> isModel = MicroKardFunctions.ReadModel(MicroKardFunctions.deviceNumber);
                config = MicroKardFunctions.ReadConfiguration(MicroKardFunctions.deviceNumber);
                String serialNumber = MicroKardFunctions.ReadSN(MicroKardFunctions.deviceNumber);

                // Both values are parsed as hex, for example "1E" becomes 30 users.
                // Convert.ToInt32 with base 16 reads eight-digit values as two's complement, so
                // "FFFFFFFF" gives -1.
                int numUsuarios = Convert.ToInt32(config[10], 16);
                int sn = Convert.ToInt32(serialNumber, 16);
                string referencia = MicroKardFunctions.getReferenciaFromModelo(isModel);

                // Only the reader whose serial matches the record gets the settings screen; any
                // other reader gets the error screen.
                if (dispositivo.NumeroSerie == sn)
                {
                    List<String[]> datos = new List<string[]>();

                    datos.Add(new String[] { Language.rm.GetString("Dispositivo") + ":", Language.rm.GetString("LectorMicroKard") });
                    datos.Add(new String[] { Language.rm.GetString("Modelo") + ":", referencia });
                    datos.Add(new String[] { Language.rm.GetString("Usuarios") + ":", Convert.ToString(numUsuarios)});
                    datos.Add(new String[] { "HW Version:", isModel[2] });
                    datos.Add(new String[] { "FW Version:", isModel[3] });
                    datos.Add(new String[] { "SN:", serialNumber });

                    /* --- Creacion del formulario ---  */
                    Form f = new Form();
                    f.FormBorderStyle = FormBorderStyle.None;
                    f.TopLevel = false;
                    // The 484 by 551 size is the fixed frame that every screen in this class
                    // centres its controls against.
                    f.Size = new Size(484, 551);

                    ucDispositivoDetectado = new UserControlDispositivoDetectadoNuevo();
                    ucDispositivoDetectado.mostrarInfoDevice(datos);
                    ucDispositivoDetectado.ImagenDispositivo.Image = Resources.uKardDevice;
                    // Centres horizontally: a 400-pixel-wide control gives x = (484 - 400) / 2 =
                    // 42.
                    ucDispositivoDetectado.Location = new Point((f.Width - ucDispositivoDetectado.Width) / 2, 20);
                    f.Controls.Add(ucDispositivoDetectado);


                    // Starts from the struct default and copies the reader's current mode (6),
                    // timing (9) and time (7) so that the control opens on the stored values.
                    UserControlConfiguration.ConfiguracionElegida configuracion = default(UserControlConfiguration.ConfiguracionElegida);
                    configuracion.Modo = Convert.ToInt32(config[6], 16);
                    configuracion.Temporizacion = Convert.ToInt32(config[9], 16);
                    configuracion.Tiempo = Convert.ToInt32(config[7], 16);

                    ucConfiguration = new UserControlConfiguration();
                    // Stacks each control 20 px below the previous one.
                    ucConfiguration.Location = new Point((f.Width - ucConfiguration.Width) / 2, ucDispositivoDetectado.Location.Y + ucDispositivoDetectado.Height + 20);
                    ucConfiguration.setConfiguration(configuracion);
                    f.Controls.Add(ucConfiguration);

                    ButtonRectangle btnConfigurar = new ButtonRectangle();
                    btnConfigurar.Size = new Size(250, 50);
                    btnConfigurar.Location = new Point((f.Width - btnConfigurar.Width) / 2, ucConfiguration.Location.Y + ucConfiguration.Height+20);
                    btnConfigurar.Text = "Configurar dispositivo";
                    btnConfigurar.Click += new EventHandler(configurarDispostivo);

                    f.Controls.Add(btnConfigurar);

                    panelConfiguracion.Controls.Clear();
                    panelConfiguracion.Controls.Add(f);
                    f.Show();
                }
                else
                {
                    mostrarFormularioError(ERRORES_CONFIGURACION.DISPOSITIVO_DESCONOCIDO);
                }
            }
        }

        private void configurarDispostivo(object sender, EventArgs e)
        {
            int modo;
            int numeroSegundos;
            int temporizacion;

            // Takes the user's choices from the settings control built in MicroKardEncontrado.
            UserControlConfiguration.ConfiguracionElegida configuracion = ucConfiguration.getConfiguracion();
            modo = configuracion.Modo;
            temporizacion = configuracion.Temporizacion;
            numeroSegundos = configuracion.Tiempo;

            // The stored key is formatted as 16 uppercase hex digits with zero padding, so 255
            // becomes "00000000000000FF".
            string codClave = BaseDeDatos.SQLClass.getDispositivoKard(dispositivo.IdDispositivo).ClaveUsuario.ToString("X16");
            string autenticacion = MicroKardFunctions.Autenticar(codClave, MicroKardFunctions.deviceNumber);

            // "00" is treated as success here and for the write. On any other code the settings
            // screen stays as it is, with no message.
            if (autenticacion == "00")
            {
                // config[8] is passed back as read, so this screen does not change that setting.
                string escrituraConfiguracion = MicroKardFunctions.WriteConfig(modo, numeroSegundos, Convert.ToInt32(config[8], 16), temporizacion);

                if (escrituraConfiguracion == "00")
                {
                    Form f = new Form();
                    f.FormBorderStyle = FormBorderStyle.None;
                    f.TopLevel = false;
                    f.Size = new Size(484, 551);

                    // Greys the title panel, as the error screen also does.
                    panelTitulo.BackColor = Color.FromArgb(168, 168, 168);
                    UserControlConfirmMessage mensaje = new UserControlConfirmMessage(1, Language.rm.GetString("ConfiguracionCorrecta"));
                    f.Controls.Add(mensaje);

                    ButtonRectangle btnFinalizar = new ButtonRectangle();
                    btnFinalizar.Size = new Size(250, 50);
                    btnFinalizar.Text = Language.rm.GetString("Salir");
                    btnFinalizar.Click += new EventHandler(cerrarDialogo);
                    btnFinalizar.cambiarColor(Color.FromArgb(163, 192, 41), Color.FromArgb(217, 227, 30), Color.FromArgb(80, 80, 80), Color.FromArgb(80, 80, 80));
                    // Places the button in the middle of the space below the message: with a
                    // 300-pixel message and a 50-pixel button, y = 300 + (551 - 300 - 50) / 2 =
                    // 400.
                    btnFinalizar.Location = new Point((f.Width - btnFinalizar.Width) / 2, mensaje.Height + ((f.Height - mensaje.Height - btnFinalizar.Height) / 2));
                    f.Controls.Add(btnFinalizar);

                    panelConfiguracion.Controls.Clear();
                    panelConfiguracion.Controls.Add(f);
                    f.Show();
                }
            }
        }

        private void cerrarDialogo(object sender, EventArgs e)
        {
            // The null check covers the case where no handler has subscribed.
            if (OnFinalizarConfiguracion != null) OnFinalizarConfiguracion();
        }

        /// <summary>
        /// Same layout as the success screen, but with message type 2 and red button colours.
        /// </summary>
        private void mostrarFormularioError(int error)
        {
            Form f = new Form();
            f.FormBorderStyle = FormBorderStyle.None;
            f.TopLevel = false;
            f.Size = new Size(484, 551);

            panelTitulo.BackColor = Color.FromArgb(168, 168, 168);
            UserControlConfirmMessage mensaje = new UserControlConfirmMessage(2, Language.rm.GetString("ConfiguracionErronea"));
            f.Controls.Add(mensaje);

            ButtonRectangle btnFinalizar = new ButtonRectangle();
            btnFinalizar.Size = new Size(250, 50);
            btnFinalizar.Text = Language.rm.GetString("Salir");
            btnFinalizar.Click += new EventHandler(cerrarDialogo);
            btnFinalizar.cambiarColor(Color.FromArgb(240, 71, 68), Color.FromArgb(214, 63, 60),Color.FromArgb(230, 230, 230),Color.FromArgb(230, 230, 230));
            btnFinalizar.Location = new Point((f.Width - btnFinalizar.Width) / 2, mensaje.Height + ((f.Height - mensaje.Height - btnFinalizar.Height) / 2));
            f.Controls.Add(btnFinalizar);

            panelConfiguracion.Controls.Clear();
            panelConfiguracion.Controls.Add(f);
            f.Show();
        }              

        /// <summary>
        /// Takes no arguments, so subscribers learn only that the flow has ended, not how.
        /// </summary>
        public delegate void FinalizarConfiguracion();
    }
}
