/*
 * Backs a factory tab that drives a device through a Modbus RTU master of type
 * SP910ModbusRtuMaster. Bindable properties mirror the device's system parameters, and async
 * tasks, most of them exposed as ReactiveCommands, read or write those parameters one field at a
 * time. Every device call appends its outcome to Message, which works as a running log rather than
 * a single status line. Measure sets the LED count, triggers a measurement and appends the
 * readings to DataList. SaveDaraAsCsv then writes that list, together with the parameters
 * currently shown, through the base class CSV helper, so reading the parameters first fills the
 * identity fields the record takes from these properties.
 */
using System;
using System.Collections.Generic;
using System.IO;

using System.Threading.Tasks;
using MvvmCross.ViewModels;
using torsaTix.Modbus;
using torsaTix.Model;
using ReactiveUI.Legacy;
using ReactiveUI;

namespace torsaTix.PC.ViewModels
{
    class SP308FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        /// <summary>
        /// Typed view of the base class master. The as-cast leaves it null when the master is of
        /// another type, and the methods that check for null then return without doing anything.
        /// </summary>
        SP910ModbusRtuMaster _sfcMaster = null;

		public  ModbusRtuDevice SP308ModbusDevice;
		public ProductId SP308ID;
        private bool _loaded = false;

        /// <summary>
        /// Append-only log: callers add Environment.NewLine plus text, so the shown text grows with
        /// each device call; the setter raises a change only when the string actually differs.
        /// </summary>
        private string _Message;
        public string Message
        {
            get
            {
                return _Message;
            }
            set
            {
                if (string.Equals(_Message, value) == true)
                    return;
                _Message = value;
                RaisePropertyChanged(() => Message);
            }
        }

        /// <summary>
        /// Text of the current work mode: either the device's reply stored by GetWorkStatus, or a
        /// fixed phrase set by SetWorkStatus after an "OK!" reply.
        /// </summary>
        private string _WorkStatus;
        public string WorkStatus
        {
            get
            {
                return _WorkStatus;
            }
            set
            {
                if (string.Equals(_WorkStatus, value) == true)
                    return;
                _WorkStatus = value;
                RaisePropertyChanged(() => WorkStatus);
            }
        }

        private ReactiveCommand _SetWorkStatusCommand;
        public ReactiveCommand SetWorkStatusCommand
        {
            get { return _SetWorkStatusCommand; }
            set
            {
                if (Object.Equals(_SetWorkStatusCommand, value))
                    return;
                _SetWorkStatusCommand = value;
                RaisePropertyChanged(() => SetWorkStatusCommand);
            }
        }

        private ReactiveCommand _GetWorkStatusCommand;
        public ReactiveCommand GetWorkStatusCommand
        {
            get { return _GetWorkStatusCommand; }
            set
            {
                if (Object.Equals(_GetWorkStatusCommand, value))
                    return;
                _GetWorkStatusCommand = value;
                RaisePropertyChanged(() => GetWorkStatusCommand);
            }
        }
        // 系统参数读取与写入
        // 从SFC系列产品中读取的系统参数
        public ushort SysRunStatus = 0;
        /// <summary>
        /// Status words copied from the last successful GetSystemParameters; they are plain fields,
        /// so bindings are not told when they change.
        /// </summary>
        public ushort SysCommStatus = 0;
        public ushort SysCalibStatus = 0;
        public ushort SysConfigStatus = 0;
        /// <summary>
        /// Reserved words copied element by element from the device record; index 1 is read as the
        /// device type and index 2 as the parameter version. The record's Rsv array must hold no
        /// more than these seven values, or the copy throws.
        /// </summary>
        public ushort[] SysRsv = new ushort[7] { 0, 0, 0, 0, 0, 0, 0 };

