/*
 * Backs a factory tab for an SP360 device reached over Modbus RTU. It reads and writes the
 * device's work status, system parameters, power-off and screen-off times, and a three-range
 * fluorescein parameter set, all through an SP360ModbusRtuMaster taken from the base class. The
 * constructor wires ReactiveCommands to the async methods. Each device call appends a line to the
 * Message log, and read results are copied into change-notifying properties the view binds to.
 * SetFluoresceinParameters builds its payload from the same properties GetFluoresceinParameters
 * fills, so edits made between a read and a write are what get sent. OnLoaded performs the first
 * reads once, in the order work status, system parameters, fluorescein.
 */
using System;
using System.Threading.Tasks;
using torsaTix.Model;
using torsaTix.Modbus;
using torsaTix.Core;
using ReactiveUI;
using System.Windows;

namespace torsaTix.PC.ViewModels
{
    /// <summary>
    /// Factory-tab view model. Every command here reports its outcome by appending to Message
    /// rather than by throwing or returning a value.
    /// </summary>
    public class SP360FactoryViewModel : ModbusDeviceTabViewModel
    {
        /// <summary>
        /// Set once in the constructor by an 'as' cast of the base class's ModbusRtuMaster. Every
        /// device read and write in this class goes through this reference.
        /// </summary>
        SP360ModbusRtuMaster _sfcMaster;
        /// <summary>
        /// Assigned only in the constructor's non-TCP branch, so it stays null when the device's
        /// exact type is TcpModbusRtuDevice.
        /// </summary>
        FileBootViewModel _bootViewModel;
        public FileBootViewModel BootViewModel
        {
            get { return _bootViewModel; }
            set
            {
                if (Equals(_bootViewModel, value))
                {
                    return;
                }
                _bootViewModel = value;
                RaisePropertyChanged(nameof(BootViewModel));
            }
        }
         
        /// <summary>
        /// Passes "Factory" to the base together with the device and id. It then decides whether
        /// the upgrade area is shown and creates every command. No device I/O happens here; the
        /// first reads wait for OnLoaded.
        /// </summary>
        public SP360FactoryViewModel(ModbusRtuDevice modbusDevice, ProductId id) : base("Factory", modbusDevice, id)
        {
            _sfcMaster = ModbusRtuMaster as SP360ModbusRtuMaster;


            // This is an exact runtime type comparison, not an 'is' check. A class derived from
            // TcpModbusRtuDevice therefore takes the else branch and gets a boot view model.
            if (modbusDevice.GetType() == typeof(TcpModbusRtuDevice))
            {
                isSupportUprage = Visibility.Hidden;

            }
            else
            {
                isSupportUprage = Visibility.Visible;
                // An SP400BootViewModel serves as the boot view model here. It is created with the
                // same device and id this tab uses.
                BootViewModel = new SP400BootViewModel(modbusDevice, id);
                // The two escaped characters are ordinary spaces, so the text shown is "App", two
                // spaces, "Mode".
                BootViewModel.Info = "App\u0020\u0020Mode";
                BootViewModel.UpdateFirmwareViewModel.isUser = false;
            }
            
            // The command parameter is a string from the view that int.Parse turns into the range
            // number. A non-numeric parameter throws before any device call. Any parsed value,
            // including one outside 1 to 3, is still sent to FluoresceinAutoCurrent.
            FluoresceinAutoCurrentCommand = ReactiveCommand.CreateFromTask<string>(async selection =>
            {
                int sel = int.Parse(selection);
                string res = await _sfcMaster.FluoresceinAutoCurrent(sel);

                // Ranges 1, 2 and 3 are logged as low, mid and high. For example, parameter "2"
                // with reply "Success!" appends "Fluorescein mid auto current Success!". Any other
                // number logs only "Unknow error" and drops the device reply text.
                if (sel == 1)
                {
                    Message += Environment.NewLine + "Fluorescein low auto current " + res;
                }
                else if(sel == 2)
                {
                    Message += Environment.NewLine + "Fluorescein mid auto current " + res;
                }
                else if(sel == 3)
                {
                    Message += Environment.NewLine + "Fluorescein high auto current " + res;
                }
                else
                {
                    Message += Environment.NewLine + "Unknow error";
                }

                // Only the exact reply "Success!" triggers a refresh. The full fluorescein
                // parameter set is re-read so the current the device chose shows up in the
                // FluoresceinCurrent properties.
                if (res == "Success!")
                {
                    
                    await GetFluoresceinParameters();
                }

            });

            // Parses the range number the same way as the auto-current command. A null reply from
            // FluoresceinReadAd means the read failed. On success, at least two values are
            // expected, because res[0] and res[1] are printed.
            FluoresceinReadAdCommand = ReactiveCommand.CreateFromTask<string>(async selection=>
            {
                int sel = int.Parse(selection);
                ushort[] res = await _sfcMaster.FluoresceinReadAd(sel);

                if (res != null)
                {
                    // Only 1 and 2 are matched explicitly, so 0, 4 or any other number is reported
                    // as the High range.
                    if (sel == 1)
                    {
                        Message += Environment.NewLine + "Read fluorescein Low AD success!";
                    }
                    else if(sel == 2)
                    {
                        Message += Environment.NewLine + "Read fluorescein Mid AD success!";
                    }
                    else
                    {
                        Message += Environment.NewLine + "Read fluorescein High AD success!";
                    }
                    

                    // Writes a tab-separated header, then one row. For example, reply {120, 3400}
                    // with FluoresceinCurrent2 = 50 on range 2 appends "120\t3400\t50".
                    Message += Environment.NewLine + "dark\tAD\tCurrent";
                    // The Current column is not part of the device reply. It comes from the cached
                    // FluoresceinCurrent property for that range, which holds the last value read
                    // or edited.
                    ushort cur;
                    if (sel == 1)
                    {
                        cur = FluoresceinCurrent1;
                    }
                    else if(sel == 2)
                    {
                        cur = FluoresceinCurrent2;
                    }
                    else
                    {
                        cur = FluoresceinCurrent3;
                    }
                    Message += Environment.NewLine + res[0].ToString() + "\t"+ res[1].ToString() + "\t" + cur.ToString();

                }
                else
                {
                    if (sel == 1)
                    {
                        Message += Environment.NewLine + "Read fluorescein Low AD failed!";
                    }
                    else if (sel == 2)
                    {
                        Message += Environment.NewLine + "Read fluorescein Mid AD failed!";
                    }
                    else
                    {
                        Message += Environment.NewLine + "Read fluorescein High AD failed!";
                    }

                }

            });

            // These commands take no parameter and forward straight to the async methods below.
            // ReactiveCommand runs each one on execution.
            FluoresceinReadCommand = ReactiveCommand.CreateFromTask( GetFluoresceinParameters);

            

            FluoresceinWriteCommand = ReactiveCommand.CreateFromTask(SetFluoresceinParameters);

            // The string command parameter is passed unchanged to SetWorkStatus. It is both sent
            // to the device and used to pick the status text.
            SetWorkStatusCommand = ReactiveCommand.CreateFromTask<string>(SetWorkStatus);

            GetWorkStatusCommand = ReactiveCommand.CreateFromTask(GetWorkStatus);
            
            SysSetSerialCommand = ReactiveCommand.CreateFromTask(SetSystemSerial);
            
            SysReadCommand = ReactiveCommand.CreateFromTask(GetSystemParameters);

            SysFactoryDefaultCommand = ReactiveCommand.CreateFromTask(SetFactoryDefault);

            // Sends whatever PowerOffTime currently holds and logs the reply text. The value is
            // not re-read afterwards, so the property keeps the value just sent.
            SetPowerOffTimeCommand = ReactiveCommand.CreateFromTask(async ()=>
            {
                string res = await _sfcMaster.SetPowerOffTimeAsync(PowerOffTime);
                Message += Environment.NewLine + "Set power off time " + res;

            });

            // Same pattern as the power-off command, using ScreenOffTime.
            SetScreenOffTimeCommand = ReactiveCommand.CreateFromTask(async () =>
            {
                string res = await _sfcMaster.SetScreenOffTimeAsync(ScreenOffTime);
                Message += Environment.NewLine + "Set screen off time " + res;

            });
        }

