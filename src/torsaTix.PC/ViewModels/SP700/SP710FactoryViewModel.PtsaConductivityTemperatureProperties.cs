using System;
using ReactiveUI;

namespace torsaTix.PC.ViewModels
{
    internal partial class SP710FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        public ushort PtsatAutoS420Step
        {
            get { return hue; }
            set
            {
                if (hue == value) return;
                hue = value;
                RaisePropertyChanged(APropertyString.PtsatAutoS420Step);
            }
        }
        public ushort PtsatAutoS420Max
        {
            get { return huf; }
            set
            {
                if (huf == value) return;
                huf = value;
                RaisePropertyChanged(APropertyString.PtsatAutoS420Max);
            }
        }
        public ushort PtsatAutoS420Min
        {
            get { return hug; }
            set
            {
                if (hug == value) return;
                hug = value;
                RaisePropertyChanged(APropertyString.PtsatAutoS420Min);
            }
        }
        public ReactiveCommand PtsatMeasureDICommand
        {
            get { return huh; }
            set
            {
                if (Object.Equals(huh, value)) return;
                huh = value;
                RaisePropertyChanged(APropertyString.PtsatMeasureDICommand);
            }
        }
        public ReactiveCommand PtsatMeasure100Command
        {
            get { return hui; }
            set
            {
                if (Object.Equals(hui, value)) return;
                hui = value;
                RaisePropertyChanged(APropertyString.PtsatMeasure100Command);
            }
        }
        public ReactiveCommand PtsatMeasureNO8Command
        {
            get { return huj; }
            set
            {
                if (Object.Equals(huj, value)) return;
                huj = value;
                RaisePropertyChanged(APropertyString.PtsatMeasureNO8Command);
            }
        }
        public ReactiveCommand PtsaCalibrateCommand
        {
            get { return huk; }
            set
            {
                if (Object.Equals(huk, value)) return;
                huk = value;
                RaisePropertyChanged(APropertyString.PtsaCalibrateCommand);
            }
        }
        public ReactiveCommand PtsaWriteSlopeCommand
        {
            get { return hul; }
            set
            {
                if (Object.Equals(hul, value)) return;
                hul = value;
                RaisePropertyChanged(APropertyString.PtsaWriteSlopeCommand);
            }
        }
        public ReactiveCommand PtsatCaculateT1Command
        {
            get { return hum; }
            set
            {
                if (Object.Equals(hum, value)) return;
                hum = value;
                RaisePropertyChanged(APropertyString.PtsatCaculateT1Command);
            }
        }
        public ReactiveCommand PtsatWriteT1Command
        {
            get { return hun; }
            set
            {
                if (Object.Equals(hun, value)) return;
                hun = value;
                RaisePropertyChanged(APropertyString.PtsatWriteT1Command);
            }
        }

        public float PtsaNO8Value
        {
            get { return huo; }
            set
            {
                if (huo == value) return;
                huo = value;
                RaisePropertyChanged(APropertyString.PtsaNO8Value);
            }
        }
        public float Ptsa2Solution200PGA
        {
            get { return hup; }
            set
            {
                if (hup == value) return;
                hup = value;
                RaisePropertyChanged(APropertyString.Ptsa2Solution200PGA);
            }
        }
        public ReactiveCommand Ptsa2Set200PGACommand
        {
            get { return huq; }
            set
            {
                if (Object.Equals(huq, value)) return;
                huq = value;
                RaisePropertyChanged(APropertyString.Ptsa2Set200PGACommand);
            }
        }
        public float Ptsa2Solution100PGA
        {
            get { return hur; }
            set
            {
                if (hur == value) return;
                hur = value;
                RaisePropertyChanged(APropertyString.Ptsa2Solution100PGA);
            }
        }
        public ReactiveCommand Ptsa2Set100PGACommand
        {
            get { return hus; }
            set
            {
                if (Object.Equals(hus, value)) return;
                hus = value;
                RaisePropertyChanged(APropertyString.Ptsa2Set100PGACommand);
            }
        }
        public float Ptsa2Solution50PGA
        {
            get { return hut; }
            set
            {
                if (hut == value) return;
                hut = value;
                RaisePropertyChanged(APropertyString.Ptsa2Solution50PGA);
            }
        }
        public ReactiveCommand Ptsa2Set50PGACommand
        {
            get { return huu; }
            set
            {
                if (Object.Equals(huu, value)) return;
                huu = value;
                RaisePropertyChanged(APropertyString.Ptsa2Set50PGACommand);
            }
        }
        public float Ptsa2Solution20PGA
        {
            get { return huv; }
            set
            {
                if (huv == value) return;
                huv = value;
                RaisePropertyChanged(APropertyString.Ptsa2Solution20PGA);
            }
        }
        public ReactiveCommand Ptsa2Set20PGACommand
        {
            get { return huw; }
            set
            {
                if (Object.Equals(huw, value)) return;
                huw = value;
                RaisePropertyChanged(APropertyString.Ptsa2Set20PGACommand);
            }
        }
        public float Ptsa2Solution10PGA
        {
            get { return hux; }
            set
            {
                if (hux == value) return;
                hux = value;
                RaisePropertyChanged(APropertyString.Ptsa2Solution10PGA);
            }
        }
        public ReactiveCommand Ptsa2Set10PGACommand
        {
            get { return huy; }
            set
            {
                if (Object.Equals(huy, value)) return;
                huy = value;
                RaisePropertyChanged(APropertyString.Ptsa2Set10PGACommand);
            }
        }
        public float Ptsa2Solution5PGA
        {
            get { return huz; }
            set
            {
                if (huz == value) return;
                huz = value;
                RaisePropertyChanged(APropertyString.Ptsa2Solution5PGA);
            }
        }
        public ReactiveCommand Ptsa2Set5PGACommand
        {
            get { return hva; }
            set
            {
                if (Object.Equals(hva, value)) return;
                hva = value;
                RaisePropertyChanged(APropertyString.Ptsa2Set5PGACommand);
            }
        }
        public ReactiveCommand PtsaStartTestCommand
        {
            get { return hvb; }
            set
            {
                if (Object.Equals(hvb, value)) return;
                hvb = value;
                RaisePropertyChanged(APropertyString.PtsaStartTestCommand);
            }
        }
        public ReactiveCommand PtsaReadTestCommand
        {
            get { return hvc; }
            set
            {
                if (Object.Equals(hvc, value)) return;
                hvc = value;
                RaisePropertyChanged(APropertyString.PtsaReadTestCommand);
            }
        }

