/*
 * Holds the bindable state of the SP910 factory view model, namely command slots, system, display,
 * turbidity and PTSA values, and exports the device's current parameter set. Each property setter
 * returns early when the new value equals the stored one, so change notifications fire only on
 * real changes. SP910ParameterSave reads these properties and many calibration values of the same
 * class and copies them into one CsvSP910Para object. It then passes that object to
 * ExcelSP910ParaSave. Before copying, it loads the colorimetry method lists if they are empty,
 * because the saved colour method arrays are sized from those lists.
 */
using System;
using System.Threading.Tasks;
using Modbus.Utility;
using ReactiveUI;
using torsaTix.Model;

namespace torsaTix.PC.ViewModels {

	internal partial class SP910FactoryViewModel: ModebusDeviceTabCsvViewModel {

		#region 串口通讯
		// 底部消息栏
		public string Message { get => _message; set { if ( string.Equals(this._message, value, StringComparison.Ordinal) )return; this._message = value; RaisePropertyChanged(() => Message); } }
		/// <summary>
		/// Command slots like this one only store and publish the command. When object.Equals
		/// reports the incoming command equal to the stored one, the setter returns without raising
		/// a notification.
		/// </summary>
		public ReactiveCommand RebootBTLECommand { get => _rebootBTLECommand; set { if ( object.Equals(_rebootBTLECommand, value) )return; _rebootBTLECommand = value; RaisePropertyChanged(() => RebootBTLECommand); } }
		public ReactiveCommand SP910ParaSaveCommand { get => _sp910ParaSaveCommand; set { if ( object.Equals(_sp910ParaSaveCommand, value) )return; _sp910ParaSaveCommand = value; RaisePropertyChanged(() => SP910ParaSaveCommand); } }
		#endregion


		#region 工厂测试
		/// <summary>
		/// String properties compare with StringComparison.Ordinal, so a value that differs only in
		/// letter case still counts as a change and notifies. A null-to-null assignment counts as
		/// no change.
		/// </summary>
		public string WorkStatus { get => _workStatus; set { if ( string.Equals(this._workStatus, value, StringComparison.Ordinal) )return; this._workStatus = value; RaisePropertyChanged(() => WorkStatus); } }
		public ReactiveCommand SetWorkStatusCommand { get => _setWorkStatusCommand; set { if ( object.Equals(_setWorkStatusCommand, value) )return; _setWorkStatusCommand = value; RaisePropertyChanged(() => SetWorkStatusCommand); } }
		public ReactiveCommand GetWorkStatusCommand { get => _getWorkStatusCommand; set { if ( object.Equals(_getWorkStatusCommand, value) )return; _getWorkStatusCommand = value; RaisePropertyChanged(() => GetWorkStatusCommand); } }
		public ReactiveCommand SetChinaParaCommand { get => _setChinaParaCommand; set { if ( object.Equals(_setChinaParaCommand, value) )return; _setChinaParaCommand = value; RaisePropertyChanged(() => SetChinaParaCommand); } }
		public ReactiveCommand SetForeignParaCommand { get => _setForeignParaCommand; set { if ( object.Equals(_setForeignParaCommand, value) )return; _setForeignParaCommand = value; RaisePropertyChanged(() => SetForeignParaCommand); } }
		#endregion


