/*
 * Drives the factory service tab for an SP710P instrument over Modbus RTU. It exposes bindable
 * properties and commands for system identity, work status, pH/ORP probe setup and calibration, an
 * attached pH module, colorimetry methods and turbidity calibration. Each command runs one async
 * method that sends a read or write through the SP700ModbusRtuMaster held in _sfcMaster, copies
 * the reply into properties, and appends a status line to Message, which acts as the on-screen
 * log. OnLoaded runs the first reads once. GetSystemParameters must come before the pH/ORP and
 * pH-module reads, because the SysSoftVersion it fills decides through CompareVersions whether the
 * newer registers are touched. The colorimetry and turbidity writes start from the objects their
 * matching reads fetched, so a read has to happen first.
 */
using System;
using System.Threading.Tasks;
using ReactiveUI;
using ReactiveUI.Legacy;
using Splat;
using MvvmCross.Plugin.Messenger;
using System.Reactive.Concurrency;
using torsaTix.Modbus;
using torsaTix.Model;
using CsvHelper;
using Modbus.Utility;
using Newtonsoft.Json;
using System.Windows;
using System.Windows.Controls;

namespace torsaTix.PC.ViewModels
{
    /// <summary>
    /// ModbusRtuMaster, ProductId and RaisePropertyChanged come from the base class chain. Every
    /// bindable property below uses the same pattern: the setter returns early when the new value
    /// equals the stored one, so bindings are notified only when the value really changes.
    /// </summary>
    internal class SP710PFactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        /// <summary>
        /// Set by the constructor's cast of the base master, and null when that master is of
        /// another type. The read methods check for null and return false or do nothing. The set,
        /// calibrate and measure methods call it directly, so they need it to be non-null.
        /// </summary>
        private SP700ModbusRtuMaster _sfcMaster = null;
        /// <summary>
        /// Flipped by the first OnLoaded call so that the start-up read sequence runs at most once
        /// per view-model instance, even if the view raises its loaded event again.
        /// </summary>
        private bool _loaded = false;

        public ushort[] SysRsv = new ushort[7];

        private string _Message;

        /// <summary>
        /// Works as an append-only log. Each operation adds Environment.NewLine followed by one
        /// line of text. Because the backing field starts null, the first append produces a string
        /// that begins with a line break, and the text only ever grows.
        /// </summary>
        public string Message
        {
            get => _Message;
            set
            {
                // string.Equals with two strings compares them ordinally and treats two nulls as
                // equal, so setting the same text again raises no notification.
                if (string.Equals(_Message, value))
                    return;
                _Message = value;
                RaisePropertyChanged(() => Message);
            }
        }

        private int _TableIndex = 0;

        public int TableIndex
        {
            get => _TableIndex;
            set
            {
                if (_TableIndex == value)
                    return;
                _TableIndex = value;
                RaisePropertyChanged(() => TableIndex);
            }
        }

        private string _WorkStatus;

        /// <summary>
        /// Holds either the raw text returned by GetWorkStatus or one of the two fixed phrases that
        /// SetWorkStatus writes after the device answers "OK!".
        /// </summary>
        public string WorkStatus
        {
            get => _WorkStatus;
            set
            {
                if (string.Equals(_WorkStatus, value))
                    return;
                _WorkStatus = value;
                RaisePropertyChanged(() => WorkStatus);
            }
        }

        private ReactiveCommand _SetWorkStatusCommand = null;

        public ReactiveCommand SetWorkStatusCommand
        {
            get => _SetWorkStatusCommand;
            set
            {
                if (Object.Equals(_SetWorkStatusCommand, value))
                    return;

                _SetWorkStatusCommand = value;
                RaisePropertyChanged(() => SetWorkStatusCommand);
            }
        }
        private ReactiveCommand _GetWorkStatusCommand = null;

        public ReactiveCommand GetWorkStatusCommand
        {
            get => _GetWorkStatusCommand;
            set
            {
                if (Object.Equals(_GetWorkStatusCommand, value))
                    return;

                _GetWorkStatusCommand = value;
                RaisePropertyChanged(() => GetWorkStatusCommand);
            }
        }

        /// <summary>
        /// These status words are copied straight from the system parameter block by
        /// GetSystemParameters. As plain fields, writing them raises no property change
        /// notification.
        /// </summary>
        public ushort SysRunStatus = 0;
        public ushort SysCommStatus = 0;
        public ushort SysCalibStatus = 0;
        public ushort SysConfigStatus = 0;
        private uint _SysProductNumber = 0;

        /// <summary>
        /// GetSystemParameters also casts this value to ProductId, so the tab's product identity
        /// follows whatever number the instrument reports rather than the id passed to the
        /// constructor.
        /// </summary>
        public uint SysProductNumber
        {
            get => _SysProductNumber;
            set
            {
                if (_SysProductNumber == value)
                    return;
                _SysProductNumber = value;
                RaisePropertyChanged(() => SysProductNumber);
            }
        }

        private string _SysDeviceName;

        /// <summary>
        /// This and the next three identity strings are built from fixed-length char arrays in the
        /// system block and cut at the first '\0'. For example, "SP710P\0\0\0" becomes "SP710P",
        /// while an array with no terminator keeps its full length.
        /// </summary>
        public string SysDeviceName
        {
            get => _SysDeviceName;
            set
            {
                if (string.Equals(_SysDeviceName, value))
                    return;
                _SysDeviceName = value;
                RaisePropertyChanged(() => SysDeviceName);
            }
        }

        private string _SysSerial;

        public string SysSerial
        {
            get => _SysSerial;
            set
            {
                if (string.Equals(_SysSerial, value))
                    return;
                _SysSerial = value;
                RaisePropertyChanged(() => SysSerial);
            }
        }

        private string _SysHardVersion;

        public string SysHardVersion
        {
            get => _SysHardVersion;
            set
            {
                if (string.Equals(_SysHardVersion, value))
                    return;
                _SysHardVersion = value;
                RaisePropertyChanged(() => SysHardVersion);
            }
        }

        private string _SysSoftVersion;

        /// <summary>
        /// The firmware text is compared with "v1.0r268" in OnLoaded and GetpHORPParameters. While
        /// it is still null, CompareVersions returns -1, so the newer-firmware reads are skipped.
        /// </summary>
        public string SysSoftVersion
        {
            get => _SysSoftVersion;
            set
            {
                if (string.Equals(_SysSoftVersion, value))
                    return;
                _SysSoftVersion = value;
                RaisePropertyChanged(() => SysSoftVersion);
            }
        }

        public ushort SysIsChemtreat = 0;

        private ReactiveCommand _SetSysSerialCommand = null;

        public ReactiveCommand SysSetSerialCommand
        {
            get => _SetSysSerialCommand;
            set
            {
                if (Object.Equals(_SetSysSerialCommand, value))
                    return;

                _SetSysSerialCommand = value;
                RaisePropertyChanged(() => SysSetSerialCommand);
            }
        }
        private ReactiveCommand _SetSysHardVersionCommand = null;

        public ReactiveCommand SysSetHardVersionCommand
        {
            get => _SetSysHardVersionCommand;
            set
            {
                if (Object.Equals(_SetSysHardVersionCommand, value))
                    return;

                _SetSysHardVersionCommand = value;
                RaisePropertyChanged(() => SysSetHardVersionCommand);
            }
        }
        private ReactiveCommand _SysSetDeviceNameCommand = null;

        public ReactiveCommand SysSetDeviceNameCommand
        {
            get => _SysSetDeviceNameCommand;
            set
            {
                if (Object.Equals(_SysSetDeviceNameCommand, value))
                    return;

                _SysSetDeviceNameCommand = value;
                RaisePropertyChanged(() => SysSetDeviceNameCommand);
            }
        }

        private ReactiveCommand _SysReadCommand = null;

        public ReactiveCommand SysReadCommand
        {
            get => _SysReadCommand;
            set
            {
                if (Object.Equals(_SysReadCommand, value))
                    return;

                _SysReadCommand = value;
                RaisePropertyChanged(() => SysReadCommand);
            }
        }

        private ReactiveCommand _SysFactoryDefaultCommand = null;

        public ReactiveCommand SysFactoryDefaultCommand
        {
            get => _SysFactoryDefaultCommand;
            set
            {
                if (Object.Equals(_SysFactoryDefaultCommand, value))
                    return;

                _SysFactoryDefaultCommand = value;
                RaisePropertyChanged(() => SysFactoryDefaultCommand);
            }
        }

        private ushort _PowerOffTime = 0;

        /// <summary>
        /// SetSysPowerOffTime sends this value. GetSystemParameters refreshes it only when the
        /// device returns a nonzero value, and SetWorkStatus forces it to 60 when switching to user
        /// status.
        /// </summary>
        public ushort PowerOffTime
        {
            get => _PowerOffTime;
            set
            {
                if (_PowerOffTime == value)
                    return;
                _PowerOffTime = value;
                RaisePropertyChanged(() => PowerOffTime);
            }
        }

        private ReactiveCommand _SetPowerOffTimeCommand = null;

        public ReactiveCommand SetPowerOffTimeCommand
        {
            get => _SetPowerOffTimeCommand;
            set
            {
                if (Object.Equals(_SetPowerOffTimeCommand, value))
                    return;

                _SetPowerOffTimeCommand = value;
                RaisePropertyChanged(() => SetPowerOffTimeCommand);
            }
        }

        private ushort _ScreenOffTime = 0;

        /// <summary>
        /// SetSysScreenOffTime sends this value. GetSystemParameters refreshes it only after a
        /// nonzero power-off read and a nonzero screen-off read.
        /// </summary>
        public ushort ScreenOffTime
        {
            get => _ScreenOffTime;
            set
            {
                if (_ScreenOffTime == value)
                    return;
                _ScreenOffTime = value;
                RaisePropertyChanged(() => ScreenOffTime);
            }
        }
        private ReactiveCommand _SetScreenOffTimeCommand = null;

        public ReactiveCommand SetScreenOffTimeCommand
        {
            get => _SetScreenOffTimeCommand;
            set
            {
                if (Object.Equals(_SetScreenOffTimeCommand, value))
                    return;

                _SetScreenOffTimeCommand = value;
                RaisePropertyChanged(() => SetScreenOffTimeCommand);
            }
        }

        private ReactiveCommand _ParametersSave = null;

        public ReactiveCommand ParametersSaveCommand
        {
            get => _ParametersSave;
            set
            {
                if (Object.Equals(_ParametersSave, value))
                    return;

                _ParametersSave = value;
                RaisePropertyChanged(() => ParametersSaveCommand);
            }
        }

        private ReactiveCommand _SetPNCommand = null;

        public ReactiveCommand SetPNCommand
        {
            get => _SetPNCommand;
            set
            {
                if (Object.Equals(_SetPNCommand, value))
                    return;

                _SetPNCommand = value;
                RaisePropertyChanged(() => SetPNCommand);
            }
        }

        /// <summary>
        /// Set only at the end of a complete, successful GetTurbPara. SetTurbPara refuses to write
        /// while it is false, so a turbidity write only goes out after a read has filled TurbPara
        /// from the device.
        /// </summary>
        private bool gTurbLoadFlag = false;

        private float _TurbLowSlope;

        /// <summary>
        /// The Low, Mid and High groups that follow mirror the three range records of
        /// SP710P_TurbPara field by field. GetTurbPara fills them and SetTurbPara copies them back
        /// in the same order.
        /// </summary>
        public float TurbLowSlope
        {
            get => _TurbLowSlope;
            set
            {
                if (_TurbLowSlope == value)
                    return;
                _TurbLowSlope = value;
                RaisePropertyChanged(() => TurbLowSlope);
            }
        }

        private float _TurbLowIntercept = 0;

        public float TurbLowIntercept
        {
            get => _TurbLowIntercept;
            set
            {
                if (_TurbLowIntercept == value)
                    return;
                _TurbLowIntercept = value;
                RaisePropertyChanged(() => TurbLowIntercept);
            }
        }

        private ushort _TurbLowcS365 = 0;

        public ushort TurbLowcS365
        {
            get => _TurbLowcS365;
            set
            {
                if (_TurbLowcS365 == value)
                    return;
                _TurbLowcS365 = value;
                RaisePropertyChanged(() => TurbLowcS365);
            }
        }

        /// <summary>
        /// Plain copy of the Low range PGA value. The view edits the bindable TurbLowS365PGAIndex,
        /// and SetTurbPara copies that index into both this field and the block before writing.
        /// </summary>
        public ushort TurbLowS365PGA = 0;

        private ushort _TurbLowS365PGAIndex = 0;

        public ushort TurbLowS365PGAIndex
        {
            get => _TurbLowS365PGAIndex;
            set
            {
                if (_TurbLowS365PGAIndex == value)
                    return;
                _TurbLowS365PGAIndex = value;
                RaisePropertyChanged(() => TurbLowS365PGAIndex);
            }
        }

