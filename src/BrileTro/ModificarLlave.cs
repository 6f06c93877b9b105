/*
 * Edits an existing key, which is either a card or a remote control: the Load handler fills the
 * form with users, the installation's accesses and the key's current owner and accesses. The save
 * handler then records the owner and compares ticked boxes with the key's stored accesses. For a
 * card it opens the USB writer, checks that the card belongs to the installation and recognises
 * its stored positions, then writes new slots and clears removed ones, keeping the database in
 * step. For a remote control it only reserves database positions and passes the add and remove
 * lists to VistaProgramacionMando. The key buffers in the fields are shared between the save
 * handler and the two helpers that refresh the working copies, and Load must have run before any
 * button handler, since they use the lists it fills.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BrileTro;

namespace BrileTro
{
    public partial class ModificarLlave : Form
    {
        int idInstalacion;
        List<Acceso> listaAccesos;
        List<Acceso> accesosLlave;
        List<Usuario> usuarios;
        /// <summary>
        /// Owner id to save; it starts as the key's current owner, so saving without touching the
        /// user keeps it. The pick buttons replace it, and so does a name match at save time.
        /// </summary>
        int usuarioElegido;
        int tipoAcceso;
        /// <summary>
        /// Parallel to usuarios by index: entry i is the full name of usuarios[i], which is what
        /// lets the save handler map a typed name back to an id.
        /// </summary>
        string[] nombresUsuarios;
        Llave llave;
        int idUsuario;
        /// <summary>
        /// USB handle opened on save for a card key and closed at the end of that branch.
        /// </summary>
        IntPtr handle;
        int accesosProgramados;
        int accesosFinales;
        int norrivanIntId;
        /// <summary>
        /// Card sector key as read from the card on save; null there means no card was found.
        /// </summary>
        byte[] claveSectorNorrivan = new byte[12];
        /// <summary>
        /// Working copy of the card key, refilled from claveSectorNorrivan by
        /// reinicializarClaveTarjeta before each use.
        /// </summary>
        byte[] claveParaUsar = new byte[12];
        /// <summary>
        /// Key of the reader for the position being handled, rebuilt from the database value on
        /// every position.
        /// </summary>
        byte[] claveSectorLector = new byte[12];
        /// <summary>
        /// Working copy of the reader key, refilled from claveSectorLector by
        /// reinicializarClaveTarjetaLector.
        /// </summary>
        byte[] claveSectorLectorUsar = new byte[12];

        /// <summary>
        /// Only stores the key, installation and owner id; all database loading waits for the Load
        /// event, so the controls exist before they are filled.
        /// </summary>
        public ModificarLlave(Llave llave, int idInstalacion, int idUsuario)
        {
            this.llave = llave;
            this.idInstalacion = idInstalacion;
            this.idUsuario = idUsuario;
            InitializeComponent();
        }


        /// <summary>
        /// Loads users for autocomplete, translates the control texts, shows the current owner,
        /// builds one checkbox per access of the installation and ticks the ones the key already
        /// has.
        /// </summary>
        private void AsignarNuevaLlave_Load(object sender, EventArgs e)
        {

            usuarios = BaseDeDatos.SQLClass.getUsuarios();

            // Sized to the user count so each index matches usuarios; with no users the array is
            // empty and autocomplete offers nothing.
            nombresUsuarios = new string[usuarios.Count];

            this.Text = Language.rm.GetString("ModificarLlave");
            label1.Text = Language.rm.GetString("Usuario");
            buttonRectangle1.Text = Language.rm.GetString("ElegirUsuario");
            buttonRectangle2.Text = Language.rm.GetString("CrearNuevoUsuario");
            label3.Text = Language.rm.GetString("PreguntaAccesos");
            label4.Text = Language.rm.GetString("PreguntaNombreLlave");
            buttonRectangle3.Text = Language.rm.GetString("Guardar");
            buttonRectangle4.Text = Language.rm.GetString("Cancelar");

  

            for (int i = 0; i < nombresUsuarios.Length; i++)
            {
                nombresUsuarios[i] = usuarios[i].Nombre + " " + usuarios[i].Apellidos;
            }

            AutoCompleteStringCollection autocompletado = new AutoCompleteStringCollection();
            autocompletado.AddRange(nombresUsuarios);
            textBoxUsuario.AutoCompleteCustomSource = autocompletado;
            // The current owner is read by id and shown as "Nombre Apellidos", the same format
            // stored in nombresUsuarios, so the save-time name match finds it.
            Usuario usuarioActual = BaseDeDatos.SQLClass.getUsuario(idUsuario);
            usuarioElegido = idUsuario;
            textBoxUsuario.Text = usuarioActual.Nombre + " " + usuarioActual.Apellidos;

            // Card keys list Kard accesses; any other key type lists manager accesses for the
            // installation.
            if (llave.Tipo == TipoLlave.TARJETA)
            {
                listaAccesos = BaseDeDatos.SQLClass.getAccesosKard(idInstalacion);
            }
            else
            {
                listaAccesos = BaseDeDatos.SQLClass.getAccesosManager(idInstalacion);
            }

            for (int i = 0; i < listaAccesos.Count; i++)
            {
                // The Acceso travels in Tag so the save handler can read it back with a cast.
                // Width is half the panel minus 10: with the 489-pixel panel that is 244 - 10 =
                // 234, so two boxes fit per row.
                CheckBox checkBox = new CheckBox();
                checkBox.Text = listaAccesos[i].Nombre;
                checkBox.Tag = listaAccesos[i];
                checkBox.Width = flowLayoutPanel1.Width / 2 - 10;
                checkBox.Checked = false;
                flowLayoutPanel1.Controls.Add(checkBox);
            }
            // Accesses the key holds in the database, as loaded now; a box is ticked when its text
            // equals one of their names.
            accesosLlave = BaseDeDatos.SQLClass.getAccesosLlaves(llave.IdContenedor);

            // Matching is by Nombre, not by id, so every box whose text equals a stored name is
            // ticked. The cast holds because only checkboxes are added to the panel.
            foreach (CheckBox c in flowLayoutPanel1.Controls)
            {
                for (int i = 0; i < accesosLlave.Count; i++)
                {
                    if (c.Text == accesosLlave[i].Nombre)
                    {
                        c.Checked = true;
                        break;
                    }
                }
            }

            textBoxNombre.Text = llave.Nombre;
            // The name is shown but cannot be edited; the save handler writes llave.Nombre, not
            // the textbox.
            textBoxNombre.Enabled = false;
            accesosProgramados = accesosLlave.Count;
        }

        /// <summary>
        /// Opens the picker modally and takes its usuarioElegido whatever the dialog result. The
        /// textbox is updated only if that id is among the users loaded at Load; otherwise it keeps
        /// the old name.
        /// </summary>
        private void buttonRectangle1_Click(object sender, EventArgs e)
        {
            ElegirUsuario ventanaElegir = new ElegirUsuario(idInstalacion);
            ventanaElegir.ShowDialog();
            usuarioElegido = ventanaElegir.usuarioElegido;
            // Linear search over the users read at Load; the first matching id wins.
            for (int i = 0; i < usuarios.Count; i++)
            {
                if (usuarios[i].IdUsuarios == usuarioElegido)
                {
                    textBoxUsuario.Text = usuarios[i].Nombre+" "+ usuarios[i].Apellidos;
                    break;
                }
            }
        }

        /// <summary>
        /// Creates a user as AddUsuarioInstalacion does, adds it to the installation and makes it
        /// the chosen one.
        /// </summary>
        private void buttonRectangle2_Click(object sender, EventArgs e)
        {
            CrearNuevoUsuario ventanaCrear = new CrearNuevoUsuario(null);
            ventanaCrear.ShowDialog();
            // A user created here is not in usuarios or nombresUsuarios, so at save the name match
            // finds nothing, unless another user has the same full name, and the id set here is
            // kept.
            if (ventanaCrear.DialogResult == DialogResult.OK)
            {
                BaseDeDatos.SQLClass.asignarUsuarioInstalacion(ventanaCrear.usuarioCreado, idInstalacion);
                usuarioElegido = ventanaCrear.usuarioCreado;
                Usuario usuarioCreado = BaseDeDatos.SQLClass.getUsuario(usuarioElegido);
                textBoxUsuario.Text = usuarioCreado.Nombre + " " + usuarioCreado.Apellidos;
            }
        }

        /// <summary>
        /// Splits the boxes into accesses to keep and accesses to drop, resolves the owner, saves
        /// the owner and then programs the key by type. With no box ticked nothing is saved at all,
        /// the owner included.
        /// </summary>
        private void buttonRectangle3_Click(object sender, EventArgs e)
        {
            List<Acceso> accesosAEscribir = new List<Acceso>();
            List<Acceso> accesosABorrar = new List<Acceso>();
            //Obtenemos la lista de los accesos que hay que escribir/programar
            foreach (CheckBox c in flowLayoutPanel1.Controls)
            {
                // Every box lands in exactly one list; the lists hold all boxes, and the code
                // below acts only on the ones that differ from what the key holds now.
                if (c.Checked)
                {
                    accesosAEscribir.Add((Acceso)c.Tag);
                }
                else
                {
                    accesosABorrar.Add((Acceso)c.Tag);
                }

            }

            //Obtenemos el id del usuario
            for (int i = 0; i < nombresUsuarios.Length; i++)
            {
                if (nombresUsuarios[i].Equals(textBoxUsuario.Text))
                {
                    usuarioElegido = usuarios[i].IdUsuarios;
                    break;
                }
            }

            //Si hay algún acceso elegido empezamos a actualizar las posiciones:
            if (accesosAEscribir.Count != 0)
            {
                // The owner is written before any card work, so it stays saved even when later
                // card steps fail or no writer is found.
                BaseDeDatos.SQLClass.modificarLlave(llave.IdContenedor, llave.Nombre, usuarioElegido);
                bool exito = true;
                //PROGRAMAR TARJETA ESCRITORA KARD
                if (llave.Tipo == TipoLlave.TARJETA)
                {
                    //Comprobamos la tarjeta Kard escritora
                    if (HIDdllinterface.HIDdll.API_USBGetConnectedDeviceNum() > 0)
                    {
                        // Opens device index 0, the first connected HID device; the handle is
                        // closed after the result dialog.
                        HIDdllinterface.HIDdll.API_USBOpenWithNum(out handle,
                        0,
                        64);

                        //Comprobamos si la tarjeta está formateada
                        claveSectorNorrivan = MIFARE1K.Mifare1K.getClaveTarjetaNorrivan(handle);

                        if (claveSectorNorrivan != null)
                        {
                            //CLAVE PARA USAR
                            reinicializarClaveTarjeta();

                            //Contenido del sector1 de la tarjeta, donde está el número norrivan de la instalación
                            string datos = MIFARE1K.Mifare1K.GetInformacionNorrivan(handle, claveParaUsar).Substring(0, 8);
                            //Orden arbitrario pero concreto
                            string hexConvert = global::JaltaRia.ReceiverFunctions.reordenarDato(datos);
                            norrivanIntId = Convert.ToInt32(hexConvert, 16);
                            
                            //Id de la instalacion que tiene esta kard/manager local
                            int idConNorrivan = BaseDeDatos.SQLClass.getIdNorrivanTarjeta(llave.IdContenedor,idInstalacion);

                            //Comprobamos que pertenece a la instalación asignada
                            if (norrivanIntId == idConNorrivan)
                            {
                                //Obtenemos las posiciones de la tarjeta que queremos deshabilitar:
                                List<Posicion> posiciones = BaseDeDatos.SQLClass.getPosicionesLlave(llave.IdContenedor);
                                // Every position the database lists for this key must be readable
                                // with its reader key, or the whole card is rejected before
                                // anything is written.
                                bool reconocePosiciones = true;

                                //Comprobamos que las posiciones están bien (y las llaves de los lectores del sistema):
                                for (int i = 0; i < posiciones.Count; i++)
                                {
                                    // The reader key is formatted as 12 zero-padded uppercase hex
                                    // digits, so 0xABC becomes "000000000ABC", before being turned
                                    // into bytes.
                                    long keyLector = BaseDeDatos.SQLClass.getKeyLectorPosicion(posiciones[i].IdPosicion);
                                    //obtenemos la clave del lector
                                    string claveLector = keyLector.ToString("X12");
                                    claveSectorLector = MIFARE1K.Mifare1K.stringToByteArray(claveLector);

                                    reinicializarClaveTarjetaLector();

                                    //Comprobamos si la posición es correcta
                                    ushort primerBloque = (ushort)(MIFARE1K.Mifare1K.PRIMER_BLOQUE + (posiciones[i].EspacioOcupado * MIFARE1K.Mifare1K.NUM_BLOQUES_SECTOR));
                                    if (MIFARE1K.Mifare1K.GetSerial(handle, claveSectorLector, primerBloque) == "No se reconoce")
                                    {
                                        reconocePosiciones = false;
                                        break;
                                    }
                                }
                                
                                //Comprobamos si la tarjeta reconoce las posiciones
                                if (reconocePosiciones)
                                {

                                    //Obtenemos accesos que hay que añadir a la tarjeta y que actualmente no los tiene:
                                    List<Acceso> accesosDeLaTarjeta = BaseDeDatos.SQLClass.getAccesosLlaves(llave.IdContenedor);
                                    // For each ticked access the key does not hold yet: find a
                                    // free card slot, reserve a database position, write the
                                    // reader key, serial and sync data into the slot, then record
                                    // the slot number.
                                    foreach (Acceso itemAccesoParaEscribir in accesosAEscribir)
                                    {
                                        bool existe = false;
                                        for (int i = 0; i < accesosDeLaTarjeta.Count; i++)
                                        {
                                            if (accesosDeLaTarjeta[i].Nombre == itemAccesoParaEscribir.Nombre)
                                            {
                                                existe = true;
                                                break;
                                            }

                                        }
                                        //En caso de no existir añadir la key
                                        if (!existe)
                                        {
                                            int idLibre = -1;
                                            //1. Encontrar una posición libre en la llave
                                            for (int posicionLibre = 0; posicionLibre < 16; posicionLibre++)
                                            {
                                                reinicializarClaveTarjeta();
                                                //2 comprobar las posiciones si están libres
                                                if (MIFARE1K.Mifare1K.comprobarSectorVacio(handle, posicionLibre, claveParaUsar) == MIFARE1K.Mifare1K.POSICION_VACIA)
                                                {
                                                    idLibre = posicionLibre;
                                                    break;
                                                }
                                            }
                                            // -1 means all 16 slots are taken; the else branch
                                            // shows TarjetaLLena and marks the run as failed.
                                            if (idLibre != -1)
                                            {
                                                //3 reservar la posicion en la base de datos
                                                int idPosicion = BaseDeDatos.SQLClass.getPosicionVaciaAcceso(itemAccesoParaEscribir.IdAcceso, 0);
                                                // An access whose positions are all taken is not
                                                // added, and the card is left as it is for it.
                                                if (idPosicion == -1)
                                                {
                                                    DialogoPersonalizado sinPosiciones = new DialogoPersonalizado(1, Language.rm.GetString("ReceptorNoCapacidad"));
                                                    sinPosiciones.ShowDialog();
                                                    exito = false;
                                                    continue;
                                                }
                                                // The reservation happens before the card is
                                                // written, and later failures in this block set
                                                // exito to false without undoing it.
                                                BaseDeDatos.SQLClass.reservarPosicion(idPosicion, llave.IdContenedor);


                                                // Positions are reread so the freshly reserved one,
                                                // with its Reposicion and NumeroSerie, can be found
                                                // by id.
                                                posiciones = BaseDeDatos.SQLClass.getPosicionesLlave(llave.IdContenedor);
                                                Posicion posicionActualizar = null;

                                                //obtenemos la posicion a actualizar
                                                foreach (Posicion item in posiciones)
                                                {
                                                    if (item.IdPosicion == idPosicion)
                                                    {
                                                        posicionActualizar = item;
                                                    }
                                                }
                                                //4 activar la posicion en la tarjeta
                                                //4.1 llave del lector
                                                long keyLector = BaseDeDatos.SQLClass.getKeyLectorPosicion(posicionActualizar.IdPosicion);
                                                string keyLectorString = keyLector.ToString("X12");

                                                //4.1.1 convertimos la key a byte array
                                                claveSectorLector = MIFARE1K.Mifare1K.stringToByteArray(keyLectorString);

                                                //4.2 Obtener el serial
                                                int posicionFind = idLibre;
                                                // Slot idLibre starts at PRIMER_BLOQUE + idLibre *
                                                // NUM_BLOQUES_SECTOR; the serial goes three blocks
                                                // before that start and the sync data two blocks
                                                // before.
                                                ushort primerBloque = (ushort)(MIFARE1K.Mifare1K.PRIMER_BLOQUE + (posicionFind * MIFARE1K.Mifare1K.NUM_BLOQUES_SECTOR));

                                                //4.3 escribimos en la posicion
                                                reinicializarClaveTarjeta();
                                                reinicializarClaveTarjetaLector();
                                                // Here the card key is passed first and the reader
                                                // key second; the removal pass passes them in the
                                                // opposite order.
                                                MIFARE1K.Mifare1K.SetKey(handle, claveParaUsar, claveSectorLectorUsar, 0, primerBloque);

                                                //4.3.1 actualizamos el serial
                                                int reposicion = posicionActualizar.Reposicion;
                                                string reposicionString = reposicion.ToString("X1");
                                                string cero = 0.ToString("X1");
                                                int serial = posicionActualizar.NumeroSerie;
                                                string serialSring = serial.ToString("X6");
                                                // Eight characters: one hex digit of Reposicion, a
                                                // literal 0, six hex digits of NumeroSerie;
                                                // Reposicion 3 and NumeroSerie 1234 give "3" + "0" +
                                                // "0004D2" = "300004D2". Reposicion of 16 or more,
                                                // or a serial above 0xFFFFFF, produces a longer
                                                // string.
                                                string posicionEscribir = reposicionString + cero + serialSring;

                                                //4.3.2 actualizamos userKey
                                                long userKey = BaseDeDatos.SQLClass.getUserKeyPosicion(posicionActualizar.IdPosicion);
                                                // The user key is written as 16 hex digits with no
                                                // reordering.
                                                string userKeyString = userKey.ToString("X16");

                                                reinicializarClaveTarjetaLector();
                                                // A return of 0 counts as success; the sync write
                                                // runs only after the serial write succeeds, and
                                                // each failure marks the run as failed.
                                                if (MIFARE1K.Mifare1K.SetSerial(handle, posicionEscribir, 0, claveSectorLectorUsar, (ushort)(primerBloque - 3)) == 0)
                                                {
                                                    reinicializarClaveTarjetaLector();

                                                    if (MIFARE1K.Mifare1K.SetSincronismo(handle, posicionEscribir, userKeyString, 0, claveSectorLectorUsar, (ushort)(primerBloque - 2)) == 0)
                                                    {
                                                        //5 Actualizar el espacio ocupado en la base de datos

                                                        int espacioOcupado = idLibre;
                                                        // The slot number is saved as EspacioOcupado so
                                                        // later recognition checks and removals can find the
                                                        // sector.
                                                        if (!BaseDeDatos.SQLClass.updatePosicionEspacioOcupado(posicionActualizar.IdPosicion, espacioOcupado))
                                                        {
                                                            exito = false;
                                                        }

                                                    }
                                                    else
                                                    {
                                                        exito = false;
                                                    }

                                                }
                                                else
                                                {
                                                    exito = false;
                                                }

                                            }
                                            //En caso de que no quede ningun hueco en la tarjeta
                                            else
                                            {
                                                DialogoPersonalizado noTieneRanurasLibres = new DialogoPersonalizado(1, Language.rm.GetString("TarjetaLLena"));
                                                noTieneRanurasLibres.ShowDialog();
                                                exito = false;
                                            }

                                        }

                                    }
                                    //Ahora borramos los accesos de la Kard que no están seleccionados
                                    if (exito)
                                    {
                                        // Each unticked access the key holds is cleared: its
                                        // stored slot is located, the keys are rewritten and an
                                        // all-zero serial is written into the slot.
                                        foreach (Acceso item in accesosABorrar)
                                        {
                                            bool existe = false;
                                            for (int i = 0; i < accesosDeLaTarjeta.Count; i++)
                                            {
                                                if (accesosDeLaTarjeta[i].Nombre == item.Nombre)
                                                {
                                                    existe = true;
                                                    break;
                                                }
                                            }
                                            //En caso de existir borramos la posición
                                            if (existe)
                                            {
                                                // The database position links this key to the
                                                // access; its EspacioOcupado gives the card slot to
                                                // clear.
                                                Posicion p = BaseDeDatos.SQLClass.getPosicionTarjeta(llave.IdContenedor, item.IdAcceso);
                                                //4 desactivar la posicion en la tarjeta
                                                //4.1 llave del lector
                                                long keyLector = BaseDeDatos.SQLClass.getKeyLectorPosicion(p.IdPosicion);
                                                string keyLectorString = keyLector.ToString("X12");

                                                //4.1.1 convertimos la key a byte array
                                                claveSectorLector = MIFARE1K.Mifare1K.stringToByteArray(keyLectorString);

                                                //4.2 Obtener el serial
                                                int posicionFind = p.EspacioOcupado;
                                                ushort primerBloque = (ushort)(MIFARE1K.Mifare1K.PRIMER_BLOQUE + (posicionFind * MIFARE1K.Mifare1K.NUM_BLOQUES_SECTOR));

                                                //4.3 escribimos en la posicion
                                                reinicializarClaveTarjeta();
                                                reinicializarClaveTarjetaLector();
                                                // The reader key comes first and the card key
                                                // second, the reverse of the add step.
                                                MIFARE1K.Mifare1K.SetKey(handle, claveSectorLectorUsar, claveParaUsar, 0, primerBloque);

                                                //4.3.1 actualizamos el serial
                                                string posicionEscribir = "00000000";

                                                long userKey = BaseDeDatos.SQLClass.getUserKeyPosicion(p.IdPosicion);
                                                string userKeyString = global::JaltaRia.ReceiverFunctions.reordenarDato(userKey.ToString("X16"));

                                                reinicializarClaveTarjeta();
                                                // This write uses the card key, while the add step
                                                // writes the serial with the reader key.
                                                int resultadoSerial = MIFARE1K.Mifare1K.SetSerial(handle, posicionEscribir, 0, claveParaUsar, (ushort)(primerBloque - 3));
                                                // The freed position is released in the database and
                                                // its Reposicion is bumped. The next time it is
                                                // issued, the first digit written to the card
                                                // differs. These three updates run only once SetSerial
                                                // cleared the card; else the card keeps the access and
                                                // so does the database.
                                                if (resultadoSerial == 0)
                                                {
                                                    BaseDeDatos.SQLClass.updatePosicionEspacioOcupado(p.IdPosicion, -1);
                                                    BaseDeDatos.SQLClass.reservarPosicion(p.IdPosicion, -1);
                                                    BaseDeDatos.SQLClass.updateRepoPosicion(p.IdPosicion, p.Reposicion + 1);
                                                }
                                                // A failed clear marks the run as failed, but the
                                                // remaining removals still run.
                                                if (resultadoSerial != 0)
                                                {
                                                    exito = false;
                                                }
                                            }

                                        }
                                    }
                                }
                                else //Si no reconoce posicion
                                {
                                    // Reached when any stored position is not recognised with its
                                    // reader key.
                                    DialogoPersonalizado noReconoce = new DialogoPersonalizado(1, Language.rm.GetString("TarjetaIncorrecta"));
                                    noReconoce.ShowDialog();
                                    exito = false;
                                }
                            }
                            else //si no pertenece a la instalacion
                            {
                                // Reached when the number read from the card differs from the
                                // database value for this key and installation.
                                DialogoPersonalizado noReconoce = new DialogoPersonalizado(1, Language.rm.GetString("TarjetaIncorrecta"));
                                noReconoce.ShowDialog();
                                exito = false;
                            }
                        }
                        else
                        {
                            // Shown when the card key read returned null; this text is fixed in
                            // Spanish rather than taken from Language.rm.
                            DialogoPersonalizado noFormateada = new DialogoPersonalizado(1, "Tarjeta no presente, Para modificar la información de la tarjeta debe colocarla sobre el dispositivo escritor.");
                            noFormateada.ShowDialog();
                            exito = false;
                        }


                        //El sistema informa del resultado de la operación
                        if (exito)
                        {
                            DialogoPersonalizado modificadoCorrectamente = new DialogoPersonalizado(0, Language.rm.GetString("TarjetaModificadaCorrectamente"));
                            modificadoCorrectamente.ShowDialog();
                        }
                        else
                        {
                            DialogoPersonalizado modificadoCorrectamente = new DialogoPersonalizado(0, Language.rm.GetString("TarjetaNoModificada"));
                            modificadoCorrectamente.ShowDialog();
                        }

                        //Cerramos la comunicación USB
                        HIDdllinterface.HIDdll.API_USBCloseComm(handle);

                        //Solamente para que se actualize la lista
                        DialogResult = DialogResult.OK;
                    }
                    else
                    {
                        // Without a writer the form stays open and DialogResult is unchanged,
                        // though the owner change from earlier is already saved.
                        DialogoPersonalizado escritorNoDetectado = new DialogoPersonalizado(1, Language.rm.GetString("NoEscritor"));
                        escritorNoDetectado.ShowDialog();
                    }

                }

                else//PROGRAMAR TARJETA MANAGER
                {
                    //Obtenemos accesos que hay que añadir a la tarjeta y que actualmente no los tiene:
                    List<Acceso> accesosDeLaTarjeta = BaseDeDatos.SQLClass.getAccesosLlaves(llave.IdContenedor);
                    // These lists hold only real changes: ticked accesses the key lacks and
                    // unticked ones it holds.
                    List<Acceso> accesosMandoAEscribir = new List<Acceso>();
                    List<Acceso> accesosMandoABorrar = new List<Acceso>();

                    foreach (Acceso itemAccesoParaEscribir in accesosAEscribir)
                    {
                        bool existe = false;
                        for (int i = 0; i < accesosDeLaTarjeta.Count; i++)
                        {
                            if (accesosDeLaTarjeta[i].Nombre == itemAccesoParaEscribir.Nombre)
                            {
                                existe = true;
                                break;
                            }

                        }
                        //En caso de no existir añadimos
                        if (!existe)
                        {
                            // Remote controls only reserve database positions for new accesses
                            // here. Programming and removal are left to VistaProgramacionMando.
                            // An access whose positions are all taken is not added.
                            int idPosicion = BaseDeDatos.SQLClass.getPosicionVaciaAcceso(itemAccesoParaEscribir.IdAcceso, 1);
                            if (idPosicion == -1)
                            {
                                DialogoPersonalizado sinPosiciones = new DialogoPersonalizado(1, Language.rm.GetString("ReceptorNoCapacidad"));
                                sinPosiciones.ShowDialog();
                                continue;
                            }
                            BaseDeDatos.SQLClass.reservarPosicion(idPosicion, llave.IdContenedor);
                            accesosMandoAEscribir.Add(itemAccesoParaEscribir);
                        }

                    }

                    // Only unticked accesses the key currently holds are queued for removal;
                    // unticked ones it never had are ignored.
                    foreach (Acceso item in accesosABorrar)
                    {
                        bool existe = false;
                        for (int i = 0; i < accesosDeLaTarjeta.Count; i++)
                        {
                            if (accesosDeLaTarjeta[i].Nombre == item.Nombre)
                            {
                                existe = true;
                                break;
                            }
                        }
                        if (existe)
                        {
                            accesosMandoABorrar.Add(item);
                        }

                    }

                    // The programming window gets both lists; the form closes with OK after it
                    // returns, whatever its own result.
                    VistaProgramacionMando programacionMando = new VistaProgramacionMando(idInstalacion, llave, accesosMandoAEscribir, accesosMandoABorrar);
                    programacionMando.ShowDialog();
                    DialogResult = DialogResult.OK;
                }



            }

            else
            {
                // Shown when no box is ticked; the form stays open and nothing is saved.
                DialogoPersonalizado sinAccesos = new DialogoPersonalizado(1, Language.rm.GetString("ModificacionSinAccesos"));
                sinAccesos.ShowDialog();
            }


        }

        /// <summary>
        /// Copies the card key into the working buffer over claveSectorNorrivan's length, so the
        /// key read from the card must be no longer than 12 bytes, the size of claveParaUsar.
        /// </summary>
        private void reinicializarClaveTarjeta()
        {
            for (int i = 0; i < claveSectorNorrivan.Length; i++)
            {
                claveParaUsar[i] = claveSectorNorrivan[i];
            }
        }
        /// <summary>
        /// The loop runs over claveSectorNorrivan's length, so claveSectorLector must be at least
        /// that long. It is only called after the card key was read as non-null.
        /// </summary>
        private void reinicializarClaveTarjetaLector()
        {
            for (int i = 0; i < claveSectorNorrivan.Length; i++)
            {
                claveSectorLectorUsar[i] = claveSectorLector[i];
            }

        }

        /// <summary>
        /// Setting DialogResult closes the modal form; nothing was written, since every database
        /// change happens only in the save handler.
        /// </summary>
        private void buttonRectangle4_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
    }
}
