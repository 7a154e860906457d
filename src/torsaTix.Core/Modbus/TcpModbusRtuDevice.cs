using System;

namespace torsaTix.Modbus
{
    /// <summary>
    /// Instrument on WiFi, reached over TCP at the setting's Host and Port.
    /// </summary>
    public class TcpModbusRtuDevice : ModbusRtuDevice
    {
        public const int DefaultPort = 502;

        public TcpModbusRtuDevice(string name, string address)
            : base(new ModbusRtuTcpAdapter(string.IsNullOrEmpty(Host) ? address : Host, Port))
        {
            Name = name;
            Address = address;
            Guid = Guid.NewGuid();
        }

        /// <summary>Setting: host to connect to; empty means the device's own address. Starts from TORSATIX_DEVICE_HOST.</summary>
        public static string Host { get; set; } = Environment.GetEnvironmentVariable("TORSATIX_DEVICE_HOST");

        /// <summary>Setting: port to connect to. Starts from TORSATIX_DEVICE_PORT, else DefaultPort.</summary>
        public static int Port { get; set; } = int.TryParse(Environment.GetEnvironmentVariable("TORSATIX_DEVICE_PORT"), out var port) ? port : DefaultPort;

        public override string Name { get; }

        public override string Address { get; }

        public override Guid Guid { get; }
    }
}