        private float _TurbLows365dDI;

        public float TurbLows365dDI
        {
            get => _TurbLows365dDI;
            set
            {
                if (_TurbLows365dDI == value)
                    return;
                _TurbLows365dDI = value;
                RaisePropertyChanged(() => TurbLows365dDI);
            }
        }

        private float _TurbLowCalSo1;

        public float TurbLowCalSo1
        {
            get => _TurbLowCalSo1;
            set
            {
                if (_TurbLowCalSo1 == value)
                    return;
                _TurbLowCalSo1 = value;
                RaisePropertyChanged(() => TurbLowCalSo1);
            }
        }

        private float _TurbLowCalSo2;

        public float TurbLowCalSo2
        {
            get => _TurbLowCalSo2;
            set
            {
                if (_TurbLowCalSo2 == value)
                    return;
                _TurbLowCalSo2 = value;
                RaisePropertyChanged(() => TurbLowCalSo2);
            }
        }

        private ushort _TurbLowCalAD1;

        public ushort TurbLowCalAD1
        {
            get => _TurbLowCalAD1;
            set
            {
                if (_TurbLowCalAD1 == value)
                    return;
                _TurbLowCalAD1 = value;
                RaisePropertyChanged(() => TurbLowCalAD1);
            }
        }

        private ushort _TurbLowCalAD2;

        public ushort TurbLowCalAD2
        {
            get => _TurbLowCalAD2;
            set
            {
                if (_TurbLowCalAD2 == value)
                    return;
                _TurbLowCalAD2 = value;
                RaisePropertyChanged(() => TurbLowCalAD2);
            }
        }

        private ushort _TurbLowAutoMin;

        public ushort TurbLowAutoMin
        {
            get => _TurbLowAutoMin;
            set
            {
                if (_TurbLowAutoMin == value)
                    return;
                _TurbLowAutoMin = value;
                RaisePropertyChanged(() => TurbLowAutoMin);
            }
        }

        private ushort _TurbLowAutoMax;

        public ushort TurbLowAutoMax
        {
            get => _TurbLowAutoMax;
            set
            {
                if (_TurbLowAutoMax == value)
                    return;
                _TurbLowAutoMax = value;
                RaisePropertyChanged(() => TurbLowAutoMax);
            }
        }

        private ushort _TurbLowChangeLimit;

        public ushort TurbLowChangeLimit
        {
            get => _TurbLowChangeLimit;
            set
            {
                if (_TurbLowChangeLimit == value)
                    return;
                _TurbLowChangeLimit = value;
                RaisePropertyChanged(() => TurbLowChangeLimit);
            }
        }

        private float _TurbMidSlope;

        public float TurbMidSlope
        {
            get => _TurbMidSlope;
            set
            {
                if (_TurbMidSlope == value)
                    return;
                _TurbMidSlope = value;
                RaisePropertyChanged(() => TurbMidSlope);
            }
        }

        private float _TurbMidIntercept = 0;

        public float TurbMidIntercept
        {
            get => _TurbMidIntercept;
            set
            {
                if (_TurbMidIntercept == value)
                    return;
                _TurbMidIntercept = value;
                RaisePropertyChanged(() => TurbMidIntercept);
            }
        }

        private ushort _TurbMidcS365 = 0;

        public ushort TurbMidcS365
        {
            get => _TurbMidcS365;
            set
            {
                if (_TurbMidcS365 == value)
                    return;
                _TurbMidcS365 = value;
                RaisePropertyChanged(() => TurbMidcS365);
            }
        }

        /// <summary>
        /// Mid range counterpart of TurbLowS365PGA. SetTurbPara overwrites it from
        /// TurbMidS365PGAIndex just before the block is sent.
        /// </summary>
        public ushort TurbMidS365PGA = 0;

        private ushort _TurbMidS365PGAIndex = 0;

        public ushort TurbMidS365PGAIndex
        {
            get => _TurbMidS365PGAIndex;
            set
            {
                if (_TurbMidS365PGAIndex == value)
                    return;
                _TurbMidS365PGAIndex = value;
                RaisePropertyChanged(() => TurbMidS365PGAIndex);
            }
        }

        private float _TurbMids365dDI;

        public float TurbMids365dDI
        {
            get => _TurbMids365dDI;
            set
            {
                if (_TurbMids365dDI == value)
                    return;
                _TurbMids365dDI = value;
                RaisePropertyChanged(() => TurbMids365dDI);
            }
        }

        private float _TurbMidCalSo1;

        public float TurbMidCalSo1
        {
            get => _TurbMidCalSo1;
            set
            {
                if (_TurbMidCalSo1 == value)
                    return;
                _TurbMidCalSo1 = value;
                RaisePropertyChanged(() => TurbMidCalSo1);
            }
        }

        private float _TurbMidCalSo2;

        public float TurbMidCalSo2
        {
            get => _TurbMidCalSo2;
            set
            {
                if (_TurbMidCalSo2 == value)
                    return;
                _TurbMidCalSo2 = value;
                RaisePropertyChanged(() => TurbMidCalSo2);
            }
        }

        private ushort _TurbMidCalAD1;

        public ushort TurbMidCalAD1
        {
            get => _TurbMidCalAD1;
            set
            {
                if (_TurbMidCalAD1 == value)
                    return;
                _TurbMidCalAD1 = value;
                RaisePropertyChanged(() => TurbMidCalAD1);
            }
        }

        private ushort _TurbMidCalAD2;

        public ushort TurbMidCalAD2
        {
            get => _TurbMidCalAD2;
            set
            {
                if (_TurbMidCalAD2 == value)
                    return;
                _TurbMidCalAD2 = value;
                RaisePropertyChanged(() => TurbMidCalAD2);
            }
        }

        private ushort _TurbMidAutoMin;

        public ushort TurbMidAutoMin
        {
            get => _TurbMidAutoMin;
            set
            {
                if (_TurbMidAutoMin == value)
                    return;
                _TurbMidAutoMin = value;
                RaisePropertyChanged(() => TurbMidAutoMin);
            }
        }

        private ushort _TurbMidAutoMax;

        public ushort TurbMidAutoMax
        {
            get => _TurbMidAutoMax;
            set
            {
                if (_TurbMidAutoMax == value)
                    return;
                _TurbMidAutoMax = value;
                RaisePropertyChanged(() => TurbMidAutoMax);
            }
        }

        private ushort _TurbMidChangeLimit;

        public ushort TurbMidChangeLimit
        {
            get => _TurbMidChangeLimit;
            set
            {
                if (_TurbMidChangeLimit == value)
                    return;
                _TurbMidChangeLimit = value;
                RaisePropertyChanged(() => TurbMidChangeLimit);
            }
        }

        private float _TurbHighSlope;

        public float TurbHighSlope
        {
            get => _TurbHighSlope;
            set
            {
                if (_TurbHighSlope == value)
                    return;
                _TurbHighSlope = value;
                RaisePropertyChanged(() => TurbHighSlope);
            }
        }

        private float _TurbHighIntercept = 0;

        public float TurbHighIntercept
        {
            get => _TurbHighIntercept;
            set
            {
                if (_TurbHighIntercept == value)
                    return;
                _TurbHighIntercept = value;
                RaisePropertyChanged(() => TurbHighIntercept);
            }
        }

        private ushort _TurbHighcS365 = 0;

        public ushort TurbHighcS365
        {
            get => _TurbHighcS365;
            set
            {
                if (_TurbHighcS365 == value)
                    return;
                _TurbHighcS365 = value;
                RaisePropertyChanged(() => TurbHighcS365);
            }
        }

        /// <summary>
        /// High range counterpart of TurbLowS365PGA. SetTurbPara overwrites it from
        /// TurbHighS365PGAIndex just before the block is sent.
        /// </summary>
        public ushort TurbHighS365PGA = 0;

        private ushort _TurbHighS365PGAIndex = 0;

        public ushort TurbHighS365PGAIndex
        {
            get => _TurbHighS365PGAIndex;
            set
            {
                if (_TurbHighS365PGAIndex == value)
                    return;
                _TurbHighS365PGAIndex = value;
                RaisePropertyChanged(() => TurbHighS365PGAIndex);
            }
        }

        private float _TurbHighs365dDI;

        public float TurbHighs365dDI
        {
            get => _TurbHighs365dDI;
            set
            {
                if (_TurbHighs365dDI == value)
                    return;
                _TurbHighs365dDI = value;
                RaisePropertyChanged(() => TurbHighs365dDI);
            }
        }

        private float _TurbHighCalSo1;

        public float TurbHighCalSo1
        {
            get => _TurbHighCalSo1;
            set
            {
                if (_TurbHighCalSo1 == value)
                    return;
                _TurbHighCalSo1 = value;
                RaisePropertyChanged(() => TurbHighCalSo1);
            }
        }

        private float _TurbHighCalSo2;

        public float TurbHighCalSo2
        {
            get => _TurbHighCalSo2;
            set
            {
                if (_TurbHighCalSo2 == value)
                    return;
                _TurbHighCalSo2 = value;
                RaisePropertyChanged(() => TurbHighCalSo2);
            }
        }

        private ushort _TurbHighCalAD1;

        public ushort TurbHighCalAD1
        {
            get => _TurbHighCalAD1;
            set
            {
                if (_TurbHighCalAD1 == value)
                    return;
                _TurbHighCalAD1 = value;
                RaisePropertyChanged(() => TurbHighCalAD1);
            }
        }

        private ushort _TurbHighCalAD2;

        public ushort TurbHighCalAD2
        {
            get => _TurbHighCalAD2;
            set
            {
                if (_TurbHighCalAD2 == value)
                    return;
                _TurbHighCalAD2 = value;
                RaisePropertyChanged(() => TurbHighCalAD2);
            }
        }

        private ushort _TurbHighAutoMin;

        public ushort TurbHighAutoMin
        {
            get => _TurbHighAutoMin;
            set
            {
                if (_TurbHighAutoMin == value)
                    return;
                _TurbHighAutoMin = value;
                RaisePropertyChanged(() => TurbHighAutoMin);
            }
        }

        private ushort _TurbHighAutoMax;

        public ushort TurbHighAutoMax
        {
            get => _TurbHighAutoMax;
            set
            {
                if (_TurbHighAutoMax == value)
                    return;
                _TurbHighAutoMax = value;
                RaisePropertyChanged(() => TurbHighAutoMax);
            }
        }

        private ushort _TurbHighChangeLimit;

        public ushort TurbHighChangeLimit
        {
            get => _TurbHighChangeLimit;
            set
            {
                if (_TurbHighChangeLimit == value)
                    return;
                _TurbHighChangeLimit = value;
                RaisePropertyChanged(() => TurbHighChangeLimit);
            }
        }

        private float _TurbMinValue;

        /// <summary>
        /// Block-wide limits kept outside the three range records. They map to TurbPara.MinValue
        /// and TurbPara.MaxValue in both directions.
        /// </summary>
        public float TurbMinValue
        {
            get => _TurbMinValue;
            set
            {
                if (_TurbMinValue == value)
                    return;
                _TurbMinValue = value;
                RaisePropertyChanged(() => TurbMinValue);
            }
        }

        private float _TurbMaxValue;

        public float TurbMaxValue
        {
            get => _TurbMaxValue;
            set
            {
                if (_TurbMaxValue == value)
                    return;
                _TurbMaxValue = value;
                RaisePropertyChanged(() => TurbMaxValue);
            }
        }

        private float _TurboriginScmp0 = 0;

        /// <summary>
        /// The eight originScmp properties and the eight gainIndexV properties map one-to-one onto
        /// elements 0 to 7 of the matching TurbPara arrays, so both arrays need at least eight
        /// entries for the read and write to succeed.
        /// </summary>
        public float TurboriginScmp0
        {
            get => _TurboriginScmp0;
            set
            {
                if (_TurboriginScmp0 == value)
                    return;
                _TurboriginScmp0 = value;
                RaisePropertyChanged(() => TurboriginScmp0);
            }
        }

        private float _TurboriginScmp1 = 0;

        public float TurboriginScmp1
        {
            get => _TurboriginScmp1;
            set
            {
                if (_TurboriginScmp1 == value)
                    return;
                _TurboriginScmp1 = value;
                RaisePropertyChanged(() => TurboriginScmp1);
            }
        }

        private float _TurboriginScmp2 = 0;

        public float TurboriginScmp2
        {
            get => _TurboriginScmp2;
            set
            {
                if (_TurboriginScmp2 == value)
                    return;
                _TurboriginScmp2 = value;
                RaisePropertyChanged(() => TurboriginScmp2);
            }
        }

        private float _TurboriginScmp3 = 0;

