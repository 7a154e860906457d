using torsaTix.Modbus;
using torsaTix.Model;

namespace torsaTix.Core.ViewModels
{
    /// <summary>Device list entry of an SP-3xx/4xx sensor or EM400.</summary>
    public class Sp4XxItemViewModel : DeviceItemViewModel
    {
        public Sp4XxItemViewModel(SystemParam system, ModbusRtuDevice device, bool isBootMode)
            : base(system, device, isBootMode)
        {
        }
    }
}
