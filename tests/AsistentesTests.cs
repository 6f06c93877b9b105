/*
 * These xUnit tests drive the device wizards through their real forms. Each test opens the
 * database through Comun, runs inside a using of Sustituto for a device kind and its options,
 * clicks buttons found by their localized text once they appear, and then checks the database and
 * what the device reports over the serial port. The helpers add a device through
 * FormAltaDispositivo or cancel a search without storing anything. Each test creates its own
 * installation with a distinct address, which lookups such as Single by Direccion rely on.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BaseDeDatos;
using BrileTro;
using BrileTro.FormAltaDispositivo;
using BrileTro.FormConfigurarDispositivo;
using BrileTro.FormDeleteDispositivo;
using JaltaRia;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The device wizards, run through their forms and step classes against the stand-ins.
    /// </summary>
    public class AsistentesTests
    {
        /// <summary>
        /// xUnit builds a new instance per test, so this runs before every test.
        /// </summary>
        public AsistentesTests() { Comun.BaseDeDatosAbierta(); }

        private static Form abrir(Form asistente)
        {
            // Show is used instead of ShowDialog so that the test thread keeps control and can
            // click while the wizard runs.
            asistente.Show();
            return asistente;
        }

        private static void pulsarCuandoSalga(Form asistente, string clave)
        {
            // A button, not the title, which can read the same.
            System.Func<ButtonRectangle> boton = () => Comun.todos(asistente).OfType<ButtonRectangle>().FirstOrDefault(c => c.Text == Language.rm.GetString(clave) && c.Visible && c.Enabled);
            // Waits because the step classes put their screens up after the form is shown. The
            // lookup is repeated so that the clicked button is the one visible and enabled at that
            // moment.
            Comun.esperar(() => boton() != null);
            Comun.clic(boton());
        }

        /// <summary>
        /// Cancels the search on screen and leaves the wizard, which stores no device.
        /// </summary>
        private static void cancelarSinGuardar(Form asistente, int acceso)
        {
            // Cancelar stops the search and Salir leaves the result screen. The wizard still ends
            // with OK although nothing was stored.
            pulsarCuandoSalga(asistente, "Cancelar");
            pulsarCuandoSalga(asistente, "Salir");
            Assert.Equal(DialogResult.OK, asistente.DialogResult);
            Assert.Empty(SQLClass.getDispositvosAcceso(acceso));
        }

        /// <summary>
        /// Adds the stand-in that is plugged in through FormAltaDispositivo's kind button boton
        /// (0 Kode, 1 Kard, 2 MicroKard), as a user does, and returns the stored device.
        /// </summary>
        private static Dispositivo anadir(int boton, string calle)
        {
            // Each call makes a new installation and access, so the access starts empty and a
            // Count of 1 means this wizard stored its device.
            int acceso = SQLClass.insertarAcceso("Acceso", SQLClass.insertarInstalacion("Instalación", calle, ""));
            Form asistente = abrir(new FormAltaDispositivo(acceso));
            // ElementAt relies on the kind buttons being found in the order Kode, Kard, MicroKard.
            Comun.clic(Comun.todos(asistente).OfType<ButtonTipoDispositivo>().ElementAt(boton));
            pulsarCuandoSalga(asistente, "ConfigurarDispositivo");
            // A Kard receiver needs its reader as a second step, so the test waits for the
            // LectorKard screen and confirms a second time.
            if (boton == 1)
            {
                Comun.esperar(() => Comun.todos(asistente).Any(c => c.Text == Language.rm.GetString("LectorKard")));
                pulsarCuandoSalga(asistente, "ConfigurarDispositivo");
            }
            // Polls the database until the device row appears, and only then closes the wizard.
            Comun.esperar(() => SQLClass.getDispositvosAcceso(acceso).Count == 1);
            asistente.Close();
            return SQLClass.getDispositvosAcceso(acceso).Single();
        }

        [Fact]
        public void UnReceptorKodeSeAnadeConSusPosicionesYSeConfigura()
        {
            using (new Sustituto("kode", "--serie 00ABCDEF --usuarios 20"))
            {
                Dispositivo receptor = anadir(0, "Calle 5");
                // The --serie value "00ABCDEF" is stored as the number 0xABCDEF.
                Assert.Equal(0xABCDEF, receptor.NumeroSerie);
                List<string> series = SQLClass.getNumerosSeriePosicion(receptor.IdDispositivo);
                // With --usuarios 20, the receiver gets 20 positions, each with its stored serial.
                Assert.Equal(20, series.Count);
                System.IO.Ports.SerialPort puerto = SerialPort.serialPort;
                SerialPortComm.OpenSerialPort(puerto);
                // Index 19 is the last of the 20 positions (0 to 19). The value the receiver
                // reports must equal the stored serial after reordenarDato.
                Assert.Equal(ReceiverFunctions.reordenarDato(series[19]), ReceiverFunctions.ReadPosition(19, puerto)[1]);
                SerialPortComm.CloseSerialPort(puerto);

                Form asistente = abrir(new FormConfigurarDispositivo(receptor.IdDispositivo));
                Comun.esperar(() => Comun.todos(asistente).OfType<UserControlConfiguration>().Any());
                // Sets the editor as a user would, to Biestable, 7 and minutes, before confirming.
                Comun.todos(asistente).OfType<UserControlConfiguration>().Single().setConfiguration(new UserControlConfiguration.ConfiguracionElegida { Modo = 1, Tiempo = 7, Temporizacion = 1 });
                pulsarCuandoSalga(asistente, "ConfigurarDispositivo");
                List<string> config = ReceiverFunctions.ReadConfiguration(puerto);
                // The configuration read back holds the mode at index 4, the time at 5 and the
                // unit at 13, each as a two-digit string, so 1, 7 and 1 read as "01", "07" and
                // "01".
                Assert.Equal(new[] { "01", "07", "01" }, new[] { config[4], config[5], config[13] });
                asistente.Close();
            }
        }

        [Fact]
        public void UnReceptorKardConSuLectorSeAnadeYSeElimina()
        {
            using (new Sustituto("kard", "--serie 00000456 --usuarios 10 --lector"))
            {
                Dispositivo receptor = anadir(1, "Calle 6");
                Assert.Equal(0x456, receptor.NumeroSerie);
                // With --usuarios 10, the receiver gets 10 positions.
                Assert.Equal(10, SQLClass.getNumerosSeriePosicion(receptor.IdDispositivo).Count);

                // Deleted from the installation's Equipos tab, whose tile goes with it.
                PantallaInstalacion pantalla = new PantallaInstalacion(SQLClass.getInstalaciones().Single(i => i.Direccion == "Calle 6"), false);
                pantalla.Show();
                Comun.pulsar(pantalla, Language.rm.GetString("Equipos"));
                CuadroDispositivo cuadro = Comun.todos(pantalla).OfType<CuadroDispositivo>().Single(c => c.Visible);
                DialogResult borrado = DialogResult.None;
                // Registered before the click so that the handler is ready when the delete wizard
                // opens.
                Comun.cuandoSeAbra<FormDeleteDispositivo>(asistente =>
                {
                    pulsarCuandoSalga(asistente, "EliminarDispositivo");
                    pulsarCuandoSalga(asistente, "Salir");
                    borrado = asistente.DialogResult;
                });
                Comun.clic(cuadro.BotonEliminar);
                // FormDeleteDispositivo gives OK only when the device row is gone.
                Assert.Equal(DialogResult.OK, borrado);
                // The screen must also drop the device's tile, not just the database row.
                Assert.DoesNotContain(Comun.todos(pantalla).OfType<CuadroDispositivo>(), c => c.Visible);
                pantalla.Close();
                Assert.Null(SQLClass.getDispositivoId(receptor.IdDispositivo));
                Assert.Equal("00", ReceiverFunctions.ReadConfiguration(SerialPort.serialPortRFID)[2]);
            }
        }

        [Fact]
        public void UnMicroKardSeAnadeYOtroLoReemplaza()
        {
            Dispositivo microKard;
            using (new Sustituto("microkard", "--serie 00000789"))
            {
                microKard = anadir(2, "Calle 7");
                Assert.Equal(0x789, microKard.NumeroSerie);
                // A MicroKard gets 500 positions even though no --usuarios option is given.
                Assert.Equal(500, SQLClass.getNumerosSeriePosicion(microKard.IdDispositivo).Count);
                Assert.Equal("01", MicroKardFunctions.ReadConfiguration(0)[2]);
            }
            using (new Sustituto("microkard", "--serie 00000790"))
            {
                // The second using starts a device with another serial. The replacement keeps the
                // device id and rewrites its stored serial to 0x790.
                Form asistente = abrir(new FormReemplazarDispositivo(microKard.IdDispositivo));
                pulsarCuandoSalga(asistente, "ConfigurarDispositivo");
                Comun.esperar(() => SQLClass.getDispositivoId(microKard.IdDispositivo).NumeroSerie == 0x790);
                // The new unit must end up with the same value at index 2 as the first one did.
                Assert.Equal("01", MicroKardFunctions.ReadConfiguration(0)[2]);
                asistente.Close();
            }
        }

        [Fact]
        public void UnReceptorKardSinLectorSeCancelaEnLaBusquedaDelLector()
        {
            using (new Sustituto("kard", "--serie 00000458 --usuarios 10"))
            {
                int acceso = SQLClass.insertarAcceso("Acceso", SQLClass.insertarInstalacion("Sin lector", "Calle 13", ""));
                Form asistente = abrir(new FormAltaDispositivo(acceso));
                Comun.clic(Comun.todos(asistente).OfType<ButtonTipoDispositivo>().ElementAt(1));
                pulsarCuandoSalga(asistente, "ConfigurarDispositivo");
                // Without --lector, the wizard stops on the screen asking for the reader, and the
                // test cancels there.
                Comun.esperar(() => Comun.todos(asistente).Any(c => c.Visible && c.Text == Language.rm.GetString("DescripcionConectarLector")));
                cancelarSinGuardar(asistente, acceso);
            }
        }

        [Fact]
        public void UnMicroKardDeOtraInstalacionSePuedeReintentarAntesDeCancelar()
        {
            using (new Sustituto("microkard", "--serie 00000791"))
            {
                // Adding and then deleting the row leaves the unit set up from Calle 14 while the
                // database no longer has it.
                SQLClass.eliminarDispositivo(anadir(2, "Calle 14").IdDispositivo);
                int acceso = SQLClass.insertarAcceso("Acceso", SQLClass.insertarInstalacion("Otra", "Calle 15", ""));
                Form asistente = abrir(new FormAltaDispositivo(acceso));
                Comun.clic(Comun.todos(asistente).OfType<ButtonTipoDispositivo>().ElementAt(2));
                // The reader is configured and no stored device has it: Reintentar searches
                // again and asks again; Cancelar ends the wizard.
                var preguntas = new List<Form>();
                // Dialogs are answered while waiting for Salir. The first form seen gets
                // Reintentar and any other form gets Cancelar, so a count of 2 means the retry led
                // to exactly one more question.
                Assert.Equal(2, Comun.responderDialogos(() => pulsarCuandoSalga(asistente, "Salir"), f =>
                {
                    if (preguntas.Count == 0)
                        preguntas.Add(f);
                    return Language.rm.GetString(preguntas[0] == f ? "Reintentar" : "Cancelar");
                }));
                // Neither the retry nor the cancel may store a device for the new access.
                Assert.Empty(SQLClass.getDispositvosAcceso(acceso));
                asistente.Close();
            }
        }

        [Fact]
        public void SinReceptorLaBusquedaSeCancelaSinGuardarNada()
        {
            // There is no Sustituto here, so no receiver answers and the Kode search can only be
            // cancelled.
            int acceso = SQLClass.insertarAcceso("Acceso", SQLClass.insertarInstalacion("Sin receptor", "Calle 11", ""));
            Form asistente = abrir(new FormAltaDispositivo(acceso));
            Comun.clic(Comun.todos(asistente).OfType<ButtonTipoDispositivo>().First());
            cancelarSinGuardar(asistente, acceso);
        }

        [Fact]
        public void UnDispositivoConLlavesNoSeDejaEliminar()
        {
            int instalacion = SQLClass.insertarInstalacion("Ocupado", "Calle 12", "");
            int acceso = SQLClass.insertarAcceso("Puerta", instalacion);
            // The Kard is inserted directly, bypassing the wizard, and one of its positions is
            // reserved for a key below.
            int kard = SQLClass.insertarNorrivanKard("Kard", 0x457, 2, "21000101", acceso, 0x123456789ABC, 1, 0x0011223344556677);
            int llave = SQLClass.insertarLlave("Tarjeta", TipoLlave.TARJETA, SQLClass.insertarUsuario("Rosa", "Gil", "", "", "", ""));
            SQLClass.reservarPosicion(SQLClass.insertarPosicion(0x0000A1, kard), llave);
            PantallaInstalacion pantalla = new PantallaInstalacion(SQLClass.getInstalacion(instalacion), false);
            pantalla.Show();
            Comun.pulsar(pantalla, Language.rm.GetString("Accesos"));
            CuadroDispositivo cuadro = Comun.todos(pantalla).OfType<CuadroDispositivo>().Single();
            // Exactly one dialog appears and is answered with Aceptar, and the device row must
            // still exist afterwards.
            Assert.Equal(1, Comun.responderDialogos(() => Comun.clic(cuadro.BotonEliminar), Language.rm.GetString("Aceptar")));
            Assert.NotNull(SQLClass.getDispositivoId(kard));
            pantalla.Close();
        }
    }
}
