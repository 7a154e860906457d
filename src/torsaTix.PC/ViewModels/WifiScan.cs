/*
 * Runs one Wi-Fi scan over every wireless interface of a WlanClient and completes when the first
 * interface reports a notification. When the client reports no Wi-Fi, it returns an already
 * completed task carrying a default notification.
 */
using SimpleWifi.Win32;
using SimpleWifi.Win32.Interop;
using MvvmCross.ViewModels;
using System.Threading.Tasks;


namespace torsaTix.PC.ViewModels
{
    public class WifiScan
    {
        WlanClient _client;
        public bool NoWifiAvailable;
        public WifiScan()
        {
            
            _client = new WlanClient();
            NoWifiAvailable = _client.NoWifiAvailable;
            _ = _client.NoWifiAvailable;
        }
        public Task<WlanNotificationData> ScanAsync()
        {
            if (_client.NoWifiAvailable)
                return Task.FromResult(default(WlanNotificationData));
            var tcs = new TaskCompletionSource<WlanNotificationData>();
            
            foreach (WlanInterface wirelessInterface in _client.Interfaces)
            {
                // TrySetResult keeps only the first notification from any interface, and later
                // ones are ignored.
                wirelessInterface.WlanNotification +=
                    data => tcs.TrySetResult(data);
            }
            // Handlers are attached to every interface before any scan starts, so a notification
            // raised by an early scan cannot be missed.
            foreach (WlanInterface wirelessInterface in _client.Interfaces)
            {
                wirelessInterface.Scan();
            }
            return tcs.Task;
        }
    }
}
