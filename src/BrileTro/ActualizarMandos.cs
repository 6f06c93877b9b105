/*
 * Walks the user through updating a remote's firmware over the manager's serial port, starting
 * from the constructor. A background worker first polls once a second until the manager answers. A
 * second worker then polls until a remote type is reported, and MandoEncontrado fills the model,
 * bootloader and firmware labels and picks the first .hex file in the matching FIRMWARES
 * subfolder. Pressing the update button builds the command list and starts one of three designer
 * workers, which stream it to the remote and confirm the result. The workers share the fields
 * below with their ProgressChanged handlers, and each RunWorkerCompleted handler sets
 * DialogResult.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using BaseDeDatos;
using MULTI_UPDATE;
using JaltaRia;

namespace BrileTro
{
    public partial class ActualizarMandos : Form
    {

        /// <summary>
        /// Remote type reported by ComprobarMULTI: "MULTI", "SIMPLY" or "NO MANAGER". It stays null
        /// until a remote is found, and MandoEncontrado and buttonRectangle4_Click both branch on
        /// it.
        /// </summary>
        string mandoConectado;
        /// <summary>
        /// Model code, bootloader version and firmware version read from a MULTI remote. firmwMulti
        /// is -1 when the version could not be read.
        /// </summary>
        int tipoMulti,bootMulti,firmwMulti;
        /// <summary>
        /// Full path of the .hex file chosen in MandoEncontrado and later passed to
        /// getFirmwareCommandsFromFile.
        /// </summary>
        string rutaArquivo;
        /// <summary>
        /// Created by each DoWork and started just before the first command is sent. The
        /// ProgressChanged handlers read it to estimate the time left.
        /// </summary>
        Stopwatch tempo;
        /// <summary>
        /// Elapsed milliseconds at the last time estimate, so the estimate is recomputed at most
        /// about once a second.
        /// </summary>
        long tempoAnt;
        /// <summary>
        /// Last estimate of seconds left. It is reset to 0 at the start of each run and shown as
        /// mm:ss.
        /// </summary>
        long segundosRestantes;
        /// <summary>
        /// Commands built from rutaArquivo by buttonRectangle4_Click and read by the running
        /// DoWork. A null entry ends the send loop early.
        /// </summary>
        List<string> comandosFirmware;
        /// <summary>
        /// Bootloader version taken from index 5 of the configuration read from a SIMPLY remote.
        /// </summary>
        int bootSimply;

        public ActualizarMandos()
        {
            InitializeComponent();
            // Starts polling for the manager right away, so the search is already running while
            // the form loads.
            EsperarManager();
        }

        private void ActualizarMandos_Load(object sender, EventArgs e)
        {
            // The two data panels share one position, so only their Visible flags decide which one
            // shows. The wait panel is the only one visible at first.
            panelEsperar.Location = new Point(12, 12);
            panelDatosActualizacion.Location = new Point(165, 18);
            panelDatosMando.Location = new Point(165,18);
            panelDatosActualizacion.Visible = false;
            pictureBoxMando.Visible = false;
            panelDatosMando.Visible = false;
            // Captions come from the shared Language resource manager, so they follow whatever
            // culture it was loaded with.
            label12.Text = Language.rm.GetString("Modelo");
            label11.Text = Language.rm.GetString("Bootloader");
            label10.Text = Language.rm.GetString("FirmwareInstalado");
            label9.Text = Language.rm.GetString("FirmwareDisponible");
            label4.Text = Language.rm.GetString("ActualizandoA");
            buttonRectangle4.Text = Language.rm.GetString("Actualizar");
            buttonRectangle3.Text = Language.rm.GetString("Salir");
        }



        /// <summary>
        /// Shows the waiting text and starts a local worker, separate from the designer's
        /// backgroundWorker1 field. BuscarManager loops in the background, and ManagerEncontrado
        /// runs when it ends.
        /// </summary>
        public void EsperarManager()
        {
            labelEsperando.Text = Language.rm.GetString("EsperandoManager");
            BackgroundWorker backgroundWorker1 = new BackgroundWorker();
            backgroundWorker1.DoWork += new DoWorkEventHandler(BuscarManager);
            backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ManagerEncontrado);
            // This call returns at once, so the constructor does not block while the port is
            // searched.
            backgroundWorker1.RunWorkerAsync();
        }

        /// <summary>
        /// Has no timeout: it checks once a second until ComprobarManagerConectadoTimer returns
        /// true.
        /// </summary>
        private void BuscarManager(object sender, DoWorkEventArgs e)
        {

            while (!ComprobarManagerConectadoTimer()) Thread.Sleep(1000);
        }

        /// <summary>
        /// Returns true only when a port is detected and characters 8 and 9 of the model reply
        /// equal "4D". Any exception, such as a short reply making Substring throw, counts as not
        /// found, so polling goes on.
        /// </summary>
        private bool ComprobarManagerConectadoTimer()
        {

            try
            {
                // A count below 1 means no port was detected on this try.
                if (SerialPort.DetectarExistePortoManagerNorrivan() >= 1)
                {

                    string portoManager = SerialPort.DetectarPortoManagerNorrivan();
                    SerialPortComm.ConfigurePort(SerialPort.serialPortManager, portoManager);
                    // The port is configured before the model is read, because LeerModelo talks
                    // over SerialPort.serialPortManager.
                    if (ManagerFunctions.LeerModelo(SerialPort.serialPortManager).Substring(8, 2) == "4D")
                    {
                        return true;
                    }
                    else return false;
                }
                else return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Runs when BuscarManager's loop ends, changes the waiting text and starts the second
        /// stage, the search for a remote.
        /// </summary>
        private void ManagerEncontrado(object sender, RunWorkerCompletedEventArgs e)
        {
            labelEsperando.Text = Language.rm.GetString("EsperandoMando");
            EsperarMando();
        }

        /// <summary>
        /// Works like EsperarManager: a local worker runs BuscarMando, and MandoEncontrado handles
        /// its completion.
        /// </summary>
        public void EsperarMando()
        {

            BackgroundWorker backgroundWorker1 = new BackgroundWorker();
            backgroundWorker1.DoWork += new DoWorkEventHandler(BuscarMando);
            backgroundWorker1.RunWorkerCompleted += new RunWorkerCompletedEventHandler(MandoEncontrado);
            backgroundWorker1.RunWorkerAsync();
        }

        /// <summary>
        /// Polls once a second until a known remote type is reported. An exception ends the wait
        /// quietly, and MandoEncontrado then runs with whatever mandoConectado holds at that point.
        /// </summary>
        private void BuscarMando(object sender, DoWorkEventArgs e)
        {
            try
            {
                while (!ComprobarMandoConectadoTimer()) Thread.Sleep(1000);
            }
            catch
            {

            }
        }

        /// <summary>
        /// Unlike the manager check, exceptions from ComprobarMULTI are not caught here but in
        /// BuscarMando, where they end the wait.
        /// </summary>
        private bool ComprobarMandoConectadoTimer()
        {
            string tipoMando = ManagerFunctions.ComprobarMULTI(SerialPort.serialPortManager);
            // "NO MANAGER" also ends the wait. No case in MandoEncontrado handles it, so only the
            // panels change.
            if (tipoMando == "MULTI" || tipoMando == "SIMPLY" || tipoMando == "NO MANAGER")
            {
                mandoConectado = tipoMando;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Fills the device panel for the detected type and stores rutaArquivo, then swaps the wait
        /// panel for the device panel and picture. Any other type value skips the switch and only
        /// changes which panels show.
        /// </summary>
        private void MandoEncontrado(object sender, RunWorkerCompletedEventArgs e)
        {

            switch (mandoConectado)
            {

                case "MULTI":

                    // Each read is preceded by a short 50 ms pause, and the three reads run one
                    // after another on the same port.
                    Thread.Sleep(50);
                    tipoMulti = ManagerFunctions.GetTipoMULTI(SerialPort.serialPortManager);
                    Thread.Sleep(50);
                    bootMulti = ManagerFunctions.getVersionBootLoaderMULTI(SerialPort.serialPortManager);
                    Thread.Sleep(50);
                    firmwMulti = ManagerFunctions.getVersionFirmwareMULTI(SerialPort.serialPortManager);

                    // A model code matching none of the four cases leaves the default picture and
                    // an empty model label, and the folder search below is skipped.
                    switch (tipoMulti)
                    {

                        case Mandos.MULTI433:

                            pictureBoxMando.Image = Properties.Resources.mandoMulti4botones;
                            labelModelo.Text = "MULTI 433 (model 4B)";
                            break;

                        case Mandos.MULTI868:

                            pictureBoxMando.Image = Properties.Resources.mandoMulti4botones;
                            labelModelo.Text = "MULTI 868 (model 4B)";
                            break;

                        case Mandos.MULTI2018_433:

                            pictureBoxMando.Image = Properties.Resources.mandoMulti3botonesVolteado;
                            labelModelo.Text = "MULTI II 433 (model 3B)";
                            break;

                        case Mandos.MULTI2018_868:

                            pictureBoxMando.Image = Properties.Resources.mandoMulti3botonesVolteado;
                            labelModelo.Text = "MULTI II 868 (model 3B)";
                            break;
                    }

                    // "X4" prints the bootloader version as four uppercase hex digits, so 258
                    // becomes "BOOT_V0102".
                    labelBootloader.Text = "BOOT_V" + bootMulti.ToString("X4");
                    // -1 is the unreadable-version value, so it shows the localized "unknown" text
                    // instead of a hex number.
                    if (firmwMulti != -1)
                        labelFirmwareActual.Text = "FIRMW_V" + firmwMulti.ToString("X2");
                    else
                        labelFirmwareActual.Text = Language.rm.GetString("Desconocido");

                    // The 4-button models take their firmware from FIRMWARES\MULTI\4B and the 2018
                    // models from FIRMWARES\MULTI\3B. Both expect at least one .hex file there and
                    // use the first one returned.
                    if (tipoMulti == Mandos.MULTI433 || tipoMulti == Mandos.MULTI868)
                    {
                        string[] rutas = Directory.GetFiles(Path.Combine(Application.StartupPath, @"FIRMWARES\MULTI\4B"), "*.hex", SearchOption.TopDirectoryOnly);
                        string[] separado = rutas[0].Split('\\');
                        // Only the file name, after the last backslash, is kept, minus its first 6
                        // characters and its last 4 (".hex"). A 20-character name gives
                        // Substring(6, 10), which keeps characters 6 to 15.
                        labelFirmwareActualizando.Text = separado[separado.Length - 1].Substring(6, separado[separado.Length - 1].Length - 10);
                        labelFirmwareDisponible.Text = separado[separado.Length - 1].Substring(6, separado[separado.Length - 1].Length - 10);
                        rutaArquivo = rutas[0];
                    }
                    else if (tipoMulti == Mandos.MULTI2018_433 || tipoMulti == Mandos.MULTI2018_868)
                    {
                        string[] rutas = Directory.GetFiles(Path.Combine(Application.StartupPath, @"FIRMWARES\MULTI\3B"), "*.hex", SearchOption.TopDirectoryOnly);
                        string[] separado = rutas[0].Split('\\');
                        labelFirmwareActualizando.Text = separado[separado.Length - 1].Substring(6, separado[separado.Length - 1].Length - 10);
                        labelFirmwareDisponible.Text = separado[separado.Length - 1].Substring(6, separado[separado.Length - 1].Length - 10);
                        rutaArquivo = rutas[0];
                    }
                    break;

                // A SIMPLY remote is accepted only when index 6 of its configuration equals
                // Mandos.SIMPLY2018_433. Any other model shows an incompatibility dialog and
                // closes the form.
                case "SIMPLY":

                    Thread.Sleep(30);
                    // The returned array is read by index: [3] firmware family code, [4] version
                    // text, [5] bootloader, [6] model code.
                    string[] vectoConfiguracionSimply = ManagerFunctions.getConfiguracionSimply(SerialPort.serialPortManager);
                    if (int.Parse(vectoConfiguracionSimply[6]) == Mandos.SIMPLY2018_433)
                    {
                        // Convert.ToInt32 parses index 5 as decimal, and it is then shown in hex
                        // with "X4".
                        bootSimply = Convert.ToInt32(vectoConfiguracionSimply[5]);

                        string firmware = "";
                        // A null family code shows "unknown". "40" and "55" each add their own
                        // prefix, and any other code adds none, so only the version from index 4
                        // shows.
                        if (vectoConfiguracionSimply[3] != null)
                        {
                            switch (vectoConfiguracionSimply[3])
                            {
                                case "40":
                                    firmware += @"HCS_V";
                                    break;

                                case "55":
                                    firmware += @"NORRIVAN_KODE_V";
                                    break;
                            }
                            firmware += vectoConfiguracionSimply[4];
                        }
                        else firmware = Language.rm.GetString("Desconocido");

                        pictureBoxMando.Image = BrileTro.Properties.Resources.mandoMulti3botonesVolteado;
                        labelModelo.Text = "SIMPLY 433 (model 3B)";
                        labelBootloader.Text = "BOOT_V" + bootSimply.ToString("X4");
                        labelFirmwareActual.Text = firmware;

                        // Uses the first .hex file in FIRMWARES\SIMPLY. Unlike the MULTI case, the
                        // label takes a fixed 15 characters starting at index 13, so the file name
                        // needs at least 28 characters.
                        string[] rutas = Directory.GetFiles(Path.Combine(Application.StartupPath, @"FIRMWARES\SIMPLY"), "*.hex", SearchOption.TopDirectoryOnly);
                        string[] separado = rutas[0].Split('\\');
                        labelFirmwareDisponible.Text = separado[separado.Length - 1].Substring(13, 15);
                        labelFirmwareActualizando.Text = separado[separado.Length - 1].Substring(13, 15);
                        rutaArquivo = rutas[0];
                    }
                    else
                    {
                        // After the dialog closes the form, the statements below the switch still
                        // run and make the device panel visible.
                        DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("MandoNoCompatible"));
                        dialogo.ShowDialog();
                        Close();
                    }
                    break;

            }
            // Runs for every type, including "NO MANAGER" and the incompatible case.
            panelDatosMando.Visible = true;
            panelEsperar.Visible = false;
            pictureBoxMando.Visible = true;
        }

        /// <summary>
        /// Called only from the ProgressChanged handlers. Convert.ToInt32 rounds the double to the
        /// nearest whole second.
        /// </summary>
        private long remainingSeconds(Stopwatch tempo, double proporcion)
        {
            // proporcion is total / (done + 1), and (proporcion - 1) * elapsed is the remaining
            // time. For example, 400 commands with 99 done gives 400/100 = 4. After 30 s that is
            // (4 - 1) * 30 = 90 s left.
            return Convert.ToInt32((proporcion - 1) * tempo.Elapsed.TotalSeconds);
        }

        /// <summary>
        /// Updates a 4-button MULTI remote with the commands in comandosFirmware. It checks the
        /// remote type again, asks for bootloader mode, sends the commands with retry counters, and
        /// then confirms with a version query and a polling loop. e.Result becomes true only on the
        /// confirmed path and otherwise stays null, which the completion handler treats as a
        /// failure.
        /// </summary>
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            string leido = "";
            segundosRestantes = 0;
            tempoAnt = 0;
            tempo = new Stopwatch();
            // The port is opened here for the type check and opened again after the 2 s pause,
            // before streaming starts.
            SerialPortComm.OpenSerialPort(SerialPort.serialPortManager);
            // The type is read again, not taken from mandoConectado, so a remote swapped since
            // detection is caught before any command is sent.
            if (ManagerFunctions.ComprobarMULTI(SerialPort.serialPortManager) == "MULTI")
            {
                Thread.Sleep(1000);
                // Only the reply "00" lets the update go on. Any other reply shows "not
                // responding" and closes the port.
                leido = ManagerFunctions.MULTImodoBootloader(SerialPort.serialPortManager);
                if (leido == "00")
                {
                    Thread.Sleep(2000);
                    int i = 0;
                    int fallos = 0, nocomandos = 0;
                    SerialPortComm.OpenSerialPort(SerialPort.serialPortManager);
                    // The stopwatch starts only now, so the time estimate leaves out the
                    // bootloader handshake and the pauses before it.
                    tempo.Start();
                    // i only moves forward on reply 0. fallos counts missing replies (-1) and busy
                    // replies (3), and nocomandos counts replies 1 and 2. The loop stops at the
                    // end of the list, at a null entry, or when either counter reaches 50.
                    do
                    {
                        // A null entry is skipped here, and the loop condition then ends the loop
                        // on the same entry.
                        if (comandosFirmware[i] != null)
                        {
                            System.Console.WriteLine(comandosFirmware[i]);
                            // The bare -1 check below is what separates "no reply at all" from the
                            // coded replies 0 to 3.
                            int resultado = ManagerFunctions.EnviarComandoActualizacion(SerialPort.serialPortManager, comandosFirmware[i]);
                            if (resultado != -1)//Verificamos si no vino respuesta en sendReceiver
                            {
                                switch (resultado)
                                {
                                    case 1: //Comando incorrecto
                                        // On reply 1, i moves back to the last multiple of 4 and
                                        // sending goes on from there. i = 10 becomes 8, and i = 8
                                        // stays 8.
                                        for (; i % 4 != 0; i--) ;
                                        nocomandos++;
                                        break;
                                    // The same command is sent again, because i does not change.
                                    case 2: //Se respondio, pero con una posicion inesperada
                                        nocomandos++;
                                        break;
                                    // Waits 250 ms before sending the same command again, and the
                                    // wait counts toward the 50-failure limit.
                                    case 3: //Se a respondido aguantando, el mando esta ocupado
                                        Thread.Sleep(250);
                                        fallos++;
                                        break;
                                    // ReportProgress gets the number of commands sent, not a
                                    // percentage. ProgressChanged works with it because
                                    // progressBar1.Maximum was set to the command count.
                                    case 0: // Succeso
                                        i++;
                                        backgroundWorker1.ReportProgress(i);
                                        break;
                                }
                            }
                            else
                                fallos++;
                            Thread.Sleep(1);
                        }
                    } while (i < comandosFirmware.Count && comandosFirmware[i] != null && fallos < 50 && nocomandos < 50);
                    // Stopped so the last estimate doesn't keep growing after sending ends.
                    tempo.Stop();
                    Thread.Sleep(500);
                    // Both counters are below 50 when the loop ended on the list's end or on a
                    // null entry, and only then is the remote asked to confirm.
                    if (fallos < 50 && nocomandos < 50)
                    {
                        // Sends "(V0000)" and waits up to 2000 ms for the reply. Only an exact
                        // "[v0000]" leads to the polling loop.
                        SerialPortComm.SendReceiver(SerialPort.serialPortManager, "(V0000)");
                        leido = SerialPortComm.Receive(SerialPort.serialPortManager, 2000);
                        if (leido == "[v0000]")
                        {
                            // Sends "(A02000103)" every 250 ms for as long as the reply is still
                            // "[v0000]". This loop has no retry cap. A 21-character reply counts
                            // as success.
                            do
                            {
                                Thread.Sleep(250);
                                SerialPortComm.SendReceiver(SerialPort.serialPortManager, "(A02000103)");
                                leido = SerialPortComm.Receive(SerialPort.serialPortManager, 1000);
                            } while (leido == "[v0000]");
                            // This is the only place this worker sets e.Result. The completion
                            // handler turns true into DialogResult.OK.
                            e.Result = leido.Length == 21;
                            if (leido.Length == 21)
                                MessageBox.Show(Language.rm.GetString("ActualizacionCorrecta"), "INFO",
                                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                            else
                                MessageBox.Show(Language.rm.GetString("ActualizacionIncorrecta"), "ERROR",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                        }
                        else if (leido.Length == 1)
                        {
                            MessageBox.Show(Language.rm.GetString("ActualizacionIncorrecta"), "ERROR",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            MessageBox.Show(Language.rm.GetString("MandoNoResponde"), "ERROR",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }

                    else if (50 == fallos)
                    {
                        MessageBox.Show(Language.rm.GetString("MandoNoResponde"), "ERROR",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (50 == nocomandos)
                    {
                        MessageBox.Show(Language.rm.GetString("ActualizacionIncorrecta"), "ERROR",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    // Closes the port for every path that got past the bootloader request, whether
                    // it succeeded or failed.
                    SerialPortComm.CloseSerialPort(SerialPort.serialPortManager);
                }
                else
                {

                    // Covers a bootloader reply other than "00". The outer else covers a remote
                    // that no longer reports "MULTI".
                    MessageBox.Show(Language.rm.GetString("MandoNoResponde"), "INFO",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    SerialPortComm.CloseSerialPort(SerialPort.serialPortManager);
                }
            }
            else
            {

                MessageBox.Show(Language.rm.GetString("MandoNoResponde"), "INFO",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                SerialPortComm.CloseSerialPort(SerialPort.serialPortManager);
            }
        }

        /// <summary>
        /// Switches to the progress panel and starts the worker that fits the detected type. The
        /// 4-button MULTI uses backgroundWorker1, the 2018 MULTI models use backgroundWorker2, and
        /// SIMPLY uses backgroundWorker3. Any other type switches the panels but starts nothing.
        /// </summary>
        private void buttonRectangle4_Click(object sender, EventArgs e)
        {
            panelDatosActualizacion.Visible = true;
            panelDatosMando.Visible = false;
            panelEsperar.Visible = false;
            // A tipoMulti matching none of the four cases builds no commands and starts no worker.
            if (mandoConectado == "MULTI")
            {
                switch (tipoMulti)
                {
                    case Mandos.MULTI433:
                    case Mandos.MULTI868:
                        // The bootloader version goes into building the command list, so the list
                        // follows the version read in MandoEncontrado.
                        comandosFirmware = MULTI.getFirmwareCommandsFromFile(rutaArquivo, bootMulti);
                        label1.Text = "";
                        // Maximum is the command count, so progress values are plain command
                        // indexes. With 400 commands, reporting 100 fills a quarter of the bar.
                        progressBar1.Maximum = comandosFirmware.Count;
                        progressBar1.Value = 0;
                        progressBar1.Visible = true;
                        // RunWorkerAsync throws if this worker is already busy, so a second click
                        // during an update starts nothing new.
                        backgroundWorker1.RunWorkerAsync();
                        break;
                    case Mandos.MULTI2018_433:
                    case Mandos.MULTI2018_868:

                        comandosFirmware = MULTI2018.getFirmwareCommandsFromFile(rutaArquivo, bootMulti);
                        label1.Text = "";
                        progressBar1.Maximum = comandosFirmware.Count;
                        progressBar1.Value = 0;
                        progressBar1.Visible = true;
                        backgroundWorker2.RunWorkerAsync();

                        break;
                }
            }
            // Checked separately from the MULTI branch, and mandoConectado can match only one of
            // the two.
            if (mandoConectado == "SIMPLY")
            {

                // Uses bootSimply, which was read from the configuration in MandoEncontrado.
                comandosFirmware = SIMPLY.getFirmwareCommandsFromFile(rutaArquivo, bootSimply);
                label1.Text = "";
                progressBar1.Maximum = comandosFirmware.Count;
                progressBar1.Value = 0;
                progressBar1.Visible = true;
                backgroundWorker3.RunWorkerAsync();
            }
            
        }

        /// <summary>
        /// Runs on the thread that started the worker. It updates the bar and percentage on every
        /// report and the time estimate at most once a second.
        /// </summary>
        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            System.Console.WriteLine(Language.rm.GetString("Porcentaje") + ": " + e.ProgressPercentage);
            // e.ProgressPercentage holds the command index, so it can go above 100, and it fits
            // only because Maximum is the command count.
            progressBar1.Value = e.ProgressPercentage;
            // Percentage with one decimal: 100 of 400 gives 0.25 × 100, shown as "25.0%".
            label1.Text = ((((double)e.ProgressPercentage) / ((double)progressBar1.Maximum)) * 100).ToString("0.0") + "%";

            // The estimate uses total / (done + 1), so reporting i = 0 cannot divide by zero.
            if ((tempo.ElapsedMilliseconds - tempoAnt) > 1000)
            {
                segundosRestantes = remainingSeconds(tempo, ((double)progressBar1.Maximum / (e.ProgressPercentage + 1)));
                tempoAnt = tempo.ElapsedMilliseconds;

            }
            // For the first 5 s only "updating..." is shown, while the average speed is not yet
            // stable.
            if (tempo.ElapsedMilliseconds > 5000)
            {
                // Minutes and seconds each get two digits: 90 s shows as "01:30 s".
                labelTiempo.Text = Language.rm.GetString("TiempoRestanteEstimado") + ": " + (segundosRestantes / 60).ToString("00") + ":" + (segundosRestantes % 60).ToString("00") + " s";
            }
            else labelTiempo.Text = Language.rm.GetString("Actualizando") + "... ";
        }

        /// <summary>
        /// Setting DialogResult closes the form when it was shown with ShowDialog: OK once the
        /// remote answered as updated, Abort when the update failed or the worker threw.
        /// </summary>
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // An exception thrown in DoWork arrives here as e.Error. It gets its own message on
            // top of any message the worker already showed.
            if (e.Error != null)
                MessageBox.Show(Language.rm.GetString("ActualizacionIncorrecta"), "ERROR",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
            this.DialogResult = e.Error == null && e.Result is true ? DialogResult.OK : DialogResult.Abort;
        }

        /// <summary>
        /// Same flow as backgroundWorker1_DoWork, for the 2018 MULTI models. It uses
        /// EnviarComandoActualizacion2018 and a different confirmation step: polling is capped at
        /// 20 tries, and success means a reply starting with "[a03000E000D]".
        /// </summary>
        private void backgroundWorker2_DoWork(object sender, DoWorkEventArgs e)
        {
            segundosRestantes = 0;
            tempoAnt = 0;
            tempo = new Stopwatch();
            SerialPortComm.OpenSerialPort(SerialPort.serialPortManager);
            if (ManagerFunctions.ComprobarMULTI(SerialPort.serialPortManager) == "MULTI")
            {
                Thread.Sleep(1000);
                // The bootloader reply is compared straight away, without being kept in a
                // variable.
                if (ManagerFunctions.MULTImodoBootloader(SerialPort.serialPortManager) == "00")
                {
                    Thread.Sleep(2000);
                    int i = 0;
                    int fallos = 0, nocomandos = 0;
                    SerialPortComm.OpenSerialPort(SerialPort.serialPortManager);
                    tempo.Start();
                    do
                    {
                        if (comandosFirmware[i] != null)
                        {
                            System.Console.WriteLine(comandosFirmware[i]);
                            // The 2018 send routine returns the same -1 and 0 to 3 codes that the
                            // switch below handles.
                            int resultado = ManagerFunctions.EnviarComandoActualizacion2018(SerialPort.serialPortManager, comandosFirmware[i]);
                            if (resultado != -1)//Verificamos si no vino respuesta en sendReceiver
                            {
                                switch (resultado)
                                {
                                    case 1: //Comando incorrecto
                                        for (; i % 4 != 0; i--) ;
                                        nocomandos++;
                                        break;
                                    case 2: //Se respondio, pero con una posicion inesperada
                                        nocomandos++;
                                        break;
                                    case 3: //Se a respondido aguantando, el mando esta ocupado
                                        Thread.Sleep(250);
                                        fallos++;
                                        break;
                                    case 0: // Succeso
                                        i++;
                                        backgroundWorker2.ReportProgress(i);
                                        break;
                                }
                            }
                            else
                                fallos++;
                            Thread.Sleep(1);
                        }
                    } while (i < comandosFirmware.Count && comandosFirmware[i] != null && fallos < 50 && nocomandos < 50);
                    tempo.Stop();
                    Thread.Sleep(500);
                    if (fallos < 50 && nocomandos < 50)
                    {
                        
                        // After "[v0000]", "(A02000E0C)" is sent every 50 ms, up to 20 times,
                        // waiting up to 2000 ms for each reply.
                        SerialPortComm.SendReceiver(SerialPort.serialPortManager, "(V0000)");
                        string leido = SerialPortComm.Receive(SerialPort.serialPortManager, 2000);
                        if (leido == "[v0000]")
                        {
                            int intentos = 0;
                            do
                            {
                                Thread.Sleep(50);
                                SerialPortComm.SendReceiver(SerialPort.serialPortManager, "(A02000E0C)");
                                leido = SerialPortComm.Receive(SerialPort.serialPortManager, 2000);
                                // A reply shorter than 13 characters is replaced by 16 zeros, so
                                // Substring(0, 13) cannot throw. A 7-character "[v0000]" becomes
                                // "0000000000000000" and counts as not yet confirmed.
                                if (leido.Length < 13)
                                    leido = "0000000000000000";
                                intentos++;
                            } while (leido.Substring(0, 13) != "[a03000E000D]"&& intentos < 20);
                            // True only when the last reply, at the 20th try at most, starts with
                            // "[a03000E000D]". Otherwise it is false and the form closes with
                            // Abort.
                            e.Result = leido.Substring(0, 13) == "[a03000E000D]";
                            if (leido.Substring(0, 13) == "[a03000E000D]")
                                MessageBox.Show(Language.rm.GetString("ActualizacionCorrecta"), "INFO",
                                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                            else
                                MessageBox.Show(Language.rm.GetString("ActualizacionIncorrecta"), "INFO",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);

                        }
                        else if (leido.Length == 1) MessageBox.Show(Language.rm.GetString("ActualizacionIncorrecta"), "INFO",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                        else
                        {
                            MessageBox.Show(Language.rm.GetString("MandoNoResponde"), "INFO",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }

                    else if (50 == fallos)
                    {
                        MessageBox.Show(Language.rm.GetString("MandoNoResponde"), "INFO",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (50 == nocomandos)
                    {
                        MessageBox.Show(Language.rm.GetString("ActualizacionIncorrecta"), "INFO",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    SerialPortComm.CloseSerialPort(SerialPort.serialPortManager);
                }
                else
                {

                    MessageBox.Show(Language.rm.GetString("MandoNoResponde"), "INFO",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    SerialPortComm.CloseSerialPort(SerialPort.serialPortManager);
                }
            }
            else
            {

                MessageBox.Show(Language.rm.GetString("MandoNoResponde"), "INFO",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                SerialPortComm.CloseSerialPort(SerialPort.serialPortManager);
            }
        }

        /// <summary>
        /// Same as backgroundWorker1_ProgressChanged. The three workers share tempo, tempoAnt and
        /// segundosRestantes, and only one of them runs per click.
        /// </summary>
        private void backgroundWorker2_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            System.Console.WriteLine(Language.rm.GetString("Porcentaje") + ": " + e.ProgressPercentage);
            progressBar1.Value = e.ProgressPercentage;
            label1.Text = ((((double)e.ProgressPercentage) / ((double)progressBar1.Maximum)) * 100).ToString("0.0") + "%";
            if ((tempo.ElapsedMilliseconds - tempoAnt) > 1000)
            {
                segundosRestantes = remainingSeconds(tempo, ((double)progressBar1.Maximum / (e.ProgressPercentage + 1)));
                tempoAnt = tempo.ElapsedMilliseconds;

            }
            if (tempo.ElapsedMilliseconds > 5000)
            {
                labelTiempo.Text = Language.rm.GetString("TiempoRestanteEstimado") + ": " + (segundosRestantes / 60).ToString("00") + ":" + (segundosRestantes % 60).ToString("00") + " s";
            }
            else labelTiempo.Text = Language.rm.GetString("Actualizando") + "... ";
        }

        /// <summary>
        /// Same outcome rules as backgroundWorker1_RunWorkerCompleted: OK only when no exception
        /// was thrown and e.Result is true.
        /// </summary>
        private void backgroundWorker2_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
                MessageBox.Show(Language.rm.GetString("ActualizacionIncorrecta"), "ERROR",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
            this.DialogResult = e.Error == null && e.Result is true ? DialogResult.OK : DialogResult.Abort;
        }

        /// <summary>
        /// Updates a SIMPLY remote with the same send loop and limits as the MULTI workers, but it
        /// checks for "SIMPLY" and uses SIMPLYmodoBootloader. After a confirmed update it may also
        /// clear three stored positions, depending on a database lookup.
        /// </summary>
        private void backgroundWorker3_DoWork(object sender, DoWorkEventArgs e)
        {
            segundosRestantes = 0;
            tempoAnt = 0;
            tempo = new Stopwatch();
            SerialPortComm.OpenSerialPort(SerialPort.serialPortManager);
            // The type is checked again, so a remote swapped for a MULTI since detection stops
            // before bootloader mode.
            if (ManagerFunctions.ComprobarMULTI(SerialPort.serialPortManager) == "SIMPLY")
            {
                Thread.Sleep(1000);
                if (ManagerFunctions.SIMPLYmodoBootloader(SerialPort.serialPortManager) == "00")
                {
                    Thread.Sleep(2000);
                    int i = 0;
                    int fallos = 0, nocomandos = 0;
                    SerialPortComm.OpenSerialPort(SerialPort.serialPortManager);
                    tempo.Start();
                    do
                    {
                        if (comandosFirmware[i] != null)
                        {
                            System.Console.WriteLine(comandosFirmware[i]);
                            // Uses the 2018 send routine, the same one as backgroundWorker2.
                            int resultado = ManagerFunctions.EnviarComandoActualizacion2018(SerialPort.serialPortManager, comandosFirmware[i]);
                            if (resultado != -1)//Verificamos si no vino respuesta en sendReceiver
                            {
                                switch (resultado)
                                {
                                    case 1: //Comando incorrecto
                                        for (; i % 4 != 0; i--) ;
                                        nocomandos++;
                                        break;
                                    case 2: //Se respondio, pero con una posicion inesperada
                                        nocomandos++;
                                        break;
                                    case 3: //Se a respondido aguantando, el mando esta ocupado
                                        Thread.Sleep(250);
                                        fallos++;
                                        break;
                                    case 0: // Succeso
                                        i++;
                                        backgroundWorker3.ReportProgress(i);
                                        break;
                                }
                            }
                            else
                                fallos++;
                            Thread.Sleep(1);
                        }
                    } while (i < comandosFirmware.Count && comandosFirmware[i] != null && fallos < 50 && nocomandos < 50);
                    tempo.Stop();
                    Thread.Sleep(500);
                    if (fallos < 50 && nocomandos < 50)
                    {

                        // Uses "(S0000)" and expects "[s0000]" where the MULTI workers use
                        // "(V0000)" and "[v0000]".
                        SerialPortComm.SendReceiver(SerialPort.serialPortManager, "(S0000)");
                        string leido = SerialPortComm.Receive(SerialPort.serialPortManager, 2000);
                        // After "[s0000]", the remote is polled with "(S02000103)" until the reply
                        // starts with "[s0300010002]", at most 20 times as the 3B is.
                        if (leido == "[s0000]")
                        {
                            int intentos = 0;
                            do
                            {
                                Thread.Sleep(50);
                                SerialPortComm.SendReceiver(SerialPort.serialPortManager, "(S02000103)");
                                leido = SerialPortComm.Receive(SerialPort.serialPortManager, 2000);
                                if (leido.Length < 13)
                                    leido = "0000000000000000";
                                intentos++;
                            } while (leido.Substring(0, 13) != "[s0300010002]" && intentos < 20);
                            e.Result = leido.Substring(0, 13) == "[s0300010002]";
                            if (leido.Substring(0, 13) == "[s0300010002]")
                            {
                                // Reads the configuration again once the update is confirmed, and
                                // parses index 0 as a hex key: "1A" becomes 26.
                                int key = Convert.ToInt32(ManagerFunctions.getConfiguracionSimply(SerialPort.serialPortManager)[0],16);
                                // Positions are cleared only when comprobarExisteLlaveBD returns
                                // -1 for this key. A key with any other result keeps its
                                // positions.
                                if (SQLClass.comprobarExisteLlaveBD(key) == -1)
                                {
                                    // Clears positions 0, 1 and 2 in order, 50 ms apart. A
                                    // position whose first clear returns false is tried once more,
                                    // and the second result is not checked.
                                    for (int pos = 0; pos < 3; pos++)
                                    {
                                        Thread.Sleep(50);
                                        if (!ManagerFunctions.borrarPosicionSimply(SerialPort.serialPortManager, pos))
                                        {
                                            Thread.Sleep(50);
                                            ManagerFunctions.borrarPosicionSimply(SerialPort.serialPortManager, pos);
                                        }
                                    }
                                }
                                MessageBox.Show(Language.rm.GetString("ActualizacionCorrecta"), "INFO",
                                        MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }
                            else
                                MessageBox.Show(Language.rm.GetString("ActualizacionIncorrecta"), "ERROR",
                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else if (leido.Length == 1)
                        {
                            MessageBox.Show(Language.rm.GetString("ActualizacionIncorrecta"), "ERROR",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                        else
                        {
                            MessageBox.Show(Language.rm.GetString("MandoNoResponde"), "ERROR",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }

                    else if (50 == fallos)
                    {
                        MessageBox.Show(Language.rm.GetString("MandoNoResponde"), "ERROR",
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else if (50 == nocomandos)
                    {
                        MessageBox.Show(Language.rm.GetString("MandoNoResponde"), "ERROR",
                                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    SerialPortComm.CloseSerialPort(SerialPort.serialPortManager);
                }
                else
                {

                    MessageBox.Show(Language.rm.GetString("MandoNoResponde"), "INFO",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                    SerialPortComm.CloseSerialPort(SerialPort.serialPortManager);
                }
            }
            else
            {

                MessageBox.Show(Language.rm.GetString("MandoNoResponde"), "INFO",
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                SerialPortComm.CloseSerialPort(SerialPort.serialPortManager);
            }
        }

        /// <summary>
        /// Same as backgroundWorker1_ProgressChanged, driven by backgroundWorker3's reports.
        /// </summary>
        private void backgroundWorker3_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            System.Console.WriteLine(Language.rm.GetString("Porcentaje") + ": " + e.ProgressPercentage);
            progressBar1.Value = e.ProgressPercentage;
            label1.Text = ((((double)e.ProgressPercentage) / ((double)progressBar1.Maximum)) * 100).ToString("0.0") + "%";
            if ((tempo.ElapsedMilliseconds - tempoAnt) > 1000)
            {
                segundosRestantes = remainingSeconds(tempo, ((double)progressBar1.Maximum / (e.ProgressPercentage + 1)));
                tempoAnt = tempo.ElapsedMilliseconds;

            }
            if (tempo.ElapsedMilliseconds > 5000)
            {
                labelTiempo.Text = Language.rm.GetString("TiempoRestanteEstimado") + ": " + (segundosRestantes / 60).ToString("00") + ":" + (segundosRestantes % 60).ToString("00") + " s";
            }
            else labelTiempo.Text = Language.rm.GetString("Actualizando") + "... ";
        }

        /// <summary>
        /// OK only when no exception was thrown and the position-clearing step was reached with
        /// e.Result true. Otherwise the form closes with Abort.
        /// </summary>
        private void backgroundWorker3_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            if (e.Error != null)
                MessageBox.Show(Language.rm.GetString("ActualizacionIncorrecta"), "ERROR",
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
            this.DialogResult = e.Error == null && e.Result is true ? DialogResult.OK : DialogResult.Abort;
        }

        /// <summary>
        /// Sets Cancel, which closes a form shown with ShowDialog whether or not an update has run.
        /// </summary>
        private void buttonRectangle3_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }
    }
}