        // 从界面读取的系统参数
        private uint _SysProductNumber;
        /// <summary>
        /// Product number shown and edited in the view; SetDevicePN sends this value and
        /// GetSystemParameters overwrites it with the device's copy.
        /// </summary>
        public uint SysProductNumber
        {
            get { return _SysProductNumber; }
            set
            {
                if (_SysProductNumber == value)
                    return;
                _SysProductNumber = value;
                RaisePropertyChanged(() => SysProductNumber);
            }
        }
        private string _SysDeviceName;
        public string SysDeviceName
        {
            get { return _SysDeviceName; }
            set
            {
                if (string.Equals(_SysDeviceName, value) == true)
                    return;
                _SysDeviceName = value;
                RaisePropertyChanged(() => SysDeviceName);
            }
        }

        private ReactiveCommand _SysSetDeviceNameCommand;
        public ReactiveCommand SysSetDeviceNameCommand
        {
            get { return _SysSetDeviceNameCommand; }
            set
            {
                if (Object.Equals(_SysSetDeviceNameCommand, value))
                    return;
                _SysSetDeviceNameCommand = value;
                RaisePropertyChanged(() => SysSetDeviceNameCommand);
            }
        }

        private string _SysSerial;
        public string SysSerial
        {
            get { return _SysSerial; }
            set
            {
                if (string.Equals(_SysSerial, value) == true)
                    return;
                _SysSerial = value;
                RaisePropertyChanged(() => SysSerial);
            }
        }

        private ReactiveCommand _SysSetSerialCommand;
        public ReactiveCommand SysSetSerialCommand
        {
            get { return _SysSetSerialCommand; }
            set
            {
                if (Object.Equals(_SysSetSerialCommand, value))
                    return;
                _SysSetSerialCommand = value;
                RaisePropertyChanged(() => SysSetSerialCommand);
            }
        }

        private string _SysHardVersion;
        public string SysHardVersion
        {
            get { return _SysHardVersion; }
            set
            {
                if (string.Equals(_SysHardVersion, value) == true)
                    return;
                _SysHardVersion = value;
                RaisePropertyChanged(() => SysHardVersion);
            }
        }

        private ReactiveCommand _SysSetHardVersionCommand;
        public ReactiveCommand SysSetHardVersionCommand
        {
            get { return _SysSetHardVersionCommand; }
            set
            {
                if (Object.Equals(_SysSetHardVersionCommand, value))
                    return;
                _SysSetHardVersionCommand = value;
                RaisePropertyChanged(() => SysSetHardVersionCommand);
            }
        }

        private string _SysSoftVersion;
        public string SysSoftVersion
        {
            get { return _SysSoftVersion; }
            set
            {
                if (string.Equals(_SysSoftVersion, value) == true)
                    return;
                _SysSoftVersion = value;
                RaisePropertyChanged(() => SysSoftVersion);
            }
        }

        /// <summary>
        /// Chemtreat flag as the device reports it in GetSystemParameters; SetSysChemtreatFlag
        /// takes its input as a string, not from this value.
        /// </summary>
        private ushort _SysIsChemtreat;
        public ushort SysIsChemtreat
        {
            get { return _SysIsChemtreat; }
            set
            {
                if (_SysIsChemtreat == value)
                    return;
                _SysIsChemtreat = value;
                RaisePropertyChanged(() => SysIsChemtreat);
            }
        }

        /// <summary>
        /// Raw device type code, 0 or SysDeviceType_PiaoShui; SysDeviceTypeIndex is the matching
        /// list position and is kept in step with it.
        /// </summary>
        private ushort _SysDeviceType;
        public ushort SysDeviceType
        {
            get { return _SysDeviceType; }
            set
            {
                if (_SysDeviceType == value)
                    return;
                _SysDeviceType = value;
                RaisePropertyChanged(() => SysDeviceType);
            }
        }
        /// <summary>
        /// Code that maps to SysDeviceTypeIndex 1; any other value read from the device maps to
        /// index 0.
        /// </summary>
        public const ushort SysDeviceType_PiaoShui = 0x1111;

