using torsaTix.Core.ViewModels;
using torsaTix.Modbus;
using torsaTix.Model;

namespace torsaTix.Core
{
    /// <summary>
    /// One tab of a device page: the device's master and product, started when the tab is shown and stopped when it is left.
    /// </summary>
    public abstract class ModbusDeviceTabViewModel : TabViewModel
    {
        protected ModbusDeviceTabViewModel(string title, ModbusRtuDevice device, ProductId id) : base(title)
        {
            ModbusRtuDevice = device;
            ProductId = id;
        }

        public ModbusRtuDevice ModbusRtuDevice { get; }

        public ModbusRtuMaster ModbusRtuMaster => ModbusRtuDevice?.ModbusRtuMaster;

        public ProductId ProductId { get; }
    }
}
