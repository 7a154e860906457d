/*
 * Backs the factory tab of a Modbus RTU device by connecting reactive commands to async calls on a
 * BTA100ModbusRtuMaster taken from the base class. Each read fetches a block from the device,
 * appends a success or failure line to Message, and copies the fields into bindable properties,
 * cutting character arrays at the first NUL. SetParameters goes the other way: it packs the bound
 * strings into the fixed arrays of a new BTA100 and sends it. The same properties are filled by
 * reads and sent by writes, so a write carries whatever the last read or the user left in them.
 */
using System;
using System.Threading.Tasks;
using ReactiveUI;
using torsaTix.Core;
using torsaTix.Model;
using torsaTix.Modbus;

namespace torsaTix.PC.ViewModels
{
    /// <inheritdoc />
    public class BTA100FactoryViewModel : ModbusDeviceTabViewModel
    {

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="modbusDevice">Modbus RTU device</param>
        /// <param name="id">product id</param>
        public BTA100FactoryViewModel(ModbusRtuDevice modbusDevice, ProductId id) : base("Factory", modbusDevice, id)
        {
            // The as cast gives null when the base master is some other type; SetWorkStatus,
            // GetWorkStatus, GetSystemParameters and GetParameters then return without doing
            // anything.
            _sfcMaster = ModbusRtuMaster as BTA100ModbusRtuMaster;

            // init commands
            this.SetWorkStatusCommand = ReactiveCommand.CreateFromTask<string>(this.SetWorkStatus);
            // The generic CreateFromTask<string> passes the command parameter from the binding
            // straight into SetWorkStatus as selection, while the commands below take no
            // parameter.
            this.GetWorkStatusCommand = ReactiveCommand.CreateFromTask(this.GetWorkStatus);

            // These writes send the current SysSerial and SysHardVersion values, which a
            // successful GetSystemParameters also overwrites.
            this.SysSetSerialCommand = ReactiveCommand.CreateFromTask(this.SetSystemSerial);
            this.SysSetHardVersionCommand = ReactiveCommand.CreateFromTask(this.SetSystemHardversion);
            this.SysReadCommand = ReactiveCommand.CreateFromTask(this.GetSystemParameters);

            // ReadParaCommand fills BTLEMac through BTLEWorkMode, and WriteParaCommand sends those
            // same properties back.
            this.ReadParaCommand = ReactiveCommand.CreateFromTask(this.GetParameters);
            this.WriteParaCommand = ReactiveCommand.CreateFromTask(this.SetParameters);
        }

