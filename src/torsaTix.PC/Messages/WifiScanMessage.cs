namespace torsaTix.PC.Messages
{
    /// <summary>The WiFi network (SSID) of the instrument chosen to connect.</summary>
    public class WifiScanMessage
    {
        public WifiScanMessage(string deviceSsid)
        {
            DeviceSsid = deviceSsid;
        }

        public string DeviceSsid { get; }
    }
}
