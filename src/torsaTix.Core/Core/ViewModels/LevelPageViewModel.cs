using MvvmCross.Navigation;

namespace torsaTix.Core.ViewModels
{
    /// <summary>The page of the level and pressure level sensors: the system tab and the product's factory tab.</summary>
    public class LevelPageViewModel : DevicePageViewModel
    {
        public LevelPageViewModel(IMvxNavigationService navigationService = null) : base(navigationService)
        {
        }
    }
}
