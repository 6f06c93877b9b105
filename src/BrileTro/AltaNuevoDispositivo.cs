using JaltaRia;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Security.Cryptography;
using System.Threading;
using System.Windows.Forms;

namespace BrileTro
{
    public partial class AltaNuevoDispositivo : Form
    {
        /// <summary>
        /// Changed only on the UI thread, by the step handlers and the worker completion callbacks.
        /// </summary>
        private int pasoConfiguracionKard; //Paso de configuracion en el que se encuentra
        private int pasoConfiguracionManager; //Paso de configuracion en el que se encuentra
        /// <summary>
        /// Step numbers of the Kard sequence. The values are load-bearing: the detection callbacks
        /// advance with ++, and several transitions use the literals 2, 3, 4 and 8 instead of these
        /// names.
        /// </summary>
        private const int DETECTAR_RECEPTOR = 0;
        private const int CREAR_CONFIGURACION_RECEPTOR = 1;
        private const int CONFIGURAR_RECEPTOR = 2;
        private const int CONFIGURAR_POSICIONES = 3;
        private const int DETECTAR_LECTOR = 4;
        private const int CONFIGURAR_LECTOR = 5;
        private const int GUARDAR_BD = 6;
        private const int CONFIGURACION_CON_EXITO = 7;
        private const int CONFIGURACION_FALLIDA = 8;
        /// <summary>
        /// Step numbers of the Manager sequence, tracked in their own counter.
        /// CONFIGURAR_POSICIONES_MANAGER must stay 3, because the Manager configure step moves on
        /// using the Kard constant CONFIGURAR_POSICIONES, which is also 3.
        /// </summary>
        private const int DETECTAR_RECEPTOR_MANAGER = 0;
        private const int CREAR_CONFIGURACION_RECEPTOR_MANAGER = 1;
        private const int CONFIGURAR_RECEPTOR_MANAGER = 2;
        private const int CONFIGURAR_POSICIONES_MANAGER = 3;
        private const int GUARDAR_BD_MANAGER = 4;
        private const int CONFIGURACION_CON_EXITO_MANAGER = 5;
        private const int CONFIGURACION_FALLIDA_MANAGER = 6;

        private NorrivanKard norrivanKard; //Instalacion norrivan que se esta configurando
        private JaltaRia jaltaRia; //Instalacion norrivan que se esta configurando
        private int acceso;
         

        /// <summary>
        /// Id returned by the device insert; every saved position refers to it.
        /// </summary>
        private int idDispositivo; //Id del dispositivo guardado en la base de datos
        /// <summary>
        /// Filled by crearInstalacion with exactly one serial per user slot. The fill worker and
        /// the save step both index it by slot.
        /// </summary>
        private List<string> numerosSerie; //Lista con numeros de serie de los mandos

        public AltaNuevoDispositivo(int accesoElegido)
        {
            InitializeComponent();
            acceso = accesoElegido;
            // The designer layout is 1323 wide, with the panels parked to the right. This width
            // shows only the panel moved into place at load.
            this.Width = 500;
        }

        //Metodo que se ejecuta cuando se pulsa el boton para empezar a configurar
        private void buttonRectangle1_Click(object sender, EventArgs e)
        {
            // With neither option checked nothing starts, but the step labels still switch.
            if (radioButtonKard.Checked)
            {
                iniciarConfiguracionKard();
            }
            else if (radioButtonManager.Checked)
            {
                iniciarConfiguracionManager();
            }
            label1.ForeColor = Colors.colorGrisTexto;
            label2.ForeColor = Colors.colorGrisTextoResaltado;
        }

        //Metodo que se ejecuta cuando se carga la ventana
        private void AltaNuevoDispositivo_Load(object sender, EventArgs e)
        {
            //Escondo los paneles e inicializo valores para que la transición sea correcta
            panelElegirEquipos.Location = new Point(-1, 83);
            // All three panels share this position, so visibility alone decides which one shows.
            panelConfigurarKard.Location = new Point(-1, 83);
            panelConfigurarManager.Location = new Point(-1, 83);
            panelConfigurarKard.Visible = false;
            panelConfigurarManager.Visible = false;
            panelElegirEquipos.Visible = true;

            panelConfiguracion1.Visible = true;
            panelConfiguracion2.Visible = false;
            panelReceptorKard.Visible = false;
            panelLectorKard.Visible = false;
            panelConfigurarReceptorManager.Visible = false;
            // The images start centred and move left when the information panel beside them
            // appears.
            pictureBox4.Location = new Point(136, 50);
            pictureBox3.Location = new Point(136, 25);
            buttonRectangle2.Visible = false;
            buttonConfiguracion.Visible = false;

            label1.ForeColor = Colors.colorGrisTextoResaltado;
            label2.ForeColor = Colors.colorGrisTexto;


            label1.Text = "1. " + Language.rm.GetString("ElegirEquipos");
            label2.Text = "2. " + Language.rm.GetString("ConfigurarEquipos");
            label11.Text = Language.rm.GetString("ConecteReceptorKard");
            label9.Text = Language.rm.GetString("ConfigurarReceptorKard");
            label16.Text = Language.rm.GetString("ConecteLectorKard");
            buttonRectangle2.Text = Language.rm.GetString("Aceptar");
            buttonConfiguracion.Text = Language.rm.GetString("Aceptar");
            label6.Text = Language.rm.GetString("DispositivoPorTarjeta");
            label7.Text = Language.rm.GetString("DispositivosPorMando");
            buttonRectangle1.Text = Language.rm.GetString("Siguiente");
            label12.Text = Language.rm.GetString("ConecteReceptorKode");
            label15.Text = Language.rm.GetString("ConfigurarReceptorKode");
            label4.Text = Language.rm.GetString("Dispositivo") + " Norrivan Kard";
            label5.Text = Language.rm.GetString("Dispositivo") + " Norrivan Manager";

            label3.Text = Language.rm.GetString("AltaNuevoDispositivo");
            this.Text = Language.rm.GetString("AltaNuevoDispositivo");
        }

