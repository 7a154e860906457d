using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Commands;
using ReactiveUI;
using torsaTix.Core.Services;
using torsaTix.Mldp;
using torsaTix.Modbus;
using torsaTix.Model;
using torsaTix.Shared.Messages;

namespace torsaTix.Core.ViewModels
{
    /// <summary>A listed instrument reached through a ModbusRtuDevice, with its master's slave address.</summary>
    public class DeviceItemViewModel : ItemViewModel
    {
        public DeviceItemViewModel(SystemParam system, ModbusRtuDevice device, bool isBootMode)
        {
            ProductId = system.ProductId;
            SerialNumber = system.SerialNumber;
            HardVersion = system.HardVersion;
            FwVersion = system.FwVersion;
            ModbusRtuDevice = device;
            DeviceGuid = device.Guid;
            ModbusAddress = device.ModbusRtuMaster?.SlaveAddress ?? 0;
            IsBootMode = isBootMode;
            DisconnectCommand = new MvxAsyncCommand(Disconnect);
        }

        public ModbusRtuDevice ModbusRtuDevice { get; }

        public byte ModbusAddress { get; }

        public bool IsBootMode { get; }

        public MvxAsyncCommand DisconnectCommand { get; }

        /// <summary>Closes the link, forgets the device and tells the device list to drop it.</summary>
        private async Task Disconnect()
        {
            await ModbusRtuDevice.DisconnectAsyc(0, true);
            Mvx.Resolve<IBleDeviceService>().BleModbuses.Remove(DeviceGuid);
            Status = MldpStatus.Disconnected;
            MessageBus.Current.SendMessage(new DisconnectDeviceMessage(ProductId, SerialNumber));
        }
    }
}
