/*
 * Connects the PC to an instrument through the Windows Bluetooth LE stack by way of a BleCore.
 * ConnectBle checks for a Bluetooth network interface and Windows 10 or later, hooks BleCore's
 * events and runs ScanProgressAction in a progress dialog; the watcher callback keeps devices that
 * advertise a known service UUID or whose address starts with a given prefix. The user picks a
 * device in ConnectBleViewModel, whose index must line up with Devicelist. ConnectProgressAsync
 * then stops the watcher, matches the device, gathers its GATT characteristics through the
 * CharacteristicAdded handlers, picks a write and a notify characteristic, and publishes a
 * SystemBleDeviceMessage wrapping bleCore on the MessageBus. bleCore, Devicelist, characteristics
 * and targetBlueDeviceIndex are shared between these steps, so the steps must run in this order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using MvvmDialogs;
using ReactiveUI;
using Splat;
using torsaTix.PC.Helpers;
using torsaTix.Rn4020;
using Windows.Devices.Bluetooth.GenericAttributeProfile;

namespace torsaTix.PC.ViewModels
{
    public class ConnectViaSystemBleViewModel : MvvmCross.ViewModels.MvxViewModel
    {
        private MainViewModel _mainVm;
        private ReactiveCommand connectBleCommand;
        private ReactiveCommand disConnectBleCommand;

        /// <summary>
        /// A new BleCore is made on each ConnectBle run. It is null until the first run, which
        /// DisConnectBle tolerates with ?.
        /// </summary>
        private BleCore bleCore;
        /// <summary>
        /// Carries the user's choice into ConnectProgressAsync, which the progress dialog calls
        /// with only its view model.
        /// </summary>
        private int targetBlueDeviceIndex;
        private static bool isCharacteristicFinish = false;
        /// <summary>
        /// The setter raises PropertyChanged only when the command object actually changes.
        /// </summary>
        public ReactiveCommand ConnectBleCommand
        {
            get => connectBleCommand;
            set
            {
                if (Equals(connectBleCommand, value))
                {
                    return;
                }
                connectBleCommand = value;
                RaisePropertyChanged(() => ConnectBleCommand);
            }
        }


        public ReactiveCommand DisConnectBleCommand
        {
            get => disConnectBleCommand;
            set
            {
                if (Equals(disConnectBleCommand, value))
                {
                    return;
                }
                disConnectBleCommand = value;
                RaisePropertyChanged(() => DisConnectBleCommand);
            }
        }
        /// <summary>
        /// Filled by the CharacteristicAdded handlers while BleCore searches services, and cleared
        /// before each connection.
        /// </summary>
        private readonly System.Collections.Generic.List<global::Windows.Devices.Bluetooth.GenericAttributeProfile.GattCharacteristic> characteristics = new System.Collections.Generic.List<global::Windows.Devices.Bluetooth.GenericAttributeProfile.GattCharacteristic>();
        /// <summary>
        /// Holds scan hits in arrival order. The ScanResult array shown to the user is built from
        /// it in the same order, so a selected index addresses this list directly.
        /// </summary>
        private readonly System.Collections.Generic.List<global::Windows.Devices.Bluetooth.BluetoothLEDevice> Devicelist = new System.Collections.Generic.List<global::Windows.Devices.Bluetooth.BluetoothLEDevice>();

        /// <summary>
        /// RN4870UUID, RN4020UUID and RN4870Level are matched against advertised service UUIDs, and
        /// RN4870UUID also tags the published message.
        /// </summary>
        System.Guid RN4870UUID = new System.Guid("00eeddcc-bbaa-9988-7766-5544332211ff");
        System.Guid RN4020UUID = new System.Guid("00035b03-58e6-07dd-021a-08123a000300");
        System.Guid RN4870Level = new System.Guid("00112233-4455-6677-8899-aabbccddeeff");
        System.Guid MC17UUID = new System.Guid("49535343-fe7d-4ae5-8fa9-9fafd205e455");
        /// <summary>
        /// These characteristic UUIDs are tried as the write channel in ConnectProgressAsync.
        /// </summary>
        Guid RN4870_DATA_PRIVATE_CHAR = Guid.Parse("49535343-1E4D-4BD9-BA61-23C647249616");
        Guid MLDP_DATA_PRIVATE_CHAR = Guid.Parse("00035b03-58e6-07dd-021a-08123a000301");

        //MC17读是通知属性 写是写属性
        //search 49 53 53 43 88 41 43 f4 a8 d4 ec be 34 72 9b b3
        Guid MC17_WRITE_CHAR = Guid.Parse("49535343-8841-43f4-a8d4-ecbe34729bb3");
        /// <summary>
        /// Guid comparison ignores the case of the text, so this equals RN4870_DATA_PRIVATE_CHAR,
        /// and one characteristic can be picked as both write and notify.
        /// </summary>
        Guid MC17_NOTIFY_CHAR = Guid.Parse("49535343-1e4d-4bd9-ba61-23c647249616");

        public ConnectViaSystemBleViewModel(MainViewModel mainVm)
        {
            _mainVm = mainVm;
            ConnectBleCommand = ReactiveCommand.CreateFromTask(ConnectBle);
            DisConnectBleCommand = ReactiveCommand.Create(DisConnectBle);
        }

        /// <summary>
        /// 判断蓝牙是否可用
        /// </summary>
        private bool IsBluetoothEnable()
        {
            //添加引用using System.Net.NetworkInformation;
            NetworkInterface[] backNetconfig = NetworkInterface.GetAllNetworkInterfaces();//获取所有网卡信息

            // Any interface whose Description contains "Bluetooth" (case-sensitive) counts; its
            // OperationalStatus is not checked.
            bool hasBlue = false;//标记是否存在虚拟网卡，就是蓝牙网卡
            foreach (NetworkInterface NIC in backNetconfig)//遍历所有网卡信息
            {
                if (NIC.Description.Contains("Bluetooth"))//判断网卡的名称是否包含蓝牙
                {
                    hasBlue = true;//将标记变量设为true
                    break;
                }
            }
            return hasBlue;
        }
        public async Task ConnectBle()
        {
            var dialog = Locator.Current.GetService<IDialogService>();
            //判断蓝牙是否可用
            if (!IsBluetoothEnable())
            {
                dialog.ShowMessageBox(_mainVm, TranslateHelper.GetString("G_Error_openBle"),
                             TranslateHelper.GetString("G_BluetoothAdapter"),
                             MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            //检查系统版本是否支持
            if (Environment.OSVersion.Version.Major < 10)
            {
                dialog.ShowMessageBox(_mainVm, TranslateHelper.GetString("G_Error_Lower_than_Win10"),
                            TranslateHelper.GetString("G_BluetoothAdapter"),
                            MessageBoxButton.OK, MessageBoxImage.Error);
                return;
            }
            //检测Ble设备
            bleCore = new BleCore();
            bleCore.DeviceWatcherChanged += DeviceWatcherChanged;//枚举到设备
            bleCore.CharacteristicAdded += CharacteristicAdded;//枚举到Gatt
            bleCore.CharacteristicFinish += CharacteristicFinish;//获取到Gatt结束
            // Show returns an object carrying the ErrorCode and ResultObject that
            // ScanProgressAction set.
            var progress = WpfUserDialog.ProgressDialog.Show(ScanProgressAction, TranslateHelper.GetString("BLE_Connecting"), "", null);
            // ScanProgressAction sets 2 when no device matched and 3 for an empty result; it does
            // not set 4. Any other code falls through to the result check.
            switch (progress.ErrorCode)
            {
                case 2:
                    dialog.ShowMessageBox(_mainVm, TranslateHelper.GetString("G_BluetoothAdapter_connected"),
                             TranslateHelper.GetString("G_BluetoothAdapter"),
                             MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
                case 3:
                    dialog.ShowMessageBox(_mainVm, TranslateHelper.GetString("G_BluetoothAdapter_device_not_find"),
                             TranslateHelper.GetString("G_BluetoothAdapter"),
                             MessageBoxButton.OK, MessageBoxImage.Error);

                    return;
                case 4:
                    dialog.ShowMessageBox(_mainVm, TranslateHelper.GetString("G_BluetoothAdapter_port_open_failed"),
                             TranslateHelper.GetString("G_BluetoothAdapter"),
                             MessageBoxButton.OK, MessageBoxImage.Error);
                    return;
            }
            ScanResult[] mldpMacs = progress.ResultObject as ScanResult[];
            // A cancelled scan leaves no array, and the method ends here.
            if (mldpMacs == null) return;
            if (mldpMacs.Length > 0)
            {
                //选择mac地址
                var connectBleWindow = new ConnectBleViewModel(mldpMacs);
                var result = await MvvmCross.Mvx.IoCProvider.Resolve<MvvmCross.Navigation.IMvxNavigationService>().Navigate(connectBleWindow);
                int index = 0;
                // Only a navigation that completed with DialogResult true goes on; otherwise
                // nothing connects.
                if (result && connectBleWindow.DialogResult)
                {
                    index = connectBleWindow.SelectedBleIndex;
                }
                else
                    return;
                // Stored for ConnectProgressAsync, which reads Devicelist at this same index.
                targetBlueDeviceIndex = index;
                ConnectDevice(Devicelist[index]);
            }
        }

        public void DisConnectBle()
        {
            bleCore?.Dispose();
        }

        /// <summary>
        /// Both overloads append, so batches and single characteristics accumulate in one list.
        /// </summary>
        private void CharacteristicAdded(global::Windows.Devices.Bluetooth.GenericAttributeProfile.GattCharacteristic[] gatt)
        {
            characteristics.AddRange(gatt);
        }
        private void CharacteristicFinish(int size)
        {
            isCharacteristicFinish = true;
        }
        private void DeviceWatcherChanged(global::Windows.Devices.Bluetooth.BluetoothLEDevice currentDevice, global::Windows.Devices.Bluetooth.Advertisement.BluetoothLEAdvertisementReceivedEventArgs eventArgs)
        {
            bool isTarget = false;
            // "X" gives uppercase hex without leading zeros, and the prefix test below runs on
            // this text.
            var tmpAddr = eventArgs.BluetoothAddress.ToString("X");
            // A device counts as a target when any advertised service UUID equals one of the three
            // known UUIDs.
            foreach (System.Guid guid in eventArgs.Advertisement.ServiceUuids.ToList())
            {

                if (RN4870UUID.Equals(guid))
                    isTarget = true;
                if (RN4020UUID.Equals(guid))
                    isTarget = true;
                if (RN4870Level.Equals(guid))
                    isTarget = true;
            }
            if (tmpAddr.StartsWith("4CE1"))
            {
                isTarget = true;
            }
            if (isTarget)
            {
                // Every matching advertisement adds an entry without checking against devices
                // already listed, so one device can appear more than once.
                Devicelist.Add(currentDevice);
            }
        }
        private void CharacteristicAdded(global::Windows.Devices.Bluetooth.GenericAttributeProfile.GattCharacteristic gatt)
        {
            characteristics.Add(gatt);
        }

        public async Task ScanProgressAction(ProgressViewModel viewModel)
        {
            viewModel.PercentComplete = 0;
            ScanResult[] mldpMacs = null;
            viewModel.Status = TranslateHelper.GetString("BLE_scanning");
            Devicelist.Clear();
            // The watcher is started with 8000, while the loop below waits ten one-second steps
            // and raises PercentComplete from 10 to 100.
            bleCore.StartBleDeviceWatcher(8000);
            //针对进度显示  默认搜索耗时10s
            for (int i = 0; i < 10; i++)
            {
                viewModel.PercentComplete += 10;
                // Cancelling the dialog makes Task.Delay throw, which leaves the method before any
                // ResultObject is set.
                await Task.Delay(1000, viewModel.CancellationToken);
            }

            if (Devicelist.Count > 0)
            {
                List<ScanResult> tmpMLDPs = new List<ScanResult>();
                foreach (var device in Devicelist)
                {
                    // For address 0x001122334455 the bytes are 55 44 33 22 11 00 00 00; reversed,
                    // and skipping the two leading zero bytes, they print "00:11:22:33:44:55".
                    byte[] addrBuf = BitConverter.GetBytes(device.BluetoothAddress);
                    Array.Reverse(addrBuf);
                    string tmpAddr = BitConverter.ToString(addrBuf, 2, 6).Replace('-', ':');
                    // The port name is null because the device is reached through bleCore, not a
                    // serial port.
                    tmpMLDPs.Add(new ScanResult(null, tmpAddr, device.Name));
                }
                mldpMacs = tmpMLDPs.ToArray();
            }
            if (mldpMacs == null)
            {
                // mldpMacs stays null when nothing matched, and that is reported as code 2.
                viewModel.ErrorCode = 2;
                return;
            }
            if (!mldpMacs.Any())
            {
                viewModel.ErrorCode = 3;
                return;
            }
            viewModel.ResultObject = mldpMacs;
        }
        private async Task ConnectDevice(global::Windows.Devices.Bluetooth.BluetoothLEDevice _selectedScanResult)
        {
            var connectResult = WpfUserDialog.ProgressDialog.Show(ConnectProgressAsync, string.Format(TranslateHelper.GetString("G_Connecting"), _selectedScanResult.Name), "", null);
            // ErrorCode 1 comes from ConnectProgressAsync when no write characteristic was found.
            if (connectResult.ErrorCode == 1)
            {
                await MvvmCross.Mvx.Resolve<Acr.UserDialogs.IUserDialogs>().AlertAsync("连接目标蓝牙失败");
                return;
            }
        }
        protected async Task ConnectProgressAsync(ProgressViewModel viewModel)
        {
            viewModel.PercentComplete = 50;
            viewModel.Status = TranslateHelper.GetString("BLE_Connecting_device");
            // Cleared first so that only the chosen device's characteristics are searched below.
            characteristics.Clear();
            // Stopping the watcher keeps Devicelist from changing while targetBlueDeviceIndex is
            // used.
            bleCore.StopBleDeviceWatcher();
            bleCore.CurrentDeviceAdName = Devicelist[targetBlueDeviceIndex].Name;
            bleCore.StartMatching(Devicelist[targetBlueDeviceIndex]);
            await Task.Delay(500);
            await bleCore.FindService();

            GattCharacteristic tmpWrite = null;
            GattCharacteristic tmpNotify = null;
            // The MLDP data characteristic wins and stops the search; otherwise the last RN4870 or
            // MC17 data characteristic in the list is kept.
            for (int i = 0; i < characteristics.Count; i++)
            {
                //RN4870
                if (characteristics[i].Uuid.Equals(MLDP_DATA_PRIVATE_CHAR))
                {
                    tmpWrite = characteristics[i];
                    break;
                }
                else if (characteristics[i].Uuid.Equals(RN4870_DATA_PRIVATE_CHAR))
                {
                    tmpWrite = characteristics[i];
                }
                //MC17
                else if (characteristics[i].Uuid.Equals(MC17_WRITE_CHAR))
                {
                    tmpWrite = characteristics[i];
                }
            }
            tmpNotify = characteristics.Find(x => x.Uuid.Equals(MC17_NOTIFY_CHAR));
            if (tmpWrite != null)
            {
                if (tmpWrite.Uuid.Equals(MLDP_DATA_PRIVATE_CHAR))
                {
                    // Only the MLDP characteristic gets this longer read timeout; the others keep
                    // BleCore's value.
                    bleCore.Readtimeout = 5000;
                }

                // tmpNotify is null when no MC17 notify characteristic exists, and it is passed on
                // as is.
                await bleCore.SetOpteron(tmpWrite, tmpNotify);
                // Sends the ASCII bytes of "Test" once the channel is set, then waits a second
                // before announcing the device.
                await bleCore.WriteReadAsync(Encoding.ASCII.GetBytes("Test"), 0);
                await Task.Delay(1000);
            }
            else
            {
                viewModel.ErrorCode = 1;
                return;
            }


            // The message always carries RN4870UUID as its Guid, whichever chip was found, and
            // hands this bleCore to SystemBleModbusRtuDevice along with the current MAC.
            MessageBus.Current.SendMessage(new Messages.SystemBleDeviceMessage() { Guid = RN4870UUID, SystemBleModbusRtuDevice = new SystemBleModbusRtuDevice(bleCore, RN4870UUID), macAddress = bleCore.GetCurrentDeviceMacAddr() });
        }
    }
}
