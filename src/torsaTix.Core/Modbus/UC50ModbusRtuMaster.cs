using System.Threading.Tasks;

namespace torsaTix.Modbus
{
    /// <summary>Master of the UC50: the system block of the BTA-100 and its device name.</summary>
    public class UC50ModbusRtuMaster : BTA100ModbusRtuMaster
    {
        public UC50ModbusRtuMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter)
        {
        }

        public Task<bool> SysSetDeviceName(string name) => WriteMultipleRegistersAsync(SystemStart + DeviceNameOffset, Text(name, 8));
    }
}
