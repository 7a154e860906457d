/*
 * Backs a factory-settings tab for a UC50 device. It reads the system parameter block over Modbus,
 * shows its fields as bindable properties, and writes the serial, hardware version and device name
 * back one at a time. The constructor casts the device's master to UC50ModbusRtuMaster and binds
 * four commands to GetSystemParameters and the three setters. Those setters send the current
 * property values, so a set command sends whatever is bound at that moment. Each operation appends
 * a success or failure line to Message. String fields that arrive as fixed char arrays are cut at
 * their first null character.
 */
using System;
using System.Reactive;
using System.Threading.Tasks;
using torsaTix.Model;
using torsaTix.Core;
using torsaTix.Modbus;
using torsaTix.Rn4020;
using ReactiveUI;
using Acr.UserDialogs;

namespace torsaTix.PC.ViewModels
{
    public class UC50FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        /// <summary>
        /// Null when the device's master is not a UC50ModbusRtuMaster; GetSystemParameters returns
        /// false in that case.
        /// </summary>
        private UC50ModbusRtuMaster _sfcMaster;

        /// <summary>
        /// Starts as UC50 and is replaced by the id passed to the constructor.
        /// </summary>
        private ProductId PN = ProductId.UC50;

        //Product Number
        private uint _mSysProductNumber;
        /// <summary>
        /// Each property setter here raises a change notification only when the value really
        /// differs; strings are compared ordinally, so a change of case counts as a change.
        /// </summary>
        public uint SysProductNumber
        {
            get => _mSysProductNumber;
            set
            {
                if (_mSysProductNumber == value)
                    return;

                _mSysProductNumber = value;
                RaisePropertyChanged(nameof(SysProductNumber));
            }
        }
        //Device Name
        private string _mSysDeviceName;
        /// <summary>
        /// Filled from the device with its null padding removed, and sent back unchanged by
        /// SetSystemDeviceName.
        /// </summary>
        public string SysDeviceName
        {
            get => _mSysDeviceName;

            set
            {
                if (string.Equals(_mSysDeviceName, value, StringComparison.Ordinal))
                    return;

                _mSysDeviceName = value;
                RaisePropertyChanged(nameof(SysDeviceName));
            }
        }
        //Serial
        private string _mSysSerial;
        /// <summary>
        /// Filled by GetSystemParameters and sent by SetSystemSerial exactly as it is bound.
        /// </summary>
        public string SysSerial
        {
            get => _mSysSerial;

            set
            {
                if (string.Equals(_mSysSerial, value, StringComparison.Ordinal))
                    return;

                _mSysSerial = value;
                RaisePropertyChanged(nameof(SysSerial));
            }
        }
        //HardVersion
        private string _mSysHardVersion;
        public string SysHardVersion
        {
            get => _mSysHardVersion;

            set
            {
                if (string.Equals(_mSysHardVersion, value, StringComparison.Ordinal))
                    return;

                _mSysHardVersion = value;
                RaisePropertyChanged(nameof(SysHardVersion));
            }
        }
        //SoftVersion
        private string _mSysSoftVersion;
        /// <summary>
        /// Only GetSystemParameters sets it here; no method in this class writes it to the device.
        /// </summary>
        public string SysSoftVersion
        {
            get => _mSysSoftVersion;

            set
            {
                if (string.Equals(_mSysSoftVersion, value, StringComparison.Ordinal))
                    return;

                _mSysSoftVersion = value;
                RaisePropertyChanged(nameof(SysSoftVersion));
            }
        }

        /// <summary>
        /// These are plain fields rather than properties, so GetSystemParameters updates them
        /// without raising change notifications.
        /// </summary>
        public ushort SysRunStatus;
        public ushort SysCommStatus;
        public ushort SysCalibStatus;
        public ushort SysConfigStatus;
        public ushort SysIsChemtreat;
        /// <summary>
        /// Fixed at 7 slots; GetSystemParameters copies the reserved words into it.
        /// </summary>
        public ushort[] SysRsv = new ushort[7];

