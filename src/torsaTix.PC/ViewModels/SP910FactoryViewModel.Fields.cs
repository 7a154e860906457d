/*
 * Holds the state of a partial view model for an SP910 device that talks Modbus RTU. The state is
 * a master and device handle, private backing fields grouped by screen area, public fields,
 * constants and non-generic ReactiveCommand fields. Within each area, values are kept next to the
 * read and write commands that act on them. Every declaration of the partial class
 * SP910FactoryViewModel shares these fields. None of the fields is readonly, so any of them can be
 * reassigned at any time.
 */
using ReactiveUI;
using ReactiveUI.Legacy;
using System.Windows;
using torsaTix.Model;
using torsaTix.Modbus;

namespace torsaTix.PC.ViewModels
{
    internal partial class SP910FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        #region  ========== Member ==========
        /// <summary>
        /// The master object is private and starts null. Anything that uses it before assignment
        /// gets a NullReferenceException.
        /// </summary>
        private SP910ModbusRtuMaster _sfcMaster;

        /// <summary>
        /// This is a public field, not a property, so assigning it raises no change notification.
        /// WPF data binding also cannot target fields directly.
        /// </summary>
        public ModbusRtuDevice Sp910ModbusDevice;
        public ProductId Sp910Id;
        /// <summary>
        /// The explicit false matches the default for bool, so the field starts false either way.
        /// </summary>
        bool _loaded = false;
        /// <summary>
        /// Both flags are plain public bools that start false. Nothing in this declaration keeps
        /// them mutually exclusive, so both can be true at once.
        /// </summary>
        public bool EPAParaFlag;
        public bool ISOParaFlag;


        #endregion

        #region ========== View ==========

        #region ----- DeviceInfo -----

        private string _SysModelName;
        /// <summary>
        /// Each command field is null until it is created. Binding a button to the matching
        /// property before then leaves the button without a command.
        /// </summary>
        private ReactiveCommand _readSysModelName;
        private ReactiveCommand _writeSysModelName;

        private string _sysSn;
        private ReactiveCommand _readSysSn;
        private ReactiveCommand _writeSysSn;
        private ReactiveCommand _readDevComId;
        private ReactiveCommand _writeDevComId;
        /// <summary>
        /// These sixteen commands are told apart only by their number. The number is the only link
        /// between a field and the action it triggers.
        /// </summary>
        private ReactiveCommand _deviceInfoCommand1;
        private ReactiveCommand _deviceInfoCommand2;
        private ReactiveCommand _deviceInfoCommand3;
        private ReactiveCommand _deviceInfoCommand4;
        private ReactiveCommand _deviceInfoCommand5;
        private ReactiveCommand _deviceInfoCommand6;
        private ReactiveCommand _deviceInfoCommand7;
        private ReactiveCommand _deviceInfoCommand8;
        private ReactiveCommand _deviceInfoCommand9;
        private ReactiveCommand _deviceInfoCommand10;
        private ReactiveCommand _deviceInfoCommand11;
        private ReactiveCommand _deviceInfoCommand12;
        private ReactiveCommand _deviceInfoCommand13;
        private ReactiveCommand _deviceInfoCommand14;
        private ReactiveCommand _deviceInfoCommand15;
        private ReactiveCommand _deviceInfoCommand16;

        /// <summary>
        /// Each status word is a ushort, 16 bits wide with a range of 0 to 65535, which is the
        /// width of one Modbus register.
        /// </summary>
        public ushort SysRunStatus;
        public ushort SysCommStatus;
        public ushort SysCalibStatus;
        public ushort SysConfigStatus;
        /// <summary>
        /// A uint runs from 0 to 4294967295, twice the width of a single 16-bit register.
        /// </summary>
        private uint _sysRunTime;
        /// <summary>
        /// The date and time parts are stored as strings, so they are not checked as dates when
        /// set.
        /// </summary>
        private string _sysDateTime;
        private string _sysYear;
        private string _sysMonth;
        private string _sysDate;

        /// <summary>
        /// This flag is stored as a ushort, not a bool, so values other than 0 and 1 can be held.
        /// </summary>
        public ushort SysIsChemtreat;
        private ushort _sysSelfTestResult;
        /// <summary>
        /// Temperature is a signed int, so negative readings are representable. Humidity, by
        /// contrast, is kept as text.
        /// </summary>
        private int _sysTemperature;
        private string _sysHumidity;

        #endregion

        #region ----- DeviceConfig -----
        /// <summary>
        /// A public const is copied into every assembly that reads it. If its value changes, those
        /// assemblies must be rebuilt to see the new value.
        /// </summary>
        public const ushort SysDeviceType_PiaoShui = 0x1111;
        /// <summary>
        /// Two byte constants, declared just below, name values for this field. A value equal to
        /// neither constant matches neither name.
        /// </summary>
        private byte _TurbType;
        public const byte TurbType_EPA_ISO = 0xA5;
        public const byte TurbType_OLD = 0x00;
        #endregion

