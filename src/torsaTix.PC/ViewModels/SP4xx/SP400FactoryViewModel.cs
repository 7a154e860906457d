/*
 * Reads, edits, calibrates and writes the settings of a device reached through the Modbus RTU
 * master in _sfcMaster: system data, PTSA optics, conductivity, temperature and a log flag. The
 * constructor binds the commands to methods, most of them async, that call the master, copy
 * replies into change-notifying properties and append lines to Message. GetSystemParameters must
 * run before the parameter reads, because the hardware version it parses sets IsOldVer, which
 * picks one combined parameter block or separate blocks and rebinds the temperature commands.
 * Calibration steps share state across calls: measured AD arrays, point counters, fit results and
 * a stop flag.
 */
using System;
using System.Windows;
using System.IO;
using System.Threading.Tasks;
using MvvmCross.ViewModels;
using MvvmCross.Plugin.Messenger;
using torsaTix.Model;
using Modbus.Utility;
using ReactiveUI;

namespace torsaTix.PC.ViewModels {
    public partial class SP400FactoryViewModel : ModebusDeviceTabCsvViewModel {

        /// <summary>
        /// Master taken from the base class's ModbusRtuMaster with an as cast, so it is null when
        /// the device uses another master type. The methods that test it for null return false or
        /// do nothing in that case; the others call it directly.
        /// </summary>
        private torsaTix.Modbus.SP400ModbusRtuMaster _sfcMaster;
        /// <summary>
        /// Set by the first OnLoaded call so that later Loaded events do not repeat the initial
        /// read sequence.
        /// </summary>
        private bool _loaded;
        /// <summary>
        /// Becomes true after PtsaAutoReadPara succeeds and is never cleared here.
        /// PtsaAutoWritePara refuses to write until then, so the eight range values it sends were
        /// loaded from the device and are not the zeros the fields start with.
        /// </summary>
        private bool PtsaParaFlag = false;

        /// <summary>
        /// Running log shown to the user. The methods append to it with Message = Message + NewLine
        /// + text and never clear it, so the string grows for the life of the view model.
        /// </summary>
        private string _message;

        public string Message {
            get { return _message; }
            set {
                // Equal values return early so bound views get no redundant PropertyChanged; every
                // property setter in this class uses the same guard.
                if (_message == value) { return; }
                _message = value;
                RaisePropertyChanged(() => Message);
            }
        }

        private ReactiveCommand _sp400ParaSaveCommand;
        public ReactiveCommand SP400ParaSaveCommand {
            get { return _sp400ParaSaveCommand; }
            set {
                // Commands are compared with object.Equals, so assigning the same instance again
                // raises nothing. Assigning a new instance raises PropertyChanged, which is what
                // lets GetSystemParameters swap the temperature commands for a bound view.
                if (object.Equals(_sp400ParaSaveCommand, value)) { return; }
                _sp400ParaSaveCommand = value;
                RaisePropertyChanged(() => SP400ParaSaveCommand);
            }
        }

        /// 
        /// System Status Parameter
        /// 

        private ReactiveCommand _setWorkStatusCommand;
        /// <summary>
        /// Runs SetWorkStatus with the command parameter as the selection; "factory" selects the
        /// factory status and any other text is treated as the user status.
        /// </summary>
        public ReactiveCommand SetWorkStatusCommand {
            get { return _setWorkStatusCommand; }
            set {
                if (object.Equals(_setWorkStatusCommand, value)) { return; }
                _setWorkStatusCommand = value;
                RaisePropertyChanged(() => SetWorkStatusCommand);
            }
        }

        private ReactiveCommand _getWorkStatusCommand;
        /// <summary>
        /// Runs GetWorkStatus; its bool result is false only when the master's reply is exactly
        /// "failed".
        /// </summary>
        public ReactiveCommand GetWorkStatusCommand {
            get { return _getWorkStatusCommand; }
            set {
                if (object.Equals(_getWorkStatusCommand, value)) { return; }
                _getWorkStatusCommand = value;
                RaisePropertyChanged(() => GetWorkStatusCommand);
            }
        }

        /// <summary>
        /// Raw status words copied from the system parameter read; nothing in this class interprets
        /// or writes them.
        /// </summary>
        public ushort SysRunStatus;
        public ushort SysCommStatus;
        public ushort SysCalibStatus;
        public ushort SysConfigStatus;

        private string _work_status;
        /// <summary>
        /// Holds the master's raw reply after GetWorkStatus, or a fixed sentence after a successful
        /// SetWorkStatus.
        /// </summary>
        public string WorkStatus {
            get { return _work_status; }
            set {
                if (_work_status == value) { return; }
                _work_status = value;
                RaisePropertyChanged(() => WorkStatus);
            }
        }

        /// 
        /// System Parameter
        /// 

        private uint _sysProductNumber = 0;

        /// <summary>
        /// Writes SysSerial as currently edited; no read-back follows, so the shown serial is the
        /// requested one.
        /// </summary>
        private ReactiveCommand _sysSetSerialCommand;
        public ReactiveCommand SysSetSerialCommand {
            get { return _sysSetSerialCommand; }
            set {
                if (object.Equals(_sysSetSerialCommand, value)) { return; }
                _sysSetSerialCommand = value;
                RaisePropertyChanged(() => SysSetSerialCommand);
            }
        }

        /// <summary>
        /// Writes SysHardVersion. The PTSA formula methods parse SysHardVersion afresh on each
        /// call, so an edited value changes their formula choice at once, while IsOldVer changes
        /// only on the next GetSystemParameters.
        /// </summary>
        private ReactiveCommand _sysSetHardVersionCommand;
        public ReactiveCommand SysSetHardVersionCommand {
            get { return _sysSetHardVersionCommand; }
            set {
                if (object.Equals(_sysSetHardVersionCommand, value)) { return; }
                _sysSetHardVersionCommand = value;
                RaisePropertyChanged(() => SysSetHardVersionCommand);
            }
        }

        /// <summary>
        /// Runs GetSystemParameters, which also sets the old/new mode and rebinds the temperature
        /// commands.
        /// </summary>
        private ReactiveCommand _sysReadCommand;
        public ReactiveCommand SysReadCommand {
            get { return _sysReadCommand; }
            set {
                if (object.Equals(_sysReadCommand, value)) { return; }
                _sysReadCommand = value;
                RaisePropertyChanged(() => SysReadCommand);
            }
        }

        /// <summary>
        /// Runs SetFactoryDefault, which after a successful reset sets the clock and re-reads
        /// status, system data and parameters in that order.
        /// </summary>
        private ReactiveCommand _sysFactoryDefaultCommand;
        public ReactiveCommand SysFactoryDefaultCommand {
            get { return _sysFactoryDefaultCommand; }
            set {
                if (object.Equals(_sysFactoryDefaultCommand, value)) { return; }
                _sysFactoryDefaultCommand = value;
                RaisePropertyChanged(() => SysFactoryDefaultCommand);
            }
        }

        /// <summary>
        /// Writes SysDeviceName as edited, without a read-back.
        /// </summary>
        private ReactiveCommand _sysSetDeviceNameCommand;
        public ReactiveCommand SysSetDeviceNameCommand {
            get { return _sysSetDeviceNameCommand; }
            set {
                if (object.Equals(_sysSetDeviceNameCommand, value)) { return; }
                _sysSetDeviceNameCommand = value;
                RaisePropertyChanged(() => SysSetDeviceNameCommand);
            }
        }

        /// <summary>
        /// Writes the fixed product number 50201 through SetPNNumber, which then re-reads the
        /// system parameters.
        /// </summary>
        private ReactiveCommand _setPN400CACommand;
        public ReactiveCommand SetPN400CACommand {
            get { return _setPN400CACommand; }
            set {
                if (object.Equals(_setPN400CACommand, value)) { return; }
                _setPN400CACommand = value;
                RaisePropertyChanged(() => SetPN400CACommand);
            }
        }

        /// <summary>
        /// Writes the fixed product number 50211 through SetPNNumber.
        /// </summary>
        private ReactiveCommand _setPN400NCACommand;
        public ReactiveCommand SetPN400NCACommand {
            get { return _setPN400NCACommand; }
            set {
                if (object.Equals(_setPN400NCACommand, value)) { return; }
                _setPN400NCACommand = value;
                RaisePropertyChanged(() => SetPN400NCACommand);
            }
        }

        /// <summary>
        /// Sends PowerOffTime as edited; the reply word is shown in Message.
        /// </summary>
        private ReactiveCommand _setPowerOffTimeCommand;
        public ReactiveCommand SetPowerOffTimeCommand {
            get { return _setPowerOffTimeCommand; }
            set {
                if (object.Equals(_setPowerOffTimeCommand, value)) { return; }
                _setPowerOffTimeCommand = value;
                RaisePropertyChanged(() => SetPowerOffTimeCommand);
            }
        }

        /// <summary>
        /// Sends ScreenOffTime as edited; the reply word is shown in Message.
        /// </summary>
        private ReactiveCommand _setScreenOffTimeCommand;
        public ReactiveCommand SetScreenOffTimeCommand {
            get { return _setScreenOffTimeCommand; }
            set {
                if (object.Equals(_setScreenOffTimeCommand, value)) { return; }
                _setScreenOffTimeCommand = value;
                RaisePropertyChanged(() => SetScreenOffTimeCommand);
            }
        }

        /// <summary>
        /// Runs SetSysTime; the master decides which date and time value it sends.
        /// </summary>
        private ReactiveCommand _setTimeCommand;
        public ReactiveCommand SetTimeCommand {
            get { return _setTimeCommand; }
            set {
                if (object.Equals(_setTimeCommand, value)) { return; }
                _setTimeCommand = value;
                RaisePropertyChanged(() => SetTimeCommand);
            }
        }

        /// <summary>
        /// Filled from fixed-length char arrays in GetSystemParameters, each cut at its first NUL
        /// character.
        /// </summary>
        private string _sysDeviceName;
        private string _sysSerial;
        private string _sysHardVersion;
        private string _sysSoftVersion;
        /// <summary>
        /// Copied from the system read as is and not used anywhere else in this class.
        /// </summary>
        public ushort SysIsBrarelia;

        /// <summary>
        /// IsNewVer and IsOldVer are always set as a pair with opposite values; GetSystemParameters
        /// decides them from the hardware version.
        /// </summary>
        private System.Windows.Visibility _is_new_ver;

        private System.Windows.Visibility _is_old_ver;

        /// <summary>
        /// Set only by GetSystemParameters, and only in its branch for hardware 1.5 or later.
        /// </summary>
        private bool _is_old_cal = false;

        private bool _is_new_cal = false;

        public uint SysProductNumber {
            get { return _sysProductNumber; }
            set {
                if (_sysProductNumber == value) { return; }
                _sysProductNumber = value;
                RaisePropertyChanged(() => SysProductNumber);
            }
        }

        public string SysDeviceName {
            get { return _sysDeviceName; }
            set {
                if (_sysDeviceName == value) { return; }
                _sysDeviceName = value;
                RaisePropertyChanged(() => SysDeviceName);
            }
        }

        /// <summary>
        /// Also written into every saved record as SN and printed by GetCondTestData, so it should
        /// come from a system read before saving.
        /// </summary>
        public string SysSerial {
            get { return _sysSerial; }
            set {
                if (_sysSerial == value) { return; }
                _sysSerial = value;
                RaisePropertyChanged(() => SysSerial);
            }
        }

        /// <summary>
        /// Besides display, this text is parsed into a decimal version by GetSystemParameters and
        /// by each PTSA formula method; unparsable text counts as version 1.
        /// </summary>
        public string SysHardVersion {
            get { return _sysHardVersion; }
            set {
                if (_sysHardVersion == value) { return; }
                _sysHardVersion = value;
                RaisePropertyChanged(() => SysHardVersion);
            }
        }

        /// <summary>
        /// Shown and saved to the parameter record; this class never writes it to the device.
        /// </summary>
        public string SysSoftVersion {
            get { return _sysSoftVersion; }
            set {
                if (_sysSoftVersion == value) { return; }
                _sysSoftVersion = value;
                RaisePropertyChanged(() => SysSoftVersion);
            }
        }

        // is new ver ( 1.5 and later )
        public System.Windows.Visibility IsNewVer
        {
            get { return _is_new_ver; }
            set
            {
                if (_is_new_ver == value) { return; }
                _is_new_ver = value;
                RaisePropertyChanged(() => IsNewVer);
            }
        }

        /// <summary>
        /// Visible means hardware below 1.5. GetParameters, SetParameters, PtsaAdvCalWrite,
        /// PtsaGetCurrent, PtsaSetCurrent and PtsaAutoSetT1 branch on it, and SP400ParameterSave
        /// refuses to run unless IsNewVer is Visible.
        /// </summary>
        public System.Windows.Visibility IsOldVer
        {
            get { return _is_old_ver; }
            set
            {
                if (_is_old_ver == value) { return; }
                _is_old_ver = value;
                RaisePropertyChanged(() => IsOldVer);
            }
        }

        public bool IsOldCal
        {
            get { return _is_old_cal; }
            set
            {
                if (_is_old_cal == value) { return; }
                _is_old_cal = value;
                RaisePropertyChanged(() => IsOldCal);
            }
        }

        public bool IsNewCal
        {
            get { return _is_new_cal; }
            set
            {
                if (_is_new_cal == value) { return; }
                _is_new_cal = value;
                RaisePropertyChanged(() => IsNewCal);
            }
        }



        /// <summary>
        /// Zero until read. GetSystemParameters only stores a nonzero reply, treating 0 as a failed
        /// read, so these never take 0 from the device.
        /// </summary>
        private ushort _powerOffTime = 0;

        private ushort _screenOffTime = 0;

        public ushort PowerOffTime {
            get { return _powerOffTime; }
            set {
                if (_powerOffTime == value) { return; }
                _powerOffTime = value;
                RaisePropertyChanged(() => PowerOffTime);
            }
        }

        public ushort ScreenOffTime {
            get { return _screenOffTime; }
            set {
                if (_screenOffTime == value) { return; }
                _screenOffTime = value;
                RaisePropertyChanged(() => ScreenOffTime);
            }
        }

        /// 
        /// Parameters
        /// 

        public ushort[] SysRsv = new ushort[7];
        /// <summary>
        /// isSysParameter, rsv1, ParameterVersion, the arrays named Rsv and LogFlag are kept so the
        /// old-version SetParameters sends back exactly what GetParameters read.
        /// </summary>
        private byte isSysParameter = 0;
        private byte rsv1 = 0;
        public byte[] Rsv = new byte[4];
        /// <summary>
        /// Reserved values of the new conductivity block, copied on read and written back
        /// unchanged; the loops need the block's Rsv to hold at least four entries on read and at
        /// most four on write.
        /// </summary>
        public byte[] CondRsv = new byte[4];
        /// <summary>
        /// Seven reserved words at the end of the old combined block, round-tripped by
        /// GetParameters and SetParameters.
        /// </summary>
        public ushort[] rsv2 = new ushort[7];
        /// <summary>
        /// Old-block version word, read and written back unchanged; this class never computes it.
        /// </summary>
        private ushort _parameterVersion = 0;
        private float _condTempCp = 0;
        private float _condRg1 = 0;
        private float _condRg2 = 0;
        private float _condRg3 = 0;
        private float _condRg4 = 0;
        private float _condK = 0;
        private float _condSampleRx1 = 0;
        private float _condSampleRx2 = 0;
        private float _condSampleRx3 = 0;
        private float _condSampleRx4 = 0;
        private float _condB = 0;
        private float _condRlead = 0;
        private float _condIntercept = 0;
        private uint _condUserDefine = 0;
        private ushort _condCalSolution = 0;
        private float _cond2nPow = 0;
        /// <summary>
        /// Eight reserved words of the old conductivity section; SetParameters sends a new array of
        /// the same length filled from here.
        /// </summary>
        private ushort[] Cond2Rsv = new ushort[8];
        /// <summary>
        /// 0xAA55 is the only value shown as enabled. WriteLogFlag switches between it and 0, and
        /// any other value read from the device shows as disabled.
        /// </summary>
        public ushort LogFlag = 0;

        public ushort ParameterVersion {
            get { return _parameterVersion; }
            set {
                if (_parameterVersion == value) { return; }
                _parameterVersion = value;
                RaisePropertyChanged(() => ParameterVersion);
            }
        }

        /// <summary>
        /// Both the old-block read and the new conductivity read fill this one property, so
        /// whichever read ran last decides what is shown, saved and written.
        /// </summary>
        public float CondTempCp {
            get { return _condTempCp; }
            set {
                // A NaN never equals the stored float, so assigning NaN to any float property here
                // always raises PropertyChanged.
                if (_condTempCp == value) { return; }
                _condTempCp = value;
                RaisePropertyChanged(() => CondTempCp);
            }
        }

        /// <summary>
        /// Shared the same way: the old block maps Rg1 to Rg4 here, while the new block maps Rg[1]
        /// to Rg[3], putting Rg[0] into CondRg0. The same split applies to CondSampleRx1 to
        /// CondSampleRx4.
        /// </summary>
        public float CondRg1 {
            get { return _condRg1; }
            set {
                if (_condRg1 == value) { return; }
                _condRg1 = value;
                RaisePropertyChanged(() => CondRg1);
            }
        }

        public float CondRg2 {
            get { return _condRg2; }
            set {
                if (_condRg2 == value) { return; }
                _condRg2 = value;
                RaisePropertyChanged(() => CondRg2);
            }
        }

        public float CondRg3 {
            get { return _condRg3; }
            set {
                if (_condRg3 == value) { return; }
                _condRg3 = value;
                RaisePropertyChanged(() => CondRg3);
            }
        }

        /// <summary>
        /// Only the old combined block fills and writes this value.
        /// </summary>
        public float CondRg4 {
            get { return _condRg4; }
            set {
                if (_condRg4 == value) { return; }
                _condRg4 = value;
                RaisePropertyChanged(() => CondRg4);
            }
        }

        /// <summary>
        /// Old block's Cond_K; the new conductivity block's constant goes to CondCondK instead.
        /// </summary>
        public float CondK {
            get { return _condK; }
            set {
                if (_condK == value) { return; }
                _condK = value;
                RaisePropertyChanged(() => CondK);
            }
        }

        public float CondSampleRx1 {
            get { return _condSampleRx1; }
            set {
                if (_condSampleRx1 == value) { return; }
                _condSampleRx1 = value;
                RaisePropertyChanged(() => CondSampleRx1);
            }
        }

        public float CondSampleRx2 {
            get { return _condSampleRx2; }
            set {
                if (_condSampleRx2 == value) { return; }
                _condSampleRx2 = value;
                RaisePropertyChanged(() => CondSampleRx2);
            }
        }

        public float CondSampleRx3 {
            get { return _condSampleRx3; }
            set {
                if (_condSampleRx3 == value) { return; }
                _condSampleRx3 = value;
                RaisePropertyChanged(() => CondSampleRx3);
            }
        }

        public float CondSampleRx4 {
            get { return _condSampleRx4; }
            set {
                if (_condSampleRx4 == value) { return; }
                _condSampleRx4 = value;
                RaisePropertyChanged(() => CondSampleRx4);
            }
        }

        /// <summary>
        /// Old-block only, like CondRlead and Cond2nPow.
        /// </summary>
        public float CondB {
            get { return _condB; }
            set {
                if (_condB == value) { return; }
                _condB = value;
                RaisePropertyChanged(() => CondB);
            }
        }

        /// <summary>
        /// Old-block only; read and written with the combined block.
        /// </summary>
        public float CondRlead {
            get { return _condRlead; }
            set {
                if (_condRlead == value) { return; }
                _condRlead = value;
                RaisePropertyChanged(() => CondRlead);
            }
        }

        public float CondIntercept {
            get { return _condIntercept; }
            set {
                if (_condIntercept == value) { return; }
                _condIntercept = value;
                RaisePropertyChanged(() => CondIntercept);
            }
        }

        public uint CondUserDefine {
            get { return _condUserDefine; }
            set {
                if (_condUserDefine == value) { return; }
                _condUserDefine = value;
                RaisePropertyChanged(() => CondUserDefine);
            }
        }

        /// <summary>
        /// Old block's stored calibration solution word; not the same field as the float
        /// CondCalibSolution that SetCalCondSolution sends.
        /// </summary>
        public ushort CondCalSolution {
            get { return _condCalSolution; }
            set {
                if (_condCalSolution == value) { return; }
                _condCalSolution = value;
                RaisePropertyChanged(() => CondCalSolution);
            }
        }

        public float Cond2nPow {
            get { return _cond2nPow; }
            set {
                if (_cond2nPow == value) { return; }
                _cond2nPow = value;
                RaisePropertyChanged(() => Cond2nPow);
            }
        }

        /// <summary>
        /// Runs GetCondParametersNew to read the separate conductivity block.
        /// </summary>
        private ReactiveCommand _condReadCommand;
        public ReactiveCommand CondReadCommand {
            get { return _condReadCommand; }
            set {
                if (object.Equals(_condReadCommand, value)) { return; }
                _condReadCommand = value;
                RaisePropertyChanged(() => CondReadCommand);
            }
        }

        /// <summary>
        /// Runs SetCondParametersNew, which writes the separate conductivity block whatever the
        /// mode.
        /// </summary>
        private ReactiveCommand _condWriteCommand;
        public ReactiveCommand CondWriteCommand {
            get { return _condWriteCommand; }
            set {
                if (object.Equals(_condWriteCommand, value)) { return; }
                _condWriteCommand = value;
                RaisePropertyChanged(() => CondWriteCommand);
            }
        }

        /// <summary>
        /// Reserved words of the old block's auto-current section. SetParameters always sends
        /// eight, so this array must keep eight entries.
        /// </summary>
        public ushort[] PtsaRsv2 = new ushort[8];
        /// <summary>
        /// Ring of ten readings filled by PtsaReread at PtsaRereadNum; slots not yet read keep 0
        /// and are still shown and saved.
        /// </summary>
        public float[] PtsaRereadValue = new float[10];

        private ReactiveCommand _condCalRCommand;
        public ReactiveCommand CondCalRCommand {
            get { return _condCalRCommand; }
            set {
                if (object.Equals(_condCalRCommand, value)) { return; }
                _condCalRCommand = value;
                RaisePropertyChanged(() => CondCalRCommand);
            }
        }

        private float _condRg0 = 0;
        private float _condSampleRx0 = 0;
        private float _condCondK = 0;
        private float _condPowFactor = 0;
        private float _condRmeasure = 0;
        /// <summary>
        /// Zero-based here while the device stores it one higher; GetCondParametersNew and
        /// SetCondParametersNew convert.
        /// </summary>
        private ushort _condForm = 0;
        private float _condTdsFactor = 0;
        private uint _condSolution = 0;
        private uint _condUserDefineCond = 0;
        private float _condEndingPointLimit = 0;
        private float _condEndingPointAbsLimit = 0;
        private ushort _condEndingPointLimitSolution = 0;
        private ushort _condEndingPointAbsLimitSolution = 0;
        private ushort _condRList = 0;

        public float CondRg0 {
            get { return _condRg0; }
            set {
                if (_condRg0 == value) { return; }
                _condRg0 = value;
                RaisePropertyChanged(() => CondRg0);
            }
        }

        public float CondSampleRx0 {
            get { return _condSampleRx0; }
            set {
                if (_condSampleRx0 == value) { return; }
                _condSampleRx0 = value;
                RaisePropertyChanged(() => CondSampleRx0);
            }
        }

        public float CondCondK {
            get { return _condCondK; }
            set {
                if (_condCondK == value) { return; }
                _condCondK = value;
                RaisePropertyChanged(() => CondCondK);
            }
        }

        public float CondPowFactor {
            get { return _condPowFactor; }
            set {
                if (_condPowFactor == value) { return; }
                _condPowFactor = value;
                RaisePropertyChanged(() => CondPowFactor);
            }
        }

        public float CondRmeasure {
            get { return _condRmeasure; }
            set {
                if (_condRmeasure == value) { return; }
                _condRmeasure = value;
                RaisePropertyChanged(() => CondRmeasure);
            }
        }

        /// <summary>
        /// Zero-based form code: SP400ParameterSave saves 1 as "TDS", 2 as "Resistance" and any
        /// other value as "Conductivity".
        /// </summary>
        public ushort CondForm {
            get { return _condForm; }
            set {
                if (_condForm == value) { return; }
                _condForm = value;
                RaisePropertyChanged(() => CondForm);
            }
        }