        //Power Off Time
        private ushort _mPowerOffTime;
        public ushort PowerOffTime
        {
            get => _mPowerOffTime;
            set
            {
                if (_mPowerOffTime == value)
                    return;

                _mPowerOffTime = value;
                RaisePropertyChanged(nameof(PowerOffTime));
            }
        }

        //Screen Off Time
        private ushort _mScreenOffTime;
        public ushort ScreenOffTime
        {
            get => _mScreenOffTime;
            set
            {
                if (_mScreenOffTime == value)
                    return;

                _mScreenOffTime = value;
                RaisePropertyChanged(nameof(ScreenOffTime));
            }
        }

        //Slave Modbus Addr
        private ushort _mSlaveModbusAddr;
        public ushort SlaveModbusAddr
        {
            get => _mSlaveModbusAddr;
            set
            {
                if (_mSlaveModbusAddr == value)
                    return;

                _mSlaveModbusAddr = value;
                RaisePropertyChanged(nameof(SlaveModbusAddr));
            }
        }

        //Slave Modbus DataBits
        private ushort _mSlaveModbusDataBits;
        public ushort SlaveModbusDataBits
        {
            get => _mSlaveModbusDataBits;
            set
            {
                if (_mSlaveModbusDataBits == value)
                    return;

                _mSlaveModbusDataBits = value;
                RaisePropertyChanged(nameof(SlaveModbusDataBits));
            }
        }
        //Slave Modbus Parity
        private ushort _mSlaveModbusParity;
        public ushort SlaveModbusParity
        {
            get => _mSlaveModbusParity;
            set
            {
                if (_mSlaveModbusParity == value)
                    return;

                _mSlaveModbusParity = value;
                RaisePropertyChanged(nameof(SlaveModbusParity));
            }
        }
        //Slave Modbus Buadrate
        private uint _mSlaveModbusBaudrate;

        public uint SlaveModbusBaudrate
        {
            get => _mSlaveModbusBaudrate;
            set
            {
                if (_mSlaveModbusBaudrate == value)
                    return;

                _mSlaveModbusBaudrate = value;
                RaisePropertyChanged(nameof(SlaveModbusBaudrate));
            }
        }

        //Master Modbus Data Bits
        private ushort _mMasterModbusDataBits;
        public ushort MasterModbusDataBits
        {
            get => _mMasterModbusDataBits;
            set
            {
                if (_mMasterModbusDataBits == value) return;
                _mMasterModbusDataBits = value;
                RaisePropertyChanged(nameof(MasterModbusDataBits));
            }
        }
        //Master Modbus Parity
        private ushort _mMasterModbusParity;
        public ushort MasterModbusParity
        {
            get => _mMasterModbusParity;
            set
            {
                if (_mMasterModbusParity == value) return;
                _mMasterModbusParity = value;
                RaisePropertyChanged(nameof(MasterModbusParity));
            }
        }
        //Master Modbus Buadrate
        private uint _mMasterModbusBaudrate;

        public uint MasterModbusBaudrate
        {
            get => _mMasterModbusBaudrate;
            set
            {
                if (_mMasterModbusBaudrate == value) return;
                _mMasterModbusBaudrate = value;
                RaisePropertyChanged(nameof(MasterModbusBaudrate));
            }
        }

        /// <summary>
        /// The cast and the command bindings happen once here; CreateFromTask awaits the method on
        /// each run, and ReactiveUI keeps a command from starting again while it is still running.
        /// </summary>
        public UC50FactoryViewModel(ModbusRtuDevice modbusDevice, ProductId id) : base("Factory", modbusDevice, id)
        {
            PN = id;
            _sfcMaster = ModbusRtuMaster as UC50ModbusRtuMaster;

            SysReadCommand = ReactiveCommand.CreateFromTask(GetSystemParameters);
            SysSetSerialCommand = ReactiveCommand.CreateFromTask(SetSystemSerial);
            SysSetHardVersionCommand = ReactiveCommand.CreateFromTask(SetSystemHardversion);
            SysSetDeviceNameCommand = ReactiveCommand.CreateFromTask(SetSystemDeviceName);
        }

