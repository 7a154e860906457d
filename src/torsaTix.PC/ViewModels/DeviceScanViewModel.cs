/*
 * Connects the PC app to devices and keeps the scan list's selection in step with them. The
 * constructor wires commands to the message bus. The USB RS485 command picks a COM port, then
 * opens or reuses a serial link and posts a SerialDeviceMessage. That message's listener connects
 * through ConnectRtuDevice, and the Wi-Fi dialog posts a WifiScanMessage that starts a scan. On a
 * failed connect the listeners show the ST71X boot window or an error, and may close the link; a
 * DisconnectDeviceMessage removes one entry and closes its link once no other entry shares it.
 * Count changes drive SelectedIndex and IsDeviceEmpty, and each selection change is broadcast as a
 * DeviceItemMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows;
using System.IO.Ports;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using ReactiveUI;
using System.Reactive.Linq;
using torsaTix.Core.Services;
using torsaTix.Core.ViewModels;
using torsaTix.Model;
using torsaTix.Mldp;
using torsaTix.Modbus;
using torsaTix.PC.Helpers;
using torsaTix.PC.Messages;
using torsaTix.PC.Properties;
using torsaTix.PC.Views;
using torsaTix.PC.Views.Probe;
using torsaTix.PC.WpfUserDialog;
using torsaTix.Rn4020;
using torsaTix.Shared;
using torsaTix.Shared.Messages;
using SerialPort = torsaTix.Rn4020.SerialPort;

namespace torsaTix.PC.ViewModels
{
    public class DeviceScanViewModel : Core.ViewModels.DeviceScanViewModel
    {
        private bool _clDownloaded;
        private MainViewModel _mainViewModel;

        public DeviceScanViewModel(MainViewModel mainVm)
        {
            MainViewModel = mainVm;
            // No selection and the empty flag set, until CountChanged reports entries.
            SelectedIndex = -1;
            IsDeviceEmpty = true;

            // Address 0 here means ConnectUsbRS485 refuses a COM port that is already listed,
            // rather than adding another slave on it.
            ConnectUsbRS485Command = ReactiveCommand.CreateFromTask(() => ConnectUsbRS485(0));
            ConnectWifiCommand = ReactiveCommand.Create(() =>
            {
                var wndConnectWifi = new ConnectWifiWindow()
                {
                    Owner = Application.Current.MainWindow
                };

                bool? rst = wndConnectWifi.ShowDialog();
                // ShowDialog gives null or false when the window is cancelled or closed; only an
                // explicit true posts the SSID.
                if (rst == true)
                {
                    var msg = new WifiScanMessage(wndConnectWifi.ViewModel.DeviceSsid);
                    MessageBus.Current.SendMessage(msg);
                }
            });

            MessageBus.Current.Listen<WifiScanMessage>().Subscribe(
                m =>
                {
                    // Set before the scan command is executed with the SSID as its parameter.
                    IsUsingWifi = true;
                    StartScanCommand.Execute(m.DeviceSsid);
                });

            Devices.CountChanged.Subscribe(count =>
            {
                if (count > 0)
                {
                    // When entries appear with no selection (-1) or the first entry (0) selected,
                    // index 0 is selected; a higher index is kept. Example: the count goes from 0
                    // to 1 while the index is -1, so the index becomes 0.
                    if (SelectedIndex <= 0)
                    {
                        SelectedIndex = 0;
                    }
                    IsDeviceEmpty = false;
                }
                else
                {
                    // An empty list always clears the selection back to -1.
                    IsDeviceEmpty = true;
                    SelectedIndex = -1;
                }
            });

            this.WhenAnyValue(x => x.SelectedItem)
                .Subscribe(item =>
                {
                    var bootItem = item as DeviceItemViewModel;
                    // Sent on every change, null included; IsInBoot is true only when the item is
                    // a DeviceItemViewModel whose IsBootMode is set.
                    MessageBus.Current.SendMessage(new DeviceItemMessage() { ItemVm = item, IsInBoot = bootItem != null && bootItem.IsBootMode });
                });

            // StartWith(0) keeps the command disabled from the start until a positive count
            // arrives.
            DisconnectCommand = ReactiveCommand.Create(
                Disconnect,
                Devices.CountChanged.StartWith(0).Select(count => count > 0));

            // Results are handled on the main thread, since the failure path opens windows and
            // dialogs.
            MessageBus.Current.Listen<SerialDeviceMessage>().ObserveOn(RxApp.MainThreadScheduler).Subscribe(async (msg) =>
            {
                var rst = await ConnectRtuDevice(msg.Guid, msg.SerialModbusRtuDevice, msg.macAddress, msg.ModbusAddress, ProductId.UNKNOWN, DeviceSource.BLEAdaptor);
                if (!rst.Connected)
                {
                    // With ST71XYModem set, the boot window is offered over the same serial link
                    // instead of the error shown for 2000 ms.
                    if (ST71XYModem)
                    {
                        ShowST71XBootWindow(msg.SerialModbusRtuDevice);
                    }
                    else
                    {
                        (Mvx.Resolve<IUserDialogs>() as WpfUserDialogs)?.ShowError(Properties.Resources.DeviceScanViewModel_Comm_Error, 2000);
                    }
                    // the link goes when no listed entry uses it, so that the next connect opens the port again
                    if (Devices.OfType<DeviceItemViewModel>().All(d => d.ModbusRtuDevice.StreamResource != msg.SerialModbusRtuDevice.StreamResource))
                    {
                        await msg.SerialModbusRtuDevice.DisconnectAsyc(0, true);
                    }
                }
            });

            MessageBus.Current.Listen<SystemBleDeviceMessage>().ObserveOn(RxApp.MainThreadScheduler).Subscribe(async (msg) =>
            {
                var rst = await ConnectRtuDevice(msg.Guid, msg.SystemBleModbusRtuDevice, msg.macAddress, msg.ModbusAddress, ProductId.UNKNOWN, DeviceSource.BLEAdaptor);
                if (!rst.Connected)
                {
                    if (ST71XYModem)
                    {
                        var dlgResult = new ST71XBootWindow((ModbusRtuDevice)msg.SystemBleModbusRtuDevice).ShowDialog();
                        // Only an explicit false closes the link; true or null leaves it open, and
                        // unlike the serial path no check is made for other entries using it.
                        if (dlgResult != null && dlgResult == false)
                        {
                            await msg.SystemBleModbusRtuDevice.DisconnectAsyc(0, true);
                        }
                    }
                    else
                    {
                        (Mvx.Resolve<IUserDialogs>() as WpfUserDialogs)?.ShowError(Properties.Resources.DeviceScanViewModel_Comm_Error, 2000);
                    }
                }
            });

            MessageBus.Current.Listen<DisconnectDeviceMessage>().Subscribe(async msg =>
            {
                // Matches on both serial number and product id; only the first match is removed,
                // and no match leaves the list unchanged.
                var device = Devices.FirstOrDefault(d => d.SerialNumber == msg.SerialNumber && d.ProductId == msg.ProductId);
                if (device != null)
                    Devices.Remove(device);
                // its link goes, closed and out of the device service, when no listed entry uses it any more
                if (device is DeviceItemViewModel item && Devices.OfType<DeviceItemViewModel>().All(d => d.ModbusRtuDevice.StreamResource != item.ModbusRtuDevice.StreamResource))
                {
                    // Removed from the service by the entry's DeviceGuid before the link is
                    // closed.
                    Mvx.Resolve<IBleDeviceService>().BleModbuses.Remove(item.DeviceGuid);
                    await item.ModbusRtuDevice.DisconnectAsyc(0, true);
                }
            });
        }

        /// <summary>
        /// Connects a Modbus slave at modbusAddress over a USB RS485 COM port. It picks the port,
        /// then opens a new link or reuses the one a listed entry holds, and posts a
        /// SerialDeviceMessage for the constructor's listener to connect. Does nothing unless the
        /// dialog service is WpfUserDialogs; each failure found here ends in a message box.
        /// </summary>
        public async Task ConnectUsbRS485(byte modbusAddress)
        {
            if (!(Mvx.Resolve<IUserDialogs>() is WpfUserDialogs)) return;

            var errorCode = 0;

            if (!System.IO.Ports.SerialPort.GetPortNames().Any())
            {
                // Recorded here and reported after the branch; 1 is the only errorCode value set.
                errorCode = 1;
            }
            else
            {
                // Each port name becomes a ScanResult with the name in its first and last fields
                // and an empty middle one.
                var mldpMacs = System.IO.Ports.SerialPort.GetPortNames().Select(port => new ScanResult(port, string.Empty, port)).ToArray();

                int macIndex = 0;

                // A single port is used directly at index 0; with several the chooser decides, and
                // cancelling it returns with no message.
                if (mldpMacs.Length > 1)
                {
                    var connectBleWindow = new ConnectBleViewModel(mldpMacs);
                    var isSelected = await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate(connectBleWindow);

                    if (isSelected && connectBleWindow.DialogResult)
                    {
                        macIndex = connectBleWindow.SelectedBleIndex;
                    }
                    else
                    {
                        return;
                    }
                }

                SerialModbusRtuDevice serialModbusRtuDevice = null;
                var isStart = false;

                var connectedItem = Devices.FirstOrDefault(item =>
                    item.DeviceGuid == torsaTix.Rn4020.SerialAdapter.GetGuid(mldpMacs[macIndex].PortName)); // 이미 접속한 디바이스인지 확인하기 위함.

                if (connectedItem != null) // 이미 접속한 상태의 COM port인 경우.
                {
                    // Address 0 on a port that is already listed is refused.
                    if (modbusAddress == 0)
                    {
                        ShowMessageBox(TranslateHelper.GetString("USB_485_Adapter_conected"), TranslateHelper.GetString("USB_485_Adapter"), MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    }
                    else
                    {
                        // The same port with the same Modbus address is refused as a duplicate;
                        // any other address reuses the listed entry's link, so several slaves
                        // share one port.
                        if (Devices.Any(item => item.DeviceGuid == torsaTix.Rn4020.SerialAdapter.GetGuid(mldpMacs[macIndex].PortName) && item is DeviceItemViewModel deviceItem && deviceItem.ModbusAddress == modbusAddress))
                        {
                            ShowMessageBox(TranslateHelper.GetString("USB_485_Adapter_conect_failed"), TranslateHelper.GetString("USB_485_Adapter"), MessageBoxButton.OK, MessageBoxImage.Error);
                            return;
                        }
                        else
                        {
                            if (connectedItem is DeviceItemViewModel deviceItem)
                            {
                                // If the listed entry is not a DeviceItemViewModel, the link stays
                                // null and the open-failed message follows.
                                serialModbusRtuDevice = deviceItem.ModbusRtuDevice as SerialModbusRtuDevice;
                                isStart = true;
                            }
                        }
                    }
                }
                else
                {
                    // 선택된 com 포트로 SerialModbusRtuDevice를 만든다.
                    var serialAdapter = new torsaTix.Rn4020.SerialAdapter();
                    // Opens at 9600 baud. If Open fails, the device is still built but isStart
                    // stays false, so the open-failed message is shown.
                    isStart = serialAdapter.Open(mldpMacs[macIndex].PortName, 9600, 2, false);
                    serialModbusRtuDevice = new SerialModbusRtuDevice(false, serialAdapter.SerialPort, mldpMacs[macIndex].PortName, serialAdapter.Guid, false);
                }

                if (isStart && serialModbusRtuDevice != null)
                {
                    // The connect itself happens in the SerialDeviceMessage listener, which also
                    // closes the link on failure when no listed entry uses it.
                    MessageBus.Current.SendMessage(new SerialDeviceMessage()
                    {
                        Guid = serialModbusRtuDevice.Guid,
                        SerialModbusRtuDevice = serialModbusRtuDevice,
                        ModbusAddress = modbusAddress
                    });
                }
                else
                {
                    ShowMessageBox(TranslateHelper.GetString("USB_485_Adapter_open_failed"), TranslateHelper.GetString("USB_485_Adapter"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }

            if (errorCode == 1)
            {
                ShowMessageBox(TranslateHelper.GetString("USB_485_Adapter_not_found"), TranslateHelper.GetString("USB_485_Adapter"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public MainViewModel MainViewModel
        {
            get => _mainViewModel;
            set
            {
                // Equal values return early, so no PropertyChanged is raised; the other setters
                // here follow the same rule.
                if (Equals(_mainViewModel, value)) return;
                _mainViewModel = value;
                RaisePropertyChanged();
            }
        }

        public ReactiveCommand ConnectUsbRS485Command
        {
            get => _connectUsbRS485Command;
            protected set
            {
                if (Equals(_connectUsbRS485Command, value)) return;
                _connectUsbRS485Command = value;
                RaisePropertyChanged();
            }
        }
        ReactiveCommand _connectUsbRS485Command;

        public ReactiveCommand ConnectWifiCommand
        {
            get => _connectWifiCommand;
            set
            {
                if (Equals(_connectWifiCommand, value)) return;
                _connectWifiCommand = value;
                RaisePropertyChanged();
            }
        }
        ReactiveCommand _connectWifiCommand;

        public ReactiveCommand DisconnectCommand
        {
            get => _disconnectToUsbRS485Command;
            set
            {
                if (Equals(_disconnectToUsbRS485Command, value)) return;
                _disconnectToUsbRS485Command = value;
                RaisePropertyChanged();
            }
        }

        ReactiveCommand _disconnectToUsbRS485Command;

        public bool IsDeviceEmpty
        {
            get => _isDeviceEmpty;
            set
            {
                if (_isDeviceEmpty == value) return;
                _isDeviceEmpty = value;
                RaisePropertyChanged();
            }
        }
        bool _isDeviceEmpty;

        internal async void OnActivated()
        {
            await Task.Delay(2000);
        }

        public ItemViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (Equals(_selectedItem, value)) return;
                _selectedItem = value;
                RaisePropertyChanged();
            }
        }
        ItemViewModel _selectedItem;

        public int SelectedIndex
        {
            get => _selectedIndex;
            set
            {
                if (_selectedIndex == value) return;
                _selectedIndex = value;
                RaisePropertyChanged();
            }
        }
        int _selectedIndex;

        public void Disconnect()
        {
            // A copy is iterated, so the loop stays valid if an entry's disconnect changes
            // Devices; entries that are not DeviceItemViewModel are skipped.
            foreach (var item in Devices.ToList())
            {
                (item as DeviceItemViewModel)?.DisconnectCommand.Execute();
            }
        }

        protected override async Task<ProductId> UserDialogsChooseProductId(SystemParam system)
        {
            // The product is always ST500; no dialog is shown.
            return await Task.FromResult(ProductId.ST500);
        }

        protected override void UserDialogsShowCommError()
        {
            (Mvx.Resolve<IUserDialogs>() as WpfUserDialogs)?.ShowError(Properties.Resources.DeviceScanViewModel_Comm_Error, 2000);
        }

        public override void CreateSimulatorDevices()
        {
            // Does nothing once any item exists, so repeated calls add at most one simulator.
            if (_deviceItems.Count > 0) return;

            var ble = Mvx.Resolve<IBleDeviceService>();
            var bleModbuses = ble.BleModbuses;

            // No real port is given; the link is named SIMULATOR and gets a fresh Guid.
            var serialModbusRtuDevice = new SerialModbusRtuDevice(false, (SerialPort)null, "SIMULATOR", Guid.NewGuid(), false);

            var system = new SystemParam() { ProductId = ProductId.LS202 };
            serialModbusRtuDevice.CreateModbusRtuMaster(11, system, SlaveMode.App, "SIMULATOR");

            // Registered under its Guid in the device service's BleModbuses, the same map that
            // real links are removed from on disconnect.
            bleModbuses[serialModbusRtuDevice.Guid] = serialModbusRtuDevice;

            // The one simulated entry is a level device with product LS202, serial number 201705
            // and status Ready.
            var ls = new LevelItemViewModel(system, serialModbusRtuDevice, false) { SerialNumber = "201705", Status = MldpStatus.Ready };
            _deviceItems.Add(ls);
        }

        /// <summary>The ST71X boot window over device's link; a method of its own, so that the handler naming it runs where WPF does not (the tests).</summary>
        private static void ShowST71XBootWindow(ModbusRtuDevice device)
        {
            new ST71XBootWindow(device).ShowDialog();
        }

        protected MessageBoxResult ShowMessageBox(string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            var viewDispatcher = Mvx.IoCProvider.Resolve<MvvmCross.Views.IMvxViewsContainer>();
            MessageBoxResult msgBoxResult = MessageBoxResult.Cancel;

            // MessageBox.Show runs on the main thread; Cancel is returned unless the box has
            // closed by the time InvokeOnMainThread returns.
            InvokeOnMainThread(() =>
            {
                msgBoxResult = MessageBox.Show(messageBoxText, caption, button, icon);
            });

            return msgBoxResult;
        }
    }
}
