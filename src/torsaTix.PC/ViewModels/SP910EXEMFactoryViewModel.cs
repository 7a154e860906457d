/*
 * Runs a factory setup tab for an analyzer reached over Modbus RTU. It exposes device settings and
 * calibration curves as bindable properties and ReactiveUI commands. The constructor picks DR1300
 * or EXEM mode from the product id, and that mode decides which curve array and which device calls
 * the curve methods use. OnLoaded reads the work status, then the system parameters, then the
 * curves, once per instance. Curve editing depends on GetCurves having filled CurveNum and the
 * curve array, and SetOneCurve refuses to write until the static CurveReadFlag is set. Outcomes of
 * device calls are appended as new lines to Message, which serves as a running log for the user.
 */
using System;
using System.Threading.Tasks;
using ReactiveUI;
using torsaTix.Modbus;
using torsaTix.Model;
using System.Windows;
using Modbus.Utility;

namespace torsaTix.PC.ViewModels
{
    /// <summary>
    /// View model behind the factory tab; the base class is given the tab title "Factory" together
    /// with the device and product id, and supplies the ModbusRtuMaster that this class narrows to
    /// its own master type.
    /// </summary>
    public class SP910EXEMFactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        public ModbusRtuDevice Sp910ModbusDevice;
        /// <summary>
        /// The base class's master cast with "as", so it is null when the master is of another
        /// type. GetWorkStatus, SetWorkStatus, GetSystemParameters and the Garlavia PN methods test
        /// for null and skip their work; the setter, curve and measure methods call it directly.
        /// </summary>
        SP910OILModbusRtuMaster _sfcMaster;
        public ProductId SP910_EXEM_ID;
        /// <summary>
        /// Guards OnLoaded so the initial device reads happen once per instance; it is set only
        /// after all three reads have returned.
        /// </summary>
        private bool _loaded = false;

