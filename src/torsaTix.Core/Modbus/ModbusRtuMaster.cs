using System;
using System.Threading.Tasks;
using torsaTix.Model;

namespace torsaTix.Modbus
{
    /// <summary>
    /// Modbus RTU master of one instrument: frames each request (address, function, data, CRC-16) and checks its reply.
    /// The family masters derive from it and name their registers.
    /// </summary>
    public partial class ModbusRtuMaster
    {
        public const byte FunctionReadHoldingRegisters = 3;
        public const byte FunctionWriteSingleRegister = 6;
        public const byte FunctionWriteMultipleRegisters = 16;

        public ModbusRtuMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter)
        {
            SlaveAddress = slaveAddress;
            StreamAdapter = streamAdapter;
        }

        public byte SlaveAddress { get; }

        public ModbusStreamAdapter StreamAdapter { get; }

        public SystemParam SystemParam { get; set; }

        public SlaveMode SlaveMode { get; set; }

        public string Name { get; set; }

        /// <summary>Registers read, or null on a timeout, a bad reply or an exception reply.</summary>
        public async Task<ushort[]> ReadHoldingRegistersAsync(ushort start, ushort count)
        {
            var reply = await TransactAsync(FunctionReadHoldingRegisters, Words(start, count), 5 + 2 * count);
            if (reply == null || reply[2] != 2 * count)
            {
                return null;
            }

            var values = new ushort[count];
            for (int i = 0; i < count; i++)
            {
                values[i] = (ushort)(reply[3 + 2 * i] << 8 | reply[4 + 2 * i]);
            }

            return values;
        }

        public async Task<bool> WriteSingleRegisterAsync(ushort address, ushort value)
        {
            var data = Words(address, value);
            var reply = await TransactAsync(FunctionWriteSingleRegister, data, 8);
            return reply != null && reply.AsSpan(2, 4).SequenceEqual(data);
        }

        public async Task<bool> WriteMultipleRegistersAsync(ushort start, ushort[] values)
        {
            var data = new byte[5 + 2 * values.Length];
            Words(start, (ushort)values.Length).CopyTo(data, 0);
            data[4] = (byte)(2 * values.Length);
            Words(values).CopyTo(data, 5);

            var reply = await TransactAsync(FunctionWriteMultipleRegisters, data, 8);
            return reply != null && reply.AsSpan(2, 4).SequenceEqual(data.AsSpan(0, 4));
        }

        /// <summary>Reads the instrument's identity block; null when it does not answer.</summary>
        public async Task<SlaveStatus> RequestSalveAddressAsync()
        {
            var block = await ReadHoldingRegistersAsync(IdentityBlock.Start, IdentityBlock.Length);
            if (block == null)
            {
                return null;
            }

            return new SlaveStatus
            {
                SlaveMode = (SlaveMode)block[IdentityBlock.Mode],
                SystemParam = new SystemParam
                {
                    ProductId = (ProductId)block[IdentityBlock.Product],
                    SerialNumber = IdentityBlock.GetText(block, IdentityBlock.Serial, IdentityBlock.SerialLength),
                    HardVersion = IdentityBlock.GetText(block, IdentityBlock.HardVersion, IdentityBlock.VersionLength),
                    FwVersion = IdentityBlock.GetText(block, IdentityBlock.FwVersion, IdentityBlock.VersionLength),
                    DeviceName = IdentityBlock.GetText(block, IdentityBlock.DeviceName, IdentityBlock.DeviceNameLength),
                },
            };
        }

        /// <summary>
        /// Sends one request and gives its reply frame, or null on a timeout, a wrong length, address or function
        /// (an exception reply has function | 0x80) or a CRC mismatch.
        /// </summary>
        protected async Task<byte[]> TransactAsync(byte function, byte[] data, int replyLength)
        {
            var request = new byte[data.Length + 4];
            request[0] = SlaveAddress;
            request[1] = function;
            data.CopyTo(request, 2);
            AppendCrc(request);

            var reply = await StreamAdapter.WriteReadAsync(request, replyLength);
            if (reply == null || reply.Length != replyLength || reply[0] != SlaveAddress || reply[1] != function ||
                Crc16(reply, reply.Length - 2) != (reply[^2] | reply[^1] << 8))
            {
                return null;
            }

            return reply;
        }

        /// <summary>CRC-16 of Modbus (polynomial 0xA001, start 0xFFFF) over the first count bytes.</summary>
        public static ushort Crc16(byte[] buffer, int count)
        {
            ushort crc = 0xFFFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= buffer[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (ushort)(crc >> 1 ^ 0xA001) : (ushort)(crc >> 1);
                }
            }

            return crc;
        }

        /// <summary>Fills the last two bytes of frame with the CRC of the rest, low byte first.</summary>
        protected static void AppendCrc(byte[] frame)
        {
            ushort crc = Crc16(frame, frame.Length - 2);
            frame[^2] = (byte)crc;
            frame[^1] = (byte)(crc >> 8);
        }

        /// <summary>Big-endian bytes of the words, as Modbus sends them.</summary>
        protected static byte[] Words(params ushort[] words)
        {
            var bytes = new byte[2 * words.Length];
            for (int i = 0; i < words.Length; i++)
            {
                bytes[2 * i] = (byte)(words[i] >> 8);
                bytes[2 * i + 1] = (byte)words[i];
            }

            return bytes;
        }
    }
}
