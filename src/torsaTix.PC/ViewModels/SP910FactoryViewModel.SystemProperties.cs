using System;
using System.Threading.Tasks;
using Modbus.Utility;
using ReactiveUI;
using torsaTix.Model;

namespace torsaTix.PC.ViewModels {

	internal partial class SP910FactoryViewModel: ModebusDeviceTabCsvViewModel {

		#region 串口通讯
		// 底部消息栏
		public string Message { get => pnu; set { if ( string.Equals(this.pnu, value, StringComparison.Ordinal) )return; this.pnu = value; RaisePropertyChanged(() => Message); } }
		public ReactiveCommand RebootBTLECommand { get => pnv; set { if ( object.Equals(pnv, value) )return; pnv = value; RaisePropertyChanged(() => RebootBTLECommand); } }
		public ReactiveCommand SP910ParaSaveCommand { get => pnw; set { if ( object.Equals(pnw, value) )return; pnw = value; RaisePropertyChanged(() => SP910ParaSaveCommand); } }
		#endregion


		#region 工厂测试
		public string WorkStatus { get => pnx; set { if ( string.Equals(this.pnx, value, StringComparison.Ordinal) )return; this.pnx = value; RaisePropertyChanged(() => WorkStatus); } }
		public ReactiveCommand SetWorkStatusCommand { get => pny; set { if ( object.Equals(pny, value) )return; pny = value; RaisePropertyChanged(() => SetWorkStatusCommand); } }
		public ReactiveCommand GetWorkStatusCommand { get => pnz; set { if ( object.Equals(pnz, value) )return; pnz = value; RaisePropertyChanged(() => GetWorkStatusCommand); } }
		public ReactiveCommand SetChinaParaCommand { get => poa; set { if ( object.Equals(poa, value) )return; poa = value; RaisePropertyChanged(() => SetChinaParaCommand); } }
		public ReactiveCommand SetForeignParaCommand { get => pob; set { if ( object.Equals(pob, value) )return; pob = value; RaisePropertyChanged(() => SetForeignParaCommand); } }
		#endregion


		#region 设置\读取系统参数
		// 系统参数
		public ReactiveCommand SysSetSerialCommand { get => poc; set { if ( object.Equals(poc, value) )return; poc = value; RaisePropertyChanged(() => SysSetSerialCommand); } }
		public ReactiveCommand SysSetHardVersionCommand { get => pod; set { if ( object.Equals(pod, value) )return; pod = value; RaisePropertyChanged(() => SysSetHardVersionCommand); } }
		public ReactiveCommand SysSetDeviceNameCommand { get => poe; set { if ( object.Equals(poe, value) )return; poe = value; RaisePropertyChanged(() => SysSetDeviceNameCommand); } }
		public ReactiveCommand SysSetBrareliaFlagCommand { get => pof; set { if ( object.Equals(pof, value) )return; pof = value; RaisePropertyChanged(() => SysSetBrareliaFlagCommand); } }
		public ReactiveCommand SysSetScreenOffTimeCommand { get => pog; set { if ( object.Equals(pog, value) )return; pog = value; RaisePropertyChanged(() => SysSetScreenOffTimeCommand); } }
		public ReactiveCommand SysSetPowerOffTimeCommand { get => poh; set { if ( object.Equals(poh, value) )return; poh = value; RaisePropertyChanged(() => SysSetPowerOffTimeCommand); } }
		public ReactiveCommand SysSetPNCommand { get => poi; set { if ( object.Equals(poi, value) )return; poi = value; RaisePropertyChanged(() => SysSetPNCommand); } }
		public ReactiveCommand SysReadCommand { get => poj; set { if ( object.Equals(poj, value) )return; poj = value; RaisePropertyChanged(() => SysReadCommand); } }
		public ReactiveCommand SysFactoryDefaultCommand { get => pok; set { if ( object.Equals(pok, value) )return; pok = value; RaisePropertyChanged(() => SysFactoryDefaultCommand); } }
		public ReactiveCommand SysSetSP910Command { get => pol; set { if ( object.Equals(pol, value) )return; pol = value; RaisePropertyChanged(() => SysSetSP910Command); } }
		public ReactiveCommand SysSetSP910CTCommand { get => pom; set { if ( object.Equals(pom, value) )return; pom = value; RaisePropertyChanged(() => SysSetSP910CTCommand); } }
		public ReactiveCommand SysSetSP910DRASANIXCommand { get => pon; set { if ( object.Equals(pon, value) )return; pon = value; RaisePropertyChanged(() => SysSetSP910DRASANIXCommand); } }
		public ReactiveCommand SysSetSP910CRESTCommand { get => poo; set { if ( object.Equals(poo, value) )return; poo = value; RaisePropertyChanged(() => SysSetSP910CRESTCommand); } }
		public ReactiveCommand SysSetSP910USCommand { get => pop; set { if ( object.Equals(pop, value) )return; pop = value; RaisePropertyChanged(() => SysSetSP910USCommand); } }
		public ReactiveCommand SysSetDeviceTypeCommand { get => poq; set { if ( object.Equals(poq, value) )return; poq = value; RaisePropertyChanged(() => SysSetDeviceTypeCommand); } }
		public ReactiveCommand SysChangeTurbTypeCommand { get => por; set { if ( object.Equals(por, value) )return; por = value; RaisePropertyChanged(() => SysChangeTurbTypeCommand); } }

