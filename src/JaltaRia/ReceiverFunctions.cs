/*
 * Talks to a receiver over a serial port using a framed ASCII-hex protocol. Each operation builds
 * a request frame, either a fixed string or one from xerarComando, and opens the port, sends the
 * frame, waits for one reply and closes the port again. It then validates the reply with
 * comprobarExcepciones and cuts fields out of it at fixed character offsets. Validation checks the
 * bracketed envelope, the little-endian length field, the XOR checksum, that the echoed command is
 * the one sent, and the per-command length; any failure throws. Multi-byte values cross the wire
 * low byte first, so reordenarDato reverses byte order on the way in and out. Authentication and
 * key recovery use more than one exchange on one open port, while ReadPosition and WritePosition
 * neither open nor close the port, so their caller manages it.
 */
using System.Collections.Generic;
using System.IO.Ports;
using System;

namespace JaltaRia
{
    /// <summary>
    /// Every member is static and the class holds only constants, so each call depends only on its
    /// arguments and the port object passed in.
    /// </summary>
    class ReceiverFunctions
    {
        //COMANDOS
        private const string COMANDO_GET_CONFIG = "35";
        /// <summary>
        /// Each LEN_ constant is the reply's length field exactly as it appears in the frame: four
        /// hex characters, low byte first. So "1300" reads as 0x0013 = 19 bytes and "0300" as 3;
        /// comprobarLongitud compares them as strings.
        /// </summary>
        private const string LEN_COMANDO_GET_CONFIG = "1300";

        private const string COMANDO_GET_MODEL = "31";
        private const string LEN_COMANDO_GET_MODEL = "0900";

        private const string COMANDO_GET_MODEL_READER = "41";
        private const string LEN_COMANDO_GET_MODEL_READER = "0900";

        private const string COMANDO_GET_SERIAL = "32";
        private const string LEN_COMANDO_GET_SERIAL = "0700";

        private const string COMANDO_WRITE_SERIAL = "33";
        private const string LEN_COMANDO_WRITE_SERIAL = "0300";

        private const string COMANDO_WRITE_USER_KEY = "13";
        private const string LEN_COMANDO_WRITE_USER_KEY = "0300";

        private const string COMANDO_WRITE_MASTER_KEY = "34";
        private const string LEN_COMANDO_WRITE_MASTER_KEY = "0300";

        private const string COMANDO_WRITE_READER_KEY = "44";
        private const string LEN_COMANDO_WRITE_READER_KEY = "0300";

        private const string COMANDO_AUTENTICAR = "1A";
        private const string LEN_COMANDO_AUTENTICAR = "0700";
        /// <summary>
        /// Authentication is the only command with two accepted lengths: "0700" when the reply
        /// carries a challenge, "0300" when it carries only a status.
        /// </summary>
        private const string LEN_COMANDO_AUTENTICAR_ERROR = "0300";

        private const string COMANDO_RESPUESTA_RETO = "1B";
        private const string LEN_COMANDO_RESPUESTA_RETO = "0300";

        private const string COMANDO_WRITE_CONFIG = "36";
        private const string LEN_COMANDO_WRITE_CONFIG = "0300";

        private const string COMANDO_READ_POSITION = "04";
        private const string LEN_COMANDO_READ_POSITION = "2300";

        private const string COMANDO_WRITE_POS = "05";
        private const string LEN_COMANDO_WRITE_POS = "0300";

        private const string COMANDO_GET_NUM_USERS = "06";
        private const string LEN_COMANDO_GET_NUM_USERS = "0500";

        private const string COMANDO_RECUPERAR_CLAVE = "2A";
        private const string LEN_COMANDO_RECUPERAR_CLAVE = "0700";

        private const string COMANDO_RESPUESTA_RECUPERAR_CLAVE = "2B";
        /// <summary>
        /// "0B00" is 11 bytes; RespostaRecuperarClave compares the reply against this directly
        /// instead of going through comprobarLongitud.
        /// </summary>
        private const string LEN_COMANDO_RESPUESTA_RECUPERAR_CLAVE = "0B00";

        private const string COMANDO_RESET_RECEIVER = "B5";
        private const string LEN_COMANDO_RESET_RECEIVER = "0300";

        /// <summary>
        /// Same code as COMANDO_RESET_RECEIVER, so comprobarLongitud always checks a "B5" reply
        /// against LEN_COMANDO_RESET_RECEIVER; both lengths are "0300" anyway.
        /// </summary>
        private const string COMANDO_RESET_RECEIVER_CONFIRM = "B5";
        private const string LEN_COMANDO_RESET_RECEIVER_CONFIRM = "0300";

        private const string COMANDO_READ_SERIAL_READER = "42";
        private const string LEN_COMANDO_READ_SERIAL_READER = "0700";

        //CODIGOS DE CONTROL

        private const string RESPUESTA_CORRECTA = "00";
        /// <summary>
        /// Status codes sit at characters 8-9 of a reply and are read by obtenerRespuesta;
        /// RESPUESTA_CORRECTA ("00") is what ReadSerial and ReadSerialReader require before taking
        /// the serial.
        /// </summary>
        private const string LONGITUD_COMANDO_INCORRECTA = "01";
        private const string DATOS_INVALIDOS = "02";
        private const string COMANDO_DESCONOCIDO = "03";
        private const string COMANDO_BLOQUEADO = "08";
        private const string NO_AUTENTICADO = "09";
        private const string AUTENTICADO = "0A";
        private const string NO_MASTERKEY = "10";
        private const string NO_SERIAL = "11";
        private const string NO_USER_KEY = "12";

