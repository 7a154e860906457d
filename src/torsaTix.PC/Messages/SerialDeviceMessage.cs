using System;
using torsaTix.Modbus;

namespace torsaTix.PC.Messages
{
    /// <summary>An instrument on a serial link (USB RS-485 adapter or BLE dongle) to be identified and listed.</summary>
    public class SerialDeviceMessage
    {
        public Guid Guid { get; set; }

        public SerialModbusRtuDevice SerialModbusRtuDevice { get; set; }

        public string macAddress { get; set; }

        public byte ModbusAddress { get; set; }
    }
}
