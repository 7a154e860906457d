/*
 * Drives a device factory tab that reads and writes device settings through a Modbus RTU master.
 * It covers work status, display language, identity strings and product number, power-off and
 * screen-off times, per-LED channel settings, colorimetry parameters, the measurement method list
 * and the slope/intercept table. Each async method calls one master operation, copies the reply
 * into bindable properties or ReactiveLists, and appends a success or failure line to Message,
 * which serves as a running session log. Reads fill shadow objects (LedInfo, ColorPara,
 * ColorMethod) and flat row lists for grid editing. Writes copy edited rows back into those
 * shadows and send them whole, so each write depends on a matching read having run first. OnLoaded
 * runs the initial read chain once, and SP200ParameterSave gathers the current state into one
 * record for CSV export.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using Modbus.Utility;
using MvvmCross.Commands;
using ReactiveUI;
using ReactiveUI.Legacy;
using torsaTix.Modbus;
using torsaTix.Model;
using System.Windows;
using System.Linq;
using CsvHelper.Configuration;
using CsvHelper;

namespace torsaTix.PC.ViewModels
{
    /// <summary>
    /// Subclasses the CSV-capable device tab. ModbusRtuMaster, ProductId, RaisePropertyChanged and
    /// CsvSP200ParaSave are used here but not declared here, so they are inherited.
    /// </summary>
    public class SP200FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        /// <summary>
        /// Typed view of the inherited master. It is null when that master is not an
        /// SP700ModbusRtuMaster, which is why several methods return early on null.
        /// </summary>
        private SP700ModbusRtuMaster _sfcMaster;

        /// <summary>
        /// Guards OnLoaded so the initial read chain runs at most once per view model instance.
        /// </summary>
        private bool _loaded;

        /// <summary>
        /// Receives the reserved words from each successful system parameter read. It has seven
        /// slots, so the device reply must carry no more than seven.
        /// </summary>
        public ushort[] SysRsv = new ushort[7];
        private string _language;
        private ReactiveCommand _readLanguageCommand;
        private ReactiveCommand _setEnglishCommand;
        private ReactiveCommand _setChineseCommand;
        /// <summary>
        /// Backing field for the session log. Operations append to it and never replace it.
        /// </summary>
        private string _message;
        private int _tableIndex;
        private string _workStatus;
        private ReactiveCommand _setWorkStatusCommand;
        private ReactiveCommand _getWorkStatusCommand;
        private ReactiveCommand _sysSetSerialCommand;
        private ReactiveCommand _sysSetHardVersionCommand;
        private ReactiveCommand _sysSetDeviceNameCommand;
        private ReactiveCommand _sysReadCommand;
        private ReactiveCommand _sysRestoreFactoryPara;
        private ReactiveCommand _setPowerOffTimeCommand;
        private ReactiveCommand _setScreenOffTimeCommand;
        private ReactiveCommand _setPNCommand;
        private ReactiveCommand _saveParaAsFactoryCommand;
        private ReactiveCommand _restoreFactoryParaCommand;
        private ReactiveCommand _restoreCodeParaCommand;

        /// <summary>
        /// Passes the tab title to the base, then wires every command to its task method. The
        /// commands only call these methods, so all behaviour lives in the methods below.
        /// </summary>
        public SP200FactoryViewModel(
            ModbusRtuDevice device,
            ProductId id)
            : base(
                "Factory",
                device,
                id)
        {
            // The as cast yields null instead of throwing when the master has another type.
            _sfcMaster = ModbusRtuMaster as SP700ModbusRtuMaster;

            // CreateFromTask<string> passes the command parameter from the view through as the
            // selection, which SetWorkStatus compares against "factory".
            SetWorkStatusCommand = ReactiveCommand.CreateFromTask<string>(SetWorkStatus);
            GetWorkStatusCommand = ReactiveCommand.CreateFromTask(GetWorkStatus);

            ReadLanguageCommand = ReactiveCommand.CreateFromTask(GetLanguage);
            SetEnglishCommand = ReactiveCommand.CreateFromTask(SetLanguageEnglish);
            SetChineseCommand = ReactiveCommand.CreateFromTask(SetLanguageChinese);

            SysReadCommand = ReactiveCommand.CreateFromTask(GetSystemParameters);
            SysSetSerialCommand = ReactiveCommand.CreateFromTask(SetSystemSerial);
            SysSetHardVersionCommand = ReactiveCommand.CreateFromTask(SetSystemHardversion);
            SysSetDeviceNameCommand = ReactiveCommand.CreateFromTask(SetSystemDeviceName);

            SetPowerOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysPowerOffTime);
            SetScreenOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysScreenOffTime);
            SysFactoryDefaultCommand = ReactiveCommand.CreateFromTask(SetFactoryDefault);
            SetPNCommand = ReactiveCommand.CreateFromTask(SetPN);
            SaveParaAsFactoryCommand = ReactiveCommand.CreateFromTask(SaveParaAsFactory);
            RestoreFactoryParaCommand = ReactiveCommand.CreateFromTask(RestoreFactoryPara);
            RestoreCodeParaCommand = ReactiveCommand.CreateFromTask(RestoreCodePara);

            // These two commands use properties declared further down, whose backing fields sit
            // next to TableIndex.
            SaveParaAsCsvCommand = ReactiveCommand.CreateFromTask(SP200ParameterSave);
            SetTimeCommand = ReactiveCommand.CreateFromTask(SetSysTime);


            // Starts with an empty LED list, so bindings have a collection before the first read
            // fills it.
            ColorimetryLedList = new ReactiveList<SP200ColorLed>();
            ReadColorLedCommad = ReactiveCommand.CreateFromTask(GetColorLedInfo);
            WriteColorLedCommand = ReactiveCommand.CreateFromTask(SetColorLedInfo);
            AutoCurrentCommand = ReactiveCommand.CreateFromTask(AutoCurrent);


            ReadColorParaCommand = ReactiveCommand.CreateFromTask(ReadColorPara);
            WriteColorParaCommand = ReactiveCommand.CreateFromTask(WriteColorPara);

            ReadColorMethodCommand = ReactiveCommand.CreateFromTask(ReadColorMethod);
            WriteColorMethodCommand = ReactiveCommand.CreateFromTask(WriteColorMethod);

            ReadSlopeTableCommand = ReactiveCommand.CreateFromTask(ReadSlopeTable);
            WriteSlopeTableCommand = ReactiveCommand.CreateFromTask(WriteSlopeTable);

        }

        /// <summary>
        /// Called by the view when it loads. Because it is async void, exceptions from the awaited
        /// reads are not returned to the caller. The steps run in order and stop at the first read
        /// that reports false. The work status result is not checked and never stops the chain.
        /// </summary>
        public async void OnLoaded()
        {
            if (!_loaded)
            {
                // Set before the first await, so a second load event that arrives while the reads
                // are still pending sees true and does nothing.
                _loaded = true;
                await GetWorkStatus();
                if (!await GetSystemParameters())
                {
                    return;
                }
                if (!await GetColorLedInfo())
                {
                    return;
                }
                // ReadColorMethod reads the colorimetry parameters first, so ColorMethodNum is
                // known before ReadSlopeTable uses it as the table size.
                if (!await ReadColorMethod())
                {
                    return;
                }
                await ReadSlopeTable();

            }
        }

        /// <summary>
        /// Sends the chosen work status and logs the reply string. Only the exact reply "OK!"
        /// updates WorkStatus; any other reply is logged and nothing else happens. Any selection
        /// other than "factory" takes the user branch, including an empty or null parameter.
        /// </summary>
        public async Task SetWorkStatus(string selection)
        {
            if (_sfcMaster == null)
            {
                return;
            }

            // The master returns a status string rather than a bool; "OK!" is the only value
            // treated as success below.
            string rc = await _sfcMaster.SetWorkStatus(selection);

            Message = Message + Environment.NewLine + "Set " + selection + "work status " + rc;
            if (rc == "OK!")
            {
                if (selection == "factory")
                {
                    WorkStatus = "Factory work status!";
                }
                else
                {
                    WorkStatus = "User work status!";

                    // 用户工作状态下关机时间设置为60秒
                    this.PowerOffTime = 60;
                    // PowerOffTime is assigned first because SetSysPowerOffTime sends the property
                    // value. The write outcome is only logged, never checked.
                    await SetSysPowerOffTime();
                }
            }
        }
        /// <summary>
        /// Reads the current status and shows the raw reply. It replaces the friendlier text that
        /// SetWorkStatus assigns, and no failure check is made beyond the master guard.
        /// </summary>
        public async Task GetWorkStatus()
        {
            if (_sfcMaster == null)
            {
                return;
            }

            string rc = await _sfcMaster.GetWorkStatus();
            WorkStatus = rc;
            Message = Message + Environment.NewLine + "Work status: " + rc;
        }

        /// <summary>
        /// The master signals failure with the literal string "failed". That string is stored in
        /// Language before the check, so the bound display shows it too.
        /// </summary>
        public async Task<bool> GetLanguage()
        {
            Language = await _sfcMaster.GetLanguage();
            if (Language == "failed")
            {
                Message = Message + Environment.NewLine + "Get language status failed";
                return false;
            }
            else
            {
                Message = Message + Environment.NewLine + "Get language status success";

                Message = Message + Environment.NewLine + "Language: " + Language;
                return true;
            }
        }

        /// <summary>
        /// Returns the master's bool. On success the log adds that the device reboots.
        /// </summary>
        public async Task<bool> SetLanguageEnglish()
        {
            bool rc = await _sfcMaster.SetLanguageEnglish();
            if (rc)
            {
                Message = Message + Environment.NewLine + "Set language English success";
                Message = Message + Environment.NewLine + "Device will reboot!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set language English failed";
            }

            return rc;
        }

        public async Task<bool> SetLanguageChinese()
        {
            bool rc = await _sfcMaster.SetLanguageChinese();
            if (rc)
            {
                Message = Message + Environment.NewLine + "Set language Chinese success";
                Message = Message + Environment.NewLine + "Device will reboot!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set language Chinese failed";
            }

            return rc;
        }

        /// <summary>
        /// Property pattern used throughout the class: the setter returns early when the value is
        /// unchanged, so RaisePropertyChanged fires only on real changes. Strings are compared
        /// ordinally, objects with Equals and numbers with ==.
        /// </summary>
        public string Language
        {
            get => _language;
            set
            {
                if (string.Equals(_language, value, StringComparison.Ordinal))
                {
                    return;
                }
                _language = value;
                RaisePropertyChanged(() => Language);
            }
        }

        public ReactiveCommand ReadLanguageCommand
        {
            get => _readLanguageCommand;
            set
            {
                if (Equals(_readLanguageCommand, value))
                {
                    return;
                }
                _readLanguageCommand = value;
                RaisePropertyChanged(() => ReadLanguageCommand);
            }
        }

        public ReactiveCommand SetEnglishCommand
        {
            get => _setEnglishCommand;
            set
            {
                if (Equals(_setEnglishCommand, value))
                {
                    return;
                }
                _setEnglishCommand = value;
                RaisePropertyChanged(() => SetEnglishCommand);
            }
        }

        public ReactiveCommand SetChineseCommand
        {
            get => _setChineseCommand;
            set
            {
                if (Equals(_setChineseCommand, value))
                {
                    return;
                }
                _setChineseCommand = value;
                RaisePropertyChanged(() => SetChineseCommand);
            }
        }

        /// <summary>
        /// Asks the device to load its factory default parameters. Only the exact reply "success"
        /// triggers a work status read, so WorkStatus then reflects the device after the reset. Any
        /// other text is just logged.
        /// </summary>
        public async Task SetFactoryDefault()
        {
            string rc = await _sfcMaster.ParamLoadFactoryDefault();

            Message = Message + Environment.NewLine + "Factory Default " + rc + "!";
            if (rc == "success")
            {
                await GetWorkStatus();
            }
        }

        /// <summary>
        /// Writes SysDeviceName as currently bound. SetPN calls this after overwriting
        /// SysDeviceName and relies on the returned bool to decide whether to continue.
        /// </summary>
        public async Task<bool> SetSystemDeviceName()
        {
            if (await _sfcMaster.SysSetDeviceName(SysDeviceName))
            {
                Message = Message + Environment.NewLine + "Set device name success!";
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Set device name failed!";
                return false;
            }

        }

        /// <summary>
        /// Writes the bound SysSerial. Unlike the name and hardware version setters, it returns no
        /// result, so callers cannot chain on it.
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
        }

        public async Task<bool> SetSystemHardversion()
        {
            if (await _sfcMaster.SysSetHardversion(SysHardVersion))
            {
                Message = Message + Environment.NewLine + "Set hardversion success!";
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Set hardversion failed!";
                return false;
            }
        }

        /// <summary>
        /// Writes the bound ScreenOffTime and logs whatever status string the master returns, with
        /// no further check.
        /// </summary>
        public async Task SetSysScreenOffTime()
        {
            string rc = await _sfcMaster.SetScreenOffTimeAsync(ScreenOffTime);

            Message = Message + Environment.NewLine + "Set screen off time " + rc + "!";
        }

        /// <summary>
        /// Writes the bound PowerOffTime. SetWorkStatus also calls it after forcing the value to
        /// 60.
        /// </summary>
        public async Task SetSysPowerOffTime()
        {
            string rc = await _sfcMaster.SetPowerOffTimeAsync(PowerOffTime);

            Message = Message + Environment.NewLine + "Set power off time " + rc + "!";
        }

        /// <summary>
        /// Only index 0 leads to a device write. Indices 6 and above return false with no prompt.
        /// Any other index, including a negative one, shows the reset prompt and then returns false
        /// even when confirmed. For index 0 the order is: confirm, write the device name, then
        /// write the product number only if the name write succeeded.
        /// </summary>
        public async Task<bool> SetPN()
        {
            uint PN = 0;

            if (PNIndex >= 6)
            {
                return false;
            }

            string strText = "Reset device PN?";
            // Index 0 gets the prompt naming the device model; every other index below 6 gets the
            // reset prompt.
            if (PNIndex == 0)
            {
                strText = "Set device as SP-210?";
            }

            // Blocking WPF dialog. Cancel aborts before anything is sent to the device.
            if (MessageBox.Show(strText, "Confirm Message", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
            {
                return false;
            }

            if (PNIndex == 0)
            {
                // The fixed product number paired with the device name set just below. SetPNNumber
                // then re-reads the system parameters, so SysProductNumber and ProductId pick up
                // the new value.
                PN = 50801;
                // SysDeviceName is overwritten before the write because SetSystemDeviceName sends
                // the property. If that write fails, the property still shows the new name.
                SysDeviceName = "SP-210";
                if (!await SetSystemDeviceName())
                {
                    return false;
                }
                return await SetPNNumber(PN);

            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Writes any product number. On success it re-reads the system parameters, so ProductId is
        /// derived again from the value the device now reports. The re-read result is ignored; the
        /// returned true reflects only the PN write.
        /// </summary>
        public async Task<bool> SetPNNumber(uint PN)
        {
            if (await _sfcMaster.SysSetProductNumber(PN))
            {
                Message = Message + Environment.NewLine + "Set PN success!";
                await GetSystemParameters();
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Set PN failed!";
                return false;
            }

        }

        /// <summary>
        /// Stores the device's current parameters as its factory copy, then refreshes the system
        /// parameters. The refresh result is not checked.
        /// </summary>
        public async Task<bool> SaveParaAsFactory()
        {
            if (await _sfcMaster.SP200SaveParaAsFactory())
            {
                Message = Message + Environment.NewLine + "Save parameters as factory vesion success!";
                await GetSystemParameters();
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Save parameters as factory vesion failed!";
                return false;
            }
        }
        /// <summary>
        /// Restores the device's stored factory copy of its parameters, then refreshes the system
        /// parameters so the bound identity fields match the device.
        /// </summary>
        public async Task<bool> RestoreFactoryPara()
        {
            if (await _sfcMaster.SP200RestoreFactoryPara())
            {
                Message = Message + Environment.NewLine + "Restore factory parameters success!";
                await GetSystemParameters();
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Restore factory parameters failed!";
                return false;
            }
        }
        /// <summary>
        /// Restores the parameter defaults built into the device firmware, then refreshes the
        /// system parameters the same way.
        /// </summary>
        public async Task<bool> RestoreCodePara()
        {
            if (await _sfcMaster.SP200RestoreCodePara())
            {
                Message = Message + Environment.NewLine + "Restore firmware default parameters success!";
                await GetSystemParameters();
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Restore firmware default parameters failed!";
                return false;
            }
        }

        /// <summary>
        /// Builds one CsvSP200Para record from the current view model state and hands it to the
        /// inherited CSV writer. Missing LED or method data is read from the device first, but the
        /// save runs even when those reads fail, so the record can hold empty lists.
        /// </summary>
        public async Task SP200ParameterSave()
        {
            CsvSP200Para para = new CsvSP200Para();

            bool rc = true;

            if (ColorimetryLedList == null || ColorimetryLedList.Count <= 0)
            {
                rc = await GetColorLedInfo();
            }

            // The method read is skipped when the LED read just failed, because rc carries that
            // result between the two blocks. Example: the LED list is empty and its read fails, so
            // rc is false and no method read is tried even if the method list is also empty.
            if (ColorimetryMethodList == null || ColorimetryMethodList.Count <= 0)
            {
                if (rc)
                {
                    rc = await ReadColorMethod();
                }
            }

            Message = Message + Environment.NewLine + "Start save parameters...";
            // Yields for 10 ms after posting the start line, before the synchronous gathering
            // below.
            await Task.Delay(10);

            // Identity fields come from the last system parameter read; no fresh read is made
            // here.
            para.PN = this.SysProductNumber;
            para.SN = this.SysSerial;
            // The MAC comes from the master, not from the system parameter block.
            para.MAC = _sfcMaster.macAddress;
            // The export time is the local PC clock in a 24-hour format.
            para.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            para.SysDeviceName = this.SysDeviceName;
            para.SysHardVersion = this.SysHardVersion;
            para.SysSoftVersion = this.SysSoftVersion;
            para.PowerOffTime = this.PowerOffTime;
            para.ScreenOffTime = this.ScreenOffTime;

            if (para.LedInfo == null)
            {
                para.LedInfo = new ReactiveList<SP200ColorLed>();
            }
            // The record ends up referencing this view model's own list rather than a copy, so it
            // holds whatever the grid contains when CsvSP200ParaSave runs.
            para.LedInfo = this.ColorimetryLedList;


            // colorimetry parameters
            para.ColorPara = new SP200ColorPara();
            // The record shares the live ColorPara object that ReadColorPara last stored and
            // WriteColorPara edits.
            para.ColorPara = this.ColorPara;


            // color method
            para.MethodList = new ReactiveList<SP200ColorMethodList>();
            // The method list is also shared by reference, so edits made in the method grid before
            // the save are exported.
            para.MethodList = this.ColorimetryMethodList;

            // CsvSP200ParaSave is inherited; a false result produces the failure log line.
            if (!CsvSP200ParaSave(para))
            {
                Message = Message + Environment.NewLine + "Parameters save failed!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Parameters save success!";
            }
        }

        /// <summary>
        /// Status words copied from the last successful system parameter read. They are plain
        /// fields, so changes to them raise no property notifications.
        /// </summary>
        public ushort SysRunStatus;

        public ushort SysCommStatus;

        public ushort SysCalibStatus;

        public ushort SysConfigStatus;

        public ushort SysIsBrarelia;

        /// <summary>
        /// Reads the system parameter block and spreads it into the bindable properties. It returns
        /// true as soon as the block itself was read, even if the power-off or screen-off reads
        /// that follow fail; those reads only add log lines. Other methods call this to refresh
        /// after a write.
        /// </summary>
        public async Task<bool> GetSystemParameters()
        {
            if (_sfcMaster == null)
            {
                return false;
            }

            bool rc = false;
            // A null reply means the block could not be read, and every property then keeps its
            // previous value.
            SysParameter para = await _sfcMaster.GetSystemParametersAsync();

            if (para == null)
            {
                Message = Message + Environment.NewLine + "Read system parameter failed!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Read system parameter success!";
                SysRunStatus = para.RunStatus;
                SysCommStatus = para.CommStatus;
                SysCalibStatus = para.CalibStatus;
                SysConfigStatus = para.ConfigStatus;

                SysProductNumber = para.ProductNumber;
                // ProductId is derived by casting the numeric product number to the enum. A number
                // with no named member still becomes an unnamed enum value without error.
                ProductId = (ProductId)SysProductNumber;

                // Device strings arrive as fixed char arrays padded with NUL. Cutting at the first
                // NUL turns, for example, 'S','N','1','\0','\0' into "SN1". A value with no NUL
                // keeps the full array length.
                SysDeviceName = new string(para.DeviceName);
                int iIndex = SysDeviceName.IndexOf('\0');
                if (iIndex != -1)
                {
                    SysDeviceName = SysDeviceName.Substring(0, iIndex);
                }
                SysSerial = new string(para.Serial);
                iIndex = SysSerial.IndexOf('\0');
                if (iIndex != -1)
                {
                    SysSerial = SysSerial.Substring(0, iIndex);
                }
                SysHardVersion = new string(para.HardVersion);
                iIndex = SysHardVersion.IndexOf('\0');
                if (iIndex != -1)
                {
                    SysHardVersion = SysHardVersion.Substring(0, iIndex);
                }
                SysSoftVersion = new string(para.SoftVersion);
                iIndex = SysSoftVersion.IndexOf('\0');
                if (iIndex != -1)
                {
                    SysSoftVersion = SysSoftVersion.Substring(0, iIndex);
                }

                // Copies up to the reply's length into the seven-slot SysRsv.
                for (int i = 0; i < para.Rsv.Length; i++)
                {
                    SysRsv[i] = para.Rsv[i];
                }
                rc = true;


                // A power-off time of 0 is treated as a failed read and leaves PowerOffTime
                // unchanged.
                ushort PowerOff = await _sfcMaster.GetPowerOffTimeAsync();
                if (PowerOff != 0)
                {
                    PowerOffTime = PowerOff;
                    Message = Message + Environment.NewLine + "Read power off time success!";

                    // The screen-off time is read only after a non-zero power-off time. A reply of
                    // 0 here leaves ScreenOffTime unchanged and adds no log line.
                    ushort ScreenOff = await _sfcMaster.GetScreenOffTimeAsync();
                    if (ScreenOff != 0)
                    {
                        ScreenOffTime = ScreenOff;
                        Message = Message + Environment.NewLine + "Read screen off time success!";
                        var temp = await _sfcMaster.GetScreenOffTimeAsync();
                    }
                }
                else
                {
                    Message = Message + Environment.NewLine + "Read power off time failed!";
                }
            }
            return rc;
        }

        /// <summary>
        /// Set by the system read and used in the export. Setting it alone does not change
        /// ProductId; only GetSystemParameters derives that.
        /// </summary>
        public uint SysProductNumber
        {
            get => _sysProductNumber;
            set
            {
                if (_sysProductNumber == value)
                {
                    return;
                }
                _sysProductNumber = value;
                RaisePropertyChanged(() => SysProductNumber);
            }
        }

        private string _sysDeviceName;

        public string SysDeviceName
        {
            get => _sysDeviceName;
            set
            {
                if (string.Equals(_sysDeviceName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _sysDeviceName = value;
                RaisePropertyChanged(() => SysDeviceName);
            }
        }

        private string _sysSerial;

        public string SysSerial
        {
            get => _sysSerial;
            set
            {
                if (string.Equals(_sysSerial, value, StringComparison.Ordinal))
                {
                    return;
                }
                _sysSerial = value;
                RaisePropertyChanged(() => SysSerial);
            }
        }

        private string _sysHardVersion;

        public string SysHardVersion
        {
            get => _sysHardVersion;
            set
            {
                if (string.Equals(_sysHardVersion, value, StringComparison.Ordinal))
                {
                    return;
                }
                _sysHardVersion = value;
                RaisePropertyChanged(() => SysHardVersion);
            }
        }

        private string _sysSoftVersion;
        public string SysSoftVersion
        {
            get => _sysSoftVersion;
            set
            {
                if (string.Equals(_sysSoftVersion, value, StringComparison.Ordinal))
                {
                    return;
                }
                _sysSoftVersion = value;
                RaisePropertyChanged(() => SysSoftVersion);
            }
        }

        /// <summary>
        /// Time sent by SetSysPowerOffTime. SetWorkStatus forces it to 60 for the user status, and
        /// every system read overwrites it with any non-zero device value.
        /// </summary>
        private ushort _powerOffTime;

        public ushort PowerOffTime
        {
            get => _powerOffTime;
            set
            {
                if (_powerOffTime == value)
                {
                    return;
                }
                _powerOffTime = value;
                RaisePropertyChanged(() => PowerOffTime);
            }
        }

        /// <summary>
        /// Time sent by SetSysScreenOffTime. The system read overwrites it only when both the
        /// power-off and screen-off replies are non-zero.
        /// </summary>
        private ushort _screenOffTime;

        public ushort ScreenOffTime
        {
            get => _screenOffTime;
            set
            {
                if (_screenOffTime == value)
                {
                    return;
                }
                _screenOffTime = value;
                RaisePropertyChanged(() => ScreenOffTime);
            }
        }

        private int _PNIndex;
        /// <summary>
        /// Selected product number choice. SetPN acts only on 0 and rejects 6 and above without a
        /// prompt.
        /// </summary>
        public int PNIndex
        {
            get => _PNIndex;
            set
            {
                if (_PNIndex == value)
                {
                    return;
                }
                _PNIndex = value;
                RaisePropertyChanged(() => PNIndex);
            }
        }


        public ReactiveCommand ParametersSaveCommand
        {
            get => _SaveParaToFileCommand;
            set
            {
                if (Equals(_SaveParaToFileCommand, value))
                {
                    return;
                }
                _SaveParaToFileCommand = value;
                RaisePropertyChanged(() => ParametersSaveCommand);
            }
        }

        /// <summary>
        /// Bound to SP200ParameterSave in the constructor.
        /// </summary>
        public ReactiveCommand SaveParaAsCsvCommand
        {
            get => _saveParaAsCsvCommand;
            set
            {
                if (Equals(_saveParaAsCsvCommand, value))
                {
                    return;
                }
                _saveParaAsCsvCommand = value;
                RaisePropertyChanged(() => SaveParaAsCsvCommand);
            }
        }
        /// <summary>
        /// Bound to SetSysTime in the constructor.
        /// </summary>
        public ReactiveCommand SetTimeCommand
        {
            get => _setTimeCommand;
            set
            {
                if (Equals(_setTimeCommand, value))
                {
                    return;
                }
                _setTimeCommand = value;
                RaisePropertyChanged(() => SetTimeCommand);
            }
        }

        /// <summary>
        /// Session log bound to the view. Each operation appends Environment.NewLine plus a line.
        /// Because concatenating null gives an empty string, the first append turns null into text
        /// that starts with a line break. The text then grows for the life of the view model.
        /// </summary>
        public string Message
        {
            get => _message;
            set
            {
                if (string.Equals(_message, value, StringComparison.Ordinal))
                {
                    return;
                }
                _message = value;




                RaisePropertyChanged(() => Message);
            }
        }

        public int TableIndex
        {
            get => _tableIndex;
            set
            {
                if (_tableIndex == value)
                {
                    return;
                }
                _tableIndex = value;
                RaisePropertyChanged(() => TableIndex);
            }
        }
        private ReactiveCommand _SaveParaToFileCommand;
        private ReactiveCommand _saveParaAsCsvCommand;
        private ReactiveCommand _setTimeCommand;
        private uint _sysProductNumber;

        /// <summary>
        /// Asks the master to set the device date and time. No value is passed from here, so the
        /// time sent is decided inside SetSystemDateTime. It returns false without logging when the
        /// master is missing.
        /// </summary>
        public async Task<bool> SetSysTime()
        {
            if (_sfcMaster == null)
            {
                return false;
            }

            bool rc = await _sfcMaster.SetSystemDateTime();
            if (rc)
            {
                Message = Message + Environment.NewLine + "Set Date&Time success!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set Date&Time failed!";
            }

            return rc;
        }

        /// <summary>
        /// Holds either the raw status reply from GetWorkStatus or the fixed text set by
        /// SetWorkStatus after an "OK!" reply.
        /// </summary>
        public string WorkStatus
        {
            get => _workStatus;
            set
            {
                if (string.Equals(_workStatus, value, StringComparison.Ordinal))
                {
                    return;
                }
                _workStatus = value;
                RaisePropertyChanged(() => WorkStatus);
            }
        }

        public ReactiveCommand SetWorkStatusCommand
        {
            get => _setWorkStatusCommand;
            set
            {
                if (Equals(_setWorkStatusCommand, value))
                {
                    return;
                }
                _setWorkStatusCommand = value;
                RaisePropertyChanged(() => SetWorkStatusCommand);
            }
        }

        public ReactiveCommand GetWorkStatusCommand
        {
            get => _getWorkStatusCommand;
            set
            {
                if (Equals(_getWorkStatusCommand, value))
                {
                    return;
                }
                _getWorkStatusCommand = value;
                RaisePropertyChanged(() => GetWorkStatusCommand);
            }
        }

        public ReactiveCommand SysSetSerialCommand
        {
            get => _sysSetSerialCommand;
            set
            {
                if (Equals(_sysSetSerialCommand, value))
                {
                    return;
                }
                _sysSetSerialCommand = value;
                RaisePropertyChanged(() => SysSetSerialCommand);
            }
        }

        public ReactiveCommand SysSetHardVersionCommand
        {
            get => _sysSetHardVersionCommand;
            set
            {
                if (Equals(_sysSetHardVersionCommand, value))
                {
                    return;
                }
                _sysSetHardVersionCommand = value;
                RaisePropertyChanged(() => SysSetHardVersionCommand);
            }
        }

        public ReactiveCommand SysSetDeviceNameCommand
        {
            get => _sysSetDeviceNameCommand;
            set
            {
                if (Equals(_sysSetDeviceNameCommand, value))
                {
                    return;
                }
                _sysSetDeviceNameCommand = value;
                RaisePropertyChanged(() => SysSetDeviceNameCommand);
            }
        }

        public ReactiveCommand SysReadCommand
        {
            get => _sysReadCommand;
            set
            {
                if (Equals(_sysReadCommand, value))
                {
                    return;
                }
                _sysReadCommand = value;
                RaisePropertyChanged(() => SysReadCommand);
            }
        }

        /// <summary>
        /// Backed by _sysRestoreFactoryPara and bound in the constructor to SetFactoryDefault, not
        /// to RestoreFactoryPara. RestoreFactoryPara has its own RestoreFactoryParaCommand.
        /// </summary>
        public ReactiveCommand SysFactoryDefaultCommand
        {
            get => _sysRestoreFactoryPara;
            set
            {
                if (Equals(_sysRestoreFactoryPara, value))
                {
                    return;
                }
                _sysRestoreFactoryPara = value;
                RaisePropertyChanged(() => SysFactoryDefaultCommand);
            }
        }

        public ReactiveCommand SetPowerOffTimeCommand
        {
            get => _setPowerOffTimeCommand;
            set
            {
                if (Equals(_setPowerOffTimeCommand, value))
                {
                    return;
                }
                _setPowerOffTimeCommand = value;
                RaisePropertyChanged(() => SetPowerOffTimeCommand);
            }
        }

        public ReactiveCommand SetScreenOffTimeCommand
        {
            get => _setScreenOffTimeCommand;
            set
            {
                if (Equals(_setScreenOffTimeCommand, value))
                {
                    return;
                }
                _setScreenOffTimeCommand = value;
                RaisePropertyChanged(() => SetScreenOffTimeCommand);
            }
        }

        public ReactiveCommand SetPNCommand
        {
            get => _setPNCommand;
            set
            {
                if (Equals(_setPNCommand, value))
                {
                    return;
                }
                _setPNCommand = value;
                RaisePropertyChanged(() => SetPNCommand);
            }
        }

        public ReactiveCommand SaveParaAsFactoryCommand
        {
            get => _saveParaAsFactoryCommand;
            set
            {
                if (Equals(_saveParaAsFactoryCommand, value))
                {
                    return;
                }
                _saveParaAsFactoryCommand = value;
                RaisePropertyChanged(() => SaveParaAsFactoryCommand);
            }
        }

        public ReactiveCommand RestoreFactoryParaCommand
        {
            get => _restoreFactoryParaCommand;
            set
            {
                if (Equals(_restoreFactoryParaCommand, value))
                {
                    return;
                }
                _restoreFactoryParaCommand = value;
                RaisePropertyChanged(() => RestoreFactoryParaCommand);
            }
        }

        public ReactiveCommand RestoreCodeParaCommand
        {
            get => _restoreCodeParaCommand;
            set
            {
                if (Equals(_restoreCodeParaCommand, value))
                {
                    return;
                }
                _restoreCodeParaCommand = value;
                RaisePropertyChanged(() => RestoreCodeParaCommand);
            }
        }





        // SP200 Colorimetry

        public SP200ColorimetryLedInfo LedInfo = new SP200ColorimetryLedInfo();

        /// <summary>
        /// Grid rows built from LedInfo, one per LED channel, with Index counted from 0.
        /// </summary>
        private ReactiveList<SP200ColorLed> _colorimetryLedList;
        private ReactiveCommand _readColorLedCommad;
        private ReactiveCommand _writeColorLedCommand;
        /// <summary>
        /// Reads all LED channel settings into LedInfo and rebuilds ColorimetryLedList from them.
        /// The list is cleared only after a non-null reply. A null entry partway through stops the
        /// rebuild and returns false, leaving only the rows before it. Example: entries 0 and 1
        /// present and entry 2 null give a two-row list and a failure log line.
        /// </summary>
        public async Task<bool> GetColorLedInfo()
        {
            if (_sfcMaster == null)
            {
                Message = Message + Environment.NewLine + "_sfcMaster is null!";
                return false;
            }

            // Recreated when null, so the rebuild below always has a list to fill.
            if (ColorimetryLedList == null)
            {
                ColorimetryLedList = new ReactiveList<SP200ColorLed>();
            }

            var rc = await _sfcMaster.SP200GetColorLedInfo();

            if (rc != null)
            {
                // Cleared only here, after a non-null reply, so a failed read keeps the previous
                // rows visible.
                ColorimetryLedList.Clear();
                // LedInfo is replaced with the reply, so SetColorLedInfo later writes back into
                // the same object that was read.
                this.LedInfo = rc;
                for (int i = 0; i < rc.LedInfos.Length; i++)
                {
                    if (rc.LedInfos[i] == null)
                    {
                        Message = Message + Environment.NewLine + "Get led information failed!";
                        return false;
                    }
                    SP200ColorLed one = new SP200ColorLed();
                    // Index is the zero-based position in the reply.
                    one.Index = (ushort)i;
                    one.LedNum = this.LedInfo.LedInfos[i].LedNum;
                    one.PdNum = this.LedInfo.LedInfos[i].PdCh;
                    one.LedCurrent = this.LedInfo.LedInfos[i].Current;
                    one.AdMin = this.LedInfo.LedInfos[i].AutoMin;
                    one.AdMax = this.LedInfo.LedInfos[i].AutoMax;
                    // pd_dark and pd_ad are shown in the grid, but SetColorLedInfo does not copy
                    // them back. A write therefore sends the values last read into LedInfo for
                    // those two fields.
                    one.pd_dark = this.LedInfo.LedInfos[i].pd_dark;
                    one.pd_ad = this.LedInfo.LedInfos[i].pd_ad;

                    ColorimetryLedList.Add(one);
                }
                Message = Message + Environment.NewLine + "Get led information success!";
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Get led information failed!";
                return false;
            }
        }

        /// <summary>
        /// Copies the editable grid columns back into LedInfo by position and sends the whole
        /// LedInfo. Rows are paired by index up to the shorter of the two collections, so extra
        /// rows on either side are ignored. Example: three grid rows and four LedInfo entries
        /// update entries 0 to 2 and send entry 3 unchanged.
        /// </summary>
        public async Task<bool> SetColorLedInfo()
        {
            if (_sfcMaster == null)
            {
                Message = Message + Environment.NewLine + "_sfcMaster is null!";
                return false;
            }

            // A missing list is replaced by an empty one so bindings stay valid, and nothing is
            // sent.
            if (ColorimetryLedList == null)
            {
                ColorimetryLedList = new ReactiveList<SP200ColorLed>();
                Message = Message + Environment.NewLine + "No led information!";
                return false;
            }

            for (int i = 0; i < LedInfo.LedInfos.Length && i < ColorimetryLedList.Count; i++)
            {
                LedInfo.LedInfos[i].LedNum = ColorimetryLedList[i].LedNum;
                LedInfo.LedInfos[i].PdCh = ColorimetryLedList[i].PdNum;
                LedInfo.LedInfos[i].Current = ColorimetryLedList[i].LedCurrent;
                LedInfo.LedInfos[i].AutoMin = ColorimetryLedList[i].AdMin;
                LedInfo.LedInfos[i].AutoMax = ColorimetryLedList[i].AdMax;
            }

            // Sends the whole LedInfo object, including the fields the grid does not edit.
            if (await _sfcMaster.SP200SetColorLedInfo(LedInfo))
            {
                Message = Message + Environment.NewLine + "Set led information success!";
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Set led information failed!";
                return false;
            }
        }

        private ushort _autoCurrentLedNum;
        private ReactiveCommand _autoCurrentCommand;

        /// <summary>
        /// Starts automatic current adjustment for one LED. The bound selection is zero-based and
        /// the device number one-based, so selection 0 sends 1 and selection 4 sends 5. The value
        /// 65535 would wrap to 0 in the ushort cast under default unchecked arithmetic. The result
        /// only tells whether the start command was accepted.
        /// </summary>
        public async Task<bool> AutoCurrent()
        {
            if (_sfcMaster == null)
            {
                Message = Message + Environment.NewLine + "_sfcMaster is null!";
                return false;
            }
            ushort ledNum = (ushort)(AutoCurrentLedNum + 1);
            if (await _sfcMaster.SP200AutoCurrent(ledNum))
            {
                Message = Message + Environment.NewLine + "Start auto current success!";
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Start auto current failed!";
                return false;
            }
        }

        /// <summary>
        /// Assigning a new list notifies through this setter. Clear and Add on the existing
        /// ReactiveList notify through the collection's own change events instead.
        /// </summary>
        public ReactiveList<SP200ColorLed> ColorimetryLedList
        {
            get => _colorimetryLedList;
            set
            {
                if (Equals(_colorimetryLedList, value))
                {
                    return;
                }
                _colorimetryLedList = value;
                RaisePropertyChanged(() => ColorimetryLedList);
            }
        }

        public ReactiveCommand ReadColorLedCommad
        {
            get => _readColorLedCommad;
            set
            {
                if (Equals(_readColorLedCommad, value))
                {
                    return;
                }
                _readColorLedCommad = value;
                RaisePropertyChanged(() => ReadColorLedCommad);
            }
        }

        public ReactiveCommand WriteColorLedCommand
        {
            get => _writeColorLedCommand;
            set
            {
                if (Equals(_writeColorLedCommand, value))
                {
                    return;
                }
                _writeColorLedCommand = value;
                RaisePropertyChanged(() => WriteColorLedCommand);
            }
        }

        /// <summary>
        /// Zero-based LED selection that AutoCurrent turns into a one-based device number.
        /// </summary>
        public ushort AutoCurrentLedNum
        {
            get => _autoCurrentLedNum;
            set
            {
                if (_autoCurrentLedNum == value)
                {
                    return;
                }
                _autoCurrentLedNum = value;
                RaisePropertyChanged(() => AutoCurrentLedNum);
            }
        }
        public ReactiveCommand AutoCurrentCommand
        {
            get => _autoCurrentCommand;
            set
            {
                if (Equals(_autoCurrentCommand, value))
                {
                    return;
                }
                _autoCurrentCommand = value;
                RaisePropertyChanged(() => AutoCurrentCommand);
            }
        }

        private ReactiveCommand _readColorParaCommand;
        private ReactiveCommand _writeColorParaCommand;

        public ushort[] ColorRsv = new ushort[2];

        /// <summary>
        /// Shadow of the device colorimetry parameters. ReadColorPara replaces it, WriteColorPara
        /// edits it in place and sends it, and SP200ParameterSave puts the same object into the
        /// export record.
        /// </summary>
        public SP200ColorPara ColorPara = new SP200ColorPara();

        private ushort _colorCurMethodId;
        private ushort _colorLastMethodId;
        private ushort _colorUnitIndex;
        private string _colorsUnit0;
        private string _colorsUnit1;
        private string _colorsUnit2;
        private string _colorsUnit3;
        private ushort _colorMethodNum;

        /// <summary>
        /// Reads the colorimetry parameters and spreads them into bindable properties. The reply's
        /// sUnit must hold at least four strings. The ColorMethodNum set here decides how many
        /// methods ReadColorMethod fetches and which table size ReadSlopeTable and WriteSlopeTable
        /// pass.
        /// </summary>
        public async Task<bool> ReadColorPara()
        {
            SP200ColorPara rc = await _sfcMaster.SP200GetColorPara();
            if (rc != null)
            {
                if (ColorPara == null)
                {
                    ColorPara = new SP200ColorPara();
                }
                // The reply replaces the object, so any ColorPara fields without a bindable mirror
                // now come from the device.
                this.ColorPara = rc;
                this.ColorCurMethodId = rc.CurMethodId;
                this.ColorLastMethodId = rc.LastMethodId;
                this.ColorUnitIndex = rc.UnitIndex;
                this.ColorsUnit0 = rc.sUnit[0];
                this.ColorsUnit1 = rc.sUnit[1];
                this.ColorsUnit2 = rc.sUnit[2];
                this.ColorsUnit3 = rc.sUnit[3];
                this.ColorMethodNum = rc.MethodNum;
                Message = Message + Environment.NewLine + "Read Color information success!";
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Read Color information failed!";
                return false;
            }
        }

        /// <summary>
        /// Copies the bound values into ColorPara and sends it. Fields without bindable mirrors
        /// keep their last read values, so this relies on ReadColorPara having run first. Unit
        /// strings are converted to char arrays at the lengths ColorPara already has, which keeps
        /// the layout the device sent.
        /// </summary>
        public async Task<bool> WriteColorPara()
        {
            this.ColorPara.CurMethodId = this.ColorCurMethodId;
            this.ColorPara.LastMethodId = this.ColorLastMethodId;
            this.ColorPara.UnitIndex = this.ColorUnitIndex;
            this.ColorPara.unit0 = ModbusUtility.ConvertStringToChar(this.ColorsUnit0, ColorPara.unit0.Length);
            this.ColorPara.unit1 = ModbusUtility.ConvertStringToChar(this.ColorsUnit1, ColorPara.unit1.Length);
            this.ColorPara.unit2 = ModbusUtility.ConvertStringToChar(this.ColorsUnit2, ColorPara.unit2.Length);
            this.ColorPara.unit3 = ModbusUtility.ConvertStringToChar(this.ColorsUnit3, ColorPara.unit3.Length);
            this.ColorPara.MethodNum = this.ColorMethodNum;

            if (await _sfcMaster.SP200SetColorPara(ColorPara))
            {
                Message = Message + Environment.NewLine + "Write Color information success!";
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Write Color information failed!";
                return false;
            }
        }

        public ReactiveCommand ReadColorParaCommand
        {
            get => _readColorParaCommand;
            set
            {
                if (Equals(_readColorParaCommand, value))
                {
                    return;
                }
                _readColorParaCommand = value;
                RaisePropertyChanged(() => ReadColorParaCommand);
            }
        }

        public ReactiveCommand WriteColorParaCommand
        {
            get => _writeColorParaCommand;
            set
            {
                if (Equals(_writeColorParaCommand, value))
                {
                    return;
                }
                _writeColorParaCommand = value;
                RaisePropertyChanged(() => WriteColorParaCommand);
            }
        }

        public ushort ColorCurMethodId
        {
            get => _colorCurMethodId;
            set
            {
                if (_colorCurMethodId == value)
                {
                    return;
                }
                _colorCurMethodId = value;
                RaisePropertyChanged(() => ColorCurMethodId);
            }
        }

        public ushort ColorLastMethodId
        {
            get => _colorLastMethodId;
            set
            {
                if (_colorLastMethodId == value)
                {
                    return;
                }
                _colorLastMethodId = value;
                RaisePropertyChanged(() => ColorLastMethodId);
            }
        }

        public ushort ColorUnitIndex
        {
            get => _colorUnitIndex;
            set
            {
                if (_colorUnitIndex == value)
                {
                    return;
                }
                _colorUnitIndex = value;
                RaisePropertyChanged(() => ColorUnitIndex);
            }
        }

        public string ColorsUnit0
        {
            get => _colorsUnit0;
            set
            {
                if (string.Equals(_colorsUnit0, value, StringComparison.Ordinal))
                {
                    return;
                }
                _colorsUnit0 = value;
                RaisePropertyChanged(() => ColorsUnit0);
            }
        }

        public string ColorsUnit1
        {
            get => _colorsUnit1;
            set
            {
                if (string.Equals(_colorsUnit1, value, StringComparison.Ordinal))
                {
                    return;
                }
                _colorsUnit1 = value;
                RaisePropertyChanged(() => ColorsUnit1);
            }
        }

        public string ColorsUnit2
        {
            get => _colorsUnit2;
            set
            {
                if (string.Equals(_colorsUnit2, value, StringComparison.Ordinal))
                {
                    return;
                }
                _colorsUnit2 = value;
                RaisePropertyChanged(() => ColorsUnit2);
            }
        }

        public string ColorsUnit3
        {
            get => _colorsUnit3;
            set
            {
                if (string.Equals(_colorsUnit3, value, StringComparison.Ordinal))
                {
                    return;
                }
                _colorsUnit3 = value;
                RaisePropertyChanged(() => ColorsUnit3);
            }
        }

        public ushort ColorMethodNum
        {
            get => _colorMethodNum;
            set
            {
                if (_colorMethodNum == value)
                {
                    return;
                }
                _colorMethodNum = value;
                RaisePropertyChanged(() => ColorMethodNum);
            }
        }

        /// <summary>
        /// Shadow array of full method records in device order. WriteColorMethod sends it as a
        /// whole.
        /// </summary>
        public SP200ColorMethod[] ColorMethod;
        private ReactiveList<SP200ColorMethodList> _colorimetryMethodList;
        private ReactiveCommand _readColorMethodCommand;
        private ReactiveCommand _writeColorMethodCommand;

        /// <summary>
        /// Reads the parameters first to learn ColorMethodNum, then fetches each method by
        /// zero-based index and flattens it into a grid row whose Index counts from 1. Example:
        /// ColorMethodNum 3 requests methods 0, 1 and 2 and yields rows 1, 2 and 3. A null reply
        /// stops the loop with a log naming the one-based method number, leaving the earlier rows
        /// in the list.
        /// </summary>
        public async Task<bool> ReadColorMethod()
        {
            if (!await ReadColorPara())
            {
                return false;
            }
            if (ColorimetryMethodList == null)
            {
                ColorimetryMethodList = new ReactiveList<SP200ColorMethodList>();
            }
            // Cleared before the reads, so after a failure the grid shows only what was fetched in
            // this call.
            ColorimetryMethodList.Clear();
            for (int i = 0; i < ColorMethodNum; i++)
            {
                var rc = await _sfcMaster.SP200GetColorMethodOne(i);
                if (rc == null)
                {
                    Message = Message + Environment.NewLine + "Read Color method " + (i + 1) + " failed!";
                    return false;
                }
                // The shadow array is reallocated only when its length differs from
                // ColorMethodNum; each slot is then replaced by the reply.
                if (this.ColorMethod == null || ColorMethod.Length != ColorMethodNum)
                {
                    ColorMethod = new SP200ColorMethod[ColorMethodNum];
                }
                if (ColorMethod[i] == null)
                {
                    ColorMethod[i] = new SP200ColorMethod();
                }

                ColorMethod[i] = rc;

                SP200ColorMethodList one = new SP200ColorMethodList();
                one.Index = (ushort)(i + 1);
                one.methodId = this.ColorMethod[i].methodId;
                one.sName = this.ColorMethod[i].sName;
                one.Form_Count = ColorMethod[i].Form_Count;
                one.FormIndex = ColorMethod[i].FormIndex;
                one.form1 = ColorMethod[i].sForm1;
                one.form2 = ColorMethod[i].sForm2;
                one.form3 = ColorMethod[i].sForm3;
                one.form4 = ColorMethod[i].sForm4;
                // Fixed-size arrays are flattened into numbered columns: four form coefficients,
                // six LED numbers, six PD channels, three time counts, six zero and six sample PD
                // values, and six absorbance values. The reply arrays must be at least that long.
                one.formcoefficient1 = ColorMethod[i].formcoefficient[0];
                one.formcoefficient2 = ColorMethod[i].formcoefficient[1];
                one.formcoefficient3 = ColorMethod[i].formcoefficient[2];
                one.formcoefficient4 = ColorMethod[i].formcoefficient[3];
                one.LedChannelCount = ColorMethod[i].LedChannelCount;
                one.LedNum1 = ColorMethod[i].LedNum[0];
                one.LedNum2 = ColorMethod[i].LedNum[1];
                one.LedNum3 = ColorMethod[i].LedNum[2];
                one.LedNum4 = ColorMethod[i].LedNum[3];
                one.LedNum5 = ColorMethod[i].LedNum[4];
                one.LedNum6 = ColorMethod[i].LedNum[5];
                one.PdCh1 = ColorMethod[i].PdCh[0];
                one.PdCh2 = ColorMethod[i].PdCh[1];
                one.PdCh3 = ColorMethod[i].PdCh[2];
                one.PdCh4 = ColorMethod[i].PdCh[3];
                one.PdCh5 = ColorMethod[i].PdCh[4];
                one.PdCh6 = ColorMethod[i].PdCh[5];
                one.timeCount1 = ColorMethod[i].timeCount[0];
                one.timeCount2 = ColorMethod[i].timeCount[1];
                one.timeCount3 = ColorMethod[i].timeCount[2];
                one.zeroPdValue1 = ColorMethod[i].zeroPdValue[0];
                one.zeroPdValue2 = ColorMethod[i].zeroPdValue[1];
                one.zeroPdValue3 = ColorMethod[i].zeroPdValue[2];
                one.zeroPdValue4 = ColorMethod[i].zeroPdValue[3];
                one.zeroPdValue5 = ColorMethod[i].zeroPdValue[4];
                one.zeroPdValue6 = ColorMethod[i].zeroPdValue[5];
                one.samplePdValue1 = ColorMethod[i].samplePdValue[0];
                one.samplePdValue2 = ColorMethod[i].samplePdValue[1];
                one.samplePdValue3 = ColorMethod[i].samplePdValue[2];
                one.samplePdValue4 = ColorMethod[i].samplePdValue[3];
                one.samplePdValue5 = ColorMethod[i].samplePdValue[4];
                one.samplePdValue6 = ColorMethod[i].samplePdValue[5];
                one.max = ColorMethod[i].max;
                one.slope = ColorMethod[i].slope;
                one.intercept = ColorMethod[i].intercept;
                one.defSlope = ColorMethod[i].defSlope;
                one.defIntercept = ColorMethod[i].defIntercept;
                one.absb1 = ColorMethod[i].absb[0];
                one.absb2 = ColorMethod[i].absb[1];
                one.absb3 = ColorMethod[i].absb[2];
                one.absb4 = ColorMethod[i].absb[3];
                one.absb5 = ColorMethod[i].absb[4];
                one.absb6 = ColorMethod[i].absb[5];
                one.currentabsb = ColorMethod[i].currentabsb;
                one.sampleConcAbsbHigh = ColorMethod[i].sampleConcAbsbHigh;
                one.sampleConcAbsbLow = ColorMethod[i].sampleConcAbsbLow;
                one.AbsbHigh = ColorMethod[i].AbsbHigh;
                one.AbsbLow = ColorMethod[i].AbsbLow;
                one.absbresult = ColorMethod[i].absbresult;
                one.UnitIndex = ColorMethod[i].UnitIndex;
                ColorimetryMethodList.Add(one);
            }
            Message = Message + Environment.NewLine + "Read Color methods success!";
            return true;
        }

        /// <summary>
        /// Copies every grid column back into the shadow method records by position, then sends the
        /// whole array. ColorMethod is created only by ReadColorMethod, which also fills
        /// ColorimetryMethodList, so a read must come before a write. Entries beyond the shorter of
        /// the two collections are sent as read.
        /// </summary>
        public async Task<bool> WriteColorMethod()
        {
            if (ColorMethod == null)
            {
                Message = Message + Environment.NewLine + "No method!";
                return false;
            }
            for (int i = 0; i < ColorMethod.Length && i < ColorimetryMethodList.Count; i++)
            {
                ColorMethod[i].methodId = ColorimetryMethodList[i].methodId;
                ColorMethod[i].sName = ColorimetryMethodList[i].sName;
                // The fixed char name is rebuilt from the edited sName at the existing array
                // length, so the record keeps the device layout.
                ColorMethod[i].name = ModbusUtility.ConvertStringToChar(ColorMethod[i].sName, ColorMethod[i].name.Length);
                ColorMethod[i].Form_Count = ColorimetryMethodList[i].Form_Count;
                ColorMethod[i].FormIndex = ColorimetryMethodList[i].FormIndex;
                ColorMethod[i].sForm1 = ColorimetryMethodList[i].form1;
                ColorMethod[i].sForm2 = ColorimetryMethodList[i].form2;
                ColorMethod[i].sForm3 = ColorimetryMethodList[i].form3;
                ColorMethod[i].sForm4 = ColorimetryMethodList[i].form4;
                ColorMethod[i].formcoefficient[0] = ColorimetryMethodList[i].formcoefficient1;
                ColorMethod[i].formcoefficient[1] = ColorimetryMethodList[i].formcoefficient2;
                ColorMethod[i].formcoefficient[2] = ColorimetryMethodList[i].formcoefficient3;
                ColorMethod[i].formcoefficient[3] = ColorimetryMethodList[i].formcoefficient4;
                ColorMethod[i].LedChannelCount = ColorimetryMethodList[i].LedChannelCount;
                ColorMethod[i].LedNum[0] = ColorimetryMethodList[i].LedNum1;
                ColorMethod[i].LedNum[1] = ColorimetryMethodList[i].LedNum2;
                ColorMethod[i].LedNum[2] = ColorimetryMethodList[i].LedNum3;
                ColorMethod[i].LedNum[3] = ColorimetryMethodList[i].LedNum4;
                ColorMethod[i].LedNum[4] = ColorimetryMethodList[i].LedNum5;
                ColorMethod[i].LedNum[5] = ColorimetryMethodList[i].LedNum6;
                ColorMethod[i].PdCh[0] = ColorimetryMethodList[i].PdCh1;
                ColorMethod[i].PdCh[1] = ColorimetryMethodList[i].PdCh2;
                ColorMethod[i].PdCh[2] = ColorimetryMethodList[i].PdCh3;
                ColorMethod[i].PdCh[3] = ColorimetryMethodList[i].PdCh4;
                ColorMethod[i].PdCh[4] = ColorimetryMethodList[i].PdCh5;
                ColorMethod[i].PdCh[5] = ColorimetryMethodList[i].PdCh6;
                ColorMethod[i].timeCount[0] = ColorimetryMethodList[i].timeCount1;
                ColorMethod[i].timeCount[1] = ColorimetryMethodList[i].timeCount2;
                ColorMethod[i].timeCount[2] = ColorimetryMethodList[i].timeCount3;
                ColorMethod[i].zeroPdValue[0] = ColorimetryMethodList[i].zeroPdValue1;
                ColorMethod[i].zeroPdValue[1] = ColorimetryMethodList[i].zeroPdValue2;
                ColorMethod[i].zeroPdValue[2] = ColorimetryMethodList[i].zeroPdValue3;
                ColorMethod[i].zeroPdValue[3] = ColorimetryMethodList[i].zeroPdValue4;
                ColorMethod[i].zeroPdValue[4] = ColorimetryMethodList[i].zeroPdValue5;
                ColorMethod[i].zeroPdValue[5] = ColorimetryMethodList[i].zeroPdValue6;
                ColorMethod[i].samplePdValue[0] = ColorimetryMethodList[i].samplePdValue1;
                ColorMethod[i].samplePdValue[1] = ColorimetryMethodList[i].samplePdValue2;
                ColorMethod[i].samplePdValue[2] = ColorimetryMethodList[i].samplePdValue3;
                ColorMethod[i].samplePdValue[3] = ColorimetryMethodList[i].samplePdValue4;
                ColorMethod[i].samplePdValue[4] = ColorimetryMethodList[i].samplePdValue5;
                ColorMethod[i].samplePdValue[5] = ColorimetryMethodList[i].samplePdValue6;
                ColorMethod[i].max = ColorimetryMethodList[i].max;
                ColorMethod[i].slope = ColorimetryMethodList[i].slope;
                ColorMethod[i].intercept = ColorimetryMethodList[i].intercept;
                ColorMethod[i].defSlope = ColorimetryMethodList[i].defSlope;
                ColorMethod[i].defIntercept = ColorimetryMethodList[i].defIntercept;
                ColorMethod[i].absb[0] = ColorimetryMethodList[i].absb1;
                ColorMethod[i].absb[1] = ColorimetryMethodList[i].absb2;
                ColorMethod[i].absb[2] = ColorimetryMethodList[i].absb3;
                ColorMethod[i].absb[3] = ColorimetryMethodList[i].absb4;
                ColorMethod[i].absb[4] = ColorimetryMethodList[i].absb5;
                ColorMethod[i].absb[5] = ColorimetryMethodList[i].absb6;
                ColorMethod[i].currentabsb = ColorimetryMethodList[i].currentabsb;
                ColorMethod[i].sampleConcAbsbHigh = ColorimetryMethodList[i].sampleConcAbsbHigh;
                ColorMethod[i].sampleConcAbsbLow = ColorimetryMethodList[i].sampleConcAbsbLow;
                ColorMethod[i].AbsbHigh = ColorimetryMethodList[i].AbsbHigh;
                ColorMethod[i].AbsbLow = ColorimetryMethodList[i].AbsbLow;
                ColorMethod[i].absbresult = ColorimetryMethodList[i].absbresult;
                ColorMethod[i].UnitIndex = ColorimetryMethodList[i].UnitIndex;
            }

            // The wait line is logged before the single call that sends every method.
            Message = Message + Environment.NewLine + "Please wait...";
            if (await _sfcMaster.SP200SetColorMethod(ColorMethod))
            {
                Message = Message + Environment.NewLine + "Write Color methods success!";
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Write Color methods failed!";
                return false;
            }
        }

        public ReactiveList<SP200ColorMethodList> ColorimetryMethodList
        {
            get => _colorimetryMethodList;
            set
            {
                if (Equals(_colorimetryMethodList, value))
                {
                    return;
                }
                _colorimetryMethodList = value;
                RaisePropertyChanged(() => ColorimetryMethodList);
            }
        }

        public ReactiveCommand ReadColorMethodCommand
        {
            get => _readColorMethodCommand;
            set
            {
                if (Equals(_readColorMethodCommand, value))
                {
                    return;
                }
                _readColorMethodCommand = value;
                RaisePropertyChanged(() => ReadColorMethodCommand);
            }
        }

        public ReactiveCommand WriteColorMethodCommand
        {
            get => _writeColorMethodCommand;
            set
            {
                if (Equals(_writeColorMethodCommand, value))
                {
                    return;
                }
                _writeColorMethodCommand = value;
                RaisePropertyChanged(() => WriteColorMethodCommand);
            }
        }

        /// <summary>
        /// Grid rows of slope/intercept pairs. Index counts from 0 here, unlike the one-based
        /// method rows.
        /// </summary>
        private ReactiveList<SP200ColorSlopeList> _colorSlopeList;
        private ReactiveCommand _readSlopeTableCommand;
        private ReactiveCommand _writeSlopeTableCommand;

        /// <summary>
        /// Reads the slope table sized by ColorMethodNum. The parameters are read from the device
        /// first only when the count is still 0. The list is cleared before the read, so a failed
        /// read leaves it empty. Rows are built for the shorter of the two reply arrays: 5 slopes
        /// and 4 intercepts give 4 rows.
        /// </summary>
        public async Task<bool> ReadSlopeTable()
        {
            // A count of 0 means either that the parameters were not read yet or that the device
            // reported no methods. In both cases the parameters are read.
            if (this.ColorMethodNum == 0)
            {
                if (!await ReadColorPara())
                {
                    return false;
                }
            }
            if (ColorSlopeList == null)
            {
                ColorSlopeList = new ReactiveList<SP200ColorSlopeList>();
            }

            ColorSlopeList.Clear();
            // If the parameter read succeeded but reported 0 methods, 0 is passed here as the
            // table size.
            SP200SlopeTable rc = await _sfcMaster.SP200GetSlopeTable(ColorMethodNum);

            if (rc != null)
            {
                for (int i = 0; i < rc.Slope.Length && i < rc.Intercept.Length; i++)
                {
                    SP200ColorSlopeList one = new SP200ColorSlopeList();
                    one.Index = (ushort)i;
                    one.slope = rc.Slope[i];
                    one.intercept = rc.Intercept[i];
                    ColorSlopeList.Add(one);
                }
                Message = Message + Environment.NewLine + "Read Slope tables success!";
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Read Slope tables failed!";
                return false;
            }
        }

        /// <summary>
        /// Builds a new slope table from the grid rows and sends it with ColorMethodNum as the
        /// size. The row count and ColorMethodNum match only when the rows came from a
        /// ReadSlopeTable call made with the same count.
        /// </summary>
        public async Task<bool> WriteSlopeTable()
        {
            SP200SlopeTable sp200SlopeTable = new SP200SlopeTable();
            if (ColorSlopeList == null)
            {
                Message = Message + Environment.NewLine + "Please read Slope tables first!";
                return false;
            }
            // With an empty list this loop never runs, so the table is sent with its arrays as the
            // new SP200SlopeTable left them.
            for (int i = 0; i < ColorSlopeList.Count; i++)
            {
                // The arrays are allocated on the first pass, sized to the row count, then filled
                // by index.
                if (sp200SlopeTable.Slope == null)
                {
                    sp200SlopeTable.Slope = new float[ColorSlopeList.Count];
                }
                if (sp200SlopeTable.Intercept == null)
                {
                    sp200SlopeTable.Intercept = new float[ColorSlopeList.Count];
                }
                sp200SlopeTable.Slope[i] = ColorSlopeList[i].slope;
                sp200SlopeTable.Intercept[i] = ColorSlopeList[i].intercept;
            }

            if (await _sfcMaster.SP200SetSlopeTable(sp200SlopeTable, ColorMethodNum))
            {
                Message = Message + Environment.NewLine + "Write Slope tables success!";
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Write Slope tables failed!";
                return false;
            }
        }
        public ReactiveCommand ReadSlopeTableCommand
        {
            get => _readSlopeTableCommand;
            set
            {
                if (Equals(_readSlopeTableCommand, value))
                {
                    return;
                }
                _readSlopeTableCommand = value;
                RaisePropertyChanged(() => ReadSlopeTableCommand);
            }
        }
        public ReactiveCommand WriteSlopeTableCommand
        {
            get => _writeSlopeTableCommand;
            set
            {
                if (Equals(_writeSlopeTableCommand, value))
                {
                    return;
                }
                _writeSlopeTableCommand = value;
                RaisePropertyChanged(() => WriteSlopeTableCommand);
            }
        }

        public ReactiveList<SP200ColorSlopeList> ColorSlopeList
        {
            get => _colorSlopeList;
            set
            {
                if (Equals(_colorSlopeList, value))
                {
                    return;
                }
                _colorSlopeList = value;
                RaisePropertyChanged(() => ColorSlopeList);
            }
        }

        private float _colorTableSlope1;
        private float _colorTableIntercept1;
        private float _colorTableSlope2;
        private float _colorTableIntercept2;
        private float _colorTableSlope3;
        private float _colorTableIntercept3;
        private float _colorTableSlope4;
        private float _colorTableIntercept4;
        private float _colorTableSlope5;
        private float _colorTableIntercept5;
        private float _colorTableSlope6;
        private float _colorTableIntercept6;
        private float _colorTableSlope7;
        private float _colorTableIntercept7;
        private float _colorTableSlope8;
        private float _colorTableIntercept8;


        /// <summary>
        /// The eight slope/intercept pairs below are separate bindable floats. Because the setters
        /// use an exact == check, assigning NaN always counts as a change, since NaN never equals
        /// itself.
        /// </summary>
        public float ColorTableSlope1
        {
            get => _colorTableSlope1;
            set
            {
                if (_colorTableSlope1 == value)
                {
                    return;
                }
                _colorTableSlope1 = value;
                RaisePropertyChanged(() => ColorTableSlope1);
            }
        }
        public float ColorTableIntercept1
        {
            get => _colorTableIntercept1;
            set
            {
                if (_colorTableIntercept1 == value)
                {
                    return;
                }
                _colorTableIntercept1 = value;
                RaisePropertyChanged(() => ColorTableIntercept1);
            }
        }
        public float ColorTableSlope2
        {
            get => _colorTableSlope2;
            set
            {
                if (_colorTableSlope2 == value)
                {
                    return;
                }
                _colorTableSlope2 = value;
                RaisePropertyChanged(() => ColorTableSlope2);
            }
        }
        public float ColorTableIntercept2
        {
            get => _colorTableIntercept2;
            set
            {
                if (_colorTableIntercept2 == value)
                {
                    return;
                }
                _colorTableIntercept2 = value;
                RaisePropertyChanged(() => ColorTableIntercept2);
            }
        }
        public float ColorTableSlope3
        {
            get => _colorTableSlope3;
            set
            {
                if (_colorTableSlope3 == value)
                {
                    return;
                }
                _colorTableSlope3 = value;
                RaisePropertyChanged(() => ColorTableSlope3);
            }
        }
        public float ColorTableIntercept3
        {
            get => _colorTableIntercept3;
            set
            {
                if (_colorTableIntercept3 == value)
                {
                    return;
                }
                _colorTableIntercept3 = value;
                RaisePropertyChanged(() => ColorTableIntercept3);
            }
        }
        public float ColorTableSlope4
        {
            get => _colorTableSlope4;
            set
            {
                if (_colorTableSlope4 == value)
                {
                    return;
                }
                _colorTableSlope4 = value;
                RaisePropertyChanged(() => ColorTableSlope4);
            }
        }
        public float ColorTableIntercept4
        {
            get => _colorTableIntercept4;
            set
            {
                if (_colorTableIntercept4 == value)
                {
                    return;
                }
                _colorTableIntercept4 = value;
                RaisePropertyChanged(() => ColorTableIntercept4);
            }
        }
        public float ColorTableSlope5
        {
            get => _colorTableSlope5;
            set
            {
                if (_colorTableSlope5 == value)
                {
                    return;
                }
                _colorTableSlope5 = value;
                RaisePropertyChanged(() => ColorTableSlope5);
            }
        }
        public float ColorTableIntercept5
        {
            get => _colorTableIntercept5;
            set
            {
                if (_colorTableIntercept5 == value)
                {
                    return;
                }
                _colorTableIntercept5 = value;
                RaisePropertyChanged(() => ColorTableIntercept5);
            }
        }
        public float ColorTableSlope6
        {
            get => _colorTableSlope6;
            set
            {
                if (_colorTableSlope6 == value)
                {
                    return;
                }
                _colorTableSlope6 = value;
                RaisePropertyChanged(() => ColorTableSlope6);
            }
        }
        public float ColorTableIntercept6
        {
            get => _colorTableIntercept6;
            set
            {
                if (_colorTableIntercept6 == value)
                {
                    return;
                }
                _colorTableIntercept6 = value;
                RaisePropertyChanged(() => ColorTableIntercept6);
            }
        }
        public float ColorTableSlope7
        {
            get => _colorTableSlope7;
            set
            {
                if (_colorTableSlope7 == value)
                {
                    return;
                }
                _colorTableSlope7 = value;
                RaisePropertyChanged(() => ColorTableSlope7);
            }
        }
        public float ColorTableIntercept7
        {
            get => _colorTableIntercept7;
            set
            {
                if (_colorTableIntercept7 == value)
                {
                    return;
                }
                _colorTableIntercept7 = value;
                RaisePropertyChanged(() => ColorTableIntercept7);
            }
        }
        public float ColorTableSlope8
        {
            get => _colorTableSlope8;
            set
            {
                if (_colorTableSlope8 == value)
                {
                    return;
                }
                _colorTableSlope8 = value;
                RaisePropertyChanged(() => ColorTableSlope8);
            }
        }

        public float ColorTableIntercept8
        {
            get => _colorTableIntercept8;
            set
            {
                if (_colorTableIntercept8 == value)
                {
                    return;
                }
                _colorTableIntercept8 = value;
                RaisePropertyChanged(() => ColorTableIntercept8);
            }
        }









    }
}
