using System;
using System.Threading.Tasks;

namespace torsaTix.Rn4020
{
    /// <summary>
    /// Serial port of a USB RS-485 adapter or of an RN4020 BLE dongle, over System.IO.Ports.
    /// </summary>
    public class SerialPort
    {
        /// <summary>Pause between the bytes sent, in ms, when a byte send delay is on.</summary>
        public const int ByteSendDelay = 2;

        private readonly System.IO.Ports.SerialPort _port;

        public SerialPort(string portName, int baudRate, System.IO.Ports.Parity parity = System.IO.Ports.Parity.None)
        {
            _port = new System.IO.Ports.SerialPort(portName, baudRate, parity);
        }

        /// <summary>Send byte by byte: set for the instruments whose BLE module drops fast bytes (BOX5-, pH/ORP_).</summary>
        public static bool IsEnableByteSendDelay { get; set; }

        /// <summary>Send byte by byte through an MC17 dongle.</summary>
        public static bool IsEnableByteSendDelay4MC17 { get; set; }

        public string PortName => _port.PortName;

        public bool IsOpen => _port.IsOpen;

        public void Open()
        {
            _port.Open();
        }

        public void Close()
        {
            _port.Close();
        }

        public void DiscardInBuffer()
        {
            _port.DiscardInBuffer();
        }

        public async Task WriteAsync(byte[] buffer, bool byteSendDelay)
        {
            if (!byteSendDelay)
            {
                _port.Write(buffer, 0, buffer.Length);
                return;
            }

            for (int i = 0; i < buffer.Length; i++)
            {
                _port.Write(buffer, i, 1);
                await Task.Delay(ByteSendDelay);
            }
        }

        /// <summary>Reads what has come, waiting at most timeout ms; 0 when nothing came.</summary>
        public Task<int> ReadAsync(byte[] buffer, int offset, int count, int timeout)
        {
            return Task.Run(() =>
            {
                _port.ReadTimeout = timeout;
                try
                {
                    return _port.Read(buffer, offset, count);
                }
                catch (TimeoutException)
                {
                    return 0;
                }
            });
        }
    }
}
