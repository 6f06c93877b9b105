/*
 * Turns an Intel HEX firmware file into a list of update command strings, each framed by
 * Protocolo.xerarComando with letter M and command 0E. xerarCodigosHex first rebuilds the record
 * list, filling address gaps with 16-byte FF records up to a group-of-four boundary. It then
 * reshapes the records according to the bootloader version: below 4, each padded record's 20 bytes
 * are reordered through the distribucion table; for 4 and 5, groups of four records are merged
 * into one string. Above 5 no hex strings are produced and the command list is empty.
 * xerarCodigosHexBootV4 repeats the below-4 path on its own.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace MULTI_UPDATE
{
    class MULTI
    {
        /// <summary>
        /// Returns null when the file does not exist. Otherwise each line must be a hex record of
        /// at least nine characters with a four-digit hex address at index 3, or the parsing in
        /// xerarCodigosHex throws.
        /// </summary>
        public static List<string> getFirmwareCommandsFromFile (string archivo, int bootloaderVer)
        {
            if (!File.Exists(archivo))
                return null;

            string[] arrayCargar = File.ReadAllLines(archivo);
            string[] arrayNovoHex = xerarCodigosHex(arrayCargar, bootloaderVer);
            int j = 0;
            string[] comandosActualizacion = new string[arrayNovoHex.Length];
            // j advances for null entries too, so every command keeps the index of its hex string.
            foreach (string s in arrayNovoHex)
            {
                if (s != null)
                    comandosActualizacion[j] = Protocolo.Protocolo.xerarComando('M', "0E", s);
                j++;
            }
            List<string> comandos = new List<string>();
            // Copying stops at the first null, so only the leading run of commands is returned.
            for (int i = 0; i < comandosActualizacion.Length; i++)
            {
                if (comandosActualizacion[i] == null)
                    break;
                comandos.Add(comandosActualizacion[i]);
            }
            return comandos;
        }

        /// <summary>
        /// Pass one sizes the work array from the address gaps, pass two copies records while
        /// inserting filler, and the final stage reshapes the records according to bootVer.
        /// </summary>
        private static string[] xerarCodigosHex(string[] hexFile, int bootVer)
        {
            // A permutation of byte positions 0 to 19 of a padded record: output byte i is input
            // byte distribucion[i], so the output starts with byte 3, the record type, then byte
            // 9.
            int[] distribucion = { 3, 9, 7, 4, 19, 1, 12, 0, 5, 15, 6, 17, 13, 11, 2, 18, 16, 14, 10, 8 };
            int j = 0;
            int direccion, indice;
            //Comproba se faltan codigos entre consecutivos
            int longitudVacios = 0;
            int dirAnterior = 0;
            // Each gap counted here reserves four slots, while pass two inserts at most three
            // filler records per gap.
            for (indice = 0; indice < hexFile.Length; indice++)
            {
                direccion = Convert.ToInt32(hexFile[indice].Substring(3, 4), 16);
                if (indice > 0 && (direccion - dirAnterior) != 16)
                {
                    if((indice % 4) != 0)
                        longitudVacios++;
                }
                dirAnterior = direccion;
            }
            //Engade almacen no conxunto para gardar a distribucion necesaria de hex
            string[] arrayNovoHexSen = new string[hexFile.Length + (4 * longitudVacios)];

            indice = 0;
            //Contador de hex
            int l = 0;
            dirAnterior = 0;
            for (indice = 0; indice < hexFile.Length; indice++)
            {
                direccion = Convert.ToInt32(hexFile[indice].Substring(3, 4), 16);
                // dirAnterior starts at 0, so the first record enters here unless its address is
                // 0x0010; with l at 0 it is copied unchanged.
                if ((direccion - dirAnterior) != 16)
                {
                    // A gap inside a group of four is closed with filler records at the next
                    // addresses, in steps of 16, until l is a multiple of four. Records at 0x0000,
                    // 0x0010, 0x0020 then 0x0100 get one filler at 0x0030, and 0x0100 starts a new
                    // group at slot 4.
                    if ((l % 4) != 0)
                    {
                            longitudVacios = 0;
                            do
                            {
                                arrayNovoHexSen[l] = ":10" + (dirAnterior + 16).ToString("X4") + "00FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF";
                                dirAnterior = dirAnterior + 16;
                                l++;
                            } while ((l % 4) != 0);
                            arrayNovoHexSen[l] = hexFile[indice];
                            l++;
                    }
                    else
                    {
                        arrayNovoHexSen[l] = hexFile[indice];
                        l++;
                    }
                }
                else
                {
                    arrayNovoHexSen[l] = hexFile[indice];
                    l++;
                }
                // An end-of-file record (type 01) is rewritten with length 00 and an address 16
                // past the record placed just before it: after a record at 0x1FF0, ":00000001FF"
                // becomes ":00200001FF".
                if (arrayNovoHexSen[l - 1].Substring(7, 2) == "01")
                    arrayNovoHexSen[l - 1] = ":00" + (dirAnterior + 16).ToString("X4") + arrayNovoHexSen[l - 1].Substring(7, (arrayNovoHexSen[l - 1].Length - 7));
                // Tracks the source record's address, not the last filler address.
                dirAnterior = direccion;
            }

            // Slots that pass two never filled stay null, and every later step skips or stops at
            // nulls.
            string[] arrayNovoHex = new string[arrayNovoHexSen.Length];
            if (bootVer < 4)
            {
                for (indice = 0; indice < arrayNovoHex.Length; indice++)
                {
                    if (arrayNovoHexSen[indice] != null)
                    {
                        // Drops the checksum and pads a short record with FF bytes to 41
                        // characters: the colon plus 20 bytes (length, two address bytes, type, 16
                        // data bytes). It then forces the length byte to 10 to match the padded
                        // size. A longer record is left as is, and only its first 20 bytes are
                        // used.
                        arrayNovoHexSen[indice] = arrayNovoHexSen[indice].Substring(0, arrayNovoHexSen[indice].Length - 2);
                        arrayNovoHex[j] = "";
                        do
                        {
                            if (arrayNovoHexSen[indice].Length < 41)
                                arrayNovoHexSen[indice] = arrayNovoHexSen[indice] + "FF";
                        } while (arrayNovoHexSen[indice].Length < 41);
                        arrayNovoHexSen[indice] = ":10" + arrayNovoHexSen[indice].Substring(3, (arrayNovoHexSen[indice].Length - 3));
                        int i = 0;
                        do
                        {
                            // Each output is a 40-character string of the 20 bytes in distribucion
                            // order; j compacts the results so no null gaps remain before the end.
                            arrayNovoHex[j] = arrayNovoHex[j] + arrayNovoHexSen[indice].Substring(1 + 2 * distribucion[i], 2);
                            i++;
                        } while (i < 20);
                        j++;
                    }
                }
            }
            else if (bootVer >= 4 && bootVer <= 5)
            {
                // Here only the first record of each group of four is permuted. The other three
                // keep their byte order without the colon, and every result stays at its own
                // index.
                for (indice = 0; indice < arrayNovoHex.Length; indice++)
                {
                    if (arrayNovoHexSen[indice] != null)
                    {
                        arrayNovoHexSen[indice] = arrayNovoHexSen[indice].Substring(0, arrayNovoHexSen[indice].Length - 2);
                        arrayNovoHex[j] = "";
                        do
                        {
                            if (arrayNovoHexSen[indice].Length < 41)
                                arrayNovoHexSen[indice] = arrayNovoHexSen[indice] + "FF";
                        } while (arrayNovoHexSen[indice].Length < 41);
                        arrayNovoHexSen[indice] = ":10" + arrayNovoHexSen[indice].Substring(3, (arrayNovoHexSen[indice].Length - 3));
                        if ((indice % 4) == 0)
                        {
                            int i = 0;
                            do
                            {
                                arrayNovoHex[indice] = arrayNovoHex[indice] + arrayNovoHexSen[indice].Substring(1 + 2 * distribucion[i], 2);
                                i++;
                            } while (i < 20);
                        }
                        else
                        {
                            arrayNovoHex[indice] = arrayNovoHexSen[indice].Substring(1, arrayNovoHexSen[indice].Length - 1);
                        }
                        j++;
                    }
                }
                // Merge pass: a group-start record is joined with characters 8 to 39 (the 16 data
                // bytes) of each of the next three records. This makes a 136-character entry
                // stored at slot indice/4, which is never a slot still to be read.
                indice = 0;
                do
                {
                    // A permuted record begins with its type byte, so a group-start end-of-file
                    // record shows 01 here, while an unpermuted record begins with the forced
                    // length 10.
                    if (arrayNovoHex[indice].Substring(0, 2) != "01")
                    {
                        if ((indice % 4) == 0)
                            arrayNovoHex[indice / 4] = arrayNovoHex[indice] + arrayNovoHex[indice + 1].Substring(8, 32) + arrayNovoHex[indice + 2].Substring(8, 32) + arrayNovoHex[indice + 3].Substring(8, 32);
                    }
                    else
                    {
                        // The end record moves just after the merged groups, the following slot is
                        // cleared (the loop body runs once) and the merge stops. This leaves the
                        // null at which getFirmwareCommandsFromFile stops copying.
                        arrayNovoHex[indice / 4] = arrayNovoHex[indice];
                        for (int i = 1; arrayNovoHex[indice] != null; i++)
                        {
                            arrayNovoHex[(indice / 4) + i] = null;
                            break;
                        }
                        arrayNovoHex[indice] = null;
                    }
                    if (arrayNovoHex[indice] == null)
                        break;
                    indice++;
                } while (arrayNovoHex[indice] != null);
            }
            // For bootVer above 5 neither branch runs and the array is returned all null.
            return arrayNovoHex;
        }

        /// <summary>
        /// Repeats the gap filling and the permutation of the bootVer below 4 branch of
        /// xerarCodigosHex, with no version switch.
        /// </summary>
        private static string[] xerarCodigosHexBootV4(string[] hexFile)
        {
            int[] distribucion = { 3, 9, 7, 4, 19, 1, 12, 0, 5, 15, 6, 17, 13, 11, 2, 18, 16, 14, 10, 8 };
            int j = 0;
            int direccion, indice;
            //Comproba se faltan codigos entre consecutivos
            int longitudVacios = 0;
            int dirAnterior = 0;
            for (indice = 0; indice < hexFile.Length; indice++)
            {
                direccion = Convert.ToInt32(hexFile[indice].Substring(3, 4), 16);
                if (indice > 0 && (direccion - dirAnterior) != 16)
                {
                    if((indice % 4) != 0)
                        longitudVacios++;
                }
                dirAnterior = direccion;
            }
            //Engade almacen no conxunto para gardar a distribucion necesaria de hex
            string[] arrayNovoHexSen = new string[hexFile.Length + (4 * longitudVacios)];

            indice = 0;
            //Contador de hex
            int l = 0;
            dirAnterior = 0;
            for (indice = 0; indice < hexFile.Length; indice++)
            {
                direccion = Convert.ToInt32(hexFile[indice].Substring(3, 4), 16);
                if ((direccion - dirAnterior) != 16)
                {
                    if ((l % 4) != 0)
                    {
                        longitudVacios = 0;
                        do
                        {
                            arrayNovoHexSen[l] = ":10" + (dirAnterior + 16).ToString("X4") + "00FFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFFF";
                            dirAnterior = dirAnterior + 16;
                            l++;
                        } while ((l % 4) != 0);
                        arrayNovoHexSen[l] = hexFile[indice];
                        l++;
                    }
                    else
                    {
                        arrayNovoHexSen[l] = hexFile[indice];
                        l++;
                    }
                }
                else
                {
                    arrayNovoHexSen[l] = hexFile[indice];
                    l++;
                }
                //Problema xa que marcaba a orde do ultimo codigo hex como 1 e nao 0
                if (arrayNovoHexSen[l - 1].Substring(7, 2) == "01")
                    arrayNovoHexSen[l - 1] = ":00" + (dirAnterior + 16).ToString("X4") + arrayNovoHexSen[l - 1].Substring(7, (arrayNovoHexSen[l - 1].Length - 7));
                dirAnterior = direccion;
            }

            string[] arrayNovoHex = new string[arrayNovoHexSen.Length];

            for (indice = 0; indice < arrayNovoHex.Length; indice++)
            {
                if (arrayNovoHexSen[indice] != null)
                {
                    arrayNovoHexSen[indice] = arrayNovoHexSen[indice].Substring(0, arrayNovoHexSen[indice].Length - 2);
                    arrayNovoHex[j] = "";
                    do
                    {
                        if (arrayNovoHexSen[indice].Length < 41)
                            arrayNovoHexSen[indice] = arrayNovoHexSen[indice] + "FF";
                    } while (arrayNovoHexSen[indice].Length < 41);
                    arrayNovoHexSen[indice] = ":10" + arrayNovoHexSen[indice].Substring(3, (arrayNovoHexSen[indice].Length - 3));
                    int i = 0;
                    do
                    {
                        arrayNovoHex[j] = arrayNovoHex[j] + arrayNovoHexSen[indice].Substring(1 + 2 * distribucion[i], 2);
                        i++;
                    } while (i < 20);
                    j++;
                }
            }
            return arrayNovoHex;
        }
    }
}
