/*
 * Drives card keys through the application's own forms and then checks the database. A helper
 * builds an installation with an access, a user, one Kard device with two positions, and a card
 * key created through the keys dialog. VistaProgramacionKard then programs that key, and the
 * identify and delete windows are run against it. The card writer is pointed at a fresh temporary
 * directory through ESCRITOR_MIFARE. A file named tarjeta in that directory is what lets
 * programming succeed.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BaseDeDatos;
using BrileTro;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Card keys through the card writer stand-in (stubs/HIDdll.c): programmed, identified and
    /// deleted as the installation screen and the main window do it.
    /// </summary>
    public class LlavesTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own empty writer
        /// directory and no card is carried over from an earlier test.
        /// </summary>
        private readonly string escritor = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());

        public LlavesTests()
        {
            Comun.BaseDeDatosAbierta();
            Directory.CreateDirectory(escritor);
            // The variable is process-wide; this only works because Comun turns off parallel test
            // runs.
            Environment.SetEnvironmentVariable("ESCRITOR_MIFARE", escritor);
        }

        /// <summary>
        /// Writes an empty card file. Without it, programming returns Abort and leaves the
        /// identifier empty, as SinTarjetaEnElEscritorNoSeProgramaNada checks.
        /// </summary>
        private void ponerTarjetaNueva() { File.WriteAllBytes(Path.Combine(escritor, "tarjeta"), new byte[0]); }

        /// <summary>
        /// An installation with one Kard device on one access and a card key for a user there.
        /// </summary>
        private static Llave llaveTarjeta(int instalacion, out int kard)
        {
            int acceso = SQLClass.insertarAcceso("Entrada", instalacion);
            int usuario = SQLClass.insertarUsuario("Ana", "Paz", "", "", "", "");
            SQLClass.asignarUsuarioInstalacion(usuario, instalacion);
            kard = SQLClass.insertarNorrivanKard("Kard", 0x456, 2, "21000101", acceso, 0x123456789ABC, 1, 0x0011223344556677);
            SQLClass.insertarPosicion(0x0000A1, kard);
            SQLClass.insertarPosicion(0x0000A2, kard);
            // crearLlave ticks the first access and picks the first user in the dialog, so on a
            // fresh installation the key gets this access and this user.
            return Comun.crearLlave(instalacion, TipoLlave.TARJETA, "Tarjeta de Ana");
        }

        private static DialogResult programar(int instalacion, Llave llave)
        {
            DialogResult resultado = DialogResult.None;
            // The result has to be captured in the closure, because responderDialogos returns how
            // many messages it answered, not the view's result.
            Comun.responderDialogos(() => resultado = new VistaProgramacionKard(instalacion, llave).ShowDialog(), Language.rm.GetString("Aceptar"));
            return resultado;
        }

        /// <summary>
        /// A new installation with its card key programmed on a new card.
        /// </summary>
        private Llave llaveTarjetaProgramada(string nombre, string calle, out int instalacion, out int kard)
        {
            // A fresh installation keeps this test's keys and positions apart from rows other
            // tests leave in the shared database.
            instalacion = SQLClass.insertarInstalacion(nombre, calle, "");
            Llave llave = llaveTarjeta(instalacion, out kard);
            ponerTarjetaNueva();
            Assert.Equal(DialogResult.OK, programar(instalacion, llave));
            return llave;
        }

        [Fact]
        public void UnaTarjetaSeProgramaSeIdentificaYSeBorra()
        {
            int instalacion, kard;
            Llave llave = llaveTarjetaProgramada("Tarjetas", "Calle 8", out instalacion, out kard);
            // Programming stores the card identifier. A key that was never programmed keeps an
            // empty string here.
            Assert.NotEqual("", SQLClass.getLlave(llave.IdContenedor).IdentificadorNorrivan);
            // Programming takes one of the two positions inserted by llaveTarjeta.
            Assert.Equal(1, SQLClass.getPosicionesOcupadasDispositivo(kard));

            Assert.Equal(new[] { "Tarjeta de Ana" }, Comun.identificar("LeerTarjeta"));

            // Deleting removes the key row and frees its position, bringing the occupied count
            // back to 0.
            Assert.Equal(DialogResult.OK, Comun.eliminarLlave(llave.IdContenedor));
            Assert.Null(SQLClass.getLlave(llave.IdContenedor));
            Assert.Equal(0, SQLClass.getPosicionesOcupadasDispositivo(kard));

            // The wiped sectors are free again: the card takes a new key.
            Llave otra = llaveTarjeta(instalacion, out kard);
            // No new card file is written here, so the same card that held the deleted key is
            // programmed again.
            Assert.Equal(DialogResult.OK, programar(instalacion, otra));
        }

        [Fact]
        public void UnaTarjetaModificadaConUnUsuarioNuevoPasaAEseUsuario()
        {
            int instalacion, kard;
            Llave llave = llaveTarjetaProgramada("Modificar", "Calle 11", out instalacion, out kard);

            // As the keys tab opens it for this key, then its Modificar button.
            PantallaInstalacion pantalla = new PantallaInstalacion(SQLClass.getInstalacion(instalacion), false, SQLClass.getLlave(llave.IdContenedor));
            pantalla.Show();
            Control modificar = Comun.todos(pantalla).Single(c => c.Name == "buttonModificarLlave");
            // The test waits, pumping messages, until the screen sets the button's Tag, and only
            // then clicks.
            Comun.esperar(() => modificar.Tag != null);
            string elegido = null;
            // Handlers are armed before each click, because the click opens a modal dialog and
            // blocks until it closes. The inner handler fills in the new user's first and last
            // name and saves. Back in ModificarLlave, the only enabled text box then holds the
            // chosen user's full name.
            Comun.cuandoSeAbra<ModificarLlave>(dialogo =>
            {
                Comun.cuandoSeAbra<CrearNuevoUsuario>(nuevo =>
                {
                    TextBox[] campos = Comun.todos(nuevo).OfType<TextBox>().ToArray();
                    campos[0].Text = "Pedro";
                    campos[1].Text = "Vidal";
                    Comun.pulsar(nuevo, Language.rm.GetString("Guardar"));
                });
                Comun.pulsar(dialogo, Language.rm.GetString("CrearNuevoUsuario"));
                elegido = Comun.todos(dialogo).OfType<TextBox>().Single(t => t.Enabled).Text;
                Comun.pulsar(dialogo, Language.rm.GetString("Guardar"));
            });
            // Any confirmation messages the change raises are accepted.
            Comun.responderDialogos(() => Comun.clic(modificar), Language.rm.GetString("Aceptar"));

            Assert.Equal("Pedro Vidal", elegido);
            ListView lista = Comun.todos(pantalla).OfType<ListView>().Single(l => l.Name == "listViewLlaves");
            // The key list's fourth column shows the owner, refreshed after the change.
            Assert.Equal("Pedro Vidal", lista.Items[0].SubItems[3].Text);
            pantalla.Close();
            Usuario usuario = SQLClass.getUsuarioLlave(llave.IdContenedor);
            Assert.Equal("Pedro", usuario.Nombre);
            // The new user now owns the key and is also linked to the installation. The key keeps
            // its name.
            Assert.Contains(SQLClass.getUsuariosInstalacion(instalacion), u => u.IdUsuarios == usuario.IdUsuarios);
            Assert.Equal("Tarjeta de Ana", SQLClass.getLlave(llave.IdContenedor).Nombre);
        }

        [Fact]
        public void UnAccesoSinPosicionesLibresNoSeAnadeALaTarjeta()
        {
            int instalacion, kard;
            Llave llave = llaveTarjetaProgramada("Sin posiciones", "Calle 12", out instalacion, out kard);
            // A second access, whose only position another key holds.
            int usuario = SQLClass.getUsuarioLlave(llave.IdContenedor).IdUsuarios;
            int lleno = SQLClass.insertarAcceso("Garaje", instalacion);
            int otroKard = SQLClass.insertarNorrivanKard("Kard", 0x457, 2, "21000101", lleno, 0x123456789ABD, 1, 0x0011223344556678);
            // The second access's only position is reserved for another key of the same user, so
            // this access has no free position.
            SQLClass.reservarPosicion(SQLClass.insertarPosicion(0x0000B1, otroKard), SQLClass.insertarLlave("Otra", TipoLlave.TARJETA, usuario));

            ModificarLlave dialogo = new ModificarLlave(SQLClass.getLlave(llave.IdContenedor), instalacion, usuario);
            dialogo.Show();
            // Every access box is ticked, the full access included.
            foreach (CheckBox acceso in Comun.todos(dialogo).OfType<CheckBox>())
                acceso.Checked = true;
            // Saving must raise exactly two messages. Afterwards only the first access stays on
            // the key.
            Assert.Equal(2, Comun.responderDialogos(() => Comun.pulsar(dialogo, Language.rm.GetString("Guardar")), Language.rm.GetString("Aceptar")));
            Assert.Equal(new[] { "Entrada" }, SQLClass.getAccesosLlaves(llave.IdContenedor).Select(a => a.Nombre));
            dialogo.Close();
        }

        [Fact]
        public void UnaEscrituraQueNoSeHaceNoSeDaPorBuena()
        {
            ponerTarjetaNueva();
            IntPtr handle;
            // Device 0 is opened directly through the HID interface; a return of 0 is what the
            // test accepts as a successful open.
            Assert.Equal(0, HIDdllinterface.HIDdll.API_USBOpenWithNum(out handle, 0, 64));
            byte[] claveEquivocada = { 1, 2, 3, 4, 5, 6 };
            // The writes use a six-byte key that was never set on the blank card, and each call
            // must return 1 rather than 0.
            Assert.Equal(1, MIFARE1K.Mifare1K.SetSerial(handle, "00A1B2C3", 0, claveEquivocada, 8));
            Assert.Equal(1, MIFARE1K.Mifare1K.SetSincronismo(handle, "00A1B2C3", "0011223344556677", 0, claveEquivocada, 9));
            HIDdllinterface.HIDdll.API_USBCloseComm(handle);
        }

        [Fact]
        public void SinTarjetaEnElEscritorNoSeProgramaNada()
        {
            int instalacion = SQLClass.insertarInstalacion("Sin tarjeta", "Calle 9", "");
            int kard;
            Llave llave = llaveTarjeta(instalacion, out kard);
            // No card file is written in this test's fresh directory, so the view ends with Abort
            // and the key keeps an empty identifier.
            Assert.Equal(DialogResult.Abort, programar(instalacion, llave));
            Assert.Equal("", SQLClass.getLlave(llave.IdContenedor).IdentificadorNorrivan);
        }
    }
}