        public float CondTdsFactor {
            get { return _condTdsFactor; }
            set {
                if (_condTdsFactor == value) { return; }
                _condTdsFactor = value;
                RaisePropertyChanged(() => CondTdsFactor);
            }
        }

        public uint CondSolution {
            get { return _condSolution; }
            set {
                if (_condSolution == value) { return; }
                _condSolution = value;
                RaisePropertyChanged(() => CondSolution);
            }
        }

        public uint CondUserDefineCond {
            get { return _condUserDefineCond; }
            set {
                if (_condUserDefineCond == value) { return; }
                _condUserDefineCond = value;
                RaisePropertyChanged(() => CondUserDefineCond);
            }
        }

        public float CondEndingPointLimit {
            get { return _condEndingPointLimit; }
            set {
                if (_condEndingPointLimit == value) { return; }
                _condEndingPointLimit = value;
                RaisePropertyChanged(() => CondEndingPointLimit);
            }
        }

        public float CondEndingPointAbsLimit {
            get { return _condEndingPointAbsLimit; }
            set {
                if (_condEndingPointAbsLimit == value) { return; }
                _condEndingPointAbsLimit = value;
                RaisePropertyChanged(() => CondEndingPointAbsLimit);
            }
        }

        public ushort CondEndingPointLimitSolution {
            get { return _condEndingPointLimitSolution; }
            set {
                if (_condEndingPointLimitSolution == value) { return; }
                _condEndingPointLimitSolution = value;
                RaisePropertyChanged(() => CondEndingPointLimitSolution);
            }
        }

        public ushort CondEndingPointAbsLimitSolution {
            get { return _condEndingPointAbsLimitSolution; }
            set {
                if (_condEndingPointAbsLimitSolution == value) { return; }
                _condEndingPointAbsLimitSolution = value;
                RaisePropertyChanged(() => CondEndingPointAbsLimitSolution);
            }
        }

        public ushort CondRList {
            get { return _condRList; }
            set {
                if (_condRList == value) { return; }
                _condRList = value;
                RaisePropertyChanged(() => CondRList);
            }
        }

        /// 
        /// Conductivity
        /// 

        private ReactiveCommand _setCondCalibSolutionCommand;
        /// <summary>
        /// Runs SetCalCondSolution, which sends CondCalibSolution.
        /// </summary>
        public ReactiveCommand SetCondCalibSolutionCommand {
            get { return _setCondCalibSolutionCommand; }
            set {
                if (object.Equals(_setCondCalibSolutionCommand, value)) { return; }
                _setCondCalibSolutionCommand = value;
                RaisePropertyChanged(() => SetCondCalibSolutionCommand);
            }
        }

        private ReactiveCommand _calibrateCondCommand;
        /// <summary>
        /// Runs CalibrateConductivity, which reports a result code but changes no view field.
        /// </summary>
        public ReactiveCommand CalibrateCondCommand {
            get { return _calibrateCondCommand; }
            set {
                if (object.Equals(_calibrateCondCommand, value)) { return; }
                _calibrateCondCommand = value;
                RaisePropertyChanged(() => CalibrateCondCommand);
            }
        }

        private ReactiveCommand _measureCondCommand;
        /// <summary>
        /// Runs MeasureConductivity, which prints one float reading.
        /// </summary>
        public ReactiveCommand MeasureCondCommand {
            get { return _measureCondCommand; }
            set {
                if (object.Equals(_measureCondCommand, value)) { return; }
                _measureCondCommand = value;
                RaisePropertyChanged(() => MeasureCondCommand);
            }
        }

        private ReactiveCommand _condTestDataCommand;
        /// <summary>
        /// Runs GetCondTestData, which prints the stored readings.
        /// </summary>
        public ReactiveCommand CondTestDataCommand {
            get { return _condTestDataCommand; }
            set {
                if (object.Equals(_condTestDataCommand, value)) { return; }
                _condTestDataCommand = value;
                RaisePropertyChanged(() => CondTestDataCommand);
            }
        }

        private float _condCalibSolution = 0;

        /// <summary>
        /// Float value sent by SetCalCondSolution; OnLoaded sets it to 1000 on the first load.
        /// </summary>
        public float CondCalibSolution {
            get { return _condCalibSolution; }
            set {
                if (_condCalibSolution == value) { return; }
                _condCalibSolution = value;
                RaisePropertyChanged(() => CondCalibSolution);
            }
        }

        /// 
        /// PTSA Parameter
        /// 

        private float _ptsaSlope = 0;
        private float _ptsaT1 = 0;
        private float _ptsaT2 = 0;
        /// <summary>
        /// DI AD values per channel as stored on the device. _PTSA2CompensationSet divides live AD
        /// readings by these, so a parameter read must fill them first or the ratios become
        /// infinite.
        /// </summary>
        private ushort _ptsaT365Di = 0;
        private ushort _ptsaS365Di = 0;
        private ushort _ptsaT420Di = 0;
        private ushort _ptsaS420Di = 0;
        private ushort _ptsaAverNum = 0;
        /// <summary>
        /// Drive currents per channel. PtsaReadAD and the measure methods print these view values
        /// next to the AD readings; they are not read back with the AD.
        /// </summary>
        private ushort _ptsacT365 = 0;
        private ushort _ptsacS365 = 0;
        private ushort _ptsacT420 = 0;
        private ushort _ptsacS420 = 0;
        private ushort _ptsaSolution = 0;

        /// <summary>
        /// Old-block only; kept so SetParameters writes them back unchanged.
        /// </summary>
        public float PtsaP1;
        public float PtsaP2;
        public ushort PtsaRsv1;

        /// <summary>
        /// Slope used by the host formulas in PtsaMeasureNO8, PtsaCaculateT1 and
        /// _PTSA2CompensationSet; it comes from a parameter read, or from the fit when
        /// PtsaAdvCalWrite runs in old mode.
        /// </summary>
        public float PtsaSlope {
            get { return _ptsaSlope; }
            set {
                if (_ptsaSlope == value) { return; }
                _ptsaSlope = value;
                RaisePropertyChanged(() => PtsaSlope);
            }
        }

        public float PtsaT1 {
            get { return _ptsaT1; }
            set {
                if (_ptsaT1 == value) { return; }
                _ptsaT1 = value;
                RaisePropertyChanged(() => PtsaT1);
            }
        }

        public float PtsaT2 {
            get { return _ptsaT2; }
            set {
                if (_ptsaT2 == value) { return; }
                _ptsaT2 = value;
                RaisePropertyChanged(() => PtsaT2);
            }
        }

        public ushort PtsaT365Di {
            get { return _ptsaT365Di; }
            set {
                if (_ptsaT365Di == value) { return; }
                _ptsaT365Di = value;
                RaisePropertyChanged(() => PtsaT365Di);
            }
        }

        public ushort PtsaS365Di {
            get { return _ptsaS365Di; }
            set {
                if (_ptsaS365Di == value) { return; }
                _ptsaS365Di = value;
                RaisePropertyChanged(() => PtsaS365Di);
            }
        }

        public ushort PtsaT420Di {
            get { return _ptsaT420Di; }
            set {
                if (_ptsaT420Di == value) { return; }
                _ptsaT420Di = value;
                RaisePropertyChanged(() => PtsaT420Di);
            }
        }

        public ushort PtsaS420Di {
            get { return _ptsaS420Di; }
            set {
                if (_ptsaS420Di == value) { return; }
                _ptsaS420Di = value;
                RaisePropertyChanged(() => PtsaS420Di);
            }
        }

        /// <summary>
        /// Old-block only; read and written with the combined block.
        /// </summary>
        public ushort PtsaAverNum {
            get { return _ptsaAverNum; }
            set {
                if (_ptsaAverNum == value) { return; }
                _ptsaAverNum = value;
                RaisePropertyChanged(() => PtsaAverNum);
            }
        }

        public ushort PtsacT365 {
            get { return _ptsacT365; }
            set {
                if (_ptsacT365 == value) { return; }
                _ptsacT365 = value;
                RaisePropertyChanged(() => PtsacT365);
            }
        }

        public ushort PtsacS365 {
            get { return _ptsacS365; }
            set {
                if (_ptsacS365 == value) { return; }
                _ptsacS365 = value;
                RaisePropertyChanged(() => PtsacS365);
            }
        }

        public ushort PtsacT420 {
            get { return _ptsacT420; }
            set {
                if (_ptsacT420 == value) { return; }
                _ptsacT420 = value;
                RaisePropertyChanged(() => PtsacT420);
            }
        }

        public ushort PtsacS420 {
            get { return _ptsacS420; }
            set {
                if (_ptsacS420 == value) { return; }
                _ptsacS420 = value;
                RaisePropertyChanged(() => PtsacS420);
            }
        }

        public ushort PtsaSolution {
            get { return _ptsaSolution; }
            set {
                if (_ptsaSolution == value) { return; }
                _ptsaSolution = value;
                RaisePropertyChanged(() => PtsaSolution);
            }
        }

        /// 
        /// PTSA Commands
        /// 

        private ReactiveCommand _ptsaMeasureCommand;
        /// <summary>
        /// Runs PtsaReadValue for one reading with status bits.
        /// </summary>
        public ReactiveCommand PtsaMeasureCommand {
            get { return _ptsaMeasureCommand; }
            set {
                if (object.Equals(_ptsaMeasureCommand, value)) { return; }
                _ptsaMeasureCommand = value;
                RaisePropertyChanged(() => PtsaMeasureCommand);
            }
        }

        private ReactiveCommand _ptsaCalZeroCommand;
        /// <summary>
        /// Runs PtsaReadCalZeroValue, which prints the device's new DI values.
        /// </summary>
        public ReactiveCommand PtsaCalZeroCommand {
            get { return _ptsaCalZeroCommand; }
            set {
                if (object.Equals(_ptsaCalZeroCommand, value)) { return; }
                _ptsaCalZeroCommand = value;
                RaisePropertyChanged(() => PtsaCalZeroCommand);
            }
        }

        private ReactiveCommand _ptsaSetCalSolutionCommand;
        /// <summary>
        /// Sends PtsaCalSolution to the device.
        /// </summary>
        public ReactiveCommand PtsaSetCalSolutionCommand {
            get { return _ptsaSetCalSolutionCommand; }
            set {
                if (object.Equals(_ptsaSetCalSolutionCommand, value)) { return; }
                _ptsaSetCalSolutionCommand = value;
                RaisePropertyChanged(() => PtsaSetCalSolutionCommand);
            }
        }

        private ReactiveCommand _ptsaReadCalSolutionCommand;
        /// <summary>
        /// Runs the solution calibration on the device and re-reads parameters on success.
        /// </summary>
        public ReactiveCommand PtsaReadCalSolutionCommand {
            get { return _ptsaReadCalSolutionCommand; }
            set {
                if (object.Equals(_ptsaReadCalSolutionCommand, value)) { return; }
                _ptsaReadCalSolutionCommand = value;
                RaisePropertyChanged(() => PtsaReadCalSolutionCommand);
            }
        }

        // PTSA Calibration
        private float _ptsaCalSolution = 0;
        private float _ptsaMinValue = 0;
        private float _ptsaMaxValue = 0;
        private float _ptsaColorThreshold = 0;
        private float _ptsaTurbThreshold = 0;
        /// <summary>
        /// Filled from a fixed char array by GetPtsaParametersNew; SetPtsaParametersNew calls
        /// ToCharArray on it, so it must not be null when writing.
        /// </summary>
        private string _ptsaProductName;
        private float _ptsaProductFactor = 0;
        /// <summary>
        /// Device calibration result code; see PtsaCalResult for how it is mapped to text.
        /// </summary>
        private ushort _ptsaCalResult = 0;
        private ushort _ptsaS365SwitchGate = 0;
        private ushort _ptsat365d = 0;
        private ushort _ptsas365d = 0;
        private ushort _ptsat420d = 0;
        private ushort _ptsas420d = 0;
        private float _ptsas365dOff = 0;
        /// <summary>
        /// Index 0 to 9 of the next PtsaRereadValue slot.
        /// </summary>
        private ushort _ptsaRereadNum = 0;
        public float PtsaCalSolution {
            get { return _ptsaCalSolution; }
            set {
                if (_ptsaCalSolution == value) { return; }
                _ptsaCalSolution = value;
                RaisePropertyChanged(() => PtsaCalSolution);
            }
        }

        public float PtsaMinValue {
            get { return _ptsaMinValue; }
            set {
                if (_ptsaMinValue == value) { return; }
                _ptsaMinValue = value;
                RaisePropertyChanged(() => PtsaMinValue);
            }
        }

        public float PtsaMaxValue {
            get { return _ptsaMaxValue; }
            set {
                if (_ptsaMaxValue == value) { return; }
                _ptsaMaxValue = value;
                RaisePropertyChanged(() => PtsaMaxValue);
            }
        }

        public float PtsaColorThreshold {
            get { return _ptsaColorThreshold; }
            set {
                if (_ptsaColorThreshold == value) { return; }
                _ptsaColorThreshold = value;
                RaisePropertyChanged(() => PtsaColorThreshold);
            }
        }

        public float PtsaTurbThreshold {
            get { return _ptsaTurbThreshold; }
            set {
                if (_ptsaTurbThreshold == value) { return; }
                _ptsaTurbThreshold = value;
                RaisePropertyChanged(() => PtsaTurbThreshold);
            }
        }

        public string PtsaProductName {
            get { return _ptsaProductName; }
            set {
                if (_ptsaProductName == value) { return; }
                _ptsaProductName = value;
                RaisePropertyChanged(() => PtsaProductName);
            }
        }

        public float PtsaProductFactor {
            get { return _ptsaProductFactor; }
            set {
                if (_ptsaProductFactor == value) { return; }
                _ptsaProductFactor = value;
                RaisePropertyChanged(() => PtsaProductFactor);
            }
        }

        /// <summary>
        /// GetPtsaParametersNew maps 0 to "Success" and 1 to 4 to warning texts in PtsaCalInfo; any
        /// other code leaves PtsaCalInfo as it was.
        /// </summary>
        public ushort PtsaCalResult {
            get { return _ptsaCalResult; }
            set {
                if (_ptsaCalResult == value) { return; }
                _ptsaCalResult = value;
                RaisePropertyChanged(() => PtsaCalResult);
            }
        }

        public ushort PtsaS365SwitchGate {
            get { return _ptsaS365SwitchGate; }
            set {
                if (_ptsaS365SwitchGate == value) { return; }
                _ptsaS365SwitchGate = value;
                RaisePropertyChanged(() => PtsaS365SwitchGate);
            }
        }

        public ushort Ptsat365d {
            get { return _ptsat365d; }
            set {
                if (_ptsat365d == value) { return; }
                _ptsat365d = value;
                RaisePropertyChanged(() => Ptsat365d);
            }
        }

        public ushort Ptsas365d {
            get { return _ptsas365d; }
            set {
                if (_ptsas365d == value) { return; }
                _ptsas365d = value;
                RaisePropertyChanged(() => Ptsas365d);
            }
        }

        public ushort Ptsat420d {
            get { return _ptsat420d; }
            set {
                if (_ptsat420d == value) { return; }
                _ptsat420d = value;
                RaisePropertyChanged(() => Ptsat420d);
            }
        }

        public ushort Ptsas420d {
            get { return _ptsas420d; }
            set {
                if (_ptsas420d == value) { return; }
                _ptsas420d = value;
                RaisePropertyChanged(() => Ptsas420d);
            }
        }

        public float Ptsas365dOff {
            get { return _ptsas365dOff; }
            set {
                if (_ptsas365dOff == value) { return; }
                _ptsas365dOff = value;
                RaisePropertyChanged(() => Ptsas365dOff);
            }
        }

        /// <summary>
        /// Bound so the user can change the next slot; PtsaReread turns any value of 10 or more
        /// into 0 before use, keeping the index inside the ten-slot array.
        /// </summary>
        public ushort PtsaRereadNum {
            get { return _ptsaRereadNum; }
            set
            {
                if (_ptsaRereadNum == value) { return; }
                _ptsaRereadNum = value;
                RaisePropertyChanged(() => PtsaRereadNum);
            }
        }

        private ReactiveCommand _ptsaReadCommand;
        /// <summary>
        /// Runs GetPtsaParametersNew for the separate PTSA block.
        /// </summary>
        public ReactiveCommand PtsaReadCommand {
            get { return _ptsaReadCommand; }
            set {
                if (object.Equals(_ptsaReadCommand, value)) { return; }
                _ptsaReadCommand = value;
                RaisePropertyChanged(() => PtsaReadCommand);
            }
        }

        private ReactiveCommand _ptsaWriteCommand;
        /// <summary>
        /// Runs SetPtsaParametersNew for the separate PTSA block.
        /// </summary>
        public ReactiveCommand PtsaWriteCommand {
            get { return _ptsaWriteCommand; }
            set {
                if (object.Equals(_ptsaWriteCommand, value)) { return; }
                _ptsaWriteCommand = value;
                RaisePropertyChanged(() => PtsaWriteCommand);
            }
        }

        private ReactiveCommand _ptsaAdvCaculateNewCommand;
        /// <summary>
        /// Runs PtsaAdvCalCaculateNew, the fit with the modeSP710Serials2 mode and the looser
        /// residual limit.
        /// </summary>
        public ReactiveCommand PtsaAdvCaculateNewCommand {
            get { return _ptsaAdvCaculateNewCommand; }
            set {
                if (object.Equals(_ptsaAdvCaculateNewCommand, value)) { return; }
                _ptsaAdvCaculateNewCommand = value;
                RaisePropertyChanged(() => PtsaAdvCaculateNewCommand);
            }
        }

        private ReactiveCommand _ptsaRereadCommand;
        /// <summary>
        /// Takes one more reading into the ten-slot ring.
        /// </summary>
        public ReactiveCommand PtsaRereadCommand {
            get { return _ptsaRereadCommand; }
            set {
                if (object.Equals(_ptsaRereadCommand, value)) { return; }
                _ptsaRereadCommand = value;
                RaisePropertyChanged(() => PtsaRereadCommand);
            }
        }

        private ReactiveCommand _ptsaShowRereadValueCommand;
        /// <summary>
        /// Prints all ten ring slots.
        /// </summary>
        public ReactiveCommand PtsaShowRereadValueCommand {
            get { return _ptsaShowRereadValueCommand; }
            set {
                if (object.Equals(_ptsaShowRereadValueCommand, value)) { return; }
                _ptsaShowRereadValueCommand = value;
                RaisePropertyChanged(() => PtsaShowRereadValueCommand);
            }
        }

        private ReactiveCommand _ptsaParaSaveCommand;
        /// <summary>
        /// Saves a PTSA record built from the current view values.
        /// </summary>
        public ReactiveCommand PtsaParaSaveCommand {
            get { return _ptsaParaSaveCommand; }
            set {
                if (object.Equals(_ptsaParaSaveCommand, value)) { return; }
                _ptsaParaSaveCommand = value;
                RaisePropertyChanged(() => PtsaParaSaveCommand);
            }
        }

        /// <summary>
        /// Eight compensation coefficients and eight gain values of PTSA block 2; index i belongs
        /// to PGA 1, 2, 5, 10, 20, 50, 100 and 200 in _PTSA2CompensationSet.
        /// </summary>
        private float _originScmp0 = 0;
        private float _originScmp1 = 0;
        private float _originScmp2 = 0;
        private float _originScmp3 = 0;
        private float _originScmp4 = 0;
        private float _originScmp5 = 0;
        private float _originScmp6 = 0;
        private float _originScmp7 = 0;
        private float _gainIndexV0 = 0;
        private float _gainIndexV1 = 0;
        private float _gainIndexV2 = 0;
        private float _gainIndexV3 = 0;
        private float _gainIndexV4 = 0;
        private float _gainIndexV5 = 0;
        private float _gainIndexV6 = 0;
        private float _gainIndexV7 = 0;

        public float originScmp0 {
            get { return _originScmp0; }
            set {
                if (_originScmp0 == value) { return; }
                _originScmp0 = value;
                RaisePropertyChanged(() => originScmp0);
            }
        }

        public float originScmp1 {
            get { return _originScmp1; }
            set {
                if (_originScmp1 == value) { return; }
                _originScmp1 = value;
                RaisePropertyChanged(() => originScmp1);
            }
        }

        public float originScmp2 {
            get { return _originScmp2; }
            set {
                if (_originScmp2 == value) { return; }
                _originScmp2 = value;
                RaisePropertyChanged(() => originScmp2);
            }
        }

        public float originScmp3 {
            get { return _originScmp3; }
            set {
                if (_originScmp3 == value) { return; }
                _originScmp3 = value;
                RaisePropertyChanged(() => originScmp3);
            }
        }

        public float originScmp4 {
            get { return _originScmp4; }
            set {
                if (_originScmp4 == value) { return; }
                _originScmp4 = value;
                RaisePropertyChanged(() => originScmp4);
            }
        }

        public float originScmp5 {
            get { return _originScmp5; }
            set {
                if (_originScmp5 == value) { return; }
                _originScmp5 = value;
                RaisePropertyChanged(() => originScmp5);
            }
        }

        public float originScmp6 {
            get { return _originScmp6; }
            set {
                if (_originScmp6 == value) { return; }
                _originScmp6 = value;
                RaisePropertyChanged(() => originScmp6);
            }
        }

        public float originScmp7 {
            get { return _originScmp7; }
            set {
                if (_originScmp7 == value) { return; }
                _originScmp7 = value;
                RaisePropertyChanged(() => originScmp7);
            }
        }

        /// <summary>
        /// Read and written with block 2 but never computed in this class.
        /// </summary>
        public float gainIndexV0 {
            get { return _gainIndexV0; }
            set {
                if (_gainIndexV0 == value) { return; }
                _gainIndexV0 = value;
                RaisePropertyChanged(() => gainIndexV0);
            }
        }

        public float gainIndexV1 {
            get { return _gainIndexV1; }
            set {
                if (_gainIndexV1 == value) { return; }
                _gainIndexV1 = value;
                RaisePropertyChanged(() => gainIndexV1);
            }
        }

        public float gainIndexV2 {
            get { return _gainIndexV2; }
            set {
                if (_gainIndexV2 == value) { return; }
                _gainIndexV2 = value;
                RaisePropertyChanged(() => gainIndexV2);
            }
        }

        public float gainIndexV3 {
            get { return _gainIndexV3; }
            set {
                if (_gainIndexV3 == value) { return; }
                _gainIndexV3 = value;
                RaisePropertyChanged(() => gainIndexV3);
            }
        }

        public float gainIndexV4 {
            get { return _gainIndexV4; }
            set {
                if (_gainIndexV4 == value) { return; }
                _gainIndexV4 = value;
                RaisePropertyChanged(() => gainIndexV4);
            }
        }

        public float gainIndexV5 {
            get { return _gainIndexV5; }
            set {
                if (_gainIndexV5 == value) { return; }
                _gainIndexV5 = value;
                RaisePropertyChanged(() => gainIndexV5);
            }
        }

        public float gainIndexV6 {
            get { return _gainIndexV6; }
            set {
                if (_gainIndexV6 == value) { return; }
                _gainIndexV6 = value;
                RaisePropertyChanged(() => gainIndexV6);
            }
        }

        public float gainIndexV7 {
            get { return _gainIndexV7; }
            set {
                if (_gainIndexV7 == value) { return; }
                _gainIndexV7 = value;
                RaisePropertyChanged(() => gainIndexV7);
            }
        }

        private ReactiveCommand _ptsa2ReadCommand;
        /// <summary>
        /// Runs GetPtsaParameters2 for block 2.
        /// </summary>
        public ReactiveCommand Ptsa2ReadCommand {
            get { return _ptsa2ReadCommand; }
            set {
                if (object.Equals(_ptsa2ReadCommand, value)) { return; }
                _ptsa2ReadCommand = value;
                RaisePropertyChanged(() => Ptsa2ReadCommand);
            }
        }

        private ReactiveCommand _ptsa2WriteCommand;
        public ReactiveCommand Ptsa2WriteCommand {
            get { return _ptsa2WriteCommand; }
            set {
                if (object.Equals(_ptsa2WriteCommand, value)) { return; }
                _ptsa2WriteCommand = value;
                RaisePropertyChanged(() => Ptsa2WriteCommand);
            }
        }

        private float _ptsa2Solution200PGA = 0;
        /// <summary>
        /// Known solution value for the PGA 200 range, passed to _PTSA2CompensationSet with index
        /// 7; the other Ptsa2Solution values pair with indexes 6 down to 2.
        /// </summary>
        public float Ptsa2Solution200PGA {
            get { return _ptsa2Solution200PGA; }
            set {
                if (_ptsa2Solution200PGA == value) { return; }
                _ptsa2Solution200PGA = value;
                RaisePropertyChanged(() => Ptsa2Solution200PGA);
            }
        }

