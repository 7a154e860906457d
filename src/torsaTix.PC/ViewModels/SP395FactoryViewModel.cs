/*
 * Drives a factory tab for one device through an SP395ModbusRtuMaster. The constructor binds each
 * UI command to an async method. Those methods either read parameter blocks from the device into
 * bindable properties, or pack the properties back into parameter objects and write them. Outcomes
 * are appended as lines to the shared Message string, which serves as the tab's log. The hardware
 * version read by GetSystemParameters switches between the old HST/NDSA layout and the new PTSA
 * layout, and also picks the formula branch in the PTSA slope, value and t1 calculations. PTSA
 * calibration is stateful: DI, 100 ppb and NO.8 AD snapshots are held in arrays and must be
 * captured before the slope or t1 calculation accepts them, while the datalog part caches each
 * file's records by file position so a file can be shown again without rereading the device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;
using Acr.UserDialogs;
using CsvHelper;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using ReactiveUI;
using ReactiveUI.Legacy;
using torsaTix.Model;
using torsaTix.Modbus;
using torsaTix.Core.ViewModels;
using DatalogFileInfo = torsaTix.Model.DatalogFileInfo;
using System.Windows;
using Modbus.Utility;

namespace torsaTix.PC.ViewModels
{
    public partial class SP395FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        /// <summary>
        /// Set on the first OnLoaded call so the initial read sequence runs once per instance. A
        /// second loaded event from the view is then ignored.
        /// </summary>
        private bool _loaded = false;

        /// <summary>
        /// This is the base class's ModbusRtuMaster cast with `as`, so it is null if the master is
        /// any other type. GetPtsaParametersNew, GetCondParametersNew and ClearAllDataLog return
        /// early on null. The other methods dereference it directly.
        /// </summary>
        private SP395ModbusRtuMaster _sfcMaster;
        Sp7X9XDatalogXFViewModel _datalogViewModel;
        public Sp7X9XDatalogXFViewModel DatalogViewModel
        {
            get
            {
                return this._datalogViewModel;
            }

            protected set
            {
                // The equality guard skips the change notification when the same instance is
                // assigned again. The same guard pattern appears in the properties throughout this
                // class.
                if (System.Object.Equals(this._datalogViewModel, value))
                {
                    return;
                }

                this._datalogViewModel = value;
                this.RaisePropertyChanged(() => this.DatalogViewModel);
            }
        }

        /// <summary>
        /// Created in the constructor only for devices that are not a TcpModbusRtuDevice. For TCP
        /// devices it stays null and the upgrade area is hidden through isSupportUprage.
        /// </summary>
        FileBootViewModel _bootViewModel;
        public FileBootViewModel BootViewModel
        {
            get
            {
                return this._bootViewModel;
            }

            set
            {
                if (System.Object.Equals(this._bootViewModel, value))
                {
                    return;
                }

                this._bootViewModel = value;
                this.RaisePropertyChanged(() => this.BootViewModel);
            }
        }

        /// <summary>
        /// Pause inserted between consecutive writes and rereads in the three device-type
        /// sequences. When WorkStatus shows factory mode, FactoryDelayTimeMs is awaited as well, so
        /// each pause is 1500 ms outside factory mode and 3000 ms inside it.
        /// </summary>
        private const int DelayTimeMs = 1500;
        /// <summary>
        /// 工厂测试时修改参数之后延时下，不然设备出来的值不正确。
        /// </summary>
        private const int FactoryDelayTimeMs = 1500;

        /// <summary>
        /// Performs no device I/O. It only resolves the master, chooses the upgrade UI, binds
        /// commands and seeds defaults, so the first reads happen later in OnLoaded.
        /// </summary>
        public SP395FactoryViewModel(ModbusRtuDevice modbusDevice, ProductId id) : base("Factory", modbusDevice, id)
        {
            this.ProductId = id;
            // 协议接口
            this._sfcMaster = ModbusRtuMaster as SP395ModbusRtuMaster;

            // 支持远程升级，wifi api路径有变化，升级界面有差异
            if (modbusDevice.GetType() == typeof(TcpModbusRtuDevice))
            {
                this.isSupportUprage = Visibility.Hidden;
            }
            else
            {
                this.isSupportUprage = Visibility.Visible;
                // The boot view model shares the same modbusDevice and ProductId as this tab. Its
                // firmware sub-view is flagged non-user here, right after creation.
                this.BootViewModel = new SP400BootViewModel(modbusDevice, id);

                BootViewModel.Info = "App  Mode";
                BootViewModel.UpdateFirmwareViewModel.isUser = false;
            }

            // CreateFromTask runs the async method each time the command executes. Variants with a
            // string type argument receive the binding's command parameter: the selection text for
            // SetWorkStatus and the typed number for the max-value setters.
            GetWorkStatusCommand = ReactiveCommand.CreateFromTask(GetWorkStatus);
            SetWorkStatusCommand = ReactiveCommand.CreateFromTask<string>(SetWorkStatus);

            SysSetSerialCommand = ReactiveCommand.CreateFromTask(SetSystemSerial);
            SysSetHardVersionCommand = ReactiveCommand.CreateFromTask(SetSystemHardversion);
            SysSetSP395Command = ReactiveCommand.CreateFromTask(SetSystemDeviceSP395);
            SysSetSP395TCommand = ReactiveCommand.CreateFromTask(SetSystemDeviceSP395T);
            SysSetSP395NCommand = ReactiveCommand.CreateFromTask(SetSystemDeviceSP395N);
            SetPowerOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysPowerOffTime);
            SetScreenOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysScreenOffTime);
            // Here `<bool>` is the command's result type, not a parameter. GetSystemParameters
            // takes no argument and returns Task<bool>, and the same holds for the other
            // bool-typed PTSA and conductivity read commands.
            SysReadCommand = ReactiveCommand.CreateFromTask<bool>(GetSystemParameters);
            SysFactoryDefaultCommand = ReactiveCommand.CreateFromTask(SetFactoryDefault);

            NdsaReadCommand = ReactiveCommand.CreateFromTask(GetNdsaParameters);
            NdsaWriteCommand = ReactiveCommand.CreateFromTask(SetNdsaParameters);
            NdsaReadAdCommand = ReactiveCommand.CreateFromTask(NdsaReadAD);
            NdsaAutoCurrentCommand = ReactiveCommand.CreateFromTask(NdsaAutoCurrent);
            // Receives the max value as text. SetNdsaMaxValue parses it with Int32.Parse, so
            // non-numeric text throws inside the command.
            NdsaSetMaxValueCommand = ReactiveCommand.CreateFromTask<string>(SetNdsaMaxValue);

            HstReadCommand = ReactiveCommand.CreateFromTask(GetHstParameters);
            HstWriteCommand = ReactiveCommand.CreateFromTask(SetHstParameters);
            HstReadAdCommand = ReactiveCommand.CreateFromTask(HstReadAD);
            HstAutoCurrentCommand = ReactiveCommand.CreateFromTask(HstAutoCurrent);

            PtsaAutoCurrentCommand = ReactiveCommand.CreateFromTask(PtsaAutoCurrent);
            PtsaReadAdCommand = ReactiveCommand.CreateFromTask(PtsaReadAD);
            PtsaShieldCheckCommand = ReactiveCommand.CreateFromTask(PtsaShieldCheck);
            // The advanced calibration step counter starts at 0. Writing stays disabled until
            // PtsaAdvCalCaculate or PtsaAdvCalCaculateNew accepts a residual.
            this.PtsaAdvCalNum = 0;
            this.PtsaAdvWriteEnable = false;
            PtsaAdvCalCommand = ReactiveCommand.CreateFromTask(PtsaAdvCal);
            PtsaAdvCalReadCommand = ReactiveCommand.CreateFromTask(PtsaReadAdvCalResult);
            PtsaAdvCaculateCommand = ReactiveCommand.CreateFromTask(PtsaAdvCalCaculate);
            PtsaAdvCalWriteCommand = ReactiveCommand.CreateFromTask(PtsaAdvCalWrite);
            PtsaT1AutoSetCommand = ReactiveCommand.CreateFromTask(PtsaAutoSetT1);
            PtsaMeasureCommand = ReactiveCommand.CreateFromTask<bool>(PtsaReadValue);
            PtsaCalZeroCommand = ReactiveCommand.CreateFromTask(PtsaReadCalZeroValue);
            PtsaSetCalSolutionCommand = ReactiveCommand.CreateFromTask(PtsaSetCalSolution);
            PtsaReadCalSolutionCommand = ReactiveCommand.CreateFromTask(PtsaReadCalSolution);
            // Default concentration sent by PtsaSetCalSolution until the user edits
            // PtsaCalSolution.
            this.PtsaCalSolution = 100;
            SetMaxValueCommand = ReactiveCommand.CreateFromTask<string>(SetPtsaMaxValue);
            PtsaReadCommand = ReactiveCommand.CreateFromTask<bool>(GetPtsaParametersNew);
            PtsaWriteCommand = ReactiveCommand.CreateFromTask<bool>(SetPtsaParametersNew);
            PtsaAdvCaculateNewCommand = ReactiveCommand.CreateFromTask(PtsaAdvCalCaculateNew);
            PtsaRereadCommand = ReactiveCommand.CreateFromTask(PtsaReread);
            // ReactiveCommand.Create is used for the two synchronous methods, which only format
            // the log or write a CSV file and do no device I/O.
            PtsaShowRereadValueCommand = ReactiveCommand.Create(PtsaShowRereadValue);
            PtsaParaSaveCommand = ReactiveCommand.Create(PtsaSaveInfo);

            // These are the t1 search bounds for PtsaAutoSetT1. Starting at 0.045985 with step
            // 0.01 inside [0, 0.1], the search can rise five steps to 0.095985 before 0.105985
            // leaves the range, or fall four steps to 0.005985 before -0.004015 does. A reading
            // between 97 and 100.5 ends it.
            this.Ptsat1Start = 0.045985F;
            this.Ptsat1Step = 0.01F;
            this.Ptsat1Max = 0.1F;
            this.Ptsat1Min = 0.0F;
            this.PtsaEndPointMax = 100.5F;
            this.PtsaEndPointMin = 97F;
            this.PtsatMeasureDICommand = ReactiveCommand.CreateFromTask<bool>(PtsaMeasureDI);
            this.PtsatMeasure100Command = ReactiveCommand.CreateFromTask<bool>(PtsaMeasure100);
            this.PtsatMeasureNO8Command = ReactiveCommand.CreateFromTask<bool>(PtsaMeasureNO8);
            // Built with Create rather than CreateFromTask, so the command's result is the Task
            // returned by PtsaCalibrate. The command's own execution ends when that Task object is
            // returned, not when the calculation and write inside it finish.
            // PtsatCaculateT1Command below works the same way.
            this.PtsaCalibrateCommand = ReactiveCommand.Create<Task<bool>>(PtsaCalibrate);
            this.PtsaWriteSlopeCommand = ReactiveCommand.CreateFromTask<bool>(PtsaCalWriteSlope);
            PtsatCaculateT1Command = ReactiveCommand.Create<Task<bool>>(PtsaCaculateT1);
            PtsatWriteT1Command = ReactiveCommand.CreateFromTask<bool>(PtsaCalWriteT1);

            // New-version layout is the default until GetSystemParameters parses the hardware
            // version. If the system read fails, OnLoaded therefore still reads the PTSA block.
            this.IsNewVer = Visibility.Visible;
            this.IsOldVer = Visibility.Collapsed;

            this.CondReadCommand = ReactiveCommand.CreateFromTask<bool>(GetCondParametersNew);
            this.CondWriteCommand = ReactiveCommand.CreateFromTask(SetCondParametersNew);
            this.CondCalRCommand = ReactiveCommand.CreateFromTask(ConductivityCalResistorNew);
            this.SetCondCalibSolutionCommand = ReactiveCommand.CreateFromTask(SetCalCondSolution);
            this.CalibrateCondCommand = ReactiveCommand.CreateFromTask(CalibrateConductivity);
            this.MeasureCondCommand = ReactiveCommand.CreateFromTask(MeasureConductivity);
            this.CondTestDataCommand = ReactiveCommand.CreateFromTask(GetCondTestData);

            // The string parameter selects the output format. SP395ParameterSave only produces a
            // file for "excel"; any other value is logged as a failed save.
            this.SP395ParaSaveCommand = ReactiveCommand.Create<string>(SP395ParameterSave);

            this.ReadFileListCommand = ReactiveCommand.CreateFromTask(ReadFileList);
            this.ClearDataLogCommand = ReactiveCommand.CreateFromTask(ClearAllDataLog);
            // A null selection returns a completed task. Otherwise the single file is wrapped in a
            // one-element list, because ReadLogFile only looks at the first element.
            this.ReadFileContentCommand = ReactiveCommand.CreateFromTask<DataLogFile>(file => file == null ? Task.CompletedTask : ReadLogFile(new List<DataLogFile> { file }));

            // The collections are created once here. ReadFileList clears them instead of replacing
            // them, so bindings keep pointing at the same instances.
            this.LogFileNameList = new ObservableCollection<LogFileName>();
            this.SLogFileNameList = new ReactiveList<DataLogFile>();
            this.FileLogRecordList = new ReactiveList<DataLog>();
        }

        /// <summary>
        /// The initial read sequence: work status, then the system block, then the parameter blocks
        /// for whichever layout the hardware version selected. The order matters because IsOldVer
        /// and IsNewVer are only updated inside GetSystemParameters. It is async void, so the
        /// caller cannot await it.
        /// </summary>
        public async void OnLoaded()
        {
            if (!this._loaded)
            {
                // The flag is set before the first await, so a second call that arrives while the
                // reads are still pending also returns immediately.
                this._loaded = true;

                await this.GetWorkStatus();
                await this.GetSystemParameters();
                // After GetSystemParameters exactly one of the two visibilities is Visible. Only
                // one of these branches runs: old hardware reads HST and NDSA, new hardware reads
                // PTSA.
                if (IsOldVer == Visibility.Visible)
                {
                    await GetHstParameters();
                    await GetNdsaParameters();
                }
                if (IsNewVer == Visibility.Visible)
                {
                    await GetPtsaParametersNew();
                }
            }
        }

        /// <summary>
        /// Exports the values currently held in the properties, not a fresh device read, into a
        /// CsvSP395Para and hands it to ExcelSP395ParaSave. Old-version hardware is refused up
        /// front because the PTSA fields are only loaded for the new layout.
        /// </summary>
        public void SP395ParameterSave(string style)
        {
            if (this.IsNewVer != Visibility.Visible)
            {
                this.Message += Environment.NewLine + "Parameters save failed!";
                return;
            }

            this.Message += Environment.NewLine + "Please wait...";
            Task.Delay(100);
            // The record carries identity first (product number, serial, MAC, local timestamp),
            // then system settings, then the PTSA calibration block.
            CsvSP395Para csvData = new CsvSP395Para();
            csvData.PN = this.SysProductNumber;
            csvData.SN = this.SysSerial;
            // The MAC comes from the master object, not from this class's properties, so it is
            // whatever the master last obtained.
            csvData.MAC = this._sfcMaster.macAddress;
            // The timestamp uses the local clock in a sortable year-first format, for example
            // 2000-01-31 08:05:09.
            csvData.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            csvData.SysDeviceName = this.SysDeviceName;
            csvData.SysHardVersion = this.SysHardVersion;
            csvData.SysSoftVersion = this.SysSoftVersion;
            csvData.PowerOffTime = this.PowerOffTime;
            csvData.ScreenOffTime = this.ScreenOffTime;

            // The PTSA fields mirror SetPtsaParametersNew's packing, plus PtsaCalInfo, the text
            // form of PtsaCalResult produced by GetPtsaParametersNew.
            csvData.Ptsa.f1 = this.PtsaSlope;
            csvData.Ptsa.t1 = this.PtsaT1;
            csvData.Ptsa.t2 = this.PtsaT2;
            csvData.Ptsa.cT365 = this.PtsacT365;
            csvData.Ptsa.cS365 = this.PtsacS365;
            csvData.Ptsa.cT420 = this.PtsacT420;
            csvData.Ptsa.cS420 = this.PtsacS420;
            csvData.Ptsa.t365Di = this.PtsaT365Di;
            csvData.Ptsa.t365d = this.Ptsat365d;
            csvData.Ptsa.s365Di = this.PtsaS365Di;
            csvData.Ptsa.s365d = this.Ptsas365d;
            csvData.Ptsa.t420Di = this.PtsaT420Di;
            csvData.Ptsa.t420d = this.Ptsat420d;
            csvData.Ptsa.s420Di = this.PtsaS420Di;
            csvData.Ptsa.s420d = this.Ptsas420d;
            csvData.Ptsa.Solution = this.PtsaSolution;
            csvData.Ptsa.CalResult = this.PtsaCalResult;
            csvData.Ptsa.PtsaCalInfo = this.PtsaCalInfo;
            csvData.Ptsa.MinRange = this.PtsaMinValue;
            csvData.Ptsa.MaxRange = this.PtsaMaxValue;
            csvData.Ptsa.ColorThreshold = this.PtsaColorThreshold;
            csvData.Ptsa.TurbThreshold = this.PtsaTurbThreshold;
            csvData.Ptsa.SName = this.PtsaProductName;
            csvData.Ptsa.Ratio = this.PtsaProductFactor;

            csvData.Ptsa.S365SwitchGate = this.PtsaS365SwitchGate;

            // rc starts false, so any style other than "excel" falls through to the failure
            // message without attempting a write.
            bool rc = false;
            if (style == "excel")
            {
                rc = ExcelSP395ParaSave(csvData);
            }
            if (!rc)
            {
                this.Message += Environment.NewLine + "Parameters save failed!";
            }
            else
            {
                this.Message += Environment.NewLine + "Parameters save success!";
            }
        }

        /// <summary>
        /// Restores factory defaults on the device. The reply is compared to the exact text
        /// "success"; any other reply skips the reload. After a successful reset, work status,
        /// system, HST and NDSA blocks are read again, but the PTSA block is not, so PTSA
        /// properties keep their earlier values until the next PTSA read.
        /// </summary>
        public async Task SetFactoryDefault()
        {
            var rc = await this._sfcMaster.ParamLoadFactoryDefault();
            this.Message += Environment.NewLine + "Factory Default " + rc + "!";

            if (rc == "success")
            {
                await this.GetWorkStatus();
                await this.GetSystemParameters();
                await this.GetHstParameters();
                await this.GetNdsaParameters();
            }
        }

        /// <summary>
        /// Sends the selection text to the device. Only on the exact reply "OK!" does it update
        /// WorkStatus locally. "factory" produces the factory text that the device-type sequences
        /// compare against; any other selection, including misspelled ones, produces the user text.
        /// </summary>
        public async Task SetWorkStatus(string selection)
        {
            string rc = await this._sfcMaster.SetWorkStatus(selection);
            this.Message += Environment.NewLine + "Set " + selection + "work status " + rc;

            if (rc == "OK!")
            {
                if (selection == "factory")
                {
                    this.WorkStatus = "Factory work status!";
                }
                else
                {
                    this.WorkStatus = "User work status!";
                }
            }
        }

        /// <summary>
        /// Stores the device's reply verbatim. The device-type sequences add FactoryDelayTimeMs
        /// only when this text equals their factory literal exactly.
        /// </summary>
        public async Task GetWorkStatus()
        {
            string rc = await this._sfcMaster.GetWorkStatus();
            this.WorkStatus = rc;
            this.Message += Environment.NewLine + "Work status: " + rc;
        }

        /// <summary>
        /// Writes SysDeviceName exactly as it stands in the property, with no trimming or length
        /// check in this method.
        /// </summary>
        public async Task SetSystemDeviceName()
        {
            if (await this._sfcMaster.SysSetDeviceName(this.SysDeviceName))
            {
                this.Message += Environment.NewLine + "Set device name success!";
            }
            else
            {
                this.Message += Environment.NewLine + "Set device name failed!";
            }
        }

        /// <summary>
        /// Turns the device into the variant this method names. Order: write product number, pause,
        /// write device name, pause, reread the system block, then on new hardware read PTSA, set
        /// product name and max value, write the whole PTSA block, pause, and reread. A failed step
        /// logs and returns, so later steps never run. The T and N variants below differ only in
        /// their four constants.
        /// </summary>
        public async Task SetSystemDeviceSP395()
        {
            // GetSystemParameters maps this product number back to this variant's DeviceType text.
            // The two must be changed together.
            uint prNum = 50209;
            if (!await this._sfcMaster.SysSetProductNumber(prNum))
            {
                this.Message += Environment.NewLine + "Set device as SP-395 failed!";
                return;
            }
            else
            {
                this.Message += Environment.NewLine + "Set device as SP-395 sucess!";
            }

            // Pause after the product-number write before the next command. It is doubled in
            // factory work status.
            await Task.Delay(DelayTimeMs);
            if (this.WorkStatus == "Factory work status!")
            {
                await Task.Delay(FactoryDelayTimeMs);
            }

            // The name is sent from DeviceName, not SysDeviceName. SysDeviceName is refreshed from
            // the device by the system reread further down.
            this.DeviceName = "SP-395";
            bool rc = await this._sfcMaster.SysSetDeviceName(this.DeviceName);
            if (!rc)
            {
                this.Message += Environment.NewLine + "Set device name failed!";
                return;
            }
            else
            {
                this.Message += Environment.NewLine + "Set device name sucess!";
            }

            await Task.Delay(DelayTimeMs);
            if (this.WorkStatus == "Factory work status!")
            {
                await Task.Delay(FactoryDelayTimeMs);
            }

            // The reread also re-evaluates IsNewVer from the device's hardware version, so the
            // PTSA branch below follows what the device reports now.
            rc = await GetSystemParameters();
            if (!rc)
            {
                return;
            }

            // get ptsa
            if (this.IsNewVer == Visibility.Visible)
            {
                // The PTSA block is read first because SetPtsaParametersNew writes every field.
                // Only product name and max value should change; everything else is sent back
                // unchanged.
                rc = await GetPtsaParametersNew();
                if (rc)
                {
                    // set ptsa max value and product name
                    this.PtsaProductName = "HST";
                    this.PtsaMaxValue = 7.5F;

                    // The block is written with the new name and maximum. On failure the
                    // properties still show the edited values, because the reread below is
                    // skipped.
                    rc = await this.SetPtsaParametersNew();
                    await Task.Delay(DelayTimeMs);
                    if (this.WorkStatus == "Factory work status!")
                    {
                        await Task.Delay(FactoryDelayTimeMs);
                    }
                    if (rc)
                    {
                        // The reread makes the properties reflect what the device actually stored
                        // after the write.
                        await GetPtsaParametersNew();
                    }
                }
            }
        }

        /// <summary>
        /// Same sequence as SetSystemDeviceSP395, with this variant's product number, device name,
        /// PTSA product name and a maximum of 10.
        /// </summary>
        public async Task SetSystemDeviceSP395T()
        {
            // GetSystemParameters maps this number to this variant's DeviceType text.
            uint prNum = 50221;
            if (!await this._sfcMaster.SysSetProductNumber(prNum))
            {
                this.Message += Environment.NewLine + "Set device as SP-395T failed!";
                return;
            }
            else
            {
                this.Message += Environment.NewLine + "Set device as SP-395T sucess!";
            }

            await Task.Delay(DelayTimeMs);
            if (this.WorkStatus == "Factory work status!")
            {
                await Task.Delay(FactoryDelayTimeMs);
            }

            this.DeviceName = "SP-395T";
            bool rc = await this._sfcMaster.SysSetDeviceName(this.DeviceName);
            if (!rc)
            {
                this.Message += Environment.NewLine + "Set device name failed!";
                return;
            }
            else
            {
                this.Message += Environment.NewLine + "Set device name sucess!";
            }

            await Task.Delay(DelayTimeMs);
            if (this.WorkStatus == "Factory work status!")
            {
                await Task.Delay(FactoryDelayTimeMs);
            }

            rc = await GetSystemParameters();
            if (!rc)
            {
                return;
            }

            // get ptsa
            if (this.IsNewVer == Visibility.Visible)
            {
                // The current PTSA block is read so the full-block write below changes only name
                // and maximum.
                rc = await GetPtsaParametersNew();
                if (rc)
                {
                    // set ptsa max value and product name
                    this.PtsaProductName = "TTA";
                    this.PtsaMaxValue = 10F;

                    rc = await this.SetPtsaParametersNew();
                    await Task.Delay(DelayTimeMs);
                    if (this.WorkStatus == "Factory work status!")
                    {
                        await Task.Delay(FactoryDelayTimeMs);
                    }
                    if (rc)
                    {
                        await GetPtsaParametersNew();
                    }
                }
            }
        }

        /// <summary>
        /// Same sequence as SetSystemDeviceSP395, with this variant's product number, device name,
        /// PTSA product name and a maximum of 100.
        /// </summary>
        public async Task SetSystemDeviceSP395N()
        {
            // GetSystemParameters maps this number to this variant's DeviceType text.
            uint prNum = 50226;
            if (!await this._sfcMaster.SysSetProductNumber(prNum))
            {
                this.Message += Environment.NewLine + "Set device as SP-395N failed!";
                return;
            }
            else
            {
                this.Message += Environment.NewLine + "Set device as SP-395N sucess!";
            }

            await Task.Delay(DelayTimeMs);
            if (this.WorkStatus == "Factory work status!")
            {
                await Task.Delay(FactoryDelayTimeMs);
            }

            this.DeviceName = "SP-395N";
            bool rc = await this._sfcMaster.SysSetDeviceName(this.DeviceName);
            if (!rc)
            {
                this.Message += Environment.NewLine + "Set device name failed!";
                return;
            }
            else
            {
                this.Message += Environment.NewLine + "Set device name sucess!";
            }

            await Task.Delay(DelayTimeMs);
            if (this.WorkStatus == "Factory work status!")
            {
                await Task.Delay(FactoryDelayTimeMs);
            }

            rc = await GetSystemParameters();
            if (!rc)
            {
                return;
            }

            // get ptsa
            if (this.IsNewVer == Visibility.Visible)
            {
                // The current PTSA block is read so the full-block write below changes only name
                // and maximum.
                rc = await GetPtsaParametersNew();
                if (rc)
                {
                    // set ptsa max value and product name
                    this.PtsaProductName = "NDSA";
                    this.PtsaMaxValue = 100F;

                    rc = await this.SetPtsaParametersNew();
                    await Task.Delay(DelayTimeMs);
                    if (this.WorkStatus == "Factory work status!")
                    {
                        await Task.Delay(FactoryDelayTimeMs);
                    }
                    if (rc)
                    {
                        await GetPtsaParametersNew();
                    }
                }
            }
        }

        /// <summary>
        /// Writes the serial text as typed. The property is not refreshed from the device
        /// afterwards, so a truncated or rejected value only shows up on the next system read.
        /// </summary>
        public async Task SetSystemSerial()
        {
            if (await this._sfcMaster.SysSetSerial(this.SysSerial))
            {
                this.Message += Environment.NewLine + "Set serial success!";
            }
            else
            {
                this.Message += Environment.NewLine + "Set serial failed!";
            }
        }

        /// <summary>
        /// Writes the hardware version text. A change only affects the old/new layout and the
        /// calibration formula branches after the next GetSystemParameters, which reparses it.
        /// </summary>
        public async Task SetSystemHardversion()
        {
            if (await this._sfcMaster.SysSetHardversion(this.SysHardVersion))
            {
                this.Message += Environment.NewLine + "Set hardversion success!";
            }
            else
            {
                this.Message += Environment.NewLine + "Set hardversion failed!";
            }
        }

        /// <summary>
        /// Sends ScreenOffTime and logs the master's reply text. No read-back follows.
        /// </summary>
        public async Task SetSysScreenOffTime()
        {
            string rc = await this._sfcMaster.SetScreenOffTimeAsync(this.ScreenOffTime);
            this.Message += Environment.NewLine + "Set screen off time " + rc + "!";
        }

        /// <summary>
        /// Sends PowerOffTime and logs the master's reply text. GetSystemParameters reads it back
        /// and treats a zero reply as a failed read.
        /// </summary>
        public async Task SetSysPowerOffTime()
        {
            string rc = await this._sfcMaster.SetPowerOffTimeAsync(this.PowerOffTime);
            this.Message += Environment.NewLine + "Set power off time " + rc + "!";
        }

        /// <summary>
        /// Reads the system block and spreads it into properties. It returns false only when the
        /// block itself cannot be read; a failed power-off read after that still returns true. It
        /// also has side effects: it switches the old/new layout, and on new hardware it calls
        /// SetSystemDateTime on the master.
        /// </summary>
        public async Task<bool> GetSystemParameters()
        {
            SysParameter sysPara = await this._sfcMaster.GetSystemParametersAsync();
            if (sysPara == null)
            {
                this.Message += Environment.NewLine + "Read system parameter failed!";
                return false;
            }

            this.Message += Environment.NewLine + "Read system parameter success!";
            // The four status words are plain public fields, so assigning them raises no change
            // notification.
            this.SysRunStatus = sysPara.RunStatus;
            this.SysCommStatus = sysPara.CommStatus;
            this.SysCalibStatus = sysPara.CalibStatus;
            this.SysConfigStatus = sysPara.ConfigStatus;
            this.SysProductNumber = sysPara.ProductNumber;

            // An unknown product number leaves DeviceType at its previous value rather than
            // clearing it.
            if (this.SysProductNumber == 50209)
            {
                this.DeviceType = "SP-395";
            }
            else if (this.SysProductNumber == 50221)
            {
                this.DeviceType = "SP-395T";
            }
            else if (this.SysProductNumber == 50226)
            {
                this.DeviceType = "SP-395N";
            }

            // The device returns fixed-size char arrays. Text is cut at the first NUL, so
            // {'A','B','\0','x'} becomes "AB". An array with no NUL keeps every character.
            this.SysDeviceName = new string(sysPara.DeviceName);
            int indx = this.SysDeviceName.IndexOf('\0');
            if (indx != -1)
            {
                this.SysDeviceName = this.SysDeviceName.Substring(0, indx);
            }

            this.SysSerial = new string(sysPara.Serial);
            indx = this.SysSerial.IndexOf('\0');
            if (indx != -1)
            {
                this.SysSerial = this.SysSerial.Substring(0, indx);
            }

            this.SysHardVersion = new string(sysPara.HardVersion);
            indx = this.SysHardVersion.IndexOf('\0');
            if (indx != -1)
            {
                this.SysHardVersion = this.SysHardVersion.Substring(0, indx);
            }

            this.SysSoftVersion = new string(sysPara.SoftVersion);
            indx = this.SysSoftVersion.IndexOf('\0');
            if (indx != -1)
            {
                this.SysSoftVersion = this.SysSoftVersion.Substring(0, indx);
            }

            this.SysIsBrarelia = sysPara.IsBrarelia;
            // The loop runs to the device array's length and writes into SysRsv, which has 7
            // slots. It relies on the reply carrying at most 7 reserved words.
            for (int i = 0; i < sysPara.Rsv.Length; i++)
            {
                this.SysRsv[i] = sysPara.Rsv[i];
            }

            // The hardware version string becomes a decimal, defaulting to 1 if it cannot be
            // parsed. "V1.6" becomes 1.6 and selects the new layout. An empty string stays 1 and
            // selects the old one. The same parse is repeated in the PTSA calibration methods.
            decimal hValue = 1;
            decimal parsedValue;
            string sValue = this.SysHardVersion;
            // The character class keeps only digits and dots. "V1.5.2" becomes "1.5.2", which
            // fails the single-dot pattern, so hValue stays 1 and the old layout is chosen.
            sValue = System.Text.RegularExpressions.Regex.Replace(sValue, "[^\\d.\\d]", "");
            if (System.Text.RegularExpressions.Regex.IsMatch(sValue, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(sValue, out parsedValue))
            {
                hValue = parsedValue;
            }

            // The layout threshold is 1.5. Exactly "1.5" selects the new layout and 1.49 the old
            // one.
            if (hValue < (decimal)1.5)
            {
                this.IsOldVer = Visibility.Visible;
                this.IsNewVer = Visibility.Collapsed;
            }
            else
            {
                this.IsOldVer = Visibility.Collapsed;
                this.IsNewVer = Visibility.Visible;
                // The date/time call is made only on new-layout hardware, and its result is not
                // checked.
                await this._sfcMaster.SetSystemDateTime();
            }

            // A zero reply means a failed read, so PowerOffTime is never overwritten with 0. The
            // screen-off time is only read once the power-off read succeeded.
            ushort offTime = await this._sfcMaster.GetPowerOffTimeAsync();
            if (offTime != 0)
            {
                this.PowerOffTime = offTime;
                this.Message += Environment.NewLine + "Read power off time success!";

                offTime = await this._sfcMaster.GetScreenOffTimeAsync();
                if (offTime != 0)
                {
                    this.ScreenOffTime = offTime;
                    this.Message += Environment.NewLine + "Read screen off time success!";
                    offTime = await this._sfcMaster.GetScreenOffTimeAsync();
                }
            }
            else
            {
                this.Message += Environment.NewLine + "Read power off time failed!";
            }

            return true;
        }

        #region System parameters
        /// <summary>
        /// Each command property in this region keeps its ReactiveCommand in a backing field. A
        /// change notification is raised only when a different instance is assigned. The
        /// constructor assigns each of them once.
        /// </summary>
        ReactiveCommand _sysSetSerialCommand;
        public ReactiveUI.ReactiveCommand SysSetSerialCommand
        {
            get
            {
                return this._sysSetSerialCommand;
            }

            set
            {
                if (Object.Equals(this._sysSetSerialCommand, value))
                {
                    return;
                }

                this._sysSetSerialCommand = value;
                this.RaisePropertyChanged(() => this.SysSetSerialCommand);
            }
        }
        ReactiveCommand _sysSetHardVersionCommand;
        public ReactiveUI.ReactiveCommand SysSetHardVersionCommand
        {
            get
            {
                return this._sysSetHardVersionCommand;
            }

            set
            {
                if (Object.Equals(this._sysSetHardVersionCommand, value))
                {
                    return;
                }

                this._sysSetHardVersionCommand = value;
                this.RaisePropertyChanged(() => this.SysSetHardVersionCommand);
            }
        }
        ReactiveCommand _sysSetSP395Command;
        public ReactiveUI.ReactiveCommand SysSetSP395Command
        {
            get
            {
                return this._sysSetSP395Command;
            }

            set
            {
                if (Object.Equals(this._sysSetSP395Command, value))
                {
                    return;
                }

                this._sysSetSP395Command = value;
                this.RaisePropertyChanged(() => this.SysSetSP395Command);
            }
        }
        ReactiveCommand _sysSetSP395TCommand;
        public ReactiveUI.ReactiveCommand SysSetSP395TCommand
        {
            get
            {
                return this._sysSetSP395TCommand;
            }

            set
            {
                if (Object.Equals(this._sysSetSP395TCommand, value))
                {
                    return;
                }

                this._sysSetSP395TCommand = value;
                this.RaisePropertyChanged(() => this.SysSetSP395TCommand);
            }
        }
        ReactiveCommand _sysSetSP395NCommand;
        public ReactiveUI.ReactiveCommand SysSetSP395NCommand
        {
            get
            {
                return this._sysSetSP395NCommand;
            }

            set
            {
                if (Object.Equals(this._sysSetSP395NCommand, value))
                {
                    return;
                }

                this._sysSetSP395NCommand = value;
                this.RaisePropertyChanged(() => this.SysSetSP395NCommand);
            }
        }
        ReactiveCommand _sysReadCommand;
        public ReactiveUI.ReactiveCommand SysReadCommand
        {
            get
            {
                return this._sysReadCommand;
            }

            set
            {
                if (Object.Equals(this._sysReadCommand, value))
                {
                    return;
                }

                this._sysReadCommand = value;
                this.RaisePropertyChanged(() => this.SysReadCommand);
            }
        }
        ReactiveCommand _sysFactoryDefaultCommand;
        public ReactiveUI.ReactiveCommand SysFactoryDefaultCommand
        {
            get
            {
                return this._sysFactoryDefaultCommand;
            }

            set
            {
                if (Object.Equals(this._sysFactoryDefaultCommand, value))
                {
                    return;
                }

                this._sysFactoryDefaultCommand = value;
                this.RaisePropertyChanged(() => this.SysFactoryDefaultCommand);
            }
        }
        ReactiveCommand _setWorkStatusCommand;
        public ReactiveUI.ReactiveCommand SetWorkStatusCommand
        {
            get
            {
                return this._setWorkStatusCommand;
            }

            set
            {
                if (Object.Equals(this._setWorkStatusCommand, value))
                {
                    return;
                }

                this._setWorkStatusCommand = value;
                this.RaisePropertyChanged(() => this.SetWorkStatusCommand);
            }
        }
        ReactiveCommand _getWorkStatusCommand;
        public ReactiveUI.ReactiveCommand GetWorkStatusCommand
        {
            get
            {
                return this._getWorkStatusCommand;
            }

            set
            {
                if (Object.Equals(this._getWorkStatusCommand, value))
                {
                    return;
                }

                this._getWorkStatusCommand = value;
                this.RaisePropertyChanged(() => this.GetWorkStatusCommand);
            }
        }
        ReactiveCommand _setPowerOffTimeCommand;
        public ReactiveUI.ReactiveCommand SetPowerOffTimeCommand
        {
            get
            {
                return this._setPowerOffTimeCommand;
            }

            set
            {
                if (Object.Equals(this._setPowerOffTimeCommand, value))
                {
                    return;
                }

                this._setPowerOffTimeCommand = value;
                this.RaisePropertyChanged(() => this.SetPowerOffTimeCommand);
            }
        }
        ReactiveCommand _setScreenOffTimeCommand;
        public ReactiveUI.ReactiveCommand SetScreenOffTimeCommand
        {
            get
            {
                return this._setScreenOffTimeCommand;
            }

            set
            {
                if (Object.Equals(this._setScreenOffTimeCommand, value))
                {
                    return;
                }

                this._setScreenOffTimeCommand = value;
                this.RaisePropertyChanged(() => this.SetScreenOffTimeCommand);
            }
        }
        ReactiveCommand _ndsaReadCommand;
        public ReactiveUI.ReactiveCommand NdsaReadCommand
        {
            get
            {
                return this._ndsaReadCommand;
            }

            set
            {
                if (Object.Equals(this._ndsaReadCommand, value))
                {
                    return;
                }

                this._ndsaReadCommand = value;
                this.RaisePropertyChanged(() => this.NdsaReadCommand);
            }
        }
        ReactiveCommand _ndsaWriteCommand;
        public ReactiveUI.ReactiveCommand NdsaWriteCommand
        {
            get
            {
                return this._ndsaWriteCommand;
            }

            set
            {
                if (Object.Equals(this._ndsaWriteCommand, value))
                {
                    return;
                }

                this._ndsaWriteCommand = value;
                this.RaisePropertyChanged(() => this.NdsaWriteCommand);
            }
        }
        ReactiveCommand _ndsaAutoCurrentCommand;
        public ReactiveUI.ReactiveCommand NdsaAutoCurrentCommand
        {
            get
            {
                return this._ndsaAutoCurrentCommand;
            }

            set
            {
                if (Object.Equals(this._ndsaAutoCurrentCommand, value))
                {
                    return;
                }

                this._ndsaAutoCurrentCommand = value;
                this.RaisePropertyChanged(() => this.NdsaAutoCurrentCommand);
            }
        }
        ReactiveCommand _ndsaReadAdCommand;
        public ReactiveUI.ReactiveCommand NdsaReadAdCommand
        {
            get
            {
                return this._ndsaReadAdCommand;
            }

            set
            {
                if (Object.Equals(this._ndsaReadAdCommand, value))
                {
                    return;
                }

                this._ndsaReadAdCommand = value;
                this.RaisePropertyChanged(() => this.NdsaReadAdCommand);
            }
        }
        ReactiveCommand _ndsaSetMaxValueCommand;
        public ReactiveUI.ReactiveCommand NdsaSetMaxValueCommand
        {
            get
            {
                return this._ndsaSetMaxValueCommand;
            }

            set
            {
                if (Object.Equals(this._ndsaSetMaxValueCommand, value))
                {
                    return;
                }

                this._ndsaSetMaxValueCommand = value;
                this.RaisePropertyChanged(() => this.NdsaSetMaxValueCommand);
            }
        }
        ReactiveCommand _hstReadCommand;
        public ReactiveUI.ReactiveCommand HstReadCommand
        {
            get
            {
                return this._hstReadCommand;
            }

            set
            {
                if (Object.Equals(this._hstReadCommand, value))
                {
                    return;
                }

                this._hstReadCommand = value;
                this.RaisePropertyChanged(() => this.HstReadCommand);
            }
        }
        ReactiveCommand _hstWriteCommand;
        public ReactiveUI.ReactiveCommand HstWriteCommand
        {
            get
            {
                return this._hstWriteCommand;
            }

            set
            {
                if (Object.Equals(this._hstWriteCommand, value))
                {
                    return;
                }

                this._hstWriteCommand = value;
                this.RaisePropertyChanged(() => this.HstWriteCommand);
            }
        }
        ReactiveCommand _hstAutoCurrentCommand;
        public ReactiveUI.ReactiveCommand HstAutoCurrentCommand
        {
            get
            {
                return this._hstAutoCurrentCommand;
            }

            set
            {
                if (Object.Equals(this._hstAutoCurrentCommand, value))
                {
                    return;
                }

                this._hstAutoCurrentCommand = value;
                this.RaisePropertyChanged(() => this.HstAutoCurrentCommand);
            }
        }
        ReactiveCommand _hstReadAdCommand;
        public ReactiveUI.ReactiveCommand HstReadAdCommand
        {
            get
            {
                return this._hstReadAdCommand;
            }

            set
            {
                if (Object.Equals(this._hstReadAdCommand, value))
                {
                    return;
                }

                this._hstReadAdCommand = value;
                this.RaisePropertyChanged(() => this.HstReadAdCommand);
            }
        }

        /// <summary>
        /// Compared against the three product numbers in GetSystemParameters and exported in both
        /// CSV records.
        /// </summary>
        public uint SysProductNumber
        {
            get
            {
                return this._sysProductNumber; 
            }

            set
            {
                if (this._sysProductNumber == value)
                {
                    return;
                }

                this._sysProductNumber = value;
                this.RaisePropertyChanged(() => this.SysProductNumber);
            }
        }
        uint _sysProductNumber;
        /// <summary>
        /// The string properties use ordinal comparison, so a change in letter case alone still
        /// counts as a change and notifies.
        /// </summary>
        public string SysDeviceName
        {
            get
            {
                return this._sysDeviceName; 
            }

            set
            {
                if (string.Equals(this._sysDeviceName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._sysDeviceName = value;
                this.RaisePropertyChanged(() => this.SysDeviceName);
            }
        }
        string _sysDeviceName;
        public string SysSerial
        {
            get
            {
                return this._sysSerial;
            }

            set
            {
                if (string.Equals(this._sysSerial, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._sysSerial = value;
                this.RaisePropertyChanged(() => this.SysSerial);
            }
        }
        string _sysSerial;
        public string SysHardVersion
        {
            get
            {
                return this._sysHardVersion; 
            }

            set
            {
                if (string.Equals(this._sysHardVersion, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._sysHardVersion = value;
                this.RaisePropertyChanged(() => this.SysHardVersion);
            }
        }
        string _sysHardVersion;
        public string SysSoftVersion
        {
            get
            {
                return this._sysSoftVersion; 
            }

            set
            {
                if (string.Equals(this._sysSoftVersion, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._sysSoftVersion = value;
                this.RaisePropertyChanged(() => this.SysSoftVersion);
            }
        }
        string _sysSoftVersion;
        /// <summary>
        /// Plain public fields with no change notification. GetSystemParameters only copies device
        /// values into them.
        /// </summary>
        public ushort SysIsBrarelia;
        public ushort[] SysRsv = new ushort[7];
        ushort _powerOffTime;
        /// <summary>
        /// Bound to the power-off time entry. GetSystemParameters updates it only with a nonzero
        /// device value.
        /// </summary>
        public ushort PowerOffTime
        {
            get
            {
                return this._powerOffTime; 
            }

            set
            {
                if (this._powerOffTime == value)
                {
                    return;
                }

                this._powerOffTime = value;
                this.RaisePropertyChanged(() => this.PowerOffTime);
            }
        }
        ushort _screenOffTime;
        public ushort ScreenOffTime
        {
            get
            {
                return this._screenOffTime; 
            }

            set
            {
                if (this._screenOffTime == value)
                {
                    return;
                }

                this._screenOffTime = value;
                this.RaisePropertyChanged(() => this.ScreenOffTime);
            }
        }
        /// <summary>
        /// The status words are plain fields. A view bound to them will not refresh when
        /// GetSystemParameters updates them.
        /// </summary>
        public ushort SysRunStatus;
        public ushort SysCommStatus;
        public ushort SysCalibStatus;
        public ushort SysConfigStatus;
        string _deviceType;
        /// <summary>
        /// Derived from SysProductNumber in GetSystemParameters. It keeps its old value when the
        /// number is not one of the three known ones.
        /// </summary>
        public string DeviceType
        {
            get
            {
                return this._deviceType;
            }

            set
            {
                if (string.Equals(this._deviceType, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._deviceType = value;
                this.RaisePropertyChanged(() => this.DeviceType);
            }
        }

        Visibility _isNewVer;
        /// <summary>
        /// IsNewVer and IsOldVer are set as a pair by GetSystemParameters, so after a successful
        /// system read exactly one of them is Visible.
        /// </summary>
        public Visibility IsNewVer
        {
            get
            {
                return this._isNewVer; 
            }

            set
            {
                if (this._isNewVer == value)
                {
                    return;
                }

                this._isNewVer = value;
                this.RaisePropertyChanged(() => this.IsNewVer);
            }
        }
        Visibility _isOldVer;
        public Visibility IsOldVer
        {
            get
            {
                return this._isOldVer; 
            }

            set
            {
                if (this._isOldVer == value)
                {
                    return;
                }

                this._isOldVer = value;
                this.RaisePropertyChanged(() => this.IsOldVer);
            }
        }

        /// <summary>
        /// Four reserved NDSA words. GetNdsaParameters fills them using the device array's length,
        /// and SetNdsaParameters sends all four back.
        /// </summary>
        public ushort[] NdsaRsv = new ushort[4];
        ushort _ndsaT365AutoMin;
        /// <summary>
        /// The NDSA auto-current limits come from the device's Min/Max pairs cast to ushort.
        /// SetNdsaParameters writes them back in the same channel order: T365, S365, T420, S420.
        /// </summary>
        public ushort NdsaT365AutoMin
        {
            get
            {
                return this._ndsaT365AutoMin;
            }

            set
            {
                if (this._ndsaT365AutoMin == value)
                {
                    return;
                }

                this._ndsaT365AutoMin = value;
                this.RaisePropertyChanged(() => this.NdsaT365AutoMin);
            }
        }
        ushort _ndsaT365AutoMax;
        public ushort NdsaT365AutoMax
        {
            get
            {
                return this._ndsaT365AutoMax;
            }

            set
            {
                if (this._ndsaT365AutoMax == value)
                {
                    return;
                }

                this._ndsaT365AutoMax = value;
                this.RaisePropertyChanged(() => this.NdsaT365AutoMax);
            }
        }
        ushort _ndsaS365AutoMin;
        public ushort NdsaS365AutoMin
        {
            get
            {
                return this._ndsaS365AutoMin;
            }

            set
            {
                if (this._ndsaS365AutoMin == value)
                {
                    return;
                }

                this._ndsaS365AutoMin = value;
                this.RaisePropertyChanged(() => this.NdsaS365AutoMin);
            }
        }
        ushort _ndsaS365AutoMax;
        public ushort NdsaS365AutoMax
        {
            get
            {
                return this._ndsaS365AutoMax;
            }

            set
            {
                if (this._ndsaS365AutoMax == value)
                {
                    return;
                }

                this._ndsaS365AutoMax = value;
                this.RaisePropertyChanged(() => this.NdsaS365AutoMax);
            }
        }
        ushort _ndsaT420AutoMin;
        public ushort NdsaT420AutoMin
        {
            get
            {
                return this._ndsaT420AutoMin;
            }

            set
            {
                if (this._ndsaT420AutoMin == value)
                {
                    return;
                }

                this._ndsaT420AutoMin = value;
                this.RaisePropertyChanged(() => this.NdsaT420AutoMin);
            }
        }
        ushort _ndsaT420AutoMax;
        public ushort NdsaT420AutoMax
        {
            get
            {
                return this._ndsaT420AutoMax;
            }

            set
            {
                if (this._ndsaT420AutoMax == value)
                {
                    return;
                }

                this._ndsaT420AutoMax = value;
                this.RaisePropertyChanged(() => this.NdsaT420AutoMax);
            }
        }
        ushort _ndsaS420AutoMin;
        public ushort NdsaS420AutoMin
        {
            get
            {
                return this._ndsaS420AutoMin;
            }

            set
            {
                if (this._ndsaS420AutoMin == value)
                {
                    return;
                }

                this._ndsaS420AutoMin = value;
                this.RaisePropertyChanged(() => this.NdsaS420AutoMin);
            }
        }
        ushort _ndsaS420AutoMax;
        public ushort NdsaS420AutoMax
        {
            get
            {
                return this._ndsaS420AutoMax;
            }

            set
            {
                if (this._ndsaS420AutoMax == value)
                {
                    return;
                }

                this._ndsaS420AutoMax = value;
                this.RaisePropertyChanged(() => this.NdsaS420AutoMax);
            }
        }
        /// <summary>
        /// NDSA coefficients read from and written to the Ndsa block unchanged.
        /// </summary>
        float _ndsaF1;
        public float NdsaF1
        {
            get
            {
                return this._ndsaF1;
            }

            set
            {
                if (this._ndsaF1 == value)
                {
                    return;
                }

                this._ndsaF1 = value;
                this.RaisePropertyChanged(() => this.NdsaF1);
            }
        }
        float _ndsaT1;
        public float NdsaT1
        {
            get
            {
                return this._ndsaT1;
            }

            set
            {
                if (this._ndsaT1 == value)
                {
                    return;
                }

                this._ndsaT1 = value;
                this.RaisePropertyChanged(() => this.NdsaT1);
            }
        }
        float _ndsaT2;
        public float NdsaT2
        {
            get
            {
                return this._ndsaT2;
            }

            set
            {
                if (this._ndsaT2 == value)
                {
                    return;
                }

                this._ndsaT2 = value;
                this.RaisePropertyChanged(() => this.NdsaT2);
            }
        }
        /// <summary>
        /// NDSA current settings per channel. NdsaReadAD prints them beside the measured dark and
        /// AD values, taking them from these properties rather than from the AD reply.
        /// </summary>
        ushort _ndsacT365;
        public ushort NdsacT365
        {
            get
            {
                return this._ndsacT365;
            }

            set
            {
                if (this._ndsacT365 == value)
                {
                    return;
                }

                this._ndsacT365 = value;
                this.RaisePropertyChanged(() => this.NdsacT365);
            }
        }
        ushort _ndsacS365;
        public ushort NdsacS365
        {
            get
            {
                return this._ndsacS365;
            }

            set
            {
                if (this._ndsacS365 == value)
                {
                    return;
                }

                this._ndsacS365 = value;
                this.RaisePropertyChanged(() => this.NdsacS365);
            }
        }
        ushort _ndsacT420;
        public ushort NdsacT420
        {
            get
            {
                return this._ndsacT420;
            }

            set
            {
                if (this._ndsacT420 == value)
                {
                    return;
                }

                this._ndsacT420 = value;
                this.RaisePropertyChanged(() => this.NdsacT420);
            }
        }
        ushort _ndsacS420;
        public ushort NdsacS420
        {
            get
            {
                return this._ndsacS420;
            }

            set
            {
                if (this._ndsacS420 == value)
                {
                    return;
                }

                this._ndsacS420 = value;
                this.RaisePropertyChanged(() => this.NdsacS420);
            }
        }
        /// <summary>
        /// NDSA DI values per channel, cast to ushort on read and sent back by SetNdsaParameters.
        /// </summary>
        ushort _ndsaT365Di;
        public ushort NdsaT365Di
        {
            get
            {
                return this._ndsaT365Di;
            }

            set
            {
                if (this._ndsaT365Di == value)
                {
                    return;
                }

                this._ndsaT365Di = value;
                this.RaisePropertyChanged(() => this.NdsaT365Di);
            }
        }
        ushort _ndsaS365Di;
        public ushort NdsaS365Di
        {
            get
            {
                return this._ndsaS365Di;
            }

            set
            {
                if (this._ndsaS365Di == value)
                {
                    return;
                }

                this._ndsaS365Di = value;
                this.RaisePropertyChanged(() => this.NdsaS365Di);
            }
        }
        ushort _ndsaT420Di;
        public ushort NdsaT420Di
        {
            get
            {
                return this._ndsaT420Di;
            }

            set
            {
                if (this._ndsaT420Di == value)
                {
                    return;
                }

                this._ndsaT420Di = value;
                this.RaisePropertyChanged(() => this.NdsaT420Di);
            }
        }
        ushort _ndsaS420Di;
        public ushort NdsaS420Di
        {
            get
            {
                return this._ndsaS420Di;
            }

            set
            {
                if (this._ndsaS420Di == value)
                {
                    return;
                }

                this._ndsaS420Di = value;
                this.RaisePropertyChanged(() => this.NdsaS420Di);
            }
        }
        /// <summary>
        /// Read from the combined block by GetNdsaParameters. SetNdsaParameters does not include it
        /// in the NDSA write.
        /// </summary>
        ushort _ndsaCalSolution;
        public ushort NdsaCalSolution
        {
            get
            {
                return this._ndsaCalSolution;
            }

            set
            {
                if (this._ndsaCalSolution == value)
                {
                    return;
                }

                this._ndsaCalSolution = value;
                this.RaisePropertyChanged(() => this.NdsaCalSolution);
            }
        }
        string _ndsaName;
        public string NdsaName
        {
            get
            {
                return this._ndsaName;
            }

            set
            {
                if (string.Equals(this._ndsaName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._ndsaName = value;
                this.RaisePropertyChanged(() => this.NdsaName);
            }
        }
        float _ndsaFactor;
        public float NdsaFactor
        {
            get
            {
                return this._ndsaFactor;
            }

            set
            {
                if (this._ndsaFactor == value)
                {
                    return;
                }

                this._ndsaFactor = value;
                this.RaisePropertyChanged(() => this.NdsaFactor);
            }
        }
        /// <summary>
        /// An index for a two-item selector: 1 when the device flag equals 0xA55A, 0 for any other
        /// flag value. Writing converts back, so 1 sends 0xA55A and 0 sends 0.
        /// </summary>
        int _ndsaNameFlagIndex;
        public int NdsaNameFlagIndex
        {
            get
            {
                return this._ndsaNameFlagIndex;
            }

            set
            {
                if (this._ndsaNameFlagIndex == value)
                {
                    return;
                }

                this._ndsaNameFlagIndex = value;
                this.RaisePropertyChanged(() => this.NdsaNameFlagIndex);
            }
        }
        /// <summary>
        /// Holds the first word of the GetNdsaMaxValue reply and is refreshed after a successful
        /// SetNdsaMaxValue.
        /// </summary>
        ushort _ndsaMaxValue;
        public ushort NdsaMaxValue
        {
            get
            {
                return this._ndsaMaxValue;
            }

            set
            {
                if (this._ndsaMaxValue == value)
                {
                    return;
                }

                this._ndsaMaxValue = value;
                this.RaisePropertyChanged(() => this.NdsaMaxValue);
            }
        }

        /// <summary>
        /// HST coefficients read by GetHstParameters and written by SetHstParameters without
        /// conversion.
        /// </summary>
        float _hstF1;
        public float HstF1
        {
            get
            {
                return this._hstF1;
            }

            set
            {
                if (this._hstF1 == value)
                {
                    return;
                }

                this._hstF1 = value;
                this.RaisePropertyChanged(() => this.HstF1);
            }
        }
        float _hstT1;
        public float HstT1
        {
            get
            {
                return this._hstT1;
            }

            set
            {
                if (this._hstT1 == value)
                {
                    return;
                }

                this._hstT1 = value;
                this.RaisePropertyChanged(() => this.HstT1);
            }
        }
        float _hstT2;
        public float HstT2
        {
            get
            {
                return this._hstT2;
            }

            set
            {
                if (this._hstT2 == value)
                {
                    return;
                }

                this._hstT2 = value;
                this.RaisePropertyChanged(() => this.HstT2);
            }
        }
        float _hstP1;
        /// <summary>
        /// These two use SetProperty instead of the manual guard, with the same effect of notifying
        /// only on change.
        /// </summary>
        public float HstP1 { get => _hstP1; set => SetProperty(ref _hstP1, value); }
        float _hstP2;
        public float HstP2 { get => _hstP2; set => SetProperty(ref _hstP2, value); }
        ushort _hstT365Di;
        public ushort HstT365Di
        {
            get
            {
                return this._hstT365Di;
            }

            set
            {
                if (this._hstT365Di == value)
                {
                    return;
                }

                this._hstT365Di = value;
                this.RaisePropertyChanged(() => this.HstT365Di);
            }
        }
        ushort _hstS365Di;
        public ushort HstS365Di
        {
            get
            {
                return this._hstS365Di;
            }

            set
            {
                if (this._hstS365Di == value)
                {
                    return;
                }

                this._hstS365Di = value;
                this.RaisePropertyChanged(() => this.HstS365Di);
            }
        }
        ushort _hstT420Di;
        public ushort HstT420Di
        {
            get
            {
                return this._hstT420Di;
            }

            set
            {
                if (this._hstT420Di == value)
                {
                    return;
                }

                this._hstT420Di = value;
                this.RaisePropertyChanged(() => this.HstT420Di);
            }
        }
        ushort _hstS420Di;
        public ushort HstS420Di
        {
            get
            {
                return this._hstS420Di;
            }

            set
            {
                if (this._hstS420Di == value)
                {
                    return;
                }

                this._hstS420Di = value;
                this.RaisePropertyChanged(() => this.HstS420Di);
            }
        }
        /// <summary>
        /// HST average count. It is a plain field with no notification, read and written with the
        /// HST block.
        /// </summary>
        public ushort HstAvgNum;
        ushort _hstcT365;
        public ushort HstcT365
        {
            get
            {
                return this._hstcT365;
            }

            set
            {
                if (this._hstcT365 == value)
                {
                    return;
                }

                this._hstcT365 = value;
                this.RaisePropertyChanged(() => this.HstcT365);
            }
        }
        ushort _hstcS365;
        public ushort HstcS365
        {
            get
            {
                return this._hstcS365;
            }

            set
            {
                if (this._hstcS365 == value)
                {
                    return;
                }

                this._hstcS365 = value;
                this.RaisePropertyChanged(() => this.HstcS365);
            }
        }
        ushort _hstcT420;
        public ushort HstcT420
        {
            get
            {
                return this._hstcT420;
            }

            set
            {
                if (this._hstcT420 == value)
                {
                    return;
                }

                this._hstcT420 = value;
                this.RaisePropertyChanged(() => this.HstcT420);
            }
        }
        ushort _hstcS420;
        public ushort HstcS420
        {
            get
            {
                return this._hstcS420;
            }

            set
            {
                if (this._hstcS420 == value)
                {
                    return;
                }

                this._hstcS420 = value;
                this.RaisePropertyChanged(() => this.HstcS420);
            }
        }
        public ushort HstRsv;
        /// <summary>
        /// Read from the combined block by GetHstParameters. SetHstParameters does not send it.
        /// </summary>
        ushort _hstCalSolution;
        public ushort HstCalSolution
        {
            get
            {
                return this._hstCalSolution;
            }

            set
            {
                if (this._hstCalSolution == value)
                {
                    return;
                }

                this._hstCalSolution = value;
                this.RaisePropertyChanged(() => this.HstCalSolution);
            }
        }
        /// <summary>
        /// The HST auto-current limits are not part of the HST block write. SetHstParameters sends
        /// them separately as four Min/Max pairs after the block write succeeds.
        /// </summary>
        ushort _hstT365AutoMin;
        public ushort HstT365AutoMin
        {
            get
            {
                return this._hstT365AutoMin;
            }

            set
            {
                if (this._hstT365AutoMin == value)
                {
                    return;
                }

                this._hstT365AutoMin = value;
                this.RaisePropertyChanged(() => this.HstT365AutoMin);
            }
        }
        ushort _hstT365AutoMax;
        public ushort HstT365AutoMax
        {
            get
            {
                return this._hstT365AutoMax;
            }

            set
            {
                if (this._hstT365AutoMax == value)
                {
                    return;
                }

                this._hstT365AutoMax = value;
                this.RaisePropertyChanged(() => this.HstT365AutoMax);
            }
        }
        ushort _hstS365AutoMin;
        public ushort HstS365AutoMin
        {
            get
            {
                return this._hstS365AutoMin;
            }

            set
            {
                if (this._hstS365AutoMin == value)
                {
                    return;
                }

                this._hstS365AutoMin = value;
                this.RaisePropertyChanged(() => this.HstS365AutoMin);
            }
        }
        ushort _hstS365AutoMax;
        public ushort HstS365AutoMax
        {
            get
            {
                return this._hstS365AutoMax;
            }

            set
            {
                if (this._hstS365AutoMax == value)
                {
                    return;
                }

                this._hstS365AutoMax = value;
                this.RaisePropertyChanged(() => this.HstS365AutoMax);
            }
        }
        ushort _hstT420AutoMin;
        public ushort HstT420AutoMin
        {
            get
            {
                return this._hstT420AutoMin;
            }

            set
            {
                if (this._hstT420AutoMin == value)
                {
                    return;
                }

                this._hstT420AutoMin = value;
                this.RaisePropertyChanged(() => this.HstT420AutoMin);
            }
        }
        ushort _hstT420AutoMax;
        public ushort HstT420AutoMax
        {
            get
            {
                return this._hstT420AutoMax;
            }

            set
            {
                if (this._hstT420AutoMax == value)
                {
                    return;
                }

                this._hstT420AutoMax = value;
                this.RaisePropertyChanged(() => this.HstT420AutoMax);
            }
        }
        ushort _hstS420AutoMin;
        public ushort HstS420AutoMin
        {
            get
            {
                return this._hstS420AutoMin;
            }

            set
            {
                if (this._hstS420AutoMin == value)
                {
                    return;
                }

                this._hstS420AutoMin = value;
                this.RaisePropertyChanged(() => this.HstS420AutoMin);
            }
        }
        ushort _hstS420AutoMax;
        public ushort HstS420AutoMax
        {
            get
            {
                return this._hstS420AutoMax;
            }

            set
            {
                if (this._hstS420AutoMax == value)
                {
                    return;
                }

                this._hstS420AutoMax = value;
                this.RaisePropertyChanged(() => this.HstS420AutoMax);
            }
        }
        string _hstName;
        public string HstName
        {
            get
            {
                return this._hstName;
            }

            set
            {
                if (string.Equals(this._hstName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._hstName = value;
                this.RaisePropertyChanged(() => this.HstName);
            }
        }
        float _hstFactor;
        public float HstFactor
        {
            get
            {
                return this._hstFactor;
            }

            set
            {
                if (this._hstFactor == value)
                {
                    return;
                }

                this._hstFactor = value;
                this.RaisePropertyChanged(() => this.HstFactor);
            }
        }
        /// <summary>
        /// Same 0/1 selector as NdsaNameFlagIndex, mapped to the HST name flag, with 1 meaning
        /// 0xA55A.
        /// </summary>
        int _hstNameFlagIndex;
        public int HstNameFlagIndex
        {
            get
            {
                return this._hstNameFlagIndex;
            }

            set
            {
                if (this._hstNameFlagIndex == value)
                {
                    return;
                }

                this._hstNameFlagIndex = value;
                this.RaisePropertyChanged(() => this.HstNameFlagIndex);
            }
        }

        /// <summary>
        /// Reads the combined parameter block and takes only the NDSA part and the name config from
        /// it. GetHstParameters reads the same block for the HST part, so loading both issues two
        /// identical reads. It ends with a separate max-value read.
        /// </summary>
        public async Task GetNdsaParameters()
        {
            SP395Parameter parameter = await this._sfcMaster.GetParameters();
            if (parameter == null)
            {
                this.Message += Environment.NewLine + "Read NDSA parameter failed!";
            }
            else
            {
                this.Message += Environment.NewLine + "Read NDSA parameter success!";

                // The copy runs to the device array's length into NdsaRsv, which has 4 slots, so
                // it relies on at most 4 reserved words.
                for (int i = 0; i < parameter.Ndsa.rsv.Length; i++)
                {
                    this.NdsaRsv[i] = parameter.Ndsa.rsv[i];
                }
                this.NdsaT365AutoMin = (ushort)parameter.Ndsa.autoT365.Min;
                this.NdsaT365AutoMax = (ushort)parameter.Ndsa.autoT365.Max;
                this.NdsaS365AutoMin = (ushort)parameter.Ndsa.autoS365.Min;
                this.NdsaS365AutoMax = (ushort)parameter.Ndsa.autoS365.Max;
                this.NdsaT420AutoMin = (ushort)parameter.Ndsa.autoT420.Min;
                this.NdsaT420AutoMax = (ushort)parameter.Ndsa.autoT420.Max;
                this.NdsaS420AutoMin = (ushort)parameter.Ndsa.autoS420.Min;
                this.NdsaS420AutoMax = (ushort)parameter.Ndsa.autoS420.Max;
                this.NdsaF1 = parameter.Ndsa.f1;
                this.NdsaT1 = parameter.Ndsa.t1;
                this.NdsaT2 = parameter.Ndsa.t2;
                this.NdsacT365 = parameter.Ndsa.cT365;
                this.NdsacS365 = parameter.Ndsa.cS365;
                this.NdsacT420 = parameter.Ndsa.cT420;
                this.NdsacS420 = parameter.Ndsa.cS420;
                this.NdsaT365Di = (ushort)parameter.Ndsa.t365Di;
                this.NdsaS365Di = (ushort)parameter.Ndsa.s365Di;
                this.NdsaT420Di = (ushort)parameter.Ndsa.t420Di;
                this.NdsaS420Di = (ushort)parameter.Ndsa.s420Di;

                this.NdsaCalSolution = (ushort)parameter.NdsaCalSolution;

                // Only 0xA55A selects index 1; zero or any other value selects 0.
                if (parameter.NameConfig.NdsaNameFlag == 0xA55A)
                {
                    this.NdsaNameFlagIndex = 1;
                }
                else
                {
                    this.NdsaNameFlagIndex = 0;
                }

                this.NdsaName = ModbusUtility.ConvertCharToString(parameter.NameConfig.NdsaName);
                this.NdsaFactor = parameter.NameConfig.NdsaFactor;

                await GetNdsaMaxValue();
            }
        }

        /// <summary>
        /// Writes the NDSA block from the properties, then writes the shared name-config block.
        /// That block also carries the HST name, flag and factor, so the HST name properties are
        /// sent from their current values as well and should hold device values read beforehand.
        /// The name-config write only happens if the block write succeeded.
        /// </summary>
        public async Task SetNdsaParameters()
        {
            SP395NdsaParameter ndsaParameter = new SP395NdsaParameter();

            // The reserved array is allocated here with NdsaRsv's length before copying, so its
            // size matches the four properties-side words.
            ndsaParameter.Ndsa.rsv = new ushort[this.NdsaRsv.Length];
            for(int i=0; i< this.NdsaRsv.Length; i++)
            {
                ndsaParameter.Ndsa.rsv[i] = this.NdsaRsv[i];
            }
            ndsaParameter.Ndsa.autoT365.Min = this.NdsaT365AutoMin;
            ndsaParameter.Ndsa.autoT365.Max = this.NdsaT365AutoMax;
            ndsaParameter.Ndsa.autoS365.Min = this.NdsaS365AutoMin;
            ndsaParameter.Ndsa.autoS365.Max = this.NdsaS365AutoMax;
            ndsaParameter.Ndsa.autoT420.Min = this.NdsaT420AutoMin;
            ndsaParameter.Ndsa.autoT420.Max = this.NdsaT420AutoMax;
            ndsaParameter.Ndsa.autoS420.Min = this.NdsaS420AutoMin;
            ndsaParameter.Ndsa.autoS420.Max = this.NdsaS420AutoMax;
            ndsaParameter.Ndsa.f1 = this.NdsaF1;
            ndsaParameter.Ndsa.t1 = this.NdsaT1;
            ndsaParameter.Ndsa.t2 = this.NdsaT2;
            ndsaParameter.Ndsa.cT365 = this.NdsacT365;
            ndsaParameter.Ndsa.cS365 = this.NdsacS365;
            ndsaParameter.Ndsa.cT420 = this.NdsacT420;
            ndsaParameter.Ndsa.cS420 = this.NdsacS420;
            ndsaParameter.Ndsa.t365Di = this.NdsaT365Di;
            ndsaParameter.Ndsa.s365Di = this.NdsaS365Di;
            ndsaParameter.Ndsa.t420Di = this.NdsaT420Di;
            ndsaParameter.Ndsa.s420Di = this.NdsaS420Di;

            if(!await this._sfcMaster.SetNdsaParameters(ndsaParameter))
            {
                this.Message += Environment.NewLine + "Write NDSA parameters failed!";
                return;
            }
            else
            {
                this.Message += Environment.NewLine + "Write NDSA parameters success!";
            }

            // A fresh name-config object is filled completely from both HST and NDSA properties,
            // since the device takes the whole config in one write.
            SP395NameConfig rPara = new SP395NameConfig();
            if (this.HstNameFlagIndex == 0)
            {
                rPara.HstNameFlag = 0;
            }
            else
            {
                rPara.HstNameFlag = 0xA55A;
            }

            // The name is converted to a char array of the struct's fixed Name length.
            rPara.HstName = ModbusUtility.ConvertStringToChar(this.HstName, rPara.HstName.Length);
            rPara.HstFactor = this.HstFactor;
            if (this.NdsaNameFlagIndex == 0)
            {
                rPara.NdsaNameFlag = 0;
            }
            else
            {
                rPara.NdsaNameFlag = 0xA55A;
            }

            rPara.NdsaName = ModbusUtility.ConvertStringToChar(this.NdsaName, rPara.NdsaName.Length);
            rPara.NdsaFactor = this.NdsaFactor;
            if (!await this._sfcMaster.SetNameConfigPara(rPara))
            {
                this.Message += Environment.NewLine + "Write NDSA name config para failed!";
                return;
            }
            else
            {
                this.Message += Environment.NewLine + "Write NDSA name config para success!";
            }
        }

        /// <summary>
        /// get the max mum ndsa value
        /// </summary>
        /// <returns></returns>
        public async Task GetNdsaMaxValue()
        {
            // Only the first word of the reply is used as the maximum.
            ushort[] imValue = await this._sfcMaster.GetNdsaMaxValue();
            if (imValue == null)
            {
                this.Message += Environment.NewLine + "Get NDSA max value failed!";
            }
            else
            {
                this.NdsaMaxValue = imValue[0];
            }
        }

        public async Task SetNdsaMaxValue(string MaxValue)
        {
            // Int32.Parse throws on non-numeric text, and the ushort cast wraps values outside 0
            // to 65535: 70000 becomes 4464 and -1 becomes 65535.
            ushort rData = (ushort)Int32.Parse(MaxValue);
            if (await this._sfcMaster.SetNdsaMaxValue(rData))
            {
                this.Message += Environment.NewLine + "Set NDSA max value success!";
                await GetNdsaMaxValue();
            }
            else
            {
                this.Message += Environment.NewLine + "Set NDSA max value failed!";
            }
        }

        /// <summary>
        /// Success is the exact reply "success!". On that reply the NDSA block is reread so the
        /// properties show the currents the device chose.
        /// </summary>
        public async Task NdsaAutoCurrent()
        {
            string rc = await this._sfcMaster.NdsaAutoCurrent();
            this.Message += Environment.NewLine + "Ndsa auto current " + rc;

            if (rc == "success!")
            {
                await GetNdsaParameters();
            }
        }

        /// <summary>
        /// The reply holds dark and AD pairs for four channels in the order T365, S365, T420, S420,
        /// eight words in all. The third column comes from the current properties and is stale if
        /// the block was not read first.
        /// </summary>
        public async Task NdsaReadAD()
        {
            ushort[] nData = await this._sfcMaster.NdsaReadAd();
            if (nData != null)
            {
                this.Message += Environment.NewLine + "Read NDSA AD success!";
                this.Message += Environment.NewLine + "Dark\tAD\tCurrent";
                this.Message += Environment.NewLine + nData[0].ToString() + "\t" + nData[1].ToString() + "\t" + this.NdsacT365.ToString();
                this.Message += Environment.NewLine + nData[2].ToString() + "\t" + nData[3].ToString() + "\t" + this.NdsacS365.ToString();
                this.Message += Environment.NewLine + nData[4].ToString() + "\t" + nData[5].ToString() + "\t" + this.NdsacT420.ToString();
                this.Message += Environment.NewLine + nData[6].ToString() + "\t" + nData[7].ToString() + "\t" + this.NdsacS420.ToString();
            }
            else
            {
                this.Message += Environment.NewLine + "Read NDSA AD failed!";
            }
        }

        /// <summary>
        /// Reads the combined block and takes the HST part, the HST calibration solution, the four
        /// HST auto ranges and the name config. The NDSA fields in the same reply are ignored here.
        /// </summary>
        public async Task GetHstParameters()
        {
            SP395Parameter parameter = await this._sfcMaster.GetParameters();
            if (parameter == null)
            {
                this.Message += Environment.NewLine + "Read HTS parameter failed!";
            }
            else
            {
                this.Message += Environment.NewLine + "Read HTS parameter success!";

                this.HstF1 = parameter.Hst.f1;
                this.HstT1 = parameter.Hst.t1;
                this.HstT2 = parameter.Hst.t2;
                this.HstP1 = parameter.Hst.p1;
                this.HstP2 = parameter.Hst.p2;
                this.HstT365Di = (ushort)parameter.Hst.t365Di;
                this.HstS365Di = (ushort)parameter.Hst.s365Di;
                this.HstT420Di = (ushort)parameter.Hst.t420Di;
                this.HstS420Di = (ushort)parameter.Hst.s420Di;
                this.HstAvgNum = (ushort)parameter.Hst.avgNum;
                this.HstcT365 = parameter.Hst.cT365;
                this.HstcS365 = parameter.Hst.cS365;
                this.HstcT420 = parameter.Hst.cT420;
                this.HstcS420 = parameter.Hst.cS420;
                this.HstCalSolution = (ushort)(parameter.HstCalSolution);

                this.HstT365AutoMin = (ushort)parameter.HstAutoT365.Min;
                this.HstT365AutoMax = (ushort)parameter.HstAutoT365.Max;
                this.HstS365AutoMin = (ushort)parameter.HstAutoS365.Min;
                this.HstS365AutoMax = (ushort)parameter.HstAutoS365.Max;
                this.HstT420AutoMin = (ushort)parameter.HstAutoT420.Min;
                this.HstT420AutoMax = (ushort)parameter.HstAutoT420.Max;
                this.HstS420AutoMin = (ushort)parameter.HstAutoS420.Min;
                this.HstS420AutoMax = (ushort)parameter.HstAutoS420.Max;

                // Same flag mapping as for NDSA: only 0xA55A gives index 1.
                if (parameter.NameConfig.HstNameFlag == 0xA55A)
                {
                    this.HstNameFlagIndex = 1;
                }
                else
                {
                    this.HstNameFlagIndex = 0;
                }

                this.HstName = ModbusUtility.ConvertCharToString(parameter.NameConfig.HstName);
                this.HstFactor = parameter.NameConfig.HstFactor;
            }
        }

        /// <summary>
        /// Three writes in order: the HST block, the auto-current ranges, and the shared name
        /// config. The block reply must be exactly "success" for the other two to run. The
        /// auto-range reply is only logged, so the name config is written even if that write
        /// failed.
        /// </summary>
        public async Task SetHstParameters()
        {
            SP395HstParameter hstParameter = new SP395HstParameter();
            hstParameter.Hst.f1 = this.HstF1;
            hstParameter.Hst.t1 = this.HstT1;
            hstParameter.Hst.t2 = this.HstT2;
            hstParameter.Hst.p1 = this.HstP1;
            hstParameter.Hst.p2 = this.HstP2;
            hstParameter.Hst.t365Di = this.HstT365Di;
            hstParameter.Hst.s365Di = this.HstS365Di;
            hstParameter.Hst.t420Di = this.HstT420Di;
            hstParameter.Hst.s420Di = this.HstS420Di;
            hstParameter.Hst.avgNum = this.HstAvgNum;
            hstParameter.Hst.cT365 = this.HstcT365;
            hstParameter.Hst.cS365 = this.HstcS365;
            hstParameter.Hst.cT420 = this.HstcT420;
            hstParameter.Hst.cS420 = this.HstcS420;

            string rc = await this._sfcMaster.SetHstParameters(hstParameter);
            this.Message += Environment.NewLine + "Write HTS parameters " + rc;

            if (rc == "success")
            {
                // Auto ranges are packed in channel order T365, S365, T420, S420, the same order
                // GetHstParameters reads them.
                MaxMin[] nAuto = new MaxMin[4];
                nAuto[0].Min = this.HstT365AutoMin;
                nAuto[0].Max = this.HstT365AutoMax;
                nAuto[1].Min = this.HstS365AutoMin;
                nAuto[1].Max = this.HstS365AutoMax;
                nAuto[2].Min = this.HstT420AutoMin;
                nAuto[2].Max = this.HstT420AutoMax;
                nAuto[3].Min = this.HstS420AutoMin;
                nAuto[3].Max = this.HstS420AutoMax;

                rc = await this._sfcMaster.SetHstAutoParameters(nAuto);
                this.Message += Environment.NewLine + "Write HTS auto cuurent parameters " + rc;

                // The name config again carries both HST and NDSA fields, so the NDSA name
                // properties are written from their current values too.
                SP395NameConfig rPara = new SP395NameConfig();
                if (this.HstNameFlagIndex == 0)
                {
                    rPara.HstNameFlag = 0;
                }
                else
                {
                    rPara.HstNameFlag = 0xA55A;
                }

                rPara.HstName = ModbusUtility.ConvertStringToChar(this.HstName, rPara.HstName.Length);
                rPara.HstFactor = this.HstFactor;
                if (this.NdsaNameFlagIndex == 0)
                {
                    rPara.NdsaNameFlag = 0;
                }
                else
                {
                    rPara.NdsaNameFlag = 0xA55A;
                }

                rPara.NdsaName = ModbusUtility.ConvertStringToChar(this.NdsaName, rPara.NdsaName.Length);
                rPara.NdsaFactor = this.NdsaFactor;
                if (!await this._sfcMaster.SetNameConfigPara(rPara))
                {
                    this.Message += Environment.NewLine + "Write NDSA name config para failed!";
                    return;
                }
                else
                {
                    this.Message += Environment.NewLine + "Write NDSA name config para success!";
                }
            }
        }

        /// <summary>
        /// Success is the exact reply "success!". On that reply the HST block is reread to show the
        /// new currents.
        /// </summary>
        public async Task HstAutoCurrent()
        {
            string rc = await this._sfcMaster.HstAutoCurrent();
            this.Message += Environment.NewLine + "HTS auto current " + rc;

            if (rc == "success!")
            {
                await GetHstParameters();
            }
        }

        /// <summary>
        /// The same eight-word dark/AD layout as NdsaReadAD. The current column comes from the HST
        /// properties.
        /// </summary>
        public async Task HstReadAD()
        {
            ushort[] rData = await this._sfcMaster.HstReadAd();
            if (rData != null)
            {
                this.Message += Environment.NewLine + "Read HTS AD success!";
                this.Message += Environment.NewLine + "Dark\tAD\tCurrent";
                this.Message += Environment.NewLine + rData[0].ToString() + "\t" + rData[1].ToString() + "\t" + this.HstcT365.ToString();
                this.Message += Environment.NewLine + rData[2].ToString() + "\t" + rData[3].ToString() + "\t" + this.HstcS365.ToString();
                this.Message += Environment.NewLine + rData[4].ToString() + "\t" + rData[5].ToString() + "\t" + this.HstcT420.ToString();
                this.Message += Environment.NewLine + rData[6].ToString() + "\t" + rData[7].ToString() + "\t" + this.HstcS420.ToString();
            }
            else
            {
                this.Message += Environment.NewLine + "Read HTS AD failed!";
            }
        }

        /// <summary>
        /// Packs every PTSA property into SP700PtsaParameter and writes it in one call. Because the
        /// whole block is sent, callers read the block first and change only the fields they mean
        /// to change. The bool result gates the reread in the device-type and calibration
        /// sequences.
        /// </summary>
        public async Task<bool> SetPtsaParametersNew()
        {
            SP700PtsaParameter SP700Para = new SP700PtsaParameter();
            SP700Para.f1 = this.PtsaSlope;
            SP700Para.t1 = this.PtsaT1;
            SP700Para.t2 = this.PtsaT2;
            SP700Para.t365Di = this.PtsaT365Di;
            SP700Para.s365Di = this.PtsaS365Di;
            SP700Para.t420Di = this.PtsaT420Di;
            SP700Para.s420Di = this.PtsaS420Di;
            SP700Para.cT365 = this.PtsacT365;
            SP700Para.cS365 = this.PtsacS365;
            SP700Para.cT420 = this.PtsacT420;
            SP700Para.cS420 = this.PtsacS420;
            SP700Para.Solution = this.PtsaSolution;
            SP700Para.MinRange = this.PtsaMinValue;
            SP700Para.MaxRange = this.PtsaMaxValue;
            SP700Para.ColorThreshold = this.PtsaColorThreshold;
            SP700Para.TurbThreshold = this.PtsaTurbThreshold;
            // The product name is converted to a char array of the struct's Name length.
            // GetPtsaParametersNew reverses this by trimming at the first NUL.
            SP700Para.Name = ModbusUtility.ConvertStringToChar(this.PtsaProductName, SP700Para.Name.Length);
            SP700Para.Ratio = this.PtsaProductFactor;
            SP700Para.CalResult = PtsaCalResult;

            SP700Para.S365SwitchGate = this.PtsaS365SwitchGate;

            SP700Para.t365d = this.Ptsat365d;
            SP700Para.s365d = this.Ptsas365d;
            SP700Para.t420d = this.Ptsat420d;
            SP700Para.s420d = this.Ptsas420d;

            SP700Para.s365dOff = this.Ptsas365dOff;

            if (await this._sfcMaster.SetPtsaParameter(SP700Para))
            {
                this.Message += Environment.NewLine + "Write PTSA parameters sucess!";
                return true;
            }

            this.Message += Environment.NewLine + "Write PTSA parameters failed!";
            return false;
        }

        public async Task SetPtsaMaxValue(string MaxValue)
        {
            // The invariant culture makes "7.5" parse the same on any system locale. Non-numeric
            // text throws a FormatException inside the command.
            float rData = Single.Parse(MaxValue, System.Globalization.CultureInfo.InvariantCulture);
            if (await this._sfcMaster.SetPtsaMaxValue(rData))
            {
                this.Message += Environment.NewLine + "Set max value success!";
                await GetNdsaMaxValue();
            }
            else
            {
                this.Message += Environment.NewLine + "Set max value failed!";
            }
        }

        /// <summary>
        /// Reads the PTSA block into properties. It returns false when there is no typed master or
        /// no reply, and true otherwise. The calibration result code is turned into the PtsaCalInfo
        /// text.
        /// </summary>
        public async Task<bool> GetPtsaParametersNew()
        {
            if (this._sfcMaster == null)
            {
                return false;
            }

            SP700PtsaParameter SP700Para = await this._sfcMaster.GetPtsaParameters();
            if (SP700Para == null)
            {
                this.Message += Environment.NewLine + "Read ptsa parameter failed!";
                return false;
            }
            else
            {
                this.Message += Environment.NewLine + "Read ptsa parameter success!";
            }

            this.PtsaSlope = SP700Para.f1;
            this.PtsaT1 = SP700Para.t1;
            this.PtsaT2 = SP700Para.t2;
            // Index and current fields are cast to ushort to match the property types.
            this.PtsaT365Di = (ushort)SP700Para.t365Di;
            this.PtsaS365Di = (ushort)SP700Para.s365Di;
            this.PtsaT420Di = (ushort)SP700Para.t420Di;
            this.PtsaS420Di = (ushort)SP700Para.s420Di;
            this.PtsacT365 = (ushort)SP700Para.cT365;
            this.PtsacS365 = (ushort)SP700Para.cS365;
            this.PtsacT420 = (ushort)SP700Para.cT420;
            this.PtsacS420 = (ushort)SP700Para.cS420;
            this.PtsaSolution = SP700Para.Solution;

            this.PtsaMinValue = SP700Para.MinRange;
            this.PtsaMaxValue = SP700Para.MaxRange;
            this.PtsaColorThreshold = SP700Para.ColorThreshold;
            this.PtsaTurbThreshold = SP700Para.TurbThreshold;

            // The fixed-size name array is cut at the first NUL, as for the system strings.
            this.PtsaProductName = new string(SP700Para.Name);
            int indx = this.PtsaProductName.IndexOf('\0');
            if (indx != -1)
            {
                this.PtsaProductName = this.PtsaProductName.Substring(0, indx);
            }

            this.PtsaProductFactor = SP700Para.Ratio;

            this.PtsaCalResult = SP700Para.CalResult;

            this.PtsaS365SwitchGate = (ushort)SP700Para.S365SwitchGate;

            this.Ptsat365d = SP700Para.t365d;
            this.Ptsas365d = SP700Para.s365d;
            this.Ptsat420d = SP700Para.t420d;
            this.Ptsas420d = SP700Para.s420d;

            this.Ptsas365dOff = SP700Para.s365dOff;

            // Codes 1 to 4 log a warning and set PtsaCalInfo to the same text. Code 0 sets
            // "Success" silently. Any other code leaves PtsaCalInfo unchanged from before.
            if (PtsaCalResult == 1)
            {
                this.Message += Environment.NewLine + "Below average slope value";
                this.PtsaCalInfo = "Below average slope value";
            }
            else if (PtsaCalResult == 2)
            {
                this.Message += Environment.NewLine + "Above average slope value";
                this.PtsaCalInfo = "Above average slope value";
            }
            else if (PtsaCalResult == 3)
            {
                this.Message += Environment.NewLine + "DI and solution too close";
                this.PtsaCalInfo = "DI and solution too close";
            }
            else if (PtsaCalResult == 4)
            {
                this.Message += Environment.NewLine + "Internal Parameter warning";
                this.PtsaCalInfo = "Internal Parameter warning";
            }
            else if (PtsaCalResult == 0)
            {
                this.PtsaCalInfo = "Success";
            }
            return true;
        }

        /// <summary>
        /// This check expects the exact reply "Success!" with a capital S, unlike the NDSA and HST
        /// auto-current replies.
        /// </summary>
        public async Task PtsaAutoCurrent()
        {
            string rc = await this._sfcMaster.PtsaAutoCurrent();
            this.Message += Environment.NewLine + "PTSA auto current " + rc;

            if (rc == "Success!")
            {
                await GetPtsaParametersNew();
            }
        }

        /// <summary>
        /// The reply holds dark and AD pairs per channel. The Current column comes from the PTSA
        /// current properties.
        /// </summary>
        public async Task PtsaReadAD()
        {
            ushort[] nData = await this._sfcMaster.PtsaReadAd();
            if (nData != null)
            {
                this.Message += Environment.NewLine + "Read PTSA AD success!";
                this.Message += Environment.NewLine + "\tDark\tAD\tCurrent";
                this.Message += Environment.NewLine + "t365\t" + nData[0].ToString() + "\t" + nData[1].ToString() + "\t" + this.PtsacT365.ToString();     // t365
                this.Message += Environment.NewLine + "s365\t" + nData[2].ToString() + "\t" + nData[3].ToString() + "\t" + this.PtsacS365.ToString();     // s365
                this.Message += Environment.NewLine + "t420\t" + nData[4].ToString() + "\t" + nData[5].ToString() + "\t" + this.PtsacT420.ToString();     // t420
                this.Message += Environment.NewLine + "s420\t" + nData[6].ToString() + "\t" + nData[7].ToString() + "\t" + this.PtsacS420.ToString();     // s420
            }
            else
            {
                this.Message += Environment.NewLine + "Read PTSA AD failed!";
            }
        }

        /// <summary>
        /// Runs advanced calibration step PtsaAdvCalNum, cycling through 0 to 9. The counter only
        /// advances on the exact reply "success", so a failed step is retried with the same number.
        /// From 9 a success moves it to 10, which wraps to 0.
        /// </summary>
        public async Task PtsaAdvCal()
        {
            // This guard covers a counter set to 10 or more from outside this method before the
            // step is sent.
            if (this.PtsaAdvCalNum >= 10) // SP_PTSA_ADV_CAL_NUM
            {
                this.PtsaAdvCalNum = 0;
            }

            string rc = "";
            rc = await this._sfcMaster.PtsaAdvCal(this.PtsaAdvCalNum);
            this.Message += Environment.NewLine + "PTSA advanced calibration of " + this.PtsaAdvCalNum + " " + rc + "!";
            if (rc == "success")
            {
                this.PtsaAdvCalNum += 1;
                if (this.PtsaAdvCalNum >= 10) // SP_PTSA_ADV_CAL_NUM
                {
                    this.PtsaAdvCalNum = 0;
                }
            }
        }

        /// <summary>
        /// Prints the advanced calibration results as rows of four channels, then copies them into
        /// PtsaAdvCalData. The copy reads 40 words, so the reply must contain at least 40 values.
        /// </summary>
        public async Task PtsaReadAdvCalResult()
        {
            ushort[] rData = await this._sfcMaster.PtsaReadAdvCalResult();
            if (rData != null)
            {
                this.Message += Environment.NewLine + "Read Ptsa advance calibration result success!";
                this.Message += Environment.NewLine + "T365" + "\t" + "S365" + "\t" + "T420" + "\t" + "S420";
                // The integer division drops any trailing partial row; for example 42 words print
                // 10 rows.
                for (int i = 0; i < rData.Length / 4; i++)
                {
                    this.Message += Environment.NewLine + rData[(4 * i) + 0].ToString() + "\t" + rData[(4 * i) + 1].ToString() + "\t" + rData[(4 * i) + 2].ToString() + "\t" + rData[(4 * i) + 3].ToString();
                }

                for (int i = 0; i < this.PtsaAdvCalData.Length; i++)
                {
                    this.PtsaAdvCalData[i] = rData[i];
                }
            }
            else
            {
                this.Message += Environment.NewLine + "Read Ptsa advance calibration result failed!";
            }
        }

        /// <summary>
        /// Reads the advanced results, copies them into PtsaAdvCalData, and fits slope, t1 and t2
        /// with CMin in modeSP700Serials. The fit is accepted only when the residual is in [0, 100)
        /// and the slope is nonzero. Only the staged PtsaAdvCal fields change; the live PTSA
        /// properties wait for PtsaAdvCalWrite.
        /// </summary>
        public async Task PtsaAdvCalCaculate()
        {
            ushort[] rData = await this._sfcMaster.PtsaReadAdvCalResult();
            if (rData != null)
            {
                this.Message += Environment.NewLine + "Read Ptsa advance calibration result success!";
                this.Message += Environment.NewLine + "T365" + "\t" + "S365" + "\t" + "T420" + "\t" + "S420";

                for (int i = 0; i < rData.Length / 4; i++)
                {
                    this.Message += Environment.NewLine + rData[(4 * i) + 0].ToString() + "\t" + rData[(4 * i) + 1].ToString() + "\t" + rData[(4 * i) + 2].ToString() + "\t" + rData[(4 * i) + 3].ToString();
                }

                for (int i = 0; i < this.PtsaAdvCalData.Length; i++)
                {
                    this.PtsaAdvCalData[i] = rData[i];
                }

                // caculate
                double[] fP = new double[40];
                // The fit input has 40 slots. A shorter reply leaves the remaining slots at 0, and
                // a reply longer than 40 would not fit.
                for (int i = 0; i < rData.Length; i++)
                {
                    fP[i] = rData[i];
                }

                CMin cFun = new CMin();
                try
                {
                    // A nonzero return from the fit is logged. An exception is written to the
                    // console and the method goes on to print whatever values the CMin object
                    // holds.
                    if (cFun.Ptsa(cFun.modeSP700Serials, fP) != 0)
                    {
                        this.Message += Environment.NewLine + "'cminpack_dll.dll' error";
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }

                this.Message += Environment.NewLine + "slope = " + cFun.gSlope.ToString() + ",\t" + "t1 = " + cFun.gT1.ToString() + ",\t" + "t2 = " + cFun.gT2.ToString();
                this.Message += Environment.NewLine + "残差 = " + cFun.Sum().ToString();

                Double rsd = cFun.Sum();
                this.PtsaAdvCalRsd = rsd;
                // Worked example: a residual of 42.7 with slope 1.2 enables writing and stages the
                // three values. A residual of 120, or a slope of exactly 0, disables writing and
                // leaves the staged values from before.
                if ((rsd >= 0) && (rsd < 100) && (cFun.gSlope != 0))// SP_PTSA_CACULATE_MAX_VALUE
                {
                    this.PtsaAdvWriteEnable = true;
                    this.PtsaAdvCalF1 = (float)cFun.gSlope;
                    this.PtsaAdvCalT1 = (float)cFun.gT1;
                    this.PtsaAdvCalT2 = (float)cFun.gT2;
                }
                else
                {
                    this.PtsaAdvWriteEnable = false;
                }
            }
            else
            {
                this.Message += Environment.NewLine + "Read Ptsa advance calibration result failed!";
            }
        }

        /// <summary>
        /// Same flow as PtsaAdvCalCaculate, but it fits in modeSP710Serials2. It accepts any
        /// residual in [0, 300) without the nonzero-slope test, and it has no exception handling
        /// around the fit.
        /// </summary>
        public async Task PtsaAdvCalCaculateNew()
        {
            ushort[] rData = await this._sfcMaster.PtsaReadAdvCalResult();
            if (rData != null)
            {
                this.Message += Environment.NewLine + "Read Ptsa  new advance calibration result success!";
                this.Message += Environment.NewLine + "T365" + "\t" + "S365" + "\t" + "T420" + "\t" + "S420";

                for (int i = 0; i < rData.Length / 4; i++)
                {
                    this.Message += Environment.NewLine + rData[(4 * i) + 0].ToString() + "\t" + rData[(4 * i) + 1].ToString() + "\t" + rData[(4 * i) + 2].ToString() + "\t" + rData[(4 * i) + 3].ToString();
                }

                for (int i = 0; i < this.PtsaAdvCalData.Length; i++)
                {
                    this.PtsaAdvCalData[i] = rData[i];
                }

                // caculate
                double[] fP = new double[40];
                for (int i = 0; i < rData.Length; i++)
                {
                    fP[i] = rData[i];
                }

                CMin cFun = new CMin();
                cFun.Ptsa(cFun.modeSP710Serials2, fP);

                this.Message += Environment.NewLine + "slope = " + cFun.gSlope.ToString() + "'\t"
                    + "t1 = " + cFun.gT1.ToString() + "'\t"
                    + "t2 = " + cFun.gT2.ToString();
                this.Message += Environment.NewLine + "残差 = " + cFun.Sum().ToString();

                Double rsd = cFun.Sum();
                this.PtsaAdvCalRsd = rsd;
                if ((rsd >= 0) && (rsd < 300))// SP_PTSA_CACULATE_MAX_VALUE
                {
                    this.PtsaAdvCalF1 = (float)cFun.gSlope;
                    this.PtsaAdvCalT1 = (float)cFun.gT1;
                    this.PtsaAdvCalT2 = (float)cFun.gT2;
                    this.PtsaAdvWriteEnable = true;
                }
                else
                {
                    this.PtsaAdvWriteEnable = false;
                }
            }
            else
            {
                this.Message += Environment.NewLine + "Read Ptsa new advance calibration result failed!";
            }
        }

        /// <summary>
        /// Copies the staged fit results into the live slope, t1 and t2, writes the whole PTSA
        /// block, and rereads on success. If the write fails, the live properties still hold the
        /// staged values until the next PTSA read.
        /// </summary>
        public async Task PtsaAdvCalWrite()
        {
            this.PtsaSlope = this.PtsaAdvCalF1;
            this.PtsaT1 = this.PtsaAdvCalT1;
            this.PtsaT2 = this.PtsaAdvCalT2;

            // write parameters
            var rc = await this.SetPtsaParametersNew();
            this.Message += Environment.NewLine + "PTSA advanced calibration parameters write " + rc + "!";
            if (rc)
            {
                await GetPtsaParametersNew();
            }
        }

        /// <summary>
        /// Status word 0 means success and 255 means the device could not get its semaphore. Any
        /// other value is a set of flags: 0x01 color, 0x02 turbidity, 0x04 over range, 0x08 under
        /// range. With flags set the value is still reported and true returned; for example status
        /// 5 logs color and over range. Only a null reply or 255 returns false.
        /// </summary>
        public async Task<bool> PtsaReadValue()
        {
            ushort[] rData = await this._sfcMaster.PtsaReadValue();
            float fValue = 0.0f;
            if (rData != null)
            {
                if (rData[0] == 0)
                {
                    this.Message += Environment.NewLine + "Read PTSA value success!";
                    // The float is assembled from two words, passing the higher-index word first.
                    // The other float readers in this class use the same order.
                    fValue = ModbusUtility.GetSingle(rData[2], rData[1]);
                    this.Message += Environment.NewLine + "PTSA value: " + fValue.ToString() + " ppb.";
                    return true;
                }
                else if (rData[0] == 255)
                {
                    this.Message += Environment.NewLine + "Read PTSA value failed! Get Semaphore failed!";
                    return false;
                }
                else
                {
                    if ((rData[0] & 0x01) != 0)
                    {
                        this.Message += Environment.NewLine + "PTSA: color too high!";
                    }
                    if ((rData[0] & 0x02) != 0)
                    {
                        this.Message += Environment.NewLine + "PTSA: turbidity too high!";
                    }
                    if ((rData[0] & 0x04) != 0)
                    {
                        this.Message += Environment.NewLine + "PTSA: over range!";
                    }
                    if ((rData[0] & 0x08) != 0)
                    {
                        this.Message += Environment.NewLine + "PTSA: under range!";
                    }
                    fValue = ModbusUtility.GetSingle(rData[2], rData[1]);
                    this.Message += Environment.NewLine + "PTSA value: " + fValue.ToString() + " ppb.";
                    return true;
                }
            }
            else
            {
                this.Message += Environment.NewLine + "Read PTSA value failed! Time out!";
                return false;
            }
        }

        /// <summary>
        /// Stores one reading per call in a ten-slot ring. After slot 9 the index wraps to 0 and
        /// the next reading overwrites the oldest. Status flags are logged, but status 255 is not
        /// treated specially here; its value is stored like any other.
        /// </summary>
        public async Task PtsaReread()
        {
            if (this.PtsaRereadNum >= 10)
            {
                this.PtsaRereadNum = 0;
            }

            ushort[] rData = await this._sfcMaster.PtsaReadValue();
            if (rData == null)
            {
                this.Message += Environment.NewLine + "Read PTSA value failed!";
            }
            else
            {
                this.Message += Environment.NewLine + "Read PTSA value sucess!";
                if ((rData[0] & 0x01) != 0)
                {
                    this.Message += Environment.NewLine + "PTSA: color too high!";
                }
                if ((rData[0] & 0x02) != 0)
                {
                    this.Message += Environment.NewLine + "PTSA: turbidity too high!";
                }
                if ((rData[0] & 0x04) != 0)
                {
                    this.Message += Environment.NewLine + "PTSA: over range!";
                }
                if ((rData[0] & 0x08) != 0)
                {
                    this.Message += Environment.NewLine + "PTSA: under range!";
                }
                float value = ModbusUtility.GetSingle(rData[2], rData[1]);
                this.PtsaRereadValue[this.PtsaRereadNum] = value;
                this.Message += Environment.NewLine + "PTSA value[" + this.PtsaRereadNum + "]: " + value.ToString() + "ppb";

                this.PtsaRereadNum += 1;
                if (this.PtsaRereadNum >= 10)
                {
                    this.PtsaRereadNum = 0;
                }
            }
        }

        /// <summary>
        /// Prints all ten slots, including slots never filled in this session, which still hold 0.
        /// </summary>
        public void PtsaShowRereadValue()
        {
            this.Message += Environment.NewLine + "Ptsa values:";
            for (int i = 0; i < this.PtsaRereadValue.Length; i++)
            {
                this.Message += Environment.NewLine + i.ToString() + ":\t" + this.PtsaRereadValue[i].ToString() + "ppb";
            }
        }

        /// <summary>
        /// The reply starts with a status word, with 0 meaning success, followed by the four new DI
        /// values. They are printed but not stored, so the PtsaT365Di family only updates on a
        /// later PTSA read.
        /// </summary>
        public async Task PtsaReadCalZeroValue()
        {
            ushort[] rData = await this._sfcMaster.PtsaCalZero();
            if (rData != null)
            {
                if (rData[0] == 0)
                {
                    this.Message += Environment.NewLine + "PTSA calibrate zero success!";
                }
                else
                {
                    this.Message += Environment.NewLine + "PTSA calibrate zero failed!";
                }

                this.Message += Environment.NewLine + "t365Di" + "\t" + "s365Di" + "\t" + "t420Di" + "\t" + "s420Di";
                this.Message += Environment.NewLine + rData[1].ToString() + "\t" + rData[2].ToString() + "\t" + rData[3].ToString() + "\t" + rData[4].ToString();
            }
            else
            {
                this.Message += Environment.NewLine + "Calibrate zero failed! No response! Time out!";
            }
        }

        public async Task PtsaSetCalSolution()
        {
            if (await this._sfcMaster.PtsaSetCalSolution(this.PtsaCalSolution))
            {
                this.Message += Environment.NewLine + "Set calibrate solution success!";
            }
            else
            {
                this.Message += Environment.NewLine + "Set calibrate solution failed!";
            }
        }

        /// <summary>
        /// Status 0 means the device accepted the solution calibration. The PTSA block is then
        /// reread so the d values and calibration result appear in the properties, and the four d
        /// values from the reply are printed either way.
        /// </summary>
        public async Task PtsaReadCalSolution()
        {
            ushort[] response = await this._sfcMaster.PtsaReadCalSolution();
            if (response != null)
            {
                if (response[0] == 0)
                {
                    this.Message += Environment.NewLine + "PTSA calibrate solution success!";
                    await GetPtsaParametersNew();
                }
                else
                {
                    this.Message += Environment.NewLine + "PTSA calibrate solution failed!";
                }

                this.Message += Environment.NewLine + "T365d" + "\t" + "S365d" + "\t" + "T420d" + "\t" + "S420d";
                this.Message += Environment.NewLine + response[1].ToString() + "\t" + response[2].ToString() + "\t" + response[3].ToString() + "\t" + response[4].ToString();
            }
            else
            {
                this.Message += Environment.NewLine + "PTSA calibrate solution failed! Time out.";
            }
        }

        /// <summary>
        /// Exports the current PTSA properties, the 40 advanced calibration words, the ten reread
        /// values and the last fit residual through CsvPtsaInfoSave. Nothing is read from the
        /// device first.
        /// </summary>
        public void PtsaSaveInfo()
        {
            CsvPtsaPara csvData = new CsvPtsaPara();
            csvData.PN = this.SysProductNumber;
            csvData.SN = this.SysSerial;
            csvData.MAC = this._sfcMaster.macAddress;
            csvData.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            csvData.PtsaSlope = this.PtsaSlope;
            csvData.PtsaT1 = this.PtsaT1;
            csvData.PtsaT2 = this.PtsaT2;
            csvData.PtsaAdvCalRsd = this.PtsaAdvCalRsd;
            csvData.PtsaT365Di = this.PtsaT365Di;
            csvData.PtsaS365Di = this.PtsaS365Di;
            csvData.PtsaT420Di = this.PtsaT420Di;
            csvData.PtsaS420Di = this.PtsaS420Di;
            csvData.PtsacT365 = this.PtsacT365;
            csvData.PtsacS365 = this.PtsacS365;
            csvData.PtsacT420 = this.PtsacT420;
            csvData.PtsacS420 = this.PtsacS420;
            csvData.Ptsat365d = this.Ptsat365d;
            csvData.Ptsas365d = this.Ptsas365d;
            csvData.Ptsat420d = this.Ptsat420d;
            csvData.ptsas420d = this.Ptsas420d;
            csvData.PtsaCalInfo = this.PtsaCalInfo;
            csvData.PtsaSolution = this.PtsaSolution;
            csvData.PtsaMinValue = this.PtsaMinValue;
            csvData.PtsaMaxValue = this.PtsaMaxValue;
            csvData.PtsaColorThreshold = this.PtsaColorThreshold;
            csvData.PtsaTurbThreshold = this.PtsaTurbThreshold;
            csvData.PtsaProductName = this.PtsaProductName;
            csvData.PtsaProductFactor = this.PtsaProductFactor;
            csvData.PtsaCalResult = this.PtsaCalResult;
            csvData.PtsaS365SwitchGate = this.PtsaS365SwitchGate;
            csvData.Ptsat365d = this.Ptsat365d;
            csvData.Ptsas365d = this.Ptsas365d;
            csvData.Ptsat420d = this.Ptsat420d;
            csvData.ptsas420d = this.Ptsas420d;

            // The copies assume the CSV record's arrays are at least as long as the 40-word and
            // ten-slot sources.
            for (int i = 0; i < this.PtsaAdvCalData.Length; i++)
            {
                csvData.PtsaAdvCalData[i] = this.PtsaAdvCalData[i];
            }

            for (int i = 0; i < this.PtsaRereadValue.Length; i++)
            {
                csvData.PtsaRereadValue[i] = this.PtsaRereadValue[i];
            }

            bool ret = CsvPtsaInfoSave(csvData);
            if (ret)
            {
                this.Message += Environment.NewLine + "Ptsa info save success!";
            }
            else
            {
                this.Message += Environment.NewLine + "Ptsa info save failed!";
            }
        }

        /// <summary>
        /// Searches t1 so that a reading lands within [PtsaEndPointMin, PtsaEndPointMax]. Each
        /// round writes the whole PTSA block with the trial t1 and measures. A reading below the
        /// window lowers t1 by one step and a reading above raises it. The search stops inside the
        /// window, when t1 leaves [min, max], or when the direction would reverse. Example:
        /// readings 102, 101, 99.5 move t1 to 0.055985, then 0.065985, and stop there with success.
        /// </summary>
        public async Task PtsaAutoSetT1()
        {
            int cntIndx = 1;

            this.Message += Environment.NewLine + "Start Auto Set t1 of Ptsa：";

            // The bounds are copied into locals at the start, so edits to the properties during
            // the search do not affect it.
            float t1 = this.Ptsat1Start;
            float step = this.Ptsat1Step;
            float min = this.Ptsat1Min;
            float max = this.Ptsat1Max;

            // getParameter
            if (!await GetPtsaParametersNew())
            {
                this.Message += Environment.NewLine + "Failed!";
                return;
            }

            float fValue = 0.0f;
            int direction = 0;
            while (min <= t1 && t1 <= max)
            {
                this.Message += Environment.NewLine + cntIndx++ + ") t1 = " + t1.ToString();

                this.PtsaT1 = t1;

                // Set t1
                if (!await this.SetPtsaParametersNew())
                {
                    return;
                }

                // measure t1
                ushort[] rData = await this._sfcMaster.PtsaReadValue(); ;
                if (rData == null)
                {
                    this.Message += Environment.NewLine + "Read ptsa failed!";
                    return;
                }
                else if (rData[0] != 0)
                {
                    if ((rData[0] & 0x01) != 0)
                    {
                        this.Message += Environment.NewLine + "PTSA: color too high!";
                    }
                    if ((rData[0] & 0x02) != 0)
                    {
                        this.Message += Environment.NewLine + "PTSA: turbidity too high!";
                    }
                    if ((rData[0] & 0x04) != 0)
                    {
                        this.Message += Environment.NewLine + "PTSA: over range!";
                    }
                    if ((rData[0] & 0x08) != 0)
                    {
                        this.Message += Environment.NewLine + "PTSA: under range!";
                    }
                }

                fValue = ModbusUtility.GetSingle(rData[2], rData[1]);
                this.Message += Environment.NewLine + "  PTSA = " + fValue.ToString();

                float previous = t1;
                if (fValue < this.PtsaEndPointMin)
                {
                    // A reversal means the target was crossed in one step. The loop stops, and if
                    // the last reading is outside the window the result is Failed; for example 102
                    // then 96 ends with the device at the raised t1.
                    if (direction > 0)
                    {
                        break;
                    }
                    direction = -1;
                    t1 -= step;
                }
                else if (fValue > this.PtsaEndPointMax)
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
                // This ends the loop if the step is too small to change the float t1, which would
                // otherwise repeat the same trial forever.
                if (t1 == previous)
                {
                    break;
                }
            }

            this.Message += Environment.NewLine + "Finished!";

            // Success is judged only from the last reading. PtsaT1 and the device hold the last t1
            // tried, even when the result is Failed.
            if (this.PtsaEndPointMin <= fValue && fValue <= this.PtsaEndPointMax)
            {
                this.Message += Environment.NewLine + "Sucess!";
            }
            else
            {
                this.Message += Environment.NewLine + "Failed!";
            }
        }

        /// <summary>
        /// Captures the AD column (odd reply indices 1, 3, 5, 7) for the four channels as the DI
        /// reference. These values become the denominators of every ratio in PtsaCalibrate,
        /// PtsaMeasureNO8 and PtsaCaculateT1.
        /// </summary>
        public async Task<bool> PtsaMeasureDI()
        {
            ushort[] rData = await this._sfcMaster.PtsaReadAd();
            if (rData == null)
            {
                this.Message += Environment.NewLine + "Ptsa measure DI failed!";
                return false;
            }
            this.PtsaCalDIAD[0] = rData[1];
            this.PtsaCalDIAD[1] = rData[3];
            this.PtsaCalDIAD[2] = rData[5];
            this.PtsaCalDIAD[3] = rData[7];

            this.Message += Environment.NewLine + "Ptsa measure DI success!";
            this.Message += Environment.NewLine + "\tDark\tAD\tCurrent";
            this.Message += Environment.NewLine + "t365\t" + rData[0].ToString() + "\t" + this.PtsaCalDIAD[0].ToString() + "\t" + this.PtsacT365.ToString();     // t365
            this.Message += Environment.NewLine + "s365\t" + rData[2].ToString() + "\t" + this.PtsaCalDIAD[1].ToString() + "\t" + this.PtsacS365.ToString();     // s365
            this.Message += Environment.NewLine + "t420\t" + rData[4].ToString() + "\t" + this.PtsaCalDIAD[2].ToString() + "\t" + this.PtsacT420.ToString();     // t420
            this.Message += Environment.NewLine + "s420\t" + rData[6].ToString() + "\t" + this.PtsaCalDIAD[3].ToString() + "\t" + this.PtsacS420.ToString();     // s420

            return true;
        }

        /// <summary>
        /// Captures the AD column for the 100 ppb solution into PtsaCal100AD. PtsaCalibrate divides
        /// these by the DI snapshot.
        /// </summary>
        public async Task<bool> PtsaMeasure100()
        {
            ushort[] rData = await this._sfcMaster.PtsaReadAd();
            if (rData == null)
            {
                this.Message += Environment.NewLine + "Ptsa measure 100ppb failed!";
                return false;
            }
            this.PtsaCal100AD[0] = rData[1];
            this.PtsaCal100AD[1] = rData[3];
            this.PtsaCal100AD[2] = rData[5];
            this.PtsaCal100AD[3] = rData[7];

            this.Message += Environment.NewLine + "Ptsa measure 100ppb success!";
            this.Message += Environment.NewLine + "\tDark\tAD\tCurrent";
            this.Message += Environment.NewLine + "t365\t" + rData[0].ToString() + "\t" + this.PtsaCal100AD[0].ToString() + "\t" + this.PtsacT365.ToString();     // t365
            this.Message += Environment.NewLine + "s365\t" + rData[2].ToString() + "\t" + this.PtsaCal100AD[1].ToString() + "\t" + this.PtsacS365.ToString();     // s365
            this.Message += Environment.NewLine + "t420\t" + rData[4].ToString() + "\t" + this.PtsaCal100AD[2].ToString() + "\t" + this.PtsacT420.ToString();     // t420
            this.Message += Environment.NewLine + "s420\t" + rData[6].ToString() + "\t" + this.PtsaCal100AD[3].ToString() + "\t" + this.PtsacS420.ToString();     // s420

            return true;
        }

        /// <summary>
        /// Computes a new slope from the 100 ppb and DI snapshots, chooses the formula by hardware
        /// version, and on a finite result calls PtsaCalWriteSlope. A zero in either snapshot
        /// counts as not measured, which also keeps the ratio denominators nonzero.
        /// </summary>
        public async Task<bool> PtsaCalibrate()
        {
            bool rc = true;

            // Check DI
            for (int i = 0; i < 4; i++)
            {
                if (this.PtsaCalDIAD[i] == 0)
                {
                    rc = false;
                    break;
                }
            }
            if (!rc)
            {
                this.Message += Environment.NewLine + "Error! Please measure ptsa DI!";
                return false;
            }

            // Check 100ppb
            for (int i = 0; i < 4; i++)
            {
                if (this.PtsaCal100AD[i] == 0)
                {
                    rc = false;
                    break;
                }
            }
            if (!rc)
            {
                this.Message += Environment.NewLine + "Error! Please measure 100ppb solution";
                return false;
            }

            // Caculate slope
            float fDIt365 = (float)this.PtsaCal100AD[0] / (float)this.PtsaCalDIAD[0];
            float fDIs365 = (float)this.PtsaCal100AD[1] / (float)this.PtsaCalDIAD[1];
            float fDIt420 = (float)this.PtsaCal100AD[2] / (float)this.PtsaCalDIAD[2];
            float fDIs420 = (float)this.PtsaCal100AD[3] / (float)this.PtsaCalDIAD[3];

            // Same hardware-version parse as GetSystemParameters, with 1 when the text cannot be
            // parsed.
            decimal hValue = 1;
            decimal parsedValue;
            string sValue = this.SysHardVersion;
            sValue = System.Text.RegularExpressions.Regex.Replace(sValue, "[^\\d.\\d]", "");
            if (System.Text.RegularExpressions.Regex.IsMatch(sValue, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(sValue, out parsedValue))
            {
                hValue = parsedValue;
            }

            // The checks run in order and later ones overwrite earlier results. "1.5" uses the
            // first formula, "1.6" the else formula, "1.7" the third, "2.2" the fourth, and "3.1"
            // the last. The fourth and last formulas are identical.
            if (hValue <= (decimal)1.55)
            {
                this.PtsaCalSlope = (float)((float)this.PtsaSoValue - this.PtsaT2 * (fDIs420 - 1) / fDIt420)
                    * (fDIt365 + this.PtsaT1 * (fDIs420 - 1)) / (fDIs365 - 1);
            }
            else
            {
                this.PtsaCalSlope = (float)((float)this.PtsaSoValue - this.PtsaT2 * fDIs420 / fDIt420)
                    * (fDIt365 + this.PtsaT1 * fDIs420) / (fDIs365 - 1);
            }
            if (hValue > (decimal)1.65)
            {
                this.PtsaCalSlope = (float)((float)this.PtsaSoValue - this.PtsaT2 * (fDIs420 - 1d) / fDIt420)
                    * (fDIt365 + this.PtsaT1 * fDIs420) / (fDIs365 - 1);
            }
            if (hValue >= (decimal)2.15)
            {
                this.PtsaCalSlope = (float)(
                    (this.PtsaSoValue - this.PtsaT2 * (fDIs420 - 1d) / fDIt420)
                    * (fDIt365 + this.PtsaT1 * (fDIs420 - 1d)) / (fDIs365 - 1d));
            }
            if (hValue >= (decimal)3.05)
            {
                this.PtsaCalSlope = (float)(
                    (this.PtsaSoValue - this.PtsaT2 * (fDIs420 - 1d) / fDIt420)
                    * (fDIt365 + this.PtsaT1 * (fDIs420 - 1d)) / (fDIs365 - 1d));
            }


            // Check result
            if (float.IsInfinity(PtsaCalSlope) || float.IsNaN(PtsaCalSlope))
            {
                this.Message += Environment.NewLine + "Error! Slope: " + this.PtsaCalSlope.ToString();
                return false;
            }

            this.Message += Environment.NewLine + "Succes! Slope: " + this.PtsaCalSlope.ToString();

            // Write parameters
            await PtsaCalWriteSlope();

            return true;
        }

        /// <summary>
        /// Reads the PTSA value, captures the NO.8 AD snapshot, then recomputes the value on the PC
        /// from the NO.8 and DI ratios with the current slope, t1 and t2. The computed value can be
        /// compared with the device reading logged just before. PtsaCaculateT1 requires this
        /// snapshot.
        /// </summary>
        public async Task<bool> PtsaMeasureNO8()
        {
            this.Message += Environment.NewLine + "Measure NO8:";
            if (!await PtsaReadValue())
            {
                this.Message += Environment.NewLine + "Ptsa measure NO.8 solution failed!";
                return false;
            }

            ushort[] rData = await this._sfcMaster.PtsaReadAd();
            if (rData == null)
            {
                this.Message += Environment.NewLine + "Ptsa measure NO.8 solution failed!";
                return false;
            }
            this.PtsaCalNo8AD[0] = rData[1];
            this.PtsaCalNo8AD[1] = rData[3];
            this.PtsaCalNo8AD[2] = rData[5];
            this.PtsaCalNo8AD[3] = rData[7];

            this.Message += Environment.NewLine + "Ptsa measure NO.8 solution success!";
            this.Message += Environment.NewLine + "\tDark\tAD\tCurrent";
            this.Message += Environment.NewLine + "t365\t" + rData[0].ToString() + "\t" + this.PtsaCalNo8AD[0].ToString() + "\t" + this.PtsacT365.ToString();     // t365
            this.Message += Environment.NewLine + "s365\t" + rData[2].ToString() + "\t" + this.PtsaCalNo8AD[1].ToString() + "\t" + this.PtsacS365.ToString();     // s365
            this.Message += Environment.NewLine + "t420\t" + rData[4].ToString() + "\t" + this.PtsaCalNo8AD[2].ToString() + "\t" + this.PtsacT420.ToString();     // t420
            this.Message += Environment.NewLine + "s420\t" + rData[6].ToString() + "\t" + this.PtsaCalNo8AD[3].ToString() + "\t" + this.PtsacS420.ToString();     // s420

            // Caculate value
            float fDIt365 = (float)this.PtsaCalNo8AD[0] / (float)this.PtsaCalDIAD[0];
            float fDIs365 = (float)this.PtsaCalNo8AD[1] / (float)this.PtsaCalDIAD[1];
            float fDIt420 = (float)this.PtsaCalNo8AD[2] / (float)this.PtsaCalDIAD[2];
            float fDIs420 = (float)this.PtsaCalNo8AD[3] / (float)this.PtsaCalDIAD[3];

            decimal hValue = 1;
            decimal parsedValue;
            string sValue = this.SysHardVersion;
            sValue = System.Text.RegularExpressions.Regex.Replace(sValue, "[^\\d.\\d]", "");
            if (System.Text.RegularExpressions.Regex.IsMatch(sValue, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(sValue, out parsedValue))
            {
                hValue = parsedValue;
            }

            float fValue = 0.0f;

            // The branch thresholds above 1.65 are strict here (> 2.15, > 3.05), while
            // PtsaCalibrate uses >= 2.15 and >= 3.05. Hardware exactly "2.15" therefore takes the
            // fourth formula there and the third one here.
            if (hValue <= (decimal)1.55)
            {
                fValue = this.PtsaSlope * (fDIs365 - 1) / (fDIt365 + this.PtsaT1 * (fDIs420 - 1))
                    + this.PtsaT2 * (fDIs420 - 1) / fDIt420;
            }
            else
            {
                fValue = this.PtsaSlope * (fDIs365 - 1) / (fDIt365 + this.PtsaT1 * fDIs420)
                    + this.PtsaT2 * fDIs420 / fDIt420;
            }
            if (hValue > (decimal)1.65)
            {
                fValue = this.PtsaSlope * (fDIs365 - 1) / (fDIt365 + this.PtsaT1 * fDIs420)
                    + this.PtsaT2 * (fDIs420 - 1) / fDIt420;
            }
            if (hValue > (decimal)2.15)
            {
                fValue = this.PtsaSlope * (fDIs365 - 1) / (fDIt365 + this.PtsaT1 * (fDIs420 - 1))
                    + this.PtsaT2 * (fDIs420 - 1) / fDIt420;
            }
            if (hValue > (decimal)3.05)
            {
                fValue = this.PtsaSlope * (fDIs365 - 1) / (fDIt365 + this.PtsaT1 * (fDIs420 - 1))
                    + this.PtsaT2 * (fDIs420 - 1) / fDIt420;
            }
            this.Message += Environment.NewLine + "Caculate value: " + fValue.ToString();

            return true;
        }

        /// <summary>
        /// Solves t1 from the NO.8 snapshot so that the value formula would give PtsaNO8Value with
        /// the current slope and t2. A finite result is written through PtsaCalWriteT1, whose
        /// result is returned. The NO.8 snapshot must hold four nonzero ADs.
        /// </summary>
        public async Task<bool> PtsaCaculateT1()
        {
            bool rc = true;

            // Check NO.8 solution
            for (int i = 0; i < 4; i++)
            {
                if (this.PtsaCalNo8AD[i] == 0)
                {
                    rc = false;
                    break;
                }
            }
            if (!rc)
            {
                this.Message += Environment.NewLine + "Error! Please measure NO.8 solution!";
                return false;
            }

            decimal hValue = 1;
            decimal parsedValue;
            string sValue = this.SysHardVersion;
            sValue = System.Text.RegularExpressions.Regex.Replace(sValue, "[^\\d.\\d]", "");
            if (System.Text.RegularExpressions.Regex.IsMatch(sValue, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(sValue, out parsedValue))
            {
                hValue = parsedValue;
            }

            float fDIt365 = (float)this.PtsaCalNo8AD[0] / (float)this.PtsaCalDIAD[0];
            float fDIs365 = (float)this.PtsaCalNo8AD[1] / (float)this.PtsaCalDIAD[1];
            float fDIt420 = (float)this.PtsaCalNo8AD[2] / (float)this.PtsaCalDIAD[2];
            float fDIs420 = (float)this.PtsaCalNo8AD[3] / (float)this.PtsaCalDIAD[3];

            // A zero or negative target concentration is replaced by 100 before solving.
            if (PtsaNO8Value <= 0)
            {
                this.PtsaNO8Value = 100;
            }

            if (hValue <= (decimal)1.55)
            {
                // Solved in two steps: the first line isolates the t1 term and the second divides
                // by its S420 factor, (s420 ratio - 1) or the plain ratio depending on the branch.
                // A factor of 0 gives an infinite result, which the check below rejects.
                this.PtsaCalT1 = this.PtsaSlope * (fDIs365 - 1) / (PtsaNO8Value - this.PtsaT2 * (fDIs420 - 1) / fDIt420) - fDIt365;
                this.PtsaCalT1 = (float)this.PtsaCalT1 / (float)(fDIs420 - 1);
            }
            else
            {
                this.PtsaCalT1 = this.PtsaSlope * (fDIs365 - 1) / (PtsaNO8Value - this.PtsaT2 * fDIs420 / fDIt420) - fDIt365;
                this.PtsaCalT1 = (float)this.PtsaCalT1 / (float)fDIs420;
            }
            // As in the other two calculations, later version checks overwrite earlier ones, with
            // strict thresholds as in PtsaMeasureNO8.
            if (hValue > (decimal)1.65)
            {
                this.PtsaCalT1 = this.PtsaSlope * (fDIs365 - 1) / (PtsaNO8Value - this.PtsaT2 * (fDIs420 - 1) / fDIt420) - fDIt365;
                this.PtsaCalT1 = (float)this.PtsaCalT1 / (float)fDIs420;
            }
            if (hValue > (decimal)2.15)
            {
                this.PtsaCalT1 = this.PtsaSlope * (fDIs365 - 1) / (PtsaNO8Value - this.PtsaT2 * (fDIs420 - 1) / fDIt420) - fDIt365;
                this.PtsaCalT1 = (float)this.PtsaCalT1 / (float)(fDIs420 - 1);
            }
            if (hValue > (decimal)3.05)
            {
                this.PtsaCalT1 = this.PtsaSlope * (fDIs365 - 1) / (PtsaNO8Value - this.PtsaT2 * (fDIs420 - 1) / fDIt420) - fDIt365;
                this.PtsaCalT1 = (float)this.PtsaCalT1 / (float)(fDIs420 - 1);
            }

            // Check result
            if (float.IsInfinity(PtsaCalT1) || float.IsNaN(PtsaCalT1))
            {
                this.Message += Environment.NewLine + "Error! t1: " + this.PtsaCalT1.ToString();
                return false;
            }

            this.Message += Environment.NewLine + "Success! T1: " + this.PtsaCalT1.ToString();

            // Write parameters
            return await PtsaCalWriteT1();
        }
        #endregion

        #region Ptsa
        /// <summary>
        /// The live PTSA slope, packed as f1 in the block. It is replaced by PtsaAdvCalWrite and
        /// used by the value and t1 calculations.
        /// </summary>
        public float PtsaSlope
        {
            get
            {
                return this._ptsaSlope; 
            }

            set
            {
                if (this._ptsaSlope == value)
                {
                    return;
                }

                this._ptsaSlope = value;
                this.RaisePropertyChanged(() => this.PtsaSlope);
            }
        }
        float _ptsaSlope;
        /// <summary>
        /// The live t1 that PtsaAutoSetT1 steps and writes on every trial.
        /// </summary>
        public float PtsaT1
        {
            get
            {
                return this._ptsaT1;
            }

            set
            {
                if (this._ptsaT1 == value)
                {
                    return;
                }

                this._ptsaT1 = value;
                this.RaisePropertyChanged(() => this.PtsaT1);
            }
        }
        float _ptsaT1;
        public float PtsaT2
        {
            get
            {
                return this._ptsaT2; 
            }

            set
            {
                if (this._ptsaT2 == value)
                {
                    return;
                }

                this._ptsaT2 = value;
                this.RaisePropertyChanged(() => this.PtsaT2);
            }
        }
        float _ptsaT2;
        /// <summary>
        /// Plain fields not filled by the PTSA read in this class.
        /// </summary>
        public float PtsaP1;
        public float PtsaP2;
        public ushort PtsaT365Di
        {
            get
            {
                return this._ptsaT365Di; 
            }

            set
            {
                if (this._ptsaT365Di == value)
                {
                    return;
                }

                this._ptsaT365Di = value;
                this.RaisePropertyChanged(() => this.PtsaT365Di);
            }
        }
        ushort _ptsaT365Di;
        public ushort PtsaS365Di
        {
            get
            {
                return this._ptsaS365Di;
            }

            set
            {
                if (this._ptsaS365Di == value)
                {
                    return;
                }

                this._ptsaS365Di = value;
                this.RaisePropertyChanged(() => this.PtsaS365Di);
            }
        }
        ushort _ptsaS365Di;
        public ushort PtsaT420Di
        {
            get
            {
                return this._ptsaT420Di; 
            }

            set
            {
                if (this._ptsaT420Di == value)
                {
                    return;
                }

                this._ptsaT420Di = value;
                this.RaisePropertyChanged(() => this.PtsaT420Di);
            }
        }
        ushort _ptsaT420Di;
        public ushort PtsaS420Di
        {
            get
            {
                return this._ptsaS420Di; 
            }

            set
            {
                if (this._ptsaS420Di == value)
                {
                    return;
                }

                this._ptsaS420Di = value;
                this.RaisePropertyChanged(() => this.PtsaS420Di);
            }
        }
        ushort _ptsaS420Di;
        public ushort PtsaAverNum
        {
            get
            {
                return this._ptsaAverNum;
            }

            set
            {
                if (this._ptsaAverNum == value)
                {
                    return;
                }

                this._ptsaAverNum = value;
                this.RaisePropertyChanged(() => this.PtsaAverNum);
            }
        }
        ushort _ptsaAverNum;
        /// <summary>
        /// PTSA LED currents per channel, read from the block and printed as the Current column of
        /// the AD readouts.
        /// </summary>
        public ushort PtsacT365
        {
            get
            {
                return this._ptsacT365; 
            }

            set
            {
                if (this._ptsacT365 == value)
                {
                    return;
                }

                this._ptsacT365 = value;
                this.RaisePropertyChanged(() => this.PtsacT365);
            }
        }
        ushort _ptsacT365;
        public ushort PtsacS365
        {
            get
            {
                return this._ptsacS365; 
            }

            set
            {
                if (this._ptsacS365 == value)
                {
                    return;
                }

                this._ptsacS365 = value;
                this.RaisePropertyChanged(() => this.PtsacS365);
            }
        }
        ushort _ptsacS365;
        public ushort PtsacT420
        {
            get
            {
                return this._ptsacT420;
            }

            set
            {
                if (this._ptsacT420 == value)
                {
                    return;
                }

                this._ptsacT420 = value;
                this.RaisePropertyChanged(() => this.PtsacT420);
            }
        }
        ushort _ptsacT420;
        public ushort PtsacS420
        {
            get
            {
                return this._ptsacS420;
            }

            set
            {
                if (this._ptsacS420 == value)
                {
                    return;
                }

                this._ptsacS420 = value;
                this.RaisePropertyChanged(() => this.PtsacS420);
            }
        }
        ushort _ptsacS420;
        public ushort PtsaRsv1;
        public ushort[] PtsaRsv2 = new ushort[8];
        /// <summary>
        /// PTSA calibration solution value read from and written to the block as Solution.
        /// </summary>
        public ushort PtsaSolution
        {
            get
            {
                return this._ptsaSolution; 
            }

            set
            {
                if (this._ptsaSolution == value)
                {
                    return;
                }

                this._ptsaSolution = value;
                this.RaisePropertyChanged(() => this.PtsaSolution);
            }
        }
        ushort _ptsaSolution;
        public byte[] Rsv = new byte[4];
        public ushort PtsaAutoT365Min
        {
            get
            {
                return this._ptsaAutoT365Min;
            }

            set
            {
                if (this._ptsaAutoT365Min == value)
                {
                    return;
                }

                this._ptsaAutoT365Min = value;
                this.RaisePropertyChanged(() => this.PtsaAutoT365Min);
            }
        }
        ushort _ptsaAutoT365Min;
        public ushort PtsaAutoT365Max
        {
            get
            {
                return this._ptsaAutoT365Max;
            }

            set
            {
                if (this._ptsaAutoT365Max == value)
                {
                    return;
                }

                this._ptsaAutoT365Max = value;
                this.RaisePropertyChanged(() => this.PtsaAutoT365Max);
            }
        }
        ushort _ptsaAutoT365Max;
        public ushort PtsaAutoS365Min
        {
            get
            {
                return this._ptsaAutoS365Min; 
            }

            set
            {
                if (this._ptsaAutoS365Min == value)
                {
                    return;
                }

                this._ptsaAutoS365Min = value;
                this.RaisePropertyChanged(() => this.PtsaAutoS365Min);
            }
        }
        ushort _ptsaAutoS365Min;
        public ushort PtsaAutoS365Max
        {
            get
            {
                return this._ptsaAutoS365Max;
            }

            set
            {
                if (this._ptsaAutoS365Max == value)
                {
                    return;
                }

                this._ptsaAutoS365Max = value;
                this.RaisePropertyChanged(() => this.PtsaAutoS365Max);
            }
        }
        ushort _ptsaAutoS365Max;
        public ushort PtsaAutoT420Min
        {
            get
            {
                return this._ptsaAutoT420Min; 
            }

            set
            {
                if (this._ptsaAutoT420Min == value)
                {
                    return;
                }

                this._ptsaAutoT420Min = value;
                this.RaisePropertyChanged(() => this.PtsaAutoT420Min);
            }
        }
        ushort _ptsaAutoT420Min;
        public ushort PtsaAutoT420Max
        {
            get
            {
                return this._ptsaAutoT420Max;
            }

            set
            {
                if (this._ptsaAutoT420Max == value)
                {
                    return;
                }

                this._ptsaAutoT420Max = value;
                this.RaisePropertyChanged(() => this.PtsaAutoT420Max);
            }
        }
        ushort _ptsaAutoT420Max;
        public ushort PtsaAutoS420Min
        {
            get
            {
                return this._ptsaAutoS420Min; 
            }

            set
            {
                if (this._ptsaAutoS420Min == value)
                {
                    return;
                }

                this._ptsaAutoS420Min = value;
                this.RaisePropertyChanged(() => this.PtsaAutoS420Min);
            }
        }
        ushort _ptsaAutoS420Min;
        public ushort PtsaAutoS420Max
        {
            get
            {
                return this._ptsaAutoS420Max;
            }

            set
            {
                if (this._ptsaAutoS420Max == value)
                {
                    return;
                }

                this._ptsaAutoS420Max = value;
                this.RaisePropertyChanged(() => this.PtsaAutoS420Max);
            }
        }
        ushort _ptsaAutoS420Max;
        public ReactiveUI.ReactiveCommand PtsaMeasureCommand
        {
            get
            {
                return this._ptsaMeasureCommand; 
            }

            set
            {
                if (Object.Equals(this._ptsaMeasureCommand, value))
                {
                    return;
                }

                this._ptsaMeasureCommand = value;
                this.RaisePropertyChanged(() => this.PtsaMeasureCommand);
            }
        }
        ReactiveCommand _ptsaMeasureCommand; 
        public ReactiveUI.ReactiveCommand PtsaCalZeroCommand
        {
            get
            {
                return this._ptsaCalZeroCommand;
            }

            set
            {
                if (Object.Equals(this._ptsaCalZeroCommand, value))
                {
                    return;
                }

                this._ptsaCalZeroCommand = value;
                this.RaisePropertyChanged(() => this.PtsaCalZeroCommand);
            }
        }
        ReactiveCommand _ptsaCalZeroCommand;
        public ReactiveUI.ReactiveCommand PtsaSetCalSolutionCommand
        {
            get
            {
                return this._ptsaSetCalSolutionCommand; 
            }

            set
            {
                if (Object.Equals(this._ptsaSetCalSolutionCommand, value))
                {
                    return;
                }

                this._ptsaSetCalSolutionCommand = value;
                this.RaisePropertyChanged(() => this.PtsaSetCalSolutionCommand);
            }
        }
        ReactiveCommand _ptsaSetCalSolutionCommand; 
        public ReactiveUI.ReactiveCommand PtsaReadCalSolutionCommand
        {
            get
            {
                return this._ptsaReadCalSolutionCommand; 
            }

            set
            {
                if (Object.Equals(this._ptsaReadCalSolutionCommand, value))
                {
                    return;
                }

                this._ptsaReadCalSolutionCommand = value;
                this.RaisePropertyChanged(() => this.PtsaReadCalSolutionCommand);
            }
        }
        ReactiveCommand _ptsaReadCalSolutionCommand; 
        public ReactiveUI.ReactiveCommand SetMaxValueCommand
        {
            get
            {
                return this._setMaxValueCommand;
            }

            set
            {
                if (Object.Equals(this._setMaxValueCommand, value))
                {
                    return;
                }

                this._setMaxValueCommand = value;
                this.RaisePropertyChanged(() => this.SetMaxValueCommand);
            }
        }
        ReactiveCommand _setMaxValueCommand; 
        /// <summary>
        /// A float concentration sent by PtsaSetCalSolution; it defaults to 100 in the constructor.
        /// </summary>
        public float PtsaCalSolution
        {
            get
            {
                return this._ptsaCalSolution;
            }

            set
            {
                if (this._ptsaCalSolution == value)
                {
                    return;
                }

                this._ptsaCalSolution = value;
                this.RaisePropertyChanged(() => this.PtsaCalSolution);
            }
        }
        float _ptsaCalSolution;
        public float PtsaMinValue
        {
            get
            {
                return this._ptsaMinValue;
            }

            set
            {
                if (this._ptsaMinValue == value)
                {
                    return;
                }

                this._ptsaMinValue = value;
                this.RaisePropertyChanged(() => this.PtsaMinValue);
            }
        }
        float _ptsaMinValue;
        /// <summary>
        /// PTSA range maximum. The device-type sequences overwrite it with each variant's maximum
        /// before writing the block.
        /// </summary>
        public float PtsaMaxValue
        {
            get
            {
                return this._ptsaMaxValue;
            }

            set
            {
                if (this._ptsaMaxValue == value)
                {
                    return;
                }

                this._ptsaMaxValue = value;
                this.RaisePropertyChanged(() => this.PtsaMaxValue);
            }
        }
        float _ptsaMaxValue;
        public float PtsaColorThreshold
        {
            get
            {
                return this._ptsaColorThreshold;
            }

            set
            {
                if (this._ptsaColorThreshold == value)
                {
                    return;
                }

                this._ptsaColorThreshold = value;
                this.RaisePropertyChanged(() => this.PtsaColorThreshold);
            }
        }
        float _ptsaColorThreshold;
        public float PtsaTurbThreshold
        {
            get
            {
                return this._ptsaTurbThreshold;
            }

            set
            {
                if (this._ptsaTurbThreshold == value)
                {
                    return;
                }

                this._ptsaTurbThreshold = value;
                this.RaisePropertyChanged(() => this.PtsaTurbThreshold);
            }
        }
        float _ptsaTurbThreshold;
        /// <summary>
        /// Edited as text. SetPtsaParametersNew truncates or pads it to the block's Name length.
        /// </summary>
        public string PtsaProductName
        {
            get
            {
                return this._ptsaProductName;
            }

            set
            {
                if (string.Equals(this._ptsaProductName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._ptsaProductName = value;
                this.RaisePropertyChanged(() => this.PtsaProductName);
            }
        }
        string _ptsaProductName;
        public float PtsaProductFactor
        {
            get
            {
                return this._ptsaProductFactor;
            }

            set
            {
                if (this._ptsaProductFactor == value)
                {
                    return;
                }

                this._ptsaProductFactor = value;
                this.RaisePropertyChanged(() => this.PtsaProductFactor);
            }
        }
        float _ptsaProductFactor; 
        /// <summary>
        /// The device's calibration result code. GetPtsaParametersNew maps 0 to 4 to PtsaCalInfo
        /// texts and leaves other codes without text.
        /// </summary>
        public ushort PtsaCalResult
        {
            get
            {
                return this._ptsaCalResult; 
            }

            set
            {
                if (this._ptsaCalResult == value)
                {
                    return;
                }

                this._ptsaCalResult = value;
                this.RaisePropertyChanged(() => this.PtsaCalResult);
            }
        }
        ushort _ptsaCalResult;
        public ushort PtsaS365SwitchGate
        {
            get
            {
                return this._ptsaS365SwitchGate; 
            }

            set
            {
                if (this._ptsaS365SwitchGate == value)
                {
                    return;
                }

                this._ptsaS365SwitchGate = value;
                this.RaisePropertyChanged(() => this.PtsaS365SwitchGate);
            }
        }
        ushort _ptsaS365SwitchGate;
        /// <summary>
        /// PTSA d values per channel. PtsaReadCalSolution prints new ones and refreshes these
        /// properties through a block reread.
        /// </summary>
        public ushort Ptsat365d
        {
            get
            {
                return this._ptsat365d;
            }

            set
            {
                if (this._ptsat365d == value)
                {
                    return;
                }

                this._ptsat365d = value;
                this.RaisePropertyChanged(() => this.Ptsat365d);
            }
        }
        ushort _ptsat365d;
        public ushort Ptsas365d
        {
            get
            {
                return this._ptsas365d;
            }

            set
            {
                if (this._ptsas365d == value)
                {
                    return;
                }

                this._ptsas365d = value;
                this.RaisePropertyChanged(() => this.Ptsas365d);
            }
        }
        ushort _ptsas365d;
        public ushort Ptsat420d
        {
            get
            {
                return this._ptsat420d; 
            }

            set
            {
                if (this._ptsat420d == value)
                {
                    return;
                }

                this._ptsat420d = value;
                this.RaisePropertyChanged(() => this.Ptsat420d);
            }
        }
        ushort _ptsat420d;
        public ushort Ptsas420d
        {
            get
            {
                return this._ptsas420d; 
            }

            set
            {
                if (this._ptsas420d == value)
                {
                    return;
                }

                this._ptsas420d = value;
                this.RaisePropertyChanged(() => this.Ptsas420d);
            }
        }
        ushort _ptsas420d;
        /// <summary>
        /// The only float among the d fields, read and written as s365dOff.
        /// </summary>
        public float Ptsas365dOff
        {
            get
            {
                return this._ptsas365dOff; 
            }

            set
            {
                if (this._ptsas365dOff == value)
                {
                    return;
                }

                this._ptsas365dOff = value;
                this.RaisePropertyChanged(() => this.Ptsas365dOff);
            }
        }
        float _ptsas365dOff; 
        /// <summary>
        /// Next ring slot for PtsaReread, kept in 0 to 9.
        /// </summary>
        public ushort PtsaRereadNum
        {
            get
            {
                return this._ptsaRereadNum; 
            }

            set
            {
                if (this._ptsaRereadNum == value)
                {
                    return;
                }

                this._ptsaRereadNum = value;
                this.RaisePropertyChanged(() => this.PtsaRereadNum);
            }
        }
        ushort _ptsaRereadNum; 
        /// <summary>
        /// Ten reread results, printed by PtsaShowRereadValue and exported by PtsaSaveInfo.
        /// </summary>
        public float[] PtsaRereadValue = new float[10];
        public ReactiveUI.ReactiveCommand PtsaReadCommand
        {
            get
            {
                return this._ptsaReadCommand;
            }

            set
            {
                if (Object.Equals(this._ptsaReadCommand, value))
                {
                    return;
                }

                this._ptsaReadCommand = value;
                this.RaisePropertyChanged(() => this.PtsaReadCommand);
            }
        }
        ReactiveCommand _ptsaReadCommand; 
        public ReactiveUI.ReactiveCommand PtsaWriteCommand
        {
            get
            {
                return this._ptsaWriteCommand;
            }

            set
            {
                if (Object.Equals(this._ptsaWriteCommand, value))
                {
                    return;
                }

                this._ptsaWriteCommand = value;
                this.RaisePropertyChanged(() => this.PtsaWriteCommand);
            }
        }
        ReactiveCommand _ptsaWriteCommand; 
        public ReactiveUI.ReactiveCommand PtsaAdvCaculateNewCommand
        {
            get
            {
                return this._ptsaAdvCaculateNewCommand; 
            }

            set
            {
                if (Object.Equals(this._ptsaAdvCaculateNewCommand, value))
                {
                    return;
                }

                this._ptsaAdvCaculateNewCommand = value;
                this.RaisePropertyChanged(() => this.PtsaAdvCaculateNewCommand);
            }
        }
        ReactiveCommand _ptsaAdvCaculateNewCommand; 
        public ReactiveUI.ReactiveCommand PtsaRereadCommand
        {
            get
            {
                return this._ptsaRereadCommand; 
            }

            set
            {
                if (Object.Equals(this._ptsaRereadCommand, value))
                {
                    return;
                }

                this._ptsaRereadCommand = value;
                this.RaisePropertyChanged(() => this.PtsaRereadCommand);
            }
        }
        ReactiveCommand _ptsaRereadCommand; 
        public ReactiveUI.ReactiveCommand PtsaShowRereadValueCommand
        {
            get
            {
                return this._ptsaShowRereadValueCommand;
            }

            set
            {
                if (Object.Equals(this._ptsaShowRereadValueCommand, value))
                {
                    return;
                }

                this._ptsaShowRereadValueCommand = value;
                this.RaisePropertyChanged(() => this.PtsaShowRereadValueCommand);
            }
        }
        ReactiveCommand _ptsaShowRereadValueCommand; 
        public ReactiveUI.ReactiveCommand PtsaParaSaveCommand
        {
            get
            {
                return this._ptsaParaSaveCommand; 
            }

            set
            {
                if (Object.Equals(this._ptsaParaSaveCommand, value))
                {
                    return;
                }

                this._ptsaParaSaveCommand = value;
                this.RaisePropertyChanged(() => this.PtsaParaSaveCommand);
            }
        }
        ReactiveCommand _ptsaParaSaveCommand;

        /// <summary>
        /// Search start, step and bounds for PtsaAutoSetT1, seeded by the constructor and editable
        /// before a run.
        /// </summary>
        float _ptsat1Start;
        public float Ptsat1Start
        {
            get
            {
                return this._ptsat1Start; 
            }

            set
            {
                if (this._ptsat1Start == value)
                {
                    return;
                }

                this._ptsat1Start = value;
                this.RaisePropertyChanged(() => this.Ptsat1Start);
            }
        }
        float _ptsat1Step;
        public float Ptsat1Step
        {
            get
            {
                return this._ptsat1Step;
            }

            set
            {
                if (this._ptsat1Step == value)
                {
                    return;
                }

                this._ptsat1Step = value;
                this.RaisePropertyChanged(() => this.Ptsat1Step);
            }
        }
        float _ptsat1Max;
        public float Ptsat1Max
        {
            get
            {
                return this._ptsat1Max;
            }

            set
            {
                if (this._ptsat1Max == value)
                {
                    return;
                }

                this._ptsat1Max = value;
                this.RaisePropertyChanged(() => this.Ptsat1Max);
            }
        }
        float _ptsat1Min;
        public float Ptsat1Min
        {
            get
            {
                return this._ptsat1Min;
            }

            set
            {
                if (this._ptsat1Min == value)
                {
                    return;
                }

                this._ptsat1Min = value;
                this.RaisePropertyChanged(() => this.Ptsat1Min);
            }
        }
        /// <summary>
        /// Acceptance window for a t1 search reading. Both ends are inclusive in the final success
        /// test.
        /// </summary>
        float _ptsaEndPointMax;
        public float PtsaEndPointMax
        {
            get
            {
                return this._ptsaEndPointMax; 
            }

            set
            {
                if (this._ptsaEndPointMax == value)
                {
                    return;
                }

                this._ptsaEndPointMax = value;
                this.RaisePropertyChanged(() => this.PtsaEndPointMax);
            }
        }
        float _ptsaEndPointMin;
        public float PtsaEndPointMin
        {
            get
            {
                return this._ptsaEndPointMin; 
            }

            set
            {
                if (this._ptsaEndPointMin == value)
                {
                    return;
                }

                this._ptsaEndPointMin = value;
                this.RaisePropertyChanged(() => this.PtsaEndPointMin);
            }
        }

        public ReactiveUI.ReactiveCommand PtsaT1AutoSetCommand
        {
            get
            {
                return this._ptsaT1AutoSetCommand; 
            }

            set
            {
                if (Object.Equals(this._ptsaT1AutoSetCommand, value))
                {
                    return;
                }

                this._ptsaT1AutoSetCommand = value;
                this.RaisePropertyChanged(() => this.PtsaT1AutoSetCommand);
            }
        }
        ReactiveCommand _ptsaT1AutoSetCommand; 
        public ReactiveUI.ReactiveCommand PtsatMeasureDICommand
        {
            get
            {
                return this._ptsatMeasureDICommand;
            }

            set
            {
                if (Object.Equals(this._ptsatMeasureDICommand, value))
                {
                    return;
                }

                this._ptsatMeasureDICommand = value;
                this.RaisePropertyChanged(() => this.PtsatMeasureDICommand);
            }
        }
        ReactiveCommand _ptsatMeasureDICommand;
        public ReactiveUI.ReactiveCommand PtsatMeasure100Command
        {
            get
            {
                return this._ptsatMeasure100Command;
            }

            set
            {
                if (Object.Equals(this._ptsatMeasure100Command, value))
                {
                    return;
                }

                this._ptsatMeasure100Command = value;
                this.RaisePropertyChanged(() => this.PtsatMeasure100Command);
            }
        }
        ReactiveCommand _ptsatMeasure100Command; 
        public ReactiveUI.ReactiveCommand PtsatMeasureNO8Command
        {
            get
            {
                return this._ptsatMeasureNO8Command; 
            }

            set
            {
                if (Object.Equals(this._ptsatMeasureNO8Command, value))
                {
                    return;
                }

                this._ptsatMeasureNO8Command = value;
                this.RaisePropertyChanged(() => this.PtsatMeasureNO8Command);
            }
        }
        ReactiveCommand _ptsatMeasureNO8Command; 
        public ReactiveUI.ReactiveCommand PtsaCalibrateCommand
        {
            get
            {
                return this._ptsaCalibrateCommand; 
            }

            set
            {
                if (Object.Equals(this._ptsaCalibrateCommand, value))
                {
                    return;
                }

                this._ptsaCalibrateCommand = value;
                this.RaisePropertyChanged(() => this.PtsaCalibrateCommand);
            }
        }
        ReactiveCommand _ptsaCalibrateCommand; 
        public ReactiveUI.ReactiveCommand PtsaWriteSlopeCommand
        {
            get
            {
                return this._ptsaWriteSlopeCommand; 
            }

            set
            {
                if (Object.Equals(this._ptsaWriteSlopeCommand, value))
                {
                    return;
                }

                this._ptsaWriteSlopeCommand = value;
                this.RaisePropertyChanged(() => this.PtsaWriteSlopeCommand);
            }
        }
        ReactiveCommand _ptsaWriteSlopeCommand; 
        public ReactiveUI.ReactiveCommand PtsatCaculateT1Command
        {
            get
            {
                return this._ptsatCaculateT1Command;
            }

            set
            {
                if (Object.Equals(this._ptsatCaculateT1Command, value))
                {
                    return;
                }

                this._ptsatCaculateT1Command = value;
                this.RaisePropertyChanged(()=>this.PtsatCaculateT1Command);
            }
        }
        ReactiveCommand _ptsatCaculateT1Command; 
        public ReactiveUI.ReactiveCommand PtsatWriteT1Command
        {
            get
            {
                return this._ptsatWriteT1Command;
            }

            set
            {
                if (Object.Equals(this._ptsatWriteT1Command, value))
                {
                    return;
                }

                this._ptsatWriteT1Command = value;
                this.RaisePropertyChanged(() => this.PtsatWriteT1Command);
            }
        }
        ReactiveCommand _ptsatWriteT1Command; 
        float _ptsaCalT1;
        /// <summary>
        /// Results of PtsaCaculateT1 and PtsaCalibrate. They hold the last computed value even when
        /// the result was rejected as NaN or infinite.
        /// </summary>
        public float PtsaCalT1 { get => _ptsaCalT1; set => SetProperty(ref _ptsaCalT1, value); }
        float _ptsaCalSlope;
        public float PtsaCalSlope { get => _ptsaCalSlope; set => SetProperty(ref _ptsaCalSlope, value); }
        /// <summary>
        /// Target concentration used by PtsaCaculateT1. Values of 0 or below are replaced by 100
        /// there.
        /// </summary>
        float _ptsaNO8Value = 100;
        public float PtsaNO8Value
        {
            get
            {
                return this._ptsaNO8Value; 
            }

            set
            {
                if (this._ptsaNO8Value == value)
                {
                    return;
                }

                this._ptsaNO8Value = value;
                this.RaisePropertyChanged(() => this.PtsaNO8Value);
            }
        }
        /// <summary>
        /// The leading term of the slope formulas in PtsaCalibrate, defaulting to 1.
        /// </summary>
        float _ptsaSoValue = 1F;
        public float PtsaSoValue
        {
            get
            {
                return this._ptsaSoValue; 
            }

            set
            {
                if (this._ptsaSoValue == value)
                {
                    return;
                }

                this._ptsaSoValue = value;
                this.RaisePropertyChanged(() => this.PtsaSoValue);
            }
        }
        /// <summary>
        /// AD snapshots per channel in order T365, S365, T420, S420. Zero means not yet measured;
        /// they start at zero and are only filled by the three measure methods.
        /// </summary>
        public ushort[] PtsaCalDIAD = new ushort[4];
        public ushort[] PtsaCal100AD = new ushort[4];
        public ushort[] PtsaCalNo8AD = new ushort[4];
        public ReactiveUI.ReactiveCommand PtsaAutoCurrentCommand
        {
            get
            {
                return this._ptsaAutoCurrentCommand;
            }

            set
            {
                if (Object.Equals(this._ptsaAutoCurrentCommand, value))
                {
                    return;
                }

                this._ptsaAutoCurrentCommand = value;
                this.RaisePropertyChanged(() => this.PtsaAutoCurrentCommand);
            }
        }
        ReactiveCommand _ptsaAutoCurrentCommand; 
        public ReactiveUI.ReactiveCommand PtsaReadAdCommand
        {
            get
            {
                return this._ptsaReadAdCommand;
            }

            set
            {
                if (Object.Equals(this._ptsaReadAdCommand, value))
                {
                    return;
                }

                this._ptsaReadAdCommand = value;
                this.RaisePropertyChanged(() => this.PtsaReadAdCommand);
            }
        }
        ReactiveCommand _ptsaReadAdCommand; 
        public ReactiveUI.ReactiveCommand PtsaShieldCheckCommand
        {
            get
            {
                return this._ptsaShieldCheckCommand;
            }

            set
            {
                if (Object.Equals(this._ptsaShieldCheckCommand, value))
                {
                    return;
                }

                this._ptsaShieldCheckCommand = value;
                this.RaisePropertyChanged(() => this.PtsaShieldCheckCommand);
            }
        }
        ReactiveCommand _ptsaShieldCheckCommand; 
        /// <summary>
        /// Forty advanced calibration words, printed and stored as rows of four channels and fed to
        /// the fit.
        /// </summary>
        public ushort[] PtsaAdvCalData = new ushort[40];
        public ReactiveUI.ReactiveCommand PtsaAdvCalCommand
        {
            get
            {
                return this._ptsaAdvCalCommand;
            }

            set
            {
                if (Object.Equals(this._ptsaAdvCalCommand, value))
                {
                    return;
                }

                this._ptsaAdvCalCommand = value;
                this.RaisePropertyChanged(() => this.PtsaAdvCalCommand);
            }
        }
        ReactiveCommand _ptsaAdvCalCommand; 
        public ReactiveUI.ReactiveCommand PtsaAdvCalReadCommand
        {
            get
            {
                return this._ptsaAdvCalReadCommand; 
            }

            set
            {
                if (Object.Equals(this._ptsaAdvCalReadCommand, value))
                {
                    return;
                }

                this._ptsaAdvCalReadCommand = value;
                this.RaisePropertyChanged(() => this.PtsaAdvCalReadCommand);
            }
        }
        ReactiveCommand _ptsaAdvCalReadCommand; 
        public ReactiveUI.ReactiveCommand PtsaAdvCaculateCommand
        {
            get
            {
                return this._ptsaAdvCaculateCommand; 
            }

            set
            {
                if (Object.Equals(this._ptsaAdvCaculateCommand, value))
                {
                    return;
                }

                this._ptsaAdvCaculateCommand = value;
                this.RaisePropertyChanged(() => this.PtsaAdvCaculateCommand);
            }
        }

        ReactiveCommand _ptsaAdvCaculateCommand;

        public ReactiveCommand PtsaAdvCalWriteCommand
        {
            get
            {
                return this._ptsaAdvCalWriteCommand; 
            }

            set
            {
                if (Object.Equals(this._ptsaAdvCalWriteCommand, value))
                {
                    return;
                }

                this._ptsaAdvCalWriteCommand = value;
                this.RaisePropertyChanged(() => this.PtsaAdvCalWriteCommand);
            }
        }

        ReactiveCommand _ptsaAdvCalWriteCommand;

        /// <summary>
        /// Staged fit results, set only when a fit passes its residual check and copied to the live
        /// slope, t1 and t2 by PtsaAdvCalWrite.
        /// </summary>
        public float PtsaAdvCalF1;
        public float PtsaAdvCalT1;
        public float PtsaAdvCalT2;

        ushort _ptsaAdvCalNum;
        /// <summary>
        /// Next advanced calibration step, cycling from 0 to 9.
        /// </summary>
        public ushort PtsaAdvCalNum
        {
            get
            {
                return this._ptsaAdvCalNum;
            }

            set
            {
                if (this._ptsaAdvCalNum == value)
                {
                    return;
                }

                this._ptsaAdvCalNum = value;
                this.RaisePropertyChanged(() => this.PtsaAdvCalNum);
            }
        }
        bool _ptsaAdvWriteEnable;
        /// <summary>
        /// Set true only by an accepted fit and false by a rejected one. PtsaAdvCalWrite does not
        /// read it.
        /// </summary>
        public bool PtsaAdvWriteEnable
        {
            get
            {
                return this._ptsaAdvWriteEnable;
            }

            set
            {
                if (this._ptsaAdvWriteEnable == value)
                {
                    return;
                }

                this._ptsaAdvWriteEnable = value;
                this.RaisePropertyChanged(() => this.PtsaAdvWriteEnable);
            }
        }

        string _ptsaCalInfo;
        public string PtsaCalInfo { get => _ptsaCalInfo; set => SetProperty(ref _ptsaCalInfo, value); }
        /// <summary>
        /// Residual of the last advanced fit, accepted or not, exported by PtsaSaveInfo.
        /// </summary>
        public double PtsaAdvCalRsd;

        float _condTempCp;
        public float CondTempCp
        {
            get
            {
                return this._condTempCp;
            }

            set
            {
                if (this._condTempCp == value)
                {
                    return;
                }

                this._condTempCp = value;
                this.RaisePropertyChanged(() => this.CondTempCp);
            }
        }

        float _condRg1;
        public float CondRg1
        {
            get
            {
                return this._condRg1;
            }

            set
            {
                if (this._condRg1 == value)
                {
                    return;
                }

                this._condRg1 = value;
                this.RaisePropertyChanged(() => this.CondRg1);
            }
        }

        float _condRg2;
        public float CondRg2
        {
            get
            {
                return this._condRg2;
            }

            set
            {
                if (this._condRg2 == value)
                {
                    return;
                }

                this._condRg2 = value;
                this.RaisePropertyChanged(() => this.CondRg2);
            }
        }

        float _condRg3;
        public float CondRg3
        {
            get
            {
                return this._condRg3;
            }

            set
            {
                if (this._condRg3 == value)
                {
                    return;
                }

                this._condRg3 = value;
                this.RaisePropertyChanged(() => this.CondRg3);
            }
        }

        float _condRg4;
        public float CondRg4
        {
            get
            {
                return this._condRg4;
            }

            set
            {
                if (this._condRg4 == value)
                {
                    return;
                }

                this._condRg4 = value;
                this.RaisePropertyChanged(() => this.CondRg4);
            }
        }

        float _condK;
        public float CondK
        {
            get
            {
                return this._condK;
            }

            set
            {
                if (this._condK == value)
                {
                    return;
                }

                this._condK = value;
                this.RaisePropertyChanged(() => this.CondK);
            }
        }

        float _condSampleRx1;
        public float CondSampleRx1
        {
            get
            {
                return this._condSampleRx1;
            }

            set
            {
                if (this._condSampleRx1 == value)
                {
                    return;
                }

                this._condSampleRx1 = value;
                this.RaisePropertyChanged(() => this.CondSampleRx1);
            }
        }

        float _condSampleRx2;
        public float CondSampleRx2
        {
            get
            {
                return this._condSampleRx2;
            }

            set
            {
                if (this._condSampleRx2 == value)
                {
                    return;
                }

                this._condSampleRx2 = value;
                this.RaisePropertyChanged(() => this.CondSampleRx2);
            }
        }

        float _condSampleRx3;
        public float CondSampleRx3
        {
            get
            {
                return this._condSampleRx3;
            }

            set
            {
                if (this._condSampleRx3 == value)
                {
                    return;
                }

                this._condSampleRx3 = value;
                this.RaisePropertyChanged(() => this.CondSampleRx3);
            }
        }

        float _condSampleRx4;
        public float CondSampleRx4
        {
            get
            {
                return this._condSampleRx4;
            }

            set
            {
                if (this._condSampleRx4 == value)
                {
                    return;
                }

                this._condSampleRx4 = value;
                this.RaisePropertyChanged(() => this.CondSampleRx4);
            }
        }

        float _condB;
        public float CondB
        {
            get
            {
                return this._condB;
            }

            set
            {
                if (this._condB == value)
                {
                    return;
                }

                this._condB = value;
                this.RaisePropertyChanged(() => this.CondB);
            }
        }

        float _condRlead;
        public float CondRlead
        {
            get
            {
                return this._condRlead;
            }

            set
            {
                if (this._condRlead == value)
                {
                    return;
                }

                this._condRlead = value;
                this.RaisePropertyChanged(() => this.CondRlead);
            }
        }

        float _condIntercept;
        public float CondIntercept
        {
            get
            {
                return this._condIntercept;
            }

            set
            {
                if (this._condIntercept == value)
                {
                    return;
                }

                this._condIntercept = value;
                this.RaisePropertyChanged(() => this.CondIntercept);
            }
        }

        uint _condUserDefine;
        public uint CondUserDefine
        {
            get
            {
                return this._condUserDefine;
            }

            set
            {
                if (this._condUserDefine == value)
                {
                    return;
                }

                this._condUserDefine = value;
                this.RaisePropertyChanged(() => this.CondUserDefine);
            }
        }

        ushort _condCalSolution;
        public ushort CondCalSolution
        {
            get
            {
                return this._condCalSolution;
            }

            set
            {
                if (this._condCalSolution == value)
                {
                    return;
                }

                this._condCalSolution = value;
                this.RaisePropertyChanged(() => this.CondCalSolution);
            }
        }

        float _cond2nPow;
        public float Cond2nPow
        {
            get
            {
                return this._cond2nPow;
            }

            set
            {
                if (this._cond2nPow == value)
                {
                    return;
                }

                this._cond2nPow = value;
                this.RaisePropertyChanged(() => this.Cond2nPow);
            }
        }

        public ReactiveUI.ReactiveCommand CondReadCommand
        {
            get
            {
                return this._condReadCommand;
            }

            set
            {
                if (Object.Equals(this._condReadCommand, value))
                {
                    return;
                }

                this._condReadCommand = value;
                this.RaisePropertyChanged(() => this.CondReadCommand);
            }
        }
        ReactiveCommand _condReadCommand; 
        public ReactiveUI.ReactiveCommand CondWriteCommand
        {
            get
            {
                return this._condWriteCommand;
            }

            set
            {
                if (Object.Equals(this._condWriteCommand, value))
                {
                    return;
                }

                this._condWriteCommand = value;
                this.RaisePropertyChanged(() => this.CondWriteCommand);
            }
        }
        ReactiveCommand _condWriteCommand; 
        public ReactiveUI.ReactiveCommand CondCalRCommand
        {
            get
            {
                return this._condCalRCommand;
            }

            set
            {
                if (Object.Equals(this._condCalRCommand, value))
                {
                    return;
                }

                this._condCalRCommand = value;
                this.RaisePropertyChanged(() => this.CondCalRCommand);
            }
        }
        ReactiveCommand _condCalRCommand;

        /// <summary>
        /// CondRg0 to CondRg3 and CondSampleRx0 to CondSampleRx3 map to Rg[0..3] and SampleRX[0..3]
        /// in the conductivity read and write.
        /// </summary>
        float _condRg0 = 0.0F;
        public float CondRg0
        {
            get
            {
                return this._condRg0;
            }

            set
            {
                if (this._condRg0 == value)
                {
                    return;
                }

                this._condRg0 = value;
                this.RaisePropertyChanged(() => this.CondRg0);
            }
        }
        float _condSampleRx0 = 0.0F;
        public float CondSampleRx0
        {
            get
            {
                return this._condSampleRx0;
            }

            set
            {
                if (this._condSampleRx0 == value)
                {
                    return;
                }

                this._condSampleRx0 = value;
                this.RaisePropertyChanged(() => this.CondSampleRx0);
            }
        }
        float _condCondK = 0.0F;
        public float CondCondK
        {
            get
            {
                return this._condCondK;
            }

            set
            {
                if (this._condCondK == value)
                {
                    return;
                }

                this._condCondK = value;
                this.RaisePropertyChanged(() => this.CondCondK);
            }
        }
        float _condPowFactor = 0.0F;
        public float CondPowFactor
        {
            get
            {
                return this._condPowFactor;
            }

            set
            {
                if (this._condPowFactor == value)
                {
                    return;
                }

                this._condPowFactor = value;
                this.RaisePropertyChanged(() => this.CondPowFactor);
            }
        }
        float _condRmeasure = 0.0F;
        public float CondRmeasure
        {
            get
            {
                return this._condRmeasure;
            }

            set
            {
                if (this._condRmeasure == value)
                {
                    return;
                }

                this._condRmeasure = value;
                this.RaisePropertyChanged(() => this.CondRmeasure);
            }
        }
        /// <summary>
        /// Zero-based here and one-based on the device. A device Form of 3 reads as 2 and is
        /// written back as 3. A device Form of 0 reads as 0 and is written back as 1.
        /// </summary>
        ushort _condForm = 0;
        public ushort CondForm
        {
            get
            {
                return this._condForm;
            }

            set
            {
                if (this._condForm == value)
                {
                    return;
                }

                this._condForm = value;
                this.RaisePropertyChanged(() => this.CondForm);
            }
        }
        float _condTdsFactor = 0.0F;
        public float CondTdsFactor
        {
            get
            {
                return this._condTdsFactor;
            }

            set
            {
                if (this._condTdsFactor == value)
                {
                    return;
                }

                this._condTdsFactor = value;
                this.RaisePropertyChanged(() => this.CondTdsFactor);
            }
        }
        uint _condSolution = 0;
        public uint CondSolution
        {
            get
            {
                return this._condSolution;
            }

            set
            {
                if (this._condSolution == value)
                {
                    return;
                }

                this._condSolution = value;
                this.RaisePropertyChanged(() => this.CondSolution);
            }
        }
        uint _condUserDefineCond = 0;
        public uint CondUserDefineCond
        {
            get
            {
                return this._condUserDefineCond;
            }

            set
            {
                if (this._condUserDefineCond == value)
                {
                    return;
                }

                this._condUserDefineCond = value;
                this.RaisePropertyChanged(() => this.CondUserDefineCond);
            }
        }
        float _condEndingPointLimit = 0.0F;
        public float CondEndingPointLimit
        {
            get
            {
                return this._condEndingPointLimit;
            }

            set
            {
                if (this._condEndingPointLimit == value)
                {
                    return;
                }

                this._condEndingPointLimit = value;
                this.RaisePropertyChanged(() => this.CondEndingPointLimit);
            }
        }
        float _condEndingPointAbsLimit = 0.0F;
        public float CondEndingPointAbsLimit
        {
            get
            {
                return this._condEndingPointAbsLimit;
            }

            set
            {
                if (this._condEndingPointAbsLimit == value)
                {
                    return;
                }

                this._condEndingPointAbsLimit = value;
                this.RaisePropertyChanged(() => this.CondEndingPointAbsLimit);
            }
        }
        ushort _condEndingPointLimitSolution = 0;
        public ushort CondEndingPointLimitSolution
        {
            get
            {
                return this._condEndingPointLimitSolution;
            }

            set
            {
                if (this._condEndingPointLimitSolution == value)
                {
                    return;
                }

                this._condEndingPointLimitSolution = value;
                this.RaisePropertyChanged(() => this.CondEndingPointLimitSolution);
            }
        }
        ushort _condEndingPointAbsLimitSolution = 0;
        public ushort CondEndingPointAbsLimitSolution
        {
            get
            {
                return this._condEndingPointAbsLimitSolution;
            }

            set
            {
                if (this._condEndingPointAbsLimitSolution == value)
                {
                    return;
                }

                this._condEndingPointAbsLimitSolution = value;
                this.RaisePropertyChanged(() => this.CondEndingPointAbsLimitSolution);
            }
        }
        ushort _condRList = 0;
        public ushort CondRList
        {
            get
            {
                return this._condRList;
            }

            set
            {
                if (this._condRList == value)
                {
                    return;
                }

                this._condRList = value;
                this.RaisePropertyChanged(() => this.CondRList);
            }
        }

        /// <summary>
        /// Four reserved bytes copied to and from the conductivity block. The read loop is bounded
        /// by this array and the write loop by the block's array.
        /// </summary>
        public byte[] CondRsv = new byte[4];
        private ushort[] Cond2Rsv = new ushort[8];

        public ReactiveUI.ReactiveCommand SetCondCalibSolutionCommand
        {
            get
            {
                return this._setCondCalibSolutionCommand; 
            }

            set
            {
                if (Object.Equals(this._setCondCalibSolutionCommand, value))
                {
                    return;
                }

                this._setCondCalibSolutionCommand = value;
                this.RaisePropertyChanged(() => this.SetCondCalibSolutionCommand);
            }
        }
        ReactiveCommand _setCondCalibSolutionCommand; 
        public ReactiveUI.ReactiveCommand CalibrateCondCommand
        {
            get
            {
                return this._calibrateCondCommand;
            }

            set
            {
                if (Object.Equals(this._calibrateCondCommand, value))
                {
                    return;
                }

                this._calibrateCondCommand = value;
                this.RaisePropertyChanged(() => this.CalibrateCondCommand);
            }
        }
        ReactiveCommand _calibrateCondCommand; 
        public ReactiveUI.ReactiveCommand MeasureCondCommand
        {
            get
            {
                return this._measureCondCommand;
            }

            set
            {
                if (Object.Equals(this._measureCondCommand, value))
                {
                    return;
                }

                this._measureCondCommand = value;
                this.RaisePropertyChanged(() => this.MeasureCondCommand);
            }
        }
        ReactiveCommand _measureCondCommand; 
        public ReactiveUI.ReactiveCommand CondTestDataCommand
        {
            get
            {
                return this._condTestDataCommand;
            }

            set
            {
                if (Object.Equals(this._condTestDataCommand, value))
                {
                    return;
                }

                this._condTestDataCommand = value;
                this.RaisePropertyChanged(() => this.CondTestDataCommand);
            }
        }
        ReactiveCommand _condTestDataCommand; 
        float _condCalibSolution;
        public float CondCalibSolution
        {
            get
            {
                return this._condCalibSolution; 
            }

            set
            {
                if (this._condCalibSolution == value)
                {
                    return;
                }

                this._condCalibSolution = value;
                this.RaisePropertyChanged(() => this.CondCalibSolution);
            }
        }

        /// <summary>
        /// Prints the cond test data as floats, each built from a word pair with the higher word
        /// passed first, numbered from 1 and labelled uS. An odd trailing word is ignored.
        /// </summary>
        public async Task GetCondTestData()
        {
            this.Message += Environment.NewLine + "Start to read cond data!";
            ushort[] rData = await this._sfcMaster.GetCondTestData();
            if (rData != null)
            {
                this.Message += Environment.NewLine + "Read cond data success!";
                this.Message += Environment.NewLine + "SN:\t" + this.SysSerial;
                for (int i = 0; i < rData.Length / 2; i++)
                {
                    float fValue = ModbusUtility.GetSingle(rData[(2 * i) + 1], rData[(2 * i) + 0]);
                    this.Message += Environment.NewLine + (i + 1).ToString() + "\t" + fValue.ToString() + "\tuS";
                }
            }
            else
            {
                this.Message += Environment.NewLine + "Read cond data failed!";
            }
        }

        /// <summary>
        /// Returns true only when the block was read and copied; a null master or a null reply
        /// returns false.
        /// </summary>
        public async Task<bool> GetCondParametersNew()
        {
            if (this._sfcMaster == null)
            {
                return false;
            }

            SP700ConductivityParameter SP700Para = await this._sfcMaster.GetCondParameters();
            if (SP700Para == null)
            {
                this.Message += Environment.NewLine + "Read conductivity parameter failed!";
            }

            else
            {
                this.Message += Environment.NewLine + "Read conductivity parameter success!";
                this.CondRg0 = SP700Para.Rg[0];
                this.CondRg1 = SP700Para.Rg[1];
                this.CondRg2 = SP700Para.Rg[2];
                this.CondRg3 = SP700Para.Rg[3];

                this.CondSampleRx0 = SP700Para.SampleRX[0];
                this.CondSampleRx1 = SP700Para.SampleRX[1];
                this.CondSampleRx2 = SP700Para.SampleRX[2];
                this.CondSampleRx3 = SP700Para.SampleRX[3];

                this.CondTempCp = SP700Para.TempCp;
                this.CondCondK = SP700Para.CondK;
                this.CondIntercept = SP700Para.Intercept;
                this.CondPowFactor = SP700Para.PowFactor;
                this.CondRmeasure = SP700Para.Rmeasure;

                // Device Form 0 has no zero-based counterpart below 0, so it maps to 0, the same
                // as Form 1.
                if (SP700Para.Form > 0)
                {
                    this.CondForm = (ushort)(SP700Para.Form - 1);
                }
                else
                {
                    this.CondForm = 0;
                }
                this.CondTdsFactor = SP700Para.TdsFactor;
                this.CondSolution = SP700Para.CondSolution;
                this.CondUserDefineCond = SP700Para.UserDefineCond;
                this.CondEndingPointLimit = SP700Para.CondEndingPointLimit;
                this.CondEndingPointAbsLimit = SP700Para.CondEndingPointAbsLimit;
                this.CondEndingPointLimitSolution = SP700Para.CondEndingPointLimitSolution;
                this.CondEndingPointAbsLimitSolution = SP700Para.CondEndingPointAbsLimitSolution;

                for (int i = 0; i < this.CondRsv.Length; i++)
                {
                    this.CondRsv[i] = SP700Para.Rsv[i];
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Packs the conductivity properties into the block and writes them, logging the reply
        /// text. Form goes back one-based, and the reserved loop runs to the block's own Rsv length
        /// over CondRsv.
        /// </summary>
        public async Task SetCondParametersNew()
        {
            SP700ConductivityParameter SP700Para = new SP700ConductivityParameter();
            SP700Para.Rg[0] = this.CondRg0;
            SP700Para.Rg[1] = this.CondRg1;
            SP700Para.Rg[2] = this.CondRg2;
            SP700Para.Rg[3] = this.CondRg3;

            SP700Para.SampleRX[0] = this.CondSampleRx0;
            SP700Para.SampleRX[1] = this.CondSampleRx1;
            SP700Para.SampleRX[2] = this.CondSampleRx2;
            SP700Para.SampleRX[3] = this.CondSampleRx3;

            SP700Para.TempCp = this.CondTempCp;
            SP700Para.CondK = this.CondCondK;
            SP700Para.Intercept = this.CondIntercept;
            SP700Para.PowFactor = this.CondPowFactor;
            SP700Para.Rmeasure = this.CondRmeasure;
            SP700Para.Form = (ushort)(this.CondForm + 1);
            SP700Para.TdsFactor = this.CondTdsFactor;
            SP700Para.CondSolution = this.CondSolution;
            SP700Para.UserDefineCond = this.CondUserDefineCond;
            SP700Para.CondEndingPointLimit = this.CondEndingPointLimit;
            SP700Para.CondEndingPointLimitSolution = this.CondEndingPointLimitSolution;
            SP700Para.CondEndingPointAbsLimit = this.CondEndingPointAbsLimit;
            SP700Para.CondEndingPointAbsLimitSolution = this.CondEndingPointAbsLimitSolution;

            for (int i = 0; i < SP700Para.Rsv.Length; i++)
            {
                SP700Para.Rsv[i] = this.CondRsv[i];
            }

            string rc = await this._sfcMaster.SetCondParameter(SP700Para);
            this.Message += Environment.NewLine + "Write conductivity parameters " + rc;
        }

        public async Task SetCalCondSolution()
        {
            if (await this._sfcMaster.SetCondCalSolution(CondCalibSolution))
            {
                this.Message += Environment.NewLine + "Set conductivity calibrate solution success!";
            }
            else
            {
                this.Message += Environment.NewLine + "Set conductivity calibrate solution failed!";
            }
        }

        /// <summary>
        /// Two status levels: word 0 nonzero means the command itself failed, and word 1 nonzero is
        /// a calibration error code, which is printed.
        /// </summary>
        public async Task CalibrateConductivity()
        {
            ushort[] rData = await this._sfcMaster.CalibrateCond();
            if (rData != null)
            {
                if (rData[0] != 0)
                {
                    this.Message += Environment.NewLine + "Calibrate conductivity failed!";
                }

                else
                {
                    if (rData[1] == 0)
                    {
                        this.Message += Environment.NewLine + "Calibrate conductivity success!";
                    }
                    else
                    {
                        this.Message += Environment.NewLine + "Calibrate conductivity failed!";
                        this.Message += Environment.NewLine + "Failed error code: " + rData[1].ToString();
                    }
                }
            }
            else
            {
                this.Message += Environment.NewLine + "Calibrate conductivity failed!";
            }
        }

        /// <summary>
        /// Word 0 is the status. On 0 the conductivity value is built from words 1 and 2 with the
        /// higher word first, as in the PTSA readers.
        /// </summary>
        public async Task MeasureConductivity()
        {
            ushort[] rData = await this._sfcMaster.MeasureCond();
            if (rData != null)
            {
                if (rData[0] != 0)
                {
                    this.Message += Environment.NewLine + "Measure conductivity failed!";
                }

                else if (rData[0] == 0)
                {
                    this.Message += Environment.NewLine + "Measure conductivity success!";
                    float value = ModbusUtility.GetSingle(rData[2], rData[1]);
                    this.Message += Environment.NewLine + "Conductivity Value: " + value.ToString();
                }
                else
                {
                    this.Message += Environment.NewLine + "Measure conductivity failed!";
                }
            }
            else
            {
                this.Message += Environment.NewLine + "Measure conductivity failed!";
            }
        }

        Visibility _isSupportUprage;
        public Visibility isSupportUprage
        {
            get
            {
                return this._isSupportUprage;
            }

            set
            {
                if (this._isSupportUprage == value)
                {
                    return;
                }

                this._isSupportUprage = value;
                this.RaisePropertyChanged(() => this.isSupportUprage);
            }
        }

        string _workStatus;
        /// <summary>
        /// Set from GetWorkStatus's reply or SetWorkStatus's fixed texts. The device-type sequences
        /// compare it to the factory text to decide the extra delay.
        /// </summary>
        public string WorkStatus
        {
            get
            {
                return this._workStatus;
            }

            set
            {
                if (string.Equals(this._workStatus, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._workStatus = value;
                this.RaisePropertyChanged(() => this.WorkStatus);
            }
        }

        string _message;
        /// <summary>
        /// The tab's running log. Every method appends a newline plus text, which reassigns the
        /// whole string and raises one change notification per append.
        /// </summary>
        public string Message
        {
            get
            {
                return this._message;
            }

            set
            {
                if (string.Equals(this._message, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._message = value;
                this.RaisePropertyChanged(() => this.Message);
            }
        }
        #endregion

        #region CSV
        ReactiveCommand _sp395ParaSaveCommand;
        public ReactiveUI.ReactiveCommand SP395ParaSaveCommand
        {
            get
            {
                return this._sp395ParaSaveCommand;
            }

            set
            {
                if (Object.Equals(this._sp395ParaSaveCommand, value))
                {
                    return;
                }

                this._sp395ParaSaveCommand = value;
                this.RaisePropertyChanged(() => this.SP395ParaSaveCommand);
            }
        }
        #endregion

        #region datalog
        /// <summary>
        /// Rebuilds the datalog file list. It clears the views and caches, reads the datalog info
        /// only if none is cached, reads the file names, allocates one record cache per file, and
        /// reads each file's record count. A count of 0 leaves RecordCount 0, which ReadLogFile
        /// takes as a cue to ask again.
        /// </summary>
        public async Task ReadFileList()
        {
            LogFileNameList.Clear();
            SLogFileNameList.Clear();
            this.FileLogRecordList.Clear();

            this.FileLogName = "";
            this.LogList = null;
            this.LogListFileName = null;

            var userDialogs = Mvx.Resolve<IUserDialogs>();
            // The loading overlay is disposed when this block ends, so it covers the info and name
            // reads but not the per-file count reads below.
            using (userDialogs.Loading($"Reading data logs...", null, null, true, MaskType.Gradient))
            {
                // FileInfo is cached for the lifetime of this instance, so DatalogFilesNum comes
                // from the first successful info read.
                if (FileInfo == null)
                {
                    FileInfo = await this._sfcMaster.ReadDatalogInfo();
                    if (FileInfo != null)
                    {
                        this.DatalogFilesNum = FileInfo.FileNumber;
                    }
                }
                if (FileInfo != null)
                {
                    FileName = await this._sfcMaster.ReadDatalogFileNames(FileInfo);
                }
            }

            if (FileName != null)
            {
                bool f = true;
                // LogList and LogListFileName are sized to the file count and indexed by file
                // position, which ReadLogFile and SelectChangeShowLogFile rely on.
                LogList = new List<torsaTix.Model.SubFuncCode.DatalogRecord>[FileName.FileNames.Count];
                LogListFileName = new String[FileName.FileNames.Count];

                for (int fileIndex = 0; fileIndex < LogList.Length; fileIndex++)
                {
                    LogList[fileIndex] = new List<torsaTix.Model.SubFuncCode.DatalogRecord>();
                    LogListFileName[fileIndex] = "";
                }
                for (int k = 0; k < FileName.FileNames.Count; k++)
                {
                    LogList[k].Clear();
                    LogFileName logFileName = new LogFileName();
                    // File indices shown to the user start at 1. ReadLogFile subtracts 1 before
                    // asking the device for records.
                    logFileName.Index = (ushort)(k + 1);
                    logFileName.FileName = FileName.FileNames[k];
                    LogFileNameList.Add(logFileName);

                    DataLogFile tt = new DataLogFile(k + 1);
                    tt.Index = (ushort)(k + 1);
                    tt.FileName = FileName.FileNames[k];
                    tt.RecordCount = 0;
                    // f starts true and is not changed inside this branch, so the record count is
                    // read for every file here.
                    if (f)
                    {
                        ushort count = await this._sfcMaster.ReadDatalogFileLogCount(FileName.FileNames[k], (int)FileInfo.NameLength);
                        if (count != 0)
                        {
                            tt.RecordCount = count;
                        }
                    }
                    else
                    {
                        f = false;
                    }
                    SLogFileNameList.Add(tt);
                }
            }
        }

        /// <summary>
        /// Clears the logs on the device only. Lists, caches and FileInfo stay as they are until
        /// ReadFileList runs again.
        /// </summary>
        public async Task ClearAllDataLog()
        {
            if (this._sfcMaster == null)
            {
                return;
            }

            await this._sfcMaster.ClearDatalog();
        }

        /// <summary>
        /// Shows one file's records. It uses only the first list element, finds that file's
        /// position by name, fetches its record count if still 0, clears that position's cache, and
        /// reads records in order until one is null. If the name is not found, the position stays 0
        /// and records are cached in slot 0.
        /// </summary>
        public async Task ReadLogFile(List<DataLogFile> logFileNames)
        {
            // The file list is disabled while records stream in, so another file cannot be
            // selected mid-read.
            EnableFilesList = false;

            int Index = 0;
            FileLogRecordList.Clear();
            FileLogName = logFileNames[0].FileName;

            for (int i = 0; i < SLogFileNameList.Count; i++)
            {
                if (SLogFileNameList[i].FileName == logFileNames[0].FileName)
                {
                    if (SLogFileNameList[i].RecordCount == 0)
                    {
                        logFileNames[0].RecordCount = await this._sfcMaster.ReadDatalogFileLogCount(logFileNames[0].FileName, (int)FileInfo.NameLength);
                        SLogFileNameList[i].RecordCount = logFileNames[0].RecordCount;
                    }
                    else
                    {
                        logFileNames[0].RecordCount = SLogFileNameList[i].RecordCount;
                    }
                    Index = i;
                    break;
                }
            }

            // The cache is only touched when ReadFileList has allocated it and the position is
            // within it.
            if (LogList != null && LogList.Length >= Index + 1)
            {
                LogList[Index].Clear();
                LogListFileName[Index] = FileLogName;
            }

            for (int i = 0; i < logFileNames[0].RecordCount; i++)
            {
                // The device file index is the 1-based display index minus 1, and the product
                // check is passed through to the master.
                torsaTix.Model.SubFuncCode.DatalogRecord record = await this._sfcMaster.ReadDatalogRecord((ushort)(logFileNames[0].Index - 1), i,
                ProductId.IsSP700B(), -1);
                if (record == null)
                {
                    break;
                }
                // A record with a default timestamp is skipped but does not end the loop; a null
                // record does end it.
                if (record.DataTime == default)
                {
                    continue; // a record with an invalid date: skipped
                }

                FileLogRecordList.Add(new DataLog((ushort)record.No)
                {
                    Index = (ushort)record.No,
                    Type = record.LogRecordTypeString,
                    Time = record.DataTimeString,
                    Content = record.LogFactoryContent
                });

                if (LogList != null && LogList.Length >= Index + 1)
                {
                    LogList[Index].Add(record);
                }
            }

            EnableFilesList = true;
        }

        /// <summary>
        /// Paged variant that reads num records starting at record index. Example: with 25 records,
        /// index 20 and num 10, num shrinks to 5 and records 20 to 24 are read. With index 25 or
        /// more it returns before reading.
        /// </summary>
        public async Task ReadLogFile(List<DataLogFile> logFileNames, int index, int num)
        {
            EnableFilesList = false;

            int nIndex = 0;
            FileLogRecordList.Clear();
            FileLogName = logFileNames[0].FileName;

            for (int i = 0; i < SLogFileNameList.Count; i++)
            {
                if (SLogFileNameList[i].FileName == logFileNames[0].FileName)
                {
                    if (SLogFileNameList[i].RecordCount == 0)
                    {
                        logFileNames[0].RecordCount = await this._sfcMaster.ReadDatalogFileLogCount(logFileNames[0].FileName, (int)FileInfo.NameLength);
                        SLogFileNameList[i].RecordCount = logFileNames[0].RecordCount;
                    }
                    else
                    {
                        logFileNames[0].RecordCount = SLogFileNameList[i].RecordCount;
                    }
                    nIndex = i;
                    break;
                }
            }

            if (LogList != null && LogList.Length >= nIndex + 1)
            {
                LogList[nIndex].Clear();
                LogListFileName[nIndex] = FileLogName;
            }


            if (index >= logFileNames[0].RecordCount)
            {
                return;
            }

            if (num + index > logFileNames[0].RecordCount)
            {
                num = logFileNames[0].RecordCount - index;
            }

            for (int i = index; i < index + num; i++)
            {
                torsaTix.Model.SubFuncCode.DatalogRecord record = await this._sfcMaster.ReadDatalogRecord((ushort)(logFileNames[0].Index - 1), i, ProductId.IsSP700B(), -1);
                if (record == null)
                {
                    break;
                }
                if (record.DataTime == default)
                {
                    continue; // a record with an invalid date: skipped
                }

                FileLogRecordList.Add(new DataLog((ushort)record.No)
                {
                    Index = (ushort)record.No,
                    Type = record.LogRecordTypeString,
                    Time = record.DataTimeString,
                    Content = record.LogFactoryContent
                });

                if (LogList != null && LogList.Length >= nIndex + 1)
                {
                    LogList[nIndex].Add(record);
                }
            }

            EnableFilesList = true;
        }

        /// <summary>
        /// Redisplays a file from the LogList cache without device I/O. It finds the file's
        /// position by name and reuses that position for SLogFileNameList, so both lists must still
        /// come from the same ReadFileList call. An unknown name leaves the current view unchanged.
        /// </summary>
        public void SelectChangeShowLogFile(string FileName)
        {
            int FileIndex = -1;
            for (int i = 0; i < LogListFileName.Length; i++)
            {
                if (FileName == LogListFileName[i])
                {
                    FileIndex = i;
                    break;
                }
            }

            if (FileIndex < 0)
            {
                return;
            }

            FileLogRecordList.Clear();
            FileLogName = SLogFileNameList[FileIndex].FileName;

            for (int i = 0; i < LogList[FileIndex].Count; i++)
            {
                torsaTix.Model.SubFuncCode.DatalogRecord record = LogList[FileIndex][i];
                FileLogRecordList.Add(new DataLog((ushort)record.No)
                {
                    Index = (ushort)record.No,
                    Type = record.LogRecordTypeString,
                    Time = record.DataTimeString,
                    Content = record.LogFactoryContent
                });
            }
        }

        int _datalogFilesNum;
        /// <summary>
        /// The file count from the cached datalog info, set once when FileInfo is first read.
        /// </summary>
        public int DatalogFilesNum
        {
            get
            {
                return this._datalogFilesNum; 
            }

            set
            {
                if (this._datalogFilesNum == value)
                {
                    return;
                }

                this._datalogFilesNum = value;
                this.RaisePropertyChanged(() => this.DatalogFilesNum);
            }
        }

        string _fileLogName;
        public string FileLogName
        {
            get
            {
                return this._fileLogName;
            }

            set
            {
                if (string.Equals(this._fileLogName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._fileLogName = value;
                this.RaisePropertyChanged(() => this.FileLogName);
            }
        }

        /// <summary>
        /// Cached device answers: FileInfo survives later ReadFileList calls, while FileName is
        /// replaced on every call that has FileInfo.
        /// </summary>
        public DatalogFileInfo FileInfo;
        public DatalogFileNames FileName;

        public ReactiveUI.ReactiveCommand ReadFileListCommand
        {
            get
            {
                return this._readFileListCommand; 
            }

            set
            {
                if (Object.Equals(this._readFileListCommand, value))
                {
                    return;
                }

                this._readFileListCommand = value;
                this.RaisePropertyChanged(() => this.ReadFileListCommand);
            }
        }
        ReactiveCommand _readFileListCommand; 
        public ReactiveUI.ReactiveCommand ClearDataLogCommand
        {
            get
            {
                return this._clearDataLogCommand; 
            }

            set
            {
                if (Object.Equals(this._clearDataLogCommand, value))
                {
                    return;
                }

                this._clearDataLogCommand = value;
                this.RaisePropertyChanged(() => this.ClearDataLogCommand);
            }
        }
        ReactiveCommand _clearDataLogCommand; 
        public ReactiveUI.ReactiveCommand ReadFileContentCommand
        {
            get
            {
                return this._readFileContentCommand; 
            }

            set
            {
                if (Object.Equals(this._readFileContentCommand, value))
                {
                    return;
                }

                this._readFileContentCommand = value;
                this.RaisePropertyChanged(() => this.ReadFileContentCommand);
            }
        }
        ReactiveCommand _readFileContentCommand; 
        public ReactiveUI.ReactiveCommand DeleteLogFileCommand
        {
            get
            {
                return this._deleteLogFileCommand; 
            }

            set
            {
                if (Object.Equals(this._deleteLogFileCommand, value))
                {
                    return;
                }

                this._deleteLogFileCommand = value;
                this.RaisePropertyChanged(() => this.DeleteLogFileCommand);
            }
        }
        ReactiveCommand _deleteLogFileCommand; 
        ObservableCollection<LogFileName> _logFileNameList;
        /// <summary>
        /// One display row per file with its 1-based index and name, filled by ReadFileList.
        /// </summary>
        public ObservableCollection<LogFileName> LogFileNameList
        {
            get
            {
                return this._logFileNameList;
            }

            set
            {
                if (Object.Equals(this._logFileNameList, value))
                {
                    return;
                }

                this._logFileNameList = value;
                this.RaisePropertyChanged(() => this.LogFileNameList);
            }
        }

        ReactiveList<DataLogFile> _sLogFileNameList;
        /// <summary>
        /// The selectable file list with per-file record counts. ReadLogFile fills in counts that
        /// are still 0.
        /// </summary>
        public ReactiveList<DataLogFile> SLogFileNameList
        {
            get
            {
                return this._sLogFileNameList;
            }

            set
            {
                if (Object.Equals(this._sLogFileNameList, value))
                {
                    return;
                }

                this._sLogFileNameList = value;
                this.RaisePropertyChanged(() => this.SLogFileNameList);
            }
        }

        ReactiveList<DataLog> _fileLogRecordList;

        /// <summary>
        /// Records of the file currently shown, cleared and refilled by ReadLogFile and
        /// SelectChangeShowLogFile.
        /// </summary>
        public ReactiveList<DataLog> FileLogRecordList
        {
            get
            {
                return this._fileLogRecordList;
            }

            set
            {
                if (Object.Equals(this._fileLogRecordList, value))
                {
                    return;
                }

                this._fileLogRecordList = value;
                this.RaisePropertyChanged(() => this.FileLogRecordList);
            }
        }

        public torsaTix.Model.SubFuncCode.DatalogRecord[] EventLogFileList;
        public torsaTix.Model.SubFuncCode.DatalogRecord[][] DateLogList;
        /// <summary>
        /// Per-file record caches by file position, with LogListFileName holding the name cached at
        /// each position.
        /// </summary>
        public List<torsaTix.Model.SubFuncCode.DatalogRecord>[] LogList;
        public String[] LogListFileName;

        /// <summary>
        /// True by default. ReadLogFile sets it false while reading and true when its loop ends.
        /// </summary>
        bool _enableFilesList = true;
        public bool EnableFilesList
        {
            get
            {
                return this._enableFilesList; 
            }

            set
            {
                if (this._enableFilesList == value)
                {
                    return;
                }

                this._enableFilesList = value;
                this.RaisePropertyChanged(() => this.EnableFilesList);
            }
        }
        #endregion
    }
}
