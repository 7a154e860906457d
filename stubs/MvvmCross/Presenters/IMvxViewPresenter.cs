// Stand-in for MvvmCross.Presenters: shows and closes the view of a view model (the WPF one is MvxWpfViewPresenter).
using System.Threading.Tasks;
using MvvmCross.ViewModels;

namespace MvvmCross.Presenters
{
    public interface IMvxViewPresenter
    {
        Task<bool> Show(IMvxViewModel viewModel);

        Task<bool> Close(IMvxViewModel viewModel);
    }
}
