using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BaseDeDatos;
using BrileTro;
using BrileTro.FormAltaDispositivo;
using JaltaRia;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The device wizards, run through their forms and step classes against the stand-ins.
    /// </summary>
    public class AsistentesTests
    {
        public AsistentesTests() { Comun.BaseDeDatosAbierta(); }

        private static Form abrir(Form asistente)
        {
            asistente.Show();
            return asistente;
        }

        private static void configurarDetectado(Form asistente)
        {
            Comun.esperar(() => Comun.todos(asistente).Any(c => c.Text == Language.rm.GetString("ConfigurarDispositivo") && c.Visible));
            Comun.pulsar(asistente, Language.rm.GetString("ConfigurarDispositivo"));
        }

        [Fact]
        public void UnReceptorKodeSeAnadeConSusPosicionesEnElAcceso()
        {
            int acceso = SQLClass.insertarAcceso("Garaje", SQLClass.insertarInstalacion("Kode", "Calle 5", ""));
            using (new Sustituto("kode", "--serie 00ABCDEF --usuarios 20"))
            {
                Form asistente = abrir(new FormAltaDispositivo(acceso));
                Comun.clic(Comun.todos(asistente).OfType<ButtonTipoDispositivo>().First());
                configurarDetectado(asistente);
                Comun.esperar(() => SQLClass.getDispositvosAcceso(acceso).Count == 1);
                Dispositivo receptor = SQLClass.getDispositvosAcceso(acceso).Single();
                Assert.Equal(0xABCDEF, receptor.NumeroSerie);
                List<string> series = SQLClass.getNumerosSeriePosicion(receptor.IdDispositivo);
                Assert.Equal(20, series.Count);

                System.IO.Ports.SerialPort puerto = SerialPort.serialPort;
                SerialPortComm.OpenSerialPort(puerto);
                Assert.Equal(ReceiverFunctions.reordenarDato(series[19]), ReceiverFunctions.ReadPosition(19, puerto)[1]);
                SerialPortComm.CloseSerielPort(puerto);
                asistente.Close();
            }
        }

        [Fact]
        public void UnReceptorKardSeAnadeConSuLector()
        {
            int acceso = SQLClass.insertarAcceso("Portal", SQLClass.insertarInstalacion("Kard", "Calle 6", ""));
            using (new Sustituto("kard", "--serie 00000456 --usuarios 10 --lector"))
            {
                Form asistente = abrir(new FormAltaDispositivo(acceso));
                Comun.clic(Comun.todos(asistente).OfType<ButtonTipoDispositivo>().ElementAt(1));
                configurarDetectado(asistente);
                Comun.esperar(() => Comun.todos(asistente).Any(c => c.Text == Language.rm.GetString("LectorKard")));
                configurarDetectado(asistente);
                Comun.esperar(() => SQLClass.getDispositvosAcceso(acceso).Count == 1);
                Dispositivo receptor = SQLClass.getDispositvosAcceso(acceso).Single();
                Assert.Equal(0x456, receptor.NumeroSerie);
                Assert.Equal(10, SQLClass.getNumerosSeriePosicion(receptor.IdDispositivo).Count);
                asistente.Close();
            }
        }

        [Fact]
        public void UnMicroKardSeAnadeConSusPosiciones()
        {
            int acceso = SQLClass.insertarAcceso("Trastero", SQLClass.insertarInstalacion("MicroKard", "Calle 7", ""));
            using (new Sustituto("microkard", "--serie 00000789"))
            {
                Form asistente = abrir(new FormAltaDispositivo(acceso));
                Comun.clic(Comun.todos(asistente).OfType<ButtonTipoDispositivo>().ElementAt(2));
                configurarDetectado(asistente);
                Comun.esperar(() => SQLClass.getDispositvosAcceso(acceso).Count == 1);
                Dispositivo microKard = SQLClass.getDispositvosAcceso(acceso).Single();
                Assert.Equal(0x789, microKard.NumeroSerie);
                Assert.Equal(500, SQLClass.getNumerosSeriePosicion(microKard.IdDispositivo).Count);
                Assert.Equal("01", MicroKardFunctions.ReadConfiguration(0)[2]);
                asistente.Close();
            }
        }
    }
}