        #region ----- PtsaConfig -----
        private string _ptsaCalSampleT1;
        /// <summary>
        /// Work sample times are ushort numbers, while the calibration sample times next to them
        /// are strings. The two groups therefore go through different conversion paths.
        /// </summary>
        private ushort _ptsaWorkSampleT1;
        private ushort _ptsaWorkSampleTRetain;
        private string _ptsaCalSampleTRetainReal;
        private string _ptsaCalSampleT2;
        private string _ptsaCalSampleTRetain;
        private string _ptsaCalSampleTRetainReal1;
        private string _ptsaCalSampleTRetainReal2;
        private string _ptsaCalSampleTRetainReal3;
        private string _ptsaSlope;
        private string _ptsaOffset;
        private ReactiveCommand _ptsaCommand1;
        private ReactiveCommand _ptsaCommand2;
        private ReactiveCommand _ptsaCommand3;
        private ReactiveCommand _ptsaCommand4;
        private ReactiveCommand _ptsaCommand5;
        private ReactiveCommand _ptsaCommand6;
        private ReactiveCommand _ptsaCommand7;
        private ReactiveCommand _ptsaCommand8;
        private ReactiveCommand _ptsaCommand9;
        private ReactiveCommand _ptsaCommand10;

        /// <summary>
        /// These three public floats sit outside the private backing-field pattern, so changing
        /// them notifies nothing.
        /// </summary>
        public float PtsaAdvT1;
        public float PtsaAdvT2;
        public float PtsaAdvSlope;
        private ushort _PtsaAdvPara;
        #endregion

        #region ----- TsptSetting -----
        /// <summary>
        /// The field starts false, like every bool field here.
        /// </summary>
        private bool _comEvent;

        /// <summary>
        /// The error values are floats that start at 0, so an unset error reads as 0, not as
        /// missing.
        /// </summary>
        private float _errTspt0;
        private float _errTspt1;
        private float _errTspt2;

        private ushort _tsptSetting1;
        private ushort _tsptSetting2;
        private ushort _tsptSetting3;

        #endregion

        #region ----- ColorConfig -----
        private ushort _colorMethod;
        private byte _colorUpRightInterval;

        private ushort _colorLedForwardTime;
        private byte _colorMethod3LedMeaTime;
        private byte _colorLedAD;
        private ushort _colorMethod3LedIntervalTime;
        private byte _colorMethod3ValveStep;
        private byte _colorMethod3OrigPoint;

        private ushort _colorUpRight0;
        private byte _colorUpRight1;
        private byte _colorUpRight2;

        private ushort _mvStep2Led;
        private byte _angleCorrectPeriod;

        private float _errColorLedAD;
        private float _errColorADThreshold;
        private float _errColorADStepLimit;
        private float _errColorOriPoint0;
        /// <summary>
        /// This entry is a string among float error fields, so it can carry text that a float
        /// cannot.
        /// </summary>
        private string _method516nmError;
        private float _errColorOriPoint1;

        /// <summary>
        /// The eight slopes are ushort values, so they cannot hold negative or fractional numbers.
        /// </summary>
        private ushort _slope1;
        private ushort _slope2;
        private ushort _slope3;
        private ushort _slope4;
        private ushort _slope5;
        private ushort _slope6;
        private ushort _slope7;
        private ushort _slope8;

        private ReactiveCommand _colorCommand1;
        private ReactiveCommand _colorCommand2;
        private ReactiveCommand _colorCommand3;
        private ReactiveCommand _colorCommand4;
        private ReactiveCommand _colorCommand5;
        private ReactiveCommand _colorCommand6;
        private float _colorValue1;
        private float _colorValue2;
        private float _colorValue3;
        private float _colorValue4;
        private float _colorValue5;
        private float _colorValue6;
        private float _colorValue7;
        private ReactiveCommand _colorCommand7;
        private ReactiveCommand _colorCommand8;
        private ReactiveCommand _colorCommand9;
        private ReactiveCommand _colorCommand10;
        private ReactiveCommand _colorCommand11;
        private ReactiveCommand _colorCommand12;
        private float _colorValue8;
        private float _colorValue9;
        /// <summary>
        /// The colour settings mix ushort and byte widths. A byte setting accepts only 0 to 255,
        /// and the two widths cannot simply be swapped.
        /// </summary>
        private ushort _colorSetting1;
        private byte _colorSetting2;
        private byte _colorSetting3;
        private ushort _colorSetting4;
        private float _colorValue10;
        private float _colorValue11;
        private string _colorText;
        private float _colorValue12;
        private ushort _colorSetting5;
        private ushort _colorSetting6;
        private ushort _colorSetting7;
        private ushort _colorSetting8;
        private float _colorValue13;
        private float _colorValue14;
        private ushort _colorSetting9;
        private ushort _colorSetting10;
        private float _colorValue15;
        private float _colorValue16;
        private ushort _colorSetting11;
        private ushort _colorSetting12;
        private ushort _colorSetting13;
        private ushort _colorSetting14;
        private ushort _colorSetting15;
        private ushort _colorSetting16;
        private ushort _colorSetting17;
        /// <summary>
        /// Visibility is an enum whose zero value is Visible. Until assigned, this field reads as
        /// Visible and the panel it drives shows.
        /// </summary>
        private Visibility _colorPanelVisibility;
        private ReactiveCommand _colorCommand13;
        private ReactiveCommand _colorCommand14;
        private ReactiveCommand _colorCommand15;
        private ReactiveCommand _colorCommand16;
        private ReactiveCommand _colorCommand17;
        private ReactiveCommand _colorCommand18;
        private ReactiveCommand _colorCommand19;
        private ReactiveCommand _colorCommand20;
        #endregion

