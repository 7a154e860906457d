/*
 * Holds the PTSA and fluorescein settings, calibration values, limits and commands of
 * SP910FactoryViewModel as bindable properties, each backed by a field. Each setter first compares
 * the incoming value with the stored one and returns early when they match, so a repeated
 * assignment raises no change notification. Otherwise it stores the value and then calls
 * RaisePropertyChanged with a name taken from SP910PropertyNames. Because the field is written
 * before the notification, a listener that reads the property back inside its handler sees the new
 * value. Numbers and the Visibility enum are compared with ==, strings with ordinal String.Equals,
 * and commands with the static object.Equals.
 */
namespace torsaTix.PC.ViewModels
{
  using System;
  using MvvmCross.ViewModels;
  using ReactiveUI;
  using System.Windows;

  partial class SP910FactoryViewModel : ModebusDeviceTabCsvViewModel
  {
    /// <summary>
    /// Holds a float with no range check, so negative, infinite or NaN values are stored as given
    /// and announced unless they equal the current value.
    /// </summary>
    public float PtsaSlope
    {
      get { return _ptsaSlopeValue; }
      set
      {
        // The == test treats 0f and -0f as equal, so assigning -0f over a stored 0f returns here
        // and the field keeps the old sign. NaN is the opposite case: NaN never equals itself, so
        // assigning NaN over a stored NaN passes this test and raises the notification again.
        if ( _ptsaSlopeValue == value ) return;
        _ptsaSlopeValue = value;
        // The field is written before this call, so a handler that reads PtsaSlope during the
        // notification gets the new value; swapping the two lines would hand it the previous one.
        RaisePropertyChanged(SP910PropertyNames.PtsaSlope);
      }
    }
    public float PtsaT1
    {
      get { return _ptsaT1; }
      set
      {
        // Comparison is exact, so values that differ only in the last bit still pass: 1.0f
        // followed by 1.0000001f (stored as 1 + 2^-23) replaces the field and raises a
        // notification.
        if ( _ptsaT1 == value ) return;
        _ptsaT1 = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaT1);
      }
    }
    public float PtsaT2
    {
      get { return _ptsaT2; }
      set
      {
        if ( _ptsaT2 == value ) return;
        _ptsaT2 = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaT2);
      }
    }
    /// <summary>
    /// A ushort holds 0 to 65535; a caller converting from a wider integer with an unchecked cast
    /// wraps instead of failing, so 65536 arrives here as 0.
    /// </summary>
    public ushort PtsaT365Di
    {
      get { return _ptsaT365Di; }
      set
      {
        // Integer equality is exact, so a wrapped value that lands on the stored one is swallowed:
        // with the field at 0, assigning (ushort)65536 returns without any notification.
        if ( _ptsaT365Di == value ) return;
        _ptsaT365Di = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaT365Di);
      }
    }
    public ushort PtsaS365Di
    {
      get { return _ptsaS365Di; }
      set
      {
        if ( _ptsaS365Di == value ) return;
        _ptsaS365Di = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaS365Di);
      }
    }
    public ushort PtsaT420Di
    {
      get { return _ptsaT420Di; }
      set
      {
        if ( _ptsaT420Di == value ) return;
        _ptsaT420Di = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaT420Di);
      }
    }
    public ushort PtsaS420Di
    {
      get { return _ptsaS420Di; }
      set
      {
        if ( _ptsaS420Di == value ) return;
        _ptsaS420Di = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaS420Di);
      }
    }
    /// <summary>
    /// A byte holds 0 to 255; an unchecked cast of 300 from int arrives as 44, because only the low
    /// eight bits survive (300 - 256 = 44).
    /// </summary>
    public byte PtsaLedt365Num
    {
      get { return _ptsaLedt365Num; }
      set
      {
        if ( _ptsaLedt365Num == value ) return;
        _ptsaLedt365Num = value;
        // The name passed here is read from SP910PropertyNames rather than produced from the
        // property itself, so listeners filtering on the notification name see whatever string
        // that member holds; renaming this property alone leaves the notification text unchanged.
        RaisePropertyChanged(SP910PropertyNames.PtsaLedt365Num);
      }
    }
    public ushort PtsacT365
    {
      get { return _ptsacT365; }
      set
      {
        if ( _ptsacT365 == value ) return;
        _ptsacT365 = value;
        RaisePropertyChanged(SP910PropertyNames.PtsacT365);
      }
    }
    public byte PtsaLedt365PdNum
    {
      get { return _ptsaLedt365PdNum; }
      set
      {
        if ( _ptsaLedt365PdNum == value ) return;
        _ptsaLedt365PdNum = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaLedt365PdNum);
      }
    }
    public byte PtsaLeds365Num
    {
      get { return _ptsaLeds365Num; }
      set
      {
        if ( _ptsaLeds365Num == value ) return;
        _ptsaLeds365Num = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaLeds365Num);
      }
    }
    public ushort PtsacS365
    {
      get { return _ptsacS365; }
      set
      {
        if ( _ptsacS365 == value ) return;
        _ptsacS365 = value;
        RaisePropertyChanged(SP910PropertyNames.PtsacS365);
      }
    }
    public byte PtsaLeds365PdNum
    {
      get { return _ptsaLeds365PdNum; }
      set
      {
        if ( _ptsaLeds365PdNum == value ) return;
        _ptsaLeds365PdNum = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaLeds365PdNum);
      }
    }
    public byte PtsaLedt420Num
    {
      get { return _ptsaLedt420Num; }
      set
      {
        if ( _ptsaLedt420Num == value ) return;
        _ptsaLedt420Num = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaLedt420Num);
      }
    }
    public ushort PtsacT420
    {
      get { return _ptsacT420; }
      set
      {
        if ( _ptsacT420 == value ) return;
        _ptsacT420 = value;
        RaisePropertyChanged(SP910PropertyNames.PtsacT420);
      }
    }
    public byte PtsaLedt420PdNum
    {
      get { return _ptsaLedt420PdNum; }
      set
      {
        if ( _ptsaLedt420PdNum == value ) return;
        _ptsaLedt420PdNum = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaLedt420PdNum);
      }
    }
    public byte PtsaLeds420Num
    {
      get { return _ptsaLeds420Num; }
      set
      {
        if ( _ptsaLeds420Num == value ) return;
        _ptsaLeds420Num = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaLeds420Num);
      }
    }
    public ushort PtsacS420
    {
      get { return _ptsacS420; }
      set
      {
        if ( _ptsacS420 == value ) return;
        _ptsacS420 = value;
        RaisePropertyChanged(SP910PropertyNames.PtsacS420);
      }
    }
    public byte PtsaLeds420PdNum
    {
      get { return _ptsaLeds420PdNum; }
      set
      {
        if ( _ptsaLeds420PdNum == value ) return;
        _ptsaLeds420PdNum = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaLeds420PdNum);
      }
    }
    public float PtsaMaxValue
    {
      get { return _ptsaMaxValue; }
      set
      {
        if ( _ptsaMaxValue == value ) return;
        _ptsaMaxValue = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaMaxValue);
      }
    }
    /// <summary>
    /// PtsaMaxValue and PtsaMinValue are set independently and neither setter reads the other, so
    /// any pair of values, in either order, is stored as given.
    /// </summary>
    public float PtsaMinValue
    {
      get { return _ptsaMinValue; }
      set
      {
        if ( _ptsaMinValue == value ) return;
        _ptsaMinValue = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaMinValue);
      }
    }
    public float PtsaColorLimit
    {
      get { return _ptsaColorLimit; }
      set
      {
        if ( _ptsaColorLimit == value ) return;
        _ptsaColorLimit = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaColorLimit);
      }
    }
    public float PtsaTurbLimit
    {
      get { return _ptsaTurbLimit; }
      set
      {
        if ( _ptsaTurbLimit == value ) return;
        _ptsaTurbLimit = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaTurbLimit);
      }
    }
    /// <summary>
    /// Null is accepted and stored, and the getter then returns null; null and the empty string
    /// count as different values here.
    /// </summary>
    public string PtsaProductName
    {
      get { return _ptsaProductName; }
      set
      {
        // Ordinal comparison checks character codes one by one with no culture rules and is case
        // sensitive: changing "abc" to "ABC" raises a notification, null over null returns early,
        // and "" over null passes and is stored.
        if ( String.Equals(_ptsaProductName, value, StringComparison.Ordinal) ) return;
        _ptsaProductName = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaProductName);
      }
    }
    public float PtsaProductFactor
    {
      get { return _ptsaProductFactor; }
      set
      {
        // A factor of 0 or a negative factor is accepted; the only check is whether the value
        // equals the one already stored.
        if ( _ptsaProductFactor == value ) return;
        _ptsaProductFactor = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaProductFactor);
      }
    }
    /// <summary>
    /// Min and max pairs such as this one and PtsaT365AutoCurrentMax are set one at a time, each
    /// raising its own notification, so a listener on one of them can observe the pair while only
    /// one half has been updated.
    /// </summary>
    public ushort PtsaT365AutoCurrentMin
    {
      get { return _ptsaT365AutoCurrentMin; }
      set
      {
        if ( _ptsaT365AutoCurrentMin == value ) return;
        _ptsaT365AutoCurrentMin = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaT365AutoCurrentMin);
      }
    }
    public ushort PtsaT365AutoCurrentMax
    {
      get { return _ptsaT365AutoCurrentMax; }
      set
      {
        if ( _ptsaT365AutoCurrentMax == value ) return;
        _ptsaT365AutoCurrentMax = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaT365AutoCurrentMax);
      }
    }
    public ushort PtsaS365AutoCurrentMin
    {
      get { return _ptsaS365AutoCurrentMin; }
      set
      {
        if ( _ptsaS365AutoCurrentMin == value ) return;
        _ptsaS365AutoCurrentMin = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaS365AutoCurrentMin);
      }
    }
    public ushort PtsaS365AutoCurrentMax
    {
      get { return _ptsaS365AutoCurrentMax; }
      set
      {
        if ( _ptsaS365AutoCurrentMax == value ) return;
        _ptsaS365AutoCurrentMax = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaS365AutoCurrentMax);
      }
    }
    public ushort PtsaT420AutoCurrentMin
    {
      get { return _ptsaT420AutoCurrentMin; }
      set
      {
        if ( _ptsaT420AutoCurrentMin == value ) return;
        _ptsaT420AutoCurrentMin = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaT420AutoCurrentMin);
      }
    }
    public ushort PtsaT420AutoCurrentMax
    {
      get { return _ptsaT420AutoCurrentMax; }
      set
      {
        if ( _ptsaT420AutoCurrentMax == value ) return;
        _ptsaT420AutoCurrentMax = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaT420AutoCurrentMax);
      }
    }
    public ushort PtsaS420AutoCurrentMin
    {
      get { return _ptsaS420AutoCurrentMin; }
      set
      {
        if ( _ptsaS420AutoCurrentMin == value ) return;
        _ptsaS420AutoCurrentMin = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaS420AutoCurrentMin);
      }
    }
    public ushort PtsaS420AutoCurrentMax
    {
      get { return _ptsaS420AutoCurrentMax; }
      set
      {
        if ( _ptsaS420AutoCurrentMax == value ) return;
        _ptsaS420AutoCurrentMax = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaS420AutoCurrentMax);
      }
    }
    /// <summary>
    /// Commands have a public setter, so a command instance can be replaced after construction; the
    /// notification lets bindings to this property pick up the new instance.
    /// </summary>
    public ReactiveCommand PtsaMeasureCommand
    {
      get { return _ptsaMeasureCommand; }
      set
      {
        // The static object.Equals returns true for the same reference or for two nulls, false
        // when exactly one side is null, and otherwise defers to the command's own Equals; so
        // assigning the same instance twice is a no-op, while clearing the command to null raises
        // a notification.
        if ( object.Equals(_ptsaMeasureCommand, value) ) return;
        _ptsaMeasureCommand = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaMeasureCommand);
      }
    }
    public ReactiveCommand PtsaCalZeroCommand
    {
      get { return _ptsaCalZeroCommand; }
      set
      {
        if ( object.Equals(_ptsaCalZeroCommand, value) ) return;
        _ptsaCalZeroCommand = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaCalZeroCommand);
      }
    }
    public ReactiveCommand PtsaSetCalSolutionCommand
    {
      get { return _ptsaSetCalSolutionCommand; }
      set
      {
        if ( object.Equals(_ptsaSetCalSolutionCommand, value) ) return;
        _ptsaSetCalSolutionCommand = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaSetCalSolutionCommand);
      }
    }
    public ReactiveCommand PtsaReadCalSolutionCommand
    {
      get { return _ptsaReadCalSolutionCommand; }
      set
      {
        if ( object.Equals(_ptsaReadCalSolutionCommand, value) ) return;
        _ptsaReadCalSolutionCommand = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaReadCalSolutionCommand);
      }
    }
    public ReactiveCommand PtsaReadS365DataCommand
    {
      get { return _ptsaReadS365DataCommand; }
      set
      {
        if ( object.Equals(_ptsaReadS365DataCommand, value) ) return;
        _ptsaReadS365DataCommand = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaReadS365DataCommand);
      }
    }
    /// <summary>
    /// Backing store for PTSAS365DataNum; here it is read and written only through that property.
    /// </summary>
    int prk;
    /// <summary>
    /// Unlike the byte and ushort members, this count is an int, so negative values and values
    /// above 65535 are stored unchanged.
    /// </summary>
    public int PTSAS365DataNum
    {
      get { return prk; }
      set
      {
        // Plain int equality: with prk at 5, assigning 5 returns early, while assigning 6 stores
        // it and raises the PTSAS365DataNum notification.
        if ( prk == value ) return;
        prk = value;
        RaisePropertyChanged(SP910PropertyNames.PTSAS365DataNum);
      }
    }
    public ReactiveCommand PtsaShieldCheckCommand
    {
      get { return _ptsaShieldCheckCommand; }
      set
      {
        if ( object.Equals(_ptsaShieldCheckCommand, value) ) return;
        _ptsaShieldCheckCommand = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaShieldCheckCommand);
      }
    }
    /// <summary>
    /// Stored as a float, so a decimal such as 0.1 is held as the nearest float, about 0.100000001,
    /// and reading it back yields that float rather than the exact decimal.
    /// </summary>
    public float PtsaCalSolution
    {
      get { return _ptsaCalSolution; }
      set
      {
        if ( _ptsaCalSolution == value ) return;
        _ptsaCalSolution = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaCalSolution);
      }
    }
    /// <summary>
    /// Ptsat1Start, Ptsat1Step, Ptsat1Max and Ptsat1Min are independent fields and none of their
    /// setters checks the others, so a zero or negative step, or a start outside the min-max span,
    /// is kept as given.
    /// </summary>
    public float Ptsat1Start
    {
      get { return _ptsat1Start; }
      set
      {
        if ( _ptsat1Start == value ) return;
        _ptsat1Start = value;
        RaisePropertyChanged(SP910PropertyNames.Ptsat1Start);
      }
    }
    public float Ptsat1Step
    {
      get { return _ptsat1Step; }
      set
      {
        if ( _ptsat1Step == value ) return;
        _ptsat1Step = value;
        RaisePropertyChanged(SP910PropertyNames.Ptsat1Step);
      }
    }
    public float Ptsat1Max
    {
      get { return _ptsat1Max; }
      set
      {
        if ( _ptsat1Max == value ) return;
        _ptsat1Max = value;
        RaisePropertyChanged(SP910PropertyNames.Ptsat1Max);
      }
    }
    public float Ptsat1Min
    {
      get { return _ptsat1Min; }
      set
      {
        if ( _ptsat1Min == value ) return;
        _ptsat1Min = value;
        RaisePropertyChanged(SP910PropertyNames.Ptsat1Min);
      }
    }
    /// <summary>
    /// Infinity is stored like any finite float; assigning float.PositiveInfinity twice raises only
    /// once, because infinities compare equal to themselves, unlike NaN.
    /// </summary>
    public float PtsaEndPointMax
    {
      get { return _ptsaEndPointMax; }
      set
      {
        if ( _ptsaEndPointMax == value ) return;
        _ptsaEndPointMax = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaEndPointMax);
      }
    }
    public float PtsaEndPointMin
    {
      get { return _ptsaEndPointMin; }
      set
      {
        if ( _ptsaEndPointMin == value ) return;
        _ptsaEndPointMin = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaEndPointMin);
      }
    }
    /// <summary>
    /// A null command can be stored; the getter then returns null and a binding to it has no
    /// command to run.
    /// </summary>
    public ReactiveCommand PtsaT1AutoSetCommand
    {
      get { return _ptsaT1AutoSetCommand; }
      set
      {
        if ( object.Equals(_ptsaT1AutoSetCommand, value) ) return;
        _ptsaT1AutoSetCommand = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaT1AutoSetCommand);
      }
    }
    public ReactiveCommand FluoresceinReadCommand
    {
      get { return _fluoresceinReadCommand; }
      set
      {
        if ( object.Equals(_fluoresceinReadCommand, value) ) return;
        _fluoresceinReadCommand = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinReadCommand);
      }
    }
    public ReactiveCommand FluoresceinWriteCommand
    {
      get { return _fluoresceinWriteCommand; }
      set
      {
        if ( object.Equals(_fluoresceinWriteCommand, value) ) return;
        _fluoresceinWriteCommand = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinWriteCommand);
      }
    }
    public ReactiveCommand FluoresceinReadAdCommand
    {
      get { return _fluoresceinReadAdCommand; }
      set
      {
        if ( object.Equals(_fluoresceinReadAdCommand, value) ) return;
        _fluoresceinReadAdCommand = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinReadAdCommand);
      }
    }
    public ReactiveCommand FluoresceinAutoCurrentCommand
    {
      get { return _fluoresceinAutoCurrentCommand; }
      set
      {
        if ( object.Equals(_fluoresceinAutoCurrentCommand, value) ) return;
        _fluoresceinAutoCurrentCommand = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinAutoCurrentCommand);
      }
    }
    public ReactiveCommand FlouoresceinReadSampleCommand
    {
      get { return _flouoresceinReadSampleCommand; }
      set
      {
        if ( object.Equals(_flouoresceinReadSampleCommand, value) ) return;
        _flouoresceinReadSampleCommand = value;
        RaisePropertyChanged(SP910PropertyNames.FlouoresceinReadSampleCommand);
      }
    }
    /// <summary>
    /// The Low, Mid and High groups of slope, offset, cS470, s470Di, change-limit and auto min/max
    /// values each live in their own field, so updating one band never touches the other two.
    /// </summary>
    public float FluoresceinSlopeLow
    {
      get { return _fluoresceinSlopeLow; }
      set
      {
        if ( _fluoresceinSlopeLow == value ) return;
        _fluoresceinSlopeLow = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinSlopeLow);
      }
    }
    public float FluoresceinOffsetLow
    {
      get { return _fluoresceinOffsetLow; }
      set
      {
        if ( _fluoresceinOffsetLow == value ) return;
        _fluoresceinOffsetLow = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinOffsetLow);
      }
    }
    /// <summary>
    /// Assigning a group of values, such as all three s470Di bands, raises one notification per
    /// changed property in the order the assignments run; values that did not change raise nothing.
    /// </summary>
    public ushort Fluoresceins470DiLow
    {
      get { return _fluoresceins470DiLow; }
      set
      {
        if ( _fluoresceins470DiLow == value ) return;
        _fluoresceins470DiLow = value;
        RaisePropertyChanged(SP910PropertyNames.Fluoresceins470DiLow);
      }
    }
    /// <summary>
    /// FluoresceinLedNum and FluoresceinPdNum share the byte range 0 to 255 but are stored
    /// separately; changing one raises only its own notification, and assigning 3 over a stored 3
    /// raises none.
    /// </summary>
    public byte FluoresceinLedNum
    {
      get { return _fluoresceinLedNum; }
      set
      {
        if ( _fluoresceinLedNum == value ) return;
        _fluoresceinLedNum = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinLedNum);
      }
    }
    public byte FluoresceinPdNum
    {
      get { return _fluoresceinPdNum; }
      set
      {
        if ( _fluoresceinPdNum == value ) return;
        _fluoresceinPdNum = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinPdNum);
      }
    }
    public ushort FluoresceincS470Low
    {
      get { return _fluoresceincS470Low; }
      set
      {
        if ( _fluoresceincS470Low == value ) return;
        _fluoresceincS470Low = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceincS470Low);
      }
    }
    public float FluoresceinMin
    {
      get { return _fluoresceinMin; }
      set
      {
        if ( _fluoresceinMin == value ) return;
        _fluoresceinMin = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinMin);
      }
    }
    public float FluoresceinMax
    {
      get { return _fluoresceinMax; }
      set
      {
        if ( _fluoresceinMax == value ) return;
        _fluoresceinMax = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinMax);
      }
    }
    /// <summary>
    /// Strings are immutable, so the held value cannot change behind this property; only a new
    /// assignment with a different ordinal value raises a notification.
    /// </summary>
    public string FluoresceinProductName
    {
      get { return _fluoresceinProductName; }
      set
      {
        if ( String.Equals(_fluoresceinProductName, value, StringComparison.Ordinal) ) return;
        _fluoresceinProductName = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinProductName);
      }
    }
    public float FluoresceinFactor
    {
      get { return _fluoresceinFactor; }
      set
      {
        if ( _fluoresceinFactor == value ) return;
        _fluoresceinFactor = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinFactor);
      }
    }
    /// <summary>
    /// No ordering is enforced against FluoresceinAutoMaxLow: with the max at 100, setting this min
    /// to 200 still stores 200 and notifies.
    /// </summary>
    public ushort FluoresceinAutoMinLow
    {
      get { return _fluoresceinAutoMinLow; }
      set
      {
        if ( _fluoresceinAutoMinLow == value ) return;
        _fluoresceinAutoMinLow = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinAutoMinLow);
      }
    }
    public ushort FluoresceinAutoMaxLow
    {
      get { return _fluoresceinAutoMaxLow; }
      set
      {
        if ( _fluoresceinAutoMaxLow == value ) return;
        _fluoresceinAutoMaxLow = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinAutoMaxLow);
      }
    }
    public ushort FluoresceincS470Mid
    {
      get { return _fluoresceincS470Mid; }
      set
      {
        if ( _fluoresceincS470Mid == value ) return;
        _fluoresceincS470Mid = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceincS470Mid);
      }
    }
    public ushort Fluoresceins470DiMid
    {
      get { return _fluoresceins470DiMid; }
      set
      {
        if ( _fluoresceins470DiMid == value ) return;
        _fluoresceins470DiMid = value;
        RaisePropertyChanged(SP910PropertyNames.Fluoresceins470DiMid);
      }
    }
    public float FluoresceinSlopeMid
    {
      get { return _fluoresceinSlopeMid; }
      set
      {
        if ( _fluoresceinSlopeMid == value ) return;
        _fluoresceinSlopeMid = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinSlopeMid);
      }
    }
    public float FluoresceinOffsetMid
    {
      get { return _fluoresceinOffsetMid; }
      set
      {
        if ( _fluoresceinOffsetMid == value ) return;
        _fluoresceinOffsetMid = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinOffsetMid);
      }
    }
    public ushort FluoresceincS470High
    {
      get { return _fluoresceincS470High; }
      set
      {
        if ( _fluoresceincS470High == value ) return;
        _fluoresceincS470High = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceincS470High);
      }
    }
    public ushort Fluoresceins470DiHigh
    {
      get { return _fluoresceins470DiHigh; }
      set
      {
        if ( _fluoresceins470DiHigh == value ) return;
        _fluoresceins470DiHigh = value;
        RaisePropertyChanged(SP910PropertyNames.Fluoresceins470DiHigh);
      }
    }
    public float FluoresceinSlopeHigh
    {
      get { return _fluoresceinSlopeHigh; }
      set
      {
        if ( _fluoresceinSlopeHigh == value ) return;
        _fluoresceinSlopeHigh = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinSlopeHigh);
      }
    }
    public float FluoresceinOffsetHigh
    {
      get { return _fluoresceinOffsetHigh; }
      set
      {
        if ( _fluoresceinOffsetHigh == value ) return;
        _fluoresceinOffsetHigh = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinOffsetHigh);
      }
    }
    /// <summary>
    /// Being a ushort, this limit cannot hold a negative value; a caller's unchecked cast of -1
    /// arrives as 65535 and is stored as such.
    /// </summary>
    public ushort FluoresceinChangeLimitLow
    {
      get { return _fluoresceinChangeLimitLow; }
      set
      {
        if ( _fluoresceinChangeLimitLow == value ) return;
        _fluoresceinChangeLimitLow = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinChangeLimitLow);
      }
    }
    public ushort FluoresceinChangeLimitMid
    {
      get { return _fluoresceinChangeLimitMid; }
      set
      {
        if ( _fluoresceinChangeLimitMid == value ) return;
        _fluoresceinChangeLimitMid = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinChangeLimitMid);
      }
    }
    public ushort FluoresceinChangeLimitHigh
    {
      get { return _fluoresceinChangeLimitHigh; }
      set
      {
        if ( _fluoresceinChangeLimitHigh == value ) return;
        _fluoresceinChangeLimitHigh = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinChangeLimitHigh);
      }
    }
    public ushort FluoresceinAutoMinMid
    {
      get { return _fluoresceinAutoMinMid; }
      set
      {
        if ( _fluoresceinAutoMinMid == value ) return;
        _fluoresceinAutoMinMid = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinAutoMinMid);
      }
    }
    public ushort FluoresceinAutoMaxMid
    {
      get { return _fluoresceinAutoMaxMid; }
      set
      {
        if ( _fluoresceinAutoMaxMid == value ) return;
        _fluoresceinAutoMaxMid = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinAutoMaxMid);
      }
    }
    public ushort FluoresceinAutoMinHigh
    {
      get { return _fluoresceinAutoMinHigh; }
      set
      {
        if ( _fluoresceinAutoMinHigh == value ) return;
        _fluoresceinAutoMinHigh = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinAutoMinHigh);
      }
    }
    public ushort FluoresceinAutoMaxHigh
    {
      get { return _fluoresceinAutoMaxHigh; }
      set
      {
        if ( _fluoresceinAutoMaxHigh == value ) return;
        _fluoresceinAutoMaxHigh = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinAutoMaxHigh);
      }
    }
    /// <summary>
    /// Visibility is an enum, so == compares its underlying values; Visible, Hidden and Collapsed
    /// are distinct, and moving from Hidden to Collapsed raises a notification even though neither
    /// state shows the element.
    /// </summary>
    public Visibility FluoresceinVisibility
    {
      get { return _fluoresceinVisibility; }
      set
      {
        if ( _fluoresceinVisibility == value ) return;
        _fluoresceinVisibility = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinVisibility);
      }
    }
    /// <summary>
    /// As with the other commands, assigning a different instance raises the notification, while
    /// re-assigning the same instance, or null over null, returns before the field is touched.
    /// </summary>
    public ReactiveCommand FlcnMeasureCommand
    {
      get { return _flcnMeasureCommand; }
      set
      {
        if ( object.Equals(_flcnMeasureCommand, value) ) return;
        _flcnMeasureCommand = value;
        RaisePropertyChanged(SP910PropertyNames.FlcnMeasureCommand);
      }
    }
  }
}
