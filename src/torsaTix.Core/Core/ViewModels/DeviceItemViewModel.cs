using System.Threading.Tasks;
using MvvmCross.Commands;
using ReactiveUI;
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

        /// <summary>Tells the device list to drop the entry; the list lets the link go when no other entry uses it.</summary>
        private Task Disconnect()
        {
            Status = MldpStatus.Disconnected;
            MessageBus.Current.SendMessage(new DisconnectDeviceMessage(ProductId, SerialNumber));
            return Task.CompletedTask;
        }
    }
}
