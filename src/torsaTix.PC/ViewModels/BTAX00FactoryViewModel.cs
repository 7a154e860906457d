/*
 * Provides the factory tab for a BTAX00 Modbus RTU device: it reads and writes the controller's
 * system parameters, then counts the devices online and reads each one. It shows one device's
 * details at a time, using one of three panels picked by product number. OnLoaded runs the first
 * reads once, in a fixed order: system parameters, then the device count, then the devices. The
 * count must come first because it sizes the Online array and sets DeviceNum, which bounds the
 * device loop. Online and DeviceIndex are shared by the reading methods and
 * DeviceSelectionChanged. Every outcome is appended to Message as a running log.
 */
using MvvmDialogs;
using ReactiveUI;
using System;
using System.Collections.ObjectModel;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using torsaTix.Core;
using torsaTix.Model;
using torsaTix.Modbus;
using torsaTix.PC.Views.Factory;
using Modbus.Utility;

namespace torsaTix.PC.ViewModels
{
    /// <summary>
    /// Passes "Factory" as the tab title to the base. Every bindable property below compares the
    /// new value with the stored one and raises a change only when they differ.
    /// </summary>
    public class BTAX00FactoryViewModel : ModbusDeviceTabViewModel
    {
        /// <summary>
        /// Filled by an `as` cast in the constructor, so it is null when the base master is a
        /// different type. GetSystemParameters checks for null; the other methods call it directly.
        /// </summary>
        private BTAX00ModbusRtuMaster _sfcMaster = null;
        /// <summary>
        /// Keeps OnLoaded from repeating its reads when the view raises its load event more than
        /// once.
        /// </summary>
        private  bool _loaded;
        // system parameter
        public ushort[] SysRsv= new ushort[7];
        // property
        private string message;
        /// <summary>
        /// The command fields are set once in the constructor and exposed through the notifying
        /// properties further down.
        /// </summary>
        private ReactiveCommand sysSetSerialCommand;
        private ReactiveCommand sysSetHardVersionCommand;
        private ReactiveCommand sysReadCommand;
        /// <summary>
        /// Backing fields for the system parameters. The string fields hold text already cut at the
        /// first NUL character by GetSystemParameters.
        /// </summary>
        private uint sysProductNumber;
        private string sysDeviceName;
        private string sysSerial;
        private string sysHardVersion;
        private string sysSoftVersion;
        /// <summary>
        /// These status words are plain public fields written by GetSystemParameters, so assigning
        /// them raises no change notification.
        /// </summary>
        public ushort SysRunStatus;
        public ushort SysCommStatus;
        public ushort SysCalibStatus;
        public ushort SysConfigStatus;
        private ReactiveCommand readOnlineDeiveCommand;

        /// <summary>
        /// The device count from the last successful count read. GetOnlineDevice uses it as its
        /// loop bound.
        /// </summary>
        private ushort deviceNum;
        /// <summary>
        /// Starts with 15 slots. GetOnlineDeviceNum replaces it with an array of exactly DeviceNum
        /// entries. An entry stays null until its device is read, and after a failed read.
        /// </summary>
        public BTAX00_DEVICE[] Online = new BTAX00_DEVICE[15];
        /// <summary>
        /// Holds one-based labels "1" to DeviceNum, while Online is indexed from zero. With three
        /// devices the list holds "1", "2", "3", and the devices sit in Online[0] to Online[2].
        /// </summary>
        public ObservableCollection<string> DeviceIndexList { get; } = new ObservableCollection<string>();
        /// <summary>
        /// Zero-based position in Online of the device whose details are shown.
        /// </summary>
        private int deviceIndex;
        /// <summary>
        /// Header values of the shown device. They are reset to 0 or "" before each fill, so a
        /// device with an unknown product number still shows its own header.
        /// </summary>
        private uint pN;
        private uint sN;
        private string mAC;
        private string deviceType;

        /// <summary>
        /// Filled only when the shown device has product number 51006.
        /// </summary>
        private float cR200General;
        private ushort cR200Localized100;
        private ushort cR200Temperature100;
        private ushort cR200Current100;
        private ushort cR200Battery;
        private ushort cR200ErrorCode;

