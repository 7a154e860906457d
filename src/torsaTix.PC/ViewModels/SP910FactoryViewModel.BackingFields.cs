/*
 * Declares the SP910 tab's private state as fields grouped by type, one declaration per type, and
 * a static class of string constants naming the tab's properties for change notices. Each constant
 * is initialised with nameof applied to itself, so its value is always exactly its own identifier:
 * renaming a constant renames its string with it, and the spelling and capitals of each identifier
 * are what a notice carries.
 */
using ReactiveUI;
using System.Windows;

namespace torsaTix.PC.ViewModels
{
    /// <summary>Backing fields of the SP910 tab properties.</summary>
    partial class SP910FactoryViewModel
    {
        /// <summary>
        /// Text held for the tab: the Message log the jobs append to, the system strings read from
        /// the instrument, the turbidity type label, the eight desk menu names and the PTSA and
        /// fluorescein product names. Each holds null until something assigns it.
        /// </summary>
        private string _message, _workStatus, _sysDeviceName, _sysSerial, _sysHardVersion, _sysSoftVersion, _sysParaVersion, _sTurbType, _deskMenuPtsaName, _deskMenuFlcnName, _deskMenuColorName, _deskMenuTurbName, _deskMenuPowerName, _deskMenuAbsbName, _deskMenuCalName, _deskMenuSysName, _ptsaProductName, _fluoresceinProductName;
        /// <summary>
        /// One field per ReactiveCommand of the tab, covering reboot, parameter save, work status,
        /// system settings, desk menu, PTSA and fluorescein jobs. These declarations create no
        /// commands, so each stays null until it is assigned.
        /// </summary>
        private ReactiveCommand _rebootBTLECommand, _sp910ParaSaveCommand, _setWorkStatusCommand, _getWorkStatusCommand, _setChinaParaCommand, _setForeignParaCommand, _sysSetSerialCommand, _sysSetHardVersionCommand, _sysSetDeviceNameCommand, _sysSetBrareliaFlagCommand, _sysSetScreenOffTimeCommand, _sysSetPowerOffTimeCommand, _sysSetPNCommand, _sysReadCommand, _sysFactoryDefaultCommand, _sysSetSP910Command, _sysSetSP910CTCommand, _sysSetSP910DRASANIXCommand, _sysSetSP910CRESTCommand, _sysSetSP910USCommand, _sysSetDeviceTypeCommand, _sysChangeTurbTypeCommand, _deskMenuReadCommand, _deskMenuWriteCommand, _ptsaReadCommand, _ptsaWriteCommand, _ptsaAutoCurrentCommand, _ptsaReadAdCommand, _ptsaAdvCalCommand, _ptsaAdvCalReadCommand, _ptsaAdvCaculateCommand, _ptsaAdvCalWriteCommand, _ptsaMeasureCommand, _ptsaCalZeroCommand, _ptsaSetCalSolutionCommand, _ptsaReadCalSolutionCommand, _ptsaReadS365DataCommand, _ptsaShieldCheckCommand, _ptsaT1AutoSetCommand, _fluoresceinReadCommand, _fluoresceinWriteCommand, _fluoresceinReadAdCommand, _fluoresceinAutoCurrentCommand, _flouoresceinReadSampleCommand, _flcnMeasureCommand;
        /// <summary>
        /// The product number is a 32-bit unsigned value: SetPNNumber sends it as uint, and the
        /// ProductId values are cast to uint before they are sent, so any number up to 4294967295
        /// fits.
        /// </summary>
        private uint _sysProductNumber;
        /// <summary>
        /// Sixteen-bit unsigned settings: device type, screen and power off times, the advanced
        /// calibration point count, the four DI values, the four LED currents with their auto
        /// current limits, and the fluorescein low, mid and high values. Each holds 0 to 65535, the
        /// width of one Modbus register.
        /// </summary>
        private ushort _sysDeviceType, _sysScreenOffTime, _sysPowerOffTime, _ptsaAdvCalNum, _ptsaT365Di, _ptsaS365Di, _ptsaT420Di, _ptsaS420Di, _ptsacT365, _ptsacS365, _ptsacT420, _ptsacS420, _ptsaT365AutoCurrentMin, _ptsaT365AutoCurrentMax, _ptsaS365AutoCurrentMin, _ptsaS365AutoCurrentMax, _ptsaT420AutoCurrentMin, _ptsaT420AutoCurrentMax, _ptsaS420AutoCurrentMin, _ptsaS420AutoCurrentMax, _fluoresceins470DiLow, _fluoresceincS470Low, _fluoresceinAutoMinLow, _fluoresceinAutoMaxLow, _fluoresceincS470Mid, _fluoresceins470DiMid, _fluoresceincS470High, _fluoresceins470DiHigh, _fluoresceinChangeLimitLow, _fluoresceinChangeLimitMid, _fluoresceinChangeLimitHigh, _fluoresceinAutoMinMid, _fluoresceinAutoMaxMid, _fluoresceinAutoMinHigh, _fluoresceinAutoMaxHigh;
        /// <summary>
        /// A signed int index, kept apart from the unsigned _sysDeviceType value above. Nothing in
        /// these declarations ties the two together.
        /// </summary>
        private int _sysDeviceTypeIndex;
        /// <summary>
        /// Byte-sized values: the turbidity type, which GetSystemParameters takes from the low
        /// eight bits of SysRsv[4], and the LED and photodiode numbers of each PTSA channel and of
        /// fluorescein, each limited to 0 to 255.
        /// </summary>
        private byte _turbType, _ptsaLedt365Num, _ptsaLedt365PdNum, _ptsaLeds365Num, _ptsaLeds365PdNum, _ptsaLedt420Num, _ptsaLedt420PdNum, _ptsaLeds420Num, _ptsaLeds420PdNum, _fluoresceinLedNum, _fluoresceinPdNum;
        /// <summary>
        /// Whether the advanced calibration result may be written. PtsaAdvCalCaculate sets it after
        /// a successful solve, and PtsaAdvCalWrite clears it once the write succeeds.
        /// </summary>
        private bool _ptsaAdvWriteEnable;
        /// <summary>
        /// Single-precision values: the PTSA slope, t1, t2, range, colour and turbidity limits,
        /// product factor, calibration solution, the t1 search start, step and bounds and the end
        /// point bounds, plus the fluorescein slope and offset of each range, its limits and its
        /// factor.
        /// </summary>
        private float _ptsaSlopeValue, _ptsaT1, _ptsaT2, _ptsaMaxValue, _ptsaMinValue, _ptsaColorLimit, _ptsaTurbLimit, _ptsaProductFactor, _ptsaCalSolution, _ptsat1Start, _ptsat1Step, _ptsat1Max, _ptsat1Min, _ptsaEndPointMax, _ptsaEndPointMin, _fluoresceinSlopeLow, _fluoresceinOffsetLow, _fluoresceinMin, _fluoresceinMax, _fluoresceinFactor, _fluoresceinSlopeMid, _fluoresceinOffsetMid, _fluoresceinSlopeHigh, _fluoresceinOffsetHigh;
        /// <summary>
        /// Visibility of the fluorescein controls. As a WPF enum, its default value is Visible,
        /// which applies until the field is assigned.
        /// </summary>
        private Visibility _fluoresceinVisibility;
    }

