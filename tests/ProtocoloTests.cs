/*
 * Checks the frames built for receiver commands and the validation of the receivers' replies,
 * using fixed hex strings.
 */
using System;
using JaltaRia;
using Xunit;

namespace Tests
{
    public class ProtocoloTests
    {
        [Fact]
        public void LaTramaLlevaLongitudYSumaDeControl()
        {
            // The length goes low byte first and counts the command, the data and the checksum.
            // For example, 04 00 covers 0E, AA, BB and the checksum, and 04^00^0E^AA^BB gives 1B.
            Assert.Equal("(M04000EAABB1B)", ReceiverFunctions.xerarComando('M', "0E", "AABB"));
            Assert.Equal("(R02003133)", ReceiverFunctions.xerarComando('R', "31", ""));
        }

        /// <summary>
        /// A receiver's reply: "[", a letter, the length low byte first, command, status, data,
        /// the XOR of the bytes after the letter and "]".
        /// </summary>
        private static string respuesta(string longitud, string cuerpo)
        {
            string trama = "[A" + longitud + cuerpo;
            int crc = 0;
            // The loop starts at 2 to skip the bracket and the letter, then XORs each two-digit
            // hex byte.
            for (int i = 2; i < trama.Length; i += 2)
                crc ^= Convert.ToInt32(trama.Substring(i, 2), 16);
            return trama + crc.ToString("X2") + "]";
        }

        [Fact]
        public void UnaRespuestaBienFormadaSeAcepta()
        {
            // Length 09 00 counts the command, the status, six data bytes and the checksum.
            string modelo = respuesta("0900", "31" + "00" + "210001020000");
            Assert.True(ReceiverFunctions.comprobarExcepciones(modelo, "31"));
            // obtenerRespuesta returns the status byte that follows the command.
            Assert.Equal("00", ReceiverFunctions.obtenerRespuesta(modelo));
        }

        [Fact]
        public void UnaRespuestaErroneaSeRechaza()
        {
            string buena = respuesta("0900", "31" + "00" + "210001020000");
            // The two checksum digits become 00, or 01 when they already were 00, so the checksum
            // always differs from the correct one.
            string sumaMal = buena.Substring(0, buena.Length - 3) + (buena.Substring(buena.Length - 3, 2) == "00" ? "01" : "00") + "]";
            Assert.Throws<Exception>(() => ReceiverFunctions.comprobarExcepciones(sumaMal, "31"));
            Assert.Throws<Exception>(() => ReceiverFunctions.comprobarExcepciones(buena, "32"));
            // The length and checksum here are consistent, so only the four-byte data sets this
            // reply apart from the accepted one.
            Assert.Throws<Exception>(() => ReceiverFunctions.comprobarExcepciones(respuesta("0700", "31" + "00" + "21000102"), "31"));
        }
    }
}