        /// <summary>
        /// Filled for product numbers 54001, 54002, 54007 and 54011.
        /// </summary>
        private ushort lS202Distance;
        private float lS202SectionArea;
        private float lS202BucketMaxH;
        private float lS202BucketMinH;
        private ushort lS202Battery;
        private ushort lS202ErrorCode;
        private ushort lS202UnitFlag;

        /// <summary>
        /// Filled for product numbers 54005, 54009 and 54010.
        /// </summary>
        private float lSP100Height;
        private float lSP100Current;
        private float lSP100Volume;
        private float lSP100Usage;
        private ushort lSP100UnitFlag;
        private ushort lSP100ErrorCode;
        private float lSP100Temperature;
        public ushort SysIsChemtreat;

        /// <summary>
        /// After a fill, at most one of the three panels is Visible. All three are Collapsed when
        /// no device is shown or its product number matches no branch.
        /// </summary>
        private System.Windows.Visibility cR200Visibility;
        private System.Windows.Visibility lS202Visibility;
        private System.Windows.Visibility lSP100Visibility;
        // constructor
        public BTAX00FactoryViewModel(ModbusRtuDevice modbusDevice, ProductId id)
              : base("Factory", modbusDevice, id)
        {
            // The commands and reads below depend on the BTAX00-specific calls of this master.
            _sfcMaster = (ModbusRtuMaster as BTAX00ModbusRtuMaster);
            SysSetSerialCommand = ReactiveCommand.CreateFromTask(SetSystemSerial);
            SysSetHardVersionCommand = ReactiveCommand.CreateFromTask(SetSystemHardversion);
            SysReadCommand = ReactiveCommand.CreateFromTask(GetSystemParameters);
            // Made with the generic overload, so running this command yields the bool returned by
            // ReadDeivce.
            ReadOnlineDeiveCommand = ReactiveCommand.CreateFromTask<bool>(ReadDeivce);
        }
        /// <summary>
        /// Being async void, this cannot be awaited by its caller, and the three reads run after it
        /// returns.
        /// </summary>
        public async void OnLoaded()
        {
            if (!_loaded)
            {
                // Set before the first await, so a second call that arrives while the reads are
                // still pending does not start another sequence.
                _loaded = true;
                // Selects the first device, so GetOnlineDevice fills the panels from Online[0].
                DeviceIndex = 0;
                // Hides every panel until a device read picks the one to show.
                CR200Visibility = System.Windows.Visibility.Collapsed;
                LS202Visibility = System.Windows.Visibility.Collapsed;
                LSP100Visibility = System.Windows.Visibility.Collapsed;
                await GetSystemParameters();
                // The count must come before the device read: it sets DeviceNum and gives Online
                // enough slots for the loop in GetOnlineDevice.
                await GetOnlineDeviceNum();
                await GetOnlineDevice();
            }
        }
        /// <summary>
        /// Sends whatever text SysSerial holds at that moment and logs the outcome. The parameters
        /// are not read back afterwards, so the shown value is the typed one, not a confirmed one.
        /// </summary>
        public async Task SetSystemSerial()
        {
            if (await _sfcMaster.SysSetSerial(SysSerial))
            {
                Message += Environment.NewLine + "Set serial success!";
            }
            else
            {
                Message += Environment.NewLine + "Set serial failed!";
            }
        }
        /// <summary>
        /// Same flow as SetSystemSerial, but it sends the SysHardVersion text.
        /// </summary>
        public async Task SetSystemHardversion()
        {
            if (await _sfcMaster.SysSetHardversion(SysHardVersion))
            {
                Message += Environment.NewLine + "Set hardversion success!";
            }
            else
            {
                Message += Environment.NewLine + "Set hardversion failed!";
            }
        }
        /// <summary>
        /// Returns silently when no BTAX00 master is available. A null result from the master
        /// counts as a failed read and leaves every stored value unchanged.
        /// </summary>
        public async Task GetSystemParameters()
        {
            if (_sfcMaster == null) { return; }

            var sysPara = await _sfcMaster.GetSystemParametersAsync();
            if (sysPara == null)
            {
                Message += Environment.NewLine + "Read system parameter failed!";
            }
            else
            {
                Message += Environment.NewLine + "Read system parameter success!";
                // These status assignments go to plain fields, unlike the notifying properties
                // that follow.
                SysRunStatus = sysPara.RunStatus;
                SysCommStatus = sysPara.CommStatus;
                SysCalibStatus = sysPara.CalibStatus;
                SysConfigStatus = sysPara.ConfigStatus;
                SysProductNumber = sysPara.ProductNumber;
                // The device's character buffers are fixed size and padded with NUL, so each
                // string is cut at its first '\0'. For example, {'A','B','\0','\0'} becomes "AB".
                // A buffer with no NUL is kept whole.
                SysDeviceName = new string(sysPara.DeviceName);
                var index_DeviceName = SysDeviceName.IndexOf('\0');
                if (index_DeviceName!=-1)
                {
                    SysDeviceName = SysDeviceName.Substring(0, index_DeviceName);
                }
                SysSerial = new string(sysPara.Serial);
                var index_Serial= SysSerial.IndexOf('\0');
                if (index_Serial != -1)
                {
                    SysSerial = SysSerial.Substring(0, index_Serial);
                }
                SysHardVersion = new string(sysPara.HardVersion);
                var index_HardVersion = SysHardVersion.IndexOf('\0');
                if (index_HardVersion!=-1)
                {
                    SysHardVersion = SysHardVersion.Substring(0, index_HardVersion);
                }
                SysSoftVersion = new string(sysPara.SoftVersion);
                var index_SoftVersion = SysSoftVersion.IndexOf('\0');
                if (index_SoftVersion != -1)
                {
                    SysSoftVersion = SysSoftVersion.Substring(0, index_SoftVersion);
                }
                SysIsChemtreat = sysPara.IsChemtreat;

                // Copies each reserved word by position. SysRsv has 7 slots, so sysPara.Rsv can
                // hold at most 7 values.
                for (int i = 0; i < sysPara.Rsv.Length; i++)
                {
                    SysRsv[i] = sysPara.Rsv[i];
                }

            }
        }
        /// <summary>
        /// Uses the first register of the reply as the count. On success it rebuilds Online and
        /// DeviceIndexList and returns true. On a null reply it changes nothing but Message and
        /// returns false.
        /// </summary>
        public async Task<bool> GetOnlineDeviceNum()
        {
            ushort[] deviceNum = await _sfcMaster.GetOnlineDeviceNum();
            if (deviceNum != null)
            {
                DeviceNum = deviceNum[0];
                // The new array holds only nulls, which drops all earlier device data.
                // GetOnlineDevice has to run afterwards to fill it.
                Online = new BTAX00_DEVICE[DeviceNum];
                DeviceIndexList.Clear();
                // Counts from 1 to DeviceNum inclusive. A count of 0 leaves the list empty, and
                // the device loop then reads nothing.
                for (int i = 1; i <= DeviceNum; ++i)
                {
                    string str = i.ToString();
                    DeviceIndexList.Add(str);
                }
                Message += Environment.NewLine + "Get online device number success!";
                Message += Environment.NewLine + deviceNum[0].ToString() + "device online.";
                return true;
            }
            else
            {
                Message += Environment.NewLine + "Get online device number failed!";
                return false;
            }
        }
        /// <summary>
        /// Refreshes the count and then the devices. The device read is skipped when the count read
        /// fails, and the result is true only when both succeed.
        /// </summary>
        public async Task<bool> ReadDeivce()
        {
            bool result;
            result = await GetOnlineDeviceNum();
            if (result)
            {
                result = await GetOnlineDevice();               
            }  
            return result;
        }
        /// <summary>
        /// Clears Online and the shown details, then reads devices 0 to DeviceNum-1 in order. Only
        /// the device at DeviceIndex fills the panels. It returns false at the first failed read,
        /// which leaves that entry and all later ones null.
        /// </summary>
        public async Task<bool> GetOnlineDevice()
        {
            // Nulls every slot first, so a device read by an earlier pass cannot survive into this
            // one.
            for (int i = 0; i < Online.Length; ++i)
            {
                Online[i] = null;
            }
            PN = 0;
            SN = 0;
            MAC = "";
            DeviceType = "";
            // Hides the panels before the loop. If the selected device is never reached, or cannot
            // be read, no stale panel stays visible.
            CR200Visibility = System.Windows.Visibility.Collapsed;
            LS202Visibility = System.Windows.Visibility.Collapsed;
            LSP100Visibility = System.Windows.Visibility.Collapsed;

            // DeviceNum bounds the loop. GetOnlineDeviceNum keeps Online exactly that long, so
            // every index here has a slot.
            for (ushort i = 0; i < DeviceNum; ++i)
            {
                // The zero-based loop index is passed to the master as the device number.
                Online[i] = await _sfcMaster.GetOneDevice(i);
                if (Online[i] != null)
                {
                    // Devices other than the selected one are only stored. DeviceSelectionChanged
                    // shows them later from Online without another bus read.
                    if (i == DeviceIndex)
                    {
                        CR200Visibility = System.Windows.Visibility.Collapsed;
                        LS202Visibility = System.Windows.Visibility.Collapsed;
                        LSP100Visibility = System.Windows.Visibility.Collapsed;
                        var device = Online[i];
                        PN = 0;
                        SN = 0;
                        MAC = "";
                        DeviceType = "";
                        PN = device.Head.PN;
                        SN = device.Head.SN;
                        MAC = ModbusUtility.ConvertCharToString(device.Head.Mac);
                        // Product number 51006 selects the CR200 panel and label.
                        if (device.Head.PN == 51006)
                        {
                            DeviceType = "CR200";
                            CR200Visibility = System.Windows.Visibility.Visible;
                            CR200General = device.CR200.General;
                            CR200Localized100 = device.CR200.Localized100;
                            CR200Temperature100 = device.CR200.Temperature100;
                            CR200Current100 = device.CR200.Current100;
                            CR200Battery = device.CR200.Battery;
                            CR200ErrorCode = device.CR200.ErrorCode;
                        }
                        else if (device.Head.PN == 54002 || device.Head.PN == 54001 || device.Head.PN == 54011 || device.Head.PN == 54007)
                        {
                            // Four product numbers share the LS202 panel, and only 54011 is
                            // labelled "LS200". For example, 54007 is shown as "LS202".
                            if (device.Head.PN == 54011)
                            {
                                DeviceType = "LS200";
                            }
                            else
                            {
                                DeviceType = "LS202";
                            }
                            LS202Visibility = System.Windows.Visibility.Visible;
                            LS202Distance = device.LS202.MeasureResult;
                            LS202SectionArea = device.LS202.SectionalArea;
                            LS202BucketMaxH = device.LS202.BucketMaxHeight;
                            LS202BucketMinH = device.LS202.BucketMinHeight;
                            LS202Battery = device.LS202.BatteryVoltage;
                            LS202UnitFlag = device.LS202.UnitFlag;
                            LS202ErrorCode = device.LS202.ErrorCode;
                        }
                        else if (device.Head.PN == 54005 || device.Head.PN == 54009 || device.Head.PN == 54010)
                        {
                            // Three product numbers share the LSP100 panel and differ only in the
                            // label. A product number outside all three branches leaves DeviceType
                            // "" and every panel collapsed.
                            if (device.Head.PN == 54005)
                            {
                                DeviceType = "LSP100";
                            }
                            else if (device.Head.PN == 54009)
                            {
                                DeviceType = "LSP200";
                            }
                            else if (device.Head.PN == 54010)
                            {
                                DeviceType = "LSP300";
                            }
                            LSP100Visibility = System.Windows.Visibility.Visible;
                            LSP100Height = device.LSP100.Height;
                            LSP100Temperature = device.LSP100.Temperature;
                            LSP100Volume = device.LSP100.Volume;
                            LSP100Usage = device.LSP100.Usage;
                            LSP100UnitFlag = device.LSP100.UnitFlag;
                            LSP100ErrorCode = device.LSP100.ErrorCode;
                            LSP100Current = device.LSP100.Current;
                        }
                    }
                    // The log message uses the zero-based index, so the first device is reported
                    // as device 0, while DeviceIndexList labels it "1".
                    Message += Environment.NewLine + "Get online device " + i.ToString() + " success!";
                }
                else
                {
                    Message += Environment.NewLine + "Get online device " + i.ToString() + " failed!";
                    // Stops the whole read at the first device that fails. The devices after it
                    // are not requested.
                    return false;
                }

            }
            return true;
        }
        /// <summary>
        /// Shows the device at DeviceIndex from the cached Online array, without bus traffic.
        /// DeviceIndex must be a valid position in Online. Returns false, with the details cleared,
        /// when that slot is null because it was never read or its read failed.
        /// </summary>
        public bool DeviceSelectionChanged()
        {

            BTAX00_DEVICE device = new BTAX00_DEVICE();
            device = Online[DeviceIndex];

            // Clears every panel and header value first, so nothing from the previously shown
            // device remains.
            CR200Visibility = System.Windows.Visibility.Collapsed;
            LS202Visibility = System.Windows.Visibility.Collapsed;
            LSP100Visibility = System.Windows.Visibility.Collapsed;

            PN = 0;
            SN = 0;
            MAC = "";
            DeviceType = "";
            if (device == null)
            {
                return false;
            }
            else
            {
                PN = device.Head.PN;
                SN = device.Head.SN;
                MAC = ModbusUtility.ConvertCharToString(device.Head.Mac);
                // Uses the same product-number mapping as GetOnlineDevice. A change to one mapping
                // has to be made in both places.
                if (device.Head.PN == 51006)
                {
                    DeviceType = "CR200";
                    CR200Visibility = System.Windows.Visibility.Visible;
                    CR200General = device.CR200.General;
                    CR200Localized100 = device.CR200.Localized100;
                    CR200Temperature100 = device.CR200.Temperature100;
                    CR200Current100 = device.CR200.Current100;
                    CR200Battery = device.CR200.Battery;
                    CR200ErrorCode = device.CR200.ErrorCode;
                }
                else if (device.Head.PN == 54002 || device.Head.PN == 54001 || device.Head.PN == 54011 || device.Head.PN == 54007)
                {
                    if (device.Head.PN == 54011)
                    {
                        DeviceType = "LS200";
                    }
                    else
                    {
                        DeviceType = "LS202";
                    }
                    LS202Visibility = System.Windows.Visibility.Visible;
                    LS202Distance = device.LS202.MeasureResult;
                    LS202SectionArea = device.LS202.SectionalArea;
                    LS202BucketMaxH = device.LS202.BucketMaxHeight;
                    LS202BucketMinH = device.LS202.BucketMinHeight;
                    LS202Battery = device.LS202.BatteryVoltage;
                    LS202UnitFlag = device.LS202.UnitFlag;
                    LS202ErrorCode = device.LS202.ErrorCode;
                }
                else if (device.Head.PN == 54005 || device.Head.PN == 54009 || device.Head.PN == 54010)
                {
                    if (device.Head.PN == 54005)
                    {
                        DeviceType = "LSP100";
                    }
                    else if (device.Head.PN == 54009)
                    {
                        DeviceType = "LSP200";
                    }
                    else if (device.Head.PN == 54010)
                    {
                        DeviceType = "LSP300";
                    }

                    LSP100Visibility = System.Windows.Visibility.Visible;
                    LSP100Height = device.LSP100.Height;
                    LSP100Temperature = device.LSP100.Temperature;
                    LSP100Volume = device.LSP100.Volume;
                    LSP100Usage = device.LSP100.Usage;
                    LSP100UnitFlag = device.LSP100.UnitFlag;
                    LSP100ErrorCode = device.LSP100.ErrorCode;
                    LSP100Current = device.LSP100.Current;
                }
            }
            return true;
        }

