/*
 * A factory-setup view model for an SP910 Modbus device, spread over several partial files. The
 * constructor binds every UI action to a ReactiveUI command that wraps an async handler; most
 * handlers live in other partial files. OnLoaded runs a fixed startup sequence once: work status,
 * system parameters, an optional upgrade-support check based on version comparison, then PTSa,
 * residual-chlorine, turbidity and colorimetry reads. All device traffic goes through the shared
 * _sfcMaster, and handlers report progress by appending lines to the shared Message text. A small
 * version parser splits strings into digit runs, so text such as "v1.0r259" can be compared
 * numerically.
 */
using System;
using Acr.UserDialogs;
using MvvmCross.Plugin.File;
using MvvmCross.ViewModels;
using Newtonsoft.Json;
using ReactiveUI;
using ReactiveUI.Legacy;
using System.Reactive;
using System.Threading.Tasks;
using torsaTix.Model;
using torsaTix.Modbus;
using torsaTix.PC.ViewModels;
using System.Resources;
using System.Windows;

namespace torsaTix.PC.ViewModels
{
  internal partial class SP910FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        public ushort[] SysRsv = new ushort[7];                              // SP910 系统保留参数
        public ushort[] PtsaAdvCalData = new ushort[40];                     // Ptsa高级校准数据求解
        public ushort[] PtsaRsv = new ushort[8];                             // Ptsa保留参数
        /// <summary>
        /// Kept as given; nothing in this part reads it.
        /// </summary>
        private int _ptsaParamIndex = 256;                                   // PTSa参数指数
        public ushort[] FluoresceinRsv = new ushort[13];                     // 余氯保留参数
        public float[] TurbidityRsv = new float[4];                          // 浑浊度校准保留参数
        /// <summary>
        /// A 3 by 2 by 3 buffer, 18 values in total; how it is indexed is decided by the turbidity
        /// code that fills it.
        /// </summary>
        public ushort[,,] TurbiditySampleReg = new ushort[3, 2, 3];          // 浑浊度校准数据寄存器 保存样品数据
        
        /// <summary>
        /// Both turbidity visibilities start Hidden, so the view shows neither turbidity model
        /// until something else sets one of them.
        /// </summary>
        private Visibility _isOldTurb = Visibility.Hidden;                    //老浊度Model可见性
        private Visibility _isNewTurb = Visibility.Hidden;                    //新浊度Model可见性
        public ushort[] EPARsv = new ushort[8];                              // EPA浑浊度标定保留数据
        public ushort[] ISORsv = new ushort[8];                              // ISO浑浊度标定保留数据
        public SP910ColorimetryLedInfo ColorLedInfo = new SP910ColorimetryLedInfo();    //总色参数
        public SP910ColorimetryParameter1 ColorimetryPara1 = new SP910ColorimetryParameter1();  //标准比色参数
        public SP910ColorimetryParameter2 ColorimetryPara2 = new SP910ColorimetryParameter2();    //光路差异比色参数
        public SP910ColorimetryParameter3 DColorimetryPara3 = new SP910ColorimetryParameter3();
        public SP910ColorimetryParameter4 TColorimetryPara = new SP910ColorimetryParameter4();
        
