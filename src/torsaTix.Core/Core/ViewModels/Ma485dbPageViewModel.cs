using MvvmCross.Navigation;

namespace torsaTix.Core.ViewModels
{
    /// <summary>The page of the MA-485DB: the system tab and the product's factory tab.</summary>
    public class Ma485dbPageViewModel : DevicePageViewModel
    {
        public Ma485dbPageViewModel(IMvxNavigationService navigationService = null) : base(navigationService)
        {
        }
    }
}
