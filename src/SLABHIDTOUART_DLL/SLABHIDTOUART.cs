using System;
using System.Runtime.InteropServices;

namespace SLABHIDTOUART_DLL
{
    /// <summary>
    /// Static P/Invoke wrapper for SLABHIDtoUART.dll. Every call returns an int status that is
    /// HID_UART_SUCCESS (0) on success. The device handle is the IntPtr filled in by HidUart_Open
    /// or HidUart_OpenByName, and it is passed to every other call until HidUart_Close.
    /// </summary>
    public class SLABHIDTOUART
    {
        /************************************************************/
        /*           SLABHIDTOUART Function Definitions             */
        /************************************************************/

        /* Open a device based on a device number */
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_Open(ref IntPtr deviceId, uint deviceNum, int vid, int pid);

        /* Open a device by serial number */
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_OpenByName(ref IntPtr deviceId, byte[] serialNum, int vid, int pid);

        /* Close a device */
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_Close(IntPtr deviceId);

        /* Check for device presence */
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_IsOpened(IntPtr deviceId, ref Boolean opened);

        /* Read data from the UART receive buffer */
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_Read(IntPtr deviceId, byte[] buffer, uint numBytesToRead, ref UInt32 numBytesRead);

        /* Write data to the UART transmit buffer */
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_Write(IntPtr deviceId, byte[] buffer, uint numBytesToWrite, ref UInt32 numBytesWritten);

        /* Provide access to the HID input and output reports directly */
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_ReadReport(IntPtr deviceId, [MarshalAs(UnmanagedType.LPArray,SizeConst=64)] byte[] buffer);

        /// <summary>
        /// The array must hold at least 64 bytes, the size of one report.
        /// </summary>
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_WriteReport(IntPtr deviceId, [MarshalAs(UnmanagedType.LPArray,SizeConst=64)] byte[] buffer);

        /// <summary>
        /// Also takes a buffer of at least 64 bytes.
        /// </summary>
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_GetModeSchemeofPower(IntPtr deviceId, [MarshalAs(UnmanagedType.LPArray,SizeConst=64)] byte[] mode);

        /* Retrieve attributes of a device */
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_GetAttributes(IntPtr deviceId, ref UInt16  vid, ref UInt16 pid, ref UInt16 releaseNumber);

        /* Retrieve the number of devices attached */
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_GetNumDevices(ref uint numDevices, int vid, int pid);

        /* Reset the device */
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_Reset(IntPtr deviceId);

        /* Flush the device buffers */
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_FlushBuffers(IntPtr deviceId, Boolean flushTransmit, Boolean flushReceive);

        /* Cancel any pending I/O */
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_CancelIo(IntPtr deviceId);

        /* Get/set the UART configuration */
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_GetUartConfig(IntPtr deviceId, ref uint baud, ref byte parity, ref byte flowControl, ref byte databits, ref byte stopBits);
        /// <summary>
        /// The byte order here is databits, parity, stopBits, flowControl, unlike
        /// HidUart_GetUartConfig, so arguments cannot be copied across in the same order. The int
        /// constants below fit in a byte and convert implicitly because they are constants.
        /// </summary>
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_SetUartConfig(IntPtr deviceId, uint baud, byte databits, byte parity, byte stopBits, byte flowControl);

        /* Get/set the receive timeouts for blocking Read operations */
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_GetTimeouts(IntPtr deviceId, ref uint timeouts);
        /// <summary>
        /// The first timeout applies to blocking reads and the second to writes, both in
        /// milliseconds; TorleZo passes 5000 and 2000.
        /// </summary>
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_SetTimeouts(IntPtr deviceId, uint timeouts, uint writeTimeout);

        /* Get the number of bytes in the transmit queue */
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_GetTransmitQueueSize(IntPtr deviceId, ref UInt32 bytesPending);

        /* Get the number of bytes in the receive queue */
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_GetReceiveQueueSize(IntPtr deviceId, ref UInt32 bytesPending);

        /* Pin configuration */
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_GetPinConfig(IntPtr deviceId, ref byte latchValue, ref byte latchMask);
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_SetPinConfig(IntPtr deviceId, byte latchValue, byte latchMask);
        // Set the mode and Scheme of Power
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_SetSuspendState(IntPtr deviceId, byte suspended);

