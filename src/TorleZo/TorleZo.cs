using System;
using System.Text;
using SLABHIDTOUART_DLL;
using System.Threading;
using System.Windows.Forms;

namespace TorleZo
{
  /// <summary>
  /// Static helpers around SLABHIDTOUART. The caller owns the IntPtr handle: IniciarUSB or
  /// IniciarUSBDevice fills it, and CerraUSB releases it.
  /// </summary>
  class TorleZo
    {
        /// <summary>
        /// Only devices with this vendor and product ID are counted and opened.
        /// </summary>
        private const int VENDOR_ID = 0x10c4;
        private const int PRODUCT_ID = 0x8d52;
        private const int MAX_LENGTH_BUFFER = 1280;
        /// <summary>
        /// In milliseconds. Because replies are read one byte at a time, this applies per byte: a
        /// reply without "]" ends only after 5 s of silence.
        /// </summary>
        private const uint READ_TIMEOUT = 5000;
        private const uint WRITE_TIMEOUT = 2000;
        private const int SLEEP_TIME = 5;

        /// <summary>
        /// operacion is 1 when at least one device is found, 0 when none are, and -1 after an
        /// InvalidCastException; resultado holds the device count.
        /// </summary>
        public struct HIDResult
        {
            public int operacion;//operação 0 ERRO 1 OK
            public int resultado;//resultado da operação
        }
        //***********************************/Métodos estáticos de configuração e acesso à USB-HID***************************

