using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross;
using ReactiveUI;
using torsaTix.Core.DevicePageFactory;
using DevicePageViewModel = torsaTix.Core.ViewModels.DevicePageViewModel;
using DeviceItemViewModel = torsaTix.Core.ViewModels.DeviceItemViewModel;
using ProbePageViewModel = torsaTix.Core.ViewModels.ProbePageViewModel;
using torsaTix.Core.Services;
using torsaTix.Model;
using torsaTix.PC;
using torsaTix.PC.Messages;
using torsaTix.PC.ViewModels;
using torsaTix.PC.WpfUserDialog;
using Xunit;

namespace torsaTix.Tests
{
    /// <summary>The program's start: the main view model opening a connected instrument's page, and the product configurations.</summary>
    public class StartTests
    {
        /// <summary>The device list connects the stand-in over WiFi; choosing its entry opens the page, whose tabs are awaited.</summary>
        private static async Task<(MainViewModel Main, DevicePageViewModel Page)> ChooseAsync(int tabs, MainViewModel main = null)
        {
            // A reconnect passes in the existing MainViewModel, so its device list and content
            // page carry over between the two choices.
            main ??= new MainViewModel();
            // The scan message starts the connection over WiFi, which reaches the host and port
            // that the SimulatedInstrument set before this call.
            MessageBus.Current.SendMessage(new WifiScanMessage("AP"));
            // Polls at most 100 times, 50 ms apart, which is about 5 seconds; if the list is still
            // empty, Devices[0] below throws.
            for (int i = 0; i < 100 && main.DeviceScanViewModel.Devices.Count == 0; i++)
            {
                await Task.Delay(50);
            }
            // Selecting the entry is enough to set ContentPage, which is read straight after
            // without awaiting.
            main.DeviceScanViewModel.SelectedItem = main.DeviceScanViewModel.Devices[0];
            var page = Assert.IsAssignableFrom<DevicePageViewModel>(main.ContentPage);
            // Tabs are added after the page exists; tabs = 2 waits for the system tab and the
            // factory tab, with the same cap of about 5 seconds.
            for (int i = 0; i < 100 && page.DevicePageItems.Count < tabs; i++)
            {
                await Task.Delay(50);
            }
            return (main, page);
        }

        public StartTests()
        {
            // xUnit builds one instance per test, so a new bus keeps earlier tests' view models
            // from receiving this test's scan message.
            MessageBus.Current = new MessageBus();
            Mvx.IoCProvider.RegisterSingleton<IFactoryTabMap>(new FactoryTabMap());
            Mvx.IoCProvider.RegisterSingleton<IUserDialogs>(new WpfUserDialogs());
            Mvx.IoCProvider.RegisterSingleton<IBleDeviceService>(new BleDeviceService());
        }

        [Fact]
        public async Task ChoosingAConnectedSp710OpensTheSp700PageWithItsIdentity()
        {
            using var instrument = new SimulatedInstrument("SP710", "SN7001", "v2.1");
            var (_, page) = await ChooseAsync(2);

            Assert.IsType<SP700ViewModel>(page);
            Assert.Equal((ProductId.SP710, "SN7001"), (page.SystemParam.ProductId, page.SystemParam.SerialNumber));
            Assert.Equal("SP710FactoryViewModel", page.DevicePageItems[1].GetType().Name);
        }

        [Theory]
        [InlineData("UC50", typeof(ProbePageViewModel), "UC50FactoryViewModel")]
        [InlineData("SP308", typeof(SP910ViewModel), "SP308FactoryViewModel")]
        [InlineData("SP910", typeof(SP910ViewModel), "SP910FactoryViewModel")]
        public async Task EachProductOpensItsPageWithTheSystemTabItsFactoryTabAndNoBlankTab(string product, Type pageType, string factoryTab)
        {
            using var instrument = new SimulatedInstrument(product);
            var (_, page) = await ChooseAsync(2);

            Assert.IsType(pageType, page);
            Assert.DoesNotContain(null, page.DevicePageItems);
            Assert.Equal(factoryTab, page.DevicePageItems[1].GetType().Name);
            // Past the first two tabs, an SP910ViewModel page (SP308 and SP910 here) must hold
            // exactly its UserMethod tab, and any other page must hold nothing.
            Assert.Equal(page is SP910ViewModel sp910 ? new object[] { sp910.UserMethod } : new object[0], page.DevicePageItems.Skip(2));
        }