        #region ----- TurbidityConfig -----
        private float _turbValue1;
        private float _turbValue2;
        private float _turbValue3;
        private ReactiveCommand _turbCommand1;
        private ReactiveCommand _turbCommand2;
        private ReactiveCommand _turbCommand3;
        private ReactiveCommand _turbCommand4;
        private ReactiveCommand _turbCommand5;
        /// <summary>
        /// This setting is a signed int, unlike the unsigned settings around it.
        /// </summary>
        private int _turbSetting;
        private float _turbValue4;
        private float _turbValue5;
        private float _turbValue6;
        private float _turbValue7;
        private float _turbValue8;
        /// <summary>
        /// The change threshold is private, while TurbidityChangeLimit just below is a public field
        /// that bypasses any property logic.
        /// </summary>
        private float _TurbidityChangeThreshold;

        public float TurbidityChangeLimit;
        private byte _turbModeADC;
        private byte _turbMethods;
        private ushort _turb2EdgeEquationOrder;
        private byte _isoSampleRatio;
        private byte _turbRetryNum;

        /// <summary>
        /// The four limits come in parallel groups: edge-ratio limits here and ISO sample ratio
        /// limits below, each numbered 1 to 4.
        /// </summary>
        private ushort _turb2EdgeRatio1Limit;
        private ushort _turb2EdgeRatio2Limit;
        private ushort _turb2EdgeRatio3Limit;
        private ushort _turb2EdgeRatio4Limit;

        private ushort _isoSampleRatio1Limit;
        private ushort _isoSampleRatio2Limit;
        private ushort _isoSampleRatio3Limit;
        private ushort _isoSampleRatio4Limit;
        private ushort _turbCalReading21;

        private ReactiveCommand _turbCommand6;
        private ReactiveCommand _turbCommand7;
        private ReactiveCommand _turbCommand8;
        private ReactiveCommand _turbCommand9;
        private ReactiveCommand _turbCommand10;
        private ReactiveCommand _turbCommand11;
        private float _nTUModecAD;
        private float _FNUModecAD;

        /// <summary>
        /// The calibration readings are public ushort fields. One reading has a separate High
        /// field, so a wider value may be split across two fields.
        /// </summary>
        public ushort TurbidityCalReading11;
        public ushort TurbidityCalReading11High;
        public ushort TurbidityCalReading12;
        public ushort TurbidityCalReading21;
        public ushort TurbidityCalReading22;

        private ReactiveCommand _readTurbCalReading;
        private ReactiveCommand _writeTurbCalReading;
        private float _turbCalData11;
        private float _turbCalData12;
        private float _turbCalData1;
        private float _turbCalData21;
        private float _turbCalData22;
        private float _turbCalData2;
        private float _turbSlope;
        private byte _turbDelayTable;
        private byte _turbCalculateType;
        private ushort _turbCCDVCCSelect;
        private ushort _turbLedFrequencySelect;
        /// <summary>
        /// The High and Low pairs for readings 21 and 22 hold two ushort halves per reading.
        /// </summary>
        private ushort _turbCalData21High;
        private ushort _turbCalData22High;
        private ushort _turbCalData21Low;
        private ushort _turbCalData22Low;
        private ushort _turbEdge11Bias;
        private ushort _turbEdge12Bias;
        private ushort _turbEdge21Bias;
        private ushort _turbEdge22Bias;
        private ushort _turbEdge31Bias;
        private ushort _turbEdge32Bias;
        private ushort _turbEdge21High;
        private ushort _turbEdge22High;
        /// <summary>
        /// This read and write pair serves the set-1 calibration fields declared above it.
        /// </summary>
        private ReactiveCommand _readTurbCalSet1;
        private ReactiveCommand _writeTurbCalSet1;