		#region 设置\读取系统参数
		// 系统参数
		public ReactiveCommand SysSetSerialCommand { get => _sysSetSerialCommand; set { if ( object.Equals(_sysSetSerialCommand, value) )return; _sysSetSerialCommand = value; RaisePropertyChanged(() => SysSetSerialCommand); } }
		/// <summary>
		/// These system-parameter command slots follow the same store-and-notify pattern. The
		/// commands themselves are assigned from outside this property code.
		/// </summary>
		public ReactiveCommand SysSetHardVersionCommand { get => _sysSetHardVersionCommand; set { if ( object.Equals(_sysSetHardVersionCommand, value) )return; _sysSetHardVersionCommand = value; RaisePropertyChanged(() => SysSetHardVersionCommand); } }
		public ReactiveCommand SysSetDeviceNameCommand { get => _sysSetDeviceNameCommand; set { if ( object.Equals(_sysSetDeviceNameCommand, value) )return; _sysSetDeviceNameCommand = value; RaisePropertyChanged(() => SysSetDeviceNameCommand); } }
		public ReactiveCommand SysSetBrareliaFlagCommand { get => _sysSetBrareliaFlagCommand; set { if ( object.Equals(_sysSetBrareliaFlagCommand, value) )return; _sysSetBrareliaFlagCommand = value; RaisePropertyChanged(() => SysSetBrareliaFlagCommand); } }
		public ReactiveCommand SysSetScreenOffTimeCommand { get => _sysSetScreenOffTimeCommand; set { if ( object.Equals(_sysSetScreenOffTimeCommand, value) )return; _sysSetScreenOffTimeCommand = value; RaisePropertyChanged(() => SysSetScreenOffTimeCommand); } }
		public ReactiveCommand SysSetPowerOffTimeCommand { get => _sysSetPowerOffTimeCommand; set { if ( object.Equals(_sysSetPowerOffTimeCommand, value) )return; _sysSetPowerOffTimeCommand = value; RaisePropertyChanged(() => SysSetPowerOffTimeCommand); } }
		public ReactiveCommand SysSetPNCommand { get => _sysSetPNCommand; set { if ( object.Equals(_sysSetPNCommand, value) )return; _sysSetPNCommand = value; RaisePropertyChanged(() => SysSetPNCommand); } }
		public ReactiveCommand SysReadCommand { get => _sysReadCommand; set { if ( object.Equals(_sysReadCommand, value) )return; _sysReadCommand = value; RaisePropertyChanged(() => SysReadCommand); } }
		public ReactiveCommand SysFactoryDefaultCommand { get => _sysFactoryDefaultCommand; set { if ( object.Equals(_sysFactoryDefaultCommand, value) )return; _sysFactoryDefaultCommand = value; RaisePropertyChanged(() => SysFactoryDefaultCommand); } }
		public ReactiveCommand SysSetSP910Command { get => _sysSetSP910Command; set { if ( object.Equals(_sysSetSP910Command, value) )return; _sysSetSP910Command = value; RaisePropertyChanged(() => SysSetSP910Command); } }
		public ReactiveCommand SysSetSP910CTCommand { get => _sysSetSP910CTCommand; set { if ( object.Equals(_sysSetSP910CTCommand, value) )return; _sysSetSP910CTCommand = value; RaisePropertyChanged(() => SysSetSP910CTCommand); } }
		public ReactiveCommand SysSetSP910DRASANIXCommand { get => _sysSetSP910DRASANIXCommand; set { if ( object.Equals(_sysSetSP910DRASANIXCommand, value) )return; _sysSetSP910DRASANIXCommand = value; RaisePropertyChanged(() => SysSetSP910DRASANIXCommand); } }
		public ReactiveCommand SysSetSP910CRESTCommand { get => _sysSetSP910CRESTCommand; set { if ( object.Equals(_sysSetSP910CRESTCommand, value) )return; _sysSetSP910CRESTCommand = value; RaisePropertyChanged(() => SysSetSP910CRESTCommand); } }
		public ReactiveCommand SysSetSP910USCommand { get => _sysSetSP910USCommand; set { if ( object.Equals(_sysSetSP910USCommand, value) )return; _sysSetSP910USCommand = value; RaisePropertyChanged(() => SysSetSP910USCommand); } }
		public ReactiveCommand SysSetDeviceTypeCommand { get => _sysSetDeviceTypeCommand; set { if ( object.Equals(_sysSetDeviceTypeCommand, value) )return; _sysSetDeviceTypeCommand = value; RaisePropertyChanged(() => SysSetDeviceTypeCommand); } }
		public ReactiveCommand SysChangeTurbTypeCommand { get => _sysChangeTurbTypeCommand; set { if ( object.Equals(_sysChangeTurbTypeCommand, value) )return; _sysChangeTurbTypeCommand = value; RaisePropertyChanged(() => SysChangeTurbTypeCommand); } }

