/*
 * Drives the remote-programming window. Two BackgroundWorker loops poll the serial programmer once
 * a second: first until a programmer whose model code matches MULTI answers, then until it reports
 * a MULTI, SIMPLY or NO MANAGER remote, and each completion hands control back to the UI thread.
 * The remote is then sent by accion to the new-remote, modify or reposición flow, which checks its
 * serial number, firmware and free buttons against the database and either shows a dialog and
 * closes or shows the three- or four-button panel. The combo box handlers fill accesosProgramados
 * with one access per button slot and show Programar once every access has a slot. ProgramarMando
 * then builds one framed command per filled slot with GenerarComando, which derives keys through
 * NormalKeyGen and Decrypt and appends an XOR checksum, sends it and records the button in the
 * database.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using BaseDeDatos;
using JaltaRia;
using System.Linq;

namespace BrileTro
{
    public partial class VistaProgramacionMando : Form
    {
        #region Variables y Constantes
        /// <summary>
        /// Compared with the two characters at offset 8 of the programmer's model reply; a
        /// programmer is accepted only when they match.
        /// </summary>
        private static string MULTI = "4D";
        /// <summary>
        /// Type codes as returned by GetTipoMULTI. MULTI433 opens the four-button panel,
        /// MULTI2018_433 the three-button panel, and both 868 codes end in the Mando868 message;
        /// any other code matches no case and changes no panel.
        /// </summary>
        private const int MULTI433 = 0x01;
        private const int MULTI868 = 0x02;
        private const int MULTI2018_433 = 0x03;
        private const int MULTI2018_868 = 0x04;
        /// <summary>
        /// Codes for the seventh field of the SIMPLY configuration. Only SIMPLY2018_433 is
        /// compared, and a remote reporting any other value is not programmed.
        /// </summary>
        private const int SIMPLY433 = 0x01;
        private const int SIMPLY868 = 0x02;
        private const int SIMPLY2018_433 = 0x03;
        private const int SIMPLY2018_868 = 0x04;
        private const int FIRMWARE_NORRIVAN_KODE = 55;
        private const int FIRMWARE_HCS = 40;
        /// <summary>
        /// Static, so every instance of the view shares these two values and a new view starts with
        /// whatever the previous one left. mandoConectado holds the last reply of ComprobarMULTI
        /// and picks the branch of each flow; numeroSerieMando holds the remote's serial as hex
        /// text and is parsed again when the key is saved.
        /// </summary>
        private static string mandoConectado = "";
        private static string numeroSerieMando = "";
        /// <summary>
        /// Used only to ask whether a serial number already belongs to a key of this installation.
        /// </summary>
        private int idInstalacion;
        private Llave llave;
        /// <summary>
        /// The accesses offered in every combo box, chosen by accion in the Load handler. Their
        /// count is the number of buttons the user must fill before Programar appears, and the
        /// capacity checks compare free buttons against it.
        /// </summary>
        private List<Acceso> accesos;
        /// <summary>
        /// One slot per remote button, indexed by button number 0 to 7. A slot holds the IdAcceso
        /// assigned to that button and 0 marks it empty, so access ids are taken as nonzero. The
        /// combo boxes only write slots 0 to 3; ReponerMando can fill any slot from the stored
        /// positions.
        /// </summary>
        private int[] accesosProgramados = new int[8];
        private int accion; // 0--> Nuevo mando, 1--> Modificar, 2 --> Reposición
        /// <summary>
        /// Only the modify constructor sets these: programar holds the accesses to add and borrar
        /// those to erase first. ReponerMando reassigns them from the database.
        /// </summary>
        private List<Acceso> programar;
        private List<Acceso> borrar;
        /// <summary>
        /// Set when the view is closed, which ends the detection still waiting.
        /// </summary>
        private volatile bool cerrado;
        /// <summary>
        /// The remote's button states as the combo boxes were disabled from them, kept so that
        /// ActivarComboBox leaves the used buttons disabled.
        /// </summary>
        private bool[] estadosMando = new bool[8];
        #endregion

        #region Constructores
        /// <summary>
        /// Modify flow (accion 1): the accesses in borrar are erased from the remote, then those in
        /// programar are offered. The search for the programmer starts at once, before the form is
        /// shown.
        /// </summary>
        public VistaProgramacionMando(int idInstalacion, Llave llave, List<Acceso> programar, List<Acceso> borrar)
        {
            InitializeComponent();
            this.idInstalacion = idInstalacion;
            this.llave = llave;
            accion = 1;
            this.programar = programar;
            this.borrar = borrar;
            EsperarManager();
        }

        /// <summary>
        /// New-remote flow (accion 0): every access of the key is offered for a remote whose serial
        /// is not yet in use.
        /// </summary>
        public VistaProgramacionMando(int idInstalacion, Llave llave)
        {
            InitializeComponent();
            this.idInstalacion = idInstalacion;
            this.llave = llave;
            accion = 0;
            EsperarManager();
        }

        /// <summary>
        /// Reposición flow (accion 2): the key's accesses are programmed again, either onto the
        /// same remote or onto a different one.
        /// </summary>
        public VistaProgramacionMando(int idInstalacion, Llave llave, bool modificar)
        {
            InitializeComponent();
            this.idInstalacion = idInstalacion;
            this.llave = llave;
            accion = 2;
            EsperarManager();
        }
        #endregion

        #region Buscar Mando y Manager en paralelo
        /// <summary>
        /// Starts the first of the two polling stages. ManagerEncontrado runs when BuscarManager
        /// returns, either because a programmer was found or because the view closed.
        /// RunWorkerCompleted is raised through the synchronization context captured by
        /// RunWorkerAsync, which here is the form's UI thread, so the handler may touch controls.
        /// </summary>
        public void EsperarManager()
        {
            label1.Text = Language.rm.GetString("EsperandoManager");
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(BuscarManager);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(ManagerEncontrado);
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Runs on a worker thread and touches only the serial port and cerrado, never the
        /// controls.
        /// </summary>
        private void BuscarManager(object sender, DoWorkEventArgs e)
        {
            // The loop ends when a programmer is found or the view is closed.
            while (!cerrado && !(ComprobarManagerConectadoTimer()))
            {
                // One second between attempts keeps the port from being polled without pause.
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Returns true only when a programmer port is detected and configured and its model reply
        /// carries the MULTI code at characters 8 and 9. Every other outcome, including any
        /// exception, returns false so that the caller keeps polling.
        /// </summary>
        private bool ComprobarManagerConectadoTimer()
        {
            try
            {
                // A count below one means no programmer port was found this round.
                if (SerialPort.DetectarExistePortoManagerNorrivan() >= 1)
                {
                    string comPortoManager = SerialPort.DetectarPortoManagerNorrivan();
                    // The shared port object is configured again on each attempt, so it points at
                    // the port name detected last.
                    global::JaltaRia.SerialPortComm.ConfigurePort(SerialPort.serialPortManager, comPortoManager);
                    // Substring throws on a reply shorter than ten characters; the catch below
                    // turns that into one more polling round rather than an error.
                    if (global::JaltaRia.ManagerFunctions.LeerModelo(SerialPort.serialPortManager).Substring(8, 2) == MULTI)
                    {
                        return true;
                    }
                    return false;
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

        /// <summary>
        /// Second stage: updates the label and starts polling for a remote on the same programmer
        /// port.
        /// </summary>
        private void ManagerEncontrado(object sender,
                                             RunWorkerCompletedEventArgs e)
        {
            // Closing the view also ends BuscarManager, so this check keeps a closed view from
            // starting the second stage.
            if (cerrado)
                return;
            label1.Text = Language.rm.GetString("EsperandoMando");
            EsperarMando();
        }

        /// <summary>
        /// Same pattern as EsperarManager, with BuscarMando as the loop and MandoEncontrado as its
        /// completion.
        /// </summary>
        public void EsperarMando()
        {
            BackgroundWorker bw = new BackgroundWorker();
            bw.DoWork += new DoWorkEventHandler(BuscarMando);
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(MandoEncontrado);
            bw.RunWorkerAsync();
        }

        /// <summary>
        /// Any exception from the programmer ends the loop without a message; the completion
        /// handler still runs and then works from whatever mandoConectado last held.
        /// </summary>
        private void BuscarMando(object sender, DoWorkEventArgs e)
        {
            try
            {
                while (!cerrado && !(ComprobarMandoConectadoTimer()))
                {
                    Thread.Sleep(1000);
                }
            }
            catch
            {

            }           
        }

        /// <summary>
        /// Accepts exactly three replies and stores the one received; any other reply keeps
        /// polling. NO MANAGER also ends the wait, so every flow has to deal with it.
        /// </summary>
        private bool ComprobarMandoConectadoTimer()
        {
            string tipoMando = global::JaltaRia.ManagerFunctions.ComprobarMULTI(SerialPort.serialPortManager);
            if (tipoMando == "MULTI" || tipoMando == "SIMPLY" || tipoMando == "NO MANAGER")
            {
                mandoConectado = tipoMando;
                return true;
            }
            return false;
        }

        private void MandoEncontrado(object sender,
                                                   RunWorkerCompletedEventArgs e)
        {
            if (cerrado)
                return;
            // accion picks the flow set by the constructor that was used; any other value does
            // nothing and the view stays on its waiting screen.
            switch (accion)
            {
                case 0:
                    ProgramarMandoNuevo();
                    break;
                case 1:
                    ModificarMando();
                    break;
                case 2:
                    ReponerMando();
                    break;
                default:
                    break;
            }
        }
        #endregion

        /// <summary>
        /// Setting cerrado before the base call lets both polling loops and their completion
        /// handlers see the close; a loop notices it after its current one-second sleep.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            cerrado = true;
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Modify flow. For a MULTI remote the order is: read type and serial, refuse a remote
        /// whose serial is not this key's, erase every access in borrar, read the button states
        /// after the erase, then compare free buttons with what is to be added. Reading the states
        /// last means that buttons freed by the erase count as free. A NO MANAGER reply does
        /// nothing here, so the view stays on its waiting screen.
        /// </summary>
        private void ModificarMando()
        {
            if (mandoConectado != "NO MANAGER")
            {
                switch (mandoConectado)
                {
                    case "MULTI":
                        // The short pauses space out consecutive requests on the programmer port.
                        Thread.Sleep(50);
                        int tipoMando = global::JaltaRia.ManagerFunctions.GetTipoMULTI(SerialPort.serialPortManager);
                        Thread.Sleep(50);
                        numeroSerieMando = global::JaltaRia.ManagerFunctions.GetNumeroSerieMULTI(SerialPort.serialPortManager);

                        // The key's identifier is read as decimal and the remote's serial as hex;
                        // e.g. a serial of 0000001A gives 26, so it matches a key whose identifier
                        // is 26.
                        if (Convert.ToInt32(llave.IdentificadorNorrivan) == Convert.ToInt32(numeroSerieMando, 16))
                        {
                            bool[] estados;
                            int posLibres;
                            // Each access to erase is found through its stored position, whose
                            // EspacioOcupado is the button it was programmed on.
                            foreach (Acceso acceso in borrar)
                            {
                                Posicion posicion = SQLClass.getPosicionLlaveAcceso(llave.IdContenedor, acceso.IdAcceso);
                                if (global::JaltaRia.ManagerFunctions.borrarPosicionMulti(SerialPort.serialPortManager, posicion.EspacioOcupado))
                                {
                                    // The position is released in the database only when the
                                    // remote confirms the erase, so a failed erase leaves the
                                    // record as it was.
                                    SQLClass.reservarPosicion(posicion.IdPosicion, -1);
                                }
                            }
                            // A true state means the button gets its combo box disabled, so the
                            // count below is of buttons left selectable: only the 4 (MULTI433) or
                            // 3 buttons that have a combo box count.
                            estados = global::JaltaRia.ManagerFunctions.GetEstadoMulti(SerialPort.serialPortManager);
                            posLibres = 0;
                            for (int i = 0; i < (tipoMando == MULTI433 ? 4 : 3); i++)
                            {
                                if (!estados[i])
                                {
                                    posLibres++;
                                }
                            }
                            if (programar.Count != 0)
                            {
                                // As for SIMPLY, equal counts are enough: 3 free buttons take 3
                                // accesses.
                                if (posLibres >= programar.Count)
                                {
                                    DeshabilitarComboboxMULTI(estados);
                                    // The capacity check has run for every type, but only the two
                                    // 433 types reach a button panel; the 868 types close with a
                                    // message.
                                    switch (tipoMando)
                                    {
                                        case MULTI433:
                                            labelTitulo.Text = Language.rm.GetString("ElegirAccesoBoton");
                                            panelPrincipal.Visible = false;
                                            panelMulti4b.Visible = true;
                                            break;
                                        case MULTI868:
                                        case MULTI2018_868:
                                            DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("Mando868"));
                                            dialogo.ShowDialog();
                                            this.Close();
                                            break;
                                        case MULTI2018_433:
                                            labelTitulo.Text = Language.rm.GetString("ElegirAccesoBoton");
                                            panelPrincipal.Visible = false;
                                            panelMulti3b.Visible = true;
                                            break;
                                    }
                                }
                                else
                                {
                                    DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("MandoNoCapacidad"));
                                    dialogo.ShowDialog();
                                    this.Close();
                                }

                            }
                            else
                            {
                                DialogoPersonalizado dialogo = new DialogoPersonalizado(0, Language.rm.GetString("MandoProgramadoCorrectamente"));
                                dialogo.ShowDialog();
                                this.Close();
                            }                            
                        }
                        else
                        {
                            DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("MandoIncorrecto"));
                            dialogo.ShowDialog();
                            this.Close();
                        }
                        break;

                    case "SIMPLY":
                        Thread.Sleep(30);
                        // The SIMPLY configuration arrives as text fields: data[0] is the serial,
                        // data[3] and data[4] are firmware type and version in hex, and data[6] is
                        // the model code in decimal. A model other than SIMPLY2018_433 does
                        // nothing here and leaves the view on its waiting screen.
                        string[] data = global::JaltaRia.ManagerFunctions.getConfiguracionSimply(SerialPort.serialPortManager);
                        if(int.Parse(data[6]) == SIMPLY2018_433) //Comprobar que es un mando válido, puesto que el valor 3 se corresponde con 2018-433
                        {
                            numeroSerieMando = data[0];
                            if (Convert.ToInt32(llave.IdentificadorNorrivan) == Convert.ToInt32(numeroSerieMando, 16))
                            {
                                bool[] estados;
                                int posLibres;
                                foreach (Acceso acceso in borrar)
                                {
                                    Posicion posicion = SQLClass.getPosicionLlaveAcceso(llave.IdContenedor, acceso.IdAcceso);
                                    if (global::JaltaRia.ManagerFunctions.borrarPosicionSimply(SerialPort.serialPortManager, posicion.EspacioOcupado))
                                    {
                                        SQLClass.reservarPosicion(posicion.IdPosicion, -1);
                                    }
                                }
                                // As in the MULTI branch, the states are read after the erase, but
                                // every returned entry is counted rather than a fixed three or
                                // four.
                                estados = global::JaltaRia.ManagerFunctions.GetEstadoSimply(SerialPort.serialPortManager);
                                posLibres = 0;
                                for (int i = 0; i < estados.Length; i++)
                                {
                                    if (!estados[i])
                                    {
                                        posLibres++;
                                    }
                                }
                                // For SIMPLY, equal counts are enough, so 2 free buttons take 2
                                // accesses. With nothing to add, the erase alone completes the
                                // modification, as for MULTI.
                                if (accesos.Count == 0)
                                {
                                    DialogoPersonalizado dialogo = new DialogoPersonalizado(0, Language.rm.GetString("MandoProgramadoCorrectamente"));
                                    dialogo.ShowDialog();
                                    this.Close();
                                }
                                else if (accesos.Count <= posLibres)
                                {
                                    // Disabling from the states before the panel appears keeps
                                    // used buttons out of reach, and estadosMando keeps these
                                    // states for ActivarComboBox.
                                    DeshabilitarComboboxSIMPLY(estados);
                                    labelTitulo.Text = Language.rm.GetString("ElegirAccesoBoton");
                                    panelPrincipal.Visible = false;
                                    panelMulti3b.Visible = true;
                                }
                                else
                                {
                                    DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("MandoNoCapacidad"));
                                    dialogo.ShowDialog();
                                    this.Close();
                                }
                            }
                            else
                            {
                                DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("MandoIncorrecto"));
                                dialogo.ShowDialog();
                                this.Close();
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Reposición flow. When the connected remote's serial matches the key, the user confirms
        /// reprogramming that same remote: every access of the key goes back to the button its
        /// position already records, the reposición counter rises and ProgramarMando runs at once
        /// with no panel. When the serial differs, the remote is handled as a replacement: all of
        /// the key's accesses must fit its free buttons and the user assigns them on the panel.
        /// </summary>
        private void ReponerMando()
        {
            if (mandoConectado != "NO MANAGER")
            {
                switch (mandoConectado)
                {
                    case "MULTI":                        
                        Thread.Sleep(50);
                        int tipoMando = global::JaltaRia.ManagerFunctions.GetTipoMULTI(SerialPort.serialPortManager);
                        Thread.Sleep(50);
                        numeroSerieMando = global::JaltaRia.ManagerFunctions.GetNumeroSerieMULTI(SerialPort.serialPortManager);

                        /*MANEJO DEL RESET DETECTADO*/
                        if (Convert.ToInt32(llave.IdentificadorNorrivan) == Convert.ToInt32(numeroSerieMando, 16))
                        {
                            // Only an OK result goes on; any other close ends the flow with
                            // Cancel.
                            DialogoPersonalizado2botonesConfirmacion dialogo = new DialogoPersonalizado2botonesConfirmacion(2, Language.rm.GetString("ReposicionMismoMando"));
                            dialogo.ShowDialog();
                            if (dialogo.DialogResult == DialogResult.OK)
                            {
                                // borrar is reused here as the list of the key's accesses; nothing
                                // is erased from the remote in this path.
                                borrar = SQLClass.getAccesosLlaves(llave.IdContenedor);
                                foreach (Acceso acceso in borrar)
                                {
                                    Posicion posicion = SQLClass.getPosicionLlaveAcceso(llave.IdContenedor, acceso.IdAcceso);
                                    // EspacioOcupado indexes the eight-slot array, so it must lie
                                    // between 0 and 7; e.g. an access stored on button 2 fills
                                    // accesosProgramados[2] and is sent to button 2 again.
                                    accesosProgramados[posicion.EspacioOcupado] = acceso.IdAcceso;
                                }
                                // Once every button is filled, the key's reposición rises once
                                // and the remote is programmed once.
                                AumentarRepoLlave(llave);
                                // The maximum is read after AumentarRepoLlave, so it reflects the
                                // raised counter. ProgramarMando sends the counter as one hex
                                // digit, which holds 0 to 15: a reading of 14 shows the
                                // last-reposición notice, and a reading of 15 asks for
                                // confirmation before programming.
                                if(maximaReposicion(llave) == 14) {
                                    DialogoPersonalizado dialogo2 = new DialogoPersonalizado(2, Language.rm.GetString("UltimaReposicion"));
                                    dialogo2.ShowDialog();
                                }
                                if (maximaReposicion(llave) == 15)
                                {
                                    DialogoPersonalizado2botonesConfirmacion dialogo3 = new DialogoPersonalizado2botonesConfirmacion(2,Language.rm.GetString("UltimaReposicionBloqueo"));
                                    dialogo3.ShowDialog();
                                    if (dialogo3.DialogResult == DialogResult.OK) {
                                        ProgramarMando();
                                    }
                                    else {
                                        // DialogResult is set without programming; when the view
                                        // was opened with ShowDialog, this closes it.
                                        this.DialogResult = DialogResult.Cancel;
                                    }
                                }
                                else
                                    ProgramarMando();
                            }
                            else
                            {
                                DialogoPersonalizado dialogo2 = new DialogoPersonalizado(2, Language.rm.GetString("ProgramacionCancelada"));
                                dialogo2.ShowDialog();
                                this.DialogResult = DialogResult.Cancel;
                            }
                        }
                        /*MANEJO: PROGRAMAR KIT*/
                        else
                        {
                            // For a different remote every access of the key must be programmed,
                            // so programar is replaced by the full list from the database.
                            programar = SQLClass.getAccesosLlaves(llave.IdContenedor);
                            bool[] estados = global::JaltaRia.ManagerFunctions.GetEstadoMulti(SerialPort.serialPortManager);
                            int posLibres = 0;
                            // Only the buttons that have a combo box count.
                            for (int i = 0; i < (tipoMando == MULTI433 ? 4 : 3); i++)
                            {
                                if (!estados[i])
                                {
                                    posLibres++;
                                }
                            }

                            if (programar.Count != 0)
                            {
                                if (posLibres >= programar.Count)
                                {
                                    DeshabilitarComboboxMULTI(estados);
                                    AumentarRepoLlave(llave);
                                    switch (tipoMando)
                                    {
                                        case MULTI433:
                                            labelTitulo.Text = Language.rm.GetString("ElegirAccesoBoton");
                                            panelPrincipal.Visible = false;
                                            panelMulti4b.Visible = true;
                                            break;
                                        case MULTI868:
                                        case MULTI2018_868:
                                            DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("Mando868"));
                                            dialogo.ShowDialog();
                                            this.Close();
                                            break;
                                        case MULTI2018_433:
                                            labelTitulo.Text = Language.rm.GetString("ElegirAccesoBoton");
                                            panelPrincipal.Visible = false;
                                            panelMulti3b.Visible = true;
                                            break;
                                    }
                                }
                                else
                                {
                                    DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("MandoNoCapacidad"));
                                    dialogo.ShowDialog();
                                    this.Close();
                                }
                            }
                            else
                            {
                                DialogoPersonalizado dialogo = new DialogoPersonalizado(0, Language.rm.GetString("MandoProgramadoCorrectamente"));
                                dialogo.ShowDialog();
                                this.Close();
                            }
                        }
                        break;


                    case "SIMPLY":
                        Thread.Sleep(30);
                        string[] data = global::JaltaRia.ManagerFunctions.getConfiguracionSimply(SerialPort.serialPortManager);
                        if (int.Parse(data[6]) == SIMPLY2018_433) //Comprobar que es un mando válido, puesto que el valor 3 se corresponde con 2018-433
                        {
                            numeroSerieMando = data[0];
                            /*MANEJO DEL RESET DETECTADO*/
                            if (Convert.ToInt32(llave.IdentificadorNorrivan) == Convert.ToInt32(numeroSerieMando, 16))
                            {
                                //DIÁLOGO OK --> Usuario reponer, nueva programación 
                                DialogoPersonalizado2botonesConfirmacion dialogo = new DialogoPersonalizado2botonesConfirmacion(2, Language.rm.GetString("ReposicionMismoMando"));
                                dialogo.ShowDialog();
                                if (dialogo.DialogResult == DialogResult.OK)
                                {
                                    // Same as the MULTI branch, but without the checks on the
                                    // counter reaching 14 or 15.
                                    borrar = SQLClass.getAccesosLlaves(llave.IdContenedor);
                                    foreach (Acceso acceso in borrar)
                                    {
                                        Posicion posicion = SQLClass.getPosicionLlaveAcceso(llave.IdContenedor, acceso.IdAcceso);
                                        accesosProgramados[posicion.EspacioOcupado] = acceso.IdAcceso;
                                    }
                                    AumentarRepoLlave(llave);
                                    ProgramarMando();
                                }
                                else
                                {
                                    DialogoPersonalizado dialogo2 = new DialogoPersonalizado(2, Language.rm.GetString("ProgramacionCancelada"));
                                    dialogo2.ShowDialog();
                                    this.DialogResult = DialogResult.Cancel;
                                }
                            }
                            /*MANEJO: PROGRAMAR KIT*/
                            else
                            {
                                bool resultFirmware = false;
                                int tipoFirmware = Convert.ToInt32(data[3], 16);
                                int versionFirmware = Convert.ToInt32(data[4], 16);
                                // Any firmware type other than 0x55, or a version of 0x04 or
                                // lower, needs an update first; e.g. type 0x55 with version 0x05
                                // goes straight to the button check, while type 0x55 with version
                                // 0x04 offers the update.
                                if (tipoFirmware != 0x55 || versionFirmware <= 0x04)
                                {
                                    DialogoPersonalizado2botonesConfirmacion dialogo = new DialogoPersonalizado2botonesConfirmacion(1, Language.rm.GetString("VersionFirmwareNoCompatible"));
                                    dialogo.ShowDialog();
                                    if (dialogo.DialogResult == DialogResult.OK)
                                    {
                                        // The update window is modal, and only its OK result lets
                                        // programming go on.
                                        ActualizarMandos actualizarMandos = new ActualizarMandos();
                                        actualizarMandos.ShowDialog();
                                        if (actualizarMandos.DialogResult == DialogResult.OK)
                                        {
                                            resultFirmware = true;
                                        }
                                        else
                                        {
                                            resultFirmware = false;
                                        }
                                    }
                                    else
                                    {
                                        resultFirmware = false;
                                    }
                                }
                                else
                                {
                                    resultFirmware = true;
                                }

                                if (resultFirmware)
                                {
                                    bool[] estados = global::JaltaRia.ManagerFunctions.GetEstadoSimply(SerialPort.serialPortManager);
                                    int posLibres = 0;
                                    for (int i = 0; i < estados.Length; i++)
                                    {
                                        if (!estados[i])
                                        {
                                            posLibres++;
                                        }
                                    }
                                    // For accion 2, accesos is the full access list loaded in
                                    // Load, so every access of the key must fit in the free
                                    // buttons.
                                    if (accesos.Count <= posLibres)
                                    {
                                        DeshabilitarComboboxSIMPLY(estados);
                                        AumentarRepoLlave(llave);
                                        labelTitulo.Text = Language.rm.GetString("ElegirAccesoBoton");
                                        panelPrincipal.Visible = false;
                                        panelMulti3b.Visible = true;
                                    }
                                    else
                                    {
                                        DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("MandoNoCapacidad"));
                                        dialogo.ShowDialog();
                                        this.Close();
                                    }
                                }
                                else
                                {
                                    DialogoPersonalizado2botonesConfirmacion dialogo = new DialogoPersonalizado2botonesConfirmacion(1, Language.rm.GetString("VersionFirmwareNoCompatible"));
                                    dialogo.ShowDialog();
                                    this.Close();
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
            
        }

        /// <summary>
        /// Highest Reposicion among the key's positions, or 0 when the key has none; used to warn
        /// as the counter nears the top of one hex digit.
        /// </summary>
        private int maximaReposicion(Llave llave) {
            List<Posicion> posiciones = SQLClass.getPosicionesLlave(llave.IdContenedor);
            int reposicion = 0;
            for (int i = 0; i < posiciones.Count; i++)
            {
                if (posiciones[i].Reposicion > reposicion)
                    reposicion = posiciones[i].Reposicion;
            }
            return reposicion;
        }

        /// <summary>
        /// Raises the reposición of every position of the key in one pass. It first checks whether
        /// any position already stands at 15 and passes that one flag to every update, so all
        /// positions get the same flag and none sees a value already changed by this pass.
        /// </summary>
        private void AumentarRepoLlave(Llave llave)
        {
            List<Posicion> posiciones = SQLClass.getPosicionesLlave(llave.IdContenedor);
            bool ultima_reposicion = false;
            for (int i = 0; i < posiciones.Count; i++)
            {
                if (posiciones[i].Reposicion == 15)
                    ultima_reposicion = true;
            }

            //Siempre que se resetee o se use un nuevo mando se aumenta la repo de todas las posiciones en 1
            foreach (Posicion posicion in posiciones)
            {
                SQLClass.updatePosicionAumentarRepo(posicion.IdPosicion, ultima_reposicion);
            }
        }

        /// <summary>
        /// New-remote flow. For MULTI, capacity is checked before the serial is read and before the
        /// type is matched. For SIMPLY, the model code comes first, then firmware, then the serial
        /// and its use in this installation, and capacity last. A NO MANAGER reply restarts the
        /// whole search from the programmer stage.
        /// </summary>
        private void ProgramarMandoNuevo()
        {
            

            if (mandoConectado != "NO MANAGER")
            {
                switch (mandoConectado)
                {
                    case "MULTI":
                        Thread.Sleep(50);
                        int tipoMando = global::JaltaRia.ManagerFunctions.GetTipoMULTI(SerialPort.serialPortManager);
                        // MULTI433 has four button combo boxes and the other types three, so only
                        // that many states are counted; e.g. states false, true, false, false on a
                        // MULTI433 give 3 free buttons, enough for up to 3 accesses.
                        bool[] estados = global::JaltaRia.ManagerFunctions.GetEstadoMulti(SerialPort.serialPortManager);
                        int posLibres = 0;
                        // Only the buttons that have a combo box count.
                        for (int i = 0; i < (tipoMando == MULTI433 ? 4 : 3); i++)
                        {
                            if (!estados[i])
                            {
                                posLibres++;
                            }
                        }
                        if (posLibres >= accesos.Count)
                        {
                            DeshabilitarComboboxMULTI(estados);
                            Thread.Sleep(50);
                            numeroSerieMando = global::JaltaRia.ManagerFunctions.GetNumeroSerieMULTI(SerialPort.serialPortManager);
                            // The serials 00000000 and FFFFFFFF are refused with the
                            // MandoNoNumeroSerie message.
                            if (numeroSerieMando != "00000000" && numeroSerieMando != "FFFFFFFF")
                            {
                                /*MANEJO: PROGRAMAR NUEVO KIT*/
                                if (SQLClass.getIdLlaveIdNorrivan(Convert.ToInt32(numeroSerieMando, 16), idInstalacion) == -1)
                                {
                                    // Reached only when the serial lookup returns -1 for this
                                    // installation; the type then picks the panel.
                                    switch (tipoMando)
                                    {
                                        case MULTI433:
                                            labelTitulo.Text = Language.rm.GetString("ElegirAccesoBoton");
                                            panelPrincipal.Visible = false;
                                            panelMulti4b.Visible = true;
                                            break;
                                        case MULTI868:
                                        case MULTI2018_868:
                                            DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("Mando868"));
                                            dialogo.ShowDialog();
                                            this.Close();
                                            break;
                                        case MULTI2018_433:
                                            labelTitulo.Text = Language.rm.GetString("ElegirAccesoBoton");
                                            panelPrincipal.Visible = false;
                                            panelMulti3b.Visible = true;
                                            break;
                                    }
                                }
                                else
                                {
                                    DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("ReposicionMismoMando"));
                                    dialogo.ShowDialog();
                                    this.Close();
                                }
                            }
                            else
                            {
                                DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("MandoNoNumeroSerie"));
                                dialogo.ShowDialog();
                                this.Close();
                            }
                        }
                        else
                        {
                            DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("MandoNoCapacidad"));
                            dialogo.ShowDialog();
                            this.Close();
                        }
                        break;

                    case "SIMPLY":
                        Thread.Sleep(30);
                        string[] data = global::JaltaRia.ManagerFunctions.getConfiguracionSimply(SerialPort.serialPortManager);
                        if (int.Parse(data[6]) == SIMPLY2018_433) //Comprobar que es un mando válido, puesto que el valor 3 se corresponde con 2018-433
                        {
                            bool resultFirmware = false;
                            int tipoFirmware = Convert.ToInt32(data[3], 16);
                            int versionFirmware = Convert.ToInt32(data[4], 16);
                            // Same firmware rule as in ReponerMando: any type other than 0x55, or
                            // a version of 0x04 or lower, offers the update first.
                            if (tipoFirmware != 0x55 || versionFirmware <= 0x04)
                            {
                                DialogoPersonalizado2botonesConfirmacion dialogo = new DialogoPersonalizado2botonesConfirmacion(1, Language.rm.GetString("VersionFirmwareNoCompatible"));
                                dialogo.ShowDialog();
                                if (dialogo.DialogResult == DialogResult.OK)
                                {
                                    ActualizarMandos actualizarMandos = new ActualizarMandos();
                                    actualizarMandos.ShowDialog();
                                    if (actualizarMandos.DialogResult == DialogResult.OK)
                                    {
                                        resultFirmware = true;
                                    }
                                    else
                                    {
                                        resultFirmware = false;
                                    }
                                }
                                else
                                {
                                    resultFirmware = false;
                                }
                            }
                            else
                            {
                                resultFirmware = true;
                            }
                            if (resultFirmware)
                            {
                                numeroSerieMando = data[0];
                                if (numeroSerieMando != "00000000" && numeroSerieMando != "FFFFFFFF")
                                {
                                    // Only a -1 result lets programming go on; any other result
                                    // shows MandoYaUtilizado.
                                    if (SQLClass.getIdLlaveIdNorrivan(Convert.ToInt32(numeroSerieMando, 16), idInstalacion) == -1)
                                    {
                                        //MANEJO: KIT FIRMWARE CORRECTO
                                        bool[] estado = global::JaltaRia.ManagerFunctions.GetEstadoSimply(SerialPort.serialPortManager);
                                        int posLibres1 = 0;
                                        for (int i = 0; i < estado.Length; i++)
                                        {
                                            if (!estado[i])
                                            {
                                                posLibres1++;
                                            }
                                        }
                                        // For accion 0, accesos holds every access of the key;
                                        // e.g. 3 free buttons take 3 accesses but not 4.
                                        if (accesos.Count <= posLibres1)
                                        {
                                            DeshabilitarComboboxSIMPLY(estado);
                                            labelTitulo.Text = Language.rm.GetString("ElegirAccesoBoton");
                                            panelPrincipal.Visible = false;
                                            panelMulti3b.Visible = true;
                                        }
                                        else
                                        {
                                            DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("MandoNoCapacidad"));
                                            dialogo.ShowDialog();
                                            this.Close();
                                        }
                                    }
                                    else
                                    {
                                        DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("MandoYaUtilizado"));
                                        dialogo.ShowDialog();
                                        this.Close();
                                    }
                                }
                                else
                                {
                                    DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("MandoNoNumeroSerie"));
                                    dialogo.ShowDialog();
                                    this.Close();
                                }
                            }
                            else
                            {
                                DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("VersionFirmwareIncompatible"));
                                dialogo.ShowDialog();
                                this.Close();
                            }
                        }
                        else
                        {
                            DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("SimplyNoCompatible"));
                            dialogo.ShowDialog();
                            this.Close();
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // The search starts over from the programmer stage; mandoConectado keeps NO
                // MANAGER until the next remote reply replaces it.
                EsperarManager();
            }
        }

        /// <summary>
        /// Disables, on both panels at once, the combo box of every button that estados reports as
        /// true, after keeping a copy in estadosMando so that ActivarComboBox can apply it again.
        /// estados must hold exactly eight entries: CopyTo throws if it is longer than
        /// estadosMando, and the reads below need index 7. Entries 4 to 7 change no control.
        /// </summary>
        private void DeshabilitarComboboxMULTI(bool[] estados)
        {
            estados.CopyTo(estadosMando, 0);
            switch (estados[0])
            {
                case true:
                    comboBoxB1M3.Enabled = false;
                    comboBoxB1M4.Enabled = false;
                    break;
            }
            switch (estados[1])
            {
                case true:
                    comboBoxB2M3.Enabled = false;
                    comboBoxB2M4.Enabled = false;
                    break;
            }
            switch (estados[2])
            {
                case true:
                    comboBoxB3M3.Enabled = false;
                    comboBoxB3M4.Enabled = false;
                    break;
            }
            switch (estados[3])
            {
                case true:
                    comboBoxB4M4.Enabled = false;
                    break;

            }
            switch (estados[4])
            {
                case true:
                    break;

            }
            switch (estados[5])
            {
                case true:
                    break;

            }
            switch (estados[6])
            {
                case true:
                    break;

            }
            switch (estados[7])
            {
                case true:
                    break;

            }
        }

        /// <summary>
        /// SIMPLY variant: only the three-button panel is touched and only entries 0 to 2 are read,
        /// while the whole array is copied, so it may hold up to eight entries.
        /// </summary>
        private void DeshabilitarComboboxSIMPLY(bool[] estados)
        {
            estados.CopyTo(estadosMando, 0);
            switch (estados[0])
            {
                case true:
                    comboBoxB1M3.Enabled = false;
                    break;
            }
            switch (estados[1])
            {
                case true:
                    comboBoxB2M3.Enabled = false;
                    break;
            }
            switch (estados[2])
            {
                case true:
                    comboBoxB3M3.Enabled = false;
                    break;
            }
        }

        #region Funciones de selección en panel scripts
        /// <summary>
        /// Runs when the form is first shown, after the constructor has already started the search.
        /// Stacks the three panels at the origin and shows only the waiting panel, then fills every
        /// combo box with the accesses chosen by accion. The flow methods read accesos, so they
        /// rely on this handler having run before a remote is reported.
        /// </summary>
        private void VistaProgramacionMando_Load(object sender, EventArgs e)
        {
            // The designer places the button panels beside the waiting panel; resizing the form
            // and moving all three panels to the origin stacks them, and Visible then decides
            // which one shows.
            Height = 528;
            Width = 614;
            panelPrincipal.Location = new Point(0, 0);
            panelMulti3b.Location = new Point(0, 0);
            panelMulti4b.Location = new Point(0, 0);
            panelPrincipal.Visible = true;
            panelMulti3b.Visible = false;
            panelMulti4b.Visible = false;

            //If modificar solo muestra los accesos que haya que programar nuevos, sino muestra todos las instalaciones del tipo
            switch (accion)
            {
                // The new-remote and reposición flows offer every access of the key, while the
                // modify flow offers only the accesses to add.
                case 0:
                    accesos = SQLClass.getAccesosLlaves(llave.IdContenedor);
                    break;
                case 1:
                    accesos = programar;
                    break;
                case 2:
                    //caso reposición
                    accesos = SQLClass.getAccesosLlaves(llave.IdContenedor);
                    break;
            }
            // One item per access, with its name as the shown text and IdAcceso as the value; the
            // same item array goes into all seven combo boxes.
            ComboboxItem[] cbItems = new ComboboxItem[accesos.Count];
            for (int i = 0; i < cbItems.Length; i++)
            {
                ComboboxItem item = new ComboboxItem();
                item.Text = accesos[i].Nombre;
                item.Value = accesos[i].IdAcceso;
                cbItems[i] = item;
            }

            // Starts with every button slot empty.
            for (int i = 0; i < accesosProgramados.Length; i++)
            {
                accesosProgramados[i] = 0;
            }

            comboBoxB1M3.Items.AddRange(cbItems);
            comboBoxB2M3.Items.AddRange(cbItems);
            comboBoxB3M3.Items.AddRange(cbItems);
            comboBoxB1M4.Items.AddRange(cbItems);
            comboBoxB2M4.Items.AddRange(cbItems);
            comboBoxB3M4.Items.AddRange(cbItems);
            comboBoxB4M4.Items.AddRange(cbItems);

            // Programar stays hidden until DesactivarComboBoxVacios finds every access assigned.
            buttonRectangle1.Visible = false;
            buttonRectangle2.Visible = false;
        }

        /// <summary>
        /// True when idAcceso already sits in any of the eight slots; an empty slot holds 0, so a
        /// value of 0 always matches.
        /// </summary>
        private bool accesoYaProgramado(int idAcceso)
        {
            for (int i = 0; i < accesosProgramados.Length; i++)
            {
                if (accesosProgramados[i] == idAcceso)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts the filled slots; the handlers compare this with accesos.Count to decide whether
        /// the choice is complete.
        /// </summary>
        private int numeroAccesosProgramados()
        {
            int num = 0;
            for (int i = 0; i < accesosProgramados.Length; i++)
            {
                if (accesosProgramados[i] != 0)
                {
                    num++;
                }
            }

            return num;
        }

        /// <summary>
        /// The Programar buttons on both panels do the same thing; the slots already hold the
        /// choice made on whichever panel was used.
        /// </summary>
        private void buttonRectangle1_Click(object sender, EventArgs e)
        {
            ProgramarMando();
        }

        private void buttonRectangle2_Click(object sender, EventArgs e)
        {
            ProgramarMando();
        }


        /// <summary>
        /// Sends one programming command per filled slot, in button order 0 to 7, and stops at the
        /// first reply other than 00. A successful reply stores the button in the position's
        /// EspacioOcupado before the next slot, so positions sent before a failure keep their new
        /// button. When all succeed, the key is saved with numeroSerieMando and the latest
        /// mandoConectado, and DialogResult OK is set only if that save returns true; otherwise the
        /// form stays open. A failure sets Abort.
        /// </summary>
        private void ProgramarMando()
        {
            bool exito = true;
            string data = null;
            for (int i = 0; i < 8; i++)
            {
                if (accesosProgramados[i] != 0)
                {
                    // The position is looked up by key and access, not by button, so its serial,
                    // counter and key follow the access whichever button it is placed on.
                    Posicion posicion = SQLClass.getPosicionLlaveAcceso(llave.IdContenedor, accesosProgramados[i]);
                    // Field widths: serial six hex digits, counter one, button two, key sixteen;
                    // e.g. button 3 becomes 03 and a counter of 14 becomes E.
                    string serieNumber = posicion.NumeroSerie.ToString("X6");
                    string reposicion = posicion.Reposicion.ToString("X1");
                    string canalFijo = "02";
                    string numeroBoton = i.ToString("X2");
                    string claveMaestra = (SQLClass.getUserKeyPosicionManager(posicion.IdPosicion)).ToString("X16");
                    // The remote type is read again before each command, and this latest reply is
                    // the one actualizarLlavesProgramada receives.
                    mandoConectado = global::JaltaRia.ManagerFunctions.ComprobarMULTI(SerialPort.serialPortManager);
                    string instalador = global::JaltaRia.ManagerFunctions.obtenerInstalador(SerialPort.serialPortManager);
                    // The pauses space out the installer read, the send and the next slot's
                    // requests on the programmer port.
                    Thread.Sleep(250);
                    data = global::JaltaRia.ManagerFunctions.EnviarProgramacion(GenerarComando(serieNumber, reposicion, canalFijo, numeroBoton, claveMaestra, instalador, "0000"), SerialPort.serialPortManager);

                    Thread.Sleep(500);
                    if (data != "00")
                    {
                        exito = false;
                        break;
                    }
                    else
                    {                        
                        // numeroBoton is parsed as decimal; for buttons 0 to 7 the two-digit hex
                        // text reads the same in decimal, e.g. 07 gives 7.
                        SQLClass.updatePosicionEspacioOcupado(posicion.IdPosicion, Convert.ToInt32(numeroBoton));
                    }
                }
            }

            if (exito)
            {
                if (SQLClass.actualizarLlavesProgramada(Convert.ToInt32(numeroSerieMando, 16), llave.IdContenedor, mandoConectado))
                {
                    DialogoPersonalizado dialog = new DialogoPersonalizado(0, Language.rm.GetString("MandoProgramadoCorrectamente"));
                    dialog.ShowDialog();
                    this.DialogResult = DialogResult.OK;                    
                }                
            }
            else
            {
                this.DialogResult = DialogResult.Abort;
            }
        }

        /// <summary>
        /// Called when every access has a slot: disables each empty combo box on both panels so
        /// that no further button can be chosen, and shows Programar. Combo boxes that hold a
        /// choice stay enabled so the choice can still be changed.
        /// </summary>
        private void DesactivarComboBoxVacios()
        {
            /*Solo las filas que tienen 0 comboboxes con información se deberán deshabilitar completamente*/
            if (comboBoxB1M3.SelectedIndex == -1)
            {
                comboBoxB1M3.Enabled = false;
            }
            if (comboBoxB2M3.SelectedIndex == -1)
            {
                comboBoxB2M3.Enabled = false;
            }
            if (comboBoxB3M3.SelectedIndex == -1)
            {
                comboBoxB3M3.Enabled = false;
            }
            if (comboBoxB1M4.SelectedIndex == -1)
            {
                comboBoxB1M4.Enabled = false;
            }
            if (comboBoxB2M4.SelectedIndex == -1)
            {
                comboBoxB2M4.Enabled = false;
            }
            if (comboBoxB3M4.SelectedIndex == -1)
            {
                comboBoxB3M4.Enabled = false;
            }
            if (comboBoxB4M4.SelectedIndex == -1)
            {
                comboBoxB4M4.Enabled = false;
            }
            buttonRectangle1.Visible = true;
            buttonRectangle2.Visible = true;
        }

        /// <summary>
        /// Undoes DesactivarComboBoxVacios when the choice becomes incomplete: every combo box but
        /// those of the buttons the remote already uses is enabled, and Programar is hidden.
        /// </summary>
        private void ActivarComboBox()
        {
            if (!comboBoxB1M3.Enabled)
            {
                comboBoxB1M3.Enabled = true;
            }
            if (!comboBoxB2M3.Enabled)
            {
                comboBoxB2M3.Enabled = true;
            }
            if (!comboBoxB3M3.Enabled)
            {
                comboBoxB3M3.Enabled = true;
            }
            if (!comboBoxB1M4.Enabled)
            {
                comboBoxB1M4.Enabled = true;
            }
            if (!comboBoxB2M4.Enabled)
            {
                comboBoxB2M4.Enabled = true;
            }
            if (!comboBoxB3M4.Enabled)
            {
                comboBoxB3M4.Enabled = true;
            }
            if (!comboBoxB4M4.Enabled)
            {
                comboBoxB4M4.Enabled = true;
            }
            // Applying the stored remote states again after enabling everything disables once more
            // the combo boxes of buttons already in use.
            DeshabilitarComboboxMULTI(estadosMando);
            buttonRectangle1.Visible = false;
            buttonRectangle2.Visible = false;
        }
        #endregion

        #region Cuando se cablia un combobox
        /// <summary>
        /// Each handler owns one slot: B1 writes slot 0, B2 slot 1, B3 slot 2 and B4 slot 3, and
        /// the three- and four-button panels share those slots. A choice already held in any slot
        /// is refused and the box is cleared; otherwise the slot is filled, and once the filled
        /// slots equal accesos.Count the choice is complete. E.g. with two accesses, a choice on B1
        /// leaves 1 of 2 and nothing changes, and a choice on B3 then makes 2 of 2 and Programar
        /// appears.
        /// </summary>
        private void comboBoxB1M3_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxB1M3.SelectedItem != null)
            {
                if (accesoYaProgramado(((ComboboxItem)comboBoxB1M3.SelectedItem).Value))
                {
                    MessageBox.Show(Language.rm.GetString("AccesoYaAsignado"));
                    comboBoxB1M3.ResetText();
                    // Setting SelectedIndex to -1 raises this handler again with no selected item,
                    // and that call takes the else branch.
                    comboBoxB1M3.SelectedIndex = -1;
                    // The slot is emptied too, so the value this box held before the refused
                    // choice no longer counts.
                    accesosProgramados[0] = 0;
                    ActivarComboBox();
                    return;
                }
                accesosProgramados[0] = ((ComboboxItem)comboBoxB1M3.SelectedItem).Value;
                // Equality, not a greater count, completes the choice; each access can fill only
                // one slot because duplicates are refused above.
                if (numeroAccesosProgramados() == accesos.Count)
                {
                    DesactivarComboBoxVacios();
                    return;
                }
            }
            else
            {
                // A cleared box no longer counts toward completion, so the choice is reopened
                // unless the filled slots still equal accesos.Count.
                if (numeroAccesosProgramados() != accesos.Count)
                {
                    ActivarComboBox();
                }
            }
        }

        private void comboBoxB2M3_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxB2M3.SelectedItem != null)
            {
                // Contains makes the same check as accesoYaProgramado.
                if (accesosProgramados.Contains(((ComboboxItem)comboBoxB2M3.SelectedItem).Value))
                {
                    MessageBox.Show(Language.rm.GetString("AccesoYaAsignado"));
                    comboBoxB2M3.ResetText();
                    comboBoxB2M3.SelectedIndex = -1;
                    accesosProgramados[1] = 0;
                    ActivarComboBox();
                    return;
                }
                accesosProgramados[1] = ((ComboboxItem)comboBoxB2M3.SelectedItem).Value;
                if (numeroAccesosProgramados() == accesos.Count)
                {
                    DesactivarComboBoxVacios();
                    return;
                }
            }
            else
            {
                if (numeroAccesosProgramados() != accesos.Count)
                {
                    ActivarComboBox();
                }
            }
        }

        private void comboBoxB3M3_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxB3M3.SelectedItem != null)
            {
                if (accesosProgramados.Contains(((ComboboxItem)comboBoxB3M3.SelectedItem).Value))
                {
                    MessageBox.Show(Language.rm.GetString("AccesoYaAsignado"));
                    comboBoxB3M3.ResetText();
                    comboBoxB3M3.SelectedIndex = -1;
                    accesosProgramados[2] = 0;
                    ActivarComboBox();
                    return;
                }
                accesosProgramados[2] = ((ComboboxItem)comboBoxB3M3.SelectedItem).Value;
                if (numeroAccesosProgramados() == accesos.Count)
                {
                    DesactivarComboBoxVacios();
                    return;
                }
            }
            else
            {
                if (numeroAccesosProgramados() != accesos.Count)
                {
                    ActivarComboBox();
                }
            }
        }

        /// <summary>
        /// Writes slot 0 like comboBoxB1M3, for the four-button panel.
        /// </summary>
        private void comboBoxB1M4_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxB1M4.SelectedItem != null)
            {
                if (accesosProgramados.Contains(((ComboboxItem)comboBoxB1M4.SelectedItem).Value))
                {
                    MessageBox.Show(Language.rm.GetString("AccesoYaAsignado"));
                    comboBoxB1M4.ResetText();
                    comboBoxB1M4.SelectedIndex = -1;
                    accesosProgramados[0] = 0;
                    ActivarComboBox();
                    return;
                }
                accesosProgramados[0] = ((ComboboxItem)comboBoxB1M4.SelectedItem).Value;
                if (numeroAccesosProgramados() == accesos.Count)
                {
                    DesactivarComboBoxVacios();
                    return;
                }
            }
            else
            {
                if (numeroAccesosProgramados() != accesos.Count)
                {
                    ActivarComboBox();
                }
            }
        }

        private void comboBoxB2M4_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxB2M4.SelectedItem != null)
            {
                if (accesosProgramados.Contains(((ComboboxItem)comboBoxB2M4.SelectedItem).Value))
                {
                    MessageBox.Show(Language.rm.GetString("AccesoYaAsignado"));
                    comboBoxB2M4.ResetText();
                    comboBoxB2M4.SelectedIndex = -1;
                    accesosProgramados[1] = 0;
                    ActivarComboBox();
                    return;
                }
                accesosProgramados[1] = ((ComboboxItem)comboBoxB2M4.SelectedItem).Value;
                if (numeroAccesosProgramados() == accesos.Count)
                {
                    DesactivarComboBoxVacios();
                    return;
                }
            }
            else
            {
                if (numeroAccesosProgramados() != accesos.Count)
                {
                    ActivarComboBox();
                }
            }
        }

        private void comboBoxB3M4_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxB3M4.SelectedItem != null)
            {
                if (accesosProgramados.Contains(((ComboboxItem)comboBoxB3M4.SelectedItem).Value))
                {
                    MessageBox.Show(Language.rm.GetString("AccesoYaAsignado"));
                    comboBoxB3M4.ResetText();
                    comboBoxB3M4.SelectedIndex = -1;
                    accesosProgramados[2] = 0;
                    ActivarComboBox();
                    return;
                }
                accesosProgramados[2] = ((ComboboxItem)comboBoxB3M4.SelectedItem).Value;
                if (numeroAccesosProgramados() == accesos.Count)
                {
                    DesactivarComboBoxVacios();
                    return;
                }
            }
            else
            {
                if (numeroAccesosProgramados() != accesos.Count)
                {
                    ActivarComboBox();
                }
            }
        }

        /// <summary>
        /// Slot 3 is reachable only from the four-button panel.
        /// </summary>
        private void comboBoxB4M4_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxB4M4.SelectedItem != null)
            {
                if (accesosProgramados.Contains(((ComboboxItem)comboBoxB4M4.SelectedItem).Value))
                {
                    MessageBox.Show(Language.rm.GetString("AccesoYaAsignado"));
                    comboBoxB4M4.ResetText();
                    comboBoxB4M4.SelectedIndex = -1;
                    accesosProgramados[3] = 0;
                    ActivarComboBox();
                    return;
                }
                accesosProgramados[3] = ((ComboboxItem)comboBoxB4M4.SelectedItem).Value;
                if (numeroAccesosProgramados() == accesos.Count)
                {
                    DesactivarComboBoxVacios();
                    return;
                }
            }
            else
            {
                if (numeroAccesosProgramados() != accesos.Count)
                {
                    ActivarComboBox();
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds one framed programming command. The text opens with (H and carries a fixed
        /// prefix, two derived 16-digit keys, the remote serial with its counter, the installer,
        /// the installation, then fixed fields with the channel and button; a two-digit XOR
        /// checksum of that body follows, and a parenthesis closes it. The serial text built below
        /// must be at least eight characters long for NormalKeyGen, and claveMaestra must have an
        /// even length of at most sixteen digits.
        /// </summary>
        public string GenerarComando(string numeroSerie, string repo, string canle, string boton, string claveMaestra, string instalador, string instalacion)
        {
            string dataDefault = "(H";
            string codeNumber = "2900";
            codeNumber += "55";

            //NUMERO SERIE
            string numSerieEncriptado = global::JaltaRia.ReceiverFunctions.reordenarDato(numeroSerie) + "0" + repo;

            // The master key text is read from its last pair backwards, so its least significant
            // byte lands in b16Key[0]; e.g. 0011223344556677 puts 77 in b16Key[0] and 00 in
            // b16Key[7]. A shorter key leaves the upper bytes at 0.
            byte[] b16Key = new byte[8];
            for (int i = 0; i < claveMaestra.Length / 2; i++)
            {
                b16Key[i] = Convert.ToByte(claveMaestra.Substring((claveMaestra.Length - 2) - (i * 2), 2), 16);
            }

            // Key derived from the serial text and the master key, then reordered like the other
            // multi-byte fields.
            string IDClave = global::JaltaRia.ReceiverFunctions.reordenarDato(NormalKeyGen(numSerieEncriptado,b16Key));

            // claveFija is derived the same way, from the key built out of claveCero instead of
            // the master key.
            string claveCero = "0000000000000000";
            byte[] b16Key2 = new byte[8];
            for (int i = 0; i < claveCero.Length / 2; i++)
            {
                b16Key2[i] = Convert.ToByte(claveCero.Substring((claveCero.Length - 2) - (i * 2), 2), 16);
            }

            //ClaveFija
            string claveFija = global::JaltaRia.ReceiverFunctions.reordenarDato(NormalKeyGen(numSerieEncriptado, b16Key2));
            string claveData1 = "0" + numSerieEncriptado.Substring(0, 1) + "00";
            
            string dataAGenerar = "000000";
            string dataCanalFijo = canle;
            string dataAsignarBoton = "5E01";
            string dataBoton = boton;
            string dataRelleno = "000000";
            string dataRelleno2 = "0000";
            string dataRelleno3 = "00";
            string dataRelleno4 = "00";
            string dataRelleno5 = "09";

            // The installer and installation are reordered like the serial before being appended.
            instalador = global::JaltaRia.ReceiverFunctions.reordenarDato(instalador);
            instalacion = global::JaltaRia.ReceiverFunctions.reordenarDato(instalacion);

            codeNumber += IDClave + claveFija + numSerieEncriptado + instalador + instalacion
             + dataAGenerar + dataCanalFijo + dataAsignarBoton + dataBoton
             + dataRelleno + dataRelleno2 + dataRelleno3 + dataRelleno4 + dataRelleno5;
            // The checksum covers codeNumber only, neither the (H opening nor the closing
            // parenthesis.
            string message_crc = doCRC(codeNumber);
            dataDefault = dataDefault + codeNumber + message_crc + ")";

            return dataDefault;

        }

        /// <summary>
        /// XOR of the message read as consecutive hex byte pairs; e.g. 290055 gives 29 XOR 00 XOR
        /// 55, which is 7C. The message must have an even length, since each step reads the
        /// character after i, and must be hex, or Convert throws.
        /// </summary>
        private string doCRC(string message)
        {
            int checksum = 0;
            char[] temp = new char[2];
            for (int i = 0; i < message.Length; i += 2)
            {
                temp[0] = message[i];
                temp[1] = message[i + 1];
                checksum ^= Convert.ToInt32(new string(temp), 16);
            }
            // An XOR of bytes stays within 0 to 255, so X2 always yields exactly two digits.
            return checksum.ToString("X2");
        }

        /// <summary>
        /// Derives eight bytes from the first eight hex digits of SerialNumber. The same four bytes
        /// are decrypted twice with the same key, once with the high nibble of the fourth byte set
        /// to 2 and once set to 6, and the two four-byte results are written out highest byte
        /// first. Only Buffer[0..3] and Temp[0..7] are used.
        /// </summary>
        private string NormalKeyGen(string SerialNumber, byte[] ManufacturerKEY)
        {
            byte[] Buffer = new byte[16];
            int i;
            byte[] Temp = new byte[16];
            for (i = 0; i < 4; i++)
            {
                // Characters are taken in pairs from the start, so the first pair fills Buffer[0].
                Buffer[i] = Convert.ToByte(SerialNumber.Substring((i * 2), 2), 16); //numSerie
            }

            // Keeps the low nibble of the fourth byte and replaces the high one; e.g. 3A becomes
            // 2A here and 6A in the second pass.
            Buffer[3] &= (byte)0x0F;
            Buffer[3] |= 0x20;

            Decrypt(Buffer, ManufacturerKEY);
            for (i = 0; i < 4; i++)
                Temp[i] = Buffer[i];
            for (i = 0; i < 4; i++)
                Buffer[i] = Convert.ToByte(SerialNumber.Substring((i * 2), 2), 16); //numSerie
            Buffer[3] &= (byte)0x0F;
            Buffer[3] |= 0x60;
            Decrypt(Buffer, ManufacturerKEY);
            for (i = 0; i < 4; i++)
                Temp[4 + i] = Buffer[i];
            string result = "";
            // Temp[7] is written first, so the last byte of the second pass leads the 16-digit
            // result.
            for (i = 0; i < 8; i++)
                result += Temp[7 - i].ToString("X2");
            return result;
        }

        /// <summary>
        /// True when bit y of x is set, counting bit 0 as the least significant.
        /// </summary>
        private static bool BIT_TEST(byte x, byte y)
        {
            return (x & (1 << y)) != 0;
        }

        /// <summary>
        /// Transforms Buffer[0..3] in place as one 32-bit value, least significant byte first, over
        /// 528 single-bit rounds: 66 key bytes of 8 bits each. Each round computes one new bit from
        /// selected bits of the buffer and one key bit, shifts the whole value left by one while
        /// dropping its top bit, and inserts the new bit at the bottom.
        /// </summary>
        private static void Decrypt(byte[] Buffer, byte[] DKEY)
        {
            byte claveActual;
            // Key bytes are taken from DKEY[1] downward with wrap-around, in the order 1, 0, 7, 6,
            // 5 and so on; 66 bytes run through the eight-byte key eight times and then take bytes
            // 1 and 0 once more.
            short ptr = 1;
            {
                int mitadAlta, valor, loo;
                for (int X = 66; X > 0; X--)
                {
                    // ptr is decremented after the read and wraps from -1 to 7.
                    claveActual = DKEY[ptr--]; if (ptr < 0) ptr += 8;

                    for (loo = 8; loo > 0; loo--) /* decrypt! */
                    {
                        // Bits 6 and 1 of the top byte choose one of four constants.
                        if (BIT_TEST(Buffer[3], 6))
                        {
                            if (!(BIT_TEST(Buffer[3], 1))) valor = 58;
                            else valor = 92;
                        }
                        else
                        {
                            if (!(BIT_TEST(Buffer[3], 1))) valor = 116;
                            else valor = 46;
                        }
                        // When bit 3 of Buffer[2] is set, the constant's nibbles are exchanged, so
                        // bit 7 of the result comes from its bit 3.
                        if (BIT_TEST(Buffer[2], 3))
                        {
                            mitadAlta = valor / 16;
                            valor <<= 4;
                            valor |= mitadAlta;
                        }
                        // The shifts by 2 and by 1, chosen by bits of Buffer[1] and Buffer[0],
                        // move a different bit of the constant into bit 7; only bit 7 of valor is
                        // used below.
                        if (BIT_TEST(Buffer[1], 0)) valor <<= 2;
                        if (BIT_TEST(Buffer[0], 0)) valor <<= 1;
                        // Bit 7 after the XOR with Buffer[1], Buffer[3] and the current key byte
                        // is the round's new bit; claveActual shifts left after each round, so its
                        // bits are used from the most significant down.
                        valor ^= Buffer[1];
                        valor ^= Buffer[3];
                        valor ^= claveActual;

                        // The four shifts run from the top byte down, so each byte still sees its
                        // lower neighbour's old top bit; a compound shift on a byte drops the bit
                        // carried out of Buffer[3].
                        if ((Buffer[2] & 0x80) != 0x80)
                            Buffer[3] <<= 1;
                        else
                        {
                            Buffer[3] <<= 1;
                            Buffer[3] |= 0x01;
                        }
                        if ((Buffer[1] & 0x80) != 0x80)
                            Buffer[2] <<= 1;
                        else
                        {
                            Buffer[2] <<= 1;
                            Buffer[2] |= 0x01;
                        }
                        if ((Buffer[0] & 0x80) != 0x80)
                            Buffer[1] <<= 1;
                        else
                        {
                            Buffer[1] <<= 1;
                            Buffer[1] |= 0x01;
                        }
                        // Bit 7 of valor becomes the new lowest bit of the value.
                        if ((valor & 0x80) != 0x80)
                            Buffer[0] <<= 1;
                        else
                        {
                            Buffer[0] <<= 1;
                            Buffer[0] |= 0x01;
                        }
                        claveActual <<= 1;

                    }
                }
            }
        }

        /// <summary>
        /// Combo box entry: Text is what ToString shows in the list, and Value is the IdAcceso that
        /// the handlers store in the button slots.
        /// </summary>
        public class ComboboxItem
        {
            public string Text { get; set; }
            public int Value { get; set; }

            public override string ToString()
            {
                return Text;
            }
        }

    }
}