        public float TurboriginScmp3
        {
            get => _TurboriginScmp3;
            set
            {
                if (_TurboriginScmp3 == value)
                    return;
                _TurboriginScmp3 = value;
                RaisePropertyChanged(() => TurboriginScmp3);
            }
        }

        private float _TurboriginScmp4 = 0;

        public float TurboriginScmp4
        {
            get => _TurboriginScmp4;
            set
            {
                if (_TurboriginScmp4 == value)
                    return;
                _TurboriginScmp4 = value;
                RaisePropertyChanged(() => TurboriginScmp4);
            }
        }

        private float _TurboriginScmp5 = 0;

        public float TurboriginScmp5
        {
            get => _TurboriginScmp5;
            set
            {
                if (_TurboriginScmp5 == value)
                    return;
                _TurboriginScmp5 = value;
                RaisePropertyChanged(() => TurboriginScmp5);
            }
        }

        private float _TurboriginScmp6 = 0;

        public float TurboriginScmp6
        {
            get => _TurboriginScmp6;
            set
            {
                if (_TurboriginScmp6 == value)
                    return;
                _TurboriginScmp6 = value;
                RaisePropertyChanged(() => TurboriginScmp6);
            }
        }

        private float _TurboriginScmp7 = 0;

        public float TurboriginScmp7
        {
            get => _TurboriginScmp7;
            set
            {
                if (_TurboriginScmp7 == value)
                    return;
                _TurboriginScmp7 = value;
                RaisePropertyChanged(() => TurboriginScmp7);
            }
        }

        private float _TurbgainIndexV0 = 0;

        public float TurbgainIndexV0
        {
            get => _TurbgainIndexV0;
            set
            {
                if (_TurbgainIndexV0 == value)
                    return;
                _TurbgainIndexV0 = value;
                RaisePropertyChanged(() => TurbgainIndexV0);
            }
        }

        private float _TurbgainIndexV1 = 0;

        public float TurbgainIndexV1
        {
            get => _TurbgainIndexV1;
            set
            {
                if (_TurbgainIndexV1 == value)
                    return;
                _TurbgainIndexV1 = value;
                RaisePropertyChanged(() => TurbgainIndexV1);
            }
        }

        private float _TurbgainIndexV2 = 0;

        public float TurbgainIndexV2
        {
            get => _TurbgainIndexV2;
            set
            {
                if (_TurbgainIndexV2 == value)
                    return;
                _TurbgainIndexV2 = value;
                RaisePropertyChanged(() => TurbgainIndexV2);
            }
        }

        private float _TurbgainIndexV3 = 0;

        public float TurbgainIndexV3
        {
            get => _TurbgainIndexV3;
            set
            {
                if (_TurbgainIndexV3 == value)
                    return;
                _TurbgainIndexV3 = value;
                RaisePropertyChanged(() => TurbgainIndexV3);
            }
        }

        private float _TurbgainIndexV4 = 0;

        public float TurbgainIndexV4
        {
            get => _TurbgainIndexV4;
            set
            {
                if (_TurbgainIndexV4 == value)
                    return;
                _TurbgainIndexV4 = value;
                RaisePropertyChanged(() => TurbgainIndexV4);
            }
        }

        private float _TurbgainIndexV5 = 0;

        public float TurbgainIndexV5
        {
            get => _TurbgainIndexV5;
            set
            {
                if (_TurbgainIndexV5 == value)
                    return;
                _TurbgainIndexV5 = value;
                RaisePropertyChanged(() => TurbgainIndexV5);
            }
        }

        private float _TurbgainIndexV6 = 0;

        public float TurbgainIndexV6
        {
            get => _TurbgainIndexV6;
            set
            {
                if (_TurbgainIndexV6 == value)
                    return;
                _TurbgainIndexV6 = value;
                RaisePropertyChanged(() => TurbgainIndexV6);
            }
        }

        private float _TurbgainIndexV7 = 0;

        public float TurbgainIndexV7
        {
            get => _TurbgainIndexV7;
            set
            {
                if (_TurbgainIndexV7 == value)
                    return;
                _TurbgainIndexV7 = value;
                RaisePropertyChanged(() => TurbgainIndexV7);
            }
        }

        private float _Turbs365dOff = 0;

        public float Turbs365dOff
        {
            get => _Turbs365dOff;
            set
            {
                if (_Turbs365dOff == value)
                    return;
                _Turbs365dOff = value;
                RaisePropertyChanged(() => Turbs365dOff);
            }
        }

        private ushort _TurbcT365 = 0;

        public ushort TurbcT365
        {
            get => _TurbcT365;
            set
            {
                if (_TurbcT365 == value)
                    return;
                _TurbcT365 = value;
                RaisePropertyChanged(() => TurbcT365);
            }
        }

        /// <summary>
        /// Plain copy of the block's T365 PGA value. The bindable TurbT365PGAIndex is copied into
        /// it, and into TurbPara.T365PGA, by SetTurbPara.
        /// </summary>
        public ushort TurbT365PGA = 0;

        private ushort _TurbT365PGAIndex = 0;

        public ushort TurbT365PGAIndex
        {
            get => _TurbT365PGAIndex;
            set
            {
                if (_TurbT365PGAIndex == value)
                    return;
                _TurbT365PGAIndex = value;
                RaisePropertyChanged(() => TurbT365PGAIndex);
            }
        }

        private ReactiveCommand _TurbReadCommand = null;

        public ReactiveCommand TurbReadCommand
        {
            get => _TurbReadCommand;
            set
            {
                if (Object.Equals(_TurbReadCommand, value))
                    return;

                _TurbReadCommand = value;
                RaisePropertyChanged(() => TurbReadCommand);
            }
        }

        private ReactiveCommand _TurbWriteCommand = null;

        public ReactiveCommand TurbWriteCommand
        {
            get => _TurbWriteCommand;
            set
            {
                if (Object.Equals(_TurbWriteCommand, value))
                    return;

                _TurbWriteCommand = value;
                RaisePropertyChanged(() => TurbWriteCommand);
            }
        }

        /// <summary>
        /// Holds the block last returned by GetTurbPara and is reused as the outgoing buffer by
        /// SetTurbPara. Any block fields without a matching property keep the values last read. A
        /// failed read leaves this null.
        /// </summary>
        public SP710P_TurbPara TurbPara = new SP710P_TurbPara();

        private ReactiveCommand _pHORPReadCommand = null;

        public ReactiveCommand pHORPReadCommand
        {
            get => _pHORPReadCommand;
            set
            {
                if (Object.Equals(_pHORPReadCommand, value))
                    return;

                _pHORPReadCommand = value;
                RaisePropertyChanged(() => pHORPReadCommand);
            }
        }

        private ReactiveCommand _pHORPWriteCommand = null;

        public ReactiveCommand pHORPWriteCommand
        {
            get => _pHORPWriteCommand;
            set
            {
                if (Object.Equals(_pHORPWriteCommand, value))
                    return;

                _pHORPWriteCommand = value;
                RaisePropertyChanged(() => pHORPWriteCommand);
            }
        }

        private ReactiveCommand _pHORPRestoreParaCommand = null;

        public ReactiveCommand pHORPRestoreParaCommand
        {
            get => _pHORPRestoreParaCommand;
            set
            {
                if (Object.Equals(_pHORPRestoreParaCommand, value))
                    return;

                _pHORPRestoreParaCommand = value;
                RaisePropertyChanged(() => pHORPRestoreParaCommand);
            }
        }

        private ReactiveCommand _pHORPReadTestDataCommand = null;

        public ReactiveCommand pHORPReadTestDataCommand
        {
            get => _pHORPReadTestDataCommand;
            set
            {
                if (Object.Equals(_pHORPReadTestDataCommand, value))
                    return;

                _pHORPReadTestDataCommand = value;
                RaisePropertyChanged(() => pHORPReadTestDataCommand);
            }
        }

        private ReactiveCommand _pHORPWritePNCommand = null;

        public ReactiveCommand pHORPWritePNCommand
        {
            get => _pHORPWritePNCommand;
            set
            {
                if (Object.Equals(_pHORPWritePNCommand, value))
                    return;

                _pHORPWritePNCommand = value;
                RaisePropertyChanged(() => pHORPWritePNCommand);
            }
        }

        private uint _pHORModelPN;

        /// <summary>
        /// Filled by SetpHOrpModulePN from the selected model before that value is written to the
        /// device.
        /// </summary>
        public uint pHORModelPN
        {
            get => _pHORModelPN;
            set
            {
                if (_pHORModelPN == value)
                    return;
                _pHORModelPN = value;
                RaisePropertyChanged(() => pHORModelPN);
            }
        }

        private float _pHAcidSlope;

        public float pHAcidSlope
        {
            get => _pHAcidSlope;
            set
            {
                if (_pHAcidSlope == value)
                    return;
                _pHAcidSlope = value;
                RaisePropertyChanged(() => pHAcidSlope);
            }
        }

        private float _pHAcidIntercept;

        public float pHAcidIntercept
        {
            get => _pHAcidIntercept;
            set
            {
                if (_pHAcidIntercept == value)
                    return;
                _pHAcidIntercept = value;
                RaisePropertyChanged(() => pHAcidIntercept);
            }
        }

        private float _pHBaseSlope;

        public float pHBaseSlope
        {
            get => _pHBaseSlope;
            set
            {
                if (_pHBaseSlope == value)
                    return;
                _pHBaseSlope = value;
                RaisePropertyChanged(() => pHBaseSlope);
            }
        }

        private float _pHBaseIntercept;

        public float pHBaseIntercept
        {
            get => _pHBaseIntercept;
            set
            {
                if (_pHBaseIntercept == value)
                    return;
                _pHBaseIntercept = value;
                RaisePropertyChanged(() => pHBaseIntercept);
            }
        }

        private float _OrpSlope;

        public float OrpSlope
        {
            get => _OrpSlope;
            set
            {
                if (_OrpSlope == value)
                    return;
                _OrpSlope = value;
                RaisePropertyChanged(() => OrpSlope);
            }
        }

        private float _OrpSolution;

        public float OrpSolution
        {
            get => _OrpSolution;
            set
            {
                if (_OrpSolution == value)
                    return;
                _OrpSolution = value;
                RaisePropertyChanged(() => OrpSolution);
            }
        }

        private float _pH7Voltage;

        public float pH7Voltage
        {
            get => _pH7Voltage;
            set
            {
                if (_pH7Voltage == value)
                    return;
                _pH7Voltage = value;
                RaisePropertyChanged(() => pH7Voltage);
            }
        }

        private string _pHORPSerial;

        /// <summary>
        /// Filled from the pH/ORP block by GetpHORPParameters. GetpHTestData prints it as the SN
        /// header, so the test data is labelled with the serial from the last read.
        /// </summary>
        public string pHORPSerial
        {
            get => _pHORPSerial;
            set
            {
                if (string.Equals(_pHORPSerial, value))
                    return;
                _pHORPSerial = value;
                RaisePropertyChanged(() => pHORPSerial);
            }
        }

        private string _WirelessBaundMac;

        /// <summary>
        /// First taken from the pH/ORP block. On firmware newer than v1.0r268 it is then replaced
        /// by the separately read bond MAC.
        /// </summary>
        public string WirelessBaundMac
        {
            get => _WirelessBaundMac;
            set
            {
                if (string.Equals(_WirelessBaundMac, value))
                    return;
                _WirelessBaundMac = value;
                RaisePropertyChanged(() => WirelessBaundMac);
            }
        }

        private float _pHStableLimit;

        /// <summary>
        /// Read from StableLimitmV in the pH/ORP block and sent back unchanged in form by
        /// SetpHORPParameters.
        /// </summary>
        public float pHStableLimit
        {
            get => _pHStableLimit;
            set
            {
                if (_pHStableLimit == value)
                    return;
                _pHStableLimit = value;
                RaisePropertyChanged(() => pHStableLimit);
            }
        }

        private ReactiveCommand _CalibratepHCommand = null;

        public ReactiveCommand CalibratepHCommand
        {
            get => _CalibratepHCommand;
            set
            {
                if (Object.Equals(_CalibratepHCommand, value))
                    return;

                _CalibratepHCommand = value;
                RaisePropertyChanged(() => CalibratepHCommand);
            }
        }

        private ReactiveCommand _MeasurepHCommand = null;

        public ReactiveCommand MeasurepHCommand
        {
            get => _MeasurepHCommand;
            set
            {
                if (Object.Equals(_MeasurepHCommand, value))
                    return;

                _MeasurepHCommand = value;
                RaisePropertyChanged(() => MeasurepHCommand);
            }
        }

        private ushort _OrpCalibSolution;

