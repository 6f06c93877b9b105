/*
 * Lets the user identify a physical key, either a remote read through a serial-port manager or a
 * card read through a USB HID writer, and shows the matching keys from the database. Both read
 * handlers turn the device identifier into an integer, load the matching keys into llaves, then
 * fill the owner-drawn list with refrescarListViewLlaves. Selecting a row fills a detail panel and
 * stores the key and its installation in fields. The "Ver instalación" button later passes those
 * fields to PantallaInstalacion, so a row must be selected before that button is used. Clearing
 * the selection hides the panel after a short timer delay.
 */
using BaseDeDatos;
using HIDdllinterface;
using JaltaRia;
using MIFARE1K;

using System;
using System.Drawing;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using BrileTro.Properties;

namespace BrileTro
{
    /// <summary>
    /// Window for key identification. The form holds the key list, the current selection and the
    /// card keys as instance state shared by its event handlers.
    /// </summary>
    public class IdentificarLlave : Form
    {
        /// <summary>
        /// Keys matching the last read device; null until a read succeeds. Row positions in
        /// listViewLlaves are used as indexes into this list.
        /// </summary>
        private List<Llave> llaves;

        /// <summary>
        /// Set only by ComprobarMandoConectadoTimer, to one of the three strings the switch in
        /// buttonRounded1_Click handles.
        /// </summary>
        private String mandoConectado;

        /// <summary>
        /// Compared with characters 8 and 9 of the manager model string to accept the manager.
        /// </summary>
        private static String MULTI = "4D";
        IntPtr handle;

        /// <summary>
        /// Six-byte sector key returned by Mifare1K.getClaveTarjetaNorrivan for the card on the
        /// writer.
        /// </summary>
        private byte[] claveSectorNorrivan = new byte[6];
        /// <summary>
        /// Working copy of claveSectorNorrivan that is passed to GetInformacionNorrivan;
        /// reinicializarClaveTarjeta refills it.
        /// </summary>
        private byte[] claveParaUsar = new byte[6];

        private int norrivanIntId;
        /// <summary>
        /// IdContenedor of the key last selected in the list.
        /// </summary>
        private int idLlaveElegida;

        /// <summary>
        /// Installation and key of the current selection, read by buttonProgramarLlave_Click; both
        /// stay null until a row has been selected.
        /// </summary>
        private Instalacion instalacionLlave;
        private Llave llave;

        /// <summary>
        /// Delays hiding panelLlave after the selection is cleared; see
        /// listViewLlaves_SelectedIndexChanged.
        /// </summary>
        private System.Windows.Forms.Timer temporizadorOcultarPanelLlave = new System.Windows.Forms.Timer();


        public IdentificarLlave()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the installation screen for the selected key, then sets DialogResult, which closes
        /// this form when it was opened with ShowDialog.
        /// </summary>
        private void buttonProgramarLlave_Click(object sender, EventArgs e)
        {         
            //Volvemos a la página de instalacion
            PantallaInstalacion ventana = new PantallaInstalacion(instalacionLlave, false, llave);
            ventana.StartPosition = FormStartPosition.Manual;
            // Centres the new window over this form with integer division, e.g. form X 100, form
            // width 939, window width 800 gives 100 + 139/2 = 169.
            ventana.Location = new Point(this.FindForm().Location.X + (this.FindForm().Width - ventana.Width) / 2, this.FindForm().Location.Y + (this.FindForm().Height - ventana.Height) / 2);
            ventana.Show();
            

            DialogResult = DialogResult.OK;
        }