        /// <summary>
        /// Fai un envío dun comando para obtención de configuración
        /// </summary>
        /// <param name="serialPort1"></param>
        /// <returns></returns>
        public static List<string> ReadConfiguration(System.IO.Ports.SerialPort serialPort1)
        {

            // The fixed frame equals what xerarComando('A', "35", "") builds: "(A", the length
            // "0200" (no data bytes + 2), the command "35", and the checksum 02^00^35 = 37, then
            // ")". It starts with 'A' where the other requests use 'R'.
            SerialPortComm.OpenSerialPort(serialPort1);
            SerialPortComm.SendReceiver(serialPort1, "(A02003537)");
            string respuesta = SerialPortComm.Receive(serialPort1, 6000);
            SerialPortComm.CloseSerialPort(serialPort1);

            List<string> datos = new List<string>();

            // comprobarExcepciones either returns true or throws, so a bad reply surfaces as an
            // exception rather than as an empty list.
            if (comprobarExcepciones(respuesta, COMANDO_GET_CONFIG))
            {
                // Data starts at character 10, after the envelope start, the four length
                // characters, the command echo at 6-7 and the status at 8-9; each field is one
                // byte (two hex characters) unless noted.
                datos.Add(respuesta.Substring(10, 2)); //CanalApertura
                datos.Add(respuesta.Substring(12, 2)); //ModoFuncionamento
                datos.Add(respuesta.Substring(14, 2)); //TemporizacionDefecto
                datos.Add(respuesta.Substring(16, 2)); //BloqueoAlta
                datos.Add(respuesta.Substring(18, 2)); //Canal1
                datos.Add(respuesta.Substring(20, 2)); //Canal2
                datos.Add(respuesta.Substring(22, 2)); //Canal3
                datos.Add(respuesta.Substring(24, 2)); //Canal4
                datos.Add(respuesta.Substring(26, 2)); //Instalador
                datos.Add(respuesta.Substring(28, 2)); //ModoTempo
                datos.Add(respuesta.Substring(30, 2)); //master_table
                // The list order differs from the reply order. UTC (offset 40) is added before the
                // RF counter (offset 32, four characters) and the user count (offset 36), and
                // characters 38-39 are not read. Anything that indexes this list by position
                // depends on this order.
                datos.Add(respuesta.Substring(40, 2)); //UTC
                datos.Add(respuesta.Substring(32, 4)); //Contador RF
                datos.Add(respuesta.Substring(36, 2)); //number_users

            }

            return datos;
        }

        /// <summary>
        /// Fai un envío dun comando para obtención de modelo
        /// </summary>
        /// <param name="serialPort1"></param>
        /// <returns></returns>
        public static List<string> ReadModel(System.IO.Ports.SerialPort serialPort1)
        {

            SerialPortComm.OpenSerialPort(serialPort1);
            // Fixed frame with the checksum 02^00^31 = 33, the same value xerarComando would
            // compute.
            SerialPortComm.SendReceiver(serialPort1, "(R02003133)");
            string respuesta = SerialPortComm.Receive(serialPort1, 200);
            SerialPortComm.CloseSerialPort(serialPort1);

            List<string> datos = new List<string>();

            if (comprobarExcepciones(respuesta, COMANDO_GET_MODEL))
            {
                // Four single-byte fields in wire order; ReadReceiverModelString takes entry 0 as
                // the product ID and entry 1 as the model ID.
                datos.Add(respuesta.Substring(10, 2));
                datos.Add(respuesta.Substring(12, 2));
                datos.Add(respuesta.Substring(14, 2));
                datos.Add(respuesta.Substring(16, 2));
            }

            return datos;
        }

        /// <summary>
        /// Fai un envío dun comando para obtención de modelo de mando
        /// </summary>
        /// <param name="serialPort1"></param>
        /// <returns></returns>
        public static List<string> ReadModelReader(System.IO.Ports.SerialPort serialPort1)
        {

            SerialPortComm.OpenSerialPort(serialPort1);
            // Same layout as ReadModel but with command 41 (checksum 02^00^41 = 43), and the reply
            // is validated against COMANDO_GET_MODEL_READER.
            SerialPortComm.SendReceiver(serialPort1, "(R02004143)");
            string respuesta = SerialPortComm.Receive(serialPort1, 100);
            SerialPortComm.CloseSerialPort(serialPort1);

            List<string> datos = new List<string>();

            if (comprobarExcepciones(respuesta, COMANDO_GET_MODEL_READER))
            {
                datos.Add(respuesta.Substring(10, 2));
                datos.Add(respuesta.Substring(12, 2));
                datos.Add(respuesta.Substring(14, 2));
                datos.Add(respuesta.Substring(16, 2));
            }

            return datos;
        }

        // Función que devolve o serial
        public static string ReadSerial(System.IO.Ports.SerialPort serialPort1)
        {

            SerialPortComm.OpenSerialPort(serialPort1);
            // Fixed frame for command 32; checksum 02^00^32 = 30.
            SerialPortComm.SendReceiver(serialPort1, "(R02003230)");
            string respuesta = SerialPortComm.Receive(serialPort1, 6000);
            SerialPortComm.CloseSerialPort(serialPort1);

            // A reply that passes the frame checks but carries a status other than "00" yields
            // "00000000" instead of an exception, so callers see an all-zero serial.
            if (comprobarExcepciones(respuesta, COMANDO_GET_SERIAL) && obtenerRespuesta(respuesta) == RESPUESTA_CORRECTA)
            {
                // The serial is four bytes (eight hex characters) at offset 10, low byte first as
                // received.
                respuesta = respuesta.Substring(10, 8);
            }
            else
            {
                respuesta = "00000000";
            }

            // Reversing the byte order returns the serial most significant byte first: wire
            // "78563412" becomes "12345678".
            return reordenarDato(respuesta);
        }

        public static string ReadSerialReader(System.IO.Ports.SerialPort serialPort1)
        {

            // Built at run time instead of fixed: with empty data xerarComando yields "(R0200" +
            // "42" + checksum 02^00^42 = 40 + ")".
            string comando = xerarComando('R', COMANDO_READ_SERIAL_READER, "");

            SerialPortComm.OpenSerialPort(serialPort1);
            SerialPortComm.SendReceiver(serialPort1, comando);
            string respuesta = SerialPortComm.Receive(serialPort1, 6000);
            SerialPortComm.CloseSerialPort(serialPort1);

            if (comprobarExcepciones(respuesta, COMANDO_READ_SERIAL_READER) && obtenerRespuesta(respuesta) == RESPUESTA_CORRECTA)
            {
                respuesta = respuesta.Substring(10, 8);
            }
            else
            {
                respuesta = "00000000";
            }

            return reordenarDato(respuesta);
        }