        private ReactiveCommand _ptsa2Set200PGACommand;
        public ReactiveCommand Ptsa2Set200PGACommand {
            get { return _ptsa2Set200PGACommand; }
            set {
                if (object.Equals(_ptsa2Set200PGACommand, value)) { return; }
                _ptsa2Set200PGACommand = value;
                RaisePropertyChanged(() => Ptsa2Set200PGACommand);
            }
        }

        private float _ptsa2Solution100PGA = 0;
        public float Ptsa2Solution100PGA {
            get { return _ptsa2Solution100PGA; }
            set {
                if (_ptsa2Solution100PGA == value) { return; }
                _ptsa2Solution100PGA = value;
                RaisePropertyChanged(() => Ptsa2Solution100PGA);
            }
        }

        private ReactiveCommand _ptsa2Set100PGACommand;
        public ReactiveCommand Ptsa2Set100PGACommand {
            get { return _ptsa2Set100PGACommand; }
            set {
                if (object.Equals(_ptsa2Set100PGACommand, value)) { return; }
                _ptsa2Set100PGACommand = value;
                RaisePropertyChanged(() => Ptsa2Set100PGACommand);
            }
        }

        private float _ptsa2Solution50PGA = 0;
        public float Ptsa2Solution50PGA {
            get { return _ptsa2Solution50PGA; }
            set {
                if (_ptsa2Solution50PGA == value) { return; }
                _ptsa2Solution50PGA = value;
                RaisePropertyChanged(() => Ptsa2Solution50PGA);
            }
        }

        private ReactiveCommand _ptsa2Set50PGACommand;
        public ReactiveCommand Ptsa2Set50PGACommand {
            get { return _ptsa2Set50PGACommand; }
            set {
                if (object.Equals(_ptsa2Set50PGACommand, value)) { return; }
                _ptsa2Set50PGACommand = value;
                RaisePropertyChanged(() => Ptsa2Set50PGACommand);
            }
        }

        private float _ptsa2Solution20PGA = 0;
        public float Ptsa2Solution20PGA {
            get { return _ptsa2Solution20PGA; }
            set {
                if (_ptsa2Solution20PGA == value) { return; }
                _ptsa2Solution20PGA = value;
                RaisePropertyChanged(() => Ptsa2Solution20PGA);
            }
        }

        private ReactiveCommand _ptsa2Set20PGACommand;
        public ReactiveCommand Ptsa2Set20PGACommand {
            get { return _ptsa2Set20PGACommand; }
            set {
                if (object.Equals(_ptsa2Set20PGACommand, value)) { return; }
                _ptsa2Set20PGACommand = value;
                RaisePropertyChanged(() => Ptsa2Set20PGACommand);
            }
        }

        private float _ptsa2Solution10PGA = 0;
        public float Ptsa2Solution10PGA {
            get { return _ptsa2Solution10PGA; }
            set {
                if (_ptsa2Solution10PGA == value) { return; }
                _ptsa2Solution10PGA = value;
                RaisePropertyChanged(() => Ptsa2Solution10PGA);
            }
        }

        private ReactiveCommand _ptsa2Set10PGACommand;
        public ReactiveCommand Ptsa2Set10PGACommand {
            get { return _ptsa2Set10PGACommand; }
            set {
                if (object.Equals(_ptsa2Set10PGACommand, value)) { return; }
                _ptsa2Set10PGACommand = value;
                RaisePropertyChanged(() => Ptsa2Set10PGACommand);
            }
        }

        private float _ptsa2Solution5PGA = 0;
        public float Ptsa2Solution5PGA {
            get { return _ptsa2Solution5PGA; }
            set {
                if (_ptsa2Solution5PGA == value) { return; }
                _ptsa2Solution5PGA = value;
                RaisePropertyChanged(() => Ptsa2Solution5PGA);
            }
        }

        private ReactiveCommand _ptsa2Set5PGACommand;
        public ReactiveCommand Ptsa2Set5PGACommand {
            get { return _ptsa2Set5PGACommand; }
            set {
                if (object.Equals(_ptsa2Set5PGACommand, value)) { return; }
                _ptsa2Set5PGACommand = value;
                RaisePropertyChanged(() => Ptsa2Set5PGACommand);
            }
        }

        /// 
        /// PTSA AutoZeroCurrent && AutoMeasureCurrent
        /// 

        private float _ptsat1Start = 0;
        /// <summary>
        /// Search settings of PtsaAutoSetT1, including t1 start; the constructor sets start
        /// 0.045985, step 0.01, range 0 to 0.1 and target window 97 to 100.5.
        /// </summary>
        private float _ptsat1Step = 0;
        private float _ptsat1Max = 0;
        private float _ptsat1Min = 0;
        private float _ptsaEndPointMax = 0;
        private float _ptsaEndPointMin = 0;


        public float Ptsat1Start {
            get { return _ptsat1Start; }
            set {
                if (_ptsat1Start == value) { return; }
                _ptsat1Start = value;
                RaisePropertyChanged(() => Ptsat1Start);
            }
        }

        public float Ptsat1Step {
            get { return _ptsat1Step; }
            set {
                if (_ptsat1Step == value) { return; }
                _ptsat1Step = value;
                RaisePropertyChanged(() => Ptsat1Step);
            }
        }

        public float Ptsat1Max {
            get { return _ptsat1Max; }
            set {
                if (_ptsat1Max == value) { return; }
                _ptsat1Max = value;
                RaisePropertyChanged(() => Ptsat1Max);
            }
        }

        public float Ptsat1Min {
            get { return _ptsat1Min; }
            set {
                if (_ptsat1Min == value) { return; }
                _ptsat1Min = value;
                RaisePropertyChanged(() => Ptsat1Min);
            }
        }

        /// <summary>
        /// Upper end of the accepted reading; PtsaAutoSetT1 stops as soon as a reading lies in
        /// [PtsaEndPointMin, PtsaEndPointMax].
        /// </summary>
        public float PtsaEndPointMax {
            get { return _ptsaEndPointMax; }
            set {
                if (_ptsaEndPointMax == value) { return; }
                _ptsaEndPointMax = value;
                RaisePropertyChanged(() => PtsaEndPointMax);
            }
        }

        public float PtsaEndPointMin {
            get { return _ptsaEndPointMin; }
            set {
                if (_ptsaEndPointMin == value) { return; }
                _ptsaEndPointMin = value;
                RaisePropertyChanged(() => PtsaEndPointMin);
            }
        }

        private ReactiveCommand _ptsaT1AutoSetCommand;
        /// <summary>
        /// Runs PtsaAutoSetT1, the host-side t1 search.
        /// </summary>
        public ReactiveCommand PtsaT1AutoSetCommand {
            get { return _ptsaT1AutoSetCommand; }
            set {
                if (object.Equals(_ptsaT1AutoSetCommand, value)) { return; }
                _ptsaT1AutoSetCommand = value;
                RaisePropertyChanged(() => PtsaT1AutoSetCommand);
            }
        }

        private ReactiveCommand _ptsaGetCurCommand;
        /// <summary>
        /// Runs PtsaGetCurrent to refresh the four currents.
        /// </summary>
        public ReactiveCommand PtsaGetCurCommand {
            get { return _ptsaGetCurCommand; }
            set {
                if (object.Equals(_ptsaGetCurCommand, value)) { return; }
                _ptsaGetCurCommand = value;
                RaisePropertyChanged(() => PtsaGetCurCommand);
            }
        }

        private ReactiveCommand _ptsaSetCurCommand;
        /// <summary>
        /// Runs PtsaSetCurrent with the channel name as parameter.
        /// </summary>
        public ReactiveCommand PtsaSetCurCommand {
            get { return _ptsaSetCurCommand; }
            set {
                if (object.Equals(_ptsaSetCurCommand, value)) { return; }
                _ptsaSetCurCommand = value;
                RaisePropertyChanged(() => PtsaSetCurCommand);
            }
        }

        private ReactiveCommand _ptsaPCAutoCurCommand;
        /// <summary>
        /// Runs the host-side search PCPtsaAutoCurrent for the channel named by the parameter:
        /// "T365", "S365", "T420" or "S420".
        /// </summary>
        public ReactiveCommand PtsaPCAutoCurCommand {
            get { return _ptsaPCAutoCurCommand; }
            set {
                if (object.Equals(_ptsaPCAutoCurCommand, value)) { return; }
                _ptsaPCAutoCurCommand = value;
                RaisePropertyChanged(() => PtsaPCAutoCurCommand);
            }
        }

        private ReactiveCommand _ptsaStopPCAutoCurCommand;
        /// <summary>
        /// Sets the stop flag polled by PCPtsaAutoCurrent.
        /// </summary>
        public ReactiveCommand PtsaStopPCAutoCurCommand {
            get { return _ptsaStopPCAutoCurCommand; }
            set {
                if (object.Equals(_ptsaStopPCAutoCurCommand, value)) { return; }
                _ptsaStopPCAutoCurCommand = value;
                RaisePropertyChanged(() => PtsaStopPCAutoCurCommand);
            }
        }

        /// <summary>
        /// Set by PtsaStopAutoCurrent and checked once per round of PCPtsaAutoCurrent, which clears
        /// it on start; a stop takes effect only after the current set and read round trip
        /// finishes.
        /// </summary>
        public bool PtsaStopAutoCurrentFlag = false;

        /// <summary>
        /// Start, step and AD window per channel for PCPtsaAutoCurrent, defaulted from
        /// SP4xx7xx_CommonPara and editable in the view.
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

        public ushort PtsatAutoT365Start {
            get { return _ptsatAutoT365Start; }
            set {
                if (_ptsatAutoT365Start == value) { return; }
                _ptsatAutoT365Start = value;
                RaisePropertyChanged(() => PtsatAutoT365Start);
            }
        }

        public ushort PtsatAutoT365Step {
            get { return _ptsatAutoT365Step; }
            set {
                if (_ptsatAutoT365Step == value) { return; }
                _ptsatAutoT365Step = value;
                RaisePropertyChanged(() => PtsatAutoT365Step);
            }
        }

        public ushort PtsatAutoT365Max {
            get { return _ptsatAutoT365Max; }
            set {
                if (_ptsatAutoT365Max == value) { return; }
                _ptsatAutoT365Max = value;
                RaisePropertyChanged(() => PtsatAutoT365Max);
            }
        }

        public ushort PtsatAutoT365Min {
            get { return _ptsatAutoT365Min; }
            set {
                if (_ptsatAutoT365Min == value) { return; }
                _ptsatAutoT365Min = value;
                RaisePropertyChanged(() => PtsatAutoT365Min);
            }
        }

        public ushort PtsatAutoS365Start {
            get { return _ptsatAutoS365Start; }
            set {
                if (_ptsatAutoS365Start == value) { return; }
                _ptsatAutoS365Start = value;
                RaisePropertyChanged(() => PtsatAutoS365Start);
            }
        }

        public ushort PtsatAutoS365Step {
            get { return _ptsatAutoS365Step; }
            set {
                if (_ptsatAutoS365Step == value) { return; }
                _ptsatAutoS365Step = value;
                RaisePropertyChanged(() => PtsatAutoS365Step);
            }
        }

        public ushort PtsatAutoS365Max {
            get { return _ptsatAutoS365Max; }
            set {
                if (_ptsatAutoS365Max == value) { return; }
                _ptsatAutoS365Max = value;
                RaisePropertyChanged(() => PtsatAutoS365Max);
            }
        }

        public ushort PtsatAutoS365Min {
            get { return _ptsatAutoS365Min; }
            set {
                if (_ptsatAutoS365Min == value) { return; }
                _ptsatAutoS365Min = value;
                RaisePropertyChanged(() => PtsatAutoS365Min);
            }
        }

        public ushort PtsatAutoT420Start {
            get { return _ptsatAutoT420Start; }
            set {
                if (_ptsatAutoT420Start == value) { return; }
                _ptsatAutoT420Start = value;
                RaisePropertyChanged(() => PtsatAutoT420Start);
            }
        }

        public ushort PtsatAutoT420Step {
            get { return _ptsatAutoT420Step; }
            set {
                if (_ptsatAutoT420Step == value) { return; }
                _ptsatAutoT420Step = value;
                RaisePropertyChanged(() => PtsatAutoT420Step);
            }
        }

        public ushort PtsatAutoT420Max {
            get { return _ptsatAutoT420Max; }
            set {
                if (_ptsatAutoT420Max == value) { return; }
                _ptsatAutoT420Max = value;
                RaisePropertyChanged(() => PtsatAutoT420Max);
            }
        }

        public ushort PtsatAutoT420Min {
            get { return _ptsatAutoT420Min; }
            set {
                if (_ptsatAutoT420Min == value) { return; }
                _ptsatAutoT420Min = value;
                RaisePropertyChanged(() => PtsatAutoT420Min);
            }
        }

        public ushort PtsatAutoS420Start {
            get { return _ptsatAutoS420Start; }
            set {
                if (_ptsatAutoS420Start == value) { return; }
                _ptsatAutoS420Start = value;
                RaisePropertyChanged(() => PtsatAutoS420Start);
            }
        }

        public ushort PtsatAutoS420Step {
            get { return _ptsatAutoS420Step; }
            set {
                if (_ptsatAutoS420Step == value) { return; }
                _ptsatAutoS420Step = value;
                RaisePropertyChanged(() => PtsatAutoS420Step);
            }
        }

        public ushort PtsatAutoS420Max {
            get { return _ptsatAutoS420Max; }
            set {
                if (_ptsatAutoS420Max == value) { return; }
                _ptsatAutoS420Max = value;
                RaisePropertyChanged(() => PtsatAutoS420Max);
            }
        }

        public ushort PtsatAutoS420Min {
            get { return _ptsatAutoS420Min; }
            set {
                if (_ptsatAutoS420Min == value) { return; }
                _ptsatAutoS420Min = value;
                RaisePropertyChanged(() => PtsatAutoS420Min);
            }
        }

        /// 
        /// PTSA Calibration
        /// 

        private ReactiveCommand _ptsatMeasureDICommand;
        /// <summary>
        /// Captures the DI AD values used as divisors in every host calibration formula.
        /// </summary>
        public ReactiveCommand PtsatMeasureDICommand {
            get { return _ptsatMeasureDICommand; }
            set {
                if (object.Equals(_ptsatMeasureDICommand, value)) { return; }
                _ptsatMeasureDICommand = value;
                RaisePropertyChanged(() => PtsatMeasureDICommand);
            }
        }

        private ReactiveCommand _ptsatMeasure100Command;
        /// <summary>
        /// Captures the 100 ppb AD values used by PtsaCalibrate.
        /// </summary>
        public ReactiveCommand PtsatMeasure100Command {
            get { return _ptsatMeasure100Command; }
            set {
                if (object.Equals(_ptsatMeasure100Command, value)) { return; }
                _ptsatMeasure100Command = value;
                RaisePropertyChanged(() => PtsatMeasure100Command);
            }
        }

        private ReactiveCommand _ptsatMeasureNO8Command;
        /// <summary>
        /// Captures the NO.8 AD values used by PtsaCaculateT1.
        /// </summary>
        public ReactiveCommand PtsatMeasureNO8Command {
            get { return _ptsatMeasureNO8Command; }
            set {
                if (object.Equals(_ptsatMeasureNO8Command, value)) { return; }
                _ptsatMeasureNO8Command = value;
                RaisePropertyChanged(() => PtsatMeasureNO8Command);
            }
        }

        private ReactiveCommand _ptsaCalibrateCommand;
        /// <summary>
        /// Computes and writes the slope from the DI and 100 ppb captures.
        /// </summary>
        public ReactiveCommand PtsaCalibrateCommand {
            get { return _ptsaCalibrateCommand; }
            set {
                if (object.Equals(_ptsaCalibrateCommand, value)) { return; }
                _ptsaCalibrateCommand = value;
                RaisePropertyChanged(() => PtsaCalibrateCommand);
            }
        }

        private ReactiveCommand _ptsaWriteSlopeCommand;
        /// <summary>
        /// Runs PtsaCalWriteSlope directly.
        /// </summary>
        public ReactiveCommand PtsaWriteSlopeCommand {
            get { return _ptsaWriteSlopeCommand; }
            set {
                if (object.Equals(_ptsaWriteSlopeCommand, value)) { return; }
                _ptsaWriteSlopeCommand = value;
                RaisePropertyChanged(() => PtsaWriteSlopeCommand);
            }
        }

        private ReactiveCommand _ptsatCaculateT1Command;
        public ReactiveCommand PtsatCaculateT1Command {
            get { return _ptsatCaculateT1Command; }
            set {
                if (object.Equals(_ptsatCaculateT1Command, value)) { return; }
                _ptsatCaculateT1Command = value;
                RaisePropertyChanged(() => PtsatCaculateT1Command);
            }
        }

        private ReactiveCommand _ptsatWriteT1Command;
        public ReactiveCommand PtsatWriteT1Command {
            get { return _ptsatWriteT1Command; }
            set {
                if (object.Equals(_ptsatWriteT1Command, value)) { return; }
                _ptsatWriteT1Command = value;
                RaisePropertyChanged(() => PtsatWriteT1Command);
            }
        }

        /// <summary>
        /// AD readings in channel order t365, s365, t420, s420 from PtsaMeasureDI. A zero entry
        /// means not yet measured, which PtsaCalibrate checks; they are the divisors of the ratios
        /// in PtsaCalibrate, PtsaMeasureNO8 and PtsaCaculateT1.
        /// </summary>
        public ushort[] PtsaCalDIAD = new ushort[4];

        /// <summary>
        /// Same layout, captured by PtsaMeasure100; used only by PtsaCalibrate.
        /// </summary>
        public ushort[] PtsaCal100AD = new ushort[4];

        /// <summary>
        /// Same layout, captured by PtsaMeasureNO8; PtsaCaculateT1 requires all four entries to be
        /// nonzero.
        /// </summary>
        public ushort[] PtsaCalNo8AD = new ushort[4];

        /// <summary>
        /// Set by PtsaCaculateT1 and PtsaCalibrate just before they call PtsaCalWriteT1 and
        /// PtsaCalWriteSlope.
        /// </summary>
        public float PtsaCalT1;
        public float PtsaCalSlope;

        /// <summary>
        /// Expected value of the NO.8 solution, 100 by default; PtsaCaculateT1 resets any value of
        /// 0 or below to 100.
        /// </summary>
        private float _ptsaNO8Value = 100;

        public float PtsaNO8Value {
            get { return _ptsaNO8Value; }
            set {
                if (_ptsaNO8Value == value) { return; }
                _ptsaNO8Value = value;
                RaisePropertyChanged(() => PtsaNO8Value);
            }
        }

        /// 
        /// PTSA AutoCurrent
        /// 

        private ushort _ptsaAutoT365Min = 0;
        /// <summary>
        /// AD windows for the device-side auto current, filled by PtsaAutoReadPara or the old-block
        /// read and sent by PtsaAutoWritePara or SetParameters as Min and Max pairs in channel
        /// order.
        /// </summary>
        private ushort _ptsaAutoT365Max = 0;
        private ushort _ptsaAutoS365Min = 0;
        private ushort _ptsaAutoS365Max = 0;
        private ushort _ptsaAutoT420Min = 0;
        private ushort _ptsaAutoT420Max = 0;
        private ushort _ptsaAutoS420Min = 0;
        private ushort _ptsaAutoS420Max = 0;

        public ushort PtsaAutoT365Min {
            get { return _ptsaAutoT365Min; }
            set {
                if (_ptsaAutoT365Min == value) { return; }
                _ptsaAutoT365Min = value;
                RaisePropertyChanged(() => PtsaAutoT365Min);
            }
        }

        public ushort PtsaAutoT365Max {
            get { return _ptsaAutoT365Max; }
            set {
                if (_ptsaAutoT365Max == value) { return; }
                _ptsaAutoT365Max = value;
                RaisePropertyChanged(() => PtsaAutoT365Max);
            }
        }

        public ushort PtsaAutoS365Min {
            get { return _ptsaAutoS365Min; }
            set {
                if (_ptsaAutoS365Min == value) { return; }
                _ptsaAutoS365Min = value;
                RaisePropertyChanged(() => PtsaAutoS365Min);
            }
        }

        public ushort PtsaAutoS365Max {
            get { return _ptsaAutoS365Max; }
            set {
                if (_ptsaAutoS365Max == value) { return; }
                _ptsaAutoS365Max = value;
                RaisePropertyChanged(() => PtsaAutoS365Max);
            }
        }

        public ushort PtsaAutoT420Min {
            get { return _ptsaAutoT420Min; }
            set {
                if (_ptsaAutoT420Min == value) { return; }
                _ptsaAutoT420Min = value;
                RaisePropertyChanged(() => PtsaAutoT420Min);
            }
        }

        public ushort PtsaAutoT420Max {
            get { return _ptsaAutoT420Max; }
            set {
                if (_ptsaAutoT420Max == value) { return; }
                _ptsaAutoT420Max = value;
                RaisePropertyChanged(() => PtsaAutoT420Max);
            }
        }

        public ushort PtsaAutoS420Min {
            get { return _ptsaAutoS420Min; }
            set {
                if (_ptsaAutoS420Min == value) { return; }
                _ptsaAutoS420Min = value;
                RaisePropertyChanged(() => PtsaAutoS420Min);
            }
        }

        public ushort PtsaAutoS420Max {
            get { return _ptsaAutoS420Max; }
            set {
                if (_ptsaAutoS420Max == value) { return; }
                _ptsaAutoS420Max = value;
                RaisePropertyChanged(() => PtsaAutoS420Max);
            }
        }

        private ReactiveCommand _ptsaAutoReadCommand;
        /// <summary>
        /// Reads the eight auto-current window values and unlocks PtsaAutoWriteCommand.
        /// </summary>
        public ReactiveCommand PtsaAutoReadCommand {
            get { return _ptsaAutoReadCommand; }
            set {
                if (object.Equals(_ptsaAutoReadCommand, value)) { return; }
                _ptsaAutoReadCommand = value;
                RaisePropertyChanged(() => PtsaAutoReadCommand);
            }
        }

        private ReactiveCommand _ptsaAutoWriteCommand;
        /// <summary>
        /// Writes the eight window values, only after a successful read.
        /// </summary>
        public ReactiveCommand PtsaAutoWriteCommand {
            get { return _ptsaAutoWriteCommand; }
            set {
                if (object.Equals(_ptsaAutoWriteCommand, value)) { return; }
                _ptsaAutoWriteCommand = value;
                RaisePropertyChanged(() => PtsaAutoWriteCommand);
            }
        }

        /// 
        /// Temperature Parameters
        /// 

        private ushort[] Temperature2Rsv = new ushort[7];
        /// <summary>
        /// Reserved values round-tripped unchanged: seven words of the old temperature section and
        /// sixteen bytes of the new temperature block, whose Rsv must hold at least 16 entries on
        /// read and at most 16 on write.
        /// </summary>
        public byte[] TemperatureRsv = new byte[16];

        // User define
        private float _temperatureK = 0;
        private float _temperatureB = 0;
        private float _temperatureRx = 0;
        // SP700
        private float _temperatureR0 = 0;
        private float _temperatureRtda = 0;
        /// <summary>
        /// Zero-based in the view; both temperature reads subtract one from the device value and
        /// both writes add it back.
        /// </summary>
        private ushort _temperatureUnit = 0;

        // Calibration
        private float _temperatureCalR0 = 0;
        /// <summary>
        /// Calibration scratch values: R0 and R1 are resistances captured by the temperature read
        /// methods, T1 is entered by the user and Rtda is computed; none reach the device until a
        /// result write copies R0 and Rtda.
        /// </summary>
        private float _temperatureCalR1 = 0;
        private float _temperatureCalRtda = 0;
        private float _temperatureCalT1 = 0;

        /// <summary>
        /// Old-block slope and offset; the new block's pair goes to TemperatureTempK and
        /// TemperatureTempB.
        /// </summary>
        public float TemperatureK {
            get { return _temperatureK; }
            set {
                if (_temperatureK == value) { return; }
                _temperatureK = value;
                RaisePropertyChanged(() => TemperatureK);
            }
        }

        public float TemperatureB {
            get { return _temperatureB; }
            set {
                if (_temperatureB == value) { return; }
                _temperatureB = value;
                RaisePropertyChanged(() => TemperatureB);
            }
        }