        /// <summary>
        /// Sets up the list columns once, then starts in the "nothing read yet" state with only the
        /// information panel visible.
        /// </summary>
        private void IdentificarLlave_Load(object sender, EventArgs e)
        {
            crearListaLlaves();

            // Places the panel 20 px below the remote button: Top 18 + Height 32 + 20 = 70, at
            // Left 20.
            panelInformacion.Location = new Point(buttonLeerMando.Left, (buttonLeerMando.Top + buttonLeerMando.Height) + 20);
            panelInformacion.Visible = true;
            panelLlave.Visible = false; 
            listViewLlaves.Visible = false;

            buttonLeerMando.Text = Language.rm.GetString("LeerMando");
            buttonLeerTarjeta.Text = Language.rm.GetString("LeerTarjeta");

            label1.Text = Language.rm.GetString("TextoLeerLlave");
            

        }

        /// <summary>
        /// Rebuilds the list from llaves, keeping a key when buscador is empty or contains a match
        /// (through Utils.contieneString) on its name, its localized type text or its user name.
        /// The first column shows the index into llaves.
        /// </summary>
        private void refrescarListViewLlaves(string buscador)
        {
            //Primero vaciamos la lista de llavees
            listViewLlaves.Items.Clear();

            for (int i = 0; i < llaves.Count; i++)
            {
                string nombreUsuario;
                String tipoLlave = "";
                String programado = "";


                if (llaves[i].Tipo == TipoLlave.TARJETA)
                {
                    tipoLlave = Language.rm.GetString("Tarjeta");
                }
                else
                {
                    tipoLlave = Language.rm.GetString("Mando");
                }

                // One database query per key to get the owner's name.
                nombreUsuario = SQLClass.getNombreUsuarioLlave(llaves[i].IdContenedor);

                // A key counts as programmed when it has a non-empty IdentificadorNorrivan.
                if (llaves[i].IdentificadorNorrivan != "")
                {
                    programado = Language.rm.GetString("Sí");
                }
                else
                {
                    programado = Language.rm.GetString("No");
                }

                // Both read handlers pass "", so every key is added in llaves order and the
                // ListView row index equals the llaves index. The selection handler depends on
                // this.
                if (buscador.Equals("") || Utils.contieneString(buscador, llaves[i].Nombre) || Utils.contieneString(buscador, tipoLlave) || Utils.contieneString(buscador, nombreUsuario))
                {
                    //Creamos un item en la lista
                    ListViewItem lista = new ListViewItem(new[] { i.ToString(),  llaves[i].Nombre, tipoLlave, nombreUsuario, programado });

                    listViewLlaves.Items.Add(lista);
                }
            }
        }

        //Configurar el listview de llaves
        private void crearListaLlaves()
        {
            listViewLlaves.View = View.Details;
            listViewLlaves.OwnerDraw = true;
            
            listViewLlaves.DrawColumnHeader += new DrawListViewColumnHeaderEventHandler(listView1_DrawColumnHeader);
            listViewLlaves.DrawSubItem += new DrawListViewSubItemEventHandler(lv_DrawSubItem);

            ColumnHeader numberColumn = new ColumnHeader();
            ColumnHeader nombreColumn = new ColumnHeader();
            ColumnHeader tipoColumn = new ColumnHeader();
            ColumnHeader usuarioColumn = new ColumnHeader();
            ColumnHeader programadoColumn = new ColumnHeader();

            numberColumn.Text = "#";
            numberColumn.TextAlign = HorizontalAlignment.Center;

            nombreColumn.Text = Language.rm.GetString("Nombre");
            nombreColumn.TextAlign = HorizontalAlignment.Center;

            tipoColumn.Text = Language.rm.GetString("Tipo");
            tipoColumn.TextAlign = HorizontalAlignment.Center;

            usuarioColumn.Text = Language.rm.GetString("Usuario");
            usuarioColumn.TextAlign = HorizontalAlignment.Center;

            programadoColumn.Text = Language.rm.GetString("Programado");
            programadoColumn.TextAlign = HorizontalAlignment.Center;

            listViewLlaves.Columns.Add(numberColumn);
            listViewLlaves.Columns.Add(nombreColumn);
            listViewLlaves.Columns.Add(tipoColumn);
            listViewLlaves.Columns.Add(usuarioColumn);
            listViewLlaves.Columns.Add(programadoColumn);

            int width = listViewLlaves.Width;
            // Widths take 98% of the list width and Convert.ToInt32 rounds each one. For a width
            // of 891 they are 89, 178, 178, 267 and 160.
            listViewLlaves.Columns[0].Width = Convert.ToInt32(width * 0.10);
            listViewLlaves.Columns[1].Width = Convert.ToInt32(width * 0.20);
            listViewLlaves.Columns[2].Width = Convert.ToInt32(width * 0.20);
            listViewLlaves.Columns[3].Width = Convert.ToInt32(width * 0.30);
            listViewLlaves.Columns[4].Width = Convert.ToInt32(width * 0.18);


        }