        public static string WriteSerial(string serial, System.IO.Ports.SerialPort serialPort1)
        {
            // The serial goes out exactly as given, without reordenarDato. The length field is
            // characters/2 + 2, so an eight-character serial gives 6, sent as "0600".
            string aux = xerarComando('R', COMANDO_WRITE_SERIAL, serial);
            SerialPortComm.OpenSerialPort(serialPort1);
            SerialPortComm.SendReceiver(serialPort1, aux);
            string respuesta = SerialPortComm.Receive(serialPort1, 6000);
            SerialPortComm.CloseSerialPort(serialPort1);

            if (comprobarExcepciones(respuesta, COMANDO_WRITE_SERIAL))
            {
                // Returns the two-character status code from the reply, for example "00", rather
                // than a bool.
                return obtenerRespuesta(respuesta);
            }

            return "";
        }

        public static string WriteUserKey(string user_key, System.IO.Ports.SerialPort serialPort1)
        {

            // The user key is byte-reversed before framing, so the caller passes it most
            // significant byte first and the receiver gets it low byte first.
            string aux = xerarComando('R', COMANDO_WRITE_USER_KEY, reordenarDato(user_key));
            SerialPortComm.OpenSerialPort(serialPort1);
            SerialPortComm.SendReceiver(serialPort1, aux);
            string respuesta = SerialPortComm.Receive(serialPort1, 6000);
            SerialPortComm.CloseSerialPort(serialPort1);

            if (comprobarExcepciones(respuesta, COMANDO_WRITE_USER_KEY))
            {
                return obtenerRespuesta(respuesta);
            }

            return "";
        }

        public static string WriteMasterKey(string master_key, System.IO.Ports.SerialPort serialPort1)
        {

            // The master key is framed as given, with no byte reversal, unlike WriteUserKey.
            string aux = xerarComando('R', COMANDO_WRITE_MASTER_KEY, master_key);
            SerialPortComm.OpenSerialPort(serialPort1);
            SerialPortComm.SendReceiver(serialPort1, aux);
            string respuesta = SerialPortComm.Receive(serialPort1, 6000);
            SerialPortComm.CloseSerialPort(serialPort1);

            if (comprobarExcepciones(respuesta, COMANDO_WRITE_MASTER_KEY))
            {
                return obtenerRespuesta(respuesta);
            }

            return "";
        }

        /// <summary>
        /// Returns the status of the last reply read: that of the first reply when its length field
        /// is "0300", otherwise that of the answer to the challenge.
        /// </summary>
        public static string Autenticar(string clave, System.IO.Ports.SerialPort serialPort1)
        {
            //esta comprobado o 31-08-2015
            SerialPortComm.OpenSerialPort(serialPort1);
            // The port stays open across both exchanges below, so the challenge answer goes out in
            // the same session that received the challenge; checksum 02^00^1A = 18.
            SerialPortComm.SendReceiver(serialPort1, "(R02001A18)");
            string respuesta = SerialPortComm.Receive(serialPort1, 6000);
            

            try
            {
                if (comprobarExcepciones(respuesta, COMANDO_AUTENTICAR)) 
                {
                    // Se respota é 00 jéseque non hai clave de usuario
                    if (respuesta.Substring(2, 4) == LEN_COMANDO_AUTENTICAR_ERROR)
                    {
                        return obtenerRespuesta(respuesta);
                    }

                    // Faise o que toca se respota é 0A, 09, 08

                    string respostaReto = RespostaReto(respuesta.Substring(10, 8), clave);

                    // The challenge is the four bytes at offset 10 of a "0700" reply. RespostaReto
                    // turns it and the 16-character key into an eight-character answer. That
                    // answer becomes the data of a 1B frame whose length field is 4 + 2 = 6, sent
                    // as "0600".
                    string envioReto = xerarComando('R', COMANDO_RESPUESTA_RETO, respostaReto);

                    SerialPortComm.SendReceiver(serialPort1, envioReto);
                    respuesta = SerialPortComm.Receive(serialPort1, 6000);

                    // The answer's reply must echo 1B with length "0300"; its status code is what
                    // the caller receives.
                    if (comprobarExcepciones(respuesta, COMANDO_RESPUESTA_RETO))
                    {
                        SerialPortComm.CloseSerialPort(serialPort1);
                        // respota OK(está autenticado) 
                        return obtenerRespuesta(respuesta);
                    }
                }
            }
            finally
            {
                // Also on the "0300" reply and when a reply or the key throws, so that the port is
                // not left open.
                SerialPortComm.CloseSerialPort(serialPort1);
            }
            SerialPortComm.CloseSerialPort(serialPort1);
            return "";
        }

        /// <summary>
        /// The challenge's eight hex characters fill text[0..3] in the order given; text[4..7] stay
        /// zero and Decrypt never reads them. The 16-character key is loaded reversed, so
        /// "0011223344556677" puts 0x00 in key[7] and 0x77 in key[0]. Shorter strings throw from
        /// Substring, and non-hex characters throw FormatException.
        /// </summary>
        public static string RespostaReto(string reto, string clave)
        {
            int n = 0;
            byte[] text = new byte[8];
            byte[] key = new byte[8];
          	
            for (n = 0;n<4;n++)
            	text[n] = Convert.ToByte(reto.Substring(2*n,2),16);
    			
            for (n = 0;n<8;n++)
            	key[7-n] = Convert.ToByte(clave.Substring(2*n,2),16);
    			
            // Decrypt rewrites text in place; only its first four bytes change.
            Decrypt(text,key);
            
            string cadea = "";
            
            // The result is always eight uppercase hex characters, text[0] first.
            for (n = 0;n<4;n++)
            	cadea += text[n].ToString("X2");
            
            return cadea; 
        }

        public static string WriteConfig(string canalApertura, string modoFuncionamento, string temporizacionDefecto, string bloqueoAlta, string canal1, string canal2, string canal3, string canal4, string instalador, string modoTempo, System.IO.Ports.SerialPort serialPort1)
        {
            // The eleventh field, named after the user count, is always sent as the constant "00".
            string numUsuarios = RESPUESTA_CORRECTA;
            // Fields are joined without separators, so each must already be hex of the width the
            // receiver expects. With two characters each the data is 22 characters (11 bytes), and
            // the length field is 11 + 2 = 13, sent as "0D00".
            string datos = canalApertura + modoFuncionamento + temporizacionDefecto + bloqueoAlta + canal1 + canal2 + canal3 + canal4 + instalador + modoTempo + numUsuarios;
            string envioConfig = xerarComando('R',COMANDO_WRITE_CONFIG, datos);

            SerialPortComm.OpenSerialPort(serialPort1);
            SerialPortComm.SendReceiver(serialPort1, envioConfig);
            string respuesta = SerialPortComm.Receive(serialPort1, 6000);
            SerialPortComm.CloseSerialPort(serialPort1);

            if (comprobarExcepciones(respuesta, COMANDO_WRITE_CONFIG))
            {
                return obtenerRespuesta(respuesta);
            }
            return "";
        }

