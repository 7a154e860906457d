/*
 * Provides the factory-tab logic for a Modbus RTU instrument. Each command reads or writes one
 * block of device state through the cast master and then appends a result line to Message. The
 * blocks are system identity and timers, conductivity, temperature, colorimetry methods and data
 * logs. Read methods copy a device structure into flat view-model properties, and write methods
 * rebuild the structure from those properties, so a block should be read before it is edited and
 * written back. Colorimetry writes reuse the method array filled by the last method read. Log
 * viewing needs ReadFileList first, then ReadLogFile, after which SelectChangeShowLogFile replays
 * records cached per file.
 */
using Acr.UserDialogs;
using MvvmCross;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ReactiveUI;
using ReactiveUI.Legacy;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Reactive;
using System.Threading.Tasks;
using System.Windows;
using torsaTix.Core.ViewModels;
using torsaTix.Model;
using torsaTix.Model.SubFuncCode;
using torsaTix.Modbus;
using Modbus.Utility;

namespace torsaTix.PC.ViewModels
{
    public partial class SP505FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        /// <summary>
        /// Reserved words of the system block, copied from each system-parameter read; the copy
        /// loop assumes the device block has at most seven entries.
        /// </summary>
        public ushort[] SysRsv = new ushort[7];
        /// <summary>
        /// Reserved bytes of the temperature block; they are filled on read and copied back
        /// unchanged on write, so reserved content survives a write.
        /// </summary>
        public byte[] TemperatureRsv = new byte[16];
        /// <summary>
        /// Reserved words of the colour block, filled by GetColorPara; nothing in this class writes
        /// them back.
        /// </summary>
        private ushort[] ColorRsv = new ushort[16];

        /// <summary>
        /// Null when the base class's master is not an SP700ModbusRtuMaster. Some methods check for
        /// that and return early; the others call through it directly.
        /// </summary>
        private SP700ModbusRtuMaster _sfcMaster;
        /// <summary>
        /// Set on the first OnLoaded call so that the initial device read runs once per view-model
        /// instance.
        /// </summary>
        private bool _loaded;

        public SP505FactoryViewModel(ModbusRtuDevice device, ProductId id) : base("Factory", device, id)
        {
            // The `as` cast yields null instead of throwing when the master is of another type.
            _sfcMaster = ModbusRtuMaster as SP700ModbusRtuMaster;

            this.SysRestartBTLECommand = ReactiveCommand.CreateFromTask(this.RebootBTLEModel);
            this.SetWorkStatusCommand = ReactiveCommand.CreateFromTask<string>(this.SetWorkStatus);
            this.GetWorkStatusCommand = ReactiveCommand.CreateFromTask(this.GetWorkStatus);
            this.SysReadCommand = ReactiveCommand.CreateFromTask(this.GetSystemParameters);
            this.SysSetSerialCommand = ReactiveCommand.CreateFromTask(this.SetSystemSerial);
            this.SysSetHardVersionCommand = ReactiveCommand.CreateFromTask(this.SetSystemHardversion);
            this.SysSetDeviceNameCommand = ReactiveCommand.CreateFromTask(this.SetSystemDeviceName);
            this.SetPowerOffTimeCommand = ReactiveCommand.CreateFromTask(this.SetSysPowerOffTime);
            this.SetScreenOffTimeCommand = ReactiveCommand.CreateFromTask(this.SetSysScreenOffTime);
            this.SysFactoryDefaultCommand = ReactiveCommand.CreateFromTask(this.SetFactoryDefault);
            this.CondReadCommand = ReactiveCommand.CreateFromTask(this.GetCondParameters);
            this.CondWriteCommand = ReactiveCommand.CreateFromTask(this.SetCondParameters);
            this.CondCalRCommand = ReactiveCommand.CreateFromTask(this.ConductivityCalResistor);
            this.SetCondCalibSolutionCommand = ReactiveCommand.CreateFromTask(this.SetCalCondSolution);
            this.CalibrateCondCommand = ReactiveCommand.CreateFromTask(this.CalibrateConductivity);
            this.MeasureCondCommand = ReactiveCommand.CreateFromTask(this.MeasureConductivity);
            this.CondTestDataCommand = ReactiveCommand.CreateFromTask(this.GetCondTestData);
            this.CondParaInTempReadCommand = ReactiveCommand.CreateFromTask(this.CondGetCondParaInTemp);
            this.CondParaInTempWriteCommand = ReactiveCommand.CreateFromTask(this.CondSetCondParaInTemp);
            this.CondCalRpCommand = ReactiveCommand.CreateFromTask(this.CondCalRp);
            this.TemperatureReadCommand = ReactiveCommand.CreateFromTask(this.GetTemperatureParameters);
            this.TemperatureWriteCommand = ReactiveCommand.CreateFromTask(this.SetTemperatureParameters);
            this.TemperatureCalCommand = ReactiveCommand.CreateFromTask<string>(this.ReadTemperature);
            this.TemperatureCalCaculateCommand = ReactiveCommand.Create(this.TemperatureCaculate);
            this.TemperatureCalResultWriteCommand = ReactiveCommand.CreateFromTask(this.TemperatureCalResultWrite);
            this.TemperatureCalSaveInfoCommand = ReactiveCommand.Create(this.TemperatureSaveInfo);
            ColorimetryMethodList = new ReactiveList<Sp600ColorMethodItem>();
            this.ReadMethodCommad = ReactiveCommand.CreateFromTask(this.GetColorPara);
            this.WriteMethodCommad = ReactiveCommand.CreateFromTask(this.SetColorimetryMethod);
            this.ColorSetCurMethodCommand = ReactiveCommand.CreateFromTask(this.SetColorCurMethod);
            this.ColorZeroCurMethodCommand = ReactiveCommand.CreateFromTask(this.ColorZeroCurMethod);
            this.ColorMeasureCurMethodCommand = ReactiveCommand.CreateFromTask(this.ColorMeasureCurMethod);
            this.ColorCalBlankCommand = ReactiveCommand.CreateFromTask(this.ColorCalBlank);
            this.ColorSetSampleValueCommand = ReactiveCommand.CreateFromTask(this.ColorSetSample);
            this.ColorCalSlopeCommand = ReactiveCommand.CreateFromTask(this.ColorCalSlope);
            this.ColorSetDefaultCommand = ReactiveCommand.CreateFromTask(this.ColorCalResumeDefault);
            this.ColorSetCurrentCommand = ReactiveCommand.CreateFromTask(this.SetColorCurrent);
            this.SP505ParaSaveCommand = ReactiveCommand.Create<string>(this.SP505ParameterSave);
            this.ReadFileListCommand = ReactiveCommand.CreateFromTask(this.ReadFileList);
            this.ClearDataLogCommand = ReactiveCommand.CreateFromTask(this.ClearAllDataLog);
            // Only a single file is passed on, wrapped in a one-element list because ReadLogFile
            // uses only element 0. A null selection completes at once without touching the device.
            this.ReadFileContentCommand = ReactiveCommand.CreateFromTask<DataLogFile>(file => file == null ? Task.CompletedTask : this.ReadLogFile(new List<DataLogFile> { file }));
            this.LogFileNameList = new ObservableCollection<LogFileName>();
            this.SLogFileNameList = new ReactiveList<DataLogFile>();
            this.FileLogRecordList = new ReactiveList<DataLog>();
            // The list is static, so every construction replaces the one shared by all instances.
            // It holds the four selectable AD channel labels.
            ADChannelList = new ReactiveList<string>()
            {
                "T365", "S365", "T420", "S420"
            };
        }

        /// <summary>
        /// Static and shared across instances; each constructor call reassigns it.
        /// </summary>
        public static ReactiveList<string> ADChannelList { get; set; }

        /// <summary>
        /// Runs when the view loads and is async void, so callers cannot await it and exceptions
        /// are not returned to them. The reads run in a fixed order: work status, system,
        /// conductivity, temperature, then colour. The sequence stops at the first block whose read
        /// reports false.
        /// </summary>
        public async void OnLoaded()
        {
            if (_loaded == false)
            {
                // The flag is set before the first await, so a second load event raised while the
                // reads are in flight does not start them again.
                _loaded = true;
                // Gives the calibration-solution field a starting value of 1000 before any device
                // read.
                CondCalibSolution = 1000f;
                // The result of the work-status read is not checked, so a failure there does not
                // stop the parameter reads that follow.
                await GetWorkStatus();
                if ((await GetSystemParameters()) == false)
                {
                    return;
                }

                if ((await GetCondParameters()) == false)
                {
                    return;
                }

                if ((await GetTemperatureParameters()) == false)
                {
                    return;
                }

                await GetColorPara();
            }
        }

