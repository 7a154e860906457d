using System.Threading.Tasks;
using MvvmCross.ViewModels;
using torsaTix.Modbus;
using torsaTix.Model;

namespace torsaTix.Core
{
    /// <summary>
    /// One tab of a device page: the device's master and product, started when the tab is shown and stopped when it is left.
    /// </summary>
    public abstract class ModbusDeviceTabViewModel : MvxViewModel
    {
        protected ModbusDeviceTabViewModel(string title, ModbusRtuDevice device, ProductId id)
        {
            Header = title;
            ModbusRtuDevice = device;
            ProductId = id;
        }

        /// <summary>A tab driving the given master (the probe tabs).</summary>
        protected ModbusDeviceTabViewModel(ModbusRtuMaster master, DevicePageParameter param)
        {
            _master = master;
            ProductId = param.ProductId;
        }

        private readonly ModbusRtuMaster _master;

        private string _header;
        public string Header
        {
            get => _header;
            set => SetProperty(ref _header, value);
        }

        public ModbusRtuDevice ModbusRtuDevice { get; }

        public ModbusRtuMaster ModbusRtuMaster => _master ?? ModbusRtuDevice?.ModbusRtuMaster;

        public ProductId ProductId { get; }

        public virtual Task StartTab()
        {
            return Task.CompletedTask;
        }

        public virtual void StopTab()
        {
        }
    }
}
