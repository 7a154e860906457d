using MvvmCross.Navigation;
using torsaTix.Core;
using torsaTix.Core.ViewModels;
using torsaTix.Modbus;

namespace torsaTix.Shared.ViewModels
{
    /// <summary>The page of the CR-200/CR-300 corrosion probes: the system tab, the product's factory tab and the chart tab.</summary>
    public class CorrosionPageViewModel : DevicePageViewModel
    {
        public CorrosionPageViewModel(IMvxNavigationService navigationService) : base(navigationService)
        {
        }

        protected override bool CreateSubViewModels(ModbusRtuDevice rtuDevice, DevicePageParameter param)
        {
            base.CreateSubViewModels(rtuDevice, param);
            if (!param.IsBoot)
            {
                DevicePageItems.Add(new ProbeChartViewModel(rtuDevice, ProductId));
            }
            return true;
        }
    }
}