        /// <summary>
        /// Starts at one, not zero.
        /// </summary>
        private int _shieldCheckNum = 1;                                    //当前EP分析仪屏蔽检验组数
        /// <summary>
        /// The base class receives the tab name "Factory" together with the device and product id.
        /// </summary>
        public SP910FactoryViewModel(ModbusRtuDevice modbusDevice, ProductId id) : base("Factory", modbusDevice, id)
        {

            // The "as" cast leaves _sfcMaster null when the base master is not an
            // SP910ModbusRtuMaster; the handlers in this part check for null and return without
            // sending anything.
            _sfcMaster = ModbusRtuMaster as SP910ModbusRtuMaster;
            Sp910ModbusDevice = modbusDevice;
            Sp910Id = id;
            // CreateFromTask turns each async method into a bindable command; the generic forms
            // pass the view's command parameter through, for example the string selection used by
            // SetWorkStatus.
            RebootBTLECommand = ReactiveCommand.CreateFromTask(RebootBTLEModel);
            SetWorkStatusCommand = ReactiveCommand.CreateFromTask<string>(SetWorkStatus);
            GetWorkStatusCommand = ReactiveCommand.CreateFromTask(GetWorkStatus);
            //系统读写命令
            SetChinaParaCommand = ReactiveCommand.CreateFromTask<bool>(SetChinaPara);
            SetForeignParaCommand = ReactiveCommand.CreateFromTask<bool>(SetForeignPara);
            SysSetDeviceNameCommand = ReactiveCommand.CreateFromTask(SetSystemDeviceName);
            SysSetSerialCommand = ReactiveCommand.CreateFromTask(SetSystemSerial);
            SysSetHardVersionCommand= ReactiveCommand.CreateFromTask(SetSystemHardversion);
            SysSetChemtreatFlagCommand = ReactiveCommand.CreateFromTask<string>(SetSysChemtreatFlag);
            SysSetScreenOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysScreenOffTime);
            SysSetPowerOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysPowerOffTime);
            SysSetPNCommand= ReactiveCommand.CreateFromTask(SetDevicePN);
            SysReadCommand = ReactiveCommand.CreateFromTask(GetSystemParameters);
            SysSetSP910Command = ReactiveCommand.CreateFromTask(SetDevice910);
            SysSetSP910CTCommand = ReactiveCommand.CreateFromTask(SetDevice910CT);
            SysSetSP910HAOSHICommand = ReactiveCommand.CreateFromTask(SetDevice910HAOSHI);
            SysSetSP910CRESTCommand = ReactiveCommand.CreateFromTask(SetDevice910CREST);
            SysSetSP910USCommand = ReactiveCommand.CreateFromTask(SetDevice910US);
            SysChangeTurbTypeCommand = ReactiveCommand.CreateFromTask<bool>(ChangeTurbType);
            SysFactoryDefaultCommand = ReactiveCommand.CreateFromTask(SetFactoryDefault);
            DeskMenuReadCommand = ReactiveCommand.CreateFromTask(GetDeskMenu);
            DeskMenuWriteCommand = ReactiveCommand.CreateFromTask(SetDeskMenu);

            //PTSa读写命令
            PtsaReadCommand = ReactiveCommand.CreateFromTask<bool>(GetPtsaParameters);
            PtsaWriteCommand = ReactiveCommand.CreateFromTask<bool>(SetPtsaParameters);
            PtsaAutoCurrentCommand = ReactiveCommand.CreateFromTask(PtsaAutoCurrent);
            PtsaReadAdCommand= ReactiveCommand.CreateFromTask(PtsaReadAD);
            PtsaAdvCalCommand = ReactiveCommand.CreateFromTask(PtsaAdvCal);
            PtsaAdvCalReadCommand = ReactiveCommand.CreateFromTask(PtsaReadAdvCalResult);
            PtsaAdvCaculateCommand = ReactiveCommand.CreateFromTask(PtsaAdvCalCaculate);
            PtsaAdvCalWriteCommand = ReactiveCommand.CreateFromTask(PtsaAdvCalWrite);
            //测量Ptsa值
            PtsaMeasureCommand = ReactiveCommand.CreateFromTask(PtsaReadValue);
            PtsaCalZeroCommand = ReactiveCommand.CreateFromTask(PtsaReadCalZeroValue);
            PtsaSetCalSolutionCommand = ReactiveCommand.CreateFromTask(PtsaSetCalSolution);
            PtsaReadCalSolutionCommand = ReactiveCommand.CreateFromTask(PtsaReadCalSolution);
            PtsaReadS365DataCommand = ReactiveCommand.CreateFromTask(PtsaReadS365Data);
            PtsaShieldCheckCommand = ReactiveCommand.CreateFromTask(PtsaShieldCheck);
            // Starting values for the PTSa T1 start, step and limits and for the end-point window;
            // they are set here, before the auto-set command is created, and the view can change
            // them later.
            Ptsat1Start = 0.051029f;
            Ptsat1Step = 0.01f;
            Ptsat1Max = 0.1f;
            Ptsat1Min = 0.0f;
            PtsaEndPointMax = 100.5f;
            PtsaEndPointMin = 97.0f;
            PtsaT1AutoSetCommand = ReactiveCommand.CreateFromTask(PtsaAutoSetT1);

            //余氯读写命令
            FluoresceinVisibility=Visibility.Collapsed;
            FluoresceinReadCommand = ReactiveCommand.CreateFromTask(GetFluoresceinParameters);
            FluoresceinWriteCommand = ReactiveCommand.CreateFromTask(SetFluoresceinParameters);
            FluoresceinReadAdCommand = ReactiveCommand.CreateFromTask<string>(FluoresceinReadAd);
            FluoresceinAutoCurrentCommand = ReactiveCommand.CreateFromTask<string>(FluoresceinAutoCurrent);
            //测量余氯值
            FlcnMeasureCommand = ReactiveCommand.CreateFromTask(FlcnReadValue);
            FlcnCalZeroCommand = ReactiveCommand.CreateFromTask(FlcnReadCalZeroValue);
            FlcnSetCalLowSolutionCommand = ReactiveCommand.CreateFromTask(FlcnSetCalLowSolution);
            FlcnSetCalMidSolutionCommand = ReactiveCommand.CreateFromTask(FlcnSetCalLMidSolution);
            FlcnSetCalHighSolutionCommand = ReactiveCommand.CreateFromTask(FlcnSetCalLHighSolution);
            //余氯值
            FlcnCalLowSolutionCommand = ReactiveCommand.CreateFromTask(FlcnReadCalLowSolution);
            FlcnCalMidSolutionCommand = ReactiveCommand.CreateFromTask(FlcnReadCalMidSolution);
            FlcnCalHighSolutionCommand = ReactiveCommand.CreateFromTask(FlcnReadCalHighSolution);

            //浊度读写命令
            TurbidityReadCommand = ReactiveCommand.CreateFromTask(GetTurbidityParameters);
            TurbidityWriteCommand = ReactiveCommand.CreateFromTask<bool>(SetTurbidityParameters);
            TurbidityReadAdCommand = ReactiveCommand.CreateFromTask<string>(TurbidityReadAd);
            TurbidityAutoCurrentCommand = ReactiveCommand.CreateFromTask<string>(TurbidityAutoCurrent);
            //测量浑浊度值
            TurbidityMeasureCommand = ReactiveCommand.CreateFromTask(TurbidityReadValue);
            TurbidityCalZeroCommand = ReactiveCommand.CreateFromTask(TurbidityReadCalZeroValue);
            TurbiditySetCalLowSolutionCommand = ReactiveCommand.CreateFromTask(TurbiditySetCalSample1);
            TurbiditySetCalHighSolutionCommand = ReactiveCommand.CreateFromTask(TurbiditySetCalSample2);
            //浑浊度
            TurbidityCalSolutionLow = 50.0f;
            TurbidityCalSolutionHigh = 100.0f;
            TurbidityCalLowSolutionCommand = ReactiveCommand.CreateFromTask(TurbidityReadCalSample1);
            TurbidityCalHighSolutionCommand = ReactiveCommand.CreateFromTask(TurbidityReadCalSample2);
            //浊度EPA 命令
            EPATurbReadCommand = ReactiveCommand.CreateFromTask<bool>(GetTurbParametersEPA);
            EPATurbWriteCommand = ReactiveCommand.CreateFromTask<bool>(SetTurbParametersEPA);
            //浊度ISO  命令
            ISOTurbReadCommand = ReactiveCommand.CreateFromTask<bool>(GetTurbParametersISO);
            ISOTurbWriteCommand = ReactiveCommand.CreateFromTask<bool>(SetTurbParametersISO);
            //浊度AD 命令
            NewTurbAutoCurrentCommand = ReactiveCommand.CreateFromTask<string>(NewTurbAutoCurrent);
            NewTurbReadAdCommand = ReactiveCommand.CreateFromTask<string>(NewTurbReadAd);
            //总色标定命令
            ColorimetryDefaultMethodList = new ReactiveList<Sp910ColorMethod>{ };
            ColorimetryDefaultMethod3LedList = new ReactiveList<Sp910ColorMethod3Led> { };
            ColorDoubleMethodList = new ReactiveList<Sp910ColorMethod_2LED> { };
            ColorTMethodList = new ReactiveList<Sp910ColorMethod_3LED> { };
            // Seven fixed entries offered for LED selection, kept in the order written here.
            LedList = new ReactiveList<string>
            {
                "560",
                "570",
                "455",
                "525",
                "365",
                "630",
                "420"

            };
            // Read and write commands for the default, two-LED and three-LED method tables take a
            // bool parameter from the view.
            ReadDefaultMethodCommad = ReactiveCommand.CreateFromTask<bool>(GetColorDefaultMethod);
            WriteDefaultMethodCommad = ReactiveCommand.CreateFromTask<bool>(SetColorDefaultMethod);

            ReadDColorMethodCommad = ReactiveCommand.CreateFromTask<bool>(GetDColorMethod);
            WriteDColorMethodCommad = ReactiveCommand.CreateFromTask<bool>(SetDColorMethod);

            ReadTColorMethodCommad = ReactiveCommand.CreateFromTask<bool>(GetTColorMethod);
            WriteTColorMethodCommad = ReactiveCommand.CreateFromTask<bool>(SetTColorMethod);
   

            ReadDefaultMethod3LedCommad = ReactiveCommand.CreateFromTask(GetColorimetryDefaultMethod3Led);
            WriteDefaultMethod3LedCommad = ReactiveCommand.CreateFromTask(SetColorimetryMethod3);
            //总色灯光校准
            ColorimetryLedList = new ReactiveList<Sp910ColorLed> { };
            ReadColorLedCommad = ReactiveCommand.CreateFromTask(GetColorimetryLedInfo);
            WriteColorLedCommand = ReactiveCommand.CreateFromTask(SetColorimetryLedInfo);

            ColorReadADCommand = ReactiveCommand.CreateFromTask(ColorReadAD);
            ColorAutoCurrentCommand = ReactiveCommand.CreateFromTask(ColorAutoCurrent);
            ColorSetCurMethodCommand = ReactiveCommand.CreateFromTask(SetColorCurMethod);
            ColorZeroCurMethodCommand = ReactiveCommand.CreateFromTask(ColorZeroCurMethod);
            ColorMeasureCurMethodCommand = ReactiveCommand.CreateFromTask(ColorMeasureCurMethod);
            //总色标定
            ColorCalBlankCommand = ReactiveCommand.CreateFromTask(ColorCalBlank);
            ColorSetSampleValueCommand = ReactiveCommand.CreateFromTask(ColorSetSample);
            ColorCalSlopeCommand = ReactiveCommand.CreateFromTask(ColorCalSlope);
            ColorSetDefaultCommand = ReactiveCommand.CreateFromTask(ColorCalResumeDefault);
            //保存到本地
            SP910ParaSaveCommand = ReactiveCommand.CreateFromTask<string>(SP910ParameterSave);
            //16毫米比色皿测试
            Color16mmTestCommand = ReactiveCommand.CreateFromTask<bool>(ColorTest16mm);
            // Create rather than CreateFromTask, because these two handlers run synchronously.
            Color16mmShowAllCommand = ReactiveCommand.Create(Color16mmShowAll);
            Color16mmSaveExcelCommand = ReactiveCommand.Create(Test16mmSaveAsExcel);
        }


        /// <summary>
        /// async void lets the view call this as an event handler, so the caller cannot await it or
        /// see its exceptions.
        /// </summary>
        public async void OnLoaded()
        {

            if (!_loaded)
            {
                // _loaded is set before the first await, so a second load event that arrives while
                // the reads are still running does not start the sequence again.
                _loaded = true;
                PtsaAdvWriteEnable = false;
                // Resets the advanced PTSa calibration state before any reads, with writing
                // disabled and the sample counter at zero.
                PtsaAdvCalNum = 0;

                // Default residual-chlorine calibration levels of 50, 250 and 500, set only on the
                // first load.
                FlcnCalSolutionLow = 50.0f;
                FlcnCalSolutionMid = 250.0f;
                FlcnCalSolutionHigh = 500.0f;

                // Each read awaits the one before it, so requests go to the device strictly one
                // after another in this order.
                await GetWorkStatus();          //获取工艺状态
                await GetSystemParameters();    //获取系统参数

                // The version check comes right after the system parameter read. Example:
                // "v1.0r260" splits into 1, 0, 260 and "v1.0r259" into 1, 0, 259; the first two
                // parts match and 260 > 259, so the result is 1 and the boot version is queried. A
                // null SysSoftVersion compares as -1 and skips the query.
                if (CompareVersions(SysSoftVersion, "v1.0r259") >= 0) 
                {
                    ushort[] data = await _sfcMaster.ReadBootVersion();
                    // The upgrade option is shown only when the boot version read succeeds and its
                    // first register is at least 259; otherwise IsSupportUprage keeps its current
                    // value.
                    if ((data != null) && (data[0] >= 259))
                    {
                        IsSupportUprage = Visibility.Visible;
                    }
                }

                await GetPtsaParameters();      //获取pH/Ptsa校准参数
                await GetFluoresceinParameters();           //读取余氯校准参数
                // Only one turbidity model is read: the old one if it is visible, otherwise EPA
                // and ISO data for the new one. If neither is Visible, no turbidity parameters are
                // read.
                if (IsOldTurb == Visibility.Visible)
                    await GetTurbidityParameters();         //读取浑浊测量参数
                else if (IsNewTurb == Visibility.Visible)
                {
                    await GetTurbParametersEPA();       //读取EPA数据；
                    await GetTurbParametersISO();      //读取ISO数据；
                }

                // Colorimetry LED info is read last, whatever the turbidity branch did.
                await GetColorimetryLedInfo();
                
            }
        }//OnLoaded()

        //通过版本号获取版本号的数字
        private int _GetNumFromVersion(string Version, int Index)
        {
            // Returns the Index-th run of decimal digits (counting from zero) as an integer, or -1
            // if there are fewer runs. Any non-digit ends a run. Example: "v1.0r259" has the runs
            // 1, 0 and 259, so Index 2 gives 259 and Index 3 gives -1; an empty string always
            // gives -1.
            int i;
            int n = 0;          //总数
            bool Flag = false;     //Falg=1表示有数字
            int SectionCount = 0;
            for (i = 0; i < Version.Length; i++)
            {
                if ('0' <= Version[i] && Version[i] <= '9') //为数字
                {
                    // Digits are added up only inside the wanted run; earlier runs are skipped
                    // over, but they still count toward SectionCount.
                    if (SectionCount == Index)
                    {
                        n *= 10;
                        n += Version[i] - '0';
                    }
                    Flag = true;
                }
                else
                {
                    // Flag means a digit run has just ended, so a row of separators such as "1..2"
                    // counts as one break, and Index 1 still gives 2.
                    if (Flag)//看前一项有没有数字
                    {
                        if (SectionCount == Index)
                        {
                            return n;
                        }
                        SectionCount++;
                    }
                    // n is cleared at every non-digit, so the next run starts again from zero;
                    // leading zeros have no effect, and "007" gives 7.
                    n = 0;
                    Flag = false;
                }
            }
            // Handles a string that ends in digits; without this check the last run could never be
            // returned.
            if (Flag)//看最后一项有没有数字
            {
                if (SectionCount == Index)
                {
                    return n;
                }

            }
            return -1;
        }

        //比较版本号大小
        private int CompareVersions(string Version1, string Version2)
        {
            // A null first version sorts below everything, so a device that has not reported a
            // version fails any "at least" check.
            if (Version1 == null)
            {
                return -1;
            }
            int Num1, Num2;
            bool Num1Exist, Num2Exist;
            int i = 0;
            // Compares the digit runs pairwise from left to right; letters and separators are
            // ignored, so "v1.0r259" equals "1.0.259".
            while (true)
            {
                Num1 = _GetNumFromVersion(Version1, i);
                // A missing run counts as 0, so "1.0" equals "1", and "1.0.1" is greater than "1".
                if (Num1 < 0)
                {
                    Num1Exist = false;
                    Num1 = 0;
                }
                else
                {
                    Num1Exist = true;
                }
                Num2 = _GetNumFromVersion(Version2, i);
                if (Num2 < 0)
                {
                    Num2Exist = false;
                    Num2 = 0;
                }
                else
                {
                    Num2Exist = true;
                }

                if (Num1 > Num2)
                {
                    return 1;
                }
                if (Num1 < Num2)
                {
                    return -1;
                }
                // The loop ends with 0 only when both strings have run out of runs; equal values
                // alone move on to the next index.
                if (Num1Exist == false && Num2Exist == false)
                {
                    return 0;
                }
                i++;
            }
        }

        /// <summary>
        /// 重启蓝牙模块
        /// </summary>
        /// <returns></returns>
        public async Task RebootBTLEModel()
        {
            // With no SP910 master nothing is sent and Message is left unchanged.
            if (_sfcMaster != null)
            {
                var res = await _sfcMaster.RebootBTLE();
                if (res == true)
                {
                    // Message grows as a log: each result is appended on a new line and never
                    // replaces earlier text.
                    Message += Environment.NewLine + "Reboot bluetooth model success!";
                    Message += Environment.NewLine + "Please wait for 3~5 seconds!";
                }
                else
                {
                    Message += Environment.NewLine + "Reboot bluetooth model failed!";
                }
            }
        }

        /// <summary>
        /// 设置仪器的工作模式 ：用户模式/工厂模式  
        /// </summary>
        /// <param name="selection">"factory":设置为工厂模式；其他:设置为用户模式</param>
        /// <returns></returns>
        public async Task SetWorkStatus(string selection)
        {
            if (_sfcMaster == null)
                return;
            // The device reply is appended to the log as it is, whether the call succeeds or
            // fails.
            var res = await _sfcMaster.SetWorkStatus(selection);
            Message += Environment.NewLine + "Set " + selection +"work status "+ res;
            // WorkStatus changes only on the exact reply "OK!". Any other reply leaves the
            // displayed mode as it was, and any selection other than "factory" is shown as user
            // mode.
            if (res == "OK!")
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
        /// 获取仪器的工作模式 ：用户模式/工厂模式  
        /// </summary>
        /// <returns></returns>
        public async Task GetWorkStatus()
        {
            if (_sfcMaster != null)
            {
                var res = await _sfcMaster.GetWorkStatus();
                // WorkStatus takes the device's raw reply, so after a read its text can differ
                // from the fixed strings that SetWorkStatus writes.
                WorkStatus = res;
                Message += Environment.NewLine + "Work status: " + res + "!";
            }
        }
    }//class SP910FactoryViewModel
}//namespace torsaTix.PC.ViewModels
