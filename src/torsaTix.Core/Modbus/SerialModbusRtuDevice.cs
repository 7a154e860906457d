using System;
using System.Threading.Tasks;
using torsaTix.Rn4020;

namespace torsaTix.Modbus
{
    /// <summary>
    /// Instrument on a serial port: a USB RS-485 adapter, or an RN4020 BLE dongle (isRn4020).
    /// </summary>
    public class SerialModbusRtuDevice : ModbusRtuDevice
    {
        public SerialModbusRtuDevice(bool isRn4020, SerialPort serialPort, string name, Guid guid, bool isEnableByteSendDelay4MC17)
            : base(new ModbusRtuSerialAdapter(serialPort, isRn4020, isEnableByteSendDelay4MC17))
        {
            Name = name;
            Address = serialPort?.PortName;
            Guid = guid;
        }

        public override string Name { get; }

        public override string Address { get; }

        public override Guid Guid { get; }

        /// <summary>An RN4020 dongle's connection ends before its port closes, so that the dongle answers its commands again.</summary>
        public override async Task DisconnectAsyc(int delay, bool closeStream)
        {
            await Task.Delay(delay);
            if (closeStream && StreamResource is ModbusRtuSerialAdapter { IsRn4020: true } link && link.SerialPort.IsOpen)
            {
                await new BLEAdapter(link.SerialPort).DisconnectAsync();
            }
            await base.DisconnectAsyc(0, closeStream);
        }
    }
}
