extern alias simulator;

using System;
using System.Threading.Tasks;
using simulator::DeviceSimulator;
using torsaTix.Core;
using torsaTix.Modbus;
using torsaTix.Model;

// TcpModbusRtuDevice.Host and Port are one setting for the whole program: the tests take turns.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace torsaTix.Tests
{
    /// <summary>
    /// The instrument stand-in seeded as one product, reached as the program reaches it: a TcpModbusRtuDevice whose
    /// host and port setting point at the stand-in, identified, and its factory tab made by the app's FactoryTabMap.
    /// </summary>
    public sealed class SimulatedInstrument : IDisposable
    {
        private readonly Simulator _simulator;

        public SimulatedInstrument(string product, string serial = "SN0042", string version = "v1.5")
        {
            _simulator = new Simulator(product, serial, version);
            TcpModbusRtuDevice.Host = "127.0.0.1";
            TcpModbusRtuDevice.Port = _simulator.Start(0);
            Device = new TcpModbusRtuDevice(product, "instrument.invalid");
            Device.StreamResource.ReadTimeout = 300;
        }

        public TcpModbusRtuDevice Device { get; }

        /// <summary>Reads the identity block as the device scan does and makes the product's master.</summary>
        public async Task<SystemParam> IdentifyAsync()
        {
            var master = Device.CreateModbusRtuMaster(1, new SystemParam(), SlaveMode.App, Device.Name);
            var status = await Device.RequestSalveAddressAsync(master);
            Device.CreateModbusRtuMaster(1, status.SystemParam, status.SlaveMode, Device.Name);
            return status.SystemParam;
        }

        /// <summary>The factory tab the app's map makes for the identified product.</summary>
        public async Task<T> CreateTabAsync<T>() where T : ModbusDeviceTabViewModel
        {
            var system = await IdentifyAsync();
            return (T)new torsaTix.PC.FactoryTabMap().CreateFactoryTab(Device, system.ProductId);
        }

        public void Dispose()
        {
            Device.StreamResource.Close();
            _simulator.Dispose();
        }
    }
}