        public ushort PtsaAutoT365Min
        {
            get { return hvd; }
            set
            {
                if (hvd == value) return;
                hvd = value;
                RaisePropertyChanged(APropertyString.PtsaAutoT365Min);
            }
        }
        public ushort PtsaAutoT365Max
        {
            get { return hve; }
            set
            {
                if (hve == value) return;
                hve = value;
                RaisePropertyChanged(APropertyString.PtsaAutoT365Max);
            }
        }
        public ushort PtsaAutoS365Min
        {
            get { return hvf; }
            set
            {
                if (hvf == value) return;
                hvf = value;
                RaisePropertyChanged(APropertyString.PtsaAutoS365Min);
            }
        }
        public ushort PtsaAutoS365Max
        {
            get { return hvg; }
            set
            {
                if (hvg == value) return;
                hvg = value;
                RaisePropertyChanged(APropertyString.PtsaAutoS365Max);
            }
        }
        public ushort PtsaAutoT420Min
        {
            get { return hvh; }
            set
            {
                if (hvh == value) return;
                hvh = value;
                RaisePropertyChanged(APropertyString.PtsaAutoT420Min);
            }
        }
        public ushort PtsaAutoT420Max
        {
            get { return hvi; }
            set
            {
                if (hvi == value) return;
                hvi = value;
                RaisePropertyChanged(APropertyString.PtsaAutoT420Max);
            }
        }
        public ushort PtsaAutoS420Min
        {
            get { return hvj; }
            set
            {
                if (hvj == value) return;
                hvj = value;
                RaisePropertyChanged(APropertyString.PtsaAutoS420Min);
            }
        }
        public ushort PtsaAutoS420Max
        {
            get { return hvk; }
            set
            {
                if (hvk == value) return;
                hvk = value;
                RaisePropertyChanged(APropertyString.PtsaAutoS420Max);
            }
        }
        public ReactiveCommand PtsaAutoReadCommand
        {
            get { return hvl; }
            set
            {
                if (Object.Equals(hvl, value)) return;
                hvl = value;
                RaisePropertyChanged(APropertyString.PtsaAutoReadCommand);
            }
        }
        public ReactiveCommand PtsaAutoWriteCommand
        {
            get { return hvm; }
            set
            {
                if (Object.Equals(hvm, value)) return;
                hvm = value;
                RaisePropertyChanged(APropertyString.PtsaAutoWriteCommand);
            }
        }
        public ReactiveCommand CondReadCommand
        {
            get { return hvn; }
            set
            {
                if (Object.Equals(hvn, value)) return;
                hvn = value;
                RaisePropertyChanged(APropertyString.CondReadCommand);
            }
        }
        public ReactiveCommand CondWriteCommand
        {
            get { return hvo; }
            set
            {
                if (Object.Equals(hvo, value)) return;
                hvo = value;
                RaisePropertyChanged(APropertyString.CondWriteCommand);
            }
        }
        public ReactiveCommand CondCalRCommand
        {
            get { return hvp; }
            set
            {
                if (Object.Equals(hvp, value)) return;
                hvp = value;
                RaisePropertyChanged(APropertyString.CondCalRCommand);
            }
        }
        public float CondRg0
        {
            get { return hvq; }
            set
            {
                if (hvq == value) return;
                hvq = value;
                RaisePropertyChanged(APropertyString.CondRg0);
            }
        }
        public float CondRg1
        {
            get { return hvr; }
            set
            {
                if (hvr == value) return;
                hvr = value;
                RaisePropertyChanged(APropertyString.CondRg1);
            }
        }
        public float CondRg2
        {
            get { return hvs; }
            set
            {
                if (hvs == value) return;
                hvs = value;
                RaisePropertyChanged(APropertyString.CondRg2);
            }
        }
        public float CondRg3
        {
            get { return hvt; }
            set
            {
                if (hvt == value) return;
                hvt = value;
                RaisePropertyChanged(APropertyString.CondRg3);
            }
        }
        public float CondSampleRx0
        {
            get { return hvu; }
            set
            {
                if (hvu == value) return;
                hvu = value;
                RaisePropertyChanged(APropertyString.CondSampleRx0);
            }
        }
        public float CondSampleRx1
        {
            get { return hvv; }
            set
            {
                if (hvv == value) return;
                hvv = value;
                RaisePropertyChanged(APropertyString.CondSampleRx1);
            }
        }
        public float CondSampleRx2
        {
            get { return hvw; }
            set
            {
                if (hvw == value) return;
                hvw = value;
                RaisePropertyChanged(APropertyString.CondSampleRx2);
            }
        }
        public float CondSampleRx3
        {
            get { return hvx; }
            set
            {
                if (hvx == value) return;
                hvx = value;
                RaisePropertyChanged(APropertyString.CondSampleRx3);
            }
        }
        public float CondTempCp
        {
            get { return hvy; }
            set
            {
                if (hvy == value) return;
                hvy = value;
                RaisePropertyChanged(APropertyString.CondTempCp);
            }
        }
        public float CondCondK
        {
            get { return hvz; }
            set
            {
                if (hvz == value) return;
                hvz = value;
                RaisePropertyChanged(APropertyString.CondCondK);
            }
        }
        public float CondIntercept
        {
            get { return hwa; }
            set
            {
                if (hwa == value) return;
                hwa = value;
                RaisePropertyChanged(APropertyString.CondIntercept);
            }
        }
        public float CondPowFactor
        {
            get { return hwb; }
            set
            {
                if (hwb == value) return;
                hwb = value;
                RaisePropertyChanged(APropertyString.CondPowFactor);
            }
        }
        public float CondRmeasure
        {
            get { return hwc; }
            set
            {
                if (hwc == value) return;
                hwc = value;
                RaisePropertyChanged(APropertyString.CondRmeasure);
            }
        }
        public ushort CondForm
        {
            get { return hwd; }
            set
            {
                if (hwd == value) return;
                hwd = value;
                RaisePropertyChanged(APropertyString.CondForm);
            }
        }
        public float CondTdsFactor
        {
            get { return hwe; }
            set
            {
                if (hwe == value) return;
                hwe = value;
                RaisePropertyChanged(APropertyString.CondTdsFactor);
            }
        }
        public uint CondSolution
        {
            get { return hwf; }
            set
            {
                if (hwf == value) return;
                hwf = value;
                RaisePropertyChanged(APropertyString.CondSolution);
            }
        }
        public uint CondUserDefineCond
        {
            get { return hwg; }
            set
            {
                if (hwg == value) return;
                hwg = value;
                RaisePropertyChanged(APropertyString.CondUserDefineCond);
            }
        }
        public float CondEndingPointLimit
        {
            get { return hwh; }
            set
            {
                if (hwh == value) return;
                hwh = value;
                RaisePropertyChanged(APropertyString.CondEndingPointLimit);
            }
        }
        public float CondEndingPointAbsLimit
        {
            get { return hwi; }
            set
            {
                if (hwi == value) return;
                hwi = value;
                RaisePropertyChanged(APropertyString.CondEndingPointAbsLimit);
            }
        }
        public ushort CondEndingPointLimitSolution
        {
            get { return hwj; }
            set
            {
                if (hwj == value) return;
                hwj = value;
                RaisePropertyChanged(APropertyString.CondEndingPointLimitSolution);
            }
        }
        public ushort CondEndingPointAbsLimitSolution
        {
            get { return hwk; }
            set
            {
                if (hwk == value) return;
                hwk = value;
                RaisePropertyChanged(APropertyString.CondEndingPointAbsLimitSolution);
            }
        }
        public ushort CondRList
        {
            get { return hwl; }
            set
            {
                if (hwl == value) return;
                hwl = value;
                RaisePropertyChanged(APropertyString.CondRList);
            }
        }
        public ReactiveCommand SetCondCalibSolutionCommand
        {
            get { return hwm; }
            set
            {
                if (Object.Equals(hwm, value)) return;
                hwm = value;
                RaisePropertyChanged(APropertyString.SetCondCalibSolutionCommand);
            }
        }
        public ReactiveCommand CalibrateCondCommand
        {
            get { return hwn; }
            set
            {
                if (Object.Equals(hwn, value)) return;
                hwn = value;
                RaisePropertyChanged(APropertyString.CalibrateCondCommand);
            }
        }
        public ReactiveCommand MeasureCondCommand
        {
            get { return hwo; }
            set
            {
                if (Object.Equals(hwo, value)) return;
                hwo = value;
                RaisePropertyChanged(APropertyString.MeasureCondCommand);
            }
        }
        public ReactiveCommand CondTestDataCommand
        {
            get { return hwp; }
            set
            {
                if (Object.Equals(hwp, value)) return;
                hwp = value;
                RaisePropertyChanged(APropertyString.CondTestDataCommand);
            }
        }
        public float CondCalibSolution
        {
            get { return hwq; }
            set
            {
                if (hwq == value) return;
                hwq = value;
                RaisePropertyChanged(APropertyString.CondCalibSolution);
            }
        }