        public async Task<bool> GetSystemParameters()
        {
            // Returns false without touching Message when there is no UC50 master.
            if (_sfcMaster == null) return false;

            bool rc = false;

            // A null parameter block means the read failed; all fields then keep their previous
            // values.
            var sysparam = await _sfcMaster.GetSystemParametersAsync();
            if(sysparam == null)
            {
                // Each result adds a new line; on the first call a null Message concatenates as
                // empty, so the log starts with a line break.
                Message = Message + Environment.NewLine + "Read system parameter failed!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Read system parameter success!";
                SysRunStatus = sysparam.RunStatus;
                SysCommStatus = sysparam.CommStatus;
                SysCalibStatus = sysparam.CalibStatus;
                SysConfigStatus = sysparam.ConfigStatus;

                SysProductNumber = sysparam.ProductNumber;

                // The name arrives as a fixed char array and everything from the first '\0' on is
                // dropped, so 'A','B','\0','\0' becomes "AB"; the property is then set twice and
                // raises two notifications.
                SysDeviceName = new string(sysparam.DeviceName);
                int i = SysDeviceName.IndexOf('\0');
                if (i != -1)
                {
                    SysDeviceName = SysDeviceName.Substring(0, i);
                }

                SysSerial = new string(sysparam.Serial);
                i = SysSerial.IndexOf('\0');
                if (i != -1)
                {
                    SysSerial = SysSerial.Substring(0, i);
                }

                SysHardVersion = new string(sysparam.HardVersion);
                i = SysHardVersion.IndexOf('\0');
                if (i != -1)
                {
                    SysHardVersion = SysHardVersion.Substring(0, i);
                }

                SysSoftVersion = new string(sysparam.SoftVersion);
                i = SysSoftVersion.IndexOf('\0');
                if (i != -1)
                {
                    SysSoftVersion = SysSoftVersion.Substring(0, i);
                }

                SysIsChemtreat = sysparam.IsChemtreat;
                // Copies by the source length, so Rsv must not be longer than the 7 slots of
                // SysRsv; a shorter array leaves the remaining slots as they were.
                for(int j =0; j<sysparam.Rsv.Length; j++)
                {
                    SysRsv[j] = sysparam.Rsv[j];
                }

                // True only on the branch that received a parameter block.
                rc = true;
            }

            return rc;            
        }

        public async Task SetSystemSerial()
        {
            // Sends the serial as currently bound, so SysSerial must be edited before the command
            // runs; the outcome only shows up in Message.
            var sn = SysSerial;
            if (await _sfcMaster.SysSetSerial(sn))
            {
                Message = Message + Environment.NewLine + "Set serial success!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set serial failed!";
            }
        }
        /// <summary>
        /// Same pattern as SetSystemSerial, but it also returns whether the device accepted the
        /// value.
        /// </summary>
        public async Task<bool> SetSystemHardversion()
        {
            var str = SysHardVersion;
            if (await _sfcMaster.SysSetHardversion(str))
            {
                Message = Message + Environment.NewLine + "Set hardversion success!";
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Set hardversion failed!";
                return false;
            }
        }
        /// <summary>
        /// Sends SysDeviceName as bound; Message gets the result line, and the same bool is
        /// returned to the command.
        /// </summary>
        public async Task<bool> SetSystemDeviceName()
        {
            var str = SysDeviceName;
            if (await _sfcMaster.SysSetDeviceName(str))
            {
                Message = Message + Environment.NewLine + "Set device name success!";
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Set device name failed!";
                return false;
            }
        }

        //Message
        private string _mMessage;
        /// <summary>
        /// Running log for this tab that only ever grows, because every operation appends to it
        /// instead of replacing it.
        /// </summary>
        public string Message
        {
            get => _mMessage;
            set
            {
                if (string.Equals(_mMessage, value, StringComparison.Ordinal))
                    return;

                _mMessage = value;
                RaisePropertyChanged(nameof(Message));
            }
        }