        /* Control the enable function of GPIO */
        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_CtrlGpioPin(IntPtr deviceId, byte mask, byte latch, ref uint bitmask);

        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_ReadLatch(IntPtr deviceId, ref byte latchValue);

        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_WriteLatch(IntPtr deviceId, byte latchValue, byte latchMask);

        [DllImport("SLABHIDtoUART.dll")]
        public static extern int HidUart_ReadPin(IntPtr deviceId, byte pinNum, ref byte pinval);

        /// <summary>
        /// Thin wrapper over HidUart_Read: the array is filled in place and numBytesRead tells how
        /// many of its bytes are valid.
        /// </summary>
        public static int HidUart_ReadFromCP(IntPtr deviceId, ref byte[] buffer, uint numBytesToRead, ref UInt32 numBytesRead)
        {
            return HidUart_Read(deviceId, buffer, numBytesToRead, ref numBytesRead);
        }

        /// <summary>
        /// Thin wrapper over HidUart_Write that sends the first numBytesToWrite bytes of buffer.
        /// </summary>
        public static int HidUart_WriteToCP(IntPtr deviceId, byte[] buffer, uint numBytesToWrite, ref UInt32 numBytesWritten)
        {
            return HidUart_Write(deviceId, buffer, numBytesToWrite, ref numBytesWritten);
        }

        /// <summary>
        /// Returns HID_UART_SUCCESS, the library code when reading the report fails, or
        /// SL_ERROR_RESET_MCU or SL_DEVICE_REMOVED depending on the first byte of the 64-byte
        /// report. Those two equal HID_UART_INVALID_PARAMETER (0x03) and
        /// HID_UART_INVALID_REQUEST_LENGTH (0x04), so the number alone does not show which source
        /// produced it.
        /// </summary>
        public static int HidUart_CheckAvailability(IntPtr deviceId)
        {
            Boolean isOpened = new Boolean();
            byte[] currentBuffer;
            // 64 bytes to match the SizeConst of HidUart_ReadReport.
            currentBuffer = new byte[64];

            int nStatus = HidUart_IsOpened(deviceId, ref isOpened);

            nStatus = HidUart_ReadReport(
                    deviceId,
                    currentBuffer);

            // A failed read returns the library code before the report contents are looked at.
            if (nStatus != HID_UART_SUCCESS)
            {
                return nStatus;
            }

            if (currentBuffer[0] == 0x00)
            {
                return SL_ERROR_RESET_MCU;
            }

            if (currentBuffer[0] == 0xff)
            {
                return SL_DEVICE_REMOVED;
            }

            // Any other first byte counts as available.
            return HID_UART_SUCCESS;
        }

        /*********************************************************************/
        /*               HidUart API Constant Definitions                    */
        /*********************************************************************/

        // Custom Return Types
        public const int HID_UART_INVALID_HANDLE = unchecked((int)0xFF);

        // HidUart function Return codes
        public const int HID_UART_DEVICE_NOT_FOUND = 0x01;  /* Device could not be found */
        public const int HID_UART_INVALID_DEVICE_OBJECT = 0x02;  /* DeviceId does not refer to a valid object */
        public const int HID_UART_INVALID_PARAMETER = 0x03;  /* One of the function parameters contains an invalid value */
        public const int HID_UART_INVALID_REQUEST_LENGTH = 0x04;  /* The length parameter is invalid for the specified operation */
        public const int HID_UART_READ_ERROR = 0x10;  /* Reading from the device failed */
        public const int HID_UART_WRITE_ERROR = 0x11;  /* Writing to the device failed */
        /// <summary>
        /// SendAndReceive treats this code as the end of a reply when no "]" arrives.
        /// </summary>
        public const int HID_UART_READ_TIMED_OUT = 0x12;  /* Read operation timed out */
        public const int HID_UART_WRITE_TIMED_OUT = 0x13;  /* Write operation timed out */
        public const int HID_UART_DEVICE_IO_FAILED = 0x14;  /* Low-level I/O failure */
        public const int HID_UART_DEVICE_ACCESS_ERROR = 0x15;  /* Unable to gain appropriate access to device */
        public const int HID_UART_DEVICE_NOT_SUPPORTED = 0x16;  /* The HID-to-UART device is not supported */
        /// <summary>
        /// Same value as HID_UART_INVALID_HANDLE, 0xFF.
        /// </summary>
        public const int HID_UART_UNKNOWN_ERROR = 0xFF;  /* A severe error has occured */

