/*
 * Backs the factory tab of a Modbus RTU device. It reads the system, HST and NDSA parameter groups
 * through an SP395ModbusRtuMaster, copies each field into a bindable property, and writes edited
 * properties back as parameter structs. Every device call appends an outcome line to Message,
 * which acts as the tab's log. OnLoaded runs the read sequence once. Most writes and commands only
 * send what the properties currently hold. The HST and NDSA writes both send one shared name
 * config that carries the HST and NDSA name, flag and factor. Both groups should therefore be read
 * before either group is written.
 */
using MvvmCross.Plugin.File;
using ReactiveUI;
using System;
using System.Threading.Tasks;
using torsaTix.Core;
using torsaTix.Model;
using Modbus.Utility;
using torsaTix.Modbus;
using System.Windows;

namespace torsaTix.PC.ViewModels
{
    /// <summary>
    /// Most fields are exposed as properties whose setters return early when the value is
    /// unchanged, so RaisePropertyChanged fires only on a real change. A few values, such as
    /// SysRunStatus, HstP1, HstAvgNum and the Rsv arrays, are plain public fields and raise no
    /// notification when the read methods fill them.
    /// </summary>
    public class SP395ViewModel : ModbusDeviceTabViewModel
    {
        // Is loaded.
        private bool _loaded;

        // Device interface
        private SP395ModbusRtuMaster _sfcMaster;