        /// <summary>
        /// Set Work Status
        /// </summary>
        /// <param name="selection">User or Factory</param>
        public async Task SetWorkStatus(string selection)
        {
            // check
            if (_sfcMaster == null)
            {
                // With no master, nothing is logged and the call has no visible effect.
                return;
            }

            // set work status
            string result = await _sfcMaster.SetWorkStatus(selection);

            // show result
            Message += Environment.NewLine + "Set " + selection + "work status " + result;

            // Only the exact string "OK!" counts as success; any other result is still logged
            // above but leaves WorkStatus unchanged.
            if (result == "OK!")
            {
                // The == comparison is ordinal and case-sensitive, so "Factory" or "FACTORY" takes
                // the else branch and is labelled as user status.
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

        /// <summary>
        /// Get Working Status
        /// </summary>
        public async Task GetWorkStatus()
        {
            // check
            if (_sfcMaster != null)
            {
                // send command to get work status
                string result = await _sfcMaster.GetWorkStatus();
                // The master's reply is shown as-is, with no parsing or mapping to the two labels
                // that SetWorkStatus uses.
                WorkStatus = result;

                // show result
                Message += Environment.NewLine + "Work status: " + result + "!";
            }
        }

        /// <summary>
        /// Set System Serial
        /// </summary>
        public async Task SetSystemSerial()
        {
            // set result
            if ( await _sfcMaster.SysSetSerial(this.SysSerial ))
            {
                // Only the log changes here; SysSerial is not re-read from the device after the
                // write.
                Message += Environment.NewLine + "Set serial success!";
            }
            else
            {
                Message += Environment.NewLine + "Set serial failed!";
            }
        }

        /// <summary>
        /// Set System Hard Version
        /// </summary>
        public async Task SetSystemHardversion()
        {
            // set result
            if ( await _sfcMaster.SysSetHardversion(this.SysHardVersion) )
            {
                // As with the serial, the outcome is only logged and SysHardVersion keeps the
                // value that was sent.
                Message += Environment.NewLine + "Set hardversion success!";
            }
            else
            {
                Message += Environment.NewLine + "Set hardversion failed!";
            }
        }

        /// <summary>
        /// Get System Parameter
        /// </summary>
        public async Task GetSystemParameters()
        {
            // check
            if (_sfcMaster == null)
            {
                // A missing master gives no log line, unlike a failed read below.
                return;
            }

            //  system parameters
            var result = await _sfcMaster.GetSystemParametersAsync();

            // check
            if (result == null)
            {
                // Returning here leaves every Sys* member holding the values from the previous
                // successful read.
                Message += Environment.NewLine + "Read system parameter failed!";
                return;
            }
            else
            {
                Message += Environment.NewLine + "Read system parameter success!";
            }

            // set system parameters
            this.SysRunStatus = result.RunStatus;
            // The four status values are plain fields, so assigning them raises no
            // PropertyChanged, unlike SysProductNumber, which goes through its setter.
            this.SysCommStatus = result.CommStatus;
            this.SysCalibStatus = result.CalibStatus;
            this.SysConfigStatus = result.ConfigStatus;
            this.SysProductNumber = result.ProductNumber;

            // The char array may carry '\0' after the text, and new string keeps it, so the string
            // is cut at the first NUL; for example {'A','B','\0','\0'} becomes "AB", and an array
            // with no NUL is kept at full length.
            this.SysDeviceName = new string(result.DeviceName);
            // IndexOf returns -1 when no NUL is present, and that skips the trim.
            int zeroLoc = this.SysDeviceName.IndexOf('\0');
            if (zeroLoc != -1)
            {
                this.SysDeviceName = this.SysDeviceName.Substring(0, zeroLoc);
            }

            // The trimmed serial is the value SetSystemSerial will send unless the user edits it.
            this.SysSerial = new string(result.Serial);
            zeroLoc = this.SysSerial.IndexOf('\0');
            if (zeroLoc != -1)
            {
                this.SysSerial = this.SysSerial.Substring(0, zeroLoc);
            }

            // The hard version goes through the same NUL trim and is what SetSystemHardversion
            // sends.
            this.SysHardVersion = new string(result.HardVersion);
            zeroLoc = this.SysHardVersion.IndexOf('\0');
            if (zeroLoc != -1)
            {
                this.SysHardVersion = this.SysHardVersion.Substring(0, zeroLoc);
            }

            // The soft version goes through the same trim, and nothing in this class writes it
            // back.
            this.SysSoftVersion = new string(result.SoftVersion);
            zeroLoc = this.SysSoftVersion.IndexOf('\0');
            if (zeroLoc != -1)
            {
                this.SysSoftVersion = this.SysSoftVersion.Substring(0, zeroLoc);
            }

            // This is also a plain field, so no change notification follows.
            this.SysIsChemtreat = result.IsChemtreat;

            // The loop is bounded by result.Rsv.Length while SysRsv was allocated with 7 slots, so
            // it relies on the device block having no more reserved words than that.
            for(int i=0; i<result.Rsv.Length; i++)
            {
                // Elements are copied into the existing SysRsv array instead of replacing it, so
                // any holder of that array reference sees the new values.
                this.SysRsv[i] = result.Rsv[i];
            }
        }

        /// <summary>
        /// Get Device Parameters
        /// </summary>
        public async Task GetParameters()
        {
            // check
            if (_sfcMaster == null)
            {
                // With no master the call returns without logging, the same as in
                // GetSystemParameters.
                return;
            }

            // send command to get device parameters
            var result = await _sfcMaster.GetPara();

            // check
            if ( result == null )
            {
                // A null reply is the only failure signal here, and returning keeps the previously
                // shown parameters.
                Message += Environment.NewLine + "Read device parameter failed!";
                return;
            }
            else
            {
                // The order matters: the success line is logged before the properties are filled.
                Message += Environment.NewLine + "Read device parameter success!";
            }

            // set Btle Mac
            this.BTLEMac = new string(result.BTLEMac);
            // The NUL trim works as in GetSystemParameters; a MAC array full of NULs gives an
            // empty string.
            int zeroLoc = this.BTLEMac.IndexOf('\0');
            if (zeroLoc != -1)
            {
                this.BTLEMac = this.BTLEMac.Substring(0, zeroLoc);
            }

            // set Btle Version
            this.BTLEVersion = new string(result.BTLEVersion);
            // The same trim at the first NUL is applied to the BTLE version.
            zeroLoc = this.BTLEVersion.IndexOf('\0');
            if (zeroLoc != -1)
            {
                this.BTLEVersion = this.BTLEVersion.Substring(0, zeroLoc);
            }

            // set device Mac
            this.DeviceMac = new string(result.DeviceMac);
            // The device MAC uses the same trim.
            zeroLoc = this.DeviceMac.IndexOf('\0');
            if (zeroLoc != -1)
            {
                this.DeviceMac = this.DeviceMac.Substring(0, zeroLoc);
            }

            // set Device Name
            this.DeviceName = new string(result.DeviceName);
            // This DeviceName is the one in the device parameter block, separate from
            // SysDeviceName in the system block.
            zeroLoc = this.DeviceName.IndexOf('\0');
            if (zeroLoc != -1)
            {
                this.DeviceName = this.DeviceName.Substring(0, zeroLoc);
            }

            // The numeric fields are copied unchanged through their change-guarded setters, with
            // no scaling or range check.
            this.DAC4mA = result.DAC4mA;
            this.DAC20mA = result.DAC20mA;
            this.BTLEWorkMode = result.BTLEWorkMode;
        }

        /// <summary>
        /// Set Device Parameters
        /// </summary>
        public async Task SetParameters()
        {
            // Starting from a new BTA100 rather than the last read result means every field not
            // set below keeps what the BTA100 constructor gives it.
            var para = new BTA100();

            // A null property is treated as empty, and the copy stops at the shorter of the two
            // arrays: a too-long string is truncated (eight characters into a six-slot array keeps
            // six), and a shorter one leaves the remaining slots as constructed.
            char[] tempChars = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(this.BTLEMac ?? string.Empty, (this.BTLEMac ?? string.Empty).Length);
            for(int i=0; i< para.BTLEMac.Length && i < tempChars.Length; i++)
            {
                para.BTLEMac[i] = tempChars[i];
            }

            // The BTLE version goes through the same null-to-empty and length-bounded copy.
            tempChars = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(this.BTLEVersion ?? string.Empty, (this.BTLEVersion ?? string.Empty).Length);
            for (int i = 0; i < para.BTLEVersion.Length && i < tempChars.Length; i++)
            {
                para.BTLEVersion[i] = tempChars[i];
            }

            // The device MAC is packed the same way.
            tempChars = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(this.DeviceMac ?? string.Empty, (this.DeviceMac ?? string.Empty).Length);
            for (int i = 0; i < para.DeviceMac.Length && i < tempChars.Length; i++)
            {
                para.DeviceMac[i] = tempChars[i];
            }

            // The device name is packed the same way.
            tempChars = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(this.DeviceName ?? string.Empty, (this.DeviceName ?? string.Empty).Length);
            for (int i = 0; i < para.DeviceName.Length && i < tempChars.Length; i++)
            {
                para.DeviceName[i] = tempChars[i];
            }

            // The numeric values are sent as they stand in the view model.
            para.DAC4mA = this.DAC4mA;
            para.DAC20mA = this.DAC20mA;
            para.BTLEWorkMode = this.BTLEWorkMode;

            // The boolean returned by SetPara only decides which line is logged; nothing is read
            // back to confirm the write.
            if ( await _sfcMaster.SetPara(para))
            {
                Message += Environment.NewLine + "Set device parametersuccess!";
            }
            else
            {
                Message += Environment.NewLine + "Set device parameterfailed!";
            }
        }

        //----Set Variable-------------

        private BTA100ModbusRtuMaster _sfcMaster;

        /// <summary>
        /// Message works as a running log: each operation appends a newline plus its text, and
        /// because concatenation treats null as empty, the first entry leaves Message starting with
        /// a newline.
        /// </summary>
        private string _message;

        public string Message
        {
            get => _message;
            set
            {
                // An equal value returns early, so no PropertyChanged is raised; every string
                // property below uses the same ordinal guard.
                if (string.Equals(_message, value, StringComparison.Ordinal))
                    return;
                _message = value;
                RaisePropertyChanged(nameof(this.Message));
            }
        }

        private ReactiveCommand _rebootBTLECommand;

        public ReactiveCommand RebootBTLECommand
        {
            get => _rebootBTLECommand;
            set
            {
                // The static Equals treats two nulls as equal, so setting null on a null command
                // raises nothing.
                if (Equals(_rebootBTLECommand, value))
                    return;
                _rebootBTLECommand = value;
                RaisePropertyChanged(nameof(this.RebootBTLECommand));
            }
        }

        /// <summary>
        /// This holds either the raw reply from GetWorkStatus or one of the two fixed labels set by
        /// SetWorkStatus.
        /// </summary>
        private string _workStatus;
        public string WorkStatus
        {
            get => _workStatus;
            set
            {
                if (string.Equals(_workStatus, value, StringComparison.Ordinal))
                    return;
                _workStatus = value;
                RaisePropertyChanged(nameof(this.WorkStatus));
            }
        }

        private ReactiveCommand _setWorkStatusCommand;
        public ReactiveCommand SetWorkStatusCommand
        {
            get => _setWorkStatusCommand;
            set
            {
                if (Equals(_setWorkStatusCommand, value))
                    return;
                _setWorkStatusCommand = value;
                RaisePropertyChanged(nameof(this.SetWorkStatusCommand));
            }
        }

        private ReactiveCommand _getWorkStatusCommand;
        public ReactiveCommand GetWorkStatusCommand
        {
            get => _getWorkStatusCommand;
            set
            {
                if (Equals(_getWorkStatusCommand, value))
                    return;
                _getWorkStatusCommand = value;
                RaisePropertyChanged(nameof(this.GetWorkStatusCommand));
            }
        }

        private ReactiveCommand _sysSetSerialCommand;
        public ReactiveCommand SysSetSerialCommand
        {
            get => _sysSetSerialCommand;
            set
            {
                if (Equals(_sysSetSerialCommand, value))
                    return;
                _sysSetSerialCommand = value;
                RaisePropertyChanged(nameof(this.SysSetSerialCommand));
            }
        }

        private ReactiveCommand _sysSetHardVersionCommand;
        public ReactiveCommand SysSetHardVersionCommand
        {
            get => _sysSetHardVersionCommand;
            set
            {
                if (Equals(_sysSetHardVersionCommand, value))
                    return;
                _sysSetHardVersionCommand = value;
                RaisePropertyChanged(nameof(this.SysSetHardVersionCommand));
            }
        }

        private ReactiveCommand _sysReadCommand;
        public ReactiveCommand SysReadCommand
        {
            get => _sysReadCommand;
            set
            {
                if (Equals(_sysReadCommand, value))
                    return;
                _sysReadCommand = value;
                RaisePropertyChanged(nameof(this.SysReadCommand));
            }
        }

        /// <summary>
        /// These are public fields rather than properties, so changes to them raise no
        /// PropertyChanged.
        /// </summary>
        public ushort SysRunStatus;
        public ushort SysCommStatus;
        public ushort SysCalibStatus;
        public ushort SysConfigStatus;

        /// <summary>
        /// This is filled by GetSystemParameters and is not sent back by any write in this class.
        /// </summary>
        private uint _sysProductNumber;
        public uint SysProductNumber
        { get => _sysProductNumber;
          set
            {
                if (_sysProductNumber == value)
                    return;
                _sysProductNumber = value;
                RaisePropertyChanged(nameof(SysProductNumber));
            }
        }

        private string _sysDeviceName;
        public string SysDeviceName
        {
            get => _sysDeviceName;
            set
            {
                if (string.Equals(_sysDeviceName, value, StringComparison.Ordinal))
                    return;
                _sysDeviceName = value;
                RaisePropertyChanged(nameof(SysDeviceName));
            }
        }

        private string _sysSerial;
        public string SysSerial
        {
            get => _sysSerial;
            set
            {
                if (string.Equals(_sysSerial, value, StringComparison.Ordinal))
                    return;
                _sysSerial = value;
                RaisePropertyChanged(nameof(SysSerial));
            }
        }

        /// <summary>
        /// Seven slots are allocated up front and filled in place by GetSystemParameters.
        /// </summary>
        public ushort[] SysRsv = new ushort[7];

        private string _sysHardVersion;
        public string SysHardVersion
        {
            get => _sysHardVersion;
            set
            {
                if (string.Equals(_sysHardVersion, value, StringComparison.Ordinal))
                    return;
                _sysHardVersion = value;
                RaisePropertyChanged(nameof(SysHardVersion));
            }
        }

        private string _sysSoftVersion;
        public string SysSoftVersion
        {
            get => _sysSoftVersion;
            set
            {
                if (string.Equals(_sysSoftVersion, value, StringComparison.Ordinal))
                    return;
                _sysSoftVersion = value;
                RaisePropertyChanged(nameof(SysSoftVersion));
            }
        }

        /// <summary>
        /// This is another plain field, assigned only by GetSystemParameters.
        /// </summary>
        public ushort SysIsChemtreat;

        private ReactiveCommand _readParaCommand;
        public ReactiveCommand ReadParaCommand
        {
            get => _readParaCommand;
            set
            {
                if (Equals(_readParaCommand, value))
                    return;
                _readParaCommand = value;
                RaisePropertyChanged(nameof(this.ReadParaCommand));
            }
        }

        private ReactiveCommand _writeParaCommand;
        public ReactiveCommand WriteParaCommand
        {
            get => _writeParaCommand;
            set
            {
                if (Equals(_writeParaCommand, value))
                    return;
                _writeParaCommand = value;
                RaisePropertyChanged(nameof(this.WriteParaCommand));
            }
        }

        /// <summary>
        /// The four string properties from here down round-trip through GetParameters, which trims
        /// them at the first NUL, and SetParameters, which truncates them to the device array
        /// length.
        /// </summary>
        private string _btleMac;
        public string BTLEMac
        {
            get => _btleMac;
            set
            {
                if (string.Equals(_btleMac, value, StringComparison.Ordinal))
                    return;
                _btleMac = value;
                RaisePropertyChanged(nameof(this.BTLEMac));
            }
        }

        private string _btleVersion;
        public string BTLEVersion
        {
            get => _btleVersion;
            set
            {
                if (string.Equals(_btleVersion, value, StringComparison.Ordinal))
                    return;
                _btleVersion = value;
                RaisePropertyChanged(nameof(this.BTLEVersion));
            }
        }

        private string _deviceMac;
        public string DeviceMac
        {
            get => _deviceMac;
            set
            {
                if (string.Equals(_deviceMac, value, StringComparison.Ordinal))
                    return;
                _deviceMac = value;
                RaisePropertyChanged(nameof(this.DeviceMac));
            }
        }

        private string _deviceName;
        public string DeviceName
        {
            get => _deviceName;
            set
            {
                if (string.Equals(_deviceName, value, StringComparison.Ordinal))
                    return;
                _deviceName = value;
                RaisePropertyChanged(nameof(this.DeviceName));
            }
        }

        /// <summary>
        /// The two DAC values are passed both ways without conversion.
        /// </summary>
        private ushort _dac4mA;
        public ushort DAC4mA
        { get => _dac4mA;
            set
            {
                if (_dac4mA == value)
                    return;
                _dac4mA = value;
                RaisePropertyChanged(nameof(DAC4mA));
            }
        }

        private ushort _dac20mA;
        public ushort DAC20mA
        { get => _dac20mA;
            set { 
                if (_dac20mA == value)
                    return;
                _dac20mA = value;
                RaisePropertyChanged(nameof(DAC20mA));
            }
        }

        /// <summary>
        /// The byte type matches the BTA100 field, so the work mode value is copied both ways
        /// without a cast.
        /// </summary>
        private byte _btleWorkMode;
        public byte BTLEWorkMode
        {
            get =>  _btleWorkMode;
            set
            {
                if (_btleWorkMode == value)
                    return;
                _btleWorkMode = value;
                RaisePropertyChanged(nameof(BTLEWorkMode));
            }
        }

        private int _btleModeIndex;
        public int BTLEModeIndex
        {
            get => _btleModeIndex;
            set
            {
                if (_btleModeIndex == value)
                    return;
                _btleModeIndex = value;
                RaisePropertyChanged(nameof(BTLEModeIndex));
            }
        }

        /// <summary>
        /// This uses the same change guard as the other integer property above, so assigning an
        /// equal index raises no PropertyChanged.
        /// </summary>
        private int _deviceIndex;
        public int DeviceIndex
        {
            get => _deviceIndex;
            set
            {
                if (_deviceIndex == value)
                    return;
                _deviceIndex = value;
                RaisePropertyChanged(nameof(DeviceIndex));
            }
        }


    }
}