        /// <summary>
        /// SetOrpCalibSolution sends this value. OnLoaded sets it to 229 before the first reads, so
        /// the field starts there rather than at zero.
        /// </summary>
        public ushort OrpCalibSolution
        {
            get => _OrpCalibSolution;
            set
            {
                if (_OrpCalibSolution == value)
                    return;
                _OrpCalibSolution = value;
                RaisePropertyChanged(() => OrpCalibSolution);
            }
        }

        private ReactiveCommand _SetOrpCalSolutionCommand = null;

        public ReactiveCommand SetOrpCalSolutionCommand
        {
            get => _SetOrpCalSolutionCommand;
            set
            {
                if (Object.Equals(_SetOrpCalSolutionCommand, value))
                    return;

                _SetOrpCalSolutionCommand = value;
                RaisePropertyChanged(() => SetOrpCalSolutionCommand);
            }
        }

        private ReactiveCommand _CalibrateORPCommand = null;

        public ReactiveCommand CalibrateORPCommand
        {
            get => _CalibrateORPCommand;
            set
            {
                if (Object.Equals(_CalibrateORPCommand, value))
                    return;

                _CalibrateORPCommand = value;
                RaisePropertyChanged(() => CalibrateORPCommand);
            }
        }

        private ReactiveCommand _MeasureORPCommand = null;

        public ReactiveCommand MeasureORPCommand
        {
            get => _MeasureORPCommand;
            set
            {
                if (Object.Equals(_MeasureORPCommand, value))
                    return;

                _MeasureORPCommand = value;
                RaisePropertyChanged(() => MeasureORPCommand);
            }
        }

        //SP710P pH module parameters.
        public ushort[] pHModuleSysRsv = new ushort[7];
        /// <summary>
        /// The pHModuleSys fields mirror the main system fields but describe the attached pH
        /// module. pHModuleGetSystemParameters fills them, copying the module's reserved words into
        /// pHModuleSysRsv by index.
        /// </summary>
        public ushort pHModuleSysRunStatus;
        public ushort pHModuleSysCommStatus;
        public ushort pHModuleSysCalibStatus;
        public ushort pHModuleSysConfigStatus;
        private uint _pHModuleSysProductNumber;

        public uint pHModuleSysProductNumber
        {
            get => _pHModuleSysProductNumber;
            set
            {
                if (_pHModuleSysProductNumber == value)
                    return;
                _pHModuleSysProductNumber = value;
                RaisePropertyChanged(() => pHModuleSysProductNumber);
            }
        }

        private string _pHModuleSysDeviceName;

        public string pHModuleSysDeviceName
        {
            get => _pHModuleSysDeviceName;
            set
            {
                if (string.Equals(_pHModuleSysDeviceName, value))
                    return;
                _pHModuleSysDeviceName = value;
                RaisePropertyChanged(() => pHModuleSysDeviceName);
            }
        }

        private string _pHModuleSysSerial;

        public string pHModuleSysSerial
        {
            get => _pHModuleSysSerial;
            set
            {
                if (string.Equals(_pHModuleSysSerial, value))
                    return;
                _pHModuleSysSerial = value;
                RaisePropertyChanged(() => pHModuleSysSerial);
            }
        }

        private string _pHModuleSysHardVersion;

        public string pHModuleSysHardVersion
        {
            get => _pHModuleSysHardVersion;
            set
            {
                if (string.Equals(_pHModuleSysHardVersion, value))
                    return;
                _pHModuleSysHardVersion = value;
                RaisePropertyChanged(() => pHModuleSysHardVersion);
            }
        }

        private string _pHModuleSysSoftVersion;

        public string pHModuleSysSoftVersion
        {
            get => _pHModuleSysSoftVersion;
            set
            {
                if (string.Equals(_pHModuleSysSoftVersion, value))
                    return;
                _pHModuleSysSoftVersion = value;
                RaisePropertyChanged(() => pHModuleSysSoftVersion);
            }
        }

        public ushort pHModuleSysIsChemtreat;
        /// <summary>
        /// Raw timestamp from the module parameter block, stored without any conversion.
        /// </summary>
        public uint pHModuleTimeStamp;
        private float _pHModulepHAcidSlope;

        public float pHModulepHAcidSlope
        {
            get => _pHModulepHAcidSlope;
            set
            {
                if (_pHModulepHAcidSlope == value)
                    return;
                _pHModulepHAcidSlope = value;
                RaisePropertyChanged(() => pHModulepHAcidSlope);
            }
        }

        private float _pHModulepHAcidIntercept;

        public float pHModulepHAcidIntercept
        {
            get => _pHModulepHAcidIntercept;
            set
            {
                if (_pHModulepHAcidIntercept == value)
                    return;
                _pHModulepHAcidIntercept = value;
                RaisePropertyChanged(() => pHModulepHAcidIntercept);
            }
        }

        private float _pHModulepHBaseSlope;

        public float pHModulepHBaseSlope
        {
            get => _pHModulepHBaseSlope;
            set
            {
                if (_pHModulepHBaseSlope == value)
                    return;
                _pHModulepHBaseSlope = value;
                RaisePropertyChanged(() => pHModulepHBaseSlope);
            }
        }

        private float _pHModulepHBaseIntercept;

        public float pHModulepHBaseIntercept
        {
            get => _pHModulepHBaseIntercept;
            set
            {
                if (_pHModulepHBaseIntercept == value)
                    return;
                _pHModulepHBaseIntercept = value;
                RaisePropertyChanged(() => pHModulepHBaseIntercept);
            }
        }

        private float _pHModuleOrpSlope;

        public float pHModuleOrpSlope
        {
            get => _pHModuleOrpSlope;
            set
            {
                if (_pHModuleOrpSlope == value)
                    return;
                _pHModuleOrpSlope = value;
                RaisePropertyChanged(() => pHModuleOrpSlope);
            }
        }

        private float _pHModuleOrpSolution;

        public float pHModuleOrpSolution
        {
            get => _pHModuleOrpSolution;
            set
            {
                if (_pHModuleOrpSolution == value)
                    return;
                _pHModuleOrpSolution = value;
                RaisePropertyChanged(() => pHModuleOrpSolution);
            }
        }

        private float _pHModulepH7Voltage;

        public float pHModulepH7Voltage
        {
            get => _pHModulepH7Voltage;
            set
            {
                if (_pHModulepH7Voltage == value)
                    return;
                _pHModulepH7Voltage = value;
                RaisePropertyChanged(() => pHModulepH7Voltage);
            }
        }

        private float _pHModulepH7CalibVoltage;

        public float pHModulepH7CalibVoltage
        {
            get => _pHModulepH7CalibVoltage;
            set
            {
                if (_pHModulepH7CalibVoltage == value)
                    return;
                _pHModulepH7CalibVoltage = value;
                RaisePropertyChanged(() => pHModulepH7CalibVoltage);
            }
        }

        private float _pHModulepH4CalibVoltage;

        public float pHModulepH4CalibVoltage
        {
            get => _pHModulepH4CalibVoltage;
            set
            {
                if (_pHModulepH4CalibVoltage == value)
                    return;
                _pHModulepH4CalibVoltage = value;
                RaisePropertyChanged(() => pHModulepH4CalibVoltage);
            }
        }

        private float _pHModulepH10CalibVoltage;

        public float pHModulepH10CalibVoltage
        {
            get => _pHModulepH10CalibVoltage;
            set
            {
                if (_pHModulepH10CalibVoltage == value)
                    return;
                _pHModulepH10CalibVoltage = value;
                RaisePropertyChanged(() => pHModulepH10CalibVoltage);
            }
        }

        /// <summary>
        /// Plain field copied from the module block. Unlike the properties around it, changing it
        /// raises no notification.
        /// </summary>
        public ushort pHModuleBTLEWorkMode = 0;

        private ushort _pHModuleBTLEConfigFlag = 0;

        public ushort pHModuleBTLEConfigFlag
        {
            get => _pHModuleBTLEConfigFlag;
            set
            {
                if (_pHModuleBTLEConfigFlag == value)
                    return;
                _pHModuleBTLEConfigFlag = value;
                RaisePropertyChanged(() => pHModuleBTLEConfigFlag);
            }
        }

        private ushort _pHModuleBatteryLowVoltage10 = 0;

        public ushort pHModuleBatteryLowVoltage10
        {
            get => _pHModuleBatteryLowVoltage10;
            set
            {
                if (_pHModuleBatteryLowVoltage10 == value)
                    return;
                _pHModuleBatteryLowVoltage10 = value;
                RaisePropertyChanged(() => pHModuleBatteryLowVoltage10);
            }
        }

        private float _pHModuleTempRtdCurrent = 0;

        public float pHModuleTempRtdCurrent
        {
            get => _pHModuleTempRtdCurrent;
            set
            {
                if (_pHModuleTempRtdCurrent == value)
                    return;
                _pHModuleTempRtdCurrent = value;
                RaisePropertyChanged(() => pHModuleTempRtdCurrent);
            }
        }

        private float _pHModuleTempR0;

        public float pHModuleTempR0
        {
            get => _pHModuleTempR0;
            set
            {
                if (_pHModuleTempR0 == value)
                    return;
                _pHModuleTempR0 = value;
                RaisePropertyChanged(() => pHModuleTempR0);
            }
        }

        private float _pHModuleTempRtda;

        public float pHModuleTempRtda
        {
            get => _pHModuleTempRtda;
            set
            {
                if (_pHModuleTempRtda == value)
                    return;
                _pHModuleTempRtda = value;
                RaisePropertyChanged(() => pHModuleTempRtda);
            }
        }

        private ushort _pHModuleBatteryVoltage;

        public ushort pHModuleBatteryVoltage
        {
            get => _pHModuleBatteryVoltage;
            set
            {
                if (_pHModuleBatteryVoltage == value)
                    return;
                _pHModuleBatteryVoltage = value;
                RaisePropertyChanged(() => pHModuleBatteryVoltage);
            }
        }

        private uint _pHModuleRunTimeSec;

        public uint pHModuleRunTimeSec
        {
            get => _pHModuleRunTimeSec;
            set
            {
                if (_pHModuleRunTimeSec == value)
                    return;
                _pHModuleRunTimeSec = value;
                RaisePropertyChanged(() => pHModuleRunTimeSec);
            }
        }

        private float _pHModuleBattery = 0;

        /// <summary>
        /// Holds the first element of the separate battery reply. If that read fails it keeps its
        /// previous value, starting at 0.
        /// </summary>
        public float pHModuleBattery
        {
            get => _pHModuleBattery;
            set
            {
                if (_pHModuleBattery == value)
                    return;
                _pHModuleBattery = value;
                RaisePropertyChanged(() => pHModuleBattery);
            }
        }

        private ReactiveCommand _pHModuleSysReadCommand = null;

        public ReactiveCommand pHModuleSysReadCommand
        {
            get => _pHModuleSysReadCommand;
            set
            {
                if (Object.Equals(_pHModuleSysReadCommand, value))
                    return;

                _pHModuleSysReadCommand = value;
                RaisePropertyChanged(() => pHModuleSysReadCommand);
            }
        }

        private ReactiveCommand _pHModuleParaReadCommand = null;

        public ReactiveCommand pHModuleParaReadCommand
        {
            get => _pHModuleParaReadCommand;
            set
            {
                if (Object.Equals(_pHModuleParaReadCommand, value))
                    return;

                _pHModuleParaReadCommand = value;
                RaisePropertyChanged(() => pHModuleParaReadCommand);
            }
        }

        /// <summary>
        /// Eight slots matching the eight method indexes probed by GetColorimetryMethod.
        /// SetColorimetryMethod starts each write from the slot with the same index, so it depends
        /// on an earlier read having filled them.
        /// </summary>
        public SP710PColorParameter[] ColorMethod = new SP710PColorParameter[8];
        /// <summary>
        /// Number of named methods found by the last GetColorimetryMethod, which is also the number
        /// of rows it added to ColorimetryMethodList.
        /// </summary>
        public ushort ColorMethodNum = 0;
        private ReactiveList<SP710PColorMethod> _ColorimetryMethodList = null;

        /// <summary>
        /// Display rows rebuilt on every colorimetry read. A row's Index is one-based, while its
        /// position in the list and the device slot number are zero-based.
        /// </summary>
        public ReactiveList<SP710PColorMethod> ColorimetryMethodList
        {
            get => _ColorimetryMethodList;
            set
            {
                if (object.Equals(_ColorimetryMethodList, value))
                    return;
                _ColorimetryMethodList = value;
                RaisePropertyChanged(() => ColorimetryMethodList);
            }
        }

        private ReactiveCommand _ReadMethodCommad = null;

        public ReactiveCommand ReadMethodCommad
        {
            get => _ReadMethodCommad;
            set
            {
                if (Object.Equals(_ReadMethodCommad, value))
                    return;

                _ReadMethodCommad = value;
                RaisePropertyChanged(() => ReadMethodCommad);
            }
        }

