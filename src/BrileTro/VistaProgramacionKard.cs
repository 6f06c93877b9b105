using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using BaseDeDatos;
using JaltaRia;
using MIFARE1K;
using HIDdllinterface;

namespace BrileTro
{
    public partial class VistaProgramacionKard : Form
    {
        /// <summary>
        /// Values of tipoProgramacion, chosen by the constructor that is used.
        /// </summary>
        public const int PROGRAMACION_TARJETA = 0;
        public const int BORRADO_TARJETA = 1;

        /// <summary>
        /// Writer handle opened for each run and closed in the completion handlers.
        /// </summary>
        IntPtr handle;

        /// <summary>
        /// Replaced by the key read from the card.
        /// </summary>
        byte[] claveSectorNorrivan = new byte[6];
        byte[] claveParaUsar = new byte[6];
        byte[] claveSectorLector = new byte[12];
        byte[] claveSectorLectorUsar = new byte[12];
        /// <summary>
        /// One entry per card sector, filled by the free-sector scans and cleared as sectors are
        /// used.
        /// </summary>
        int[] estadoPosiciones = new int[16];

        const int DETECTAR_ESCRITOR = 0;
        const int DETECTAR_TARJETA = 2;
        const int COMPROBAR_BD = 3;
        const int BUSCAR_HUECOS_LIBRES = 4;
        const int PROGRAMAR_TARJETA_NUEVA = 5;
        const int REPOSICION_MISMA_TARJETA = 6;
        const int REPOSICION_DISTINTA_TARJETA = 7;
        const int PROGRAMACION_ERRONEA = 8;
        const int PROGRAMACION_CORRECTA = 9;

        int pasoProgramacionTarjeta;
        int contadorVacias;

        List<Posicion> listaPosciones;

        int norrivanIntId;
        int idInstalacion;
        Llave llave;
        int tipoProgramacion;

        /// <summary>
        /// Programming mode for a key within the given installation.
        /// </summary>
        public VistaProgramacionKard(int idInstalacion,Llave llave)
        {
            //Inicializa la vista
            InitializeComponent();
            this.idInstalacion = idInstalacion;
            this.llave = llave;
            //Va a programar la tarjeta
            tipoProgramacion = PROGRAMACION_TARJETA;
        }

        /// <summary>
        /// Erase mode. idInstalacion stays 0 here, since only the programming path uses it.
        /// </summary>
        public VistaProgramacionKard(Llave llave)
        {
            //Inicializa la vista
            InitializeComponent();
            this.llave = llave;
            //Va a borrar la tarjeta
            tipoProgramacion = BORRADO_TARJETA;
        }

        /// <summary>
        /// The work starts from Load, so the completion handlers set DialogResult on a form that is
        /// already shown.
        /// </summary>
        private void VistaProgramacionKard_Load(object sender, EventArgs e)
        {
            //Segun la tarjeta a realizar 
            if (tipoProgramacion == PROGRAMACION_TARJETA)
            {
                //Cambia el texto de la etiqueta
                labelAccion.Text = Language.rm.GetString("Programando");
                iniciarBackgroundKard();
            }
            else
            {
                //Cambia el texto de la etiqueta
                labelAccion.Text = "Borrando tarjeta";
                iniciarBackgroundBorrarKard();
            }
        }

        public void iniciarBackgroundKard()
        {
            // Each run starts at writer detection.
            pasoProgramacionTarjeta = 0;
            //Se asigna al hilo la tarea a realizar 
            BackgroundWorker bw = new BackgroundWorker();
            //Se asigna al hilo la tarea a realizar 
            bw.DoWork += new DoWorkEventHandler(ProgramarKard);
            //Se asigna al hilo la funcion a ejecutar al terminar 
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(FinalizarProgramacion);
            //Se ejecuta la tarea en el hilo aparte 
            bw.RunWorkerAsync();
        }

        public void iniciarBackgroundBorrarKard()
        {
            //Se asigna al hilo la tarea a realizar 
            BackgroundWorker bw = new BackgroundWorker();
            //Se asigna al hilo la tarea a realizar 
            bw.DoWork += new DoWorkEventHandler(BorrarKard);
            //Se asigna al hilo la funcion a ejecutar al terminar 
            bw.RunWorkerCompleted += new RunWorkerCompletedEventHandler(FinalizarBorrado);
            //Se ejecuta la tarea en el hilo aparte 
            bw.RunWorkerAsync();
        }

