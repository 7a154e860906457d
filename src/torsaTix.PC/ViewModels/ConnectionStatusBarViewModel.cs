/*
 * Drives the BLE connection shown in the status bar. ConnectBleCommand first runs
 * ConfigBleAdapter, whose ConfigProgressAction probes every serial port and fills the shared
 * adapters list. ScanProgressAction then reopens those adapters, scans with all of them at once,
 * and stores the matching adapter in _rn4020Adapter. After the user picks a device in
 * ConnectBleViewModel, ConnectProgressAsync connects through that adapter and publishes the
 * connection on the ReactiveUI message bus. Each long step runs inside ProgressDialog.Show, and
 * the ErrorCode on the returned ProgressViewModel decides which message box appears.
 */
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using MvvmDialogs;
using ReactiveUI;
using Splat;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using torsaTix.PC.Helpers;
using torsaTix.Modbus;
using torsaTix.PC.Messages;
using torsaTix.PC.WpfUserDialog;
using torsaTix.Rn4020;
using torsaTix.Shared.Helpers;

namespace torsaTix.PC.ViewModels
{
    public class ConnectionStatusBarViewModel : MvxViewModel
    {
        /// <summary>
        /// Localized status texts, read once when the instance is created. _found is shown while
        /// scanning, and _connected is combined with the device name after a successful connection.
        /// </summary>
        private string _found = TranslateHelper.GetString("G_Ble_Found");
        private string _connected = TranslateHelper.GetString("G_Ble_Connected");
        private BLEAdapter _rn4020Adapter;
        private MainViewModel _mainVm;
        private ScanResult _selectedScanResult;
        private string _bleAdapterStatus;
        private bool _isDisconnectClickable;
        private ReactiveCommand _connectBleCommand;
        private ReactiveCommand _configureBleAdapter;

        /// <summary>
        /// Holds the adapters whose port opened during configuration. ConfigProgressAction fills it
        /// and ScanProgressAction reuses it, so configuration must run before a scan or the scan
        /// has no adapters to use.
        /// </summary>
        List<BLEAdapter> adapters = new List<BLEAdapter>();

        public ConnectionStatusBarViewModel(MainViewModel mainVm)
        {
            // _mainVm is used only as the owner of the message boxes shown by this class.
            _mainVm = mainVm;
            BleAdapterStatus = " ";
            // CreateFromTask wraps the async methods, so executing a command awaits the whole
            // connect or configure flow.
            ConnectBleCommand = ReactiveCommand.CreateFromTask(ConnectBle);
            ConfigureBleAdapter = ReactiveCommand.CreateFromTask(ConfigureBle);
          

        }

        /// <summary>
        /// This constructor leaves both commands unset and _mainVm null.
        /// </summary>
        public ConnectionStatusBarViewModel(){ }


        public string BleAdapterStatus
        {
            get => _bleAdapterStatus;
            set
            {
                if (string.Equals(_bleAdapterStatus, value)) return;
                _bleAdapterStatus = value;
                RaisePropertyChanged(nameof(BleAdapterStatus));
            }
        }

        public bool IsDisconnectClickable
        {
            get => _isDisconnectClickable;
            set
            {
                if (_isDisconnectClickable == value) return;
                _isDisconnectClickable = value;
                RaisePropertyChanged(nameof(IsDisconnectClickable));
            }
        }

        public ReactiveCommand ConnectBleCommand
        {
            get => _connectBleCommand;
            set
            {
                if (Equals(_connectBleCommand, value)) return;
                _connectBleCommand = value;
                RaisePropertyChanged(nameof(ConnectBleCommand));
            }
        }

        public ReactiveCommand ConfigureBleAdapter
        {
            get => _configureBleAdapter;
            set
            {
                if (Equals(_configureBleAdapter, value)) return;
                _configureBleAdapter = value;
                RaisePropertyChanged(nameof(ConfigureBleAdapter));
            }
        }

        /// <summary>
        /// Only waits two seconds; it changes no state.
        /// </summary>
        internal async void OnActivated()
        {
            await Task.Delay(2000);
        }