        private ReactiveCommand _WriteMethodCommad = null;

        public ReactiveCommand WriteMethodCommad
        {
            get => _WriteMethodCommad;
            set
            {
                if (Object.Equals(_WriteMethodCommad, value))
                    return;

                _WriteMethodCommad = value;
                RaisePropertyChanged(() => WriteMethodCommad);
            }
        }

        private ushort _ColorCurMethodID = 0;

        /// <summary>
        /// Sent as-is to ColorimetrySetCurMethod. No range check is done here.
        /// </summary>
        public ushort ColorCurMethodID
        {
            get => _ColorCurMethodID;
            set
            {
                if (_ColorCurMethodID == value)
                    return;
                _ColorCurMethodID = value;
                RaisePropertyChanged(() => ColorCurMethodID);
            }
        }

        private float _ColorCalSampleValue;

        /// <summary>
        /// The sample value that ColorSetSample sends before ColorCalSlope is run.
        /// </summary>
        public float ColorCalSampleValue
        {
            get => _ColorCalSampleValue;
            set
            {
                if (_ColorCalSampleValue == value)
                    return;
                _ColorCalSampleValue = value;
                RaisePropertyChanged(() => ColorCalSampleValue);
            }
        }

        private ReactiveCommand _ColorSetCurMethodCommand = null;

        public ReactiveCommand ColorSetCurMethodCommand
        {
            get => _ColorSetCurMethodCommand;
            set
            {
                if (Object.Equals(_ColorSetCurMethodCommand, value))
                    return;

                _ColorSetCurMethodCommand = value;
                RaisePropertyChanged(() => ColorSetCurMethodCommand);
            }
        }

        private ReactiveCommand _ColorZeroCurMethodCommand = null;

        public ReactiveCommand ColorZeroCurMethodCommand
        {
            get => _ColorZeroCurMethodCommand;
            set
            {
                if (Object.Equals(_ColorZeroCurMethodCommand, value))
                    return;

                _ColorZeroCurMethodCommand = value;
                RaisePropertyChanged(() => ColorZeroCurMethodCommand);
            }
        }

        private ReactiveCommand _ColorMeasureCurMethodCommand = null;

        public ReactiveCommand ColorMeasureCurMethodCommand
        {
            get => _ColorMeasureCurMethodCommand;
            set
            {
                if (Object.Equals(_ColorMeasureCurMethodCommand, value))
                    return;

                _ColorMeasureCurMethodCommand = value;
                RaisePropertyChanged(() => ColorMeasureCurMethodCommand);
            }
        }

        private ReactiveCommand _ColorCalBlankCommand = null;

        public ReactiveCommand ColorCalBlankCommand
        {
            get => _ColorCalBlankCommand;
            set
            {
                if (Object.Equals(_ColorCalBlankCommand, value))
                    return;

                _ColorCalBlankCommand = value;
                RaisePropertyChanged(() => ColorCalBlankCommand);
            }
        }

        private ReactiveCommand _ColorSetSampleValueCommand = null;

        public ReactiveCommand ColorSetSampleValueCommand
        {
            get => _ColorSetSampleValueCommand;
            set
            {
                if (Object.Equals(_ColorSetSampleValueCommand, value))
                    return;

                _ColorSetSampleValueCommand = value;
                RaisePropertyChanged(() => ColorSetSampleValueCommand);
            }
        }

        private ReactiveCommand _ColorCalSlopeCommand = null;

        public ReactiveCommand ColorCalSlopeCommand
        {
            get => _ColorCalSlopeCommand;
            set
            {
                if (Object.Equals(_ColorCalSlopeCommand, value))
                    return;

                _ColorCalSlopeCommand = value;
                RaisePropertyChanged(() => ColorCalSlopeCommand);
            }
        }

        private ReactiveCommand _ColorSetDefaultCommand = null;

        public ReactiveCommand ColorSetDefaultCommand
        {
            get => _ColorSetDefaultCommand;
            set
            {
                if (Object.Equals(_ColorSetDefaultCommand, value))
                    return;

                _ColorSetDefaultCommand = value;
                RaisePropertyChanged(() => ColorSetDefaultCommand);
            }
        }