        /// <summary>
        /// The position is formatted as four hex digits and byte-reversed: pos 5 gives "0005", sent
        /// as "0500". Values above 0xFFFF produce five or more digits, and reordenarDato drops the
        /// leading digit of an odd count.
        /// </summary>
        public static List<string> ReadPosition(int pos, System.IO.Ports.SerialPort serialPort1)
        {
            
            string posicion = reordenarDato(pos.ToString("X4"));
            string comando = xerarComando('R', COMANDO_READ_POSITION, posicion);
            SerialPortComm.SendReceiver(serialPort1, comando);
            string respuesta = SerialPortComm.Receive(serialPort1, 6000);

            List<string> datos = new List<string>();

            if (comprobarExcepciones(respuesta, COMANDO_READ_POSITION))
            {
                // Reply data from offset 10 is: position (2 bytes), serial (3 bytes), channel,
                // sync counter (2 bytes), then four skipped characters (26-29), then mode, relay,
                // timing and state, one byte each. All fields stay in wire order, not reversed.
                datos.Add(respuesta.Substring(10, 4)); //Posición
                datos.Add(respuesta.Substring(14, 6)); //Serial
                datos.Add(respuesta.Substring(20, 2)); //Canal
                datos.Add(respuesta.Substring(22, 4)); // Contador de sincronización
                datos.Add(respuesta.Substring(30, 2)); // Modo
                datos.Add(respuesta.Substring(32, 2)); // Relé
                datos.Add(respuesta.Substring(34, 2)); // Temporización
                datos.Add(respuesta.Substring(36, 2)); //Estado


            }

            return datos;
        }

        /// <summary>
        /// The data is built in this order: position (reversed), serial (reversed), repo as one
        /// byte, sync counter (reversed), the discriminant, then canal, modo, relay and tempo as
        /// given. For example pos 5 and sync 0x0102 give "0500" and "0201". A repo above 255 gives
        /// three hex characters and shifts every later field.
        /// </summary>
        public static string WritePosition(int pos, string serial, int repo, int sync, string canal, string modo, string relay, string tempo, System.IO.Ports.SerialPort serialPort1)
        {
            string datos = "";

            string posicion = reordenarDato(pos.ToString("X4"));
            string Rserial = reordenarDato(serial);
            string sync1 = reordenarDato(sync.ToString("X4"));
            // The discriminant is taken from the byte-reversed serial, not from the argument as
            // passed in.
            string chave = GetDiscriminante(Rserial);
            string masterRepetida = repo.ToString("X2");


            datos = posicion + Rserial + masterRepetida + sync1 + chave + canal + modo + relay + tempo;

            string comando = xerarComando('R', COMANDO_WRITE_POS, datos);
            SerialPortComm.SendReceiver(serialPort1, comando);
            string respuesta = SerialPortComm.Receive(serialPort1, 6000);

            if (comprobarExcepciones(respuesta, COMANDO_WRITE_POS))
            {
                return obtenerRespuesta(respuesta);
            }
            
            return "";
        }

        /// <summary>
        /// Picks characters 2, 0, a literal '0' and character 4 of its argument: "78563412" gives
        /// '5', '7', '0', '3', so "5703". An argument shorter than five characters makes Substring
        /// throw.
        /// </summary>
        private static string GetDiscriminante(string serial)
        {
            string res = serial.Substring(2, 1) + serial.Substring(0, 1) + "0" + serial.Substring(4, 1);
            return res;
        }

        public static string GetNumUsers(System.IO.Ports.SerialPort serialPort1)
        {

            SerialPortComm.OpenSerialPort(serialPort1);
            // Fixed frame for command 06; checksum 02^00^06 = 04.
            SerialPortComm.SendReceiver(serialPort1, "(R02000604)");
            string respuesta = SerialPortComm.Receive(serialPort1, 6000);
            SerialPortComm.CloseSerialPort(serialPort1);

            if (comprobarExcepciones(respuesta, COMANDO_GET_NUM_USERS))
            {
                // Two bytes at offset 10, returned in wire order without reordenarDato.
                return respuesta.Substring(10, 4);
            }
            return "";
        }

        public static string RecuperarClave(System.IO.Ports.SerialPort serialPort1)
        {

            SerialPortComm.OpenSerialPort(serialPort1);

            // The same 2A request is sent twice on one open port, and each reply's four bytes at
            // offset 10 are read below. Fixed frame checksum 02^00^2A = 28.
            SerialPortComm.SendReceiver(serialPort1, "(R02002A28)"); 
            string respuesta1 = SerialPortComm.Receive(serialPort1, 6000);

            SerialPortComm.SendReceiver(serialPort1, "(R02002A28)");
            string respuesta2 = SerialPortComm.Receive(serialPort1, 6000);

            // ReadSerial opens and closes the port itself, so this close comes before that call.
            SerialPortComm.CloseSerialPort(serialPort1);

            // Lese o serial
            string serial = ReadSerial(serialPort1);

            // Both replies are validated only after ReadSerial has run, so an error from the
            // serial read surfaces before any error in these replies.
            if (comprobarExcepciones(respuesta1, COMANDO_RECUPERAR_CLAVE) && comprobarExcepciones(respuesta2, COMANDO_RECUPERAR_CLAVE))
            {
                //Temos a resposta dunha parte da clave 
                return reordenarDato(serial) + reordenarDato(respuesta1.Substring(10, 8)) + reordenarDato(respuesta2.Substring(10, 8));
            }
            return "";

        }

