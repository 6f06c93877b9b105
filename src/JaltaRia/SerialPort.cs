/*
 * Locates the COM port of each of three USB serial devices, identified by vendor id 04D8 with
 * product ids F0E2, F15F and F09D, and keeps one shared System.IO.Ports.SerialPort object per
 * device. Every lookup asks SerialPortComm.ComPortNames for the port names the registry records
 * under that vendor and product id. It then keeps only names that SerialPort.GetPortNames also
 * lists, so registry entries with no port currently listed are ignored. One set of methods returns
 * a matching name or an empty string, and the other returns how many names matched.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows.Forms;

namespace JaltaRia
{
    /// <summary>
    /// Has only static members. Inside this namespace the name SerialPort means this class, which
    /// is why the fields below spell out System.IO.Ports.SerialPort.
    /// </summary>
    internal class SerialPort
    {
        #region Variables

        /// <summary>
        /// Created with default settings; SerialPortComm.ConfigurePort is what assigns the port
        /// name, speed and timeouts.
        /// </summary>
        public static System.IO.Ports.SerialPort serialPort = new System.IO.Ports.SerialPort();
        public static System.IO.Ports.SerialPort serialPortManager = new System.IO.Ports.SerialPort();
        public static System.IO.Ports.SerialPort serialPortRFID = new System.IO.Ports.SerialPort();

        /// <summary>
        /// Holds the list from the most recent DetectarExistePuertoRFIDNorrivan call and stays set
        /// between calls.
        /// </summary>
        private static List<string> portos;

        #endregion Variables

        #region Methods

        #region Porto Receptor

        /// <summary>
        /// If several ports match, each match overwrites the previous one, so the one latest in
        /// GetPortNames order wins: registry names COM3 and COM7, with GetPortNames returning COM7
        /// then COM3, give COM3.
        /// </summary>
        public static string DetectarPortoReceptorNorrivan()
        {
            string portoDetectado = "";
            int conta = 0;

            List<string> listaPuertos = SerialPortComm.ComPortNames("04D8", "F0E2");

            if (listaPuertos.Count > 0)
            {
                foreach (string s in System.IO.Ports.SerialPort.GetPortNames())
                {
                    if (listaPuertos.Contains(s))
                    {
                        conta++;
                        portoDetectado = s;
                    }
                }
            }
            return portoDetectado;
        }

        #endregion Porto Receptor

        #region Porto Manager

        /// <summary>
        /// Same lookup as DetectarPortoReceptorNorrivan, for PID F15F.
        /// </summary>
        public static string DetectarPortoManagerNorrivan()
        {
            string portoDetectado = "";
            int conta = 0;
            List<string> listaPuertos = SerialPortComm.ComPortNames("04D8", "F15F");

            if (listaPuertos.Count > 0)
            {
                foreach (string s in System.IO.Ports.SerialPort.GetPortNames())
                {
                    if (listaPuertos.Contains(s))
                    {
                        conta++;
                        portoDetectado = s;
                    }
                }
            }
            return portoDetectado;
        }

        #endregion Porto Manager

        #region Porto RFID

        public static string DetectarPortoRFIDNorrivan()
        {
            string portoDetectado = "";
            int conta = 0;
            List<string> listaPuertos = SerialPortComm.ComPortNames("04D8", "F09D");

            if (listaPuertos.Count > 0)
            {
                foreach (string s in System.IO.Ports.SerialPort.GetPortNames())
                {
                    if (listaPuertos.Contains(s))
                    {
                        conta++;
                        portoDetectado = s;
                    }
                }
            }
            return portoDetectado;
        }

        #endregion Porto RFID

        #region Existe Porto RFID

        /// <summary>
        /// Counts matches instead of returning a name; a result above 1 means
        /// DetectarPortoRFIDNorrivan would return only one of several ports. A name listed twice in
        /// the registry is still counted once per GetPortNames entry.
        /// </summary>
        public static int DetectarExistePuertoRFIDNorrivan()
        {
            int conta = 0;
            portos = SerialPortComm.ComPortNames("04D8", "F09D");

            if (portos.Count > 0)
            {
                foreach (string s in System.IO.Ports.SerialPort.GetPortNames())
                {
                    if (portos.Contains(s))
                    {
                        conta++;
                    }
                }
            }
            return conta;
        }

        #endregion Existe Porto RFID

        #region Existe Porto Receptor

        /// <summary>
        /// Checks product id F0E2 only, the same id DetectarPortoReceptorNorrivan uses, not the
        /// F15F id.
        /// </summary>
        public static int DetectarExistePortoReceptorManagerNorrivan()
        {
            int conta = 0;
            List<string> listaPuertos = SerialPortComm.ComPortNames("04D8", "F0E2");

            if (listaPuertos.Count > 0)
            {
                foreach (string s in System.IO.Ports.SerialPort.GetPortNames())
                {
                    if (listaPuertos.Contains(s))
                    {
                        conta++;
                    }
                }
            }
            return conta;
        }

        #endregion Existe Porto Receptor

        #region  Existe Porto Manager

        public static int DetectarExistePortoManagerNorrivan()
        {
            int conta = 0;
            List<string> listaPuertos = SerialPortComm.ComPortNames("04D8", "F15F");

            if (listaPuertos.Count > 0)
            {
                foreach (string s in System.IO.Ports.SerialPort.GetPortNames())
                {
                    if (listaPuertos.Contains(s))
                    {
                        conta++;
                    }
                }
            }
            return conta;
        }

        #endregion  Existe Porto Manager

        #endregion Methods
    }
}