        public float TemperatureRx {
            get { return _temperatureRx; }
            set {
                if (_temperatureRx == value) { return; }
                _temperatureRx = value;
                RaisePropertyChanged(() => TemperatureRx);
            }
        }

        public float TemperatureR0 {
            get { return _temperatureR0; }
            set {
                if (_temperatureR0 == value) { return; }
                _temperatureR0 = value;
                RaisePropertyChanged(() => TemperatureR0);
            }
        }

        public float TemperatureRtda {
            get { return _temperatureRtda; }
            set {
                if (_temperatureRtda == value) { return; }
                _temperatureRtda = value;
                RaisePropertyChanged(() => TemperatureRtda);
            }
        }

        /// <summary>
        /// Device unit 1 shows here as 0, device unit 2 as 1.
        /// </summary>
        public ushort TemperatureUnit {
            get { return _temperatureUnit; }
            set {
                if (_temperatureUnit == value) { return; }
                _temperatureUnit = value;
                RaisePropertyChanged(() => TemperatureUnit);
            }
        }

        public float TemperatureCalR0 {
            get { return _temperatureCalR0; }
            set {
                if (_temperatureCalR0 == value) { return; }
                _temperatureCalR0 = value;
                RaisePropertyChanged(() => TemperatureCalR0);
            }
        }

        public float TemperatureCalR1 {
            get { return _temperatureCalR1; }
            set {
                if (_temperatureCalR1 == value) { return; }
                _temperatureCalR1 = value;
                RaisePropertyChanged(() => TemperatureCalR1);
            }
        }

        public float TemperatureCalRtda {
            get { return _temperatureCalRtda; }
            set {
                if (_temperatureCalRtda == value) { return; }
                _temperatureCalRtda = value;
                RaisePropertyChanged(() => TemperatureCalRtda);
            }
        }

        public float TemperatureCalT1 {
            get { return _temperatureCalT1; }
            set {
                if (_temperatureCalT1 == value) { return; }
                _temperatureCalT1 = value;
                RaisePropertyChanged(() => TemperatureCalT1);
            }
        }

        /// 
        /// Temperature Calibration
        /// 

        private ReactiveCommand _temperatureCalCommand;
        /// <summary>
        /// GetSystemParameters replaces this and the next three commands with new instances bound
        /// to the old or new methods; the instances created in the constructor run the old ones.
        /// </summary>
        public ReactiveCommand TemperatureCalCommand {
            get { return _temperatureCalCommand; }
            set {
                if (object.Equals(_temperatureCalCommand, value)) { return; }
                _temperatureCalCommand = value;
                RaisePropertyChanged(() => TemperatureCalCommand);
            }
        }

        private ReactiveCommand _temperatureCalCaculateCommand;
        public ReactiveCommand TemperatureCalCaculateCommand {
            get { return _temperatureCalCaculateCommand; }
            set {
                if (object.Equals(_temperatureCalCaculateCommand, value)) { return; }
                _temperatureCalCaculateCommand = value;
                RaisePropertyChanged(() => TemperatureCalCaculateCommand);
            }
        }

        private ReactiveCommand _temperatureCalResultWriteCommand;
        public ReactiveCommand TemperatureCalResultWriteCommand {
            get { return _temperatureCalResultWriteCommand; }
            set {
                if (object.Equals(_temperatureCalResultWriteCommand, value)) { return; }
                _temperatureCalResultWriteCommand = value;
                RaisePropertyChanged(() => TemperatureCalResultWriteCommand);
            }
        }

        private ReactiveCommand _temperatureCalSaveInfoCommand;
        public ReactiveCommand TemperatureCalSaveInfoCommand {
            get { return _temperatureCalSaveInfoCommand; }
            set {
                if (object.Equals(_temperatureCalSaveInfoCommand, value)) { return; }
                _temperatureCalSaveInfoCommand = value;
                RaisePropertyChanged(() => TemperatureCalSaveInfoCommand);
            }
        }

        private ReactiveCommand _temperatureReadCommand;
        /// <summary>
        /// Created only in the new-version branch of GetSystemParameters, so it stays null until
        /// such a device has been read.
        /// </summary>
        public ReactiveCommand TemperatureReadCommand {
            get { return _temperatureReadCommand; }
            set {
                if (object.Equals(_temperatureReadCommand, value)) { return; }
                _temperatureReadCommand = value;
                RaisePropertyChanged(() => TemperatureReadCommand);
            }
        }

        private ReactiveCommand _temperatureWriteCommand;
        /// <summary>
        /// Created together with TemperatureReadCommand in the new-version branch.
        /// </summary>
        public ReactiveCommand TemperatureWriteCommand {
            get { return _temperatureWriteCommand; }
            set {
                if (object.Equals(_temperatureWriteCommand, value)) { return; }
                _temperatureWriteCommand = value;
                RaisePropertyChanged(() => TemperatureWriteCommand);
            }
        }

        private ReactiveCommand _temperatureCal710Command;
        public ReactiveCommand TemperatureCal710Command {
            get { return _temperatureCal710Command; }
            set {
                if (object.Equals(_temperatureCal710Command, value)) { return; }
                _temperatureCal710Command = value;
                RaisePropertyChanged(() => TemperatureCal710Command);
            }
        }

        private ReactiveCommand _temperatureCalCaculate710Command;
        public ReactiveCommand TemperatureCalCaculate710Command {
            get { return _temperatureCalCaculate710Command; }
            set {
                if (object.Equals(_temperatureCalCaculate710Command, value)) { return; }
                _temperatureCalCaculate710Command = value;
                RaisePropertyChanged(() => TemperatureCalCaculate710Command);
            }
        }

        private ReactiveCommand _temperatureCalResultWrite710Command;
        public ReactiveCommand TemperatureCalResultWrite710Command {
            get { return _temperatureCalResultWrite710Command; }
            set {
                if (object.Equals(_temperatureCalResultWrite710Command, value)) { return; }
                _temperatureCalResultWrite710Command = value;
                RaisePropertyChanged(() => TemperatureCalResultWrite710Command);
            }
        }

        private ReactiveCommand _temperatureCalSaveInfo710Command;
        public ReactiveCommand TemperatureCalSaveInfo710Command {
            get { return _temperatureCalSaveInfo710Command; }
            set {
                if (object.Equals(_temperatureCalSaveInfo710Command, value)) { return; }
                _temperatureCalSaveInfo710Command = value;
                RaisePropertyChanged(() => TemperatureCalSaveInfo710Command);
            }
        }

        private float _tempTempK = 0;
        private float _tempTempB = 0;
        private float _tempFactor = 0;

        /// <summary>
        /// New temperature block's slope, offset and factor, read and written by the New
        /// temperature methods and saved to the parameter record.
        /// </summary>
        public float TemperatureTempK {
            get { return _tempTempK; }
            set {
                if (_tempTempK == value) { return; }
                _tempTempK = value;
                RaisePropertyChanged(() => TemperatureTempK);
            }
        }

        public float TemperatureTempB {
            get { return _tempTempB; }
            set {
                if (_tempTempB == value) { return; }
                _tempTempB = value;
                RaisePropertyChanged(() => TemperatureTempB);
            }
        }

        /// <summary>
        /// Read and written with the new block but not computed here.
        /// </summary>
        public float TemperatureFactor {
            get { return _tempFactor; }
            set {
                if (_tempFactor == value) { return; }
                _tempFactor = value;
                RaisePropertyChanged(() => TemperatureFactor);
            }
        }

        /// 
        /// Read/Write Commands
        /// 

        private ReactiveCommand _readCommand;
        /// <summary>
        /// Runs GetParameters, which reads one block or three blocks plus the log flag depending on
        /// IsOldVer.
        /// </summary>
        public ReactiveCommand ReadCommand {
            get { return _readCommand; }
            set {
                if (object.Equals(_readCommand, value)) { return; }
                _readCommand = value;
                RaisePropertyChanged(() => ReadCommand);
            }
        }

        private ReactiveCommand _writeCommand;
        /// <summary>
        /// Runs SetParameters, which writes only in old mode; new-mode blocks have their own write
        /// commands.
        /// </summary>
        public ReactiveCommand WriteCommand {
            get { return _writeCommand; }
            set {
                if (object.Equals(_writeCommand, value)) { return; }
                _writeCommand = value;
                RaisePropertyChanged(() => WriteCommand);
            }
        }

        private ReactiveCommand _ptsaAutoCurrentCommand;
        /// <summary>
        /// Starts the device-side current search and re-reads parameters on "Success!".
        /// </summary>
        public ReactiveCommand PtsaAutoCurrentCommand {
            get { return _ptsaAutoCurrentCommand; }
            set {
                if (object.Equals(_ptsaAutoCurrentCommand, value)) { return; }
                _ptsaAutoCurrentCommand = value;
                RaisePropertyChanged(() => PtsaAutoCurrentCommand);
            }
        }

        private ReactiveCommand _ptsaReadAdCommand;
        /// <summary>
        /// Prints dark and AD values for the four channels.
        /// </summary>
        public ReactiveCommand PtsaReadAdCommand {
            get { return _ptsaReadAdCommand; }
            set {
                if (object.Equals(_ptsaReadAdCommand, value)) { return; }
                _ptsaReadAdCommand = value;
                RaisePropertyChanged(() => PtsaReadAdCommand);
            }
        }

        private ReactiveCommand _ptsaShieldCheckCommand;
        public ReactiveCommand PtsaShieldCheckCommand {
            get { return _ptsaShieldCheckCommand; }
            set {
                if (object.Equals(_ptsaShieldCheckCommand, value)) { return; }
                _ptsaShieldCheckCommand = value;
                RaisePropertyChanged(() => PtsaShieldCheckCommand);
            }
        }

        private ReactiveCommand _ptsaAdvCalCommand;
        /// <summary>
        /// Runs one advanced-calibration point at PtsaAdvCalNum.
        /// </summary>
        public ReactiveCommand PtsaAdvCalCommand {
            get { return _ptsaAdvCalCommand; }
            set {
                if (object.Equals(_ptsaAdvCalCommand, value)) { return; }
                _ptsaAdvCalCommand = value;
                RaisePropertyChanged(() => PtsaAdvCalCommand);
            }
        }

        private ReactiveCommand _ptsaAdvCalReadCommand;
        /// <summary>
        /// Reads and prints the forty advanced-calibration values.
        /// </summary>
        public ReactiveCommand PtsaAdvCalReadCommand {
            get { return _ptsaAdvCalReadCommand; }
            set {
                if (object.Equals(_ptsaAdvCalReadCommand, value)) { return; }
                _ptsaAdvCalReadCommand = value;
                RaisePropertyChanged(() => PtsaAdvCalReadCommand);
            }
        }

        private ReactiveCommand _ptsaAdvCaculateCommand;
        /// <summary>
        /// Reads the values again and fits them with the stricter acceptance check.
        /// </summary>
        public ReactiveCommand PtsaAdvCaculateCommand {
            get { return _ptsaAdvCaculateCommand; }
            set {
                if (object.Equals(_ptsaAdvCaculateCommand, value)) { return; }
                _ptsaAdvCaculateCommand = value;
                RaisePropertyChanged(() => PtsaAdvCaculateCommand);
            }
        }

        private ReactiveCommand _ptsaAdvCalWriteCommand;
        /// <summary>
        /// Writes the last accepted fit.
        /// </summary>
        public ReactiveCommand PtsaAdvCalWriteCommand {
            get { return _ptsaAdvCalWriteCommand; }
            set {
                if (object.Equals(_ptsaAdvCalWriteCommand, value)) { return; }
                _ptsaAdvCalWriteCommand = value;
                RaisePropertyChanged(() => PtsaAdvCalWriteCommand);
            }
        }

        /// <summary>
        /// Forty AD values from the advanced-calibration read: ten points, each a row of T365,
        /// S365, T420, S420. The copy loops need the reply to hold exactly forty values.
        /// </summary>
        public ushort[] PtsaAdvCalData = new ushort[40];

        // Advance calibration commands
        private ushort _ptsaAdvCalNum = 0;
        /// <summary>
        /// True only after a fit passes the residual check in PtsaAdvCalCaculate or
        /// PtsaAdvCalCaculateNew.
        /// </summary>
        private bool _ptsaAdvWriteEnable = false;
        /// <summary>
        /// Slope, t1 and t2 from the last accepted fit, waiting for PtsaAdvCalWrite.
        /// </summary>
        public float PtsaAdvCalF1 = 0;
        public float PtsaAdvCalT1 = 0;
        public float PtsaAdvCalT2 = 0;

        /// <summary>
        /// Index 0 to 9 of the next advanced-calibration point; PtsaAdvCal wraps it to 0 at 10 and
        /// advances it only after a "success" reply.
        /// </summary>
        public ushort PtsaAdvCalNum {
            get { return _ptsaAdvCalNum; }
            set {
                if (_ptsaAdvCalNum == value) { return; }
                _ptsaAdvCalNum = value;
                RaisePropertyChanged(() => PtsaAdvCalNum);
            }
        }

        public bool PtsaAdvWriteEnable {
            get { return _ptsaAdvWriteEnable; }
            set {
                if (_ptsaAdvWriteEnable == value) { return; }
                _ptsaAdvWriteEnable = value;
                RaisePropertyChanged(() => PtsaAdvWriteEnable);
            }
        }

        /// <summary>
        /// Text for the last CalResult, saved into the PTSA and parameter records.
        /// </summary>
        public string PtsaCalInfo;
        /// <summary>
        /// Residual sum of the last fit, accepted or not; saved by PtsaSaveInfo.
        /// </summary>
        public double PtsaAdvCalRsd;

        private ReactiveCommand _conductivityCalResistorCommand;
        public ReactiveCommand ConductivityCalResistorCommand {
            get { return _conductivityCalResistorCommand; }
            set {
                if (object.Equals(_conductivityCalResistorCommand, value)) { return; }
                _conductivityCalResistorCommand = value;
                RaisePropertyChanged(() => ConductivityCalResistorCommand);
            }
        }

        private int _conductivity_resitor_index;
        public int ConductivityResistorIndex
        {
            get { return _conductivity_resitor_index; }
            set {
                if (_conductivity_resitor_index == value) { return; }
                _conductivity_resitor_index = value;
                RaisePropertyChanged(() => ConductivityResistorIndex);
            }
        }

        private Visibility _is_connect;

        /// <summary>
        /// Hidden for a TcpModbusRtuDevice and visible for any other device; set once in the
        /// constructor.
        /// </summary>
        public Visibility isSupportUprage
        {
            get { return _is_connect; }
            set
            {
                if (_is_connect == value) { return; }
                _is_connect = value;
                RaisePropertyChanged(() => isSupportUprage);
            }
        }
        private string _strLogFlag;

        /// <summary>
        /// Text derived from LogFlag after a read or after a successful WriteLogFlag.
        /// </summary>
        public string LogStatus
        {
            get { return _strLogFlag; }
            set
            {
                if (_strLogFlag == value) { return; }
                _strLogFlag = value;
                RaisePropertyChanged(() => LogStatus);
            }
        }

        private ReactiveCommand _enableLogCommand;
        /// <summary>
        /// Toggles LogFlag between 0xAA55 and 0 and writes it.
        /// </summary>
        public ReactiveCommand EnableLogCommand {
            get { return _enableLogCommand; }
            set {
                if (object.Equals(_enableLogCommand, value)) { return; }
                _enableLogCommand = value;
                RaisePropertyChanged(() => EnableLogCommand);
            }
        }

        /// 
        /// Constructor
        /// 

        public SP400FactoryViewModel(torsaTix.Modbus.ModbusRtuDevice modbusDevice, torsaTix.Model.ProductId id)
            : base("Factory", modbusDevice, id) {

            _sfcMaster = ModbusRtuMaster as torsaTix.Modbus.SP400ModbusRtuMaster;

            // Exact type comparison, so a class derived from TcpModbusRtuDevice counts as another
            // device and keeps upgrade support visible.
            if (modbusDevice.GetType() == typeof(torsaTix.Modbus.TcpModbusRtuDevice))
            {
                isSupportUprage = Visibility.Hidden;
            }
            else
            {
                isSupportUprage = Visibility.Visible;
            }

            // Set status
            GetWorkStatusCommand = ReactiveCommand.CreateFromTask<bool>(this.GetWorkStatus);
            // The command parameter is passed on as the selection string.
            SetWorkStatusCommand = ReactiveCommand.CreateFromTask<string>(this.SetWorkStatus);

            // System
            SysFactoryDefaultCommand = ReactiveCommand.CreateFromTask(this.SetFactoryDefault);
            SysReadCommand = ReactiveCommand.CreateFromTask<bool>(this.GetSystemParameters);
            SysSetSerialCommand = ReactiveCommand.CreateFromTask(this.SetSystemSerial);
            SysSetHardVersionCommand = ReactiveCommand.CreateFromTask<bool>(this.SetSystemHardversion);
            SysSetDeviceNameCommand = ReactiveCommand.CreateFromTask(this.SetSystemDeviceName);
            SetPN400CACommand = ReactiveCommand.CreateFromTask(this.SetPN400CA);
            SetPN400NCACommand = ReactiveCommand.CreateFromTask(this.SetPN400NCA);
            SetPowerOffTimeCommand = ReactiveCommand.CreateFromTask(this.SetSysPowerOffTime);
            SetScreenOffTimeCommand = ReactiveCommand.CreateFromTask(this.SetSysScreenOffTime);
            // Same method that SetFactoryDefault calls first.
            SetTimeCommand = ReactiveCommand.CreateFromTask<bool>(this.SetSysTime);

            // read/write and advanced commands
            ReadCommand = ReactiveCommand.CreateFromTask<bool>(this.GetParameters);
            WriteCommand = ReactiveCommand.CreateFromTask<bool>(this.SetParameters);

            // PTSA
            PtsaAutoCurrentCommand = ReactiveCommand.CreateFromTask(this.PtsaAutoCurrent);
            // Auto current and read commands
            PtsaAutoReadCommand = ReactiveCommand.CreateFromTask<bool>(this.PtsaAutoReadPara);
            PtsaAutoWriteCommand = ReactiveCommand.CreateFromTask<bool>(this.PtsaAutoWritePara);
            PtsaReadAdCommand = ReactiveCommand.CreateFromTask(this.PtsaReadAD);

            // Shield checking commands
            PtsaShieldCheckCommand = ReactiveCommand.CreateFromTask(this.PtsaShieldCheck);

            // Advanced calibration commands
            PtsaAdvCalNum = 0;
            // Starts at point 0 with writing disabled until a fit is accepted.
            PtsaAdvWriteEnable = false;
            PtsaAdvCalCommand = ReactiveCommand.CreateFromTask(this.PtsaAdvCal);
            PtsaAdvCalReadCommand = ReactiveCommand.CreateFromTask(this.PtsaReadAdvCalResult);
            PtsaAdvCaculateCommand = ReactiveCommand.CreateFromTask(this.PtsaAdvCalCaculate);
            PtsaAdvCalWriteCommand = ReactiveCommand.CreateFromTask(this.PtsaAdvCalWrite);

            // Auto set t1
            PtsaT1AutoSetCommand = ReactiveCommand.CreateFromTask(this.PtsaAutoSetT1);

            // PTSA Calibration
            PtsaMeasureCommand = ReactiveCommand.CreateFromTask<bool>(this.PtsaReadValue);
            PtsaCalZeroCommand = ReactiveCommand.CreateFromTask(this.PtsaReadCalZeroValue);
            PtsaSetCalSolutionCommand = ReactiveCommand.CreateFromTask(this.PtsaSetCalSolution);
            PtsaReadCalSolutionCommand = ReactiveCommand.CreateFromTask(this.PtsaReadCalSolution);
            // Default solution value sent by PtsaSetCalSolution.
            PtsaCalSolution = 100;

            // Starundp-700 PTSA Calibration commands
            PtsaReadCommand = ReactiveCommand.CreateFromTask<bool>(this.GetPtsaParametersNew);
            PtsaWriteCommand = ReactiveCommand.CreateFromTask<bool>(this.SetPtsaParametersNew);
            PtsaAdvCaculateNewCommand = ReactiveCommand.CreateFromTask(this.PtsaAdvCalCaculateNew);
            PtsaRereadCommand = ReactiveCommand.CreateFromTask(this.PtsaReread);
            // Create rather than CreateFromTask, because PtsaShowRereadValue and PtsaSaveInfo are
            // synchronous.
            PtsaShowRereadValueCommand = ReactiveCommand.Create(this.PtsaShowRereadValue);
            PtsaParaSaveCommand = ReactiveCommand.Create(this.PtsaSaveInfo);

            // Starundp-700 PTSA AutoMeasureCurrent
            Ptsat1Start = 0.045985f;
            // The remaining t1 search settings; see PtsaAutoSetT1 for how the step and window are
            // used.
            Ptsat1Step = 0.01f;
            Ptsat1Max = 0.1f;
            Ptsat1Min = 0f;
            PtsaEndPointMax = 100.5f;
            PtsaEndPointMin = 97f;

            PtsaGetCurCommand = ReactiveCommand.CreateFromTask<bool>(this.PtsaGetCurrent);
            PtsaSetCurCommand = ReactiveCommand.CreateFromTask<string>(this.PtsaSetCurrent);
            PtsaPCAutoCurCommand = ReactiveCommand.CreateFromTask<string>(this.PCPtsaAutoCurrent);
            // A separate command, so it can run while the search command is still executing.
            PtsaStopPCAutoCurCommand = ReactiveCommand.Create(this.PtsaStopAutoCurrent);

            // Start-PTSA Calibration
            PtsatMeasureDICommand = ReactiveCommand.CreateFromTask<bool>(this.PtsaMeasureDI);
            PtsatMeasure100Command = ReactiveCommand.CreateFromTask<bool>(this.PtsaMeasure100);
            PtsatMeasureNO8Command = ReactiveCommand.CreateFromTask<bool>(this.PtsaMeasureNO8);
            // Create with a Task result makes the Task itself the command's result, so the command
            // counts as finished when the method first yields, not when the calibration and its
            // write complete; PtsatCaculateT1Command works the same way.
            PtsaCalibrateCommand = ReactiveCommand.Create<Task<bool>>(this.PtsaCalibrate);
            PtsaWriteSlopeCommand = ReactiveCommand.CreateFromTask<bool>(this.PtsaCalWriteSlope);
            PtsatCaculateT1Command = ReactiveCommand.Create<Task<bool>>(this.PtsaCaculateT1);
            PtsatWriteT1Command = ReactiveCommand.CreateFromTask<bool>(this.PtsaCalWriteT1);

            // PTSA Compensation
            Ptsa2ReadCommand = ReactiveCommand.CreateFromTask<bool>(this.GetPtsaParameters2);
            Ptsa2WriteCommand = ReactiveCommand.CreateFromTask<bool>(this.SetPtsaParameters2);
            Ptsa2Set200PGACommand = ReactiveCommand.CreateFromTask<bool>(this.Ptsa2SetCompensationPGA200);
            Ptsa2Set100PGACommand = ReactiveCommand.CreateFromTask<bool>(this.Ptsa2SetCompensationPGA100);
            Ptsa2Set50PGACommand = ReactiveCommand.CreateFromTask<bool>(this.Ptsa2SetCompensationPGA50);
            Ptsa2Set20PGACommand = ReactiveCommand.CreateFromTask<bool>(this.Ptsa2SetCompensationPGA20);
            Ptsa2Set10PGACommand = ReactiveCommand.CreateFromTask<bool>(this.Ptsa2SetCompensationPGA10);
            Ptsa2Set5PGACommand = ReactiveCommand.CreateFromTask<bool>(this.Ptsa2SetCompensationPGA5);

            // Conductivity
            ConductivityResistorIndex = 0;
            // Resistor index 0 is selected by default.
            ConductivityCalResistorCommand = ReactiveCommand.CreateFromTask(this.ConductivityCalResistor);
            CondReadCommand = ReactiveCommand.CreateFromTask<bool>(this.GetCondParametersNew);
            CondWriteCommand = ReactiveCommand.CreateFromTask(this.SetCondParametersNew);
            CondCalRCommand = ReactiveCommand.CreateFromTask(this.ConductivityCalResistorNew);
            SetCondCalibSolutionCommand = ReactiveCommand.CreateFromTask(this.SetCalCondSolution);
            CalibrateCondCommand = ReactiveCommand.CreateFromTask(this.CalibrateConductivity);
            MeasureCondCommand = ReactiveCommand.CreateFromTask(this.MeasureConductivity);
            CondTestDataCommand = ReactiveCommand.CreateFromTask(this.GetCondTestData);

            // Temperature
            // Old version (before 1.5)
            TemperatureCalCommand = ReactiveCommand.CreateFromTask<string>(this.ReadTemperature);
            // Old-version bindings; GetSystemParameters rebinds these four to the New methods once
            // it finds hardware 1.5 or later.
            TemperatureCalCaculateCommand = ReactiveCommand.Create(this.TemperatureCaculate);
            TemperatureCalResultWriteCommand = ReactiveCommand.CreateFromTask(this.TemperatureCalResultWrite);
            TemperatureCalSaveInfoCommand = ReactiveCommand.Create(this.TemperatureSaveInfo);

            // Log
            EnableLogCommand = ReactiveCommand.CreateFromTask(this.WriteLogFlag);

            // New-version mode is assumed until GetSystemParameters parses the hardware version.
            IsOldVer = Visibility.Collapsed;
            IsNewVer = Visibility.Visible;

            // The command parameter names the output style; only "excel" saves.
            SP400ParaSaveCommand = ReactiveCommand.Create<string>(this.SP400ParameterSave);
        }