		public uint SysProductNumber { get => pos; set { if ( pos == value )return; pos = value; RaisePropertyChanged(() => SysProductNumber); } }
		public string SysDeviceName { get => pot; set { if ( string.Equals(this.pot, value, StringComparison.Ordinal) )return; this.pot = value; RaisePropertyChanged(() => SysDeviceName); } }
		public string SysSerial { get => pou; set { if ( string.Equals(this.pou, value, StringComparison.Ordinal) )return; this.pou = value; RaisePropertyChanged(() => SysSerial); } }
		public string SysHardVersion { get => pov; set { if ( string.Equals(this.pov, value, StringComparison.Ordinal) )return; this.pov = value; RaisePropertyChanged(() => SysHardVersion); } }
		public string SysSoftVersion { get => pow; set { if ( string.Equals(this.pow, value, StringComparison.Ordinal) )return; this.pow = value; RaisePropertyChanged(() => SysSoftVersion); } }
		public ushort SysDeviceType { get => pox; set { if ( pox == value )return; pox = value; RaisePropertyChanged(() => SysDeviceType); } }
		public int SysDeviceTypeIndex { get => poy; set { if ( this.poy == value )return; this.poy = value; RaisePropertyChanged(() => SysDeviceTypeIndex); } }
		public string SysParaVersion { get => poz; set { if ( string.Equals(this.poz, value, StringComparison.Ordinal) )return; this.poz = value; RaisePropertyChanged(() => SysParaVersion); } }
		public ushort SysScreenOffTime { get => ppc; set { if ( ppc == value )return; ppc = value; RaisePropertyChanged(() => SysScreenOffTime); } }
		public ushort SysPowerOffTime { get => ppd; set { if ( ppd == value )return; ppd = value; RaisePropertyChanged(() => SysPowerOffTime); } }


		#endregion

