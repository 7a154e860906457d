using System;
using System.Text;
using System.Threading.Tasks;

namespace torsaTix.Modbus.Boot
{
    /// <summary>
    /// Sends a firmware image by YModem (CRC-16/XMODEM) to an instrument's boot loader over the device's link:
    /// the header block, the data in BlockSize blocks (1024: STX, 128: SOH), EOT (answered ACK, 'C'), then the empty header that ends the batch.
    /// </summary>
    public class YModemBoot
    {
        public const byte SOH = 0x01, STX = 0x02, EOT = 0x04, ACK = 0x06, NAK = 0x15, CAN = 0x18, CRC = (byte)'C', PAD = 0x1A;
        public const int HeaderBlockSize = 128;
        public const int MaxRetries = 10;

        public YModemBoot(ModbusStreamAdapter stream, int blockSize = 1024)
        {
            Stream = stream;
            BlockSize = blockSize;
        }

        public ModbusStreamAdapter Stream { get; }

        public int BlockSize { get; }

        /// <summary>True when the receiver took every block and the end; progress gets the percent sent. NAK or no answer resends, CAN fails.</summary>
        public async Task<bool> SendAsync(string fileName, byte[] data, Action<int> progress)
        {
            var header = new byte[HeaderBlockSize];
            var info = Encoding.ASCII.GetBytes(fileName + "\0" + data.Length);
            Array.Copy(info, header, Math.Min(info.Length, header.Length - 1));
            if (!await ExchangeAsync(Array.Empty<byte>(), CRC) || !await ExchangeAsync(Block(0, header), ACK, CRC))
            {
                return await CancelAsync();
            }

            int blocks = (data.Length + BlockSize - 1) / BlockSize;
            for (int i = 0; i < blocks; i++)
            {
                var payload = new byte[BlockSize];
                Array.Fill(payload, PAD);
                Array.Copy(data, i * BlockSize, payload, 0, Math.Min(BlockSize, data.Length - i * BlockSize));
                if (!await ExchangeAsync(Block((byte)(i + 1), payload), ACK))
                {
                    return await CancelAsync();
                }
                progress?.Invoke((i + 1) * 100 / blocks);
            }

            // EOT's ACK comes with the 'C' that asks for the closing block, as the header's does
            return await ExchangeAsync(new[] { EOT }, ACK, CRC) && await ExchangeAsync(Block(0, new byte[HeaderBlockSize]), ACK) || await CancelAsync();
        }

        /// <summary>CRC-16/XMODEM: polynomial 0x1021, start 0.</summary>
        public static ushort Crc16(byte[] data, int offset, int count)
        {
            ushort crc = 0;
            for (int i = offset; i < offset + count; i++)
            {
                crc ^= (ushort)(data[i] << 8);
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 0x8000) != 0 ? (ushort)(crc << 1 ^ 0x1021) : (ushort)(crc << 1);
                }
            }
            return crc;
        }

        private static byte[] Block(byte number, byte[] payload)
        {
            var frame = new byte[payload.Length + 5];
            frame[0] = payload.Length == 1024 ? STX : SOH;
            frame[1] = number;
            frame[2] = (byte)~number;
            payload.CopyTo(frame, 3);
            ushort crc = Crc16(payload, 0, payload.Length);
            frame[^2] = (byte)(crc >> 8);
            frame[^1] = (byte)crc;
            return frame;
        }

        /// <summary>Sends frame until the reply is the one expected; false on CAN, another reply or MaxRetries NAKs or silences.</summary>
        private async Task<bool> ExchangeAsync(byte[] frame, params byte[] expected)
        {
            for (int i = 0; i < MaxRetries; i++)
            {
                var reply = await Stream.WriteReadAsyncNoCheckEnding(frame, expected.Length);
                if (reply == null || reply[0] == NAK)
                {
                    continue;
                }
                return reply.AsSpan().SequenceEqual(expected);
            }
            return false;
        }

        private async Task<bool> CancelAsync()
        {
            await Stream.WriteReadAsyncNoCheckEnding(new[] { CAN, CAN }, 0);
            return false;
        }
    }
}
