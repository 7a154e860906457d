using torsaTix.Core;
using torsaTix.Model;
using torsaTix.Modbus;

namespace torsaTix.PC.ViewModels
{
    /// <summary>The system and firmware part of the SP4xx pages and tabs: the SP7xx/SP9xx firmware update through the master.</summary>
    public class SP400BootViewModel : SpXXXBootViewModel
    {
        public SP400BootViewModel(ModbusRtuDevice rtuDevice, ProductId id) : this(rtuDevice, new DevicePageParameter { ProductId = id })
        {
        }

        public SP400BootViewModel(ModbusRtuDevice rtuDevice, DevicePageParameter param) : base(rtuDevice, param)
        {
        }
    }
}
