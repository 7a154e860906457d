/*
 * Holds the SP710 tab's bindable state: fluorescein range settings, pH/ORP module values and
 * identity, temperature and colorimetry calibration inputs, and the data log lists. Every value
 * property reads its private field and writes through SetProperty, so bindings learn only of
 * changes made through the property; assigning the field directly skips SetProperty. ReadFileList
 * clears and refills the three log collections in place. The command properties have no
 * initializers, so they stay null until assigned.
 */
using System.Collections.ObjectModel;
using System.Windows;
using ReactiveUI;
using ReactiveUI.Legacy;
using torsaTix.Model;

namespace torsaTix.PC.ViewModels
{
    /// <summary>Fluorescein, pH/ORP module, colorimetry and data log properties and commands of the SP710 tab.</summary>
    partial class SP710FactoryViewModel
    {
        /// <summary>
        /// The fluorescein settings come in Low, Mid and High sets. These ushort fields hold 0 to
        /// 65535, so a bound entry that is negative, fractional or larger fails conversion and the
        /// property keeps its previous value.
        /// </summary>
        private ushort _fluoresceincS470Low;
        public ushort FluoresceincS470Low { get => _fluoresceincS470Low; set => SetProperty(ref _fluoresceincS470Low, value); }

        private ushort _fluoresceincS470Mid;
        public ushort FluoresceincS470Mid { get => _fluoresceincS470Mid; set => SetProperty(ref _fluoresceincS470Mid, value); }

        private ushort _fluoresceincS470High;
        public ushort FluoresceincS470High { get => _fluoresceincS470High; set => SetProperty(ref _fluoresceincS470High, value); }

        /// <summary>
        /// The three Di values are indexed 0 to 2 rather than named by range. Like every ushort
        /// field here, each starts at 0 until written.
        /// </summary>
        private ushort _fluoresceins470Di0;
        public ushort Fluoresceins470Di0 { get => _fluoresceins470Di0; set => SetProperty(ref _fluoresceins470Di0, value); }

        private ushort _fluoresceins470Di1;
        public ushort Fluoresceins470Di1 { get => _fluoresceins470Di1; set => SetProperty(ref _fluoresceins470Di1, value); }

        private ushort _fluoresceins470Di2;
        public ushort Fluoresceins470Di2 { get => _fluoresceins470Di2; set => SetProperty(ref _fluoresceins470Di2, value); }

        /// <summary>
        /// Each range has an AutoMin and AutoMax pair. These setters store any pair as given,
        /// including a Min above its Max.
        /// </summary>
        private ushort _fluoresceinLowAutoMin;
        public ushort FluoresceinLowAutoMin { get => _fluoresceinLowAutoMin; set => SetProperty(ref _fluoresceinLowAutoMin, value); }

        private ushort _fluoresceinLowAutoMax;
        public ushort FluoresceinLowAutoMax { get => _fluoresceinLowAutoMax; set => SetProperty(ref _fluoresceinLowAutoMax, value); }

        private ushort _fluoresceinMidAutoMin;
        public ushort FluoresceinMidAutoMin { get => _fluoresceinMidAutoMin; set => SetProperty(ref _fluoresceinMidAutoMin, value); }

        private ushort _fluoresceinMidAutoMax;
        public ushort FluoresceinMidAutoMax { get => _fluoresceinMidAutoMax; set => SetProperty(ref _fluoresceinMidAutoMax, value); }

        private ushort _fluoresceinHighAutoMin;
        public ushort FluoresceinHighAutoMin { get => _fluoresceinHighAutoMin; set => SetProperty(ref _fluoresceinHighAutoMin, value); }

        private ushort _fluoresceinHighAutoMax;
        public ushort FluoresceinHighAutoMax { get => _fluoresceinHighAutoMax; set => SetProperty(ref _fluoresceinHighAutoMax, value); }