        /// <summary>
        /// The solution is framed as given in a 2B frame. The reply bypasses comprobarExcepciones,
        /// so neither its checksum nor its command echo is checked. With length "0B00" the method
        /// returns 16 characters from offset 8 (the status plus the next seven bytes); otherwise it
        /// returns only the two-character status. A reply shorter than ten characters throws from
        /// Substring.
        /// </summary>
        public static string RespostaRecuperarClave(string solucion, System.IO.Ports.SerialPort serialPort1)
        {
            //Esta comprobado o 04-09-2015
            string envioRespuesta = xerarComando('R', COMANDO_RESPUESTA_RECUPERAR_CLAVE, solucion);
            SerialPortComm.OpenSerialPort(serialPort1);
            SerialPortComm.SendReceiver(serialPort1, envioRespuesta);
            string respostaRecuperar = SerialPortComm.Receive(serialPort1, 6000);
            SerialPortComm.CloseSerialPort(serialPort1);

            if (respostaRecuperar.Substring(2, 4) == LEN_COMANDO_RESPUESTA_RECUPERAR_CLAVE)
            {
                return respostaRecuperar.Substring(8, 16);
            }


            return respostaRecuperar.Substring(8, 2);
        }

        public static string ResetReceiver(System.IO.Ports.SerialPort serialPort1)
        {

            SerialPortComm.OpenSerialPort(serialPort1);
            // Fixed frame with checksum 02^00^B5 = B7; this command waits 10000 for its reply,
            // longer than the others.
            SerialPortComm.SendReceiver(serialPort1, "(R0200B5B7)");
            string respuesta = SerialPortComm.Receive(serialPort1, 10000);
            SerialPortComm.CloseSerialPort(serialPort1);

            if (comprobarExcepciones(respuesta, COMANDO_RESET_RECEIVER))
            {
                return obtenerRespuesta(respuesta);
            }
            return "";
        }


        //lector
        public static string writeKeyLector(string readerKey, System.IO.Ports.SerialPort serialPort1)
        {
            // The reader key is framed as given; the reply must echo 44 with length "0300".
            string aux = xerarComando('R', COMANDO_WRITE_READER_KEY, readerKey);
            SerialPortComm.OpenSerialPort(serialPort1);
            SerialPortComm.SendReceiver(serialPort1, aux);
            string respuesta = SerialPortComm.Receive(serialPort1, 6000);
            SerialPortComm.CloseSerialPort(serialPort1);

            if (comprobarExcepciones(respuesta, COMANDO_WRITE_READER_KEY))
            {
                return obtenerRespuesta(respuesta);
            }
            return "";
        }


        //
        //  Entrada:
        //  char *buffer: buffer donde se aloja el mensaje 
        //  char *DKEY:   clave de descifrado
        // 
        // SALIDA:  
        //  char *buffer: mensaje descifrado


        public static void Decrypt(byte[] Buffer, byte[] DKEY)
        {
            byte z;
            int s;
            // The key index starts at byte 1 and steps down with wraparound, one byte per outer
            // pass: 1, 0, 7, 6, …, 2, then 1 again. 66 passes of 8 steps make 528 steps, each
            // using one key bit.
            int posxR = 1;
            int m, j, n;
    		
            for (n = 66; n > 0; n--)
            {
        	    // z shifts left after every step, so bit 7 of z, the only bit that matters in the
        	    // XOR below, is bit 7, then 6, down to 0 of the current key byte.
        	    z = DKEY[posxR];
		        posxR--;
	            if (posxR < 0) posxR += 8;
	            for(m = 8; m > 0; m--)
	            {
		            // Bits 6 and 1 of Buffer[3] pick one of four 8-bit constants; the shifts that
		            // follow decide which bit of that constant ends up at bit 7 of s.
		            if (BIT_TEST(Buffer[3], 6))
		            {
			            if (!BIT_TEST(Buffer[3], 1)) s = 58; else s = 92;
		            }
		            else
		            {
			            if (!BIT_TEST(Buffer[3], 1)) s = 116; else s = 46;
		            }
    				
		            // Bit 3 of Buffer[2] moves s up four places; the OR with j only touches low
		            // bits and never reaches bit 7. Bit 0 of Buffer[1] adds two more and bit 0 of
		            // Buffer[0] one more, for a total shift of 0 to 7. Bit 7 of s then holds bit
		            // (7 − shift) of the chosen constant, so a shift of 4+2+1 = 7 selects its bit
		            // 0.
		            if (BIT_TEST(Buffer[2], 3))
		            {
			            j = s / 16; // X>>4
			            s = (s << 4); // X<<4
			            s = s | j;
		            }
    				
		            if (BIT_TEST(Buffer[1], 0)) s = s << 2;
		            if (BIT_TEST(Buffer[0], 0)) s = s << 1;
    				
		            // Only bit 7 of s is used afterwards. The XOR folds in bit 7 of Buffer[1], of
		            // Buffer[3] and of z, the current key bit. s is an int and may exceed 255
		            // after the shifts, which is harmless since only 0x80 is tested.
		            s = s ^ Buffer[1] ^ Buffer[3] ^ z;
    				
		            // The four bytes act as one 32-bit register with Buffer[3] most significant.
		            // Each byte shifts left one place and takes the old top bit of the byte below
		            // it, and Buffer[0] takes bit 7 of s. Updating Buffer[3] first, then 2, 1 and
		            // 0, lets each byte read its lower neighbour before that neighbour shifts.
		            if ((Buffer[2] & 0x80) != 128)  
		            { 
			            Buffer[3] <<= 1;
		            }  // B3 <<1 
		            else 
		            {
			            Buffer[3] <<= 1;
			            Buffer[3] |= 1;
		            }
		            
		            if ((Buffer[1] & 0x80) != 128) 
		            {
			            Buffer[2] <<= 1;
		            } 
		            else 
		            {
			            Buffer[2] <<= 1;
			            Buffer[2] |= 1;
		            }
		            
		            if((Buffer[0] & 0x80) != 128) 
		            {
			            Buffer[1] <<= 1;
		            } 
		            else 
		            {
			            Buffer[1] <<= 1;
			            Buffer[1] |= 1;
		            }
		            
		            if((s & 0x80) != 128) 
		            {
			            Buffer[0] <<= 1;
		            } 
		            else 
		            {
			            Buffer[0] <<= 1;
			            Buffer[0] |= 1;
		            }
    				
		            // The cast keeps z to eight bits, so after eight steps the key byte's bits are
		            // used up and the next outer pass loads a fresh byte.
		            z = (byte)(z << 1 );
	            }
            }
        }

        /// <summary>
        /// True when bit y of x is set, counting bit 0 as the least significant; BIT_TEST(0x40, 6)
        /// is true.
        /// </summary>
        private static bool BIT_TEST(byte x, byte y)
        {
            return (x & (1 << y)) != 0;
        }

