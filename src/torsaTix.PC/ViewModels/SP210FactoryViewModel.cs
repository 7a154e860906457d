/*
 * Backs a factory tab for a device reached over Modbus RTU. It reads and writes work status,
 * language, system identity, power-off and screen-off times, colour (bleach) parameters and
 * temperature parameters, and logs each outcome by appending a line to Message. Bindable
 * properties mirror fields of device blocks: Get methods fetch a block through _sfcMaster and copy
 * it into the properties, and Set methods copy the properties back into the shared Para or Temp
 * object and send it. OnLoaded runs the first full read chain once, and the constructor wires
 * ReactiveCommands to the same async methods. Temperature calibration runs as a sequence: read
 * resistances, compute Rtda, write it to the device, then append a CSV row.
 */
using ReactiveUI;
using System;
using System.IO;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Threading.Tasks;
using System.IO.Ports;
using torsaTix.Modbus;
using torsaTix.Model;
using torsaTix.Mldp;
using Newtonsoft.Json;
using CsvHelper;
using System.Windows.Markup;
using System.Windows;
using CsvHelper.Configuration;
using MvvmDialogs;
using OxyPlot;

namespace torsaTix.PC.ViewModels
{
    /// <summary>
    /// ModbusRtuMaster, ProductId, RaisePropertyChanged and the CSV helpers used below come from
    /// the base view model; "Factory" is passed up as the tab name.
    /// </summary>
    public class SP210FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        /// <summary>
        /// Shared colour-parameter buffer. GetBleachParameters replaces it with the object the
        /// device returned, SetBleachParameters fills it from the properties and sends it, and
        /// ParaSaveAsCsv stores this same reference in its CSV record. Until a successful read it
        /// is a freshly constructed instance.
        /// </summary>
        public SP210ColorPara Para = new SP210ColorPara();
        /// <summary>
        /// Shared temperature-parameter buffer used the same way: replaced by
        /// GetTemperatureParameters, filled and sent by SetTemperatureParameters, and referenced by
        /// the CSV record in ParaSaveAsCsv.
        /// </summary>
        public SP700TemperatureParameter Temp = new SP700TemperatureParameter();

        /// <summary>
        /// Set with an "as" cast in the constructor, so it is null when the base master is of
        /// another type; the methods that test it return early in that case.
        /// </summary>
        private torsaTix.Modbus.SP700ModbusRtuMaster _sfcMaster;
        /// <summary>
        /// Becomes true only after OnLoaded's read chain succeeds, so a failed first load is tried
        /// again on the next OnLoaded call.
        /// </summary>
        private bool _loaded = false;

        private String language; //Only for display
        public String Language
        {
            get { return this.language; }
            set
            {
                // String.Equals is ordinal and treats two nulls as equal, so assigning the same
                // text again raises no PropertyChanged; the other string properties below follow
                // this pattern.
                if (String.Equals(this.language, value) == true)
                    return;

                this.language = value;
                RaisePropertyChanged(nameof(Language));
            }
        }

        /// <summary>
        /// Every command property uses the same setter pattern: an equal instance is ignored,
        /// otherwise change notification is raised. The constructor assigns each of them.
        /// </summary>
        private ReactiveCommand readLanguageCommand;
        public ReactiveCommand ReadLanguageCommand
        {
            get { return this.readLanguageCommand; }
            set
            {
                if (Object.Equals(this.readLanguageCommand, value))
                    return;

                this.readLanguageCommand = value;
                RaisePropertyChanged(nameof(ReadLanguageCommand));
            }
        }

        private ReactiveCommand setEnglishCommand;
        public ReactiveCommand SetEnglishCommand
        {
            get { return this.setEnglishCommand; }
            set
            {
                if (Object.Equals(this.setEnglishCommand, value))
                    return;

                this.setEnglishCommand = value;
                RaisePropertyChanged(nameof(SetEnglishCommand));
            }
        }

        private ReactiveCommand setChineseCommand;
        public ReactiveCommand SetChineseCommand
        {
            get { return this.setChineseCommand; }
            set
            {
                if (Object.Equals(this.setChineseCommand, value))
                    return;

                this.setChineseCommand = value;
                RaisePropertyChanged(nameof(SetChineseCommand));
            }
        }
        /// <summary>
        /// Stores the reply in Language before checking it, so on failure the bound text shows
        /// "failed". On success two lines are appended: the status and the language text.
        /// SetLanguageEnglish and SetLanguageChinese call it afterwards to show what the device now
        /// reports.
        /// </summary>
        public async Task<bool> GetLanguage()
        {
            Language = await _sfcMaster.GetLanguage();
            // The literal "failed" is the only failure value; any other reply, including an empty
            // one, counts as success.
            if (Language == "failed")
            {
                Message = Message + System.Environment.NewLine + "Get language status failed";
                return false;
            }
            Message = Message + System.Environment.NewLine + "Get language status success";
            Message = Message + System.Environment.NewLine + "Language: " + Language;

            return true;
        }

        /// <summary>
        /// Returns the result of the write, not of the read-back. If the write succeeds but the
        /// following GetLanguage fails, true is still returned and the failure only shows in
        /// Message.
        /// </summary>
        public async Task<bool> SetLanguageEnglish()
        {
            bool ret = await _sfcMaster.SetLanguageEnglish();
            if (ret == true)
            {
                Message = Message + System.Environment.NewLine + "Set language English success";
                await GetLanguage(); // get back and show working language status
            }
            else
                Message = Message + System.Environment.NewLine + "Set language English failed";

            return ret;
        }

        /// <summary>
        /// Same flow as SetLanguageEnglish: the read-back runs only after a successful write, and
        /// the return value is the write result.
        /// </summary>
        public async Task<bool> SetLanguageChinese()
        {
            bool ret = await _sfcMaster.SetLanguageChinese();
            if (ret == true)
            {
                Message = Message + System.Environment.NewLine + "Set language Chinese success";
                await GetLanguage(); // get back and show working language status
            }
            else
                Message = Message + System.Environment.NewLine + "Set language Chinese failed";

            return ret;
        }

        /// <summary>
        /// Refreshes system, temperature and colour parameters from the device first, so the saved
        /// row matches what the device holds. The first failing read ends the method with false
        /// before any file is touched, leaving that read's failure line as the last message.
        /// </summary>
        public async Task<bool> ParaSaveAsCsv()
        {
            if(await GetSystemParameters() == false) return false;
            if (await GetTemperatureParameters() == false) return false;
            if (await GetBleachParameters() == false) return false;

            // One record combines the identity strings from the system properties, the MAC known
            // to the master, a local time string and the Para and Temp objects by reference.
            CsvSP210Para buff = new CsvSP210Para();
            buff.PN = this.SysProductNumber;
            buff.SN = this.SysSerial;
            buff.MAC = _sfcMaster.macAddress;
            // Format yields a sortable local time such as "yyyy-MM-dd HH:mm:ss" filled in, with
            // 24-hour hours.
            buff.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            buff.SysDeviceName = this.SysDeviceName;
            buff.SysHardVersion = this.SysHardVersion;
            buff.SysSoftVersion = this.SysSoftVersion;
            buff.Para = Para;
            buff.Temp = Temp;

            // The base helper's bool decides both the appended message and the value returned.
            bool rc = CsvSP210ParaSave(buff);
            if (rc == false)
            {
                Message = Message + System.Environment.NewLine + "Parameters save failed!";
                return rc;
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Parameters save success!";
            }

            return rc;
        }

        /// <summary>
        /// The device's reply string is logged verbatim inside "Factory Default …!".
        /// </summary>
        public async Task SetFactoryDefault()
        {
            string rc = await _sfcMaster.ParamLoadFactoryDefault();

            Message = Message + System.Environment.NewLine + "Factory Default " + rc + "!";
            // Only the exact reply "success" triggers a work-status read to refresh WorkStatus;
            // any other reply leaves the displayed state as it was.
            if (rc == "success")
            {
                await GetWorkStatus();
            }
        }