        /// <summary>
        /// Returns the Index-th (zero-based) run of ASCII decimal digits in Version, or -1 if there
        /// are fewer runs. For example, "V1.12.3" with Index 1 skips "1", collects "12", and
        /// returns 12 at the following '.'.
        /// </summary>
        private int _GetNumFromVersion(String Version, int Index)
        {
            int j, tmp, flag;
            int CurIndex = 0;

            flag = 0;
            tmp = 0;
            for (j = 0; j < Version.Length; j++)
            {
                // Digits accumulate into tmp only while the current run is the requested one;
                // earlier runs just set the in-run flag.
                if (Version[j] >= 0x30 && Version[j] <= 0x39)
                {
                    if (CurIndex == Index)
                    {
                        tmp *= 10;
                        tmp += Version[j] - 0x30;
                    }
                    flag = 1;
                }
                else
                {
                    // A non-digit ends a run. Either the run was the wanted one and its value is
                    // returned, or the run counter advances to the next run.
                    if (flag == 1)
                    {
                        if (CurIndex == Index)
                        {
                            return tmp;
                        }
                        else
                        {
                            CurIndex++;
                        }
                    }

                    // Separators reset the accumulator, so consecutive non-digits such as ".." do
                    // not count as empty runs.
                    tmp = 0;
                    flag = 0;
                }
            }
            // Handles a requested run that ends at the end of the string, such as the "3" in
            // "1.2.3".
            if (flag == 1 && CurIndex == Index)
            {
                return tmp;
            }
            return -1;
        }

        /// <summary>
        /// Compares dotted numeric versions component by component and returns 1, -1 or 0. A
        /// missing component counts as 0, so "1.2" and "1.2.0" compare equal while "1.10" beats
        /// "1.9", because components compare as numbers rather than text.
        /// </summary>
        private int CompareVersions(String Version1, String Version2)
        {
            bool NextNumber1, NextNumber2;
            int Num1, Num2;
            int i = 0;

            // A null first version is treated as older than anything.
            if (Version1 == null)
            {
                return -1;
            }

            // The loop ends only through a return: when components differ, or when both strings
            // have run out of components at the same index.
            while (true)
            {
                Num1 = _GetNumFromVersion(Version1, i);
                // The extractor's -1 for an absent component becomes 0 here, and the flag records
                // that this side has no more numbers.
                if (Num1 < 0)
                {
                    NextNumber1 = false;
                    Num1 = 0;
                }
                else
                {
                    NextNumber1 = true;
                }

                Num2 = _GetNumFromVersion(Version2, i);
                if (Num2 < 0)
                {
                    NextNumber2 = false;
                    Num2 = 0;
                }
                else
                {
                    NextNumber2 = true;
                }

                if (Num1 > Num2)
                {
                    return 1;
                }
                else if (Num1 < Num2)
                {
                    return -1;
                }
                else
                {
                    if (NextNumber1 == false && NextNumber2 == false)
                    {
                        return 0;
                    }
                }

                i++;
            }
        }

        /// <summary>
        /// Asks the device to restart its Bluetooth module. Nothing happens and no message is
        /// written when the master is unavailable.
        /// </summary>
        public async Task RebootBTLEModel()
        {
            if (_sfcMaster != null)
            {
                if (await _sfcMaster.RebootBTLE() == true)
                {
                    this.Message += Environment.NewLine + "Reboot bluetooth model success!";
                    this.Message += Environment.NewLine + "Please wait for 3~5 seconds!";
                }
                else
                {
                    this.Message += Environment.NewLine + "Reboot bluetooth model failed!";
                }
            }
        }

        public string Message { get; set; }

        public int TableIndex { get; set; }

        public string WorkStatus { get; set; }

        public ReactiveCommand SetWorkStatusCommand { get; set; }

        /// <summary>
        /// The selection string is passed to the device as is. Only an "OK!" reply updates
        /// WorkStatus.
        /// </summary>
        public async Task SetWorkStatus(string selection)
        {
            if (_sfcMaster == null)
            {
                return;
            }

            string rc = await _sfcMaster.SetWorkStatus(selection);
            this.Message += Environment.NewLine + "Set " + selection + "work status " + rc;
            // Any accepted selection other than "factory" is treated as user mode. It also forces
            // the power-off time to 60 and writes it to the device, replacing whatever value was
            // shown.
            if (rc == "OK!")
            {
                if (selection == "factory")
                {
                    this.WorkStatus = "Factory work status!";
                }
                else
                {
                    this.WorkStatus = "User work status!";
                    this.PowerOffTime = 60;
                    await SetSysPowerOffTime();
                }
            }
        }

        public ReactiveCommand GetWorkStatusCommand { get; set; }

        /// <summary>
        /// Stores the device's status text verbatim in WorkStatus, so WorkStatus can hold either
        /// this raw reply or the fixed labels set by SetWorkStatus.
        /// </summary>
        public async Task GetWorkStatus()
        {
            if (_sfcMaster == null)
            {
                return;
            }
            string rc = await _sfcMaster.GetWorkStatus();
            this.WorkStatus = rc;
            this.Message += Environment.NewLine + "Work status: " + rc;
        }

        /// <summary>
        /// Restores device defaults, and on a "success" reply re-reads the work status, system,
        /// conductivity and temperature blocks so the fields show the restored values. Colour
        /// parameters are not re-read here.
        /// </summary>
        public async Task SetFactoryDefault()
        {
            string rc = await _sfcMaster.ParamLoadFactoryDefault();
            this.Message += Environment.NewLine + "Factory Default " + rc + "!";
            if (rc == "success")
            {
                await GetWorkStatus();
                await GetSystemParameters();
                await GetCondParameters();
                await GetTemperatureParameters();
            }
        }

        public ReactiveCommand SysSetSerialCommand { get; set; }

        public ReactiveCommand SysSetHardVersionCommand { get; set; }

        public ReactiveCommand SysSetDeviceNameCommand { get; set; }

        /// <summary>
        /// The product number read from the device; GetSystemParameters also casts it to ProductId.
        /// </summary>
        public uint SysProductNumber { get; set; }
        public string SysDeviceName { get; set; }
        public string SysSerial { get; set; }
        public string SysHardVersion { get; set; }
        public string SysSoftVersion { get; set; }
        /// <summary>
        /// Status words copied from the system block. They are plain fields, not properties, and
        /// they are not written back by any setter here.
        /// </summary>
        public ushort SysRunStatus;
        public ushort SysCommStatus;
        public ushort SysCalibStatus;
        public ushort SysConfigStatus;
        public ushort SysIsChemtreat;

        /// <summary>
        /// Both timers come from separate register reads in GetSystemParameters. A reading of 0 is
        /// treated as a failed read and leaves the previous value.
        /// </summary>
        public ushort PowerOffTime { get; set; }
        public ushort ScreenOffTime { get; set; }

        /// <summary>
        /// Sends the current SysDeviceName text to the device; the device's conversion decides how
        /// long names are handled.
        /// </summary>
        public async Task<bool> SetSystemDeviceName()
        {
            if (await _sfcMaster.SysSetDeviceName(this.SysDeviceName) == true)
            {
                this.Message += Environment.NewLine + "Set device name success!";
                return true;
            }
            else
            {
                this.Message += Environment.NewLine + "Set device name failed!";
                return false;
            }
        }

        public async Task SetSystemSerial()
        {
            if (await _sfcMaster.SysSetSerial(this.SysSerial) == true)
            {
                this.Message += Environment.NewLine + "Set serial success!";
            }
            else
            {
                this.Message += Environment.NewLine + "Set serial failed!";
            }
        }

        public async Task<bool> SetSystemHardversion()
        {
            if (await _sfcMaster.SysSetHardversion(this.SysHardVersion) == true)
            {
                this.Message += Environment.NewLine + "Set hardversion success!";
                return true;
            }
            else
            {
                this.Message += Environment.NewLine + "Set hardversion failed!";
                return false;
            }
        }

        public async Task SetSysScreenOffTime()
        {
            string rc = await _sfcMaster.SetScreenOffTimeAsync(this.ScreenOffTime);
            this.Message += Environment.NewLine + "Set screen off time " + rc + "!";
        }

        /// <summary>
        /// Writes PowerOffTime as currently held. SetWorkStatus sets the value to 60 before calling
        /// this.
        /// </summary>
        public async Task SetSysPowerOffTime()
        {
            string rc = await _sfcMaster.SetPowerOffTimeAsync(this.PowerOffTime);
            this.Message += Environment.NewLine + "Set power off time " + rc + "!";
        }

        public int PNIndex { get; set; }

        /// <summary>
        /// Writes the product number, and after success re-reads the system block so
        /// SysProductNumber and ProductId reflect what the device now reports.
        /// </summary>
        public async Task<bool> SetPNNumber(uint PN)
        {
            if (await _sfcMaster.SysSetProductNumber(PN) == true)
            {
                this.Message += Environment.NewLine + "Set PN success!";
                await GetSystemParameters();
                return true;
            }
            else
            {
                this.Message += Environment.NewLine + "Set PN failed!";
                return false;
            }
        }

        public ReactiveCommand ParametersSaveCommand { get; set; }

        public ReactiveCommand SysReadCommand { get; set; }

        public ReactiveCommand SetPowerOffTimeCommand { get; set; }

        public ReactiveCommand SetScreenOffTimeCommand { get; set; }

        public ReactiveCommand SetPNCommand { get; set; }

        public ReactiveCommand SysFactoryDefaultCommand { get; set; }