        /// <summary>
        /// Runs three checks in turn: envelope and checksum, then the command echo, then the
        /// per-command length. Each stage throws System.Exception with its own message, so the
        /// method never returns false. The order matters because obtenerComando and
        /// comprobarLongitud read fixed offsets that only make sense once the envelope check has
        /// passed.
        /// </summary>
        public static bool comprobarExcepciones(string respuesta, string comando)
        {
            if (comprobarComando(respuesta))
            {
                if (obtenerComando(respuesta) == comando)
                {
                    if (comprobarLongitud(respuesta))
                    {
                        return true;
                    }
                    else
                        throw new Exception("Longitud respuesta incorrecta");
                }
                else
                    throw new Exception("Recibido comando inesperado");    

            }
            else
                throw new Exception("Error interno receptor");

            
        }

        /// <summary>
        /// Characters 6-7 hold the command the receiver echoes back.
        /// </summary>
        public static string obtenerComando(string respuesta)
        {
            return respuesta.Substring(6, 2);
        }

        /// <summary>
        /// Characters 8-9 hold the status code.
        /// </summary>
        public static string obtenerRespuesta(string respuesta)
        {
            return respuesta.Substring(8, 2); 
        }

        /// <summary>
        /// Reads the echoed command and the four length characters at offset 2 and compares them
        /// with that command's LEN_ constant. A command not listed in the switch leaves flag false.
        /// The match is by string, so a lowercase "0b00" would not equal "0B00".
        /// </summary>
        public static bool comprobarLongitud(string respuesta)
        {

            string comando = obtenerComando(respuesta);
            string longitud = respuesta.Substring(2, 4);
            bool flag = false;

            switch (comando)
            {
                case COMANDO_GET_CONFIG:
                    if (longitud == LEN_COMANDO_GET_CONFIG)
                      flag = true;
                    else
                        flag = false;
                    break;
                case COMANDO_GET_MODEL:
                    if (longitud == LEN_COMANDO_GET_MODEL)
                     flag = true;
                    else
                        flag = false;
                    break;
                case COMANDO_GET_MODEL_READER:
                    if (longitud == LEN_COMANDO_GET_MODEL_READER)
                        flag = true;
                    else
                        flag = false;
                    break;
                case COMANDO_GET_SERIAL:
                    if (longitud == LEN_COMANDO_GET_SERIAL)
                     flag = true;
                    else
                        flag = false;
                    break;
                case COMANDO_WRITE_SERIAL:
                    if (longitud == LEN_COMANDO_WRITE_SERIAL)
                     flag = true;
                    else
                        flag = false;
                    break;
                case COMANDO_WRITE_USER_KEY:
                    if (longitud == LEN_COMANDO_WRITE_USER_KEY)
                     flag = true;
                    else
                        flag = false;
                    break;
                case COMANDO_WRITE_MASTER_KEY:
                    if (longitud == LEN_COMANDO_WRITE_MASTER_KEY)
                     flag = true;
                    else
                        flag = false;
                    break;
                case COMANDO_WRITE_READER_KEY:
                    if (longitud == LEN_COMANDO_WRITE_READER_KEY)
                        flag = true;
                    else
                        flag = false;
                    break;
                case COMANDO_AUTENTICAR:
                    if (longitud == LEN_COMANDO_AUTENTICAR || longitud == LEN_COMANDO_AUTENTICAR_ERROR)
                     flag = true;
                    else
                        flag = false;
                    break;
                case COMANDO_RESPUESTA_RETO:
                    if (longitud == LEN_COMANDO_RESPUESTA_RETO)
                     flag = true;
                    else
                        flag = false;
                    break;
                case COMANDO_WRITE_CONFIG:
                    if (longitud == LEN_COMANDO_WRITE_CONFIG)
                     flag = true;
                    else
                        flag = false;
                    break;
                case COMANDO_READ_POSITION:
                    if (longitud == LEN_COMANDO_READ_POSITION)
                     flag = true;
                    else
                        flag = false;
                    break;
                case COMANDO_WRITE_POS:
                    if (longitud == LEN_COMANDO_WRITE_POS)
                     flag = true;
                    else
                        flag = false;
                    break;
                case COMANDO_GET_NUM_USERS:
                    if (longitud == LEN_COMANDO_GET_NUM_USERS)
                     flag = true;
                    else
                        flag = false;
                    break;
                case COMANDO_RECUPERAR_CLAVE:
                    if (longitud == LEN_COMANDO_RECUPERAR_CLAVE)
                     flag = true;
                    else
                        flag = false;
                    break;
                case COMANDO_RESPUESTA_RECUPERAR_CLAVE:
                    if (longitud == LEN_COMANDO_RESPUESTA_RECUPERAR_CLAVE)
                     flag = true;
                    else
                        flag = false;
                    break;
                case COMANDO_RESET_RECEIVER:
                    if (longitud == LEN_COMANDO_RESET_RECEIVER)
                     flag = true;
                    else
                        flag = false;
                    break;
                case COMANDO_READ_SERIAL_READER:
                    if (longitud == LEN_COMANDO_READ_SERIAL_READER)
                        flag = true;
                    else
                        flag = false;
                    break;

            }
            return flag;
        }

