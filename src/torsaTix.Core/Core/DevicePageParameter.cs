using torsaTix.Model;

namespace torsaTix.Core
{
    /// <summary>What a device page is opened with: the connected instrument's identity and whether it is in its boot loader.</summary>
    public class DevicePageParameter
    {
        public ProductId ProductId { get; set; }

        public string HardVersion { get; set; }

        public string FwVersion { get; set; }

        public string SerialNum { get; set; }

        public bool IsBoot { get; set; }

        public byte ModbusAddress { get; set; }

        /// <summary>The unit a level sensor's page shows its values in.</summary>
        public MetricUnit MetricUnit { get; set; }
    }
}
