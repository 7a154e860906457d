using System.Threading.Tasks;
using Modbus.Utility;

namespace torsaTix.Modbus
{
    /// <summary>The SP-3xx/4xx and EM-4xx system settings: Modbus address and baud rate, and the reset command.</summary>
    public partial class ModbusRtuMaster
    {
        /// <summary>Modbus address, baud rate (2); past the firmware blocks (from FirmwareBlockRegister, 2 + 120 registers), which an update writes.</summary>
        public const ushort SystemSettingsRegister = 61150;
        public const ushort SystemCommandRegister = 61160;
        public const ushort SystemResetCode = 1;

        /// <summary>Modbus address and baud rate, or null when the instrument does not answer.</summary>
        public async Task<(ushort Address, uint BaudRate)?> ReadSystemSettingsAsync()
        {
            var r = await ReadHoldingRegistersAsync(SystemSettingsRegister, 3);
            return r == null ? null : (r[0], ModbusUtility.GetUInt32(r, 1));
        }

        public Task<bool> WriteSystemSettingsAsync(ushort address, uint baudRate)
        {
            var values = new ushort[] { address, 0, 0 };
            ModbusUtility.SetUint32(values, 1, baudRate);
            return WriteMultipleRegistersAsync(SystemSettingsRegister, values);
        }

        public Task<bool> ResetSystemSettingsAsync() => WriteSingleRegisterAsync(SystemCommandRegister, SystemResetCode);
    }
}
