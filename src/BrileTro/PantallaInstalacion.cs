/*
 * Drives the installation screen, a form with four tabs (users, keys, accesses, devices) whose
 * panels share one spot under the tab bar, with one visible at a time. Each list is rebuilt from
 * SQLClass queries for instalacion.IdInstalacion and kept in a field list parallel to its
 * on-screen rows or buttons, so a selected row index or a button Tag maps straight back to its
 * data object. Load translates the texts, builds the list columns, fills every tab and sizes
 * everything to the window. Shown then opens the accesses tab and runs any pending create-access
 * dialog or key preselection. Most edit actions open a modal dialog and, on DialogResult.OK,
 * refetch and redraw the affected list or the access on display.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using BaseDeDatos;
using System.Diagnostics;
using Process = System.Diagnostics.Process;

namespace BrileTro
{
    public partial class PantallaInstalacion : Form
    {
        /// <summary>
        /// The installation whose id scopes every query in this form; each constructor sets it.
        /// </summary>
        Instalacion instalacion;
        /// <summary>
        /// Accesses in the order their buttons were added to flowLayoutAccesos; each button's Tag
        /// is its index in this list.
        /// </summary>
        List<Acceso> listaAccesos;
        /// <summary>
        /// Devices of the access last loaded by mostrarAcceso; the delete-access check also
        /// overwrites it.
        /// </summary>
        List<Dispositivo> dispositivos;
        /// <summary>
        /// Devices of the whole installation, refetched whenever the Equipos tab opens or a device
        /// is deleted.
        /// </summary>
        List<Dispositivo> listaEquipos;

        /// <summary>
        /// IdAcceso of the access on display; button1_Click passes it to the add-device dialog.
        /// </summary>
        int accesoElegido;
        /// <summary>
        /// Index into flowLayoutAccesos.Controls of the access on display, used to redraw that same
        /// access after device and key changes.
        /// </summary>
        int buttonPulsado;


        /// <summary>
        /// IdUsuarios of the selected user row, read by the Ver llaves and Editar buttons.
        /// </summary>
        int idUsuarioElegido;
        /// <summary>
        /// Set from a button Tag in botonProgramar_CLick.
        /// </summary>
        Llave llave;

        /// <summary>
        /// IdContenedor of the selected key row.
        /// </summary>
        int idLlaveElegida;

        /// <summary>
        /// Set only by the constructor with the extra bool; Shown then opens the create-access
        /// dialog.
        /// </summary>
        bool crearAcceso;

        /// <summary>
        /// Key to preselect on the keys tab when the form is first shown; null leaves that tab
        /// alone.
        /// </summary>
        Llave llaveEncontrada;





        /// <summary>
        /// Users shown in listViewUsuarios, one per row in the same order, so a row Index is also
        /// an index here; refrescarListViewUsuarios clears and fills both together.
        /// </summary>
        private List<Usuario> usuarios= new List<Usuario>() ;
        /// <summary>
        /// Keys shown in listViewLlaves, kept parallel to its rows by refrescarListViewLlaves in
        /// the same way as usuarios.
        /// </summary>
        private List<Llave> llaves = new List<Llave>();




        /// <summary>
        /// Which tab is open: 1 users, 2 accesses, 3 devices, 4 keys, as the mostrarPanel methods
        /// set it.
        /// </summary>
        int botonElegido = 1;
        /// <summary>
        /// Delays hiding the key detail panel when the key selection drops to zero, so that a quick
        /// reselection can cancel the hide.
        /// </summary>
        private Timer temporizadorOcultarPanelLlave = new Timer();



        /// <summary>
        /// Plain entry point: the form opens on the accesses tab and Shown has nothing more to do.
        /// </summary>
        public PantallaInstalacion(Instalacion instalacion, bool maximizar)
        {
            this.instalacion = instalacion;
            InitializeComponent();
            // Only the window state is set here; panel sizes are recomputed by
            // resizePantallaInstalacion in Load and on every Resize.
            if (maximizar) WindowState = FormWindowState.Maximized;
        }
        /// <summary>
        /// Opens the screen straight into creating an access: setting crearAcceso makes Shown
        /// launch CrearNuevoAcceso once the form is visible.
        /// </summary>
        public PantallaInstalacion(Instalacion instalacion, bool maximizar, bool acceso)
        {
            this.instalacion = instalacion;
            InitializeComponent();
            if (maximizar) WindowState = FormWindowState.Maximized;
            crearAcceso = true;
        }

        /// <summary>
        /// Opens the screen on a given key: Shown switches to the keys panel and selects the row
        /// whose IdContenedor matches llaveMostrar.
        /// </summary>
        public PantallaInstalacion(Instalacion instalacion, bool maximizar, Llave llaveMostrar)
        {
            this.instalacion = instalacion;
            llaveEncontrada = llaveMostrar;
            InitializeComponent();
            if (maximizar) WindowState = FormWindowState.Maximized;
        }


        /// <summary>
        /// Runs once before first display. It translates labels, moves the tab panels into place,
        /// builds and fills every list, sizes everything to the window, and hooks the search boxes
        /// last. Columns must exist before the refresh calls add rows, because both lists use
        /// Details view.
        /// </summary>
        private void PantallaInstalacion_Load(object sender, EventArgs e)
        {
            //idioma
            {
                // Window title: the translated word followed by the installation name in
                // parentheses, with no space between them.
                this.Text = Language.rm.GetString("Instalación") + "(" + instalacion.Nombre + ")";
                buttonUsuarios.Text = Language.rm.GetString("Usuarios");
                buttonAccesos.Text = Language.rm.GetString("Accesos");
                buttonEquipos.Text = Language.rm.GetString("Equipos");
                buttonLlaves.Text = Language.rm.GetString("Llaves");


                buttonProgramarLlave.Text = Language.rm.GetString("Programar");
                buttonModificarLlave.Text = Language.rm.GetString("Modificar");
                buttonEliminarLlave.Text = Language.rm.GetString("Eliminar");

                buttonRectangle1.Text = "+ " + Language.rm.GetString("CrearAcceso");
                button1.Text = "+ " + Language.rm.GetString("AñadirDispositivo");
                buttonRounded1.Text = "+ " + Language.rm.GetString("AñadirUsuario");
                buttonAddLlave.Text = "+ " + Language.rm.GetString("CrearLlave");

                buttonEditar.Text = Language.rm.GetString("EditarInformacion");
                buttonVerLlaves.Text = Language.rm.GetString("VerLlaves");

                label3.Text = Language.rm.GetString("DNI");
                label12.Text = Language.rm.GetString("Direccion");
                label6.Text = Language.rm.GetString("Telefono");
                label8.Text = Language.rm.GetString("Email");
                label10.Text = Language.rm.GetString("Llaves");
            }
            //colocar en la posición correcta los paneles
            panelAccesos.Location = new Point(0, 125);
            // All four tab panels share (0, 125): the tab bar panel1 starts at y 73 and is 52
            // high, so 73 + 52 = 125 places them just below it instead of at their scattered
            // designer positions.
            panelEquipos.Location = new Point(0, 125);
            panelUsuarios.Location = new Point(0, 125);
            panelLlaves.Location = new Point(0, 125);

            // The empty-state panels for users and keys sit at y 101 inside their tab panels, over
            // the area the list views use, so they show when a list is hidden.
            panelInicioLlaves.Location = new Point(0, 101);
            panelInicioUsuarios.Location = new Point(0, 101);



            //hacer aparecer el panel de usuarios
            panelAccesos.Visible = false;
            // The detail panels panelUsuario and panelLlave start hidden and appear only when a
            // row is selected; Shown later switches the visible tab panel to accesses.
            panelEquipos.Visible = false;
            panelUsuarios.Visible = true;
            panelUsuario.Visible = false;
            panelLlaves.Visible = false;
            panelLlave.Visible = false;


            //inicializar los accesos
            inicializarPanelAccesos();


            // Column setup comes first, then an unfiltered fill, so the list has its headers
            // before any row is added.
            crearListaUsuarios();
            refrescarListViewUsuarios("");


            // Same order for keys: columns first, then the unfiltered fill.
            crearListaLlaves();
            refrescarListViewLlaves("");


            //Ajustar tamaño de los componentes a la ventana
            resizePantallaInstalacion();

            //hacer pulsado el boton pulsado por defecto en este caso la pestaña de accesos
            buttonUsuarios.ForeColor = Color.Black;
            // Resets every tab's text to black, then marks Accesos as pressed with the
            // VerdePulsado background, white text and the white door icon, matching the panel that
            // Shown opens.
            buttonAccesos.ForeColor = Color.Black;
            buttonAccesos.BackColor = Colors.VerdePulsado;
            buttonAccesos.ForeColor = Color.White;
            buttonAccesos.Image = Properties.Resources.door_icon_white;
            buttonEquipos.ForeColor = Color.Black;
            buttonLlaves.ForeColor = Color.Black;
            botonElegido = 1;

            //activar los  buscadores
            this.searchBoxUsuarios.textBoxBuscador.TextChanged += new System.EventHandler(realizarBuscadorUsuarios);
            // Hooked after the initial fills, so the searches react only to typing from now on.
            // Each keystroke reruns the full database fetch for that list.
            this.searchBoxLlaves.textBoxBuscador.TextChanged += new System.EventHandler(realizarBuscadorLlaves);
        }

        /// <summary>
        /// Refilters users on every text change; the box text goes unchanged to
        /// refrescarListViewUsuarios.
        /// </summary>
        private void realizarBuscadorUsuarios(object sender, EventArgs e)
        {
            this.refrescarListViewUsuarios(this.searchBoxUsuarios.textBoxBuscador.Text);
        }
        /// <summary>
        /// Refilters keys on every text change of the keys search box.
        /// </summary>
        private void realizarBuscadorLlaves(object sender, EventArgs e)
        {
            this.refrescarListViewLlaves(this.searchBoxLlaves.textBoxBuscador.Text);
        }


        /// <summary>
        /// Switches listViewUsuarios to Details view with owner drawing, so the shared header and
        /// cell painters below draw it, then adds the Nombre, Apellidos and DNI columns.
        /// </summary>
        private void crearListaUsuarios()
        {

            this.listViewUsuarios.View = System.Windows.Forms.View.Details;
            this.listViewUsuarios.OwnerDraw = true;
            this.listViewUsuarios.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.listView1_DrawColumnHeader);
            this.listViewUsuarios.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.lv_DrawSubItem);





            System.Windows.Forms.ColumnHeader columnHeader1 = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader columnHeader2 = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader columnHeader3 = new System.Windows.Forms.ColumnHeader();
            


            columnHeader1.Text = Language.rm.GetString("Nombre");
            columnHeader1.TextAlign = HorizontalAlignment.Center;
            columnHeader2.Text = Language.rm.GetString("Apellidos");
            columnHeader2.TextAlign = HorizontalAlignment.Center;
            columnHeader3.Text = Language.rm.GetString("DNI");
            columnHeader3.TextAlign = HorizontalAlignment.Center;



            


            this.listViewUsuarios.Columns.Add(columnHeader1);
            this.listViewUsuarios.Columns.Add(columnHeader2);
            this.listViewUsuarios.Columns.Add(columnHeader3);
            
            

            int width = this.listViewUsuarios.Width;
            // Widths are fractions of the list width, read once here: at 892 pixels, 20 % gives
            // 178, 50 % gives 446 and 28 % gives 250 (from 249.76), 874 in all, leaving 18 pixels
            // spare. Later resizes change only heights, so these widths stay.
            this.listViewUsuarios.Columns[0].Width = Convert.ToInt32(width * 0.2);
            this.listViewUsuarios.Columns[1].Width = Convert.ToInt32(width * 0.5);
            this.listViewUsuarios.Columns[2].Width = Convert.ToInt32(width * 0.28);
        }
        /// <summary>
        /// Same setup for listViewLlaves, with five columns: position, name, type, user and
        /// programmed state.
        /// </summary>
        private void crearListaLlaves()
        {
            this.listViewLlaves.View = System.Windows.Forms.View.Details;
            this.listViewLlaves.OwnerDraw = true;
            this.listViewLlaves.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.listView1_DrawColumnHeader);
            this.listViewLlaves.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.lv_DrawSubItem);





            System.Windows.Forms.ColumnHeader columnHeader1 = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader columnHeader2 = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader columnHeader3 = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader columnHeader4 = new System.Windows.Forms.ColumnHeader();
            System.Windows.Forms.ColumnHeader columnHeader5 = new System.Windows.Forms.ColumnHeader();


            columnHeader1.Text = "#";
            columnHeader1.TextAlign = HorizontalAlignment.Center;
            columnHeader2.Text = Language.rm.GetString("Nombre");
            columnHeader2.TextAlign = HorizontalAlignment.Center;
            columnHeader3.Text = Language.rm.GetString("Tipo");
            columnHeader3.TextAlign = HorizontalAlignment.Center;
            columnHeader4.Text = Language.rm.GetString("Usuario");
            columnHeader4.TextAlign = HorizontalAlignment.Center;
            columnHeader5.Text = Language.rm.GetString("Programado");
            columnHeader5.TextAlign = HorizontalAlignment.Center;




            this.listViewLlaves.Columns.Add(columnHeader1);
            this.listViewLlaves.Columns.Add(columnHeader2);
            this.listViewLlaves.Columns.Add(columnHeader3);
            this.listViewLlaves.Columns.Add(columnHeader4);
            this.listViewLlaves.Columns.Add(columnHeader5);




            int width = this.listViewLlaves.Width;
            // At 892 pixels wide the five columns get 89, 178, 178, 268 and 161 pixels (0.1, 0.2,
            // 0.2, 0.3 and 0.18), 874 in all.
            this.listViewLlaves.Columns[0].Width = Convert.ToInt32(width * 0.1);
            this.listViewLlaves.Columns[1].Width = Convert.ToInt32(width * 0.2);
            this.listViewLlaves.Columns[2].Width = Convert.ToInt32(width * 0.2);
            this.listViewLlaves.Columns[3].Width = Convert.ToInt32(width * 0.3);
           this.listViewLlaves.Columns[4].Width = Convert.ToInt32(width * 0.18);
        }

        /// <summary>
        /// Rebuilds the users list from the database on every call. It keeps a user when buscador
        /// is empty or when Utils.contieneString matches it in the name, surnames, DNI, phone or
        /// email. Only name, surnames and DNI are shown as columns, so a match can come from a
        /// field the row does not show.
        /// </summary>
        private void refrescarListViewUsuarios(string buscador)
        {
            this.listViewUsuarios.Items.Clear();
           
            // Cleared together with the rows so the index parallel between usuarios and the rows
            // stays exact.
            this.usuarios.Clear();


            List<Usuario> u = SQLClass.getUsuariosInstalacion(instalacion.IdInstalacion);
            
            
            for (int i = 0; i < u.Count; i++)
            {
                if(buscador.Equals("")
                    || Utils.contieneString(buscador, u[i].Nombre)
                    || Utils.contieneString(buscador, u[i].Apellidos)
                    || Utils.contieneString(buscador, u[i].Dni)
                    || Utils.contieneString(buscador, u[i].Telefono)
                    || Utils.contieneString(buscador, u[i].Email)
                    )
                {
                    ListViewItem userItem = new ListViewItem(new String[] {
                        u[i].Nombre, u[i].Apellidos,u[i].Dni});

                    this.listViewUsuarios.Items.Add(userItem);
                    // Added in the same step as its row, keeping usuarios[i] aligned with row i.
                    this.usuarios.Add(u[i]);

                }
            }


            // With no matches the list is hidden. A non-empty result shows the list and hides
            // panelInicioUsuarios, the empty-state panel.
            if (usuarios.Count == 0)
            {
                this.listViewUsuarios.Visible = false;

            }
            else
            {
                this.listViewUsuarios.Visible = true;
                panelInicioUsuarios.Visible = false;
            }
        }
        /// <summary>
        /// Rebuilds the keys list on each call, like the users list. For every key it makes two
        /// more queries, one for the owner's name and one inside maximaReposicion, so the cost
        /// grows with the number of keys.
        /// </summary>
        private void refrescarListViewLlaves(string buscador)
        {


            this.listViewLlaves.Items.Clear();

            llaves.Clear();

            List<Llave> u = SQLClass.getLlavesInstalacion(instalacion.IdInstalacion);

           
            for (int i = 0; i < u.Count; i++)
            {

                // The owner's name fills the Usuario column and is also one of the searched
                // fields.
                string nombreUsuario = SQLClass.getNombreUsuarioLlave(u[i].IdContenedor);

                //obtenim el tipus de la llave directament 
                string tipo = "";
                string programado = "";
                // Any type other than TARJETA is shown as Mando.
                if (u[i].Tipo == TipoLlave.TARJETA)
                {
                    tipo = Language.rm.GetString("Tarjeta");
                }
                else
                {
                    tipo = Language.rm.GetString("Mando");
                }

                // Any non-empty IdentificadorNorrivan counts as programmed.
                if(u[i].IdentificadorNorrivan != "")
                {
                    programado = Language.rm.GetString("Sí");
                }
                else
                {
                    programado = Language.rm.GetString("No");
                }

                // A highest reposicion of exactly 15 replaces the Sí/No text with Bloqueada;
                // mostrarLlaveElegida also hides the program and modify buttons for such a key.
                if(maximaReposicion(u[i]) == 15)
                {
                    programado = Language.rm.GetString("Bloqueada");
                }


                // The search compares buscador with the translated type text, so typing the word
                // shown in the Tipo column finds every key of that type. The Programado column is
                // not searched.
                if (buscador.Equals("")
                   || Utils.contieneString(buscador, u[i].Nombre)
                   || Utils.contieneString(buscador, tipo)
                   || Utils.contieneString(buscador, nombreUsuario)
                 
                   )
                {
                    // The first column holds i, the key's position in the unfiltered fetch, not
                    // its row number: if a search leaves only the first and fourth keys, their
                    // rows show 0 and 3.
                    ListViewItem userItem = new ListViewItem(new String[] {
                                                  i.ToString(), u[i].Nombre, tipo, nombreUsuario, programado});

                    this.listViewLlaves.Items.Add(userItem);
                    llaves.Add(u[i]);
                }
            }
            // Same empty and non-empty handling as the users list, with panelInicioLlaves as the
            // empty-state panel.
            if (llaves.Count == 0)
            {
                this.listViewLlaves.Visible = false;

            }
            else
            {
                this.listViewLlaves.Visible = true;
                panelInicioLlaves.Visible = false;
            }
        }

        /// <summary>
        /// Header painter shared by both lists: a dark gray fill (60, 60, 60), a black outline and
        /// white header text centered in Source Sans Pro 12.
        /// </summary>
        private void listView1_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;

                using (Font font = new Font("Source Sans Pro", 12, FontStyle.Regular))
                {
                    SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(60, 60, 60));
                    e.Graphics.FillRectangle(brush, e.Bounds);
                    e.Graphics.DrawRectangle(Pens.Black, e.Bounds);
                    e.Graphics.DrawString(e.Header.Text, font, Brushes.White, e.Bounds, sf);



                }
            }
        }
        /// <summary>
        /// Cell painter shared by both lists. Unselected rows alternate by item index, light gray
        /// (220) on even rows and white on odd rows; selected rows use the same green (163, 192,
        /// 41) as the tab bar. Every cell gets a black outline and its text drawn by DrawText.
        /// </summary>
        private void lv_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {



            // Selected is one flag within ItemState, so it is tested with a bitwise AND instead of
            // equality.
            if ((e.ItemState & ListViewItemStates.Selected) == 0)
            {
                if (e.ItemIndex % 2 == 0)
                {
                    SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(220, 220, 220));
                    e.Graphics.FillRectangle(brush, e.Bounds);
                e.Graphics.DrawRectangle(Pens.Black, e.Bounds);

                e.DrawText();
                }
                else
                {

                    SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(255, 255, 255));
                    e.Graphics.FillRectangle(brush, e.Bounds);
                    e.Graphics.DrawRectangle(Pens.Black, e.Bounds);

                    e.DrawText();
              
                }

                e.DrawText();



            }
            else
            {
                SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(163, 192, 41));
                e.Graphics.FillRectangle(brush, e.Bounds);
                e.Graphics.DrawRectangle(Pens.Black, e.Bounds);

                e.DrawText();


            }


        }


        /// <summary>
        /// Shows the first access or, when there are none, the empty-state panel. It relies on
        /// actualizarAccesos making one button per access, so Controls[0] exists whenever
        /// listaAccesos is not empty.
        /// </summary>
        private void inicializarPanelAccesos()
        {

            // Moves the detail panel and the empty-state panel from their designer spots to their
            // runtime places inside panelAccesos.
            panelAcceso.Location = new Point(336, 45);
            panelPresentacionAccesos.Location = new Point(1, 106);


            labelNombreInstalacion.Text = instalacion.Nombre;
            actualizarAccesos();
            if (listaAccesos.Count == 0)
            {
                panelPresentacionAccesos.Visible = true;

                panelAcceso.Visible = false;
            }
            else
            {
                panelPresentacionAccesos.Visible = false;
                panelAcceso.Visible = true;
                mostrarAcceso((ButtonMenuLateral)flowLayoutAccesos.Controls[0]);
            }
        }
        private void actualizarAccesos()
        {
            //eliminar todos los objetos
            int length = flowLayoutAccesos.Controls.Count;
            // The count is read before the loop because the collection shrinks while it runs. Each
            // pass takes the current first button and disposes it, and disposing a control also
            // detaches it from its parent, so Controls[0] is always the next button.
            for (int i = 0; i < length; i++)
            {
                Control elimina = flowLayoutAccesos.Controls[0];
                flowLayoutPanel1.Controls.Remove(elimina);
                elimina.Dispose();
            }

            // Refetched here so that listaAccesos and the new buttons share one order; each
            // button's Tag is its list index and its Click goes to botonPulsado.
            listaAccesos = SQLClass.getAccesos(instalacion.IdInstalacion);
            for (int i = 0; i < listaAccesos.Count; i++)
            {
                ButtonMenuLateral nuevo = new ButtonMenuLateral();
                nuevo.setNombre(listaAccesos[i].Nombre);
                nuevo.Tag = i;
                nuevo.Click += botonPulsado;
                flowLayoutAccesos.Controls.Add(nuevo);
            }
        }
        /// <summary>
        /// Refreshes the Equipos tab. With devices it clears the old tiles and builds one
        /// CuadroDispositivo per device, passing its occupied positions from one query per device.
        /// Each tile's configure, replace and delete buttons are tagged with IdDispositivo and
        /// wired to the same handlers the access view uses.
        /// </summary>
        private void actualizarEquipos()
        {
            listaEquipos = SQLClass.getDispositvosInstalacion(instalacion.IdInstalacion);
            // With no devices only the placeholder panel is shown.
            if (listaEquipos.Count == 0)
            {
                panelPresentacionEquipos.Visible = true;
                flowLayoutEquipos.Visible = false;
            }
            else
            {
                //eliminar todos los objetos
                limpiarPanelEquipos();
                for (int i = 0; i < listaEquipos.Count; i++)
                {
                    int ocupados = SQLClass.getPosicionesOcupadasDispositivo(listaEquipos[i].IdDispositivo);
                    CuadroDispositivo c = new CuadroDispositivo(listaEquipos[i].TipoDispositivo, listaEquipos[i].Nombre, listaEquipos[i].InstaladoEn, ocupados, listaEquipos[i].NumeroUsuarios, listaEquipos[i].IdDispositivo);
                    flowLayoutEquipos.Controls.Add(c);
                    c.BotonConfigurar.Click += botonConfigurar_Click;
                    c.BotonConfigurar.Tag = listaEquipos[i].IdDispositivo;
                    c.BotonReemplazar.Click += botonReemplzar_Click;
                    c.BotonReemplazar.Tag = listaEquipos[i].IdDispositivo;
                    c.BotonEliminar.Click += botonEliminar_Click;
                    c.BotonEliminar.Tag = listaEquipos[i].IdDispositivo;
                }
                flowLayoutEquipos.Visible = true;
                panelPresentacionEquipos.Visible = false;
            }
        }
        /// <summary>
        /// Opens the replace dialog for the device id held in the clicked button's Tag, an int set
        /// when the tile was built.
        /// </summary>
        private void botonReemplzar_Click(object sender, EventArgs e)
        {
            int idDispositivo = (int)((Button)sender).Tag;
            SQLClass.getDispositivoId(idDispositivo);
            BrileTro.FormConfigurarDispositivo.FormReemplazarDispositivo fn = new BrileTro.FormConfigurarDispositivo.FormReemplazarDispositivo(idDispositivo);
            fn.ShowDialog();
        }

        /// <summary>
        /// Opens configuration for the device whose id the button Tag holds.
        /// </summary>
        private void botonConfigurar_Click(object sender, EventArgs e)
        {
            BrileTro.FormConfigurarDispositivo.FormConfigurarDispositivo fc = new BrileTro.FormConfigurarDispositivo.FormConfigurarDispositivo((int)((Button)sender).Tag);
            fc.ShowDialog();
        }

        /// <summary>
        /// Deletes a device only when getPosicionesOcupadasDispositivo returns 0; any occupied
        /// position shows the DispositivoUtilizado message and nothing is deleted.
        /// </summary>
        private void botonEliminar_Click(object sender, EventArgs e)
        {
            int ID = (int)((Button)sender).Tag;
            int ocupados = SQLClass.getPosicionesOcupadasDispositivo(ID);
            if (ocupados == 0)
            {
                BrileTro.FormDeleteDispositivo.FormDeleteDispositivo f = new BrileTro.FormDeleteDispositivo.FormDeleteDispositivo(ID);
                f.ShowDialog();
                if (f.DialogResult == DialogResult.OK)
                {
                    // The tile is in the access view and in the Equipos tab; both are redrawn.
                    mostrarAcceso((ButtonMenuLateral)flowLayoutAccesos.Controls[buttonPulsado]);
                    actualizarEquipos();
                }
            }
            else
            {
                DialogoPersonalizado d = new DialogoPersonalizado(1, Language.rm.GetString("DispositivoUtilizado"));
                d.ShowDialog();
            }
        }

        /// <summary>
        /// Disposes every device tile of the Equipos tab, taking Controls[0] each pass with the
        /// count fixed beforehand.
        /// </summary>
        private void limpiarPanelEquipos()
        {
            //eliminar todos los objetos
            int length = flowLayoutEquipos.Controls.Count;
            for (int i = 0; i < length; i++)
            {
                Control elimina = flowLayoutEquipos.Controls[0];
                flowLayoutEquipos.Controls.Remove(elimina);
                elimina.Dispose();
            }
        }
        /// <summary>
        /// Click handler of each access button, which arrives as the sender.
        /// </summary>
        private void botonPulsado(object sender, EventArgs e)
        {
            ButtonMenuLateral pulsado = (ButtonMenuLateral)sender;
            mostrarAcceso(pulsado);
        }
        /// <summary>
        /// Shows one access. Its Tag index picks the entry in listaAccesos, and the method stores
        /// that index and the IdAcceso, then recolors every button so that only this one is
        /// selected. It loads the access's devices and tags the delete and rename icons with
        /// IdAcceso. Other handlers call it with flowLayoutAccesos.Controls[buttonPulsado] to
        /// redraw the current access after a change.
        /// </summary>
        private void mostrarAcceso(ButtonMenuLateral pulsado)
        {
            int indiceAcceso = (int)pulsado.Tag;
            this.buttonPulsado = indiceAcceso;
            this.accesoElegido = listaAccesos[indiceAcceso].IdAcceso;
            //cambiar el boton seleccionado en el panel izquierdo a un color
            for (int i = 0; i < flowLayoutAccesos.Controls.Count; i++)
            {
                ((ButtonMenuLateral)this.flowLayoutAccesos.Controls[i]).BackColor = Colors.colorGrisMenuLateral;
                ((ButtonMenuLateral)this.flowLayoutAccesos.Controls[i]).changeState(false);
            }
            ButtonMenuLateral labelPulsado = (ButtonMenuLateral)pulsado;
            labelPulsado.changeState(true);
            labelPulsado.BackColor = Colors.colorGrisMenuLateralSelected;
            //colocar los datos en el panel central
            this.labelNombreAcceso.Text = listaAccesos[indiceAcceso].Nombre;


            // Fresh query on each call, so the access view reflects the latest device changes.
            this.dispositivos = SQLClass.getDispositvosAcceso(listaAccesos[indiceAcceso].IdAcceso);
            // pictureBox1_Click and pictureBox1_Click_2 read these tags, so they always act on the
            // access shown last.
            this.pictureBorrarAcceso.Tag = listaAccesos[indiceAcceso].IdAcceso;
            this.pictureModificarAcceso.Tag = listaAccesos[indiceAcceso].IdAcceso;
            // Devices are rebuilt from scratch into flowLayoutPanel1 with the same wiring as the
            // Equipos tab, except that the location text passed to each tile is the access name.
            if (dispositivos.Count != 0)
            {
                //eliminar todos los objetos
                this.limpiarPanelDispositivos();
                for (int i = 0; i < dispositivos.Count; i++)
                {
                    int ocupados = SQLClass.getPosicionesOcupadasDispositivo(dispositivos[i].IdDispositivo);
                    CuadroDispositivo c = new CuadroDispositivo(dispositivos[i].TipoDispositivo, dispositivos[i].Nombre, listaAccesos[indiceAcceso].Nombre, ocupados, dispositivos[i].NumeroUsuarios, dispositivos[i].IdDispositivo);
                    flowLayoutPanel1.Controls.Add(c);
                    c.BotonConfigurar.Click += botonConfigurar_Click;
                    c.BotonConfigurar.Tag = dispositivos[i].IdDispositivo;
                    c.BotonReemplazar.Click += botonReemplzar_Click;
                    c.BotonReemplazar.Tag = dispositivos[i].IdDispositivo;
                    c.BotonEliminar.Click += botonEliminar_Click;
                    c.BotonEliminar.Tag = dispositivos[i].IdDispositivo;
                }
                flowLayoutPanel1.Visible = true;
                panelPresentacionAcceso.Visible = false;
            }
            else
            {
                // With no devices the placeholder shows and the tile panel is hidden;
                // panelAcceso's height is reset to the this.Height − 374 used by
                // resizePantallaInstalacion, e.g. 740 − 374 = 366.
                panelPresentacionAcceso.Visible = true;
                panelAcceso.Height = this.Height - 374;
                flowLayoutPanel1.Visible = false;

            }

        }
        /// <summary>
        /// Disposes every device tile of the access view, with the same pattern as
        /// limpiarPanelEquipos.
        /// </summary>
        private void limpiarPanelDispositivos()
        {
            //eliminar todos los objetos
            int length = flowLayoutPanel1.Controls.Count;
            for (int i = 0; i < length; i++)
            {
                Control elimina = flowLayoutPanel1.Controls[0];
                flowLayoutPanel1.Controls.Remove(elimina);
                elimina.Dispose();
            }
        }


        /// <summary>
        /// Lays the form out again on every window resize.
        /// </summary>
        private void PantallaInstalacion_Resize(object sender, EventArgs e)
        {
            resizePantallaInstalacion();
        }
        private void resizePantallaInstalacion()
        {


            this.panel1.Width = this.ClientSize.Width;
            // The four tabs split panel1 evenly with integer division, each placed right after the
            // previous one: at 1008 pixels each is 252 wide at x 0, 252, 504 and 756; at 1010 the
            // 2 leftover pixels stay empty on the right.
            this.buttonUsuarios.Size = new System.Drawing.Size(panel1.Width / 4, panel1.Height);
            this.buttonLlaves.Size = new System.Drawing.Size(panel1.Width / 4, panel1.Height);
            this.buttonAccesos.Size = new System.Drawing.Size(panel1.Width / 4, panel1.Height);
            this.buttonEquipos.Size = new System.Drawing.Size(panel1.Width / 4, panel1.Height);
            this.buttonUsuarios.Location = new System.Drawing.Point(0, 0);
            this.buttonLlaves.Location = new System.Drawing.Point(this.buttonUsuarios.Location.X + this.buttonUsuarios.Width, 0);
            this.buttonAccesos.Location = new System.Drawing.Point(this.buttonLlaves.Location.X + this.buttonLlaves.Width, 0);
            this.buttonEquipos.Location = new System.Drawing.Point(this.buttonAccesos.Location.X + this.buttonAccesos.Width, 0);


            //ajustar el tamaño de los paneles al tamaños de la ventana donde se pondran los flowlayout
            this.panelAccesos.Height = this.Height - panel1.Height - panel1.Location.Y - 20;
            // Tab panel heights are this.Height − 52 − 73 − 20, using panel1's height and y, so a
            // 740-pixel window gives 595. The access detail area then gets 740 − 374 = 366, its
            // tile panel 740 − 330 = 410, and the access button column 595 − 174 = 421.
            this.panelAcceso.Height = this.Height - 174 - 200;
            this.flowLayoutPanel1.Height = this.Height - 200 - 130;
            // Keeps the bottom background image 5 pixels above the bottom edge of panelAccesos.
            this.panelFondoAccesos.Location = new Point(panelFondoAccesos.Location.X, panelAccesos.Height - panelFondoAccesos.Height - 5);

            this.flowLayoutAccesos.Height = panelAccesos.Height - 174;
            // Centers the panel horizontally: with a Width of 1024 and a panel width of 1014, x is
            // 512 − 507 = 5. The other tab panels are centered the same way.
            panelAccesos.Location = new Point(this.Width / 2 - panelAccesos.Width / 2, panelAccesos.Location.Y);

            this.panelEquipos.Height = this.Height - panel1.Height - panel1.Location.Y - 20;
            this.flowLayoutEquipos.Height = this.Height - 200 - 130;
            panelEquipos.Location = new Point(this.Width / 2 - panelEquipos.Width / 2, panelEquipos.Location.Y);


            this.panelUsuarios.Height = this.Height - panel1.Height - panel1.Location.Y - 20;
            // The users list leaves room for the 182-high detail panel plus 100 pixels, e.g. 595 −
            // 182 − 100 = 313; the detail and background panels are pinned to the bottom of the
            // tab.
            this.listViewUsuarios.Height = panelUsuarios.Height - panelUsuario.Height - 100;
            this.panelUsuario.Location = new Point(panelUsuario.Location.X, panelUsuarios.Height - panelUsuario.Height);
            this.panelFondoUsuarios.Location = new Point(panelFondoUsuarios.Location.X, panelUsuarios.Height - panelFondoUsuarios.Height);
            panelUsuarios.Location = new Point(this.Width / 2 - panelUsuarios.Width / 2, panelUsuarios.Location.Y);



            this.panelLlaves.Height = this.Height - panel1.Height - panel1.Location.Y - 20;
            // Same sizing for keys with panelLlave's 198 height: 595 − 198 − 100 = 297.
            this.listViewLlaves.Height = panelLlaves.Height - panelLlave.Height - 100;
            this.panelLlave.Location = new Point(0, panelLlaves.Height - panelLlave.Height);
            this.panelFondoLlaves.Location = new Point(panelFondoUsuarios.Location.X, panelUsuarios.Height - panelFondoUsuarios.Height);

            // The keys panel is centered 10 pixels further left than the other tab panels.
            panelLlaves.Location = new Point(this.Width / 2 - panelLlaves.Width / 2 - 10, panelLlaves.Location.Y);



        }



        //BOTONES

        private void buttonRectangle1_Click(object sender, EventArgs e)
        {
            // Creates an access through a modal dialog; on OK it rebuilds the buttons and shows
            // the last one in fetch order.
            CrearNuevoAcceso f = new CrearNuevoAcceso(instalacion.IdInstalacion);
            f.ShowDialog();
            if (f.DialogResult == DialogResult.OK)
            {
                actualizarAccesos();
                panelPresentacionAccesos.Visible = false;
                panelAcceso.Visible = true;
                mostrarAcceso((ButtonMenuLateral)flowLayoutAccesos.Controls[flowLayoutAccesos.Controls.Count - 1]);
            }
        }
        //botones de paneles
        private void labelUsuarios_Click(object sender, EventArgs e)
        {
            // Each tab handler shows its panel first, then paints its own tab VerdePulsado with
            // white text and a white icon, and the other three VerdePrincipal with black text and
            // their normal icons.
            mostrarPanelUsuarios();
            //cambiar los colores a los botones pulsados de fondo
            this.buttonUsuarios.BackColor = Colors.VerdePulsado;
            this.buttonLlaves.BackColor = Colors.VerdePrincipal;
            this.buttonAccesos.BackColor = Colors.VerdePrincipal;
            this.buttonEquipos.BackColor = Colors.VerdePrincipal;
            //cambiar los colores a los botones pulsados de fuente
            this.buttonUsuarios.ForeColor = Color.White;
            this.buttonLlaves.ForeColor = Color.Black;
            this.buttonAccesos.ForeColor = Color.Black;
            this.buttonEquipos.ForeColor = Color.Black;
            //cambiar la imagen
            buttonUsuarios.Image = Properties.Resources.user_icon_white;
            buttonLlaves.Image = Properties.Resources.key_icon;
            buttonAccesos.Image = Properties.Resources.door_icon;
            buttonEquipos.Image = Properties.Resources.devices_icon;

        }
        private void labelAccesos_Click(object sender, EventArgs e)
        {
            // Accesses tab: same pattern, with Accesos pressed.
            mostrarPanelAccesos();
            //cambiar los colores a los botones pulsados de fondo
            this.buttonUsuarios.BackColor = Colors.VerdePrincipal;
            this.buttonLlaves.BackColor = Colors.VerdePrincipal;
            this.buttonAccesos.BackColor = Colors.VerdePulsado;
            this.buttonEquipos.BackColor = Colors.VerdePrincipal;
            //cambiar los colores a los botones pulsados de fuente
            this.buttonUsuarios.ForeColor = Color.Black;
            this.buttonLlaves.ForeColor = Color.Black;
            this.buttonAccesos.ForeColor = Color.White;
            this.buttonEquipos.ForeColor = Color.Black;
            //cambiar la imagen
            buttonUsuarios.Image = Properties.Resources.user_icon;
            buttonLlaves.Image = Properties.Resources.key_icon;
            buttonAccesos.Image = Properties.Resources.door_icon_white;
            buttonEquipos.Image = Properties.Resources.devices_icon;
        }
        private void labelEquipos_Click(object sender, EventArgs e)
        {
            // Devices tab: same pattern; mostrarPanelEquipos also refetches the devices.
            mostrarPanelEquipos();
            //cambiar los colores a los botones pulsados de fondo
            this.buttonUsuarios.BackColor = Colors.VerdePrincipal;
            this.buttonLlaves.BackColor = Colors.VerdePrincipal;
            this.buttonAccesos.BackColor = Colors.VerdePrincipal;
            this.buttonEquipos.BackColor = Colors.VerdePulsado;
            //cambiar los colores a los botones pulsados de fuente
            this.buttonUsuarios.ForeColor = Color.Black;
            this.buttonLlaves.ForeColor = Color.Black;
            this.buttonAccesos.ForeColor = Color.Black;
            this.buttonEquipos.ForeColor = Color.White;
            //cambiar la imagen
            buttonUsuarios.Image = Properties.Resources.user_icon;
            buttonLlaves.Image = Properties.Resources.key_icon;
            buttonAccesos.Image = Properties.Resources.door_icon;
            buttonEquipos.Image = Properties.Resources.devices_icon_white;
        }
        private void labelListaLlaves_Click(object sender, EventArgs e)
        {
            // Keys tab: same pattern, with Llaves pressed.
            mostrarPanelLlaves();
            //cambiar los colores a los botones pulsados de fondo
            this.buttonUsuarios.BackColor = Colors.VerdePrincipal;
            this.buttonLlaves.BackColor = Colors.VerdePulsado;
            this.buttonAccesos.BackColor = Colors.VerdePrincipal;
            this.buttonEquipos.BackColor = Colors.VerdePrincipal;
            //cambiar los colores a los botones pulsados de fuente
            this.buttonUsuarios.ForeColor = Color.Black;
            this.buttonLlaves.ForeColor = Color.White;
            this.buttonAccesos.ForeColor = Color.Black;
            this.buttonEquipos.ForeColor = Color.Black;
            //cambiar la imagen
            buttonUsuarios.Image = Properties.Resources.user_icon;
            buttonLlaves.Image = Properties.Resources.key_icon_white;
            buttonAccesos.Image = Properties.Resources.door_icon;
            buttonEquipos.Image = Properties.Resources.devices_icon;
        }
        /// <summary>
        /// The mostrarPanel methods hide the other three tab panels and record the tab in
        /// botonElegido; only the Equipos one refetches its data.
        /// </summary>
        private void mostrarPanelAccesos()
        {
            panelAccesos.Visible = true;
            panelEquipos.Visible = false;
            panelUsuarios.Visible = false;
            panelLlaves.Visible = false;
            botonElegido = 2;
        }
        private void mostrarPanelUsuarios()
        {

            panelAccesos.Visible = false;
            panelEquipos.Visible = false;
            panelUsuarios.Visible = true;
            panelLlaves.Visible = false;

            botonElegido = 1;
        }
        private void mostrarPanelEquipos()
        {
            // Device data is reread each time this tab opens, so changes made from the access view
            // show up here.
            actualizarEquipos();
            panelAccesos.Visible = false;
            panelEquipos.Visible = true;
            panelUsuarios.Visible = false;
            panelLlaves.Visible = false;
            botonElegido = 3;
        }
        private void mostrarPanelLlaves()
        {
            panelAccesos.Visible = false;
            panelEquipos.Visible = false;
            panelUsuarios.Visible = false;
            panelLlaves.Visible = true;
            botonElegido = 4;
        }
        private void botonProgramar_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Stores the Llave carried in the clicked button's Tag in the llave field.
        /// </summary>
        private void botonProgramar_CLick(object sender, EventArgs e)
        {
            Button b = (Button)sender;
            this.llave = (Llave)b.Tag;
        }




        //usuarios



        private void listViewUsuarios_SelectedIndexChanged(object sender, EventArgs e)
        {
            

            // Exactly one selected row shows the detail panel; any other count hides it and clears
            // the selection.
            if (listViewUsuarios.SelectedItems.Count == 1)
            {
                if(!panelUsuario.Visible)
                {
                    // Makes room for the 182-high detail panel plus 100 pixels below the list.
                    listViewUsuarios.Height = panelUsuarios.Height - panelUsuario.Height - 100;
                }

                panelUsuario.Visible = true;
                
                

                int itemSeleccionado = listViewUsuarios.SelectedItems[0].Index;
                // usuarios is parallel to the rows, so the row Index maps straight to the user.
                this.idUsuarioElegido = usuarios[itemSeleccionado].IdUsuarios;

                // The key count comes from a separate query limited to this installation.
                List<Llave> l = SQLClass.getLlavesUsuario(this.idUsuarioElegido, instalacion.IdInstalacion);

                labelNombreUsuario.Text = usuarios[itemSeleccionado].Nombre + " " + usuarios[itemSeleccionado].Apellidos;

                labelDNI.Text = usuarios[itemSeleccionado].Dni;
                labelDireccion.Text = usuarios[itemSeleccionado].Direccion;
                labelEmail.Text = usuarios[itemSeleccionado].Email;
                labelTelefono.Text = Convert.ToString(usuarios[itemSeleccionado].Telefono);
                labelLlaves.Text = Convert.ToString(l.Count);
               
                
            }
            else
            {
                // Restores the taller list, panel height minus 274 pixels, e.g. 595 − 274 = 321.
                listViewUsuarios.Height = panelUsuarios.Height - 274;
                panelUsuario.Visible = false;
                this.listViewUsuarios.SelectedItems.Clear();
            }

        }


        /// <summary>
        /// Adds a device to the access on display; on OK that same access is redrawn.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            BrileTro.FormAltaDispositivo.FormAltaDispositivo fa = new BrileTro.FormAltaDispositivo.FormAltaDispositivo(this.accesoElegido);
            fa.ShowDialog();
            if (fa.DialogResult == DialogResult.OK)
            {
                mostrarAcceso((ButtonMenuLateral)flowLayoutAccesos.Controls[buttonPulsado]);
            }
        }

        /// <summary>
        /// Refreshes with an empty filter whatever the dialog result, so every user is listed even
        /// if text remains in the search box.
        /// </summary>
        private void buttonRounded1_Click(object sender, EventArgs e)
        {
            AddUsuarioInstalacion f = new AddUsuarioInstalacion(this.instalacion.IdInstalacion);
            f.ShowDialog();

            this.refrescarListViewUsuarios("");

        }


        /// <summary>
        /// Opens the key list only when the user has keys in this installation; otherwise shows
        /// DialogoPersonalizado type 2 with the UsuarioNoLlaves text.
        /// </summary>
        private void buttonVerLlaves_Click(object sender, EventArgs e)
        {
            List<Llave> llaves = SQLClass.getLlavesUsuario(this.idUsuarioElegido, instalacion.IdInstalacion);
            if (llaves.Count != 0)
            {
                VerLlavesUsuario f = new VerLlavesUsuario(this.idUsuarioElegido,instalacion.IdInstalacion);
                f.ShowDialog();
            }else
            {
                DialogoPersonalizado d = new DialogoPersonalizado(2, Language.rm.GetString("UsuarioNoLlaves"));
                d.ShowDialog();
            
            }
            
        }

        private void buttonEditar_Click(object sender, EventArgs e)
        {
            // Reloads the user by id before editing, then refreshes while keeping the current
            // search text.
            CrearNuevoUsuario f = new CrearNuevoUsuario(SQLClass.getUsuario(this.idUsuarioElegido));
            f.ShowDialog();
            this.refrescarListViewUsuarios(searchBoxUsuarios.textBoxBuscador.Text);
        }


        ////LLAVES



        public void listViewLlaves_SelectedIndexChanged(object sender, EventArgs e)
        {
            
            // Exactly one row selected: cancels any pending hide, then fills and shows the
            // details.
            if (listViewLlaves.SelectedItems.Count == 1)
            {
                temporizadorOcultarPanelLlave.Stop();

                if(!panelLlave.Visible)
                {
                    // Only when hidden: the list shrinks by the panel's 198 pixels plus 120.
                    this.listViewLlaves.Height = this.panelLlaves.Height - this.panelLlave.Height - 120;
                    this.panelLlave.Visible = true;
                }
                

                
                

                int itemSeleccionado = listViewLlaves.SelectedItems[0].Index;
                // llaves is parallel to the rows, so the row index finds the Llave.
                this.idLlaveElegida = this.llaves[itemSeleccionado].IdContenedor;


                //ponerImagen llave
                mostrarLlaveElegida(itemSeleccionado);

            }
            else
            {

                // With no selection the hide waits 50 ms instead of happening at once. Moving the
                // selection from one row to another raises this event with zero rows selected
                // before the new row is selected, and the Stop above then cancels the hide, so the
                // panel does not flicker. Removing the handler before adding it keeps exactly one
                // subscription however often this branch runs.
                temporizadorOcultarPanelLlave.Interval = 50;
                temporizadorOcultarPanelLlave.Tick -= ocultarPanelLlave;
                temporizadorOcultarPanelLlave.Tick += ocultarPanelLlave;

                temporizadorOcultarPanelLlave.Start();

               
            }

        }



        /// <summary>
        /// Fills the key detail panel for row index llaveElegida: image by type, name, access list,
        /// owner and the program button's text. It tags the action controls with the Llave so that
        /// their handlers act on it.
        /// </summary>
        private void mostrarLlaveElegida(int llaveElegida)
        {
            if (llaves[llaveElegida].Tipo == TipoLlave.TARJETA)
            {
                this.pictureBoxLlave.Image = Properties.Resources.norrivanKardTag;

            }
            else
            {
                this.pictureBoxLlave.Image = Properties.Resources.mandoNovo_178;
            }
            this.labelNombreLlave.Text = llaves[llaveElegida].Nombre;
            // Access names are joined by newlines with none after the last, so ["A", "B"] gives
            // "A\nB"; a key with no accesses leaves the box empty.
            List<Acceso> l = SQLClass.getAccesosLlaves(llaves[llaveElegida].IdContenedor);
            this.richTextBoxAccesos.Text = "";
            for(int i = 0; i < l.Count; i++)
            {

                if(i == l.Count-1)
                {
                    this.richTextBoxAccesos.Text +=l[i].Nombre;
                }
                else
                {
                    this.richTextBoxAccesos.Text += l[i].Nombre+"\n";
                }

            }





            // The Llave object itself goes into the Tags of the program, modify, delete and rename
            // controls.
            this.buttonProgramarLlave.Tag = llaves[llaveElegida];
            this.buttonModificarLlave.Tag = llaves[llaveElegida];
            this.buttonEliminarLlave.Tag = llaves[llaveElegida];
            this.modificarNombreLlave.Tag = llaves[llaveElegida];
            this.labelUsuarioLlave.Text = SQLClass.getNombreUsuarioLlave(llaves[llaveElegida].IdContenedor);

            // A non-empty identifier starts the button at Sustituir; the following check may
            // replace that text.
            if(llaves[llaveElegida].IdentificadorNorrivan != "")
            {
                this.buttonProgramarLlave.Text = Language.rm.GetString("Sustituir");
            }
            // At 14 the button offers blocking. Any other value, including 15, leaves Sustituir on a
            // programmed key and Programar on one not programmed yet.
            if(maximaReposicion(llaves[llaveElegida]) == 14)
            {
                this.buttonProgramarLlave.Text = Language.rm.GetString("Bloquear");
            }
            else if (llaves[llaveElegida].IdentificadorNorrivan == "")
            {
                this.buttonProgramarLlave.Text = Language.rm.GetString("Programar");
            }

            this.panelLlave.Refresh();

            


            // At 15 only deletion remains: program and modify are hidden and Eliminar moves up to
            // (795, 77), Modificar's spot. Otherwise Eliminar returns to its designer spot (796,
            // 116).
            if (maximaReposicion(llaves[llaveElegida]) == 15)
            {
                
                this.buttonProgramarLlave.Visible = false;
                this.buttonModificarLlave.Visible = false;
                this.buttonEliminarLlave.Location = new Point(795, 77);
            }else
            {
                this.buttonProgramarLlave.Visible = true;
                this.buttonModificarLlave.Visible = true;
                this.buttonEliminarLlave.Location = new Point(796, 116);
            }
            

        }
        /// <summary>
        /// Returns the highest Reposicion among the key's positions, starting from 0, so a key with
        /// no positions gives 0. Example: reposiciones 3, 14 and 7 give 14.
        /// </summary>
        private int maximaReposicion (Llave llave)
        {
            List<Posicion> l = SQLClass.getPosicionesLlave(llave.IdContenedor);
            int reposicionMasAlta = 0;
            for(int i = 0; i < l.Count; i++)
            {
                if(l[i].Reposicion > reposicionMasAlta)
                {
                    reposicionMasAlta = l[i].Reposicion;
                }
                
            }
            return reposicionMasAlta;
                
        }

        /// <summary>
        /// Timer tick: stops first so it fires only once, then restores the list height (panel
        /// height − 274), hides the detail panel and clears the selection.
        /// </summary>
        private void ocultarPanelLlave(object sender, EventArgs e)
        {
            temporizadorOcultarPanelLlave.Stop();
            this.listViewLlaves.Height = this.panelLlaves.Height - 274;
            this.panelLlave.Visible = false;
            this.listViewLlaves.SelectedItems.Clear();
 
        }


        /// <summary>
        /// Close icon of the key panel: the same steps as ocultarPanelLlave, but done at once.
        /// </summary>
        private void pictureBox2_Click(object sender, EventArgs e)
        {
            this.listViewLlaves.Height = this.panelLlaves.Height - 274;
            this.panelLlave.Visible = false;
            this.listViewLlaves.SelectedItems.Clear();
        }

        /// <summary>
        /// Creating a key needs at least one device in the installation; otherwise the
        /// InstalacionNoEquipos message is shown. The form passes itself to AsignarNuevaLlave, and
        /// on OK the keys list is refilled without a filter and the current access redrawn.
        /// </summary>
        private void buttonAddLlave_Click(object sender, EventArgs e)
        {
            if (SQLClass.getDispositvosInstalacion(instalacion.IdInstalacion).Count == 0)
            {
                DialogoPersonalizado d = new DialogoPersonalizado(1, Language.rm.GetString("InstalacionNoEquipos"));
                d.ShowDialog();
            }
            else
            {



                AsignarNuevaLlave f = new AsignarNuevaLlave(this, instalacion.IdInstalacion);
                f.ShowDialog();

                if (f.DialogResult == DialogResult.OK)
                {
                    this.refrescarListViewLlaves("");
                    this.mostrarAcceso((ButtonMenuLateral)flowLayoutAccesos.Controls[buttonPulsado]);
                }
            }
        }

        /// <summary>
        /// Close icon of the user panel, with the same steps as the deselect branch of
        /// listViewUsuarios_SelectedIndexChanged.
        /// </summary>
        private void pictureBox3_Click(object sender, EventArgs e)
        {
            this.listViewUsuarios.Height = this.panelUsuarios.Height - 274;
            this.panelUsuario.Visible = false;
            this.listViewUsuarios.SelectedItems.Clear();
        }

        private void buttonProgramarLlave_Click(object sender, EventArgs e)
        {
            // The Tag holds the Llave set by mostrarLlaveElegida.
            Llave l = (Llave)((ButtonRounded)sender).Tag;
            programarLlave(l);
        }

        /// <summary>
        /// Public entry for programming a key. TARJETA opens VistaProgramacionKard; any other type
        /// opens VistaProgramacionMando, passing true when IdentificadorNorrivan is non-empty.
        /// Whatever the dialog result, the keys list is refilled unfiltered and the detail panel
        /// hidden.
        /// </summary>
        public void programarLlave(Llave llave)
        {

            if (llave.Tipo == TipoLlave.TARJETA)
            {
                VistaProgramacionKard f = new VistaProgramacionKard(instalacion.IdInstalacion, llave);
                f.ShowDialog();

            }

            else
            {
                if (llave.IdentificadorNorrivan != "")
                {
                    VistaProgramacionMando f = new VistaProgramacionMando(instalacion.IdInstalacion, llave, true);
                    f.ShowDialog();
                }
                else
                {
                    VistaProgramacionMando f = new VistaProgramacionMando(instalacion.IdInstalacion, llave);
                    f.ShowDialog();
                }
                

            }
            this.refrescarListViewLlaves("");

            this.panelLlave.Visible = false;
        }

        private void buttonModificarLlave_Click(object sender, EventArgs e)
        {
            Llave llave = (Llave)((ButtonRounded)sender).Tag;
            // Looks up the key's owner so its IdUsuarios can go to ModificarLlave; on OK the list
            // is refreshed and the panel hidden.
            Usuario usuario = SQLClass.getUsuarioLlave(llave.IdContenedor);
            ModificarLlave f = new ModificarLlave(llave, instalacion.IdInstalacion, usuario.IdUsuarios);

            f.ShowDialog();
            if (f.DialogResult == DialogResult.OK)
            {
                refrescarListViewLlaves("");
                this.panelLlave.Visible = false;
            }
        }

        /// <summary>
        /// Runs after the form first appears, so dialogs opened here show over a visible window. It
        /// switches to the accesses panel, then handles the constructor options: crearAcceso runs
        /// the same create flow as buttonRectangle1_Click, and llaveEncontrada switches the visible
        /// panel to keys, with the tab colors left on Accesos, and selects the matching row.
        /// </summary>
        private void PantallaInstalacion_Shown(object sender, EventArgs e)
        {
            panelAccesos.Visible = true;
            panelEquipos.Visible = false;
            panelUsuarios.Visible = false;
            panelLlaves.Visible = false;
            botonElegido = 2;



            if (crearAcceso)
            {
                CrearNuevoAcceso f = new CrearNuevoAcceso(instalacion.IdInstalacion);
                f.ShowDialog();
                if (f.DialogResult == DialogResult.OK)
                {
                    actualizarAccesos();
                    panelPresentacionAccesos.Visible = false;
                    panelAcceso.Visible = true;
                    mostrarAcceso((ButtonMenuLateral)flowLayoutAccesos.Controls[flowLayoutAccesos.Controls.Count - 1]);
                }
            }
            if (llaveEncontrada != null)
            {
                mostrarPanelLlaves();
                // Refilled with an empty filter so that llaves matches Items one to one and index
                // i selects the right row; setting Selected raises SelectedIndexChanged, which
                // fills the detail panel.
                refrescarListViewLlaves("");
                for (int i = 0; i < llaves.Count; i++)
                {
                    if (llaves[i].IdContenedor == llaveEncontrada.IdContenedor)
                    {
                        this.listViewLlaves.Items[i].Selected = true;
                        this.listViewLlaves.Focus();
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the key held in the Tag. A key with an IdentificadorNorrivan goes through the
        /// EliminarLlave dialog; one without is deleted directly, and the list is refreshed only
        /// when eliminarLlave returns true. In both cases the current access is redrawn afterwards.
        /// </summary>
        private void buttonRounded2_Click(object sender, EventArgs e)
        {
            Llave l = (Llave)((ButtonRounded)sender).Tag;
            if(l.IdentificadorNorrivan != "")
            {
                EliminarLlave f = new EliminarLlave(l.IdContenedor);
                f.ShowDialog();
                if(f.DialogResult == DialogResult.OK)
                {
                    refrescarListViewLlaves("");
                    this.panelLlave.Visible = false;
                }

            }
            else
            {
                if (SQLClass.eliminarLlave(l.IdContenedor))
                {
                    refrescarListViewLlaves("");
                    this.panelLlave.Visible = false;
                }
            }
            
            
            this.mostrarAcceso((ButtonMenuLateral)flowLayoutAccesos.Controls[buttonPulsado]);
        }

        //Borrar acceso
        private void pictureBox1_Click(object sender, EventArgs e)
        {
            // Delete icon of the access view, whose Tag is the IdAcceso set by mostrarAcceso. An
            // access that still has devices cannot be deleted and shows AccesoNoBorrar; otherwise
            // a confirmation dialog guards borrarAcceso.
            int idAcceso = (int)((PictureBox)sender).Tag;
            this.dispositivos = SQLClass.getDispositvosAcceso(idAcceso);
            if (dispositivos.Count == 0)
            {
                DialogoPersonalizado2botonesConfirmacion f = new DialogoPersonalizado2botonesConfirmacion(2, "¿Está seguro de que quiere borrar este acceso?");
                f.ShowDialog();
                if (f.DialogResult == DialogResult.OK)
                {
                    if (SQLClass.borrarAcceso(idAcceso))
                    {
                        actualizarAccesos();
                        // After a deletion the first remaining access is shown, or the empty-state
                        // panel when none remain.
                        if (listaAccesos.Count != 0)
                        {
                            mostrarAcceso((ButtonMenuLateral)flowLayoutAccesos.Controls[0]);
                        }
                        else
                        {
                            this.panelPresentacionAccesos.Visible = true;
                            this.panelAcceso.Visible = false;
                        }

                    }
                }


            }
            else
            {
                DialogoPersonalizado d = new DialogoPersonalizado(1, Language.rm.GetString("AccesoNoBorrar"));
                d.ShowDialog();
            }

        }
        //modificar nombre llave
        private void pictureBox1_Click_1(object sender, EventArgs e)
        {
            // Rename-key icon, whose Tag holds the Llave from mostrarLlaveElegida. On OK the list
            // is refilled and the panel hidden, since its texts no longer match.
            Llave llave = (Llave)((PictureBox)sender).Tag;
            ModificarNombreLlave f = new ModificarNombreLlave(llave);
            f.ShowDialog();
            if(f.DialogResult == DialogResult.OK)
            {
                this.refrescarListViewLlaves("");
                this.panelLlave.Visible = false;
            }
        }

        private void pictureBox1_Click_2(object sender, EventArgs e)
        {
            // Rename-access icon, whose Tag is the IdAcceso. On OK the buttons are rebuilt and the
            // first access is shown, which need not be the renamed one.
            int idAcceso = (int)((PictureBox)sender).Tag;
            ModificarNombreAcceso f = new ModificarNombreAcceso(idAcceso);
            
            f.ShowDialog();
            if (f.DialogResult == DialogResult.OK)
            {
                actualizarAccesos();
                panelPresentacionAccesos.Visible = false;
                panelAcceso.Visible = true;
                mostrarAcceso((ButtonMenuLateral)flowLayoutAccesos.Controls[0]);
            }
        }
    }
}
