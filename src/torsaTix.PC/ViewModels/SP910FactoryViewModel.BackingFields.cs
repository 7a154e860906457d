using ReactiveUI;
using System.Windows;

namespace torsaTix.PC.ViewModels
{
    /// <summary>Backing fields of the SP910 tab properties.</summary>
    partial class SP910FactoryViewModel
    {
        private string pnu, pnx, pot, pou, pov, pow, poz, ppb, ppe, ppf, ppg, pph, ppi, ppj, ppk, ppl, pqv, psh;
        private ReactiveCommand pnv, pnw, pny, pnz, poa, pob, poc, pod, poe, pof, pog, poh, poi, poj, pok, pol, pom, pon, poo, pop, poq, por, ppm, ppn, ppo, ppp, ppq, ppr, pps, ppt, ppu, ppv, prf, prg, prh, pri, prj, prl, prt, pru, prv, prw, prx, pry, ptb;
        private uint pos;
        private ushort pox, ppc, ppd, ppw, pqb, pqc, pqd, pqe, pqg, pqj, pqm, pqp, pqx, pqy, pqz, pra, prb, prc, prd, pre, psb, pse, psj, psk, psl, psm, psp, psq, pst, psu, psv, psw, psx, psy, psz;
        private int poy;
        private byte ppa, pqf, pqh, pqi, pqk, pql, pqn, pqo, pqq, psc, psd;
        private bool ppx;
        private float ppy, ppz, pqa, pqr, pqs, pqt, pqu, pqw, prm, prn, pro, prp, prq, prr, prs, prz, psa, psf, psg, psi, psn, pso, psr, pss;
        private Visibility pta;
    }