        /// 
        /// Command view components loaded event
        /// 

        public async void OnLoaded() {
            // Runs once. The reads are awaited in order because GetParameters branches on
            // IsOldVer, which GetSystemParameters sets; their bool results are ignored, so a
            // failed step does not stop the next.
            if (!_loaded) {
                _loaded = true;

                // Set condCalibSolution default
                CondCalibSolution = 1000;

                // Get work status
                await GetWorkStatus();

                // Get system parameters
                await GetSystemParameters();

                // Get parameters
                await GetParameters();

                return;
            }
        }

        /// 
        /// Command functions
        /// 

        public void SP400ParameterSave(string style)
        {
            // Only new-version devices are saved; in old mode no record is built.
            if (IsNewVer != Visibility.Visible)
            {
                Message = Message + Environment.NewLine + "Parameters save failed!";
                return;
            }

            Message = Message + Environment.NewLine + "Please wait...";
            Task.Delay(100);

            // The record is built from the current view values, not from a fresh read, so edited
            // but unwritten values are included.
            CsvSP400Para para = new CsvSP400Para();

            para.PN = SysProductNumber;
            para.SN = SysSerial;
            // MAC address comes from the master; PN and SN come from the last system read.
            para.MAC = _sfcMaster.macAddress;
            para.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            para.SysDeviceName = SysDeviceName;
            para.SysHardVersion = SysHardVersion;
            para.SysSoftVersion = SysSoftVersion;


            para.PowerOffTime = PowerOffTime;
            para.ScreenOffTime = ScreenOffTime;


            // PTSA values come from the separate PTSA block fields filled by GetPtsaParametersNew.
            para.Ptsa.f1 = PtsaSlope;
            para.Ptsa.t1 = PtsaT1;
            para.Ptsa.t2 = PtsaT2;
            para.Ptsa.cT365 = PtsacT365;
            para.Ptsa.cS365 = PtsacS365;
            para.Ptsa.cT420 = PtsacT420;
            para.Ptsa.cS420 = PtsacS420;
            para.Ptsa.t365Di = PtsaT365Di;
            para.Ptsa.t365d = Ptsat365d;
            para.Ptsa.s365Di = PtsaS365Di;
            para.Ptsa.s365d = Ptsas365d;
            para.Ptsa.t420Di = PtsaT420Di;
            para.Ptsa.t420d = Ptsat420d;
            para.Ptsa.s420Di = PtsaS420Di;
            para.Ptsa.s420d = Ptsas420d;
            para.Ptsa.Solution = PtsaSolution;
            para.Ptsa.CalResult = PtsaCalResult;
            para.Ptsa.PtsaCalInfo = PtsaCalInfo;
            para.Ptsa.MinRange = PtsaMinValue;
            para.Ptsa.MaxRange = PtsaMaxValue;
            para.Ptsa.ColorThreshold = PtsaColorThreshold;
            para.Ptsa.TurbThreshold = PtsaTurbThreshold;
            para.Ptsa.SName = PtsaProductName;
            para.Ptsa.Ratio = PtsaProductFactor;
            para.Ptsa.S365SwitchGate = PtsaS365SwitchGate;

            // Rg and SampleRX indexes 0 to 3 come from CondRg0 to CondRg3 and CondSampleRx0 to
            // CondSampleRx3, matching the new block layout.
            para.Cond.Rg[0] = CondRg0;
            para.Cond.Rg[1] = CondRg1;
            para.Cond.Rg[2] = CondRg2;
            para.Cond.Rg[3] = CondRg3;
            para.Cond.SampleRX[0] = CondSampleRx0;
            para.Cond.SampleRX[1] = CondSampleRx1;
            para.Cond.SampleRX[2] = CondSampleRx2;
            para.Cond.SampleRX[3] = CondSampleRx3;
            para.Cond.TempCp = CondTempCp;
            para.Cond.CondK = CondCondK;
            para.Cond.Intercept = CondIntercept;
            para.Cond.PowFactor = CondPowFactor;
            para.Cond.Rmeasure = CondRmeasure;
            // Stored one higher, as on the device, e.g. CondForm 1 is saved as 2.
            para.Cond.Form = (ushort)(CondForm + 1);
            para.Cond.TdsFactor = CondTdsFactor;
            para.Cond.CondSolution = CondSolution;
            para.Cond.UserDefineCond = CondUserDefineCond;
            para.Cond.CondEndingPointLimit = CondEndingPointLimit;
            para.Cond.CondEndingPointAbsLimit = CondEndingPointAbsLimit;
            para.Cond.CondEndingPointLimitSolution = CondEndingPointLimitSolution;
            para.Cond.CondEndingPointAbsLimitSolution = CondEndingPointAbsLimitSolution;
            // Label for the zero-based form, e.g. CondForm 2 gives "Resistance" and 0 gives
            // "Conductivity".
            if (CondForm == 1)
            {
                para.Cond.SForm = "TDS";
            }
            else if (CondForm == 2)
            {
                para.Cond.SForm = "Resistance";
            }
            else
            {
                para.Cond.SForm = "Conductivity";
            }

            // Temperature values come from the new-block fields.
            para.Temp.TempK = TemperatureTempK;
            para.Temp.TempB = TemperatureTempB;
            para.Temp.TempRx = TemperatureRx;
            para.Temp.R0 = TemperatureR0;
            para.Temp.RtdA = TemperatureRtda;
            para.Temp.Unit = TemperatureUnit;
            para.Temp.Factor = TemperatureFactor;

            bool result = false;

            // Any style other than "excel" leaves result false and reports failure.
            if (style == "excel")
            {
                result = ExcelSP400ParaSave(para);
            }

            if (result != true)
            {
                Message = Message + Environment.NewLine + "Parameters save failed!";
                return;
            }

            Message = Message + Environment.NewLine + "Parameters save success!";
        }

        /// 
        /// Modebus Rtu Functions
        /// 

        /// 
        /// Modebus RTU Work Status Commands
        /// 

        public async Task SetWorkStatus(string selection) {
            // The reply text is appended as is; only the exact reply "OK!" updates WorkStatus.
            string result = await _sfcMaster.SetWorkStatus(selection);

            Message = Message + Environment.NewLine + "Set " + selection + "work status " + result;

            if (result == "OK!") {
                // Any selection other than "factory" is shown as the user status.
                if (selection == "factory") {
                    WorkStatus = "Factory work status!";
                } else {
                    WorkStatus = "User work status!";
                }
            }
        }

        public async Task<bool> GetWorkStatus() {
            // WorkStatus shows the reply even when it is "failed"; only that exact reply returns
            // false, so other error texts return true.
            string result = await _sfcMaster.GetWorkStatus();

            WorkStatus = result;

            Message = Message + Environment.NewLine + "Work status: " + result;

            if (result == "failed") {
                return false;
            }

            return true;
        }

        /// 
        /// Modebus RTU System Functions
        /// 

        public async Task SetFactoryDefault() {
            // Only the reply "success" starts the follow-up reads.
            string result = await _sfcMaster.ParamLoadFactoryDefault();

            Message = Message + Environment.NewLine + "Factory Default " + result + "!";

            if (result == "success") {
                // Each follow-up ends the chain when it returns false. System data must be read
                // before GetParameters so that IsOldVer matches the device when the parameter
                // blocks are chosen.
                if (await SetSysTime() != true) {
                    return;
                }

                if (await GetWorkStatus() != true) {
                    return;
                }

                if (await GetSystemParameters() != true) {
                    return;
                }

                await GetParameters();

            }
        }

        public async Task<bool> SetSysTime() {
            if (_sfcMaster == null) {
                return false;
            }

            // No time value is passed here; SetSystemDateTime decides what it sends.
            bool result = await _sfcMaster.SetSystemDateTime();

            if (result == true) {
                Message = Message + Environment.NewLine + "Set Date&Time success!";
            } else {
                Message = Message + Environment.NewLine + "Set Date&Time failed!";
            }

            return result;
        }

        public async Task SetSystemDeviceName() {
            // Sends SysDeviceName as edited; no read-back follows.
            bool result = await _sfcMaster.SysSetDeviceName(SysDeviceName);

            if (result == true) {
                Message = Message + Environment.NewLine + "Set device name success!";
            } else {
                Message = Message + Environment.NewLine + "Set device name failed!";
            }
        }

        public async Task SetSystemSerial() {
            bool result = await _sfcMaster.SysSetSerial(SysSerial);

            if (result == true) {
                Message = Message + Environment.NewLine + "Set serial success!";
            } else {
                Message = Message + Environment.NewLine + "Set serial failed!";
            }
        }

        public async Task<bool> SetSystemHardversion() {
            // On success the device holds the new text, but IsOldVer is recomputed only by the
            // next GetSystemParameters.
            bool result = await _sfcMaster.SysSetHardversion(SysHardVersion);
            if (result == true) {
                Message = Message + Environment.NewLine + "Set hardversion success!";
                return true;
            } else {
                Message = Message + Environment.NewLine + "Set hardversion failed!";
                return false;
            }
        }

        public async Task SetSysScreenOffTime() {
            // The reply word is placed between fixed texts, e.g. a reply of "success" gives "Set
            // screen off time success!".
            string result = await _sfcMaster.SetScreenOffTimeAsync(ScreenOffTime);
            Message = Message + Environment.NewLine + "Set screen off time " + result + "!";
        }

        public async Task SetSysPowerOffTime() {
            string result = await _sfcMaster.SetPowerOffTimeAsync(PowerOffTime);
            Message = Message + Environment.NewLine + "Set power off time " + result + "!";
        }

        public async Task<bool> SetPNNumber(uint PN) {
            // On success the system parameters are read again so SysProductNumber and the version
            // mode match the device.
            bool result = await _sfcMaster.SysSetProductNumber(PN);

            if (result == true) {
                Message = Message + Environment.NewLine + "Set PN success!";
                await GetSystemParameters();
                return true;
            } else {
                Message = Message + Environment.NewLine + "Set PN failed!";
                return false;
            }
        }

        public async Task SetPN400CA()
        {
            // Fixed product number sent by this command; SetPN400NCA sends 50211.
            uint pn = 50201;
            await SetPNNumber(pn);
        }

        public async Task SetPN400NCA()
        {
            uint pn = 50211;
            await SetPNNumber(pn);
        }