        /// <summary>
        /// Paints every header cell dark grey with a black border and centred white 12 pt text.
        /// </summary>
        private void listView1_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
        {
            using (StringFormat sf = new StringFormat())
            {
                sf.Alignment = StringAlignment.Center;

                //Create a font for the text
                using (Font fuente = new Font("Source Sans Pro", 12, FontStyle.Regular))
                {
                    SolidBrush fondoBrush = new SolidBrush(Color.FromArgb(60,60,60));
                    e.Graphics.FillRectangle(fondoBrush, e.Bounds);

                    e.Graphics.DrawRectangle(Pens.Black, e.Bounds);

                    e.Graphics.DrawString(e.Header.Text, fuente, Brushes.White, e.Bounds, sf);
                }
            }

        }


        /// <summary>
        /// Paints each cell. Selected rows get a green fill; other rows alternate light grey (even
        /// index) and white (odd index). Each cell gets a black border and then its text.
        /// </summary>
        void lv_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
        {
            
            if ((e.ItemState & ListViewItemStates.Selected) == 0)
            {
                // Draw any parts of the subitem that aren't selected
                
                if (e.ItemIndex % 2 == 0)
                {
                    SolidBrush fondoBrush = new SolidBrush(Color.FromArgb(220,220,220));
                    e.Graphics.FillRectangle(fondoBrush, e.Bounds);
                    e.Graphics.DrawRectangle(Pens.Black, e.Bounds);

                    e.DrawText();
                }
                else
                {
                    SolidBrush greyBrush = new SolidBrush(Color.FromArgb(255, 255, 255));
                    e.Graphics.FillRectangle(greyBrush, e.Bounds);
                    e.Graphics.DrawRectangle(Pens.Black, e.Bounds);


                    e.DrawText();
                }

                e.DrawText();
            }
            else
            {
                SolidBrush fondoBrush = new SolidBrush(Color.FromArgb(163, 192, 41));
                e.Graphics.FillRectangle(fondoBrush, e.Bounds);
                e.Graphics.DrawRectangle(Pens.Black, e.Bounds);

                e.DrawText();
            }



        }