        /// <summary>
        /// Selected position in the device type choice: 0 sends type 0, 1 sends
        /// SysDeviceType_PiaoShui, and any other value makes SetSysDeviceType refuse to send.
        /// </summary>
        private int _SysDeviceTypeIndex;
        public int SysDeviceTypeIndex
        {
            get { return _SysDeviceTypeIndex; }
            set
            {
                if (_SysDeviceTypeIndex == value)
                    return;
                _SysDeviceTypeIndex = value;
                RaisePropertyChanged(() => SysDeviceTypeIndex);
            }
        }
        /// <summary>
        /// Parameter version as four upper-case hex digits of reserved word 2, so 0x012A shows as
        /// "012A".
        /// </summary>
        private string _SysParaVersion;
        public string SysParaVersion
        {
            get { return _SysParaVersion; }
            set
            {
                if (string.Equals(_SysParaVersion, value) == true)
                    return;
                _SysParaVersion = value;
                RaisePropertyChanged(() => SysParaVersion);
            }
        }

        /// <summary>
        /// Sent unchanged by SetSysScreenOffTime and refreshed at the end of every
        /// GetSystemParameters call, whether or not the record read succeeded.
        /// </summary>
        private ushort _SysScreenOffTime;
        public ushort SysScreenOffTime
        {
            get
            {
                return _SysScreenOffTime;
            }
            set
            {
                if (_SysScreenOffTime == value)
                    return;
                _SysScreenOffTime = value;
                RaisePropertyChanged(() => SysScreenOffTime);
            }
        }

        private ushort _SysPowerOffTime;
        public ushort SysPowerOffTime
        {
            get
            {
                return _SysPowerOffTime;
            }
            set
            {
                if (_SysPowerOffTime == value)
                    return;
                _SysPowerOffTime = value;
                RaisePropertyChanged(() => SysPowerOffTime);
            }
        }

        private ReactiveCommand _SysSetScreenOffTimeCommand;
        public ReactiveCommand SysSetScreenOffTimeCommand
        {
            get { return _SysSetScreenOffTimeCommand; }
            set
            {
                if (Object.Equals(_SysSetScreenOffTimeCommand, value))
                    return;
                _SysSetScreenOffTimeCommand = value;
                RaisePropertyChanged(() => SysSetScreenOffTimeCommand);
            }
        }

        private ReactiveCommand _SysSetPowerOffTimeCommand;
        public ReactiveCommand SysSetPowerOffTimeCommand
        {
            get { return _SysSetPowerOffTimeCommand; }
            set
            {
                if (Object.Equals(_SysSetPowerOffTimeCommand, value))
                    return;
                _SysSetPowerOffTimeCommand = value;
                RaisePropertyChanged(() => SysSetPowerOffTimeCommand);
            }
        }

        private ReactiveCommand _SysSetChemtreatFlagCommand;
        public ReactiveCommand SysSetChemtreatFlagCommand
        {
            get { return _SysSetChemtreatFlagCommand; }
            set
            {
                if (Object.Equals(_SysSetChemtreatFlagCommand, value))
                    return;
                _SysSetChemtreatFlagCommand = value;
                RaisePropertyChanged(() => SysSetChemtreatFlagCommand);
            }
        }

        private ReactiveCommand _SysSetPNCommand;
        public ReactiveCommand SysSetPNCommand
        {
            get { return _SysSetPNCommand; }
            set
            {
                if (Object.Equals(_SysSetPNCommand, value))
                    return;
                _SysSetPNCommand = value;
                RaisePropertyChanged(() => SysSetPNCommand);
            }
        }

        private ReactiveCommand _SysReadCommand;
        public ReactiveCommand SysReadCommand
        {
            get { return _SysReadCommand; }
            set
            {
                if (Object.Equals(_SysReadCommand, value))
                    return;
                _SysReadCommand = value;
                RaisePropertyChanged(() => SysReadCommand);
            }
        }

