// Stand-in for the instrument: runs Simulator, a plain Modbus RTU slave, until Ctrl+C.
using System;
using System.Threading.Tasks;

namespace DeviceSimulator
{
    internal static class Program
    {
        private static async Task<int> Main(string[] args)
        {
            string product = "SP710";
            string serial = "00000001";
            string version = "v1.0";
            string serialPort = null;
            string rn4020Port = null;
            int port = 5020;

            for (int i = 0; i < args.Length; i += 2)
            {
                string value = i + 1 < args.Length ? args[i + 1] : null;
                switch (args[i])
                {
                    case "--product": product = value; break;
                    case "--serial": serial = value; break;
                    case "--version": version = value; break;
                    case "--port": port = int.Parse(value); break;
                    case "--serial-port": serialPort = value; break;
                    case "--rn4020-port": rn4020Port = value; break;
                    default:
                        Console.Error.WriteLine("usage: DeviceSimulator [--product NAME] [--serial SN] [--version V] [--port PORT] [--serial-port PATH] [--rn4020-port PATH]");
                        return 2;
                }
            }

            using (var simulator = new Simulator(product, serial, version))
            {
                port = simulator.Start(port);
                if (serialPort != null)
                {
                    simulator.StartSerial(serialPort);
                }

                if (rn4020Port != null)
                {
                    simulator.StartSerial(rn4020Port, true);
                }

                Console.WriteLine($"{product} {serial} {version}: Modbus RTU on 127.0.0.1:{port}" + (serialPort != null ? $" and {serialPort}" : ""));

                var stop = new TaskCompletionSource();
                Console.CancelKeyPress += (s, e) =>
                {
                    e.Cancel = true;
                    stop.TrySetResult();
                };
                await stop.Task;
            }

            return 0;
        }
    }
}
