using System;
using System.Threading.Tasks;
using Modbus.Utility;

namespace torsaTix.Modbus
{
    /// <summary>Firmware update and value reading, common to the instruments the system tab updates.</summary>
    public partial class ModbusRtuMaster
    {
        /// <summary>Command, image length (2), user update, app image; the instrument puts its verdict in the status register.</summary>
        public const ushort FirmwareCommandRegister = 61000;
        public const ushort FirmwareStatusRegister = 61005;
        /// <summary>Block index, byte count, then the bytes, two a register (the first in the high byte).</summary>
        public const ushort FirmwareBlockRegister = 61010;
        public const int FirmwareBlockBytes = 240;
        public const ushort ValueReadingRegister = 61200;

        public const ushort FirmwareStartCode = 1;
        public const ushort FirmwareFinishCode = 2;

        public async Task<bool> StartFirmwareUpdateAsync(int length, bool isUser, bool isApp)
        {
            var values = new ushort[] { FirmwareStartCode, 0, 0, (ushort)(isUser ? 1 : 0), (ushort)(isApp ? 1 : 0) };
            ModbusUtility.SetUint32(values, 1, (uint)length);
            return await WriteMultipleRegistersAsync(FirmwareCommandRegister, values);
        }

        public async Task<bool> WriteFirmwareBlockAsync(ushort index, byte[] bytes, int offset, int count)
        {
            var values = new ushort[2 + (count + 1) / 2];
            values[0] = index;
            values[1] = (ushort)count;
            for (int i = 0; i < count; i++)
            {
                values[2 + i / 2] |= (ushort)(bytes[offset + i] << (i % 2 == 0 ? 8 : 0));
            }
            return await WriteMultipleRegistersAsync(FirmwareBlockRegister, values);
        }

        /// <summary>Ends the update; the instrument's verdict (0: accepted), or null when it does not answer.</summary>
        public async Task<int?> FinishFirmwareUpdateAsync()
        {
            if (!await WriteSingleRegisterAsync(FirmwareCommandRegister, FirmwareFinishCode))
            {
                return null;
            }
            return (await ReadHoldingRegistersAsync(FirmwareStatusRegister, 1))?[0];
        }

        public Task<bool> SetValueReadingAsync(bool enable)
        {
            return WriteSingleRegisterAsync(ValueReadingRegister, (ushort)(enable ? 1 : 0));
        }
    }
}
