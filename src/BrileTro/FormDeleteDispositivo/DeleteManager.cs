/*
 * Removes a registered receiver after checking that the hardware on the serial port is that same
 * unit, showing each step inside a host panel. iniciarConfiguracionManager shows a waiting screen
 * and starts a background poll; when the poll ends, ReceptorKodeEncontrado reads the receiver's
 * model, configuration and serial number. If the serial matches the stored device, a delete button
 * is shown; otherwise an error screen appears. Pressing delete authenticates with the stored user
 * key, resets the receiver, removes the database record and shows a success screen. The exit
 * button on the result screens raises OnFinalizarConfiguracion so the host can close.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using BaseDeDatos;
using BrileTro.FormAltaDispositivo;
using JaltaRia;

namespace BrileTro.FormDeleteDispositivo
{
    class DeleteManager
    {
        /// <summary>
        /// Raised only when the exit button on the success or error screen is clicked; the host
        /// uses it to close the dialog.
        /// </summary>
        public event FinalizarConfiguracion OnFinalizarConfiguracion;
        public delegate void FinalizarConfiguracion();

        /// <summary>
        /// Error codes passed to mostrarFormularioError: 0 when the connected receiver's serial
        /// differs from the stored one, 1 when the user cancelled the search.
        /// </summary>
        struct ERRORES_CONFIGURACION
        {
            public const int DISPOSITIVO_DESCONOCIDO = 0;
            public const int PROCESO_CANCELADO = 1;
        }

        /// <summary>
        /// Title bar of the host; only its background colour is changed, turning grey when a result
        /// screen is shown.
        /// </summary>
        private Panel panelTitulo;
        /// <summary>
        /// Host area whose controls are cleared and replaced at each step, so only one screen is
        /// visible at a time.
        /// </summary>
        private Panel panelConfiguracion;
        private Dispositivo dispositivo;
        private BackgroundWorker bgwEsperaDispositivo;
        /// <summary>
        /// Set from the UI thread by the cancel button and read by the polling loop on the worker
        /// thread.
        /// </summary>
        private bool cancelarBusqueda;
        private UserControlDispositivoDetectadoNuevo ucDispositivoDetectado;
        /// <summary>
        /// Raw configuration read from the receiver; entry 11 holds the user capacity in hex.
        /// </summary>
        private List<string> config;

        public DeleteManager(Panel panelTitulo, Panel panelConfiguracion, Dispositivo dispositivo)
        {
            this.dispositivo = dispositivo;
            this.panelTitulo = panelTitulo;
            this.panelConfiguracion = panelConfiguracion;
        }

        /// <summary>
        /// Must be called once to start the flow; the device's Modelo must have at least six
        /// characters, since characters 0-1 and 4-5 select the image.
        /// </summary>
        public void iniciarConfiguracionManager()
        {
            var dispositivoManager = SQLClass.getDispositivoManager(dispositivo.IdDispositivo);
            bgwEsperaDispositivo = new BackgroundWorker();
            // Both handlers are attached before RunWorkerAsync, so the completion handler also
            // runs after a cancel.
            bgwEsperaDispositivo.DoWork += BuscarReceptorKode;
            bgwEsperaDispositivo.RunWorkerCompleted += ReceptorKodeEncontrado;
            FormConnectDevice detectarDispositivo = new FormConnectDevice();
            // TopLevel false lets the form be added as a child control of the panel.
            detectarDispositivo.TopLevel = false;
            detectarDispositivo.BotonCancelar.Text = Language.rm.GetString("Cancelar");
            detectarDispositivo.TextoDescripcion.Text = Language.rm.GetString("DescripcionBuscarKode");
            detectarDispositivo.BotonCancelar.Click += cancelarDetectarReceptor;
            detectarDispositivo.ImagenDispositivo.Image = Utiles.getImagenReceptor(dispositivoManager.Modelo.Substring(0,2), dispositivoManager.Modelo.Substring(4,2));
            panelConfiguracion.Controls.Clear();
            panelConfiguracion.Controls.Add(detectarDispositivo);
            detectarDispositivo.Show();
            bgwEsperaDispositivo.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on the worker thread and polls every two seconds until a receiver answers or cancel
        /// is set; cancel can therefore take up to about two seconds plus one probe to take effect.
        /// </summary>
        private void BuscarReceptorKode(object sender, DoWorkEventArgs e)
        {
            while (!ComprobarReceptorKodeConectadoTimer() && !cancelarBusqueda)
            {
                System.Threading.Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// Returns true only if a matching port exists and the receiver returns a non-empty model
        /// list; any exception, such as a port that cannot be opened, counts as not connected.
        /// </summary>
        public bool ComprobarReceptorKodeConectadoTimer()
        {
            try
            {
                if (global::JaltaRia.SerialPort.DetectarExistePortoReceptorManagerNorrivan() >= 1 )
                {
                    String nombrePuerto = global::JaltaRia.SerialPort.DetectarPortoReceptorNorrivan();
                    SerialPortComm.ConfigurePort(SerialPort.serialPort, nombrePuerto);
                    SerialPortComm.OpenSerialPort(SerialPort.serialPort);
                    List<String> modelo = ReceiverFunctions.ReadModel(SerialPort.serialPort);
                    // The port is closed after every probe, so each poll opens it anew.
                    SerialPortComm.CloseSerialPort(SerialPort.serialPort);
                    if (modelo.Count != 0)
                        return true;
                    return false;
                }
                else
                    return false;
            }
            catch
            {
                return false;
            }
        }
        private void cancelarDetectarReceptor(object sender, EventArgs e)
        {
            cancelarBusqueda = true;
        }


        /// <summary>
        /// BackgroundWorker raises this on the thread that called RunWorkerAsync, so the UI can be
        /// changed here directly.
        /// </summary>
        private void ReceptorKodeEncontrado(object sender, RunWorkerCompletedEventArgs e)
        {
            if (!cancelarBusqueda)
            {
                #region CreacionObjeto
                // Re-reads the model after detection; items 0 and 1 give device and model names, 2
                // and 3 the hardware and firmware versions.
                List<String> statusDevice = ReceiverFunctions.ReadModel(SerialPort.serialPort);
                List<String> modeloReingresado = ReceiverFunctions.ReceiverModelStringByID(statusDevice[0], statusDevice[1]);
                config = ReceiverFunctions.ReadConfiguration(SerialPort.serialPort);
                // Entry 11 is a hex byte counted in tens of users, e.g. "0A" gives 10 * 10 = 100
                // users.
                int numeroUsuarios = Convert.ToInt32(config[11], 16) * 10;
                String SNreceptor = ReceiverFunctions.ReadSerial(SerialPort.serialPort);
                // The receiver reports its serial in hex while the database stores it as decimal,
                // e.g. "1F4" becomes 500 before the comparison.
                int SNDecimal = Convert.ToInt32(SNreceptor, 16);

                #endregion


                // Deletion is offered only for the exact unit being removed; any other receiver
                // leads to the error screen.
                if (dispositivo.NumeroSerie == SNDecimal)
                {
                    List<String[]> datos = new List<string[]>();
                    datos.Add(new String[] { Language.rm.GetString("Dispositivo") + ":", modeloReingresado[0] });
                    datos.Add(new String[] { Language.rm.GetString("Modelo") + ":", modeloReingresado[1] });
                    datos.Add(new String[] { Language.rm.GetString("Usuarios") + ":", numeroUsuarios.ToString() });
                    datos.Add(new String[] { "HW Version:", statusDevice[2] });
                    datos.Add(new String[] { "FW Version:", statusDevice[3] });
                    datos.Add(new String[] { "SN:", SNreceptor });

                    Form contenedorReceptorEncontrado = new Form();
                    contenedorReceptorEncontrado.FormBorderStyle = FormBorderStyle.None;
                    contenedorReceptorEncontrado.TopLevel = false;
                    contenedorReceptorEncontrado.Size = new Size(484, 551);
                    ucDispositivoDetectado = new UserControlDispositivoDetectadoNuevo();
                    ucDispositivoDetectado.mostrarInfoDevice(datos);
                    ucDispositivoDetectado.ImagenDispositivo.Image = Utiles.getImagenReceptor(statusDevice[0],statusDevice[2]);
                    // Centres the details horizontally in the 484-pixel container, 20 pixels from
                    // the top.
                    ucDispositivoDetectado.Location = new Point((contenedorReceptorEncontrado.Width - ucDispositivoDetectado.Width) / 2, 20);
                    contenedorReceptorEncontrado.Controls.Add(ucDispositivoDetectado);
                    #region BotonAceptar
                    ButtonRectangle botonAceptar = new ButtonRectangle();
                    botonAceptar.Size = new Size(250, 50);
                    botonAceptar.cambiarColor(Color.FromArgb(240, 71, 68), Color.FromArgb(214, 63, 60), Color.FromArgb(230, 230, 230), Color.FromArgb(230, 230, 230));
                    // Centred horizontally, e.g. (484 - 250) / 2 = 117, and placed 80 pixels below
                    // the details control.
                    botonAceptar.Location = new Point((contenedorReceptorEncontrado.Width - botonAceptar.Width) / 2, ucDispositivoDetectado.Location.Y + ucDispositivoDetectado.Height + 80);
                    botonAceptar.Text = Language.rm.GetString("EliminarDispositivo");
                    botonAceptar.Click += configurarDispostivo;

                    contenedorReceptorEncontrado.Controls.Add(botonAceptar);
                    #endregion

                    panelConfiguracion.Controls.Clear();
                    panelConfiguracion.Controls.Add(contenedorReceptorEncontrado);
                    contenedorReceptorEncontrado.Show();
                }
                else
                {
                    mostrarFormularioError(ERRORES_CONFIGURACION.DISPOSITIVO_DESCONOCIDO);
                }

            }
            else
            {
                mostrarFormularioError(ERRORES_CONFIGURACION.PROCESO_CANCELADO);
            }
        }
        /// <summary>
        /// Works in a fixed order: authenticate, reset, then delete the record, so the database row
        /// is only removed once the receiver has confirmed the reset. If authentication does not
        /// return "00" or the reset does not return "09", nothing changes and the current screen
        /// stays.
        /// </summary>
        private void configurarDispostivo(object sender, EventArgs e)
        {
            // The stored user key is sent as 16 uppercase hex digits, padded with leading zeros.
            if (ReceiverFunctions.Autenticar(SQLClass.getDispositivoManager(dispositivo.IdDispositivo).ClaveUsuario.ToString("X16"), SerialPort.serialPort) == "00")
            {

                if (ReceiverFunctions.ResetReceiver(SerialPort.serialPort) == "09")
                {
                    SQLClass.eliminarDispositivo(dispositivo.IdDispositivo);
                    Form contenedorAltaCorrecta = new Form();
                    contenedorAltaCorrecta.FormBorderStyle = FormBorderStyle.None;
                    contenedorAltaCorrecta.TopLevel = false;
                    contenedorAltaCorrecta.Size = new Size(484, 551);
                    this.panelTitulo.BackColor = Color.FromArgb(168, 168, 168);
                    UserControlConfirmMessage mensajeOk = new UserControlConfirmMessage(1, Language.rm.GetString("ConfiguracionCorrecta"));
                    contenedorAltaCorrecta.Controls.Add(mensajeOk);
                    ButtonRectangle botonSalir = new ButtonRectangle();
                    botonSalir.Size = new Size(250, 50);
                    botonSalir.Text = Language.rm.GetString("Salir");
                    botonSalir.Click += cerrarDialogo;
                    botonSalir.cambiarColor(Color.FromArgb(163, 192, 41), Color.FromArgb(217, 227, 30), Color.FromArgb(80, 80, 80), Color.FromArgb(80, 80, 80));
                    // Centres the button in the space below the message, e.g. a 300-pixel message
                    // gives 300 + (551 - 300 - 50) / 2 = 300 + 100 = 400 with integer division.
                    botonSalir.Location = new Point((contenedorAltaCorrecta.Width - botonSalir.Width) / 2, mensajeOk.Height + ((contenedorAltaCorrecta.Height - mensajeOk.Height - botonSalir.Height) / 2));
                    contenedorAltaCorrecta.Controls.Add(botonSalir);

                    panelConfiguracion.Controls.Clear();
                    panelConfiguracion.Controls.Add(contenedorAltaCorrecta);
                    contenedorAltaCorrecta.Show();
                }
            }

        }
        private void cerrarDialogo(object sender, EventArgs e)
        {
            // The null-conditional call means nothing happens when no handler is subscribed.
            OnFinalizarConfiguracion?.Invoke();
        }

        /// <summary>
        /// Builds the same 484 by 551 container layout as the success screen, but with message type
        /// 2 and a red exit button, and replaces whatever the panel was showing.
        /// </summary>
        private void mostrarFormularioError(int ERRORES_CONFIGURACION)
        {
            Form contenedorAltaErronea = new Form();
            contenedorAltaErronea.FormBorderStyle = FormBorderStyle.None;
            contenedorAltaErronea.TopLevel = false;
            contenedorAltaErronea.Size = new Size(484, 551);
            this.panelTitulo.BackColor = Color.FromArgb(168, 168, 168);
            UserControlConfirmMessage mensajeError = new UserControlConfirmMessage(2, Language.rm.GetString("ConfiguracionErronea"));
            contenedorAltaErronea.Controls.Add(mensajeError);
            ButtonRectangle botonSalir = new ButtonRectangle();
            botonSalir.Size = new Size(250, 50);
            botonSalir.Text = Language.rm.GetString("Salir");
            botonSalir.Click += cerrarDialogo;
            botonSalir.cambiarColor(Color.FromArgb(240, 71, 68), Color.FromArgb(214, 63, 60), Color.FromArgb(230, 230, 230), Color.FromArgb(230, 230, 230));
            botonSalir.Location = new Point((contenedorAltaErronea.Width - botonSalir.Width) / 2, mensajeError.Height + ((contenedorAltaErronea.Height - mensajeError.Height - botonSalir.Height) / 2));
            contenedorAltaErronea.Controls.Add(botonSalir);

            panelConfiguracion.Controls.Clear();
            panelConfiguracion.Controls.Add(contenedorAltaErronea);
            contenedorAltaErronea.Show();
        }
    }
}