        //Indica o n'mero de dispositivos USB-HID ligados
        public static int NumDispositivos()
        {
            // Returns 0 after showing a message box if the DLL call or the conversion throws, for
            // example when Convert.ToInt16 gets a count above 32767.
            int lResultado = 0;
            uint numDevices = 0;
            try
            {
                SLABHIDTOUART.HidUart_GetNumDevices(ref numDevices, VENDOR_ID, PRODUCT_ID);
                lResultado = Convert.ToInt16(numDevices);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return lResultado;
        }

        // Deteta a presença do dispositivo USB na porta específica devolve 0 quando não tem o Porto Certo
        public static HIDResult DispositivoConectado()
        {
            HIDResult result;
            int lResultado = 0;
            int lOperacao = 0;
            uint numDevices = 0;
            try
            {
                // Only InvalidCastException is caught here; other exceptions from the DLL call or
                // the conversion reach the caller.
                SLABHIDTOUART.HidUart_GetNumDevices(ref numDevices, VENDOR_ID, PRODUCT_ID);
                lResultado = Convert.ToInt16(numDevices);

                if (numDevices == 0) { lOperacao = 0; }
                else if (numDevices > 0) { lOperacao = 1; }
            }
            catch (InvalidCastException ex)
            {
                lOperacao = -1;
                lResultado = Convert.ToInt16(ex);
            }
            result.operacion = lOperacao;
            result.resultado = lResultado;
            return result;
        }

        // Inicia interface USB-HID 
        public static bool IniciarUSB(ref IntPtr deviceID)
        {

            // Abrir uma ligação ao Device USB-HIC opens para inicia da Comunicação
            if (SLABHIDTOUART.HidUart_Open(ref deviceID, 0, VENDOR_ID, PRODUCT_ID) == SLABHIDTOUART.HID_UART_SUCCESS)
            {

                // 115200 baud, 8 data bits, no parity, short stop bit and no flow control; the
                // device end must use the same settings.
                if (SLABHIDTOUART.HidUart_SetUartConfig(deviceID, // Ligação ao dispositivo obtida na abertura do porto
                    115200,                            // Baud rate
                    SLABHIDTOUART.HID_UART_EIGHT_DATA_BITS,  // Número de bit de dados
                    SLABHIDTOUART.HID_UART_NO_PARITY,        // Paridade
                    SLABHIDTOUART.HID_UART_SHORT_STOP_BIT,    // Stop bit
                    SLABHIDTOUART.HID_UART_NO_FLOW_CONTROL)  // flow control
                    == SLABHIDTOUART.HID_UART_SUCCESS)
                {

                    if (SLABHIDTOUART.HidUart_SetTimeouts(deviceID, READ_TIMEOUT, WRITE_TIMEOUT
                        )
                        == SLABHIDTOUART.HID_UART_SUCCESS)
                    {


                        return true;
                    }
                    else
                    {
                        // Here and in the branch below, the device stays open when setup fails
                        // after a successful open; closing it is left to the caller through
                        // CerraUSB.
                        return false;
                    }
                }
                else
                {
                    return false;
                }

            }
            else
            {
                SLABHIDTOUART.HidUart_Close(deviceID);// fecha ligação
                return false;
            }

        }
        // Inicia interface USB-HID 
        public static bool IniciarUSBDevice(ref IntPtr deviceID, uint deviceNumber)
        {

            // Abrir uma ligação ao Device USB-HIC opens para inicia da Comunicação
            if (SLABHIDTOUART.HidUart_Open(ref deviceID, deviceNumber, VENDOR_ID, PRODUCT_ID) == SLABHIDTOUART.HID_UART_SUCCESS)
            {

                // Same settings as IniciarUSB. deviceNumber is a zero-based index below
                // NumDispositivos().
                if (SLABHIDTOUART.HidUart_SetUartConfig(deviceID, // Ligação ao dispositivo obtida na abertura do porto
                    115200,                            // Baud rate
                    SLABHIDTOUART.HID_UART_EIGHT_DATA_BITS,  // Número de bit de dados
                    SLABHIDTOUART.HID_UART_NO_PARITY,        // Paridade
                    SLABHIDTOUART.HID_UART_SHORT_STOP_BIT,    // Stop bit
                    SLABHIDTOUART.HID_UART_NO_FLOW_CONTROL)  // flow control
                    == SLABHIDTOUART.HID_UART_SUCCESS)
                {

                    if (SLABHIDTOUART.HidUart_SetTimeouts(deviceID, READ_TIMEOUT, WRITE_TIMEOUT
                        )
                        == SLABHIDTOUART.HID_UART_SUCCESS)
                    {


                        return true;
                    }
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
            {
                SLABHIDTOUART.HidUart_Close(deviceID);// fecha ligação
                return false;
            }

        }

        // Envia e recebe uma String
        public static string SendAndReceive(IntPtr deviceID, string comando)
        {
            uint numBytesWritten = 0;
            uint numBytesRead = 0;
            // The same buffer holds the command and then the reply, which overwrites it from index
            // 0. Only the first iLength bytes are returned, and both command and reply must stay
            // within MAX_LENGTH_BUFFER bytes.
            byte[] bufferOut = new byte[MAX_LENGTH_BUFFER];
            byte[] bufferIn = new byte[1];

            int iLength = 0;

            Console.Write(comando);
            // Conversor de String to byte
            try
            {
                // Conversor do comando recebido para byte.
                for (int i = 0; i < comando.Length; i++)
                {
                    // Each character becomes one byte, so 'A' gives 0x41. A character above U+00FF
                    // throws OverflowException, which is shown in a message box and not rethrown.
                    bufferOut[i] = Convert.ToByte(Convert.ToChar(comando.Substring(i, 1)));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }

            Thread.Sleep(SLEEP_TIME);

            // envia comando
            SLABHIDTOUART.HidUart_Write(deviceID, bufferOut, (uint)comando.Length, ref numBytesWritten);

            // espera resposta em ASCII
            // Le um byte de cada vez. Recebe todos os caracteres até receber "]" ou excedido o Timeout


            if (SLABHIDTOUART.HidUart_Read(deviceID, bufferIn, 1, ref numBytesRead) == SLABHIDTOUART.HID_UART_SUCCESS) //lê um byte
            {
                iLength = 0;
                // If this fails, the byte already read is not stored and the reply comes back
                // empty.
                if (SLABHIDTOUART.HidUart_SetTimeouts(deviceID, READ_TIMEOUT, WRITE_TIMEOUT) == SLABHIDTOUART.HID_UART_SUCCESS)
                {//configura o timeout para a leitura de bytes=5 segundos
                
                    // Each pass stores the byte already read, then reads the next one. The loop
                    // ends when a read times out or the new byte is "]", which is appended below.
                    // For the reply "[OK]", the loop stores "[", "O" and "K" and stops on "]"; the
                    // check below then adds it, giving "[OK]" with iLength 4.
                    do
                    {
                      
                            bufferOut[iLength] = bufferIn[0];
                            iLength++;
                    } while (SLABHIDTOUART.HidUart_Read(deviceID, bufferIn, 1, ref numBytesRead) != SLABHIDTOUART.HID_UART_READ_TIMED_OUT && bufferIn[0] != 0x5D);//espera até acabar o timeout ou até receber livatura "]"

                    if (bufferIn[0] == 0x5D)//caso o byte seja "]" introduz no buffer
                    {

                        bufferOut[iLength] = bufferIn[0];
                        iLength++;
                    }
                }


            }

            // Runs on every path, including when no byte arrived.
            SLABHIDTOUART.HidUart_SetTimeouts(deviceID, READ_TIMEOUT, WRITE_TIMEOUT);//configura o timeout para a leitura de bytes

            // Cutting at iLength counts characters, which matches the byte count only when the
            // ANSI code page maps one byte to one character.
            string resposta = Encoding.Default.GetString(bufferOut);
            Console.WriteLine(resposta.Substring(0, iLength));
           
             // Empty when the first read fails or times out.
             return resposta.Substring(0, iLength);
        }

        // Retira todos os caracteres que estejam no pipe de recepção
        public static bool BorrarBuffersPorto(IntPtr deviceID)
        {
            // Dropping leftover bytes in both directions keeps an earlier reply's tail from being
            // read as the start of the next one.
            if (SLABHIDTOUART.HidUart_FlushBuffers(deviceID, true, true) == SLABHIDTOUART.HID_UART_SUCCESS)
            {//limpa os buffers do PC e do HID que servem para a comunicação USB
                return true;
            }
            else
            {
                return false;
            }
        }
       
        /// <summary>
        /// The close status is ignored, and deviceId must not be used after this call.
        /// </summary>
        public static void CerraUSB(IntPtr deviceId)
        {
            SLABHIDTOUART.HidUart_Close(deviceId);
        }
    }
}
