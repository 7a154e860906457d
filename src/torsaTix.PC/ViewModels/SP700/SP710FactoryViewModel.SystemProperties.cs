/*
 * Holds the SP710 factory screen's system, status and PTSA settings as change-notifying
 * properties, along with a routine that exports a full parameter snapshot. Every property follows
 * one pattern: the getter returns a backing field, and the setter returns early when the new value
 * equals the stored one; otherwise it stores the value and calls RaisePropertyChanged with a
 * lambda naming the property. SP710ParameterSave reads these properties, plus the PTSA,
 * conductivity, temperature, color, fluorescein and pH properties of the same class, into one
 * CsvSP710Para object. It hands that object to ExcelSP710ParaSave or CsvSP710ParaSave and reports
 * progress and outcome only by appending lines to Message.
 */
using System;
using System.IO.Ports;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Modbus.Utility;
using torsaTix.Model;
using torsaTix.Modbus;
using ReactiveUI;

namespace torsaTix.PC.ViewModels
{
    partial class SP710FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        //command 
        public ReactiveCommand SP710ParaSaveCommand
        {
            // The getter hands back the stored command instance as is; nothing here creates a
            // command, so the property reads null until some code assigns one.
            get { return _sp710ParaSaveCommand; }
            set
            {
                // The static object.Equals returns true for two nulls or for the same reference
                // before any override is consulted, so reassigning the instance already held is a
                // silent no-op.
                if (Equals(_sp710ParaSaveCommand, value)) return;
                _sp710ParaSaveCommand = value;
                // The lambda names the property in code rather than as a string literal, so
                // renaming the property also updates the name passed to the notification.
                RaisePropertyChanged(() => SP710ParaSaveCommand);
            }
        }
        //Message
        public string Message
        {
            get { return _message; }
            set
            {
                // string.Equals here is ordinal and case-sensitive: changing "Ok" to "OK" raises a
                // notification, while writing null over null does not.
                if (string.Equals(_message, value)) return;
                _message = value;
                // SP710ParameterSave appends to Message with +=, which goes through this setter,
                // so each appended status line raises its own notification.
                RaisePropertyChanged(() => Message);
            }
        }
        //Table1
        public int TableIndex
        {
            get { return _tableIndex; }
            set
            {
                // Plain integer compare: writing the current value back, for example 2 over 2,
                // returns before RaisePropertyChanged, so bound views are not refreshed for
                // nothing.
                if (_tableIndex == value) return;
                _tableIndex = value;
                RaisePropertyChanged(() => TableIndex);
            }
        }
        //work status
        public string WorkStatus
        {
            get { return _workStatus; }
            set
            {
                // Same ordinal, case-sensitive comparison as Message; the empty string and null
                // count as different values, so switching between them notifies.
                if (string.Equals(_workStatus, value)) return;
                _workStatus = value;
                RaisePropertyChanged(() => WorkStatus);
            }
        }
        //command 
        public ReactiveCommand SetWorkStatusCommand
        {
            get { return _setWorkStatusCommand; }
            set
            {
                // Each command property below repeats this guard: only a different instance, or a
                // change between null and an instance, reaches RaisePropertyChanged.
                if (Equals(_setWorkStatusCommand, value)) return;
                _setWorkStatusCommand = value;
                RaisePropertyChanged(() => SetWorkStatusCommand);
            }
        }
        //command 
        public ReactiveCommand GetWorkStatusCommand
        {
            get { return _getWorkStatusCommand; }
            set
            {
                if (Equals(_getWorkStatusCommand, value)) return;
                _getWorkStatusCommand = value;
                RaisePropertyChanged(() => GetWorkStatusCommand);
            }
        }
        //command 
        public ReactiveCommand SysSetSerialCommand
        {
            get { return _sysSetSerialCommand; }
            set
            {
                if (Equals(_sysSetSerialCommand, value)) return;
                _sysSetSerialCommand = value;
                RaisePropertyChanged(() => SysSetSerialCommand);
            }
        }
        //command 
        public ReactiveCommand SysSetHardVersionCommand
        {
            get { return _sysSetHardVersionCommand; }
            set
            {
                if (Equals(_sysSetHardVersionCommand, value)) return;
                _sysSetHardVersionCommand = value;
                RaisePropertyChanged(() => SysSetHardVersionCommand);
            }
        }
        //command 
        public ReactiveCommand SysSetDeviceNameCommand
        {
            get { return _sysSetDeviceNameCommand; }
            set
            {
                if (Equals(_sysSetDeviceNameCommand, value)) return;
                _sysSetDeviceNameCommand = value;
                RaisePropertyChanged(() => SysSetDeviceNameCommand);
            }
        }
        //command 
        public ReactiveCommand SysReadCommand
        {
            get { return _sysReadCommand; }
            set
            {
                if (Equals(_sysReadCommand, value)) return;
                _sysReadCommand = value;
                RaisePropertyChanged(() => SysReadCommand);
            }
        }
        //command 
        public ReactiveCommand SysFactoryDefaultCommand
        {
            get { return _sysFactoryDefaultCommand; }
            set
            {
                if (Equals(_sysFactoryDefaultCommand, value)) return;
                _sysFactoryDefaultCommand = value;
                RaisePropertyChanged(() => SysFactoryDefaultCommand);
            }
        }
        //command 
        public ReactiveCommand SetPowerOffTimeCommand
        {
            get { return _setPowerOffTimeCommand; }
            set
            {
                if (Equals(_setPowerOffTimeCommand, value)) return;
                _setPowerOffTimeCommand = value;
                RaisePropertyChanged(() => SetPowerOffTimeCommand);
            }
        }
        //command 
        public ReactiveCommand SetScreenOffTimeCommand
        {
            get { return _setScreenOffTimeCommand; }
            set
            {
                if (Equals(_setScreenOffTimeCommand, value)) return;
                _setScreenOffTimeCommand = value;
                RaisePropertyChanged(() => SetScreenOffTimeCommand);
            }
        }
        //command 
        public ReactiveCommand SetPNCommand
        {
            get { return _setPNCommand; }
            set
            {
                if (Equals(_setPNCommand, value)) return;
                _setPNCommand = value;
                RaisePropertyChanged(() => SetPNCommand);
            }
        }
        //command 
        public ReactiveCommand OnlySetPNCommand
        {
            get { return _onlySetPNCommand; }
            set
            {
                if (Equals(_onlySetPNCommand, value)) return;
                _onlySetPNCommand = value;
                RaisePropertyChanged(() => OnlySetPNCommand);
            }
        }
        //command 
        public ReactiveCommand SetPN710Command
        {
            get { return _setPN710Command; }
            set
            {
                if (Equals(_setPN710Command, value)) return;
                _setPN710Command = value;
                RaisePropertyChanged(() => SetPN710Command);
            }
        }
        //command 
        public ReactiveCommand SetPN710BCommand
        {
            get { return _setPN710BCommand; }
            set
            {
                if (Equals(_setPN710BCommand, value)) return;
                _setPN710BCommand = value;
                RaisePropertyChanged(() => SetPN710BCommand);
            }
        }
        //command 
        public ReactiveCommand SetPN710USCommand
        {
            get { return _setPN710USCommand; }
            set
            {
                if (Equals(_setPN710USCommand, value)) return;
                _setPN710USCommand = value;
                RaisePropertyChanged(() => SetPN710USCommand);
            }
        }
        //command 
        public ReactiveCommand SetPN710BUSCommand
        {
            get { return _setPN710BUSCommand; }
            set
            {
                if (Equals(_setPN710BUSCommand, value)) return;
                _setPN710BUSCommand = value;
                RaisePropertyChanged(() => SetPN710BUSCommand);
            }
        }
        //command 
        public ReactiveCommand SetPN710CACommand
        {
            get { return _setPN710CACommand; }
            set
            {
                if (Equals(_setPN710CACommand, value)) return;
                _setPN710CACommand = value;
                RaisePropertyChanged(() => SetPN710CACommand);
            }
        }
        //command 
        public ReactiveCommand SetPN710BCACommand
        {
            get { return _setPN710BCACommand; }
            set
            {
                if (Equals(_setPN710BCACommand, value)) return;
                _setPN710BCACommand = value;
                RaisePropertyChanged(() => SetPN710BCACommand);
            }
        }
        //command 
        public ReactiveCommand SysRestartBTLECommand
        {
            get { return _sysRestartBTLECommand; }
            set
            {
                if (Equals(_sysRestartBTLECommand, value)) return;
                _sysRestartBTLECommand = value;
                RaisePropertyChanged(() => SysRestartBTLECommand);
            }
        }
        //command 
        public ReactiveCommand EnableFlcnCommand
        {
            get { return _enableFlcnCommand; }
            set
            {
                if (Equals(_enableFlcnCommand, value)) return;
                _enableFlcnCommand = value;
                RaisePropertyChanged(() => EnableFlcnCommand);
            }
        }
        //command 
        public ReactiveCommand DisableFlcnCommand
        {
            get { return _disableFlcnCommand; }
            set
            {
                if (Equals(_disableFlcnCommand, value)) return;
                _disableFlcnCommand = value;
                RaisePropertyChanged(() => DisableFlcnCommand);
            }
        }
        //Product number
        public uint SysProductNumber
        {
            get { return _sysProductNumber; }
            set
            {
                // SysProductNumber is unsigned, so it can never hold a negative number;
                // SP710ParameterSave exports it unchanged as the PN field.
                if (_sysProductNumber == value) return;
                _sysProductNumber = value;
                RaisePropertyChanged(() => SysProductNumber);
            }
        }
        //DeviceName
        public string SysDeviceName
        {
            get { return _sysDeviceName; }
            set
            {
                // SysDeviceName, SysSerial, SysHardVersion and SysSoftVersion all use this ordinal
                // string compare and are copied verbatim into the export's system block.
                if (string.Equals(_sysDeviceName, value)) return;
                _sysDeviceName = value;
                RaisePropertyChanged(() => SysDeviceName);
            }
        }
        //Serial
        public string SysSerial
        {
            get { return _sysSerial; }
            set
            {
                if (string.Equals(_sysSerial, value)) return;
                _sysSerial = value;
                RaisePropertyChanged(() => SysSerial);
            }
        }
        //HardVersion
        public string SysHardVersion
        {
            get { return _sysHardVersion; }
            set
            {
                if (string.Equals(_sysHardVersion, value)) return;
                _sysHardVersion = value;
                RaisePropertyChanged(() => SysHardVersion);
            }
        }
        //SoftVersion
        public string SysSoftVersion
        {
            get { return _sysSoftVersion; }
            set
            {
                if (string.Equals(_sysSoftVersion, value)) return;
                _sysSoftVersion = value;
                RaisePropertyChanged(() => SysSoftVersion);
            }
        }
        //PowerOffTime
        public ushort PowerOffTime
        {
            get { return _powerOffTime; }
            set
            {
                // PowerOffTime and ScreenOffTime are ushort, limited to 0 through 65535, and go
                // into the export without any conversion or range check.
                if (_powerOffTime == value) return;
                _powerOffTime = value;
                RaisePropertyChanged(() => PowerOffTime);
            }
        }
        //ScreenOffTime
        public ushort ScreenOffTime
        {
            get { return _screenOffTime; }
            set
            {
                if (_screenOffTime == value) return;
                _screenOffTime = value;
                RaisePropertyChanged(() => ScreenOffTime);
            }
        }
        //IsSP700Enable
        public bool IsSP700Enable
        {
            get { return _isSP700Enable; }
            set
            {
                // Boolean flags only notify on a real flip, false to true or true to false;
                // setting true twice raises one notification.
                if (_isSP700Enable == value) return;
                _isSP700Enable = value;
                RaisePropertyChanged(() => IsSP700Enable);
            }
        }
        //IsSP700BEnable
        public bool IsSP700BEnable
        {
            get { return _isSP700BEnable; }
            set
            {
                if (_isSP700BEnable == value) return;
                _isSP700BEnable = value;
                RaisePropertyChanged(() => IsSP700BEnable);
            }
        }
        //FluoresceinStatus
        public string FluoresceinStatus
        {
            get { return _fluoresceinStatus; }
            set
            {
                // FluoresceinStatus is free text; the export stores this text in FlcnEnable rather
                // than a boolean flag.
                if (string.Equals(_fluoresceinStatus, value)) return;
                _fluoresceinStatus = value;
                RaisePropertyChanged(() => FluoresceinStatus);
            }
        }
        //PN index
        public int PNIndex
        {
            get { return _pnIndex ; }
            set
            {
                // PNIndex is a plain int with no range check in this setter, so any value,
                // including a negative one, is stored and announced.
                if (_pnIndex == value) return;
                _pnIndex = value;
                RaisePropertyChanged(() => PNIndex);
            }
        }
        //command 
        public ReactiveCommand ParametersSaveCommand
        {
            get { return _parametersSaveCommand; }
            set
            {
                // ParametersSaveCommand uses the same instance guard as the other command
                // properties above.
                if (Equals(_parametersSaveCommand, value)) return;
                _parametersSaveCommand = value;
                RaisePropertyChanged(() => ParametersSaveCommand);
            }
        }

