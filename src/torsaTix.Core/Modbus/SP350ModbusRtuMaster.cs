namespace torsaTix.Modbus
{
    public class SP350ModbusRtuMaster : ModbusRtuMaster
    {
        public SP350ModbusRtuMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter) { }
    }
}
