/*
 * Runs a factory tab that talks to one device over Modbus RTU. Each ReactiveCommand built in the
 * constructor calls an async method here. That method sends a request through _sfcMaster, copies
 * the reply into bindable properties and appends a line to Message, which is the tab's running
 * log. Reads refill the parameter objects (SysPara, PAHPara, PAHPara2, TurbPara, pHModuleSys,
 * pHModulePara) and their flattened properties, and writes rebuild or update those objects from
 * the properties before sending them. OnLoaded and ParaSaveAsCsv read the system parameters first,
 * because the software version found there gates the pH/ORP reads through CompareVersions. The
 * calibration helpers (advanced PTSA fit, t1 search, current sweep, per-PGA compensation) chain
 * the same read, write and measure calls in a fixed order.
 */
using Modbus.Utility;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using torsaTix.Core;
using torsaTix.Model;
using torsaTix.Modbus;
using ReactiveUI;

using torsaTix.Mldp;

namespace torsaTix.PC.ViewModels
{
    /// <summary>
    /// Derives from ModebusDeviceTabCsvViewModel, which supplies ModbusRtuMaster, ProductId,
    /// RaisePropertyChanged and the CsvHM1700ParaSave and CsvPtsaInfoSave helpers used below.
    /// Nearly every public property follows one pattern: a private backing field, plus a setter
    /// that returns early on an equal value and otherwise raises a change notification.
    /// </summary>
    class HM1700FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        /// <summary>
        /// This is the base class's master cast to the richer SP700 master type, and every device
        /// call goes through it. It is null when the base master is some other type. The methods
        /// that test for null then return false or do nothing, so the tab stays inert instead of
        /// throwing.
        /// </summary>
        private SP700ModbusRtuMaster _sfcMaster;
        /// <summary>
        /// One-shot guard for OnLoaded. It is set before any await, so a second Loaded event that
        /// arrives while the first load is still running does not start a parallel read sequence.
        /// </summary>
        private bool _loaded;

        private string _Message;
        private int _TableIndex;
        private string _WorkStatus;
        private ReactiveCommand _SetWorkStatusCommand;
        private ReactiveCommand _GetWorkStatusCommand;
        private ReactiveCommand _SysSetSerialCommand;
        private ReactiveCommand _SysSetHardVersionCommand;
        private ReactiveCommand _SysSetDeviceNameCommand;
        private ReactiveCommand _SysReadCommand;
        private ReactiveCommand _SysFactoryDefaultCommand;
        private ReactiveCommand _SetPowerOffTimeCommand;
        private ReactiveCommand _SetScreenOffTimeCommand;
        private ReactiveCommand _SetPNCommand;
        private ReactiveCommand _SetPN710Command;
        private ReactiveCommand _SetPN710BCommand;
        private ReactiveCommand _SetPN710USCommand;
        private ReactiveCommand _SetPN710BUSCommand;
        private ReactiveCommand _SetPN710CACommand;
        private ReactiveCommand _SetPN710BCACommand;
        private ReactiveCommand _SysRestartBTLECommand;
        private ReactiveCommand _EnableFlcnCommand;
        private ReactiveCommand _DisableFlcnCommand;

        /// <summary>
        /// These status words come from the last system read. They are plain public fields without
        /// change notification, so a binding on them only sees a value present when the binding was
        /// first evaluated.
        /// </summary>
        public ushort SysRunStatus;
        public ushort SysCommStatus;
        public ushort SysCalibStatus;
        public ushort SysConfigStatus;
        private uint _SysProductNumber;
        private string _SysDeviceName;
        private string _SysSerial;
        private string _SysHardVersion;
        private string _SysSoftVersion;
        public ushort SysIsBrarelia;
        private ushort _PowerOffTime;
        private ushort _ScreenOffTime;
        private bool _IsSP700Enable;
        private bool _IsSP700BEnable;
        private string _FluoresceinStatus;
        private int _PNIndex;
        private ReactiveCommand _ParaSaveAsCsvCommand;

        private float _Ptsat1Start;
        private float _Ptsat1Step;
        private float _Ptsat1Max;
        private float _Ptsat1Min;
        private float _PtsaEndPointMax;
        private float _PtsaEndPointMin;
        private ReactiveCommand _PtsaT1AutoSetCommand;
        private ReactiveCommand _PtsaReadCommand;
        private ReactiveCommand _PtsaWriteCommand;
        private ReactiveCommand _PtsaAutoCurrentCommand;
        private ReactiveCommand _PtsaReadAdCommand;
        private ReactiveCommand _PtsaAdvCalCommand;
        private ReactiveCommand _PtsaAdvCalReadCommand;
        private ReactiveCommand _PtsaAdvCaculateCommand;
        private ReactiveCommand _PtsaAdvCaculateNewCommand;
        private ReactiveCommand _PtsaAdvCalWriteCommand;
        private ReactiveCommand _PtsaRereadCommand;
        private ReactiveCommand _PtsaShowRereadValueCommand;
        /// <summary>
        /// Staging area for the advanced calibration fit. PtsaAdvCalCaculate and
        /// PtsaAdvCalCaculateNew store an accepted fit here, and PtsaAdvCalWrite later copies it
        /// into PtsaSlope, PtsaT1 and PtsaT2 before writing to the device.
        /// </summary>
        public float PtsaAdvT1;
        public float PtsaAdvT2;
        public float PtsaAdvSlope;
        private ushort _PtsaAdvCalNum;
        private bool _PtsaAdvWriteEnable;
        private ushort _PtsaRereadNum;
        private float _PtsaSlope;
        private float _PtsaT1;
        private float _PtsaT2;
        private ushort _Ptsat365d;
        private ushort _Ptsas365d;
        private ushort _Ptsat420d;
        private ushort _Ptsas420d;
        private ushort _PtsaT365Di;
        private ushort _PtsaS365Di;
        private ushort _PtsaT420Di;
        private ushort _PtsaS420Di;
        private ushort _PtsacT365;
        private ushort _PtsacS365;
        private ushort _PtsacT420;
        private ushort _PtsacS420;
        private ushort _PtsaSolution;
        private float _PtsaMinValue;
        private float _PtsaMaxValue;
        private float _PtsaColorThreshold;
        private float _PtsaTurbThreshold;
        private string _PtsaProductName;
        private float _PtsaProductFactor;
        private ushort _PtsaCalResult;
        private ushort _PtsaS365SwitchGate;
        private float _Ptsas365dOff;
        private ReactiveCommand _PtsaMeasureCommand;
        private ReactiveCommand _PtsaCalZeroCommand;
        private ReactiveCommand _PtsaSetCalSolutionCommand;
        private ReactiveCommand _PtsaReadCalSolutionCommand;
        private ReactiveCommand _PtsaParaSaveCommand;
        private float _PtsaCalSolution;
        private bool _IsOldCal;
        private bool _IsNewCal;
        /// <summary>
        /// PtsaCalInfo holds the text for the last CalResult code seen by GetPtsaParameters.
        /// PtsaAdvCalRsd holds the last fit residual. Both are plain fields that feed PtsaSaveInfo
        /// and raise no change notification.
        /// </summary>
        public string PtsaCalInfo;
        public double PtsaAdvCalRsd;
        private string _PtsaRunStatus;
        private ReactiveCommand _PtsaEnableCommand;
        private ReactiveCommand _PtsaADTestCommand;
        private ushort _PtsaCurrentStart;
        private ushort _PtsaCurrentStep;
        private ReactiveCommand _Ptsa2ReadCommand;
        private ReactiveCommand _Ptsa2WriteCommand;
        /// <summary>
        /// These eight values mirror PAHPara2.originScmp[0..7]. _PTSA2CompensationSet pairs slot
        /// 0..7 with PGA 1, 2, 5, 10, 20, 50, 100 and 200, so slot 5 belongs to PGA 50.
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
        /// These mirror PAHPara2.gainIndexV[0..7]. They are read and written back unchanged
        /// alongside the compensation slots. Nothing in this class computes them.
        /// </summary>
        private float _gainIndexV0;
        private float _gainIndexV1;
        private float _gainIndexV2;
        private float _gainIndexV3;
        private float _gainIndexV4;
        private float _gainIndexV5;
        private float _gainIndexV6;
        private float _gainIndexV7;
        /// <summary>
        /// Target solution values typed in for each PGA level. Each one is passed as the solution
        /// argument of _PTSA2CompensationSet by its matching Ptsa2SetCompensationPGA wrapper.
        /// </summary>
        private float _Ptsa2Solution200PGA;
        private ReactiveCommand _Ptsa2Set200PGACommand;
        private float _Ptsa2Solution100PGA;
        private ReactiveCommand _Ptsa2Set100PGACommand;
        private float _Ptsa2Solution50PGA;
        private ReactiveCommand _Ptsa2Set50PGACommand;
        private float _Ptsa2Solution20PGA;
        private ReactiveCommand _Ptsa2Set20PGACommand;
        private float _Ptsa2Solution10PGA;
        private ReactiveCommand _Ptsa2Set10PGACommand;
        private float _Ptsa2Solution5PGA;
        private ReactiveCommand _Ptsa2Set5PGACommand;
        private ReactiveCommand _PtsaStartTestCommand;
        private ReactiveCommand _PtsaReadTestCommand;

        /// <summary>
        /// Turbidity values come in low, mid and high triples that map to index 0, 1 and 2 of the
        /// arrays in HM1700TurbidityParameter. TurbReadParameters and TurbWriteParameters keep that
        /// order.
        /// </summary>
        private float _TurbCalSolutionLow;
        private float _TurbCalSolutionMid;
        private float _TurbCalSolutionHigh;
        private float _TurbMaxValue;
        private ushort _Turbs470PGA;
        public ushort TurbRsv1;
        private float _TurbSlopeLow;
        private float _TurbSlopeMid;
        private float _TurbSlopeHigh;
        private float _TurbOffsetLow;
        private float _TurbOffsetMid;
        private float _TurbOffsetHigh;
        private ushort _Turbs470DILow;
        private ushort _Turbs470DIMid;
        private ushort _Turbs470DIHigh;
        private ushort _TurbCS470Low;
        private ushort _TurbCS470Mid;
        private ushort _TurbCS470High;
        private ushort _TurbAutoMinLow;
        private ushort _TurbAutoMaxLow;
        private ushort _TurbAutoMinMid;
        private ushort _TurbAutoMaxMid;
        private ushort _TurbAutoMinHigh;
        private ushort _TurbAutoMaxHigh;
        private ReactiveCommand _TurbReadADLow;
        private ReactiveCommand _TurbAutoLowCommand;
        private ReactiveCommand _TurbReadCommand;
        private ReactiveCommand _TurbWriteCommand;

        private ReactiveCommand _pHORPReadCommand;
        private ReactiveCommand _pHORPWriteCommand;
        private ReactiveCommand _pHORPRestoreParaCommand;
        private ReactiveCommand _pHORPReadTestDataCommand;
        private ReactiveCommand _pHORPWritePNCommand;
        private uint _pHORModelPN;
        private float _pHAcidSlope;
        private float _pHAcidIntercept;
        private float _pHBaseSlope;
        private float _pHBaseIntercept;
        private float _OrpSlope;
        private float _OrpSolution;
        private float _pH7Voltage;
        private string _pHORPSerial;
        private string _WirelessBaundMac;
        private float _pHStableLimit;
        private ReactiveCommand _CalibratepHCommand;
        private ReactiveCommand _MeasurepHCommand;
        private ushort _OrpCalibSolution;
        private ReactiveCommand _SetOrpCalSolutionCommand;
        private ReactiveCommand _CalibrateORPCommand;
        private ReactiveCommand _MeasureORPCommand;

        /// <summary>
        /// These are the pH/ORP module's own status words, filled by pHModuleGetSystemParameters.
        /// Like the main unit's status fields, they are plain fields without notification.
        /// </summary>
        public ushort pHModuleSysRunStatus;
        public ushort pHModuleSysCommStatus;
        public ushort pHModuleSysCalibStatus;
        public ushort pHModuleSysConfigStatus;
        private uint _pHModuleSysProductNumber;
        private string _pHModuleSysDeviceName;
        private string _pHModuleSysSerial;
        private string _pHModuleSysHardVersion;
        private string _pHModuleSysSoftVersion;
        public ushort pHModuleSysIsBrarelia;
        public uint pHModuleTimeStamp;
        private float _pHModulepHAcidSlope;
        private float _pHModulepHAcidIntercept;
        private float _pHModulepHBaseSlope;
        private float _pHModulepHBaseIntercept;
        private float _pHModuleOrpSlope;
        private float _pHModuleOrpSolution;
        private float _pHModulepH7Voltage;
        private float _pHModulepH7CalibVoltage;
        private float _pHModulepH4CalibVoltage;
        private float _pHModulepH10CalibVoltage;
        private ushort _pHModuleBTLEConfigFlag;
        private ushort _pHModuleBatteryLowVoltage10;
        private float _pHModuleTempRtdCurrent;
        private float _pHModuleTempR0;
        private float _pHModuleTempRtda;
        public ushort pHModuleBTLEWorkMode;
        public ushort pHModuleBatteryVoltage;
        private uint _pHModuleRunTimeSec;
        private float _pHModuleBattery;
        private ReactiveCommand _pHModuleSysReadCommand;
        private ReactiveCommand _pHModuleParaReadCommand;

        /// <summary>
        /// These hold the last object returned by each read, or the last object built by a write.
        /// ParaSaveAsCsv exports them directly. A failed read sets the matching field to null until
        /// the next successful read.
        /// </summary>
        public SysParameter SysPara = new SysParameter();
        public SP700PtsaParameter PAHPara = new SP700PtsaParameter();
        public SP710PtsaParameter2 PAHPara2 = new SP710PtsaParameter2();
        public SysParameter pHModuleSys = new SysParameter();
        public SP700WirlesspHOrpModelParameter pHModulePara = new SP700WirlesspHOrpModelParameter();
        public HM1700TurbidityParameter TurbPara = new HM1700TurbidityParameter();

        /// <summary>
        /// Copy of SysPara.Rsv, filled element by element in GetSystemParameters. The loop runs
        /// over SysPara.Rsv.Length, so it expects Rsv to have no more than the seven entries
        /// allocated here.
        /// </summary>
        public ushort[] SysRsv = new ushort[7];
        /// <summary>
        /// Ten calibration points of four words each (T365, S365, T420, S420). This matches the ten
        /// PtsaAdvCal slots. PtsaReadAdvCalResult and the two fit methods fill it, and PtsaSaveInfo
        /// exports it.
        /// </summary>
        public ushort[] PtsaAdvCalData = new ushort[40];
        /// <summary>
        /// Ring buffer of the last ten PtsaReread results, indexed by PtsaRereadNum. Slots that
        /// were never written stay 0 and are still listed by PtsaShowRereadValue and exported by
        /// PtsaSaveInfo.
        /// </summary>
        public float[] PtsaRereadValue = new float[10];
        /// <summary>
        /// Low, mid and high change limits, copied to and from TurbPara.ChangeLimit[0..2]. They
        /// have no bindable property wrapper.
        /// </summary>
        public ushort[] TurbChangeLimit = new ushort[3];
        public ushort[] TurbRsv = new ushort[2];

        public ushort[] pHModuleSysRsv = new ushort[7];