        public ReactiveCommand SysRestartBTLECommand { get; set; }

        /// <summary>
        /// Returns true once the system block is read and copied, even if the timer reads that
        /// follow fail. Those failures only add a message.
        /// </summary>
        public async Task<bool> GetSystemParameters()
        {
            if (_sfcMaster == null)
            {
                return false;
            }

            bool rc = false;

            SysParameter sp = await _sfcMaster.GetSystemParametersAsync();
            if (sp == null)
            {
                this.Message += Environment.NewLine + "Read system parameter failed!";
                return rc;
            }
            this.Message += Environment.NewLine + "Read system parameter success!";
            this.SysRunStatus = sp.RunStatus;
            this.SysCommStatus = sp.CommStatus;
            this.SysCalibStatus = sp.CalibStatus;
            this.SysConfigStatus = sp.ConfigStatus;
            this.SysProductNumber = sp.ProductNumber;
            // ProductId is switched to the numeric product number from the device. Later code,
            // such as the SP700B check in ReadLogFile, depends on it.
            this.ProductId = (ProductId)this.SysProductNumber;

            // Device strings arrive as fixed-size char arrays padded with NUL. Each one is cut at
            // the first '\0' so trailing padding does not reach the UI; an array with no NUL is
            // kept whole.
            this.SysDeviceName = new string(sp.DeviceName);
            int offset = this.SysDeviceName.IndexOf('\0');
            if (offset != -1)
            {
                this.SysDeviceName = this.SysDeviceName.Substring(0, offset);
            }
            this.SysSerial = new string(sp.Serial);
            offset = this.SysSerial.IndexOf('\0');
            if (offset != -1)
            {
                this.SysSerial = this.SysSerial.Substring(0, offset);
            }
            this.SysHardVersion = new string(sp.HardVersion);
            offset = this.SysHardVersion.IndexOf('\0');
            if (offset != -1)
            {
                this.SysHardVersion = this.SysHardVersion.Substring(0, offset);
            }
            this.SysSoftVersion = new string(sp.SoftVersion);
            offset = this.SysSoftVersion.IndexOf('\0');
            if (offset != -1)
            {
                this.SysSoftVersion = this.SysSoftVersion.Substring(0, offset);
            }

            this.SysIsChemtreat = sp.IsChemtreat;
            // Copies the reserved words element by element into the preallocated SysRsv array
            // instead of keeping the device's array.
            for (int i = 0; i < sp.Rsv.Length; i++)
            {
                this.SysRsv[i] = sp.Rsv[i];
            }
            rc = true;

            // A power-off time of 0 counts as a failed read. The screen-off time is read only when
            // the power-off read succeeded.
            ushort val = await _sfcMaster.GetPowerOffTimeAsync();
            if (val != 0)
            {
                this.PowerOffTime = val;
                this.Message += Environment.NewLine + "Read power off time success!";
                val = await _sfcMaster.GetScreenOffTimeAsync();
                if (val != 0)
                {
                    this.ScreenOffTime = val;
                    this.Message += Environment.NewLine + "Read screen off time success!";
                    val = await _sfcMaster.GetScreenOffTimeAsync();
                }
            }
            else
            {
                this.Message += Environment.NewLine + "Read power off time failed!";
            }
            // rc became true right after the structure copy, so the timer results above never
            // change it.
            return rc;
        }

        /// <summary>
        /// The conductivity properties below mirror SP600ConductivityParameter field by field. The
        /// four-element arrays are flattened into numbered properties for binding.
        /// </summary>
        public float CondRg0 { get; set; }
        public float CondRg1 { get; set; }
        public float CondRg2 { get; set; }
        public float CondRg3 { get; set; }
        public float CondSampleRx0 { get; set; }
        public float CondSampleRx1 { get; set; }
        public float CondSampleRx2 { get; set; }
        public float CondSampleRx3 { get; set; }
        public float CondTempCp { get; set; }
        public float CondCondK { get; set; }
        public float CondIntercept { get; set; }
        public float CondPowFactor { get; set; }
        public float CondRmeasure { get; set; }
        public ushort CondForm { get; set; }
        public float CondTdsFactor { get; set; }
        public uint CondSolution { get; set; }
        public uint CondUserDefineCond { get; set; }
        public float CondEndingPointLimit { get; set; }
        public float CondEndingPointAbsLimit { get; set; }
        public ushort CondEndingPointLimitSolution { get; set; }
        public ushort CondEndingPointAbsLimitSolution { get; set; }
        public bool EnableTdsBit { get; set; }
        /// <summary>
        /// The full bit word from the device. Only bit 0 is exposed as EnableTdsBit; the other bits
        /// are kept so a write sends them back unchanged.
        /// </summary>
        public ushort CondEnableBits;
        public ushort CondRsv;
        public ushort CondRList { get; set; }

        public ReactiveCommand CondReadCommand { get; set; }

        public ReactiveCommand CondWriteCommand { get; set; }

        public ReactiveCommand CondCalRCommand { get; set; }

        /// <summary>
        /// Reads the conductivity block into the flat properties. On success it also reads the four
        /// temperature-related conductivity values, and a failure of that second read does not
        /// change the returned result.
        /// </summary>
        public async Task<bool> GetCondParameters()
        {
            if (_sfcMaster == null)
            {
                return false;
            }

            bool rc = false;

            SP600ConductivityParameter cp = await _sfcMaster.SP600GetCondParameters();
            if (cp == null)
            {
                this.Message += Environment.NewLine + "Read conductivity parameter failed!";
            }
            else
            {
                this.Message += Environment.NewLine + "Read conductivity parameter success!";

                this.CondRg0 = cp.Rg[0];
                this.CondRg1 = cp.Rg[1];
                this.CondRg2 = cp.Rg[2];
                this.CondRg3 = cp.Rg[3];
                this.CondSampleRx0 = cp.SampleRX[0];
                this.CondSampleRx1 = cp.SampleRX[1];
                this.CondSampleRx2 = cp.SampleRX[2];
                this.CondSampleRx3 = cp.SampleRX[3];
                this.CondTempCp = cp.TempCp;
                this.CondCondK = cp.CondK;
                this.CondIntercept = cp.Intercept;
                this.CondPowFactor = cp.PowFactor;
                this.CondRmeasure = cp.Rmeasure;
                // The device stores Form one-based, while the UI index is zero-based. For example,
                // device 2 becomes 1, and device 0 is clamped to 0 instead of wrapping.
                if ((ushort)cp.Form > 0)
                {
                    this.CondForm = (ushort)(cp.Form - 1);
                }
                else
                {
                    this.CondForm = 0;
                }
                this.CondTdsFactor = cp.TdsFactor;
                this.CondSolution = cp.CondSolution;
                this.CondUserDefineCond = cp.UserDefineCond;
                this.CondEndingPointLimit = cp.CondEndingPointLimit;
                this.CondEndingPointAbsLimit = cp.CondEndingPointAbsLimit;
                this.CondEndingPointLimitSolution = cp.CondEndingPointLimitSolution;
                this.CondEndingPointAbsLimitSolution = cp.CondEndingPointAbsLimitSolution;
                // Bit 0 of the enable word drives the TDS checkbox. For example, 0x0005 gives true
                // and 0x0004 gives false.
                this.CondEnableBits = cp.EnableBits;
                if ((CondEnableBits & 1) != 0)
                {
                    EnableTdsBit = true;
                }
                else
                {
                    EnableTdsBit = false;
                }
                this.CondRsv = cp.Rsv;
                rc = true;
            }

            if (rc)
            {
                await CondGetCondParaInTemp();
            }

            return rc;
        }

        /// <summary>
        /// Builds a fresh conductivity structure entirely from the view-model properties. Any field
        /// not loaded by a previous read is sent as its current property value.
        /// </summary>
        public async Task SetCondParameters()
        {
            SP600ConductivityParameter cp;

            cp = new SP600ConductivityParameter();
            cp.Rg[0] = CondRg0;
            cp.Rg[1] = CondRg1;
            cp.Rg[2] = CondRg2;
            cp.Rg[3] = CondRg3;
            cp.SampleRX[0] = CondSampleRx0;
            cp.SampleRX[1] = CondSampleRx1;
            cp.SampleRX[2] = CondSampleRx2;
            cp.SampleRX[3] = CondSampleRx3;
            cp.TempCp = CondTempCp;
            cp.CondK = CondCondK;
            cp.Intercept = CondIntercept;
            cp.PowFactor = CondPowFactor;
            cp.Rmeasure = CondRmeasure;
            // Reverses the zero-based UI index back to the device's one-based Form, so UI 0 is
            // sent as 1.
            cp.Form = (ushort)(CondForm + 1);
            cp.TdsFactor = CondTdsFactor;
            cp.CondSolution = CondSolution;
            cp.UserDefineCond = CondUserDefineCond;
            cp.CondEndingPointLimit = CondEndingPointLimit;
            cp.CondEndingPointLimitSolution = CondEndingPointLimitSolution;
            cp.CondEndingPointAbsLimit = CondEndingPointAbsLimit;
            cp.CondEndingPointAbsLimitSolution = CondEndingPointAbsLimitSolution;
            // Only bit 0 is changed. For example, 0x0006 with TDS enabled becomes 0x0007, and
            // 0x0007 with it disabled becomes 0x0006.
            if (EnableTdsBit == true)
            {
                CondEnableBits |= 1;
            }
            else
            {
                CondEnableBits = (ushort)(CondEnableBits & ~1);
            }
            cp.EnableBits = CondEnableBits;
            // The reserved word read earlier is sent back unchanged.
            cp.Rsv = CondRsv;
            if (await _sfcMaster.SP600SetCondParameter(cp) == true)
            {
                this.Message += Environment.NewLine + "Write conductivity parameters success!";
            }
            else
            {
                this.Message += Environment.NewLine + "Write conductivity parameters failed!";
            }
        }