		/// <summary>
		/// Numeric setters compare with ==, so any differing value raises a notification, including
		/// a change to zero. SysProductNumber is written to the PN column when parameters are
		/// saved.
		/// </summary>
		public uint SysProductNumber { get => _sysProductNumber; set { if ( _sysProductNumber == value )return; _sysProductNumber = value; RaisePropertyChanged(() => SysProductNumber); } }
		public string SysDeviceName { get => _sysDeviceName; set { if ( string.Equals(this._sysDeviceName, value, StringComparison.Ordinal) )return; this._sysDeviceName = value; RaisePropertyChanged(() => SysDeviceName); } }
		/// <summary>
		/// SysSerial is saved as SN; the hard and soft version strings are saved under their own
		/// names.
		/// </summary>
		public string SysSerial { get => _sysSerial; set { if ( string.Equals(this._sysSerial, value, StringComparison.Ordinal) )return; this._sysSerial = value; RaisePropertyChanged(() => SysSerial); } }
		public string SysHardVersion { get => _sysHardVersion; set { if ( string.Equals(this._sysHardVersion, value, StringComparison.Ordinal) )return; this._sysHardVersion = value; RaisePropertyChanged(() => SysHardVersion); } }
		public string SysSoftVersion { get => _sysSoftVersion; set { if ( string.Equals(this._sysSoftVersion, value, StringComparison.Ordinal) )return; this._sysSoftVersion = value; RaisePropertyChanged(() => SysSoftVersion); } }
		public ushort SysDeviceType { get => _sysDeviceType; set { if ( _sysDeviceType == value )return; _sysDeviceType = value; RaisePropertyChanged(() => SysDeviceType); } }
		/// <summary>
		/// SysDeviceTypeIndex and SysDeviceType are independent fields. Neither setter updates the
		/// other, so any code that needs them in step must set both.
		/// </summary>
		public int SysDeviceTypeIndex { get => _sysDeviceTypeIndex; set { if ( this._sysDeviceTypeIndex == value )return; this._sysDeviceTypeIndex = value; RaisePropertyChanged(() => SysDeviceTypeIndex); } }
		public string SysParaVersion { get => _sysParaVersion; set { if ( string.Equals(this._sysParaVersion, value, StringComparison.Ordinal) )return; this._sysParaVersion = value; RaisePropertyChanged(() => SysParaVersion); } }
		/// <summary>
		/// Both timeouts are ushort, so they hold 0 to 65535. The save routine copies them
		/// unchanged into ScreenOffTime and PowerOffTime.
		/// </summary>
		public ushort SysScreenOffTime { get => _sysScreenOffTime; set { if ( _sysScreenOffTime == value )return; _sysScreenOffTime = value; RaisePropertyChanged(() => SysScreenOffTime); } }
		public ushort SysPowerOffTime { get => _sysPowerOffTime; set { if ( _sysPowerOffTime == value )return; _sysPowerOffTime = value; RaisePropertyChanged(() => SysPowerOffTime); } }


		#endregion