        /// <summary>
        /// Sends the current SysDeviceName as typed and does not read it back, so the property
        /// keeps the typed text even when the write fails. SetPN calls this before writing the
        /// product number and relies on its bool.
        /// </summary>
        public async Task<bool> SetSystemDeviceName()
        {
            bool rc = await _sfcMaster.SysSetDeviceName(SysDeviceName);
            if (rc)
            {
                Message = Message + System.Environment.NewLine + "Set device name success!";
                return true;
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Set device name failed!";
                return false;
            }
        }
        /// <summary>
        /// Returns no value, so its command is built with the non-generic CreateFromTask; the
        /// outcome appears only in Message.
        /// </summary>
        public async Task SetSystemSerial()
        {
            bool rc = await _sfcMaster.SysSetSerial(SysSerial);
            if (rc)
            {
                Message = Message + System.Environment.NewLine + "Set serial success!";
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Set serial failed!";
            }
        }
        /// <summary>
        /// Same pattern as SetSystemDeviceName for SysHardVersion: one write, one message, and the
        /// bool is returned for the command output.
        /// </summary>
        public async Task<bool> SetSystemHardversion()
        {
            bool rc = await _sfcMaster.SysSetHardversion(SysHardVersion);
            if (rc)
            {
                Message = Message + System.Environment.NewLine + "Set hardversion success!";
                return true;
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Set hardversion failed!";
                return false;
            }
        }
        /// <summary>
        /// Sends the current ScreenOffTime; the reply string X becomes the message "Set screen off
        /// time X!".
        /// </summary>
        public async Task SetSysScreenOffTime()
        {
            string rc = await _sfcMaster.SetScreenOffTimeAsync(ScreenOffTime);

            Message = Message + System.Environment.NewLine + "Set screen off time " + rc + "!";
        }
        /// <summary>
        /// Sends the current PowerOffTime. SetWorkStatus also calls this after it forces the value
        /// to 60 for a non-factory selection.
        /// </summary>
        public async Task SetSysPowerOffTime()
        {
            string rc = await _sfcMaster.SetPowerOffTimeAsync(PowerOffTime);

            Message = Message + System.Environment.NewLine + "Set power off time " + rc + "!";
        }