        // properties
        public string Message
        {
            // Serves as a running log. Each operation appends a line break followed by its text,
            // so the first entry also starts with a break, because the initial null concatenates
            // as empty.
            get => message;
            set
            {
                // An identical value raises no change notification, so a view bound to this text
                // is refreshed only when it actually changes.
                if (string.Equals(message, value)) { return; }
                message = value;
                RaisePropertyChanged(nameof(Message));
            }
        }
       
        // control system parameters
        public ReactiveCommand SysSetSerialCommand
        {
            // The command properties are assigned only in the constructor. The equality check
            // means reassigning the same instance raises nothing.
            get => sysSetSerialCommand;
            set
            {
                if (Object.Equals(sysSetSerialCommand, value)) { return; }
                sysSetSerialCommand = value;
                RaisePropertyChanged(nameof(SysSetSerialCommand));
            }
        }
        public ReactiveCommand SysSetHardVersionCommand
        {
            get => sysSetHardVersionCommand;
            set
            {
                if (Object.Equals(sysSetHardVersionCommand, value)) { return; }
                sysSetHardVersionCommand = value;
                RaisePropertyChanged(nameof(SysSetHardVersionCommand));
            }
        }
        public ReactiveCommand SysReadCommand
        {
            get => sysReadCommand;
            set
            {
                if (Object.Equals(sysReadCommand, value)) { return; }
                sysReadCommand = value;
                RaisePropertyChanged(nameof(SysReadCommand));
            }
        }

