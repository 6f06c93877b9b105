/*
 * Drives a USB reader through TorleZo with short ASCII hex frames. Most operations follow the same
 * order: open a handle with IniciarUSBDevice, send one frame with SendAndReceive, close the
 * handle, then check the reply with comprobarExcepciones before cutting fields out of it at fixed
 * character offsets. Replies start with "[", a letter, a four-digit length field (low byte first),
 * the echoed command, a status byte and data, and end with an XOR checksum and "]".
 * ComprobarMicroKardConectadoTimer stores the found device index in the static deviceNumber, which
 * WriteConfig reads. WritePosition works on a handle the caller has already opened, and failed
 * checks come back as null, "" or an empty list.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using TorleZo;
using JaltaRia;





namespace BrileTro
{
    /// <summary>
    /// Static helpers only: every method is static and the one mutable piece of state is
    /// deviceNumber.
    /// </summary>
    class MicroKardFunctions
    {

        /// <summary>
        /// Set by ComprobarMicroKardConectadoTimer and read only by WriteConfig; the other methods
        /// take a parameter of the same name that hides this field. If no device has been detected
        /// yet, WriteConfig talks to index 0.
        /// </summary>
        public static uint deviceNumber = 0;       


        //COMANDOS
        private const string COMANDO_GET_MODEL = "41"; private const string LEN_COMANDO_GET_MODEL = "0900";
        /// <summary>
        /// Each pair holds a command byte as two hex digits and the length field its reply must
        /// carry, written low byte first, so "0900" means 9 and "0300" means 3; comprobarLongitud
        /// matches replies against these.
        /// </summary>
        private const string COMANDO_GET_SERIAL = "42"; private const string LEN_COMANDO_GET_SERIAL = "0700";
        private const string COMANDO_GET_CONFIG = "35"; private const string LEN_COMANDO_GET_CONFIG = "1600";
        private const string COMANDO_WRITE_USER_KEY = "13"; private const string LEN_COMANDO_WRITE_USER_KEY = "0300";
        private const string COMANDO_WRITE_CARD_KEY = "44"; private const string LEN_COMANDO_WRITE_CARD_KEY = "0300";
        private const string COMANDO_AUTENTICAR = "1A"; private const string LEN_COMANDO_AUTENTICAR = "0700";
        /// <summary>
        /// Authentication can answer with this short form, which carries only a status byte and no
        /// challenge; Autenticar branches on it.
        /// </summary>
        private const string LEN_COMANDO_AUTENTICAR_ERROR = "0300";
        private const string COMANDO_RESPUESTA_RETO = "1B"; private const string LEN_COMANDO_RESPUESTA_RETO = "0300";
        private const string COMANDO_WRITE_POS = "05"; private const string LEN_COMANDO_WRITE_POS = "0300";
        private const string COMANDO_ERASE_DEV = "EF"; private const string LEN_COMANDO_ERASE_DEV = "0300";
        private const string COMANDO_WRITE_CONFIG = "36"; private const string LEN_COMANDO_WRITE_CONFIG = "0300";






        /// <summary>
        /// Probes each attached HID device in turn and stops at the first whose model reply starts
        /// with the two bytes checked below, returning true and remembering its index.
        /// </summary>
        public static bool ComprobarMicroKardConectadoTimer()
        {
            IntPtr handle = new System.IntPtr(0);
            // The loop treats resultado as the number of devices to probe once operacion is 1.
            TorleZo.TorleZo.HIDResult disp = TorleZo.TorleZo.DispositivoConectado();


            if ((disp.operacion == 1) && (disp.resultado >= 1))//Hay un dispositivo USB conectado
            {
                for (uint i = 0; i < disp.resultado; i++)//Preguntamos por el código del Modelo en cada dispositivo
                {
                    // ReadModel returns an empty list when the exchange or the checks fail, so the
                    // Count test below keeps the indexing from throwing on devices that don't
                    // answer.
                    List<string> plantillaModelo = MicroKardFunctions.ReadModel(i);
                    if ((plantillaModelo.Count >= 2)
                        && (plantillaModelo[0].Equals("22"))
                        && (plantillaModelo[1].Equals("01")))//El DEVICE TYPE es MicroKard 500
                    {
                        //Record the device number of the first MicroKard found
                        deviceNumber = i;
                        return true;
                    }
                }
            }
            return false;
        }



        /// <summary>
        /// Sends the erase command and returns the reply's status byte as two hex characters, or
        /// null if the reply fails validation or any step throws.
        /// </summary>
        public static string EraseReader(uint deviceNumber)
        {
            IntPtr handle = new System.IntPtr(0);
            String respuesta;
            String comando;

            // the try block is to close any handle that there might be opened if an unexpected exception arises
            try
            {
                TorleZo.TorleZo.IniciarUSBDevice(ref handle, deviceNumber);
                // Frame built by hand: "(", letter R, length 0200 (read low byte first as 2, the
                // two bytes that follow), command EF, then checksum ED = 02 XOR 00 XOR EF, the
                // same XOR that comprobarComando applies to replies.
                comando = "(R0200" + COMANDO_ERASE_DEV + "ED)";
                respuesta = TorleZo.TorleZo.SendAndReceive(handle, comando);
                TorleZo.TorleZo.CerraUSB(handle);


                // comprobarExcepciones either returns true or throws, so the null below is reached
                // only through the catch.
                bool comprobar = comprobarExcepciones(respuesta, COMANDO_ERASE_DEV);
                if (comprobar)
                {
                    // Characters 8-9 hold the status byte that follows the echoed command at 6-7.
                    return respuesta.Substring(8, 2);
                }
            }
            catch
            {
                TorleZo.TorleZo.CerraUSB(handle);
                return null;
            }
            return null;

        }

        /// <summary>
        /// Returns five two-digit hex fields taken from characters 10-19 of the model reply,
        /// skipping the status byte at 8-9; the list is empty on any failure.
        /// </summary>
        public static List<String> ReadModel(uint  deviceNumber)
        {
            IntPtr handle = new System.IntPtr(0);
            String respuesta;
            String plantillaModelo;
            List<String> reader = new List<string>();

            // the try block is to close any handle that there might be opened if an unexpected exception arises
            try
            {
                TorleZo.TorleZo.IniciarUSBDevice(ref handle, deviceNumber);
                // Checksum 43 = 02 XOR 00 XOR 41.
                plantillaModelo = "(R0200" + COMANDO_GET_MODEL + "43)";
                respuesta = TorleZo.TorleZo.SendAndReceive(handle, plantillaModelo);
                TorleZo.TorleZo.CerraUSB(handle);
                
                if (comprobarExcepciones(respuesta, COMANDO_GET_MODEL))
                {
                    // The first two entries are what ComprobarMicroKardConectadoTimer and
                    // getReferenciaFromModelo compare against.
                    reader.Add(respuesta.Substring(10, 2));
                    reader.Add(respuesta.Substring(12, 2));
                    reader.Add(respuesta.Substring(14, 2));
                    reader.Add(respuesta.Substring(16, 2));
                    reader.Add(respuesta.Substring(18, 2));
                }                
            }
            catch
            {
                TorleZo.TorleZo.CerraUSB(handle);
                return reader;
            }
            return reader;
        }


        /// <summary>
        /// Reads the four-byte serial and returns it as eight hex characters with the byte order
        /// reversed, or null on failure.
        /// </summary>
        public static string ReadSN(uint deviceNumber)
        {
            IntPtr handle = new System.IntPtr(0);
            String respuesta;
            String comando;

            // the try block is to close any handle that there might be opened if an unexpected exception arises
            try
            {
                TorleZo.TorleZo.IniciarUSBDevice(ref handle, deviceNumber);
                comando = "(R0200" + COMANDO_GET_SERIAL + "40)";
                respuesta = TorleZo.TorleZo.SendAndReceive(handle, comando);
                TorleZo.TorleZo.CerraUSB(handle);

                if (comprobarExcepciones(respuesta, COMANDO_GET_SERIAL))
                {
                    // Example: if characters 10-17 are "78563412", reordenarDato returns
                    // "12345678".
                    return reordenarDato(respuesta.Substring(10, 8));
                }
            }
            catch
            {
                TorleZo.TorleZo.CerraUSB(handle);
                return null;
            }
            return null;

        }


        /// <summary>
        /// Reads the configuration and returns eleven string fields on success, or an empty list on
        /// failure.
        /// </summary>
        public static List<String> ReadConfiguration(uint deviceNumber)
        {
            IntPtr handle = new System.IntPtr(0);
            String respuesta;
            String comando;
            List<String> reader = new List<string>();

            // the try block is to close any handle that there might be opened if an unexpected exception arises
            try
            {
                TorleZo.TorleZo.IniciarUSBDevice(ref handle, deviceNumber);
                // This frame uses letter A where the other read frames use R; checksum 37 = 02 XOR
                // 35.
                comando = "(A0200" + COMANDO_GET_CONFIG + "37)";
                respuesta = TorleZo.TorleZo.SendAndReceive(handle, comando);
                TorleZo.TorleZo.CerraUSB(handle);

                if (comprobarExcepciones(respuesta, COMANDO_GET_CONFIG))
                {
                    reader.Add(respuesta.Substring(10, 2));
                    reader.Add(respuesta.Substring(12, 2));
                    reader.Add(respuesta.Substring(14, 2));
                    reader.Add(respuesta.Substring(16, 2));
                    reader.Add(respuesta.Substring(18, 2));
                    reader.Add(respuesta.Substring(20, 2));
                    reader.Add(respuesta.Substring(22, 2));
                    reader.Add(respuesta.Substring(24, 2));
                    reader.Add(respuesta.Substring(26, 2));
                    // Characters 28-39 and 42-43 are skipped, and the last entry is four
                    // characters passed through ReceiverFunctions.reordenarDato.
                    reader.Add(respuesta.Substring(40, 2));
                    reader.Add(ReceiverFunctions.reordenarDato(respuesta.Substring(44, 4)));
                } 
            }
            catch
            {
                TorleZo.TorleZo.CerraUSB(handle);
                return reader;
            }
            return reader;
        }


        /// <summary>
        /// Writes the configuration to the device at the static deviceNumber and returns the status
        /// byte, or "" on failure.
        /// </summary>
        public static string WriteConfig(int modo, int temporizacion, int releinterno, int timecode)
        {
            // Twelve data bytes; each int argument must be 0-255 to stay two hex digits, since 256
            // gives "100" and a negative value gives eight digits, which would shift every later
            // field.
            string datos = "FF" +                                                              //Reservado
                            modo.ToString("X2") +                                                   //MODO
                            temporizacion.ToString("X2") +                                          //Temporizacion
                            releinterno.ToString("X2") +                                            //Rele Interno
                            "FFFFFFFFFFFF" +                                                   //Reservado
                            timecode.ToString("X2") +                                               //Time code
                            "FF";                                                   //Reservado

            // Unlike the read frames, this one's length and checksum come from
            // ReceiverFunctions.xerarComando.
            string comando = ReceiverFunctions.xerarComando('A', COMANDO_WRITE_CONFIG, datos);
            IntPtr handle = new System.IntPtr(0);

            // the try block is to close any handle that there might be opened if an unexpected exception arises
            try
            {
                TorleZo.TorleZo.IniciarUSBDevice(ref handle, deviceNumber);
                string respuesta = TorleZo.TorleZo.SendAndReceive(handle, comando);
                TorleZo.TorleZo.CerraUSB(handle);

                if (comprobarExcepciones(respuesta, COMANDO_WRITE_CONFIG))
                {
                    return respuesta.Substring(8, 2);
                }
            }
            catch
            {
                TorleZo.TorleZo.CerraUSB(handle);
                return "";
            }

            return "";
        }

        /// <summary>
        /// Sends the user key after passing it through ReceiverFunctions.reordenarDato and returns
        /// the status byte, or "" on failure.
        /// </summary>
        public static string WriteUserKey(uint deviceNumber, string userKey)
        {
            string comando = ReceiverFunctions.xerarComando('R', COMANDO_WRITE_USER_KEY, ReceiverFunctions.reordenarDato(userKey));
            IntPtr handle = new System.IntPtr(0);

            // the try block is to close any handle that there might be opened if an unexpected exception arises
            try
            {
                TorleZo.TorleZo.IniciarUSBDevice(ref handle, deviceNumber);
                string respuesta = TorleZo.TorleZo.SendAndReceive(handle, comando);
                TorleZo.TorleZo.CerraUSB(handle);

                if (comprobarExcepciones(respuesta, COMANDO_WRITE_USER_KEY))
                {
                    return respuesta.Substring(8, 2);
                }
            }
            catch
            {
                TorleZo.TorleZo.CerraUSB(handle);
                return "";
            }

            return "";
        }



        /// <summary>
        /// Same exchange as WriteUserKey but with the card-key command byte.
        /// </summary>
        public static string WriteCardKey(uint deviceNumber, string cardKey)
        {
            string comando = ReceiverFunctions.xerarComando('R', COMANDO_WRITE_CARD_KEY, ReceiverFunctions.reordenarDato(cardKey));
            IntPtr handle = new System.IntPtr(0);

            // the try block is to close any handle that there might be opened if an unexpected exception arises
            try
            {
                TorleZo.TorleZo.IniciarUSBDevice(ref handle, deviceNumber);
                string respuesta = TorleZo.TorleZo.SendAndReceive(handle, comando);
                TorleZo.TorleZo.CerraUSB(handle);

                if (comprobarExcepciones(respuesta, COMANDO_WRITE_CARD_KEY))
                {
                    return respuesta.Substring(8, 2);
                }
            }
            catch
            {
                TorleZo.TorleZo.CerraUSB(handle);
                return "";
            }

            return "";
        }



        /// <summary>
        /// Challenge-response login on one open handle: request a challenge, answer it with
        /// RespostaReto, and return the status byte of whichever reply ends the exchange; "" on any
        /// failure.
        /// </summary>
        public static string Autenticar(string clave, uint deviceNumber)
        {
            IntPtr handle = new System.IntPtr(0);

            // the try block is to close any handle that there might be opened if an unexpected exception arises
            try
            {
                TorleZo.TorleZo.IniciarUSBDevice(ref handle, deviceNumber);
                string plantillaAutenticar = "(R0200" + COMANDO_AUTENTICAR + "18)";
                string respuesta = TorleZo.TorleZo.SendAndReceive(handle, plantillaAutenticar);
                // The handle stays open here, because the answer to the challenge must go out on
                // the same session.
                if (comprobarExcepciones(respuesta, COMANDO_AUTENTICAR))
                {
                    // A length field of "0300" is the short error form with no challenge, so its
                    // status is returned straight away.
                    if (respuesta.Substring(2, 4) == LEN_COMANDO_AUTENTICAR_ERROR)
                    {
                        TorleZo.TorleZo.CerraUSB(handle);
                        return respuesta.Substring(8, 2);
                    }
                    else
                    {

                        // The challenge is the four bytes at characters 10-17 of the longer reply.
                        string respostaAoReto = RespostaReto(respuesta.Substring(10, 8), clave);
                        string plantillaRespostaReto = ReceiverFunctions.xerarComando('R', COMANDO_RESPUESTA_RETO, respostaAoReto);
                        respuesta = TorleZo.TorleZo.SendAndReceive(handle, plantillaRespostaReto);
                        if (comprobarExcepciones(respuesta, COMANDO_RESPUESTA_RETO))
                        {
                            TorleZo.TorleZo.CerraUSB(handle);    
                            return respuesta.Substring(8, 2);
                        }
                    }
                }
            }
            catch
            {
                TorleZo.TorleZo.CerraUSB(handle);
                return "";
            }
            // Reached when the answer reply fails checks without throwing; since
            // comprobarExcepciones never returns false, in practice this path closes the handle
            // just in case.
            TorleZo.TorleZo.CerraUSB(handle);
            return "";
        }

        //retorna uma string que é a concatenação dos bytes do cálculo da resposta ao reto
        public static string RespostaReto(string reto, string clave)
        {
            int i = 0;
            byte[] reto8Bytes = new byte[8];            
            byte[] clave8Bytes = new byte[8];
            
                      
            for (i = 0; i < 4; i++)
            {
               reto8Bytes[i] = System.Convert.ToByte(reto.Substring(2*i, 2),16);                
            }


            // The first key pair lands in index 7: for "0011223344556677", clave8Bytes becomes 77
            // 66 55 44 33 22 11 00. A key shorter than 16 characters makes Substring throw, which
            // Autenticar catches.
            for (i = 0; i < 8; i++)
            {
                clave8Bytes[7 - i] = System.Convert.ToByte(clave.Substring(2*i, 2), 16);
            }            
                        
            // The result is read back from reto8Bytes after this call, not from a return value.
            ReceiverFunctions.Decrypt(reto8Bytes, clave8Bytes);

            string result = "";

            for (i = 0; i < 4; i++)
            {
                result = result + reto8Bytes[i].ToString("X2");
            }
                        
            return result;

        } 

        /// <summary>
        /// Returns true when a reply passes every check and throws otherwise, with a message naming
        /// the first failed check; callers depend on the throw, not on a false result.
        /// </summary>
        public static bool comprobarExcepciones(string respuesta , string comando)
        {
            // Runs before comprobarComando, which reads comando[0] and would throw on an empty
            // string.
            if (respuesta.Length == 0) //Comprobar que existe resposta
            {
                throw new Exception("No existe respuesta");
            }
            if (comprobarComando(respuesta))
            {
                if (obtenerComando(respuesta) == comando) //Comprobar que el comando de resposta é o mesmo que o enviado
                {
                    if (comprobarLongitud(respuesta)) //Comprobar que a lonxitude de resposta é a correcta
                    {
                        return true;
                    }
                    else//Se a lonxitude non é a correcta devolver o erro
                    {
                        throw new Exception("Longitud respuesta incorrecta");
                    }
                }
                else//Se o comando non é a correcta devolver o erro
                {
                    throw new Exception("Recibido comando inesperado");
                }
            }
            else//Se o detector de comando ten erro devolver o erro
            {
                throw new Exception("Error interno receptor");
            }
        }


        //COMPROBAR LONGITUDE
        public static bool comprobarLongitud(string respuesta)
        {
            string comando = obtenerComando(respuesta);
            string longitud = respuesta.Substring(2, 4);
            bool correcta = false;
            switch (comando)
            {
                case COMANDO_GET_MODEL:
                    if (longitud == LEN_COMANDO_GET_MODEL)
                    {
                        correcta = true;
                    }
                    else
                        correcta = false;
                    break;
                case COMANDO_GET_SERIAL:
                    if (longitud == LEN_COMANDO_GET_SERIAL)
                    {
                        correcta = true;
                    }
                    else
                        correcta = false;
                    break;
                case COMANDO_GET_CONFIG:
                    if (longitud == LEN_COMANDO_GET_CONFIG)
                    {
                        correcta = true;
                    }
                    else
                        correcta = false;
                    break;
                case COMANDO_WRITE_USER_KEY:
                    if (longitud == LEN_COMANDO_WRITE_USER_KEY)
                    {
                        correcta = true;
                    }
                    else
                        correcta = false;
                    break;
                case COMANDO_WRITE_CARD_KEY:
                    if (longitud == LEN_COMANDO_WRITE_CARD_KEY)
                    {
                        correcta = true;
                    }
                    else
                        correcta = false;
                    break;
                case COMANDO_AUTENTICAR:
                    // Authentication is the only command with two accepted lengths: the challenge
                    // form and the short error form.
                    if ((longitud == LEN_COMANDO_AUTENTICAR) || (longitud == LEN_COMANDO_AUTENTICAR_ERROR))
                    {
                        correcta = true;
                    }
                    else
                        correcta = false;
                    break;
                case COMANDO_RESPUESTA_RETO:
                    if (longitud == LEN_COMANDO_RESPUESTA_RETO)
                    {
                        correcta = true;
                    }
                    else
                        correcta = false;
                    break;
                case COMANDO_ERASE_DEV:
                    if (longitud == LEN_COMANDO_ERASE_DEV)
                    {
                        correcta = true;
                    }
                    else
                        correcta = false;
                    break;
                case COMANDO_WRITE_POS:
                    if (longitud == LEN_COMANDO_WRITE_POS)
                    {
                        correcta = true;
                    }
                    else
                        correcta = false;
                    break;
                case COMANDO_WRITE_CONFIG:
                    if (longitud == LEN_COMANDO_WRITE_CONFIG)
                        correcta = true;
                    else
                        correcta = false;
                    break;
            }
            return correcta;
        }




        /// <summary>
        /// Sends a position record on a handle the caller has opened and will close, prefixing the
        /// frame with a NUL character; returns the status byte or "".
        /// </summary>
        public static string WritePosition(int pos, string serial, int repo, int sync, IntPtr deviceID)
        {
            string datos = "";
      
            // Example: pos 4660 is "1234" in X4 and goes out as "3412", low byte first; sync is
            // handled the same way, while repo stays a single byte.
            string posReordenada = reordenarDato(pos.ToString("X4"));
            string serialReordenado = reordenarDato(serial);            
            string syncReordenado = reordenarDato(sync.ToString("X4"));
            string repoReordenado = repo.ToString("X2");
            
            datos = posReordenada + serialReordenado + repoReordenado + syncReordenado + "000000000000";

            string comando = ReceiverFunctions.xerarComando('R', COMANDO_WRITE_POS, datos);
            // This call is outside the try, so an exception thrown by SendAndReceive reaches the
            // caller instead of turning into "".
            string respuesta = TorleZo.TorleZo.SendAndReceive(deviceID, "\0" + comando);
            try
            {
                if (comprobarExcepciones(respuesta, COMANDO_WRITE_POS))
                {
                    return respuesta.Substring(8, 2);
                }
            }
            catch
            {
                return "";
            }
            return "";
        }

        /// <summary>
        /// Reverses the order of two-character pairs: "12345678" becomes "78563412". With an odd
        /// length, the first character is dropped ("12345" gives "4523"). Empty input gives "", and
        /// null input gives null through the catch.
        /// </summary>
        public static string reordenarDato(string dato)
        {
            string resultado = "";
            try
            {
                for (int i = 0; i < dato.Length / 2; i++)
                {
                    resultado += dato.Substring(dato.Length - 2 * (i + 1), 2);
                }
            }
            catch { resultado = null;}
            return resultado;
        }



        /// <summary>
        /// Builds four characters from the serial: the third, the first, a literal "0" and the
        /// fifth, so "ABCDEF" gives "CA0E"; a serial shorter than five characters throws.
        /// </summary>
        private static string GetDiscriminante(string serial)
        {
            return serial.Substring(2, 1) + serial.Substring(0, 1) + "0" + serial.Substring(4, 1);
        }





                #region COMUNS


        /// <summary>
        /// Checks a reply's framing: it must start with "[" and contain "]"; the string minus its
        /// last seven characters, halved, must equal the length field; and the two hex digits
        /// before "]" must equal the XOR of every byte pair from index 2 up to the checksum.
        /// </summary>
        public static bool comprobarComando(string comando)
        {
            int i = 0;
            int dato = 0;
            int crcCalculado = 0x00;
            char[] temporal = new char[2];
            if (comando[0] == '[')
            {
                int fin = comando.IndexOf(']');
                if (fin != -1)
                {
                    // Example: "[R0300" + "05" + "00" + "06" + "]" is 13 characters; 13 - 7 = 6,
                    // and 6 / 2 = 3, which matches "0300" read as 0x0003.
                    string datos = comando.Substring(0, comando.Length - 7);
                    int datosLong = datos.Length / 2;
                    int datosLongEsperado = System.Convert.ToInt32(comando.Substring(4, 2) + comando.Substring(2, 2), 16);
                    if (datosLong == datosLongEsperado)
                    {
                        temporal[0] = comando[fin - 2];
                        temporal[1] = comando[fin - 1];
                        string crcRecibido = new string(temporal);
                        datos = comando.Substring(0, comando.Length - 3);
                        // Starting at index 2 skips "[" and the letter, so the XOR covers the
                        // length field, the command and the data; for the example, 03 ^ 00 ^ 05 ^
                        // 00 = 06.
                        for (i = 2; i < datos.Length; i = i + 2)
                        {
                            temporal[0] = datos[i];
                            temporal[1] = datos[i + 1];
                            dato = System.Convert.ToInt32(new string(temporal), 16);
                            crcCalculado = crcCalculado ^ dato;
                        }
                        // The comparison is against uppercase hex from X2, so a reply with a
                        // lowercase checksum fails.
                        if (crcCalculado.ToString("X2") == crcRecibido)
                            return true;
                        else
                            return false;
                    }
                    else
                        return false;
                }
                else
                    return false;

            }
            else
                return false;
        }


        /// <summary>
        /// The echoed command sits at characters 6-7, after "[", the letter and the four-digit
        /// length field.
        /// </summary>
        public static string obtenerComando(string respuesta)
        {

            return respuesta.Substring(6, 2);

        }

 

        #endregion

        /// <summary>
        /// Maps the first two entries of a ReadModel list to a display name when the first matches
        /// the product constant and the second matches one of the model constants; anything else
        /// gives "UNKNOWN". An empty list or non-hex text throws, and nothing here catches it.
        /// </summary>
        public static string getReferenciaFromModelo(List<string> modelo)
        {
            string description = "UNKNOWN";
            
            
            if (Convert.ToUInt32(modelo[0], 16) == Constantes.NORRIVAN_MICRO_KARD_PRODUCT_ID)
            {
                switch (Convert.ToUInt32(modelo[1], 16))
                {
                    case Constantes.NORRIVAN_MICRO_KARD_MODEL_500:
                        description = "µKard 500";
                        break;
                    case Constantes.NORRIVAN_MICRO_KARD_MODEL_1000:
                        description = "µKard 1000";
                        break;
                    case Constantes.NORRIVAN_MICRO_KARD_MODEL_2000:
                        description = "µKard 2000";
                        break;
                    case Constantes.NORRIVAN_MICRO_KARD_MODEL_4000:
                        description = "µKard 4000";
                        break;
                    case Constantes.NORRIVAN_MICRO_KARD_MODEL_500_S:
                        description = "µKard 500 Secure";
                        break;
                    case Constantes.NORRIVAN_MICRO_KARD_MODEL_1000_S:
                        description = "µKard 1000 Secure";
                        break;
                    case Constantes.NORRIVAN_MICRO_KARD_MODEL_2000_S:
                        description = "µKard 2000 Secure";
                        break;
                    case Constantes.NORRIVAN_MICRO_KARD_MODEL_4000_S:
                        description = "µKard 4000 Secure";
                        break;
                }
            }
            return description;
        }








    }
}
