/*
 * Lets the Modbus stream code run over Bluetooth LE by forwarding each write/read exchange to the
 * wrapped BleCore.
 */
using System.Threading.Tasks;
using torsaTix.Modbus;

namespace torsaTix.PC.ViewModels
{
    public class ModbusRtuSystemBleAdapter : ModbusStreamAdapter
    {
        BleCore _bleCore;
        public ModbusRtuSystemBleAdapter(BleCore bleCore)
        {
            _bleCore = bleCore;
        }

        public override async Task<byte[]> WriteReadAsync(byte[] buffer, int responseLength, byte skip = 0)
        {
            return await _bleCore.WriteReadAsync(buffer, responseLength);
        }
        /// <summary>
        /// Makes the same call as WriteReadAsync; both ignore skip, and Close disposes the BleCore.
        /// </summary>
        public override async Task<byte[]> WriteReadAsyncNoCheckEnding(byte[] buffer, int responseLength, byte skip = 0)
        {
            return await _bleCore.WriteReadAsync(buffer, responseLength);
        }
        public override void Close()
        {
            _bleCore.Dispose();
        }
    }
}
