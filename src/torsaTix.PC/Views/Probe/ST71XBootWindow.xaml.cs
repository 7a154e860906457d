using System.Windows;
using torsaTix.Modbus;

namespace torsaTix.PC.Views.Probe
{
    /// <summary>An ST71X that answers only in its YModem boot loader: OK keeps its link for the firmware update, Cancel lets it go.</summary>
    public partial class ST71XBootWindow : Window
    {
        public ST71XBootWindow(ModbusRtuDevice device)
        {
            InitializeComponent();
            DeviceName.Text = device.Name;
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
