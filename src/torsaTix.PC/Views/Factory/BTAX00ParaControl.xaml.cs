using System.Windows.Controls;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Online devices of the BTA-X00 tab; choosing one shows the values read for it.</summary>
    public partial class BTAX00ParaControl : UserControl
    {
        public BTAX00ParaControl()
        {
            InitializeComponent();
        }

        /// <summary>Shows the chosen device; none is chosen while the tab refills its device list.</summary>
        private void DeviceIndex_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (DeviceIndex.SelectedIndex >= 0)
            {
                (DataContext as BTAX00FactoryViewModel)?.DeviceSelectionChanged();
            }
        }
    }
}