        //SP710ParameterSave
        public void SP710ParameterSave(string style)
        {
            // Each status line is prefixed with a newline and appended, so earlier messages stay
            // visible; if Message is null, C# concatenation treats it as empty and the text starts
            // with a line break.
            Message += Environment.NewLine + "Please wait...";
            Task.Delay(100);

            //保存详细信息
            CsvSP710Para csvPara = new CsvSP710Para();
            //System
            csvPara.PN = SysProductNumber;
            // System block: the serial comes from SysSerial, while the MAC address is read from
            // _sfcMaster rather than from a property of this view model.
            csvPara.SN = SysSerial;
            csvPara.MAC = _sfcMaster.macAddress;
            // Local time in 24-hour form with month and day zero-padded; the ':' characters in the
            // pattern are replaced by the current culture's time separator, while the '-'
            // characters are literal.
            csvPara.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            csvPara.SysDeviceName = SysDeviceName;
            csvPara.SysHardVersion = SysHardVersion;
            csvPara.SysSoftVersion = SysSoftVersion;
            csvPara.PowerOffTime = PowerOffTime;
            csvPara.ScreenOffTime = ScreenOffTime;
            // The fluorescein status text is recorded alongside the system fields, before the
            // per-module blocks.
            csvPara.FlcnEnable = FluoresceinStatus;
            //PTSA
            csvPara.Ptsa.f1 = PtsaSlope;
            // Export field names in this PTSA block do not always match the property names (f1
            // takes PtsaSlope, SName takes PtsaProductName, Ratio takes PtsaProductFactor), so
            // when renaming, trace each field by its assignment.
            csvPara.Ptsa.t1 = PtsaT1;
            csvPara.Ptsa.t2 = PtsaT2;
            csvPara.Ptsa.cT365 = PtsacT365;
            csvPara.Ptsa.cS365 = PtsacS365;
            csvPara.Ptsa.cT420 = PtsacT420;
            csvPara.Ptsa.cS420 = PtsacS420;
            csvPara.Ptsa.t365Di = PtsaT365Di;
            csvPara.Ptsa.t365d = Ptsat365d;
            csvPara.Ptsa.s365Di = PtsaS365Di;
            csvPara.Ptsa.s365d = Ptsas365d;
            csvPara.Ptsa.t420Di = PtsaT420Di;
            csvPara.Ptsa.t420d = Ptsat420d;
            csvPara.Ptsa.s420Di = PtsaS420Di;
            csvPara.Ptsa.s420d = Ptsas420d;
            csvPara.Ptsa.Solution = PtsaSolution;
            csvPara.Ptsa.CalResult = PtsaCalResult;
            csvPara.Ptsa.PtsaCalInfo = PtsaCalInfo;
            // The export's MinRange and MaxRange take PtsaMinValue and PtsaMaxValue; no check here
            // keeps the minimum below the maximum.
            csvPara.Ptsa.MinRange = PtsaMinValue;
            csvPara.Ptsa.MaxRange = PtsaMaxValue;
            csvPara.Ptsa.ColorThreshold = PtsaColorThreshold;
            csvPara.Ptsa.TurbThreshold = PtsaTurbThreshold;
            csvPara.Ptsa.SName = PtsaProductName;
            csvPara.Ptsa.Ratio = PtsaProductFactor;
            csvPara.Ptsa.S365SwitchGate = PtsaS365SwitchGate;
            //Cond
            csvPara.Cond.Rg[0] = CondRg0;
            // Cond.Rg and Cond.SampleRX are written at fixed indexes 0 to 3 from four separate
            // properties each, so those arrays must hold at least four elements or these writes
            // throw IndexOutOfRangeException.
            csvPara.Cond.Rg[1] = CondRg1;
            csvPara.Cond.Rg[2] = CondRg2;
            csvPara.Cond.Rg[3] = CondRg3;
            csvPara.Cond.SampleRX[0] = CondSampleRx0;
            csvPara.Cond.SampleRX[1] = CondSampleRx1;
            csvPara.Cond.SampleRX[2] = CondSampleRx2;
            csvPara.Cond.SampleRX[3] = CondSampleRx3;
            csvPara.Cond.TempCp = CondTempCp;
            csvPara.Cond.CondK = CondCondK;
            csvPara.Cond.Intercept = CondIntercept;
            csvPara.Cond.PowFactor = CondPowFactor;
            csvPara.Cond.Rmeasure = CondRmeasure;
            // Form stores CondForm raised by one, while SForm below is chosen from the unshifted
            // CondForm: CondForm 1 gives Form 2 and SForm "TDS"; CondForm 0 gives Form 1 and
            // "Conductivity".
            csvPara.Cond.Form = (ushort)(CondForm + 1);
            csvPara.Cond.TdsFactor = CondTdsFactor;
            csvPara.Cond.CondSolution = CondSolution;
            csvPara.Cond.UserDefineCond = CondUserDefineCond;
            //add end point
            csvPara.Cond.CondEndingPointLimit = CondEndingPointLimit;
            // The four end-point limits and their solution values are copied straight across, with
            // no relation between them enforced here.
            csvPara.Cond.CondEndingPointAbsLimit = CondEndingPointAbsLimit;
            csvPara.Cond.CondEndingPointLimitSolution = CondEndingPointLimitSolution;
            csvPara.Cond.CondEndingPointAbsLimitSolution = CondEndingPointAbsLimitSolution;

            // Only 1 and 2 select the TDS and Resistance labels; every other CondForm value,
            // including 0 and any larger number, falls through to "Conductivity".
            if (CondForm == (ushort)1)
            {
                csvPara.Cond.SForm = "TDS";
            }
            else if (CondForm == (ushort)2)
            {
                csvPara.Cond.SForm = "Resistance";
            }
            else
            {
                csvPara.Cond.SForm = "Conductivity";
            }

            //Temperature
            csvPara.Temp.TempK = TemperatureTempK;
            // Temperature block: TempRx takes TemperatureRx and RtdA takes TemperatureRtda; the
            // unit and factor are copied as they stand.
            csvPara.Temp.TempB = TemperatureTempB;
            csvPara.Temp.TempRx = TemperatureRx;
            csvPara.Temp.R0 = TemperatureR0;
            csvPara.Temp.RtdA = TemperatureRtda;
            csvPara.Temp.Unit = TemperatureUnit;
            csvPara.Temp.Factor = TemperatureFactor;
            //Color
            csvPara.ColorNum = ColorMethodNum;
            // A new array sized by ColorNum is filled from ColorMethod, so ColorMethod needs at
            // least ColorNum entries or the loop throws IndexOutOfRangeException; a ColorNum of 0
            // gives an empty array and skips the loop.
            csvPara.Color = new SP700ColorParameter[csvPara.ColorNum];
            for (int i = 0; i < csvPara.ColorNum; i++)
            {
                csvPara.Color[i] = ColorMethod[i];
                // SName is derived from the element's Name through
                // ModbusUtility.ConvertCharToString and set on the array element after it has been
                // stored.
                csvPara.Color[i].SName = ModbusUtility.ConvertCharToString(csvPara.Color[i].Name);
            }
            //Fluorescein
            csvPara.Flcn.SName = FluoresceinName;
            // Fluorescein arrays are filled at indexes 0 to 2; cS470 and ChangeLimit take their
            // Low, Mid and High properties at 0, 1 and 2 in that order, matching Slope, Offset and
            // s470Di.
            csvPara.Flcn.Ratio = FluoresceinRatio;
            csvPara.Flcn.Slope[0] = FluoresceinSlope0;
            csvPara.Flcn.Slope[1] = FluoresceinSlope1;
            csvPara.Flcn.Slope[2] = FluoresceinSlope2;
            csvPara.Flcn.Offset[0] = FluoresceinOffset0;
            csvPara.Flcn.Offset[1] = FluoresceinOffset1;
            csvPara.Flcn.Offset[2] = FluoresceinOffset2;
            csvPara.Flcn.s470Di[0] = Fluoresceins470Di0;
            csvPara.Flcn.s470Di[1] = Fluoresceins470Di1;
            csvPara.Flcn.s470Di[2] = Fluoresceins470Di2;
            csvPara.Flcn.cS470[0] = FluoresceincS470Low;
            csvPara.Flcn.cS470[1] = FluoresceincS470Mid;
            csvPara.Flcn.cS470[2] = FluoresceincS470High;
            // Each of the three ranges contributes a min and max auto-current pair, copied without
            // checking that min is below max.
            csvPara.Flcn.LowAutoCurrentMin = FluoresceinLowAutoMin;
            csvPara.Flcn.LowAutoCurrentMax = FluoresceinLowAutoMax;
            csvPara.Flcn.MidAutoCurrentMin = FluoresceinMidAutoMin;
            csvPara.Flcn.MidAutoCurrentMax = FluoresceinMidAutoMax;
            csvPara.Flcn.HighAutoCurrentMin = FluoresceinHighAutoMin;
            csvPara.Flcn.HighAutoCurrentMax = FluoresceinHighAutoMax;
            csvPara.Flcn.ChangeLimit[0] = FluoresceinChangeLimitLow;
            csvPara.Flcn.ChangeLimit[1] = FluoresceinChangeLimitMid;
            csvPara.Flcn.ChangeLimit[2] = FluoresceinChangeLimitHigh;
            //pH
            csvPara.pH.SSerail = pHORPSerial;
            // The pH block's serial comes from pHORPSerial and its bond MAC from WirelessBaundMac,
            // with the mV stability limit alongside.
            csvPara.pH.SBondMac = WirelessBaundMac;
            csvPara.pH.StableLimitmV = pHStableLimit;
            //pH module 
            csvPara.pHModuleSys.SDeviceName = pHModuleSysDeviceName;
            // The pH module's system information fills pHModuleSys, while its calibration,
            // battery-threshold and temperature-sensor values fill pHModule.
            csvPara.pHModuleSys.ProductNumber = pHModuleSysProductNumber;
            csvPara.pHModuleSys.SSerial = pHModuleSysSerial;
            csvPara.pHModuleSys.SHardVersion = pHModuleSysHardVersion;
            csvPara.pHModuleSys.SSoftVersion = pHModuleSysSoftVersion;
            csvPara.pHModule.TimeStamp = pHModuleTimeStamp;
            csvPara.pHModule.pHGainAcid = pHModulepHAcidSlope;
            csvPara.pHModule.pHInterceptAcid = pHModulepHAcidIntercept;
            csvPara.pHModule.pHGainBase = pHModulepHBaseSlope;
            csvPara.pHModule.pHInterceptBase = pHModulepHBaseIntercept;
            csvPara.pHModule.orpSlope = pHModuleOrpSlope;
            csvPara.pHModule.orpSolution = pHModuleOrpSolution;
            csvPara.pHModule.pH4CalibVoltage = pHModulepH4CalibVoltage;
            csvPara.pHModule.pH7CalibVoltage = pHModulepH7CalibVoltage;
            csvPara.pHModule.pH10CalibVoltage = pHModulepH10CalibVoltage;
            csvPara.pHModule.BatteryLowVoltage10 = pHModuleBatteryLowVoltage10;
            csvPara.pHModule.TempR0 = pHModuleTempR0;
            csvPara.pHModule.TempRtda = pHModuleTempRtda;
            csvPara.pHModule.TempRtdCurrent = pHModuleTempRtdCurrent;
            // RunTime is copied from pHModuleRunTimeSec unchanged.
            csvPara.pHModule.RunTime = pHModuleRunTimeSec;
            // The battery value sits at the top level of the export object, not inside pHModule.
            csvPara.pHModuleBattery = pHModuleBattery;

            bool ret;
            // Exact, case-sensitive match on "excel": "Excel", null or any other text all take the
            // CSV path.
            if (style == "excel")
            {
                ret = ExcelSP710ParaSave(csvPara);
            }
            else
            {
                ret = CsvSP710ParaSave(csvPara);
            }

            // Both savers report their outcome as a bool; on false the method appends the failure
            // line and returns before the success line, so exactly one outcome line follows
            // "Please wait...".
            if (ret == false)
            {
                Message += Environment.NewLine + "Parameters save failed!";
                return;
            }

            Message += Environment.NewLine + "Parameters save success!";

            return;
        }

