using System;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Messages
{
    /// <summary>An instrument connected through the PC's own Bluetooth, to be identified and listed.</summary>
    public class SystemBleDeviceMessage
    {
        public Guid Guid { get; set; }

        public SystemBleModbusRtuDevice SystemBleModbusRtuDevice { get; set; }

        public string macAddress { get; set; }

        public byte ModbusAddress { get; set; }
    }
}