		#region 显示参数
		// 显示参数
		public string DeskMenuPtsaName { get => ppe; set { if ( string.Equals(this.ppe, value, StringComparison.Ordinal) )return; this.ppe = value; RaisePropertyChanged(() => DeskMenuPtsaName); } }
		public string DeskMenuFlcnName { get => ppf; set { if ( string.Equals(this.ppf, value, StringComparison.Ordinal) )return; this.ppf = value; RaisePropertyChanged(() => DeskMenuFlcnName); } }
		public string DeskMenuColorName { get => ppg; set { if ( string.Equals(this.ppg, value, StringComparison.Ordinal) )return; this.ppg = value; RaisePropertyChanged(() => DeskMenuColorName); } }
		public string DeskMenuTurbName { get => pph; set { if ( string.Equals(this.pph, value, StringComparison.Ordinal) )return; this.pph = value; RaisePropertyChanged(() => DeskMenuTurbName); } }
		public string DeskMenuPowerName { get => ppi; set { if ( string.Equals(this.ppi, value, StringComparison.Ordinal) )return; this.ppi = value; RaisePropertyChanged(() => DeskMenuPowerName); } }
		public string DeskMenuAbsbName { get => ppj; set { if ( string.Equals(this.ppj, value, StringComparison.Ordinal) )return; this.ppj = value; RaisePropertyChanged(() => DeskMenuAbsbName); } }
		public string DeskMenuCalName { get => ppk; set { if ( string.Equals(this.ppk, value, StringComparison.Ordinal) )return; this.ppk = value; RaisePropertyChanged(() => DeskMenuCalName); } }
		public string DeskMenuSysName { get => ppl; set { if ( string.Equals(this.ppl, value, StringComparison.Ordinal) )return; this.ppl = value; RaisePropertyChanged(() => DeskMenuSysName); } }

		public ReactiveCommand DeskMenuReadCommand { get => ppm; set { if ( object.Equals(ppm, value) )return; ppm = value; RaisePropertyChanged(() => DeskMenuReadCommand); } }
		public ReactiveCommand DeskMenuWriteCommand { get => ppn; set { if ( object.Equals(ppn, value) )return; ppn = value; RaisePropertyChanged(() => DeskMenuWriteCommand); } }
		#endregion

		#region 浊度参数
		public byte TurbType { get => ppa; set { if ( ppa == value )return; ppa = value; RaisePropertyChanged(() => TurbType); } }
		public string sTurbType { get => ppb; set { if ( string.Equals(this.ppb, value, StringComparison.Ordinal) )return; this.ppb = value; RaisePropertyChanged(() => sTurbType); } }
		#endregion

		#region PTSA校准
		public ReactiveCommand PtsaReadCommand { get => ppo; set { if ( object.Equals(ppo, value) )return; ppo = value; RaisePropertyChanged(() => PtsaReadCommand); } }
		public ReactiveCommand PtsaWriteCommand { get => ppp; set { if ( object.Equals(ppp, value) )return; ppp = value; RaisePropertyChanged(() => PtsaWriteCommand); } }
		public ReactiveCommand PtsaAutoCurrentCommand { get => ppq; set { if ( object.Equals(ppq, value) )return; ppq = value; RaisePropertyChanged(() => PtsaAutoCurrentCommand); } }
		public ReactiveCommand PtsaReadAdCommand { get => ppr; set { if ( object.Equals(ppr, value) )return; ppr = value; RaisePropertyChanged(() => PtsaReadAdCommand); } }
		#endregion

		#region PTSA高级校准
		public ReactiveCommand PtsaAdvCalCommand { get => pps; set { if ( object.Equals(pps, value) )return; pps = value; RaisePropertyChanged(() => PtsaAdvCalCommand); } }
		public ReactiveCommand PtsaAdvCalReadCommand { get => ppt; set { if ( object.Equals(ppt, value) )return; ppt = value; RaisePropertyChanged(() => PtsaAdvCalReadCommand); } }
		public ReactiveCommand PtsaAdvCaculateCommand { get => ppu; set { if ( object.Equals(ppu, value) )return; ppu = value; RaisePropertyChanged(() => PtsaAdvCaculateCommand); } }
		public ReactiveCommand PtsaAdvCalWriteCommand { get => ppv; set { if ( object.Equals(ppv, value) )return; ppv = value; RaisePropertyChanged(() => PtsaAdvCalWriteCommand); } }

		public ushort PtsaAdvCalNum { get => ppw; set { if ( ppw == value )return; ppw = value; RaisePropertyChanged(() => PtsaAdvCalNum); } }
		public bool PtsaAdvWriteEnable { get => ppx; set { if ( ppx == value )return; ppx = value; RaisePropertyChanged(() => PtsaAdvWriteEnable); } }
		#endregion

