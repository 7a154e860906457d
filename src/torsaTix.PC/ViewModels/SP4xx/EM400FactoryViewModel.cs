/*
 * Runs the factory tab for an EM400-family device over Modbus. Each public async method sends one
 * request through _sfcMaster, copies the reply into change-notifying properties bound by the view,
 * and appends a status line to Message. The constructor wires every operation to a
 * ReactiveCommand, and OnLoaded runs the first read chain once. GetSystemParameters must run
 * before the sensor-parameter reads, because it parses the hardware version text and sets
 * IsOldVer/IsNewVer, which choose between the legacy EM400Parameter block and the two-part new
 * PTSA block. A datalog section lists device files, reads their records into FileLogRecordList and
 * caches them per file in LogList/LogListFileName, so a file can be shown again without more
 * device traffic.
 */
namespace torsaTix.PC.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Reactive.Concurrency;
    using System.Threading.Tasks;
    using System.Windows;
    using global::Modbus.Utility;
    using MvvmCross;
    using Acr.UserDialogs;
    using torsaTix.Model;
    using torsaTix.Modbus;
    using System.Reactive;
    using ReactiveUI;
    using ReactiveUI.Legacy;
    using torsaTix.Model.SubFuncCode;
    using System.Collections.ObjectModel;
    using System.Timers;

    public partial class EM400FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        /// <summary>
        /// Device master taken from the base class's ModbusRtuMaster with an as-cast in the
        /// constructor, so it is null when that master is of another type. GetPtsaParametersNew,
        /// GetPtsaParameters2 and ClearAllDataLog return early on null. Every other device method
        /// requires it to be non-null.
        /// </summary>
        private EM400ModbusRtuMaster _sfcMaster;
        /// <summary>
        /// Set by the first OnLoaded call so that later Loaded events do not repeat the initial
        /// device reads. Nothing in this class clears it again, so the automatic read happens once
        /// per view model instance.
        /// </summary>
        private bool _loaded;
        # region Boot 2.0
        private FileBootViewModel _bootViewModel;
        /// <summary>
        /// Firmware-boot sub-view model, created in the constructor only when the device is not
        /// exactly a TcpModbusRtuDevice. For TCP devices it stays null, so anything bound to it
        /// must cope with a null value.
        /// </summary>
        public FileBootViewModel BootViewModel
        {
            get
            {
                return this._bootViewModel;
            }

            set
            {
                // Uses Equals on the references, so assigning the instance already held raises no
                // PropertyChanged.
                if (Equals(this._bootViewModel, value))
                {
                    return;
                }

                this._bootViewModel = value;
                this.RaisePropertyChanged(() => this.BootViewModel);
            }
        }

        # endregion

        /// <summary>
        /// Declared async void so the view can call it directly as a load handler. The caller
        /// cannot await it, and an exception from any awaited read is not handed back through a
        /// Task.
        /// </summary>
        public async void OnLoaded()
        {

            // Guard that runs the read chain only on the first call. The flag is set before the
            // first await, so a second call made while the reads are still pending also skips
            // them.
            if (!_loaded)
            {
                _loaded = true;
                // The order matters: work status first, then system parameters. The system read
                // sets IsOldVer from the hardware version, and the branch below depends on that
                // value.
                await GetWorkStatus();
                await GetSystemParameters();
                
                // If the system read fails on the very first load, IsOldVer still holds
                // default(Visibility), which in WPF is Visible. In that case the legacy read is
                // taken.
                if (IsOldVer == Visibility.Visible)
                {
                    await GetParametersOld();
                }
                else if (await GetPtsaParametersNew())
                {
                    // The compensation block (part 2) is read only after part 1 returned true.
                    // Part 1 returns false on a null reply or a missing master, and then part 2 is
                    // skipped.
                    await GetPtsaParameters2();
                }
            }

        }


        /// <summary>
        /// 出廠設置 or 出廠維護
        /// </summary>
        /// <returns></returns>
        public async Task SetWorkStatus(string selection)
        {
            // selection arrives as the string parameter of SetWorkStatusCommand and is passed to
            // the device unchanged. The reply text is logged whatever it is.
            var s = await _sfcMaster.SetWorkStatus(selection);
            Message = Message + Environment.NewLine + ("Set " + selection + "work status " + s);
            // Only the exact reply "OK!" changes WorkStatus, and any other reply leaves the
            // displayed status as it was. Then "factory" shows the factory text, and every other
            // selection, null included, shows the user text.
            if (s=="OK!")
            {
                if (selection == "factory")
                    WorkStatus = "Factory work status!";
                else
                    WorkStatus = "User work status!";
            }
                
        }

        /// <summary>
        /// 查詢裝置工作狀態
        /// </summary>
        /// <returns></returns>
        public async Task GetWorkStatus()
        {
            // The device's reply is shown verbatim. WorkStatus can therefore hold either
            // device-supplied text or one of the fixed strings that SetWorkStatus writes.
            var workStatus = await _sfcMaster.GetWorkStatus();
            WorkStatus = workStatus;
            Message = Message + Environment.NewLine + ("Work status: " + workStatus);
        }

        /// <summary>
        /// 出廠設置
        /// </summary>
        /// <returns></returns>
        public async Task SetFactoryDefault()
        {
            // Asks the device to load its factory defaults. Only the exact reply "success" starts
            // the full refresh below, which follows the same order as OnLoaded so the view shows
            // the restored values.
            var s = await _sfcMaster.ParamLoadFactoryDefault();
            Message = Message + Environment.NewLine + ("Factory Default " + s + "!");
            // Any other reply, for example a failure text or null, is only logged, and the bound
            // properties keep the values they had before the request.
            if (s == "success")
            {
                await GetWorkStatus();
                await GetSystemParameters();
                if (IsOldVer == Visibility.Visible)
                {
                    await GetParametersOld();
                }
                else if (await GetPtsaParametersNew())
                {
                    await GetPtsaParameters2();
                }
            }
        }

        /// <summary>
        /// 保存参数
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ParaSaveAsCsv()
        {
            // Refreshes from the device before exporting. Every read that succeeds overwrites its
            // bound properties, so edits typed into the view but not yet written are replaced
            // before they reach the CSV.
            await GetWorkStatus();
            await GetSystemParameters();
            // Legacy devices use the EM400Parameter layout, which has no CSV mapping here. The
            // export stops with two log lines and returns false without creating a file object.
            if (IsOldVer == Visibility.Visible)
            {
                Message = Message + Environment.NewLine + ("Doesn't support old version!");
                Message = Message + Environment.NewLine + ("Parameters save failed!");
                return false;
            }
            else
            {
                // A failed part-1 read does not stop the export. The CSV is then filled from
                // whatever the properties held before, and part 2 is not re-read in that case.
                if (await GetPtsaParametersNew())
                    await GetPtsaParameters2();
            }

            // Fresh export object, filled field by field below from the current properties;
            // nothing in it is read from the device directly.
            CsvEM400Para csv = new CsvEM400Para();

            // PN, SN and the version strings come from the system read done just above. The
            // strings are the NUL-trimmed forms.
            csv.PN = SysProductNumber;
            csv.SN = SysSerial;
            // The MAC address is taken from a field of the master object, not refreshed by any
            // request in this method.
            csv.MAC = _sfcMaster.macAddress;
            // Local clock at export time, formatted as a 24-hour year-month-day time stamp.
            csv.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            csv.SysDeviceName = SysDeviceName;
            csv.SysHardVersion = SysHardVersion;
            csv.SysSoftVersion = SysSoftVersion;
            csv.PowerOffTime = PowerOffTime;
            csv.ScreenOffTime = ScreenOffTime;

            // Para1 carries the part-1 PTSA values that SetPtsaParametersNew writes, plus the
            // derived PtsaCalInfo text, which only ever exists in the view.
            csv.Para1.f1 = PtsaSlope;
            csv.Para1.t1 = PtsaT1;
            csv.Para1.t2 = PtsaT2;
            csv.Para1.cT365 = PtsacT365;
            csv.Para1.cS365 = PtsacS365;
            csv.Para1.cT420 = PtsacT420;
            csv.Para1.cS420 = PtsacS420;

            // The DI values and the d values are exported in matching pairs for each of the four
            // channels, t365, s365, t420 and s420.
            csv.Para1.t365Di = PtsaT365Di;
            csv.Para1.t365d = Ptsat365d;
            csv.Para1.s365Di = PtsaS365Di;
            csv.Para1.s365d = Ptsas365d;
            csv.Para1.t420Di = PtsaT420Di;
            csv.Para1.t420d = Ptsat420d;
            csv.Para1.s420Di = PtsaS420Di;
            csv.Para1.s420d = Ptsas420d;

            // PtsaCalResult is exported as the raw code, and PtsaCalInfo as the text
            // GetPtsaParametersNew mapped from it. That text is stale if the code was outside 0 to
            // 4.
            csv.Para1.Solution = PtsaSolution;
            csv.Para1.CalResult = PtsaCalResult;
            csv.Para1.PtsaCalInfo = PtsaCalInfo;

            // Range, thresholds, product name and ratio follow, in the same set
            // SetPtsaParametersNew writes.
            csv.Para1.MinRange = PtsaMinValue;
            csv.Para1.MaxRange = PtsaMaxValue;
            csv.Para1.ColorThreshold = PtsaColorThreshold;
            csv.Para1.TurbThreshold = PtsaTurbThreshold;
            csv.Para1.SName = PtsaProductName;
            csv.Para1.Ratio = PtsaProductFactor;
            csv.Para1.S365SwitchGate = PtsaS365SwitchGate;

            // The eight origin values and the eight gain values of part 2 go into slots 0 to 7,
            // the same slot order GetPtsaParameters2 reads and SetPtsaParameters2 writes.
            csv.Para2.originScmp[0] = originScmp0;
            csv.Para2.originScmp[1] = originScmp1;
            csv.Para2.originScmp[2] = originScmp2;
            csv.Para2.originScmp[3] = originScmp3;
            csv.Para2.originScmp[4] = originScmp4;
            csv.Para2.originScmp[5] = originScmp5;
            csv.Para2.originScmp[6] = originScmp6;
            csv.Para2.originScmp[7] = originScmp7;

            csv.Para2.gainIndexV[0] = gainIndexV0;
            csv.Para2.gainIndexV[1] = gainIndexV1;
            csv.Para2.gainIndexV[2] = gainIndexV2;
            csv.Para2.gainIndexV[3] = gainIndexV3;
            csv.Para2.gainIndexV[4] = gainIndexV4;
            csv.Para2.gainIndexV[5] = gainIndexV5;
            csv.Para2.gainIndexV[6] = gainIndexV6;
            csv.Para2.gainIndexV[7] = gainIndexV7;

            // CsvEM400ParaSave is inherited from the base view model. Its bool is logged and also
            // returned, so it becomes the result of SaveParaAsCsvCommand.
            bool result = CsvEM400ParaSave(csv);
            if (!result)
            {
                Message = Message + Environment.NewLine + ("Parameters save failed!");
            }
            else
            {
                Message = Message + Environment.NewLine + ("Parameters save success!");
            }

            return result;
        }

        /// <summary>
        /// 設置設備名称
        /// </summary>
        /// <returns></returns>
        public async Task SetSystemDeviceName()
        {
            // Sends the SysDeviceName text as currently bound. The bool reply only picks the log
            // message, and no re-read follows, so the view keeps showing the typed name even when
            // the write failed.
            var result = await _sfcMaster.SysSetDeviceName(SysDeviceName);
            if (result)
            {
                Message = Message + Environment.NewLine + ("Set device name success!");

            }
            else
            {
                Message = Message + Environment.NewLine + ("Set device name failed!");
            }
        }
        /// <summary>
        /// 設置產品序列號
        /// </summary>
        /// <returns></returns>
        public async Task SetSystemSerial()
        {
            // Writes SysSerial as edited. A failure only logs and leaves the property holding the
            // unsent text until the next system read replaces it.
            var result = await _sfcMaster.SysSetSerial(SysSerial);
            if (result)
            {
                Message = Message + Environment.NewLine + ("Set serial success!");

            }
            else
            {
                Message = Message + Environment.NewLine + ("Set serial failed!");
            }
        }
        /// <summary>
        /// 設置硬版本號
        /// </summary>
        /// <returns></returns>
        public async Task SetSystemHardversion()
        {
            // Writing the hardware version changes how the next GetSystemParameters classifies the
            // device: text parsing below 1.5 means legacy. IsOldVer and IsNewVer stay as they are
            // until that read runs.
            var result = await _sfcMaster.SysSetHardversion(SysHardVersion);
            if (result)
            {
                Message = Message + Environment.NewLine + ("Set hardversion success!");

            }
            else
            {
                Message = Message + Environment.NewLine + ("Set hardversion failed!");
            }
        }

        /// <summary>
        /// 設置背暑燈滅燈時間
        /// </summary>
        /// <returns>设置状态</returns>
        public async Task SetSysScreenOffTime()
        {
            // ScreenOffTime is sent as a UInt16. The state text returned by the master is logged
            // as is, and no outcome is checked.
            var state = await _sfcMaster.SetScreenOffTimeAsync(ScreenOffTime);

            Message = Message + Environment.NewLine + ("Set screen off time " + state + "!");
        }
        /// <summary>
        /// 設置設備自動關機時間
        /// </summary>
        /// <returns>设置状态</returns>
        public async Task SetSysPowerOffTime()
        {
            // Same pattern for the automatic power-off time: PowerOffTime is sent, the state text
            // is logged, and the property is not re-read.
            var state = await _sfcMaster.SetPowerOffTimeAsync(PowerOffTime);

            Message = Message + Environment.NewLine + ("Set power off time " + state + "!");
        }


        /// <summary>
        /// 讀取SP700裝置系統參數
        /// </summary>
        /// <returns></returns>
        public async Task GetSystemParameters()
        {
            // A null reply means the read failed. Every Sys* property, the version flags and both
            // timeouts then keep their previous values.
            var param = await _sfcMaster.GetSystemParametersAsync();
            if (param == null)
            {
                Message = Message + Environment.NewLine + ("Read system parameter failed!");
            }
            else
            {
                Message = Message + Environment.NewLine + ("Read system parameter success!");

                // These status words are plain public fields. Assigning them raises no
                // PropertyChanged, so a bound view is not refreshed from them.
                SysRunStatus = param.RunStatus;
                SysCommStatus = param.CommStatus;
                SysCalibStatus = param.CalibStatus;
                SysConfigStatus = param.ConfigStatus;
                SysProductNumber = param.ProductNumber;
                // Device strings arrive as fixed-size, NUL-padded char buffers, and each one is
                // cut at its first '\0'. Example: {'E','M','4','\0','\0'} gives "EM4". A buffer
                // with no '\0' is kept at its full length.
                SysDeviceName = new string(param.DeviceName);
                int index = SysDeviceName.IndexOf('\0');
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
                // IsBrarelia is copied as a raw word into another plain field, without change
                // notification.
                SysIsBrarelia = param.IsBrarelia;
                // Copies as many entries as the reply holds, so param.Rsv must have at most the
                // seven entries SysRsv was created with.
                for (int i = 0; i < param.Rsv.Length; i++)
                    SysRsv[i] = param.Rsv[i];

                // Fallback used when the version text cannot be parsed. It is below 1.5, so the
                // device is then treated as legacy.
                decimal hardVersion = 1.0M;
                decimal parsedVersion;
                string test = SysHardVersion;
                // Example: "HW V1.6" filters to "1.6", which parses to 1.6 and counts as new.
                // "V1.2.3" filters to "1.2.3", which fails the single-dot pattern below, so
                // hardVersion stays 1.0 and the device counts as legacy.
                test = System.Text.RegularExpressions.Regex.Replace(test, "[^\\d.\\d]", ""); //過濾掉除小數點外的所有非數字
                // The pattern allows an optional sign and at most one dot. Parsing uses the
                // invariant culture, so a system culture with a decimal comma does not change the
                // result.
                if (System.Text.RegularExpressions.Regex.IsMatch(test, "^[+-]?\\d*[.]?\\d*$")
                    && decimal.TryParse(test, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out parsedVersion))
                    hardVersion = parsedVersion;
                /// 判斷硬件版本號 小於1.5顯示老版本
                if (hardVersion < 1.5M)
                {
                    // Legacy branch: only the visibility flags change. The date/time set and the
                    // power-off and screen-off reads run only for hardware 1.5 and later.
                    IsOldVer = Visibility.Visible;
                    IsNewVer = Visibility.Collapsed;
                }
                else // 大於等于1.5 顯示新版本
                {
                    // IsOldVer and IsNewVer are always set as opposites, so exactly one of the two
                    // is Visible after any successful system read.
                    IsOldVer = Visibility.Collapsed;
                    IsNewVer = Visibility.Visible;

                    // Sets the device date/time on every system read that classifies the device as
                    // new. Its result is not checked or logged.
                    await _sfcMaster.SetSystemDateTime();
                    var sysPowerOffTime = await _sfcMaster.GetPowerOffTimeAsync();
                    // A value of 0 is treated as a failed read and leaves PowerOffTime unchanged.
                    // The screen-off read is attempted only after the power-off read returned
                    // nonzero.
                    if (sysPowerOffTime != 0)
                    {
                        PowerOffTime = sysPowerOffTime;
                        Message = Message + Environment.NewLine + ("Read power off time success!");
                        // Reached only when the power-off read returned a nonzero value.
                        var sysscreenOffTime = await _sfcMaster.GetScreenOffTimeAsync();
                        if (sysscreenOffTime != 0)
                        {
                            // Same rule as power-off: only a nonzero reply is stored and reported
                            // as success.
                            ScreenOffTime = sysscreenOffTime;
                            Message = Message + Environment.NewLine + ("Read screen off time success!");
                            sysscreenOffTime = await _sfcMaster.GetScreenOffTimeAsync();
                        }
                        else
                        {
                            Message = Message + Environment.NewLine + ("Read screen off time failed!");
                        }
                    }
                    else
                    {
                        Message = Message + Environment.NewLine + ("Read power off time failed!");
                    }
                }
            }
        }

        /// <summary>
        /// 讀取參數[老版本兼容]
        /// </summary>
        /// <returns></returns>
        public async Task GetParametersOld()
        {
            // Starts as null, so a caught IOException and a null reply both leave every legacy
            // property untouched.
            EM400Parameter parameter = null;
            try
            {
                // Only IOException is caught. It is reported as a disconnect, and the method
                // returns before any property changes. Other exceptions propagate to the command
                // that started the read.
                parameter = await _sfcMaster.GetParameters();
            }
            catch (IOException)
            {
                Message = Message + Environment.NewLine + ("Device already disconnected!");
                return;
            }
            // A null reply without an exception is logged as a plain read failure.
            if (parameter == null)
            {
                Message = Message + Environment.NewLine + ("Read parameters failed!");
            }
            else
            {
                Message = Message + Environment.NewLine + ("Read parameters success!");

                // isSysParameter and rsv1 are private and never displayed. They are kept only so
                // SetParametersOld can send them back as they were read.
                isSysParameter = parameter.IsSystemParameter;
                rsv1 = parameter.Rsv1;

                // ParameterVersion is copied as read and is sent back unchanged by
                // SetParametersOld unless the view edits it.
                ParameterVersion = parameter.ParameterVersion;

                // The Cond* values map one to one onto parameter.Cond, and SetParametersOld writes
                // them back field by field.
                CondTempCp = parameter.Cond.TempCp;
                CondRg1 = parameter.Cond.Rg1;
                CondRg2 = parameter.Cond.Rg2;
                CondRg3 = parameter.Cond.Rg3;
                CondRg4 = parameter.Cond.Rg4;
                CondK = parameter.Cond.Cond_K;
                CondSampleRx1 = parameter.Cond.SampleRX1;
                CondSampleRx2 = parameter.Cond.SampleRX2;
                CondSampleRx3 = parameter.Cond.SampleRX3;
                CondSampleRx4 = parameter.Cond.SampleRX4;
                CondB = parameter.Cond.Cond_B;
                CondRlead = parameter.Cond.Rlead;
                CondIntercept = parameter.Cond.Intercept;
                // UserDefineConductivity and CondCalSolution sit at the top level of
                // EM400Parameter, not under Cond.
                CondUserDefine = parameter.UserDefineConductivity;
                CondCalSolution = parameter.CondCalSolution;
                
                // PtsaSlope, T1 and T2 are shared with the new layout. P1 and P2 exist only here
                // and are stored in plain fields.
                PtsaSlope = parameter.Ptsa.f1;
                PtsaT1 = parameter.Ptsa.t1;
                PtsaT2 = parameter.Ptsa.t2;
                PtsaP1 = parameter.Ptsa.p1;
                PtsaP2 = parameter.Ptsa.p2;
                // Explicit ushort casts fit the legacy PTSA integers into the UInt16 view
                // properties.
                PtsaT365Di = (ushort)parameter.Ptsa.t365Di;
                PtsaS365Di = (ushort)parameter.Ptsa.s365Di;
                PtsaT420Di = (ushort)parameter.Ptsa.t420Di;
                PtsaS420Di = (ushort)parameter.Ptsa.s420Di;
                PtsaAverNum = (ushort)parameter.Ptsa.avgNum;
                PtsacT365 = (ushort)parameter.Ptsa.cT365;
                PtsacS365 = (ushort)parameter.Ptsa.cS365;
                PtsacT420 = (ushort)parameter.Ptsa.cT420;
                PtsacS420 = (ushort)parameter.Ptsa.cS420;
                // The legacy maximum goes to PtsaMaxValueOld, a separate property from the float
                // PtsaMaxValue used by the new layout.
                PtsaMaxValueOld = parameter.Ptsa.MaxValue;
                PtsaCalSolution = parameter.PtsaCalSolution;

                // AutoCurrent slots 0 to 3 correspond to T365, S365, T420 and S420, each with a
                // Min and a Max. SetParametersOld rebuilds them in the same order.
                PtsaAutoT365Min = parameter.Ptsa2.AutoCurrent[0].Min;
                PtsaAutoT365Max = parameter.Ptsa2.AutoCurrent[0].Max;
                PtsaAutoS365Min = parameter.Ptsa2.AutoCurrent[1].Min;
                PtsaAutoS365Max = parameter.Ptsa2.AutoCurrent[1].Max;
                PtsaAutoT420Min = parameter.Ptsa2.AutoCurrent[2].Min;
                PtsaAutoT420Max = parameter.Ptsa2.AutoCurrent[2].Max;
                PtsaAutoS420Min = parameter.Ptsa2.AutoCurrent[3].Min;
                PtsaAutoS420Max = parameter.Ptsa2.AutoCurrent[3].Max;
                // Copies as many reserved words as the reply holds, so Ptsa2.Rsv must not exceed
                // the eight entries of PtsaRsv2.
                for (int i = 0; i < parameter.Ptsa2.Rsv.Length; i++)
                    PtsaRsv2[i] = parameter.Ptsa2.Rsv[i];

                // Temperature K and B come from the nested Temperature block. The remaining
                // temperature values are top-level fields of the reply.
                TemperatureK = parameter.Temperature.temp_k;
                TemperatureB = parameter.Temperature.temp_b;
                TemperatureRx = parameter.temp_Rx;
                // rxCorr is kept in a plain public field without notification. It is read here
                // only so SetParametersOld can write it back.
                rxCorr = parameter.rxCorr;
                Temperature2R0 = parameter.temp_R0;
                Temperature2Rtda = parameter.temp_RTDA;
            }
        }

        /// <summary>
        /// 寫入參數
        /// </summary>
        /// <returns></returns>
        public async Task SetParametersOld()
        {
            // Builds a fresh EM400Parameter entirely from the current properties, so every field
            // is written, not only the edited ones.
            EM400Parameter parameter = new EM400Parameter();
            // Before any successful GetParametersOld, isSysParameter and rsv1 still hold 0 and are
            // sent as 0.
            parameter.IsSystemParameter = isSysParameter;
            parameter.Rsv1 = rsv1;

            // The parameter version read earlier is written back together with the data.
            parameter.ParameterVersion = ParameterVersion;

            parameter.Cond.TempCp = CondTempCp;
            parameter.Cond.Rg1 = CondRg1;
            parameter.Cond.Rg2 = CondRg2;
            parameter.Cond.Rg3 = CondRg3;
            parameter.Cond.Rg4 = CondRg4;
            parameter.Cond.Cond_K = CondK;
            parameter.Cond.SampleRX1 = CondSampleRx1;
            parameter.Cond.SampleRX2 = CondSampleRx2;
            parameter.Cond.SampleRX3 = CondSampleRx3;
            parameter.Cond.SampleRX4 = CondSampleRx4;
            parameter.Cond.Cond_B = CondB;
            parameter.Cond.Rlead = CondRlead;
            parameter.Cond.Intercept = CondIntercept;

            // PtsaSlope is written as f1, the same field name used by the new-layout PTSA block.
            parameter.Ptsa.f1 = PtsaSlope;
            parameter.Ptsa.t1 = PtsaT1;
            parameter.Ptsa.t2 = PtsaT2;
            parameter.Ptsa.p1 = PtsaP1;
            parameter.Ptsa.p2 = PtsaP2;
            // The four UInt16 DI values are assigned straight into the legacy fields.
            parameter.Ptsa.t365Di = PtsaT365Di;
            parameter.Ptsa.s365Di = PtsaS365Di;
            parameter.Ptsa.t420Di = PtsaT420Di;
            parameter.Ptsa.s420Di = PtsaS420Di;
            parameter.Ptsa.avgNum = PtsaAverNum;
            parameter.Ptsa.cT365 = PtsacT365;
            parameter.Ptsa.cS365 = PtsacS365;
            parameter.Ptsa.cT420 = PtsacT420;
            parameter.Ptsa.cS420 = PtsacS420;
            // Legacy maximum from PtsaMaxValueOld, not from the new-layout PtsaMaxValue.
            parameter.Ptsa.MaxValue = PtsaMaxValueOld;

            // Temperature K and B go into the nested Temperature block, mirroring the read.
            parameter.Temperature.temp_k = TemperatureK;
            parameter.Temperature.temp_b = TemperatureB;

            // These are top-level fields of EM400Parameter, mirroring where GetParametersOld read
            // them.
            parameter.UserDefineConductivity = CondUserDefine;
            // PtsaCalSolution is a float in the view but a ushort here. The cast drops the
            // fraction, so 12.7 is sent as 12.
            parameter.PtsaCalSolution = (ushort)PtsaCalSolution;
            parameter.CondCalSolution = CondCalSolution;

            // The top-level temperature fields and rxCorr are written back from the values the
            // legacy read stored.
            parameter.temp_Rx = TemperatureRx;
            parameter.rxCorr = rxCorr;
            parameter.temp_R0 = Temperature2R0;
            parameter.temp_RTDA = Temperature2Rtda;

            // The AutoCurrent array is allocated here with four slots, which are filled in the
            // T365, S365, T420, S420 order used when reading.
            parameter.Ptsa2.AutoCurrent = new MaxMin[4];
            parameter.Ptsa2.AutoCurrent[0].Min = PtsaAutoT365Min;
            parameter.Ptsa2.AutoCurrent[0].Max = PtsaAutoT365Max;
            parameter.Ptsa2.AutoCurrent[1].Min = PtsaAutoS365Min;
            parameter.Ptsa2.AutoCurrent[1].Max = PtsaAutoS365Max;
            parameter.Ptsa2.AutoCurrent[2].Min = PtsaAutoT420Min;
            parameter.Ptsa2.AutoCurrent[2].Max = PtsaAutoT420Max;
            parameter.Ptsa2.AutoCurrent[3].Min = PtsaAutoS420Min;
            parameter.Ptsa2.AutoCurrent[3].Max = PtsaAutoS420Max;
            // The reserved array gets exactly eight entries, matching the size of PtsaRsv2, and
            // all eight are copied back.
            parameter.Ptsa2.Rsv = new ushort[8];
            for (int i = 0; i < parameter.Ptsa2.Rsv.Length; i++)
                parameter.Ptsa2.Rsv[i] = PtsaRsv2[i];

            try
            {
                // The master's reply string is logged as is. Only an IOException is turned into
                // the disconnect message, and other exceptions reach the command.
                var str = await _sfcMaster.SetParameters(parameter);
                Message = Message + Environment.NewLine + ("Set parameters " + str);

            }
            catch (IOException)
            {
                Message = Message + Environment.NewLine + ("Device already disconnected!");
            }
        }

        /// <summary>
        /// 自動設置PTSA電流
        /// </summary>
        /// <returns></returns>
        public async Task PtsaAutoCurrent()
        {
            // Starts the device's automatic current adjustment and logs the reply string.
            var str = await _sfcMaster.PtsaAutoCurrent();
            Message = Message + Environment.NewLine + ("PTSA auto current " + str);
            // Only the exact reply "Success!" triggers a re-read, so the view shows the currents
            // the device chose. The re-read uses the same old/new branch as OnLoaded.
            if (str == "Success!")
            {
                if (IsOldVer == Visibility.Visible)
                {
                    await GetParametersOld();
                }
                else if (await GetPtsaParametersNew())
                {
                    await GetPtsaParameters2();
                }
            }
        }

        /// <summary>
        /// 查詢當前電流[屏蔽燈性能]
        /// </summary>
        /// <returns></returns>
        public async Task PtsaReadAD()
        {
            // Expects eight values: a dark and an AD reading for each of t365, s365, t420 and
            // s420.
            var response = await _sfcMaster.PtsaReadAd();
            // A null reply logs a failure and prints no table.
            if (response != null)
            {
                Message = Message + Environment.NewLine + ("Read PTSA AD success!");
                // The Current column is not part of this reply. It comes from the cached Ptsac*
                // properties, so it matches the device only after a parameter read.
                Message = Message + Environment.NewLine + ("\tDark\tAD\tCurrent");
                // Example: a reply starting {10, 800, …} with PtsacT365 = 300 prints the row
                // "t365", 10, 800, 300, separated by tabs.
                Message = Message + Environment.NewLine + ("t365\t" + response[0].ToString() + "\t" + response[1].ToString() + "\t" + PtsacT365.ToString());
                Message = Message + Environment.NewLine + ("s365\t" + response[2].ToString() + "\t" + response[3].ToString() + "\t" + PtsacS365.ToString());
                Message = Message + Environment.NewLine + ("t420\t" + response[4].ToString() + "\t" + response[5].ToString() + "\t" + PtsacT420.ToString());
                Message = Message + Environment.NewLine + ("s420\t" + response[6].ToString() + "\t" + response[7].ToString() + "\t" + PtsacS420.ToString());
            }
            else
            {
                Message = Message + Environment.NewLine + ("Read PTSA AD failed!");
            }
        }

        #region 是塑料盒电池

        /// <summary>
        /// 設置SP710 PTSA參數
        /// </summary>
        /// <returns></returns>
        public async Task<bool> SetPtsaParametersNew()
        {
            // Writes part 1 of the new-layout PTSA block from the bound properties. PtsaCalResult
            // is written back as well, while PtsaCalInfo, which exists only in the view, is not
            // sent.
            SP700PtsaParameter parameter = new SP700PtsaParameter();
            parameter.f1 = PtsaSlope;
            parameter.t1 = PtsaT1;
            parameter.t2 = PtsaT2;
            parameter.t365Di = PtsaT365Di;
            parameter.s365Di = PtsaS365Di;
            parameter.t420Di = PtsaT420Di;
            parameter.s420Di = PtsaS420Di;
            parameter.cT365 = PtsacT365;
            parameter.cS365 = PtsacS365;
            parameter.cT420 = PtsacT420;
            parameter.cS420 = PtsacS420;
            parameter.Solution = PtsaSolution;

            // The float range and the two thresholds go into the new block. The legacy
            // PtsaMaxValueOld is not part of it.
            parameter.MinRange = PtsaMinValue;
            parameter.MaxRange = PtsaMaxValue;
            parameter.ColorThreshold = PtsaColorThreshold;
            parameter.TurbThreshold = PtsaTurbThreshold;
            // PtsaProductName must be non-null here, since ToCharArray is called on it. The loop
            // fills the device's fixed Name buffer and pads it with '\0'.
            char[] charD = PtsaProductName.ToCharArray();
            // Example: with a 16-slot Name and text "ABC", slots 0 to 2 get 'A', 'B', 'C' and
            // slots 3 to 15 get '\0'. Text longer than the buffer is cut at its length.
            // GetPtsaParametersNew reverses this by cutting at the first '\0'.
            for (int m = 0; m < parameter.Name.Length; m++)
            {
                if (m < charD.Length)
                    parameter.Name[m] = charD[m];
                else
                    parameter.Name[m] = '\0';
            }
            // Ratio carries PtsaProductFactor.
            parameter.Ratio = PtsaProductFactor;
            // The calibration result code is sent back as held in the view.
            parameter.CalResult = PtsaCalResult;
            parameter.S365SwitchGate = PtsaS365SwitchGate;
            parameter.t365d = Ptsat365d;
            parameter.s365d = Ptsas365d;
            parameter.t420d = Ptsat420d;
            parameter.s420d = Ptsas420d;
            // s365dOff is the only float among the d values, and it is sent together with the four
            // UInt16 ones.
            parameter.s365dOff = Ptsas365dOff;

            // The master's bool becomes both the log message and the command result.
            var succ = await _sfcMaster.SetPtsaParameter(parameter);
            if (succ)
            {
                Message = Message + Environment.NewLine + ("Write PTSA parameters sucess!");
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + ("Write PTSA parameters failed!");
                return false;
            }
        }

        /// <summary>
        /// 讀取SP710 PTSA參數
        /// </summary>
        /// <returns></returns>
        public async Task<bool> GetPtsaParametersNew()
        {
            // Without an EM400 master the method returns false without a log line. Callers such as
            // OnLoaded then skip the part-2 read.
            if (_sfcMaster == null)
                return false;
            // A null reply returns false after logging. A non-null reply overwrites every part-1
            // PTSA property below and returns true.
            var param = await _sfcMaster.GetPtsaParameters();
            if (param == null)
            {
                Message = Message + Environment.NewLine + ("Read ptsa parameter failed!");
                return false;
            }
            else
            {
                Message = Message + Environment.NewLine + ("Read ptsa parameter success!");

                // PtsaSlope, T1 and T2 are also used by the legacy layout, so this read replaces
                // whatever a legacy read left in them.
                PtsaSlope = param.f1;
                PtsaT1 = param.t1;
                PtsaT2 = param.t2;
                PtsaT365Di = param.t365Di;
                PtsaS365Di = param.s365Di;
                PtsaT420Di = param.t420Di;
                PtsaS420Di = param.s420Di;
                PtsacT365 = param.cT365;
                PtsacS365 = param.cS365;
                PtsacT420 = param.cT420;
                PtsacS420 = param.cS420;
                // PtsaSolution is a UInt16, separate from the float PtsaCalSolution used for
                // calibration.
                PtsaSolution = param.Solution;
                PtsaMinValue = param.MinRange;
                PtsaMaxValue = param.MaxRange;
                PtsaColorThreshold = param.ColorThreshold;
                PtsaTurbThreshold = param.TurbThreshold;
                // The fixed Name buffer is turned into text and cut at the first '\0', the inverse
                // of the padding in SetPtsaParametersNew.
                PtsaProductName = new string(param.Name);
                int index = PtsaProductName.IndexOf('\0');
                if (index != -1)
                    PtsaProductName = PtsaProductName.Substring(0, index);

                // Ratio is shown as PtsaProductFactor, and S365SwitchGate as its own UInt16
                // property.
                PtsaProductFactor = param.Ratio;
                PtsaCalResult = param.CalResult;
                PtsaS365SwitchGate = param.S365SwitchGate;

                // The four d values and s365dOff are read after the name, in the same set
                // SetPtsaParametersNew writes.
                Ptsat365d = param.t365d;
                Ptsas365d = param.s365d;
                Ptsat420d = param.t420d;
                Ptsas420d = param.s420d;
                Ptsas365dOff = param.s365dOff;

                // Codes 1 to 4 are logged as warnings and also mapped to PtsaCalInfo text. Code 0
                // maps to "Success" without a log line. Any other code leaves PtsaCalInfo holding
                // its previous text.
                if (PtsaCalResult == 1)
                {
                    Message = Message + Environment.NewLine + ("Below average slope value");
                    PtsaCalInfo = "Below average slope value";
                }
                else if (PtsaCalResult == 2)
                {
                    Message = Message + Environment.NewLine + ("Above average slope value");
                    PtsaCalInfo = "Above average slope value";
                }
                else if (PtsaCalResult == 3)
                {
                    Message = Message + Environment.NewLine + ("DI and solution too close");
                    PtsaCalInfo = "DI and solution too close";
                }
                else if (PtsaCalResult == 4)
                {
                    Message = Message + Environment.NewLine + ("Internal Parameter warning");
                    PtsaCalInfo = "Internal Parameter warning";
                }
                else if (PtsaCalResult == 0)
                {
                    // PtsaCalInfo is a plain field, so none of these assignments notifies the
                    // view. Only the CSV export reads it.
                    PtsaCalInfo = "Success";
                }
            }
            return true;
        }

        /// <summary>
        /// 測量值
        /// </summary>
        /// <returns></returns>
        public async Task<bool> PtsaReadValue()
        {
            // Reply layout: word 0 is a status bit mask, and words 1 and 2 hold the measured value
            // as a float.
            ushort[] response = await _sfcMaster.PtsaReadValue();
            // Holds the decoded value. When there is no reply the method returns before using it.
            float ptsa = 0;
            if (response != null)
            {
                // Status 0 is a clean reading. Otherwise each set bit is reported on its own, so
                // 0x05 logs both "color too high" (0x01) and "over range" (0x04).
                if (response[0] == 0)
                {
                    Message = Message + Environment.NewLine + ("Read PTSA value success!");
                }
                else
                {
                    // The four flag checks are independent ifs, not else-ifs, so several warnings
                    // can appear for one reading.
                    if ((response[0] & 0x01) != 0)
                    {
                        Message = Message + Environment.NewLine + ("PTSA: color too high!");
                    }
                    if ((response[0] & 0x02) != 0)
                    {
                        Message = Message + Environment.NewLine + ("PTSA: turbidity too high!");
                    }
                    if ((response[0] & 0x04) != 0)
                    {
                        Message = Message + Environment.NewLine + ("PTSA: over range!");
                    }
                    if ((response[0] & 0x08) != 0)
                    {
                        Message = Message + Environment.NewLine + ("PTSA: under range!");
                    }
                }
                // NModbus's GetSingle takes the high-order word first, so word 2 is the high half
                // and word 1 the low half of the float. The value is logged even when warning
                // flags are set.
                ptsa = ModbusUtility.GetSingle(response[2], response[1]);
                Message = Message + Environment.NewLine + ("PTSA value: " + ptsa.ToString() + " ppb.");
            }
            else
            {
                // A null reply is reported as a timeout and makes the command result false.
                Message = Message + Environment.NewLine + ("Read PTSA value failed! Time out!");
                return false;
            }

            // True means a reply arrived, even when its status word carried warning flags.
            return true;
        }

        /// <summary>
        /// 校正0點
        /// </summary>
        /// <returns></returns>
        public async Task PtsaReadCalZeroValue()
        {
            // Reply word 0 is the status, where 0 means success. Words 1 to 4 are the four new DI
            // readings.
            ushort[] response = await _sfcMaster.PtsaCalZero();
            if (response != null)
            {
                // Only the status picks the message. The table below is printed for any reply,
                // successful or not.
                if (response[0] == 0)
                {
                    Message = Message + Environment.NewLine + ("PTSA calibrate zero success!");
                }
                else
                {
                    Message = Message + Environment.NewLine + ("PTSA calibrate zero failed!");
                }
                // The DI values are printed but not copied into the PtsaT365Di… properties. A PTSA
                // parameter read is needed to see them in the bound fields.
                Message = Message + Environment.NewLine + "t365Di\ts365Di\tt420Di\ts420Di";
                Message = Message + Environment.NewLine + response[1].ToString() + "\t" + response[2].ToString() + "\t" + response[3].ToString() + "\t" + response[4].ToString();
            }
            else
            {
                // A null reply is reported as a timeout, and nothing else is printed.
                Message = Message + Environment.NewLine + ("Calibrate zero failed! No response! Time out!");
            }
        }

        /// <summary>
        /// 校正Solution
        /// </summary>
        /// <returns></returns>
        public async Task PtsaSetCalSolution()
        {
            // Sends PtsaCalSolution as the calibration solution value. The bool reply only selects
            // the log message.
            var resule = await _sfcMaster.PtsaSetCalSolution(PtsaCalSolution);
            if (resule)
            {
                Message = Message + Environment.NewLine + ("Set calibrate solution success!");
            }
            else
            {
                Message = Message + Environment.NewLine + ("Set calibrate solution failed!");
            }
        }

        /// <summary>
        /// 讀取檢驗結果
        /// </summary>
        /// <returns></returns>
        public async Task PtsaReadCalSolution()
        {
            // Reply word 0 is a result code. 0 to 4 count as a completed calibration, with 1 to 4
            // carrying the same warnings as PtsaCalResult, and larger values count as failure.
            ushort[] response = await _sfcMaster.PtsaReadCalSolution();
            if (response != null)
            {
                // On a completed calibration the part-1 parameters are re-read afterwards, so the
                // view picks up the new calibration values and the result code.
                if (response[0] <= 4)
                {
                    Message = Message + Environment.NewLine + ("PTSA calibrate solution success!");
                    // Code 0 adds no extra line beyond the success message.
                    if (response[0] == 1)
                    {
                        Message = Message + Environment.NewLine + ("Below average slope value");
                    }
                    else if (response[0] == 2)
                    {
                        Message = Message + Environment.NewLine + ("Above average slope value");
                    }
                    else if (response[0] == 3)
                    {
                        Message = Message + Environment.NewLine + ("DI and solution too close");
                    }
                    else if (response[0] == 4)
                    {
                        Message = Message + Environment.NewLine + ("Internal Parameter warning");
                    }
                    //校准后重新读取参数
                    await GetPtsaParametersNew();
                }
                else
                {
                    // A code above 4 logs failure and skips the parameter re-read.
                    Message = Message + Environment.NewLine + ("PTSA calibrate solution failed!");
                }
                // Words 1 to 4 are the four d readings, printed for any reply, whatever the code.
                Message = Message + Environment.NewLine + "T365d\tS365d\tT420d\tS420d";
                Message = Message + Environment.NewLine + response[1].ToString() + "\t" + response[2].ToString() + "\t" + response[3].ToString() + "\t" + response[4].ToString();

            }
            else
            {
                Message = Message + Environment.NewLine + ("PTSA calibrate solution failed! Time out.");
            }
        }

        /// <summary>
        /// 設置補償係數,其它索引參數不變
        /// </summary>
        /// <returns></returns>
        public async Task<bool> SetPtsaParameters2()
        {
            // Writes part 2 only: eight origin and eight gain coefficients, collected from sixteen
            // separate properties into fixed slots 0 to 7.
            SP710PtsaParameter2 param2 = new SP710PtsaParameter2();

            // The slot index matches the digit in the property name, the same mapping
            // GetPtsaParameters2 uses when reading.
            param2.originScmp[0] = originScmp0;
            param2.originScmp[1] = originScmp1;
            param2.originScmp[2] = originScmp2;
            param2.originScmp[3] = originScmp3;
            param2.originScmp[4] = originScmp4;
            param2.originScmp[5] = originScmp5;
            param2.originScmp[6] = originScmp6;
            param2.originScmp[7] = originScmp7;

            // Gain values follow the same slot scheme as the origin values.
            param2.gainIndexV[0] = gainIndexV0;
            param2.gainIndexV[1] = gainIndexV1;
            param2.gainIndexV[2] = gainIndexV2;
            param2.gainIndexV[3] = gainIndexV3;
            param2.gainIndexV[4] = gainIndexV4;
            param2.gainIndexV[5] = gainIndexV5;
            param2.gainIndexV[6] = gainIndexV6;
            param2.gainIndexV[7] = gainIndexV7;

            // The bool from the master is logged and returned as the command result.
            var succ = await _sfcMaster.SP710SetPtsaParameter2(param2);
            if (succ)
            {
                Message = Message + Environment.NewLine + ("Write PTSA parameters part 2 sucess!");
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + ("Write PTSA parameters part 2 failed!");
                return false;
            }

        }

        /// <summary>
        /// 讀取SP710補償系數
        /// </summary>
        /// <returns></returns>
        public async Task<bool> GetPtsaParameters2()
        {
            // Same guards as the part-1 read: no master returns false silently, and a null reply
            // returns false after logging.
            if (_sfcMaster == null)
                return false;
            // The reply must hold at least eight entries in both originScmp and gainIndexV, since
            // slots 0 to 7 are read without a length check.
            var param = await _sfcMaster.SP710GetPtsaParameters2();
            if (param == null)
            {
                Message = Message + Environment.NewLine + ("Read ptsa parameter part 2 failed!");
                return false;
            }
            else
            {
                Message = Message + Environment.NewLine + ("Read ptsa parameter part 2 success!");

                // Each slot is copied into the property whose name carries the same digit.
                originScmp0 = param.originScmp[0];
                originScmp1 = param.originScmp[1];
                originScmp2 = param.originScmp[2];
                originScmp3 = param.originScmp[3];
                originScmp4 = param.originScmp[4];
                originScmp5 = param.originScmp[5];
                originScmp6 = param.originScmp[6];
                originScmp7 = param.originScmp[7];

                gainIndexV0 = param.gainIndexV[0];
                gainIndexV1 = param.gainIndexV[1];
                gainIndexV2 = param.gainIndexV[2];
                gainIndexV3 = param.gainIndexV[3];
                gainIndexV4 = param.gainIndexV[4];
                gainIndexV5 = param.gainIndexV[5];
                gainIndexV6 = param.gainIndexV[6];
                gainIndexV7 = param.gainIndexV[7];
            }
            // True means all sixteen coefficient properties were replaced from the device.
            return true;
        }

        /// <summary>
        /// Each PGA wrapper passes its own solution property and a fixed index to
        /// _PTSA2CompensationSet: 200 uses 7, 100 uses 6, 50 uses 5, 20 uses 4, 10 uses 3 and 5
        /// uses 2. The bool comes back as the command result.
        /// </summary>
        public async Task<bool> Ptsa2SetCompensationPGA200()
        {
            return await _PTSA2CompensationSet(Ptsa2Solution200PGA, 7);
        }

        public async Task<bool> Ptsa2SetCompensationPGA100()
        {
            // Index 6 goes with Ptsa2Solution100PGA.
            return await _PTSA2CompensationSet(Ptsa2Solution100PGA, 6);
        }

        public async Task<bool> Ptsa2SetCompensationPGA50()
        {
            // Index 5 goes with Ptsa2Solution50PGA.
            return await _PTSA2CompensationSet(Ptsa2Solution50PGA, 5);
        }

        public async Task<bool> Ptsa2SetCompensationPGA20()
        {
            // Index 4 goes with Ptsa2Solution20PGA.
            return await _PTSA2CompensationSet(Ptsa2Solution20PGA, 4);
        }

        public async Task<bool> Ptsa2SetCompensationPGA10()
        {
            // Index 3 goes with Ptsa2Solution10PGA.
            return await _PTSA2CompensationSet(Ptsa2Solution10PGA, 3);
        }

        public async Task<bool> Ptsa2SetCompensationPGA5()
        {
            // Index 2 goes with Ptsa2Solution5PGA, the lowest index used by these wrappers.
            return await _PTSA2CompensationSet(Ptsa2Solution5PGA, 2);
        }
        #endregion

        #region UI Property

        private string _message;
        /// <summary>
        /// Session log shown in the view. Every operation appends one line after
        /// Environment.NewLine, so the text only grows over the session.
        /// </summary>
        public string Message
        {
            get
            {
                return this._message;
            }

            set
            {
                // Ordinal comparison: only an identical string skips the notification, so each
                // append raises PropertyChanged.
                if (string.Equals(this._message, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._message = value;
                this.RaisePropertyChanged(() => this.Message);
            }
        }
        /// <summary>
        /// Created in the constructor with a string parameter, which reaches SetWorkStatus as
        /// selection.
        /// </summary>
        private ReactiveCommand _SetWorkStatusCommand;
        public ReactiveCommand SetWorkStatusCommand
        {
            get
            {
                return this._SetWorkStatusCommand;
            }

            set
            {
                if (Equals(this._SetWorkStatusCommand, value))
                {
                    return;
                }

                this._SetWorkStatusCommand = value;
                this.RaisePropertyChanged(() => this.SetWorkStatusCommand);
            }
        }
        /// <summary>
        /// Bound to GetWorkStatus, which re-reads the status without parameters.
        /// </summary>
        private ReactiveCommand _GetWorkStatusCommand;
        public ReactiveCommand GetWorkStatusCommand
        {
            get
            {
                return this._GetWorkStatusCommand;
            }

            set
            {
                if (Equals(this._GetWorkStatusCommand, value))
                {
                    return;
                }

                this._GetWorkStatusCommand = value;
                this.RaisePropertyChanged(() => this.GetWorkStatusCommand);
            }
        }
        /// <summary>
        /// Bound to ParaSaveAsCsv. Its bool result reports whether the export succeeded.
        /// </summary>
        private ReactiveCommand _SaveParaAsCsvCommand;
        public ReactiveCommand SaveParaAsCsvCommand
        {
            get
            {
                return this._SaveParaAsCsvCommand;
            }

            set
            {
                if (Equals(this._SaveParaAsCsvCommand, value))
                {
                    return;
                }

                this._SaveParaAsCsvCommand = value;
                this.RaisePropertyChanged(() => this.SaveParaAsCsvCommand);
            }
        }

        private string _WorkStatus;
        /// <summary>
        /// Shows either the device's own status text or the fixed factory/user strings set after a
        /// successful SetWorkStatus.
        /// </summary>
        public string WorkStatus
        {
            get
            {
                return this._WorkStatus;
            }

            set
            {
                if (string.Equals(this._WorkStatus, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._WorkStatus = value;
                this.RaisePropertyChanged(() => this.WorkStatus);
            }
        }

        /// <summary>
        /// Re-runs GetSystemParameters, which can also switch the old/new layout flags.
        /// </summary>
        private ReactiveCommand _SysReadCommand;
        public ReactiveCommand SysReadCommand
        {
            get
            {
                return this._SysReadCommand;
            }

            set
            {
                if (Equals(this._SysReadCommand, value))
                {
                    return;
                }

                this._SysReadCommand = value;
                this.RaisePropertyChanged(() => this.SysReadCommand);
            }
        }

        /// <summary>
        /// Bound to SetFactoryDefault, which refreshes everything only after a "success" reply.
        /// </summary>
        private ReactiveCommand _SysFactoryDefaultCommand;
        public ReactiveCommand SysFactoryDefaultCommand
        {
            get
            {
                return this._SysFactoryDefaultCommand;
            }

            set
            {
                if (Equals(this._SysFactoryDefaultCommand, value))
                {
                    return;
                }

                this._SysFactoryDefaultCommand = value;
                this.RaisePropertyChanged(() => this.SysFactoryDefaultCommand);
            }
        }

        /// <summary>
        /// Serial, device name and hardware version each have their own write command. None of them
        /// re-reads the device afterwards.
        /// </summary>
        private ReactiveCommand _SysSetSerialCommand;
        public ReactiveCommand SysSetSerialCommand
        {
            get
            {
                return this._SysSetSerialCommand;
            }

            set
            {
                if (Equals(this._SysSetSerialCommand, value))
                {
                    return;
                }

                this._SysSetSerialCommand = value;
                this.RaisePropertyChanged(() => this.SysSetSerialCommand);
            }
        }
        private ReactiveCommand _SysSetDeviceNameCommand;
        public ReactiveCommand SysSetDeviceNameCommand
        {
            get
            {
                return this._SysSetDeviceNameCommand;
            }

            set
            {
                if (Equals(this._SysSetDeviceNameCommand, value))
                {
                    return;
                }

                this._SysSetDeviceNameCommand = value;
                this.RaisePropertyChanged(() => this.SysSetDeviceNameCommand);
            }
        }
        private ReactiveCommand _SysSetHardVersionCommand;
        public ReactiveCommand SysSetHardVersionCommand
        {
            get
            {
                return this._SysSetHardVersionCommand;
            }

            set
            {
                if (Equals(this._SysSetHardVersionCommand, value))
                {
                    return;
                }

                this._SysSetHardVersionCommand = value;
                this.RaisePropertyChanged(() => this.SysSetHardVersionCommand);
            }
        }

        /// <summary>
        /// 設置背暑燈滅燈時間
        /// </summary>
        private ReactiveCommand _SetScreenOffTimeCommand;
        /// <summary>
        /// Bound to SetSysScreenOffTime, which sends ScreenOffTime.
        /// </summary>
        public ReactiveCommand SetScreenOffTimeCommand
        {
            get
            {
                return this._SetScreenOffTimeCommand;
            }

            set
            {
                if (Equals(this._SetScreenOffTimeCommand, value))
                {
                    return;
                }

                this._SetScreenOffTimeCommand = value;
                this.RaisePropertyChanged(() => this.SetScreenOffTimeCommand);
            }
        }

        /// <summary>
        /// 設置設備關機時間命令
        /// </summary>
        private ReactiveCommand _SetPowerOffTimeCommand;
        /// <summary>
        /// Bound to SetSysPowerOffTime, which sends PowerOffTime.
        /// </summary>
        public ReactiveCommand SetPowerOffTimeCommand
        {
            get
            {
                return this._SetPowerOffTimeCommand;
            }

            set
            {
                if (Equals(this._SetPowerOffTimeCommand, value))
                {
                    return;
                }

                this._SetPowerOffTimeCommand = value;
                this.RaisePropertyChanged(() => this.SetPowerOffTimeCommand);
            }
        }

        #region properties
        private UInt32 _SysProductNumber;
        /// <summary>
        /// Filled by the system read and exported as the CSV PN column. It is never written to the
        /// device by this class.
        /// </summary>
        public UInt32 SysProductNumber
        {
            get
            {
                return this._SysProductNumber;
            }

            set
            {
                if (this._SysProductNumber == value)
                {
                    return;
                }

                this._SysProductNumber = value;
                this.RaisePropertyChanged(() => this.SysProductNumber);
            }
        }
        private string _SysDeviceName;
        /// <summary>
        /// Filled from the NUL-trimmed device buffer and sent as is by SetSystemDeviceName.
        /// </summary>
        public string SysDeviceName
        {
            get
            {
                return this._SysDeviceName;
            }

            set
            {
                if (string.Equals(this._SysDeviceName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._SysDeviceName = value;
                this.RaisePropertyChanged(() => this.SysDeviceName);
            }
        }
        private string _SysSerial;
        /// <summary>
        /// Filled by the system read, written by SetSystemSerial and exported as the CSV SN column.
        /// </summary>
        public string SysSerial
        {
            get
            {
                return this._SysSerial;
            }

            set
            {
                if (string.Equals(this._SysSerial, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._SysSerial = value;
                this.RaisePropertyChanged(() => this.SysSerial);
            }
        }
        private string _SysHardVersion;
        /// <summary>
        /// Text that GetSystemParameters also parses to choose between the legacy and the new
        /// layout.
        /// </summary>
        public string SysHardVersion
        {
            get
            {
                return this._SysHardVersion;
            }

            set
            {
                if (string.Equals(this._SysHardVersion, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._SysHardVersion = value;
                this.RaisePropertyChanged(() => this.SysHardVersion);
            }
        }
        private string _SysSoftVersion;
        /// <summary>
        /// Read-only here: filled by the system read and exported, never written to the device.
        /// </summary>
        public string SysSoftVersion
        {
            get
            {
                return this._SysSoftVersion;
            }

            set
            {
                if (string.Equals(this._SysSoftVersion, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._SysSoftVersion = value;
                this.RaisePropertyChanged(() => this.SysSoftVersion);
            }
        }

        /// <summary>
        /// Raw status words from the system read, stored in plain fields without change
        /// notification.
        /// </summary>
        public ushort SysRunStatus;
        public ushort SysCommStatus;
        public ushort SysCalibStatus;
        public ushort SysConfigStatus;
        public ushort SysIsBrarelia;
        #endregion

        #region parameter properties
        /// <summary>
        /// Legacy-only values kept for the round trip between GetParametersOld and
        /// SetParametersOld. They are never shown in the view.
        /// </summary>
        private byte isSysParameter;
        private byte rsv1;
        private UInt16 _ParameterVersion;
        /// <summary>
        /// Legacy parameter version, read and written back with the rest of the EM400Parameter
        /// block.
        /// </summary>
        public UInt16 ParameterVersion
        {
            get
            {
                return this._ParameterVersion;
            }

            set
            {
                if (this._ParameterVersion == value) return;
                this._ParameterVersion = value;
                this.RaisePropertyChanged(() => this.ParameterVersion);
            }
        }

        private float _CondTempCp;
        /// <summary>
        /// The Cond* properties mirror parameter.Cond of the legacy block and change only through
        /// GetParametersOld or the view.
        /// </summary>
        public float CondTempCp
        {
            get
            {
                return this._CondTempCp;
            }

            set
            {
                // Exact float comparison: NaN never equals itself, so assigning NaN always raises
                // PropertyChanged. Any other value raises it only when it differs.
                if (this._CondTempCp == value) return;
                this._CondTempCp = value;
                this.RaisePropertyChanged(() => this.CondTempCp);
            }
        }
        private float _CondRg1;
        public float CondRg1
        {
            get
            {
                return this._CondRg1;
            }

            set
            {
                if (this._CondRg1 == value) return;
                this._CondRg1 = value;
                this.RaisePropertyChanged(() => this.CondRg1);
            }
        }
        private float _CondRg2;
        public float CondRg2
        {
            get
            {
                return this._CondRg2;
            }

            set
            {
                if (this._CondRg2 == value) return;
                this._CondRg2 = value;
                this.RaisePropertyChanged(() => this.CondRg2);
            }
        }
        private float _CondRg3;
        public float CondRg3
        {
            get
            {
                return this._CondRg3;
            }

            set
            {
                if (this._CondRg3 == value) return;
                this._CondRg3 = value;
                this.RaisePropertyChanged(() => this.CondRg3);
            }
        }
        private float _CondRg4;
        public float CondRg4
        {
            get
            {
                return this._CondRg4;
            }

            set
            {
                if (this._CondRg4 == value) return;
                this._CondRg4 = value;
                this.RaisePropertyChanged(() => this.CondRg4);
            }
        }
        private float _CondK;
        public float CondK
        {
            get
            {
                return this._CondK;
            }

            set
            {
                if (this._CondK == value) return;
                this._CondK = value;
                this.RaisePropertyChanged(() => this.CondK);
            }
        }
        private float _CondSampleRx1;
        public float CondSampleRx1
        {
            get
            {
                return this._CondSampleRx1;
            }

            set
            {
                if (this._CondSampleRx1 == value) return;
                this._CondSampleRx1 = value;
                this.RaisePropertyChanged(() => this.CondSampleRx1);
            }
        }
        private float _CondSampleRx2;
        public float CondSampleRx2
        {
            get
            {
                return this._CondSampleRx2;
            }

            set
            {
                if (this._CondSampleRx2 == value) return;
                this._CondSampleRx2 = value;
                this.RaisePropertyChanged(() => this.CondSampleRx2);
            }
        }
        private float _CondSampleRx3;
        public float CondSampleRx3
        {
            get
            {
                return this._CondSampleRx3;
            }

            set
            {
                if (this._CondSampleRx3 == value) return;
                this._CondSampleRx3 = value;
                this.RaisePropertyChanged(() => this.CondSampleRx3);
            }
        }
        private float _CondSampleRx4;
        public float CondSampleRx4
        {
            get
            {
                return this._CondSampleRx4;
            }

            set
            {
                if (this._CondSampleRx4 == value) return;
                this._CondSampleRx4 = value;
                this.RaisePropertyChanged(() => this.CondSampleRx4);
            }
        }
        private float _CondB;
        public float CondB
        {
            get
            {
                return this._CondB;
            }

            set
            {
                if (this._CondB == value) return;
                this._CondB = value;
                this.RaisePropertyChanged(() => this.CondB);
            }
        }
        private float _CondRlead;
        public float CondRlead
        {
            get
            {
                return this._CondRlead;
            }

            set
            {
                if (this._CondRlead == value) return;
                this._CondRlead = value;
                this.RaisePropertyChanged(() => this.CondRlead);
            }
        }
        private float _CondIntercept;
        public float CondIntercept
        {
            get
            {
                return this._CondIntercept;
            }

            set
            {
                if (this._CondIntercept == value) return;
                this._CondIntercept = value;
                this.RaisePropertyChanged(() => this.CondIntercept);
            }
        }
        private UInt32 _CondUserDefine;
        /// <summary>
        /// UInt32 in the view, matched to the top-level UserDefineConductivity of the legacy block.
        /// </summary>
        public UInt32 CondUserDefine
        {
            get
            {
                return this._CondUserDefine;
            }

            set
            {
                if (this._CondUserDefine == value) return;
                this._CondUserDefine = value;
                this.RaisePropertyChanged(() => this.CondUserDefine);
            }
        }
        private UInt16 _CondCalSolution;
        /// <summary>
        /// UInt16 solution value kept at the top level of the legacy block, next to
        /// PtsaCalSolution.
        /// </summary>
        public UInt16 CondCalSolution
        {
            get
            {
                return this._CondCalSolution;
            }

            set
            {
                if (this._CondCalSolution == value) return;
                this._CondCalSolution = value;
                this.RaisePropertyChanged(() => this.CondCalSolution);
            }
        }
        private float _Cond2nPow;
        public float Cond2nPow
        {
            get
            {
                return this._Cond2nPow;
            }

            set
            {
                if (this._Cond2nPow == value) return;
                this._Cond2nPow = value;
                this.RaisePropertyChanged(() => this.Cond2nPow);
            }
        }


        private float _PtsaSlope;
        /// <summary>
        /// Shared by both layouts: written as f1 by the legacy and the new write, and exported as
        /// Para1.f1.
        /// </summary>
        public float PtsaSlope
        {
            get
            {
                return this._PtsaSlope;
            }

            set
            {
                if (this._PtsaSlope == value) return;
                this._PtsaSlope = value;
                this.RaisePropertyChanged(() => this.PtsaSlope);
            }
        }

        private float _PtsaT1;
        /// <summary>
        /// T1 and T2 are also shared by both layouts and exported in the CSV.
        /// </summary>
        public float PtsaT1
        {
            get
            {
                return this._PtsaT1;
            }

            set
            {
                if (this._PtsaT1 == value) return;
                this._PtsaT1 = value;
                this.RaisePropertyChanged(() => this.PtsaT1);
            }
        }
        private float _PtsaT2;
        public float PtsaT2
        {
            get
            {
                return this._PtsaT2;
            }

            set
            {
                if (this._PtsaT2 == value) return;
                this._PtsaT2 = value;
                this.RaisePropertyChanged(() => this.PtsaT2);
            }
        }
        /// <summary>
        /// Legacy-only values in plain fields. They round-trip through the legacy block but raise
        /// no change notification.
        /// </summary>
        public float PtsaP1;
        public float PtsaP2;

        private UInt16 _PtsaT365Di;
        /// <summary>
        /// The four DI properties are written by both layouts and exported. A zero calibration
        /// prints new values without updating them.
        /// </summary>
        public UInt16 PtsaT365Di
        {
            get
            {
                return this._PtsaT365Di;
            }

            set
            {
                if (this._PtsaT365Di == value) return;
                this._PtsaT365Di = value;
                this.RaisePropertyChanged(() => this.PtsaT365Di);
            }
        }
        private UInt16 _PtsaS365Di;
        public UInt16 PtsaS365Di
        {
            get
            {
                return this._PtsaS365Di;
            }

            set
            {
                if (this._PtsaS365Di == value) return;
                this._PtsaS365Di = value;
                this.RaisePropertyChanged(() => this.PtsaS365Di);
            }
        }
        private UInt16 _PtsaT420Di;
        public UInt16 PtsaT420Di
        {
            get
            {
                return this._PtsaT420Di;
            }

            set
            {
                if (this._PtsaT420Di == value) return;
                this._PtsaT420Di = value;
                this.RaisePropertyChanged(() => this.PtsaT420Di);
            }
        }
        private UInt16 _PtsaS420Di;
        public UInt16 PtsaS420Di
        {
            get
            {
                return this._PtsaS420Di;
            }

            set
            {
                if (this._PtsaS420Di == value) return;
                this._PtsaS420Di = value;
                this.RaisePropertyChanged(() => this.PtsaS420Di);
            }
        }
        private UInt16 _PtsaAverNum;
        /// <summary>
        /// Averaging count that exists only in the legacy block.
        /// </summary>
        public UInt16 PtsaAverNum
        {
            get
            {
                return this._PtsaAverNum;
            }

            set
            {
                if (this._PtsaAverNum == value) return;
                this._PtsaAverNum = value;
                this.RaisePropertyChanged(() => this.PtsaAverNum);
            }
        }
        private UInt16 _PtsacT365;
        /// <summary>
        /// The four Ptsac* currents are set by parameter reads and auto-current refreshes, and they
        /// also supply the Current column in PtsaReadAD.
        /// </summary>
        public UInt16 PtsacT365
        {
            get
            {
                return this._PtsacT365;
            }

            set
            {
                if (this._PtsacT365 == value) return;
                this._PtsacT365 = value;
                this.RaisePropertyChanged(() => this.PtsacT365);
            }
        }
        private UInt16 _PtsacS365;
        public UInt16 PtsacS365
        {
            get
            {
                return this._PtsacS365;
            }

            set
            {
                if (this._PtsacS365 == value) return;
                this._PtsacS365 = value;
                this.RaisePropertyChanged(() => this.PtsacS365);
            }
        }
        private UInt16 _PtsacT420;
        public UInt16 PtsacT420
        {
            get
            {
                return this._PtsacT420;
            }

            set
            {
                if (this._PtsacT420 == value) return;
                this._PtsacT420 = value;
                this.RaisePropertyChanged(() => this.PtsacT420);
            }
        }
        private UInt16 _PtsacS420;
        public UInt16 PtsacS420
        {
            get
            {
                return this._PtsacS420;
            }

            set
            {
                if (this._PtsacS420 == value) return;
                this._PtsacS420 = value;
                this.RaisePropertyChanged(() => this.PtsacS420);
            }
        }

        private UInt16 _PtsaMaxValueOld;
        /// <summary>
        /// Legacy UInt16 maximum. New-layout devices use the float PtsaMaxValue instead.
        /// </summary>
        public UInt16 PtsaMaxValueOld
        {
            get
            {
                return this._PtsaMaxValueOld;
            }

            set
            {
                if (this._PtsaMaxValueOld == value) return;
                this._PtsaMaxValueOld = value;
                this.RaisePropertyChanged(() => this.PtsaMaxValueOld);
            }
        }
        private UInt16 _PtsaAutoT365Min;
        /// <summary>
        /// The eight PtsaAuto* properties are the Min/Max pairs of Ptsa2.AutoCurrent slots 0 to 3
        /// in the legacy block.
        /// </summary>
        public UInt16 PtsaAutoT365Min
        {
            get
            {
                return this._PtsaAutoT365Min;
            }

            set
            {
                if (this._PtsaAutoT365Min == value) return;
                this._PtsaAutoT365Min = value;
                this.RaisePropertyChanged(() => this.PtsaAutoT365Min);
            }
        }
        private UInt16 _PtsaAutoT365Max;
        public UInt16 PtsaAutoT365Max
        {
            get
            {
                return this._PtsaAutoT365Max;
            }

            set
            {
                if (this._PtsaAutoT365Max == value) return;
                this._PtsaAutoT365Max = value;
                this.RaisePropertyChanged(() => this.PtsaAutoT365Max);
            }
        }
        private UInt16 _PtsaAutoS365Min;
        public UInt16 PtsaAutoS365Min
        {
            get
            {
                return this._PtsaAutoS365Min;
            }

            set
            {
                if (this._PtsaAutoS365Min == value) return;
                this._PtsaAutoS365Min = value;
                this.RaisePropertyChanged(() => this.PtsaAutoS365Min);
            }
        }
        private UInt16 _PtsaAutoS365Max;
        public UInt16 PtsaAutoS365Max
        {
            get
            {
                return this._PtsaAutoS365Max;
            }

            set
            {
                if (this._PtsaAutoS365Max == value) return;
                this._PtsaAutoS365Max = value;
                this.RaisePropertyChanged(() => this.PtsaAutoS365Max);
            }
        }
        private UInt16 _PtsaAutoT420Min;
        public UInt16 PtsaAutoT420Min
        {
            get
            {
                return this._PtsaAutoT420Min;
            }

            set
            {
                if (this._PtsaAutoT420Min == value) return;
                this._PtsaAutoT420Min = value;
                this.RaisePropertyChanged(() => this.PtsaAutoT420Min);
            }
        }
        private UInt16 _PtsaAutoT420Max;
        public UInt16 PtsaAutoT420Max
        {
            get
            {
                return this._PtsaAutoT420Max;
            }

            set
            {
                if (this._PtsaAutoT420Max == value) return;
                this._PtsaAutoT420Max = value;
                this.RaisePropertyChanged(() => this.PtsaAutoT420Max);
            }
        }
        private UInt16 _PtsaAutoS420Min;
        public UInt16 PtsaAutoS420Min
        {
            get
            {
                return this._PtsaAutoS420Min;
            }

            set
            {
                if (this._PtsaAutoS420Min == value) return;
                this._PtsaAutoS420Min = value;
                this.RaisePropertyChanged(() => this.PtsaAutoS420Min);
            }
        }
        private UInt16 _PtsaAutoS420Max;
        public UInt16 PtsaAutoS420Max
        {
            get
            {
                return this._PtsaAutoS420Max;
            }

            set
            {
                if (this._PtsaAutoS420Max == value) return;
                this._PtsaAutoS420Max = value;
                this.RaisePropertyChanged(() => this.PtsaAutoS420Max);
            }
        }



        private float _TemperatureK;
        /// <summary>
        /// Temperature K and B map to the nested Temperature block of the legacy parameters.
        /// </summary>
        public float TemperatureK
        {
            get
            {
                return this._TemperatureK;
            }

            set
            {
                if (this._TemperatureK == value) return;
                this._TemperatureK = value;
                this.RaisePropertyChanged(() => this.TemperatureK);
            }
        }
        private float _TemperatureB;
        public float TemperatureB
        {
            get
            {
                return this._TemperatureB;
            }

            set
            {
                if (this._TemperatureB == value) return;
                this._TemperatureB = value;
                this.RaisePropertyChanged(() => this.TemperatureB);
            }
        }
        private float _TemperatureRx;
        /// <summary>
        /// Maps to the top-level temp_Rx of the legacy block.
        /// </summary>
        public float TemperatureRx
        {
            get
            {
                return this._TemperatureRx;
            }

            set
            {
                if (this._TemperatureRx == value) return;
                this._TemperatureRx = value;
                this.RaisePropertyChanged(() => this.TemperatureRx);
            }
        }
        private float _Temperature2R0;
        /// <summary>
        /// Temperature2R0 and Temperature2Rtda map to the top-level temp_R0 and temp_RTDA of the
        /// legacy block.
        /// </summary>
        public float Temperature2R0
        {
            get
            {
                return this._Temperature2R0;
            }

            set
            {
                if (this._Temperature2R0 == value) return;
                this._Temperature2R0 = value;
                this.RaisePropertyChanged(() => this.Temperature2R0);
            }
        }
        private float _Temperature2Rtda;
        public float Temperature2Rtda
        {
            get
            {
                return this._Temperature2Rtda;
            }

            set
            {
                if (this._Temperature2Rtda == value) return;
                this._Temperature2Rtda = value;
                this.RaisePropertyChanged(() => this.Temperature2Rtda);
            }
        }
        /// <summary>
        /// Plain public fields without notification. rxCorr is the one the legacy read and write
        /// use.
        /// </summary>
        public float rxCorr;
        public float temp_R0;
        public float temp_RTDA;
        # endregion

        private ReactiveCommand _ReadCommand;
        /// <summary>
        /// ReadCommand and WriteCommand drive the legacy layout only, through GetParametersOld and
        /// SetParametersOld.
        /// </summary>
        public ReactiveCommand ReadCommand
        {
            get
            {
                return this._ReadCommand;
            }

            set
            {
                if (Equals(this._ReadCommand, value))
                {
                    return;
                }

                this._ReadCommand = value;
                this.RaisePropertyChanged(() => this.ReadCommand);
            }
        }

        private ReactiveCommand _WriteCommand;
        public ReactiveCommand WriteCommand
        {
            get
            {
                return this._WriteCommand;
            }

            set
            {
                if (Equals(this._WriteCommand, value))
                {
                    return;
                }

                this._WriteCommand = value;
                this.RaisePropertyChanged(() => this.WriteCommand);
            }
        }

        private ReactiveCommand _PtsaAutoCurrentCommand;
        /// <summary>
        /// Bound to PtsaAutoCurrent, which re-reads parameters after a "Success!" reply.
        /// </summary>
        public ReactiveCommand PtsaAutoCurrentCommand
        {
            get
            {
                return this._PtsaAutoCurrentCommand;
            }

            set
            {
                if (Equals(this._PtsaAutoCurrentCommand, value))
                {
                    return;
                }

                this._PtsaAutoCurrentCommand = value;
                this.RaisePropertyChanged(() => this.PtsaAutoCurrentCommand);
            }
        }

        private ReactiveCommand _PtsaReadAdCommand;
        /// <summary>
        /// Bound to PtsaReadAD, which prints a dark/AD/current table for the four channels.
        /// </summary>
        public ReactiveCommand PtsaReadAdCommand
        {
            get
            {
                return this._PtsaReadAdCommand;
            }

            set
            {
                if (Equals(this._PtsaReadAdCommand, value))
                {
                    return;
                }

                this._PtsaReadAdCommand = value;
                this.RaisePropertyChanged(() => this.PtsaReadAdCommand);
            }
        }

        private ReactiveCommand _PtsaShieldCheckCommand;
        /// <summary>
        /// Bound in the constructor to PtsaShieldCheck.
        /// </summary>
        public ReactiveCommand PtsaShieldCheckCommand
        {
            get
            {
                return this._PtsaShieldCheckCommand;
            }

            set
            {
                if (Equals(this._PtsaShieldCheckCommand, value))
                {
                    return;
                }

                this._PtsaShieldCheckCommand = value;
                this.RaisePropertyChanged(() => this.PtsaShieldCheckCommand);
            }
        }

        /// <summary>
        /// Hidden, which keeps layout space, for devices that are exactly TcpModbusRtuDevice, and
        /// Visible otherwise. It is set once in the constructor, and its backing field is declared
        /// further down.
        /// </summary>
        public Visibility isSupportUprage
        {
            get { return _isSupportUprage; }
            set
            {
                if (_isSupportUprage == value)
                    return;
                _isSupportUprage = value;
                this.RaisePropertyChanged(() => this.isSupportUprage);
            }
        }
        private ReactiveCommand _PtsaReadCommand;
        /// <summary>
        /// PtsaReadCommand and PtsaWriteCommand drive part 1 of the new layout, and their bool
        /// results report success.
        /// </summary>
        public ReactiveCommand PtsaReadCommand
        {
            get
            {
                return this._PtsaReadCommand;
            }

            set
            {
                if (Equals(this._PtsaReadCommand, value))
                {
                    return;
                }

                this._PtsaReadCommand = value;
                this.RaisePropertyChanged(() => this.PtsaReadCommand);
            }
        }

        private ReactiveCommand _PtsaWriteCommand;
        public ReactiveCommand PtsaWriteCommand
        {
            get
            {
                return this._PtsaWriteCommand;
            }

            set
            {
                if (Equals(this._PtsaWriteCommand, value))
                {
                    return;
                }

                this._PtsaWriteCommand = value;
                this.RaisePropertyChanged(() => this.PtsaWriteCommand);
            }
        }

        private ReactiveCommand _PtsaMeasureCommand;
        /// <summary>
        /// Bound to PtsaReadValue. A false result means no reply arrived.
        /// </summary>
        public ReactiveCommand PtsaMeasureCommand
        {
            get
            {
                return this._PtsaMeasureCommand;
            }

            set
            {
                if (Equals(this._PtsaMeasureCommand, value))
                {
                    return;
                }

                this._PtsaMeasureCommand = value;
                this.RaisePropertyChanged(() => this.PtsaMeasureCommand);
            }
        }

        private ReactiveCommand _PtsaCalZeroCommand;
        /// <summary>
        /// Zero calibration, then the solution calibration set and read: these three commands form
        /// the calibration sequence on the device.
        /// </summary>
        public ReactiveCommand PtsaCalZeroCommand
        {
            get
            {
                return this._PtsaCalZeroCommand;
            }

            set
            {
                if (Equals(this._PtsaCalZeroCommand, value))
                {
                    return;
                }

                this._PtsaCalZeroCommand = value;
                this.RaisePropertyChanged(() => this.PtsaCalZeroCommand);
            }
        }

        private ReactiveCommand _PtsaSetCalSolutionCommand;
        public ReactiveCommand PtsaSetCalSolutionCommand
        {
            get
            {
                return this._PtsaSetCalSolutionCommand;
            }

            set
            {
                if (Equals(this._PtsaSetCalSolutionCommand, value))
                {
                    return;
                }

                this._PtsaSetCalSolutionCommand = value;
                this.RaisePropertyChanged(() => this.PtsaSetCalSolutionCommand);
            }
        }

        private ReactiveCommand _PtsaReadCalSolutionCommand;
        public ReactiveCommand PtsaReadCalSolutionCommand
        {
            get
            {
                return this._PtsaReadCalSolutionCommand;
            }

            set
            {
                if (Equals(this._PtsaReadCalSolutionCommand, value))
                {
                    return;
                }

                this._PtsaReadCalSolutionCommand = value;
                this.RaisePropertyChanged(() => this.PtsaReadCalSolutionCommand);
            }
        }


        private float _PtsaCalSolution;
        /// <summary>
        /// Float in the view. SetParametersOld truncates it to a ushort, while PtsaSetCalSolution
        /// passes it to the master as it is.
        /// </summary>
        public float PtsaCalSolution
        {
            get
            {
                return this._PtsaCalSolution;
            }

            set
            {
                if (this._PtsaCalSolution == value) return;
                this._PtsaCalSolution = value;
                this.RaisePropertyChanged(() => this.PtsaCalSolution);
            }
        }

        private float _PtsaMinValue;
        /// <summary>
        /// New-layout float range limits, exported as MinRange and MaxRange.
        /// </summary>
        public float PtsaMinValue
        {
            get
            {
                return this._PtsaMinValue;
            }

            set
            {
                if (this._PtsaMinValue == value) return;
                this._PtsaMinValue = value;
                this.RaisePropertyChanged(() => this.PtsaMinValue);
            }
        }
        private float _PtsaMaxValue;
        public float PtsaMaxValue
        {
            get
            {
                return this._PtsaMaxValue;
            }

            set
            {
                if (this._PtsaMaxValue == value) return;
                this._PtsaMaxValue = value;
                this.RaisePropertyChanged(() => this.PtsaMaxValue);
            }
        }
        private float _PtsaColorThreshold;
        /// <summary>
        /// Color and turbidity thresholds of the new layout, written and exported with part 1.
        /// </summary>
        public float PtsaColorThreshold
        {
            get
            {
                return this._PtsaColorThreshold;
            }

            set
            {
                if (this._PtsaColorThreshold == value) return;
                this._PtsaColorThreshold = value;
                this.RaisePropertyChanged(() => this.PtsaColorThreshold);
            }
        }
        private float _PtsaTurbThreshold;
        public float PtsaTurbThreshold
        {
            get
            {
                return this._PtsaTurbThreshold;
            }

            set
            {
                if (this._PtsaTurbThreshold == value) return;
                this._PtsaTurbThreshold = value;
                this.RaisePropertyChanged(() => this.PtsaTurbThreshold);
            }
        }
        private string _PtsaProductName;
        /// <summary>
        /// Trimmed at the first '\0' when read and padded with '\0' when written. It must not be
        /// null when part 1 is written.
        /// </summary>
        public string PtsaProductName
        {
            get
            {
                return this._PtsaProductName;
            }

            set
            {
                if (string.Equals(this._PtsaProductName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._PtsaProductName = value;
                this.RaisePropertyChanged(() => this.PtsaProductName);
            }
        }
        private float _PtsaProductFactor;
        /// <summary>
        /// Sent and read as Ratio in part 1.
        /// </summary>
        public float PtsaProductFactor
        {
            get
            {
                return this._PtsaProductFactor;
            }

            set
            {
                if (this._PtsaProductFactor == value) return;
                this._PtsaProductFactor = value;
                this.RaisePropertyChanged(() => this.PtsaProductFactor);
            }
        }
        private UInt16 _PtsaSolution;
        public UInt16 PtsaSolution
        {
            get
            {
                return this._PtsaSolution;
            }

            set
            {
                if (this._PtsaSolution == value) return;
                this._PtsaSolution = value;
                this.RaisePropertyChanged(() => this.PtsaSolution);
            }
        }
        private UInt16 _PtsaCalResult;
        /// <summary>
        /// Calibration result code. Values 0 to 4 are mapped to PtsaCalInfo text when read.
        /// </summary>
        public UInt16 PtsaCalResult
        {
            get
            {
                return this._PtsaCalResult;
            }

            set
            {
                if (this._PtsaCalResult == value) return;
                this._PtsaCalResult = value;
                this.RaisePropertyChanged(() => this.PtsaCalResult);
            }
        }
        private UInt16 _PtsaS365SwitchGate;


        /// <summary>
        /// Part-1 UInt16 value, round-tripped by the new-layout read and write and exported.
        /// </summary>
        public UInt16 PtsaS365SwitchGate
        {
            get { return this._PtsaS365SwitchGate; }
            set
            {
                if (this._PtsaS365SwitchGate == value) return;
                this._PtsaS365SwitchGate = value;
                this.RaisePropertyChanged(() => this.PtsaS365SwitchGate);
            }
        }
        private UInt16 _Ptsat365d;
        /// <summary>
        /// The four UInt16 d values and the float s365dOff are read and written together with part
        /// 1.
        /// </summary>
        public UInt16 Ptsat365d
        {
            get
            {
                return this._Ptsat365d;
            }

            set
            {
                if (this._Ptsat365d == value) return;
                this._Ptsat365d = value;
                this.RaisePropertyChanged(() => this.Ptsat365d);
            }
        }
        private UInt16 _Ptsas365d;
        public UInt16 Ptsas365d
        {
            get
            {
                return this._Ptsas365d;
            }

            set
            {
                if (this._Ptsas365d == value) return;
                this._Ptsas365d = value;
                this.RaisePropertyChanged(() => this.Ptsas365d);
            }
        }
        private UInt16 _Ptsat420d;
        public UInt16 Ptsat420d
        {
            get
            {
                return this._Ptsat420d;
            }

            set
            {
                if (this._Ptsat420d == value) return;
                this._Ptsat420d = value;
                this.RaisePropertyChanged(() => this.Ptsat420d);
            }
        }
        private UInt16 _Ptsas420d;
        public UInt16 Ptsas420d
        {
            get
            {
                return this._Ptsas420d;
            }

            set
            {
                if (this._Ptsas420d == value) return;
                this._Ptsas420d = value;
                this.RaisePropertyChanged(() => this.Ptsas420d);
            }
        }
        private float _Ptsas365dOff;
        /// <summary>
        /// The only float among the d values. It is written and read with part 1.
        /// </summary>
        public float Ptsas365dOff
        {
            get
            {
                return this._Ptsas365dOff;
            }

            set
            {
                if (this._Ptsas365dOff == value) return;
                this._Ptsas365dOff = value;
                this.RaisePropertyChanged(() => this.Ptsas365dOff);
            }
        }
        /// <summary>
        /// Text derived from PtsaCalResult in a plain field, so the view is not notified. It is
        /// exported as PtsaCalInfo.
        /// </summary>
        public string PtsaCalInfo;

        private float _originScmp0;
        /// <summary>
        /// originScmp0 to originScmp7 are slots 0 to 7 of part 2, and the digit is the slot index.
        /// </summary>
        public float originScmp0
        {
            get
            {
                return this._originScmp0;
            }

            set
            {
                if (this._originScmp0 == value) return;
                this._originScmp0 = value;
                this.RaisePropertyChanged(() => this.originScmp0);
            }
        }
        private float _originScmp1;
        public float originScmp1
        {
            get
            {
                return this._originScmp1;
            }

            set
            {
                if (this._originScmp1 == value) return;
                this._originScmp1 = value;
                this.RaisePropertyChanged(() => this.originScmp1);
            }
        }
        private float _originScmp2;
        public float originScmp2
        {
            get
            {
                return this._originScmp2;
            }

            set
            {
                if (this._originScmp2 == value) return;
                this._originScmp2 = value;
                this.RaisePropertyChanged(() => this.originScmp2);
            }
        }
        private float _originScmp3;
        public float originScmp3
        {
            get
            {
                return this._originScmp3;
            }

            set
            {
                if (this._originScmp3 == value) return;
                this._originScmp3 = value;
                this.RaisePropertyChanged(() => this.originScmp3);
            }
        }
        private float _originScmp4;
        public float originScmp4
        {
            get
            {
                return this._originScmp4;
            }

            set
            {
                if (this._originScmp4 == value) return;
                this._originScmp4 = value;
                this.RaisePropertyChanged(() => this.originScmp4);
            }
        }
        private float _originScmp5;
        public float originScmp5
        {
            get
            {
                return this._originScmp5;
            }

            set
            {
                if (this._originScmp5 == value) return;
                this._originScmp5 = value;
                this.RaisePropertyChanged(() => this.originScmp5);
            }
        }
        private float _originScmp6;
        public float originScmp6
        {
            get
            {
                return this._originScmp6;
            }

            set
            {
                if (this._originScmp6 == value) return;
                this._originScmp6 = value;
                this.RaisePropertyChanged(() => this.originScmp6);
            }
        }
        private float _originScmp7;
        public float originScmp7
        {
            get
            {
                return this._originScmp7;
            }

            set
            {
                if (this._originScmp7 == value) return;
                this._originScmp7 = value;
                this.RaisePropertyChanged(() => this.originScmp7);
            }
        }
        private float _gainIndexV0;
        /// <summary>
        /// gainIndexV0 to gainIndexV7 are gain slots 0 to 7 of part 2, with the same digit-to-slot
        /// mapping.
        /// </summary>
        public float gainIndexV0
        {
            get
            {
                return this._gainIndexV0;
            }

            set
            {
                if (this._gainIndexV0 == value) return;
                this._gainIndexV0 = value;
                this.RaisePropertyChanged(() => this.gainIndexV0);
            }
        }
        private float _gainIndexV1;
        public float gainIndexV1
        {
            get
            {
                return this._gainIndexV1;
            }

            set
            {
                if (this._gainIndexV1 == value) return;
                this._gainIndexV1 = value;
                this.RaisePropertyChanged(() => this.gainIndexV1);
            }
        }
        private float _gainIndexV2;
        public float gainIndexV2
        {
            get
            {
                return this._gainIndexV2;
            }

            set
            {
                if (this._gainIndexV2 == value) return;
                this._gainIndexV2 = value;
                this.RaisePropertyChanged(() => this.gainIndexV2);
            }
        }
        private float _gainIndexV3;
        public float gainIndexV3
        {
            get
            {
                return this._gainIndexV3;
            }

            set
            {
                if (this._gainIndexV3 == value) return;
                this._gainIndexV3 = value;
                this.RaisePropertyChanged(() => this.gainIndexV3);
            }
        }
        private float _gainIndexV4;
        public float gainIndexV4
        {
            get
            {
                return this._gainIndexV4;
            }

            set
            {
                if (this._gainIndexV4 == value) return;
                this._gainIndexV4 = value;
                this.RaisePropertyChanged(() => this.gainIndexV4);
            }
        }
        private float _gainIndexV5;
        public float gainIndexV5
        {
            get
            {
                return this._gainIndexV5;
            }

            set
            {
                if (this._gainIndexV5 == value) return;
                this._gainIndexV5 = value;
                this.RaisePropertyChanged(() => this.gainIndexV5);
            }
        }
        private float _gainIndexV6;
        public float gainIndexV6
        {
            get
            {
                return this._gainIndexV6;
            }

            set
            {
                if (this._gainIndexV6 == value) return;
                this._gainIndexV6 = value;
                this.RaisePropertyChanged(() => this.gainIndexV6);
            }
        }
        private float _gainIndexV7;
        public float gainIndexV7
        {
            get
            {
                return this._gainIndexV7;
            }

            set
            {
                if (this._gainIndexV7 == value) return;
                this._gainIndexV7 = value;
                this.RaisePropertyChanged(() => this.gainIndexV7);
            }
        }

        private ReactiveCommand _Ptsa2ReadCommand;
        /// <summary>
        /// Ptsa2ReadCommand and Ptsa2WriteCommand move all sixteen coefficients of part 2 at once.
        /// </summary>
        public ReactiveCommand Ptsa2ReadCommand
        {
            get
            {
                return this._Ptsa2ReadCommand;
            }

            set
            {
                if (Equals(this._Ptsa2ReadCommand, value))
                {
                    return;
                }

                this._Ptsa2ReadCommand = value;
                this.RaisePropertyChanged(() => this.Ptsa2ReadCommand);
            }
        }

        private ReactiveCommand _Ptsa2WriteCommand;
        public ReactiveCommand Ptsa2WriteCommand
        {
            get
            {
                return this._Ptsa2WriteCommand;
            }

            set
            {
                if (Equals(this._Ptsa2WriteCommand, value))
                {
                    return;
                }

                this._Ptsa2WriteCommand = value;
                this.RaisePropertyChanged(() => this.Ptsa2WriteCommand);
            }
        }



        private Visibility _IsNewVer;
        /// <summary>
        /// Always set as the opposite of IsOldVer by a successful system read.
        /// </summary>
        public Visibility IsNewVer
        {
            get
            {
                return this._IsNewVer;
            }
            set
            {
                if (this._IsNewVer == value) return;
                this._IsNewVer = value;
                this.RaisePropertyChanged(() => this.IsNewVer);
            }
        }

        private Visibility _IsOldVer;
        /// <summary>
        /// Besides driving visibility, this is the version switch read by OnLoaded,
        /// SetFactoryDefault, ParaSaveAsCsv and PtsaAutoCurrent.
        /// </summary>
        public Visibility IsOldVer
        {
            get
            {
                return this._IsOldVer;
            }
            set
            {
                if (this._IsOldVer == value) return;
                this._IsOldVer = value;
                this.RaisePropertyChanged(() => this.IsOldVer);
            }
        }
        private Visibility _isSupportUprage;

        /// <summary>
        /// 設備關機時間
        /// </summary>
        private UInt16 _powerOffTime;
        /// <summary>
        /// A device read never stores 0 here, because 0 counts as a failed read. The view can still
        /// enter 0 and send it.
        /// </summary>
        public UInt16 PowerOffTime
        {
            get
            {
                return this._powerOffTime;
            }
            set
            {
                if (this._powerOffTime == value) return;
                this._powerOffTime = value;
                this.RaisePropertyChanged(() => this.PowerOffTime);
            }
        }

        /// <summary>
        /// 背舒燈關閉時間
        /// </summary>
        private UInt16 _screenOffTime;
        /// <summary>
        /// Read only after the power-off read succeeds, and, like it, never set to 0 by a read.
        /// </summary>
        public UInt16 ScreenOffTime
        {
            get
            {
                return this._screenOffTime;
            }
            set
            {
                if (this._screenOffTime == value) return;
                this._screenOffTime = value;
                this.RaisePropertyChanged(() => this.ScreenOffTime);
            }
        }

        private float _Ptsa2Solution200PGA;
        /// <summary>
        /// Solution value used by the 200 PGA compensation command together with index 7.
        /// </summary>
        public float Ptsa2Solution200PGA
        {
            get
            {
                return this._Ptsa2Solution200PGA;
            }

            set
            {
                if (this._Ptsa2Solution200PGA == value) return;
                this._Ptsa2Solution200PGA = value;
                this.RaisePropertyChanged(() => this.Ptsa2Solution200PGA);
            }
        }
        private ReactiveCommand _Ptsa2Set200PGACommand;
        public ReactiveCommand Ptsa2Set200PGACommand
        {
            get
            {
                return this._Ptsa2Set200PGACommand;
            }

            set
            {
                if (Equals(this._Ptsa2Set200PGACommand, value))
                {
                    return;
                }

                this._Ptsa2Set200PGACommand = value;
                this.RaisePropertyChanged(() => this.Ptsa2Set200PGACommand);
            }
        }


        private float _Ptsa2Solution100PGA;
        /// <summary>
        /// Solution value used by the 100 PGA command together with index 6.
        /// </summary>
        public float Ptsa2Solution100PGA
        {
            get
            {
                return this._Ptsa2Solution100PGA;
            }

            set
            {
                if (this._Ptsa2Solution100PGA == value) return;
                this._Ptsa2Solution100PGA = value;
                this.RaisePropertyChanged(() => this.Ptsa2Solution100PGA);
            }
        }
        private ReactiveCommand _Ptsa2Set100PGACommand;
        public ReactiveCommand Ptsa2Set100PGACommand
        {
            get
            {
                return this._Ptsa2Set100PGACommand;
            }

            set
            {
                if (Equals(this._Ptsa2Set100PGACommand, value))
                {
                    return;
                }

                this._Ptsa2Set100PGACommand = value;
                this.RaisePropertyChanged(() => this.Ptsa2Set100PGACommand);
            }
        }
        private float _Ptsa2Solution50PGA;
        /// <summary>
        /// Solution value used by the 50 PGA command together with index 5.
        /// </summary>
        public float Ptsa2Solution50PGA
        {
            get
            {
                return this._Ptsa2Solution50PGA;
            }

            set
            {
                if (this._Ptsa2Solution50PGA == value) return;
                this._Ptsa2Solution50PGA = value;
                this.RaisePropertyChanged(() => this.Ptsa2Solution50PGA);
            }
        }
        private ReactiveCommand _Ptsa2Set50PGACommand;
        public ReactiveCommand Ptsa2Set50PGACommand
        {
            get
            {
                return this._Ptsa2Set50PGACommand;
            }

            set
            {
                if (Equals(this._Ptsa2Set50PGACommand, value))
                {
                    return;
                }

                this._Ptsa2Set50PGACommand = value;
                this.RaisePropertyChanged(() => this.Ptsa2Set50PGACommand);
            }
        }
        private float _Ptsa2Solution20PGA;
        /// <summary>
        /// Solution value used by the 20 PGA command together with index 4.
        /// </summary>
        public float Ptsa2Solution20PGA
        {
            get
            {
                return this._Ptsa2Solution20PGA;
            }

            set
            {
                if (this._Ptsa2Solution20PGA == value) return;
                this._Ptsa2Solution20PGA = value;
                this.RaisePropertyChanged(() => this.Ptsa2Solution20PGA);
            }
        }
        private ReactiveCommand _Ptsa2Set20PGACommand;
        public ReactiveCommand Ptsa2Set20PGACommand
        {
            get
            {
                return this._Ptsa2Set20PGACommand;
            }

            set
            {
                if (Equals(this._Ptsa2Set20PGACommand, value))
                {
                    return;
                }

                this._Ptsa2Set20PGACommand = value;
                this.RaisePropertyChanged(() => this.Ptsa2Set20PGACommand);
            }
        }
        private float _Ptsa2Solution10PGA;
        /// <summary>
        /// Solution value used by the 10 PGA command together with index 3.
        /// </summary>
        public float Ptsa2Solution10PGA
        {
            get
            {
                return this._Ptsa2Solution10PGA;
            }

            set
            {
                if (this._Ptsa2Solution10PGA == value) return;
                this._Ptsa2Solution10PGA = value;
                this.RaisePropertyChanged(() => this.Ptsa2Solution10PGA);
            }
        }
        private ReactiveCommand _Ptsa2Set10PGACommand;
        public ReactiveCommand Ptsa2Set10PGACommand
        {
            get
            {
                return this._Ptsa2Set10PGACommand;
            }

            set
            {
                if (Equals(this._Ptsa2Set10PGACommand, value))
                {
                    return;
                }

                this._Ptsa2Set10PGACommand = value;
                this.RaisePropertyChanged(() => this.Ptsa2Set10PGACommand);
            }
        }
        private float _Ptsa2Solution5PGA;
        /// <summary>
        /// Solution value used by the 5 PGA command together with index 2.
        /// </summary>
        public float Ptsa2Solution5PGA
        {
            get
            {
                return this._Ptsa2Solution5PGA;
            }

            set
            {
                if (this._Ptsa2Solution5PGA == value) return;
                this._Ptsa2Solution5PGA = value;
                this.RaisePropertyChanged(() => this.Ptsa2Solution5PGA);
            }
        }
        private ReactiveCommand _Ptsa2Set5PGACommand;
        public ReactiveCommand Ptsa2Set5PGACommand
        {
            get
            {
                return this._Ptsa2Set5PGACommand;
            }

            set
            {
                if (Equals(this._Ptsa2Set5PGACommand, value))
                {
                    return;
                }

                this._Ptsa2Set5PGACommand = value;
                this.RaisePropertyChanged(() => this.Ptsa2Set5PGACommand);
            }
        }

        #endregion

        #region datalog reading

        /// <summary>
        /// Cached datalog info: ReadFileList reads it only while it is null, and ClearAllDataLog
        /// resets it to null so that the next listing queries the device again.
        /// </summary>
        public DatalogFileInfo FileInfo;
        /// <summary>
        /// File names from the last listing. Their order defines the indexes of LogList and
        /// LogListFileName.
        /// </summary>
        public DatalogFileNames FileName;
        /// <summary>
        /// Seven reserved words from the system read. Replies may fill at most these seven slots.
        /// </summary>
        public ushort[] SysRsv = new ushort[7];
        private ushort[] Cond2Rsv = new ushort[8];
        /// <summary>
        /// Eight reserved words from the legacy read, written back unchanged by SetParametersOld.
        /// </summary>
        public ushort[] PtsaRsv2 = new ushort[8];
        private ushort[] Temperature2Rsv = new ushort[8];
        public DatalogRecord[] EventLogFileList;

        public DatalogRecord[][] DateLogList;

        /// <summary>
        /// One record list per device file, indexed like SLogFileNameList. ReadLogFile fills it so
        /// SelectChangeShowLogFile can show a file again without reading the device.
        /// </summary>
        public List<DatalogRecord>[] LogList;

        /// <summary>
        /// Name stored next to each LogList slot once that file has been read. An empty name means
        /// the slot has not been loaded yet.
        /// </summary>
        public string[] LogListFileName;

        #endregion

        #region Builder:EM400FactoryViewModel (torsaTix.Modbus.ModbusRtuDevice modbusDevice, torsaTix.Model.ProductId id)

        /// <summary>
        /// The base constructor receives the tab title "Factory" together with the device and
        /// product id.
        /// </summary>
        public EM400FactoryViewModel(ModbusRtuDevice modbusDevice, ProductId id)
            : base("Factory", modbusDevice, id)
        {
            // The as-cast yields null when the base master is not an EM400ModbusRtuMaster, and the
            // rest of the class then relies on the null checks in a few methods.
            this._sfcMaster = this.ModbusRtuMaster as EM400ModbusRtuMaster;


            {
                // Exact type comparison, so only TcpModbusRtuDevice itself, not a type derived
                // from it, hides the upgrade area and skips the boot model.
                if (modbusDevice.GetType() == typeof(TcpModbusRtuDevice))
                {
                    isSupportUprage = Visibility.Hidden;
                }
                else
                {
                    isSupportUprage = Visibility.Visible;
                    // The boot model is created with the same device and id. It is set to app
                    // mode, and its firmware updater is marked as not a user session.
                    BootViewModel = new SP400BootViewModel(modbusDevice, id);
                    BootViewModel.Info = "App  Mode";
                    BootViewModel.UpdateFirmwareViewModel.isUser = false;
                }
            }

            // Each command wraps one async method of this class. The ReactiveCommand runs the task
            // and surfaces its result or exception.
            GetWorkStatusCommand = ReactiveCommand.CreateFromTask(GetWorkStatus);
            SetWorkStatusCommand = ReactiveCommand.CreateFromTask<string>(SetWorkStatus);
            SaveParaAsCsvCommand = ReactiveCommand.CreateFromTask(ParaSaveAsCsv);

            SysFactoryDefaultCommand = ReactiveCommand.CreateFromTask(SetFactoryDefault);
            SysReadCommand = ReactiveCommand.CreateFromTask(GetSystemParameters);
            SysSetSerialCommand = ReactiveCommand.CreateFromTask(SetSystemSerial);
            SysSetDeviceNameCommand = ReactiveCommand.CreateFromTask(SetSystemDeviceName);
            SetPowerOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysPowerOffTime);
            SetScreenOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysScreenOffTime);
            SysSetHardVersionCommand = ReactiveCommand.CreateFromTask(SetSystemHardversion);

#region 
            // The legacy and new-layout commands are both created regardless of version. The
            // IsOldVer/IsNewVer flags are what separate them in the view.
            ReadCommand = ReactiveCommand.CreateFromTask(GetParametersOld);
            WriteCommand = ReactiveCommand.CreateFromTask(SetParametersOld);
            PtsaAutoCurrentCommand = ReactiveCommand.CreateFromTask(PtsaAutoCurrent);
            PtsaReadAdCommand = ReactiveCommand.CreateFromTask(PtsaReadAD);
            PtsaShieldCheckCommand = ReactiveCommand.CreateFromTask(PtsaShieldCheck);

            #region 是塑料盒电池
            PtsaReadCommand = ReactiveCommand.CreateFromTask(GetPtsaParametersNew);
            PtsaWriteCommand = ReactiveCommand.CreateFromTask(SetPtsaParametersNew);
            PtsaMeasureCommand = ReactiveCommand.CreateFromTask(PtsaReadValue);
            PtsaCalZeroCommand = ReactiveCommand.CreateFromTask(PtsaReadCalZeroValue);
            PtsaSetCalSolutionCommand = ReactiveCommand.CreateFromTask(PtsaSetCalSolution);
            PtsaReadCalSolutionCommand = ReactiveCommand.CreateFromTask(PtsaReadCalSolution);

            Ptsa2ReadCommand = ReactiveCommand.CreateFromTask(GetPtsaParameters2);
            Ptsa2WriteCommand = ReactiveCommand.CreateFromTask(SetPtsaParameters2);

            Ptsa2Set200PGACommand = ReactiveCommand.CreateFromTask(Ptsa2SetCompensationPGA200);
            Ptsa2Set100PGACommand = ReactiveCommand.CreateFromTask(Ptsa2SetCompensationPGA100);
            Ptsa2Set50PGACommand = ReactiveCommand.CreateFromTask(Ptsa2SetCompensationPGA50);
            Ptsa2Set20PGACommand = ReactiveCommand.CreateFromTask(Ptsa2SetCompensationPGA20);
            Ptsa2Set10PGACommand = ReactiveCommand.CreateFromTask(Ptsa2SetCompensationPGA10);
            Ptsa2Set5PGACommand = ReactiveCommand.CreateFromTask(Ptsa2SetCompensationPGA5);
            #endregion

            #region
            ReadFileListCommand = ReactiveCommand.CreateFromTask(ReadFileList);
            ClearDataLogCommand = ReactiveCommand.CreateFromTask(ClearAllDataLog);
            // A null file parameter completes immediately. Otherwise the single file is wrapped in
            // a one-item list, as ReadLogFile expects.
            ReadFileContentCommand = ReactiveCommand.CreateFromTask<DataLogFile>(file => file == null ? Task.CompletedTask : ReadLogFile(new List<DataLogFile> { file }));

            // The three datalog collections are created here, so ReadFileList and ReadLogFile can
            // clear them without null checks.
            LogFileNameList = new System.Collections.ObjectModel.ObservableCollection<LogFileName>();
            SLogFileNameList = new ReactiveList<DataLogFile>();
            FileLogRecordList = new ReactiveList<DataLog>();
            #endregion
#endregion
        }

        #endregion

        #region Method(ushort[])

        /// <summary>
        /// 讀取文件列表[包括事件文件以及數據文件列表]
        /// </summary>
        public async Task ReadFileList()
        {
            // Resets all listing views and caches before reading, so a failed read leaves empty
            // lists rather than stale ones.
            LogFileNameList.Clear();
            SLogFileNameList.Clear();
            FileLogRecordList.Clear();
            FileLogName = "";
            LogList = null;
            LogListFileName = null;
            
            var dialogs = Mvx.Resolve<IUserDialogs>();
            // The loading dialog stays up only for the info and name reads. The using block
            // disposes it before the per-file record counts are queried.
            using (var progress = dialogs.Loading("Reading data logs...", null, null, true,
                                                    MaskType.Gradient))
            {
                // step1: read datalog Info
                if (FileInfo == null)
                {
                    // First listing, or first after a clear: the file count shown in
                    // DatalogFilesNum is updated only on this path.
                    FileInfo = await _sfcMaster.ReadDatalogInfo();
                    if (FileInfo != null)
                        DatalogFilesNum = FileInfo.FileNumber;
                }
                // The file names are re-read on every listing, from the cached FileInfo.
                if(FileInfo!=null)
                    FileName = await _sfcMaster.ReadDatalogFileNames(FileInfo);
            }
            
            if (FileName != null)
            {
                bool firstEnable = true;
                // LogList and LogListFileName are sized to the file count, with empty lists and
                // empty names until ReadLogFile fills a slot.
                LogList = new List<DatalogRecord>[FileName.FileNames.Count];
                LogListFileName = new string[FileName.FileNames.Count];
                for (int i = 0; i < LogList.Length; i++)
                {
                    LogList[i] = new List<DatalogRecord>();
                    LogListFileName[i] = "";
                }

                for (int idx = 0; idx < FileName.FileNames.Count; idx++)
                {
                    LogList[idx].Clear();

                    LogFileName Log1 = new LogFileName();
                    // Display indexes are 1-based. ReadLogFile subtracts 1 to get the device file
                    // index.
                    Log1.Index = (ushort)(idx + 1);
                    Log1.FileName = FileName.FileNames[idx];
                    LogFileNameList.Add(Log1);

                    DataLogFile df = new DataLogFile(idx + 1);
                    df.Index = (ushort)(idx + 1);
                    df.FileName = FileName.FileNames[idx];
                    df.RecordCount = 0;

                    if (firstEnable)
                    {
                        // The record count is read by file name and name length. A reply of 0
                        // leaves RecordCount at 0, which ReadLogFile later treats as "not yet
                        // known".
                        ushort count = await _sfcMaster.ReadDatalogFileLogCount(FileName.FileNames[idx], FileInfo.NameLength);
                        if (count != 0)
                        {
                            df.RecordCount = count;
                        }
                    }
                    else
                    {
                        firstEnable = false;
                    }

                    // DataLogFile entries go into SLogFileNameList in the same order as LogList,
                    // and the later lookups rely on that.
                    SLogFileNameList.Add(df);
                }
            }
        }

        /// <summary>
        /// Clears the device's datalog, then forgets the cached info so the next ReadFileList
        /// re-reads the file count.
        /// </summary>
        public async Task ClearAllDataLog()
        {
            if (_sfcMaster == null) return;
            await _sfcMaster.ClearDatalog();
            FileInfo = null;
        }

        /// <summary>
        /// 打开文件[文件记录信息]
        /// </summary>
        /// <param name="logFileNames"></param>
        /// <returns></returns>
        public async Task ReadLogFile(List<DataLogFile> logFileNames)
        {
            // Disables the file list while records are read, so no other file can be picked
            // mid-read. It is re-enabled at the end.
            EnableFilesList = false;
            int Index = 0;
            FileLogRecordList.Clear();
            // logFileNames must hold at least one entry. Only the first entry is read.
            FileLogName = logFileNames[0].FileName;
            // Finds the listing entry with the same name. Its position is the LogList slot to
            // fill.
            for (int i = 0; i < SLogFileNameList.Count; i++)
            {
                if (SLogFileNameList[i].FileName == logFileNames[0].FileName)
                {
                    // A count of 0 is fetched from the device now and cached in the listing entry.
                    // This needs FileInfo from an earlier successful listing.
                    if (SLogFileNameList[i].RecordCount == 0)
                    {
                        logFileNames[0].RecordCount = await _sfcMaster.ReadDatalogFileLogCount(logFileNames[0].FileName, FileInfo.NameLength);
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
            
            // The cache slot is cleared and named only when LogList exists and is long enough for
            // the found position.
            if(LogList!=null&& LogList.Length>= Index + 1)
            {
                LogList[Index].Clear();
                LogListFileName[Index] = FileLogName;
            }
                

            // Reads records one at a time, from 0 up to RecordCount - 1.
            for (int i = 0; i < logFileNames[0].RecordCount; i++)
            {
                // The device file index is the 1-based display index minus 1. The SP700B check on
                // the product id is passed along with each record read.
                var record = await _sfcMaster.ReadDatalogRecord((ushort)(logFileNames[0].Index - 1), i, ProductId.IsSP700B());

                // A null record ends the read early. The records collected so far stay shown and
                // cached.
                if (record == null)
                    break;
                if (record.DataTime == default)
                    continue; // a record with an invalid date: skipped
                // Each record becomes a display row with its number, type, time and factory
                // content text.
                var model = new DataLog((ushort)record.No);
                model.Index = (ushort)record.No;
                model.Type = record.LogRecordTypeString;
                model.Time = record.DataTimeString;
                model.Content = record.LogFactoryContent;
                FileLogRecordList.Add(model);

                // The same record is also cached, so selecting the file later does not touch the
                // device.
                if (LogList != null && LogList.Length >= Index + 1)
                {
                    LogList[Index].Add(record);
                }
            }
            // Re-enables the file list once the loop has ended, whether it ran to the end or broke
            // on a null record.
            EnableFilesList = true;
        }

        /// <summary>
        /// 打开文件[文件记录信息]
        /// </summary>
        /// <param name="logFileNames"></param>
        /// <returns></returns>
        public async Task ReadLogFile(List<DataLogFile> logFileNames, int index, int num)
        {
            // Paged variant: reads at most num records starting at record index, with the same
            // lookup and caching as the full read.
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
                        logFileNames[0].RecordCount = await _sfcMaster.ReadDatalogFileLogCount(logFileNames[0].FileName, FileInfo.NameLength);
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

            if (LogList != null && LogList.Length >= Index + 1)
            {
                LogList[Index].Clear();
                LogListFileName[Index] = FileLogName;
            }

            // A start index at or past the record count returns at once, with the view and cache
            // slot already cleared.
            if(index >= logFileNames[0].RecordCount)
            {
                EnableFilesList = true;
                return;
            }

            // Clamps the page to the file's end. Example: with 25 records, index 20 and num 10,
            // num becomes 5 and records 20 to 24 are read.
            if(num+ index > logFileNames[0].RecordCount)
            {
                num = logFileNames[0].RecordCount - index;
            }
            // Only this page is cached in the slot, because the slot was cleared above, so the
            // cache holds the last page read, not the whole file.
            for (int i = index; i < (index+num); i++)
            {
                var record = await _sfcMaster.ReadDatalogRecord((ushort)(logFileNames[0].Index - 1), i, ProductId.IsSP700B());

                if (record == null)
                    break;
                if (record.DataTime == default)
                    continue; // a record with an invalid date: skipped

                var model = new DataLog((ushort)record.No);
                model.Index = (ushort)record.No;
                model.Type = record.LogRecordTypeString;
                model.Time = record.DataTimeString;
                model.Content = record.LogFactoryContent;
                FileLogRecordList.Add(model);

                if (LogList != null && LogList.Length >= Index + 1)
                {
                    LogList[Index].Add(record);
                }
            }
            EnableFilesList = true;
        }

        /// <summary>
        /// Shows a file again from the LogList cache without any device request. A name that was
        /// never loaded leaves the current view unchanged.
        /// </summary>
        public void SelectChangeShowLogFile(string FileName)
        {
            int selectfile = -1;
            for (int i=0;i< LogListFileName.Length;i++)
            {
                if(FileName==LogListFileName[i])
                {
                    selectfile = i;
                    break;
                }
            }
            if (selectfile < 0)
                return;

            FileLogRecordList.Clear();
            // The name is taken from SLogFileNameList at the same position, which relies on both
            // lists sharing the listing order.
            FileLogName = SLogFileNameList[selectfile].FileName;
            // Rebuilds the display rows from the cached records, with the same mapping the reads
            // use.
            for(int i=0;i< LogList[selectfile].Count;i++)
            {
                var record = LogList[selectfile][i];

                var model = new DataLog((ushort)record.No);
                model.Index = (ushort)record.No;
                model.Type = record.LogRecordTypeString;
                model.Time = record.DataTimeString;
                model.Content = record.LogFactoryContent;
                FileLogRecordList.Add(model);
            }

        }
        #endregion

        #region 文件列表查询


        private int _DatalogFilesNum = 0;
        /// <summary>
        /// File count from the datalog info, updated only when that info is read anew.
        /// </summary>
        public int DatalogFilesNum
        {
            get { return this._DatalogFilesNum; }
            set
            {
                if (this._DatalogFilesNum == value) return;
                this._DatalogFilesNum = value;
                this.RaisePropertyChanged(() => this.DatalogFilesNum);
            }
        }

        private string _FileLogName;
        /// <summary>
        /// Name of the file whose records are shown now. It is cleared on each listing.
        /// </summary>
        public string FileLogName
        {
            get { return this._FileLogName; }
            set
            {
                if (string.Equals(this._FileLogName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this._FileLogName = value;
                this.RaisePropertyChanged(() => this.FileLogName);
            }
        }

        private ReactiveCommand _ReadFileListCommand;
        public ReactiveCommand ReadFileListCommand
        {
            get
            {
                return this._ReadFileListCommand;
            }

            set
            {
                if (Equals(this._ReadFileListCommand, value))
                {
                    return;
                }

                this._ReadFileListCommand = value;
                this.RaisePropertyChanged(() => this.ReadFileListCommand);
            }
        }

        private ReactiveCommand _ClearDataLogCommand;
        public ReactiveCommand ClearDataLogCommand
        {
            get
            {
                return this._ClearDataLogCommand;
            }

            set
            {
                if (Equals(this._ClearDataLogCommand, value))
                {
                    return;
                }

                this._ClearDataLogCommand = value;
                this.RaisePropertyChanged(() => this.ClearDataLogCommand);
            }
        }

        private ReactiveCommand _ReadFileContentCommand;
        public ReactiveCommand ReadFileContentCommand
        {
            get
            {
                return this._ReadFileContentCommand;
            }

            set
            {
                if (Equals(this._ReadFileContentCommand, value))
                {
                    return;
                }

                this._ReadFileContentCommand = value;
                this.RaisePropertyChanged(() => this.ReadFileContentCommand);
            }
        }

        private ReactiveCommand _DeleteLogFileCommand;
        public ReactiveCommand DeleteLogFileCommand
        {
            get
            {
                return this._DeleteLogFileCommand;
            }

            set
            {
                if (Equals(this._DeleteLogFileCommand, value))
                {
                    return;
                }

                this._DeleteLogFileCommand = value;
                this.RaisePropertyChanged(() => this.DeleteLogFileCommand);
            }
        }

        private ObservableCollection<LogFileName> _LogFileNameList;
        /// <summary>
        /// Simple list of 1-based indexes and names, rebuilt on every listing.
        /// </summary>
        public ObservableCollection<LogFileName> LogFileNameList
        {
            get
            {
                return this._LogFileNameList;
            }

            set
            {
                if (Equals(this._LogFileNameList, value))
                {
                    return;
                }

                this._LogFileNameList = value;
                this.RaisePropertyChanged(() => this.LogFileNameList);
            }
        }

        private ReactiveList<DataLogFile> _SLogFileNameList;
        /// <summary>
        /// Listing entries with cached record counts. ReadLogFile looks files up here by name.
        /// </summary>
        public ReactiveList<DataLogFile> SLogFileNameList
        {
            get
            {
                return this._SLogFileNameList;
            }

            set
            {
                if (Equals(this._SLogFileNameList, value))
                {
                    return;
                }

                this._SLogFileNameList = value;
                this.RaisePropertyChanged(() => this.SLogFileNameList);
            }
        }

        private ReactiveList<DataLog> _FileLogRecordList;
        /// <summary>
        /// Rows currently displayed. They come from a device read or from the LogList cache.
        /// </summary>
        public ReactiveList<DataLog> FileLogRecordList
        {
            get
            {
                return this._FileLogRecordList;
            }

            set
            {
                if (Equals(this._FileLogRecordList, value))
                {
                    return;
                }

                this._FileLogRecordList = value;
                this.RaisePropertyChanged(() => this.FileLogRecordList);
            }
        }
        /// <summary>
        /// Starts true. It is false only while ReadLogFile is reading records.
        /// </summary>
        private bool _EnableFilesList = true;
        public bool EnableFilesList
        {
            get
            {
                return this._EnableFilesList;
            }

            set
            {
                if (this._EnableFilesList == value)
                {
                    return;
                }

                this._EnableFilesList = value;
                this.RaisePropertyChanged(() => this.EnableFilesList);
            }
        }
        #endregion
    }
}