        /// <summary>
        /// The solution value sent by SetCalCondSolution. OnLoaded sets it to 1000 before the first
        /// device read.
        /// </summary>
        public float CondCalibSolution { get; set; }
        public float CondVolCompFactor0 { get; set; }
        public float CondRs { get; set; }
        public float CondRp { get; set; }
        public float CondVolCompFactor { get; set; }


        /// <summary>
        /// Holds the last measurement, or -1 after a failed one. CondCalRp reads it right after
        /// calling MeasureConductivity.
        /// </summary>
        public float CondMeasureValue;

        /// <summary>
        /// Sends the calibration solution value ahead of CalibrateConductivity, which takes no
        /// value of its own.
        /// </summary>
        public async Task SetCalCondSolution()
        {
            if (await _sfcMaster.SetCondCalSolution(CondCalibSolution) == true)
            {
                this.Message += Environment.NewLine + "Set conductivity calibrate solution success!";
            }
            else
            {
                this.Message += Environment.NewLine + "Set conductivity calibrate solution failed!";
            }
        }

        public ReactiveCommand SetCondCalibSolutionCommand { get; set; }

        public ReactiveCommand CalibrateCondCommand { get; set; }

        /// <summary>
        /// The reply's word 0 is a command status and word 1 is a calibration error code, and both
        /// must be 0 for success. On success the conductivity block is re-read so the updated
        /// calibration shows.
        /// </summary>
        public async Task CalibrateConductivity()
        {
            ushort[] tmp;

            tmp = await _sfcMaster.CalibrateCond();
            if (tmp != null)
            {
                // A non-zero status word means the command itself failed, and the error code is
                // not reported.
                if (tmp[0] != 0)
                {
                    this.Message += Environment.NewLine + "Calibrate conductivity failed!";
                }
                else
                {
                    if (tmp[1] == 0)
                    {
                        this.Message += Environment.NewLine + "Calibrate conductivity success!";
                        await GetCondParameters();
                    }
                    else
                    {
                        this.Message += Environment.NewLine + "Calibrate conductivity failed!";
                        this.Message += Environment.NewLine + "Failed error code: " + tmp[1];
                    }
                }
            }
            else
            {
                this.Message += Environment.NewLine + "Calibrate conductivity failed!";
            }
        }

        public ReactiveCommand MeasureCondCommand { get; set; }

        /// <summary>
        /// Returns true only when the reply's status word is 0. On success CondMeasureValue holds
        /// the conductivity and the value is logged.
        /// </summary>
        public async Task<bool> MeasureConductivity()
        {
            ushort[] tmp;
            float val;

            tmp = await _sfcMaster.MeasureCond();
            // Reset before the reply is checked, so any failure path leaves -1 as the stored
            // measurement.
            CondMeasureValue = -1.0f;
            if (tmp != null)
            {
                if (tmp[0] != 0)
                {
                    this.Message += Environment.NewLine + "Measure conductivity failed!";
                    return false;
                }
                else
                {
                    if (tmp[0] == 0)
                    {
                        this.Message += Environment.NewLine + "Measure conductivity success!";

                        // Words 1 and 2 form one float, with word 1 passed as the low-order half
                        // and word 2 as the high-order half, matching the order
                        // CondSetCondParaInTemp uses when it writes floats.
                        val = ModbusUtility.GetSingle(tmp[2], tmp[1]);
                        CondMeasureValue = val;
                        this.Message += Environment.NewLine + "Conductivity Value: " + val;
                        return true;
                    }
                    else
                    {
                        this.Message += Environment.NewLine + "Measure conductivity failed!";
                        return false;
                    }
                }
            }
            else
            {
                this.Message += Environment.NewLine + "Measure conductivity failed!";
                return false;
            }
        }

        public ReactiveCommand CondTestDataCommand { get; set; }

        /// <summary>
        /// Prints stored test readings from the device, prefixed with the serial number currently
        /// held in SysSerial.
        /// </summary>
        public async Task GetCondTestData()
        {
            Message += Environment.NewLine + "Start to read cond data!";
            ushort[] tmp;
            float res;
            tmp = await _sfcMaster.GetCondTestData();
            if (tmp != null)
            {
                Message += Environment.NewLine + "Read cond data success!";
                Message += Environment.NewLine + "SN:\t" + this.SysSerial;
                // Each reading takes two registers, so a reply of 6 words prints 3 values. Integer
                // division drops an odd trailing word.
                for (int i = 0; i < (tmp.Length / 2); i++)
                {
                    // In each pair the first word is the low-order half and the second is the
                    // high-order half.
                    res = ModbusUtility.GetSingle(tmp[2 * i + 1], tmp[2 * i]);
                    Message += Environment.NewLine + (i + 1) + "\t" + res + "\tuS";
                }
            }
            else
            {
                Message += Environment.NewLine + "Read cond data failed!";
            }
        }

        /// <summary>
        /// Reads four floats in a fixed order: compensation factor 0, Rs, Rp, then compensation
        /// factor. On failure the properties keep their previous values.
        /// </summary>
        public async Task CondGetCondParaInTemp()
        {
            float[] tmp;
            tmp = await _sfcMaster.GetCondParaInTemp();
            if (tmp == null)
            {
                Message += Environment.NewLine + "Read conductivity Rp and VolCompFactor failed!";
                return;
            }
            // This index order must match the order CondSetCondParaInTemp packs the same four
            // values.
            this.CondVolCompFactor0 = tmp[0];
            this.CondRs = tmp[1];
            this.CondRp = tmp[2];
            this.CondVolCompFactor = tmp[3];
            Message += Environment.NewLine + "Read conductivity Rp and VolCompFactor success!";
        }

        public ReactiveCommand CondParaInTempReadCommand { get; set; }

        /// <summary>
        /// Packs the four floats into eight registers, low word first, and writes them in one
        /// request. The values go in the same order CondGetCondParaInTemp reads them back.
        /// </summary>
        public async Task<bool> CondSetCondParaInTemp()
        {
            ushort[] tmp;
            tmp = new ushort[8];
            byte[] btemp;

            // On a little-endian host, BitConverter puts the least-significant byte first. For
            // example, 1.0f (0x3F800000) gives bytes 00 00 80 3F, so the even register gets 0x0000
            // and the odd one gets 0x3F80.
            btemp = BitConverter.GetBytes(CondVolCompFactor0);
            // The shift-and-add combines two bytes into a 16-bit word with the higher-index byte
            // in the upper half.
            tmp[0] = (ushort)((btemp[1] << 8) + btemp[0]);
            tmp[1] = (ushort)((btemp[3] << 8) + btemp[2]);

            btemp = BitConverter.GetBytes(CondRs);
            tmp[2] = (ushort)((btemp[1] << 8) + btemp[0]);
            tmp[3] = (ushort)((btemp[3] << 8) + btemp[2]);

            btemp = BitConverter.GetBytes(CondRp);
            tmp[4] = (ushort)((btemp[1] << 8) + btemp[0]);
            tmp[5] = (ushort)((btemp[3] << 8) + btemp[2]);

            btemp = BitConverter.GetBytes(CondVolCompFactor);
            tmp[6] = (ushort)((btemp[1] << 8) + btemp[0]);
            tmp[7] = (ushort)((btemp[3] << 8) + btemp[2]);

            // A failed write leaves the property values as edited, so what the UI shows may differ
            // from the device.
            if (await _sfcMaster.SetCondParaInTemp(tmp) == false)
            {
                Message += Environment.NewLine + "Write conductivity Rp and VolCompFactor failed!";
                return false;
            }
            else
            {
                Message += Environment.NewLine + "Write conductivity Rp and VolCompFactor success!";
                return true;
            }
        }

        public ReactiveCommand CondParaInTempWriteCommand { get; set; }

        public float CondCalRpSolution { get; set; }