        [Fact]
        public async Task TheFactoryTabReadsTheListedIdentityAndASerialItWritesIsListedOnTheNextConnect()
        {
            using var instrument = new SimulatedInstrument("SP710", "SN7777", "v2.3");
            var (main, page) = await ChooseAsync(2);
            // The factory tab's class is internal, so Tab reaches its properties and commands by
            // name.
            dynamic tab = new Tab(page.DevicePageItems[1]);

            await tab.Run("SysReadCommand");
            // The uint cast compares the enum's number with SysProductNumber, and the casts give
            // the dynamic values static types for the tuple.
            Assert.Equal(((uint)ProductId.SP710, "SN7777", "v2.3"), ((uint)tab.SysProductNumber, (string)tab.SysSerial, (string)tab.SysSoftVersion));
            tab.SysSerial = "SN8888";
            await tab.Run("SysSetSerialCommand");
            ((DeviceItemViewModel)main.DeviceScanViewModel.Devices[0]).DisconnectCommand.Execute();
            // Waits for the dropped entry to leave the list, so that ChooseAsync picks a fresh
            // entry instead of the old one.
            for (int i = 0; i < 100 && main.DeviceScanViewModel.Devices.Count > 0; i++)
            {
                await Task.Delay(50);
            }
            var (_, again) = await ChooseAsync(2, main);

            Assert.Equal("SN8888", again.SystemParam.SerialNumber);
            Assert.NotSame(page, again);
        }

        [Theory]
        [InlineData("SP395")]
        [InlineData("SP380")]
        [InlineData("BTA100")]
        [InlineData("LS200")]
        public async Task EachFamilysSystemReadIsTheListedIdentity(string product)
        {
            using var instrument = new SimulatedInstrument(product, "SN4321", "v3.2");
            var listed = await instrument.IdentifyAsync();

            // The master is called through dynamic, so the product family's
            // GetSystemParametersAsync is bound at run time.
            var system = await ((dynamic)instrument.Device.ModbusRtuMaster).GetSystemParametersAsync();

            // Keeps the text before the first NUL; for example, "v3.2" followed by NULs gives
            // "v3.2".
            string Text(char[] chars) => new string(chars).Split('\0')[0];
            Assert.Equal(((uint)listed.ProductId, "SN4321", "v3.2", "v3.2"),
                ((uint)system.ProductNumber, Text(system.Serial), Text(system.HardVersion), Text(system.SoftVersion)));
        }

        [Fact]
        public async Task AKeptPageIsDroppedWithItsEntryAndTheNewPagesSystemTabHasTheIdentity()
        {
            using var instrument = new SimulatedInstrument("CR300");
            var (main, page) = await ChooseAsync(2);
            ((DeviceItemViewModel)main.DeviceScanViewModel.Devices[0]).DisconnectCommand.Execute();
            for (int i = 0; i < 100 && main.DeviceScanViewModel.Devices.Count > 0; i++)
            {
                await Task.Delay(50);
            }

            var (_, again) = await ChooseAsync(2, main);

            Assert.NotSame(page, again);
            Assert.Equal(("SN0042", "v1.5"), (again.System.SerialNum, again.System.SystemParam.FwVersion));
        }

        [Fact]
        public void ProductConfigComesFromTheFirmwareFilesJson()
        {
            // A fresh temporary directory keeps the file from clashing with other files.
            var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "SP710.json");
            File.WriteAllText(file, "{ \"PN\": 50302 }");

            var config = ProductConfig.FromJson(File.ReadAllText(file));

            Assert.Equal(50302, config.PN);
            // The built-in SP710 configuration has a PN equal to the enum's number.
            Assert.Equal((int)ProductId.SP710, ProductConfig.ProductConfigs[ProductId.SP710].PN);
        }
    }
}