        /// <summary>
        /// There is one ChangeLimit per range, with the same 0 to 65535 range as the other ushort
        /// settings.
        /// </summary>
        private ushort _fluoresceinChangeLimitLow;
        public ushort FluoresceinChangeLimitLow { get => _fluoresceinChangeLimitLow; set => SetProperty(ref _fluoresceinChangeLimitLow, value); }

        private ushort _fluoresceinChangeLimitMid;
        public ushort FluoresceinChangeLimitMid { get => _fluoresceinChangeLimitMid; set => SetProperty(ref _fluoresceinChangeLimitMid, value); }

        private ushort _fluoresceinChangeLimitHigh;
        public ushort FluoresceinChangeLimitHigh { get => _fluoresceinChangeLimitHigh; set => SetProperty(ref _fluoresceinChangeLimitHigh, value); }

        /// <summary>
        /// The Flcn auto settings repeat Start, Step, Max and Min for each of Low, Mid and High.
        /// That makes twelve fields, grouped by range rather than by kind.
        /// </summary>
        private ushort _flcnAutoStartLow;
        public ushort FlcnAutoStartLow { get => _flcnAutoStartLow; set => SetProperty(ref _flcnAutoStartLow, value); }

        private ushort _flcnAutoStepLow;
        public ushort FlcnAutoStepLow { get => _flcnAutoStepLow; set => SetProperty(ref _flcnAutoStepLow, value); }

        private ushort _flcnAutoMaxLow;
        public ushort FlcnAutoMaxLow { get => _flcnAutoMaxLow; set => SetProperty(ref _flcnAutoMaxLow, value); }

        private ushort _flcnAutoMinLow;
        public ushort FlcnAutoMinLow { get => _flcnAutoMinLow; set => SetProperty(ref _flcnAutoMinLow, value); }

        private ushort _flcnAutoStartMid;
        public ushort FlcnAutoStartMid { get => _flcnAutoStartMid; set => SetProperty(ref _flcnAutoStartMid, value); }

        private ushort _flcnAutoStepMid;
        public ushort FlcnAutoStepMid { get => _flcnAutoStepMid; set => SetProperty(ref _flcnAutoStepMid, value); }

        private ushort _flcnAutoMaxMid;
        public ushort FlcnAutoMaxMid { get => _flcnAutoMaxMid; set => SetProperty(ref _flcnAutoMaxMid, value); }

        private ushort _flcnAutoMinMid;
        public ushort FlcnAutoMinMid { get => _flcnAutoMinMid; set => SetProperty(ref _flcnAutoMinMid, value); }

        private ushort _flcnAutoStartHigh;
        public ushort FlcnAutoStartHigh { get => _flcnAutoStartHigh; set => SetProperty(ref _flcnAutoStartHigh, value); }

        private ushort _flcnAutoStepHigh;
        public ushort FlcnAutoStepHigh { get => _flcnAutoStepHigh; set => SetProperty(ref _flcnAutoStepHigh, value); }

        private ushort _flcnAutoMaxHigh;
        public ushort FlcnAutoMaxHigh { get => _flcnAutoMaxHigh; set => SetProperty(ref _flcnAutoMaxHigh, value); }

        private ushort _flcnAutoMinHigh;
        public ushort FlcnAutoMinHigh { get => _flcnAutoMinHigh; set => SetProperty(ref _flcnAutoMinHigh, value); }

        /// <summary>
        /// The pH module fields mix ushort, float, uint and string types, and the type of each
        /// decides what a bound entry can convert to. For example, a ushort or uint rejects "-1",
        /// while a float accepts "6.86".
        /// </summary>
        private ushort _pHModuleBTLEConfigFlag;
        public ushort pHModuleBTLEConfigFlag { get => _pHModuleBTLEConfigFlag; set => SetProperty(ref _pHModuleBTLEConfigFlag, value); }

        private ushort _pHModuleBatteryLowVoltage10;
        public ushort pHModuleBatteryLowVoltage10 { get => _pHModuleBatteryLowVoltage10; set => SetProperty(ref _pHModuleBatteryLowVoltage10, value); }