        private ReactiveCommand _SysFactoryDefaultCommand;
        public ReactiveCommand SysFactoryDefaultCommand
        {
            get { return _SysFactoryDefaultCommand; }
            set
            {
                if (Object.Equals(_SysFactoryDefaultCommand, value))
                    return;
                _SysFactoryDefaultCommand = value;
                RaisePropertyChanged(() => SysFactoryDefaultCommand);
            }
        }

        /// <summary>
        /// LED count for the next measurement; Measure lowers values above 7 to 7 before sending,
        /// so the binding then shows 7.
        /// </summary>
        private ushort _LedNum;
        public ushort LedNum
        {
            get { return _LedNum; }
            set
            {
                if (_LedNum == value)
                    return;
                _LedNum = value;
                RaisePropertyChanged(() => LedNum);
            }
        }

        private ReactiveCommand _MeasureCommand;
        public ReactiveCommand MeasureCommand
        {
            get { return _MeasureCommand; }
            set
            {
                if (Object.Equals(_MeasureCommand, value))
                    return;
                _MeasureCommand = value;
                RaisePropertyChanged(() => MeasureCommand);
            }
        }

        private ReactiveCommand _SaveDataCommand;
        public ReactiveCommand SaveDataCommand
        {
            get { return _SaveDataCommand; }
            set
            {
                if (Object.Equals(_SaveDataCommand, value))
                    return;
                _SaveDataCommand = value;
                RaisePropertyChanged(() => SaveDataCommand);
            }
        }


        /// <summary>
        /// Static, so one list is shared by every instance of this view model.
        /// </summary>
        public static ReactiveUI.Legacy.ReactiveList<string> LedList { get; set; }

        /// <summary>
        /// Measurements gathered since the list was first created. Measure creates it on demand and
        /// appends to it, and nothing in this class clears it, so each CSV save also holds every
        /// earlier measurement.
        /// </summary>
        public List<SP308Data> DataList = null;


		/// <summary>
		/// Builds the view model on the base "Factory" tab, takes the SP910 master from the base
		/// class and wires the commands to their tasks.
		/// </summary>
		public SP308FactoryViewModel(ModbusRtuDevice modbusDevice, ProductId id)
            : base("Factory", modbusDevice, id)
		{
            _sfcMaster = ModbusRtuMaster as SP910ModbusRtuMaster;

            // The command parameter is passed on as the selection string, so the view decides
            // between "factory" and any other mode.
            this.SetWorkStatusCommand = ReactiveCommand.CreateFromTask<string>(SetWorkStatus);
            this.GetWorkStatusCommand = ReactiveCommand.CreateFromTask(GetWorkStatus);

            this.SysSetDeviceNameCommand = ReactiveCommand.CreateFromTask(SetSystemDeviceName);
            this.SysSetSerialCommand = ReactiveCommand.CreateFromTask(SetSystemSerial);
            this.SysSetHardVersionCommand = ReactiveCommand.CreateFromTask(SetSystemHardversion);
            this.SysSetPNCommand = ReactiveCommand.CreateFromTask(SetDevicePN);
            this.SysReadCommand = ReactiveCommand.CreateFromTask(GetSystemParameters);

            // Measure and SaveDaraAsCsv return their bool as the command output; SaveDataCommand
            // runs synchronously when executed.
            this.MeasureCommand = ReactiveCommand.CreateFromTask<bool>(Measure);
            this.SaveDataCommand = ReactiveCommand.Create<bool>(SaveDaraAsCsv);
          
        }

        /// <summary>
        /// Only flips _loaded the first time it is called; later calls do nothing.
        /// </summary>
        public async void OnLoaded()
        {
            if (!_loaded)
            {
                _loaded = true;
            }
        }