        public ReactiveCommand TemperatureReadCommand
        {
            get { return hwr; }
            set
            {
                if (Object.Equals(hwr, value)) return;
                hwr = value;
                RaisePropertyChanged(APropertyString.TemperatureReadCommand);
            }
        }
        public ReactiveCommand TemperatureWriteCommand
        {
            get { return hws; }
            set
            {
                if (Object.Equals(hws, value)) return;
                hws = value;
                RaisePropertyChanged(APropertyString.TemperatureWriteCommand);
            }
        }
        public ReactiveCommand TemperatureCalCommand
        {
            get { return hwt; }
            set
            {
                if (Object.Equals(hwt, value)) return;
                hwt = value;
                RaisePropertyChanged(APropertyString.TemperatureCalCommand);
            }
        }
        public ReactiveCommand TemperatureCalCaculateCommand
        {
            get { return hwu; }
            set
            {
                if (Object.Equals(hwu, value)) return;
                hwu = value;
                RaisePropertyChanged(APropertyString.TemperatureCalCaculateCommand);
            }
        }
        public ReactiveCommand TemperatureCalResultWriteCommand
        {
            get { return hwv; }
            set
            {
                if (Object.Equals(hwv, value)) return;
                hwv = value;
                RaisePropertyChanged(APropertyString.TemperatureCalResultWriteCommand);
            }
        }
        public ReactiveCommand TemperatureCalSaveInfoCommand
        {
            get { return hww; }
            set
            {
                if (Object.Equals(hww, value)) return;
                hww = value;
                RaisePropertyChanged(APropertyString.TemperatureCalSaveInfoCommand);
            }
        }
        public float TemperatureTempK
        {
            get { return hwx; }
            set
            {
                if (hwx == value) return;
                hwx = value;
                RaisePropertyChanged(APropertyString.TemperatureTempK);
            }
        }
        public float TemperatureTempB
        {
            get { return hwy; }
            set
            {
                if (hwy == value) return;
                hwy = value;
                RaisePropertyChanged(APropertyString.TemperatureTempB);
            }
        }
        public float TemperatureRx
        {
            get { return hwz; }
            set
            {
                if (hwz == value) return;
                hwz = value;
                RaisePropertyChanged(APropertyString.TemperatureRx);
            }
        }
        public float TemperatureR0
        {
            get { return hxa; }
            set
            {
                if (hxa == value) return;
                hxa = value;
                RaisePropertyChanged(APropertyString.TemperatureR0);
            }
        }
        public float TemperatureRtda
        {
            get { return hxb; }
            set
            {
                if (hxb == value) return;
                hxb = value;
                RaisePropertyChanged(APropertyString.TemperatureRtda);
            }
        }
        public ushort TemperatureUnit
        {
            get { return hxc; }
            set
            {
                if (hxc == value) return;
                hxc = value;
                RaisePropertyChanged(APropertyString.TemperatureUnit);
            }
        }
        public float TemperatureFactor
        {
            get { return hxd; }
            set
            {
                if (hxd == value) return;
                hxd = value;
                RaisePropertyChanged(APropertyString.TemperatureFactor);
            }
        }
        public float TemperatureCalR0
        {
            get { return hxe; }
            set
            {
                if (hxe == value) return;
                hxe = value;
                RaisePropertyChanged(APropertyString.TemperatureCalR0);
            }
        }
        public float TemperatureCalR1
        {
            get { return hxf; }
            set
            {
                if (hxf == value) return;
                hxf = value;
                RaisePropertyChanged(APropertyString.TemperatureCalR1);
            }
        }
    }
}