        /// <summary>
        /// Passes the fixed tab title "Factory", the device and the id to the base constructor. It
        /// then picks the upgrade UI by transport type and wires the three commands.
        /// </summary>
        public SP395ViewModel(MainViewModel mainVm, ModbusRtuDevice modbusDevice, ProductId id)
            :base("Factory", modbusDevice, id) 
        {
            // Stores the id on ProductId after the base constructor has already received it.
            ProductId = id;

            // The `as` cast yields null when the master is not an SP395ModbusRtuMaster. Every
            // device method below dereferences _sfcMaster without a check, so the device's master
            // must be of this type.
            _sfcMaster = ModbusRtuMaster as SP395ModbusRtuMaster;

            // This compares the exact runtime type rather than using `is`. Only a device that is
            // exactly TcpModbusRtuDevice hides the upgrade area, and a subclass of it would take
            // the else branch and get a boot view model.
            if(modbusDevice.GetType() == typeof(TcpModbusRtuDevice))
            {
                // On this branch BootViewModel is never assigned and stays null, so anything bound
                // to it sees null.
                isSupportUprage = Visibility.Hidden;
            }
            else
            {
                // Only non-TCP devices get a firmware boot view model, and the upgrade area is
                // shown for them.
                isSupportUprage = Visibility.Visible;
                // Boot sector
                BootViewModel = new SP400BootViewModel(modbusDevice, id);
                // Sets the label text shown by the boot view model.
                BootViewModel.Info = "App  Mode";
                // Sets the boot view model's firmware updater to non-user mode for this factory
                // tab.
                BootViewModel.UpdateFirmwareViewModel.isUser = false;
            }
            // Commands
            SetCommand = ReactiveCommand.CreateFromTask(SetSettings);
            // ReactiveCommand.CreateFromTask wraps SetSettings, SetSysPowerOffTime and
            // SetSysScreenOffTime so that controls can bind to them. The other async methods in
            // this class are not wrapped here and are called directly.
            SetPowerOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysPowerOffTime);
            SetScreenOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysScreenOffTime);
        }

        /// <summary>
        /// Sp 400 boot view model
        /// </summary>
        private FileBootViewModel _bootViewModel;
        /// <summary>
        /// The setter checks equality first, so assigning the same instance again raises no change
        /// notification.
        /// </summary>
        public FileBootViewModel BootViewModel
        {
            get => _bootViewModel;
            set
            {
                if (Equals(_bootViewModel, value))
                {
                    return;
                }
                _bootViewModel = value;
                RaisePropertyChanged(() => BootViewModel);
            }
        }

        /// <summary>
        /// Action on load
        /// </summary>
        public async void OnLoaded()
        {
            // The flag is set before the first await, so a second call that arrives while the
            // reads are still pending returns at once. Because the method is async void, the
            // caller cannot await it. Control returns to the caller as soon as the first device
            // call yields.
            if (!_loaded)
            {
                // Set is loaded.
                _loaded = true;
                // Read work status.
                await GetWorkStatus();
                // Read data.
                await GetSystemParameters();
                // GetHstParameters and GetNdsaParameters each call GetParameters, so a full load
                // reads the same parameter block twice. Each group takes its own part of that
                // block.
                await GetHstParameters();
                await GetNdsaParameters();
            }
        }

        // System
        public async Task SetFactoryDefault()
        {
            // The outcome string from the device goes into the log as it is.
            string result = await _sfcMaster.ParamLoadFactoryDefault();
            Message += Environment.NewLine + "Factory Default " + result + "!";

            // Only the exact string "success" triggers the re-read of all four groups. Other
            // methods here test for "OK!" or "success!" instead, so the sentinel text depends on
            // the call.
            if (result == "success")
            {
                await GetWorkStatus();
                await GetSystemParameters();
                await GetHstParameters();
                await GetNdsaParameters();
            }
        }
        public async Task SetWorkStatus(String selection)
        {
            // Passes the selection text straight to the device.
            string result = await _sfcMaster.SetWorkStatus(selection);
            Message += Environment.NewLine + "Set " + selection + "work status " + result ;

            // Only the exact result "OK!" updates WorkStatus, and any other reply changes only the
            // log. Any selection other than "factory" is shown as user status, including null or
            // "Factory" with a capital letter.
            if (result == "OK!")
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
            // After this read, WorkStatus holds whatever text the device returned. By contrast,
            // SetWorkStatus writes one of two fixed phrases.
            string result = await _sfcMaster.GetWorkStatus();
            WorkStatus = result;
            Message += Environment.NewLine + "Work status: " + result;
        }
        // System Setting
        public async Task SetSystemDeviceName()
        {
            // Sends the current SysDeviceName and reports the boolean result. The name is not read
            // back afterwards.
            if(await _sfcMaster.SysSetDeviceName(SysDeviceName))
            {
                Message += Environment.NewLine + "Set device name success!";
            }
            else
            {
                Message += Environment.NewLine + "Set device name failed!";
            }
        }
        public async Task SetSystemDeviceSP395()
        {
            // This is the same product number that GetSystemParameters maps to the display text
            // "SP-395".
            uint spNumber = 0xC3E1;
            if (await _sfcMaster.SysSetProductNumber(spNumber) == false)
            {
                Message += Environment.NewLine + "Set device as SP-395 failed!";
            }
            else
            {
                Message += Environment.NewLine + "Set device as SP-395 sucess!";
            }

            // Re-reads whether the write succeeded or failed, so SysProductNumber and DeviceType
            // always show what the device now reports.
            await GetSystemParameters();
        }
        public async Task SetSystemDeviceSP395T()
        {
            // GetSystemParameters maps this product number to "SP-395T".
            uint spNumber = 0xC3ED;
            if (await _sfcMaster.SysSetProductNumber(spNumber) == false)
            {
                Message += Environment.NewLine + "Set device as SP-395C failed!";
            }
            else
            {
                Message += Environment.NewLine + "Set device as SP-395C sucess!";
            }

            await GetSystemParameters();
        }

        public async Task SetSystemDeviceSP395N()
        {
            // GetSystemParameters maps this product number to "SP-395N".
            uint spNumber = 0xC3F2;
            if (await _sfcMaster.SysSetProductNumber(spNumber) == false)
            {
                Message += Environment.NewLine + "Set device as SP-395C failed!";
            }
            else
            {
                Message += Environment.NewLine + "Set device as SP-395C sucess!";
            }

            await GetSystemParameters();
        }

        public async Task SetSystemSerial()
        {
            // Sends the current SysSerial and reports the boolean result, with no read-back.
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
           // Sends the current SysHardVersion and reports the boolean result, with no read-back.
           if(await _sfcMaster.SysSetHardversion(SysHardVersion))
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
            // Sends the current ScreenOffTime and appends the device's result text.
            string result = await _sfcMaster.SetScreenOffTimeAsync(ScreenOffTime);
            Message += Environment.NewLine + "Set screen off time " + result + "!";
        }
        public async Task SetSysPowerOffTime()
        {
            // Sends the current PowerOffTime and appends the device's result text.
            string result = await _sfcMaster.SetPowerOffTimeAsync(PowerOffTime);
            Message += Environment.NewLine + "Set power off time " + result + "!";
        }

        public async Task SetSettings()
        {
            // Writes the power-off time before the screen-off time and discards both result
            // strings, so running SetCommand appends nothing to Message.
            await _sfcMaster.SetPowerOffTimeAsync(PowerOffTime);
            await _sfcMaster.SetScreenOffTimeAsync(ScreenOffTime);
        }

        // Parameters
        public async Task GetSystemParameters()
        {
            // A null result counts as a failed read. In that case every system property keeps its
            // previous value.
            SysParameter result = await _sfcMaster.GetSystemParametersAsync();

            if (result == null)
            {
                Message += Environment.NewLine + "Read system parameter failed!";
            }
            else
            {
                Message += Environment.NewLine + "Read system parameter success!";
                // The four status codes go into plain fields, so bound controls are not notified
                // of the new values.
                SysRunStatus = result.RunStatus;
                SysCommStatus = result.CommStatus;
                SysCalibStatus = result.CalibStatus;
                SysConfigStatus = result.ConfigStatus;
                SysProductNumber = result.ProductNumber;
                // Product numbers other than these three leave DeviceType at its previous value.
                // For example, 0xC3ED sets DeviceType to "SP-395T".
                if(SysProductNumber == 0xC3E1)
                {
                    DeviceType = "SP-395";
                }
                else if (SysProductNumber == 0xC3ED)
                {
                    DeviceType = "SP-395T";
                }
                else if(SysProductNumber == 0xC3F2)
                {
                    DeviceType = "SP-395N";
                }
                // Device strings arrive as fixed-length char arrays padded with '\0', and each is
                // cut at its first '\0'. For example, {'A','B','\0','\0'} gives "AB". An array
                // with no '\0' is kept whole.
                SysDeviceName = new string(result.DeviceName);
                int index = SysDeviceName.IndexOf('\0');
                if (index != -1)
                {
                    SysDeviceName = SysDeviceName.Substring(0, index);
                }
                SysSerial = new string(result.Serial);
                index = SysSerial.IndexOf('\0');
                if (index != -1)
                {
                    SysSerial = SysSerial.Substring(0, index);
                }
                SysHardVersion = new string(result.HardVersion);
                index = SysHardVersion.IndexOf('\0');
                if (index != -1)
                {
                    SysHardVersion = SysHardVersion.Substring(0, index);
                }
                SysSoftVersion = new string(result.SoftVersion);
                index = SysSoftVersion.IndexOf('\0');
                if (index != -1)
                {
                    SysSoftVersion = SysSoftVersion.Substring(0, index);
                }
                SysIsBrarelia = result.IsBrarelia;
                // Copies element by element into the seven-slot SysRsv, so the device array must
                // not be longer than seven.
                for (int i = 0; i < result.Rsv.Length; i++)
                {
                    SysRsv[i] = result.Rsv[i];
                }

                // A power-off time of 0 counts as a failed read. PowerOffTime then keeps its old
                // value, and the screen-off time is not read at all.
                ushort powerOffTime = await _sfcMaster.GetPowerOffTimeAsync();
                if (powerOffTime != 0)
                {
                    PowerOffTime = powerOffTime;
                    Message += Environment.NewLine + "Read power off time success!";

                    // The screen-off time is read only after a nonzero power-off time. A value of
                    // 0 here leaves ScreenOffTime unchanged and adds no log line.
                    ushort screenOffTime = await _sfcMaster.GetScreenOffTimeAsync();
                    if (screenOffTime != 0)
                    {
                        ScreenOffTime = screenOffTime;
                        Message += Environment.NewLine + "Read screen off time success!";
                        screenOffTime = await _sfcMaster.GetScreenOffTimeAsync();
                    }
                }
                else
                {
                    Message += Environment.NewLine + "Read power off time failed!";
                }
            }
        }

        /// <summary>
        /// A fixed seven-slot buffer filled by GetSystemParameters. Because it is an array field,
        /// changes to its elements raise no notification.
        /// </summary>
        public ushort[] SysRsv = new ushort[7];

        public async Task GetNdsaParameters()
        {
            // Reads the whole parameter block but uses only the NDSA part and the name config from
            // it.
            SP395Parameter result = await _sfcMaster.GetParameters();
            if (result == null)
            {
                Message += Environment.NewLine + "Read NDSA parameter failed!";
            }
            else
            {
                Message += Environment.NewLine + "Read NDSA parameter success!";

                // Copies into the four-slot NdsaRsv, so the device array must not be longer than
                // four.
                for (int i = 0; i < result.Ndsa.rsv.Length; i++)
                {
                    NdsaRsv[i] = result.Ndsa.rsv[i];
                }
                NdsaT365AutoMin = result.Ndsa.autoT365.Min;
                NdsaT365AutoMax = result.Ndsa.autoT365.Max;
                NdsaS365AutoMin = result.Ndsa.autoS365.Min;
                NdsaS365AutoMax = result.Ndsa.autoS365.Max;
                NdsaT420AutoMin = result.Ndsa.autoT420.Min;
                NdsaT420AutoMax = result.Ndsa.autoT420.Max;
                NdsaS420AutoMin = result.Ndsa.autoS420.Min;
                NdsaS420AutoMax = result.Ndsa.autoS420.Max;
                NdsaF1 = result.Ndsa.f1;
                NdsaT1 = result.Ndsa.t1;
                NdsaT2 = result.Ndsa.t2;
                NdsacT365 = result.Ndsa.cT365;
                NdsacS365 = result.Ndsa.cS365;
                NdsacT420 = result.Ndsa.cT420;
                NdsacS420 = result.Ndsa.cS420;
                NdsaT365Di = result.Ndsa.t365Di;
                NdsaS365Di = result.Ndsa.s365Di;
                NdsaT420Di = result.Ndsa.t420Di;
                NdsaS420Di = result.Ndsa.s420Di;
                // NdsaCalSolution is only read here. SetNdsaParameters does not send it.
                NdsaCalSolution = result.NdsaCalSolution;

                // Only the exact flag value 0xa55a selects index 1, and every other value,
                // including 0, gives 0. The write methods map back: index 0 becomes 0 and any
                // nonzero index becomes 0xa55a. So a read followed by a write turns any
                // unrecognised nonzero flag into 0.
                if(result.NameConfig.NdsaNameFlag == 0xa55a)
                {
                    NdsaNameFlagIndex = 1;
                }
                else
                {
                    NdsaNameFlagIndex = 0;
                }

                // The fixed-length device char array becomes the editable NdsaName.
                NdsaName = ModbusUtility.ConvertCharToString(result.NameConfig.NdsaName);
                NdsaFactor = result.NameConfig.NdsaFactor;
            }
        }
        public async Task SetNdsaParameters()
        {
            // Builds the NDSA struct entirely from the current properties. Fields the view never
            // loaded go out with their default values.
            SP395NdsaParameter parameter = new SP395NdsaParameter();
            // The reserved array is sized to match NdsaRsv, which has four slots.
            parameter.Ndsa.rsv = new ushort[NdsaRsv.Length];

            for (int i = 0; i < NdsaRsv.Length; i++)
            {
                parameter.Ndsa.rsv[i] = NdsaRsv[i];
            }
            parameter.Ndsa.autoT365.Min = NdsaT365AutoMin;
            parameter.Ndsa.autoT365.Max = NdsaT365AutoMax;
            parameter.Ndsa.autoS365.Min = NdsaS365AutoMin;
            parameter.Ndsa.autoS365.Max = NdsaS365AutoMax;
            parameter.Ndsa.autoT420.Min = NdsaT420AutoMin;
            parameter.Ndsa.autoT420.Max = NdsaT420AutoMax;
            parameter.Ndsa.autoS420.Min = NdsaS420AutoMin;
            parameter.Ndsa.autoS420.Max = NdsaS420AutoMax;
            parameter.Ndsa.f1 = NdsaF1;
            parameter.Ndsa.t1 = NdsaT1;
            parameter.Ndsa.t2 = NdsaT2;
            parameter.Ndsa.cT365 = NdsacT365;
            parameter.Ndsa.cS365 = NdsacS365;
            parameter.Ndsa.cT420 = NdsacT420;
            parameter.Ndsa.cS420 = NdsacS420;
            parameter.Ndsa.t365Di = NdsaT365Di;
            parameter.Ndsa.s365Di = NdsaS365Di;
            parameter.Ndsa.t420Di = NdsaT420Di;
            parameter.Ndsa.s420Di = NdsaS420Di;

            // The name config is sent only when this write succeeds. A failure stops the method
            // after logging.
            bool result = await _sfcMaster.SetNdsaParameters(parameter);

            if (result == false)
            {
                Message += Environment.NewLine + "Write NDSA parameters failed!";
            }
            else
            {
                Message += Environment.NewLine + "Write NDSA parameters success!";

                // The name config carries the HST and NDSA name fields together. This NDSA write
                // therefore also rewrites the HST name, flag and factor from whatever the HST
                // properties currently hold.
                SP395NameConfig para = new SP395NameConfig();
                if(HstNameFlagIndex == 0)
                {
                    para.HstNameFlag = 0;
                }
                else
                {
                    para.HstNameFlag = 0xa55a;
                }
                // The array already in para.HstName is used only for its length, so the fixed
                // field size comes from SP395NameConfig.
                para.HstName = ModbusUtility.ConvertStringToChar(HstName, para.HstName.Length);
                para.HstFactor = HstFactor;

                if (NdsaNameFlagIndex == 0)
                {
                    para.NdsaNameFlag = 0;
                }
                else
                {
                    para.NdsaNameFlag = 0xa55a;
                }
                para.NdsaName = ModbusUtility.ConvertStringToChar(NdsaName, para.NdsaName.Length);
                para.NdsaFactor = NdsaFactor;

                // The outcome of the name-config write is logged separately from the outcome of
                // the parameter write.
                bool result2 = await _sfcMaster.SetNameConfigPara(para);
                if (!result2)
                {
                    Message += Environment.NewLine + "Write NDSA name config para failed!";
                }
                else
                {
                    Message += Environment.NewLine + "Write NDSA name config para success!";
                }
            }
        }

        public async Task NdsaAutoCurrent()
        {
            // Success is signalled here by "success!", with the exclamation mark.
            string result = await _sfcMaster.NdsaAutoCurrent();
            Message += Environment.NewLine + "Ndsa auto current " + result;

            // On success, re-reads the NDSA group so the properties show the device's values after
            // the operation.
            if (result == "success!")
            {
                await GetNdsaParameters();
            }
        }

        public async Task NdsaReadAD()
        {
            // A null array counts as a failed read.
            ushort[] data = await _sfcMaster.NdsaReadAd();

            if (data != null)
            {
                Message += Environment.NewLine + "Read NDSA AD success!";
                Message += Environment.NewLine + "Dark\tAD\tCurrent";
                // Expects at least eight values, taken in pairs of dark and AD readings for T365,
                // S365, T420 and S420 in that order. Each pair is printed beside the matching
                // Ndsac property. For example, data starting {10, 200} with NdsacT365 = 50
                // produces the row "10\t200\t50".
                Message += Environment.NewLine + data[0].ToString() + "\t" + data[1].ToString() + "\t" + NdsacT365.ToString();
                Message += Environment.NewLine + data[2].ToString() + "\t" + data[3].ToString() + "\t" + NdsacS365.ToString();
                Message += Environment.NewLine + data[4].ToString() + "\t" + data[5].ToString() + "\t" + NdsacT420.ToString();
                Message += Environment.NewLine + data[6].ToString() + "\t" + data[7].ToString() + "\t" + NdsacS420.ToString();
            }
            else
            {
                Message += Environment.NewLine + "Read NDSA AD failed!";
            }

        }

        /// <summary>
        /// A four-slot buffer shared by the NDSA read and write. GetNdsaParameters fills it and
        /// SetNdsaParameters sends it.
        /// </summary>
        public ushort[] NdsaRsv = new ushort[4];

        public async Task GetHstParameters()
        {
            // Reads the same block as GetNdsaParameters but takes the HST part of it.
            SP395Parameter result = await _sfcMaster.GetParameters();
            if (result == null)
            {
                Message += Environment.NewLine + "Read HTS parameter failed!";
            }
            else
            {
                Message += Environment.NewLine + "Read HTS parameter success!";

                HstF1 = result.Hst.f1;
                HstT1 = result.Hst.t1;
                HstT2 = result.Hst.t2;
                // HstP1 and HstP2 are plain fields, so these assignments raise no notification.
                HstP1 = result.Hst.p1;
                HstP2 = result.Hst.p2;
                HstT365Di = result.Hst.t365Di;
                HstS365Di = result.Hst.s365Di;
                HstT420Di = result.Hst.t420Di;
                HstS420Di = result.Hst.s420Di;
                HstAvgNum = result.Hst.avgNum;
                HstcT365 = result.Hst.cT365;
                HstcS365 = result.Hst.cS365;
                HstcT420 = result.Hst.cT420;
                HstcS420 = result.Hst.cS420;
                // HstCalSolution is only read here. SetHstParameters does not send it.
                HstCalSolution = result.HstCalSolution;
                // The HST auto limits come from HstAuto members that sit beside the Hst struct.
                // The NDSA limits, by contrast, sit inside Ndsa.
                HstT365AutoMin = result.HstAutoT365.Min;
                HstT365AutoMax = result.HstAutoT365.Max;
                HstS365AutoMin = result.HstAutoS365.Min;
                HstS365AutoMax = result.HstAutoS365.Max;
                HstT420AutoMin = result.HstAutoT420.Min;
                HstT420AutoMax = result.HstAutoT420.Max;
                HstS420AutoMin = result.HstAutoS420.Min;
                HstS420AutoMax = result.HstAutoS420.Max;

                // Uses the same flag-to-index mapping as the NDSA group: only 0xa55a gives index
                // 1.
                if (result.NameConfig.HstNameFlag == 0xa55a)
                {
                    HstNameFlagIndex = 1;
                }
                else
                {
                    HstNameFlagIndex = 0;
                }

                HstName = ModbusUtility.ConvertCharToString(result.NameConfig.HstName);
                HstFactor = result.NameConfig.HstFactor;
            }
        }
        public async Task SetHstParameters()
        {
            // Builds the HST struct from the current properties. The auto limits and the name
            // config are sent afterwards in separate writes.
            SP395HstParameter parameter = new SP395HstParameter();
            parameter.Hst.f1 = HstF1;
            parameter.Hst.t1 = HstT1;
            parameter.Hst.t2 = HstT2;
            parameter.Hst.p1 = HstP1;
            parameter.Hst.p2 = HstP2;
            parameter.Hst.t365Di = HstT365Di;
            parameter.Hst.s365Di = HstS365Di;
            parameter.Hst.t420Di = HstT420Di;
            parameter.Hst.s420Di = HstS420Di;
            parameter.Hst.avgNum = HstAvgNum;
            parameter.Hst.cT365 = HstcT365;
            parameter.Hst.cS365 = HstcS365;
            parameter.Hst.cT420 = HstcT420;
            parameter.Hst.cS420 = HstcS420;

            // The outcome text from the device goes into the log as it is.
            string result = await _sfcMaster.SetHstParameters(parameter);
            Message += Environment.NewLine + "Write HTS parameters " + result;

            // Only the exact string "success" lets the auto limits and the name config be written.
            if (result == "success")
            {
                // The four entries follow the order T365, S365, T420, S420, the same order in
                // which GetHstParameters reads HstAutoT365 through HstAutoS420.
                MaxMin[] autoPara = new MaxMin[4];
                autoPara[0].Min = HstT365AutoMin;
                autoPara[0].Max = HstT365AutoMax;
                autoPara[1].Min = HstS365AutoMin;
                autoPara[1].Max = HstS365AutoMax;
                autoPara[2].Min = HstT420AutoMin;
                autoPara[2].Max = HstT420AutoMax;
                autoPara[3].Min = HstS420AutoMin;
                autoPara[3].Max = HstS420AutoMax;

                // Reuses result. The outcome of the auto-limit write is logged but does not stop
                // the name-config write that follows.
                result = await _sfcMaster.SetHstAutoParameters(autoPara);
                Message += Environment.NewLine + "Write HTS auto cuurent parameters " + result;


                // Sends the same combined name config as SetNdsaParameters, so the NDSA name, flag
                // and factor are rewritten here too.
                SP395NameConfig para = new SP395NameConfig();
                if (HstNameFlagIndex == 0)
                {
                    para.HstNameFlag = 0;
                }
                else
                {
                    para.HstNameFlag = 0xa55a;
                }
                para.HstName = ModbusUtility.ConvertStringToChar(HstName, para.HstName.Length);
                para.HstFactor = HstFactor;

                if (NdsaNameFlagIndex == 0)
                {
                    para.NdsaNameFlag = 0;
                }
                else
                {
                    para.NdsaNameFlag = 0xa55a;
                }
                para.NdsaName = ModbusUtility.ConvertStringToChar(NdsaName, para.NdsaName.Length);
                para.NdsaFactor = NdsaFactor;

                // Reports only whether the name-config write succeeded.
                bool result2 = await _sfcMaster.SetNameConfigPara(para);
                if (!result2)
                {
                    Message += Environment.NewLine + "Write NDSA name config para failed!";
                }
                else
                {
                    Message += Environment.NewLine + "Write NDSA name config para success!";
                }
            }
        }

        public async Task HstAutoCurrent()
        {
            // Like NdsaAutoCurrent, success is signalled by the exact string "success!".
            string result = await _sfcMaster.HstAutoCurrent();
            Message += Environment.NewLine + "HTS auto current " + result;

            if (result == "success!")
            {
                // On success, re-reads the HST group so the properties show the device's values
                // after the operation.
                await GetHstParameters();
            }
        }

        public async Task HstReadAD()
        {
            // A null array counts as a failed read.
            ushort[] data = await _sfcMaster.HstReadAd();

            if (data != null)
            {
                Message += Environment.NewLine + "Read HTS AD success!";
                Message += Environment.NewLine + "Dark\tAD\tCurrent";
                // Uses the same eight-value layout as NdsaReadAD, paired with the Hstc properties
                // in the order T365, S365, T420, S420.
                Message += Environment.NewLine + data[0].ToString() + "\t" + data[1].ToString() + "\t" + HstcT365.ToString();
                Message += Environment.NewLine + data[2].ToString() + "\t" + data[3].ToString() + "\t" + HstcS365.ToString();
                Message += Environment.NewLine + data[4].ToString() + "\t" + data[5].ToString() + "\t" + HstcT420.ToString();
                Message += Environment.NewLine + data[6].ToString() + "\t" + data[7].ToString() + "\t" + HstcS420.ToString();
            }
            else
            {
                Message += Environment.NewLine + "Read HTS AD failed!";
            }

        }

        // Command
        public ReactiveCommand SetCommand
        {
            // The constructor assigns this command once, and the equality check keeps a repeated
            // assignment from notifying.
            get => _setCommand;
            set
            {
                if (Equals(_setCommand, value))
                {
                    return;
                }
                _setCommand = value;
                RaisePropertyChanged(() => SetCommand);
            }
        }
        public ReactiveCommand SetPowerOffTimeCommand
        {
            // Bound to SetSysPowerOffTime by the constructor.
            get => _setPowerOffTimeCommand;
            set
            {
                if (Equals(_setPowerOffTimeCommand, value))
                {
                    return;
                }
                _setPowerOffTimeCommand = value;
                RaisePropertyChanged(() => SetPowerOffTimeCommand);
            }
        }
        public ReactiveCommand SetScreenOffTimeCommand
        {
            // Bound to SetSysScreenOffTime by the constructor.
            get => _setScreenOffTimeCommand;
            set
            {
                if (Equals(_setScreenOffTimeCommand, value))
                {
                    return;
                }
                _setScreenOffTimeCommand = value;
                RaisePropertyChanged(() => SetScreenOffTimeCommand);
            }
        }

        private ReactiveCommand _setCommand;
        private ReactiveCommand _setPowerOffTimeCommand;
        private ReactiveCommand _setScreenOffTimeCommand;

        // System
        public ushort SysRunStatus;
        /// <summary>
        /// These status codes are plain fields that GetSystemParameters fills without raising
        /// notifications.
        /// </summary>
        public ushort SysCommStatus;
        public ushort SysCalibStatus;
        public ushort SysConfigStatus;

        private uint _sysProductNumber;
        /// <summary>
        /// GetSystemParameters fills this and uses it to choose DeviceType.
        /// </summary>
        public uint SysProductNumber
        {
            get => _sysProductNumber;
            set
            {
                if (_sysProductNumber == value)
                {
                    return;
                }

                _sysProductNumber = value;
                RaisePropertyChanged(() => SysProductNumber);
            }
        }

        private string _sysDeviceName;
        /// <summary>
        /// The comparison is ordinal, so any change in characters or case raises a notification,
        /// and null and "" count as different values. The value is trimmed at '\0' when read and
        /// sent as it stands by SetSystemDeviceName.
        /// </summary>
        public string SysDeviceName
        {
            get => _sysDeviceName;
            set
            {
                if (string.Equals(_sysDeviceName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _sysDeviceName = value;
                RaisePropertyChanged(() => SysDeviceName);
            }
        }
        private string _sysSerial;
        /// <summary>
        /// Filled with '\0' trimming by GetSystemParameters and sent by SetSystemSerial.
        /// </summary>
        public string SysSerial
        {
            get => _sysSerial;
            set
            {
                if (string.Equals(_sysSerial, value, StringComparison.Ordinal))
                {
                    return;
                }
                _sysSerial = value;
                RaisePropertyChanged(() => SysSerial);
            }
        }
        private string _sysHardVersion;
        /// <summary>
        /// Filled with '\0' trimming by GetSystemParameters and sent by SetSystemHardversion.
        /// </summary>
        public string SysHardVersion
        {
            get => _sysHardVersion;
            set
            {
                if (string.Equals(_sysHardVersion, value, StringComparison.Ordinal))
                {
                    return;
                }
                _sysHardVersion = value;
                RaisePropertyChanged(() => SysHardVersion);
            }
        }
        private string _sysSoftVersion;
        /// <summary>
        /// Only GetSystemParameters fills this value. No method here writes it to the device.
        /// </summary>
        public string SysSoftVersion
        {
            get => _sysSoftVersion;
            set
            {
                if (string.Equals(_sysSoftVersion, value, StringComparison.Ordinal))
                {
                    return;
                }
                _sysSoftVersion = value;
                RaisePropertyChanged(() => SysSoftVersion);
            }
        }

        /// <summary>
        /// A plain field that GetSystemParameters copies from IsBrarelia.
        /// </summary>
        public ushort SysIsBrarelia;


        private ushort _powerOffTime;
        /// <summary>
        /// Sent by SetSysPowerOffTime and SetSettings. GetSystemParameters overwrites it only when
        /// the device returns a nonzero value.
        /// </summary>
        public ushort PowerOffTime
        {
            get => _powerOffTime;
            set
            {
                if (_powerOffTime == value)
                {
                    return;
                }

                _powerOffTime = value;
                RaisePropertyChanged(() => PowerOffTime);
            }
        }

        private ushort _screenOffTime;
        /// <summary>
        /// Sent by SetSysScreenOffTime and SetSettings. GetSystemParameters overwrites it only
        /// after nonzero power-off and screen-off reads.
        /// </summary>
        public ushort ScreenOffTime
        {
            get => _screenOffTime;
            set
            {
                if (_screenOffTime == value)
                {
                    return;
                }

                _screenOffTime = value;
                RaisePropertyChanged(() => ScreenOffTime);
            }
        }
        // NDSA

        private string _deviceType;
        /// <summary>
        /// Only GetSystemParameters sets this, and only for the three recognised product numbers.
        /// It stays null until one of them is seen.
        /// </summary>
        public string DeviceType
        {
            get => _deviceType;
            set
            {
                if (string.Equals(_deviceType, value, StringComparison.Ordinal))
                {
                    return;
                }
                _deviceType = value;
                RaisePropertyChanged(() => DeviceType);
            }
        }

        private ushort _ndsaT365AutoMin;
        /// <summary>
        /// The eight NDSA auto limits that follow form Min and Max pairs for T365, S365, T420 and
        /// S420. They go round trip through Ndsa.autoT365 to Ndsa.autoS420.
        /// </summary>
        public ushort NdsaT365AutoMin
        {
            get => _ndsaT365AutoMin;
            set
            {
                if (_ndsaT365AutoMin == value)
                {
                    return;
                }

                _ndsaT365AutoMin = value;
                RaisePropertyChanged(() => NdsaT365AutoMin);
            }
        }
        private ushort _ndsaT365AutoMax;
        public ushort NdsaT365AutoMax
        {
            get => _ndsaT365AutoMax;
            set
            {
                if (_ndsaT365AutoMax == value)
                {
                    return;
                }

                _ndsaT365AutoMax = value;
                RaisePropertyChanged(() => NdsaT365AutoMax);
            }
        }
        private ushort _ndsaS365AutoMin;
        public ushort NdsaS365AutoMin
        {
            get => _ndsaS365AutoMin;
            set
            {
                if (_ndsaS365AutoMin == value)
                {
                    return;
                }

                _ndsaS365AutoMin = value;
                RaisePropertyChanged(() => NdsaS365AutoMin);
            }
        }
        private ushort _ndsaS365AutoMax;
        public ushort NdsaS365AutoMax
        {
            get => _ndsaS365AutoMax;
            set
            {
                if (_ndsaS365AutoMax == value)
                {
                    return;
                }

                _ndsaS365AutoMax = value;
                RaisePropertyChanged(() => NdsaS365AutoMax);
            }
        }
        private ushort _ndsaT420AutoMin;
        /// <summary>
        /// The T420 and S420 limit pairs follow the same Min/Max round trip as the 365 pairs above.
        /// </summary>
        public ushort NdsaT420AutoMin
        {
            get => _ndsaT420AutoMin;
            set
            {
                if (_ndsaT420AutoMin == value)
                {
                    return;
                }

                _ndsaT420AutoMin = value;
                RaisePropertyChanged(() => NdsaT420AutoMin);
            }
        }
        private ushort _ndsaT420AutoMax;
        public ushort NdsaT420AutoMax
        {
            get => _ndsaT420AutoMax;
            set
            {
                if (_ndsaT420AutoMax == value)
                {
                    return;
                }

                _ndsaT420AutoMax = value;
                RaisePropertyChanged(() => NdsaT420AutoMax);
            }
        }
        private ushort _ndsaS420AutoMin;
        public ushort NdsaS420AutoMin
        {
            get => _ndsaS420AutoMin;
            set
            {
                if (_ndsaS420AutoMin == value)
                {
                    return;
                }

                _ndsaS420AutoMin = value;
                RaisePropertyChanged(() => NdsaS420AutoMin);
            }
        }
        private ushort _ndsaS420AutoMax;
        public ushort NdsaS420AutoMax
        {
            get => _ndsaS420AutoMax;
            set
            {
                if (_ndsaS420AutoMax == value)
                {
                    return;
                }

                _ndsaS420AutoMax = value;
                RaisePropertyChanged(() => NdsaS420AutoMax);
            }
        }

        private float _ndsaF1;
        /// <summary>
        /// A float compared with ==: because NaN never equals itself, assigning NaN always raises a
        /// notification, even when the stored value is already NaN.
        /// </summary>
        public float NdsaF1
        {
            get => _ndsaF1;
            set
            {
                if (_ndsaF1 == value)
                {
                    return;
                }

                _ndsaF1 = value;
                RaisePropertyChanged(() => NdsaF1);
            }
        }
        private float _ndsaT1;
        public float NdsaT1
        {
            get => _ndsaT1;
            set
            {
                if (_ndsaT1 == value)
                {
                    return;
                }

                _ndsaT1 = value;
                RaisePropertyChanged(() => NdsaT1);
            }
        }
        private float _ndsaT2;
        public float NdsaT2
        {
            get => _ndsaT2;
            set
            {
                if (_ndsaT2 == value)
                {
                    return;
                }

                _ndsaT2 = value;
                RaisePropertyChanged(() => NdsaT2);
            }
        }

        private ushort _ndsacT365;
        /// <summary>
        /// The four Ndsac values also fill the Current column of the log rows that NdsaReadAD
        /// prints.
        /// </summary>
        public ushort NdsacT365
        {
            get => _ndsacT365;
            set
            {
                if (_ndsacT365 == value)
                {
                    return;
                }

                _ndsacT365 = value;
                RaisePropertyChanged(() => NdsacT365);
            }
        }
        private ushort _ndsacS365;
        public ushort NdsacS365
        {
            get => _ndsacS365;
            set
            {
                if (_ndsacS365 == value)
                {
                    return;
                }

                _ndsacS365 = value;
                RaisePropertyChanged(() => NdsacS365);
            }
        }
        private ushort _ndsacT420;
        public ushort NdsacT420
        {
            get => _ndsacT420;
            set
            {
                if (_ndsacT420 == value)
                {
                    return;
                }

                _ndsacT420 = value;
                RaisePropertyChanged(() => NdsacT420);
            }
        }
        private ushort _ndsacS420;
        public ushort NdsacS420
        {
            get => _ndsacS420;
            set
            {
                if (_ndsacS420 == value)
                {
                    return;
                }

                _ndsacS420 = value;
                RaisePropertyChanged(() => NdsacS420);
            }
        }
        private ushort _ndsaT365Di;
        /// <summary>
        /// The four NDSA Di values go round trip through Ndsa.t365Di to Ndsa.s420Di.
        /// </summary>
        public ushort NdsaT365Di
        {
            get => _ndsaT365Di;
            set
            {
                if (_ndsaT365Di == value)
                {
                    return;
                }

                _ndsaT365Di = value;
                RaisePropertyChanged(() => NdsaT365Di);
            }
        }
        private ushort _ndsaS365Di;
        public ushort NdsaS365Di
        {
            get => _ndsaS365Di;
            set
            {
                if (_ndsaS365Di == value)
                {
                    return;
                }

                _ndsaS365Di = value;
                RaisePropertyChanged(() => NdsaS365Di);
            }
        }
        private ushort _ndsaT420Di;
        public ushort NdsaT420Di
        {
            get => _ndsaT420Di;
            set
            {
                if (_ndsaT420Di == value)
                {
                    return;
                }

                _ndsaT420Di = value;
                RaisePropertyChanged(() => NdsaT420Di);
            }
        }
        private ushort _ndsaS420Di;
        public ushort NdsaS420Di
        {
            get => _ndsaS420Di;
            set
            {
                if (_ndsaS420Di == value)
                {
                    return;
                }

                _ndsaS420Di = value;
                RaisePropertyChanged(() => NdsaS420Di);
            }
        }

        private ushort _ndsaCalSolution;
        /// <summary>
        /// Filled only by GetNdsaParameters. No method here writes it back to the device.
        /// </summary>
        public ushort NdsaCalSolution
        {
            get => _ndsaCalSolution;
            set
            {
                if (_ndsaCalSolution == value)
                {
                    return;
                }

                _ndsaCalSolution = value;
                RaisePropertyChanged(() => NdsaCalSolution);
            }
        }

        private string _ndsaName;
        /// <summary>
        /// Converted into a fixed-length char array sized by the name-config field whenever either
        /// group writes its name config.
        /// </summary>
        public string NdsaName
        {
            get => _ndsaName;
            set
            {
                if (string.Equals(_ndsaName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _ndsaName = value;
                RaisePropertyChanged(() => NdsaName);
            }
        }
        private float _ndsaFactor;
        /// <summary>
        /// Sent with the name config by both SetNdsaParameters and SetHstParameters.
        /// </summary>
        public float NdsaFactor
        {
            get => _ndsaFactor;
            set
            {
                if (_ndsaFactor == value)
                {
                    return;
                }

                _ndsaFactor = value;
                RaisePropertyChanged(() => NdsaFactor);
            }
        }
        private int _ndsaNameFlagIndex;
        /// <summary>
        /// Holds 0 or 1 as read. When writing, 0 becomes flag 0 and any other value becomes 0xa55a.
        /// </summary>
        public int NdsaNameFlagIndex
        {
            get => _ndsaNameFlagIndex;
            set
            {
                if (_ndsaNameFlagIndex == value)
                {
                    return;
                }

                _ndsaNameFlagIndex = value;
                RaisePropertyChanged(() => NdsaNameFlagIndex);
            }
        }

        // HST
        private float _hstF1;
        /// <summary>
        /// Like the NDSA floats, the HST floats compare with ==, so assigning NaN always notifies.
        /// </summary>
        public float HstF1
        {
            get => _hstF1;
            set
            {
                if (_hstF1 == value)
                {
                    return;
                }

                _hstF1 = value;
                RaisePropertyChanged(() => HstF1);
            }
        }
        private float _hstT1;
        public float HstT1
        {
            get => _hstT1;
            set
            {
                if (_hstT1 == value)
                {
                    return;
                }

                _hstT1 = value;
                RaisePropertyChanged(() => HstT1);
            }
        }
        private float _hstT2;
        public float HstT2
        {
            get => _hstT2;
            set
            {
                if (_hstT2 == value)
                {
                    return;
                }

                _hstT2 = value;
                RaisePropertyChanged(() => HstT2);
            }
        }

        /// <summary>
        /// Plain fields. They go round trip through Hst.p1 and Hst.p2 without notifying.
        /// </summary>
        public float HstP1;
        public float HstP2;

        private ushort _hstT365Di;
        /// <summary>
        /// The four HST Di values go round trip through Hst.t365Di to Hst.s420Di.
        /// </summary>
        public ushort HstT365Di
        {
            get => _hstT365Di;
            set
            {
                if (_hstT365Di == value)
                {
                    return;
                }

                _hstT365Di = value;
                RaisePropertyChanged(() => HstT365Di);
            }
        }
        private ushort _hstS365Di;
        public ushort HstS365Di
        {
            get => _hstS365Di;
            set
            {
                if (_hstS365Di == value)
                {
                    return;
                }

                _hstS365Di = value;
                RaisePropertyChanged(() => HstS365Di);
            }
        }
        private ushort _hstT420Di;
        public ushort HstT420Di
        {
            get => _hstT420Di;
            set
            {
                if (_hstT420Di == value)
                {
                    return;
                }

                _hstT420Di = value;
                RaisePropertyChanged(() => HstT420Di);
            }
        }
        private ushort _hstS420Di;
        public ushort HstS420Di
        {
            get => _hstS420Di;
            set
            {
                if (_hstS420Di == value)
                {
                    return;
                }

                _hstS420Di = value;
                RaisePropertyChanged(() => HstS420Di);
            }
        }

        /// <summary>
        /// A plain field that goes round trip through Hst.avgNum without notifying.
        /// </summary>
        public ushort HstAvgNum;

        private ushort _hstcT365;
        /// <summary>
        /// The four Hstc values also fill the Current column of the log rows that HstReadAD prints.
        /// </summary>
        public ushort HstcT365
        {
            get => _hstcT365;
            set
            {
                if (_hstcT365 == value)
                {
                    return;
                }

                _hstcT365 = value;
                RaisePropertyChanged(() => HstcT365);
            }
        }
        private ushort _hstcS365;
        public ushort HstcS365
        {
            get => _hstcS365;
            set
            {
                if (_hstcS365 == value)
                {
                    return;
                }

                _hstcS365 = value;
                RaisePropertyChanged(() => HstcS365);
            }
        }
        private ushort _hstcT420;
        public ushort HstcT420
        {
            get => _hstcT420;
            set
            {
                if (_hstcT420 == value)
                {
                    return;
                }

                _hstcT420 = value;
                RaisePropertyChanged(() => HstcT420);
            }
        }
        private ushort _hstcS420;
        public ushort HstcS420
        {
            get => _hstcS420;
            set
            {
                if (_hstcS420 == value)
                {
                    return;
                }

                _hstcS420 = value;
                RaisePropertyChanged(() => HstcS420);
            }
        }

        public ushort HstRsv;

        private ushort _hstCalSolution;
        /// <summary>
        /// Filled only by GetHstParameters. No method here writes it back to the device.
        /// </summary>
        public ushort HstCalSolution
        {
            get => _hstCalSolution;
            set
            {
                if (_hstCalSolution == value)
                {
                    return;
                }

                _hstCalSolution = value;
                RaisePropertyChanged(() => HstCalSolution);
            }
        }

        private ushort _hstT365AutoMin;
        /// <summary>
        /// The eight HST auto limits that follow form Min and Max pairs. SetHstAutoParameters sends
        /// them as a four-entry array, and only after the main HST write returns "success".
        /// </summary>
        public ushort HstT365AutoMin
        {
            get => _hstT365AutoMin;
            set
            {
                if (_hstT365AutoMin == value)
                {
                    return;
                }

                _hstT365AutoMin = value;
                RaisePropertyChanged(() => HstT365AutoMin);
            }
        }
        private ushort _hstT365AutoMax;
        public ushort HstT365AutoMax
        {
            get => _hstT365AutoMax;
            set
            {
                if (_hstT365AutoMax == value)
                {
                    return;
                }

                _hstT365AutoMax = value;
                RaisePropertyChanged(() => HstT365AutoMax);
            }
        }
        private ushort _hstS365AutoMin;
        public ushort HstS365AutoMin
        {
            get => _hstS365AutoMin;
            set
            {
                if (_hstS365AutoMin == value)
                {
                    return;
                }

                _hstS365AutoMin = value;
                RaisePropertyChanged(() => HstS365AutoMin);
            }
        }
        private ushort _hstS365AutoMax;
        public ushort HstS365AutoMax
        {
            get => _hstS365AutoMax;
            set
            {
                if (_hstS365AutoMax == value)
                {
                    return;
                }

                _hstS365AutoMax = value;
                RaisePropertyChanged(() => HstS365AutoMax);
            }
        }
        private ushort _hstT420AutoMin;
        public ushort HstT420AutoMin
        {
            get => _hstT420AutoMin;
            set
            {
                if (_hstT420AutoMin == value)
                {
                    return;
                }

                _hstT420AutoMin = value;
                RaisePropertyChanged(() => HstT420AutoMin);
            }
        }
        private ushort _hstT420AutoMax;
        public ushort HstT420AutoMax
        {
            get => _hstT420AutoMax;
            set
            {
                if (_hstT420AutoMax == value)
                {
                    return;
                }

                _hstT420AutoMax = value;
                RaisePropertyChanged(() => HstT420AutoMax);
            }
        }
        private ushort _hstS420AutoMin;
        public ushort HstS420AutoMin
        {
            get => _hstS420AutoMin;
            set
            {
                if (_hstS420AutoMin == value)
                {
                    return;
                }

                _hstS420AutoMin = value;
                RaisePropertyChanged(() => HstS420AutoMin);
            }
        }
        private ushort _hstS420AutoMax;
        public ushort HstS420AutoMax
        {
            get => _hstS420AutoMax;
            set
            {
                if (_hstS420AutoMax == value)
                {
                    return;
                }

                _hstS420AutoMax = value;
                RaisePropertyChanged(() => HstS420AutoMax);
            }
        }

        private string _hstName;
        /// <summary>
        /// Sent inside the shared name config by both write methods.
        /// </summary>
        public string HstName
        {
            get => _hstName;
            set
            {
                if (string.Equals(_hstName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _hstName = value;
                RaisePropertyChanged(() => HstName);
            }
        }

        private float _hstFactor;
        /// <summary>
        /// Sent inside the shared name config by both write methods.
        /// </summary>
        public float HstFactor
        {
            get => _hstFactor;
            set
            {
                if (_hstFactor == value)
                {
                    return;
                }

                _hstFactor = value;
                RaisePropertyChanged(() => HstFactor);
            }
        }

        private int _hstNameFlagIndex;
        /// <summary>
        /// Holds 0 or 1 as read. When writing, 0 becomes flag 0 and any other value becomes 0xa55a.
        /// </summary>
        public int HstNameFlagIndex
        {
            get => _hstNameFlagIndex;
            set
            {
                if (_hstNameFlagIndex == value)
                {
                    return;
                }

                _hstNameFlagIndex = value;
                RaisePropertyChanged(() => HstNameFlagIndex);
            }
        }

        private Visibility _isSupportUprage;
        /// <summary>
        /// Set once, in the constructor. Hidden is used for TCP devices, and in WPF Hidden still
        /// reserves layout space, whereas Collapsed would not.
        /// </summary>
        public Visibility isSupportUprage
        {
            get => _isSupportUprage;
            set
            {
                if (_isSupportUprage == value)
                {
                    return;
                }

                _isSupportUprage = value;
                RaisePropertyChanged(() => isSupportUprage);
            }
        }

        private string _workStatus;
        /// <summary>
        /// Holds the device's own text after GetWorkStatus, or one of two fixed phrases after a
        /// successful SetWorkStatus.
        /// </summary>
        public string WorkStatus
        {
            get => _workStatus;
            set
            {
                if (string.Equals(_workStatus, value, StringComparison.Ordinal))
                {
                    return;
                }
                _workStatus = value;
                RaisePropertyChanged(() => WorkStatus);
            }
        }

        // Message
        private string _message;
        /// <summary>
        /// Each operation appends a line that begins with a newline, so once the view resets the
        /// log to "" the text starts with a blank line. Every append builds a new string and raises
        /// a notification, and the log keeps growing until the next reset.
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
                RaisePropertyChanged(() => Message);
            }
        }
    }
}
