/*
 * Guides the user through removing a Kard receiver. It shows a connect prompt, then polls on a
 * BackgroundWorker until a receiver answers over the RFID serial port or the user cancels. The
 * worker's completion handler shows the receiver's details with a delete button, and that button's
 * click authenticates, resets the receiver and deletes the record. The cancelarBusqueda flag is
 * shared by the cancel handler, the worker loop and the completion handler, and it decides which
 * screen the completion shows. Each result screen replaces the contents of panelConfiguracion, and
 * its exit button raises OnFinalizarConfiguracion.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using BaseDeDatos;
using System.Data.SQLite;
using JaltaRia;
using System.Threading;
using System.ComponentModel;
using BrileTro.FormAltaDispositivo;
using System.Security.Cryptography;

namespace BrileTro.FormDeleteDispositivo
{
    /// <summary>
    /// Holds the flow's screens and state for one device. A new instance is needed per removal,
    /// since the cancel flag starts false only once.
    /// </summary>
    internal class DeleteKard
    {
        private Panel panelTitulo;
        private Panel panelConfiguracion;
        /// <summary>
        /// The stored device. Its NumeroSerie must equal the serial read from the receiver, and its
        /// IdDispositivo keys both the stored key lookup and the deletion.
        /// </summary>
        private Dispositivo dispositivo;
        private BackgroundWorker bgwEsperaDispositivo;
        /// <summary>
        /// Written by the cancel button on the UI thread and read by the worker loop, so a cancel
        /// ends polling at the next loop test.
        /// </summary>
        private bool cancelarBusqueda;
        private UserControlDispositivoDetectadoNuevo ucDispositivoDetectado;
        /// <summary>
        /// Last configuration read from the receiver; entry 11 gives the user count.
        /// </summary>
        private List<string> config;
        /// <summary>
        /// Raised only from the exit button of a result screen, so the owner knows when to close
        /// the flow.
        /// </summary>
        public event FinalizarConfiguracion OnFinalizarConfiguracion;
        public delegate void FinalizarConfiguracion();
        /// <summary>
        /// Codes passed to mostrarFormularioError.
        /// </summary>
        private struct ERRORES_CONFIGURACION
        {
            public const int DISPOSITIVO_DESCONOCIDO = 0;
            public const int PROCESO_CANCELADO = 1; 
        };
        public DeleteKard(Panel panelTitulo,Panel panelConfiguracion, Dispositivo dispositivo)
        {
            this.dispositivo = dispositivo;
            this.panelTitulo = panelTitulo;
            this.panelConfiguracion = panelConfiguracion;
        }

        /// <summary>
        /// Both handlers are attached before RunWorkerAsync, so the completion is not missed.
        /// TopLevel is set false because WinForms refuses to add a top-level form as a child of a
        /// panel.
        /// </summary>
        public void iniciarConfiguracionKard()
        {
            bgwEsperaDispositivo = new BackgroundWorker();

            bgwEsperaDispositivo.DoWork += new DoWorkEventHandler(BuscarMicroKard);
            bgwEsperaDispositivo.RunWorkerCompleted += new RunWorkerCompletedEventHandler(MicroKardEncontrado);

            FormConnectDevice form = new FormConnectDevice();
            form.TopLevel = false;
            form.BotonCancelar.Text = Language.rm.GetString("Cancelar");
            form.TextoDescripcion.Text = Language.rm.GetString("DescripcionConectarReceptor");
            form.BotonCancelar.Click += new EventHandler(cancelarDetectarReceptor);
            form.ImagenDispositivo.Image = Properties.Resources.kardReceiver;

            this.panelConfiguracion.Controls.Clear();
            this.panelConfiguracion.Controls.Add(form);
            form.Show();

            // Started last so the prompt is already on screen while polling runs.
            bgwEsperaDispositivo.RunWorkerAsync();
        }
        /// <summary>
        /// Runs on the worker thread. It checks, then sleeps 2 s, so a cancel or a newly plugged
        /// receiver is noticed about 2 s later plus the time of one check.
        /// </summary>
        private void BuscarMicroKard(object sender, DoWorkEventArgs e)
        {
            while (!ComprobarKardConectadoTimer() && !cancelarBusqueda)
            {
                Thread.Sleep(2000);
            }
        }
     
        /// <summary>
        /// Returns true only when a port is detected and the model reply's first two fields equal
        /// LEC_CONFIGURACION and LECTOR_CORRECTO. The port is closed again after the read. Any
        /// exception gives false, so the loop simply keeps polling.
        /// </summary>
        public bool ComprobarKardConectadoTimer()
        {
            try
            {
                if (SerialPort.DetectarExistePuertoRFIDNorrivan() >= 1)
                {
                    string puerto = SerialPort.DetectarPortoRFIDNorrivan();

                    SerialPortComm.ConfigurePort(SerialPort.serialPortRFID, puerto);
                    SerialPortComm.OpenSerialPort(SerialPort.serialPortRFID);

                    List<string> modelo = ReceiverFunctions.ReadModel(SerialPort.serialPortRFID);

                    SerialPortComm.CloseSerialPort(SerialPort.serialPortRFID);

                    // Fields are compared as two uppercase hex digits, e.g. a byte value of 10 is
                    // compared as "0A".
                    if (modelo[0] == ((byte)ESTADO.LEC_CONFIGURACION).ToString("X2"))
                    {
                        if (modelo[1] == ((byte)CONFIGURATION_RESULT.LECTOR_CORRECTO).ToString("X2"))
                        {
                            return true;
                        }
                    }

                    return false;
                }
                    
            }
            catch
            {
                return false; 
            }

            // Reached when no matching port is detected.
            return false;
        }
        

        /// <summary>
        /// Only sets the flag; the worker then exits and the completion shows the cancelled screen.
        /// </summary>
        private void cancelarDetectarReceptor(object sender, EventArgs e)
        {
            cancelarBusqueda = true;
        }

        /// <summary>
        /// Runs after the worker ends. When not cancelled, it reads model, configuration and serial
        /// and compares the serial with the stored device.
        /// </summary>
        private void MicroKardEncontrado(object sender, RunWorkerCompletedEventArgs e)
        {
            

            if (!cancelarBusqueda)
            {
                List<string> mInfo;
                int nUsuarios;
                string Sn;
                int SN;
                

                mInfo = ReceiverFunctions.ReadModel(SerialPort.serialPortRFID);
                config = ReceiverFunctions.ReadConfiguration(SerialPort.serialPortRFID);
                // The user count is hex times 10, e.g. "0A" gives 10, then 100.
                nUsuarios = Convert.ToInt32(config[11],16);
                nUsuarios = nUsuarios * 10;
                Sn = ReceiverFunctions.ReadSerial(SerialPort.serialPortRFID);
                // The serial arrives as hex text, e.g. "1A2B" parses to 6699, and that number is
                // compared with NumeroSerie.
                SN = Convert.ToInt32(Sn,16);

                if (dispositivo.NumeroSerie == SN)
                {
                    //Todo correcto
                    List<string[]> infoDevice = new List<string[]>();
                    infoDevice.Add(new string[] { Language.rm.GetString("Dispositivo") + ":", Language.rm.GetString("ReceptorKard") });
                    infoDevice.Add(new string[] { Language.rm.GetString("Modelo") + ":", "1 " + Language.rm.GetString("Rele") });
                    infoDevice.Add(new string[] { Language.rm.GetString("Usuarios") + ":", nUsuarios.ToString() });
                    // Model reply entries 2 and 3 are shown as hardware and firmware versions; the
                    // serial is shown as the raw hex text.
                    infoDevice.Add(new string[] { "HW Version:", mInfo[2] });
                    infoDevice.Add(new string[] { "FW Version:", mInfo[3] });
                    infoDevice.Add(new string[] { "SN:", Sn });

                    Form frm = new Form();
                    frm.FormBorderStyle = FormBorderStyle.None;
                    frm.TopLevel = false;
                    frm.Size = new Size(484, 551);

                    this.ucDispositivoDetectado = new UserControlDispositivoDetectadoNuevo();
                    this.ucDispositivoDetectado.mostrarInfoDevice(infoDevice);
                    this.ucDispositivoDetectado.ImagenDispositivo.Image = Properties.Resources.kardReceiver;
                    // Centers horizontally in the 484 px form: for a 400 px wide control, x = (484
                    // - 400) / 2 = 42.
                    this.ucDispositivoDetectado.Location = new Point((frm.Width - this.ucDispositivoDetectado.Width) / 2, 50);
                    frm.Controls.Add(this.ucDispositivoDetectado);

                    //Boton
                    ButtonRectangle buttonConfigurar = new ButtonRectangle();
                    buttonConfigurar.Size = new System.Drawing.Size(250, 50);
                    buttonConfigurar.cambiarColor(Color.FromArgb(240, 71, 68), Color.FromArgb(214, 63, 60), Color.FromArgb(230, 230, 230), Color.FromArgb(230, 230, 230));

                    // Places the button 80 px under the detail control; x = (484 - 250) / 2 = 117.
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
            else
            {
                //Cancelado por el usuario
                mostrarFormularioError(ERRORES_CONFIGURACION.PROCESO_CANCELADO);
            }

        }
        



        /// <summary>
        /// Authentication uses the stored user key as 16 zero-padded uppercase hex digits and must
        /// reply "00". The reset must then reply "09", and only after that is the record deleted.
        /// If either reply differs, the method returns without touching the screen or the database.
        /// </summary>
        private void configurarDispostivo(object sender,EventArgs e)
        {
            //vovler el dispositivo a defecto:
            if (ReceiverFunctions.Autenticar(SQLClass.getDispositivoKard(dispositivo.IdDispositivo).ClaveUsuario.ToString("X16"), SerialPort.serialPortRFID) == "00")
            {
                if (ReceiverFunctions.ResetReceiver(SerialPort.serialPortRFID) == "09")
                {
                    SQLClass.eliminarDispositivo(dispositivo.IdDispositivo);

                    Form frm = new Form();
                    frm.FormBorderStyle = FormBorderStyle.None;
                    frm.TopLevel = false;
                    frm.Size = new Size(484, 551);
                    this.panelTitulo.BackColor = Color.FromArgb(168, 168, 168);

                    // The first argument is 1 here and 2 on the error screen.
                    UserControlConfirmMessage uControlMessage = new UserControlConfirmMessage(1, Language.rm.GetString("ConfiguracionCorrecta"));
                    frm.Controls.Add(uControlMessage);

                    ButtonRectangle button = new ButtonRectangle();
                    button.Size = new System.Drawing.Size(250, 50);
                    button.Text = Language.rm.GetString("Salir");
                    button.Click += new EventHandler(cerrarDialogo);
                    button.cambiarColor(Color.FromArgb(163, 192, 41), Color.FromArgb(217, 227, 30), Color.FromArgb(80, 80, 80), Color.FromArgb(80, 80, 80));

                    // Puts the button midway in the space under the message: with a 300 px
                    // message, y = 300 + (551 - 300 - 50) / 2 = 400.
                    button.Location = new Point((frm.Width - button.Width) / 2, uControlMessage.Height + (frm.Height - uControlMessage.Height - button.Height) / 2);
                    frm.Controls.Add(button);

                    this.panelConfiguracion.Controls.Clear();
                    this.panelConfiguracion.Controls.Add(frm);
                    frm.Show();
                }
            }
            
        }

        private void cerrarDialogo(object sender, EventArgs e)
        {
            // Does nothing when no handler is attached.
            OnFinalizarConfiguracion?.Invoke();
        }


        /// <summary>
        /// Builds the failure screen with the same layout as the success screen, using a red exit
        /// button and the ConfiguracionErronea text.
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
