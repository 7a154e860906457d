extern alias simulator;

using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using MvvmCross;
using ReactiveUI;
using simulator::DeviceSimulator;
using torsaTix.Core.Services;
using torsaTix.Core.ViewModels;
using torsaTix.Modbus;
using torsaTix.Model;
using torsaTix.PC.Messages;
using torsaTix.Rn4020;
using torsaTix.Shared;
using Xunit;
using DeviceScanViewModel = torsaTix.PC.ViewModels.DeviceScanViewModel;

namespace torsaTix.Tests
{
    /// <summary>Connecting instruments through the app's DeviceScanViewModel: WiFi (TCP), the RN4020 dongle on a pseudo-terminal pair, no answer.</summary>
    public class DeviceScanTests
    {
        private readonly DeviceScanViewModel _scan;

        public DeviceScanTests()
        {
            MessageBus.Current = new MessageBus();
            Mvx.IoCProvider.RegisterSingleton<IBleDeviceService>(new BleDeviceService());
            _scan = new DeviceScanViewModel(null);
        }

        private static async Task Until(Func<bool> done)
        {
            for (int i = 0; i < 100 && !done(); i++)
            {
                await Task.Delay(50);
            }
        }

        [Fact]
        public async Task WifiConnectListsTheProductsItemAndSelectingItSendsDeviceItemMessage()
        {
            using var instrument = new SimulatedInstrument("SP710", "SN7001", "v2.1");
            DeviceItemMessage sent = null;
            MessageBus.Current.Listen<DeviceItemMessage>().Subscribe(m => sent = m);

            MessageBus.Current.SendMessage(new WifiScanMessage("SP710-AP"));
            await Until(() => _scan.Devices.Count > 0);
            _scan.SelectedItem = _scan.Devices[_scan.SelectedIndex];

            var item = Assert.IsType<Sp7X9XItemViewModel>(Assert.Single(_scan.Devices));
            Assert.Equal(("SN7001", "v2.1"), (item.SerialNumber, item.FwVersion));
            Assert.Same(item, sent.ItemVm);
        }

        [Fact]
        public async Task DongleOnPseudoTerminalConnectsAndIdentifiesTheInstrument()
        {
            var dir = Directory.CreateTempSubdirectory().FullName;
            using var socat = Process.Start("socat", $"pty,raw,echo=0,link={dir}/dongle pty,raw,echo=0,link={dir}/instrument");
            await Until(() => File.Exists($"{dir}/dongle") && File.Exists($"{dir}/instrument"));
            try
            {
                Assert.True(File.Exists($"{dir}/instrument"), "socat made no pseudo-terminal pair");
                using var instrument = new Simulator("SP400", "SN4001", "v3.0");
                instrument.StartSerial($"{dir}/instrument", true);
                var adapter = new BLEAdapter();
                Assert.True(adapter.Open($"{dir}/dongle", 115200, 0, true));
                Assert.True(await adapter.ResetToFactoryAsync() && await adapter.SetBleModeAsync());
                var found = Assert.Single(await adapter.ScanAsync());
                Assert.True(await adapter.ConnectAsync(found.MacAddress));

                // what the app's SerialDeviceMessage handler does (its failure branch names WPF windows, not loadable here)
                var device = new SerialModbusRtuDevice(true, adapter.SerialPort, found.DeviceName, adapter.Guid, false);
                var rst = await _scan.ConnectRtuDevice(adapter.Guid, device, found.MacAddress, 0, ProductId.UNKNOWN, DeviceSource.BLEAdaptor);
                adapter.Close();

                var item = Assert.IsType<Sp4XxItemViewModel>(Assert.Single(_scan.Devices));
                Assert.Equal(("SN4001", found.MacAddress), (item.SerialNumber, item.MacAddress));
                Assert.Same(item, rst.Item);
            }
            finally
            {
                socat.Kill();
            }
        }

        [Fact]
        public async Task DisconnectAllDropsTheItemsAndTheirLinks()
        {
            using var instrument = new SimulatedInstrument("LS202");
            await _scan.ConnectRtuDevice(instrument.Device.Guid, instrument.Device, null, 0, ProductId.UNKNOWN, DeviceSource.Wifi);

            _scan.Disconnect();
            await Until(() => _scan.Devices.Count == 0);

            Assert.Empty(_scan.Devices);
            Assert.Empty(Mvx.Resolve<IBleDeviceService>().BleModbuses);
        }

        [Fact]
        public async Task ConnectWithoutAnswerListsNothing()
        {
            var device = new SerialModbusRtuDevice(false, null, "COM9", Guid.NewGuid(), false);

            var rst = await _scan.ConnectRtuDevice(device.Guid, device, null, 0, ProductId.UNKNOWN, DeviceSource.BLEAdaptor);

            Assert.False(rst.Connected || _scan.ST71XYModem);
            Assert.Empty(_scan.Devices);
        }
    }
}
