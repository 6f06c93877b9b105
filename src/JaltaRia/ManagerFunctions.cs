/*
 * Talks to a device over a serial port by request and reply: each static method sends fixed
 * command strings, reads the reply as text and turns characters at fixed positions into a string,
 * a number or an array of flags. Most methods open the given port, send, receive with a 6000
 * timeout and close the port again, so each call stands alone. Several methods resend the command
 * once when the first reply is a short answer such as "[v0000]" or "[s0000]", and keep only the
 * second reply. The two update-command methods use SerialPort.serialPortManager without opening or
 * closing it, and wait 750 instead. A reply too short for the positions read makes Substring throw
 * unless a length check comes first.
 */
using System;
using System.IO.Ports;

namespace JaltaRia
{
    /// <summary>
    /// Has no state of its own: every method is static and gets everything from its arguments and
    /// the replies it reads.
    /// </summary>
    class ManagerFunctions
    {
        #region COMANDOS v1.0.0
        public static String LeerModelo(System.IO.Ports.SerialPort serialPort1)
        {
            SerialPortComm.OpenSerialPort(serialPort1);
            SerialPortComm.SendReceiver(serialPort1, "(R02001012)");
            String modelo = SerialPortComm.Receive(serialPort1, 6000);
            SerialPortComm.CloseSerialPort(serialPort1);
            // Takes characters 10 through 23, so the reply needs at least 24 characters or
            // Substring throws.
            return modelo.Substring(10, 14);
        }