    /// <summary>Names of the SP910 tab properties, for their change notices.</summary>
    internal static class SP910PropertyNames
    {
        /// <summary>
        /// Each constant is written as nameof of itself, which the compiler turns into the
        /// identifier's own text, so FlcnMeasureCommand holds the string FlcnMeasureCommand and no
        /// value can drift from its name.
        /// </summary>
        public const string FlcnMeasureCommand = nameof(FlcnMeasureCommand);
        /// <summary>
        /// The value is this identifier exactly as spelled, FlouoresceinReadSampleCommand, with the
        /// same letters as the _flouoresceinReadSampleCommand field above.
        /// </summary>
        public const string FlouoresceinReadSampleCommand = nameof(FlouoresceinReadSampleCommand);
        public const string FluoresceinAutoCurrentCommand = nameof(FluoresceinAutoCurrentCommand);
        public const string FluoresceinAutoMaxHigh = nameof(FluoresceinAutoMaxHigh);
        public const string FluoresceinAutoMaxLow = nameof(FluoresceinAutoMaxLow);
        public const string FluoresceinAutoMaxMid = nameof(FluoresceinAutoMaxMid);
        public const string FluoresceinAutoMinHigh = nameof(FluoresceinAutoMinHigh);
        public const string FluoresceinAutoMinLow = nameof(FluoresceinAutoMinLow);
        public const string FluoresceinAutoMinMid = nameof(FluoresceinAutoMinMid);
        public const string FluoresceinChangeLimitHigh = nameof(FluoresceinChangeLimitHigh);
        public const string FluoresceinChangeLimitLow = nameof(FluoresceinChangeLimitLow);
        public const string FluoresceinChangeLimitMid = nameof(FluoresceinChangeLimitMid);
        public const string FluoresceinFactor = nameof(FluoresceinFactor);
        public const string FluoresceinLedNum = nameof(FluoresceinLedNum);
        public const string FluoresceinMax = nameof(FluoresceinMax);
        public const string FluoresceinMin = nameof(FluoresceinMin);
        public const string FluoresceinOffsetHigh = nameof(FluoresceinOffsetHigh);
        public const string FluoresceinOffsetLow = nameof(FluoresceinOffsetLow);
        public const string FluoresceinOffsetMid = nameof(FluoresceinOffsetMid);
        public const string FluoresceinPdNum = nameof(FluoresceinPdNum);
        public const string FluoresceinProductName = nameof(FluoresceinProductName);
        public const string FluoresceinReadAdCommand = nameof(FluoresceinReadAdCommand);
        public const string FluoresceinReadCommand = nameof(FluoresceinReadCommand);
        public const string FluoresceinSlopeHigh = nameof(FluoresceinSlopeHigh);
        public const string FluoresceinSlopeLow = nameof(FluoresceinSlopeLow);
        public const string FluoresceinSlopeMid = nameof(FluoresceinSlopeMid);
        public const string FluoresceinVisibility = nameof(FluoresceinVisibility);
        public const string FluoresceinWriteCommand = nameof(FluoresceinWriteCommand);
        /// <summary>
        /// The constants run in ordinal order, where upper case sorts before lower case. That is
        /// why FluoresceincS470High comes after FluoresceinWriteCommand.
        /// </summary>
        public const string FluoresceincS470High = nameof(FluoresceincS470High);
        public const string FluoresceincS470Low = nameof(FluoresceincS470Low);
        public const string FluoresceincS470Mid = nameof(FluoresceincS470Mid);
        public const string Fluoresceins470DiHigh = nameof(Fluoresceins470DiHigh);
        public const string Fluoresceins470DiLow = nameof(Fluoresceins470DiLow);
        public const string Fluoresceins470DiMid = nameof(Fluoresceins470DiMid);
        /// <summary>
        /// PTSAS365DataNum keeps its capitals as written. By the same ordinal order, it sorts ahead
        /// of every Ptsa constant.
        /// </summary>
        public const string PTSAS365DataNum = nameof(PTSAS365DataNum);
        public const string PtsaCalSolution = nameof(PtsaCalSolution);
        public const string PtsaCalZeroCommand = nameof(PtsaCalZeroCommand);
        public const string PtsaColorLimit = nameof(PtsaColorLimit);
        public const string PtsaEndPointMax = nameof(PtsaEndPointMax);
        public const string PtsaEndPointMin = nameof(PtsaEndPointMin);
        public const string PtsaLeds365Num = nameof(PtsaLeds365Num);
        public const string PtsaLeds365PdNum = nameof(PtsaLeds365PdNum);
        public const string PtsaLeds420Num = nameof(PtsaLeds420Num);
        public const string PtsaLeds420PdNum = nameof(PtsaLeds420PdNum);
        public const string PtsaLedt365Num = nameof(PtsaLedt365Num);
        public const string PtsaLedt365PdNum = nameof(PtsaLedt365PdNum);
        public const string PtsaLedt420Num = nameof(PtsaLedt420Num);
        public const string PtsaLedt420PdNum = nameof(PtsaLedt420PdNum);
        public const string PtsaMaxValue = nameof(PtsaMaxValue);
        public const string PtsaMeasureCommand = nameof(PtsaMeasureCommand);
        public const string PtsaMinValue = nameof(PtsaMinValue);
        public const string PtsaProductFactor = nameof(PtsaProductFactor);
        public const string PtsaProductName = nameof(PtsaProductName);
        public const string PtsaReadCalSolutionCommand = nameof(PtsaReadCalSolutionCommand);
        public const string PtsaReadS365DataCommand = nameof(PtsaReadS365DataCommand);
        public const string PtsaS365AutoCurrentMax = nameof(PtsaS365AutoCurrentMax);
        public const string PtsaS365AutoCurrentMin = nameof(PtsaS365AutoCurrentMin);
        public const string PtsaS365Di = nameof(PtsaS365Di);
        public const string PtsaS420AutoCurrentMax = nameof(PtsaS420AutoCurrentMax);
        public const string PtsaS420AutoCurrentMin = nameof(PtsaS420AutoCurrentMin);
        public const string PtsaS420Di = nameof(PtsaS420Di);
        public const string PtsaSetCalSolutionCommand = nameof(PtsaSetCalSolutionCommand);
        public const string PtsaShieldCheckCommand = nameof(PtsaShieldCheckCommand);
        /// <summary>
        /// PtsaSlope, PtsaT1 and PtsaT2 are the names of the properties that the jobs assign from
        /// the calibrations and send in SetPtsaParameters.
        /// </summary>
        public const string PtsaSlope = nameof(PtsaSlope);
        public const string PtsaT1 = nameof(PtsaT1);
        public const string PtsaT1AutoSetCommand = nameof(PtsaT1AutoSetCommand);
        public const string PtsaT2 = nameof(PtsaT2);
        public const string PtsaT365AutoCurrentMax = nameof(PtsaT365AutoCurrentMax);
        public const string PtsaT365AutoCurrentMin = nameof(PtsaT365AutoCurrentMin);
        public const string PtsaT365Di = nameof(PtsaT365Di);
        public const string PtsaT420AutoCurrentMax = nameof(PtsaT420AutoCurrentMax);
        public const string PtsaT420AutoCurrentMin = nameof(PtsaT420AutoCurrentMin);
        public const string PtsaT420Di = nameof(PtsaT420Di);
        public const string PtsaTurbLimit = nameof(PtsaTurbLimit);
        public const string PtsacS365 = nameof(PtsacS365);
        public const string PtsacS420 = nameof(PtsacS420);
        public const string PtsacT365 = nameof(PtsacT365);
        public const string PtsacT420 = nameof(PtsacT420);
        /// <summary>
        /// The t1 search constants use a lower-case t, as in Ptsat1Max, which places them after
        /// PtsacT420 in ordinal order.
        /// </summary>
        public const string Ptsat1Max = nameof(Ptsat1Max);
        public const string Ptsat1Min = nameof(Ptsat1Min);
        public const string Ptsat1Start = nameof(Ptsat1Start);
        public const string Ptsat1Step = nameof(Ptsat1Step);
    }
}
