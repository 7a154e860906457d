using System.Threading.Tasks;

namespace torsaTix.Modbus
{
    /// <summary>Master of the wireless pH/ORP modules.</summary>
    public class pH_ORP_ModbusBleMaster : ModbusRtuMaster
    {
        /// <summary>pH, ORP (mV) and temperature (°C), a float each, low word first.</summary>
        public const ushort ReadingStart = 1000;
        public const ushort ReadingLength = 6;

        public pH_ORP_ModbusBleMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter)
        {
        }

        /// <summary>The reading block, or null when the module does not answer.</summary>
        public Task<ushort[]> ReadReadingAsync()
        {
            return ReadHoldingRegistersAsync(ReadingStart, ReadingLength);
        }
    }
}
