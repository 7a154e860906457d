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
            get { return how; }
            set
            {
                if (Equals(how, value)) return;
                how = value;
                RaisePropertyChanged(() => SP710ParaSaveCommand);
            }
        }
        //Message
        public string Message
        {
            get { return hox; }
            set
            {
                if (string.Equals(hox, value)) return;
                hox = value;
                RaisePropertyChanged(() => Message);
            }
        }
        //Table1
        public int TableIndex
        {
            get { return hoy; }
            set
            {
                if (hoy == value) return;
                hoy = value;
                RaisePropertyChanged(() => TableIndex);
            }
        }
        //work status
        public string WorkStatus
        {
            get { return hoz; }
            set
            {
                if (string.Equals(hoz, value)) return;
                hoz = value;
                RaisePropertyChanged(() => WorkStatus);
            }
        }
        //command 
        public ReactiveCommand SetWorkStatusCommand
        {
            get { return hpa; }
            set
            {
                if (Equals(hpa, value)) return;
                hpa = value;
                RaisePropertyChanged(() => SetWorkStatusCommand);
            }
        }
        //command 
        public ReactiveCommand GetWorkStatusCommand
        {
            get { return hpb; }
            set
            {
                if (Equals(hpb, value)) return;
                hpb = value;
                RaisePropertyChanged(() => GetWorkStatusCommand);
            }
        }
        //command 
        public ReactiveCommand SysSetSerialCommand
        {
            get { return hpc; }
            set
            {
                if (Equals(hpc, value)) return;
                hpc = value;
                RaisePropertyChanged(() => SysSetSerialCommand);
            }
        }
        //command 
        public ReactiveCommand SysSetHardVersionCommand
        {
            get { return hpd; }
            set
            {
                if (Equals(hpd, value)) return;
                hpd = value;
                RaisePropertyChanged(() => SysSetHardVersionCommand);
            }
        }
        //command 
        public ReactiveCommand SysSetDeviceNameCommand
        {
            get { return hpe; }
            set
            {
                if (Equals(hpe, value)) return;
                hpe = value;
                RaisePropertyChanged(() => SysSetDeviceNameCommand);
            }
        }
        //command 
        public ReactiveCommand SysReadCommand
        {
            get { return hpf; }
            set
            {
                if (Equals(hpf, value)) return;
                hpf = value;
                RaisePropertyChanged(() => SysReadCommand);
            }
        }
        //command 
        public ReactiveCommand SysFactoryDefaultCommand
        {
            get { return hpg; }
            set
            {
                if (Equals(hpg, value)) return;
                hpg = value;
                RaisePropertyChanged(() => SysFactoryDefaultCommand);
            }
        }
        //command 
        public ReactiveCommand SetPowerOffTimeCommand
        {
            get { return hph; }
            set
            {
                if (Equals(hph, value)) return;
                hph = value;
                RaisePropertyChanged(() => SetPowerOffTimeCommand);
            }
        }
        //command 
        public ReactiveCommand SetScreenOffTimeCommand
        {
            get { return hpi; }
            set
            {
                if (Equals(hpi, value)) return;
                hpi = value;
                RaisePropertyChanged(() => SetScreenOffTimeCommand);
            }
        }
        //command 
        public ReactiveCommand SetPNCommand
        {
            get { return hpj; }
            set
            {
                if (Equals(hpj, value)) return;
                hpj = value;
                RaisePropertyChanged(() => SetPNCommand);
            }
        }
        //command 
        public ReactiveCommand OnlySetPNCommand
        {
            get { return hpk; }
            set
            {
                if (Equals(hpk, value)) return;
                hpk = value;
                RaisePropertyChanged(() => OnlySetPNCommand);
            }
        }
        //command 
        public ReactiveCommand SetPN710Command
        {
            get { return hpl; }
            set
            {
                if (Equals(hpl, value)) return;
                hpl = value;
                RaisePropertyChanged(() => SetPN710Command);
            }
        }
        //command 
        public ReactiveCommand SetPN710BCommand
        {
            get { return hpm; }
            set
            {
                if (Equals(hpm, value)) return;
                hpm = value;
                RaisePropertyChanged(() => SetPN710BCommand);
            }
        }
        //command 
        public ReactiveCommand SetPN710USCommand
        {
            get { return hpn; }
            set
            {
                if (Equals(hpn, value)) return;
                hpn = value;
                RaisePropertyChanged(() => SetPN710USCommand);
            }
        }
        //command 
        public ReactiveCommand SetPN710BUSCommand
        {
            get { return hpo; }
            set
            {
                if (Equals(hpo, value)) return;
                hpo = value;
                RaisePropertyChanged(() => SetPN710BUSCommand);
            }
        }
        //command 
        public ReactiveCommand SetPN710CACommand
        {
            get { return hpp; }
            set
            {
                if (Equals(hpp, value)) return;
                hpp = value;
                RaisePropertyChanged(() => SetPN710CACommand);
            }
        }
        //command 
        public ReactiveCommand SetPN710BCACommand
        {
            get { return hpq; }
            set
            {
                if (Equals(hpq, value)) return;
                hpq = value;
                RaisePropertyChanged(() => SetPN710BCACommand);
            }
        }
        //command 
        public ReactiveCommand SysRestartBTLECommand
        {
            get { return hpr; }
            set
            {
                if (Equals(hpr, value)) return;
                hpr = value;
                RaisePropertyChanged(() => SysRestartBTLECommand);
            }
        }
        //command 
        public ReactiveCommand EnableFlcnCommand
        {
            get { return hps; }
            set
            {
                if (Equals(hps, value)) return;
                hps = value;
                RaisePropertyChanged(() => EnableFlcnCommand);
            }
        }
        //command 
        public ReactiveCommand DisableFlcnCommand
        {
            get { return hpt; }
            set
            {
                if (Equals(hpt, value)) return;
                hpt = value;
                RaisePropertyChanged(() => DisableFlcnCommand);
            }
        }
        //Product number
        public uint SysProductNumber
        {
            get { return hpu; }
            set
            {
                if (hpu == value) return;
                hpu = value;
                RaisePropertyChanged(() => SysProductNumber);
            }
        }
        //DeviceName
        public string SysDeviceName
        {
            get { return hpv; }
            set
            {
                if (string.Equals(hpv, value)) return;
                hpv = value;
                RaisePropertyChanged(() => SysDeviceName);
            }
        }
        //Serial
        public string SysSerial
        {
            get { return hpw; }
            set
            {
                if (string.Equals(hpw, value)) return;
                hpw = value;
                RaisePropertyChanged(() => SysSerial);
            }
        }
        //HardVersion
        public string SysHardVersion
        {
            get { return hpx; }
            set
            {
                if (string.Equals(hpx, value)) return;
                hpx = value;
                RaisePropertyChanged(() => SysHardVersion);
            }
        }
        //SoftVersion
        public string SysSoftVersion
        {
            get { return hpy; }
            set
            {
                if (string.Equals(hpy, value)) return;
                hpy = value;
                RaisePropertyChanged(() => SysSoftVersion);
            }
        }
        //PowerOffTime
        public ushort PowerOffTime
        {
            get { return hpz; }
            set
            {
                if (hpz == value) return;
                hpz = value;
                RaisePropertyChanged(() => PowerOffTime);
            }
        }
        //ScreenOffTime
        public ushort ScreenOffTime
        {
            get { return hqa; }
            set
            {
                if (hqa == value) return;
                hqa = value;
                RaisePropertyChanged(() => ScreenOffTime);
            }
        }
        //IsSP700Enable
        public bool IsSP700Enable
        {
            get { return hqb; }
            set
            {
                if (hqb == value) return;
                hqb = value;
                RaisePropertyChanged(() => IsSP700Enable);
            }
        }
        //IsSP700BEnable
        public bool IsSP700BEnable
        {
            get { return hqc; }
            set
            {
                if (hqc == value) return;
                hqc = value;
                RaisePropertyChanged(() => IsSP700BEnable);
            }
        }
        //FluoresceinStatus
        public string FluoresceinStatus
        {
            get { return hqd; }
            set
            {
                if (string.Equals(hqd, value)) return;
                hqd = value;
                RaisePropertyChanged(() => FluoresceinStatus);
            }
        }
        //PN index
        public int PNIndex
        {
            get { return hqe ; }
            set
            {
                if (hqe == value) return;
                hqe = value;
                RaisePropertyChanged(() => PNIndex);
            }
        }
        //command 
        public ReactiveCommand ParametersSaveCommand
        {
            get { return hqf; }
            set
            {
                if (Equals(hqf, value)) return;
                hqf = value;
                RaisePropertyChanged(() => ParametersSaveCommand);
            }
        }

        //SP710ParameterSave
        public void SP710ParameterSave(string style)
        {
            Message += Environment.NewLine + "Please wait...";
            Task.Delay(100);

            //保存详细信息
            CsvSP710Para csvPara = new CsvSP710Para();
            //System
            csvPara.PN = SysProductNumber;
            csvPara.SN = SysSerial;
            csvPara.MAC = _sfcMaster.macAddress;
            csvPara.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            csvPara.SysDeviceName = SysDeviceName;
            csvPara.SysHardVersion = SysHardVersion;
            csvPara.SysSoftVersion = SysSoftVersion;
            csvPara.PowerOffTime = PowerOffTime;
            csvPara.ScreenOffTime = ScreenOffTime;
            csvPara.FlcnEnable = FluoresceinStatus;
            //PTSA
            csvPara.Ptsa.f1 = PtsaSlope;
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
            csvPara.Ptsa.MinRange = PtsaMinValue;
            csvPara.Ptsa.MaxRange = PtsaMaxValue;
            csvPara.Ptsa.ColorThreshold = PtsaColorThreshold;
            csvPara.Ptsa.TurbThreshold = PtsaTurbThreshold;
            csvPara.Ptsa.SName = PtsaProductName;
            csvPara.Ptsa.Ratio = PtsaProductFactor;
            csvPara.Ptsa.S365SwitchGate = PtsaS365SwitchGate;
            //Cond
            csvPara.Cond.Rg[0] = CondRg0;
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
            csvPara.Cond.Form = (ushort)(CondForm + 1);
            csvPara.Cond.TdsFactor = CondTdsFactor;
            csvPara.Cond.CondSolution = CondSolution;
            csvPara.Cond.UserDefineCond = CondUserDefineCond;
            //add end point
            csvPara.Cond.CondEndingPointLimit = CondEndingPointLimit;
            csvPara.Cond.CondEndingPointAbsLimit = CondEndingPointAbsLimit;
            csvPara.Cond.CondEndingPointLimitSolution = CondEndingPointLimitSolution;
            csvPara.Cond.CondEndingPointAbsLimitSolution = CondEndingPointAbsLimitSolution;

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
            csvPara.Temp.TempB = TemperatureTempB;
            csvPara.Temp.TempRx = TemperatureRx;
            csvPara.Temp.R0 = TemperatureR0;
            csvPara.Temp.RtdA = TemperatureRtda;
            csvPara.Temp.Unit = TemperatureUnit;
            csvPara.Temp.Factor = TemperatureFactor;
            //Color
            csvPara.ColorNum = ColorMethodNum;
            csvPara.Color = new SP700ColorParameter[csvPara.ColorNum];
            for (int i = 0; i < csvPara.ColorNum; i++)
            {
                csvPara.Color[i] = ColorMethod[i];
                csvPara.Color[i].SName = ModbusUtility.ConvertCharToString(csvPara.Color[i].Name);
            }
            //Fluorescein
            csvPara.Flcn.SName = FluoresceinName;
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
            csvPara.pH.SBondMac = WirelessBaundMac;
            csvPara.pH.StableLimitmV = pHStableLimit;
            //pH module 
            csvPara.pHModuleSys.SDeviceName = pHModuleSysDeviceName;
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
            csvPara.pHModule.RunTime = pHModuleRunTimeSec;
            csvPara.pHModuleBattery = pHModuleBattery;

            bool ret;
            if (style == "excel")
            {
                ret = ExcelSP710ParaSave(csvPara);
            }
            else
            {
                ret = CsvSP710ParaSave(csvPara);
            }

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
            get { return hqg; }
            set
            {
                if (Equals(hqg, value)) return;
                hqg = value;
                RaisePropertyChanged(() => EnablePtsaMeasureCommand);
            }
        }
        //command 
        public ReactiveCommand DisablePtsaMeasureCommand
        {
            get { return hqh; }
            set
            {
                if (Equals(hqh, value)) return;
                hqh = value;
                RaisePropertyChanged(() => DisablePtsaMeasureCommand);
            }
        }
        //command 
        public ReactiveCommand GetPtsaMeasureStatusCommand
        {
            get { return hqi; }
            set
            {
                if (Equals(hqi, value)) return;
                hqi = value;
                RaisePropertyChanged(() => GetPtsaMeasureStatusCommand);
            }
        }
        //command 
        public ReactiveCommand EnableFlcnMeasureCommand
        {
            get { return hqj; }
            set
            {
                if (Equals(hqj, value)) return;
                hqj = value;
                RaisePropertyChanged(() => EnableFlcnMeasureCommand);
            }
        }
        //command 
        public ReactiveCommand DisableFlcnMeasureCommand
        {
            get { return hqk; }
            set
            {
                if (Equals(hqk, value)) return;
                hqk = value;
                RaisePropertyChanged(() => DisableFlcnMeasureCommand);
            }
        }
        //command 
        public ReactiveCommand GetFlcnMeasureStatusCommand
        {
            get { return hql; }
            set
            {
                if (Equals(hql, value)) return;
                hql = value;
                RaisePropertyChanged(() => GetFlcnMeasureStatusCommand);
            }
        }
        //PtsaMeasureStatus
        public string PtsaMeasureStatus
        {
            get { return hqm; }
            set
            {
                if (string.Equals(hqm, value)) return;
                hqm = value;
                RaisePropertyChanged(() => PtsaMeasureStatus);
            }
        }
        //FlcnMeasureStatus
        public string FlcnMeasureStatus
        {
            get { return hqn; }
            set
            {
                if (string.Equals(hqn, value)) return;
                hqn = value;
                RaisePropertyChanged(() => FlcnMeasureStatus);
            }
        }
        //Ptsa t1start
        public float Ptsat1Start
        {
            get { return hqo; }
            set
            {
                if (hqo == value) return;
                hqo = value;
                RaisePropertyChanged(() => Ptsat1Start);
            }
        }
        //PtsaT1Step
        public float Ptsat1Step
        {
            get { return hqp; }
            set
            {
                if (hqp == value) return;
                hqp = value;
                RaisePropertyChanged(() => Ptsat1Step);
            }
        }
        //PtsaT1Max
        public float Ptsat1Max
        {
            get { return hqq; }
            set
            {
                if (hqq == value) return;
                hqq = value;
                RaisePropertyChanged(() => Ptsat1Max);
            }
        }
        //PtsaT1Min
        public float Ptsat1Min
        {
            get { return hqr; }
            set
            {
                if (hqr == value) return;
                hqr = value;
                RaisePropertyChanged(() => Ptsat1Min);
            }
        }
        //PtsaEndPointMax
        public float PtsaEndPointMax
        {
            get { return hqs; }
            set
            {
                if (hqs == value) return;
                hqs = value;
                RaisePropertyChanged(() => PtsaEndPointMax);
            }
        }
        //PtsaEndPointMin
        public float PtsaEndPointMin
        {
            get { return hqt; }
            set
            {
                if (hqt == value) return;
                hqt = value;
                RaisePropertyChanged(() => PtsaEndPointMin);
            }
        }
        //command 
        public ReactiveCommand PtsaT1AutoSetCommand
        {
            get { return hqu; }
            set
            {
                if (Equals(hqu, value)) return;
                hqu = value;
                RaisePropertyChanged(() => PtsaT1AutoSetCommand);
            }
        }
        //command 
        public ReactiveCommand PtsaReadCommand
        {
            get { return hqv; }
            set
            {
                if (Equals(hqv, value)) return;
                hqv = value;
                RaisePropertyChanged(() => PtsaReadCommand);
            }
        }
        //command 
        public ReactiveCommand PtsaWriteCommand
        {
            get { return hqw; }
            set
            {
                if (Equals(hqw, value)) return;
                hqw = value;
                RaisePropertyChanged(() => PtsaWriteCommand);
            }
        }
        //command 
        public ReactiveCommand PtsaAutoCurrentCommand
        {
            get { return hqx; }
            set
            {
                if (Equals(hqx, value)) return;
                hqx = value;
                RaisePropertyChanged(() => PtsaAutoCurrentCommand);
            }
        }
        //command 
        public ReactiveCommand PtsaReadAdCommand
        {
            get { return hqy; }
            set
            {
                if (Equals(hqy, value)) return;
                hqy = value;
                RaisePropertyChanged(() => PtsaReadAdCommand);
            }
        }
        //command 
        public ReactiveCommand PtsaAdvCalCommand
        {
            get { return hqz; }
            set
            {
                if (Equals(hqz, value)) return;
                hqz = value;
                RaisePropertyChanged(() => PtsaAdvCalCommand);
            }
        }

    }
}
