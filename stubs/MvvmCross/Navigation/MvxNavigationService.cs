// Stand-in for MvvmCross.Navigation: navigates to a view model by asking the presenter to show its view, and closes it again.
using System.Threading.Tasks;
using MvvmCross.Presenters;
using MvvmCross.ViewModels;

namespace MvvmCross.Navigation
{
    public interface IMvxNavigationService
    {
        Task<bool> Navigate(IMvxViewModel viewModel);

        Task<bool> Close(IMvxViewModel viewModel);
    }

    public class MvxNavigationService : IMvxNavigationService
    {
        private readonly IMvxViewPresenter _presenter;

        public MvxNavigationService(IMvxViewPresenter presenter)
        {
            _presenter = presenter;
        }

        public Task<bool> Navigate(IMvxViewModel viewModel) => _presenter.Show(viewModel);

        public Task<bool> Close(IMvxViewModel viewModel) => _presenter.Close(viewModel);
    }
}
