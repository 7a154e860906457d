namespace torsaTix.Model
{
    /// <summary>Modbus communication settings of a level sensor.</summary>
    public class CommParameters
    {
        public ushort ModbusAddr;
        public ushort Baudrate;
        public ushort DataBits;
        public ushort StopBits;
        public ushort Parity;
        public string SParity;
    }
}