        /// <summary>
        /// Only wires commands and sets a few defaults. All device reads wait until OnLoaded, so
        /// building the view model does no I/O.
        /// </summary>
        public HM1700FactoryViewModel(ModbusRtuDevice device, torsaTix.Model.ProductId id)
            : base("Factory", device, id)
        {

            // The as-cast yields null rather than throwing when the master is not an
            // SP700ModbusRtuMaster. See _sfcMaster.
            _sfcMaster = ModbusRtuMaster as SP700ModbusRtuMaster;

            // CreateFromTask<string> passes the view's command parameter into the method, as
            // SetWorkStatus and CalibratepH expect. CreateFromTask<bool> on parameterless methods
            // only sets the command's result type to the method's success flag.
            SysRestartBTLECommand = ReactiveCommand.CreateFromTask(RebootBTLEModel);
            // System
            SetWorkStatusCommand = ReactiveCommand.CreateFromTask<string>(SetWorkStatus);
            GetWorkStatusCommand = ReactiveCommand.CreateFromTask(GetWorkStatus);

            // System
            SysReadCommand = ReactiveCommand.CreateFromTask<bool>(GetSystemParameters);
            SysSetSerialCommand = ReactiveCommand.CreateFromTask(SetSystemSerial);
            SysSetHardVersionCommand = ReactiveCommand.CreateFromTask<bool>(SetSystemHardversion);
            SysSetDeviceNameCommand = ReactiveCommand.CreateFromTask<bool>(SetSystemDeviceName);
            SetPowerOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysPowerOffTime);
            SetScreenOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysScreenOffTime);
            SysFactoryDefaultCommand = ReactiveCommand.CreateFromTask(SetFactoryDefault);

            ParaSaveAsCsvCommand = ReactiveCommand.CreateFromTask<bool>(ParaSaveAsCsv);

            // PTSA
            PtsaReadCommand = ReactiveCommand.CreateFromTask<bool>(GetPtsaParameters);
            PtsaWriteCommand = ReactiveCommand.CreateFromTask<bool>(SetPtsaParameters);
            PtsaAutoCurrentCommand = ReactiveCommand.CreateFromTask(PtsaAutoCurrent);
            PtsaReadAdCommand = ReactiveCommand.CreateFromTask<bool>(PtsaReadAD);
            PtsaAdvCalCommand = ReactiveCommand.CreateFromTask(PtsaAdvCal);
            PtsaAdvCalReadCommand = ReactiveCommand.CreateFromTask(PtsaReadAdvCalResult);
            PtsaAdvCaculateCommand = ReactiveCommand.CreateFromTask(PtsaAdvCalCaculate);
            PtsaAdvCaculateNewCommand = ReactiveCommand.CreateFromTask(PtsaAdvCalCaculateNew);
            PtsaAdvCalWriteCommand = ReactiveCommand.CreateFromTask(PtsaAdvCalWrite);
            PtsaMeasureCommand = ReactiveCommand.CreateFromTask<bool>(PtsaReadValue);
            
            PtsaCalZeroCommand = ReactiveCommand.CreateFromTask(PtsaReadCalZeroValue);
            PtsaSetCalSolutionCommand = ReactiveCommand.CreateFromTask(PtsaSetCalSolution);
            PtsaReadCalSolutionCommand = ReactiveCommand.CreateFromTask(PtsaReadCalSolution);
            
            PtsaRereadCommand = ReactiveCommand.CreateFromTask(PtsaReread);
            // ReactiveCommand.Create is used for the two synchronous methods. PtsaShowRereadValue
            // and PtsaSaveInfo only format cached values and write files, so they need no task
            // wrapper.
            PtsaShowRereadValueCommand = ReactiveCommand.Create(PtsaShowRereadValue);
            PtsaParaSaveCommand = ReactiveCommand.Create(PtsaSaveInfo);
            PtsaEnableCommand = ReactiveCommand.CreateFromTask<bool>(PtsaEnable);

            // For Test
            PtsaRunStatus = "StartPtsa";
            PtsaADTestCommand = ReactiveCommand.CreateFromTask<bool>(PtsaADTest);
            // Default sweep step for PtsaADTest. With PtsaCurrentStart at 0 this gives (4095 - 0)
            // / 20 = 204 sweep points, with currents 20, 40, up to 4080.
            PtsaCurrentStep = 20;

            PtsaT1AutoSetCommand = ReactiveCommand.CreateFromTask(PtsaAutoSetT1);

            PtsaStartTestCommand = ReactiveCommand.CreateFromTask(PtsaTestStart);
            PtsaReadTestCommand = ReactiveCommand.CreateFromTask(PtsaReadTestData);

            // PTSA -- New
            Ptsa2ReadCommand = ReactiveCommand.CreateFromTask<bool>(GetPtsaParameters2);
            Ptsa2WriteCommand = ReactiveCommand.CreateFromTask<bool>(SetPtsaParameters2);
            // Each wrapper passes its own solution and a fixed slot index: 200 maps to 7, 100 to
            // 6, 50 to 5, 20 to 4, 10 to 3 and 5 to 2. Slots 0 and 1 have no wrapper here.
            Ptsa2Set200PGACommand = ReactiveCommand.CreateFromTask<bool>(Ptsa2SetCompensationPGA200);
            Ptsa2Set100PGACommand = ReactiveCommand.CreateFromTask<bool>(Ptsa2SetCompensationPGA100);
            Ptsa2Set50PGACommand = ReactiveCommand.CreateFromTask<bool>(Ptsa2SetCompensationPGA50);
            Ptsa2Set20PGACommand = ReactiveCommand.CreateFromTask<bool>(Ptsa2SetCompensationPGA20);
            Ptsa2Set10PGACommand = ReactiveCommand.CreateFromTask<bool>(Ptsa2SetCompensationPGA10);
            Ptsa2Set5PGACommand = ReactiveCommand.CreateFromTask<bool>(Ptsa2SetCompensationPGA5);

            // pH/ORP
            pHORPReadCommand = ReactiveCommand.CreateFromTask<bool>(GetpHORPParameters);
            pHORPWriteCommand = ReactiveCommand.CreateFromTask(SetpHORPParameters);
            pHORPRestoreParaCommand = ReactiveCommand.CreateFromTask(RestorepHORPParameters);
            pHORPReadTestDataCommand = ReactiveCommand.CreateFromTask(GetpHTestData);
            pHORPWritePNCommand = ReactiveCommand.CreateFromTask<string>(SetpHOrpModulePN);
            CalibratepHCommand = ReactiveCommand.CreateFromTask<string>(CalibratepH);
            MeasurepHCommand = ReactiveCommand.CreateFromTask(MeasurepH);
            SetOrpCalSolutionCommand = ReactiveCommand.CreateFromTask(SetOrpCalibSolution);
            CalibrateORPCommand = ReactiveCommand.CreateFromTask(CalibrateOrp);
            MeasureORPCommand = ReactiveCommand.CreateFromTask(MeasureOrp);
            pHModuleSysReadCommand = ReactiveCommand.CreateFromTask<bool>(pHModuleGetSystemParameters);
            pHModuleParaReadCommand = ReactiveCommand.CreateFromTask<bool>(pHModuleGetParameters);

            // Turbidity
            TurbReadCommand = ReactiveCommand.CreateFromTask<bool>(TurbReadParameters);
            TurbWriteCommand = ReactiveCommand.CreateFromTask<bool>(TurbWriteParameters);
        }
        /// <summary>
        /// Runs at most once per view-model instance, because of _loaded. It is async void, so
        /// exceptions from the reads are not returned to the caller. Each read step that returns
        /// false ends the sequence, and the later groups stay unread until their own commands are
        /// run.
        /// </summary>
        public async void OnLoaded()
        {
           
            if (!_loaded)
            {
                // Set before the first await, and never cleared on failure. A failed initial load
                // is therefore not retried on a later Loaded event; the read commands must be used
                // instead.
                _loaded = true;
                PtsaAdvWriteEnable = false;
                PtsaAdvCalNum = 0;
                PtsaRereadNum = 0;
                // The work-status read returns nothing, so a failure here only leaves WorkStatus
                // unchanged and does not stop the loading sequence.
                await GetWorkStatus();
                // The system read must come first. It fills SysSoftVersion, which
                // GetpHORPParameters and the gate below pass to CompareVersions. Before it
                // succeeds, SysSoftVersion is null and CompareVersions returns -1.
                if (!await GetSystemParameters())
                {
                    return;
                }
                if (!await GetPtsaParameters())
                {
                    return;
                }
                if (!await GetpHORPParameters())
                {
                    return;
                }
                
                // The module reads run only when the software version is strictly newer than
                // v1.0r268. Per CompareVersions, the version v1.0r269 qualifies, while v1.0r268
                // and v1.0 do not.
                if (CompareVersions(SysSoftVersion, "v1.0r268") > 0)
                {
                    if (!await pHModuleGetParameters())
                    {
                        return;
                    }
                    if (!await pHModuleGetSystemParameters())
                    {
                        return;
                    }
                }
                if (!await TurbReadParameters())
                {
                    return;
                }
                if (!await GetPtsaParameters2())
                {
                    return;
                }
            }
        }     
        
        /// <summary>
        /// Returns the Index-th run of consecutive decimal digits in Version, or -1 when there are
        /// fewer runs. For "v1.0r268", index 0 gives 1, index 1 gives 0, index 2 gives 268 and
        /// index 3 gives -1. Letters and dots only separate runs. Version must not be null, since
        /// its Length is read.
        /// </summary>
        int _GetNumFromVersion(string Version, int Index)
        {
            int CurrentIndex;
            int CurrentParse;
            int Number = 0;
            int IsParsing = 0;
            CurrentIndex = CurrentParse = 0;
           
            for (int i = 0; i < Version.Length; i++)
            {
                if ('0' <= Version[i] && Version[i] <= '9')
                {
                    // Digits are accumulated only while inside the wanted run. For earlier runs
                    // Number stays 0 and is reset at the next separator, so only the selected run
                    // is turned into a value.
                    if (CurrentParse == Index)
                    {
                        Number *= 10;
                        Number += Version[i] - '0';
                    }
                    IsParsing = 1;
                }
                else
                {
                    // A separator closes the current run. If that run was the wanted one, its
                    // value is returned at once; otherwise the run counter advances. A separator
                    // that follows another separator leaves the counter unchanged, so "1..2" still
                    // has only two runs.
                    if (IsParsing != 0)
                    {
                        if (CurrentParse == Index)
                        {
                            return Number;
                        }
                        CurrentParse += 1;
                    }
                    Number = 0;
                    IsParsing = 0;
                }
            }
            // This handles a run that ends the string. "r268" has no separator after 268, so
            // without this check index 2 of "v1.0r268" would wrongly give -1.
            if (IsParsing != 0)
            {
                if (CurrentParse == Index)
                {
                    return Number;
                }
            }
            return -1;
        }

        /// <summary>
        /// Compares two version strings run by run and returns 1, -1 or 0. Missing runs count as 0,
        /// so "1.0" equals "1.0.0". The version "v1.0r269" is greater than "v1.0r268" because the
        /// first difference appears at run 2 (269 &gt; 268).
        /// </summary>
        int CompareVersions(string Version1, string Version2)
        {
            // A null first version is treated as older than anything. This keeps the version-gated
            // reads off before the system parameters have been read.
            if (Version1 == null)
            {
                return -1;
            }
            int i1, i2;
            bool f1, f2;

            int index = 0;
            while (true)
            {
                i1 = _GetNumFromVersion(Version1, index);
                // A missing run becomes 0 with its found-flag cleared. A shorter version can then
                // still compare equal to a longer one whose extra runs are zero.
                if (i1 < 0)
                {
                    f1 = false;
                    i1 = 0;
                }
                else
                {
                    f1 = true;
                }
                i2 = _GetNumFromVersion(Version2, index);
                if (i2 < 0)
                {
                    f2 = false;
                    i2 = 0;
                }
                else
                {
                    f2 = true;
                }
                if (i1 > i2)
                {
                    return 1;
                }
                if (i1 < i2)
                {
                    return -1;
                }
                // The loop ends only when both strings have run out of digit runs with every pair
                // equal. Any difference returns earlier through the two comparisons above.
                if (!f1 && !f2)
                {
                    return 0;
                }
                index += 1;
            }
        }
        #region Common Commands

        /// <summary>
        /// Sends the reboot request and only logs the outcome. The success message tells the
        /// operator to wait a few seconds, but this method does not wait itself.
        /// </summary>
        public async Task RebootBTLEModel()
        {
            if (_sfcMaster == null)
            {
                return;
            }

            if (await _sfcMaster.RebootBTLE() == true)
            {
                Message += Environment.NewLine + "Reboot bluetooth model success!";
                Message += Environment.NewLine + "Please wait for 3~5 seconds!";
            }
            else
            {
                Message += Environment.NewLine + "Reboot bluetooth model failed!";
            }
        }
        
        /// <summary>
        /// Switches the device between work modes using the string passed from the view, then
        /// pushes a matching power-off time. Selecting "factory" sets 300 and any other selection
        /// sets 60. Both values go to the device through SetSysPowerOffTime.
        /// </summary>
        public async Task SetWorkStatus(string selection)
        {
            if (_sfcMaster == null)
            {
                return;
            }

            string result = await _sfcMaster.SetWorkStatus(selection);
            Message += Environment.NewLine + "Set " + selection + "work status " + result;
            // Success is recognised only by the exact reply "OK!". Any other reply logs the result
            // but leaves WorkStatus and PowerOffTime as they were.
            if (result == "OK!")
            {
                if (selection == "factory")
                {
                    WorkStatus = "Factory work status!";
                    PowerOffTime = 300;
                    await SetSysPowerOffTime();
                }
                else
                {
                    WorkStatus = "User work status!";
                    PowerOffTime = 60;
                    await SetSysPowerOffTime();
                }
            }
        }

        /// <summary>
        /// Shows the device's reply text directly as WorkStatus, whatever it is. SetWorkStatus, by
        /// contrast, writes its own fixed wording.
        /// </summary>
        public async Task GetWorkStatus()
        {
            if (_sfcMaster == null)
            {
                return;
            }

            string result = await _sfcMaster.GetWorkStatus();
            WorkStatus = result;
            Message += Environment.NewLine + "Work status: " + result;
        }

        #endregion
        /// <summary>
        /// Asks the device to load its factory defaults. Only on the exact reply "success" does it
        /// re-read work status, system, PTSA and pH/ORP values, so the tab shows the restored
        /// settings. Turbidity, PTSA part 2 and the pH/ORP module values are not re-read here.
        /// </summary>
        public async Task SetFactoryDefault()
        {
            string result = await _sfcMaster.ParamLoadFactoryDefault();
            Message = Message + Environment.NewLine + "Factory Default " + result + "!";
            if (result == "success")
            {
                await GetWorkStatus();
                await GetSystemParameters();
                await GetPtsaParameters();
                await GetpHORPParameters();
            }
        }
        /// <summary>
        /// Re-reads every parameter group from the device, then exports the result. Any unsaved
        /// edits in the bound properties are therefore overwritten by device values before the file
        /// is written. The first failed read returns false and nothing is saved, so a partial
        /// export is never produced.
        /// </summary>
        public async Task<bool> ParaSaveAsCsv()
        {
            if (!await GetSystemParameters())
            {
                return false;
            }
            if (!await GetPtsaParameters())
            {
                return false;
            }
            if (!await GetpHORPParameters())
            {
                return false;
            }
            // Same version gate as OnLoaded, but with the module's system parameters read before
            // its other parameters.
            if (CompareVersions(SysSoftVersion, "v1.0r268") > 0)
            {
                if (!await pHModuleGetSystemParameters())
                {
                    return false;
                }
                if (!await pHModuleGetParameters())
                {
                    return false;
                }
            }
            if (!await TurbReadParameters())
            {
                return false;
            }
            if (!await GetPtsaParameters2())
            {
                return false;
            }
            
            // HM1700FactoryPara
            CsvHM1700Para HM1700Para = new CsvHM1700Para();
            // The export combines scalar system values taken from the properties with the whole
            // parameter objects that the reads above just replaced.
            HM1700Para.PN = SysProductNumber;
            HM1700Para.SN = SysSerial;
            HM1700Para.MAC = _sfcMaster.macAddress;
            // The timestamp is the PC's local time when the export is built, not a time reported
            // by the device.
            HM1700Para.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            HM1700Para.SysDeviceName = SysDeviceName;
            HM1700Para.SysHardVersion = SysHardVersion;
            HM1700Para.SysSoftVersion = SysSoftVersion;
            HM1700Para.PowerOffTime = PowerOffTime;
            HM1700Para.ScreenOffTime = ScreenOffTime;

            HM1700Para.PAHPara = PAHPara;
            HM1700Para.PAHPara2 = PAHPara2;

            HM1700Para.TurbPara = TurbPara;

            HM1700Para.pHModuleSys = pHModuleSys;
            HM1700Para.pHModulePara = pHModulePara;

            // The saved flag is both logged and returned. The command bound in the constructor
            // exposes it as its result.
            bool result = CsvHM1700ParaSave(HM1700Para);
            if (result == false) {
                Message += Environment.NewLine + "Parameters save failed!";
            }
            else{
                Message += Environment.NewLine + "Parameters save success!";
            }
            return result;
        }
        #region System commands
        // Device name
        public async Task<bool> SetSystemDeviceName()
        {
            // Sends the bound device-name text as-is. The next GetSystemParameters shows what the
            // device actually stored.
            string devName = SysDeviceName;

            if (await _sfcMaster.SysSetDeviceName(devName) == true)
            {
                Message += Environment.NewLine + "Set device name success!";
                return true;
            }
            else
            {
                Message += Environment.NewLine + "Set device name failed!";
                return false;
            }
        }

        // Serial
        public async Task SetSystemSerial()
        {
            // Sends the bound serial text, with no return value; the outcome is only visible in
            // Message.
            string serial = SysSerial;

            if (await _sfcMaster.SysSetSerial(serial) == true)
            {
                Message += Environment.NewLine + "Set serial success!";
            }
            else
            {
                Message += Environment.NewLine + "Set serial failed!";
            }
        }

        // Hardware version
        public async Task<bool> SetSystemHardversion()
        {
            // Sends the bound hardware-version text. The next GetSystemParameters re-derives
            // IsNewCal and IsOldCal from it.
            string hard_version = SysHardVersion;

            if (await _sfcMaster.SysSetHardversion(hard_version) == true)
            {
                Message += Environment.NewLine + "Set hardversion success!";
                return true;
            }
            else
            {
                Message += Environment.NewLine + "Set hardversion failed!";
                return false;
            }
        }

        // Screen off time
        public async Task SetSysScreenOffTime()
        {
            // Sends ScreenOffTime and logs the device's reply text. The value is not read back.
            ushort time = ScreenOffTime;
            string rc = await _sfcMaster.SetScreenOffTimeAsync(time);
            Message += Environment.NewLine + "Set screen off time " + rc + "!";
        }

        // Power off time
        public async Task SetSysPowerOffTime()
        {
            // Sends the current PowerOffTime. SetWorkStatus calls this right after assigning 300
            // or 60, so the order of those two steps matters.
            ushort time = PowerOffTime;
            string rc = await _sfcMaster.SetPowerOffTimeAsync(time);
            Message += Environment.NewLine + "Set power off time " + rc + "!";
        }

        // Product number
        public async Task<bool> SetPNNumber(uint PN)
        {
            // Writes a product number, then re-reads the system parameters on success so
            // SysProductNumber shows the stored value.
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
        // Read system
        public async Task<bool> GetSystemParameters()
        {
            // Reads the system block and spreads it into properties. It then picks the PTSA
            // calibration model from the hardware version, and reads the power-off and screen-off
            // times. It returns true once the block is read, even if the two time reads fail.
            if (_sfcMaster == null)
            {
                return false;
            }

            bool rc = false;

            // Replaces SysPara. After a failed read it stays null, and ParaSaveAsCsv would export
            // that null; but ParaSaveAsCsv stops before exporting when this read fails.
            SysPara = await _sfcMaster.GetSystemParametersAsync();
            if (SysPara == null)
            {
                Message = Message + Environment.NewLine + "Read system parameter failed!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Read system parameter success!";
                SysRunStatus = SysPara.RunStatus;
                SysCommStatus = SysPara.CommStatus;
                SysCalibStatus = SysPara.CalibStatus;
                SysConfigStatus = SysPara.ConfigStatus;
                SysProductNumber = SysPara.ProductNumber;
                // Device strings arrive as fixed-size char arrays. Everything from the first '\0'
                // is cut off. For example, "SP\0\0\0" becomes "SP". An array with no NUL is used
                // whole.
                SysDeviceName = new string(SysPara.DeviceName);
                int _index = SysDeviceName.IndexOf('\0');
                if (_index != -1)
                {
                    SysDeviceName = SysDeviceName.Substring(0, _index);
                }
                SysSerial = new string(SysPara.Serial);
                _index = SysSerial.IndexOf('\0');
                if (_index != -1)
                {
                    SysSerial = SysSerial.Substring(0, _index);
                }
                SysHardVersion = new string(SysPara.HardVersion);
                _index = SysHardVersion.IndexOf('\0');
                if (_index != -1)
                {
                    SysHardVersion = SysHardVersion.Substring(0, _index);
                }
                SysSoftVersion = new string(SysPara.SoftVersion);
                _index = SysSoftVersion.IndexOf('\0');
                if (_index != -1)
                {
                    SysSoftVersion = SysSoftVersion.Substring(0, _index);
                }
                SysIsBrarelia = SysPara.IsBrarelia;
                // Copies the reserved words one by one into SysRsv rather than taking SysPara.Rsv
                // by reference.
                for (int i = 0; i < SysPara.Rsv.Length; i++)
                {
                    SysRsv[i] = SysPara.Rsv[i];
                }
                rc = true;

                // The version defaults to 1 whenever the hardware version text cannot be parsed.
                decimal _version = Decimal.One;
                string _vstr = SysHardVersion;
                // Removes every character that is not a digit or a dot. The regex check then
                // accepts only forms with at most one dot. "V1.5" becomes "1.5" and parses.
                // "V1.2.3" becomes "1.2.3", which fails the check and keeps the default 1. An
                // empty string passes the check, but TryParse fails, so it also keeps 1.
                _vstr = System.Text.RegularExpressions.Regex.Replace(_vstr, @"[^\d.\d]", "");
                if (System.Text.RegularExpressions.Regex.IsMatch(_vstr, @"^[+-]?\d*[.]?\d*$"))
                {
                    if (!Decimal.TryParse(_vstr, out _version))
                    {
                        _version = Decimal.One;
                    }
                }
                // The new calibration model applies only when the parsed version is at most 1.5
                // and ProductIdExtension.IsSP710 is true for ProductId. "1.3" picks the new model
                // and "2.0" the old one. Because unparseable text defaults to 1, it also picks the
                // new model on such products. _PTSA2CompensationSet branches on IsNewCal.
                if (_version <= 1.5m && ProductIdExtension.IsSP710(ProductId))
                {
                    IsNewCal = true;
                    IsOldCal = false;
                }
                else
                {
                    IsNewCal = false;
                    IsOldCal = true;
                }


                // Zero is treated as a failed power-off read. The screen-off time is read only
                // after a successful power-off read. A zero screen-off reply leaves ScreenOffTime
                // unchanged and logs nothing.
                ushort _data;
                _data = await _sfcMaster.GetPowerOffTimeAsync();
                if (_data != 0)
                {
                    PowerOffTime = _data;
                    Message = Message + Environment.NewLine + "Read power off time success!";
                    _data = await _sfcMaster.GetScreenOffTimeAsync();
                    if (_data != 0)
                    {
                        ScreenOffTime = _data;
                        Message = Message + Environment.NewLine + "Read screen off time success!";
                        _data = await _sfcMaster.GetScreenOffTimeAsync();
                    }
                }
                else
                {
                    Message = Message + Environment.NewLine + "Read power off time failed!";
                }
            }
            return rc;
        }
        #endregion

        #region PTSA
        /// <summary>
        /// Builds a fresh parameter object entirely from the bound properties and writes it in one
        /// call. Any field of SP700PtsaParameter not set below is sent with the value its
        /// constructor gives. PtsaADTest, PtsaAutoSetT1 and PtsaAdvCalWrite reuse this method as
        /// their write step.
        /// </summary>
        public async Task<bool> SetPtsaParameters()
        {
            // PAHPara is replaced before the write, so after a failed write it holds the values
            // that were attempted, not the device's values.
            PAHPara = new SP700PtsaParameter();
            
            PAHPara.f1 = PtsaSlope;
            PAHPara.t1 = PtsaT1;
            PAHPara.t2 = PtsaT2;
            
            PAHPara.t365Di = PtsaT365Di;
            PAHPara.s365Di = PtsaS365Di;
            PAHPara.t420Di = PtsaT420Di;
            PAHPara.s420Di = PtsaS420Di;

            PAHPara.cT365 = PtsacT365;
            PAHPara.cS365 = PtsacS365;
            PAHPara.cT420 = PtsacT420;
            PAHPara.cS420 = PtsacS420;
            
            PAHPara.Solution = PtsaSolution;
            PAHPara.MinRange = PtsaMinValue;
            PAHPara.MaxRange = PtsaMaxValue;
            PAHPara.ColorThreshold = PtsaColorThreshold;
            PAHPara.TurbThreshold = PtsaTurbThreshold;

            // Copies the name into the fixed-length array. A longer name is cut to the array
            // length, and the rest is padded with '\0' so GetPtsaParameters can trim at the first
            // NUL. A null name is sent as all NULs.
            char[] name = (PtsaProductName ?? string.Empty).ToCharArray();
            for (int i = 0; i < PAHPara.Name.Length; i++)
            {
                if (i < name.Length)
                {
                    PAHPara.Name[i] = name[i];
                }
                else
                {
                    PAHPara.Name[i] = '\0';
                }
            }
            PAHPara.Ratio = PtsaProductFactor;
            PAHPara.CalResult = PtsaCalResult;
            PAHPara.S365SwitchGate = PtsaS365SwitchGate;
            PAHPara.t365d = Ptsat365d;
            PAHPara.s365d = Ptsas365d;
            PAHPara.t420d = Ptsat420d;
            PAHPara.s420d = Ptsas420d;
            PAHPara.s365dOff = Ptsas365dOff;


            // The write result decides both the log line and the return value. The object is not
            // read back here.
            if (await _sfcMaster.SetPtsaParameter(PAHPara))
            {
                Message = Message + Environment.NewLine + "Write PTSA parameters sucess!";

                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Write PTSA parameters failed!";
                return false;
            }
        }
        /// <summary>
        /// Reads the PTSA block into PAHPara and every bound property. It then turns the stored
        /// calibration result code into PtsaCalInfo and a log line.
        /// </summary>
        public async Task<bool> GetPtsaParameters()
        {
            if (_sfcMaster == null)
            {
                return false;
            }
            // A failed read sets PAHPara to null and returns before any property changes, so the
            // tab keeps the previous values.
            PAHPara = await _sfcMaster.GetPtsaParameters();
            if (PAHPara == null)
            {
                Message = Message + Environment.NewLine + "Read ptsa parameter failed!";
                return false;
            }
            else
            {
                Message = Message + Environment.NewLine + "Read ptsa parameter success!";
                PtsaSlope = PAHPara.f1;

                PtsaT1 = PAHPara.t1;
                PtsaT2 = PAHPara.t2;

                PtsaT365Di = PAHPara.t365Di;
                PtsaS365Di = PAHPara.s365Di;
                PtsaT420Di = PAHPara.t420Di;
                PtsaS420Di = PAHPara.s420Di;

                PtsacT365 = PAHPara.cT365;
                PtsacS365 = PAHPara.cS365;
                PtsacT420 = PAHPara.cT420;
                PtsacS420 = PAHPara.cS420;

                PtsaSolution = PAHPara.Solution;
                PtsaMinValue = PAHPara.MinRange;
                PtsaMaxValue = PAHPara.MaxRange;
                PtsaColorThreshold = PAHPara.ColorThreshold;
                PtsaTurbThreshold = PAHPara.TurbThreshold;

                // Same NUL trimming as the system strings, so "ABC\0\0" shows as "ABC".
                PtsaProductName = new string(PAHPara.Name);
                int _index = PtsaProductName.IndexOf('\0');
                if (_index != -1)
                {
                    PtsaProductName = PtsaProductName.Substring(0, _index);
                }
                PtsaProductFactor = PAHPara.Ratio;

                PtsaCalResult = PAHPara.CalResult;
                PtsaS365SwitchGate = PAHPara.S365SwitchGate;
                Ptsat365d = PAHPara.t365d;
                Ptsas365d = PAHPara.s365d;
                Ptsat420d = PAHPara.t420d;
                Ptsas420d = PAHPara.s420d;
                Ptsas365dOff = PAHPara.s365dOff;

                // Codes 1 to 4 are warnings that are logged and stored as text, and code 0 stores
                // "Success" without a log line. Any other code leaves PtsaCalInfo as it was, and
                // the method still returns true.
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
        }

        /// <summary>
        /// Starts the device's automatic current adjustment and logs its reply text. The updated
        /// currents only show after a later GetPtsaParameters.
        /// </summary>
        public async Task PtsaAutoCurrent()
        {
            string result = await _sfcMaster.PtsaAutoCurrent();
            Message = Message + Environment.NewLine + "Ptsa auto current " + result;
        }
        /// <summary>
        /// Reads raw AD values and prints them as a table. A null reply means failure.
        /// </summary>
        public async Task<bool> PtsaReadAD()
        {
            UInt16[] response = await _sfcMaster.PtsaReadAd();
            if (response != null)
            {
                Message = Message + Environment.NewLine + "Read PTSA AD success!";
                Message = Message + Environment.NewLine + "\tDark\tAD\tCurrent";
                // The reply holds four (dark, AD) pairs: indices 0-1 for t365, 2-3 for s365, 4-5
                // for t420 and 6-7 for s420, so at least eight words are needed. The current
                // column comes from the cached properties, not from this reply.
                Message = Message + Environment.NewLine + "t365\t" + response[0].ToString() + "\t" + response[1].ToString() + "\t" + PtsacT365.ToString();
                Message = Message + Environment.NewLine + "s365\t" + response[2].ToString() + "\t" + response[3].ToString() + "\t" + PtsacS365.ToString();
                Message = Message + Environment.NewLine + "t420\t" + response[4].ToString() + "\t" + response[5].ToString() + "\t" + PtsacT420.ToString();
                Message = Message + Environment.NewLine + "s420\t" + response[6].ToString() + "\t" + response[7].ToString() + "\t" + PtsacS420.ToString();
            }
            else
            {
                Message = Message + Environment.NewLine + "Read PTSA AD failed!";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Triggers measurement of one advanced-calibration point. PtsaAdvCalNum chooses which of
        /// ten slots is filled.
        /// </summary>
        public async Task PtsaAdvCal()
        {
            // A counter left at 10 or more is wrapped to 0 before it is used, so only slots 0 to 9
            // are ever sent.
            if (PtsaAdvCalNum >= 10)
            {
                PtsaAdvCalNum = 0;
            }
            ushort num = PtsaAdvCalNum;
            string result = await _sfcMaster.PtsaAdvCal(num);
            Message = Message + Environment.NewLine + "PTSA advanced calibration of " + PtsaAdvCalNum.ToString() + result + "!";
            // The slot advances only on the exact reply "success", so a failed point can be
            // repeated in the same slot. After slot 9 succeeds, the counter becomes 10 and is
            // reset to 0.
            if (result == "success")
            {
                num = PtsaAdvCalNum;
                PtsaAdvCalNum = ++num;
                if (PtsaAdvCalNum >= 10)
                {
                    PtsaAdvCalNum = 0;
                }
            }
        }
        /// <summary>
        /// Reads back the stored calibration points and logs them four per row. It only copies them
        /// into PtsaAdvCalData, without fitting.
        /// </summary>
        public async Task PtsaReadAdvCalResult()
        {
            var response = await _sfcMaster.PtsaReadAdvCalResult();

            if (response != null)
            {
                Message = Message + Environment.NewLine + "Read Ptsa advance calibration result success!";
                Message = Message + Environment.NewLine + "T365\tS365\tT420\tS420";
                // Integer division drops any trailing words that do not make a full row of four.
                for (int i = 0; i < response.Length / 4; i++)
                {
                    Message = Message + Environment.NewLine + response[4 * i].ToString() + "\t" + response[4 * i + 1].ToString() + "\t" + response[4 * i + 2].ToString() + "\t" + response[4 * i + 3].ToString();
                }
                // The copy runs over PtsaAdvCalData's 40 entries, so the reply must have at least
                // 40 words.
                for (int i = 0; i < PtsaAdvCalData.Length; i++)
                {
                    PtsaAdvCalData[i] = response[i];
                }
            }
            else
            {
                Message = Message + Environment.NewLine + "Read Ptsa advance calibration result failed!";
            }
        }
        /// <summary>
        /// Reads the calibration points, fits slope, t1 and t2 with CMin in mode modeSP710Serials1,
        /// and stages the fit for PtsaAdvCalWrite if its residual is small enough. Nothing is
        /// written to the device here.
        /// </summary>
        public async Task PtsaAdvCalCaculate()
        {
            var response = await _sfcMaster.PtsaReadAdvCalResult();

            double minVal;

            if (response != null)
            {
                Message = Message + Environment.NewLine + "Read Ptsa advance calibration result success!";
                Message = Message + Environment.NewLine + "T365\tS365\tT420\tS420";
                for (int i = 0; i < response.Length / 4; i++)
                {
                    Message = Message + Environment.NewLine + response[4 * i].ToString() + "\t" + response[4 * i + 1].ToString() + "\t" + response[4 * i + 2].ToString() + "\t" + response[4 * i + 3].ToString();
                }
                for (int i = 0; i < PtsaAdvCalData.Length; i++)
                {
                    PtsaAdvCalData[i] = response[i];
                }
                //  获取对应的最小二乘法所需要的结构体的值
                double[] _data = new double[40]; 
                // Widens the ushort points to doubles for the fit. The buffer is a fixed 40
                // entries, matching ten four-value points.
                for (int i = 0; i < response.Length; i++)
                {
                    _data[i] = response[i];
                }
                CMin cmin = new CMin();

                // 将前进行传参进行最小二乘法计算获取对应的值
                cmin.Ptsa(cmin.modeSP710Serials1, _data);
                Message = Message + Environment.NewLine + "slope = " + cmin.gSlope.ToString() + "'\tt1 = " + cmin.gT1.ToString() + "'\tt2 = " + cmin.gT2.ToString();
                Message = Message + Environment.NewLine + "残差 = " + cmin.Sum().ToString();
                // cmin.Sum() is the fit's residual. It is logged, stored in PtsaAdvCalRsd for
                // PtsaSaveInfo, and used as the acceptance test below.
                minVal = cmin.Sum();
                PtsaAdvCalRsd = minVal;
                // A fit is staged only when its residual is in [0, 100). A residual of 120 clears
                // PtsaAdvWriteEnable, and NaN fails both comparisons and also clears it. A
                // rejected fit keeps the previously staged PtsaAdv values.
                if (0 <= minVal && minVal < 100)
                {
                    PtsaAdvT1 = cmin.gT1;
                    PtsaAdvT2 = cmin.gT2;
                    PtsaAdvSlope = cmin.gSlope;
                    PtsaAdvWriteEnable = true;
                }
                else
                {
                    PtsaAdvWriteEnable = false;
                }
            }
            else
            {
                Message = Message + Environment.NewLine + "Read Ptsa advance calibration result failed!";
            }

        }

        /// <summary>
        /// Same sequence as PtsaAdvCalCaculate, but the fit uses mode modeSP710Serials2 and the
        /// acceptance limit is 300 instead of 100.
        /// </summary>
        public async Task PtsaAdvCalCaculateNew()
        {
            var response = await _sfcMaster.PtsaReadAdvCalResult();
            
            double minVal;

            if (response != null)
            {
                Message = Message + Environment.NewLine + "Read Ptsa  new advance calibration result success!";
                Message = Message + Environment.NewLine + "T365\tS365\tT420\tS420";
                for (int i = 0; i < response.Length / 4; i++)
                {
                    Message = Message + Environment.NewLine + response[4 * i].ToString() + "\t" + response[4 * i + 1].ToString() + "\t" + response[4 * i + 2].ToString() + "\t" + response[4 * i + 3].ToString();
                }
                for (int i = 0; i < PtsaAdvCalData.Length; i++)
                {
                    PtsaAdvCalData[i] = response[i];
                }
                //  获取对应的最小二乘法所需要的结构体的值
                double[] _data = new double[40]; 
                for (int i = 0; i < response.Length; i++)
                {
                    _data[i] = response[i];
                }
                CMin cmin = new CMin();

                // 将前进行传参进行最小二乘法计算获取对应的值
                cmin.Ptsa(cmin.modeSP710Serials2, _data);
                Message = Message + Environment.NewLine + "slope = " + cmin.gSlope.ToString() + "'\tt1 = " + cmin.gT1.ToString() + "'\tt2 = " + cmin.gT2.ToString();
                Message = Message + Environment.NewLine + "残差 = " + cmin.Sum().ToString();
                minVal = cmin.Sum();
                PtsaAdvCalRsd = minVal;
                // A residual of 150 is accepted here but would be rejected by PtsaAdvCalCaculate.
                if (0 <= minVal && minVal < 300)
                {
                    PtsaAdvT1 = cmin.gT1;
                    PtsaAdvT2 = cmin.gT2;
                    PtsaAdvSlope = cmin.gSlope;
                    PtsaAdvWriteEnable = true;
                }
                else
                {
                    PtsaAdvWriteEnable = false;
                }
            }
            else
            {
                Message = Message + Environment.NewLine + "Read Ptsa new advance calibration result failed!";
            }
        }
        /// <summary>
        /// Applies the staged fit. It copies PtsaAdvSlope, PtsaAdvT1 and PtsaAdvT2 into the bound
        /// properties, writes the full PTSA block, then re-reads it so the tab shows what the
        /// device holds. PtsaAdvWriteEnable is not checked here, and the write result is not
        /// checked before the re-read.
        /// </summary>
        public async Task PtsaAdvCalWrite()
        {
            PtsaSlope = PtsaAdvSlope;
            PtsaT1 = PtsaAdvT1;
            PtsaT2 = PtsaAdvT2;
            // The whole block is written, so every other bound PTSA property goes out with it too.
            await SetPtsaParameters();
            await GetPtsaParameters();
        }

        /// <summary>
        /// Measures once. It returns true only when the status word is 0; a value with warning
        /// flags is logged but still counts as false. _PTSA2CompensationSet returns this result.
        /// </summary>
        public async Task<bool> PtsaReadValue()
        {
            UInt16[] response = await _sfcMaster.PtsaReadValue();
            float value;
            value = 0;
            if (response != null)
            {                
                // Reply layout: word 0 is the status, and words 1 and 2 hold the float value.
                if (response[0] == 0)
                {
                    Message = Message + Environment.NewLine + "Read PTSA value success!";
                    // ModbusUtility.GetSingle takes the high-order register first, so word 2 is
                    // the high half and word 1 the low half.
                    value = ModbusUtility.GetSingle(response[2], response[1]);
                    Message = Message + Environment.NewLine + "PTSA value: " + value.ToString() + " ppb.";
                    return true;
                }
                else if (response[0] == 0xff)
                {
                    // Status 0xff is a separate failure code. No value is printed for it, because
                    // its bits would otherwise be read as every flag set.
                    Message = Message + Environment.NewLine + "Read PTSA value failed! Get Semaphore failed!";
                }
                else
                {
                    // Any other nonzero status is a bit set. Bit 1 is color, 2 is turbidity, 4 is
                    // over range and 8 is under range. Status 6, for example, logs both turbidity
                    // and over range, then still prints the value.
                    if ((response[0] & 1) != 0)
                    {
                        Message = Message + Environment.NewLine + "PTSA: color too high!";
                    }
                    if ((response[0] & 2) != 0)
                    {
                        Message = Message + Environment.NewLine + "PTSA: turbidity too high!";
                    }
                    if ((response[0] & 4) != 0)
                    {
                        Message = Message + Environment.NewLine + "PTSA: over range!";
                    }
                    if ((response[0] & 8) != 0)
                    {
                        Message = Message + Environment.NewLine + "PTSA: under range!";
                    }
                    value = ModbusUtility.GetSingle(response[2], response[1]);
                    Message = Message + Environment.NewLine + "PTSA value: " + value.ToString() + " ppb.";
                }
            }
            else
            {
                Message = Message + Environment.NewLine + "Read PTSA value failed! Time out!";
            }
            return false;
        }

        /// <summary>
        /// Takes one measurement into the ten-slot ring PtsaRereadValue at PtsaRereadNum. The value
        /// is stored whatever the status flags are, so flagged readings appear in the ring too.
        /// </summary>
        public async Task PtsaReread()
        {     
            if (PtsaRereadNum >= 10)
            {
                PtsaRereadNum = 0;
            }
            
            UInt16[] response = await _sfcMaster.PtsaReadValue();
            if (response == null)
            {
                Message = Message + Environment.NewLine + "Read PTSA value failed!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Read PTSA value sucess!";
                if ((response[0] & 1) != 0)
                {
                    Message = Message + Environment.NewLine + "PTSA: color too high!";
                }
                if ((response[0] & 2) != 0)
                {
                    Message = Message + Environment.NewLine + "PTSA: turbidity too high!";
                }
                if ((response[0] & 4) != 0)
                {
                    Message = Message + Environment.NewLine + "PTSA: over range!";
                }
                if ((response[0] & 8) != 0)
                {
                    Message = Message + Environment.NewLine + "PTSA: under range!";
                }
                float value = ModbusUtility.GetSingle(response[2], response[1]);
                // The index is always 0 to 9 here, because the counter is wrapped both before the
                // read and after the increment.
                PtsaRereadValue[PtsaRereadNum] = value;
                Message = Message + Environment.NewLine + "PTSA value[" + PtsaRereadNum.ToString() + "]: " + value.ToString() + "ppb";
                // The counter moves only when a reply arrives. A timeout leaves the same slot to
                // be filled next.
                PtsaRereadNum++;
                if (PtsaRereadNum >= 10)
                {
                    PtsaRereadNum = 0;
                }
            }

        }

        /// <summary>
        /// Lists all ten slots in index order. This is not measurement order once the ring has
        /// wrapped, and unfilled slots show 0.
        /// </summary>
        public void PtsaShowRereadValue()
        {
            Message = Message + Environment.NewLine + "Ptsa values:";
            for (int i = 0; i < PtsaRereadValue.Length; i++)
            {
                Message = Message + Environment.NewLine + i.ToString() + ":\t" + PtsaRereadValue[i].ToString() + "ppb";
            }
        }
        /// <summary>
        /// Runs zero calibration. Word 0 is 0 on success, and words 1 to 4 carry the four DI
        /// readings, which are printed whether or not it succeeded.
        /// </summary>
        public async Task PtsaReadCalZeroValue()
        {
            UInt16[] response = await _sfcMaster.PtsaCalZero();
            if (response != null)
            {
                if (response[0] == 0)
                {
                    Message = Message + Environment.NewLine + "PTSA calibrate zero success!";
                }
                else
                {
                    Message = Message + Environment.NewLine + "PTSA calibrate zero failed!";
                }
                Message = Message + Environment.NewLine + "t365Di\ts365Di\tt420Di\ts420Di";
                // The new DI values are only logged here. The bound PtsaT365Di to PtsaS420Di
                // properties stay unchanged until GetPtsaParameters runs again.
                Message = Message + Environment.NewLine + response[1].ToString() + "\t" + response[2].ToString() + "\t" + response[3].ToString()  + "\t" + response[4].ToString() ;
            }
            else
            {
                Message = Message + Environment.NewLine + "Calibrate zero failed! No response! Time out!";
            }
        }

        /// <summary>
        /// Sends PtsaCalSolution as the solution value used by the next PtsaReadCalSolution.
        /// </summary>
        public async Task PtsaSetCalSolution()
        {
            if (await _sfcMaster.PtsaSetCalSolution(PtsaCalSolution))
            {
                Message = Message + Environment.NewLine + "Set calibrate solution success!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set calibrate solution failed!";
            }
        }

        /// <summary>
        /// Runs solution calibration and reports the result code in word 0 and the four d readings
        /// in words 1 to 4.
        /// </summary>
        public async Task PtsaReadCalSolution()
        {

            UInt16[] response = await _sfcMaster.PtsaReadCalSolution();

            if (response != null)
            {
                
                // Codes 0 to 4 count as completed, with 1 to 4 adding a warning line. Only then
                // are the PTSA parameters re-read, so new slope and d values appear. A code above
                // 4 is reported as failed without a re-read.
                if (response[0] <= 4)
                {
                    Message = Message + Environment.NewLine + "PTSA calibrate solution success!";
                    if (response[0] == 1)
                    {
                        Message = Message + Environment.NewLine + "Below average slope value";
                    }
                    else if (response[0] == 2)
                    {
                        Message = Message + Environment.NewLine + "Above average slope value";
                    }
                    else if (response[0] == 3)
                    {
                        Message = Message + Environment.NewLine + "DI and solution too close";
                    }
                    else if (response[0] == 4)
                    {
                        Message = Message + Environment.NewLine + "Internal Parameter warning";
                    }
                    // The re-read also refreshes PtsaCalResult and PtsaCalInfo from the device.
                    await GetPtsaParameters();
                }
                else
                {
                    Message = Message + Environment.NewLine + "PTSA calibrate solution failed!";
                }
                Message = Message + Environment.NewLine + "T365d\tS365d\tT420d\tS420d";
                Message = Message + Environment.NewLine + response[1].ToString() + "\t" + response[2].ToString() + "\t" + response[3].ToString() + "\t" + response[4].ToString();
            }
            else
            {
                Message = Message + Environment.NewLine + "PTSA calibrate solution failed! Time out.";
            }
        }
                
        /// <summary>
        /// Starts the device's data test. PtsaReadTestData fetches the results later.
        /// </summary>
        public async Task PtsaTestStart()
        {
            if (await _sfcMaster.PtsaStartTestData() == true)
            {
                Message = Message + Environment.NewLine + "Start ptsa data test success!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Start ptsa data test failed!";
            }
        }

        /// <summary>
        /// Prints test records together with the cached t1, t2 and slope. Those three come from the
        /// last parameter read, not from this reply.
        /// </summary>
        public async Task PtsaReadTestData()
        {
            UInt16[] response = await _sfcMaster.PtsaReadTestData();
            if (response == null)
            {
                Message = Message + Environment.NewLine + "Read ptsa data test failed!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Read ptsa data test success!";
                Message = Message + Environment.NewLine + "t1 = " + PtsaT1.ToString();
                Message = Message + Environment.NewLine + "t2 = " + PtsaT2.ToString();
                Message = Message + Environment.NewLine + "f = " + PtsaSlope.ToString();
                Message = Message + Environment.NewLine + "t365d\ts365d\tt420d\ts420d\tvalue";
                // Records are five words long (t365d, s365d, t420d, s420d, value), so the reply
                // length must be a multiple of five.
                for (int i = 0; i < response.Length; i += 5)
                {
                    float value = response[i + 4];
                    // The value word is in tenths, so 1234 prints as 123.4 ppb.
                    value = value / 10;
                    Message = Message + Environment.NewLine + response[i].ToString() + "\t" + response[i + 1].ToString() + "\t" + response[i + 2].ToString() + "\t" + response[i + 3].ToString() + "\t" + value.ToString() + "ppb";
                }
            }
        }

        /// <summary>
        /// Toggles PTSA measurement. PtsaRunStatus holds the label of the next action, not the
        /// current state. "StartPtsa" (the constructor default) sends enable=true, and "StopPtsa"
        /// sends enable=false.
        /// </summary>
        public async Task<bool> PtsaEnable()
        {
            if (_sfcMaster == null)
            {
                return false;
            }

            // Any status other than "StopPtsa" sends enable=true.
            bool enable = true;
            if (PtsaRunStatus == "StopPtsa")
            {
                enable = false;
            }
            bool rc = await _sfcMaster.PtsaEnableMeasure(enable);
            if (rc == true)
            {
                // On success the label flips to the opposite action. Starting from "StartPtsa", a
                // successful call logs "Start PTSA Success!" and leaves "StopPtsa" for the next
                // press. On failure the label is left unchanged.
                if (PtsaRunStatus == "StopPtsa")
                {
                    PtsaRunStatus = "StartPtsa";
                    Message = Message + Environment.NewLine + "Stop PTSA Success!";
                }
                else
                {
                    PtsaRunStatus = "StopPtsa";
                    Message = Message + Environment.NewLine + "Start PTSA Success!";
                }
            }
            else{
                if (PtsaRunStatus == "StopPtsa")
                {
                    Message = Message + Environment.NewLine + "Stop PTSA failed!";
                }
                else
                {
                    Message = Message + Environment.NewLine + "Start PTSA failed!";
                }

            }
            return rc;
        }

        /// <summary>
        /// Sweeps all four PTSA currents together in steps, writing the full PTSA block and reading
        /// the AD values at each step, then prints a summary table. The bound current properties
        /// keep the last swept value afterwards, and so does the device.
        /// </summary>
        public async Task<bool> PtsaADTest()
        {
            if(_sfcMaster == null)
            {
                return false;
            }
            // The number of steps uses integer division. With start 100 and step 20, that gives
            // (4095 - 100) / 20 = 199 steps. PtsaCurrentStep must be nonzero, and PtsaCurrentStart
            // must not exceed 4095, or the array size below becomes negative.
            int testNum = (4095 - PtsaCurrentStart) / PtsaCurrentStep;
            ushort[] PtsaAD = new ushort[testNum * 5];
            Message = Message + Environment.NewLine + "Start test current and AD:";
            int failed = 0;
            int Numnum = 0;
            for (int i = 0; i < testNum; i++)
            {
                Numnum = i;
                // Step i uses start + step * (i + 1), so the first current is already one step
                // above the start. With start 100 and step 20, that is 120, 140 and so on, always
                // at most 4095.
                ushort current = (ushort)(PtsaCurrentStep * (i + 1));
                current = (ushort)(current + PtsaCurrentStart);
                Message = Message + Environment.NewLine + "Index: " + (i + 1).ToString();
                // All four channels are set to the same current before writing, because
                // SetPtsaParameters sends them from these properties.
                PtsacT365 = PtsacS365 = PtsacT420 = PtsacS420 = current;

                // The pause before each write and the 1 s pause between write and read give the
                // device time to settle. The retries also wait 1 s.
                await Task.Delay(500);
                if (await SetPtsaParameters() == false)
                {
                    failed += 1;
                    Message = Message + Environment.NewLine + "Failed!";
                    if (failed >= 3)
                    {
                        break;
                    }
                    else
                    {
                        // A failed write repeats the same step, because the decrement cancels the
                        // loop's increment. The third consecutive failure ends the sweep.
                        i -= 1;
                        await Task.Delay(1000);
                        continue;
                    }
                }
                else
                {
                    await Task.Delay(1000);
                    ushort[] response = await _sfcMaster.PtsaReadAd();
                    if (response != null)
                    {
                        Message = Message + Environment.NewLine + "Read PTSA AD success!";
                        Message = Message + Environment.NewLine + "\tDark\tAD\tCurrent";
                        Message = Message + Environment.NewLine + "t365\t" + response[0].ToString() + "\t" + response[1].ToString() + "\t" + PtsacT365.ToString();
                        Message = Message + Environment.NewLine + "s365\t" + response[2].ToString() + "\t" + response[3].ToString() + "\t" + PtsacS365.ToString();
                        Message = Message + Environment.NewLine + "t420\t" + response[4].ToString() + "\t" + response[5].ToString() + "\t" + PtsacT420.ToString();
                        Message = Message + Environment.NewLine + "s420\t" + response[6].ToString() + "\t" + response[7].ToString() + "\t" + PtsacS420.ToString();
                    }
                    else
                    {
                        Message = Message + Environment.NewLine + "Read PTSA AD failed!";
                        failed += 1;
                        if (failed >= 3)
                        {
                            break;
                        }
                        else
                        {
                            i -= 1;
                            await Task.Delay(1000);
                            continue;
                        }
                    }
                    // A successful read resets the failure count, so the limit applies to
                    // consecutive failures only.
                    failed = 0;
                    // Only the AD columns (odd indices 1, 3, 5, 7) are kept, four per step.
                    PtsaAD[i * 4] = response[1];
                    PtsaAD[i * 4 + 1] = response[3];
                    PtsaAD[i * 4 + 2] = response[5];
                    PtsaAD[i * 4 + 3] = response[7];
                }

            }
            Message = Message + Environment.NewLine + "success!";
            Message = Message + Environment.NewLine + "\tCurrent\tt365d\ts365d\tt420d\ts365d\t";
            for (int i = 0; i < Numnum; i++)
            {
                ushort current = (ushort)(PtsaCurrentStep * (i + 1));
                current = (ushort)(current + PtsaCurrentStart);
                Message = Message + Environment.NewLine + "\t" + current.ToString() + "\t" + PtsaAD[i * 4].ToString() + "\t" + PtsaAD[i * 4 + 1].ToString() + "\t" + PtsaAD[i * 4 + 2].ToString() + "\t" + PtsaAD[i * 4 + 3].ToString();
            }
            // failed is nonzero here only when the sweep stopped on its third consecutive failure.
            // A sweep that recovered returns true.
            if (failed > 0)
            {
                return false; 
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Exports the cached PTSA state to CSV without reading the device. Values reflect the last
        /// reads, any unsaved edits, the staged residual and the reread ring.
        /// </summary>
        public void PtsaSaveInfo()
        {
            CsvPtsaPara ptsaInfo = new CsvPtsaPara();

            ptsaInfo.PN = SysProductNumber;
            ptsaInfo.SN = SysSerial;
            ptsaInfo.MAC = _sfcMaster.macAddress;
            ptsaInfo.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // PTSA 
            ptsaInfo.PtsaSlope = PtsaSlope;
            ptsaInfo.PtsaT1 = PtsaT1;
            ptsaInfo.PtsaT2 = PtsaT2;

            ptsaInfo.PtsaAdvCalRsd = PtsaAdvCalRsd;

            ptsaInfo.PtsaT365Di = PtsaT365Di;
            ptsaInfo.PtsaS365Di = PtsaS365Di;
            ptsaInfo.PtsaT420Di = PtsaT420Di;
            ptsaInfo.PtsaS420Di = PtsaS420Di;

            ptsaInfo.PtsacT365 = PtsacT365;
            ptsaInfo.PtsacS365 = PtsacS365;
            ptsaInfo.PtsacT420 = PtsacT420;
            ptsaInfo.PtsacS420 = PtsacS420;

            ptsaInfo.Ptsat365d = Ptsat365d;
            ptsaInfo.Ptsas365d = Ptsas365d;
            ptsaInfo.Ptsat420d = Ptsat420d;
            ptsaInfo.ptsas420d = Ptsas420d;

            ptsaInfo.PtsaCalInfo = PtsaCalInfo;

            ptsaInfo.PtsaSolution = PtsaSolution;
            ptsaInfo.PtsaMinValue = PtsaMinValue;
            ptsaInfo.PtsaMaxValue = PtsaMaxValue;
            ptsaInfo.PtsaColorThreshold = PtsaColorThreshold;
            ptsaInfo.PtsaTurbThreshold = PtsaTurbThreshold;
            ptsaInfo.PtsaProductName = PtsaProductName;
            ptsaInfo.PtsaProductFactor = PtsaProductFactor;

            ptsaInfo.PtsaCalResult = PtsaCalResult;
            ptsaInfo.PtsaS365SwitchGate = PtsaS365SwitchGate;
            ptsaInfo.Ptsat365d = Ptsat365d;
            ptsaInfo.Ptsas365d = Ptsas365d;
            ptsaInfo.Ptsat420d = Ptsat420d;
            ptsaInfo.ptsas420d = Ptsas420d;

            // The calibration points and reread values are copied element by element into the
            // export object's own arrays.
            for (int i = 0; i < PtsaAdvCalData.Length; i++)
            {
                ptsaInfo.PtsaAdvCalData[i] = PtsaAdvCalData[i];
            }
            for (int i = 0; i < PtsaRereadValue.Length; i++)
            {
                ptsaInfo.PtsaRereadValue[i] = PtsaRereadValue[i];
            }

            // CsvPtsaInfoSave decides where and how the file is written; this method only logs its
            // result.
            if (CsvPtsaInfoSave(ptsaInfo) == false)
            {
                Message = Message + Environment.NewLine + "Ptsa info save failed!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Ptsa info save success!";
            }
        }
        /// <summary>
        /// Searches for a t1 that brings the measured value into [PtsaEndPointMin,
        /// PtsaEndPointMax]. It walks from Ptsat1Start in steps of Ptsat1Step while t1 stays within
        /// [Ptsat1Min, Ptsat1Max], writing t1 and measuring at each point. The last t1 tried stays
        /// on the device.
        /// </summary>
        public async Task PtsaAutoSetT1()
        {
            int i = 1;
            Message = Message + Environment.NewLine + "Start Auto Set t1 of Ptsa：";
            float t1 = Ptsat1Start;
            float step = Ptsat1Step;
            float kmin = Ptsat1Min;
            float kmax = Ptsat1Max;

            // Reloads the PTSA block first, so the rest of the block that each write sends matches
            // the device.
            if (await GetPtsaParameters() == false)
            {
                Message = Message + Environment.NewLine + "Failed!";
                return;
            }
            float value = 0;
            int direction = 0;

            // A start outside [Ptsat1Min, Ptsat1Max] writes nothing. The loop also stops once a
            // step moves t1 out of that range.
            while (kmin <= t1 && t1 <= kmax)
            {
                Message = Message + Environment.NewLine + (i++).ToString() + ") t1 = " + t1.ToString();
                // Only t1 changes between iterations. Each write sends the whole block.
                PtsaT1 = t1;
                if (await SetPtsaParameters() == false)
                {
                    return;
                }
                UInt16[] response = await _sfcMaster.PtsaReadValue();
                if (response == null)
                {
                    Message = Message + Environment.NewLine + "Read PTSA value failed!";
                    return;
                }
                // Warning flags are only logged, and the value is still used for the search.
                if (response[0] != 0)
                {
                    if ((response[0] & 1) != 0)
                    {
                        Message = Message + Environment.NewLine + "PTSA: color too high!";
                    }
                    if ((response[0] & 2) != 0)
                    {
                        Message = Message + Environment.NewLine + "PTSA: turbidity too high!";
                    }
                    if ((response[0] & 4) != 0)
                    {
                        Message = Message + Environment.NewLine + "PTSA: over range!";
                    }
                    if ((response[0] & 8) != 0)
                    {
                        Message = Message + Environment.NewLine + "PTSA: under range!";
                    }
                }
                value = ModbusUtility.GetSingle(response[2], response[1]);
                Message = Message + Environment.NewLine + "  PTSA = " + value.ToString();
                // A zero step would never move, so the search stops after one measurement.
                if (step == 0)
                {
                    break;
                }
                // A value below the window lowers t1 and one above raises it. For example, with
                // start 1.0, step 0.1 and window [9, 11], a reading of 8 moves t1 to 0.9, and a
                // later reading of 10 ends the search.
                if (value < PtsaEndPointMin)
                {
                    // Once the search has moved one way, a reading that asks for the other
                    // direction stops it. This prevents oscillating around a window narrower than
                    // one step.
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
                    // The value is within the window, so the current t1 is kept.
                    break;
                }

            }
            Message = Message + Environment.NewLine + "Finished!";
            // Success is judged only by the last measured value.
            if ((PtsaEndPointMin <= value) && (value <= PtsaEndPointMax))
            {
                Message = Message + Environment.NewLine + "Sucess!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Failed!";
            }
        }
        #endregion

        #region PTSA-New
        // Set Ptsa parameters part 2
        public async Task<bool> SetPtsaParameters2()
        {
            // Builds a fresh part-2 object from the sixteen bound values: eight compensation slots
            // and eight gain values. It writes them in one call, and PAHPara2 holds them even if
            // the write fails.
            PAHPara2 = new SP710PtsaParameter2();

            PAHPara2.originScmp[0] = originScmp0;
            PAHPara2.originScmp[1] = originScmp1;
            PAHPara2.originScmp[2] = originScmp2;
            PAHPara2.originScmp[3] = originScmp3;
            PAHPara2.originScmp[4] = originScmp4;
            PAHPara2.originScmp[5] = originScmp5;
            PAHPara2.originScmp[6] = originScmp6;
            PAHPara2.originScmp[7] = originScmp7;

            PAHPara2.gainIndexV[0] = gainIndexV0;
            PAHPara2.gainIndexV[1] = gainIndexV1;
            PAHPara2.gainIndexV[2] = gainIndexV2;
            PAHPara2.gainIndexV[3] = gainIndexV3;
            PAHPara2.gainIndexV[4] = gainIndexV4;
            PAHPara2.gainIndexV[5] = gainIndexV5;
            PAHPara2.gainIndexV[6] = gainIndexV6;
            PAHPara2.gainIndexV[7] = gainIndexV7;


            // _PTSA2CompensationSet relies on this write to store its updated slot, along with the
            // other fifteen values unchanged.
            if (await _sfcMaster.SP710SetPtsaParameter2(PAHPara2))
            {
                Message = Message + Environment.NewLine + "Write PTSA parameters part 2 sucess!";
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Write PTSA parameters part 2 failed!";
                return false;
            }                        
        }

        // Get Ptsa parameters -- New Version
        public async Task<bool> GetPtsaParameters2()
        {
            // Reads the part-2 block and spreads the two eight-entry arrays into properties. A
            // failed read sets PAHPara2 to null and leaves the properties as they were.
            if (_sfcMaster == null)
            {
                return false;
            }
            PAHPara2 = await _sfcMaster.SP710GetPtsaParameters2();
            if (PAHPara2 == null)
            {
                Message = Message + Environment.NewLine + "Read ptsa parameter part 2 failed!";
                return false;
            }
            else
            {
                Message = Message + Environment.NewLine + "Read ptsa parameter part 2 success!";

                originScmp0 = PAHPara2.originScmp[0];
                originScmp1 = PAHPara2.originScmp[1];
                originScmp2 = PAHPara2.originScmp[2];
                originScmp3 = PAHPara2.originScmp[3];
                originScmp4 = PAHPara2.originScmp[4];
                originScmp5 = PAHPara2.originScmp[5];
                originScmp6 = PAHPara2.originScmp[6];
                originScmp7 = PAHPara2.originScmp[7];
                gainIndexV0 = PAHPara2.gainIndexV[0];
                gainIndexV1 = PAHPara2.gainIndexV[1];
                gainIndexV2 = PAHPara2.gainIndexV[2];
                gainIndexV3 = PAHPara2.gainIndexV[3];
                gainIndexV4 = PAHPara2.gainIndexV[4];
                gainIndexV5 = PAHPara2.gainIndexV[5];
                gainIndexV6 = PAHPara2.gainIndexV[6];
                gainIndexV7 = PAHPara2.gainIndexV[7];

                return true;
            }
        }

        // Ptsa compesation test
        public async Task<bool> _PTSA2CompensationSet(float solution, int index)
        {
            // Recomputes one compensation slot from a known solution. It reads the current AD
            // values, computes the s365 AD that the solution should produce using the part-1
            // parameters (PtsaSlope, PtsaT1, PtsaT2, DI values) from the last GetPtsaParameters,
            // moves the slot by the scaled difference, writes part 2 and measures once to check.
            float PGA = 200;    // 对应PGA的值，初始化为200  设置为0时理论上会舍去除法
            float originScmpOld = 1; // 对应的原步骤系数，当对应的值为0的时候理论上会舍去除法
                   
            // 以下开始测试内容
            if (await GetPtsaParameters2() == false)
            {
                // Reloads part 2 first, so the seven slots not being changed go back to the device
                // with their current values.
                return false;
            }

            // Slot index maps to PGA 1, 2, 5, 10, 20, 50, 100, 200 for indexes 0 to 7. Any other
            // index falls through to PGA 200 and slot 7.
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

            Message = Message + Environment.NewLine + "---------------------------------------------------------------";
            Message = Message + Environment.NewLine + PGA.ToString() + "档开始测试调整补偿系数";

            Message = Message + Environment.NewLine + "\r\n Step 1 - Read AD";
            // Read ad
            ushort[] response = await _sfcMaster.PtsaReadAd();
            float time365Dark, time420Dark, speed365Dark, speed420Dark;
            // The reply needs eight words in the same layout as PtsaReadAD. Without it nothing is
            // computed or written.
            if (response != null)
            {
                Message = Message + Environment.NewLine + "Read PTSA AD success!";
                Message = Message + Environment.NewLine + "\tDark\tAD\tCurrent";
                Message = Message + Environment.NewLine + "t365\t" + response[0].ToString() + "\t" + response[1].ToString() + "\t" + PtsacT365.ToString();
                Message = Message + Environment.NewLine + "s365\t" + response[2].ToString() + "\t" + response[3].ToString() + "\t" + PtsacS365.ToString();
                Message = Message + Environment.NewLine + "t420\t" + response[4].ToString() + "\t" + response[5].ToString() + "\t" + PtsacT420.ToString();
                Message = Message + Environment.NewLine + "s420\t" + response[6].ToString() + "\t" + response[7].ToString() + "\t" + PtsacS420.ToString();
                // Despite their names, these four values take the AD column (indices 1, 3, 5, 7),
                // not the dark column.
                time365Dark = response[1];
                speed365Dark = response[3];
                time420Dark = response[5];
                speed420Dark = response[7];
            }
            else
            {
                Message = Message + Environment.NewLine + "Read PTSA AD failed!";
                Message = Message + Environment.NewLine + "---------------------------------------------------------------";
                return false;
            }

            Message = Message + Environment.NewLine + "S365旧的AD值： " + speed365Dark.ToString(); 

            Message = Message + Environment.NewLine + "\r\n Step 2 - 根据solution计算新的AD值";
            // 使用值计算
            // 获对应的AD值
            float T365DarkOld = speed365Dark;
            // Each ratio divides a live AD value by its stored DI value: t365 by PtsaT365Di, t420
            // by PtsaT420Di and s420 by PtsaS420Di. This is float division, so a zero DI value
            // gives infinity or NaN instead of throwing.
            float timeSignal365Di = time365Dark / PtsaT365Di;
            float _tmp2 = time420Dark / PtsaT420Di;
            float speedSignal420Di = speed420Dark / PtsaS420Di;
            // 只有这种情况下才会跟老版本一致
            float time365DiK, speed365DiK;
            // The new model (see GetSystemParameters) subtracts 1 from the s420 ratio in both
            // terms. A ratio of 1.2 is used as 0.2 there, and as 1.2 in the old model.
            if (IsNewCal)
            {
                time365DiK = (timeSignal365Di + PtsaT1 * (speedSignal420Di - 1));
                speed365DiK = (PtsaT2 * (speedSignal420Di - 1) / _tmp2);
            }
            else
            {
                time365DiK = (timeSignal365Di + PtsaT1 * speedSignal420Di);
                speed365DiK = (PtsaT2 * speedSignal420Di / _tmp2);
            }

            // Target s365 AD from the solution. With solution 50, speed365DiK 10, time365DiK 2,
            // slope 40 and PtsaS365Di 1000, it gives ((50 - 10) * 2 / 40 + 1) * 1000 = 3000.
            float newT365DarkOld = ((solution - speed365DiK) * time365DiK / PtsaSlope + 1) * PtsaS365Di;

            Message = Message + Environment.NewLine + "S365新的AD值： " + newT365DarkOld.ToString();

            Message = Message + Environment.NewLine + "\r\n Step 3 - 计算新的补偿系数";           
            // 计算对应档位的T365的值
            float hasCompentating = 200/PGA;
            // Equivalent to originScmpOld + (new AD - old AD) / (200 / PGA). At PGA 50 the divisor
            // is 4, so with an old AD of 1000, a target of 3000 and an old slot of 10, the new
            // slot is 10 + 2000 / 4 = 510. At PGA 200 the divisor is 1.
            float originScmpNew = newT365DarkOld/ hasCompentating- (T365DarkOld/ hasCompentating - originScmpOld);
            Message = Message + Environment.NewLine + "S365新的旧偿系数： " + originScmpOld.ToString();
            Message = Message + Environment.NewLine + "S365新的补偿系数： " + originScmpNew.ToString();

            // 更新对应档位的原档位下的补偿系数的值 
            Message = Message + Environment.NewLine + "\r\n Step 4 - 回写新的补偿系数";
            // Only the chosen slot changes, and the same index-to-slot mapping as above applies.
            switch (index)
            {
                case 0:
                    originScmp0 = originScmpNew;
                    break;
                case 1:
                    originScmp1 = originScmpNew;
                    break;
                case 2:
                    originScmp2 = originScmpNew;
                    break;
                case 3:
                    originScmp3 = originScmpNew;
                    break;
                case 4:
                    originScmp4 = originScmpNew;
                    break;
                case 5:
                    originScmp5 = originScmpNew;
                    break;
                case 6:
                    originScmp6 = originScmpNew;
                    break;
                case 7:
                default:
                    originScmp7 = originScmpNew;
                    break;
            }

            // If the write succeeds, one measurement checks the new slot, and its success (status
            // 0) becomes the result. A failed write returns false without measuring.
            if (await SetPtsaParameters2() == true)
            {
                bool rc = await PtsaReadValue();
                Message = Message + Environment.NewLine + "---------------------------------------------------------------";
                return rc; 
            }
            Message = Message + Environment.NewLine + "---------------------------------------------------------------";
            return false;
        }
        /// <summary>
        /// These thin wrappers tie each PGA solution property to its slot index, so the view can
        /// bind one command per level.
        /// </summary>
        public async Task<bool> Ptsa2SetCompensationPGA200()
        {
            return await _PTSA2CompensationSet((float)Ptsa2Solution200PGA, 7);
        }
        public async Task<bool> Ptsa2SetCompensationPGA100()
        {
            return await _PTSA2CompensationSet((float)Ptsa2Solution100PGA, 6);
        }
        public async Task<bool> Ptsa2SetCompensationPGA50()
        {
            return await _PTSA2CompensationSet((float)Ptsa2Solution50PGA, 5);
        }
        public async Task<bool> Ptsa2SetCompensationPGA20()
        {
            return await _PTSA2CompensationSet((float)Ptsa2Solution20PGA, 4);
        }
        public async Task<bool> Ptsa2SetCompensationPGA10()
        {
            return await _PTSA2CompensationSet((float)Ptsa2Solution10PGA, 3);
        }
        public async Task<bool> Ptsa2SetCompensationPGA5()
        {
            return await _PTSA2CompensationSet((float)Ptsa2Solution5PGA, 2);
        }

        #endregion

        #region pH/ORP
        // pH ORP
        public async Task<bool> GetpHORPParameters()
        {
            // Reads the pH/ORP block (serial, paired MAC, stability limit). On versions newer than
            // v1.0r268 it then reads the bond MAC separately and uses that instead. On those
            // versions, a failed bond MAC read makes the whole method return false even though the
            // block read succeeded.
            if (_sfcMaster == null)
            {
                return false;
            }

            bool rc = false;

            SP710pHORPParameter para = await _sfcMaster.Get710pHORPParameters();
            if (para == null)
            {
                Message = Message + Environment.NewLine + "Read pH/ORP parameter failed!";
            }
            else{
                Message = Message + Environment.NewLine + "Read pH/ORP parameter success!";
                // The main unit's block supplies only the serial, the paired MAC and the stability
                // limit. The slope and intercept properties are not filled here.
                pHORPSerial = ModbusUtility.ConvertCharToString(para.Serail);
                WirelessBaundMac = ModbusUtility.ConvertCharToString(para.BaundMac);
                pHStableLimit = para.StableLimitmV;

                // Relies on SysSoftVersion from an earlier system read. If it is still null,
                // CompareVersions returns -1 and the extra read is skipped.
                if (CompareVersions(SysSoftVersion, "v1.0r268") > 0)
                {
                    ushort[] mac = await _sfcMaster.GetSp710BondMac();
                    if (mac != null)
                    {
                        // Eight registers are turned into a byte buffer, and its first 16 bytes
                        // become the characters of the MAC text.
                        byte[] buffer = ModbusUtility.GetAsciiBytes(mac, 0, 8);
                        char[] value = new char[16];
                        for (int i = 0; i < value.Length; i++)
                        {
                            value[i] = (char)buffer[i];
                        }
                        WirelessBaundMac = ModbusUtility.ConvertCharToString(value);
                        Message = Message + Environment.NewLine + "Read Bond MAC success!";
                        rc = true;
                    }
                    else
                    {
                        Message = Message + Environment.NewLine + "Read Bond MAC failed!";
                    }
                }else{
                    rc = true;
                }
            }
            return rc;
        }

        public async Task SetpHOrpModulePN(string selection)
        {
            // Int32.Parse throws FormatException on text that is not a number, so the view must
            // pass a numeric selection.
            int sel = Int32.Parse(selection);

            // Selection 2 and 3 each pick their own product number. Every other number, including
            // 1, falls back to 50303.
            if (sel == 2)
            {
                pHORModelPN = 50309;
            }
            else if (sel == 3)
            {
                pHORModelPN = 50312;
            }
            else
            {
                pHORModelPN = 50303;
            }
            // On success the pH/ORP block is re-read so the tab reflects the change. A failure
            // leaves pHORModelPN showing the value that was attempted.
            if (await _sfcMaster.SetpHORPModelPN(pHORModelPN))
            {
                Message = Message + Environment.NewLine + "Write pH/ORP module PN success!";
                await GetpHORPParameters();
            }
            else
            {
                Message = Message + Environment.NewLine + "Write pH/ORP module PN failed!";
            }
        }
        /// <summary>
        /// Despite the name, this only writes pHStableLimit. No other pH/ORP value is sent.
        /// </summary>
        public async Task SetpHORPParameters()
        {
            // pH StableLimit mV
            if (await _sfcMaster.SetpHStableLimit(pHStableLimit))
            {
                Message = Message + Environment.NewLine + "Set pH StableLimit mV success!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set pH StableLimit mV failed!";
            }
        }
        public async Task RestorepHORPParameters()
        {
            // The pH/ORP parameters are re-read whether or not the restore succeeded, so the tab
            // always reflects the device afterwards.
            if (await _sfcMaster.RestorepHORPModelParameters())
            {
                Message = Message + Environment.NewLine + "Restore pH/ORP Model parameters success!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Restore pH/ORP Model parameters failed!";
            }
            await GetpHORPParameters();
        }
        /// <summary>
        /// Reads stored pH test samples as register pairs and logs each one as a float labelled mV.
        /// </summary>
        public async Task GetpHTestData()
        {
            Message = Message + Environment.NewLine + "Start to read pH data!";
            UInt16[] response = await _sfcMaster.GetpHORPTestData();
            if (response == null)
            {
                Message = Message + Environment.NewLine + "Read pH data failed!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Read pH data success!";
                Message = Message + Environment.NewLine + "SN:\t" + pHORPSerial;
                // Each sample is two registers with the high half second, matching the GetSingle
                // order elsewhere. An odd trailing register is ignored.
                for (int i = 0; i < response.Length / 2; i++)
                {
                    float pH = ModbusUtility.GetSingle(response[2 * i + 1], response[2 * i]);
                    Message = Message + Environment.NewLine + (i + 1).ToString() + "\t" + pH.ToString() + "\tmV";
                }
            }
        }

        public async Task CalibratepH(string pHSolution)
        {
            // The text is parsed as an int and then cast to ushort. "7" becomes 7.
            ushort solution = (ushort)Int32.Parse(pHSolution);
            // The solution must be set before calibrating. If setting it fails, calibration is not
            // attempted.
            if(! await _sfcMaster.SetpHCalSolution(solution))
            {
                Message = Message + Environment.NewLine + "Set pH calibrate solution failed!";
                return;
            }

            // Word 0 nonzero means the command failed. Word 1 is the result: 0 is success, 1 too
            // high, 2 too low, and any other nonzero value fails without detail.
            ushort[] response = await _sfcMaster.CalibratepH();
            if (response == null)
            {
                Message = Message + Environment.NewLine + "Calibrate pH failed!";
            }
            else if (response[0] != 0)
            {
                Message = Message + Environment.NewLine + "Calibrate pH failed!";
            }
            else if(response[1] != 0)
            {
                Message = Message + Environment.NewLine + "Calibrate pH failed!";
                if (response[1] == 1)
                {
                    Message = Message + Environment.NewLine + "pH solution too high!";
                }
                else if (response[1] == 2)
                {
                    Message = Message + Environment.NewLine + "pH solution too low!";
                }
            }
            else
            {
                Message = Message + Environment.NewLine + "Calibrate pH " + solution.ToString() +" success!";
            }
        }

        /// <summary>
        /// Word 0 must be 0 for success; the pH value is the float in words 1 and 2, high half in
        /// word 2.
        /// </summary>
        public async Task MeasurepH()
        {
            ushort[] response = await _sfcMaster.MeasurepH();
            if (response == null)
            {
                Message = Message + Environment.NewLine + "Measure pH failed!";
            }
            else if (response[0] != 0)
            {
                Message = Message + Environment.NewLine + "Measure pH failed!";
            }
            else
            {
                float value = ModbusUtility.GetSingle(response[2], response[1]);
                Message = Message + Environment.NewLine + "Measure pH success!";
                Message = Message + Environment.NewLine + "pH vaule: " + value.ToString();
            }
        }
        /// <summary>
        /// Sends OrpCalibSolution. CalibrateOrp uses whatever value the device last accepted.
        /// </summary>
        public async Task SetOrpCalibSolution()
        {
            if (await _sfcMaster.SetOrpCalSolution(OrpCalibSolution))
            {
                Message = Message + Environment.NewLine + "Set orp calib solution success!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set orp calib solution failed!";
            }
        }
        /// <summary>
        /// Unlike pH calibration, success here is result code 1 in word 1. Codes 2 and 3 mean too
        /// high and too low, and anything else fails without detail. Word 0 must still be 0.
        /// </summary>
        public async Task CalibrateOrp()
        {
            ushort[] response = await _sfcMaster.CalibrateOrp();
            if (response == null)
            {
                Message = Message + Environment.NewLine + "Calibrate orp failed!";
            }
            else if (response[0] != 0)
            {
                Message = Message + Environment.NewLine + "Calibrate orp failed!";
            }
            else if (response[1] == 1)
            {
                Message = Message + Environment.NewLine + "Calibrate orp succes!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Calibrate orp failed!";
                if (response[1] == 2)
                {
                    Message = Message + Environment.NewLine + "orp solution too high!";
                }
                else if (response[1] == 3)
                {
                    Message = Message + Environment.NewLine + "orp solution too low!";
                }
            }

        }

        /// <summary>
        /// Same reply layout as MeasurepH. The value is logged in mV.
        /// </summary>
        public async Task MeasureOrp()
        {
            ushort[] response = await _sfcMaster.MeasureOrp();
            if (response == null)
            {
                Message = Message + Environment.NewLine + "Measure orp failed!";
            }
            else if (response[0] != 0)
            {
                Message = Message + Environment.NewLine + "Measure orp failed!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Measure orp success!";
                float value = ModbusUtility.GetSingle(response[2], response[1]);
                Message = Message + Environment.NewLine + "Orp value: " + value.ToString() + "mV";
            }
        }
        #endregion
        #region pHORP Model

        /// <summary>
        /// Reads the pH/ORP module's own system block, with the same NUL trimming as the main unit.
        /// Unlike GetSystemParameters, it reads no timing values and derives no calibration model.
        /// </summary>
        public async Task<bool> pHModuleGetSystemParameters()
        {
            if(_sfcMaster == null)
            { 
                return false;
            }

            // A failed read sets pHModuleSys to null. ParaSaveAsCsv stops before exporting in that
            // case.
            pHModuleSys = await _sfcMaster.GetSp710pHORPModelSysParameters();
            if (pHModuleSys == null)
            {
                Message = Message + Environment.NewLine + "Read system parameter failed!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Read system parameter success!";
                pHModuleSysRunStatus = pHModuleSys.RunStatus;
                pHModuleSysCommStatus = pHModuleSys.CommStatus;
                pHModuleSysCalibStatus = pHModuleSys.CalibStatus;
                pHModuleSysConfigStatus = pHModuleSys.ConfigStatus;
                pHModuleSysProductNumber = pHModuleSys.ProductNumber;
                pHModuleSysDeviceName = new string(pHModuleSys.DeviceName);
                int _index = pHModuleSysDeviceName.IndexOf('\0');
                if (_index != -1)
                {
                    pHModuleSysDeviceName = pHModuleSysDeviceName.Substring(0, _index);
                }
                pHModuleSysSerial = new string(pHModuleSys.Serial);
                _index = pHModuleSysSerial.IndexOf('\0');
                if (_index != -1)
                {
                    pHModuleSysSerial = pHModuleSysSerial.Substring(0, _index);
                }
                pHModuleSysHardVersion = new string(pHModuleSys.HardVersion);
                _index = pHModuleSysHardVersion.IndexOf('\0');
                if (_index != -1)
                {
                    pHModuleSysHardVersion = pHModuleSysHardVersion.Substring(0, _index);
                }
                pHModuleSysSoftVersion = new string(pHModuleSys.SoftVersion);
                _index = pHModuleSysSoftVersion.IndexOf('\0');
                if (_index != -1)
                {
                    pHModuleSysSoftVersion = pHModuleSysSoftVersion.Substring(0, _index);
                }
                pHModuleSysIsBrarelia = pHModuleSys.IsBrarelia;
                for (int i = 0; i < pHModuleSys.Rsv.Length; i++)
                {
                    pHModuleSysRsv[i] = pHModuleSys.Rsv[i];
                }

                return true;
            }
            // Reached only when the read returned null; the success path returns true inside the
            // else branch.
            return false;
        }
        /// <summary>
        /// Copies the module parameter block into properties and plain fields, then reads the
        /// battery voltage. A failed battery read is only logged, and the method still returns
        /// true.
        /// </summary>
        public async Task<bool> pHModuleGetParameters()
        {
            if (_sfcMaster == null)
            {
                return false;
            }
            // A null block returns false before any property changes.
            pHModulePara = await _sfcMaster.GetSp710pHORPModelParameters();
            if (pHModulePara == null)
            {
                Message = Message + Environment.NewLine + "Rread pH/ Orp parameters failed!";
                return false;
            }
            else
            {
                pHModuleTimeStamp = pHModulePara.TimeStamp;
                pHModulepHAcidSlope = pHModulePara.pHGainAcid;
                pHModulepHAcidIntercept = pHModulePara.pHInterceptAcid;
                pHModulepHBaseSlope = pHModulePara.pHGainBase;
                pHModulepHBaseIntercept = pHModulePara.pHInterceptBase;
                pHModuleOrpSlope = pHModulePara.orpSlope;
                pHModuleOrpSolution = pHModulePara.orpSolution;
                pHModulepH7CalibVoltage = pHModulePara.pH7CalibVoltage;
                pHModulepH4CalibVoltage = pHModulePara.pH4CalibVoltage;
                pHModulepH10CalibVoltage = pHModulePara.pH10CalibVoltage;
                pHModuleBTLEConfigFlag = pHModulePara.BTLEConfigFlag;
                pHModuleBatteryLowVoltage10 = pHModulePara.BatteryLowVoltage10;
                pHModuleTempRtdCurrent = pHModulePara.TempRtdCurrent;
                pHModuleTempR0 = pHModulePara.TempR0;
                pHModuleTempRtda = pHModulePara.TempRtda;
                pHModuleBTLEWorkMode = pHModulePara.BTLEWorkMode;
                pHModuleBatteryVoltage = pHModulePara.BatteryVoltage;
                pHModuleRunTimeSec = pHModulePara.RunTime;
                Message = Message + Environment.NewLine + "Rread pH/Orp parameters success!";

                // The first entry of the returned array is used as the battery voltage in volts.
                float[] val = await _sfcMaster.pHOrpModuleReadBattery();
                if (val == null)
                {
                    Message = Message + Environment.NewLine + "Rread pH/Orp battery failed!";
                }
                else
                {
                    pHModuleBattery = val[0];
                    Message = Message + Environment.NewLine + "Rread pH/Orp battery success!";
                    Message = Message + Environment.NewLine + "pH Modue Battery: " + pHModuleBattery.ToString() + "V";
                }
                return true;
            }
        }
        #endregion

        #region Turbidity

        /// <summary>
        /// Reads the turbidity block and copies its three-range arrays into Low, Mid and High
        /// properties. A null reply returns false and leaves TurbPara null.
        /// </summary>
        public async Task<bool> TurbReadParameters()
        {
            if (_sfcMaster == null)
            {
                return false;
            }
            TurbPara = await _sfcMaster.GetHM1700TurbParameters();
            if (TurbPara == null)
            {
                Message = Message + Environment.NewLine + "Read turbidity parameters failed!";
                return false;
            }

            // Index 0 is low, 1 is mid and 2 is high, for every array in the block.
            TurbCalSolutionLow = TurbPara.CalSolution[0];
            TurbCalSolutionMid = TurbPara.CalSolution[1];
            TurbCalSolutionHigh = TurbPara.CalSolution[2];
            TurbMaxValue = TurbPara.MaxValue;
            Turbs470PGA = TurbPara.s470PGA;
            TurbRsv1 = TurbPara.Rsv1;

            TurbSlopeLow = TurbPara.Slope[0];
            TurbSlopeMid = TurbPara.Slope[1];
            TurbSlopeHigh = TurbPara.Slope[2];
            TurbOffsetLow = TurbPara.Offset[0];
            TurbOffsetMid = TurbPara.Offset[1];
            TurbOffsetHigh = TurbPara.Offset[2];
            Turbs470DILow = TurbPara.s470Di[0];
            Turbs470DIMid = TurbPara.s470Di[1];
            Turbs470DIHigh = TurbPara.s470Di[2];
            TurbCS470Low = TurbPara.cS470[0];
            TurbCS470Mid = TurbPara.cS470[1];
            TurbCS470High = TurbPara.cS470[2];
            TurbAutoMinLow = TurbPara.LowAutoCurrentMin;
            TurbAutoMaxLow = TurbPara.LowAutoCurrentMax;
            TurbAutoMinMid = TurbPara.MidAutoCurrentMin;
            TurbAutoMaxMid = TurbPara.MidAutoCurrentMax;
            TurbAutoMinHigh = TurbPara.HighAutoCurrentMin;
            TurbAutoMaxHigh = TurbPara.HighAutoCurrentMax;
            TurbChangeLimit[0] = TurbPara.ChangeLimit[0];
            TurbChangeLimit[1] = TurbPara.ChangeLimit[1];
            TurbChangeLimit[2] = TurbPara.ChangeLimit[2];
            // The reserved words are copied by position into TurbRsv, which holds two entries.
            for (int i = 0; i < TurbPara.Rsv.Length; i++)
            {
                TurbRsv[i] = TurbPara.Rsv[i];
            }
            Message = Message + Environment.NewLine + "Read turbidity parameters success!";

            return true;
        }

        /// <summary>
        /// Updates the existing TurbPara in place from the properties and writes it. A successful
        /// TurbReadParameters must run first, because after a failed read TurbPara is null. Any
        /// block field without a matching property keeps the value from that read.
        /// </summary>
        public async Task<bool> TurbWriteParameters()
        {
            if (_sfcMaster == null)
            {
                return false;
            }
            // Unlike SetPtsaParameters, no new object is built, so the block keeps everything the
            // device sent except the fields assigned below.
            TurbPara.CalSolution[0] = TurbCalSolutionLow;
            TurbPara.CalSolution[1] = TurbCalSolutionMid;
            TurbPara.CalSolution[2] = TurbCalSolutionHigh;
            TurbPara.MaxValue = TurbMaxValue;
            TurbPara.s470PGA = Turbs470PGA;
            TurbPara.Rsv1 = TurbRsv1;

            TurbPara.Slope[0] = TurbSlopeLow;
            TurbPara.Slope[1] = TurbSlopeMid;
            TurbPara.Slope[2] = TurbSlopeHigh;
            TurbPara.Offset[0] = TurbOffsetLow;
            TurbPara.Offset[1] = TurbOffsetMid;
            TurbPara.Offset[2] = TurbOffsetHigh;
            TurbPara.s470Di[0] = Turbs470DILow;
            TurbPara.s470Di[1] = Turbs470DIMid;
            TurbPara.s470Di[2] = Turbs470DIHigh;
            TurbPara.cS470[0] = TurbCS470Low;
            TurbPara.cS470[1] = TurbCS470Mid;
            TurbPara.cS470[2] = TurbCS470High;
            TurbPara.LowAutoCurrentMin = TurbAutoMinLow;
            TurbPara.LowAutoCurrentMax = TurbAutoMaxLow;
            TurbPara.MidAutoCurrentMin = TurbAutoMinMid;
            TurbPara.MidAutoCurrentMax = TurbAutoMaxMid;
            TurbPara.HighAutoCurrentMin = TurbAutoMinHigh;
            TurbPara.HighAutoCurrentMax = TurbAutoMaxHigh;
            TurbPara.ChangeLimit[0] = TurbChangeLimit[0];
            TurbPara.ChangeLimit[1] = TurbChangeLimit[1];
            TurbPara.ChangeLimit[2] = TurbChangeLimit[2];
            for (int i = 0; i < TurbPara.Rsv.Length; i++)
            {
                TurbPara.Rsv[i] = TurbRsv[i];
            }
            // Returns false without a read-back. The properties still hold what was attempted.
            if (! await _sfcMaster.SetHM1700TurbParameter(TurbPara))
            {
                Message = Message + Environment.NewLine + "Read turbidity parameters failed!";
                return false;
            }
            Message = Message + Environment.NewLine + "Write turbidity parameters success!";
            return true;
        }
        #endregion
        #region Public base properties
        /// <summary>
        /// The tab's log. Every operation appends Environment.NewLine plus text. Starting from
        /// null, the first append yields a string that begins with a newline, because null
        /// concatenates as empty.
        /// </summary>
        public string Message
        {
            get { return _Message; }
            set
            {
                // Appended text always makes a different string, so each log line raises a change
                // notification.
                if (String.Equals(_Message, value)) return;
                _Message = value;
                RaisePropertyChanged(() => Message);
            }
        }
    
        public int TableIndex
        {
            get { return _TableIndex; }
            set
            {
                if (_TableIndex == value) return;
                _TableIndex = value;
                RaisePropertyChanged(() => TableIndex);
            }
        }

        /// <summary>
        /// Set from GetWorkStatus with the device's reply, or from SetWorkStatus with fixed text.
        /// </summary>
        public string WorkStatus
        {
            get { return _WorkStatus; }
            set
            {
                if (String.Equals(_WorkStatus, value)) return;
                _WorkStatus = value;
                RaisePropertyChanged(() => WorkStatus);
            }
        }

        /// <summary>
        /// Command properties use Object.Equals, so replacing a command with the same instance
        /// raises nothing.
        /// </summary>
        public ReactiveCommand SetWorkStatusCommand
        {
            get { return _SetWorkStatusCommand; }
            set
            {
                if (Object.Equals(_SetWorkStatusCommand, value)) return;
                _SetWorkStatusCommand = value;
                RaisePropertyChanged(() => SetWorkStatusCommand);
            }
        }
        public ReactiveCommand GetWorkStatusCommand
        {
            get { return _GetWorkStatusCommand; }
            set
            {
                if (Object.Equals(_GetWorkStatusCommand, value)) return;
                _GetWorkStatusCommand = value;
                RaisePropertyChanged(() => GetWorkStatusCommand);
            }
        }

       // System commands
        public ReactiveCommand SysSetSerialCommand
        {
            get { return _SysSetSerialCommand; }
            set
            {
                if (Object.Equals(_SysSetSerialCommand, value)) return;
                _SysSetSerialCommand = value;
                RaisePropertyChanged(() => SysSetSerialCommand);
            }
        }
        public ReactiveCommand SysSetHardVersionCommand
        {
            get { return _SysSetHardVersionCommand; }
            set
            {
                if (Object.Equals(_SysSetHardVersionCommand, value)) return;
                _SysSetHardVersionCommand = value;
                RaisePropertyChanged(() => SysSetHardVersionCommand);
            }
        }
        public ReactiveCommand SysSetDeviceNameCommand
        {
            get { return _SysSetDeviceNameCommand; }
            set
            {
                if (Object.Equals(_SysSetDeviceNameCommand, value)) return;
                _SysSetDeviceNameCommand = value;
                RaisePropertyChanged(() => SysSetDeviceNameCommand);
            }
        }
        public ReactiveCommand SysReadCommand
        {
            get { return _SysReadCommand; }
            set
            {
                if (Object.Equals(_SysReadCommand, value)) return;
                _SysReadCommand = value;
                RaisePropertyChanged(() => SysReadCommand);
            }
        }
        public ReactiveCommand SysFactoryDefaultCommand
        {
            get { return _SysFactoryDefaultCommand; }
            set
            {
                if (Object.Equals(_SysFactoryDefaultCommand, value)) return;
                _SysFactoryDefaultCommand = value;
                RaisePropertyChanged(() => SysFactoryDefaultCommand);
            }
        }
        public ReactiveCommand SetPowerOffTimeCommand
        {
            get { return _SetPowerOffTimeCommand; }
            set
            {
                if (Object.Equals(_SetPowerOffTimeCommand, value)) return;
                _SetPowerOffTimeCommand = value;
                RaisePropertyChanged(() => SetPowerOffTimeCommand);
            }
        }
        public ReactiveCommand SetScreenOffTimeCommand
        {
            get { return _SetScreenOffTimeCommand; }
            set
            {
                if (Object.Equals(_SetScreenOffTimeCommand, value)) return;
                _SetScreenOffTimeCommand = value;
                RaisePropertyChanged(() => SetScreenOffTimeCommand);
            }
        }
        public ReactiveCommand SetPNCommand
        {
            get { return _SetPNCommand; }
            set
            {
                if (Object.Equals(_SetPNCommand, value)) return;
                _SetPNCommand = value;
                RaisePropertyChanged(() => SetPNCommand);
            }
        }
        public ReactiveCommand SetPN710Command
        {
            get { return _SetPN710Command; }
            set
            {
                if (Object.Equals(_SetPN710Command, value)) return;
                _SetPN710Command = value;
                RaisePropertyChanged(() => SetPN710Command);
            }
        }
        public ReactiveCommand SetPN710BCommand
        {
            get { return _SetPN710BCommand; }
            set
            {
                if (Object.Equals(_SetPN710BCommand, value)) return;
                _SetPN710BCommand = value;
                RaisePropertyChanged(() => SetPN710BCommand);
            }
        }
        public ReactiveCommand SetPN710USCommand
        {
            get { return _SetPN710USCommand; }
            set
            {
                if (Object.Equals(_SetPN710USCommand, value)) return;
                _SetPN710USCommand = value;
                RaisePropertyChanged(() => SetPN710USCommand);
            }
        }
        public ReactiveCommand SetPN710BUSCommand
        {
            get { return _SetPN710BUSCommand; }
            set
            {
                if (Object.Equals(_SetPN710BUSCommand, value)) return;
                _SetPN710BUSCommand = value;
                RaisePropertyChanged(() => SetPN710BUSCommand);
            }
        }
        public ReactiveCommand SetPN710CACommand
        {
            get { return _SetPN710CACommand; }
            set
            {
                if (Object.Equals(_SetPN710CACommand, value)) return;
                _SetPN710CACommand = value;
                RaisePropertyChanged(() => SetPN710CACommand);
            }
        }
        public ReactiveCommand SetPN710BCACommand
        {
            get { return _SetPN710BCACommand; }
            set
            {
                if (Object.Equals(_SetPN710BCACommand, value)) return;
                _SetPN710BCACommand = value;
                RaisePropertyChanged(() => SetPN710BCACommand);
            }
        }
        public ReactiveCommand SysRestartBTLECommand
        {
            get { return _SysRestartBTLECommand; }
            set
            {
                if (Object.Equals(_SysRestartBTLECommand, value)) return;
                _SysRestartBTLECommand = value;
                RaisePropertyChanged(() => SysRestartBTLECommand);
            }
        }
        public ReactiveCommand EnableFlcnCommand
        {
            get { return _EnableFlcnCommand; }
            set
            {
                if (Object.Equals(_EnableFlcnCommand, value)) return;
                _EnableFlcnCommand = value;
                RaisePropertyChanged(() => EnableFlcnCommand);
            }
        }
        public ReactiveCommand DisableFlcnCommand
        {
            get { return _DisableFlcnCommand; }
            set
            {
                if (Object.Equals(_DisableFlcnCommand, value)) return;
                _DisableFlcnCommand = value;
                RaisePropertyChanged(() => DisableFlcnCommand);
            }
        }
        #endregion
        // System parameters
        #region Public system properties
        public UInt32 SysProductNumber
        {
            get { return _SysProductNumber; }
            set 
            {
                if (_SysProductNumber == value) return;
                _SysProductNumber = value;
                RaisePropertyChanged(() => SysProductNumber);
                
            }
        }
        public string SysDeviceName
        {
            get { return _SysDeviceName; }
            set
            {
                if (String.Equals(_SysDeviceName, value)) return;
                _SysDeviceName = value;
                RaisePropertyChanged(() => SysDeviceName);
            }
        }
        public string SysSerial
        {
            get { return _SysSerial; }
            set 
            {
                if (String.Equals(_SysSerial, value)) return;
                _SysSerial = value;
                RaisePropertyChanged(() => SysSerial);
            }
        }
        public string SysHardVersion
        {
            get { return _SysHardVersion; }
            set 
            {
                if (String.Equals(_SysHardVersion, value)) return;
                _SysHardVersion = value;
                RaisePropertyChanged(() => SysHardVersion);
            }
        }
        public string SysSoftVersion
        {
            get { return _SysSoftVersion; }
            set 
            {
                if (String.Equals(_SysSoftVersion, value)) return;
                _SysSoftVersion = value;
                RaisePropertyChanged(() => SysSoftVersion);
            }
        }
        /// <summary>
        /// SetWorkStatus assigns 300 or 60 here before sending it. GetSystemParameters overwrites
        /// it only when the device returns a nonzero value.
        /// </summary>
        public UInt16 PowerOffTime
        {
            get { return _PowerOffTime; }
            set
            {
                if (_PowerOffTime == value) return;
                _PowerOffTime = value;
                RaisePropertyChanged(() => PowerOffTime);
            }
        }
        public UInt16 ScreenOffTime
        {
            get { return _ScreenOffTime; }
            set
            {
                if (_ScreenOffTime == value) return;
                _ScreenOffTime = value;
                RaisePropertyChanged(() => ScreenOffTime);
            }
        }
        public bool IsSP700Enable
        {
            get { return _IsSP700Enable; }
            set
            {
                if (_IsSP700Enable == value) return;
                _IsSP700Enable = value;
                RaisePropertyChanged(() => IsSP700Enable);
            }
        }
        public bool IsSP700BEnable
        {
            get { return _IsSP700BEnable; }
            set
            {
                if (_IsSP700BEnable == value) return;
                _IsSP700BEnable = value;
                RaisePropertyChanged(() => IsSP700BEnable);
            }
        }
        public string FluoresceinStatus
        {
            get { return _FluoresceinStatus; }
            set
            {
                if (String.Equals(_FluoresceinStatus, value)) return;
                _FluoresceinStatus = value;
                RaisePropertyChanged(() => FluoresceinStatus);
            }
        }
        public int PNIndex
        {
            get { return _PNIndex; }
            set
            {
                if(_PNIndex == value) return;
                _PNIndex = value;
                RaisePropertyChanged(() => PNIndex);
            }
        }
        public ReactiveCommand ParaSaveAsCsvCommand
        {
            get { return _ParaSaveAsCsvCommand; }
            set
            {
                if (Object.Equals(_ParaSaveAsCsvCommand, value)) return;
                _ParaSaveAsCsvCommand = value;
                RaisePropertyChanged(() => ParaSaveAsCsvCommand);
            }
        }
        #endregion
        // PTSA Commands
        #region Public ptsa properties

        public float Ptsat1Start
        {
            // The t1 search parameters (start, step, max, min) are read once at the start of
            // PtsaAutoSetT1. Changing them mid-search has no effect on that search.
            get { return _Ptsat1Start; }
            set
            {
                if (_Ptsat1Start == value) return;
                _Ptsat1Start = value;
                RaisePropertyChanged(() => Ptsat1Start);
            }
        }

        public float Ptsat1Step
        {
            get { return _Ptsat1Step; }
            set
            {
                if (_Ptsat1Step == value) return;
                _Ptsat1Step = value;
                RaisePropertyChanged(() => Ptsat1Step);
            }
        }
        public float Ptsat1Max
        {
            get { return _Ptsat1Max; }
            set
            {
                if (_Ptsat1Max == value) return;
                _Ptsat1Max = value;
                RaisePropertyChanged(() => Ptsat1Max);
            }
        }
        public float Ptsat1Min
        {
            get { return _Ptsat1Min; }
            set
            {
                if (_Ptsat1Min == value) return;
                _Ptsat1Min = value;
                RaisePropertyChanged(() => Ptsat1Min);
            }
        }

        /// <summary>
        /// The acceptance window for PtsaAutoSetT1. It is read on every iteration and again for the
        /// final success check.
        /// </summary>
        public float PtsaEndPointMax
        {
            get { return _PtsaEndPointMax; }
            set
            {
                if (_PtsaEndPointMax == value) return;
                _PtsaEndPointMax = value;
                RaisePropertyChanged(() => PtsaEndPointMax);
            }
        }
        public float PtsaEndPointMin
        {
            get { return _PtsaEndPointMin; }
            set
            {
                if (_PtsaEndPointMin == value) return;
                _PtsaEndPointMin = value;
                RaisePropertyChanged(() => PtsaEndPointMin);
            }
        }

        public ReactiveCommand PtsaT1AutoSetCommand
        {
            get { return _PtsaT1AutoSetCommand; }
            set
            {
                if (Object.Equals(_PtsaT1AutoSetCommand, value)) return;
                _PtsaT1AutoSetCommand = value;
                RaisePropertyChanged(() => PtsaT1AutoSetCommand);
            }
        }

        public ReactiveCommand PtsaReadCommand
        {
            get { return _PtsaReadCommand; }
            set
            {
                if (Object.Equals(_PtsaReadCommand, value)) return;
                _PtsaReadCommand = value;
                RaisePropertyChanged(() => PtsaReadCommand);
            }
        }

        public ReactiveCommand PtsaWriteCommand
        {
            get { return _PtsaWriteCommand; }
            set
            {
                if (Object.Equals(_PtsaWriteCommand, value)) return;
                _PtsaWriteCommand = value;
                RaisePropertyChanged(() => PtsaWriteCommand);
            }
        }

        public ReactiveCommand PtsaAutoCurrentCommand
        {
            get { return _PtsaAutoCurrentCommand; }
            set
            {
                if (Object.Equals(_PtsaAutoCurrentCommand, value)) return;
                _PtsaAutoCurrentCommand = value;
                RaisePropertyChanged(() => PtsaAutoCurrentCommand);
            }
        }

        public ReactiveCommand PtsaReadAdCommand
        {
            get { return _PtsaReadAdCommand; }
            set
            {
                if (Object.Equals(_PtsaReadAdCommand, value)) return;
                _PtsaReadAdCommand = value;
                RaisePropertyChanged(() => PtsaReadAdCommand);
            }
        }

        public ReactiveCommand PtsaAdvCalCommand
        {
            get { return _PtsaAdvCalCommand; }
            set
            {
                if (Object.Equals(_PtsaAdvCalCommand, value)) return;
                _PtsaAdvCalCommand = value;
                RaisePropertyChanged(() => PtsaAdvCalCommand);
            }
        }
        public ReactiveCommand PtsaAdvCalReadCommand
        {
            get { return _PtsaAdvCalReadCommand; }
            set
            {
                if (Object.Equals(_PtsaAdvCalReadCommand, value)) return;
                _PtsaAdvCalReadCommand = value;
                RaisePropertyChanged(() => PtsaAdvCalReadCommand); 
            }
        }

        public ReactiveCommand PtsaAdvCaculateCommand
        {
            get { return _PtsaAdvCaculateCommand; }
            set
            {
                if (Object.Equals(_PtsaAdvCaculateCommand, value)) return;
                _PtsaAdvCaculateCommand = value;
                RaisePropertyChanged(() => PtsaAdvCaculateCommand); 
            }
        }

        public ReactiveCommand PtsaAdvCaculateNewCommand
        {
            get { return _PtsaAdvCaculateNewCommand; }
            set
            {
                if (Object.Equals(_PtsaAdvCaculateNewCommand, value)) return;
                _PtsaAdvCaculateNewCommand = value;
                RaisePropertyChanged(() => PtsaAdvCaculateNewCommand);
            }
        }

        public ReactiveCommand PtsaAdvCalWriteCommand
        {
            get { return _PtsaAdvCalWriteCommand; }
            set
            {
                if (Object.Equals(_PtsaAdvCalWriteCommand, value)) return;
                _PtsaAdvCalWriteCommand = value;
                RaisePropertyChanged(() => PtsaAdvCalWriteCommand);
            }
        }

        public ReactiveCommand PtsaRereadCommand
        {
            get { return _PtsaRereadCommand; }
            set
            {
                if (Object.Equals(_PtsaRereadCommand, value)) return;
                _PtsaRereadCommand = value;
                RaisePropertyChanged(() => PtsaRereadCommand);
            }
        }

        public ReactiveCommand PtsaShowRereadValueCommand
        {
            get { return _PtsaShowRereadValueCommand; }
            set
            {
                if (Object.Equals(_PtsaShowRereadValueCommand, value)) return;
                _PtsaShowRereadValueCommand = value;
                RaisePropertyChanged(() => PtsaShowRereadValueCommand);
            }
        }

        /// <summary>
        /// Next advanced-calibration slot, 0 to 9. PtsaAdvCal advances it only on success, and
        /// OnLoaded resets it to 0.
        /// </summary>
        public UInt16 PtsaAdvCalNum
        {
            get { return _PtsaAdvCalNum; }
            set
            {
                if (_PtsaAdvCalNum == value) return;
                _PtsaAdvCalNum = value;
                RaisePropertyChanged(() => PtsaAdvCalNum);
            }
        }
        /// <summary>
        /// True only after a fit whose residual passed its limit. OnLoaded clears it, and any later
        /// rejected fit clears it again.
        /// </summary>
        public bool PtsaAdvWriteEnable
        {
            get { return _PtsaAdvWriteEnable; }
            set
            {
                if (_PtsaAdvWriteEnable == value) return;
                _PtsaAdvWriteEnable = value;
                RaisePropertyChanged(() => PtsaAdvWriteEnable);
            }
        }

        /// <summary>
        /// Next slot in PtsaRereadValue, always wrapped back to 0 to 9 before it is used.
        /// </summary>
        public UInt16 PtsaRereadNum
        {
            get { return _PtsaRereadNum; }
            set
            {
                if (_PtsaRereadNum == value) return;
                _PtsaRereadNum = value;
                RaisePropertyChanged(() => PtsaRereadNum);
            }
        }

        /// <summary>
        /// PtsaSlope, PtsaT1 and PtsaT2 are overwritten by every GetPtsaParameters. PtsaAdvCalWrite
        /// and PtsaAutoSetT1 change them before writing.
        /// </summary>
        public float PtsaSlope
        {
            get { return _PtsaSlope; }
            set
            {
                if (_PtsaSlope == value) return;
                _PtsaSlope = value;
                RaisePropertyChanged(() => PtsaSlope);
            }
        }
        public float PtsaT1
        {
            get { return _PtsaT1; }
            set
            {
                if (_PtsaT1 == value) return;
                _PtsaT1 = value;
                RaisePropertyChanged(() => PtsaT1);
            }
        }
        public float PtsaT2
        {
            get { return _PtsaT2; }
            set
            {
                if (_PtsaT2 == value) return;
                _PtsaT2 = value;
                RaisePropertyChanged(() => PtsaT2);
            }
        }

        public UInt16 Ptsat365d
        {
            get { return _Ptsat365d; }
            set
            {
                if (_Ptsat365d == value) return;
                _Ptsat365d = value;
                RaisePropertyChanged(() => Ptsat365d);
            }
        }
        public UInt16 Ptsas365d
        {
            get { return _Ptsas365d; }
            set
            {
                if (_Ptsas365d == value) return;
                _Ptsas365d = value;
                RaisePropertyChanged(() => Ptsas365d);
            }
        }
        public UInt16 Ptsat420d
        {
            get { return _Ptsat420d; }
            set
            {
                if (_Ptsat420d == value) return;
                _Ptsat420d = value;
                RaisePropertyChanged(() => Ptsat420d);
            }
        }
        public UInt16 Ptsas420d
        {
            get { return _Ptsas420d; }
            set
            {
                if (_Ptsas420d == value) return;
                _Ptsas420d = value;
                RaisePropertyChanged(() => Ptsas420d);
            }
        }
        /// <summary>
        /// The DI values are divisors in _PTSA2CompensationSet. They are refreshed only by
        /// GetPtsaParameters, not by PtsaReadCalZeroValue.
        /// </summary>
        public UInt16 PtsaT365Di
        {
            get { return _PtsaT365Di; }
            set
            {
                if (_PtsaT365Di == value) return;
                _PtsaT365Di = value;
                RaisePropertyChanged(() => PtsaT365Di);
            }
        }

        public UInt16 PtsaS365Di
        {
            get { return _PtsaS365Di; }
            set
            {
                if (_PtsaS365Di == value) return;
                _PtsaS365Di = value;
                RaisePropertyChanged(() => PtsaS365Di);
            }
        }

        public UInt16 PtsaT420Di
        {
            get { return _PtsaT420Di; }
            set
            {
                if (_PtsaT420Di == value) return;
                _PtsaT420Di = value;
                RaisePropertyChanged(() => PtsaT420Di);
            }
        }

        public UInt16 PtsaS420Di
        {
            get { return _PtsaS420Di; }
            set
            {
                if (_PtsaS420Di == value) return;
                _PtsaS420Di = value;
                RaisePropertyChanged(() => PtsaS420Di);
            }
        }

        public UInt16 PtsacT365
        {
            get { return _PtsacT365; }
            set
            {
                if (_PtsacT365 == value) return;
                _PtsacT365 = value;
                RaisePropertyChanged(() => PtsacT365);
            }
        }
        public UInt16 PtsacS365
        {
            get { return _PtsacS365; }
            set
            {
                if (_PtsacS365 == value) return;
                _PtsacS365 = value;
                RaisePropertyChanged(() => PtsacS365);
            }
        }
        public UInt16 PtsacT420
        {
            get { return _PtsacT420; }
            set
            {
                if (_PtsacT420 == value) return;
                _PtsacT420 = value;
                RaisePropertyChanged(() => PtsacT420);
            }
        }
        public UInt16 PtsacS420
        {
            get { return _PtsacS420; }
            set
            {
                if (_PtsacS420 == value) return;
                _PtsacS420 = value;
                RaisePropertyChanged(() => PtsacS420);
            }
        }

        public ushort PtsaSolution
        {
            get { return _PtsaSolution; }
            set
            {
                if (_PtsaSolution == value) return;
                _PtsaSolution = value;
                RaisePropertyChanged(() => PtsaSolution);
            }
        }

        public float PtsaMinValue
        {
            get { return _PtsaMinValue; }
            set
            {
                if (_PtsaMinValue == value) return;
                _PtsaMinValue = value;
                RaisePropertyChanged(() => PtsaMinValue);
            }
        }

        public float PtsaMaxValue
        {
            get { return _PtsaMaxValue; }
            set
            {
                if (_PtsaMaxValue == value) return;
                _PtsaMaxValue = value;
                RaisePropertyChanged(() => PtsaMaxValue);
            }
        }

        public float PtsaColorThreshold
        {
            get { return _PtsaColorThreshold; }
            set
            {
                if (_PtsaColorThreshold == value) return;
                _PtsaColorThreshold = value;
                RaisePropertyChanged(() => PtsaColorThreshold);
            }
        }

        public float PtsaTurbThreshold
        {
            get { return _PtsaTurbThreshold; }
            set
            {
                if (_PtsaTurbThreshold == value) return;
                _PtsaTurbThreshold = value;
                RaisePropertyChanged(() => PtsaTurbThreshold);
            }
        }

        public string PtsaProductName
        {
            get { return _PtsaProductName; }
            set
            {
                if (String.Equals(_PtsaProductName, value)) return;
                _PtsaProductName = value;
                RaisePropertyChanged(() => PtsaProductName);
            }
        }

        public float PtsaProductFactor
        {
            get { return _PtsaProductFactor; }
            set
            {
                if (_PtsaProductFactor == value) return;
                _PtsaProductFactor = value;
                RaisePropertyChanged(() => PtsaProductFactor);
            }
        }

        /// <summary>
        /// A code from the device: 0 is success and 1 to 4 are the warnings mapped in
        /// GetPtsaParameters. It is also written back unchanged by SetPtsaParameters.
        /// </summary>
        public UInt16 PtsaCalResult
        {
            get { return _PtsaCalResult; }
            set
            {
                if (_PtsaCalResult == value) return;
                _PtsaCalResult = value;
                RaisePropertyChanged(() => PtsaCalResult);
            }
        }
        public ushort PtsaS365SwitchGate
        {
            get { return _PtsaS365SwitchGate; }
            set
            {
                if (_PtsaS365SwitchGate == value)
                {
                    return;
                }
                _PtsaS365SwitchGate = value;
                RaisePropertyChanged(() => PtsaS365SwitchGate);
            }
        }
        public float Ptsas365dOff
        {
            get { return _Ptsas365dOff; }
            set
            {
                // A float property, so assigning NaN always raises a change notification, because
                // NaN never equals itself.
                if (_Ptsas365dOff == value)
                {
                    return;
                }
                _Ptsas365dOff = value;
                RaisePropertyChanged(() => Ptsas365dOff);
            }
        }

        public ReactiveCommand PtsaMeasureCommand
        {
            get { return _PtsaMeasureCommand; }
            set
            {
                if (Object.Equals(_PtsaMeasureCommand, value)) return;
                _PtsaMeasureCommand = value;
                RaisePropertyChanged(() => PtsaMeasureCommand);
            }
        }
        
        public ReactiveCommand PtsaCalZeroCommand
        {
            get { return _PtsaCalZeroCommand; }
            set
            {
                if (Object.Equals(_PtsaCalZeroCommand, value)) return;
                _PtsaCalZeroCommand = value;
                RaisePropertyChanged(() => PtsaCalZeroCommand);
            }
        }

        public ReactiveCommand PtsaSetCalSolutionCommand
        {
            get { return _PtsaSetCalSolutionCommand; }
            set
            {
                if (Object.Equals(_PtsaSetCalSolutionCommand, value)) return;
                _PtsaSetCalSolutionCommand = value;
                RaisePropertyChanged(() => PtsaSetCalSolutionCommand);
            }
        }
        public ReactiveCommand PtsaReadCalSolutionCommand
        {
            get { return _PtsaReadCalSolutionCommand; }
            set
            {
                if (Object.Equals(_PtsaReadCalSolutionCommand, value)) return;
                _PtsaReadCalSolutionCommand = value;
                RaisePropertyChanged(() => PtsaReadCalSolutionCommand);
            }
        }

        public ReactiveCommand PtsaParaSaveCommand
        {
            get { return _PtsaParaSaveCommand; }
            set
            {
                if (Object.Equals(_PtsaParaSaveCommand, value)) return;
                _PtsaParaSaveCommand = value;
                RaisePropertyChanged(() => PtsaParaSaveCommand);
            }
        }
        public float PtsaCalSolution
        {
            get { return _PtsaCalSolution; }
            set
            {
                if (_PtsaCalSolution == value) return;
                _PtsaCalSolution = value;
                RaisePropertyChanged(() => PtsaCalSolution);
            }
        }

        /// <summary>
        /// IsOldCal and IsNewCal are always set as opposites by GetSystemParameters. Before the
        /// first successful read both are false, and _PTSA2CompensationSet then uses the old-model
        /// branch.
        /// </summary>
        public bool IsOldCal
        {
            get { return _IsOldCal; }
            set
            {
                if (_IsOldCal == value) return;
                _IsOldCal = value;
                RaisePropertyChanged(() => IsOldCal);
            }
        }
        public bool IsNewCal
        {
            get { return _IsNewCal; }
            set
            {
                if (_IsNewCal == value) return;
                _IsNewCal = value;
                RaisePropertyChanged(() => IsNewCal);
            }
        }

        /// <summary>
        /// Holds "StartPtsa" or "StopPtsa" as the label of the next action. PtsaEnable reads and
        /// flips it.
        /// </summary>
        public string PtsaRunStatus
        {
            get { return _PtsaRunStatus; }
            set
            {
                if (String.Equals(_PtsaRunStatus, value)) return;
                _PtsaRunStatus = value;
                RaisePropertyChanged(() => PtsaRunStatus);
            }
        }

        public ReactiveCommand PtsaEnableCommand
        {
            get { return _PtsaEnableCommand; }
            set
            {
                if (Object.Equals(_PtsaEnableCommand, value)) return;
                _PtsaEnableCommand = value;
                RaisePropertyChanged(() => PtsaEnableCommand);
            }
        }

        public ReactiveCommand PtsaADTestCommand
        {
            get { return _PtsaADTestCommand; }
            set
            {
                if (Object.Equals(_PtsaADTestCommand, value)) return;
                _PtsaADTestCommand = value;
                RaisePropertyChanged(() => PtsaADTestCommand);
            }
        }
        /// <summary>
        /// Base current for PtsaADTest. The first swept value is this plus one step.
        /// </summary>
        public ushort PtsaCurrentStart
        {
            get { return _PtsaCurrentStart; }
            set
            {
                if (_PtsaCurrentStart == value)
                {
                    return;
                }
                _PtsaCurrentStart = value;
                RaisePropertyChanged(() => PtsaCurrentStart);
            }
        }
        /// <summary>
        /// Must be nonzero for PtsaADTest, which divides by it.
        /// </summary>
        public ushort PtsaCurrentStep
        {
            get { return _PtsaCurrentStep; }
            set
            {
                if (_PtsaCurrentStep == value)
                {
                    return;
                }
                _PtsaCurrentStep = value;
                RaisePropertyChanged(() => PtsaCurrentStep);
            }
        }

        public ReactiveCommand Ptsa2ReadCommand
        {
            get { return _Ptsa2ReadCommand; }
            set
            {
                if (Object.Equals(_Ptsa2ReadCommand, value)) return;
                _Ptsa2ReadCommand = value;
                RaisePropertyChanged(() => Ptsa2ReadCommand);
            }
        }
        public ReactiveCommand Ptsa2WriteCommand
        {
            get { return _Ptsa2WriteCommand; }
            set
            {
                if (Object.Equals(_Ptsa2WriteCommand, value)) return;
                _Ptsa2WriteCommand = value;
                RaisePropertyChanged(() => Ptsa2WriteCommand);
            }
        }

        // PTSA compensation parameters
        public float originScmp0
        {
            // Slot 0 of the compensation values, which goes with PGA 1.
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
        /// Slot 0 of the gain values, written back as read by SetPtsaParameters2.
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
        
        // Ptsa compensation test parameters
        public float Ptsa2Solution200PGA
        {
            // Target solution for the PGA 200 level, sent to slot 7.
            get { return _Ptsa2Solution200PGA; }
            set
            {
                if (_Ptsa2Solution200PGA == value)
                {
                    return;
                }
                _Ptsa2Solution200PGA = value;
                RaisePropertyChanged(() => Ptsa2Solution200PGA);
            }
        }
        public ReactiveCommand Ptsa2Set200PGACommand
        {
            get { return _Ptsa2Set200PGACommand; }
            set
            {
                if (Object.Equals(_Ptsa2Set200PGACommand, value)) return;
                _Ptsa2Set200PGACommand = value;
                RaisePropertyChanged(() => Ptsa2Set200PGACommand);
            }
        }

        public float Ptsa2Solution100PGA
        {
            get { return _Ptsa2Solution100PGA; }
            set
            {
                if (_Ptsa2Solution100PGA == value)
                {
                    return;
                }
                _Ptsa2Solution100PGA = value;
                RaisePropertyChanged(() => Ptsa2Solution100PGA);
            }
        }
        public ReactiveCommand Ptsa2Set100PGACommand
        {
            get { return _Ptsa2Set100PGACommand; }
            set
            {
                if (Object.Equals(_Ptsa2Set100PGACommand, value)) return;
                _Ptsa2Set100PGACommand = value;
                RaisePropertyChanged(() => Ptsa2Set100PGACommand);
            }
        }

        public float Ptsa2Solution50PGA
        {
            get { return _Ptsa2Solution50PGA; }
            set
            {
                if (_Ptsa2Solution50PGA == value)
                {
                    return;
                }
                _Ptsa2Solution50PGA = value;
                RaisePropertyChanged(() => Ptsa2Solution50PGA);
            }
        }
        public ReactiveCommand Ptsa2Set50PGACommand
        {
            get { return _Ptsa2Set50PGACommand; }
            set
            {
                if (Object.Equals(_Ptsa2Set50PGACommand, value)) return;
                _Ptsa2Set50PGACommand = value;
                RaisePropertyChanged(() => Ptsa2Set50PGACommand);
            }
        }

        public float Ptsa2Solution20PGA
        {
            get { return _Ptsa2Solution20PGA; }
            set
            {
                if (_Ptsa2Solution20PGA == value)
                {
                    return;
                }
                _Ptsa2Solution20PGA = value;
                RaisePropertyChanged(() => Ptsa2Solution20PGA);
            }
        }
        public ReactiveCommand Ptsa2Set20PGACommand
        {
            get { return _Ptsa2Set20PGACommand; }
            set
            {
                if (Object.Equals(_Ptsa2Set20PGACommand, value)) return;
                _Ptsa2Set20PGACommand = value;
                RaisePropertyChanged(() => Ptsa2Set20PGACommand);
            }
        }

        public float Ptsa2Solution10PGA
        {
            get { return _Ptsa2Solution10PGA; }
            set
            {
                if (_Ptsa2Solution10PGA == value)
                {
                    return;
                }
                _Ptsa2Solution10PGA = value;
                RaisePropertyChanged(() => Ptsa2Solution10PGA);
            }
        }
        public ReactiveCommand Ptsa2Set10PGACommand
        {
            get { return _Ptsa2Set10PGACommand; }
            set
            {
                if (Object.Equals(_Ptsa2Set10PGACommand, value)) return;
                _Ptsa2Set10PGACommand = value;
                RaisePropertyChanged(() => Ptsa2Set10PGACommand);
            }
        }

        public float Ptsa2Solution5PGA
        {
            get { return _Ptsa2Solution5PGA; }
            set
            {
                if (_Ptsa2Solution5PGA == value)
                {
                    return;
                }
                _Ptsa2Solution5PGA = value;
                RaisePropertyChanged(() => Ptsa2Solution5PGA);
            }
        }
        public ReactiveCommand Ptsa2Set5PGACommand
        {
            get { return _Ptsa2Set5PGACommand; }
            set
            {
                if (Object.Equals(_Ptsa2Set5PGACommand, value)) return;
                _Ptsa2Set5PGACommand = value;
                RaisePropertyChanged(() => Ptsa2Set5PGACommand);
            }
        }


        public ReactiveCommand PtsaStartTestCommand
        {
            get { return _PtsaStartTestCommand; }
            set
            {
                if (Object.Equals(_PtsaStartTestCommand, value)) return;
                _PtsaStartTestCommand = value;
                RaisePropertyChanged(() => PtsaStartTestCommand);
            }
        }

        public ReactiveCommand PtsaReadTestCommand
        {
            get { return _PtsaReadTestCommand; }
            set
            {
                if (Object.Equals(_PtsaReadTestCommand, value)) return;
                _PtsaReadTestCommand = value;
                RaisePropertyChanged(() => PtsaReadTestCommand);
            }
        }
        #endregion
        // Turbidity
        #region Public turbidity properties
        public float TurbCalSolutionLow
        {
            // Calibration solution for the low range, stored at TurbPara.CalSolution[0].
            get { return _TurbCalSolutionLow; }
            set
            {
                if (_TurbCalSolutionLow == value) return;
                _TurbCalSolutionLow = value;
                RaisePropertyChanged(() => TurbCalSolutionLow);
            }
        }
        public float TurbCalSolutionMid
        {
            get { return _TurbCalSolutionMid; }
            set
            {
                if (_TurbCalSolutionMid == value) return;
                _TurbCalSolutionMid = value;
                RaisePropertyChanged(() => TurbCalSolutionMid);
            }
        }
        public float TurbCalSolutionHigh
        {
            get { return _TurbCalSolutionHigh; }
            set
            {
                if (_TurbCalSolutionHigh == value) return;
                _TurbCalSolutionHigh = value;
                RaisePropertyChanged(() => TurbCalSolutionHigh);
            }
        }
        public float TurbMaxValue
        {
            get { return _TurbMaxValue; }
            set
            {
                if (_TurbMaxValue == value) return;
                _TurbMaxValue = value;
                RaisePropertyChanged(() => TurbMaxValue);
            }
        }

        /// <summary>
        /// A single value shared by all three turbidity ranges, unlike the per-range arrays.
        /// </summary>
        public UInt16 Turbs470PGA
        {
            get { return _Turbs470PGA; }
            set
            {
                if (_Turbs470PGA == value) return;
                _Turbs470PGA = value;
                RaisePropertyChanged(() => Turbs470PGA);
            }
        }

        public float TurbSlopeLow
        {
            get { return _TurbSlopeLow; }
            set
            {
                if (_TurbSlopeLow == value) return;
                _TurbSlopeLow = value;
                RaisePropertyChanged(() => TurbSlopeLow);
            }
        }
        public float TurbSlopeMid
        {
            get { return _TurbSlopeMid; }
            set
            {
                if (_TurbSlopeMid == value) return;
                _TurbSlopeMid = value;
                RaisePropertyChanged(() => TurbSlopeMid);
            }
        }
        public float TurbSlopeHigh
        {
            get { return _TurbSlopeHigh; }
            set
            {
                if (_TurbSlopeHigh == value) return;
                _TurbSlopeHigh = value;
                RaisePropertyChanged(() => TurbSlopeHigh);
            }
        }

        public float TurbOffsetLow
        {
            get { return _TurbOffsetLow; }
            set
            {
                if (_TurbOffsetLow == value) return;
                _TurbOffsetLow = value;
                RaisePropertyChanged(() => TurbOffsetLow);
            }
        }
        public float TurbOffsetMid
        {
            get { return _TurbOffsetMid; }
            set
            {
                if (_TurbOffsetMid == value) return;
                _TurbOffsetMid = value;
                RaisePropertyChanged(() => TurbOffsetMid);
            }
        }
        public float TurbOffsetHigh
        {
            get { return _TurbOffsetHigh; }
            set
            {
                if (_TurbOffsetHigh == value) return;
                _TurbOffsetHigh = value;
                RaisePropertyChanged(() => TurbOffsetHigh);
            }
        }

        public UInt16 Turbs470DILow
        {
            get { return _Turbs470DILow; }
            set
            {
                if (_Turbs470DILow == value) return;
                _Turbs470DILow = value;
                RaisePropertyChanged(() => Turbs470DILow);
            }
        }
        public UInt16 Turbs470DIMid
        {
            get { return _Turbs470DIMid; }
            set
            {
                if (_Turbs470DIMid == value) return;
                _Turbs470DIMid = value;
                RaisePropertyChanged(() => Turbs470DIMid);
            }
        }
        public UInt16 Turbs470DIHigh
        {
            get { return _Turbs470DIHigh; }
            set
            {
                if (_Turbs470DIHigh == value) return;
                _Turbs470DIHigh = value;
                RaisePropertyChanged(() => Turbs470DIHigh);
            }
        }

        public UInt16 TurbCS470Low
        {
            get { return _TurbCS470Low; }
            set
            {
                if (_TurbCS470Low == value) return;
                _TurbCS470Low = value;
                RaisePropertyChanged(() => TurbCS470Low);
            }
        }
        public UInt16 TurbCS470Mid
        {
            get { return _TurbCS470Mid; }
            set
            {
                if (_TurbCS470Mid == value) return;
                _TurbCS470Mid = value;
                RaisePropertyChanged(() => TurbCS470Mid);
            }
        }
        public UInt16 TurbCS470High
        {
            get { return _TurbCS470High; }
            set
            {
                if (_TurbCS470High == value) return;
                _TurbCS470High = value;
                RaisePropertyChanged(() => TurbCS470High);
            }
        }

                
        /// <summary>
        /// TurbAutoMinLow and TurbAutoMaxLow, and their Mid and High counterparts, map to the six
        /// named auto-current fields of HM1700TurbidityParameter, not to arrays.
        /// </summary>
        public UInt16 TurbAutoMinLow
        {
            get { return _TurbAutoMinLow; }
            set 
            {
                if (_TurbAutoMinLow == value) return;
                _TurbAutoMinLow = value;
                RaisePropertyChanged(() => TurbAutoMinLow);
            }
        }

        public UInt16 TurbAutoMaxLow
        {
            get { return _TurbAutoMaxLow; }
            set
            {
                if (_TurbAutoMaxLow == value) return;
                _TurbAutoMaxLow = value;
                RaisePropertyChanged(() => TurbAutoMaxLow);
            }
        }

        public UInt16 TurbAutoMinMid
        {
            get { return _TurbAutoMinMid; }
            set
            {
                if (_TurbAutoMinMid == value) return;
                _TurbAutoMinMid = value;
                RaisePropertyChanged(() => TurbAutoMinMid);
            }
        }

        public UInt16 TurbAutoMaxMid
        {
            get { return _TurbAutoMaxMid; }
            set
            {
                if (_TurbAutoMaxMid == value) return;
                _TurbAutoMaxMid = value;
                RaisePropertyChanged(() => TurbAutoMaxMid);
            }
        }

        public UInt16 TurbAutoMinHigh
        {
            get { return _TurbAutoMinHigh; }
            set
            {
                if (_TurbAutoMinHigh == value) return;
                _TurbAutoMinHigh = value;
                RaisePropertyChanged(() => TurbAutoMinHigh);
            }
        }

        public UInt16 TurbAutoMaxHigh
        {
            get { return _TurbAutoMaxHigh; }
            set
            {
                if (_TurbAutoMaxHigh == value) return;
                _TurbAutoMaxHigh = value;
                RaisePropertyChanged(() => TurbAutoMaxHigh);
            }
        }

        public ReactiveCommand TurbReadADLow
        {
            get { return _TurbReadADLow; }
            set
            {
                if (Object.Equals(_TurbReadADLow, value)) return;
                _TurbReadADLow = value;
                RaisePropertyChanged(() => TurbReadADLow);
            }
        }
        public ReactiveCommand TurbAutoLowCommand
        {
            get { return _TurbAutoLowCommand; }
            set
            {
                if (Object.Equals(_TurbAutoLowCommand, value)) return;
                _TurbAutoLowCommand = value;
                RaisePropertyChanged(() => TurbAutoLowCommand);
            }
        }
        
        public ReactiveCommand TurbReadCommand
        {
            get { return _TurbReadCommand; }
            set
            {
                if (Object.Equals(_TurbReadCommand, value)) return;
                _TurbReadCommand = value;
                RaisePropertyChanged(() => TurbReadCommand);
            }
        }

        public ReactiveCommand TurbWriteCommand
        {
            get { return _TurbWriteCommand; }
            set
            {
                if (Object.Equals(_TurbWriteCommand, value)) return;
                _TurbWriteCommand = value;
                RaisePropertyChanged(() => TurbWriteCommand);
            }
        }
        #endregion
        // pHORP
        #region Public pHORP presperties
        public ReactiveCommand pHORPReadCommand
        {
            get { return _pHORPReadCommand; }
            set
            {
                if (Object.Equals(_pHORPReadCommand, value)) return;
                _pHORPReadCommand = value;
                RaisePropertyChanged(() => pHORPReadCommand);
            }
        }
        
        public ReactiveCommand pHORPWriteCommand
        {
            get { return _pHORPWriteCommand; }
            set
            {
                if (Object.Equals(_pHORPWriteCommand, value)) return;
                _pHORPWriteCommand = value;
                RaisePropertyChanged(() => pHORPWriteCommand);
            }
        }

        public ReactiveCommand pHORPRestoreParaCommand
        {
            get { return _pHORPRestoreParaCommand; }
            set
            {
                if (Object.Equals(_pHORPRestoreParaCommand, value)) return;
                _pHORPRestoreParaCommand = value;
                RaisePropertyChanged(() => pHORPRestoreParaCommand);
            }
        }
        
        public ReactiveCommand pHORPReadTestDataCommand
        {
            get { return _pHORPReadTestDataCommand; }
            set
            {
                if (Object.Equals(_pHORPReadTestDataCommand, value)) return;
                _pHORPReadTestDataCommand = value;
                RaisePropertyChanged(() => pHORPReadTestDataCommand);
            }
        }
        public ReactiveCommand pHORPWritePNCommand
        {
            get { return _pHORPWritePNCommand; }
            set
            {
                if (Object.Equals(_pHORPWritePNCommand, value)) return;
                _pHORPWritePNCommand = value;
                RaisePropertyChanged(() => pHORPWritePNCommand);
            }
        }
        /// <summary>
        /// Last product number chosen by SetpHOrpModulePN. It is only sent through that command.
        /// </summary>
        public UInt32 pHORModelPN
        {
            get { return _pHORModelPN; }
            set
            {
                if (_pHORModelPN == value) return;
                _pHORModelPN = value;
                RaisePropertyChanged(() => pHORModelPN);
            }
        }
        public float pHAcidSlope
        {
            get { return _pHAcidSlope; }
            set
            {
                if (_pHAcidSlope == value) return;
                _pHAcidSlope = value;
                RaisePropertyChanged(() => pHAcidSlope);
            }
        }
        public float pHAcidIntercept
        {
            get { return _pHAcidIntercept; }
            set
            {
                if (_pHAcidIntercept == value) return;
                _pHAcidIntercept = value;
                RaisePropertyChanged(() => pHAcidIntercept);
            }
        }
        public float pHBaseSlope
        {
            get { return _pHBaseSlope; }
            set
            {
                if (_pHBaseSlope == value) return;
                _pHBaseSlope = value;
                RaisePropertyChanged(() => pHBaseSlope);
            }
        }
        public float pHBaseIntercept
        {
            get { return _pHBaseIntercept; }
            set
            {
                if (_pHBaseIntercept == value) return;
                _pHBaseIntercept = value;
                RaisePropertyChanged(() => pHBaseIntercept);
            }
        }
        public float OrpSlope
        {
            get { return _OrpSlope; }
            set
            {
                if (_OrpSlope == value) return;
                _OrpSlope = value;
                RaisePropertyChanged(() => OrpSlope);
            }
        }

        public float OrpSolution
        {
            get { return _OrpSolution; }
            set
            {
                if (_OrpSolution == value) return;
                _OrpSolution = value;
                RaisePropertyChanged(() => OrpSolution);
            }
        }

        public float pH7Voltage
        {
            get { return _pH7Voltage; }
            set
            {
                if (_pH7Voltage == value) return;
                _pH7Voltage = value;
                RaisePropertyChanged(() => pH7Voltage);
            }
        }

        public string pHORPSerial
        {
            get { return _pHORPSerial; }
            set
            {
                if (String.Equals(_pHORPSerial, value)) return;
                _pHORPSerial = value;
                RaisePropertyChanged(() => pHORPSerial);
            }
        }

        public string WirelessBaundMac
        {
            get { return _WirelessBaundMac; }
            set
            {
                if (String.Equals(_WirelessBaundMac, value)) return;
                _WirelessBaundMac = value;
                RaisePropertyChanged(() => WirelessBaundMac);
            }
        }

        /// <summary>
        /// The only pH/ORP value written by SetpHORPParameters. It is refreshed from the device by
        /// GetpHORPParameters.
        /// </summary>
        public float pHStableLimit
        {
            get { return _pHStableLimit; }
            set
            {
                if (_pHStableLimit == value) return;
                _pHStableLimit = value;
                RaisePropertyChanged(() => pHStableLimit);
            }
        }

        public ReactiveCommand CalibratepHCommand
        {
            get { return _CalibratepHCommand; }
            set
            {
                if (Object.Equals(_CalibratepHCommand, value)) return;
                _CalibratepHCommand = value;
                RaisePropertyChanged(() => CalibratepHCommand);
            }
        }

        public ReactiveCommand MeasurepHCommand
        {
            get { return _MeasurepHCommand; }
            set
            {
                if (Object.Equals(_MeasurepHCommand, value)) return;
                _MeasurepHCommand = value;
                RaisePropertyChanged(() => MeasurepHCommand);
            }
        }
        /// <summary>
        /// Value sent by SetOrpCalibSolution before CalibrateOrp.
        /// </summary>
        public UInt16 OrpCalibSolution
        {
            get { return _OrpCalibSolution; }
            set
            {
                if (_OrpCalibSolution == value) return;
                _OrpCalibSolution = value;
                RaisePropertyChanged(() => OrpCalibSolution);
            }
        }
        public ReactiveCommand SetOrpCalSolutionCommand
        {
            get { return _SetOrpCalSolutionCommand; }
            set
            {
                if (Object.Equals(_SetOrpCalSolutionCommand, value)) return;
                _SetOrpCalSolutionCommand = value;
                RaisePropertyChanged(() => SetOrpCalSolutionCommand);
            }
        }

        public ReactiveCommand CalibrateORPCommand
        {
            get { return _CalibrateORPCommand; }
            set
            {
                if (Object.Equals(_CalibrateORPCommand, value)) return;
                _CalibrateORPCommand = value;
                RaisePropertyChanged(() => CalibrateORPCommand);
            }
        }

        public ReactiveCommand MeasureORPCommand
        {
            get { return _MeasureORPCommand; }
            set
            {
                if (Object.Equals(_MeasureORPCommand, value)) return;
                _MeasureORPCommand = value;
                RaisePropertyChanged(() => MeasureORPCommand);
            }
        }
        #endregion
         // pHORP new model
        #region Public pHModule presperties
        public UInt32 pHModuleSysProductNumber
        {
            // These module system properties are filled only by pHModuleGetSystemParameters, which
            // runs only when the main unit's software version passes the v1.0r268 gate.
            get { return _pHModuleSysProductNumber; }
            set 
            {
                if (_pHModuleSysProductNumber == value) return;
                _pHModuleSysProductNumber = value;
                RaisePropertyChanged(() => pHModuleSysProductNumber);
                
            }
        }
        public string pHModuleSysDeviceName
        {
            get { return _pHModuleSysDeviceName; }
            set
            {
                if (String.Equals(_pHModuleSysDeviceName, value)) return;
                _pHModuleSysDeviceName = value;
                RaisePropertyChanged(() => pHModuleSysDeviceName);
            }
        }
        public string pHModuleSysSerial
        {
            get { return _pHModuleSysSerial; }
            set 
            {
                if (String.Equals(_pHModuleSysSerial, value)) return;
                _pHModuleSysSerial = value;
                RaisePropertyChanged(() => pHModuleSysSerial);
            }
        }
        public string pHModuleSysHardVersion
        {
            get { return _pHModuleSysHardVersion; }
            set 
            {
                if (String.Equals(_pHModuleSysHardVersion, value)) return;
                _pHModuleSysHardVersion = value;
                RaisePropertyChanged(() => pHModuleSysHardVersion);
            }
        }
        public string pHModuleSysSoftVersion
        {
            get { return _pHModuleSysSoftVersion; }
            set 
            {
                if (String.Equals(_pHModuleSysSoftVersion, value)) return;
                _pHModuleSysSoftVersion = value;
                RaisePropertyChanged(() => pHModuleSysSoftVersion);
            }
        }

        public float pHModulepHAcidSlope
        {
            get { return _pHModulepHAcidSlope; }
            set
            {
                if (_pHModulepHAcidSlope == value) return;
                _pHModulepHAcidSlope = value;
                RaisePropertyChanged(() => pHModulepHAcidSlope);
            }
        }
        public float pHModulepHAcidIntercept
        {
            get { return _pHModulepHAcidIntercept; }
            set
            {
                if (_pHModulepHAcidIntercept == value) return;
                _pHModulepHAcidIntercept = value;
                RaisePropertyChanged(() => pHModulepHAcidIntercept);
            }
        }
        public float pHModulepHBaseSlope
        {
            get { return _pHModulepHBaseSlope; }
            set
            {
                if (_pHModulepHBaseSlope == value) return;
                _pHModulepHBaseSlope = value;
                RaisePropertyChanged(() => pHModulepHBaseSlope);
            }
        }
        public float pHModulepHBaseIntercept
        {
            get { return _pHModulepHBaseIntercept; }
            set
            {
                if (_pHModulepHBaseIntercept == value) return;
                _pHModulepHBaseIntercept = value;
                RaisePropertyChanged(() => pHModulepHBaseIntercept);
            }
        }
        public float pHModuleOrpSlope
        {
            get { return _pHModuleOrpSlope; }
            set
            {
                if (_pHModuleOrpSlope == value) return;
                _pHModuleOrpSlope = value;
                RaisePropertyChanged(() => pHModuleOrpSlope);
            }
        }

        public float pHModuleOrpSolution
        {
            get { return _pHModuleOrpSolution; }
            set
            {
                if (_pHModuleOrpSolution == value) return;
                _pHModuleOrpSolution = value;
                RaisePropertyChanged(() => pHModuleOrpSolution);
            }
        }

        public float pHModulepH7Voltage
        {
            get { return _pHModulepH7Voltage; }
            set
            {
                if (_pHModulepH7Voltage == value) return;
                _pHModulepH7Voltage = value;
                RaisePropertyChanged(() => pHModulepH7Voltage);
            }
        }

        public float pHModulepH7CalibVoltage
        {
            get { return _pHModulepH7CalibVoltage; }
            set
            {
                if (_pHModulepH7CalibVoltage == value) return;
                _pHModulepH7CalibVoltage = value;
                RaisePropertyChanged(() => pHModulepH7CalibVoltage);
            }
        }

        public float pHModulepH4CalibVoltage
        {
            get { return _pHModulepH4CalibVoltage; }
            set
            {
                if (_pHModulepH4CalibVoltage == value) return;
                _pHModulepH4CalibVoltage = value;
                RaisePropertyChanged(() => pHModulepH4CalibVoltage);
            }
        }

        public float pHModulepH10CalibVoltage
        {
            get { return _pHModulepH10CalibVoltage; }
            set
            {
                if (_pHModulepH10CalibVoltage == value) return;
                _pHModulepH10CalibVoltage = value;
                RaisePropertyChanged(() => pHModulepH10CalibVoltage);
            }
        }

        public ushort pHModuleBTLEConfigFlag
        {
            get { return _pHModuleBTLEConfigFlag; }
            set
            {
                if (_pHModuleBTLEConfigFlag == value)
                {
                    return;
                }
                _pHModuleBTLEConfigFlag = value;
                RaisePropertyChanged(() => pHModuleBTLEConfigFlag);
            }
        }

        public ushort pHModuleBatteryLowVoltage10
        {
            get { return _pHModuleBatteryLowVoltage10; }
            set
            {
                if (_pHModuleBatteryLowVoltage10 == value)
                {
                    return;
                }
                _pHModuleBatteryLowVoltage10 = value;
                RaisePropertyChanged(() => pHModuleBatteryLowVoltage10);
            }
        }

        public float pHModuleTempRtdCurrent
        {
            get { return _pHModuleTempRtdCurrent; }
            set
            {
                if (_pHModuleTempRtdCurrent == value)
                {
                    return;
                }
                _pHModuleTempRtdCurrent = value;
                RaisePropertyChanged(() => pHModuleTempRtdCurrent);
            }
        }

        public float pHModuleTempR0
        {
            get { return _pHModuleTempR0; }
            set
            {
                if (_pHModuleTempR0 == value)
                {
                    return;
                }
                _pHModuleTempR0 = value;
                RaisePropertyChanged(() => pHModuleTempR0);
            }
        }

        public float pHModuleTempRtda
        {
            get { return _pHModuleTempRtda; }
            set
            {
                if (_pHModuleTempRtda == value)
                {
                    return;
                }
                _pHModuleTempRtda = value;
                RaisePropertyChanged(() => pHModuleTempRtda);
            }
        }

        /// <summary>
        /// RunTime from the module block, unsigned 32-bit, copied without scaling.
        /// </summary>
        public UInt32 pHModuleRunTimeSec
        {
            get { return _pHModuleRunTimeSec; }
            set
            {
                if (_pHModuleRunTimeSec == value)
                {
                    return;
                }
                _pHModuleRunTimeSec = value;
                RaisePropertyChanged(() => pHModuleRunTimeSec);
            }
        }

        /// <summary>
        /// Volts from pHOrpModuleReadBattery. It keeps its previous value when that read fails.
        /// </summary>
        public float pHModuleBattery
        {
            get { return _pHModuleBattery; }
            set
            {
                if (_pHModuleBattery == value) return;
                _pHModuleBattery = value;
                RaisePropertyChanged(() => pHModuleBattery);
            }
        }

        public ReactiveCommand pHModuleSysReadCommand
        {
            get { return _pHModuleSysReadCommand; }
            set
            {
                if (Object.Equals(_pHModuleSysReadCommand, value)) return;
                _pHModuleSysReadCommand = value;
                RaisePropertyChanged(() => pHModuleSysReadCommand);
            }
        }
        /// <summary>
        /// Bound to pHModuleGetParameters. It reads regardless of the software version gate that
        /// OnLoaded and ParaSaveAsCsv apply.
        /// </summary>
        public ReactiveCommand pHModuleParaReadCommand
        {
            get { return _pHModuleParaReadCommand; }
            set
            {
                if (Object.Equals(_pHModuleParaReadCommand, value)) return;
                _pHModuleParaReadCommand = value;
                RaisePropertyChanged(() => pHModuleParaReadCommand);
            }
        }
        #endregion
    }
}
