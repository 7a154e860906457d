/*
 * Drives the desktop DeviceScanViewModel against simulated instruments reached over WiFi, over
 * socat pseudo-terminal pairs through an RN4020 dongle, and over a USB RS-485 adapter, and also
 * checks that cancelling the progress dialog stops its action. Each test gets a fresh MessageBus
 * and BleDeviceService from the constructor. It connects either by sending the app's messages or
 * by calling ConnectRtuDevice directly, then polls with Until before asserting on the Devices
 * list, the item types and the ports' open state. Tests that start socat kill it and dispose the
 * simulator in a finally block, so a failed assertion does not leave the process running.
 */
extern alias simulator;

using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross;
using ReactiveUI;
using simulator::DeviceSimulator;
using torsaTix.Core;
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
    /// <summary>Connecting instruments through the app's DeviceScanViewModel: WiFi (TCP), the RN4020 dongle and a USB RS-485 port with two instruments on pseudo-terminal pairs, no answer.</summary>
    public class DeviceScanTests
    {
        /// <summary>
        /// Built once per test, because xUnit creates a new instance of the class for each test
        /// method.
        /// </summary>
        private readonly DeviceScanViewModel _scan;

        public DeviceScanTests()
        {
            // A new MessageBus replaces the shared one, so subscriptions made in earlier tests
            // cannot receive this test's messages. BleDeviceService is registered again for each
            // test, and DisconnectAllDropsTheItemsAndTheirLinks reads it back through Mvx.Resolve.
            MessageBus.Current = new MessageBus();
            Mvx.IoCProvider.RegisterSingleton<IBleDeviceService>(new BleDeviceService());
            _scan = new DeviceScanViewModel(null);
        }

        /// <summary>
        /// Polls the condition every 50 ms for at most 100 tries, about five seconds, and returns
        /// silently on timeout; callers assert afterwards, so a timeout shows up as the next
        /// assertion failing.
        /// </summary>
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
            // Subscribing before the scan message lets sent capture the DeviceItemMessage the test
            // expects when SelectedItem is set; if none arrives, sent stays null and the last
            // assertion fails.
            MessageBus.Current.Listen<DeviceItemMessage>().Subscribe(m => sent = m);

            MessageBus.Current.SendMessage(new WifiScanMessage("SP710-AP"));
            await Until(() => _scan.Devices.Count > 0);
            // If no item appeared within the wait, indexing Devices here throws and the test fails
            // before its assertions.
            _scan.SelectedItem = _scan.Devices[_scan.SelectedIndex];

            var item = Assert.IsType<Sp7X9XItemViewModel>(Assert.Single(_scan.Devices));
            Assert.Equal(("SN7001", "v2.1"), (item.SerialNumber, item.FwVersion));
            Assert.Same(item, sent.ItemVm);
        }

        [Fact]
        public async Task CancelInTheProgressDialogStopsTheRunningAction()
        {
            // The action waits until its token is cancelled, so run can only finish through
            // CancelCommand. Awaiting it with a five-second limit fails the test on a timeout or
            // if run ends faulted.
            var progress = new torsaTix.PC.ViewModels.ProgressViewModel { ProgressAction = p => Task.Delay(System.Threading.Timeout.Infinite, p.CancellationToken) };
            var run = progress.RunProgress();

            ((System.Windows.Input.ICommand)progress.CancelCommand).Execute(null);

            await run.WaitAsync(TimeSpan.FromSeconds(5));
        }

        /// <summary>A pseudo-terminal pair made by socat: the program's end and the instrument's end, the stand-in answering there as product.</summary>
        private static async Task<(Process Socat, Simulator Instrument, string Port)> PtyPairAsync(string product, bool rn4020, bool answering = true)
        {
            // Each call gets its own temporary directory, so the program and instrument links of
            // different calls cannot collide.
            var dir = Directory.CreateTempSubdirectory().FullName;
            // socat joins two raw pseudo terminals with echo off; the links named program and
            // instrument in that directory are the two ends.
            var socat = Process.Start("socat", $"pty,raw,echo=0,link={dir}/program pty,raw,echo=0,link={dir}/instrument");
            // socat creates the links asynchronously, so the code waits for both and then asserts
            // on the instrument end.
            await Until(() => File.Exists($"{dir}/program") && File.Exists($"{dir}/instrument"));
            Assert.True(File.Exists($"{dir}/instrument"), "socat made no pseudo-terminal pair");
            var instrument = new Simulator(product, "SN4001", "v3.0");
            // With answering false the simulator exists but does not listen, so requests on the
            // program end get no reply until the test calls StartSerial itself.
            if (answering)
            {
                instrument.StartSerial($"{dir}/instrument", rn4020);
            }
            // The caller owns both the socat process and the simulator and must kill and dispose
            // them.
            return (socat, instrument, $"{dir}/program");
        }

        /// <summary>The dongle on port connected to the instrument it finds, as the app's connection status bar does.</summary>
        private static async Task<(BLEAdapter, ScanResult)> ConnectDongleAsync(string port)
        {
            var adapter = new BLEAdapter();
            // Each step is asserted, so the helper fails at the first step the dongle does not
            // acknowledge; the scan must find exactly one device, whose MAC is then connected.
            Assert.True(await adapter.CheckAdapter(port, 115200, 0, true), "the dongle does not answer");
            Assert.True(adapter.Open(port, 115200, 0, true));
            Assert.True(await adapter.ResetToFactoryAsync() && await adapter.SetBleModeAsync());
            var found = Assert.Single(await adapter.ScanAsync());
            Assert.True(await adapter.ConnectAsync(found.MacAddress));
            return (adapter, found);
        }

        [Fact]
        public async Task DongleOnPseudoTerminalConnectsAndIdentifiesTheInstrumentAndConnectsAgainAfterDisconnect()
        {
            var (socat, instrument, port) = await PtyPairAsync("SP400", true);
            try
            {
                // Two rounds show that the same port connects again after Disconnect has released
                // it.
                for (int i = 0; i < 2; i++)
                {
                    var (adapter, found) = await ConnectDongleAsync(port);
                    Assert.Equal(adapter.Guid, new BLEAdapter(adapter.SerialPort).Guid);   // the dongle as the disconnect takes it back from its port

                    // what the app's SerialDeviceMessage handler does
                    var device = new SerialModbusRtuDevice(true, adapter.SerialPort, found.DeviceName, adapter.Guid, false);
                    // With ProductId.UNKNOWN, the item is expected to come out as an SP4xx item
                    // carrying the simulator's serial number and the dongle's MAC.
                    var rst = await _scan.ConnectRtuDevice(adapter.Guid, device, found.MacAddress, 0, ProductId.UNKNOWN, DeviceSource.BLEAdaptor);

                    var item = Assert.IsType<Sp4XxItemViewModel>(Assert.Single(_scan.Devices));
                    Assert.Equal(("SN4001", found.MacAddress), (item.SerialNumber, item.MacAddress));
                    Assert.Same(item, rst.Item);
                    _scan.Disconnect();
                    // The next round reopens the same port, so it waits here until Disconnect has
                    // closed it.
                    await Until(() => !adapter.SerialPort.IsOpen);
                }
            }
            finally
            {
                instrument.Dispose();
                socat.Kill();
            }
        }

        [Fact]
        public async Task TwoInstrumentsOnOnePortKeepTheirAddressesAndThePortClosesWithTheLast()
        {
            var (socat, instrument, port) = await PtyPairAsync("LS202", false);
            try
            {
                // as ConnectUsbRS485 does: the port's device again for a second address on a port already listed
                var adapter = new SerialAdapter();
                Assert.True(adapter.Open(port, 9600, 0, false));
                var device = new SerialModbusRtuDevice(false, adapter.SerialPort, port, adapter.Guid, false);
                // Both connects reuse the same device object and adapter Guid with slave addresses
                // 1 and 5; the assertions below find each address kept on its item's Modbus
                // master.
                var first = (DeviceItemViewModel)(await _scan.ConnectRtuDevice(adapter.Guid, device, port, 1, ProductId.UNKNOWN, DeviceSource.BLEAdaptor)).Item;
                var second = (DeviceItemViewModel)(await _scan.ConnectRtuDevice(adapter.Guid, device, port, 5, ProductId.UNKNOWN, DeviceSource.BLEAdaptor)).Item;

                Assert.Equal(((byte)1, (byte)5), (first.ModbusRtuDevice.ModbusRtuMaster.SlaveAddress, second.ModbusRtuDevice.ModbusRtuMaster.SlaveAddress));
                Assert.Equal(((byte)1, (byte)5), (first.ModbusAddress, second.ModbusAddress));
                // Disconnecting the first item must leave the second listed and the port still
                // open, which the address request that follows proves by getting an answer.
                first.DisconnectCommand.Execute();
                Assert.Same(second, Assert.Single(_scan.Devices));
                Assert.NotNull(await second.ModbusRtuDevice.RequestSalveAddressAsync(second.ModbusRtuDevice.ModbusRtuMaster));
                second.DisconnectCommand.Execute();
                // The port is expected to close only after the last item on it disconnects.
                await Until(() => !adapter.SerialPort.IsOpen);
                Assert.False(adapter.SerialPort.IsOpen);
            }
            finally
            {
                instrument.Dispose();
                socat.Kill();
            }
        }

        [Fact]
        public async Task UsbRs485ConnectAfterAFailedOneOpensThePort()
        {
            // The dialogs class from SP4xxTabTests is registered as IUserDialogs for the connect
            // attempts this test triggers.
            Mvx.IoCProvider.RegisterSingleton<IUserDialogs>(new SP4xxTabTests.Dialogs());
            var (socat, instrument, port) = await PtyPairAsync("LS202", false, answering: false);
            try
            {
                // as ConnectUsbRS485 does: the chosen port opened and its device sent to the app's SerialDeviceMessage handler
                var first = new SerialAdapter();
                Assert.True(first.Open(port, 9600, 0, false));
                MessageBus.Current.SendMessage(new SerialDeviceMessage { Guid = first.Guid, SerialModbusRtuDevice = new SerialModbusRtuDevice(false, first.SerialPort, port, first.Guid, false) });
                await Until(() => !first.SerialPort.IsOpen);
                Assert.False(first.SerialPort.IsOpen);   // let go: the port is the next connect's (on Windows a port opens only once)
                // The simulator starts listening on the instrument end of the same pair only after
                // the failed connect has released the port.
                instrument.StartSerial(Path.Combine(Path.GetDirectoryName(port), "instrument"));

                var second = new SerialAdapter();
                // The second adapter reopens the released port, and this time the connect is
                // expected to list a level item with the simulator's serial number.
                Assert.True(second.Open(port, 9600, 0, false));
                MessageBus.Current.SendMessage(new SerialDeviceMessage { Guid = second.Guid, SerialModbusRtuDevice = new SerialModbusRtuDevice(false, second.SerialPort, port, second.Guid, false) });
                await Until(() => _scan.Devices.Count > 0);

                Assert.Equal("SN4001", Assert.IsType<LevelItemViewModel>(Assert.Single(_scan.Devices)).SerialNumber);
            }
            finally
            {
                instrument.Dispose();
                socat.Kill();
            }
        }

        [Fact]
        public async Task DisconnectAllDropsTheItemsAndTheirLinks()
        {
            using var instrument = new SimulatedInstrument("LS202");
            // A WiFi-sourced device is connected directly, without a scan message, passing its own
            // Guid and no name.
            await _scan.ConnectRtuDevice(instrument.Device.Guid, instrument.Device, null, 0, ProductId.UNKNOWN, DeviceSource.Wifi);

            _scan.Disconnect();
            await Until(() => _scan.Devices.Count == 0);

            Assert.Empty(_scan.Devices);
            // Besides the list, Disconnect must also clear the links held by the BleDeviceService
            // the constructor registered.
            Assert.Empty(Mvx.Resolve<IBleDeviceService>().BleModbuses);
        }

        [Fact]
        public async Task ConnectWithoutAnswerListsNothing()
        {
            // With no serial port and a fresh Guid, the device cannot answer, so the connect
            // attempt gets no reply.
            var device = new SerialModbusRtuDevice(false, null, "COM9", Guid.NewGuid(), false);

            var rst = await _scan.ConnectRtuDevice(device.Guid, device, null, 0, ProductId.UNKNOWN, DeviceSource.BLEAdaptor);

            // Neither a connection nor the ST71XYModem flag may result, and nothing may be listed.
            Assert.False(rst.Connected || _scan.ST71XYModem);
            Assert.Empty(_scan.Devices);
        }
    }
}
