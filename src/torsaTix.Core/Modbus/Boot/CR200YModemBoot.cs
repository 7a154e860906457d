namespace torsaTix.Modbus.Boot
{
    /// <summary>YModem firmware sender of the CR-200/CR-300 corrosion probes, whose boot loader takes 128-byte blocks.</summary>
    public class CR200YModemBoot : YModemBoot
    {
        public const int CR200BlockSize = 128;

        public CR200YModemBoot(ModbusStreamAdapter stream) : base(stream, CR200BlockSize)
        {
        }
    }
}