        /// <summary>
        /// Displays the product number read by GetSystemParameters.
        /// </summary>
        public uint SysProductNumber
        {
            get => sysProductNumber;
            set
            {
                if (sysProductNumber == value) return;
                sysProductNumber = value;
                RaisePropertyChanged(nameof(SysProductNumber));
            }
        }
        /// <summary>
        /// Holds the device name already cut at its first NUL.
        /// </summary>
        public string SysDeviceName
        {
            get => sysDeviceName;
            set
            {
                if (string.Equals(sysDeviceName, value)) { return; }
                sysDeviceName = value;
                RaisePropertyChanged(nameof(SysDeviceName));
            }
        }
        /// <summary>
        /// Holds the serial text. GetSystemParameters fills it from the device, and SetSystemSerial
        /// sends whatever it holds.
        /// </summary>
        public string SysSerial
        {
            get => sysSerial;
            set
            {
                if (string.Equals(sysSerial, value)) { return; }
                sysSerial = value;
                RaisePropertyChanged(nameof(SysSerial));
            }
        }
        /// <summary>
        /// Holds the hard version text. SetSystemHardversion sends it, and a parameter read
        /// overwrites it.
        /// </summary>
        public string SysHardVersion
        {
            get => sysHardVersion;
            set
            {
                if (string.Equals(sysHardVersion, value)) { return; }
                sysHardVersion = value;
                RaisePropertyChanged(nameof(SysHardVersion));
            }
        }
        /// <summary>
        /// Holds the soft version text. Only GetSystemParameters writes it.
        /// </summary>
        public string SysSoftVersion
        {
            get => sysSoftVersion;
            set
            {
                if (string.Equals(sysSoftVersion, value)) { return; }
                sysSoftVersion = value;
                RaisePropertyChanged(nameof(SysSoftVersion));
            }
        }


        