        //Metodo que inicia la confiracion del manager 
        private void iniciarConfiguracionManager()
        {
            panelConfigurarManager.Visible = true;
            panelConfigurarKard.Visible = false;
            panelElegirEquipos.Visible = false;
            configurarEquiposManager();
        }

        //Metodo que inicia la confiracion del kard 
        private void iniciarConfiguracionKard()
        {
            panelConfigurarKard.Visible = true;
            panelConfigurarManager.Visible = false;
            panelElegirEquipos.Visible = false;
            configurarEquiposKard();
        }

        //Metodo que configura el norrivan manager
        private void configurarEquiposManager()
        {
            switch (pasoConfiguracionManager)
            {
                case DETECTAR_RECEPTOR_MANAGER: //Detectar receptor
                    BackgroundWorker backgroundWorker1 = new BackgroundWorker();
                    backgroundWorker1.DoWork += BuscarReceptorManager;
                    backgroundWorker1.RunWorkerCompleted += ReceptorManagerEncontrado;
                    backgroundWorker1.RunWorkerAsync();
                    break;
                case CREAR_CONFIGURACION_RECEPTOR_MANAGER: //Leo informacion del receptor 
                    // The check box has AutoCheck off, so only code can mark detection as done.
                    checkBox3.Checked = true;
                    List<string> respuestaModelo = ReceiverFunctions.ReadModel(SerialPort.serialPort);
                    List<string> modelo = ReceiverFunctions.ReceiverModelStringByID(respuestaModelo[0], respuestaModelo[1]);
                    label14.Text = modelo[0] + " " + modelo[1];
                    List<string> respuestaConfiguration = ReceiverFunctions.ReadConfiguration(SerialPort.serialPort);
                    // Byte 11 of the configuration is a hex count of tens of users. For example,
                    // "19" is 25, which is shown and used as 250 users.
                    int numUsuarios = Convert.ToInt32(respuestaConfiguration[11], 16);
                    label14.Text = label14.Text + " (" + (numUsuarios * 10).ToString() + Language.rm.GetString("Usuarios") + " )";
                    // Only receivers whose second model field is 0x20, 0x21, 0x22 or 0x23 are
                    // configured.
                    if (Convert.ToByte(respuestaModelo[1], 16) == 0x20 || Convert.ToByte(respuestaModelo[1], 16) == 0x22 || Convert.ToByte(respuestaModelo[1], 16) == 0x20
                        || Convert.ToByte(respuestaModelo[1], 16) == 0x21 || Convert.ToByte(respuestaModelo[1], 16) == 0x22 || Convert.ToByte(respuestaModelo[1], 16) == 0x23)
                    {
                        label15.Text = Language.rm.GetString("ConfigurandoReceptor");
                        pictureBox5.Image = Utiles.getImagenReceptor(respuestaModelo[0], respuestaModelo[2]);
                        String numeroSerie = ReceiverFunctions.ReadSerial(SerialPort.serialPort);
                        panelConfigurarReceptorManager.Visible = true;
                        pictureBox5.Location = new Point(26, 40);
                        pictureBox5.Height = 125;
                        pictureBox5.Width = 115;
                        // Forces a repaint now. The serial calls that follow run on the UI thread
                        // and would otherwise delay drawing the panel.
                        panelconfiguracionReceptor.Refresh();
                        //Si no se ha configurado se configura
                        if (respuestaConfiguration[0] == "01" && respuestaConfiguration[1] == "01")
                        {
                            // "00" in the third field leads to new keys and serial numbers being
                            // generated for this receiver.
                            if (respuestaConfiguration[2] == "00")
                            {
                                // The model is stored as the four model fields joined together.
                                // The serial number is the hex text read above, parsed as an int.
                                jaltaRia = this.crearInstalacionJaltaRia(numUsuarios * 10, Convert.ToInt32(numeroSerie, 16), respuestaModelo[0] + respuestaModelo[1] + respuestaModelo[2] + respuestaModelo[3]);
                                // 2 is CONFIGURAR_RECEPTOR_MANAGER.
                                pasoConfiguracionManager = 2;
                                configurarEquiposManager();
                            }
                            else
                            {
                                // jaltaRia is set only by an earlier pass through this same
                                // wizard. A configured receiver is therefore accepted only if it
                                // is the one that pass programmed.
                                if (jaltaRia != null)
                                {
                                    //Si el receptor ha sido configurado con el mismo numero de serie que el actual es el mismo receptor
                                    //asi que se puede seguir al siguiente paso de la configuracion
                                    if (numeroSerie.Equals(String.Format("{0:X8}", jaltaRia.NumeroSerie)))
                                    {
                                        pasoConfiguracionManager = 2;
                                        configurarEquiposManager();
                                    }
                                    else //Si es diferente da el mensaje de que ya ha sido configurado y vuelve a pedir que se conecte
                                    {
                                        // Retry restarts detection with a new polling worker. Any
                                        // other answer ends the wizard as failed.
                                        DialogoPersonalizado2botones dialogo = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorYaConfigurado"));
                                        dialogo.ShowDialog();
                                        if (dialogo.DialogResult == DialogResult.Retry)
                                        {
                                            pasoConfiguracionManager = DETECTAR_RECEPTOR_MANAGER;
                                            configurarEquiposManager();
                                        }
                                        else
                                        {
                                            pasoConfiguracionManager = CONFIGURACION_FALLIDA_MANAGER;
                                            configurarEquiposManager();
                                        }
                                    }
                                }
                                else //Si es diferente da el mensaje de que ya ha sido configurado y vuelve a pedir que se conecte
                                {
                                    DialogoPersonalizado2botones dialogo = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorYaConfigurado"));
                                    dialogo.ShowDialog();
                                    if (dialogo.DialogResult == DialogResult.Retry)
                                    {
                                        pasoConfiguracionManager = DETECTAR_RECEPTOR_MANAGER;
                                        configurarEquiposManager();
                                    }
                                    else
                                    {
                                        pasoConfiguracionManager = CONFIGURACION_FALLIDA_MANAGER;
                                        configurarEquiposManager();
                                    }
                                }
                            }
                        }
                        else //Si no ha dado error mandar al error en programacion
                        {
                            DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("ReceptorErrorProgramacion"));
                            dialogo.ShowDialog();
                        }
                    }
                    else //Si el modelo no es compatible se pasa al paso del mensaje al final
                    {
                        DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("ReceptorNoCompatible"));
                        dialogo.ShowDialog();
                    }
                    break;
                case CONFIGURAR_RECEPTOR_MANAGER: //Se escribe la clave del usuario
                    // The user key is sent as 16 hex digits, and the same string is used to
                    // authenticate straight after.
                    if (ReceiverFunctions.WriteUserKey(jaltaRia.ClaveUsuario.ToString("X16"), SerialPort.serialPort) == "00")
                    {
                        if (ReceiverFunctions.Autenticar(jaltaRia.ClaveUsuario.ToString("X16"), SerialPort.serialPort) == "00")
                        {
                            //Si la configuracionando clave esta ok, se configura el resto (Norrivan Manager)
                            if (ReceiverFunctions.WriteConfig("09", "00", "01", "00", "02", "04", "08", "01", "1111", "00", SerialPort.serialPort) == "00")
                            {
                                var respuestaModeloManager = ReceiverFunctions.ReadModel(SerialPort.serialPort);
                                // CONFIGURAR_POSICIONES belongs to the Kard sequence. It reaches
                                // CONFIGURAR_POSICIONES_MANAGER only because both constants equal
                                // 3.
                                pasoConfiguracionManager = CONFIGURAR_POSICIONES;
                                configurarEquiposManager();
                            }
                            else
                            {
                                DialogoPersonalizado2botones dialogo = new DialogoPersonalizado2botones(1, Language.rm.GetString("ErrorProgramarReceptorReintentar"));
                                dialogo.ShowDialog();
                                if (dialogo.DialogResult == DialogResult.Retry)
                                {
                                    pasoConfiguracionManager = DETECTAR_RECEPTOR_MANAGER;
                                    configurarEquiposManager();
                                }
                                else
                                {
                                    pasoConfiguracionManager = CONFIGURACION_FALLIDA_MANAGER;
                                    configurarEquiposManager();
                                }
                            }
                        }
                        else
                        {
                            DialogoPersonalizado2botones dialogo = new DialogoPersonalizado2botones(1, Language.rm.GetString("ErrorProgramarReceptorReintentar"));
                            dialogo.ShowDialog();
                            if (dialogo.DialogResult == DialogResult.Retry)
                            {
                                pasoConfiguracionManager = DETECTAR_RECEPTOR_MANAGER;
                                configurarEquiposManager();
                            }
                            else
                            {
                                pasoConfiguracionManager = CONFIGURACION_FALLIDA_MANAGER;
                                configurarEquiposManager();
                            }
                        }
                    }
                    else
                    {
                        DialogoPersonalizado2botones dialogo = new DialogoPersonalizado2botones(1, Language.rm.GetString("ErrorProgramarReceptorReintentar"));
                        dialogo.ShowDialog();
                        if (dialogo.DialogResult == DialogResult.Retry)
                        {
                            pasoConfiguracionManager = DETECTAR_RECEPTOR_MANAGER;
                            configurarEquiposManager();
                        }
                        else
                        {
                            pasoConfiguracionManager = CONFIGURACION_FALLIDA_MANAGER;
                            configurarEquiposManager();
                        }
                    }
                    break;
                case CONFIGURAR_POSICIONES_MANAGER: //Se muestra el panel para crear las posiciones y escibirlas en los mandos
                    RellenarUsuariosManager();
                    break;
                case GUARDAR_BD_MANAGER: //Se guarda el nuevo dispositivo en la BD y se sigue al siguiente paso
                    // The values 9, 2, 4, 8 and 1 repeat the configuration written to the
                    // receiver. acceso is the access chosen when the form was opened. The device
                    // row is inserted before, and outside, the transaction below.
                    idDispositivo = BaseDeDatos.SQLClass.insertarJaltaRia(jaltaRia.Nombre, jaltaRia.NumeroSerie, jaltaRia.NumeroUsuarios,
                        jaltaRia.Modelo, acceso, 9, 2, 4, 8, 1, 1, jaltaRia.ClaveUsuario);
                    // Only the position inserts share the transaction. numerosSerie must hold at
                    // least NumeroUsuarios entries, which crearInstalacion ensures by building
                    // exactly that many.
                    BaseDeDatos.SQLClass.beginTransaction();
                    for (int i = 0; i < jaltaRia.NumeroUsuarios; i++)
                    {
                        // The six-digit hex serial is stored as an int, so "00A1F3" becomes 41459.
                        BaseDeDatos.SQLClass.insertarPosicion(Convert.ToInt32(numerosSerie[i], 16), idDispositivo);
                    }
                    BaseDeDatos.SQLClass.endTransaction();
                    pasoConfiguracionManager = CONFIGURACION_CON_EXITO_MANAGER;
                    configurarEquiposManager();
                    break;
                case CONFIGURACION_CON_EXITO_MANAGER: //Mostrar el mensaje de éxito y cerrar
                    DialogoPersonalizado dialogo2 = new DialogoPersonalizado(0, Language.rm.GetString("ReceptorConfiguradoCorrectamente"));
                    dialogo2.ShowDialog();
                    // Setting DialogResult on a modal form closes it and returns this value to the
                    // caller.
                    DialogResult = DialogResult.OK;
                    break;
                case CONFIGURACION_FALLIDA_MANAGER: //Mostrar el mensaje de error de que no ha sido posible la configuracion
                    DialogoPersonalizado dialogo3 = new DialogoPersonalizado(1, Language.rm.GetString("ReceptorNoConfigurado"));
                    dialogo3.ShowDialog();
                    DialogResult = DialogResult.Abort;
                    break;
            }
        }
        //Se completan los 250 usuarios en el manager
        public void RellenarUsuariosManager()
        {
            // DoWork runs off the UI thread. The progress and completion handlers run back on the
            // UI thread because the worker is started from it.
            BackgroundWorker EscribirUsuarios = new BackgroundWorker();
            EscribirUsuarios.WorkerReportsProgress = true;
            EscribirUsuarios.WorkerSupportsCancellation = true;
            EscribirUsuarios.DoWork += new DoWorkEventHandler(RellenarUsuariosBackgroundManager);
            EscribirUsuarios.ProgressChanged += new ProgressChangedEventHandler(NotificarProgresoManager);
            EscribirUsuarios.RunWorkerCompleted += new RunWorkerCompletedEventHandler(TrabajoCompletadoManager);
            EscribirUsuarios.RunWorkerAsync();
        }

        //Metodo que rellena usuarios en segundo plano
        private void RellenarUsuariosBackgroundManager(object sender, DoWorkEventArgs e)
        {
            // The port stays open for the whole loop and is closed once after it.
            SerialPortComm.OpenSerialPort(SerialPort.serialPort);
            int intentos = 0;
            // The result stays true unless the user declines to retry. TrabajoCompletadoManager
            // reads it to choose between saving and failure.
            e.Result = true;
            for (int i = 0; i < jaltaRia.NumeroUsuarios; i++)
            {
                string res = "";
                try
                {
                    // Slot i gets numerosSerie[i]. The save step stores the same list in the same
                    // order, so the receiver and the database agree slot by slot.
                    res = ReceiverFunctions.WritePosition(i, numerosSerie[i], 0, 0, "02", "00", "00", "00", SerialPort.serialPort);
                }
                catch
                {
                    // Any exception from the write counts as a failed attempt and uses up a retry;
                    // it does not end the worker.
                    res = "NO";
                }
                if (res == "00")
                {
                    // The retry budget is per position, so it resets after every successful write.
                    intentos = 0;
                    ((BackgroundWorker)sender).ReportProgress(i + 1);
                }
                else
                {
                    // Each position gets up to four retries, five attempts in all, before the user
                    // is asked. i-- cancels the loop's i++ so the index repeats.
                    if (intentos < 4)
                    {
                        i--;
                        intentos++;
                    }
                    else
                    {
                        DialogoPersonalizado2botones dialogo = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorVariosErrores"));
                        dialogo.ShowDialog();
                        if (dialogo.DialogResult == DialogResult.Retry)
                        {
                            // The loop's port is closed so that the probe can configure it.
                            SerialPortComm.CloseSerialPort(SerialPort.serialPort);
                            if (ComprobarReceptorManagerConectadoTimer())
                            {
                                 // The user key as it was written and authenticated in the
                                 // configure step: the plain X16 string.
                                 var respuestaAutenticar = ReceiverFunctions.Autenticar(jaltaRia.ClaveUsuario.ToString("X16"), SerialPort.serialPort);
                                if (respuestaAutenticar == "00")
                                {
                                    // The connection check has just closed this port, so it is
                                    // reopened before the loop writes the same position again.
                                    SerialPortComm.OpenSerialPort(SerialPort.serialPort);
                                    i--;
                                    intentos = 0;
                                }
                                else
                                {
                                    // Authentication failed, so the same position is tried again.
                                    // intentos stays at 4, so the next failure brings the dialog
                                    // back at once.
                                    i--;
                                }
                            }
                            else
                            {
                                // No receiver: the same position is tried again, and asked for.
                                i--;
                            }
                        }
                        else
                        {
                            e.Result = false;
                            break;
                        }
                    }
                }
            }
            SerialPortComm.CloseSerialPort(SerialPort.serialPort);
            // Holds the worker for one second before RunWorkerCompleted moves on to the next step.
            Thread.Sleep(1000);
        }

        //Funcion que se ejecuta cada vez que se reporta un progre en la transferencia de los usuarios
        public void NotificarProgresoManager(object sender, ProgressChangedEventArgs e)
        {
            // The reported value is a count of written positions, not a percentage, so it is
            // converted here. Only every tenth position refreshes the UI. With 250 users, count
            // 120 gives 0.48 and shows "48%".
            if (e.ProgressPercentage % 10 == 0)
            {
                double progreso = (double)e.ProgressPercentage / (double)jaltaRia.NumeroUsuarios;
                var por = (int)(progreso * 100);
                label13.Text = por.ToString() + "%";
                progressBarCustom3.actualizarProgreso(progreso);
            }
        }

        //Funcion que se ejecuta cuando termina la transferencia de los usuarios
        public void TrabajoCompletadoManager(object sender, RunWorkerCompletedEventArgs e)
        {
            // The result is false only when the user declined to retry after repeated write
            // errors; a worker that threw has none and fails too.
            if (e.Error == null && (bool)e.Result)
            {
                pasoConfiguracionManager = GUARDAR_BD_MANAGER;
                configurarEquiposManager();
            }
            else
            {
                pasoConfiguracionManager = CONFIGURACION_FALLIDA_MANAGER;
                configurarEquiposManager();
            }
        }

        //Metodo que se ejecuta en segundo plano buscando el norrivan MANAGER
        private void BuscarReceptorManager(object sender, DoWorkEventArgs e)
        {
            // Polls every two seconds with no limit and no cancellation. When the worker
            // completes, the receiver has answered the check.
            while (!ComprobarReceptorManagerConectadoTimer())
            {
                Thread.Sleep(2000);
            }
        }

        //Metodo que se ejecuta cuando se completa el el metodo buscarReceptor
        //Al completarse el siguiente paso de configuracion
        private void ReceptorManagerEncontrado(object sender, RunWorkerCompletedEventArgs e)
        {
            // Relies on CREAR_CONFIGURACION_RECEPTOR_MANAGER being DETECTAR_RECEPTOR_MANAGER plus
            // one.
            pasoConfiguracionManager++;
            configurarEquiposManager();
        }

        //Metodo que configura el norrivan kard
        private void configurarEquiposKard()
        {
            switch (pasoConfiguracionKard)
            {
                case DETECTAR_RECEPTOR: //Detectar receptor
                    BackgroundWorker backgroundWorker1 = new BackgroundWorker();
                    backgroundWorker1.DoWork += BuscarReceptorKard;
                    backgroundWorker1.RunWorkerCompleted += ReceptorKardEncontrado;
                    backgroundWorker1.RunWorkerAsync();
                    break;
                case CREAR_CONFIGURACION_RECEPTOR: //Leo informacion del receptor 
                    checkBox1.Checked = true;
                    List<string> respuestaModelo = ReceiverFunctions.ReadModel(SerialPort.serialPortRFID);
                    label17.Text = "HW: " + respuestaModelo[2] + " FW: " + respuestaModelo[3];
                    List<string> respuestaConfiguration = ReceiverFunctions.ReadConfiguration(SerialPort.serialPortRFID);
                    int numUsuarios = Convert.ToInt32(respuestaConfiguration[11], 16);
                    label17.Text = label17.Text + " (" + (numUsuarios * 10).ToString() + Language.rm.GetString("Usuarios") + " )";
                    String numeroSerie = ReceiverFunctions.ReadSerial(SerialPort.serialPortRFID);
                    panelReceptorKard.Visible = true;
                    pictureBox4.Location = new Point(15, 40);
                    panelReceptorKard.Refresh();
                    //Si no se ha configurado se configura
                    if (respuestaConfiguration[0] == "01" && respuestaConfiguration[1] == "01")
                    {
                        if (respuestaConfiguration[2] == "00")
                        {
                            norrivanKard = this.crearInstalacionNorrivanKard(numUsuarios * 10, Convert.ToInt32(numeroSerie, 16), respuestaModelo[0] + respuestaModelo[1] + respuestaModelo[2] + respuestaModelo[3]);
                            // 2 is CONFIGURAR_RECEPTOR.
                            pasoConfiguracionKard = 2;
                            configurarEquiposKard();
                        }
                        else
                        {
                            if (norrivanKard != null)
                            {
                                //Si el receptor ha sido configurado con el mismo numero de serie que el actual es el mismo receptor
                                //asi que se puede seguir al siguiente paso de la configuracion
                                if (numeroSerie.Equals(String.Format("{0:X8}", norrivanKard.NumeroSerie)))
                                {
                                    // 2 is CONFIGURAR_RECEPTOR.
                                    pasoConfiguracionKard = 2;
                                    configurarEquiposKard();
                                }
                                else //Si es diferente da el mensaje de que ya ha sido configurado y vuelve a pedir que se conecte
                                {
                                    DialogoPersonalizado2botones dialogo = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorYaProgramado"));
                                    dialogo.ShowDialog();
                                    if (dialogo.DialogResult == DialogResult.Retry)
                                    {
                                        pasoConfiguracionKard = DETECTAR_RECEPTOR;
                                        configurarEquiposKard();
                                    }
                                    else
                                    {
                                        pasoConfiguracionKard = CONFIGURACION_FALLIDA;
                                        configurarEquiposKard();
                                    }
                                }
                            }
                            else //Si es diferente da el mensaje de que ya ha sido configurado y vuelve a pedir que se conecte
                            {
                                DialogoPersonalizado2botones dialogo = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorYaProgramado"));
                                dialogo.ShowDialog();
                                if (dialogo.DialogResult == DialogResult.Retry)
                                {
                                    pasoConfiguracionKard = DETECTAR_RECEPTOR;
                                    configurarEquiposKard();
                                }
                                else
                                {
                                    pasoConfiguracionKard = CONFIGURACION_FALLIDA;
                                    configurarEquiposKard();
                                }
                            }
                        }
                    }
                    else //Si no ha dado error mandar al error en programacion
                    {
                        DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("ReceptorErrorProgramacion"));
                        dialogo.ShowDialog();
                    }   
                    break;
                case CONFIGURAR_RECEPTOR: //Se escribe la clave del usuario
                    if (ReceiverFunctions.WriteUserKey(norrivanKard.ClaveUsuario.ToString("X16"), SerialPort.serialPortRFID) == "00")
                    {


                        if (ReceiverFunctions.Autenticar(norrivanKard.ClaveUsuario.ToString("X16"), SerialPort.serialPortRFID) == "00")
                        {
                            //Si la configuracionando clave esta ok, se configura el resto (Norrivan Kard)
                            if (ReceiverFunctions.WriteConfig("09", "00", "01", "00", "02", "04", "06", "08", "1111", "00", SerialPort.serialPortRFID) == "00")
                            {
                                var respuestaModeloReader = ReceiverFunctions.ReadModel(SerialPort.serialPortRFID);
                                // 3 is CONFIGURAR_POSICIONES.
                                pasoConfiguracionKard = 3;
                                configurarEquiposKard();
                            }
                            else
                            {
                                DialogoPersonalizado2botones dialogo = new DialogoPersonalizado2botones(1, Language.rm.GetString("ErrorProgramarReceptorReintentar"));
                                dialogo.ShowDialog();
                                if (dialogo.DialogResult == DialogResult.Retry)
                                {
                                    pasoConfiguracionKard = DETECTAR_RECEPTOR;
                                    configurarEquiposKard();
                                }
                                else
                                {
                                    pasoConfiguracionKard = CONFIGURACION_FALLIDA;
                                    configurarEquiposKard();
                                }
                            }
                        }
                        else
                        {
                            DialogoPersonalizado2botones dialogo = new DialogoPersonalizado2botones(1, Language.rm.GetString("ErrorProgramarReceptorReintentar"));
                            dialogo.ShowDialog();
                            if (dialogo.DialogResult == DialogResult.Retry)
                            {
                                pasoConfiguracionKard = DETECTAR_RECEPTOR;
                                configurarEquiposKard();
                            }
                            else
                            {
                                pasoConfiguracionKard = CONFIGURACION_FALLIDA;
                                configurarEquiposKard();
                            }
                        }
                    }
                    else
                    {
                        DialogoPersonalizado2botones dialogo = new DialogoPersonalizado2botones(1, Language.rm.GetString("ErrorProgramarReceptorReintentar"));
                        dialogo.ShowDialog();
                        if (dialogo.DialogResult == DialogResult.Retry)
                        {
                            pasoConfiguracionKard = DETECTAR_RECEPTOR;
                            configurarEquiposKard();
                        }
                        else
                        {
                            pasoConfiguracionKard = CONFIGURACION_FALLIDA;
                            configurarEquiposKard();
                        }
                    }
                    break;
                case CONFIGURAR_POSICIONES: //Se muestra el panel para crear las posiciones y escibirlas en los mandos
                    RellenarUsuarios();
                    break;
                case DETECTAR_LECTOR: //Se pasa al panel de configuracion del lector
                    panelConfiguracion2.Visible = true;
                    BackgroundWorker backgroundWorker2 = new BackgroundWorker();
                    backgroundWorker2.DoWork += BuscarLectorKard;
                    backgroundWorker2.RunWorkerCompleted += LectorKardEncontrado;
                    backgroundWorker2.RunWorkerAsync();
                    break;
                case CONFIGURAR_LECTOR: //Se lee el modelo del lector, se muestra en la pantalla y se configura
                    panelLectorKard.Visible = true;
                    checkBox2.Checked = true;
                    pictureBox3.Location = new Point(23, 34);
                    List<string> respuestaModeloLector = ReceiverFunctions.ReadModelReader(SerialPort.serialPortRFID);
                    label19.Text = Language.rm.GetString("Modelo") + ": HW" + respuestaModeloLector[2] + "-FW" + respuestaModeloLector[3];
                   
                    ConfigurarLector();
                    break;
                case GUARDAR_BD: //Se guarda el nuevo dispositivo en la BD y se sigue al siguiente paso
                    idDispositivo = BaseDeDatos.SQLClass.insertarNorrivanKard(norrivanKard.Nombre, norrivanKard.NumeroSerie, norrivanKard.NumeroUsuarios,
                        norrivanKard.Modelo, acceso, norrivanKard.ClaveLector, 1, norrivanKard.ClaveUsuario);
                    BaseDeDatos.SQLClass.beginTransaction();
                    for (int i = 0; i < norrivanKard.NumeroUsuarios; i++)
                    {
                        BaseDeDatos.SQLClass.insertarPosicion(Convert.ToInt32(numerosSerie[i], 16), idDispositivo);
                    }
                    BaseDeDatos.SQLClass.endTransaction();
                    pasoConfiguracionKard = CONFIGURACION_CON_EXITO;
                    configurarEquiposKard();
                    break;
                case CONFIGURACION_CON_EXITO: //Mostrar el mensaje de éxito y cerrar
                    DialogoPersonalizado dialogo2 = new DialogoPersonalizado(0, Language.rm.GetString("ReceptorConfiguradoCorrectamente"));
                    dialogo2.ShowDialog();
                    DialogResult = DialogResult.OK;
                    break;
                case CONFIGURACION_FALLIDA: //Mostrar el mensaje de error de que no ha sido posible la configuracion
                    DialogoPersonalizado dialogo3 = new DialogoPersonalizado(1, Language.rm.GetString("ReceptorNoConfigurado"));
                    dialogo3.ShowDialog();
                    DialogResult = DialogResult.Abort;
                    break;
            }
        }

        //Devuelve un numero aleatorio seguro entre 0 y maximo (sin incluir)
        private static int siguienteAleatorio(RNGCryptoServiceProvider random, int maximo)
        {
            byte[] bytes = new byte[4];
            random.GetBytes(bytes);
            // Reduces four random bytes modulo maximo, giving a value from 0 to maximo minus one;
            // maximo must be positive. For example, 0x12345678 modulo 0xFFFFFF is 0x34568A.
            return (int)(BitConverter.ToUInt32(bytes, 0) % (uint)maximo);
        }

        //Metodo que crea la clase con los datos para crear el norrivan kard
        private NorrivanKard crearInstalacionNorrivanKard(int numeroUsuarios, int numeroSerie, string modelo)
        {
            RNGCryptoServiceProvider random = new RNGCryptoServiceProvider();
            //Genero clave de usuario 
            int hexa1 = siguienteAleatorio(random, 0xFFFFFF);
            int hexa2 = siguienteAleatorio(random, 0xFFFFFF);
            Int64 clave = hexa1;
            clave = clave << 24;
            clave = clave + hexa2;

            //Genero clave del lector
            int hexa3 = siguienteAleatorio(random, 0xFFFFF);
            int hexa4 = siguienteAleatorio(random, 0xFFFFF);
            int hexa5 = siguienteAleatorio(random, 0xFFFFFF);
            // The text is always 16 hex digits (5 + 5 + 6); values 0x1, 0x2 and 0x3 give
            // "0000100002000003". Convert.ToInt64 with base 16 reads a leading digit from 8 to F
            // as a negative number.
            var claveLectorHex = hexa3.ToString("X5") + hexa4.ToString("X5") + hexa5.ToString("X6");
            Int64 claveLector = Convert.ToInt64(claveLectorHex, 16);
            //Genero serie de números de serie aleatoria
            numerosSerie = new List<string>();
            for (int i = 0; i < numeroUsuarios; i++)
            {
                // Each serial covers the full 24-bit range as six hex digits. Repeated values are
                // kept; the list is not deduplicated.
                var numeroSerie2 = String.Format("{0:X6}", siguienteAleatorio(random, 0x1000000));
                numerosSerie.Add(numeroSerie2);
            }
            // After sorting, slot i is written and saved with the i-th entry. Uppercase hex
            // strings of equal length sort in numeric order.
            numerosSerie.Sort();

            return new NorrivanKard(0, Language.rm.GetString("Dispositivo") + " Norrivan Kard", numeroSerie, numeroUsuarios, 0, "Sin acceso", claveLector, clave, 1, modelo);
        }

        //Metodo que crea la clase con los datos para crear el norrivan manager
        private JaltaRia crearInstalacionJaltaRia(int numeroUsuarios, int numeroSerie, string modelo)
        {
            RNGCryptoServiceProvider random = new RNGCryptoServiceProvider();

            //Genero clave del lector
            int hexa3 = siguienteAleatorio(random, 0xFFFFF);
            int hexa4 = siguienteAleatorio(random, 0xFFFFF);
            int hexa5 = siguienteAleatorio(random, 0xFFFFFF);
            var claveLectorHex = hexa3.ToString("X5") + hexa4.ToString("X5") + hexa5.ToString("X6");
            Int64 claveLector = Convert.ToInt64(claveLectorHex, 16);
            //Genero serie de números de serie aleatoria
            numerosSerie = new List<string>();
            for (int i = 0; i < numeroUsuarios; i++)
            {
                var numeroSerie2 = String.Format("{0:X6}", siguienteAleatorio(random, 0x1000000));
                numerosSerie.Add(numeroSerie2);
            }
            numerosSerie.Sort();
            // These are the same access values, 2, 4, 8 and 1, that are written to the receiver
            // and saved with the device.
            int[] accesosUsuario = { 2, 4, 8, 1 };

            return new JaltaRia(0, Language.rm.GetString("Dispositivo") + " Norrivan Manager", numeroSerie, numeroUsuarios, 1, "Sin acceso", claveLector, accesosUsuario,1,modelo);
        }

        //Metodo que se ejecuta en segundo plano buscando el norrivan KARD
        private void BuscarReceptorKard(object sender, DoWorkEventArgs e)
        {
            while (!ComprobarReceptorConectadoTimer())
            {
                Thread.Sleep(2000);
            }
        }

        //Metodo que se ejecuta cuando se completa el el metodo buscarReceptor
        //Al completarse el siguiente paso de configuracion
        private void ReceptorKardEncontrado(object sender, RunWorkerCompletedEventArgs e)
        {
            // Incrementing works only because CREAR_CONFIGURACION_RECEPTOR directly follows
            // DETECTAR_RECEPTOR. Renumbering the constants would send a finished detection to the
            // wrong step.
            pasoConfiguracionKard++;
            configurarEquiposKard();
        }

        //Metodo que se ejecuta en segundo plano buscando el lector
        private void BuscarLectorKard(object sender, DoWorkEventArgs e)
        {
            while (!ComprobarLectorConectadoTimer())
            {
                Thread.Sleep(2000);
            }
        }

        //Metodo que se ejecuta cuando se completa el el metodo buscarLector
        //Al completarse el siguiente paso de configuracion
        private void LectorKardEncontrado(object sender, RunWorkerCompletedEventArgs e)
        {
            // Same rule as for the receiver: CONFIGURAR_LECTOR must stay exactly one above
            // DETECTAR_LECTOR.
            pasoConfiguracionKard++;
            configurarEquiposKard();
        }


        //Funcion que se ejecuta cada 2 segundos para comprobar si el equipo norrivan esta conectado
        public bool ComprobarReceptorConectadoTimer()
        {
            try
            {
                if (SerialPort.DetectarExistePuertoRFIDNorrivan() >= 1)
                {
                    var port = SerialPort.DetectarPortoRFIDNorrivan();
                    SerialPortComm.ConfigurePort(SerialPort.serialPortRFID, port);
                    // The port is opened for a single model query and closed again, so later steps
                    // find it closed.
                    SerialPortComm.OpenSerialPort(SerialPort.serialPortRFID);
                    var respuestaModeloReader = ReceiverFunctions.ReadModel(SerialPort.serialPortRFID);
                    SerialPortComm.CloseSerialPort(SerialPort.serialPortRFID);

                    // The card receiver and the reader are found through the same RFID port
                    // detection. They are told apart only by the model answer: 0x21/0x00 here,
                    // 0x20/0x00 for the reader.
                    if (respuestaModeloReader[0] == Constantes.NORRIVAN_RX_RFID_PRODUCT_ID.ToString("X2"))
                    {
                        if (respuestaModeloReader[1] == Constantes.NORRIVAN_RX_RFID_MODEL_1_RELE.ToString("X2"))
                        {
                            return true;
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
            }
            catch
            {
                // Any failure counts as not connected, so the polling loop keeps trying every two
                // seconds.
                return false;
            }

            return false;
        }

        //Funcion que se ejecuta cada 2 segundos para comprobar si el lector esta conectado
        public bool ComprobarLectorConectadoTimer()
        {
            try
            {
                if (SerialPort.DetectarExistePuertoRFIDNorrivan() >= 1)
                {
                    var port = SerialPort.DetectarPortoRFIDNorrivan();
                    SerialPortComm.ConfigurePort(SerialPort.serialPortRFID, port);
                    SerialPortComm.OpenSerialPort(SerialPort.serialPortRFID);
                    var respuestaModeloReader = ReceiverFunctions.ReadModelReader(SerialPort.serialPortRFID);
                    SerialPortComm.CloseSerialPort(SerialPort.serialPortRFID);

                    if (respuestaModeloReader[0] == Constantes.NORRIVAN_RFID_READER_PRODUCT_ID.ToString("X2"))
                    {
                        if (respuestaModeloReader[1] == Constantes.NORRIVAN_RFID_READER_MODEL_0.ToString("X2"))
                        {
                            return true;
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
            }
            catch
            {
                return false;
            }

            return false;
        }

        //Funcion que se ejecuta cada 2 segundos para comprobar si el equipo norrivan esta conectado
        public bool ComprobarReceptorManagerConectadoTimer()
        {
            try
            {
                if (SerialPort.DetectarExistePortoReceptorManagerNorrivan() >= 1)
                {
                    var port = SerialPort.DetectarPortoReceptorNorrivan();
                    SerialPortComm.ConfigurePort(SerialPort.serialPort, port);
                    SerialPortComm.OpenSerialPort(SerialPort.serialPort);
                    var respuestaModeloReceiverManager = ReceiverFunctions.ReadModel(SerialPort.serialPort);
                    SerialPortComm.CloseSerialPort(SerialPort.serialPort);
                    if(respuestaModeloReceiverManager.Count != 0) //Si no hay conexion el metodo devuelve el tamaño 0 de la lista
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                    
                }
            }
            catch
            {
                return false;
            }

            return false;
        }

        //Metodo que configura el lector
        public void ConfigurarLector()
        {
            BackgroundWorker ConfigLectorBackgound = new BackgroundWorker();
            ConfigLectorBackgound.WorkerReportsProgress = true;
            ConfigLectorBackgound.WorkerSupportsCancellation = true;
            ConfigLectorBackgound.DoWork += new DoWorkEventHandler(ConfigurarLectorBackground);
            ConfigLectorBackgound.ProgressChanged += new ProgressChangedEventHandler(NotificarProgresoLector);
            ConfigLectorBackgound.RunWorkerCompleted += new RunWorkerCompletedEventHandler(TrabajoCompletadoLector);
            ConfigLectorBackgound.RunWorkerAsync();
        }

        //Metodo que configura el lector en segundo plano
        private void ConfigurarLectorBackground(object sender, DoWorkEventArgs e)
        {
            // The reader key goes through reordenarDato before it is written, and whether the
            // reader took it is the result. The progress loop after it is timed at about two
            // seconds and is not tied to the hardware.
            e.Result = ReceiverFunctions.writeKeyLector(ReceiverFunctions.reordenarDato(norrivanKard.ClaveLector.ToString("X12")), SerialPort.serialPortRFID) == "00";
            for (int i = 0; i < 100; i++)
            {
                ((BackgroundWorker)sender).ReportProgress(i);
                Thread.Sleep(20);
            }
            Thread.Sleep(1000);
        }

        //Funcion que se ejecuta cada vez que se reporta un progre en la configuracion del lector
        public void NotificarProgresoLector(object sender, ProgressChangedEventArgs e)
        {
            label8.Text = e.ProgressPercentage.ToString() + "%";
            // The loop reports 0 to 99, so the bar reaches 0.99.
            double porcentaje = e.ProgressPercentage / 100.0;
            progressBarCustom2.actualizarProgreso(porcentaje);
        }

        //Funcion que se ejecuta cuando termina la configuracion del lector
        public void TrabajoCompletadoLector(object sender, RunWorkerCompletedEventArgs e)
        {
            // Moves on to saving once the reader took its key; else the configuration failed.
            pasoConfiguracionKard = e.Error == null && (bool)e.Result ? GUARDAR_BD : CONFIGURACION_FALLIDA;
            configurarEquiposKard();
        }


        //Se completan los 250 usuarios
        public void RellenarUsuarios()
        {
            BackgroundWorker EscribirUsuarios = new BackgroundWorker();
            EscribirUsuarios.WorkerReportsProgress = true;
            EscribirUsuarios.WorkerSupportsCancellation = true;
            EscribirUsuarios.DoWork += new DoWorkEventHandler(RellenarUsuariosBackground);
            EscribirUsuarios.ProgressChanged += new ProgressChangedEventHandler(NotificarProgreso);
            EscribirUsuarios.RunWorkerCompleted += new RunWorkerCompletedEventHandler(TrabajoCompletado);
            EscribirUsuarios.RunWorkerAsync();
        }

        //Metodo que rellena usuarios en segundo plano
        private void RellenarUsuariosBackground(object sender, DoWorkEventArgs e)
        {
            SerialPortComm.OpenSerialPort(SerialPort.serialPortRFID);
            int intentos = 0;
            e.Result = true;
            for (int i = 0; i < norrivanKard.NumeroUsuarios; i++)
            {
                string res = "";
                try
                {
                    // Same slot-by-slot rule as the Manager fill: slot i is written with the i-th
                    // sorted serial.
                    res = ReceiverFunctions.WritePosition(i, numerosSerie[i], 0, 0, "02", "00", "00", "00", SerialPort.serialPortRFID);
                }
                catch
                {
                    res = "NO";
                }
                if (res == "00")
                {
                    intentos = 0;
                    ((BackgroundWorker)sender).ReportProgress(i + 1);
                }
                else
                {
                    if(intentos < 4)
                    {
                        i--;
                        intentos++;
                    }
                    else
                    {
                        DialogoPersonalizado2botones dialogo = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorVariosErrores"));
                        dialogo.ShowDialog();
                        if (dialogo.DialogResult == DialogResult.Retry)
                        {
                            // The loop's port is closed so that the probe can configure it.
                            SerialPortComm.CloseSerialPort(SerialPort.serialPortRFID);
                            if (ComprobarReceptorConectadoTimer())
                            {
                                // As in the Manager fill, the key is the plain X16 string it was
                                // written with.
                                var respuestaAutenticar = ReceiverFunctions.Autenticar(norrivanKard.ClaveUsuario.ToString("X16"), SerialPort.serialPortRFID);
                                if (respuestaAutenticar == "00")
                                {
                                    // The connection check closed the RFID port, so it is reopened
                                    // before the same position is written again.
                                    SerialPortComm.OpenSerialPort(SerialPort.serialPortRFID);
                                    i--;
                                    intentos = 0;
                                }
                                else
                                {
                                    i--;
                                }
                            }
                            else
                            {
                                i--;
                            }
                        }
                        else
                        {
                            e.Result = false;
                            break;
                        }
                    }
                }
            }
            SerialPortComm.CloseSerialPort(SerialPort.serialPortRFID);
            Thread.Sleep(1000);
        }

        //Funcion que se ejecuta cada vez que se reporta un progre en la transferencia de los usuarios
        public void NotificarProgreso(object sender, ProgressChangedEventArgs e)
        {
            if (e.ProgressPercentage % 10 == 0)
            {
                double progreso = (double) e.ProgressPercentage / (double) norrivanKard.NumeroUsuarios;
                var por = (int)(progreso * 100);
                label18.Text = por.ToString() + "%";
                progressBarCustom1.actualizarProgreso(progreso);
            }
        }

        //Funcion que se ejecuta cuando termina la transferencia de los usuarios
        public void TrabajoCompletado(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error == null && (bool)e.Result)
            {
                // 4 is DETECTAR_LECTOR, so the reader is detected after the users are written.
                pasoConfiguracionKard = 4;
                configurarEquiposKard();
            }
            else
            {
                // 8 is CONFIGURACION_FALLIDA.
                pasoConfiguracionKard = 8;
                configurarEquiposKard();
            }
        }

        //Metodo que se ejecuta cuando se le da a aceptar en la segunda parte de la configuracion de kard
        //Se cierra la ventana
        private void buttonRectangle2_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        //Metodo que se ejecuta cuando se le da a aceptar con el norrivan manager
        //Se cierra la ventana
        private void buttonConfiguracion_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
    }
}
