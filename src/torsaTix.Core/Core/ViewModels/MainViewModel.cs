using MvvmCross.Navigation;
using MvvmCross.ViewModels;

namespace torsaTix.Core.ViewModels
{
    /// <summary>The main window's view model: the app's MainViewModel derives from it.</summary>
    public class MainViewModel : MvxViewModel
    {
        public MainViewModel(IMvxNavigationService navigationService)
        {
            NavigationService = navigationService;
        }

        protected IMvxNavigationService NavigationService { get; }
    }
}