        /// <summary>
        /// PNIndex is the selected product entry. Values of 6 or more are refused before any
        /// dialog, and a Cancel answer ends with false without touching the device. Index 0 has the
        /// only write path: it sets the name, then the product number. Every other accepted index
        /// returns false after the dialog.
        /// </summary>
        public async Task<bool> SetPN()
        {
            uint PN = 0;

            // This check runs before the dialog, so an out-of-range selection gives no prompt at
            // all.
            if (PNIndex >= 6)
                return false;

            string text = "Reset device PN?";
            // Index 0 gets a specific prompt; every other index in range gets the generic reset
            // prompt.
            if (PNIndex == 0)
                text = "Set device as SP-210?";

            // Blocks until the user answers; only Cancel aborts here.
            if (MessageBox.Show(text, "Confirm Message", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
                return false;

            // The name and number are a fixed pair for this entry: the literal 50801 and "SP-210".
            if (PNIndex == 0)
            {
                PN = 50801;
                SysDeviceName = "SP-210";
                // The name is written first. A failed name write returns false before the product
                // number is sent, although SysDeviceName already shows "SP-210".
                if (await SetSystemDeviceName() == false)
                    return false;

                return await SetPNNumber(PN);
            }

            return false;
        }

        /// <summary>
        /// Writes one product number. On success it re-reads the system block, so SysProductNumber
        /// and the inherited ProductId show the stored value.
        /// </summary>
        public async Task<bool> SetPNNumber(uint PN)
        {
            bool rc = await _sfcMaster.SysSetProductNumber(PN);

            if (rc)
            {
                Message = Message + System.Environment.NewLine + "Set PN success!";
                // The result of this refresh is ignored; the write's success alone decides the
                // return value.
                await GetSystemParameters();
                return true;
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Set PN failed!";
                return false;
            }
        }


        private ReactiveCommand parSaveAsCsvCommand;
        public ReactiveCommand ParaSaveAsCsvCommand
        {
            get { return this.parSaveAsCsvCommand; }
            set
            {
                if (Object.Equals(this.parSaveAsCsvCommand, value))
                    return;

                this.parSaveAsCsvCommand = value;
                RaisePropertyChanged(nameof(ParaSaveAsCsvCommand));
            }
        }

        private ReactiveCommand sysSetSerialCommand;
        public ReactiveCommand SysSetSerialCommand
        {
            get { return this.sysSetSerialCommand; }
            set
            {
                if (Object.Equals(this.sysSetSerialCommand, value))
                    return;

                this.sysSetSerialCommand = value;
                RaisePropertyChanged(nameof(SysSetSerialCommand));
            }
        }
        private ReactiveCommand sysSetHardVersionCommand;
        public ReactiveCommand SysSetHardVersionCommand
        {
            get { return this.sysSetHardVersionCommand; }
            set
            {
                if (Object.Equals(this.sysSetHardVersionCommand, value))
                    return;

                this.sysSetHardVersionCommand = value;
                RaisePropertyChanged(nameof(SysSetHardVersionCommand));
            }
        }
        private ReactiveCommand sysSetDeviceNameCommand;
        public ReactiveCommand SysSetDeviceNameCommand
        {
            get { return this.sysSetDeviceNameCommand; }
            set
            {
                if (Object.Equals(this.sysSetDeviceNameCommand, value))
                    return;

                this.sysSetDeviceNameCommand = value;
                RaisePropertyChanged(nameof(SysSetDeviceNameCommand));
            }
        }

        private ReactiveCommand sysReadCommand;
        public ReactiveCommand SysReadCommand
        {
            get { return this.sysReadCommand; }
            set
            {
                if (Object.Equals(this.sysReadCommand, value))
                    return;

                this.sysReadCommand = value;
                RaisePropertyChanged(nameof(SysReadCommand));
            }
        }

        private ReactiveCommand sysFactoryDefaultCommand;
        public ReactiveCommand SysFactoryDefaultCommand
        {
            get { return this.sysFactoryDefaultCommand; }
            set
            {
                if (Object.Equals(this.sysFactoryDefaultCommand, value))
                    return;

                this.sysFactoryDefaultCommand = value;
                RaisePropertyChanged(nameof(SysFactoryDefaultCommand));
            }
        }

        private ReactiveCommand setPowerOffTimeCommand;
        public ReactiveCommand SetPowerOffTimeCommand
        {
            get { return this.setPowerOffTimeCommand; }
            set
            {
                if (Object.Equals(this.setPowerOffTimeCommand, value))
                    return;

                this.setPowerOffTimeCommand = value;
                RaisePropertyChanged(nameof(SetPowerOffTimeCommand));
            }
        }

        private ReactiveCommand setScreenOffTimeCommand;
        public ReactiveCommand SetScreenOffTimeCommand
        {
            get { return this.setScreenOffTimeCommand; }
            set
            {
                if (Object.Equals(this.setScreenOffTimeCommand, value))
                    return;

                this.setScreenOffTimeCommand = value;
                RaisePropertyChanged(nameof(SetScreenOffTimeCommand));
            }
        }

        private ReactiveCommand setPNCommand;
        public ReactiveCommand SetPNCommand
        {
            get { return this.setPNCommand; }
            set
            {
                if (Object.Equals(this.setPNCommand, value))
                    return;

                this.setPNCommand = value;
                RaisePropertyChanged(nameof(SetPNCommand));
            }
        }

        /// <summary>
        /// Raw LED channel codes exchanged with the device. GetLedIndexFromCh and GetLedChFromIndex
        /// map them to list positions in a different order: T365→0, S365→1, T420→2, S420→3.
        /// </summary>
        private const ushort ADC_CH_S365 = 3;
        private const ushort ADC_CH_S420 = 2;
        private const ushort ADC_CH_T420 = 0;
        private const ushort ADC_CH_T365 = 1;

        /// <summary>
        /// PGA gain codes 0–7. Each code equals its list position, which is why the PGA mapping
        /// methods pass values straight through.
        /// </summary>
        private const ushort PGA_GAIN_1 = 0;
        private const ushort PGA_GAIN_2 = 1;
        private const ushort PGA_GAIN_5 = 2;
        private const ushort PGA_GAIN_10 = 3;
        private const ushort PGA_GAIN_20 = 4;
        private const ushort PGA_GAIN_50 = 5;
        private const ushort PGA_GAIN_100 = 6;
        private const ushort PGA_GAIN_200 = 7;

        /// <summary>
        /// Running log shown to the user. Every operation in this class appends Environment.NewLine
        /// plus one line, so the text only grows, and each append raises one change notification.
        /// </summary>
        private String message;
        public String Message
        {
            get { return this.message; }
            set
            {
                if (String.Equals(this.message, value) == true)
                    return;

                this.message = value;
                RaisePropertyChanged(nameof(Message));
            }
        }
        /// <summary>
        /// Status words copied from the system block in GetSystemParameters. They are plain fields,
        /// so the view is not notified when they change.
        /// </summary>
        public ushort SysRunStatus = 0;
        public ushort SysCommStatus = 0;
        public ushort SysCalibStatus = 0;
        public ushort SysConfigStatus = 0;

        /// <summary>
        /// GetSystemParameters also feeds this value into the inherited ProductId through a cast.
        /// </summary>
        private uint sysProductNumber;
        public uint SysProductNumber
        {
            get { return this.sysProductNumber; }
            set
            {
                if (this.sysProductNumber == value)
                    return;

                this.sysProductNumber = value;
                RaisePropertyChanged(nameof(SysProductNumber));
            }
        }
        /// <summary>
        /// This string and the serial and version strings below are filled from fixed-size device
        /// char arrays cut at the first NUL. The name, serial and hard version can be written back
        /// through their Set methods.
        /// </summary>
        private String sysDeviceName;
        public String SysDeviceName
        {
            get { return this.sysDeviceName; }
            set
            {
                if (String.Equals(this.sysDeviceName, value) == true)
                    return;

                this.sysDeviceName = value;
                RaisePropertyChanged(nameof(SysDeviceName));
            }
        }
        private String sysSerial;
        public String SysSerial
        {
            get { return this.sysSerial; }
            set
            {
                if (String.Equals(this.sysSerial, value) == true)
                    return;

                this.sysSerial = value;
                RaisePropertyChanged(nameof(SysSerial));
            }
        }
        private String sysHardVersion;
        public String SysHardVersion
        {
            get { return this.sysHardVersion; }
            set
            {
                if (String.Equals(this.sysHardVersion, value) == true)
                    return;

                this.sysHardVersion = value;
                RaisePropertyChanged(nameof(SysHardVersion));
            }
        }
        private String sysSoftVersion;
        public String SysSoftVersion
        {
            get { return this.sysSoftVersion; }
            set
            {
                if (String.Equals(this.sysSoftVersion, value) == true)
                    return;

                this.sysSoftVersion = value;
                RaisePropertyChanged(nameof(SysSoftVersion));
            }
        }

        public ushort SysIsChemtreat = 0;

        /// <summary>
        /// Receives the reserved words of the system block. The copy loop runs over the device
        /// array's length, so that array must not exceed 7 entries or an IndexOutOfRangeException
        /// is thrown.
        /// </summary>
        public ushort[] SysRsv = new ushort[7];

        /// <summary>
        /// A read that returns 0 counts as failure, so a read never stores 0 here; a 0 can only
        /// come from the view.
        /// </summary>
        private ushort powerOffTime;
        public ushort PowerOffTime
        {
            get { return this.powerOffTime; }
            set
            {
                if (this.powerOffTime == value)
                    return;

                this.powerOffTime = value;
                RaisePropertyChanged(nameof(PowerOffTime));
            }
        }

        private ushort screenOffTime;
        public ushort ScreenOffTime
        {
            get { return this.screenOffTime; }
            set
            {
                if (this.screenOffTime == value)
                    return;

                this.screenOffTime = value;
                RaisePropertyChanged(nameof(ScreenOffTime));
            }
        }
        /// <summary>
        /// Selected entry for SetPN: 0 leads to a write, and 6 and above are refused.
        /// </summary>
        private int pnIndex;
        public int PNIndex
        {
            get { return this.pnIndex; }
            set
            {
                if (this.pnIndex == value)
                    return;

                this.pnIndex = value;
                RaisePropertyChanged(nameof(PNIndex));
            }
        }

        private int tableIndex;
        public int TableIndex
        {
            get { return this.tableIndex; }
            set
            {
                if (this.tableIndex == value)
                    return;

                this.tableIndex = value;
                RaisePropertyChanged(nameof(TableIndex));
            }
        }

        /// <summary>
        /// Holds either the raw reply of GetWorkStatus (including "failed") or a fixed label set by
        /// SetWorkStatus after a successful change.
        /// </summary>
        private String workStatus;
        public String WorkStatus
        {
            get { return this.workStatus; }
            set
            {
                if (String.Equals(this.workStatus, value) == true)
                    return;

                this.workStatus = value;
                RaisePropertyChanged(nameof(WorkStatus));
            }
        }

        private ReactiveCommand setWorkStatusCommand;
        public ReactiveCommand SetWorkStatusCommand
        {
            get { return this.setWorkStatusCommand; }
            set
            {
                if (Object.Equals(this.setWorkStatusCommand, value))
                    return;

                this.setWorkStatusCommand = value;
                RaisePropertyChanged(nameof(SetWorkStatusCommand));
            }
        }

        private ReactiveCommand getWorkStatusCommand;
        public ReactiveCommand GetWorkStatusCommand
        {
            get { return this.getWorkStatusCommand; }
            set
            {
                if (Object.Equals(this.getWorkStatusCommand, value))
                    return;

                this.getWorkStatusCommand = value;
                RaisePropertyChanged(nameof(GetWorkStatusCommand));
            }
        }


        /// <summary>
        /// Takes the master exposed by the base and wires the commands. Methods with a bool result
        /// use CreateFromTask&lt;bool&gt;, so the value becomes the command output. Methods
        /// returning plain Task use the non-generic overload. The two synchronous methods use
        /// Create.
        /// </summary>
        public SP210FactoryViewModel(ModbusRtuDevice device, ProductId id)
            : base("Factory", device, id)
        {
            _sfcMaster = ModbusRtuMaster as SP700ModbusRtuMaster;

            // Here the type argument is the command parameter: the string the view passes, for
            // example "factory", goes straight to SetWorkStatus.
            SetWorkStatusCommand = ReactiveCommand.CreateFromTask<string>(SetWorkStatus);
            GetWorkStatusCommand = ReactiveCommand.CreateFromTask<bool>(GetWorkStatus);
            ReadLanguageCommand = ReactiveCommand.CreateFromTask<bool>(GetLanguage);
            SetEnglishCommand = ReactiveCommand.CreateFromTask<bool>(SetLanguageEnglish);
            SetChineseCommand = ReactiveCommand.CreateFromTask<bool>(SetLanguageChinese);
            ParaSaveAsCsvCommand = ReactiveCommand.CreateFromTask<bool>(ParaSaveAsCsv);

            SysReadCommand = ReactiveCommand.CreateFromTask<bool>(GetSystemParameters);
            SysSetSerialCommand = ReactiveCommand.CreateFromTask(SetSystemSerial);
            SysSetHardVersionCommand = ReactiveCommand.CreateFromTask<bool>(SetSystemHardversion);
            SysSetDeviceNameCommand = ReactiveCommand.CreateFromTask<bool>(SetSystemDeviceName);
            SetPowerOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysPowerOffTime);
            SetScreenOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysScreenOffTime);
            SysFactoryDefaultCommand = ReactiveCommand.CreateFromTask(SetFactoryDefault);
            SetPNCommand = ReactiveCommand.CreateFromTask<bool>(SetPN);


            // The colour-parameter read and write commands both yield the bool of their method.
            GetBleachParaCommand = ReactiveCommand.CreateFromTask<bool>(GetBleachParameters);
            SetBleachParaCommand = ReactiveCommand.CreateFromTask<bool>(SetBleachParameters);

            TemperatureReadCommand = ReactiveCommand.CreateFromTask<bool>(GetTemperatureParameters);
            TemperatureWriteCommand = ReactiveCommand.CreateFromTask(SetTemperatureParameters);
            // The string parameter picks which calibration slot ReadTemperature fills: "1" or "2".
            TemperatureCalCommand = ReactiveCommand.CreateFromTask<string>(ReadTemperature);
            // TemperatureCaculate and TemperatureSaveInfo are synchronous, so
            // ReactiveCommand.Create wraps them directly.
            TemperatureCalCaculateCommand = ReactiveCommand.Create(TemperatureCaculate);
            TemperatureCalResultWriteCommand = ReactiveCommand.CreateFromTask(TemperatureCalResultWrite);
            TemperatureCalSaveInfoCommand = ReactiveCommand.Create(TemperatureSaveInfo);
        }

