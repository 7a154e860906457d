using MvvmCross.Navigation;
using torsaTix.Core;
using torsaTix.Core.ViewModels;
using torsaTix.Modbus;

namespace torsaTix.Shared.ViewModels.SP7X9X4X
{
    /// <summary>The SP-4xx/3xx and EM-4xx page: the system tab and the product's factory tab; the app page adds its settings or notice tab.</summary>
    public class SP4xxPageViewModel : DevicePageViewModel
    {
        public SP4xxPageViewModel(IMvxNavigationService navigationService) : base(navigationService)
        {
        }

        protected override bool CreateSubViewModels(ModbusRtuDevice rtuDevice, DevicePageParameter param)
        {
            AddSystemTab(rtuDevice, param);
            if (!param.IsBoot)
            {
                AddFactoryTab(rtuDevice);
            }
            return true;
        }
    }
}