        public static bool comprobarComando(string comando)
        {
            // Comprobamos se hai ] (sempre ten que empezar por [): para chequear 
            // as comunicacions entre receptor-usb e usb-pc
            // cabeceira[xx][XX][XX][XX][XX][XX]comando+datos[XX][CRC]cola
            // Ex: [FF][04][XX][01][XX][FF][CRC]
            int n = 0;
            // The reply must start with '[' and contain ']'. Everything but its last seven
            // characters, halved, must equal the length field read little-endian: characters 4-5
            // are the high byte and 2-3 the low, so "0300" gives 3. An empty string throws at
            // comando[0] instead of returning false.
            int m = 0;
            int crc = 0;
            char[] buffer= new char[2];
            string subs;
            
            if (comando[0] == '[')
            {
                int indice = comando.IndexOf(']');
                if (indice != -1)
                {
                    //A partires de ] ata atras tes que ter "size*2" carácteres
                    //8 carácteres cabeceira (1[]1[]1[]1[])  1[]-> direccion destino 
                    //2 cabeceira/ 2 comando + (tamaño * 2) +1[]1[]1[]
                    subs = comando.Substring(0, comando.Length - 7); 
                    int tamanhoMedido = subs.Length / 2;
                    int recebido = Convert.ToInt32(comando.Substring(4, 2) + comando.Substring(2, 2), 16);
                    if (tamanhoMedido == recebido)
                    {
                        //Comprobación do CRC
                        buffer[0] = comando[indice - 2];
                        buffer[1] = comando[indice - 1];
                        string crcRecebido = new string(buffer);

                        //Sumamos as cabeceira e o cmd+datos menos o CRC
                        subs = comando.Substring(0, comando.Length - 3);

                        for (n = 2; n < subs.Length; n = n + 2)
                        {
                            buffer[0] = subs[n];
                            buffer[1] = subs[n + 1];
                            m = Convert.ToInt32(new string(buffer), 16);
                            crc = crc ^ m;
                        }
                        string crcConxerado = crc.ToString("X2");
                        // Both checksums are written to the console on every check.
                        Console.WriteLine(crcConxerado);
                        Console.WriteLine(crcRecebido);
                        if (crcConxerado == crcRecebido)
                            return true;
                        else
                        {
                            return false;
                        }

                    }
                    else
                    {
                        return false;
                    }
                }
                else
                    return false;

            }
            else
                return false;

        }

        /// <summary>
        /// Builds "(" + letra + length (low byte, then high byte) + command + data + checksum +
        /// ")". The length is data characters/2 + 2, so empty data gives "0200" and eight data
        /// characters give "0600". The checksum XORs every hex pair after "(" and the letter, which
        /// covers the length, command and data. Null data, odd-length data (the last pair runs off
        /// the end) or non-hex characters all make it return "0" instead of a frame.
        /// </summary>
        public static string xerarComando(char letra, string comandoexec, string datos)
        {

            int m, crc;
   
            crc = 0;
            string subs = "";

            char[] buffer = new char[2];
            int valor = 0;

            try
            {
                subs = "(" + letra;

                valor = (datos.Length / 2) + 2;
                String hex = valor.ToString("X4");

                // X4 gives four digits, high byte first. LO takes the last two digits and HI the
                // first two, so the frame carries the low byte first: 6 becomes "0006", sent as
                // "06" + "00".
                String LO = hex[2].ToString() + hex[3].ToString();
                String HI = hex[0].ToString() + hex[1].ToString();

                subs = subs + LO + HI + comandoexec + datos;// +CRC 

                for (m = 2; m < subs.Length; m = m + 2)
                {

                    buffer[0] = subs[m];
                    buffer[1] = subs[m + 1];

                    valor = Convert.ToInt32(new string(buffer), 16);
                    crc = crc ^ valor;
                }

                return (subs + crc.ToString("X2") + ")");
            }
            catch
            { }

            return "0";
        }

        /// <summary>
        /// Reverses the order of two-character pairs: "12345678" becomes "78563412", and applying
        /// it twice gives back the input. An odd length drops the first character ("ABC" becomes
        /// "BC"), empty input gives "", and null makes dato.Length throw, so the method returns
        /// null.
        /// </summary>
        public static string reordenarDato(string dato)
        {
            string aux = "";

            try
            {
                for (int i = 0; i < (dato.Length / 2); i++)
                {
                    aux = aux + dato.Substring(dato.Length - (2 * (i + 1)), 2);
                }
            }
            catch
            {
                aux = null;
            }
            return aux;
        }

