/*
 * Drives remote keys through the programming, identify, delete and update forms. Each device step
 * runs inside a using block with a Sustituto built from an option string giving the remote's type
 * and, where needed, its serial and firmware. llaveMando builds an installation with Kode
 * receivers and a remote key. programar and hastaQueTermine run VistaProgramacionMando, with
 * timers that choose a button and answer messages. Results are checked in the database and through
 * ManagerFunctions on SerialPort.serialPortManager.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BaseDeDatos;
using BrileTro;
using JaltaRia;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Remotes through the Manager stand-in: programmed from the keys tab, identified, and their
    /// firmware updated with the file shipped under FIRMWARES.
    /// </summary>
    public class MandosTests
    {
        public MandosTests() { Comun.BaseDeDatosAbierta(); }

        /// <summary>
        /// An installation with a Kode receiver on one access and a remote key of tipo there, and
        /// on as many more accesses, each with its own Kode, as accesos asks.
        /// </summary>
        private static Llave llaveMando(string nombre, int tipo, out int manager, int accesos = 1)
        {
            int instalacion = SQLClass.insertarInstalacion(nombre, "Calle 10", "");
            int acceso = SQLClass.insertarAcceso("Garaje", instalacion);
            int usuario = SQLClass.insertarUsuario("Juan", "Sol", "", "", "", "");
            SQLClass.asignarUsuarioInstalacion(usuario, instalacion);
            // One Kode with two positions on the first access, which the key dialog then ticks for
            // the key.
            manager = SQLClass.insertarJaltaRia("Kode", 0xABCDEF, 2, "00210101", acceso, 9, 2, 4, 8, 1, 1, 0x0123456789ABCDEF);
            SQLClass.insertarPosicion(0x111111, manager);
            SQLClass.insertarPosicion(0x222222, manager);
            Llave llave = Comun.crearLlave(instalacion, tipo, "Mando de Juan");
            // Each extra access i gets its own Kode with a single position, serial 0x333330 + i,
            // which is reserved for the key right away. For example, accesos = 4 adds Puerta 1 to
            // Puerta 3 with serials 0x333331 to 0x333333.
            for (int i = 1; i < accesos; i++)
            {
                int otro = SQLClass.insertarAcceso("Puerta " + i, instalacion);
                SQLClass.insertarPosicion(0x333330 + i, SQLClass.insertarJaltaRia("Kode", 0xABCDE0 + i, 1, "00210101", otro, 9, 2, 4, 8, 1, 1, 0x0123456789ABCDEF));
                SQLClass.reservarPosicion(SQLClass.getPosicionVaciaAcceso(otro, 1), llave.IdContenedor);
            }
            return llave;
        }

        /// <summary>
        /// Shows vista as a window and lets it run until it ends itself, answering its messages
        /// with Aceptar; returns how many it showed.
        /// </summary>
        private static int hastaQueTermine(VistaProgramacionMando vista)
        {
            return Comun.responderDialogos(() =>
            {
                // Show rather than ShowDialog: the view is left to close itself, and esperar pumps
                // messages for up to 30 seconds until it is disposed.
                vista.Show();
                Comun.esperar(() => vista.IsDisposed, 30);
            }, Language.rm.GetString("Aceptar"));
        }

        /// <summary>
        /// Runs the programming view as the keys tab opens it: the access goes on the first free
        /// button of the panel shown, then Programar, and every message is accepted.
        /// </summary>
        private static DialogResult programar(Llave llave)
        {
            VistaProgramacionMando vista = new VistaProgramacionMando(SQLClass.getInstalacionLlave(llave.IdContenedor).IdInstalacion, llave);
            // The timer must start before ShowDialog, which blocks. Every 100 ms it looks for a
            // visible, enabled combo on a visible panel with nothing selected, which marks a free
            // button slot. It puts the first item there, clicks the first visible ButtonRectangle,
            // and stops, so it acts only once.
            Timer eleccion = new Timer { Interval = 100 };
            eleccion.Tick += (s, e) =>
            {
                ComboBox boton = Comun.todos(vista).OfType<ComboBox>().FirstOrDefault(c => c.Visible && c.Parent.Visible && c.Enabled && c.SelectedIndex == -1);
                if (boton == null)
                    return;
                eleccion.Stop();
                boton.SelectedIndex = 0;
                Comun.clic(Comun.todos(vista).OfType<ButtonRectangle>().First(b => b.Visible && b.Parent.Visible));
            };
            eleccion.Start();
            DialogResult resultado = DialogResult.None;
            Comun.responderDialogos(() => resultado = vista.ShowDialog(), Language.rm.GetString("Aceptar"));
            // Stopped again in case the view closed before the timer found a slot.
            eleccion.Stop();
            return resultado;
        }

        [Fact]
        public void UnMandoMultiSeProgramaSeIdentificaYSeBorra()
        {
            int manager;
            Llave llave = llaveMando("Mandos", TipoLlave.MULTI, out manager);
            // The identifier is stored as the decimal text of the hexadecimal serial given to the
            // Sustituto, which is why the expected value is 0xABC123.ToString().
            using (new Sustituto("manager", "--mando multi --serie 00ABC123"))
            {
                Assert.Equal(DialogResult.OK, programar(llave));
                Assert.Equal(0xABC123.ToString(), SQLClass.getLlave(llave.IdContenedor).IdentificadorNorrivan);
                Assert.Equal(1, SQLClass.getPosicionesOcupadasDispositivo(manager));
                int boton = SQLClass.getPosicionesLlave(llave.IdContenedor).Single().EspacioOcupado;
                // Among the first four flags of GetEstadoMulti, only the button recorded in the
                // position's EspacioOcupado may be set, so the Manager and the database agree.
                Assert.Equal(new[] { boton }, Enumerable.Range(0, 4).Where(i => ManagerFunctions.GetEstadoMulti(SerialPort.serialPortManager)[i]));

                Assert.Equal(new[] { "Mando de Juan" }, Comun.identificar("LeerMando"));

                Assert.Equal(DialogResult.OK, Comun.eliminarLlave(llave.IdContenedor));
                Assert.Null(SQLClass.getLlave(llave.IdContenedor));
                Assert.Equal(0, SQLClass.getPosicionesOcupadasDispositivo(manager));
                // After deletion none of the four button flags is set.
                Assert.DoesNotContain(true, ManagerFunctions.GetEstadoMulti(SerialPort.serialPortManager).Take(4));
            }
        }

        [Fact]
        public void UnMandoConMenosBotonesQueAccesosSeRechaza()
        {
            int manager;
            Llave llave = llaveMando("Capacidad", TipoLlave.MULTI, out manager, 4);
            using (new Sustituto("manager", "--mando multi2018 --serie 00ABC126"))
                Assert.Equal(1, hastaQueTermine(new VistaProgramacionMando(SQLClass.getInstalacionLlave(llave.IdContenedor).IdInstalacion, llave)));
            Assert.Equal("", SQLClass.getLlave(llave.IdContenedor).IdentificadorNorrivan);
        }

        [Fact]
        public void UnMandoRepuestoSubeUnaVezSuReposicionYSinConfirmarLaUltimaNoSeReprograma()
        {
            int manager;
            Llave llave = llaveMando("Reposición", TipoLlave.MULTI, out manager, 2);
            int instalacion = SQLClass.getInstalacionLlave(llave.IdContenedor).IdInstalacion;
            // As programmed before on buttons 0 and 1 of this remote.
            SQLClass.actualizarLlavesProgramada(0xABC125, llave.IdContenedor, "MULTI");
            var posiciones = SQLClass.getPosicionesLlave(llave.IdContenedor);
            for (int i = 0; i < posiciones.Count; i++)
                SQLClass.updatePosicionEspacioOcupado(posiciones[i].IdPosicion, i);
            string aceptar = Language.rm.GetString("Aceptar");
            using (new Sustituto("manager", "--mando multi --serie 00ABC125"))
            {
                DialogResult resultado = DialogResult.None;
                // The third argument runs the view in reposición mode. It must raise two messages
                // and end with OK.
                Assert.Equal(2, Comun.responderDialogos(() => resultado = new VistaProgramacionMando(instalacion, SQLClass.getLlave(llave.IdContenedor), true).ShowDialog(), aceptar));
                Assert.Equal(DialogResult.OK, resultado);
                Assert.All(SQLClass.getPosicionesLlave(llave.IdContenedor), p => Assert.Equal(1, p.Reposicion));
                // Buttons 0 and 1 are set again; button 2 is untouched.
                Assert.Equal(new[] { true, true, false }, ManagerFunctions.GetEstadoMulti(SerialPort.serialPortManager).Take(3));

                // The last reposición, refused: the remote is not programmed again.
                foreach (Posicion posicion in posiciones)
                    SQLClass.updateRepoPosicion(posicion.IdPosicion, 14);
                string bloqueo = Language.rm.GetString("UltimaReposicionBloqueo");
                // Answers Cancelar only on the message that shows the UltimaReposicionBloqueo text
                // and Aceptar on all others. The view must then end with Cancel.
                Comun.responderDialogos(() => resultado = new VistaProgramacionMando(instalacion, SQLClass.getLlave(llave.IdContenedor), true).ShowDialog(),
                    f => Comun.todos(f).Any(c => c.Text == bloqueo) ? Language.rm.GetString("Cancelar") : aceptar);
                Assert.Equal(DialogResult.Cancel, resultado);
            }
        }

        [Fact]
        public void UnSimplyAlQueSoloSeLeQuitanAccesosSeBorraYLaVistaTermina()
        {
            int manager;
            Llave llave = llaveMando("Quitar", TipoLlave.SIMPLY, out manager);
            using (new Sustituto("manager", "--mando simply --serie 00DEF457 --firmware 5505"))
            {
                Assert.Equal(DialogResult.OK, programar(llave));
                int instalacion = SQLClass.getInstalacionLlave(llave.IdContenedor).IdInstalacion;
                // An empty list of accesses to add, with the key's current accesses to remove. The
                // view runs on its own, shows one message, and frees the position. All Simply
                // button flags end up cleared.
                Assert.Equal(1, hastaQueTermine(new VistaProgramacionMando(instalacion, SQLClass.getLlave(llave.IdContenedor), new System.Collections.Generic.List<Acceso>(), SQLClass.getAccesosLlaves(llave.IdContenedor))));
                Assert.Equal(0, SQLClass.getPosicionesOcupadasDispositivo(manager));
                Assert.DoesNotContain(true, ManagerFunctions.GetEstadoSimply(SerialPort.serialPortManager));
            }
        }

        [Fact]
        public void UnMandoDeOtraLlaveSeRechazaYLaPantallaDeDetrasSigueActiva()
        {
            int manager;
            Llave llave = llaveMando("Repetido", TipoLlave.MULTI, out manager);
            int instalacion = SQLClass.getInstalacionLlave(llave.IdContenedor).IdInstalacion;
            // The first key already holds this serial, so programming a second key with a remote
            // that reports the same serial ends in Cancel. That key stays unprogrammed.
            SQLClass.actualizarLlavesProgramada(0xABC124, llave.IdContenedor, "MULTI");
            Llave otra = Comun.crearLlave(instalacion, TipoLlave.MULTI, "Mando repetido");
            PantallaPrincipal pantalla = new PantallaPrincipal();
            pantalla.Show();
            using (new Sustituto("manager", "--mando multi --serie 00ABC124"))
                Assert.Equal(DialogResult.Cancel, programar(otra));
            Assert.Equal("", SQLClass.getLlave(otra.IdContenedor).IdentificadorNorrivan);
            // The main window shown behind the view must be enabled again once the view closes.
            Assert.True(pantalla.Enabled);
            pantalla.Close();
        }

        /// <summary>
        /// Shows ActualizarMandos as the remote view does and, once it has read the remote, runs
        /// antes and presses Actualizar, accepting its one message; returns how the update ended.
        /// </summary>
        private static DialogResult actualizar(Action antes)
        {
            ActualizarMandos actualizar = new ActualizarMandos();
            actualizar.Show();
            Control boton = Comun.todos(actualizar).First(c => c.Text == Language.rm.GetString("Actualizar"));
            // The Actualizar button only becomes visible after the window has read the remote.
            // antes runs after that point and before the click.
            Comun.esperar(() => boton.Visible);
            antes();
            // Exactly one message, answered with the literal text OK, not a localized string. The
            // update may take up to 120 seconds to set DialogResult.
            Assert.Equal(1, Comun.responderDialogos(() =>
            {
                Comun.clic(boton);
                Comun.esperar(() => actualizar.DialogResult != DialogResult.None, 120);
            }, "OK"));
            DialogResult resultado = actualizar.DialogResult;
            actualizar.Close();
            return resultado;
        }

        [Fact]
        public void UnMulti4BSeActualizaYSinElManagerLaActualizacionNoTerminaConOK()
        {
            // Kept in a variable so the second update can dispose it from inside antes.
            using (Sustituto manager = new Sustituto("manager", "--mando multi --serie 00ABC127 --firmware 0003"))
            {
                Assert.Equal(DialogResult.OK, actualizar(() => { }));
                // Checks the MULTI firmware version the update leaves behind.
                Assert.Equal(0x1B, ManagerFunctions.getVersionFirmwareMULTI(SerialPort.serialPortManager));
                // The Manager unplugged before Actualizar: an error, and the remote view is not
                // told OK.
                Assert.NotEqual(DialogResult.OK, actualizar(manager.Dispose));
            }
        }

        [Fact]
        public void UnFicheroConUnSaltoDeDireccionDaUnaTramaPorCada64Bytes()
        {
            // 16 bytes at 0000, 16 at 0100: 272 bytes padded to five frames, and the closing one.
            string fichero = Path.GetTempFileName();
            // Intel HEX records: 16 bytes at 0x0000, 16 bytes at 0x0100, then the end-of-file
            // record. Each checksum brings its record's bytes to zero modulo 256, for example 0x10
            // + 0xF0. The 240 unwritten bytes between the two records count toward the 272.
            File.WriteAllLines(fichero, new[] { ":10000000" + new string('0', 32) + "F0", ":10010000" + new string('1', 32) + "DF", ":00000001FF" });
            Assert.Equal(6, MULTI_UPDATE.MULTI2018.getFirmwareCommandsFromFile(fichero, 1).Count);
            // The SIMPLY parser must split the same file into the same six frames as MULTI2018.
            Assert.Equal(6, MULTI_UPDATE.SIMPLY.getFirmwareCommandsFromFile(fichero, 1).Count);
        }

        [Fact]
        public void UnMultiEnSuArranqueDaSuTipoYDejaElPuertoCerrado()
        {
            using (new Sustituto("manager", "--mando multi2018"))
            {
                System.IO.Ports.SerialPort puerto = SerialPort.serialPortManager;
                // The port is configured on whatever port DetectarPortoManagerNorrivan reports. No
                // serial is given for this remote.
                SerialPortComm.ConfigurePort(puerto, SerialPort.DetectarPortoManagerNorrivan());
                Assert.Equal("00", ManagerFunctions.MULTImodoBootloader(puerto));
                Assert.Equal(3, ManagerFunctions.GetTipoMULTI(puerto));
                // Neither the bootloader call nor the type query may leave the port open.
                Assert.False(puerto.IsOpen);
            }
        }

        [Fact]
        public void UnSimplyConFirmwareAntiguoSeActualizaConElFicheroYLuegoSePrograma()
        {
            int manager;
            Llave llave = llaveMando("Simply", TipoLlave.SIMPLY, out manager);
            using (new Sustituto("manager", "--mando simply --serie 00DEF456 --firmware 5504"))
            {
                System.IO.Ports.SerialPort puerto = SerialPort.serialPortManager;
                SerialPortComm.ConfigurePort(puerto, SerialPort.DetectarPortoManagerNorrivan());
                // With firmware 5504 given to the Sustituto, field 4 of the Simply configuration
                // starts at 04.
                Assert.Equal("04", ManagerFunctions.getConfiguracionSimply(puerto)[4]);

                // Assumes the test binaries sit four directories below the folder that holds src.
                // Exactly one .hex file may be under FIRMWARES/SIMPLY.
                string raiz = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));
                string fichero = Directory.GetFiles(Path.Combine(raiz, "src/FIRMWARES/SIMPLY"), "*.hex").Single();
                var comandos = MULTI_UPDATE.SIMPLY.getFirmwareCommandsFromFile(fichero, 1);
                Assert.Equal("00", ManagerFunctions.SIMPLYmodoBootloader(puerto));
                // The port is opened once for the whole batch, and every command must return 0.
                // After the port closes, fields 3 and 4 must read 55 and 05.
                SerialPortComm.OpenSerialPort(puerto);
                Assert.All(comandos, c => Assert.Equal(0, ManagerFunctions.EnviarComandoActualizacion2018(puerto, c)));
                SerialPortComm.CloseSerialPort(puerto);
                string[] configuracion = ManagerFunctions.getConfiguracionSimply(puerto);
                Assert.Equal(new[] { "55", "05" }, new[] { configuracion[3], configuracion[4] });

                // Once the firmware is updated, normal programming succeeds and stores the decimal
                // form of the serial.
                Assert.Equal(DialogResult.OK, programar(llave));
                Assert.Equal(0xDEF456.ToString(), SQLClass.getLlave(llave.IdContenedor).IdentificadorNorrivan);
            }
        }
    }
}
