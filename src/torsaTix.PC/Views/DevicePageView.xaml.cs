using System.Windows.Controls;

namespace torsaTix.PC.Views
{
    /// <summary>A device page (DevicePageViewModel and its subclasses): a tab for each of its DevicePageItems.</summary>
    public partial class DevicePageView : UserControl
    {
        public DevicePageView()
        {
            InitializeComponent();
        }
    }
}
