namespace torsaTix.PC.ViewModels
{
  using System;
  using MvvmCross.ViewModels;
  using ReactiveUI;
  using System.Windows;

  partial class SP910FactoryViewModel : ModebusDeviceTabCsvViewModel
  {
    public float PtsaSlope
    {
      get { return ppy; }
      set
      {
        if ( ppy == value ) return;
        ppy = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaSlope);
      }
    }
    public float PtsaT1
    {
      get { return ppz; }
      set
      {
        if ( ppz == value ) return;
        ppz = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaT1);
      }
    }
    public float PtsaT2
    {
      get { return pqa; }
      set
      {
        if ( pqa == value ) return;
        pqa = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaT2);
      }
    }
    public ushort PtsaT365Di
    {
      get { return pqb; }
      set
      {
        if ( pqb == value ) return;
        pqb = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaT365Di);
      }
    }
    public ushort PtsaS365Di
    {
      get { return pqc; }
      set
      {
        if ( pqc == value ) return;
        pqc = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaS365Di);
      }
    }
    public ushort PtsaT420Di
    {
      get { return pqd; }
      set
      {
        if ( pqd == value ) return;
        pqd = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaT420Di);
      }
    }
    public ushort PtsaS420Di
    {
      get { return pqe; }
      set
      {
        if ( pqe == value ) return;
        pqe = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaS420Di);
      }
    }
    public byte PtsaLedt365Num
    {
      get { return pqf; }
      set
      {
        if ( pqf == value ) return;
        pqf = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaLedt365Num);
      }
    }
    public ushort PtsacT365
    {
      get { return pqg; }
      set
      {
        if ( pqg == value ) return;
        pqg = value;
        RaisePropertyChanged(SP910PropertyNames.PtsacT365);
      }
    }
    public byte PtsaLedt365PdNum
    {
      get { return pqh; }
      set
      {
        if ( pqh == value ) return;
        pqh = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaLedt365PdNum);
      }
    }
    public byte PtsaLeds365Num
    {
      get { return pqi; }
      set
      {
        if ( pqi == value ) return;
        pqi = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaLeds365Num);
      }
    }
    public ushort PtsacS365
    {
      get { return pqj; }
      set
      {
        if ( pqj == value ) return;
        pqj = value;
        RaisePropertyChanged(SP910PropertyNames.PtsacS365);
      }
    }
    public byte PtsaLeds365PdNum
    {
      get { return pqk; }
      set
      {
        if ( pqk == value ) return;
        pqk = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaLeds365PdNum);
      }
    }
    public byte PtsaLedt420Num
    {
      get { return pql; }
      set
      {
        if ( pql == value ) return;
        pql = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaLedt420Num);
      }
    }
    public ushort PtsacT420
    {
      get { return pqm; }
      set
      {
        if ( pqm == value ) return;
        pqm = value;
        RaisePropertyChanged(SP910PropertyNames.PtsacT420);
      }
    }
    public byte PtsaLedt420PdNum
    {
      get { return pqn; }
      set
      {
        if ( pqn == value ) return;
        pqn = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaLedt420PdNum);
      }
    }
    public byte PtsaLeds420Num
    {
      get { return pqo; }
      set
      {
        if ( pqo == value ) return;
        pqo = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaLeds420Num);
      }
    }
    public ushort PtsacS420
    {
      get { return pqp; }
      set
      {
        if ( pqp == value ) return;
        pqp = value;
        RaisePropertyChanged(SP910PropertyNames.PtsacS420);
      }
    }
    public byte PtsaLeds420PdNum
    {
      get { return pqq; }
      set
      {
        if ( pqq == value ) return;
        pqq = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaLeds420PdNum);
      }
    }
    public float PtsaMaxValue
    {
      get { return pqr; }
      set
      {
        if ( pqr == value ) return;
        pqr = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaMaxValue);
      }
    }
    public float PtsaMinValue
    {
      get { return pqs; }
      set
      {
        if ( pqs == value ) return;
        pqs = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaMinValue);
      }
    }
    public float PtsaColorLimit
    {
      get { return pqt; }
      set
      {
        if ( pqt == value ) return;
        pqt = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaColorLimit);
      }
    }
    public float PtsaTurbLimit
    {
      get { return pqu; }
      set
      {
        if ( pqu == value ) return;
        pqu = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaTurbLimit);
      }
    }
    public string PtsaProductName
    {
      get { return pqv; }
      set
      {
        if ( String.Equals(pqv, value, StringComparison.Ordinal) ) return;
        pqv = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaProductName);
      }
    }
    public float PtsaProductFactor
    {
      get { return pqw; }
      set
      {
        if ( pqw == value ) return;
        pqw = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaProductFactor);
      }
    }
    public ushort PtsaT365AutoCurrentMin
    {
      get { return pqx; }
      set
      {
        if ( pqx == value ) return;
        pqx = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaT365AutoCurrentMin);
      }
    }
    public ushort PtsaT365AutoCurrentMax
    {
      get { return pqy; }
      set
      {
        if ( pqy == value ) return;
        pqy = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaT365AutoCurrentMax);
      }
    }
    public ushort PtsaS365AutoCurrentMin
    {
      get { return pqz; }
      set
      {
        if ( pqz == value ) return;
        pqz = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaS365AutoCurrentMin);
      }
    }
    public ushort PtsaS365AutoCurrentMax
    {
      get { return pra; }
      set
      {
        if ( pra == value ) return;
        pra = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaS365AutoCurrentMax);
      }
    }
    public ushort PtsaT420AutoCurrentMin
    {
      get { return prb; }
      set
      {
        if ( prb == value ) return;
        prb = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaT420AutoCurrentMin);
      }
    }
    public ushort PtsaT420AutoCurrentMax
    {
      get { return prc; }
      set
      {
        if ( prc == value ) return;
        prc = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaT420AutoCurrentMax);
      }
    }
    public ushort PtsaS420AutoCurrentMin
    {
      get { return prd; }
      set
      {
        if ( prd == value ) return;
        prd = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaS420AutoCurrentMin);
      }
    }
    public ushort PtsaS420AutoCurrentMax
    {
      get { return pre; }
      set
      {
        if ( pre == value ) return;
        pre = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaS420AutoCurrentMax);
      }
    }
    public ReactiveCommand PtsaMeasureCommand
    {
      get { return prf; }
      set
      {
        if ( object.Equals(prf, value) ) return;
        prf = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaMeasureCommand);
      }
    }
    public ReactiveCommand PtsaCalZeroCommand
    {
      get { return prg; }
      set
      {
        if ( object.Equals(prg, value) ) return;
        prg = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaCalZeroCommand);
      }
    }
    public ReactiveCommand PtsaSetCalSolutionCommand
    {
      get { return prh; }
      set
      {
        if ( object.Equals(prh, value) ) return;
        prh = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaSetCalSolutionCommand);
      }
    }
    public ReactiveCommand PtsaReadCalSolutionCommand
    {
      get { return pri; }
      set
      {
        if ( object.Equals(pri, value) ) return;
        pri = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaReadCalSolutionCommand);
      }
    }
    public ReactiveCommand PtsaReadS365DataCommand
    {
      get { return prj; }
      set
      {
        if ( object.Equals(prj, value) ) return;
        prj = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaReadS365DataCommand);
      }
    }
    int prk;
    public int PTSAS365DataNum
    {
      get { return prk; }
      set
      {
        if ( prk == value ) return;
        prk = value;
        RaisePropertyChanged(SP910PropertyNames.PTSAS365DataNum);
      }
    }
    public ReactiveCommand PtsaShieldCheckCommand
    {
      get { return prl; }
      set
      {
        if ( object.Equals(prl, value) ) return;
        prl = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaShieldCheckCommand);
      }
    }
    public float PtsaCalSolution
    {
      get { return prm; }
      set
      {
        if ( prm == value ) return;
        prm = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaCalSolution);
      }
    }
    public float Ptsat1Start
    {
      get { return prn; }
      set
      {
        if ( prn == value ) return;
        prn = value;
        RaisePropertyChanged(SP910PropertyNames.Ptsat1Start);
      }
    }
    public float Ptsat1Step
    {
      get { return pro; }
      set
      {
        if ( pro == value ) return;
        pro = value;
        RaisePropertyChanged(SP910PropertyNames.Ptsat1Step);
      }
    }
    public float Ptsat1Max
    {
      get { return prp; }
      set
      {
        if ( prp == value ) return;
        prp = value;
        RaisePropertyChanged(SP910PropertyNames.Ptsat1Max);
      }
    }
    public float Ptsat1Min
    {
      get { return prq; }
      set
      {
        if ( prq == value ) return;
        prq = value;
        RaisePropertyChanged(SP910PropertyNames.Ptsat1Min);
      }
    }
    public float PtsaEndPointMax
    {
      get { return prr; }
      set
      {
        if ( prr == value ) return;
        prr = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaEndPointMax);
      }
    }
    public float PtsaEndPointMin
    {
      get { return prs; }
      set
      {
        if ( prs == value ) return;
        prs = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaEndPointMin);
      }
    }
    public ReactiveCommand PtsaT1AutoSetCommand
    {
      get { return prt; }
      set
      {
        if ( object.Equals(prt, value) ) return;
        prt = value;
        RaisePropertyChanged(SP910PropertyNames.PtsaT1AutoSetCommand);
      }
    }
    public ReactiveCommand FluoresceinReadCommand
    {
      get { return pru; }
      set
      {
        if ( object.Equals(pru, value) ) return;
        pru = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinReadCommand);
      }
    }
    public ReactiveCommand FluoresceinWriteCommand
    {
      get { return prv; }
      set
      {
        if ( object.Equals(prv, value) ) return;
        prv = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinWriteCommand);
      }
    }
    public ReactiveCommand FluoresceinReadAdCommand
    {
      get { return prw; }
      set
      {
        if ( object.Equals(prw, value) ) return;
        prw = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinReadAdCommand);
      }
    }
    public ReactiveCommand FluoresceinAutoCurrentCommand
    {
      get { return prx; }
      set
      {
        if ( object.Equals(prx, value) ) return;
        prx = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinAutoCurrentCommand);
      }
    }
    public ReactiveCommand FlouoresceinReadSampleCommand
    {
      get { return pry; }
      set
      {
        if ( object.Equals(pry, value) ) return;
        pry = value;
        RaisePropertyChanged(SP910PropertyNames.FlouoresceinReadSampleCommand);
      }
    }
    public float FluoresceinSlopeLow
    {
      get { return prz; }
      set
      {
        if ( prz == value ) return;
        prz = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinSlopeLow);
      }
    }
    public float FluoresceinOffsetLow
    {
      get { return psa; }
      set
      {
        if ( psa == value ) return;
        psa = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinOffsetLow);
      }
    }
    public ushort Fluoresceins470DiLow
    {
      get { return psb; }
      set
      {
        if ( psb == value ) return;
        psb = value;
        RaisePropertyChanged(SP910PropertyNames.Fluoresceins470DiLow);
      }
    }
    public byte FluoresceinLedNum
    {
      get { return psc; }
      set
      {
        if ( psc == value ) return;
        psc = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinLedNum);
      }
    }
    public byte FluoresceinPdNum
    {
      get { return psd; }
      set
      {
        if ( psd == value ) return;
        psd = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinPdNum);
      }
    }
    public ushort FluoresceincS470Low
    {
      get { return pse; }
      set
      {
        if ( pse == value ) return;
        pse = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceincS470Low);
      }
    }
    public float FluoresceinMin
    {
      get { return psf; }
      set
      {
        if ( psf == value ) return;
        psf = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinMin);
      }
    }
    public float FluoresceinMax
    {
      get { return psg; }
      set
      {
        if ( psg == value ) return;
        psg = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinMax);
      }
    }
    public string FluoresceinProductName
    {
      get { return psh; }
      set
      {
        if ( String.Equals(psh, value, StringComparison.Ordinal) ) return;
        psh = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinProductName);
      }
    }
    public float FluoresceinFactor
    {
      get { return psi; }
      set
      {
        if ( psi == value ) return;
        psi = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinFactor);
      }
    }
    public ushort FluoresceinAutoMinLow
    {
      get { return psj; }
      set
      {
        if ( psj == value ) return;
        psj = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinAutoMinLow);
      }
    }
    public ushort FluoresceinAutoMaxLow
    {
      get { return psk; }
      set
      {
        if ( psk == value ) return;
        psk = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinAutoMaxLow);
      }
    }
    public ushort FluoresceincS470Mid
    {
      get { return psl; }
      set
      {
        if ( psl == value ) return;
        psl = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceincS470Mid);
      }
    }
    public ushort Fluoresceins470DiMid
    {
      get { return psm; }
      set
      {
        if ( psm == value ) return;
        psm = value;
        RaisePropertyChanged(SP910PropertyNames.Fluoresceins470DiMid);
      }
    }
    public float FluoresceinSlopeMid
    {
      get { return psn; }
      set
      {
        if ( psn == value ) return;
        psn = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinSlopeMid);
      }
    }
    public float FluoresceinOffsetMid
    {
      get { return pso; }
      set
      {
        if ( pso == value ) return;
        pso = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinOffsetMid);
      }
    }
    public ushort FluoresceincS470High
    {
      get { return psp; }
      set
      {
        if ( psp == value ) return;
        psp = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceincS470High);
      }
    }
    public ushort Fluoresceins470DiHigh
    {
      get { return psq; }
      set
      {
        if ( psq == value ) return;
        psq = value;
        RaisePropertyChanged(SP910PropertyNames.Fluoresceins470DiHigh);
      }
    }
    public float FluoresceinSlopeHigh
    {
      get { return psr; }
      set
      {
        if ( psr == value ) return;
        psr = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinSlopeHigh);
      }
    }
    public float FluoresceinOffsetHigh
    {
      get { return pss; }
      set
      {
        if ( pss == value ) return;
        pss = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinOffsetHigh);
      }
    }
    public ushort FluoresceinChangeLimitLow
    {
      get { return pst; }
      set
      {
        if ( pst == value ) return;
        pst = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinChangeLimitLow);
      }
    }
    public ushort FluoresceinChangeLimitMid
    {
      get { return psu; }
      set
      {
        if ( psu == value ) return;
        psu = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinChangeLimitMid);
      }
    }
    public ushort FluoresceinChangeLimitHigh
    {
      get { return psv; }
      set
      {
        if ( psv == value ) return;
        psv = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinChangeLimitHigh);
      }
    }
    public ushort FluoresceinAutoMinMid
    {
      get { return psw; }
      set
      {
        if ( psw == value ) return;
        psw = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinAutoMinMid);
      }
    }
    public ushort FluoresceinAutoMaxMid
    {
      get { return psx; }
      set
      {
        if ( psx == value ) return;
        psx = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinAutoMaxMid);
      }
    }
    public ushort FluoresceinAutoMinHigh
    {
      get { return psy; }
      set
      {
        if ( psy == value ) return;
        psy = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinAutoMinHigh);
      }
    }
    public ushort FluoresceinAutoMaxHigh
    {
      get { return psz; }
      set
      {
        if ( psz == value ) return;
        psz = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinAutoMaxHigh);
      }
    }
    public Visibility FluoresceinVisibility
    {
      get { return pta; }
      set
      {
        if ( pta == value ) return;
        pta = value;
        RaisePropertyChanged(SP910PropertyNames.FluoresceinVisibility);
      }
    }
    public ReactiveCommand FlcnMeasureCommand
    {
      get { return ptb; }
      set
      {
        if ( object.Equals(ptb, value) ) return;
        ptb = value;
        RaisePropertyChanged(SP910PropertyNames.FlcnMeasureCommand);
      }
    }
  }
}
