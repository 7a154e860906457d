using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>The system tab with the firmware update: choose a .bin or .zip image, then update.</summary>
    public partial class SpXXXBootView : UserControl
    {
        public SpXXXBootView()
        {
            InitializeComponent();
        }

        private void OnSelectFirmware(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "Firmware (*.bin;*.zip)|*.bin;*.zip" };
            if (dialog.ShowDialog() == true)
            {
                ((SpXXXBootViewModel)DataContext).BinFilePath = dialog.FileName;
            }
        }
    }
}