        private ushort _pHModuleBatteryVoltage;
        public ushort pHModuleBatteryVoltage { get => _pHModuleBatteryVoltage; set => SetProperty(ref _pHModuleBatteryVoltage, value); }

        private ushort _sysIsBrarelia;
        public ushort SysIsBrarelia { get => _sysIsBrarelia; set => SetProperty(ref _sysIsBrarelia, value); }

        private ushort _orpCalibSolution;
        public ushort OrpCalibSolution { get => _orpCalibSolution; set => SetProperty(ref _orpCalibSolution, value); }

        private ushort _colorCurMethodID;
        public ushort ColorCurMethodID { get => _colorCurMethodID; set => SetProperty(ref _colorCurMethodID, value); }

        /// <summary>
        /// Float fields start at 0 and take any float, including NaN, since these setters enforce
        /// no range. The slope and offset pairs are indexed 0 to 2.
        /// </summary>
        private float _fluoresceinRatio;
        public float FluoresceinRatio { get => _fluoresceinRatio; set => SetProperty(ref _fluoresceinRatio, value); }

        private float _fluoresceinSlope0;
        public float FluoresceinSlope0 { get => _fluoresceinSlope0; set => SetProperty(ref _fluoresceinSlope0, value); }

        private float _fluoresceinSlope1;
        public float FluoresceinSlope1 { get => _fluoresceinSlope1; set => SetProperty(ref _fluoresceinSlope1, value); }

        private float _fluoresceinSlope2;
        public float FluoresceinSlope2 { get => _fluoresceinSlope2; set => SetProperty(ref _fluoresceinSlope2, value); }

        private float _fluoresceinOffset0;
        public float FluoresceinOffset0 { get => _fluoresceinOffset0; set => SetProperty(ref _fluoresceinOffset0, value); }

        private float _fluoresceinOffset1;
        public float FluoresceinOffset1 { get => _fluoresceinOffset1; set => SetProperty(ref _fluoresceinOffset1, value); }

        private float _fluoresceinOffset2;
        public float FluoresceinOffset2 { get => _fluoresceinOffset2; set => SetProperty(ref _fluoresceinOffset2, value); }

        private float _pHStableLimit;
        public float pHStableLimit { get => _pHStableLimit; set => SetProperty(ref _pHStableLimit, value); }

        private float _pHModuleBattery;
        public float pHModuleBattery { get => _pHModuleBattery; set => SetProperty(ref _pHModuleBattery, value); }

        private float _pHModulepHAcidSlope;
        public float pHModulepHAcidSlope { get => _pHModulepHAcidSlope; set => SetProperty(ref _pHModulepHAcidSlope, value); }

        private float _pHModulepHAcidIntercept;
        public float pHModulepHAcidIntercept { get => _pHModulepHAcidIntercept; set => SetProperty(ref _pHModulepHAcidIntercept, value); }

        private float _pHModulepHBaseSlope;
        public float pHModulepHBaseSlope { get => _pHModulepHBaseSlope; set => SetProperty(ref _pHModulepHBaseSlope, value); }

        private float _pHModulepHBaseIntercept;
        public float pHModulepHBaseIntercept { get => _pHModulepHBaseIntercept; set => SetProperty(ref _pHModulepHBaseIntercept, value); }

        /// <summary>
        /// The three calibration voltages are independent fields. The setters keep no relation
        /// between them, so each is stored as given.
        /// </summary>
        private float _pHModulepH4CalibVoltage;
        public float pHModulepH4CalibVoltage { get => _pHModulepH4CalibVoltage; set => SetProperty(ref _pHModulepH4CalibVoltage, value); }

        private float _pHModulepH7CalibVoltage;
        public float pHModulepH7CalibVoltage { get => _pHModulepH7CalibVoltage; set => SetProperty(ref _pHModulepH7CalibVoltage, value); }

