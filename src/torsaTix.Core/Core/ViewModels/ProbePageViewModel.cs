using MvvmCross.Navigation;

namespace torsaTix.Core.ViewModels
{
    /// <summary>The page of the ST-500 and ST-590 probes and the UC50: the system tab and the product's factory tab.</summary>
    public class ProbePageViewModel : DevicePageViewModel
    {
        public ProbePageViewModel(IMvxNavigationService navigationService = null) : base(navigationService)
        {
        }
    }
}
