/*
 * Reads and writes device settings for a factory tab over the Modbus master taken from the base
 * class, and records every outcome by appending lines to Message. OnLoaded reads the work status
 * and the system parameters first. GetSystemParameters parses the hardware version text and sets
 * IsOldVer or IsNewVer, and that flag then decides whether the old combined parameter block or the
 * two newer PTSA blocks are read. Calibration routines share state across calls: the measure
 * methods fill AD arrays that later feed the slope and t1 calculations, and the reread ring buffer
 * and advanced calibration data feed the CSV export. PtsaNewFlag and PtsaListReadFlag make certain
 * writes wait for a prior read. Each command property wraps one handler and is created once in the
 * constructor.
 */
using ReactiveUI;
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using torsaTix.Model;
using torsaTix.Modbus;
namespace torsaTix.PC.ViewModels
{
    public partial class SP350FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        #region Variable assignment  
        /// <summary>
        /// Builds the tab on top of the base CSV tab view model under the title "Factory" and wires
        /// every command to its handler. Nothing is read from the device here; reading starts in
        /// OnLoaded. The defaults assigned below only seed UI fields such as the calibration
        /// solution, the t1 search window and the endpoint window.
        /// </summary>
        public SP350FactoryViewModel(ModbusRtuDevice modbusDevice, torsaTix.Model.ProductId id)
                : base("Factory", modbusDevice, id)
        {
            // ModbusRtuMaster comes from the base class. The 'as' cast yields null when it is not
            // an SP350ModbusRtuMaster, and every handler below calls through _sfcMaster.
            _sfcMaster = ModbusRtuMaster as torsaTix.Modbus.SP350ModbusRtuMaster;
            // Returning here skips creating every command, so all command properties stay null.
            // OnLoaded also does nothing in this case, because it checks _sfcMaster first.
            if (_sfcMaster == null || modbusDevice == null)
            {
                return;
            }
            // The type comparison is exact, so only a TcpModbusRtuDevice itself hides the upgrade
            // panel. Every other device type gets a boot view model, including a type derived from
            // TcpModbusRtuDevice.
            if (modbusDevice.GetType() == typeof(torsaTix.Modbus.TcpModbusRtuDevice))
            {
                isSupportUprage = Visibility.Hidden;
            }
            else
            {
                isSupportUprage = Visibility.Visible;
                // Created only for non-TCP devices, so BootViewModel stays null on a TCP device
                // and anything bound to it has to tolerate null. isUser is switched off on the
                // updater that this factory tab creates.
                BootViewModel = new SP400BootViewModel(modbusDevice, id);
                BootViewModel.Info = "App  Mode";
                BootViewModel.UpdateFirmwareViewModel.isUser = false;
            }
            // The type argument depends on the handler. It is the parameter type for handlers that
            // take one, such as the string selection or channel name. It is the result type for
            // parameterless handlers that return Task<bool>. CreateFromTask awaits the handler, so
            // each command finishes only after its device calls have returned.
            GetWorkStatusCommand = ReactiveCommand.CreateFromTask(GetWorkStatus);
            SetWorkStatusCommand = ReactiveCommand.CreateFromTask<string>(SetWorkStatus);
            SysFactoryDefaultCommand = ReactiveCommand.CreateFromTask(SetFactoryDefault);
            SysReadCommand = ReactiveCommand.CreateFromTask(GetSystemParameters);
            SysSetSerialCommand = ReactiveCommand.CreateFromTask(SetSystemSerial);
            SysSetHardVersionCommand = ReactiveCommand.CreateFromTask<bool>(SetSystemHardversion);
            SysSetDeviceNameCommand = ReactiveCommand.CreateFromTask<bool>(SetSystemDeviceName);
            SetPowerOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysPowerOffTime);
            SetScreenOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysScreenOffTime);
            SetPN350Command = ReactiveCommand.CreateFromTask(SetPN350);
            SetPN350PCommand = ReactiveCommand.CreateFromTask(SetPN350P);
            SetPN350NCommand = ReactiveCommand.CreateFromTask(SetPN350N);

            ReadCommand = ReactiveCommand.CreateFromTask<bool>(GetParameters);
            WriteCommand = ReactiveCommand.CreateFromTask<bool>(SetParameters);
            PtsaAutoCurrentCommand = ReactiveCommand.CreateFromTask(PtsaAutoCurrent);
            PtsaReadAdCommand = ReactiveCommand.CreateFromTask(PtsaReadAD);
            PtsaShieldCheckCommand = ReactiveCommand.CreateFromTask(PtsaShieldCheck);
            // The advanced calibration counter starts at point 0. Writing fitted results stays
            // disabled until PtsaAdvCalCaculate or PtsaAdvCalCaculateNew accepts a fit.
            PtsaAdvCalNum = 0;
            PtsaAdvWriteEnable = false;
            PtsaAdvCalCommand = ReactiveCommand.CreateFromTask(PtsaAdvCal);
            PtsaAdvCalReadCommand = ReactiveCommand.CreateFromTask(PtsaReadAdvCalResult);
            PtsaAdvCaculateCommand = ReactiveCommand.CreateFromTask(PtsaAdvCalCaculate);
            PtsaAdvCalWriteCommand = ReactiveCommand.CreateFromTask(PtsaAdvCalWrite);
            PtsaT1AutoSetCommand = ReactiveCommand.CreateFromTask(PtsaAutoSetT1);
            PtsaMeasureCommand = ReactiveCommand.CreateFromTask<bool>(PtsaReadValue);
            PtsaCalZeroCommand = ReactiveCommand.CreateFromTask(PtsaReadCalZeroValue);
            PtsaSetCalSolutionCommand = ReactiveCommand.CreateFromTask(PtsaSetCalSolution);
            PtsaReadCalSolutionCommand = ReactiveCommand.CreateFromTask(PtsaReadCalSolution);
            // Default concentration that PtsaSetCalSolution sends until the user edits it.
            PtsaCalSolution = 100.0f;

            PtsaReadCommand = ReactiveCommand.CreateFromTask<bool>(GetPtsaParametersNew);
            PtsaWriteCommand = ReactiveCommand.CreateFromTask<bool>(SetPtsaParametersNew);
            PtsaAdvCaculateNewCommand = ReactiveCommand.CreateFromTask(PtsaAdvCalCaculateNew);
            PtsaRereadCommand = ReactiveCommand.CreateFromTask(PtsaReread);
            PtsaShowRereadValueCommand = ReactiveCommand.Create(PtsaShowRereadValue);
            PtsaParaSaveCommand = ReactiveCommand.Create(PtsaSaveInfo);

            // Seeds for PtsaAutoSetT1. The search starts at t1 = 0.045985 and moves by 0.01 inside
            // 0 to 0.1. That leaves room for about five steps up (the last at 0.095985) or four
            // steps down (the last at 0.005985) before t1 leaves the range.
            Ptsat1Start = 0.045985f;
            Ptsat1Step = 0.01f;
            Ptsat1Max = 0.1f;
            Ptsat1Min = 0f;
            // Acceptance window for PtsaAutoSetT1: a reading from 97.0 to 100.5 inclusive ends the
            // search as a success.
            PtsaEndPointMax = 100.5f;
            PtsaEndPointMin = 97.0f;
            PtsaGetCurCommand = ReactiveCommand.CreateFromTask<bool>(PtsaGetCurrent);
            PtsaSetCurCommand = ReactiveCommand.CreateFromTask<string>(PtsaSetCurrent);
            PtsaPCAutoCurCommand = ReactiveCommand.CreateFromTask<string>(PCPtsaAutoCurrent);
            PtsaStopPCAutoCurCommand = ReactiveCommand.Create(PtsaStopAutoCurrent);

            PtsatMeasureDICommand = ReactiveCommand.CreateFromTask<bool>(PtsaMeasureDI);
            PtsatMeasure100Command = ReactiveCommand.CreateFromTask<bool>(PtsaMeasure100);
            PtsatMeasureNO8Command = ReactiveCommand.CreateFromTask<bool>(PtsaMeasureNO8);
            // ReactiveCommand.Create with a Func<Task<bool>> makes the returned Task itself the
            // command result. The command therefore completes as soon as PtsaCalibrate hands back
            // its task, not when calibration finishes.
            PtsaCalibrateCommand = ReactiveCommand.Create<Task<bool>>(PtsaCalibrate);
            PtsaWriteSlopeCommand = ReactiveCommand.CreateFromTask<bool>(PtsaCalWriteSlope);
            // Same Create form as the calibrate command, so the command result is the Task
            // returned by PtsaCaculateT1.
            PtsatCaculateT1Command = ReactiveCommand.Create<Task<bool>>(PtsaCaculateT1);
            PtsatWriteT1Command = ReactiveCommand.CreateFromTask<bool>(PtsaCalWriteT1);
            PtsaStartTestCommand = ReactiveCommand.CreateFromTask(PtsaTestStart);
            PtsaReadTestCommand = ReactiveCommand.CreateFromTask(PtsaReadTestData);

            Ptsa2ReadCommand = ReactiveCommand.CreateFromTask<bool>(GetPtsaParameters2);
            Ptsa2WriteCommand = ReactiveCommand.CreateFromTask<bool>(SetPtsaParameters2);
            Ptsa2Set200PGACommand = ReactiveCommand.CreateFromTask<bool>(Ptsa2SetCompensationPGA200);
            Ptsa2Set100PGACommand = ReactiveCommand.CreateFromTask<bool>(Ptsa2SetCompensationPGA100);
            Ptsa2Set50PGACommand = ReactiveCommand.CreateFromTask<bool>(Ptsa2SetCompensationPGA50);
            Ptsa2Set20PGACommand = ReactiveCommand.CreateFromTask<bool>(Ptsa2SetCompensationPGA20);
            Ptsa2Set10PGACommand = ReactiveCommand.CreateFromTask<bool>(Ptsa2SetCompensationPGA10);
            Ptsa2Set5PGACommand = ReactiveCommand.CreateFromTask<bool>(Ptsa2SetCompensationPGA5);
            ReadPtsaListCommad = ReactiveCommand.CreateFromTask<bool>(GetPtsaList);
            WritePtsaListCommand = ReactiveCommand.CreateFromTask<bool>(SetPtsaList);
            PtsaListEnableCommand = ReactiveCommand.CreateFromTask<bool>(SetPtsaListEnable);
            RestoreDefaultPtsaListCommand = ReactiveCommand.CreateFromTask<bool>(RestoreDefaultPtsaList);

            // Both version panels start collapsed; GetSystemParameters makes exactly one of them
            // visible once the hardware version is known. IsNewCal and IsOldCal both start true
            // and are only narrowed there for new-version hardware.
            IsOldVer = Visibility.Collapsed;
            IsNewVer = Visibility.Collapsed;
            IsNewCal = IsOldCal = true;
            // The save style string comes from the command parameter, and SP350ParameterSave
            // writes a file only for "excel".
            SP350ParaSaveCommand = ReactiveCommand.Create<string>(SP350ParameterSave);
        }
        private FileBootViewModel _bootViewModel;
        /// <summary>
        /// Properties in this class follow one pattern: an equal value returns early so no change
        /// notification is raised, and otherwise the field is replaced and RaisePropertyChanged
        /// notifies bindings. Reference types compare with Equals, strings with ordinal comparison
        /// and numbers with ==.
        /// </summary>
        public FileBootViewModel BootViewModel
        {
            get { return _bootViewModel; }
            set
            {
                if (Equals(_bootViewModel, value))
                {
                    return;
                }

                _bootViewModel = value;
                RaisePropertyChanged(() => BootViewModel);
            }
        }
        /// <summary>
        /// Backing store for the running log. Handlers append a newline before each line, so the
        /// first append to a null log produces text that begins with a line break.
        /// </summary>
        private string _message;
        /// <summary>
        /// The view calls this when it loads. It is async void, so the load handler does not wait
        /// for the reads to finish. The _loaded flag makes the reads run once per view model, even
        /// if the view loads again.
        /// </summary>
        public async void OnLoaded()
        {
            if (_sfcMaster == null)
            {
                return;
            }

            if (!_loaded)
            {
                // Set before the first await, so a second load event that arrives while reads are
                // still pending does not start them again.
                _loaded = true;
                await GetWorkStatus();
                // Must run before the branch below. It parses SysHardVersion and sets IsNewVer,
                // which stays Collapsed until this call completes.
                await GetSystemParameters();

                // New hardware reads both newer PTSA blocks. Old hardware reads the combined
                // block, which also carries the conductivity and temperature fields.
                if(IsNewVer == Visibility.Visible)
                {
                    await GetPtsaParametersNew();
                    await GetPtsaParameters2();
                }
                else
                {
                    await GetParameters();
                }
                
            }
        }
        /// <summary>
        /// Device-specific master cast from the base class's ModbusRtuMaster, or null when the cast
        /// failed. Handlers share this one instance for every request.
        /// </summary>
        private SP350ModbusRtuMaster _sfcMaster;
        private bool _loaded;
        /// <summary>
        /// Set by GetPtsaParametersNew after a successful read. While it is false,
        /// SetPtsaParametersNew reads first, and that read replaces the current PTSA property
        /// values, including edits made before it.
        /// </summary>
        private bool PtsaNewFlag;
        /// <summary>
        /// Set by GetPtsaList. SetPtsaList and SetPtsaListEnable refuse to run until it is true,
        /// because they modify PtsaListPara, which only that read assigns.
        /// </summary>
        private bool PtsaListReadFlag;

        /// <summary>
        /// Running log. Every handler appends with += so earlier lines are kept, and each append
        /// raises one change notification.
        /// </summary>
        public string Message
        {
            get { return _message; }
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
        //Save parameters
        private ReactiveCommand _sp350ParaSaveCommand;
        public ReactiveCommand SP350ParaSaveCommand
        {
            get { return _sp350ParaSaveCommand; }
            set
            {
                if (Equals(_sp350ParaSaveCommand, value))
                {
                    return;
                }
                _sp350ParaSaveCommand = value;
                RaisePropertyChanged(() => SP350ParaSaveCommand);
            }
        }
        /// <summary>
        /// Saves a snapshot of the current view-model values rather than a fresh device read, so
        /// the file holds whatever was last read or edited. Only new-version hardware is accepted;
        /// for old hardware the method reports failure and writes nothing.
        /// </summary>
        public void SP350ParameterSave(string style)
        {
            if(IsNewVer != Visibility.Visible)
            {
                Message += Environment.NewLine + "Parameters save failed!";
                return;
            }
            Message += Environment.NewLine + "Please wait...";
            Task.Delay(100);
            //create the object to save
            CsvSP350Para cspSave = new CsvSP350Para();
            // Identity columns: the product number, the serial, the master's macAddress, and the
            // local time as text in the fixed pattern yyyy-MM-dd HH:mm:ss.
            cspSave.PN = SysProductNumber;
            cspSave.SN = SysSerial;
            cspSave.MAC = _sfcMaster.macAddress;
            cspSave.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            cspSave.SysDeviceName = SysDeviceName;
            cspSave.SysHardVersion = SysHardVersion;
            cspSave.SysSoftVersion = SysSoftVersion;
            cspSave.PowerOffTime = PowerOffTime;
            cspSave.ScreenOffTime = ScreenOffTime;

            // The PTSA fields mirror what GetPtsaParametersNew loaded, plus PtsaCalInfo, the text
            // that read derives from PtsaCalResult.
            cspSave.Ptsa.f1 = PtsaSlope;
            cspSave.Ptsa.t1 = PtsaT1;
            cspSave.Ptsa.t2 = PtsaT2;
            cspSave.Ptsa.cT365 = PtsacT365;
            cspSave.Ptsa.cS365 = PtsacS365;
            cspSave.Ptsa.cT420 = PtsacT420;
            cspSave.Ptsa.cS420 = PtsacS420;
            cspSave.Ptsa.t365Di = PtsaT365Di;
            cspSave.Ptsa.t365d = Ptsat365d;
            cspSave.Ptsa.s365Di = PtsaS365Di;
            cspSave.Ptsa.s365d = Ptsas365d;
            cspSave.Ptsa.t420Di = PtsaT420Di;
            cspSave.Ptsa.t420d = Ptsat420d;
            cspSave.Ptsa.s420Di = PtsaS420Di;
            cspSave.Ptsa.s420d = Ptsas420d;
            cspSave.Ptsa.Solution = PtsaSolution;
            cspSave.Ptsa.CalResult = PtsaCalResult;
            cspSave.Ptsa.PtsaCalInfo = PtsaCalInfo;
            cspSave.Ptsa.MinRange = PtsaMinValue;
            cspSave.Ptsa.MaxRange = PtsaMaxValue;
            cspSave.Ptsa.ColorThreshold = PtsaColorThreshold;
            cspSave.Ptsa.TurbThreshold = PtsaTurbThreshold;
            cspSave.Ptsa.SName = PtsaProductName;
            cspSave.Ptsa.Ratio = PtsaProductFactor;
            cspSave.Ptsa.S365SwitchGate = PtsaS365SwitchGate;


            // The eight per-gain-stage values are copied index by index, so the gainIndexV and
            // originScmp arrays of CsvSP350Para must hold at least eight entries each.
            cspSave.Ptsa2.gainIndexV[0] = gainIndexV0;
            cspSave.Ptsa2.gainIndexV[1] = gainIndexV1;
            cspSave.Ptsa2.gainIndexV[2] = gainIndexV2;
            cspSave.Ptsa2.gainIndexV[3] = gainIndexV3;
            cspSave.Ptsa2.gainIndexV[4] = gainIndexV4;
            cspSave.Ptsa2.gainIndexV[5] = gainIndexV5;
            cspSave.Ptsa2.gainIndexV[6] = gainIndexV6;
            cspSave.Ptsa2.gainIndexV[7] = gainIndexV7;
            cspSave.Ptsa2.originScmp[0] = originScmp0;
            cspSave.Ptsa2.originScmp[1] = originScmp1;
            cspSave.Ptsa2.originScmp[2] = originScmp2;
            cspSave.Ptsa2.originScmp[3] = originScmp3;
            cspSave.Ptsa2.originScmp[4] = originScmp4;
            cspSave.Ptsa2.originScmp[5] = originScmp5;
            cspSave.Ptsa2.originScmp[6] = originScmp6;
            cspSave.Ptsa2.originScmp[7] = originScmp7;

            bool saveresult = false;
            // Any style other than "excel" leaves saveresult false, so the method reports failure
            // without writing anything.
            if (style == "excel")
            {//save the excel
                saveresult = ExcelSP350ParaSave(cspSave);
            }
            if (!saveresult)
            {
                Message += Environment.NewLine + "Parameters save failed!";
                return;
            }
            Message += Environment.NewLine + "Parameters save success!";

        }

        //Work status
        public async Task SetWorkStatus(string selection)
        {
            // Passes the selection text straight to the master and logs the raw reply. Only the
            // exact reply "OK!" updates WorkStatus. "factory" selects the factory label, and any
            // other selection selects the user label.
            string rc = await _sfcMaster.SetWorkStatus(selection);
            Message += Environment.NewLine + "Set " + selection + " work status " + rc;
            if (rc == "OK!")
            {
                if (selection == "factory")
                {
                    WorkStatus = "Factory work status!";
                }
                else
                {
                    WorkStatus = "User work status!";
                }
            }
        }

        private ReactiveCommand _setWorkStatusCommand;
        public ReactiveCommand SetWorkStatusCommand
        {
            get { return _setWorkStatusCommand; }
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
        /// <summary>
        /// Stores the master's reply text as WorkStatus unchanged, whatever it says, and echoes it
        /// to the log. OnLoaded and SetFactoryDefault call it to refresh the label.
        /// </summary>
        public async Task GetWorkStatus()
        {
            string rc = await _sfcMaster.GetWorkStatus();
            WorkStatus = rc;
            Message += Environment.NewLine + "Work status: " + rc;

        }
        private ReactiveCommand _getWorkStatusCommand;
        public ReactiveCommand GetWorkStatusCommand
        {
            get { return _getWorkStatusCommand; }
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


        private string _workStatus;
        /// <summary>
        /// Status text shown in the UI. It holds either the raw reply from GetWorkStatus or one of
        /// the two fixed labels from SetWorkStatus.
        /// </summary>
        public string WorkStatus
        {
            get { return _workStatus; }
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
        //System parameters
        public async Task SetFactoryDefault()
        {
            // Asks the device to reload factory defaults. On the exact reply "success" it re-reads
            // the system parameters and then the work status, so the identity fields and the
            // version panels reflect the reset device.
            string rc = await _sfcMaster.ParamLoadFactoryDefault();
            Message += Environment.NewLine + "Factory Default " + rc + "!";
            if (rc == "success")
            {
                await GetSystemParameters();
                await GetWorkStatus();
            }
        }
        private ReactiveCommand _sysFactoryDefaultCommand;
        public ReactiveCommand SysFactoryDefaultCommand
        {
            get { return _sysFactoryDefaultCommand; }
            set
            {
                if (Equals(_sysFactoryDefaultCommand, value))
                {
                    return;
                }
                _sysFactoryDefaultCommand = value;
                RaisePropertyChanged(() => SysFactoryDefaultCommand);
            }
        }

        /// <summary>
        /// Writes SysDeviceName as currently bound and returns the outcome, which lets SetPN350P
        /// and SetPN350N retry it.
        /// </summary>
        public async Task<bool> SetSystemDeviceName()
        {
            if (await _sfcMaster.SysSetDeviceName(SysDeviceName))
            {
                Message += Environment.NewLine + "Set device name success!";
                return true;
            }
            Message += Environment.NewLine + "Set device name failed!";
            return false;
        }
        private ReactiveCommand _sysSetDeviceNameCommand;
        public ReactiveCommand SysSetDeviceNameCommand
        {
            get { return _sysSetDeviceNameCommand; }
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

        /// <summary>
        /// Writes SysSerial as currently bound; the outcome is only logged, not returned.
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
        private ReactiveCommand _sysSetSerialCommand;
        public ReactiveCommand SysSetSerialCommand
        {
            get { return _sysSetSerialCommand; }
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

        /// <summary>
        /// Writes SysHardVersion. The calibration methods parse SysHardVersion as it stands in the
        /// view model, so editing the text changes their formula choice even before this write.
        /// IsNewVer only changes on the next GetSystemParameters.
        /// </summary>
        public async Task<bool> SetSystemHardversion()
        {
            if (await _sfcMaster.SysSetHardversion(SysHardVersion))
            {
                Message += Environment.NewLine + "Set hardversion success!";
                return true;
            }
            Message += Environment.NewLine + "Set hardversion failed!";
            return false;
        }
        private ReactiveCommand _sysSetHardVersionCommand;
        public ReactiveCommand SysSetHardVersionCommand
        {
            get { return _sysSetHardVersionCommand; }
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

        /// <summary>
        /// Sends ScreenOffTime and logs the master's reply text; no re-read follows.
        /// </summary>
        public async Task SetSysScreenOffTime()
        {
            string rc = await _sfcMaster.SetScreenOffTimeAsync(ScreenOffTime);
            Message += Environment.NewLine + "Set screen off time " + rc + "!";
        }
        private ReactiveCommand _setScreenOffTimeCommand;
        public ReactiveCommand SetScreenOffTimeCommand
        {
            get { return _setScreenOffTimeCommand; }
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


        /// <summary>
        /// Sends PowerOffTime and logs the master's reply text; no re-read follows.
        /// </summary>
        public async Task SetSysPowerOffTime()
        {
            string rc = await _sfcMaster.SetPowerOffTimeAsync(PowerOffTime);
            Message += Environment.NewLine + "Set power off time " + rc + "!";
        }
        private ReactiveCommand _setPowerOffTimeCommand;
        public ReactiveCommand SetPowerOffTimeCommand
        {
            get { return _setPowerOffTimeCommand; }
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

        /// <summary>
        /// Writes a product number and, on success, re-reads the system parameters so
        /// SysProductNumber and the version panels reflect the device. It returns the outcome of
        /// the write, not of the re-read.
        /// </summary>
        public async Task<bool> SetPNNumber(uint PN)
        {
            if (await _sfcMaster.SysSetProductNumber(PN))
            {
                Message += Environment.NewLine + "Set PN success!";
                await GetSystemParameters();
                return true;
            }
            else
            {
                Message += Environment.NewLine + "Set PN failed!";
                return false;
            }
        }
        /// <summary>
        /// Writes a fixed product number only. Unlike SetPN350P and SetPN350N, it changes no device
        /// name or PTSA setting.
        /// </summary>
        public async Task SetPN350()
        {
            uint newPN = 50206;
            await SetPNNumber(newPN);
        }
        private ReactiveCommand _setPN350Command;
        public ReactiveCommand SetPN350Command
        {
            get { return _setPN350Command; }
            set
            {
                if (Equals(_setPN350Command, value))
                {
                    return;
                }
                _setPN350Command = value;
                RaisePropertyChanged(() => SetPN350Command);
            }
        }

        /// <summary>
        /// Runs three dependent stages: write a fixed product number, then the device name, then
        /// the PTSA range maximum and product name, and finally re-read the system and PTSA
        /// parameters. Each stage runs only if the previous one succeeded. The name and PTSA writes
        /// get up to three attempts, 100 ms apart. Example: if the first name write fails and the
        /// second succeeds, the loop breaks with result true and the PTSA stage proceeds.
        /// </summary>
        public async Task SetPN350P()
        {
            uint newPN = 50228;
            bool result = await SetPNNumber(newPN);
            int i;
            if (result)
            {
                // Setting the bound property before calling SetSystemDeviceName is what chooses
                // the name that gets written.
                SysDeviceName = "SP-350P";
                for (i = 0; i < 3; i++)//重复3次
                {
                    result = await SetSystemDeviceName();
                    if (result)
                    {
                        break;
                    }
                    else
                    {
                        await Task.Delay(100);
                    }
                }
            }
            if (result)
            {
                await Task.Delay(100);
                // SetPtsaParametersNew packs these two properties. If the PTSA block was never
                // read, that method reads it first, and the read replaces both values with the
                // device's before the write.
                PtsaMaxValue = 40.0f;
                PtsaProductName = "Fluorescent Polymer";
                for (i = 0; i < 3; i++)//重复3次
                {
                    result = await SetPtsaParametersNew();
                    if (result)
                    {
                        break;
                    }
                    else
                    {
                        await Task.Delay(100);
                    }
                }
            }
            // The final re-read refreshes the UI from the device, so the values shown are the ones
            // the device stored.
            if (result)
            {
                await Task.Delay(100);
                await GetSystemParameters();
                await GetPtsaParametersNew();
            }

        }
        private ReactiveCommand _setPN350PCommand;
        public ReactiveCommand SetPN350PCommand
        {
            get { return _setPN350PCommand; }
            set
            {
                if (Equals(_setPN350PCommand, value))
                {
                    return;
                }
                _setPN350PCommand = value;
                RaisePropertyChanged(() => SetPN350PCommand);
            }
        }

        /// <summary>
        /// Same staged sequence as SetPN350P, with a different product number, device name and
        /// product name and a range maximum of 1000. Each stage again gets up to three attempts and
        /// runs only after the previous stage succeeded.
        /// </summary>
        public async Task SetPN350N()
        {
            uint newPN = 50234;
            bool result = await SetPNNumber(newPN);
            int i;
            if (result)
            {
                SysDeviceName = "SP-350N";
                for(i=0;i<3;i++) //重复3次
                {
                    result = await SetSystemDeviceName();
                    if (result)
                    {
                        break;
                    }
                    else
                    {
                        await Task.Delay(100);
                    }
                }
                
            }
            if (result)
            {
                await Task.Delay(100);
                PtsaMaxValue = 1000.0f;
                PtsaProductName = "Northwind Polymer";
                for (i = 0; i < 3; i++)//重复3次
                {
                    result = await SetPtsaParametersNew();
                    if (result)
                    {
                        break;
                    }
                    else
                    {
                        await Task.Delay(100);
                    }
                }
            }
            if (result)
            {
                await Task.Delay(100);
                await GetSystemParameters();
                await GetPtsaParametersNew();
            }

        }
        private ReactiveCommand _setPN350NCommand;
        public ReactiveCommand SetPN350NCommand
        {
            get { return _setPN350NCommand; }
            set
            {
                if (Equals(_setPN350NCommand, value))
                {
                    return;
                }
                _setPN350NCommand = value;
                RaisePropertyChanged(() => SetPN350NCommand);
            }
        }


        /// <summary>
        /// Reads the system block, trims the fixed-length text fields at their first NUL, and
        /// decides from the hardware version text which PTSA panels apply. On new-version hardware
        /// it also calls the master's SetSystemDateTime and reads the power-off and screen-off
        /// times. A null reply aborts before any property changes.
        /// </summary>
        public async Task GetSystemParameters()
        {
            SysParameter para = await _sfcMaster.GetSystemParametersAsync();
            if (para == null)
            {
                Message += Environment.NewLine + "Read system parameter failed!";
                return;
            }
            Message += Environment.NewLine + "Read system parameter success!";
            SysRunStatus = para.RunStatus;
            SysCommStatus = para.CommStatus;
            SysCalibStatus = para.CalibStatus;
            SysConfigStatus = para.ConfigStatus;
            SysProductNumber = para.ProductNumber;
            // The device sends fixed-size char arrays padded with NUL. Cutting at the first '\0'
            // turns A, B, '\0', '\0' into "AB", and a field with no NUL is kept whole.
            SysDeviceName = new string(para.DeviceName);
            int locate = SysDeviceName.IndexOf('\0');
            if (locate != -1)
            {
                SysDeviceName = SysDeviceName.Substring(0, locate);
            }
            SysSerial = new string(para.Serial);
            locate = SysSerial.IndexOf('\0');
            if (locate != -1)
            {
                SysSerial = SysSerial.Substring(0, locate);
            }
            SysHardVersion = new string(para.HardVersion);
            locate = SysHardVersion.IndexOf('\0');
            if (locate != -1)
            {
                SysHardVersion = SysHardVersion.Substring(0, locate);
            }
            SysSoftVersion = new string(para.SoftVersion);
            locate = SysSoftVersion.IndexOf('\0');
            if (locate != -1)
            {
                SysSoftVersion = SysSoftVersion.Substring(0, locate);
            }
            SysIsBrarelia = para.IsBrarelia;
            // Copies as many values as the reply carries. SysRsv holds seven, so the reply's Rsv
            // must not be longer than that.
            for (int index = 0; index < para.Rsv.Length; index++)
            {
                SysRsv[index] = para.Rsv[index];
            }
            // hw defaults to 1, so version text that cannot be parsed is treated as old hardware.
            decimal hw;
            hw = 1;
            string version = SysHardVersion;
            // The character class keeps only digits and dots, so "V1.6" becomes "1.6" and "HW2.0a"
            // becomes "2.0". The second pattern rejects text with more than one dot, such as
            // "1.6.2". An empty result matches the pattern but fails TryParse. In both cases hw
            // stays 1.
            version = Regex.Replace(version, @"[^\d.\d]", "");
            if (Regex.IsMatch(version, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(version, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal parsed))
            {
                hw = parsed;
            }
            // Versions below 1.5 count as old hardware, and 1.5 and above as new. Example: "1.49"
            // shows the old panel and "1.5" shows the new one.
            if (hw < (decimal)1.5)
            {
                IsOldVer = Visibility.Visible;
                IsNewVer = Visibility.Collapsed;
            }
            else
            {
                IsOldVer = Visibility.Collapsed;
                IsNewVer = Visibility.Visible;
                if (hw >= (decimal)1.5)
                {
                    IsNewCal = true;
                    IsOldCal = false;
                    // On new hardware, SetSystemDateTime is awaited before the time settings are
                    // read, and its result is not checked.
                    await _sfcMaster.SetSystemDateTime();
                }
                else
                {
                    IsNewCal = false;
                    IsOldCal = true;
                }
                //Power off time and screen off time
                ushort rc = await _sfcMaster.GetPowerOffTimeAsync();
                // A zero reply counts as a failed read, and the screen-off time is read only after
                // the power-off read has succeeded.
                if (rc != 0)
                {
                    PowerOffTime = rc;
                    Message += Environment.NewLine + "Read power off time success!";
                    rc = await _sfcMaster.GetScreenOffTimeAsync();
                    if (rc != 0)
                    {
                        ScreenOffTime = rc;
                        Message += Environment.NewLine + "Read screen off time success!";
                        rc = await _sfcMaster.GetScreenOffTimeAsync();
                    }
                    else
                    {
                        Message += Environment.NewLine + "Read screen off time failed!";
                    }
                }
                else
                {
                    Message += Environment.NewLine + "Read power off time failed!";
                }
            }
        }

        private ReactiveCommand _sysReadCommand;
        public ReactiveCommand SysReadCommand
        {
            get { return _sysReadCommand; }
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
        #endregion
        //*************************************************************
        #region old version ptsa
        public async Task<bool> GetParameters()
        {
            // On old hardware, reads the combined block and spreads it over the conductivity,
            // PTSA, auto-current and temperature properties; otherwise it delegates to
            // GetPtsaParametersNew. An IOException from the master is reported as a disconnect and
            // returns false, and other exceptions pass to the caller.
            if (IsOldVer == Visibility.Visible)
            {
                SP350Parameter sysPara = null;
                try
                {
                    sysPara = await _sfcMaster.GetParameters();
                }
                catch (IOException)
                {
                    Message += Environment.NewLine + "Device already disconnected!";
                    return false;
                }
                if (sysPara == null)
                {
                    Message += Environment.NewLine + "Read parameters failed!";
                    return false;
                }
                Message += Environment.NewLine + "Read parameters success!";
                isSysParameter = sysPara.IsSystemParameter;
                rsv1 = sysPara.Rsv1;
                ParameterVersion = sysPara.ParameterVersion;
                CondTempCp = sysPara.Cond.TempCp;
                CondRg1 = sysPara.Cond.Rg1;
                CondRg2 = sysPara.Cond.Rg2;
                CondRg3 = sysPara.Cond.Rg3;
                CondRg4 = sysPara.Cond.Rg4;
                CondK = sysPara.Cond.Cond_K;
                CondSampleRx1 = sysPara.Cond.SampleRX1;
                CondSampleRx2 = sysPara.Cond.SampleRX2;
                CondSampleRx3 = sysPara.Cond.SampleRX3;
                CondSampleRx4 = sysPara.Cond.SampleRX4;
                CondB = sysPara.Cond.Cond_B;
                CondRlead = sysPara.Cond.Rlead;
                CondIntercept = sysPara.Cond.Intercept;
                CondUserDefine = sysPara.UserDefineConductivity;
                CondCalSolution = sysPara.CondCalSolution;
                PtsaSlope = sysPara.Ptsa.f1;
                PtsaT1 = sysPara.Ptsa.t1;
                PtsaT2 = sysPara.Ptsa.t2;
                PtsaP1 = sysPara.Ptsa.p1;
                PtsaP2 = sysPara.Ptsa.p2;
                PtsaT365Di = sysPara.Ptsa.t365Di;
                PtsaS365Di = sysPara.Ptsa.s365Di;
                PtsaT420Di = sysPara.Ptsa.t420Di;
                PtsaS420Di = sysPara.Ptsa.s420Di;
                PtsaAverNum = sysPara.Ptsa.avgNum;
                PtsacT365 = sysPara.Ptsa.cT365;
                PtsacS365 = sysPara.Ptsa.cS365;
                PtsacT420 = sysPara.Ptsa.cT420;
                PtsacS420 = sysPara.Ptsa.cS420;
                PtsaRsv1 = sysPara.Ptsa.rsv;
                PtsaSolution = sysPara.PtsaCalSolution;
                // AutoCurrent holds four min/max pairs in channel order T365, S365, T420, S420,
                // the same order the current properties use.
                PtsaAutoT365Min = sysPara.Ptsa2.AutoCurrent[0].Min;
                PtsaAutoT365Max = sysPara.Ptsa2.AutoCurrent[0].Max;
                PtsaAutoS365Min = sysPara.Ptsa2.AutoCurrent[1].Min;
                PtsaAutoS365Max = sysPara.Ptsa2.AutoCurrent[1].Max;
                PtsaAutoT420Min = sysPara.Ptsa2.AutoCurrent[2].Min;
                PtsaAutoT420Max = sysPara.Ptsa2.AutoCurrent[2].Max;
                PtsaAutoS420Min = sysPara.Ptsa2.AutoCurrent[3].Min;
                PtsaAutoS420Max = sysPara.Ptsa2.AutoCurrent[3].Max;
                // Copies the reply's reserved words into the eight-entry PtsaRsv2 so SetParameters
                // can write them back unchanged.
                for (int num = 0; num < sysPara.Ptsa2.Rsv.Length; num++)
                {
                    PtsaRsv2[num] = sysPara.Ptsa2.Rsv[num];
                }
                TemperatureK = sysPara.Temperature.temp_k;
                TemperatureB = sysPara.Temperature.temp_b;
                TemperatureRx = sysPara.temp_Rx;
                // Only the marker value 42330 selects index 1, and any other stored value shows
                // index 0. SetParameters maps the index back to 0 or 42330, so any other stored
                // value becomes 0 on the next write.
                if (sysPara.PtsaNameFlag != 42330)
                {
                    PtsaNameFlagIndex = 0;
                }
                else
                {
                    PtsaNameFlagIndex = 1;
                }
                PtsaName = global::Modbus.Utility.ModbusUtility.ConvertCharToString(sysPara.PtsaName);
                PtsaFactor = sysPara.PtsaFactor;
                // rsv2 has eleven entries and the loop follows its length, so the reply's Rsv2
                // must hold at least that many.
                for (int num = 0; num < rsv2.Length; num++)
                {
                    rsv2[num] = sysPara.Rsv2[num];
                }
                return true;
            }
            else
            {
                // New hardware has no combined block, so this read falls through to the newer PTSA
                // read. PtsaAutoCurrent and PtsaReadCalSolution call GetParameters and so refresh
                // whichever layout applies.
                return await GetPtsaParametersNew();
            }
        }
        private ReactiveCommand _readCommand;
        public ReactiveCommand ReadCommand
        {
            get { return _readCommand; }
            set
            {
                if (Equals(_readCommand, value))
                {
                    return;
                }
                _readCommand = value;
                RaisePropertyChanged(() => ReadCommand);
            }
        }

        /// <summary>
        /// Builds a complete combined block from the current property values and writes it in one
        /// call. Any field not read first goes out with its current value, which may still be the
        /// default zero. The method itself does not check IsOldVer.
        /// </summary>
        public async Task<bool> SetParameters()
        {
            SP350Parameter sysPara = new SP350Parameter();
            sysPara.IsSystemParameter = isSysParameter;
            sysPara.Rsv1 = rsv1;
            sysPara.ParameterVersion = ParameterVersion;
            sysPara.Cond.TempCp = CondTempCp;
            sysPara.Cond.Rg1 = CondRg1;
            sysPara.Cond.Rg2 = CondRg2;
            sysPara.Cond.Rg3 = CondRg3;
            sysPara.Cond.Rg4 = CondRg4;
            sysPara.Cond.Cond_K = CondK;
            sysPara.Cond.SampleRX1 = CondSampleRx1;
            sysPara.Cond.SampleRX2 = CondSampleRx2;
            sysPara.Cond.SampleRX3 = CondSampleRx3;
            sysPara.Cond.SampleRX4 = CondSampleRx4;
            sysPara.Cond.Cond_B = CondB;
            sysPara.Cond.Rlead = CondRlead;
            sysPara.Cond.Intercept = CondIntercept;
            sysPara.Ptsa.f1 = PtsaSlope;
            sysPara.Ptsa.t1 = PtsaT1;
            sysPara.Ptsa.t2 = PtsaT2;
            sysPara.Ptsa.p1 = PtsaP1;
            sysPara.Ptsa.p2 = PtsaP2;
            sysPara.Ptsa.t365Di = PtsaT365Di;
            sysPara.Ptsa.s365Di = PtsaS365Di;
            sysPara.Ptsa.t420Di = PtsaT420Di;
            sysPara.Ptsa.s420Di = PtsaS420Di;
            sysPara.Ptsa.avgNum = PtsaAverNum;
            sysPara.Ptsa.cT365 = PtsacT365;
            sysPara.Ptsa.cS365 = PtsacS365;
            sysPara.Ptsa.cT420 = PtsacT420;
            sysPara.Ptsa.cS420 = PtsacS420;
            sysPara.Ptsa.rsv = PtsaRsv1;
            sysPara.Temperature.temp_k = TemperatureK;
            sysPara.Temperature.temp_b = TemperatureB;
            sysPara.UserDefineConductivity = CondUserDefine;
            sysPara.PtsaCalSolution = PtsaSolution;
            sysPara.CondCalSolution = CondCalSolution;
            sysPara.temp_Rx = TemperatureRx;

            // The AutoCurrent and Ptsa2.Rsv arrays are created here with four and eight entries.
            // PtsaName and Rsv2 must already exist on a new SP350Parameter, since their lengths
            // are read below.
            sysPara.Ptsa2.AutoCurrent = new MaxMin[4];
            sysPara.Ptsa2.AutoCurrent[0].Min = PtsaAutoT365Min;
            sysPara.Ptsa2.AutoCurrent[0].Max = PtsaAutoT365Max;
            sysPara.Ptsa2.AutoCurrent[1].Min = PtsaAutoS365Min;
            sysPara.Ptsa2.AutoCurrent[1].Max = PtsaAutoS365Max;
            sysPara.Ptsa2.AutoCurrent[2].Min = PtsaAutoT420Min;
            sysPara.Ptsa2.AutoCurrent[2].Max = PtsaAutoT420Max;
            sysPara.Ptsa2.AutoCurrent[3].Min = PtsaAutoS420Min;
            sysPara.Ptsa2.AutoCurrent[3].Max = PtsaAutoS420Max;

            sysPara.Ptsa2.Rsv = new ushort[8];
            for (int num = 0; num < sysPara.Ptsa2.Rsv.Length; num++)
            {
                sysPara.Ptsa2.Rsv[num] = PtsaRsv2[num];
            }
            // Maps the UI index back to the stored flag: index 0 writes 0, and any other index
            // writes the marker 42330.
            if (PtsaNameFlagIndex == 0)
            {
                sysPara.PtsaNameFlag = 0;
            }
            else
            {
                sysPara.PtsaNameFlag = 42330;
            }
            sysPara.PtsaName = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(PtsaName, sysPara.PtsaName.Length);
            sysPara.PtsaFactor = PtsaFactor;
            // Reserved words kept from the last read are written back by position, following the
            // length of the block's own Rsv2 array.
            for (int num = 0; num < sysPara.Rsv2.Length; num++)
            {
                sysPara.Rsv2[num] = rsv2[num];
            }

            // Only an IOException becomes a disconnect message; a false reply from the master is
            // logged as a failed write.
            try
            {
                if (await _sfcMaster.SetParameters(sysPara))
                {
                    Message += Environment.NewLine + "Set parameters success!";
                    return true;
                }
                else
                {
                    Message += Environment.NewLine + "Set parameters failed!";
                    return false;
                }
            }
            catch (IOException)
            {
                Message += Environment.NewLine + "Device already disconnected!";
                return false;
            }
        }
        private ReactiveCommand _writeCommand;
        public ReactiveCommand WriteCommand
        {
            get { return _writeCommand; }
            set
            {
                if (Equals(_writeCommand, value))
                {
                    return;
                }
                _writeCommand = value;
                RaisePropertyChanged(() => WriteCommand);
            }
        }


        /// <summary>
        /// Reads the four LED drive currents and stores them in channel order T365, S365, T420,
        /// S420. Nothing changes on a null reply.
        /// </summary>
        public async Task<bool> PtsaGetCurrent()
        {
            ushort[] result = await _sfcMaster.SP710GetPtsaCurrent();
            if (result == null)
            {
                Message += Environment.NewLine + "Get ptsa current failed!";
                return false;
            }
            else
            {
                PtsacT365 = result[0];
                PtsacS365 = result[1];
                PtsacT420 = result[2];
                PtsacS420 = result[3];
                Message += Environment.NewLine + "Get ptsa current success!";
                return true;
            }
        }
        /// <summary>
        /// Sends one channel's current as currently held in its property. The channel text must be
        /// exactly T365, S365, T420 or S420. Anything else is logged as a failure without
        /// contacting the device.
        /// </summary>
        public async Task<bool> PtsaSetCurrent(string Ch)
        {
            ushort newCur;
            if (Ch == "T365")
            {
                newCur = PtsacT365;
            }
            else if (Ch == "S365")
            {
                newCur = PtsacS365;
            }
            else if (Ch == "T420")
            {
                newCur = PtsacT420;
            }
            else if (Ch == "S420")
            {
                newCur = PtsacS420;
            }
            else
            {
                Message += Environment.NewLine + "Set " + Ch + " current failed!";
                return false;
            }
            bool rc = false;
            rc = await _sfcMaster.SetPtsaCurrent(Ch, newCur);
            if (!rc)
            {
                Message += Environment.NewLine + "Set " + Ch + " current failed!";
            }
            else
            {
                Message += Environment.NewLine + "Set " + Ch + " current success!";
            }
            return rc;
        }
        /// <summary>
        /// Searches for a drive current that puts one channel's AD reading inside its min..max
        /// window, setting the current on the device and reading the AD after each change. Example
        /// with start 1000, step 50 and window 2000..3000: AD 1800 raises the current to 1050, AD
        /// 3200 lowers it by 50, and AD 2500 ends the search. On success the current is stored in
        /// the channel property and written again through PtsaSetCurrent.
        /// </summary>
        public async Task<bool> PCPtsaAutoCurrent(string Ch)
        {
            ushort begin, step, max, min;
            ushort cur;
            ushort darkAD, currentAD;
            string flag = Ch;
            // Unknown channel text returns false without a message and without device access.
            switch (flag)
            {
                case "T365":
                    begin = PtsatAutoT365Start;
                    step = PtsatAutoT365Step;
                    max = PtsatAutoT365Max;
                    min = PtsatAutoT365Min;
                    break;
                case "S365":
                    begin = PtsatAutoS365Start;
                    step = PtsatAutoS365Step;
                    max = PtsatAutoS365Max;
                    min = PtsatAutoS365Min;
                    break;
                case "T420":
                    begin = PtsatAutoT420Start;
                    step = PtsatAutoT420Step;
                    max = PtsatAutoT420Max;
                    min = PtsatAutoT420Min;
                    break;
                case "S420":
                    begin = PtsatAutoS420Start;
                    step = PtsatAutoS420Step;
                    max = PtsatAutoS420Max;
                    min = PtsatAutoS420Min;
                    break;
                default:
                    return false;
            }
            Message += Environment.NewLine + "Start " + Ch + "Auto current:";
            currentAD = 0;
            cur = begin;
            // The stop flag is cleared at the start, so a stop request made before this call has
            // no effect. PtsaStopAutoCurrent has to be triggered while the loop runs.
            PtsaStopAutoCurrentFlag = false;
            // Each pass checks the stop flag first, so a stop takes effect before the next current
            // is sent. The ushort casts below keep cur within 16 bits, and the loop ends on its
            // own only when cur equals 0xffff.
            while (cur < 0xffff)
            {
                if (PtsaStopAutoCurrentFlag)
                {
                    Message += Environment.NewLine + "Stop " + Ch + " auto current!";
                    return false;
                }
                if (!await _sfcMaster.SetPtsaCurrent(Ch, cur))
                {
                    Message += Environment.NewLine + "Set " + Ch + " current failed!";
                    return false;
                }
                ushort[] result = await _sfcMaster.PtsaReadAd();
                if (result == null)
                {
                    Message += Environment.NewLine + "Read AD failed!";
                    return false;
                }
                // PtsaReadAd returns eight values as dark/signal pairs: 0 and 1 for T365, 2 and 3
                // for S365, 4 and 5 for T420, 6 and 7 for S420. Only the signal value is compared
                // with the window; the dark value is just logged.
                if (Ch == "T365")
                {
                    currentAD = result[1];
                    darkAD = result[0];
                }
                else if (Ch == "S365")
                {
                    currentAD = result[3];
                    darkAD = result[2];
                }
                else if (Ch == "T420")
                {
                    currentAD = result[5];
                    darkAD = result[4];
                }
                else if (Ch == "S420")
                {
                    currentAD = result[7];
                    darkAD = result[6];
                }
                else
                {
                    currentAD = 0;
                    darkAD = 0;
                }
                Message += Environment.NewLine + "Cur: " + cur.ToString() + "； Dark:" + darkAD.ToString() + "; AD " + currentAD.ToString();
                // The window is inclusive at both ends, so AD exactly equal to min or max is
                // accepted.
                if (currentAD >= min && currentAD <= max)
                {
                    break;
                }
                else if (currentAD < min)
                {
                    cur = (ushort)(cur + step);
                }
                else
                {
                    cur = (ushort)(cur - step);
                }
            }

            // Re-checking the window tells a found current apart from a loop that ended at 0xffff.
            // Only a found current is stored and written.
            if (currentAD >= min && currentAD <= max)
            {
                Message += Environment.NewLine + Ch + "Auto current success!";
                if (Ch == "T365")
                {
                    PtsacT365 = cur;
                }
                else if (Ch == "S365")
                {
                    PtsacS365 = cur;
                }
                else if (Ch == "T420")
                {
                    PtsacT420 = cur;
                }
                else if (Ch == "S420")
                {
                    PtsacS420 = cur;
                }
                await PtsaSetCurrent(Ch);
            }
            // Only a device error, an unknown channel or a stop returns false from this method.
            return true;
        }
        private ReactiveCommand _ptsaGetCurCommand;
        public ReactiveCommand PtsaGetCurCommand
        {
            get { return _ptsaGetCurCommand; }
            set
            {
                if (Equals(_ptsaGetCurCommand, value))
                {
                    return;
                }
                _ptsaGetCurCommand = value;
                RaisePropertyChanged(() => PtsaGetCurCommand);
            }
        }
        private ReactiveCommand _ptsaSetCurCommand;
        public ReactiveCommand PtsaSetCurCommand
        {
            get { return _ptsaSetCurCommand; }
            set
            {
                if (Equals(_ptsaSetCurCommand, value))
                {
                    return;
                }
                _ptsaSetCurCommand = value;
                RaisePropertyChanged(() => PtsaSetCurCommand);
            }
        }
        private ReactiveCommand _ptsaPCAutoCurCommand;
        public ReactiveCommand PtsaPCAutoCurCommand
        {
            get { return _ptsaPCAutoCurCommand; }
            set
            {
                if (Equals(_ptsaPCAutoCurCommand, value))
                {
                    return;
                }
                _ptsaPCAutoCurCommand = value;
                RaisePropertyChanged(() => PtsaPCAutoCurCommand);
            }
        }

        /// <summary>
        /// Plain public field shared between PtsaStopAutoCurrent and the PCPtsaAutoCurrent loop. It
        /// raises no change notification.
        /// </summary>
        public bool PtsaStopAutoCurrentFlag;
        public void PtsaStopAutoCurrent()
        {
            PtsaStopAutoCurrentFlag = true;
        }
        private ReactiveCommand _ptsaStopPCAutoCurCommand;
        public ReactiveCommand PtsaStopPCAutoCurCommand
        {
            get { return _ptsaStopPCAutoCurCommand; }
            set
            {
                if (Equals(_ptsaStopPCAutoCurCommand, value))
                {
                    return;
                }
                _ptsaStopPCAutoCurCommand = value;
                RaisePropertyChanged(() => PtsaStopPCAutoCurCommand);
            }
        }


        /// <summary>
        /// Captures the four signal ADs for DI water, the odd indices of the PtsaReadAd reply, into
        /// PtsaCalDIAD. PtsaCalibrate, PtsaMeasureNO8 and PtsaCaculateT1 divide by these values.
        /// The logged table lists the dark value, the signal value and the present current for each
        /// channel.
        /// </summary>
        public async Task<bool> PtsaMeasureDI()
        {
            ushort[] result = await _sfcMaster.PtsaReadAd();
            if (result == null)
            {
                Message += Environment.NewLine + "Ptsa measure DI failed!";
                return false;
            }
            else
            {
                PtsaCalDIAD[0] = result[1];
                PtsaCalDIAD[1] = result[3];
                PtsaCalDIAD[2] = result[5];
                PtsaCalDIAD[3] = result[7];
                Message += Environment.NewLine + "Ptsa measure DI success!";
                Message += Environment.NewLine + "\tDark\tAD\tCurrent";
                Message += Environment.NewLine + "t365\t" + result[0].ToString() + "\t" + PtsaCalDIAD[0].ToString() + "\t" + PtsacT365.ToString();
                Message += Environment.NewLine + "s365\t" + result[2].ToString() + "\t" + PtsaCalDIAD[1].ToString() + "\t" + PtsacS365.ToString();
                Message += Environment.NewLine + "t420\t" + result[4].ToString() + "\t" + PtsaCalDIAD[2].ToString() + "\t" + PtsacT420.ToString();
                Message += Environment.NewLine + "s420\t" + result[6].ToString() + "\t" + PtsaCalDIAD[3].ToString() + "\t" + PtsacS420.ToString();
                return true;
            }
        }
        /// <summary>
        /// Same capture as PtsaMeasureDI but into PtsaCal100AD, the reading of the 100 ppb solution
        /// that PtsaCalibrate uses as numerator.
        /// </summary>
        public async Task<bool> PtsaMeasure100()
        {
            ushort[] result = await _sfcMaster.PtsaReadAd();
            if (result == null)
            {
                Message += Environment.NewLine + "Ptsa measure 100ppb failed!";
                return false;
            }
            else
            {
                PtsaCal100AD[0] = result[1];
                PtsaCal100AD[1] = result[3];
                PtsaCal100AD[2] = result[5];
                PtsaCal100AD[3] = result[7];
                Message += Environment.NewLine + "Ptsa measure 100ppb success!";
                Message += Environment.NewLine + "\tDark\tAD\tCurrent";
                Message += Environment.NewLine + "t365\t" + result[0].ToString() + "\t" + PtsaCal100AD[0].ToString() + "\t" + PtsacT365.ToString();
                Message += Environment.NewLine + "s365\t" + result[2].ToString() + "\t" + PtsaCal100AD[1].ToString() + "\t" + PtsacS365.ToString();
                Message += Environment.NewLine + "t420\t" + result[4].ToString() + "\t" + PtsaCal100AD[2].ToString() + "\t" + PtsacT420.ToString();
                Message += Environment.NewLine + "s420\t" + result[6].ToString() + "\t" + PtsaCal100AD[3].ToString() + "\t" + PtsacS420.ToString();
                return true;
            }
        }
        /// <summary>
        /// Computes the slope from the DI and 100 ppb captures together with the current PtsaT1 and
        /// PtsaT2, then writes it. Both captures are required: a zero AD in either array aborts
        /// with a prompt, which also prevents dividing by a zero DI value. A slope that comes out
        /// infinite or NaN is rejected before any write, for example when the S365 ratio g equals
        /// 1.
        /// </summary>
        public async Task<bool> PtsaCalibrate()
        {
            bool calFlag = true;
            for (int i = 0; i < 4; i++)
            {
                if (PtsaCalDIAD[i] == 0)
                {
                    calFlag = false;
                    break;
                }
            }
            if (!calFlag)
            {
                Message += Environment.NewLine + "Error! Please measure ptsa DI!";
                return false;
            }
            for (int i = 0; i < 4; i++)
            {
                if (PtsaCal100AD[i] == 0)
                {
                    calFlag = false;
                    break;
                }
            }
            if (!calFlag)
            {
                Message += Environment.NewLine + "Error! Please measure 100ppb solution";
                return false;
            }
            // Each ratio is sample AD over DI AD for one channel: a for T365, g for S365, k for
            // T420, h for S420. Example: 3000 over 2000 gives 1.5.
            float a = (float)PtsaCal100AD[0] / (float)PtsaCalDIAD[0];
            float g = (float)PtsaCal100AD[1] / (float)PtsaCalDIAD[1];
            float k = (float)PtsaCal100AD[2] / (float)PtsaCalDIAD[2];
            float h = (float)PtsaCal100AD[3] / (float)PtsaCalDIAD[3];
            decimal hw;
            hw = 1;
            string temp = SysHardVersion;
            temp = Regex.Replace(temp, @"[^\d.\d]", "");
            if (Regex.IsMatch(temp, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(temp, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal parsed))
            {
                hw = parsed;
            }
            // The formula depends on the parsed hardware version, and later checks override
            // earlier ones. Up to 1.5, both terms use h - 1; above 1.5, both use h. Above 1.65,
            // only the t2 term uses h - 1, and from 2.15 on both use h - 1 again. Example: "1.7"
            // takes the third form and "2.15" the fourth.
            if (hw <= (decimal)1.5)
            {
                PtsaCalSlope = (100.0f - PtsaT2 * (h - 1) / k) * (a + PtsaT1 * (h - 1)) / (g - 1);
            }
            else
            {
                PtsaCalSlope = (100.0f - PtsaT2 * h / k) * (a + PtsaT1 * h) / (g - 1);
            }
            if (hw > (decimal)1.65)
            {
                PtsaCalSlope = (float)(100.0 - PtsaT2 * (h - 1.0) / k) * (a + PtsaT1 * h) / (g - 1);
            }

            if (hw >= (decimal)2.15)
            {
                PtsaCalSlope = (float)((100.0 - PtsaT2 * (h - 1.0) / k) * (a + PtsaT1 * (h - 1.0)) / (g - 1.0));
            }
            if (Single.IsInfinity(PtsaCalSlope) || Single.IsNaN(PtsaCalSlope))
            {
                Message += Environment.NewLine + "Error! Slope: " + PtsaCalSlope.ToString();
                return false;
            }
            else
            {
                Message += Environment.NewLine + "Succes! Slope: " + PtsaCalSlope.ToString();
            }
            //Write slope
            await PtsaCalWriteSlope();
            return true;
        }
        /// <summary>
        /// First reads the device's own PTSA value through PtsaReadValue, then captures the NO.8
        /// solution ADs into PtsaCalNo8AD. It computes a value from the stored slope, t1 and t2 for
        /// comparison. PtsaCaculateT1 needs the captured ADs. The ratios divide by PtsaCalDIAD, so
        /// PtsaMeasureDI must have run; a zero there makes the logged value infinite or NaN.
        /// </summary>
        public async Task<bool> PtsaMeasureNO8()
        {
            Message += Environment.NewLine + "Measure NO8:";
            if (!await PtsaReadValue())
            {
                Message += Environment.NewLine + "Ptsa measure NO.8 solution failed!";
                return false;
            }
            ushort[] result = await _sfcMaster.PtsaReadAd();
            if (result == null)
            {
                Message += Environment.NewLine + "Ptsa measure NO.8 solution failed!";
                return false;
            }
            else
            {
                PtsaCalNo8AD[0] = result[1];
                PtsaCalNo8AD[1] = result[3];
                PtsaCalNo8AD[2] = result[5];
                PtsaCalNo8AD[3] = result[7];
                Message += Environment.NewLine + "Ptsa measure NO.8 solution success!";
                Message += Environment.NewLine + "\tDark\tAD\tCurrent";
                Message += Environment.NewLine + "t365\t" + result[0].ToString() + "\t" + PtsaCalNo8AD[0].ToString() + "\t" + PtsacT365.ToString();
                Message += Environment.NewLine + "s365\t" + result[2].ToString() + "\t" + PtsaCalNo8AD[1].ToString() + "\t" + PtsacS365.ToString();
                Message += Environment.NewLine + "t420\t" + result[4].ToString() + "\t" + PtsaCalNo8AD[2].ToString() + "\t" + PtsacT420.ToString();
                Message += Environment.NewLine + "s420\t" + result[6].ToString() + "\t" + PtsaCalNo8AD[3].ToString() + "\t" + PtsacS420.ToString();
                float a = (float)PtsaCalNo8AD[0] / (float)PtsaCalDIAD[0];
                float g = (float)PtsaCalNo8AD[1] / (float)PtsaCalDIAD[1];
                float k = (float)PtsaCalNo8AD[2] / (float)PtsaCalDIAD[2];
                float h = (float)PtsaCalNo8AD[3] / (float)PtsaCalDIAD[3];
                decimal hw;
                hw = 1;
                string temp = SysHardVersion;
                temp = Regex.Replace(temp, @"[^\d.\d]", "");
                if (Regex.IsMatch(temp, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(temp, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal parsed))
                {
                    hw = parsed;
                }
                float nv;
                // Uses the same version tiers as PtsaCalibrate, except that the last tier starts
                // strictly above 2.15, so exactly 2.15 uses the third form here.
                if (hw <= (decimal)1.5)
                {
                    nv = PtsaSlope * (g - 1) / (a + PtsaT1 * (h - 1)) + PtsaT2 * (h - 1) / k;
                }
                else
                {
                    nv = PtsaSlope * (g - 1) / (a + PtsaT1 * h) + PtsaT2 * h / k;
                }
                if (hw > (decimal)1.65)
                {
                    nv = PtsaSlope * (g - 1) / (a + PtsaT1 * h) + PtsaT2 * (h - 1) / k;
                }

                if (hw > (decimal)2.15)
                {
                    nv = PtsaSlope * (g - 1) / (a + PtsaT1 * (h - 1)) + PtsaT2 * (h - 1) / k;
                }
                // The computed value is only logged; nothing is stored or written.
                Message += Environment.NewLine + "Caculate value: " + nv.ToString();
                return true;
            }
        }
        /// <summary>
        /// Solves the same model for t1 so that the NO.8 capture would read PtsaNO8Value, then
        /// writes it through PtsaCalWriteT1 and returns that outcome. The NO.8 capture is checked
        /// here for zero ADs. The DI capture from PtsaMeasureDI is needed too but is not checked
        /// here.
        /// </summary>
        public async Task<bool> PtsaCaculateT1()
        {
            bool calFlag = true;
            for (int i = 0; i < 4; i++)
            {
                if (PtsaCalNo8AD[i] == 0)
                {
                    calFlag = false;
                    break;
                }
            }
            if (!calFlag)
            {
                Message += Environment.NewLine + "Error! Please measure NO.8 solution!";
                return false;
            }

            decimal hw;
            hw = 1;
            string temp = SysHardVersion;
            temp = Regex.Replace(temp, @"[^\d.\d]", "");
            if (Regex.IsMatch(temp, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(temp, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal parsed))
            {
                hw = parsed;
            }
            float a = (float)PtsaCalNo8AD[0] / (float)PtsaCalDIAD[0];
            float g = (float)PtsaCalNo8AD[1] / (float)PtsaCalDIAD[1];
            float k = (float)PtsaCalNo8AD[2] / (float)PtsaCalDIAD[2];
            float h = (float)PtsaCalNo8AD[3] / (float)PtsaCalDIAD[3];
            // A non-positive target is replaced by 100, and the replacement stays in the property.
            if (PtsaNO8Value <= 0)
            {
                PtsaNO8Value = 100.0f;
            }
            // Version tiers: up to 1.5 the result is divided by h - 1, above 1.5 by h, and above
            // 1.65 by h with h - 1 in the t2 term. Above 2.15 it is divided by h - 1. Example: h =
            // 1 makes the divisor zero in the first and last tiers, and the infinity check below
            // rejects that result.
            if (hw <= (decimal)1.5)
            {
                PtsaCalT1 = PtsaSlope * (g - 1) / (PtsaNO8Value - PtsaT2 * (h - 1) / k) - a;
                PtsaCalT1 = PtsaCalT1 / (h - 1);
            }
            else
            {
                PtsaCalT1 = PtsaSlope * (g - 1) / (PtsaNO8Value - PtsaT2 * h / k) - a;
                PtsaCalT1 = PtsaCalT1 / h;
            }
            if (hw > (decimal)1.65)
            {
                PtsaCalT1 = PtsaSlope * (g - 1) / (PtsaNO8Value - PtsaT2 * (h - 1) / k) - a;
                PtsaCalT1 = PtsaCalT1 / h;
            }

            if (hw > (decimal)2.15)
            {
                PtsaCalT1 = PtsaSlope * (g - 1) / (PtsaNO8Value - PtsaT2 * (h - 1) / k) - a;
                PtsaCalT1 = PtsaCalT1 / (h - 1);
            }
            if (Single.IsInfinity(PtsaCalT1) || Single.IsNaN(PtsaCalT1))
            {
                Message += Environment.NewLine + "Error! t1: " + PtsaCalT1.ToString();
                return false;
            }
            else
            {
                Message += Environment.NewLine + "Success! T1: " + PtsaCalT1.ToString();
            }
            return await PtsaCalWriteT1();
        }

        #endregion

        #region New version ptsa
        /// <summary>
        /// Packs the PTSA properties into an SP700PtsaParameter and writes it in one call. It
        /// returns the write outcome so SetPN350P and SetPN350N can retry.
        /// </summary>
        public async Task<bool> SetPtsaParametersNew()
        {
            // If the block was never read, reading it now fills every property below with device
            // values, so edits made before this call are lost. A failed read aborts the write.
            if (!PtsaNewFlag)
            {
                if (!await GetPtsaParametersNew())
                {
                    return false;
                }
            }
            SP700PtsaParameter para = new SP700PtsaParameter();
            para.f1 = PtsaSlope;
            para.t1 = PtsaT1;
            para.t2 = PtsaT2;
            para.t365Di = PtsaT365Di;
            para.s365Di = PtsaS365Di;
            para.t420Di = PtsaT420Di;
            para.s420Di = PtsaS420Di;
            para.cT365 = PtsacT365;
            para.cS365 = PtsacS365;
            para.cT420 = PtsacT420;
            para.cS420 = PtsacS420;
            para.Solution = PtsaSolution;
            para.MinRange = PtsaMinValue;
            para.MaxRange = PtsaMaxValue;
            para.ColorThreshold = PtsaColorThreshold;
            para.TurbThreshold = PtsaTurbThreshold;
            // Copies the product name into the fixed Name buffer and pads the rest with '\0', and
            // a name longer than the buffer is cut at its length. Example with a four-character
            // buffer: "AB" becomes A, B, '\0', '\0'.
            char[] chars = PtsaProductName.ToCharArray();
            for (int i = 0; i < para.Name.Length; i++)
            {
                if (i < chars.Length)
                {
                    para.Name[i] = chars[i];
                }
                else
                {
                    para.Name[i] = '\0';
                }
            }
            para.Ratio = PtsaProductFactor;
            para.CalResult = PtsaCalResult;
            para.S365SwitchGate = PtsaS365SwitchGate;
            para.t365d = Ptsat365d;
            para.s365d = Ptsas365d;
            para.t420d = Ptsat420d;
            para.s420d = Ptsas420d;
            para.s365dOff = Ptsas365dOff;
            if (await _sfcMaster.SetPtsaParameter(para))
            {
                Message += Environment.NewLine + "Write PTSA parameters sucess!";
                return true;
            }
            else
            {
                Message += Environment.NewLine + "Write PTSA parameters failed!";
                return false;
            }

        }
        /// <summary>
        /// Reads the newer PTSA block into the properties, trims the product name at its first NUL,
        /// and turns PtsaCalResult into the text in PtsaCalInfo. It returns false without a message
        /// when no master is available.
        /// </summary>
        public async Task<bool> GetPtsaParametersNew()
        {
            if (_sfcMaster == null)
            {
                return false;
            }
            SP700PtsaParameter result = await _sfcMaster.GetPtsaParameters();
            if (result == null)
            {
                Message += Environment.NewLine + "Read ptsa parameter failed!";

                return false;
            }
            else
            {
                Message += Environment.NewLine + "Read ptsa parameter success!";
                PtsaSlope = result.f1;
                PtsaT1 = result.t1;
                PtsaT2 = result.t2;
                PtsaT365Di = result.t365Di;
                PtsaS365Di = result.s365Di;
                PtsaT420Di = result.t420Di;
                PtsaS420Di = result.s420Di;
                PtsacT365 = result.cT365;
                PtsacS365 = result.cS365;
                PtsacT420 = result.cT420;
                PtsacS420 = result.cS420;
                PtsaSolution = result.Solution;
                PtsaMinValue = result.MinRange;
                PtsaMaxValue = result.MaxRange;
                PtsaColorThreshold = result.ColorThreshold;
                PtsaTurbThreshold = result.TurbThreshold;
                PtsaProductName = new string(result.Name);
                //remove extra '\0'
                int locate = PtsaProductName.IndexOf('\0');
                if (locate != -1)
                {
                    PtsaProductName = PtsaProductName.Substring(0, locate);
                }
                PtsaProductFactor = result.Ratio;
                PtsaCalResult = result.CalResult;
                PtsaS365SwitchGate = result.S365SwitchGate;

                Ptsat365d = result.t365d;
                Ptsas365d = result.s365d;
                Ptsat420d = result.t420d;
                Ptsas420d = result.s420d;
                Ptsas365dOff = result.s365dOff;
                // Codes 1 to 4 are logged and stored as text. Code 0 stores "Success" without
                // logging, and any other code leaves PtsaCalInfo as it was.
                if (PtsaCalResult == 1)
                {
                    Message += Environment.NewLine + "Below average slope value";
                    PtsaCalInfo = "Below average slope value";
                }
                else if (PtsaCalResult == 2)
                {
                    Message += Environment.NewLine + "Above average slope value";
                    PtsaCalInfo = "Above average slope value";
                }
                else if (PtsaCalResult == 3)
                {
                    Message += Environment.NewLine + "DI and solution too close";
                    PtsaCalInfo = "DI and solution too close";
                }
                else if (PtsaCalResult == 4)
                {
                    Message += Environment.NewLine + "Internal Parameter warning";
                    PtsaCalInfo = "Internal Parameter warning";
                }
                else if (PtsaCalResult == 0)
                {
                    PtsaCalInfo = "Success";
                }
                // Marks the block as loaded, so later writes skip the preliminary read.
                PtsaNewFlag = true; //If has been read, make it true
                return true;
            }
        }
        #endregion



        /// <summary>
        /// Lets the device run its own current adjustment. On the exact reply "Success!" it
        /// re-reads the parameters through GetParameters, which picks the block layout for the
        /// hardware.
        /// </summary>
        public async Task PtsaAutoCurrent()
        {
            string result = await _sfcMaster.PtsaAutoCurrent();
            Message += Environment.NewLine + "PTSA auto current " + result;
            if (result == "Success!")
            {
                await GetParameters();
            }
        }

        /// <summary>
        /// Logs one AD snapshot as dark value, signal value and present current for each channel,
        /// using the eight-value pair layout. Nothing is stored.
        /// </summary>
        public async Task PtsaReadAD()
        {
            ushort[] result = await _sfcMaster.PtsaReadAd();
            if (result != null)
            {
                Message += Environment.NewLine + "Read PTSA AD success!";
                Message += Environment.NewLine + "\tDark\tAD\tCurrent";
                Message += Environment.NewLine + "t365\t" + result[0].ToString() + "\t" + result[1].ToString() + "\t" + PtsacT365.ToString();
                Message += Environment.NewLine + "s365\t" + result[2].ToString() + "\t" + result[3].ToString() + "\t" + PtsacS365.ToString();
                Message += Environment.NewLine + "t420\t" + result[4].ToString() + "\t" + result[5].ToString() + "\t" + PtsacT420.ToString();
                Message += Environment.NewLine + "s420\t" + result[6].ToString() + "\t" + result[7].ToString() + "\t" + PtsacS420.ToString();
            }
            else
            {
                Message += Environment.NewLine + "Read PTSA AD failed!";
            }
        }
        /// <summary>
        /// Triggers one of ten advanced calibration points, numbered 0 to 9. The counter advances
        /// only on the reply "success" and wraps from 9 back to 0, so a failed point is retried on
        /// the next press. Example: after a success at point 9, the next press measures point 0.
        /// </summary>
        public async Task PtsaAdvCal()
        {
            if (PtsaAdvCalNum >= 10)
            {
                PtsaAdvCalNum = 0;
            }
            string result = await _sfcMaster.PtsaAdvCal(PtsaAdvCalNum);
            Message += Environment.NewLine + "PTSA advanced calibration of " + PtsaAdvCalNum.ToString() + " " + result + "!";
            if (result == "success")
            {
                PtsaAdvCalNum += 1;
                if (PtsaAdvCalNum >= 10)
                {
                    PtsaAdvCalNum = 0;
                }
            }
        }
        /// <summary>
        /// Logs the stored advanced calibration results four values per row (T365, S365, T420,
        /// S420) and copies them into PtsaAdvCalData for the CSV export. The row count is
        /// result.Length / 4, so values past the last full row are not logged. The copy takes the
        /// first 40 values, the size of PtsaAdvCalData.
        /// </summary>
        public async Task PtsaReadAdvCalResult()
        {
            ushort[] result = await _sfcMaster.PtsaReadAdvCalResult();
            if (result != null)
            {
                Message += Environment.NewLine + "Read Ptsa advance calibration result success!";
                Message += Environment.NewLine + "T365\tS365\tT420\tS420";
                for (int i = 0; i < (result.Length / 4); i++)
                {
                    Message += Environment.NewLine + result[4 * i].ToString() + "\t" + result[4 * i + 1].ToString() + "\t"
                        + result[4 * i + 2].ToString() + "\t" + result[4 * i + 3].ToString();
                }
                for (int i = 0; i < PtsaAdvCalData.Length; i++)
                {
                    PtsaAdvCalData[i] = result[i];
                }
            }
            else
            {
                Message += Environment.NewLine + "Read Ptsa advance calibration result failed!";
            }
        }
        /// <summary>
        /// Reads the advanced calibration results and fits slope, t1 and t2 with CMin over a
        /// 40-entry input. Writing is enabled only when Sum() lies in [0, 100) and gSlope is
        /// non-zero. Accepted values go to PtsaAdvCalF1, PtsaAdvCalT1 and PtsaAdvCalT2 for
        /// PtsaAdvCalWrite.
        /// </summary>
        public async Task PtsaAdvCalCaculate()
        {
            ushort[] result = await _sfcMaster.PtsaReadAdvCalResult();
            if (result != null)
            {
                Message += Environment.NewLine + "Read Ptsa advance calibration result success!";
                Message += Environment.NewLine + "T365\tS365\tT420\tS420";
                for (int i = 0; i < (result.Length / 4); i++)
                {
                    Message += Environment.NewLine + result[4 * i].ToString() + "\t" + result[4 * i + 1].ToString() + "\t"
                        + result[4 * i + 2].ToString() + "\t" + result[4 * i + 3].ToString();
                }
                for (int i = 0; i < PtsaAdvCalData.Length; i++)
                {
                    PtsaAdvCalData[i] = result[i];
                }
                // Entries beyond the reply's length stay 0 in the 40-entry input.
                double[] temp = new double[40];
                for (int i = 0; i < result.Length; i++)
                {
                    temp[i] = result[i];
                }
                CMin c = new CMin();

                int seriesNum;
                decimal hw;
                hw = 1;
                string version = SysHardVersion;
                version = Regex.Replace(version, @"[^\d.\d]", "");
                if (Regex.IsMatch(version, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(version, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal parsed))
                {
                    hw = parsed;
                }
                // Series selection by hardware version: below 1.55 series 1, below 1.65 series 2,
                // below 1.75 series 3, and below 1.85 series 4. Versions of 1.85 and above fall
                // back to series 3. Example: "1.8" picks series 4 and "2.0" picks series 3.
                if (hw < (decimal)1.55)
                {
                    seriesNum = c.modeSP710Serials1;
                }
                else if (hw < (decimal)1.65)
                {
                    seriesNum = c.modeSP710Serials2;
                }
                else if (hw < (decimal)1.75)
                {
                    seriesNum = c.modeSP710Serials3;
                }
                else if (hw < (decimal)1.85)
                {
                    seriesNum = c.modeSP710Serials4;
                }
                else {
                    seriesNum = c.modeSP710Serials3;
                }
                // A non-zero return from CMin.Ptsa is logged, but the method continues. An
                // exception is written to the console, and the fit values are still logged and
                // tested below.
                try
                {
                    if (c.Ptsa(seriesNum, temp) != 0)
                    {
                        Message += Environment.NewLine + "'cminpack_dll.dll' error";
                    }
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }

                Message += Environment.NewLine + "slope = " + c.gSlope.ToString() + ",\tt1 = " + c.gT1.ToString() + ",\tt2 = " + c.gT2.ToString();
                Message += Environment.NewLine + "残差 = " + c.Sum().ToString();
                double sum = c.Sum();
                // Acceptance test on the fit. A rejected fit clears PtsaAdvWriteEnable even if an
                // earlier fit was accepted, while PtsaAdvCalF1, T1 and T2 keep the earlier values.
                if (sum >= 0 && sum < 100 && c.gSlope != 0)
                {
                    PtsaAdvWriteEnable = true;
                    PtsaAdvCalF1 = c.gSlope;
                    PtsaAdvCalT1 = c.gT1;
                    PtsaAdvCalT2 = c.gT2;
                }
                else
                {
                    PtsaAdvWriteEnable = false;
                }
            }
            else
            {
                Message += Environment.NewLine + "Read Ptsa advance calibration result failed!";
            }
        }
        /// <summary>
        /// Variant of PtsaAdvCalCaculate that uses series 2 for every hardware version and ignores
        /// the return code of CMin.Ptsa. It accepts a fit when Sum() lies in [0, 300), with no
        /// check on the slope. Example: a sum of 150 is accepted here but rejected by
        /// PtsaAdvCalCaculate.
        /// </summary>
        public async Task PtsaAdvCalCaculateNew()
        {
            ushort[] result = await _sfcMaster.PtsaReadAdvCalResult();
            if (result != null)
            {
                Message += Environment.NewLine + "Read Ptsa  new advance calibration result success!";
                Message += Environment.NewLine + "T365\tS365\tT420\tS420";
                for (int i = 0; i < (result.Length / 4); i++)
                {
                    Message += Environment.NewLine + result[4 * i].ToString() + "\t" + result[4 * i + 1].ToString() + "\t"
                        + result[4 * i + 2].ToString() + "\t" + result[4 * i + 3].ToString();
                }
                for (int i = 0; i < PtsaAdvCalData.Length; i++)
                {
                    PtsaAdvCalData[i] = result[i];
                }
                double[] temp = new double[40];
                for (int i = 0; i < result.Length; i++)
                {
                    temp[i] = result[i];
                }
                CMin c = new CMin();
                c.Ptsa(c.modeSP710Serials2, temp);
                Message += Environment.NewLine + "slope = " + c.gSlope.ToString() + "'\tt1 = " + c.gT1.ToString() + "'\tt2 = " + c.gT2.ToString();
                Message += Environment.NewLine + "残差 = " + c.Sum().ToString();
                double sum = c.Sum();
                if (sum >= 0 && sum < 300)
                {
                    PtsaAdvCalF1 = c.gSlope;
                    PtsaAdvCalT1 = c.gT1;
                    PtsaAdvCalT2 = c.gT2;
                    PtsaAdvWriteEnable = true;
                }
                else
                {
                    PtsaAdvWriteEnable = false;
                }

            }
            else
            {
                Message += Environment.NewLine + "Read Ptsa new advance calibration result failed!";
            }
        }
        /// <summary>
        /// Writes PtsaAdvCalF1, PtsaAdvCalT1 and PtsaAdvCalT2 as left by the last accepted fit, and
        /// logs the master's reply text.
        /// </summary>
        public async Task PtsaAdvCalWrite()
        {
            string result = await _sfcMaster.PtsaWrtieAdvanceCalParameters(PtsaAdvCalF1, PtsaAdvCalT1, PtsaAdvCalT2);
            Message += Environment.NewLine + "PTSA advanced calibration parameters write " + result + "!";
            if (result == "success")
            {
                await _sfcMaster.GetParameters();
            }
        }


        /// <summary>
        /// Reads the device's current PTSA value. result[0] is a set of status bits: 1 color too
        /// high, 2 turbidity too high, 4 over range, 8 under range. Several bits can be set at
        /// once; 5 logs both color and over range. The value is still logged when status bits are
        /// set, and only a null reply returns false.
        /// </summary>
        public async Task<bool> PtsaReadValue()
        {
            ushort[] result = await _sfcMaster.PtsaReadValue();
            float d = 0.0f;
            if (result != null)
            {
                if (result[0] == 0)
                {
                    Message += Environment.NewLine + "Read PTSA value success!";
                }
                else
                {
                    if ((result[0] & 1) != 0)
                    {
                        Message += Environment.NewLine + "PTSA: color too high!";
                    }
                    if ((result[0] & 2) != 0)
                    {
                        Message += Environment.NewLine + "PTSA: turbidity too high!";
                    }
                    if ((result[0] & 4) != 0)
                    {
                        Message += Environment.NewLine + "PTSA: over range!";
                    }
                    if ((result[0] & 8) != 0)
                    {
                        Message += Environment.NewLine + "PTSA: under range!";
                    }
                }
                // result[2] and result[1] are combined into one float by ModbusUtility.GetSingle,
                // with result[2] passed as the first argument.
                d = global::Modbus.Utility.ModbusUtility.GetSingle(result[2], result[1]);
                Message += Environment.NewLine + "PTSA value: " + d.ToString() + " ppb.";
            }
            else
            {
                Message += Environment.NewLine + "Read PTSA value failed! Time out!";
                return false;
            }
            return true;
        }


        /// <summary>
        /// Stores each reading in a ten-slot ring buffer at PtsaRereadNum and then advances the
        /// index, wrapping from 9 to 0. Example: after eleven successful reads, slot 0 holds the
        /// eleventh value. A failed read leaves the index unchanged.
        /// </summary>
        public async Task PtsaReread()
        {
            // Resets an index of 10 or more, for instance one set through the bound property,
            // before it is used to index the array.
            if (PtsaRereadNum >= 10)
            {
                PtsaRereadNum = 0;
            }
            ushort[] result = await _sfcMaster.PtsaReadValue();
            if (result == null)
            {
                Message += Environment.NewLine + "Read PTSA value failed!";
            }
            else
            {
                Message += Environment.NewLine + "Read PTSA value sucess!";
                if ((result[0] & 1) != 0)
                {
                    Message += Environment.NewLine + "PTSA: color too high!";
                }
                if ((result[0] & 2) != 0)
                {
                    Message += Environment.NewLine + "PTSA: turbidity too high!";
                }
                if ((result[0] & 4) != 0)
                {
                    Message += Environment.NewLine + "PTSA: over range!";
                }
                if ((result[0] & 8) != 0)
                {
                    Message += Environment.NewLine + "PTSA: under range!";
                }
                float d = global::Modbus.Utility.ModbusUtility.GetSingle(result[2], result[1]);
                PtsaRereadValue[PtsaRereadNum] = d;
                Message += Environment.NewLine + "PTSA value[" + PtsaRereadNum.ToString() + "]: " + d.ToString() + "ppb";
                PtsaRereadNum += 1;
                if (PtsaRereadNum >= 10)
                {
                    PtsaRereadNum = 0;
                }
            }

        }

        /// <summary>
        /// Logs all ten slots, including the zeros in slots not yet filled.
        /// </summary>
        public void PtsaShowRereadValue()
        {
            Message += Environment.NewLine + "Ptsa values:";
            for (int i = 0; i < PtsaRereadValue.Length; i++)
            {
                Message += Environment.NewLine + i.ToString() + ":\t" + PtsaRereadValue[i].ToString() + "ppb";
            }
        }


        /// <summary>
        /// Asks the device to calibrate zero. result[0] == 0 means success, and result[1..4] hold
        /// the four DI values, which are only logged here and not copied into the Di properties.
        /// </summary>
        public async Task PtsaReadCalZeroValue()
        {
            ushort[] result = await _sfcMaster.PtsaCalZero();
            if (result != null)
            {
                if (result[0] == 0)
                {
                    Message += Environment.NewLine + "PTSA calibrate zero success!";
                }
                else
                {
                    Message += Environment.NewLine + "PTSA calibrate zero failed!";
                }
                Message += Environment.NewLine + "t365Di\ts365Di\tt420Di\ts420Di";
                Message += Environment.NewLine + result[1].ToString() + "\t" + result[2].ToString() + "\t" + result[3].ToString() + "\t" + result[4].ToString();
            }
            else
            {
                Message += Environment.NewLine + "Calibrate zero failed! No response! Time out!";
            }
        }
        /// <summary>
        /// Sends PtsaCalSolution as the calibration solution value; only the outcome is logged.
        /// </summary>
        public async Task PtsaSetCalSolution()
        {
            if (await _sfcMaster.PtsaSetCalSolution(PtsaCalSolution))
            {
                Message += Environment.NewLine + "Set calibrate solution success!";
            }
            else
            {
                Message += Environment.NewLine + "Set calibrate solution failed!";
            }
        }

        /// <summary>
        /// Reads the solution calibration outcome. result[0] == 0 means success, and GetParameters
        /// then refreshes the stored parameters. result[1..4] are logged as the four channel
        /// readings.
        /// </summary>
        public async Task PtsaReadCalSolution()
        {
            ushort[] result = await _sfcMaster.PtsaReadCalSolution();
            if (result != null)
            {
                if (result[0] == 0)
                {
                    Message += Environment.NewLine + "PTSA calibrate solution success!";
                    await GetParameters();
                }
                else
                {
                    Message += Environment.NewLine + "PTSA calibrate solution failed!";
                }
                Message += Environment.NewLine + "T365d\tS365d\tT420d\tS420d";
                Message += Environment.NewLine + result[1].ToString() + "\t" + result[2].ToString() + "\t" + result[3].ToString() + "\t" + result[4].ToString();
            }
            else
            {
                Message += Environment.NewLine + "PTSA calibrate solution failed! Time out.";
            }
        }

        /// <summary>
        /// Reads the product list, sets the status and button labels from EnableFlag, and clears
        /// and refills PtsaList so bindings on the existing list see the change. It returns false
        /// without a message when no master is available.
        /// </summary>
        public async Task<bool> GetPtsaList()
        {
            if (_sfcMaster == null)
            {
                return false;
            }
            SP350PtsaProductList result = await _sfcMaster.ReadPtsaList();
            if (result == null)
            {
                Message += Environment.NewLine + "Get PTSA product list failed!";
                return false;
            }
            else
            {
                // PtsaListPara ends up holding the object returned by the master, so SetPtsaList
                // later edits that same object.
                if (PtsaListPara == null)
                {
                    PtsaListPara = new SP350PtsaProductList();
                }
                PtsaListPara = result;
                // Only the marker 0x1122 counts as enabled. The button label always shows the
                // opposite action.
                if (PtsaListPara.EnableFlag == 0x1122)
                {
                    PtsaListStatus = "Enable";
                    PtsaListButton = "Disable";
                }
                else
                {
                    PtsaListStatus = "Disable";
                    PtsaListButton = "Enable";
                }
                PtsaListNum = PtsaListPara.Num;
                PtsaListSelectIndex = PtsaListPara.SelectIndex;
                if (PtsaList == null)
                {
                    PtsaList = new ReactiveUI.Legacy.ReactiveList<SP350PtsaList>();
                }
                PtsaList.Clear();
                // Copies at most Num entries and no more than the array holds, stopping at the
                // first null entry. Example: Num 5 with a three-entry array yields three rows.
                // Index records the row position.
                for (int i = 0; i < PtsaListPara.List.Length && i < PtsaListPara.Num; i++)
                {
                    if (PtsaListPara.List[i] == null)
                    {
                        break;
                    }
                    SP350PtsaList p = new SP350PtsaList();
                    p.Index = i;
                    p.Name = global::Modbus.Utility.ModbusUtility.ConvertCharToString(PtsaListPara.List[i].Name);
                    p.Factor = PtsaListPara.List[i].Factor;
                    PtsaList.Add(p);
                }
                Message += Environment.NewLine + "Get PTSA product list success!";
                PtsaListReadFlag = true;
                return true;
            }
        }
        /// <summary>
        /// Writes the list back from the UI rows and requires a prior GetPtsaList. The enable flag
        /// is written from PtsaListStatus, which only GetPtsaList sets, so the enable state written
        /// is the one last read.
        /// </summary>
        public async Task<bool> SetPtsaList()
        {
            if (!PtsaListReadFlag)
            {
                Message += Environment.NewLine + "Please read PTSA product list first!";
                return false;
            }
            if (_sfcMaster == null)
            {
                return false;
            }
            if (PtsaListStatus == "Enable")
            {
                PtsaListPara.EnableFlag = 0x1122;
            }
            else
            {
                PtsaListPara.EnableFlag = 0;
            }


            PtsaListPara.Num = PtsaListNum;
            PtsaListPara.SelectIndex = PtsaListSelectIndex;
            // The item array is rebuilt with PtsaListNum entries. If the UI list has fewer rows,
            // the extra entries stay null, and rows past PtsaListNum are dropped. Example: Num 4
            // with six rows writes the first four.
            PtsaListPara.List = new SP350PtsaProducItem[PtsaListPara.Num];
            for (int i = 0; i < PtsaListPara.Num && i < PtsaList.Count; i++)
            {
                PtsaListPara.List[i] = new SP350PtsaProducItem();
                PtsaListPara.List[i].sName = PtsaList[i].Name;
                // sName keeps the text, and Name receives it converted to a char array sized to
                // the new item's Name field.
                PtsaListPara.List[i].Name = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(PtsaList[i].Name, PtsaListPara.List[i].Name.Length);
                PtsaListPara.List[i].Factor = PtsaList[i].Factor;
            }
            if (!await _sfcMaster.WritePtsaList(PtsaListPara))
            {
                Message += Environment.NewLine + "Set PTSA product list failed!";
                return false;
            }
            else
            {
                Message += Environment.NewLine + "Set PTSA product list success!";
                // Re-reading after a successful write shows what the device actually stored.
                await GetPtsaList();
                return true;
            }
        }
        /// <summary>
        /// Toggles the device's enable flag relative to the last read value rather than the label,
        /// then re-reads the list. Writing 0 disables the list and writing 0x1122 enables it.
        /// </summary>
        public async Task<bool> SetPtsaListEnable()
        {
            if (!PtsaListReadFlag)
            {
                Message += Environment.NewLine + "Please read PTSA product list first!";
                return false;
            }
            if (_sfcMaster == null)
            {
                return false;
            }
            ushort state;
            if (PtsaListPara.EnableFlag == 0x1122)
            {
                state = 0;
            }
            else
            {
                state = 0x1122;
            }
            if (!await _sfcMaster.WritePtsalistEnableFlag(state))
            {
                Message += Environment.NewLine + "Set PTSA product list enable flag failed!";
                return false;
            }
            else
            {
                Message += Environment.NewLine + "Set PTSA product list enable flag success!";
                await GetPtsaList();
                return true;
            }
        }
        /// <summary>
        /// Asks the device to restore its default list and re-reads it on success. Unlike the other
        /// list writes, it needs no prior read.
        /// </summary>
        public async Task<bool> RestoreDefaultPtsaList()
        {
            if (_sfcMaster == null)
            {
                return false;
            }
            if (!await _sfcMaster.RestoreDefaultPtsaList())
            {
                Message += Environment.NewLine + "Restore PTSA product list failed!";
                return false;
            }
            else
            {
                Message += Environment.NewLine + "Restore PTSA product list success!";
                await GetPtsaList();
                return true;
            }
        }
        /// <summary>
        /// Starts the device's PTSA data test; the outcome is only logged.
        /// </summary>
        public async Task PtsaTestStart()
        {
            if (await _sfcMaster.PtsaStartTestData())
            {
                Message += Environment.NewLine + "Start ptsa data test success!";
            }
            else
            {
                Message += Environment.NewLine + "Start ptsa data test failed!";
            }
        }
        //Save ptsa info to csv.
        public void PtsaSaveInfo()
        {
            // Builds a CsvPtsaPara snapshot from the current properties, the advanced calibration
            // data and the ten reread values, then hands it to CsvPtsaInfoSave. Nothing is read
            // from the device first.
            CsvPtsaPara cspSave = new CsvPtsaPara();
            cspSave.PN = SysProductNumber;
            cspSave.SN = SysSerial;
            cspSave.MAC = _sfcMaster.macAddress;
            cspSave.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            cspSave.PtsaSlope = PtsaSlope;
            cspSave.PtsaT1 = PtsaT1;
            cspSave.PtsaT2 = PtsaT2;
            cspSave.PtsaAdvCalRsd = PtsaAdvCalRsd;
            cspSave.PtsaT365Di = PtsaT365Di;
            cspSave.PtsaS365Di = PtsaS365Di;
            cspSave.PtsaT420Di = PtsaT420Di;
            cspSave.PtsaS420Di = PtsaS420Di;
            cspSave.PtsacT365 = PtsacT365;
            cspSave.PtsacS365 = PtsacS365;
            cspSave.PtsacT420 = PtsacT420;
            cspSave.PtsacS420 = PtsacS420;
            cspSave.Ptsat365d = Ptsat365d;
            cspSave.Ptsas365d = Ptsas365d;
            cspSave.Ptsat420d = Ptsat420d;
            cspSave.ptsas420d = Ptsas420d;
            cspSave.PtsaCalInfo = PtsaCalInfo;
            cspSave.PtsaSolution = PtsaSolution;
            cspSave.PtsaMinValue = PtsaMinValue;
            cspSave.PtsaMaxValue = PtsaMaxValue;
            cspSave.PtsaColorThreshold = PtsaColorThreshold;
            cspSave.PtsaTurbThreshold = PtsaTurbThreshold;
            cspSave.PtsaProductName = PtsaProductName;
            cspSave.PtsaProductFactor = PtsaProductFactor;
            cspSave.PtsaCalResult = PtsaCalResult;
            cspSave.PtsaS365SwitchGate = PtsaS365SwitchGate;
            cspSave.Ptsat365d = Ptsat365d;
            cspSave.Ptsas365d = Ptsas365d;
            cspSave.Ptsat420d = Ptsat420d;
            cspSave.ptsas420d = Ptsas420d;
            // Copies all 40 advanced calibration values and all ten reread slots, so the CSV
            // object's arrays must be at least that long.
            for (int i = 0; i < PtsaAdvCalData.Length; i++)
            {
                cspSave.PtsaAdvCalData[i] = PtsaAdvCalData[i];
            }
            for (int i = 0; i < PtsaRereadValue.Length; i++)
            {
                cspSave.PtsaRereadValue[i] = PtsaRereadValue[i];
            }
            if (!CsvPtsaInfoSave(cspSave))
            {
                Message += Environment.NewLine + "Ptsa info save failed!";
                return;
            }
            Message += Environment.NewLine + "Ptsa info save success!";

        }

        /// <summary>
        /// Tunes t1 until the device's PTSA reading lands in PtsaEndPointMin..PtsaEndPointMax,
        /// writing each candidate through SetParameters and reading the value back. A reading below
        /// the window lowers t1 and a reading above it raises t1. The search stops when the window
        /// is hit, when the direction would reverse, when t1 leaves the range, or on a device
        /// error. Example: a reading of 95 lowers t1; a next reading of 101 stops the search,
        /// because raising would reverse direction.
        /// </summary>
        public async Task PtsaAutoSetT1()
        {
            int i = 1;
            Message += Environment.NewLine + "Start Auto Set t1 of Ptsa：";
            float t1 = Ptsat1Start;
            float step = Ptsat1Step;
            float min = Ptsat1Min;
            float max = Ptsat1Max;
            // The full parameter read first gives SetParameters a complete block, so only t1
            // changes between candidates.
            if (!await GetParameters())
            {
                Message += Environment.NewLine + "Failed!";
                return;
            }
            float value = 0.0f;
            // The direction is 0 before the first step, -1 after lowering t1 and +1 after raising
            // it.
            int direction = 0;
            while (t1 >= min && t1 <= max)
            {
                Message += Environment.NewLine + (i++).ToString() + ") t1 = " + t1.ToString();
                PtsaT1 = t1;
                if (!await SetParameters())
                {
                    return;
                }
                ushort[] result = await _sfcMaster.PtsaReadValue();
                if (result == null)
                {
                    Message += Environment.NewLine + "Read ptsa failed!";
                    return;
                }
                if (result[0] != 0)
                {
                    if ((result[0] & 1) != 0)
                    {
                        Message += Environment.NewLine + "PTSA: color too high!";
                    }
                    if ((result[0] & 2) != 0)
                    {
                        Message += Environment.NewLine + "PTSA: turbidity too high!";
                    }
                    if ((result[0] & 4) != 0)
                    {
                        Message += Environment.NewLine + "PTSA: over range!";
                    }
                    if ((result[0] & 8) != 0)
                    {
                        Message += Environment.NewLine + "PTSA: under range!";
                    }
                }
                value = global::Modbus.Utility.ModbusUtility.GetSingle(result[2], result[1]);
                Message += Environment.NewLine + "  PTSA = " + value.ToString();
                float previous = t1;
                if (value < PtsaEndPointMin)
                {
                    if (direction > 0)
                    {
                        break;
                    }
                    direction = -1;
                    t1 -= step;
                }
                else if (value > PtsaEndPointMax)
                {
                    if (direction < 0)
                    {
                        break;
                    }
                    direction = 1;
                    t1 += step;
                }
                else
                {
                    break;
                }
                // Stops the loop when a step leaves t1 unchanged, as a zero step would.
                if (t1 == previous)
                {
                    break;
                }
            }
            Message += Environment.NewLine + "Finished!";
            // Success is judged from the last reading only.
            if (value >= PtsaEndPointMin && value <= PtsaEndPointMax)
            {
                Message += Environment.NewLine + "Sucess!";
                return;
            }
            Message += Environment.NewLine + "Failed!";
        }

        /// <summary>
        /// Writes the eight originScmp and eight gainIndexV values as one block. It returns the
        /// outcome so the compensation routine can follow up with a measurement.
        /// </summary>
        public async Task<bool> SetPtsaParameters2()
        {
            SP710PtsaParameter2 para = new SP710PtsaParameter2();
            para.originScmp[0] = originScmp0;
            para.originScmp[1] = originScmp1;
            para.originScmp[2] = originScmp2;
            para.originScmp[3] = originScmp3;
            para.originScmp[4] = originScmp4;
            para.originScmp[5] = originScmp5;
            para.originScmp[6] = originScmp6;
            para.originScmp[7] = originScmp7;
            para.gainIndexV[0] = gainIndexV0;
            para.gainIndexV[1] = gainIndexV1;
            para.gainIndexV[2] = gainIndexV2;
            para.gainIndexV[3] = gainIndexV3;
            para.gainIndexV[4] = gainIndexV4;
            para.gainIndexV[5] = gainIndexV5;
            para.gainIndexV[6] = gainIndexV6;
            para.gainIndexV[7] = gainIndexV7;
            if (await _sfcMaster.SP710SetPtsaParameter2(para))
            {
                Message += Environment.NewLine + "Write PTSA parameters part 2 sucess!";
                return true;
            }
            else
            {
                Message += Environment.NewLine + "Write PTSA parameters part 2 failed!";
                return false;
            }
        }
        /// <summary>
        /// Reads the second PTSA block into the sixteen per-gain properties. It returns false
        /// without a message when no master is available.
        /// </summary>
        public async Task<bool> GetPtsaParameters2()
        {
            if (_sfcMaster == null)
            {
                return false;
            }
            SP710PtsaParameter2 result = await _sfcMaster.SP710GetPtsaParameters2();
            if (result == null)
            {
                Message += Environment.NewLine + "Read ptsa parameter part 2 failed!";
                return false;
            }
            Message += Environment.NewLine + "Read ptsa parameter part 2 success!";
            originScmp0 = result.originScmp[0];
            originScmp1 = result.originScmp[1];
            originScmp2 = result.originScmp[2];
            originScmp3 = result.originScmp[3];
            originScmp4 = result.originScmp[4];
            originScmp5 = result.originScmp[5];
            originScmp6 = result.originScmp[6];
            originScmp7 = result.originScmp[7];
            gainIndexV0 = result.gainIndexV[0];
            gainIndexV1 = result.gainIndexV[1];
            gainIndexV2 = result.gainIndexV[2];
            gainIndexV3 = result.gainIndexV[3];
            gainIndexV4 = result.gainIndexV[4];
            gainIndexV5 = result.gainIndexV[5];
            gainIndexV6 = result.gainIndexV[6];
            gainIndexV7 = result.gainIndexV[7];
            return true;
        }
        /// <summary>
        /// Recomputes the S365 compensation value for one gain stage so that the present sample
        /// would read solution. It refreshes the second block and reads the ADs. From the stored
        /// slope, t1, t2 and DI values it derives the S365 AD the model expects. It then shifts the
        /// stage's originScmp by the scaled AD difference, writes the block and measures once.
        /// Index 0..7 selects gains 1, 2, 5, 10, 20, 50, 100 and 200, and any other index uses 200.
        /// </summary>
        public async Task<bool> _PTSA2CompensationSet(float solution, int index)
        {
            float PGA = 200f;
            float originScmpOld = 1f;
            // Reading first means the fifteen other values written back are the device's own, not
            // older values still in the UI.
            if (!await GetPtsaParameters2())
            {
                return false;
            }
            float t365AD, s365AD, t420AD, s420AD;
            switch (index)
            {
                case 0:
                    PGA = 1f;
                    originScmpOld = originScmp0;
                    break;
                case 1:
                    PGA = 2f;
                    originScmpOld = originScmp1;
                    break;
                case 2:
                    PGA = 5f;
                    originScmpOld = originScmp2;
                    break;
                case 3:
                    PGA = 10f;
                    originScmpOld = originScmp3;
                    break;
                case 4:
                    PGA = 20f;
                    originScmpOld = originScmp4;
                    break;
                case 5:
                    PGA = 50f;
                    originScmpOld = originScmp5;
                    break;
                case 6:
                    PGA = 100f;
                    originScmpOld = originScmp6;
                    break;
                case 7:
                default:
                    PGA = 200f;
                    originScmpOld = originScmp7;
                    break;
            }
            Message += Environment.NewLine + "---------------------------------------------------------------";
            Message += Environment.NewLine + PGA.ToString() + "档开始测试调整补偿系数";
            Message += Environment.NewLine + "\r\n Step 1 - Read AD";
            ushort[] result = await _sfcMaster.PtsaReadAd();
            if (result != null)
            {
                Message += Environment.NewLine + "Read PTSA AD success!";
                Message += Environment.NewLine + "\tDark\tAD\tCurrent";
                Message += Environment.NewLine + "t365\t" + result[0].ToString() + "\t" + result[1].ToString() + "\t" + PtsacT365.ToString();
                Message += Environment.NewLine + "s365\t" + result[2].ToString() + "\t" + result[3].ToString() + "\t" + PtsacS365.ToString();
                Message += Environment.NewLine + "t420\t" + result[4].ToString() + "\t" + result[5].ToString() + "\t" + PtsacT420.ToString();
                Message += Environment.NewLine + "s420\t" + result[6].ToString() + "\t" + result[7].ToString() + "\t" + PtsacS420.ToString();
                t365AD = result[1];
                s365AD = result[3];
                t420AD = result[5];
                s420AD = result[7];
            }
            else
            {
                Message += Environment.NewLine + "Read PTSA AD failed!";
                Message += Environment.NewLine + "---------------------------------------------------------------";
                return false;
            }
            Message += Environment.NewLine + "S365旧的AD值： " + s365AD.ToString();
            Message += Environment.NewLine + "\r\n Step 2 - 根据solution计算新的AD值";
            float oldAD = s365AD;
            // Ratios of present signal to stored DI values for T365, T420 and S420. A zero DI
            // value makes the ratio infinite.
            float a = t365AD / PtsaT365Di;
            float k = t420AD / PtsaT420Di;
            float h = s420AD / PtsaS420Di;
            decimal hw;
            hw = 1;
            string version = SysHardVersion;
            version = Regex.Replace(version, @"[^\d.\d]", "");
            if (Regex.IsMatch(version, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(version, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal parsed))
            {
                hw = parsed;
            }
            float numerator, offset;
            // Up to 1.55 both terms use h - 1, and above 1.55 both use h. Above 1.65 the numerator
            // uses h and the offset uses h - 1.
            if (hw <= (decimal)1.55)
            {
                numerator = a + PtsaT1 * (h - 1);
                offset = PtsaT2 * (h - 1) / k;
            }
            else
            {
                numerator = a + PtsaT1 * h;
                offset = PtsaT2 * h / k;
            }
            if (hw > (decimal)1.65)
            {
                numerator = a + PtsaT1 * h;
                offset = PtsaT2 * (h - 1) / k;
            }
            // Inverts the S365 relation for the target: newAD = ((solution - offset) * numerator /
            // slope + 1) * S365Di. Example: solution 100, offset 0, numerator 2, slope 100 and
            // S365Di 2000 give (2 + 1) * 2000 = 6000.
            float newAD = ((solution - offset) * numerator / PtsaSlope + 1f) * PtsaS365Di;
            Message += Environment.NewLine + "S365新的AD值： " + newAD.ToString();
            Message += Environment.NewLine + "\r\n Step 3 - 计算新的补偿系数";
            // ratio = 200 / PGA scales an AD change to this stage, and the formula below equals
            // originScmpOld + (newAD - oldAD) / ratio. Example: PGA 50 gives ratio 4. With old AD
            // 4000, old value 900 and new AD 4400, the new value is 900 + 400 / 4 = 1000.
            float ratio = 200f / PGA;
            float newScmp = newAD / ratio - (oldAD / ratio - originScmpOld);
            Message += Environment.NewLine + "S365新的旧偿系数： " + originScmpOld.ToString();
            Message += Environment.NewLine + "S365新的补偿系数： " + newScmp.ToString();
            Message += Environment.NewLine + "\r\n Step 4 - 回写新的补偿系数";
            // Only the selected stage's property changes; the other seven keep the values just
            // read, so the write below changes one stage.
            switch (index)
            {
                case 0:
                    originScmp0 = newScmp;
                    break;
                case 1:
                    originScmp1 = newScmp;
                    break;
                case 2:
                    originScmp2 = newScmp;
                    break;
                case 3:
                    originScmp3 = newScmp;
                    break;
                case 4:
                    originScmp4 = newScmp;
                    break;
                case 5:
                    originScmp5 = newScmp;
                    break;
                case 6:
                    originScmp6 = newScmp;
                    break;
                case 7:
                default:
                    originScmp7 = newScmp;
                    break;
            }
            // When the write succeeds, the method returns the outcome of the follow-up
            // PtsaReadValue, so true means both the write and the measurement worked.
            if (await SetPtsaParameters2())
            {
                bool rc = await PtsaReadValue();
                Message += Environment.NewLine + "---------------------------------------------------------------";
                return rc;
            }
            Message += Environment.NewLine + "---------------------------------------------------------------";
            return false;
        }
        /// <summary>
        /// The six buttons cover stages 2 to 7 (gains 5 to 200), each passing its own target
        /// solution. Stages 0 and 1 have no command in this class.
        /// </summary>
        public async Task<bool> Ptsa2SetCompensationPGA200()
        {
            return await _PTSA2CompensationSet(Ptsa2Solution200PGA, 7);
        }
        public async Task<bool> Ptsa2SetCompensationPGA100()
        {
            return await _PTSA2CompensationSet(Ptsa2Solution100PGA, 6);
        }
        public async Task<bool> Ptsa2SetCompensationPGA50()
        {
            return await _PTSA2CompensationSet(Ptsa2Solution50PGA, 5);
        }
        public async Task<bool> Ptsa2SetCompensationPGA20()
        {
            return await _PTSA2CompensationSet(Ptsa2Solution20PGA, 4);
        }
        public async Task<bool> Ptsa2SetCompensationPGA10()
        {
            return await _PTSA2CompensationSet(Ptsa2Solution10PGA, 3);
        }
        public async Task<bool> Ptsa2SetCompensationPGA5()
        {
            return await _PTSA2CompensationSet(Ptsa2Solution5PGA, 2);
        }

        #region Variables
        private uint _sysProductNumber;
        /// <summary>
        /// Status words copied from the system block. They are plain fields, so the UI is not
        /// notified when they change.
        /// </summary>
        public ushort SysRunStatus;
        public ushort SysCommStatus;
        public ushort SysCalibStatus;
        public ushort SysConfigStatus;

        public uint SysProductNumber
        {
            get { return _sysProductNumber; }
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
            get { return _sysDeviceName; }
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
            get { return _sysSerial; }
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
            get { return _sysHardVersion; }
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
            get { return _sysSoftVersion; }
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
        /// Seven reserved words copied from the system block by GetSystemParameters.
        /// </summary>
        public ushort[] SysRsv = new ushort[7];
        public ushort SysIsBrarelia;

        private Visibility _isNewVer;
        /// <summary>
        /// Set only by GetSystemParameters; Visible means hardware 1.5 or newer. OnLoaded and
        /// SP350ParameterSave branch on it.
        /// </summary>
        public Visibility IsNewVer
        {
            get { return _isNewVer; }
            set
            {
                if (_isNewVer == value)
                {
                    return;
                }
                _isNewVer = value;
                RaisePropertyChanged(() => IsNewVer);
            }
        }
        private Visibility _isOldVer;
        /// <summary>
        /// Visible for hardware below 1.5. GetParameters reads the combined block only while this
        /// is Visible.
        /// </summary>
        public Visibility IsOldVer
        {
            get { return _isOldVer; }
            set
            {
                if (_isOldVer == value)
                {
                    return;
                }
                _isOldVer = value;
                RaisePropertyChanged(() => IsOldVer);
            }
        }
        private ushort _powerOffTime;
        /// <summary>
        /// Read on new hardware by GetSystemParameters. A zero read counts as a failure and leaves
        /// the value unchanged.
        /// </summary>
        public ushort PowerOffTime
        {
            get { return _powerOffTime; }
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

        private ushort _screenOffTime;
        public ushort ScreenOffTime
        {
            get { return _screenOffTime; }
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



        /// <summary>
        /// Header bytes of the combined block, read by GetParameters and written back unchanged by
        /// SetParameters.
        /// </summary>
        private byte isSysParameter;
        private byte rsv1;
        //Parameter setting
        private ushort _parameterVersion;
        private float _condTempCp;
        private float _condRg1;
        private float _condRg2;
        private float _condRg3;
        private float _condRg4;
        private float _condK;
        private float _condSampleRx1;
        private float _condSampleRx2;
        private float _condSampleRx3;
        private float _condSampleRx4;
        private float _condB;
        private float _condRlead;
        private float _condIntercept;
        private uint _condUserDefine;
        private ushort _condCalSolution;
        private float _cond2nPow;
        //ptsa
        private float _ptsaSlope;
        private float _ptsaT1;
        private float _ptsaT2;
        /// <summary>
        /// Part of the combined block's PTSA section, round-tripped by the read and write without
        /// change notification.
        /// </summary>
        public float PtsaP1;
        public float PtsaP2;
        private ushort _ptsaT365Di;
        private ushort _ptsaS365Di;
        private ushort _ptsaT420Di;
        private ushort _ptsaS420Di;
        private ushort _ptsaAverNum;
        private ushort _ptsacT365;
        private ushort _ptsacS365;
        private ushort _ptsacT420;
        private ushort _ptsacS420;
        private ushort _ptsaSolution;
        private ushort _ptsaAutoT365Min;
        private ushort _ptsaAutoT365Max;
        private ushort _ptsaAutoS365Min;
        private ushort _ptsaAutoS365Max;
        private ushort _ptsaAutoT420Min;
        private ushort _ptsaAutoT420Max;
        private ushort _ptsaAutoS420Min;
        private ushort _ptsaAutoS420Max;
        public ushort PtsaRsv1;
        //temperature
        private float _temperatureK;
        private float _temperatureB;
        private float _temperatureRx;
        /// <summary>
        /// Eight reserved words of the combined block's second PTSA section, copied back on write.
        /// </summary>
        public ushort [] PtsaRsv2 = new ushort[8];
        private float _temperature2R0;
        private float _temperature2Rtda;
        private ushort[] Temperature2Rsv = new ushort[8];
        /// <summary>
        /// Ten-slot ring buffer filled by PtsaReread and exported by PtsaSaveInfo.
        /// </summary>
        public float[] PtsaRereadValue = new float[10];
        /// <summary>
        /// Auto-current search settings per channel, seeded from SP4xx7xx_CommonPara. Each channel
        /// has a start current, a step and the inclusive AD window that PCPtsaAutoCurrent aims for.
        /// </summary>
        private ushort _ptsatAutoT365Start = SP4xx7xx_CommonPara.PTSA_Ct365Start;
        private ushort _ptsatAutoT365Step = SP4xx7xx_CommonPara.PTSA_Ct365Step;
        private ushort _ptsatAutoT365Max = SP4xx7xx_CommonPara.PTSA_T365dMax;
        private ushort _ptsatAutoT365Min = SP4xx7xx_CommonPara.PTSA_T365dMin;

        private ushort _ptsatAutoS365Start = SP4xx7xx_CommonPara.PTSA_Cs365Start;
        private ushort _ptsatAutoS365Step = SP4xx7xx_CommonPara.PTSA_Cs365Step;
        private ushort _ptsatAutoS365Max = SP4xx7xx_CommonPara.PTSA_S365dMax;
        private ushort _ptsatAutoS365Min = SP4xx7xx_CommonPara.PTSA_S365dMin;

        private ushort _ptsatAutoT420Start = SP4xx7xx_CommonPara.PTSA_Ct420Start;
        private ushort _ptsatAutoT420Step = SP4xx7xx_CommonPara.PTSA_Ct420Step;
        private ushort _ptsatAutoT420Max = SP4xx7xx_CommonPara.PTSA_T420dMax;
        private ushort _ptsatAutoT420Min = SP4xx7xx_CommonPara.PTSA_T420dMin;

        private ushort _ptsatAutoS420Start = SP4xx7xx_CommonPara.PTSA_Cs420Start;
        private ushort _ptsatAutoS420Step = SP4xx7xx_CommonPara.PTSA_Cs420Step;
        private ushort _ptsatAutoS420Max = SP4xx7xx_CommonPara.PTSA_S420dMax;
        private ushort _ptsatAutoS420Min = SP4xx7xx_CommonPara.PTSA_S420dMin;

        /// <summary>
        /// Signal ADs captured for DI, the 100 ppb solution and the NO.8 solution, in channel order
        /// T365, S365, T420, S420. Zero means not yet measured, which is what the calibration
        /// checks look for.
        /// </summary>
        public ushort[] PtsaCalDIAD = new ushort[4];
        public ushort[] PtsaCal100AD = new ushort[4];
        public ushort[] PtsaCalNo8AD = new ushort[4];
        /// <summary>
        /// Target value for PtsaCaculateT1, starting at 100.
        /// </summary>
        private float _ptsaNO8Value=100.0f;

        private string _ptsaName;
        private float _ptsaFactor;
        /// <summary>
        /// 0 or 1, mapped to and from the stored name flag by GetParameters and SetParameters.
        /// </summary>
        private int _ptsaNameFlagIndex;
        /// <summary>
        /// Eleven reserved words round-tripped through the combined block.
        /// </summary>
        public ushort[] rsv2 = new ushort[11];
        /// <summary>
        /// Forty values, shown in the log as rows of four channels and exported by PtsaSaveInfo.
        /// </summary>
        public ushort[] PtsaAdvCalData = new ushort[40];    //ptsa advanced calibration data

        #endregion
        #region Properties

        private ReactiveCommand _ptsaAutoCurrentCommand;
        public ReactiveCommand PtsaAutoCurrentCommand
        {
            get { return _ptsaAutoCurrentCommand; }
            set
            {
                if (Equals(_ptsaAutoCurrentCommand, value))
                {
                    return;
                }
                _ptsaAutoCurrentCommand = value;
                RaisePropertyChanged(() => PtsaAutoCurrentCommand);
            }
        }
        private ReactiveCommand _ptsaReadAdCommand;
        public ReactiveCommand PtsaReadAdCommand
        {
            get { return _ptsaReadAdCommand; }
            set
            {
                if (Equals(_ptsaReadAdCommand, value))
                {
                    return;
                }
                _ptsaReadAdCommand = value;
                RaisePropertyChanged(() => PtsaReadAdCommand);
            }
        }
        private ReactiveCommand _ptsaShieldCheckCommand;
        public ReactiveCommand PtsaShieldCheckCommand
        {
            get { return _ptsaShieldCheckCommand; }
            set
            {
                if (Equals(_ptsaShieldCheckCommand, value))
                {
                    return;
                }
                _ptsaShieldCheckCommand = value;
                RaisePropertyChanged(() => PtsaShieldCheckCommand);
            }
        }
        private ReactiveCommand _ptsaAdvCalCommand;
        public ReactiveCommand PtsaAdvCalCommand
        {
            get { return _ptsaAdvCalCommand; }
            set
            {
                if (Equals(_ptsaAdvCalCommand, value))
                {
                    return;
                }
                _ptsaAdvCalCommand = value;
                RaisePropertyChanged(() => PtsaAdvCalCommand);
            }
        }
        private ReactiveCommand _ptsaAdvCalReadCommand;
        public ReactiveCommand PtsaAdvCalReadCommand
        {
            get { return _ptsaAdvCalReadCommand; }
            set
            {
                if (Equals(_ptsaAdvCalReadCommand, value))
                {
                    return;
                }
                _ptsaAdvCalReadCommand = value;
                RaisePropertyChanged(() => PtsaAdvCalReadCommand);
            }
        }
        private ReactiveCommand _ptsaAdvCaculateCommand;
        public ReactiveCommand PtsaAdvCaculateCommand
        {
            get { return _ptsaAdvCaculateCommand; }
            set
            {
                if (Equals(_ptsaAdvCaculateCommand, value))
                {
                    return;
                }
                _ptsaAdvCaculateCommand = value;
                RaisePropertyChanged(() => PtsaAdvCaculateCommand);
            }
        }
        private ReactiveCommand _ptsaAdvCalWriteCommand;
        public ReactiveCommand PtsaAdvCalWriteCommand
        {
            get { return _ptsaAdvCalWriteCommand; }
            set
            {
                if (Equals(_ptsaAdvCalWriteCommand, value))
                {
                    return;
                }
                _ptsaAdvCalWriteCommand = value;
                RaisePropertyChanged(() => PtsaAdvCalWriteCommand);
            }
        }



        private ushort[] Cond2Rsv = new ushort[8];
        public ushort ParameterVersion
        {
            get { return _parameterVersion; }
            set
            {
                if (_parameterVersion == value)
                {
                    return;
                }

                _parameterVersion = value;
                RaisePropertyChanged(() => ParameterVersion);
            }
        }
        public float CondTempCp
        {
            get { return _condTempCp; }
            set
            {
                if (_condTempCp == value)
                {
                    return;
                }

                _condTempCp = value;
                RaisePropertyChanged(() => CondTempCp);
            }
        }
        public float CondRg1
        {
            get { return _condRg1; }
            set
            {
                if (_condRg1 == value)
                {
                    return;
                }

                _condRg1 = value;
                RaisePropertyChanged(() => CondRg1);
            }
        }
        public float CondRg2
        {
            get { return _condRg2; }
            set
            {
                if (_condRg2 == value)
                {
                    return;
                }

                _condRg2 = value;
                RaisePropertyChanged(() => CondRg2);
            }
        }
        public float CondRg3
        {
            get { return _condRg3; }
            set
            {
                if (_condRg3 == value)
                {
                    return;
                }

                _condRg3 = value;
                RaisePropertyChanged(() => CondRg3);
            }
        }
        public float CondRg4
        {
            get { return _condRg4; }
            set
            {
                if (_condRg4 == value)
                {
                    return;
                }

                _condRg4 = value;
                RaisePropertyChanged(() => CondRg4);
            }
        }
        public float CondK
        {
            get { return _condK; }
            set
            {
                if (_condK == value)
                {
                    return;
                }

                _condK = value;
                RaisePropertyChanged(() => CondK);
            }
        }
        public float CondSampleRx1
        {
            get { return _condSampleRx1; }
            set
            {
                if (_condSampleRx1 == value)
                {
                    return;
                }

                _condSampleRx1 = value;
                RaisePropertyChanged(() => CondSampleRx1);
            }
        }
        public float CondSampleRx2
        {
            get { return _condSampleRx2; }
            set
            {
                if (_condSampleRx2 == value)
                {
                    return;
                }

                _condSampleRx2 = value;
                RaisePropertyChanged(() => CondSampleRx2);
            }
        }
        public float CondSampleRx3
        {
            get { return _condSampleRx3; }
            set
            {
                if (_condSampleRx3 == value)
                {
                    return;
                }

                _condSampleRx3 = value;
                RaisePropertyChanged(() => CondSampleRx3);
            }
        }
        public float CondSampleRx4
        {
            get { return _condSampleRx4; }
            set
            {
                if (_condSampleRx4 == value)
                {
                    return;
                }

                _condSampleRx4 = value;
                RaisePropertyChanged(() => CondSampleRx4);
            }
        }
        public float CondB
        {
            get { return _condB; }
            set
            {
                if (_condB == value)
                {
                    return;
                }

                _condB = value;
                RaisePropertyChanged(() => CondB);
            }
        }
        public float CondRlead
        {
            get { return _condRlead; }
            set
            {
                if (_condRlead == value)
                {
                    return;
                }

                _condRlead = value;
                RaisePropertyChanged(() => CondRlead);
            }
        }
        public float CondIntercept
        {
            get { return _condIntercept; }
            set
            {
                if (_condIntercept == value)
                {
                    return;
                }

                _condIntercept = value;
                RaisePropertyChanged(() => CondIntercept);
            }
        }
        public uint CondUserDefine
        {
            get { return _condUserDefine; }
            set
            {
                if (_condUserDefine == value)
                {
                    return;
                }

                _condUserDefine = value;
                RaisePropertyChanged(() => CondUserDefine);
            }
        }
        public ushort CondCalSolution
        {
            get { return _condCalSolution; }
            set
            {
                if (_condCalSolution == value)
                {
                    return;
                }

                _condCalSolution = value;
                RaisePropertyChanged(() => CondCalSolution);
            }
        }
        public float Cond2nPow
        {
            get { return _cond2nPow; }
            set
            {
                if (_cond2nPow == value)
                {
                    return;
                }

                _cond2nPow = value;
                RaisePropertyChanged(() => Cond2nPow);
            }
        }

        //ptsa
        public float PtsaSlope
        {
            get { return _ptsaSlope; }
            set
            {
                if (_ptsaSlope == value)
                {
                    return;
                }

                _ptsaSlope = value;
                RaisePropertyChanged(() => PtsaSlope);
            }
        }
        public float PtsaT1
        {
            get { return _ptsaT1; }
            set
            {
                if (_ptsaT1 == value)
                {
                    return;
                }

                _ptsaT1 = value;
                RaisePropertyChanged(() => PtsaT1);
            }
        }
        public float PtsaT2
        {
            get { return _ptsaT2; }
            set
            {
                if (_ptsaT2 == value)
                {
                    return;
                }

                _ptsaT2 = value;
                RaisePropertyChanged(() => PtsaT2);
            }
        }
        public ushort PtsaT365Di
        {
            get { return _ptsaT365Di; }
            set
            {
                if (_ptsaT365Di == value)
                {
                    return;
                }

                _ptsaT365Di = value;
                RaisePropertyChanged(() => PtsaT365Di);
            }
        }
        public ushort PtsaS365Di
        {
            get { return _ptsaS365Di; }
            set
            {
                if (_ptsaS365Di == value)
                {
                    return;
                }

                _ptsaS365Di = value;
                RaisePropertyChanged(() => PtsaS365Di);
            }
        }
        public ushort PtsaT420Di
        {
            get { return _ptsaT420Di; }
            set
            {
                if (_ptsaT420Di == value)
                {
                    return;
                }

                _ptsaT420Di = value;
                RaisePropertyChanged(() => PtsaT420Di);
            }
        }
        public ushort PtsaS420Di
        {
            get { return _ptsaS420Di; }
            set
            {
                if (_ptsaS420Di == value)
                {
                    return;
                }

                _ptsaS420Di = value;
                RaisePropertyChanged(() => PtsaS420Di);
            }
        }
        public ushort PtsaAverNum
        {
            get { return _ptsaAverNum; }
            set
            {
                if (_ptsaAverNum == value)
                {
                    return;
                }

                _ptsaAverNum = value;
                RaisePropertyChanged(() => PtsaAverNum);
            }
        }
        public ushort PtsacT365
        {
            get { return _ptsacT365; }
            set
            {
                if (_ptsacT365 == value)
                {
                    return;
                }

                _ptsacT365 = value;
                RaisePropertyChanged(() => PtsacT365);
            }
        }
        public ushort PtsacS365
        {
            get { return _ptsacS365; }
            set
            {
                if (_ptsacS365 == value)
                {
                    return;
                }

                _ptsacS365 = value;
                RaisePropertyChanged(() => PtsacS365);
            }
        }
        public ushort PtsacT420
        {
            get { return _ptsacT420; }
            set
            {
                if (_ptsacT420 == value)
                {
                    return;
                }

                _ptsacT420 = value;
                RaisePropertyChanged(() => PtsacT420);
            }
        }
        public ushort PtsacS420
        {
            get { return _ptsacS420; }
            set
            {
                if (_ptsacS420 == value)
                {
                    return;
                }

                _ptsacS420 = value;
                RaisePropertyChanged(() => PtsacS420);
            }
        }
        /// <summary>
        /// Stored calibration solution value, round-tripped through both PTSA layouts. It is
        /// separate from PtsaCalSolution, which is what PtsaSetCalSolution sends.
        /// </summary>
        public ushort PtsaSolution
        {
            get { return _ptsaSolution; }
            set
            {
                if (_ptsaSolution == value)
                {
                    return;
                }

                _ptsaSolution = value;
                RaisePropertyChanged(() => PtsaSolution);
            }
        }
        public ushort PtsaAutoT365Min
        {
            get { return _ptsaAutoT365Min; }
            set
            {
                if (_ptsaAutoT365Min == value)
                {
                    return;
                }

                _ptsaAutoT365Min = value;
                RaisePropertyChanged(() => PtsaAutoT365Min);
            }
        }
        public ushort PtsaAutoT365Max
        {
            get { return _ptsaAutoT365Max; }
            set
            {
                if (_ptsaAutoT365Max == value)
                {
                    return;
                }

                _ptsaAutoT365Max = value;
                RaisePropertyChanged(() => PtsaAutoT365Max);
            }
        }
        public ushort PtsaAutoS365Min
        {
            get { return _ptsaAutoS365Min; }
            set
            {
                if (_ptsaAutoS365Min == value)
                {
                    return;
                }

                _ptsaAutoS365Min = value;
                RaisePropertyChanged(() => PtsaAutoS365Min);
            }
        }
        public ushort PtsaAutoS365Max
        {
            get { return _ptsaAutoS365Max; }
            set
            {
                if (_ptsaAutoS365Max == value)
                {
                    return;
                }

                _ptsaAutoS365Max = value;
                RaisePropertyChanged(() => PtsaAutoS365Max);
            }
        }
        public ushort PtsaAutoT420Min
        {
            get { return _ptsaAutoT420Min; }
            set
            {
                if (_ptsaAutoT420Min == value)
                {
                    return;
                }

                _ptsaAutoT420Min = value;
                RaisePropertyChanged(() => PtsaAutoT420Min);
            }
        }
        public ushort PtsaAutoT420Max
        {
            get { return _ptsaAutoT420Max; }
            set
            {
                if (_ptsaAutoT420Max == value)
                {
                    return;
                }

                _ptsaAutoT420Max = value;
                RaisePropertyChanged(() => PtsaAutoT420Max);
            }
        }
        public ushort PtsaAutoS420Min
        {
            get { return _ptsaAutoS420Min; }
            set
            {
                if (_ptsaAutoS420Min == value)
                {
                    return;
                }

                _ptsaAutoS420Min = value;
                RaisePropertyChanged(() => PtsaAutoS420Min);
            }
        }
        public ushort PtsaAutoS420Max
        {
            get { return _ptsaAutoS420Max; }
            set
            {
                if (_ptsaAutoS420Max == value)
                {
                    return;
                }

                _ptsaAutoS420Max = value;
                RaisePropertyChanged(() => PtsaAutoS420Max);
            }
        }

        /// <summary>
        /// Name text of the combined block, converted to and from a char array by ModbusUtility.
        /// </summary>
        public string PtsaName
        {
            get { return _ptsaName; }
            set
            {
                if (string.Equals(_ptsaName, value, StringComparison.Ordinal))
                {
                    return;

                }
                _ptsaName = value;
                RaisePropertyChanged(() => PtsaName);
            }
        }
        public float PtsaFactor
        {
            get { return _ptsaFactor; }
            set
            {
                if (_ptsaFactor == value)
                {
                    return;
                }
                _ptsaFactor = value;
                RaisePropertyChanged(() => PtsaFactor);
            }
        }
        public int PtsaNameFlagIndex
        {
            get { return _ptsaNameFlagIndex; }
            set
            {
                if (_ptsaNameFlagIndex == value)
                {
                    return;
                }
                _ptsaNameFlagIndex = value;
                RaisePropertyChanged(() => PtsaNameFlagIndex);
            }
        }

        private ReactiveCommand _ptsaMeasureCommand;
        public ReactiveCommand PtsaMeasureCommand
        {
            get { return _ptsaMeasureCommand; }
            set
            {
                if (Equals(_ptsaMeasureCommand, value))
                {
                    return;
                }
                _ptsaMeasureCommand = value;
                RaisePropertyChanged(() => PtsaMeasureCommand);
            }
        }
        private ReactiveCommand _ptsaCalZeroCommand;
        public ReactiveCommand PtsaCalZeroCommand
        {
            get { return _ptsaCalZeroCommand; }
            set
            {
                if (Equals(_ptsaCalZeroCommand, value))
                {
                    return;
                }
                _ptsaCalZeroCommand = value;
                RaisePropertyChanged(() => PtsaCalZeroCommand);
            }
        }
        private ReactiveCommand _ptsaSetCalSolutionCommand;
        public ReactiveCommand PtsaSetCalSolutionCommand
        {
            get { return _ptsaSetCalSolutionCommand; }
            set
            {
                if (Equals(_ptsaSetCalSolutionCommand, value))
                {
                    return;
                }
                _ptsaSetCalSolutionCommand = value;
                RaisePropertyChanged(() => PtsaSetCalSolutionCommand);
            }
        }
        private ReactiveCommand _ptsaReadCalSolutionCommand;
        public ReactiveCommand PtsaReadCalSolutionCommand
        {
            get { return _ptsaReadCalSolutionCommand; }
            set
            {
                if (Equals(_ptsaReadCalSolutionCommand, value))
                {
                    return;
                }
                _ptsaReadCalSolutionCommand = value;
                RaisePropertyChanged(() => PtsaReadCalSolutionCommand);
            }
        }
        private float _ptsaCalSolution;
        public float PtsaCalSolution
        {
            get { return _ptsaCalSolution; }
            set
            {
                if (_ptsaCalSolution == value)
                {
                    return;
                }
                _ptsaCalSolution = value;
                RaisePropertyChanged(() => PtsaCalSolution);
            }
        }
        private float _ptsaMinValue;
        public float PtsaMinValue
        {
            get { return _ptsaMinValue; }
            set
            {
                if (_ptsaMinValue == value)
                {
                    return;
                }
                _ptsaMinValue = value;
                RaisePropertyChanged(() => PtsaMinValue);
            }
        }
        private float _ptsaMaxValue;
        public float PtsaMaxValue
        {
            get { return _ptsaMaxValue; }
            set
            {
                if (_ptsaMaxValue == value)
                {
                    return;
                }
                _ptsaMaxValue = value;
                RaisePropertyChanged(() => PtsaMaxValue);
            }
        }
        private float _ptsaColorThreshold;
        public float PtsaColorThreshold
        {
            get { return _ptsaColorThreshold; }
            set
            {
                if (_ptsaColorThreshold == value)
                {
                    return;
                }
                _ptsaColorThreshold = value;
                RaisePropertyChanged(() => PtsaColorThreshold);
            }
        }
        private float _ptsaTurbThreshold;
        public float PtsaTurbThreshold
        {
            get { return _ptsaTurbThreshold; }
            set
            {
                if (_ptsaTurbThreshold == value)
                {
                    return;
                }
                _ptsaTurbThreshold = value;
                RaisePropertyChanged(() => PtsaTurbThreshold);
            }
        }

        private string _ptsaProductName;
        public string PtsaProductName
        {
            get { return _ptsaProductName; }
            set
            {
                if (string.Equals(_ptsaProductName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _ptsaProductName = value;
                RaisePropertyChanged(() => PtsaProductName);
            }
        }
        private float _ptsaProductFactor;
        public float PtsaProductFactor
        {
            get { return _ptsaProductFactor; }
            set
            {
                if (_ptsaProductFactor == value)
                {
                    return;
                }

                _ptsaProductFactor = value;
                RaisePropertyChanged(() => PtsaProductFactor);
            }
        }
        /// <summary>
        /// Calibration result code from the newer PTSA block; GetPtsaParametersNew derives
        /// PtsaCalInfo from it.
        /// </summary>
        private ushort _ptsaCalResult;
        public ushort PtsaCalResult
        {
            get { return _ptsaCalResult; }
            set
            {
                if (_ptsaCalResult == value)
                {
                    return;
                }

                _ptsaCalResult = value;
                RaisePropertyChanged(() => PtsaCalResult);
            }
        }
        private ushort _ptsaS365SwitchGate;
        public ushort PtsaS365SwitchGate
        {
            get { return _ptsaS365SwitchGate; }
            set
            {
                if (_ptsaS365SwitchGate == value)
                {
                    return;
                }

                _ptsaS365SwitchGate = value;
                RaisePropertyChanged(() => PtsaS365SwitchGate);
            }
        }
        private ushort _ptsat365d;
        public ushort Ptsat365d
        {
            get { return _ptsat365d; }
            set
            {
                if (_ptsat365d == value)
                {
                    return;
                }

                _ptsat365d = value;
                RaisePropertyChanged(() => Ptsat365d);
            }
        }
        private ushort _ptsas365d;
        public ushort Ptsas365d
        {
            get { return _ptsas365d; }
            set
            {
                if (_ptsas365d == value)
                {
                    return;
                }

                _ptsas365d = value;
                RaisePropertyChanged(() => Ptsas365d);
            }
        }
        private ushort _ptsat420d;
        public ushort Ptsat420d
        {
            get { return _ptsat420d; }
            set
            {
                if (_ptsat420d == value)
                {
                    return;
                }

                _ptsat420d = value;
                RaisePropertyChanged(() => Ptsat420d);
            }
        }
        private ushort _ptsas420d;
        public ushort Ptsas420d
        {
            get { return _ptsas420d; }
            set
            {
                if (_ptsas420d == value)
                {
                    return;
                }

                _ptsas420d = value;
                RaisePropertyChanged(() => Ptsas420d);
            }
        }
        private float _ptsas365dOff;
        public float Ptsas365dOff
        {
            get { return _ptsas365dOff; }
            set
            {
                if (_ptsas365dOff == value)
                {
                    return;
                }

                _ptsas365dOff = value;
                RaisePropertyChanged(() => Ptsas365dOff);
            }
        }
        /// <summary>
        /// Next slot for PtsaReread, kept in 0..9 by wrapping.
        /// </summary>
        private ushort _ptsaRereadNum;
        public ushort PtsaRereadNum
        {
            get { return _ptsaRereadNum; }
            set
            {
                if (_ptsaRereadNum == value)
                {
                    return;
                }

                _ptsaRereadNum = value;
                RaisePropertyChanged(() => PtsaRereadNum);
            }
        }
        private ReactiveCommand _ptsaReadCommand;
        public ReactiveCommand PtsaReadCommand
        {
            get { return _ptsaReadCommand; }
            set
            {
                if (Equals(_ptsaReadCommand, value))
                {
                    return;
                }
                _ptsaReadCommand = value;
                RaisePropertyChanged(() => PtsaReadCommand);
            }
        }
        private ReactiveCommand _ptsaWriteCommand;
        public ReactiveCommand PtsaWriteCommand
        {
            get { return _ptsaWriteCommand; }
            set
            {
                if (Equals(_ptsaWriteCommand, value))
                {
                    return;
                }
                _ptsaWriteCommand = value;
                RaisePropertyChanged(() => PtsaWriteCommand);
            }
        }
        private ReactiveCommand _ptsaAdvCaculateNewCommand;
        public ReactiveCommand PtsaAdvCaculateNewCommand
        {
            get { return _ptsaAdvCaculateNewCommand; }
            set
            {
                if (Equals(_ptsaAdvCaculateNewCommand, value))
                {
                    return;
                }
                _ptsaAdvCaculateNewCommand = value;
                RaisePropertyChanged(() => PtsaAdvCaculateNewCommand);
            }
        }
        private ReactiveCommand _ptsaRereadCommand;
        public ReactiveCommand PtsaRereadCommand
        {
            get { return _ptsaRereadCommand; }
            set
            {
                if (Equals(_ptsaRereadCommand, value))
                {
                    return;
                }
                _ptsaRereadCommand = value;
                RaisePropertyChanged(() => PtsaRereadCommand);
            }
        }
        private ReactiveCommand _ptsaShowRereadValueCommand;
        public ReactiveCommand PtsaShowRereadValueCommand
        {
            get { return _ptsaShowRereadValueCommand; }
            set
            {
                if (Equals(_ptsaShowRereadValueCommand, value))
                {
                    return;
                }
                _ptsaShowRereadValueCommand = value;
                RaisePropertyChanged(() => PtsaShowRereadValueCommand);
            }
        }
        private ReactiveCommand _ptsaParaSaveCommand;
        public ReactiveCommand PtsaParaSaveCommand
        {
            get { return _ptsaParaSaveCommand; }
            set
            {
                if (Equals(_ptsaParaSaveCommand, value))
                {
                    return;
                }
                _ptsaParaSaveCommand = value;
                RaisePropertyChanged(() => PtsaParaSaveCommand);
            }
        }
        /// <summary>
        /// originScmp0 to originScmp7 hold the compensation value for gain stages 0 to 7 (gains 1
        /// to 200). They are set by the second-block read and by _PTSA2CompensationSet.
        /// </summary>
        public float originScmp0
        {
            get { return _originScmp0; }
            set
            {
                if (_originScmp0 == value)
                {
                    return;
                }

                _originScmp0 = value;
                RaisePropertyChanged(() => originScmp0);
            }
        }
        public float originScmp1
        {
            get { return _originScmp1; }
            set
            {
                if (_originScmp1 == value)
                {
                    return;
                }

                _originScmp1 = value;
                RaisePropertyChanged(() => originScmp1);
            }
        }
        public float originScmp2
        {
            get { return _originScmp2; }
            set
            {
                if (_originScmp2 == value)
                {
                    return;
                }

                _originScmp2 = value;
                RaisePropertyChanged(() => originScmp2);
            }
        }
        public float originScmp3
        {
            get { return _originScmp3; }
            set
            {
                if (_originScmp3 == value)
                {
                    return;
                }

                _originScmp3 = value;
                RaisePropertyChanged(() => originScmp3);
            }
        }
        public float originScmp4
        {
            get { return _originScmp4; }
            set
            {
                if (_originScmp4 == value)
                {
                    return;
                }

                _originScmp4 = value;
                RaisePropertyChanged(() => originScmp4);
            }
        }
        public float originScmp5
        {
            get { return _originScmp5; }
            set
            {
                if (_originScmp5 == value)
                {
                    return;
                }

                _originScmp5 = value;
                RaisePropertyChanged(() => originScmp5);
            }
        }
        public float originScmp6
        {
            get { return _originScmp6; }
            set
            {
                if (_originScmp6 == value)
                {
                    return;
                }

                _originScmp6 = value;
                RaisePropertyChanged(() => originScmp6);
            }
        }
        public float originScmp7
        {
            get { return _originScmp7; }
            set
            {
                if (_originScmp7 == value)
                {
                    return;
                }

                _originScmp7 = value;
                RaisePropertyChanged(() => originScmp7);
            }
        }
        /// <summary>
        /// gainIndexV0 to gainIndexV7 are per-stage values from the second PTSA block. This tab
        /// reads and writes them back but never computes them.
        /// </summary>
        public float gainIndexV0
        {
            get { return _gainIndexV0; }
            set
            {
                if (_gainIndexV0 == value)
                {
                    return;
                }

                _gainIndexV0 = value;
                RaisePropertyChanged(() => gainIndexV0);
            }
        }
        public float gainIndexV1
        {
            get { return _gainIndexV1; }
            set
            {
                if (_gainIndexV1 == value)
                {
                    return;
                }

                _gainIndexV1 = value;
                RaisePropertyChanged(() => gainIndexV1);
            }
        }
        public float gainIndexV2
        {
            get { return _gainIndexV2; }
            set
            {
                if (_gainIndexV2 == value)
                {
                    return;
                }

                _gainIndexV2 = value;
                RaisePropertyChanged(() => gainIndexV2);
            }
        }
        public float gainIndexV3
        {
            get { return _gainIndexV3; }
            set
            {
                if (_gainIndexV3 == value)
                {
                    return;
                }

                _gainIndexV3 = value;
                RaisePropertyChanged(() => gainIndexV3);
            }
        }
        public float gainIndexV4
        {
            get { return _gainIndexV4; }
            set
            {
                if (_gainIndexV4 == value)
                {
                    return;
                }

                _gainIndexV4 = value;
                RaisePropertyChanged(() => gainIndexV4);
            }
        }
        public float gainIndexV5
        {
            get { return _gainIndexV5; }
            set
            {
                if (_gainIndexV5 == value)
                {
                    return;
                }

                _gainIndexV5 = value;
                RaisePropertyChanged(() => gainIndexV5);
            }
        }
        public float gainIndexV6
        {
            get { return _gainIndexV6; }
            set
            {
                if (_gainIndexV6 == value)
                {
                    return;
                }

                _gainIndexV6 = value;
                RaisePropertyChanged(() => gainIndexV6);
            }
        }
        public float gainIndexV7
        {
            get { return _gainIndexV7; }
            set
            {
                if (_gainIndexV7 == value)
                {
                    return;
                }

                _gainIndexV7 = value;
                RaisePropertyChanged(() => gainIndexV7);
            }
        }
        private ReactiveCommand _ptsa2ReadCommand;
        public ReactiveCommand Ptsa2ReadCommand
        {
            get { return _ptsa2ReadCommand; }
            set
            {
                if (Equals(_ptsa2ReadCommand, value))
                {
                    return;
                }
                _ptsa2ReadCommand = value;
                RaisePropertyChanged(() => Ptsa2ReadCommand);
            }
        }
        private ReactiveCommand _ptsa2WriteCommand;
        public ReactiveCommand Ptsa2WriteCommand
        {
            get { return _ptsa2WriteCommand; }
            set
            {
                if (Equals(_ptsa2WriteCommand, value))
                {
                    return;
                }
                _ptsa2WriteCommand = value;
                RaisePropertyChanged(() => Ptsa2WriteCommand);
            }
        }
        private float _ptsa2Solution200PGA;
        /// <summary>
        /// Target solution for one gain stage, typed by the user and passed to
        /// _PTSA2CompensationSet by the matching command.
        /// </summary>
        public float Ptsa2Solution200PGA
        {
            get { return _ptsa2Solution200PGA; }
            set
            {
                if (_ptsa2Solution200PGA == value)
                {
                    return;
                }
                _ptsa2Solution200PGA = value;
                RaisePropertyChanged(() => Ptsa2Solution200PGA);
            }
        }
        private ReactiveCommand _ptsa2Set200PGACommand;
        public ReactiveCommand Ptsa2Set200PGACommand
        {
            get { return _ptsa2Set200PGACommand; }
            set
            {
                if (Equals(_ptsa2Set200PGACommand, value))
                {
                    return;
                }
                _ptsa2Set200PGACommand = value;
                RaisePropertyChanged(() => Ptsa2Set200PGACommand);
            }
        }
        private float _ptsa2Solution100PGA;
        public float Ptsa2Solution100PGA
        {
            get { return _ptsa2Solution100PGA; }
            set
            {
                if (_ptsa2Solution100PGA == value)
                {
                    return;
                }
                _ptsa2Solution100PGA = value;
                RaisePropertyChanged(() => Ptsa2Solution100PGA);
            }
        }
        private ReactiveCommand _ptsa2Set100PGACommand;
        public ReactiveCommand Ptsa2Set100PGACommand
        {
            get { return _ptsa2Set100PGACommand; }
            set
            {
                if (Equals(_ptsa2Set100PGACommand, value))
                {
                    return;
                }
                _ptsa2Set100PGACommand = value;
                RaisePropertyChanged(() => Ptsa2Set100PGACommand);
            }
        }
        private float _ptsa2Solution50PGA;
        public float Ptsa2Solution50PGA
        {
            get { return _ptsa2Solution50PGA; }
            set
            {
                if (_ptsa2Solution50PGA == value)
                {
                    return;
                }
                _ptsa2Solution50PGA = value;
                RaisePropertyChanged(() => Ptsa2Solution50PGA);
            }
        }
        private ReactiveCommand _ptsa2Set50PGACommand;
        public ReactiveCommand Ptsa2Set50PGACommand
        {
            get { return _ptsa2Set50PGACommand; }
            set
            {
                if (Equals(_ptsa2Set50PGACommand, value))
                {
                    return;
                }
                _ptsa2Set50PGACommand = value;
                RaisePropertyChanged(() => Ptsa2Set50PGACommand);
            }
        }
        private float _ptsa2Solution20PGA;
        public float Ptsa2Solution20PGA
        {
            get { return _ptsa2Solution20PGA; }
            set
            {
                if (_ptsa2Solution20PGA == value)
                {
                    return;
                }
                _ptsa2Solution20PGA = value;
                RaisePropertyChanged(() => Ptsa2Solution20PGA);
            }
        }
        private ReactiveCommand _ptsa2Set20PGACommand;
        public ReactiveCommand Ptsa2Set20PGACommand
        {
            get { return _ptsa2Set20PGACommand; }
            set
            {
                if (Equals(_ptsa2Set20PGACommand, value))
                {
                    return;
                }
                _ptsa2Set20PGACommand = value;
                RaisePropertyChanged(() => Ptsa2Set20PGACommand);
            }
        }
        private float _ptsa2Solution10PGA;
        public float Ptsa2Solution10PGA
        {
            get { return _ptsa2Solution10PGA; }
            set
            {
                if (_ptsa2Solution10PGA == value)
                {
                    return;
                }
                _ptsa2Solution10PGA = value;
                RaisePropertyChanged(() => Ptsa2Solution10PGA);
            }
        }
        private ReactiveCommand _ptsa2Set10PGACommand;
        public ReactiveCommand Ptsa2Set10PGACommand
        {
            get { return _ptsa2Set10PGACommand; }
            set
            {
                if (Equals(_ptsa2Set10PGACommand, value))
                {
                    return;
                }
                _ptsa2Set10PGACommand = value;
                RaisePropertyChanged(() => Ptsa2Set10PGACommand);
            }
        }
        private float _ptsa2Solution5PGA;
        public float Ptsa2Solution5PGA
        {
            get { return _ptsa2Solution5PGA; }
            set
            {
                if (_ptsa2Solution5PGA == value)
                {
                    return;
                }
                _ptsa2Solution5PGA = value;
                RaisePropertyChanged(() => Ptsa2Solution5PGA);
            }
        }
        private ReactiveCommand _ptsa2Set5PGACommand;
        public ReactiveCommand Ptsa2Set5PGACommand
        {
            get { return _ptsa2Set5PGACommand; }
            set
            {
                if (Equals(_ptsa2Set5PGACommand, value))
                {
                    return;
                }
                _ptsa2Set5PGACommand = value;
                RaisePropertyChanged(() => Ptsa2Set5PGACommand);
            }
        }
        /// <summary>
        /// Search window and step for PtsaAutoSetT1, seeded in the constructor.
        /// </summary>
        private float _ptsat1Start;
        private float _ptsat1Step;
        private float _ptsat1Max;
        private float _ptsat1Min;
        private float _ptsaEndPointMax;
        private float _ptsaEndPointMin;
        public float Ptsat1Start
        {
            get { return _ptsat1Start; }
            set
            {
                if (_ptsat1Start == value)
                {
                    return;
                }
                _ptsat1Start = value;
                RaisePropertyChanged(() => Ptsat1Start);
            }
        }
        public float Ptsat1Step
        {
            get { return _ptsat1Step; }
            set
            {
                if (_ptsat1Step == value)
                {
                    return;
                }
                _ptsat1Step = value;
                RaisePropertyChanged(() => Ptsat1Step);
            }
        }
        public float Ptsat1Max
        {
            get { return _ptsat1Max; }
            set
            {
                if (_ptsat1Max == value)
                {
                    return;
                }
                _ptsat1Max = value;
                RaisePropertyChanged(() => Ptsat1Max);
            }
        }
        public float Ptsat1Min
        {
            get { return _ptsat1Min; }
            set
            {
                if (_ptsat1Min == value)
                {
                    return;
                }
                _ptsat1Min = value;
                RaisePropertyChanged(() => Ptsat1Min);
            }
        }
        public float PtsaEndPointMax
        {
            get { return _ptsaEndPointMax; }
            set
            {
                if (_ptsaEndPointMax == value)
                {
                    return;
                }
                _ptsaEndPointMax = value;
                RaisePropertyChanged(() => PtsaEndPointMax);
            }
        }
        public float PtsaEndPointMin
        {
            get { return _ptsaEndPointMin; }
            set
            {
                if (_ptsaEndPointMin == value)
                {
                    return;
                }
                _ptsaEndPointMin = value;
                RaisePropertyChanged(() => PtsaEndPointMin);
            }
        }
        private ReactiveCommand _ptsaT1AutoSetCommand;
        public ReactiveCommand PtsaT1AutoSetCommand
        {
            get { return _ptsaT1AutoSetCommand; }
            set
            {
                if (Equals(_ptsaT1AutoSetCommand, value))
                {
                    return;
                }
                _ptsaT1AutoSetCommand = value;
                RaisePropertyChanged(() => PtsaT1AutoSetCommand);
            }
        }

        /// <summary>
        /// Public side of the auto-current settings. Edits take effect on the next
        /// PCPtsaAutoCurrent run for that channel.
        /// </summary>
        public ushort PtsatAutoT365Start
        {
            get { return _ptsatAutoT365Start; }
            set
            {
                if (_ptsatAutoT365Start == value)
                {
                    return;
                }
                _ptsatAutoT365Start = value;
                RaisePropertyChanged(() => PtsatAutoT365Start);
            }
        }
        public ushort PtsatAutoT365Step
        {
            get { return _ptsatAutoT365Step; }
            set
            {
                if (_ptsatAutoT365Step == value)
                {
                    return;
                }
                _ptsatAutoT365Step = value;
                RaisePropertyChanged(() => PtsatAutoT365Step);
            }
        }
        public ushort PtsatAutoT365Max
        {
            get { return _ptsatAutoT365Max; }
            set
            {
                if (_ptsatAutoT365Max == value)
                {
                    return;
                }
                _ptsatAutoT365Max = value;
                RaisePropertyChanged(() => PtsatAutoT365Max);
            }
        }
        public ushort PtsatAutoT365Min
        {
            get { return _ptsatAutoT365Min; }
            set
            {
                if (_ptsatAutoT365Min == value)
                {
                    return;
                }
                _ptsatAutoT365Min = value;
                RaisePropertyChanged(() => PtsatAutoT365Min);
            }
        }
        public ushort PtsatAutoS365Start
        {
            get { return _ptsatAutoS365Start; }
            set
            {
                if (_ptsatAutoS365Start == value)
                {
                    return;
                }
                _ptsatAutoS365Start = value;
                RaisePropertyChanged(() => PtsatAutoS365Start);
            }
        }
        public ushort PtsatAutoS365Step
        {
            get { return _ptsatAutoS365Step; }
            set
            {
                if (_ptsatAutoS365Step == value)
                {
                    return;
                }
                _ptsatAutoS365Step = value;
                RaisePropertyChanged(() => PtsatAutoS365Step);
            }
        }
        public ushort PtsatAutoS365Max
        {
            get { return _ptsatAutoS365Max; }
            set
            {
                if (_ptsatAutoS365Max == value)
                {
                    return;
                }
                _ptsatAutoS365Max = value;
                RaisePropertyChanged(() => PtsatAutoS365Max);
            }
        }
        public ushort PtsatAutoS365Min
        {
            get { return _ptsatAutoS365Min; }
            set
            {
                if (_ptsatAutoS365Min == value)
                {
                    return;
                }
                _ptsatAutoS365Min = value;
                RaisePropertyChanged(() => PtsatAutoS365Min);
            }
        }
        public ushort PtsatAutoT420Start
        {
            get { return _ptsatAutoT420Start; }
            set
            {
                if (_ptsatAutoT420Start == value)
                {
                    return;
                }
                _ptsatAutoT420Start = value;
                RaisePropertyChanged(() => PtsatAutoT420Start);
            }
        }
        public ushort PtsatAutoT420Step
        {
            get { return _ptsatAutoT420Step; }
            set
            {
                if (_ptsatAutoT420Step == value)
                {
                    return;
                }
                _ptsatAutoT420Step = value;
                RaisePropertyChanged(() => PtsatAutoT420Step);
            }
        }
        public ushort PtsatAutoT420Max
        {
            get { return _ptsatAutoT420Max; }
            set
            {
                if (_ptsatAutoT420Max == value)
                {
                    return;
                }
                _ptsatAutoT420Max = value;
                RaisePropertyChanged(() => PtsatAutoT420Max);
            }
        }
        public ushort PtsatAutoT420Min
        {
            get { return _ptsatAutoT420Min; }
            set
            {
                if (_ptsatAutoT420Min == value)
                {
                    return;
                }
                _ptsatAutoT420Min = value;
                RaisePropertyChanged(() => PtsatAutoT420Min);
            }
        }
        public ushort PtsatAutoS420Start
        {
            get { return _ptsatAutoS420Start; }
            set
            {
                if (_ptsatAutoS420Start == value)
                {
                    return;
                }
                _ptsatAutoS420Start = value;
                RaisePropertyChanged(() => PtsatAutoS420Start);
            }
        }
        public ushort PtsatAutoS420Step
        {
            get { return _ptsatAutoS420Step; }
            set
            {
                if (_ptsatAutoS420Step == value)
                {
                    return;
                }
                _ptsatAutoS420Step = value;
                RaisePropertyChanged(() => PtsatAutoS420Step);
            }
        }
        public ushort PtsatAutoS420Max
        {
            get { return _ptsatAutoS420Max; }
            set
            {
                if (_ptsatAutoS420Max == value)
                {
                    return;
                }
                _ptsatAutoS420Max = value;
                RaisePropertyChanged(() => PtsatAutoS420Max);
            }
        }
        public ushort PtsatAutoS420Min
        {
            get { return _ptsatAutoS420Min; }
            set
            {
                if (_ptsatAutoS420Min == value)
                {
                    return;
                }
                _ptsatAutoS420Min = value;
                RaisePropertyChanged(() => PtsatAutoS420Min);
            }
        }
        private ReactiveCommand _ptsaStartTestCommand;
        public ReactiveCommand PtsaStartTestCommand
        {
            get { return _ptsaStartTestCommand; }
            set
            {
                if (Equals(_ptsaStartTestCommand, value))
                {
                    return;
                }
                _ptsaStartTestCommand = value;
                RaisePropertyChanged(() => PtsaStartTestCommand);
            }
        }
        private ReactiveCommand _ptsaReadTestCommand;
        public ReactiveCommand PtsaReadTestCommand
        {
            get { return _ptsaReadTestCommand; }
            set
            {
                if (Equals(_ptsaReadTestCommand, value))
                {
                    return;
                }
                _ptsaReadTestCommand = value;
                RaisePropertyChanged(() => PtsaReadTestCommand);
            }
        }
        private ReactiveCommand _ptsatMeasureDICommand;
        public ReactiveCommand PtsatMeasureDICommand
        {
            get { return _ptsatMeasureDICommand; }
            set
            {
                if (Equals(_ptsatMeasureDICommand, value))
                {
                    return;
                }
                _ptsatMeasureDICommand = value;
                RaisePropertyChanged(() => PtsatMeasureDICommand);
            }
        }
        private ReactiveCommand _ptsatMeasure100Command;
        public ReactiveCommand PtsatMeasure100Command
        {
            get { return _ptsatMeasure100Command; }
            set
            {
                if (Equals(_ptsatMeasure100Command, value))
                {
                    return;
                }
                _ptsatMeasure100Command = value;
                RaisePropertyChanged(() => PtsatMeasure100Command);
            }
        }
        private ReactiveCommand _ptsatMeasureNO8Command;
        public ReactiveCommand PtsatMeasureNO8Command
        {
            get { return _ptsatMeasureNO8Command; }
            set
            {
                if (Equals(_ptsatMeasureNO8Command, value))
                {
                    return;
                }
                _ptsatMeasureNO8Command = value;
                RaisePropertyChanged(() => PtsatMeasureNO8Command);
            }
        }
        private ReactiveCommand _ptsaCalibrateCommand;
        public ReactiveCommand PtsaCalibrateCommand
        {
            get { return _ptsaCalibrateCommand; }
            set
            {
                if (Equals(_ptsaCalibrateCommand, value))
                {
                    return;
                }
                _ptsaCalibrateCommand = value;
                RaisePropertyChanged(() => PtsaCalibrateCommand);
            }
        }
        private ReactiveCommand _ptsaWriteSlopeCommand;
        public ReactiveCommand PtsaWriteSlopeCommand
        {
            get { return _ptsaWriteSlopeCommand; }
            set
            {
                if (Equals(_ptsaWriteSlopeCommand, value))
                {
                    return;
                }
                _ptsaWriteSlopeCommand = value;
                RaisePropertyChanged(() => PtsaWriteSlopeCommand);
            }
        }
        private ReactiveCommand _ptsatCaculateT1Command;
        public ReactiveCommand PtsatCaculateT1Command
        {
            get { return _ptsatCaculateT1Command; }
            set
            {
                if (Equals(_ptsatCaculateT1Command, value))
                {
                    return;
                }
                _ptsatCaculateT1Command = value;
                RaisePropertyChanged(() => PtsatCaculateT1Command);
            }
        }
        private ReactiveCommand _ptsatWriteT1Command;
        public ReactiveCommand PtsatWriteT1Command
        {
            get { return _ptsatWriteT1Command; }
            set
            {
                if (Equals(_ptsatWriteT1Command, value))
                {
                    return;
                }
                _ptsatWriteT1Command = value;
                RaisePropertyChanged(() => PtsatWriteT1Command);
            }
        }
        /// <summary>
        /// Results of PtsaCalibrate, PtsaCaculateT1 and the advanced fit. They are plain fields, so
        /// bindings are not notified when they change.
        /// </summary>
        public float PtsaCalSlope;
        public float PtsaCalT1;
        public float PtsaAdvCalF1;
        public float PtsaAdvCalT1;
        public float PtsaAdvCalT2;
        /// <summary>
        /// The target used by PtsaCaculateT1; a value of 0 or below is replaced by 100 there.
        /// </summary>
        public float PtsaNO8Value
        {
            get { return _ptsaNO8Value; }
            set
            {
                if (_ptsaNO8Value == value)
                {
                    return;
                }
                _ptsaNO8Value = value;
                RaisePropertyChanged(() => PtsaNO8Value);
            }
        }
        private ReactiveUI.Legacy.ReactiveList<SP350PtsaList> _ptsaList;
        /// <summary>
        /// Last list read from the device, null until GetPtsaList succeeds. This is why the list
        /// writes check PtsaListReadFlag first.
        /// </summary>
        public SP350PtsaProductList PtsaListPara;
        public ReactiveUI.Legacy.ReactiveList<SP350PtsaList> PtsaList
        {
            get { return _ptsaList; }
            set
            {
                if (Equals(_ptsaList, value))
                {
                    return;
                }

                _ptsaList = value;
                RaisePropertyChanged(() => PtsaList);
            }
        }
        private string _ptsaListStatus;
        /// <summary>
        /// Display text "Enable" or "Disable" set by GetPtsaList; SetPtsaList turns it back into
        /// the flag value.
        /// </summary>
        public string PtsaListStatus
        {
            get { return _ptsaListStatus; }
            set
            {
                if (string.Equals(_ptsaListStatus, value, StringComparison.Ordinal))
                {
                    return;
                }
                _ptsaListStatus = value;
                RaisePropertyChanged(() => PtsaListStatus);
            }
        }
        private ushort _ptsaListNum;
        /// <summary>
        /// Entry count that SetPtsaList writes; it also sizes the item array there.
        /// </summary>
        public ushort PtsaListNum
        {
            get { return _ptsaListNum; }
            set
            {
                if (_ptsaListNum == value)
                {
                    return;
                }

                _ptsaListNum = value;
                RaisePropertyChanged(() => PtsaListNum);
            }
        }
        private ushort _ptsaListSelectIndex;
        public ushort PtsaListSelectIndex
        {
            get { return _ptsaListSelectIndex; }
            set
            {
                if (_ptsaListSelectIndex == value)
                {
                    return;
                }

                _ptsaListSelectIndex = value;
                RaisePropertyChanged(() => PtsaListSelectIndex);
            }
        }
        private string _ptsaListButton;
        /// <summary>
        /// Label for the toggle action, always the opposite of PtsaListStatus after a read.
        /// </summary>
        public string PtsaListButton
        {
            get { return _ptsaListButton; }
            set
            {
                if (string.Equals(_ptsaListButton, value, StringComparison.Ordinal))
                {
                    return;
                }
                _ptsaListButton = value;
                RaisePropertyChanged(() => PtsaListButton);
            }
        }
        private ReactiveCommand _ptsaListEnableCommand;
        public ReactiveCommand PtsaListEnableCommand
        {
            get { return _ptsaListEnableCommand; }
            set
            {
                if (Equals(_ptsaListEnableCommand, value))
                {
                    return;
                }
                _ptsaListEnableCommand = value;
                RaisePropertyChanged(() => PtsaListEnableCommand);
            }
        }
        private ReactiveCommand _readPtsaListCommad;
        public ReactiveCommand ReadPtsaListCommad
        {
            get { return _readPtsaListCommad; }
            set
            {
                if (Equals(_readPtsaListCommad, value))
                {
                    return;
                }
                _readPtsaListCommad = value;
                RaisePropertyChanged(() => ReadPtsaListCommad);
            }
        }
        private ReactiveCommand _writePtsaListCommand;
        public ReactiveCommand WritePtsaListCommand
        {
            get { return _writePtsaListCommand; }
            set
            {
                if (Equals(_writePtsaListCommand, value))
                {
                    return;
                }
                _writePtsaListCommand = value;
                RaisePropertyChanged(() => WritePtsaListCommand);
            }
        }
        private ReactiveCommand _restoreDefaultPtsaListCommand;
        public ReactiveCommand RestoreDefaultPtsaListCommand
        {
            get { return _restoreDefaultPtsaListCommand; }
            set
            {
                if (Equals(_restoreDefaultPtsaListCommand, value))
                {
                    return;
                }
                _restoreDefaultPtsaListCommand = value;
                RaisePropertyChanged(() => RestoreDefaultPtsaListCommand);
            }
        }

        public float TemperatureK
        {
            get { return _temperatureK; }
            set
            {
                if (_temperatureK == value)
                {
                    return;
                }
                _temperatureK = value;
                RaisePropertyChanged(() => TemperatureK);
            }
        }
        public float TemperatureB
        {
            get { return _temperatureB; }
            set
            {
                if (_temperatureB == value)
                {
                    return;
                }
                _temperatureB = value;
                RaisePropertyChanged(() => TemperatureB);
            }
        }
        public float TemperatureRx
        {
            get { return _temperatureRx; }
            set
            {
                if (_temperatureRx == value)
                {
                    return;
                }
                _temperatureRx = value;
                RaisePropertyChanged(() => TemperatureRx);
            }
        }
        public float Temperature2R0
        {
            get { return _temperature2R0; }
            set
            {
                if (_temperature2R0 == value)
                {
                    return;
                }
                _temperature2R0 = value;
                RaisePropertyChanged(() => Temperature2R0);
            }
        }
        public float Temperature2Rtda
        {
            get { return _temperature2Rtda; }
            set
            {
                if (_temperature2Rtda == value)
                {
                    return;
                }
                _temperature2Rtda = value;
                RaisePropertyChanged(() => Temperature2Rtda);
            }
        }

        /// <summary>
        /// PtsaCalInfo holds the text for PtsaCalResult and is exported by both save methods.
        /// PtsaAdvCalRsd is exported by PtsaSaveInfo.
        /// </summary>
        public string PtsaCalInfo;
        public double PtsaAdvCalRsd;
        public int ConductivityResistorIndex
        {
            get { return _conductivityResistorIndex; }
            set
            {
                if (_conductivityResistorIndex == value)
                {
                    return;
                }

                _conductivityResistorIndex = value;
                RaisePropertyChanged(() => ConductivityResistorIndex);
            }
        }
        #endregion
        private bool _ptsaAdvWriteEnable;
        private ushort _ptsaAdvCalNum;
        private bool _isNewCal;
        private bool _isOldCal;
        private float _originScmp0;
        private float _originScmp1;
        private float _originScmp2;
        private float _originScmp3;
        private float _originScmp4;
        private float _originScmp5;
        private float _originScmp6;
        private float _originScmp7;
        private float _gainIndexV0;
        private float _gainIndexV1;
        private float _gainIndexV2;
        private float _gainIndexV3;
        private float _gainIndexV4;
        private float _gainIndexV5;
        private float _gainIndexV6;
        private float _gainIndexV7;
        private ReactiveCommand _conductivityCalResistorCommand;
        public ReactiveCommand ConductivityCalResistorCommand
        {
            get { return _conductivityCalResistorCommand; }
            set
            {
                if (Equals(_conductivityCalResistorCommand, value))
                {
                    return;
                }
                _conductivityCalResistorCommand = value;
                RaisePropertyChanged(() => ConductivityCalResistorCommand);
            }
        }

        private int _conductivityResistorIndex;
        private Visibility _isSupportUprage;
        /// <summary>
        /// Hidden for TCP devices and Visible otherwise, set once in the constructor.
        /// </summary>
        public Visibility isSupportUprage
        {
            get {   return _isSupportUprage; }
            set
            {
                if (_isSupportUprage == value)
                {
                    return;
                }

                _isSupportUprage = value;
                RaisePropertyChanged(() => isSupportUprage);
            }
        }

        /// <summary>
        /// Next advanced calibration point, 0..9, advanced by PtsaAdvCal only after a successful
        /// point.
        /// </summary>
        public ushort PtsaAdvCalNum
        {
            get { return _ptsaAdvCalNum; }
            set
            {
                if (_ptsaAdvCalNum == value)
                {
                    return;
                }
                _ptsaAdvCalNum = value;
                RaisePropertyChanged(() => PtsaAdvCalNum);
            }
        }
        /// <summary>
        /// True only after an advanced fit passes its acceptance test, and cleared by any fit that
        /// fails it.
        /// </summary>
        public bool PtsaAdvWriteEnable
        {
            get { return _ptsaAdvWriteEnable; }
            set
            {
                if (_ptsaAdvWriteEnable == value)
                {
                    return;
                }
                _ptsaAdvWriteEnable = value;
                RaisePropertyChanged(() => PtsaAdvWriteEnable);
            }
        }
        /// <summary>
        /// IsNewCal and IsOldCal both start true. GetSystemParameters sets new to true and old to
        /// false on new-version hardware, and leaves both unchanged on old hardware.
        /// </summary>
        public bool IsNewCal
        {
            get { return _isNewCal; }
            set
            {
                if (_isNewCal == value)
                {
                    return;
                }
                _isNewCal = value;
                RaisePropertyChanged(() => IsNewCal);
            }
        }
        public bool IsOldCal
        {
            get { return _isOldCal; }
            set
            {
                if (_isOldCal == value)
                {
                    return;
                }
                _isOldCal = value;
                RaisePropertyChanged(() => IsOldCal);
            }
        }
    }
} 