        //TableIndex
        private int _mTableIndex;

        public int TableIndex
        {
            get => _mTableIndex;
            set
            {
                if (_mTableIndex == value)
                    return;

                _mTableIndex = value;
                RaisePropertyChanged(nameof(TableIndex));
            }
        }

        //SysSetSerialCommand
        private ReactiveCommand _sysSetSerialCommand;

        /// <summary>
        /// Bound to SetSystemSerial in the constructor; command properties use the same
        /// notify-only-on-change setter as the data properties.
        /// </summary>
        public ReactiveCommand SysSetSerialCommand
        {
            get => _sysSetSerialCommand;
            set
            {
                if (Equals(_sysSetSerialCommand, value))
                    return;

                _sysSetSerialCommand = value;
                RaisePropertyChanged(nameof(SysSetSerialCommand));
            }
        }
        //SysSetHardVersionCommand
        private ReactiveCommand _sysSetHardVersionCommand;

        public ReactiveCommand SysSetHardVersionCommand
        {
            get => _sysSetHardVersionCommand;
            set
            {
                if (Equals(_sysSetHardVersionCommand, value))
                    return;

                _sysSetHardVersionCommand = value;
                RaisePropertyChanged(nameof(SysSetHardVersionCommand));
            }
        }
        //SysSetDeviceNameCommand
        private ReactiveCommand _sysSetDeviceNameCommand;

        public ReactiveCommand SysSetDeviceNameCommand
        {
            get => _sysSetDeviceNameCommand;
            set
            {
                if (Equals(_sysSetDeviceNameCommand, value))
                    return;

                _sysSetDeviceNameCommand = value;
                RaisePropertyChanged(nameof(SysSetDeviceNameCommand));
            }
        }

        //SysReadCommand
        private ReactiveCommand _sysReadCommand;

        /// <summary>
        /// Bound to GetSystemParameters, whose bool result becomes the command's output value.
        /// </summary>
        public ReactiveCommand SysReadCommand
        {
            get => _sysReadCommand;
            set
            {
                if (Equals(_sysReadCommand, value))
                    return;

                _sysReadCommand = value;
                RaisePropertyChanged(nameof(SysReadCommand));
            }
        }
        //SysFactoryDefaultCommand
        private ReactiveCommand _sysFactoryDefaultCommand;

        public ReactiveCommand SysFactoryDefaultCommand
        {
            get => _sysFactoryDefaultCommand;
            set
            {
                if (Equals(_sysFactoryDefaultCommand, value))
                    return;

                _sysFactoryDefaultCommand = value;
                RaisePropertyChanged(nameof(SysFactoryDefaultCommand));
            }
        }
        //SysRestartBTLECommand
        private ReactiveCommand _sysRestartBTLECommand;

        public ReactiveCommand SysRestartBTLECommand
        {
            get => _sysRestartBTLECommand;
            set
            {
                if (Equals(_sysRestartBTLECommand, value))
                    return;

                _sysRestartBTLECommand = value;
                RaisePropertyChanged(nameof(SysRestartBTLECommand));
            }
        }

        //SetSlaveModbusAddrCommand
        private ReactiveCommand _setSlaveModbusAddrCommand;

        public ReactiveCommand SetSlaveModbusAddrCommand
        {
            get => _setSlaveModbusAddrCommand;
            set
            {
                if (Equals(_setSlaveModbusAddrCommand, value))
                    return;

                _setSlaveModbusAddrCommand = value;
                RaisePropertyChanged(nameof(SetSlaveModbusAddrCommand));
            }
        }
        //ModbusCommReadCommand
        private ReactiveCommand _modbusCommReadCommand;
        public ReactiveCommand ModbusCommReadCommand
        {
            get => _modbusCommReadCommand;
            set
            {
                if (Equals(_modbusCommReadCommand, value))
                    return;

                _modbusCommReadCommand = value;
                RaisePropertyChanged(nameof(ModbusCommReadCommand));
            }
        }
    }
}
