/*
 * Backs a device factory tab. Each public async method sends one request, or a short chain of
 * requests, through the SP700ModbusRtuMaster held in _sfcMaster, copies the reply into
 * change-notifying properties, and appends a success or failure line to Message, which serves as
 * the tab's running log. The constructor binds the operations to ReactiveCommands, and OnLoaded
 * then performs one ordered first read of every section. Write paths rebuild a device parameter
 * object from the current property values, so a section should be read before it is written.
 * System parameters must be read before the pH/ORP and data-log reads, because that read sets
 * SysSoftVersion and ProductId. The data-log methods cache the file info, file names and records,
 * so a file already read can be shown again without another device read.
 */
namespace torsaTix.PC.ViewModels
{
    using Acr.UserDialogs;
    using global::Modbus.Utility;
    using MvvmCross;
    using ReactiveUI;
    using ReactiveUI.Legacy;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Threading.Tasks;
    using torsaTix.Core.ViewModels;
    using torsaTix.Model;
    using torsaTix.Model.SubFuncCode;
    using torsaTix.Modbus;

    public partial class SP600FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        /// <summary>
        /// The base ModbusRtuMaster is cast with 'as', so this is null when the device's master is
        /// any other type. Methods that begin with a null check on it then do nothing or return
        /// false. No other code assigns it after the constructor.
        /// </summary>
        private SP700ModbusRtuMaster _sfcMaster;
        /// <summary>
        /// Makes OnLoaded a one-time action per instance. It is set before the first await, so a
        /// second load event that arrives while the first reads are still running returns at once.
        /// </summary>
        private bool _loaded;
        private string _language;
        private ReactiveCommand _readLanguageCommand;
        private ReactiveCommand _setEnglishCommand;
        private ReactiveCommand _setChineseCommand;
        private ReactiveCommand _sp6000ParaSaveCommand;
        private string _message;
        private int _tableIndex;
        private string _workStatus;
        private ReactiveCommand _setWorkStatusCommand;
        private ReactiveCommand _getWorkStatusCommand;
        private ReactiveCommand _sysSetSerialCommand;
        private ReactiveCommand _sysSetHardVersionCommand;
        private ReactiveCommand _sysSetDeviceNameCommand;
        private ReactiveCommand _sysReadCommand;
        private ReactiveCommand _sysFactoryDefaultCommand;
        private ReactiveCommand _setPowerOffTimeCommand;
        private ReactiveCommand _setScreenOffTimeCommand;
        private ReactiveCommand _setPNCommand;
        private ReactiveCommand _sysRestartBTLECommand;

        /// <summary>
        /// Status words and reserved registers copied from the last successful system-parameter
        /// read. Being plain fields, they raise no property-change notification, so bindings to
        /// them don't refresh when a read changes them.
        /// </summary>
        public ushort SysRunStatus;
        public ushort SysCommStatus;
        public ushort SysCalibStatus;
        public ushort SysConfigStatus;
        public ushort[] SysRsv = new ushort[7];
        private uint _sysProductNumber;
        private string _sysDeviceName;
        private string _sysSerial;
        private string _sysHardVersion;
        private string _sysSoftVersion;
        /// <summary>
        /// Copied unchanged from the system parameter block on each successful read, with no change
        /// notification.
        /// </summary>
        public ushort SysIsBrarelia;
        private ushort _powerOffTime;
        private ushort _screenOffTime;
        private int _pnIndex;
        private ReactiveCommand _parametersSaveCommand;
        private ReactiveCommand _condReadCommand;
        private ReactiveCommand _condWriteCommand;
        private ReactiveCommand _condCalRCommand;
        private float _condRg0;
        private float _condRg1;
        private float _condRg2;
        private float _condRg3;
        private float _condSampleRx0;
        private float _condSampleRx1;
        private float _condSampleRx2;
        private float _condSampleRx3;
        private float _condTempCp;
        private float _condCondK;
        private float _condIntercept;
        private float _condPowFactor;
        private float _condRmeasure;
        private ushort _condForm;
        private float _condTdsFactor;
        private uint _condSolution;
        private uint _condUserDefineCond;
        private float _condEndingPointLimit;
        private float _condEndingPointAbsLimit;
        private ushort _condEndingPointLimitSolution;
        private ushort _condEndingPointAbsLimitSolution;
        /// <summary>
        /// Mirrors only bit 0 of CondEnableBits. Toggling it changes nothing on the device until
        /// SetCondParameters folds it back into the enable word.
        /// </summary>
        private bool _enableTdsBit;
        /// <summary>
        /// Holds the whole enable word from the last conductivity read, so a write changes only bit
        /// 0 and carries every other bit through unchanged. CondRsv is likewise passed back exactly
        /// as it was read.
        /// </summary>
        public ushort CondEnableBits;
        public ushort CondRsv;
        private ushort _condRList;
        private ReactiveCommand _setCondCalibSolutionCommand;
        private ReactiveCommand _calibrateCondCommand;
        private ReactiveCommand _measureCondCommand;
        private ReactiveCommand _condTestDataCommand;
        private float _condCalibSolution;
        private float _condCalRpSolution;
        private ReactiveCommand _condCalRp0Command;
        private ReactiveCommand _condCalRp1Command;
        private ReactiveCommand _condCalRp2Command;
        private ReactiveCommand _condCalRp3Command;
        private float _condRs0;
        private float _condRs1;
        private float _condRs2;
        private float _condRs3;
        private float _condRp0;
        private float _condRp1;
        private float _condRp2;
        private float _condRp3;
        private float _condVolCompFactor0;
        private float _condVolCompFactor1;
        private float _condVolCompFactor2;
        private float _condVolCompFactor3;
        /// <summary>
        /// Reset to -1 at the start of every MeasureConductivity call. It keeps -1 unless the
        /// measurement reply reports success, so -1 here means the last attempt failed.
        /// </summary>
        public float CondMeasureValue;
        private ReactiveCommand _cond2ReadCommand;
        private ReactiveCommand _cond2WriteCommand;
        private ReactiveCommand _temperatureReadCommand;
        private ReactiveCommand _temperatureWriteCommand;
        private ReactiveCommand _temperatureCalCommand;
        private ReactiveCommand _temperatureCalCaculateCommand;
        private ReactiveCommand _temperatureCalResultWriteCommand;
        private ReactiveCommand _temperatureCalSaveInfoCommand;
        private float _temperatureTempK;
        private float _temperatureTempB;
        private float _temperatureRx;
        private float _temperatureR0;
        private float _temperatureRtda;
        private ushort _temperatureUnit;
        private float _temperatureFactor;
        private float _temperatureCalR0;
        private float _temperatureCalR1;
        private float _temperatureCalRtda;
        private float _temperatureCalT1;
        /// <summary>
        /// Sixteen reserved bytes copied out of the temperature block on read and copied back into
        /// it on write, so a write returns them as they were last read.
        /// </summary>
        public byte[] TemperatureRsv = new byte[16];
        private ReactiveCommand _pHORPReadCommand;
        private ReactiveCommand _pHORPWriteCommand;
        private ReactiveCommand _pHORPRestoreParaCommand;
        private ReactiveCommand _pHORPReadTestDataCommand;
        private ReactiveCommand _pHORPWritePNCommand;
        private uint _pHORModelPN;
        private float _pHAcidSlope;
        private float _pHAcidIntercept;
        private float _pHBaseSlope;
        private float _pHBaseIntercept;
        private float _OrpSlope;
        private float _OrpSolution;
        private float _pH7Voltage;
        private string _pHORPSerial;
        private string _wirelessBaundMac;
        private float _pHStableLimit;
        private ReactiveCommand _calibratepHCommand;
        private ReactiveCommand _MeasurepHCommand;
        private ushort _orpCalibSolution;
        private ReactiveCommand _setOrpCalSolutionCommand;
        private ReactiveCommand _calibrateORPCommand;
        private ReactiveCommand _MeasureORPCommand;

        /// <summary>
        /// Values read from the separate pH/ORP module, kept apart from the main unit's Sys*
        /// values. The plain public fields among them raise no change notification.
        /// </summary>
        public ushort pHModuleSysRunStatus;
        public ushort pHModuleSysCommStatus;
        public ushort pHModuleSysCalibStatus;
        public ushort pHModuleSysConfigStatus;
        public ushort[] pHModuleSysRsv = new ushort[7];
        private uint _pHModuleSysProductNumber;
        private string _pHModuleSysDeviceName;
        private string _pHModuleSysSerial;
        private string _pHModuleSysHardVersion;
        private string _pHModuleSysSoftVersion;
        public ushort pHModuleSysIsBrarelia;
        /// <summary>
        /// Copied from the module parameter block and also exported by SP600ParameterSave. Being a
        /// plain field, it notifies no binding.
        /// </summary>
        public uint pHModuleTimeStamp;
        private float _pHModulepHAcidSlope;
        private float _pHModulepHAcidIntercept;
        private float _pHModulepHBaseSlope;
        private float _pHModulepHBaseIntercept;
        private float _pHModuleOrpSlope;
        private float _pHModuleOrpSolution;
        private float _pHModulepH7Voltage;
        private float _pHModulepH7CalibVoltage;
        private float _pHModulepH4CalibVoltage;
        private float _pHModulepH10CalibVoltage;
        private ushort _pHModuleBTLEConfigFlag;
        private ushort _pHModuleBatteryLowVoltage10;
        private float _pHModuleTempRtdCurrent;
        private float _pHModuleTempR0;
        private float _pHModuleTempRtda;
        public ushort pHModuleBTLEWorkMode;
        private ushort _pHModuleBatteryVoltage;
        private uint _pHModuleRunTimeSec;
        private float _pHModuleBattery;
        private ReactiveCommand _pHModuleSysReadCommand;
        private ReactiveCommand _pHModuleParaReadCommand;
        private ReactiveList<Sp600ColorMethodItem> _colorimetryMethodLists;
        private ReactiveCommand _readMethodCommad;
        private ReactiveCommand _writeMethodCommad;
        private ushort _colorMethodID;
        private float _colorCalSampleValue;
        private ReactiveCommand _colorSetCurMethodCommand;
        private ReactiveCommand _colorZeroCurMethodCommand;
        private ReactiveCommand _colorMeasureCurMethodCommand;
        private ReactiveCommand _colorCalBlankCommand;
        private ReactiveCommand _colorSetSampleValueCommand;
        private ReactiveCommand _colorCalSlopeCommand;
        private ReactiveCommand _colorSetDefaultCommand;
        private ReactiveCommand _colorSetCurrentCommand;
        /// <summary>
        /// Colorimetry range limits per AD channel, filled by GetColorPara. Unlike the hand-written
        /// properties elsewhere in this class, these use the base SetProperty helper.
        /// </summary>
        ushort _colorCRangeT365Min, _colorCRangeT365Max, _colorCRangeS365Min, _colorCRangeS365Max, _colorCRangeT420Min, _colorCRangeT420Max, _colorCRangeS420Min, _colorCRangeS420Max;
        public ushort ColorCRangeT365Min { get => _colorCRangeT365Min; set => SetProperty(ref _colorCRangeT365Min, value); }
        public ushort ColorCRangeT365Max { get => _colorCRangeT365Max; set => SetProperty(ref _colorCRangeT365Max, value); }
        public ushort ColorCRangeS365Min { get => _colorCRangeS365Min; set => SetProperty(ref _colorCRangeS365Min, value); }
        public ushort ColorCRangeS365Max { get => _colorCRangeS365Max; set => SetProperty(ref _colorCRangeS365Max, value); }
        public ushort ColorCRangeT420Min { get => _colorCRangeT420Min; set => SetProperty(ref _colorCRangeT420Min, value); }
        public ushort ColorCRangeT420Max { get => _colorCRangeT420Max; set => SetProperty(ref _colorCRangeT420Max, value); }
        public ushort ColorCRangeS420Min { get => _colorCRangeS420Min; set => SetProperty(ref _colorCRangeS420Min, value); }
        public ushort ColorCRangeS420Max { get => _colorCRangeS420Max; set => SetProperty(ref _colorCRangeS420Max, value); }
        /// <summary>
        /// Per-channel values read as cT365, cS365, cT420 and cS420. SetColorCurrent sends them
        /// back in that same order.
        /// </summary>
        private ushort _colorcT365;
        private ushort _colorcS365;
        private ushort _colorcT420;
        private ushort _colorcS420;
        /// <summary>
        /// The device's current method as read by GetColorPara. SetColorCurMethod sends the
        /// separate ColorMethodID property instead, which holds the id chosen in the view.
        /// </summary>
        public ushort ColorCurMethodId;
        /// <summary>
        /// Reserved colorimetry words copied on read. No method in this class writes them back to
        /// the device.
        /// </summary>
        private ushort[] ColorRsv = new ushort[16];
        /// <summary>
        /// Starts as the method count the device reports, then GetColorimetryMethod replaces it
        /// with the number of methods it actually listed. ColorMethod holds the raw records in the
        /// same positions as ColorimetryMethodList, and SetColorimetryMethod edits and writes those
        /// records back.
        /// </summary>
        public ushort ColorMethodNum;
        public SP600ColorMethod[] ColorMethod;

        /// <summary>
        /// Static, so all instances share one list, and every constructor call replaces it. The
        /// channel names are in the same order as the four-word buffer that SetColorCurrent sends.
        /// </summary>
        public static ReactiveList<string> ADChannelList { get; set; }

