/*
 * MvxViewFor lets MvvmCross pair this view with DeviceScanViewModel; the constructor only loads
 * its XAML.
 */
using MvvmCross.Platforms.Wpf.Views;
using MvvmCross.ViewModels;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views
{
    [MvxViewFor(typeof(DeviceScanViewModel))]
    public partial class DeviceScanView : MvxWpfView
    {
        public DeviceScanView()
        {
            InitializeComponent();
        }
    }
}