        public static int EnviarComandoActualizacion(System.IO.Ports.SerialPort serialPort1, string comando)
        {
            // Neither opens nor closes the port, so SerialPort.serialPortManager is used in
            // whatever state the caller left it, and it stays open for the next command.
            SerialPortComm.SendReceiver(SerialPort.serialPortManager, comando);
            String salidaComando = SerialPortComm.Receive(SerialPort.serialPortManager, 750);

            // "[e" gives 3, whatever the length of the error reply. Otherwise the reply needs at
            // least 8 characters: the status byte after "03000E" gives 0, 1 or 2, and anything
            // else gives -1.
            if (salidaComando.Substring(0, 2) == "[e")
            {
                return 3;
            }
            else if (salidaComando.Substring(2, 6) == "03000E" && salidaComando.Substring(8, 2) == "01")
            {
                return 1;
            }
            else if (salidaComando.Substring(2, 6) == "03000E" && salidaComando.Substring(8, 2) == "02")
            {
                return 2;
            }
            else if (salidaComando.Substring(2, 6) == "03000E" && salidaComando.Substring(8, 2) == "00")
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// Decodes the reply like EnviarComandoActualizacion but expects "03000C" at characters
        /// 2–7. For example, "03000C" there followed by "02" at 8–9 returns 2.
        /// </summary>
        public static int EnviarComandoActualizacion2018(System.IO.Ports.SerialPort serialPort1, string comando)
        {
            SerialPortComm.SendReceiver(SerialPort.serialPortManager, comando);
            String salidaComando = SerialPortComm.Receive(SerialPort.serialPortManager, 750);
            // An error reply starting "[e" returns 3 at any length, but any other reply shorter
            // than 10 characters throws at one of the Substring calls.
            if (salidaComando.Substring(0, 2) == "[e")
            {
                return 3;
            }
            else if (salidaComando.Substring(2, 6) == "03000C" && salidaComando.Substring(8, 2) == "01")
            {
                return 1;
            }
            else if (salidaComando.Substring(2, 6) == "03000C" && salidaComando.Substring(8, 2) == "02")
            {
                return 2;
            }
            else if (salidaComando.Substring(2, 6) == "03000C" && salidaComando.Substring(8, 2) == "00")
            {
                return 0;
            }
            else
            {
                return -1;
            }
        }

        public static String ComprobarMULTI(System.IO.Ports.SerialPort serialPort1)
        {
            // Open, send, receive and close are all inside the try, so a failure at any of these
            // steps returns "NO MANAGER" instead of throwing.
            try
            {
                SerialPortComm.OpenSerialPort(serialPort1);
                SerialPortComm.SendReceiver(serialPort1, "(V0000)");
                String comparar = SerialPortComm.Receive(serialPort1, 6000);
                SerialPortComm.CloseSerialPort(serialPort1);
                
                // Equals compares the whole string, so a reply with any extra character, including
                // a trailing one, falls through to "VACIO".
                if (comparar.Equals("[v0000]"))
                {
                    return "MULTI";
                }
                else if (comparar.Equals("[s0000]"))
                {
                    return "SIMPLY";
                }
                else
                {
                    return "VACIO";
                }
            }

            catch { return "NO MANAGER"; }
        }

        //modo bootloader Multi
        public static String MULTImodoBootloader(System.IO.Ports.SerialPort serialPort1)
        {
            SerialPortComm.OpenSerialPort(serialPort1);
            SerialPortComm.SendReceiver(serialPort1, "(M02000D0F)");
            String salidaComando = SerialPortComm.Receive(serialPort1, 6000);
            SerialPortComm.CloseSerialPort(serialPort1);
            // The special case is needed because "[m0300000300]" has "03" at characters 8–9, and
            // the general branch would return that. Any other reply must be at least 10 characters
            // long.
            if (salidaComando == "[m0300000300]")
            {
                return "00";
                
            }
            else
            {
                return salidaComando.Substring(8, 2);
            }
        }

        //modo bootloader Simply
        public static String SIMPLYmodoBootloader(System.IO.Ports.SerialPort serialPort1)
        {
            SerialPortComm.OpenSerialPort(serialPort1);
            SerialPortComm.SendReceiver(serialPort1, "(S02000D0F)");
            String salidaComando = SerialPortComm.Receive(serialPort1, 6000);
            SerialPortComm.CloseSerialPort(serialPort1);
            // Same as MULTImodoBootloader with the "[s" prefix: the exact acknowledgement maps to
            // "00" rather than the "03" at 8–9.
            if (salidaComando == "[s0300000300]")
            {
                return "00";

            }
            else
            {
                return salidaComando.Substring(8, 2);
            }
        }

        //************* comando para consultar la marca mediante el nº de serie
        public static String ComprobarEVO(System.IO.Ports.SerialPort serialPort1)
        {
            SerialPortComm.OpenSerialPort(serialPort1);
            SerialPortComm.SendReceiver(serialPort1, "(A0300210022)");
            String comparar = SerialPortComm.Receive(serialPort1, 6000);
            SerialPortComm.CloseSerialPort(serialPort1);

            // Returns characters 8–9 of the raw reply without checking them, so a reply under 10
            // characters throws.
            return comparar.Substring(8, 2);
            
        }
        #endregion

        #region Comandos Multi / Simply Grande
        public static String EnviarProgramacion(String comando, System.IO.Ports.SerialPort serialPort1)
        {
            SerialPortComm.OpenSerialPort(serialPort1);
            SerialPortComm.SendReceiver(serialPort1, comando);
            String salidaComando = SerialPortComm.Receive(serialPort1, 6000);
            // Either short acknowledgement triggers exactly one resend on the still-open port, and
            // only the second reply is kept.
            if (salidaComando == "[s0000]" || salidaComando == "[v0001]")
            {
                SerialPortComm.SendReceiver(serialPort1, comando);
                salidaComando = SerialPortComm.Receive(serialPort1, 6000);
            }

            SerialPortComm.CloseSerialPort(serialPort1);

            // A reply shorter than 10 characters is reported as "01" instead of throwing; for
            // example, "[s0000]" after the resend has 7 characters and gives "01".
            if (salidaComando.Length < 10)
            {
                return "01";
            }
            return salidaComando.Substring(8, 2);
        }

        public static int GetTipoMULTI(System.IO.Ports.SerialPort serialPort1)
        {
            int tipo = -1;
            SerialPortComm.OpenSerialPort(serialPort1);
            SerialPortComm.SendReceiver(serialPort1, "(M02000103)");
            String salidaComando = SerialPortComm.Receive(serialPort1, 6000);
            // Two reply formats are handled. The exact "[m0300000300]" leads to a second query
            // whose reply carries the type as one decimal digit. Any other reply is read as two
            // swapped hex bytes.
            if (salidaComando == "[m0300000300]")
            {
                SerialPortComm.SendReceiver(serialPort1, "(M02000B09)");
                salidaComando = SerialPortComm.Receive(serialPort1, 6000);
                // A second reply shorter than 8 characters throws here, and then the port is not
                // closed.
                if (salidaComando.Substring(0, 8) == "[m03000B")
                {
                    // Convert.ToInt32 on a one-character string parses decimal, so '7' gives 7 and
                    // a non-digit throws FormatException.
                    tipo = Convert.ToInt32(salidaComando.Substring(8, 1));
                }
                SerialPortComm.CloseSerialPort(serialPort1);
            }
            else
            {
                if (salidaComando == "[v0000]")
                {
                    SerialPortComm.SendReceiver(serialPort1, "(W02000103)");
                    salidaComando = SerialPortComm.Receive(serialPort1, 6000);
                }
                SerialPortComm.CloseSerialPort(serialPort1);
                // The two hex bytes arrive low byte first and are swapped before parsing. For
                // example, "34" at 10–11 and "12" at 12–13 give 0x1234 = 4660. A shorter reply
                // leaves -1.
                if (salidaComando.Length >= 14)
                    tipo = Convert.ToInt32(salidaComando.Substring(12, 2) + salidaComando.Substring(10, 2), 16);
            }

            return tipo;
        }

        public static String GetNumeroSerieMULTI(System.IO.Ports.SerialPort serialPort1)
        {
            String nSerie;
            SerialPortComm.OpenSerialPort(serialPort1);
            SerialPortComm.SendReceiver(serialPort1, "(W02000507)");
            String salidaComando = SerialPortComm.Receive(serialPort1, 6000);
            // Waits 50 ms before resending, unlike EnviarProgramacion, which resends at once.
            if (salidaComando == "[v0000]")
            {
                System.Threading.Thread.Sleep(50);
                SerialPortComm.SendReceiver(serialPort1, "(W02000507)");
                salidaComando = SerialPortComm.Receive(serialPort1, 6000);
            }

            SerialPortComm.CloseSerialPort(serialPort1);
            // Needs more than 18 characters, meaning at least 19, so that characters 10–17 exist.
            // A shorter reply gives an empty string rather than an exception.
            if (salidaComando.Length > 18)
            {
                nSerie = ReceiverFunctions.reordenarDato(salidaComando.Substring(10, 8));
                return nSerie;
            }
            return "";
        }

        public static bool[] GetEstadoMulti(System.IO.Ports.SerialPort serialPort1)
        {
            SerialPortComm.OpenSerialPort(serialPort1);
            SerialPortComm.SendReceiver(serialPort1, "(W02000200)");
            String salidaComando = SerialPortComm.Receive(serialPort1, 6000);
            if (salidaComando == "[v0000]")
            {
                System.Threading.Thread.Sleep(50);
                SerialPortComm.SendReceiver(serialPort1, "(W02000200)");
                salidaComando = SerialPortComm.Receive(serialPort1, 6000);
            }
            SerialPortComm.CloseSerialPort(serialPort1);
            // Holds at most 8 flags. Entries not reached by the loop stay false.
            bool[] estado = new bool[8];
            int aux = 0;
            // Reads two-character pairs starting at the odd index 11 and stops three characters
            // before the end. For example, a 30-character reply gives i = 11, 13, …, 25 and fills
            // all 8 flags. A reply of 14 characters or fewer fills none.
            for (int i = 11; i < salidaComando.Length - 3; i = i + 2)
            {
                if (salidaComando.Substring(i, 2) == "00")
                {
                    estado[aux] = false;
                }
                else
                {
                    estado[aux] = true;
                }
                aux++;
            }
            return estado;
        }

        public static String[] getConfiguracionSimply(System.IO.Ports.SerialPort serialPort1)
        {
            // Entries not assigned below stay null, so callers get nulls when neither reply format
            // matches.
            String[] estado = new String[7];
            SerialPortComm.OpenSerialPort(serialPort1);
            SerialPortComm.SendReceiver(serialPort1, "(S02000200)");
            String salidaComando = SerialPortComm.Receive(serialPort1, 6000);
            if (salidaComando == "[s0300000300]")
            {
                SerialPortComm.SendReceiver(serialPort1, "(S02000B09)");
                salidaComando = SerialPortComm.Receive(serialPort1, 6000);
                // The second reply must be exactly 13 characters. Its characters 9 and 8 fill
                // entries 5 and 6 in that order.
                if (salidaComando.Substring(0, 8) == "[s03000B" && salidaComando.Length == 13)
                {
                    estado[5] = salidaComando.Substring(9, 1);
                    estado[6] = salidaComando.Substring(8, 1);
                }
            }
            // Checked after the first block, so it resends the first command only when the first
            // reply was "[s0000]". A second-query reply equal to "[s0000]" would also trigger it.
            if (salidaComando == "[s0000]")
            {
                SerialPortComm.SendReceiver(serialPort1, "(S02000200)");
                salidaComando = SerialPortComm.Receive(serialPort1, 6000);
            }

            SerialPortComm.CloseSerialPort(serialPort1);
            // A long reply, at least 39 characters, overwrites all seven entries, including 5 and
            // 6 if the first block set them.
            if (salidaComando.Length > 38)
            {
                estado[0] = ReceiverFunctions.reordenarDato(salidaComando.Substring(10, 8));
                estado[1] = ReceiverFunctions.reordenarDato(salidaComando.Substring(18, 8));
                // The third field takes 6 characters, unlike the 8-character fields before it.
                // Fields 3 and 4 are kept as raw two-character strings.
                estado[2] = ReceiverFunctions.reordenarDato(salidaComando.Substring(26, 6));
                estado[3] = salidaComando.Substring(32, 2);
                estado[4] = salidaComando.Substring(34, 2);
                estado[5] = salidaComando.Substring(36, 1);
                estado[6] = salidaComando.Substring(37, 1);
            }
            return estado;

        }

        public static bool[] GetEstadoSimply(System.IO.Ports.SerialPort serialPort1)
        {
            SerialPortComm.OpenSerialPort(serialPort1);
            SerialPortComm.SendReceiver(serialPort1, "(A02000406)");
            String salidaComando = SerialPortComm.Receive(serialPort1, 6000);
            if (salidaComando == "[s0000]")
            {
                SerialPortComm.SendReceiver(serialPort1, "(A02000406)");
                salidaComando = SerialPortComm.Receive(serialPort1, 6000);
            }
            SerialPortComm.CloseSerialPort(serialPort1);
            bool[] estado = new bool[3];
            // No length check comes first: the reply needs at least 16 characters or Substring
            // throws. Each two-character field is true unless it is exactly "00".
            if (salidaComando.Substring(10, 2) == "00")
            {
                estado[0] = false;
            }
            else
            {
                estado[0] = true;
            }
            if (salidaComando.Substring(12, 2) == "00")
            {
                estado[1] = false;
            }
            else
            {
                estado[1] = true;
            }
            if (salidaComando.Substring(14, 2) == "00")
            {
                estado[2] = false;
            }
            else
            {
                estado[2] = true;
            }
            return estado;
        }

        public static bool borrarPosicionMulti(System.IO.Ports.SerialPort serialPort1, int posicion)
        {
            String comando = "";
            // Only positions 0–7 choose a command. Any other value leaves comando empty, and the
            // empty string is still sent.
            switch (posicion)
            {
                case 0:
                    comando = "(W03000C000F)";
                    break;
                case 1:
                    comando = "(W03000C010E)";
                    break;
                case 2:
                    comando = "(W03000C020D)";
                    break;
                case 3:
                    comando = "(W03000C030C)";
                    break;
                case 4:
                    comando = "(W03000C040B)";
                    break;
                case 5:
                    comando = "(W03000C050A)";
                    break;
                case 6:
                    comando = "(W03000C0609)";
                    break;
                case 7:
                    comando = "(W03000C0708)";
                    break;
            }

            SerialPortComm.OpenSerialPort(serialPort1);
            SerialPortComm.SendReceiver(serialPort1, comando);
            String salidaComando = SerialPortComm.Receive(serialPort1, 6000);

            if (salidaComando == "[v0000]")
            {
                SerialPortComm.SendReceiver(serialPort1, comando);
                salidaComando = SerialPortComm.Receive(serialPort1, 6000);
            }
            
            SerialPortComm.CloseSerialPort(serialPort1);
            
            // Returns true whatever the device answered, even after the resend.
            return true;
        }

        public static bool borrarPosicionSimply(System.IO.Ports.SerialPort serialPort1, int posicion)
        {
            String comando = "";
            // Only positions 0–2 choose a command; other values send an empty command.
            switch (posicion)
            {
                case 0:
                    comando = "(H2900550000000000000000000000000000000000000000000000000000000000000000000000000000007C)";
                    break;
                case 1:
                    comando = "(H2900550000000000000000000000000000000000000000000000000000000000000100000000000000007D)";
                    break;
                case 2:
                    comando = "(H2900550000000000000000000000000000000000000000000000000000000000000200000000000000007E)";
                    break;
            }

            SerialPortComm.OpenSerialPort(serialPort1);
            SerialPortComm.SendReceiver(serialPort1, comando);
            String salidaComando = SerialPortComm.Receive(serialPort1, 6000);

            if (salidaComando == "[s0000]")
            {
                SerialPortComm.SendReceiver(serialPort1, comando);
                salidaComando = SerialPortComm.Receive(serialPort1, 6000);
            }

            SerialPortComm.CloseSerialPort(serialPort1);

            // The reply is read only to decide whether to resend; the result is always true.
            return true;
        }

        public static int getVersionBootLoaderMULTI(System.IO.Ports.SerialPort serialPort1)
        {
            int versionBL = -1;
            SerialPortComm.OpenSerialPort(serialPort1);
            SerialPortComm.SendReceiver(serialPort1, "(M0200FEFC)");
            String salidaComando = SerialPortComm.Receive(serialPort1, 6000);
            // Mirrors GetTipoMULTI, but in the first branch the version is the single character at
            // index 9 parsed as hex, so 'A' gives 10.
            if (salidaComando == "[m0300000300]")
            {
                SerialPortComm.SendReceiver(serialPort1, "(M02000B09)");
                salidaComando = SerialPortComm.Receive(serialPort1, 6000);
                if (salidaComando.Substring(0, 8) == "[m03000B")
                {
                    versionBL = Convert.ToInt32(salidaComando.Substring(9, 1),16);
                }
                SerialPortComm.CloseSerialPort(serialPort1);
            }
            else
            {
                if (salidaComando == "[v0000]")
                {
                    SerialPortComm.SendReceiver(serialPort1, "(M0200FEFC)");
                    salidaComando = SerialPortComm.Receive(serialPort1, 6000);
                }
                SerialPortComm.CloseSerialPort(serialPort1);
                // Only a reply of exactly 17 characters is parsed, with the same byte swap as in
                // GetTipoMULTI. Every other length leaves -1.
                if (salidaComando.Length == 17)
                {
                    versionBL = Convert.ToInt32(salidaComando.Substring(12, 2) + salidaComando.Substring(10, 2), 16);
                }
            }
            

            return versionBL;
        }

        public static int getVersionFirmwareMULTI(System.IO.Ports.SerialPort serialPort1)
        {
            int versionFW = -1;
            SerialPortComm.OpenSerialPort(serialPort1);
            SerialPortComm.SendReceiver(serialPort1, "(A02000103)");
            String salidaComando = SerialPortComm.Receive(serialPort1, 6000);
            if (salidaComando == "[v0000]")
            {
                SerialPortComm.SendReceiver(serialPort1, "(A02000103)");
                salidaComando = SerialPortComm.Receive(serialPort1, 6000);
            }

            SerialPortComm.CloseSerialPort(serialPort1);
            // Only an exact 21-character reply is parsed. The pairs at 14–15 and 16–17 are
            // swapped, so "05" then "01" gives 0x0105 = 261.
            if (salidaComando.Length == 21)
            {
                versionFW = Convert.ToInt32(salidaComando.Substring(16, 2) + salidaComando.Substring(14, 2), 16);
            }

            return versionFW;
        }

        public static String obtenerInstalador(System.IO.Ports.SerialPort serialPort1)
        {
            String instalador = "";
            SerialPortComm.OpenSerialPort(serialPort1);
            SerialPortComm.SendReceiver(serialPort1, "(M02001113)");
            String salidaComando = SerialPortComm.Receive(serialPort1, 6000);
            SerialPortComm.CloseSerialPort(serialPort1);
            // A reply under 10 characters throws here. When the status at 8–9 is "00", the reply
            // also needs at least 14 characters.
            if (salidaComando.Substring(8, 2) == "00")
            {
                // The two pairs are swapped like the numeric fields elsewhere but kept as a
                // four-character string, not parsed; "34" at 10–11 and "12" at 12–13 give "1234".
                instalador  = salidaComando.Substring(12, 2) + salidaComando.Substring(10, 2);
            }
            else
            {
                instalador = "";
            }
            return instalador;
        }
        #endregion
    }
}
