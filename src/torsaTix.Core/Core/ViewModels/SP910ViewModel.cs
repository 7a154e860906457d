using MvvmCross.Navigation;
using torsaTix.Modbus;
using torsaTix.Model;

namespace torsaTix.Core.ViewModels
{
    /// <summary>The SP-910 platform page: the system tab and the product's factory tab; the DR-1300FL's factory tab is the app page's own.</summary>
    public class SP910ViewModel : DevicePageViewModel
    {
        public SP910ViewModel(IMvxNavigationService navigationService = null) : base(navigationService)
        {
        }

        protected override bool CreateSubViewModels(ModbusRtuDevice rtuDevice, DevicePageParameter param)
        {
            if (ProductId != ProductId.DR1300_FL)
            {
                return base.CreateSubViewModels(rtuDevice, param);
            }
            AddSystemTab(rtuDevice, param);
            return true;
        }
    }
}
