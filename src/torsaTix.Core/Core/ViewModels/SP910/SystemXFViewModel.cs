using System.Threading.Tasks;
using torsaTix.Core.ViewModels.SP7X9X4X;
using torsaTix.Modbus;
using torsaTix.Model;

namespace torsaTix.Core.ViewModels.SP910
{
    /// <summary>The system tab of a device page: the instrument's identity and versions, and its firmware update.</summary>
    public class SystemXFViewModel : ModbusDeviceTabViewModel
    {
        public SystemXFViewModel(ModbusRtuDevice device, DevicePageParameter param, SystemParam system, DevicePageViewModel parentViewModel)
            : base("System", device, system.ProductId)
        {
            SystemParam = system;
            SerialNum = param?.SerialNum ?? system.SerialNumber;
            UpdateFirmwareViewModel = new SpUpdateFirmwareViewModel(device?.ModbusRtuMaster);
        }

        public SystemParam SystemParam { get; }

        /// <summary>The identity the device list read (the device's master's), else the page's parameter.</summary>
        protected static SystemParam ListedIdentity(ModbusRtuDevice device, DevicePageParameter param) => device?.ModbusRtuMaster?.SystemParam ?? new SystemParam
        {
            ProductId = param.ProductId, SerialNumber = param.SerialNum, HardVersion = param.HardVersion, FwVersion = param.FwVersion,
        };

        /// <summary>Serial number the device list knows the instrument by.</summary>
        public string SerialNum { get; }

        public UpdateFirmwareViewModel UpdateFirmwareViewModel { get; protected set; }

        /// <summary>Pauses (false) or resumes (true) the instrument's own value reading, so that a firmware update has the link alone.</summary>
        protected Task<bool> ToggleDeviceValueReading(bool enable)
        {
            return ModbusRtuMaster?.SetValueReadingAsync(enable) ?? Task.FromResult(false);
        }
    }
}
