// Stand-in for MvvmCross.Platforms.Wpf.Views: a UserControl whose DataContext is its view model.
using System.Windows.Controls;

namespace MvvmCross.Platforms.Wpf.Views
{
    public class MvxWpfView : UserControl
    {
    }

    public class MvxWpfView<TViewModel> : MvxWpfView where TViewModel : class
    {
        public TViewModel ViewModel
        {
            get => DataContext as TViewModel;
            set => DataContext = value;
        }
    }
}
