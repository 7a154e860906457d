/*
 * Backs a "Factory" tab that talks to one instrument over Modbus RTU through an
 * SP380ModbusRtuMaster, and mirrors three of its parameter blocks as bindable properties: system
 * information, the four-channel PTSA optical parameters, and the polymer parameters. Each
 * ReactiveCommand wraps an async method that calls the master, copies any reply into the
 * properties, and appends a line to the Message log. Writes rebuild a whole parameter block from
 * the current property values, so a write sends every edited field, not just the one a command is
 * about. The calibration helpers form sequences whose steps share state through fields: dark and
 * reference readings, then slope, then NO.8 readings, then T1, plus advanced-calibration points
 * followed by a fit. SysHardVersion, read by GetSystemParameters, decides which of two formula
 * variants those calculations use.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

using System.Windows;

using torsaTix.PC.ViewModels;
using ReactiveUI;

using System.Reactive;
using torsaTix.Model;
using torsaTix.Modbus;
using System.Text.RegularExpressions;
using Modbus.Utility;

namespace torsaTix.PC.ViewModels
{
    /// <summary>
    /// Derives from ModebusDeviceTabCsvViewModel, whose constructor receives the tab title
    /// "Factory", the device and the product id. The base supplies the ModbusRtuMaster that the
    /// constructor narrows below, and the CsvPtsaInfoSave routine that PtsaSaveInfo calls.
    /// RaisePropertyChanged comes from ReactiveUI.
    /// </summary>
    public class SP710PPFactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        /// <summary>
        /// Set once in the constructor with an "as" cast, so it is null when the base master is
        /// some other type. GetPtsaParametersNew, GetPolymerPara and SetPolymerPara test for null
        /// before use; the other methods call it directly.
        /// </summary>
        private SP380ModbusRtuMaster _sfcMaster;

        /// <summary>
        /// Set to true on the first OnLoaded call so the initial device reads run once per view
        /// model instance, even if the view raises its Loaded event again.
        /// </summary>
        private bool _loaded;
        
        /// <summary>
        /// Holds either the raw text returned by the device's work-status query or one of the two
        /// fixed strings that SetWorkStatus assigns after a confirmed change.
        /// </summary>
        private String _WorkStatus;

        public String WorkStatus
        {
            get { return _WorkStatus; }
            set
            {
                // Every property setter in this class follows this shape: an equal value returns
                // early, so bindings receive PropertyChanged only on a real change. For the float
                // properties, == treats NaN as unequal to itself, so assigning NaN raises the
                // event every time.
                if (String.Equals(_WorkStatus, value)) return;
                _WorkStatus = value;
                this.RaisePropertyChanged("WorkStatus");
            }
        }

        /// <summary>
        /// Running operation log shown to the user. Every method appends with Environment.NewLine
        /// first, so the text starts with an empty line and keeps growing; nothing in this class
        /// clears it.
        /// </summary>
        private String _Message;
        public String Message
        {
            get { return _Message; }
            set
            {
                if (String.Equals(_Message, value)) return;
                _Message = value;
                this.RaisePropertyChanged("Message");
            }
        }

        /// <summary>
        /// Polymer name as text, converted from the device's char array with ConvertCharToString on
        /// read and back with ConvertStringToChar, sized to the parameter's Name array, on write.
        /// </summary>
        private String _PolymerName;
        public String PolymerName
        {
            get { return _PolymerName; }
            set
            {
                if (String.Equals(_PolymerName, value)) return;
                _PolymerName = value;
                this.RaisePropertyChanged("PolymerName");
            }
        }
        /// <summary>
        /// Polymer ratio, slope, offset and range, copied field for field between the device's
        /// polymer parameter block and these properties by GetPolymerPara and SetPolymerPara.
        /// </summary>
        private float _PolymerFactor;
        public float PolymerFactor
        {
            get { return _PolymerFactor; }
            set
            {
                if (_PolymerFactor == value) return;
                _PolymerFactor = value;
                this.RaisePropertyChanged("PolymerFactor");
            }
        }
        private float _PolymerSlope;
        public float PolymerSlope
        {
            get { return _PolymerSlope; }
            set
            {
                if (_PolymerSlope == value) return;
                _PolymerSlope = value;
                this.RaisePropertyChanged("PolymerSlope");
            }
        }
        private float _PolymerOffset;
        public float PolymerOffset
        {
            get { return _PolymerOffset; }
            set
            {
                if (_PolymerOffset == value) return;
                _PolymerOffset = value;
                this.RaisePropertyChanged("PolymerOffset");
            }
        }
        private float _PolymerMin;
        public float PolymerMin
        {
            get { return _PolymerMin; }
            set
            {
                if (_PolymerMin == value) return;
                _PolymerMin = value;
                this.RaisePropertyChanged("PolymerMin");
            }
        }
        private float _PolymerMax;
        public float PolymerMax
        {
            get { return _PolymerMax; }
            set
            {
                if (_PolymerMax == value) return;
                _PolymerMax = value;
                this.RaisePropertyChanged("PolymerMax");
            }
        }
        /// <summary>
        /// Maps to Cs470 in the polymer parameter block; round-tripped unchanged by GetPolymerPara
        /// and SetPolymerPara.
        /// </summary>
        private ushort _PolymerCs470;
        public ushort PolymerCs470
        {
            get { return _PolymerCs470; }
            set
            {
                if (_PolymerCs470 == value) return;
                _PolymerCs470 = value;
                this.RaisePropertyChanged("PolymerCs470");
            }
        }
        private float _PolymerPGAGain;
        public float PolymerPGAGain
        {
            get { return _PolymerPGAGain; }
            set
            {
                if (_PolymerPGAGain == value) return;
                _PolymerPGAGain = value;
                this.RaisePropertyChanged("PolymerPGAGain");
            }
        }
        /// <summary>
        /// Maps to PGAIndex in the polymer block. Its code is not tied to the PGA_GAIN constants at
        /// the end of the class by anything in these methods; it is copied as a plain number.
        /// </summary>
        private ushort _PolymerPGAIndex;
        public ushort PolymerPGAIndex
        {
            get { return _PolymerPGAIndex; }
            set
            {
                if (_PolymerPGAIndex == value) return;
                _PolymerPGAIndex = value;
                this.RaisePropertyChanged("PolymerPGAIndex");
            }
        }
        /// <summary>
        /// Maps to Cals470DI in the polymer block; the spelling of the property name is used as is
        /// by the bindings and the copy code.
        /// </summary>
        private ushort _Ploymers470DI;
        public ushort Ploymers470DI
        {
            get { return _Ploymers470DI; }
            set
            {
                if (_Ploymers470DI == value) return;
                _Ploymers470DI = value;
                this.RaisePropertyChanged("Ploymers470DI");
            }
        }
        /// <summary>
        /// Maps to Cals470d in the polymer block, copied in both directions alongside
        /// Ploymers470DI.
        /// </summary>
        private ushort _Polymers470d;
        public ushort Polymers470d
        {
            get { return _Polymers470d; }
            set
            {
                if (_Polymers470d == value) return;
                _Polymers470d = value;
                this.RaisePropertyChanged("Polymers470d");
            }
        }
        public char[] cPolymerName = new char[16];
        /// <summary>
        /// Null until GetPolymerPara succeeds, then a fresh array sized to the device's reserved
        /// block. SetPolymerPara reads its Length in the copy loop, so a polymer read has to
        /// succeed before a polymer write.
        /// </summary>
        public ushort[] PolymerRsv;

        /// <summary>
        /// Command properties are assigned once in the constructor; the change-notifying setter
        /// lets the view pick them up whenever they are assigned.
        /// </summary>
        private ReactiveCommand _PolymerReadCommand;
        public ReactiveCommand PolymerReadCommand
        {
            get { return _PolymerReadCommand; }
            set
            {
                if (Object.Equals(_PolymerReadCommand, value)) return;
                _PolymerReadCommand = value;
                this.RaisePropertyChanged("PolymerReadCommand");
            }
        }

        private ReactiveCommand _PolymerWriteCommand;
        public ReactiveCommand PolymerWriteCommand
        {
            get { return _PolymerWriteCommand; }
            set
            {
                if (Object.Equals(_PolymerWriteCommand, value)) return;
                _PolymerWriteCommand = value;
                this.RaisePropertyChanged("PolymerWriteCommand");
            }
        }

        /// <summary>
        /// Starting T1 for PtsaAutoSetT1; the constructor sets 0.045985. The search moves away from
        /// this value by Ptsat1Step in whichever direction the reading demands.
        /// </summary>
        private float _Ptsat1Start;
        public float Ptsat1Start
        {
            get { return _Ptsat1Start; }
            set
            {
                if (_Ptsat1Start == value) return;
                _Ptsat1Start = value;
                this.RaisePropertyChanged("Ptsat1Start");
            }
        }

        /// <summary>
        /// Increment PtsaAutoSetT1 adds to or subtracts from T1 per try; the constructor sets 0.01.
        /// With start 0.045985 and this step, the tries go 0.045985, then 0.035985 or 0.055985, and
        /// so on.
        /// </summary>
        private float _Ptsat1Step;
        public float Ptsat1Step
        {
            get { return _Ptsat1Step; }
            set
            {
                if (_Ptsat1Step == value) return;
                _Ptsat1Step = value;
                this.RaisePropertyChanged("Ptsat1Step");
            }
        }

        /// <summary>
        /// Upper bound on T1 during the automatic search; the loop ends once T1 leaves the range
        /// from Ptsat1Min to this value. Constructor default 0.1.
        /// </summary>
        private float _Ptsat1Max;
        public float Ptsat1Max
        {
            get { return _Ptsat1Max; }
            set
            {
                if (_Ptsat1Max == value) return;
                _Ptsat1Max = value;
                this.RaisePropertyChanged("Ptsat1Max");
            }
        }

        /// <summary>
        /// Lower bound on T1 during the automatic search; the constructor sets 0.0, so a downward
        /// search ends after T1 goes below zero.
        /// </summary>
        private float _Ptsat1Min;
        public float Ptsat1Min
        {
            get { return _Ptsat1Min; }
            set
            {
                if (_Ptsat1Min == value) return;
                _Ptsat1Min = value;
                this.RaisePropertyChanged("Ptsat1Min");
            }
        }

        /// <summary>
        /// Upper edge of the accepted PTSA reading during the automatic T1 search; a reading above
        /// it moves T1 upward. Constructor default 100.5.
        /// </summary>
        private float _PtsaEndPointMax;
        public float PtsaEndPointMax
        {
            get { return _PtsaEndPointMax; }
            set
            {
                if (_PtsaEndPointMax == value) return;
                _PtsaEndPointMax = value;
                this.RaisePropertyChanged("PtsaEndPointMax");
            }
        }

        /// <summary>
        /// Lower edge of the accepted reading during the automatic T1 search; a reading below it
        /// moves T1 downward. Constructor default 97, so the accepted band is 97 to 100.5.
        /// </summary>
        private float _PtsaEndPointMin;
        public float PtsaEndPointMin
        {
            get { return _PtsaEndPointMin; }
            set
            {
                if (_PtsaEndPointMin == value) return;
                _PtsaEndPointMin = value;
                this.RaisePropertyChanged("PtsaEndPointMin");
            }
        }

        private ReactiveCommand _PtsaT1AutoSetCommand;
        public ReactiveCommand PtsaT1AutoSetCommand
        {
            get { return _PtsaT1AutoSetCommand; }
            set
            {
                if (Object.Equals(_PtsaT1AutoSetCommand, value)) return;
                _PtsaT1AutoSetCommand = value;
                this.RaisePropertyChanged("PtsaT1AutoSetCommand");
            }
        }

        private ReactiveCommand _SysSetSerialCommand;
        public ReactiveCommand SysSetSerialCommand
        {
            get { return _SysSetSerialCommand; }
            set
            {
                if (Object.Equals(_SysSetSerialCommand, value)) return;
                _SysSetSerialCommand = value;
                this.RaisePropertyChanged("SysSetSerialCommand");
            }
        }

        private ReactiveCommand _SysSetHardVersionCommand;
        public ReactiveCommand SysSetHardVersionCommand
        {
            get { return _SysSetHardVersionCommand; }
            set
            {
                if (Object.Equals(_SysSetHardVersionCommand, value)) return;
                _SysSetHardVersionCommand = value;
                this.RaisePropertyChanged("SysSetHardVersionCommand");
            }
        }

        private ReactiveCommand _SysReadCommand;
        public ReactiveCommand SysReadCommand
        {
            get { return _SysReadCommand; }
            set
            {
                if (Object.Equals(_SysReadCommand, value)) return;
                _SysReadCommand = value;
                this.RaisePropertyChanged("SysReadCommand");
            }
        }

        private ReactiveCommand _SysFactoryDefaultCommand;
        public ReactiveCommand SysFactoryDefaultCommand
        {
            get { return _SysFactoryDefaultCommand; }
            set
            {
                if (Object.Equals(_SysFactoryDefaultCommand, value)) return;
                _SysFactoryDefaultCommand = value;
                this.RaisePropertyChanged("SysFactoryDefaultCommand");
            }
        }

        private ReactiveCommand _FluoresceinAutoCurrentCommand;
        public ReactiveCommand FluoresceinAutoCurrentCommand
        {
            get { return _FluoresceinAutoCurrentCommand; }
            set
            {
                if (Object.Equals(_FluoresceinAutoCurrentCommand, value)) return;
                _FluoresceinAutoCurrentCommand = value;
                this.RaisePropertyChanged("FluoresceinAutoCurrentCommand");
            }
        }

        private ReactiveCommand _FluoresceinReadCommand;
        public ReactiveCommand FluoresceinReadCommand
        {
            get { return _FluoresceinReadCommand; }
            set
            {
                if (Object.Equals(_FluoresceinReadCommand, value)) return;
                _FluoresceinReadCommand = value;
                this.RaisePropertyChanged("FluoresceinReadCommand");
            }
        }

        private ReactiveCommand _FluoresceinWriteCommand;
        public ReactiveCommand FluoresceinWriteCommand
        {
            get { return _FluoresceinWriteCommand; }
            set
            {
                if (Object.Equals(_FluoresceinWriteCommand, value)) return;
                _FluoresceinWriteCommand = value;
                this.RaisePropertyChanged("FluoresceinWriteCommand");
            }
        }

        private ReactiveCommand _FluoresceinReadAdCommand;
        public ReactiveCommand FluoresceinReadAdCommand
        {
            get { return _FluoresceinReadAdCommand; }
            set
            {
                if (Object.Equals(_FluoresceinReadAdCommand, value)) return;
                _FluoresceinReadAdCommand = value;
                this.RaisePropertyChanged("FluoresceinReadAdCommand");
            }
        }

        private ReactiveCommand _PtsaReadCommand;
        public ReactiveCommand PtsaReadCommand
        {
            get { return _PtsaReadCommand; }
            set
            {
                if (Object.Equals(_PtsaReadCommand, value)) return;
                _PtsaReadCommand = value;
                this.RaisePropertyChanged("PtsaReadCommand");
            }
        }

        private ReactiveCommand _PtsaWriteCommand;
        public ReactiveCommand PtsaWriteCommand
        {
            get { return _PtsaWriteCommand; }
            set
            {
                if (Object.Equals(_PtsaWriteCommand, value)) return;
                _PtsaWriteCommand = value;
                this.RaisePropertyChanged("PtsaWriteCommand");
            }
        }

        private ReactiveCommand _PtsaAutoCurrentCommand;
        public ReactiveCommand PtsaAutoCurrentCommand
        {
            get { return _PtsaAutoCurrentCommand; }
            set
            {
                if (Object.Equals(_PtsaAutoCurrentCommand, value)) return;
                _PtsaAutoCurrentCommand = value;
                this.RaisePropertyChanged("PtsaAutoCurrentCommand");
            }
        }

        private ReactiveCommand _PtsaReadAdCommand;
        public ReactiveCommand PtsaReadAdCommand
        {
            get { return _PtsaReadAdCommand; }
            set
            {
                if (Object.Equals(_PtsaReadAdCommand, value)) return;
                _PtsaReadAdCommand = value;
                this.RaisePropertyChanged("PtsaReadAdCommand");
            }
        }

        private ReactiveCommand _PtsaAdvCalCommand;
        public ReactiveCommand PtsaAdvCalCommand
        {
            get { return _PtsaAdvCalCommand; }
            set
            {
                if (Object.Equals(_PtsaAdvCalCommand, value)) return;
                _PtsaAdvCalCommand = value;
                this.RaisePropertyChanged("PtsaAdvCalCommand");
            }
        }

        private ReactiveCommand _PtsaAdvCalReadCommand;
        public ReactiveCommand PtsaAdvCalReadCommand
        {
            get { return _PtsaAdvCalReadCommand; }
            set
            {
                if (Object.Equals(_PtsaAdvCalReadCommand, value)) return;
                _PtsaAdvCalReadCommand = value;
                this.RaisePropertyChanged("PtsaAdvCalReadCommand");
            }
        }

        private ReactiveCommand _PtsaAdvCaculateCommand;
        public ReactiveCommand PtsaAdvCaculateCommand
        {
            get { return _PtsaAdvCaculateCommand; }
            set
            {
                if (Object.Equals(_PtsaAdvCaculateCommand, value)) return;
                _PtsaAdvCaculateCommand = value;
                this.RaisePropertyChanged("PtsaAdvCaculateCommand");
            }
        }

        private ReactiveCommand _PtsaAdvCalWriteCommand;
        public ReactiveCommand PtsaAdvCalWriteCommand
        {
            get { return _PtsaAdvCalWriteCommand; }
            set
            {
                if (Object.Equals(_PtsaAdvCalWriteCommand, value)) return;
                _PtsaAdvCalWriteCommand = value;
                this.RaisePropertyChanged("PtsaAdvCalWriteCommand");
            }
        }

        private ReactiveCommand _SetWorkStatusCommand;
        public ReactiveCommand SetWorkStatusCommand
        {
            get { return _SetWorkStatusCommand; }
            set
            {
                if (Object.Equals(_SetWorkStatusCommand, value)) return;
                _SetWorkStatusCommand = value;
                this.RaisePropertyChanged("SetWorkStatusCommand");
            }
        }

        private ReactiveCommand _GetWorkStatusCommand;
        public ReactiveCommand GetWorkStatusCommand
        {
            get { return _GetWorkStatusCommand; }
            set
            {
                if (Object.Equals(_GetWorkStatusCommand, value)) return;
                _GetWorkStatusCommand = value;
                this.RaisePropertyChanged("GetWorkStatusCommand");
            }
        }

        private ReactiveCommand _SetPowerOffTimeCommand;
        public ReactiveCommand SetPowerOffTimeCommand
        {
            get { return _SetPowerOffTimeCommand; }
            set
            {
                if (Object.Equals(_SetPowerOffTimeCommand, value)) return;
                _SetPowerOffTimeCommand = value;
                this.RaisePropertyChanged("SetPowerOffTimeCommand");
            }
        }

        private ReactiveCommand _SetScreenOffTimeCommand;
        public ReactiveCommand SetScreenOffTimeCommand
        {
            get { return _SetScreenOffTimeCommand; }
            set
            {
                if (Object.Equals(_SetScreenOffTimeCommand, value)) return;
                _SetScreenOffTimeCommand = value;
                this.RaisePropertyChanged("SetScreenOffTimeCommand");
            }
        }

        /// <summary>
        /// Seven slots filled from the system parameter reply. GetSystemParameters copies param.Rsv
        /// by its own length, so the device's reserved block must not be longer than seven words.
        /// </summary>
        public ushort[] SysRsv = new ushort[7];

        /// <summary>
        /// Copied from param.IsChemtreat on every successful system read; not sent back to the
        /// device by the shown methods.
        /// </summary>
        public UInt16 SysIsChemtreat;

        /// <summary>
        /// Product number from the system block; PtsaSaveInfo also writes it to the CSV record as
        /// PN.
        /// </summary>
        private uint _SysProductNumber;
        public uint SysProductNumber
        {
            get { return _SysProductNumber; }
            set
            {
                if (_SysProductNumber == value) return;
                _SysProductNumber = value;
                this.RaisePropertyChanged("SysProductNumber");
            }
        }
        /// <summary>
        /// Device name with everything from the first NUL removed. SetSystemDeviceName sends the
        /// current value, so a system read is needed first to avoid sending an empty or stale name.
        /// </summary>
        private String _SysDeviceName;
        public String SysDeviceName
        {
            get { return _SysDeviceName; }
            set
            {
                if (String.Equals(_SysDeviceName, value)) return;
                _SysDeviceName = value;
                this.RaisePropertyChanged("SysDeviceName");
            }
        }
        /// <summary>
        /// Serial number, NUL-trimmed on read, sent by SetSystemSerial and written to the CSV
        /// record as SN.
        /// </summary>
        private String _SysSerial;
        public String SysSerial
        {
            get { return _SysSerial; }
            set
            {
                if (String.Equals(_SysSerial, value)) return;
                _SysSerial = value;
                this.RaisePropertyChanged("SysSerial");
            }
        }
        /// <summary>
        /// Hardware version text. Besides display, its digits and dots select the old or new
        /// formula in PtsaCalibrate, PtsaMeasureNO8 and PtsaCaculateT1, so GetSystemParameters has
        /// to run before those; OnLoaded does this.
        /// </summary>
        private String _SysHardVersion;
        public String SysHardVersion
        {
            get { return _SysHardVersion; }
            set
            {
                if (String.Equals(_SysHardVersion, value)) return;
                _SysHardVersion = value;
                this.RaisePropertyChanged("SysHardVersion");
            }
        }
        private String _SysSoftVersion;
        public String SysSoftVersion
        {
            get { return _SysSoftVersion; }
            set
            {
                if (String.Equals(_SysSoftVersion, value)) return;
                _SysSoftVersion = value;
                this.RaisePropertyChanged("SysSoftVersion");
            }
        }

        /// <summary>
        /// Power-off time as last read or typed in. GetSystemParameters treats a device reply of 0
        /// as a failed read, so it never stores 0 here.
        /// </summary>
        private UInt16 _PowerOffTime;
        public UInt16 PowerOffTime
        {
            get { return _PowerOffTime; }
            set
            {
                if (_PowerOffTime == value) return;
                _PowerOffTime = value;
                this.RaisePropertyChanged("PowerOffTime");
            }
        }

        /// <summary>
        /// Screen-off time as last read or typed in; a reply of 0 also counts as a failed read and
        /// is not stored.
        /// </summary>
        private UInt16 _ScreenOffTime;
        public UInt16 ScreenOffTime
        {
            get { return _ScreenOffTime; }
            set
            {
                if (_ScreenOffTime == value) return;
                _ScreenOffTime = value;
                this.RaisePropertyChanged("ScreenOffTime");
            }
        }

        /// <summary>
        /// Raw status words from the system block, copied on each successful read and not
        /// interpreted by these methods.
        /// </summary>
        public UInt16 SysRunStatus;
        public UInt16 SysCommStatus;
        public UInt16 SysCalibStatus;
        public UInt16 SysConfigStatus;

        private Visibility _IsNewVer;
        public Visibility IsNewVer
        {
            get { return _IsNewVer; }
            set
            {
                if (_IsNewVer == value) return;
                _IsNewVer = value;
                this.RaisePropertyChanged("IsNewVer");
            }
        }

        private Visibility _IsOldVer;
        public Visibility IsOldVer
        {
            get { return _IsOldVer; }
            set
            {
                if (_IsOldVer == value) return;
                _IsOldVer = value;
                this.RaisePropertyChanged("IsOldVer");
            }
        }

        /// <summary>
        /// Index of the next advanced-calibration point, kept between 0 and 9 by PtsaAdvCal, which
        /// wraps it back to 0 after point 9.
        /// </summary>
        private UInt16 _PtsaAdvCalNum;
        public UInt16 PtsaAdvCalNum
        {
            get { return _PtsaAdvCalNum; }
            set
            {
                if (_PtsaAdvCalNum == value) return;
                _PtsaAdvCalNum = value;
                this.RaisePropertyChanged("PtsaAdvCalNum");
            }
        }

        /// <summary>
        /// True after PtsaAdvCalCaculate or PtsaAdvCalCaculateNew accepts a fit, false after a
        /// rejected one; a failed read leaves it as it was.
        /// </summary>
        private bool _PtsaAdvWriteEnable;
        public bool PtsaAdvWriteEnable
        {
            get { return _PtsaAdvWriteEnable; }
            set
            {
                if (_PtsaAdvWriteEnable == value) return;
                _PtsaAdvWriteEnable = value;
                this.RaisePropertyChanged("PtsaAdvWriteEnable");
            }
        }

        /// <summary>
        /// Slope, T1 and T2 from the last fit that PtsaAdvCalCaculate accepted; PtsaAdvCalWrite
        /// copies them into the live parameters. Before any accepted fit they hold 0.
        /// </summary>
        public float PtsaAdvT1;
        public float PtsaAdvT2;
        public float PtsaAdvSlope;

        /// <summary>
        /// Maps to f1 of the PTSA parameter block. It is the slope used by the NO.8 and T1 formulas
        /// and the target of PtsaCalWriteSlope.
        /// </summary>
        private float _PtsaSlope;
        public float PtsaSlope
        {
            get { return _PtsaSlope; }
            set
            {
                if (_PtsaSlope == value) return;
                _PtsaSlope = value;
                this.RaisePropertyChanged("PtsaSlope");
            }
        }
        /// <summary>
        /// T1 and T2 coefficients of the PTSA block; the calibration formulas read both, and
        /// PtsaCalWriteT1 and PtsaAutoSetT1 overwrite T1.
        /// </summary>
        private float _PtsaT1;
        public float PtsaT1
        {
            get { return _PtsaT1; }
            set
            {
                if (_PtsaT1 == value) return;
                _PtsaT1 = value;
                this.RaisePropertyChanged("PtsaT1");
            }
        }
        private float _PtsaT2;
        public float PtsaT2
        {
            get { return _PtsaT2; }
            set
            {
                if (_PtsaT2 == value) return;
                _PtsaT2 = value;
                this.RaisePropertyChanged("PtsaT2");
            }
        }
        private float _PtsaP1;
        public float PtsaP1
        {
            get { return _PtsaP1; }
            set
            {
                if (_PtsaP1 == value) return;
                _PtsaP1 = value;
                this.RaisePropertyChanged("PtsaP1");
            }
        }
        private float _PtsaP2;
        public float PtsaP2
        {
            get { return _PtsaP2; }
            set
            {
                if (_PtsaP2 == value) return;
                _PtsaP2 = value;
                this.RaisePropertyChanged("PtsaP2");
            }
        }
        /// <summary>
        /// Per-channel values sent and read as t365Di, s365Di, t420Di and s420Di; the
        /// calibrate-zero reply prints values under the same four names.
        /// </summary>
        private UInt16 _PtsaT365Di;
        public UInt16 PtsaT365Di
        {
            get { return _PtsaT365Di; }
            set
            {
                if (_PtsaT365Di == value) return;
                _PtsaT365Di = value;
                this.RaisePropertyChanged("PtsaT365Di");
            }
        }
        private UInt16 _PtsaS365Di;
        public UInt16 PtsaS365Di
        {
            get { return _PtsaS365Di; }
            set
            {
                if (_PtsaS365Di == value) return;
                _PtsaS365Di = value;
                this.RaisePropertyChanged("PtsaS365Di");
            }
        }
        private UInt16 _PtsaT420Di;
        public UInt16 PtsaT420Di
        {
            get { return _PtsaT420Di; }
            set
            {
                if (_PtsaT420Di == value) return;
                _PtsaT420Di = value;
                this.RaisePropertyChanged("PtsaT420Di");
            }
        }
        private UInt16 _PtsaS420Di;
        public UInt16 PtsaS420Di
        {
            get { return _PtsaS420Di; }
            set
            {
                if (_PtsaS420Di == value) return;
                _PtsaS420Di = value;
                this.RaisePropertyChanged("PtsaS420Di");
            }
        }
        /// <summary>
        /// Per-channel current settings. PtsaReadAd and the measure methods print them in the
        /// Current column; PtsaGetCurrent and PCPtsaAutoCurrent update them, and PtsaSetCurrent
        /// sends one channel's value.
        /// </summary>
        private UInt16 _PtsacT365;
        public UInt16 PtsacT365
        {
            get { return _PtsacT365; }
            set
            {
                if (_PtsacT365 == value) return;
                _PtsacT365 = value;
                this.RaisePropertyChanged("PtsacT365");
            }
        }
        private UInt16 _PtsacS365;
        public UInt16 PtsacS365
        {
            get { return _PtsacS365; }
            set
            {
                if (_PtsacS365 == value) return;
                _PtsacS365 = value;
                this.RaisePropertyChanged("PtsacS365");
            }
        }
        private UInt16 _PtsacT420;
        public UInt16 PtsacT420
        {
            get { return _PtsacT420; }
            set
            {
                if (_PtsacT420 == value) return;
                _PtsacT420 = value;
                this.RaisePropertyChanged("PtsacT420");
            }
        }
        private UInt16 _PtsacS420;
        public UInt16 PtsacS420
        {
            get { return _PtsacS420; }
            set
            {
                if (_PtsacS420 == value) return;
                _PtsacS420 = value;
                this.RaisePropertyChanged("PtsacS420");
            }
        }
        private UInt16 _PtsaFcDi;
        public UInt16 PtsaFcDi
        {
            get { return _PtsaFcDi; }
            set
            {
                if (_PtsaFcDi == value) return;
                _PtsaFcDi = value;
                this.RaisePropertyChanged("PtsaFcDi");
            }
        }
        private UInt16 _PtsaRsv1;
        public UInt16 PtsaRsv1
        {
            get { return _PtsaRsv1; }
            set
            {
                if (_PtsaRsv1 == value) return;
                _PtsaRsv1 = value;
                this.RaisePropertyChanged("PtsaRsv1");
            }
        }
        private UInt16 _PtsacT365LimitMin;
        public UInt16 PtsacT365LimitMin
        {
            get { return _PtsacT365LimitMin; }
            set
            {
                if (_PtsacT365LimitMin == value) return;
                _PtsacT365LimitMin = value;
                this.RaisePropertyChanged("PtsacT365LimitMin");
            }
        }
        private UInt16 _PtsacT365LimitMax;
        public UInt16 PtsacT365LimitMax
        {
            get { return _PtsacT365LimitMax; }
            set
            {
                if (_PtsacT365LimitMax == value) return;
                _PtsacT365LimitMax = value;
                this.RaisePropertyChanged("PtsacT365LimitMax");
            }
        }
        private UInt16 _PtsacS365LimitMin;
        public UInt16 PtsacS365LimitMin
        {
            get { return _PtsacS365LimitMin; }
            set
            {
                if (_PtsacS365LimitMin == value) return;
                _PtsacS365LimitMin = value;
                this.RaisePropertyChanged("PtsacS365LimitMin");
            }
        }
        private UInt16 _PtsacS365LimitMax;
        public UInt16 PtsacS365LimitMax
        {
            get { return _PtsacS365LimitMax; }
            set
            {
                if (_PtsacS365LimitMax == value) return;
                _PtsacS365LimitMax = value;
                this.RaisePropertyChanged("PtsacS365LimitMax");
            }
        }
        private UInt16 _PtsacT420LimitMin;
        public UInt16 PtsacT420LimitMin
        {
            get { return _PtsacT420LimitMin; }
            set
            {
                if (_PtsacT420LimitMin == value) return;
                _PtsacT420LimitMin = value;
                this.RaisePropertyChanged("PtsacT420LimitMin");
            }
        }
        private UInt16 _PtsacT420LimitMax;
        public UInt16 PtsacT420LimitMax
        {
            get { return _PtsacT420LimitMax; }
            set
            {
                if (_PtsacT420LimitMax == value) return;
                _PtsacT420LimitMax = value;
                this.RaisePropertyChanged("PtsacT420LimitMax");
            }
        }
        private UInt16 _PtsacS420LimitMin;
        public UInt16 PtsacS420LimitMin
        {
            get { return _PtsacS420LimitMin; }
            set
            {
                if (_PtsacS420LimitMin == value) return;
                _PtsacS420LimitMin = value;
                this.RaisePropertyChanged("PtsacS420LimitMin");
            }
        }
        private UInt16 _PtsacS420LimitMax;
        public UInt16 PtsacS420LimitMax
        {
            get { return _PtsacS420LimitMax; }
            set
            {
                if (_PtsacS420LimitMax == value) return;
                _PtsacS420LimitMax = value;
                this.RaisePropertyChanged("PtsacS420LimitMax");
            }
        }
        private String _PtsaName;
        public String PtsaName
        {
            get { return _PtsaName; }
            set
            {
                if (String.Equals(_PtsaName, value)) return;
                _PtsaName = value;
                this.RaisePropertyChanged("PtsaName");
            }
        }
        private float _PtsaFactor;
        public float PtsaFactor
        {
            get { return _PtsaFactor; }
            set
            {
                if (_PtsaFactor == value) return;
                _PtsaFactor = value;
                this.RaisePropertyChanged("PtsaFactor");
            }
        }
        private int _PtsaNameFlagIndex;
        public int PtsaNameFlagIndex
        {
            get { return _PtsaNameFlagIndex; }
            set
            {
                if (_PtsaNameFlagIndex == value) return;
                _PtsaNameFlagIndex = value;
                this.RaisePropertyChanged("PtsaNameFlagIndex");
            }
        }
        private ReactiveCommand _PtsaMeasureCommand;
        public ReactiveCommand PtsaMeasureCommand
        {
            get { return _PtsaMeasureCommand; }
            set
            {
                if (Object.Equals(_PtsaMeasureCommand, value)) return;
                _PtsaMeasureCommand = value;
                this.RaisePropertyChanged("PtsaMeasureCommand");
            }
        }
        private ReactiveCommand _PtsaCalZeroCommand;
        public ReactiveCommand PtsaCalZeroCommand
        {
            get { return _PtsaCalZeroCommand; }
            set
            {
                if (Object.Equals(_PtsaCalZeroCommand, value)) return;
                _PtsaCalZeroCommand = value;
                this.RaisePropertyChanged("PtsaCalZeroCommand");
            }
        }
        private ReactiveCommand _PtsaSetCalSolutionCommand;
        public ReactiveCommand PtsaSetCalSolutionCommand
        {
            get { return _PtsaSetCalSolutionCommand; }
            set
            {
                if (Object.Equals(_PtsaSetCalSolutionCommand, value)) return;
                _PtsaSetCalSolutionCommand = value;
                this.RaisePropertyChanged("PtsaSetCalSolutionCommand");
            }
        }
        private ReactiveCommand _PtsaReadCalSolutionCommand;
        public ReactiveCommand PtsaReadCalSolutionCommand
        {
            get { return _PtsaReadCalSolutionCommand; }
            set
            {
                if (Object.Equals(_PtsaReadCalSolutionCommand, value)) return;
                _PtsaReadCalSolutionCommand = value;
                this.RaisePropertyChanged("PtsaReadCalSolutionCommand");
            }
        }
        /// <summary>
        /// Maps to Solution in the PTSA block and to PtsaSolution in the CSV record.
        /// </summary>
        private UInt16 _PtsaSolution;
        public UInt16 PtsaSolution
        {
            get { return _PtsaSolution; }
            set
            {
                if (_PtsaSolution == value) return;
                _PtsaSolution = value;
                this.RaisePropertyChanged("PtsaSolution");
            }
        }
        /// <summary>
        /// Concentration sent by PtsaSetCalSolution; the constructor sets 100.
        /// </summary>
        private float _PtsaCalSolution;
        public float PtsaCalSolution
        {
            get { return _PtsaCalSolution; }
            set
            {
                if (_PtsaCalSolution == value) return;
                _PtsaCalSolution = value;
                RaisePropertyChanged("PtsaCalSolution");
            }
        }
        /// <summary>
        /// Maps to MinRange and MaxRange in the PTSA block.
        /// </summary>
        private float _PtsaMinValue;
        public float PtsaMinValue
        {
            get { return _PtsaMinValue; }
            set
            {
                if (_PtsaMinValue == value) return;
                _PtsaMinValue = value;
                this.RaisePropertyChanged("PtsaMinValue");
            }
        }
        private float _PtsaMaxValue;
        public float PtsaMaxValue
        {
            get { return _PtsaMaxValue; }
            set
            {
                if (_PtsaMaxValue == value) return;
                _PtsaMaxValue = value;
                this.RaisePropertyChanged("PtsaMaxValue");
            }
        }
        /// <summary>
        /// Color and turbidity thresholds, carried as ColorThreshold and TurbThreshold in the PTSA
        /// block.
        /// </summary>
        private float _PtsaColorThreshold;
        public float PtsaColorThreshold
        {
            get { return _PtsaColorThreshold; }
            set
            {
                if (_PtsaColorThreshold == value) return;
                _PtsaColorThreshold = value;
                this.RaisePropertyChanged("PtsaColorThreshold");
            }
        }
        private float _PtsaTurbThreshold;
        public float PtsaTurbThreshold
        {
            get { return _PtsaTurbThreshold; }
            set
            {
                if (_PtsaTurbThreshold == value) return;
                _PtsaTurbThreshold = value;
                this.RaisePropertyChanged("PtsaTurbThreshold");
            }
        }
        /// <summary>
        /// Product name, NUL-trimmed on read and padded with NULs to the Name array length on
        /// write.
        /// </summary>
        private String _PtsaProductName;
        public String PtsaProductName
        {
            get { return _PtsaProductName; }
            set
            {
                if (String.Equals(_PtsaProductName, value)) return;
                _PtsaProductName = value;
                this.RaisePropertyChanged("PtsaProductName");
            }
        }
        /// <summary>
        /// Maps to Ratio in the PTSA block.
        /// </summary>
        private float _PtsaProductFactor;
        public float PtsaProductFactor
        {
            get { return _PtsaProductFactor; }
            set
            {
                if (_PtsaProductFactor == value) return;
                _PtsaProductFactor = value;
                this.RaisePropertyChanged("PtsaProductFactor");
            }
        }
        /// <summary>
        /// Maps to CalResult in the PTSA block; copied through unchanged by reads and writes.
        /// </summary>
        private UInt16 _PtsaCalResult;
        public UInt16 PtsaCalResult
        {
            get { return _PtsaCalResult; }
            set
            {
                if (_PtsaCalResult == value) return;
                _PtsaCalResult = value;
                this.RaisePropertyChanged("PtsaCalResult");
            }
        }

        /// <summary>
        /// Maps to S365SwitchGate in the PTSA block.
        /// </summary>
        private UInt16 _PtsaS365SwitchGate;
        public UInt16 PtsaS365SwitchGate
        {
            get { return _PtsaS365SwitchGate; }
            set
            {
                if (_PtsaS365SwitchGate == value) return;
                _PtsaS365SwitchGate = value;
                this.RaisePropertyChanged("PtsaS365SwitchGate");
            }
        }

        /// <summary>
        /// Per-channel values read and written as t365d, s365d, t420d and s420d; the
        /// calibrate-solution reply prints values under the same names.
        /// </summary>
        private UInt16 _Ptsat365d;
        public UInt16 Ptsat365d
        {
            get { return _Ptsat365d; }
            set
            {
                if (_Ptsat365d == value) return;
                _Ptsat365d = value;
                this.RaisePropertyChanged("Ptsat365d");
            }
        }
        private UInt16 _Ptsas365d;
        public UInt16 Ptsas365d
        {
            get { return _Ptsas365d; }
            set
            {
                if (_Ptsas365d == value) return;
                _Ptsas365d = value;
                this.RaisePropertyChanged("Ptsas365d");
            }
        }
        private UInt16 _Ptsat420d;
        public UInt16 Ptsat420d
        {
            get { return _Ptsat420d; }
            set
            {
                if (_Ptsat420d == value) return;
                _Ptsat420d = value;
                this.RaisePropertyChanged("Ptsat420d");
            }
        }
        private UInt16 _Ptsas420d;
        public UInt16 Ptsas420d
        {
            get { return _Ptsas420d; }
            set
            {
                if (_Ptsas420d == value) return;
                _Ptsas420d = value;
                this.RaisePropertyChanged("Ptsas420d");
            }
        }

        /// <summary>
        /// Four gain bytes with no fields of their own in the PTSA block: they travel packed two
        /// per word in PtsaRsv, S channel in the high byte and T channel in the low byte.
        /// </summary>
        private byte _Ptsat365PGA;
        public byte Ptsat365PGA
        {
            get { return _Ptsat365PGA; }
            set
            {
                if (_Ptsat365PGA == value) return;
                _Ptsat365PGA = value;
                this.RaisePropertyChanged("Ptsat365PGA");
            }
        }
        private byte _Ptsas365PGA;
        public byte Ptsas365PGA
        {
            get { return _Ptsas365PGA; }
            set
            {
                if (_Ptsas365PGA == value) return;
                _Ptsas365PGA = value;
                this.RaisePropertyChanged("Ptsas365PGA");
            }
        }
        private byte _Ptsat420PGA;
        public byte Ptsat420PGA
        {
            get { return _Ptsat420PGA; }
            set
            {
                if (_Ptsat420PGA == value) return;
                _Ptsat420PGA = value;
                this.RaisePropertyChanged("Ptsat420PGA");
            }
        }
        private byte _Ptsas420PGA;
        public byte Ptsas420PGA
        {
            get { return _Ptsas420PGA; }
            set
            {
                if (_Ptsas420PGA == value) return;
                _Ptsas420PGA = value;
                this.RaisePropertyChanged("Ptsas420PGA");
            }
        }

        /// <summary>
        /// Slope, T1 and T2 from the last fit PtsaAdvCalCaculateNew accepted; PtsaAdvCalWrite does
        /// not read these.
        /// </summary>
        public float PtsaAdvCalF1;
        public float PtsaAdvCalT1;
        public float PtsaAdvCalT2;
        public String PtsaCalInfo;
        /// <summary>
        /// Residual from whichever fit method ran last, stored before the acceptance test so even
        /// rejected fits are recorded; PtsaSaveInfo puts it in the CSV record.
        /// </summary>
        public double PtsaAdvCalRsd;

        public ushort[] PtsaRsv2 = new ushort[20];
        /// <summary>
        /// Two words that carry the four PGA bytes. GetPtsaParametersNew replaces this with the
        /// block's Rsv array, and SetPtsaParametersNew packs into it before handing it back as
        /// para.Rsv.
        /// </summary>
        public ushort[] PtsaRsv = new ushort[2];
        /// <summary>
        /// Forty words from the last advanced-calibration read, laid out as ten rows of T365, S365,
        /// T420 and S420 values; copied into the CSV record.
        /// </summary>
        public ushort[] PtsaAdvCalData = new ushort[40];
        /// <summary>
        /// Ten values copied into the CSV record by PtsaSaveInfo.
        /// </summary>
        public float[] PtsaRereadValue = new float[10];
        private ushort _PtsaRereadNum;
        public ushort PtsaRereadNum
        {
            get { return _PtsaRereadNum; }
            set
            {
                if (_PtsaRereadNum == value) return;
                _PtsaRereadNum = value;
                this.RaisePropertyChanged("PtsaRereadNum");
            }
        }

        private ReactiveCommand _PtsaGetCurCommand;
        public ReactiveCommand PtsaGetCurCommand
        {
            get { return _PtsaGetCurCommand; }
            set
            {
                if (Object.Equals(_PtsaGetCurCommand, value)) return;
                _PtsaGetCurCommand = value;
                this.RaisePropertyChanged("PtsaGetCurCommand");
            }
        }

        private ReactiveCommand _PtsaSetCurCommand;
        public ReactiveCommand PtsaSetCurCommand
        {
            get { return _PtsaSetCurCommand; }
            set
            {
                if (Object.Equals(_PtsaSetCurCommand, value)) return;
                _PtsaSetCurCommand = value;
                this.RaisePropertyChanged("PtsaSetCurCommand");
            }
        }

        private ReactiveCommand _PtsaPCAutoCurCommand;
        public ReactiveCommand PtsaPCAutoCurCommand
        {
            get { return _PtsaPCAutoCurCommand; }
            set
            {
                if (Object.Equals(_PtsaPCAutoCurCommand, value)) return;
                _PtsaPCAutoCurCommand = value;
                this.RaisePropertyChanged("PtsaPCAutoCurCommand");
            }
        }

        private ReactiveCommand _PtsaStopPCAutoCurCommand;
        public ReactiveCommand PtsaStopPCAutoCurCommand
        {
            get { return _PtsaStopPCAutoCurCommand; }
            set
            {
                if (Object.Equals(_PtsaStopPCAutoCurCommand, value)) return;
                _PtsaStopPCAutoCurCommand = value;
                this.RaisePropertyChanged("PtsaStopPCAutoCurCommand");
            }
        }

        /// <summary>
        /// Stop request for PCPtsaAutoCurrent. That method clears it on start and checks it at the
        /// top of each step, so a stop takes effect before the next current is written.
        /// </summary>
        public bool PtsaStopAutoCurrentFlag;

        /// <summary>
        /// Per-channel search settings for PCPtsaAutoCurrent: starting current, step, and the
        /// accepted AD window from Min to Max, each initialised from SP4xx7xx_CommonPara and
        /// editable in the view.
        /// </summary>
        private ushort _PtsatAutoT365Start = SP4xx7xx_CommonPara.PTSA_Ct365Start;
        public ushort PtsatAutoT365Start
        {
            get { return _PtsatAutoT365Start; }
            set
            {
                if (_PtsatAutoT365Start == value) return;
                _PtsatAutoT365Start = value;
                this.RaisePropertyChanged("PtsatAutoT365Start");
            }
        }

        private ushort _PtsatAutoT365Step = SP4xx7xx_CommonPara.PTSA_Ct365Step;
        public ushort PtsatAutoT365Step
        {
            get { return _PtsatAutoT365Step; }
            set
            {
                if (_PtsatAutoT365Step == value) return;
                _PtsatAutoT365Step = value;
                this.RaisePropertyChanged("PtsatAutoT365Step");
            }
        }

        private ushort _PtsatAutoT365Max = SP4xx7xx_CommonPara.PTSA_T365dMax;
        public ushort PtsatAutoT365Max
        {
            get { return _PtsatAutoT365Max; }
            set
            {
                if (_PtsatAutoT365Max == value) return;
                _PtsatAutoT365Max = value;
                this.RaisePropertyChanged("PtsatAutoT365Max");
            }
        }

        private ushort _PtsatAutoT365Min = SP4xx7xx_CommonPara.PTSA_T365dMin;
        public ushort PtsatAutoT365Min
        {
            get { return _PtsatAutoT365Min; }
            set
            {
                if (_PtsatAutoT365Min == value) return;
                _PtsatAutoT365Min = value;
                this.RaisePropertyChanged("PtsatAutoT365Min");
            }
        }

        private ushort _PtsatAutoS365Start = SP4xx7xx_CommonPara.PTSA_Cs365Start;
        public ushort PtsatAutoS365Start
        {
            get { return _PtsatAutoS365Start; }
            set
            {
                if (_PtsatAutoS365Start == value) return;
                _PtsatAutoS365Start = value;
                this.RaisePropertyChanged("PtsatAutoS365Start");
            }
        }

        private ushort _PtsatAutoS365Step = SP4xx7xx_CommonPara.PTSA_Cs365Step;
        public ushort PtsatAutoS365Step
        {
            get { return _PtsatAutoS365Step; }
            set
            {
                if (_PtsatAutoS365Step == value) return;
                _PtsatAutoS365Step = value;
                this.RaisePropertyChanged("PtsatAutoS365Step");
            }
        }

        private ushort _PtsatAutoS365Max = SP4xx7xx_CommonPara.PTSA_S365dMax;
        public ushort PtsatAutoS365Max
        {
            get { return _PtsatAutoS365Max; }
            set
            {
                if (_PtsatAutoS365Max == value) return;
                _PtsatAutoS365Max = value;
                this.RaisePropertyChanged("PtsatAutoS365Max");
            }
        }

        private ushort _PtsatAutoS365Min = SP4xx7xx_CommonPara.PTSA_S365dMin;
        public ushort PtsatAutoS365Min
        {
            get { return _PtsatAutoS365Min; }
            set
            {
                if (_PtsatAutoS365Min == value) return;
                _PtsatAutoS365Min = value;
                this.RaisePropertyChanged("PtsatAutoS365Min");
            }
        }

        private ushort _PtsatAutoT420Start = SP4xx7xx_CommonPara.PTSA_Ct420Start;
        public ushort PtsatAutoT420Start
        {
            get { return _PtsatAutoT420Start; }
            set
            {
                if (_PtsatAutoT420Start == value) return;
                _PtsatAutoT420Start = value;
                this.RaisePropertyChanged("PtsatAutoT420Start");
            }
        }

        private ushort _PtsatAutoT420Step = SP4xx7xx_CommonPara.PTSA_Ct420Step;
        public ushort PtsatAutoT420Step
        {
            get { return _PtsatAutoT420Step; }
            set
            {
                if (_PtsatAutoT420Step == value) return;
                _PtsatAutoT420Step = value;
                this.RaisePropertyChanged("PtsatAutoT420Step");
            }
        }

        private ushort _PtsatAutoT420Max = SP4xx7xx_CommonPara.PTSA_T420dMax;
        public ushort PtsatAutoT420Max
        {
            get { return _PtsatAutoT420Max; }
            set
            {
                if (_PtsatAutoT420Max == value) return;
                _PtsatAutoT420Max = value;
                this.RaisePropertyChanged("PtsatAutoT420Max");
            }
        }

        private ushort _PtsatAutoT420Min = SP4xx7xx_CommonPara.PTSA_T420dMin;
        public ushort PtsatAutoT420Min
        {
            get { return _PtsatAutoT420Min; }
            set
            {
                if (_PtsatAutoT420Min == value) return;
                _PtsatAutoT420Min = value;
                this.RaisePropertyChanged("PtsatAutoT420Min");
            }
        }

        private ushort _PtsatAutoS420Start = SP4xx7xx_CommonPara.PTSA_Cs420Start;
        public ushort PtsatAutoS420Start
        {
            get { return _PtsatAutoS420Start; }
            set
            {
                if (_PtsatAutoS420Start == value) return;
                _PtsatAutoS420Start = value;
                this.RaisePropertyChanged("PtsatAutoS420Start");
            }
        }

        private ushort _PtsatAutoS420Step = SP4xx7xx_CommonPara.PTSA_Cs420Step;
        public ushort PtsatAutoS420Step
        {
            get { return _PtsatAutoS420Step; }
            set
            {
                if (_PtsatAutoS420Step == value) return;
                _PtsatAutoS420Step = value;
                this.RaisePropertyChanged("PtsatAutoS420Step");
            }
        }

        private ushort _PtsatAutoS420Max = SP4xx7xx_CommonPara.PTSA_S420dMax;
        public ushort PtsatAutoS420Max
        {
            get { return _PtsatAutoS420Max; }
            set
            {
                if (_PtsatAutoS420Max == value) return;
                _PtsatAutoS420Max = value;
                this.RaisePropertyChanged("PtsatAutoS420Max");
            }
        }

        private ushort _PtsatAutoS420Min = SP4xx7xx_CommonPara.PTSA_S420dMin;
        public ushort PtsatAutoS420Min
        {
            get { return _PtsatAutoS420Min; }
            set
            {
                if (_PtsatAutoS420Min == value) return;
                _PtsatAutoS420Min = value;
                this.RaisePropertyChanged("PtsatAutoS420Min");
            }
        }

        private ReactiveCommand _PtsatMeasureDICommand;
        public ReactiveCommand PtsatMeasureDICommand
        {
            get { return _PtsatMeasureDICommand; }
            set
            {
                if (Object.Equals(_PtsatMeasureDICommand, value)) return;
                _PtsatMeasureDICommand = value;
                this.RaisePropertyChanged("PtsatMeasureDICommand");
            }
        }

        private ReactiveCommand _PtsatMeasure100Command;
        public ReactiveCommand PtsatMeasure100Command
        {
            get { return _PtsatMeasure100Command; }
            set
            {
                if (Object.Equals(_PtsatMeasure100Command, value)) return;
                _PtsatMeasure100Command = value;
                this.RaisePropertyChanged("PtsatMeasure100Command");
            }
        }

        private ReactiveCommand _PtsatMeasureNO8Command;
        public ReactiveCommand PtsatMeasureNO8Command
        {
            get { return _PtsatMeasureNO8Command; }
            set
            {
                if (Object.Equals(_PtsatMeasureNO8Command, value)) return;
                _PtsatMeasureNO8Command = value;
                this.RaisePropertyChanged("PtsatMeasureNO8Command");
            }
        }

        private ReactiveCommand _PtsaCalibrateCommand;
        public ReactiveCommand PtsaCalibrateCommand
        {
            get { return _PtsaCalibrateCommand; }
            set
            {
                if (Object.Equals(_PtsaCalibrateCommand, value)) return;
                _PtsaCalibrateCommand = value;
                this.RaisePropertyChanged("PtsaCalibrateCommand");
            }
        }

        private ReactiveCommand _PtsaWriteSlopeCommand;
        public ReactiveCommand PtsaWriteSlopeCommand
        {
            get { return _PtsaWriteSlopeCommand; }
            set
            {
                if (Object.Equals(_PtsaWriteSlopeCommand, value)) return;
                _PtsaWriteSlopeCommand = value;
                this.RaisePropertyChanged("PtsaWriteSlopeCommand");
            }
        }

        private ReactiveCommand _PtsatCaculateT1Command;
        public ReactiveCommand PtsatCaculateT1Command
        {
            get { return _PtsatCaculateT1Command; }
            set
            {
                if (Object.Equals(_PtsatCaculateT1Command, value)) return;
                _PtsatCaculateT1Command = value;
                this.RaisePropertyChanged("PtsatCaculateT1Command");
            }
        }

        private ReactiveCommand _PtsatWriteT1Command;
        public ReactiveCommand PtsatWriteT1Command
        {
            get { return _PtsatWriteT1Command; }
            set
            {
                if (Object.Equals(_PtsatWriteT1Command, value)) return;
                _PtsatWriteT1Command = value;
                this.RaisePropertyChanged("PtsatWriteT1Command");
            }
        }


        /// <summary>
        /// Results of PtsaCaculateT1 and PtsaCalibrate, held until PtsaCalWriteT1 or
        /// PtsaCalWriteSlope copies them into the live parameters and writes the block.
        /// </summary>
        public float PtsaCalT1;
        public float PtsaCalSlope;
        /// <summary>
        /// Per-channel AD readings in the order T365, S365, T420, S420, taken from the odd
        /// positions of the PtsaReadAd reply. The arrays start at zero, and the calculations treat
        /// a zero entry as not yet measured.
        /// </summary>
        public ushort[] PtsaCalDIAD = new ushort[4];
        public ushort[] PtsaCal100AD = new ushort[4];
        public ushort[] PtsaCalNo8AD = new ushort[4];

        /// <summary>
        /// Known concentration of the NO.8 solution, the target value PtsaCaculateT1 solves for; a
        /// value of zero or less is reset to 100 before use.
        /// </summary>
        private float _PtsaNO8Value = 100f;
        public float PtsaNO8Value
        {
            get { return _PtsaNO8Value; }
            set
            {
                if (_PtsaNO8Value == value) return;
                _PtsaNO8Value = value;
                this.RaisePropertyChanged("PtsaNO8Value");
            }
        }

        /// <summary>
        /// Wires every command to its async method and sets the defaults for the automatic
        /// searches. Nothing is read from the device here; OnLoaded does the first reads.
        /// </summary>
        public SP710PPFactoryViewModel(ModbusRtuDevice modbusDevice, ProductId id) : base("Factory", modbusDevice, id)
        {
            // Yields null when the base master is not an SP380ModbusRtuMaster, in which case the
            // methods without a null test will throw when invoked.
            _sfcMaster = ModbusRtuMaster as SP380ModbusRtuMaster;

            // ptsa
            PtsaReadCommand = ReactiveCommand.CreateFromTask(() => GetPtsaParametersNew());
            PtsaWriteCommand = ReactiveCommand.CreateFromTask(() => SetPtsaParametersNew());
            PtsaAutoCurrentCommand = ReactiveCommand.CreateFromTask(() => PtsaAutoCurrent());
            PtsaReadAdCommand = ReactiveCommand.CreateFromTask(() => PtsaReadAd());

            PtsaAdvCalCommand = ReactiveCommand.CreateFromTask(() => PtsaAdvCal());
            PtsaAdvCalReadCommand = ReactiveCommand.CreateFromTask(() => PtsaReadAdvCalResult());
            PtsaAdvCaculateCommand = ReactiveCommand.CreateFromTask(() => PtsaAdvCalCaculate());
            PtsaAdvCalWriteCommand = ReactiveCommand.CreateFromTask(() => PtsaAdvCalWrite());

            PtsaT1AutoSetCommand = ReactiveCommand.CreateFromTask(() => PtsaAutoSetT1());
            
            // test

            PtsaMeasureCommand = ReactiveCommand.CreateFromTask(() => PtsaReadValue());
            PtsaCalZeroCommand = ReactiveCommand.CreateFromTask(() => PtsaReadCalZeroValue());
            PtsaSetCalSolutionCommand = ReactiveCommand.CreateFromTask(() => PtsaSetCalSolution());
            PtsaReadCalSolutionCommand = ReactiveCommand.CreateFromTask(() => PtsaReadCalSolution());

            PtsaCalSolution = 100;
            PtsaGetCurCommand = ReactiveCommand.CreateFromTask(() => PtsaGetCurrent());
            // The channel name arrives as the command parameter from the view, for example "T365";
            // PtsaSetCurrent and PCPtsaAutoCurrent reject any name other than the four channel
            // names.
            PtsaSetCurCommand = ReactiveCommand.CreateFromTask<string>((ch) => PtsaSetCurrent(ch));
            PtsaPCAutoCurCommand = ReactiveCommand.CreateFromTask<string>((ch) => PCPtsaAutoCurrent(ch));
            // A synchronous command, so the stop request sets the flag at once while
            // PCPtsaAutoCurrent is suspended in one of its awaits.
            PtsaStopPCAutoCurCommand = ReactiveCommand.Create(() => PtsaStopAutoCurrent());

            // The type argument here is the command's result type, the bool the measure method
            // returns, not a parameter type.
            PtsatMeasureDICommand = ReactiveCommand.CreateFromTask<bool>(() => PtsaMeasureDI() );
            PtsatMeasure100Command = ReactiveCommand.CreateFromTask<bool>(() => PtsaMeasure100() );
            PtsatMeasureNO8Command = ReactiveCommand.CreateFromTask<bool>(() => PtsaMeasureNO8());
            // With Create, the command's result is the task itself: the command finishes when
            // PtsaCalibrate returns its task, while the calculation and write continue inside that
            // task.
            PtsaCalibrateCommand = ReactiveCommand.Create<Task<bool>>(() => PtsaCalibrate());
            PtsaWriteSlopeCommand = ReactiveCommand.CreateFromTask(() => PtsaCalWriteSlope());
            PtsatCaculateT1Command = ReactiveCommand.Create<Task<bool>>(() => PtsaCaculateT1());
            PtsatWriteT1Command = ReactiveCommand.CreateFromTask(() => PtsaCalWriteT1());

            // auto t1  setting
            Ptsat1Start = 0.045985f;
            Ptsat1Step = 0.01f;
            Ptsat1Max = 0.1f;
            Ptsat1Min = 0.0f;
            PtsaEndPointMax = 100.5f;
            PtsaEndPointMin = 97f;


            //// Polymer read and write
            PolymerReadCommand = ReactiveCommand.CreateFromTask(() => GetPolymerPara());
            PolymerWriteCommand = ReactiveCommand.CreateFromTask(() => SetPolymerPara());

            //factory and user
            SetWorkStatusCommand = ReactiveCommand.CreateFromTask<string>((s) => SetWorkStatus(s));
            GetWorkStatusCommand = ReactiveCommand.CreateFromTask(() => GetWorkStatus());

            //system
            SysSetSerialCommand = ReactiveCommand.CreateFromTask(() => SetSystemSerial());
            SysSetHardVersionCommand = ReactiveCommand.CreateFromTask(() => SetSystemHardversion());
            SysReadCommand = ReactiveCommand.CreateFromTask(() => GetSystemParameters());
            SetPowerOffTimeCommand = ReactiveCommand.CreateFromTask(() => SetSysPowerOffTime());
            SetScreenOffTimeCommand = ReactiveCommand.CreateFromTask(() => SetSysScreenOffTime());

            SysFactoryDefaultCommand = ReactiveCommand.CreateFromTask(() => SetFactoryDefault());
        }


        /// <summary>
        /// Runs the first reads in sequence: work status, system parameters (which supply
        /// SysHardVersion for the formulas), PTSA parameters, then polymer parameters. It is async
        /// void, so callers cannot await it and an exception is not returned to them.
        /// </summary>
        public async void OnLoaded()
        {
            if (!_loaded)
            {
                // Set before the first await so a second call during loading does not start
                // another round of reads.
                _loaded = true;
                await GetWorkStatus();
                await GetSystemParameters();
                await GetPtsaParametersNew();
                await GetPolymerPara();
            }
        }

        // ---------------------------------------------------------------------------------
        // Factory and User work status
        public async Task SetWorkStatus(String selection)
        {
            // The device answer is logged as it is. Only the exact text "OK!" updates WorkStatus,
            // and any selection other than "factory" is reported as the user status.
            String status = await _sfcMaster.SetWorkStatus(selection);
            Message += Environment.NewLine + "Set " + selection + " work status " + status;
            if (status == "OK!")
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

        public async Task GetWorkStatus()
        {
            // The device's reply text is stored in WorkStatus without any check, so a failure text
            // from the master is displayed as the status.
            String status = await _sfcMaster.GetWorkStatus();
            WorkStatus = status;
            Message += Environment.NewLine + "Work status: " + status;
        }

        public async Task SetFactoryDefault()
        {
            // The fixed text "success" is the only reply that triggers reloading work status,
            // system parameters and PTSA parameters; polymer parameters are not reloaded here.
            String status = await _sfcMaster.ParamLoadFactoryDefault();
            Message += Environment.NewLine + "Factory Default " + status + "!";
            if (status == "success")
            {
                await GetWorkStatus();
                await GetSystemParameters();
                await GetPtsaParametersNew();
            }
        }
        //===============================================================================================
        // System ==================================================================================
        //        SetSystemDeviceName(); need to get SysDeviceName() First
        public async Task SetSystemDeviceName()
        {
            // Sends SysDeviceName as it currently stands; the master reports success as a bool,
            // which picks the log line.
            if (await _sfcMaster.SysSetDeviceName(SysDeviceName))
            {
                Message += Environment.NewLine + "Set device name success!";
            }
            else
            {
                Message += Environment.NewLine + "Set device name failed!";
            }
        }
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
        public async Task SetSystemHardversion()
        {
            if (await _sfcMaster.SysSetHardversion(SysHardVersion))
            {
                Message += Environment.NewLine + "Set hardversion success!";
            }
            else
            {
                Message += Environment.NewLine + "Set hardversion failed!";
            }
        }

        public async Task SetSysScreenOffTime()
        {
            // The master's reply text is inserted into the log sentence as is, for example "Set
            // screen off time OK!!" if the reply already ends in "!".
            String str = await _sfcMaster.SetScreenOffTimeAsync(ScreenOffTime);
            Message += Environment.NewLine + "Set screen off time " + str + "!";
        }

        public async Task SetSysPowerOffTime()
        {
            string str = await _sfcMaster.SetPowerOffTimeAsync(PowerOffTime);
            Message += Environment.NewLine + "Set power off time " + str + "!";
        }

        public async Task GetSystemParameters()
        {

            SysParameter param;
            UInt16 temp;

            // A null reply means the system read failed, and none of the properties change in that
            // case.
            param = await _sfcMaster.GetSystemParametersAsync();
            if (param == null)
            {
                Message += Environment.NewLine + "Read system parameter failed!";
            }
            else
            {
                Message += Environment.NewLine + "Read system parameter success!";
                SysRunStatus = param.RunStatus;
                SysCommStatus = param.CommStatus;
                SysCalibStatus = param.CalibStatus;
                SysConfigStatus = param.ConfigStatus;
                SysProductNumber = param.ProductNumber;

                // The device names, serial and versions arrive as fixed-length char arrays; each
                // is cut at its first NUL. For example the characters A, B, NUL, x become "AB",
                // and an array with no NUL is kept whole.
                SysDeviceName = new String(param.DeviceName);
                int ix = SysDeviceName.IndexOf('\0');
                if (ix != -1)
                   SysDeviceName = SysDeviceName.Substring(0, ix);
                SysSerial = new String(param.Serial);
                ix = SysSerial.IndexOf('\0');
                if (ix != -1)
                    SysSerial = SysSerial.Substring(0, ix);
                SysHardVersion = new String(param.HardVersion);
                ix = SysHardVersion.IndexOf('\0');
                if (ix != -1)
                    SysHardVersion = SysHardVersion.Substring(0, ix);
                SysSoftVersion = new string(param.SoftVersion);
                ix = SysSoftVersion.IndexOf('\0');
                if (ix != -1)
                    SysSoftVersion = SysSoftVersion.Substring(0, ix);
                SysIsChemtreat = param.IsChemtreat;
                // Copies element by element into the seven-slot SysRsv, so the reply's reserved
                // block decides how many slots change.
                for (int i = 0; i < param.Rsv.Length; i++)
                {
                    SysRsv[i] = param.Rsv[i];
                }

                String hwStr = SysHardVersion;
                // The character class keeps only digits and dots, so "V1.6b" becomes "1.6". The
                // parsed decimal is local and is not stored.
                hwStr = Regex.Replace(hwStr, @"[^\d.\d]", "");
                if (Regex.IsMatch(hwStr, @"^[+-]?\d*[.]?\d*$"))
                {
                    decimal value;
                    decimal.TryParse(hwStr, out value);
                }

                temp = await _sfcMaster.GetPowerOffTimeAsync();
                // A reply of 0 counts as a failed read; the screen-off time is read only after the
                // power-off time read succeeds.
                if (temp == 0)
                {
                    Message += Environment.NewLine + "Read power off time failed!";
                }
                else
                {
                    PowerOffTime = temp;
                    Message += Environment.NewLine + "Read power off time success!";

                    temp = await _sfcMaster.GetScreenOffTimeAsync();
                    if (temp != 0)
                    {
                        ScreenOffTime = temp;
                        Message += Environment.NewLine + "Read screen off time success!";

                        temp = await _sfcMaster.GetScreenOffTimeAsync();
                    }
                }
            }
        }

        public async Task<bool> SetPtsaParametersNew()
        {
            // Builds a complete PTSA parameter block from the current property values; the device
            // receives every field, so unsaved edits in any PTSA field are written too.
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
            // A null product name is treated as empty; the name is copied into the fixed Name
            // array, truncated if longer and padded with NULs if shorter. For a 16-slot array,
            // "ABC" gives A, B, C and 13 NULs.
            char[] charArr = (PtsaProductName ?? string.Empty).ToCharArray();
            for (int i = 0; i < para.Name.Length; i++)
            {
                if (i < charArr.Length)
                    para.Name[i] = charArr[i];
                else
                    para.Name[i] = '\0';
            }
            para.Ratio = PtsaProductFactor;
            para.CalResult = PtsaCalResult;

            para.S365SwitchGate = PtsaS365SwitchGate;
            para.t365d = Ptsat365d;
            para.s365d = Ptsas365d;
            para.t420d = Ptsat420d;
            para.s420d = Ptsas420d;
            // Packs two bytes per word with the S channel high. For example Ptsas365PGA 3 and
            // Ptsat365PGA 5 give 3 shifted left by 8 plus 5, which is 0x0305 or 773.
            PtsaRsv[0] = Ptsas365PGA;
            PtsaRsv[0] <<= 8;
            PtsaRsv[0] += Ptsat365PGA;
            PtsaRsv[1] = Ptsas420PGA;
            PtsaRsv[1] <<= 8;
            PtsaRsv[1] += Ptsat420PGA;
            para.Rsv = PtsaRsv;

            // Returns the master's bool; callers such as PtsaCalWriteSlope, PtsaCalWriteT1 and
            // PtsaAutoSetT1 pass it on or stop on false.
            if ( await _sfcMaster.SetPtsaParameter(para))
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

        public async Task<bool> GetPtsaParametersNew()
        {
            // With no SP380 master the method returns false without logging anything.
            if (_sfcMaster == null)
                return false;
            SP700PtsaParameter para;
            para = await _sfcMaster.GetPtsaParameters();
            if (para == null)
            {
                Message += System.Environment.NewLine + "Read ptsa parameter failed!";
                return false;
            }

            Message += System.Environment.NewLine + "Read ptsa parameter success!";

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

            // The product name is cut at the first NUL, the same way the system strings are.
            PtsaProductName = new string(para.Name);
            Int32 hwIndex = PtsaProductName.IndexOf('\0');
            if (hwIndex != -1)
                PtsaProductName = PtsaProductName.Substring(0, hwIndex);

            PtsaProductFactor = para.Ratio;
            PtsaCalResult = para.CalResult;

            PtsaS365SwitchGate = para.S365SwitchGate;
            Ptsat365d = para.t365d;
            Ptsas365d = para.s365d;
            Ptsat420d = para.t420d;
            Ptsas420d = para.s420d;

            // Unpacks the gain bytes in reverse of the write: 773 gives a low byte of 5 for the T
            // channel and a high byte of 3 for the S channel.
            PtsaRsv = para.Rsv;
            Ptsat365PGA = (byte)(PtsaRsv[0] & 0xff);
            Ptsas365PGA = (byte)((PtsaRsv[0] >> 8) & 0xff);
            Ptsat420PGA = (byte)(PtsaRsv[1] & 0xff);
            Ptsas420PGA = (byte)((PtsaRsv[1] >> 8) & 0xff);

            return true;
        }

        public async Task PtsaAutoCurrent()
        {
            // The device runs its own current adjustment; the exact reply "success!" (with the
            // exclamation mark) triggers a reload so the new currents appear in the properties.
            String status = await _sfcMaster.PtsaAutoCurrent();
            Message += Environment.NewLine + "PTSA auto current " + status;
            if (status == "success!")
            {
                await GetPtsaParametersNew();
            }
        }

        public async Task PtsaReadAd()
        {
            ushort[] wbuf;

            // The reply is read as eight words, in pairs of dark and AD for T365, S365, T420 and
            // S420; the Current column comes from the properties, not from this reply.
            wbuf = await _sfcMaster.PtsaReadAd();
            if (wbuf != null)
            {
                Message += Environment.NewLine + "Read PTSA AD success!";
                Message += Environment.NewLine + "\tDark\tAD\tCurrent";
                Message += Environment.NewLine + "t365\t" + wbuf[0].ToString() + "\t" + wbuf[1].ToString() + "\t" + PtsacT365.ToString();
                Message += Environment.NewLine + "s365\t" + wbuf[2].ToString() + "\t" + wbuf[3].ToString() + "\t" + PtsacS365.ToString();
                Message += Environment.NewLine + "t420\t" + wbuf[4].ToString() + "\t" + wbuf[5].ToString() + "\t" + PtsacT420.ToString();
                Message += Environment.NewLine + "s420\t" + wbuf[6].ToString() + "\t" + wbuf[7].ToString() + "\t" + PtsacS420.ToString();
            }
            else
            {
                Message += Environment.NewLine + "Read PTSA AD failed!";
            }
        }

        public async Task PtsaAdvCal()
        {
            // Wraps an out-of-range counter before use. After a success at point 9 the counter
            // goes to 10 and is wrapped straight back to 0, so points cycle 0 to 9.
            if (PtsaAdvCalNum >= 10)
                PtsaAdvCalNum = 0;
            // On a failed point the counter stays put, so the next call repeats the same point.
            String status = await _sfcMaster.PtsaAdvCal(PtsaAdvCalNum);
            Message += Environment.NewLine + "PTSA advanced calibration of " + PtsaAdvCalNum + status + "!";
            if (status == "success")
            {
                PtsaAdvCalNum++;
                if (PtsaAdvCalNum >= 10)
                    PtsaAdvCalNum = 0;
            }
        }

        public async Task PtsaReadAdvCalResult()
        {
            ushort[] wbuf;

            wbuf = await _sfcMaster.PtsaReadAdvCalResult();
            if (wbuf != null)
            {
                Message += Environment.NewLine + "Read Ptsa advance calibration result success!";
                Message += Environment.NewLine + "T365\tS365\tT420\tS420";
                // Prints one row per group of four words; any words past the last full group are
                // not printed.
                for (int i = 0; i < (wbuf.Length / 4); i++)
                {
                    Message += Environment.NewLine + wbuf[4 * i + 0].ToString() + "\t" + wbuf[4 * i + 1].ToString() + "\t" + wbuf[4 * i + 2].ToString() + "\t" + wbuf[4 * i + 3].ToString();
                }
                // Copies exactly 40 words into PtsaAdvCalData, so the reply is expected to hold at
                // least 40 words.
                for (int i = 0; i < PtsaAdvCalData.Length; i++)
                {
                    PtsaAdvCalData[i] = wbuf[i];
                }
            }
            else
            {
                Message += Environment.NewLine + "Read Ptsa advance calibration result failed!";
            }
        }

        public async Task PtsaAdvCalCaculate()
        {
            // Reads the stored calibration points again rather than using PtsaAdvCalData, so the
            // fit uses the device's current values and refreshes the stored copy.
            ushort[] result = await _sfcMaster.PtsaReadAdvCalResult();
            if (result == null)
            {
                Message += Environment.NewLine + "Read Ptsa advance calibration result failed!";
                return;
            }

            Message += Environment.NewLine + "Read Ptsa advance calibration result success!";
            Message += Environment.NewLine + "T365\tS365\tT420\tS420";
            for (int row = 0; row < (result.Length / 4); row++)
            {
                Message += Environment.NewLine + result[4 * row + 0].ToString() + "\t" + result[4 * row + 1].ToString() + "\t" + result[4 * row + 2].ToString() + "\t" + result[4 * row + 3].ToString();
            }
            for (int i = 0; i < PtsaAdvCalData.Length; i++)
            {
                PtsaAdvCalData[i] = result[i];
            }

            // One sample slot per reply word; the 40-slot array matches the 40-word layout of ten
            // points across four channels.
            double[] samples = new double[40];
            for (int i = 0; i < result.Length; i++)
            {
                samples[i] = result[i];
            }
            CMin fit = new CMin();
            // Fits with the modeSP700Serials mode; gSlope, gT1, gT2 and Sum() are read back after
            // the call.
            fit.Ptsa(fit.modeSP700Serials, samples);
            Message += Environment.NewLine + "slope = " + fit.gSlope.ToString() + "\'\tt1 = " + fit.gT1.ToString() + "\'\tt2 = " + fit.gT2.ToString();
            Message += Environment.NewLine + "残差 = " + fit.Sum().ToString();
            double residual = fit.Sum();
            PtsaAdvCalRsd = residual;
            // A residual from 0 up to but not including 100 is accepted, which stores the fitted
            // values and enables writing; a negative or larger residual disables writing and
            // leaves the previous fitted values in place.
            if (residual >= 0 && residual < 100)
            {
                PtsaAdvT1 = fit.gT1;
                PtsaAdvT2 = fit.gT2;
                PtsaAdvSlope = fit.gSlope;
                PtsaAdvWriteEnable = true;
            }
            else
            {
                PtsaAdvWriteEnable = false;
            }
        }

        /// <summary>
        /// Same read, display and copy steps as PtsaAdvCalCaculate, but fits with the
        /// modeSP710Serials2 mode, accepts residuals below 300, and stores its results in
        /// PtsaAdvCalF1, PtsaAdvCalT1 and PtsaAdvCalT2. No command in the constructor runs it.
        /// </summary>
        public async Task PtsaAdvCalCaculateNew()
        {
            ushort[] data = await _sfcMaster.PtsaReadAdvCalResult();
            if (data != null)
            {
                Message += Environment.NewLine + "Read Ptsa  new advance calibration result success!";
                Message += Environment.NewLine + "T365\tS365\tT420\tS420";
                for (int i = 0; i < (data.Length / 4); i++)
                {
                    Message += Environment.NewLine + data[4 * i + 0].ToString() + "\t" + data[4 * i + 1].ToString() + "\t" + data[4 * i + 2].ToString() + "\t" + data[4 * i + 3].ToString();
                }
                for (int i = 0; i < PtsaAdvCalData.Length; i++)
                {
                    PtsaAdvCalData[i] = data[i];
                }

                double[] dwbuf = new double[40];
                for (int i = 0; i < data.Length; i++)
                {
                    dwbuf[i] = data[i];
                }
                CMin Min = new CMin();
                Min.Ptsa(Min.modeSP710Serials2, dwbuf);
                Message += Environment.NewLine + "slope = " + Min.gSlope.ToString() + "\'\tt1 = " + Min.gT1.ToString() + "\'\tt2 = " + Min.gT2.ToString();
                Message += Environment.NewLine + "残差 = " + Min.Sum().ToString();
                double rsd = Min.Sum();
                PtsaAdvCalRsd = rsd;
                if (rsd >= 0 && rsd < 300)
                {
                    PtsaAdvCalF1 = Min.gSlope;
                    PtsaAdvCalT1 = Min.gT1;
                    PtsaAdvCalT2 = Min.gT2;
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

        public async Task PtsaAdvCalWrite()
        {
            // Copies the last accepted PtsaAdvCalCaculate results into the live slope and
            // coefficients, writes the whole block, then reads it back so the properties show what
            // the device holds.
            PtsaSlope = PtsaAdvSlope;
            PtsaT1 = PtsaAdvT1;
            PtsaT2 = PtsaAdvT2;
            await SetPtsaParametersNew();
            await GetPtsaParametersNew();
        }

        public async Task<bool> PtsaReadValue()
        {
            ushort[] wbuf;

            wbuf = await _sfcMaster.PtsaReadValue();
            Single PtsaValue = 0;
            // Reply layout: word 0 is a status bit set, and words 1 and 2 hold the reading as a
            // float.
            if(wbuf != null)
            {
                if (wbuf[0] == 0)
                {
                    Message += Environment.NewLine + "Read PTSA value success!";
                }
                else
                {
                    // Each bit adds its own line, so status 5 logs both "color too high" and "over
                    // range". The value is still decoded and shown whatever the status.
                    if ((wbuf[0] & 1) != 0)
                    {
                        Message += Environment.NewLine + "PTSA: color too high!";
                    }
                    if ((wbuf[0] & 2) != 0)
                    {
                        Message += Environment.NewLine + "PTSA: turbidity too high!";
                    }
                    if ((wbuf[0] & 4) != 0)
                    {
                        Message += Environment.NewLine + "PTSA: over range!";
                    }
                    if ((wbuf[0] & 8) != 0)
                    {
                        Message += Environment.NewLine + "PTSA: under range!";
                    }
                }
                // Combines wbuf[2] and wbuf[1] into a single-precision value in that argument
                // order; swapping them would give a different number.
                PtsaValue = ModbusUtility.GetSingle(wbuf[2], wbuf[1]);
                Message += Environment.NewLine + "PTSA value: " + PtsaValue.ToString() + " ppb.";
            }
            else
            {
                Message += Environment.NewLine + "Read PTSA value failed! Time out!";
                // Only a missing reply returns false; a nonzero status bit still counts as a
                // successful read for callers such as PtsaMeasureNO8.
                return false;
            }
            return true;
        }

        public async Task PtsaReadCalZeroValue()
        {
            ushort[] wbuf;

            // Word 0 is the result status and words 1 to 4 are the four values printed under the
            // t365Di to s420Di header; the properties are not updated here, so a PTSA read is
            // needed to see the stored values.
            wbuf = await _sfcMaster.PtsaCalZero();
            if (wbuf != null)
            {
                if (wbuf[0] == 0)
                {
                    Message += Environment.NewLine + "PTSA calibrate zero success!";
                }
                else
                {
                    Message += Environment.NewLine + "PTSA calibrate zero failed!";
                }
                Message += Environment.NewLine + "t365Di\ts365Di\tt420Di\ts420Di";
                Message += Environment.NewLine + wbuf[1].ToString() + "\t" + wbuf[2].ToString() + "\t" + wbuf[3].ToString() + "\t" + wbuf[4].ToString();
            }
            else
            {
                Message += Environment.NewLine + "Calibrate zero failed! No response! Time out!";
            }
        }

        public async Task PtsaSetCalSolution()
        {
            // Sends PtsaCalSolution; the bool is printed as text, so the log reads for example
            // "Set calibrate solution True!".
            Boolean status = await _sfcMaster.PtsaSetCalSolution(PtsaCalSolution);
            Message += Environment.NewLine + "Set calibrate solution " + status + "!";
        }

        public async Task PtsaReadCalSolution()
        {
            ushort[] response = await _sfcMaster.PtsaReadCalSolution();
            if (response != null)
            {
                // A zero status reloads the PTSA parameters so the new values reach the
                // properties; the four returned values are printed either way.
                if (response[0] == 0)
                {
                    Message += Environment.NewLine + "PTSA calibrate solution success!";
                    await GetPtsaParametersNew();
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

        public void PtsaSaveInfo()
        {


            // Collects identity, current PTSA parameters, fit residual and the stored calibration
            // arrays into one CSV record. It reads only properties and fields, so the values
            // reflect the last reads and calculations rather than a fresh device query.
            CsvPtsaPara para = new CsvPtsaPara();
            para.PN = this.SysProductNumber;
            para.SN = this.SysSerial;

            // MAC
            para.MAC = this._sfcMaster.macAddress;
            // The timestamp uses 24-hour time and the local clock.
            para.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            para.PtsaSlope = this.PtsaSlope;
            para.PtsaT1 = this.PtsaT1;
            para.PtsaT2 = this.PtsaT2;
            para.PtsaAdvCalRsd = this.PtsaAdvCalRsd;
            para.PtsaT365Di = this.PtsaT365Di;
            para.PtsaS365Di = this.PtsaS365Di;
            para.PtsaT420Di = this.PtsaT420Di;
            para.PtsaS420Di = this.PtsaS420Di;
            para.PtsacT365 = this.PtsacT365;
            para.PtsacS365 = this.PtsacS365;
            para.PtsacT420 = this.PtsacT420;
            para.PtsacS420 = this.PtsacS420;
            para.Ptsat365d = this.Ptsat365d;
            para.Ptsas365d = this.Ptsas365d;
            para.Ptsat420d = this.Ptsat420d;
            para.ptsas420d = this.Ptsas420d;
            para.PtsaCalInfo = this.PtsaCalInfo;
            para.PtsaSolution = this.PtsaSolution;
            para.PtsaMinValue = this.PtsaMinValue;
            para.PtsaMaxValue = this.PtsaMaxValue;
            para.PtsaColorThreshold = this.PtsaColorThreshold;
            para.PtsaTurbThreshold = this.PtsaTurbThreshold;
            para.PtsaProductName = this.PtsaProductName;
            para.PtsaProductFactor = this.PtsaProductFactor;
            para.PtsaCalResult = this.PtsaCalResult;
            para.PtsaS365SwitchGate = this.PtsaS365SwitchGate;
            para.Ptsat365d = this.Ptsat365d;
            para.Ptsas365d = this.Ptsas365d;
            para.Ptsat420d = this.Ptsat420d;
            para.ptsas420d = this.Ptsas420d;

            // Copies element by element into the record's arrays, whose lengths must be at least
            // those of PtsaAdvCalData and PtsaRereadValue.
            for (int i = 0; i < PtsaAdvCalData.Length; i++ )
            {
                para.PtsaAdvCalData[i] = PtsaAdvCalData[i];
            }
            for (int i = 0; i < PtsaRereadValue.Length; i++)
            {
                para.PtsaRereadValue[i] = PtsaRereadValue[i];
            }

            // A false return from the save routine ends the method after logging the failure.
            if (!CsvPtsaInfoSave(para))
            {
                Message += Environment.NewLine + "Ptsa info save failed!";
                return;
            }

            Message += Environment.NewLine + "Ptsa info save success!";
        }

        public async Task<bool> PtsaGetCurrent()
        {
            // The reply is read in the order T365, S365, T420, S420; a null reply leaves all four
            // currents unchanged.
            ushort[] dat = await _sfcMaster.SP710GetPtsaCurrent();
            if (dat == null)
            {
                Message += Environment.NewLine + "Get ptsa current failed!";
                return false;
            }
            PtsacT365 = dat[0];
            PtsacS365 = dat[1];
            PtsacT420 = dat[2];
            PtsacS420 = dat[3];

            Message += Environment.NewLine + "Get ptsa current success!";
            return true;
        }

        public async Task<bool> PtsaSetCurrent(string Ch)
        {
            ushort wdata;

            // Picks the value for the named channel from the properties; an unknown name fails
            // before any bus traffic.
            switch (Ch)
            {
                case "T365":
                    wdata = PtsacT365;
                    break;
                case "S365":
                    wdata = PtsacS365;
                    break;
                case "T420":
                    wdata = PtsacT420;
                    break;
                case "S420":
                    wdata = PtsacS420;
                    break;
                default:
                    Message += Environment.NewLine + "Set " + Ch + " current failed!";
                    return false;
            }
            if (!await _sfcMaster.SetPtsaCurrent(Ch, wdata))
            {
                Message += Environment.NewLine + "Set " + Ch + " current failed!";
                return false;
            }
            Message += Environment.NewLine + "Set " + Ch + " current success!";
            return true;
        }

        /// <summary>
        /// Searches for a drive current that brings one channel's AD reading into its Min to Max
        /// window: set the current, read all channels, pick this channel's pair, and step up when
        /// AD is too low or down when too high.
        /// </summary>
        public async Task<bool> PCPtsaAutoCurrent(String Ch)
        {
            ushort Cur;
            ushort AD;
            ushort DI;

            string data = Ch;
            ushort Start;
            ushort Step;
            ushort Max;
            ushort Min;
            // Each channel has its own start, step and window; an unknown channel name returns
            // false with no log entry.
            switch (data)
            {
                case "T365":
                    Start = PtsatAutoT365Start;
                    Step = PtsatAutoT365Step;
                    Max = PtsatAutoT365Max;
                    Min = PtsatAutoT365Min;
                    break;
                case "S365":
                    Start = PtsatAutoS365Start;
                    Step = PtsatAutoS365Step;
                    Max = PtsatAutoS365Max;
                    Min = PtsatAutoS365Min;
                    break;
                case "T420":
                    Start = PtsatAutoT420Start;
                    Step = PtsatAutoT420Step;
                    Max = PtsatAutoT420Max;
                    Min = PtsatAutoT420Min;
                    break;
                case "S420":
                    Start = PtsatAutoS420Start;
                    Step = PtsatAutoS420Step;
                    Max = PtsatAutoS420Max;
                    Min = PtsatAutoS420Min;
                    break;
                default:
                    return false;
            }

            Message += Environment.NewLine + "Start " + Ch + "Auto current:";

            AD = 0;
            Cur = Start;
            PtsaStopAutoCurrentFlag = false;
            // A stop request, a failed write or a failed read ends the method with false.
            // Otherwise the loop ends when the AD is in the window or the next step would leave
            // the range 0 to 65535.
            while (Cur < 65535)
            {
                if (PtsaStopAutoCurrentFlag)
                {
                    Message += Environment.NewLine + "Stop " + Ch + " auto current!";
                    return false;
                }
                if (!await _sfcMaster.SetPtsaCurrent(Ch, Cur))
                {
                    Message += Environment.NewLine + "Set " + Ch + " current failed!";
                    return false;
                }
                ushort[] dat = await _sfcMaster.PtsaReadAd();
                if (dat == null)
                {
                    Message += Environment.NewLine + "Read AD failed!";
                    return false;
                }
                // Picks this channel's AD and dark value from the eight-word reply: T365 uses
                // words 1 and 0, S365 words 3 and 2, T420 words 5 and 4, S420 words 7 and 6.
                if (Ch == "T365")
                {
                    AD = dat[1];
                    DI = dat[0];
                }
                else if (Ch == "S365")
                {
                    AD = dat[3];
                    DI = dat[2];
                }
                else if (Ch == "T420")
                {
                    AD = dat[5];
                    DI = dat[4];
                }
                else if (Ch == "S420")
                {
                    AD = dat[7];
                    DI = dat[6];
                }
                else
                {
                    AD = 0;
                    DI = 0;
                }
                Message += Environment.NewLine + "Cur: " + Cur.ToString() + "； Dark:" + DI.ToString() + "; AD " + AD.ToString();
                // For example with Start 1000, Step 100 and a window of 20000 to 30000, an AD of
                // 15000 moves the current to 1100, and the loop keeps stepping until a reading
                // falls inside the window.
                if ((Min <= AD) && (AD <= Max))
                {
                    break;
                }

                if (AD < Min)
                {
                    // Stops before the addition would pass 65535: with Step 100, a current of
                    // 65500 is above 65435 and ends the search.
                    if (Cur > 65535 - Step)
                    {
                        break;
                    }
                    Cur += Step;
                }
                else
                {
                    // Stops before the subtraction would go below zero, for example a current of
                    // 50 with Step 100.
                    if (Cur < Step)
                    {
                        break;
                    }
                    Cur -= Step;
                }
            }

            // Only a final reading inside the window stores the current and sends it to the
            // device. The method returns true even when the search ended at a range limit, and the
            // log lines are the only sign of which case happened.
            if ( (Min <= AD) && (AD <= Max))
            {
                Message += Environment.NewLine + Ch + "Auto current success!";
                if (Ch == "T365")
                {
                    PtsacT365 = Cur;
                }
                else if (Ch == "S365")
                {
                    PtsacS365 = Cur;
                }
                else if (Ch == "T420")
                {
                    PtsacT420 = Cur;
                }
                else if (Ch == "S420")
                {
                    PtsacS420 = Cur;
                }
                await PtsaSetCurrent(Ch);
            }
            return true;
        }

        public void PtsaStopAutoCurrent()
        {
            PtsaStopAutoCurrentFlag = true;
        }

        public async Task<bool> PtsaMeasureDI()
        {
            // Stores the AD of each channel as the dark reference for the later ratio
            // calculations; the dark words are only printed.
            ushort[] dat = await _sfcMaster.PtsaReadAd();
            if (dat == null)
            {
                Message += Environment.NewLine + "Ptsa measure DI failed!";
                return false;
            }
            PtsaCalDIAD[0] = dat[1];
            PtsaCalDIAD[1] = dat[3];
            PtsaCalDIAD[2] = dat[5];
            PtsaCalDIAD[3] = dat[7];
            Message += Environment.NewLine + "Ptsa measure DI success!";
            Message += Environment.NewLine + "\tDark\tAD\tCurrent";
            Message += Environment.NewLine + "t365\t" + dat[0].ToString() + "\t" + PtsaCalDIAD[0].ToString() + "\t" + PtsacT365.ToString();
            Message += Environment.NewLine + "s365\t" + dat[2].ToString() + "\t" + PtsaCalDIAD[1].ToString() + "\t" + PtsacS365.ToString();
            Message += Environment.NewLine + "t420\t" + dat[4].ToString() + "\t" + PtsaCalDIAD[2].ToString() + "\t" + PtsacT420.ToString();
            Message += Environment.NewLine + "s420\t" + dat[6].ToString() + "\t" + PtsaCalDIAD[3].ToString() + "\t" + PtsacS420.ToString();
            return true;
        }

        public async Task<bool> PtsaMeasure100()
        {
            // Stores each channel's AD with the 100 ppb solution in place, the numerator of the
            // ratios PtsaCalibrate uses.
            ushort[] dat = await _sfcMaster.PtsaReadAd();
            if (dat == null)
            {
                Message += Environment.NewLine + "Ptsa measure 100ppb failed!";
                return false;
            }
            PtsaCal100AD[0] = dat[1];
            PtsaCal100AD[1] = dat[3];
            PtsaCal100AD[2] = dat[5];
            PtsaCal100AD[3] = dat[7];
            Message += Environment.NewLine + "Ptsa measure 100ppb success!";
            Message += Environment.NewLine + "\tDark\tAD\tCurrent";
            Message += Environment.NewLine + "t365\t" + dat[0].ToString() + "\t" + PtsaCal100AD[0].ToString() + "\t" + PtsacT365.ToString();
            Message += Environment.NewLine + "s365\t" + dat[2].ToString() + "\t" + PtsaCal100AD[1].ToString() + "\t" + PtsacS365.ToString();
            Message += Environment.NewLine + "t420\t" + dat[4].ToString() + "\t" + PtsaCal100AD[2].ToString() + "\t" + PtsacT420.ToString();
            Message += Environment.NewLine + "s420\t" + dat[6].ToString() + "\t" + PtsaCal100AD[3].ToString() + "\t" + PtsacS420.ToString();
            return true;
        }

        public async Task<bool> PtsaCalibrate()
        {
            bool status = true;
            float t365d;
            float s365d;
            float t420d;
            float s420d;

            // A zero in either stored array means that measurement has not been taken since the
            // view model was created, so the calibration is refused with a message naming the
            // missing step.
            for (Int32 i = 0; i < 4; i++)
            {
                if (PtsaCalDIAD[i] == 0)
                {
                    status = false;
                    break;
                }
            }

            if (!status)
            {
                Message += Environment.NewLine + "Error! Please measure ptsa DI!";
                return false;
            }

            for (Int32 i = 0; i < 4; i++)
            {
                if (PtsaCal100AD[i] == 0)
                {
                    status = false;
                    break;
                }
            }

            if (!status)
            {
                Message += Environment.NewLine + "Error! Please measure 100ppb solution";
                return false;
            }

            // Each ratio divides the 100 ppb reading by the dark reading. For example 900 over
            // 1000 gives t365d 0.9; with s365d 1.2, t420d 0.95 and s420d 1.1 these feed the slope
            // formula below.
            t365d = (Single)PtsaCal100AD[0] / (Single)PtsaCalDIAD[0];
            s365d = (Single)PtsaCal100AD[1] / (Single)PtsaCalDIAD[1];
            t420d = (Single)PtsaCal100AD[2] / (Single)PtsaCalDIAD[2];
            s420d = (Single)PtsaCal100AD[3] / (Single)PtsaCalDIAD[3];

            // 为了兼容旧仪表
            decimal value = 1;
            // Digits and dots are kept from the hardware version. "V1.6" becomes "1.6", which is
            // above 1.5 and selects the new formula; text with two dots such as "1.2.3" fails the
            // pattern and keeps the default of 1, which selects the old formula.
            String samStr = SysHardVersion;
            samStr = Regex.Replace(samStr, @"[^\d.\d]", "");
            if (Regex.IsMatch(samStr, @"^[+-]?\d*[.]?\d*$") && Regex.IsMatch(samStr, @"\d"))
            {
                value = decimal.Parse(samStr);
            }
            if (value <= 1.5M)
            {
                PtsaCalSlope = (100 - PtsaT2 * (s420d - 1)/t420d ) * (t365d + PtsaT1 * ( s420d - 1 )) / ( s365d - 1 ) ;
            }
            else
            {
                // With the example ratios, T1 0.05 and T2 0.1: 100 minus 0.1 times 1.1 over 0.95
                // is 99.884, times 0.9 plus 0.055 gives 95.39, and divided by 0.2 gives a slope of
                // about 476.95.
                PtsaCalSlope = (100 - PtsaT2 * s420d / t420d) * (t365d + PtsaT1 * s420d) / (s365d - 1);
            }

            // An s365d of exactly 1 divides by zero and gives infinity, which is caught here
            // before anything is written.
            if (Single.IsInfinity(PtsaCalSlope ) || Single.IsNaN(PtsaCalSlope))
            {
                Message += Environment.NewLine + "Error! Slope: " + PtsaCalSlope.ToString();
                return false;
            }
            Message += Environment.NewLine + "Succes! Slope: " + PtsaCalSlope.ToString();
            // A valid slope is written straight away; the separate write-slope command can send
            // PtsaCalSlope again later.
            await PtsaCalWriteSlope();

            return true;
        }
        public async Task<bool> PtsaCalWriteSlope()
        {
            // Copies the computed slope into the live parameter and writes the whole PTSA block,
            // so any other edited PTSA fields are written too.
            PtsaSlope = PtsaCalSlope;
            return await SetPtsaParametersNew();
        }

        public async Task<bool> PtsaMeasureNO8()
        {
            // A live PTSA reading is taken and logged first; a timeout stops the method before the
            // AD values are read.
            if (!await PtsaReadValue())
            {
                Message += Environment.NewLine + "Ptsa measure NO.8 solution failed!";
                return false;
            }
            ushort[] dat = await _sfcMaster.PtsaReadAd();
            if (dat == null)
            {
                Message += Environment.NewLine + "Ptsa measure NO.8 solution failed!";
                return false;
            }
            PtsaCalNo8AD[0] = dat[1];
            PtsaCalNo8AD[1] = dat[3];
            PtsaCalNo8AD[2] = dat[5];
            PtsaCalNo8AD[3] = dat[7];
            Message += Environment.NewLine + "Ptsa measure NO.8 solution success!";
            Message += Environment.NewLine + "\tDark\tAD\tCurrent";
            Message += Environment.NewLine + "t365\t" + dat[0].ToString() + "\t" + PtsaCalNo8AD[0].ToString() + "\t" + PtsacT365.ToString();
            Message += Environment.NewLine + "s365\t" + dat[2].ToString() + "\t" + PtsaCalNo8AD[1].ToString() + "\t" + PtsacS365.ToString();
            Message += Environment.NewLine + "t420\t" + dat[4].ToString() + "\t" + PtsaCalNo8AD[2].ToString() + "\t" + PtsacT420.ToString();
            Message += Environment.NewLine + "s420\t" + dat[6].ToString() + "\t" + PtsaCalNo8AD[3].ToString() + "\t" + PtsacS420.ToString();

            Single t365d;
            Single s365d;
            Single t420d;
            Single s420d;
            Single value;

            // Ratios divide the NO.8 readings by the dark readings stored by PtsaMeasureDI.
            t365d = (Single)PtsaCalNo8AD[0] / PtsaCalDIAD[0];
            s365d = (Single)PtsaCalNo8AD[1] / PtsaCalDIAD[1];
            t420d = (Single)PtsaCalNo8AD[2] / PtsaCalDIAD[2];
            s420d = (Single)PtsaCalNo8AD[3] / PtsaCalDIAD[3];

            // 为了兼容旧仪表
            decimal val = 1;
            String samStr = SysHardVersion;
            samStr = Regex.Replace(samStr, @"[^\d.\d]", "");
            if (Regex.IsMatch(samStr, @"^[+-]?\d*[.]?\d*$") && Regex.IsMatch(samStr, @"\d"))
            {
                val = decimal.Parse(samStr);
            }

            if (val <= 1.5M)
            {
                // Computes the concentration predicted by the current slope, T1 and T2, using the
                // same version switch as PtsaCalibrate; the result is only logged.
                value = PtsaSlope * (s365d - 1) / (t365d + PtsaT1 * (s420d - 1)) + PtsaT2 * (s420d - 1) / t420d;
            }
            else
            {
                // This is the slope formula solved for the concentration. With the example ratios
                // from PtsaCalibrate and a slope of 476.95 it gives about 99.884 plus 0.116, which
                // is 100.
                value = PtsaSlope * (s365d - 1) / (t365d + PtsaT1 * s420d) + PtsaT2 * s420d / t420d;
            }
            Message += Environment.NewLine + "Caculate value: " + value.ToString();

            return true;
        }

        public async Task<bool> PtsaCaculateT1()
        {

            bool status = true;
            for (Int32 i = 0; i < 4; i++)
            {
                // Refuses to run until PtsaMeasureNO8 has stored nonzero readings for all four
                // channels.
                if (PtsaCalNo8AD[i] == 0)
                {
                    status = false;
                    break;
                }
            }
            if (!status)
            {
                Message += Environment.NewLine + "Error! Please measure NO.8 solution!";
                return false;
            }

            // 为了兼容旧仪表
            decimal value = 1;
            String samStr = SysHardVersion;
            samStr = Regex.Replace(samStr, @"[^\d.\d]", "");
            if (Regex.IsMatch(samStr, @"^[+-]?\d*[.]?\d*$") && Regex.IsMatch(samStr, @"\d"))
            {
                value = decimal.Parse(samStr);
            }

            // These divide by the stored dark readings, which are not checked for zero here; a
            // zero gives infinity or NaN, which the test after the formula catches.
            Single t365d = (Single)PtsaCalNo8AD[0] / (Single)PtsaCalDIAD[0];
            Single s365d = (Single)PtsaCalNo8AD[1] / (Single)PtsaCalDIAD[1];
            Single t420d = (Single)PtsaCalNo8AD[2] / (Single)PtsaCalDIAD[2];
            Single s420d = (Single)PtsaCalNo8AD[3] / (Single)PtsaCalDIAD[3];

            if ( PtsaNO8Value <= 0f )
                PtsaNO8Value = 100f;

            if (value <= 1.5M )
            {
                PtsaCalT1 = PtsaSlope * ( s365d - 1 ) / ( PtsaNO8Value - PtsaT2 * ( s420d - 1 ) / t420d ) - t365d;
                PtsaCalT1 /= ( s420d - 1 );
            }
            else
            {
                // Solves the concentration formula for T1 so that the NO.8 readings give
                // PtsaNO8Value. With the example numbers: 95.39 over 99.884 is 0.955, minus 0.9 is
                // 0.055, divided by 1.1 gives T1 0.05.
                PtsaCalT1 = PtsaSlope * (s365d - 1) / (PtsaNO8Value - PtsaT2 * s420d / t420d) - t365d;
                PtsaCalT1 /= s420d;
            }
            // Infinity or NaN ends the method with false before any write.
            if (Single.IsInfinity(PtsaCalT1) || Single.IsNaN(PtsaCalT1))
            {
                Message += Environment.NewLine + "Error! t1: " + PtsaCalT1.ToString();
                return false;
            }
            Message += Environment.NewLine + "Success! T1: " + PtsaCalT1.ToString();

            // caculate success and write parameters 
            return await PtsaCalWriteT1();
        }

        public async Task<bool> PtsaCalWriteT1()
        {
            // Copies the computed T1 into the live parameter and writes the whole PTSA block.
            PtsaT1 = PtsaCalT1;
            return await SetPtsaParametersNew();
        }

        /// <summary>
        /// Searches for a T1 that puts the live PTSA reading between PtsaEndPointMin and
        /// PtsaEndPointMax by writing a trial T1, reading the value and stepping T1 down when the
        /// reading is low or up when it is high.
        /// </summary>
        public async Task PtsaAutoSetT1()
        {
            Int32 i = 1;
            Message += Environment.NewLine + "Start Auto Set t1 of Ptsa：";
            Single t1 = Ptsat1Start;
            Single step = Ptsat1Step;
            Single min = Ptsat1Min;
            Single max = Ptsat1Max;

            // Reads the PTSA block first so each trial write sends the device's own values with
            // only T1 changed.
            if (!await GetPtsaParametersNew())
            {
                Message += Environment.NewLine + "Failed!";
                return;
            }
            Single value = 0f;
            Int32 direction = 0;
            // Each trial T1 is written to the device, so when the loop ends the device keeps the
            // last T1 tried, whether or not its reading was accepted.
            while ( (min <= t1) && (t1 <= max) )
            {
                Message += Environment.NewLine + i++ + ") t1 = " + t1.ToString() ;
                PtsaT1 = t1;
                if (!await SetPtsaParametersNew())
                {
                    return;
                }
                ushort[] data = await _sfcMaster.PtsaReadValue();
                if (data == null)
                {
                    Message += Environment.NewLine + "Read ptsa failed!";
                    return;
                }
                // Status bits are only logged; the loop still uses the value of a reading flagged
                // as over or under range.
                if (data[0] != 0)
                {
                    if ((data[0] & 1) != 0)
                    {
                        Message += Environment.NewLine + "PTSA: color too high!";
                    }
                    if ((data[0] & 2) != 0)
                    {
                        Message += Environment.NewLine + "PTSA: turbidity too high!";
                    }
                    if ((data[0] & 4) != 0)
                    {
                        Message += Environment.NewLine + "PTSA: over range!";
                    }
                    if ((data[0] & 8) != 0)
                    {
                        Message += Environment.NewLine + "PTSA: under range!";
                    }
                }
                value = ModbusUtility.GetSingle(data[2], data[1]);
                Message += Environment.NewLine + "  PTSA = " + value.ToString() ;
                Single previous = t1;
                // A reading below the band after an upward step, or above it after a downward
                // step, ends the search, so T1 is never moved back and forth. For example 96 gives
                // T1 0.035985; a following 101 then stops with "Failed!".
                if (value < PtsaEndPointMin)
                {
                    if (direction > 0)
                    {
                        break;
                    }
                    direction = -1;
                    t1 -= step;
                }
                else if ( value > PtsaEndPointMax)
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
                // Ends the loop when a step does not change T1, which happens with a zero step or
                // a step too small to change a float of that size.
                if (t1 == previous)
                {
                    break;
                }
            }
            Message += Environment.NewLine + "Finished!";
            // Success is judged from the last reading alone; a loop that ends because T1 left its
            // bounds reports "Failed!".
            if ((PtsaEndPointMin <= value) && (value <= PtsaEndPointMax))
            {
                Message += Environment.NewLine + "Sucess!";
            }
            else
            {
                Message += Environment.NewLine + "Failed!";
            }
        }

        public async Task<bool> GetPolymerPara()
        {
            if (_sfcMaster != null)
            {
                SP710PPPolymerParameter para;
                // A null master or a null reply both lead to the single failure message at the
                // end.
                para = await _sfcMaster.SP710PPGetPolymerPara();
                if (para != null)
                {
                    PolymerName = ModbusUtility.ConvertCharToString(para.Name);
                    PolymerFactor = para.Ratio;
                    PolymerSlope = para.Slope;
                    PolymerOffset = para.Offset;
                    PolymerMin = para.Min;
                    PolymerMax = para.Max;
                    PolymerCs470 = para.Cs470;
                    PolymerPGAIndex = para.PGAIndex;
                    Ploymers470DI = para.Cals470DI;
                    Polymers470d = para.Cals470d;
                    // Replaces PolymerRsv with a new array of the reply's reserved length, so a
                    // later write returns exactly the words read.
                    PolymerRsv = new ushort[para.Rsv.Length];
                    for (Int32 i = 0; i < para.Rsv.Length; i++)
                    {
                        PolymerRsv[i] = para.Rsv[i];
                    }
                    Message += Environment.NewLine + "Get Polymer parameter Sucess!";
                    return true;
                }
            }
            Message += Environment.NewLine + "Get Polymer parameter failed!";
            return false;
        }

        public async Task<bool> SetPolymerPara()
        {
            if (_sfcMaster != null)
            {
                SP710PPPolymerParameter para = new SP710PPPolymerParameter();
                // The name is converted to a char array the length of the block's Name field,
                // built from a new parameter instance.
                para.Name = ModbusUtility.ConvertStringToChar(PolymerName, para.Name.Length);
                para.Ratio = PolymerFactor;
                para.Slope = PolymerSlope;
                para.Offset = PolymerOffset;
                para.Min = PolymerMin;
                para.Max = PolymerMax;
                para.Cs470 = PolymerCs470;
                para.PGAIndex = PolymerPGAIndex;
                para.Cals470DI = Ploymers470DI;
                para.Cals470d = Polymers470d;
                // Copies only as many reserved words as both arrays hold, so the block keeps its
                // own values for any extra slots.
                for (Int32 i = 0; (i < para.Rsv.Length) && (i < PolymerRsv.Length); i++)
                {
                    para.Rsv[i] = PolymerRsv[i];
                }
                // A false result from the master, like a null master, leads to the failure message
                // at the end.
                if (await _sfcMaster.SP710PPSetPolymerPara(para))
                {
                    Message += Environment.NewLine + "Set Polymer parameter Sucess!";
                    return true;
                }
            }
            Message += Environment.NewLine + "Set Polymer parameter failed!";
            return false;
        }

        /// <summary>
        /// Gain codes run from 0 to 7 in the order of the gains noted beside them, so each code is
        /// also the position of its gain in the sequence 1, 2, 5, 10, 20, 50, 100, 200.
        /// </summary>
        public const ushort PGA_GAIN_1 = 0x0000;   /*!< constant for the first gain setting (1)      */
        public const ushort PGA_GAIN_2 = 0x0001;   /*!< constant for the second gain setting (2)     */
        public const ushort PGA_GAIN_5 = 0x0002;   /*!< constant for the third gain setting (5)      */
        public const ushort PGA_GAIN_10 = 0x0003;   /*!< constant for the fourth gain setting (10)    */
        public const ushort PGA_GAIN_20 = 0x0004;   /*!< constant for the fifth gain setting (20)     */
        public const ushort PGA_GAIN_50 = 0x0005;   /*!< constant for the sixth gain setting (50)     */
        public const ushort PGA_GAIN_100 = 0x0006;   /*!< constant for the seventh gain setting (100)  */
        public const ushort PGA_GAIN_200 = 0x0007;   /*!< constant for the eighth gain setting (200)   */
    }
}
