/*
 * Drives the application's forms and dialogs directly: it fills their controls, calls click
 * handlers and presses buttons by their localized text through Comun, then checks the outcome in
 * the database through SQLClass or in the form's own state. Each test inserts its own rows through
 * SQLClass after the constructor has run Comun.BaseDeDatosAbierta. Button captions come from
 * Language.rm, so the tests find buttons by the same resource strings the screens show.
 */
using System.Linq;
using System.Windows.Forms;
using BaseDeDatos;
using BrileTro;
using Xunit;

namespace Tests
{
    public class PantallasTests
    {
        /// <summary>
        /// xUnit creates a fresh instance for every test, so BaseDeDatosAbierta runs before each
        /// one.
        /// </summary>
        public PantallasTests()
        {
            Comun.BaseDeDatosAbierta();
        }

        [Fact]
        public void UnaInstalacionCreadaSeListaYSinNombreSeRechaza()
        {
            PantallaPrincipal pantalla = new PantallaPrincipal();
            // The count before the attempt lets the test show that the rejected click added
            // nothing.
            int antes = SQLClass.getInstalaciones().Count;
            pantalla.textBoxDireccion.Text = "Avenida 2";
            // Only the address is filled in. The click runs inside responderDialogos, which
            // answers with the localized Aceptar text, and the test expects it to return 1.
            Assert.Equal(1, Comun.responderDialogos(() => pantalla.buttonCrearInstalacion_Click(null, null), Language.rm.GetString("Aceptar")));
            Assert.Equal(antes, SQLClass.getInstalaciones().Count);

            pantalla.textBoxNombre.Text = "Residencial Norte";
            pantalla.buttonCrearInstalacion_Click(null, null);
            // Once a name is given the installation is listed, with the address in the item's
            // second column.
            Assert.Contains(pantalla.listViewInstalaciones.Items.Cast<ListViewItem>(), i => i.Text == "Residencial Norte" && i.SubItems[1].Text == "Avenida 2");
        }

        [Fact]
        public void LaCopiaDeSeguridadQuedaSinClaveYElProgramaSigue()
        {
            PantallaPrincipal pantalla = new PantallaPrincipal();
            string escritorio = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
            // The backup is expected on the desktop under this file name.
            string copia = System.IO.Path.Combine(escritorio, "CopiaSeguridadSinClave.sqlite");

            // Without a desktop folder the copy fails, and the database keeps its password.
            System.IO.Directory.Move(escritorio, escritorio + ".no");
            try { Assert.Equal(2, Comun.responderDialogos(() => pantalla.buttonCopiaSeguridad_Click(null, null), Language.rm.GetString("Aceptar"))); }
            finally { System.IO.Directory.Move(escritorio + ".no", escritorio); }
            // The connection's own file still does not begin with the plain SQLite header text
            // after the failed copy.
            Assert.NotEqual("SQLite format 3", System.Text.Encoding.ASCII.GetString(System.IO.File.ReadAllBytes(SQLClass.m_dbConnection.FileName), 0, 15));
            // Queries through the open connection must still work after the failure.
            Assert.NotNull(SQLClass.getInstalaciones());

            // With the desktop restored, the same click is expected to return 2 and write the
            // copy.
            Assert.Equal(2, Comun.responderDialogos(() => pantalla.buttonCopiaSeguridad_Click(null, null), Language.rm.GetString("Aceptar")));
            Assert.StartsWith("SQLite format 3", System.Text.Encoding.ASCII.GetString(System.IO.File.ReadAllBytes(copia), 0, 15));
            Assert.NotNull(SQLClass.getInstalaciones());
        }

        [Fact]
        public void UnAccesoSinNombreSeRechazaYConNombreSeGuarda()
        {
            // insertarInstalacion returns the new row's id, which becomes the owner of the access.
            int instalacion = SQLClass.insertarInstalacion("Accesos", "Calle 3", "");
            CrearNuevoAcceso dialogo = new CrearNuevoAcceso(instalacion);
            // Saving with the name empty must raise a dialog and store no access.
            Assert.Equal(1, Comun.responderDialogos(() => Comun.pulsar(dialogo, Language.rm.GetString("Guardar")), Language.rm.GetString("Aceptar")));
            Assert.Empty(SQLClass.getAccesos(instalacion));
            // Single also requires the dialog to hold exactly one text box; any other count
            // throws.
            Comun.todos(dialogo).OfType<TextBox>().Single().Text = "Portal";
            Comun.pulsar(dialogo, Language.rm.GetString("Guardar"));
            // A successful save closes the dialog with OK.
            Assert.Equal(DialogResult.OK, dialogo.DialogResult);
            Assert.Equal("Portal", SQLClass.getAccesos(instalacion).Single().Nombre);
        }

