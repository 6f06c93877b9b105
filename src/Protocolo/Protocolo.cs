/*
 * Builds the bracketed, checksummed command strings sent over the serial links, and reverses the
 * byte order of hex strings.
 */
using System;

namespace Protocolo
{
    internal class Protocolo
    {
        //Return command to send by serial port
        public static string xerarComando(char letra, string comandoexec, string datos)
        {
            string comando = "";
            char[] aux = new char[2];
            int suma = 0;
            int j;
            string str = "";
            try
            {
                comando = "(" + letra.ToString();
                //calculo do lonxitude dos datos
                int longitude = datos.Length / 2 + 2;
                // Length is the data bytes plus 2, as four hex digits sent low byte first: 40 hex
                // characters of data give 22, "0016", sent as "1600".
                string longituden = longitude.ToString("X4");
                //reordeno da lonxitude
                string lonxitudeS = longituden[2].ToString() + longituden[3].ToString();
                string lonxitudeG = longituden[0].ToString() + longituden[1].ToString();

                comando = comando + lonxitudeS + lonxitudeG + comandoexec + datos;

                // XOR of every byte after "(" and the letter: letter M, command 0E and data AB
                // give "(M03000EAB", checksum 03^00^0E^AB = A6, result "(M03000EABA6)".
                for (int i = 2; i < comando.Length; i = i + 2)
                {
                    aux[0] = comando[i];
                    aux[1] = comando[i + 1];
                    j = Convert.ToInt32(new string(aux), 16);
                    suma = suma ^ j;
                }

                str = suma.ToString("X2");
                comando = comando + str + ")";
                return comando;
            }
            catch { }
            // Null or non-hex data, or an odd number of characters, ends here with "0" instead of
            // a command.
            return "0";
        }
        //Return reverse data
        public static string reordenarDato(string dato)
        {
            string cadea = "";
            try
            {
                // Reverses whole byte pairs: "1234AB" gives "AB3412". With an odd length the first
                // character is dropped ("12345" gives "4523"), and null input returns null.
                for (int i = 0; i < dato.Length / 2; i++)
                    cadea = cadea + dato.Substring(dato.Length - (2 * (i + 1)), 2);
            }
            catch { cadea = null; }
            return cadea;
        }
    }
}