        /// <summary>
        /// async void, so the caller gets control back at the first await and cannot observe
        /// errors. Work status, system parameters and temperature parameters are read in that
        /// order, and each read runs only if the previous one succeeded.
        /// </summary>
        public async void OnLoaded()
        {
            if (_loaded == false)
            {
                bool rc = await GetWorkStatus();
                if (rc == true)
                {
                    rc = await GetSystemParameters();
                }

                if (rc == true)
                {
                    rc = await GetTemperatureParameters();
                }

                if (rc == true)
                {
                    // The bleach and language results are not assigned to rc, so their failure
                    // does not keep _loaded false; only the first three reads decide whether
                    // loading is repeated.
                    await GetBleachParameters();
                }

                if (rc == true)
                {
                    await GetLanguage();
                }

                // The reads are skipped entirely on later calls once this flag is set, even after
                // the device changes.
                if (rc == true)
                {
                    // Everything is successful! No need to do it again!
                    _loaded = true;
                }
            }
        }

        /// <summary>
        /// The selection string goes to the device as given, and the reply is logged.
        /// </summary>
        public async Task SetWorkStatus(string selection)
        {
            if (_sfcMaster == null)
                return;

            string result = await _sfcMaster.SetWorkStatus(selection);
            Message = Message + System.Environment.NewLine + "Set " + selection + "work status " + result;
            // WorkStatus changes only when the reply is exactly "OK!".
            if (result == "OK!")
            {
                // Only the exact string "factory" selects the factory label; every other selection
                // is treated as user mode.
                if (selection == "factory")
                {
                    WorkStatus = "Factory work status!";
                }
                else
                {
                    WorkStatus = "User work status!";

                    // User mode also forces a power-off time of 60 and writes it. If the property
                    // already holds 60, the setter raises no notification but the write still
                    // happens.
                    PowerOffTime = 60;
                    await SetSysPowerOffTime();
                }
            }


        }

