namespace torsaTix.Shared
{
    /// <summary>How an instrument was reached: a serial link (USB RS-485 adapter, BLE dongle, PC Bluetooth) or WiFi.</summary>
    public enum DeviceSource
    {
        BLEAdaptor,
        Wifi,
    }
}
