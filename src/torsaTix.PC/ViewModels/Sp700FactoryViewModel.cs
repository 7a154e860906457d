/*
 * Reads, edits and writes the parameter blocks of an SP700-family instrument over Modbus RTU for a
 * factory tab, in system, PTSA, conductivity, temperature, pH/ORP, fluorescein and colorimetry
 * sections. The constructor binds each ReactiveCommand to one async handler, and each handler
 * talks to the device through the one SP700ModbusRtuMaster in _sfcMaster, then appends result
 * lines to the shared Message log. Read handlers copy a device block into bindable properties and
 * write handlers rebuild a block from those properties, so an edit reaches the device only when
 * the matching write command runs. OnLoaded does the first full read once per instance.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using ReactiveUI.Legacy;
using MvvmCross.Plugin.Messenger;
using System.IO.Compression;
using Windows.Data.Json;
using System.IO;
using System.Windows;
using CsvHelper;
using CsvHelper.Configuration;
using synetoTemperatureCal;
using torsaTix.Modbus;
using Splat;
using MvvmDialogs;
using torsaTix.Model;
using Modbus.Utility;

namespace torsaTix.PC.ViewModels
{
    class Sp700FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        /// <summary>
        /// The device-specific master, taken from the base class's ModbusRtuMaster with an as-cast
        /// in the constructor, so it is null when the base holds another master type. The Get
        /// handlers, ReadTemperature, SetWorkStatus and RebootBTLEModel test for null and return
        /// early.
        /// </summary>
        SP700ModbusRtuMaster _sfcMaster;
        public ModbusRtuDevice Sp910ModbusDevice;
        /// <summary>
        /// Product id given to the constructor, which overwrites this initial SP700.
        /// GetpHORPParameters and SetpHORPParameters use it to choose between the SP710 and SP700
        /// pH/ORP layouts and scaling. OnLoaded and SetFactoryDefault test the base class's
        /// ProductId instead.
        /// </summary>
        ProductId SPId = ProductId.SP700;
        /// <summary>
        /// Set by the first OnLoaded call, so the full device read runs once per instance even if
        /// the view raises its loaded event again.
        /// </summary>
        bool _loaded;
        string _message;
        /// <summary>
        /// Running log shown on the tab. Every handler appends to it with a leading newline and
        /// none clears it, so each result adds one or more lines and the text keeps growing for the
        /// life of the view model.
        /// </summary>
        public string Message
        {
            get { return _message; }
            set
            {
                // The ordinal comparison raises PropertyChanged for any change in characters or
                // case. Assigning an identical string raises nothing. The other string properties
                // in this class follow the same pattern.
                if (!string.Equals(_message, value, StringComparison.Ordinal))
                {
                    _message = value;
                    RaisePropertyChanged(() => Message);
                }
            }
        }

        int _tableindex = 0;
        /// <summary>
        /// Selected sub-tab. The constructor sets it to 1 for an SP710 and to 0 for every other
        /// product id, together with the pHORP700/pHORP710 visibility pair.
        /// </summary>
        public int TableIndex
        {
            get { return _tableindex; }
            set
            {
                // An unchanged value returns early, so no redundant PropertyChanged is raised. The
                // numeric and Visibility properties below use the same guard, and for float
                // properties the comparison is exact.
                if (_tableindex == value)
                    return;

                _tableindex = value;
                RaisePropertyChanged(() => TableIndex);
            }
        }


        #region System
        string _workstatus;
        /// <summary>
        /// Text of the device's work mode. GetWorkStatus stores the device reply as it comes.
        /// SetWorkStatus replaces it with its own factory or user label, and only after an exact
        /// "OK!" reply.
        /// </summary>
        public string WorkStatus
        {
            get { return _workstatus; }
            set
            {
                if (!string.Equals(_workstatus, value, StringComparison.Ordinal))
                {
                    _workstatus = value;
                    RaisePropertyChanged(() => WorkStatus);
                }
            }
        }

        ReactiveCommand _SetWorkStatusCommand;
        /// <summary>
        /// Created with CreateFromTask&lt;string&gt;, so the command parameter supplied by the view
        /// is the mode string that SetWorkStatus sends and compares against "factory".
        /// </summary>
        public ReactiveCommand SetWorkStatusCommand
        {
            get { return _SetWorkStatusCommand; }
            set
            {
                if (Equals(_SetWorkStatusCommand, value)) return;
                _SetWorkStatusCommand = value;
                RaisePropertyChanged(() => SetWorkStatusCommand);
            }
        }

        ReactiveCommand _GetWorkStatusCommand;
        public ReactiveCommand GetWorkStatusCommand
        {
            get { return _GetWorkStatusCommand; }
            set
            {
                if (Equals(_GetWorkStatusCommand, value)) return;
                _GetWorkStatusCommand = value;
                RaisePropertyChanged(() => GetWorkStatusCommand);
            }
        }


        ReactiveCommand _SysSetSerialCommand;
        /// <summary>
        /// Sends SysSerial as currently edited. No read-back follows, so the shown serial is the
        /// edited text and not a value confirmed by the device.
        /// </summary>
        public ReactiveCommand SysSetSerialCommand
        {
            get { return _SysSetSerialCommand; }
            set
            {
                if (Equals(_SysSetSerialCommand, value)) return;
                _SysSetSerialCommand = value;
                RaisePropertyChanged(() => SysSetSerialCommand);
            }
        }

        ReactiveCommand _SysSetHardVersionCommand;
        public ReactiveCommand SysSetHardVersionCommand
        {
            get { return _SysSetHardVersionCommand; }
            set
            {
                if (Equals(_SysSetHardVersionCommand, value)) return;
                _SysSetHardVersionCommand = value;
                RaisePropertyChanged(() => SysSetHardVersionCommand);
            }
        }

        ReactiveCommand _SysSetDeviceNameCommand;
        public ReactiveCommand SysSetDeviceNameCommand
        {
            get { return _SysSetDeviceNameCommand; }
            set
            {
                if (Equals(_SysSetDeviceNameCommand, value)) return;
                _SysSetDeviceNameCommand = value;
                RaisePropertyChanged(() => SysSetDeviceNameCommand);
            }
        }

        ReactiveCommand _SysReadCommand;
        public ReactiveCommand SysReadCommand
        {
            get { return _SysReadCommand; }
            set
            {
                if (Equals(_SysReadCommand, value)) return;
                _SysReadCommand = value;
                RaisePropertyChanged(() => SysReadCommand);
            }
        }

        ReactiveCommand _SysFactoryDefaultCommand;
        /// <summary>
        /// Runs SetFactoryDefault. After an exact "success" reply it reloads the work status and
        /// the parameter sections from the device.
        /// </summary>
        public ReactiveCommand SysFactoryDefaultCommand
        {
            get { return _SysFactoryDefaultCommand; }
            set
            {
                if (Equals(_SysFactoryDefaultCommand, value)) return;
                _SysFactoryDefaultCommand = value;
                RaisePropertyChanged(() => SysFactoryDefaultCommand);
            }
        }

        ReactiveCommand _SetPowerOffTimeCommand;
        /// <summary>
        /// Sends PowerOffTime as it stands in the property. The device's reply text is logged and
        /// nothing is read back.
        /// </summary>
        public ReactiveCommand SetPowerOffTimeCommand
        {
            get { return _SetPowerOffTimeCommand; }
            set
            {
                if (Equals(_SetPowerOffTimeCommand, value)) return;
                _SetPowerOffTimeCommand = value;
                RaisePropertyChanged(() => SetPowerOffTimeCommand);
            }
        }

        ReactiveCommand _SetScreenOffTimeCommand;
        /// <summary>
        /// Sends ScreenOffTime as it stands. Like the power-off command, it logs the reply text
        /// without reading back.
        /// </summary>
        public ReactiveCommand SetScreenOffTimeCommand
        {
            get { return _SetScreenOffTimeCommand; }
            set
            {
                if (Equals(_SetScreenOffTimeCommand, value)) return;
                _SetScreenOffTimeCommand = value;
                RaisePropertyChanged(() => SetScreenOffTimeCommand);
            }
        }


        ReactiveCommand _SetSP700NormalCommand;
        /// <summary>
        /// This and the next seven PN commands each call a small wrapper that passes one fixed
        /// product number to SetPNNumber. On success SetPNNumber re-reads the system block, so
        /// IsSP700Enable and IsSP700BEnable follow the new number.
        /// </summary>
        public ReactiveCommand SetSP700NormalCommand
        {
            get { return _SetSP700NormalCommand; }
            set
            {
                if (Equals(_SetSP700NormalCommand, value)) return;
                _SetSP700NormalCommand = value;
                RaisePropertyChanged(() => SetSP700NormalCommand);
            }
        }

        ReactiveCommand _SetSP700PriviTroCommand;
        public ReactiveCommand SetSP700PriviTroCommand
        {
            get { return _SetSP700PriviTroCommand; }
            set
            {
                if (Equals(_SetSP700PriviTroCommand, value)) return;
                _SetSP700PriviTroCommand = value;
                RaisePropertyChanged(() => SetSP700PriviTroCommand);
            }
        }

        ReactiveCommand _SetSP700CRESTCommand;
        public ReactiveCommand SetSP700CRESTCommand
        {
            get { return _SetSP700CRESTCommand; }
            set
            {
                if (Equals(_SetSP700CRESTCommand, value)) return;
                _SetSP700CRESTCommand = value;
                RaisePropertyChanged(() => SetSP700CRESTCommand);
            }
        }

        ReactiveCommand _SetSP700DrasaNixCommand;
        public ReactiveCommand SetSP700DrasaNixCommand
        {
            get { return _SetSP700DrasaNixCommand; }
            set
            {
                if (Equals(_SetSP700DrasaNixCommand, value)) return;
                _SetSP700DrasaNixCommand = value;
                RaisePropertyChanged(() => SetSP700DrasaNixCommand);
            }
        }

        ReactiveCommand _SetSP700USCommand;
        public ReactiveCommand SetSP700USCommand
        {
            get { return _SetSP700USCommand; }
            set
            {
                if (Equals(_SetSP700USCommand, value)) return;
                _SetSP700USCommand = value;
                RaisePropertyChanged(() => SetSP700USCommand);
            }
        }

        ReactiveCommand _SetSP700BNormalCommand;
        /// <summary>
        /// The three SP700B PN commands work the same way as the SP700 ones above. Only the number
        /// passed to SetPNNumber differs.
        /// </summary>
        public ReactiveCommand SetSP700BNormalCommand
        {
            get { return _SetSP700BNormalCommand; }
            set
            {
                if (Equals(_SetSP700BNormalCommand, value)) return;
                _SetSP700BNormalCommand = value;
                RaisePropertyChanged(() => SetSP700BNormalCommand);
            }
        }

        ReactiveCommand _SetSP700BPriviTroCommand;
        public ReactiveCommand SetSP700BPriviTroCommand
        {
            get { return _SetSP700BPriviTroCommand; }
            set
            {
                if (Equals(_SetSP700BPriviTroCommand, value)) return;
                _SetSP700BPriviTroCommand = value;
                RaisePropertyChanged(() => SetSP700BPriviTroCommand);
            }
        }

        ReactiveCommand _SetSP700BUSCommand;
        public ReactiveCommand SetSP700BUSCommand
        {
            get { return _SetSP700BUSCommand; }
            set
            {
                if (Equals(_SetSP700BUSCommand, value)) return;
                _SetSP700BUSCommand = value;
                RaisePropertyChanged(() => SetSP700BUSCommand);
            }
        }


        ReactiveCommand _SysRestartBTLECommand;
        /// <summary>
        /// Runs RebootBTLEModel. Success adds a line asking the operator to wait a few seconds.
        /// </summary>
        public ReactiveCommand SysRestartBTLECommand
        {
            get { return _SysRestartBTLECommand; }
            set
            {
                if (Equals(_SysRestartBTLECommand, value)) return;
                _SysRestartBTLECommand = value;
                RaisePropertyChanged(() => SysRestartBTLECommand);
            }
        }

        uint _sysProductNumber;
        /// <summary>
        /// Product number from the system block. GetSystemParameters casts it to ProductId to
        /// decide which PN button group is enabled.
        /// </summary>
        public uint SysProductNumber
        {
            get { return _sysProductNumber; }
            set
            {
                if (_sysProductNumber == value)
                    return;

                _sysProductNumber = value;
                RaisePropertyChanged(() => SysProductNumber);
            }
        }

        string _sysDeviceName;
        /// <summary>
        /// The device field is a char array, and GetSystemParameters cuts it at the first '\0'
        /// before storing it here. SetSystemDeviceName sends this string back.
        /// </summary>
        public string SysDeviceName
        {
            get { return _sysDeviceName; }
            set
            {
                if (!string.Equals(_sysDeviceName, value, StringComparison.Ordinal))
                {
                    _sysDeviceName = value;
                    RaisePropertyChanged(() => SysDeviceName);
                }
            }
        }

        string _sysSerial;
        /// <summary>
        /// Filled the same way as SysDeviceName. It is written by SetSystemSerial and also printed
        /// as SN by GetCondTestData.
        /// </summary>
        public string SysSerial
        {
            get { return _sysSerial; }
            set
            {
                if (!string.Equals(_sysSerial, value, StringComparison.Ordinal))
                {
                    _sysSerial = value;
                    RaisePropertyChanged(() => SysSerial);
                }
            }
        }

        string _sysHardVersion;
        /// <summary>
        /// Filled from the HardVersion char array, cut at the first '\0'. SetSystemHardversion
        /// sends the edited text.
        /// </summary>
        public string SysHardVersion
        {
            get { return _sysHardVersion; }
            set
            {
                if (!string.Equals(_sysHardVersion, value, StringComparison.Ordinal))
                {
                    _sysHardVersion = value;
                    RaisePropertyChanged(() => SysHardVersion);
                }
            }
        }

        string _sysSoftVersion;
        /// <summary>
        /// No handler here writes this value back. It is only filled from the system block's
        /// SoftVersion array.
        /// </summary>
        public string SysSoftVersion
        {
            get { return _sysSoftVersion; }
            set
            {
                if (!string.Equals(_sysSoftVersion, value, StringComparison.Ordinal))
                {
                    _sysSoftVersion = value;
                    RaisePropertyChanged(() => SysSoftVersion);
                }
            }
        }

        /// <summary>
        /// Reserved words of the system block. GetSystemParameters copies para.Rsv.Length entries
        /// into these seven slots.
        /// </summary>
        public ushort[] SysRsv = new ushort[7];

        /// <summary>
        /// The four status words of the system block, shown as raw numbers. They use the base
        /// class's SetProperty helper instead of the hand-written setter used by the other
        /// properties.
        /// </summary>
        ushort _sysRunStatus, _sysCommStatus, _sysCalibStatus, _sysConfigStatus;
        public ushort SysRunStatus { get => _sysRunStatus; set => SetProperty(ref _sysRunStatus, value); }
        public ushort SysCommStatus { get => _sysCommStatus; set => SetProperty(ref _sysCommStatus, value); }
        public ushort SysCalibStatus { get => _sysCalibStatus; set => SetProperty(ref _sysCalibStatus, value); }
        public ushort SysConfigStatus { get => _sysConfigStatus; set => SetProperty(ref _sysConfigStatus, value); }
        /// <summary>
        /// Plain field copied from the system block. It is not a notifying property, so bound views
        /// are not told when it changes.
        /// </summary>
        public ushort SysIsBrarelia = 0;

        ushort _powerOffTime;
        /// <summary>
        /// Filled by GetSystemParameters from GetPowerOffTimeAsync. A reply of 0 counts as a failed
        /// read and leaves this and ScreenOffTime unchanged.
        /// </summary>
        public ushort PowerOffTime
        {
            get { return _powerOffTime; }
            set
            {
                if (_powerOffTime == value)
                    return;

                _powerOffTime = value;
                RaisePropertyChanged(() => PowerOffTime);
            }
        }

        ushort _screenOffTime;
        /// <summary>
        /// Filled only after a non-zero power-off time has been read. A screen-off reply of 0
        /// leaves the previous value.
        /// </summary>
        public ushort ScreenOffTime
        {
            get { return _screenOffTime; }
            set
            {
                if (_screenOffTime == value)
                    return;

                _screenOffTime = value;
                RaisePropertyChanged(() => ScreenOffTime);
            }
        }

        bool _isSP700;
        /// <summary>
        /// True only when the product number is in the SP700 family and is not SP700CT. This and
        /// IsSP700BEnable are never both true, and both are false for any other product number.
        /// </summary>
        public bool IsSP700Enable
        {
            get { return _isSP700; }
            set
            {
                if (_isSP700 == value)
                    return;

                _isSP700 = value;
                RaisePropertyChanged(() => IsSP700Enable);
            }
        }


        bool _isSP700B;
        /// <summary>
        /// True only for numbers that ProductIdExtension.IsSP700B accepts and that did not already
        /// match the SP700 branch.
        /// </summary>
        public bool IsSP700BEnable
        {
            get { return _isSP700B; }
            set
            {
                if (_isSP700B == value)
                    return;

                _isSP700B = value;
                RaisePropertyChanged(() => IsSP700BEnable);
            }
        }
        #endregion

        #region PTSA
        // Ptsa t1测试
        float _ptsat1start;           // 测试t1起始值
        float _ptsat1step;           // 测试t1步进值
        float _ptsat1max;               // 测试t1最大值
        /// <summary>
        /// Lower bound of the t1 search. PtsaAutoSetT1 stops stepping once t1 falls below it.
        /// </summary>
        float _ptsat1min;
        float _ptsaEndPointMax;       // T1扫描验收，终点最大值
        float _ptsaEndPointMin;       // T1扫描验收，终点最小值

        /// <summary>
        /// These six search settings are used only by PtsaAutoSetT1 on the PC side. The constructor
        /// seeds them, and no handler reads them from or writes them to the device.
        /// </summary>
        public float Ptsat1Start
        {
            get { return _ptsat1start; }
            set
            {
                if (_ptsat1start == value)
                    return;

                _ptsat1start = value;
                RaisePropertyChanged(() => Ptsat1Start);
            }
        }

        public float Ptsat1Step
        {
            get { return _ptsat1step; }
            set
            {
                if (_ptsat1step == value)
                    return;

                _ptsat1step = value;
                RaisePropertyChanged(() => Ptsat1Step);
            }
        }

        public float Ptsat1Max
        {
            get { return _ptsat1max; }
            set
            {
                if (_ptsat1max == value)
                    return;

                _ptsat1max = value;
                RaisePropertyChanged(() => Ptsat1Max);
            }
        }

        public float Ptsat1Min
        {
            get { return _ptsat1min; }
            set
            {
                if (_ptsat1min == value)
                    return;

                _ptsat1min = value;
                RaisePropertyChanged(() => Ptsat1Min);
            }
        }

        public float PtsaEndPointMax
        {
            get { return _ptsaEndPointMax; }
            set
            {
                if (_ptsaEndPointMax == value)
                    return;

                _ptsaEndPointMax = value;
                RaisePropertyChanged(() => PtsaEndPointMax);
            }
        }

        public float PtsaEndPointMin
        {
            get { return _ptsaEndPointMin; }
            set
            {
                if (_ptsaEndPointMin == value)
                    return;

                _ptsaEndPointMin = value;
                RaisePropertyChanged(() => PtsaEndPointMin);
            }
        }

        ReactiveCommand _PtsaT1AutoSetCommand;
        /// <summary>
        /// Runs PtsaAutoSetT1, which writes the whole PTSA block once for every trial t1 value.
        /// </summary>
        public ReactiveCommand PtsaT1AutoSetCommand
        {
            get { return _PtsaT1AutoSetCommand; }
            set
            {
                if (Equals(_PtsaT1AutoSetCommand, value)) return;
                _PtsaT1AutoSetCommand = value;
                RaisePropertyChanged(() => PtsaT1AutoSetCommand);
            }
        }

        ReactiveCommand _PtsaReadCommand;
        /// <summary>
        /// In CreateFromTask&lt;bool&gt;, the type argument is the handler's bool result, not a
        /// command parameter. PtsaWriteCommand and TemperatureReadCommand are built the same way.
        /// </summary>
        public ReactiveCommand PtsaReadCommand
        {
            get { return _PtsaReadCommand; }
            set
            {
                if (Equals(_PtsaReadCommand, value)) return;
                _PtsaReadCommand = value;
                RaisePropertyChanged(() => PtsaReadCommand);
            }
        }

        ReactiveCommand _PtsaWriteCommand;
        /// <summary>
        /// Sends the PTSA block built from the cached last read plus the current properties. It
        /// does not re-read afterwards.
        /// </summary>
        public ReactiveCommand PtsaWriteCommand
        {
            get { return _PtsaWriteCommand; }
            set
            {
                if (Equals(_PtsaWriteCommand, value)) return;
                _PtsaWriteCommand = value;
                RaisePropertyChanged(() => PtsaWriteCommand);
            }
        }

        ReactiveCommand _PtsaAutoCurrentCommand;
        /// <summary>
        /// Runs PtsaAutoCurrent. The current properties are not refreshed afterwards.
        /// </summary>
        public ReactiveCommand PtsaAutoCurrentCommand
        {
            get { return _PtsaAutoCurrentCommand; }
            set
            {
                if (Equals(_PtsaAutoCurrentCommand, value)) return;
                _PtsaAutoCurrentCommand = value;
                RaisePropertyChanged(() => PtsaAutoCurrentCommand);
            }
        }

        ReactiveCommand _PtsaReadAdCommand;
        /// <summary>
        /// Runs PtsaReadAD, which logs fresh dark and AD readings beside the currents from the last
        /// parameter read.
        /// </summary>
        public ReactiveCommand PtsaReadAdCommand
        {
            get { return _PtsaReadAdCommand; }
            set
            {
                if (Equals(_PtsaReadAdCommand, value)) return;
                _PtsaReadAdCommand = value;
                RaisePropertyChanged(() => PtsaReadAdCommand);
            }
        }

        ReactiveCommand _PtsaAdvCalCommand;
        /// <summary>
        /// Measures one calibration point per run. PtsaAdvCalNum is the index of the next point and
        /// wraps to 0 after 9.
        /// </summary>
        public ReactiveCommand PtsaAdvCalCommand
        {
            get { return _PtsaAdvCalCommand; }
            set
            {
                if (Equals(_PtsaAdvCalCommand, value)) return;
                _PtsaAdvCalCommand = value;
                RaisePropertyChanged(() => PtsaAdvCalCommand);
            }
        }

        ReactiveCommand _PtsaAdvCalReadCommand;
        /// <summary>
        /// Only prints and stores the calibration words; it performs no fit.
        /// </summary>
        public ReactiveCommand PtsaAdvCalReadCommand
        {
            get { return _PtsaAdvCalReadCommand; }
            set
            {
                if (Equals(_PtsaAdvCalReadCommand, value)) return;
                _PtsaAdvCalReadCommand = value;
                RaisePropertyChanged(() => PtsaAdvCalReadCommand);
            }
        }

        ReactiveCommand _PtsaAdvCaculateCommand;
        /// <summary>
        /// Re-reads the stored points and fits them. PtsaAdvWriteEnable becomes true only when the
        /// fit's residual is in [0, 100).
        /// </summary>
        public ReactiveCommand PtsaAdvCaculateCommand
        {
            get { return _PtsaAdvCaculateCommand; }
            set
            {
                if (Equals(_PtsaAdvCaculateCommand, value)) return;
                _PtsaAdvCaculateCommand = value;
                RaisePropertyChanged(() => PtsaAdvCaculateCommand);
            }
        }

        ReactiveCommand _PtsaAdvCalWriteCommand;
        /// <summary>
        /// Copies the last accepted fit into the live PTSA properties, writes the block and reads
        /// it back.
        /// </summary>
        public ReactiveCommand PtsaAdvCalWriteCommand
        {
            get { return _PtsaAdvCalWriteCommand; }
            set
            {
                if (Equals(_PtsaAdvCalWriteCommand, value)) return;
                _PtsaAdvCalWriteCommand = value;
                RaisePropertyChanged(() => PtsaAdvCalWriteCommand);
            }
        }

        ReactiveCommand _Ptsa2ReadCommand;
        public ReactiveCommand Ptsa2ReadCommand
        {
            get { return _Ptsa2ReadCommand; }
            set
            {
                if (Equals(_Ptsa2ReadCommand, value)) return;
                _Ptsa2ReadCommand = value;
                RaisePropertyChanged(() => Ptsa2ReadCommand);
            }
        }

        ReactiveCommand _Ptsa2WriteCommand;
        public ReactiveCommand Ptsa2WriteCommand
        {
            get { return _Ptsa2WriteCommand; }
            set
            {
                if (Equals(_Ptsa2WriteCommand, value)) return;
                _Ptsa2WriteCommand = value;
                RaisePropertyChanged(() => Ptsa2WriteCommand);
            }
        }

        ushort _ptsaAdvCalNum;
        /// <summary>
        /// Index of the next advanced-calibration point, from 0 to 9. OnLoaded resets it to 0, and
        /// PtsaAdvCal advances it only after a "success" reply.
        /// </summary>
        public ushort PtsaAdvCalNum
        {
            get { return _ptsaAdvCalNum; }
            set
            {
                if (_ptsaAdvCalNum == value)
                    return;

                _ptsaAdvCalNum = value;
                RaisePropertyChanged(() => PtsaAdvCalNum);
            }
        }

        bool _ptsaAdvWriteEnable;
        /// <summary>
        /// Gate for the advanced-calibration write. OnLoaded clears it, and only PtsaAdvCalCaculate
        /// sets it: true for an accepted fit, false otherwise.
        /// </summary>
        public bool PtsaAdvWriteEnable
        {
            get { return _ptsaAdvWriteEnable; }
            set
            {
                if (_ptsaAdvWriteEnable == value)
                    return;

                _ptsaAdvWriteEnable = value;
                RaisePropertyChanged(() => PtsaAdvWriteEnable);
            }
        }

        float _ptsaSlope;
        /// <summary>
        /// Maps to the block's f1 field. PtsaAdvCalWrite overwrites it with the fitted slope before
        /// writing.
        /// </summary>
        public float PtsaSlope
        {
            get { return _ptsaSlope; }
            set
            {
                if (_ptsaSlope == value)
                    return;

                _ptsaSlope = value;
                RaisePropertyChanged(() => PtsaSlope);
            }
        }

        float _ptsaT1;
        /// <summary>
        /// Maps to the block's t1 field. PtsaAutoSetT1 stores each trial value here because
        /// SetPtsaParameters builds the block from the properties.
        /// </summary>
        public float PtsaT1
        {
            get { return _ptsaT1; }
            set
            {
                if (_ptsaT1 == value)
                    return;

                _ptsaT1 = value;
                RaisePropertyChanged(() => PtsaT1);
            }
        }

        float _ptsaT2;
        /// <summary>
        /// Maps to the block's t2 field. It is changed only by a read or by PtsaAdvCalWrite.
        /// </summary>
        public float PtsaT2
        {
            get { return _ptsaT2; }
            set
            {
                if (_ptsaT2 == value)
                    return;

                _ptsaT2 = value;
                RaisePropertyChanged(() => PtsaT2);
            }
        }

        /// <summary>
        /// Results of the last accepted fit. They stay 0 until PtsaAdvCalCaculate gets a residual
        /// in [0, 100), and a rejected fit keeps the previous values.
        /// </summary>
        public float PtsaAdvT1 = 0;
        public float PtsaAdvT2 = 0;
        public float PtsaAdvSlope = 0;

        /// <summary>
        /// Forty raw words read back from the device, printed as rows of four (T365, S365, T420,
        /// S420). Forty words give ten rows, the same count as PtsaAdvCalNum's cycle, and both read
        /// handlers fill all 40 entries.
        /// </summary>
        public ushort[] PtsaAdvCalData = new ushort[40];
        public ushort[] PtsaRsv = new ushort[8];
        public byte[] Rsv = new byte[4];

        ushort _ptsaT365Di;
        /// <summary>
        /// This and the next three properties are the four channels' Di values from the PTSA block.
        /// PtsaReadCalZeroValue prints new readings under the same column names, but those reach
        /// these properties only through a later GetPtsaParameters.
        /// </summary>
        public ushort PtsaT365Di
        {
            get { return _ptsaT365Di; }
            set
            {
                if (_ptsaT365Di == value)
                    return;

                _ptsaT365Di = value;
                RaisePropertyChanged(() => PtsaT365Di);
            }
        }

        ushort _ptsaS365Di;
        public ushort PtsaS365Di
        {
            get { return _ptsaS365Di; }
            set
            {
                if (_ptsaS365Di == value)
                    return;

                _ptsaS365Di = value;
                RaisePropertyChanged(() => PtsaS365Di);
            }
        }

        ushort _ptsaT420Di;
        public ushort PtsaT420Di
        {
            get { return _ptsaT420Di; }
            set
            {
                if (_ptsaT420Di == value)
                    return;

                _ptsaT420Di = value;
                RaisePropertyChanged(() => PtsaT420Di);
            }
        }

        ushort _ptsaS420Di;
        public ushort PtsaS420Di
        {
            get { return _ptsaS420Di; }
            set
            {
                if (_ptsaS420Di == value)
                    return;

                _ptsaS420Di = value;
                RaisePropertyChanged(() => PtsaS420Di);
            }
        }

        ushort _ptsacT365;
        /// <summary>
        /// This and the next three properties are the channel values that PtsaReadAD prints in its
        /// Current column. They come from the last parameter read, not from the AD reply.
        /// </summary>
        public ushort PtsacT365
        {
            get { return _ptsacT365; }
            set
            {
                if (_ptsacT365 == value)
                    return;

                _ptsacT365 = value;
                RaisePropertyChanged(() => PtsacT365);
            }
        }

        ushort _ptsacS365;
        public ushort PtsacS365
        {
            get { return _ptsacS365; }
            set
            {
                if (_ptsacS365 == value)
                    return;

                _ptsacS365 = value;
                RaisePropertyChanged(() => PtsacS365);
            }
        }

        ushort _ptsacT420;
        public ushort PtsacT420
        {
            get { return _ptsacT420; }
            set
            {
                if (_ptsacT420 == value)
                    return;

                _ptsacT420 = value;
                RaisePropertyChanged(() => PtsacT420);
            }
        }

        ushort _ptsacS420;
        public ushort PtsacS420
        {
            get { return _ptsacS420; }
            set
            {
                if (_ptsacS420 == value)
                    return;

                _ptsacS420 = value;
                RaisePropertyChanged(() => PtsacS420);
            }
        }

        ushort _ptsaSolution;
        /// <summary>
        /// Maps to the block's Solution field and is sent back unchanged unless edited.
        /// </summary>
        public ushort PtsaSolution
        {
            get { return _ptsaSolution; }
            set
            {
                if (_ptsaSolution == value)
                    return;

                _ptsaSolution = value;
                RaisePropertyChanged(() => PtsaSolution);
            }
        }

        float _ptsaMinValue;
        /// <summary>
        /// PtsaMinValue and PtsaMaxValue map to the block's MinRange and MaxRange.
        /// </summary>
        public float PtsaMinValue
        {
            get { return _ptsaMinValue; }
            set
            {
                if (_ptsaMinValue == value)
                    return;

                _ptsaMinValue = value;
                RaisePropertyChanged(() => PtsaMinValue);
            }
        }

        float _ptsaMaxValue;
        public float PtsaMaxValue
        {
            get { return _ptsaMaxValue; }
            set
            {
                if (_ptsaMaxValue == value)
                    return;

                _ptsaMaxValue = value;
                RaisePropertyChanged(() => PtsaMaxValue);
            }
        }

        float _ptsaColorThreshold;
        /// <summary>
        /// The color and turbidity thresholds map to the block's ColorThreshold and TurbThreshold
        /// fields.
        /// </summary>
        public float PtsaColorThreshold
        {
            get { return _ptsaColorThreshold; }
            set
            {
                if (_ptsaColorThreshold == value)
                    return;

                _ptsaColorThreshold = value;
                RaisePropertyChanged(() => PtsaColorThreshold);
            }
        }

        float _ptsaTurbThreshold;
        public float PtsaTurbThreshold
        {
            get { return _ptsaTurbThreshold; }
            set
            {
                if (_ptsaTurbThreshold == value)
                    return;

                _ptsaTurbThreshold = value;
                RaisePropertyChanged(() => PtsaTurbThreshold);
            }
        }

        string _ptsaProductName;
        /// <summary>
        /// The block's Name field. On read it is cut at the first '\0'; on write it is NUL-padded
        /// or truncated to the block's char array length.
        /// </summary>
        public string PtsaProductName
        {
            get { return _ptsaProductName; }
            set
            {
                if (!string.Equals(_ptsaProductName, value, StringComparison.Ordinal))
                {
                    _ptsaProductName = value;
                    RaisePropertyChanged(() => PtsaProductName);
                }
            }
        }

        float _ptsaRatio;
        /// <summary>
        /// Backed by _ptsaRatio and mapped to the block's Ratio field.
        /// </summary>
        public float PtsaProductFactor
        {
            get { return _ptsaRatio; }
            set
            {
                if (_ptsaRatio == value)
                    return;

                _ptsaRatio = value;
                RaisePropertyChanged(() => PtsaProductFactor);
            }
        }

        ReactiveCommand _PtsaMeasureCommand;
        /// <summary>
        /// Runs PtsaReadValue. Status bits are logged one line each, and the value is printed even
        /// when a bit is set.
        /// </summary>
        public ReactiveCommand PtsaMeasureCommand
        {
            get { return _PtsaMeasureCommand; }
            set
            {
                if (Equals(_PtsaMeasureCommand, value)) return;
                _PtsaMeasureCommand = value;
                RaisePropertyChanged(() => PtsaMeasureCommand);
            }
        }

        ReactiveCommand _PtsaCalZeroCommand;
        /// <summary>
        /// Runs PtsaReadCalZeroValue, which logs the four channel readings and leaves the
        /// properties unchanged.
        /// </summary>
        public ReactiveCommand PtsaCalZeroCommand
        {
            get { return _PtsaCalZeroCommand; }
            set
            {
                if (Equals(_PtsaCalZeroCommand, value)) return;
                _PtsaCalZeroCommand = value;
                RaisePropertyChanged(() => PtsaCalZeroCommand);
            }
        }

        ReactiveCommand _PtsaSetCalSolutionCommand;
        /// <summary>
        /// Sends PtsaCalSolution on its own. The calibration on that solution is the separate
        /// PtsaReadCalSolutionCommand.
        /// </summary>
        public ReactiveCommand PtsaSetCalSolutionCommand
        {
            get { return _PtsaSetCalSolutionCommand; }
            set
            {
                if (Equals(_PtsaSetCalSolutionCommand, value)) return;
                _PtsaSetCalSolutionCommand = value;
                RaisePropertyChanged(() => PtsaSetCalSolutionCommand);
            }
        }

        ReactiveCommand _PtsaReadCalSolutionCommand;
        /// <summary>
        /// Runs PtsaReadCalSolution, which re-reads the PTSA block after a zero result word.
        /// </summary>
        public ReactiveCommand PtsaReadCalSolutionCommand
        {
            get { return _PtsaReadCalSolutionCommand; }
            set
            {
                if (Equals(_PtsaReadCalSolutionCommand, value)) return;
                _PtsaReadCalSolutionCommand = value;
                RaisePropertyChanged(() => PtsaReadCalSolutionCommand);
            }
        }

        float _ptsaCalSolution;
        /// <summary>
        /// Value sent by PtsaSetCalSolution. It is not part of the PTSA parameter block filled by
        /// GetPtsaParameters.
        /// </summary>
        public float PtsaCalSolution
        {
            get { return _ptsaCalSolution; }
            set
            {
                if (_ptsaCalSolution == value)
                    return;

                _ptsaCalSolution = value;
                RaisePropertyChanged(() => PtsaCalSolution);
            }
        }
        #endregion

        #region Conductivity
        /// <summary>
        /// Reserved bytes carried through a read-modify-write. GetCondParameters stores them and
        /// SetCondParameters sends them back, so a write from this tab preserves them.
        /// </summary>
        public byte[] CondRsv = new byte[4];

        ReactiveCommand _CondReadCommand;
        /// <summary>
        /// Reads the conductivity block into the properties below.
        /// </summary>
        public ReactiveCommand CondReadCommand
        {
            get { return _CondReadCommand; }
            set
            {
                if (Equals(_CondReadCommand, value)) return;
                _CondReadCommand = value;
                RaisePropertyChanged(() => CondReadCommand);
            }
        }

        ReactiveCommand _CondWriteCommand;
        /// <summary>
        /// Sends a block rebuilt entirely from the conductivity properties and CondRsv.
        /// </summary>
        public ReactiveCommand CondWriteCommand
        {
            get { return _CondWriteCommand; }
            set
            {
                if (Equals(_CondWriteCommand, value)) return;
                _CondWriteCommand = value;
                RaisePropertyChanged(() => CondWriteCommand);
            }
        }

        ReactiveCommand _CondCalRCommand;
        /// <summary>
        /// Runs ConductivityCalResistor. A result of 0 or below is logged as a failure.
        /// </summary>
        public ReactiveCommand CondCalRCommand
        {
            get { return _CondCalRCommand; }
            set
            {
                if (Equals(_CondCalRCommand, value)) return;
                _CondCalRCommand = value;
                RaisePropertyChanged(() => CondCalRCommand);
            }
        }

        float _condRg0;
        /// <summary>
        /// CondRg0 to CondRg3 and CondSampleRx0 to CondSampleRx3 map element by element to the
        /// block's Rg and SampleRX arrays, indexes 0 to 3.
        /// </summary>
        public float CondRg0
        {
            get { return _condRg0; }
            set
            {
                if (_condRg0 == value)
                    return;

                _condRg0 = value;
                RaisePropertyChanged(() => CondRg0);
            }
        }

        float _condRg1;
        public float CondRg1
        {
            get { return _condRg1; }
            set
            {
                if (_condRg1 == value)
                    return;

                _condRg1 = value;
                RaisePropertyChanged(() => CondRg1);
            }
        }

        float _condRg2;
        public float CondRg2
        {
            get { return _condRg2; }
            set
            {
                if (_condRg2 == value)
                    return;

                _condRg2 = value;
                RaisePropertyChanged(() => CondRg2);
            }
        }

        float _condRg3;
        public float CondRg3
        {
            get { return _condRg3; }
            set
            {
                if (_condRg3 == value)
                    return;

                _condRg3 = value;
                RaisePropertyChanged(() => CondRg3);
            }
        }

        float _condSampleRx0;
        public float CondSampleRx0
        {
            get { return _condSampleRx0; }
            set
            {
                if (_condSampleRx0 == value)
                    return;

                _condSampleRx0 = value;
                RaisePropertyChanged(() => CondSampleRx0);
            }
        }

        float _condSampleRx1;
        public float CondSampleRx1
        {
            get { return _condSampleRx1; }
            set
            {
                if (_condSampleRx1 == value)
                    return;

                _condSampleRx1 = value;
                RaisePropertyChanged(() => CondSampleRx1);
            }
        }

        float _condSampleRx2;
        public float CondSampleRx2
        {
            get { return _condSampleRx2; }
            set
            {
                if (_condSampleRx2 == value)
                    return;

                _condSampleRx2 = value;
                RaisePropertyChanged(() => CondSampleRx2);
            }
        }

        float _condSampleRx3;
        public float CondSampleRx3
        {
            get { return _condSampleRx3; }
            set
            {
                if (_condSampleRx3 == value)
                    return;

                _condSampleRx3 = value;
                RaisePropertyChanged(() => CondSampleRx3);
            }
        }

        float _condTempCp;
        /// <summary>
        /// CondTempCp, CondCondK, CondIntercept, CondPowFactor and CondRmeasure map one to one to
        /// the block's fields of the same meaning.
        /// </summary>
        public float CondTempCp
        {
            get { return _condTempCp; }
            set
            {
                if (_condTempCp == value)
                    return;

                _condTempCp = value;
                RaisePropertyChanged(() => CondTempCp);
            }
        }

        float _condCondK;
        public float CondCondK
        {
            get { return _condCondK; }
            set
            {
                if (_condCondK == value)
                    return;

                _condCondK = value;
                RaisePropertyChanged(() => CondCondK);
            }
        }

        float _condIntercept;
        public float CondIntercept
        {
            get { return _condIntercept; }
            set
            {
                if (_condIntercept == value)
                    return;

                _condIntercept = value;
                RaisePropertyChanged(() => CondIntercept);
            }
        }

        float _condPowFactor;
        public float CondPowFactor
        {
            get { return _condPowFactor; }
            set
            {
                if (_condPowFactor == value)
                    return;

                _condPowFactor = value;
                RaisePropertyChanged(() => CondPowFactor);
            }
        }

        float _condRmeasure;
        /// <summary>
        /// Read from and written to the block's Rmeasure field. ConductivityCalResistor logs its
        /// own result and does not update this property.
        /// </summary>
        public float CondRmeasure
        {
            get { return _condRmeasure; }
            set
            {
                if (_condRmeasure == value)
                    return;

                _condRmeasure = value;
                RaisePropertyChanged(() => CondRmeasure);
            }
        }

        ushort _condForm;
        /// <summary>
        /// Zero-based for the view while the device field is one-based. A device value of 1 shows
        /// as 0, and a device value of 0 also shows as 0. SetCondParameters sends CondForm + 1.
        /// </summary>
        public ushort CondForm
        {
            get { return _condForm; }
            set
            {
                if (_condForm == value)
                    return;

                _condForm = value;
                RaisePropertyChanged(() => CondForm);
            }
        }

        float _condTdsFactor;
        /// <summary>
        /// Maps to the block's TdsFactor.
        /// </summary>
        public float CondTdsFactor
        {
            get { return _condTdsFactor; }
            set
            {
                if (_condTdsFactor == value)
                    return;

                _condTdsFactor = value;
                RaisePropertyChanged(() => CondTdsFactor);
            }
        }

        uint _condSolution;
        /// <summary>
        /// Maps to the block's CondSolution field. It is distinct from CondCalibSolution, which is
        /// sent by its own command.
        /// </summary>
        public uint CondSolution
        {
            get { return _condSolution; }
            set
            {
                if (_condSolution == value)
                    return;

                _condSolution = value;
                RaisePropertyChanged(() => CondSolution);
            }
        }

        uint _condUserDefineCond;
        /// <summary>
        /// Maps to the block's UserDefineCond field.
        /// </summary>
        public uint CondUserDefineCond
        {
            get { return _condUserDefineCond; }
            set
            {
                if (_condUserDefineCond == value)
                    return;

                _condUserDefineCond = value;
                RaisePropertyChanged(() => CondUserDefineCond);
            }
        }

        float _condEndingPointLimit;
        /// <summary>
        /// The two ending-point limits and their two solution words map to the block's four
        /// CondEndingPoint fields.
        /// </summary>
        public float CondEndingPointLimit
        {
            get { return _condEndingPointLimit; }
            set
            {
                if (_condEndingPointLimit == value)
                    return;

                _condEndingPointLimit = value;
                RaisePropertyChanged(() => CondEndingPointLimit);
            }
        }

        float _condEndingPointAbsLimit;
        public float CondEndingPointAbsLimit
        {
            get { return _condEndingPointAbsLimit; }
            set
            {
                if (_condEndingPointAbsLimit == value)
                    return;

                _condEndingPointAbsLimit = value;
                RaisePropertyChanged(() => CondEndingPointAbsLimit);
            }
        }

        ushort _condEndingPointLimitSolution;
        public ushort CondEndingPointLimitSolution
        {
            get { return _condEndingPointLimitSolution; }
            set
            {
                if (_condEndingPointLimitSolution == value)
                    return;

                _condEndingPointLimitSolution = value;
                RaisePropertyChanged(() => CondEndingPointLimitSolution);
            }
        }

        ushort _condEndingPointAbsLimitSolution;
        public ushort CondEndingPointAbsLimitSolution
        {
            get { return _condEndingPointAbsLimitSolution; }
            set
            {
                if (_condEndingPointAbsLimitSolution == value)
                    return;

                _condEndingPointAbsLimitSolution = value;
                RaisePropertyChanged(() => CondEndingPointAbsLimitSolution);
            }
        }

        ushort _condRList;
        public ushort CondRList
        {
            get { return _condRList; }
            set
            {
                if (_condRList == value)
                    return;

                _condRList = value;
                RaisePropertyChanged(() => CondRList);
            }
        }


        ReactiveCommand _SetCondCalibSolutionCommand;
        /// <summary>
        /// Sends CondCalibSolution; CalibrateCondCommand then runs the calibration as a separate
        /// step.
        /// </summary>
        public ReactiveCommand SetCondCalibSolutionCommand
        {
            get { return _SetCondCalibSolutionCommand; }
            set
            {
                if (Equals(_SetCondCalibSolutionCommand, value)) return;
                _SetCondCalibSolutionCommand = value;
                RaisePropertyChanged(() => SetCondCalibSolutionCommand);
            }
        }

        ReactiveCommand _CalibrateCondCommand;
        /// <summary>
        /// Runs CalibrateConductivity, which needs both result words to be 0 for success.
        /// </summary>
        public ReactiveCommand CalibrateCondCommand
        {
            get { return _CalibrateCondCommand; }
            set
            {
                if (Equals(_CalibrateCondCommand, value)) return;
                _CalibrateCondCommand = value;
                RaisePropertyChanged(() => CalibrateCondCommand);
            }
        }

        ReactiveCommand _MeasureCondCommand;
        /// <summary>
        /// Runs MeasureConductivity, which logs the float held in words 1 and 2.
        /// </summary>
        public ReactiveCommand MeasureCondCommand
        {
            get { return _MeasureCondCommand; }
            set
            {
                if (Equals(_MeasureCondCommand, value)) return;
                _MeasureCondCommand = value;
                RaisePropertyChanged(() => MeasureCondCommand);
            }
        }

        ReactiveCommand _CondTestDataCommand;
        /// <summary>
        /// Runs GetCondTestData, which prints the stored readings numbered from 1.
        /// </summary>
        public ReactiveCommand CondTestDataCommand
        {
            get { return _CondTestDataCommand; }
            set
            {
                if (Equals(_CondTestDataCommand, value)) return;
                _CondTestDataCommand = value;
                RaisePropertyChanged(() => CondTestDataCommand);
            }
        }

        float _condCalibSolution;
        /// <summary>
        /// OnLoaded seeds this with 1000, so the first SetCondCalibSolution sends 1000 unless it is
        /// edited. It is not part of the conductivity block.
        /// </summary>
        public float CondCalibSolution
        {
            get { return _condCalibSolution; }
            set
            {
                if (_condCalibSolution == value)
                    return;

                _condCalibSolution = value;
                RaisePropertyChanged(() => CondCalibSolution);
            }
        }
        #endregion

        #region Temperature
        /// <summary>
        /// Reserved bytes of the temperature block, kept between read and write.
        /// GetTemperatureParameters copies only the overlap of the two array lengths.
        /// </summary>
        public byte[] TemperatureRsv = new byte[16];

        ReactiveCommand _TemperatureReadCommand;
        /// <summary>
        /// Reads the temperature block; the &lt;bool&gt; is the handler's result type.
        /// </summary>
        public ReactiveCommand TemperatureReadCommand
        {
            get { return _TemperatureReadCommand; }
            set
            {
                if (Equals(_TemperatureReadCommand, value)) return;
                _TemperatureReadCommand = value;
                RaisePropertyChanged(() => TemperatureReadCommand);
            }
        }

        ReactiveCommand _TemperatureWriteCommand;
        /// <summary>
        /// Sends a block rebuilt from the temperature properties and TemperatureRsv.
        /// </summary>
        public ReactiveCommand TemperatureWriteCommand
        {
            get { return _TemperatureWriteCommand; }
            set
            {
                if (Equals(_TemperatureWriteCommand, value)) return;
                _TemperatureWriteCommand = value;
                RaisePropertyChanged(() => TemperatureWriteCommand);
            }
        }

        ReactiveCommand _TemperatureCalCommand;
        /// <summary>
        /// Uses a string parameter that ReadTemperature parses. 1 and 2 choose the calibration
        /// slot, and other numbers only log the reading.
        /// </summary>
        public ReactiveCommand TemperatureCalCommand
        {
            get { return _TemperatureCalCommand; }
            set
            {
                if (Equals(_TemperatureCalCommand, value)) return;
                _TemperatureCalCommand = value;
                RaisePropertyChanged(() => TemperatureCalCommand);
            }
        }

        ReactiveCommand _TemperatureCalCaculateCommand;
        /// <summary>
        /// Built with ReactiveCommand.Create because TemperatureCaculate is synchronous and does no
        /// device I/O.
        /// </summary>
        public ReactiveCommand TemperatureCalCaculateCommand
        {
            get { return _TemperatureCalCaculateCommand; }
            set
            {
                if (Equals(_TemperatureCalCaculateCommand, value)) return;
                _TemperatureCalCaculateCommand = value;
                RaisePropertyChanged(() => TemperatureCalCaculateCommand);
            }
        }

        ReactiveCommand _TemperatureCalResultWriteCommand;
        /// <summary>
        /// Runs TemperatureCalResultWrite, which reads, replaces R0 and RtdA, writes and reads
        /// back.
        /// </summary>
        public ReactiveCommand TemperatureCalResultWriteCommand
        {
            get { return _TemperatureCalResultWriteCommand; }
            set
            {
                if (Equals(_TemperatureCalResultWriteCommand, value)) return;
                _TemperatureCalResultWriteCommand = value;
                RaisePropertyChanged(() => TemperatureCalResultWriteCommand);
            }
        }

        ReactiveCommand _TemperatureCalSaveInfoCommand;
        /// <summary>
        /// Synchronous; appends one calibration record through the base class's CSV helper.
        /// </summary>
        public ReactiveCommand TemperatureCalSaveInfoCommand
        {
            get { return _TemperatureCalSaveInfoCommand; }
            set
            {
                if (Equals(_TemperatureCalSaveInfoCommand, value)) return;
                _TemperatureCalSaveInfoCommand = value;
                RaisePropertyChanged(() => TemperatureCalSaveInfoCommand);
            }
        }

        float _temperatureTempK;
        /// <summary>
        /// TemperatureTempK, TemperatureTempB and TemperatureRx map to the block's TempK, TempB and
        /// TempRx fields and are written back as shown.
        /// </summary>
        public float TemperatureTempK
        {
            get { return _temperatureTempK; }
            set
            {
                if (_temperatureTempK == value)
                    return;

                _temperatureTempK = value;
                RaisePropertyChanged(() => TemperatureTempK);
            }
        }

        float _temperatureTempB;
        public float TemperatureTempB
        {
            get { return _temperatureTempB; }
            set
            {
                if (_temperatureTempB == value)
                    return;

                _temperatureTempB = value;
                RaisePropertyChanged(() => TemperatureTempB);
            }
        }

        float _temperatureRx;
        public float TemperatureRx
        {
            get { return _temperatureRx; }
            set
            {
                if (_temperatureRx == value)
                    return;

                _temperatureRx = value;
                RaisePropertyChanged(() => TemperatureRx);
            }
        }

        float _temperatureR0;
        /// <summary>
        /// The device-stored R0. TemperatureCalResultWrite replaces it with TemperatureCalR0, and
        /// TemperatureSaveInfo logs it.
        /// </summary>
        public float TemperatureR0
        {
            get { return _temperatureR0; }
            set
            {
                if (_temperatureR0 == value)
                    return;

                _temperatureR0 = value;
                RaisePropertyChanged(() => TemperatureR0);
            }
        }

        float _temperatureRtda;
        /// <summary>
        /// The device-stored RtdA. TemperatureCalResultWrite replaces it with TemperatureCalRtda.
        /// </summary>
        public float TemperatureRtda
        {
            get { return _temperatureRtda; }
            set
            {
                if (_temperatureRtda == value)
                    return;

                _temperatureRtda = value;
                RaisePropertyChanged(() => TemperatureRtda);
            }
        }

        float _temperatureCalR0;
        /// <summary>
        /// First calibration reading, stored by ReadTemperature with selection 1.
        /// TemperatureCaculate does nothing while this is 0.
        /// </summary>
        public float TemperatureCalR0
        {
            get { return _temperatureCalR0; }
            set
            {
                if (_temperatureCalR0 == value)
                    return;

                _temperatureCalR0 = value;
                RaisePropertyChanged(() => TemperatureCalR0);
            }
        }

        float _temperatureCalR1;
        /// <summary>
        /// Second calibration reading, stored by ReadTemperature with selection 2.
        /// TemperatureSaveInfo records it as R1.
        /// </summary>
        public float TemperatureCalR1
        {
            get { return _temperatureCalR1; }
            set
            {
                if (_temperatureCalR1 == value)
                    return;

                _temperatureCalR1 = value;
                RaisePropertyChanged(() => TemperatureCalR1);
            }
        }

        float _temperatureCalRtda;
        /// <summary>
        /// Result of TemperatureCaculate, written to the device as RtdA by
        /// TemperatureCalResultWrite.
        /// </summary>
        public float TemperatureCalRtda
        {
            get { return _temperatureCalRtda; }
            set
            {
                if (_temperatureCalRtda == value)
                    return;

                _temperatureCalRtda = value;
                RaisePropertyChanged(() => TemperatureCalRtda);
            }
        }

        float _temperatureCalT1;
        /// <summary>
        /// Entered temperature passed to resolve_Ra together with the two readings.
        /// </summary>
        public float TemperatureCalT1
        {
            get { return _temperatureCalT1; }
            set
            {
                if (_temperatureCalT1 == value)
                    return;

                _temperatureCalT1 = value;
                RaisePropertyChanged(() => TemperatureCalT1);
            }
        }

        int _temperatureUnit;
        /// <summary>
        /// Zero-based for the view while the block's Unit is one-based. Unit 1 shows as 0, and
        /// SetTemperatureParameters sends TemperatureUnit + 1. A device Unit of 0 would show as -1,
        /// because the ushort is promoted to int before the subtraction.
        /// </summary>
        public int TemperatureUnit
        {
            get { return _temperatureUnit; }
            set
            {
                if (_temperatureUnit == value)
                    return;

                _temperatureUnit = value;
                RaisePropertyChanged(() => TemperatureUnit);
            }
        }

        float _temperatureFactor;
        /// <summary>
        /// Maps to the block's Factor field.
        /// </summary>
        public float TemperatureFactor
        {
            get { return _temperatureFactor; }
            set
            {
                if (_temperatureFactor == value)
                    return;

                _temperatureFactor = value;
                RaisePropertyChanged(() => TemperatureFactor);
            }
        }
        #endregion

        #region PH/ORP
        ReactiveCommand _pHORPReadCommand;
        /// <summary>
        /// Reads the pH/ORP section in the layout chosen by SPId.
        /// </summary>
        public ReactiveCommand pHORPReadCommand
        {
            get { return _pHORPReadCommand; }
            set
            {
                if (Equals(_pHORPReadCommand, value)) return;
                _pHORPReadCommand = value;
                RaisePropertyChanged(() => pHORPReadCommand);
            }
        }

        ReactiveCommand _pHORPWriteCommand;
        /// <summary>
        /// Writes serial, MAC and stable limit. On an exact "success" reply it also sends the
        /// serial-to-E2 command.
        /// </summary>
        public ReactiveCommand pHORPWriteCommand
        {
            get { return _pHORPWriteCommand; }
            set
            {
                if (Equals(_pHORPWriteCommand, value)) return;
                _pHORPWriteCommand = value;
                RaisePropertyChanged(() => pHORPWriteCommand);
            }
        }

        ReactiveCommand _pHORPRestoreParaCommand;
        /// <summary>
        /// Restores the model parameters and then re-reads the section whatever the result.
        /// </summary>
        public ReactiveCommand pHORPRestoreParaCommand
        {
            get { return _pHORPRestoreParaCommand; }
            set
            {
                if (Equals(_pHORPRestoreParaCommand, value)) return;
                _pHORPRestoreParaCommand = value;
                RaisePropertyChanged(() => pHORPRestoreParaCommand);
            }
        }

        ReactiveCommand _pHORPReadTestDataCommand;
        /// <summary>
        /// Runs GetpHTestData, which prints the stored readings in mV under pHORPSerial.
        /// </summary>
        public ReactiveCommand pHORPReadTestDataCommand
        {
            get { return _pHORPReadTestDataCommand; }
            set
            {
                if (Equals(_pHORPReadTestDataCommand, value)) return;
                _pHORPReadTestDataCommand = value;
                RaisePropertyChanged(() => pHORPReadTestDataCommand);
            }
        }

        ReactiveCommand _pHORPWritePNCommand;
        /// <summary>
        /// Takes a string selection that SetpHOrpModulePN maps to a fixed module number.
        /// </summary>
        public ReactiveCommand pHORPWritePNCommand
        {
            get { return _pHORPWritePNCommand; }
            set
            {
                if (Equals(_pHORPWritePNCommand, value)) return;
                _pHORPWritePNCommand = value;
                RaisePropertyChanged(() => pHORPWritePNCommand);
            }
        }

        uint _pHORModelPN;
        /// <summary>
        /// Product number of the pH/ORP module. SetpHOrpModulePN overwrites it from its selection
        /// before writing, so a value typed here is not what that command sends.
        /// </summary>
        public uint pHORModelPN
        {
            get { return _pHORModelPN; }
            set
            {
                if (_pHORModelPN == value)
                    return;

                _pHORModelPN = value;
                RaisePropertyChanged(() => pHORModelPN);
            }
        }

        float _pHAcidSlope;
        /// <summary>
        /// The acid and base slopes and intercepts come only from GetpHORPModelParameters on
        /// non-SP710 products. No handler here writes them back.
        /// </summary>
        public float pHAcidSlope
        {
            get { return _pHAcidSlope; }
            set
            {
                if (_pHAcidSlope == value)
                    return;

                _pHAcidSlope = value;
                RaisePropertyChanged(() => pHAcidSlope);
            }
        }

        float _pHAcidIntercept;
        public float pHAcidIntercept
        {
            get { return _pHAcidIntercept; }
            set
            {
                if (_pHAcidIntercept == value)
                    return;

                _pHAcidIntercept = value;
                RaisePropertyChanged(() => pHAcidIntercept);
            }
        }

        float _pHBaseSlope;
        public float pHBaseSlope
        {
            get { return _pHBaseSlope; }
            set
            {
                if (_pHBaseSlope == value)
                    return;

                _pHBaseSlope = value;
                RaisePropertyChanged(() => pHBaseSlope);
            }
        }

        float _pHBaseIntercept;
        public float pHBaseIntercept
        {
            get { return _pHBaseIntercept; }
            set
            {
                if (_pHBaseIntercept == value)
                    return;

                _pHBaseIntercept = value;
                RaisePropertyChanged(() => pHBaseIntercept);
            }
        }

        float _orpSlope;
        /// <summary>
        /// OrpSlope, OrpSolution and pH7Voltage are also filled only from the model block on
        /// non-SP710 products.
        /// </summary>
        public float OrpSlope
        {
            get { return _orpSlope; }
            set
            {
                if (_orpSlope == value)
                    return;

                _orpSlope = value;
                RaisePropertyChanged(() => OrpSlope);
            }
        }

        float _orpSolution;
        public float OrpSolution
        {
            get { return _orpSolution; }
            set
            {
                if (_orpSolution == value)
                    return;

                _orpSolution = value;
                RaisePropertyChanged(() => OrpSolution);
            }
        }

        float _pH7Voltage;
        public float pH7Voltage
        {
            get { return _pH7Voltage; }
            set
            {
                if (_pH7Voltage == value)
                    return;

                _pH7Voltage = value;
                RaisePropertyChanged(() => pH7Voltage);
            }
        }

        string _pHORPSerial;
        /// <summary>
        /// Text of the block's Serail char array. It is written back NUL-padded and truncated, and
        /// GetpHTestData prints it as SN.
        /// </summary>
        public string pHORPSerial
        {
            get { return _pHORPSerial; }
            set
            {
                if (!string.Equals(_pHORPSerial, value, StringComparison.Ordinal))
                {
                    _pHORPSerial = value;
                    RaisePropertyChanged(() => pHORPSerial);
                }
            }
        }

        string _WirelessBaundMac;
        /// <summary>
        /// Text of the block's BaundMac char array. It is written back the same way as the serial.
        /// </summary>
        public string WirelessBaundMac
        {
            get { return _WirelessBaundMac; }
            set
            {
                if (!string.Equals(_WirelessBaundMac, value, StringComparison.Ordinal))
                {
                    _WirelessBaundMac = value;
                    RaisePropertyChanged(() => WirelessBaundMac);
                }
            }
        }

        float _pHStableLimit;
        /// <summary>
        /// Held in the unit shown to the user. On SP700 products the device register is 100000
        /// times larger; on an SP710 it is read as stored and written multiplied by 100.
        /// </summary>
        public float pHStableLimit
        {
            get { return _pHStableLimit; }
            set
            {
                if (_pHStableLimit == value)
                    return;

                _pHStableLimit = value;
                RaisePropertyChanged(() => pHStableLimit);
            }
        }

        ReactiveCommand _CalibratepHCommand;
        /// <summary>
        /// Passes the selected pH solution string to CalibratepH, which sets the solution first and
        /// then calibrates.
        /// </summary>
        public ReactiveCommand CalibratepHCommand
        {
            get { return _CalibratepHCommand; }
            set
            {
                if (Equals(_CalibratepHCommand, value)) return;
                _CalibratepHCommand = value;
                RaisePropertyChanged(() => CalibratepHCommand);
            }
        }

        ReactiveCommand _MeasurepHCommand;
        /// <summary>
        /// Runs MeasurepH, which logs the float held in words 1 and 2.
        /// </summary>
        public ReactiveCommand MeasurepHCommand
        {
            get { return _MeasurepHCommand; }
            set
            {
                if (Equals(_MeasurepHCommand, value)) return;
                _MeasurepHCommand = value;
                RaisePropertyChanged(() => MeasurepHCommand);
            }
        }

        ushort _orpCalibSolution;
        /// <summary>
        /// OnLoaded seeds this with 229. It is sent by SetOrpCalibSolution, a step separate from
        /// CalibrateOrp.
        /// </summary>
        public ushort OrpCalibSolution
        {
            get { return _orpCalibSolution; }
            set
            {
                if (_orpCalibSolution == value)
                    return;

                _orpCalibSolution = value;
                RaisePropertyChanged(() => OrpCalibSolution);
            }
        }

        ReactiveCommand _SetOrpCalSolutionCommand;
        /// <summary>
        /// Sends OrpCalibSolution; success and failure are logged.
        /// </summary>
        public ReactiveCommand SetOrpCalSolutionCommand
        {
            get { return _SetOrpCalSolutionCommand; }
            set
            {
                if (Equals(_SetOrpCalSolutionCommand, value)) return;
                _SetOrpCalSolutionCommand = value;
                RaisePropertyChanged(() => SetOrpCalSolutionCommand);
            }
        }

        ReactiveCommand _CalibrateORPCommand;
        /// <summary>
        /// Runs CalibrateOrp. Its result code for success is 1, unlike pH, where success is 0.
        /// </summary>
        public ReactiveCommand CalibrateORPCommand
        {
            get { return _CalibrateORPCommand; }
            set
            {
                if (Equals(_CalibrateORPCommand, value)) return;
                _CalibrateORPCommand = value;
                RaisePropertyChanged(() => CalibrateORPCommand);
            }
        }

        ReactiveCommand _MeasureORPCommand;
        /// <summary>
        /// Runs MeasureOrp, which logs the float held in words 1 and 2 in mV.
        /// </summary>
        public ReactiveCommand MeasureORPCommand
        {
            get { return _MeasureORPCommand; }
            set
            {
                if (Equals(_MeasureORPCommand, value)) return;
                _MeasureORPCommand = value;
                RaisePropertyChanged(() => MeasureORPCommand);
            }
        }


        Visibility _pHORP700;
        /// <summary>
        /// Exactly one of pHORP700 and pHORP710 is Visible. The constructor shows the 710 set for
        /// an SP710 and the 700 set for every other id, and nothing else changes them.
        /// </summary>
        public Visibility pHORP700
        {
            get { return _pHORP700; }
            set
            {
                if (_pHORP700 == value)
                    return;

                _pHORP700 = value;
                RaisePropertyChanged(() => pHORP700);
            }
        }

        Visibility _pHORP710;
        public Visibility pHORP710
        {
            get { return _pHORP710; }
            set
            {
                if (_pHORP710 == value)
                    return;

                _pHORP710 = value;
                RaisePropertyChanged(() => pHORP710);
            }
        }
        #endregion


        #region Fluorescein

        ReactiveCommand _FluoresceinReadCommand;
        /// <summary>
        /// Reads the SP700B fluorescein block into the properties below.
        /// </summary>
        public ReactiveCommand FluoresceinReadCommand
        {
            get { return _FluoresceinReadCommand; }
            set
            {
                if (Equals(_FluoresceinReadCommand, value)) return;
                _FluoresceinReadCommand = value;
                RaisePropertyChanged(() => FluoresceinReadCommand);
            }
        }

        ReactiveCommand _FluoresceinWriteCommand;
        /// <summary>
        /// Sends a block rebuilt from the fluorescein properties and FluoresceinRsv.
        /// </summary>
        public ReactiveCommand FluoresceinWriteCommand
        {
            get { return _FluoresceinWriteCommand; }
            set
            {
                if (Equals(_FluoresceinWriteCommand, value)) return;
                _FluoresceinWriteCommand = value;
                RaisePropertyChanged(() => FluoresceinWriteCommand);
            }
        }

        ReactiveCommand _FluoresceinReadAdCommand;
        /// <summary>
        /// Takes a selection string. 1 and 2 are the low and mid channels, and any other number is
        /// treated as high.
        /// </summary>
        public ReactiveCommand FluoresceinReadAdCommand
        {
            get { return _FluoresceinReadAdCommand; }
            set
            {
                if (Equals(_FluoresceinReadAdCommand, value)) return;
                _FluoresceinReadAdCommand = value;
                RaisePropertyChanged(() => FluoresceinReadAdCommand);
            }
        }

        ReactiveCommand _FluoresceinAutoCurrentCommand;
        /// <summary>
        /// Takes a selection string. The block is re-read only after an exact "Success!" reply.
        /// </summary>
        public ReactiveCommand FluoresceinAutoCurrentCommand
        {
            get { return _FluoresceinAutoCurrentCommand; }
            set
            {
                if (Equals(_FluoresceinAutoCurrentCommand, value)) return;
                _FluoresceinAutoCurrentCommand = value;
                RaisePropertyChanged(() => FluoresceinAutoCurrentCommand);
            }
        }

        ReactiveCommand _FlouoresceinReadSampleCommand;
        public ReactiveCommand FlouoresceinReadSampleCommand
        {
            get { return _FlouoresceinReadSampleCommand; }
            set
            {
                if (Equals(_FlouoresceinReadSampleCommand, value)) return;
                _FlouoresceinReadSampleCommand = value;
                RaisePropertyChanged(() => FlouoresceinReadSampleCommand);
            }
        }

        float _fluoresceinSlope0;
        /// <summary>
        /// The block's three-element slope, offset, s470Di, cS470 and change-limit arrays are split
        /// into separate properties for indexes 0, 1 and 2. The read-AD handler labels these low,
        /// mid and high.
        /// </summary>
        public float FluoresceinSlope0
        {
            get { return _fluoresceinSlope0; }
            set
            {
                if (_fluoresceinSlope0 == value)
                    return;

                _fluoresceinSlope0 = value;
                RaisePropertyChanged(() => FluoresceinSlope0);
            }
        }

        float _fluoresceinSlope1;
        public float FluoresceinSlope1
        {
            get { return _fluoresceinSlope1; }
            set
            {
                if (_fluoresceinSlope1 == value)
                    return;

                _fluoresceinSlope1 = value;
                RaisePropertyChanged(() => FluoresceinSlope1);
            }
        }

        float _fluoresceinSlope2;
        public float FluoresceinSlope2
        {
            get { return _fluoresceinSlope2; }
            set
            {
                if (_fluoresceinSlope2 == value)
                    return;

                _fluoresceinSlope2 = value;
                RaisePropertyChanged(() => FluoresceinSlope2);
            }
        }

        float _fluoresceinOffset0;
        /// <summary>
        /// Offsets 0 to 2 map to the block's Offset array.
        /// </summary>
        public float FluoresceinOffset0
        {
            get { return _fluoresceinOffset0; }
            set
            {
                if (_fluoresceinOffset0 == value)
                    return;

                _fluoresceinOffset0 = value;
                RaisePropertyChanged(() => FluoresceinOffset0);
            }
        }

        float _fluoresceinOffset1;
        public float FluoresceinOffset1
        {
            get { return _fluoresceinOffset1; }
            set
            {
                if (_fluoresceinOffset1 == value)
                    return;

                _fluoresceinOffset1 = value;
                RaisePropertyChanged(() => FluoresceinOffset1);
            }
        }

        float _fluoresceinOffset2;
        public float FluoresceinOffset2
        {
            get { return _fluoresceinOffset2; }
            set
            {
                if (_fluoresceinOffset2 == value)
                    return;

                _fluoresceinOffset2 = value;
                RaisePropertyChanged(() => FluoresceinOffset2);
            }
        }

        ushort _fluoresceins470Di0;
        /// <summary>
        /// The s470Di values map to the block's s470Di array, indexes 0 to 2.
        /// </summary>
        public ushort Fluoresceins470Di0
        {
            get { return _fluoresceins470Di0; }
            set
            {
                if (_fluoresceins470Di0 == value)
                    return;

                _fluoresceins470Di0 = value;
                RaisePropertyChanged(() => Fluoresceins470Di0);
            }
        }

        ushort _fluoresceins470Di1;
        public ushort Fluoresceins470Di1
        {
            get { return _fluoresceins470Di1; }
            set
            {
                if (_fluoresceins470Di1 == value)
                    return;

                _fluoresceins470Di1 = value;
                RaisePropertyChanged(() => Fluoresceins470Di1);
            }
        }

        ushort _fluoresceins470Di2;
        public ushort Fluoresceins470Di2
        {
            get { return _fluoresceins470Di2; }
            set
            {
                if (_fluoresceins470Di2 == value)
                    return;

                _fluoresceins470Di2 = value;
                RaisePropertyChanged(() => Fluoresceins470Di2);
            }
        }

        ushort _fluoresceincS470Low;
        /// <summary>
        /// The cS470 low, mid and high values map to cS470[0..2]. FluoresceinReadAd prints the one
        /// matching its selection in the Current column.
        /// </summary>
        public ushort FluoresceincS470Low
        {
            get { return _fluoresceincS470Low; }
            set
            {
                if (_fluoresceincS470Low == value)
                    return;

                _fluoresceincS470Low = value;
                RaisePropertyChanged(() => FluoresceincS470Low);
            }
        }

        ushort _fluoresceincS470Mid;
        public ushort FluoresceincS470Mid
        {
            get { return _fluoresceincS470Mid; }
            set
            {
                if (_fluoresceincS470Mid == value)
                    return;

                _fluoresceincS470Mid = value;
                RaisePropertyChanged(() => FluoresceincS470Mid);
            }
        }

        ushort _fluoresceincS470High;
        public ushort FluoresceincS470High
        {
            get { return _fluoresceincS470High; }
            set
            {
                if (_fluoresceincS470High == value)
                    return;

                _fluoresceincS470High = value;
                RaisePropertyChanged(() => FluoresceincS470High);
            }
        }

        ushort _fluoresceinLowAutoMin;
        /// <summary>
        /// The six auto-current limits map one to one to the block's Low, Mid and High
        /// AutoCurrentMin/Max fields.
        /// </summary>
        public ushort FluoresceinLowAutoMin
        {
            get { return _fluoresceinLowAutoMin; }
            set
            {
                if (_fluoresceinLowAutoMin == value)
                    return;

                _fluoresceinLowAutoMin = value;
                RaisePropertyChanged(() => FluoresceinLowAutoMin);
            }
        }

        ushort _fluoresceinLowAutoMax;
        public ushort FluoresceinLowAutoMax
        {
            get { return _fluoresceinLowAutoMax; }
            set
            {
                if (_fluoresceinLowAutoMax == value)
                    return;

                _fluoresceinLowAutoMax = value;
                RaisePropertyChanged(() => FluoresceinLowAutoMax);
            }
        }

        ushort _fluoresceinMidAutoMin;
        public ushort FluoresceinMidAutoMin
        {
            get { return _fluoresceinMidAutoMin; }
            set
            {
                if (_fluoresceinMidAutoMin == value)
                    return;

                _fluoresceinMidAutoMin = value;
                RaisePropertyChanged(() => FluoresceinMidAutoMin);
            }
        }

        ushort _fluoresceinMidAutoMax;
        public ushort FluoresceinMidAutoMax
        {
            get { return _fluoresceinMidAutoMax; }
            set
            {
                if (_fluoresceinMidAutoMax == value)
                    return;

                _fluoresceinMidAutoMax = value;
                RaisePropertyChanged(() => FluoresceinMidAutoMax);
            }
        }

        ushort _fluoresceinHighAutoMin;
        public ushort FluoresceinHighAutoMin
        {
            get { return _fluoresceinHighAutoMin; }
            set
            {
                if (_fluoresceinHighAutoMin == value)
                    return;

                _fluoresceinHighAutoMin = value;
                RaisePropertyChanged(() => FluoresceinHighAutoMin);
            }
        }

        ushort _fluoresceinHighAutoMax;
        public ushort FluoresceinHighAutoMax
        {
            get { return _fluoresceinHighAutoMax; }
            set
            {
                if (_fluoresceinHighAutoMax == value)
                    return;

                _fluoresceinHighAutoMax = value;
                RaisePropertyChanged(() => FluoresceinHighAutoMax);
            }
        }

        ushort _fluoresceinChangeLimitLow;
        /// <summary>
        /// The change limits map to ChangeLimit[0..2].
        /// </summary>
        public ushort FluoresceinChangeLimitLow
        {
            get { return _fluoresceinChangeLimitLow; }
            set
            {
                if (_fluoresceinChangeLimitLow == value)
                    return;

                _fluoresceinChangeLimitLow = value;
                RaisePropertyChanged(() => FluoresceinChangeLimitLow);
            }
        }

        ushort _fluoresceinChangeLimitMid;
        public ushort FluoresceinChangeLimitMid
        {
            get { return _fluoresceinChangeLimitMid; }
            set
            {
                if (_fluoresceinChangeLimitMid == value)
                    return;

                _fluoresceinChangeLimitMid = value;
                RaisePropertyChanged(() => FluoresceinChangeLimitMid);
            }
        }

        ushort _fluoresceinChangeLimitHigh;
        public ushort FluoresceinChangeLimitHigh
        {
            get { return _fluoresceinChangeLimitHigh; }
            set
            {
                if (_fluoresceinChangeLimitHigh == value)
                    return;

                _fluoresceinChangeLimitHigh = value;
                RaisePropertyChanged(() => FluoresceinChangeLimitHigh);
            }
        }

        /// <summary>
        /// Two reserved words kept from the last read and sent back on write.
        /// </summary>
        public ushort[] FluoresceinRsv = new ushort[2];

        Visibility _FluoresceinVisibility;
        /// <summary>
        /// Collapsed by the constructor. OnLoaded makes it Visible only when the base ProductId is
        /// an SP700B.
        /// </summary>
        public Visibility FluoresceinVisibility
        {
            get { return _FluoresceinVisibility; }
            set
            {
                if (_FluoresceinVisibility == value)
                    return;

                _FluoresceinVisibility = value;
                RaisePropertyChanged(() => FluoresceinVisibility);
            }
        }
        #endregion


        #region Colorimetry
        /// <summary>
        /// Full parameter blocks of up to eight colorimetry methods, indexed by slot 0 to 7.
        /// SetColorimetryMethod writes these back with only Slope and Intercept taken from the
        /// list, so every other field is sent as last read.
        /// </summary>
        public SP700ColorParameter[] ColorMethod = new SP700ColorParameter[8];
        ReactiveList<Sp700ColorMethod> _colorimetryMethodList;
        /// <summary>
        /// Display rows built from ColorMethod, where row i carries Index i + 1. Its Slope and
        /// Intercept are the only columns the write handler uses.
        /// </summary>
        public ReactiveList<Sp700ColorMethod> ColorimetryMethodList
        {
            get { return _colorimetryMethodList; }
            set
            {
                if (Equals(_colorimetryMethodList, value)) return;
                _colorimetryMethodList = value;
                RaisePropertyChanged(() => ColorimetryMethodList);
            }
        }

        ReactiveCommand _ReadMethodCommad;
        /// <summary>
        /// Rebuilds the method list from the device, one slot at a time.
        /// </summary>
        public ReactiveCommand ReadMethodCommad
        {
            get { return _ReadMethodCommad; }
            set
            {
                if (Equals(_ReadMethodCommad, value)) return;
                _ReadMethodCommad = value;
                RaisePropertyChanged(() => ReadMethodCommad);
            }
        }

        ReactiveCommand _WriteMethodCommad;
        /// <summary>
        /// Writes one block per list row and stops at the first failure.
        /// </summary>
        public ReactiveCommand WriteMethodCommad
        {
            get { return _WriteMethodCommad; }
            set
            {
                if (Equals(_WriteMethodCommad, value)) return;
                _WriteMethodCommad = value;
                RaisePropertyChanged(() => WriteMethodCommad);
            }
        }

        ushort _colorCurMethodID;
        /// <summary>
        /// Method number sent as it stands by SetColorCurMethod.
        /// </summary>
        public ushort ColorCurMethodID
        {
            get { return _colorCurMethodID; }
            set
            {
                if (_colorCurMethodID == value)
                    return;

                _colorCurMethodID = value;
                RaisePropertyChanged(() => ColorCurMethodID);
            }
        }

        float _colorCalSampleValue;
        /// <summary>
        /// Value sent by ColorSetSample before the slope calibration.
        /// </summary>
        public float ColorCalSampleValue
        {
            get { return _colorCalSampleValue; }
            set
            {
                if (_colorCalSampleValue == value)
                    return;

                _colorCalSampleValue = value;
                RaisePropertyChanged(() => ColorCalSampleValue);
            }
        }

        /// <summary>
        /// Count of rows added by the last GetColorimetryMethod, from 0 to 8.
        /// </summary>
        public ushort ColorMethodNum = 0;

        ReactiveCommand _ColorSetCurMethodCommand;
        /// <summary>
        /// Runs SetColorCurMethod with ColorCurMethodID.
        /// </summary>
        public ReactiveCommand ColorSetCurMethodCommand
        {
            get { return _ColorSetCurMethodCommand; }
            set
            {
                if (Equals(_ColorSetCurMethodCommand, value)) return;
                _ColorSetCurMethodCommand = value;
                RaisePropertyChanged(() => ColorSetCurMethodCommand);
            }
        }

        ReactiveCommand _ColorZeroCurMethodCommand;
        /// <summary>
        /// Zeroes the current method and logs its dark and AD words.
        /// </summary>
        public ReactiveCommand ColorZeroCurMethodCommand
        {
            get { return _ColorZeroCurMethodCommand; }
            set
            {
                if (Equals(_ColorZeroCurMethodCommand, value)) return;
                _ColorZeroCurMethodCommand = value;
                RaisePropertyChanged(() => ColorZeroCurMethodCommand);
            }
        }

        ReactiveCommand _ColorMeasureCurMethodCommand;
        /// <summary>
        /// Measures with the current method and logs dark, AD, absorbance and value.
        /// </summary>
        public ReactiveCommand ColorMeasureCurMethodCommand
        {
            get { return _ColorMeasureCurMethodCommand; }
            set
            {
                if (Equals(_ColorMeasureCurMethodCommand, value)) return;
                _ColorMeasureCurMethodCommand = value;
                RaisePropertyChanged(() => ColorMeasureCurMethodCommand);
            }
        }

        ReactiveCommand _ColorCalBlankCommand;
        /// <summary>
        /// Runs ColorCalBlank, which logs DP2 from words 1 and 2.
        /// </summary>
        public ReactiveCommand ColorCalBlankCommand
        {
            get { return _ColorCalBlankCommand; }
            set
            {
                if (Equals(_ColorCalBlankCommand, value)) return;
                _ColorCalBlankCommand = value;
                RaisePropertyChanged(() => ColorCalBlankCommand);
            }
        }

        ReactiveCommand _ColorSetSampleValueCommand;
        /// <summary>
        /// Sends ColorCalSampleValue.
        /// </summary>
        public ReactiveCommand ColorSetSampleValueCommand
        {
            get { return _ColorSetSampleValueCommand; }
            set
            {
                if (Equals(_ColorSetSampleValueCommand, value)) return;
                _ColorSetSampleValueCommand = value;
                RaisePropertyChanged(() => ColorSetSampleValueCommand);
            }
        }

        ReactiveCommand _ColorCalSlopeCommand;
        /// <summary>
        /// Runs ColorCalSlope, which logs DP1 from words 1 and 2.
        /// </summary>
        public ReactiveCommand ColorCalSlopeCommand
        {
            get { return _ColorCalSlopeCommand; }
            set
            {
                if (Equals(_ColorCalSlopeCommand, value)) return;
                _ColorCalSlopeCommand = value;
                RaisePropertyChanged(() => ColorCalSlopeCommand);
            }
        }

        ReactiveCommand _ColorSetDefaultCommand;
        /// <summary>
        /// Restores defaults, logs DP1 and DP2, and reloads the method list after a zero result
        /// word.
        /// </summary>
        public ReactiveCommand ColorSetDefaultCommand
        {
            get { return _ColorSetDefaultCommand; }
            set
            {
                if (Equals(_ColorSetDefaultCommand, value)) return;
                _ColorSetDefaultCommand = value;
                RaisePropertyChanged(() => ColorSetDefaultCommand);
            }
        }
        #endregion


        #region  Factory

        /// <summary>
        /// Runs the first full read once per instance. It seeds a few PC-side values, then reads
        /// each section in a fixed order, and each await completes before the next request starts,
        /// so only one exchange with the device is in progress at a time. As an async void method,
        /// its caller cannot await it and gets control back at the first await.
        /// </summary>
        public async void OnLoaded()
        {
            if (_loaded)
                return;

            _loaded = true;
            // Seeds the values that are not part of any device block: the advanced-calibration
            // gate and index, and the default conductivity and ORP calibration solutions.
            PtsaAdvWriteEnable = false;
            PtsaAdvCalNum = 0;
            CondCalibSolution = Convert.ToSingle(1000.00f);

            OrpCalibSolution = 229;

            // The work status and system block are read first; each Get handler logs its own
            // success or failure and does not stop the chain.
            await GetWorkStatus();
            await GetSystemParameters();
            await GetPtsaParameters();
            await GetCondParameters();
            await GetTemperatureParameters();
            await GetpHORPParameters();
            // Fluorescein and colorimetry are alternatives. An SP700B reads the fluorescein block,
            // and every other product reads the colorimetry methods and hides the fluorescein
            // panel.
            if (ProductIdExtension.IsSP700B(ProductId))
            {
                FluoresceinVisibility = Visibility.Visible;
                await GetFluoresceinParameters();               
            }
            else
            {
                await GetColorimetryMethod();
                FluoresceinVisibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Chooses the pH/ORP layout and sub-tab from the given id, takes the typed master from the
        /// base, binds every command to its handler and seeds the PTSA t1 search settings. No
        /// device I/O happens here; reading starts in OnLoaded.
        /// </summary>
        public Sp700FactoryViewModel(ModbusRtuDevice device, ProductId id) : base("Factory", device, id)
        {
            SPId = id;
            // An SP710 gets the 710 pH/ORP panel and sub-tab 1; every other id gets the 700 panel
            // and sub-tab 0.
            if (id == ProductId.SP710)
            {
                pHORP700 = Visibility.Collapsed;
                pHORP710 = Visibility.Visible;
                TableIndex = 1;
            }
            else
            {
                pHORP700 = Visibility.Visible;
                pHORP710 = Visibility.Collapsed;
                TableIndex = 0;
            }
            Sp910ModbusDevice = device;
            // The as-cast yields null if the base's master is not an SP700ModbusRtuMaster, which
            // the null-checking handlers then treat as nothing to do.
            _sfcMaster = ModbusRtuMaster as SP700ModbusRtuMaster;

            SysRestartBTLECommand = ReactiveCommand.CreateFromTask(RebootBTLEModel);

            // The <string> commands receive their selection from the view as the command
            // parameter.
            SetWorkStatusCommand = ReactiveCommand.CreateFromTask<string>(SetWorkStatus);
            GetWorkStatusCommand = ReactiveCommand.CreateFromTask(GetWorkStatus);
           
            SysReadCommand = ReactiveCommand.CreateFromTask(GetSystemParameters);
         
            SysSetSerialCommand = ReactiveCommand.CreateFromTask(SetSystemSerial);
          
            SysSetHardVersionCommand = ReactiveCommand.CreateFromTask(SetSystemHardversion);
            SysSetDeviceNameCommand = ReactiveCommand.CreateFromTask(SetSystemDeviceName);
            SetPowerOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysPowerOffTime);
            SetScreenOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysScreenOffTime);
            SetSP700NormalCommand = ReactiveCommand.CreateFromTask(SetSP700NormalPnNumber);
            SetSP700PriviTroCommand = ReactiveCommand.CreateFromTask(SetSP700PriviTroPnNumber);
            SetSP700CRESTCommand = ReactiveCommand.CreateFromTask(SetSP700CRESTPnNumber);
            SetSP700DrasaNixCommand = ReactiveCommand.CreateFromTask(SetSP700DrasaNixPnNumber);
            SetSP700USCommand = ReactiveCommand.CreateFromTask(SetSP700UsWatePnNumberr);
            SetSP700BNormalCommand = ReactiveCommand.CreateFromTask(SetSP700BNormalPnNumber);
            SetSP700BPriviTroCommand = ReactiveCommand.CreateFromTask(SetSP700BPriviTroPnNumber);
            SetSP700BUSCommand = ReactiveCommand.CreateFromTask(SetSP700BUSWaterPnNumber);
            SysFactoryDefaultCommand = ReactiveCommand.CreateFromTask(SetFactoryDefault);

            // Here <bool> is the handler's result type, because GetPtsaParameters and
            // SetPtsaParameters take no argument.
            PtsaReadCommand = ReactiveCommand.CreateFromTask<bool>(GetPtsaParameters);
            PtsaWriteCommand = ReactiveCommand.CreateFromTask<bool>(SetPtsaParameters);       
            PtsaAutoCurrentCommand = ReactiveCommand.CreateFromTask(PtsaAutoCurrent);
            PtsaReadAdCommand = ReactiveCommand.CreateFromTask(PtsaReadAD);
            PtsaAdvCalCommand = ReactiveCommand.CreateFromTask(PtsaAdvCal);
            PtsaAdvCalReadCommand = ReactiveCommand.CreateFromTask(PtsaReadAdvCalResult);
            PtsaAdvCaculateCommand = ReactiveCommand.CreateFromTask(PtsaAdvCalCaculate);
            PtsaAdvCalWriteCommand = ReactiveCommand.CreateFromTask(PtsaAdvCalWrite);
            PtsaMeasureCommand = ReactiveCommand.CreateFromTask(PtsaReadValue);
            PtsaCalZeroCommand = ReactiveCommand.CreateFromTask(PtsaReadCalZeroValue);
            PtsaSetCalSolutionCommand = ReactiveCommand.CreateFromTask(PtsaSetCalSolution);
            PtsaReadCalSolutionCommand = ReactiveCommand.CreateFromTask(PtsaReadCalSolution);
            PtsaT1AutoSetCommand = ReactiveCommand.CreateFromTask(PtsaAutoSetT1);
            /**************conductivity***************/
            CondReadCommand = ReactiveCommand.CreateFromTask(GetCondParameters);
            // The conductivity commands bound here take no parameter and act on the current
            // properties.
            CondWriteCommand = ReactiveCommand.CreateFromTask(SetCondParameters);
            CondCalRCommand = ReactiveCommand.CreateFromTask(ConductivityCalResistor);
            SetCondCalibSolutionCommand = ReactiveCommand.CreateFromTask(SetCalCondSolution);
            CalibrateCondCommand = ReactiveCommand.CreateFromTask(CalibrateConductivity);
            MeasureCondCommand = ReactiveCommand.CreateFromTask(MeasureConductivity);
            CondTestDataCommand = ReactiveCommand.CreateFromTask(GetCondTestData);
            /************temperature*************************/
            TemperatureReadCommand = ReactiveCommand.CreateFromTask<bool>(GetTemperatureParameters);
            // TemperatureCalCommand takes a string that ReadTemperature parses as the slot
            // selector. The calculate and save-info commands use Create because their handlers are
            // synchronous.
            TemperatureWriteCommand = ReactiveCommand.CreateFromTask(SetTemperatureParameters);
            TemperatureCalCommand = ReactiveCommand.CreateFromTask<string>(ReadTemperature);
            TemperatureCalCaculateCommand = ReactiveCommand.Create(TemperatureCaculate);
            TemperatureCalResultWriteCommand = ReactiveCommand.CreateFromTask(TemperatureCalResultWrite);
            TemperatureCalSaveInfoCommand = ReactiveCommand.Create(TemperatureSaveInfo);
            pHORPReadCommand = ReactiveCommand.CreateFromTask(GetpHORPParameters);
            pHORPWriteCommand = ReactiveCommand.CreateFromTask(SetpHORPParameters);
            pHORPRestoreParaCommand = ReactiveCommand.CreateFromTask(RestorepHORPParameters);
            pHORPReadTestDataCommand = ReactiveCommand.CreateFromTask(GetpHTestData);
            // pHORPWritePNCommand and CalibratepHCommand take string parameters parsed as integers
            // by their handlers.
            pHORPWritePNCommand = ReactiveCommand.CreateFromTask<string>(SetpHOrpModulePN);

            CalibratepHCommand = ReactiveCommand.CreateFromTask<string>(CalibratepH);
            MeasurepHCommand = ReactiveCommand.CreateFromTask(MeasurepH);

            SetOrpCalSolutionCommand = ReactiveCommand.CreateFromTask(SetOrpCalibSolution);
            CalibrateORPCommand = ReactiveCommand.CreateFromTask(CalibrateOrp);
            MeasureORPCommand = ReactiveCommand.CreateFromTask(MeasureOrp);
            FluoresceinReadCommand = ReactiveCommand.CreateFromTask(GetFluoresceinParameters);
            FluoresceinWriteCommand = ReactiveCommand.CreateFromTask(SetFluoresceinParameters);
            // Hidden until OnLoaded identifies an SP700B.
            FluoresceinVisibility = Visibility.Collapsed;
            FluoresceinReadAdCommand = ReactiveCommand.CreateFromTask<string>(FluoresceinReadAd);
            FluoresceinAutoCurrentCommand = ReactiveCommand.CreateFromTask<string>(FluoresceinAutoCurrent);
            //colorimetry
            ColorimetryMethodList = new ReactiveList<Sp700ColorMethod>();
            // The list is created just above, before any command can run, because
            // GetColorimetryMethod calls Clear on it.
            ReadMethodCommad = ReactiveCommand.CreateFromTask(GetColorimetryMethod);
            WriteMethodCommad = ReactiveCommand.CreateFromTask(SetColorimetryMethod);
            ColorSetCurMethodCommand = ReactiveCommand.CreateFromTask(SetColorCurMethod);
            ColorZeroCurMethodCommand = ReactiveCommand.CreateFromTask(ColorZeroCurMethod);
            ColorMeasureCurMethodCommand = ReactiveCommand.CreateFromTask(ColorMeasureCurMethod);
            ColorCalBlankCommand = ReactiveCommand.CreateFromTask(ColorCalBlank);
            ColorSetSampleValueCommand=ReactiveCommand.CreateFromTask(ColorSetSample);
            ColorCalSlopeCommand=ReactiveCommand.CreateFromTask(ColorCalSlope);
            ColorSetDefaultCommand=ReactiveCommand.CreateFromTask(ColorCalResumeDefault);

            //ptsa
            Ptsat1Start = 0.051029f;
            // Default t1 search: start at 0.051029 and step by 0.01 inside [0, 0.1], accepting a
            // reading inside [97, 100.5].
            Ptsat1Step = 0.010000f;
            Ptsat1Max = 0.100000f;
            Ptsat1Min = 0.000000f;
            PtsaEndPointMax = 100.500000f;
            PtsaEndPointMin = 97.000000f;
        }

        /// <summary>
        /// Asks the device to reboot its Bluetooth module and logs the boolean outcome. With no
        /// typed master it logs nothing.
        /// </summary>
        public async Task RebootBTLEModel()
        {
            if (_sfcMaster != null )
            {
                if(await _sfcMaster.RebootBTLE())
                {
                    Message += Environment.NewLine + "Reboot bluetooth model success!";
                    Message += Environment.NewLine + "Please wait for 3~5 seconds!";
                }
                else
                    Message += Environment.NewLine + "Reboot bluetooth model failed!";
            }
        }


        /// <summary>
        /// Sends the mode string from the command parameter and logs the reply in every case. Only
        /// an exact "OK!" reply updates WorkStatus: to the factory label when the selection is
        /// exactly "factory", and to the user label for any other selection.
        /// </summary>
        public async Task SetWorkStatus(string selection)
        {
            if (_sfcMaster == null)
                return;
            string res = await _sfcMaster.SetWorkStatus(selection);
            Message += Environment.NewLine + "Set " + selection + "work status " + res;
            if (res == "OK!")
            {
                if (selection == "factory")
                    WorkStatus = "Factory work status!";
                else
                    WorkStatus = "User work status!";
            }
        }

        /// <summary>
        /// Stores the reply string unchanged in WorkStatus and also logs it, so whatever text the
        /// master returns is shown as the status.
        /// </summary>
        public async Task GetWorkStatus()
        {
            if (_sfcMaster == null)
                return;
            string res = await _sfcMaster.GetWorkStatus();
            WorkStatus = res;
            Message += Environment.NewLine + "Work status: " + res;
        }

        /// <summary>
        /// Asks the device to load its factory defaults. Only on the exact reply "success" does it
        /// re-read the work status and each section in the same order as OnLoaded. It tests
        /// ProductId == SP700B for the fluorescein step and does not reload the colorimetry
        /// methods.
        /// </summary>
        public async Task SetFactoryDefault()
        {
            string res = await _sfcMaster.ParamLoadFactoryDefault();
            Message += Environment.NewLine + "Factory Default " + res + "!";
            if (res == "success")
            {
                await GetWorkStatus();
                await GetSystemParameters();
                await GetPtsaParameters();
                await GetCondParameters();
                await GetTemperatureParameters();
                await GetpHORPParameters();
                if (ProductId == ProductId.SP700B)
                { 
                    await GetFluoresceinParameters();
                }
            }
        }

        /// <summary>
        /// Sends SysDeviceName as edited and logs success or failure; no read-back follows.
        /// </summary>
        public async Task SetSystemDeviceName()
        {
            if (await _sfcMaster.SysSetDeviceName(SysDeviceName))
                Message += Environment.NewLine + "Set device name success!";
            else
                Message += Environment.NewLine + "Set device name failed!";
        }

        /// <summary>
        /// Sends SysSerial as edited and logs the boolean result.
        /// </summary>
        public async Task SetSystemSerial()
        {
            if (await _sfcMaster.SysSetSerial(SysSerial))
                Message += Environment.NewLine + "Set serial success!";
            else
                Message += Environment.NewLine + "Set serial failed!";
        }

        /// <summary>
        /// Sends SysHardVersion as edited and logs the boolean result.
        /// </summary>
        public async Task SetSystemHardversion()
        {
            if (await _sfcMaster.SysSetHardversion(SysHardVersion))
                Message += Environment.NewLine + "Set hardversion success!";
            else
                Message += Environment.NewLine + "Set hardversion failed!";
        }

        /// <summary>
        /// Sends ScreenOffTime and logs the reply string inside the message text.
        /// </summary>
        public async Task SetSysScreenOffTime()
        {
            string res = await _sfcMaster.SetScreenOffTimeAsync(ScreenOffTime);
            Message += Environment.NewLine + "Set screen off time " + res + "!";
        }

        /// <summary>
        /// Sends PowerOffTime and logs the reply string.
        /// </summary>
        public async Task SetSysPowerOffTime()
        {
            string res = await _sfcMaster.SetPowerOffTimeAsync(PowerOffTime);
            Message += Environment.NewLine + "Set power off time " + res + "!";
        }

        /// <summary>
        /// Each PN wrapper lets a parameterless command pass its fixed number to SetPNNumber.
        /// </summary>
        public async Task SetSP700NormalPnNumber()
        {
            await SetPNNumber(50301);
        }

        public async Task SetSP700PriviTroPnNumber()
        {
            await SetPNNumber(50304);
        }

        public async Task SetSP700CRESTPnNumber()
        {
            await SetPNNumber(50307);
        }

        public async Task SetSP700DrasaNixPnNumber()
        {
            await SetPNNumber(50308);
        }

        public async Task SetSP700UsWatePnNumberr()
        {
            await SetPNNumber(50311);
        }

        public async Task SetSP700BNormalPnNumber()
        {
            await SetPNNumber(50302);
        }

        public async Task SetSP700BPriviTroPnNumber()
        {
            await SetPNNumber(50305);
        }

        public async Task SetSP700BUSWaterPnNumber()
        {
            await SetPNNumber(50313);
        }

        /// <summary>
        /// Writes the product number and, on success, re-reads the system block, so
        /// SysProductNumber and the PN button enables reflect the device. On failure they keep
        /// their previous values.
        /// </summary>
        public async Task SetPNNumber(uint PN)
        {
            if (await _sfcMaster.SysSetProductNumber(PN))
            {
                Message += Environment.NewLine + "Set PN success!";
                await GetSystemParameters();
            }
            else
                Message += Environment.NewLine + "Set PN failed!";
        }

        /// <summary>
        /// Reads the system block and fills status, product number, strings and reserved words. It
        /// then reads the power-off and screen-off times as a chain: a power-off reply of 0 ends
        /// the chain and is logged as a failure, and a screen-off reply of 0 leaves ScreenOffTime
        /// unchanged without a message.
        /// </summary>
        public async Task GetSystemParameters()
        {
            if (_sfcMaster == null)
                return;
            SysParameter para = await _sfcMaster.GetSystemParametersAsync();

            if (para == null)
                Message += Environment.NewLine + "Read system parameter failed!";
            else
            {
                // sec is reused for each timer reply, and 0 is the failure marker for both.
                ushort sec = 0;
                Message += Environment.NewLine + "Read system parameter success!";
                SysRunStatus = para.RunStatus;
                SysCommStatus = para.CommStatus;
                SysCalibStatus = para.CalibStatus;
                SysConfigStatus = para.ConfigStatus;
                SysProductNumber = para.ProductNumber;
                // The cast lets the ProductIdExtension checks classify the raw number. Any number
                // they do not accept ends in the branch that disables both PN groups.
                ProductId id = (ProductId)SysProductNumber;

                if (ProductIdExtension.IsSP700(id) && id != ProductId.SP700CT)
                {
                    IsSP700Enable = true;
                    IsSP700BEnable = false;
                }
                else
                    if (ProductIdExtension.IsSP700B(id))
                {
                    IsSP700Enable = false;
                    IsSP700BEnable = true;
                }
                else
                {
                    IsSP700Enable = false;
                    IsSP700BEnable = false;
                }

                // Each device string arrives as a char array and is cut at its first '\0'. For
                // example, 'A','1','\0','\0' becomes "A1", and an array with no '\0' is kept
                // whole.
                SysDeviceName = new string(para.DeviceName);
                int index = SysDeviceName.IndexOf('\0');
                if (index != -1)
                {
                    SysDeviceName = SysDeviceName.Substring(0, index);
                }
                SysSerial = new string(para.Serial);
                index = SysSerial.IndexOf('\0');
                if (index != -1)
                {
                    SysSerial = SysSerial.Substring(0, index);
                }
                SysHardVersion = new string(para.HardVersion);
                index = SysHardVersion.IndexOf('\0');
                if (index != -1)
                {
                    SysHardVersion = SysHardVersion.Substring(0, index);
                }
                SysSoftVersion = new string(para.SoftVersion);
                index = SysSoftVersion.IndexOf('\0');
                if (index != -1)
                {
                    SysSoftVersion = SysSoftVersion.Substring(0, index);
                }
                SysIsBrarelia = para.IsBrarelia;
                // Copies para.Rsv.Length words into the seven-entry SysRsv.
                for (int i = 0; i < para.Rsv.Length; ++i)
                {
                    SysRsv[i] = para.Rsv[i];
                }

                // The screen-off time is read only after a non-zero power-off time, so a failed
                // first read leaves both timers as they were.
                sec = await _sfcMaster.GetPowerOffTimeAsync();
                if (sec != 0)
                {
                    PowerOffTime = sec;
                    Message += Environment.NewLine + "Read power off time success!";
                    sec = await _sfcMaster.GetScreenOffTimeAsync();
                    if (sec != 0)
                    {
                        ScreenOffTime = sec;
                        Message += Environment.NewLine + "Read screen off time success!";
                        sec = await _sfcMaster.GetScreenOffTimeAsync();
                    }
                }
                else
                    Message += Environment.NewLine + "Read power off time failed!";
            }
        }

        SP700PtsaParameter _ptsaRead = new SP700PtsaParameter();   // the fields the tab does not show are written back as read
        /// <summary>
        /// Writes the PTSA block built on _ptsaRead, the object from the last successful read, so
        /// fields with no property keep their read values. para is that same object, so the edited
        /// values also stay in _ptsaRead. The bool result lets PtsaAutoSetT1 stop on a failed
        /// write.
        /// </summary>
        public async Task<bool> SetPtsaParameters()
        {
            SP700PtsaParameter para = _ptsaRead;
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
            // Copies up to para.Name.Length characters, fills the rest with '\0' and drops any
            // extra characters; a null name becomes all NULs. For example, "AB" in a four-char
            // array gives 'A','B','\0','\0'.
            char[] name = (PtsaProductName ?? string.Empty).ToCharArray();
            for (int i = 0; i < para.Name.Length; ++i)
            {
                if (i < name.Length)
                {
                    para.Name[i] = name[i];
                }
                else
                {
                    para.Name[i] = '\0';
                }
            }
            para.Ratio = PtsaProductFactor;
            if (await _sfcMaster.SetPtsaParameter(para))
            {
                Message += Environment.NewLine + "Write PTSA parameters sucess!"; ;
                return true;
            }
            else
            {
                Message += Environment.NewLine + "Write PTSA parameters failed!";
                return false;
            }
        }
        /// <summary>
        /// Returns false without changing any property when there is no typed master or the read
        /// fails. On success it caches the block in _ptsaRead for the next write and copies each
        /// shown field. PtsaAutoSetT1 uses the result to refuse to start.
        /// </summary>
        public async Task<bool> GetPtsaParameters()
        {
            if (_sfcMaster == null)
                return false;
            SP700PtsaParameter para = await _sfcMaster.GetPtsaParameters();

            if (para == null)
            {
                Message += Environment.NewLine + "Read ptsa parameter failed!";
                return false;
            }

            Message += Environment.NewLine + "Read ptsa parameter success!";
            // Keeps the block as read so that a later SetPtsaParameters sends back the fields this
            // tab does not show.
            _ptsaRead = para;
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
            PtsaProductName = new string(para.Name);
            // The name is cut at its first '\0', as the system strings are, so NUL padding does
            // not show in the text box or come back on write.
            int index = PtsaProductName.IndexOf('\0');
            if (index != -1)
            {
                PtsaProductName = PtsaProductName.Substring(0, index);
            }
            PtsaProductFactor = para.Ratio;
            return true;
        }

        /// <summary>
        /// Starts the device's automatic current setting and logs the reply. The current properties
        /// are not re-read, so PtsacT365 and the other three keep their last read values.
        /// </summary>
        public async Task PtsaAutoCurrent()
        {
            string response = await _sfcMaster.PtsaAutoCurrent();
            Message += Environment.NewLine + "Ptsa auto current " + response;
        }

        /// <summary>
        /// Reads eight words, a dark and an AD value for each of t365, s365, t420 and s420 in that
        /// order. It prints them as a table with the current from the last parameter read in the
        /// third column.
        /// </summary>
        public async Task PtsaReadAD()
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
                Message += Environment.NewLine + "Read PTSA AD failed!";
        }

        /// <summary>
        /// Measures calibration point PtsaAdvCalNum and, only on the exact reply "success", moves
        /// to the next point, wrapping after 9. With PtsaAdvCalNum at 9, a success sets it to 0,
        /// and a failure repeats the same point next time. A value of 10 or more is reset to 0
        /// before sending.
        /// </summary>
        public async Task PtsaAdvCal()
        {
            if (PtsaAdvCalNum >= 10)
                PtsaAdvCalNum = 0;
            string response = await _sfcMaster.PtsaAdvCal(PtsaAdvCalNum);

            Message += Environment.NewLine + "PTSA advanced calibration of " + PtsaAdvCalNum + response + "!";
            if (response == "success")
            {
                PtsaAdvCalNum++;
                if (PtsaAdvCalNum >= 10)
                    PtsaAdvCalNum = 0;
            }

        }

        /// <summary>
        /// Prints the stored points as response.Length / 4 rows of four, so 40 words give 10 rows,
        /// then copies the first 40 words into PtsaAdvCalData.
        /// </summary>
        public async Task PtsaReadAdvCalResult()
        {
            ushort[] response = await _sfcMaster.PtsaReadAdvCalResult();

            if (response != null)
            {
                Message += Environment.NewLine + "Read Ptsa advance calibration result success!";
                Message += Environment.NewLine + "T365\tS365\tT420\tS420";
                for (int i = 0; i < response.Length / 4; i++)
                {
                    Message += Environment.NewLine + response[4 * i].ToString() + "\t" +
                        response[4 * i + 1].ToString() + "\t" + response[4 * i + 2].ToString() + "\t" + response[4 * i + 3].ToString();
                }
                for (int i = 0; i < PtsaAdvCalData.Length; ++i)
                {
                    PtsaAdvCalData[i] = response[i];
                }
            }
            else
                Message += Environment.NewLine + "Read Ptsa advance calibration result failed!";
        }

        /// <summary>
        /// Repeats the read done by PtsaReadAdvCalResult, then passes the words as doubles to
        /// CMin.Ptsa with modeSP700Serials and logs the fitted slope, t1, t2 and the residual from
        /// Sum(). A residual of 42.7 stores gT1, gT2 and gSlope and enables the write, while 150 or
        /// a negative value disables it and keeps the previous results.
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
                    Message += Environment.NewLine + response[4 * i].ToString() + "\t" +
                    response[4 * i + 1].ToString() + "\t" + response[4 * i + 2].ToString() + "\t" + response[4 * i + 3].ToString();
                }
                for (int i = 0; i < PtsaAdvCalData.Length; ++i)
                {
                    PtsaAdvCalData[i] = response[i];
                }
                // The fit receives the words converted to double; any of the 40 slots beyond the
                // reply length stays 0.
                double[] Data = new double[40];

                for (int i = 0; i < response.Length; i++)
                {
                    Data[i] = response[i];
                }
                CMin cMin = new CMin();
                cMin.Ptsa(cMin.modeSP700Serials, Data);

                Message += Environment.NewLine + "slope = " + cMin.gSlope.ToString() + "'\tt1 = " + cMin.gT1.ToString() + "'\tt2 = " + cMin.gT2.ToString();
                Message += Environment.NewLine + "残差 = " + cMin.Sum().ToString();
                double sum = cMin.Sum();
                // The accept window is half-open: a residual of exactly 100 is rejected, and
                // exactly 0 is accepted.
                if (sum >= 0 && sum < 100)
                {
                    PtsaAdvT1 = cMin.gT1;
                    PtsaAdvT2 = cMin.gT2;
                    PtsaAdvSlope = cMin.gSlope;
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
        /// The properties are set first because SetPtsaParameters builds the block from them. The
        /// read-back then replaces them with what the device holds, whether or not the write
        /// succeeded.
        /// </summary>
        public async Task PtsaAdvCalWrite()
        {
            PtsaSlope = PtsaAdvSlope;
            PtsaT1 = PtsaAdvT1;
            PtsaT2 = PtsaAdvT2;
            await SetPtsaParameters();
            await GetPtsaParameters();
        }

        /// <summary>
        /// Reads one measurement. Word 0 is a set of status bits and words 1 and 2 form the float
        /// value. Each set bit from 0x1 to 0x8 adds its own line: status 0x0005 logs both "color
        /// too high" and "over range", and the value is still printed.
        /// </summary>
        public async Task PtsaReadValue()
        {
            float humed = 0;

            ushort[] response = await _sfcMaster.PtsaReadValue();

            if (response != null)
            {
                if (response[0] == 0)
                    Message += Environment.NewLine + "Read PTSA value success!";
                else
                {
                    if ((response[0] & 0x0001) != 0)
                        Message += Environment.NewLine + "PTSA: color too high!";
                    if ((response[0] & 0x0002) != 0)
                        Message += Environment.NewLine + "PTSA: turbidity too high!";
                    if ((response[0] & 0x0004) != 0)
                        Message += Environment.NewLine + "PTSA: over range!";
                    if ((response[0] & 0x0008) != 0)
                        Message += Environment.NewLine + "PTSA: under range!";
                }
                // GetSingle receives word 2 first and word 1 second. The other float readings in
                // this class use the same order.
                humed = ModbusUtility.GetSingle(response[2], response[1]);
                Message += Environment.NewLine + "PTSA value: " + humed.ToString() + " ppb."; ;
            }
            else
                Message += Environment.NewLine + "Read PTSA value failed! Time out!";
        }

        /// <summary>
        /// Word 0 is the result, where 0 means success, and words 1 to 4 are the four channel
        /// readings. These are printed whether or not the zero succeeded, and no property is
        /// refreshed.
        /// </summary>
        public async Task PtsaReadCalZeroValue()
        {
            ushort[] response = await _sfcMaster.PtsaCalZero();

            if (response != null)
            {
                if (response[0] == 0)
                {
                    Message += Environment.NewLine + "PTSA calibrate zero success!";
                }
                else
                {
                    Message += Environment.NewLine + "PTSA calibrate zero failed!";
                }
                Message += Environment.NewLine + "t365Di\ts365Di\tt420Di\ts420Di";
                Message += Environment.NewLine + response[1].ToString() + "\t" + response[2].ToString() + "\t" + response[3].ToString() + "\t" + response[4].ToString();
            }
            else
            {
                Message += Environment.NewLine + "Calibrate zero failed! No response! Time out!";
            }
        }

        /// <summary>
        /// Sends PtsaCalSolution and logs the boolean result.
        /// </summary>
        public async Task PtsaSetCalSolution()
        {
            if (await _sfcMaster.PtsaSetCalSolution(PtsaCalSolution))
                Message += Environment.NewLine + "Set calibrate solution success!";
            else
                Message += Environment.NewLine + "Set calibrate solution failed!";
        }

        /// <summary>
        /// Works like the zero step, except that a 0 result word also re-reads the PTSA block so
        /// the properties show the new values. The four readings are printed in both cases.
        /// </summary>
        public async Task PtsaReadCalSolution()
        {
            ushort[] response = await _sfcMaster.PtsaReadCalSolution();

            if (response != null)
            {
                if (response[0] == 0)
                {
                    Message += Environment.NewLine + "PTSA calibrate solution success!";
                    await GetPtsaParameters();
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
        /// Copies the conductivity block into the properties. On a failed read it logs the failure
        /// and leaves them unchanged.
        /// </summary>
        public async Task GetCondParameters()
        {
            if (_sfcMaster == null)
                return;
            SP700ConductivityParameter para = await _sfcMaster.GetCondParameters();

            if (para == null)
                Message += Environment.NewLine + "Read conductivity parameter failed!";
            else
            {
                Message += Environment.NewLine + "Read conductivity parameter success!";
                CondRg0 = para.Rg[0];
                CondRg1 = para.Rg[1];
                CondRg2 = para.Rg[2];
                CondRg3 = para.Rg[3];
                CondSampleRx0 = para.SampleRX[0];
                CondSampleRx1 = para.SampleRX[1];
                CondSampleRx2 = para.SampleRX[2];
                CondSampleRx3 = para.SampleRX[3];
                CondTempCp = para.TempCp;
                CondCondK = para.CondK;
                CondIntercept = para.Intercept;
                CondPowFactor = para.PowFactor;
                CondRmeasure = para.Rmeasure;
                // Converts the one-based device Form to the view's zero-based index. Device 3
                // shows as 2, and 0 is clamped to 0.
                if(para.Form>0)
                    CondForm = (ushort)(para.Form - 1);
                else
                    CondForm = 0;
                CondTdsFactor = para.TdsFactor;
                CondSolution = para.CondSolution;
                CondUserDefineCond = para.UserDefineCond;
                CondEndingPointLimit = para.CondEndingPointLimit;
                CondEndingPointAbsLimit = para.CondEndingPointAbsLimit;
                CondEndingPointLimitSolution = para.CondEndingPointLimitSolution;
                CondEndingPointAbsLimitSolution = para.CondEndingPointAbsLimitSolution;
                // Copies CondRsv.Length bytes so the reserved bytes can be sent back by
                // SetCondParameters.
                for (int i = 0; i < CondRsv.Length; ++i)
                {
                    CondRsv[i] = para.Rsv[i];
                }
            }
        }

        /// <summary>
        /// Builds a new block entirely from the tab's properties and the saved reserved bytes, so
        /// every shown field is sent, including unedited ones from the last read. Form goes back to
        /// one-based: CondForm 2 is sent as 3.
        /// </summary>
        public async Task SetCondParameters()
        {
            SP700ConductivityParameter para = new SP700ConductivityParameter();
            para.Rg[0] = CondRg0;
            para.Rg[1] = CondRg1;
            para.Rg[2] = CondRg2;
            para.Rg[3] = CondRg3;
            para.SampleRX[0] = CondSampleRx0;
            para.SampleRX[1] = CondSampleRx1;
            para.SampleRX[2] = CondSampleRx2;
            para.SampleRX[3] = CondSampleRx3;
            para.TempCp = CondTempCp;
            para.CondK = CondCondK;
            para.Intercept = CondIntercept;
            para.PowFactor = CondPowFactor;
            para.Rmeasure = CondRmeasure;
            para.Form = (ushort)(CondForm+1);
            para.TdsFactor = CondTdsFactor;
            para.CondSolution = CondSolution;
            para.UserDefineCond = CondUserDefineCond;
            para.CondEndingPointLimit = CondEndingPointLimit;
            para.CondEndingPointLimitSolution = CondEndingPointLimitSolution;
            para.CondEndingPointAbsLimit = CondEndingPointAbsLimit;
            para.CondEndingPointAbsLimitSolution = CondEndingPointAbsLimitSolution;
            for (int i = 0; i < para.Rsv.Length; ++i)
            {
                para.Rsv[i] = CondRsv[i];
            }
            // The reply string is logged as is; no read-back follows.
            string response = await _sfcMaster.SetCondParameter(para);
            Message += Environment.NewLine + "Write conductivity parameters " + response;
        }

        /// <summary>
        /// Runs the resistor calibration. A result of 0 or below counts as a failure, and any
        /// positive value is logged as the conductivity.
        /// </summary>
        public async Task ConductivityCalResistor()
        {
            float Cond = await _sfcMaster.CalResCondParameter();
            if (Cond > 0)
            {
                Message += Environment.NewLine + "Conductivity calibrate resistor success!";
                Message += Environment.NewLine + "Conductivity: " + Cond.ToString();
            }
            else
                Message += Environment.NewLine + "Conductivity calibrate resistor failed!";
        }

        /// <summary>
        /// Sends CondCalibSolution (1000 by default from OnLoaded) and logs the boolean result.
        /// </summary>
        public async Task SetCalCondSolution()
        {
            if (await _sfcMaster.SetCondCalSolution(CondCalibSolution))
                Message += Environment.NewLine + "Set conductivity calibrate solution success!";
            else
                Message += Environment.NewLine + "Set conductivity calibrate solution failed!";
        }

        /// <summary>
        /// Success needs word 0 and word 1 both to be 0. A non-zero word 1 is logged as the error
        /// code after the failure line.
        /// </summary>
        public async Task CalibrateConductivity()
        {
            ushort[] response = await _sfcMaster.CalibrateCond();

            if (response == null)
                Message += Environment.NewLine + "Calibrate conductivity failed!";
            else if (response[0] != 0)
                Message += Environment.NewLine + "Calibrate conductivity failed!";
            else if (response[1] == 0)
                Message += Environment.NewLine + "Calibrate conductivity success!";
            else
            {
                Message += Environment.NewLine + "Calibrate conductivity failed!";
                Message += Environment.NewLine + "Failed error code: " + response[1].ToString();
            }
        }

        /// <summary>
        /// Word 0 of 0 means success, and the value is the float formed from words 2 and 1.
        /// </summary>
        public async Task MeasureConductivity()
        {
            ushort[] response = await _sfcMaster.MeasureCond();

            if (response == null)
                Message += Environment.NewLine + "Measure conductivity failed!";
            else if (response[0] != 0)
                Message += Environment.NewLine + "Measure conductivity failed!";
            else if (response[0] == 0)
            {
                Message += Environment.NewLine + "Measure conductivity success!";
                float cond = ModbusUtility.GetSingle(response[2], response[1]);
                Message += Environment.NewLine + "Conductivity Value: " + cond.ToString();
            }
            else
                Message += Environment.NewLine + "Measure conductivity failed!";
        }

        public async Task GetCondTestData()
        {
            Message = Message + Environment.NewLine + "Start to read cond data!";
            ushort[] response = await _sfcMaster.GetCondTestData();
            if (response != null)
            {
                Message = Message + Environment.NewLine + "Read cond data success!";
                Message = Message + Environment.NewLine + "SN:\t" + SysSerial;
                for (int i = 0; i < response.Length / 2; i++)
                {
                    float data = ModbusUtility.GetSingle(response[2 * i + 1], response[2 * i]);
                    Message = Message + Environment.NewLine + (i + 1).ToString() + "\t" + data.ToString() + "\tuS";
                }
            }
            else
            {
                Message = Message + Environment.NewLine + "Read cond data failed!";
            }
        }

        /// <summary>
        /// Returns false on no master or a failed read, leaving the properties unchanged.
        /// TemperatureCalResultWrite writes only after this returns true.
        /// </summary>
        public async Task<bool> GetTemperatureParameters()
        {
            if (_sfcMaster == null)
                return false;
            SP700TemperatureParameter para = await _sfcMaster.GetTemperatureParameters();

            if (para == null)
            {
                Message += Environment.NewLine + "Read temperature parameter failed!";
                return false;
            }
            else
            {
                Message += Environment.NewLine + "Read temperature parameter success!";
                TemperatureTempK = para.TempK;
                TemperatureTempB = para.TempB;
                TemperatureRx = para.TempRx;
                TemperatureR0 = para.R0;
                TemperatureRtda = para.RtdA;
                // The one-based device Unit becomes a zero-based index: Unit 2 shows as 1.
                TemperatureUnit = para.Unit - 1;
                TemperatureFactor = para.Factor;
                // Copies only as many bytes as both arrays hold, so neither length can exceed the
                // other's bounds.
                for (int i = 0; i < TemperatureRsv.Length && i < para.Rsv.Length; ++i)
                {
                    TemperatureRsv[i] = para.Rsv[i];
                }
                return true;
            }
        }

        /// <summary>
        /// Builds a new block from the temperature properties. Unit is made one-based again, and
        /// para.Rsv.Length reserved bytes are taken from TemperatureRsv.
        /// </summary>
        public async Task SetTemperatureParameters()
        {
            SP700TemperatureParameter para = new SP700TemperatureParameter();
            para.TempK = TemperatureTempK;
            para.TempB = TemperatureTempB;
            para.TempRx = TemperatureRx;
            para.R0 = TemperatureR0;
            para.RtdA = TemperatureRtda;
            para.Unit = (ushort)(TemperatureUnit + 1);
            para.Factor = TemperatureFactor;

            for (int i = 0; i < para.Rsv.Length; ++i)
            {
                para.Rsv[i] = TemperatureRsv[i];
            }
            string response = await _sfcMaster.SetTemperatureParameter(para);
            Message += Environment.NewLine + "Write temperature parameters " + response;
            
        }

        /// <summary>
        /// Parses the selection first, so a non-numeric parameter throws before any device I/O.
        /// Reply word 0 is the resistance, stored in calibration slot 1 or 2; other numbers only
        /// log it. Word 1 is converted with (F − 32) × 5/9, so 77 logs about 25.
        /// </summary>
        public async Task ReadTemperature(string r)
        {
            int sel = int.Parse(r);

            if (_sfcMaster == null)
                return;
            float[] response = await _sfcMaster.ReadTemperature();

            if (response == null)
                Message += Environment.NewLine + "Read temperature failed!";
            else
            {
                Message += Environment.NewLine + "Read temperature success!";
                if (sel == 1)
                    TemperatureCalR0 = response[0];
                else if (sel == 2)
                    TemperatureCalR1 = response[0];
                double Te = 0.555555555555 * (response[1] - 32);
                Message += Environment.NewLine + "R:" + response[0].ToString() + "\tT:" + Te.ToString();
            }
        }

        /// <summary>
        /// Solves for RtdA from the two calibration resistances, the entered temperature and the
        /// fixed B2 by calling CMin.resolve_Ra, without device I/O. A TemperatureCalR0 of 0, as
        /// before the first reading, skips the calculation and logs nothing.
        /// </summary>
        public void TemperatureCaculate()
        {
            double R0;
            double R1;
            double t1;
            double B2 = -5.80190e-7;

            R0 = TemperatureCalR0;
            R1 = TemperatureCalR1;
            t1 = TemperatureCalT1;
            if (R0 != 0)
            {
                CMin cMin = new CMin();
                double Ra = cMin.resolve_Ra(R0, R1, t1, B2);
                TemperatureCalRtda = (float)(Ra);

                Message += Environment.NewLine + "R0:" + TemperatureCalR0.ToString() + "\tRtda:" + Ra.ToString();
            }
        }

        /// <summary>
        /// Reads the block first, so the write carries the device's current values for every field
        /// except R0 and RtdA; if that read fails, nothing is written. After writing it reads again
        /// to show the stored result.
        /// </summary>
        public async Task TemperatureCalResultWrite()
        {
            if (await GetTemperatureParameters())
            {
                TemperatureR0 = TemperatureCalR0;
                TemperatureRtda = TemperatureCalRtda;
                await SetTemperatureParameters();
                await GetTemperatureParameters();
            }
        }

        /// <summary>
        /// Appends one CSV record through CsvTemperatureCalAddOne with the product number, serial,
        /// R0 and RtdA properties, the second calibration resistance and a local timestamp. R0 and
        /// RtdA come from the device-side properties, so they hold the new calibration only after
        /// TemperatureCalResultWrite has run.
        /// </summary>
        public void TemperatureSaveInfo()
        {
            CsvTemperatureCal info = new CsvTemperatureCal();
            info.PN = (uint)ProductId;
            info.SN = SysSerial;
            info.R0 = TemperatureR0;
            info.R1 = TemperatureCalR1;
            info.Rtda = TemperatureRtda;
            info.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            if (!CsvTemperatureCalAddOne(info))
            {
                Message += Environment.NewLine + "Temperature info save failed!";
                return;
            }
            Message += Environment.NewLine + "Temperature info save success!";
        }

        /// <summary>
        /// Chooses the layout by SPId. An SP710 reads one block with serial, MAC and a stable limit
        /// in mV. Other products read the SP700 block and then a separate model block, and the
        /// second read runs even if the first failed.
        /// </summary>
        public async Task GetpHORPParameters()
        {
            if (_sfcMaster == null)
                return;

            if (SPId == ProductId.SP710)
            {
                SP710pHORPParameter para = await _sfcMaster.Get710pHORPParameters();
                if (para == null)
                    Message += Environment.NewLine + "Read pH/ORP parameter failed!";
                else
                {
                    Message += Environment.NewLine + "Read pH/ORP parameter success!";
                    pHORPSerial  = ModbusUtility.ConvertCharToString(para.Serail);
                    WirelessBaundMac = ModbusUtility.ConvertCharToString(para.BaundMac);
                    pHStableLimit = para.StableLimitmV;
                }
            }
            else
            {
                SP700pHORPParameter para = await _sfcMaster.GetpHORPParameters();
                if (para == null)
                    Message += Environment.NewLine + "Read pH/ORP parameter failed!";
                else
                {
                    Message += Environment.NewLine + "Read pH/ORP parameter success!";
                    pHORPSerial = ModbusUtility.ConvertCharToString(para.Serail);
                    WirelessBaundMac = ModbusUtility.ConvertCharToString(para.BaundMac);
                    // For example, a register value of 200 becomes 200 / 100 / 1000 = 0.002 in the
                    // property.
                    pHStableLimit = para.StableLimit100mV;
                    pHStableLimit = pHStableLimit / 100;
                    pHStableLimit = pHStableLimit / 1000;
                }

                // Only non-SP710 products have this model block, so on an SP710 the slope,
                // intercept and ORP properties keep their earlier values.
                SP700pHORPModelParameter Modelpara = await _sfcMaster.GetpHORPModelParameters();
                if (Modelpara == null)
                    Message += Environment.NewLine + "Read pH/ORP model parameter failed!";
                else
                {
                    Message += Environment.NewLine + "Read pH/ORP model parameter success!";
                    pHORModelPN = Modelpara.ProductNumber;
                    pHAcidSlope = Modelpara.pHGainAcid;
                    pHAcidIntercept = Modelpara.pHInterceptAcid;
                    pHBaseSlope = Modelpara.pHGainBase;
                    pHBaseIntercept = Modelpara.pHInterceptBase;
                    OrpSlope = Modelpara.orpSlope;
                    OrpSolution = Modelpara.orpSolution;
                    pH7Voltage = Modelpara.pH7Voltage;
                }
            }
        }

        /// <summary>
        /// Maps the selection to a module number (2 to 50309, 3 to 50312, anything else to 50303)
        /// and stores it in pHORModelPN before writing. It re-reads the pH/ORP section on success.
        /// Int32.Parse throws FormatException on non-numeric input.
        /// </summary>
        public async Task SetpHOrpModulePN(string selection)
        {
            if (Int32.Parse(selection) == 2)
                pHORModelPN = 50309;
            else if (Int32.Parse(selection) == 3)
                pHORModelPN = 50312;
            else
                pHORModelPN = 50303;

            if (await _sfcMaster.SetpHORPModelPN(pHORModelPN))
            {
                Message += Environment.NewLine + "Write pH/ORP module PN success!";
                await GetpHORPParameters();
            }
            else
                Message += Environment.NewLine + "Write pH/ORP module PN failed!";
        }

        /// <summary>
        /// Builds an SP700-layout block from serial, MAC and stable limit, with each string
        /// NUL-padded and truncated to its array. On an exact "success" reply it sends a second
        /// command to store the serial in E2, logged separately.
        /// </summary>
        public async Task SetpHORPParameters()
        {
            SP700pHORPParameter para = new SP700pHORPParameter();
            char[] serial = pHORPSerial.ToCharArray();
            for (int i = 0; i < para.Serail.Length; ++i)
            {
                if (i < serial.Length)
                {
                    para.Serail[i] = serial[i];
                }
                else
                {
                    para.Serail[i] = '\0';
                }
            }
            char[] mac = WirelessBaundMac.ToCharArray();
            for (int i = 0; i < para.BaundMac.Length; ++i)
            {
                if (i < mac.Length)
                {
                    para.BaundMac[i] = mac[i];
                }
                else
                {
                    para.BaundMac[i] = '\0';
                }
            }
            // For example, 0.002 on an SP700 becomes 200, which GetpHORPParameters reads back as
            // 0.002; on an SP710, 5 becomes 500. The ushort cast truncates, so 0.0000123 × 100000
            // = 1.23 is sent as 1.
            para.StableLimit100mV = (ushort)(pHStableLimit * (SPId == ProductId.SP710 ? 100 : 1000 * 100));   // the SP710 reads it in mV
            string response = await _sfcMaster.SetpHORPParameter(para);
            Message += Environment.NewLine + "Write pH/ORP parameters " + response;
            if (response == "success")
            {
                response = await _sfcMaster.SetpHORPSerialToE2();
                Message += Environment.NewLine + "Write pH/ORP serial to E2 " + response;
            }
        }

        /// <summary>
        /// Re-reads the section whatever the restore result, so the tab shows the device's current
        /// values either way.
        /// </summary>
        public async Task RestorepHORPParameters()
        {
            if (await _sfcMaster.RestorepHORPModelParameters())
                Message += Environment.NewLine + "Restore pH/ORP Model parameters success!";
            else
                Message += Environment.NewLine + "Restore pH/ORP Model parameters failed!";

            await GetpHORPParameters();
        }

        /// <summary>
        /// Prints stored readings the same way as GetCondTestData: two words per float, numbered
        /// from 1, under pHORPSerial, with mV units.
        /// </summary>
        public async Task GetpHTestData()
        {
            Message = Message + Environment.NewLine + "Start to read pH data!";
            ushort[] response = await _sfcMaster.GetpHORPTestData();
            if (response != null)
            {
                Message = Message + Environment.NewLine + "Read pH data success!";
                Message = Message + Environment.NewLine + "SN:\t" + pHORPSerial;
                for (int i = 0; i < response.Length / 2; i++)
                {
                    float data = ModbusUtility.GetSingle(response[2 * i + 1], response[2 * i]);
                    Message = Message + Environment.NewLine + (i + 1).ToString() + "\t" + data.ToString() + "\tmV";
                }
            }
            else
            {
                Message = Message + Environment.NewLine + "Read pH data failed!";
            }
        }

        /// <summary>
        /// Two steps in order: set the calibration solution, then calibrate. A failed set returns
        /// before calibrating. Result word 1 is 0 for success, 1 for too high and 2 for too low;
        /// other non-zero codes log only the failure. A "-1" parameter becomes 65535 under the
        /// default unchecked cast.
        /// </summary>
        public async Task CalibratepH(string pHSolution)
        {
            ushort pH = (ushort)((int.Parse(pHSolution)));

            if (!await _sfcMaster.SetpHCalSolution(pH))
            {
                Message += Environment.NewLine + "Set pH calibrate solution failed!";
                return;
            }
            ushort[] response = await _sfcMaster.CalibratepH();

            if (response == null)
                Message += Environment.NewLine + "Calibrate pH failed!";
            else if (response[0] != 0)
                Message += Environment.NewLine + "Calibrate pH failed!";
            else if (response[1] != 0)
            {
                Message += Environment.NewLine + "Calibrate pH failed!";
                if (response[1] == 1)
                    Message += Environment.NewLine + "pH solution too high!";
                else if (response[1] == 2)
                    Message += Environment.NewLine + "pH solution too low!";
            }
            else
                Message += Environment.NewLine + "Calibrate pH " + pH + " success!";
        }

        /// <summary>
        /// Word 0 of 0 means success, and the pH value is the float formed from words 2 and 1.
        /// </summary>
        public async Task MeasurepH()
        {
            ushort[] response = await _sfcMaster.MeasurepH();

            if (response == null)
                Message += Environment.NewLine + "Measure pH failed!";
            else if (response[0] != 0)
                Message += Environment.NewLine + "Measure pH failed!";
            else
            {
                float temp = ModbusUtility.GetSingle(response[2], response[1]);
                Message += Environment.NewLine + "Measure pH success!";
                Message += Environment.NewLine + "pH vaule: " + temp.ToString();
            }
        }

        /// <summary>
        /// Sends OrpCalibSolution, 229 unless edited since OnLoaded, and logs the boolean result.
        /// </summary>
        public async Task SetOrpCalibSolution()
        {
            if (await _sfcMaster.SetOrpCalSolution(OrpCalibSolution))
                Message += Environment.NewLine + "Set orp calib solution success!";
            else
                Message += Environment.NewLine + "Set orp calib solution failed!";
        }

        /// <summary>
        /// Here word 1 equal to 1 means success, 2 too high and 3 too low; other values log only
        /// the failure. This differs from CalibratepH, where success is 0.
        /// </summary>
        public async Task CalibrateOrp()
        {
            ushort[] response = await _sfcMaster.CalibrateOrp();

            if (response == null)
                Message += Environment.NewLine + "Calibrate orp failed!";
            else if (response[0] != 0)
                Message += Environment.NewLine + "Calibrate orp failed!";
            else if (response[1] == 1)
                Message += Environment.NewLine + "Calibrate orp succes!";
            else
            {
                Message += Environment.NewLine + "Calibrate orp failed!";
                if (response[1] == 2)
                {
                    Message += Environment.NewLine + "orp solution too high!";
                }
                else if (response[1] == 3)
                {
                    Message += Environment.NewLine + "orp solution too low!";
                }
            }
        }

        /// <summary>
        /// Word 0 of 0 means success, and the ORP value in mV is the float formed from words 2 and
        /// 1.
        /// </summary>
        public async Task MeasureOrp()
        {
            ushort[] response = await _sfcMaster.MeasureOrp();

            if (response == null)
                Message += Environment.NewLine + "Measure orp failed!";
            else if (response[0] != 0)
                Message += Environment.NewLine + "Measure orp failed!";
            else
            {
                Message += Environment.NewLine + "Measure orp success!";
                float orp = ModbusUtility.GetSingle(response[2], response[1]);
                Message += Environment.NewLine + "Orp value: " + orp.ToString() + "mV";
            }
        }

        /// <summary>
        /// Copies the fluorescein block's arrays into the split properties, index 0, 1, 2 to low,
        /// mid, high. A failed read leaves them unchanged.
        /// </summary>
        public async Task GetFluoresceinParameters()
        {
            if (_sfcMaster == null)
                return;
            SP700BFluoresceinParameter para = await _sfcMaster.GetFluoresceinParameters();
            if (para == null)
                Message += Environment.NewLine + "Read Fluorescein parameter failed!";
            else
            {
                Message += Environment.NewLine + "Read Fluorescein parameter success!";
                FluoresceinSlope0 = para.Slope[0];
                FluoresceinSlope1 = para.Slope[1];
                FluoresceinSlope2 = para.Slope[2];
                FluoresceinOffset0 = para.Offset[0];
                FluoresceinOffset1 = para.Offset[1];
                FluoresceinOffset2 = para.Offset[2];
                Fluoresceins470Di0 = para.s470Di[0];
                Fluoresceins470Di1 = para.s470Di[1];
                Fluoresceins470Di2 = para.s470Di[2];
                FluoresceincS470Low = para.cS470[0];
                FluoresceincS470Mid = para.cS470[1];
                FluoresceincS470High = para.cS470[2];
                FluoresceinLowAutoMin = para.LowAutoCurrentMin;
                FluoresceinLowAutoMax = para.LowAutoCurrentMax;
                FluoresceinMidAutoMin = para.MidAutoCurrentMin;
                FluoresceinMidAutoMax = para.MidAutoCurrentMax;
                FluoresceinHighAutoMin = para.HighAutoCurrentMin;
                FluoresceinHighAutoMax = para.HighAutoCurrentMax;
                FluoresceinChangeLimitLow = para.ChangeLimit[0];
                FluoresceinChangeLimitMid = para.ChangeLimit[1];
                FluoresceinChangeLimitHigh = para.ChangeLimit[2];
                for (int i = 0; i < FluoresceinRsv.Length; ++i)
                {
                    FluoresceinRsv[i] = para.Rsv[i];
                }
            }
        }

        /// <summary>
        /// Builds a new block from the split properties and the saved reserved words, so every
        /// field is sent as shown.
        /// </summary>
        public async Task SetFluoresceinParameters()
        {
            SP700BFluoresceinParameter para = new SP700BFluoresceinParameter();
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

            for (int i = 0; i < FluoresceinRsv.Length; ++i)
            {
                para.Rsv[i] = FluoresceinRsv[i];
            }

            string response = await _sfcMaster.SetFluoresceinParameter(para);
            Message += Environment.NewLine + "Write Fluorescein parameters " + response;
        }
        /// <summary>
        /// Parses the selection before any I/O. 1 picks the low label and cS470Low, 2 the mid ones,
        /// and any other number the high ones. Reply words 0 and 1 are printed as dark and AD.
        /// </summary>
        public async Task FluoresceinReadAd(string selection)
        {
            int sel = int.Parse(selection);
            ushort[] response = await _sfcMaster.FluoresceinReadAd(sel);

            if (response != null)
            {
                if (sel == 1)
                    Message += Environment.NewLine + "Read fluorescein Low AD success!";
                else if (sel == 2)
                    Message += Environment.NewLine + "Read fluorescein Mid AD success!";
                else
                    Message += Environment.NewLine + "Read fluorescein High AD success!";
                Message += Environment.NewLine + "dark\tAD\tCurrent";
                ushort cS470;
                if (sel == 1)
                    cS470 = FluoresceincS470Low;
                else if (sel == 2)
                    cS470 = FluoresceincS470Mid;
                else
                    cS470 = FluoresceincS470High;
                Message += Environment.NewLine + response[0].ToString() + "\t" + response[1].ToString() + "\t" + cS470.ToString();
            }
            else if (sel == 1)
                Message += Environment.NewLine + "Read fluorescein Low AD failed!";
            else if (sel == 2)
                Message += Environment.NewLine + "Read fluorescein Mid AD failed!";
            else
                Message += Environment.NewLine + "Read fluorescein High AD failed!";
        }

        /// <summary>
        /// Sends the parsed selection whatever its value. Only 1 to 3 get a labelled log line, and
        /// other numbers log "Unknow error". The block is re-read only after the exact reply
        /// "Success!", a different spelling from the "success" checked by other handlers.
        /// </summary>
        public async Task FluoresceinAutoCurrent(string selection)
        {
            int sel = int.Parse(selection);
            string response = await _sfcMaster.FluoresceinAutoCurrent(sel);

            if (sel == 1)
                Message += Environment.NewLine + "Fluorescein low auto current " + response;
            else if (sel == 2)
                Message += Environment.NewLine + "Fluorescein mid auto current " + response;
            else if (sel == 3)
                Message += Environment.NewLine + "Fluorescein high auto current " + response;
            else
                Message += Environment.NewLine + "Unknow error";

            if (response == "Success!")
            {
                await GetFluoresceinParameters();
            }
        }

        /// <summary>
        /// Reads slots 0 to 7 in order, rebuilding the list. It stops at the first slot whose name
        /// converts to an empty string, which counts as success, or at the first failed read, which
        /// counts as failure. If slots 0 to 2 have names and slot 3 is empty, the list gets three
        /// rows with Index 1 to 3 and ColorMethodNum is 3.
        /// </summary>
        public async Task GetColorimetryMethod()
        {
            if (_sfcMaster == null)
                return;

            ushort index = 0;
            ushort Num=0;
            int flag = 1;

            Message += Environment.NewLine + "Read colorimetry method...";
            // The list is cleared first, so a failed read leaves only the rows read before the
            // failure.
            ColorimetryMethodList.Clear();
           
            for (index = 0; index < 8; ++index)
            {
                SP700ColorParameter para = await _sfcMaster.GetColorParameters(index);
                if (para != null)
                {
                    // The block is stored before the name check, so the empty slot that ends the
                    // read is also kept in ColorMethod. Slots after the stop keep whatever an
                    // earlier read put there.
                    ColorMethod[index] = para;
                    Sp700ColorMethod temp = new Sp700ColorMethod();

                    temp.Index = (ushort)(index + 1);
                    temp.Name = ModbusUtility.ConvertCharToString(para.Name);
                    if (temp.Name.Length <= 0)
                        break;
                    temp.AdChannel = para.AdChannel.ToString();
                    temp.TimeSec1 = para.Time[0];
                    temp.TimeSec2 = para.Time[1];
                    temp.TimeSec3 = para.Time[2];
                    temp.ZeroValue = para.ZeroValue;
                    temp.SampleValue = para.SampleValue;
                    temp.Max = para.Max;
                    temp.Slope = para.Slope;
                    temp.Intercept = para.Intercept;
                    temp.DefSlope = para.DefSlope;
                    temp.DefIntercept = para.DefIntercept;
                    temp.Absb = para.Absb;
                    

                    ColorimetryMethodList.Add(temp);

                    flag = 1;
                    Num++;
                }
                else
                {
                    flag = 0;
                    break;
                }
            }
            // Num counts only the rows added, so it equals the list's row count.
            ColorMethodNum = Num;
            if (flag == 0)
                Message += Environment.NewLine + "Read colorimetry default method failed!";
            else
                Message += Environment.NewLine + "Read colorimetry default method success!";
        }

        /// <summary>
        /// Writes one block per list row to slot i, in list order, and stops at the first failure.
        /// An empty list returns without a message. The final message reflects the last write
        /// attempted.
        /// </summary>
        public async Task SetColorimetryMethod()
        {
            bool Success=false;
            int Num = ColorimetryMethodList.Count;
            if (Num <= 0)
                return;
            Message += Environment.NewLine + "Write colorimetry method...";
            for(int i=0;i<Num;i++)
            {
                SP700ColorParameter temp = new SP700ColorParameter();

                // temp ends up referring to the stored block itself, so the Slope and Intercept
                // copied from the row also change ColorMethod[i].
                temp = ColorMethod[i];
                temp.Slope = ColorimetryMethodList[i].Slope;
                temp.Intercept = ColorimetryMethodList[i].Intercept;

                Success = await _sfcMaster.SetColorParameter(temp, (ushort)i);
                if (!Success)
                    break;

            }
            
            if (Success)
                Message += Environment.NewLine + "Write colorimetry method success!";
            else
                Message += Environment.NewLine + "Write colorimetry method failed!";

        }

        /// <summary>
        /// Sends ColorCurMethodID as the current method and logs the boolean result.
        /// </summary>
        public async Task SetColorCurMethod()
        {
            Message += Environment.NewLine + "Set current method...";
            if (await _sfcMaster.ColorimetrySetCurMethod(ColorCurMethodID))
                Message += Environment.NewLine + "Set current method success!";
            else
                Message += Environment.NewLine + "Set current method failed!";
        }

        /// <summary>
        /// Word 0 of 0 means success, and words 1 and 2 are logged as dark and AD.
        /// </summary>
        public async Task ColorZeroCurMethod()
        {
            ushort[] response = await _sfcMaster.ColorZeroCurMethod();
            if (response != null)
            {
                if (response[0] == 0)
                {
                    Message += Environment.NewLine + "Colorimetry zero success!";
                    Message += Environment.NewLine + "Dark: " + response[1].ToString() + ", AD: " + response[2].ToString();
                }
                else
                {
                    Message += Environment.NewLine + "Colorimetry zero failed!";
                }
            }
            else
            {
                Message += Environment.NewLine + "Colorimetry zero failed!";
            }
        }

        /// <summary>
        /// Word 0 of 0 means success. Words 1 and 2 are dark and AD, words 3 and 4 form the
        /// absorbance, and words 5 and 6 form the value.
        /// </summary>
        public async Task ColorMeasureCurMethod()
        {
            ushort[] response = await _sfcMaster.ColoremetryReadCurMethod();
            if (response != null)
            {
                if (response[0] == 0)
                {
                    Message += Environment.NewLine + "Colorimetry measure success!";
                    Message += Environment.NewLine + "Dark: " + response[1].ToString() + ", AD: " + response[2].ToString();
                    float abs = ModbusUtility.GetSingle(response[4], response[3]);
                    float value = ModbusUtility.GetSingle(response[6], response[5]);
                    Message += Environment.NewLine + "abs: " + abs.ToString() + ", Value: " + value.ToString();
                }
                else
                {
                    Message += Environment.NewLine + "Colorimetry measure failed!";
                }
            }
            else
            {
                Message += Environment.NewLine + "Colorimetry measure failed!";
            }
        }

        /// <summary>
        /// Word 0 of 0 means success, and the float from words 2 and 1 is logged as DP2.
        /// </summary>
        public async Task ColorCalBlank()
        {
            ushort[] response = await _sfcMaster.ColorCalBlack();
            if (response != null)
            {
                if (response[0] == 0)
                {
                    Message += Environment.NewLine + "Colorimetry calibrate blank success!";
                    float DP = ModbusUtility.GetSingle(response[2], response[1]);
                    Message += Environment.NewLine + "DP2: " + DP.ToString();
                }
                else
                {
                    Message += Environment.NewLine + "Colorimetry calibrate blank failed!";
                }
            }
            else
            {
                Message += Environment.NewLine + "Colorimetry calibrate blank failed!";
            }
        }

        /// <summary>
        /// Sends ColorCalSampleValue and logs the boolean result.
        /// </summary>
        public async Task ColorSetSample()
        {
            if (await _sfcMaster.ColorCalSetSample(ColorCalSampleValue))
                Message += Environment.NewLine + "Colorimetry set sample value success!";
            else
                Message += Environment.NewLine + "Colorimetry set sample value failed!";
        }

        /// <summary>
        /// Word 0 of 0 means success, and the float from words 2 and 1 is logged as DP1.
        /// </summary>
        public async Task ColorCalSlope()
        {
            ushort[] response = await _sfcMaster.ColorCalSlope();
            if (response != null)
            {
                if (response[0] == 0)
                {
                    Message += Environment.NewLine + "Colorimetry calibrate slope success!";
                    float DP = ModbusUtility.GetSingle(response[2], response[1]);
                    Message += Environment.NewLine + "DP1: " + DP.ToString();
                }
                else
                {
                    Message += Environment.NewLine + "Colorimetry calibrate slope failed!";
                }
            }
            else
            {
                Message += Environment.NewLine + "Colorimetry calibrate slope failed!";
            }
        }

        /// <summary>
        /// On a zero result word it logs DP1 from words 1 and 2 and DP2 from words 3 and 4, then
        /// reloads the method list so the rows show the restored slopes and intercepts.
        /// </summary>
        public async Task ColorCalResumeDefault()
        {
            ushort[] response = await _sfcMaster.ColorCalResumeDefault();
            if (response != null)
            {
                if (response[0] == 0)
                {
                    Message += Environment.NewLine + "Colorimetry resume default success!";
                    float DP1 = ModbusUtility.GetSingle(response[2], response[1]);
                    Message += Environment.NewLine + "DP1: " + DP1.ToString();
                    float DP2 = ModbusUtility.GetSingle(response[4], response[3]);
                    Message += Environment.NewLine + "DP2: " + DP2.ToString();
                    await GetColorimetryMethod();
                }
                else
                {
                    Message += Environment.NewLine + "Colorimetry resume default failed!";
                }
            }
            else
            {
                Message += Environment.NewLine + "Colorimetry resume default failed!";
            }
        }

        #region new PTSA
        /// <summary>
        /// Searches for a t1 that brings the PTSA reading into [PtsaEndPointMin, PtsaEndPointMax].
        /// For each trial it writes the whole block, reads one value, then steps t1 down when the
        /// reading is below the window and up when it is above. With the defaults, a reading of
        /// 96.2 at 0.051029 moves t1 to 0.041029, and a following reading of 98.4 ends the search
        /// with success.
        /// </summary>
        public async Task PtsaAutoSetT1()
        {
            int i = 1;
            Message += Environment.NewLine + "Start Auto Set t1 of Ptsa：";

            float Ptsat1Step1;            // 测试t1步进值
            float Ptsat1Min1;
            float Ptsat1Max1;               // 测试t1最大值              
            float fT1;
            float ftTemp = 0;
            int lastDir = 0;

            Ptsat1Step1 = Ptsat1Step;
            Ptsat1Min1 = Ptsat1Min;
            Ptsat1Max1 = Ptsat1Max;
            fT1 = Ptsat1Start;

            // Reads the block first, so each trial write carries the device's current values for
            // every field except t1; a failed read aborts before any write.
            if (await GetPtsaParameters() == false)
            {
                Message += Environment.NewLine + "Failed!";
                return;
            }


            // The loop runs only while t1 stays inside [min, max]. If every reading stays below 97
            // with the defaults, six readings are taken (0.051029 down to 0.001029) and the next
            // t1, about −0.009, ends the loop with failure. If the start is outside the range, no
            // step runs and the final check uses 0.
            while ((Ptsat1Min1 <= fT1) && (fT1 <= Ptsat1Max1))
            {
                Message += Environment.NewLine + i++ + ") t1 = " + fT1;

                PtsaT1 = fT1;
                // A failed write returns at once, without the "Finished" line, and leaves the last
                // t1 that was sent on the device.
                if (await SetPtsaParameters() != true)
                    return;

                ushort[] data = await _sfcMaster.PtsaReadValue();
                // A failed read also returns at once, after the t1 for this step has already been
                // written to the device.
                if (data == null)
                {
                    Message += Environment.NewLine + " Read Ptsa value failed!";
                    return;
                }
                if (data[0] != 0)
                {
                    if ((data[0] & 0x0001) != 0)
                        Message += Environment.NewLine + "PTSA: color too high!";
                    if ((data[0] & 0x0002) != 0)
                        Message += Environment.NewLine + "PTSA: turbidity too high!";
                    if ((data[0] & 0x0004) != 0)
                        Message += Environment.NewLine + "PTSA: over range!";
                    if ((data[0] & 0x0008) != 0)
                        Message += Environment.NewLine + "PTSA: under range!";
                }
                ftTemp = ModbusUtility.GetSingle(data[2], data[1]);
                Message += Environment.NewLine + "  PTSA = " + ftTemp;
                // A step of 0 takes exactly one reading, because t1 could never change.
                if (Ptsat1Step1 == 0)
                    break;
                // A reversal means the window was crossed between two steps. The search then stops
                // at that reading instead of oscillating, and the device keeps the t1 that
                // produced it.
                if (ftTemp < PtsaEndPointMin)
                {
                    if (lastDir > 0)
                        break;
                    lastDir = -1;
                    fT1 = fT1 - Ptsat1Step1;
                }
                else if (ftTemp > PtsaEndPointMax)
                {
                    if (lastDir < 0)
                        break;
                    lastDir = 1;
                    fT1 = fT1 + Ptsat1Step1;
                }
                else
                    break;
            }


            Message += Environment.NewLine + "Finished!";
            // Success is judged only on the last reading taken, and the device keeps the last t1
            // that was written.
            if ((PtsaEndPointMin <= ftTemp) && (ftTemp <= PtsaEndPointMax))
                Message += Environment.NewLine + "Sucess!";
            else
                Message += Environment.NewLine + "Failed!";

        }
        #endregion
        #endregion
    }
}