    /// <summary>Names of the SP910 tab properties, for their change notices.</summary>
    internal static class SP910PropertyNames
    {
        public const string FlcnMeasureCommand = nameof(FlcnMeasureCommand);
        public const string FlouoresceinReadSampleCommand = nameof(FlouoresceinReadSampleCommand);
        public const string FluoresceinAutoCurrentCommand = nameof(FluoresceinAutoCurrentCommand);
        public const string FluoresceinAutoMaxHigh = nameof(FluoresceinAutoMaxHigh);
        public const string FluoresceinAutoMaxLow = nameof(FluoresceinAutoMaxLow);
        public const string FluoresceinAutoMaxMid = nameof(FluoresceinAutoMaxMid);
        public const string FluoresceinAutoMinHigh = nameof(FluoresceinAutoMinHigh);
        public const string FluoresceinAutoMinLow = nameof(FluoresceinAutoMinLow);
        public const string FluoresceinAutoMinMid = nameof(FluoresceinAutoMinMid);
        public const string FluoresceinChangeLimitHigh = nameof(FluoresceinChangeLimitHigh);
        public const string FluoresceinChangeLimitLow = nameof(FluoresceinChangeLimitLow);
        public const string FluoresceinChangeLimitMid = nameof(FluoresceinChangeLimitMid);
        public const string FluoresceinFactor = nameof(FluoresceinFactor);
        public const string FluoresceinLedNum = nameof(FluoresceinLedNum);
        public const string FluoresceinMax = nameof(FluoresceinMax);
        public const string FluoresceinMin = nameof(FluoresceinMin);
        public const string FluoresceinOffsetHigh = nameof(FluoresceinOffsetHigh);
        public const string FluoresceinOffsetLow = nameof(FluoresceinOffsetLow);
        public const string FluoresceinOffsetMid = nameof(FluoresceinOffsetMid);
        public const string FluoresceinPdNum = nameof(FluoresceinPdNum);
        public const string FluoresceinProductName = nameof(FluoresceinProductName);
        public const string FluoresceinReadAdCommand = nameof(FluoresceinReadAdCommand);
        public const string FluoresceinReadCommand = nameof(FluoresceinReadCommand);
        public const string FluoresceinSlopeHigh = nameof(FluoresceinSlopeHigh);
        public const string FluoresceinSlopeLow = nameof(FluoresceinSlopeLow);
        public const string FluoresceinSlopeMid = nameof(FluoresceinSlopeMid);
        public const string FluoresceinVisibility = nameof(FluoresceinVisibility);
        public const string FluoresceinWriteCommand = nameof(FluoresceinWriteCommand);
        public const string FluoresceincS470High = nameof(FluoresceincS470High);
        public const string FluoresceincS470Low = nameof(FluoresceincS470Low);
        public const string FluoresceincS470Mid = nameof(FluoresceincS470Mid);
        public const string Fluoresceins470DiHigh = nameof(Fluoresceins470DiHigh);
        public const string Fluoresceins470DiLow = nameof(Fluoresceins470DiLow);
        public const string Fluoresceins470DiMid = nameof(Fluoresceins470DiMid);
        public const string PTSAS365DataNum = nameof(PTSAS365DataNum);
        public const string PtsaCalSolution = nameof(PtsaCalSolution);
        public const string PtsaCalZeroCommand = nameof(PtsaCalZeroCommand);
        public const string PtsaColorLimit = nameof(PtsaColorLimit);
        public const string PtsaEndPointMax = nameof(PtsaEndPointMax);
        public const string PtsaEndPointMin = nameof(PtsaEndPointMin);
        public const string PtsaLeds365Num = nameof(PtsaLeds365Num);
        public const string PtsaLeds365PdNum = nameof(PtsaLeds365PdNum);
        public const string PtsaLeds420Num = nameof(PtsaLeds420Num);
        public const string PtsaLeds420PdNum = nameof(PtsaLeds420PdNum);
        public const string PtsaLedt365Num = nameof(PtsaLedt365Num);
        public const string PtsaLedt365PdNum = nameof(PtsaLedt365PdNum);
        public const string PtsaLedt420Num = nameof(PtsaLedt420Num);
        public const string PtsaLedt420PdNum = nameof(PtsaLedt420PdNum);
        public const string PtsaMaxValue = nameof(PtsaMaxValue);
        public const string PtsaMeasureCommand = nameof(PtsaMeasureCommand);
        public const string PtsaMinValue = nameof(PtsaMinValue);
        public const string PtsaProductFactor = nameof(PtsaProductFactor);
        public const string PtsaProductName = nameof(PtsaProductName);
        public const string PtsaReadCalSolutionCommand = nameof(PtsaReadCalSolutionCommand);
        public const string PtsaReadS365DataCommand = nameof(PtsaReadS365DataCommand);
        public const string PtsaS365AutoCurrentMax = nameof(PtsaS365AutoCurrentMax);
        public const string PtsaS365AutoCurrentMin = nameof(PtsaS365AutoCurrentMin);
        public const string PtsaS365Di = nameof(PtsaS365Di);
        public const string PtsaS420AutoCurrentMax = nameof(PtsaS420AutoCurrentMax);
        public const string PtsaS420AutoCurrentMin = nameof(PtsaS420AutoCurrentMin);
        public const string PtsaS420Di = nameof(PtsaS420Di);
        public const string PtsaSetCalSolutionCommand = nameof(PtsaSetCalSolutionCommand);
        public const string PtsaShieldCheckCommand = nameof(PtsaShieldCheckCommand);
        public const string PtsaSlope = nameof(PtsaSlope);
        public const string PtsaT1 = nameof(PtsaT1);
        public const string PtsaT1AutoSetCommand = nameof(PtsaT1AutoSetCommand);
        public const string PtsaT2 = nameof(PtsaT2);
        public const string PtsaT365AutoCurrentMax = nameof(PtsaT365AutoCurrentMax);
        public const string PtsaT365AutoCurrentMin = nameof(PtsaT365AutoCurrentMin);
        public const string PtsaT365Di = nameof(PtsaT365Di);
        public const string PtsaT420AutoCurrentMax = nameof(PtsaT420AutoCurrentMax);
        public const string PtsaT420AutoCurrentMin = nameof(PtsaT420AutoCurrentMin);
        public const string PtsaT420Di = nameof(PtsaT420Di);
        public const string PtsaTurbLimit = nameof(PtsaTurbLimit);
        public const string PtsacS365 = nameof(PtsacS365);
        public const string PtsacS420 = nameof(PtsacS420);
        public const string PtsacT365 = nameof(PtsacT365);
        public const string PtsacT420 = nameof(PtsacT420);
        public const string Ptsat1Max = nameof(Ptsat1Max);
        public const string Ptsat1Min = nameof(Ptsat1Min);
        public const string Ptsat1Start = nameof(Ptsat1Start);
        public const string Ptsat1Step = nameof(Ptsat1Step);
    }
}