		#region 显示参数
		// 显示参数
		public string DeskMenuPtsaName { get => _deskMenuPtsaName; set { if ( string.Equals(this._deskMenuPtsaName, value, StringComparison.Ordinal) )return; this._deskMenuPtsaName = value; RaisePropertyChanged(() => DeskMenuPtsaName); } }
		/// <summary>
		/// The desk menu name strings are plain bindable text. SP910ParameterSave does not include
		/// them in the saved parameter set.
		/// </summary>
		public string DeskMenuFlcnName { get => _deskMenuFlcnName; set { if ( string.Equals(this._deskMenuFlcnName, value, StringComparison.Ordinal) )return; this._deskMenuFlcnName = value; RaisePropertyChanged(() => DeskMenuFlcnName); } }
		public string DeskMenuColorName { get => _deskMenuColorName; set { if ( string.Equals(this._deskMenuColorName, value, StringComparison.Ordinal) )return; this._deskMenuColorName = value; RaisePropertyChanged(() => DeskMenuColorName); } }
		public string DeskMenuTurbName { get => _deskMenuTurbName; set { if ( string.Equals(this._deskMenuTurbName, value, StringComparison.Ordinal) )return; this._deskMenuTurbName = value; RaisePropertyChanged(() => DeskMenuTurbName); } }
		public string DeskMenuPowerName { get => _deskMenuPowerName; set { if ( string.Equals(this._deskMenuPowerName, value, StringComparison.Ordinal) )return; this._deskMenuPowerName = value; RaisePropertyChanged(() => DeskMenuPowerName); } }
		public string DeskMenuAbsbName { get => _deskMenuAbsbName; set { if ( string.Equals(this._deskMenuAbsbName, value, StringComparison.Ordinal) )return; this._deskMenuAbsbName = value; RaisePropertyChanged(() => DeskMenuAbsbName); } }
		public string DeskMenuCalName { get => _deskMenuCalName; set { if ( string.Equals(this._deskMenuCalName, value, StringComparison.Ordinal) )return; this._deskMenuCalName = value; RaisePropertyChanged(() => DeskMenuCalName); } }
		public string DeskMenuSysName { get => _deskMenuSysName; set { if ( string.Equals(this._deskMenuSysName, value, StringComparison.Ordinal) )return; this._deskMenuSysName = value; RaisePropertyChanged(() => DeskMenuSysName); } }

		public ReactiveCommand DeskMenuReadCommand { get => _deskMenuReadCommand; set { if ( object.Equals(_deskMenuReadCommand, value) )return; _deskMenuReadCommand = value; RaisePropertyChanged(() => DeskMenuReadCommand); } }
		public ReactiveCommand DeskMenuWriteCommand { get => _deskMenuWriteCommand; set { if ( object.Equals(_deskMenuWriteCommand, value) )return; _deskMenuWriteCommand = value; RaisePropertyChanged(() => DeskMenuWriteCommand); } }
		#endregion

		#region 浊度参数
		/// <summary>
		/// TurbType (a byte) and sTurbType (a string) are stored separately. Setting one never
		/// changes the other.
		/// </summary>
		public byte TurbType { get => _turbType; set { if ( _turbType == value )return; _turbType = value; RaisePropertyChanged(() => TurbType); } }
		public string sTurbType { get => _sTurbType; set { if ( string.Equals(this._sTurbType, value, StringComparison.Ordinal) )return; this._sTurbType = value; RaisePropertyChanged(() => sTurbType); } }
		#endregion

		#region PTSA校准
		/// <summary>
		/// PTSA calibration command slots use the same store-and-notify setter as the other
		/// commands.
		/// </summary>
		public ReactiveCommand PtsaReadCommand { get => _ptsaReadCommand; set { if ( object.Equals(_ptsaReadCommand, value) )return; _ptsaReadCommand = value; RaisePropertyChanged(() => PtsaReadCommand); } }
		public ReactiveCommand PtsaWriteCommand { get => _ptsaWriteCommand; set { if ( object.Equals(_ptsaWriteCommand, value) )return; _ptsaWriteCommand = value; RaisePropertyChanged(() => PtsaWriteCommand); } }
		public ReactiveCommand PtsaAutoCurrentCommand { get => _ptsaAutoCurrentCommand; set { if ( object.Equals(_ptsaAutoCurrentCommand, value) )return; _ptsaAutoCurrentCommand = value; RaisePropertyChanged(() => PtsaAutoCurrentCommand); } }
		public ReactiveCommand PtsaReadAdCommand { get => _ptsaReadAdCommand; set { if ( object.Equals(_ptsaReadAdCommand, value) )return; _ptsaReadAdCommand = value; RaisePropertyChanged(() => PtsaReadAdCommand); } }
		#endregion

