namespace torsaTix.Modbus
{
    public class EM400ModbusRtuMaster : ModbusRtuMaster
    {
        public EM400ModbusRtuMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter) { }
    }
}
