/*
 * Guides the user through removing a MicroKard reader reached through the TorleZo HID layer. A
 * BackgroundWorker polls the connected HID devices until a reader with the expected model appears.
 * The index of the device it finds is kept in the static MicroKardFunctions.deviceNumber, and
 * every later read, authenticate and erase call goes to that device. The completion handler shows
 * the reader's details with a delete button; that button authenticates, erases the reader and then
 * deletes the stored record. Pressing cancel shows the error screen at once. The cancelarBusqueda
 * flag then tells the completion handler to show nothing, and each result screen's exit button
 * raises OnFinalizarConfiguracion.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using JaltaRia;
using System.Threading;
using BrileTro.FormAltaDispositivo;
using TorleZo;
using BaseDeDatos;
using System.Data.SQLite;
using System.Security.Cryptography;


namespace BrileTro.FormDeleteDispositivo
{
   /// <summary>
   /// Holds one removal flow's screens and state; the search flag is reset at the start of each
   /// worker run.
   /// </summary>
   class DeleteMicroKard
    {
        private Panel panelTitulo;
        private Panel panelConfiguracion;
        /// <summary>
        /// The stored device. Its NumeroSerie must equal the reader's serial, and its IdDispositivo
        /// keys the key lookup and the deletion.
        /// </summary>
        private Dispositivo dispositivo;
        private BackgroundWorker bgwEsperaDispositivo;
        /// <summary>
        /// Shared by the cancel handler (UI thread), the worker loop and the completion handler.
        /// </summary>
        private bool cancelarBusqueda;
        private UserControlDispositivoDetectadoNuevo ucDispositivoDetectado;
        /// <summary>
        /// Last configuration read; entry 10 gives the user count.
        /// </summary>
        private List<string> config;
        /// <summary>
        /// Raised from the exit button of any result screen.
        /// </summary>
        public event FinalizarConfiguracion OnFinalizarConfiguracion;
        public delegate void FinalizarConfiguracion();
        private struct ERRORES_CONFIGURACION
        {
            public const int DISPOSITIVO_DESCONOCIDO = 0;
            public const int PROCESO_CANCELADO = 1;
        };

        public DeleteMicroKard(Panel panelTitulo, Panel panelConfiguracion,Dispositivo dispositivo)
        {
            this.dispositivo = dispositivo;
            this.panelTitulo = panelTitulo;
            this.panelConfiguracion = panelConfiguracion;
        }


        /// <summary>
        /// Handlers are attached before the worker starts, and the prompt form is made
        /// non-top-level so it can live inside the panel.
        /// </summary>
        public void iniciarConfiguracionMicroKard()
        {
            bgwEsperaDispositivo = new BackgroundWorker();

            bgwEsperaDispositivo.DoWork += new DoWorkEventHandler(BuscarMicroKard);
            bgwEsperaDispositivo.RunWorkerCompleted += new RunWorkerCompletedEventHandler(MicroKardEncontrado);

            FormConnectDevice form = new FormConnectDevice();
            form.TopLevel = false;
            form.BotonCancelar.Text = Language.rm.GetString("Cancelar");
            form.TextoDescripcion.Text = Language.rm.GetString("ConecteLectorMicroKard");
            form.BotonCancelar.Click += new EventHandler(cancelarDetectarReceptor);
            form.ImagenDispositivo.Image = Properties.Resources.uKardDevice;

            this.panelConfiguracion.Controls.Clear();
            this.panelConfiguracion.Controls.Add(form);
            form.Show();

            bgwEsperaDispositivo.RunWorkerAsync();
            
        }
        /// <summary>
        /// Clears the flag on the worker thread first, so a flag left over from an earlier run does
        /// not stop this search. It then polls every 2 s until a reader is found or cancel is
        /// pressed.
        /// </summary>
        private void BuscarMicroKard(object sender, DoWorkEventArgs e)
        {
            cancelarBusqueda = false;
            while (!ComprobarMicroKardConectadoTimer() && !cancelarBusqueda)
            {
                Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// Returns true for the first HID index, from 0 up to resultado - 1, whose model reply has
        /// a first field parsing as hex to 0x22. It stores that index in deviceNumber. Empty
        /// replies are skipped. An exception here is not caught, so it ends the worker and reaches
        /// the completion as e.Error.
        /// </summary>
        public bool ComprobarMicroKardConectadoTimer()
        {
            TorleZo.TorleZo.HIDResult result = TorleZo.TorleZo.DispositivoConectado();
            // Devices are scanned only when operacion is 1 and resultado is at least 1.
            if (result.operacion == 1)
            {
                if (result.resultado >= 1)
                {
                    for (uint i = 0; i < result.resultado; i++)
                    {
                        List<string> modelo = MicroKardFunctions.ReadModel(i);
                        if (modelo.Count > 0)
                        {
                            if (Convert.ToUInt32(modelo[0], 16) == 0x22)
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
        /// Shows the error screen immediately instead of waiting for the worker. When the worker
        /// ends, the completion sees the flag and leaves this screen in place.
        /// </summary>
        private void cancelarDetectarReceptor(object sender, EventArgs e)
        {
            cancelarBusqueda = true;
            mostrarFormularioError(ERRORES_CONFIGURACION.PROCESO_CANCELADO);
        }

        /// <summary>
        /// Skipped entirely when cancel was pressed, so the cancel screen is not overwritten.
        /// </summary>
        private void MicroKardEncontrado(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!cancelarBusqueda)
            {
                // The flag stays set from here until the next BuscarMicroKard run clears it.
                cancelarBusqueda = true;
                // A search that threw found no reader, and deviceNumber is not one.
                if (e.Error != null)
                {
                    mostrarFormularioError(ERRORES_CONFIGURACION.DISPOSITIVO_DESCONOCIDO);
                    return;
                }
                List<string> mInfo = MicroKardFunctions.ReadModel(MicroKardFunctions.deviceNumber);
                config = MicroKardFunctions.ReadConfiguration(MicroKardFunctions.deviceNumber);
                string Sn = MicroKardFunctions.ReadSN(MicroKardFunctions.deviceNumber);
                // The user count is used as read, e.g. "64" gives 100.
                int nUsuarios = Convert.ToInt32(config[10], 16);
                // The serial text is parsed as hex for the comparison, e.g. "1A2B" gives 6699.
                int SN = Convert.ToInt32(Sn, 16);

                // Model text shown in the details, built from the model reply.
                string referenciaDispositivo = MicroKardFunctions.getReferenciaFromModelo(mInfo);

                if (dispositivo.NumeroSerie == SN)
                {
                    //Todo correcto
                    List<string[]> infoDevice = new List<string[]>();
                    infoDevice.Add(new string[] { Language.rm.GetString("Dispositivo") + ":", Language.rm.GetString("LectorMicroKard") });
                    infoDevice.Add(new string[] { Language.rm.GetString("Modelo") + ":", referenciaDispositivo });
                    infoDevice.Add(new string[] { Language.rm.GetString("Usuarios") + ":", nUsuarios.ToString() });
                    infoDevice.Add(new string[] { "HW Version:", mInfo[2] });
                    infoDevice.Add(new string[] { "FW Version:", mInfo[3] });
                    infoDevice.Add(new string[] { "SN:", Sn });

                    Form frm = new Form();
                    frm.FormBorderStyle = FormBorderStyle.None;
                    frm.TopLevel = false;
                    frm.Size = new Size(484, 551);

                    this.ucDispositivoDetectado = new UserControlDispositivoDetectadoNuevo();
                    this.ucDispositivoDetectado.mostrarInfoDevice(infoDevice);
                    this.ucDispositivoDetectado.ImagenDispositivo.Image = Properties.Resources.uKardDevice;
                    // Centered horizontally, 20 px from the top of the 484 x 551 form.
                    this.ucDispositivoDetectado.Location = new Point((frm.Width - this.ucDispositivoDetectado.Width) / 2, 20);
                    frm.Controls.Add(this.ucDispositivoDetectado);

                    //Boton
                    ButtonRectangle buttonConfigurar = new ButtonRectangle();
                    buttonConfigurar.Size = new System.Drawing.Size(250, 50);
                    buttonConfigurar.cambiarColor(Color.FromArgb(240, 71, 68), Color.FromArgb(214, 63, 60), Color.FromArgb(230, 230, 230), Color.FromArgb(230, 230, 230));

                    // Puts the delete button 80 px under the details, centered at x = (484 - 250)
                    // / 2 = 117.
                    buttonConfigurar.Location = new Point((frm.Width - buttonConfigurar.Width) / 2, ucDispositivoDetectado.Location.Y + ucDispositivoDetectado.Height + 80);
                    buttonConfigurar.Text = Language.rm.GetString("EliminarDispositivo");
                    buttonConfigurar.Click += new EventHandler(configurarDispostivo);
                    frm.Controls.Add(buttonConfigurar);

                    this.panelConfiguracion.Controls.Clear();
                    this.panelConfiguracion.Controls.Add(frm);
                    frm.Show();
                }
                else
                {
                    //Numero de serie incorrecto o ya se encuentra configurado
                    mostrarFormularioError(ERRORES_CONFIGURACION.DISPOSITIVO_DESCONOCIDO);
                }             
            }
        }

        private void configurarDispostivo(object sender, EventArgs e)
        {
            // The stored user key is sent as 16 zero-padded uppercase hex digits to the device
            // found by the search; the reply text decides the branch below.
            string estado = MicroKardFunctions.Autenticar(SQLClass.getDispositivoKard(dispositivo.IdDispositivo).ClaveUsuario.ToString("X16"), MicroKardFunctions.deviceNumber);
            if (estado == "00")
            {
                // The erase must reply "00". The record is deleted only after that, so a failed
                // erase keeps both the reader and the database entry unchanged.
                if (MicroKardFunctions.EraseReader(MicroKardFunctions.deviceNumber) == "00")
                {
                    SQLClass.eliminarDispositivo(dispositivo.IdDispositivo);

                    //Mensaje confirmación
                    Form frm = new Form();
                    frm.FormBorderStyle = FormBorderStyle.None;
                    frm.TopLevel = false;
                    frm.Size = new Size(484, 551);
                    this.panelTitulo.BackColor = Color.FromArgb(168, 168, 168);

                    UserControlConfirmMessage uControlMessage = new UserControlConfirmMessage(1, Language.rm.GetString("ConfiguracionCorrecta"));
                    frm.Controls.Add(uControlMessage);

                    ButtonRectangle button = new ButtonRectangle();
                    button.Size = new System.Drawing.Size(250, 50);
                    button.Text = Language.rm.GetString("Salir");
                    button.Click += new EventHandler(cerrarDialogo);
                    button.cambiarColor(Color.FromArgb(163, 192, 41), Color.FromArgb(217, 227, 30), Color.FromArgb(80, 80, 80), Color.FromArgb(80, 80, 80));

                    // Places the button midway in the space below the message, e.g. a 300 px
                    // message gives y = 300 + (551 - 300 - 50) / 2 = 400.
                    button.Location = new Point((frm.Width - button.Width) / 2, uControlMessage.Height + (frm.Height - uControlMessage.Height - button.Height) / 2);
                    frm.Controls.Add(button);

                    this.panelConfiguracion.Controls.Clear();
                    this.panelConfiguracion.Controls.Add(frm);
                    frm.Show();
                }
                else
                {
                    // The erase failed after authentication succeeded; the record is kept.
                    mostrarFormularioError(ERRORES_CONFIGURACION.DISPOSITIVO_DESCONOCIDO);
                }
            }
            else
            {
                // An empty reply and any other reply other than "00" both show the same modal
                // message. ShowDialog blocks until it closes, and the error screen follows.
                if (estado == "")
                {
                    //Mensaje de error no se ha encontrado el micro kard en ese puerto usb
                    DialogoPersonalizado dialogoPersonalizado = new DialogoPersonalizado(1, Language.rm.GetString("DispositivoIncorrecto"));
                    dialogoPersonalizado.ShowDialog();

                }
                else
                {
                    DialogoPersonalizado dialogoPersonalizado = new DialogoPersonalizado(1, Language.rm.GetString("DispositivoIncorrecto"));
                    dialogoPersonalizado.ShowDialog();
                }

                mostrarFormularioError(ERRORES_CONFIGURACION.DISPOSITIVO_DESCONOCIDO);
            }

        }

        private void cerrarDialogo(object sender, EventArgs e)
        {
            // Does nothing when no handler is attached.
            OnFinalizarConfiguracion?.Invoke();
        }


        /// <summary>
        /// Builds the failure screen in the same layout as the success screen, with a red exit
        /// button and the ConfiguracionErronea text, and grays the title panel.
        /// </summary>
        private void mostrarFormularioError(int error)
        {
            Form frm = new Form();
            frm.FormBorderStyle = FormBorderStyle.None;
            frm.TopLevel = false;
            frm.Size = new Size(484, 551);
            this.panelTitulo.BackColor = Color.FromArgb(168, 168, 168);

            UserControlConfirmMessage uControlMessage = new UserControlConfirmMessage(2, Language.rm.GetString("ConfiguracionErronea"));
            frm.Controls.Add(uControlMessage);

            ButtonRectangle button = new ButtonRectangle();
            button.Size = new System.Drawing.Size(250, 50);
            button.Text = Language.rm.GetString("Salir");
            button.Click += new EventHandler(cerrarDialogo);
            button.cambiarColor(Color.FromArgb(240, 71, 68), Color.FromArgb(214, 63, 60), Color.FromArgb(230, 230, 230), Color.FromArgb(230, 230, 230));

            button.Location = new Point((frm.Width - button.Width) / 2, uControlMessage.Height + (frm.Height - uControlMessage.Height - button.Height) / 2);
            frm.Controls.Add(button);

            this.panelConfiguracion.Controls.Clear();
            this.panelConfiguracion.Controls.Add(frm);
            frm.Show();
        }
    }
}
