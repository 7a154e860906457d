using MvvmCross.Navigation;

namespace torsaTix.Core.ViewModels
{
    /// <summary>The page of the PowerPack Pro, MA-BLE-2 and MA-WB: the system tab and the product's factory tab.</summary>
    public class PowerPackProPageViewModel : DevicePageViewModel
    {
        public PowerPackProPageViewModel(IMvxNavigationService navigationService = null) : base(navigationService)
        {
        }
    }
}