        private float _pHModulepH10CalibVoltage;
        public float pHModulepH10CalibVoltage { get => _pHModulepH10CalibVoltage; set => SetProperty(ref _pHModulepH10CalibVoltage, value); }

        private float _pHModuleTempR0;
        public float pHModuleTempR0 { get => _pHModuleTempR0; set => SetProperty(ref _pHModuleTempR0, value); }

        private float _pHModuleTempRtda;
        public float pHModuleTempRtda { get => _pHModuleTempRtda; set => SetProperty(ref _pHModuleTempRtda, value); }

        private float _pHModuleTempRtdCurrent;
        public float pHModuleTempRtdCurrent { get => _pHModuleTempRtdCurrent; set => SetProperty(ref _pHModuleTempRtdCurrent, value); }

        private float _pHModuleOrpSlope;
        public float pHModuleOrpSlope { get => _pHModuleOrpSlope; set => SetProperty(ref _pHModuleOrpSlope, value); }

        private float _pHModuleOrpSolution;
        public float pHModuleOrpSolution { get => _pHModuleOrpSolution; set => SetProperty(ref _pHModuleOrpSolution, value); }

        /// <summary>
        /// The temperature calibration T1 and Rtda and the colorimetry sample value are plain
        /// floats with no range enforced here.
        /// </summary>
        private float _temperatureCalT1;
        public float TemperatureCalT1 { get => _temperatureCalT1; set => SetProperty(ref _temperatureCalT1, value); }

        private float _temperatureCalRtda;
        public float TemperatureCalRtda { get => _temperatureCalRtda; set => SetProperty(ref _temperatureCalRtda, value); }

        private float _colorCalSampleValue;
        public float ColorCalSampleValue { get => _colorCalSampleValue; set => SetProperty(ref _colorCalSampleValue, value); }

        /// <summary>
        /// The uint fields hold 0 to 4294967295 and stay at 0 until assigned.
        /// </summary>
        private uint _pHORModelPN;
        public uint pHORModelPN { get => _pHORModelPN; set => SetProperty(ref _pHORModelPN, value); }

        private uint _pHModuleSysProductNumber;
        public uint pHModuleSysProductNumber { get => _pHModuleSysProductNumber; set => SetProperty(ref _pHModuleSysProductNumber, value); }

        private uint _pHModuleRunTimeSec;
        public uint pHModuleRunTimeSec { get => _pHModuleRunTimeSec; set => SetProperty(ref _pHModuleRunTimeSec, value); }

        /// <summary>
        /// String fields start as null, not empty. Code that joins, trims or measures them must
        /// allow for null before the first assignment.
        /// </summary>
        private string _fluoresceinName;
        public string FluoresceinName { get => _fluoresceinName; set => SetProperty(ref _fluoresceinName, value); }

        private string _pHORPSerial;
        public string pHORPSerial { get => _pHORPSerial; set => SetProperty(ref _pHORPSerial, value); }

        private string _wirelessBaundMac;
        public string WirelessBaundMac { get => _wirelessBaundMac; set => SetProperty(ref _wirelessBaundMac, value); }

        private string _pHModuleSysDeviceName;
        public string pHModuleSysDeviceName { get => _pHModuleSysDeviceName; set => SetProperty(ref _pHModuleSysDeviceName, value); }

        private string _pHModuleSysSerial;
        public string pHModuleSysSerial { get => _pHModuleSysSerial; set => SetProperty(ref _pHModuleSysSerial, value); }

        private string _pHModuleSysHardVersion;
        public string pHModuleSysHardVersion { get => _pHModuleSysHardVersion; set => SetProperty(ref _pHModuleSysHardVersion, value); }

        private string _pHModuleSysSoftVersion;
        public string pHModuleSysSoftVersion { get => _pHModuleSysSoftVersion; set => SetProperty(ref _pHModuleSysSoftVersion, value); }

        /// <summary>
        /// Visibility is an enum whose default is Visible, so anything bound to this starts shown
        /// until it is set to Collapsed or Hidden.
        /// </summary>
        private Visibility _fluoresceinVisibility;
        public Visibility FluoresceinVisibility { get => _fluoresceinVisibility; set => SetProperty(ref _fluoresceinVisibility, value); }

