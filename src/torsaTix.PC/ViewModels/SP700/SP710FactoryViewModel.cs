/*
 * Sets up the factory-mode view model for an SP710 device reached over Modbus RTU. The constructor
 * binds every UI command to a handler method of this class and seeds calibration fields with
 * starting values. The handlers share the field arrays declared here and the `_sfcMaster`
 * reference, so their results pass between commands through this instance rather than through
 * return values. The base constructor runs first, so `ModbusRtuMaster` holds whatever the base set
 * up before this constructor casts it.
 */
using Acr.UserDialogs;
using CsvHelper;
using CsvHelper.Configuration.Attributes;
using ReactiveUI;
using System.Reactive.Linq;
using System.Windows;
using torsaTix.Modbus;
using torsaTix.Model;
using ReactiveUI.Legacy;
using System.IO;
using MvvmCross;
using MvvmCross.Plugin.File;
using CsvHelper.Configuration;
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace torsaTix.PC.ViewModels
{
    partial class SP710FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        #region SP710 System Parameters

        /// <summary>
        /// Each PTSA control field starts from the matching `SP4xx7xx_CommonPara` constant, so a
        /// new instance uses those shared values until a handler assigns its own. The fields come
        /// in start, step, max and min groups for the 365 set here and the 420 set below.
        /// </summary>
        private ushort ctl_ct365_start = SP4xx7xx_CommonPara.PTSA_Ct365Start;
        private ushort ctl_ct365_step = SP4xx7xx_CommonPara.PTSA_Ct365Step;
        private ushort ctl_T365d_max = SP4xx7xx_CommonPara.PTSA_T365dMax;
        private ushort ctl_T365d_min = SP4xx7xx_CommonPara.PTSA_T365dMin;
        private ushort ctl_Cs365_start = SP4xx7xx_CommonPara.PTSA_Cs365Start;
        private ushort ctl_Cs365_step = SP4xx7xx_CommonPara.PTSA_Cs365Step;
        private ushort ctl_S365d_max = SP4xx7xx_CommonPara.PTSA_S365dMax;
        private ushort ctl_S365d_min = SP4xx7xx_CommonPara.PTSA_S365dMin;

        /// <summary>
        /// Same start, step, max and min pattern as the 365 group above, again copied from
        /// `SP4xx7xx_CommonPara` when the instance is created.
        /// </summary>
        private ushort ctl_ct420_start = SP4xx7xx_CommonPara.PTSA_Ct420Start;
        private ushort ctl_ct420_step = SP4xx7xx_CommonPara.PTSA_Ct420Step;
        private ushort ctl_T420d_max = SP4xx7xx_CommonPara.PTSA_T420dMax;
        private ushort ctl_T420d_min = SP4xx7xx_CommonPara.PTSA_T420dMin;
        private ushort ctl_Cs420_start = SP4xx7xx_CommonPara.PTSA_Cs420Start;
        private ushort ctl_Cs420_step = SP4xx7xx_CommonPara.PTSA_Cs420Step;
        private ushort ctl_S420d_max = SP4xx7xx_CommonPara.PTSA_S420dMax;
        private ushort ctl_S420d_min = SP4xx7xx_CommonPara.PTSA_S420dMin;

        /// <summary>
        /// Each of these three public arrays has four slots and starts zero-filled. Because they
        /// are public fields, a caller can replace a whole array as well as change single elements,
        /// so code that indexes them relies on the length staying four.
        /// </summary>
        public ushort[] PtsaCalDIAD = new ushort[4];
        public ushort[] PtsaCal100AD = new ushort[4];
        public ushort[] PtsaCalNo8AD = new ushort[4];

        /// <summary>
        /// Starts at 100.0 on every new instance and stays there until some handler assigns it.
        /// </summary>
        private float current366 = 100.0f;

        /// <summary>
        /// Seven `ushort` slots, zero-filled at creation. Like the other `Rsv` arrays below, it is
        /// sized here once and never resized in this constructor.
        /// </summary>
        public ushort[] SysRsv = new ushort[7];

        /// <summary>
        /// Forty `ushort` slots, zero-filled. Indexes 0 to 39 are valid, and any index of 40 or
        /// more throws `IndexOutOfRangeException`.
        /// </summary>
        public ushort[] PtsaAdvCalData = new ushort[40];

        /// <summary>
        /// Ten float slots that start at 0.0f. A zero in a slot can therefore mean either "not yet
        /// filled" or a stored zero.
        /// </summary>
        public float[] PtsaRereadValue = new float[10];

        #endregion
        #region CercularSettings SP710 System Parameters

        /// <summary>
        /// Four zero-filled bytes. The arrays in the following regions use the same pattern with
        /// the lengths declared next to them: four, sixteen, seven and two.
        /// </summary>
        public byte[] Rsv = new byte[4];

        #endregion
        #region CircularSettings Conductivity


        public byte[] CondRsv = new byte[4];

        #endregion
        #region CircularSettings TemperaturePara

        public byte[] TemperatureRsv = new byte[16];

        #endregion
        #region CircularSettings pH/ORP-module Parameters

        public ushort[] pHModuleSysRsv = new ushort[7];

        #endregion
        #region CircularSettings Fluorescein Parameters

        public ushort[] FluoresceinRsv = new ushort[2];

        #endregion
        #region CircularSettings Colorimetry Parameters

        /// <summary>
        /// Twelve hard-coded starting AD values, one field per nm-tagged channel. They are fixed
        /// literals rather than copies from a shared parameter class, so changing a default means
        /// editing this list.
        /// </summary>
        private ushort m_1000nm_DI_AD = 2500;
        private ushort m_450nm_DI_AD = 300;
        private ushort m_525nm_DI_AD = 550;
        private ushort m_575nm_DI_AD = 450;
        private ushort m_650nm_DI_AD = 500;
        private ushort m_680nm_DI_AD = 300;
        private ushort m_730nm_DI_AD = 1400;
        private ushort m_810nm_DI_AD = 1300;
        private ushort m_830nm_DI_AD = 200;
        private ushort m_850nm_DI_AD = 100;
        private ushort m_890nm_DI_AD = 1400;
        private ushort m_940nm_DI_AD = 1300;

        /// <summary>
        /// Eight slots are allocated here but none is filled in this constructor. Code that reads
        /// an element must first make sure it has been set.
        /// </summary>
        public SP700ColorParameter[] ColorMethod = new SP700ColorParameter[8];

        #endregion
        #region SFC Commands

        /// <summary>
        /// Starts true, so the first handler that checks it sees that an update is needed.
        /// </summary>
        private bool needUpdateTestUI = true;

        #endregion


        /// <summary>
        /// Passes the tab name "Factory", the device and the product id to the base class, then
        /// creates every command. Every command handler is bound before the constructor returns, so
        /// the view never sees a null command property.
        /// </summary>
        public SP710FactoryViewModel(ModbusRtuDevice device, ProductId id) : base("Factory", device, id)
        {
            // The `as` cast returns null instead of throwing when the base master is not an
            // `SP700ModbusRtuMaster`. Handlers that use `_sfcMaster` would then be working with a
            // null reference.
            _sfcMaster = ModbusRtuMaster as SP700ModbusRtuMaster;
            // `CreateFromTask` runs the async handler each time the command executes. While a run
            // is in progress, ReactiveUI reports the command as not executable, so a second click
            // cannot start an overlapping device operation.
            this.SysRestartBTLECommand = ReactiveCommand.CreateFromTask(RebootBTLEModel);
            // The `<string>` type argument means the view must supply a string CommandParameter,
            // which is passed straight to `SetWorkStatus`.
            this.SetWorkStatusCommand = ReactiveCommand.CreateFromTask<string>(SetWorkStatus);
            this.GetWorkStatusCommand = ReactiveCommand.CreateFromTask(GetWorkStatus);
            this.GetPtsaMeasureStatusCommand = ReactiveCommand.CreateFromTask(GetPtsaMeasureStatus);
            this.EnablePtsaMeasureCommand = ReactiveCommand.CreateFromTask(EnablePtsaMeasure);
            this.DisablePtsaMeasureCommand = ReactiveCommand.CreateFromTask(DisablePtsaMeasure);
            this.GetFlcnMeasureStatusCommand = ReactiveCommand.CreateFromTask(GetFlcnMeasureStatus);
            this.EnableFlcnMeasureCommand = ReactiveCommand.CreateFromTask(EnableFlcnMeasure);
            this.DisableFlcnMeasureCommand = ReactiveCommand.CreateFromTask(DisableFlcnMeasure);
            // These three language commands take a bool parameter from the binding rather than a
            // string.
            this.ReadLanguageCommand = ReactiveCommand.CreateFromTask<bool>(GetLanguage);
            this.SetEnglishCommand = ReactiveCommand.CreateFromTask<bool>(SetLanguageEnglish);
            this.SetChineseCommand = ReactiveCommand.CreateFromTask<bool>(SetLanguageChinese);

            this.SysReadCommand = ReactiveCommand.CreateFromTask(GetSystemParameters);
            this.SysSetSerialCommand = ReactiveCommand.CreateFromTask(SetSystemSerial);
            this.SysSetHardVersionCommand = ReactiveCommand.CreateFromTask(SetSystemHardversion);
            this.SysSetDeviceNameCommand = ReactiveCommand.CreateFromTask<bool>(SetSystemDeviceName);
            this.SetPowerOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysPowerOffTime);
            this.SetScreenOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysScreenOffTime);
            this.SetPNCommand = ReactiveCommand.CreateFromTask(SetPN);
            this.OnlySetPNCommand = ReactiveCommand.CreateFromTask(OnlySetPN);
            this.SetPN710Command = ReactiveCommand.CreateFromTask(SetSP710PN);
            this.SetPN710BCommand = ReactiveCommand.CreateFromTask(SetSP710BPN);
            this.SetPN710USCommand = ReactiveCommand.CreateFromTask(SetSP710USPN);
            this.SetPN710BUSCommand = ReactiveCommand.CreateFromTask(SetSP710BUSPN);
            this.SetPN710CACommand = ReactiveCommand.CreateFromTask(SetSP710CAPN);
            this.SetPN710BCACommand = ReactiveCommand.CreateFromTask(SetSP710BCAPN);
            this.SysFactoryDefaultCommand = ReactiveCommand.CreateFromTask(SetFactoryDefault);

            this.EnableFlcnCommand = ReactiveCommand.CreateFromTask(EnableFlcnModel);
            this.DisableFlcnCommand = ReactiveCommand.CreateFromTask(DisableFlcnModel);

            this.PtsaReadCommand = ReactiveCommand.CreateFromTask(GetPtsaParameters);
            this.PtsaWriteCommand = ReactiveCommand.CreateFromTask(SetPtsaParameters);
            this.PtsaAutoCurrentCommand = ReactiveCommand.CreateFromTask(PtsaAutoCurrent);
            this.PtsaAutoReadCommand = ReactiveCommand.CreateFromTask(PtsaAutoReadPara);
            this.PtsaAutoWriteCommand = ReactiveCommand.CreateFromTask(PtsaAutoWritePara);
            this.PtsaReadAdCommand = ReactiveCommand.CreateFromTask(PtsaReadAD);
            this.PtsaAdvCalCommand = ReactiveCommand.CreateFromTask(PtsaAdvCal);
            this.PtsaAdvCalReadCommand = ReactiveCommand.CreateFromTask(PtsaReadAdvCalResult);
            this.PtsaAdvCaculateCommand = ReactiveCommand.CreateFromTask(PtsaAdvCalCaculate);
            this.PtsaAdvCaculateNewCommand = ReactiveCommand.CreateFromTask(PtsaAdvCalCaculateNew);
            this.PtsaAdvCalWriteCommand = ReactiveCommand.CreateFromTask(PtsaAdvCalWrite);
            this.PtsaMeasureCommand = ReactiveCommand.CreateFromTask(PtsaReadValue);
            this.PtsaCalZeroCommand = ReactiveCommand.CreateFromTask(PtsaReadCalZeroValue);
            this.PtsaSetCalSolutionCommand = ReactiveCommand.CreateFromTask(PtsaSetCalSolution);
            this.PtsaReadCalSolutionCommand = ReactiveCommand.CreateFromTask(PtsaReadCalSolution);
            this.PtsaRereadCommand = ReactiveCommand.CreateFromTask(PtsaReread);
            // `ReactiveCommand.Create` wraps a synchronous handler. It runs on the executing
            // thread and has no task to await, unlike the `CreateFromTask` commands around it.
            this.PtsaShowRereadValueCommand = ReactiveCommand.Create(PtsaShowRereadValue);
            this.PtsaParaSaveCommand = ReactiveCommand.Create(PtsaSaveInfo);
            #region for PTSA2.0
            this.Ptsa2ReadCommand = ReactiveCommand.CreateFromTask(GetPtsaParameters2);
            this.Ptsa2WriteCommand = ReactiveCommand.CreateFromTask(SetPtsaParameters2);
            this.PtsaEnableCommand = ReactiveCommand.CreateFromTask(PtsaEnable);
            // Sets the initial run-status text before any PTSA command has executed.
            PtsaRunStatus = "StartPtsa";
            this.PtsaADTestCommand = ReactiveCommand.CreateFromTask(PtsaADTest);
            this.PtsaCurrentStep = 20;//(360 - 340)/10 +1 = 20
            this.PtsaT1AutoSetCommand = ReactiveCommand.CreateFromTask(PtsaAutoSetT1);
            this.PtsaStartTestCommand = ReactiveCommand.CreateFromTask(PtsaTestStart);
            this.PtsaReadTestCommand = ReactiveCommand.CreateFromTask(PtsaReadTestData);
            this.PtsaGetCurCommand = ReactiveCommand.CreateFromTask(PtsaGetCurrent);
            // The set-current and PC auto-current commands take a string parameter.
            // `PtsaStopAutoCurrent`, bound just below, is synchronous and takes none.
            this.PtsaSetCurCommand = ReactiveCommand.CreateFromTask<string>(PtsaSetCurrent);
            this.PtsaPCAutoCurCommand = ReactiveCommand.CreateFromTask<string>(PCPtsaAutoCurrent);
            this.PtsaStopPCAutoCurCommand = ReactiveCommand.Create(PtsaStopAutoCurrent);
            this.PtsatMeasureDICommand = ReactiveCommand.CreateFromTask(PtsaMeasureDI);
            this.PtsatMeasure100Command = ReactiveCommand.CreateFromTask(PtsaMeasure100);
            this.PtsatMeasureNO8Command = ReactiveCommand.CreateFromTask(PtsaMeasureNO8);
            this.PtsaCalibrateCommand = ReactiveCommand.Create(PtsaCalibrate);
            this.PtsaWriteSlopeCommand = ReactiveCommand.CreateFromTask(PtsaCalWriteSlope);
            this.PtsatCaculateT1Command = ReactiveCommand.Create(PtsaCaculateT1);
            this.PtsatWriteT1Command = ReactiveCommand.CreateFromTask(PtsaCalWriteT1);
            // Six PGA commands, one per compensation setting: 200, 100, 50, 20, 10 and 5. Each is
            // bound to its own parameterless handler rather than to one shared handler with a
            // parameter.
            this.Ptsa2Set200PGACommand = ReactiveCommand.CreateFromTask(Ptsa2SetCompensationPGA200);
            this.Ptsa2Set100PGACommand = ReactiveCommand.CreateFromTask(Ptsa2SetCompensationPGA100);
            this.Ptsa2Set50PGACommand = ReactiveCommand.CreateFromTask(Ptsa2SetCompensationPGA50);
            this.Ptsa2Set20PGACommand = ReactiveCommand.CreateFromTask(Ptsa2SetCompensationPGA20);
            this.Ptsa2Set10PGACommand = ReactiveCommand.CreateFromTask(Ptsa2SetCompensationPGA10);
            this.Ptsa2Set5PGACommand = ReactiveCommand.CreateFromTask(Ptsa2SetCompensationPGA5);
            #endregion
            this.CondReadCommand = ReactiveCommand.CreateFromTask(GetCondParameters);
            this.CondWriteCommand = ReactiveCommand.CreateFromTask(SetCondParameters);
            this.CondCalRCommand = ReactiveCommand.CreateFromTask(ConductivityCalResistor);
            this.SetCondCalibSolutionCommand = ReactiveCommand.CreateFromTask(SetCalCondSolution);
            this.CalibrateCondCommand = ReactiveCommand.CreateFromTask(CalibrateConductivity);
            this.MeasureCondCommand = ReactiveCommand.CreateFromTask(MeasureConductivity);
            this.CondTestDataCommand = ReactiveCommand.CreateFromTask(GetCondTestData);

            this.TemperatureReadCommand = ReactiveCommand.CreateFromTask(GetTemperatureParameters);
            this.TemperatureWriteCommand = ReactiveCommand.CreateFromTask(SetTemperatureParameters);
            // Temperature reading takes a string parameter. The calculate and save steps that
            // follow are synchronous, so they work only on values already held by the instance.
            this.TemperatureCalCommand = ReactiveCommand.CreateFromTask<string>(ReadTemperature);
            this.TemperatureCalCaculateCommand = ReactiveCommand.Create(TemperatureCaculate);
            this.TemperatureCalResultWriteCommand = ReactiveCommand.CreateFromTask(TemperatureCalResultWrite);
            this.TemperatureCalSaveInfoCommand = ReactiveCommand.Create(TemperatureSaveInfo);

            this.pHORPReadCommand = ReactiveCommand.CreateFromTask(GetpHORPParameters);
            this.pHORPWriteCommand = ReactiveCommand.CreateFromTask(SetpHORPParameters);
            this.pHORPRestoreParaCommand = ReactiveCommand.CreateFromTask(RestorepHORPParameters);
            this.pHORPReadTestDataCommand = ReactiveCommand.CreateFromTask(GetpHTestData);
            this.pHORPWritePNCommand = ReactiveCommand.CreateFromTask<string>(SetpHOrpModulePN);

            // pH calibration takes a string parameter, while the ORP commands below take none.
            this.CalibratepHCommand = ReactiveCommand.CreateFromTask<string>(CalibratepH);
            this.MeasurepHCommand = ReactiveCommand.CreateFromTask(MeasurepH);
            this.SetOrpCalSolutionCommand = ReactiveCommand.CreateFromTask(SetOrpCalibSolution);
            this.CalibrateORPCommand = ReactiveCommand.CreateFromTask(CalibrateOrp);
            this.MeasureORPCommand = ReactiveCommand.CreateFromTask(MeasureOrp);

            this.FluoresceinReadCommand = ReactiveCommand.CreateFromTask(GetFluoresceinParameters);
            this.FluoresceinWriteCommand = ReactiveCommand.CreateFromTask(SetFluoresceinParameters);
            this.FluoresceinMeaureCommand = ReactiveCommand.CreateFromTask(FlcnMeasure);
            // Fluorescein controls start hidden (Collapsed, not Hidden, so they also take no
            // layout space) until some handler changes this property.
            this.FluoresceinVisibility = Visibility.Collapsed;
            this.FluoresceinReadAdCommand = ReactiveCommand.CreateFromTask<string>(FluoresceinReadAd);
            this.FluoresceinAutoCurrentCommand = ReactiveCommand.CreateFromTask<string>(FluoresceinAutoCurrent);
            this.FlcnGetCurCommand = ReactiveCommand.CreateFromTask(FlcnGetCurrent);
            this.FlcnSetCurCommand = ReactiveCommand.CreateFromTask<string>(FlcnSetCurrent);
            this.FlcnPCAutoCurCommand = ReactiveCommand.CreateFromTask<string>(PCFlcnAutoCurrent);

            // The list is created before the commands that fill it, so a read command never finds
            // a null collection.
            ColorimetryMethodList = new ReactiveList<Sp700ColorMethod>();
            this.ReadMethodCommad = ReactiveCommand.CreateFromTask(GetColorimetryMethod);
            this.WriteMethodCommad = ReactiveCommand.CreateFromTask(SetColorimetryMethod);
            this.ColorSetCurMethodCommand = ReactiveCommand.CreateFromTask(SetColorCurMethod);
            this.ColorZeroCurMethodCommand = ReactiveCommand.CreateFromTask(ColorZeroCurMethod);
            this.ColorMeasureCurMethodCommand = ReactiveCommand.CreateFromTask(ColorMeasureCurMethod);
            this.ColorCalBlankCommand = ReactiveCommand.CreateFromTask(ColorCalBlank);
            this.ColorSetSampleValueCommand = ReactiveCommand.CreateFromTask(ColorSetSample);
            this.ColorCalSlopeCommand = ReactiveCommand.CreateFromTask(ColorCalSlope);
            this.ColorSetDefaultCommand = ReactiveCommand.CreateFromTask(ColorCalResumeDefault);

            //pH or ORP module
            this.pHModuleParaReadCommand = ReactiveCommand.CreateFromTask(pHModuleGetParameters);

            this.pHModuleSysReadCommand = ReactiveCommand.CreateFromTask(pHModuleGetSystemParameters);

            //PTSA T1(342nm)
            Ptsat1Start = 0.051029f;
            // Together with the start value of 0.051029 just set, T1 begins inside the range 0 to
            // 0.1. Four steps of 0.01 upward reach 0.091029, and a fifth would pass the 0.1
            // maximum.
            Ptsat1Step = 0.01f;
            Ptsat1Max = 0.1f;
            Ptsat1Min = 0f;
            // The end-point window runs from 97 to 100.5, so a value of 98 lies inside it and 101
            // lies above it.
            PtsaEndPointMax = 100.5f;
            PtsaEndPointMin = 97f;

            // The chained assignment sets `IsNewCal` to true and then sets `IsOldCal` to that same
            // result, so both flags start true.
            IsOldCal = IsNewCal = true;

            // A synchronous command that takes a string parameter. It is the only `Create<string>`
            // binding in this constructor.
            SP710ParaSaveCommand = ReactiveCommand.Create<string>(SP710ParameterSave);

            this.ReadFileListCommand = ReactiveCommand.CreateFromTask(ReadFileList);
            this.ClearDataLogCommand = ReactiveCommand.CreateFromTask(ClearAllDataLog);
            // These log collections are created after the commands that use them. That is still
            // fine, because no command can execute before the constructor has finished.
            LogFileNameList = new ObservableCollection<LogFileName>();
            SLogFileNameList = new ReactiveList<DataLogFile>();
            FileLogRecordList = new ReactiveList<DataLog>();
        }

    }
}
