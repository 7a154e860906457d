/*
 * Carries Modbus frames over a serial port: each transfer clears pending input, writes the request
 * and collects the reply through the inherited ReadReplyAsync loop, so it keeps the base
 * ReadTimeout and exception-reply handling. The two public read calls differ only in whether that
 * loop stops early at an exception reply.
 */
using System.Threading.Tasks;
using torsaTix.Rn4020;

namespace torsaTix.Modbus
{
    /// <summary>
    /// Link over a serial port: a USB RS-485 adapter, or an RN4020 BLE dongle.
    /// </summary>
    public class ModbusRtuSerialAdapter : ModbusStreamAdapter
    {
        private readonly bool _isEnableByteSendDelay4MC17;

        public ModbusRtuSerialAdapter(SerialPort serialPort, bool isRn4020, bool isEnableByteSendDelay4MC17)
        {
            SerialPort = serialPort;
            IsRn4020 = isRn4020;
            _isEnableByteSendDelay4MC17 = isEnableByteSendDelay4MC17;
        }

        public SerialPort SerialPort { get; }

        public bool IsRn4020 { get; }

        public override Task<byte[]> WriteReadAsync(byte[] buffer, int responseLength, byte skip = 0)
        {
            return TransferAsync(buffer, responseLength, skip, true);
        }

        public override Task<byte[]> WriteReadAsyncNoCheckEnding(byte[] buffer, int responseLength, byte skip = 0)
        {
            return TransferAsync(buffer, responseLength, skip, false);
        }

        public override void Close()
        {
            SerialPort?.Close();
        }

        private async Task<byte[]> TransferAsync(byte[] buffer, int responseLength, byte skip, bool checkEnding)
        {
            // A missing or closed port gives null, the same result as a timeout, and nothing is
            // sent.
            if (SerialPort == null || !SerialPort.IsOpen)
            {
                return null;
            }

            // Dropping stale input first keeps the bytes of a late earlier reply from being read
            // as the start of this one.
            SerialPort.DiscardInBuffer();
            await SerialPort.WriteAsync(buffer, SerialPort.IsEnableByteSendDelay || _isEnableByteSendDelay4MC17);
            return await ReadReplyAsync(SerialPort.ReadAsync, responseLength, skip, checkEnding);
        }
    }
}
