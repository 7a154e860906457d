using System.IO;
using System.Windows;
using Microsoft.Win32;
using torsaTix.Modbus;
using torsaTix.Modbus.Boot;

namespace torsaTix.PC.Views.Probe
{
    /// <summary>
    /// An ST71X in its YModem boot loader: the firmware image is sent to it by YModem, over the link it was found on or, opened
    /// from the main menu, over the serial port chosen here. Over Bluetooth, OK keeps the link and Cancel lets it go; a serial
    /// link goes either way when no listed entry uses it.
    /// </summary>
    public partial class ST71XBootWindow : Window
    {
        private readonly ModbusRtuDevice _device;

        public ST71XBootWindow() : this(null)
        {
        }

        public ST71XBootWindow(ModbusRtuDevice device)
        {
            InitializeComponent();
            _device = device;
            DeviceName.Text = device?.Name;
            Ports.ItemsSource = System.IO.Ports.SerialPort.GetPortNames();
            Ports.Visibility = device == null ? Visibility.Visible : Visibility.Collapsed;
        }

        private async void Update_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "Firmware (*.bin)|*.bin" };
            if (dialog.ShowDialog(this) != true || (_device == null && Ports.SelectedItem == null))
            {
                return;
            }
            ModbusStreamAdapter link = _device?.StreamResource;
            if (link == null)
            {
                var adapter = new torsaTix.Rn4020.SerialAdapter();
                if (!adapter.Open((string)Ports.SelectedItem, 115200, 0, false))
                {
                    MessageBox.Show(this, Properties.Resources.SerialPortExtension_Str_125_0_1, Title);
                    return;
                }
                link = new ModbusRtuSerialAdapter(adapter.SerialPort, false, false);
            }
            var sent = await new YModemBoot(link).SendAsync(Path.GetFileName(dialog.FileName), File.ReadAllBytes(dialog.FileName), p => Dispatcher.Invoke(() => Progress.Value = p));
            if (_device == null)
            {
                link.Close();
            }
            MessageBox.Show(this, sent ? "OK" : Properties.Resources.ST71XBootWindow_error, Title);
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
