using torsaTix.Core.ViewModels;
using torsaTix.Modbus;
using torsaTix.Modbus.Boot;
using torsaTix.Model;

namespace torsaTix.Core
{
    /// <summary>Device list entry of an SP-3xx/4xx sensor or EM400.</summary>
    public class Sp4XxItemViewModel : DeviceItemViewModel
    {
        public Sp4XxItemViewModel(SystemParam system, ModbusRtuDevice device, bool isBootMode)
            : base(system, device, isBootMode)
        {
        }

        /// <summary>The YModem sender of an instrument sitting in its YModem boot loader; null otherwise.</summary>
        public YModemBoot YModemBoot { get; set; }
    }
}
