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

        private string _header;
        public string Header
        {
            get => _header;
            set => SetProperty(ref _header, value);
        }

        public ModbusRtuDevice ModbusRtuDevice { get; }

        public ModbusRtuMaster ModbusRtuMaster => ModbusRtuDevice?.ModbusRtuMaster;

        public ProductId ProductId { get; set; }

        public virtual Task StartTab()
        {
            return Task.CompletedTask;
        }

        public virtual void StopTab()
        {
        }
    }
}