        public async Task<bool> GetSystemParameters() {
            // Returns false without a message when there is no master.
            if (_sfcMaster == null) {
                return false;
            }

            // A null result is how the master reports a failed read.
            SysParameter sys = await _sfcMaster.GetSystemParametersAsync();

            if (sys == null) {
                Message = Message + Environment.NewLine + "Read system parameter failed!";
                return false;
            }

            Message = Message + Environment.NewLine + "Read system parameter success!";

            SysRunStatus = sys.RunStatus;
            SysCommStatus = sys.CommStatus;
            SysCalibStatus = sys.CalibStatus;
            SysConfigStatus = sys.ConfigStatus;

            SysProductNumber = sys.ProductNumber;
            // Device strings arrive as fixed-size char arrays padded with NUL; each is cut at its
            // first NUL, e.g. {'A','B','\0','\0'} becomes "AB", and kept whole when it has none.
            SysDeviceName = new string(sys.DeviceName);
            int index = SysDeviceName.IndexOf('\0');
            if (index != -1) {
                SysDeviceName = SysDeviceName.Substring(0, index);
            }

            SysSerial = new string(sys.Serial);
            index = SysSerial.IndexOf('\0');
            if (index != -1) {
                SysSerial = SysSerial.Substring(0, index);
            }

            SysHardVersion = new string(sys.HardVersion);
            index = SysHardVersion.IndexOf('\0');
            if (index != -1) {
                SysHardVersion = SysHardVersion.Substring(0, index);
            }

            SysSoftVersion = new string(sys.SoftVersion);
            index = SysSoftVersion.IndexOf('\0');
            if (index != -1) {
                SysSoftVersion = SysSoftVersion.Substring(0, index);
            }

            SysIsBrarelia = sys.IsBrarelia;

            // Copies into the seven-slot SysRsv, so sys.Rsv must hold at most seven entries.
            for (int i = 0; i < sys.Rsv.Length; i++) {
                SysRsv[i] = sys.Rsv[i];
            }


            // Version 1 is the fallback, so unparsable text selects old mode.
            decimal hardware_version = 1;
            decimal parsed_version;
            string hard_version = SysHardVersion;
            // The character class keeps only digits and dots, e.g. "V1.6b" becomes "1.6"; the
            // pattern then rejects text with two dots such as "1.6.2", which keeps the fallback.
            // SysHardVersion must not be null here.
            hard_version = System.Text.RegularExpressions.Regex.Replace(hard_version, @"[^\d.\d]", "");
            if (System.Text.RegularExpressions.Regex.IsMatch(hard_version, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(hard_version, out parsed_version))
            {
                hardware_version = parsed_version;
            }

            // Below 1.5 is old mode: one combined parameter block and the old temperature methods;
            // power and screen off times are not read.
            if (hardware_version < (decimal)1.5)
            {
                IsOldVer = Visibility.Visible;
                IsNewVer = Visibility.Collapsed;

                // Temperature commands

                TemperatureCalCommand = ReactiveCommand.CreateFromTask<string>(this.ReadTemperature);
                // New instances are assigned so each setter raises PropertyChanged and bound
                // buttons pick up the chosen methods.
                TemperatureCalCaculateCommand = ReactiveCommand.Create(this.TemperatureCaculate);
                TemperatureCalResultWriteCommand = ReactiveCommand.CreateFromTask(this.TemperatureCalResultWrite);
                TemperatureCalSaveInfoCommand = ReactiveCommand.Create(this.TemperatureSaveInfo);
            }
            else
            {
                // From 1.5 upward the separate blocks, the New temperature methods and the off
                // times are used.
                IsOldVer = Visibility.Collapsed;
                IsNewVer = Visibility.Visible;

                if (hardware_version >= (decimal)1.5) {
                    IsNewCal = true;
                    IsOldCal = false;
                } else {
                    IsNewCal = false;
                    IsOldCal = true;
                }


                // Only this branch creates the temperature read and write commands.
                TemperatureReadCommand = ReactiveCommand.CreateFromTask<bool>(this.GetTemperatureParametersNew);
                TemperatureWriteCommand = ReactiveCommand.CreateFromTask(this.SetTemperatureParametersNew);
                TemperatureCalCommand = ReactiveCommand.CreateFromTask<string>(this.ReadTemperatureNew);
                TemperatureCalCaculateCommand = ReactiveCommand.Create(this.TemperatureCaculateNew);
                TemperatureCalResultWriteCommand = ReactiveCommand.CreateFromTask(this.TemperatureCalResultWriteNew);
                TemperatureCalSaveInfoCommand = ReactiveCommand.Create(this.TemperatureSaveInfoNew);

                // A reply of 0 is treated as a failed read. The screen off time is read only after
                // the power off time succeeds, and either failure returns false with the version
                // mode already set.
                ushort time = await _sfcMaster.GetPowerOffTimeAsync();

                if (time != 0) {
                    PowerOffTime = time;
                    Message = Message + Environment.NewLine + "Read power off time success!";

                    time = await _sfcMaster.GetScreenOffTimeAsync();

                    if (time != 0) {
                        ScreenOffTime = time;
                        Message = Message + Environment.NewLine + "Read screen off time success!";
                        time = await _sfcMaster.GetScreenOffTimeAsync();
                    } else {
                        Message = Message + Environment.NewLine + "Read screen off time failed!";
                        return false;
                    }
                } else {
                    Message = Message + Environment.NewLine + "Read power off time failed!";
                    return false;
                }
            }

            return true;
        }

        /// 
        /// Modebus RTU Parameter Commands
        /// 

        public async Task<bool> GetParameters() {
            // Old mode reads one combined block; new mode reads the PTSA block, the conductivity
            // block, the log flag and the temperature block in turn.
            if (IsOldVer == Visibility.Visible) {
                SP400Parameter para = null;

                try {
                    // Only IOException is caught and reported as a disconnect; other exceptions
                    // from the master reach the caller.
                    para = await _sfcMaster.GetParameters();
                } catch (System.IO.IOException) {
                    Message = Message + Environment.NewLine + "Device already disconnected!";
                    return false;
                }


                if (para == null) {
                    Message = Message + Environment.NewLine + "Read parameters failed!";
                    return false;
                }

                Message = Message + Environment.NewLine + "Read parameters success!";

                // Kept only so SetParameters can send them back unchanged.
                isSysParameter = para.IsSystemParameter;
                rsv1 = para.Rsv1;
                ParameterVersion = para.ParameterVersion;
                CondTempCp = para.Cond.TempCp;
                CondRg1 = para.Cond.Rg1;
                CondRg2 = para.Cond.Rg2;
                CondRg3 = para.Cond.Rg3;
                CondRg4 = para.Cond.Rg4;
                CondK = para.Cond.Cond_K;
                CondSampleRx1 = para.Cond.SampleRX1;
                CondSampleRx2 = para.Cond.SampleRX2;
                CondSampleRx3 = para.Cond.SampleRX3;
                CondSampleRx4 = para.Cond.SampleRX4;
                CondB = para.Cond.Cond_B;
                CondRlead = para.Cond.Rlead;
                CondIntercept = para.Cond.Intercept;
                CondUserDefine = para.UserDefineConductivity;
                CondCalSolution = para.CondCalSolution;
                Cond2nPow = para.Cond2.nPow;

                // Copies eight reserved words, so para.Cond2.Rsv must hold at least eight.
                for (int i = 0; i < Cond2Rsv.Length; i++) {
                    Cond2Rsv[i] = para.Cond2.Rsv[i];
                }

                PtsaSlope = para.Ptsa.f1;
                PtsaT1 = para.Ptsa.t1;
                PtsaT2 = para.Ptsa.t2;
                PtsaP1 = para.Ptsa.p1;
                PtsaP2 = para.Ptsa.p2;
                PtsaT365Di = para.Ptsa.t365Di;
                PtsaS365Di = para.Ptsa.s365Di;
                PtsaT420Di = para.Ptsa.t420Di;
                PtsaS420Di = para.Ptsa.s420Di;
                PtsaAverNum = para.Ptsa.avgNum;
                PtsacT365 = para.Ptsa.cT365;
                PtsacS365 = para.Ptsa.cS365;
                PtsacT420 = para.Ptsa.cT420;
                PtsacS420 = para.Ptsa.cS420;
                PtsaRsv1 = para.Ptsa.rsv;
                PtsaSolution = para.PtsaCalSolution;

                // AutoCurrent entries 0 to 3 are the T365, S365, T420 and S420 windows.
                PtsaAutoT365Min = para.Ptsa2.AutoCurrent[0].Min;
                PtsaAutoT365Max = para.Ptsa2.AutoCurrent[0].Max;
                PtsaAutoS365Min = para.Ptsa2.AutoCurrent[1].Min;
                PtsaAutoS365Max = para.Ptsa2.AutoCurrent[1].Max;
                PtsaAutoT420Min = para.Ptsa2.AutoCurrent[2].Min;
                PtsaAutoT420Max = para.Ptsa2.AutoCurrent[2].Max;
                PtsaAutoS420Min = para.Ptsa2.AutoCurrent[3].Min;
                PtsaAutoS420Max = para.Ptsa2.AutoCurrent[3].Max;

                // Loops over the block's length into the eight-entry PtsaRsv2, so the block must
                // not hold more than eight.
                for (int i = 0; i < para.Ptsa2.Rsv.Length; i++) {
                    PtsaRsv2[i] = para.Ptsa2.Rsv[i];
                }

                TemperatureK = para.Temperature.temp_k;
                TemperatureB = para.Temperature.temp_b;
                TemperatureRx = para.temp_Rx;
                TemperatureR0 = para.Temperature2.temp_R0;
                TemperatureRtda = para.Temperature2.temp_RTDA;
                // The device unit is one-based; the view shows it minus one, e.g. device 2 shows
                // as 1, and SetParameters adds the one back.
                TemperatureUnit = (ushort)(para.Temperature2.unit - 1);

                for (int i = 0; i < Temperature2Rsv.Length; i++) {
                    Temperature2Rsv[i] = para.Temperature2.Rsv[i];
                }

                // Only 0xAA55 is reported as enabled; any other value, including 0, shows as
                // disabled.
                LogFlag = para.LogFlag;
                if (LogFlag == 0xAA55)
                {
                    LogStatus = "Log is enabled!";
                }
                else
                {
                    LogStatus = "Log is disabled!";
                }
                // rsv2 has seven slots, so para.Rsv2 must hold at least seven values.
                for (int i = 0; i < rsv2.Length; i++) {
                    rsv2[i] = para.Rsv2[i];
                }

                return true;
            }
            else
            {
                // Each step ends the read at its first failure, so after a failed PTSA read the
                // conductivity, log and temperature fields keep their earlier values.
                if (await GetPtsaParametersNew() != true) {
                    return false;
                }
                if (await GetCondParametersNew() != true) {
                    return false;
                }
                // The log flag is the first register of the reply.
                ushort[] log = await _sfcMaster.Sp400GetLogFlag();
                if (log == null) {
                    Message = Message + Environment.NewLine + "Read log flag failed!";
                    return false;
                }
                LogFlag = log[0];
                LogStatus = LogFlag == 0xAA55 ? "Log is enabled!" : "Log is disabled!";
                // The temperature read's result becomes this method's result.
                return await GetTemperatureParametersNew();
            }
        }

        public async Task<bool> SetParameters() {
            if (IsOldVer == Visibility.Visible) {
                // Rebuilds the whole combined block from view values, including the round-tripped
                // reserved and version fields, so GetParameters must have run first for those to
                // match the device.
                SP400Parameter para = new SP400Parameter();

                para.IsSystemParameter = isSysParameter;
                para.Rsv1 = rsv1;
                para.ParameterVersion = ParameterVersion;
                para.Cond.TempCp = CondTempCp;
                para.Cond.Rg1 = CondRg1;
                para.Cond.Rg2 = CondRg2;
                para.Cond.Rg3 = CondRg3;
                para.Cond.Rg4 = CondRg4;
                para.Cond.Cond_K = CondK;
                para.Cond.SampleRX1 = CondSampleRx1;
                para.Cond.SampleRX2 = CondSampleRx2;
                para.Cond.SampleRX3 = CondSampleRx3;
                para.Cond.SampleRX4 = CondSampleRx4;
                para.Cond.Cond_B = CondB;
                para.Cond.Rlead = CondRlead;
                para.Cond.Intercept = CondIntercept;
                // Reserved words go out in a new array the size of Cond2Rsv.
                para.Cond2.nPow = Cond2nPow;
                para.Cond2.Rsv = new ushort[Cond2Rsv.Length];

                for (int i = 0; i < para.Cond2.Rsv.Length; i++) {
                    para.Cond2.Rsv[i] = Cond2Rsv[i];
                }

                para.Ptsa.f1 = PtsaSlope;
                para.Ptsa.t1 = PtsaT1;
                para.Ptsa.t2 = PtsaT2;
                para.Ptsa.p1 = PtsaP1;
                para.Ptsa.p2 = PtsaP2;
                para.Ptsa.t365Di = PtsaT365Di;
                para.Ptsa.s365Di = PtsaS365Di;
                para.Ptsa.t420Di = PtsaT420Di;
                para.Ptsa.s420Di = PtsaS420Di;
                para.Ptsa.avgNum = PtsaAverNum;
                para.Ptsa.cT365 = PtsacT365;
                para.Ptsa.cS365 = PtsacS365;
                para.Ptsa.cT420 = PtsacT420;
                para.Ptsa.cS420 = PtsacS420;
                para.Ptsa.rsv = PtsaRsv1;

                para.Temperature.temp_k = TemperatureK;
                para.Temperature.temp_b = TemperatureB;
                para.Temperature2.temp_R0 = TemperatureR0;
                para.Temperature2.temp_RTDA = TemperatureRtda;
                // Adding one restores the device's one-based unit, e.g. view 0 is sent as 1.
                para.Temperature2.unit = (ushort)(TemperatureUnit + 1);
                para.Temperature2.Rsv = new ushort[Temperature2Rsv.Length];

                for (int i = 0; i < para.Temperature2.Rsv.Length; i++) {
                    para.Temperature2.Rsv[i] = Temperature2Rsv[i];
                }

                para.UserDefineConductivity = CondUserDefine;
                para.PtsaCalSolution = PtsaSolution;
                para.CondCalSolution = CondCalSolution;
                // TemperatureRx goes into the block's top-level temp_Rx field, where GetParameters
                // reads it from.
                para.temp_Rx = TemperatureRx;

                // The four windows are sent in the same channel order GetParameters reads them.
                para.Ptsa2.AutoCurrent = new MaxMin[4];
                para.Ptsa2.AutoCurrent[0].Min = PtsaAutoT365Min;
                para.Ptsa2.AutoCurrent[0].Max = PtsaAutoT365Max;
                para.Ptsa2.AutoCurrent[1].Min = PtsaAutoS365Min;
                para.Ptsa2.AutoCurrent[1].Max = PtsaAutoS365Max;
                para.Ptsa2.AutoCurrent[2].Min = PtsaAutoT420Min;
                para.Ptsa2.AutoCurrent[2].Max = PtsaAutoT420Max;
                para.Ptsa2.AutoCurrent[3].Min = PtsaAutoS420Min;
                para.Ptsa2.AutoCurrent[3].Max = PtsaAutoS420Max;
                // Eight reserved words, the size PtsaRsv2 has.
                para.Ptsa2.Rsv = new ushort[8];

                for (int i = 0; i < para.Ptsa2.Rsv.Length; i++) {
                    para.Ptsa2.Rsv[i] = PtsaRsv2[i];
                }
                // In old mode the log flag travels inside this block, so every parameter write
                // also writes the current LogFlag.
                para.LogFlag = LogFlag;
                for (int i = 0; i < para.Rsv2.Length; i++)
                {
                    para.Rsv2[i] = rsv2[i];
                }

                // A false reply and a disconnect both return false, with different messages.
                try {
                    if (await _sfcMaster.SetParameters(para) != true) {
                        Message = Message + Environment.NewLine + "Set parameters failed!";
                        return false;
                    } else {
                        Message = Message + Environment.NewLine + "Set parameters success!";
                        return true;
                    }
                } catch (System.IO.IOException) {
                    Message = Message + Environment.NewLine + "Device already disconnected!";
                    return false;
                }
            }

            // SP4xx7xx parameters need wrote separately
            return false;
        }

        /// 
        /// SP700L Ptsa Add  Commands
        /// 

        public async Task<bool> SetPtsaParametersNew() {
            // Builds the separate PTSA block from the view values; any field not read first goes
            // out as its initial value.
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

            // Copies the name into the block's fixed char array, padding with NUL and cutting
            // longer names, e.g. "AB" in four slots becomes {'A','B','\0','\0'}.
            char[] name = PtsaProductName.ToCharArray();
            for (int i = 0; i < para.Name.Length; i++) {
                if (i < name.Length) {
                    para.Name[i] = name[i];
                } else {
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

            // The master's bool decides the message and the result.
            if (await _sfcMaster.SetPtsaParameter(para)) {
                Message = Message + Environment.NewLine + "Write PTSA parameters sucess!";
                return true;
            }

            Message = Message + Environment.NewLine + "Write PTSA parameters failed!";

            return false;
        }

        public async Task<bool> GetPtsaParametersNew() {
            if (_sfcMaster == null) {
                return false;
            }

            // A null block is the master's failure signal.
            SP700PtsaParameter para = await _sfcMaster.GetPtsaParameters();

            if (para == null) {
                Message = Message + Environment.NewLine + "Read ptsa parameter failed!";
                return false;
            }

            Message = Message + Environment.NewLine + "Read ptsa parameter success!";

            PtsaSlope = para.f1;
            PtsaT1 = para.t1;
            PtsaT2 = para.t2;
            PtsaT365Di = para.t365Di;
            PtsaS365Di = para.s365Di;
            PtsaT420Di = para.t420Di;
            PtsaS420Di = para.s420Di;
            PtsacT365 = para.cT365;
            PtsacS365 = para.cS365;
            PtsacT420 = para.cT420;
            PtsacS420 = para.cS420;
            PtsaSolution = para.Solution;
            PtsaMinValue = para.MinRange;
            PtsaMaxValue = para.MaxRange;
            PtsaColorThreshold = para.ColorThreshold;
            PtsaTurbThreshold = para.TurbThreshold;
            // The fixed name array is cut at its first NUL, as in GetSystemParameters.
            PtsaProductName = new string(para.Name);

            int nLoc = PtsaProductName.IndexOf('\0');
            if (nLoc != -1) {
                PtsaProductName = PtsaProductName.Substring(0, nLoc);
            }

            PtsaProductFactor = para.Ratio;
            PtsaCalResult = para.CalResult;
            PtsaS365SwitchGate = para.S365SwitchGate;
            Ptsat365d = para.t365d;
            Ptsas365d = para.s365d;
            Ptsat420d = para.t420d;
            Ptsas420d = para.s420d;
            Ptsas365dOff = para.s365dOff;

            // Codes 1 to 4 add a warning to Message and to PtsaCalInfo, 0 only sets PtsaCalInfo,
            // other codes leave PtsaCalInfo unchanged; the method returns true for every code.
            if (PtsaCalResult == 1)
            {
                Message = Message + Environment.NewLine + "Below average slope value";
                PtsaCalInfo = "Below average slope value";
            }
            else if (PtsaCalResult == 2)
            {
                Message = Message + Environment.NewLine + "Above average slope value";
                PtsaCalInfo = "Above average slope value";
            }
            else if (PtsaCalResult == 3)
            {
                Message = Message + Environment.NewLine + "DI and solution too close";
                PtsaCalInfo = "DI and solution too close";
            }
            else if (PtsaCalResult == 4)
            {
                Message = Message + Environment.NewLine + "Internal Parameter warning";
                PtsaCalInfo = "Internal Parameter warning";
            }
            else if (PtsaCalResult == 0)
            {
                PtsaCalInfo = "Success";
            }
            return true;
        }

        public async Task PtsaAutoCurrent() {
            // The device runs its own current search; only the exact reply "Success!" triggers a
            // full parameter read to show the new currents.
            string result = await _sfcMaster.PtsaAutoCurrent();

            Message = Message + Environment.NewLine + "PTSA auto current " + result;

            if (result == "Success!") {
                await GetParameters();
            }
        }

        public async Task<bool> PtsaAutoReadPara() {
            // Eight values: Min then Max for T365, S365, T420 and S420.
            ushort[] data = await _sfcMaster.PtsaAutoReadPara();

            if (data == null) {
                Message = Message + Environment.NewLine + "Ptsa read autocurrent ranges failed!";
                return false;
            }

            Message = Message + Environment.NewLine + "Ptsa read autocurrent ranges succes!";

            PtsaAutoT365Min = data[0];
            PtsaAutoT365Max = data[1];
            PtsaAutoS365Min = data[2];
            PtsaAutoS365Max = data[3];
            PtsaAutoT420Min = data[4];
            PtsaAutoT420Max = data[5];
            PtsaAutoS420Min = data[6];
            PtsaAutoS420Max = data[7];

            // Unlocks PtsaAutoWritePara for the rest of the view model's life.
            PtsaParaFlag = true;

            return true;
        }

        public async Task<bool> PtsaAutoWritePara() {
            // Prevents sending the initial zero windows before a read.
            if (PtsaParaFlag != true) {
                Message = Message + Environment.NewLine + "Please read Ptsa autocurrent ranges first!";
                return false;
            }

            // Same order as the read: Min then Max per channel.
            ushort[] data = new ushort[8];
            data[0] = PtsaAutoT365Min;
            data[1] = PtsaAutoT365Max;
            data[2] = PtsaAutoS365Min;
            data[3] = PtsaAutoS365Max;
            data[4] = PtsaAutoT420Min;
            data[5] = PtsaAutoT420Max;
            data[6] = PtsaAutoS420Min;
            data[7] = PtsaAutoS420Max;

            if (await _sfcMaster.PtsaAutoWritePara(data) != true) {
                Message = Message + Environment.NewLine + "Ptsa write autocurrent ranges failed!";
                return false;
            }

            Message = Message + Environment.NewLine + "Ptsa write autocurrent ranges succes!";

            return true;
        }

        public async Task PtsaReadAD() {
            // The reply holds dark and AD values per channel, dark at the even index: 0 and 1 for
            // T365, 2 and 3 for S365, 4 and 5 for T420, 6 and 7 for S420.
            ushort[] data = await _sfcMaster.PtsaReadAd();

            if (data != null) {
                Message = Message + Environment.NewLine + "Read PTSA AD success!";
                Message = Message + Environment.NewLine + "\tDark\tAD\tCurrent";
                // The current column shows the view's stored current, not a value from this reply.
                Message = Message + Environment.NewLine + "t365\t" + data[0].ToString() + "\t" + data[1].ToString() + "\t" + PtsacT365.ToString();
                Message = Message + Environment.NewLine + "s365\t" + data[2].ToString() + "\t" + data[3].ToString() + "\t" + PtsacS365.ToString();
                Message = Message + Environment.NewLine + "t420\t" + data[4].ToString() + "\t" + data[5].ToString() + "\t" + PtsacT420.ToString();
                Message = Message + Environment.NewLine + "s420\t" + data[6].ToString() + "\t" + data[7].ToString() + "\t" + PtsacS420.ToString();
            } else {
                Message = Message + Environment.NewLine + "Read PTSA AD failed!";
            }
        }

        public async Task PtsaAdvCal() {
            // Wraps an index of 10 or more set from the view, so the master receives 0 to 9.
            if (PtsaAdvCalNum >= 10) {
                PtsaAdvCalNum = 0;
            }

            string result = await _sfcMaster.PtsaAdvCal(PtsaAdvCalNum);

            Message = Message + Environment.NewLine + "PTSA advanced calibration of " + PtsaAdvCalNum.ToString() + " " + result + "!";

            // On "success" the index moves on, so ten successful calls cover points 0 to 9 and
            // wrap; a failure repeats the same point on the next call.
            if (result == "success") {
                PtsaAdvCalNum++;

                if (PtsaAdvCalNum >= 10) {
                    PtsaAdvCalNum = 0;
                }
            }
        }

        public async Task PtsaReadAdvCalResult() {
            // Null means the read failed; otherwise the values are printed and kept.
            ushort[] data = await _sfcMaster.PtsaReadAdvCalResult();

            if (data != null) {
                Message = Message + Environment.NewLine + "Read Ptsa advance calibration result success!";
                Message = Message + Environment.NewLine + "T365\tS365\tT420\tS420";

                // One row per four values; a trailing partial row is not printed.
                for (int i = 0; i < data.Length / 4; i++) {
                    Message = Message + Environment.NewLine + data[4 * i].ToString() + "\t" + data[4 * i + 1].ToString() + "\t" + data[4 * i + 2].ToString() + "\t" + data[4 * i + 3].ToString();
                }

                // Needs the reply to hold at least forty values.
                for (int i = 0; i < PtsaAdvCalData.Length; i++) {
                    PtsaAdvCalData[i] = data[i];
                }
            } else {
                Message = Message + Environment.NewLine + "Read Ptsa advance calibration result failed!";
            }
        }

        public async Task PtsaAdvCalCaculate() {
            // Reads the same data as PtsaReadAdvCalResult, then fits it.
            ushort[] data = await _sfcMaster.PtsaReadAdvCalResult();

            if (data != null) {
                Message = Message + Environment.NewLine + "Read Ptsa advance calibration result success!";
                Message = Message + Environment.NewLine + "T365\tS365\tT420\tS420";

                for (int i = 0; i < data.Length / 4; i++) {
                    Message = Message + Environment.NewLine + data[4 * i].ToString() + "\t" + data[4 * i + 1].ToString() + "\t" + data[4 * i + 2].ToString() + "\t" + data[4 * i + 3].ToString();
                }

                for (int i = 0; i < PtsaAdvCalData.Length; i++) {
                    PtsaAdvCalData[i] = data[i];
                }

                // The fit input is forty doubles; the copy needs the reply to hold at most forty
                // values, and unused slots stay 0.
                double[] dData = new double[40];
                for (int n = 0; n < data.Length; n++) {
                    dData[n] = (double)data[n];
                }

                // This method uses only the return code, gSlope, gT1, gT2 and Sum() of CMin.
                CMin math = new CMin();

                try {
                    // A nonzero return code only adds a message and an exception is only written
                    // to the console; in both cases the values below are still read and checked.
                    if (math.Ptsa(math.modeSP700Serials, dData) != 0) {
                        Message = Message + Environment.NewLine + "'cminpack_dll.dll' error";
                    }
                } catch (Exception ex) {
                    Console.WriteLine(ex);
                }

                Message = Message + Environment.NewLine + "slope = " + math.gSlope + ",\tt1 = " + math.gT1 + ",\tt2 = " + math.gT2;
                Message = Message + Environment.NewLine + "残差 = " + math.Sum();

                // The fit is accepted when Sum() is in [0, 100) and the slope is nonzero, e.g.
                // 42.7 with slope 1.3 enables writing while 150 disables it; NaN fails both
                // comparisons and disables it. A rejected fit keeps the previous F1, T1 and T2.
                double fRsd = math.Sum();
                PtsaAdvCalRsd = fRsd;
                if (fRsd >= 0 && fRsd < 100 && math.gSlope != 0) {
                    PtsaAdvWriteEnable = true;
                    PtsaAdvCalF1 = (float)math.gSlope;
                    PtsaAdvCalT1 = (float)math.gT1;
                    PtsaAdvCalT2 = (float)math.gT2;
                } else {
                    PtsaAdvWriteEnable = false;
                }
            } else {
                Message = Message + Environment.NewLine + "Read Ptsa advance calibration result failed!";
            }
        }

        public async Task PtsaAdvCalCaculateNew() {
            ushort[] data = await _sfcMaster.PtsaReadAdvCalResult();

            if (data != null) {
                Message = Message + Environment.NewLine + "Read Ptsa  new advance calibration result success!";
                Message = Message + Environment.NewLine + "T365\tS365\tT420\tS420";

                for (int i = 0; i < data.Length / 4; i++) {
                    Message = Message + Environment.NewLine + data[4 * i].ToString() + "\t" + data[4 * i + 1].ToString() + "\t" + data[4 * i + 2].ToString() + "\t" + data[4 * i + 3].ToString();
                }

                for (int i = 0; i < PtsaAdvCalData.Length; i++) {
                    PtsaAdvCalData[i] = data[i];
                }

                double[] dData = new double[40];
                for (int n = 0; n < data.Length; n++) {
                    dData[n] = (double)data[n];
                }

                CMin math = new CMin();
                // Uses the modeSP710Serials2 mode; the return code is not checked and exceptions
                // are not caught here.
                math.Ptsa(math.modeSP710Serials2, dData);

                Message = Message + Environment.NewLine + "slope = " + math.gSlope + "'\tt1 = " + math.gT1 + "'\tt2 = " + math.gT2;
                Message = Message + Environment.NewLine + "残差 = " + math.Sum();

                double fRsd = math.Sum();
                PtsaAdvCalRsd = fRsd;
                // Looser than PtsaAdvCalCaculate: residual in [0, 300) with no slope check; a
                // rejected fit keeps the previous F1, T1 and T2 and disables writing.
                if (fRsd >= 0 && fRsd < 300) {
                    PtsaAdvCalF1 = (float)math.gSlope;
                    PtsaAdvCalT1 = (float)math.gT1;
                    PtsaAdvCalT2 = (float)math.gT2;
                    PtsaAdvWriteEnable = true;
                } else {
                    PtsaAdvWriteEnable = false;
                }
            } else {
                Message = Message + Environment.NewLine + "Read Ptsa new advance calibration result failed!";
            }

        }

        public async Task PtsaAdvCalWrite() {
            // Old mode copies the fit into PtsaSlope, PtsaT1 and PtsaT2 and writes the whole
            // combined block; its bool becomes "success" or "failed" so both modes share the
            // message and the check below.
            if (IsOldVer == Visibility.Visible)
                (PtsaSlope, PtsaT1, PtsaT2) = (PtsaAdvCalF1, PtsaAdvCalT1, PtsaAdvCalT2);
            string result = IsOldVer == Visibility.Visible ? (await SetParameters() ? "success" : "failed") : await _sfcMaster.PtsaWrtieAdvanceCalParameters(PtsaAdvCalF1, PtsaAdvCalT1, PtsaAdvCalT2);

            Message = Message + Environment.NewLine + "PTSA advanced calibration parameters write " + result + "!";

            if (result == "success") {
                // The master's GetParameters is called after a successful write; its returned
                // block is not copied into the view here.
                await _sfcMaster.GetParameters();
            }
        }


        // SP700L-ADD PTSA Command

        public async Task<bool> PtsaReadValue() {
            // Null means no reply.
            ushort[] data = await _sfcMaster.PtsaReadValue();

            float value = 0;

            if (data != null) {
                // data[0] is a status bitmask; each set bit adds a message, e.g. 5 = 1 + 4 reports
                // color too high and over range, while 0 reports success.
                if (data[0] == 0) {
                    Message = Message + Environment.NewLine + "Read PTSA value success!";
                } else {
                    if ((data[0] & 1) != 0) {
                        Message = Message + Environment.NewLine + "PTSA: color too high!";
                    }

                    if ((data[0] & 2) != 0) {
                        Message = Message + Environment.NewLine + "PTSA: turbidity too high!";
                    }

                    if ((data[0] & 4) != 0) {
                        Message = Message + Environment.NewLine + "PTSA: over range!";
                    }

                    if ((data[0] & 8) != 0) {
                        Message = Message + Environment.NewLine + "PTSA: under range!";

                    }
                }

                // GetSingle takes the high word first, so data[2] is the high and data[1] the low
                // half of the float; the value is shown even when status bits are set.
                value = ModbusUtility.GetSingle(data[2], data[1]);
                Message = Message + Environment.NewLine + "PTSA value: " + value + " ppb.";
            } else {
                // Only a null reply returns false; warning bits still return true.
                Message = Message + Environment.NewLine + "Read PTSA value failed! Time out!";
                return false;
            }

            return true;
        }

        public async Task PtsaReread() {
            // Guards against an index of 10 or more entered in the view.
            if (PtsaRereadNum >= 10)
            {
                PtsaRereadNum = 0;
            }

            ushort[] data = await _sfcMaster.PtsaReadValue();

            if (data == null)
            {
                Message = Message + Environment.NewLine + "Read PTSA value failed!";
                return;
            }

            // Status bits are reported, but the value is stored either way.
            Message = Message + Environment.NewLine + "Read PTSA value sucess!";

            if ((data[0] & 1) != 0)
            {
                Message = Message + Environment.NewLine + "PTSA: color too high!";
            }

            if ((data[0] & 2) != 0)
            {
                Message = Message + Environment.NewLine + "PTSA: turbidity too high!";
            }

            if ((data[0] & 4) != 0)
            {
                Message = Message + Environment.NewLine + "PTSA: over range!";
            }

            if ((data[0] & 8) != 0)
            {
                Message = Message + Environment.NewLine + "PTSA: under range!";
            }

            float value = ModbusUtility.GetSingle(data[2], data[1]);
            // Same word order as PtsaReadValue: data[2] high, data[1] low.
            PtsaRereadValue[PtsaRereadNum] = value;
            Message = Message + Environment.NewLine + "PTSA value[" + PtsaRereadNum.ToString() + "]: " + value + "ppb";

            // Advancing and wrapping makes the eleventh reading overwrite slot 0.
            PtsaRereadNum++;

            if (PtsaRereadNum >= 10)
            {
                PtsaRereadNum = 0;
            }
        }

        public void PtsaShowRereadValue()
        {
            Message = Message + Environment.NewLine + "Ptsa values:";
            // Prints all ten slots, including unread ones that still hold 0.
            for (int i = 0; i < PtsaRereadValue.Length; i++)
            {
                Message = Message + Environment.NewLine + i.ToString() + ":\t" + PtsaRereadValue[i].ToString() + "ppb";
            }
        }

        public async Task PtsaReadCalZeroValue() {
            // The reply starts with a result code, 0 meaning success, followed by the four DI
            // values; they are printed but not copied into PtsaT365Di and the other DI fields.
            ushort[] data = await _sfcMaster.PtsaCalZero();

            if (data != null) {
                if (data[0] == 0) {
                    Message = Message + Environment.NewLine + "PTSA calibrate zero success!";
                } else {
                    Message = Message + Environment.NewLine + "PTSA calibrate zero failed!";
                }
                Message = Message + Environment.NewLine + "t365Di\ts365Di\tt420Di\ts420Di";
                Message = Message + Environment.NewLine + data[1].ToString() + "\t" + data[2].ToString() + "\t" + data[3].ToString() + "\t" + data[4].ToString();

            } else {
                Message = Message + Environment.NewLine + "Calibrate zero failed! No response! Time out!";
            }
        }

        public async Task PtsaSetCalSolution() {
            // Sends PtsaCalSolution, 100 unless edited.
            bool result = await _sfcMaster.PtsaSetCalSolution(PtsaCalSolution);

            if (result == true) {
                Message = Message + Environment.NewLine + "Set calibrate solution success!";
            } else {
                Message = Message + Environment.NewLine + "Set calibrate solution failed!";
            }
        }

        public async Task PtsaReadCalSolution() {
            // On result 0 all parameters are re-read so the new slope and AD values appear; the
            // four values in the reply are printed either way.
            ushort[] response = await _sfcMaster.PtsaReadCalSolution();

            if (response != null) {
                if (response[0] == 0) {
                    Message = Message + Environment.NewLine + "PTSA calibrate solution success!";
                    await GetParameters();
                } else {
                    Message = Message + Environment.NewLine + "PTSA calibrate solution failed!";
                }
                Message = Message + Environment.NewLine + "T365d\tS365d\tT420d\tS420d";
                Message = Message + Environment.NewLine + response[1].ToString() + "\t" + response[2].ToString() + "\t" + response[3].ToString() + "\t" + response[4].ToString();
            } else {
                Message = Message + Environment.NewLine + "PTSA calibrate solution failed! Time out.";
            }
        }


        public void PtsaSaveInfo()
        {
            // Record built from the current view values, with the MAC address from the master.
            CsvPtsaPara para = new CsvPtsaPara();
            para.PN = SysProductNumber;
            para.SN = SysSerial;
            // The master must be present; this method does not check it for null.
            para.MAC = _sfcMaster.macAddress;
            para.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            para.PtsaSlope = PtsaSlope;
            para.PtsaT1 = PtsaT1;
            para.PtsaT2 = PtsaT2;
            para.PtsaAdvCalRsd = PtsaAdvCalRsd;
            para.PtsaT365Di = PtsaT365Di;
            para.PtsaS365Di = PtsaS365Di;
            para.PtsaT420Di = PtsaT420Di;
            para.PtsaS420Di = PtsaS420Di;
            para.PtsacT365 = PtsacT365;
            para.PtsacS365 = PtsacS365;
            para.PtsacT420 = PtsacT420;
            para.PtsacS420 = PtsacS420;
            para.Ptsat365d = Ptsat365d;
            para.Ptsas365d = Ptsas365d;
            para.Ptsat420d = Ptsat420d;
            para.ptsas420d = Ptsas420d;
            para.PtsaCalInfo = PtsaCalInfo;
            para.PtsaSolution = PtsaSolution;
            para.PtsaMinValue = PtsaMinValue;
            para.PtsaMaxValue = PtsaMaxValue;
            para.PtsaColorThreshold = PtsaColorThreshold;
            para.PtsaTurbThreshold = PtsaTurbThreshold;
            para.PtsaProductName = PtsaProductName;
            para.PtsaProductFactor = PtsaProductFactor;
            para.PtsaCalResult = PtsaCalResult;
            para.PtsaS365SwitchGate = PtsaS365SwitchGate;
            para.Ptsat365d = Ptsat365d;
            para.Ptsas365d = Ptsas365d;
            para.Ptsat420d = Ptsat420d;
            para.ptsas420d = Ptsas420d;
            // Element-wise copies, so the record's arrays must hold at least forty and ten
            // entries.
            for (int i = 0; i < PtsaAdvCalData.Length; i++)
            {
                para.PtsaAdvCalData[i] = PtsaAdvCalData[i];
            }
            for (int i = 0; i < PtsaRereadValue.Length; i++)
            {
                para.PtsaRereadValue[i] = PtsaRereadValue[i];
            }
            // The CSV writer's bool decides the message.
            if (CsvPtsaInfoSave(para) != true)
            {
                Message = Message + Environment.NewLine + "Ptsa info save failed!";
                return;
            }

            Message = Message + Environment.NewLine + "Ptsa info save success!";
        }

        /// 
        /// SP710-NEW-PTSA Commands
        /// 

        public async Task<bool> PtsaGetCurrent() {
            // Old mode refreshes all parameters and takes the four currents from the view; new
            // mode asks the device. Either way the order is T365, S365, T420, S420.
            ushort[] data = IsOldVer == Visibility.Visible ? (await GetParameters() ? new[] { PtsacT365, PtsacS365, PtsacT420, PtsacS420 } : null) : await _sfcMaster.SP710GetPtsaCurrent();

            if (data == null) {
                Message = Message + Environment.NewLine + "Get ptsa current failed!";
                return false;
            }

            PtsacT365 = data[0];
            PtsacS365 = data[1];
            PtsacT420 = data[2];
            PtsacS420 = data[3];

            Message = Message + Environment.NewLine + "Get ptsa current success!";

            return true;
        }

        public async Task<bool> PtsaSetCurrent(string Ch) {
            ushort cur;

            // The channel name picks the view current to send; an unknown name fails without any
            // write.
            if (Ch == "T365") {
                cur = PtsacT365;
            } else if (Ch == "S365") {
                cur = PtsacS365;
            } else if (Ch == "T420") {
                cur = PtsacT420;
            } else if (Ch == "S420") {
                cur = PtsacS420;
            } else {
                Message = Message + Environment.NewLine + "Set " + Ch + " current failed!";
                return false;
            }

            // Old mode has no per-channel write, so the whole combined block is written and cur is
            // unused; new mode sends only the chosen channel.
            bool result = IsOldVer == Visibility.Visible ? await SetParameters() : await _sfcMaster.SetPtsaCurrent(Ch, cur);

            if (result != true) {
                Message = Message + Environment.NewLine + "Set " + Ch + " current failed!";
            } else {
                Message = Message + Environment.NewLine + "Set " + Ch + " current success!";
            }

            return result;
        }

        public async Task<bool> PCPtsaAutoCurrent(string Ch) {
            ushort dark;
            ushort ad;
            ushort cur;

            ushort Step;
            ushort Max;
            ushort Min;

            // Picks the start current, step and AD window of the named channel.
            switch (Ch) {
                case "T365":
                    cur = PtsatAutoT365Start;
                    Step = PtsatAutoT365Step;
                    Max = PtsatAutoT365Max;
                    Min = PtsatAutoT365Min;
                    break;
                case "S365":
                    cur = PtsatAutoS365Start;
                    Step = PtsatAutoS365Step;
                    Max = PtsatAutoS365Max;
                    Min = PtsatAutoS365Min;
                    break;
                case "T420":
                    cur = PtsatAutoT420Start;
                    Step = PtsatAutoT420Step;
                    Max = PtsatAutoT420Max;
                    Min = PtsatAutoT420Min;
                    break;
                case "S420":
                    cur = PtsatAutoS420Start;
                    Step = PtsatAutoS420Step;
                    Max = PtsatAutoS420Max;
                    Min = PtsatAutoS420Min;
                    break;
                // An unknown channel returns false without a message.
                default:
                    return false;
            }

            Message = Message + Environment.NewLine + "Start " + Ch + "Auto current:";

            // Starting at 0 keeps the final window test false if no reading is taken.
            ad = 0;

            // A stop requested before this point is cleared and has no effect.
            PtsaStopAutoCurrentFlag = false;

            // Each round sets the current, reads AD and moves the current by Step towards the
            // window: too low raises it, too high lowers it. E.g. start 1000, step 50, window
            // 20000 to 30000: a reading of 18000 gives 1050, then 1100, until a reading falls
            // inside.
            while (cur < 65535) {
                if (PtsaStopAutoCurrentFlag) {
                    Message = Message + Environment.NewLine + "Stop " + Ch + " auto current!";
                    return false;
                }

                // The per-channel write is used in both modes during the search.
                if (await _sfcMaster.SetPtsaCurrent(Ch, cur) != true) {
                    Message = Message + Environment.NewLine + "Set " + Ch + " current failed!";
                    return false;
                }

                ushort[] data = await _sfcMaster.PtsaReadAd();

                if (data == null) {
                    Message = Message + Environment.NewLine + "Read AD failed!";
                    return false;
                }

                // Each channel's dark value sits at the even index and its AD at the odd index
                // after it.
                if (Ch == "T365") {
                    ad = data[1];
                    dark = data[0];
                } else if (Ch == "S365") {
                    ad = data[3];
                    dark = data[2];
                } else if (Ch == "T420") {
                    ad = data[5];
                    dark = data[4];
                } else if (Ch == "S420") {
                    ad = data[7];
                    dark = data[6];
                } else {
                    ad = 0;
                    dark = 0;
                }

                Message = Message + Environment.NewLine + "Cur: " + cur.ToString() + "； Dark:" + dark.ToString() + "; AD " + ad.ToString();

                // A reading inside the window ends the search with the current just set.
                if ((Min <= ad) && (ad <= Max)) {
                    break;
                }

                if (ad < Min) {
                    // Stops before a step would pass 65535, e.g. cur 65500 with step 50.
                    if (cur > 65535 - Step) {
                        break;
                    }
                    cur += Step;
                } else {
                    // Stops before a step would go below 0, e.g. cur 30 with step 50.
                    if (cur < Step) {
                        break;
                    }
                    cur -= Step;
                }
            }

            // Only a final reading inside the window stores the current in the view and writes it
            // again through PtsaSetCurrent.
            if ((Min <= ad) && (ad <= Max)) {
                Message = Message + Environment.NewLine + Ch + "Auto current success!";

                if (Ch == "T365") {
                    PtsacT365 = cur;
                } else if (Ch == "S365") {
                    PtsacS365 = cur;
                } else if (Ch == "T420") {
                    PtsacT420 = cur;
                } else if (Ch == "S420") {
                    PtsacS420 = cur;
                }

                // In old mode this writes the whole combined block with the new current.
                await PtsaSetCurrent(Ch);
            }
            // Returns true whenever the search ends without a stop or a failed set or read,
            // whether or not the window was reached; the message and the stored current show the
            // outcome.
            return true;
        }

        public void PtsaStopAutoCurrent() {
            // Only sets the flag; the running search sees it at the start of its next round.
            PtsaStopAutoCurrentFlag = true;
        }

        public async Task<bool> PtsaMeasureDI() {
            // Null means the read failed and nothing is stored.
            ushort[] data = await _sfcMaster.PtsaReadAd();

            if (data == null) {
                Message = Message + Environment.NewLine + "Ptsa measure DI failed!";
                return false;
            }

            // Only the odd indexes, the AD column, are kept; the dark values are only printed.
            PtsaCalDIAD[0] = data[1];
            PtsaCalDIAD[1] = data[3];
            PtsaCalDIAD[2] = data[5];
            PtsaCalDIAD[3] = data[7];

            Message = Message + Environment.NewLine + "Ptsa measure DI success!";
            Message = Message + Environment.NewLine + "\tDark\tAD\tCurrent";
            Message = Message + Environment.NewLine + "t365\t" + data[0].ToString() + "\t" + PtsaCalDIAD[0].ToString() + "\t" + PtsacT365.ToString();
            Message = Message + Environment.NewLine + "s365\t" + data[2].ToString() + "\t" + PtsaCalDIAD[1].ToString() + "\t" + PtsacS365.ToString();
            Message = Message + Environment.NewLine + "t420\t" + data[4].ToString() + "\t" + PtsaCalDIAD[2].ToString() + "\t" + PtsacT420.ToString();
            Message = Message + Environment.NewLine + "s420\t" + data[6].ToString() + "\t" + PtsaCalDIAD[3].ToString() + "\t" + PtsacS420.ToString();

            return true;
        }

        public async Task<bool> PtsaMeasure100() {
            // Same capture as PtsaMeasureDI, stored into PtsaCal100AD.
            ushort[] data = await _sfcMaster.PtsaReadAd();

            if (data == null) {
                Message = Message + Environment.NewLine + "Ptsa measure 100ppb failed!";
                return false;
            }

            PtsaCal100AD[0] = data[1];
            PtsaCal100AD[1] = data[3];
            PtsaCal100AD[2] = data[5];
            PtsaCal100AD[3] = data[7];

            Message = Message + Environment.NewLine + "Ptsa measure 100ppb success!";
            Message = Message + Environment.NewLine + "\tDark\tAD\tCurrent";
            Message = Message + Environment.NewLine + "t365\t" + data[0].ToString() + "\t" + PtsaCal100AD[0].ToString() + "\t" + PtsacT365.ToString();
            Message = Message + Environment.NewLine + "s365\t" + data[2].ToString() + "\t" + PtsaCal100AD[1].ToString() + "\t" + PtsacS365.ToString();
            Message = Message + Environment.NewLine + "t420\t" + data[4].ToString() + "\t" + PtsaCal100AD[2].ToString() + "\t" + PtsacT420.ToString();
            Message = Message + Environment.NewLine + "s420\t" + data[6].ToString() + "\t" + PtsaCal100AD[3].ToString() + "\t" + PtsacS420.ToString();

            return true;
        }

        public async Task<bool> PtsaCalibrate() {
            bool result = true;
            // Any zero DI value means DI was not measured; it would also be a divisor below.
            for (int i = 0; i < 4; i++) {
                if (PtsaCalDIAD[i] == 0) {
                    result = false;
                    break;
                }
            }

            if (result != true) {
                Message = Message + Environment.NewLine + "Error! Please measure ptsa DI!";
                return false;
            }

            // The 100 ppb capture is checked the same way.
            for (int i = 0; i < 4; i++) {
                if (PtsaCal100AD[i] == 0) {
                    result = false;
                    break;
                }
            }

            if (result != true) {
                Message = Message + Environment.NewLine + "Error! Please measure 100ppb solution";
                return false;
            }

            float t365;
            float t365DI;
            float t365s100;
            float s365;
            float s365DI;
            float s365s100;
            float t420;
            float t420DI;
            float t420s100;
            float s420;
            float s420DI;
            float s420s100;

            t365 = PtsaCal100AD[0];
            t365DI = PtsaCalDIAD[0];
            // Ratio of 100 ppb AD to DI AD per channel, e.g. 1500 / 1000 = 1.5.
            t365s100 = t365 / t365DI;

            s365 = PtsaCal100AD[1];
            s365DI = PtsaCalDIAD[1];
            s365s100 = s365 / s365DI;

            t420 = PtsaCal100AD[2];
            t420DI = PtsaCalDIAD[2];
            t420s100 = t420 / t420DI;

            s420 = PtsaCal100AD[3];
            s420DI = PtsaCalDIAD[3];
            s420s100 = s420 / s420DI;

            // Same parsing as in GetSystemParameters, with 1 as the fallback.
            decimal hardware_version = 1;
            decimal parsed_version;
            string hard_version = SysHardVersion;
            hard_version = System.Text.RegularExpressions.Regex.Replace(hard_version, @"[^\d.\d]", "");
            if (System.Text.RegularExpressions.Regex.IsMatch(hard_version, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(hard_version, out parsed_version))
            {
                hardware_version = parsed_version;
            }

            // Formulas are chosen by thresholds applied in sequence, each later one overriding: up
            // to 1.55 the first, above that the second, above 1.65 the third, from 2.15 the
            // fourth. E.g. 1.6 uses the second, 2.0 the third, 2.15 the fourth.
            if (hardware_version <= new decimal(1.55))
            {
                // With PtsaT1 and PtsaT2 both 0, a t365 ratio of 1 and an s365 ratio of 1.5, every
                // formula gives 100 × 1 / 0.5 = 200.
                PtsaCalSlope = (((100 - PtsaT2 * (s420s100 - 1)/ t420s100) * (t365s100 + PtsaT1 * (s420s100 - 1))) / (s365s100 - 1));
            }
            else
            {
                PtsaCalSlope = (((100 - PtsaT2 * (s420s100) / t420s100) * (t365s100 + PtsaT1 * (s420s100))) / (s365s100 - 1));
            }

            if (hardware_version > new decimal(1.65))
            {
                PtsaCalSlope = (float)(((100 - PtsaT2 * (s420s100 - 1) / t420s100) * (t365s100 + PtsaT1 * (s420s100))) / (s365s100 - 1));
            }

            if (hardware_version >= new decimal(2.15))
            {
                PtsaCalSlope = (float)((100 - PtsaT2 * (s420s100 - 1) / t420s100) * (t365s100 + PtsaT1 * (s420s100 - 1)) / (s365s100 - 1));
            }

            // An s365 ratio of exactly 1 divides by zero and gives infinity or NaN, which is
            // rejected here before anything is written.
            if (Single.IsInfinity(PtsaCalSlope) || Single.IsNaN(PtsaCalSlope)) {
                Message = Message + Environment.NewLine + "Error! Slope: " + PtsaCalSlope.ToString();
                return false;
            }

            Message = Message + Environment.NewLine + "Succes! Slope: " + PtsaCalSlope.ToString();

            // The slope is written only after the check; the write's result is not used and the
            // method returns true.
            await PtsaCalWriteSlope();

            return true;
        }

        public async Task<bool> PtsaMeasureNO8() {
            Message = Message + Environment.NewLine + "Measure NO8:";

            // Reads the device's own reading first, so the log shows it next to the host
            // calculation below.
            if (await PtsaReadValue() != true) {
                Message = Message + Environment.NewLine + "Ptsa measure NO.8 solution failed!";
                return false;
            }

            // Then the raw AD values are captured for PtsaCaculateT1.
            ushort[] data = await _sfcMaster.PtsaReadAd();

            if (data == null) {
                Message = Message + Environment.NewLine + "Ptsa measure NO.8 solution failed!";
                return false;
            }

            PtsaCalNo8AD[0] = data[1];
            PtsaCalNo8AD[1] = data[3];
            PtsaCalNo8AD[2] = data[5];
            PtsaCalNo8AD[3] = data[7];

            Message = Message + Environment.NewLine + "Ptsa measure NO.8 solution success!";
            Message = Message + Environment.NewLine + "\tDark\tAD\tCurrent";
            Message = Message + Environment.NewLine + "t365\t" + data[0].ToString() + "\t" + PtsaCalNo8AD[0].ToString() + "\t" + PtsacT365.ToString();
            Message = Message + Environment.NewLine + "s365\t" + data[2].ToString() + "\t" + PtsaCalNo8AD[1].ToString() + "\t" + PtsacS365.ToString();
            Message = Message + Environment.NewLine + "t420\t" + data[4].ToString() + "\t" + PtsaCalNo8AD[2].ToString() + "\t" + PtsacT420.ToString();
            Message = Message + Environment.NewLine + "s420\t" + data[6].ToString() + "\t" + PtsaCalNo8AD[3].ToString() + "\t" + PtsacS420.ToString();

            // Ratios to the DI capture; without PtsaMeasureDI these divide by zero.
            float t365 = (float)PtsaCalNo8AD[0] / (float)PtsaCalDIAD[0];
            float s365 = (float)PtsaCalNo8AD[1] / (float)PtsaCalDIAD[1];
            float t420 = (float)PtsaCalNo8AD[2] / (float)PtsaCalDIAD[2];
            float s420 = (float)PtsaCalNo8AD[3] / (float)PtsaCalDIAD[3];

            decimal hardware_version = 1;
            decimal parsed_version;
            string hard_version = SysHardVersion;
            hard_version = System.Text.RegularExpressions.Regex.Replace(hard_version, @"[^\d.\d]", "");
            if (System.Text.RegularExpressions.Regex.IsMatch(hard_version, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(hard_version, out parsed_version))
            {
                hardware_version = parsed_version;
            }

            float tds;
            // Thresholds here: up to 1.5 the first formula, above that the second, above 1.65 the
            // third, above 2.15 the fourth; e.g. 2.15 itself uses the third.
            if (hardware_version <= new decimal(1.5))
            {
                tds = PtsaSlope * (s365 - 1) / (t365 + PtsaT1 * (s420 - 1)) + PtsaT2 * (s420 - 1) / t420;
            }
            else
            {
                tds = PtsaSlope * (s365 - 1) / (t365 + PtsaT1 * s420) + PtsaT2 * s420 / t420;
            }

            if (hardware_version > new decimal(1.65))
            {
                tds = PtsaSlope * (s365 - 1) / (t365 + PtsaT1 * s420) + PtsaT2 * (s420 - 1) / t420;
            }

            if (hardware_version > new decimal(2.15))
            {
                // With slope 200, PtsaT1 and PtsaT2 0, s365 ratio 1.5 and t365 ratio 1, every
                // formula gives 200 × 0.5 / 1 = 100.
                tds = PtsaSlope * (s365 - 1) / (t365 + PtsaT1 * (s420 - 1)) + PtsaT2 * (s420 - 1) / t420;
            }

            // The host result is only printed, not stored.
            Message = Message + Environment.NewLine + "Caculate value: " + tds.ToString();

            return true;
        }

        public async Task<bool> PtsaCaculateT1() {
            bool result = true;
            for (int i = 0; i < 4; i++) {
                // All four NO.8 captures must be nonzero.
                if (PtsaCalNo8AD[i] == 0) {
                    result = false;
                    break;
                }
            }

            if (result != true) {
                Message = Message + Environment.NewLine + "Error! Please measure NO.8 solution!";
                return false;
            }

            decimal hardware_version = 1;
            decimal parsed_version;
            string hard_version = SysHardVersion;
            hard_version = System.Text.RegularExpressions.Regex.Replace(hard_version, @"[^\d.\d]", "");
            if (System.Text.RegularExpressions.Regex.IsMatch(hard_version, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(hard_version, out parsed_version))
            {
                hardware_version = parsed_version;
            }

            // Ratios to the DI capture, as in PtsaMeasureNO8.
            float t365 = (float)PtsaCalNo8AD[0] / (float)PtsaCalDIAD[0];
            float s365 = (float)PtsaCalNo8AD[1] / (float)PtsaCalDIAD[1];
            float t420 = (float)PtsaCalNo8AD[2] / (float)PtsaCalDIAD[2];
            float s420 = (float)PtsaCalNo8AD[3] / (float)PtsaCalDIAD[3];

            // A zero or negative target is replaced by 100.
            if (PtsaNO8Value <= 0)
            {
                PtsaNO8Value = 100;
            }

            // Each branch solves the matching PtsaMeasureNO8 formula for t1 so that it returns
            // PtsaNO8Value, using the same thresholds. E.g. fourth formula, slope 200, s365 1.6,
            // t365 1, s420 2, t420 1, PtsaT2 0, target 100: (200 × 0.6 / 100 − 1) / 1 = 0.2.
            if (hardware_version <= new decimal(1.5))
            {
                PtsaCalT1 = (PtsaSlope * (s365 - 1) / (PtsaNO8Value - PtsaT2 * (s420 - 1) / t420) - t365) / (s420 - 1);
            }
            else
            {
                PtsaCalT1 = (PtsaSlope * (s365 - 1) / (PtsaNO8Value - PtsaT2 * s420 / t420) - t365) / s420;
            }

            if (hardware_version > new decimal(1.65))
            {
                PtsaCalT1 = (PtsaSlope * (s365 - 1) / (PtsaNO8Value - PtsaT2 * (s420 - 1) / t420) - t365) / s420;
            }

            if (hardware_version > new decimal(2.15))
            {
                PtsaCalT1 = (PtsaSlope * (s365 - 1) / (PtsaNO8Value - PtsaT2 * (s420 - 1) / t420) - t365) / (s420 - 1);
            }

            // An s420 ratio of exactly 1 divides by zero in the branches using s420 − 1, giving
            // infinity or NaN, which is rejected before writing.
            if (Single.IsInfinity(PtsaCalT1) || Single.IsNaN(PtsaCalT1)) {
                Message = Message + Environment.NewLine + "Error! t1: " + PtsaCalT1.ToString();
                return false;
            }

            Message = Message + Environment.NewLine + "Success! T1: " + PtsaCalT1.ToString();

            // The write's result becomes the method's result.
            return await PtsaCalWriteT1();
        }

        /// 
        /// SP710-Start-Ptsa-Advance
        /// 

        public async Task<bool> SetPtsaParameters2() {
            // Block 2 is built entirely from the sixteen view values, so it should be read first
            // to keep unedited slots.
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

            // The master's bool decides the message and the result.
            if (await _sfcMaster.SP710SetPtsaParameter2(para)) {
                Message = Message + Environment.NewLine + "Write PTSA parameters part 2 sucess!";
                return true;
            }

            Message = Message + Environment.NewLine + "Write PTSA parameters part 2 failed!";

            return false;
        }

        public async Task<bool> GetPtsaParameters2() {
            if (_sfcMaster == null) {
                return false;
            }

            // A null block is the master's failure signal.
            SP710PtsaParameter2 para = await _sfcMaster.SP710GetPtsaParameters2();

            if (para == null) {
                Message = Message + Environment.NewLine + "Read ptsa parameter part 2 failed!";
                return false;
            }

            Message = Message + Environment.NewLine + "Read ptsa parameter part 2 success!";

            // Coefficient slots 0 to 7 belong to PGA 1 to 200 in the order used by
            // _PTSA2CompensationSet.
            originScmp0 = para.originScmp[0];
            originScmp1 = para.originScmp[1];
            originScmp2 = para.originScmp[2];
            originScmp3 = para.originScmp[3];
            originScmp4 = para.originScmp[4];
            originScmp5 = para.originScmp[5];
            originScmp6 = para.originScmp[6];
            originScmp7 = para.originScmp[7];
            gainIndexV0 = para.gainIndexV[0];
            gainIndexV1 = para.gainIndexV[1];
            gainIndexV2 = para.gainIndexV[2];
            gainIndexV3 = para.gainIndexV[3];
            gainIndexV4 = para.gainIndexV[4];
            gainIndexV5 = para.gainIndexV[5];
            gainIndexV6 = para.gainIndexV[6];
            gainIndexV7 = para.gainIndexV[7];

            return true;
        }

        /// <summary>
        /// Finds the S365 AD that the given solution should produce, turns the gap to the measured
        /// AD into a new coefficient for one PGA slot, writes block 2 and measures once.
        /// </summary>
        public async Task<bool> _PTSA2CompensationSet(float solution, int index) {
            // Overwritten by the switch below; 200 is also the default slot.
            float PGA = 200;
            float originScmpOld = 1;

            // Read parameters first
            if (await GetPtsaParameters2() != true)
            {
                return false;
            }

            // DI values come from the last PTSA parameter read, not from this call; they must be
            // nonzero for the ratios below.
            float t365Di = PtsaT365Di;
            float s365Di = PtsaS365Di;
            float t420Di = PtsaT420Di;
            float s420Di = PtsaS420Di;

            float t365;
            float s365;
            float t420;
            float s420;

            // Index 0 to 7 maps to PGA 1, 2, 5, 10, 20, 50, 100, 200 and the matching originScmp
            // slot; any other index is treated as 7.
            switch (index) {
                case 0:
                    PGA = 1;
                    originScmpOld = originScmp0;
                    break;
                case 1:
                    PGA = 2;
                    originScmpOld = originScmp1;
                    break;
                case 2:
                    PGA = 5;
                    originScmpOld = originScmp2;
                    break;
                case 3:
                    PGA = 10;
                    originScmpOld = originScmp3;
                    break;
                case 4:
                    PGA = 20;
                    originScmpOld = originScmp4;
                    break;
                case 5:
                    PGA = 50;
                    originScmpOld = originScmp5;
                    break;
                case 6:
                    PGA = 100;
                    originScmpOld = originScmp6;
                    break;
                case 7:
                default:
                    PGA = 200;
                    originScmpOld = originScmp7;
                    break;
            }

            Message = Message + Environment.NewLine + "---------------------------------------------------------------";
            Message = Message + Environment.NewLine + PGA.ToString() + "档开始测试调整补偿系数";
            Message = Message + Environment.NewLine + "\r\n Step 1 - Read AD";

            // Live AD read; only the odd-index AD values are used below.
            ushort[] data = await _sfcMaster.PtsaReadAd();

            if (data != null) {
                Message = Message + Environment.NewLine + "Read PTSA AD success!";
                Message = Message + Environment.NewLine + "\tDark\tAD\tCurrent";
                Message = Message + Environment.NewLine + "t365\t" + data[0].ToString() + "\t" + data[1].ToString() + "\t" + PtsacT365.ToString();
                Message = Message + Environment.NewLine + "s365\t" + data[2].ToString() + "\t" + data[3].ToString() + "\t" + PtsacS365.ToString();
                Message = Message + Environment.NewLine + "t420\t" + data[4].ToString() + "\t" + data[5].ToString() + "\t" + PtsacT420.ToString();
                Message = Message + Environment.NewLine + "s420\t" + data[6].ToString() + "\t" + data[7].ToString() + "\t" + PtsacS420.ToString();

                t365 = data[1];
                s365 = data[3];
                t420 = data[5];
                s420 = data[7];
            } else {
                Message = Message + Environment.NewLine + "Read PTSA AD failed!";
                Message = Message + Environment.NewLine + "---------------------------------------------------------------";
                return false;
            }

            Message = Message + Environment.NewLine + "S365旧的AD值： " + s365.ToString();
            Message = Message + Environment.NewLine + "\r\n Step 2 - 根据solution计算新的AD值";
            // Ratios of live AD to DI per channel.
            float s365AdNew = s365;
            float t365temp = t365 / t365Di;
            float t420temp = t420 / t420Di;
            float s420temp = s420 / s420Di;

            decimal hardware_version = 1;
            decimal parsed_version;
            string hard_version = SysHardVersion;
            hard_version = System.Text.RegularExpressions.Regex.Replace(hard_version, @"[^\d.\d]", "");
            if (System.Text.RegularExpressions.Regex.IsMatch(hard_version, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(hard_version, out parsed_version))
            {
                hardware_version = parsed_version;
            }

            float a;
            float b;
            // 155 / 100 is exactly 1.55. Up to 1.55 both terms use s420 − 1, above it neither
            // does, and above 1.65 only b does; there is no 2.15 branch here.
            if (hardware_version <= new decimal(155) / 100)
            {
                a = t365temp + PtsaT1 * (s420temp - 1);
                b = PtsaT2 * (s420temp - 1) / t420temp;
            }
            else
            {
                a = t365temp + PtsaT1 * s420temp;
                b = PtsaT2 * s420temp / t420temp;
            }

            if (hardware_version > new decimal(1.65))
            {
                a = t365temp + PtsaT1 * s420temp;
                b = PtsaT2 * (s420temp - 1) / t420temp;
            }

            // Inverts solution = slope × (s365 / s365Di − 1) / a + b to find the S365 AD that
            // would read as the solution; e.g. solution 100, b 0, a 1, slope 200, s365Di 1000
            // gives (100 × 1 / 200 + 1) × 1000 = 1500.
            s365AdNew = ((solution - b) * a / PtsaSlope + 1) * s365Di;

            Message = Message + Environment.NewLine + "S365新的AD值： " + s365AdNew.ToString();
            Message = Message + Environment.NewLine + "\r\n Step 3 - 计算新的补偿系数";

            // adScm is 200 / PGA, e.g. 1 at PGA 200 and 40 at PGA 5; coeff equals old + (new AD −
            // measured AD) / adScm, e.g. old 5, new 1500, measured 1000 at PGA 200 gives 505.
            float adScm = 200 / PGA;
            float coeff = s365AdNew / adScm - (s365 / adScm - originScmpOld);

            Message = Message + Environment.NewLine + "S365新的旧偿系数： " + originScmpOld.ToString();
            Message = Message + Environment.NewLine + "S365新的补偿系数： " + coeff.ToString();
            Message = Message + Environment.NewLine + "\r\n Step 4 - 回写新的补偿系数";

            // Only the chosen slot changes; the others keep the values read at the start.
            switch (index) {
                case 0:
                    originScmp0 = coeff;
                    break;
                case 1:
                    originScmp1 = coeff;
                    break;
                case 2:
                    originScmp2 = coeff;
                    break;
                case 3:
                    originScmp3 = coeff;
                    break;
                case 4:
                    originScmp4 = coeff;
                    break;
                case 5:
                    originScmp5 = coeff;
                    break;
                case 6:
                    originScmp6 = coeff;
                    break;
                case 7:
                default:
                    originScmp7 = coeff;
                    break;
            }

            // Writes the whole block 2, then measures once to show the effect; a failed write
            // returns false without measuring.
            if (await SetPtsaParameters2()) {
                bool result = await PtsaReadValue();

                Message = Message + Environment.NewLine + "---------------------------------------------------------------";

                return result;
            }

            Message = Message + Environment.NewLine + "---------------------------------------------------------------";

            return false;
        }

        public async Task<bool> Ptsa2SetCompensationPGA200() {
            // Index 7 is PGA 200; the other wrappers use indexes 6 down to 2.
            return await _PTSA2CompensationSet(Ptsa2Solution200PGA, 7);
        }

        public async Task<bool> Ptsa2SetCompensationPGA100() {
            return await _PTSA2CompensationSet(Ptsa2Solution100PGA, 6);
        }
        public async Task<bool> Ptsa2SetCompensationPGA50() {
            return await _PTSA2CompensationSet(Ptsa2Solution50PGA, 5);
        }
        public async Task<bool> Ptsa2SetCompensationPGA20() {
            return await _PTSA2CompensationSet(Ptsa2Solution20PGA, 4);
        }
        public async Task<bool> Ptsa2SetCompensationPGA10() {
            return await _PTSA2CompensationSet(Ptsa2Solution10PGA, 3);
        }
        public async Task<bool> Ptsa2SetCompensationPGA5() {
            return await _PTSA2CompensationSet(Ptsa2Solution5PGA, 2);
        }

        /// 
        /// Conductivity Commands
        /// 

        public async Task GetCondTestData() {
            Message = Message + Environment.NewLine + "Start to read cond data!";

            // Null means the read failed.
            ushort[] data = await _sfcMaster.GetCondTestData();

            if (data != null) {
                Message = Message + Environment.NewLine + "Read cond data success!";
                Message = Message + Environment.NewLine + "SN:\t" + SysSerial;

                // Each float spans two registers, low word first, e.g. six registers give three
                // values; an odd last register is ignored.
                for (int i = 0; i < (data.Length / 2); i++) {
                    float f = ModbusUtility.GetSingle(data[2 * i + 1], data[2 * i]);
                    Message = Message + Environment.NewLine + (i + 1).ToString() + "\t" + f.ToString() + "\tuS";
                }

            } else {
                Message = Message + Environment.NewLine + "Read cond data failed!";
            }
        }

        public async Task SetCalCondSolution() {
            // Sends CondCalibSolution, 1000 after the first load unless edited.
            bool result = await _sfcMaster.SetCondCalSolution(CondCalibSolution);

            if (result == true) {
                Message = Message + Environment.NewLine + "Set conductivity calibrate solution success!";
            } else {
                Message = Message + Environment.NewLine + "Set conductivity calibrate solution failed!";
            }
        }

        public async Task CalibrateConductivity() {
            ushort[] data = await _sfcMaster.CalibrateCond();

            if (data != null) {
                // A nonzero data[0] is a failed command; with data[0] 0, data[1] is the
                // calibration result, 0 meaning success and anything else printed as the error
                // code.
                if (data[0] != 0) {
                    Message = Message + Environment.NewLine + "Calibrate conductivity failed!";
                } else {
                    if (data[1] == 0) {
                        Message = Message + Environment.NewLine + "Calibrate conductivity success!";
                    } else {
                        Message = Message + Environment.NewLine + "Calibrate conductivity failed!";
                        Message = Message + Environment.NewLine + "Failed error code: " + data[1].ToString();
                    }
                }
            } else {
                Message = Message + Environment.NewLine + "Calibrate conductivity failed!";
            }
        }

        public async Task MeasureConductivity() {
            ushort[] data = await _sfcMaster.MeasureCond();

            if (data != null) {
                // A nonzero data[0] is a failed measurement.
                if (data[0] != 0) {
                    Message = Message + Environment.NewLine + "Measure conductivity failed!";
                } else if (data[0] == 0) {
                    Message = Message + Environment.NewLine + "Measure conductivity success!";

                    // Same word order as the PTSA reading: data[2] high, data[1] low.
                    float value = ModbusUtility.GetSingle(data[2], data[1]);

                    Message = Message + Environment.NewLine + "Conductivity Value: " + value.ToString();
                } else {
                    Message = Message + Environment.NewLine + "Measure conductivity failed!";
                }

            } else {
                Message = Message + Environment.NewLine + "Measure conductivity failed!";
            }

        }

        /// 
        /// SP700L-ADD Conductivity Commands
        /// 

        public async Task<bool> GetCondParametersNew() {
            if (_sfcMaster == null) {
                return false;
            }

            // A null block is the master's failure signal.
            SP700ConductivityParameter parameter = await _sfcMaster.GetCondParameters();

            // A failed read only adds a message and falls through to return false.
            if (parameter == null) {
                Message = Message + Environment.NewLine + "Read conductivity parameter failed!";
            } else {
                Message = Message + Environment.NewLine + "Read conductivity parameter success!";

                CondRg0 = parameter.Rg[0];
                CondRg1 = parameter.Rg[1];
                CondRg2 = parameter.Rg[2];
                CondRg3 = parameter.Rg[3];
                CondSampleRx0 = parameter.SampleRX[0];
                CondSampleRx1 = parameter.SampleRX[1];
                CondSampleRx2 = parameter.SampleRX[2];
                CondSampleRx3 = parameter.SampleRX[3];
                CondTempCp = parameter.TempCp;
                CondCondK = parameter.CondK;
                CondIntercept = parameter.Intercept;
                CondPowFactor = parameter.PowFactor;
                CondRmeasure = parameter.Rmeasure;

                // The device form is one-based; 0 maps to 0 instead of wrapping.
                if (parameter.Form > 0) {
                    CondForm = (ushort)(parameter.Form - 1);
                } else {
                    CondForm = 0;
                }

                CondTdsFactor = parameter.TdsFactor;
                CondSolution = parameter.CondSolution;
                CondUserDefineCond = parameter.UserDefineCond;
                CondEndingPointLimit = parameter.CondEndingPointLimit;
                CondEndingPointAbsLimit = parameter.CondEndingPointAbsLimit;
                CondEndingPointLimitSolution = parameter.CondEndingPointLimitSolution;
                CondEndingPointAbsLimitSolution = parameter.CondEndingPointAbsLimitSolution;

                // Reserved values are kept for the write-back in SetCondParametersNew.
                for (int i = 0; i < CondRsv.Length; i++) {
                    CondRsv[i] = parameter.Rsv[i];
                }
                return true;
            }

            return false;
        }

        public async Task SetCondParametersNew() {
            SP700ConductivityParameter parameter = new SP700ConductivityParameter();

            parameter.Rg[0] = CondRg0;
            parameter.Rg[1] = CondRg1;
            parameter.Rg[2] = CondRg2;
            parameter.Rg[3] = CondRg3;
            parameter.SampleRX[0] = CondSampleRx0;
            parameter.SampleRX[1] = CondSampleRx1;
            parameter.SampleRX[2] = CondSampleRx2;
            parameter.SampleRX[3] = CondSampleRx3;
            parameter.TempCp = CondTempCp;
            parameter.CondK = CondCondK;
            parameter.Intercept = CondIntercept;
            parameter.PowFactor = CondPowFactor;
            parameter.Rmeasure = CondRmeasure;
            // Adding one restores the device's one-based form.
            parameter.Form = (ushort)(CondForm + 1);
            parameter.TdsFactor = CondTdsFactor;
            parameter.CondSolution = CondSolution;
            parameter.UserDefineCond = CondUserDefineCond;
            parameter.CondEndingPointLimit = CondEndingPointLimit;
            parameter.CondEndingPointLimitSolution = CondEndingPointLimitSolution;
            parameter.CondEndingPointAbsLimit = CondEndingPointAbsLimit;
            parameter.CondEndingPointAbsLimitSolution = CondEndingPointAbsLimitSolution;

            // Reserved values go back as read.
            for (int i = 0; i < parameter.Rsv.Length; i++) {
                parameter.Rsv[i] = CondRsv[i];
            }

            // Only the reply text is reported; this method returns no success flag, so callers
            // cannot chain on it.
            string result = await _sfcMaster.SetCondParameter(parameter);

            Message = Message + Environment.NewLine + "Write conductivity parameters " + result;
        }

        /// 
        /// SP700L-ADD Temperature Commands
        /// 

        public async Task<bool> GetTemperatureParametersNew() {
            if (_sfcMaster == null) {
                return false;
            }

            SP700TemperatureParameter parameter = await _sfcMaster.GetTemperatureParameters();

            if (parameter == null) {
                Message = Message + Environment.NewLine + "Read temperature parameter failed!";
                return false;
            }

            Message = Message + Environment.NewLine + "Read temperature parameter success!";

            TemperatureTempK = parameter.TempK;
            TemperatureTempB = parameter.TempB;
            TemperatureRx = parameter.TempRx;
            TemperatureR0 = parameter.R0;
            TemperatureRtda = parameter.RtdA;
            // The device unit is one-based; the view shows it minus one.
            TemperatureUnit = (ushort)(parameter.Unit - 1);
            TemperatureFactor = parameter.Factor;

            // Reserved bytes are kept for the write-back.
            for (int i = 0; i < TemperatureRsv.Length; i++) {
                TemperatureRsv[i] = parameter.Rsv[i];
            }
            return true;
        }

        public async Task SetTemperatureParametersNew() {
            SP700TemperatureParameter parameter = new SP700TemperatureParameter();

            parameter.TempK = TemperatureTempK;
            parameter.TempB = TemperatureTempB;
            parameter.TempRx = TemperatureRx;
            parameter.R0 = TemperatureR0;
            parameter.RtdA = TemperatureRtda;
            // Adding one restores the device's one-based unit.
            parameter.Unit = (ushort)(TemperatureUnit + 1);
            parameter.Factor = TemperatureFactor;

            for (int i = 0; i < parameter.Rsv.Length; i++) {
                parameter.Rsv[i] = TemperatureRsv[i];
            }

            // Only the reply text is reported; no success flag is returned.
            string result = await _sfcMaster.SetTemperatureParameter(parameter);

            Message = Message + Environment.NewLine + "Write temperature parameters " + result;
        }

        public async Task ReadTemperatureNew(string r) {
            // The parameter chooses where the resistance goes: "1" stores it as R0, "2" as R1, any
            // other number only prints it; non-numeric text makes int.Parse throw before the
            // device is asked.
            int sel = int.Parse(r);

            if (_sfcMaster == null) {
                return;
            }

            float[] data = await _sfcMaster.ReadTemperature();

            if (data == null) {
                Message = Message + Environment.NewLine + "Read temperature failed!";
            } else {
                Message = Message + Environment.NewLine + "Read temperature success!";

                if (sel == 1) {
                    TemperatureCalR0 = data[0];
                } else if (sel == 2) {
                    TemperatureCalR1 = data[0];
                }

                double t;
                // data[1] is printed after (x − 32) × 0.5556, e.g. 212 prints as about 100; only
                // the resistance data[0] is stored.
                t = (double)(0.555555555555 * ((double)data[1] - 32));

                Message = Message + Environment.NewLine + "R:" + data[0].ToString() + "\tT:" + t.ToString();
            }
        }

        public void TemperatureCaculateNew() {
            double r0;
            double r1;
            double t;
            // The constant is passed unchanged to resolve_Ra.
            double alpha = -0.000000580190;

            r0 = TemperatureCalR0;
            r1 = TemperatureCalR1;
            t = TemperatureCalT1;

            // Nothing happens, and no message appears, while R0 is still 0.
            if (r0 != 0) {
                CMin math = new CMin();

                double r = math.resolve_Ra(r0, r1, t, alpha);

                // Stored only in the scratch field until a result write copies it.
                TemperatureCalRtda = (float)r;

                Message = Message + Environment.NewLine + "R0:" + TemperatureCalR0.ToString() + "\tRtda:" + r.ToString();
            }
        }

        public async Task TemperatureCalResultWriteNew() {
            // Reads first so every field except R0 and Rtda goes back as the device holds it, then
            // writes and reads again so the view shows the device's values; a failed first read
            // skips everything.
            if (await GetTemperatureParametersNew()) {
                TemperatureR0 = TemperatureCalR0;
                TemperatureRtda = TemperatureCalRtda;

                await SetTemperatureParametersNew();
                await GetTemperatureParametersNew();
            }
        }

        public void TemperatureSaveInfoNew()
        {
            // Record of the calibration: PN from the last system read and MAC from the master.
            CsvTemperatureCal para = new CsvTemperatureCal();
            para.PN = SysProductNumber;
            para.SN = SysSerial;
            para.MAC = _sfcMaster.macAddress;
            para.R0 = TemperatureR0;
            // R0 and Rtda come from the parameter fields, the values on the device after a result
            // write, while R1 comes from the calibration scratch value.
            para.R1 = TemperatureCalR1;
            para.Rtda = TemperatureRtda;
            para.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            if (CsvTemperatureCalAddOne(para) != true)
            {
                Message = Message + Environment.NewLine + "Temperature info save failed!";
                return;
            }

            Message = Message + Environment.NewLine + "Temperature info save success!";
        }

        /// 
        /// Temperature Calibration
        /// 

        public async Task ReadTemperature(string r) {
            // Same parameter rules as ReadTemperatureNew.
            int sel = int.Parse(r);

            if (_sfcMaster == null) {
                return;
            }

            float[] data = await _sfcMaster.ReadTemperature();

            if (data == null) {
                Message = Message + Environment.NewLine + "Read temperature failed!";
            } else {
                Message = Message + Environment.NewLine + "Read temperature success!";

                if (sel == 1) {
                    TemperatureCalR0 = data[0];
                } else if (sel == 2) {
                    TemperatureCalR1 = data[0];
                }
                double t;
                // Same printed scaling as ReadTemperatureNew, e.g. 32 prints as 0.
                t = (double)(0.555555555555 * ((double)data[1] - 32));

                Message = Message + Environment.NewLine + "R:" + data[0].ToString() + "\tT:" + t.ToString();
            }
        }

        /// <summary>
        /// Same calculation as TemperatureCaculateNew for old-version devices.
        /// </summary>
        public void TemperatureCaculate() {
            double r0;
            double r1;
            double t;
            double alpha = -0.000000580190;

            r0 = TemperatureCalR0;
            r1 = TemperatureCalR1;
            t = TemperatureCalT1;
            // Runs only after R0 has been captured.
            if (r0 != 0) {
                CMin math = new CMin();

                double r = math.resolve_Ra(r0, r1, t, alpha);

                TemperatureCalRtda = (float)r;

                Message = Message + Environment.NewLine + "R0:" + TemperatureCalR0.ToString() + "\tRtda:" + r.ToString();
            }
        }

        public async Task TemperatureCalResultWrite()
        {

            // Same read-modify-write as TemperatureCalResultWriteNew, through the combined block
            // that GetParameters and SetParameters use in old mode.
            if (await GetParameters())
            {
                TemperatureR0 = TemperatureCalR0;
                TemperatureRtda = TemperatureCalRtda;

                await SetParameters();
                await GetParameters();
            }
        }

        public void TemperatureSaveInfo()
        {
            CsvTemperatureCal para = new CsvTemperatureCal();
            // Uses the ProductId given at construction as PN and sets no MAC address, unlike
            // TemperatureSaveInfoNew.
            para.PN = (uint)ProductId;
            para.SN = SysSerial;
            para.R0 = TemperatureR0;
            para.R1 = TemperatureCalR1;
            para.Rtda = TemperatureRtda;
            para.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            if (CsvTemperatureCalAddOne(para) != true)
            {
                Message = Message + Environment.NewLine + "Temperature info save failed!";
                return;
            }
            Message = Message + Environment.NewLine + "Temperature info save success!";
        }

        public async Task WriteLogFlag()
        {
            // Any value other than 0xAA55, including values read from the device, switches to
            // 0xAA55; 0xAA55 switches to 0.
            if (LogFlag != 0xAA55)
            {
                LogFlag = 0xAA55;
            }
            else
            {
                LogFlag = 0;
            }

            // The flag is flipped before the write; on failure only the message reports it and
            // LogStatus keeps its old text.
            if (await _sfcMaster.Sp400EnableLog(LogFlag) == true)
            {
                if (LogFlag == 0xAA55)
                {
                    Message = Message + Environment.NewLine + "Log is enabled!";
                    LogStatus = "Log is enabled!";
                }
                else
                {
                    Message = Message + Environment.NewLine + "Log is disabled!";
                    LogStatus = "Log is disabled!";
                }
            }
            else
            {
                Message = Message + Environment.NewLine + "Change log status failed!";
            }
        }

        /// 
        /// SP710 Pt-sa (Starundp-700)
        /// 

        public async Task PtsaAutoSetT1() {
            // Round counter for the log lines.
            int num = 1;

            Message = Message + Environment.NewLine + "Start Auto Set t1 of Ptsa：";

            float t1 = Ptsat1Start;
            float step = Ptsat1Step;
            float min = Ptsat1Min;
            float max = Ptsat1Max;

            // A fresh read ensures that each write below sends current device values apart from
            // t1.
            if (await GetParameters()!= true) {
                Message = Message + Environment.NewLine + "Failed!";
                return;
            }

            float value = 0;
            int direction = 0;

            // Steps t1 within [min, max]: a reading below PtsaEndPointMin lowers t1, above
            // PtsaEndPointMax raises it, inside stops. A change of direction also stops, so the
            // search ends at the first crossing; e.g. start 0.045985, step 0.01, reading 102 gives
            // 0.055985, then reading 99 stops.
            while ((min <= t1) && (t1 <= max)) {
                Message = Message + Environment.NewLine + (num++).ToString() + ") t1 = " + t1.ToString();

                PtsaT1 = t1;

                // Each t1 is written before measuring, through the combined block in old mode and
                // the PTSA block in new mode; a failed write ends the search without a final
                // message.
                if (await (IsOldVer == Visibility.Visible ? SetParameters() : SetPtsaParametersNew()) != true) {
                    return;
                }

                ushort[] data = await _sfcMaster.PtsaReadValue();

                if (data == null) {
                    Message = Message + Environment.NewLine + "Read ptsa failed!";
                    return;
                }

                // Status bits are reported, but the value is still used to steer t1.
                if (data[0] != 0) {
                    if ((data[0] & 1) != 0) {
                        Message = Message + Environment.NewLine + "PTSA: color too high!";
                    }

                    if ((data[0] & 2) != 0) {
                        Message = Message + Environment.NewLine + "PTSA: turbidity too high!";
                    }

                    if ((data[0] & 4) != 0) {
                        Message = Message + Environment.NewLine + "PTSA: over range!";
                    }

                    if ((data[0] & 8) != 0) {
                        Message = Message + Environment.NewLine + "PTSA: under range!";
                    }
                }

                // Same word order as PtsaReadValue: data[2] high, data[1] low.
                value = ModbusUtility.GetSingle(data[2], data[1]);

                Message = Message + Environment.NewLine + "  PTSA = " + value.ToString();

                // Kept to detect a step that no longer changes t1.
                float previous = t1;
                if (value < PtsaEndPointMin) {
                    if (direction > 0) {
                        break;
                    }
                    direction = -1;
                    t1 -= step;
                } else if (value > PtsaEndPointMax) {
                    if (direction < 0) {
                        break;
                    }
                    direction = 1;
                    t1 += step;
                } else {
                    break;
                }
                // Stops when the step leaves t1 unchanged, e.g. a step of 0.
                if (t1 == previous) {
                    break;
                }
            }

            Message = Message + Environment.NewLine + "Finished!";

            // The last t1 written, whose reading is judged here, stays on the device whether or
            // not that reading is in the window.
            if ((PtsaEndPointMin <= value) && (value <= PtsaEndPointMax)) {
                Message = Message + Environment.NewLine + "Sucess!";
            } else {
                Message = Message + Environment.NewLine + "Failed!";
            }
        }
    }
}
