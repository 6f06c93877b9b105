/*
 * Builds the main window in code: a green header, a details list of installations, three labelled
 * text boxes with a create button, and buttons to view an installation, identify a key and back up
 * the database. refrescarInstalaciones fills the list from SQLClass at start, after a create and
 * after an installation window closes. Each row's Tag carries the installation id, which the view
 * handler reads back. The backup handler closes the database, copies it and reopens it, and it
 * also reopens it when the copy fails.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using BaseDeDatos;

namespace BrileTro
{
    /// <summary>
    /// Main window: the installations of the database, the form to create one, and the buttons
    /// that open an installation, identify a key and make the backup copy.
    /// </summary>
    public class PantallaPrincipal : Form
    {
        /// <summary>
        /// These fields are internal so that the Tests assembly, made a friend in Program, can
        /// reach them.
        /// </summary>
        internal ListView listViewInstalaciones = new ListView();
        internal TextBox textBoxNombre = new TextBox();
        internal TextBox textBoxDireccion = new TextBox();
        internal TextBox textBoxInformacion = new TextBox();

        public PantallaPrincipal()
        {
            this.Text = Language.rm.GetString("Instalaciones");
            this.BackColor = Color.White;
            this.ClientSize = new Size(900, 560);
            this.StartPosition = FormStartPosition.CenterScreen;

            Panel panelCabecera = new Panel { BackColor = Colors.VerdePrincipal, Bounds = new Rectangle(0, 0, 900, 70) };
            panelCabecera.Controls.Add(new PictureBox { Image = Properties.Resources.logoKey, SizeMode = PictureBoxSizeMode.Zoom, Bounds = new Rectangle(10, 10, 50, 50) });
            panelCabecera.Controls.Add(new Label { Text = Language.rm.GetString("Instalaciones"), ForeColor = Color.White, Font = new Font("Source Sans Pro", 16f), Bounds = new Rectangle(70, 10, 500, 50), TextAlign = ContentAlignment.MiddleLeft });
            this.Controls.Add(panelCabecera);

            listViewInstalaciones.Bounds = new Rectangle(20, 90, 520, 390);
            listViewInstalaciones.View = View.Details;
            listViewInstalaciones.FullRowSelect = true;
            listViewInstalaciones.MultiSelect = false;
            listViewInstalaciones.Font = new Font("Source Sans Pro", 11f);
            listViewInstalaciones.Columns.Add(Language.rm.GetString("Nombre"), 180);
            listViewInstalaciones.Columns.Add(Language.rm.GetString("Direccion"), 180);
            listViewInstalaciones.Columns.Add(Language.rm.GetString("Información"), 150);
            // A double click on a row acts like the Ver button. With no selection the handler does
            // nothing.
            listViewInstalaciones.DoubleClick += buttonVerInstalacion_Click;
            this.Controls.Add(listViewInstalaciones);

            // Running top of the field rows. Each row adds 65, so the three labels sit at 90, 155
            // and 220, and y ends at 285, which puts the create button at 290.
            int y = 90;
            foreach (var campo in new[] { Tuple.Create(Language.rm.GetString("IntroduzcaNombreInstalacion"), textBoxNombre), Tuple.Create(Language.rm.GetString("IntroduzcaDireccionInstalacion"), textBoxDireccion), Tuple.Create(Language.rm.GetString("Información"), textBoxInformacion) })
            {
                this.Controls.Add(new Label { Text = campo.Item1, Font = new Font("Source Sans Pro", 11f, FontStyle.Bold), Bounds = new Rectangle(560, y, 320, 25) });
                campo.Item2.Font = new Font("Source Sans Pro", 11f);
                // The text box goes 27 below its label, just under the label's 25-pixel height.
                campo.Item2.Bounds = new Rectangle(560, y + 27, 320, 26);
                this.Controls.Add(campo.Item2);
                y += 65;
            }
            agregarBoton(new ButtonRounded(), Language.rm.GetString("CrearNuevaInstalacion"), new Rectangle(560, y + 5, 320, 45), buttonCrearInstalacion_Click);
            agregarBoton(new ButtonRectangle(), Language.rm.GetString("VerInstalacion"), new Rectangle(20, 495, 200, 45), buttonVerInstalacion_Click);
            agregarBoton(new ButtonRectangle(), Language.rm.GetString("IdentificarLlave"), new Rectangle(235, 495, 200, 45), buttonIdentificarLlave_Click);
            agregarBoton(new ButtonRectangle(), Language.rm.GetString("RealizarCopiaSeguridad"), new Rectangle(560, 495, 320, 45), buttonCopiaSeguridad_Click);

            refrescarInstalaciones();
        }

        /// <summary>
        /// Any Control can be passed: its Click gets the handler and it is added straight to the
        /// form.
        /// </summary>
        private void agregarBoton(Control boton, string texto, Rectangle posicion, EventHandler click)
        {
            boton.Text = texto;
            boton.Font = new Font("Source Sans Pro", 11f);
            boton.Bounds = posicion;
            boton.Click += click;
            this.Controls.Add(boton);
        }

        internal void refrescarInstalaciones()
        {
            // Cleared first so that each refresh mirrors the database instead of appending
            // duplicate rows.
            listViewInstalaciones.Items.Clear();
            foreach (Instalacion instalacion in SQLClass.getInstalaciones())
            {
                // Tag holds the id boxed as an int, which buttonVerInstalacion_Click unboxes with
                // a cast to int.
                listViewInstalaciones.Items.Add(new ListViewItem(new string[] { instalacion.Nombre, instalacion.Direccion, instalacion.Informacion }) { Tag = instalacion.IdInstalacion });
            }
        }

        /// <summary>
        /// Name and address are required, as their columns are NOT NULL.
        /// </summary>
        internal void buttonCrearInstalacion_Click(object sender, EventArgs e)
        {
            // Because of Trim, a name made only of spaces counts as empty.
            if (textBoxNombre.Text.Trim() == "" || textBoxDireccion.Text.Trim() == "")
            {
                new DialogoPersonalizado(1, Language.rm.GetString("CamposObligatorios")).ShowDialog();
                return;
            }
            // The untrimmed text is what gets stored, so leading and trailing spaces are kept.
            SQLClass.insertarInstalacion(textBoxNombre.Text, textBoxDireccion.Text, textBoxInformacion.Text);
            // The boxes are emptied only after the insert returns. If the insert throws, they keep
            // the typed text.
            textBoxNombre.Text = textBoxDireccion.Text = textBoxInformacion.Text = "";
            refrescarInstalaciones();
        }

        private void buttonVerInstalacion_Click(object sender, EventArgs e)
        {
            if (listViewInstalaciones.SelectedItems.Count == 0)
                return;
            // Shown modally, so the refresh below runs only after that window closes and picks up
            // any changes made there.
            new PantallaInstalacion(SQLClass.getInstalacion((int)listViewInstalaciones.SelectedItems[0].Tag), true).ShowDialog();
            refrescarInstalaciones();
        }

        private void buttonIdentificarLlave_Click(object sender, EventArgs e)
        {
            new IdentificarLlave().ShowDialog();
        }

        /// <summary>
        /// The copy leaves the connection closed, so the database is opened again either way.
        /// </summary>
        internal void buttonCopiaSeguridad_Click(object sender, EventArgs e)
        {
            DialogoPersonalizado2botonesConfirmacion confirmacion = new DialogoPersonalizado2botonesConfirmacion(2, Language.rm.GetString("ConfirmacionCopiaSeguridad"));
            // Any answer other than OK, including closing the dialog, returns without touching the
            // database.
            if (confirmacion.ShowDialog() != DialogResult.OK)
                return;
            try
            {
                // Readers the screens left unclosed still hold the file: they are let go before
                // its password is taken off.
                SQLClass.closeDB();
                // Finalizers are queued only by a collection, so Collect must come before
                // WaitForPendingFinalizers.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                // Runs while the connection is closed. If it throws, the catch below still reopens
                // the database.
                SQLClass.cambiarContraseñaBDYcopiar();
                SQLClass.IniciarBaseDatos();
                new DialogoPersonalizado(0, Language.rm.GetString("CopiaSeguridadRealizada")).ShowDialog();
            }
            catch (Exception)
            {
                // Reopened here too, because the failure can come after closeDB. The user then
                // sees the tipo 1 dialog instead of the exception.
                SQLClass.IniciarBaseDatos();
                new DialogoPersonalizado(1, Language.rm.GetString("CopiaSegurirdadIncorrecta")).ShowDialog();
            }
        }
    }
}
