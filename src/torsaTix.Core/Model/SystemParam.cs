namespace torsaTix.Model
{
    /// <summary>
    /// Identity of an instrument, as ModbusRtuMaster.RequestSalveAddressAsync reads it.
    /// </summary>
    public class SystemParam
    {
        public ProductId ProductId { get; set; }

        public string SerialNumber { get; set; }

        public string HardVersion { get; set; }

        public string FwVersion { get; set; }

        public string DeviceName { get; set; }
    }
}