        /// <summary>
        /// Remote read. It needs an accepted manager, then a remote state reported by the manager.
        /// It reads the identifier for that state, parses it as hexadecimal (e.g. "1A2B" gives
        /// 6699) and looks up keys of the matching type. A dialog reports whichever check fails.
        /// </summary>
        private void buttonRounded1_Click(object sender, EventArgs e)
        {
            //Comprobamos manager conectado
            if (ComprobarManagerConectadoTimer())
            {
                //mando conectado
                if (ComprobarMandoConectadoTimer())
                {                  
                    //Obtenemos el numero para comprobar en las bases de datos
                    String numeroSerieNorrivan;

                    // ComprobarMandoConectadoTimer accepts only these three values, so exactly one
                    // branch assigns llaves.
                    switch (mandoConectado)
                    {
                        case "MULTI":
                            Thread.Sleep(50);

                            // Serial-number string from the manager, parsed below as hex.
                            numeroSerieNorrivan = ManagerFunctions.GetNumeroSerieMULTI(SerialPort.serialPortManager);

                            //Comprobar en las bases de datos.
                            llaves = SQLClass.getLlavesIdNorrivan(Convert.ToInt32(numeroSerieNorrivan, 16), TipoLlave.MULTI);
                            break;

                        case "SIMPLY":
                            Thread.Sleep(30);
                            // Only the first element of the returned configuration is used as the
                            // identifier.
                            string configurationSimply = ManagerFunctions.getConfiguracionSimply(SerialPort.serialPortManager)[0];

                            //Comprobar en las bases de datos.
                            llaves = SQLClass.getLlavesIdNorrivan(Convert.ToInt32(configurationSimply, 16), TipoLlave.SIMPLY);
                            break;

                        case "NO MANAGER":
                            // In this state no lookup is made, so the empty list leads to the "not
                            // identified" dialog.
                            llaves = new List<Llave>();
                            break;
                    }

                    //Comprobamos si existe esa instalación para el mando.
                    if (llaves.Count != 0)
                    {
                        refrescarListViewLlaves("");

                        //QUitamos el panel con informacion y añadimos la lista
                        panelInformacion.Visible = false;
                        listViewLlaves.Visible = true;
                                                
                    }
                    else
                    {
                        DialogoPersonalizado ventana = new DialogoPersonalizado(1, Language.rm.GetString("MandoNoIdentificado"));
                        ventana.ShowDialog();
                    }

                }
                else
                {
                    DialogoPersonalizado ventana = new DialogoPersonalizado(1, Language.rm.GetString("MandoNoConectado"));
                    ventana.ShowDialog();
                }

            }
            else
            {
                DialogoPersonalizado ventana = new DialogoPersonalizado(1, Language.rm.GetString("ManagerNoConectado"));
                ventana.ShowDialog();              
            }

        }

