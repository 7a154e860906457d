/*
 * Drives the factory page of an SP380 instrument. Each action reads or writes a device parameter
 * block through one SP380ModbusRtuMaster, mirrors the values in bindable properties and appends
 * the outcome as a new line of Message. On first load it reads the work status and the system
 * block before anything else. The hard-version string in that block decides whether the old layout
 * (split PTSA blocks plus a name-config block) or the new single-block layout is used, and the
 * read and write commands are rebound to match. Calibration flows keep state between commands: DI,
 * 100 ppb and NO.8 AD readings are stored in arrays that the later slope, t1 and t2 calculations
 * require, and the advanced calibration index cycles through ten points before the fit is read
 * back. Auto-current and auto-t1 searches repeat device writes and reads until a reading lands
 * inside a user-set window, and most formulas parse SysHardVersion again each time to pick a
 * version-specific branch.
 */
using System;
using System.Linq;
using System.Windows;
using System.Net.Sockets;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.XPath;
using System.Xml.Serialization;

using torsaTix.Model;
using Modbus.Utility;
using torsaTix.Modbus;

using ReactiveUI;
using System.Reactive;
using OxyPlot;
using System.Threading.Tasks;

using torsaTix.PC.Views;

namespace torsaTix.PC.ViewModels
{
    /// <summary>
    /// Factory tab view model. ModbusRtuMaster, SetProperty, RaisePropertyChanged,
    /// ExcelSP380ParaSave and CsvPtsaInfoSave are used here without being declared, so they come
    /// through ModebusDeviceTabCsvViewModel. The constructor passes that base the tab title
    /// "Factory".
    /// </summary>
    public class SP380FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        #region  变量
        /// <summary>
        /// The base master downcast once in the constructor. Every device call in this class goes
        /// through this reference, so it has to be an SP380ModbusRtuMaster for any command to work.
        /// </summary>
        private SP380ModbusRtuMaster _sfcMaster;
        /// <summary>
        /// Backing field for BootViewModel; it stays null when the device is a TcpModbusRtuDevice,
        /// because the constructor only builds the boot model for other transports.
        /// </summary>
        private FileBootViewModel _bootViewModel;
        /// <summary>
        /// Set by OnLoaded before its first await, so a second Loaded event during or after the
        /// initial reads does not start another full read sequence.
        /// </summary>
        private bool _loaded;

        /// <summary>
        /// Raw status words copied from the system block by GetSystemParameters. They are plain
        /// public fields without change notification and are not written back to the device
        /// anywhere in this class.
        /// </summary>
        public ushort SysRunStatus;
        public ushort SysCommStatus;
        public ushort SysCalibStatus;
        public ushort SysConfigStatus;
        public ushort SysIsChemtreat;

        /// <summary>
        /// Fit results from PtsaAdvCalCaculate. They are only updated when the residual sum is in
        /// [0, 100). PtsaAdvCalWrite copies these three into PtsaSlope, PtsaT1 and PtsaT2.
        /// </summary>
        public float PtsaAdvT1;
        public float PtsaAdvT2;
        public float PtsaAdvSlope;
        /// <summary>
        /// Fit results from PtsaAdvCalCaculateNew, accepted when the residual sum is in [0, 300).
        /// They are kept separate from PtsaAdvT1/T2/Slope, so PtsaAdvCalWrite does not pick them
        /// up.
        /// </summary>
        public float PtsaAdvCalF1;
        public float PtsaAdvCalT1;
        public float PtsaAdvCalT2;
        public string PtsaCalInfo;
        /// <summary>
        /// Residual sum of the last advanced fit from either calculation, stored even when the fit
        /// is rejected; PtsaSaveInfo records it.
        /// </summary>
        public double PtsaAdvCalRsd;
        /// <summary>
        /// Candidates computed from stored AD readings. PtsaCalWriteT1, PtsaCalWriteT2 and
        /// PtsaCalWriteSlope first copy them into PtsaT1, PtsaT2 and PtsaSlope and then write to
        /// the device.
        /// </summary>
        public float PtsaCalT1;
        public float PtsaCalT2;
        public float PtsaCalSlope;

        /// <summary>
        /// Search window for PtsaAutoSetT1: start, step and bounds for t1, plus the accepted range
        /// of the PTSA reading. The constructor sets the defaults.
        /// </summary>
        private float _PtsaT1Start;
        private float _PtsaT1Step;
        private float _PtsaT1Max;
        private float _PtsaT1Min;
        private float _PtsaEndPointMax;
        private float _PtsaEndPointMin;

        /// <summary>
        /// Command backing fields. The public properties go through SetProperty because
        /// GetSystemParameters replaces the PTSA and fluorescein read/write commands after the
        /// layout is known, and bindings must see the new instances.
        /// </summary>
        private ReactiveCommand _PtsaT1AutoSetCommand;
        private ReactiveCommand _sysSetSerialCommand;
        private ReactiveCommand _sysSetHardVersionCommand;
        private ReactiveCommand _sysReadCommand;
        private ReactiveCommand _sysFactoryDefaultCommand;
        private ReactiveCommand _SetTimeCommand;
        private ReactiveCommand _enablePtsaMeasureCommand;
        private ReactiveCommand _disablePtsaMeasureCommand;
        private ReactiveCommand _getPtsaMeasureStatusCommand;
        private ReactiveCommand _enableFlcnMeasureCommand;
        private ReactiveCommand _disableFlcnMeasureCommand;
        private ReactiveCommand _getFlcnMeasureStatusCommand;
        /// <summary>
        /// Holds "PtsaEnable" or "PtsaDisable" (and "FlcnEnable"/"FlcnDisable" below), set only
        /// from the first register returned by the status reads.
        /// </summary>
        private string _ptsaMeasureStatus;
        private string _flcnMeasureStatus;
        private ReactiveCommand _fluoresceinAutoCurrentCommand;
        private ReactiveCommand _fluoresceinReadCommand;
        private ReactiveCommand _fluoresceinWriteCommand;
        private ReactiveCommand _fluoresceinReadAdCommand;
        private ReactiveCommand _ptsaReadCommand;
        private ReactiveCommand _ptsaWriteCommand;
        private ReactiveCommand _ptsaAutoCurrentCommand;
        private ReactiveCommand _ptsaReadAdCommand;
        private ReactiveCommand _ptsaAdvCalCommand;
        private ReactiveCommand _ptsaAdvCalReadCommand;
        private ReactiveCommand _ptsaAdvCaculateCommand;
        private ReactiveCommand _ptsaAdvCaculateNewCommand;
        private ReactiveCommand _ptsaAdvCalWriteCommand;
        private ReactiveCommand _setWorkStatusCommand;
        private ReactiveCommand _getWorkStatusCommand;
        private ReactiveCommand _SetPowerOffTimeCommand;
        private ReactiveCommand _SetScreenOffTimeCommand;

        /// <summary>
        /// Mirrors of the system block. Device name, serial and version strings are stored with
        /// trailing NUL padding removed.
        /// </summary>
        private uint _SysProductNumber;
        private string _SysDeviceName;
        private string _SysSerial;
        private string _SysHardVersion;
        private string _SysSoftVersion;
        private ushort _PowerOffTime;
        private ushort _ScreenOffTime;
        /// <summary>
        /// Opposite pair describing the parameter layout. Throughout the class the test IsOldVer ==
        /// Visibility.Visible selects the old-layout readers and writers.
        /// </summary>
        private Visibility _isNewVer;
        private Visibility _isOldVer;
        /// <summary>
        /// Index of the next advanced calibration point, kept in 0–9 by PtsaAdvCal.
        /// </summary>
        private ushort _PtsaAdvCalNum;
        /// <summary>
        /// True when the last advanced fit's residual fell inside the accepted range, so its
        /// coefficients were stored.
        /// </summary>
        private bool _ptsaAdvWriteEnable;

        /// <summary>
        /// Mirrors of the PTSA parameter fields. The old and new layouts share the slope, t1, t2,
        /// Di and current fields, while P1, P2, FcDi and Rsv1 exist only in the old block.
        /// </summary>
        private float _PtsaSlope;
        private float _PtsaT1;
        private float _PtsaT2;
        private float _PtsaP1;
        private float _PtsaP2;
        private ushort _PtsaT365Di;
        private ushort _PtsaS365Di;
        private ushort _PtsaT420Di;
        private ushort _PtsaS420Di;
        private ushort _PtsacT365;
        private ushort _PtsacS365;
        private ushort _PtsacT420;
        private ushort _PtsacS420;
        private ushort _PtsaFcDi;
        private ushort _PtsaRsv1;
        /// <summary>
        /// Per-channel current limits from the old layout's second PTSA block; GetPtsaParameters
        /// and SetPtsaParameters are the only code that reads or writes them.
        /// </summary>
        private ushort _PtsacT365LimitMin;
        private ushort _PtsacT365LimitMax;
        private ushort _PtsacS365LimitMin;
        private ushort _PtsacS365LimitMax;
        private ushort _PtsacT420LimitMin;
        private ushort _PtsacT420LimitMax;
        private ushort _PtsacS420LimitMin;
        private ushort _PtsacS420LimitMax;
        private string _PtsaName;
        private float _PtsaFactor;
        /// <summary>
        /// 0 or 1. Writers map 0 to a name flag of 0 and any other value to 42330; readers map
        /// exactly 42330 back to 1 and everything else to 0.
        /// </summary>
        private int _PtsaNameFlagIndex;

        private ReactiveCommand _ptsaMeasureCommand;
        private ReactiveCommand _ptsaCalZeroCommand;
        private ReactiveCommand _ptsaSetCalSolutionCommand;
        private ReactiveCommand _ptsaReadCalSolutionCommand;
        /// <summary>
        /// Fields that exist only in the new single PTSA block, filled by GetPtsaParametersNew and
        /// sent back by SetPtsaParametersNew.
        /// </summary>
        private ushort _ptsaSolution;
        private float _ptsaCalSolution;
        private float _ptsaMinValue;
        private float _ptsaMaxValue;
        private float _ptsaColorThreshold;
        private float _ptsaTurbThreshold;
        private string _ptsaProductName;
        private float _ptsaProductFactor;
        private ushort _ptsaCalResult;
        private ushort _ptsaS365SwitchGate;
        private ushort _ptsat365d;
        private ushort _ptsas365d;
        private ushort _ptsat420d;
        private ushort _ptsas420d;
        private float _ptsas365dOff;
        private ushort _PtsaRereadNum;

        /// <summary>
        /// Compensation coefficients for eight PGA steps. _PTSA2CompensationSet maps indexes 0–7 to
        /// gains 1, 2, 5, 10, 20, 50, 100 and 200.
        /// </summary>
        private float _originScmp0;
        private float _originScmp1;
        private float _originScmp2;
        private float _originScmp3;
        private float _originScmp4;
        private float _originScmp5;
        private float _originScmp6;
        private float _originScmp7;
        /// <summary>
        /// Read and written together with originScmp in PTSA parameter part 2. No calculation in
        /// this class changes them, so SetPtsaParameters2 writes back whatever was last read or
        /// typed.
        /// </summary>
        private float _gainIndexV0;
        private float _gainIndexV1;
        private float _gainIndexV2;
        private float _gainIndexV3;
        private float _gainIndexV4;
        private float _gainIndexV5;
        private float _gainIndexV6;
        private float _gainIndexV7;
        private ushort _ptsaColorThreshold100;
        private ReactiveCommand _ptsa2ReadCommand;
        private ReactiveCommand _ptsa2WriteCommand;
        private float _ptsa2Solution200PGA;
        private ReactiveCommand _ptsa2Set200PGACommand;
        private float _ptsa2Solution100PGA;
        private ReactiveCommand _ptsa2Set100PGACommand;
        private float _ptsa2Solution50PGA;
        private ReactiveCommand _ptsa2Set50PGACommand;
        private float _ptsa2Solution20PGA;
        private ReactiveCommand _ptsa2Set20PGACommand;
        private float _ptsa2Solution10PGA;
        private ReactiveCommand _ptsa2Set10PGACommand;
        private float _ptsa2Solution5PGA;
        private ReactiveCommand _ptsa2Set5PGACommand;
        /// <summary>
        /// GetSystemParameters sets IsOldCal to true and IsNewCal to false whenever the hard
        /// version is 1.5 or higher; below that it leaves both unchanged.
        /// </summary>
        private bool _isOldCal;
        private bool _isNewCal;

        private ReactiveCommand _ptsaGetCurCommand;
        private ReactiveCommand _ptsaSetCurCommand;
        private ReactiveCommand _ptsaPCAutoCurCommand;
        private ReactiveCommand _ptsaStopPCAutoCurCommand;
        /// <summary>
        /// Device-side auto-current windows, kept in the order of the eight-register array used by
        /// PtsaAutoReadPara and PtsaAutoWritePara: T365 min/max, S365, T420, S420.
        /// </summary>
        private ushort _PtsaAutoT365Min;
        private ushort _PtsaAutoT365Max;
        private ushort _PtsaAutoS365Min;
        private ushort _PtsaAutoS365Max;
        private ushort _PtsaAutoT420Min;
        private ushort _PtsaAutoT420Max;
        private ushort _PtsaAutoS420Min;
        private ushort _PtsaAutoS420Max;
        private ReactiveCommand _ptsaAutoReadCommand;
        private ReactiveCommand _ptsaAutoWriteCommand;
        private ReactiveCommand _ptsatMeasureDICommand;
        private ReactiveCommand _ptsatMeasure100Command;
        private ReactiveCommand _ptsatMeasureNO8Command;
        private ReactiveCommand _ptsaCalibrateCommand;
        private ReactiveCommand _ptsaWriteSlopeCommand;
        private ReactiveCommand _ptsatCaculateT1Command;
        private ReactiveCommand _ptsatCaculateT2Command;
        private ReactiveCommand _ptsatWriteT1Command;

        /// <summary>
        /// Old fluorescein layout: Low, Mid and High map to indexes 0, 1 and 2 of each array in
        /// SP380FluoresceinParameter.
        /// </summary>
        private float _fluoresceinLowSlope;
        private float _fluoresceinLowOffset;
        private ushort _fluoresceinLowDi;
        private ushort _fluoresceinLowMin;
        private ushort _fluoresceinLowMax;
        private ushort _fluoresceinChangeLimitLow;
        private float _fluoresceinMidSlope;
        private float _fluoresceinMidOffset;
        private ushort _fluoresceinMidDi;
        private ushort _fluoresceinMidMin;
        private ushort _fluoresceinMidMax;
        private ushort _fluoresceinChangeLimitMid;
        private float _fluoresceinHighSlope;
        private float _fluoresceinHighOffset;
        private ushort _fluoresceinHighDi;
        private ushort _fluoresceinHighMin;
        private ushort _fluoresceinHighMax;
        private ushort _fluoresceinChangeLimitHigh;
        private string _FlcnName;
        private float _FlcnFactor;
        private int _FlcnNameFlagIndex;
        /// <summary>
        /// New fluorescein layout; the numbered fields 0–2 and the Low/Mid/High current and
        /// auto-current fields map to indexes 0–2 of SP710FluoresceinParameter.
        /// </summary>
        private string _fluoresceinName;
        private float _fluoresceinRatio;
        private float _fluoresceinSlope0;
        private float _fluoresceinSlope1;
        private float _fluoresceinSlope2;
        private float _fluoresceinOffset0;
        private float _fluoresceinOffset1;
        private float _fluoresceinOffset2;
        private ushort _fluoresceins470Di0;
        private ushort _fluoresceins470Di1;
        private ushort _fluoresceins470Di2;
        private ushort _fluoresceincS470Low;
        private ushort _fluoresceincS470Mid;
        private ushort _fluoresceincS470High;
        private ushort _fluoresceinLowAutoMin;
        private ushort _fluoresceinLowAutoMax;
        private ushort _fluoresceinMidAutoMin;
        private ushort _fluoresceinMidAutoMax;
        private ushort _fluoresceinHighAutoMin;
        private ushort _fluoresceinHighAutoMax;

        /// <summary>
        /// Hidden for TCP devices, Visible otherwise, matching whether a boot view model was
        /// created.
        /// </summary>
        private Visibility _isSupportUprage;
        private string _workStatus;
        private string _message;
        private ReactiveCommand _SP380ParaSaveCommand;

        //PTSA Auto Current range
        public ushort[] SysRsv = new ushort[7];
        /// <summary>
        /// Reserved words of the old layout's second PTSA block, read by GetPtsaParameters and
        /// written back unchanged by SetPtsaParameters.
        /// </summary>
        public ushort[] PtsaRsv2 = new ushort[20];

        /// <summary>
        /// Settings for the PC-side current search in PCPtsaAutoCurrent: start current, step, and
        /// the AD window [Min, Max] per channel, seeded from SP4xx7xx_CommonPara and editable
        /// through the properties.
        /// </summary>
        private ushort _PtsatAutoT365Start = SP4xx7xx_CommonPara.PTSA_Ct365Start;
        private ushort _PtsatAutoT365Step = SP4xx7xx_CommonPara.PTSA_Ct365Step;
        private ushort _PtsatAutoT365Max = SP4xx7xx_CommonPara.PTSA_T365dMax;
        private ushort _PtsatAutoT365Min = SP4xx7xx_CommonPara.PTSA_T365dMin;

        private ushort _PtsatAutoS365Start = SP4xx7xx_CommonPara.PTSA_Cs365Start;
        private ushort _PtsatAutoS365Step = SP4xx7xx_CommonPara.PTSA_Cs365Step;
        private ushort _PtsatAutoS365Max = SP4xx7xx_CommonPara.PTSA_S365dMax;
        private ushort _PtsatAutoS365Min = SP4xx7xx_CommonPara.PTSA_S365dMin;

        private ushort _PtsatAutoT420Start = SP4xx7xx_CommonPara.PTSA_Ct420Start;
        private ushort _PtsatAutoT420Step = SP4xx7xx_CommonPara.PTSA_Ct420Step;
        private ushort _PtsatAutoT420Max = SP4xx7xx_CommonPara.PTSA_T420dMax;
        private ushort _PtsatAutoT420Min = SP4xx7xx_CommonPara.PTSA_T420dMin;

        private ushort _PtsatAutoS420Start = SP4xx7xx_CommonPara.PTSA_Cs420Start;
        private ushort _PtsatAutoS420Step = SP4xx7xx_CommonPara.PTSA_Cs420Step;
        private ushort _PtsatAutoS420Max = SP4xx7xx_CommonPara.PTSA_S420dMax;
        private ushort _PtsatAutoS420Min = SP4xx7xx_CommonPara.PTSA_S420dMin;

        /// <summary>
        /// AD readings per channel in the order t365, s365, t420, s420, taken from registers 1, 3,
        /// 5 and 7 of PtsaReadAd. A zero entry is treated as "not measured yet" by PtsaCalibrate
        /// and by the t1/t2 calculations.
        /// </summary>
        public ushort[] PtsaCalDIAD = new ushort[4];
        public ushort[] PtsaCal100AD = new ushort[4];
        public ushort[] PtsaCalNo8AD = new ushort[4];
        /// <summary>
        /// Target concentrations for the NO.8 and slope calibrations, both 100 by default.
        /// PtsaCaculateT1/T2 reset PtsaNO8Value to 100 if it is zero or negative.
        /// </summary>
        private float _PtsaNO8Value = 100;
        private float _PtsaSoValue = 100;

        /// <summary>
        /// Reserved words of the old (5) and new (2) fluorescein blocks, carried through reads and
        /// writes unchanged.
        /// </summary>
        public ushort[] FluoresceinRsv = new ushort[5];
        public ushort[] FluoresceinRsvNew = new ushort[2];

        #endregion

