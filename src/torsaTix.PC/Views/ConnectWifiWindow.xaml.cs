/*
 * Binds the window to its own ConnectWifiViewModel and closes with a result when OK is clicked.
 */
using System.Windows;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views
{
    /// <summary>Chooses the WiFi network of the instrument to connect.</summary>
    public partial class ConnectWifiWindow : Window
    {
        public ConnectWifiWindow()
        {
            InitializeComponent();
            DataContext = ViewModel;
        }

        public ConnectWifiViewModel ViewModel { get; } = new ConnectWifiViewModel();

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog; a blank or whitespace
            // DeviceSsid gives false.
            DialogResult = !string.IsNullOrWhiteSpace(ViewModel.DeviceSsid);
        }
    }
}