        /// <summary>
        /// Returns the Index-th run of decimal digits in Version, counting from 0 and ignoring any
        /// other characters, or -1 if there are fewer runs. For "V1.20.3" with Index 1, it skips
        /// "V", passes the run "1", collects 2 and 0, and returns 20 at the second '.'; with Index
        /// 3 it returns -1.
        /// </summary>
        int _GetNumFromVersion(string Version, int Index)
        {
            int MyNum = 0;
            bool PreIsNum = false;
            int CurrentIndex = 0;

            for (int i = 0; i < Version.Length; i++)
            {
                // Digits are accumulated only for the wanted run; digits of other runs just mark
                // that a run is in progress.
                if ((Version[i] >= '0') && (Version[i] <= '9'))
                {
                    if (CurrentIndex == Index)
                    {
                        MyNum *= 10;
                        MyNum += Version[i] - '0';
                    }
                    PreIsNum = true;
                }
                else
                {
                    // A non-digit ends a run: if it was the wanted run, its value is final;
                    // otherwise the run counter moves on and the accumulator is reset.
                    if (PreIsNum == true)
                    {
                        if (CurrentIndex == Index)
                        {
                            return MyNum;
                        }
                        else
                        {
                            CurrentIndex += 1;
                        }
                    }
                    MyNum = 0;
                    PreIsNum = false;
                }

            }
            // Handles a wanted run that ends at the end of the string, such as the 3 in "1.20.3".
            if ((PreIsNum == true) && (CurrentIndex == Index))
            {
                return MyNum;
            }
            return -1;
        }


        /// <summary>
        /// Compares two version strings run by run and returns 1, -1 or 0; a null on either side
        /// gives -1. A missing run counts as 0, so "1.2" and "1.2.0" compare equal: at index 2 the
        /// first has no run and gives 0 while the second gives 0, and at index 3 neither has a run,
        /// so 0 is returned. "1.10" against "1.9" returns 1, because 10 &gt; 9 numerically.
        /// </summary>
        int CompareVersions(string Version1, string Version2)
        {
            if (Version1 == null)
            {
                return -1;
            }
            if (Version2 == null)
            {
                return -1;
            }

            int Num1;
            int Num2;
            bool Flag_1;
            bool Flag_2;

            int Index = 0;

            while (true)
            {
                Num1 = _GetNumFromVersion(Version1, Index);

                if (Num1 < 0)
                {
                    Flag_1 = false;
                    Num1 = 0;
                }
                else
                {
                    Flag_1 = true;
                }

                Num2 = _GetNumFromVersion(Version2, Index);

                if (Num2 < 0)
                {
                    Flag_2 = false;
                    Num2 = 0;
                }
                else
                {
                    Flag_2 = true;
                }

                if (Num1 > Num2)
                {
                    return 1;
                }
                if (Num1 < Num2)
                {
                    return -1;
                }
                // The loop stops only when both strings have run out of runs with all earlier runs
                // equal; if only one is exhausted, its 0 is compared against the other's next run.
                if ((Flag_1 == false) && (Flag_2 == false))
                {
                    return 0;
                }
                Index += 1;
            }
        }

        /// <summary>
        /// Asks the master to reboot the bluetooth module through RebootBTLE and logs the outcome;
        /// on success the log also asks the user to wait a few seconds.
        /// </summary>
        public async Task RebootBTLEModel()
        {
            if (_sfcMaster == null)
                return;

            if ( await _sfcMaster.RebootBTLE() == true)
            {
                Message += Environment.NewLine + "Reboot bluetooth model success!";
                Message += Environment.NewLine + "Please wait for 3~5 seconds!";
            }
            else
            {
                Message += Environment.NewLine + "Reboot bluetooth model failed!";
            }
        }

