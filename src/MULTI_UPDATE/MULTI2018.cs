/*
 * Turns a hex firmware file into update commands by flattening the records into one run of code
 * bytes, filling address gaps with FF, and cutting the run into 64-byte frames that each carry a
 * frame address, followed by a closing entry. Each resulting string is XOR-masked with a freshly
 * drawn random letter. That same letter becomes the command letter when Protocolo.xerarComando
 * frames the string with command 0C, so the letter travels with the data it masks.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MULTI_UPDATE
{
    class MULTI2018
    {
        /// <summary>
        /// One Random shared by every call, so successive letters come from a single sequence.
        /// </summary>
        private static Random naleat = new Random();

        public static List<string> getFirmwareCommandsFromFile(string archivo, int bootloaderVer)
        {
            char letra = (char)32;

            if (!File.Exists(archivo))
                return null;

            string[] arrayCargar = File.ReadAllLines(archivo);
            string[] arrayNovoHex = xerarCodigosHex(arrayCargar, bootloaderVer);
            int j;
            string[] ofuscado = new string[arrayNovoHex.Length];
            string[] comandosActualizacion = new string[ofuscado.Length];
            j = 0;
            // Commands keep the index of their hex strings, and the copy below stops at the first
            // null.
            foreach (string s in arrayNovoHex)
            {
                if (s != null)
                {
                    letra = xerarLetraAleatoria();
                    ofuscado[j] = ofuscarLinea(letra, s);
                    comandosActualizacion[j] = Protocolo.Protocolo.xerarComando(letra, "0C", ofuscado[j]);
                }
                j++;
            }
            List<string> comandos = new List<string>();
            for (int i = 0; i < comandosActualizacion.Length; i++)
            {
                if (comandosActualizacion[i] == null)
                    break;
                comandos.Add(comandosActualizacion[i]);
            }
            return comandos;
        }

        private static char xerarLetraAleatoria()
        {
            string letras = "ABCDFGHIJKLMNOPQRSTUVWXYZABCDFGHIJKLMNOPQRSTUVWXYZABCDFGHIJKLMNOPQRSTUVWXYZ";
            // Next returns 0 to Length-2, so the final character of letras is never drawn; E is
            // absent from letras and is never chosen either.
            int posicion = naleat.Next(letras.Length - 1);
            return Convert.ToChar(letras.Substring(posicion, 1));
        }

        private static string ofuscarLinea(char clave, string cadena)
        {
            string valor = "";
            int aux = 0;
            for (int i = 0; i < cadena.Length; i += 2)
            {
                // Swaps the two hex digits of each byte and XORs the value with the letter's code:
                // "A1" with 'K' (0x4B) gives 0x1A ^ 0x4B = 0x51, written "51". The output length
                // equals the input length.
                aux = Convert.ToInt32((cadena.Substring(i + 1, 1) + cadena.Substring(i, 1)), 16);
                aux = aux ^ Convert.ToInt32(clave);
                valor = valor + aux.ToString("X2");
            }
            return valor;
        }

        private static string[] xerarCodigosHex(string[] hexFile, int bootVer)
        {
            int i, direccion, direccionActual;
            int longitudActual = 0;
            string codigoHex = "";
            int dirInicial = 0;
            int tipo = 0;
            direccionActual = 0;
            for (i = 0; i < hexFile.Length; i++)
            {
                direccion = Convert.ToInt32(hexFile[i].Substring(3, 4), 16);
                tipo = Convert.ToInt32(hexFile[i].Substring(7, 2), 16);
                // The first record is taken as code whatever its type, and its address is the base
                // for every frame address.
                if (i == 0)
                {
                    //Extract HEX code without dir and check
                    codigoHex = hexFile[0].Substring(9, hexFile[0].Length - 11);
                    dirInicial = direccion;
                }
                else if (tipo == 0)
                {
                    //If exist jumps between hex codes
                    if ((direccion - direccionActual) != longitudActual)
                    {
                        // Adds one FF per missing address: after 16 bytes at 0x0100, a record at
                        // 0x0120 is preceded by 16 FF bytes.
                        for (int x = direccionActual + longitudActual; x < direccion; x++)
                        {
                            codigoHex = codigoHex + "FF";
                        }
                    }
                    //Adds code in sequence
                    codigoHex = codigoHex + hexFile[i].Substring(9, hexFile[i].Length - 11);
                }
                else
                {
                    //Until it reach the size of frame (128 hex characters)
                    while (codigoHex.Length % 128 != 0)
                        codigoHex = codigoHex + "FF";
                }

                direccionActual = direccion;
                longitudActual = Convert.ToInt32(hexFile[i].Substring(1, 2), 16);
            }

            // One entry per frame of 128 hex characters, and the closing entry.
            string[] codFin = new string[codigoHex.Length / 128 + 1];
            int j = 0;
            //Divide whole code in frames of 128 hex characters
            do
            {
                // Each frame is the frame address as two bytes, low first, then 00, then 64 code
                // bytes. Addresses step by 64, so with a base of 0x1000 the second frame begins
                // 4010.
                codFin[j] = (dirInicial + j * 64).ToString("X4").Substring(2, 2) + (dirInicial + j * 64).ToString("X4").Substring(0, 2) + "00" + codigoHex.Substring(j * 128, 128);
                j++;
            } while (j * 128 < codigoHex.Length);
            // The closing entry is the next frame address followed by 01FF. The do loop needs the
            // code length to be a whole number of 128-character frames, which the padding at a
            // non-data record provides; otherwise its last Substring throws.
            codFin[j] = (dirInicial + j * 64).ToString("X4").Substring(2, 2) + (dirInicial + j * 64).ToString("X4").Substring(0, 2) + "01FF";
            return codFin;
        }
    }
}