        /// <summary>
        /// Closes any adapter kept from an earlier connection, then runs ConfigProgressAction in a
        /// progress dialog and reports the outcome. Error codes 2, 3 and 4 show an error box and
        /// return. Any other code, including 0, shows the configured message. When the machine has
        /// no serial ports, the dialog is skipped and errorCode 1 shows the adapter-not-found
        /// message instead.
        /// </summary>
        public async Task ConfigureBle()
        {
            IDialogService dialogServide = Locator.Current.GetService<IDialogService>();
          

            if (_rn4020Adapter != null)
            {
                _rn4020Adapter.Close();
            }

            int errorCode = 0;
            if (!System.IO.Ports.SerialPort.GetPortNames().Any())
            {
                errorCode = 1;
            }
            else
            {
                ProgressViewModel viewModel = ProgressDialog.Show(ConfigProgressAction, TranslateHelper.GetString("G_Ble_Config"));
                switch (viewModel.ErrorCode)
                {
                    case 2:
                        dialogServide.ShowMessageBox(_mainVm, TranslateHelper.GetString("G_BluetoothAdapter_connected"), TranslateHelper.GetString("G_BluetoothAdapter"), MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    case 3:
                        dialogServide.ShowMessageBox(_mainVm, TranslateHelper.GetString("G_BluetoothAdapter_device_not_find"), TranslateHelper.GetString("G_BluetoothAdapter"), MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    case 4:
                        dialogServide.ShowMessageBox(_mainVm, TranslateHelper.GetString("G_BluetoothAdapter_port_open_failed"), TranslateHelper.GetString("G_BluetoothAdapter"), MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    default:
                        dialogServide.ShowMessageBox(_mainVm, TranslateHelper.GetString("G_BluetoothAdapter_configured"), TranslateHelper.GetString("G_BluetoothAdapter"), MessageBoxButton.OK, MessageBoxImage.Information);
                        break;
                }
            }

            if (errorCode == 1)
            {
                dialogServide.ShowMessageBox(_mainVm, TranslateHelper.GetString("G_BluetoothAdapter_not_find"), TranslateHelper.GetString("G_BluetoothAdapter"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
            
        }


        /// <summary>
        /// Probes every serial port at 115200 baud and keeps each adapter whose port opens. It then
        /// factory-resets all kept adapters in parallel, and afterwards sets them all to BLE mode
        /// in parallel. Each batch is limited to 10 seconds by TaskWhenAllTimeout. The result is
        /// true only if at least one reset and at least one mode change succeeded; otherwise
        /// ErrorCode becomes 2.
        /// </summary>
        public async Task ConfigProgressAction(ProgressViewModel viewModel)
        {
            // Cleared first so adapters from an earlier run are not kept alongside the new ones.
            adapters.Clear();
            var ports = System.IO.Ports.SerialPort.GetPortNames();
            viewModel.PercentComplete = 10;
            foreach (var port in ports)
            {
                var rn4020 = new BLEAdapter();
                viewModel.Status = string.Format(TranslateHelper.GetString("BLE_Open_Serial_port"), port);
                await rn4020.CheckAdapter(port, 115200, 0, true);
                var isOpened = rn4020.Open(port, 115200, 0, true);
                if (isOpened)
                {
                    viewModel.Status = string.Format(TranslateHelper.GetString("BLE_serial_opened"), port);
                    adapters.Add(rn4020);
                }
                else
                {
                    viewModel.Status = string.Format(TranslateHelper.GetString("BLE_serial_open_failed"), port);
                }
                // Progress is set to 20 after each port, so it does not rise with the number of
                // ports.
                viewModel.PercentComplete = 20;
            }

            viewModel.PercentComplete = 30;
            // No port opened, so ErrorCode 4 is set and the status lists the ports tried, joined
            // as "COM3, COM4". ConfigureBle and ConfigBleAdapter turn this into the
            // port-open-failed message.
            if (adapters.Count == 0)
            {
                viewModel.Status = string.Format(TranslateHelper.GetString("BLE_serials_open_failed"), string.Join(", ", ports).TrimEnd(' '));
                viewModel.ErrorCode = 4;
                return;
            }

            viewModel.Status = TranslateHelper.GetString("BLE_RESET");
            viewModel.PercentComplete = 40;
            bool result = false;
            List<Task<bool>> tasks = new List<Task<bool>>();
            foreach (var adapter in adapters)
            {
                tasks.Add(adapter.ResetToFactoryAsync());
            }

            viewModel.PercentComplete = 50;
            // Waits at most 10 seconds for all the resets, however many adapters there are.
            var scannedResults = await TaskWhenAllTimeout.WhenAll<bool>(tasks, TimeSpan.FromSeconds(10));
            viewModel.PercentComplete = 60;
            // Ends true if any reset returned true: [false, true] stops on true, while [false,
            // false] or an empty array leaves false.
            foreach (var scannedResult in scannedResults)
            {
                result = scannedResult;
                if (result) break;
            }

            viewModel.PercentComplete = 80;
            tasks = new List<Task<bool>>();
            foreach (var adapter in adapters)
            {
                tasks.Add(adapter.SetBleModeAsync());
            }

            viewModel.PercentComplete = 90;
            var setResults = await TaskWhenAllTimeout.WhenAll<bool>(tasks, TimeSpan.FromSeconds(10));
            viewModel.PercentComplete = 100;
            // Both stages need one success each, but not on the same adapter. A reset that
            // succeeded only on COM3 and a mode change that succeeded only on COM4 still give
            // true.
            result = result && setResults.Any(setResult => setResult);
            viewModel.ResultObject = result;
            if (!result)
            {
                viewModel.ErrorCode = 2;
            }
            // Every adapter is closed even on success, so ScanProgressAction has to reopen them
            // before scanning.
            foreach (var adapter in adapters)
            {
                adapter.Close();
            }
        }



        /// <summary>
        /// Follows the same flow as ConfigureBle, but returns the error code and shows no message
        /// on success. ConnectBle continues only on 0. A return of 1 means no serial ports, and 2,
        /// 3 or 4 come from the progress dialog; each of these has already shown its error box when
        /// the method returns.
        /// </summary>
        public int ConfigBleAdapter()
        {
            IDialogService dialogServide = Locator.Current.GetService<IDialogService>();

            if (_rn4020Adapter != null)
            {
                _rn4020Adapter.Close();
            }

            int errorCode = 0;
            if (!System.IO.Ports.SerialPort.GetPortNames().Any())
            {
                errorCode = 1;
            }
            else
            {
                ProgressViewModel viewModel = ProgressDialog.Show(ConfigProgressAction, TranslateHelper.GetString("G_Ble_Config"));
                // Copied here so that the value returned to the caller is the dialog's own error
                // code.
                errorCode = viewModel.ErrorCode;
                switch (viewModel.ErrorCode)
                {
                    case 2:
                        dialogServide.ShowMessageBox(_mainVm, TranslateHelper.GetString("G_BluetoothAdapter_connected"), TranslateHelper.GetString("G_BluetoothAdapter"), MessageBoxButton.OK, MessageBoxImage.Error);
                        break;
                    case 3:
                        dialogServide.ShowMessageBox(_mainVm, TranslateHelper.GetString("G_BluetoothAdapter_device_not_find"), TranslateHelper.GetString("G_BluetoothAdapter"), MessageBoxButton.OK, MessageBoxImage.Error);
                        break;
                    case 4:
                        dialogServide.ShowMessageBox(_mainVm, TranslateHelper.GetString("G_BluetoothAdapter_port_open_failed"), TranslateHelper.GetString("G_BluetoothAdapter"), MessageBoxButton.OK, MessageBoxImage.Error);
                        break;
                }
            }
            if (errorCode == 1)
            {
                dialogServide.ShowMessageBox(_mainVm, TranslateHelper.GetString("G_BluetoothAdapter_not_find"), TranslateHelper.GetString("G_BluetoothAdapter"), MessageBoxButton.OK, MessageBoxImage.Error);
            }

            return errorCode;
        }

        /// <summary>
        /// Configures the adapters, scans in a progress dialog, shows the device picker and
        /// connects to the chosen device. Error codes 2, 3 and 4 from the scan show a message box
        /// and return. If ResultObject is missing or is not a ScanResult array, the method ends
        /// without any message.
        /// </summary>
        public async Task ConnectBle()
        {
            if (ConfigBleAdapter() != 0)
            {
                return;
            }

            // The port check and adapter close below repeat what ConfigBleAdapter did, just before
            // the scan dialog opens.
            IDialogService dialogServide = Locator.Current.GetService<IDialogService>();
            if (_rn4020Adapter != null)
            {
                _rn4020Adapter.Close();
            }

            int errorCode = 0;
            if (!System.IO.Ports.SerialPort.GetPortNames().Any())
            {
                errorCode = 1;
            }
            else
            {
                ProgressViewModel viewModel = ProgressDialog.Show(ScanProgressAction, TranslateHelper.GetString("BLE_Connecting"));

                switch (viewModel.ErrorCode)
                {
                    case 2:
                        dialogServide.ShowMessageBox(_mainVm, TranslateHelper.GetString("G_BluetoothAdapter_connected"), TranslateHelper.GetString("G_BluetoothAdapter"), MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    case 3:
                        dialogServide.ShowMessageBox(_mainVm, TranslateHelper.GetString("G_BluetoothAdapter_device_not_find"), TranslateHelper.GetString("G_BluetoothAdapter"), MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                    case 4:
                        dialogServide.ShowMessageBox(_mainVm, TranslateHelper.GetString("G_BluetoothAdapter_port_open_failed"), TranslateHelper.GetString("G_BluetoothAdapter"), MessageBoxButton.OK, MessageBoxImage.Error);
                        return;
                }

                // ResultObject holds the array that ScanProgressAction stored; the as cast gives
                // null if nothing was stored.
                var scanResults = viewModel.ResultObject as ScanResult[];
                if (scanResults == null) return;
                BleAdapterStatus = scanResults[0].ToDisplay();
                if (scanResults.Any())
                {
                    var connectBleWindow = new ConnectBleViewModel(scanResults);
                    // Connection goes ahead only if Navigate returns true and
                    // ConnectBleViewModel.DialogResult is also true. Closing the dialog any other
                    // way ends this method without connecting.
                    bool? dialogResult =await Mvx.IoCProvider.Resolve<IMvxNavigationService>().Navigate(connectBleWindow);
                    int selectedBleIndex = 0;
                    if (dialogResult == true && connectBleWindow.DialogResult)
                    {
                        selectedBleIndex = connectBleWindow.SelectedBleIndex;
                    }
                    else
                    {
                        return;
                    }
                    // The choice is stored in the field because ConnectProgressAsync reads
                    // _selectedScanResult rather than taking a parameter.
                    _selectedScanResult = scanResults[selectedBleIndex];
                    ConnectDevice(_selectedScanResult);
                }
            }

            if (errorCode == 1)
            {
                dialogServide.ShowMessageBox(_mainVm, TranslateHelper.GetString("G_BluetoothAdapter_not_find"), TranslateHelper.GetString("G_BluetoothAdapter"), MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        /// <summary>
        /// Shows a progress dialog that runs ConnectProgressAsync. On ErrorCode 1 (connect failed),
        /// it asks whether to reconnect and, if the user confirms, calls itself again with the same
        /// device, so retries continue until success or refusal. The parameter shares the field's
        /// name, and ConnectProgressAsync reads the field, which ConnectBle set to this same value.
        /// </summary>
        private async Task ConnectDevice(ScanResult _selectedScanResult)
        {
            ProgressViewModel viewModel =
                ProgressDialog.Show(ConnectProgressAsync, string.Format(TranslateHelper.GetString("G_Connecting"), _selectedScanResult.DeviceName));
            if (viewModel.ErrorCode == 1)
            {
                if (await Mvx.Resolve<IUserDialogs>().ConfirmAsync(TranslateHelper.GetString("BLE_reconnect"), TranslateHelper.GetString("Connect_Error")))
                {
                    ConnectDevice(_selectedScanResult);
                }
            }
        }



        /// <summary>
        /// Reopens each configured adapter at 115200 baud and then scans with all of them in
        /// parallel, with a 20-second limit. It keeps the first non-null result array in the order
        /// TaskWhenAllTimeout returns them. A port that fails to open only changes the status text;
        /// the scan is still started on every adapter in the list.
        /// </summary>
        public async Task ScanProgressAction(ProgressViewModel viewModel)
        {
            viewModel.PercentComplete = 10;

            foreach (var adapter in adapters)
            {
                viewModel.Status = string.Format(TranslateHelper.GetString("BLE_Open_Serial_port"), adapter.PortName);
                var isOpened = adapter.Open(adapter.PortName, 115200, 0, true);
                if (isOpened)
                {
                    viewModel.Status = string.Format(TranslateHelper.GetString("BLE_serial_opened"), adapter.PortName);
                }
                else
                {
                    viewModel.Status = string.Format(TranslateHelper.GetString("BLE_serial_open_failed"), adapter.PortName);
                }
                viewModel.PercentComplete = 20;
            }

            viewModel.PercentComplete = 30;
            BleAdapterStatus = _found;
            ScanResult[] scanResults = null;
            viewModel.Status = TranslateHelper.GetString("BLE_scanning");
            var tasks = new List<Task<ScanResult[]>>();
            foreach (var adapter in adapters)
            {
                tasks.Add(adapter.ScanAsync());
            }

            var scannedResults = await TaskWhenAllTimeout.WhenAll<ScanResult[]>(tasks, TimeSpan.FromSeconds(20));
            foreach (var scannedResult in scannedResults)
            {
                if (scannedResult != null)
                {
                    scanResults = scannedResult;
                    break;
                }
            }

            // No adapter returned an array, so every adapter is closed and ErrorCode 2 is set.
            // ConnectBle shows that code as the adapter-connected error.
            if (scanResults == null)
            {
                adapters.ForEach(adapter =>
                {
                    adapter.Close();
                });
                viewModel.ErrorCode = 2;
                return;
            }

            // An adapter answered but found no devices, so ErrorCode 3 is set for the
            // device-not-found message and all adapters are closed.
            if (!scanResults.Any())
            {
                viewModel.ErrorCode = 3;
                foreach (var adapter in adapters)
                {
                    adapter.Close();
                }
                return;
            }

            viewModel.ResultObject = scanResults;
            // The adapter whose port produced the first result becomes the connection adapter. The
            // other opened adapters stay in the list, and First throws InvalidOperationException
            // if no PortName matches.
            _rn4020Adapter = adapters.First(adapter => adapter.PortName == scanResults[0].PortName);

        }

        /// <summary>
        /// Connects _rn4020Adapter to the MAC address of _selectedScanResult; a failed connect sets
        /// ErrorCode 1, which triggers ConnectDevice's retry prompt. On success it shows the
        /// connected text followed by the device name in brackets and enables disconnect. It then
        /// publishes a SerialDeviceMessage whose SerialModbusRtuDevice is built on the adapter's
        /// serial port and Guid.
        /// </summary>
        protected async Task ConnectProgressAsync(ProgressViewModel viewModel)
        {
            viewModel.PercentComplete = 50;
            viewModel.Status = TranslateHelper.GetString("BLE_Connecting_device");
            var result = await _rn4020Adapter.ConnectAsync(_selectedScanResult.MacAddress);

            if (!result)
            {
                viewModel.ErrorCode = 1;
                return;
            }
            viewModel.PercentComplete = 80;
            viewModel.Status = TranslateHelper.GetString("BLE_Connected_device");
            BleAdapterStatus = _connected + "(" + _selectedScanResult.DeviceName + ")";
            IsDisconnectClickable = true;
            // The byte-send delays are static flags on SerialPort, so they affect later traffic as
            // well. One is set for names containing "BOX5-" or "pH/ORP_", the other for MC17
            // adapters, and nothing here clears either. Because the MC17 check sits inside the
            // null check, a device without a name sets neither flag.
            if (_selectedScanResult.DeviceName != null)
            {
                if (_selectedScanResult.DeviceName.Contains("BOX5-") || _selectedScanResult.DeviceName.Contains("pH/ORP_"))
                {
                    SerialPort.IsEnableByteSendDelay = true;
                }
                if(_rn4020Adapter.CurrentModel == ModelType.MC17)
                {
                    SerialPort.IsEnableByteSendDelay4MC17 = true;
                }
            }
            MessageBus.Current.SendMessage(new SerialDeviceMessage
            {
                Guid = _rn4020Adapter.Guid,
                SerialModbusRtuDevice = new SerialModbusRtuDevice(true, _rn4020Adapter.SerialPort, _selectedScanResult.DeviceName, _rn4020Adapter.Guid, SerialPort.IsEnableByteSendDelay4MC17),
                macAddress = _selectedScanResult.MacAddress
            });
        }

    }
}
