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
            // Host and Port are static, so they are set before the device is built and stay set
            // until the next instrument replaces them.
            TcpModbusRtuDevice.Host = "127.0.0.1";
            TcpModbusRtuDevice.Port = _simulator.Start(0);
            Device = new TcpModbusRtuDevice(product, "instrument.invalid");
            // One second is the most a read waits for a reply that never comes.
            Device.StreamResource.ReadTimeout = 1000;
        }

        public TcpModbusRtuDevice Device { get; }

        /// <summary>Reads the identity block as the device scan does and makes the product's master.</summary>
        public async Task<SystemParam> IdentifyAsync()
        {
            // A first master, built with a blank SystemParam in App mode, is only for reading the
            // identity block.
            var master = Device.CreateModbusRtuMaster(1, new SystemParam(), SlaveMode.App, Device.Name);
            var status = await Device.RequestSalveAddressAsync(master);
            // The master is rebuilt with the read identity and slave mode, and this one stays on
            // Device.
            Device.CreateModbusRtuMaster(1, status.SystemParam, status.SlaveMode, Device.Name);
            return status.SystemParam;
        }

        /// <summary>The factory tab the app's map makes for the identified product.</summary>
        public async Task<T> CreateTabAsync<T>() where T : ModbusDeviceTabViewModel
        {
            var system = await IdentifyAsync();
            // the DR1300-FL's factory tab is made by its SP910 page, not the map
            return (T)(new torsaTix.PC.FactoryTabMap().CreateFactoryTab(Device, system.ProductId)
                ?? (system.ProductId == ProductId.DR1300_FL ? new torsaTix.PC.ViewModels.SP910EXEMFactoryViewModel(Device, system.ProductId) : null));
        }

        /// <summary>Executes a command of the tab (internal tabs too) with its parameter and waits for it.</summary>
        public static Task Run(object tab, string command, object parameter = null)
        {
            // An unknown command name gives a null property and throws.
            var cmd = tab.GetType().GetProperty(command).GetValue(tab);
            // The parameter, even when null, goes in as the single argument of Execute.
            object run = cmd.GetType().GetMethod("Execute").Invoke(cmd, new[] { parameter });
            // The dynamic cast picks the ToTask overload for the observable's runtime type, so the
            // task ends when the command finishes.
            return (Task)System.Reactive.Threading.Tasks.TaskObservableExtensions.ToTask((dynamic)run);
        }

        public void Dispose()
        {
            Device.StreamResource.Close();
            _simulator.Dispose();
        }
    }

    /// <summary>A tab whose class is internal to the program, its properties and commands reached by name.</summary>
    public sealed class Tab : System.Dynamic.DynamicObject
    {
        private readonly object _tab;

        public Tab(object tab) => _tab = tab;

        public Task Run(string command, object parameter = null) => SimulatedInstrument.Run(_tab, command, parameter);

        public override bool TryGetMember(System.Dynamic.GetMemberBinder binder, out object result)
        {
            // Always reports success; an unknown member name throws instead of failing the
            // binding.
            result = _tab.GetType().GetProperty(binder.Name).GetValue(_tab);
            return true;
        }

        public override bool TrySetMember(System.Dynamic.SetMemberBinder binder, object value)
        {
            _tab.GetType().GetProperty(binder.Name).SetValue(_tab, value);
            return true;
        }
    }
}
