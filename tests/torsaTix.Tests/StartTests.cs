using System;
using System.IO;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross;
using ReactiveUI;
using torsaTix.Core.DevicePageFactory;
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
        [Fact]
        public async Task ChoosingAConnectedSp710OpensTheSp700PageWithItsIdentity()
        {
            MessageBus.Current = new MessageBus();
            Mvx.IoCProvider.RegisterSingleton<IFactoryTabMap>(new FactoryTabMap());
            Mvx.IoCProvider.RegisterSingleton<IUserDialogs>(new WpfUserDialogs());
            Mvx.IoCProvider.RegisterSingleton<IBleDeviceService>(new BleDeviceService());
            using var instrument = new SimulatedInstrument("SP710", "SN7001", "v2.1");
            var main = new MainViewModel();

            MessageBus.Current.SendMessage(new WifiScanMessage("SP710-AP"));
            for (int i = 0; i < 100 && main.DeviceScanViewModel.Devices.Count == 0; i++)
            {
                await Task.Delay(50);
            }
            main.DeviceScanViewModel.SelectedItem = main.DeviceScanViewModel.Devices[0];
            var page = Assert.IsType<SP700ViewModel>(main.ContentPage);
            for (int i = 0; i < 100 && page.DevicePageItems.Count < 2; i++)
            {
                await Task.Delay(50);
            }

            Assert.Equal((ProductId.SP710, "SN7001"), (page.SystemParam.ProductId, page.SystemParam.SerialNumber));
            Assert.Equal("SP710FactoryViewModel", page.DevicePageItems[1].GetType().Name);
        }

        [Fact]
        public void ProductConfigComesFromTheFirmwareFilesJson()
        {
            var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "SP710.json");
            File.WriteAllText(file, "{ \"PN\": 50302 }");

            var config = ProductConfig.FromJson(File.ReadAllText(file));

            Assert.Equal(50302, config.PN);
            Assert.Equal((int)ProductId.SP710, ProductConfig.ProductConfigs[ProductId.SP710].PN);
        }
    }
}