        /// <summary>
        /// Works out Rp from one measurement of a known solution, writes it to the device, and
        /// measures again so the corrected reading appears in Message. The final measurement's
        /// result does not change the true returned after a successful write.
        /// </summary>
        public async Task<bool> CondCalRp()
        {
            float VSol;
            float Rsol;
            float Rin;
            if (await MeasureConductivity() == false)
            {
                return false;
            }

            // Assumes the measurement succeeded, because otherwise CondMeasureValue would be -1
            // and the method would already have returned.
            VSol = CondMeasureValue;
            Rsol = CondCalRpSolution;
            // Converts both conductivities to resistances as 1e6 divided by the value. For
            // example, a measured 1100 gives about 909.09 and a solution value of 1000 gives 1000.
            VSol = 1000000.0f / VSol;
            Rsol = 1000000.0f / Rsol;
            // Treats the measured resistance as the solution resistance in parallel with Rin and
            // solves 1/Rmeas = 1/Rsol + 1/Rin. With the numbers above, 909.09 × 1000 / (1000 −
            // 909.09) is about 10000. Equal resistances make the denominator 0, and float division
            // then gives infinity rather than throwing.
            Rin = VSol * Rsol / (Rsol - VSol);
            CondRp = Rin;
            // The new Rp goes out together with the other three values currently held, so those
            // should have been read first, as GetCondParameters does.
            if (await CondSetCondParaInTemp() == false)
            {
                return false;
            }
            // The result of this second measurement is only reported through Message.
            await MeasureConductivity();

            return true;
        }

        public ReactiveCommand CondCalRpCommand { get; set; }

        public float TemperatureTempK { get; set; }
        public float TemperatureTempB { get; set; }
        public float TemperatureRx { get; set; }
        public float TemperatureR0 { get; set; }
        public float TemperatureRtda { get; set; }
        public ushort TemperatureUnit { get; set; }
        public float TemperatureFactor { get; set; }

        /// <summary>
        /// Copies the temperature block into properties. Unlike the conductivity read, it sets no
        /// flag of its own and returns the result directly.
        /// </summary>
        public async Task<bool> GetTemperatureParameters()
        {
            if (_sfcMaster == null)
            {
                return false;
            }

            SP700TemperatureParameter sp = await _sfcMaster.GetTemperatureParameters();
            if (sp == null)
            {
                this.Message += Environment.NewLine + "Read temperature parameter failed!";
                return false;
            }
            this.Message += Environment.NewLine + "Read temperature parameter success!";
            this.TemperatureTempK = sp.TempK;
            this.TemperatureTempB = sp.TempB;
            this.TemperatureRx = sp.TempRx;
            this.TemperatureR0 = sp.R0;
            this.TemperatureRtda = sp.RtdA;
            // Device units are one-based and the UI index is zero-based. A device unit of 0 would
            // wrap to 65535 through the ushort cast.
            this.TemperatureUnit = (ushort)(sp.Unit - 1);
            this.TemperatureFactor = sp.Factor;

            // Copies exactly TemperatureRsv.Length bytes, so the device's reserved array must be
            // at least 16 long.
            for (int i = 0; i < TemperatureRsv.Length; i++)
            {
                this.TemperatureRsv[i] = sp.Rsv[i];
            }

            return true;
        }

        /// <summary>
        /// Rebuilds the temperature structure from the properties, including the reserved bytes
        /// kept from the last read, and writes it. The device's reply text is appended verbatim to
        /// Message.
        /// </summary>
        public async Task SetTemperatureParameters()
        {
            SP700TemperatureParameter t = new SP700TemperatureParameter();
            string rc;

            t.TempK = this.TemperatureTempK;
            t.TempB = this.TemperatureTempB;
            t.TempRx = this.TemperatureRx;
            t.R0 = this.TemperatureR0;
            t.RtdA = this.TemperatureRtda;
            // Converts the zero-based UI unit back to the device's one-based value.
            t.Unit = (ushort)(this.TemperatureUnit + 1);
            t.Factor = this.TemperatureFactor;
            for (int i = 0; i < t.Rsv.Length; i++)
            {
                t.Rsv[i] = this.TemperatureRsv[i];
            }

            rc = await _sfcMaster.SetTemperatureParameter(t);
            this.Message += Environment.NewLine + "Write temperature parameters " + rc;
        }

        public ReactiveCommand TemperatureReadCommand { get; set; }

        public ReactiveCommand TemperatureWriteCommand { get; set; }

        public ReactiveCommand TemperatureCalCommand { get; set; }

        public float TemperatureCalR0 { get; set; }

        public float TemperatureCalR1 { get; set; }

        public float TemperatureCalRtda { get; set; }

        public float TemperatureCalT1 { get; set; }

        /// <summary>
        /// Takes one live temperature reading. The command parameter chooses where the first value
        /// is stored: "1" stores it as the first calibration resistance and "2" as the second. Any
        /// other number only logs the reading.
        /// </summary>
        public async Task ReadTemperature(string r)
        {
            // Parsed before the master check, so a non-numeric parameter throws even when no
            // device is present.
            int sel = int.Parse(r);
            if (_sfcMaster == null)
            {
                return;
            }

            float[] value = await _sfcMaster.ReadTemperature();
            if (value == null)
            {
                this.Message += Environment.NewLine + "Read temperature failed!";
            }
            else
            {
                this.Message += Environment.NewLine + "Read temperature success!";
                // Only value[0] is kept for calibration; value[1] is used just for the logged
                // temperature.
                if (sel == 1)
                {
                    this.TemperatureCalR0 = value[0];
                }
                else if (sel == 2)
                {
                    this.TemperatureCalR1 = value[0];
                }

                // Applies (F − 32) × 5/9, the Fahrenheit-to-Celsius formula, so 212 is logged as
                // about 100.
                double t = 0.555555555555 * (value[1] - 32f);
                this.Message += Environment.NewLine + "R:" + value[0] + "\tT:" + t;
            }
        }

        public ReactiveCommand TemperatureCalCaculateCommand { get; set; }

        /// <summary>
        /// Computes the RTD coefficient from the two calibration resistances and the temperature T1
        /// entered for the second point, using CMin.resolve_Ra with a fixed constant. The result is
        /// stored only in TemperatureCalRtda and is not written to the device here.
        /// </summary>
        public void TemperatureCaculate()
        {
            double cc = -5.8019e-7;
            double R0 = TemperatureCalR0;
            double R1 = TemperatureCalR1;
            double T1 = TemperatureCalT1;

            // With R0 equal to 0 nothing is computed or logged, and the previous
            // TemperatureCalRtda stays.
            if (R0 != 0)
            {
                CMin f = new CMin();
                double omiga = f.resolve_Ra(R0, R1, T1, cc);
                TemperatureCalRtda = (float)omiga;
                this.Message += Environment.NewLine + "R0:" + this.TemperatureCalR0 + "\tRtda:" + omiga;
            }
        }

        public ReactiveCommand TemperatureCalResultWriteCommand { get; set; }

        /// <summary>
        /// Writes the calibration result through a read-modify-write. If the initial read fails,
        /// nothing is written.
        /// </summary>
        public async Task TemperatureCalResultWrite()
        {
            // Reading first refreshes every other temperature field from the device, so only R0
            // and the coefficient change in the write.
            if (await GetTemperatureParameters())
            {
                this.TemperatureR0 = this.TemperatureCalR0;
                this.TemperatureRtda = this.TemperatureCalRtda;
                await SetTemperatureParameters();
                // The re-read after the write makes the displayed fields reflect what the device
                // accepted.
                await GetTemperatureParameters();
            }
        }

        public ReactiveCommand TemperatureCalSaveInfoCommand { get; set; }

        /// <summary>
        /// Appends one calibration record through the base class's CSV helper, tagged with the
        /// product number, serial and MAC address. It uses the device R0 and coefficient as
        /// currently held together with the second calibration resistance.
        /// </summary>
        public void TemperatureSaveInfo()
        {
            CsvTemperatureCal csvtc = new CsvTemperatureCal();
            csvtc.PN = this.SysProductNumber;
            csvtc.SN = this.SysSerial;
            csvtc.MAC = _sfcMaster.macAddress;
            csvtc.R0 = this.TemperatureR0;
            csvtc.R1 = this.TemperatureCalR1;
            csvtc.Rtda = this.TemperatureRtda;
            csvtc.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            if (CsvTemperatureCalAddOne(csvtc) == false)
            {
                this.Message += Environment.NewLine + "Temperature info save failed!";
                return;
            }
            this.Message += Environment.NewLine + "Temperature info save success!";
        }

        public ReactiveList<Sp600ColorMethodItem> ColorimetryMethodList { get; set; }

