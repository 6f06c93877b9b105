/*
 * Runs the receiver functions over a serial port against a Python process that Sustituto starts
 * for the using block. The test reads the model, the serial number and the configuration, then
 * writes and reads back a user key, the configuration and a position. The order matters:
 * WriteConfig is refused until Autenticar succeeds with the stored key.
 */
using System.Collections.Generic;
using JaltaRia;
using Xunit;

namespace Tests
{
    public class ReceptorTests
    {
        [Fact]
        public void LoEscritoEnUnReceptorAutenticadoSeLeeDeNuevo()
        {
            // The serial number and user count passed here are the ones read back below. Disposing
            // ends the process.
            using (new Sustituto("kode", "--serie 00123456 --usuarios 30"))
            {
                System.IO.Ports.SerialPort puerto = SerialPort.serialPort;
                SerialPortComm.ConfigurePort(puerto, SerialPort.DetectarPortoReceptorNorrivan());
                Assert.Equal(new List<string> { "00", "21", "01", "01" }, ReceiverFunctions.ReadModel(puerto));
                Assert.Equal("00123456", ReceiverFunctions.ReadSerial(puerto));
                Assert.Equal("03", ReceiverFunctions.ReadConfiguration(puerto)[11]);

                string clave = "0123456789ABCDEF";
                Assert.Equal("00", ReceiverFunctions.WriteUserKey(clave, puerto));
                // A key that differs only in its last digit is refused with 09.
                Assert.Equal("09", ReceiverFunctions.Autenticar("0123456789ABCDEE", puerto));
                Assert.Equal("08", ReceiverFunctions.WriteConfig("09", "00", "01", "00", "02", "04", "06", "08", "1111", "00", puerto));
                Assert.Equal("00", ReceiverFunctions.Autenticar(clave, puerto));
                Assert.Equal("00", ReceiverFunctions.WriteConfig("09", "00", "01", "00", "02", "04", "06", "08", "1111", "00", puerto));
                Assert.NotEqual("00", ReceiverFunctions.ReadConfiguration(puerto)[2]);

                // These two calls are bracketed by an explicit open and close of the port.
                SerialPortComm.OpenSerialPort(puerto);
                Assert.Equal("00", ReceiverFunctions.WritePosition(7, "A1B2C3", 0, 0, "02", "00", "00", "00", puerto));
                List<string> posicion = ReceiverFunctions.ReadPosition(7, puerto);
                SerialPortComm.CloseSerialPort(puerto);
                // The stored value comes back in the form reordenarDato gives, not as written.
                Assert.Equal(ReceiverFunctions.reordenarDato("A1B2C3"), posicion[1]);
            }
        }
    }
}