        /// <summary>
        /// Stores and logs the reply before checking it, so "failed" appears in WorkStatus too; any
        /// other reply is a success. OnLoaded and SetFactoryDefault depend on the bool.
        /// </summary>
        public async Task<bool> GetWorkStatus()
        {
            if (_sfcMaster == null)
                return false;

            string result = await _sfcMaster.GetWorkStatus();
            WorkStatus = result;
            Message = Message + System.Environment.NewLine + "Work status: " + result;
            if (result == "failed")
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// A null block means the read failed, and every property is left unchanged. On success rc
        /// becomes true before the timeout reads, so failures of those extra reads show only in
        /// Message and do not change the result.
        /// </summary>
        public async Task<bool> GetSystemParameters()
        {
            if (_sfcMaster == null)
                return false;

            bool rc = false;

            SysParameter para;

            para = await _sfcMaster.GetSystemParametersAsync();
            if (para == null)
            {
                Message = Message + System.Environment.NewLine + "Read system parameter failed!";
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Read system parameter success!";
                SysRunStatus = para.RunStatus;

                SysCommStatus = para.CommStatus;

                SysCalibStatus = para.CalibStatus;

                SysConfigStatus = para.ConfigStatus;


                // The number goes through int into the ProductId enum; an enum cast does not check
                // that the value names a member, so 50801 becomes ProductId 50801 whether or not
                // that member exists.
                SysProductNumber = para.ProductNumber;
                int ProductNumber = (int)SysProductNumber;
                ProductId = (ProductId)ProductNumber;

                // Device strings arrive NUL-padded. Text from the first '\0' on is cut, so
                // {'A','B','\0','X'} becomes "AB", and an array with no NUL is kept whole. The
                // same step repeats for serial, hard version and soft version.
                SysDeviceName = new string(para.DeviceName);
                int ind = SysDeviceName.IndexOf('\0');
                if (ind != -1)
                    SysDeviceName = SysDeviceName.Substring(0, ind);

                SysSerial = new string(para.Serial);
                ind = SysSerial.IndexOf('\0');
                if (ind != -1)
                    SysSerial = SysSerial.Substring(0, ind);

                SysHardVersion = new string(para.HardVersion);
                ind = SysHardVersion.IndexOf('\0');
                if (ind != -1)
                    SysHardVersion = SysHardVersion.Substring(0, ind);

                SysSoftVersion = new string(para.SoftVersion);
                ind = SysSoftVersion.IndexOf('\0');
                if (ind != -1)
                    SysSoftVersion = SysSoftVersion.Substring(0, ind);

                // Copies element by element into the existing SysRsv array instead of replacing
                // it.
                for (int i = 0; i < para.Rsv.Length; i++)
                    SysRsv[i] = para.Rsv[i];

                rc = true;

                // The timeout reads use 0 as the failure value. Screen-off time is read only after
                // power-off time succeeds, and a failed screen-off read leaves ScreenOffTime as it
                // was and adds no message.
                ushort ushort_buff;
                ushort_buff = await _sfcMaster.GetPowerOffTimeAsync();
                if (ushort_buff != 0)
                {
                    PowerOffTime = ushort_buff;
                    Message = Message + System.Environment.NewLine + "Read power off time success!";

                    ushort_buff = await _sfcMaster.GetScreenOffTimeAsync();
                    if (ushort_buff != 0)
                    {
                        ScreenOffTime = ushort_buff;
                        Message = Message + System.Environment.NewLine + "Read screen off time success!";

                        ushort_buff = await _sfcMaster.GetScreenOffTimeAsync();
                    }
                }
                else
                {
                    Message = Message + System.Environment.NewLine + "Read power off time failed!";
                }
            }

            return rc;
        }

        /// <summary>
        /// Maps a device channel code to its list position. Any code outside 0–3 falls to the
        /// default and shows as position 0. Example: S420 (code 2) gives 3, and
        /// GetLedChFromIndex(3) gives 2 back, so codes 0–3 round-trip.
        /// </summary>
        public int GetLedIndexFromCh(ushort LedCh)
        {
            switch (LedCh)
            {
                case ADC_CH_T420:
                    return 2;
                case ADC_CH_S420:
                    return 3;
                case ADC_CH_S365:
                    return 1;
                case ADC_CH_T365:
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Inverse of GetLedIndexFromCh: positions 1, 2 and 3 give codes 3, 0 and 2, and any other
        /// position, negative ones included, gives code 1.
        /// </summary>
        public ushort GetLedChFromIndex(int Index)
        {
            switch (Index)
            {
                case 1:
                    return ADC_CH_S365;
                case 2:
                    return ADC_CH_T420;
                case 3:
                    return ADC_CH_S420;
                case 0:
                default:
                    return ADC_CH_T365;
            }
        }

        /// <summary>
        /// Identity for 0–6; every code of 7 or above is shown as position 7, so 9 gives 7.
        /// </summary>
        public int GetIndexFromPGA(ushort PGA)
        {
            switch (PGA)
            {
                case 0:
                    return 0;
                case 1:
                    return 1;
                case 2:
                    return 2;
                case 3:
                    return 3;
                case 4:
                    return 4;
                case 5:
                    return 5;
                case 6:
                    return 6;
                case 7:
                default:
                    return 7;
            }
        }

        /// <summary>
        /// Positions 0–6 pass through; anything else, including a negative position, becomes gain
        /// code 7.
        /// </summary>
        public ushort GetPGAFromIndex(int Index)
        {
            switch (Index)
            {
                case 0:
                    return 0;
                case 1:
                    return 1;
                case 2:
                    return 2;
                case 3:
                    return 3;
                case 4:
                    return 4;
                case 5:
                    return 5;
                case 6:
                    return 6;
                case 7:
                default:
                    return 7;
            }
        }

        private ReactiveCommand getBleachParaCommand;
        public ReactiveCommand GetBleachParaCommand
        {
            get { return this.getBleachParaCommand; }
            set
            {
                if (Object.Equals(this.getBleachParaCommand, value))
                    return;

                this.getBleachParaCommand = value;
                RaisePropertyChanged(nameof(GetBleachParaCommand));
            }
        }

        private ReactiveCommand setBleachParaCommand;
        public ReactiveCommand SetBleachParaCommand
        {
            get { return this.setBleachParaCommand; }
            set
            {
                if (Object.Equals(this.setBleachParaCommand, value))
                    return;

                this.setBleachParaCommand = value;
                RaisePropertyChanged(nameof(SetBleachParaCommand));
            }
        }

        /// <summary>
        /// CT365, CS365, CT420 and CS420 mirror the Para fields of the same names one to one in
        /// both directions.
        /// </summary>
        private ushort ct365;
        public ushort CT365
        {
            get { return this.ct365; }
            set
            {
                if (this.ct365 == value)
                    return;

                this.ct365 = value;
                RaisePropertyChanged(nameof(CT365));
            }
        }

        private ushort cs365;
        public ushort CS365
        {
            get { return this.cs365; }
            set
            {
                if (this.cs365 == value)
                    return;

                this.cs365 = value;
                RaisePropertyChanged(nameof(CS365));
            }
        }

        private ushort ct420;
        public ushort CT420
        {
            get { return this.ct420; }
            set
            {
                if (this.ct420 == value)
                    return;

                this.ct420 = value;
                RaisePropertyChanged(nameof(CT420));
            }
        }

        private ushort cs420;
        public ushort CS420
        {
            get { return this.cs420; }
            set
            {
                if (this.cs420 == value)
                    return;

                this.cs420 = value;
                RaisePropertyChanged(nameof(CS420));
            }
        }

        /// <summary>
        /// The raw code is kept beside its list position. GetBleachParameters sets both, while
        /// SetBleachParameters recomputes the code from the position, so the position is the value
        /// that counts when writing. HighLedCh below works the same way.
        /// </summary>
        public ushort LowLedCh;
        private int lowLedChIndex;
        public int LowLedChIndex
        {
            get { return this.lowLedChIndex; }
            set
            {
                if (this.lowLedChIndex == value)
                    return;

                this.lowLedChIndex = value;
                RaisePropertyChanged(nameof(LowLedChIndex));
            }
        }

        public ushort HighLedCh;
        private int highLedChIndex;
        public int HighLedChIndex
        {
            get { return this.highLedChIndex; }
            set
            {
                if (this.highLedChIndex == value)
                    return;

                this.highLedChIndex = value;
                RaisePropertyChanged(nameof(HighLedChIndex));
            }
        }

        /// <summary>
        /// Raw gain code beside its list position, with the same read and write rule as the LED
        /// channel; HighPGA matches.
        /// </summary>
        public ushort LowPGA;
        private int lowPGAIndex;
        public int LowPGAIndex
        {
            get { return this.lowPGAIndex; }
            set
            {
                if (this.lowPGAIndex == value)
                    return;

                this.lowPGAIndex = value;
                RaisePropertyChanged(nameof(LowPGAIndex));
            }
        }

        public ushort HighPGA;
        private int highPGAIndex;
        public int HighPGAIndex
        {
            get { return this.highPGAIndex; }
            set
            {
                if (this.highPGAIndex == value)
                    return;

                this.highPGAIndex = value;
                RaisePropertyChanged(nameof(HighPGAIndex));
            }
        }

        /// <summary>
        /// From here on, each float and ushort property mirrors the Para field of the same name. A
        /// float setter compares with ==, so NaN never equals the stored value and always raises a
        /// notification.
        /// </summary>
        private float min;
        public float Min
        {
            get { return this.min; }
            set
            {
                if (this.min == value)
                    return;

                this.min = value;
                RaisePropertyChanged(nameof(Min));
            }
        }

        private float max;
        public float Max
        {
            get { return this.max; }
            set
            {
                if (this.max == value)
                    return;

                this.max = value;
                RaisePropertyChanged(nameof(Max));
            }
        }

        private float defLowDP1;
        public float DefLowDP1
        {
            get { return this.defLowDP1; }
            set
            {
                if (this.defLowDP1 == value)
                    return;

                this.defLowDP1 = value;
                RaisePropertyChanged(nameof(DefLowDP1));
            }
        }

        private float defLowDP2;
        public float DefLowDP2
        {
            get { return this.defLowDP2; }
            set
            {
                if (this.defLowDP2 == value)
                    return;

                this.defLowDP2 = value;
                RaisePropertyChanged(nameof(DefLowDP2));
            }
        }

        private float defHighDP1;
        public float DefHighDP1
        {
            get { return this.defHighDP1; }
            set
            {
                if (this.defHighDP1 == value)
                    return;

                this.defHighDP1 = value;
                RaisePropertyChanged(nameof(DefHighDP1));
            }
        }

        private float defHighDP2;
        public float DefHighDP2
        {
            get { return this.defHighDP2; }
            set
            {
                if (this.defHighDP2 == value)
                    return;

                this.defHighDP2 = value;
                RaisePropertyChanged(nameof(DefHighDP2));
            }
        }

        private float switchAbsLimit;
        public float SwitchAbsLimit
        {
            get { return this.switchAbsLimit; }
            set
            {
                if (this.switchAbsLimit == value)
                    return;

                this.switchAbsLimit = value;
                RaisePropertyChanged(nameof(SwitchAbsLimit));
            }
        }

        private float lowDP1;
        public float LowDP1
        {
            get { return this.lowDP1; }
            set
            {
                if (this.lowDP1 == value)
                    return;

                this.lowDP1 = value;
                RaisePropertyChanged(nameof(LowDP1));
            }
        }

        private float lowDP2;
        public float LowDP2
        {
            get { return this.lowDP2; }
            set
            {
                if (this.lowDP2 == value)
                    return;

                this.lowDP2 = value;
                RaisePropertyChanged(nameof(LowDP2));
            }
        }

        private float highDP1;
        public float HighDP1
        {
            get { return this.highDP1; }
            set
            {
                if (this.highDP1 == value)
                    return;

                this.highDP1 = value;
                RaisePropertyChanged(nameof(HighDP1));
            }
        }

        private float highDP2;
        public float HighDP2
        {
            get { return this.highDP2; }
            set
            {
                if (this.highDP2 == value)
                    return;

                this.highDP2 = value;
                RaisePropertyChanged(nameof(HighDP2));
            }
        }

        /// <summary>
        /// Calibration inputs for the low and high paths: zero readings, solution readings with
        /// their absorbances, and a temperature. They are stored and sent back as they stand; this
        /// class does no calculation on them.
        /// </summary>
        private ushort lowCalDIZeroAD;
        public ushort LowCalDIZeroAD
        {
            get { return this.lowCalDIZeroAD; }
            set
            {
                if (this.lowCalDIZeroAD == value)
                    return;

                this.lowCalDIZeroAD = value;
                RaisePropertyChanged(nameof(LowCalDIZeroAD));
            }
        }

        private ushort highCalDIZeroAD;
        public ushort HighCalDIZeroAD
        {
            get { return this.highCalDIZeroAD; }
            set
            {
                if (this.highCalDIZeroAD == value)
                    return;

                this.highCalDIZeroAD = value;
                RaisePropertyChanged(nameof(HighCalDIZeroAD));
            }
        }

        private ushort lowCalSolution1AD;
        public ushort LowCalSolution1AD
        {
            get { return this.lowCalSolution1AD; }
            set
            {
                if (this.lowCalSolution1AD == value)
                    return;

                this.lowCalSolution1AD = value;
                RaisePropertyChanged(nameof(LowCalSolution1AD));
            }
        }

        private float lowCalSolution1Absb;
        public float LowCalSolution1Absb
        {
            get { return this.lowCalSolution1Absb; }
            set
            {
                if (this.lowCalSolution1Absb == value)
                    return;

                this.lowCalSolution1Absb = value;
                RaisePropertyChanged(nameof(LowCalSolution1Absb));
            }
        }

        private float lowCalTemperatureC;
        public float LowCalTemperatureC
        {
            get { return this.lowCalTemperatureC; }
            set
            {
                if (this.lowCalTemperatureC == value)
                    return;

                this.lowCalTemperatureC = value;
                RaisePropertyChanged(nameof(LowCalTemperatureC));
            }
        }

        private ushort highCalSolution1AD;
        public ushort HighCalSolution1AD
        {
            get { return this.highCalSolution1AD; }
            set
            {
                if (this.highCalSolution1AD == value)
                    return;

                this.highCalSolution1AD = value;
                RaisePropertyChanged(nameof(HighCalSolution1AD));
            }
        }

        private float highCalSolution1Absb;
        public float HighCalSolution1Absb
        {
            get { return this.highCalSolution1Absb; }
            set
            {
                if (this.highCalSolution1Absb == value)
                    return;

                this.highCalSolution1Absb = value;
                RaisePropertyChanged(nameof(HighCalSolution1Absb));
            }
        }

        private ushort highCalSolution2AD;
        public ushort HighCalSolution2AD
        {
            get { return this.highCalSolution2AD; }
            set
            {
                if (this.highCalSolution2AD == value)
                    return;

                this.highCalSolution2AD = value;
                RaisePropertyChanged(nameof(HighCalSolution2AD));
            }
        }

        private float highCalSolution2Absb;
        public float HighCalSolution2Absb
        {
            get { return this.highCalSolution2Absb; }
            set
            {
                if (this.highCalSolution2Absb == value)
                    return;

                this.highCalSolution2Absb = value;
                RaisePropertyChanged(nameof(HighCalSolution2Absb));
            }
        }

        private float highCalTemperatureC;
        public float HighCalTemperatureC
        {
            get { return this.highCalTemperatureC; }
            set
            {
                if (this.highCalTemperatureC == value)
                    return;

                this.highCalTemperatureC = value;
                RaisePropertyChanged(nameof(HighCalTemperatureC));
            }
        }

        /// <summary>
        /// Last measurement values from the same block. SetBleachParameters sends them back too,
        /// with whatever was last read or edited.
        /// </summary>
        private ushort lowMeasureZeroAd;
        public ushort LowMeasureZeroAd
        {
            get { return this.lowMeasureZeroAd; }
            set
            {
                if (this.lowMeasureZeroAd == value)
                    return;

                this.lowMeasureZeroAd = value;
                RaisePropertyChanged(nameof(LowMeasureZeroAd));
            }
        }

        private ushort lowMeasureReadAd;
        public ushort LowMeasureReadAd
        {
            get { return this.lowMeasureReadAd; }
            set
            {
                if (this.lowMeasureReadAd == value)
                    return;

                this.lowMeasureReadAd = value;
                RaisePropertyChanged(nameof(LowMeasureReadAd));
            }
        }

        private float lowMeasureAbsb;
        public float LowMeasureAbsb
        {
            get { return this.lowMeasureAbsb; }
            set
            {
                if (this.lowMeasureAbsb == value)
                    return;

                this.lowMeasureAbsb = value;
                RaisePropertyChanged(nameof(LowMeasureAbsb));
            }
        }

        private float lowMeasureTemperatureC;
        public float LowMeasureTemperatureC
        {
            get { return this.lowMeasureTemperatureC; }
            set
            {
                if (this.lowMeasureTemperatureC == value)
                    return;

                this.lowMeasureTemperatureC = value;
                RaisePropertyChanged(nameof(LowMeasureTemperatureC));
            }
        }

        private ushort highMeasureZeroAd;
        public ushort HighMeasureZeroAd
        {
            get { return this.highMeasureZeroAd; }
            set
            {
                if (this.highMeasureZeroAd == value)
                    return;

                this.highMeasureZeroAd = value;
                RaisePropertyChanged(nameof(HighMeasureZeroAd));
            }
        }

        private ushort highMeasureReadAd;
        public ushort HighMeasureReadAd
        {
            get { return this.highMeasureReadAd; }
            set
            {
                if (this.highMeasureReadAd == value)
                    return;

                this.highMeasureReadAd = value;
                RaisePropertyChanged(nameof(HighMeasureReadAd));
            }
        }

        private float highMeasureAbsb;
        public float HighMeasureAbsb
        {
            get { return this.highMeasureAbsb; }
            set
            {
                if (this.highMeasureAbsb == value)
                    return;

                this.highMeasureAbsb = value;
                RaisePropertyChanged(nameof(HighMeasureAbsb));
            }
        }

        private float highMeasureTemperatureC;
        public float HighMeasureTemperatureC
        {
            get { return this.highMeasureTemperatureC; }
            set
            {
                if (this.highMeasureTemperatureC == value)
                    return;

                this.highMeasureTemperatureC = value;
                RaisePropertyChanged(nameof(HighMeasureTemperatureC));
            }
        }

        /// <summary>
        /// On success Para is replaced by the returned object and every property is refreshed from
        /// it, with LED channel and PGA codes turned into list positions. On null nothing changes
        /// and false is returned.
        /// </summary>
        public async Task<bool> GetBleachParameters()
        {
            if (_sfcMaster == null)
                return false;

            bool rc = false;

            var para = await _sfcMaster.SP210GetColorPara();
            
            if (para == null)
            {
                Message = Message + System.Environment.NewLine + "Read bleach parameter failed!";
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Read bleach parameter success!";
                // Replacing the reference here means later writes and CSV saves use the device's
                // last returned object.
                Para = para;

                CT365 = Para.CT365;
                CS365 = Para.CS365;
                CT420 = Para.CT420;
                CS420 = Para.CS420;

                LowLedCh = Para.LowLedCh;
                // The list position is derived from the raw code just stored; unknown codes land
                // on the default positions described in the mapping methods.
                LowLedChIndex = GetLedIndexFromCh(LowLedCh);
                HighLedCh = Para.HighLedCh;
                HighLedChIndex = GetLedIndexFromCh(HighLedCh);
                LowPGA = Para.LowPGA;
                LowPGAIndex = GetIndexFromPGA(LowPGA);
                HighPGA = Para.HighPGA;
                HighPGAIndex = GetIndexFromPGA(HighPGA);
                Min = Para.Min;
                Max = Para.Max;

                DefLowDP1 = Para.DefLowDP1;
                DefLowDP2 = Para.DefLowDP2;
                DefHighDP1 = Para.DefHighDP1;
                DefHighDP2 = Para.DefHighDP2;
                SwitchAbsLimit = Para.SwitchAbsLimit;
                LowDP1 = Para.LowDP1;
                LowDP2 = Para.LowDP2;
                HighDP1 = Para.HighDP1;
                HighDP2 = Para.HighDP2;

                LowCalDIZeroAD = Para.LowCalDIZeroAD;
                HighCalDIZeroAD = Para.HighCalDIZeroAD;
                LowCalSolution1AD = Para.LowCalSolution1AD;
                LowCalSolution1Absb = Para.LowCalSolution1Absb;
                LowCalTemperatureC = Para.LowCalTemperatureC;
                HighCalSolution1AD = Para.HighCalSolution1AD;
                HighCalSolution1Absb = Para.HighCalSolution1Absb;
                HighCalSolution2AD = Para.HighCalSolution2AD;
                HighCalSolution2Absb = Para.HighCalSolution2Absb;
                HighCalTemperatureC = Para.HighCalTemperatureC;

                LowMeasureZeroAd = Para.LowMeasureZeroAd;
                LowMeasureReadAd = Para.LowMeasureReadAd;
                LowMeasureAbsb = Para.LowMeasureAbsb;
                LowMeasureTemperatureC = Para.LowMeasureTemperatureC;
                HighMeasureZeroAd = Para.HighMeasureZeroAd;
                HighMeasureReadAd = Para.HighMeasureReadAd;
                HighMeasureAbsb = Para.HighMeasureAbsb;
                HighMeasureTemperatureC = Para.HighMeasureTemperatureC;

                rc = true;
            }

            return rc;
        }

        /// <summary>
        /// Copies every property into the existing Para and sends the whole block in one call. It
        /// does not read back afterwards, so the view keeps the sent values even when the device
        /// stores different ones.
        /// </summary>
        public async Task<bool> SetBleachParameters()
        {
            if (_sfcMaster == null)
                return false;

            Para.CT365 = CT365;
            Para.CS365 = CS365;
            Para.CT420 = CT420;
            Para.CS420 = CS420;

            // The position is converted back to a device code, and the raw field is updated as
            // well so it matches what is sent.
            LowLedCh = GetLedChFromIndex(LowLedChIndex);
            Para.LowLedCh = LowLedCh;
            HighLedCh = GetLedChFromIndex(HighLedChIndex);
            Para.HighLedCh = HighLedCh;
            LowPGA = GetPGAFromIndex(LowPGAIndex);
            Para.LowPGA = LowPGA;
            HighPGA = GetPGAFromIndex(HighPGAIndex);
            Para.HighPGA = HighPGA;
            Para.Min = Min;
            Para.Max = Max;

            Para.DefLowDP1 = DefLowDP1;
            Para.DefLowDP2 = DefLowDP2;
            Para.DefHighDP1 = DefHighDP1;
            Para.DefHighDP2 = DefHighDP2;
            Para.SwitchAbsLimit = SwitchAbsLimit;
            Para.LowDP1 = LowDP1;
            Para.LowDP2 = LowDP2;
            Para.HighDP1 = HighDP1;
            Para.HighDP2 = HighDP2;

            Para.LowCalDIZeroAD = LowCalDIZeroAD;
            Para.HighCalDIZeroAD= HighCalDIZeroAD;
            Para.LowCalSolution1AD = LowCalSolution1AD;
            Para.LowCalSolution1Absb = LowCalSolution1Absb;
            Para.LowCalTemperatureC = LowCalTemperatureC;
            Para.HighCalSolution1AD = HighCalSolution1AD;
            Para.HighCalSolution1Absb = HighCalSolution1Absb;
            Para.HighCalSolution2AD = HighCalSolution2AD;
            Para.HighCalSolution2Absb = HighCalSolution2Absb;
            Para.HighCalTemperatureC = HighCalTemperatureC;

            Para.LowMeasureZeroAd = LowMeasureZeroAd;
            Para.LowMeasureReadAd = LowMeasureReadAd;
            Para.LowMeasureAbsb = LowMeasureAbsb;
            Para.LowMeasureTemperatureC = LowMeasureTemperatureC;
            Para.HighMeasureZeroAd = HighMeasureZeroAd;
            Para.HighMeasureReadAd = HighMeasureReadAd;
            Para.HighMeasureAbsb = HighMeasureAbsb;
            Para.HighMeasureTemperatureC = HighMeasureTemperatureC;

            // The device's bool decides the message and the return value.
            bool rc = await _sfcMaster.SP210SetColorPara(Para);
            if (rc == false)
            {
                Message = Message + System.Environment.NewLine + "Set bleach parameter failed!";
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Set bleach parameter success!";
            }

            return rc;
        }

        /// <summary>
        /// On success replaces Temp and fills the view fields. Returns false only when the master
        /// is missing or the read gives null.
        /// </summary>
        public async Task<bool> GetTemperatureParameters()
        {
            if (_sfcMaster == null)
                return false;

            var temp = await _sfcMaster.GetTemperatureParameters();

            if (temp == null)
            {
                Message = Message + System.Environment.NewLine + "Read temperature parameter failed!";
                return false;
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Read temperature parameter success!";
                Temp = temp;
                // Each of these view fields mirrors the Temp field read just above;
                // SetTemperatureParameters copies them back in the same order.
                TemperatureTempK = Temp.TempK;

                TemperatureTempB = Temp.TempB;

                TemperatureRx = Temp.TempRx;

                TemperatureR0 = Temp.R0;

                TemperatureRtda = Temp.RtdA;

                // Device units start at 1 and the view's list at 0, so Unit 1 shows as 0 and Unit
                // 2 as 1. A device value of 0 wraps to 65535 in the default unchecked ushort cast.
                TemperatureUnit = (ushort)(Temp.Unit - 1);

                TemperatureFactor = Temp.Factor;

                // Copies TemperatureRsv.Length (16) bytes, so Temp.Rsv must hold at least 16
                // entries.
                for (int i = 0; i < TemperatureRsv.Length; i++)
                    TemperatureRsv[i] = Temp.Rsv[i];
            }

            return true;
        }

        /// <summary>
        /// Copies the view fields into the shared Temp and sends it. It returns no bool; the reply
        /// string is appended to the log as given.
        /// </summary>
        public async Task SetTemperatureParameters()
        {
            Temp.TempK = TemperatureTempK;
            Temp.TempB = TemperatureTempB;
            Temp.TempRx = TemperatureRx;
            Temp.R0 = TemperatureR0;
            Temp.RtdA = TemperatureRtda;
            // Reverses the read shift: list position 0 is sent as unit 1.
            Temp.Unit = (ushort)(TemperatureUnit + 1);
            Temp.Factor = TemperatureFactor;

            // Iterates Temp.Rsv.Length while reading TemperatureRsv, so Temp.Rsv must not be
            // longer than 16.
            for (int i = 0; i < Temp.Rsv.Length; i++)
                Temp.Rsv[i] = TemperatureRsv[i];

            string result = await _sfcMaster.SetTemperatureParameter(Temp);
            Message = Message + System.Environment.NewLine + "Write temperature parameters " + result;
        }

        /// <summary>
        /// TemperatureTempK, TempB, Rx, R0, Rtda and Factor mirror the Temp fields one to one; only
        /// Unit is shifted.
        /// </summary>
        private float temperatureTempK;
        public float TemperatureTempK
        {
            get { return this.temperatureTempK; }
            set
            {
                if (this.temperatureTempK == value)
                    return;

                this.temperatureTempK = value;
                RaisePropertyChanged(nameof(TemperatureTempK));
            }
        }

        private float temperatureTempB;
        public float TemperatureTempB
        {
            get { return this.temperatureTempB; }
            set
            {
                if (this.temperatureTempB == value)
                    return;

                this.temperatureTempB = value;
                RaisePropertyChanged(nameof(TemperatureTempB));
            }
        }

        private float temperatureRx;
        public float TemperatureRx
        {
            get { return this.temperatureRx; }
            set
            {
                if (this.temperatureRx == value)
                    return;

                this.temperatureRx = value;
                RaisePropertyChanged(nameof(TemperatureRx));
            }
        }

        private float temperatureR0;
        public float TemperatureR0
        {
            get { return this.temperatureR0; }
            set
            {
                if (this.temperatureR0 == value)
                    return;

                this.temperatureR0 = value;
                RaisePropertyChanged(nameof(TemperatureR0));
            }
        }

        private float temperatureRtda;
        public float TemperatureRtda
        {
            get { return this.temperatureRtda; }
            set
            {
                if (this.temperatureRtda == value)
                    return;

                this.temperatureRtda = value;
                RaisePropertyChanged(nameof(TemperatureRtda));
            }
        }

        private ushort temperatureUnit;
        public ushort TemperatureUnit
        {
            get { return this.temperatureUnit; }
            set
            {
                if (this.temperatureUnit == value)
                    return;

                this.temperatureUnit = value;
                RaisePropertyChanged(nameof(TemperatureUnit));
            }
        }

        private float temperatureFactor;
        public float TemperatureFactor
        {
            get { return this.temperatureFactor; }
            set
            {
                if (this.temperatureFactor == value)
                    return;

                this.temperatureFactor = value;
                RaisePropertyChanged(nameof(TemperatureFactor));
            }
        }

        /// <summary>
        /// Plain array without notification that carries the reserved bytes from a read to the next
        /// write.
        /// </summary>
        public byte[] TemperatureRsv = new byte[16];

        private ReactiveCommand temperatureReadCommand;
        public ReactiveCommand TemperatureReadCommand
        {
            get { return this.temperatureReadCommand; }
            set
            {
                if (Object.Equals(this.temperatureReadCommand, value))
                    return;

                this.temperatureReadCommand = value;
                RaisePropertyChanged(nameof(TemperatureReadCommand));
            }
        }

        private ReactiveCommand temperatureWriteCommand;
        public ReactiveCommand TemperatureWriteCommand
        {
            get { return this.temperatureWriteCommand; }
            set
            {
                if (Object.Equals(this.temperatureWriteCommand, value))
                    return;

                this.temperatureWriteCommand = value;
                RaisePropertyChanged(nameof(TemperatureWriteCommand));
            }
        }

        /// <summary>
        /// The selector is parsed first, so a non-numeric parameter throws FormatException even
        /// when no master exists. ret[0] is logged as R. Selector 1 stores it as TemperatureCalR0,
        /// selector 2 as TemperatureCalR1, and any other number only logs it.
        /// </summary>
        public async Task ReadTemperature(string r)
        {
            int sel = Int32.Parse(r);

            if (_sfcMaster == null)
                return;

            // A null array means the read failed; no calibration field changes then.
            float[] ret = await _sfcMaster.ReadTemperature();

            if (ret == null)
            {
                Message = Message + System.Environment.NewLine + "Read temperature failed!";
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Read temperature success!";

                if (sel == 1)
                    TemperatureCalR0 = ret[0];
                else if (sel == 2)
                    TemperatureCalR1 = ret[0];

                double tem;
                // ret[1] goes through (x − 32) × 5/9, the Fahrenheit-to-Celsius formula, and is
                // only logged as T: 77 gives about 25 and 32 gives 0.
                tem = 0.555555555555 * (ret[1] - 32);

                Message = Message + System.Environment.NewLine + "R:" + ret[0].ToString() + "\tT:" + tem.ToString();                
            }
        }

        private ReactiveCommand temperatureCalCommand;
        public ReactiveCommand TemperatureCalCommand
        {
            get { return this.temperatureCalCommand; }
            set
            {
                if (Object.Equals(this.temperatureCalCommand, value))
                    return;

                this.temperatureCalCommand = value;
                RaisePropertyChanged(nameof(TemperatureCalCommand));
            }
        }

        /// <summary>
        /// Calibration working values: CalR0 and CalR1 come from ReadTemperature, CalT1 is set only
        /// through its property, and CalRtda holds the result of TemperatureCaculate.
        /// </summary>
        private float temperatureCalR0;
        public float TemperatureCalR0
        {
            get { return this.temperatureCalR0; }
            set
            {
                if (this.temperatureCalR0 == value)
                    return;

                this.temperatureCalR0 = value;
                RaisePropertyChanged(nameof(TemperatureCalR0));
            }
        }

        private float temperatureCalR1;
        public float TemperatureCalR1
        {
            get { return this.temperatureCalR1; }
            set
            {
                if (this.temperatureCalR1 == value)
                    return;

                this.temperatureCalR1 = value;
                RaisePropertyChanged(nameof(TemperatureCalR1));
            }
        }

        private float temperatureCalRtda;
        public float TemperatureCalRtda
        {
            get { return this.temperatureCalRtda; }
            set
            {
                if (this.temperatureCalRtda == value)
                    return;

                this.temperatureCalRtda = value;
                RaisePropertyChanged(nameof(TemperatureCalRtda));
            }
        }

        private float temperatureCalT1;
        public float TemperatureCalT1
        {
            get { return this.temperatureCalT1; }
            set
            {
                if (this.temperatureCalT1 == value)
                    return;

                this.temperatureCalT1 = value;
                RaisePropertyChanged(nameof(TemperatureCalT1));
            }
        }

        private ReactiveCommand temperatureCalCaculateCommand;
        public ReactiveCommand TemperatureCalCaculateCommand
        {
            get { return this.temperatureCalCaculateCommand; }
            set
            {
                if (Object.Equals(this.temperatureCalCaculateCommand, value))
                    return;

                this.temperatureCalCaculateCommand = value;
                RaisePropertyChanged(nameof(TemperatureCalCaculateCommand));
            }
        }

        private ReactiveCommand temperatureCalResultWriteCommand;
        public ReactiveCommand TemperatureCalResultWriteCommand
        {
            get { return this.temperatureCalResultWriteCommand; }
            set
            {
                if (Object.Equals(this.temperatureCalResultWriteCommand, value))
                    return;

                this.temperatureCalResultWriteCommand = value;
                RaisePropertyChanged(nameof(TemperatureCalResultWriteCommand));
            }
        }

        private ReactiveCommand temperatureCalSaveInfoCommand;
        public ReactiveCommand TemperatureCalSaveInfoCommand
        {
            get { return this.temperatureCalSaveInfoCommand; }
            set
            {
                if (Object.Equals(this.temperatureCalSaveInfoCommand, value))
                    return;

                this.temperatureCalSaveInfoCommand = value;
                RaisePropertyChanged(nameof(TemperatureCalSaveInfoCommand));
            }
        }

        /// <summary>
        /// Passes CalR0, CalR1, CalT1 and the fixed constant ai to CMin.resolve_Ra and keeps the
        /// result as TemperatureCalRtda. Nothing is sent to the device here;
        /// TemperatureCalResultWrite does that.
        /// </summary>
        public void TemperatureCaculate()
        {
            double c, r, time;
            double ai = -0.0000005801900;
            c = TemperatureCalR0;
            r = TemperatureCalR1;
            time = TemperatureCalT1;

            // The whole step is skipped while TemperatureCalR0 is 0, its value before any
            // selector-1 read, so neither Rtda nor a message appears.
            if (c != 0)
            {
                CMin m = new CMin();
                // The double result is narrowed to float for the bound property, but the log shows
                // the full double.
                double rtda = m.resolve_Ra(c, r, time, ai);

                TemperatureCalRtda = (float)rtda;

                Message = Message + System.Environment.NewLine + "R0:" + TemperatureCalR0.ToString() + "\tRtda:" + rtda.ToString(); ;
            }
        }

        /// <summary>
        /// Reads first, so Temp and every view field hold the device's current values. That read
        /// overwrites TemperatureR0 and TemperatureRtda, which is why the calibration values are
        /// copied in only after it. If the read fails, nothing is written.
        /// </summary>
        public async Task TemperatureCalResultWrite()
        {
            // set Temp parametter 
            if (await GetTemperatureParameters())
            {
                TemperatureR0 = TemperatureCalR0;
                TemperatureRtda = TemperatureCalRtda;

                // Sends every temperature field, not only R0 and Rtda, with the values just read
                // for the others.
                await SetTemperatureParameters();
                // The final read shows what the device actually stored; its result is not checked.
                await GetTemperatureParameters();
            }
        }

        // 保存温度校准信息
        // PN, SN, MAC, R0, R1(T1), Rtda, 校准日期/时间
        public void TemperatureSaveInfo()
        {
            // R0 and Rtda come from the parameter fields, not the Cal fields, so they hold
            // calibration results only after TemperatureCalResultWrite has copied them in; R1 is
            // the raw second reading.
            CsvTemperatureCal buff = new CsvTemperatureCal();
            buff.PN = SysProductNumber;
            buff.SN = SysSerial;
            buff.MAC = _sfcMaster.macAddress;
            buff.R0 = TemperatureR0;
            buff.R1 = TemperatureCalR1;
            buff.Rtda = TemperatureRtda;
            buff.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            // The base helper's bool decides which line is appended; the method itself returns
            // nothing.
            if (CsvTemperatureCalAddOne(buff) == false)
            {
                Message = Message + System.Environment.NewLine + "Temperature info save failed!";
                return;
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Temperature info save success!";
            }
        }
    }
}