        #region online device
        public ReactiveCommand ReadOnlineDeiveCommand
        {
            get => readOnlineDeiveCommand;
            set
            {
                if (Object.Equals(readOnlineDeiveCommand, value)) { return; }
                readOnlineDeiveCommand = value;
                RaisePropertyChanged(nameof(ReadOnlineDeiveCommand));
            }
        }

        /// <summary>
        /// Changes only through a successful count read.
        /// </summary>
        public ushort DeviceNum
        {
            get => deviceNum;
            set
            {
                if (deviceNum == value) return;
                deviceNum = value;
                RaisePropertyChanged(nameof(DeviceNum));
            }
        }
        /// <summary>
        /// Setting this does not refresh the shown details by itself. DeviceSelectionChanged, or
        /// the next GetOnlineDevice pass, has to run for the panels to follow it.
        /// </summary>
        public int DeviceIndex
        {
            get => deviceIndex;
            set
            {
                if (deviceIndex == value) return;
                deviceIndex = value;
                RaisePropertyChanged(nameof(DeviceIndex));
            }
        }

        /// <summary>
        /// 0 means no device is shown, because every fill resets this before assigning.
        /// </summary>
        public uint PN
        {
            get => pN;
            set
            {
                if (pN == value) return;
                pN = value;
                RaisePropertyChanged(nameof(PN));
            }
        }
        /// <summary>
        /// Reset to 0 before each fill, then set from the device header.
        /// </summary>
        public uint SN
        {
            get => sN;
            set
            {
                if (sN == value) return;
                sN = value;
                RaisePropertyChanged(nameof(SN));
            }
        }
        /// <summary>
        /// Built from the header's characters by ModbusUtility.ConvertCharToString. "" means no
        /// device is shown.
        /// </summary>
        public string MAC
        {
            get => mAC;
            set
            {
                if (string.Equals(mAC, value)) { return; }
                mAC = value;
                RaisePropertyChanged(nameof(MAC));
            }
        }
        /// <summary>
        /// Set from the product-number branches only, so it stays "" for an unmatched product
        /// number even though PN, SN and MAC are filled.
        /// </summary>
        public string DeviceType
        {
            get => deviceType;
            set
            {
                if (string.Equals(deviceType, value)) { return; }
                deviceType = value;
                RaisePropertyChanged(nameof(DeviceType));
            }
        }
        #endregion

