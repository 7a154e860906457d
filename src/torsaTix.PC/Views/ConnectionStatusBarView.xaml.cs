/*
 * MvxViewFor lets MvvmCross pair this view with ConnectionStatusBarViewModel; the constructor only
 * loads the XAML.
 */
using MvvmCross.Platforms.Wpf.Views;
using MvvmCross.ViewModels;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views
{
    [MvxViewFor(typeof(ConnectionStatusBarViewModel))]
    public partial class ConnectionStatusBarView : MvxWpfView
    {
        public ConnectionStatusBarView()
        {
            InitializeComponent();
        }
    }
}
