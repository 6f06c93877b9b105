/*
 * Checks the shared database in two ways. On disk it must not begin with the plain SQLite header,
 * yet the open connection must still list its tables. Rows written through SQLClass's insert calls
 * must also come back through its getters. Each test first touches Comun, whose static constructor
 * opens the one database for the whole run. Rows from other tests stay in it, so every lookup goes
 * by the ids the inserts return.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using BaseDeDatos;
using BrileTro;
using Xunit;

namespace Tests
{
    public class BaseDeDatosTests
    {
        public BaseDeDatosTests()
        {
            // The call does nothing itself, but the first call runs Comun's static constructor,
            // which opens the database before any test reads SQLClass.m_dbConnection.
            Comun.BaseDeDatosAbierta();
        }

        [Fact]
        public void LaBaseDeDatosQuedaCifrada()
        {
            string archivo = SQLClass.m_dbConnection.FileName;
            byte[] cabecera = new byte[16];
            // FileShare.ReadWrite lets this read open the file while the run's own connection
            // still holds it open.
            using (FileStream f = new FileStream(archivo, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                f.Read(cabecera, 0, 16);
            // A plain SQLite file starts with exactly these 16 ASCII bytes, the NUL included; any
            // other start shows the stored bytes are not plain.
            Assert.NotEqual("SQLite format 3\0", Encoding.ASCII.GetString(cabecera));
            Assert.NotEmpty(SQLClass.m_dbConnection.GetSchema("Tables").Rows);
        }

        [Fact]
        public void LoEscritoSeLeeDeNuevo()
        {
            // Each insert returns the new row's id, and the next call links to it, so the order
            // installation, access, user, device, positions, key cannot change.
            int instalacion = SQLClass.insertarInstalacion("Edificio Sol", "Calle Mayor 1", "Portal");
            int acceso = SQLClass.insertarAcceso("Garaje", instalacion);
            int usuario = SQLClass.insertarUsuario("Ana", "Pérez", "12345678Z", "Calle Luna", "600000000", "ana@example.org");
            SQLClass.asignarUsuarioInstalacion(usuario, instalacion);
            int dispositivo = SQLClass.insertarNorrivanKard("Kard", 0x1234, 2, "21000101", acceso, 0x0A0B0C0D0E0F, 1, 0x1122334455667788);
            int posicion = SQLClass.insertarPosicion(0xABCDEF, dispositivo);
            SQLClass.insertarPosicion(0x123456, dispositivo);
            int llave = SQLClass.insertarLlave("Tarjeta de Ana", TipoLlave.TARJETA, usuario);
            // Only one of the device's two positions goes to the key, so the occupied count
            // checked below is 1. The position check accepts either serial because which one was
            // free is not fixed here.
            SQLClass.reservarPosicion(SQLClass.getPosicionVaciaAcceso(acceso, 0), llave);

            Assert.Equal("Calle Mayor 1", SQLClass.getInstalacion(instalacion).Direccion);
            Assert.Equal("Garaje", SQLClass.getAccesos(instalacion).Single().Nombre);
            Assert.Equal("12345678Z", SQLClass.getUsuariosInstalacion(instalacion).Single().Dni);
            NorrivanKard kard = SQLClass.getDispositivoKard(dispositivo);
            Assert.Equal("Garaje", kard.InstaladoEn);
            Assert.Equal("Garaje", SQLClass.getDispositivoManager(SQLClass.insertarJaltaRia("Kode", 0x99, 2, "00210101", acceso, 9, 2, 4, 8, 1, 1, 0x12)).InstaladoEn);
            Assert.Equal(0x1122334455667788, kard.ClaveUsuario);
            Assert.Equal("21000101", kard.Modelo);
            Assert.Equal(1, SQLClass.getPosicionesOcupadasDispositivo(dispositivo));
            Assert.Equal("Tarjeta de Ana", SQLClass.getLlavesUsuario(usuario, instalacion).Single().Nombre);
            Assert.Contains(SQLClass.getPosicionesLlave(llave), p => p.NumeroSerie == 0xABCDEF || p.NumeroSerie == 0x123456);
            Assert.Equal("Garaje", SQLClass.getAccesosLlaves(llave).Single().Nombre);
        }
    }
}