        #region properties CR200General
        /// <summary>
        /// Float equality is used here, so a NaN value never equals the stored one and always
        /// raises a change.
        /// </summary>
        public float CR200General
        {
            get => cR200General;
            set
            {
                if (cR200General == value) return;
                cR200General = value;
                RaisePropertyChanged(nameof(CR200General));
            }
        }

        /// <summary>
        /// Copied as read from the CR200 record, with no scaling applied here.
        /// </summary>
        public ushort CR200Localized100
        {
            get => cR200Localized100;
            set
            {
                if (cR200Localized100 == value) return;
                cR200Localized100 = value;
                RaisePropertyChanged(nameof(CR200Localized100));
            }
        }
        /// <summary>
        /// Copied from the CR200 record without conversion.
        /// </summary>
        public ushort CR200Temperature100
        {
            get => cR200Temperature100;
            set
            {
                if (cR200Temperature100 == value) return;
                cR200Temperature100 = value;
                RaisePropertyChanged(nameof(CR200Temperature100));
            }
        }

        /// <summary>
        /// Copied from the CR200 record without conversion.
        /// </summary>
        public ushort CR200Current100
        {
            get => cR200Current100;
            set
            {
                if (cR200Current100 == value) return;
                cR200Current100 = value;
                RaisePropertyChanged(nameof(CR200Current100));
            }
        }
        public ushort CR200Battery
        {
            get => cR200Battery;
            set
            {
                if (cR200Battery == value) return;
                cR200Battery = value;
                RaisePropertyChanged(nameof(CR200Battery));
            }
        }
        public ushort CR200ErrorCode
        {
            get => cR200ErrorCode;
            set
            {
                if (cR200ErrorCode == value) return;
                cR200ErrorCode = value;
                RaisePropertyChanged(nameof(CR200ErrorCode));
            }
        }
        #endregion

