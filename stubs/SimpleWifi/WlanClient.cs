// Stand-in for SimpleWifi (SimpleWifi.Win32 WlanClient/WlanInterface, SimpleWifi.Win32.Interop WlanNotificationData):
// the native Windows WLAN API is not here, so the client finds no WiFi: NoWifiAvailable is true and Interfaces is empty.
using System;
using SimpleWifi.Win32.Interop;

namespace SimpleWifi.Win32
{
    public delegate void WlanNotificationEventHandler(WlanNotificationData notifyData);

    public class WlanClient
    {
        public WlanInterface[] Interfaces { get; } = Array.Empty<WlanInterface>();

        public bool NoWifiAvailable => Interfaces.Length == 0;
    }

    public class WlanInterface
    {
        private WlanInterface()
        {
        }

        public event WlanNotificationEventHandler WlanNotification;

        public void Scan()
        {
            WlanNotification?.Invoke(default);
        }
    }
}

namespace SimpleWifi.Win32.Interop
{
    public struct WlanNotificationData
    {
    }
}