        [Fact]
        public void UnUsuarioNuevoSeCreaYLuegoSeEdita()
        {
            // A null user opens the form for a new one, and usuarioCreado then gives the id of the
            // saved row.
            CrearNuevoUsuario nuevo = new CrearNuevoUsuario(null);
            TextBox[] campos = Comun.todos(nuevo).OfType<TextBox>().ToArray();
            campos[0].Text = "Luis";
            campos[1].Text = "Gómez";
            Comun.pulsar(nuevo, Language.rm.GetString("Guardar"));
            Assert.Equal("Gómez", SQLClass.getUsuario(nuevo.usuarioCreado).Apellidos);

            CrearNuevoUsuario edicion = new CrearNuevoUsuario(SQLClass.getUsuario(nuevo.usuarioCreado));
            Comun.todos(edicion).OfType<TextBox>().ElementAt(4).Text = "611111111";
            Comun.pulsar(edicion, Language.rm.GetString("Guardar"));
            Assert.Equal("611111111", SQLClass.getUsuario(nuevo.usuarioCreado).Telefono);
            Assert.Equal("Luis", SQLClass.getUsuario(nuevo.usuarioCreado).Nombre);
        }

        [Fact]
        public void UnaLlaveNuevaOcupaUnaPosicionDeCadaAccesoElegido()
        {
            int instalacion = SQLClass.insertarInstalacion("Llaves", "Calle 4", "");
            int acceso = SQLClass.insertarAcceso("Puerta", instalacion);
            int usuario = SQLClass.insertarUsuario("Eva", "Ruiz", "", "", "", "");
            SQLClass.asignarUsuarioInstalacion(usuario, instalacion);
            int manager = SQLClass.insertarJaltaRia("Manager", 1, 2, "00210101", acceso, 9, 2, 4, 8, 1, 1, 0x1234);
            // The manager starts with two free positions, so the key has room to take one.
            SQLClass.insertarPosicion(0x111111, manager);
            SQLClass.insertarPosicion(0x222222, manager);

            Llave llave = Comun.crearLlave(instalacion, TipoLlave.MULTI, "Mando de Eva");
            Assert.Single(SQLClass.getLlavesInstalacion(instalacion));
            Assert.Equal(TipoLlave.MULTI, llave.Tipo);
            // One access was chosen, so exactly one of the two positions is taken.
            Assert.Equal(1, SQLClass.getPosicionesOcupadasDispositivo(manager));
            // The key's container links back to that single access.
            Assert.Equal("Puerta", SQLClass.getAccesosLlaves(llave.IdContenedor).Single().Nombre);
        }

        [Fact]
        public void LosBotonesRedondeadosSiguenDibujadosAlRepintarse()
        {
            int instalacion = SQLClass.insertarInstalacion("Botones", "Calle 5", "");
            SQLClass.insertarAcceso("Portal", instalacion);
            Form[] pantallas = { new PantallaPrincipal(), new PantallaInstalacion(SQLClass.getInstalacion(instalacion), false) };
            // The forms are shown so that their controls have handles; a control reports Visible
            // only while its form is shown.
            foreach (Form pantalla in pantallas)
                pantalla.Show();
            Control[] botones = pantallas.SelectMany(Comun.todos).Where(c => (c is ButtonRounded || c is ButtonMenuLateral) && c.Visible).ToArray();
            Assert.Contains(botones, b => b is ButtonRounded);
            Assert.Contains(botones, b => b is ButtonMenuLateral);
            foreach (Control boton in botones)
            {
                // Refresh repaints at once. The region is then checked for emptiness, and the
                // button's text labels any failure.
                boton.Refresh();
                using (System.Drawing.Graphics g = boton.CreateGraphics())
                    Assert.False(boton.Region.IsEmpty(g), boton.Text);
            }
            foreach (Form pantalla in pantallas)
                pantalla.Close();
        }

        [Fact]
        public void LaConfiguracionElegidaVuelveComoLaCambioElUsuario()
        {
            UserControlConfiguration control = new UserControlConfiguration();
            control.setConfiguration(new UserControlConfiguration.ConfiguracionElegida { Modo = 1, Tiempo = 7, Temporizacion = 0 });
            // Values given to setConfiguration must come back from getConfiguracion unchanged.
            Assert.Equal(7, control.getConfiguracion().Tiempo);
            Assert.Equal(1, control.getConfiguracion().Modo);
            // The controls are then changed as a user would change them. The only NumericUpDown
            // feeds Tiempo, and index 0 of the first ComboBox gives Modo 0, both read back live.
            Comun.todos(control).OfType<NumericUpDown>().Single().Value = 12;
            Comun.todos(control).OfType<ComboBox>().First().SelectedIndex = 0;
            Assert.Equal(12, control.getConfiguracion().Tiempo);
            Assert.Equal(0, control.getConfiguracion().Modo);
        }

        [Fact]
        public void CadaBotonDeLosDialogosDaSuRespuesta()
        {
            DialogoPersonalizado2botones reintentar = new DialogoPersonalizado2botones(1, "x");
            Comun.pulsar(reintentar, Language.rm.GetString("Reintentar"));
            // Each press sets the dialog's result from the button pressed: Reintentar gives Retry.
            Assert.Equal(DialogResult.Retry, reintentar.DialogResult);
            DialogoPersonalizado2botonesConfirmacion confirmar = new DialogoPersonalizado2botonesConfirmacion(2, "x");
            Comun.pulsar(confirmar, Language.rm.GetString("Cancelar"));
            Assert.Equal(DialogResult.Cancel, confirmar.DialogResult);
            // The same confirmation dialog is pressed again, and the later press replaces Cancel
            // with OK.
            Comun.pulsar(confirmar, Language.rm.GetString("Aceptar"));
            Assert.Equal(DialogResult.OK, confirmar.DialogResult);
        }
    }
}