        /// <summary>
        /// Devolve o tipo de produto e o modelo do receptor nas dúas primeiras posicións da lista [prodTYPE, modelTYPE]
        /// </summary>
        /// <param name="serialPort1">Port onde está conectado o receptor</param>
        /// <returns>list<string></returns>
        public static List<string> ReadReceiverModelString(System.IO.Ports.SerialPort serialPort1)
        {
            // ReadModel either throws or returns four entries, so indexes 0 and 1 are in range.
            List<string> info = ReadModel(serialPort1);
            // The product and model bytes are parsed as hex, as they travel. Only entries 0 and 1
            // are replaced; entries 2 and 3 keep the raw reply.
            byte productID = Convert.ToByte(info[0], 16);
            // Product IDs come from Constantes. In the model byte, the high nibble names the code
            // type (0 evolving HCS, 1 fixed, 2 KODE) and the low nibble the output layout, so
            // RxPlug 0x12 is the two-output plug with fixed code. Unlisted model bytes give
            // "Modelo desconocido", and an unknown product also clears entry 1.
            switch (productID)
            {
                case Constantes.NORRIVAN_RXPLUG_PRODUCT_ID:
                    info[0] = "Norrivan RxPlug";
                    switch (Convert.ToByte(info[1], 16))
                    {
                        case 0x00:
                            info[1] = "Enchufable 1 salida con código HCS EVOLUTIVO";
                            break;
                        case 0x10:
                            info[1] = "Enchufable 1 salida con código HCS FIJO (FIX)";
                            break;
                        case 0x20:
                            info[1] = "Enchufable 1 salida con código KODE";
                            break;
                        case 0x02:
                            info[1] = "Enchufable 2 salidas con código HCS EVOLUTIVO";
                            break;    
                        case 0x12:
                            info[1] = "Enchufable 2 salidas con código HCS FIJO (FIX)";
                            break;
                        case 0x22:
                            info[1] = "Enchufable 2 salidas con código KODE";
                            break;
                        case 0x01:
                            info[1] = "RELÉ con código HCS EVOLUTIVO";
                            break;
                        case 0x11:
                            info[1] = "RELÉ con código HCS FIJO (FIX)";
                            break;
                        case 0x21:
                            info[1] = "RELÉ con código KODE";
                            break;
                        default:
                            info[1] = "Modelo desconocido";
                            break;
                    }
                    break;
                // For Smart 2 a low nibble n means n + 1 relays, so 0x23 is four relays with KODE.
                case Constantes.NORRIVAN_SMART2_PRODUCT_ID:
                    info[0] = "Norrivan Smart 2";
                    switch (Convert.ToByte(info[1], 16))
                    {
                        case 0x00:
                            info[1] = "1 RELÉ con código HCS EVOLUTIVO";
                            break;
                        case 0x10:
                            info[1] = "1 RELÉ con código HCS FIJO (FIX)";
                            break;
                        case 0x20:
                            info[1] = "1 RELÉ con código KODE";
                            break;
                        case 0x01:
                            info[1] = "2 RELÉS con código HCS EVOLUTIVO";
                            break;
                        case 0x11:
                            info[1] = "2 RELÉS con código HCS FIJO (FIX)";
                            break;
                        case 0x21:
                            info[1] = "2 RELÉS con código KODE";
                            break;
                        case 0x02:
                            info[1] = "3 RELÉS con código HCS EVOLUTIVO";
                            break;
                        case 0x12:
                            info[1] = "3 RELÉS con código HCS FIJO (FIX)";
                            break;
                        case 0x22:
                            info[1] = "3 RELÉS con código KODE";
                            break;
                        case 0x03:
                            info[1] = "4 RELÉS con código HCS EVOLUTIVO";
                            break;
                        case 0x13:
                            info[1] = "4 RELÉS con código HCS FIJO (FIX)";
                            break;
                        case 0x23:
                            info[1] = "4 RELÉS con código KODE";
                            break;
                        default:
                            info[1] = "Modelo desconocido";
                            break;
                    }
                    break;
                default:
                    info[0] = "Producto desconocido";
                    info[1] = "";
                    break;
            }
            return info;
        }
        /// <summary>
        /// Uses the same tables as ReadReceiverModelString but takes two hex strings and never
        /// touches the port, always returning exactly two entries. Convert.ToByte throws on non-hex
        /// text or a value above FF. modelID is parsed only when the product is known.
        /// </summary>
        public static List<string> ReceiverModelStringByID(string ProductID, string modelID)
        {
            List<string> info = new List<string>();
            info.Add("");
            info.Add("");
            byte productID = Convert.ToByte(ProductID, 16);
            switch (productID)
            {
                case Constantes.NORRIVAN_RXPLUG_PRODUCT_ID:
                    info[0] = "Norrivan RxPlug";
                    switch (Convert.ToByte(modelID, 16))
                    {
                        case 0x00:
                            info[1] = "Enchufable 1 salida con código HCS EVOLUTIVO";
                            break;
                        case 0x10:
                            info[1] = "Enchufable 1 salida con código HCS FIJO (FIX)";
                            break;
                        case 0x20:
                            info[1] = "Enchufable 1 salida con código KODE";
                            break;
                        case 0x02:
                            info[1] = "Enchufable 2 salidas con código HCS EVOLUTIVO";
                            break;
                        case 0x12:
                            info[1] = "Enchufable 2 salidas con código HCS FIJO (FIX)";
                            break;
                        case 0x22:
                            info[1] = "Enchufable 2 salidas con código KODE";
                            break;
                        case 0x01:
                            info[1] = "RELÉ con código HCS EVOLUTIVO";
                            break;
                        case 0x11:
                            info[1] = "RELÉ con código HCS FIJO (FIX)";
                            break;
                        case 0x21:
                            info[1] = "RELÉ con código KODE";
                            break;
                        default:
                            info[1] = "Modelo desconocido";
                            break;
                    }
                    break;
                case Constantes.NORRIVAN_SMART2_PRODUCT_ID:
                    info[0] = "Norrivan Smart 2";
                    switch (Convert.ToByte(modelID, 16))
                    {
                        case 0x00:
                            info[1] = "1 RELÉ con código HCS EVOLUTIVO";
                            break;
                        case 0x10:
                            info[1] = "1 RELÉ con código HCS FIJO (FIX)";
                            break;
                        case 0x20:
                            info[1] = "1 RELÉ con código KODE";
                            break;
                        case 0x01:
                            info[1] = "2 RELÉS con código HCS EVOLUTIVO";
                            break;
                        case 0x11:
                            info[1] = "2 RELÉS con código HCS FIJO (FIX)";
                            break;
                        case 0x21:
                            info[1] = "2 RELÉS con código KODE";
                            break;
                        case 0x02:
                            info[1] = "3 RELÉS con código HCS EVOLUTIVO";
                            break;
                        case 0x12:
                            info[1] = "3 RELÉS con código HCS FIJO (FIX)";
                            break;
                        case 0x22:
                            info[1] = "3 RELÉS con código KODE";
                            break;
                        case 0x03:
                            info[1] = "4 RELÉS con código HCS EVOLUTIVO";
                            break;
                        case 0x13:
                            info[1] = "4 RELÉS con código HCS FIJO (FIX)";
                            break;
                        case 0x23:
                            info[1] = "4 RELÉS con código KODE";
                            break;
                        default:
                            info[1] = "Modelo desconocido";
                            break;
                    }
                    break;
                default:
                    info[0] = "Producto desconocido";
                    info[1] = "";
                    break;
            }
            return info;
        }

        /// <summary>
        /// Takes the code family from the model byte's high nibble: 0x0_ is "HCS", 0x1_ "FIX" and
        /// 0x2_ "KODE". This holds only for the low nibbles each product lists, 0-2 for RxPlug and
        /// 0-3 for Smart 2. Anything else, including an unknown product, returns "", so 0x13 gives
        /// "" for RxPlug but "FIX" for Smart 2.
        /// </summary>
        public static string ReadReceiverCode(byte productID, byte modelID)
        {
            string code = "";

            //RXPLUG
            if (productID == Constantes.NORRIVAN_RXPLUG_PRODUCT_ID)
            {
                switch (modelID)
                {
                    case 0x00:
                    case 0x01:
                    case 0x02:
                        code = "HCS";
                        break;
                    case 0x10:
                    case 0x11:
                    case 0x12:
                        code = "FIX";
                        break;
                    case 0x20:
                    case 0x21:
                    case 0x22:
                        code = "KODE";
                        break;
                    default:
                        code = "";
                        break;
                }
            } 

            //SMART2
            if (productID == Constantes.NORRIVAN_SMART2_PRODUCT_ID)
            {
                switch (modelID)
                {
                    case 0x00:
                    case 0x01:
                    case 0x02:
                    case 0x03:
                        code = "HCS";
                        break;
                    case 0x10:
                    case 0x11:
                    case 0x12:
                    case 0x13:
                        code = "FIX";
                        break;
                    case 0x20:
                    case 0x21:
                    case 0x22:
                    case 0x23:
                        code = "KODE";
                        break;
                    default:
                        code = "";
                        break;
                }
                
            }

            return code;


        }
    }
}
