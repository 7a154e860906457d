using MvvmCross.Platforms.Wpf.Views;

namespace torsaTix.PC.Views
{
    /// <summary>Holds a device's tabs; the views presented with it as Parent are its pages.</summary>
    public partial class DeviceTabManagerView : MvxWpfView
    {
        public DeviceTabManagerView()
        {
            InitializeComponent();
        }
    }
}