        string _message;
        /// <summary>
        /// Running log shown to the user; every writer appends Environment.NewLine plus new text to
        /// the current value instead of replacing it.
        /// </summary>
        public string Message
        {
            get { return _message; }
            set
            {
                // The comparison ignores case, so a new value that differs only in letter case is
                // dropped without notification; the other string properties in this class use the
                // same rule, which means a device name or serial that changes only in case does
                // not refresh the view.
                if (string.Equals(_message, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                _message = value;
                RaisePropertyChanged();
            }
        }

        string _workStatus;
        /// <summary>
        /// Holds either the reply text from GetWorkStatus as returned, or a fixed sentence that
        /// SetWorkStatus writes after an "OK!" reply.
        /// </summary>
        public string WorkStatus
        {
            get { return _workStatus; }
            set
            {
                if (string.Equals(_workStatus, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                _workStatus = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Each command property is assigned in the constructor; the setter notifies only when a
        /// different command instance is assigned.
        /// </summary>
        public ReactiveCommand SetWorkStatusCommand
        {
            get { return _setWorkStatusCommand; }
            set
            {
                if (object.Equals(_setWorkStatusCommand, value))
                {
                    return;
                }
                _setWorkStatusCommand = value;
                RaisePropertyChanged();
            }
        }
        private ReactiveCommand _setWorkStatusCommand;

        //表示获取工作状态
        public ReactiveCommand GetWorkStatusCommand
        {
            get { return _getWorkStatusCommand; }
            set
            {
                if (object.Equals(_getWorkStatusCommand, value))
                {
                    return;
                }
                _getWorkStatusCommand = value;
                RaisePropertyChanged();
            }
        }
        private ReactiveCommand _getWorkStatusCommand;

        //表示设置序列号
        public ReactiveCommand SysSetSerialCommand
        {
            get { return _sysSetSerialCommand; }
            set
            {
                if (object.Equals(_sysSetSerialCommand, value))
                {
                    return;
                }
                _sysSetSerialCommand = value;
                RaisePropertyChanged();
            }
        }
        private ReactiveCommand _sysSetSerialCommand;

        //表示设置硬件版本号
        public ReactiveCommand SysSetHardVersionCommand
        {
            get { return _sysSetHardVersionCommand; }
            set
            {
                if (object.Equals(_sysSetHardVersionCommand, value))
                {
                    return;
                }
                _sysSetHardVersionCommand = value;
                RaisePropertyChanged();
            }
        }
        private ReactiveCommand _sysSetHardVersionCommand;

        //表示设置设备名称
        public ReactiveCommand SysSetDeviceNameCommand
        {
            get { return _sysSetDeviceNameCommand; }
            set
            {
                if (object.Equals(_sysSetDeviceNameCommand, value))
                {
                    return;
                }
                _sysSetDeviceNameCommand = value;
                RaisePropertyChanged();
            }
        }
        private ReactiveCommand _sysSetDeviceNameCommand;

        //表示设置化学处理
        public ReactiveCommand SysSetChemtreatFlagCommand
        {
            get { return _sysSetChemtreatFlagCommand; }
            set
            {
                if (object.Equals(_sysSetChemtreatFlagCommand, value))
                {
                    return;
                }
                _sysSetChemtreatFlagCommand = value;
                RaisePropertyChanged();
            }
        }
        private ReactiveCommand _sysSetChemtreatFlagCommand;

        //表示设置屏幕关闭时间
        public ReactiveCommand SysSetScreenOffTimeCommand
        {
            get { return _sysSetScreenOffTimeCommand; }
            set
            {
                if (object.Equals(_sysSetScreenOffTimeCommand, value))
                {
                    return;
                }
                _sysSetScreenOffTimeCommand = value;
                RaisePropertyChanged();
            }
        }
        private ReactiveCommand _sysSetScreenOffTimeCommand;

        //表示设置关机时间
        public ReactiveCommand SysSetPowerOffTimeCommand
        {
            get { return _sysSetPowerOffTimeCommand; }
            set
            {
                if (object.Equals(_sysSetPowerOffTimeCommand, value))
                {
                    return;
                }
                _sysSetPowerOffTimeCommand = value;
                RaisePropertyChanged();
            }
        }
        private ReactiveCommand _sysSetPowerOffTimeCommand;

        //表示设置产品编号
        public ReactiveCommand SysSetPNCommand
        {
            get { return _sysSetPNCommand; }
            set
            {
                if (object.Equals(_sysSetPNCommand, value))
                {
                    return;
                }
                _sysSetPNCommand = value;
                RaisePropertyChanged();
            }
        }
        private ReactiveCommand _sysSetPNCommand;

        //表示读取系统参数

        public ReactiveCommand SysReadCommand
        {
            get { return _sysReadCommand; }
            set
            {
                if (object.Equals(_sysReadCommand, value))
                {
                    return;
                }
                _sysReadCommand = value;
                RaisePropertyChanged();
            }
        }
        private ReactiveCommand _sysReadCommand;

        /// <summary>
        /// Status words copied from the last successful system parameter read; they are plain
        /// fields, so no change notification reaches bindings when they are updated.
        /// </summary>
        public ushort SysRunStatus;
        public ushort SysCommStatus;
        public ushort SysCalibStatus;
        public ushort SysConfigStatus;
        //系统参数设置
        uint _sysProductNumber;//产品编号
        /// <summary>
        /// Filled by GetSystemParameters and written to the device by SetDevicePN, which then
        /// rereads so this value reflects what the device holds.
        /// </summary>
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
                RaisePropertyChanged();
            }
        }
        string _sysDeviceName; //设备名称
        public string SysDeviceName
        {
            get { return _sysDeviceName; }
            set
            {
                if (string.Equals(_sysDeviceName, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                _sysDeviceName = value;
                RaisePropertyChanged();
            }
        }
        string _sysSerial; //序列号
        public string SysSerial
        {
            get { return _sysSerial; }
            set
            {
                if (string.Equals(_sysSerial, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                _sysSerial = value;
                RaisePropertyChanged();
            }
        }
        string _sysHardVersion;//硬件版本
        public string SysHardVersion
        {
            get { return _sysHardVersion; }
            set
            {
                if (string.Equals(_sysHardVersion, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                _sysHardVersion = value;
                RaisePropertyChanged();
            }
        }
        string _sysSoftVersion;//软件版本
        public string SysSoftVersion
        {
            get { return _sysSoftVersion; }
            set
            {
                if (string.Equals(_sysSoftVersion, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                _sysSoftVersion = value;
                RaisePropertyChanged();
            }
        }

        //屏幕关闭时间
        ushort _sysScreenOffTime;
        /// <summary>
        /// Read through a separate call after the main parameter block, whether or not that block
        /// was read successfully; SetSysScreenOffTime sends this value back.
        /// </summary>
        public ushort SysScreenOffTime
        {
            get { return _sysScreenOffTime; }
            set
            {
                if (_sysScreenOffTime == value)
                {
                    return;
                }
                _sysScreenOffTime = value;
                RaisePropertyChanged();
            }
        }
        //关机时间
        ushort _sysPowerOffTime;
        public ushort SysPowerOffTime
        {
            get { return _sysPowerOffTime; }
            set
            {
                if (_sysPowerOffTime == value)
                {
                    return;
                }
                _sysPowerOffTime = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Raw flag word copied from the device; SetSysChemtreatFlag sends a bool to the device and
        /// does not update this field.
        /// </summary>
        public ushort SysIsChemtreat;
        /// <summary>
        /// Seven slots; GetSystemParameters copies one entry per element of the device's Rsv array,
        /// so that array must be no longer than seven.
        /// </summary>
        public ushort[] SysRsv = new ushort[7];

        Visibility _isDR1300 = Visibility.Hidden;
        /// <summary>
        /// Serves as the mode switch as well as a visibility flag: the curve methods compare it
        /// with Visibility.Visible to choose the DR1300 path and take the EXEM path otherwise.
        /// </summary>
        public Visibility IsDR1300
        {
            get { return _isDR1300; }
            set
            {
                if (_isDR1300 == value)
                {
                    return;
                }
                _isDR1300 = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Starts at default(Visibility), which is Visible, while _isDR1300 starts Hidden; the
        /// constructor sets both explicitly anyway.
        /// </summary>
        Visibility _isEXEM;
        public Visibility IsEXEM
        {
            get { return _isEXEM; }
            set
            {
                if (_isEXEM == value)
                {
                    return;
                }
                _isEXEM = value;
                RaisePropertyChanged();
            }
        }

        string _hashPN;
        public string GarlaviaPN
        {
            get { return _hashPN; }
            set
            {
                if (string.Equals(_hashPN, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                _hashPN = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Char buffer exchanged with the device. GetGarlaviaPN replaces it with the device's
        /// array, or null when that read fails, and SetGarlaviaPN replaces it with an array sized
        /// by SP910EXEM_GetGarlaviaPNLen, so the initial 20 elements last only until the first
        /// call.
        /// </summary>
        public char[] bGarlaviaPN = new char[20];
        //表示获取分析仪PN
        public ReactiveCommand GetGarlaviaPNCommand
        {
            get { return _getGarlaviaPNCommand; }
            set
            {
                if (object.Equals(_getGarlaviaPNCommand, value))
                {
                    return;
                }
                _getGarlaviaPNCommand = value;
                RaisePropertyChanged();
            }
        }
        private ReactiveCommand _getGarlaviaPNCommand;

        //表示设置分析仪PN
        public ReactiveCommand SetGarlaviaPNCommand
        {
            get { return _setGarlaviaPNCommand; }
            set
            {
                if (object.Equals(_setGarlaviaPNCommand, value))
                {
                    return;
                }
                _setGarlaviaPNCommand = value;
                RaisePropertyChanged();
            }
        }
        private ReactiveCommand _setGarlaviaPNCommand;

        //增加曲线选择项
        int _curveCurIndex;
        /// <summary>
        /// Zero-based index of the curve being edited; loading and saving act only while it is
        /// below CurveNum, and log messages show it plus one.
        /// </summary>
        public int CurveCurIndex
        {
            get { return _curveCurIndex; }
            set
            {
                if (_curveCurIndex == value)
                {
                    return;
                }
                _curveCurIndex = value;
                RaisePropertyChanged();
            }
        }
        //表示读取曲线
        public ReactiveCommand CurveReadCommand
        {
            get { return _curveReadCommand; }
            set
            {
                if (object.Equals(_curveReadCommand, value))
                {
                    return;
                }
                _curveReadCommand = value;
                RaisePropertyChanged();
            }
        }
        private ReactiveCommand _curveReadCommand;

        //表示设置曲线
        public ReactiveCommand CurveWriteOneCommand
        {
            get { return _curveWriteOneCommand; }
            set
            {
                if (object.Equals(_curveWriteOneCommand, value))
                {
                    return;
                }
                _curveWriteOneCommand = value;
                RaisePropertyChanged();
            }
        }
        private ReactiveCommand _curveWriteOneCommand;

        //表示测量暗或空冲
        public ReactiveCommand CurveMeasureZeroCommand
        {
            get { return _curveMeasureZeroCommand; }
            set
            {
                if (object.Equals(_curveMeasureZeroCommand, value))
                {
                    return;
                }
                _curveMeasureZeroCommand = value;
                RaisePropertyChanged();
            }
        }
        private ReactiveCommand _curveMeasureZeroCommand;

        //表示测量读数
        public ReactiveCommand CurveMeasureReadCommand
        {
            get { return _curveMeasureReadCommand; }
            set
            {
                if (object.Equals(_curveMeasureReadCommand, value))
                {
                    return;
                }
                _curveMeasureReadCommand = value;
                RaisePropertyChanged();
            }
        }
        private ReactiveCommand _curveMeasureReadCommand;

        /// <summary>
        /// Static, so it is shared by every instance of this view model: once any instance finishes
        /// GetCurves, the read-first check in SetOneCurve passes on all of them.
        /// </summary>
        public static bool CurveReadFlag = false;
        /// <summary>
        /// Count reported by the device in GetCurves; it sizes the curve array for the current mode
        /// and bounds the index checks in _LoadCurCurve and SetOneCurve.
        /// </summary>
        public ushort CurveNum;
        /// <summary>
        /// Used only in EXEM mode, while DR1300Curve is used only in DR1300 mode; GetCurves
        /// allocates just the array for the current mode, so the other one stays null.
        /// </summary>
        public SP910EXEM_Curve[] Curve;

        public SP910DR1300_Curve[] DR1300Curve;

        string _curveName;
        public string CurveName
        {
            get { return _curveName; }
            set
            {
                if (string.Equals(_curveName, value, StringComparison.OrdinalIgnoreCase))
                {
                    return;
                }
                _curveName = value;
                RaisePropertyChanged();
            }
        }

        float _curveSlope;
        public float CurveSlope
        {
            get { return _curveSlope; }
            set
            {
                if (_curveSlope == value)
                {
                    return;
                }
                _curveSlope = value;
                RaisePropertyChanged();
            }
        }
        float _curveIntercept;
        public float CurveIntercept
        {
            get { return _curveIntercept; }
            set
            {
                if (_curveIntercept == value)
                {
                    return;
                }
                _curveIntercept = value;
                RaisePropertyChanged();
            }
        }
        byte _curveLEDNum;
        public byte CurveLEDNum
        {
            get { return _curveLEDNum; }
            set
            {
                if (_curveLEDNum == value)
                {
                    return;
                }
                _curveLEDNum = value;
                RaisePropertyChanged();
            }
        }
        byte _curvePDNum;
        public byte CurvePDNum
        {
            get { return _curvePDNum; }
            set
            {
                if (_curvePDNum == value)
                {
                    return;
                }
                _curvePDNum = value;
                RaisePropertyChanged();
            }
        }
        ushort _curveLEDCurrent;
        public ushort CurveLEDCurrent
        {
            get { return _curveLEDCurrent; }
            set
            {
                if (_curveLEDCurrent == value)
                {
                    return;
                }
                _curveLEDCurrent = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Min, the CalAD and CalSo fields, Time, CheckDIAD and Max are copied to and from curves
        /// only on the DR1300 path, while CurveADZero and the three EXEM calibration fields are
        /// used only on the EXEM path; name, slope, intercept, LED, PD, current and ADRead are
        /// shared by both.
        /// </summary>
        ushort _curveDR1300Min;
        public ushort CurveDR1300Min
        {
            get { return _curveDR1300Min; }
            set
            {
                if (_curveDR1300Min == value)
                {
                    return;
                }
                _curveDR1300Min = value;
                RaisePropertyChanged();
            }
        }
        ushort _curveADZero;
        public ushort CurveADZero
        {
            get { return _curveADZero; }
            set
            {
                if (_curveADZero == value)
                {
                    return;
                }
                _curveADZero = value;
                RaisePropertyChanged();
            }
        }
        ushort _curveADRead;
        public ushort CurveADRead
        {
            get { return _curveADRead; }
            set
            {
                if (_curveADRead == value)
                {
                    return;
                }
                _curveADRead = value;
                RaisePropertyChanged();
            }
        }
        //曲线校准浓度值，只有EXEM分析仪用到
        float _curveCalADSolution;
        public float CurveCalADSolution
        {
            get { return _curveCalADSolution; }
            set
            {
                if (_curveCalADSolution == value)
                {
                    return;
                }
                _curveCalADSolution = value;
                RaisePropertyChanged();
            }
        }
        //空冲读数，只有EXEM分析仪用到
        ushort _curveCalADBlank;
        public ushort CurveCalADBlank
        {
            get { return _curveCalADBlank; }
            set
            {
                if (_curveCalADBlank == value)
                {
                    return;
                }
                _curveCalADBlank = value;
                RaisePropertyChanged();
            }
        }
        //标准溶液读数，只有EXEM分析仪用到
        ushort _curveCalADSlope;
        public ushort CurveCalADSlope
        {
            get { return _curveCalADSlope; }
            set
            {
                if (_curveCalADSlope == value)
                {
                    return;
                }
                _curveCalADSlope = value;
                RaisePropertyChanged();
            }
        }

        //增加DR1300的参数
        ushort _curveDR1300CalAD0;
        public ushort CurveDR1300CalAD0
        {
            get { return _curveDR1300CalAD0; }
            set
            {
                if (_curveDR1300CalAD0 == value)
                {
                    return;
                }
                _curveDR1300CalAD0 = value;
                RaisePropertyChanged();
            }
        }
        float _curveDR1300CalSo1;
        public float CurveDR1300CalSo1
        {
            get { return _curveDR1300CalSo1; }
            set
            {
                if (_curveDR1300CalSo1 == value)
                {
                    return;
                }
                _curveDR1300CalSo1 = value;
                RaisePropertyChanged();
            }
        }
        ushort _curveDR1300CalAD1;
        public ushort CurveDR1300CalAD1
        {
            get { return _curveDR1300CalAD1; }
            set
            {
                if (_curveDR1300CalAD1 == value)
                {
                    return;
                }
                _curveDR1300CalAD1 = value;
                RaisePropertyChanged();
            }
        }
        float _curveDR1300CalSo2;
        public float CurveDR1300CalSo2
        {
            get { return _curveDR1300CalSo2; }
            set
            {
                if (_curveDR1300CalSo2 == value)
                {
                    return;
                }
                _curveDR1300CalSo2 = value;
                RaisePropertyChanged();
            }
        }
        ushort _curveDR1300CalAD2;
        public ushort CurveDR1300CalAD2
        {
            get { return _curveDR1300CalAD2; }
            set
            {
                if (_curveDR1300CalAD2 == value)
                {
                    return;
                }
                _curveDR1300CalAD2 = value;
                RaisePropertyChanged();
            }
        }
        ushort _curveDR1300Time;
        public ushort CurveDR1300Time
        {
            get { return _curveDR1300Time; }
            set
            {
                if (_curveDR1300Time == value)
                {
                    return;
                }
                _curveDR1300Time = value;
                RaisePropertyChanged();
            }
        }

        ushort _curveCheckDIAD;
        public ushort CurveCheckDIAD
        {
            get { return _curveCheckDIAD; }
            set
            {
                if (_curveCheckDIAD == value)
                {
                    return;
                }
                _curveCheckDIAD = value;
                RaisePropertyChanged();
            }
        }
        ushort _curveDR1300Max;
        public ushort CurveDR1300Max
        {
            get { return _curveDR1300Max; }
            set
            {
                if (_curveDR1300Max == value)
                {
                    return;
                }
                _curveDR1300Max = value;
                RaisePropertyChanged();
            }
        }
        public SP910EXEMFactoryViewModel(ModbusRtuDevice modbusDevice, ProductId id) : base("Factory", modbusDevice, id)
        {
            _sfcMaster = ModbusRtuMaster as SP910OILModbusRtuMaster;
            Sp910ModbusDevice = modbusDevice;
            SP910_EXEM_ID = id;
            // Only ProductId.DR1300_FL selects the DR1300 layout; every other id shows the EXEM
            // fields and uses the EXEM curve calls.
            if (id == ProductId.DR1300_FL)
            {
                IsDR1300 = Visibility.Visible;
                IsEXEM = Visibility.Hidden;
            }
            else
            {
                IsDR1300 = Visibility.Hidden;
                IsEXEM = Visibility.Visible;
            }
            // On these commands the string type argument is the parameter the view passes in, such
            // as "factory" for the work status or "true" for the chemtreat flag.
            SetWorkStatusCommand = ReactiveCommand.CreateFromTask<string>(SetWorkStatus);
            GetWorkStatusCommand = ReactiveCommand.CreateFromTask(GetWorkStatus);
            SysSetDeviceNameCommand = ReactiveCommand.CreateFromTask(SetSystemDeviceName);
            SysSetSerialCommand = ReactiveCommand.CreateFromTask(SetSystemSerial);
            SysSetHardVersionCommand = ReactiveCommand.CreateFromTask(SetSystemHardversion);
            SysSetChemtreatFlagCommand = ReactiveCommand.CreateFromTask<string>(SetSysChemtreatFlag);
            SysSetScreenOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysScreenOffTime);
            SysSetPowerOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysPowerOffTime);
            SysSetPNCommand = ReactiveCommand.CreateFromTask(SetDevicePN);
            SysReadCommand = ReactiveCommand.CreateFromTask(GetSystemParameters);


            // Here bool is the result type of the task, not a parameter, so these curve commands
            // take no input from the view.
            CurveReadCommand = ReactiveCommand.CreateFromTask<bool>(GetCurves);
            CurveWriteOneCommand = ReactiveCommand.CreateFromTask<bool>(SetOneCurve);
            CurveMeasureZeroCommand = ReactiveCommand.CreateFromTask<bool>(MeasureZero);
            CurveMeasureReadCommand = ReactiveCommand.CreateFromTask<bool>(MeasureRead);



            GetGarlaviaPNCommand = ReactiveCommand.CreateFromTask<bool>(GetGarlaviaPN);
            // The string is the view's parameter, the digit 1, 2 or 3 that SetGarlaviaPN maps to a
            // fixed part number.
            SetGarlaviaPNCommand = ReactiveCommand.CreateFromTask<string>(SetGarlaviaPN);
        }

        //显示已选择的曲线
        public void _LoadCurCurve()
        {
            if (IsDR1300 == Visibility.Visible)
            {
                if (CurveCurIndex < CurveNum)
                {
                    if (DR1300Curve != null)
                    {
                        if (DR1300Curve[CurveCurIndex] != null)
                        {
                            SP910DR1300_Curve curDR1300Curve = DR1300Curve[CurveCurIndex];
                            // The name is read here through sName, while SetOneCurve writes the
                            // Name char buffer.
                            CurveName = curDR1300Curve.sName;//获取当前曲线名称字符串
                            CurveSlope = curDR1300Curve.Slope;
                            CurveIntercept = curDR1300Curve.Intercept;
                            CurveLEDNum = curDR1300Curve.LED.LedNum;
                            CurvePDNum = curDR1300Curve.LED.LedToPDNum;
                            CurveLEDCurrent = curDR1300Curve.LED.Current;
                            CurveDR1300Min = curDR1300Curve.Min;
                            CurveADRead = curDR1300Curve.ADRead;

                            CurveDR1300CalAD0 = curDR1300Curve.CalAD0;
                            CurveDR1300CalSo1 = curDR1300Curve.CalSo1;
                            CurveDR1300CalAD1 = curDR1300Curve.CalAD1;
                            CurveDR1300CalSo2 = curDR1300Curve.CalSo2;
                            CurveDR1300CalAD2 = curDR1300Curve.CalAD2;
                            CurveDR1300Time = curDR1300Curve.Time;
                            CurveCheckDIAD = curDR1300Curve.CheckDIAD;
                            CurveDR1300Max = curDR1300Curve.Max;
                        }
                    }
                }
            }
            else
            {
                if (CurveCurIndex < CurveNum)
                {

                    if (Curve != null)
                    {
                        if (Curve[CurveCurIndex] != null)
                        {
                            SP910EXEM_Curve curveCur = Curve[CurveCurIndex];
                            CurveName = curveCur.sName;//获取当前曲线名称字符串
                            CurveSlope = curveCur.Slope;
                            CurveIntercept = curveCur.Intercept;
                            CurveLEDNum = curveCur.LED.LedNum;
                            CurvePDNum = curveCur.LED.LedToPDNum;
                            CurveLEDCurrent = curveCur.LED.Current;
                            CurveADZero = curveCur.ADZero;
                            CurveADRead = curveCur.ADRead;
                            //EXEM特性参数
                            CurveCalADSolution = curveCur.Solution;
                            CurveCalADBlank = curveCur.ADBlank;
                            CurveCalADSlope = curveCur.ADSlope;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// The method is async void, so the view cannot await it and exceptions do not return to
        /// the caller. A false result from GetCurves still lets _loaded become true; only an
        /// exception thrown by one of the reads leaves it false, so the next call reads everything
        /// again.
        /// </summary>
        public async void OnLoaded()
        {
            if (!_loaded)
            {
                await GetWorkStatus();
                await GetSystemParameters();
                await GetCurves();
                _loaded = true;
            }
        }
        /// <summary>
        /// Logs the reply in every case, but only the exact reply "OK!" changes WorkStatus; any
        /// selection other than "factory" is then shown as user status, for example "user" or an
        /// empty string.
        /// </summary>
        public async Task SetWorkStatus(string selection)
        {
            if (_sfcMaster != null)
            {

                string res = await _sfcMaster.SetWorkStatus(selection);
                Message = Message + System.Environment.NewLine + "Set " + selection + "work status " + res;
                if (res == "OK!")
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
        }

        public async Task GetWorkStatus()
        {
            if (_sfcMaster != null)
            {
                // The reply is stored in WorkStatus as it is and also echoed to the log.
                string res = await _sfcMaster.GetWorkStatus();
                WorkStatus = res;
                Message = Message + System.Environment.NewLine + "Work status: " + res + "!";
            }
        }
        //设置设备PN
        public async Task SetDevicePN()
        {
            uint pn = SysProductNumber;
            if (!(await _sfcMaster.SysSetProductNumber(pn)))
            {
                Message = Message + System.Environment.NewLine + "Set device Product Number failed!";
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Set device Product Number sucess!";
            }
            await GetSystemParameters();
        }
        //设置系统的设备名称
        public async Task SetSystemDeviceName()
        {
            string deviceName = SysDeviceName;
            if (await _sfcMaster.SysSetDeviceName(deviceName))
            {
                Message = Message + System.Environment.NewLine + "Set device name success!";
                return;
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Set device name failed!";
            }
        }
        //设置系统的序列号
        public async Task SetSystemSerial()
        {
            string serial = SysSerial;
            if (await _sfcMaster.SysSetSerial(serial))
            {
                Message = Message + System.Environment.NewLine + "Set serial success!";
                return;
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Set serial failed!";
            }
        }
        //设置系统的硬件版本
        public async Task SetSystemHardversion()
        {
            string hardVersion = SysHardVersion;
            if (await _sfcMaster.SysSetHardversion(hardVersion))
            {
                Message = Message + System.Environment.NewLine + "Set hardversion success!";
                return;
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Set hardversion failed!";
            }
        }
        //设置系统的屏幕关闭时间
        public async Task SetSysScreenOffTime()
        {
            ushort time = SysScreenOffTime;
            // The reply string is inserted into the log as returned, and SysScreenOffTime is not
            // read back afterwards.
            string res = await _sfcMaster.SetScreenOffTimeAsync(time);
            Message = Message + System.Environment.NewLine + "Set screen off time " + res + "!";
        }
        //设置系统的关机时间
        public async Task SetSysPowerOffTime()
        {
            ushort time = SysPowerOffTime;
            string res = await _sfcMaster.SetPowerOffTimeAsync(time);
            Message = Message + System.Environment.NewLine + "Set power off time " + res + "!";
        }
        //设置系统的化学处理参数
        public async Task SetSysChemtreatFlag(string isChemtreat)
        {
            bool bIsChemtreat;
            if (isChemtreat == "true")
            {
                bIsChemtreat = true;
            }
            else
            {
                bIsChemtreat = false;
            }
            bool res = (await _sfcMaster.SysSetCtFlag(bIsChemtreat));
            if (bIsChemtreat)
            {
                if (res)
                {
                    Message = Message + System.Environment.NewLine + "Set Chemtreat flag success!";
                    return;
                }
                else
                {
                    Message = Message + System.Environment.NewLine + "Set Chemtreat flag failed!";
                    return;
                }
            }
            else
            {
                if (res)
                {
                    Message = Message + System.Environment.NewLine + "Clear Chemtreat flag success!";
                    return;
                }
                else
                {
                    Message = Message + System.Environment.NewLine + "Clear Chemtreat flag failed!";
                    return;
                }
            }
        }
        //读取系统参数
        public async Task GetSystemParameters()
        {
            if (_sfcMaster != null)
            {
                SysParameter sysPara = await _sfcMaster.GetSystemParametersAsync();
                if (sysPara == null)
                {
                    Message = Message + System.Environment.NewLine + "Read system parameter failed!";
                }
                else
                {
                    Message = Message + System.Environment.NewLine + "Read system parameter success!";
                    SysRunStatus = sysPara.RunStatus;
                    SysCommStatus = sysPara.CommStatus;
                    SysCalibStatus = sysPara.CalibStatus;
                    SysConfigStatus = sysPara.ConfigStatus;

                    SysProductNumber = sysPara.ProductNumber;

                    // Device strings arrive as fixed char arrays that can contain NUL characters,
                    // and the text is cut at the first '\0'. For example, {'A','B','\0','x'} gives
                    // "AB". Without the cut the NUL characters and anything after them would end
                    // up in the bound string.
                    SysDeviceName = new string(sysPara.DeviceName);
                    int index = SysDeviceName.IndexOf('\0');
                    if (index != -1)
                    {
                        SysDeviceName = SysDeviceName.Substring(0, index);
                    }


                    SysSerial = new string(sysPara.Serial);
                    index = SysSerial.IndexOf('\0');
                    if (index != -1)
                    {
                        SysSerial = SysSerial.Substring(0, index);
                    }

                    SysHardVersion = new string(sysPara.HardVersion);
                    index = SysHardVersion.IndexOf('\0');
                    if (index != -1)
                    {
                        SysHardVersion = SysHardVersion.Substring(0, index);
                    }

                    SysSoftVersion = new string(sysPara.SoftVersion);
                    index = SysSoftVersion.IndexOf('\0');
                    if (index != -1)
                    {
                        SysSoftVersion = SysSoftVersion.Substring(0, index);
                    }


                    SysIsChemtreat = sysPara.IsChemtreat;
                    for (int i = 0; i < sysPara.Rsv.Length; i++)
                    {
                        SysRsv[i] = sysPara.Rsv[i];
                    }
                }
                //以下读取屏幕关闭和关机时间，只有自组nano模块有
                SysScreenOffTime = await _sfcMaster.GetScreenOffTimeAsync();
                SysPowerOffTime = await _sfcMaster.GetPowerOffTimeAsync();
            }
        }
        //读取曲线

        //页面初始化加载曲线数据
        public async Task<bool> GetCurves()
        {
            ushort[] res = await _sfcMaster.SP910EXEM_GetCurveNum();
            if (res == null)
            {
                Message = Message + System.Environment.NewLine + "Get curve's number failed!";
                return false;
            }
            // Only the first word of the reply is used as the count.
            CurveNum = res[0];
            Message = Message + System.Environment.NewLine + "Curve's Number: " + CurveNum.ToString();
            //如果曲线数大于0，则获取对应数量的曲线
            if (CurveNum > 0)
            {
                int index;
                if (IsDR1300 == Visibility.Visible)
                {
                    DR1300Curve = new SP910DR1300_Curve[CurveNum];
                    for (index = 0; index < CurveNum; index++)
                    {
                        SP910DR1300_Curve curSingle = await _sfcMaster.SP910DR1300_GetOneCurve(index);
                        if (curSingle != null)
                        {
                            DR1300Curve[index] = new SP910DR1300_Curve();
                            DR1300Curve[index] = curSingle;
                            //如果读取的是选中的曲线，则显示曲线
                            if (index == CurveCurIndex)
                            {
                                _LoadCurCurve();
                            }

                        }
                    }
                }
                else
                {
                    Curve = new SP910EXEM_Curve[CurveNum];
                    for (index = 0; index < CurveNum; index++)
                    {
                        SP910EXEM_Curve curSingle = await _sfcMaster.SP910EXEM_GetOneCurve(index);

                        if (curSingle != null)
                        {
                            Curve[index] = new SP910EXEM_Curve();
                            Curve[index] = curSingle;
                            //如果读取的是选中的曲线，则显示曲线
                            if (index == CurveCurIndex)
                            {
                                _LoadCurCurve();
                            }

                        }
                    }
                }
            }
            Message = Message + System.Environment.NewLine + "Get curves success!";
            CurveReadFlag = true;
            return true;
        }
        /// <summary>
        /// Reloads the form from the cached arrays only; no device read happens on a selection
        /// change.
        /// </summary>
        public void OnCurveSelectionChanged()
        {
            _LoadCurCurve();
        }
        //保存曲线
        public async Task<bool> SetOneCurve()
        {
            if (!CurveReadFlag)
            {
                Message = Message + System.Environment.NewLine + "Pleas read first!";
                return false;
            }
            // An index at or beyond CurveNum skips both branches and falls through to the failure
            // message.
            if (CurveCurIndex < CurveNum)
            {
                if (IsDR1300 == Visibility.Visible)
                {
                    SP910DR1300_Curve obj = new SP910DR1300_Curve();
                    // The name is converted to a char array sized by the new object's Name buffer.
                    obj.Name = ModbusUtility.ConvertStringToChar(CurveName, obj.Name.Length);
                    obj.Slope = CurveSlope;
                    obj.Intercept = CurveIntercept;
                    obj.LED.LedNum = CurveLEDNum;
                    obj.LED.LedToPDNum = CurvePDNum;
                    obj.LED.Current = CurveLEDCurrent;
                    obj.Min = CurveDR1300Min;
                    obj.ADRead = CurveADRead;

                    //DR1300参数更新
                    obj.CalAD0 = CurveDR1300CalAD0;
                    obj.CalSo1 = CurveDR1300CalSo1;
                    obj.CalAD1 = CurveDR1300CalAD1;
                    obj.CalSo2 = CurveDR1300CalSo2;
                    obj.CalAD2 = CurveDR1300CalAD2;
                    obj.Time = CurveDR1300Time;
                    obj.CheckDIAD = CurveCheckDIAD;
                    obj.Max = CurveDR1300Max;

                    // The cache is replaced before the device write, so a rejected write still
                    // leaves the edited curve in the array and on screen.
                    DR1300Curve[CurveCurIndex] = obj;

                    // On a false reply execution falls through to the shared failure message at
                    // the end of the method.
                    if (await _sfcMaster.SP910DR1300_SetOneCurve(CurveCurIndex, obj))
                    {
                        Message = Message + System.Environment.NewLine + "Set curve " + (CurveCurIndex + 1).ToString() + " success!";
                        return true;
                    }
                }
                else
                {
                    SP910EXEM_Curve obj = new SP910EXEM_Curve();
                    obj.Name = ModbusUtility.ConvertStringToChar(CurveName, obj.Name.Length);
                    obj.Slope = CurveSlope;
                    obj.Intercept = CurveIntercept;
                    obj.LED.LedNum = CurveLEDNum;
                    obj.LED.LedToPDNum = CurvePDNum;
                    obj.LED.Current = CurveLEDCurrent;
                    obj.ADZero = CurveADZero;
                    obj.ADRead = CurveADRead;
                    //EXEM特性参数
                    obj.Solution = CurveCalADSolution;
                    obj.ADBlank = CurveCalADBlank;
                    obj.ADSlope = CurveCalADSlope;
                    Curve[CurveCurIndex] = obj;

                    if (await _sfcMaster.SP910EXEM_SetOneCurve(CurveCurIndex, obj))
                    {
                        Message = Message + System.Environment.NewLine + "Set curve " + (CurveCurIndex + 1).ToString() + " success!";
                        return true;
                    }
                }
            }
            // Reached for an out-of-range index or a rejected write; the number shown is the index
            // plus one, so index 0 is reported as "curve 1".
            Message = Message + System.Environment.NewLine + "Set curve " + (CurveCurIndex + 1).ToString() + " failed!";
            return false;
        }

        //测量暗或者空冲
        public async Task<bool> MeasureZero()
        {
            ushort[] ary = await _sfcMaster.SP910EXEM_MeasureZero(CurveCurIndex);
            if (ary == null)
            {
                Message = Message + System.Environment.NewLine + "Curve " + (CurveCurIndex + 1).ToString() + " zero failed!";
                return false;
            }
            Message = Message + System.Environment.NewLine + "Curve " + (CurveCurIndex + 1).ToString() + " zero success!";
            Message = Message + System.Environment.NewLine + "Dark: " + ary[0].ToString() + ", AD: " + ary[1].ToString();
            return true;
        }
        //测量溶液
        public async Task<bool> MeasureRead()
        {
            ushort[] ary = await _sfcMaster.SP910EXEM_MeasureRead(CurveCurIndex);
            if (ary == null)
            {
                Message = Message + System.Environment.NewLine + "Curve " + (CurveCurIndex + 1).ToString() + " read failed!";
                return false;
            }
            Message = Message + System.Environment.NewLine + "Curve " + (CurveCurIndex + 1).ToString() + " read success!";
            Message = Message + System.Environment.NewLine + "Dark: " + ary[0].ToString() + ", AD: " + ary[1].ToString();
            return true;
        }

        /// <summary>
        /// Returns false without a log entry when no master is available.
        /// </summary>
        public async Task<bool> GetGarlaviaPN()
        {
            if (_sfcMaster == null)
            {
                return false;
            }
            // The result replaces bGarlaviaPN, so a failed read leaves the field null.
            bGarlaviaPN = await _sfcMaster.SP910EXEM_GetGarlaviaPN();
            if (bGarlaviaPN == null)
            {
                Message = Message + System.Environment.NewLine + "Get PN of Garlavia failed!";
                return false;
            }
            GarlaviaPN = ModbusUtility.ConvertCharToString(bGarlaviaPN);
            Message = Message + System.Environment.NewLine + "Get PN of Garlavia success!";
            return true;
        }
        /// <summary>
        /// para picks one of three fixed part numbers, 1 to 3. int.Parse runs before any check, so
        /// non-numeric text throws instead of being logged, while other numbers and a missing
        /// master log a failure and return false.
        /// </summary>
        public async Task<bool> SetGarlaviaPN(string para)
        {
            int setting = int.Parse(para);
            if (_sfcMaster == null)
            {
                Message = Message + System.Environment.NewLine + "Set PN of Garlavia failed!";
                return false;
            }
            if ((setting < 1) || (setting > 3))
            {
                Message = Message + System.Environment.NewLine + "Set PN of Garlavia failed!";
                return false;
            }

            // GarlaviaPN changes before the device write, so the form shows the new part number
            // even when the device rejects it.
            if (setting == 1)
            {
                GarlaviaPN = "LPV449.97.01002";
            }
            else if (setting == 2)
            {
                GarlaviaPN = "LPV449.98.01002";
            }
            else if (setting == 3)
            {
                GarlaviaPN = "LPV449.99.00002";
            }

            // The buffer length comes from the master, so the chosen string is converted to
            // exactly that many chars before being sent.
            bGarlaviaPN = ModbusUtility.ConvertStringToChar(GarlaviaPN, (int)_sfcMaster.SP910EXEM_GetGarlaviaPNLen());
            if (!await _sfcMaster.SP910EXEM_SetGarlaviaPN(bGarlaviaPN))
            {
                Message = Message + System.Environment.NewLine + "Set PN of Garlavia failed!";
                return false;
            }
            Message = Message + System.Environment.NewLine + "Set PN of Garlavia success!";
            return true;
        }
    }
}