        /// <summary>
        /// Wires each command to one method. For SetWorkStatus, SetpHOrpModulePN and CalibratepH,
        /// the string type argument is the command parameter the view passes in. Elsewhere, the
        /// bool argument is the Task&lt;bool&gt; result. No canExecute observable is given, so
        /// different commands can overlap on the same master.
        /// </summary>
        public SP710PFactoryViewModel(ModbusRtuDevice device, ProductId id) : base("Factory", device, id)
        {
            // The as cast yields null instead of throwing when the master is not an
            // SP700ModbusRtuMaster, which is why many methods test _sfcMaster first.
            _sfcMaster = ModbusRtuMaster as SP700ModbusRtuMaster;

            SetWorkStatusCommand = ReactiveCommand.CreateFromTask<string>(SetWorkStatus);
            GetWorkStatusCommand = ReactiveCommand.CreateFromTask(GetWorkStatus);
            SysReadCommand = ReactiveCommand.CreateFromTask<bool>(GetSystemParameters);
            SysSetSerialCommand = ReactiveCommand.CreateFromTask(SetSystemSerial);
            SysSetHardVersionCommand = ReactiveCommand.CreateFromTask<bool>(SetSystemHardversion);
            SysSetDeviceNameCommand = ReactiveCommand.CreateFromTask<bool>(SetSystemDeviceName);
            SetPowerOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysPowerOffTime);
            SetScreenOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysScreenOffTime);
            SysFactoryDefaultCommand = ReactiveCommand.CreateFromTask(SetFactoryDefault);
            TurbReadCommand = ReactiveCommand.CreateFromTask<bool>(GetTurbPara);
            TurbWriteCommand = ReactiveCommand.CreateFromTask<bool>(SetTurbPara);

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
            // The list must exist before any read, because GetColorimetryMethod calls Clear on it
            // without a null check.
            ColorimetryMethodList = new ReactiveList<SP710PColorMethod>();
            ReadMethodCommad = ReactiveCommand.CreateFromTask<bool>(GetColorimetryMethod);
            WriteMethodCommad = ReactiveCommand.CreateFromTask(SetColorimetryMethod);
            ColorSetCurMethodCommand = ReactiveCommand.CreateFromTask(SetColorCurMethod);
            ColorZeroCurMethodCommand = ReactiveCommand.CreateFromTask(ColorZeroCurMethod);
            ColorMeasureCurMethodCommand =
                ReactiveCommand.CreateFromTask(ColorMeasureCurMethod);
            ColorCalBlankCommand = ReactiveCommand.CreateFromTask(ColorCalBlank);
            ColorSetSampleValueCommand = ReactiveCommand.CreateFromTask(ColorSetSample);
            ColorCalSlopeCommand = ReactiveCommand.CreateFromTask(ColorCalSlope);
            ColorSetDefaultCommand = ReactiveCommand.CreateFromTask(
                ColorCalResumeDefault);
            pHModuleParaReadCommand = ReactiveCommand.CreateFromTask<bool>
                (pHModuleGetParameters);
            pHModuleSysReadCommand = ReactiveCommand.CreateFromTask<bool>
                (pHModuleGetSystemParameters);
        }

        /// <summary>
        /// Because this is async void, the caller cannot await it. The reads run in sequence, and
        /// each failed read stops the ones after it. Turbidity parameters are not read here, so
        /// TurbReadCommand must run before TurbWriteCommand can succeed.
        /// </summary>
        public async void OnLoaded()
        {
            if (!_loaded)
            {
                _loaded = true;
                OrpCalibSolution = 229;
                await GetWorkStatus();
                // The system read comes first because it sets SysSoftVersion, which
                // GetpHORPParameters and the version test below depend on.
                if (!await GetSystemParameters()) return;
                if (!await GetpHORPParameters()) return;
                if (!await GetColorimetryMethod()) return;
                // With SysSoftVersion "v1.0r270", the third number groups compare as 270 > 268,
                // giving 1, so the module reads run. With "v1.0r268" the result is 0 and they are
                // skipped.
                if (CompareVersions(SysSoftVersion, "v1.0r268") > 0)
                {
                    if (!await pHModuleGetParameters()) return;
                    // The result of this last read is ignored because nothing follows it.
                    await pHModuleGetSystemParameters();
                }
            }
        }

        /// <summary>
        /// Returns the number at position Index among the digit groups of a version string, or -1 if there is none.
        /// </summary>
        private int _GetNumFromVersion(string Version, int Index)
        {
            // Digit groups are runs of ASCII '0' to '9', and any other character separates them.
            // Trace for "v1.0r268": index 0 gives 1, index 1 gives 0, index 2 gives 268, and index
            // 3 gives -1. Find counts the groups that have already ended.
            int VersionNum = 0, i;
            bool IsNumeric = false;
            int Find = 0;
            for (i = 0; i < Version.Length; i++)
            {
                if (('0' <= Version[i]) && (Version[i] <= '9'))
                {
                    // Only digits of the requested group are accumulated. Digits of earlier groups
                    // just mark IsNumeric, so their value is never built.
                    if (Find == Index) { VersionNum *= 10; VersionNum += (Version[i] - '0'); }
                    IsNumeric = true;
                }
                else
                {
                    // A non-digit ends the current group. If that group was the requested one, its
                    // value is returned at once; otherwise the group counter moves on.
                    if (IsNumeric)
                    {
                        if (Find == Index) return VersionNum;
                        Find++;
                    }
                    VersionNum = 0;
                    IsNumeric = false;
                }
            }
            // Covers a requested group that runs to the end of the string, such as 268 in
            // "v1.0r268", since no trailing separator ends it inside the loop.
            if (IsNumeric == true && Find == Index) return VersionNum;

            // Returned when the string has fewer groups than Index + 1, including an empty string
            // or one with no digits at all.
            return -1;
        }

        /// <summary>
        /// When the return value is 1, Version1 is greater than Version2. 0 means equal and -1 means Version2 is large.
        /// </summary>
        private int CompareVersions(string Version1, string Version2)
        {
            // A null first version counts as older than anything. Version2 is used without a null
            // check, so it must not be null.
            if (Version1 == null) return -1;
            int Num1, Num2;
            bool HasVer1, HasVer2;
            int Index = 0;
            while (true)
            {
                Num1 = _GetNumFromVersion(Version1, Index);
                // A missing group counts as 0 for comparison. So "v1.0" against "v1.0.0" yields 0,
                // while "v1.0" against "v1.0r268" yields -1 at the third group because 0 < 268.
                if (Num1 < 0) { HasVer1 = false; Num1 = 0; }
                else HasVer1 = true;
                Num2 = _GetNumFromVersion(Version2, Index);
                if (Num2 < 0) { HasVer2 = false; Num2 = 0; }
                else HasVer2 = true;
                if (Num1 > Num2) return 1;
                if (Num1 < Num2) return -1;
                // The loop ends once both strings run out of groups. Since each pass raises Index,
                // every string eventually returns -1, so the loop terminates.
                if (HasVer1 == false && HasVer2 == false) return 0;
                Index++;
            }
        }

        /// <summary>
        /// Reboots the Bluetooth module through the master and logs the outcome. It also tells the
        /// user to wait a few seconds, because the module is not immediately usable again.
        /// </summary>
        public async Task RebootBTLEModel()
        {
            if (_sfcMaster != null)
            {
                if (await _sfcMaster.RebootBTLE())
                {
                    Message += System.Environment.NewLine + "Reboot bluetooth model success!";
                    Message += System.Environment.NewLine + "Please wait for 3~5 seconds!";
                }
                else
                {
                    Message += System.Environment.NewLine + "Reboot bluetooth model failed!";
                }
            }
        }

        /// <summary>
        /// Switches the device between factory and user status. Any selection other than "factory"
        /// is handled as user status, and the reply counts as success only when it equals "OK!"
        /// exactly.
        /// </summary>
        public async Task SetWorkStatus(string selection)
        {
            if (_sfcMaster == null) return;
            var status = await _sfcMaster.SetWorkStatus(selection);
            Message += System.Environment.NewLine + "Set " + selection + "work status " + status;
            if (status == "OK!")
            {
                if (selection == "factory") WorkStatus = "Factory work status!";
                else
                {
                    WorkStatus = "User work status!";
                    // Entering user status also resets the power-off time to 60 and pushes it at
                    // once, so that write's result is logged too.
                    PowerOffTime = 60;
                    await SetSysPowerOffTime();
                }
            }
        }

        /// <summary>
        /// Stores and logs whatever text the master returns, including an error text or null,
        /// without interpreting it.
        /// </summary>
        public async Task GetWorkStatus()
        {
            if (_sfcMaster == null) return;
            var status = await _sfcMaster.GetWorkStatus();
            WorkStatus = status;
            Message += System.Environment.NewLine + "Work status: " + status;
        }

        /// <summary>
        /// Only the exact reply "success" triggers the refresh. After a reset, work status, system
        /// and pH/ORP values are re-read, but colorimetry and turbidity values are not.
        /// </summary>
        public async Task SetFactoryDefault()
        {
            var status = await _sfcMaster.ParamLoadFactoryDefault();
            Message += System.Environment.NewLine + "Factory Default " + status + "!";
            if (status == "success")
            {
                await GetWorkStatus();
                await GetSystemParameters();
                await GetpHORPParameters();
            }
        }

        /// <summary>
        /// Sends the current bound SysDeviceName. The device value is not re-read here, so the
        /// property keeps the typed text even if the write fails.
        /// </summary>
        public async Task<bool> SetSystemDeviceName()
        {
            if (await _sfcMaster.SysSetDeviceName(SysDeviceName))
            {
                Message += System.Environment.NewLine + "Set device name success!";
                return true;
            }
            else
            {
                Message += System.Environment.NewLine + "Set device name failed!";
                return false;
            }
        }

        /// <summary>
        /// Sends the current bound SysSerial and only logs the outcome. The property is not
        /// refreshed from the device.
        /// </summary>
        public async Task SetSystemSerial()
        {
            if (await _sfcMaster.SysSetSerial(SysSerial))
            {
                Message += System.Environment.NewLine + "Set serial success!";
            }
            else
            {
                Message += System.Environment.NewLine + "Set serial failed!";
            }
        }

        /// <summary>
        /// Sends the current bound SysHardVersion and returns the master's result, so the command
        /// can expose success as a bool.
        /// </summary>
        public async Task<bool> SetSystemHardversion()
        {
            if (await _sfcMaster.SysSetHardversion(SysHardVersion))
            {
                Message += System.Environment.NewLine + "Set hardversion success!";
                return true;
            }
            else
            {
                Message += System.Environment.NewLine + "Set hardversion failed!";
                return false;
            }
        }

        /// <summary>
        /// Sends ScreenOffTime and logs the status text returned by the master.
        /// </summary>
        public async Task SetSysScreenOffTime()
        {
            var status = await _sfcMaster.SetScreenOffTimeAsync(ScreenOffTime);
            Message += System.Environment.NewLine + "Set screen off time " + status + "!";
        }

        /// <summary>
        /// Sends PowerOffTime and logs the returned status text. SetWorkStatus also calls this
        /// after switching to user status.
        /// </summary>
        public async Task SetSysPowerOffTime()
        {
            var status = await _sfcMaster.SetPowerOffTimeAsync(PowerOffTime);
            Message += System.Environment.NewLine + "Set power off time " + status + "!";
        }

        /// <summary>
        /// On success it re-reads the system block, so SysProductNumber and ProductId reflect the
        /// value the device now reports.
        /// </summary>
        public async Task<bool> SetPNNumber(uint PN)
        {
            if (await _sfcMaster.SysSetProductNumber(PN))
            {
                Message += System.Environment.NewLine + "Set PN success!";
                await GetSystemParameters();
                return true;
            }
            else
            {
                Message += System.Environment.NewLine + "Set PN failed!";
                return false;
            }
        }

        /// <summary>
        /// Returns true once the system block itself is read, even if the power-off or screen-off
        /// reads that follow fail. Those only add log lines.
        /// </summary>
        public async Task<bool> GetSystemParameters()
        {
            if (_sfcMaster == null) return false;
            bool _rc = false;
            var parameter = await _sfcMaster.GetSystemParametersAsync();
            if (parameter == null)
            {
                Message += System.Environment.NewLine + "Read system parameter failed!";
            }
            else
            {
                Message += System.Environment.NewLine + "Read system parameter success!";
                SysRunStatus = parameter.RunStatus;
                SysCommStatus = parameter.CommStatus;
                SysCalibStatus = parameter.CalibStatus;
                SysConfigStatus = parameter.ConfigStatus;
                SysProductNumber = parameter.ProductNumber;
                // Casting the raw number to the ProductId enum does not check that a matching
                // member exists, so an unknown number is kept as is.
                ProductId = (ProductId)SysProductNumber;
                SysDeviceName = new string(parameter.DeviceName);
                // Device strings arrive as fixed-size char arrays padded with '\0'. Cutting at the
                // first '\0' gives the visible text.
                var i = SysDeviceName.IndexOf((char)(0));
                if (i != -1) SysDeviceName = SysDeviceName.Substring(0, i);
                SysSerial = new string(parameter.Serial);
                i = SysSerial.IndexOf((char)(0));
                if (i != -1) SysSerial = SysSerial.Substring(0, i);
                SysHardVersion = new string(parameter.HardVersion);
                i = SysHardVersion.IndexOf((char)(0));
                if (i != -1) SysHardVersion = SysHardVersion.Substring(0, i);
                SysSoftVersion = new string(parameter.SoftVersion);
                i = SysSoftVersion.IndexOf((char)(0));
                if (i != -1) SysSoftVersion = SysSoftVersion.Substring(0, i);

                ushort value = await _sfcMaster.GetPowerOffTimeAsync();

                // A zero reply is treated as a failed read, so a genuine zero time cannot be
                // loaded here. The screen-off read is attempted only after a nonzero power-off
                // time.
                if (value != 0)
                {
                    PowerOffTime = value;
                    Message += System.Environment.NewLine + "Read power off time success!";

                    value = await _sfcMaster.GetScreenOffTimeAsync();

                    if (value != 0)
                    {
                        ScreenOffTime = value;
                        Message += System.Environment.NewLine + "Read screen off time success!";

                        value = await _sfcMaster.GetScreenOffTimeAsync();
                    }
                }
                else
                {
                    Message += System.Environment.NewLine + "Read power off time failed!";
                }
                _rc = true;
            }
            return _rc;
        }

        /// <summary>
        /// Reads the pH/ORP probe block. On firmware newer than v1.0r268, success also requires the
        /// bond MAC read, so a MAC failure makes this return false after the other fields are
        /// filled.
        /// </summary>
        public async Task<bool> GetpHORPParameters()
        {
            if (_sfcMaster == null) return false;
            bool _rc = false;
            var parameter = await _sfcMaster.Get710pHORPParameters();
            if (parameter == null)
            {
                Message += System.Environment.NewLine + "Read pH/ORP parameter failed!";
            }
            else
            {
                Message += System.Environment.NewLine + "Read pH/ORP parameter success!";
                pHORPSerial = ModbusUtility.ConvertCharToString(parameter.Serail);
                WirelessBaundMac = ModbusUtility.ConvertCharToString(parameter.BaundMac);
                pHStableLimit = parameter.StableLimitmV;
                if (CompareVersions(SysSoftVersion, "v1.0r268") > 0)
                {
                    var r2 = await _sfcMaster.GetSp710BondMac();
                    if (r2 != null)
                    {
                        // Eight registers starting at offset 0 give the sixteen bytes that are
                        // copied, one per char, into macArray before it is turned into text.
                        var newMac = ModbusUtility.GetAsciiBytes(r2, 0, 8);
                        char[] macArray = new char[16];
                        for (int i = 0; i < macArray.Length; i++)
                            macArray[i] = (char)newMac[i];

                        WirelessBaundMac = ModbusUtility.ConvertCharToString(macArray);
                        Message += System.Environment.NewLine + "Read Bond MAC success!";
                        _rc = true;
                    }
                    else
                    {
                        Message += System.Environment.NewLine + "Read Bond MAC failed!";
                    }
                }
                else _rc = true;
            }

            return _rc;
        }

        /// <summary>
        /// Converts the model selection into a product number to write. Int32.Parse throws on
        /// non-numeric text, so the view must pass digits.
        /// </summary>
        public async Task SetpHOrpModulePN(string selection)
        {
            int _ModelType = Int32.Parse(selection);
            // Selections 2 and 3 map to their own product numbers, and every other number,
            // including 1, falls to the default 50303.
            switch (_ModelType)
            {
                case 2: pHORModelPN = 50309; break;
                case 3: pHORModelPN = 50312; break;
                default: pHORModelPN = 50303; break;
            }
            if (await _sfcMaster.SetpHORPModelPN(pHORModelPN))
            {
                Message += System.Environment.NewLine + "Write pH/ORP module PN success!";
                // Re-reading after a successful write refreshes the serial and MAC shown for the
                // module.
                await GetpHORPParameters();
            }
            else
            {
                Message += System.Environment.NewLine + "Write pH/ORP module PN failed!";
            }
        }

        /// <summary>
        /// Writes only the stable limit from the pH/ORP group. The other pH/ORP properties are not
        /// sent here.
        /// </summary>
        public async Task SetpHORPParameters()
        {
            if (await _sfcMaster.SetpHStableLimit(pHStableLimit))
            {
                Message += System.Environment.NewLine + "Set pH StableLimit mV success!";
            }
            else
            {
                Message += System.Environment.NewLine + "Set pH StableLimit mV failed!";
            }
        }

        /// <summary>
        /// The re-read runs whether or not the restore succeeded, so the shown values match the
        /// device either way.
        /// </summary>
        public async Task RestorepHORPParameters()
        {
            if (await _sfcMaster.RestorepHORPModelParameters())
            {
                Message += System.Environment.NewLine + "Restore pH/ORP Model parameters success!";
            }
            else
            {
                Message += System.Environment.NewLine + "Restore pH/ORP Model parameters failed!";
            }
            await GetpHORPParameters();
        }

        /// <summary>
        /// Logs the pH test values. Each value uses two consecutive registers, passed to GetSingle
        /// with the later register first. For example, a six-register reply prints three numbered
        /// lines, and an odd trailing register is ignored by the integer division.
        /// </summary>
        public async Task GetpHTestData()
        {
            Message += System.Environment.NewLine + "Start to read pH data!";
            var r = await _sfcMaster.GetpHORPTestData();
            if (r != null)
            {
                Message += System.Environment.NewLine + "Read pH data success!";
                Message += System.Environment.NewLine + "SN:\t" + pHORPSerial;
                for (int i = 0; i < r.Length / 2; i++)
                {
                    var data = ModbusUtility.GetSingle(r[2 * i + 1], r[2 * i]);
                    Message += System.Environment.NewLine + (i + 1).ToString() + "\t" + data.ToString() + "\tmV";
                }
            }
            else
            {
                Message += System.Environment.NewLine + "Read pH data failed!";
            }
        }

        public async Task CalibratepH(string pHSolution)
        {
            // Parses the solution from the command parameter. Non-numeric text throws before
            // anything is sent.
            ushort ph = (ushort)Int32.Parse(pHSolution);
            if (!await _sfcMaster.SetpHCalSolution(ph))
            {
                Message += System.Environment.NewLine + "Set pH calibrate solution failed!";
                return;
            }
            // The reply's first word is a command status, where nonzero means failure. The second
            // word is the calibration result, where 0 means success.
            var r = await _sfcMaster.CalibratepH();
            if (r == null) Message += System.Environment.NewLine + "Calibrate pH failed!";
            else if (r[0] != 0)
            {
                Message += System.Environment.NewLine + "Calibrate pH failed!";
            }
            else if (r[1] == 0)
            {
                Message += System.Environment.NewLine + "Calibrate pH " + ph.ToString() + " success!";
            }
            else
            {
                Message += System.Environment.NewLine + "Calibrate pH failed!";
                // Result codes 1 and 2 add a too-high or too-low hint. Any other nonzero code only
                // logs the generic failure.
                if (r[1] == 1)
                {
                    Message += System.Environment.NewLine + "pH solution too high!";
                }
                else if (r[1] == 2)
                {
                    Message += System.Environment.NewLine + "pH solution too low!";
                }
            }
        }

        /// <summary>
        /// A zero status in r[0] means success. The pH value is built from r[2] and r[1], passed to
        /// GetSingle in that order.
        /// </summary>
        public async Task MeasurepH()
        {
            var r = await _sfcMaster.MeasurepH();
            if (r == null) Message += System.Environment.NewLine + "Measure pH failed!";
            else if (r[0] != 0)
            {
                Message += System.Environment.NewLine + "Measure pH failed!";
            }
            else
            {
                var value = ModbusUtility.GetSingle(r[2], r[1]);
                Message += System.Environment.NewLine + "Measure pH success!";
                Message += System.Environment.NewLine + "pH vaule: " + value.ToString();
            }
        }

        /// <summary>
        /// Sends OrpCalibSolution, which starts at 229 from OnLoaded unless the user changes it.
        /// </summary>
        public async Task SetOrpCalibSolution()
        {
            if (await _sfcMaster.SetOrpCalSolution(OrpCalibSolution))
            {
                Message += System.Environment.NewLine + "Set orp calib solution success!";
            }
            else
            {
                Message += System.Environment.NewLine + "Set orp calib solution failed!";
            }
        }

        /// <summary>
        /// Here the result codes differ from pH calibration: 1 means success, 2 means too high and
        /// 3 means too low, while anything else is a plain failure.
        /// </summary>
        public async Task CalibrateOrp()
        {
            var r = await _sfcMaster.CalibrateOrp();
            if (r == null) Message += System.Environment.NewLine + "Calibrate orp failed!";
            else if (r[0] != 0)
            {
                Message += System.Environment.NewLine + "Calibrate orp failed!";
            }
            else if (r[1] == 1)
            {
                Message += System.Environment.NewLine + "Calibrate orp succes!";
            }
            else
            {
                Message += System.Environment.NewLine + "Calibrate orp failed!";
                if (r[1] == 2)
                {
                    Message += System.Environment.NewLine + "orp solution too high!";
                }
                else if (r[1] == 3)
                {
                    Message += System.Environment.NewLine + "orp solution too low!";
                }
            }
        }

        /// <summary>
        /// Same reply layout as MeasurepH: status in r[0] and the value from r[2] and r[1], logged
        /// in mV.
        /// </summary>
        public async Task MeasureOrp()
        {
            var r = await _sfcMaster.MeasureOrp();
            if (r == null) Message += System.Environment.NewLine + "Measure orp failed!";
            else if (r[0] != 0)
            {
                Message += System.Environment.NewLine + "Measure orp failed!";
            }
            else
            {
                Message += System.Environment.NewLine + "Measure orp success!";
                var value = ModbusUtility.GetSingle(r[2], r[1]);
                Message += System.Environment.NewLine + "Orp value: " + value.ToString() + "mV";
            }
        }

        /// <summary>
        /// Reads the identity block of the attached pH module into the pHModuleSys fields. It logs
        /// the same wording as the main system read, so the log does not show which block was
        /// meant.
        /// </summary>
        public async Task<bool> pHModuleGetSystemParameters()
        {
            if (_sfcMaster == null) return false;
            var parameter = await _sfcMaster.GetSp710pHORPModelSysParameters();
            if (parameter == null)
            {
                Message += System.Environment.NewLine + "Read system parameter failed!";
            }
            else
            {
                Message += System.Environment.NewLine + "Read system parameter success!";
                pHModuleSysRunStatus = parameter.RunStatus;
                pHModuleSysCommStatus = parameter.CommStatus;
                pHModuleSysCalibStatus = parameter.CalibStatus;
                pHModuleSysConfigStatus = parameter.ConfigStatus;
                pHModuleSysProductNumber = parameter.ProductNumber;
                pHModuleSysDeviceName = new string(parameter.DeviceName);
                var i = pHModuleSysDeviceName.IndexOf((char)(0));
                if (i != -1) pHModuleSysDeviceName = pHModuleSysDeviceName.Substring(0, i);
                pHModuleSysSerial = new string(parameter.Serial);
                i = pHModuleSysSerial.IndexOf((char)(0));
                if (i != -1) pHModuleSysSerial = pHModuleSysSerial.Substring(0, i);
                pHModuleSysHardVersion = new string(parameter.HardVersion);
                i = pHModuleSysHardVersion.IndexOf((char)(0));
                if (i != -1) pHModuleSysHardVersion = pHModuleSysHardVersion.Substring(0, i);
                pHModuleSysSoftVersion = new string(parameter.SoftVersion);
                i = pHModuleSysSoftVersion.IndexOf((char)(0));
                if (i != -1) pHModuleSysSoftVersion = pHModuleSysSoftVersion.Substring(0, i);
                pHModuleSysIsChemtreat = parameter.IsChemtreat;
                // Rsv entries are copied by index into the seven-element pHModuleSysRsv, so the
                // reply must not carry more than seven reserved words.
                for (i = 0; i < parameter.Rsv.Length; i++)
                    pHModuleSysRsv[i] = parameter.Rsv[i];
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies the module parameter block into properties, then reads the battery separately.
        /// The method returns true once the block is read, whether or not the battery read
        /// succeeds.
        /// </summary>
        public async Task<bool> pHModuleGetParameters()
        {
            if (_sfcMaster == null) return false;
            var parameter = await _sfcMaster.GetSp710pHORPModelParameters();
            if (parameter == null)
            {
                Message += System.Environment.NewLine + "Rread pH/ Orp parameters failed!";
                return false;
            }
            pHModuleTimeStamp = parameter.TimeStamp;
            pHModulepHAcidSlope = parameter.pHGainAcid;
            pHModulepHAcidIntercept = parameter.pHInterceptAcid;
            pHModulepHBaseSlope = parameter.pHGainBase;
            pHModulepHBaseIntercept = parameter.pHInterceptBase;
            pHModuleOrpSlope = parameter.orpSlope;
            pHModuleOrpSolution = parameter.orpSolution;
            pHModulepH7CalibVoltage = parameter.pH7CalibVoltage;
            pHModulepH4CalibVoltage = parameter.pH4CalibVoltage;
            pHModulepH10CalibVoltage = parameter.pH10CalibVoltage;
            pHModuleBTLEConfigFlag = parameter.BTLEConfigFlag;
            pHModuleBatteryLowVoltage10 = parameter.BatteryLowVoltage10;
            pHModuleTempRtdCurrent = parameter.TempRtdCurrent;
            pHModuleTempR0 = parameter.TempR0;
            pHModuleTempRtda = parameter.TempRtda;
            pHModuleBTLEWorkMode = parameter.BTLEWorkMode;
            pHModuleBatteryVoltage = parameter.BatteryVoltage;
            pHModuleRunTimeSec = parameter.RunTime;
            Message += System.Environment.NewLine + "Rread pH/Orp parameters success!";
            var r = await _sfcMaster.pHOrpModuleReadBattery();
            if (r == null)
            {
                Message += System.Environment.NewLine + "Rread pH/Orp battery failed!";
            }
            else
            {
                // Only the first element of the battery reply is used, and it is shown with a V
                // suffix.
                pHModuleBattery = r[0];
                Message += System.Environment.NewLine + "Rread pH/Orp battery success!";
                Message += System.Environment.NewLine + "pH Modue Battery: " + pHModuleBattery.ToString() + "V";
            }
            return true;
        }

        /// <summary>
        /// Probes method slots 0 to 7 in order. A null reply ends the scan as a failure. An empty
        /// name ends it as a success, so the methods are expected to be packed from slot 0.
        /// </summary>
        public async Task<bool> GetColorimetryMethod()
        {
            if (_sfcMaster == null) return false;
            ushort i = 0, j = 0;
            int flag = 1;
            bool _rc = false;
            Message += System.Environment.NewLine + "Read colorimetry method...";
            // Clearing first means a failed scan leaves only the rows read before the failure.
            ColorimetryMethodList.Clear();
            for (i = 0; i < 8; i++)
            {
                var parameter = await _sfcMaster.SP710PGetColorParameters(i);
                if (parameter != null)
                {
                    // The slot is stored before the name check, so the first empty slot is also
                    // cached in ColorMethod, although no row is added for it.
                    ColorMethod[i] = parameter;
                    var listItem = new SP710PColorMethod();
                    listItem.Index = (ushort)(i + 1);
                    listItem.Name = ModbusUtility.ConvertCharToString(parameter.Name);
                    // Example: slots 0 to 2 named and slot 3 empty give three rows, ColorMethodNum
                    // 3, and a true result.
                    if (listItem.Name.Length <= 0) break;
                    listItem.AdChannel = parameter.AdChannel.ToString();
                    listItem.TimeSec1 = parameter.Time[0];
                    listItem.TimeSec2 = parameter.Time[1];
                    listItem.TimeSec3 = parameter.Time[2];
                    listItem.ZeroValue = parameter.ZeroValue;
                    listItem.SampleValue = parameter.SampleValue;
                    listItem.Max = parameter.Max;
                    listItem.Slope = parameter.Slope;
                    listItem.Intercept = parameter.Intercept;
                    listItem.DefSlope = parameter.DefSlope;
                    listItem.DefIntercept = parameter.DefIntercept;
                    listItem.Absb = parameter.Absb;
                    listItem.UnitId = parameter.UnitId;
                    listItem.Current = parameter.Current;
                    listItem.PGA = parameter.PGA;
                    ColorimetryMethodList.Add(listItem);
                    flag = 1;
                    j++;
                }
                else
                {
                    flag = 0;
                    break;
                }
            }
            // Holds the number of rows added even when the scan stopped on a failed read.
            ColorMethodNum = j;
            if (flag == 0)
            {
                Message += System.Environment.NewLine + "Read colorimetry default method failed!";
            }
            else
            {
                _rc = true;
                Message += System.Environment.NewLine + "Read colorimetry default method success!";
            }
            return _rc;
        }

        /// <summary>
        /// Writes back one slot per list row. Each slot starts from the cached ColorMethod entry,
        /// and only slope, intercept, unit, current and PGA are taken from the edited row. An empty
        /// list returns without logging anything.
        /// </summary>
        public async Task SetColorimetryMethod()
        {
            bool flag = false;
            var count = ColorimetryMethodList.Count;
            if (count <= 0) return;
            Message += System.Environment.NewLine + "Write colorimetry method...";
            for (int j = 0; j < count; j++)
            {
                var parameter = new SP710PColorParameter();
                parameter = ColorMethod[j];
                parameter.Slope = ColorimetryMethodList[j].Slope;
                parameter.Intercept = ColorimetryMethodList[j].Intercept;
                parameter.UnitId = ColorimetryMethodList[j].UnitId;
                parameter.Current = ColorimetryMethodList[j].Current;
                parameter.PGA = ColorimetryMethodList[j].PGA;
                // The zero-based list position doubles as the device slot number. This matches
                // because GetColorimetryMethod adds rows in slot order starting at 0.
                flag = await _sfcMaster.SP710PSetColorParameter(parameter, (ushort)j);
                // Stops at the first failed write, so slots after it keep their old device values,
                // and the failed state decides the message below.
                if (flag == false) break;
            }
            if (flag == true)
            {
                Message += System.Environment.NewLine + "Write colorimetry method success!";
            }
            else
            {
                Message += System.Environment.NewLine + "Write colorimetry method failed!";
            }
        }

        /// <summary>
        /// Selects the current method by ColorCurMethodID, which the zero, measure and calibrate
        /// commands then act on.
        /// </summary>
        public async Task SetColorCurMethod()
        {
            Message += System.Environment.NewLine + "Set current method...";
            if (await _sfcMaster.ColorimetrySetCurMethod(ColorCurMethodID))
            {
                Message += System.Environment.NewLine + "Set current method success!";
            }
            else
            {
                Message += System.Environment.NewLine + "Set current method failed!";
            }
        }

        /// <summary>
        /// On success the reply carries the dark reading in r[1] and the AD reading in r[2], both
        /// logged as raw numbers.
        /// </summary>
        public async Task ColorZeroCurMethod()
        {
            var r = await _sfcMaster.ColorZeroCurMethod();
            if (r != null)
            {
                if (r[0] == 0)
                {
                    Message += System.Environment.NewLine + "Colorimetry zero success!";
                    Message += System.Environment.NewLine + "Dark: " + r[1] + ", AD: " + r[2];
                }
                else
                {
                    Message += System.Environment.NewLine + "Colorimetry zero failed!";
                }
            }
            else
            {
                Message += System.Environment.NewLine + "Colorimetry zero failed!";
            }
        }

        /// <summary>
        /// Reply layout: r[0] is the status, r[1] and r[2] are the raw dark and AD readings,
        /// absorbance comes from r[4] and r[3], and the result comes from r[6] and r[5].
        /// </summary>
        public async Task ColorMeasureCurMethod()
        {
            var r = await _sfcMaster.ColoremetryReadCurMethod();
            if (r != null)
            {
                if (r[0] == 0)
                {
                    Message += System.Environment.NewLine + "Colorimetry measure success!";
                    Message += System.Environment.NewLine + "Dark: " + r[1] + ", AD: " + r[2];
                    var abs = ModbusUtility.GetSingle(r[4], r[3]);
                    var value = ModbusUtility.GetSingle(r[6], r[5]);
                    Message += System.Environment.NewLine + "abs: " + abs + ", Value: " + value;
                }
                else
                {
                    Message += System.Environment.NewLine + "Colorimetry measure failed!";
                }
            }
            else
            {
                Message += System.Environment.NewLine + "Colorimetry measure failed!";
            }
        }

        /// <summary>
        /// Blank calibration returns the DP2 value in r[2] and r[1], and it is logged but not
        /// stored.
        /// </summary>
        public async Task ColorCalBlank()
        {
            var r = await _sfcMaster.ColorCalBlack();
            if (r != null)
            {
                if (r[0] == 0)
                {
                    Message += System.Environment.NewLine + "Colorimetry calibrate blank success!";
                    var dp2 = ModbusUtility.GetSingle(r[2], r[1]);
                    Message += System.Environment.NewLine + "DP2: " + dp2;
                }
                else
                {
                    Message += System.Environment.NewLine + "Colorimetry calibrate blank failed!";
                }
            }
            else
            {
                Message += System.Environment.NewLine + "Colorimetry calibrate blank failed!";
            }
        }

        /// <summary>
        /// Sends ColorCalSampleValue so that a following ColorCalSlope can calibrate against it.
        /// </summary>
        public async Task ColorSetSample()
        {
            if (await _sfcMaster.ColorCalSetSample(ColorCalSampleValue))
            {
                Message += System.Environment.NewLine + "Colorimetry set sample value success!";
            }
            else
            {
                Message += System.Environment.NewLine + "Colorimetry set sample value failed!";
            }
        }

        /// <summary>
        /// Slope calibration returns DP1 in r[2] and r[1]. It is logged only, so the method list
        /// shows the new slope after the next read.
        /// </summary>
        public async Task ColorCalSlope()
        {
            var r = await _sfcMaster.ColorCalSlope();
            if (r != null)
            {
                if (r[0] == 0)
                {
                    Message += System.Environment.NewLine + "Colorimetry calibrate slope success!";
                    var dp1 = ModbusUtility.GetSingle(r[2], r[1]);
                    Message += System.Environment.NewLine + "DP1: " + dp1;
                }
                else
                {
                    Message += System.Environment.NewLine + "Colorimetry calibrate slope failed!";
                }
            }
            else
            {
                Message += System.Environment.NewLine + "Colorimetry calibrate slope failed!";
            }
        }

        /// <summary>
        /// Restoring defaults reports DP1 and DP2 and then re-reads every method, so the list and
        /// the ColorMethod cache match the device again.
        /// </summary>
        public async Task ColorCalResumeDefault()
        {
            var r = await _sfcMaster.ColorCalResumeDefault();
            if (r != null)
            {
                if (r[0] == 0)
                {
                    Message += System.Environment.NewLine + "Colorimetry resume default success!";
                    var dp1 = ModbusUtility.GetSingle(r[2], r[1]);
                    Message += System.Environment.NewLine + "DP1: " + dp1;
                    var dp2 = ModbusUtility.GetSingle(r[4], r[3]);
                    Message += System.Environment.NewLine + "DP2: " + dp2;
                    await GetColorimetryMethod();
                }
                else
                {
                    Message += System.Environment.NewLine + "Colorimetry resume default failed!";
                }
            }
            else
            {
                Message += System.Environment.NewLine + "Colorimetry resume default failed!";
            }
        }

        /// <summary>
        /// Replaces TurbPara with a fresh block from the device and spreads it into properties. A
        /// failed read leaves TurbPara null, which blocks SetTurbPara until a later read succeeds.
        /// </summary>
        public async Task<bool> GetTurbPara()
        {
            if (_sfcMaster == null)
            {
                Message += System.Environment.NewLine + "Get turbidity parameters failed!";
                return false;
            }
            if (TurbPara == null) TurbPara = new SP710P_TurbPara();
            TurbPara = await _sfcMaster.SP710PGetTurbPara();
            if (TurbPara == null)
            {
                Message += System.Environment.NewLine + "Get turbidity parameters failed!";
                return false;
            }
            TurbLowSlope = TurbPara.Low.Slope;
            TurbLowIntercept = TurbPara.Low.Intercept;
            TurbLowcS365 = TurbPara.Low.cS365;
            TurbLowS365PGA = TurbPara.Low.S365PGA;
            // The raw PGA value is mirrored into the bindable index property, which is what the
            // view edits and what SetTurbPara reads back.
            TurbLowS365PGAIndex = TurbLowS365PGA;
            TurbLows365dDI = TurbPara.Low.s365dDI;
            TurbLowCalSo1 = TurbPara.Low.CalSo1;
            TurbLowCalSo2 = TurbPara.Low.CalSo2;
            TurbLowCalAD1 = TurbPara.Low.CalAD1;
            TurbLowCalAD2 = TurbPara.Low.CalAD2;
            TurbLowAutoMin = TurbPara.Low.AutoMin;
            TurbLowAutoMax = TurbPara.Low.AutoMax;
            TurbLowChangeLimit = TurbPara.Low.ChangeLimit;

            TurbMidSlope = TurbPara.Mid.Slope;
            TurbMidIntercept = TurbPara.Mid.Intercept;
            TurbMidcS365 = TurbPara.Mid.cS365;
            TurbMidS365PGA = TurbPara.Mid.S365PGA;
            TurbMidS365PGAIndex = TurbPara.Mid.S365PGA;
            TurbMids365dDI = TurbPara.Mid.s365dDI;
            TurbMidCalSo1 = TurbPara.Mid.CalSo1;
            TurbMidCalSo2 = TurbPara.Mid.CalSo2;
            TurbMidCalAD1 = TurbPara.Mid.CalAD1;
            TurbMidCalAD2 = TurbPara.Mid.CalAD2;
            TurbMidAutoMin = TurbPara.Mid.AutoMin;
            TurbMidAutoMax = TurbPara.Mid.AutoMax;
            TurbMidChangeLimit = TurbPara.Mid.ChangeLimit;

            TurbHighSlope = TurbPara.High.Slope;
            TurbHighIntercept = TurbPara.High.Intercept;
            TurbHighcS365 = TurbPara.High.cS365;
            TurbHighS365PGA = TurbPara.High.S365PGA;
            TurbHighS365PGAIndex = TurbPara.High.S365PGA;
            TurbHighs365dDI = TurbPara.High.s365dDI;
            TurbHighCalSo1 = TurbPara.High.CalSo1;
            TurbHighCalSo2 = TurbPara.High.CalSo2;
            TurbHighCalAD1 = TurbPara.High.CalAD1;
            TurbHighCalAD2 = TurbPara.High.CalAD2;
            TurbHighAutoMin = TurbPara.High.AutoMin;
            TurbHighAutoMax = TurbPara.High.AutoMax;
            TurbHighChangeLimit = TurbPara.High.ChangeLimit;

            TurbMinValue = TurbPara.MinValue;
            TurbMaxValue = TurbPara.MaxValue;
            TurboriginScmp0 = TurbPara.originScmp[0];
            TurboriginScmp1 = TurbPara.originScmp[1];
            TurboriginScmp2 = TurbPara.originScmp[2];
            TurboriginScmp3 = TurbPara.originScmp[3];
            TurboriginScmp4 = TurbPara.originScmp[4];
            TurboriginScmp5 = TurbPara.originScmp[5];
            TurboriginScmp6 = TurbPara.originScmp[6];
            TurboriginScmp7 = TurbPara.originScmp[7];
            TurbgainIndexV0 = TurbPara.gainIndexV[0];
            TurbgainIndexV1 = TurbPara.gainIndexV[1];
            TurbgainIndexV2 = TurbPara.gainIndexV[2];
            TurbgainIndexV3 = TurbPara.gainIndexV[3];
            TurbgainIndexV4 = TurbPara.gainIndexV[4];
            TurbgainIndexV5 = TurbPara.gainIndexV[5];
            TurbgainIndexV6 = TurbPara.gainIndexV[6];
            TurbgainIndexV7 = TurbPara.gainIndexV[7];
            Turbs365dOff = TurbPara.s365dOff;
            TurbcT365 = TurbPara.cT365;
            TurbT365PGA = TurbPara.T365PGA;
            TurbT365PGAIndex = TurbT365PGA;
            // The flag is set only after every property has been copied, so a read that fails part
            // way does not enable writes.
            gTurbLoadFlag = true;
            Message += System.Environment.NewLine + "Get turbidity parameters success!";
            return true;
        }

        /// <summary>
        /// Needs a successful earlier GetTurbPara. The null check on TurbPara still matters after
        /// such a read, because a later failed read nulls TurbPara while the flag stays true.
        /// </summary>
        public async Task<bool> SetTurbPara()
        {
            if (_sfcMaster == null || TurbPara == null || !gTurbLoadFlag)
            {
                Message += System.Environment.NewLine + "Set turbidity parameters failed!";
                return false;
            }
            TurbPara.Low.Slope = TurbLowSlope;
            TurbPara.Low.Intercept = TurbLowIntercept;
            TurbPara.Low.cS365 = TurbLowcS365;
            // The chained assignment stores the edited index in both the plain PGA field and the
            // block, so both agree with what is written.
            TurbPara.Low.S365PGA = TurbLowS365PGA = TurbLowS365PGAIndex;
            TurbPara.Low.s365dDI = TurbLows365dDI;
            TurbPara.Low.CalSo1 = TurbLowCalSo1;
            TurbPara.Low.CalSo2 = TurbLowCalSo2;
            TurbPara.Low.CalAD1 = TurbLowCalAD1;
            TurbPara.Low.CalAD2 = TurbLowCalAD2;
            TurbPara.Low.AutoMin = TurbLowAutoMin;
            TurbPara.Low.AutoMax = TurbLowAutoMax;
            TurbPara.Low.ChangeLimit = TurbLowChangeLimit;

            TurbPara.Mid.Slope = TurbMidSlope;
            TurbPara.Mid.Intercept = TurbMidIntercept;
            TurbPara.Mid.cS365 = TurbMidcS365;
            TurbPara.Mid.S365PGA = TurbMidS365PGA = TurbMidS365PGAIndex;
            TurbPara.Mid.s365dDI = TurbMids365dDI;
            TurbPara.Mid.CalSo1 = TurbMidCalSo1;
            TurbPara.Mid.CalSo2 = TurbMidCalSo2;
            TurbPara.Mid.CalAD1 = TurbMidCalAD1;
            TurbPara.Mid.CalAD2 = TurbMidCalAD2;
            TurbPara.Mid.AutoMin = TurbMidAutoMin;
            TurbPara.Mid.AutoMax = TurbMidAutoMax;
            TurbPara.Mid.ChangeLimit = TurbMidChangeLimit;

            TurbPara.High.Slope = TurbHighSlope;
            TurbPara.High.Intercept = TurbHighIntercept;
            TurbPara.High.cS365 = TurbHighcS365;
            TurbPara.High.S365PGA = TurbHighS365PGA = TurbHighS365PGAIndex;
            TurbPara.High.s365dDI = TurbHighs365dDI;
            TurbPara.High.CalSo1 = TurbHighCalSo1;
            TurbPara.High.CalSo2 = TurbHighCalSo2;
            TurbPara.High.CalAD1 = TurbHighCalAD1;
            TurbPara.High.CalAD2 = TurbHighCalAD2;
            TurbPara.High.AutoMin = TurbHighAutoMin;
            TurbPara.High.AutoMax = TurbHighAutoMax;
            TurbPara.High.ChangeLimit = TurbHighChangeLimit;

            TurbPara.MinValue = TurbMinValue;
            TurbPara.MaxValue = TurbMaxValue;
            TurbPara.originScmp[0] = TurboriginScmp0;
            TurbPara.originScmp[1] = TurboriginScmp1;
            TurbPara.originScmp[2] = TurboriginScmp2;
            TurbPara.originScmp[3] = TurboriginScmp3;
            TurbPara.originScmp[4] = TurboriginScmp4;
            TurbPara.originScmp[5] = TurboriginScmp5;
            TurbPara.originScmp[6] = TurboriginScmp6;
            TurbPara.originScmp[7] = TurboriginScmp7;
            TurbPara.gainIndexV[0] = TurbgainIndexV0;
            TurbPara.gainIndexV[1] = TurbgainIndexV1;
            TurbPara.gainIndexV[2] = TurbgainIndexV2;
            TurbPara.gainIndexV[3] = TurbgainIndexV3;
            TurbPara.gainIndexV[4] = TurbgainIndexV4;
            TurbPara.gainIndexV[5] = TurbgainIndexV5;
            TurbPara.gainIndexV[6] = TurbgainIndexV6;
            TurbPara.gainIndexV[7] = TurbgainIndexV7;
            TurbPara.s365dOff = Turbs365dOff;
            TurbPara.cT365 = TurbcT365;
            TurbPara.T365PGA = TurbT365PGA = TurbT365PGAIndex;
            // The block is changed in place before the write, so after a failure TurbPara already
            // holds the edited values rather than the device's values.
            if (!await _sfcMaster.SP710PSetTurbPara(TurbPara))
            {
                Message += System.Environment.NewLine + "Set turbidity parameters failed!";
                return false;
            }
            Message += System.Environment.NewLine + "Set turbidity parameters success!";
            return true;
        }
    }
}