		public async Task SP910ParameterSave(string style) {
			var one = new CsvSP910Para();

			if( ColorimetryDefaultMethodList.Count <= 0 )
				await GetColorDefaultMethod();

			if( ColorDoubleMethodList.Count <= 0 )
				await GetDColorMethod();

			Message += Environment.NewLine + "Start save parameters...";
			await Task.Delay(10);

			one.PN = SysProductNumber;
			one.SN = SysSerial;
			one.MAC = _sfcMaster.macAddress;
			one.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			one.SysDeviceName = SysDeviceName;
			one.SysHardVersion = SysHardVersion;
			one.SysSoftVersion = SysSoftVersion;
			one.PowerOffTime = SysPowerOffTime;
			one.ScreenOffTime = SysScreenOffTime;
			ushort brareliaFlag = ModbusRtuSfcMaster.SysBrareliaFlag;
			one.SysIsBrarelia = SysIsBrarelia == brareliaFlag ? "CT" : "NonCT";
			one.Ptsa.Slope = PtsaSlope;
			one.Ptsa.T1 = PtsaT1;
			one.Ptsa.T2 = PtsaT2;
			one.Ptsa.T365Di = PtsaT365Di;
			one.Ptsa.S365Di = PtsaS365Di;
			one.Ptsa.T420Di = PtsaT420Di;
			one.Ptsa.S420Di = PtsaS420Di;
			one.Ptsa.T365LedNum = PtsaLedt365Num;
			one.Ptsa.T365LedCurrent = PtsacT365;
			one.Ptsa.T365LedPdNum = PtsaLedt365PdNum;
			one.Ptsa.S365LedNum = PtsaLeds365Num;
			one.Ptsa.S365LedCurrent = PtsacS365;
			one.Ptsa.S365LedPdNum = PtsaLeds365PdNum;
			one.Ptsa.T420LedNum = PtsaLedt420Num;
			one.Ptsa.T420LedCurrent = PtsacT420;
			one.Ptsa.T420LedPdNum = PtsaLedt420PdNum;
			one.Ptsa.S420LedNum = PtsaLeds420Num;
			one.Ptsa.S420LedCurrent = PtsacS420;
			one.Ptsa.S420LedPdNum = PtsaLeds420PdNum;
			one.Ptsa.MinRange = PtsaMinValue;
			one.Ptsa.MaxRange = PtsaMaxValue;
			one.Ptsa.ColorLimit = PtsaColorLimit;
			one.Ptsa.TurbLimit = PtsaTurbLimit;
			one.Ptsa.SProductName = PtsaProductName;
			one.Ptsa.ProductFactor = PtsaProductFactor;
			one.Ptsa.T365AutoCurrentMin = PtsaT365AutoCurrentMin;
			one.Ptsa.T365AutoCurrentMax = PtsaT365AutoCurrentMax;
			one.Ptsa.S365AutoCurrentMin = PtsaS365AutoCurrentMin;
			one.Ptsa.S365AutoCurrentMax = PtsaS365AutoCurrentMax;
			one.Ptsa.T420AutoCurrentMin = PtsaT420AutoCurrentMin;
			one.Ptsa.T420AutoCurrentMax = PtsaT420AutoCurrentMax;
			one.Ptsa.S420AutoCurrentMin = PtsaS420AutoCurrentMin;
			one.Ptsa.S420AutoCurrentMax = PtsaS420AutoCurrentMax;
			one.Flcn1.SlopeLow = FluoresceinSlopeLow;
			one.Flcn1.OffsetLow = FluoresceinOffsetLow;
			one.Flcn1.S470DiLow = Fluoresceins470DiLow;
			one.Flcn1.LedNum = FluoresceinLedNum;
			one.Flcn1.PdNum = FluoresceinPdNum;
			one.Flcn1.Cs470Low = FluoresceincS470Low;
			one.Flcn1.Min = FluoresceinMin;
			one.Flcn1.Max = FluoresceinMax;
			one.Flcn1.Name = ModbusUtility.ConvertStringToChar(FluoresceinProductName, one.Flcn1.Name.Length);
			one.Flcn1.SName = FluoresceinProductName;
			one.Flcn1.Factor = FluoresceinFactor;
			one.Flcn1.AutoMinLow = FluoresceinAutoMinLow;
			one.Flcn1.AutoMaxLow = FluoresceinAutoMaxLow;
			one.Flcn1.SlopeMid = FluoresceinSlopeMid;
			one.Flcn1.OffsetMid = FluoresceinOffsetMid;
			one.Flcn1.Cs470Mid = FluoresceincS470Mid;
			one.Flcn1.S470DiMid = Fluoresceins470DiMid;
			one.Flcn2.Cs470High = FluoresceincS470High;
			one.Flcn2.S470DiHigh = Fluoresceins470DiHigh;
			one.Flcn2.SlopeHigh = FluoresceinSlopeHigh;
			one.Flcn2.OffsetHigh = FluoresceinOffsetHigh;
			one.Flcn2.ChangeLimitLow = FluoresceinChangeLimitLow;
			one.Flcn2.ChangeLimitMid = FluoresceinChangeLimitMid;
			one.Flcn2.ChangeLimitHigh = FluoresceinChangeLimitHigh;
			one.Flcn2.AutoMinMid = FluoresceinAutoMinMid;
			one.Flcn2.AutoMaxMid = FluoresceinAutoMaxMid;
			one.Flcn2.AutoMinHigh = FluoresceinAutoMinHigh;
			one.Flcn2.AutoMaxHigh = FluoresceinAutoMaxHigh;
			one.Turb.SlopeLow = TurbiditySlopeLow;
			one.Turb.OffsetLow = TurbidityOffsetLow;
			one.Turb.SlopeHigh = TurbiditySlopeHigh;
			one.Turb.OffsetHigh = TurbidityOffsetHigh;
			one.Turb.Min = TurbidityMin;
			one.Turb.Max = TurbidityMax;
			one.Turb.ChangeLimit = TurbidityChangeLimit;
			one.Turb.LedNumLow = TurbidityLedNumLow;
			one.Turb.LedNumHigh = TurbidityLedNumHigh;
			one.Turb.PdNumLow = TurbidityPdNumLow;
			one.Turb.PdNumHigh = TurbidityPdNumHigh;
			one.Turb.LedCurrentLow = TurbidityLedCurrentLow;
			one.Turb.LedCurrentHigh = TurbidityLedCurrentHigh;
			one.Turb.CalLimitLow = TurbidityCalLimitLow;
			one.Turb.CalLimitHigh = TurbidityCalLimitHigh;
			one.Turb.AutoMinLow = TurbidityAutoMinLow;
			one.Turb.AutoMaxLow = TurbidityAutoMaxLow;
			one.Turb.AutoMinHigh = TurbidityAutoMinHigh;
			one.Turb.AutoMaxHigh = TurbidityAutoMaxHigh;
			one.Turb.DiLow = TurbidityDiLow;
			one.Turb.DiHigh = TurbidityDiHigh;
			one.ColorLedAutoCurrent = ColorimetryPara1.LedAutoCurrent;
			one.ColorLedCurrent = ColorimetryPara1.LedCurrent;
			one.ColorLedToPdMap = ColorimetryPara1.LedToPdMap;
			one.Color1Num = ColorimetryDefaultMethodList.Count;
			one.Color1 = new SP910Method[one.Color1Num];
			for( var i = 0; i < one.Color1Num; i++ ) {
				if( i < ColorimetryDefaultMethodList.Count - ColorimetryPara2.Num ) {
					one.Color1[i] = ColorimetryPara1.ColorMethod[i];
				} else {
					one.Color1[i] = ColorimetryPara2.ColorMethod[i - ColorimetryDefaultMethodList.Count + ColorimetryPara2.Num];
				}
			}

			one.Color2Num = DColorimetryPara3.Num;
			one.Color2 = DColorimetryPara3.DColorMethod;

			var result = false;
			if( style == "excel" )
				result = ExcelSP910ParaSave(one);

			if( !result )
				Message += Environment.NewLine + "Parameters save failed!";
			else
				Message += Environment.NewLine + "Parameters save success!";
		}
	}
}