        /// <summary>
        /// With CreateFromTask&lt;bool&gt;, the type argument is the task's result, so those
        /// commands yield the method's bool. With CreateFromTask&lt;string&gt;, it is a parameter
        /// supplied by the view, such as a selection code or a solution value, which the method
        /// parses. TemperatureCalCaculateCommand, TemperatureCalSaveInfoCommand and
        /// SP6000ParaSaveCommand run synchronously through Create.
        /// </summary>
        public SP600FactoryViewModel(ModbusRtuDevice device, ProductId id)
            : base("Factory", device, id)
        {
            _sfcMaster = ModbusRtuMaster as SP700ModbusRtuMaster;

            SysRestartBTLECommand = ReactiveCommand.CreateFromTask(RebootBTLEModel);
            SetWorkStatusCommand = ReactiveCommand.CreateFromTask<string>(SetWorkStatus);
            GetWorkStatusCommand = ReactiveCommand.CreateFromTask(GetWorkStatus);

            ReadLanguageCommand = ReactiveCommand.CreateFromTask<bool>(GetLanguage);
            SetEnglishCommand = ReactiveCommand.CreateFromTask<bool>(SetLanguageEnglish);
            SetChineseCommand = ReactiveCommand.CreateFromTask<bool>(SetLanguageChinese);

            SysReadCommand = ReactiveCommand.CreateFromTask<bool>(GetSystemParameters);
            SysSetSerialCommand = ReactiveCommand.CreateFromTask(SetSystemSerial);
            SysSetHardVersionCommand = ReactiveCommand.CreateFromTask<bool>(SetSystemHardversion);
            SysSetDeviceNameCommand = ReactiveCommand.CreateFromTask<bool>(SetSystemDeviceName);

            SetPowerOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysPowerOffTime);
            SetScreenOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysScreenOffTime);

            SysFactoryDefaultCommand = ReactiveCommand.CreateFromTask(SetFactoryDefault);

            CondReadCommand = ReactiveCommand.CreateFromTask<bool>(GetCondParameters);
            CondWriteCommand = ReactiveCommand.CreateFromTask(SetCondParameters);

            Cond2ReadCommand = ReactiveCommand.CreateFromTask<bool>(GetCondParameters2);
            Cond2WriteCommand = ReactiveCommand.CreateFromTask<bool>(SetCondParameters2);

            CondCalRCommand = ReactiveCommand.CreateFromTask(ConductivityCalResistor);
            SetCondCalibSolutionCommand = ReactiveCommand.CreateFromTask(SetCalCondSolution);
            CalibrateCondCommand = ReactiveCommand.CreateFromTask(CalibrateConductivity);
            MeasureCondCommand = ReactiveCommand.CreateFromTask<bool>(MeasureConductivity);
            CondTestDataCommand = ReactiveCommand.CreateFromTask(GetCondTestData);
            CondCalRp0Command = ReactiveCommand.CreateFromTask<bool>(CondCalRp0);
            CondCalRp1Command = ReactiveCommand.CreateFromTask<bool>(CondCalRp1);
            CondCalRp2Command = ReactiveCommand.CreateFromTask<bool>(CondCalRp2);
            CondCalRp3Command = ReactiveCommand.CreateFromTask<bool>(CondCalRp3);

            TemperatureReadCommand = ReactiveCommand.CreateFromTask<bool>(GetTemperatureParameters);
            TemperatureWriteCommand = ReactiveCommand.CreateFromTask(SetTemperatureParameters);
            TemperatureCalCommand = ReactiveCommand.CreateFromTask<string>(ReadTemperature);
            TemperatureCalCaculateCommand = ReactiveCommand.Create(TemperatureCaculate);
            TemperatureCalResultWriteCommand = ReactiveCommand.CreateFromTask(TemperatureCalResultWrite);
            TemperatureCalSaveInfoCommand = ReactiveCommand.Create(TemperatureSaveInfo);

            pHModuleParaReadCommand = ReactiveCommand.CreateFromTask<bool>(pHModuleGetParameters);
            pHModuleSysReadCommand = ReactiveCommand.CreateFromTask<bool>(pHModuleGetSystemParameters);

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

            ColorimetryMethodList = new ReactiveList<Sp600ColorMethodItem>();
            ReadMethodCommad = ReactiveCommand.CreateFromTask<bool>(GetColorPara);
            WriteMethodCommad = ReactiveCommand.CreateFromTask(SetColorimetryMethod);

            ColorSetCurrentCommand = ReactiveCommand.CreateFromTask<bool>(SetColorCurrent);
            ColorSetCurMethodCommand = ReactiveCommand.CreateFromTask(SetColorCurMethod);
            ColorZeroCurMethodCommand = ReactiveCommand.CreateFromTask(ColorZeroCurMethod);
            ColorMeasureCurMethodCommand = ReactiveCommand.CreateFromTask(ColorMeasureCurMethod);
            ColorCalBlankCommand = ReactiveCommand.CreateFromTask(ColorCalBlank);
            ColorSetSampleValueCommand = ReactiveCommand.CreateFromTask(ColorSetSample);
            ColorCalSlopeCommand = ReactiveCommand.CreateFromTask(ColorCalSlope);
            ColorSetDefaultCommand = ReactiveCommand.CreateFromTask(ColorCalResumeDefault);

            // The view supplies the style string. "excel" selects the Excel export and any other
            // value selects CSV.
            SP6000ParaSaveCommand = ReactiveCommand.Create<string>(SP600ParameterSave);

            ReadFileListCommand = ReactiveCommand.CreateFromTask(ReadFileList);
            ClearDataLogCommand = ReactiveCommand.CreateFromTask(ClearAllDataLog);
            // A null selection yields a completed task and leaves the log views alone. Otherwise
            // the single file is wrapped in a one-element list, because ReadLogFile reads only the
            // first element.
            ReadFileContentCommand = ReactiveCommand.CreateFromTask<DataLogFile>(file => file == null ? Task.CompletedTask : ReadLogFile(new List<DataLogFile> { file }));

            // The log collections must exist before ReadFileList runs, since that method begins by
            // clearing them.
            LogFileNameList = new ObservableCollection<LogFileName>();
            SLogFileNameList = new ReactiveList<DataLogFile>();
            FileLogRecordList = new ReactiveList<DataLog>();

            ADChannelList = new ReactiveList<string> { "T365", "S365", "T420","S420"  };

        }

        /// <summary>
        /// Runs the first full read in a fixed order and stops at the first section whose read
        /// returns false, leaving the later sections unread. The work-status read is not gated.
        /// System parameters come first because GetpHORPParameters compares SysSoftVersion and the
        /// log reads use the ProductId set there. Because the method is async void, its caller
        /// cannot await it or catch its exceptions.
        /// </summary>
        public async void OnLoaded()
        {
            if (_loaded)
            {
                return;
            }

            // Set before any await, so a repeated load during reading does not start a second
            // sequence. If a read below fails, a later load does not retry it, because the flag
            // stays set.
            _loaded = true;

            // Starting values for the conductivity and ORP calibration-solution inputs. They are
            // set only on first load and reach the device only when the user runs the matching set
            // command.
            CondCalibSolution = 1000;
            OrpCalibSolution = 229;

            // Its outcome is only logged. A failed status read does not stop the reads that
            // follow.
            await GetWorkStatus();

            if (!await GetSystemParameters())
            {
                return;
            }

            if (!await GetCondParameters())
            {
                return;
            }

            if (!await GetTemperatureParameters())
            {
                return;
            }

            if (!await GetpHORPParameters())
            {
                return;
            }

            if (!await GetColorPara())
            {
                return;
            }

            // Read last and ungated. Its result does not affect the sections read before it.
            await GetCondParameters2();
        }

        //-1:Version1<Version2,0:Version1=Version2,1:Version>Version2
        public int CompareVersions(string Version1, string Version2)
        {
            // Compares the numeric runs of both strings position by position and treats any
            // non-digit as a separator, so letters never affect the result. Example: "v1.0r268"
            // against "v1.0r270" compares 1 with 1, then 0 with 0, then 268 with 270, and returns
            // -1. A run that is missing on one side counts as 0, so "v1.0" equals "v1.0.0". A null
            // first version is reported as older.
            if (Version1 == null)
            {
                return -1;
            }

            int Num1, Num2;
            bool b1, b2;
            int Index = 0;

            // Loops until one side is larger or both strings have run out of numbers. b1 and b2
            // record whether each string had a run at the current Index.
            while (true)
            {
                // Version1 > Version2 return 1;
                Num1 = _GetNumFromVersion(Version1, Index);
                if (Num1 < 0)
                {
                    b1 = false;
                    Num1 = 0;
                }
                else
                {
                    b1 = true;
                }
                Num2 = _GetNumFromVersion(Version2, Index);
                if (Num2 < 0)
                {
                    b2 = false;
                    Num2 = 0;
                }
                else
                {
                    b2 = true;
                }

                if (Num1 > Num2)
                {
                    return 1;
                }
                if (Num1 < Num2)
                {
                    return -1;
                }

                // The comparison ends as equal only when neither string has a run at this index.
                // If only one has run out, its 0 is compared against the other string's remaining
                // runs.
                if ((b1 == false) && (b2 == false))
                {
                    return 0;
                }

                Index++;
            }
        }
        /// <summary>
        /// Returns the value of the Index-th maximal run of decimal digits, counting from 0, or -1
        /// when the string has fewer runs. Trace for "v1.0r268" with Index 2: 'v' is skipped, "1"
        /// is run 0, "0" is run 1, and "268" is run 2. That last run is still open at the end of
        /// the string, so the check after the loop returns it.
        /// </summary>
        private int _GetNumFromVersion(string Version, int Index)
        {
            int i;
            int Num = 0;
            int Flag = 0;
            int IndexCur = 0;

            for (i = 0; i < Version.Length; i++)
            {
                // Digits are accumulated only inside the requested run. Earlier runs are scanned
                // just to set Flag, so that the next separator advances IndexCur.
                if ((Version[i] >= '0') && (Version[i] <= '9'))
                {
                    if (IndexCur == Index)
                    {
                        Num = Num * 10;
                        Num = Num + (Version[i] - '0');
                    }
                    Flag = 1;
                }
                else
                {
                    // A non-digit closes the current run, if one is open. The run is returned when
                    // it is the requested one; otherwise the run counter advances.
                    if (Flag > 0)
                    {
                        if (IndexCur == Index)
                        {
                            return Num;
                        }
                        IndexCur++;
                    }

                    // Clears the partial number and the in-run flag, so that consecutive
                    // separators such as ".r" count as a single gap.
                    Num = 0;
                    Flag = 0;
                }
            }

            // Covers a requested run that ends at the last character, where no separator follows
            // to trigger the return inside the loop.
            if ((Flag > 0) && (IndexCur == Index))
            {
                return Num;
            }

            return -1;
        }

        /// <summary>
        /// Asks the device to reboot its Bluetooth module and logs the outcome. Nothing is read
        /// back afterwards, and a null master produces no log line at all.
        /// </summary>
        public async Task RebootBTLEModel()
        {
            if (_sfcMaster != null)
            {
                if (await _sfcMaster.RebootBTLE())
                {
                    Message += Environment.NewLine;
                    Message += "Reboot bluetooth model success!";
                    Message += Environment.NewLine;
                    Message += "Please wait for 3~5 seconds!";
                }
                else
                {
                    Message += Environment.NewLine;
                    Message += "Reboot bluetooth model failed!";
                }
            }
        }
        /// <summary>
        /// Sends the selection from the command parameter and logs the device's reply. Only an
        /// exact "OK!" reply updates WorkStatus. The selection "factory" sets the factory text. Any
        /// other selection sets the user text and also writes a power-off time of 60 through
        /// SetSysPowerOffTime. Example: selection "user" with reply "OK!" sets PowerOffTime to 60
        /// and sends it.
        /// </summary>
        public async Task SetWorkStatus(string selection)
        {
            if (_sfcMaster == null)
            {
                return;
            }

            // The reply string is logged as it is and then compared with "OK!" below.
            string status = await _sfcMaster.SetWorkStatus(selection);

            Message += Environment.NewLine;
            Message += "Set " + selection + "work status " + status;

            if (status == "OK!")
            {
                if (selection == "factory")
                {
                    WorkStatus = "Factory work status!";
                }
                else
                {
                    WorkStatus = "User work status!";
                    PowerOffTime = 60;
                    // Awaited, so the power-off write completes and is logged before the command
                    // finishes.
                    await SetSysPowerOffTime();
                }
            }
        }
        /// <summary>
        /// Stores the device reply as it is in WorkStatus, so the displayed status is whatever
        /// string the master returned, including any failure text.
        /// </summary>
        public async Task GetWorkStatus()
        {
            if (_sfcMaster == null)
            {
                return;
            }

            string status = await _sfcMaster.GetWorkStatus();

            WorkStatus = status;
            Message += Environment.NewLine;
            Message += "Work status: " + status;
        }

        /// <summary>
        /// The master signals failure with the literal "failed", and that value also stays in
        /// Language. Any other string counts as success. This method has no null check on
        /// _sfcMaster.
        /// </summary>
        public async Task<bool> GetLanguage()
        {
            Language = await _sfcMaster.GetLanguage();
            if (Language == "failed")
            {
                Message += Environment.NewLine;
                Message += "Get language status failed";
                return false;
            }

            Message += Environment.NewLine;
            Message += "Get language status success";
            Message += Environment.NewLine;
            Message += "Language: " + Language;

            return true;
        }
        /// <summary>
        /// Returns the master's result. On success the log warns that the device will reboot, and
        /// the language is not read back afterwards.
        /// </summary>
        public async Task<bool> SetLanguageEnglish()
        {
            bool success = await _sfcMaster.SetLanguageEnglish();
            if (success)
            {
                Message += Environment.NewLine;
                Message += "Set language English success";
                Message += Environment.NewLine;
                Message += "Device will reboot!";

            }
            else
            {
                Message += Environment.NewLine;
                Message += "Set language English failed";
            }

            return success;
        }
        /// <summary>
        /// Same flow as SetLanguageEnglish: the result is returned, and on success a reboot warning
        /// is logged with no read-back.
        /// </summary>
        public async Task<bool> SetLanguageChinese()
        {
            bool success = await _sfcMaster.SetLanguageChinese();
            if (success)
            {
                Message += Environment.NewLine;
                Message += "Set language Chinese success";
                Message += Environment.NewLine;
                Message += "Device will reboot!";

            }
            else
            {
                Message += Environment.NewLine;
                Message += "Set language Chinese failed";
            }

            return success;
        }
        /// <summary>
        /// The hand-written setters follow one pattern. Strings compare ordinally, numbers with ==,
        /// and commands and lists with object.Equals. An equal value returns before assignment, so
        /// no change notification is raised.
        /// </summary>
        public string Language
        {
            get { return _language; }
            set
            {
                if (string.Equals(_language, value, StringComparison.Ordinal))
                {
                    return;
                }

                _language = value;
                RaisePropertyChanged(nameof(Language));
            }
        }
        /// <summary>
        /// Assigned once in the constructor. Because the setter compares references, assigning the
        /// same instance again raises nothing.
        /// </summary>
        public ReactiveCommand ReadLanguageCommand
        {
            get { return _readLanguageCommand; }
            set
            {
                if (Equals(_readLanguageCommand, value))
                {
                    return;
                }

                _readLanguageCommand = value;
                RaisePropertyChanged(nameof(ReadLanguageCommand));
            }
        }
        public ReactiveCommand SetEnglishCommand
        {
            get { return _setEnglishCommand; }
            set
            {
                if (Equals(_setEnglishCommand, value))
                {
                    return;
                }

                _setEnglishCommand = value;
                RaisePropertyChanged(nameof(SetEnglishCommand));
            }
        }
        public ReactiveCommand SetChineseCommand
        {
            get { return _setChineseCommand; }
            set
            {
                if (Equals(_setChineseCommand, value))
                {
                    return;
                }

                _setChineseCommand = value;
                RaisePropertyChanged(nameof(SetChineseCommand));
            }
        }


        /// <summary>
        /// Success is recognized only by the exact reply "success". On success it re-reads work
        /// status, system, conductivity, temperature and pH/ORP parameters in that order.
        /// Colorimetry and the second conductivity block are not re-read, so their displayed values
        /// stay as they were until they are read again.
        /// </summary>
        public async Task SetFactoryDefault()
        {

            string success = await _sfcMaster.ParamLoadFactoryDefault();

            Message += Environment.NewLine;
            Message += "Factory Default " + success + "!";
            // Each re-read below runs even if an earlier one fails, because their results are not
            // checked here.
            if (success == "success")
            {
                await GetWorkStatus();
                await GetSystemParameters();
                await GetCondParameters();
                await GetTemperatureParameters();
                await GetpHORPParameters();
            }
        }

        /// <summary>
        /// Sends the current SysDeviceName. The property is not read back, so the display keeps the
        /// edited text whether or not the write succeeded.
        /// </summary>
        public async Task<bool> SetSystemDeviceName()
        {
            bool success = await _sfcMaster.SysSetDeviceName(SysDeviceName);
            if (success)
            {
                Message += Environment.NewLine;
                Message += "Set device name success!";
                return true;
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Set device name failed!";
                return false;
            }
        }
        /// <summary>
        /// Sends the current SysSerial and only logs the outcome. The serial is not read back
        /// afterwards.
        /// </summary>
        public async Task SetSystemSerial()
        {
            bool success = await _sfcMaster.SysSetSerial(SysSerial);
            if (success)
            {
                Message += Environment.NewLine;
                Message += "Set serial success!";
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Set serial failed!";
            }
        }
        /// <summary>
        /// Sends SysHardVersion as edited. The bool result lets SysSetHardVersionCommand report the
        /// outcome to its subscribers.
        /// </summary>
        public async Task<bool> SetSystemHardversion()
        {
            bool success = await _sfcMaster.SysSetHardversion(SysHardVersion);
            if (success)
            {
                Message += Environment.NewLine;
                Message += "Set hardversion success!";
                return true;
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Set hardversion failed!";
                return false;
            }
        }
        /// <summary>
        /// Sends ScreenOffTime, and the master's reply text is placed into the log line unchanged.
        /// </summary>
        public async Task SetSysScreenOffTime()
        {
            string result = await _sfcMaster.SetScreenOffTimeAsync(ScreenOffTime);

            Message += Environment.NewLine;
            Message += $"Set screen off time {result}!";
        }

        /// <summary>
        /// Sends PowerOffTime. This is also the path SetWorkStatus uses after forcing the value to
        /// 60 for user status.
        /// </summary>
        public async Task SetSysPowerOffTime()
        {
            string result = await _sfcMaster.SetPowerOffTimeAsync(PowerOffTime);

            Message += Environment.NewLine;
            Message += $"Set power off time {result}!";
        }

        /// <summary>
        /// Sends the product number and, on success, re-reads system parameters. That read-back
        /// updates SysProductNumber and the base ProductId from the device.
        /// </summary>
        public async Task<bool> SetPNNumber(uint PN)
        {
            bool success = await _sfcMaster.SysSetProductNumber(PN);

            if (success)
            {
                Message += Environment.NewLine;
                Message += "Set PN success!";

                // The re-read also refreshes the power-off and screen-off times and overwrites any
                // unsaved edits to the other system fields.
                await GetSystemParameters();
                return true;
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Set PN failed!";
                return false;
            }
        }
        /// <summary>
        /// Returns true once the system block has been read, even if the power-off or screen-off
        /// reads that follow fail. Those later reads only add log lines and update their own
        /// properties.
        /// </summary>
        public async Task<bool> GetSystemParameters()
        {
            if (_sfcMaster == null)
            {
                return false;
            }

            bool rc = false;
            int index;

            // A null block means the read failed. All properties then keep their previous values,
            // and false is returned.
            SysParameter param = await _sfcMaster.GetSystemParametersAsync();
            if (param == null)
            {
                Message += Environment.NewLine;
                Message += "Read system parameter failed!";
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Read system parameter success!";

                SysRunStatus = (ushort)(param.RunStatus);
                SysCommStatus = (ushort)(param.CommStatus);
                SysCalibStatus = (ushort)(param.CalibStatus);
                SysConfigStatus = (ushort)(param.ConfigStatus);

                SysProductNumber = (uint)(param.ProductNumber);
             
                // Casts the device's product number to the base view model's ProductId.
                // ReadLogFile passes ProductId.IsSP700B() into every record read, so logs should
                // be read only after this has run.
                ProductId = (ProductId)SysProductNumber;
               
                // Name, serial and versions arrive as fixed-length char arrays, and each is cut at
                // its first NUL. Example: 'A','B','\0','\0' becomes "AB". An array with no NUL is
                // kept whole.
                SysDeviceName = new string(param.DeviceName);
                index = SysDeviceName.IndexOf('\0');
                if (index != -1)
                    SysDeviceName = SysDeviceName.Substring(0, index);

                SysSerial = new string(param.Serial);
                index = SysSerial.IndexOf('\0');
                if (index != -1)
                    SysSerial = SysSerial.Substring(0, index);

                SysHardVersion = new string(param.HardVersion);
                index = SysHardVersion.IndexOf('\0');
                if (index != -1)
                    SysHardVersion = SysHardVersion.Substring(0, index);

                SysSoftVersion = new string(param.SoftVersion);
                index = SysSoftVersion.IndexOf('\0');
                if (index != -1)
                    SysSoftVersion = SysSoftVersion.Substring(0, index);

                SysIsBrarelia = ((ushort)(param.IsBrarelia));

                // Copies as many reserved words as the device block holds into the seven slots of
                // SysRsv.
                for (int i = 0; i < param.Rsv.Length; i++)
                {
                    SysRsv[i] = (ushort)(param.Rsv[i]);
                }

                // Success is decided here, before the time reads.
                rc = true;

                ushort time1;
                time1 = await _sfcMaster.GetPowerOffTimeAsync();
                // A zero time is treated as a failed read and leaves PowerOffTime unchanged. The
                // screen-off time is read only after the power-off read succeeded, and a zero
                // screen-off value is neither stored nor logged.
                if (time1 != 0)
                {
                    PowerOffTime = time1;

                    Message += Environment.NewLine;
                    Message += "Read power off time success!";

                    time1 = await _sfcMaster.GetScreenOffTimeAsync();
                    if (time1 != 0)
                    {
                        ScreenOffTime = time1;

                        Message += Environment.NewLine;
                        Message += "Read screen off time success!";

                        time1 = await _sfcMaster.GetScreenOffTimeAsync();
                    }
                }
                else
                {
                    Message += Environment.NewLine;
                    Message += "Read power off time failed!";
                }
            }

            return rc;
        }

        /// <summary>
        /// Copies the first conductivity block into the bound properties. When the read yields
        /// null, it returns false and leaves every property unchanged.
        /// </summary>
        public async Task<bool> GetCondParameters()
        {
            if (_sfcMaster == null)
            {
                return false;
            }

            bool rc = false;

            SP600ConductivityParameter pa = await _sfcMaster.SP600GetCondParameters();
            if (pa == null)
            {
                Message += Environment.NewLine;
                Message += "Read conductivity parameter failed!";
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Read conductivity parameter success!";

                CondRg0 = pa.Rg[0];
                CondRg1 = pa.Rg[1];
                CondRg2 = pa.Rg[2];
                CondRg3 = pa.Rg[3];
                CondSampleRx0 = pa.SampleRX[0];
                CondSampleRx1 = pa.SampleRX[1];
                CondSampleRx2 = pa.SampleRX[2];
                CondSampleRx3 = pa.SampleRX[3];
                CondTempCp = pa.TempCp;
                CondCondK = pa.CondK;
                CondIntercept = pa.Intercept;
                CondPowFactor = pa.PowFactor;
                CondRmeasure = pa.Rmeasure;
                // The device stores Form counting from 1, while CondForm counts from 0 for the
                // view. SetCondParameters and SP600ParameterSave add the 1 back. Example: device
                // Form 2 gives CondForm 1, which the save labels "TDS". A device value of 0 is
                // mapped to 0 here rather than wrapping.
                if (pa.Form > 0)
                {
                    CondForm = (ushort)(pa.Form - 1);
                }
                else
                {
                    CondForm = 0;
                }
                CondTdsFactor = pa.TdsFactor;
                CondSolution = pa.CondSolution;
                CondUserDefineCond = pa.UserDefineCond;
                CondEndingPointLimit = pa.CondEndingPointLimit;
                CondEndingPointAbsLimit = pa.CondEndingPointAbsLimit;
                CondEndingPointLimitSolution = pa.CondEndingPointLimitSolution;
                CondEndingPointAbsLimitSolution = pa.CondEndingPointAbsLimitSolution;

                // Keeps the whole enable word but exposes only bit 0, as EnableTdsBit. The other
                // bits are carried unchanged into the next write.
                CondEnableBits = pa.EnableBits;
                if ((CondEnableBits & 0x01) != 0)
                {
                    EnableTdsBit = true;
                }
                else
                {
                    EnableTdsBit = false;
                }

                CondRsv = pa.Rsv;

                rc = true;
            }

            return rc;
        }
        /// <summary>
        /// Builds a fresh parameter object from the properties. Fields never read from the device
        /// are therefore written as their current property values, which are 0 on a fresh instance.
        /// This method has no null check on _sfcMaster.
        /// </summary>
        public async Task SetCondParameters()
        {
            SP600ConductivityParameter pa = new SP600ConductivityParameter();

            pa.Rg[0] = CondRg0;
            pa.Rg[1] = CondRg1;
            pa.Rg[2] = CondRg2;
            pa.Rg[3] = CondRg3;
            pa.SampleRX[0] = CondSampleRx0;
            pa.SampleRX[1] = CondSampleRx1;
            pa.SampleRX[2] = CondSampleRx2;
            pa.SampleRX[3] = CondSampleRx3;
            pa.TempCp = CondTempCp;
            pa.CondK = CondCondK;
            pa.Intercept = CondIntercept;
            pa.PowFactor = CondPowFactor;
            pa.Rmeasure = CondRmeasure;
            // Converts the zero-based view index back to the device's numbering from 1, mirroring
            // the subtraction in GetCondParameters.
            pa.Form = (ushort)(CondForm + 1);
            pa.TdsFactor = CondTdsFactor;
            pa.CondSolution = CondSolution;
            pa.UserDefineCond = CondUserDefineCond;
            pa.CondEndingPointLimit = CondEndingPointLimit;
            pa.CondEndingPointLimitSolution = CondEndingPointLimitSolution;
            pa.CondEndingPointAbsLimit = CondEndingPointAbsLimit;
            pa.CondEndingPointAbsLimitSolution = CondEndingPointAbsLimitSolution;

            // Updates only bit 0 of the last-read enable word. Example: CondEnableBits 0x0006
            // becomes 0x0007 when EnableTdsBit is true and stays 0x0006 when it is false.
            if (EnableTdsBit)
            {
                CondEnableBits = (ushort)((int)CondEnableBits | (int)(1 << 0));
            }
            else
            {
                CondEnableBits = (ushort)((int)CondEnableBits & ~(int)(1 << 0));
            }
            pa.EnableBits = CondEnableBits;
            pa.Rsv = CondRsv;

            // The result only selects the log line. The properties are not read back from the
            // device.
            if (await _sfcMaster.SP600SetCondParameter(pa))
            {
                Message += Environment.NewLine;
                Message += "Write conductivity parameters success!";
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Write conductivity parameters failed!";
            }
        }

        /// <summary>
        /// Sends CondCalibSolution, which OnLoaded initialises and the view can edit. Only the
        /// outcome is logged.
        /// </summary>
        public async Task SetCalCondSolution()
        {
            if(await _sfcMaster.SetCondCalSolution(CondCalibSolution))
            {
                Message += Environment.NewLine;
                Message += "Set conductivity calibrate solution success!";
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Set conductivity calibrate solution failed!";
            }
        }
        /// <summary>
        /// The reply's first word is a request status and the second a calibration result code.
        /// Only both being zero counts as success, and success triggers a re-read of the
        /// conductivity block to show the updated values. A nonzero result code is logged as a
        /// number, and a null reply is logged as a plain failure.
        /// </summary>
        public async Task CalibrateConductivity()
        {
            ushort[] rsp = await _sfcMaster.CalibrateCond();
            if (rsp != null)
            {
                if (rsp[0] != 0)
                {
                    Message += Environment.NewLine;
                    Message += "Calibrate conductivity failed!";
                }
                else
                {
                    // Reached only when the request itself succeeded. A result code of 0 means
                    // calibration passed, and anything else is reported with its number.
                    if (rsp[1] == 0)
                    {
                        Message += Environment.NewLine;
                        Message += "Calibrate conductivity success!";
                        await GetCondParameters();
                    }
                    else
                    {
                        Message += Environment.NewLine;
                        Message += "Calibrate conductivity failed!";

                        Message += Environment.NewLine;
                        Message += "Failed error code: " + rsp[1].ToString();
                    }
                }
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Calibrate conductivity failed!";
            }
        }
        /// <summary>
        /// Reports the reading through CondMeasureValue and the log, and returns true only on
        /// success. The float is built from the two registers after the status word, passed to
        /// GetSingle as buf[2] and then buf[1].
        /// </summary>
        public async Task<bool> MeasureConductivity()
        {
            ushort[] buf = await _sfcMaster.MeasureCond();

            // Set before the reply is checked, so every failure path leaves -1.
            CondMeasureValue = -1;
            if (buf != null)
            {
                if (buf[0] != 0)
                {
                    Message += Environment.NewLine;
                    Message += "Measure conductivity failed!";
                }
                else
                {
                    if (buf[0] == 0)
                    {
                        Message += Environment.NewLine;
                        Message += "Measure conductivity success!";
                        // buf[0] is the status word. The value occupies buf[1] and buf[2], passed
                        // in reverse order.
                        float measureValue = ModbusUtility.GetSingle(buf[2], buf[1]);
                        CondMeasureValue = measureValue;
                        Message += Environment.NewLine;
                        Message += "Conductivity Value: " + measureValue;
                        return true;
                    }
                    else
                    {
                        Message += Environment.NewLine;
                        Message += "Measure conductivity failed!";
                    }
                }
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Measure conductivity failed!";
            }
            return false;
        }
        /// <summary>
        /// Logs the stored test values as numbered lines under the main unit's serial. Each value
        /// spans two registers, read as pairs (0,1), (2,3) and so on, and each pair is passed to
        /// GetSingle with the odd register first.
        /// </summary>
        public async Task GetCondTestData()
        {
            Message += Environment.NewLine;
            Message += "Start to read cond data!";

            ushort[] buf = await _sfcMaster.GetCondTestData();
            if (buf != null)
            {
                Message += Environment.NewLine;
                Message += "Read cond data success!";

                Message += Environment.NewLine;
                Message += "SN:\t" + SysSerial;

                float value;
                // An odd final register is ignored, because the count is buf.Length / 2. Example:
                // five registers produce two lines, numbered 1 and 2, in uS.
                for (int i = 0; i < (buf.Length / 2); i++)
                {
                    value = ModbusUtility.GetSingle(buf[i * 2 + 1], buf[i * 2]);

                    Message += Environment.NewLine;
                    Message += ((i + 1).ToString() + "\t" + value.ToString() + "\tuS");
                }
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Read cond data failed!";
            }

        }
        /// <summary>
        /// Thin wrappers that fix the index at 0 to 3 for CondCalRp, so that each index can back
        /// its own parameterless command.
        /// </summary>
        public async Task<bool> CondCalRp0()
        {
            return await CondCalRp(0);
        }
        public async Task<bool> CondCalRp1()
        {
            return await CondCalRp(1);
        }
        public async Task<bool> CondCalRp2()
        {
            return await CondCalRp(2);
        }
        public async Task<bool> CondCalRp3()
        {
            return await CondCalRp(3);
        }

        /// <summary>
        /// Reads the second conductivity block: four Rs values, four Rp values and four
        /// compensation factors. OnLoaded calls it last, with no gating.
        /// </summary>
        public async Task<bool> GetCondParameters2()
        {
            if (_sfcMaster == null)
            {
                return false;
            }

            bool rc = false;

            SP600ConductivityParameter2 pa = await _sfcMaster.SP600GetCondParameters2();
            if (pa == null)
            {
                Message += Environment.NewLine;
                Message += "Read conductivity parameter2 failed!";
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Read conductivity parameter2 success!";

                CondRs0 = pa.Rs[0];
                CondRs1 = pa.Rs[1];
                CondRs2 = pa.Rs[2];
                CondRs3 = pa.Rs[3];
                CondRp0 = pa.Rp[0];
                CondRp1 = pa.Rp[1];
                CondRp2 = pa.Rp[2];
                CondRp3 = pa.Rp[3];
                CondVolCompFactor0 = pa.VolCompFactor[0];
                CondVolCompFactor1 = pa.VolCompFactor[1];
                CondVolCompFactor2 = pa.VolCompFactor[2];
                CondVolCompFactor3 = pa.VolCompFactor[3];

                rc = true;
            }

            return rc;
        }
        /// <summary>
        /// Writes all twelve values from the properties in one request. Read the block first, or
        /// entries that were never read go out as 0.
        /// </summary>
        public async Task<bool> SetCondParameters2()
        {
            SP600ConductivityParameter2 pa = new SP600ConductivityParameter2();

            pa.Rs[0] = CondRs0;
            pa.Rs[1] = CondRs1;
            pa.Rs[2] = CondRs2;
            pa.Rs[3] = CondRs3;
            pa.Rp[0] = CondRp0;
            pa.Rp[1] = CondRp1;
            pa.Rp[2] = CondRp2;
            pa.Rp[3] = CondRp3;
            pa.VolCompFactor[0] = CondVolCompFactor0;
            pa.VolCompFactor[1] = CondVolCompFactor1;
            pa.VolCompFactor[2] = CondVolCompFactor2;
            pa.VolCompFactor[3] = CondVolCompFactor3;

            if (await _sfcMaster.SP600SetCondParameter2(pa))
            {
                Message += Environment.NewLine;
                Message += "Write conductivity parameters2 success!";

                return true;
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Write conductivity parameters2 failed!";
                return false;
            }
        }

        /// <summary>
        /// On a failed read it returns false and leaves every temperature property untouched.
        /// </summary>
        public async Task<bool> GetTemperatureParameters()
        {
            if (_sfcMaster == null)
            {
                return false;
            }

            SP700TemperatureParameter pa = await _sfcMaster.GetTemperatureParameters();
            if (pa == null)
            {
                Message += Environment.NewLine;
                Message += "Read temperature parameter failed!";
                return false;
            }

            Message += Environment.NewLine;
            Message += "Read temperature parameter success!";

            TemperatureTempK = pa.TempK;
            TemperatureTempB = pa.TempB;
            TemperatureRx = pa.TempRx;
            TemperatureR0 = pa.R0;
            TemperatureRtda = pa.RtdA;
            // The device's Unit counts from 1 and TemperatureUnit counts from 0.
            // SetTemperatureParameters adds the 1 back. Example: device Unit 2 is shown as 1.
            TemperatureUnit = (ushort)(pa.Unit - 1);
            
            TemperatureFactor = pa.Factor;

            // Copies sixteen reserved bytes, the fixed length of TemperatureRsv, from the block.
            for (int i = 0; i < TemperatureRsv.Length; i++)
            {
                TemperatureRsv[i] = pa.Rsv[i];
            }

            return true;
        }
        /// <summary>
        /// Builds the block from the properties and from the reserved bytes last read. The master's
        /// reply text is logged as it is.
        /// </summary>
        public async Task SetTemperatureParameters()
        {
            SP700TemperatureParameter pa = new SP700TemperatureParameter();

            pa.TempK = TemperatureTempK;
            pa.TempB = TemperatureTempB;
            pa.TempRx = TemperatureRx;
            pa.R0 = TemperatureR0;
            pa.RtdA = TemperatureRtda;
            pa.Unit = (ushort)(TemperatureUnit + 1);
            pa.Factor = TemperatureFactor;
            // The loop is bounded by the block's own reserved length and is filled from the
            // 16-byte TemperatureRsv.
            for (int i = 0; i < pa.Rsv.Length; i++)
            {
                pa.Rsv[i] = TemperatureRsv[i];
            }

            // A string reply rather than a bool, so no outcome is tested here. The text itself
            // tells the user what happened.
            string ret = await _sfcMaster.SetTemperatureParameter(pa);

            Message += Environment.NewLine;
            Message += "Write temperature parameters " + ret;
        }
        /// <summary>
        /// Reads a live resistance and temperature pair. Parameter "1" stores the resistance as
        /// TemperatureCalR0, "2" stores it as TemperatureCalR1, and any other number only logs it.
        /// int.Parse runs before the null check, so a non-numeric parameter throws FormatException.
        /// </summary>
        public async Task ReadTemperature(string r)
        {
            int sel = int.Parse(r);

            if (_sfcMaster == null)
            {
                return;
            }

            float[] pa = await _sfcMaster.ReadTemperature();
            if (pa == null)
            {
                Message += Environment.NewLine;
                Message += "Read temperature failed!";
                return;
            }

            Message += Environment.NewLine;
            Message += "Read temperature success!";

            // These two stored readings are the inputs TemperatureCaculate needs, so both
            // selections should be run before calculating.
            if (sel == 1)
            {
                TemperatureCalR0 = pa[0];
            }
            else if (sel == 2)
            {
                TemperatureCalR1 = pa[0];
            }

            double t;

            // Applies the Fahrenheit-to-Celsius formula (F - 32) * 5/9, for the log only. Example:
            // 77 gives 25, within rounding.
            t = 0.555555555555 * (pa[1] - 32);

            Message += Environment.NewLine;
            Message += "R:" + pa[0].ToString() + "\tT:" + t.ToString();
        }
        /// <summary>
        /// Computes TemperatureCalRtda with CMin.resolve_Ra from the two calibration resistances,
        /// the entered T1 and a fixed Ra constant. Nothing is sent to the device.
        /// TemperatureCalResultWrite does that later.
        /// </summary>
        public void TemperatureCaculate()
        {
            double R0, R1, T1;
            // Passed unchanged on every calculation. It does not depend on any reading.
            double Ra = -0.00000058019;

            R0 = (double)TemperatureCalR0;
            R1 = (double)TemperatureCalR1;
            T1 = (double)TemperatureCalT1;
            // A zero R0 means ReadTemperature("1") has not stored a reading. The calculation is
            // then skipped without a log line, and TemperatureCalRtda keeps its old value.
            if (R0 != 0)
            {
                CMin min = new CMin();

                double t = min.resolve_Ra(R0, R1, T1, Ra);
                TemperatureCalRtda = (float)t;

                Message += Environment.NewLine;
                Message += "R0:" + TemperatureCalR0.ToString() + "\tRtda:" + t.ToString();
            }
        }
        /// <summary>
        /// Reads the block first, so every other field in the write carries the device's current
        /// values. It then replaces only R0 and Rtda with the calibration results, writes, and
        /// reads again so the properties show what the device now holds. If the first read fails,
        /// nothing is written.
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
        /// Appends one calibration record through the base helper CsvTemperatureCalAddOne, which
        /// reports failure as false. R0 and Rtda come from TemperatureR0 and TemperatureRtda, which
        /// hold the device values after TemperatureCalResultWrite. R1 comes from the calibration
        /// input.
        /// </summary>
        public void TemperatureSaveInfo()
        {
            CsvTemperatureCal t = new CsvTemperatureCal();

            // PN and SN come from the last system read, so the save records whichever unit was
            // read most recently.
            t.PN = SysProductNumber;
            t.SN = SysSerial;
            t.MAC = _sfcMaster.macAddress;
            t.R0 = TemperatureR0;
            t.R1 = TemperatureCalR1;
            t.Rtda = TemperatureRtda;
            // Local time in the format yyyy-MM-dd HH:mm:ss.
            t.time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            if (!CsvTemperatureCalAddOne(t))
            {
                Message += Environment.NewLine;
                Message += "Temperature info save failed!";
                return;
            }

            Message += Environment.NewLine;
            Message += "Temperature info save success!";
        }

        /// <summary>
        /// Reads the pH/ORP block's serial, bonded MAC and stable limit. For firmware newer than
        /// v1.0r268, judged by SysSoftVersion, the MAC is read separately and replaces the block's
        /// value, and the method succeeds only if that read does. Older or equal firmware succeeds
        /// on the block alone. Example: "v1.0r269" triggers the extra read, "v1.0r268" does not.
        /// </summary>
        public async Task<bool> GetpHORPParameters()
        {
            if (_sfcMaster == null)
            {
                return false;
            }

            bool rc = false;

            SP710pHORPParameter pa = await _sfcMaster.Get710pHORPParameters();
            if (pa == null)
            {
                Message += Environment.NewLine;
                Message += "Read pH/ORP parameter failed!";
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Read pH/ORP parameter success!";

                pHORPSerial = ModbusUtility.ConvertCharToString(pa.Serail);
                WirelessBaundMac = ModbusUtility.ConvertCharToString(pa.BaundMac);
                pHStableLimit = pa.StableLimitmV;

                // CompareVersions must return strictly greater. A null SysSoftVersion, as before
                // any system read, counts as older and skips the extra read.
                if (CompareVersions(SysSoftVersion, "v1.0r268") > 0)
                {
                    ushort[] buf = await _sfcMaster.GetSp710BondMac();
                    if (buf != null)
                    {
                        // The reply registers are turned into bytes, and the first 16 become
                        // characters for ConvertCharToString.
                        byte[] buf1 = ModbusUtility.GetAsciiBytes(buf, 0, 8);
                        char[] tmp = new char[16];
                        for (int i = 0; i < tmp.Length; i++)
                        {
                            tmp[i] = (char)buf1[i];
                        }

                        WirelessBaundMac = ModbusUtility.ConvertCharToString(tmp);

                        Message += Environment.NewLine;
                        Message += "Read Bond MAC success!";

                        rc = true;
                    }
                    else
                    {
                        Message += Environment.NewLine;
                        Message += "Read Bond MAC failed!";
                    }
                }
                else
                {
                    rc = true;
                }
            }

            return rc;
        }
        /// <summary>
        /// Maps the selection to a fixed module product number. "2" and "3" each have their own
        /// value, and every other number, including "1", falls back to the default. On success the
        /// pH/ORP block is re-read. A non-numeric selection throws from int.Parse.
        /// </summary>
        public async Task SetpHOrpModulePN(string selection)
        {
            int sel = int.Parse(selection);

            if (sel == 2)
            {
                pHORModelPN = 50309;
            }
            else if (sel == 3)
            {
                pHORModelPN = 50312;
            }
            else
            {
                pHORModelPN = 50303;
            }

            // The chosen number is stored in pHORModelPN before the write, so the property shows
            // it even if the write fails.
            if(await _sfcMaster.SetpHORPModelPN(pHORModelPN))
            {
                Message += Environment.NewLine;
                Message += "Write pH/ORP module PN success!";
                await GetpHORPParameters();
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Write pH/ORP module PN failed!";
            }
        }
        /// <summary>
        /// Writes only the stable limit. The serial and MAC shown alongside it are not written by
        /// this method.
        /// </summary>
        public async Task SetpHORPParameters()
        {
            if (await _sfcMaster.SetpHStableLimit(pHStableLimit))
            {
                Message += Environment.NewLine;
                Message += "Set pH StableLimit mV success!";
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Set pH StableLimit mV failed!";
            }
        }
        /// <summary>
        /// Logs the restore outcome and then re-reads the block regardless, so the display matches
        /// the device in either case.
        /// </summary>
        public async Task RestorepHORPParameters()
        {
            if (await _sfcMaster.RestorepHORPModelParameters())
            {
                Message += Environment.NewLine;
                Message += "Restore pH/ORP Model parameters success!";

            }
            else
            {
                Message += Environment.NewLine;
                Message += "Restore pH/ORP Model parameters failed!";
            }

            // Outside both branches on purpose, so a failed restore still refreshes the view.
            await GetpHORPParameters();
        }
        /// <summary>
        /// Uses the same register-pair layout as GetCondTestData, logged in mV under the pH/ORP
        /// serial.
        /// </summary>
        public async Task GetpHTestData()
        {
            Message += Environment.NewLine;
            Message += "Start to read pH data!";

            ushort[] buf = await _sfcMaster.GetpHORPTestData();
            if (buf != null)
            {
                Message += Environment.NewLine;
                Message += "Read pH data success!";

                Message += Environment.NewLine;
                Message += "SN:\t" + pHORPSerial;

                float value;
                for (int i = 0; i < (buf.Length / 2); i++)
                {
                    value = ModbusUtility.GetSingle(buf[i * 2 + 1], buf[i * 2]);

                    Message += Environment.NewLine;
                    Message += ((i + 1).ToString() + "\t" + value.ToString() + "\tmV");
                }
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Read pH data failed!";
            }
        }
        /// <summary>
        /// Sends the chosen buffer value first and stops if that fails, then calibrates. The reply
        /// holds a request status and a result code in which 0 means success, 1 means the solution
        /// is too high and 2 too low. Any other nonzero code logs only the generic failure.
        /// </summary>
        public async Task CalibratepH(string pHSolution)
        {
            // int.Parse followed by a narrowing cast to ushort. Example: "7" becomes 7.
            ushort pH = (ushort)int.Parse(pHSolution);

            // The solution must be accepted first. A rejected value ends the method before any
            // calibration request is sent.
            if (!await _sfcMaster.SetpHCalSolution(pH))
            {
                Message += Environment.NewLine;
                Message += "Set pH calibrate solution failed!";
                return;
            }

            ushort[] buf = await _sfcMaster.CalibratepH();
            if (buf == null)
            {
                Message += Environment.NewLine;
                Message += "Calibrate pH failed!";
                return;
            }

            if (buf[0] != 0)
            {
                Message += Environment.NewLine;
                Message += "Calibrate pH failed!";
                return;
            }

            // Reached only when the request status was 0. The result code then decides the
            // outcome.
            if (buf[1] != 0)
            {
                Message += Environment.NewLine;
                Message += "Calibrate pH failed!";
                if (buf[1] == 1)
                {
                    Message += Environment.NewLine;
                    Message += "pH solution too high!";
                }
                else if (buf[1] == 2)
                {
                    Message += Environment.NewLine;
                    Message += "pH solution too low!";
                }
                return;
            }

            Message += Environment.NewLine;
            Message += "Calibrate pH " + pH.ToString() + " success!";
        }
        /// <summary>
        /// A status word followed by a float in the next two registers, passed as buf[2] and then
        /// buf[1]. The value is only logged, not stored.
        /// </summary>
        public async Task MeasurepH()
        {
            ushort[] buf = await _sfcMaster.MeasurepH();
            if (buf == null)
            {
                Message += Environment.NewLine;
                Message += "Measure pH failed!";
                return;
            }

            if (buf[0] != 0)
            {
                Message += Environment.NewLine;
                Message += "Measure pH failed!";
                return;
            }
            // Same word order as the conductivity and ORP measurements.
            float value = ModbusUtility.GetSingle(buf[2], buf[1]);

            Message += Environment.NewLine;
            Message += "Measure pH success!";

            Message += Environment.NewLine;
            Message += "pH vaule: " + value.ToString();
        }
        /// <summary>
        /// Sends OrpCalibSolution, which OnLoaded initialises and the view can edit.
        /// </summary>
        public async Task SetOrpCalibSolution()
        {
            if (await _sfcMaster.SetOrpCalSolution(OrpCalibSolution))
            {
                Message += Environment.NewLine;
                Message += "Set orp calib solution success!";
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Set orp calib solution failed!";
            }
        }
        /// <summary>
        /// Unlike pH calibration, the ORP result code signals success with 1. Codes 2 and 3 log
        /// "too high" and "too low", and any other value logs only the failure.
        /// </summary>
        public async Task CalibrateOrp()
        {
            ushort[] buf = await _sfcMaster.CalibrateOrp();
            if (buf == null)
            {
                Message += Environment.NewLine;
                Message += "Calibrate orp failed!";
                return;
            }

            if (buf[0] != 0)
            {
                Message += Environment.NewLine;
                Message += "Calibrate orp failed!";
                return;
            }

            // Checked only after buf[0] reported a successful request.
            if (buf[1] == 1)
            {
                Message += Environment.NewLine;
                Message += "Calibrate orp succes!";
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Calibrate orp failed!";
                if (buf[1] == 2)
                {
                    Message += Environment.NewLine;
                    Message += "orp solution too high!";
                }
                else if (buf[1] == 3)
                {
                    Message += Environment.NewLine;
                    Message += "orp solution too low!";
                }
            }
        }
        /// <summary>
        /// Same layout as MeasurepH: status, then a float passed as buf[2] and then buf[1], logged
        /// in mV.
        /// </summary>
        public async Task MeasureOrp()
        {
            ushort[] buf = await _sfcMaster.MeasureOrp();
            if (buf == null)
            {
                Message += Environment.NewLine;
                Message += "Measure orp failed!";
                return;
            }

            if (buf[0] != 0)
            {
                Message += Environment.NewLine;
                Message += "Measure orp failed!";
                return;
            }

            Message += Environment.NewLine;
            Message += "Measure orp success!";
            float value = ModbusUtility.GetSingle(buf[2], buf[1]);
            Message += Environment.NewLine;
            Message += "Orp value: " + value.ToString() + "mV";
        }

        /// <summary>
        /// Reads the module's own system block and applies the same NUL trimming as
        /// GetSystemParameters. It neither changes ProductId nor reads the power-off times. On a
        /// null reply it logs the shared "system parameter" failure text and returns false.
        /// </summary>
        public async Task<bool> pHModuleGetSystemParameters()
        {
            if (_sfcMaster == null)
            {
                return false;
            }

            SysParameter pa = await _sfcMaster.GetSp710pHORPModelSysParameters();
            if (pa == null)
            {
                Message += Environment.NewLine;
                Message += "Read system parameter failed!";
            }
            else
            {
                int i;

                Message += Environment.NewLine;
                Message += "Read system parameter success!";

                pHModuleSysRunStatus = (ushort)(pa.RunStatus);
                pHModuleSysCommStatus = (ushort)(pa.CommStatus);
                pHModuleSysCalibStatus = (ushort)(pa.CalibStatus);
                pHModuleSysConfigStatus = (ushort)(pa.ConfigStatus);
                // Unlike the main system read, this number is not cast into ProductId.
                pHModuleSysProductNumber = (uint)(pa.ProductNumber);

                pHModuleSysDeviceName = new string(pa.DeviceName);
                i = pHModuleSysDeviceName.IndexOf('\0');
                if (i != -1)
                    pHModuleSysDeviceName = pHModuleSysDeviceName.Substring(0, i);

                pHModuleSysSerial = new string(pa.Serial);
                i = pHModuleSysSerial.IndexOf('\0');
                if (i != -1)
                    pHModuleSysSerial = pHModuleSysSerial.Substring(0, i);

                pHModuleSysHardVersion = new string(pa.HardVersion);
                i = pHModuleSysHardVersion.IndexOf('\0');
                if (i != -1)
                    pHModuleSysHardVersion = pHModuleSysHardVersion.Substring(0, i);

                pHModuleSysSoftVersion = new string(pa.SoftVersion);
                i = pHModuleSysSoftVersion.IndexOf('\0');
                if (i != -1)
                    pHModuleSysSoftVersion = pHModuleSysSoftVersion.Substring(0, i);

                pHModuleSysIsBrarelia = ((ushort)(pa.IsBrarelia));

                for (i = 0; i < pa.Rsv.Length; i++)
                {
                    pHModuleSysRsv[i] = (ushort)(pa.Rsv[i]);
                }

                return true;
            }

            return false;
        }
        /// <summary>
        /// Copies the module's calibration, Bluetooth, battery and temperature-sensor fields, then
        /// reads the battery voltage separately. Only the first read decides the result.
        /// </summary>
        public async Task<bool> pHModuleGetParameters()
        {
            if (_sfcMaster == null)
            {
                return false;
            }

            SP700WirlesspHOrpModelParameter pa = await _sfcMaster.GetSp710pHORPModelParameters();
            if (pa == null)
            {
                Message += Environment.NewLine;
                Message += "Rread pH/ Orp parameters failed!";
                return false;
            }

            pHModuleTimeStamp = pa.TimeStamp;
            pHModulepHAcidSlope = pa.pHGainAcid;
            pHModulepHAcidIntercept = pa.pHInterceptAcid;
            pHModulepHBaseSlope = pa.pHGainBase;
            pHModulepHBaseIntercept = pa.pHInterceptBase;
            pHModuleOrpSlope = pa.orpSlope;
            pHModuleOrpSolution = pa.orpSolution;
            pHModulepH7CalibVoltage = pa.pH7CalibVoltage;
            pHModulepH4CalibVoltage = pa.pH4CalibVoltage;
            pHModulepH10CalibVoltage = pa.pH10CalibVoltage;
            pHModuleBTLEConfigFlag = pa.BTLEConfigFlag;
            pHModuleBatteryLowVoltage10 = pa.BatteryLowVoltage10;
            pHModuleTempRtdCurrent = pa.TempRtdCurrent;
            pHModuleTempR0 = pa.TempR0;
            pHModuleTempRtda = pa.TempRtda;
            pHModuleBTLEWorkMode = pa.BTLEWorkMode;
            pHModuleBatteryVoltage = pa.BatteryVoltage;
            pHModuleRunTimeSec = pa.RunTime;

            Message += Environment.NewLine;
            Message += "Rread pH/Orp parameters success!";

            // A failed battery read is logged, but pHModuleBattery keeps its previous value.
            float[] pa1 = await _sfcMaster.pHOrpModuleReadBattery();
            if (pa1 == null)
            {
                Message += Environment.NewLine;
                Message += "Rread pH/Orp battery failed!";
            }
            else
            {
                pHModuleBattery = pa1[0];

                Message += Environment.NewLine;
                Message += "Rread pH/Orp battery success!";
                Message += Environment.NewLine;
                Message += "pH Modue Battery: " + pHModuleBattery.ToString() + "V";
            }

            // Returns true even when the battery read failed.
            return true;
        }
        /// <summary>
        /// Reads the channel ranges, currents, current method and method count. This method has no
        /// null check on _sfcMaster.
        /// </summary>
        public async Task<bool> GetColorPara()
        {
            SP600ColorParameter pa = await _sfcMaster.SP600GetColorPara();
            if (pa == null)
            {
                Message += Environment.NewLine;
                Message += "Rread color parameters failed!";
                return false;
            }

            ColorCRangeT365Min = pa.CRangeT365Min;
            ColorCRangeT365Max = pa.CRangeT365Max;
            ColorCRangeS365Min = pa.CRangeS365Min;
            ColorCRangeS365Max = pa.CRangeS365Max;
            ColorCRangeT420Min = pa.CRangeT420Min;
            ColorCRangeT420Max = pa.CRangeT420Max;
            ColorCRangeS420Min = pa.CRangeS420Min;
            ColorCRangeS420Max = pa.CRangeS420Max;

            ColorcT365 = pa.cT365;
            ColorcS365 = pa.cS365;
            ColorcT420 = pa.cT420;
            ColorcS420 = pa.cS420;

            ColorCurMethodId = pa.CurMethodId;
            for (int i = 0; i < pa.Rsv.Length; i++)
            {
                ColorRsv[i] = pa.Rsv[i];
            }
            ColorMethodNum = pa.MethodNum;

            Message += Environment.NewLine;
            Message += "Rread color parameters success!";

            Message += Environment.NewLine;
            Message += "Color Number: " + ColorMethodNum.ToString();
            // With a count of 0 it returns true without touching ColorimetryMethodList, which then
            // keeps any earlier entries.
            if (ColorMethodNum <= 0)
            {
                return true;
            }

            // Otherwise the overall result is that of the method-list read.
            return await GetColorimetryMethod();
        }

        /// <summary>
        /// Reads the methods one at a time by zero-based index, keeping ColorMethod and
        /// ColorimetryMethodList aligned by position. A null reply ends the loop as a failure. An
        /// empty Name or Form ends it as a success. In both cases ColorMethodNum is reduced to the
        /// number of rows added. Example: a count of 5 with an empty name at index 3 lists three
        /// methods, sets ColorMethodNum to 3, and reports success.
        /// </summary>
        public async Task<bool> GetColorimetryMethod()
        {
            if (_sfcMaster == null)
            {
                return false;
            }

            ushort i = 0;
            ushort j = 0; 
            int flag = 1;
            bool rc = false;
            
            // Also covers direct calls such as the one from ColorCalResumeDefault when no methods
            // were listed.
            if (ColorMethodNum <= 0)
            {
                return false;
            }

            // Allocated for the full count, so it can end up longer than the list when the loop
            // stops early. The record at the stopping index is stored even when it is not listed.
            ColorMethod = new SP600ColorMethod[ColorMethodNum];

            Message += Environment.NewLine;
            Message += "Read colorimetry method...";

            // Cleared before the first read, so a failure partway through leaves only the methods
            // read so far.
            ColorimetryMethodList.Clear();

            i = 0;
            while (i < ColorMethodNum)
            {
                var rsp = await _sfcMaster.SP600GetColorMethod(i);
                if (rsp != null)
                {
                    ColorMethod[i] = rsp;

                    Sp600ColorMethodItem item = new Sp600ColorMethodItem();

                    // Index starts at 1 for display. The device index used for reads and writes is
                    // Index minus 1.
                    item.Index = (ushort)(i + 1 );
                    item.ID = ColorMethod[i].MethodId;
                    item.Name = ModbusUtility.ConvertCharToString(ColorMethod[i].Name);
                    // An empty name is treated as the end of the method table, not as an error.
                    if (item.Name.Length <= 0)
                    {
                        break;
                    }

                    item.Form = ModbusUtility.ConvertCharToString(ColorMethod[i].Form);
                    if (item.Form.Length <= 0)
                    {
                        break;
                    }
                    // AdChannel is shown as the text of the raw number.
                    item.AdChannel = ColorMethod[i].AdChannel.ToString();
                    item.TimeSec1 = ColorMethod[i].Time[0];
                    item.TimeSec2 = ColorMethod[i].Time[1];
                    item.TimeSec3 = ColorMethod[i].Time[2];
                    item.ZeroValue = ColorMethod[i].ZeroValue;
                    item.SampleValue = ColorMethod[i].SampleValue;
                    item.Max = ColorMethod[i].Max;
                    item.Slope = ColorMethod[i].Slope;
                    item.Intercept = ColorMethod[i].Intercept;
                    item.DefSlope = ColorMethod[i].DefSlope;
                    item.DefIntercept = ColorMethod[i].DefIntercept;
                    item.Absb = ColorMethod[i].Absb;
                    item.UnitId = ColorMethod[i].UnitId;

                    ColorimetryMethodList.Add(item);

                    flag = 1;
                    j++;
                }
                else
                {
                    // A null reply is the only case that makes the method report failure.
                    flag = 0;
                    break;
                }
                i++;
            }

            // Later reads, writes and the parameter save use this listed count rather than the
            // count the device reported.
            ColorMethodNum = j;
            if (flag == 0)
            {
                Message += Environment.NewLine;
                Message += "Read colorimetry default method failed!";
            }
            else
            {
                rc = true;
                Message += Environment.NewLine;
                Message += "Read colorimetry default method success!";
            }

            return rc;
        }
        /// <summary>
        /// Writes back each listed method at its list position, copying the editable fields from
        /// the list row into the matching ColorMethod record. MethodId, AdChannel, ZeroValue,
        /// SampleValue and Absb keep the values last read. It needs a prior GetColorimetryMethod,
        /// which fills ColorMethod with at least as many records as the list has rows.
        /// </summary>
        public async Task SetColorimetryMethod()
        {
            bool rc = false;
            int i;

            int num = ColorimetryMethodList.Count;
            // With no listed methods, nothing is sent and nothing is logged.
            if (num <= 0)
            {
                return;
            }

            Message += Environment.NewLine;
            Message += "Write colorimetry method...";

            for (i = 0; i < num; i++)
            {
                // Name and Form are re-encoded to the lengths of the arrays read from the device.
                ColorMethod[i].Name = ModbusUtility.ConvertStringToChar(ColorimetryMethodList[i].Name, ColorMethod[i].Name.Length);
                ColorMethod[i].Form = ModbusUtility.ConvertStringToChar(ColorimetryMethodList[i].Form, ColorMethod[i].Form.Length);
                ColorMethod[i].Time[0] = ColorimetryMethodList[i].TimeSec1;
                ColorMethod[i].Time[1] = ColorimetryMethodList[i].TimeSec2;
                ColorMethod[i].Time[2] = ColorimetryMethodList[i].TimeSec3;
                ColorMethod[i].Max = ColorimetryMethodList[i].Max;
                ColorMethod[i].Slope = ColorimetryMethodList[i].Slope;
                ColorMethod[i].Intercept = ColorimetryMethodList[i].Intercept;
                ColorMethod[i].DefSlope = ColorimetryMethodList[i].DefSlope;
                ColorMethod[i].DefIntercept = ColorimetryMethodList[i].DefIntercept;
                ColorMethod[i].UnitId = ColorimetryMethodList[i].UnitId;

                // The device index is the list position i. Writing stops at the first failure, and
                // earlier writes stay in place.
                rc = await _sfcMaster.SP600SetColorMethod(ColorMethod[i], (ushort)(i));
                if (!rc)
                {
                    break;
                }
            }

            // rc holds the last write's result, which is false exactly when the loop broke.
            if (rc)
            {
                Message += Environment.NewLine;
                Message += "Write colorimetry method success!";
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Write colorimetry method failed!";
            }
        }
        /// <summary>
        /// Sends the four per-channel values in the order T365, S365, T420, S420. The outcome
        /// appears only in the log, and the returned value is true in both branches.
        /// </summary>
        public async Task<bool> SetColorCurrent()
        {
            // The word order matches ADChannelList.
            ushort[] buf = new ushort[4];

            buf[0] = ColorcT365;
            buf[1] = ColorcS365;
            buf[2] = ColorcT420;
            buf[3] = ColorcS420;

            if (!await _sfcMaster.SP600SetColorCurrent(buf))
            {
                Message += Environment.NewLine;
                Message += "Set colorimetry current failed!";
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Set colorimetry current success!";
            }

            return true;
        }
        /// <summary>
        /// Sends ColorMethodID, the id chosen in the view, not the ColorCurMethodId that was read.
        /// </summary>
        public async Task SetColorCurMethod()
        {
            Message += Environment.NewLine;
            Message += "Set current method...";
            if (await _sfcMaster.ColorimetrySetCurMethod(ColorMethodID))
            {
                Message += Environment.NewLine;
                Message += "Set current method success!";
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Set current method failed!";
            }
        }
        /// <summary>
        /// The reply is a status word followed by the dark and AD readings, logged as integers.
        /// Nothing is stored.
        /// </summary>
        public async Task ColorZeroCurMethod()
        {

            ushort[] para = await _sfcMaster.ColorZeroCurMethod();
            if (para != null)
            {
                if (para[0] == 0)
                {
                    Message += Environment.NewLine;
                    Message += "Colorimetry zero success!";
                    Message += Environment.NewLine;
                    Message += "Dark: " + para[1].ToString() + ", AD: " + para[2].ToString();
                }
                else
                {
                    Message += Environment.NewLine;
                    Message += "Colorimetry zero failed!";
                }
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Colorimetry zero failed!";
            }
        }
        /// <summary>
        /// After status, dark and AD come two floats: abs in registers 3 and 4, and the value in 5
        /// and 6, each passed to GetSingle with the higher index first.
        /// </summary>
        public async Task ColorMeasureCurMethod()
        {
            ushort[] para = await _sfcMaster.ColoremetryReadCurMethod();

            if (para != null)
            {
                if (para[0] == 0)
                {
                    Message += Environment.NewLine;
                    Message += "Colorimetry measure success!";
                    Message += Environment.NewLine;
                    Message += "Dark: " + para[1].ToString() + ", AD: " + para[2].ToString();

                    float value1, value2;

                    // These float word pairs follow the same ordering as the other measurement
                    // replies in this class.
                    value1 = ModbusUtility.GetSingle(para[4], para[3]);
                    value2 = ModbusUtility.GetSingle(para[6], para[5]);

                    Message += Environment.NewLine;
                    Message += "abs: " + value1.ToString() + ", Value: " + value2.ToString();
                }
                else
                {
                    Message += Environment.NewLine;
                    Message += "Colorimetry measure failed!";
                }
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Colorimetry measure failed!";
            }
        }
        /// <summary>
        /// Calls the master's ColorCalBlack. The float in registers 1 and 2 is logged as DP2.
        /// </summary>
        public async Task ColorCalBlank()
        {
            ushort[] para = await _sfcMaster.ColorCalBlack();

            if (para != null)
            {
                if (para[0] == 0)
                {
                    Message += Environment.NewLine;
                    Message += "Colorimetry calibrate blank success!";

                    float value1 = ModbusUtility.GetSingle(para[2], para[1]);
                    Message += Environment.NewLine;
                    Message += "DP2: " + value1.ToString();
                }
                else
                {
                    Message += Environment.NewLine;
                    Message += "Colorimetry calibrate blank failed!";
                }
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Colorimetry calibrate blank failed!";
            }
        }
        /// <summary>
        /// Sends ColorCalSampleValue as entered, and nothing is read back.
        /// </summary>
        public async Task ColorSetSample()
        {
            if (await _sfcMaster.ColorCalSetSample(ColorCalSampleValue))
            {
                Message += Environment.NewLine;
                Message += "Colorimetry set sample value success!";
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Colorimetry set sample value failed!";
            }
        }
        /// <summary>
        /// Logs the float in registers 1 and 2 as DP1. Unlike ColorCalResumeDefault, it does not
        /// refresh the method list afterwards.
        /// </summary>
        public async Task ColorCalSlope()
        {
            ushort[] para = await _sfcMaster.ColorCalSlope();

            if (para != null)
            {
                if (para[0] == 0)
                {
                    Message += Environment.NewLine;
                    Message += "Colorimetry calibrate slope success!";

                    float value1;
                    value1 = ModbusUtility.GetSingle(para[2], para[1]);
                    Message += Environment.NewLine;
                    Message += "DP1: " + value1.ToString();
                }
                else
                {
                    Message += Environment.NewLine;
                    Message += "Colorimetry calibrate slope failed!";
                }
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Colorimetry calibrate slope failed!";
            }
        }
        /// <summary>
        /// On success it logs DP1 and DP2 and re-reads the methods.
        /// </summary>
        public async Task ColorCalResumeDefault()
        {
            ushort[] para = await _sfcMaster.ColorCalResumeDefault();
            if (para != null)
            {
                if (para[0] == 0)
                {
                    Message += Environment.NewLine;
                    Message += "Colorimetry resume default success!";

                    float value1, value2;
                    value1 = ModbusUtility.GetSingle(para[2], para[1]);
                    Message += Environment.NewLine;
                    Message += "DP1: " + value1.ToString();

                    value2 = ModbusUtility.GetSingle(para[4], para[3]);
                    Message += Environment.NewLine;
                    Message += "DP2: " + value2.ToString();

                    // Uses the current ColorMethodNum, possibly reduced by an earlier read,
                    // without reading the count from the device again.
                    await GetColorimetryMethod();
                }
                else
                {
                    Message += Environment.NewLine;
                    Message += "Colorimetry resume default failed!";
                }
            }
            else
            {
                Message += Environment.NewLine;
                Message += "Colorimetry resume default failed!";
            }
        }

        /// <summary>
        /// Snapshots the values last read into one record and saves it as Excel when style is
        /// "excel", and as CSV otherwise. Nothing is read from the device first, so sections never
        /// read are saved with their current property values. The base helpers report failure as
        /// false.
        /// </summary>
        public void SP600ParameterSave(string style)
        {
            CsvSP710Para fp = new CsvSP710Para();

            fp.PN = SysProductNumber;
            fp.SN = SysSerial;
            // Taken from the master at save time, not from any parameter block.
            fp.MAC = _sfcMaster.macAddress;
            fp.time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            fp.SysDeviceName = SysDeviceName;
            fp.SysHardVersion = SysHardVersion;
            fp.SysSoftVersion = SysSoftVersion;
            fp.PowerOffTime = PowerOffTime;
            fp.ScreenOffTime = ScreenOffTime;

            fp.Cond.Rg[0] = CondRg0;
            fp.Cond.Rg[1] = CondRg1;
            fp.Cond.Rg[2] = CondRg2;
            fp.Cond.Rg[3] = CondRg3;
            fp.Cond.SampleRX[0] = CondSampleRx0;
            fp.Cond.SampleRX[1] = CondSampleRx1;
            fp.Cond.SampleRX[2] = CondSampleRx2;
            fp.Cond.SampleRX[3] = CondSampleRx3;
            fp.Cond.TempCp = CondTempCp;
            fp.Cond.CondK = CondCondK;
            fp.Cond.Intercept = CondIntercept;
            fp.Cond.PowFactor = CondPowFactor;
            fp.Cond.Rmeasure = CondRmeasure;
            // Form goes back to the device's numbering from 1, while the text label uses the
            // zero-based CondForm.
            fp.Cond.Form = (ushort)(CondForm + 1);
            fp.Cond.TdsFactor = CondTdsFactor;
            fp.Cond.CondSolution = CondSolution;
            fp.Cond.UserDefineCond = CondUserDefineCond;
            fp.Cond.CondEndingPointLimit = CondEndingPointLimit;
            fp.Cond.CondEndingPointAbsLimit = CondEndingPointAbsLimit;
            fp.Cond.CondEndingPointLimitSolution = CondEndingPointLimitSolution;
            fp.Cond.CondEndingPointAbsLimitSolution = CondEndingPointAbsLimitSolution;
            // Example: CondForm 1 gives "TDS" and 2 gives "Resistance". Anything else, including
            // 0, gives "Conductivity".
            if (CondForm == 1)
            {
                fp.Cond.SForm = "TDS";
            }
            else if (CondForm == 2)
            {
                fp.Cond.SForm = "Resistance";
            }
            else
            {
                fp.Cond.SForm = "Conductivity";
            }

            fp.Temp.TempK = TemperatureTempK;
            fp.Temp.TempB = TemperatureTempB;
            fp.Temp.TempRx = TemperatureRx;
            fp.Temp.R0 = TemperatureR0;
            fp.Temp.RtdA = TemperatureRtda;
            fp.Temp.Unit = TemperatureUnit;
            fp.Temp.Factor = TemperatureFactor;

            fp.ColorNum = ColorMethodNum;
            // CsvColors receives ColorMethod together with the listed count from the last method
            // read.
            fp.Color = CsvColors(ColorMethod, fp.ColorNum);

            fp.pH.SSerail = pHORPSerial;
            fp.pH.SBondMac = WirelessBaundMac;
            fp.pH.StableLimitmV = pHStableLimit;

            fp.pHModuleSys.SDeviceName = pHModuleSysDeviceName;
            fp.pHModuleSys.ProductNumber = pHModuleSysProductNumber;
            fp.pHModuleSys.SSerial = pHModuleSysSerial;
            fp.pHModuleSys.SHardVersion = pHModuleSysHardVersion;
            fp.pHModuleSys.SSoftVersion = pHModuleSysSoftVersion;
            
            fp.pHModule.TimeStamp = pHModuleTimeStamp;
            fp.pHModule.pHGainAcid = pHModulepHAcidSlope;
            fp.pHModule.pHInterceptAcid = pHModulepHAcidIntercept;
            fp.pHModule.pHGainBase = pHModulepHBaseSlope;
            fp.pHModule.pHInterceptBase = pHModulepHBaseIntercept;
            fp.pHModule.orpSlope = pHModuleOrpSlope;
            fp.pHModule.orpSolution = pHModuleOrpSolution;
            fp.pHModule.pH4CalibVoltage = pHModulepH4CalibVoltage;
            fp.pHModule.pH7CalibVoltage = pHModulepH7CalibVoltage;
            fp.pHModule.pH10CalibVoltage = pHModulepH10CalibVoltage;
            fp.pHModule.BatteryLowVoltage10 = pHModuleBatteryLowVoltage10;
            fp.pHModule.TempR0 = pHModuleTempR0;
            fp.pHModule.TempRtda = pHModuleTempRtda;
            fp.pHModule.TempRtdCurrent = pHModuleTempRtdCurrent;
            fp.pHModule.RunTime = pHModuleRunTimeSec;
            fp.pHModuleBattery = pHModuleBattery;

            bool result;
            // Any style other than the exact text "excel" falls through to CSV.
            if (style == "excel")
            {
                result = ExcelSP710ParaSave(fp);
            }
            else
            {
                result = CsvSP710ParaSave(fp);
            }

            if (!result)
            {
                Message += Environment.NewLine;
                Message += "Parameters save failed!";
                return;
            }

            Message += Environment.NewLine;
            Message += "Parameters save success!";
        }

        /// <summary>
        /// Runs SP600ParameterSave synchronously with the style string from the view.
        /// </summary>
        public ReactiveCommand SP6000ParaSaveCommand
        {
            get { return _sp6000ParaSaveCommand; }
            set
            {
                if (Equals(_sp6000ParaSaveCommand, value))
                {
                    return;
                }

                _sp6000ParaSaveCommand = value;
                RaisePropertyChanged(nameof(SP6000ParaSaveCommand));
            }
        }
        /// <summary>
        /// Acts as an append-only log: callers add Environment.NewLine and then the text. Each +=
        /// builds a new string, so every step raises its own change notification. No method in this
        /// class clears it, so it keeps growing for the life of the view model.
        /// </summary>
        public string Message
        {
            get { return _message; }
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

        public int TableIndex
        {
            get { return _tableIndex; }
            set
            {
                if (_tableIndex == value)
                {
                    return;
                }

                _tableIndex = value;
                RaisePropertyChanged(nameof(TableIndex));
            }
        }

        /// <summary>
        /// Set either to the raw device reply by GetWorkStatus or to fixed text by SetWorkStatus
        /// after an "OK!" reply.
        /// </summary>
        public string WorkStatus
        {
            get { return _workStatus; }
            set
            {
                if (string.Equals(_workStatus, value, StringComparison.Ordinal))
                {
                    return;
                }

                _workStatus = value;
                RaisePropertyChanged(nameof(WorkStatus));
            }
        }

        public ReactiveCommand SetWorkStatusCommand
        {
            get { return _setWorkStatusCommand; }
            set
            {
                if (Equals(_setWorkStatusCommand, value))
                {
                    return;
                }

                _setWorkStatusCommand = value;
                RaisePropertyChanged(nameof(SetWorkStatusCommand));
            }
        }

        public ReactiveCommand GetWorkStatusCommand
        {
            get { return _getWorkStatusCommand; }
            set
            {
                if (Equals(_getWorkStatusCommand, value))
                {
                    return;
                }

                _getWorkStatusCommand = value;
                RaisePropertyChanged(nameof(GetWorkStatusCommand));
            }
        }

        public ReactiveCommand SysSetSerialCommand
        {
            get { return _sysSetSerialCommand; }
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
        public ReactiveCommand SysSetHardVersionCommand
        {
            get { return _sysSetHardVersionCommand; }
            set
            {
                if (Equals(_sysSetHardVersionCommand, value))
                {
                    return;
                }

                _sysSetHardVersionCommand = value;
                RaisePropertyChanged(nameof(SysSetHardVersionCommand));
            }
        }
        public ReactiveCommand SysSetDeviceNameCommand
        {
            get { return _sysSetDeviceNameCommand; }
            set
            {
                if (Equals(_sysSetDeviceNameCommand, value))
                {
                    return;
                }

                _sysSetDeviceNameCommand = value;
                RaisePropertyChanged(nameof(SysSetDeviceNameCommand));
            }
        }
        public ReactiveCommand SysReadCommand
        {
            get { return _sysReadCommand; }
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
        public ReactiveCommand SysFactoryDefaultCommand
        {
            get { return _sysFactoryDefaultCommand; }
            set
            {
                if (Equals(_sysFactoryDefaultCommand, value))
                {
                    return;
                }

                _sysFactoryDefaultCommand = value;
                RaisePropertyChanged(nameof(SysFactoryDefaultCommand));
            }
        }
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

        public ReactiveCommand SetPNCommand
        {
            get { return _setPNCommand; }
            set
            {
                if (Equals(_setPNCommand, value))
                {
                    return;
                }

                _setPNCommand = value;
                RaisePropertyChanged(nameof(SetPNCommand));
            }
        }

        public ReactiveCommand SysRestartBTLECommand
        {
            get { return _sysRestartBTLECommand; }
            set
            {
                if (Equals(_sysRestartBTLECommand, value))
                {
                    return;
                }

                _sysRestartBTLECommand = value;
                RaisePropertyChanged(nameof(SysRestartBTLECommand));
            }
        }

        /// <summary>
        /// Written from the system block. GetSystemParameters also casts it into ProductId, and
        /// both CSV saves record it as PN.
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
                RaisePropertyChanged(nameof(SysProductNumber));
            }
        }

        public string SysDeviceName
        {
            get { return _sysDeviceName; }
            set
            {
                if (string.Equals(_sysDeviceName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _sysDeviceName = value;
                RaisePropertyChanged(nameof(SysDeviceName));
            }
        }

        public string SysSerial
        {
            get { return _sysSerial; }
            set
            {
                if (string.Equals(_sysSerial, value, StringComparison.Ordinal))
                {
                    return;
                }

                _sysSerial = value;
                RaisePropertyChanged(nameof(SysSerial));
            }
        }
        public string SysHardVersion
        {
            get { return _sysHardVersion; }
            set
            {
                if (string.Equals(_sysHardVersion, value, StringComparison.Ordinal))
                {
                    return;
                }

                _sysHardVersion = value;
                RaisePropertyChanged(nameof(SysHardVersion));
            }
        }
        /// <summary>
        /// GetpHORPParameters compares this with v1.0r268 to choose how the bond MAC is read. It is
        /// null until the first system read, which makes that comparison report older.
        /// </summary>
        public string SysSoftVersion
        {
            get { return _sysSoftVersion; }
            set
            {
                if (string.Equals(_sysSoftVersion, value, StringComparison.Ordinal))
                {
                    return;
                }

                _sysSoftVersion = value;
                RaisePropertyChanged(nameof(SysSoftVersion));
            }
        }

        /// <summary>
        /// Left unchanged when the device reports 0. SetWorkStatus sets it to 60 when switching to
        /// user status.
        /// </summary>
        public ushort PowerOffTime
        {
            get { return _powerOffTime; }
            set
            {
                if (_powerOffTime == value)
                {
                    return;
                }

                _powerOffTime = value;
                RaisePropertyChanged(nameof(PowerOffTime));
            }
        }

        /// <summary>
        /// Read only after a nonzero power-off time, and left unchanged when the device reports 0.
        /// </summary>
        public ushort ScreenOffTime
        {
            get { return _screenOffTime; }
            set
            {
                if (_screenOffTime == value)
                {
                    return;
                }

                _screenOffTime = value;
                RaisePropertyChanged(nameof(ScreenOffTime));
            }
        }

        public int PNIndex
        {
            get { return _pnIndex; }

            set
            {
                if (_pnIndex == value)
                {
                    return;
                }

                _pnIndex = value;
                RaisePropertyChanged(nameof(PNIndex));
            }
        }


        public ReactiveCommand ParametersSaveCommand
        {
            get { return _parametersSaveCommand; }
            set
            {
                if (Equals(_parametersSaveCommand, value))
                {
                    return;
                }

                _parametersSaveCommand = value;
                RaisePropertyChanged(nameof(ParametersSaveCommand));
            }
        }

        public ReactiveCommand CondReadCommand
        {
            get { return _condReadCommand; }
            set
            {
                if (Equals(_condReadCommand, value))
                {
                    return;
                }

                _condReadCommand = value;
                RaisePropertyChanged(nameof(CondReadCommand));
            }
        }

        public ReactiveCommand CondWriteCommand
        {
            get { return _condWriteCommand; }
            set
            {
                if (Equals(_condWriteCommand, value))
                {
                    return;
                }

                _condWriteCommand = value;
                RaisePropertyChanged(nameof(CondWriteCommand));
            }
        }

        public ReactiveCommand CondCalRCommand
        {
            get { return _condCalRCommand; }
            set
            {
                if (Equals(_condCalRCommand, value))
                {
                    return;
                }

                _condCalRCommand = value;
                RaisePropertyChanged(nameof(CondCalRCommand));
            }
        }



        /// <summary>
        /// Rg0 to Rg3 and SampleRx0 to SampleRx3 map to array entries 0 to 3 of the conductivity
        /// block in both read and write. As with every float setter here, NaN never equals itself,
        /// so assigning NaN notifies every time.
        /// </summary>
        public float CondRg0
        {
            get { return _condRg0; }
            set
            {
                if (_condRg0 == value)
                {
                    return;
                }

                _condRg0 = value;
                RaisePropertyChanged(nameof(CondRg0));
            }
        }
        public float CondRg1
        {
            get { return _condRg1; }
            set
            {
                if (_condRg1 == value)
                {
                    return;
                }

                _condRg1 = value;
                RaisePropertyChanged(nameof(CondRg1));
            }
        }
        public float CondRg2
        {
            get { return _condRg2; }
            set
            {
                if (_condRg2 == value)
                {
                    return;
                }

                _condRg2 = value;
                RaisePropertyChanged(nameof(CondRg2));
            }
        }
        public float CondRg3
        {
            get { return _condRg3; }
            set
            {
                if (_condRg3 == value)
                {
                    return;
                }

                _condRg3 = value;
                RaisePropertyChanged(nameof(CondRg3));
            }
        }
        /// <summary>
        /// Entry 0 of the block's SampleRX array. Entries 1 to 3 follow in the next three
        /// properties.
        /// </summary>
        public float CondSampleRx0
        {
            get { return _condSampleRx0; }
            set
            {
                if (_condSampleRx0 == value)
                {
                    return;
                }

                _condSampleRx0 = value;
                RaisePropertyChanged(nameof(CondSampleRx0));
            }
        }
        public float CondSampleRx1
        {
            get { return _condSampleRx1; }
            set
            {
                if (_condSampleRx1 == value)
                {
                    return;
                }

                _condSampleRx1 = value;
                RaisePropertyChanged(nameof(CondSampleRx1));
            }
        }
        public float CondSampleRx2
        {
            get { return _condSampleRx2; }
            set
            {
                if (_condSampleRx2 == value)
                {
                    return;
                }

                _condSampleRx2 = value;
                RaisePropertyChanged(nameof(CondSampleRx2));
            }
        }
        public float CondSampleRx3
        {
            get { return _condSampleRx3; }
            set
            {
                if (_condSampleRx3 == value)
                {
                    return;
                }

                _condSampleRx3 = value;
                RaisePropertyChanged(nameof(CondSampleRx3));
            }
        }
        public float CondTempCp
        {
            get { return _condTempCp; }
            set
            {
                if (_condTempCp == value)
                {
                    return;
                }

                _condTempCp = value;
                RaisePropertyChanged(nameof(CondTempCp));
            }
        }
        public float CondCondK
        {
            get { return _condCondK; }
            set
            {
                if (_condCondK == value)
                {
                    return;
                }

                _condCondK = value;
                RaisePropertyChanged(nameof(CondCondK));
            }
        }
        public float CondIntercept
        {
            get { return _condIntercept; }
            set
            {
                if (_condIntercept == value)
                {
                    return;
                }

                _condIntercept = value;
                RaisePropertyChanged(nameof(CondIntercept));
            }
        }
        public float CondPowFactor
        {
            get { return _condPowFactor; }
            set
            {
                if (_condPowFactor == value)
                {
                    return;
                }

                _condPowFactor = value;
                RaisePropertyChanged(nameof(CondPowFactor));
            }
        }
        public float CondRmeasure
        {
            get { return _condRmeasure; }
            set
            {
                if (_condRmeasure == value)
                {
                    return;
                }

                _condRmeasure = value;
                RaisePropertyChanged(nameof(CondRmeasure));
            }
        }
        /// <summary>
        /// A zero-based view index. The device value is one higher.
        /// </summary>
        public ushort CondForm
        {
            get { return _condForm; }
            set
            {
                if (_condForm == value)
                {
                    return;
                }

                _condForm = value;
                RaisePropertyChanged(nameof(CondForm));
            }
        }
        public float CondTdsFactor
        {
            get { return _condTdsFactor; }
            set
            {
                if (_condTdsFactor == value)
                {
                    return;
                }

                _condTdsFactor = value;
                RaisePropertyChanged(nameof(CondTdsFactor));
            }
        }
        public uint CondSolution
        {
            get { return _condSolution; }
            set
            {
                if (_condSolution == value)
                {
                    return;
                }

                _condSolution = value;
                RaisePropertyChanged(nameof(CondSolution));
            }
        }
        public uint CondUserDefineCond
        {
            get { return _condUserDefineCond; }
            set
            {
                if (_condUserDefineCond == value)
                {
                    return;
                }

                _condUserDefineCond = value;
                RaisePropertyChanged(nameof(CondUserDefineCond));
            }
        }
        public float CondEndingPointLimit
        {
            get { return _condEndingPointLimit; }
            set
            {
                if (_condEndingPointLimit == value)
                {
                    return;
                }

                _condEndingPointLimit = value;
                RaisePropertyChanged(nameof(CondEndingPointLimit));
            }
        }
        public float CondEndingPointAbsLimit
        {
            get { return _condEndingPointAbsLimit; }
            set
            {
                if (_condEndingPointAbsLimit == value)
                {
                    return;
                }

                _condEndingPointAbsLimit = value;
                RaisePropertyChanged(nameof(CondEndingPointAbsLimit));
            }
        }
        public ushort CondEndingPointLimitSolution
        {
            get { return _condEndingPointLimitSolution; }
            set
            {
                if (_condEndingPointLimitSolution == value)
                {
                    return;
                }

                _condEndingPointLimitSolution = value;
                RaisePropertyChanged(nameof(CondEndingPointLimitSolution));
            }
        }
        public ushort CondEndingPointAbsLimitSolution
        {
            get { return _condEndingPointAbsLimitSolution; }
            set
            {
                if (_condEndingPointAbsLimitSolution == value)
                {
                    return;
                }

                _condEndingPointAbsLimitSolution = value;
                RaisePropertyChanged(nameof(CondEndingPointAbsLimitSolution));
            }
        }
        /// <summary>
        /// Applied only when SetCondParameters runs. Reading conductivity parameters overwrites it
        /// from the device's bit 0.
        /// </summary>
        public bool EnableTdsBit
        {
            get { return _enableTdsBit; }
            set
            {
                if (_enableTdsBit == value)
                {
                    return;
                }

                _enableTdsBit = value;
                RaisePropertyChanged(nameof(EnableTdsBit));
            }
        }

        public ushort CondRList
        {
            get { return _condRList; }
            set
            {
                if (_condRList == value)
                {
                    return;
                }

                _condRList = value;
                RaisePropertyChanged(nameof(CondRList));
            }
        }

        public ReactiveCommand SetCondCalibSolutionCommand
        {
            get { return _setCondCalibSolutionCommand; }
            set
            {
                if (Equals(_setCondCalibSolutionCommand, value))
                {
                    return;
                }

                _setCondCalibSolutionCommand = value;
                RaisePropertyChanged(nameof(SetCondCalibSolutionCommand));
            }
        }
        public ReactiveCommand CalibrateCondCommand
        {
            get { return _calibrateCondCommand; }
            set
            {
                if (Equals(_calibrateCondCommand, value))
                {
                    return;
                }

                _calibrateCondCommand = value;
                RaisePropertyChanged(nameof(CalibrateCondCommand));
            }
        }
        public ReactiveCommand MeasureCondCommand
        {
            get { return _measureCondCommand; }
            set
            {
                if (Equals(_measureCondCommand, value))
                {
                    return;
                }

                _measureCondCommand = value;
                RaisePropertyChanged(nameof(MeasureCondCommand));
            }
        }
        public ReactiveCommand CondTestDataCommand
        {
            get { return _condTestDataCommand; }
            set
            {
                if (Equals(_condTestDataCommand, value))
                {
                    return;
                }

                _condTestDataCommand = value;
                RaisePropertyChanged(nameof(CondTestDataCommand));
            }
        }

        /// <summary>
        /// Sent by SetCalCondSolution and initialised on first load.
        /// </summary>
        public float CondCalibSolution
        {
            get { return _condCalibSolution; }
            set
            {
                if (_condCalibSolution == value)
                {
                    return;
                }

                _condCalibSolution = value;
                RaisePropertyChanged(nameof(CondCalibSolution));
            }
        }
        public float CondCalRpSolution
        {
            get { return _condCalRpSolution; }
            set
            {
                if (_condCalRpSolution == value)
                {
                    return;
                }

                _condCalRpSolution = value;
                RaisePropertyChanged(nameof(CondCalRpSolution));
            }
        }
        public ReactiveCommand CondCalRp0Command
        {
            get { return _condCalRp0Command; }
            set
            {
                if (Equals(_condCalRp0Command, value))
                {
                    return;
                }

                _condCalRp0Command = value;
                RaisePropertyChanged(nameof(CondCalRp0Command));
            }
        }
        public ReactiveCommand CondCalRp1Command
        {
            get { return _condCalRp1Command; }
            set
            {
                if (Equals(_condCalRp1Command, value))
                {
                    return;
                }

                _condCalRp1Command = value;
                RaisePropertyChanged(nameof(CondCalRp1Command));
            }
        }
        public ReactiveCommand CondCalRp2Command
        {
            get { return _condCalRp2Command; }
            set
            {
                if (Equals(_condCalRp2Command, value))
                {
                    return;
                }

                _condCalRp2Command = value;
                RaisePropertyChanged(nameof(CondCalRp2Command));
            }
        }
        public ReactiveCommand CondCalRp3Command
        {
            get { return _condCalRp3Command; }
            set
            {
                if (Equals(_condCalRp3Command, value))
                {
                    return;
                }

                _condCalRp3Command = value;
                RaisePropertyChanged(nameof(CondCalRp3Command));
            }
        }

        /// <summary>
        /// Entries 0 to 3 of the second block's Rs array, in read and write alike.
        /// </summary>
        public float CondRs0
        {
            get { return _condRs0; }
            set
            {
                if (_condRs0 == value)
                {
                    return;
                }

                _condRs0 = value;
                RaisePropertyChanged(nameof(CondRs0));
            }
        }
        public float CondRs1
        {
            get { return _condRs1; }
            set
            {
                if (_condRs1 == value)
                {
                    return;
                }

                _condRs1 = value;
                RaisePropertyChanged(nameof(CondRs1));
            }
        }
        public float CondRs2
        {
            get { return _condRs2; }
            set
            {
                if (_condRs2 == value)
                {
                    return;
                }

                _condRs2 = value;
                RaisePropertyChanged(nameof(CondRs2));
            }
        }
        public float CondRs3
        {
            get { return _condRs3; }
            set
            {
                if (_condRs3 == value)
                {
                    return;
                }

                _condRs3 = value;
                RaisePropertyChanged(nameof(CondRs3));
            }
        }

        /// <summary>
        /// Entries 0 to 3 of the second block's Rp array. The device sends them and receives them
        /// in one block with Rs and the compensation factors.
        /// </summary>
        public float CondRp0
        {
            get { return _condRp0; }
            set
            {
                if (_condRp0 == value)
                {
                    return;
                }

                _condRp0 = value;
                RaisePropertyChanged(nameof(CondRp0));
            }
        }
        public float CondRp1
        {
            get { return _condRp1; }
            set
            {
                if (_condRp1 == value)
                {
                    return;
                }

                _condRp1 = value;
                RaisePropertyChanged(nameof(CondRp1));
            }
        }
        public float CondRp2
        {
            get { return _condRp2; }
            set
            {
                if (_condRp2 == value)
                {
                    return;
                }

                _condRp2 = value;
                RaisePropertyChanged(nameof(CondRp2));
            }
        }
        public float CondRp3
        {
            get { return _condRp3; }
            set
            {
                if (_condRp3 == value)
                {
                    return;
                }

                _condRp3 = value;
                RaisePropertyChanged(nameof(CondRp3));
            }
        }

        /// <summary>
        /// Entries 0 to 3 of the second block's VolCompFactor array.
        /// </summary>
        public float CondVolCompFactor0
        {
            get { return _condVolCompFactor0; }
            set
            {
                if (_condVolCompFactor0 == value)
                {
                    return;
                }

                _condVolCompFactor0 = value;
                RaisePropertyChanged(nameof(CondVolCompFactor0));
            }
        }
        public float CondVolCompFactor1
        {
            get { return _condVolCompFactor1; }
            set
            {
                if (_condVolCompFactor1 == value)
                {
                    return;
                }

                _condVolCompFactor1 = value;
                RaisePropertyChanged(nameof(CondVolCompFactor1));
            }
        }
        public float CondVolCompFactor2
        {
            get { return _condVolCompFactor2; }
            set
            {
                if (_condVolCompFactor2 == value)
                {
                    return;
                }

                _condVolCompFactor2 = value;
                RaisePropertyChanged(nameof(CondVolCompFactor2));
            }
        }
        public float CondVolCompFactor3
        {
            get { return _condVolCompFactor3; }
            set
            {
                if (_condVolCompFactor3 == value)
                {
                    return;
                }

                _condVolCompFactor3 = value;
                RaisePropertyChanged(nameof(CondVolCompFactor3));
            }
        }

        public ReactiveCommand Cond2ReadCommand
        {
            get { return _cond2ReadCommand; }
            set
            {
                if (Equals(_cond2ReadCommand, value))
                {
                    return;
                }

                _cond2ReadCommand = value;
                RaisePropertyChanged(nameof(Cond2ReadCommand));
            }
        }

        public ReactiveCommand Cond2WriteCommand
        {
            get { return _cond2WriteCommand; }
            set
            {
                if (Equals(_cond2WriteCommand, value))
                {
                    return;
                }

                _cond2WriteCommand = value;
                RaisePropertyChanged(nameof(Cond2WriteCommand));
            }
        }

        public ReactiveCommand TemperatureReadCommand
        {
            get { return _temperatureReadCommand; }
            set
            {
                if (Equals(_temperatureReadCommand, value))
                {
                    return;
                }

                _temperatureReadCommand = value;
                RaisePropertyChanged(nameof(TemperatureReadCommand));
            }
        }
        public ReactiveCommand TemperatureWriteCommand
        {
            get { return _temperatureWriteCommand; }
            set
            {
                if (Equals(_temperatureWriteCommand, value))
                {
                    return;
                }

                _temperatureWriteCommand = value;
                RaisePropertyChanged(nameof(TemperatureWriteCommand));
            }
        }
        public ReactiveCommand TemperatureCalCommand
        {
            get { return _temperatureCalCommand; }
            set
            {
                if (Equals(_temperatureCalCommand, value))
                {
                    return;
                }

                _temperatureCalCommand = value;
                RaisePropertyChanged(nameof(TemperatureCalCommand));
            }
        }
        public ReactiveCommand TemperatureCalCaculateCommand
        {
            get { return _temperatureCalCaculateCommand; }
            set
            {
                if (Equals(_temperatureCalCaculateCommand, value))
                {
                    return;
                }

                _temperatureCalCaculateCommand = value;
                RaisePropertyChanged(nameof(TemperatureCalCaculateCommand));
            }
        }
        public ReactiveCommand TemperatureCalResultWriteCommand
        {
            get { return _temperatureCalResultWriteCommand; }
            set
            {
                if (Equals(_temperatureCalResultWriteCommand, value))
                {
                    return;
                }

                _temperatureCalResultWriteCommand = value;
                RaisePropertyChanged(nameof(TemperatureCalResultWriteCommand));
            }
        }
        public ReactiveCommand TemperatureCalSaveInfoCommand
        {
            get { return _temperatureCalSaveInfoCommand; }
            set
            {
                if (Equals(_temperatureCalSaveInfoCommand, value))
                {
                    return;
                }

                _temperatureCalSaveInfoCommand = value;
                RaisePropertyChanged(nameof(TemperatureCalSaveInfoCommand));
            }
        }

        public float TemperatureTempK
        {
            get { return _temperatureTempK; }
            set
            {
                if (_temperatureTempK == value)
                {
                    return;
                }

                _temperatureTempK = value;
                RaisePropertyChanged(nameof(TemperatureTempK));
            }
        }
        public float TemperatureTempB
        {
            get { return _temperatureTempB; }
            set
            {
                if (_temperatureTempB == value)
                {
                    return;
                }

                _temperatureTempB = value;
                RaisePropertyChanged(nameof(TemperatureTempB));
            }
        }
        public float TemperatureRx
        {
            get { return _temperatureRx; }
            set
            {
                if (_temperatureRx == value)
                {
                    return;
                }

                _temperatureRx = value;
                RaisePropertyChanged(nameof(TemperatureRx));
            }
        }
        public float TemperatureR0
        {
            get { return _temperatureR0; }
            set
            {
                if (_temperatureR0 == value)
                {
                    return;
                }

                _temperatureR0 = value;
                RaisePropertyChanged(nameof(TemperatureR0));
            }
        }
        public float TemperatureRtda
        {
            get { return _temperatureRtda; }
            set
            {
                if (_temperatureRtda == value)
                {
                    return;
                }

                _temperatureRtda = value;
                RaisePropertyChanged(nameof(TemperatureRtda));
            }
        }
        /// <summary>
        /// Zero-based: the device Unit minus one.
        /// </summary>
        public ushort TemperatureUnit
        {
            get { return _temperatureUnit; }
            set
            {
                if (_temperatureUnit == value)
                {
                    return;
                }

                _temperatureUnit = value;
                RaisePropertyChanged(nameof(TemperatureUnit));
            }
        }
        public float TemperatureFactor
        {
            get { return _temperatureFactor; }
            set
            {
                if (_temperatureFactor == value)
                {
                    return;
                }

                _temperatureFactor = value;
                RaisePropertyChanged(nameof(TemperatureFactor));
            }
        }

        /// <summary>
        /// Filled by ReadTemperature("1"). TemperatureCaculate requires it to be nonzero, and
        /// TemperatureCalResultWrite copies it into TemperatureR0.
        /// </summary>
        public float TemperatureCalR0
        {
            get { return _temperatureCalR0; }
            set
            {
                if (_temperatureCalR0 == value)
                {
                    return;
                }

                _temperatureCalR0 = value;
                RaisePropertyChanged(nameof(TemperatureCalR0));
            }
        }
        /// <summary>
        /// Filled by ReadTemperature("2"). It is used by the calculation and saved with the
        /// calibration record.
        /// </summary>
        public float TemperatureCalR1
        {
            get { return _temperatureCalR1; }
            set
            {
                if (_temperatureCalR1 == value)
                {
                    return;
                }

                _temperatureCalR1 = value;
                RaisePropertyChanged(nameof(TemperatureCalR1));
            }
        }
        /// <summary>
        /// The result of TemperatureCaculate, copied into TemperatureRtda on write.
        /// </summary>
        public float TemperatureCalRtda
        {
            get { return _temperatureCalRtda; }
            set
            {
                if (_temperatureCalRtda == value)
                {
                    return;
                }

                _temperatureCalRtda = value;
                RaisePropertyChanged(nameof(TemperatureCalRtda));
            }
        }
        /// <summary>
        /// Not read from the device. Its current value is the T1 input to TemperatureCaculate.
        /// </summary>
        public float TemperatureCalT1
        {
            get { return _temperatureCalT1; }
            set
            {
                if (_temperatureCalT1 == value)
                {
                    return;
                }

                _temperatureCalT1 = value;
                RaisePropertyChanged(nameof(TemperatureCalT1));
            }
        }

        public ReactiveCommand pHORPReadCommand
        {
            get { return _pHORPReadCommand; }
            set
            {
                if (Equals(_pHORPReadCommand, value))
                {
                    return;
                }

                _pHORPReadCommand = value;
                RaisePropertyChanged(nameof(pHORPReadCommand));
            }
        }
        public ReactiveCommand pHORPWriteCommand
        {
            get { return _pHORPWriteCommand; }
            set
            {
                if (Equals(_pHORPWriteCommand, value))
                {
                    return;
                }

                _pHORPWriteCommand = value;
                RaisePropertyChanged(nameof(pHORPWriteCommand));
            }
        }
        public ReactiveCommand pHORPRestoreParaCommand
        {
            get { return _pHORPRestoreParaCommand; }
            set
            {
                if (Equals(_pHORPRestoreParaCommand, value))
                {
                    return;
                }

                _pHORPRestoreParaCommand = value;
                RaisePropertyChanged(nameof(pHORPRestoreParaCommand));
            }
        }
        public ReactiveCommand pHORPReadTestDataCommand
        {
            get { return _pHORPReadTestDataCommand; }
            set
            {
                if (Equals(_pHORPReadTestDataCommand, value))
                {
                    return;
                }

                _pHORPReadTestDataCommand = value;
                RaisePropertyChanged(nameof(pHORPReadTestDataCommand));
            }
        }
        public ReactiveCommand pHORPWritePNCommand
        {
            get { return _pHORPWritePNCommand; }
            set
            {
                if (Equals(_pHORPWritePNCommand, value))
                {
                    return;
                }

                _pHORPWritePNCommand = value;
                RaisePropertyChanged(nameof(pHORPWritePNCommand));
            }
        }
        /// <summary>
        /// Set from the selection by SetpHOrpModulePN just before it is sent.
        /// </summary>
        public uint pHORModelPN
        {
            get { return _pHORModelPN; }
            set
            {
                if (_pHORModelPN == value)
                {
                    return;
                }

                _pHORModelPN = value;
                RaisePropertyChanged(nameof(pHORModelPN));
            }
        }
        public float pHAcidSlope
        {
            get { return _pHAcidSlope; }
            set
            {
                if (_pHAcidSlope == value)
                {
                    return;
                }

                _pHAcidSlope = value;
                RaisePropertyChanged(nameof(pHAcidSlope));
            }
        }
        public float pHAcidIntercept
        {
            get { return _pHAcidIntercept; }
            set
            {
                if (_pHAcidIntercept == value)
                {
                    return;
                }

                _pHAcidIntercept = value;
                RaisePropertyChanged(nameof(pHAcidIntercept));
            }
        }
        public float pHBaseSlope
        {
            get { return _pHBaseSlope; }
            set
            {
                if (_pHBaseSlope == value)
                {
                    return;
                }

                _pHBaseSlope = value;
                RaisePropertyChanged(nameof(pHBaseSlope));
            }
        }
        public float pHBaseIntercept
        {
            get { return _pHBaseIntercept; }
            set
            {
                if (_pHBaseIntercept == value)
                {
                    return;
                }

                _pHBaseIntercept = value;
                RaisePropertyChanged(nameof(pHBaseIntercept));
            }
        }
        public float OrpSlope
        {
            get { return _OrpSlope; }
            set
            {
                if (_OrpSlope == value)
                {
                    return;
                }

                _OrpSlope = value;
                RaisePropertyChanged(nameof(OrpSlope));
            }
        }
        public float OrpSolution
        {
            get { return _OrpSolution; }
            set
            {
                if (_OrpSolution == value)
                {
                    return;
                }

                _OrpSolution = value;
                RaisePropertyChanged(nameof(OrpSolution));
            }
        }
        public float pH7Voltage
        {
            get { return _pH7Voltage; }
            set
            {
                if (_pH7Voltage == value)
                {
                    return;
                }

                _pH7Voltage = value;
                RaisePropertyChanged(nameof(pH7Voltage));
            }
        }
        /// <summary>
        /// Used as the header line of GetpHTestData's log output and exported by
        /// SP600ParameterSave.
        /// </summary>
        public string pHORPSerial
        {
            get { return _pHORPSerial; }
            set
            {
                if (string.Equals(_pHORPSerial, value, StringComparison.Ordinal))
                {
                    return;
                }

                _pHORPSerial = value;
                RaisePropertyChanged(nameof(pHORPSerial));
            }
        }
        /// <summary>
        /// Filled from the pH/ORP block and overwritten by the separate bond MAC read on newer
        /// firmware.
        /// </summary>
        public string WirelessBaundMac
        {
            get { return _wirelessBaundMac; }
            set
            {
                if (string.Equals(_wirelessBaundMac, value, StringComparison.Ordinal))
                {
                    return;
                }

                _wirelessBaundMac = value;
                RaisePropertyChanged(nameof(WirelessBaundMac));
            }
        }

        /// <summary>
        /// The only pH/ORP value this class writes, through SetpHORPParameters.
        /// </summary>
        public float pHStableLimit
        {
            get { return _pHStableLimit; }
            set
            {
                if (_pHStableLimit == value)
                {
                    return;
                }

                _pHStableLimit = value;
                RaisePropertyChanged(nameof(pHStableLimit));
            }
        }
        public ReactiveCommand CalibratepHCommand
        {
            get { return _calibratepHCommand; }
            set
            {
                if (Equals(_calibratepHCommand, value))
                {
                    return;
                }

                _calibratepHCommand = value;
                RaisePropertyChanged(nameof(CalibratepHCommand));
            }
        }
        public ReactiveCommand MeasurepHCommand
        {
            get { return _MeasurepHCommand; }
            set
            {
                if (Equals(_MeasurepHCommand, value))
                {
                    return;
                }

                _MeasurepHCommand = value;
                RaisePropertyChanged(nameof(MeasurepHCommand));
            }
        }
        /// <summary>
        /// Sent by SetOrpCalibSolution and initialised on first load.
        /// </summary>
        public ushort OrpCalibSolution
        {
            get { return _orpCalibSolution; }
            set
            {
                if (_orpCalibSolution == value)
                {
                    return;
                }

                _orpCalibSolution = value;
                RaisePropertyChanged(nameof(OrpCalibSolution));
            }
        }
        public ReactiveCommand SetOrpCalSolutionCommand
        {
            get { return _setOrpCalSolutionCommand; }
            set
            {
                if (Equals(_setOrpCalSolutionCommand, value))
                {
                    return;
                }

                _setOrpCalSolutionCommand = value;
                RaisePropertyChanged(nameof(SetOrpCalSolutionCommand));
            }
        }
        public ReactiveCommand CalibrateORPCommand
        {
            get { return _calibrateORPCommand; }
            set
            {
                if (Equals(_calibrateORPCommand, value))
                {
                    return;
                }

                _calibrateORPCommand = value;
                RaisePropertyChanged(nameof(CalibrateORPCommand));
            }
        }
        public ReactiveCommand MeasureORPCommand
        {
            get { return _MeasureORPCommand; }
            set
            {
                if (Equals(_MeasureORPCommand, value))
                {
                    return;
                }

                _MeasureORPCommand = value;
                RaisePropertyChanged(nameof(MeasureORPCommand));
            }
        }


        /// <summary>
        /// Unlike SysProductNumber, it has no effect on ProductId.
        /// </summary>
        public uint pHModuleSysProductNumber
        {
            get { return _pHModuleSysProductNumber; }
            set
            {
                if (_pHModuleSysProductNumber == value)
                {
                    return;
                }

                _pHModuleSysProductNumber = value;
                RaisePropertyChanged(nameof(pHModuleSysProductNumber));
            }
        }
        public string pHModuleSysDeviceName
        {
            get { return _pHModuleSysDeviceName; }
            set
            {
                if (string.Equals(_pHModuleSysDeviceName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _pHModuleSysDeviceName = value;
                RaisePropertyChanged(nameof(pHModuleSysDeviceName));
            }
        }
        public string pHModuleSysSerial
        {
            get { return _pHModuleSysSerial; }
            set
            {
                if (string.Equals(_pHModuleSysSerial, value, StringComparison.Ordinal))
                {
                    return;
                }

                _pHModuleSysSerial = value;
                RaisePropertyChanged(nameof(pHModuleSysSerial));
            }
        }
        public string pHModuleSysHardVersion
        {
            get { return _pHModuleSysHardVersion; }
            set
            {
                if (string.Equals(_pHModuleSysHardVersion, value, StringComparison.Ordinal))
                {
                    return;
                }

                _pHModuleSysHardVersion = value;
                RaisePropertyChanged(nameof(pHModuleSysHardVersion));
            }
        }
        public string pHModuleSysSoftVersion
        {
            get { return _pHModuleSysSoftVersion; }
            set
            {
                if (string.Equals(_pHModuleSysSoftVersion, value, StringComparison.Ordinal))
                {
                    return;
                }

                _pHModuleSysSoftVersion = value;
                RaisePropertyChanged(nameof(pHModuleSysSoftVersion));
            }
        }

        public float pHModulepHAcidSlope
        {
            get { return _pHModulepHAcidSlope; }
            set
            {
                if (_pHModulepHAcidSlope == value)
                {
                    return;
                }

                _pHModulepHAcidSlope = value;
                RaisePropertyChanged(nameof(pHModulepHAcidSlope));
            }
        }
        public float pHModulepHAcidIntercept
        {
            get { return _pHModulepHAcidIntercept; }
            set
            {
                if (_pHModulepHAcidIntercept == value)
                {
                    return;
                }

                _pHModulepHAcidIntercept = value;
                RaisePropertyChanged(nameof(pHModulepHAcidIntercept));
            }
        }
        public float pHModulepHBaseSlope
        {
            get { return _pHModulepHBaseSlope; }
            set
            {
                if (_pHModulepHBaseSlope == value)
                {
                    return;
                }

                _pHModulepHBaseSlope = value;
                RaisePropertyChanged(nameof(pHModulepHBaseSlope));
            }
        }
        public float pHModulepHBaseIntercept
        {
            get { return _pHModulepHBaseIntercept; }
            set
            {
                if (_pHModulepHBaseIntercept == value)
                {
                    return;
                }

                _pHModulepHBaseIntercept = value;
                RaisePropertyChanged(nameof(pHModulepHBaseIntercept));
            }
        }
        public float pHModuleOrpSlope
        {
            get { return _pHModuleOrpSlope; }
            set
            {
                if (_pHModuleOrpSlope == value)
                {
                    return;
                }

                _pHModuleOrpSlope = value;
                RaisePropertyChanged(nameof(pHModuleOrpSlope));
            }
        }
        public float pHModuleOrpSolution
        {
            get { return _pHModuleOrpSolution; }
            set
            {
                if (_pHModuleOrpSolution == value)
                {
                    return;
                }

                _pHModuleOrpSolution = value;
                RaisePropertyChanged(nameof(pHModuleOrpSolution));
            }
        }
        public float pHModulepH7Voltage
        {
            get { return _pHModulepH7Voltage; }
            set
            {
                if (_pHModulepH7Voltage == value)
                {
                    return;
                }

                _pHModulepH7Voltage = value;
                RaisePropertyChanged(nameof(pHModulepH7Voltage));
            }
        }
        public float pHModulepH7CalibVoltage
        {
            get { return _pHModulepH7CalibVoltage; }
            set
            {
                if (_pHModulepH7CalibVoltage == value)
                {
                    return;
                }

                _pHModulepH7CalibVoltage = value;
                RaisePropertyChanged(nameof(pHModulepH7CalibVoltage));
            }
        }
        public float pHModulepH4CalibVoltage
        {
            get { return _pHModulepH4CalibVoltage; }
            set
            {
                if (_pHModulepH4CalibVoltage == value)
                {
                    return;
                }

                _pHModulepH4CalibVoltage = value;
                RaisePropertyChanged(nameof(pHModulepH4CalibVoltage));
            }
        }
        public float pHModulepH10CalibVoltage
        {
            get { return _pHModulepH10CalibVoltage; }
            set
            {
                if (_pHModulepH10CalibVoltage == value)
                {
                    return;
                }

                _pHModulepH10CalibVoltage = value;
                RaisePropertyChanged(nameof(pHModulepH10CalibVoltage));
            }
        }

        public ushort pHModuleBTLEConfigFlag
        {
            get { return _pHModuleBTLEConfigFlag; }
            set
            {
                if (_pHModuleBTLEConfigFlag == value)
                {
                    return;
                }

                _pHModuleBTLEConfigFlag = value;
                RaisePropertyChanged(nameof(pHModuleBTLEConfigFlag));
            }
        }

        public ushort pHModuleBatteryLowVoltage10
        {
            get { return _pHModuleBatteryLowVoltage10; }
            set
            {
                if (_pHModuleBatteryLowVoltage10 == value)
                {
                    return;
                }

                _pHModuleBatteryLowVoltage10 = value;
                RaisePropertyChanged(nameof(pHModuleBatteryLowVoltage10));
            }
        }
        public float pHModuleTempRtdCurrent
        {
            get { return _pHModuleTempRtdCurrent; }
            set
            {
                if (_pHModuleTempRtdCurrent == value)
                {
                    return;
                }

                _pHModuleTempRtdCurrent = value;
                RaisePropertyChanged(nameof(pHModuleTempRtdCurrent));
            }
        }
        public float pHModuleTempR0
        {
            get { return _pHModuleTempR0; }
            set
            {
                if (_pHModuleTempR0 == value)
                {
                    return;
                }

                _pHModuleTempR0 = value;
                RaisePropertyChanged(nameof(pHModuleTempR0));
            }
        }
        public float pHModuleTempRtda
        {
            get { return _pHModuleTempRtda; }
            set
            {
                if (_pHModuleTempRtda == value)
                {
                    return;
                }

                _pHModuleTempRtda = value;
                RaisePropertyChanged(nameof(pHModuleTempRtda));
            }
        }

        public ushort pHModuleBatteryVoltage
        {
            get { return _pHModuleBatteryVoltage; }
            set
            {
                if (_pHModuleBatteryVoltage == value)
                {
                    return;
                }

                _pHModuleBatteryVoltage = value;
                RaisePropertyChanged(nameof(pHModuleBatteryVoltage));
            }
        }
        public uint pHModuleRunTimeSec
        {
            get { return _pHModuleRunTimeSec; }
            set
            {
                if (_pHModuleRunTimeSec == value)
                {
                    return;
                }

                _pHModuleRunTimeSec = value;
                RaisePropertyChanged(nameof(pHModuleRunTimeSec));
            }
        }

        /// <summary>
        /// In volts, from the separate battery read. It keeps its old value when that read fails.
        /// </summary>
        public float pHModuleBattery
        {
            get { return _pHModuleBattery; }
            set
            {
                if (_pHModuleBattery == value)
                {
                    return;
                }

                _pHModuleBattery = value;
                RaisePropertyChanged(nameof(pHModuleBattery));
            }
        }
        public ReactiveCommand pHModuleSysReadCommand
        {
            get { return _pHModuleSysReadCommand; }
            set
            {
                if (Equals(_pHModuleSysReadCommand, value))
                {
                    return;
                }

                _pHModuleSysReadCommand = value;
                RaisePropertyChanged(nameof(pHModuleSysReadCommand));
            }
        }
        public ReactiveCommand pHModuleParaReadCommand
        {
            get { return _pHModuleParaReadCommand; }
            set
            {
                if (Equals(_pHModuleParaReadCommand, value))
                {
                    return;
                }

                _pHModuleParaReadCommand = value;
                RaisePropertyChanged(nameof(pHModuleParaReadCommand));
            }
        }


        /// <summary>
        /// Rows are rebuilt by GetColorimetryMethod. SetColorimetryMethod reads the editable fields
        /// back from them by position.
        /// </summary>
        public ReactiveList<Sp600ColorMethodItem> ColorimetryMethodList
        {
            get { return _colorimetryMethodLists; }
            set
            {
                if (Equals(_colorimetryMethodLists, value))
                {
                    return;
                }

                _colorimetryMethodLists = value;
                RaisePropertyChanged(nameof(ColorimetryMethodList));
            }
        }
        public ReactiveCommand ReadMethodCommad
        {
            get { return _readMethodCommad; }
            set
            {
                if (Equals(_readMethodCommad, value))
                {
                    return;
                }

                _readMethodCommad = value;
                RaisePropertyChanged(nameof(ReadMethodCommad));
            }
        }
        public ReactiveCommand WriteMethodCommad
        {
            get { return _writeMethodCommad; }
            set
            {
                if (Equals(_writeMethodCommad, value))
                {
                    return;
                }

                _writeMethodCommad = value;
                RaisePropertyChanged(nameof(WriteMethodCommad));
            }
        }
        /// <summary>
        /// The method id that SetColorCurMethod sends. No read in this class fills it.
        /// </summary>
        public ushort ColorMethodID
        {
            get { return _colorMethodID; }
            set
            {
                if (_colorMethodID == value)
                {
                    return;
                }

                _colorMethodID = value;
                RaisePropertyChanged(nameof(ColorMethodID));
            }
        }

        /// <summary>
        /// The sample value that ColorSetSample sends. No read in this class fills it.
        /// </summary>
        public float ColorCalSampleValue
        {
            get { return _colorCalSampleValue; }
            set
            {
                if (_colorCalSampleValue == value)
                {
                    return;
                }

                _colorCalSampleValue = value;
                RaisePropertyChanged(nameof(ColorCalSampleValue));
            }
        }

        public ReactiveCommand ColorSetCurMethodCommand
        {
            get { return _colorSetCurMethodCommand; }
            set
            {
                if (Equals(_colorSetCurMethodCommand, value))
                {
                    return;
                }

                _colorSetCurMethodCommand = value;
                RaisePropertyChanged(nameof(ColorSetCurMethodCommand));
            }
        }
        public ReactiveCommand ColorZeroCurMethodCommand
        {
            get { return _colorZeroCurMethodCommand; }
            set
            {
                if (Equals(_colorZeroCurMethodCommand, value))
                {
                    return;
                }

                _colorZeroCurMethodCommand = value;
                RaisePropertyChanged(nameof(ColorZeroCurMethodCommand));
            }
        }
        public ReactiveCommand ColorMeasureCurMethodCommand
        {
            get { return _colorMeasureCurMethodCommand; }
            set
            {
                if (Equals(_colorMeasureCurMethodCommand, value))
                {
                    return;
                }

                _colorMeasureCurMethodCommand = value;
                RaisePropertyChanged(nameof(ColorMeasureCurMethodCommand));
            }
        }
        public ReactiveCommand ColorCalBlankCommand
        {
            get { return _colorCalBlankCommand; }
            set
            {
                if (Equals(_colorCalBlankCommand, value))
                {
                    return;
                }

                _colorCalBlankCommand = value;
                RaisePropertyChanged(nameof(ColorCalBlankCommand));
            }
        }
        public ReactiveCommand ColorSetSampleValueCommand
        {
            get { return _colorSetSampleValueCommand; }
            set
            {
                if (Equals(_colorSetSampleValueCommand, value))
                {
                    return;
                }

                _colorSetSampleValueCommand = value;
                RaisePropertyChanged(nameof(ColorSetSampleValueCommand));
            }
        }
        public ReactiveCommand ColorCalSlopeCommand
        {
            get { return _colorCalSlopeCommand; }
            set
            {
                if (Equals(_colorCalSlopeCommand, value))
                {
                    return;
                }

                _colorCalSlopeCommand = value;
                RaisePropertyChanged(nameof(ColorCalSlopeCommand));
            }
        }
        public ReactiveCommand ColorSetDefaultCommand
        {
            get { return _colorSetDefaultCommand; }
            set
            {
                if (Equals(_colorSetDefaultCommand, value))
                {
                    return;
                }

                _colorSetDefaultCommand = value;
                RaisePropertyChanged(nameof(ColorSetDefaultCommand));
            }
        }
        public ReactiveCommand ColorSetCurrentCommand
        {
            get { return _colorSetCurrentCommand; }
            set
            {
                if (Equals(_colorSetCurrentCommand, value))
                {
                    return;
                }

                _colorSetCurrentCommand = value;
                RaisePropertyChanged(nameof(ColorSetCurrentCommand));
            }
        }
        /// <summary>
        /// Written by GetColorPara and sent as word 0 by SetColorCurrent. ColorcS365, ColorcT420
        /// and ColorcS420 follow as words 1 to 3.
        /// </summary>
        public ushort ColorcT365
        {
            get { return _colorcT365; }
            set
            {
                if (_colorcT365 == value)
                {
                    return;
                }

                _colorcT365 = value;
                RaisePropertyChanged(nameof(ColorcT365));
            }
        }
        public ushort ColorcS365
        {
            get { return _colorcS365; }
            set
            {
                if (_colorcS365 == value)
                {
                    return;
                }

                _colorcS365 = value;
                RaisePropertyChanged(nameof(ColorcS365));
            }
        }
        public ushort ColorcT420
        {
            get { return _colorcT420; }
            set
            {
                if (_colorcT420 == value)
                {
                    return;
                }

                _colorcT420 = value;
                RaisePropertyChanged(nameof(ColorcT420));
            }
        }
        public ushort ColorcS420
        {
            get { return _colorcS420; }
            set
            {
                if (_colorcS420 == value)
                {
                    return;
                }

                _colorcS420 = value;
                RaisePropertyChanged(nameof(ColorcS420));
            }
        }


        /// <summary>
        /// Resets all displayed and cached log state, then reads the datalog info and file names
        /// under a loading dialog. For each name it adds a display row and a list entry with its
        /// record count. A count of 0 is kept as 0, and ReadLogFile re-reads it when that file is
        /// opened. The per-file record caches are sized to the name count.
        /// </summary>
        public async Task ReadFileList()
        {
            // Cleared first, so a failed read below leaves empty lists rather than stale ones.
            LogFileNameList.Clear();
            SLogFileNameList.Clear();
            FileLogRecordList.Clear();
            FileLogName = "";
            LogList = null;
            LogListFileName = null;

            // The dialog service comes from the MvvmCross container. Disposing the Loading handle
            // at the end of the using block hides the dialog, so the per-file count reads below
            // run without it.
            var service = Mvx.Resolve<Acr.UserDialogs.IUserDialogs>();

            using (service.Loading("Reading data logs...", null, null, true, MaskType.Gradient))
            {
                // FileInfo survives between calls and is not reset above, so the info is read from
                // the device only once. DatalogFilesNum is likewise set only then.
                if (FileInfo == null)
                {
                    FileInfo = await _sfcMaster.ReadDatalogInfo();

                    if (FileInfo != null)
                    {
                        DatalogFilesNum = FileInfo.FileNumber;
                    }
                }
                // If FileInfo is still null, this is skipped and the earlier FileName value, if
                // any, is reused below.
                if (FileInfo != null)
                {
                    FileName = await _sfcMaster.ReadDatalogFileNames(FileInfo);
                }
            }

            // A null FileName leaves the lists empty and LogList null.
            if (FileName != null)
            {
                bool flag = true;

                // LogList and LogListFileName have one slot per file, indexed like
                // SLogFileNameList. Each name stays empty until ReadLogFile loads that file.
                LogList = new List<DatalogRecord>[FileName.FileNames.Count];
                LogListFileName = new string[FileName.FileNames.Count];
                for (int i = 0; i < LogList.Length; i++)
                {
                    LogList[i] = new List<DatalogRecord>();
                    LogListFileName[i] = "";
                }

                for (int i = 0; i < FileName.FileNames.Count; i++)
                {
                    LogList[i].Clear();

                    LogFileName log = new LogFileName();
                    log.Index = (ushort)(i + 1);
                    log.FileName = FileName.FileNames[i];
                    LogFileNameList.Add(log);
                    DataLogFile temp = new DataLogFile(i + 1)
                    {
                        Index = (ushort)(i + 1),
                        FileName = FileName.FileNames[i],
                        RecordCount = 0
                    };

                    // The count is read for every file. ConfigureAwait(true) keeps the following
                    // adds to the bound collections on the captured context.
                    if (flag)
                    {
                        ushort count = await _sfcMaster
                        .ReadDatalogFileLogCount(FileName.FileNames[i], FileInfo.NameLength).ConfigureAwait(true);

                        // A zero count stays at the initial 0, which ReadLogFile treats as unknown
                        // and reads again.
                        if (count != 0)
                        {
                            temp.RecordCount = count;
                        }
                    }

                    SLogFileNameList.Add(temp);
                }
            }
        }
        /// <summary>
        /// Clears the device's datalogs. The cached lists and FileInfo here are not reset, so
        /// ReadFileList must run again to refresh them.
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
        /// Loads the records of the first file in the list. It takes the record count from
        /// SLogFileNameList, or re-reads it through FileInfo.NameLength when that count is 0, so
        /// ReadFileList must have run first. Records are then read one by one, by file index and
        /// record number, into the display list and into the file's cache slot.
        /// </summary>
        public async Task ReadLogFile(List<DataLogFile> logFileNames)
        {

            // Kept false while this method is reading and set back to true only after the record
            // loop finishes.
            EnableFilesList = false;
            int FileIndexInLogListFileName = 0;
            FileLogRecordList.Clear();

            // Only the first entry is used.
            FileLogName = logFileNames[0].FileName;

            // Finds the list entry with the same name, both to reuse its known count and to learn
            // its cache slot.
            for (int i = 0; i < SLogFileNameList.Count; i++)
            {
                if (SLogFileNameList[i].FileName == logFileNames[0].FileName)
                {
                    if (SLogFileNameList[i].RecordCount == 0)
                    {
                        logFileNames[0].RecordCount = await _sfcMaster.ReadDatalogFileLogCount(logFileNames[0].FileName, FileInfo.NameLength);
                        SLogFileNameList[i].RecordCount = logFileNames[0].RecordCount;
                    }
                    else
                    {
                        logFileNames[0].RecordCount = SLogFileNameList[i].RecordCount;
                    }
                    FileIndexInLogListFileName = i;
                    break;
                }

            }

            // Guards against LogList being null, as it is before any ReadFileList, and against an
            // index beyond its slots. The slot is cleared and tagged with the file name so
            // SelectChangeShowLogFile can find it.
            if (LogList != null && LogList.Length >= FileIndexInLogListFileName + 1)
            {
                LogList[FileIndexInLogListFileName].Clear();
                LogListFileName[FileIndexInLogListFileName] = FileLogName;
            }

            // The loop bound is the count just resolved. A count of 0 reads nothing and leaves an
            // empty display.
            for (int i = 0; i < logFileNames[0].RecordCount; i++)
            {
                // The file number is the 1-based Index minus 1. ProductId.IsSP700B() is passed to
                // every read, so ProductId must already come from GetSystemParameters.
                DatalogRecord temp = await _sfcMaster.ReadDatalogRecord((ushort)(logFileNames[0].Index - 1), i, ProductId.IsSP700B());

                // A null record ends reading, and the records already shown and cached stay in
                // place.
                if (temp == null)
                {
                    break;
                }
                // A record whose DataTime is the default value is skipped, and reading continues
                // with the next one.
                if (temp.DataTime == default)
                {
                    continue; // a record with an invalid date: skipped
                }

                DataLog rec =
                    new DataLog((int)temp.No)
                    {
                        Index = (ushort)temp.No,
                        Type = temp.LogRecordTypeString,
                        Time = temp.DataTimeString,
                        Content = temp.LogFactoryContent
                    };
                FileLogRecordList.Add(rec);

                if (LogList != null && LogList.Length >= FileIndexInLogListFileName + 1)
                {
                    LogList[FileIndexInLogListFileName].Add(temp);
                }
            }

            // Set back to true only when the loop completes.
            EnableFilesList = true;
        }

        /// <summary>
        /// Shows a file again from the cache, with no device access. It finds the slot tagged with
        /// FileName by ReadLogFile and rebuilds FileLogRecordList from the cached records. An
        /// unknown name leaves the display as it is. LogListFileName must exist, so ReadFileList
        /// has to run first.
        /// </summary>
        public void SelectChangeShowLogFile(string FileName)
        {
            int i;
            int index = -1;
            // Only files that ReadLogFile has loaded carry a name here. The other slots hold empty
            // strings.
            for (i = 0; i < LogListFileName.Length; i++)
            {
                if (FileName == LogListFileName[i])
                {
                    index = i;
                    break;
                }
            }
            if (index < 0)
            {
                return;
            }

            // Cleared only after a match is found, so a failed lookup keeps the current records on
            // screen.
            FileLogRecordList.Clear();
            FileLogName = SLogFileNameList[index].FileName;

            for (i = 0; i < LogList[index].Count; i++)
            {
                DatalogRecord temp = LogList[index][i];

                DataLog rec =
                    new DataLog((int)temp.No)
                    {
                        Index = (ushort)temp.No,
                        Type = temp.LogRecordTypeString,
                        Time = temp.DataTimeString,
                        Content = temp.LogFactoryContent
                    };
                FileLogRecordList.Add(rec);
            }
        }

        /// <summary>
        /// Set from FileInfo.FileNumber, and only on the first successful info read.
        /// </summary>
        private int _datalogFilesNum;
        public int DatalogFilesNum
        {
            get { return _datalogFilesNum; }
            set
            {
                if (_datalogFilesNum == value)
                {
                    return;
                }

                _datalogFilesNum = value;
                RaisePropertyChanged(nameof(DatalogFilesNum));
            }
        }

        /// <summary>
        /// The name of the file currently shown. ReadFileList clears it, and ReadLogFile and
        /// SelectChangeShowLogFile set it.
        /// </summary>
        private string _fileLogName;
        public string FileLogName
        {
            get { return _fileLogName; }
            set
            {
                if (string.Equals(_fileLogName, value, StringComparison.Ordinal))
                {
                    return;
                }

                _fileLogName = value;
                RaisePropertyChanged(nameof(FileLogName));
            }
        }

        /// <summary>
        /// FileInfo caches the datalog layout, including the NameLength used by the count reads,
        /// for the life of the view model. FileName holds the names from the last successful name
        /// read.
        /// </summary>
        public DatalogFileInfo FileInfo;
        public DatalogFileNames FileName;

        private ReactiveCommand _readFileListCommand;
        private ReactiveCommand _clearDataLogCommand;
        private ReactiveCommand _readFileContentCommand;
        private ReactiveCommand _deleteLogFileCommand;

        public ReactiveCommand ReadFileListCommand
        {
            get { return _readFileListCommand; }
            set
            {
                if (Equals(_readFileListCommand, value))
                {
                    return;
                }

                _readFileListCommand = value;
                RaisePropertyChanged(nameof(ReadFileListCommand));
            }
        }

        public ReactiveCommand ClearDataLogCommand
        {
            get { return _clearDataLogCommand; }
            set
            {
                if (Equals(_clearDataLogCommand, value))
                {
                    return;
                }

                _clearDataLogCommand = value;
                RaisePropertyChanged(nameof(ClearDataLogCommand));
            }
        }

        public ReactiveCommand ReadFileContentCommand
        {
            get { return _readFileContentCommand; }
            set
            {
                if (Equals(_readFileContentCommand, value))
                {
                    return;
                }

                _readFileContentCommand = value;
                RaisePropertyChanged(nameof(ReadFileContentCommand));
            }
        }

        public ReactiveCommand DeleteLogFileCommand
        {
            get { return _deleteLogFileCommand; }
            set
            {
                if (Equals(_deleteLogFileCommand, value))
                {
                    return;
                }

                _deleteLogFileCommand = value;
                RaisePropertyChanged(nameof(DeleteLogFileCommand));
            }
        }

        /// <summary>
        /// Numbered file names, rebuilt by ReadFileList alongside SLogFileNameList, which also
        /// carries the record counts.
        /// </summary>
        private ObservableCollection<LogFileName> _LogFileNameList;
        public ObservableCollection<LogFileName> LogFileNameList
        {
            get { return _LogFileNameList; }
            set
            {
                if (Equals(_LogFileNameList, value))
                {
                    return;
                }

                _LogFileNameList = value;
                RaisePropertyChanged(nameof(LogFileNameList));
            }
        }

        /// <summary>
        /// One entry per file with its record count. ReadLogFile reads and updates the counts here
        /// and uses an entry's position as its cache slot.
        /// </summary>
        private ReactiveList<DataLogFile> _SLogFileNameList;
        public ReactiveList<DataLogFile> SLogFileNameList
        {
            get { return _SLogFileNameList; }
            set
            {
                if (Equals(_SLogFileNameList, value))
                {
                    return;
                }

                _SLogFileNameList = value;
                RaisePropertyChanged(nameof(SLogFileNameList));
            }
        }

        /// <summary>
        /// Records of the file currently shown, rebuilt by ReadLogFile and by
        /// SelectChangeShowLogFile.
        /// </summary>
        private ReactiveList<DataLog> _fileLogRecordList;
        public ReactiveList<DataLog> FileLogRecordList
        {
            get { return _fileLogRecordList; }
            set
            {
                if (Equals(_fileLogRecordList, value))
                {
                    return;
                }

                _fileLogRecordList = value;
                RaisePropertyChanged(nameof(FileLogRecordList));
            }
        }

        public DatalogRecord[] EventLogFileList;
        public DatalogRecord[][] DateLogList;

        /// <summary>
        /// One cached record list per file slot. ReadLogFile fills it and SelectChangeShowLogFile
        /// reads from it.
        /// </summary>
        public List<DatalogRecord>[] LogList;

        /// <summary>
        /// Tags each LogList slot with the name of the file whose records it holds. An empty string
        /// marks a slot not yet loaded.
        /// </summary>
        public string[] LogListFileName;

        /// <summary>
        /// Starts true. It is false only while ReadLogFile is reading records.
        /// </summary>
        private bool _enableFilesList = true;
        public bool EnableFilesList
        {
            get { return _enableFilesList; }
            set
            {
                if (_enableFilesList == value)
                {
                    return;
                }

                _enableFilesList = value;
                RaisePropertyChanged(nameof(EnableFilesList));
            }
        }
    }
}
