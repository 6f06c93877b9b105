/*
 * Wraps a USB MIFARE 1K reader DLL (HIDdllinterface.HIDdll) in static helpers that read and write
 * 16-byte blocks, rewrite sector trailers and sort cards by which key can read them. A per-card
 * 6-byte key is derived from the card's 4-byte serial number through two KeeLoq_Decrypt passes and
 * is treated as the key of an empty position, while installation keys arrive as hex strings. Block
 * data moves as 32-character hex strings through stringToByteArray and byteToHexString. Writers of
 * data blocks read the block back and compare it with what they wrote. Each call takes the device
 * handle, and the only shared state is the constant table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
namespace MIFARE1K
{
    public static class Mifare1K
    {
        #region constantes
        /// <summary>
        /// Passed as the reader address argument of every DLL call in this class.
        /// </summary>
        static ushort POSICION_LECTOR = 0;
        static ushort POSICION_SERIAL = 4;
        static ushort POSICION_SINCRONISMO = 5;
        static ushort POSICION_INFO = 6;
        static ushort BLOQUE_INFO = 7;
        static ushort SECCION_NORRIVAN = 1;
        static int SECTORES3BLOQUES = 32;
        static ushort MODO_RW_IDLE_KEYA = 0;
        static ushort MODO_RW_ALL_KEYA = 1;
        static ushort MODO_RW_IDLE_KEYB = 2;
        static ushort MODO_RW_ALL_KEYB = 3;
        /// <summary>
        /// Every DLL result check in this class compares against 0 (this value or a literal), so
        /// any non-zero code counts as failure.
        /// </summary>
        static int RESPUESTA_CORRECTA = 0x00;
        static int RESPUESTA_COMANDO_ERRONEO = 0x01;
        static int RESPUESTA_LONGITUD_INCORRECTA = 0x02;
        static int RESPUESTA_ERROR_ENVIO = 0x03;
        static int RESPUESTA_NO_RECIBIDA = 0x04;
        static int RESPUESTA_DIRECCION_LECTOR_ERRONEA = 0x05;
        static int RESPUESTA_CHECKSUM = 0x07;
        static int RESPUESTA_ERROR_PARAMETRO = 0x0A;
        /// <summary>
        /// These three strings are 8 hex characters (4 bytes), the width SetAccessBits places
        /// between the two 6-byte keys of a trailer.
        /// </summary>
        static string SECTOR_TRAILER_DEFAULT_CONF = "FF078069";
        static string SECTOR_TRAILER_NOT_WRITE_AB = "FF0F0069";
        static string SECTOR_TRAILER_NOT_WRITE_KA_AB = "7F078869";
        static byte[] clave = { 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF };
        /// <summary>
        /// Return codes of comprobarTarjetaNorrivan.
        /// </summary>
        static int NO_TARJETA = 0x01;
        static int TARJETA_NO_NORRIVAN = 0X02;
        static int TARJETA_NORRIVAN = 0X00;
		/// <summary>
		/// With PRIMER_BLOQUE 7 and NUM_BLOQUES_SECTOR 4, a sector index s maps to block 7 + 4*s,
		/// so s = 0 gives 7 and s = 14 gives 63, which is ULTIMO_BLOQUE; indices 0 to 14 are the
		/// NUMERO_SECTORES (15) positions.
		/// </summary>
		public static int ULTIMO_BLOQUE = 0X3F;
        public static int PRIMER_BLOQUE = 0X07;
        public static int NUM_BLOQUES_SECTOR = 0X04;
        public static int NUMERO_SECTORES = 0X0F;
        /// <summary>
        /// Results of comprobarPosicionVacia (vacant, known, unknown) and comprobarSectorVacio
        /// (vacant or POSICION_OCUPADA).
        /// </summary>
        public static int POSICION_VACIA = 0x00;
        public static int POSICION_OCUPADA_CONOCIDA = 0x01;
        public static int POSICION_OCUPADA_DESCONOCIDA = 0x02;
        public static int POSICION_OCUPADA = 0x03;
        #endregion
        /// <summary>
        /// Derives the card key exactly as getClaveTarjetaNorrivan does and tries to read block
        /// SECCION_NORRIVAN with it, returning TARJETA_NORRIVAN on success, TARJETA_NO_NORRIVAN on
        /// a failed read and NO_TARJETA when no serial could be read.
        /// </summary>
        public static int comprobarTarjetaNorrivan(IntPtr handle)
        {
            ulong clave = Convert.ToUInt64("0000000000000000", 16);
            byte[] bufferSalida = new byte[120];
            byte[] sn = getSN(handle);
            if (sn != null)
            {
                // Joins the four serial bytes big-endian, e.g. 12 34 56 78 gives 0x12345678.
                uint snInt = (Convert.ToUInt32(sn[0].ToString("X2") + sn[1].ToString("X2") + sn[2].ToString("X2") + sn[3].ToString("X2"), 16));
                snInt = keeloq.keeloq. KeeLoq_Decrypt(snInt, clave);
                ulong salida = snInt;
                salida <<= 16;
                snInt >>= 16;
                snInt &= 0x0000FFFF;
                snInt ^= 0xFFFF;
                snInt = keeloq.keeloq.KeeLoq_Decrypt(snInt, clave);
                snInt >>= 16;
                snInt &= 0x0000FFFF;
                salida |= snInt;
                byte[] userKey=stringToByteArray(salida.ToString("X12"));
                if ((HIDdllinterface.HIDdll.API_USBMF_Read(handle, Mifare1K.POSICION_LECTOR, Mifare1K.MODO_RW_ALL_KEYA, Mifare1K.SECCION_NORRIVAN, 1, userKey, bufferSalida) == 0))
                {
                    return TARJETA_NORRIVAN;
                }
                else
                {
                    return TARJETA_NO_NORRIVAN;
                }
            }
            else
            {
                return NO_TARJETA;
            }
        }
        /// <summary>
        /// Builds a 6-byte key: the first decrypt D fills the top 32 of 48 bits, then the upper
        /// half of D is complemented, decrypted again, and that result's upper 16 bits fill the low
        /// 16 bits. Returns null when no card serial is available.
        /// </summary>
        public static byte[] getClaveTarjetaNorrivan(IntPtr handle)
        {
            ulong clave = Convert.ToUInt64("0000000000000000", 16);
            byte[] sn = getSN(handle);
            if (sn != null)
            {
                uint snInt = (Convert.ToUInt32(sn[0].ToString("X2") + sn[1].ToString("X2") + sn[2].ToString("X2") + sn[3].ToString("X2"), 16));
                snInt = keeloq.keeloq.KeeLoq_Decrypt(snInt, clave);
                ulong salida = snInt;
                // Moves D into bits 16 to 47 of the 48-bit result, leaving the low 16 bits zero
                // for the second half.
                salida <<= 16;
                snInt >>= 16;
                snInt &= 0x0000FFFF;
                // Complements the upper 16 bits of D, e.g. 0x1234 becomes 0xEDCB, before the
                // second decrypt.
                snInt ^= 0xFFFF;
                snInt = keeloq.keeloq.KeeLoq_Decrypt(snInt, clave);
                snInt >>= 16;
                snInt &= 0x0000FFFF;
                salida |= snInt;
                // X12 pads to 12 hex digits, so the key is always 6 bytes.
                return stringToByteArray(salida.ToString("X12"));
            }
            else
            {
                return null;
            }
        }
        /// <summary>
        /// Reads the block with keyActual, then writes it back with one key replaced and the middle
        /// 8 hex characters (4 bytes) kept as read. Returns the read code if the read fails,
        /// otherwise the write code, or 0 if the write throws. keyActual and keyNueva need at least
        /// 6 bytes.
        /// </summary>
        public static int SetKey(IntPtr handler, byte[] keyActual, byte[] keyNueva, ushort modo, ushort bloque)
        {
            int resultado;
            byte[] bufferSalida = new byte[16];
            byte[] bufferEntrada = new byte[16];
            var clave = keyActual.ToArray();

            resultado = HIDdllinterface.HIDdll.API_USBMF_Read(handler, Mifare1K.POSICION_LECTOR, Mifare1K.MODO_RW_ALL_KEYA, bloque, 1, clave, bufferSalida);
            if (resultado == Mifare1K.RESPUESTA_CORRECTA)
            {
                // Only the first 16 bytes (32 hex characters) of the output buffer are used; as a
                // trailer they split into 12 + 8 + 12 characters.
                string bloqueSector3 = Mifare1K.byteToHexString(bufferSalida, 0, 32);
                string sectorKeyActual = Mifare1K.byteToHexString(keyActual, 0, 12);
                string sectorConf = bloqueSector3.Substring(12, 8);
                string sectorKeyAntigua = bloqueSector3.Substring(20, 12);
                string sectorKeyNueva = Mifare1K.byteToHexString(keyNueva, 0, 12);
                string sectorNuevaClave;
                // modo 0 replaces the first key and keeps the stored last key; any other value
                // keeps keyActual in front and puts keyNueva last. The front key is always taken
                // from the caller, not from the read block.
                if (modo == 0)
                {
                    sectorNuevaClave = sectorKeyNueva + sectorConf + sectorKeyAntigua;
                }
                else
                {
                    sectorNuevaClave = sectorKeyActual + sectorConf + sectorKeyNueva;
                }
                bufferEntrada = Mifare1K.stringToByteArray(sectorNuevaClave);
                int resultado2 = 0;
                try
                {
                    resultado2 = HIDdllinterface.HIDdll.API_USBMF_Write(handler, Mifare1K.POSICION_LECTOR, Mifare1K.MODO_RW_ALL_KEYA, bloque, 1, keyActual, bufferEntrada, bufferSalida);
                }
                catch (Exception)
                {
                }
                
                return resultado2;
            }
            else
            {
                return resultado;
            }
        }
        /// <summary>
        /// Writes keyActual, then configuracion, then the last 12 hex characters read from the
        /// block; configuracion must be 8 hex characters for the total to be 32 (16 bytes). Return
        /// codes follow SetKey.
        /// </summary>
        public static int SetAccessBits(IntPtr handler, byte[] accessbits, byte[] keyActual, string configuracion, ushort bloque)
        {
            int resultado;
            byte[] bufferSalida = new byte[16];
            byte[] bufferEntrada = new byte[16];
            var clave = keyActual.ToArray();
            resultado = HIDdllinterface.HIDdll.API_USBMF_Read(handler, Mifare1K.POSICION_LECTOR, Mifare1K.MODO_RW_ALL_KEYA, bloque, 1,clave, bufferSalida);
            if (resultado == Mifare1K.RESPUESTA_CORRECTA)
            {
                string bloqueSector3 = Mifare1K.byteToHexString(bufferSalida, 0, 32);

                string sectorKeyActual = Mifare1K.byteToHexString(keyActual, 0, 12);
                string sectorKey = bloqueSector3.Substring(20, 12);


                // bufferSalida now holds the data to write, and bufferEntrada receives the DLL
                // output.
                bufferSalida = Mifare1K.stringToByteArray(sectorKeyActual + configuracion + sectorKey);
                int resultado2 = 0;
                try
                {
                    resultado2 = HIDdllinterface.HIDdll.API_USBMF_Write(handler, Mifare1K.POSICION_LECTOR, Mifare1K.MODO_RW_ALL_KEYA, bloque, 1, keyActual, bufferSalida, bufferEntrada);
                }
                catch (Exception)
                {
                }
                return resultado2;
            }
            else
            {
                return resultado;
            }
        }
        /// <summary>
        /// Returns the first 16 bytes of the block as 32 upper-case hex characters, or "No se
        /// reconoce" when the read code is non-zero.
        /// </summary>
        public static string GetSerial(IntPtr handler,byte[] key,ushort bloque)
        {
            int resultado = 0;
            byte[] bufferSalida = new byte[120];
            String serie = "";
             resultado = HIDdllinterface.HIDdll.API_USBMF_Read(handler, Mifare1K.POSICION_LECTOR, Mifare1K.MODO_RW_ALL_KEYA, bloque, 1, key, bufferSalida);
            serie = BitConverter.ToString(bufferSalida);
            serie = serie.Replace("-", "");
            serie = serie.Substring(0, 32);
            if ((serie != "") && (resultado == 0))
            {
                return ((serie));
            }
            else
            {
                return "No se reconoce";
            }
        }
        /// <summary>
        /// Sets the first key of the sector's trailer (block 7 + 4*sector, e.g. sector 2 gives 15)
        /// back to the card-derived key, authenticating with the installation key, so
        /// comprobarPosicionVacia will then report the position as vacant. A card must be present
        /// for the derived key to exist.
        /// </summary>
        internal static int borraPosicionTarjeta(IntPtr handle, int sector, string claveInstalacion)
        {
            ushort bloque = (ushort)(PRIMER_BLOQUE + (sector * NUM_BLOQUES_SECTOR));
            byte[] claveNorrivan = Mifare1K.getClaveTarjetaNorrivan(handle);
            byte[] claveActual = Mifare1K.stringToByteArray(claveInstalacion);

            return Mifare1K.SetKey(handle, claveActual, claveNorrivan, 0, bloque);
       
        }
        /// <summary>
        /// Writes the byte-reversed serial, 12 zeros and the installation id as 12 hex digits, e.g.
        /// "A1B2C3D4" and 5 give "D4C3B2A1" + "000000000000" + "000000000005". Then it reads the
        /// block back and returns 0 only if the read succeeds and matches, otherwise 1. serial must
        /// be 8 upper-case hex characters to reach 32 characters and to compare equal with
        /// BitConverter output.
        /// </summary>
        public static int SetSerial(IntPtr handler, string serial, int idInstalacion, byte[] key,ushort bloqueEscribir )
        {
            string newString = reordenarDato(serial) + "000000000000" + idInstalacion.ToString("X12");
            byte[] value = Mifare1K.stringToByteArray(newString);
            byte[] bufferSalida = new byte[16];
            // A thrown write is ignored here; the read-back comparison below decides the result.
            try
            {
                HIDdllinterface.HIDdll.API_USBMF_Write(handler, POSICION_LECTOR, MODO_RW_ALL_KEYA, bloqueEscribir, 1, key, value, bufferSalida);
            }
            catch (Exception)
            {
            }
            // The read overwrites value, which still held the written bytes.
            int leido = HIDdllinterface.HIDdll.API_USBMF_Read(handler, Mifare1K.POSICION_LECTOR, MODO_RW_ALL_KEYA, bloqueEscribir, 1, key, value);
            string modificado = BitConverter.ToString(value);
            modificado = modificado.Replace("-", "");
            modificado = modificado.Substring(0, 32);
            if (leido == 0 && modificado.Equals(newString))
            {
                return (0);
            }
            else
            {
                return (1);
            }
        }
        public static int SetSincronismo(IntPtr handler, string serial, string userKey, int sincronismoinicial,byte[] key,ushort bloqueEscribir)
        {
            string newString = "";
            // Double reversal puts the serial's last byte on top of the 24-bit counter. For
            // example, 0x000102 gives "000102", reversed to "020100"; appending serial characters
            // "D4" gives "020100D4", reversed to "D4000102". This holds for counters from 0 to
            // 0xFFFFFF.
            uint clientSeed = (Convert.ToUInt32(Mifare1K.reordenarDato(Mifare1K.reordenarDato(sincronismoinicial.ToString("X6")) + serial.Substring(6,2)), 16));

            ulong clientKey = Convert.ToUInt64(userKey, 16);
            // The encryption key comes from NormalKeyGen with the 8-hex-digit serial and the
            // 64-bit user key parsed from hex.
            ulong cifradoKey = keeloq.keeloq.NormalKeyGen(Convert.ToUInt32(serial, 16), clientKey);
            uint cifrado = keeloq.keeloq.KeeLoq_Encrypt(clientSeed, cifradoKey);
            // Stores the ciphertext low byte first, followed by 24 zeros to fill 16 bytes;
            // verification then works as in SetSerial.
            newString = Mifare1K.reordenarDato(cifrado.ToString("X8"));
            newString = newString + "000000000000000000000000";

            byte[] value = Mifare1K.stringToByteArray(newString);
            byte[] bufferSalida = new byte[16];
            try
            {
                HIDdllinterface.HIDdll.API_USBMF_Write(handler, POSICION_LECTOR, MODO_RW_ALL_KEYA, bloqueEscribir, 1, key, value, bufferSalida);
            }
            catch (Exception)
            {
            }
            int leido = HIDdllinterface.HIDdll.API_USBMF_Read(handler, Mifare1K.POSICION_LECTOR, MODO_RW_ALL_KEYA, bloqueEscribir, 1,key, value);
            string modificado = BitConverter.ToString(value);
            modificado = modificado.Replace("-", "");
            modificado = modificado.Substring(0, 32);
            if (leido == 0 && modificado.Equals(newString))
            {
                return (0);
            }
            else
            {
                return (1);
            }
        }
         /// <summary>
         /// Writes the installation id as 12 hex digits, padded with zeros to 16 bytes, to block
         /// POSICION_INFO without reading it back. Returns the DLL code, or 0 if the write throws.
         /// </summary>
         public static int SetID(IntPtr handler, int instalacion, byte[] key)
        {
          
            //guardamos en el bloque 6 la información de la instalacion
           byte [] informacion = Mifare1K.stringToByteArray(instalacion.ToString("X12")+"00000000000000000000");
            byte[] bufferSalida = new byte[16];
            int resultado=0;
            try
            {
                 resultado=HIDdllinterface.HIDdll.API_USBMF_Write(handler, POSICION_LECTOR, MODO_RW_ALL_KEYA, Mifare1K.POSICION_INFO, 1, key, informacion, bufferSalida);
            }
            catch (Exception)
            {
            }
         
            return resultado;
        }
        /// <summary>
        /// Returns "VACIA" if the given derived key reads the block. Otherwise it tries the key in
        /// column 3 of each installation row in order and, on the first read that succeeds, returns
        /// bytes 10 to 15 of that block as hex. If no row matches, it derives the key from the card
        /// and retries, returning "VACIA" or "DESCONOCIDA". Each row needs at least four entries,
        /// holding a 12-hex-character key.
        /// </summary>
        public static string GetID(IntPtr handler, List<string[]> instalaciones, ushort bloque, byte [] claveNorrivan)
        {  
            //leemos el identificador de la instalación creada en la base de datos
            byte[] bufferSalida = new byte[120];
           
            bool resultado = false;//pensamos que no hay ninguna tarjeta
            // comprobamos si está vacía
            if ((HIDdllinterface.HIDdll.API_USBMF_Read(handler, Mifare1K.POSICION_LECTOR, Mifare1K.MODO_RW_ALL_KEYA, bloque, 1, claveNorrivan, bufferSalida) == 0))
            {
                /*la tarjeta está vacía*/
               return "VACIA";
            }
            else
            {
                //comprobamos con todas las instalaciones que tenemos en la base de datos
                for (int fila = 0; fila < instalaciones.Count; fila++)
                {
                    var clave= Mifare1K.stringToByteArray(instalaciones[fila][3]);
                    if ((HIDdllinterface.HIDdll.API_USBMF_Read(handler, Mifare1K.POSICION_LECTOR, Mifare1K.MODO_RW_ALL_KEYA, bloque, 1, clave, bufferSalida) == 0))
                    {
                        resultado = true;
                        //si coincide con el identificador es que ha escrito en la posicion  6 ese dato.
                        //por tanto ya hemos identificado la tarjeta.
                        break;
                    }
                }
            }
            if (resultado)
            {
                // Positions 20 and 12 are in hex characters, so this is bytes 10 to 15 of the last
                // successful read.
                return( Mifare1K.byteToHexString(bufferSalida, 20, 12));
            }
            else
            {
                claveNorrivan = Mifare1K.getClaveTarjetaNorrivan(handler);
                if ((HIDdllinterface.HIDdll.API_USBMF_Read(handler, Mifare1K.POSICION_LECTOR, Mifare1K.MODO_RW_ALL_KEYA, bloque, 1, claveNorrivan, bufferSalida) == 0))
                {
                    /*la tarjeta está vacía*/
                   return "VACIA";
                }
                else
                {
                    return "DESCONOCIDA";
                }
            }

        }
        /// <summary>
        /// inicio and size count hex characters, not bytes, e.g. {0xAB, 0x01} becomes "AB01" and
        /// (2, 2) returns "01". A range past the end throws.
        /// </summary>
        public static string byteToHexString(byte[] buffer, int inicio, int size)
        {
            string result;
            result = BitConverter.ToString(buffer);
            result = result.Replace("-", "");
            return result.Substring(inicio, size);
        }
        /// <summary>
        /// Parses each pair of hex digits into a byte, e.g. "0AFF" gives {0x0A, 0xFF}. An odd
        /// length throws, because the last Substring runs past the end.
        /// </summary>
        public static byte[] stringToByteArray(string HexString)
        {
            int NumberChars = HexString.Length;
            byte[] bytes = new byte[NumberChars / 2];
            for (int i = 0; i < NumberChars; i += 2)
                bytes[i / 2] = Convert.ToByte(HexString.Substring(i, 2), 16);
            return bytes;
        }
        /// <summary>
        /// Reverses the order of 2-character pairs, e.g. "A1B2C3" gives "C3B2A1". With an odd
        /// length the leading character is dropped ("ABC" gives "BC"), and null input returns null
        /// through the catch.
        /// </summary>
        public static string reordenarDato(string dato)
        {
            string resultado;
            resultado = "";
            try
            {
                for (int i = 0; i < dato.Length / 2; i++)
                {
                    resultado = resultado + dato.Substring(dato.Length - 2 * (i + 1), 2);
                }
            }
            catch
            {
                return null;
            }



            return resultado;
        }
        /// <summary>
        /// Returns the 4 bytes that follow byte 0 of the DLL output, or null if the call fails;
        /// callers treat null as no card.
        /// </summary>
        public static byte[] getSN(IntPtr handler)
        {
            int resultado;
            byte[] bufferEntrada = new byte[120];
            byte[] bufferSalida = new byte[120];
            byte[] serialNumber = new byte[4];
            resultado = HIDdllinterface.HIDdll.API_USBMF_GET_SNR(handler, Mifare1K.POSICION_LECTOR, Mifare1K.MODO_RW_ALL_KEYA, 0x00, bufferEntrada, bufferSalida);
            if (resultado == 0)
            {
                for (int x = 0; x < 4; x++)
                {
                    serialNumber[x] = bufferSalida[x + 1];
                }
                return serialNumber;
            }
            else
            {
                return null;
            }
        }
		/// <summary>
		/// Same as GetSerial but always reads block SECCION_NORRIVAN.
		/// </summary>
		public static string GetInformacionNorrivan(IntPtr handler,byte[] key)
        {
            int resultado = 0;
            byte[] bufferSalida = new byte[120];
            String serie = "";
             resultado = HIDdllinterface.HIDdll.API_USBMF_Read(handler, Mifare1K.POSICION_LECTOR, Mifare1K.MODO_RW_ALL_KEYA, Mifare1K.SECCION_NORRIVAN, 1, key, bufferSalida);
            serie = BitConverter.ToString(bufferSalida);
            serie = serie.Replace("-", "");
            serie = serie.Substring(0, 32);
            if ((serie != "") && (resultado == 0))
            {
                return ((serie));
            }
            else
            {
                return "No se reconoce";
            }
        }
        /// <summary>
        /// Copies 8 bytes after byte 0 of the output and returns hex characters 12 to 15, i.e. the
        /// last 2 bytes (for 11 22 … 77 88 that is "7788"), or "No se reconoce" on failure.
        /// </summary>
        public static string getSerialEscritor(IntPtr handler)
        {
            byte[] bufferSalida = new byte[120];
            byte[] serie = new byte[8];
            int resultado = HIDdllinterface.HIDdll.API_USBGetSerNum(handler, Mifare1K.POSICION_LECTOR, bufferSalida);
            if (resultado == 0)
            {
                for (int x = 0; x < 8; x++)
                {
                    serie[x] = bufferSalida[x + 1];
                }
                return (byteToHexString(serie, 12, 4));
            }
            else
            {
                return "No se reconoce";
            }
        }
		/// <summary>
		/// Sends the fixed 8-byte value to API_SetSerNum and returns its code.
		/// </summary>
		public static int setSerialEscritor(IntPtr handler)
        {
            string newSerie = "1122334455667788";
            byte[] bufferEntrada = new byte[120];
            byte[] bufferSalida = Mifare1K.stringToByteArray(newSerie);
            int resultado = HIDdllinterface.HIDdll.API_SetSerNum(handler, Mifare1K.POSICION_LECTOR, bufferSalida, bufferEntrada);
            return resultado;
        }
		/// <summary>
		/// Checks the sector's trailer block (7 + 4*sector) first with the card-derived key, then
		/// with the installation key, giving vacant, occupied by this installation, or occupied by
		/// another key.
		/// </summary>
		public static int comprobarPosicionVacia(IntPtr handler, int sector, string claveInstalacion, byte[] claveNorrivan)
        {
            ushort bloque = (ushort)(PRIMER_BLOQUE + sector * NUM_BLOQUES_SECTOR);
            byte[] bufferSalida = new byte[120];
            if ((HIDdllinterface.HIDdll.API_USBMF_Read(handler, Mifare1K.POSICION_LECTOR, Mifare1K.MODO_RW_ALL_KEYA, bloque, 1, claveNorrivan, bufferSalida) == 0))
            {
                /*la tarjeta está vacía*/
                return POSICION_VACIA;
            }
            else
            {
                //si no puede ser leido con la clave de Norrivan, miramos si tiene la clave de la instalación
                //y la usamos
                byte[] clave = Mifare1K.stringToByteArray(claveInstalacion);
                if ((HIDdllinterface.HIDdll.API_USBMF_Read(handler, Mifare1K.POSICION_LECTOR, Mifare1K.MODO_RW_ALL_KEYA, bloque, 1, clave, bufferSalida) == 0))
                {
                    // es una tarjeta con la informacion de la instalacion seleccionada.
                    return POSICION_OCUPADA_CONOCIDA;
                }
                else
                {
                    //tiene clave que no es de norrivan, pero que no coincide con la buscada.
                    return POSICION_OCUPADA_DESCONOCIDA;
                }
            }


        }
        /// <summary>
        /// Like comprobarPosicionVacia, but it tries only the card-derived key and reports any
        /// other state as POSICION_OCUPADA.
        /// </summary>
        public static int comprobarSectorVacio(IntPtr handler, int sector, byte [] claveNorrivan)
        {
            ushort bloque = (ushort)(PRIMER_BLOQUE + sector * NUM_BLOQUES_SECTOR);
            byte[] bufferSalida = new byte[120];
            if ((HIDdllinterface.HIDdll.API_USBMF_Read(handler, Mifare1K.POSICION_LECTOR, Mifare1K.MODO_RW_ALL_KEYA, bloque, 1, claveNorrivan, bufferSalida) == 0))
            {
                /*la tarjeta está vacía*/
                return POSICION_VACIA;
            }
            else
            {
                //tiene una clave entra
                return POSICION_OCUPADA;
            }
        }

    }

}
