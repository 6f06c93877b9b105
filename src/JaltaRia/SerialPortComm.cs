/*
 * Provides the serial-link plumbing: a port object is given fixed settings, then opened, after
 * which commands are written one line at a time and replies are collected by polling until a time
 * limit. The port to use comes from a registry walk that maps a USB vendor and product id to the
 * COM port names Windows assigned to matching device instances.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace JaltaRia
{
    internal class SerialPortComm
    {
        #region Port configuration

        //Serialport configuration for communication with receiver
        public static void ConfigurePort(System.IO.Ports.SerialPort serialPort1, string portoSerie)
        {
            // Must run while the port is closed, since setting PortName on an open port throws
            // InvalidOperationException.
            serialPort1.PortName = portoSerie;
            serialPort1.BaudRate = 300000;
            serialPort1.DataBits = 8;
            serialPort1.StopBits = StopBits.One;
            serialPort1.Parity = Parity.None;
            serialPort1.ReadTimeout = 6000;
            serialPort1.WriteTimeout = 6000;
        }

        //Open serialport in use
        public static void OpenSerialPort(System.IO.Ports.SerialPort serialPort1)
        {
            // Any exception from Open, such as a missing or busy port, is swallowed, so callers
            // learn the outcome only from IsOpen.
            try
            {
                if (!serialPort1.IsOpen)
                {
                    serialPort1.Open();
                }
                else
                {
                    // Reopening an already-open port also drops whatever was pending in its
                    // buffers.
                    serialPort1.Close();
                    serialPort1.Open();
                }
            }
            catch { }
        }

        public static void CloseSerialPort(System.IO.Ports.SerialPort serialPort1)
        {
            serialPort1.Close();
        }

        //Sending command for serial port
        public static void SendReceiver(System.IO.Ports.SerialPort serialPort1, string comando)
        {
            Thread.Sleep(5);
            try
            {
                // Clearing both buffers means a later Receive cannot pick up leftovers from an
                // earlier exchange. WriteLine appends the port's NewLine, "\n" by default, and any
                // exception, such as a timeout after the 6000 ms write limit, reaches the caller.
                serialPort1.DiscardInBuffer();
                serialPort1.DiscardOutBuffer();
                serialPort1.WriteLine(comando);
            }
            catch { throw; }
        }

        //Return data of request
        public static string Receive(System.IO.Ports.SerialPort serialPort1, int tempo)
        {
            // Busy-waits up to tempo milliseconds for the first byte, then returns only what has
            // arrived by that moment. If nothing comes in, for example with tempo 500, the literal
            // "ERROR" is returned after about 500 ms.
            Stopwatch timer = new Stopwatch();
            timer.Start();
            do
            {
                if (serialPort1.BytesToRead != 0)
                    return serialPort1.ReadExisting();
            } while (timer.ElapsedMilliseconds <= tempo);
            return "ERROR";
        }

        /// <summary>
        /// Fuction for extracting correct port from visible ports in the system
        /// </summary>
        public static List<string> ComPortNames(String VID, String PID)
        {
            // VID 04D8 and PID F0E2 give ^VID_04D8.PID_F0E2, where the dot matches the & in
            // instance key names such as VID_04D8&PID_F0E2.
            String pattern = String.Format("^VID_{0}.PID_{1}", VID, PID);
            Regex _rx = new Regex(pattern, RegexOptions.IgnoreCase);
            List<string> comports = new List<string>();

            RegistryKey rk1 = Registry.LocalMachine;
            RegistryKey rk2 = rk1.OpenSubKey("SYSTEM\\CurrentControlSet\\Enum");

            foreach (String s3 in rk2.GetSubKeyNames())
            {
                RegistryKey rk3 = rk2.OpenSubKey(s3);
                foreach (String s in rk3.GetSubKeyNames())
                {
                    if (_rx.Match(s).Success)
                    {
                        RegistryKey rk4 = rk3.OpenSubKey(s);
                        foreach (String s2 in rk4.GetSubKeyNames())
                        {
                            RegistryKey rk5 = rk4.OpenSubKey(s2);
                            RegistryKey rk6 = rk5.OpenSubKey("Device Parameters");
                            try
                            {
                                // A missing Device Parameters key throws inside the try and that
                                // instance is skipped, while a missing PortName value adds null to
                                // the list.
                                comports.Add((string)rk6.GetValue("PortName"));
                            }
                            catch { }
                        }
                    }
                }
            }
            return comports;
        }
        #endregion Port configuration
    }
}