        /// <summary>
        /// Set 2 mirrors set 1 field for field, with the same names plus the suffix Set2 and its
        /// own read and write commands. A field added to one set needs its twin in the other.
        /// </summary>
        private float _turbCalData11Set2;
        private float _turbCalData12Set2;
        private float _turbCalData1Set2;
        private float _turbCalData21Set2;
        private float _turbCalData22Set2;
        private float _turbCalData2Set2;
        private float _turbSlopeSet2;
        private byte _turbDelayTableSet2;
        private byte _turbCalculateTypeSet2;
        private ushort _turbCCDVCCSelectSet2;
        private ushort _turbLedFrequencySelectSet2;
        private ushort _turbCalData21HighSet2;
        private ushort _turbCalData22HighSet2;
        private ushort _turbCalData21LowSet2;
        private ushort _turbCalData22LowSet2;
        private ushort _turbEdge11BiasSet2;
        private ushort _turbEdge12BiasSet2;
        private ushort _turbEdge21BiasSet2;
        private ushort _turbEdge22BiasSet2;
        private ushort _turbEdge31BiasSet2;
        private ushort _turbEdge32BiasSet2;
        private ushort _turbEdge21HighSet2;
        private ushort _turbEdge22HighSet2;
        private ReactiveCommand _readTurbCalSet2;
        private ReactiveCommand _writeTurbCalSet2;

        #endregion

        #region ----- ColorMethod -----
        /// <summary>
        /// The lists are null until created. Any code that enumerates or adds to them first must
        /// create them.
        /// </summary>
        private ReactiveList<Sp910ColorMethod> _equation;
        private ReactiveList<Sp910ColorLed> _ledDataList;
        private ReactiveList<Sp910ColorMethod3Led> _colorMeasure3LEDList;
        /// <summary>
        /// The LED count is kept apart from the array, so it can differ from ColorMethod3Led.Length
        /// unless the two are updated together.
        /// </summary>
        public ushort ColorMethod3LedNum;
        public SP910Method3Led[] ColorMethod3Led;

        private ReactiveCommand _colorMethodCommand1;
        private ReactiveCommand _colorMethodCommand2;
        private ReactiveCommand _colorMethodCommand3;
        private ReactiveCommand _colorMethodCommand4;
        private ReactiveCommand _colorMethodCommand5;
        private ReactiveCommand _colorMethodCommand6;
        private ReactiveCommand _colorMethodCommand7;
        private ReactiveCommand _colorMethodCommand8;
        private ReactiveCommand _colorMethodCommand9;
        private ReactiveCommand _colorMethodCommand10;
        private ReactiveCommand _colorMethodCommand11;
        private ReactiveCommand _colorMethodCommand12;
        private ReactiveCommand _colorMethodCommand13;
        private ReactiveCommand _colorMethodCommand14;
        private ReactiveCommand _colorMethodCommand15;
        /// <summary>
        /// _Line is a ushort and _Slope a float. Both start at 0.
        /// </summary>
        private ushort _Line;
        private float _Slope;

        #region ------ 2LED颜色测量校正 ------
        /// <summary>
        /// Each list has a paired read and write command, and the 3LED group below follows the same
        /// layout.
        /// </summary>
        private ReactiveList<Sp910ColorMethod_2LED> _colorMethod2LedList;
        private ReactiveCommand _readColorMethod2Led;
        private ReactiveCommand _writeColorMethod2Led;
        #endregion

        #region ------3LED颜色测量校正 ------
        private ReactiveList<Sp910ColorMethod_3LED> _colorMethod3LedList;
        private ReactiveCommand _readColorMethod3Led;
        private ReactiveCommand _writeColorMethod3Led;
        /// <summary>
        /// Because the constant is compile-time, its value of 7 is fixed into each use.
        /// </summary>
        public const int Color16mmMaxNum = 7;
        /// <summary>
        /// The field has the same name as its element type, which C# allows. The array is null
        /// until it is allocated, and the declaration does not tie its length to Color16mmMaxNum.
        /// </summary>
        public Color16mmAD[] Color16mmAD;
        private ReactiveCommand _readColor16mmAD;
        private ReactiveCommand _writeColor16mmAD;
        private ReactiveCommand _loadColor16mmADOffset;
        /// <summary>
        /// Like the colour panel field, this Visibility starts as Visible.
        /// </summary>
        private Visibility _color16mmADVisibility;
        #endregion

        /// <summary>
        /// The property is static, so every instance of the view model shares one list. Its public
        /// setter lets any code replace that list, and it stays null until something assigns it.
        /// </summary>
        public static ReactiveList<string> LedList
        {
            get;
            set;
        }

        #endregion

        #endregion
    }
}