        /// <summary>
        /// Replacing the list through the setter notifies bindings of the property. Adding to or
        /// removing from the existing list raises only the list's own change events.
        /// </summary>
        public ReactiveList<Sp700ColorMethod> ColorimetryMethodList { get => _colorLists; set => SetProperty(ref _colorLists, value); }

        /// <summary>
        /// ReadFileList fills this with one LogFileName per log file, with Index counting from 1 in
        /// device order. ReadFileList calls Clear on the current instance, so the collection must
        /// not be null when a read starts.
        /// </summary>
        public ObservableCollection<LogFileName> LogFileNameList { get => _logPaserFileName; set => SetProperty(ref _logPaserFileName, value); }

        /// <summary>
        /// Holds one DataLogFile per file, carrying the record count the device reported. That
        /// count can exceed the records kept when some have a default date or a read returns null
        /// early.
        /// </summary>
        public ReactiveList<DataLogFile> SLogFileNameList { get => _logPaserData; set => SetProperty(ref _logPaserData, value); }

        /// <summary>
        /// Joins the kept records of all files into one list. Each record is numbered from 1 by its
        /// position when added, so the numbering runs on across files instead of restarting per
        /// file.
        /// </summary>
        public ReactiveList<DataLog> FileLogRecordList { get => _logDataList; set => SetProperty(ref _logDataList, value); }

        /// <summary>
        /// Each command is an auto property with no change notice, so a binding that reads it
        /// before it is assigned keeps null; a button bound to a null command does nothing when
        /// clicked.
        /// </summary>
        public ReactiveCommand ReadMethodCommad { get; set; }
        public ReactiveCommand WriteMethodCommad { get; set; }
        public ReactiveCommand ColorSetCurMethodCommand { get; set; }
        public ReactiveCommand ColorZeroCurMethodCommand { get; set; }
        public ReactiveCommand ColorMeasureCurMethodCommand { get; set; }
        public ReactiveCommand ColorCalBlankCommand { get; set; }
        public ReactiveCommand ColorSetSampleValueCommand { get; set; }
        public ReactiveCommand ColorCalSlopeCommand { get; set; }
        public ReactiveCommand ColorSetDefaultCommand { get; set; }
        public ReactiveCommand FluoresceinReadCommand { get; set; }
        public ReactiveCommand FluoresceinWriteCommand { get; set; }
        public ReactiveCommand FluoresceinReadAdCommand { get; set; }
        public ReactiveCommand FluoresceinAutoCurrentCommand { get; set; }
        public ReactiveCommand FluoresceinMeaureCommand { get; set; }
        public ReactiveCommand FlcnSetCurCommand { get; set; }
        public ReactiveCommand FlcnGetCurCommand { get; set; }
        public ReactiveCommand FlcnPCAutoCurCommand { get; set; }
        public ReactiveCommand pHORPReadCommand { get; set; }
        public ReactiveCommand pHORPWriteCommand { get; set; }
        public ReactiveCommand pHORPRestoreParaCommand { get; set; }
        public ReactiveCommand pHORPReadTestDataCommand { get; set; }
        public ReactiveCommand pHORPWritePNCommand { get; set; }
        public ReactiveCommand CalibratepHCommand { get; set; }
        public ReactiveCommand MeasurepHCommand { get; set; }
        public ReactiveCommand SetOrpCalSolutionCommand { get; set; }
        public ReactiveCommand CalibrateORPCommand { get; set; }
        public ReactiveCommand MeasureORPCommand { get; set; }
        public ReactiveCommand pHModuleSysReadCommand { get; set; }
        public ReactiveCommand pHModuleParaReadCommand { get; set; }
        public ReactiveCommand ReadFileListCommand { get; set; }
        public ReactiveCommand ClearDataLogCommand { get; set; }
    }
}
