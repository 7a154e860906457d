using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.ViewModels;
using ReactiveUI;
using ReactiveUI.Legacy;
using torsaTix.Core.Services;
using torsaTix.Mldp;
using torsaTix.Modbus;
using torsaTix.Model;
using torsaTix.Shared;

namespace torsaTix.Core.ViewModels
{
    /// <summary>
    /// The device list: identifies an instrument on its link (RequestSalveAddressAsync), makes its product's master
    /// and lists it with the item kind of its product.
    /// </summary>
    public abstract class DeviceScanViewModel : MvxViewModel
    {
        /// <summary>Slave address asked when the caller gives none (0).</summary>
        public const byte DefaultModbusAddress = 1;

        /// <summary>The instrument's own address on its WiFi network.</summary>
        public const string WifiDeviceAddress = "192.168.4.1";

        /// <summary>What an ST71X in its YModem boot loader sends while it waits for firmware.</summary>
        public const byte YModemRequest = (byte)'C';

        protected readonly ReactiveList<ItemViewModel> _deviceItems = new ReactiveList<ItemViewModel>();

        protected DeviceScanViewModel()
        {
            StartScanCommand = ReactiveCommand.CreateFromTask<string>(StartScan);
        }

        public ReactiveList<ItemViewModel> Devices => _deviceItems;

        /// <summary>Takes the WiFi network name (SSID) of the instrument to connect.</summary>
        public ICommand StartScanCommand { get; }

        public bool IsUsingWifi { get; set; }

        /// <summary>Set when the last connect got no Modbus answer but the YModem request of an ST71X boot loader.</summary>
        public bool ST71XYModem { get; private set; }

        protected abstract Task<ProductId> UserDialogsChooseProductId(SystemParam system);

        /// <summary>Tells the user that the instrument did not answer.</summary>
        protected abstract void UserDialogsShowCommError();

        public abstract void CreateSimulatorDevices();

        private async Task StartScan(string ssid)
        {
            if (IsUsingWifi)
            {
                var device = new TcpModbusRtuDevice(ssid, WifiDeviceAddress);
                var rst = await ConnectRtuDevice(device.Guid, device, WifiDeviceAddress, 0, ProductId.UNKNOWN, DeviceSource.Wifi);
                if (!rst.Connected)
                {
                    device.StreamResource.Close();
                    UserDialogsShowCommError();
                }
            }
        }

        /// <summary>
        /// Identifies the instrument behind device at modbusAddress (DefaultModbusAddress for 0), makes its master and lists it.
        /// An instrument that gives no product is taken as productId, or as the product the user chooses.
        /// </summary>
        public async Task<(bool Connected, ItemViewModel Item)> ConnectRtuDevice(Guid guid, ModbusRtuDevice device, string macAddress, byte modbusAddress, ProductId productId, DeviceSource source)
        {
            byte address = modbusAddress == 0 ? DefaultModbusAddress : modbusAddress;
            if (_deviceItems.Any(i => (i as DeviceItemViewModel)?.ModbusRtuDevice == device))
            {
                device = device.ShareLink(); // a second instrument on a listed link: the listed entry keeps its master
            }

            var master = device.CreateModbusRtuMaster(address, new SystemParam { ProductId = productId }, SlaveMode.App, device.Name);
            var status = await device.RequestSalveAddressAsync(master);
            if (status == null)
            {
                var reply = await device.StreamResource.WriteReadAsyncNoCheckEnding(Array.Empty<byte>(), 1);
                ST71XYModem = reply != null && reply[0] == YModemRequest;
                return (false, null);
            }

            ST71XYModem = false;
            var system = status.SystemParam;
            if (system.ProductId == ProductId.UNKNOWN)
            {
                system.ProductId = productId != ProductId.UNKNOWN ? productId : await UserDialogsChooseProductId(system);
            }

            device.CreateModbusRtuMaster(address, system, status.SlaveMode, device.Name);
            Mvx.Resolve<IBleDeviceService>().BleModbuses[guid] = device;
            var item = CreateItem(system, device, status.SlaveMode == SlaveMode.Boot);
            item.MacAddress = macAddress;
            item.Source = source;
            item.Status = MldpStatus.Ready;
            _deviceItems.Add(item);
            return (true, item);
        }

        /// <summary>The list entry kind of the product: the one its device page takes.</summary>
        private static DeviceItemViewModel CreateItem(SystemParam system, ModbusRtuDevice device, bool isBoot)
        {
            var id = system.ProductId;
            if (id.IsEM400() || id.IsEM401() || id.IsSp350() || id.IsSp360() || id.IsSp380() || id.IsSp380P() || id.IsSp395() || id.IsSp400() || id.IsSP710PP())
            {
                return new Sp4XxItemViewModel(system, device, isBoot);
            }

            if (id.IsSp91X() || id.IsSP710X() || id.IsSp700X() || id.IsHM1700() || id.IsSp600() || id.IsSp505() || id.IsSp210() || id.IsSp200())
            {
                return new Sp7X9XItemViewModel(system, device, isBoot);
            }

            return id.IsLevelSensor() ? new LevelItemViewModel(system, device, isBoot) : new DeviceItemViewModel(system, device, isBoot);
        }
    }
}
