namespace torsaTix.Rn4020
{
    /// <summary>A device found by a scan: the port it was found through, its address and advertised name.</summary>
    public class ScanResult
    {
        public ScanResult(string portName, string macAddress, string deviceName)
        {
            PortName = portName;
            MacAddress = macAddress;
            DeviceName = deviceName;
        }

        public string PortName { get; }

        public string MacAddress { get; }

        public string DeviceName { get; }

        /// <summary>Name and address, as the chooser lists it.</summary>
        public string ToDisplay()
        {
            return string.IsNullOrEmpty(MacAddress) ? DeviceName : $"{DeviceName} ({MacAddress})";
        }
    }
}
