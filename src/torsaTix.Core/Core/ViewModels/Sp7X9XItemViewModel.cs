using torsaTix.Modbus;
using torsaTix.Model;

namespace torsaTix.Core.ViewModels
{
    /// <summary>Device list entry of an SP-7xx/9xx photometer (SP200 to SP910, HM1700).</summary>
    public class Sp7X9XItemViewModel : DeviceItemViewModel
    {
        public Sp7X9XItemViewModel(SystemParam system, ModbusRtuDevice device, bool isBootMode)
            : base(system, device, isBootMode)
        {
        }
    }
}