        /// <summary>
        /// Set before the first await. A second OnLoaded call, even one made while the first reads
        /// are still running, therefore does nothing.
        /// </summary>
        bool _loaded = false;
        /// <summary>
        /// This is async void, so callers cannot await it or observe its exceptions. The three
        /// reads run one after another, each awaited before the next starts.
        /// </summary>
        public async void OnLoaded()
        {
            if(!_loaded)
            {
                _loaded = true;
                await  GetWorkStatus();
                await GetSystemParameters();
                await GetFluoresceinParameters();
            }
        }


        /// <summary>
        /// Success is recognised only by the exact acknowledgment "OK!". On success, the selection
        /// "factory" shows the factory text and any other selection shows the user text. On any
        /// other reply, WorkStatus keeps its previous value.
        /// </summary>
        public async Task SetWorkStatus(string selection)
        {
            string ack = await _sfcMaster.SetWorkStatus(selection);

            Message+= Environment.NewLine + "Set " + selection + " work status " + ack;
            if (ack == "OK!")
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
        /// <summary>
        /// Whatever string the device returns, including an error text, replaces WorkStatus
        /// directly. This overwrites any text SetWorkStatus set earlier.
        /// </summary>
        public async Task GetWorkStatus()
        {
            string ack = await _sfcMaster.GetWorkStatus();
            WorkStatus = ack;
            Message += Environment.NewLine + "Work status: " + ack;

        }


        /// <summary>
        /// Here success is the exact string "success". On success, all three groups are re-read in
        /// the same order as OnLoaded so the view shows the restored defaults. On any other reply,
        /// the properties keep their previous values.
        /// </summary>
        public async Task SetFactoryDefault()
        {
            string ack = await _sfcMaster.ParamLoadFactoryDefault();
            Message += Environment.NewLine + "Factory Default " + ack +"!";
            if (ack == "success")
            {
                await GetWorkStatus();
                await GetSystemParameters();
                await GetFluoresceinParameters();
            }
           
        }

        /// <summary>
        /// Sends the current SysDeviceName and logs the boolean result. Properties are left
        /// unchanged either way.
        /// </summary>
        public async Task SetSystemDeviceName()
        {
            bool ack = await _sfcMaster.SysSetDeviceName(SysDeviceName);
            if (ack)
            {
                Message += Environment.NewLine + "Set device name success!";
            }
            else
            {
                Message += Environment.NewLine + "Set device name failed!";
            }
        }

        /// <summary>
        /// Bound to SysSetSerialCommand. It sends the current SysSerial and logs only whether the
        /// device accepted it.
        /// </summary>
        public async Task SetSystemSerial()
        {
            bool ack = await _sfcMaster.SysSetSerial(SysSerial);
            if (ack)
            {
                Message += Environment.NewLine + "Set serial success!";
            }
            else
            {
                Message += Environment.NewLine + "Set serial failed!";
            }
        }

        /// <summary>
        /// Sends the current SysHardVersion and logs the boolean result, the same way as the
        /// device-name and serial setters.
        /// </summary>
        public async Task SetSystemHardversion()
        {
            bool ack = await _sfcMaster.SysSetHardversion(SysHardVersion);
            if (ack)
            {
                Message += Environment.NewLine + "Set hardversion success!";
            }
            else
            {
                Message += Environment.NewLine + "Set hardversion failed!";
            }
        }
        /// <summary>
        /// A null result means the read failed: only the failure line is logged, every property
        /// keeps its old value, and the power-off and screen-off times are not read either.
        /// </summary>
        public async Task GetSystemParameters()
        {
            SysParameter  param = await _sfcMaster.GetSystemParametersAsync();

            if (param is null)
            {
                Message += Environment.NewLine + "Read system parameter failed!";
            }
            else
            {
                Message += Environment.NewLine + "Read system parameter success!";

                // These four are plain fields, so assigning them raises no change notification.
                SysRunStatus = param.RunStatus;
                SysCommStatus = param.CommStatus;
                SysCalibStatus = param.CalibStatus;
                SysConfigStatus = param.ConfigStatus;

                SysProductNumber = param.ProductNumber;
                // Each char array becomes a string cut at its first '\0'. For example,
                // {'S','P','\0','\0'} gives "SP". An array with no '\0' is kept whole.
                var chars = param.DeviceName;
                SysDeviceName = new string(chars);
                int index = SysDeviceName.IndexOf('\0');
                if (index != -1)
                {
                    SysDeviceName = SysDeviceName.Substring(0, index);
                }

                chars = param.Serial;
                SysSerial = new string(chars);
                index = SysSerial.IndexOf('\0');
                if (index != -1)
                {
                    SysSerial = SysSerial.Substring(0, index);
                }

                chars = param.HardVersion;
                SysHardVersion = new string(chars);
                index = SysHardVersion.IndexOf('\0');
                if (index != -1)
                {
                    SysHardVersion = SysHardVersion.Substring(0, index);
                }

                chars = param.SoftVersion;
                SysSoftVersion = new string(chars);
                index = SysSoftVersion.IndexOf('\0');
                if (index != -1)
                {
                    SysSoftVersion = SysSoftVersion.Substring(0, index);
                }

                SysIsChemtreat = param.IsChemtreat;

                // Copies into the existing seven-element SysRsv array. A param.Rsv longer than
                // seven elements would index past its end, and a shorter one leaves the remaining
                // entries unchanged.
                for (int i = 0; i < param.Rsv.Length; ++i)
                {
                    SysRsv[i] = param.Rsv[i];
                }


                // A power-off time of 0 counts as a failed read. The screen-off time is only
                // requested after a non-zero power-off time.
                ushort powerofftime = await _sfcMaster.GetPowerOffTimeAsync();

                if (powerofftime != 0)
                {
                    PowerOffTime = powerofftime;
                    Message += Environment.NewLine + "Read power off time success!";
                   
                    ushort screenofftime = await _sfcMaster.GetScreenOffTimeAsync();
                    // A screen-off time of 0 leaves ScreenOffTime unchanged and logs nothing.
                    if (screenofftime != 0)
                    {
                        ScreenOffTime = screenofftime;
                        Message += Environment.NewLine + "Read screen off time success!";
                        powerofftime = await _sfcMaster.GetScreenOffTimeAsync();
                    }
                    
                }
                else
                {
                    Message += Environment.NewLine + "Read power off time failed!";
                }
            }

           

        }


        /// <summary>
        /// A null result means failure, and no property changes. Otherwise each device array is
        /// read at indexes 0 to 2 into the properties numbered 1 to 3, so every array must hold at
        /// least three entries.
        /// </summary>
        public async Task GetFluoresceinParameters()
        {
            SP360FlcnParameter flcn = await _sfcMaster.GetFluoresceinParametersAsync();

            if (flcn is null)
            {
                Message += Environment.NewLine + "Read fluorescein parameter failed!";
            }
            else
            {
                Message += Environment.NewLine + "Read fluorescein parameter success!";

                FluoresceinSlope1 = flcn.slope[0];
                FluoresceinSlope2 = flcn.slope[1];
                FluoresceinSlope3 = flcn.slope[2];

                FluoresceinOffset1 = flcn.intercept[0];
                FluoresceinOffset2 = flcn.intercept[1];
                FluoresceinOffset3 = flcn.intercept[2];

                FluoresceinDi1 = flcn.s470di[0];
                FluoresceinDi2 = flcn.s470di[1];
                FluoresceinDi3 = flcn.s470di[2];

                FluoresceinCurrent1 = flcn.cS470[0];
                FluoresceinCurrent2 = flcn.cS470[1];
                FluoresceinCurrent3 = flcn.cS470[2];

                // Each AutoCurrentLimit element carries its own Min and Max for one range.
                FluoresceinAutoCurrentLimitMin1 = flcn.AutoCurrentLimit[0].Min;
                FluoresceinAutoCurrentLimitMax1 = flcn.AutoCurrentLimit[0].Max;
                FluoresceinAutoCurrentLimitMin2 = flcn.AutoCurrentLimit[1].Min;
                FluoresceinAutoCurrentLimitMax2 = flcn.AutoCurrentLimit[1].Max;
                FluoresceinAutoCurrentLimitMin3 = flcn.AutoCurrentLimit[2].Min;
                FluoresceinAutoCurrentLimitMax3 = flcn.AutoCurrentLimit[2].Max;

                FluoresceinChangeLimit1 = flcn.ChangeLimit[0];
                FluoresceinChangeLimit2 = flcn.ChangeLimit[1];
                FluoresceinChangeLimit3 = flcn.ChangeLimit[2];

                

                // These three values are single per device rather than per range.
                FluoresceinT365di = flcn.t365di;
                FluoresceinCt365  = flcn.ct365;
                FluoresceinCalSolution = flcn.CalSolution;


            }
            
            
        }

        /// <summary>
        /// Builds a complete parameter object from the bound properties; nothing is merged with
        /// what the device already holds. The properties start at zero, so calling this before any
        /// successful read sends zeros for every field.
        /// </summary>
        public async Task SetFluoresceinParameters()
        {
            // The arrays are indexed right after construction, so the SP360FlcnParameter
            // constructor must allocate them with at least three elements.
            SP360FlcnParameter flcn = new SP360FlcnParameter();
            flcn.slope[0] = FluoresceinSlope1;
            flcn.slope[1] = FluoresceinSlope2;
            flcn.slope[2] = FluoresceinSlope3;

            flcn.intercept[0] = FluoresceinOffset1;
            flcn.intercept[1] = FluoresceinOffset2;
            flcn.intercept[2] = FluoresceinOffset3;

            flcn.s470di[0] = FluoresceinDi1;
            flcn.s470di[1] = FluoresceinDi2;
            flcn.s470di[2] = FluoresceinDi3;

            flcn.cS470[0] = FluoresceinCurrent1;
            flcn.cS470[1] = FluoresceinCurrent2;
            flcn.cS470[2] = FluoresceinCurrent3;

            flcn.AutoCurrentLimit[0].Min = FluoresceinAutoCurrentLimitMin1;
            flcn.AutoCurrentLimit[0].Max = FluoresceinAutoCurrentLimitMax1;
            flcn.AutoCurrentLimit[1].Min = FluoresceinAutoCurrentLimitMin2;
            flcn.AutoCurrentLimit[1].Max = FluoresceinAutoCurrentLimitMax2;
            flcn.AutoCurrentLimit[2].Min = FluoresceinAutoCurrentLimitMin3;
            flcn.AutoCurrentLimit[2].Max = FluoresceinAutoCurrentLimitMax3;

            flcn.ChangeLimit[0] = FluoresceinChangeLimit1;
            flcn.ChangeLimit[1] = FluoresceinChangeLimit2;
            flcn.ChangeLimit[2] = FluoresceinChangeLimit3;

            flcn.CalSolution = FluoresceinCalSolution;

            flcn.t365di = FluoresceinT365di;
            flcn.ct365 = FluoresceinCt365;

            // The master reports success or failure as a bool. The properties are left as they are
            // in both cases, with no re-read.
            if (! await _sfcMaster.SetFluoresceinParametersAsync(flcn))
            {

                Message += Environment.NewLine + "Write Fluorescein parameters failed!";
            }
            else
            {
                Message += Environment.NewLine + "Write Fluorescein parameters success!";
            }

        }

      

        /// <summary>
        /// Every command property below follows the same pattern. The setter uses object.Equals and
        /// raises PropertyChanged only when a different command instance is assigned. The
        /// constructor assigns each one once.
        /// </summary>
        ReactiveCommand _sysSetSerialCommand;
        public ReactiveCommand SysSetSerialCommand
        {
            get => _sysSetSerialCommand;
            set
            {
                if (Equals(_sysSetSerialCommand, value))
                {
                    return;
                }
                _sysSetSerialCommand = value;
                RaisePropertyChanged(nameof(SysSetSerialCommand));
            }
        }

       

        /// <summary>
        /// Bound to GetSystemParameters.
        /// </summary>
        ReactiveCommand _sysReadCommand;
        public ReactiveCommand SysReadCommand
        {
            get => _sysReadCommand;
            set
            {
                if (Equals(_sysReadCommand, value))
                {
                    return;
                }
                _sysReadCommand = value;
                RaisePropertyChanged(nameof(SysReadCommand));
            }
        }

        

        /// <summary>
        /// Bound to SetFactoryDefault, which re-reads everything on success.
        /// </summary>
        ReactiveCommand _factoryDefaultCommand;
        public ReactiveCommand SysFactoryDefaultCommand
        {
            get => _factoryDefaultCommand;
            set
            {
                if (Equals(_factoryDefaultCommand, value))
                {
                    return;
                }
                _factoryDefaultCommand = value;
                RaisePropertyChanged(nameof(SysFactoryDefaultCommand));
            }
        }


         /// <summary>
         /// Bound to the lambda that runs the device's auto-current routine for one range.
         /// </summary>
         ReactiveCommand _fluoresceinAutoCurrentCommand;
        public ReactiveCommand FluoresceinAutoCurrentCommand
        {
            get => _fluoresceinAutoCurrentCommand;
            set
            {
                if (Equals(_fluoresceinAutoCurrentCommand, value))
                {
                    return;
                }
                _fluoresceinAutoCurrentCommand = value;
                RaisePropertyChanged(nameof(FluoresceinAutoCurrentCommand));
            }
        }

       

        /// <summary>
        /// Bound to GetFluoresceinParameters.
        /// </summary>
        ReactiveCommand _fluoresceinReadCommand;
        public ReactiveCommand FluoresceinReadCommand
        {
            get => _fluoresceinReadCommand;
            set
            {
                if (Equals(_fluoresceinReadCommand, value))
                {
                    return;
                }
                _fluoresceinReadCommand = value;
                RaisePropertyChanged(nameof(FluoresceinReadCommand));
            }
        }

        /// <summary>
        /// Bound to SetFluoresceinParameters.
        /// </summary>
        ReactiveCommand _fluoresceinWriteCommand;
        public ReactiveCommand FluoresceinWriteCommand
        {
            get => _fluoresceinWriteCommand;
            set
            {
                if (Equals(_fluoresceinWriteCommand, value))
                {
                    return;
                }
                _fluoresceinWriteCommand = value;
                RaisePropertyChanged(nameof(FluoresceinWriteCommand));
            }
        }

        /// <summary>
        /// Bound to the lambda that reads dark and AD values for one range.
        /// </summary>
        ReactiveCommand _fluoresceinReadAdCommand;

        public ReactiveCommand FluoresceinReadAdCommand
        {
            get => _fluoresceinReadAdCommand;
            set
            {
                if (Equals(_fluoresceinReadAdCommand, value))
                {
                    return;
                }
                _fluoresceinReadAdCommand = value;
                RaisePropertyChanged(nameof(FluoresceinReadAdCommand));
            }
        }

      

        /// <summary>
        /// Takes a string parameter that is forwarded to SetWorkStatus.
        /// </summary>
        private ReactiveCommand _SetWorkStatusCommand;
        public ReactiveCommand SetWorkStatusCommand
        {
            get { return _SetWorkStatusCommand; }
            set
            {
                if (Equals(_SetWorkStatusCommand, value))
                {
                    return;
                }

                _SetWorkStatusCommand = value;
                RaisePropertyChanged(nameof(SetWorkStatusCommand));
            }
        }

        /// <summary>
        /// Bound to GetWorkStatus.
        /// </summary>
        private ReactiveCommand _GetWorkStatusCommand;
        public ReactiveCommand GetWorkStatusCommand
        {
            get { return _GetWorkStatusCommand; }
            set
            {
                if (Equals(_GetWorkStatusCommand, value))
                {
                    return;
                }

                _GetWorkStatusCommand = value;
                RaisePropertyChanged(nameof(GetWorkStatusCommand));
            }
        }


        /// <summary>
        /// Bound to the lambda that sends PowerOffTime.
        /// </summary>
        private ReactiveCommand _setPowerOffTimeCommand;
        public ReactiveCommand SetPowerOffTimeCommand
        {
             
            get { return _setPowerOffTimeCommand; }
            set
            {
                if (Equals(_setPowerOffTimeCommand, value))
                {
                    return;
                }

                _setPowerOffTimeCommand = value;
                RaisePropertyChanged(nameof(SetPowerOffTimeCommand));
            }
        }

        /// <summary>
        /// Bound to the lambda that sends ScreenOffTime.
        /// </summary>
        private ReactiveCommand _setScreenOffTimeCommand;
        public ReactiveCommand SetScreenOffTimeCommand
        {

            get { return _setScreenOffTimeCommand; }
            set
            {
                if (Equals(_setScreenOffTimeCommand, value))
                {
                    return;
                }

                _setScreenOffTimeCommand = value;
                RaisePropertyChanged(nameof(SetScreenOffTimeCommand));
            }
        }

        /// <summary>
        /// Status words copied from the system parameter read. As plain fields, their updates are
        /// not announced to bindings.
        /// </summary>
        public ushort SysRunStatus;
        public ushort SysCommStatus;
        public ushort SysCalibStatus;
        public ushort SysConfigStatus;

        uint _productNumber;
        /// <summary>
        /// Product number from the system parameter read. The setter raises PropertyChanged only
        /// when the value actually differs.
        /// </summary>
        public uint SysProductNumber
        {
            get => _productNumber;
            set
            {
                if (_productNumber == value)
                {
                    return;
                }
                _productNumber = value;

               
                RaisePropertyChanged(nameof(SysProductNumber));
                
               
            }
        }

        string _devicename;
        /// <summary>
        /// Holds the NUL-trimmed device name after a read. It is also the value SetSystemDeviceName
        /// sends.
        /// </summary>
        public string SysDeviceName
        {
            get => _devicename;
            set
            {
                // The static string.Equals is ordinal and accepts nulls. The first assignment of
                // any non-null string therefore always notifies, while null over null does not.
                if (string.Equals(_devicename, value, StringComparison.Ordinal))
                {
                    return;
                }
                _devicename = value;

                
                RaisePropertyChanged(nameof(SysDeviceName));
                
            }
        }

        string _serial;
        /// <summary>
        /// Holds the NUL-trimmed serial, which SetSystemSerial sends back to the device.
        /// </summary>
        public string SysSerial
        {
            get => _serial;
            set
            {
                if (string.Equals(_serial, value, StringComparison.Ordinal))
                {
                    return;
                }
                _serial = value;

                
                RaisePropertyChanged(nameof(SysSerial));

            }
        }

        string _hardversion;
        /// <summary>
        /// Holds the NUL-trimmed hardware version, which SetSystemHardversion sends.
        /// </summary>
        public string SysHardVersion
        {
            get => _hardversion;
            set
            {
                if (string.Equals(_hardversion, value, StringComparison.Ordinal))
                {
                    return;
                }
                _hardversion = value;

                
                RaisePropertyChanged(nameof(SysHardVersion));

            }
        }

        string _softversion;
        /// <summary>
        /// Holds the NUL-trimmed software version. No method in this class writes it back to the
        /// device.
        /// </summary>
        public string SysSoftVersion
        {
            get => _softversion;
            set
            {
                if (string.Equals(_softversion, value, StringComparison.Ordinal))
                {
                    return;
                }
                _softversion = value;

                RaisePropertyChanged(nameof(SysSoftVersion));


            }
        }

        /// <summary>
        /// Copied from the system parameter read as a plain field, so updates raise no
        /// notification.
        /// </summary>
        public ushort SysIsChemtreat;

        /// <summary>
        /// Fixed at seven entries. GetSystemParameters overwrites elements in place and never
        /// replaces the array, so this reference stays the same and no change is announced.
        /// </summary>
        public ushort[] SysRsv = new ushort[7];

        ushort _powerofftime;
        /// <summary>
        /// Filled by GetSystemParameters only when the device returns a non-zero value.
        /// SetPowerOffTimeCommand sends whatever this holds.
        /// </summary>
        public ushort PowerOffTime
        {
            get
            {
                return _powerofftime;
            }
            set
            {
                if (_powerofftime == value)
                {
                    return ;
                }
                _powerofftime = value;
                RaisePropertyChanged(nameof(PowerOffTime));
                
            }
        }

        ushort _screenofftime;
        /// <summary>
        /// Filled only when both the power-off and screen-off reads return non-zero.
        /// SetScreenOffTimeCommand sends this value.
        /// </summary>
        public ushort ScreenOffTime
        {
            get
            {
                return _screenofftime;
            }
            set
            {
                if (_screenofftime == value)
                {
                    return;
                }
                _screenofftime = value;
                RaisePropertyChanged(nameof(ScreenOffTime));

            }
        }



        /// <summary>
        /// The float setters compare with ==. A NaN never equals itself, so assigning NaN raises
        /// PropertyChanged every time, even when the value already is NaN.
        /// </summary>
        float _flcn_slope_1;
        /// <summary>
        /// Slope for range 1, matching slope[0] on both read and write.
        /// </summary>
        public float FluoresceinSlope1
        {
            get => _flcn_slope_1;
            set
            {
                if (_flcn_slope_1 == value)
                {
                    return;
                }
                _flcn_slope_1 = value;

                
                RaisePropertyChanged(nameof(FluoresceinSlope1));

            }
        }

        float _flcn_slope_2;
        public float FluoresceinSlope2
        {
            get => _flcn_slope_2;
            set
            {
                if (_flcn_slope_2 == value)
                {
                    return;
                }
                _flcn_slope_2 = value;

                
                RaisePropertyChanged(nameof(FluoresceinSlope2));

            }
        }

        float _flcn_slope_3;
        public float FluoresceinSlope3
        {
            get => _flcn_slope_3;
            set
            {
                if (_flcn_slope_3 == value)
                {
                    return;
                }
                _flcn_slope_3 = value;

               

                RaisePropertyChanged(nameof(FluoresceinSlope3));

            }
        }




        float _flcn_offset_1;
        /// <summary>
        /// Offset for range 1, matching intercept[0] on both read and write.
        /// </summary>
        public float FluoresceinOffset1
        {
            get => _flcn_offset_1;
            set
            {
                if (_flcn_offset_1 == value)
                {
                    return;
                }
                _flcn_offset_1 = value;

              

                RaisePropertyChanged(nameof(FluoresceinOffset1));

            }
        }

        float _flcn_offset_2;
        public float FluoresceinOffset2
        {
            get => _flcn_offset_2;
            set
            {
                if (_flcn_offset_2 == value)
                {
                    return;
                }
                _flcn_offset_2 = value;

                
                RaisePropertyChanged(nameof(FluoresceinOffset2));

            }
        }

        float _flcn_offset_3;
        public float FluoresceinOffset3
        {
            get => _flcn_offset_3;
            set
            {
                if (_flcn_offset_3 == value)
                {
                    return;
                }
                _flcn_offset_3 = value;

               

                RaisePropertyChanged(nameof(FluoresceinOffset3));

            }
        }


        ushort _flcn_di_1;
        /// <summary>
        /// Range 1 value of the s470di array.
        /// </summary>
        public ushort FluoresceinDi1
        {
            get => _flcn_di_1;
            set
            {
                if (_flcn_di_1 == value)
                {
                    return;
                }
                _flcn_di_1 = value;

               
                RaisePropertyChanged(nameof(FluoresceinDi1));

            }
        }

        ushort _flcn_di_2;
        public ushort FluoresceinDi2
        {
            get => _flcn_di_2;
            set
            {
                if (_flcn_di_2 == value)
                {
                    return;
                }
                _flcn_di_2 = value;

              

                RaisePropertyChanged(nameof(FluoresceinDi2));

            }
        }

        ushort _flcn_di_3;
        public ushort FluoresceinDi3
        {
            get => _flcn_di_3;
            set
            {
                if (_flcn_di_3 == value)
                {
                    return;
                }
                _flcn_di_3 = value;

               
                RaisePropertyChanged(nameof(FluoresceinDi3));

            }
        }




        ushort _flcn_current_1;
        /// <summary>
        /// Range 1 value of cS470. Besides being read and written with the parameter set, the
        /// read-AD command prints it in its Current column.
        /// </summary>
        public ushort FluoresceinCurrent1
        {
            get => _flcn_current_1;
            set
            {
                if (_flcn_current_1 == value)
                {
                    return;
                }
                _flcn_current_1 = value;

               

                RaisePropertyChanged(nameof(FluoresceinCurrent1));

            }
        }

        ushort _flcn_current_2;
        /// <summary>
        /// Range 2 value of cS470, printed by the read-AD command for selection 2.
        /// </summary>
        public ushort FluoresceinCurrent2
        {
            get => _flcn_current_2;
            set
            {
                if (_flcn_current_2 == value)
                {
                    return;
                }
                _flcn_current_2 = value;

               

                RaisePropertyChanged(nameof(FluoresceinCurrent2));

            }
        }

        ushort _flcn_current_3;
        /// <summary>
        /// Range 3 value of cS470, printed by the read-AD command for any selection other than 1 or
        /// 2.
        /// </summary>
        public ushort FluoresceinCurrent3
        {
            get => _flcn_current_3;
            set
            {
                if (_flcn_current_3 == value)
                {
                    return;
                }
                _flcn_current_3 = value;

                

                RaisePropertyChanged(nameof(FluoresceinCurrent3));

            }
        }
        
        ushort _flcn_auto_min_1;
        /// <summary>
        /// Lower auto-current limit for range 1, from AutoCurrentLimit[0].Min.
        /// </summary>
        public ushort FluoresceinAutoCurrentLimitMin1
        {
            get => _flcn_auto_min_1;
            set
            {
                if (_flcn_auto_min_1 == value)
                {
                    return;
                }
                _flcn_auto_min_1 = value;

              

                RaisePropertyChanged(nameof(FluoresceinAutoCurrentLimitMin1));

            }
        }

        ushort _flcn_auto_max_1;
        /// <summary>
        /// Upper auto-current limit for range 1, from AutoCurrentLimit[0].Max.
        /// </summary>
        public ushort FluoresceinAutoCurrentLimitMax1
        {
            get => _flcn_auto_max_1;
            set
            {
                if (_flcn_auto_max_1 == value)
                {
                    return;
                }
                _flcn_auto_max_1 = value;

                

                RaisePropertyChanged(nameof(FluoresceinAutoCurrentLimitMax1));

            }
        }



        ushort _flcn_auto_min_2;
        public ushort FluoresceinAutoCurrentLimitMin2
        {
            get => _flcn_auto_min_2;
            set
            {
                if (_flcn_auto_min_2 == value)
                {
                    return;
                }
                _flcn_auto_min_2 = value;

              

                RaisePropertyChanged(nameof(FluoresceinAutoCurrentLimitMin2));

            }
        }
        ushort _flcn_auto_max_2;
        public ushort FluoresceinAutoCurrentLimitMax2
        {
            get => _flcn_auto_max_2;
            set
            {
                if (_flcn_auto_max_2 == value)
                {
                    return;
                }
                _flcn_auto_max_2 = value;

                

                RaisePropertyChanged(nameof(FluoresceinAutoCurrentLimitMax2));

            }
        }

        ushort _flcn_auto_min_3;
        public ushort FluoresceinAutoCurrentLimitMin3
        {
            get => _flcn_auto_min_3;
            set
            {
                if (_flcn_auto_min_3 == value)
                {
                    return;
                }
                _flcn_auto_min_3 = value;

               

                RaisePropertyChanged(nameof(FluoresceinAutoCurrentLimitMin3));

            }
        }

        ushort _flcn_auto_max_3;
        public ushort FluoresceinAutoCurrentLimitMax3
        {
            get => _flcn_auto_max_3;
            set
            {
                if (_flcn_auto_max_3 == value)
                {
                    return;
                }
                _flcn_auto_max_3 = value;

                

                RaisePropertyChanged(nameof(FluoresceinAutoCurrentLimitMax3));

            }
        }



        ushort _flcn_change_1;
        /// <summary>
        /// Range 1 value of the ChangeLimit array.
        /// </summary>
        public ushort FluoresceinChangeLimit1
        {
            get => _flcn_change_1;
            set
            {
                if (_flcn_change_1 == value)
                {
                    return;
                }
                _flcn_change_1 = value;

               

                RaisePropertyChanged(nameof(FluoresceinChangeLimit1));

            }
        }

        ushort _flcn_change_2;
        public ushort FluoresceinChangeLimit2
        {
            get => _flcn_change_2;
            set
            {
                if (_flcn_change_2 == value)
                {
                    return;
                }
                _flcn_change_2 = value;

               

                RaisePropertyChanged(nameof(FluoresceinChangeLimit2));

            }
        }

        ushort _flcn_change_3;
        public ushort FluoresceinChangeLimit3
        {
            get => _flcn_change_3;
            set
            {
                if (_flcn_change_3 == value)
                {
                    return;
                }
                _flcn_change_3 = value;

               

                RaisePropertyChanged(nameof(FluoresceinChangeLimit3));

            }
        }

        
        ushort _flcn_365di;
        /// <summary>
        /// Device-wide value stored as t365di.
        /// </summary>
        public ushort FluoresceinT365di
        {
            get => _flcn_365di;
            set
            {
                if (_flcn_365di == value)
                {
                    return;
                }
                _flcn_365di = value;

               

                RaisePropertyChanged(nameof(FluoresceinT365di));

            }
        }

        ushort _flcn_ct365;
        /// <summary>
        /// Device-wide value stored as ct365.
        /// </summary>
        public ushort FluoresceinCt365
        {
            get => _flcn_ct365;
            set
            {
                if (_flcn_ct365 == value)
                {
                    return;
                }
                _flcn_ct365 = value;

               

                RaisePropertyChanged(nameof(FluoresceinCt365));

            }
        }

        ushort _flcn_cal_solution;
        /// <summary>
        /// Device-wide CalSolution value, written back along with the rest of the set.
        /// </summary>
        public ushort FluoresceinCalSolution
        {
            get => _flcn_cal_solution;
            set
            {
                if (_flcn_cal_solution == value)
                {
                    return;
                }
                _flcn_cal_solution = value;

                

                RaisePropertyChanged(nameof(FluoresceinCalSolution));

            }
        }



        /// <summary>
        /// Controls whether the upgrade area is shown. The constructor sets it to Hidden for an
        /// exact TcpModbusRtuDevice and to Visible otherwise.
        /// </summary>
        public Visibility isSupportUprage
        {
            get
            {
                return _isSupportUprage;
            }
            set
            {
                if (_isSupportUprage == value)
                {
                    return;
                }
                _isSupportUprage = value;
              

                RaisePropertyChanged(nameof(isSupportUprage));

            }
        }

        string _workstatus;
        /// <summary>
        /// Shown status text. It is set either to a fixed message by SetWorkStatus or to the raw
        /// device reply by GetWorkStatus.
        /// </summary>
        public string WorkStatus
        {
            get => _workstatus;
            set
            {
                if (string.Equals(_workstatus, value, StringComparison.Ordinal))
                {
                    return;
                }
                _workstatus = value;

                


                RaisePropertyChanged(nameof(WorkStatus));

            }
        }

        string _message;
        /// <summary>
        /// Running log. Each entry is appended as Environment.NewLine plus text, and C#
        /// concatenation treats the initial null as empty. So after the first append the log starts
        /// with a newline, for example Environment.NewLine + "Work status: X". Each append compares
        /// the whole log ordinally before notifying.
        /// </summary>
        public string Message
        {
            get => _message;
            set
            {
                if (string.Equals(_message, value, StringComparison.Ordinal))
                {
                    return;
                }
                _message = value;
                RaisePropertyChanged(nameof(Message));
            }
        }
        /// <summary>
        /// Backing field for isSupportUprage, declared here at the end of the class and initialised
        /// to Visible.
        /// </summary>
        Visibility _isSupportUprage = Visibility.Visible;
    }
}