        #region SP910 3in1 工作状态设置
        /// <summary>
        /// Sends the selection to the device and logs the reply. WorkStatus changes only on an
        /// exact "OK!" reply: "factory" gives the factory text, and any other selection gives the
        /// user text.
        /// </summary>
        public async Task SetWorkStatus(string selection)
        {
            if (_sfcMaster == null)
                return;
            var result = await _sfcMaster.SetWorkStatus(selection);

            Message += Environment.NewLine + "Set " + selection + "work status " + result;

            if (result == "OK!")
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

        /// <summary>
        /// Stores the device's reply as WorkStatus word for word and logs it.
        /// </summary>
        public async Task GetWorkStatus()
        {
            if (_sfcMaster == null)
                return;

            string Workstatus = await _sfcMaster.GetWorkStatus();

            WorkStatus = Workstatus;
            Message += Environment.NewLine + "Work status: "  + Workstatus + "!";

        }

        /// <summary>
        /// Loads factory defaults on the device; only on a "success" reply does it re-read the work
        /// status and all system parameters, so the view matches the device.
        /// </summary>
        public async Task SetFactoryDefault()
        {
            string result = await _sfcMaster.ParamLoadFactoryDefault();
            Message += Environment.NewLine + "Factory Default " + result + "!";

            if (result == "success")
            {
                await GetWorkStatus();
                await GetSystemParameters();
            }
        }
        #endregion

        #region SP910 3in1 系统参数
        /// <summary>
        /// Sends SysProductNumber, logs the outcome, then re-reads the parameters whether or not
        /// the write worked. After a failed write, a successful read puts the device's number back
        /// into the view.
        /// </summary>
        public async Task SetDevicePN()
        {
            uint PN = SysProductNumber;
            bool result = await _sfcMaster.SysSetProductNumber(PN);

            if (result != true)
            {
                Message += Environment.NewLine + "Set device Product Number failed!";
            }
            else
            {
                Message += Environment.NewLine + "Set device Product Number sucess!";
            }
           
            await GetSystemParameters();
        }

        /// <summary>
        /// Writes the edited name as it is. Unlike SetDevicePN it does not read back, so the view
        /// keeps showing the edited text even after a failed write.
        /// </summary>
        public async Task SetSystemDeviceName()
        {
            string DeviceName = SysDeviceName;

            bool result = await _sfcMaster.SysSetDeviceName(DeviceName);
            if (result != true)
            {
                Message += Environment.NewLine + "Set device name failed!";
            }
            else
            {
                Message += Environment.NewLine + "Set device name success!";
            }
        }

        /// <summary>
        /// Same write-and-log pattern as the name, for SysSerial.
        /// </summary>
        public async Task SetSystemSerial()
        {
            string Serial = SysSerial;
            bool result = await _sfcMaster.SysSetSerial(Serial);
            if (result != true)
            {
                Message += Environment.NewLine + "Set serial failed!";
            }
            else
            {
                Message += Environment.NewLine + "Set serial success!";
            }
        }

        /// <summary>
        /// Same pattern again, for SysHardVersion; the software version has no write counterpart
        /// here.
        /// </summary>
        public async Task SetSystemHardversion()
        {
            string Hardversion = SysHardVersion;
            bool result = await _sfcMaster.SysSetHardversion(Hardversion);
            if (result != true)
            {
                Message += Environment.NewLine + "Set hardversion failed!";
            }
            else
            {
                Message += Environment.NewLine + "Set hardversion success!";
            }
        }

        /// <summary>
        /// Sends the current SysScreenOffTime and logs the master's text reply without interpreting
        /// it.
        /// </summary>
        public async Task SetSysScreenOffTime()
        {
            string result = await _sfcMaster.SetScreenOffTimeAsync(SysScreenOffTime);

            Message += Environment.NewLine + "Set screen off time " + result + "!";

        }
        public async Task SetSysPowerOffTime()
        {
            string result = await _sfcMaster.SetPowerOffTimeAsync(SysPowerOffTime);

            Message += Environment.NewLine + "Set power off time " + result + "!";

        }

        /// <summary>
        /// Only the exact lower-case string "true" sets the flag; any other value, including null,
        /// clears it, and the log wording follows which of the two was requested.
        /// </summary>
        public async Task SetSysChemtreatFlag(string isChemtreat)
        {
            bool setFlag;

            if (isChemtreat == "true")
            {
                setFlag = true;
            }
            else
            {
                setFlag = false;
            }

            var result = await _sfcMaster.SysSetCtFlag(setFlag);
            if (setFlag)
            {
                if (result)
                {
                    Message += Environment.NewLine + "Set Chemtreat flag success!";
                }
                else
                {
                    Message += Environment.NewLine + "Set Chemtreat flag failed!";
                }
            }
            else
            {
                if (result)
                {
                    Message += Environment.NewLine + "Clear Chemtreat flag success!";
                }
                else
                {
                    Message += Environment.NewLine + "Clear Chemtreat flag failed!";
                }
            }
        }

        /// <summary>
        /// Maps SysDeviceTypeIndex to a type code, stores it in SysDeviceType and sends it; an
        /// index outside 0..1 returns false with no device call and no log line.
        /// </summary>
        public async Task<bool> SetSysDeviceType()
        {
            if (SysDeviceTypeIndex == 0)
            {
                SysDeviceType = 0;
            }
            else if (SysDeviceTypeIndex == 1)
            {
                SysDeviceType = SysDeviceType_PiaoShui;
            }
            else
            {
                return false;
            }

            var result = await _sfcMaster.SysSP800SetDeviceType(SysDeviceType);

            if (result)
            {
                Message += Environment.NewLine + "Set device type success!";
            }
            else
            {
                Message += Environment.NewLine + "Set device type failed!";
            }

            return result;
        }

        /// <summary>
        /// Reads the whole system parameter record and spreads it over the properties, then
        /// separately reads the screen-off and power-off times. Those two reads happen even when
        /// the record read fails.
        /// </summary>
        public async Task GetSystemParameters()
        {
            if (_sfcMaster == null)
                return;

            var sys = await _sfcMaster.GetSystemParametersAsync();
            if (sys == null)
            {
                Message += Environment.NewLine + "Read system parameter failed!";
            }
            else
            {
                Message += Environment.NewLine + "Read system parameter success!";

                SysRunStatus = sys.RunStatus;
                SysCommStatus = sys.CommStatus;
                SysCalibStatus = sys.CalibStatus;
                SysConfigStatus = sys.ConfigStatus;

                SysProductNumber = sys.ProductNumber;
                // Device strings arrive as fixed char arrays padded with '\0', and each one is cut
                // at the first NUL, so "SP308\0\0\0" becomes "SP308"; an array with no NUL is kept
                // whole.
                SysDeviceName = new string(sys.DeviceName);
                int Index = SysDeviceName.IndexOf('\0');
                if (Index != -1)
                {
                    SysDeviceName = SysDeviceName.Substring(0, Index);
                }
                SysSerial = new string(sys.Serial);
                Index = SysSerial.IndexOf('\0');
                if (Index != -1)
                {
                    SysSerial = SysSerial.Substring(0, Index);
                }
                SysHardVersion = new string(sys.HardVersion);
                Index = SysHardVersion.IndexOf('\0');
                if (Index != -1)
                {
                    SysHardVersion = SysHardVersion.Substring(0, Index);
                }
                SysSoftVersion = new string(sys.SoftVersion);
                Index = SysSoftVersion.IndexOf('\0');
                if (Index != -1)
                {
                    SysSoftVersion = SysSoftVersion.Substring(0, Index);
                }
                SysIsChemtreat = sys.IsChemtreat;
                // Copies as many words as the device sent into the seven-slot SysRsv.
                for (int i = 0; i < sys.Rsv.Length; i++)
                {
                    SysRsv[i] = sys.Rsv[i];
                }

                // Reserved word 1 carries the device type; only the exact code
                // SysDeviceType_PiaoShui selects index 1.
                SysDeviceType = SysRsv[1];
                if ((SysDeviceType == SysDeviceType_PiaoShui))
                {
                    SysDeviceTypeIndex = 1;
                }
                else
                {
                    SysDeviceTypeIndex = 0;
                }

                // "X4" gives four upper-case hex digits, zero-padded, so 0x12 becomes "0012".
                SysParaVersion = SysRsv[2].ToString("X4");
            }


            SysScreenOffTime = await _sfcMaster.GetScreenOffTimeAsync();
            SysPowerOffTime = await _sfcMaster.GetPowerOffTimeAsync();
        }
        #endregion

        #region SP910 3in1 SP308的测量功能
        /// <summary>
        /// Runs one measurement cycle: send the LED count, start the measurement, read the readings
        /// back and keep them in DataList. It returns false at the first step that fails, leaving
        /// DataList untouched.
        /// </summary>
        public async Task<bool> Measure()
        {
            // Clamps before sending, so a typed 9 is sent as 7 and the property then shows 7.
            if (LedNum > 7)
            {
                LedNum = 7;
            }
            var result = await _sfcMaster.SP308SetLedNum(LedNum);
            if (result == false)
            {
                Message += Environment.NewLine + "Set Led Num (" + LedNum.ToString() + ") failed!";
                return false;
            }
            Message += Environment.NewLine + "Set Led Num (" + LedNum.ToString() + ") success!";
            var res = await _sfcMaster.SP308Measure();
            if (res == false)
            {
                Message += Environment.NewLine + "Measure failed!";
                return false;
            }
            Message += Environment.NewLine + "Measure success!";

            // The first read follows the measure call after 200 ms.
            await Task.Delay(200);

            // A failed read, returned as null, is retried exactly once without another delay; a
            // second null aborts the cycle.
            ushort[] data = await _sfcMaster.SP308ReadData();
            if (data == null)
            {
                Message += Environment.NewLine + "Read data failed, try again!";
                data = await _sfcMaster.SP308ReadData();
                
                if(data == null)
                {
                    Message += Environment.NewLine + "Read data failed!";
                    return false;
                }
            } 
            Message += Environment.NewLine + "Read data success!";

            if (DataList == null)
            {
                DataList = new List<SP308Data>();
            }

            // Each cycle gets its own record with a fresh DataNum-sized array, and the readings
            // are copied into it. The read must return no more than DataNum values or the copy
            // throws; shorter reads leave the remaining slots at 0.
            SP308Data NewData = new SP308Data();

            NewData.LedNum = LedNum;


            for (int i = 0; i < data.Length; i++)
            {
                if (NewData.Data == null)
                {
                    NewData.Data = new ushort[SP308Data.DataNum];
                }

                NewData.Data[i] = data[i];
            }


            // Appends rather than replaces, so repeated measurements, including repeats with the
            // same LED count, all stay in the list.
            DataList.Add(NewData);
            
            return true;
        }
        /// <summary>
        /// Builds one CSV record from the shown parameters, the master's MAC address, the local
        /// time and the whole DataList, and hands it to the base class CsvSP308DataSave; the bool
        /// it returns is logged and returned. Fields come from the properties as they stand, so run
        /// GetSystemParameters first to get the device's values.
        /// </summary>
        public bool SaveDaraAsCsv()
        {
            Message += Environment.NewLine + "Please wait...";
            Task.Delay(100);

            CsvSP308Data Data = new CsvSP308Data();

            Data.PN = SysProductNumber;
            Data.SN = SysSerial;
            Data.MAC = _sfcMaster.macAddress;

            // Local time in 24-hour form, year first, with seconds.
            Data.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            Data.SysDeviceName = SysDeviceName;
            Data.SysHardVersion = SysHardVersion;
            Data.SysSoftVersion = SysSoftVersion;
            Data.PowerOffTime = SysPowerOffTime;
            Data.ScreenOffTime = SysScreenOffTime;
            Data.DataList = new List<SP308Data>();
            // The record refers to the same list object as DataList, not to a copy.
            Data.DataList = DataList;

            bool result = CsvSP308DataSave(Data);

            if (result == false)
            {
                Message += Environment.NewLine + "Data save failed!";
                return result;
            }

            Message += Environment.NewLine + "Data save success!";

            return result;
        }
        #endregion

    }
}
