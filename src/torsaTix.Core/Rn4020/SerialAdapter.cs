using System;
using System.IO;
using System.IO.Ports;
using System.Security.Cryptography;
using System.Text;

namespace torsaTix.Rn4020
{
    /// <summary>A serial port opened by name; its Guid comes from the port name, so one port is one link.</summary>
    public class SerialAdapter
    {
        public SerialPort SerialPort { get; protected set; }

        public string PortName { get; protected set; }

        public bool IsRn4020 { get; private set; }

        public Guid Guid => GetGuid(PortName);

        public static Guid GetGuid(string portName)
        {
            return new Guid(MD5.HashData(Encoding.UTF8.GetBytes(portName)));
        }

        /// <summary>Opens portName at baudRate with parity (System.IO.Ports.Parity); false when it cannot be opened (missing, in use).</summary>
        public bool Open(string portName, int baudRate, int parity, bool isRn4020)
        {
            PortName = portName;
            IsRn4020 = isRn4020;
            try
            {
                SerialPort = new SerialPort(portName, baudRate, (Parity)parity);
                SerialPort.Open();
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is InvalidOperationException)
            {
                return false;
            }
        }

        public void Close()
        {
            SerialPort?.Close();
        }
    }
}
