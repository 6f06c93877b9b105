/*
 * Reprograms replacement hardware for an existing device record over serial ports, then writes the
 * new receiver's model and serial back to the database. On load, the record's device type picks
 * one of two step machines. Type 0 shows a reader/receiver choice and runs configurarEquiposKard;
 * any other type runs configurarEquiposManager at once. Each machine keeps its step in an int
 * field and re-enters its own switch after setting the next step, giving the order: detect, check
 * model and capacity, write key and configuration, fill every user slot, save, report. Port
 * polling, slot writing and reader keying run on BackgroundWorker threads, whose completion
 * handlers set the next step back on the UI thread.
 */
using JaltaRia;
using System;
using System.Collections.Generic;
using System.Threading;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace BrileTro
{
    public partial class ReemplazarDispositivo : System.Windows.Forms.Form
    {

        /// <summary>
        /// Current step of the Kard machine, holding one of the constants 0 to 8 below. Each case
        /// of configurarEquiposKard reads it, and the worker completion handlers write it before
        /// calling back in.
        /// </summary>
        private int pasoConfiguracionKard = 0;
        /// <summary>
        /// Current step of the Manager machine, holding one of the _MANAGER constants 0 to 6. It is
        /// separate from pasoConfiguracionKard, so the two machines never share a step value.
        /// </summary>
        private int pasoConfiguracionManager = 0;

        /// <summary>
        /// The detection handlers advance with ++ rather than by name, so each detect step must
        /// stay exactly one below the step that follows it. DETECTAR_RECEPTOR + 1 must be
        /// CREAR_CONFIGURACION_RECEPTOR, and renumbering either breaks the flow.
        /// </summary>
        private const int DETECTAR_RECEPTOR = 0;
        private const int CREAR_CONFIGURACION_RECEPTOR = 1;
        private const int CONFIGURAR_RECEPTOR = 2;
        private const int CONFIGURAR_POSICIONES = 3;


        /// <summary>
        /// DETECTAR_LECTOR + 1 must equal CONFIGURAR_LECTOR, because LectorKardEncontrado moves on
        /// with pasoConfiguracionKard++.
        /// </summary>
        private const int DETECTAR_LECTOR = 4;
        private const int CONFIGURAR_LECTOR = 5;
        private const int GUARDAR_BD = 6;

        /// <summary>
        /// Terminal Kard steps. Neither one sets a further step, so the machine stops once either
        /// dialog is closed.
        /// </summary>
        private const int CONFIGURACION_CON_EXITO = 7;
        private const int CONFIGURACION_FALLIDA = 8;

        /// <summary>
        /// The Manager machine has no reader steps, so its numbering runs 0 to 6. Only
        /// DETECTAR_RECEPTOR_MANAGER + 1 = CREAR_CONFIGURACION_RECEPTOR_MANAGER is relied on by an
        /// increment.
        /// </summary>
        private const int DETECTAR_RECEPTOR_MANAGER = 0;
        private const int CREAR_CONFIGURACION_RECEPTOR_MANAGER = 1;
        private const int CONFIGURAR_RECEPTOR_MANAGER = 2;
        private const int CONFIGURAR_POSICIONES_MANAGER = 3;
        private const int GUARDAR_BD_MANAGER = 4;
        private const int CONFIGURACION_CON_EXITO_MANAGER = 5;
        private const int CONFIGURACION_FALLIDA_MANAGER = 6;

        /// <summary>
        /// Stored Kard record, loaded in iniciarConfiguracionKard. Its user count, user key, serial
        /// and reader key drive every Kard step, so it must be loaded before the switch runs.
        /// </summary>
        NorrivanKard norrivanKard;
        /// <summary>
        /// Stored Manager record. It is loaded in step 1 of the Manager machine and is first read
        /// there for its user count.
        /// </summary>
        JaltaRia jaltaRia;
        int tipoDispositivo;
        int idDispositivo;
        /// <summary>
        /// One entry per user slot, indexed by slot number. RellenarUsuariosBackground and its
        /// Manager twin read entries 0 to NumeroUsuarios − 1. An index past the end throws inside
        /// the try, and the write is then treated as failed.
        /// </summary>
        List<string> numerosSerie;
        /// <summary>
        /// The four model fields from ReadModel joined together. It is saved with the serial in the
        /// GUARDAR_BD steps.
        /// </summary>
        string modeloReceptorConectado;
        /// <summary>
        /// Serial of the connected receiver as returned by ReadSerial. It is compared as
        /// eight-digit hex against the stored serial, then parsed from hex when the record is
        /// saved.
        /// </summary>
        string serial;
        /// <summary>
        /// 1 = receiver only, 2 = reader only, 3 = both, as chosen in buttonRectangle1_Click. It is
        /// read when the Kard machine starts and when slot filling ends.
        /// </summary>
        int tipoProgramacion;





        /// <summary>
        /// Only stores the record id. The database and the hardware are first touched in the Load
        /// handler.
        /// </summary>
        public ReemplazarDispositivo(int IdDispositvo)
        {
            InitializeComponent();
            this.idDispositivo = IdDispositvo;
            // The designer lays the three panels side by side on a 1575-wide form. A 500-wide
            // window shows one panel column once Load moves every panel to the same spot.
            this.Width = 500;
        }

        /// <summary>
        /// Maps the two check boxes to tipoProgramacion and starts the Kard machine. The receiver
        /// box alone, or neither box, gives 1; the reader alone gives 2; both give 3.
        /// </summary>
        private void buttonRectangle1_Click(object sender, EventArgs e)
        {
            int tipoCreacion = 0;
            if (checkBoxLector.Checked && checkBoxReceptor.Checked)
            {
                tipoCreacion = 3;
            }
            else if (checkBoxLector.Checked)
            {
                tipoCreacion = 2;
            }
            else
            {
                tipoCreacion = 1;
            }




            // This is the only entry to the Kard machine, reached from the choice panel. The
            // Manager path never shows that panel.
            iniciarConfiguracionKard(tipoCreacion);

        }

        /// <summary>
        /// Fills localized texts from Language.rm, stacks and hides the panels, and then uses the
        /// stored device type to pick the Kard choice screen or the Manager machine.
        /// </summary>
        private void AltaNuevoDispositivo_Load(object sender, EventArgs e)
        {
            this.Text = Language.rm.GetString("ReemplazarDispositivo");
            label3.Text = Language.rm.GetString("ReemplazarDispositivo");
            label1.Text = "1. " + Language.rm.GetString("ElegirEquipos");
            label2.Text = "2. " + Language.rm.GetString("ConfigurarEquipos");

            label11.Text = Language.rm.GetString("ConecteReceptorKard");
            label9.Text = Language.rm.GetString("ConfigurarReceptorKard");

            label16.Text = Language.rm.GetString("ConecteLectorKard");
            label10.Text = Language.rm.GetString("ConfigurarLectorKard");

            label4.Text = Language.rm.GetString("Lector") + " Norrivan Kard";
            label5.Text = Language.rm.GetString("Receptor") + " Norrivan Kard";

            buttonRectangle1.Text = Language.rm.GetString("Siguiente");
            buttonRectangle2.Text = Language.rm.GetString("Aceptar");

            label12.Text = Language.rm.GetString("ConecteReceptorKode");

            label15.Text = Language.rm.GetString("ConfigurarReceptorKode");
            // All three step panels are placed at one point, so from here on only their Visible
            // flags decide which one is seen.
            panelElegirEquipos.Location = new System.Drawing.Point(-1, 83);
            panelConfigurarKard.Location = new System.Drawing.Point(-1, 83);
            panelConfigurarManager.Location = new System.Drawing.Point(-1, 83);
            panelConfigurarKard.Visible = false;
            panelConfigurarManager.Visible = false;
            panelElegirEquipos.Visible = false;
            // Inside the Kard panel, only the receiver section starts visible. The reader section
            // and both progress blocks appear as their steps are reached.
            panelConfiguracion1.Visible = true;
            panelConfiguracion2.Visible = false;
            panelReceptorKard.Visible = false;
            panelLectorKard.Visible = false;
            panelConfigurarReceptorManager.Visible = false;


            
            pictureBox4.Location = new System.Drawing.Point(136, 19);

            pictureBox3.Location = new System.Drawing.Point(136, 25);

            pictureBox5.Location = new System.Drawing.Point(167, 35);
            // The closing buttons stay hidden until a machine reaches its success step, so a
            // failed run leaves no Aceptar to press.
            buttonRectangle2.Visible = false;
            buttonConfiguracion.Visible = false;
            // Type 0 records go through the Kard choice; every other type is treated as Manager
            // and starts detection without waiting for input.
            if (BaseDeDatos.SQLClass.getDispositivoId(idDispositivo).TipoDispositivo == 0)
            {
                panelElegirEquipos.Visible = true;
            }
            else
            {
                panelConfigurarManager.Visible = true;
                label2.Visible = false;
                // The Manager path has a single step, so the second heading is hidden and the
                // first is reused as a prompt to connect the receiver.
                label1.Text = "1. " + Language.rm.GetString("ConecteReceptor");
                iniciarConfiguracionManager();
            }

        }

        /// <summary>
        /// Shows only the Manager panel and enters the machine at its current step, which is 0 on a
        /// fresh form.
        /// </summary>
        private void iniciarConfiguracionManager()
        {
            panelConfigurarManager.Visible = true;
            panelConfigurarKard.Visible = false;
            panelElegirEquipos.Visible = false;
            configurarEquiposManager();
        }

        /// <summary>
        /// Loads the stored Kard record and its per-slot serials before the first step, because the
        /// later steps read norrivanKard without loading it again.
        /// </summary>
        private void iniciarConfiguracionKard(int tipoProgramacion)
        {
            panelConfigurarKard.Visible = true;
            panelConfigurarManager.Visible = false;
            panelElegirEquipos.Visible = false;
            this.tipoProgramacion = tipoProgramacion;

            norrivanKard = BaseDeDatos.SQLClass.getDispositivoKard(idDispositivo);
            numerosSerie = BaseDeDatos.SQLClass.getNumerosSeriePosicion(idDispositivo);
            configurarEquiposKard();

        }

        /// <summary>
        /// Each case either starts a worker whose completion handler sets the next step, or sets
        /// the step and calls itself again on the UI thread. Retry answers set the step to 0 and
        /// restart detection from scratch.
        /// </summary>
        private void configurarEquiposManager()
        {
            switch (pasoConfiguracionManager)
            {
                // Polls on a worker so the form stays responsive. When a receiver answers,
                // ReceptorManagerEncontrado adds one to the step and calls back in.
                case DETECTAR_RECEPTOR_MANAGER:
                    System.ComponentModel.BackgroundWorker backgroundWorkerbuscarReceptor = new System.ComponentModel.BackgroundWorker();
                    backgroundWorkerbuscarReceptor.DoWork += BuscarReceptorManager;
                    backgroundWorkerbuscarReceptor.RunWorkerCompleted += ReceptorManagerEncontrado;
                    backgroundWorkerbuscarReceptor.RunWorkerAsync();
                    break;
                case CREAR_CONFIGURACION_RECEPTOR_MANAGER:
                    // Ticks the connection box as soon as the detector has reported a receiver,
                    // before its model and configuration are read.
                    checkBox3.Checked = true;
                    List<string> modelo = global::JaltaRia.ReceiverFunctions.ReadModel(global::JaltaRia.SerialPort.serialPort);
                    // Keeps all four model fields for the database record. The label shows only
                    // fields 2 and 3.
                    modeloReceptorConectado = modelo[0] + modelo[1] + modelo[2] + modelo[3];
                    label14.Text = "Modelo: HW" + modelo[2] + "-FW" + modelo[3];
                    List<string> config = global::JaltaRia.ReceiverFunctions.ReadConfiguration(global::JaltaRia.SerialPort.serialPort);
                    // Field 11 of the configuration is the capacity in tens of users, in hex: "19"
                    // gives 25 × 10 = 250 users.
                    int numeroUsuarios = (Convert.ToInt32(config[11], 16) * 10);
                    jaltaRia = BaseDeDatos.SQLClass.getDispositivoManager(idDispositivo);
                    numerosSerie = BaseDeDatos.SQLClass.getNumerosSeriePosicion(idDispositivo);
                    // The receiver must hold at least as many users as the stored record. A
                    // 250-user receiver passes for a 250-user record and fails for 260.
                    if (numeroUsuarios >= jaltaRia.NumeroUsuarios)
                    {
                        label14.Text = label14.Text + " (" + numeroUsuarios.ToString() + Language.rm.GetString("Usuarios") + " )";
                        serial = global::JaltaRia.ReceiverFunctions.ReadSerial(global::JaltaRia.SerialPort.serialPort);

                        panelConfigurarReceptorManager.Visible = true;

                        // Puts the picture back beside the progress block that was just made
                        // visible.
                        pictureBox5.Location = new System.Drawing.Point(26, 40);

                        // A configuration whose first two fields are not both "01" shows an error
                        // and sets no new step, so the flow stops here without the Aceptar button.
                        if (config[0] == "01" && config[1] == "01")
                        {
                            // Field 2 equal to "00" is taken as an unprogrammed receiver, which is
                            // programmed straight away. Any other value needs the serial check
                            // below.
                            if (config[2] == "00")
                            {
                                pasoConfiguracionManager = CONFIGURAR_RECEPTOR_MANAGER;
                                configurarEquiposManager();
                            }
                            else
                            {
                                if (jaltaRia != null)
                                {
                                    // The stored serial is formatted as eight uppercase hex digits
                                    // to match ReadSerial. For example, a stored 6699 gives
                                    // "00001A2B".
                                    if (serial.Equals(string.Format("{0:X8}", jaltaRia.NumeroSerie)))
                                    {
                                        pasoConfiguracionManager = CONFIGURAR_RECEPTOR_MANAGER;
                                        configurarEquiposManager();
                                    }
                                    else
                                    {
                                        // A receiver already programmed for something else is
                                        // refused. Retry restarts from detection, and any other
                                        // answer ends in the failure step.
                                        DialogoPersonalizado2botones d = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorYaProgramado"));
                                        d.ShowDialog();
                                        if (d.DialogResult == DialogResult.Retry)
                                        {
                                            pasoConfiguracionManager = 0;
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
                                    DialogoPersonalizado2botones d = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorYaProgramado"));
                                    d.ShowDialog();
                                    if (d.DialogResult == DialogResult.Retry)
                                    {
                                        pasoConfiguracionManager = 0;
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
                        else
                        {
                            // No step is set on this path or the capacity path below, so the
                            // user's only way out is to close the form.
                            DialogoPersonalizado d = new DialogoPersonalizado(1, Language.rm.GetString("ReceptorErrorProgramacion"));
                            d.ShowDialog();
                        }
                    }
                    else
                    {
                        DialogoPersonalizado d = new DialogoPersonalizado(1, Language.rm.GetString("ReceptorNoCapacidad"));
                        d.ShowDialog();
                    }
                    break;
                // The key, the authentication and the configuration must be written in this order,
                // and each call signals success with "00". Any failure asks whether to retry from
                // detection.
                case CONFIGURAR_RECEPTOR_MANAGER:

                    // The user key is sent as sixteen uppercase hex digits: a key of 255 becomes
                    // "00000000000000FF".
                    if (global::JaltaRia.ReceiverFunctions.WriteUserKey(this.jaltaRia.ClaveUsuario.ToString("X16"), global::JaltaRia.SerialPort.serialPort) == "00")
                    {

                        if (global::JaltaRia.ReceiverFunctions.Autenticar(this.jaltaRia.ClaveUsuario.ToString("X16"), global::JaltaRia.SerialPort.serialPort) == "00")
                        {
                            if (global::JaltaRia.ReceiverFunctions.WriteConfig("09", "00", "01", "00", "02", "04", "08", "01", "1111", "00", global::JaltaRia.SerialPort.serialPort) == "00")
                            {
                                List<string> modeloReceptorManager = global::JaltaRia.ReceiverFunctions.ReadModel(global::JaltaRia.SerialPort.serialPort);
                                pasoConfiguracionManager = CONFIGURAR_POSICIONES_MANAGER;
                                configurarEquiposManager();
                            }
                            else
                            {
                                DialogoPersonalizado2botones d = new DialogoPersonalizado2botones(1, Language.rm.GetString("ErrorProgramandoReceptor"));
                                d.ShowDialog();
                                if (d.DialogResult == DialogResult.Retry)
                                {
                                    pasoConfiguracionManager = 0;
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
                            DialogoPersonalizado2botones d = new DialogoPersonalizado2botones(1, Language.rm.GetString("ErrorProgramandoReceptor"));
                            d.ShowDialog();
                            if (d.DialogResult == DialogResult.Retry)
                            {
                                pasoConfiguracionManager = 0;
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
                        DialogoPersonalizado2botones d = new DialogoPersonalizado2botones(1, Language.rm.GetString("ErrorProgramandoReceptor"));
                        d.ShowDialog();
                        if (d.DialogResult == DialogResult.Retry)
                        {
                            pasoConfiguracionManager = 0;
                            configurarEquiposManager();
                        }
                        else
                        {
                            pasoConfiguracionManager = CONFIGURACION_FALLIDA_MANAGER;
                            configurarEquiposManager();
                        }
                    }
                    break;
                // Starts the slot-filling worker. Its completion handler picks either the save
                // step or the failure step.
                case CONFIGURAR_POSICIONES_MANAGER:

                    RellenarUsuariosManager();

                    break;

                case GUARDAR_BD_MANAGER:
                    // The hex serial is stored as an int: "00001A2B" is saved as 6699.
                    BaseDeDatos.SQLClass.updateDispositvoReemplazar(idDispositivo, modeloReceptorConectado, Convert.ToInt32(serial, 16));
                    pasoConfiguracionManager = CONFIGURACION_CON_EXITO_MANAGER;
                    configurarEquiposManager();
                    break;
                // Success shows a dialog and then reveals the Aceptar button, which is the only
                // control that closes the form with OK.
                case CONFIGURACION_CON_EXITO_MANAGER:
                    DialogoPersonalizado dialogoExito = new DialogoPersonalizado(0, Language.rm.GetString("ReceptorConfiguradoCorrectamente"));
                    dialogoExito.ShowDialog();
                    buttonConfiguracion.Visible = true;

                    break;
                // Failure only informs the user. No step or button follows, so the form must be
                // closed by hand.
                case CONFIGURACION_FALLIDA_MANAGER:
                    DialogoPersonalizado dialogoFallo = new DialogoPersonalizado(1, Language.rm.GetString("ReceptorNoConfigurado"));
                    dialogoFallo.ShowDialog();
                    break;
            }

        }


        #region Kard


        /// <summary>
        /// The worker reports progress for the Manager progress bar and completes into
        /// TrabajoCompletadoManager. DoWork runs off the UI thread, while the progress and
        /// completion events arrive on it.
        /// </summary>
        public void RellenarUsuariosManager()
        {
            System.ComponentModel.BackgroundWorker backgroundWorkerCrearUsuarios = new System.ComponentModel.BackgroundWorker();
            backgroundWorkerCrearUsuarios.WorkerReportsProgress = true;
            backgroundWorkerCrearUsuarios.WorkerSupportsCancellation = true;
            backgroundWorkerCrearUsuarios.DoWork += RellenarUsuariosBackgroundManager;
            backgroundWorkerCrearUsuarios.ProgressChanged += NotificarProgresoManager;
            backgroundWorkerCrearUsuarios.RunWorkerCompleted += TrabajoCompletadoManager;
            backgroundWorkerCrearUsuarios.RunWorkerAsync();
        }

        /// <summary>
        /// Writes every user slot of the Manager receiver in order, each with its serial from
        /// numerosSerie. The result is false only when the user declines a retry.
        /// </summary>
        private void RellenarUsuariosBackgroundManager(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // The port stays open for the whole loop and is closed once after it, including after
            // a break.
            global::JaltaRia.SerialPortComm.OpenSerialPort(global::JaltaRia.SerialPort.serialPort);
            int contador = 0;
            e.Result = true;

            // Slot numbers run from 0 to NumeroUsuarios − 1. Decrementing i repeats the same slot
            // on the next pass.
            for (int i = 0; i < jaltaRia.NumeroUsuarios; i++)
            {
                string resultado = "";
                try
                {
                    resultado = global::JaltaRia.ReceiverFunctions.WritePosition(i, numerosSerie[i], 0, 0, "02", "00", "00", "00", global::JaltaRia.SerialPort.serialPort);

                }
                catch
                {
                    // An exception from the write, including an index past the end of
                    // numerosSerie, counts as a failed write.
                    resultado = "NO";
                }
                if (resultado == "00")
                {
                    // A good write clears the failure count, so the limit applies to consecutive
                    // failures on one slot. Progress reports the count of slots done.
                    contador = 0;
                    (sender as System.ComponentModel.BackgroundWorker).ReportProgress(i + 1);
                }
                else
                {
                    // The count goes 0, 1, 2, 3, 4 through four silent retries, so the fifth
                    // failure in a row on one slot brings up the dialog.
                    if (contador < 4)
                    {
                        i--;
                        contador++;
                    }
                    else
                    {
                        // ShowDialog blocks the worker thread until the user answers, so no slot
                        // is written meanwhile.
                        DialogoPersonalizado2botones d = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorVariosErrores"));
                        d.ShowDialog();
                        if (d.DialogResult == DialogResult.Retry)
                        {
                            // The loop's port is closed so that the probe can configure it.
                            global::JaltaRia.SerialPortComm.CloseSerialPort(global::JaltaRia.SerialPort.serialPort);
                            // The probe configures, opens, reads and closes serialPort itself.
                            // After it, authentication runs, and only a successful one reopens the
                            // port for the remaining writes.
                            if (ComprobarReceptorManagerConectadoTimer())
                            {
                                if (global::JaltaRia.ReceiverFunctions.Autenticar(jaltaRia.ClaveUsuario.ToString("X16"), global::JaltaRia.SerialPort.serialPort) == "00")
                                {
                                    global::JaltaRia.SerialPortComm.OpenSerialPort(global::JaltaRia.SerialPort.serialPort);
                                    i--;
                                    contador = 0;
                                }
                                else
                                {
                                    // Failed authentication retries the slot without clearing the
                                    // count, so the next write failure shows the dialog again at
                                    // once.
                                    i--;
                                }
                            }
                            else
                            {
                                // No receiver: the slot is tried again, and asked for.
                                i--;
                            }
                        }
                        else
                        {
                            // Declining sets the result the completion handler reads, and leaves
                            // the loop so the port is still closed below.
                            e.Result = false;
                            break;
                        }
                    }
                }


            }
            global::JaltaRia.SerialPortComm.CloseSerialPort(global::JaltaRia.SerialPort.serialPort);
            // The one-second pause runs before DoWork returns, so it delays the completion handler
            // and the next step.
            Thread.Sleep(1000);

        }

        /// <summary>
        /// Updates the Manager label and bar on every tenth slot. With 250 users, a report of 130
        /// shows 52% and sets the bar to 0.52.
        /// </summary>
        public void NotificarProgresoManager(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {

            // Reports that are not multiples of ten are dropped. With 255 users, the last shown
            // value is 250/255, which is 98%.
            if (e.ProgressPercentage % 10 == 0)
            {
                double tantoPorUno = ((double)e.ProgressPercentage / jaltaRia.NumeroUsuarios);
                int tantoPorCiento = (int)(tantoPorUno * 100);
                label13.Text = tantoPorCiento.ToString() + "%";
                progressBarCustom3.actualizarProgreso(tantoPorUno);
            }
        }

        /// <summary>
        /// Runs on the UI thread. True goes on to save the record; false, or a worker that threw,
        /// ends in the failure step.
        /// </summary>
        public void TrabajoCompletadoManager(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {

            // Reading e.Result when the worker threw would throw again, so the error check must
            // come first.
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



        /// <summary>
        /// Retries every two seconds with no limit or cancellation, so the worker ends only when a
        /// receiver answers.
        /// </summary>
        private void BuscarReceptorManager(object sender, DoWorkEventArgs e)
        {
            while (!ComprobarReceptorManagerConectadoTimer())
            {
                Thread.Sleep(2000);
            }

        }

        /// <summary>
        /// Moves from DETECTAR_RECEPTOR_MANAGER to CREAR_CONFIGURACION_RECEPTOR_MANAGER by adding
        /// one.
        /// </summary>
        private void ReceptorManagerEncontrado(object sender, RunWorkerCompletedEventArgs e)
        {
            pasoConfiguracionManager++;
            configurarEquiposManager();
        }

        /// <summary>
        /// Same scheme as the Manager machine, but on serialPortRFID. Reader steps 4 and 5 follow
        /// the receiver steps when mode 3 is chosen.
        /// </summary>
        private void configurarEquiposKard()
        {
            // Reader-only mode skips all receiver steps and hides the receiver progress block. Any
            // later reset to 0 in that mode is sent here again too.
            if(tipoProgramacion == 2 && pasoConfiguracionKard == DETECTAR_RECEPTOR)
            {
                pasoConfiguracionKard = DETECTAR_LECTOR;
                panelReceptorKard.Visible = false;
            }
            switch (pasoConfiguracionKard)
            {
                case DETECTAR_RECEPTOR:



                    // The completion handler adds one to the step, so detection leads to
                    // CREAR_CONFIGURACION_RECEPTOR.
                    System.ComponentModel.BackgroundWorker backgroundWorkerbuscarReceptorKard = new System.ComponentModel.BackgroundWorker();
                    backgroundWorkerbuscarReceptorKard.DoWork += BuscarReceptorKard;
                    backgroundWorkerbuscarReceptorKard.RunWorkerCompleted += ReceptorKardEncontrado;
                    backgroundWorkerbuscarReceptorKard.RunWorkerAsync();
                    break;
                case CREAR_CONFIGURACION_RECEPTOR:
                    // Ticks the receiver box before the model and configuration reads.
                    checkBox1.Checked = true;
                    List<string> modelo = global::JaltaRia.ReceiverFunctions.ReadModel(global::JaltaRia.SerialPort.serialPortRFID);
                    modeloReceptorConectado = modelo[0] + modelo[1] + modelo[2] + modelo[3];
                    label17.Text = "Modelo: HW" + modelo[2] + "-FW" + modelo[3];
                    List<string> config = global::JaltaRia.ReceiverFunctions.ReadConfiguration(global::JaltaRia.SerialPort.serialPortRFID);
                    // Capacity is kept in tens here and multiplied when compared: "19" gives 25,
                    // which is checked as 250 users.
                    int numeroUsuarios = (Convert.ToInt32(config[11], 16));



                    if (numeroUsuarios * 10 >= Convert.ToInt32(this.norrivanKard.NumeroUsuarios))
                    {
                        label17.Text = label17.Text + " (" + (numeroUsuarios * 10).ToString() + Language.rm.GetString("Usuarios") + " )";
                        serial = global::JaltaRia.ReceiverFunctions.ReadSerial(global::JaltaRia.SerialPort.serialPortRFID);

                        panelReceptorKard.Visible = true;

                        // Moves the picture back beside the progress block that was just shown.
                        pictureBox4.Location = new System.Drawing.Point(15, 26);

                        // Same acceptance rules as the Manager step: both fields "01", then either
                        // an unprogrammed receiver or one whose serial equals the stored one.
                        if (config[0] == "01" && config[1] == "01")
                        {
                            if (config[2] == "00")
                            {
                                pasoConfiguracionKard = CONFIGURAR_RECEPTOR;
                                configurarEquiposKard();
                            }
                            else
                            {
                                // A stored record and a matching eight-digit hex serial allow
                                // reprogramming a receiver that is already set up.
                                if (norrivanKard != null)
                                {
                                    if (serial.Equals(string.Format("{0:X8}", norrivanKard.NumeroSerie)))
                                    {
                                        pasoConfiguracionKard = CONFIGURAR_RECEPTOR;
                                        configurarEquiposKard();
                                    }
                                    else
                                    {
                                        DialogoPersonalizado2botones d = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorYaProgramado"));
                                        d.ShowDialog();
                                        if (d.DialogResult == DialogResult.Retry)
                                        {
                                            pasoConfiguracionKard = 0;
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
                                    DialogoPersonalizado2botones d = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorYaProgramado"));
                                    d.ShowDialog();
                                    if (d.DialogResult == DialogResult.Retry)
                                    {
                                        pasoConfiguracionKard = 0;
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
                        else
                        {
                            // No new step is set on this path or on the capacity failure, so the
                            // machine stops and no Aceptar button appears.
                            DialogoPersonalizado d = new DialogoPersonalizado(1, Language.rm.GetString("ReceptorErrorProgramacion"));
                            d.ShowDialog();
                        }
                    }
                    else
                    {
                        DialogoPersonalizado d = new DialogoPersonalizado(1, Language.rm.GetString("ReceptorNoCapacidad"));
                        d.ShowDialog();
                    }
                    break;
                // Writes the key, authenticates with it and writes the configuration, each of
                // which must return "00". Every failure offers a restart from detection.
                case CONFIGURAR_RECEPTOR:

                    if (global::JaltaRia.ReceiverFunctions.WriteUserKey(this.norrivanKard.ClaveUsuario.ToString("X16"), global::JaltaRia.SerialPort.serialPortRFID) == "00")
                    {

                        if (global::JaltaRia.ReceiverFunctions.Autenticar(this.norrivanKard.ClaveUsuario.ToString("X16"), global::JaltaRia.SerialPort.serialPortRFID) == "00")
                        {
                            // Only the seventh and eighth configuration arguments differ from the
                            // Manager call.
                            if (global::JaltaRia.ReceiverFunctions.WriteConfig("09", "00", "01", "00", "02", "04", "06", "08", "1111", "00", global::JaltaRia.SerialPort.serialPortRFID) == "00")
                            {
                                List<string> modeloReceptorManager = global::JaltaRia.ReceiverFunctions.ReadModel(global::JaltaRia.SerialPort.serialPortRFID);
                                pasoConfiguracionKard = CONFIGURAR_POSICIONES;
                                configurarEquiposKard();
                            }
                            else
                            {
                                DialogoPersonalizado2botones d = new DialogoPersonalizado2botones(1, Language.rm.GetString("ErrorProgramandoReceptor"));
                                d.ShowDialog();
                                if (d.DialogResult == DialogResult.Retry)
                                {
                                    pasoConfiguracionKard = 0;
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
                            DialogoPersonalizado2botones d = new DialogoPersonalizado2botones(1, Language.rm.GetString("ErrorProgramandoReceptor"));
                            d.ShowDialog();
                            if (d.DialogResult == DialogResult.Retry)
                            {
                                pasoConfiguracionKard = 0;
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
                        DialogoPersonalizado2botones d = new DialogoPersonalizado2botones(1, Language.rm.GetString("ErrorProgramandoReceptor"));
                        d.ShowDialog();
                        if (d.DialogResult == DialogResult.Retry)
                        {
                            pasoConfiguracionKard = 0;
                            configurarEquiposKard();
                        }
                        else
                        {
                            pasoConfiguracionKard = CONFIGURACION_FALLIDA;
                            configurarEquiposKard();
                        }
                    }
                    break;
                case CONFIGURAR_POSICIONES:

                    // Slot filling completes into TrabajoCompletado, which chooses between the
                    // reader steps, saving and failure.
                    RellenarUsuarios();

                    break;
                case DETECTAR_LECTOR:
                    // Shows the reader section and polls for the reader on a worker.
                    // LectorKardEncontrado then adds one to reach CONFIGURAR_LECTOR.
                    panelConfiguracion2.Visible = true;
                    System.ComponentModel.BackgroundWorker backgroundWorkerbuscarLector = new System.ComponentModel.BackgroundWorker();
                    backgroundWorkerbuscarLector.DoWork += BuscarLectorKard;
                    backgroundWorkerbuscarLector.RunWorkerCompleted += LectorKardEncontrado;
                    backgroundWorkerbuscarLector.RunWorkerAsync();

                    break;
                // Shows the reader progress block, reads the reader's model into its label, and
                // starts the worker that writes the reader key.
                case CONFIGURAR_LECTOR:
                    panelLectorKard.Visible = true;
                    checkBox2.Checked = true;
                    pictureBox3.Location = new System.Drawing.Point(23, 34);
                    // The reader's model comes from ReadModelReader, not ReadModel, and only
                    // fields 2 and 3 are shown.
                    List<string> modeloLector = global::JaltaRia.ReceiverFunctions.ReadModelReader(global::JaltaRia.SerialPort.serialPortRFID);
                    label19.Text = "Modelo: HW" + modeloLector[2] + "-FW" + modeloLector[3];
                    ConfigurarLector();
                    
                    break;

                case GUARDAR_BD:
                    // When only the reader is programmed, no receiver step runs first, so
                    // modeloReceptorConectado and serial are never set, and the stored receiver
                    // is left as it is.
                    if (serial != null)
                        BaseDeDatos.SQLClass.updateDispositvoReemplazar(idDispositivo, modeloReceptorConectado, Convert.ToInt32(serial, 16));
                    pasoConfiguracionKard = CONFIGURACION_CON_EXITO;
                    configurarEquiposKard();
                    break;
                // Reveals buttonRectangle2, which closes the form with OK, after the success
                // dialog is dismissed.
                case CONFIGURACION_CON_EXITO:
                    DialogoPersonalizado dialogoExito = new DialogoPersonalizado(0, Language.rm.GetString("ReceptorConfiguradoCorrectamente"));
                    dialogoExito.ShowDialog();
                    buttonRectangle2.Visible = true;

                    break;
                // No step follows failure, and buttonRectangle2 stays hidden.
                case CONFIGURACION_FALLIDA:
                    DialogoPersonalizado dialogoFallo = new DialogoPersonalizado(1, Language.rm.GetString("ReceptorNoConfigurado"));
                    dialogoFallo.ShowDialog();
                    break;
            }
        }

        #region Kard



        /// <summary>
        /// Builds a new Kard record with random installation and reader keys and a sorted list of
        /// random six-digit hex serials, one per user. The list is stored in numerosSerie as a side
        /// effect.
        /// </summary>
        private NorrivanKard crearInstalacionNorrivanKard(int numeroUsuarios, int numeroSerie, string modelo)
        {

            // Each half is drawn from 0 to 16777214, so it fits in 24 bits.
            int clave1 = siguienteAleatorioSeguro(16777215);
            int clave2 = siguienteAleatorioSeguro(16777215);
            // Joins the halves into a 48-bit key: clave1 = 1 and clave2 = 2 give (1 << 24) + 2 =
            // 16777218.
            long claveInstalacion = clave1;
            claveInstalacion <<= 24;
            claveInstalacion += clave2;

            // Two values below 1048575 fit in five hex digits each, and one below 16777215 fits in
            // six. Together they make sixteen digits.
            int cabeceraClaveLector = siguienteAleatorioSeguro(1048575);
            int finalClaveLector = siguienteAleatorioSeguro(1048575);
            int finalClaveLector2 = siguienteAleatorioSeguro(16777215);

            // The parts are joined as text and parsed from base 16. For example, "00001" + "00002"
            // + "000003" gives 0x0000100002000003.
            long claveLector = Convert.ToInt64((cabeceraClaveLector.ToString("X5") + finalClaveLector.ToString("X5") + finalClaveLector2.ToString("X6")), 16);

            this.numerosSerie = new List<string>();

            Random random = new Random();

            for (int i = 0; i < numeroUsuarios; i++)
            {
                // Each serial is a random value from 0 to 0xFFFFFF written as exactly six
                // uppercase hex digits. Draws can repeat.
                string numeroSerie2 = string.Format("{0:X6}", random.Next(0x1000000));
                this.numerosSerie.Add(numeroSerie2);
            }
            // The list is sorted, so slot numbers follow the serials' string order, not the order
            // in which they were drawn.
            this.numerosSerie.Sort();
            return new NorrivanKard(0, Language.rm.GetString("Dispositivo") + " Norrivan Kard", numeroSerie, numeroUsuarios, 0, "Sin acceso", claveLector, claveInstalacion, 1, modelo);
        }

        /// <summary>
        /// Draws four bytes from the cryptographic generator and reduces them modulo maximo, giving
        /// 0 to maximo − 1. For 1048575, the largest result is 1048574, or "FFFFE".
        /// </summary>
        private static int siguienteAleatorioSeguro(int maximo)
        {
            byte[] bytes = new byte[4];
            using (var generador = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                generador.GetBytes(bytes);
            }
            return (int)(BitConverter.ToUInt32(bytes, 0) % (uint)maximo);
        }

        /// <summary>
        /// Builds a Manager record with a fixed installation key of 1 and a relay array of four
        /// values. Like the Kard builder, it replaces numerosSerie with sorted random six-digit hex
        /// serials, one per user.
        /// </summary>
        private JaltaRia crearInstalacionJaltaRia(int numeroUsuarios, int numeroSerie, string modelo)
        {
            long claveInstalacion = 1;


            numerosSerie = new List<string>();

            Random random = new Random();

            for (int i = 0; i < numeroUsuarios; i++)
            {
                string numeroSerie2 = string.Format("{0:X6}", random.Next(0x1000000));
                this.numerosSerie.Add(numeroSerie2);
            }
            this.numerosSerie.Sort();

            int[] relay;

            relay = new int[4] { 2, 4, 8, 1 };

            return new JaltaRia(0, Language.rm.GetString("Dispositivo") + " Norrivan Manager", numeroSerie, numeroUsuarios, 1, "Sin acceso", claveInstalacion, relay, 1, modelo);
        }

        /// <summary>
        /// Polls for a Kard receiver every two seconds until one answers, with no limit or
        /// cancellation.
        /// </summary>
        private void BuscarReceptorKard(object sender, DoWorkEventArgs e)
        {
            while (!ComprobarReceptorConectadoTimer())
            {
                Thread.Sleep(2000);
            }

        }

        /// <summary>
        /// Moves from DETECTAR_RECEPTOR to CREAR_CONFIGURACION_RECEPTOR by adding one.
        /// </summary>
        private void ReceptorKardEncontrado(object sender, RunWorkerCompletedEventArgs e)
        {
            pasoConfiguracionKard++;
            configurarEquiposKard();
        }

        /// <summary>
        /// Polls for the reader every two seconds until one answers, with no limit or cancellation.
        /// </summary>
        private void BuscarLectorKard(object sender, DoWorkEventArgs e)
        {
            while (!ComprobarLectorConectadoTimer())
            {
                Thread.Sleep(2000);
            }
        }

        /// <summary>
        /// Moves from DETECTAR_LECTOR to CONFIGURAR_LECTOR by adding one.
        /// </summary>
        private void LectorKardEncontrado(object sender, RunWorkerCompletedEventArgs e)
        {
            pasoConfiguracionKard++;
            configurarEquiposKard();
        }
        #region Comprobaciones
        /// <summary>
        /// Reports whether a Kard receiver answers on the RFID port. A found port is configured,
        /// opened, queried and closed again, so the port is left configured but closed.
        /// </summary>
        public bool ComprobarReceptorConectadoTimer()
        {
            try
            {

                // With no matching port, the method falls through to the final false and the
                // caller's loop waits two seconds.
                if (global::JaltaRia.SerialPort.DetectarExistePuertoRFIDNorrivan() >= 1)
                {
                    string puerto = global::JaltaRia.SerialPort.DetectarPortoRFIDNorrivan();
                    global::JaltaRia.SerialPortComm.ConfigurePort(global::JaltaRia.SerialPort.serialPortRFID, puerto);
                    global::JaltaRia.SerialPortComm.OpenSerialPort(global::JaltaRia.SerialPort.serialPortRFID);
                    List<string> resultado = global::JaltaRia.ReceiverFunctions.ReadModel(global::JaltaRia.SerialPort.serialPortRFID);
                    global::JaltaRia.SerialPortComm.CloseSerialPort(global::JaltaRia.SerialPort.serialPortRFID);

                    // Each expected constant is formatted as two uppercase hex digits to match the
                    // text fields of the reply. Both the product field and the model field must
                    // match.
                    if (resultado[0] == Constantes.NORRIVAN_RX_RFID_PRODUCT_ID.ToString("X2"))
                    {
                        if (resultado[1] == Constantes.NORRIVAN_RX_RFID_MODEL_1_RELE.ToString("X2"))
                        {

                            return true;
                        }
                    }
                    return false;
                }
            }
            catch
            {
                // Any exception, such as a port that will not open or a short reply, is treated as
                // "not connected" rather than ending the polling worker.
                return false;
            }

            return false;
        }

        /// <summary>
        /// Same probe as the receiver one on the same RFID port. It uses ReadModelReader and the
        /// reader's product and model constants.
        /// </summary>
        public bool ComprobarLectorConectadoTimer()
        {
            try
            {

                if (global::JaltaRia.SerialPort.DetectarExistePuertoRFIDNorrivan() >= 1)
                {
                    string puerto = global::JaltaRia.SerialPort.DetectarPortoRFIDNorrivan();
                    global::JaltaRia.SerialPortComm.ConfigurePort(global::JaltaRia.SerialPort.serialPortRFID, puerto);
                    global::JaltaRia.SerialPortComm.OpenSerialPort(global::JaltaRia.SerialPort.serialPortRFID);
                    List<string> resultado = global::JaltaRia.ReceiverFunctions.ReadModelReader(global::JaltaRia.SerialPort.serialPortRFID);
                    global::JaltaRia.SerialPortComm.CloseSerialPort(global::JaltaRia.SerialPort.serialPortRFID);

                    if (resultado[0] == Constantes.NORRIVAN_RFID_READER_PRODUCT_ID.ToString("X2"))
                    {
                        if (resultado[1] == Constantes.NORRIVAN_RFID_READER_MODEL_0.ToString("X2"))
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

            return false;
        }

        /// <summary>
        /// Probes the Manager receiver on serialPort. It counts candidate ports with one helper and
        /// takes the port name from a different one.
        /// </summary>
        public bool ComprobarReceptorManagerConectadoTimer()
        {
            try
            {

                if (global::JaltaRia.SerialPort.DetectarExistePortoReceptorManagerNorrivan() >= 1)
                {
                    string puerto = global::JaltaRia.SerialPort.DetectarPortoReceptorNorrivan();
                    global::JaltaRia.SerialPortComm.ConfigurePort(global::JaltaRia.SerialPort.serialPort, puerto);
                    global::JaltaRia.SerialPortComm.OpenSerialPort(global::JaltaRia.SerialPort.serialPort);
                    List<string> resultado = global::JaltaRia.ReceiverFunctions.ReadModel(global::JaltaRia.SerialPort.serialPort);
                    global::JaltaRia.SerialPortComm.CloseSerialPort(global::JaltaRia.SerialPort.serialPort);


                    // Any non-empty model reply counts as a Manager receiver. No product or model
                    // field is checked here.
                    if (resultado.Count != 0)
                    {

                        return true;
                    }

                    return false;
                }
            }
            catch
            {
                return false;
            }

            return false;
        }
        #endregion

        /// <summary>
        /// The worker reports to the reader progress bar and completes into
        /// TrabajoCompletadoLector.
        /// </summary>
        public void ConfigurarLector()
        {
            System.ComponentModel.BackgroundWorker backgroundWorkerCrear10Usuarios = new System.ComponentModel.BackgroundWorker();
            backgroundWorkerCrear10Usuarios.WorkerReportsProgress = true;
            backgroundWorkerCrear10Usuarios.WorkerSupportsCancellation = true;
            backgroundWorkerCrear10Usuarios.DoWork += ConfigurarLectorBackground;
            backgroundWorkerCrear10Usuarios.ProgressChanged += NotificarProgresoLector;
            backgroundWorkerCrear10Usuarios.RunWorkerCompleted += TrabajoCompletadoLector;
            backgroundWorkerCrear10Usuarios.RunWorkerAsync();
        }

        /// <summary>
        /// The key write finishes before any progress is reported. The loop that follows only
        /// animates the bar.
        /// </summary>
        private void ConfigurarLectorBackground(object sender, DoWorkEventArgs e)
        {

            // The key is sent as twelve hex digits after reordenarDato, and whether the reader took
            // it is the result.
            e.Result = global::JaltaRia.ReceiverFunctions.writeKeyLector(global::JaltaRia.ReceiverFunctions.reordenarDato(this.norrivanKard.ClaveLector.ToString("X12")), global::JaltaRia.SerialPort.serialPortRFID) == "00";
            // Reports 0 to 99 every 20 ms, about two seconds in all, so the label ends at 99%.
            for (int i = 0; i < 100; i++)
            {
                (sender as BackgroundWorker).ReportProgress(i);
                System.Threading.Thread.Sleep(20);
            }
            // The extra second delays the completion handler after the animation ends.
            Thread.Sleep(1000);

        }

        public void NotificarProgresoLector(object sender, ProgressChangedEventArgs e)
        {
            label8.Text = e.ProgressPercentage.ToString() + "%";
            // Progress is a plain percentage here: a report of 40 sets the bar to 0.40.
            double tantoPorUno = ((double)e.ProgressPercentage / 100.0);
            progressBarCustom2.actualizarProgreso(tantoPorUno);
        }

        /// <summary>
        /// Runs on the UI thread and goes to GUARDAR_BD once the reader took its key, else to the
        /// failure step.
        /// </summary>
        public void TrabajoCompletadoLector(object sender, RunWorkerCompletedEventArgs e)
        {
            // Checking Error first avoids reading Result from a worker that threw, which would
            // throw again.
            this.pasoConfiguracionKard = e.Error == null && (bool)e.Result ? GUARDAR_BD : CONFIGURACION_FALLIDA;
            configurarEquiposKard();
        }
        /// <summary>
        /// The worker reports to the receiver progress bar and completes into TrabajoCompletado.
        /// </summary>
        public void RellenarUsuarios()
        {
            System.ComponentModel.BackgroundWorker backgroundWorkerCrearUsuarios = new System.ComponentModel.BackgroundWorker();
            backgroundWorkerCrearUsuarios.WorkerReportsProgress = true;
            backgroundWorkerCrearUsuarios.WorkerSupportsCancellation = true;
            backgroundWorkerCrearUsuarios.DoWork += RellenarUsuariosBackground;
            backgroundWorkerCrearUsuarios.ProgressChanged += NotificarProgreso;
            backgroundWorkerCrearUsuarios.RunWorkerCompleted += TrabajoCompletado;
            backgroundWorkerCrearUsuarios.RunWorkerAsync();
        }

        /// <summary>
        /// Twin of the Manager slot loop on serialPortRFID, using the Kard user count and user key.
        /// </summary>
        private void RellenarUsuariosBackground(object sender, DoWorkEventArgs e)
        {
            global::JaltaRia.SerialPortComm.OpenSerialPort(global::JaltaRia.SerialPort.serialPortRFID);
            int contador = 0;
            e.Result = true;

            // A decremented i repeats the current slot, and a good write moves on and clears the
            // failure count.
            for (int i = 0; i < norrivanKard.NumeroUsuarios; i++)
            {
                string resultado = "";
                try
                {
                    resultado = global::JaltaRia.ReceiverFunctions.WritePosition(i, numerosSerie[i], 0, 0, "02", "00", "00", "00", global::JaltaRia.SerialPort.serialPortRFID);

                }
                catch
                {
                    resultado = "NO";
                }
                if (resultado == "00")
                {
                    contador = 0;
                    (sender as BackgroundWorker).ReportProgress(i + 1);
                }
                else
                {
                    // Four silent retries, then the fifth consecutive failure on one slot asks the
                    // user.
                    if (contador < 4)
                    {
                        i--;
                        contador++;
                    }
                    else
                    {
                        DialogoPersonalizado2botones d = new DialogoPersonalizado2botones(1, Language.rm.GetString("ReceptorVariosErrores"));
                        d.ShowDialog();
                        if (d.DialogResult == DialogResult.Retry)
                        {
                            // The loop's port is closed so that the probe can configure it.
                            global::JaltaRia.SerialPortComm.CloseSerialPort(global::JaltaRia.SerialPort.serialPortRFID);
                            // The probe leaves the RFID port closed. Authentication runs next, and
                            // only success reopens the port and clears the count.
                            if (ComprobarReceptorConectadoTimer())
                            {
                                if (global::JaltaRia.ReceiverFunctions.Autenticar(norrivanKard.ClaveUsuario.ToString("X16"), global::JaltaRia.SerialPort.serialPortRFID) == "00")
                                {
                                    global::JaltaRia.SerialPortComm.OpenSerialPort(global::JaltaRia.SerialPort.serialPortRFID);
                                    i--;
                                    contador = 0;
                                }
                                else
                                {
                                    // Failed authentication keeps the count at its limit, so the
                                    // next write failure shows the dialog again immediately.
                                    i--;
                                }
                            }
                            else
                            {
                                // No receiver found: the same slot is written again, fails, and
                                // brings back the dialog.
                                i--;
                            }
                        }
                        else
                        {
                            // Declining stops the loop with a false result, which
                            // TrabajoCompletado turns into the failure step.
                            e.Result = false;
                            break;
                        }
                    }
                }


            }
            global::JaltaRia.SerialPortComm.CloseSerialPort(global::JaltaRia.SerialPort.serialPortRFID);
            Thread.Sleep(1000);

        }

        /// <summary>
        /// Updates every tenth slot. With 250 users, a report of 250 gives 1.0 and 100%.
        /// </summary>
        public void NotificarProgreso(object sender, ProgressChangedEventArgs e)
        {

            if (e.ProgressPercentage % 10 == 0)
            {
                // Divides by the stored Kard user count, the same count that bounds the slot loop.
                double tantoPorUno = ((double)e.ProgressPercentage / norrivanKard.NumeroUsuarios);
                int tantoPorCiento = (int)(tantoPorUno * 100);
                label18.Text = tantoPorCiento.ToString() + "%";
                progressBarCustom1.actualizarProgreso(tantoPorUno);
            }
        }

        /// <summary>
        /// After the receiver slots, mode 3 goes on to detect and key the reader. Other modes save
        /// at once. A declined retry, or a worker that threw, ends in the failure step.
        /// </summary>
        public void TrabajoCompletado(object sender, RunWorkerCompletedEventArgs e)
        {

            if(e.Error == null && (bool)e.Result)
            {
                if(tipoProgramacion == 3)
                {
                    pasoConfiguracionKard = DETECTAR_LECTOR;
                    configurarEquiposKard();
                }
                else
                {
                    pasoConfiguracionKard = GUARDAR_BD;
                    configurarEquiposKard();
                }
            }
            else
            {
                pasoConfiguracionKard = CONFIGURACION_FALLIDA;
                configurarEquiposKard();
            }

        }
        #endregion
        #endregion

        /// <summary>
        /// Shown only after a Kard success. When the form is shown with ShowDialog, setting
        /// DialogResult closes it and returns OK to the caller.
        /// </summary>
        private void buttonRectangle2_Click(object sender, EventArgs e)
        {

            this.DialogResult = DialogResult.OK;
            

        }

        /// <summary>
        /// Shown only after a Manager success. It returns OK the same way.
        /// </summary>
        private void buttonConfiguracion_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// The designer wires both device check boxes to this handler, so Siguiente is hidden
        /// whenever neither box is ticked.
        /// </summary>
        private void checkBoxLector_CheckedChanged(object sender, EventArgs e)
        {
            if(checkBoxLector.Checked || checkBoxReceptor.Checked)
            {
                buttonRectangle1.Visible = true;
            }
            else
            {
                buttonRectangle1.Visible = false;
            }
        }
    }
}