        //Ptsa measure
        //command 
        public ReactiveCommand EnablePtsaMeasureCommand
        {
            get { return _enablePtsaMeasureCommand; }
            set
            {
                // The PTSA and fluorescein measure command slots below follow the same
                // instance-equality guard as the earlier commands.
                if (Equals(_enablePtsaMeasureCommand, value)) return;
                _enablePtsaMeasureCommand = value;
                RaisePropertyChanged(() => EnablePtsaMeasureCommand);
            }
        }
        //command 
        public ReactiveCommand DisablePtsaMeasureCommand
        {
            get { return _disablePtsaMeasureCommand; }
            set
            {
                if (Equals(_disablePtsaMeasureCommand, value)) return;
                _disablePtsaMeasureCommand = value;
                RaisePropertyChanged(() => DisablePtsaMeasureCommand);
            }
        }
        //command 
        public ReactiveCommand GetPtsaMeasureStatusCommand
        {
            get { return _getPtsaMeasureStatusCommand; }
            set
            {
                if (Equals(_getPtsaMeasureStatusCommand, value)) return;
                _getPtsaMeasureStatusCommand = value;
                RaisePropertyChanged(() => GetPtsaMeasureStatusCommand);
            }
        }
        //command 
        public ReactiveCommand EnableFlcnMeasureCommand
        {
            get { return _enableFlcnMeasureCommand; }
            set
            {
                if (Equals(_enableFlcnMeasureCommand, value)) return;
                _enableFlcnMeasureCommand = value;
                RaisePropertyChanged(() => EnableFlcnMeasureCommand);
            }
        }
        //command 
        public ReactiveCommand DisableFlcnMeasureCommand
        {
            get { return _disableFlcnMeasureCommand; }
            set
            {
                if (Equals(_disableFlcnMeasureCommand, value)) return;
                _disableFlcnMeasureCommand = value;
                RaisePropertyChanged(() => DisableFlcnMeasureCommand);
            }
        }
        //command 
        public ReactiveCommand GetFlcnMeasureStatusCommand
        {
            get { return _getFlcnMeasureStatusCommand; }
            set
            {
                if (Equals(_getFlcnMeasureStatusCommand, value)) return;
                _getFlcnMeasureStatusCommand = value;
                RaisePropertyChanged(() => GetFlcnMeasureStatusCommand);
            }
        }
        //PtsaMeasureStatus
        public string PtsaMeasureStatus
        {
            get { return _ptsaMeasureStatus; }
            set
            {
                // Status strings use the ordinal compare, so a status that differs from the stored
                // one only in letter case still raises a notification.
                if (string.Equals(_ptsaMeasureStatus, value)) return;
                _ptsaMeasureStatus = value;
                RaisePropertyChanged(() => PtsaMeasureStatus);
            }
        }
        //FlcnMeasureStatus
        public string FlcnMeasureStatus
        {
            get { return _flcnMeasureStatus; }
            set
            {
                if (string.Equals(_flcnMeasureStatus, value)) return;
                _flcnMeasureStatus = value;
                RaisePropertyChanged(() => FlcnMeasureStatus);
            }
        }
        //Ptsa t1start
        public float Ptsat1Start
        {
            get { return _ptsat1Start; }
            set
            {
                // Float compare with ==: NaN never equals itself, so assigning NaN raises a
                // notification every time, even when NaN is already stored.
                if (_ptsat1Start == value) return;
                _ptsat1Start = value;
                RaisePropertyChanged(() => Ptsat1Start);
            }
        }
        //PtsaT1Step
        public float Ptsat1Step
        {
            get { return _ptsat1Step; }
            set
            {
                if (_ptsat1Step == value) return;
                _ptsat1Step = value;
                RaisePropertyChanged(() => Ptsat1Step);
            }
        }
        //PtsaT1Max
        public float Ptsat1Max
        {
            get { return _ptsat1Max; }
            set
            {
                // Nothing ties Ptsat1Max to Ptsat1Min; each setter accepts any float, so a minimum
                // above the maximum is stored as given.
                if (_ptsat1Max == value) return;
                _ptsat1Max = value;
                RaisePropertyChanged(() => Ptsat1Max);
            }
        }
        //PtsaT1Min
        public float Ptsat1Min
        {
            get { return _ptsat1Min; }
            set
            {
                // Ptsat1Min, like Ptsat1Start and Ptsat1Step, has no range or sign check in its
                // setter.
                if (_ptsat1Min == value) return;
                _ptsat1Min = value;
                RaisePropertyChanged(() => Ptsat1Min);
            }
        }
        //PtsaEndPointMax
        public float PtsaEndPointMax
        {
            get { return _ptsaEndPointMax; }
            set
            {
                // The end-point bounds are independent floats as well; the setters never compare
                // PtsaEndPointMax with PtsaEndPointMin.
                if (_ptsaEndPointMax == value) return;
                _ptsaEndPointMax = value;
                RaisePropertyChanged(() => PtsaEndPointMax);
            }
        }
        //PtsaEndPointMin
        public float PtsaEndPointMin
        {
            get { return _ptsaEndPointMin; }
            set
            {
                if (_ptsaEndPointMin == value) return;
                _ptsaEndPointMin = value;
                RaisePropertyChanged(() => PtsaEndPointMin);
            }
        }
        //command 
        public ReactiveCommand PtsaT1AutoSetCommand
        {
            get { return _ptsaT1AutoSetCommand; }
            set
            {
                // The PTSA read, write, auto-current, AD read and advanced-calibration command
                // slots that follow each keep only the instance last assigned.
                if (Equals(_ptsaT1AutoSetCommand, value)) return;
                _ptsaT1AutoSetCommand = value;
                RaisePropertyChanged(() => PtsaT1AutoSetCommand);
            }
        }
        //command 
        public ReactiveCommand PtsaReadCommand
        {
            get { return _ptsaReadCommand; }
            set
            {
                if (Equals(_ptsaReadCommand, value)) return;
                _ptsaReadCommand = value;
                RaisePropertyChanged(() => PtsaReadCommand);
            }
        }
        //command 
        public ReactiveCommand PtsaWriteCommand
        {
            get { return _ptsaWriteCommand; }
            set
            {
                if (Equals(_ptsaWriteCommand, value)) return;
                _ptsaWriteCommand = value;
                RaisePropertyChanged(() => PtsaWriteCommand);
            }
        }
        //command 
        public ReactiveCommand PtsaAutoCurrentCommand
        {
            get { return _ptsaAutoCurrentCommand; }
            set
            {
                if (Equals(_ptsaAutoCurrentCommand, value)) return;
                _ptsaAutoCurrentCommand = value;
                RaisePropertyChanged(() => PtsaAutoCurrentCommand);
            }
        }
        //command 
        public ReactiveCommand PtsaReadAdCommand
        {
            get { return _ptsaReadAdCommand; }
            set
            {
                if (Equals(_ptsaReadAdCommand, value)) return;
                _ptsaReadAdCommand = value;
                RaisePropertyChanged(() => PtsaReadAdCommand);
            }
        }
        //command 
        public ReactiveCommand PtsaAdvCalCommand
        {
            get { return _ptsaAdvCalCommand; }
            set
            {
                // Like every setter in this class, the notification goes out only after the field
                // has been updated, so a handler reading the property sees the new command.
                if (Equals(_ptsaAdvCalCommand, value)) return;
                _ptsaAdvCalCommand = value;
                RaisePropertyChanged(() => PtsaAdvCalCommand);
            }
        }

    }
}
