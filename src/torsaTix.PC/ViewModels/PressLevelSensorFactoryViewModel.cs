/*
 * Backs a factory-settings tab for a level sensor reached through a Modbus master. Each bindable
 * property mirrors one device value, and each command calls one async method that reads or writes
 * through _sfcMaster, then appends a success or failure line to Message. Reads copy device
 * structures into the properties and writes build structures from those same properties, so the
 * properties are the shared buffer between the view and the device. Volume table edits change only
 * VolumeList and VolumeListTable until SetVolumeList sends them. Datalog reads need
 * ReadDatalogInfo first, because DatalogNums and LogItemLength drive the block reads; the results
 * go to FileLogRecordList, to messenger subscribers and to the CSV export.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.ApplicationModel.Resources;
using System.Windows;
using Microsoft.Win32;
using System.IO;
using ReactiveUI;
using ReactiveUI.Legacy;
using MvvmCross.Plugin.Messenger;
using MvvmCross;
using torsaTix.Shared.Message;
using torsaTix.Modbus;
using torsaTix.Model;
using torsaTix.Model.SubFuncCode;

namespace torsaTix.PC.ViewModels
{
    /// <summary>
    /// Passes the tab name "Factory", the device and the product id to its base, which supplies
    /// ModbusRtuMaster and the CSV save helpers used below; the commands created in the constructor
    /// are this view's only entry points into the device.
    /// </summary>
    public class PressLevelSensorFactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        /// <summary>
        /// Guards OnLoaded so the startup read-and-sync sequence runs only on the first load of
        /// this instance.
        /// </summary>
        private bool _loaded;
        /// <summary>
        /// The base class's master cast with as, so it is null when that master is of another type;
        /// the read methods that test it then return early without adding a message.
        /// </summary>
        private LevelModbusBleMaster _sfcMaster;
        private ReactiveCommand _sysReadCommand;
        private ReactiveCommand _sysSetSerialCommand;
        private ReactiveCommand _sysSetDeviceNameCommand;
        private ReactiveCommand _sysSetScreenOffTimeCommand;
        private ReactiveCommand _sysSetPowerOffTimeCommand;
        private ReactiveCommand _sysSetmACommand;
        private ReactiveCommand _sysCancelmACommand;
        private ReactiveCommand _sysRestoreFactoryCommand;
        private ReactiveCommand _sysSetFactoryParaCommand;
        private ReactiveCommand _paraSaveAsCsvCommand;
        private ReactiveCommand _sysSetPNLSP100Command;
        private ReactiveCommand _sysSetPNLSP200Command;
        private ReactiveCommand _sysSetPNLSP300Command;
        private Visibility _isLSP100Series;
        private ReactiveCommand _sysSetPNLSP101Command;
        private ReactiveCommand _sysSetPNLSP201Command;
        private ReactiveCommand _sysSetPNLSP301Command;
        private Visibility _isLSP101Series;
        /// <summary>
        /// Copy of param.Rsv, filled element by element in GetSystemParameters; the array is
        /// created once with seven slots and never replaced.
        /// </summary>
        public ushort[] SysRsv = new ushort[7];
        /// <summary>
        /// Plain public fields rather than notifying properties, so assigning them from a system
        /// read raises no property change.
        /// </summary>
        public ushort SysRunStatus;
        public ushort SysCommStatus;
        public ushort SysCalibStatus;
        public ushort SysConfigStatus;
        /// <summary>
        /// Backing values for the system section; the strings come from fixed-size device char
        /// arrays with everything from the first NUL removed.
        /// </summary>
        private uint _sysProductNumber;
        private string _sysDeviceName;
        private string _sysSerial;
        private string _sysHardVersion;
        private string _sysSoftVersion;
        public ushort SysIsBrarelia;
        /// <summary>
        /// System-section off times, read by their own requests after the parameter block and
        /// written by their own commands, separate from _powerOffTime and _screenOffTime further
        /// down.
        /// </summary>
        private ushort _sysPowerOffTime;
        private ushort _sysScreenOffTime;
        private ReactiveCommand _readCommand;
        /// <summary>
        /// Sensor parameter values copied from PressLevelSensorParameters by GetSensorParameters
        /// and copied back into a new block by SetSensorParameters.
        /// </summary>
        private float _height;
        private float _sectionalArea;
        private float _bucketMaxHeight;
        private float _bucketMinHeight;
        private float _temperature;
        private float _density;
        /// <summary>
        /// Raw calibration words that pass between the device and the view unchanged in both
        /// directions.
        /// </summary>
        private ushort _hex4mA;
        private ushort _hex20mA;
        private ushort _measurePeriod;
        private string _bTLEMac;
        private string _bTLEVersion;
        private string _bTLEWorkMode;
        /// <summary>
        /// Numeric work mode from the device, kept beside the text form that GetBTLEWorkMode
        /// produces for _bTLEWorkMode.
        /// </summary>
        private ushort _bBTLEWorkMode;
        /// <summary>
        /// _unitFlag holds one of the Unit_Flag_* codes and _unitFlagIndex its position in the
        /// view's choice list, 0, 1 or 2.
        /// </summary>
        private ushort _unitFlag;
        private int _unitFlagIndex;
        private ReactiveCommand _writeCommand;
        private ReactiveCommand _pVClearCommand;
        private ReactiveCommand _setTimeCommand;
        /// <summary>
        /// Output current value sent by SetmA; it reaches the device only when that command runs.
        /// </summary>
        private float _dACmA;
        private ReactiveCommand _writeCalFirstPonitCommand;
        private ReactiveCommand _writeCalSecondPonitCommand;
        private ReactiveCommand _writeCalThirdPonitCommand;
        private ReactiveCommand _readCalRealPonitCommand;
        private ReactiveCommand _setUnitCommand;
        private ushort _logPeriod;
        /// <summary>
        /// These off times belong to the sensor parameter block and are distinct from
        /// _sysPowerOffTime and _sysScreenOffTime; both CSV exports take these, not the
        /// system-section ones.
        /// </summary>
        private ushort _screenOffTime;
        private ushort _powerOffTime;
        private string _sVolumeEnable;
        /// <summary>
        /// Entry count last read from or written to the device; GetVolumeList fetches exactly this
        /// many entries.
        /// </summary>
        private ushort _volumeListItemNum;
        private ReactiveList<VolumeListItem> _volumeList;
        private ReactiveCommand _readVolumeInfoCommand;
        private ReactiveCommand _enableVolumeListCommand;
        /// <summary>
        /// Starts as "Enable" so the toggle label matches VolumeListEnable's default of zero before
        /// any volume info has been read.
        /// </summary>
        private string _sEnableVolumeButtontContent = "Enable";
        private ReactiveList<VolumeListItem> _colorimetryDefaultMethodList;
        private ReactiveCommand _readVolumeListCommand;
        private ReactiveCommand _writeVolumeListCommand;
        private ReactiveCommand _volumeListAddOneCommand;
        private ReactiveCommand _volumeListDeleteOneCommand;
        /// <summary>
        /// Live measurement values that only change when GetMeasureInfo runs.
        /// </summary>
        private float _measureDis;
        private float _measureLevel;
        private float _measureVolume;
        private float _measureUsageVolume;
        private float _measureCurrentHex;
        private float _measureCurrentmA;
        /// <summary>
        /// Accumulated status log; every operation appends a new line instead of replacing the
        /// text, so it grows for the lifetime of the view model.
        /// </summary>
        private string _message;
        private ReactiveCommand _readMeasureInfoCommand;
        private ReactiveCommand _readDatalogInfoCommand;
        /// <summary>
        /// Log count and per-entry length from ReadDatalogInfo; both are passed to every block
        /// read, so they must be current before either log read method runs.
        /// </summary>
        private int _datalogNums;
        private int _logItemLength;
        private ReactiveCommand _readAllLogCommand;
        private ReactiveCommand _clearAllLogCommand;
        /// <summary>
        /// Window for ReadPartDatalog: a start offset counted back from the newest log, and the
        /// number of logs to read, which defaults to ten.
        /// </summary>
        private int _logStartIndex;
        private int _logReadCount = 10;
        private ReactiveCommand _readPartLogCommand;
        /// <summary>
        /// Rows shown in the log table and exported by SaveDatalogCsvFile; the read methods create
        /// it lazily.
        /// </summary>
        private ReactiveList<LSP100MeasureDataLog> _fileLogRecordList;
        /// <summary>
        /// Word that marks the volume list as enabled; any other word read from the device counts
        /// as disabled.
        /// </summary>
        public const ushort VolumeEnableFlag = 0x5aa5;
        /// <summary>
        /// Cached enable word; SetVolumeListEnableFlag toggles from this cache, so it should come
        /// from a recent GetVolumeListinfo before the toggle is used.
        /// </summary>
        public ushort VolumeListEnable;
        private ReactiveCommand _saveDataLogCommand;
        /// <summary>
        /// Device-side form of the volume table, rebuilt by each read, write, add and delete
        /// alongside VolumeList.
        /// </summary>
        public LeveleSensorVolumeListItem[] VolumeListTable;
        /// <summary>
        /// Unit codes that SetUnitFlag writes for UnitFlagIndex 0, 1 and 2, and that
        /// GetSensorParameters maps back to those indices.
        /// </summary>
        public const byte Unit_Flag_Inch_Gal = 0x10;
        public const byte Unit_Flag_m_L = 0x11;
        public const byte Unit_Flag_cm_L = 0x12;
        /// <summary>
        /// Separate master for log info, block reads and clearing, built from the device's own
        /// master rather than from _sfcMaster.
        /// </summary>
        public CorrosionLevelDatalogMaster DatalogMaster;

        /// <summary>
        /// Wires each command to its async method; in CreateFromTask the generic argument is the
        /// method's result type, not a command parameter.
        /// </summary>
        public PressLevelSensorFactoryViewModel(ModbusRtuDevice modbusDevice, ProductId id) : base("Factory", modbusDevice, id)
        {
            _sfcMaster = ModbusRtuMaster as LevelModbusBleMaster;
            this.SysReadCommand = ReactiveCommand.CreateFromTask<bool>(GetSystemParameters);
            this.SysSetSerialCommand = ReactiveCommand.CreateFromTask(SetSystemSerial);
            this.SysSetDeviceNameCommand = ReactiveCommand.CreateFromTask<bool>(SetSystemDeviceName);
            this.SysSetScreenOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysScreenOffTime);
            this.SysSetPowerOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysPowerOffTime);
            this.SysSetmACommand = ReactiveCommand.CreateFromTask(SetmA);
            this.SysCancelmACommand = ReactiveCommand.CreateFromTask(CancelmA);
            this.SetTimeCommand = ReactiveCommand.CreateFromTask(SetSysTime);
            this.SysRestoreFactoryCommand = ReactiveCommand.CreateFromTask(SysRestorFactoryPara);
            this.SysSetFactoryParaCommand = ReactiveCommand.CreateFromTask(SysSetFactoryPara);
            this.SysSetPNLSP100Command = ReactiveCommand.CreateFromTask<bool>(SetLSP100PN);
            this.SysSetPNLSP200Command = ReactiveCommand.CreateFromTask<bool>(SetLSP200PN);
            this.SysSetPNLSP300Command = ReactiveCommand.CreateFromTask<bool>(SetLSP300PN);
            this.SysSetPNLSP101Command = ReactiveCommand.CreateFromTask<bool>(SetLSP101PN);
            this.SysSetPNLSP201Command = ReactiveCommand.CreateFromTask<bool>(SetLSP201PN);
            this.SysSetPNLSP301Command = ReactiveCommand.CreateFromTask<bool>(SetLSP301PN);
            // Create with a Task result makes the command's output the started Task itself, so the
            // command completes as soon as SaveParaAsCsv has started instead of when the save
            // finishes.
            this.ParaSaveAsCsvCommand = ReactiveCommand.Create<Task<bool>>(SaveParaAsCsv);

            // Press level sensor factory page Commands Setup
            this.ReadCommand = ReactiveCommand.CreateFromTask(GetSensorParameters);
            this.WriteCommand = ReactiveCommand.CreateFromTask(SetSensorParameters);
            this.SetUnitCommand = ReactiveCommand.CreateFromTask(SetUnitFlag);

            this.PVClearCommand = ReactiveCommand.CreateFromTask<bool>(PVClear);
            this.ReadVolumeInfoCommand = ReactiveCommand.CreateFromTask<bool>(GetVolumeListinfo);
            this.ReadVolumeListCommand = ReactiveCommand.CreateFromTask<bool>(GetVolumeList);
            this.WriteVolumeListCommand = ReactiveCommand.CreateFromTask<bool>(SetVolumeList);
            this.EnableVolumeListCommand = ReactiveCommand.CreateFromTask(SetVolumeListEnableFlag);
            // Create<int> makes the bound command parameter the zero-based row index that the add
            // and delete methods receive.
            this.VolumeListAddOneCommand = ReactiveCommand.Create<int>(VolumeListAddOne);
            this.VolumeListDeleteOneCommand = ReactiveCommand.Create<int>(VolumeListDeleteOne);

            // Created here, before any command can run, because the add, delete and write methods
            // read VolumeList.Count without checking for null.
            this.VolumeList = new ReactiveList<VolumeListItem>();
            this.ReadMeasureInfoCommand = ReactiveCommand.CreateFromTask<bool>(GetMeasureInfo);

            // Takes the device's master directly, so the datalog commands do not go through
            // _sfcMaster.
            this.DatalogMaster = new CorrosionLevelDatalogMaster(modbusDevice.ModbusRtuMaster, id);
            this.ReadDatalogInfoCommand = ReactiveCommand.CreateFromTask(ReadDatalogInfo);
            this.ReadAllLogCommand = ReactiveCommand.CreateFromTask(ReadAllDatalog);
            this.ReadPartLogCommand = ReactiveCommand.CreateFromTask(ReadPartDatalog);
            this.ClearAllLogCommand = ReactiveCommand.CreateFromTask<bool>(ClearAllDatalog);
            this.SaveDataLogCommand = ReactiveCommand.Create(SaveDatalogCsvFile);
        }

        /// <summary>
        /// Called by the view when it loads; being async void, nothing can await it, and an
        /// exception from the awaited calls is raised on the caller's synchronization context.
        /// </summary>
        public async void OnLoaded()
        {
            if (_loaded == false)
            {
                // Set before the first await, so a second load event arriving during the reads
                // does not start the sequence again.
                _loaded = true;

                // The system block is read first, then the sensor block, then the clock is pushed
                // to the device; each step runs even when the one before it only logged a failure.
                await this.GetSystemParameters();
                await this.GetSensorParameters();
                await this.SetSysTime();
                
            }
        }

        /// <summary>
        /// Sends SysDeviceName as it currently stands, so callers set the property first, as the
        /// SetLSP*PN methods do; the master's result is returned so those callers can chain further
        /// steps on it.
        /// </summary>
        public async Task<bool> SetSystemDeviceName()
        {
            bool b = await _sfcMaster.SysSetDeviceName(SysDeviceName);
            if (b == true)
            {
                Message = Message + Environment.NewLine + "Set device name success!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set device name failed!";
            }
            return b;
        }

        /// <summary>
        /// Writes SysSerial and reports the outcome only through Message.
        /// </summary>
        public async Task SetSystemSerial()
        {
            if (await _sfcMaster.SysSetSerial(SysSerial))
            {
                Message = Message + Environment.NewLine + "Set serial success!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set serial failed!";
            }
            return;
        }

        /// <summary>
        /// Writes SysHardVersion and reports the outcome only through Message.
        /// </summary>
        public async Task SetSystemHardversion()
        {
            if (await _sfcMaster.SysSetHardversion(SysHardVersion))
            {
                Message = Message + Environment.NewLine + "Set hardversion success!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set hardversion failed!";
            }
            return;
        }

        /// <summary>
        /// Asks the master to set the device date and time; the master chooses the value, and this
        /// method only reports the result. OnLoaded also calls it as its last step.
        /// </summary>
        public async Task SetSysTime()
        {
            if (await _sfcMaster.SetSystemDateTime())
            {
                Message = Message + Environment.NewLine + "Set Date&Time success!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set Date&Time failed!";
            }
            return;
        }

        /// <summary>
        /// Asks the device to keep its current parameters as its factory set; the call carries no
        /// data from this view model.
        /// </summary>
        public async Task SysSetFactoryPara()
        {
            if (await _sfcMaster.SysSetFactoryPara())
            {
                Message = Message + Environment.NewLine + "Set Parameter as factory success!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set Parameter as factory failed!";
            }
            return;
        }
 
        /// <summary>
        /// Asks the device to restore its factory parameters; the properties are not re-read
        /// afterwards, so the view keeps showing the old values until a read command runs.
        /// </summary>
        public async Task SysRestorFactoryPara()
        {
            if (await _sfcMaster.SysRestoryFactoryPara())
            {
                Message = Message + Environment.NewLine + "Restore factory parameter success!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Restore factory parameter failed!";
            }
            return;
        }

        /// <summary>
        /// Sends the current DACmA value as the output current.
        /// </summary>
        public async Task SetmA()
        {
            if (await _sfcMaster.SetmAAsync(DACmA))
            {
                Message = Message + Environment.NewLine + "Set 4~20mA success!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set 4~20mA failed!";
            }
            return;
        }

        /// <summary>
        /// Cancels the output current set by SetmA.
        /// </summary>
        public async Task CancelmA()
        {
            if (await _sfcMaster.CancelmAAsync())
            {
                Message = Message + Environment.NewLine + "Cancel 4~20mA success!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Cancel 4~20mA failed!";
            }
            return;
        }

        /// <summary>
        /// Writes a product number and, on success, re-reads the system block so SysProductNumber
        /// and the two series visibilities follow the new value.
        /// </summary>
        public async Task<bool> SetPNNumber(uint PN)
        {
            if (await _sfcMaster.SysSetProductNumber(PN))
            {
                Message = Message + Environment.NewLine + "Set PN success!";
                await this.GetSystemParameters();
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Set PN failed!";
                return false;
            }
        }

        /// <summary>
        /// Asks for confirmation, writes the fixed product number, sets and writes the matching
        /// device name, then re-reads the system parameters; each later step runs only when the
        /// step before it succeeded.
        /// </summary>
        public async Task<bool> SetLSP100PN()
        {
            uint PN = 0;
            // Choosing Cancel returns at once with nothing sent to the device.
            if (MessageBox.Show("Set device as LSP-100?", "Confirm Message", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return false;
            }

            PN = 54005;// 0xD2F5

            bool b;
            b = await this.SetPNNumber(PN);
            if (b == true)
            {
                this.SysDeviceName = "LSP-100";
                // The name is assigned to the bound property first because SetSystemDeviceName
                // sends whatever that property holds.
                b = await this.SetSystemDeviceName();
            }
            if (b == true)
            {
                // This second re-read follows the one inside SetPNNumber, so the device name
                // written just above also shows.
                await this.GetSystemParameters();
            }
            return true;
        }

        /// <summary>
        /// Same confirm, product number, device name and re-read sequence as SetLSP100PN, with its
        /// own number and name.
        /// </summary>
        public async Task<bool> SetLSP200PN()
        {
            uint PN = 0;
            if (MessageBox.Show("Set device as LSP-200?", "Confirm Message", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return false;
            }

            PN = 54009;// 0xD2F9

            bool b;
            b = await this.SetPNNumber(PN);
            if (b == true)
            {
                this.SysDeviceName = "LSP-200";
                b = await this.SetSystemDeviceName();
            }
            if (b == true)
            {
                await this.GetSystemParameters();
            }
            return true;
        }

        /// <summary>
        /// Same confirm, product number, device name and re-read sequence as SetLSP100PN, with its
        /// own number and name.
        /// </summary>
        public async Task<bool> SetLSP300PN()
        {
            uint PN = 0;
            if (MessageBox.Show("Set device as LSP-300?", "Confirm Message", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return false;
            }

            PN = 54010;// 0xD2FA

            bool b;
            b = await this.SetPNNumber(PN);
            if (b == true)
            {
                this.SysDeviceName = "LSP-300";
                b = await this.SetSystemDeviceName();
            }
            if (b == true)
            {
                await this.GetSystemParameters();
            }
            return true;
        }


        /// <summary>
        /// Same confirm, product number, device name and re-read sequence as SetLSP100PN, with its
        /// own number and name.
        /// </summary>
        public async Task<bool> SetLSP101PN()
        {
            uint PN = 0;
            if (MessageBox.Show("Set device as LSP-101?", "Confirm Message", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return false;
            }

            PN = 54012;// 0xD2FC

            bool b;
            b = await this.SetPNNumber(PN);
            if (b == true)
            {
                this.SysDeviceName = "LSP-101";
                b = await this.SetSystemDeviceName();
            }
            if (b == true)
            {
                await this.GetSystemParameters();
            }
            return true;
        }

        /// <summary>
        /// Same confirm, product number, device name and re-read sequence as SetLSP100PN, with its
        /// own number and name.
        /// </summary>
        public async Task<bool> SetLSP201PN()
        {
            uint PN = 0;
            if (MessageBox.Show("Set device as LSP-201?", "Confirm Message", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return false;
            }

            PN = 54013;// 0xD2FD

            bool b;
            b = await this.SetPNNumber(PN);
            if (b == true)
            {
                this.SysDeviceName = "LSP-201";
                b = await this.SetSystemDeviceName();
            }
            if (b == true)
            {
                await this.GetSystemParameters();
            }
            return true;
        }

        /// <summary>
        /// Same confirm, product number, device name and re-read sequence as SetLSP100PN, with its
        /// own number and name.
        /// </summary>
        public async Task<bool> SetLSP301PN()
        {
            uint PN = 0;
            if (MessageBox.Show("Set device as LSP-301?", "Confirm Message", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return false;
            }

            PN = 54014;// 0xD2FE

            bool b;
            b = await this.SetPNNumber(PN);
            if (b == true)
            {
                this.SysDeviceName = "LSP-301";
                b = await this.SetSystemDeviceName();
            }
            if (b == true)
            {
                await this.GetSystemParameters();
            }
            return true;
        }

        /// <summary>
        /// Reads the system block, copies it into properties and fields, sets the two series
        /// visibilities from the product number, then reads the off times; it returns false only
        /// when the master is null or the block read fails, and true even when the off-time reads
        /// fail.
        /// </summary>
        public async Task<bool> GetSystemParameters()
        {
            if (_sfcMaster == null)
            {
                return false;
            }

            SysParameter param = await _sfcMaster.GetSystemParametersAsync();
            // A null block means the read failed; in that case nothing in the view model changes
            // apart from the message.
            if (param is null)
            {
                Message = Message + Environment.NewLine + "Read system parameter failed!";
                return false;
            }
            Message = Message + Environment.NewLine + "Read system parameter success!";
            SysRunStatus = param.RunStatus;
            SysCommStatus = param.CommStatus;
            SysCalibStatus = param.CalibStatus;
            SysConfigStatus = param.ConfigStatus;

            SysProductNumber = param.ProductNumber;

            ProductId productId = ProductId.Error;
            // The raw product number is cast to ProductId; a number that neither series check
            // accepts hides both series panels.
            productId = (ProductId)param.ProductNumber;


            // At most one panel is visible; Hidden rather than Collapsed keeps the layout space of
            // the hidden controls.
            if (productId.IsLSP100Series())
            {
                IsLSP100Series = Visibility.Visible;
                IsLSP101Series = Visibility.Hidden;
            }
            else if (productId.IsLSP101Series())
            {
                IsLSP100Series = Visibility.Hidden;
                IsLSP101Series = Visibility.Visible;
            }
            else
            {
                IsLSP100Series = Visibility.Hidden;
                IsLSP101Series = Visibility.Hidden;
            }    



            // DeviceName is a fixed-size char array, so everything from the first NUL on is
            // dropped; for example the chars A, B, NUL, NUL give "AB", and an array without a NUL
            // is kept whole.
            SysDeviceName = new string(param.DeviceName);
            var index = SysDeviceName.IndexOf('\0');
            if (index != -1)
                SysDeviceName = SysDeviceName.Substring(0, index);

            // Serial, hardware version and software version get the same NUL trimming as the
            // device name.
            SysSerial = new string(param.Serial);
            index = SysSerial.IndexOf('\0');
            if (index != -1)
                SysSerial = SysSerial.Substring(0, index);

            SysHardVersion = new string(param.HardVersion);
            index = SysHardVersion.IndexOf('\0');
            if (index != -1)
                SysHardVersion = SysHardVersion.Substring(0, index);

            SysSoftVersion = new string(param.SoftVersion);
            index = SysSoftVersion.IndexOf('\0');
            if (index != -1)
                SysSoftVersion = SysSoftVersion.Substring(0, index);

            SysIsBrarelia = param.IsBrarelia;

            // Copies into the existing SysRsv array element by element instead of replacing it.
            for (int i = 0; i < param.Rsv.Length; i++)
            {
                SysRsv[i] = param.Rsv[i];
            }

            ushort screenOffTime;
            ushort powerOffTime;

            // A zero reading counts as a failed read and leaves SysPowerOffTime as it was.
            powerOffTime = await _sfcMaster.GetPowerOffTimeAsync();
            if (powerOffTime != 0)
            {
                this.SysPowerOffTime = powerOffTime;
                Message = Message + Environment.NewLine + "Read power off time success!";
                // The screen-off time is requested only after a good power-off read, and again
                // zero counts as failure; a failed screen-off read adds no message.
                screenOffTime = await _sfcMaster.GetScreenOffTimeAsync();
                if (screenOffTime != 0)
                {
                    this.SysScreenOffTime = screenOffTime;
                    Message = Message + Environment.NewLine + "Read screen off time success!";
                    screenOffTime = await _sfcMaster.GetScreenOffTimeAsync();
                }
            }
            else
            {
                Message = Message + Environment.NewLine + "Read power off time failed!";

            }

            return true;
        }

        /// <summary>
        /// Writes SysScreenOffTime; the master returns status text instead of a bool, and that text
        /// is inserted into the message as it is.
        /// </summary>
        public async Task SetSysScreenOffTime()
        {
            if (_sfcMaster == null)
            {
                return;
            }

            string str;
            str = await _sfcMaster.SetScreenOffTimeAsync(SysScreenOffTime);

            Message = Message + Environment.NewLine + "Set screen off time " + str + "!";

        }

        /// <summary>
        /// Same pattern as SetSysScreenOffTime, for SysPowerOffTime.
        /// </summary>
        public async Task SetSysPowerOffTime()
        {
            if (_sfcMaster == null)
            {
                return;
            }

            string str = await _sfcMaster.SetPowerOffTimeAsync(SysPowerOffTime);
            Message = Message + Environment.NewLine + "Set power off time " + str + "!";

        }

        /// <summary>
        /// Refreshes the system block, reads the sensor parameter block and writes both, with the
        /// connection's MAC address and the local time, to a CSV through CsvLSP100ParaSave; a
        /// failed step stops the export and returns false.
        /// </summary>
        public async Task<bool> SaveParaAsCsv()
        {

            // The refresh is needed because the CSV takes PN, serial, name and versions from the
            // properties that GetSystemParameters fills.
            if (await this.GetSystemParameters() == false)
            {
                Message = Message + Environment.NewLine + "Get system parameters failed!";
                return false;
            }

            PressLevelSensorParameters para = await _sfcMaster.GetPressParameters();
            if (para is null)
            {
                Message = Message + Environment.NewLine + "Get device parameters failed!";
                return false;
            }

            CsvLSP100Para csvpara = new CsvLSP100Para();

            csvpara.PN = SysProductNumber;
            csvpara.SN = SysSerial;
            csvpara.MAC = _sfcMaster.macAddress;
            // Local time in year-month-day, 24-hour hours:minutes:seconds form.
            csvpara.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            csvpara.SysDeviceName = SysDeviceName;
            csvpara.SysHardVersion = SysHardVersion;
            csvpara.SysSoftVersion = SysSoftVersion;
            // These are the sensor-block off times from the last GetSensorParameters, not
            // SysPowerOffTime and SysScreenOffTime, and this method does not refresh them.
            csvpara.PowerOffTime = PowerOffTime;
            csvpara.ScreenOffTime = ScreenOffTime;
            // The block read a moment ago goes into the CSV directly, without passing through the
            // bound properties.
            csvpara.Para = para;

            bool b = CsvLSP100ParaSave(csvpara);
            if (b == false)
            {
                Message = Message + Environment.NewLine + "Parameters save failed!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Parameters save success!";
            }
            return b;
        }

        /// <summary>
        /// Reads the sensor parameter block and copies each value into its bound property; on
        /// failure every property keeps its previous value.
        /// </summary>
        public async Task GetSensorParameters()
        {
            if (_sfcMaster == null)
            {
                return;
            }

            PressLevelSensorParameters p = await _sfcMaster.GetPressParameters();
            if (p is null)
            {
                Message = Message + Environment.NewLine + "Read sensor parameters failed!";
                return;
            }
            else
            {
                Message = Message + Environment.NewLine + "Read sensor parameters success!";
            }

            Height = p.Height;
            SectionalArea = p.SectionalArea;
            BucketMaxHeight = p.BucketMaxHeight;
            BucketMinHeight = p.BucketMinHeight;

            Temperature = p.Temperature;
            Density = p.Density;

            Hex4mA = p.Hex4mA;
            Hex20mA = p.Hex20mA;

            MeasurePeriod = p.MeasurePeriod;

            // The BTLE strings come from fixed-size char arrays and are trimmed at the first NUL
            // like the system strings.
            BTLEMac = new string(p.BTLEMac);
            var index = BTLEMac.IndexOf('\0');
            if (index != -1)
                BTLEMac = BTLEMac.Substring(0, index);

            BTLEVersion = new string(p.BTLEVersion);
            index = BTLEVersion.IndexOf('\0');
            if (index != -1)
                BTLEVersion = BTLEVersion.Substring(0, index);

            // Both the text and the numeric forms of the work mode are kept.
            BTLEWorkMode = p.GetBTLEWorkMode();
            bBTLEWorkMode = p.BTLEWorkMode;

            UnitFlag = p.UnitFlag;
            // Maps the device unit code to the choice index: Unit_Flag_m_L gives 1 and
            // Unit_Flag_cm_L gives 2, while Unit_Flag_Inch_Gal or any unknown code gives 0, so a
            // device reporting 0x12 shows index 2 and an unknown code shows as the first choice.
            if (UnitFlag == Unit_Flag_m_L)
            { 
                UnitFlagIndex = 1;
            }
            else if (UnitFlag == Unit_Flag_cm_L)
            {
                UnitFlagIndex = 2;
            }
            else
            {
                UnitFlagIndex = 0;
            }    

            
            LogPeriod = p.LogPeriod;

            ScreenOffTime = p.ScreenOffTime;
            PowerOffTime = p.PowerOffTime;

        }

        /// <summary>
        /// Builds a fresh parameter block from the bound properties and writes it; the BTLE fields
        /// and the unit are not part of this block, and the unit is sent afterwards by SetUnitFlag
        /// only when the block write succeeded.
        /// </summary>
        public async Task SetSensorParameters()
        {
            // A new object means any block field not assigned below goes out with whatever the
            // constructor gives it, not with the last value read from the device.
            PressLevelSensorParameters p = new PressLevelSensorParameters();

            p.Height = Height;
            p.Temperature = Temperature;
            p.SectionalArea = SectionalArea;
            p.BucketMaxHeight = BucketMaxHeight;
            p.BucketMinHeight = BucketMinHeight;
            p.Density = Density;

            p.Hex4mA = Hex4mA;
            p.Hex20mA = Hex20mA;

            p.MeasurePeriod = MeasurePeriod;

            p.LogPeriod = LogPeriod;

            p.ScreenOffTime = ScreenOffTime;
            p.PowerOffTime = PowerOffTime;

            if (await _sfcMaster.SetPressParameters(p) == true)
            {
                Message = Message + Environment.NewLine + "Set sensor parameters success!";
                await SetUnitFlag();
            }
            else
                Message = Message + Environment.NewLine + "Set sensor parameters failed!";
        }

        /// <summary>
        /// Turns UnitFlagIndex back into a unit code and writes it; an index other than 0, 1 or 2
        /// leaves UnitFlag as it was, and that earlier code is the one written.
        /// </summary>
        public async Task SetUnitFlag()
        {
            if (UnitFlagIndex == 0)
            {
                UnitFlag = Unit_Flag_Inch_Gal;
            }
            else if (UnitFlagIndex == 1)
            {
                UnitFlag = Unit_Flag_m_L;
            }
            else if (UnitFlagIndex == 2)
            {
                UnitFlag = Unit_Flag_cm_L;
            }

            if (await _sfcMaster.PressSetUnitFlag(UnitFlag) == true)
                Message = Message + Environment.NewLine + "Set Unit success!";
            else
                Message = Message + Environment.NewLine + "Set Unit failed!";
        }

        /// <summary>
        /// Sends the PV clear request; the result is both reported in Message and returned as the
        /// command's output.
        /// </summary>
        public async Task<bool> PVClear()
        {
            if (await _sfcMaster.LSP100PressSensorPVClear() == false)
            {
                Message = Message + Environment.NewLine + "PV clear failed!";
                return false;
            }
            else
            {
                Message = Message + Environment.NewLine + "PV clear success!";
                return true;
            }
        }

        /// <summary>
        /// Reads the volume info words: word 0 is the enable word and word 1 the entry count; the
        /// status label shows the current state while the button label shows the opposite action.
        /// </summary>
        public async Task<bool> GetVolumeListinfo()
        {
            ushort[] read = await _sfcMaster.GetVolumeListInfo();

            if (read != null)
            {
                VolumeListEnable = read[0];
                // Only the exact VolumeEnableFlag value counts as enabled.
                if (VolumeListEnable == VolumeEnableFlag)
                {
                    this.SVolumeEnable = "Enable";
                    this.SEnableVolumeButtontContent = "Disable";

                }
                else
                {
                    this.SVolumeEnable = "Disable";
                    this.SEnableVolumeButtontContent = "Enable";
                }    
                VolumeListItemNum = read[1];
                Message = Message + Environment.NewLine + "Get volume list information success!";
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Get volume list information failed!";
                return false;
            }
        }

        /// <summary>
        /// Toggles from the cached VolumeListEnable rather than a fresh read, writes the new word,
        /// and on success re-reads the info so both labels follow the device.
        /// </summary>
        public async Task SetVolumeListEnableFlag()
        {
            string enableFlag;
            if (VolumeListEnable == VolumeEnableFlag)
            {
                VolumeListEnable = 0;
                enableFlag = "Disable";
            }
            else
            {
                VolumeListEnable = VolumeEnableFlag;
                enableFlag = "Enable";
            }

            if (await _sfcMaster.SetVolumeListEnableFlag(VolumeListEnable) == true)
            {
                Message = Message + Environment.NewLine + enableFlag + "volume list success!";
                await this.GetVolumeListinfo();

            }
            else
            {
                Message = Message + Environment.NewLine + enableFlag + "volume list failed!";
            }

        }

        /// <summary>
        /// Refreshes the info to learn the entry count, then fetches entries one request at a time
        /// from offset 0 and rebuilds VolumeList with 1-based No values.
        /// </summary>
        public async Task<bool> GetVolumeList()
        {
            if (await this.GetVolumeListinfo() == false)
            {
                return false;
            }

            VolumeListTable = new LeveleSensorVolumeListItem[VolumeListItemNum];
            // Cleared before fetching; if a request fails, the rows already read stay in
            // VolumeList.
            VolumeList.Clear();
            for (int i = 0; i < VolumeListItemNum; i++)
            {
                // Each call asks for one entry at offset i; element 0 of the returned array is
                // that entry.
                LeveleSensorVolumeListItem[] item = await _sfcMaster.GetVolumeList(i, 1);
                if (item == null)
                {
                    Message = Message + Environment.NewLine + "Read volume list failed!";
                    return false;
                }
                VolumeListTable[i] = new LeveleSensorVolumeListItem();
                VolumeListTable[i] = item[0];
                VolumeListItem li = new VolumeListItem();
                // No is 1-based for display, while i and the device offsets are 0-based.
                li.No = i + 1;
                li.Height = VolumeListTable[i].Height;
                li.Volume = VolumeListTable[i].Volume;
                VolumeList.Add(li);
            }
            Message = Message + Environment.NewLine + "Read volume list success!";
            return true;

        }

        /// <summary>
        /// Writes VolumeList to the device in three steps: the count is set to zero, the whole
        /// table is written from offset 0, then the count is set to the number of rows; an empty
        /// list only zeroes the count.
        /// </summary>
        public async Task<bool> SetVolumeList()
        {
            if (VolumeList.Count <= 0)
            {
                VolumeListItemNum = 0;
                if (await _sfcMaster.SetVolumeListItemNum(VolumeListItemNum) == false)
                {
                    Message = Message + Environment.NewLine + "Write volume list number failed!";
                    return false;
                }
                else
                {
                    Message = Message + Environment.NewLine + "Write volume list number success!";
                    return true;
                }
            }

            // With the count zeroed first, a failed table write leaves the device with a count of
            // zero instead of the old count.
            VolumeListItemNum = 0;
            if (await _sfcMaster.SetVolumeListItemNum(VolumeListItemNum) == false)
            {
                Message = Message + Environment.NewLine + "Write volume list number failed!";
                return false;
            }

            // Only height and volume go to the device; the No column exists only for display.
            VolumeListTable = new LeveleSensorVolumeListItem[VolumeList.Count];
            for (int i = 0; i < VolumeList.Count; i++)
            {
                VolumeListTable[i] = new LeveleSensorVolumeListItem();
                VolumeListTable[i].Height = VolumeList[i].Height;
                VolumeListTable[i].Volume = VolumeList[i].Volume;
            }            

            if (await _sfcMaster.WriteVolumeList(0, VolumeListTable) == true)
            {
                // The count goes last, after the whole table has been accepted; for example four
                // rows write entries 0 to 3 and then the count 4.
                VolumeListItemNum = (ushort)VolumeList.Count;
                if (await _sfcMaster.SetVolumeListItemNum(VolumeListItemNum) == false)
                {
                    Message = Message + Environment.NewLine + "Write volume list number failed!";
                    return false;
                }
                else
                {
                    Message = Message + Environment.NewLine + "Write volume list number success!";
                    return true;
                }

            }
            else
            {
                Message = Message + Environment.NewLine + "Write volume list failed!";
                return false;
            }

        }

        /// <summary>
        /// Removes the row at a zero-based index and renumbers the rest; an empty list or an index
        /// outside 0 to Count-1 does nothing.
        /// </summary>
        public void VolumeListDeleteOne(int index)
        {
            if (VolumeList.Count == 0)
            {
                return;
            }

            if (index >= VolumeList.Count)
            {
                return;
            }
            if (index < 0)
            {
                return;
            }

            // Deleting the only row also sets VolumeListTable to null; nothing reaches the device
            // until SetVolumeList runs.
            if (VolumeList.Count == 1)
            {
                VolumeList.Clear();
                VolumeListTable = null;
                return;
            }

            // Rows before index keep their places and rows after it shift down by one; for example
            // four rows with index 1 keep rows 0, 2 and 3, renumbered 1, 2 and 3.
            LeveleSensorVolumeListItem[] list = new LeveleSensorVolumeListItem[VolumeList.Count - 1];
            for (int i = 0; i < index; i++)
            {
                list[i] = new LeveleSensorVolumeListItem();
                list[i].Height = VolumeList[i].Height;
                list[i].Volume = VolumeList[i].Volume;
            }

            for (int i = index + 1; i < VolumeList.Count; i++)
            {
                list[i - 1] = new LeveleSensorVolumeListItem();
                list[i - 1].Height = VolumeList[i].Height;
                list[i - 1].Volume = VolumeList[i].Volume;
            }

            VolumeListTable = new LeveleSensorVolumeListItem[list.Length];
            for (int i = 0; i < list.Length; i++)
            {
                VolumeListTable[i] = new LeveleSensorVolumeListItem();
                VolumeListTable[i] = list[i];
            }

            // VolumeList is rebuilt from the table rather than edited in place, so No stays
            // contiguous from 1.
            VolumeList.Clear();

            for (int i = 0; i < VolumeListTable.Length; i++)
            {
                VolumeListItem li = new VolumeListItem();
                li.No = i + 1;
                li.Height = VolumeListTable[i].Height;
                li.Volume = VolumeListTable[i].Volume;
                VolumeList.Add(li);
            }

        }

        /// <summary>
        /// Inserts, after the given zero-based index, a row with the same height and volume as that
        /// row; an empty list instead gets one row with height 1 and volume 1, whatever the index.
        /// </summary>
        public void VolumeListAddOne(int index)
        {
            if (VolumeList.Count == 0)
            {
                VolumeListTable = new LeveleSensorVolumeListItem[1];
                VolumeListTable[0] = new LeveleSensorVolumeListItem();
                VolumeListTable[0].Height = 1;
                VolumeListTable[0].Volume = 1;

                VolumeListItem li = new VolumeListItem();
                li.No = 1;
                li.Height = VolumeListTable[0].Height;
                li.Volume = VolumeListTable[0].Volume;
                VolumeList.Add(li);

            }
            else
            {

                // A negative index means insert after the last row; for example three rows with
                // index -1 use index 2 and gain a fourth row equal to the third.
                if (index < 0)
                {
                    index = VolumeList.Count - 1;
                }

                // An index past the last row adds nothing and leaves both lists as they were.
                if (VolumeList.Count <= index && VolumeList.Count != 0)
                {
                    return;
                }

                LeveleSensorVolumeListItem[] list = new LeveleSensorVolumeListItem[VolumeList.Count + 1];

                // Rows 0 to index keep their places, the new row sits at index+1 and later rows
                // shift up by one; for example rows A, B, C with index 0 become A, A, B, C.
                for (int i = 0; i <= index; i++)
                {
                    list[i] = new LeveleSensorVolumeListItem();
                    list[i].Height = VolumeList[i].Height;
                    list[i].Volume = VolumeList[i].Volume;
                }

                list[index + 1] = new LeveleSensorVolumeListItem();
                list[index + 1] = list[index];

                for (int i = index + 1; i < VolumeList.Count; i++)
                {
                    list[i + 1] = new LeveleSensorVolumeListItem();
                    list[i + 1].Height = VolumeList[i].Height;
                    list[i + 1].Volume = VolumeList[i].Volume;
                }

                VolumeListTable = new LeveleSensorVolumeListItem[list.Length];
                for (int i = 0; i < list.Length; i++)
                {
                    VolumeListTable[i] = new LeveleSensorVolumeListItem();
                    VolumeListTable[i] = list[i];
                }
            }

            // Both branches end here, rebuilding the displayed rows from VolumeListTable with No
            // running from 1 to Count.
            VolumeList.Clear();

            for (int i = 0; i < VolumeListTable.Length; i++)
            {
                VolumeListItem li = new VolumeListItem();
                li.No = i + 1;
                li.Height = VolumeListTable[i].Height;
                li.Volume = VolumeListTable[i].Volume;
                VolumeList.Add(li);
            }

        }

        /// <summary>
        /// Reads one measurement snapshot and copies it into the Measure* properties; on failure
        /// they keep their previous values.
        /// </summary>
        public async Task<bool> GetMeasureInfo()
        {
            LevelSensorMeasureInfo  m = await _sfcMaster.GetMeasureInfo();
            if (m is null)
            {
                Message = Message + Environment.NewLine + "Read measure datas failed!";
                return false;
            }

            MeasureDis = m.Distance;
            MeasureLevel = m.Level;
            MeasureVolume = m.Volume;
            MeasureUsageVolume = m.UsageVolume;
            MeasureCurrentHex = m.CurrentHex;
            MeasureCurrentmA = m.CurrentmA;

            Message = Message + Environment.NewLine + "Read measure datas success!";

            return true;

        }



        /// <summary>
        /// Reads the log count and entry length that both log read methods need; a null reply
        /// leaves both values and Message unchanged.
        /// </summary>
        async Task ReadDatalogInfo()
        {
            LevelLogInfo info = await DatalogMaster.ReadLevelLogInfor();
            if (info != null)
            {
                 DatalogNums = info.Count;
                 LogItemLength = info.ItemLength;
            }
        }

        /// <summary>
        /// 读取所有日志与显示
        /// </summary>
        /// <returns></returns>
        public async Task ReadAllDatalog()
        {


            // The Clear message lets subscribers empty their views before the new entries are
            // published one by one below.
            var messenger = Mvx.Resolve<IMvxMessenger>();
            messenger.Publish(new LevelLogMessage(this) { Clear = true });

            // The row list is created on first use and emptied on every run, so it holds only this
            // run's logs.
            if (FileLogRecordList is null)
            {
                FileLogRecordList = new ReactiveList<LSP100MeasureDataLog>();
            }
            FileLogRecordList.Clear();

            // Reads in blocks of five counting down from the newest entry, with readIndex as the
            // number still to read; with 12 logs the calls are (12, 5), (7, 5) and (2, 2).
            for (int i = 0; i < DatalogNums; i += 5)
            {
                int readIndex = DatalogNums - i;

                if (readIndex > 0)
                {
                    int readNums = 5;
                    // The last block shrinks to whatever is left.
                    if (readIndex < 5)
                    {
                        readNums = readIndex;
                    }

                    Message = this.Message + Environment.NewLine + "Read logs: Start = " + readIndex.ToString() + " , Nums = " + readNums.ToString();

                    var res = await DatalogMaster.ReadLevelLogs(readIndex, readNums, LogItemLength, DatalogNums);
                    // A failed block ends the run early; logs from earlier blocks stay in
                    // FileLogRecordList and with the subscribers, and no finished message is
                    // added.
                    if (res is null)
                    {
                        Message = this.Message + Environment.NewLine + "Read logs failed!";
                        return;
                    }

                    // Each entry is published to the messenger before it is turned into a table
                    // row.
                    foreach (var log in res)
                    {
                        messenger.Publish(new LevelLogMessage(this) { LogMeasure = log });
                    }

                    for (int j = 0; j < res.Count; j++)
                    {
                        LSP100Log pLog = new LSP100Log();
                        // The cast expects every entry to be an LSP100Log; an entry of another
                        // type throws InvalidCastException.
                        pLog = (LSP100Log)res[j];

                        LSP100MeasureDataLog logRecord = new LSP100MeasureDataLog(pLog.Index);
                        logRecord.Index = pLog.Index;
                        // TimeStamp is taken as seconds since the Unix epoch with no conversion to
                        // local time, and the slashes in the format take the current culture's
                        // date separator.
                        DateTime date = new DateTime(1970, 1, 1) + TimeSpan.FromSeconds(pLog.TimeStamp);
                        logRecord.Time = date.ToString("MM/dd/yyyy HH:mm");
                        logRecord.Level = pLog.Level;

                        // The raw Battery10 value is stored first and then divided by ten in
                        // place.
                        logRecord.Battery = pLog.Battery10;
                        logRecord.Battery = logRecord.Battery / 10;
                        FileLogRecordList.Add(logRecord);
                    }
                }

            }

            Message = this.Message + Environment.NewLine + "Read logs finished!";



        }

        /// <summary>
        /// 清除所有日志
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ClearAllDatalog()
        {

            // Subscribers are cleared before the device request, so their views are emptied even
            // when the clear then fails.
            MvvmCross.Mvx.Resolve<MvvmCross.Plugin.Messenger.IMvxMessenger>().Publish(new LevelLogMessage(this) { Clear = true });

            bool r = await DatalogMaster.ClearDatalog();
            if (r)
            {
                // Zeroing the count makes both read methods fetch nothing until ReadDatalogInfo
                // runs again; FileLogRecordList itself is not emptied here.
                this.DatalogNums = 0;
                Message = Message + Environment.NewLine + "Clear all datalogs success!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Clear all datalogs failed!";
            }

            return r;
        }

        /// <summary>
        /// 读取指定范围内的日志并显示
        /// </summary>
        /// <returns></returns>
        public async Task ReadPartDatalog()
        {


            // Same publish-then-build flow as ReadAllDatalog, limited to the window set by
            // LogStartIndex and LogReadCount.
            var messenger = Mvx.Resolve<IMvxMessenger>();
            messenger.Publish(new LevelLogMessage(this) { Clear = true });




            if (FileLogRecordList is null)
            {
                FileLogRecordList = new ReactiveList<LSP100MeasureDataLog>();
            }
            FileLogRecordList.Clear();

            // The window end is clamped to DatalogNums; for example start 3 and count 10 with 8
            // logs gives end 8, so a single block of 5 at readIndex 5 is read.
            int endIndex = LogStartIndex + LogReadCount;
            if (endIndex > DatalogNums)
            {
                endIndex = DatalogNums;
            }

            // i counts back from the newest entry, so readIndex addresses the device the same way
            // ReadAllDatalog does; start 0, count 10 and 30 logs give the calls (30, 5) and (25,
            // 5).
            for (int i = LogStartIndex; i < endIndex; i += 5)
            {
                int readIndex = DatalogNums - i;

                if (readIndex > 0)
                {
                    int readNums = 5;
                    // The last block is trimmed to the window end, not just to what remains on the
                    // device.
                    if ((endIndex - i) < 5)
                    {
                        readNums = endIndex - i;
                    }


                    Message = this.Message + Environment.NewLine + "Read logs: Start = " + readIndex.ToString() + " , Nums = " + readNums.ToString();

                    var res = await DatalogMaster.ReadLevelLogs(readIndex, readNums, LogItemLength, DatalogNums);
                    if (res is null)
                    {
                        Message = this.Message + Environment.NewLine + "Read logs failed!";
                        return;
                    }

                    foreach (var log in res)
                    {
                        messenger.Publish(new LevelLogMessage(this) { LogMeasure = log });
                    }


                    for (int j = 0; j < res.Count; j++)
                    {

                        LSP100Log pLog = new LSP100Log();
                        pLog = (LSP100Log)res[j];

                        LSP100MeasureDataLog logRecord = new LSP100MeasureDataLog(pLog.Index);
                        logRecord.Index = pLog.Index;
                        DateTime date = new DateTime(1970, 1, 1) + TimeSpan.FromSeconds(pLog.TimeStamp);
                        logRecord.Time = date.ToString("MM/dd/yyyy HH:mm");
                        logRecord.Level = pLog.Level;

                        logRecord.Battery = pLog.Battery10;
                        logRecord.Battery = logRecord.Battery / 10;
                        FileLogRecordList.Add(logRecord);
                    }

                }

            }

            Message = this.Message + Environment.NewLine + "Read logs finished!";



        }

        /// <summary>
        /// 保存日志为scv文件
        /// </summary>
        public void SaveDatalogCsvFile()
        {
            // The export runs synchronously on the command's thread.
            Message = Message + Environment.NewLine + "Please wait...";
            Task.Delay(100);

            // The header reuses the system values from the last GetSystemParameters and the
            // sensor-block off times; nothing is re-read from the device here.
            LSP100Datalogs para = new LSP100Datalogs();
            para.PN = SysProductNumber;
            para.SN = SysSerial;
            para.MAC = _sfcMaster.macAddress;
            para.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            para.SysDeviceName = SysDeviceName;
            para.SysHardVersion = SysHardVersion;
            para.SysSoftVersion = SysSoftVersion;
            para.PowerOffTime = PowerOffTime;
            para.ScreenOffTime = ScreenOffTime;

            if (para.LogList is null)
            {
                para.LogList = new ReactiveList<LSP100MeasureDataLog>();
            }
            para.LogList.Clear();

            // Each row is copied into a new entry; the index given to the constructor is then
            // overwritten with the stored Index, and a null or empty list exports no rows.
            for (int i = 0; FileLogRecordList != null && i < FileLogRecordList.Count; i++)
            {
                LSP100MeasureDataLog item = new LSP100MeasureDataLog((uint)i);

                item.Index = FileLogRecordList[i].Index;
                item.Time = FileLogRecordList[i].Time;
                item.Level = FileLogRecordList[i].Level;
                item.Battery = FileLogRecordList[i].Battery;
                para.LogList.Add(item);
            }


            // Only the returned flag is used, to choose between the two messages.
            bool b = CsvLSP100DatalogSave(para);
            if (b == false)
            {
                Message = Message + Environment.NewLine + "Datalog save failed!";
                return;
            }
            else
            {
                Message = Message + Environment.NewLine + "Datalog save success!";
            }
            return;


        }

        /// <summary>
        /// Each command property raises a change only when a different instance is assigned; the
        /// constructor is the only place in this class that assigns any of them.
        /// </summary>
        public ReactiveCommand SysSetSerialCommand
        {
            get { return _sysSetSerialCommand; }
            set
            {
                if (object.Equals(_sysSetSerialCommand, value))
                    return;
                _sysSetSerialCommand = value;
                RaisePropertyChanged(nameof(SysSetSerialCommand));
            }
        }

        public ReactiveCommand SysSetDeviceNameCommand
        {
            get { return _sysSetDeviceNameCommand; }
            set
            {
                if (object.Equals(_sysSetDeviceNameCommand, value))
                    return;
                _sysSetDeviceNameCommand = value;
                RaisePropertyChanged(nameof(SysSetDeviceNameCommand));
            }
        }

        /// <summary>
        /// Bound to GetSystemParameters; its bool output is that method's return value.
        /// </summary>
        public ReactiveCommand SysReadCommand
        {
            get { return _sysReadCommand; }
            set
            {
                if (object.Equals(_sysReadCommand, value))
                    return;
                _sysReadCommand = value;
                RaisePropertyChanged(nameof(SysReadCommand));
            }
        }

        public ReactiveCommand SysSetScreenOffTimeCommand
        {
            get { return _sysSetScreenOffTimeCommand; }
            set
            {
                if (object.Equals(_sysSetScreenOffTimeCommand, value))
                    return;
                _sysSetScreenOffTimeCommand = value;
                RaisePropertyChanged(nameof(SysSetScreenOffTimeCommand));
            }
        }

        public ReactiveCommand SysSetPowerOffTimeCommand
        {
            get { return _sysSetPowerOffTimeCommand; }
            set
            {
                if (object.Equals(_sysSetPowerOffTimeCommand, value))
                    return;
                _sysSetPowerOffTimeCommand = value;
                RaisePropertyChanged(nameof(SysSetPowerOffTimeCommand));
            }
        }

        public ReactiveCommand SysSetmACommand
        {
            get { return _sysSetmACommand; }
            set
            {
                if (object.Equals(_sysSetmACommand, value))
                    return;
                _sysSetmACommand = value;
                RaisePropertyChanged(nameof(SysSetmACommand));
            }
        }

        public ReactiveCommand SysCancelmACommand
        {
            get { return _sysCancelmACommand; }
            set
            {
                if (object.Equals(_sysCancelmACommand, value))
                    return;
                _sysCancelmACommand = value;
                RaisePropertyChanged(nameof(SysCancelmACommand));
            }
        }

        public ReactiveCommand SysRestoreFactoryCommand
        {
            get { return _sysRestoreFactoryCommand; }
            set
            {
                if (object.Equals(_sysRestoreFactoryCommand, value))
                    return;
                _sysRestoreFactoryCommand = value;
                RaisePropertyChanged(nameof(SysRestoreFactoryCommand));
            }
        }

        public ReactiveCommand SysSetFactoryParaCommand
        {
            get { return _sysSetFactoryParaCommand; }
            set
            {
                if (object.Equals(_sysSetFactoryParaCommand, value))
                    return;
                _sysSetFactoryParaCommand = value;
                RaisePropertyChanged(nameof(SysSetFactoryParaCommand));
            }
        }

        /// <summary>
        /// Holds the command whose output is a Task, as set up in the constructor.
        /// </summary>
        public ReactiveCommand ParaSaveAsCsvCommand
        {
            get { return _paraSaveAsCsvCommand; }
            set
            {
                if (object.Equals(_paraSaveAsCsvCommand, value))
                    return;
                _paraSaveAsCsvCommand = value;
                RaisePropertyChanged(nameof(ParaSaveAsCsvCommand));
            }
        }

        public ReactiveCommand SysSetPNLSP100Command
        {
            get { return _sysSetPNLSP100Command; }
            set
            {
                if (object.Equals(_sysSetPNLSP100Command, value))
                    return;
                _sysSetPNLSP100Command = value;
                RaisePropertyChanged(nameof(SysSetPNLSP100Command));
            }
        }

        public ReactiveCommand SysSetPNLSP200Command
        {
            get { return _sysSetPNLSP200Command; }
            set
            {
                if (object.Equals(_sysSetPNLSP200Command, value))
                    return;
                _sysSetPNLSP200Command = value;
                RaisePropertyChanged(nameof(SysSetPNLSP200Command));
            }
        }

        public ReactiveCommand SysSetPNLSP300Command
        {
            get { return _sysSetPNLSP300Command; }
            set
            {
                if (object.Equals(_sysSetPNLSP300Command, value))
                    return;
                _sysSetPNLSP300Command = value;
                RaisePropertyChanged(nameof(SysSetPNLSP300Command));
            }
        }

        /// <summary>
        /// Visibility of the controls for one product series; only GetSystemParameters sets it.
        /// </summary>
        public Visibility IsLSP100Series
        {
            get { return _isLSP100Series; }
            set
            {
                if (_isLSP100Series == value)
                    return;
                _isLSP100Series = value;
                RaisePropertyChanged(nameof(IsLSP100Series));
            }
        }

        public ReactiveCommand SysSetPNLSP101Command
        {
            get { return _sysSetPNLSP101Command; }
            set
            {
                if (object.Equals(_sysSetPNLSP101Command, value))
                    return;
                _sysSetPNLSP101Command = value;
                RaisePropertyChanged(nameof(SysSetPNLSP101Command));
            }
        }

        public ReactiveCommand SysSetPNLSP201Command
        {
            get { return _sysSetPNLSP201Command; }
            set
            {
                if (object.Equals(_sysSetPNLSP201Command, value))
                    return;
                _sysSetPNLSP201Command = value;
                RaisePropertyChanged(nameof(SysSetPNLSP201Command));
            }
        }

        public ReactiveCommand SysSetPNLSP301Command
        {
            get { return _sysSetPNLSP301Command; }
            set
            {
                if (object.Equals(_sysSetPNLSP301Command, value))
                    return;
                _sysSetPNLSP301Command = value;
                RaisePropertyChanged(nameof(SysSetPNLSP301Command));
            }
        }

        /// <summary>
        /// Visibility of the controls for the other product series; only GetSystemParameters sets
        /// it, and never together with IsLSP100Series as Visible.
        /// </summary>
        public Visibility IsLSP101Series
        {
            get { return _isLSP101Series; }
            set
            {
                if (_isLSP101Series == value)
                    return;
                _isLSP101Series = value;
                RaisePropertyChanged(nameof(IsLSP101Series));
            }
        }

        /// <summary>
        /// Raw product number; SaveParaAsCsv and SaveDatalogCsvFile copy it into their exports.
        /// </summary>
        public uint SysProductNumber
        {
            get { return _sysProductNumber; }
            set
            {
                if (_sysProductNumber == value)
                    return;
                _sysProductNumber = value;
                RaisePropertyChanged(nameof(SysProductNumber));
            }
        }

        /// <summary>
        /// Also written by the SetLSP*PN methods just before SetSystemDeviceName sends it.
        /// </summary>
        public string SysDeviceName
        {
            get { return _sysDeviceName; }
            set
            {
                // Ordinal comparison, so a change of letter case alone still stores the value and
                // raises a notification.
                if (string.Equals(_sysDeviceName, value, StringComparison.Ordinal))
                    return;
                _sysDeviceName = value;
                RaisePropertyChanged(nameof(SysDeviceName));
            }
        }

        public string SysSerial
        {
            get { return _sysSerial; }
            set
            {
                if (string.Equals(_sysSerial, value, StringComparison.Ordinal))
                    return;
                _sysSerial = value;
                RaisePropertyChanged(nameof(SysSerial));
            }
        }

        public string SysHardVersion
        {
            get { return _sysHardVersion; }
            set
            {
                if (string.Equals(_sysHardVersion, value, StringComparison.Ordinal))
                    return;
                _sysHardVersion = value;
                RaisePropertyChanged(nameof(SysHardVersion));
            }
        }

        public string SysSoftVersion
        {
            get { return _sysSoftVersion; }
            set
            {
                if (string.Equals(_sysSoftVersion, value, StringComparison.Ordinal))
                    return;
                _sysSoftVersion = value;
                RaisePropertyChanged(nameof(SysSoftVersion));
            }
        }

        /// <summary>
        /// Filled only after a nonzero device reading; SetSysPowerOffTime sends it as it stands.
        /// </summary>
        public ushort SysPowerOffTime
        {
            get { return _sysPowerOffTime; }
            set
            {
                if (_sysPowerOffTime == value)
                    return;
                _sysPowerOffTime = value;
                RaisePropertyChanged(nameof(SysPowerOffTime));
            }
        }

        public ushort SysScreenOffTime
        {
            get { return _sysScreenOffTime; }
            set
            {
                if (_sysScreenOffTime == value)
                    return;
                _sysScreenOffTime = value;
                RaisePropertyChanged(nameof(SysScreenOffTime));
            }
        }

        /// <summary>
        /// Float setters compare with ==, and NaN never equals itself, so assigning NaN always
        /// stores it and raises a change.
        /// </summary>
        public float DACmA
        {
            get { return _dACmA; }
            set
            {
                if (_dACmA == value)
                    return;
                _dACmA = value;
                RaisePropertyChanged(nameof(DACmA));
            }
        }

        /// <summary>
        /// Sensor-block value read by GetSensorParameters and written with the rest of the block by
        /// SetSensorParameters.
        /// </summary>
        public float Height
        {
            get { return _height; }
            set
            {
                if (_height == value)
                    return;
                _height = value;
                RaisePropertyChanged(nameof(Height));
            }
        }

        public float SectionalArea
        {
            get { return _sectionalArea; }
            set
            {
                if (_sectionalArea == value)
                    return;
                _sectionalArea = value;
                RaisePropertyChanged(nameof(SectionalArea));
            }
        }

        public float BucketMaxHeight
        {
            get { return _bucketMaxHeight; }
            set
            {
                if (_bucketMaxHeight == value)
                    return;
                _bucketMaxHeight = value;
                RaisePropertyChanged(nameof(BucketMaxHeight));
            }
        }

        public float BucketMinHeight
        {
            get { return _bucketMinHeight; }
            set
            {
                if (_bucketMinHeight == value)
                    return;
                _bucketMinHeight = value;
                RaisePropertyChanged(nameof(BucketMinHeight));
            }
        }

        /// <summary>
        /// Sent back to the device as part of the sensor block, like the geometry values.
        /// </summary>
        public float Temperature
        {
            get { return _temperature; }
            set
            {
                if (_temperature == value)
                    return;
                _temperature = value;
                RaisePropertyChanged(nameof(Temperature));
            }
        }

        public float Density
        {
            get { return _density; }
            set
            {
                if (_density == value)
                    return;
                _density = value;
                RaisePropertyChanged(nameof(Density));
            }
        }

        /// <summary>
        /// Passed to and from the device unchanged.
        /// </summary>
        public ushort Hex4mA
        {
            get { return _hex4mA; }
            set
            {
                if (_hex4mA == value)
                    return;
                _hex4mA = value;
                RaisePropertyChanged(nameof(Hex4mA));
            }
        }

        public ushort Hex20mA
        {
            get { return _hex20mA; }
            set
            {
                if (_hex20mA == value)
                    return;
                _hex20mA = value;
                RaisePropertyChanged(nameof(Hex20mA));
            }
        }

        public ushort MeasurePeriod
        {
            get { return _measurePeriod; }
            set
            {
                if (_measurePeriod == value)
                    return;
                _measurePeriod = value;
                RaisePropertyChanged(nameof(MeasurePeriod));
            }
        }

        public string BTLEMac
        {
            get { return _bTLEMac; }
            set
            {
                if (string.Equals(_bTLEMac, value, StringComparison.Ordinal))
                    return;
                _bTLEMac = value;
                RaisePropertyChanged(nameof(BTLEMac));
            }
        }

        public string BTLEVersion
        {
            get { return _bTLEVersion; }
            set
            {
                if (string.Equals(_bTLEVersion, value, StringComparison.Ordinal))
                    return;
                _bTLEVersion = value;
                RaisePropertyChanged(nameof(BTLEVersion));
            }
        }

        public string BTLEWorkMode
        {
            get { return _bTLEWorkMode; }
            set
            {
                if (string.Equals(_bTLEWorkMode, value, StringComparison.Ordinal))
                    return;
                _bTLEWorkMode = value;
                RaisePropertyChanged(nameof(BTLEWorkMode));
            }
        }

        /// <summary>
        /// Numeric work mode, set only by GetSensorParameters and not included in the block
        /// SetSensorParameters writes.
        /// </summary>
        public ushort bBTLEWorkMode
        {
            get { return _bBTLEWorkMode; }
            set
            {
                if (_bBTLEWorkMode == value)
                    return;
                _bBTLEWorkMode = value;
                RaisePropertyChanged(nameof(bBTLEWorkMode));
            }
        }

        /// <summary>
        /// Changed by GetSensorParameters from the device and by SetUnitFlag from UnitFlagIndex.
        /// </summary>
        public ushort UnitFlag
        {
            get { return _unitFlag; }
            set
            {
                if (_unitFlag == value)
                    return;
                _unitFlag = value;
                RaisePropertyChanged(nameof(UnitFlag));
            }
        }

        /// <summary>
        /// Choice position 0, 1 or 2; SetUnitFlag maps it to a unit code and GetSensorParameters
        /// maps the device code back to it.
        /// </summary>
        public int UnitFlagIndex
        {
            get { return _unitFlagIndex; }
            set
            {
                if (_unitFlagIndex == value)
                    return;
                _unitFlagIndex = value;
                RaisePropertyChanged(nameof(UnitFlagIndex));
            }
        }

        public ushort LogPeriod
        {
            get { return _logPeriod; }
            set
            {
                if (_logPeriod == value)
                    return;
                _logPeriod = value;
                RaisePropertyChanged(nameof(LogPeriod));
            }
        }

        /// <summary>
        /// Sensor-block screen-off time, distinct from SysScreenOffTime; written by
        /// SetSensorParameters and exported in both CSV files.
        /// </summary>
        public ushort ScreenOffTime
        {
            get { return _screenOffTime; }
            set
            {
                if (_screenOffTime == value)
                    return;
                _screenOffTime = value;
                RaisePropertyChanged(nameof(ScreenOffTime));
            }
        }

        /// <summary>
        /// Sensor-block power-off time, distinct from SysPowerOffTime; written by
        /// SetSensorParameters and exported in both CSV files.
        /// </summary>
        public ushort PowerOffTime
        {
            get { return _powerOffTime; }
            set
            {
                if (_powerOffTime == value)
                    return;
                _powerOffTime = value;
                RaisePropertyChanged(nameof(PowerOffTime));
            }
        }

        public ReactiveCommand ReadCommand
        {
            get { return _readCommand; }
            set
            {
                if (object.Equals(_readCommand, value))
                    return;
                _readCommand = value;
                RaisePropertyChanged(nameof(ReadCommand));
            }
        }

        public ReactiveCommand WriteCommand
        {
            get { return _writeCommand; }
            set
            {
                if (object.Equals(_writeCommand, value))
                    return;
                _writeCommand = value;
                RaisePropertyChanged(nameof(WriteCommand));
            }
        }

        public ReactiveCommand PVClearCommand
        {
            get { return _pVClearCommand; }
            set
            {
                if (object.Equals(_pVClearCommand, value))
                    return;
                _pVClearCommand = value;
                RaisePropertyChanged(nameof(PVClearCommand));
            }
        }

        public ReactiveCommand SetTimeCommand
        {
            get { return _setTimeCommand; }
            set
            {
                if (object.Equals(_setTimeCommand, value))
                    return;
                _setTimeCommand = value;
                RaisePropertyChanged(nameof(SetTimeCommand));
            }
        }

        public ReactiveCommand WriteCalFirstPonitCommand
        {
            get { return _writeCalFirstPonitCommand; }
            set
            {
                if (object.Equals(_writeCalFirstPonitCommand, value))
                    return;
                _writeCalFirstPonitCommand = value;
                RaisePropertyChanged(nameof(WriteCalFirstPonitCommand));
            }
        }

        public ReactiveCommand WriteCalSecondPonitCommand
        {
            get { return _writeCalSecondPonitCommand; }
            set
            {
                if (object.Equals(_writeCalSecondPonitCommand, value))
                    return;
                _writeCalSecondPonitCommand = value;
                RaisePropertyChanged(nameof(WriteCalSecondPonitCommand));
            }
        }

        public ReactiveCommand WriteCalThirdPonitCommand
        {
            get { return _writeCalThirdPonitCommand; }
            set
            {
                if (object.Equals(_writeCalThirdPonitCommand, value))
                    return;
                _writeCalThirdPonitCommand = value;
                RaisePropertyChanged(nameof(WriteCalThirdPonitCommand));
            }
        }

        public ReactiveCommand ReadCalRealPonitCommand
        {
            get { return _readCalRealPonitCommand; }
            set
            {
                if (object.Equals(_readCalRealPonitCommand, value))
                    return;
                _readCalRealPonitCommand = value;
                RaisePropertyChanged(nameof(ReadCalRealPonitCommand));
            }
        }

        public ReactiveCommand SetUnitCommand
        {
            get { return _setUnitCommand; }
            set
            {
                if (object.Equals(_setUnitCommand, value))
                    return;
                _setUnitCommand = value;
                RaisePropertyChanged(nameof(SetUnitCommand));
            }
        }

        public string SVolumeEnable
        {
            get { return _sVolumeEnable; }
            set
            {
                if (string.Equals(_sVolumeEnable, value, StringComparison.Ordinal))
                    return;
                _sVolumeEnable = value;
                RaisePropertyChanged(nameof(SVolumeEnable));
            }
        }

        /// <summary>
        /// Label for the enable toggle; after a successful info read it always names the opposite
        /// of SVolumeEnable.
        /// </summary>
        public string SEnableVolumeButtontContent
        {
            get { return _sEnableVolumeButtontContent; }
            set
            {
                if (string.Equals(_sEnableVolumeButtontContent, value, StringComparison.Ordinal))
                    return;
                _sEnableVolumeButtontContent = value;
                RaisePropertyChanged(nameof(SEnableVolumeButtontContent));
            }
        }

        /// <summary>
        /// GetVolumeList fetches this many entries, and SetVolumeList sets it to zero and then to
        /// the row count.
        /// </summary>
        public ushort VolumeListItemNum
        {
            get { return _volumeListItemNum; }
            set
            {
                if (_volumeListItemNum == value)
                    return;
                _volumeListItemNum = value;
                RaisePropertyChanged(nameof(VolumeListItemNum));
            }
        }

        /// <summary>
        /// Replacing the list instance raises a change here, while Add and Clear on the same
        /// instance rely on ReactiveList's own collection notifications.
        /// </summary>
        public ReactiveList<VolumeListItem> VolumeList
        {
            get { return _volumeList; }
            set
            {
                if (object.Equals(_volumeList, value))
                    return;
                _volumeList = value;
                RaisePropertyChanged(nameof(VolumeList));
            }
        }

        public ReactiveCommand ReadVolumeInfoCommand
        {
            get { return _readVolumeInfoCommand; }
            set
            {
                if (object.Equals(_readVolumeInfoCommand, value))
                    return;
                _readVolumeInfoCommand = value;
                RaisePropertyChanged(nameof(ReadVolumeInfoCommand));
            }
        }

        public ReactiveCommand EnableVolumeListCommand
        {
            get { return _enableVolumeListCommand; }
            set
            {
                if (object.Equals(_enableVolumeListCommand, value))
                    return;
                _enableVolumeListCommand = value;
                RaisePropertyChanged(nameof(EnableVolumeListCommand));
            }
        }

        public ReactiveList<VolumeListItem> ColorimetryDefaultMethodList
        {
            get { return _colorimetryDefaultMethodList; }
            set
            {
                if (object.Equals(_colorimetryDefaultMethodList, value))
                    return;
                _colorimetryDefaultMethodList = value;
                RaisePropertyChanged(nameof(ColorimetryDefaultMethodList));
            }
        }

        public ReactiveCommand ReadVolumeListCommand
        {
            get { return _readVolumeListCommand; }
            set
            {
                if (object.Equals(_readVolumeListCommand, value))
                    return;
                _readVolumeListCommand = value;
                RaisePropertyChanged(nameof(ReadVolumeListCommand));
            }
        }

        public ReactiveCommand WriteVolumeListCommand
        {
            get { return _writeVolumeListCommand; }
            set
            {
                if (object.Equals(_writeVolumeListCommand, value))
                    return;
                _writeVolumeListCommand = value;
                RaisePropertyChanged(nameof(WriteVolumeListCommand));
            }
        }

        public ReactiveCommand VolumeListAddOneCommand
        {
            get { return _volumeListAddOneCommand; }
            set
            {
                if (object.Equals(_volumeListAddOneCommand, value))
                    return;
                _volumeListAddOneCommand = value;
                RaisePropertyChanged(nameof(VolumeListAddOneCommand));
            }
        }

        public ReactiveCommand VolumeListDeleteOneCommand
        {
            get { return _volumeListDeleteOneCommand; }
            set
            {
                if (object.Equals(_volumeListDeleteOneCommand, value))
                    return;
                _volumeListDeleteOneCommand = value;
                RaisePropertyChanged(nameof(VolumeListDeleteOneCommand));
            }
        }

        public ReactiveCommand ReadMeasureInfoCommand
        {
            get { return _readMeasureInfoCommand; }
            set
            {
                if (object.Equals(_readMeasureInfoCommand, value))
                    return;
                _readMeasureInfoCommand = value;
                RaisePropertyChanged(nameof(ReadMeasureInfoCommand));
            }
        }

        /// <summary>
        /// Measurement values change only when ReadMeasureInfoCommand runs; nothing in this class
        /// polls the device.
        /// </summary>
        public float MeasureDis
        {
            get { return _measureDis; }
            set
            {
                if (_measureDis == value)
                    return;
                _measureDis = value;
                RaisePropertyChanged(nameof(MeasureDis));
            }
        }

        public float MeasureLevel
        {
            get { return _measureLevel; }
            set
            {
                if (_measureLevel == value)
                    return;
                _measureLevel = value;
                RaisePropertyChanged(nameof(MeasureLevel));
            }
        }

        public float MeasureVolume
        {
            get { return _measureVolume; }
            set
            {
                if (_measureVolume == value)
                    return;
                _measureVolume = value;
                RaisePropertyChanged(nameof(MeasureVolume));
            }
        }

        public float MeasureUsageVolume
        {
            get { return _measureUsageVolume; }
            set
            {
                if (_measureUsageVolume == value)
                    return;
                _measureUsageVolume = value;
                RaisePropertyChanged(nameof(MeasureUsageVolume));
            }
        }

        public float MeasureCurrentHex
        {
            get { return _measureCurrentHex; }
            set
            {
                if (_measureCurrentHex == value)
                    return;
                _measureCurrentHex = value;
                RaisePropertyChanged(nameof(MeasureCurrentHex));
            }
        }

        public float MeasureCurrentmA
        {
            get { return _measureCurrentmA; }
            set
            {
                if (_measureCurrentmA == value)
                    return;
                _measureCurrentmA = value;
                RaisePropertyChanged(nameof(MeasureCurrentmA));
            }
        }

        /// <summary>
        /// Every status line appends to the current text, which always lengthens it, so each append
        /// passes the equality check and raises a change.
        /// </summary>
        public string Message
        {
            get { return _message; }
            set
            {
                if (string.Equals(_message, value, StringComparison.Ordinal))
                    return;
                _message = value;
                RaisePropertyChanged(nameof(Message));
            }
        }

        public ReactiveCommand ReadDatalogInfoCommand
        {
            get { return _readDatalogInfoCommand; }
            set
            {
                if (object.Equals(_readDatalogInfoCommand, value))
                    return;
                _readDatalogInfoCommand = value;
                RaisePropertyChanged(nameof(ReadDatalogInfoCommand));
            }
        }

        /// <summary>
        /// Set by ReadDatalogInfo and zeroed by ClearAllDatalog; both read methods loop up to it
        /// and address blocks from it.
        /// </summary>
        public int DatalogNums
        {
            get { return _datalogNums; }
            set
            {
                if (_datalogNums == value)
                    return;
                _datalogNums = value;
                RaisePropertyChanged(nameof(DatalogNums));
            }
        }

        /// <summary>
        /// Entry size passed to every block read; only ReadDatalogInfo sets it.
        /// </summary>
        public int LogItemLength
        {
            get { return _logItemLength; }
            set
            {
                if (_logItemLength == value)
                    return;
                _logItemLength = value;
                RaisePropertyChanged(nameof(LogItemLength));
            }
        }

        public ReactiveCommand ReadAllLogCommand
        {
            get { return _readAllLogCommand; }
            set
            {
                if (object.Equals(_readAllLogCommand, value))
                    return;
                _readAllLogCommand = value;
                RaisePropertyChanged(nameof(ReadAllLogCommand));
            }
        }

        public ReactiveCommand ClearAllLogCommand
        {
            get { return _clearAllLogCommand; }
            set
            {
                if (object.Equals(_clearAllLogCommand, value))
                    return;
                _clearAllLogCommand = value;
                RaisePropertyChanged(nameof(ClearAllLogCommand));
            }
        }

        /// <summary>
        /// Offset back from the newest log where ReadPartDatalog starts; 0 starts at the newest
        /// log.
        /// </summary>
        public int LogStartIndex
        {
            get { return _logStartIndex; }
            set
            {
                if (_logStartIndex == value)
                    return;
                _logStartIndex = value;
                RaisePropertyChanged(nameof(LogStartIndex));
            }
        }

        /// <summary>
        /// Number of logs ReadPartDatalog tries to read; the window is clamped so it ends no later
        /// than DatalogNums.
        /// </summary>
        public int LogReadCount
        {
            get { return _logReadCount; }
            set
            {
                if (_logReadCount == value)
                    return;
                _logReadCount = value;
                RaisePropertyChanged(nameof(LogReadCount));
            }
        }

        public ReactiveCommand ReadPartLogCommand
        {
            get { return _readPartLogCommand; }
            set
            {
                if (object.Equals(_readPartLogCommand, value))
                    return;
                _readPartLogCommand = value;
                RaisePropertyChanged(nameof(ReadPartLogCommand));
            }
        }

        /// <summary>
        /// Created lazily by the log readers; SaveDatalogCsvFile treats a null list as having no
        /// rows.
        /// </summary>
        public ReactiveList<LSP100MeasureDataLog> FileLogRecordList
        {
            get { return _fileLogRecordList; }
            set
            {
                if (object.Equals(_fileLogRecordList, value))
                    return;
                _fileLogRecordList = value;
                RaisePropertyChanged(nameof(FileLogRecordList));
            }
        }

        public ReactiveCommand SaveDataLogCommand
        {
            get { return _saveDataLogCommand; }
            set
            {
                if (object.Equals(_saveDataLogCommand, value))
                    return;
                _saveDataLogCommand = value;
                RaisePropertyChanged(nameof(SaveDataLogCommand));
            }
        }
    }
}