        #region properties LS202
        /// <summary>
        /// Takes the LS202 record's MeasureResult value.
        /// </summary>
        public ushort LS202Distance
        {
            get => lS202Distance;
            set
            {
                if (lS202Distance == value) return;
                lS202Distance = value;
                RaisePropertyChanged(nameof(LS202Distance));
            }
        }
        /// <summary>
        /// Takes the LS202 record's SectionalArea value.
        /// </summary>
        public float LS202SectionArea
        {
            get => lS202SectionArea;
            set
            {
                if (lS202SectionArea == value) return;
                lS202SectionArea = value;
                RaisePropertyChanged(nameof(LS202SectionArea));
            }
        }
        /// <summary>
        /// Takes the LS202 record's BucketMaxHeight and is filled together with the minimum below.
        /// </summary>
        public float LS202BucketMaxH
        {
            get => lS202BucketMaxH;
            set
            {
                if (lS202BucketMaxH == value) return;
                lS202BucketMaxH = value;
                RaisePropertyChanged(nameof(LS202BucketMaxH));
            }
        }
        public float LS202BucketMinH
        {
            get => lS202BucketMinH;
            set
            {
                if (lS202BucketMinH == value) return;
                lS202BucketMinH = value;
                RaisePropertyChanged(nameof(LS202BucketMinH));
            }
        }
        /// <summary>
        /// Takes the LS202 record's BatteryVoltage value.
        /// </summary>
        public ushort LS202Battery
        {
            get => lS202Battery;
            set
            {
                if (lS202Battery == value) return;
                lS202Battery = value;
                RaisePropertyChanged(nameof(LS202Battery));
            }
        }
        public ushort LS202ErrorCode
        {
            get => lS202ErrorCode;
            set
            {
                if (lS202ErrorCode == value) return;
                lS202ErrorCode = value;
                RaisePropertyChanged(nameof(LS202ErrorCode));
            }
        }
        /// <summary>
        /// Copied from the record as a raw flag word. It is not interpreted here.
        /// </summary>
        public ushort LS202UnitFlag
        {
            get => lS202UnitFlag;
            set
            {
                if (lS202UnitFlag == value) return;
                lS202UnitFlag = value;
                RaisePropertyChanged(nameof(LS202UnitFlag));
            }
        }
        #endregion