		#region PTSA高级校准
		public ReactiveCommand PtsaAdvCalCommand { get => _ptsaAdvCalCommand; set { if ( object.Equals(_ptsaAdvCalCommand, value) )return; _ptsaAdvCalCommand = value; RaisePropertyChanged(() => PtsaAdvCalCommand); } }
		public ReactiveCommand PtsaAdvCalReadCommand { get => _ptsaAdvCalReadCommand; set { if ( object.Equals(_ptsaAdvCalReadCommand, value) )return; _ptsaAdvCalReadCommand = value; RaisePropertyChanged(() => PtsaAdvCalReadCommand); } }
		public ReactiveCommand PtsaAdvCaculateCommand { get => _ptsaAdvCaculateCommand; set { if ( object.Equals(_ptsaAdvCaculateCommand, value) )return; _ptsaAdvCaculateCommand = value; RaisePropertyChanged(() => PtsaAdvCaculateCommand); } }
		public ReactiveCommand PtsaAdvCalWriteCommand { get => _ptsaAdvCalWriteCommand; set { if ( object.Equals(_ptsaAdvCalWriteCommand, value) )return; _ptsaAdvCalWriteCommand = value; RaisePropertyChanged(() => PtsaAdvCalWriteCommand); } }

		/// <summary>
		/// PtsaAdvCalNum is a ushort count for advanced PTSA calibration. PtsaAdvWriteEnable is a
		/// plain flag that notifies only when it actually flips.
		/// </summary>
		public ushort PtsaAdvCalNum { get => _ptsaAdvCalNum; set { if ( _ptsaAdvCalNum == value )return; _ptsaAdvCalNum = value; RaisePropertyChanged(() => PtsaAdvCalNum); } }
		public bool PtsaAdvWriteEnable { get => _ptsaAdvWriteEnable; set { if ( _ptsaAdvWriteEnable == value )return; _ptsaAdvWriteEnable = value; RaisePropertyChanged(() => PtsaAdvWriteEnable); } }
		#endregion

