using torsaTix.Core;
using torsaTix.Modbus;
using torsaTix.Model;

namespace torsaTix.PC.ViewModels
{
    /// <summary>Firmware update of the SP400-platform instruments (SP400, SP350, SP360, SP380, SP395, EM400), from their page or factory tab.</summary>
    public class SP400BootViewModel : SpXXXBootViewModel
    {
        public SP400BootViewModel(ModbusRtuDevice rtuDevice, DevicePageParameter param) : base(rtuDevice, param)
        {
        }

        public SP400BootViewModel(ModbusRtuDevice rtuDevice, ProductId id) : this(rtuDevice, new DevicePageParameter { ProductId = id })
        {
        }
    }
}
