using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.ViewModels;
using ReactiveUI;
using torsaTix.PC.Properties;

namespace torsaTix.PC.ViewModels
{
    /// <summary>The WiFi chooser: the SSID of the instrument's network, and a scan of the PC's WiFi.</summary>
    public class ConnectWifiViewModel : MvxViewModel
    {
        private readonly WifiScan _wifiScan = new WifiScan();
        private string _deviceSsid;

        public ConnectWifiViewModel()
        {
            ScanCommand = ReactiveCommand.CreateFromTask(Scan);
        }

        public string DeviceSsid
        {
            get => _deviceSsid;
            set => SetProperty(ref _deviceSsid, value);
        }

        public ReactiveCommand ScanCommand { get; }

        /// <summary>Scans the PC's WiFi, so that the device's network is found; tells the user when the PC has no WiFi.</summary>
        private async Task Scan()
        {
            if (_wifiScan.NoWifiAvailable)
            {
                await Mvx.Resolve<IUserDialogs>().AlertAsync(string.Format(Resources.ConnectWifiViewModel_Wifi_Connect_Faied_DebugOutput, "this PC has no WiFi"), Resources.ConnectWiFi_Title);
                return;
            }
            await _wifiScan.ScanAsync();
        }
    }
}