        private void ProgramarKard(object sender, DoWorkEventArgs e)
        {
            //Realiza la programacion en el hilo
            ProgramarTarjeta();
        }

        /// <summary>
        /// Step machine run on the worker thread. Each case sets pasoProgramacionTarjeta and then
        /// calls itself again, so the value left when the outermost call returns is what
        /// FinalizarProgramacion reads. A case that ends without setting a new step, such as a
        /// cancelled confirmation, closes the form as Abort with no further message. Every dialog
        /// here is created and shown from the worker thread.
        /// </summary>
        private void ProgramarTarjeta()
        {
            bool programado;
            //Segun en el paso en el que nos encontremos
            switch (pasoProgramacionTarjeta)
            {
                case DETECTAR_ESCRITOR:
                    //Si el escritor esta conectado
                    if (HIDdll.API_USBGetConnectedDeviceNum() > 0)
                    {
                        //Abre una conexion con el escritor
                        if (HIDdll.API_USBOpenWithNum(out handle, 0, 64) == 0)
                        {
                            //Si no ha habido problemas pasa al siguiente paso
                            pasoProgramacionTarjeta = DETECTAR_TARJETA;
                            ProgramarTarjeta();
                        }
                        else
                        {
                            //Si la ha habido ningun problema reintentando
                            DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("EscritorNoConectado"));
                            // A failed open is not retried. Only a missing writer offers Retry.
                            dialogo.ShowDialog();
                            pasoProgramacionTarjeta = PROGRAMACION_ERRONEA;
                            ProgramarTarjeta();
                        }
                    }//Si no esta conectado
                    else
                    {
                        //Muestra un dialogo ofreciendo reintentar o cancelar
                        DialogoPersonalizado2botones dialogo = new DialogoPersonalizado2botones(1, Language.rm.GetString("EscritorNoConectado"));
                        dialogo.ShowDialog();
                        // Each retry adds one recursive call and repeats the device count check.
                        if(dialogo.DialogResult == DialogResult.Retry){
                            //Reintenta la conexion
                            pasoProgramacionTarjeta = DETECTAR_ESCRITOR;
                            ProgramarTarjeta();
                        }else{
                            pasoProgramacionTarjeta = PROGRAMACION_ERRONEA;
                            ProgramarTarjeta();
                        }
                    }
                    break;
                case DETECTAR_TARJETA:
                    //Detecta la tarjeta y obtiene su codigo
                    int codigoTarjeta = Mifare1K.comprobarTarjetaNorrivan(handle);
                    // 0 is a card of this system, 1 is no card, 2 is a foreign card. Any other
                    // code leaves the step unchanged and the run ends as Abort with no message.
                    if(codigoTarjeta == 0){
                        
                        //Continua con el paso siguiente
                        pasoProgramacionTarjeta = COMPROBAR_BD;
                        ProgramarTarjeta();
                        
                    }
                    if(codigoTarjeta == 1){
                        //Muestra error 
                        DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("TarjetaNoDetectada"));
                        dialogo.ShowDialog();
                        pasoProgramacionTarjeta = PROGRAMACION_ERRONEA;
                        ProgramarTarjeta();
                    }
                    if(codigoTarjeta == 2){
                        //Muestra error 
                        DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("TarjetaNoNorrivan"));
                        dialogo.ShowDialog();
                        pasoProgramacionTarjeta = PROGRAMACION_ERRONEA;
                        ProgramarTarjeta();
                    }
                    break;
                case COMPROBAR_BD:
                     //Consigue la clave del sector de identificacion
                    claveSectorNorrivan = Mifare1K.getClaveTarjetaNorrivan(handle);
                    // A fresh copy of the card key is passed, so claveSectorNorrivan itself is
                    // never handed to the library.
                    reinicializarClaveTarjeta();
                    //Hace getInfo de la posicion del identificador
                    string identificadorNorrivanChar = ReceiverFunctions.reordenarDato(Mifare1K.GetInformacionNorrivan(handle, claveParaUsar).Substring(0, 8));
                    // Parses the 8 hex digits as an Int32. Values from 80000000 upward come out
                    // negative, for example "FFFFFFFF" gives -1.
                    norrivanIntId = Convert.ToInt32(identificadorNorrivanChar, 16);
                    //Lo comprueba en la bd
                    int idLlaveTarjeta = SQLClass.getIdLlaveIdNorrivan(norrivanIntId, idInstalacion);
                    //Si no existe en la instalacion
                    if (idLlaveTarjeta == -1)
                    {
                        //Si la llave no ha sido programada pasa a programar
                        if (SQLClass.getidentificadorNorrivanTarjeta(llave.IdContenedor) == -1)
                        {
                            //Busca huecos libres para la tarjeta nueva
                            pasoProgramacionTarjeta = BUSCAR_HUECOS_LIBRES;
                            ProgramarTarjeta();
                        }
                        else
                        {
                            //Si la tarjeta fue programada para otra instalacion avisa
                            pasoProgramacionTarjeta = REPOSICION_DISTINTA_TARJETA;
                            ProgramarTarjeta();
                        }
                        break;
                    }
                    else
                    {
                        //Si la tarjeta es la correcta hasta aqui
                        if (idLlaveTarjeta == llave.IdContenedor)
                        {
                            //Reprograma la tarjeta para la misma llave
                            pasoProgramacionTarjeta = REPOSICION_MISMA_TARJETA;
                            ProgramarTarjeta();
                        }
                        else
                        {
                            //Si se se trata de otra llave la tarjeta no se programa 
                            DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("TarjetaYaInstalacion"));
                            dialogo.ShowDialog();
                            pasoProgramacionTarjeta = PROGRAMACION_ERRONEA;
                            ProgramarTarjeta();
                        }
                    }
                    break;
                case BUSCAR_HUECOS_LIBRES:
                    //Consigue la posiciones de la llave
                    listaPosciones = SQLClass.getPosicionesLlave(llave.IdContenedor);
                    // The count restarts, so a scan only counts sectors it checks itself.
                    contadorVacias = 0;
                    for (int i = 0; i < 16; i++)
                    {
                        // The key copy is refreshed before every sector check.
                        reinicializarClaveTarjeta();
                        //Si el sector esta vacio 
                        if (Mifare1K.comprobarSectorVacio(handle, i, claveParaUsar) == Mifare1K.POSICION_VACIA)
                        {
                            // 1 marks a free sector. 0 means used, or not reached by this scan.
                            estadoPosiciones[i] = 1;
                            contadorVacias++;
                            //Si hay suficiente sale del bucle
                        }
                        else
                        {
                            estadoPosiciones[i] = 0;
                        }
                        // The scan stops once it has found one more empty sector than the key
                        // needs. Sectors past that point keep the value they already held, 0
                        // unless set earlier, so getPosicionLibre only hands out sectors the scan
                        // reached. Example: with 3 positions the loop stops at the 4th empty
                        // sector.
                        if (contadorVacias > listaPosciones.Count) break;
                    }
                    //Comprueba que hay huecos suficientes
                    if (contadorVacias >= listaPosciones.Count)
                    {
                        //Pasa a programar la tarjeta
                        pasoProgramacionTarjeta = PROGRAMAR_TARJETA_NUEVA;
                        ProgramarTarjeta();
                    }
                    else
                    {
                        //Si no hay suficientes muestra error 
                        DialogoPersonalizado dialogo = new DialogoPersonalizado(1, Language.rm.GetString("Esta tarjeta no tiene suficientes huecos libres"));
                        dialogo.ShowDialog();
                        pasoProgramacionTarjeta = PROGRAMACION_ERRONEA;
                        ProgramarTarjeta();
                    }
                    break;
                case PROGRAMAR_TARJETA_NUEVA:
                    // With no positions the loop never runs, programado stays false and the run
                    // ends in PROGRAMACION_ERRONEA.
                    programado = false;
                    //Para cada posicion en la llave 
                    for (int i = 0; i < listaPosciones.Count; i++)
                    {
                        //Consigue la clave del lector
                        string claveLector = SQLClass.getKeyLectorPosicion(listaPosciones[i].IdPosicion).ToString("X12");
                        claveSectorLector = Mifare1K.stringToByteArray(claveLector);
                        //Toma un hueco libre de la tarjeta
                        int espacioOcupado = getPosicionLibre();
                        //Pone el puntero de la posicion
                        ushort punteroPosicion = (ushort)(Mifare1K.PRIMER_BLOQUE + espacioOcupado * Mifare1K.NUM_BLOQUES_SECTOR);
                        //Establece las claves en la tarjeta
                        reinicializarClaveTarjeta();
                        reinicializarClaveTarjetaLector();
                        Mifare1K.SetKey(handle, claveParaUsar, claveSectorLectorUsar, 0, punteroPosicion);
                        int reposicion = listaPosciones[i].Reposicion;
                        //Prepara todos los valores 
                        string serial = reposicion.ToString("X1") + "0" + listaPosciones[i].NumeroSerie.ToString("X6");
                        // User key as 16 uppercase hex digits, zero padded.
                        string UserKey = SQLClass.getUserKeyPosicion(listaPosciones[i].IdPosicion).ToString("X16");
                        //Genera los datos de la posicion
                        reinicializarClaveTarjetaLector();
                        if (Mifare1K.SetSerial(handle, serial, 0, claveSectorLectorUsar, (ushort)(punteroPosicion - 3)) == 0)
                        {
                            reinicializarClaveTarjetaLector();
                            if (Mifare1K.SetSincronismo(handle, serial, UserKey, 0, claveSectorLectorUsar, (ushort)(punteroPosicion - 2)) == 0)
                            {
                                //Guarda el hueco ocupado por la posicion
                                if (SQLClass.updatePosicionEspacioOcupado(listaPosciones[i].IdPosicion, espacioOcupado))
                                {
                                    // Clearing the slot stops getPosicionLibre from giving the
                                    // same sector to the next position. programado stays false
                                    // once an earlier position failed.
                                    estadoPosiciones[espacioOcupado] = 0;
                                    programado = i == 0 || programado;
                                }
                                else
                                {
                                    programado = false;
                                }
                            }
                            else
                            {
                                programado = false;
                            }
                        }
                        else
                        {
                            programado = false;
                        }
                    }
                    //Si se finalizo correctamente
                    if (programado)
                    {
                        // The card identifier is recorded against the key only after the loop has
                        // finished.
                        SQLClass.actualizarLlavesProgramada(norrivanIntId, llave.IdContenedor, "TARJETA");
                        pasoProgramacionTarjeta = PROGRAMACION_CORRECTA;
                        ProgramarTarjeta();
                    }
                    else
                    {
                        pasoProgramacionTarjeta = PROGRAMACION_ERRONEA;
                        ProgramarTarjeta();
                    }
                    break;
                case REPOSICION_MISMA_TARJETA:
                    //Genera la lista con las posiciones de la instalacion
                    listaPosciones = SQLClass.getPosicionesLlave(llave.IdContenedor);
                    // If the user does not confirm, the step stays REPOSICION_MISMA_TARJETA and
                    // the form closes as Abort with no other message.
                    DialogoPersonalizado2botonesConfirmacion dialogoReposicion = new DialogoPersonalizado2botonesConfirmacion(2, Language.rm.GetString("TarjetaYaProgramada"));
                    dialogoReposicion.ShowDialog();
                    //Si el usuario confirma la operacion
                    if (dialogoReposicion.DialogResult == DialogResult.OK)
                    {
                        programado = false;
                        //Para cada posicion en la llave 
                        for (int i = 0; i < listaPosciones.Count; i++)
                        {
                            //Consigue la clave del lector
                            string claveLector = SQLClass.getKeyLectorPosicion(listaPosciones[i].IdPosicion).ToString("X12");
                            claveSectorLector = Mifare1K.stringToByteArray(claveLector);
                            // Reuses the sector stored in the database. No SetKey is issued here,
                            // so the sector keys on the card are left as they are.
                            int espacioOcupado = listaPosciones[i].EspacioOcupado;
                            // Each reissue raises the first hex digit of the serial. 15 is the
                            // last value that still fits in one digit.
                            int reposicion = listaPosciones[i].Reposicion + 1;
                            //Pone el puntero de la posicion
                            ushort punteroPosicion = (ushort)(Mifare1K.PRIMER_BLOQUE + espacioOcupado * Mifare1K.NUM_BLOQUES_SECTOR);
                            reinicializarClaveTarjetaLector();
                            //Prepara todos los valores 
                            string serial = reposicion.ToString("X1") + "0" + listaPosciones[i].NumeroSerie.ToString("X6");
                            string UserKey = SQLClass.getUserKeyPosicion(listaPosciones[i].IdPosicion).ToString("X16");
                            //Genera los datos de la posicion
                            reinicializarClaveTarjetaLector();
                            if (Mifare1K.SetSerial(handle, serial, 0, claveSectorLectorUsar, (ushort)(punteroPosicion - 3)) == 0)
                            {
                                reinicializarClaveTarjetaLector();
                                if (Mifare1K.SetSincronismo(handle, serial, UserKey, 0, claveSectorLectorUsar, (ushort)(punteroPosicion - 2)) == 0)
                                {
                                    if (SQLClass.updateRepoPosicion(listaPosciones[i].IdPosicion, reposicion))
                                    {
                                        estadoPosiciones[espacioOcupado] = 0;
                                        // Stays false once an earlier position failed.
                                        programado = i == 0 || programado;
                                    }
                                    else
                                    {
                                        programado = false;
                                    }
                                }
                                else
                                {
                                    programado = false;
                                }
                            }
                            else
                            {
                                programado = false;
                            }
                        }
                        //Si se finalizo correctamente
                        if (programado)
                        {
                            //Comprueba que la posicion es correcta y actualiza la key
                            SQLClass.actualizarLlavesProgramada(norrivanIntId, llave.IdContenedor, "TARJETA");
                            pasoProgramacionTarjeta = PROGRAMACION_CORRECTA;
                            ProgramarTarjeta();
                        }
                        else
                        {
                            pasoProgramacionTarjeta = PROGRAMACION_ERRONEA;
                            ProgramarTarjeta();
                        }
                    }
                    break;
                case REPOSICION_DISTINTA_TARJETA:
                    // Shows the same message as the same-card reissue. If the user cancels, the
                    // run ends as Abort.
                    DialogoPersonalizado2botonesConfirmacion dialogoCambioKard = new DialogoPersonalizado2botonesConfirmacion(2, Language.rm.GetString("TarjetaYaProgramada"));
                    dialogoCambioKard.ShowDialog();
                    //Si el usuario confirma la operacion
                    if (dialogoCambioKard.DialogResult == DialogResult.OK)
                    {
                        //Genera la lista con las posiciones de la instalacion
                        listaPosciones = SQLClass.getPosicionesLlave(llave.IdContenedor);
                        //Genera la lista de disponibilidad de posiciones
                        contadorVacias = 0;
                        // Free sectors are scanned again here, because this card has not been
                        // scanned in this run.
                        for (int i = 0; i < 16; i++)
                        {
                            reinicializarClaveTarjeta();
                            //Si el sector esta vacio 
                            if (Mifare1K.comprobarSectorVacio(handle, i, claveParaUsar) == Mifare1K.POSICION_VACIA)
                            {
                                estadoPosiciones[i] = 1;
                                contadorVacias++;
                                //Si hay suficiente sale del bucle
                            }
                            else
                            {
                                estadoPosiciones[i] = 0;
                            }
                            if (contadorVacias > listaPosciones.Count) break;
                        }
                        //Actualiza las posiciones cargadas en la tarjeta
                        programado = false;
                        for (int i = 0; i < listaPosciones.Count; i++)
                        {
                            //Consigue la clave del lector
                            string claveLector = SQLClass.getKeyLectorPosicion(listaPosciones[i].IdPosicion).ToString("X12");
                            claveSectorLector = Mifare1K.stringToByteArray(claveLector);
                            //Busca la posicion en la tarjeta
                            int posicionYaProgramada = getPosicionYaProgramada(claveLector,listaPosciones[i].NumeroSerie);
                            int espacioOcupado = -1;
                            int reposicion = listaPosciones[i].Reposicion + 1;
                            //Pone el puntero de la posicion
                            ushort punteroPosicion;
                            if (posicionYaProgramada != -1)
                            {
                                espacioOcupado = posicionYaProgramada;
                                punteroPosicion = (ushort)(Mifare1K.PRIMER_BLOQUE + espacioOcupado * Mifare1K.NUM_BLOQUES_SECTOR);
                            }
                            else
                            {
                                espacioOcupado = getPosicionLibre();
                                // No free sector left on this card for the position.
                                if (espacioOcupado == -1)
                                {
                                    programado = false;
                                    break;
                                }
                                punteroPosicion = (ushort)(Mifare1K.PRIMER_BLOQUE + espacioOcupado * Mifare1K.NUM_BLOQUES_SECTOR);
                                //Establece las claves en la tarjeta
                                reinicializarClaveTarjeta();
                                reinicializarClaveTarjetaLector();
                                Mifare1K.SetKey(handle,claveParaUsar,claveSectorLectorUsar,0,punteroPosicion);
                            }
                            reinicializarClaveTarjetaLector();
                            //Prepara todos los valores 
                            string serial = reposicion.ToString("X1") + "0" + listaPosciones[i].NumeroSerie.ToString("X6");
                            string UserKey = SQLClass.getUserKeyPosicion(listaPosciones[i].IdPosicion).ToString("X16");
                            //Genera los datos de la posicion
                            reinicializarClaveTarjetaLector();
                            if (Mifare1K.SetSerial(handle, serial, 0, claveSectorLectorUsar, (ushort)(punteroPosicion - 3)) == 0)
                            {
                                reinicializarClaveTarjetaLector();
                                if (Mifare1K.SetSincronismo(handle, serial, UserKey, 0, claveSectorLectorUsar, (ushort)(punteroPosicion - 2)) == 0)
                                {
                                    if (SQLClass.updateRepoPosicion(listaPosciones[i].IdPosicion, reposicion))
                                    {
                                        //Si se pudo programar la posicion cambia 
                                        if (SQLClass.updatePosicionEspacioOcupado(listaPosciones[i].IdPosicion, espacioOcupado))
                                        {
                                            estadoPosiciones[espacioOcupado] = 0;
                                            // Stays false once an earlier position failed.
                                            programado = i == 0 || programado;
                                        }
                                        else
                                        {
                                            programado = false;
                                        }
                                    }
                                    else
                                    {
                                        programado = false;
                                    }
                                }
                                else
                                {
                                    programado = false;
                                }
                            }
                            else
                            {
                                programado = false;
                            }
                        }
                        //Si se finalizo correctamente
                        if (programado)
                        {
                            //Comprueba que la posicion es correcta y actualiza la key
                            SQLClass.actualizarLlavesProgramada(norrivanIntId, llave.IdContenedor, "TARJETA");
                            pasoProgramacionTarjeta = PROGRAMACION_CORRECTA;
                            ProgramarTarjeta();
                        }
                        else
                        {
                            pasoProgramacionTarjeta = PROGRAMACION_ERRONEA;
                            ProgramarTarjeta();
                        }
                    }
                    break;
                // Terminal step with no further recursion. FinalizarProgramacion turns it into
                // Abort.
                case PROGRAMACION_ERRONEA:
                    //Muestra el mensaje de error
                    DialogoPersonalizado dialogodProgramarTarjetaErrorNuevaError = new DialogoPersonalizado(1, Language.rm.GetString("TarjetaHuecosLibres"));
                    dialogodProgramarTarjetaErrorNuevaError.ShowDialog();
                    break;
                // Terminal step with no further recursion. It is the only step that yields OK.
                case PROGRAMACION_CORRECTA:
                    //Muestra el mensaje de programacion correcta
                    DialogoPersonalizado dialogoCorrecto = new DialogoPersonalizado(0, Language.rm.GetString("TarjetaProgramadaCorrectamente"));
                    dialogoCorrecto.ShowDialog();
                    break;
            }
        }

        /// <summary>
        /// Comprueba si la tarjeta tiene el sector programado
        /// </summary>
        private int getPosicionYaProgramada(string claveLector,int numeroSerie){
            //Recorre todos los sectores de posiciones
            for(int i = 0; i< 15;i++){
                //Comprueba que el sector no esta vacio
                reinicializarClaveTarjeta();
                // Only sectors 0 to 14 are checked, and only those reported as
                // POSICION_OCUPADA_CONOCIDA for this reader key are read.
                if(Mifare1K.comprobarPosicionVacia(handle, i, claveLector, claveParaUsar) == Mifare1K.POSICION_OCUPADA_CONOCIDA){
                    //Si no esta vacio comprueba que la posicion es la correcta
                    claveSectorLectorUsar = Mifare1K.stringToByteArray(claveLector);
                    //Pone el puntero de la posicion
                    ushort punteroPosicion = (ushort)(Mifare1K.PRIMER_BLOQUE + i * Mifare1K.NUM_BLOQUES_SECTOR - 3);
                    // Reads the serial block, 3 blocks before the sector pointer. The 6 hex digits
                    // taken, for example "001234", parse to 4660 and are compared with
                    // NumeroSerie.
                    string serial = ReceiverFunctions.reordenarDato(Mifare1K.GetSerial(handle, claveSectorLectorUsar, (ushort)punteroPosicion).Substring(0, 6));
                    //Si lo encuentra retorna la posicion
                    if(numeroSerie == Convert.ToInt32(serial,16)){
                        // The first matching sector wins.
                        return i;
                    }
                }
            }
            //Si no la encuentra retorna -1
            return -1;
        }

        /// <summary>
        /// Copies as many bytes as claveSectorNorrivan currently holds into the 12-byte buffer.
        /// Bytes beyond that keep their earlier contents. It is called before every card call, so
        /// each call gets its own copy of claveSectorLector.
        /// </summary>
        private void reinicializarClaveTarjetaLector()
        {
            for (int i = 0; i < claveSectorNorrivan.Length; i++)
            {
                claveSectorLectorUsar[i] = claveSectorLector[i];
            }
        }

        private void reinicializarClaveTarjeta()
        {
            for (int i = 0; i < claveSectorNorrivan.Length; i++)
            {
                claveParaUsar[i] = claveSectorNorrivan[i];
            }
        }

        /// <summary>
        /// Returns the lowest index marked 1, or -1 when no sector is marked free.
        /// </summary>
        private int getPosicionLibre()
        {
            for (int i = 0; i < estadoPosiciones.Length; i++)
            {
                if (estadoPosiciones[i] == 1)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Runs after the worker finishes, on the form's thread, because the worker was started
        /// from Load. The writer handle is closed on every outcome. Setting DialogResult closes the
        /// modal form, and only PROGRAMACION_CORRECTA returns OK.
        /// </summary>
        private void FinalizarProgramacion(object sender, RunWorkerCompletedEventArgs e)
        {
            //Finaliza la conexion con el escritor
            HIDdll.API_USBCloseComm(handle);
            //Si se salio correctamente del programa
            if (pasoProgramacionTarjeta == PROGRAMACION_CORRECTA)
            {
                //Sale devolviendo exito
                DialogResult = DialogResult.OK;
            }
            else
            {
                //Sale devolviendo aborto
                DialogResult = DialogResult.Abort;
            }
        }

        private void BorrarKard(object sender, DoWorkEventArgs e)
        {
            // The boolean is read by FinalizarBorrado to choose OK or Abort.
            e.Result = BorrarTarjetaNorrivan();
        }

        /// <summary>
        /// Sets OK or Abort from the boolean returned by BorrarTarjetaNorrivan and closes the
        /// writer handle in both cases.
        /// </summary>
        private void FinalizarBorrado(object sender, RunWorkerCompletedEventArgs e)
        {
            // A worker that threw has no Result and counts as a failed erase.
            bool exito = e.Error == null && (bool)e.Result;
            //Finaliza la conexion con el escritor
            HIDdll.API_USBCloseComm(handle);
            //Si se salio correctamente del programa
            if (exito)
            {
                //Sale devolviendo exito
                DialogResult = DialogResult.OK;
            }
            else
            {
                //Sale devolviendo aborto
                DialogResult = DialogResult.Abort;
            }
        }

        /// <summary>
        /// Wipes the card only if the identifier read from it equals the one stored for this key.
        /// The database record is deleted only after every sector has been erased. Returns false
        /// with no dialog when no writer is connected.
        /// </summary>
        public bool BorrarTarjetaNorrivan()
        {
            //Si hay conexion con el lector
            if (HIDdll.API_USBGetConnectedDeviceNum() > 0)
            {
                //Inicia la conexion con el lector
                HIDdll.API_USBOpenWithNum(out handle, 0, 64);
                //Genera la lista con las posiciones de la instalacion
                List<Posicion> listaPosciones = SQLClass.getPosicionesLlave(llave.IdContenedor);
                // Stored identifier that the card's identifier must match.
                int identificadorNorrivan = Convert.ToInt32(llave.IdentificadorNorrivan);
                //Consigue la clave del sector de identificacion
                claveSectorNorrivan = Mifare1K.getClaveTarjetaNorrivan(handle);
                //Comprueba su identificador de llave
                if (claveSectorNorrivan != null)
                {
                    reinicializarClaveTarjeta();
                    string identificadorNorrivanChar = ReceiverFunctions.reordenarDato(Mifare1K.GetInformacionNorrivan(handle, claveParaUsar).Substring(0, 8));
                    norrivanIntId = Convert.ToInt32(identificadorNorrivanChar, 16);
                    //Comprueba que el identificador de la llave es el mismo que el de la llave leida
                    if (norrivanIntId == identificadorNorrivan)
                    {
                        //Posiciones borradas correctamente
                        bool posicionesEscritas = true;
                        //Elimina las posiciones de la llave en la tarjeta
                        for (int i = 0; i < listaPosciones.Count; i++)
                        {
                            //Consigue la clave del lector
                            string claveLector = SQLClass.getKeyLectorPosicion(listaPosciones[i].IdPosicion).ToString("X12");
                            // Stops at the first sector that fails. Sectors erased before it stay
                            // erased and the key record is kept.
                            if (Mifare1K.borraPosicionTarjeta(handle, listaPosciones[i].EspacioOcupado, claveLector) != 0)
                            {
                                //Escribe el error 
                                DialogoPersonalizado dialogoErrorBorrado = new DialogoPersonalizado(1, Language.rm.GetString("TarjetaNoBorrarSector"));
                                dialogoErrorBorrado.ShowDialog();
                                //Sale devolviendo aborto
                                return false;
                            }
                        }
                        //Si todas las posiciones se escribieron correctamente
                        if (posicionesEscritas)
                        {
                            //Borra la llave de la base de datos
                            if (SQLClass.eliminarLlave(llave.IdContenedor))
                            {
                                //Sale devolviendo exito
                                return true;
                            }
                            else
                            {
                                //Error al borrar la llave de la BD
                                DialogoPersonalizado dialogoErrorBorrado = new DialogoPersonalizado(1, Language.rm.GetString("InfoLlaveNoDisponible"));
                                dialogoErrorBorrado.ShowDialog();
                                //Sale devolviendo aborto
                                return false;
                            }
                        }
                        else
                        {
                            //Error al borrar la posicion de norrivan
                            DialogoPersonalizado dialogoErrorBorradoPosicion = new DialogoPersonalizado(1, Language.rm.GetString("TarjetaNoBorrarSector"));
                            dialogoErrorBorradoPosicion.ShowDialog();
                            //Sale con error
                            return false;
                        }
                    }
                    else
                    {
                        //Muestra el mensaje de error al detectar una tarjeta equivocada
                        DialogoPersonalizado dialogoTarjetaEquivocada = new DialogoPersonalizado(1, Language.rm.GetString("TarjetaIncorrecta"));
                        dialogoTarjetaEquivocada.ShowDialog();
                        //Sale con error
                        return false;
                    }
                }
                else
                {
                    //Muestra el mensaje de error de tarjeta no disponible
                    DialogoPersonalizado dialogoTarjetaNoDisonible = new DialogoPersonalizado(1, Language.rm.GetString("TarjetaNoDisponible"));
                    dialogoTarjetaNoDisonible.ShowDialog();
                    //Sale con error
                    return false;
                }
            }
            return false;
        }
    }
}
