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

        /// <summary>A tab driving the given master (the probe tabs).</summary>
        protected ModbusDeviceTabViewModel(ModbusRtuMaster master, DevicePageParameter param) : base(null)
        {
            _master = master;
            ProductId = param.ProductId;
        }

        private readonly ModbusRtuMaster _master;

        public ModbusRtuDevice ModbusRtuDevice { get; }

        public ModbusRtuMaster ModbusRtuMaster => _master ?? ModbusRtuDevice?.ModbusRtuMaster;

        public ProductId ProductId { get; set; }
    }
}
