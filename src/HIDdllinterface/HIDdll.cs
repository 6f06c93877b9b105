/*
 * Declares P/Invoke bindings so managed code can call functions exported by the native HIDdll.dll.
 * These cover device-level calls (device count, open and close, serial number, LED and buzzer) and
 * a family of API_USBMF_ calls that take a device address plus mode, block, key or value
 * arguments. Except for the device count and the open call, each function takes an IntPtr handle
 * first, the same type API_USBOpenWithNum hands back through its out parameter. Byte arrays are
 * marshaled as pointers to their data, so callers must allocate every buffer with room for
 * whatever the native side writes.
 */
using System;
using System.Runtime.InteropServices;

namespace HIDdllinterface
{
    /// <summary>
    /// Holds only extern declarations and no managed state. The runtime loads HIDdll.dll on the
    /// first call, and throws DllNotFoundException or EntryPointNotFoundException at that call if
    /// the library or an export is missing.
    /// </summary>
    public static class HIDdll
    {

        #region HID general functions
        [DllImport("HIDdll.dll")]
        public static extern int API_USBGetConnectedDeviceNum();

        [DllImport("HIDdll.dll")]
        public static extern int API_USBGetSerNum(IntPtr commHandle, int DeviceAddress, byte[] buffer);

        [DllImport("HIDdll.dll")]
        public static extern int API_SetSerNum(IntPtr commHandle, int DeviceAddress, byte[] newValue, byte[] buffer);

        /// <summary>
        /// The handle arrives through the out parameter hcomm, separately from the int result.
        /// </summary>
        [DllImport("HIDdll.dll")]
        public static extern int API_USBOpenWithNum(out IntPtr hcomm, int deviceIndex, ushort numInputBuffers);

        /// <summary>
        /// With no MarshalAs attribute the return is read as a 4-byte Win32 BOOL, so any non-zero
        /// value becomes true.
        /// </summary>
        [DllImport("HIDdll.dll")]
        public static extern bool API_USBCloseComm(IntPtr commHandle);

        [DllImport("HIDdll.dll")]
        public static extern int API_USBMF_Request(IntPtr commHandle, int DeviceAddress, UInt16 inf_mode, Byte[] Buffer);

        [DllImport("HIDdll.dll")]
        public static extern int API_USBMF_Anticoll(IntPtr commHandle, int DeviceAddress, Byte[] flag, Byte[] uid);

        [DllImport("HIDdll.dll")]
        public static extern int API_USBMF_Select(IntPtr commHandle, int DeviceAddress, Byte[] uid, UInt16 len, Byte[] buffer);

        /// <summary>
        /// Declared void, so the caller gets no result back from this call.
        /// </summary>
        [DllImport("HIDdll.dll")]
        public static extern void API_USBMF_Halt(IntPtr commHandle, int DeviceAddress);

        [DllImport("HIDdll.dll")]
        public static extern int API_USBMF_Read(IntPtr commHandle, int DeviceAddress, UInt16 mode, UInt16 blk_add, UInt16 num_blk, byte[] snr, byte[] buffer);

        [DllImport("HIDdll.dll")]
        public static extern int API_USBMF_Write(IntPtr commHandle, int DeviceAddress, UInt16 mode, UInt16 blk_add, UInt16 num_blk, Byte[] key, Byte[] text, Byte[] buffer);

        [DllImport("HIDdll.dll")]
        public static extern int API_USBMF_InitVal(IntPtr commHandle, int DeviceAddress, UInt16 mode, UInt16 sec_num, Byte[] key, Int32 value, Byte[] buffer);

        [DllImport("HIDdll.dll")]
        public static extern int API_USBMF_Dec(IntPtr commHandle, int DeviceAddress, UInt16 mode, UInt16 sec_num, Byte[] key, int value, int result, Byte[] buffer);

        [DllImport("HIDdll.dll")]
        public static extern int API_USBMF_Inc(IntPtr commHandle, int DeviceAddress, UInt16 mode, UInt16 sec_num, Byte[] key, int value, int result, Byte[] buffer);

        [DllImport("HIDdll.dll")]
        public static extern int API_USBMF_GET_SNR(IntPtr commHandle, int DeviceAddress, UInt16 mode, UInt16 cmd, byte[] flag, byte[] buffer);

        [DllImport("HIDdll.dll")]
        public static extern int API_USBMF_PowerOn(IntPtr commHandle, int DeviceAddress, UInt16 mode, UInt16 cmd);

        [DllImport("HIDdll.dll")]
        public static extern int API_USBMF_TransferCMD(IntPtr commHandle, int DeviceAddress, UInt16 mode, UInt16 cmdlength, Byte[] cmd, Byte[] returnlen, Byte[] buffer);

        [DllImport("HIDdll.dll")]
        public static extern int API_USBMF_RST_Antenna(IntPtr commHandle, int DeviceAddress, Byte[] buffer);

        [DllImport("HIDdll.dll")]
        public static extern int API_USBMF_Copy_Block(IntPtr commHandle, int DeviceAddress, UInt16 add_blk, UInt16 key, Byte[] keyvalue, Byte[] buffer);

        [DllImport("HIDdll.dll")]
        public static extern int API_USBMF_Auth(IntPtr commHandle, int DeviceAddress, UInt16 mode, UInt16 add_blk, Byte[] keyvalue);

        [DllImport("HIDdll.dll")]
        public static extern int API_USBControlLED(IntPtr commHandle, int DeviceAddress, UInt16 freq, UInt16 duration, Byte[] buffer);

        [DllImport("HIDdll.dll")]
        public static extern int API_USBControlBuzzer(IntPtr commHandle, int DeviceAddress, UInt16 freq, UInt16 duration, Byte[] buffer);

        /// <summary>
        /// Binds the same native API_USBMF_Read export under a second managed name, with
        /// single-byte mode, block address and count. Its ref Byte parameters let a caller pass ref
        /// array[0] to hand over a pointer to an array's first element.
        /// </summary>
        [DllImport("HIDdll.dll", EntryPoint = "API_USBMF_Read")]
        public static extern int API_USBMF_Read2(IntPtr HIDHandle, int HIDAddress, Byte mode, Byte blockaddress, Byte blocknum, ref Byte key, ref Byte buf);

        #endregion
    }
}