        //Comprueba que existe un manager conectado
        private bool ComprobarManagerConectadoTimer()
        {
            //Obtenemos el numero de manager norrivan conectados al pc, en caso de haber más de uno cogera el primero.
            try
            {
                int puertos = SerialPort.DetectarExistePortoManagerNorrivan();
                if (puertos >= 1)
                {
                    String puerto = SerialPort.DetectarPortoManagerNorrivan();
                    // Configures SerialPort.serialPortManager, the shared port that the later
                    // ManagerFunctions calls in buttonRounded1_Click use.
                    SerialPortComm.ConfigurePort(SerialPort.serialPortManager, puerto);

                    String modelo = ManagerFunctions.LeerModelo(SerialPort.serialPortManager);

                    string esMulti = modelo.Substring(8, 2);


                    if (esMulti == MULTI)
                        return true;
                    else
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

        // Comprueba que el manager tiene conectado un mando.
        private bool ComprobarMandoConectadoTimer()
        {
            String comprobarMULTI = ManagerFunctions.ComprobarMULTI(SerialPort.serialPortManager);

            if (comprobarMULTI == "MULTI" || comprobarMULTI == "SIMPLY" || comprobarMULTI == "NO MANAGER")
            {
                mandoConectado = comprobarMULTI;
                return true;
            }
            else
                return false;
        }


        /// <summary>
        /// Card read. It needs at least one HID device and a successful open (return 0) of device
        /// 0. It then checks the card, reads its sector key and identifier, and looks up TARJETA
        /// keys. The port is closed after every card check result, but only on the path where it
        /// was opened.
        /// </summary>
        private void buttonRounded2_Click(object sender, EventArgs e)
        {
            //Leer info de la tarjeta si es de norrivan.
            if (HIDdll.API_USBGetConnectedDeviceNum() > 0)
            {
                //Abrimos el puerto
                if (HIDdll.API_USBOpenWithNum(out handle, 0, 0x40) == 0)
                {

                    //Comprobamos que es una tarjeta de norrivan
                    //0 ok
                    //1 tarjeta no detectada
                    //2 tarjeta no es de norrivan
                    int comprobarTarjetaKapgtia = Mifare1K.comprobarTarjetaNorrivan(handle);

                    // Result 0 means the card passed the check. Results 1 and 2 are handled by the
                    // separate ifs below, which show their own dialogs.
                    if (comprobarTarjetaKapgtia == 0)
                    {
                        claveSectorNorrivan = Mifare1K.getClaveTarjetaNorrivan(handle);
                        reinicializarClaveTarjeta();

                        // Takes the first 8 characters of the read data, reorders them with
                        // ReceiverFunctions.reordenarDato, and parses the result as hex into the
                        // identifier used for the lookup.
                        string norrivanId = ReceiverFunctions.reordenarDato(Mifare1K.GetInformacionNorrivan(handle, claveParaUsar).Substring(0, 8));
                        norrivanIntId = Convert.ToInt32(norrivanId, 16);
                        llaves = SQLClass.getLlavesIdNorrivan(norrivanIntId, TipoLlave.TARJETA);

                        //Comprobamos si existe esa instalación para la tarjeta.
                        if (llaves.Count != 0)
                        {
                            refrescarListViewLlaves("");

                            //Mostramos la lista
                            listViewLlaves.Visible = true;
                            panelInformacion.Visible = false;                          
                        }
                        else
                        {
                            DialogoPersonalizado ventana = new DialogoPersonalizado(1, Language.rm.GetString("TarjetaNoInstalacion"));
                            ventana.ShowDialog();
                        }
                    }


                    //No existe ninguna tarjeta encima del escritor
                    if (comprobarTarjetaKapgtia == 1)
                    {
                        DialogoPersonalizado ventana = new DialogoPersonalizado(1, Language.rm.GetString("TarjetaNoDetectada"));
                        ventana.ShowDialog();
                    }


                    //La tarjeta no es de NORRIVAN
                    if (comprobarTarjetaKapgtia == 2)
                    {
                        DialogoPersonalizado ventana = new DialogoPersonalizado(1, Language.rm.GetString("TarjetaNoNorrivan"));
                        ventana.ShowDialog();
                    }

                    //Cerramos el puerto
                    HIDdll.API_USBCloseComm(handle);

                }
                else
                {
                    DialogoPersonalizado ventana = new DialogoPersonalizado(1, Language.rm.GetString("EscritorNoConectado"));
                    ventana.ShowDialog();                   
                }
            }
            else
            {
                DialogoPersonalizado2botones ventana = new DialogoPersonalizado2botones(1, Language.rm.GetString("EscritorNoConectado"));
                ventana.ShowDialog();               

            }
        }
        /// <summary>
        /// Copies claveSectorNorrivan element by element into the separate claveParaUsar array,
        /// which is the one passed to the card read.
        /// </summary>
        private void reinicializarClaveTarjeta()
        {
            for (int i = 0; i < claveSectorNorrivan.Length; i++)
            {
                claveParaUsar[i] = claveSectorNorrivan[i];
            }
        }


        /// <summary>
        /// With exactly one row selected, it cancels any pending hide, shows the detail panel and
        /// stores the key data for the install button. Otherwise it starts a 50 ms timer to hide
        /// the panel. A change from one row to another can pass through a moment with no selection,
        /// so the delay lets the following single selection stop the timer before the panel
        /// disappears.
        /// </summary>
        private void listViewLlaves_SelectedIndexChanged(object sender, EventArgs e)
        {
            //Vamos a mostrar en el panel de LLave si algún elemento de la llave esta seleccionado.
            if (listViewLlaves.SelectedItems.Count == 1)
            {
                temporizadorOcultarPanelLlave.Stop();

                if (!panelLlave.Visible)
                {
                    // Shrinks the list to make room for the 158 px panel, e.g. a 600 px form
                    // height gives 600 − 158 − 120 = 322.
                    listViewLlaves.Height = this.Height - panelLlave.Height - 120;
                    panelLlave.Visible = true;
                }


                //Mostramos la informacion el el panelLLaves

                //Obtenemos el numero en la lista
                int itemListaSelected = listViewLlaves.SelectedItems[0].Index;

                //Obtenemos el IDLlave
                idLlaveElegida = llaves[itemListaSelected].IdContenedor;


                //Mostramos si es mando o no
                if (llaves[itemListaSelected].Tipo == TipoLlave.TARJETA) //norriVan
                {
                    pictureBoxLlave.Image = Resources.norrivanKardTag;
                }
                else
                {
                    pictureBoxLlave.Image = Resources.mandoNovo_178;
                }

                //Mostramos el nombre de la llave
                labelNombreLlave.Text = llaves[itemListaSelected].Nombre;

                //Mostramos el nombre del usuario
                labelUsuarioLlave.Text = SQLClass.getNombreUsuarioLlave(llaves[itemListaSelected].IdContenedor);

                //Obtenemos la instalación con la que esta programado la llave.
                instalacionLlave = SQLClass.getInstalacionLlave(llaves[itemListaSelected].IdContenedor);
                
                //Mostramos el nombre de la instalación.
                labelInstalacionLlave.Text = instalacionLlave.Nombre;

                //Guardamos la llave en la variable para verla en pantalla de instaladores
                llave = llaves[itemListaSelected];

                //Guardamos la llave en el boton
                this.buttonProgramarLlave.Tag = llaves[itemListaSelected];

            }
            else //No hay ninguna seleccionada
            {                
                temporizadorOcultarPanelLlave.Interval = 50;
                // Removing the handler before adding it keeps exactly one ocultarPanelLlave
                // subscription however often this branch runs.
                temporizadorOcultarPanelLlave.Tick -= new System.EventHandler(ocultarPanelLlave);
                temporizadorOcultarPanelLlave.Tick += new System.EventHandler(ocultarPanelLlave);
                temporizadorOcultarPanelLlave.Start();
            }

        }

        //Metodo para ocultar el panel de las llaves y agrandar la lista
        private void ocultarPanelLlave(object sender, EventArgs e)
        {
            temporizadorOcultarPanelLlave.Stop();
            listViewLlaves.Height = this.Height - 200;
            panelLlave.Visible = false;

            listViewLlaves.SelectedItems.Clear();
            

        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Disposes the designer's component container when disposing is true, then defers to the
        /// base Form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and wires the two read buttons, the install button, the list
        /// selection and Load to the handlers above. Button and label texts set here are replaced
        /// by resource strings in IdentificarLlave_Load.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IdentificarLlave));
            this.buttonLeerMando = new ButtonRounded();
            this.buttonLeerTarjeta = new ButtonRounded();
            this.panelLlave = new System.Windows.Forms.Panel();
            this.labelUsuarioLlave = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.labelInstalacionLlave = new System.Windows.Forms.Label();
            this.labelNombreLlave = new System.Windows.Forms.Label();
            this.pictureBoxLlave = new System.Windows.Forms.PictureBox();
            this.buttonProgramarLlave = new ButtonRounded();
            this.listViewLlaves = new System.Windows.Forms.ListView();
            this.panelInformacion = new System.Windows.Forms.Panel();
            this.label1 = new System.Windows.Forms.Label();
            this.panelLlave.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLlave)).BeginInit();
            this.panelInformacion.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonLeerMando
            // 
            this.buttonLeerMando.BackColor = System.Drawing.Color.FromArgb(163, 192, 41);
            this.buttonLeerMando.BorderThickness = 2.0F;
            this.buttonLeerMando.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonLeerMando.Location = new System.Drawing.Point(20, 18);
            this.buttonLeerMando.Name = "buttonLeerMando";
            this.buttonLeerMando.Size = new System.Drawing.Size(433, 32);
            this.buttonLeerMando.TabIndex = 0;
            this.buttonLeerMando.TabStop = false;
            this.buttonLeerMando.Text = "Leer mando";
            this.buttonLeerMando.Click += new System.EventHandler(this.buttonRounded1_Click);
            // 
            // buttonLeerTarjeta
            // 
            this.buttonLeerTarjeta.BackColor = System.Drawing.Color.FromArgb(163, 192, 41);
            this.buttonLeerTarjeta.BorderThickness = 2.0F;
            this.buttonLeerTarjeta.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonLeerTarjeta.Location = new System.Drawing.Point(471, 18);
            this.buttonLeerTarjeta.Name = "buttonLeerTarjeta";
            this.buttonLeerTarjeta.Size = new System.Drawing.Size(443, 32);
            this.buttonLeerTarjeta.TabIndex = 1;
            this.buttonLeerTarjeta.TabStop = false;
            this.buttonLeerTarjeta.Text = "Leer Tarjeta";
            this.buttonLeerTarjeta.Click += new System.EventHandler(this.buttonRounded2_Click);
            // 
            // panelLlave
            // 
            this.panelLlave.BackColor = System.Drawing.Color.Gainsboro;
            this.panelLlave.Controls.Add(this.labelUsuarioLlave);
            this.panelLlave.Controls.Add(this.pictureBox2);
            this.panelLlave.Controls.Add(this.labelInstalacionLlave);
            this.panelLlave.Controls.Add(this.labelNombreLlave);
            this.panelLlave.Controls.Add(this.pictureBoxLlave);
            this.panelLlave.Controls.Add(this.buttonProgramarLlave);
            this.panelLlave.Location = new System.Drawing.Point(-1, 431);
            this.panelLlave.Name = "panelLlave";
            this.panelLlave.Size = new System.Drawing.Size(942, 158);
            this.panelLlave.TabIndex = 12;
            // 
            // labelUsuarioLlave
            // 
            this.labelUsuarioLlave.AutoSize = true;
            this.labelUsuarioLlave.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelUsuarioLlave.Location = new System.Drawing.Point(223, 91);
            this.labelUsuarioLlave.Name = "labelUsuarioLlave";
            this.labelUsuarioLlave.Size = new System.Drawing.Size(254, 24);
            this.labelUsuarioLlave.TabIndex = 14;
            this.labelUsuarioLlave.Text = "Laura Martín Sanz";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = global::BrileTro.Properties.Resources.false_2061131_640;
            this.pictureBox2.Location = new System.Drawing.Point(888, 7);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(40, 38);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBox2.TabIndex = 12;
            this.pictureBox2.TabStop = false;
            // 
            // labelInstalacionLlave
            // 
            this.labelInstalacionLlave.AutoSize = true;
            this.labelInstalacionLlave.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelInstalacionLlave.Location = new System.Drawing.Point(223, 55);
            this.labelInstalacionLlave.Name = "labelInstalacionLlave";
            this.labelInstalacionLlave.Size = new System.Drawing.Size(163, 24);
            this.labelInstalacionLlave.TabIndex = 5;
            this.labelInstalacionLlave.Text = "Instalación prueba";
            // 
            // labelNombreLlave
            // 
            this.labelNombreLlave.AutoSize = true;
            this.labelNombreLlave.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelNombreLlave.Location = new System.Drawing.Point(221, 18);
            this.labelNombreLlave.Name = "labelNombreLlave";
            this.labelNombreLlave.Size = new System.Drawing.Size(150, 25);
            this.labelNombreLlave.TabIndex = 4;
            this.labelNombreLlave.Text = "Nombre llave";
            // 
            // pictureBoxLlave
            // 
            this.pictureBoxLlave.Image = global::BrileTro.Properties.Resources.norrivanKardTag;
            this.pictureBoxLlave.Location = new System.Drawing.Point(21, 10);
            this.pictureBoxLlave.Name = "pictureBoxLlave";
            this.pictureBoxLlave.Size = new System.Drawing.Size(182, 131);
            this.pictureBoxLlave.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this.pictureBoxLlave.TabIndex = 3;
            this.pictureBoxLlave.TabStop = false;
            // 
            // buttonProgramarLlave
            // 
            this.buttonProgramarLlave.BackColor = System.Drawing.Color.FromArgb(163, 192, 41);
            this.buttonProgramarLlave.BorderThickness = 2.0F;
            this.buttonProgramarLlave.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonProgramarLlave.Location = new System.Drawing.Point(714, 63);
            this.buttonProgramarLlave.Name = "buttonProgramarLlave";
            this.buttonProgramarLlave.Size = new System.Drawing.Size(165, 29);
            this.buttonProgramarLlave.TabIndex = 1;
            this.buttonProgramarLlave.Text = "Ver instalación";
            this.buttonProgramarLlave.Click += new System.EventHandler(this.buttonProgramarLlave_Click);
            // 
            // listViewLlaves
            // 
            this.listViewLlaves.Alignment = System.Windows.Forms.ListViewAlignment.Default;
            this.listViewLlaves.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.listViewLlaves.BackColor = System.Drawing.Color.White;
            this.listViewLlaves.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.listViewLlaves.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listViewLlaves.FullRowSelect = true;
            this.listViewLlaves.Location = new System.Drawing.Point(23, 73);
            this.listViewLlaves.Margin = new System.Windows.Forms.Padding(0);
            this.listViewLlaves.Name = "listViewLlaves";
            this.listViewLlaves.Size = new System.Drawing.Size(891, 355);
            this.listViewLlaves.TabIndex = 14;
            this.listViewLlaves.UseCompatibleStateImageBehavior = false;
            this.listViewLlaves.SelectedIndexChanged += new System.EventHandler(this.listViewLlaves_SelectedIndexChanged);
            // 
            // panelInformacion
            // 
            this.panelInformacion.BackgroundImage = global::BrileTro.Properties.Resources.identificarLlave;
            this.panelInformacion.Controls.Add(this.label1);
            this.panelInformacion.Location = new System.Drawing.Point(339, 105);
            this.panelInformacion.Name = "panelInformacion";
            this.panelInformacion.Size = new System.Drawing.Size(900, 520);
            this.panelInformacion.TabIndex = 15;
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.Location = new System.Drawing.Point(31, 403);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(827, 87);
            this.label1.TabIndex = 0;
            this.label1.Text = "Conecte un mando a su Norrivan Manager o coloque una tarjeta sobre el escritor y pu" +
    "lse el botón asociado";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // IdentificarLlave
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(939, 588);
            this.Controls.Add(this.panelInformacion);
            this.Controls.Add(this.listViewLlaves);
            this.Controls.Add(this.panelLlave);
            this.Controls.Add(this.buttonLeerTarjeta);
            this.Controls.Add(this.buttonLeerMando);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "IdentificarLlave";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.IdentificarLlave_Load);
            this.panelLlave.ResumeLayout(false);
            this.panelLlave.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLlave)).EndInit();
            this.panelInformacion.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// Designer-created controls; panelLlave holds the detail labels, the key image and
        /// buttonProgramarLlave.
        /// </summary>
        private ButtonRounded buttonLeerMando;
        private ButtonRounded buttonLeerTarjeta;        
        private Panel panelLlave;
        private PictureBox pictureBox2;
        private Label labelInstalacionLlave;
        private Label labelNombreLlave;
        private PictureBox pictureBoxLlave;
        private ButtonRounded buttonProgramarLlave;
        private ListView listViewLlaves;
        private Label labelUsuarioLlave;
        private Panel panelInformacion;
        private Label label1;
    }


}
