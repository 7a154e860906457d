/*
 * MvxViewFor lets MvvmCross pair this view with ConnectViaSystemBleViewModel; the constructor only
 * loads the XAML.
 */
using MvvmCross.Platforms.Wpf.Views;
using MvvmCross.ViewModels;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views
{
    [MvxViewFor(typeof(ConnectViaSystemBleViewModel))]
    public partial class ConnectViaSystemBleView : MvxWpfView
    {
        public ConnectViaSystemBleView()
        {
            InitializeComponent();
        }
    }
}
