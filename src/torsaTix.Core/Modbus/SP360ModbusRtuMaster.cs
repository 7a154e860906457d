namespace torsaTix.Modbus
{
    public class SP360ModbusRtuMaster : ModbusRtuMaster
    {
        public SP360ModbusRtuMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter) { }
    }
}
