using MvvmCross.Navigation;

namespace torsaTix.Core.ViewModels
{
    /// <summary>The SP-700 page (SP-7xx, SP-6xx, SP-5xx, SP-2xx, HM-1700 and the pH/ORP modules): the system tab and the product's factory tab.</summary>
    public class SP700ViewModel : DevicePageViewModel
    {
        public SP700ViewModel(IMvxNavigationService navigationService = null) : base(navigationService)
        {
        }
    }
}