        /// <summary>
        /// Reads the colour block and then, if the device reports any methods, the methods
        /// themselves. With a count of 0 it returns true and leaves ColorimetryMethodList
        /// unchanged.
        /// </summary>
        public async Task<bool> GetColorPara()
        {
            SP600ColorParameter sp = await _sfcMaster.SP600GetColorPara();
            if (sp == null)
            {
                this.Message += Environment.NewLine + "Rread color parameters failed!";
                return false;
            }
            ColorCRangeT365Min = sp.CRangeT365Min;
            ColorCRangeT365Max = sp.CRangeT365Max;
            ColorCRangeS365Min = sp.CRangeS365Min;
            ColorCRangeS365Max = sp.CRangeS365Max;
            ColorCRangeT420Min = sp.CRangeT420Min;
            ColorCRangeT420Max = sp.CRangeT420Max;
            ColorCRangeS420Min = sp.CRangeS420Min;
            ColorCRangeS420Max = sp.CRangeS420Max;
            ColorcT365 = sp.cT365;
            ColorcS365 = sp.cS365;
            ColorcT420 = sp.cT420;
            ColorcS420 = sp.cS420;
            ColorCurMethodId = sp.CurMethodId;
            // The loop length follows the device's reserved array, which must not exceed the 16
            // entries of ColorRsv.
            for (int i = 0; i < sp.Rsv.Length; i++)
            {
                ColorRsv[i] = sp.Rsv[i];
            }
            ColorMethodNum = sp.MethodNum;
            this.Message += Environment.NewLine + "Rread color parameters success!";
            this.Message += Environment.NewLine + "Color Number: " + ColorMethodNum;
            // A count of 0 skips the method read, so the list and ColorMethod keep whatever an
            // earlier read left.
            if (ColorMethodNum <= 0)
            {
                return true;
            }

            if (await GetColorimetryMethod() == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fetches each method by index into ColorMethod and adds a display row for each one.
        /// ColorMethodNum is then reset to the number of rows actually added.
        /// </summary>
        public async Task<bool> GetColorimetryMethod()
        {
            if (_sfcMaster == null)
            {
                return false;
            }

            ushort i = 0;
            ushort num = 0;
            int flag = 1;
            bool rc = false;

            if (ColorMethodNum <= 0)
            {
                return rc;
            }

            // A fresh array sized to the reported count replaces the earlier one, and
            // SetColorimetryMethod later writes back through it.
            ColorMethod = new SP600ColorMethod[ColorMethodNum];

            this.Message += Environment.NewLine + "Read colorimetry method...";
            // The list is cleared before any device call, so a failure part-way leaves only the
            // methods read so far.
            this.ColorimetryMethodList.Clear();
            for (i = 0; i < ColorMethodNum; i++)
            {
                // A null reply ends the loop with flag 0 and the method returns false.
                SP600ColorMethod cm = await _sfcMaster.SP600GetColorMethod(i);
                if (cm == null)
                {
                    flag = 0;
                    break;
                }
                else
                {
                    ColorMethod[i] = cm;
                }

                Sp600ColorMethodItem cmi = new Sp600ColorMethodItem();
                cmi.Index = (ushort)(i + 1);
                cmi.ID = cm.MethodId;
                cmi.Name = ModbusUtility.ConvertCharToString(cm.Name);
                // An empty name or form stops the loop without clearing flag, so the read still
                // reports success. For example, with 5 methods where the third has an empty name,
                // 2 rows are listed and ColorMethodNum becomes 2, though ColorMethod[2] was
                // already stored.
                if (cmi.Name.Length <= 0)
                {
                    break;
                }
                cmi.Form = ModbusUtility.ConvertCharToString(cm.Form);
                if (cmi.Form.Length <= 0)
                {
                    break;
                }
                // AdChannel is shown through its ToString text, and a null or empty result is
                // normalised to "".
                cmi.AdChannel = cm.AdChannel.ToString();
                if (String.IsNullOrEmpty(cmi.AdChannel))
                {
                    cmi.AdChannel = "";
                }
                cmi.TimeSec1 = cm.Time[0];
                cmi.TimeSec2 = cm.Time[1];
                cmi.TimeSec3 = cm.Time[2];
                cmi.ZeroValue = cm.ZeroValue;
                cmi.SampleValue = cm.SampleValue;
                cmi.Max = cm.Max;
                cmi.Slope = cm.Slope;
                cmi.Intercept = cm.Intercept;
                cmi.DefSlope = cm.DefSlope;
                cmi.DefIntercept = cm.DefIntercept;
                cmi.Absb = cm.Absb;
                cmi.UnitId = cm.UnitId;
                this.ColorimetryMethodList.Add(cmi);
                // flag is set back to 1 after each complete row, so only a null reply leaves it at
                // 0.
                flag = 1;
                num++;
            }

            // Narrowing the count here also limits what SP505ParameterSave exports.
            ColorMethodNum = num;
            if (flag == 0)
            {
                this.Message += Environment.NewLine + "Read colorimetry default method failed!";
            }
            else
            {
                rc = true;
                this.Message += Environment.NewLine + "Read colorimetry default method success!";
            }
            return rc;
        }

        /// <summary>
        /// Copies the editable fields of each list row into the matching ColorMethod entry and
        /// writes them by index. Fields not shown in the list are sent as last read from the
        /// device. ColorMethod must already hold at least as many entries as the list, which a
        /// prior method read provides.
        /// </summary>
        public async Task SetColorimetryMethod()
        {
            bool rc = false;

            // An empty list writes nothing and logs nothing.
            int num = this.ColorimetryMethodList.Count;
            if (num <= 0)
            {
                return;
            }
            this.Message += Environment.NewLine + "Write colorimetry method...";
            for (int i = 0; i < num; i++)
            {
                // Names and forms are converted to fixed-length char arrays the size of the arrays
                // already held, keeping the device's field width.
                ColorMethod[i].Name = ModbusUtility.ConvertStringToChar(this.ColorimetryMethodList[i].Name, ColorMethod[i].Name.Length);
                ColorMethod[i].Form = ModbusUtility.ConvertStringToChar(this.ColorimetryMethodList[i].Form, ColorMethod[i].Form.Length);
                ColorMethod[i].Time[0] = ColorimetryMethodList[i].TimeSec1;
                ColorMethod[i].Time[1] = ColorimetryMethodList[i].TimeSec2;
                ColorMethod[i].Time[2] = ColorimetryMethodList[i].TimeSec3;
                ColorMethod[i].Slope = ColorimetryMethodList[i].Slope;
                ColorMethod[i].Intercept = ColorimetryMethodList[i].Intercept;
                ColorMethod[i].DefSlope = ColorimetryMethodList[i].DefSlope;
                ColorMethod[i].DefIntercept = ColorimetryMethodList[i].DefIntercept;
                ColorMethod[i].UnitId = ColorimetryMethodList[i].UnitId;
                // The first failed write stops the loop, so methods after it are not sent. Methods
                // before it have already been written.
                rc = await _sfcMaster.SP600SetColorMethod(ColorMethod[i], (ushort)i);
                if (rc == false)
                {
                    break;
                }
            }
            if (rc == true)
            {
                this.Message += Environment.NewLine + "Write colorimetry method success!";
            }
            else
            {
                this.Message += Environment.NewLine + "Write colorimetry method failed!";
            }
        }

        public ushort ColorMethodID { get; set; }

        public ReactiveCommand ReadMethodCommad { get; set; }

        public ReactiveCommand WriteMethodCommad { get; set; }

        /// <summary>
        /// Sends the four LED currents in the order T365, S365, T420, S420. The device result is
        /// reported only through Message.
        /// </summary>
        public async Task<bool> SetColorCurrent()
        {
            ushort[] tmp = new ushort[4];
            tmp[0] = ColorcT365;
            tmp[1] = ColorcS365;
            tmp[2] = ColorcT420;
            tmp[3] = ColorcS420;
            if (await _sfcMaster.SP600SetColorCurrent(tmp) == false)
            {
                this.Message += Environment.NewLine + "Set colorimetry current failed!";
            }
            else
            {
                this.Message += Environment.NewLine + "Set colorimetry current success!";
            }
            // The returned value does not depend on the write's outcome.
            return true;
        }

        /// <summary>
        /// Sends ColorMethodID as the method to make current on the device. The ID is used as
        /// entered and is not checked against the list.
        /// </summary>
        public async Task SetColorCurMethod()
        {
            this.Message += Environment.NewLine + "Set current method...";
            if (await _sfcMaster.ColorimetrySetCurMethod(ColorMethodID) == false)
            {
                this.Message += Environment.NewLine + "Set current method failed!";
            }
            else
            {
                this.Message += Environment.NewLine + "Set current method success!";
            }
        }

        public float ColorCalSampleValue { get; set; }

        public ReactiveCommand ColorSetCurMethodCommand { get; set; }

        public ReactiveCommand ColorZeroCurMethodCommand { get; set; }

        public ReactiveCommand ColorMeasureCurMethodCommand { get; set; }

        public ReactiveCommand ColorCalBlankCommand { get; set; }

        public ReactiveCommand ColorSetSampleValueCommand { get; set; }

        public ReactiveCommand ColorCalSlopeCommand { get; set; }

        public ReactiveCommand ColorSetDefaultCommand { get; set; }

        public ReactiveCommand ColorSetCurrentCommand { get; set; }

        public ushort ColorCRangeT365Min { get; set; }
        public ushort ColorCRangeT365Max { get; set; }
        public ushort ColorCRangeS365Min { get; set; }
        public ushort ColorCRangeS365Max { get; set; }
        public ushort ColorCRangeT420Min { get; set; }
        public ushort ColorCRangeT420Max { get; set; }
        public ushort ColorCRangeS420Min { get; set; }
        public ushort ColorCRangeS420Max { get; set; }
        public ushort ColorcT365 { get; set; }
        public ushort ColorcS365 { get; set; }
        public ushort ColorcT420 { get; set; }
        public ushort ColorcS420 { get; set; }
        public ushort ColorCurMethodId;
        public ushort ColorMethodNum;
        public SP600ColorMethod[] ColorMethod;


        /// <summary>
        /// Zeroes the current method. Word 0 of the reply is the status, and words 1 and 2 are the
        /// dark and AD readings that get logged.
        /// </summary>
        public async Task ColorZeroCurMethod()
        {
            ushort[] tmp = await _sfcMaster.ColorZeroCurMethod();
            if (tmp != null)
            {
                // Only a status word of 0 counts as success, and the readings are not stored
                // anywhere.
                if (tmp[0] == 0)
                {
                    this.Message += Environment.NewLine + "Colorimetry zero success!";
                    this.Message += Environment.NewLine + "Dark: " + tmp[1] + ", AD: " + tmp[2];
                }
                else
                {
                    this.Message += Environment.NewLine + "Colorimetry zero failed!";
                }
            }
            else
            {
                this.Message += Environment.NewLine + "Colorimetry zero failed!";
            }
        }

        /// <summary>
        /// Measures with the current method. After the status, dark and AD words, the reply carries
        /// two floats: absorbance and the computed value.
        /// </summary>
        public async Task ColorMeasureCurMethod()
        {
            ushort[] tmp = await _sfcMaster.ColoremetryReadCurMethod();
            if (tmp != null)
            {
                if (tmp[0] == 0)
                {
                    float v1, v2;
                    this.Message += Environment.NewLine + "Colorimetry measure success!";
                    this.Message += Environment.NewLine + "Dark: " + tmp[1] + ", AD: " + tmp[2];

                    // Each float uses the lower-numbered word as its low-order half, so words 3
                    // and 4 give the absorbance and words 5 and 6 give the value.
                    v1 = ModbusUtility.GetSingle(tmp[4], tmp[3]);
                    v2 = ModbusUtility.GetSingle(tmp[6], tmp[5]);
                    this.Message += Environment.NewLine + "abs: " + v1 + ", Value: " + v2;
                }
                else
                {
                    this.Message += Environment.NewLine + "Colorimetry measure failed!";
                }
            }
            else
            {
                this.Message += Environment.NewLine + "Colorimetry measure failed!";
            }
        }

        /// <summary>
        /// Runs the blank calibration and logs the resulting float from words 1 (low) and 2 (high)
        /// when the status word is 0.
        /// </summary>
        public async Task ColorCalBlank()
        {
            ushort[] tmp = await _sfcMaster.ColorCalBlack();
            if (tmp != null)
            {
                if (tmp[0] == 0)
                {
                    float v1;
                    this.Message += Environment.NewLine + "Colorimetry calibrate blank success!";
                    // The float is only logged; the method list is not re-read.
                    v1 = ModbusUtility.GetSingle(tmp[2], tmp[1]);
                    this.Message += Environment.NewLine + "DP2: " + v1;
                }
                else
                {
                    this.Message += Environment.NewLine + "Colorimetry calibrate blank failed!";
                }
            }
            else
            {
                this.Message += Environment.NewLine + "Colorimetry calibrate blank failed!";
            }
        }

        /// <summary>
        /// Sends the sample value used by the following slope calibration.
        /// </summary>
        public async Task ColorSetSample()
        {
            if (await _sfcMaster.ColorCalSetSample(this.ColorCalSampleValue))
            {
                this.Message += Environment.NewLine + "Colorimetry set sample value success!";
            }
            else
            {
                this.Message += Environment.NewLine + "Colorimetry set sample value failed!";
            }
        }

        /// <summary>
        /// Runs the slope calibration on the sample value sent earlier and logs the returned float
        /// from words 1 and 2.
        /// </summary>
        public async Task ColorCalSlope()
        {
            ushort[] tmp = await _sfcMaster.ColorCalSlope();
            if (tmp != null)
            {
                if (tmp[0] == 0)
                {
                    float v1;
                    this.Message += Environment.NewLine + "Colorimetry calibrate slope success!";
                    v1 = ModbusUtility.GetSingle(tmp[2], tmp[1]);
                    this.Message += Environment.NewLine + "DP1: " + v1;
                }
                else
                {
                    this.Message += Environment.NewLine + "Colorimetry calibrate slope failed!";
                }
            }
            else
            {
                this.Message += Environment.NewLine + "Colorimetry calibrate slope failed!";
            }
        }

        /// <summary>
        /// Restores the current method's default calibration and logs both returned floats.
        /// </summary>
        public async Task ColorCalResumeDefault()
        {
            ushort[] tmp = await _sfcMaster.ColorCalResumeDefault();
            if (tmp != null)
            {
                if (tmp[0] == 0)
                {
                    float v1, v2;
                    this.Message += Environment.NewLine + "Colorimetry resume default success!";
                    v1 = ModbusUtility.GetSingle(tmp[2], tmp[1]);
                    this.Message += Environment.NewLine + "DP1: " + v1;
                    v2 = ModbusUtility.GetSingle(tmp[4], tmp[3]);
                    this.Message += Environment.NewLine + "DP2: " + v2;
                    // After a successful restore the method list is re-read so the table shows the
                    // restored slope and intercept.
                    await this.GetColorimetryMethod();
                }
                else
                {
                    this.Message += Environment.NewLine + "Colorimetry resume default failed!";
                }
            }
            else
            {
                this.Message += Environment.NewLine + "Colorimetry resume default failed!";
            }
        }

        /// <summary>
        /// Snapshots the values currently held by the view model into one export record; nothing is
        /// re-read from the device first. The "excel" style goes to the Excel writer and any other
        /// style goes to CSV.
        /// </summary>
        public void SP505ParameterSave(string style)
        {
            CsvSP710Para csvsp710para = new CsvSP710Para();
            csvsp710para.PN = this.SysProductNumber;
            csvsp710para.SN = this.SysSerial;
            csvsp710para.MAC = _sfcMaster.macAddress;
            csvsp710para.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            csvsp710para.SysDeviceName = this.SysDeviceName;
            csvsp710para.SysHardVersion = this.SysHardVersion;
            csvsp710para.SysSoftVersion = this.SysSoftVersion;
            csvsp710para.PowerOffTime = this.PowerOffTime;
            csvsp710para.ScreenOffTime = this.ScreenOffTime;
            csvsp710para.Cond.Rg[0] = this.CondRg0;
            csvsp710para.Cond.Rg[1] = this.CondRg1;
            csvsp710para.Cond.Rg[2] = this.CondRg2;
            csvsp710para.Cond.Rg[3] = this.CondRg3;
            csvsp710para.Cond.SampleRX[0] = this.CondSampleRx0;
            csvsp710para.Cond.SampleRX[1] = this.CondSampleRx1;
            csvsp710para.Cond.SampleRX[2] = this.CondSampleRx2;
            csvsp710para.Cond.SampleRX[3] = this.CondSampleRx3;
            csvsp710para.Cond.TempCp = this.CondTempCp;
            csvsp710para.Cond.CondK = this.CondCondK;
            csvsp710para.Cond.Intercept = this.CondIntercept;
            csvsp710para.Cond.PowFactor = this.CondPowFactor;
            csvsp710para.Cond.Rmeasure = this.CondRmeasure;
            // The export stores Form in the device's one-based numbering, while the temperature
            // unit below is exported as the zero-based UI index.
            csvsp710para.Cond.Form = (ushort)(CondForm + 1);
            csvsp710para.Cond.TdsFactor = this.CondTdsFactor;
            csvsp710para.Cond.CondSolution = this.CondSolution;
            csvsp710para.Cond.UserDefineCond = this.CondUserDefineCond;
            csvsp710para.Cond.CondEndingPointLimit = CondEndingPointLimit;
            csvsp710para.Cond.CondEndingPointAbsLimit = CondEndingPointAbsLimit;
            csvsp710para.Cond.CondEndingPointLimitSolution = CondEndingPointLimitSolution;
            csvsp710para.Cond.CondEndingPointAbsLimitSolution = CondEndingPointAbsLimitSolution;
            // Maps the zero-based form index to a label: 1 is "TDS", 2 is "Resistance", and
            // anything else is "Conductivity".
            if (CondForm == 1)
            {
                csvsp710para.Cond.SForm = "TDS";
            }
            else if (CondForm == 2)
            {
                csvsp710para.Cond.SForm = "Resistance";
            }
            else
            {
                csvsp710para.Cond.SForm = "Conductivity";
            }
            csvsp710para.Temp.TempK = this.TemperatureTempK;
            csvsp710para.Temp.TempB = this.TemperatureTempB;
            csvsp710para.Temp.TempRx = this.TemperatureRx;
            csvsp710para.Temp.R0 = this.TemperatureR0;
            csvsp710para.Temp.RtdA = this.TemperatureRtda;
            csvsp710para.Temp.Unit = this.TemperatureUnit;
            csvsp710para.Temp.Factor = this.TemperatureFactor;
            csvsp710para.ColorNum = ColorMethodNum;
            // Exports the first ColorMethodNum methods from ColorMethod, so the count and array
            // must come from the same method read.
            csvsp710para.Color = CsvColors(ColorMethod, csvsp710para.ColorNum);
            bool rc;
            if (style == "excel")
            {
                rc = ExcelSP710ParaSave(csvsp710para);
            }
            else
            {
                rc = CsvSP710ParaSave(csvsp710para);
            }
            if (rc == false)
            {
                this.Message += Environment.NewLine + "Parameters save failed!";
                return;
            }
            this.Message += Environment.NewLine + "Parameters save success!";
        }

        public ReactiveCommand SP505ParaSaveCommand { get; set; }

        public int DatalogFilesNum { get; set; }
        public string FileLogName { get; set; }

        public ReactiveCommand ReadFileListCommand { get; set; }
        public ReactiveCommand ClearDataLogCommand { get; set; }

        public ReactiveCommand ReadFileContentCommand { get; set; }
        public ReactiveCommand DeleteLogFileCommand { get; set; }
        public ObservableCollection<LogFileName> LogFileNameList { get; set; }

        public ReactiveList<DataLogFile> SLogFileNameList { get; set; }

        public ReactiveList<DataLog> FileLogRecordList { get; set; }


        public DatalogFileInfo FileInfo;
        public DatalogFileNames FileName;

        /// <summary>
        /// Clears every list and the per-file cache, reads the log directory, and builds one row
        /// per file with its record count. Records themselves are loaded later by ReadLogFile.
        /// </summary>
        public async Task ReadFileList()
        {
            // Clearing LogList and LogListFileName also invalidates the cache used by
            // SelectChangeShowLogFile until the lists are rebuilt.
            this.LogFileNameList.Clear();
            this.SLogFileNameList.Clear();
            this.FileLogRecordList.Clear();
            FileLogName = "";
            LogList = null;
            this.LogListFileName = null;
            var dialogs = Mvx.Resolve<IUserDialogs>();
            // The loading overlay stays up only for the info and name reads, and disposing it at
            // the end of the block hides it.
            using (dialogs.Loading("Reading data logs...", null, null, true, MaskType.Gradient))
            {
                // FileInfo is read only once per instance, and later calls reuse the cached info,
                // including its file count and name length.
                if (FileInfo == null)
                {
                    FileInfo = await _sfcMaster.ReadDatalogInfo();
                    if (FileInfo != null)
                    {
                        DatalogFilesNum = FileInfo.FileNumber;
                    }
                }
                if (FileInfo != null)
                {
                    FileName = await _sfcMaster.ReadDatalogFileNames(FileInfo);
                }
            }
            // FileName keeps its previous value when the info read fails, so an earlier listing
            // can be rebuilt here.
            if (FileName != null)
            {
                bool flag = true;
                // One record cache and one name slot per file, indexed like the file rows. Name
                // slots start empty, so SelectChangeShowLogFile finds nothing until ReadLogFile
                // fills them.
                LogList = new List<DatalogRecord>[FileName.FileNames.Count];
                LogListFileName = new string[FileName.FileNames.Count];
                for (int i = 0; i < this.LogList.Length; i++)
                {
                    this.LogList[i] = new List<DatalogRecord>();
                    this.LogListFileName[i] = "";
                }

                for (int i = 0; i < FileName.FileNames.Count; i++)
                {
                    this.LogList[i].Clear();
                    LogFileName l = new LogFileName();
                    l.Index = (ushort)(i + 1);
                    l.FileName = FileName.FileNames[i];
                    this.LogFileNameList.Add(l);
                    DataLogFile dl = new DataLogFile(i + 1);
                    dl.Index = (ushort)(i + 1);
                    dl.FileName = FileName.FileNames[i];
                    dl.RecordCount = 0;
                    if (flag == true)
                    {
                        // A record count of 0 leaves RecordCount at 0, and ReadLogFile queries it
                        // again on demand.
                        ushort tmp = await _sfcMaster.ReadDatalogFileLogCount(FileName.FileNames[i], (int)FileInfo.NameLength);
                        if (tmp != 0)
                        {
                            dl.RecordCount = tmp;
                        }
                    }
                    else
                    {
                        flag = false;
                    }
                    this.SLogFileNameList.Add(dl);
                }
            }
        }

        /// <summary>
        /// Clears the device's data logs. The result is not checked, and the lists on screen stay
        /// as they were until ReadFileList is run again.
        /// </summary>
        public async Task ClearAllDataLog()
        {
            if (_sfcMaster == null)
            {
                return;
            }
            await _sfcMaster.ClearDatalog();
        }

        /// <summary>
        /// LogList and LogListFileName are parallel arrays indexed like SLogFileNameList; the first
        /// holds the records read for each file and the second the name they belong to.
        /// </summary>
        public DatalogRecord[] EventLogFileList;
        public DatalogRecord[][] DateLogList;
        public List<DatalogRecord>[] LogList;
        public string[] LogListFileName;
        public bool EnableFilesList { get; set; } = true;

        /// <summary>
        /// Loads every record of the first file in logFileNames. The records are shown in
        /// FileLogRecordList and cached in LogList for quick redisplay.
        /// </summary>
        public async Task ReadLogFile(List<DataLogFile> logFileNames)
        {
            // The file list is disabled while records are read so that another file cannot be
            // selected part-way. It is enabled again only after the loop ends.
            EnableFilesList = false;
            int Index = 0;
            this.FileLogRecordList.Clear();

            // Files are matched by name against the listed rows. If no row matches, Index stays 0
            // and the cache slot of the first file is used.
            FileLogName = logFileNames[0].FileName;
            for (int i = 0; i < this.SLogFileNameList.Count; i++)
            {
                if (this.SLogFileNameList[i].FileName == logFileNames[0].FileName)
                {
                    // A count still 0 from the listing is fetched now and stored on both the row
                    // and the argument. This uses FileInfo, so ReadFileList must have read it.
                    if (this.SLogFileNameList[i].RecordCount == 0)
                    {
                        ushort tmp = await _sfcMaster.ReadDatalogFileLogCount(logFileNames[0].FileName, (int)FileInfo.NameLength);
                        logFileNames[0].RecordCount = tmp;
                        this.SLogFileNameList[i].RecordCount = logFileNames[0].RecordCount;
                    }
                    else
                    {
                        logFileNames[0].RecordCount = this.SLogFileNameList[i].RecordCount;
                    }
                    Index = i;
                    break;
                }
            }

            // The cache is touched only when ReadFileList built it and it covers Index.
            if ((this.LogList != null) && (this.LogList.Length >= (Index + 1)))
            {
                this.LogList[Index].Clear();
                this.LogListFileName[Index] = FileLogName;
            }

            // Records are read one by one using the file's one-based Index minus one and the
            // record number. The SP700B flag is taken from the ProductId set by the last system
            // read.
            for (int i = 0; i < logFileNames[0].RecordCount; i++)
            {
                DatalogRecord record = await _sfcMaster.ReadDatalogRecord((ushort)(logFileNames[0].Index - 1), (ushort)i, ProductId.IsSP700B(), -1);
                if (record == null)
                {
                    break;
                }
                // Records whose DataTime is the default value are skipped without ending the loop,
                // while a null record ends it.
                if (record.DataTime == default)
                {
                    continue; // a record with an invalid date: skipped
                }
                DataLog d = new DataLog((int)record.No);
                d.Index = (ushort)record.No;
                d.Type = record.LogRecordTypeString;
                d.Time = record.DataTimeString;
                d.Content = record.LogFactoryContent;
                this.FileLogRecordList.Add(d);
                // The cache keeps only the records that were shown, so a later redisplay matches
                // this read.
                if ((this.LogList != null) && (this.LogList.Length >= (Index + 1)))
                {
                    this.LogList[Index].Add(record);
                }
            }
            // Only reached when no exception occurs; an exception during the reads leaves the file
            // list disabled.
            EnableFilesList = true;
        }

        /// <summary>
        /// Redisplays a file's records from LogList without any device access. It needs
        /// ReadFileList to have built the arrays and ReadLogFile to have filled that file's name
        /// slot.
        /// </summary>
        public void SelectChangeShowLogFile(string FileName)
        {
            int i;
            int Index = -1;
            for (i = 0; i < this.LogListFileName.Length; i++)
            {
                if (FileName == this.LogListFileName[i])
                {
                    Index = i;
                    break;
                }
            }
            // A name that has not been read yet in this listing matches no slot, and the display
            // is left unchanged.
            if (Index < 0)
            {
                return;
            }

            this.FileLogRecordList.Clear();

            FileLogName = this.SLogFileNameList[Index].FileName;
            // Rebuilds the display rows from the cached records in the order they were read.
            for (i = 0; i < this.LogList[Index].Count; i++)
            {
                DatalogRecord record = this.LogList[Index][i];
                DataLog d = new DataLog((int)record.No);
                d.Index = (ushort)record.No;
                d.Type = record.LogRecordTypeString;
                d.Time = record.DataTimeString;
                d.Content = record.LogFactoryContent;
                this.FileLogRecordList.Add(d);
            }
        }
    }
}