		/// <summary>
		/// Builds a full parameter snapshot from the current view-model values and saves it in the
		/// format named by style. Only the exact, case-sensitive string "excel" triggers a save.
		/// Any other style leaves result false and reports failure. Progress and outcome are
		/// appended to Message as new lines rather than replacing it.
		/// </summary>
		public async Task SP910ParameterSave(string style) {
			// The snapshot's nested groups (Ptsa, Flcn1, Flcn2, Turb) are assigned field by field
			// below. They, and Flcn1.Name, must already exist after construction, or the copy
			// throws NullReferenceException.
			var one = new CsvSP910Para();

			// Loads the default colorimetry method list only when it is empty. Its Count later
			// sets how many colour methods are saved, so an empty list would produce an empty
			// Color1 array.
			if( ColorimetryDefaultMethodList.Count <= 0 )
				await GetColorDefaultMethod();

			// Loads the double-colour method list on the same empty-only rule before its
			// parameters are read.
			if( ColorDoubleMethodList.Count <= 0 )
				await GetDColorMethod();

			Message += Environment.NewLine + "Start save parameters...";
			// Awaiting this short delay returns control to the caller before the long synchronous
			// copy starts.
			await Task.Delay(10);

			// The header fields identify the unit: product number, serial, the MAC address held by
			// _sfcMaster, and the save time.
			one.PN = SysProductNumber;
			one.SN = SysSerial;
			one.MAC = _sfcMaster.macAddress;
			// The timestamp uses the local clock in a fixed year-month-day hour:minute:second
			// pattern with a 24-hour hour.
			one.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
			one.SysDeviceName = SysDeviceName;
			one.SysHardVersion = SysHardVersion;
			one.SysSoftVersion = SysSoftVersion;
			one.PowerOffTime = SysPowerOffTime;
			one.ScreenOffTime = SysScreenOffTime;
			ushort brareliaFlag = ModbusRtuSfcMaster.SysBrareliaFlag;
			// The flag is reduced to text. A value equal to ModbusRtuSfcMaster.SysBrareliaFlag is
			// saved as "CT", and any other value, including zero, is saved as "NonCT".
			one.SysIsBrarelia = SysIsBrarelia == brareliaFlag ? "CT" : "NonCT";
			// The PTSA group copies slope, the T1/T2 values, dark readings and LED number, current
			// and photodiode number for each of the four 365/420 channels. It also copies range
			// limits, product name and factor, and the automatic-current min/max for each channel.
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
			// Fluorescein values are split across two groups. Low- and mid-range calibration,
			// LED/PD numbers, limits, name and factor go into Flcn1. High-range calibration, all
			// three change limits and the mid/high auto-current bounds go into Flcn2.
			one.Flcn1.SlopeLow = FluoresceinSlopeLow;
			one.Flcn1.OffsetLow = FluoresceinOffsetLow;
			one.Flcn1.S470DiLow = Fluoresceins470DiLow;
			one.Flcn1.LedNum = FluoresceinLedNum;
			one.Flcn1.PdNum = FluoresceinPdNum;
			one.Flcn1.Cs470Low = FluoresceincS470Low;
			one.Flcn1.Min = FluoresceinMin;
			one.Flcn1.Max = FluoresceinMax;
			// The product name is converted to a character array sized to the existing Name
			// array's length. SName keeps the unconverted string alongside it.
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
			// Turbidity saves low and high ranges as separate slope, offset, LED, PD, current,
			// calibration-limit, auto-current and dark-reading pairs, plus a single min, max and
			// change limit.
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
			// LED auto-current, current and the LED-to-PD map come only from ColorimetryPara1. The
			// method entries below are merged from two sources.
			one.ColorLedAutoCurrent = ColorimetryPara1.LedAutoCurrent;
			one.ColorLedCurrent = ColorimetryPara1.LedCurrent;
			one.ColorLedToPdMap = ColorimetryPara1.LedToPdMap;
			// The saved method count follows the loaded default method list, not the sizes of the
			// two parameter blocks, and the array is created at exactly that size.
			one.Color1Num = ColorimetryDefaultMethodList.Count;
			one.Color1 = new SP910Method[one.Color1Num];
			for( var i = 0; i < one.Color1Num; i++ ) {
				// The first Count − ColorimetryPara2.Num entries come from ColorimetryPara1 at the
				// same index, and the last ColorimetryPara2.Num entries come from ColorimetryPara2
				// starting at 0. For example, with Count 12 and Num 4, indices 0–7 read
				// Para1[0..7] and indices 8–11 read Para2[0..3]. ColorimetryPara1.ColorMethod must
				// hold at least Count − Num entries and ColorimetryPara2.ColorMethod at least Num
				// entries, or an index is out of range.
				if( i < ColorimetryDefaultMethodList.Count - ColorimetryPara2.Num ) {
					one.Color1[i] = ColorimetryPara1.ColorMethod[i];
				} else {
					// i − Count + Num maps the tail of the merged list onto the start of
					// ColorimetryPara2. At i = Count − Num, it gives index 0.
					one.Color1[i] = ColorimetryPara2.ColorMethod[i - ColorimetryDefaultMethodList.Count + ColorimetryPara2.Num];
				}
			}

			// The double-colour methods are taken as a whole from DColorimetryPara3, with count
			// and method array assigned directly.
			one.Color2Num = DColorimetryPara3.Num;
			one.Color2 = DColorimetryPara3.DColorMethod;

			var result = false;
			// result stays false unless the Excel writer reports success. An unrecognised style
			// therefore ends in the failure message without attempting any write.
			if( style == "excel" )
				result = ExcelSP910ParaSave(one);

			// Only the boolean result is reported. Nothing else about the failure is added to
			// Message here.
			if( !result )
				Message += Environment.NewLine + "Parameters save failed!";
			else
				Message += Environment.NewLine + "Parameters save success!";
		}
	}
}
