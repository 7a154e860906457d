/*
 * Chooses the boot view model shown on the corrosion page. By default it is an SP400BootViewModel
 * driving a CR200YModemBoot over the device's stream. A CR300 connected through a serial adapter
 * that is not RN4020 gets an ST500BootViewModel instead. Sub-view models come unchanged from the
 * base class.
 */
using torsaTix.Core;
using torsaTix.Core.ViewModels.SP910;
using torsaTix.Model;
using torsaTix.Modbus;
using torsaTix.Modbus.Boot;
using torsaTix.Rn4020;
using torsaTix.Shared.ViewModels;

namespace torsaTix.PC.ViewModels.Probe
{
    public class PcCorrosionPageViewModel : CorrosionPageViewModel
    {
        public PcCorrosionPageViewModel() : base(null)
        {

        }
        protected override void CreateSystemViewModel(ModbusRtuDevice rtuDevice, DevicePageParameter param)
        {
            var yModemBoot = new CR200YModemBoot(rtuDevice.StreamResource);
            System = new SP400BootViewModel(rtuDevice, yModemBoot, ProductId);

            if (ProductId == ProductId.CR300)
            {
                var rtuSerial = rtuDevice.StreamResource as ModbusRtuSerialAdapter;
                // The as-cast gives null for any other stream type, and those connections keep the
                // default view model.
                if (rtuSerial != null && rtuSerial.IsRn4020 == false)
                {
                    System = new ST500BootViewModel(rtuDevice, param);
                }
            }



        }
        protected override bool CreateSubViewModels(ModbusRtuDevice rtuDevice, DevicePageParameter param)
        {
            return base.CreateSubViewModels(rtuDevice, param);
        }
    }
}