        /// <summary>
        /// Success is the only zero code, so comparing against it catches every failure code above.
        /// </summary>
        public const int HID_UART_SUCCESS = 0x00;


        // HidUart Configuration Defintions

        // Parity
        public const int HID_UART_NO_PARITY = 0x00;
        /// <summary>
        /// Parity codes run from 0x00 to 0x15 and go in the parity byte of HidUart_SetUartConfig.
        /// </summary>
        public const int HID_UART_ODD_PARITY = 0x01;
        public const int HID_UART_EVEN_PARITY = 0x02;
        public const int HID_UART_MARK_PARITY = 0x03;
        public const int HID_UART_SPACE_PARITY = 0x04;
        public const int HID_UART_FORCE_NO_PARITY = 0x05;
        public const int HID_UART_FORCE_ODD_PARITY = 0x06;
        public const int HID_UART_FORCE_EVEN_PARITY = 0x07;
        public const int HID_UART_FORCE_MARK_PARITY = 0x08;
        public const int HID_UART_FORCE_SPACE_PARITY = 0x09;
        public const int HID_UART_FORCE_ODD_PARITY_SEND_LSB_FIRST_4BIT = 0x0a;
        public const int HID_UART_FORCE_EVEN_PARITY_SEND_LSB_FIRST_4BIT = 0x0b;
        public const int HID_UART_FORCE_ODD_PARITY_SEND_LSB_FIRST_8BIT = 0x0c;
        public const int HID_UART_FORCE_EVEN_PARITY_SEND_LSB_FIRST_8BIT = 0x0d;
        public const int HID_UART_FORCE_ODD_PARITY_SEND_MSB_FIRST_4BIT = 0x0e;
        public const int HID_UART_FORCE_EVEN_PARITY_SEND_MSB_FIRST_4BIT = 0x0f;
        public const int HID_UART_FORCE_ODD_PARITY_SEND_MSB_FIRST_8BIT = 0x10;
        public const int HID_UART_FORCE_EVEN_PARITY_SEND_MSB_FIRST_8BIT = 0x11;
        public const int HID_UART_FORCE_ODD_PARITY_HIGH_ADDRESS_BIT = 0x12;
        public const int HID_UART_FORCE_EVEN_PARITY_HIGH_ADDRESS_BIT = 0x13;
        public const int HID_UART_FORCE_ODD_PARITY_LOW_ADDRESS_BIT = 0x14;
        public const int HID_UART_FORCE_EVEN_PARITY_LOW_ADDRESS_BIT = 0x15;

        // Flow Control
        public const int HID_UART_NO_FLOW_CONTROL = 0x00;
        public const int HID_UART_RTS_CTS_FLOW_CONTROL = 0x01;
        public const int HID_UART_RTS_XON_XOFF_FLOW_CONTROL = 0x02;

        // Data Bits
        public const int HID_UART_FIVE_DATA_BITS = 0x00;
        /// <summary>
        /// Data bits are coded, not counted: eight data bits is 0x03 and five is 0x00.
        /// </summary>
        public const int HID_UART_SIX_DATA_BITS = 0x01;
        public const int HID_UART_SEVEN_DATA_BITS = 0x02;
        public const int HID_UART_EIGHT_DATA_BITS = 0x03;

        // Stop Bits

        public const int HID_UART_SHORT_STOP_BIT = 0x00;
        /// <summary>
        /// Stop bits are coded the same way, 0x00 for short and 0x01 for long.
        /// </summary>
        public const int HID_UART_LONG_STOP_BIT = 0x01;


        /// <summary>
        /// These SL_ codes reuse 0x01 to 0x04, the same values as the first four HID_UART return
        /// codes, so keep the two sets apart when comparing.
        /// </summary>
        public const int SL_RESET_MCU = 0x01;
        public const int SL_GPIO_BYTE_CONFIG = 0x02;
        public const int SL_ERROR_RESET_MCU = 0x03;
        public const int SL_DEVICE_REMOVED = 0x04;

        /// <summary>
        /// A separate set again; 0x01 and 0x02 coincide with SL_RESET_MCU and SL_GPIO_BYTE_CONFIG.
        /// </summary>
        public const int SL_FIRST_TIME_INIT = 0x00;
        public const int SL_ATTACH_DEVICE = 0x01;
        public const int SL_DEVICE_ALREADY_INIT = 0x02;

    }
}