        /// <summary>
        /// Builds the tab for one device: picks the boot page by transport, wires every command to
        /// its handler and sets defaults. No device traffic happens here; OnLoaded does the first
        /// reads.
        /// </summary>
        public SP380FactoryViewModel(ModbusRtuDevice modbusDevice, ProductId id) : base("Factory", modbusDevice, id)
        {
            // `as` yields null when the base master is another type. GetPtsaParametersNew,
            // GetPtsaParameters2, GetFluoresceinParametersNew and SetSysTime check for null; the
            // other handlers dereference it directly.
            _sfcMaster = ModbusRtuMaster as SP380ModbusRtuMaster;

            // Exact type comparison, so only a TcpModbusRtuDevice itself counts as TCP; any other
            // device type gets the firmware boot page.
            if (modbusDevice.GetType() == typeof(TcpModbusRtuDevice))
            {
                isSupportUprage = Visibility.Hidden;
            }
            else
            {
                isSupportUprage = Visibility.Visible;
                // The boot model shares the same device; setting isUser to false puts its firmware
                // update view into the non-user mode.
                BootViewModel = new SP400BootViewModel(modbusDevice, id);
                BootViewModel.Info = "App  Mode";
                BootViewModel.UpdateFirmwareViewModel.isUser = false;
            }

            // For parameterless handlers returning Task<bool>, the type argument is the command's
            // result type. For the string-taking handlers below it is the parameter type the
            // command is executed with (channel name, mode or selection).
            PtsaReadCommand = ReactiveCommand.CreateFromTask<bool>(GetPtsaParametersNew);
            PtsaWriteCommand = ReactiveCommand.CreateFromTask<bool>(SetPtsaParametersNew);
            // Starts the device's own auto-current routine, unlike PtsaPCAutoCurCommand, which
            // steps the current from the PC.
            PtsaAutoCurrentCommand = ReactiveCommand.CreateFromTask(PtsaAutoCurrent);
            PtsaAutoReadCommand = ReactiveCommand.CreateFromTask<bool>(PtsaAutoReadPara);
            PtsaAutoWriteCommand = ReactiveCommand.CreateFromTask<bool>(PtsaAutoWritePara);
            PtsaReadAdCommand = ReactiveCommand.CreateFromTask(PtsaReadAd);
            PtsaAdvCalCommand = ReactiveCommand.CreateFromTask(PtsaAdvCal);
            PtsaAdvCalReadCommand = ReactiveCommand.CreateFromTask(PtsaReadAdvCalResult);
            PtsaAdvCaculateCommand = ReactiveCommand.CreateFromTask(PtsaAdvCalCaculate);
            PtsaAdvCalWriteCommand = ReactiveCommand.CreateFromTask(PtsaAdvCalWrite);
            PtsaT1AutoSetCommand = ReactiveCommand.CreateFromTask(PtsaAutoSetT1);
            PtsaMeasureCommand = ReactiveCommand.CreateFromTask<bool>(PtsaReadValue);
            PtsaCalZeroCommand = ReactiveCommand.CreateFromTask(PtsaReadCalZeroValue);
            PtsaSetCalSolutionCommand = ReactiveCommand.CreateFromTask(PtsaSetCalSolution);
            PtsaReadCalSolutionCommand = ReactiveCommand.CreateFromTask(PtsaReadCalSolution);
            // Default calibration solution value sent by PtsaSetCalSolution until the user changes
            // it.
            PtsaCalSolution = 100;
            PtsaGetCurCommand = ReactiveCommand.CreateFromTask<bool>(PtsaGetCurrent);
            // Parameter is one of "T365", "S365", "T420" or "S420"; PtsaSetCurrent and
            // PCPtsaAutoCurrent reject any other string.
            PtsaSetCurCommand = ReactiveCommand.CreateFromTask<string>(PtsaSetCurrent);
            PtsaPCAutoCurCommand = ReactiveCommand.CreateFromTask<string>(PCPtsaAutoCurrent);
            // Synchronous command: it only raises the flag that the running PCPtsaAutoCurrent loop
            // polls.
            PtsaStopPCAutoCurCommand = ReactiveCommand.Create(PtsaStopAutoCurrent);
            PtsatMeasureDICommand = ReactiveCommand.CreateFromTask<bool>(PtsaMeasureDI);
            PtsatMeasure100Command = ReactiveCommand.CreateFromTask<bool>(PtsaMeasure100);
            PtsatMeasureNO8Command = ReactiveCommand.CreateFromTask<bool>(PtsaMeasureNO8);
            // Create<Task<bool>> wraps PtsaCalibrate as a plain function whose result is the
            // started task, unlike the CreateFromTask commands around it.
            PtsaCalibrateCommand = ReactiveCommand.Create<Task<bool>>(PtsaCalibrate);
            PtsaWriteSlopeCommand = ReactiveCommand.CreateFromTask<bool>(PtsaCalWriteSlope);
            PtsatCaculateT1Command = ReactiveCommand.Create<Task<bool>>(PtsaCaculateT1);
            PtsatCaculateT2Command = ReactiveCommand.Create<Task<bool>>(PtsaCaculateT2);
            PtsatWriteT1Command = ReactiveCommand.CreateFromTask<bool>(PtsaCalWriteT1);


            Ptsa2ReadCommand = ReactiveCommand.CreateFromTask<bool>(GetPtsaParameters2);
            Ptsa2WriteCommand = ReactiveCommand.CreateFromTask<bool>(SetPtsaParameters2);
            Ptsa2Set200PGACommand = ReactiveCommand.CreateFromTask<bool>(Ptsa2SetCompensationPGA200);
            Ptsa2Set100PGACommand = ReactiveCommand.CreateFromTask<bool>(Ptsa2SetCompensationPGA100);
            Ptsa2Set50PGACommand = ReactiveCommand.CreateFromTask<bool>(Ptsa2SetCompensationPGA50);
            Ptsa2Set20PGACommand = ReactiveCommand.CreateFromTask<bool>(Ptsa2SetCompensationPGA20);
            Ptsa2Set10PGACommand = ReactiveCommand.CreateFromTask<bool>(Ptsa2SetCompensationPGA10);
            Ptsa2Set5PGACommand = ReactiveCommand.CreateFromTask<bool>(Ptsa2SetCompensationPGA5);

            // The string parameter is parsed with Int32.Parse in the handlers; 1, 2 and 3 select
            // the low, mid and high ranges.
            FluoresceinAutoCurrentCommand = ReactiveCommand.CreateFromTask<string>(FluoresceinAutoCurrent);
            FluoresceinReadAdCommand = ReactiveCommand.CreateFromTask<string>(FluoresceinReadAD);
            FluoresceinReadCommand = ReactiveCommand.CreateFromTask(GetFluoresceinParametersNew);
            FluoresceinWriteCommand = ReactiveCommand.CreateFromTask(SetFluoresceinParametersNew);

            // "factory" selects factory mode; any other string is treated as user mode when the
            // status text is updated.
            SetWorkStatusCommand = ReactiveCommand.CreateFromTask<string>(SetWorkStatus);
            GetWorkStatusCommand = ReactiveCommand.CreateFromTask<bool>(GetWorkStatus);
            GetPtsaMeasureStatusCommand = ReactiveCommand.CreateFromTask<bool>(GetPtsaMeasureStatus);
            EnablePtsaMeasureCommand = ReactiveCommand.CreateFromTask<bool>(EnablePtsaMeasure);
            DisablePtsaMeasureCommand = ReactiveCommand.CreateFromTask<bool>(DisablePtsaMeasure);
            GetFlcnMeasureStatusCommand = ReactiveCommand.CreateFromTask<bool>(GetFlcnMeasureStatus);
            EnableFlcnMeasureCommand = ReactiveCommand.CreateFromTask<bool>(EnableFlcnMeasure);
            DisableFlcnMeasureCommand = ReactiveCommand.CreateFromTask<bool>(DisableFlcnMeasure);


            SysSetSerialCommand = ReactiveCommand.CreateFromTask(SetSystemSerial);
            SysSetHardVersionCommand = ReactiveCommand.CreateFromTask(SetSystemHardversion);
            SysReadCommand = ReactiveCommand.CreateFromTask<bool>(GetSystemParameters);
            SetPowerOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysPowerOffTime);
            SetScreenOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysScreenOffTime);
            SetTimeCommand = ReactiveCommand.CreateFromTask<bool>(SetSysTime);
            SysFactoryDefaultCommand = ReactiveCommand.CreateFromTask(SetFactoryDefault);

            // Defaults for the auto-t1 search: start at 0.045985, step 0.01, keep t1 within [0.0,
            // 0.1], and accept a PTSA reading within [97.0, 100.5].
            Ptsat1Start = (float)0.045985;
            Ptsat1Step = (float)0.01;
            Ptsat1Max = (float)0.1;
            Ptsat1Min = (float)0.0;
            PtsaEndPointMax = (float)100.5;
            PtsaEndPointMin = (float)97.0;

            // Assumes the new layout until GetSystemParameters reads the hard version and possibly
            // switches to the old one.
            IsOldVer = Visibility.Collapsed;
            IsNewVer = Visibility.Visible;

            // Synchronous save; the string parameter picks the output style, and only "excel"
            // writes anything.
            SP380ParaSaveCommand = ReactiveCommand.Create<string>(SP380ParameterSave);
        }

        #region  成员变量

        /// <summary>
        /// Firmware boot/update sub-view model; null for TCP devices. The equality check keeps
        /// reassigning the same instance from raising a change notification.
        /// </summary>
        public FileBootViewModel BootViewModel
        {
            get { return _bootViewModel; }
            set
            {
                if (Equals(_bootViewModel, value)) return;
                _bootViewModel = value;
                RaisePropertyChanged(nameof(BootViewModel));
            }
        }

        /// <summary>
        /// async void entry point for the view's Loaded event, so the caller cannot await it or
        /// observe exceptions from the reads. The order matters: GetSystemParameters sets IsOldVer,
        /// which then picks the parameter readers.
        /// </summary>
        public async void OnLoaded()
        {
            if (!_loaded)
            {
                // Set before the first await, so a re-entrant Loaded during the reads sees true
                // and returns.
                _loaded = true;

                // The result is ignored; a failed status read does not stop the parameter reads
                // that follow.
                await GetWorkStatus();

                await GetSystemParameters();
                // If GetSystemParameters failed before reaching its version check, IsOldVer still
                // has the constructor default (Collapsed), and the new-layout readers run.
                if (IsOldVer == Visibility.Visible)
                {
                    await GetFluoresceinParameters();
                    await GetPtsaParameters();
                }
                else
                {
                    await GetFluoresceinParametersNew();
                    await GetPtsaParametersNew();
                }
            }
        }
        /// <summary>
        /// Collects the current on-screen values of all pages into one CsvSP380Para record and
        /// saves it. Nothing is read from the device first, so unread fields are saved with their
        /// defaults.
        /// </summary>
        public void SP380ParameterSave(string style)
        {
            // The record has fields only for the new layout, so saving is refused while the old
            // layout is active.
            if (IsNewVer != Visibility.Visible)
            {
                Message += Environment.NewLine + "Parameters save failed!";
                return;
            }

            Message += Environment.NewLine + "Please wait...";

            Task.Delay(100);

            CsvSP380Para para = new CsvSP380Para();
            para.PN = SysProductNumber;
            para.SN = SysSerial;
            // MAC comes from the master rather than from any block read on this page.
            para.MAC = _sfcMaster.macAddress;
            // Local time in 24-hour format, e.g. 2024-03-05 14:07:09 style.
            para.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            para.SysDeviceName = SysDeviceName;
            para.SysHardVersion = SysHardVersion;
            para.SysSoftVersion = SysSoftVersion;
            para.PowerOffTime = PowerOffTime;
            para.ScreenOffTime = ScreenOffTime;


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

            // Eight compensation and gain values, indexed 0–7 the same way as SetPtsaParameters2.
            para.Ptsa2.originScmp[0] = originScmp0;
            para.Ptsa2.originScmp[1] = originScmp1;
            para.Ptsa2.originScmp[2] = originScmp2;
            para.Ptsa2.originScmp[3] = originScmp3;
            para.Ptsa2.originScmp[4] = originScmp4;
            para.Ptsa2.originScmp[5] = originScmp5;
            para.Ptsa2.originScmp[6] = originScmp6;
            para.Ptsa2.originScmp[7] = originScmp7;
            para.Ptsa2.gainIndexV[0] = gainIndexV0;
            para.Ptsa2.gainIndexV[1] = gainIndexV1;
            para.Ptsa2.gainIndexV[2] = gainIndexV2;
            para.Ptsa2.gainIndexV[3] = gainIndexV3;
            para.Ptsa2.gainIndexV[4] = gainIndexV4;
            para.Ptsa2.gainIndexV[5] = gainIndexV5;
            para.Ptsa2.gainIndexV[6] = gainIndexV6;
            para.Ptsa2.gainIndexV[7] = gainIndexV7;

            // Fluorescein fields come from the new-layout properties, indexes 0–2 being low, mid
            // and high.
            para.Flcn.SName = FluoresceinName;
            para.Flcn.Ratio = FluoresceinRatio;
            para.Flcn.Slope[0] = FluoresceinSlope0;
            para.Flcn.Slope[1] = FluoresceinSlope1;
            para.Flcn.Slope[2] = FluoresceinSlope2;
            para.Flcn.Offset[0] = FluoresceinOffset0;
            para.Flcn.Offset[1] = FluoresceinOffset1;
            para.Flcn.Offset[2] = FluoresceinOffset2;
            para.Flcn.s470Di[0] = Fluoresceins470Di0;
            para.Flcn.s470Di[1] = Fluoresceins470Di1;
            para.Flcn.s470Di[2] = Fluoresceins470Di2;
            para.Flcn.cS470[0] = FluoresceincS470Low;
            para.Flcn.cS470[1] = FluoresceincS470Mid;
            para.Flcn.cS470[2] = FluoresceincS470High;
            para.Flcn.LowAutoCurrentMin = FluoresceinLowAutoMin;
            para.Flcn.LowAutoCurrentMax = FluoresceinLowAutoMax;
            para.Flcn.MidAutoCurrentMin = FluoresceinMidAutoMin;
            para.Flcn.MidAutoCurrentMax = FluoresceinMidAutoMax;
            para.Flcn.HighAutoCurrentMin = FluoresceinHighAutoMin;
            para.Flcn.HighAutoCurrentMax = FluoresceinHighAutoMax;
            para.Flcn.ChangeLimit[0] = FluoresceinChangeLimitLow;
            para.Flcn.ChangeLimit[1] = FluoresceinChangeLimitMid;
            para.Flcn.ChangeLimit[2] = FluoresceinChangeLimitHigh;

            bool isWork = false;
          

            // Any style other than "excel" leaves isWork false, so the method reports a failed
            // save without writing anything.
            if (style == "excel")
            {
                isWork = ExcelSP380ParaSave(para);
            }

            if (!isWork)
            {
                Message += Environment.NewLine + "Parameters save failed!";
                return;
            }
            Message += Environment.NewLine + "Parameters save success!";
        }
        /// <summary>
        /// 设置sp380 的工作模式
        /// </summary>
        /// <param name="selection">模式设置 factory：为厂家模式，其他：为用户模式</param>
        /// <returns></returns>
        public async Task SetWorkStatus(string selection)
        {
            // The master returns a status word as a string; only the exact text "OK!" counts as
            // success below.
            string res = await _sfcMaster.SetWorkStatus(selection);

            Message += Environment.NewLine + "Set " + selection + " work status " + res;

            // WorkStatus is changed only on success, so a failed switch leaves the previous status
            // text on screen.
            if (res == "OK!")
            {
                if (selection == "factory") WorkStatus = "Factory work status!";
                else WorkStatus = "User work status!";
            }
        }

        /// <summary>
        /// 获取sp380的工作状态
        /// </summary>
        /// <returns></returns>
        public async Task<bool> GetWorkStatus()
        {
            // The raw string from the master becomes WorkStatus; only the exact text "failed"
            // makes this return false.
            string res = await _sfcMaster.GetWorkStatus();
            WorkStatus = res;
            Message += Environment.NewLine + "Work status: " + res;
            if (res == "failed") return false;
            return true;
        }


        /// <summary>
        /// Reads the PTSA measurement enable state; a null reply means no answer. A zero first
        /// register is shown as disabled, any other value as enabled.
        /// </summary>
        public async Task<bool> GetPtsaMeasureStatus()
        {
            ushort[] res = await _sfcMaster.GetPtsaMeasureStatus();
            if (res == null)
            {
                Message += Environment.NewLine + "Get ptsa measure status failed!";
                return false;
            }
            Message += Environment.NewLine + "Get ptsa measure status success!";
            if (res[0] == 0) { PtsaMeasureStatus = "PtsaDisable"; }
            else { PtsaMeasureStatus = "PtsaEnable"; }
            return true;
        }

        public async Task<bool> EnablePtsaMeasure()
        {
            // After a successful enable the state is read back, so the result of this method is
            // the result of that read, not of the write.
            if (await _sfcMaster.EnablePtsaMeasure(true))
            {
                Message += Environment.NewLine + "Enable ptsa measure status success!";
                return await GetPtsaMeasureStatus();
            }
            else
            {
                Message += Environment.NewLine + "Enable ptsa measure status failed!";
                return false;
            }
        }

        public async Task<bool> DisablePtsaMeasure()
        {
            // Same as EnablePtsaMeasure with false; the follow-up read confirms the new state.
            if (await _sfcMaster.EnablePtsaMeasure(false))
            {
                Message += Environment.NewLine + "Disable ptsa measure status success!";
                return await GetPtsaMeasureStatus();
            }
            else
            {
                Message += Environment.NewLine + "Disable ptsa measure status failed!";
                return false;
            }
        }

        /// <summary>
        /// Same as GetPtsaMeasureStatus for the fluorescein channel; a zero first register means
        /// disabled.
        /// </summary>
        public async Task<bool> GetFlcnMeasureStatus()
        {
            ushort[] res = await _sfcMaster.GetFlcnMeasureStatus();
            if (res == null)
            {
                Message += Environment.NewLine + "Get flcn measure status failed!";
                return false;
            }
            Message += Environment.NewLine + "Get flcn measure status success!";
            if (res[0] == 0) { FlcnMeasureStatus = "FlcnDisable"; }
            else { FlcnMeasureStatus = "FlcnEnable"; }
            return true;
        }

        public async Task<bool> EnableFlcnMeasure()
        {
            // Enables fluorescein measurement and returns the outcome of the status read that
            // follows.
            if (await _sfcMaster.EnableFlcnMeasure(true))
            {
                Message += Environment.NewLine + "Enable flcn measure status success!";
                return await GetFlcnMeasureStatus();
            }
            else
            {
                Message += Environment.NewLine + "Enable flcn measure status failed!";
                return false;
            }
        }

        public async Task<bool> DisableFlcnMeasure()
        {
            // Disables fluorescein measurement and returns the outcome of the status read that
            // follows.
            if (await _sfcMaster.EnableFlcnMeasure(false))
            {
                Message += Environment.NewLine + "Disable flcn measure status success!";
                return await GetFlcnMeasureStatus();
            }
            else
            {
                Message += Environment.NewLine + "Disable flcn measure status failed!";
                return false;
            }
        }

        //----------------------System page--------------------
        public async Task SetFactoryDefault()
        {
            // Asks the device to reload its factory defaults; only the exact string "success"
            // triggers the refresh below.
            string res = await _sfcMaster.ParamLoadFactoryDefault();
            Message += Environment.NewLine + "Factory Default " + res + "!";
            if (res == "success")
            {
                // Gives the device 500 ms before the re-reads; the reads then follow the same
                // order as OnLoaded and stop at the first one that reports failure.
                await Task.Delay(500);
                // update
                if (!await GetWorkStatus()) return;
                if (!await GetSystemParameters()) return;
                // GetFluoresceinParametersNew returns no result, so in the new layout a failed
                // fluorescein read does not stop the PTSA read that follows.
                if (IsOldVer != Visibility.Visible) await GetFluoresceinParametersNew();
                else if (!await GetFluoresceinParameters()) return;
                // Picks the PTSA reader by layout, as OnLoaded does, and ends quietly if it fails;
                // its own messages already explain the failure.
                if (!(IsOldVer == Visibility.Visible ? await GetPtsaParameters() : await GetPtsaParametersNew())) return;
            }
        }

        /// <summary>
        /// Writes the edited device name as a whole; no command in the constructor is bound to this
        /// handler.
        /// </summary>
        public async Task SetSystemDeviceName()
        {
            if (await _sfcMaster.SysSetDeviceName(SysDeviceName))
            {
                Message += Environment.NewLine + "Set device name success!";
            }
            else
                Message += Environment.NewLine + "Set device name failed!";
        }

        /// <summary>
        /// Sends SysSerial as it is currently edited. The displayed value is not re-read
        /// afterwards, so the screen shows what was sent, not what the device stored.
        /// </summary>
        public async Task SetSystemSerial()
        {
            if (await _sfcMaster.SysSetSerial(SysSerial))
            {
                Message += Environment.NewLine + "Set serial success!";
            }
            else
                Message += Environment.NewLine + "Set serial failed!";
        }

        /// <summary>
        /// Writes the hard-version string. Every version-dependent formula here parses
        /// SysHardVersion, so editing this property changes their branch even before it is written.
        /// </summary>
        public async Task SetSystemHardversion()
        {
            if (await _sfcMaster.SysSetHardversion(SysHardVersion))
            {
                Message += Environment.NewLine + "Set hardversion success!";
            }
            else
                Message += Environment.NewLine + "Set hardversion failed!";
        }

        /// <summary>
        /// Sends ScreenOffTime; the message shows the status text the master returns.
        /// </summary>
        public async Task SetSysScreenOffTime()
        {
            string res = await _sfcMaster.SetScreenOffTimeAsync(ScreenOffTime);
            Message += Environment.NewLine + "Set screen off time " + res + "!";
        }

        /// <summary>
        /// Sends PowerOffTime; the message shows the status text the master returns.
        /// </summary>
        public async Task SetSysPowerOffTime()
        {
            string res = await _sfcMaster.SetPowerOffTimeAsync(PowerOffTime);
            Message += Environment.NewLine + "Set power off time " + res + "!";
        }

        /// <summary>
        /// Sends the clock to the device; the time value itself is chosen inside the master.
        /// </summary>
        public async Task<bool> SetSysTime()
        {
            if (_sfcMaster == null) return false;

            bool res = await _sfcMaster.SetSystemDateTime();
            if (res)
            {
                Message += Environment.NewLine + "Set Date&Time success!";
            }
            else
            {
                Message += Environment.NewLine + "Set Date&Time failed!";
            }
            return res;
        }

        /// <summary>
        /// Reads the system block, then the version flags and the power-off and screen-off times.
        /// It decides the layout and rebinds the PTSA and fluorescein commands. Returns false on
        /// the first failed read; the fields set before that failure keep their new values.
        /// </summary>
        public async Task<bool> GetSystemParameters()
        {
            SysParameter parameter = await _sfcMaster.GetSystemParametersAsync();
            if (parameter == null)
            {
                Message += Environment.NewLine + "Read system parameter failed!";
                return false;
            }

            Message += Environment.NewLine + "Read system parameter success!";

            SysRunStatus = parameter.RunStatus;
            SysCommStatus = parameter.CommStatus;
            SysCalibStatus = parameter.CalibStatus;
            SysConfigStatus = parameter.ConfigStatus;
            SysProductNumber = parameter.ProductNumber;
            // Char arrays from the device are padded with NULs, so each string is cut at the first
            // '\0'. For example, "SP380\0\0\0" becomes "SP380".
            SysDeviceName = new string(parameter.DeviceName);
            int index = SysDeviceName.IndexOf('\0');
            if (index != -1)
            {
                SysDeviceName = SysDeviceName.Substring(0, index);
            }
            SysSerial = new string(parameter.Serial);
            index = SysSerial.IndexOf('\0');
            if (index != -1)
            {
                SysSerial = SysSerial.Substring(0, index);
            }
            SysHardVersion = new string(parameter.HardVersion);
            index = SysHardVersion.IndexOf('\0');
            if (index != -1)
            {
                SysHardVersion = SysHardVersion.Substring(0, index);
            }
            SysSoftVersion = new string(parameter.SoftVersion);
            index = SysSoftVersion.IndexOf('\0');
            if (index != -1)
            {
                SysSoftVersion = SysSoftVersion.Substring(0, index);
            }
            SysIsChemtreat = parameter.IsChemtreat;
            // Copies as many entries as the incoming block holds; SysRsv has room for 7.
            for (int i = 0; i < parameter.Rsv.Length; i++)
            {
                SysRsv[i] = parameter.Rsv[i];
            }

            // Falls back to 1.0 when parsing fails. The replace keeps only digits and dots, so
            // "V1.40" becomes "1.40" → 1.40. "1.5.2" fails the single-dot pattern and "" fails
            // TryParse; both stay 1.0. A null SysHardVersion would make Regex.Replace throw.
            decimal HardV = 1.0M;
            string pat = SysHardVersion;
            pat = Regex.Replace(pat, "[^\\d.\\d]", "");
            if (Regex.IsMatch(pat, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(pat, out decimal parsedHardV))
            {
                HardV = parsedHardV;
            }
            // Whatever this block sets, the hard-version test below assigns both visibilities and
            // all four commands again, so the final layout follows HardV alone. For example,
            // "V1.40" gives the old layout and "V2.00" the new one.
            bool[] isNewVersion = await _sfcMaster.IsSP400SeriesNewVersion();
            if (isNewVersion != null)
            {
                if (isNewVersion[0])
                {
                    IsOldVer = Visibility.Collapsed;
                    IsNewVer = Visibility.Visible;
                    PtsaReadCommand = ReactiveCommand.CreateFromTask<bool>(GetPtsaParametersNew);
                    PtsaWriteCommand = ReactiveCommand.CreateFromTask<bool>(SetPtsaParametersNew);
                    FluoresceinReadCommand = ReactiveCommand.CreateFromTask(GetFluoresceinParametersNew);
                    FluoresceinWriteCommand = ReactiveCommand.CreateFromTask(SetFluoresceinParametersNew);
                }
            }
            // 版本小于v1.5
            if (HardV < 1.5M)
            {
                // 维持原有页面
                IsOldVer = Visibility.Visible;
                IsNewVer = Visibility.Collapsed;
                PtsaReadCommand = ReactiveCommand.CreateFromTask<bool>(GetPtsaParameters);
                PtsaWriteCommand = ReactiveCommand.CreateFromTask<bool>(SetPtsaParameters);
                FluoresceinReadCommand = ReactiveCommand.CreateFromTask<bool>(GetFluoresceinParameters);
                FluoresceinWriteCommand = ReactiveCommand.CreateFromTask(SetFluoresceinParameters);
            }
            else
            {
                // Hard version 1.5 or higher: new layout with the old calibration flags. For
                // example, 1.5 exactly lands here because the test above is strictly less than.
                IsOldVer = Visibility.Collapsed;
                IsNewVer = Visibility.Visible;
                IsNewCal = false;
                IsOldCal = true;
                PtsaReadCommand = ReactiveCommand.CreateFromTask<bool>(GetPtsaParametersNew);
                PtsaWriteCommand = ReactiveCommand.CreateFromTask<bool>(SetPtsaParametersNew);
                FluoresceinReadCommand = ReactiveCommand.CreateFromTask(GetFluoresceinParametersNew);
                FluoresceinWriteCommand = ReactiveCommand.CreateFromTask(SetFluoresceinParametersNew);
            }

            // The master's 0 is taken as a failed read, so a device whose power-off time really is
            // 0 is reported as a failure and this method returns false.
            ushort powerOff = await _sfcMaster.GetPowerOffTimeAsync();
            if (powerOff != 0)
            {
                PowerOffTime = powerOff;

                Message += Environment.NewLine + "Read power off time success!";
                ushort screenOff = await _sfcMaster.GetScreenOffTimeAsync();
                if (screenOff != 0)
                {
                    ScreenOffTime = screenOff;
                    Message += Environment.NewLine + "Read screen off time success!";
                    screenOff = await _sfcMaster.GetScreenOffTimeAsync();
                }
                else
                {
                    Message += Environment.NewLine + "Read screen off time failed!";
                    return false;
                }
            }
            else
            {
                Message += Environment.NewLine + "Read power off time failed!";
                return false;
            }

            return true;
        }

        //-------------------Ptsa page---------------------
        public async Task<bool> SetPtsaParameters()
        {
            // Writes the old-layout PTSA data in three steps: block 1, then the limits and
            // reserved words of block 2, then the shared name-config block. It stops after block 1
            // if that write does not return exactly "success", and it returns the name-config
            // result.
            SP380PtsaParametr para = new SP380PtsaParametr();

            para.F1 = PtsaSlope;
            para.T1 = PtsaT1;
            para.T2 = PtsaT2;
            para.P1 = PtsaP1;
            para.P2 = PtsaP2;
            para.T365Di = PtsaT365Di;
            para.S365Di = PtsaS365Di;
            para.T420Di = PtsaT420Di;
            para.S420Di = PtsaS420Di;
            para.FcDi = PtsaFcDi;
            para.Ct365 = PtsacT365;
            para.Cs365 = PtsacS365;
            para.Ct420 = PtsacT420;
            para.Cs420 = PtsacS420;
            para.Rsv = PtsaRsv1;

            string res = await _sfcMaster.SetPtsaParameterAsync(para);
            Message += Environment.NewLine + "Write PTSA parameters1 " + res;
            if (res == "success")
            {
                // Block 2 carries the eight current limits and the 20 reserved words that
                // GetPtsaParameters loaded, so a read is needed first or zeros are written back.
                SP380PtsaParametr2 para2 = new SP380PtsaParametr2();
                para2.cT365LimitMin = PtsacT365LimitMin;
                para2.cT365LimitMax = PtsacT365LimitMax;
                para2.cS365LimitMin = PtsacS365LimitMin;
                para2.cS365LimitMax = PtsacS365LimitMax;
                para2.cT420LimitMin = PtsacT420LimitMin;
                para2.cT420LimitMax = PtsacT420LimitMax;
                para2.cS420LimitMin = PtsacS420LimitMin;
                para2.cS420LimitMax = PtsacS420LimitMax;

                for (int i = 0; i < para2.Rsv.Length; i++)
                {
                    para2.Rsv[i] = PtsaRsv2[i];
                }
                await _sfcMaster.SetPtsaParameterAsync2(para2);
                Message += Environment.NewLine + "Write PTSA parameters2 " + res;

                // The name config holds both PTSA and fluorescein names, so the fluorescein name,
                // flag and factor from this page are written here too.
                SP380NameConfig nameConfig = new SP380NameConfig();
                if (PtsaNameFlagIndex == 0)
                {
                    nameConfig.PtsaNameFlag = 0;
                }
                else
                {
                    nameConfig.PtsaNameFlag = 42330;
                }
                // The target array's own length is passed in, so the converted name is sized to
                // the field in the block.
                nameConfig.PtsaName = ModbusUtility.ConvertStringToChar(PtsaName, nameConfig.PtsaName.Length);
                nameConfig.PtsaFactor = PtsaFactor;

                if (FlcnNameFlagIndex == 0)
                {
                    nameConfig.FlcnNameFlag = 0;
                }
                else
                {
                    nameConfig.FlcnNameFlag = 42330;
                }
                nameConfig.FlcnName = ModbusUtility.ConvertStringToChar(FlcnName, nameConfig.FlcnName.Length);
                nameConfig.FlcnFactor = FlcnFactor;

                if (await _sfcMaster.SetNameConfigPara(nameConfig))
                {
                    Message += Environment.NewLine + "Write name config parameters success!";
                    return true;
                }
                else
                {
                    Message += Environment.NewLine + "Write name config parameters failed!";
                    return false;
                }
            }

            return false;
        }



        /// <summary>
        /// Old-layout reader: block 1, then block 2, then the name config. It returns false
        /// straight away when the new layout is active.
        /// </summary>
        public async Task<bool> GetPtsaParameters()
        {
            if (IsOldVer == Visibility.Visible)
            {
                SP380PtsaParametr parameter = await _sfcMaster.GetPtsaParametersAsync();
                if (parameter != null)
                {
                    Message += Environment.NewLine + "Read ptsa parameter1 success!";
                    PtsaSlope = parameter.F1;
                    PtsaT1 = parameter.T1;
                    PtsaT2 = parameter.T2;
                    PtsaP1 = parameter.P1;
                    PtsaP2 = parameter.P2;
                    PtsaT365Di = parameter.T365Di;
                    PtsaS365Di = parameter.S365Di;
                    PtsaT420Di = parameter.T420Di;
                    PtsaS420Di = parameter.S420Di;
                    PtsaFcDi = parameter.FcDi;
                    PtsacT365 = parameter.Ct365;
                    PtsacS365 = parameter.Cs365;
                    PtsacT420 = parameter.Ct420;
                    PtsacS420 = parameter.Cs420;

                    // A failed block 2 read is logged but does not stop the method, so the limits
                    // and PtsaRsv2 keep their previous values.
                    SP380PtsaParametr2 parameter2 = await _sfcMaster.GetPtsaParametersAsync2();
                    if (parameter2 != null)
                    {
                        Message += Environment.NewLine + "Read ptsa parameter2 success!";
                        PtsacT365LimitMin = parameter2.cT365LimitMin;
                        PtsacT365LimitMax = parameter2.cT365LimitMax;
                        PtsacS365LimitMin = parameter2.cS365LimitMin;
                        PtsacS365LimitMax = parameter2.cS365LimitMax;
                        PtsacT420LimitMin = parameter2.cT420LimitMin;
                        PtsacT420LimitMax = parameter2.cT420LimitMax;
                        PtsacS420LimitMin = parameter2.cS420LimitMin;
                        PtsacS420LimitMax = parameter2.cS420LimitMax;

                        for (int i = 0; i < PtsaRsv2.Length; i++)
                        {
                            PtsaRsv2[i] = parameter2.Rsv[i];
                        }
                    }
                    else
                    {
                        Message += Environment.NewLine + "Read ptsa parameter2 failed!";
                    }

                    PtsaRsv1 = parameter.Rsv;

                    // The name config is part of success: without it this returns false even
                    // though block 1 (and possibly block 2) was applied.
                    SP380NameConfig nameConfig = await _sfcMaster.GetNameConfigPara();
                    if (nameConfig != null)
                    {
                        Message += Environment.NewLine + "Read name config parameters success!";
                        PtsaName = ModbusUtility.ConvertCharToString(nameConfig.PtsaName);
                        // Exactly 42330 maps to index 1; any other flag, including 0, maps to
                        // index 0.
                        if (nameConfig.PtsaNameFlag != 42330)
                        {
                            PtsaNameFlagIndex = 0;
                        }
                        else
                        {
                            PtsaNameFlagIndex = 1;
                        }
                        PtsaFactor = nameConfig.PtsaFactor;

                        FlcnName = ModbusUtility.ConvertCharToString(nameConfig.FlcnName);
                        if (nameConfig.FlcnNameFlag != 42330)
                        {
                            FlcnNameFlagIndex = 0;
                        }
                        else
                        {
                            FlcnNameFlagIndex = 1;
                        }
                        FlcnFactor = nameConfig.FlcnFactor;
                    }
                    else
                    {
                        Message += Environment.NewLine + "Read name config parameters failed!";
                        return false;
                    }
                    return true;
                }
                else
                {
                    Message += Environment.NewLine + "Read ptsa parameter1 failed!";
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the whole new-layout PTSA block in one call, including the product name and the
        /// s365dOff value.
        /// </summary>
        public async Task<bool> SetPtsaParametersNew()
        {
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
            // Copies the name into the fixed-size field, cutting it at the field length and
            // padding the rest with '\0'. For example, "AB" in a 16-char field gives 'A', 'B' and
            // 14 NULs. A null PtsaProductName throws here.
            char[] content = PtsaProductName.ToCharArray();
            for (int i = 0; i < para.Name.Length; i++)
            {
                if (i < content.Length)
                {
                    para.Name[i] = content[i];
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
        /// New-layout reader; it only assigns the properties after a non-null reply, so a failed
        /// read leaves the previous values on screen.
        /// </summary>
        public async Task<bool> GetPtsaParametersNew()
        {
            if (_sfcMaster == null) return false;

            SP700PtsaParameter para = await _sfcMaster.GetPtsaParameters();

            if (para == null)
            {
                Message += Environment.NewLine + "Read ptsa parameter failed!";
                return false;
            }
            Message += Environment.NewLine + "Read ptsa parameter success!";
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
            // The device name field is NUL-padded; everything from the first '\0' on is dropped.
            PtsaProductName = new string(para.Name);
            int index = PtsaProductName.IndexOf('\0');
            if (index != -1)
            {
                PtsaProductName = PtsaProductName.Substring(0, index);
            }
            PtsaProductFactor = para.Ratio;
            PtsaCalResult = para.CalResult;
            PtsaS365SwitchGate = para.S365SwitchGate;
            Ptsat365d = para.t365d;
            Ptsas365d = para.s365d;
            Ptsat420d = para.t420d;
            Ptsas420d = para.s420d;
            Ptsas365dOff = para.s365dOff;
            return true;
        }

        /// <summary>
        /// Runs the device's own auto-current routine. Only the exact reply "success!" (lowercase,
        /// with the exclamation mark) triggers a re-read, so the new currents appear in the PTSA
        /// fields.
        /// </summary>
        public async Task PtsaAutoCurrent()
        {
            string res = await _sfcMaster.PtsaAutoCurrent();

            Message += Environment.NewLine + "PTSA auto current " + res;

            if (res == "success!")
            {
                await (IsOldVer == Visibility.Visible ? GetPtsaParameters() : GetPtsaParametersNew());
            }
        }

        /// <summary>
        /// Reads the eight device-side auto-current limits, two per channel, and sets PtsaParaFlag
        /// so that writing them back is allowed.
        /// </summary>
        public async Task<bool> PtsaAutoReadPara()
        {
            ushort[] para = await _sfcMaster.PtsaAutoReadPara();
            if (para == null)
            {
                Message += Environment.NewLine + "Ptsa read autocurrent ranges failed!";
                return false;
            }
            Message += Environment.NewLine + "Ptsa read autocurrent ranges succes!";

            PtsaAutoT365Min = para[0];
            PtsaAutoT365Max = para[1];
            PtsaAutoS365Min = para[2];
            PtsaAutoS365Max = para[3];
            PtsaAutoT420Min = para[4];
            PtsaAutoT420Max = para[5];
            PtsaAutoS420Min = para[6];
            PtsaAutoS420Max = para[7];
            // Marks that the fields now hold device values, which PtsaAutoWritePara requires.
            PtsaParaFlag = true;
            return true;
        }

        /// <summary>
        /// Stays false until one successful PtsaAutoReadPara; it is never reset, so later writes
        /// are allowed for the rest of the session.
        /// </summary>
        private bool PtsaParaFlag = false;
        /// <summary>
        /// Refuses to write until the ranges have been read once, so the eight defaults of 0 are
        /// never sent. It packs the fields in the same order PtsaAutoReadPara unpacks them.
        /// </summary>
        public async Task<bool> PtsaAutoWritePara()
        {
            if (!PtsaParaFlag)
            {
                Message += Environment.NewLine + "Please read Ptsa autocurrent ranges first!";
                return false;
            }

            ushort[] para = new ushort[8];
            para[0] = PtsaAutoT365Min;
            para[1] = PtsaAutoT365Max;
            para[2] = PtsaAutoS365Min;
            para[3] = PtsaAutoS365Max;
            para[4] = PtsaAutoT420Min;
            para[5] = PtsaAutoT420Max;
            para[6] = PtsaAutoS420Min;
            para[7] = PtsaAutoS420Max;
            if (!await _sfcMaster.PtsaAutoWritePara(para))
            {
                Message += Environment.NewLine + "Ptsa write autocurrent ranges failed!";
                return false;
            }
            Message += Environment.NewLine + "Ptsa write autocurrent ranges succes!";
            return true;
        }

        /// <summary>
        /// Prints the eight AD registers as four rows: for each channel, register 2n is the dark
        /// reading and 2n+1 the AD reading, shown with the current from the properties, not from
        /// the device.
        /// </summary>
        public async Task PtsaReadAd()
        {
            ushort[] response = await _sfcMaster.PtsaReadAd();
            if (response != null)
            {
                Message += Environment.NewLine + "Read PTSA AD success!";
                Message += Environment.NewLine + "\tDark\tAD\tCurrent";
                Message += Environment.NewLine + "t365\t" + response[0].ToString() + "\t" + response[1].ToString() + "\t" + PtsacT365.ToString();
                Message += Environment.NewLine + "s365\t" + response[2].ToString() + "\t" + response[3].ToString() + "\t" + PtsacS365.ToString();
                Message += Environment.NewLine + "t420\t" + response[4].ToString() + "\t" + response[5].ToString() + "\t" + PtsacT420.ToString();
                Message += Environment.NewLine + "s420\t" + response[6].ToString() + "\t" + response[7].ToString() + "\t" + PtsacS420.ToString();
            }
            else
            {
                Message += Environment.NewLine + "Read PTSA AD failed!";
            }
        }

        /// <summary>
        /// Runs one advanced calibration point with the current index. The index advances only on
        /// the exact reply "success" and wraps after 9, so ten points are cycled. For example, 9 →
        /// success → 10 → reset to 0.
        /// </summary>
        public async Task PtsaAdvCal()
        {
            // Brings an out-of-range value typed into PtsaAdvCalNum back to point 0 before
            // sending.
            if (PtsaAdvCalNum >= 10)
            {
                PtsaAdvCalNum = 0;
            }
            string res = await _sfcMaster.PtsaAdvCal(PtsaAdvCalNum);
            Message += Environment.NewLine + "PTSA advanced calibration of " + PtsaAdvCalNum + res +"!";
            if (res == "success")
            {
                PtsaAdvCalNum++;
                if (PtsaAdvCalNum >= 10)
                {
                    PtsaAdvCalNum = 0;
                }
            }
        }

        /// <summary>
        /// Prints the stored advanced calibration results as rows of four (T365, S365, T420, S420)
        /// and copies them into PtsaAdvCalData. The copy reads 40 entries, so the reply must hold
        /// at least 40.
        /// </summary>
        public async Task PtsaReadAdvCalResult()
        {
            ushort[] response = await _sfcMaster.PtsaReadAdvCalResult();
            if (response != null)
            {
                Message += Environment.NewLine + "Read Ptsa advance calibration result success!";
                Message += Environment.NewLine + "T365\tS365\tT420\tS420";

                // Integer division drops a trailing partial row; for example, 40 values print as
                // 10 rows.
                for (int i = 0; i < response.Length / 4; i++)
                {
                    Message += Environment.NewLine + response[4 * i].ToString() + "\t" + response[4 * i + 1].ToString() + "\t" + response[4 * i + 2].ToString() + "\t" + response[4 * i + 3].ToString();
                }

                for (int i = 0; i < PtsaAdvCalData.Length; i++)
                {
                    PtsaAdvCalData[i] = response[i];
                }
            }
            else
            {
                Message += Environment.NewLine + "Read Ptsa advance calibration result failed!";
            }
        }

        /// <summary>
        /// Reads the advanced calibration table, fits slope, t1 and t2 with CMin, and keeps the
        /// result only if the residual sum is in [0, 100). The table is widened into a 40-element
        /// double array first, so a reply longer than 40 would throw.
        /// </summary>
        public async Task PtsaAdvCalCaculate()
        {
            ushort[] response = await _sfcMaster.PtsaReadAdvCalResult();
            if (response != null)
            {
                Message += Environment.NewLine + "Read Ptsa advance calibration result success!";

                Message += Environment.NewLine + "T365\tS365\tT420\tS420";
                for (int i = 0; i < response.Length / 4; i++)
                {
                    Message += Environment.NewLine + response[4 * i].ToString() + "\t" + response[4 * i + 1].ToString()
                        + "\t" + response[4 * i + 2].ToString() + "\t" + response[4 * i + 3].ToString();
                }

                for (int i = 0; i < PtsaAdvCalData.Length; i++)
                {
                    PtsaAdvCalData[i] = response[i];
                }

                // Entries the reply does not fill stay 0.0.
                double[] caliec = new double[40];
                for (int i = 0; i < response.Length; i++)
                {
                    caliec[i] = response[i];
                }
                CMin gg = new CMin();

                decimal HardV = 1.0M;
                string pat = SysHardVersion;
                pat = Regex.Replace(pat, "[^\\d.\\d]", "");
                if (Regex.IsMatch(pat, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(pat, out decimal parsedHardV))
                {
                    HardV = parsedHardV;
                }
                // At hard version 3.15 or below the SP700-series fit runs; above 3.15 gg.Ptsa is
                // not called before gg's results are read.
                if (HardV <= 3.15M)
                {
                    gg.Ptsa(gg.modeSP700Serials, caliec);
                }
                Message += Environment.NewLine + "slope = " + gg.gSlope + "'\tt1 = " + gg.gT1 + "'\tt2 = " + gg.gT2;
                Message += Environment.NewLine + "残差 = " + gg.Sum();


                // PtsaAdvCalRsd is stored whether or not the fit is accepted. Accepted
                // coefficients go to PtsaAdvT1/T2/Slope for PtsaAdvCalWrite.
                double rsd = gg.Sum();
                PtsaAdvCalRsd = rsd;
                if (rsd >= 0 && rsd < 100)
                {
                    PtsaAdvT1 = (float)gg.gT1;
                    PtsaAdvT2 = (float)gg.gT2;
                    PtsaAdvSlope = (float)gg.gSlope;
                    PtsaAdvWriteEnable = true;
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
        /// Same flow as PtsaAdvCalCaculate but with the modeSP710Serials2 fit regardless of hard
        /// version and a wider acceptance bound of 300. The results go to PtsaAdvCalF1/T1/T2.
        /// </summary>
        public async Task PtsaAdvCalCaculateNew()
        {
            ushort[] response = await _sfcMaster.PtsaReadAdvCalResult();
            if (response != null)
            {
                Message += Environment.NewLine + "Read Ptsa  new advance calibration result success!";

                Message += Environment.NewLine + "T365\tS365\tT420\tS420";
                for (int i = 0; i < response.Length / 4; i++)
                {
                    Message += Environment.NewLine + response[4 * i].ToString() + "\t" + response[4 * i + 1].ToString()
                        + "\t" + response[4 * i + 2].ToString() + "\t" + response[4 * i + 3].ToString();
                }

                for (int i = 0; i < PtsaAdvCalData.Length; i++)
                {
                    PtsaAdvCalData[i] = response[i];
                }

                double[] caliec = new double[40];
                for (int i = 0; i < response.Length; i++)
                {
                    caliec[i] = response[i];
                }

                CMin gg = new CMin();

                gg.Ptsa(gg.modeSP710Serials2, caliec);
                Message += Environment.NewLine + "slope = " + gg.gSlope + "'\tt1 = " + gg.gT1 + "'\tt2 = " + gg.gT2;
                Message += Environment.NewLine + "残差 = " + gg.Sum();


                double rsd = gg.Sum();
                PtsaAdvCalRsd = rsd;
                // For example, a residual of 150 is accepted here but would be rejected by
                // PtsaAdvCalCaculate.
                if (rsd >= 0 && rsd < 300)
                {
                    PtsaAdvCalF1 = (float)gg.gSlope;
                    PtsaAdvCalT1 = (float)gg.gT1;
                    PtsaAdvCalT2 = (float)gg.gT2;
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
        /// Copies the accepted fit into the live PTSA fields and writes them with the old-layout
        /// writer, then re-reads with the reader that matches the active layout.
        /// </summary>
        public async Task PtsaAdvCalWrite()
        {
            PtsaSlope = PtsaAdvSlope;
            PtsaT1 = PtsaAdvT1;
            PtsaT2 = PtsaAdvT2;
            await SetPtsaParameters();

            await (IsOldVer == Visibility.Visible ? GetPtsaParameters() : GetPtsaParametersNew());
        }

        /// <summary>
        /// Reads one PTSA measurement. Register 0 is a bit set (1 color, 2 turbidity, 4 over range,
        /// 8 under range) whose messages are shown cumulatively, and registers 1–2 hold the value.
        /// Returns true whenever there was a reply, even when flags are set.
        /// </summary>
        public async Task<bool> PtsaReadValue()
        {
            ushort[] res = await _sfcMaster.PtsaReadValue();
            float value = 0;
            if (res != null)
            {
                if (res[0] == 0)
                {
                    Message += Environment.NewLine + "Read PTSA value success!";
                }
                else
                {
                    if ((res[0] & 1) != 0) Message += Environment.NewLine + "PTSA: color too high!";
                    if ((res[0] & 2) != 0) Message += Environment.NewLine + "PTSA: turbidity too high!";
                    if ((res[0] & 4) != 0) Message += Environment.NewLine + "PTSA: over range!";
                    if ((res[0] & 8) != 0) Message += Environment.NewLine + "PTSA: under range!";
                }
                // ModbusUtility.GetSingle combines two registers into a float; register 2 is
                // passed first, register 1 second.
                value = ModbusUtility.GetSingle(res[2], res[1]);
                Message += Environment.NewLine + "PTSA value: " + value.ToString() + " ppb.";
            }
            else
            {
                Message += Environment.NewLine + "Read PTSA value failed! Time out!";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the device's zero calibration and prints the four Di values it returns in registers
        /// 1–4. They are not copied into the properties; a PTSA read afterwards shows them.
        /// </summary>
        public async Task PtsaReadCalZeroValue()
        {
            ushort[] res = await _sfcMaster.PtsaCalZero();
            if (res != null)
            {
                if (res[0] == 0)
                {
                    Message += Environment.NewLine + "PTSA calibrate zero success!";
                }
                else
                {
                    Message += Environment.NewLine + "PTSA calibrate zero failed!";
                }
                Message += Environment.NewLine + "t365Di\ts365Di\tt420Di\ts420Di";
                Message += Environment.NewLine + res[1].ToString() + "\t" + res[2].ToString() + "\t" + res[3].ToString() + "\t" + res[4].ToString();
            }
            else
            {
                Message += Environment.NewLine + "Calibrate zero failed! No response! Time out!";
            }
        }

        /// <summary>
        /// Sends PtsaCalSolution; the message shows only True or False from the master.
        /// </summary>
        public async Task PtsaSetCalSolution()
        {
            bool res = await _sfcMaster.PtsaSetCalSolution(PtsaCalSolution);
            Message += Environment.NewLine + "Set calibrate solution " + res.ToString() + "!";
        }

        /// <summary>
        /// Runs the solution calibration. On a zero status register the parameters are re-read so
        /// the new values show, and the four d values from registers 1–4 are printed either way.
        /// </summary>
        public async Task PtsaReadCalSolution()
        {
            ushort[] response = await _sfcMaster.PtsaReadCalSolution();
            if (response != null)
            {
                if (response[0] == 0)
                {
                    Message += Environment.NewLine + "PTSA calibrate solution success!";
                    await (IsOldVer == Visibility.Visible ? GetPtsaParameters() : GetPtsaParametersNew());
                }
                else
                {
                    Message += Environment.NewLine + "PTSA calibrate solution failed!";
                }
                Message += Environment.NewLine + "T365d\tS365d\tT420d\tS420d";
                Message += Environment.NewLine + response[1].ToString() + "\t" + response[2].ToString() + "\t" + response[3].ToString() + "\t" + response[4].ToString();
            }
            else
            {
                Message += Environment.NewLine + "PTSA calibrate solution failed! Time out.";
            }
        }

        /// <summary>
        /// Builds a CsvPtsaPara record from the current PTSA fields, advanced calibration data and
        /// reread values and saves it through CsvPtsaInfoSave. Nothing is read from the device
        /// first.
        /// </summary>
        public void PtsaSaveInfo()
        {
            CsvPtsaPara para = new CsvPtsaPara();

            para.PN = SysProductNumber;
            para.SN = SysSerial;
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

            for (int i = 0; i < PtsaAdvCalData.Length; i++)
            {
                para.PtsaAdvCalData[i] = PtsaAdvCalData[i];
            }

            for (int i = 0; i < PtsaRereadValue.Length; i++)
            {
                para.PtsaRereadValue[i] = PtsaRereadValue[i];
            }

            if (!CsvPtsaInfoSave(para))
            {
                Message += Environment.NewLine + "Ptsa info save failed!";
                return;
            }
            Message += Environment.NewLine + "Ptsa info save success!";
        }

        /// <summary>
        /// SP710 背光电流调整
        /// </summary>
        /// <returns></returns>
        public async Task<bool> PtsaGetCurrent()
        {
            // Reads the four LED currents in the order T365, S365, T420, S420 and overwrites the
            // current fields only when the reply arrives.
            ushort[] para = await _sfcMaster.SP710GetPtsaCurrent();
            if (para == null)
            {
                Message += Environment.NewLine + "Get ptsa current failed!";
                return false;
            }

            PtsacT365 = para[0];
            PtsacS365 = para[1];
            PtsacT420 = para[2];
            PtsacS420 = para[3];
            Message += Environment.NewLine + "Get ptsa current success!";
            return true;
        }

        /// <summary>
        /// Sends the current property value of one channel. An unknown channel name is reported as
        /// a failed set without any device call.
        /// </summary>
        public async Task<bool> PtsaSetCurrent(string Ch)
        {
            ushort cur;
            if (Ch == "T365") cur = PtsacT365;
            else if (Ch == "S365") cur = PtsacS365;
            else if (Ch == "T420") cur = PtsacT420;
            else if (Ch == "S420") cur = PtsacS420;
            else
            {
                Message += Environment.NewLine + "Set " + Ch + " current failed!";
                return false;
            }
            bool res = await _sfcMaster.SetPtsaCurrent(Ch, cur);
            if (!res)
            {
                Message += Environment.NewLine + "Set " + Ch + " current failed!";
            }
            else
            {
                Message += Environment.NewLine + "Set " + Ch + " current success!";
            }
            return res;
        }

        /// <summary>
        /// PC-side current search for one channel. It sets a current, reads AD, and steps up by
        /// Step while AD &lt; Min or down while AD &gt; Max, until AD is in [Min, Max]. For
        /// example, with Start 100, Step 20 and window 1000–2000: current 100 gives AD 700, so the
        /// current goes to 120; AD 1500 ends the search and 120 is stored and sent.
        /// </summary>
        public async Task<bool> PCPtsaAutoCurrent(string Ch)
        {
            ushort low, max, val = 0, Cur;
            ushort Step, Max, Min;
            string pat = Ch;
            // Picks the start, step and window for the channel; an unknown channel returns false
            // before any device call.
            switch (pat)
            {
                case "T365":
                    low = PtsatAutoT365Start;
                    Step = PtsatAutoT365Step;
                    Max = PtsatAutoT365Max;
                    Min = PtsatAutoT365Min;
                    break;
                case "S365":
                    low = PtsatAutoS365Start;
                    Step = PtsatAutoS365Step;
                    Max = PtsatAutoS365Max;
                    Min = PtsatAutoS365Min;
                    break;
                case "T420":
                    low = PtsatAutoT420Start;
                    Step = PtsatAutoT420Step;
                    Max = PtsatAutoT420Max;
                    Min = PtsatAutoT420Min;
                    break;
                case "S420":
                    low = PtsatAutoS420Start;
                    Step = PtsatAutoS420Step;
                    Max = PtsatAutoS420Max;
                    Min = PtsatAutoS420Min;
                    break;
                default:
                    return false;
            }
            Message += Environment.NewLine + "Start " + Ch + "Auto current:";

            val = 0;
            Cur = low;
            // Cleared on every start, so a stop pressed before this call has no effect on the new
            // search.
            PtsaStopAutoCurrentFlag = false;
            // The loop ends when AD is in range, when a step would leave the ushort range, when a
            // device call fails, or when PtsaStopAutoCurrent sets the flag between passes.
            while (Cur < 65535)
            {
                if (PtsaStopAutoCurrentFlag)
                {
                    Message += Environment.NewLine + "Stop " + Ch + " auto current!";
                    return false;
                }
                if (!(await _sfcMaster.SetPtsaCurrent(Ch, Cur)))
                {
                    Message += Environment.NewLine + "Set " + Ch + " current failed!";
                    return false;
                }
                ushort[] response = await _sfcMaster.PtsaReadAd();
                if (response == null)
                {
                    Message += Environment.NewLine + "Read AD failed!";
                    return false;
                }

                // The channel picks its pair from PtsaReadAd: register 2n+1 is the AD value
                // checked against the window, and register 2n is printed as the dark value.
                if (Ch == "T365") { val = response[1]; max = response[0]; }
                else if (Ch == "S365") { val = response[3]; max = response[2]; }
                else if (Ch == "T420") { val = response[5]; max = response[4]; }
                else if (Ch == "S420") { val = response[7]; max = response[6]; }
                else { val = 0; max = 0; }

                Message += Environment.NewLine + "Cur: " + Cur.ToString() + "； Dark:" + max.ToString() + "; AD " + val.ToString();
                if (Min <= val && val <= Max)
                {
                    break;
                }
                else if (val < Min)
                {
                    // Prevents ushort wraparound. For example, with Step 20 and Cur 65520, adding
                    // would give 4, so the search stops instead.
                    if (Cur > 65535 - Step)
                    {
                        break;
                    }
                    Cur += Step;
                }
                else
                {
                    // Same guard downward: with Cur 10 and Step 20, subtracting would wrap to
                    // 65526, so the search stops.
                    if (Cur < Step)
                    {
                        break;
                    }
                    Cur -= Step;
                }
            }
            // Only an in-range final AD stores Cur in the channel's property; otherwise the old
            // current value stays.
            if (Min <= val && val <= Max)
            {
                Message += Environment.NewLine + Ch + "Auto current success!";
                if (Ch == "T365") PtsacT365 = Cur;
                else if (Ch == "S365") PtsacS365 = Cur;
                else if (Ch == "T420") PtsacT420 = Cur;
                else if (Ch == "S420") PtsacS420 = Cur;
                // Writes the stored current again through the normal single-channel path, which
                // also logs the result.
                await PtsaSetCurrent(Ch);
            }
            // Reaching this point returns true whether or not AD came into range; only the message
            // tells the two apart.
            return true;
        }

        /// <summary>
        /// Only sets the flag; the running search sees it at the top of its next pass, after any
        /// device call in progress finishes.
        /// </summary>
        public void PtsaStopAutoCurrent()
        {
            PtsaStopAutoCurrentFlag = true;
        }

        /// <summary>
        /// Stores the AD readings taken in DI water as the denominator for every ratio in the
        /// slope, NO.8 and t1/t2 calculations. It has to run before them.
        /// </summary>
        public async Task<bool> PtsaMeasureDI()
        {
            ushort[] res = await _sfcMaster.PtsaReadAd();
            if (res == null)
            {
                Message += Environment.NewLine + "Ptsa measure DI failed!";
                return false;
            }
            PtsaCalDIAD[0] = res[1];
            PtsaCalDIAD[1] = res[3];
            PtsaCalDIAD[2] = res[5];
            PtsaCalDIAD[3] = res[7];
            Message += Environment.NewLine + "Ptsa measure DI success!";

            Message += Environment.NewLine + "\tDark\tAD\tCurrent";
            Message += Environment.NewLine + "t365\t" + res[0].ToString() + "\t" + PtsaCalDIAD[0].ToString() + "\t" + PtsacT365.ToString();
            Message += Environment.NewLine + "s365\t" + res[2].ToString() + "\t" + PtsaCalDIAD[1].ToString() + "\t" + PtsacS365.ToString();
            Message += Environment.NewLine + "t420\t" + res[4].ToString() + "\t" + PtsaCalDIAD[2].ToString() + "\t" + PtsacT420.ToString();
            Message += Environment.NewLine + "s420\t" + res[6].ToString() + "\t" + PtsaCalDIAD[3].ToString() + "\t" + PtsacS420.ToString();

            return true;
        }

        /// <summary>
        /// Stores the AD readings taken in the calibration solution; PtsaCalibrate requires all
        /// four to be non-zero.
        /// </summary>
        public async Task<bool> PtsaMeasure100()
        {
            ushort[] res = await _sfcMaster.PtsaReadAd();
            if (res == null)
            {
                Message += Environment.NewLine + "Ptsa measure Solution failed!";
                return false;
            }
            PtsaCal100AD[0] = res[1];
            PtsaCal100AD[1] = res[3];
            PtsaCal100AD[2] = res[5];
            PtsaCal100AD[3] = res[7];
            Message += Environment.NewLine + "Ptsa measure Solution success!";

            Message += Environment.NewLine + "\tDark\tAD\tCurrent";
            Message += Environment.NewLine + "t365\t" + res[0].ToString() + "\t" + PtsaCal100AD[0].ToString() + "\t" + PtsacT365.ToString();
            Message += Environment.NewLine + "s365\t" + res[2].ToString() + "\t" + PtsaCal100AD[1].ToString() + "\t" + PtsacS365.ToString();
            Message += Environment.NewLine + "t420\t" + res[4].ToString() + "\t" + PtsaCal100AD[2].ToString() + "\t" + PtsacT420.ToString();
            Message += Environment.NewLine + "s420\t" + res[6].ToString() + "\t" + PtsaCal100AD[3].ToString() + "\t" + PtsacS420.ToString();

            return true;
        }

        /// <summary>
        /// Computes a new PTSA slope from the DI and solution readings and writes it straight away
        /// through PtsaCalWriteSlope. It refuses to run while any stored reading is zero.
        /// </summary>
        public async Task<bool> PtsaCalibrate()
        {
            bool flag = true;
            for (int i = 0; i < 4; i++)
            {
                if (PtsaCalDIAD[i] == 0)
                {
                    flag = false;
                    break;
                }
            }
            if (!flag)
            {
                Message += Environment.NewLine + "Error! Please measure ptsa DI!";
                return false;
            }
            for (int i = 0; i < 4; i++)
            {
                if (PtsaCal100AD[i] == 0)
                {
                    flag = false;
                    break;
                }
            }
            if (!flag)
            {
                Message += Environment.NewLine + "Error! Please measure 100ppb solution";
                return false;
            }

            // Each ratio divides a solution reading by the DI reading at the same array index; the
            // names follow the code, while array indexes 0–3 hold t365, s365, t420 and s420 in
            // that order.
            float T365 = (float)PtsaCal100AD[0] / (float)PtsaCalDIAD[0];
            float T420 = (float)PtsaCal100AD[1] / (float)PtsaCalDIAD[1];
            float S365 = (float)PtsaCal100AD[2] / (float)PtsaCalDIAD[2];
            float S420 = (float)PtsaCal100AD[3] / (float)PtsaCalDIAD[3];
            // Parsed as in GetSystemParameters: non-numeric text leaves 1.0, so the first formula
            // is used.
            decimal HardV = 1.0M;
            string pat = SysHardVersion;
            pat = Regex.Replace(pat, "[^\\d.\\d]", "");
            if (Regex.IsMatch(pat, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(pat, out decimal parsedHardV))
            {
                HardV = parsedHardV;
            }

            // The formula is picked by a chain of ifs in which each later match overwrites the one
            // before. For example, hard version 3.10 passes >1.65, >=2.15 and >=3.05 but not
            // >3.15, so the 3.05 formula stands. Here 2.15 and 3.05 are inclusive, unlike in
            // PtsaMeasureNO8.
            PtsaCalSlope = (float)((PtsaSoValue - PtsaT2 * S420 / S365) * (T365 + PtsaT1 * S420) / (T420 - 1));
            if (HardV > 1.65M)
            {
                PtsaCalSlope = (float)((PtsaSoValue - PtsaT2 * (S420 / T365) / S365) * (T365 + PtsaT1 * (S420 / T365)) / (T420 - 1));
            }
            if (HardV >= 2.15M)
            {
                PtsaCalSlope = (float)(PtsaSoValue * (T365 + PtsaT1 * S420 + PtsaT2 * (S420 - 1.0)) / (T420 - 1.0));
            }
            if (HardV >= 3.05M)
            {
                PtsaCalSlope = (float)(PtsaSoValue - PtsaT2 * (S420 - 1.0)) * (T365 + PtsaT1 * S420 / T365) / (T420 - 1);
            }

            // Above 3.15: with So 100, T365 0.5, S420 0.8, t1 0.05, t2 0.1 and T420 0.6, the
            // numerator is 0.5 + 0.04 − 0.02 = 0.52 and T420 − 1 = −0.4, so the slope is 100 ×
            // 0.52 / −0.4 = −130.
            if (HardV > 3.15M)
            {
                PtsaCalSlope = ( PtsaSoValue) * (T365 + PtsaT1 * S420 + PtsaT2 * (S420 - 1.0f)) / (T420 - 1.0f);
            }

            // T420 equal to 1 makes the denominator zero and the result infinite or NaN; such a
            // slope is reported and not written.
            if (Single.IsInfinity(PtsaCalSlope) || Single.IsNaN(PtsaCalSlope))
            {
                Message += Environment.NewLine + "Error! Slope: " + PtsaCalSlope.ToString();
                return false;
            }
            else
            {
                Message += Environment.NewLine + "Succes! Slope: " + PtsaCalSlope.ToString();
                // The write's outcome is only logged; this method returns true once the slope is
                // valid, even if the write fails.
                await PtsaCalWriteSlope();
                return true;
            }
        }

        /// <summary>
        /// Copies the computed slope into PtsaSlope and writes the block of the active layout. The
        /// whole block is sent, so the other fields must already hold device values.
        /// </summary>
        public async Task<bool> PtsaCalWriteSlope()
        {
            PtsaSlope = PtsaCalSlope;
            if (IsOldVer == Visibility.Visible ? await SetPtsaParameters() : await SetPtsaParametersNew())
            {
                Message += Environment.NewLine + "Write slope success!";
                return true;
            }
            else
            {
                Message += Environment.NewLine + "Write slope failed!";
                return false;
            }
        }

        /// <summary>
        /// Measures the NO.8 solution: reads the PTSA value and the AD registers, stores the AD
        /// readings for the t1/t2 calculations and prints a value recomputed from the current
        /// coefficients. PtsaMeasureDI must run first, because the ratios divide by PtsaCalDIAD.
        /// </summary>
        public async Task<bool> PtsaMeasureNO8()
        {
            if (!(await PtsaReadValue()))
            {
                Message += Environment.NewLine + "Ptsa measure NO.8 solution failed!";
                return false;
            }
            ushort[] res = await _sfcMaster.PtsaReadAd();
            if (res == null)
            {
                Message += Environment.NewLine + "Ptsa measure NO.8 solution failed!";
                return false;
            }
            PtsaCalNo8AD[0] = res[1];
            PtsaCalNo8AD[1] = res[3];
            PtsaCalNo8AD[2] = res[5];
            PtsaCalNo8AD[3] = res[7];
            Message += Environment.NewLine + "Ptsa measure NO.8 solution success!";

            Message += Environment.NewLine + "\tDark\tAD\tCurrent";
            Message += Environment.NewLine + "t365\t" + res[0].ToString() + "\t" + PtsaCalNo8AD[0].ToString() + "\t" + PtsacT365.ToString();
            Message += Environment.NewLine + "s365\t" + res[2].ToString() + "\t" + PtsaCalNo8AD[1].ToString() + "\t" + PtsacS365.ToString();
            Message += Environment.NewLine + "t420\t" + res[4].ToString() + "\t" + PtsaCalNo8AD[2].ToString() + "\t" + PtsacT420.ToString();
            Message += Environment.NewLine + "s420\t" + res[6].ToString() + "\t" + PtsaCalNo8AD[3].ToString() + "\t" + PtsacS420.ToString();

            // Same index mapping as in PtsaCalibrate: NO.8 reading over DI reading per array
            // index.
            float T365 = (float)PtsaCalNo8AD[0] / (float)PtsaCalDIAD[0];
            float T420 = (float)PtsaCalNo8AD[1] / (float)PtsaCalDIAD[1];
            float S365 = (float)PtsaCalNo8AD[2] / (float)PtsaCalDIAD[2];
            float S420 = (float)PtsaCalNo8AD[3] / (float)PtsaCalDIAD[3];
            decimal HardV = 1.0M;
            string pat = SysHardVersion;
            pat = Regex.Replace(pat, "[^\\d.\\d]", "");
            if (Regex.IsMatch(pat, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(pat, out decimal parsedHardV))
            {
                HardV = parsedHardV;
            }

            // Chain of ifs where the last match wins; here every threshold is strict. Above 3.15,
            // with the numbers from PtsaCalibrate (slope −130), −130 × −0.4 / 0.52 = 100, so the
            // new slope reproduces the target. The value is only printed, not stored.
            float val = PtsaSlope * (T420 - 1) / (T365 + PtsaT1 * S420) + PtsaT2 * S420 / S365;
            if (HardV > 1.65M)
                val = PtsaSlope * (T420 - 1) / (T365 + PtsaT1 * (S420 / T365)) + PtsaT2 * (S420 / T365) / S365;
            if (HardV > 2.15M)
                val = PtsaSlope * (T420 - 1) / (T365 + PtsaT1 * S420 + PtsaT2 * (S420 - 1.0f));
            if (HardV > 3.05M)
                val = PtsaSlope * (T420 - 1) / (T365 + PtsaT1 * (S420 / T365)) + PtsaT2 * (S420 - 1.0f);
            if (HardV > 3.15M)
                val = PtsaSlope * (T420 - 1) / (T365 + PtsaT1 * S420 + PtsaT2 * (S420 - 1.0f));

            Message += Environment.NewLine + "Caculate value: " + val.ToString();
            return true;
        }

        /// <summary>
        /// Solves for t1 from the stored NO.8 and DI readings, the current slope and t2, and
        /// PtsaNO8Value as target, then writes it through PtsaCalWriteT1. It checks only that the
        /// NO.8 readings are non-zero.
        /// </summary>
        public async Task<bool> PtsaCaculateT1()
        {
            bool flag = true;
            for (int i = 0; i < 4; i++)
            {
                if (PtsaCalNo8AD[i] == 0)
                {
                    flag = false;
                    break;
                }
            }
            if (!flag)
            {
                Message += Environment.NewLine + "Error! Please measure NO.8 solution!";
                return false;
            }

            decimal HardV = 1.0M;
            string pat = SysHardVersion;
            pat = Regex.Replace(pat, "[^\\d.\\d]", "");
            if (Regex.IsMatch(pat, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(pat, out decimal parsedHardV))
            {
                HardV = parsedHardV;
            }

            var T365 = (float)PtsaCalNo8AD[0] / (float)PtsaCalDIAD[0];
            var T420 = (float)PtsaCalNo8AD[1] / (float)PtsaCalDIAD[1];
            var S365 = (float)PtsaCalNo8AD[2] / (float)PtsaCalDIAD[2];
            var S420 = (float)PtsaCalNo8AD[3] / (float)PtsaCalDIAD[3];

            // A target of zero or less would divide by zero in the formulas, so it is reset to
            // 100; the reset is kept through the property.
            if (PtsaNO8Value <= 0) PtsaNO8Value = 100;
            // Chain of ifs, last match wins. Above 3.15 this inverts the slope formula: with slope
            // −130, T420 0.6, T365 0.5, S420 0.8 and t2 0.1, (0.52 + 0.02 − 0.5) / 0.8 = 0.05.
            PtsaCalT1 = PtsaSlope * (T420 - 1) / (PtsaNO8Value - PtsaT2 * S420 / S365) - T365;
            PtsaCalT1 = PtsaCalT1 / S420;
            if (HardV > 1.65M)
            {
                PtsaCalT1 = PtsaSlope * (T420 - 1) / (PtsaNO8Value - PtsaT2 * (S420 / T365) / S365) - T365;
                PtsaCalT1 = PtsaCalT1 / (S420 / T365);
            }

            if (HardV > 2.15M)
            {
                PtsaCalT1 = PtsaSlope * (T420 - 1) / PtsaNO8Value - PtsaT2 * (S420 - 1) - T365;
                PtsaCalT1 = PtsaCalT1 / S420;
            }
            if (HardV > 3.05M)
            {
                PtsaCalT1 = (PtsaSlope * (T420 - 1) / (PtsaNO8Value - PtsaT2 * (S420 - 1)) - T365) * T365 / S420;
            }
            if (HardV > 3.15M)
            {
                PtsaCalT1 = (PtsaSlope * (T420 - 1) / PtsaNO8Value - PtsaT2 * (S420 - 1) - T365) / S420;
            }

            // An infinite or NaN t1 (for example from S420 = 0) is reported and not written.
            if (Single.IsInfinity(PtsaCalT1) || Single.IsNaN(PtsaCalT1))
            {
                Message += Environment.NewLine + "Error! t1: " + PtsaCalT1.ToString();
                return false;
            }
            else
            {
                Message += Environment.NewLine + "Success! T1: " + PtsaCalT1.ToString();
                return await PtsaCalWriteT1();
            }
        }

        /// <summary>
        /// Solves for t2 from the NO.8 readings with slope and t1 held fixed. It only works above
        /// hard version 3.15 and writes the result through PtsaCalWriteT2.
        /// </summary>
        public async Task<bool> PtsaCaculateT2()
        {

            bool flag = true;
            for (int i = 0; i < 4; i++)
            {
                if (PtsaCalNo8AD[i] == 0)
                {
                    flag = false;
                    break;
                }
            }
            if (!flag)
            {
                Message += Environment.NewLine + "Error! Please measure NO.8 solution!";
                return false;
            }

            decimal HardV = 1.0M;
            string pat = SysHardVersion;
            pat = Regex.Replace(pat, "[^\\d.\\d]", "");
            if (Regex.IsMatch(pat, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(pat, out decimal parsedHardV))
            {
                HardV = parsedHardV;
            }

            var T365 = (float)PtsaCalNo8AD[0] / (float)PtsaCalDIAD[0];
            var T420 = (float)PtsaCalNo8AD[1] / (float)PtsaCalDIAD[1];
            var S365 = (float)PtsaCalNo8AD[2] / (float)PtsaCalDIAD[2];
            var S420 = (float)PtsaCalNo8AD[3] / (float)PtsaCalDIAD[3];

            if (PtsaNO8Value <= 0) PtsaNO8Value = 100;
            // With slope −130, T420 0.6, target 100, T365 0.5, t1 0.05 and S420 0.8: (0.52 − 0.5 −
            // 0.04) / (0.8 − 1) = 0.1. S420 equal to 1 gives a zero denominator and is caught
            // below.
            if (HardV > 3.15M)
                PtsaCalT2 = (PtsaSlope * (T420 - 1) / PtsaNO8Value - T365 - PtsaT1 * S420) / (S420 - 1);
            else
            {
                Message += Environment.NewLine + "Error: Hardversion below v3.2";
                return false;
            }

            if (Single.IsInfinity(PtsaCalT2) || Single.IsNaN(PtsaCalT2))
            {
                Message += Environment.NewLine + "Error! t2: " + PtsaCalT2.ToString();
                return false;
            }
            else
            {
                Message += Environment.NewLine + "Success! t2: " + PtsaCalT2.ToString();
                return await PtsaCalWriteT2();
            }
        }

        /// <summary>
        /// Copies the computed t1 into PtsaT1 and writes the full old-layout block 1 built from the
        /// current properties, whatever layout is active. Only the exact reply "success" counts.
        /// </summary>
        public async Task<bool> PtsaCalWriteT1()
        {
            PtsaT1 = PtsaCalT1;

            string res = await _sfcMaster.SetPtsaParameterAsync(new SP380PtsaParametr
            {

                F1 = PtsaSlope,
                T1 = PtsaT1,
                T2 = PtsaT2,
                P1 = PtsaP1,
                P2 = PtsaP2,
                T365Di = PtsaT365Di,
                S365Di = PtsaS365Di,
                T420Di = PtsaT420Di,
                S420Di = PtsaS420Di,
                FcDi = PtsaFcDi,
                Ct365 = PtsacT365,
                Cs365 = PtsacS365,
                Ct420 = PtsacT420,
                Cs420 = PtsacS420,
                Rsv = PtsaRsv1,
            });

            if (res == "success")
            {
                Message += Environment.NewLine + "Write PTSA parameters 1 success!";
                return true;
            }

            Message += Environment.NewLine + "Write PTSA parameters 1 failed!";
            return false;
        }


        /// <summary>
        /// Same as PtsaCalWriteT1 for t2: the whole old-layout block 1 is sent with the new PtsaT2.
        /// </summary>
        public async Task<bool> PtsaCalWriteT2()
        {
            PtsaT2 = PtsaCalT2;

            string res = await _sfcMaster.SetPtsaParameterAsync(new SP380PtsaParametr
            {

                F1 = PtsaSlope,
                T1 = PtsaT1,
                T2 = PtsaT2,
                P1 = PtsaP1,
                P2 = PtsaP2,
                T365Di = PtsaT365Di,
                S365Di = PtsaS365Di,
                T420Di = PtsaT420Di,
                S420Di = PtsaS420Di,
                FcDi = PtsaFcDi,
                Ct365 = PtsacT365,
                Cs365 = PtsacS365,
                Ct420 = PtsacT420,
                Cs420 = PtsacS420,
                Rsv = PtsaRsv1,
            });

            if (res == "success")
            {
                Message += Environment.NewLine + "Write PTSA parameters 2 success!";
                return true;
            }

            Message += Environment.NewLine + "Write PTSA parameters 2 failed!";
            return false;
        }

        /// <summary>
        /// Writes PTSA parameter part 2: all eight compensation coefficients and eight gain values
        /// from the properties, in index order 0–7.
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
        /// Reads part 2 and spreads its two eight-element arrays over the sixteen properties; the
        /// properties stay unchanged on failure.
        /// </summary>
        public async Task<bool> GetPtsaParameters2()
        {
            if (_sfcMaster == null) return false;

            SP710PtsaParameter2 para = await _sfcMaster.SP710GetPtsaParameters2();

            if (para == null)
            {
                Message += Environment.NewLine + "Read ptsa parameter part 2 failed!";
                return false;
            }
            Message += Environment.NewLine + "Read ptsa parameter part 2 success!";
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
        /// Adjusts the compensation coefficient of one PGA step so that the current sample reads as
        /// `solution`. It re-reads part 2, reads AD, computes the S365 AD value the slope formula
        /// expects for `solution`, shifts the stored coefficient by the difference, writes part 2
        /// back and measures once. Needs the Di and slope properties loaded, since it divides by
        /// them.
        /// </summary>
        public async Task<bool> _PTSA2CompensationSet(float solution, int index)
        {
            float PGA = 200;
            float originScmpOld = 1;

            // Refreshes all sixteen part 2 values, so the other seven coefficients are written
            // back with device values rather than stale ones.
            if (!await GetPtsaParameters2()) return false;

            // Index to gain: 0→1, 1→2, 2→5, 3→10, 4→20, 5→50, 6→100, 7→200. Any other index falls
            // to the 200 step.
            switch (index)
            {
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

            Message += Environment.NewLine + "---------------------------------------------------------------";
            Message += Environment.NewLine + PGA.ToString() + "档开始测试调整补偿系数";

            Message += Environment.NewLine + "\r\n Step 1 - Read AD";
            ushort[] res = await _sfcMaster.PtsaReadAd();
            float t365d, s365d, t420d, s420d;
            if (res != null)
            {
                Message += Environment.NewLine + "Read PTSA AD success!";
                Message += Environment.NewLine + "\tDark\tAD\tCurrent";
                Message += Environment.NewLine + "t365\t" + res[0].ToString() + "\t" + res[1].ToString() + "\t" + PtsacT365.ToString();
                Message += Environment.NewLine + "s365\t" + res[2].ToString() + "\t" + res[3].ToString() + "\t" + PtsacS365.ToString();
                Message += Environment.NewLine + "t420\t" + res[4].ToString() + "\t" + res[5].ToString() + "\t" + PtsacT420.ToString();
                Message += Environment.NewLine + "s420\t" + res[6].ToString() + "\t" + res[7].ToString() + "\t" + PtsacS420.ToString();
                t365d = res[1];
                s365d = res[3];
                t420d = res[5];
                s420d = res[7];
            }
            else
            {
                Message += Environment.NewLine + "Read PTSA AD failed!";
                Message += Environment.NewLine + "---------------------------------------------------------------";
                return false;
            }
            Message += Environment.NewLine + "S365旧的AD值： " + s365d;
            Message += Environment.NewLine + "\r\n Step 2 - 根据solution计算新的AD值";
            float s365dOld = s365d;
            // Ratios use the stored Di properties, not fresh DI readings. A zero Di gives an
            // infinite or NaN ratio, which flows into the written coefficient.
            var T365 = t365d / PtsaT365Di;
            var T420 = t420d / PtsaT420Di;
            var S420 = s420d / PtsaS420Di;

            decimal HardV = 1.0M;
            string pat = SysHardVersion;
            pat = Regex.Replace(pat, "[^\\d.\\d]", "");
            if (Regex.IsMatch(pat, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(pat, out decimal parsedHardV))
            {
                HardV = parsedHardV;
            }

            // Version split as in the slope formulas: above 1.65 the S420 term is divided by T365.
            float PtsaALK = T365 + PtsaT1 * S420;
            float PtsaT2_PtsaT2 = PtsaT2 * S420 / T420;
            if (HardV > 1.65M)
            {
                PtsaALK = T365 + PtsaT1 * (S420 / T365);
                PtsaT2_PtsaT2 = PtsaT2 * (S420 / T365) / T420;
            }

            // Inverts the slope relation to the S365 AD value. For example, solution 50, T2 term
            // 0.1, ALK 0.6, slope 100 and S365Di 20000 give (49.9 × 0.6 / 100 + 1) × 20000 =
            // 25988.
            s365d = ((solution - PtsaT2_PtsaT2) * PtsaALK / PtsaSlope + 1) * PtsaS365Di;

            Message += Environment.NewLine + "S365新的AD值： " + s365d;
            Message += Environment.NewLine + "\r\n Step 3 - 计算新的补偿系数";

            // Scales AD to the chosen gain relative to 200. For example, index 4 (gain 20) gives
            // divisor 10; new AD 25988, old AD 24000 and old coefficient 50 yield 2598.8 − (2400 −
            // 50) = 248.8.
            float PGAVoltagePartial = 200 / PGA;
            float convertedPGAvalue = s365d / PGAVoltagePartial - (s365dOld / PGAVoltagePartial - originScmpOld);

            Message += Environment.NewLine + "S365新的旧偿系数： " + originScmpOld;
            Message += Environment.NewLine + "S365新的补偿系数： " + convertedPGAvalue;
            Message += Environment.NewLine + "\r\n Step 4 - 回写新的补偿系数";
            // Stores the new coefficient in the slot chosen above; the default again maps to slot
            // 7.
            switch (index)
            {
                case 0:
                    originScmp0 = convertedPGAvalue;
                    break;
                case 1:
                    originScmp1 = convertedPGAvalue;
                    break;
                case 2:
                    originScmp2 = convertedPGAvalue;
                    break;
                case 3:
                    originScmp3 = convertedPGAvalue;
                    break;
                case 4:
                    originScmp4 = convertedPGAvalue;
                    break;
                case 5:
                    originScmp5 = convertedPGAvalue;
                    break;
                case 6:
                    originScmp6 = convertedPGAvalue;
                    break;
                case 7:
                default:
                    originScmp7 = convertedPGAvalue;
                    break;
            }
            // The final PTSA reading shows the effect; its success decides the return value.
            if (await SetPtsaParameters2())
            {
                bool flag = await PtsaReadValue();
                Message += Environment.NewLine + "---------------------------------------------------------------";
                return flag;
            }
            else
            {
                Message += Environment.NewLine + "---------------------------------------------------------------";
                return false;
            }
        }

        /// <summary>
        /// The wrappers cover PGA steps 200 down to 5 (indexes 7 to 2); each passes its own
        /// solution value.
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


        /// <summary>
        /// Old-layout fluorescein reader. It also reloads the shared name config, so PTSA name
        /// fields change too. It returns false when either read fails, keeping whatever the first
        /// read applied.
        /// </summary>
        public async Task<bool> GetFluoresceinParameters()
        {
            SP380FluoresceinParameter parameter = await _sfcMaster.GetFluoresceinParametersAsync();
            if (parameter == null)
            {
                Message += Environment.NewLine + "Read fluorescein parameter failed!";
                return false;
            }
            Message += Environment.NewLine + "Read fluorescein parameter success!";

            FluoresceincS470Low = parameter.Current[0];
            FluoresceinLowSlope = parameter.Slope[0];
            FluoresceinLowOffset = parameter.Offset[0];
            FluoresceinLowDi = parameter.Di[0];
            FluoresceinLowMin = parameter.AutoCurrentLimit[0].Min;
            FluoresceinLowMax = parameter.AutoCurrentLimit[0].Max;

            FluoresceincS470Mid = parameter.Current[1];
            FluoresceinMidSlope = parameter.Slope[1];
            FluoresceinMidOffset = parameter.Offset[1];
            FluoresceinMidDi = parameter.Di[1];
            FluoresceinMidMin = parameter.AutoCurrentLimit[1].Min;
            FluoresceinMidMax = parameter.AutoCurrentLimit[1].Max;

            FluoresceincS470High = parameter.Current[2];
            FluoresceinHighSlope = parameter.Slope[2];
            FluoresceinHighOffset = parameter.Offset[2];
            FluoresceinHighDi = parameter.Di[2];
            FluoresceinHighMin = parameter.AutoCurrentLimit[2].Min;
            FluoresceinHighMax = parameter.AutoCurrentLimit[2].Max;

            FluoresceinChangeLimitLow = parameter.ChangeLimit[0];
            FluoresceinChangeLimitMid = parameter.ChangeLimit[1];
            FluoresceinChangeLimitHigh = parameter.ChangeLimit[2];

            // Same name-config handling as GetPtsaParameters: only flag 42330 maps to index 1.
            SP380NameConfig nameConfig = await _sfcMaster.GetNameConfigPara();
            if (nameConfig != null)
            {
                Message += Environment.NewLine + "Read name config parameters success!";
                PtsaName = ModbusUtility.ConvertCharToString(nameConfig.PtsaName);
                if (nameConfig.PtsaNameFlag != 42330)
                {
                    PtsaNameFlagIndex = 0;
                }
                else
                {
                    PtsaNameFlagIndex = 1;
                }
                PtsaFactor = nameConfig.PtsaFactor;

                FlcnName = ModbusUtility.ConvertCharToString(nameConfig.FlcnName);
                if (nameConfig.FlcnNameFlag != 42330)
                {
                    FlcnNameFlagIndex = 0;
                }
                else
                {
                    FlcnNameFlagIndex = 1;
                }
                FlcnFactor = nameConfig.FlcnFactor;
            }
            else
            {
                Message += Environment.NewLine + "Read name config parameters failed!";
                return false;
            }
            return true;
        }

        /// <summary>
        /// Old-layout fluorescein writer. The name config is written only after the fluorescein
        /// block succeeds, and it includes the PTSA name fields too.
        /// </summary>
        public async Task SetFluoresceinParameters()
        {
            SP380FluoresceinParameter para = new SP380FluoresceinParameter();
            para.Current[0] = FluoresceincS470Low;
            para.Slope[0] = FluoresceinLowSlope;
            para.Offset[0] = FluoresceinLowOffset;
            para.Di[0] = FluoresceinLowDi;
            para.AutoCurrentLimit[0].Min = FluoresceinLowMin;
            para.AutoCurrentLimit[0].Max = FluoresceinLowMax;

            para.Current[1] = FluoresceincS470Mid;
            para.Slope[1] = FluoresceinMidSlope;
            para.Offset[1] = FluoresceinMidOffset;
            para.Di[1] = FluoresceinMidDi;
            para.AutoCurrentLimit[1].Min = FluoresceinMidMin;
            para.AutoCurrentLimit[1].Max = FluoresceinMidMax;

            para.Current[2] = FluoresceincS470High;
            para.Slope[2] = FluoresceinHighSlope;
            para.Offset[2] = FluoresceinHighOffset;
            para.Di[2] = FluoresceinHighDi;
            para.AutoCurrentLimit[2].Min = FluoresceinHighMin;
            para.AutoCurrentLimit[2].Max = FluoresceinHighMax;

            para.ChangeLimit[0] = FluoresceinChangeLimitLow;
            para.ChangeLimit[1] = FluoresceinChangeLimitMid;
            para.ChangeLimit[2] = FluoresceinChangeLimitHigh;

            // Reserved words are written back from FluoresceinRsv, whose five entries stay zero
            // here because the old reader does not fill them.
            for (int i = 0; i < para.Rsv.Length; i++)
            {
                para.Rsv[i] = FluoresceinRsv[i];
            }

            if (!await _sfcMaster.SetFluoresceinParametersAsync(para))
            {
                Message += Environment.NewLine + "Write Fluorescein parameters failed!";
            }
            else
            {
                Message += Environment.NewLine + "Write Fluorescein parameters success!";
                // Flag index 0 writes flag 0; any other index writes 42330, mirroring the readers.
                SP380NameConfig nameConfig = new SP380NameConfig();
                if (PtsaNameFlagIndex == 0)
                {
                    nameConfig.PtsaNameFlag = 0;
                }
                else
                {
                    nameConfig.PtsaNameFlag = 42330;
                }
                nameConfig.PtsaName = ModbusUtility.ConvertStringToChar(PtsaName, nameConfig.PtsaName.Length);
                nameConfig.PtsaFactor = PtsaFactor;

                if (FlcnNameFlagIndex == 0)
                {
                    nameConfig.FlcnNameFlag = 0;
                }
                else
                {
                    nameConfig.FlcnNameFlag = 42330;
                }
                nameConfig.FlcnName = ModbusUtility.ConvertStringToChar(FlcnName, nameConfig.FlcnName.Length);
                nameConfig.FlcnFactor = FlcnFactor;

                if (await _sfcMaster.SetNameConfigPara(nameConfig))
                {
                    Message += Environment.NewLine + "Write name config parameters success!";
                }
                else
                {
                    Message += Environment.NewLine + "Write name config parameters failed!";
                }
            }
        }

        /// <summary>
        /// New-layout fluorescein reader; a missing master or a null reply leaves all fields
        /// unchanged.
        /// </summary>
        public async Task GetFluoresceinParametersNew()
        {
            if (_sfcMaster == null) return;

            SP710FluoresceinParameter parameter = await _sfcMaster.Get710FluoresceinParameters();

            if (parameter == null)
            {
                Message += Environment.NewLine + "Read Fluorescein parameter failed!";
                return;
            }
            Message += Environment.NewLine + "Read Fluorescein parameter success!";
            // ModbusUtility.ConvertCharToString turns the name field into the displayed string.
            FluoresceinName = ModbusUtility.ConvertCharToString(parameter.Name);
            FluoresceinRatio = parameter.Ratio;
            FluoresceinSlope0 = parameter.Slope[0];
            FluoresceinSlope1 = parameter.Slope[1];
            FluoresceinSlope2 = parameter.Slope[2];
            FluoresceinOffset0 = parameter.Offset[0];
            FluoresceinOffset1 = parameter.Offset[1];
            FluoresceinOffset2 = parameter.Offset[2];
            Fluoresceins470Di0 = parameter.s470Di[0];
            Fluoresceins470Di1 = parameter.s470Di[1];
            Fluoresceins470Di2 = parameter.s470Di[2];
            FluoresceincS470Low = parameter.cS470[0];
            FluoresceincS470Mid = parameter.cS470[1];
            FluoresceincS470High = parameter.cS470[2];
            FluoresceinLowAutoMin = parameter.LowAutoCurrentMin;
            FluoresceinLowAutoMax = parameter.LowAutoCurrentMax;
            FluoresceinMidAutoMin = parameter.MidAutoCurrentMin;
            FluoresceinMidAutoMax = parameter.MidAutoCurrentMax;
            FluoresceinHighAutoMin = parameter.HighAutoCurrentMin;
            FluoresceinHighAutoMax = parameter.HighAutoCurrentMax;
            FluoresceinChangeLimitLow = parameter.ChangeLimit[0];
            FluoresceinChangeLimitMid = parameter.ChangeLimit[1];
            FluoresceinChangeLimitHigh = parameter.ChangeLimit[2];
            for (int i = 0; i < FluoresceinRsvNew.Length; i++)
            {
                FluoresceinRsvNew[i] = parameter.Rsv[i];
            }
        }

        /// <summary>
        /// New-layout fluorescein writer. The message shows the master's status text as is.
        /// </summary>
        public async Task SetFluoresceinParametersNew()
        {
            SP710FluoresceinParameter para = new SP710FluoresceinParameter();
            // The name is converted to a 16-character field.
            para.Name = ModbusUtility.ConvertStringToChar(FluoresceinName, 16);
            para.Ratio = FluoresceinRatio;
            para.Slope[0] = FluoresceinSlope0;
            para.Slope[1] = FluoresceinSlope1;
            para.Slope[2] = FluoresceinSlope2;
            para.Offset[0] = FluoresceinOffset0;
            para.Offset[1] = FluoresceinOffset1;
            para.Offset[2] = FluoresceinOffset2;
            para.s470Di[0] = Fluoresceins470Di0;
            para.s470Di[1] = Fluoresceins470Di1;
            para.s470Di[2] = Fluoresceins470Di2;
            para.cS470[0] = FluoresceincS470Low;
            para.cS470[1] = FluoresceincS470Mid;
            para.cS470[2] = FluoresceincS470High;
            para.LowAutoCurrentMin = FluoresceinLowAutoMin;
            para.LowAutoCurrentMax = FluoresceinLowAutoMax;
            para.MidAutoCurrentMin = FluoresceinMidAutoMin;
            para.MidAutoCurrentMax = FluoresceinMidAutoMax;
            para.HighAutoCurrentMin = FluoresceinHighAutoMin;
            para.HighAutoCurrentMax = FluoresceinHighAutoMax;
            para.ChangeLimit[0] = FluoresceinChangeLimitLow;
            para.ChangeLimit[1] = FluoresceinChangeLimitMid;
            para.ChangeLimit[2] = FluoresceinChangeLimitHigh;
            // Carries the two reserved words from the last read back to the device.
            for (int i = 0; i < FluoresceinRsvNew.Length; i++)
            {
                para.Rsv[i] = FluoresceinRsvNew[i];
            }

            string res = await _sfcMaster.Set710FluoresceinParameter(para);
            Message += Environment.NewLine + "Write Fluorescein parameters " + res;
        }

        /// <summary>
        /// Runs the device auto-current for range 1, 2 or 3. A non-numeric selection throws in
        /// Int32.Parse. Only the exact reply "Success!" triggers a re-read, and that re-read always
        /// uses the old-layout reader.
        /// </summary>
        public async Task FluoresceinAutoCurrent(string selection)
        {
            int sel = Int32.Parse(selection);
            string res = await _sfcMaster.FluoresceinAutoCurrent(sel);

            if (sel == 1)
            {
                Message += Environment.NewLine + "Fluorescein low auto current " + res;
            }
            else if (sel == 2)
            {
                Message += Environment.NewLine + "Fluorescein mid auto current " + res;
            }
            else if (sel == 3)
            {
                Message += Environment.NewLine + "Fluorescein high auto current " + res;
            }
            else
            {
                // Selections outside 1–3 are still sent to the device; only the message changes.
                Message += Environment.NewLine + "Unknow error";
            }
            if (res == "Success!")
            {
                await GetFluoresceinParameters();
            }
        }

        /// <summary>
        /// Reads dark and AD for one fluorescein range and prints them next to that range's
        /// current. Any selection other than 1 or 2 is treated as High.
        /// </summary>
        public async Task FluoresceinReadAD(string selection)
        {
            int sel = Int32.Parse(selection);
            ushort[] response = await _sfcMaster.FluoresceinReadAd(sel);
            if (response != null)
            {
                if (sel == 1)
                {
                    Message += Environment.NewLine + "Read fluorescein Low AD success!";
                }
                else if (sel == 2)
                {
                    Message += Environment.NewLine + "Read fluorescein Mid AD success!";
                }
                else
                {
                    Message += Environment.NewLine + "Read fluorescein High AD success!";
                }
                Message += Environment.NewLine + "dark\tAD\tCurrent";
                ushort ud;
                // The current shown comes from the properties, not from the device reply.
                if (sel == 1) { ud = FluoresceincS470Low; }
                else if (sel == 2) { ud = FluoresceincS470Mid; }
                else { ud = FluoresceincS470High; }
                Message += Environment.NewLine + response[0].ToString() + "\t" + response[1].ToString() + "\t" + ud.ToString();
            }
            else
            {
                if (sel == 1)
                {
                    Message += Environment.NewLine + "Read fluorescein Low AD failed!";
                }
                else if (sel == 2)
                {
                    Message += Environment.NewLine + "Read fluorescein Mid AD failed!";
                }
                else
                {
                    Message += Environment.NewLine + "Read fluorescein High AD failed!";
                }
            }
        }
        //----------------------Set Ptsa T1-------------------------------

        public async Task PtsaAutoSetT1()
        {
            // Searches t1 by walking it in fixed steps and writing the old-layout block 1 each
            // time. The walk goes down while the reading is below PtsaEndPointMin and up while
            // above PtsaEndPointMax. It stops when the reading is in the window, when the
            // direction would reverse, when t1 leaves [Ptsat1Min, Ptsat1Max], or when a step no
            // longer changes t1.
            int i = 1;
            Message += Environment.NewLine + "Start Auto Set t1 of Ptsa：";
            float t1 = Ptsat1Start;
            float step = Ptsat1Step;
            float min = Ptsat1Min;
            float max = Ptsat1Max;
            // Loads the current block first, so the writes inside the loop send device values for
            // every field except t1.
            if (!(IsOldVer == Visibility.Visible ? await GetPtsaParameters() : await GetPtsaParametersNew()))
            {
                Message += Environment.NewLine + "Failed!";
                return;
            }
            float val = 0;
            int direction = 0;
            // With the defaults (start 0.045985, step 0.01), about five downward steps take t1
            // below 0 and end the loop.
            while (min <= t1 && t1 <= max)
            {
                Message += Environment.NewLine + (i++).ToString() + ") t1 = " + t1.ToString();
                PtsaT1 = t1;
                // SetPtsaParameters writes its own failure message; the search simply ends.
                if (!await SetPtsaParameters())
                {
                    return;
                }
                ushort[] res = await _sfcMaster.PtsaReadValue();
                if (res == null)
                {
                    Message += Environment.NewLine + "Read ptsa failed!";
                    return;
                }
                if (res[0] != 0)
                {
                    if ((res[0] & 1) != 0) Message += Environment.NewLine + "PTSA: color too high!";
                    if ((res[0] & 2) != 0) Message += Environment.NewLine + "PTSA: turbidity too high!";
                    if ((res[0] & 4) != 0) Message += Environment.NewLine + "PTSA: over range!";
                    if ((res[0] & 8) != 0) Message += Environment.NewLine + "PTSA: under range!";
                }
                val = ModbusUtility.GetSingle(res[2], res[1]);
                Message += Environment.NewLine + "  PTSA = " + val.ToString();

                float previous = t1;
                // Example: reading 95 (below 97) sets direction −1 and t1 = 0.035985. If the next
                // reading is 101 (above 100.5), the direction would flip, so the loop breaks and
                // the search reports failure.
                if (val < PtsaEndPointMin)
                {
                    if (direction > 0)
                    {
                        break;
                    }
                    direction = -1;
                    t1 -= step;
                }
                else if (val > PtsaEndPointMax)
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
                    break; //成功
                }
                // Guards against a zero step or a float step too small to change t1, which would
                // otherwise repeat the same write forever.
                if (t1 == previous)
                {
                    break;
                }
            }
            Message += Environment.NewLine + "Finished!";
            // Success is judged on the last reading only, so breaking on a reversal or a bound
            // reports failure.
            if (PtsaEndPointMin <= val && val <= PtsaEndPointMax)
            {
                Message += Environment.NewLine + "Sucess!";
            }
            else
            {
                Message += Environment.NewLine + "Failed!";
            }
        }
        #region
        // T1起点
        public float Ptsat1Start { get => _PtsaT1Start; set => SetProperty(ref _PtsaT1Start, value); }

        // T1步进
        public float Ptsat1Step { get => _PtsaT1Step; set => SetProperty(ref _PtsaT1Step, value); }

        // T1自动Ti最大值
        public float Ptsat1Max { get => _PtsaT1Max; set => SetProperty(ref _PtsaT1Max, value); }

        // T1自动ti最小值
        public float Ptsat1Min { get => _PtsaT1Min; set => SetProperty(ref _PtsaT1Min, value); }

        // PTSA终点最大值
        public float PtsaEndPointMax { get => _PtsaEndPointMax; set => SetProperty(ref _PtsaEndPointMax, value); }

        // PTSA终点最小值
        public float PtsaEndPointMin { get => _PtsaEndPointMin; set => SetProperty(ref _PtsaEndPointMin, value); }

        #endregion

        #region Command

        /// <summary>
        /// All command properties go through SetProperty, so bindings follow when a command is
        /// replaced.
        /// </summary>
        public ReactiveCommand PtsaT1AutoSetCommand { get => _PtsaT1AutoSetCommand; set => SetProperty(ref _PtsaT1AutoSetCommand, value); }

        public ReactiveCommand SysSetSerialCommand { get => _sysSetSerialCommand; set => SetProperty(ref _sysSetSerialCommand, value); }

        public ReactiveCommand SysSetHardVersionCommand { get => _sysSetHardVersionCommand; set => SetProperty(ref _sysSetHardVersionCommand, value); }

        public ReactiveCommand SysReadCommand { get => _sysReadCommand; set => SetProperty(ref _sysReadCommand, value); }

        public ReactiveCommand SysFactoryDefaultCommand { get => _sysFactoryDefaultCommand; set => SetProperty(ref _sysFactoryDefaultCommand, value); }

        public ReactiveCommand SetTimeCommand { get => _SetTimeCommand; set => SetProperty(ref _SetTimeCommand, value); }

        public ReactiveCommand EnablePtsaMeasureCommand { get => _enablePtsaMeasureCommand; set => SetProperty(ref _enablePtsaMeasureCommand, value); }

        public ReactiveCommand DisablePtsaMeasureCommand { get => _disablePtsaMeasureCommand; set => SetProperty(ref _disablePtsaMeasureCommand, value); }

        public ReactiveCommand GetPtsaMeasureStatusCommand { get => _getPtsaMeasureStatusCommand; set => SetProperty(ref _getPtsaMeasureStatusCommand, value); }

        public ReactiveCommand EnableFlcnMeasureCommand { get => _enableFlcnMeasureCommand; set => SetProperty(ref _enableFlcnMeasureCommand, value); }

        public ReactiveCommand DisableFlcnMeasureCommand { get => _disableFlcnMeasureCommand; set => SetProperty(ref _disableFlcnMeasureCommand, value); }

        public ReactiveCommand GetFlcnMeasureStatusCommand { get => _getFlcnMeasureStatusCommand; set => SetProperty(ref _getFlcnMeasureStatusCommand, value); }

        /// <summary>
        /// Text of the PTSA measurement state; string.Equals skips notification when the text is
        /// unchanged, including null to null.
        /// </summary>
        public string PtsaMeasureStatus
        {
            get { return _ptsaMeasureStatus; }
            set
            {
                if (string.Equals(_ptsaMeasureStatus, value)) return;
                _ptsaMeasureStatus = value;
                RaisePropertyChanged(nameof(PtsaMeasureStatus));
            }
        }

        /// <summary>
        /// Text of the fluorescein measurement state, set only by GetFlcnMeasureStatus.
        /// </summary>
        public string FlcnMeasureStatus
        {
            get { return _flcnMeasureStatus; }
            set
            {
                if (string.Equals(_flcnMeasureStatus, value)) return;
                _flcnMeasureStatus = value;
                RaisePropertyChanged(nameof(FlcnMeasureStatus));
            }
        }

        public ReactiveCommand FluoresceinAutoCurrentCommand { get => _fluoresceinAutoCurrentCommand; set => SetProperty(ref _fluoresceinAutoCurrentCommand, value); }

        public ReactiveCommand FluoresceinReadCommand { get => _fluoresceinReadCommand; set => SetProperty(ref _fluoresceinReadCommand, value); }

        public ReactiveCommand FluoresceinWriteCommand { get => _fluoresceinWriteCommand; set => SetProperty(ref _fluoresceinWriteCommand, value); }

        public ReactiveCommand FluoresceinReadAdCommand { get => _fluoresceinReadAdCommand; set => SetProperty(ref _fluoresceinReadAdCommand, value); }

        public ReactiveCommand PtsaReadCommand { get => _ptsaReadCommand; set => SetProperty(ref _ptsaReadCommand, value); }

        public ReactiveCommand PtsaWriteCommand { get => _ptsaWriteCommand; set => SetProperty(ref _ptsaWriteCommand, value); }

        public ReactiveCommand PtsaAutoCurrentCommand { get => _ptsaAutoCurrentCommand; set => SetProperty(ref _ptsaAutoCurrentCommand, value); }

        public ReactiveCommand PtsaReadAdCommand { get => _ptsaReadAdCommand; set => SetProperty(ref _ptsaReadAdCommand, value); }

        public ReactiveCommand PtsaAdvCalCommand { get => _ptsaAdvCalCommand; set => SetProperty(ref _ptsaAdvCalCommand, value); }

        public ReactiveCommand PtsaAdvCalReadCommand { get => _ptsaAdvCalReadCommand; set => SetProperty(ref _ptsaAdvCalReadCommand, value); }

        public ReactiveCommand PtsaAdvCaculateCommand { get => _ptsaAdvCaculateCommand; set => SetProperty(ref _ptsaAdvCaculateCommand, value); }
        public ReactiveCommand PtsaAdvCaculateNewCommand { get => _ptsaAdvCaculateNewCommand; set => SetProperty(ref _ptsaAdvCaculateNewCommand, value); }

        public ReactiveCommand PtsaAdvCalWriteCommand { get => _ptsaAdvCalWriteCommand; set => SetProperty(ref _ptsaAdvCalWriteCommand, value); }
        public ReactiveCommand SetWorkStatusCommand { get => _setWorkStatusCommand; set => SetProperty(ref _setWorkStatusCommand, value); }
        public ReactiveCommand GetWorkStatusCommand { get => _getWorkStatusCommand; set => SetProperty(ref _getWorkStatusCommand, value); }

        public ReactiveCommand SetPowerOffTimeCommand { get => _SetPowerOffTimeCommand; set => SetProperty(ref _SetPowerOffTimeCommand, value); }

        public ReactiveCommand SetScreenOffTimeCommand { get => _SetScreenOffTimeCommand; set => SetProperty(ref _SetScreenOffTimeCommand, value); }
        #endregion

        #region 系统参数



        /// <summary>
        /// Product number from the system block; it is saved into CSV records but never written
        /// back here.
        /// </summary>
        public uint SysProductNumber
        {
            get => _SysProductNumber;
            set
            {
                if (_SysProductNumber == value) return;
                _SysProductNumber = value;
                RaisePropertyChanged(nameof(SysProductNumber));
            }
        }

        /// <summary>
        /// Edited name sent by SetSystemDeviceName; the reader strips NUL padding before assigning
        /// it.
        /// </summary>
        public string SysDeviceName
        {
            get { return _SysDeviceName; }
            set
            {
                if (string.Equals(_SysDeviceName, value)) return;
                _SysDeviceName = value;
                RaisePropertyChanged(nameof(SysDeviceName));
            }
        }

        public string SysSerial
        {
            get { return _SysSerial; }
            set
            {
                if (string.Equals(_SysSerial, value)) return;
                _SysSerial = value;
                RaisePropertyChanged(nameof(SysSerial));
            }
        }

        /// <summary>
        /// Parsed by several methods to choose formula branches and the layout; only digits and
        /// dots count, so "V3.20" is read as 3.20.
        /// </summary>
        public string SysHardVersion
        {
            get { return _SysHardVersion; }
            set
            {
                if (string.Equals(_SysHardVersion, value)) return;
                _SysHardVersion = value;
                RaisePropertyChanged(nameof(SysHardVersion));
            }
        }

        public string SysSoftVersion
        {
            get { return _SysSoftVersion; }
            set
            {
                if (string.Equals(_SysSoftVersion, value)) return;
                _SysSoftVersion = value;
                RaisePropertyChanged(nameof(SysSoftVersion));
            }
        }

        /// <summary>
        /// Seconds or other units are decided by the device; 0 is treated as a failed read by
        /// GetSystemParameters.
        /// </summary>
        public ushort PowerOffTime
        {
            get => _PowerOffTime;
            set
            {
                if (_PowerOffTime == value) return;
                _PowerOffTime = value;
                RaisePropertyChanged(nameof(PowerOffTime));
            }
        }

        public ushort ScreenOffTime
        {
            get => _ScreenOffTime;
            set
            {
                if (_ScreenOffTime == value) return;
                _ScreenOffTime = value;
                RaisePropertyChanged(nameof(ScreenOffTime));
            }
        }

        /// <summary>
        /// Visibility of the new-layout controls; kept opposite to IsOldVer by every method that
        /// sets either.
        /// </summary>
        public Visibility IsNewVer { get => _isNewVer; set => SetProperty(ref _isNewVer, value); }

        public Visibility IsOldVer { get => _isOldVer; set => SetProperty(ref _isOldVer, value); }

        /// <summary>
        /// Next advanced calibration point; PtsaAdvCal wraps it to 0 after 9.
        /// </summary>
        public ushort PtsaAdvCalNum { get => _PtsaAdvCalNum; set => SetProperty(ref _PtsaAdvCalNum, value); }

        public bool PtsaAdvWriteEnable { get => _ptsaAdvWriteEnable; set => SetProperty(ref _ptsaAdvWriteEnable, value); }
        #endregion

        #region Ptsa参数
        /// <summary>
        /// PTSA slope (F1 in the old block, f1 in the new one). Calibrations overwrite it, and the
        /// NO.8, t1, t2 and compensation formulas read it.
        /// </summary>
        public float PtsaSlope
        {
            get => _PtsaSlope;
            set
            {
                if (_PtsaSlope == value) return;
                _PtsaSlope = value;
                RaisePropertyChanged(nameof(PtsaSlope));
            }
        }

        /// <summary>
        /// PTSA t1; PtsaAutoSetT1 writes it at every step of its search, so an interrupted search
        /// leaves the last tried value here.
        /// </summary>
        public float PtsaT1
        {
            get => _PtsaT1;
            set
            {
                if (_PtsaT1 == value) return;
                _PtsaT1 = value;
                RaisePropertyChanged(nameof(PtsaT1));
            }
        }

        /// <summary>
        /// PTSA t2, used by every slope, NO.8 and t1 formula; PtsaCaculateT2 is the only
        /// calculation that produces it.
        /// </summary>
        public float PtsaT2
        {
            get => _PtsaT2;
            set
            {
                if (_PtsaT2 == value) return;
                _PtsaT2 = value;
                RaisePropertyChanged(nameof(PtsaT2));
            }
        }

        public float PtsaP1
        {
            get => _PtsaP1;
            set
            {
                if (_PtsaP1 == value) return;
                _PtsaP1 = value;
                RaisePropertyChanged(nameof(PtsaP1));
            }
        }

        public float PtsaP2
        {
            get => _PtsaP2;
            set
            {
                if (_PtsaP2 == value) return;
                _PtsaP2 = value;
                RaisePropertyChanged(nameof(PtsaP2));
            }
        }

        /// <summary>
        /// DI reference AD for T365; _PTSA2CompensationSet divides by it, so it must be non-zero
        /// there.
        /// </summary>
        public ushort PtsaT365Di
        {
            get => _PtsaT365Di;
            set
            {
                if (_PtsaT365Di == value) return;
                _PtsaT365Di = value;
                RaisePropertyChanged(nameof(PtsaT365Di));
            }
        }

        public ushort PtsaS365Di
        {
            get => _PtsaS365Di;
            set
            {
                if (_PtsaS365Di == value) return;
                _PtsaS365Di = value;
                RaisePropertyChanged(nameof(PtsaS365Di));
            }
        }

        public ushort PtsaT420Di
        {
            get => _PtsaT420Di;
            set
            {
                if (_PtsaT420Di == value) return;
                _PtsaT420Di = value;
                RaisePropertyChanged(nameof(PtsaT420Di));
            }
        }

        public ushort PtsaS420Di
        {
            get => _PtsaS420Di;
            set
            {
                if (_PtsaS420Di == value) return;
                _PtsaS420Di = value;
                RaisePropertyChanged(nameof(PtsaS420Di));
            }
        }

        /// <summary>
        /// LED current for T365, set by the current reads, the auto-current searches and the user;
        /// PtsaSetCurrent sends this value.
        /// </summary>
        public ushort PtsacT365
        {
            get => _PtsacT365;
            set
            {
                if (_PtsacT365 == value) return;
                _PtsacT365 = value;
                RaisePropertyChanged(nameof(PtsacT365));
            }
        }

        public ushort PtsacS365
        {
            get => _PtsacS365;
            set
            {
                if (_PtsacS365 == value) return;
                _PtsacS365 = value;
                RaisePropertyChanged(nameof(PtsacS365));
            }
        }

        public ushort PtsacT420
        {
            get => _PtsacT420;
            set
            {
                if (_PtsacT420 == value) return;
                _PtsacT420 = value;
                RaisePropertyChanged(nameof(PtsacT420));
            }
        }

        public ushort PtsacS420
        {
            get => _PtsacS420;
            set
            {
                if (_PtsacS420 == value) return;
                _PtsacS420 = value;
                RaisePropertyChanged(nameof(PtsacS420));
            }
        }

        public ushort PtsaFcDi
        {
            get => _PtsaFcDi;
            set
            {
                if (_PtsaFcDi == value) return;
                _PtsaFcDi = value;
                RaisePropertyChanged(nameof(PtsaFcDi));
            }
        }

        /// <summary>
        /// Reserved word of old block 1, carried through unchanged by every old-layout write.
        /// </summary>
        public ushort PtsaRsv1
        {
            get => _PtsaRsv1;
            set
            {
                if (_PtsaRsv1 == value) return;
                _PtsaRsv1 = value;
                RaisePropertyChanged(nameof(PtsaRsv1));
            }
        }

        //边界限

        public ushort PtsacT365LimitMin { get => _PtsacT365LimitMin; set => SetProperty(ref _PtsacT365LimitMin, value); }


        public ushort PtsacT365LimitMax { get => _PtsacT365LimitMax; set => SetProperty(ref _PtsacT365LimitMax, value); }


        public ushort PtsacS365LimitMin { get => _PtsacS365LimitMin; set => SetProperty(ref _PtsacS365LimitMin, value); }


        public ushort PtsacS365LimitMax { get => _PtsacS365LimitMax; set => SetProperty(ref _PtsacS365LimitMax, value); }


        public ushort PtsacT420LimitMin { get => _PtsacT420LimitMin; set => SetProperty(ref _PtsacT420LimitMin, value); }


        public ushort PtsacT420LimitMax { get => _PtsacT420LimitMax; set => SetProperty(ref _PtsacT420LimitMax, value); }


        public ushort PtsacS420LimitMin { get => _PtsacS420LimitMin; set => SetProperty(ref _PtsacS420LimitMin, value); }


        public ushort PtsacS420LimitMax { get => _PtsacS420LimitMax; set => SetProperty(ref _PtsacS420LimitMax, value); }


        public string PtsaName
        {
            get => _PtsaName;
            set
            {
                if (string.Equals(_PtsaName, value)) return;
                _PtsaName = value;
                RaisePropertyChanged(nameof(PtsaName));
            }
        }

        public float PtsaFactor
        {
            get => _PtsaFactor;
            set
            {
                if (_PtsaFactor == value) return;
                _PtsaFactor = value;
                RaisePropertyChanged(nameof(PtsaFactor));
            }
        }

        /// <summary>
        /// Stop request for PCPtsaAutoCurrent: a plain field without change notification, set by
        /// PtsaStopAutoCurrent and cleared when a new search starts.
        /// </summary>
        public bool PtsaStopAutoCurrentFlag;
        /// <summary>
        /// Selected entry for the PTSA name flag; 0 writes flag 0, any other value writes 42330.
        /// </summary>
        public int PtsaNameFlagIndex
        {
            get => _PtsaNameFlagIndex;
            set
            {
                if (_PtsaNameFlagIndex == value) return;
                _PtsaNameFlagIndex = value;
                RaisePropertyChanged(nameof(PtsaNameFlagIndex));
            }
        }
        #endregion

        #region Ptsa测量参数
        public ReactiveCommand PtsaMeasureCommand { get => _ptsaMeasureCommand; set => SetProperty(ref _ptsaMeasureCommand, value); }

        public ReactiveCommand PtsaCalZeroCommand { get => _ptsaCalZeroCommand; set => SetProperty(ref _ptsaCalZeroCommand, value); }

        public ReactiveCommand PtsaSetCalSolutionCommand { get => _ptsaSetCalSolutionCommand; set => SetProperty(ref _ptsaSetCalSolutionCommand, value); }

        public ReactiveCommand PtsaReadCalSolutionCommand { get => _ptsaReadCalSolutionCommand; set => SetProperty(ref _ptsaReadCalSolutionCommand, value); }

        /// <summary>
        /// Solution field of the new PTSA block, read and written as is.
        /// </summary>
        public ushort PtsaSolution { get => _ptsaSolution; set => SetProperty(ref _ptsaSolution, value); }

        /// <summary>
        /// Value sent by PtsaSetCalSolution; 100 by default from the constructor.
        /// </summary>
        public float PtsaCalSolution
        {
            get => _ptsaCalSolution;
            set
            {
                if (_ptsaCalSolution == value) return;
                _ptsaCalSolution = value;
                RaisePropertyChanged(nameof(PtsaCalSolution));
            }
        }

        public float PtsaMinValue { get => _ptsaMinValue; set => SetProperty(ref _ptsaMinValue, value); }

        public float PtsaMaxValue { get => _ptsaMaxValue; set => SetProperty(ref _ptsaMaxValue, value); }

        public float PtsaColorThreshold { get => _ptsaColorThreshold; set => SetProperty(ref _ptsaColorThreshold, value); }

        public float PtsaTurbThreshold { get => _ptsaTurbThreshold; set => SetProperty(ref _ptsaTurbThreshold, value); }

        public string PtsaProductName { get => _ptsaProductName; set => SetProperty(ref _ptsaProductName, value); }

        public float PtsaProductFactor { get => _ptsaProductFactor; set => SetProperty(ref _ptsaProductFactor, value); }

        public ushort PtsaCalResult { get => _ptsaCalResult; set => SetProperty(ref _ptsaCalResult, value); }

        public ushort PtsaS365SwitchGate { get => _ptsaS365SwitchGate; set => SetProperty(ref _ptsaS365SwitchGate, value); }

        public ushort Ptsat365d { get => _ptsat365d; set => SetProperty(ref _ptsat365d, value); }

        public ushort Ptsas365d { get => _ptsas365d; set => SetProperty(ref _ptsas365d, value); }

        public ushort Ptsat420d { get => _ptsat420d; set => SetProperty(ref _ptsat420d, value); }

        public ushort Ptsas420d { get => _ptsas420d; set => SetProperty(ref _ptsas420d, value); }

        /// <summary>
        /// New-layout s365d offset, stored as a float unlike the other d values.
        /// </summary>
        public float Ptsas365dOff { get => _ptsas365dOff; set => SetProperty(ref _ptsas365dOff, value); }

        public ushort PtsaRereadNum { get => _PtsaRereadNum; set => SetProperty(ref _PtsaRereadNum, value); }
        #endregion

        #region Ptsa2 参数
        /// <summary>
        /// Compensation coefficient for PGA index 0 (gain 1 in _PTSA2CompensationSet);
        /// originScmp1–7 follow in gain order 2, 5, 10, 20, 50, 100, 200.
        /// </summary>
        public float originScmp0
        {
            get => _originScmp0;
            set
            {
                if (_originScmp0 == value) return;
                _originScmp0 = value;
                RaisePropertyChanged(nameof(originScmp0));
            }
        }

        public float originScmp1
        {
            get => _originScmp1;
            set
            {
                if (_originScmp1 == value) return;
                _originScmp1 = value;
                RaisePropertyChanged(nameof(originScmp1));
            }
        }

        public float originScmp2
        {
            get => _originScmp2;
            set
            {
                if (_originScmp2 == value) return;
                _originScmp2 = value;
                RaisePropertyChanged(nameof(originScmp2));
            }
        }

        public float originScmp3
        {
            get => _originScmp3;
            set
            {
                if (_originScmp3 == value) return;
                _originScmp3 = value;
                RaisePropertyChanged(nameof(originScmp3));
            }
        }

        public float originScmp4
        {
            get => _originScmp4;
            set
            {
                if (_originScmp4 == value) return;
                _originScmp4 = value;
                RaisePropertyChanged(nameof(originScmp4));
            }
        }

        public float originScmp5
        {
            get => _originScmp5;
            set
            {
                if (_originScmp5 == value) return;
                _originScmp5 = value;
                RaisePropertyChanged(nameof(originScmp5));
            }
        }

        public float originScmp6
        {
            get => _originScmp6;
            set
            {
                if (_originScmp6 == value) return;
                _originScmp6 = value;
                RaisePropertyChanged(nameof(originScmp6));
            }
        }

        public float originScmp7
        {
            get => _originScmp7;
            set
            {
                if (_originScmp7 == value) return;
                _originScmp7 = value;
                RaisePropertyChanged(nameof(originScmp7));
            }
        }

        /// <summary>
        /// Gain value for index 0 of part 2, carried through reads and writes only.
        /// </summary>
        public float gainIndexV0
        {
            get => _gainIndexV0;
            set
            {
                if (_gainIndexV0 == value) return;
                _gainIndexV0 = value;
                RaisePropertyChanged(nameof(gainIndexV0));
            }
        }

        public float gainIndexV1
        {
            get => _gainIndexV1;
            set
            {
                if (_gainIndexV1 == value) return;
                _gainIndexV1 = value;
                RaisePropertyChanged(nameof(gainIndexV1));
            }
        }

        public float gainIndexV2
        {
            get => _gainIndexV2;
            set
            {
                if (_gainIndexV2 == value) return;
                _gainIndexV2 = value;
                RaisePropertyChanged(nameof(gainIndexV2));
            }
        }

        public float gainIndexV3
        {
            get => _gainIndexV3;
            set
            {
                if (_gainIndexV3 == value) return;
                _gainIndexV3 = value;
                RaisePropertyChanged(nameof(gainIndexV3));
            }
        }

        public float gainIndexV4
        {
            get => _gainIndexV4;
            set
            {
                if (_gainIndexV4 == value) return;
                _gainIndexV4 = value;
                RaisePropertyChanged(nameof(gainIndexV4));
            }
        }

        public float gainIndexV5
        {
            get => _gainIndexV5;
            set
            {
                if (_gainIndexV5 == value) return;
                _gainIndexV5 = value;
                RaisePropertyChanged(nameof(gainIndexV5));
            }
        }

        public float gainIndexV6
        {
            get => _gainIndexV6;
            set
            {
                if (_gainIndexV6 == value) return;
                _gainIndexV6 = value;
                RaisePropertyChanged(nameof(gainIndexV6));
            }
        }

        public float gainIndexV7
        {
            get => _gainIndexV7;
            set
            {
                if (_gainIndexV7 == value) return;
                _gainIndexV7 = value;
                RaisePropertyChanged(nameof(gainIndexV7));
            }
        }

        public ushort PtsaColorThreshold100 { get => _ptsaColorThreshold100; set => SetProperty(ref _ptsaColorThreshold100, value); }
        #endregion


        #region Ptsa2 Command
        public ReactiveCommand Ptsa2ReadCommand { get => _ptsa2ReadCommand; set => SetProperty(ref _ptsa2ReadCommand, value); }

        public ReactiveCommand Ptsa2WriteCommand { get => _ptsa2WriteCommand; set => SetProperty(ref _ptsa2WriteCommand, value); }
        #endregion

        /// <summary>
        /// Solution value used by Ptsa2SetCompensationPGA200; each PGA step below has its own
        /// solution field and command.
        /// </summary>
        public float Ptsa2Solution200PGA { get => _ptsa2Solution200PGA; set => SetProperty(ref _ptsa2Solution200PGA, value); }

        public ReactiveCommand Ptsa2Set200PGACommand { get => _ptsa2Set200PGACommand; set => SetProperty(ref _ptsa2Set200PGACommand, value); }
        public float Ptsa2Solution100PGA { get => _ptsa2Solution100PGA; set => SetProperty(ref _ptsa2Solution100PGA, value); }
        public ReactiveCommand Ptsa2Set100PGACommand { get => _ptsa2Set100PGACommand; set => SetProperty(ref _ptsa2Set100PGACommand, value); }

        public float Ptsa2Solution50PGA { get => _ptsa2Solution50PGA; set => SetProperty(ref _ptsa2Solution50PGA, value); }
        public ReactiveCommand Ptsa2Set50PGACommand { get => _ptsa2Set50PGACommand; set => SetProperty(ref _ptsa2Set50PGACommand, value); }
        public float Ptsa2Solution20PGA { get => _ptsa2Solution20PGA; set => SetProperty(ref _ptsa2Solution20PGA, value); }
        public ReactiveCommand Ptsa2Set20PGACommand { get => _ptsa2Set20PGACommand; set => SetProperty(ref _ptsa2Set20PGACommand, value); }

        public float Ptsa2Solution10PGA { get => _ptsa2Solution10PGA; set => SetProperty(ref _ptsa2Solution10PGA, value); }
        public ReactiveCommand Ptsa2Set10PGACommand { get => _ptsa2Set10PGACommand; set => SetProperty(ref _ptsa2Set10PGACommand, value); }

        public float Ptsa2Solution5PGA { get => _ptsa2Solution5PGA; set => SetProperty(ref _ptsa2Solution5PGA, value); }

        public ReactiveCommand Ptsa2Set5PGACommand { get => _ptsa2Set5PGACommand; set => SetProperty(ref _ptsa2Set5PGACommand, value); }

        /// <summary>
        /// Set by GetSystemParameters for hard version 1.5 and above; this class does not read
        /// them.
        /// </summary>
        public bool IsOldCal { get => _isOldCal; set => SetProperty(ref _isOldCal, value); }

        public bool IsNewCal { get => _isNewCal; set => SetProperty(ref _isNewCal, value); }

        /// <summary>
        /// Forty advanced calibration registers from the last read, kept for PtsaSaveInfo; each
        /// read overwrites all forty.
        /// </summary>
        public ushort[] PtsaAdvCalData = new ushort[40];
        /// <summary>
        /// Ten values copied into the PTSA save record; this class does not fill them.
        /// </summary>
        public float[] PtsaRereadValue = new float[10];

        // SP710背光电流调整
        public ReactiveCommand PtsaGetCurCommand { get => _ptsaGetCurCommand; set => SetProperty(ref _ptsaGetCurCommand, value); }
        public ReactiveCommand PtsaSetCurCommand { get => _ptsaSetCurCommand; set => SetProperty(ref _ptsaSetCurCommand, value); }


        public ReactiveCommand PtsaPCAutoCurCommand { get => _ptsaPCAutoCurCommand; set => SetProperty(ref _ptsaPCAutoCurCommand, value); }

        public ReactiveCommand PtsaStopPCAutoCurCommand { get => _ptsaStopPCAutoCurCommand; set => SetProperty(ref _ptsaStopPCAutoCurCommand, value); }

        /// <summary>
        /// Start current for the T365 PC search; the loop does not run when it is 65535.
        /// </summary>
        public ushort PtsatAutoT365Start { get => _PtsatAutoT365Start; set => SetProperty(ref _PtsatAutoT365Start, value); }

        /// <summary>
        /// Step for the T365 PC search; 0 would repeat the same current until the flag stops it or
        /// AD falls in range.
        /// </summary>
        public ushort PtsatAutoT365Step { get => _PtsatAutoT365Step; set => SetProperty(ref _PtsatAutoT365Step, value); }

        public ushort PtsatAutoT365Max { get => _PtsatAutoT365Max; set => SetProperty(ref _PtsatAutoT365Max, value); }

        public ushort PtsatAutoT365Min { get => _PtsatAutoT365Min; set => SetProperty(ref _PtsatAutoT365Min, value); }

        public ushort PtsatAutoS365Start { get => _PtsatAutoS365Start; set => SetProperty(ref _PtsatAutoS365Start, value); }

        public ushort PtsatAutoS365Step { get => _PtsatAutoS365Step; set => SetProperty(ref _PtsatAutoS365Step, value); }

        public ushort PtsatAutoS365Max { get => _PtsatAutoS365Max; set => SetProperty(ref _PtsatAutoS365Max, value); }

        public ushort PtsatAutoS365Min { get => _PtsatAutoS365Min; set => SetProperty(ref _PtsatAutoS365Min, value); }

        public ushort PtsatAutoT420Start { get => _PtsatAutoT420Start; set => SetProperty(ref _PtsatAutoT420Start, value); }

        public ushort PtsatAutoT420Step { get => _PtsatAutoT420Step; set => SetProperty(ref _PtsatAutoT420Step, value); }

        public ushort PtsatAutoT420Max { get => _PtsatAutoT420Max; set => SetProperty(ref _PtsatAutoT420Max, value); }

        public ushort PtsatAutoT420Min { get => _PtsatAutoT420Min; set => SetProperty(ref _PtsatAutoT420Min, value); }

        public ushort PtsatAutoS420Start { get => _PtsatAutoS420Start; set => SetProperty(ref _PtsatAutoS420Start, value); }

        public ushort PtsatAutoS420Step { get => _PtsatAutoS420Step; set => SetProperty(ref _PtsatAutoS420Step, value); }

        public ushort PtsatAutoS420Max { get => _PtsatAutoS420Max; set => SetProperty(ref _PtsatAutoS420Max, value); }

        public ushort PtsatAutoS420Min { get => _PtsatAutoS420Min; set => SetProperty(ref _PtsatAutoS420Min, value); }

        /// <summary>
        /// Device-side auto-current window for T365, exchanged through PtsaAutoReadPara and
        /// PtsaAutoWritePara.
        /// </summary>
        public ushort PtsaAutoT365Min { get => _PtsaAutoT365Min; set => SetProperty(ref _PtsaAutoT365Min, value); }

        public ushort PtsaAutoT365Max { get => _PtsaAutoT365Max; set => SetProperty(ref _PtsaAutoT365Max, value); }

        public ushort PtsaAutoS365Min { get => _PtsaAutoS365Min; set => SetProperty(ref _PtsaAutoS365Min, value); }

        public ushort PtsaAutoS365Max { get => _PtsaAutoS365Max; set => SetProperty(ref _PtsaAutoS365Max, value); }

        public ushort PtsaAutoT420Min { get => _PtsaAutoT420Min; set => SetProperty(ref _PtsaAutoT420Min, value); }

        public ushort PtsaAutoT420Max { get => _PtsaAutoT420Max; set => SetProperty(ref _PtsaAutoT420Max, value); }

        public ushort PtsaAutoS420Min { get => _PtsaAutoS420Min; set => SetProperty(ref _PtsaAutoS420Min, value); }

        public ushort PtsaAutoS420Max { get => _PtsaAutoS420Max; set => SetProperty(ref _PtsaAutoS420Max, value); }
        public ReactiveCommand PtsaAutoReadCommand { get => _ptsaAutoReadCommand; set => SetProperty(ref _ptsaAutoReadCommand, value); }

        public ReactiveCommand PtsaAutoWriteCommand { get => _ptsaAutoWriteCommand; set => SetProperty(ref _ptsaAutoWriteCommand, value); }

        public ReactiveCommand PtsatMeasureDICommand { get => _ptsatMeasureDICommand; set => SetProperty(ref _ptsatMeasureDICommand, value); }

        public ReactiveCommand PtsatMeasure100Command { get => _ptsatMeasure100Command; set => SetProperty(ref _ptsatMeasure100Command, value); }

        public ReactiveCommand PtsatMeasureNO8Command { get => _ptsatMeasureNO8Command; set => SetProperty(ref _ptsatMeasureNO8Command, value); }

        public ReactiveCommand PtsaCalibrateCommand { get => _ptsaCalibrateCommand; set => SetProperty(ref _ptsaCalibrateCommand, value); }

        public ReactiveCommand PtsaWriteSlopeCommand { get => _ptsaWriteSlopeCommand; set => SetProperty(ref _ptsaWriteSlopeCommand, value); }

        public ReactiveCommand PtsatCaculateT1Command { get => _ptsatCaculateT1Command; set => SetProperty(ref _ptsatCaculateT1Command, value); }

        public ReactiveCommand PtsatCaculateT2Command { get => _ptsatCaculateT2Command; set => SetProperty(ref _ptsatCaculateT2Command, value); }

        public ReactiveCommand PtsatWriteT1Command { get => _ptsatWriteT1Command; set => SetProperty(ref _ptsatWriteT1Command, value); }

        /// <summary>
        /// Target concentration of the NO.8 solution for the t1 and t2 calculations; values of zero
        /// or less are replaced with 100 when used.
        /// </summary>
        public float PtsaNO8Value { get { return _PtsaNO8Value; } set { if (_PtsaNO8Value == value) return; _PtsaNO8Value = value; RaisePropertyChanged(nameof(PtsaNO8Value)); } }

        /// <summary>
        /// Target concentration of the slope calibration solution; PtsaCalibrate multiplies the
        /// ratio expression by it.
        /// </summary>
        public float PtsaSoValue { get { return _PtsaSoValue; } set { if (_PtsaSoValue == value) return; _PtsaSoValue = value; RaisePropertyChanged(nameof(PtsaSoValue)); } }

        #region fluorescein
        /// <summary>
        /// Old-layout low-range slope, index 0 of the fluorescein block's slope array.
        /// </summary>
        public float FluoresceinLowSlope { get => _fluoresceinLowSlope; set => SetProperty(ref _fluoresceinLowSlope, value); }

        public float FluoresceinLowOffset { get => _fluoresceinLowOffset; set => SetProperty(ref _fluoresceinLowOffset, value); }

        public ushort FluoresceinLowDi { get => _fluoresceinLowDi; set => SetProperty(ref _fluoresceinLowDi, value); }

        public ushort FluoresceinLowMin { get => _fluoresceinLowMin; set => SetProperty(ref _fluoresceinLowMin, value); }

        public ushort FluoresceinLowMax { get => _fluoresceinLowMax; set => SetProperty(ref _fluoresceinLowMax, value); }

        public ushort FluoresceinChangeLimitLow { get => _fluoresceinChangeLimitLow; set => SetProperty(ref _fluoresceinChangeLimitLow, value); }

        public float FluoresceinMidSlope { get => _fluoresceinMidSlope; set => SetProperty(ref _fluoresceinMidSlope, value); }

        public float FluoresceinMidOffset { get => _fluoresceinMidOffset; set => SetProperty(ref _fluoresceinMidOffset, value); }

        public ushort FluoresceinMidDi { get => _fluoresceinMidDi; set => SetProperty(ref _fluoresceinMidDi, value); }

        public ushort FluoresceinMidMin { get => _fluoresceinMidMin; set => SetProperty(ref _fluoresceinMidMin, value); }

        public ushort FluoresceinMidMax { get => _fluoresceinMidMax; set => SetProperty(ref _fluoresceinMidMax, value); }

        public ushort FluoresceinChangeLimitMid { get => _fluoresceinChangeLimitMid; set => SetProperty(ref _fluoresceinChangeLimitMid, value); }

        public float FluoresceinHighSlope { get => _fluoresceinHighSlope; set => SetProperty(ref _fluoresceinHighSlope, value); }

        public float FluoresceinHighOffset { get => _fluoresceinHighOffset; set => SetProperty(ref _fluoresceinHighOffset, value); }

        public ushort FluoresceinHighDi { get => _fluoresceinHighDi; set => SetProperty(ref _fluoresceinHighDi, value); }

        public ushort FluoresceinHighMin { get => _fluoresceinHighMin; set => SetProperty(ref _fluoresceinHighMin, value); }

        public ushort FluoresceinHighMax { get => _fluoresceinHighMax; set => SetProperty(ref _fluoresceinHighMax, value); }

        public ushort FluoresceinChangeLimitHigh { get => _fluoresceinChangeLimitHigh; set => SetProperty(ref _fluoresceinChangeLimitHigh, value); }

        /// <summary>
        /// Fluorescein name in the shared name-config block, written by both old-layout writers.
        /// </summary>
        public string FlcnName { get => _FlcnName; set => SetProperty(ref _FlcnName, value); }

        public float FlcnFactor { get => _FlcnFactor; set => SetProperty(ref _FlcnFactor, value); }

        public int FlcnNameFlagIndex { get => _FlcnNameFlagIndex; set => SetProperty(ref _FlcnNameFlagIndex, value); }

        /// <summary>
        /// New-layout fluorescein name, converted to a 16-character field on write.
        /// </summary>
        public string FluoresceinName { get => _fluoresceinName; set => SetProperty(ref _fluoresceinName, value); }

        public float FluoresceinRatio { get => _fluoresceinRatio; set => SetProperty(ref _fluoresceinRatio, value); }

        public float FluoresceinSlope0 { get => _fluoresceinSlope0; set => SetProperty(ref _fluoresceinSlope0, value); }

        public float FluoresceinSlope1 { get => _fluoresceinSlope1; set => SetProperty(ref _fluoresceinSlope1, value); }

        public float FluoresceinSlope2 { get => _fluoresceinSlope2; set => SetProperty(ref _fluoresceinSlope2, value); }

        public float FluoresceinOffset0 { get => _fluoresceinOffset0; set => SetProperty(ref _fluoresceinOffset0, value); }

        public float FluoresceinOffset1 { get => _fluoresceinOffset1; set => SetProperty(ref _fluoresceinOffset1, value); }

        public float FluoresceinOffset2 { get => _fluoresceinOffset2; set => SetProperty(ref _fluoresceinOffset2, value); }

        public ushort Fluoresceins470Di0 { get => _fluoresceins470Di0; set => SetProperty(ref _fluoresceins470Di0, value); }

        public ushort Fluoresceins470Di1 { get => _fluoresceins470Di1; set => SetProperty(ref _fluoresceins470Di1, value); }

        public ushort Fluoresceins470Di2 { get => _fluoresceins470Di2; set => SetProperty(ref _fluoresceins470Di2, value); }

        public ushort FluoresceincS470Low { get => _fluoresceincS470Low; set => SetProperty(ref _fluoresceincS470Low, value); }

        public ushort FluoresceincS470Mid { get => _fluoresceincS470Mid; set => SetProperty(ref _fluoresceincS470Mid, value); }

        public ushort FluoresceincS470High { get => _fluoresceincS470High; set => SetProperty(ref _fluoresceincS470High, value); }

        public ushort FluoresceinLowAutoMin { get => _fluoresceinLowAutoMin; set => SetProperty(ref _fluoresceinLowAutoMin, value); }

        public ushort FluoresceinLowAutoMax { get => _fluoresceinLowAutoMax; set => SetProperty(ref _fluoresceinLowAutoMax, value); }

        public ushort FluoresceinMidAutoMin { get => _fluoresceinMidAutoMin; set => SetProperty(ref _fluoresceinMidAutoMin, value); }

        public ushort FluoresceinMidAutoMax { get => _fluoresceinMidAutoMax; set => SetProperty(ref _fluoresceinMidAutoMax, value); }

        public ushort FluoresceinHighAutoMin { get => _fluoresceinHighAutoMin; set => SetProperty(ref _fluoresceinHighAutoMin, value); }

        public ushort FluoresceinHighAutoMax { get => _fluoresceinHighAutoMax; set => SetProperty(ref _fluoresceinHighAutoMax, value); }
        #endregion

        /// <summary>
        /// Hidden for TCP devices so the upgrade controls are not offered; no boot view model
        /// exists then.
        /// </summary>
        public Visibility isSupportUprage { get => _isSupportUprage; set => SetProperty(ref _isSupportUprage, value); }

        /// <summary>
        /// Text for the work status: either the master's raw reply or the text set after a
        /// successful mode switch.
        /// </summary>
        public string WorkStatus { get => _workStatus; set => SetProperty(ref _workStatus, value); }

        /// <summary>
        /// Running log of all actions on this page; every append replaces the whole string and goes
        /// through SetProperty.
        /// </summary>
        public string Message { get => _message; set => SetProperty(ref _message, value); }

        public ReactiveCommand SP380ParaSaveCommand { get => _SP380ParaSaveCommand; set => SetProperty(ref _SP380ParaSaveCommand, value); }
        #endregion
    }
}