        #region properties LSP100
        /// <summary>
        /// Filled for all three LSP labels alike, because they share one record layout.
        /// </summary>
        public float LSP100Height
        {
            get => lSP100Height;
            set
            {
                if (lSP100Height == value) return;
                lSP100Height = value;
                RaisePropertyChanged(nameof(LSP100Height));
            }
        }
        /// <summary>
        /// Takes the LSP100 record's Current value.
        /// </summary>
        public float LSP100Current
        {
            get => lSP100Current;
            set
            {
                if (lSP100Current == value) return;
                lSP100Current = value;
                RaisePropertyChanged(nameof(LSP100Current));
            }
        }
        public float LSP100Volume
        {
            get => lSP100Volume;
            set
            {
                if (lSP100Volume == value) return;
                lSP100Volume = value;
                RaisePropertyChanged(nameof(LSP100Volume));
            }
        }
        public float LSP100Usage
        {
            get => lSP100Usage;
            set
            {
                if (lSP100Usage == value) return;
                lSP100Usage = value;
                RaisePropertyChanged(nameof(LSP100Usage));
            }
        }
        /// <summary>
        /// Copied from the record as a raw flag word, like the LS202 one.
        /// </summary>
        public ushort LSP100UnitFlag
        {
            get => lSP100UnitFlag;
            set
            {
                if (lSP100UnitFlag == value) return;
                lSP100UnitFlag = value;
                RaisePropertyChanged(nameof(LSP100UnitFlag));
            }
        }
        public ushort LSP100ErrorCode
        {
            get => lSP100ErrorCode;
            set
            {
                if (lSP100ErrorCode == value) return;
                lSP100ErrorCode = value;
                RaisePropertyChanged(nameof(LSP100ErrorCode));
            }
        }
        /// <summary>
        /// Filled together with the other LSP100 values from the same record.
        /// </summary>
        public float LSP100Temperature
        {
            get => lSP100Temperature;
            set
            {
                if (lSP100Temperature == value) return;
                lSP100Temperature = value;
                RaisePropertyChanged(nameof(LSP100Temperature));
            }
        }
        #endregion

        #region Device visibility
        /// <summary>
        /// The panel visibilities are switched only by OnLoaded, GetOnlineDevice and
        /// DeviceSelectionChanged, and each of them collapses all three before choosing one.
        /// </summary>
        public System.Windows.Visibility CR200Visibility
        {
            get => cR200Visibility;
            set
            {
                if (cR200Visibility == value) return;
                cR200Visibility = value;
                RaisePropertyChanged(nameof(CR200Visibility));
            }
        }
        public System.Windows.Visibility LS202Visibility
        {
            get => lS202Visibility;
            set
            {
                if (lS202Visibility == value) return;
                lS202Visibility = value;
                RaisePropertyChanged(nameof(LS202Visibility));
            }
        }
        public System.Windows.Visibility LSP100Visibility
        {
            get => lSP100Visibility;
            set
            {
                if (lSP100Visibility == value) return;
                lSP100Visibility = value;
                RaisePropertyChanged(nameof(LSP100Visibility));
            }
        }
        #endregion
    }
}
