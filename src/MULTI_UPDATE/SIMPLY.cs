/*
 * Converts a hex firmware file into update commands in the same way as MULTI2018: records are
 * flattened into one run of code bytes, gaps are filled with FF, the run is split into 64-byte
 * frames, and each frame is masked with a random letter and framed with command 0C. Only the
 * addressing differs: the base address is half the first record's address, and each frame advances
 * it by 32.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MULTI_UPDATE
{
    class SIMPLY
    {
        /// <summary>
        /// One Random shared by all calls of this class, separate from the one in MULTI2018.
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
            // Every slot of the hex array is filled, so the copy below normally takes all
            // commands, stopping only at a null.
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
            // The upper bound Length-1 excludes the final character of letras, and E never appears
            // in it.
            int posicion = naleat.Next(letras.Length - 1);
            return Convert.ToChar(letras.Substring(posicion, 1));
        }

        private static string ofuscarLinea(char clave, string cadena)
        {
            string valor = "";
            int aux = 0;
            for (int i = 0; i < cadena.Length; i += 2)
            {
                // Digit swap then XOR with the letter's code: "3C" with 'A' (0x41) gives 0xC3 ^
                // 0x41 = 0x82, written "82".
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
                // The first record is taken as code whatever its type; its address is halved by
                // integer division, so 0x2000 and 0x2001 both give a base of 0x1000.
                if (i == 0)
                {
                    //Extrae o codigo HEX sin dir nin check
                    codigoHex = hexFile[0].Substring(9, hexFile[0].Length - 11);
                    //Converte a direccion para engadir aos comandos
                    dirInicial = direccion / 2;
                }
                else if (tipo == 0)
                {
                    //Se hai saltos entre codigos hex
                    if ((direccion - direccionActual) != longitudActual)
                    {
                        // One FF per missing address between the end of the previous record and
                        // the start of this one.
                        for (int x = direccionActual + longitudActual; x < direccion; x++)
                        {
                            codigoHex = codigoHex + "FF";
                        }
                    }
                    //Engade ese codigo pero sen endereco nin check
                    codigoHex = codigoHex + hexFile[i].Substring(9, hexFile[i].Length - 11);
                }
                else
                {
                    //Enche ata que o codigo alcance o tamaño de trama correcto (128 caracteres hex)
                    while (codigoHex.Length % 128 != 0)
                        codigoHex = codigoHex + "FF";
                }

                direccionActual = direccion;
                longitudActual = Convert.ToInt32(hexFile[i].Substring(1, 2), 16);
            }

            // One entry per frame of 128 hex characters, and the closing entry.
            string[] codFin = new string[codigoHex.Length / 128 + 1];
            int j = 0;
            //Divide o codigo completo nun array que detallara as tramas a seren distribuidas
            do
            {
                // With a first record at 0x2000 the base is 0x1000, so the second frame begins
                // 2010 (0x1020, low byte first), followed by 00 and 64 code bytes.
                codFin[j] = (dirInicial + j * 32).ToString("X4").Substring(2, 2) + (dirInicial + j * 32).ToString("X4").Substring(0, 2) + "00" + codigoHex.Substring(j * 128, 128);
                j++;
            } while (j * 128 < codigoHex.Length);
            // The closing entry carries the next frame address and 01FF. A code length that is not
            // a whole number of frames makes the last Substring above throw.
            codFin[j] = (dirInicial + j * 32).ToString("X4").Substring(2, 2) + (dirInicial + j * 32).ToString("X4").Substring(0, 2) + "01FF";
            return codFin;
        }
    }
}
