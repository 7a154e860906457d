using torsaTix.Modbus;
using torsaTix.Model;

namespace torsaTix.Core.ViewModels
{
    /// <summary>Device list entry of a level sensor.</summary>
    public class LevelItemViewModel : DeviceItemViewModel
    {
        public LevelItemViewModel(SystemParam system, ModbusRtuDevice device, bool isBootMode)
            : base(system, device, isBootMode)
        {
        }

        /// <summary>The unit the level sensor's page shows its values in.</summary>
        public UnitViewModel UnitViewModel { get; } = new UnitViewModel();
    }
}
