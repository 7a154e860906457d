using MvvmCross.ViewModels;

namespace torsaTix.PC.ViewModels
{
    /// <summary>The WiFi chooser: the SSID of the instrument's network.</summary>
    public class ConnectWifiViewModel : MvxViewModel
    {
        private string _deviceSsid;

        public string DeviceSsid
        {
            get => _deviceSsid;
            set => SetProperty(ref _deviceSsid, value);
        }
    }
}
