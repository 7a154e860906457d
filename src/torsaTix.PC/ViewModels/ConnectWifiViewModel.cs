using MvvmCross.ViewModels;
using ReactiveUI;

namespace torsaTix.PC.ViewModels
{
    /// <summary>The WiFi chooser: the SSID of the instrument's network, and a scan of the PC's WiFi.</summary>
    public class ConnectWifiViewModel : MvxViewModel
    {
        private readonly WifiScan _wifiScan = new WifiScan();
        private string _deviceSsid;

        public ConnectWifiViewModel()
        {
            ScanCommand = ReactiveCommand.CreateFromTask(() => _wifiScan.ScanAsync());
        }

        public string DeviceSsid
        {
            get => _deviceSsid;
            set => SetProperty(ref _deviceSsid, value);
        }

        public ReactiveCommand ScanCommand { get; }
    }
}
