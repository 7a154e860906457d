/*
 * Drives a factory tab for a Modbus RTU device: the public tasks send requests through the
 * SP800ModbusRtuMaster in _sfcMaster, copy replies into bindable properties and append a line to
 * Message. OnLoaded reads in a fixed order because GetSystemParameters decides which turbidity
 * block, old or EPA/ISO, is read next. Colorimetry tables live twice, in the ColorimetryPara cache
 * and in editable ReactiveLists; a Get fills both and a Set writes only entries that differ. EPA
 * and ISO writes need a prior read, and composite tasks such as SetPNSP800 chain calls and stop at
 * the first false.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using ReactiveUI;
using ReactiveUI.Legacy;
using torsaTix.Modbus;
using torsaTix.Model;
using torsaTix.PC.Views.Factory;
using torsaTix.Core;
using Modbus.Utility;

namespace torsaTix.PC.ViewModels
{
	/// <summary>
	/// Takes the tab title, device and product id handling from ModbusDeviceTabViewModel and raises
	/// change notifications through its RaisePropertyChanged. Every command is created once in the
	/// constructor and exposed as a property for binding.
	/// </summary>
	class SP800FactoryViewModel : ModbusDeviceTabViewModel
	{	
		/// <summary>
		/// These lists are static, so all instances share them. Each new instance's constructor
		/// replaces them with fresh lists that hold the same entries.
		/// </summary>
		public static ReactiveList<String> LedList { get; set; }
		public static ReactiveList<String> EnableList { get; set; }

		/// <summary>
		/// Holds the base class's master cast with as, so it is null when that master is not an
		/// SP800ModbusRtuMaster. RebootBTLEModel, SetWorkStatus, GetWorkStatus,
		/// GetSystemParameters, ChangeTurbType, NewTurbReadAd and the turbidity block readers
		/// return early in that case.
		/// </summary>
		private SP800ModbusRtuMaster _sfcMaster;

		public ModbusRtuDevice Sp800ModbusDevice;
		public ProductId Sp800Id;
		/// <summary>
		/// Guards OnLoaded so the startup reads run once per instance, even if the load handler is
		/// called again.
		/// </summary>
		private bool _loaded = false;
		/// <summary>
		/// Reserved words from the last system parameter read. GetSystemParameters takes the device
		/// type from [1], the parameter version from [2] and the turbidity type from the low byte
		/// of [4]. ChangeTurbType reuses the high byte of [4] when it writes a new type.
		/// </summary>
		public UInt16[] SysRsv = new UInt16[7];
		/// <summary>
		/// Builds every command up front. For methods that return Task&lt;Boolean&gt;, the type
		/// argument of CreateFromTask is the result type. For methods that take a string (work
		/// status, flag, AD and auto-current selectors) it is the command parameter supplied when
		/// the command runs.
		/// </summary>
		public SP800FactoryViewModel(ModbusRtuDevice modbusDevice, ProductId id)
				: base("Factory", modbusDevice, id)
		{
			_sfcMaster = ModbusRtuMaster as SP800ModbusRtuMaster;
			this.Sp800ModbusDevice = modbusDevice;
			this.Sp800Id = id;
			RebootBTLECommand = ReactiveCommand.CreateFromTask(this.RebootBTLEModel);
			SetWorkStatusCommand = ReactiveCommand.CreateFromTask<String>(this.SetWorkStatus);
			GetWorkStatusCommand = ReactiveCommand.CreateFromTask(this.GetWorkStatus);
			SetChinaParaCommand = ReactiveCommand.CreateFromTask<Boolean>(this.SetChinaPara);
			SetForeignParaCommand = ReactiveCommand.CreateFromTask<Boolean>(this.SetForeignPara);
			SysSetPNCommand = ReactiveCommand.CreateFromTask<Boolean>(this.SetPN);
			SysSetPNSP800Command = ReactiveCommand.CreateFromTask<Boolean>(this.SetPNSP800);
			SysSetPNSP1900Command = ReactiveCommand.CreateFromTask<Boolean>(this.SetPNSP1900);
			SysSetDeviceNameCommand = ReactiveCommand.CreateFromTask<Boolean>(this.SetSystemDeviceName);
			SysSetSerialCommand = ReactiveCommand.CreateFromTask(this.SetSystemSerial);
			SysSetHardVersionCommand = ReactiveCommand.CreateFromTask(this.SetSystemHardversion);
			SysSetBrareliaFlagCommand = ReactiveCommand.CreateFromTask<String>(this.SetSysBrareliaFlag);
			SysSetScreenOffTimeCommand = ReactiveCommand.CreateFromTask(this.SetSysScreenOffTime);
			SysSetPowerOffTimeCommand = ReactiveCommand.CreateFromTask(this.SetSysPowerOffTime);
			SysSetDeviceTypeCommand = ReactiveCommand.CreateFromTask<Boolean>(this.SetSysDeviceType);
			SysReadCommand = ReactiveCommand.CreateFromTask<Boolean>(this.GetSystemParameters);
			SysEnableTurbCommand = ReactiveCommand.CreateFromTask<Boolean>(this.SysEnableTurbMode);
			SysDisableTurbCommand = ReactiveCommand.CreateFromTask<Boolean>(this.SysDisableTurbMode);
			SysEnableColorCommand = ReactiveCommand.CreateFromTask<Boolean>(this.SysEnableColorMode);
			SysDisableColorCommand = ReactiveCommand.CreateFromTask<Boolean>(this.SysDisableColorMode);
			SysChangeTurbTypeCommand = ReactiveCommand.CreateFromTask<Boolean>(this.ChangeTurbType);
			SysFactoryDefaultCommand = ReactiveCommand.CreateFromTask(this.SetFactoryDefault);
			SysSaveAsFactoryParaCommand = ReactiveCommand.CreateFromTask<Boolean>(this.SaveAsFactoryPara);

			ColorimetryDefaultMethodList = new ReactiveList<Sp910ColorMethod>();
			ColorimetryLedList = new ReactiveList<Sp910ColorLed>();
			ColorDoubleMethodList = new ReactiveList<Sp910ColorMethod_2LED>();
			ColorTMethodList = new ReactiveList<Sp910ColorMethod_3LED>();
			// These wavelength strings are exactly the ones ColorimetryLedWaveLenToNum maps to
			// device LED codes. Any text outside this list would be written as code 0.
			LedList = new ReactiveList<String>{ "560", "570", "455", "525", "365", "630", "420" };
			EnableList = new ReactiveList<String> { "Enable", "Disable" };
			ReadDefaultMethodCommad = ReactiveCommand.CreateFromTask<Boolean>(this.GetColorDefaultMethod);
			WriteDefaultMethodCommad = ReactiveCommand.CreateFromTask<Boolean>(this.SetColorDefaultMethod);
			EnableDefaultMethodCommad = ReactiveCommand.CreateFromTask<Boolean>(this.EnableAllDefaultMethod);
			ReadColorLedCommad = ReactiveCommand.CreateFromTask(this.GetColorimetryLedInfo);
			WriteColorLedCommand = ReactiveCommand.CreateFromTask(this.SetColorimetryLedInfo);
			ColorSetCurMethodCommand = ReactiveCommand.CreateFromTask(this.SetColorCurMethod);
			ColorZeroCurMethodCommand = ReactiveCommand.CreateFromTask(this.ColorZeroCurMethod);
			ColorMeasureCurMethodCommand = ReactiveCommand.CreateFromTask(this.ColorMeasureCurMethod);
			ColorCalBlankCommand = ReactiveCommand.CreateFromTask(this.ColorCalBlank);
			ColorSetSampleValueCommand = ReactiveCommand.CreateFromTask(this.ColorSetSample);
			ColorCalSlopeCommand = ReactiveCommand.CreateFromTask(this.ColorCalSlope);
			ColorSetDefaultCommand = ReactiveCommand.CreateFromTask(this.ColorCalResumeDefault);
			ColorReadADCommand = ReactiveCommand.CreateFromTask(this.ColorReadAD);
			ColorAutoCurrentCommand = ReactiveCommand.CreateFromTask(this.ColorAutoCurrent);
			ReadDColorMethodCommad = ReactiveCommand.CreateFromTask<Boolean>(this.GetDColorMethod);
			WriteDColorMethodCommad = ReactiveCommand.CreateFromTask<Boolean>(this.SetDColorMethod);
			ReadTColorMethodCommad = ReactiveCommand.CreateFromTask<Boolean>(this.GetTColorMethod);
			WriteTColorMethodCommad = ReactiveCommand.CreateFromTask<Boolean>(this.SetTColorMethod);

			TurbidityReadCommand = ReactiveCommand.CreateFromTask<Boolean>(this.GetTurbidityParameters);
			TurbidityWriteCommand = ReactiveCommand.CreateFromTask<Boolean>(this.SetTurbidityParameters);
			TurbidityReadAdCommand = ReactiveCommand.CreateFromTask<string>(this.TurbidityReadAd);
			TurbidityAutoCurrentCommand = ReactiveCommand.CreateFromTask<string>(this.TurbidityAutoCurrent);
			TurbidityReadSampleCommand = ReactiveCommand.CreateFromTask(this.TurbidityReadSample);
			TurbidityMeasureCommand = ReactiveCommand.CreateFromTask(this.TurbidityReadValue);
			TurbidityCalZeroCommand = ReactiveCommand.CreateFromTask(this.TurbidityReadCalZeroValue);
			TurbiditySetCalLowSolutionCommand = ReactiveCommand.CreateFromTask(this.TurbiditySetCalSample1);
			TurbiditySetCalHighSolutionCommand = ReactiveCommand.CreateFromTask(this.TurbiditySetCalSample2);
			TurbidityCalLowSolutionCommand = ReactiveCommand.CreateFromTask(this.TurbidityReadCalSample1);
			TurbidityCalHighSolutionCommand = ReactiveCommand.CreateFromTask(this.TurbidityReadCalSample2);
			// These are the default standard solution values that TurbiditySetCalSample1 and
			// TurbiditySetCalSample2 send. They can be changed through binding before those
			// commands run.
			TurbidityCalSolutionLow = 50;
			TurbidityCalSolutionHigh = 100;


			EPATurbReadCommand = ReactiveCommand.CreateFromTask<Boolean>(this.GetTurbParametersEPA);
			EPATurbWriteCommand = ReactiveCommand.CreateFromTask<Boolean>(this.SetTurbParametersEPA);
			ISOTurbReadCommand = ReactiveCommand.CreateFromTask<Boolean>(this.GetTurbParametersISO);
			ISOTurbWriteCommand = ReactiveCommand.CreateFromTask<Boolean>(this.SetTurbParametersISO);
			NewTurbAutoCurrentCommand = ReactiveCommand.CreateFromTask<string>(this.NewTurbAutoCurrent);
			NewTurbReadAdCommand = ReactiveCommand.CreateFromTask<string>(this.NewTurbReadAd);
		}

		/// <summary>
		/// OnLoaded is async void, so the caller gets no Task to await or to catch errors from. The
		/// flag is set before the first await, so a second call made while the reads are pending
		/// does nothing.
		/// </summary>
		public async void OnLoaded()
		{
			if (!_loaded)
			{
				_loaded = true;
				// GetSystemParameters must run before the version check and the turbidity branch
				// below, because it fills SysSoftVersion and sets IsOldTurb/IsNewTurb. If it
				// fails, both stay Hidden, their initial value, and neither turbidity block is
				// read.
				await GetWorkStatus();
				await GetSystemParameters();
				// The boot version is requested only when the firmware string compares at or above
				// v1.0r259. For example, "v1.0r300" gives components 1, 0, 300 against 1, 0, 259
				// and compares as 1. IsSupportUprage is set to Visible only when the first boot
				// version word is also at least 259.
				if (CompareVersions(this.SysSoftVersion, "v1.0r259") >= 0)
				{
					ushort[] Version = await _sfcMaster.ReadBootVersion();
					if (Version != null)
					{
						if (Version[0] >= 259)
						{
							IsSupportUprage = Visibility.Visible;
						}
					}
				}
				// LED info is read on every load because SetColorimetryLedInfo and ColorReadAD
				// both work on the ColorLedInfo block it stores.
				await GetColorimetryLedInfo();
				if (IsOldTurb == Visibility.Visible)
				{
					await GetTurbidityParameters();
				}
				else if (IsNewTurb == Visibility.Visible)
				{
					await GetTurbParametersEPA();
					await GetTurbParametersISO();
				}

				// SetChinaPara and SetForeignPara test the module status texts read here before
				// they toggle the turbidity module.
				await SysGetTurbModelStatus();
				await SysGetColorModelStatus();
			}
		}

		/// <summary>
		/// Returns the value of the Index-th run of decimal digits in Version, counting from 0, or
		/// -1 when there are fewer runs. For "v1.0r259", index 0 gives 1, index 1 gives 0, index 2
		/// gives 259 and index 3 gives -1. Digits are only accumulated while Count equals Index, so
		/// earlier runs never leak into Num.
		/// </summary>
		private int _GetNumFromVersion(String Version, int Index)
		{
			int Count, i;
			int Num = 0;
			bool f2;

			// f2 marks being inside a digit run. Count only advances when a run ends, so a
			// separator of any length or kind, such as "r" or "..", counts as one boundary.
			f2 = false;
			Count = 0;
			for (i = 0; i < Version.Length; i++)
			{
				if (Version[i] >= '0' && Version[i] <= '9')
				{
					if (Count == Index)
					{
						Num *= 10;
						Num += (Version[i] - '0');
					}
					f2 = true;
				}
				else
				{
					// A non-digit closes the current run: it is returned if it is the wanted one,
					// otherwise the code moves on to the next run number and restarts Num.
					if (f2)
					{
						if (Count == Index)
						{
							return Num;
						}
						Count++;
					}
					Num = 0;
					f2 = false;
				}
			}
			// This covers a wanted run that ends at the end of the string, as "259" does in
			// "v1.0r259".
			if (f2 && Count == Index)
			{
				return Num;
			}
			return -1;
		}

		/// <summary>
		/// Compares digit runs pairwise from the left and returns 1, -1 or 0. A missing run counts
		/// as 0, so "v1.0" and "v1.0.0" compare as 0. The loop ends only when a pair differs or
		/// both strings have run out. Letters never take part, so "v1.0r259" and "1.0.259" compare
		/// as equal.
		/// </summary>
		private int CompareVersions(String Version1, String Version2)
		{
			int Num1, Num2;
			int Index = 0;
			int ret;
			bool f1, f2;

			// A null first version, as when GetSystemParameters has not yet succeeded, compares as
			// older than anything, which keeps OnLoaded from asking for the boot version.
			if (Version1 == null)
			{
				return -1;
			}
			ret = -1;

			while (true)
			{
				Num1 = _GetNumFromVersion(Version1, Index);
				if (Num1 < 0)
				{
					f1 = false;
					Num1 = 0;
				}
				else
				{
					f1 = true;
				}

				Num2 = _GetNumFromVersion(Version2, Index);
				if (Num2 < 0)
				{
					f2 = false;
					Num2 = 0;
				}
				else
				{
					f2 = true;
				}
				
				if (Num1 > Num2)
				{
					ret = 1;
					break;
				}
				if (Num1 < Num2)
				{
					ret = -1;
					break;
				}
				// Both strings are exhausted and every pair was equal, so the versions match.
				if(!f1 && !f2)
				{
					ret = 0;
					break;
				}
				Index++;
			}

			return ret;
		}

		/// <summary>
		/// Does nothing when _sfcMaster is null. Otherwise it reports the Boolean result of the
		/// reboot request in Message.
		/// </summary>
		public async Task RebootBTLEModel()
		{
			if (_sfcMaster != null)
			{
				bool ret = await _sfcMaster.RebootBTLE();
				if (ret)
				{
					// The wait hint is only text. This method neither delays nor checks whether
					// the module came back.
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
		/// The view passes the mode string as the command parameter. WorkStatus is updated only
		/// when the device answers exactly "OK!". The selection "factory" gets the factory text,
		/// and any other selection is shown as user status.
		/// </summary>
		public async Task SetWorkStatus(String selection)
		{
			if (_sfcMaster == null)
			{
				return;
			}
			String ret = await _sfcMaster.SetWorkStatus(selection);
			Message += Environment.NewLine + "Set " + selection + "work status " + ret;
			if (ret == "OK!")
			{
				if(selection == "factory")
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
		/// Shows the device's reply string as it arrives, so WorkStatus can be worded differently
		/// from the two fixed texts that SetWorkStatus writes.
		/// </summary>
		public async Task GetWorkStatus()
		{
			if (_sfcMaster != null)
			{
				String ret = await _sfcMaster.GetWorkStatus();
				WorkStatus = ret;
				Message += Environment.NewLine + "Work status: " + ret + "!";
			}
		}

		/// <summary>
		/// Brings the device to one fixed configuration in three stages. First the turbidity module
		/// is switched off. Then a fixed set of single-group method ids is disabled and all others
		/// enabled. Finally double-LED id 170 is disabled and all others enabled. Each stage
		/// returns false at the first failed request, and earlier stages stay applied on the
		/// device. Only the Enable/Disable texts are edited; all other method fields are written
		/// back as read.
		/// </summary>
		public async Task<Boolean> SetChinaPara()
		{
			// TurbModeStatus is null until SysGetTurbModelStatus has run, and null also takes this
			// branch. So the module is switched off whenever its state is not known to be
			// disabled.
			if(this.TurbModeStatus != "Turbidity Disabled")
			{
				if(!await SysDisableTurbMode())
				{
					return false;
				}
				if(!await SysGetTurbModelStatus())
				{
					return false;
				}
			}

			// The lists are loaded from the device only when empty. A list that already has
			// entries is used as it stands, including any unsaved edits made through the bound
			// list.
			if (this.ColorimetryDefaultMethodList.Count <= 0)
			{
				if (!await GetColorDefaultMethod())
				{
					return false;
				}
			}
			Boolean change = false;
			for (int i = 0; i < this.ColorimetryDefaultMethodList.Count; i++)
			{
				
				// For ids in this set, an entry whose converted flag is not 0x96 gets the text
				// "Disable". For every other id, an entry whose flag is 0x96 gets "Enable". The
				// change variable records whether any text was edited, so the device is only
				// written when needed.
				if (this.ColorimetryDefaultMethodList[i].Id == 53
					|| this.ColorimetryDefaultMethodList[i].Id == 54
					|| this.ColorimetryDefaultMethodList[i].Id == 55
					|| this.ColorimetryDefaultMethodList[i].Id == 56
					|| this.ColorimetryDefaultMethodList[i].Id == 57
					|| this.ColorimetryDefaultMethodList[i].Id == 61
					|| this.ColorimetryDefaultMethodList[i].Id == 69
					|| this.ColorimetryDefaultMethodList[i].Id == 70
					|| this.ColorimetryDefaultMethodList[i].Id == 74
					|| this.ColorimetryDefaultMethodList[i].Id == 75
					)
				{
					if (SP910Method.DisableFlagToByte(this.ColorimetryDefaultMethodList[i].sDisable) != 0x96)
					{
						this.ColorimetryDefaultMethodList[i].sDisable = "Disable";
						change = true;
					}
				}
				else
				{
					if (SP910Method.DisableFlagToByte(this.ColorimetryDefaultMethodList[i].sDisable) == 0x96)
					{
						this.ColorimetryDefaultMethodList[i].sDisable = "Enable";
						change = true;
					}
				}
			}
			// After the write, the table is read back so that ColorimetryPara and the list again
			// mirror the device. SetColorDefaultMethod only sends entries whose fields differ from
			// ColorimetryPara, so a stale cache would hide edits.
			if (change)
			{
				if (!await SetColorDefaultMethod())
				{
					return false;
				}
				if (!await GetColorDefaultMethod())
				{
					return false;
				}
			}

			if (this.ColorDoubleMethodList.Count <= 0)
			{
				if (!await GetDColorMethod())
				{
					return false;
				}
			}
			change = false;
			for (int i = 0; i < this.ColorDoubleMethodList.Count; i++)
			{

				// The same rule is applied to the double-LED table, with id 170 as the only id
				// kept disabled.
				if (this.ColorDoubleMethodList[i].Id == 170
					)
				{
					if (SP910Method.DisableFlagToByte(this.ColorDoubleMethodList[i].sDisable) != 0x96)
					{
						this.ColorDoubleMethodList[i].sDisable = "Disable";
						change = true;
					}
				}
				else
				{
					if (SP910Method.DisableFlagToByte(this.ColorDoubleMethodList[i].sDisable) == 0x96)
					{
						this.ColorDoubleMethodList[i].sDisable = "Enable";
						change = true;
					}
				}
			}
			if (change)
			{
				if (!await SetDColorMethod())
				{
					return false;
				}
				if (!await GetDColorMethod())
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Applies the opposite configuration to SetChinaPara. The turbidity module is switched on,
		/// and every single-group and double-LED method whose flag converts to 0x96 is set to
		/// "Enable". The three-LED table is not touched. Returns false at the first failed step,
		/// and earlier steps stay applied on the device.
		/// </summary>
		public async Task<Boolean> SetForeignPara()
		{
			// Unlike SetChinaPara, this tests for the exact disabled text. So when TurbModeStatus
			// has never been read (null), the module is not switched on here.
			if (this.TurbModeStatus == "Turbidity Disabled")
			{
				if (!await SysEnableTurbMode())
				{
					return false;
				}
				if (!await SysGetTurbModelStatus())
				{
					return false;
				}
			}
			if (this.ColorimetryDefaultMethodList.Count <= 0)
			{
				if (!await GetColorDefaultMethod())
				{
					return false;
				}
			}
			Boolean change = false;
			for (int i = 0; i < this.ColorimetryDefaultMethodList.Count; i++)
			{
				if (SP910Method.DisableFlagToByte(this.ColorimetryDefaultMethodList[i].sDisable) == 0x96)
				{
					this.ColorimetryDefaultMethodList[i].sDisable = "Enable";
					change = true;
				}
			}
			if (change)
			{
				if (!await SetColorDefaultMethod())
				{
					return false;
				}
				if (!await GetColorDefaultMethod())
				{
					return false;
				}
			}
			if (this.ColorDoubleMethodList.Count <= 0)
			{
				if (!await GetDColorMethod())
				{
					return false;
				}
			}
			change = false;
			for (int i = 0; i < this.ColorDoubleMethodList.Count; i++)
			{
				if (SP910Method.DisableFlagToByte(this.ColorDoubleMethodList[i].sDisable) == 0x96)
				{
					this.ColorDoubleMethodList[i].sDisable = "Enable";
					change = true;
				}
			}
			if (change)
			{
				if (!await SetDColorMethod())
				{
					return false;
				}
				if (!await GetDColorMethod())
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Asks the device to load its factory defaults. Only on the reply "success" are work
		/// status and system parameters read again, so the bound fields reflect the reset. The
		/// method lists and turbidity blocks are not re-read here.
		/// </summary>
		public async Task SetFactoryDefault()
		{
			String ret = await _sfcMaster.ParamLoadFactoryDefault();
			Message += Environment.NewLine + "Factory Default " + ret + "!";
			if (ret == "success")
			{
				await GetWorkStatus();
				await GetSystemParameters();
			}
		}

		public async Task<Boolean> SaveAsFactoryPara()
		{
			// A modal WPF message box gates the write. A Cancel result returns false before any
			// request is sent.
			if(MessageBox.Show("Are you sure to save current parameters as factory parameters?", "Confirm Message", MessageBoxButton.OKCancel) == MessageBoxResult.Cancel)
			{
				return false;
			}
			bool ret= await _sfcMaster.SysSaveParaAsFactory();
			if (ret)
			{
				Message += Environment.NewLine + "Save as factory parameters success!";
			}
			else
			{
				Message += Environment.NewLine + "Save as factory parameters failed!";
			}
			return ret;
		}

		/// <summary>
		/// Writes one product number and reports it in decimal in Message; for example, 0xC5B2
		/// shows as 50610. SysSetPNCommand is bound to the parameterless overload, which sends the
		/// bound SysProductNumber.
		/// </summary>
		public async Task<Boolean> SetPN(UInt32 PN)
		{

			if (! await _sfcMaster.SysSetProductNumber(PN))
			{
				Message += Environment.NewLine + "Set Product Number " + PN.ToString() + " failed!";
				return false;
			}
			else
			{
				Message += Environment.NewLine + "Set Product Number " + PN.ToString() + " sucess!";

			}
			return true;
		}

		public async Task<Boolean> SetPN()
		{
			return await SetPN(this.SysProductNumber);
		}

		/// <summary>
		/// Applies a preset: product number, device name, and the EPA and ISO Max and ChangeLimit
		/// values. Each step runs only if every earlier step returned true. A failure therefore
		/// stops the chain with earlier writes already on the device, and the return value tells
		/// whether the whole chain succeeded.
		/// </summary>
		public async Task<Boolean> SetPNSP800()
		{
			SysProductNumber = 0xC5B2;
			Boolean ret = await SetPN(this.SysProductNumber);
			if (ret==true)
			{
				// Re-reading system parameters here refreshes SysProductNumber from the device and
				// recomputes the turbidity layout flags. It also overwrites SysDeviceName with the
				// device's value, which is why the new name is assigned only after this call.
				ret = await this.GetSystemParameters();
			}
			if (ret == true)
			{
				this.SysDeviceName = "SP-800";
				ret = await SetSystemDeviceName();
			}
			if (ret == true)
			{
				// Each turbidity block is read just before it is written. The read sets
				// EPAParaFlag or ISOParaFlag, without which the writer refuses, and it supplies
				// every field this preset leaves alone.
				ret = await this.GetTurbParametersEPA();
			}
			if (ret == true)
			{
				this.EPATurbMax = 200;
				this.EPATurbChangeLimit = 50000;
				ret = await this.SetTurbParametersEPA();
			}
			if (ret == true)
			{
				ret = await this.GetTurbParametersISO();
			}
			if (ret == true)
			{
				this.ISOTurbMax = 200;
				this.ISOTurbChangeLimit = 19000;
				ret = await this.SetTurbParametersISO();
			}
			return ret;
		}
		/// <summary>
		/// Runs the same chain for the other product number, but it writes the old-style turbidity
		/// block with Max 1000 and only reads the ISO block at the end. The system parameter read
		/// after the product number write matters: GetSystemParameters keeps IsOldTurb visible
		/// whenever the product number is 0xC5C7.
		/// </summary>
		public async Task<Boolean> SetPNSP1900()
		{
			SysProductNumber = 0xC5C7;
			Boolean ret = await SetPN(this.SysProductNumber);
			if (ret == true)
			{
				ret = await this.GetSystemParameters();
			}
			if (ret == true)
			{
				this.SysDeviceName = "SP-1900";
				ret = await SetSystemDeviceName();
			}
			if (ret == true)
			{
				ret = await GetTurbidityParameters();
			}
			if (ret == true)
			{
				this.TurbidityMax = 1000;
				ret = await SetTurbidityParameters();
			}
			if (ret == true)
			{
				ret = await GetTurbParametersISO();
			}
			return ret;
		}

		/// <summary>
		/// Sends SysDeviceName as currently bound. SetPNSP800 and SetPNSP1900 assign the name first
		/// and then call this.
		/// </summary>
		public async Task<Boolean> SetSystemDeviceName()
		{
			if (await _sfcMaster.SysSetDeviceName(SysDeviceName))
			{
				Message += Environment.NewLine + "Set device name success!" + "(" + this.SysDeviceName + ")";
				return true;
			}
			else
			{
				Message += Environment.NewLine + "Set device name failed!";
				return false;
			}
		}

		/// <summary>
		/// Sends the bound SysSerial text and reports only success or failure; the serial is not
		/// read back afterwards.
		/// </summary>
		public async Task SetSystemSerial()
		{
			if (await _sfcMaster.SysSetSerial(SysSerial))
			{
				Message += Environment.NewLine + "Set serial success!";
			}
			else
			{
				Message += Environment.NewLine + "Set serial failed!";
			}
		}
		public async Task SetSystemHardversion()
		{
			if (await _sfcMaster.SysSetHardversion(this.SysHardVersion))
			{
				Message += Environment.NewLine + "Set hardversion success!";
			}
			else
			{
				Message += Environment.NewLine + "Set hardversion failed!";
			}
		}

		/// <summary>
		/// Maps the selector index to the value written: index 0 sends 0, and index 1 sends
		/// SysDeviceType_PiaoShui (0x1111). Any other index returns false without contacting the
		/// device. GetSystemParameters applies the reverse mapping from SysRsv[1].
		/// </summary>
		public async Task<Boolean> SetSysDeviceType()
		{
			Boolean ret;
			if (this.SysDeviceTypeIndex == 0)
			{
				this.SysDeviceType = 0;
			}
			else if (this.SysDeviceTypeIndex == 1)
			{
				this.SysDeviceType = SysDeviceType_PiaoShui;
			}
			else
			{
				return false;
			}

			ret = await _sfcMaster.SysSP800SetDeviceType(SysDeviceType);
			if (ret)
			{
				Message += Environment.NewLine + "Set device type success!";
			}
			else
			{
				Message += Environment.NewLine + "Set device type failed!";
			}
			return ret;
		}

		/// <summary>
		/// SetSysScreenOffTime and SetSysPowerOffTime each send the bound UInt16 value and append
		/// the device's reply text. Neither re-reads the value afterwards.
		/// </summary>
		public async Task SetSysScreenOffTime()
		{
			string ret = await _sfcMaster.SetScreenOffTimeAsync(SysScreenOffTime);
			Message += Environment.NewLine + "Set screen off time " + ret + "!";
		}
		public async Task SetSysPowerOffTime()
		{
			string ret = await _sfcMaster.SetPowerOffTimeAsync(SysPowerOffTime);
			Message += Environment.NewLine + "Set power off time " + ret + "!";
		}

		/// <summary>
		/// The command parameter is compared with "true" exactly and case-sensitively, so "True" or
		/// any other text clears the flag. The four messages distinguish set from clear and success
		/// from failure.
		/// </summary>
		public async Task SetSysBrareliaFlag(String isBrarelia)
		{
			Boolean flag;

			flag = (Boolean)(isBrarelia == "true");
			if(await _sfcMaster.SysSetCtFlag(flag))
			{
				if (flag)
				{
					Message += Environment.NewLine + "Set Brarelia flag success!";
				}
				else
				{
					Message += Environment.NewLine + "Clear Brarelia flag success!";
				}
			}
			else
			{
				if (flag)
				{
					Message += Environment.NewLine + "Set Brarelia flag failed!";
				}
				else
				{
					Message += Environment.NewLine + "Clear Brarelia flag failed!";
				}
			}
		}

		/// <summary>
		/// Reads the system block once and spreads it over the bound properties. It then derives
		/// the device type selector, the hex parameter version and the turbidity layout from
		/// SysRsv, and finally reads the screen-off and power-off times with two more requests. It
		/// returns false, with no property changed, when the block read fails.
		/// </summary>
		public async Task<Boolean> GetSystemParameters()
		{
			if (_sfcMaster == null)
			{
				return false;
			}
			SysParameter ret = await _sfcMaster.GetSystemParametersAsync();
			// A null reply means the read failed. Nothing below runs, so every bound field keeps
			// its previous value.
			if (ret == null)
			{
				Message += Environment.NewLine + "Read system parameter failed!";
				return false;
			}
			Message += Environment.NewLine + "Read system parameter success!";
			// The four status words are kept in plain fields, so changing them raises no change
			// notification.
			SysRunStatus = ret.RunStatus;
			SysCommStatus = ret.CommStatus;
			SysCalibStatus = ret.CalibStatus;
			SysConfigStatus = ret.ConfigStatus;
			SysProductNumber = ret.ProductNumber;
			// The char arrays are fixed-size buffers, and each is cut at its first NUL, so
			// {'A','B','\0','\0'} becomes "AB". A buffer with no NUL is kept whole.
			SysDeviceName = new string(ret.DeviceName);
			int lastIndex = SysDeviceName.IndexOf('\0');
			if (lastIndex != -1)
			{
				SysDeviceName = SysDeviceName.Substring(0, lastIndex);
			}
			  
			SysSerial = new string(ret.Serial);
			lastIndex = SysSerial.IndexOf('\0');
			if (lastIndex != -1)
			{
				SysSerial = SysSerial.Substring(0, lastIndex);
			}
			SysHardVersion = new string(ret.HardVersion);
			lastIndex = SysHardVersion.IndexOf('\0');
			if (lastIndex != -1)
			{
				SysHardVersion = SysHardVersion.Substring(0, lastIndex);
			}
			SysSoftVersion = new string(ret.SoftVersion);
			lastIndex = SysSoftVersion.IndexOf('\0');
			if (lastIndex != -1)
			{
				SysSoftVersion = SysSoftVersion.Substring(0, lastIndex);
			}
			SysIsBrarelia = ret.IsBrarelia;

			// Copies ret.Rsv element by element into the existing seven-word SysRsv array, which
			// ChangeTurbType later reads.
			for (int Index=0;Index < ret.Rsv.Length;Index++)
			{
				SysRsv[Index] = ret.Rsv[Index];
			}

			// SysRsv[1] carries the device type. Only 0x1111 selects index 1; any other value
			// shows as index 0.
			this.SysDeviceType = SysRsv[1];
			if(this.SysDeviceType == SysDeviceType_PiaoShui)
			{
				this.SysDeviceTypeIndex = 1;
			}
			else
			{
				this.SysDeviceTypeIndex = 0;
			}
			// X4 renders the word as four upper-case hex digits; for example, 0x0101 becomes
			// "0101".
			this.SysParaVersion = SysRsv[2].ToString("X4");
			// BitConverter follows the host byte order. On little-endian Windows, bytes[0] is the
			// low byte, so SysRsv[4] = 0x12A5 gives TurbType 0xA5.
			byte[] bytes = System.BitConverter.GetBytes(SysRsv[4]);
			TurbType = bytes[0];
			
			// The EPA/ISO layout needs all three conditions: a parameter version of at least
			// 0x0101, TurbType equal to TurbType_EPA_ISO, and a product number other than 0xC5C7.
			// For example, version 0x0100 with TurbType 0xA5 still shows the old layout. OnLoaded
			// reads whichever block this makes visible.
			if ((SysRsv[2] >= 0x0101) && (TurbType == TurbType_EPA_ISO) && this.SysProductNumber != 0xC5C7)
			{
				IsOldTurb = Visibility.Hidden;
				IsNewTurb = Visibility.Visible;
				this.sTurbType = "EPA/ISO";
			}
			else
			{
				IsOldTurb = Visibility.Visible;
				IsNewTurb = Visibility.Hidden;
				this.sTurbType = "Old";
			}
			// These two reads come after the block is unpacked, and their results are assigned as
			// returned.
			this.SysScreenOffTime = await _sfcMaster.GetScreenOffTimeAsync();
			this.SysPowerOffTime = await _sfcMaster.GetPowerOffTimeAsync();
			return true;
		}
		/// <summary>
		/// Returns true only when both the enable request and the following status read succeed.
		/// The status read keeps TurbModeStatus in step with the device for SetChinaPara and
		/// SetForeignPara.
		/// </summary>
		public async Task<Boolean> SysEnableTurbMode()
		{
			if ( await _sfcMaster.SysEnableTurbModel(true))
			{
				Message += Environment.NewLine + "Enable Turbidity model success!";
				if (await SysGetTurbModelStatus() == false)
				{
					return false;
				}
			}
			else
			{
				Message += Environment.NewLine + "Enable Turbidity model failed!";
				return false;
			}

			return true;
		}

		/// <summary>
		/// Mirrors SysEnableTurbMode with the request argument false, again refreshing
		/// TurbModeStatus on success.
		/// </summary>
		public async Task<Boolean> SysDisableTurbMode()
		{
			if (await _sfcMaster.SysEnableTurbModel(false))
		    {
				Message += Environment.NewLine + "Disable Turbidity model success!";
				if (await SysGetTurbModelStatus() == false)
				{
					return false;
				}
			}
			else
			{
				Message += Environment.NewLine + "Disable Turbidity model failed!";
				return false ;
			}

			return true;
		}

		/// <summary>
		/// Only the first element of the reply is used. A null reply returns false and leaves
		/// TurbModeStatus as it was.
		/// </summary>
		public async Task<Boolean> SysGetTurbModelStatus()
		{
			Boolean[] Ret = await _sfcMaster.SysGetIsTurbModelEnable();
			if (Ret != null)
			{
				Message += Environment.NewLine + "Get Turbidity model status success!";
				if (Ret[0])
				{
					this.TurbModeStatus = "Turbidity Enabled";
				}
				else
				{
					this.TurbModeStatus = "Turbidity Disabled";
				}
			}
			else
			{
				Message += Environment.NewLine + "Get Turbidity model status failed!";
				return false;
			}
			return true;
		}

		/// <summary>
		/// Follows the same enable-then-read pattern for the colorimetric module, updating
		/// ColorModeStatus through SysGetColorModelStatus.
		/// </summary>
		public async Task<Boolean> SysEnableColorMode()
		{
			if (await _sfcMaster.SysEnableColorModel(true))
			{
				Message += Environment.NewLine + "Enable colorimetric model success!";
				if (await SysGetColorModelStatus() == false)
				{
					return false;
				}
			}
			else
			{
				Message += Environment.NewLine + "Enable colorimetric model failed!";
				return false;
			}

			return true;
		}

		public async Task<Boolean> SysDisableColorMode()
		{
			if (await _sfcMaster.SysEnableColorModel(false))
			{
				Message += Environment.NewLine + "Disable colorimetric model success!";
				if (await SysGetColorModelStatus() == false)
				{
					return false;
				}
			}
			else
			{
				Message += Environment.NewLine + "Disable colorimetric model failed!";
				return false;
			}

			return true;
		}

		/// <summary>
		/// Toggles the turbidity layout: TurbType_EPA_ISO becomes TurbType_OLD, and any other
		/// value, TurbType_OLD included, becomes TurbType_EPA_ISO.
		/// </summary>
		public async Task<Boolean> ChangeTurbType()
		{
			if (_sfcMaster == null)
			{
				Message += Environment.NewLine + "Change turbidity type failed!";
				return false;
			}
			if (TurbType == TurbType_EPA_ISO)
			{
				TurbType = TurbType_OLD;
			}
			else
			{
				TurbType = TurbType_EPA_ISO;
			}

			// The written word keeps the high byte of SysRsv[4] and replaces the low byte with the
			// new type. For example, SysRsv[4] = 0x12A5 toggled to TurbType_OLD sends 0x1200.
			// SysRsv should therefore come from a recent GetSystemParameters.
			ushort data = (ushort)( (BitConverter.GetBytes(this.SysRsv[4])[1] << 8) + TurbType);
			if(! await _sfcMaster.SysSP910SetTurbType(data))
			{
				Message += Environment.NewLine + "Change turbidity type failed!";
				return false;
			}
			else
			{
				Message += Environment.NewLine + "Change turbidity type success!";
			}
			// Re-reading system parameters recomputes TurbType from the device and switches
			// IsOldTurb/IsNewTurb. The turbidity parameter blocks themselves are not read here.
			await GetSystemParameters();

			return true;
		}

		public async Task<Boolean> SysGetColorModelStatus()
		{
			Boolean[] Ret = await _sfcMaster.SysGetIsColorModelEnable();
			if (Ret != null)
			{
				Message += Environment.NewLine + "Get colorimetric model status success!";
				if (Ret[0])
				{
					this.ColorModeStatus = "colorimetric Enabled";
				}
				else
				{
					this.ColorModeStatus = "colorimetric Disabled";
				}
			}
			else
			{
				Message += Environment.NewLine + "Get colorimetric model status failed!";
				return false;
			}
			return true;
		}

		/// <summary>
		/// Maps a wavelength string to the LED number the device stores in a method: "560" gives 1,
		/// "570" 2, "455" 5, "525" 6, "365" 7, "630" 8 and "420" 9. Any other text, null included,
		/// gives 0. Codes 3 and 4 have no string here.
		/// </summary>
		private Byte ColorimetryLedWaveLenToNum(String Wave)
		{
			switch(Wave)
			{
				case "560":
					return 1;
				case "570":
					return 2;
				case "455":
					return 5;
				case "525":
					return 6;
				case "365":
					return 7;
				case "630":
					return 8;
				case "420":
					return 9;
			}
			return 0;
		}

		/// <summary>
		/// Device-side cache of the method tables and their counts Num1, Num2, Num3 and Num4. The
		/// Get methods fill it alongside the ReactiveLists, and the Set methods compare against it
		/// to find entries that need writing, so changing it directly changes what gets sent.
		/// </summary>
		public SP800ColorMethodPara ColorimetryPara = new SP800ColorMethodPara();

		/// <summary>
		/// Reads the single-group table, then the group-4 table, into ColorimetryPara and one
		/// combined list. List entries 0..Num1-1 match ColorMethod and the next Num4 entries match
		/// ColorMethod4; SetColorDefaultMethod indexes by this layout. Display ids are 1-based and
		/// continue across both groups, so with Num1 = 40 the first group-4 entry gets 41.
		/// </summary>
		public async Task<Boolean> GetColorDefaultMethod()
		{
			UInt16 Index =0;
			int Num1 = 0;
			int flag = 1;
			// Num1 is zeroed before anything is read and set only after every entry has arrived.
			// So after a failed read, SetColorDefaultMethod finds no single-group entries to
			// write.
			ColorimetryPara.Num1 = 0;
			Num1 = await _sfcMaster.ColorimetryGetDefaultMethodNum();
			// -1 is the count reader's failure value. A count of 0 is a valid empty table and
			// simply reads nothing.
			if(Num1 == -1)
			{
				Message += Environment.NewLine + "Read color method number failed!";
				return false;
			}
			Message += Environment.NewLine + "Read colorimetry default method...";
			// The list is cleared only after the count read succeeds, so a failed count read keeps
			// the previous list.
			ColorimetryDefaultMethodList.Clear();
			UInt16 Offset = 0;
			Index = 0;
			// Each entry is a separate request with Offset 0. The loop stops at the first null
			// reply, and the entries already added stay in the list.
			while ( Index < Num1)
			{
				SP910Method Method = await _sfcMaster.ColorimetryGetOneDefaultMethod(Index, Offset);
				if(Method != null)
				{
					ColorimetryPara.ColorMethod[Index] = Method;
					Sp910ColorMethod Method1 = new Sp910ColorMethod(Index + 1, Method);
					ColorimetryDefaultMethodList.Add(Method1);
					flag = 1;
				}
				else
				{
					flag = 0;
					break;
				}
				Index++;
			}
			// The group-4 table is read only when the whole single-group table arrived, and its
			// count Num4 is committed under the same all-or-nothing rule.
			if (flag == 1)
			{
				ColorimetryPara.Num1 = (UInt16)Num1;
				ColorimetryPara.Num4 = 0;
				int Num4 = await _sfcMaster.Color4GetDefaultMethodNum();
				Index = 0;
				while (Index < Num4)
				{
					SP910Method Method = await _sfcMaster.Color4GetOneDefaultMethod(Index, Offset);
					if (Method != null)
					{
						ColorimetryPara.ColorMethod4[Index] = Method;
						Sp910ColorMethod Method1 = new Sp910ColorMethod(Num1 + Index + 1, Method);
						ColorimetryDefaultMethodList.Add(Method1);
						flag = 1;
					}
					else
					{
						flag = 0;
						break;
					}
					Index++;
				}
				if (flag == 1)
				{
					ColorimetryPara.Num4 = (UInt16)Num4;
				}
			}
			if (flag == 0)
			{
				Message += Environment.NewLine + "Read colorimetry default method failed!";
				return false;
			}
			Message += Environment.NewLine + "Read colorimetry default method success!";
			return true;
		}

		/// <summary>
		/// Writes back only the entries where the edited list differs from ColorimetryPara. For
		/// each such entry, every field is first copied from the list into the cache, turning
		/// wavelength text into an LED code and strings into fixed-length char arrays, and then the
		/// whole entry is sent. It stops at the first failed write, and entries sent before it stay
		/// written. The group-4 pass applies the same rules to list entries from Num1 onward.
		/// </summary>
		public async Task<Boolean> SetColorDefaultMethod()
		{
			UInt16 Index = 0;
			Message += Environment.NewLine + "Write colorimetry default method...";
			UInt16 Offset = 0;
			int Num1 = ColorimetryPara.Num1;
			int flag = 1;
			Index = 0;
			// Num1 comes from the cache set by the last complete GetColorDefaultMethod, not from
			// the list's count.
			while (Index < Num1)
			{
				String StrName = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara.ColorMethod[Index].Name);
				// Locals prefixed with L or L_ come from the edited list; the others come from the
				// cached device entry.
				String LName = ColorimetryDefaultMethodList[Index].Name;
				UInt16 ledNum = ColorimetryPara.ColorMethod[Index].LedNum;
				// The list holds wavelength text while the cache holds LED codes, so the text is
				// converted before comparing. For example, "455" converts to 5 and matches a
				// cached LedNum of 5.
				UInt16 ledWave = ColorimetryLedWaveLenToNum(ColorimetryDefaultMethodList[Index].LedWave);
				String form1 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara.ColorMethod[Index].Form1);
				String L_form1 = ColorimetryDefaultMethodList[Index].Form1;
				String form2 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara.ColorMethod[Index].Form2);
				String L_form2 = ColorimetryDefaultMethodList[Index].Form2;
				String form3 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara.ColorMethod[Index].Form3);
				String L_form3 = ColorimetryDefaultMethodList[Index].Form3;
				// The list's Enable/Disable text is converted to the device flag byte once and
				// used for both the comparison and the write.
				Byte disable = SP910Method.DisableFlagToByte(ColorimetryDefaultMethodList[Index].sDisable);
				// A single differing field is enough to send the whole entry. Entries that match
				// on every field cause no Modbus traffic.
				if (ColorimetryPara.ColorMethod[Index].Id != ColorimetryDefaultMethodList[Index].Id
					|| StrName != LName
					|| ledNum != ledWave
					|| ColorimetryPara.ColorMethod[Index].TimeSec[0] != ColorimetryDefaultMethodList[Index].TimeSec1
					|| ColorimetryPara.ColorMethod[Index].TimeSec[1] != ColorimetryDefaultMethodList[Index].TimeSec2
					|| ColorimetryPara.ColorMethod[Index].TimeSec[2] != ColorimetryDefaultMethodList[Index].TimeSec3
					|| ColorimetryPara.ColorMethod[Index].Dp0 != ColorimetryDefaultMethodList[Index].Dp0
					|| ColorimetryPara.ColorMethod[Index].Dp1 != ColorimetryDefaultMethodList[Index].Dp1
					|| ColorimetryPara.ColorMethod[Index].Dp2 != ColorimetryDefaultMethodList[Index].Dp2
					|| ColorimetryPara.ColorMethod[Index].Dp3 != ColorimetryDefaultMethodList[Index].Dp3
					|| ColorimetryPara.ColorMethod[Index].Dp4 != ColorimetryDefaultMethodList[Index].Dp4
					|| ColorimetryPara.ColorMethod[Index].Max != ColorimetryDefaultMethodList[Index].Max
					|| form1 != L_form1
					|| form2 != L_form2
					|| form3 != L_form3
					|| ColorimetryPara.ColorMethod[Index].Factor[0] != ColorimetryDefaultMethodList[Index].Factor1
					|| ColorimetryPara.ColorMethod[Index].Factor[1] != ColorimetryDefaultMethodList[Index].Factor2
					|| ColorimetryPara.ColorMethod[Index].Factor[2] != ColorimetryDefaultMethodList[Index].Factor3
					|| ColorimetryPara.ColorMethod[Index].FormId != ColorimetryDefaultMethodList[Index].FormId
					|| ColorimetryPara.ColorMethod[Index].UnitId != ColorimetryDefaultMethodList[Index].UnitId
					|| ColorimetryPara.ColorMethod[Index].DecNum != ColorimetryDefaultMethodList[Index].DecNum
					|| ColorimetryPara.ColorMethod[Index].Disable != disable
					)
				{
					ColorimetryPara.ColorMethod[Index].Id = ColorimetryDefaultMethodList[Index].Id;
					// ConvertStringToChar gets the cached array's length, so the new array has the
					// same size as the buffer the device returned.
					ColorimetryPara.ColorMethod[Index].Name = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(LName, ColorimetryPara.ColorMethod[Index].Name.Length);
					ColorimetryPara.ColorMethod[Index].LedNum = ColorimetryLedWaveLenToNum(ColorimetryDefaultMethodList[Index].LedWave);
					ColorimetryPara.ColorMethod[Index].TimeSec[0] = ColorimetryDefaultMethodList[Index].TimeSec1;
					ColorimetryPara.ColorMethod[Index].TimeSec[1] = ColorimetryDefaultMethodList[Index].TimeSec2;
					ColorimetryPara.ColorMethod[Index].TimeSec[2] = ColorimetryDefaultMethodList[Index].TimeSec3;
					ColorimetryPara.ColorMethod[Index].Dp0 = ColorimetryDefaultMethodList[Index].Dp0;
					ColorimetryPara.ColorMethod[Index].Dp1 = ColorimetryDefaultMethodList[Index].Dp1;
					ColorimetryPara.ColorMethod[Index].Dp2 = ColorimetryDefaultMethodList[Index].Dp2;
					ColorimetryPara.ColorMethod[Index].Dp3 = ColorimetryDefaultMethodList[Index].Dp3;
					ColorimetryPara.ColorMethod[Index].Dp4 = ColorimetryDefaultMethodList[Index].Dp4;
					ColorimetryPara.ColorMethod[Index].Max = ColorimetryDefaultMethodList[Index].Max;
					ColorimetryPara.ColorMethod[Index].Form1 = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(L_form1, ColorimetryPara.ColorMethod[Index].Form1.Length);
					ColorimetryPara.ColorMethod[Index].Form2 = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(L_form2, ColorimetryPara.ColorMethod[Index].Form2.Length);
					ColorimetryPara.ColorMethod[Index].Form3 = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(L_form3, ColorimetryPara.ColorMethod[Index].Form3.Length);
					ColorimetryPara.ColorMethod[Index].Factor[0] = ColorimetryDefaultMethodList[Index].Factor1;
					ColorimetryPara.ColorMethod[Index].Factor[1] = ColorimetryDefaultMethodList[Index].Factor2;
					ColorimetryPara.ColorMethod[Index].Factor[2] = ColorimetryDefaultMethodList[Index].Factor3;
					ColorimetryPara.ColorMethod[Index].FormId = ColorimetryDefaultMethodList[Index].FormId;
					ColorimetryPara.ColorMethod[Index].UnitId = ColorimetryDefaultMethodList[Index].UnitId;
					ColorimetryPara.ColorMethod[Index].DecNum = ColorimetryDefaultMethodList[Index].DecNum;
					ColorimetryPara.ColorMethod[Index].Disable = disable;

					if (!await _sfcMaster.ColorimetrySetOneDefaultMethod(Index, ColorimetryPara.ColorMethod[Index], Offset))
					{
						Message += Environment.NewLine + "Write method " + LName + " failed!";
						// After a failed write, the cached flag is set to the bitwise complement
						// of the wanted one; for example, 0x96 becomes 0x69, which can never equal
						// it. The next call therefore sees this entry as changed and sends it
						// again.
						ColorimetryPara.ColorMethod[Index].Disable = (byte)~disable;
						flag = 0;
						break;
					}
					else
					{
						Message += Environment.NewLine + "Write method " + LName + " success!";
					}
				}
				Index++;
			}
			// The group-4 pass runs only when every single-group write succeeded.
			if (flag == 0)
			{
				Message += Environment.NewLine + "Write colorimetry default method failed!";
				return false;
			}
			
			// Num4 comes from the cache, so a group-4 table that was never fully read gives no
			// iterations.
			int Num4 = ColorimetryPara.Num4;
			flag = 1;
			Index = 0;
			while (Index < Num4)
			{
				String StrName = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara.ColorMethod4[Index].Name);
				// Group-4 entries sit after the Num1 single-group entries in the shared list, so
				// the list index is offset by Num1.
				String LName = ColorimetryDefaultMethodList[Num1+Index].Name;
				UInt16 ledNum = ColorimetryPara.ColorMethod4[Index].LedNum;
				UInt16 ledWave = ColorimetryLedWaveLenToNum(ColorimetryDefaultMethodList[Num1 + Index].LedWave);
				String form1 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara.ColorMethod4[Index].Form1);
				String L_form1 = ColorimetryDefaultMethodList[Num1 + Index].Form1;
				String form2 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara.ColorMethod4[Index].Form2);
				String L_form2 = ColorimetryDefaultMethodList[Num1 + Index].Form2;
				String form3 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara.ColorMethod4[Index].Form3);
				String L_form3 = ColorimetryDefaultMethodList[Num1 + Index].Form3;
				Byte disable = SP910Method.DisableFlagToByte(ColorimetryDefaultMethodList[Num1 + Index].sDisable);
				if (ColorimetryPara.ColorMethod4[Index].Id != ColorimetryDefaultMethodList[Num1+Index].Id
					|| StrName != LName
					|| ledNum != ledWave
					|| ColorimetryPara.ColorMethod4[Index].TimeSec[0] != ColorimetryDefaultMethodList[Num1 + Index].TimeSec1
					|| ColorimetryPara.ColorMethod4[Index].TimeSec[1] != ColorimetryDefaultMethodList[Num1 + Index].TimeSec2
					|| ColorimetryPara.ColorMethod4[Index].TimeSec[2] != ColorimetryDefaultMethodList[Num1 + Index].TimeSec3
					|| ColorimetryPara.ColorMethod4[Index].Dp0 != ColorimetryDefaultMethodList[Num1 + Index].Dp0
					|| ColorimetryPara.ColorMethod4[Index].Dp1 != ColorimetryDefaultMethodList[Num1 + Index].Dp1
					|| ColorimetryPara.ColorMethod4[Index].Dp2 != ColorimetryDefaultMethodList[Num1 + Index].Dp2
					|| ColorimetryPara.ColorMethod4[Index].Dp3 != ColorimetryDefaultMethodList[Num1 + Index].Dp3
					|| ColorimetryPara.ColorMethod4[Index].Dp4 != ColorimetryDefaultMethodList[Num1 + Index].Dp4
					|| ColorimetryPara.ColorMethod4[Index].Max != ColorimetryDefaultMethodList[Num1 + Index].Max
					|| form1 != L_form1
					|| form2 != L_form2
					|| form3 != L_form3
					|| ColorimetryPara.ColorMethod4[Index].Factor[0] != ColorimetryDefaultMethodList[Num1 + Index].Factor1
					|| ColorimetryPara.ColorMethod4[Index].Factor[1] != ColorimetryDefaultMethodList[Num1 + Index].Factor2
					|| ColorimetryPara.ColorMethod4[Index].Factor[2] != ColorimetryDefaultMethodList[Num1 + Index].Factor3
					|| ColorimetryPara.ColorMethod4[Index].FormId != ColorimetryDefaultMethodList[Num1 + Index].FormId
					|| ColorimetryPara.ColorMethod4[Index].UnitId != ColorimetryDefaultMethodList[Num1 + Index].UnitId
					|| ColorimetryPara.ColorMethod4[Index].DecNum != ColorimetryDefaultMethodList[Num1 + Index].DecNum
					|| ColorimetryPara.ColorMethod4[Index].Disable != disable
					)
				{
					ColorimetryPara.ColorMethod4[Index].Id = ColorimetryDefaultMethodList[Num1 + Index].Id;
					ColorimetryPara.ColorMethod4[Index].Name = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(LName, ColorimetryPara.ColorMethod[Index].Name.Length);
					ColorimetryPara.ColorMethod4[Index].LedNum = ColorimetryLedWaveLenToNum(ColorimetryDefaultMethodList[Num1 + Index].LedWave);
					ColorimetryPara.ColorMethod4[Index].TimeSec[0] = ColorimetryDefaultMethodList[Num1 + Index].TimeSec1;
					ColorimetryPara.ColorMethod4[Index].TimeSec[1] = ColorimetryDefaultMethodList[Num1 + Index].TimeSec2;
					ColorimetryPara.ColorMethod4[Index].TimeSec[2] = ColorimetryDefaultMethodList[Num1 + Index].TimeSec3;
					ColorimetryPara.ColorMethod4[Index].Dp0 = ColorimetryDefaultMethodList[Num1 + Index].Dp0;
					ColorimetryPara.ColorMethod4[Index].Dp1 = ColorimetryDefaultMethodList[Num1 + Index].Dp1;
					ColorimetryPara.ColorMethod4[Index].Dp2 = ColorimetryDefaultMethodList[Num1 + Index].Dp2;
					ColorimetryPara.ColorMethod4[Index].Dp3 = ColorimetryDefaultMethodList[Num1 + Index].Dp3;
					ColorimetryPara.ColorMethod4[Index].Dp4 = ColorimetryDefaultMethodList[Num1 + Index].Dp4;
					ColorimetryPara.ColorMethod4[Index].Max = ColorimetryDefaultMethodList[Num1 + Index].Max;
					ColorimetryPara.ColorMethod4[Index].Form1 = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(L_form1, ColorimetryPara.ColorMethod[Index].Form1.Length);
					ColorimetryPara.ColorMethod4[Index].Form2 = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(L_form2, ColorimetryPara.ColorMethod[Index].Form2.Length);
					ColorimetryPara.ColorMethod4[Index].Form3 = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(L_form3, ColorimetryPara.ColorMethod[Index].Form3.Length);
					ColorimetryPara.ColorMethod4[Index].Factor[0] = ColorimetryDefaultMethodList[Num1 + Index].Factor1;
					ColorimetryPara.ColorMethod4[Index].Factor[1] = ColorimetryDefaultMethodList[Num1 + Index].Factor2;
					ColorimetryPara.ColorMethod4[Index].Factor[2] = ColorimetryDefaultMethodList[Num1 + Index].Factor3;
					ColorimetryPara.ColorMethod4[Index].FormId = ColorimetryDefaultMethodList[Num1 + Index].FormId;
					ColorimetryPara.ColorMethod4[Index].UnitId = ColorimetryDefaultMethodList[Num1 + Index].UnitId;
					ColorimetryPara.ColorMethod4[Index].DecNum = ColorimetryDefaultMethodList[Num1 + Index].DecNum;
					ColorimetryPara.ColorMethod4[Index].Disable = disable;

					if (!await _sfcMaster.Color4SetOneDefaultMethod(Index, ColorimetryPara.ColorMethod4[Index], Offset))
					{
						Message += Environment.NewLine + "Write method " + LName + " failed!";
						ColorimetryPara.ColorMethod4[Index].Disable = (byte)~disable;
						flag = 0;
						break;
					}
					else
					{
						Message += Environment.NewLine + "Write method " + LName + " success!";
					}
				}
				Index++;
			}
			if (flag == 0)
			{
				Message += Environment.NewLine + "Write colorimetry default method failed!";
				return false;
			}
			Message += Environment.NewLine + "Write colorimetry default method success!";
			return true;
		}

		/// <summary>
		/// Switches the device to factory work status, loads the method list if it is empty, turns
		/// every "Disable" text into "Enable", then writes and re-reads the table. The work status
		/// result is only reported in Message and does not stop the method. It returns false when
		/// no entries could be loaded or when the write or read-back fails.
		/// </summary>
		public async Task<Boolean> EnableAllDefaultMethod()
		{
			Boolean ret = false;
			await this.SetWorkStatus("factory");
			if (ColorimetryDefaultMethodList.Count <= 0)
			{
				await this.GetColorDefaultMethod();
			}
			if(ColorimetryDefaultMethodList.Count <= 0)
			{ 
				return false;
			}
			for (int i = 0; i < ColorimetryDefaultMethodList.Count; i++)
			{
				// This matches the exact text "Disable", whereas SetChinaPara and SetForeignPara
				// test the converted flag byte.
				if (ColorimetryDefaultMethodList[i].sDisable == "Disable")
				{
					ColorimetryDefaultMethodList[i].sDisable = "Enable";
				}
			}

			ret = await this.SetColorDefaultMethod();
			if (ret)
			{
				ret = await this.GetColorDefaultMethod();
			}
			return ret;
		}

		/// <summary>
		/// Reads the double-LED table into ColorimetryPara.Color2Method and ColorDoubleMethodList
		/// with 1-based display ids. A count of -1 fails before anything is cleared. Otherwise Num2
		/// is zeroed first and set only after all entries arrive, so a partial read leaves nothing
		/// for SetDColorMethod to write.
		/// </summary>
		public async Task<Boolean> GetDColorMethod()
		{
			UInt16 Index = 0;
			int Num2 = 0;
			int flag = 1;
			Num2 = await _sfcMaster.Color2GetDefaultMethodNum();
			if (Num2 == -1)
			{
				Message += Environment.NewLine + "Read color2 method number failed!";
				return false;
			}
			ColorimetryPara.Num2 = 0;
			Message += Environment.NewLine + "Read color2 default method...";
			ColorDoubleMethodList.Clear();
			UInt16 Offset = 0;
			Index = 0;
			while (Index < Num2)
			{
				SP910Method_2LED Method = await _sfcMaster.Color2GetOneDefaultMethod(Index, Offset);
				if (Method != null)
				{
					ColorimetryPara.Color2Method[Index] = Method;
					Sp910ColorMethod_2LED Method1 = new Sp910ColorMethod_2LED(Index + 1, Method);
					ColorDoubleMethodList.Add(Method1);
					flag = 1;
				}
				else
				{
					flag = 0;
					break;
				}
				Index++;
			}
			if (flag == 0)
			{
				Message += Environment.NewLine + "Read color2 default method failed!";
				return false;
			}
			ColorimetryPara.Num2 = (UInt16)Num2;
			Message += Environment.NewLine + "Read color2 default method success!";
			return true;
		}

		/// <summary>
		/// Uses the same compare-and-write scheme as SetColorDefaultMethod for the double-LED
		/// table. Besides the common fields, it also compares both LED currents and SubAddBits, and
		/// converts both wavelength texts to LED codes.
		/// </summary>
		public async Task<Boolean> SetDColorMethod()
		{
			UInt16 Index = 0;
			int Num2 = 0;
			int flag = 1;
			Num2 = ColorimetryPara.Num2;
			Message += Environment.NewLine + "Set color2 default method...";
			UInt16 Offset = 0;
			Index = 0;
			while (Index < Num2)
			{
				// Locals prefixed with L or L_ come from ColorDoubleMethodList; the others come
				// from the cached Color2Method entry at the same index.
				String StrName = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara.Color2Method[Index].Name);
				String LName = ColorDoubleMethodList[Index].Name;
				UInt16 ledNum1 = ColorimetryPara.Color2Method[Index].LedNum1;
				UInt16 ledWave1 = ColorimetryLedWaveLenToNum(ColorDoubleMethodList[Index].LedWave1);
				UInt16 ledCur1 = ColorimetryPara.Color2Method[Index].LedCur1;
				UInt16 L_ledCur1 = ColorDoubleMethodList[Index].LedCur1;
				UInt16 ledNum2 = ColorimetryPara.Color2Method[Index].LedNum2;
				UInt16 ledWave2 = ColorimetryLedWaveLenToNum(ColorDoubleMethodList[Index].LedWave2);
				UInt16 ledCur2 = ColorimetryPara.Color2Method[Index].LedCur2;
				UInt16 L_ledCur2 = ColorDoubleMethodList[Index].LedCur2;
				String form1 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara.Color2Method[Index].Form1);
				String L_form1 = ColorDoubleMethodList[Index].Form1;
				String form2 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara.Color2Method[Index].Form2);
				String L_form2 = ColorDoubleMethodList[Index].Form2;
				String form3 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara.Color2Method[Index].Form3);
				String L_form3 = ColorDoubleMethodList[Index].Form3;
				Byte disable = SP910Method.DisableFlagToByte(ColorDoubleMethodList[Index].sDisable);
				if (ColorimetryPara.Color2Method[Index].Id != ColorDoubleMethodList[Index].Id
					|| StrName != LName
					|| ledNum1 != ledWave1
					|| ledCur1 != L_ledCur1
					|| ledNum2 != ledWave2
					|| ledCur2 != L_ledCur2
					|| ColorimetryPara.Color2Method[Index].TimeSec[0] != ColorDoubleMethodList[Index].TimeSec1
					|| ColorimetryPara.Color2Method[Index].TimeSec[1] != ColorDoubleMethodList[Index].TimeSec2
					|| ColorimetryPara.Color2Method[Index].TimeSec[2] != ColorDoubleMethodList[Index].TimeSec3
					|| ColorimetryPara.Color2Method[Index].Dp0 != ColorDoubleMethodList[Index].Dp0
					|| ColorimetryPara.Color2Method[Index].Dp1 != ColorDoubleMethodList[Index].Dp1
					|| ColorimetryPara.Color2Method[Index].Dp2 != ColorDoubleMethodList[Index].Dp2
					|| ColorimetryPara.Color2Method[Index].Max != ColorDoubleMethodList[Index].Max
					|| form1 != L_form1
					|| form2 != L_form2
					|| form3 != L_form3
					|| ColorimetryPara.Color2Method[Index].Factor[0] != ColorDoubleMethodList[Index].Factor1
					|| ColorimetryPara.Color2Method[Index].Factor[1] != ColorDoubleMethodList[Index].Factor2
					|| ColorimetryPara.Color2Method[Index].Factor[2] != ColorDoubleMethodList[Index].Factor3
					|| ColorimetryPara.Color2Method[Index].FormId != ColorDoubleMethodList[Index].FormId
					|| ColorimetryPara.Color2Method[Index].UnitId != ColorDoubleMethodList[Index].UnitId
					|| ColorimetryPara.Color2Method[Index].DecNum != ColorDoubleMethodList[Index].DecNum
					|| ColorimetryPara.Color2Method[Index].Disable != disable
					|| ColorimetryPara.Color2Method[Index].SubAddBits != ColorDoubleMethodList[Index].SubAddBits
					)
				{
					ColorimetryPara.Color2Method[Index].Id = ColorDoubleMethodList[Index].Id;
					String S_Name = ColorDoubleMethodList[Index].Name;
					ColorimetryPara.Color2Method[Index].Name = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(S_Name, ColorimetryPara.Color2Method[Index].Name.Length);
					ColorimetryPara.Color2Method[Index].LedNum1 = ColorimetryLedWaveLenToNum(ColorDoubleMethodList[Index].LedWave1);
					ColorimetryPara.Color2Method[Index].LedCur1 = ColorDoubleMethodList[Index].LedCur1;
					ColorimetryPara.Color2Method[Index].LedNum2 = ColorimetryLedWaveLenToNum(ColorDoubleMethodList[Index].LedWave2);
					ColorimetryPara.Color2Method[Index].LedCur2 = ColorDoubleMethodList[Index].LedCur2;
					ColorimetryPara.Color2Method[Index].TimeSec[0] = ColorDoubleMethodList[Index].TimeSec1;
					ColorimetryPara.Color2Method[Index].TimeSec[1] = ColorDoubleMethodList[Index].TimeSec2;
					ColorimetryPara.Color2Method[Index].TimeSec[2] = ColorDoubleMethodList[Index].TimeSec3;
					ColorimetryPara.Color2Method[Index].Dp0 = ColorDoubleMethodList[Index].Dp0;
					ColorimetryPara.Color2Method[Index].Dp1 = ColorDoubleMethodList[Index].Dp1;
					ColorimetryPara.Color2Method[Index].Dp2 = ColorDoubleMethodList[Index].Dp2;
					ColorimetryPara.Color2Method[Index].Max = ColorDoubleMethodList[Index].Max;
					S_Name = ColorDoubleMethodList[Index].Form1;
					String S_Form2 = ColorDoubleMethodList[Index].Form2;
					String S_Form3 = ColorDoubleMethodList[Index].Form3;
					ColorimetryPara.Color2Method[Index].Form1 = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(S_Name, ColorimetryPara.Color2Method[Index].Form1.Length);
					ColorimetryPara.Color2Method[Index].Form2 = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(S_Form2, ColorimetryPara.Color2Method[Index].Form2.Length);
					ColorimetryPara.Color2Method[Index].Form3 = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(S_Form3, ColorimetryPara.Color2Method[Index].Form3.Length);
					ColorimetryPara.Color2Method[Index].Factor[0] = ColorDoubleMethodList[Index].Factor1;
					ColorimetryPara.Color2Method[Index].Factor[1] = ColorDoubleMethodList[Index].Factor2;
					ColorimetryPara.Color2Method[Index].Factor[2] = ColorDoubleMethodList[Index].Factor3;
					ColorimetryPara.Color2Method[Index].FormId = ColorDoubleMethodList[Index].FormId;
					ColorimetryPara.Color2Method[Index].UnitId = ColorDoubleMethodList[Index].UnitId;
					ColorimetryPara.Color2Method[Index].DecNum = ColorDoubleMethodList[Index].DecNum;
					ColorimetryPara.Color2Method[Index].Disable = SP910Method.DisableFlagToByte(ColorDoubleMethodList[Index].sDisable);
					ColorimetryPara.Color2Method[Index].SubAddBits = ColorDoubleMethodList[Index].SubAddBits;

					if (!await _sfcMaster.Color2SetOneDefaultMethod(Index, ColorimetryPara.Color2Method[Index], Offset))
					{
						Message += Environment.NewLine + "Write method " + LName + " failed!";
						// Complementing the cached flag on failure makes this entry differ on the
						// next call, so it is retried.
						ColorimetryPara.Color2Method[Index].Disable = (byte)~disable;
						flag = 0;
						break;
					}
					else
					{
						Message += Environment.NewLine + "Write method " + LName + " success!";
					}
				}
				Index++;
			}
			if (flag == 0)
			{
				Message += Environment.NewLine + "Write colorimetry default method failed!";
				return false;
			}
			Message += Environment.NewLine + "Write colorimetry default method success!";
			return true;
		}

		/// <summary>
		/// Compare-and-write for the three-LED table, covering three LED code and current pairs. Of
		/// the Dp fields, only Dp1 and Dp2 are compared and copied for this layout. Num3 comes from
		/// the last complete GetTColorMethod, so without such a read there is nothing to write.
		/// </summary>
		public async Task<Boolean> SetTColorMethod()
		{
			UInt16 Index = 0;
			int Num3 = 0;
			int flag = 1;
			Num3 = ColorimetryPara.Num3;
			Message += Environment.NewLine + "Set three led default method...";
			UInt16 Offset = 0;
			Index = 0;
			while (Index < Num3)
			{
				String StrName = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara.ColorTMethod[Index].Name);
				String LName = ColorTMethodList[Index].Name;
				UInt16 ledNum1 = ColorimetryPara.ColorTMethod[Index].LedNum1;
				UInt16 ledWave1 = ColorimetryLedWaveLenToNum(ColorTMethodList[Index].LedWave1);
				UInt16 ledCur1 = ColorimetryPara.ColorTMethod[Index].LedCur1;
				UInt16 L_ledCur1 = ColorTMethodList[Index].LedCur1;
				UInt16 ledNum2 = ColorimetryPara.ColorTMethod[Index].LedNum2;
				UInt16 ledWave2 = ColorimetryLedWaveLenToNum(ColorTMethodList[Index].LedWave2);
				UInt16 ledCur2 = ColorimetryPara.ColorTMethod[Index].LedCur2;
				UInt16 L_ledCur2 = ColorTMethodList[Index].LedCur2;

				UInt16 ledNum3 = ColorimetryPara.ColorTMethod[Index].LedNum3;
				UInt16 ledWave3 = ColorimetryLedWaveLenToNum(ColorTMethodList[Index].LedWave3);
				UInt16 ledCur3 = ColorimetryPara.ColorTMethod[Index].LedCur3;
				UInt16 L_ledCur3 = ColorTMethodList[Index].LedCur3;

				String form1 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara.ColorTMethod[Index].Form1);
				String L_form1 = ColorTMethodList[Index].Form1;
				String form2 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara.ColorTMethod[Index].Form2);
				String L_form2 = ColorTMethodList[Index].Form2;
				String form3 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara.ColorTMethod[Index].Form3);
				String L_form3 = ColorTMethodList[Index].Form3;
				Byte disable = SP910Method.DisableFlagToByte(ColorTMethodList[Index].sDisable);
				if (ColorimetryPara.ColorTMethod[Index].Id != ColorTMethodList[Index].Id
					|| StrName != LName
					|| ledNum1 != ledWave1
					|| ledCur1 != L_ledCur1
					|| ledNum2 != ledWave2
					|| ledCur2 != L_ledCur2
					|| ledNum3 != ledWave3
					|| ledCur3 != L_ledCur3
					|| ColorimetryPara.ColorTMethod[Index].TimeSec[0] != ColorTMethodList[Index].TimeSec1
					|| ColorimetryPara.ColorTMethod[Index].TimeSec[1] != ColorTMethodList[Index].TimeSec2
					|| ColorimetryPara.ColorTMethod[Index].TimeSec[2] != ColorTMethodList[Index].TimeSec3
					|| ColorimetryPara.ColorTMethod[Index].Dp1 != ColorTMethodList[Index].Dp1
					|| ColorimetryPara.ColorTMethod[Index].Dp2 != ColorTMethodList[Index].Dp2
					|| ColorimetryPara.ColorTMethod[Index].Max != ColorTMethodList[Index].Max
					|| form1 != L_form1
					|| form2 != L_form2
					|| form3 != L_form3
					|| ColorimetryPara.ColorTMethod[Index].Factor[0] != ColorTMethodList[Index].Factor1
					|| ColorimetryPara.ColorTMethod[Index].Factor[1] != ColorTMethodList[Index].Factor2
					|| ColorimetryPara.ColorTMethod[Index].Factor[2] != ColorTMethodList[Index].Factor3
					|| ColorimetryPara.ColorTMethod[Index].FormId != ColorTMethodList[Index].FormId
					|| ColorimetryPara.ColorTMethod[Index].UnitId != ColorTMethodList[Index].UnitId
					|| ColorimetryPara.ColorTMethod[Index].DecNum != ColorTMethodList[Index].DecNum
					|| ColorimetryPara.ColorTMethod[Index].Disable != disable
					|| ColorimetryPara.ColorTMethod[Index].SubAddBits != ColorTMethodList[Index].SubAddBits
					)
				{
					ColorimetryPara.ColorTMethod[Index].Id = ColorTMethodList[Index].Id;
					String S_Name = ColorTMethodList[Index].Name;
					ColorimetryPara.ColorTMethod[Index].Name = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(S_Name, ColorimetryPara.ColorTMethod[Index].Name.Length);
					ColorimetryPara.ColorTMethod[Index].LedNum1 = ColorimetryLedWaveLenToNum(ColorTMethodList[Index].LedWave1);
					ColorimetryPara.ColorTMethod[Index].LedCur1 = ColorTMethodList[Index].LedCur1;
					ColorimetryPara.ColorTMethod[Index].LedNum2 = ColorimetryLedWaveLenToNum(ColorTMethodList[Index].LedWave2);
					ColorimetryPara.ColorTMethod[Index].LedCur2 = ColorTMethodList[Index].LedCur2;
					ColorimetryPara.ColorTMethod[Index].LedNum3 = ColorimetryLedWaveLenToNum(ColorTMethodList[Index].LedWave3);
					ColorimetryPara.ColorTMethod[Index].LedCur3 = ColorTMethodList[Index].LedCur3;
					ColorimetryPara.ColorTMethod[Index].TimeSec[0] = ColorTMethodList[Index].TimeSec1;
					ColorimetryPara.ColorTMethod[Index].TimeSec[1] = ColorTMethodList[Index].TimeSec2;
					ColorimetryPara.ColorTMethod[Index].TimeSec[2] = ColorTMethodList[Index].TimeSec3;
					ColorimetryPara.ColorTMethod[Index].Dp1 = ColorTMethodList[Index].Dp1;
					ColorimetryPara.ColorTMethod[Index].Dp2 = ColorTMethodList[Index].Dp2;
					ColorimetryPara.ColorTMethod[Index].Max = ColorTMethodList[Index].Max;
					S_Name = ColorTMethodList[Index].Form1;
					String S_Form2 = ColorTMethodList[Index].Form2;
					String S_Form3 = ColorTMethodList[Index].Form3;
					ColorimetryPara.ColorTMethod[Index].Form1 = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(S_Name, ColorimetryPara.ColorTMethod[Index].Form1.Length);
					ColorimetryPara.ColorTMethod[Index].Form2 = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(S_Form2, ColorimetryPara.ColorTMethod[Index].Form2.Length);
					ColorimetryPara.ColorTMethod[Index].Form3 = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(S_Form3, ColorimetryPara.ColorTMethod[Index].Form3.Length);
					ColorimetryPara.ColorTMethod[Index].Factor[0] = ColorTMethodList[Index].Factor1;
					ColorimetryPara.ColorTMethod[Index].Factor[1] = ColorTMethodList[Index].Factor2;
					ColorimetryPara.ColorTMethod[Index].Factor[2] = ColorTMethodList[Index].Factor3;
					ColorimetryPara.ColorTMethod[Index].FormId = ColorTMethodList[Index].FormId;
					ColorimetryPara.ColorTMethod[Index].UnitId = ColorTMethodList[Index].UnitId;
					ColorimetryPara.ColorTMethod[Index].DecNum = ColorTMethodList[Index].DecNum;
					ColorimetryPara.ColorTMethod[Index].Disable = SP910Method.DisableFlagToByte(ColorTMethodList[Index].sDisable);
					ColorimetryPara.ColorTMethod[Index].SubAddBits = ColorTMethodList[Index].SubAddBits;

					if (!await _sfcMaster.TColorSetOneDefaultMethod(Index, ColorimetryPara.ColorTMethod[Index], Offset))
					{
						Message += Environment.NewLine + "Write method " + LName + " failed!";
						ColorimetryPara.ColorTMethod[Index].Disable = (byte)~disable;
						flag = 0;
						break;
					}
					else
					{
						Message += Environment.NewLine + "Write method " + LName + " success!";
					}
				}
				Index++;
			}
			if (flag == 0)
			{
				Message += Environment.NewLine + "Write colorimetry default method failed!";
				return false;
			}
			Message += Environment.NewLine + "Write colorimetry default method success!";
			return true;
		}

		/// <summary>
		/// Reads the three-LED table with the same rules as GetDColorMethod: the count comes first,
		/// the list is cleared after a good count, and Num3 is committed only after every entry has
		/// arrived.
		/// </summary>
		public async Task<Boolean> GetTColorMethod()
		{
			UInt16 Index = 0;
			int Num3 = 0;
			int flag = 1;
			Num3 = await _sfcMaster.TColorGetDefaultMethodNum();
			if (Num3 == -1)
			{
				Message += Environment.NewLine + "Read three led color method number failed!";
				return false;
			}
			ColorimetryPara.Num3 = 0;
			Message += Environment.NewLine + "Read three led color default method...";
			ColorTMethodList.Clear();
			UInt16 Offset = 0;
			Index = 0;
			while (Index < Num3)
			{
				SP910Method_3LED Method = await _sfcMaster.TColorGetOneDefaultMethod(Index, Offset);
				if (Method != null)
				{
					ColorimetryPara.ColorTMethod[Index] = Method;
					Sp910ColorMethod_3LED Method1 = new Sp910ColorMethod_3LED(Index + 1, Method);
					ColorTMethodList.Add(Method1);
					flag = 1;
				}
				else
				{
					flag = 0;
					break;
				}
				Index++;
			}
			if (flag == 0)
			{
				Message += Environment.NewLine + "Read three led color default method failed!";
				return false;
			}
			ColorimetryPara.Num3 = (UInt16)Num3;
			Message += Environment.NewLine + "Read three led color default method success!";
			return true;
		}


		/// <summary>
		/// Builds the LED grid from two reads: the auto-current AD limits, and the LED info block
		/// holding currents and the LED-to-PD mapping. The list is cleared before the reads, so any
		/// failure leaves it empty. ColorLedInfo is replaced only when both reads succeed.
		/// </summary>
		public async Task GetColorimetryLedInfo()
		{
			int Num = 0;
			// ColorimetryGetLedNum is called without await, so the device LED count is obtained
			// synchronously.
			Num = _sfcMaster.ColorimetryGetLedNum();
			Message += Environment.NewLine + "Read LED infomation...";
			ColorimetryLedList.Clear();
			SP910MinMax[] AutoLimit = await _sfcMaster.ColorimetryGetAutoCurrentLimit();
			if (AutoLimit != null)
			{
				SP910ColorimetryLedInfo Info = await _sfcMaster.ColorimetryGetLedInfo();
				if (Info != null)
				{
					// Stops at whichever is shorter, the device LED count or the limit array, so a
					// short reply simply gives fewer rows.
					for (int i = 0;i < Num && i < AutoLimit.Length; i++)
					{
						Sp910ColorLed Led = new Sp910ColorLed();
						// Index is 1-based and also selects the wavelength text through
						// Sp910ColorLed.ColorimetryLedNumToWaveLen.
						Led.Index =(UInt16)(i +1);
						Led.LedWave = Sp910ColorLed.ColorimetryLedNumToWaveLen(Led.Index);
						Led.PdNum = Info.LedToPdMap[i];
						Led.LedCurrent = Info.LedCurrent[i];
						Led.AdMin = AutoLimit[i].Min;
						Led.AdMax = AutoLimit[i].Max;
						ColorimetryLedList.Add(Led);
					}
					ColorLedInfo = Info;
					Message += Environment.NewLine + "Read LED infomation success!";
				}
				else
				{
					Message += Environment.NewLine + "Read LED infomation failed!";
				}
			}
			else
			{
				Message += Environment.NewLine + "Read LED infomation failed!";
			}
		}

		/// <summary>
		/// Writes the LED grid back in two requests, the AD limits first and the LED info block
		/// second; the second is sent only if the first succeeds. Currents and PD mapping are
		/// copied into the ColorLedInfo kept from the last read, so any field of that block the
		/// grid does not show goes back unchanged.
		/// </summary>
		public async Task SetColorimetryLedInfo()
		{
			Message += Environment.NewLine + "Set LED infomation...";
			int Num = ColorimetryLedList.Count;
			bool f1, f2;
			int WrNum = _sfcMaster.ColorimetryGetLedNum();
			// A grid whose row count differs from the device's LED count is not written. This
			// includes an empty grid left by a failed read.
			if(Num != WrNum)
			{
				Message += Environment.NewLine + "Set LED infomation failed!";
				return;
			}
			// The limit array is sized to the device LED count, which the check above has made
			// equal to the row count.
			SP910MinMax[] AutoLimit = new SP910MinMax[_sfcMaster.ColorimetryGetLedNum()];
			// Rows are also capped by the length of ColorLedInfo.LedCurrent from the last read.
			for (int i = 0;i < Num && i < ColorLedInfo.LedCurrent.Length; i++)
			{
				AutoLimit[i] = new SP910MinMax();
				AutoLimit[i].Min = ColorimetryLedList[i].AdMin;
				AutoLimit[i].Max = ColorimetryLedList[i].AdMax;
				ColorLedInfo.LedCurrent[i] = ColorimetryLedList[i].LedCurrent;
				ColorLedInfo.LedToPdMap[i] = ColorimetryLedList[i].PdNum;
			}
			f1 = await _sfcMaster.ColorimetrySetAutoCurrentLimit(AutoLimit);
			if (f1)
			{
				f2 = await _sfcMaster.ColorimetrySetLedInfo(ColorLedInfo);
				if (f2)
				{
					Message += Environment.NewLine + "Set LED infomation success!";
				}
				else
				{
					Message += Environment.NewLine + "Set LED infomation failed!";
				}
			}
			else
			{
				Message += Environment.NewLine + "Set LED infomation failed!";
			}
		}

		/// <summary>
		/// Prints eleven rows from the AD reply. Row i takes dark from buf[2i] and AD from
		/// buf[2i+1], so row 3 uses buf[6] and buf[7]. The current comes from
		/// ColorLedInfo.LedCurrent[i] of the last LED info read, so both need at least 22 words and
		/// 11 entries respectively.
		/// </summary>
		public async Task ColorReadAD()
		{
			ushort[] buf = await _sfcMaster.ColorimetryReadAd();
			if (buf != null)
			{
				Message += Environment.NewLine + "Read color AD success!";
				Message += Environment.NewLine + "Dark\tAD\tCurrent";
				Message += Environment.NewLine + "\tDark\tAD\tCurrent";
				for (int i = 0; i < 11; i++)
				{
					Message += Environment.NewLine + i.ToString() + "\t" + buf[i * 2].ToString() + "\t" + buf[i * 2 + 1].ToString() + "\t" + ColorLedInfo.LedCurrent[i].ToString();
				}
			}
			else
			{
				Message += Environment.NewLine + "Read color AD failed!";
			}
		}

		/// <summary>
		/// Starts the device's automatic LED current adjustment, waits for it to finish and reports
		/// the outcome. On success the LED grid is re-read so it shows the currents the device
		/// chose.
		/// </summary>
		public async Task ColorAutoCurrent()
		{
			ushort[] ret;
			int timcout = 0;
			// The start request must succeed before any polling. A refused start reports only that
			// and reads no result.
			if (await _sfcMaster.ColorimetryAutoCurrent())
			{
				Message += Environment.NewLine + "Start Colorimetry AutoCurrent success!";

				timcout = 0;
				Message += Environment.NewLine + "Waiting...";
				// Polls the run status every 2 s for at most 20 s, which is up to 10 polls, and
				// leaves early on Idle or CmdFailed. A failed poll (null) simply waits again.
				// timcout counts only the delays, not the time the polls take. The result is read
				// after the loop whether or not the device finished.
				while (timcout < 20000)
				{
					SysParameter sys_Status = await _sfcMaster.GetSystemParametersAsync();
					if (sys_Status != null)
					{
						if ((sys_Status.RunStatus == (ushort)SP800RunStatus.Idle)
						   || (sys_Status.RunStatus == (ushort)SP800RunStatus.CmdFailed))
						{
							break;
						}
					}
					await Task.Delay(2000);
					timcout += 2000;
				}
				
				ret = await _sfcMaster.ColorimetryReadAutoCurrentResult();
				if (ret != null)
				{
					// A result word of 0 means success. Otherwise the low byte holds the reason (1
					// for too low, 2 for too high) and the high byte the LED number, so 0x0302
					// prints "LED 3 too high!". Any other reason code prints only the failure
					// line.
					if (ret[0] == 0)
					{
						await this.GetColorimetryLedInfo();
						Message += Environment.NewLine + "Colorimetry AutoCurrent success!";
					}
					else
					{
						if ((ret[0] & 0xff) == 0x01)
						{
							Message += Environment.NewLine + "LED " + (ret[0] >> 8).ToString() + " too low!";
						}
						else if ((ret[0] & 0xff) == 0x02)
						{
							Message += Environment.NewLine + "LED " + (ret[0] >> 8).ToString() + " too high!";
						}
						Message += Environment.NewLine + "Colorimetry AutoCurrent failed!";
					}
				}
				else
				{
					Message += Environment.NewLine + "Colorimetry AutoCurrent failed!";
				}
			}
			else
			{
				Message += Environment.NewLine + "Start Colorimetry AutoCurrent failed!";
			}
		}

		public async Task SetColorCurMethod()
		{
			Message += Environment.NewLine + "Set current method...";
			if (await _sfcMaster.ColorimetrySetCurMethod(ColorCurMethodID))
			{
				Message += Environment.NewLine + "Set current method success!";
			}
			else
			{
				Message += Environment.NewLine + "Set current method failed!";
			}
		}
		/// <summary>
		/// Zeroes the current method. A reply whose word 0 is 0 counts as success, and words 1 and
		/// 2 are shown as the dark and AD counts.
		/// </summary>
		public async Task ColorZeroCurMethod()
		{
			ushort[] ret = await _sfcMaster.ColorZeroCurMethod();
			if (ret != null)
			{
				if (ret[0] == 0)
				{
					Message += Environment.NewLine + "Colorimetry zero success!";
					Message += Environment.NewLine + "Dark: " + ret[1].ToString() + ", AD: " + ret[2].ToString();

				}
				else
				{
					Message += Environment.NewLine + "Colorimetry zero failed!";
				}
			}
			else
			{
				Message += Environment.NewLine + "Colorimetry zero failed!";
			}
		}

		/// <summary>
		/// Measures with the current method. Words 1 and 2 are the dark and AD counts, and words
		/// 3-4 and 5-6 each hold a Single. ModbusUtility.GetSingle takes the high-order word first,
		/// so the later register of each pair is the high half.
		/// </summary>
		public async Task ColorMeasureCurMethod()
		{
			ushort[] ret = await _sfcMaster.ColoremetryReadCurMethod();
			if (ret != null)
			{
				if (ret[0] == 0)
				{
					Message += Environment.NewLine + "Colorimetry measure success!";
					Message += Environment.NewLine + "Dark: " + ret[1].ToString() + ", AD: " + ret[2].ToString();
					Single ab, val;
					ab = ModbusUtility.GetSingle(ret[4], ret[3]);
					val = ModbusUtility.GetSingle(ret[6], ret[5]);
					Message += Environment.NewLine + "abs: " + ab.ToString() + ", Value: " + val.ToString();
				}
				else
				{
					Message += Environment.NewLine + "Colorimetry measure failed!";
				}
			}
			else
			{
				Message += Environment.NewLine + "Colorimetry measure failed!";
			}
		}

		/// <summary>
		/// Runs blank calibration. Status word 0 means success, and words 1-2 carry the resulting
		/// DP2 as a Single, with the high half in word 2.
		/// </summary>
		public async Task ColorCalBlank()
		{
			ushort[] ret = await _sfcMaster.ColorCalBlack();
			if (ret != null)
			{
				if (ret[0] == 0)
				{
					float DP2;
					Message += Environment.NewLine + "Colorimetry calibrate blank success!";
					DP2 = global::Modbus.Utility.ModbusUtility.GetSingle(ret[2], ret[1]);
					Message += Environment.NewLine + "DP2: " + DP2.ToString();
				}
				else
				{
					Message += Environment.NewLine + "Colorimetry calibrate blank failed!";
				}
			}
			else
			{
				Message += Environment.NewLine + "Colorimetry calibrate blank failed!";
			}
		}

		public async Task ColorSetSample()
		{
			if (await _sfcMaster.ColorCalSetSample(ColorCalSampleValue))
			{
				Message += Environment.NewLine + "Colorimetry set sample value success!";
			}
			else
			{
				Message += Environment.NewLine + "Colorimetry set sample value failed!";
			}
		}

		/// <summary>
		/// Runs slope calibration and reports DP1 from words 1-2, laid out like DP2 in
		/// ColorCalBlank. ColorSetSample is the separate command that sends ColorCalSampleValue.
		/// </summary>
		public async Task ColorCalSlope()
		{
			ushort[] ret = await _sfcMaster.ColorCalSlope();
			if (ret != null)
			{
				if (ret[0] == 0)
				{
					float DP1;
					Message += Environment.NewLine + "Colorimetry calibrate slope success!";
					DP1 = global::Modbus.Utility.ModbusUtility.GetSingle(ret[2], ret[1]);
					Message += Environment.NewLine + "DP1: " + DP1.ToString();
				}
				else
				{
					Message += Environment.NewLine + "Colorimetry calibrate slope failed!";
				}
			}
			else
			{
				Message += Environment.NewLine + "Colorimetry calibrate slope failed!";
			}
		}

		/// <summary>
		/// Restores the default calibration and shows both factors: DP1 from words 1-2 and DP2 from
		/// words 3-4, each with the later word as the high half.
		/// </summary>
		public async Task ColorCalResumeDefault()
		{
			ushort[] ret = await _sfcMaster.ColorCalResumeDefault();
			if (ret != null)
			{
				if (ret[0] == 0)
				{
					float DP1, DP2;
					Message += Environment.NewLine + "Colorimetry resume default success!";
					DP1 = global::Modbus.Utility.ModbusUtility.GetSingle(ret[2], ret[1]);
					Message += Environment.NewLine + "DP1: " + DP1.ToString();
					DP2 = global::Modbus.Utility.ModbusUtility.GetSingle(ret[4], ret[3]);
					Message += Environment.NewLine + "DP2: " + DP2.ToString();
				}
				else
				{
					Message += Environment.NewLine + "Colorimetry resume default failed!";
				}
			}
			else
			{
				Message += Environment.NewLine + "Colorimetry resume default failed!";
			}
		}

		/// <summary>
		/// Reserved floats from the old turbidity block, kept so SetTurbidityParameters can send
		/// them back unchanged. GetTurbidityParameters copies exactly four of them.
		/// </summary>
		public float[] TurbidityRsv = new float[4];
		/// <summary>
		/// Readings indexed by [sample, channel, value]. Sample 0-2 follows the "DI", "50 NTU",
		/// "200 NTU" order used in TurbidityReadSample. Channel 0 is low and 1 is high, and the
		/// value slots hold dark, AD and LED current.
		/// </summary>
		public UInt16[,,] TurbiditySampleReg = new UInt16[3, 2, 3];
		/// <summary>
		/// Reads the old-style turbidity block into the bound properties. SetTurbidityParameters
		/// sends the same set of fields back, so a read followed by a write changes only what was
		/// edited in between.
		/// </summary>
		public async Task<Boolean> GetTurbidityParameters()
		{
			if (_sfcMaster == null)
			{
				return false;
			}
			SP910TurbidityParameter Ret = await _sfcMaster.GetTurbiditygParameters();
			if (Ret == null)
			{
				Message += Environment.NewLine + "Read turbidity parameter1 failed!";
				return false;
			}
			Message += Environment.NewLine + "Read turbidity parameter success!";
			this.TurbiditySlopeLow = Ret.SlopeLow;
			this.TurbidityOffsetLow = Ret.OffsetLow;
			this.TurbiditySlopeHigh = Ret.SlopeHigh;
			this.TurbidityOffsetHigh = Ret.OffsetHigh;
			this.TurbidityMin = Ret.Min;
			this.TurbidityMax = Ret.Max;
			this.TurbidityChangeLimit = Ret.ChangeLimit;
			this.TurbidityLedNumLow = Ret.LedNumLow;
			this.TurbidityPdNumLow = Ret.PdNumLow;
			this.TurbidityLedCurrentLow = Ret.LedCurrentLow;
			this.TurbidityLedNumHigh = Ret.LedNumHigh;
			this.TurbidityPdNumHigh = Ret.PdNumHigh;
			this.TurbidityLedCurrentHigh = Ret.LedCurrentHigh;
			this.TurbidityCalLimitLow = Ret.CalLimitLow;
			this.TurbidityCalLimitHigh = Ret.CalLimitHigh;
			this.TurbidityAutoMinLow = Ret.AutoMinLow;
			this.TurbidityAutoMaxLow = Ret.AutoMaxLow;
			this.TurbidityAutoMinHigh = Ret.AutoMinHigh;
			this.TurbidityAutoMaxHigh = Ret.AutoMaxHigh;
			this.TurbidityDiLow = Ret.DiLow;
			this.TurbidityDiHigh = Ret.DiHigh;
			for (int i = 0; i < TurbidityRsv.Length; i++)
			{
				TurbidityRsv[i] = Ret.Rsv[i];
			}
			return true;
		}

		/// <summary>
		/// Builds a fresh parameter object from the properties and TurbidityRsv and sends it in one
		/// request. Unlike the EPA and ISO writers, it has no read-first flag, so it sends whatever
		/// the properties hold at the time.
		/// </summary>
		public async Task<Boolean> SetTurbidityParameters()
		{
			SP910TurbidityParameter Para = new SP910TurbidityParameter();
			Para.SlopeLow = this.TurbiditySlopeLow;
			Para.OffsetLow = this.TurbidityOffsetLow;
			Para.SlopeHigh = this.TurbiditySlopeHigh;
			Para.OffsetHigh = this.TurbidityOffsetHigh;
			Para.Min = this.TurbidityMin;
			Para.Max = this.TurbidityMax;
			Para.ChangeLimit = this.TurbidityChangeLimit;
			Para.LedNumLow = this.TurbidityLedNumLow;
			Para.PdNumLow = this.TurbidityPdNumLow;
			Para.LedCurrentLow = this.TurbidityLedCurrentLow;
			Para.LedNumHigh = this.TurbidityLedNumHigh;
			Para.PdNumHigh = this.TurbidityPdNumHigh;
			Para.LedCurrentHigh = this.TurbidityLedCurrentHigh;
			Para.CalLimitLow = this.TurbidityCalLimitLow;
			Para.CalLimitHigh = this.TurbidityCalLimitHigh;
			Para.AutoMinLow = this.TurbidityAutoMinLow;
			Para.AutoMaxLow = this.TurbidityAutoMaxLow;
			Para.AutoMinHigh = this.TurbidityAutoMinHigh;
			Para.AutoMaxHigh = this.TurbidityAutoMaxHigh;
			Para.DiLow = this.TurbidityDiLow;
			Para.DiHigh = this.TurbidityDiHigh;
			for (int i = 0; i < this.TurbidityRsv.Length; i++)
			{
				Para.Rsv[i] = TurbidityRsv[i];
			}
			Boolean ret = await _sfcMaster.SetTurbidityParameters(Para);
			if (ret == true)
			{
				Message += Environment.NewLine + "Write turbidity parameter success!";
			}
			else
			{
				Message += Environment.NewLine + "Write turbidity parameter failed!";
			}
			return ret;
		}


		/// <summary>
		/// The selector text is parsed with Int32.Parse, which throws on text that is not a number.
		/// Selection 1 shows reply words 0 and 1 with the low LED current; selection 2 shows words
		/// 2 and 3 with the high current. Any other number prints only the header line on success.
		/// </summary>
		public async Task TurbidityReadAd(string selection)
		{
			int sel = Int32.Parse(selection);
			ushort[] buf = await _sfcMaster.TurbidityReadAd();
			if (buf != null)
			{
				if (sel == 1)
				{
					Message += Environment.NewLine + "Read turbidity Low AD success!";
				}
				else if (sel == 2)
				{
					Message += Environment.NewLine + "Read turbidity High AD success!";
				}
				Message += Environment.NewLine + "dark\tAD\tCurrent";
				if (sel == 1)
				{
					Message += Environment.NewLine + buf[0].ToString() + "\t" + buf[1].ToString() + "\t" + this.TurbidityLedCurrentLow.ToString();
				}
				else if (sel == 2)
				{
					Message += Environment.NewLine + buf[2].ToString() + "\t" + buf[3].ToString() + "\t" + this.TurbidityLedCurrentHigh.ToString();
				}
			}
			else
			{
				if (sel == 1)
				{
					Message += Environment.NewLine + "Read turbidity Low AD failed!";
				}
				else if (sel == 2)
				{
					Message += Environment.NewLine + "Read turbidity High AD failed!";
				}
			}
		}
		/// <summary>
		/// Passes the parsed selector to the device. When the reply text is exactly "Success!", the
		/// turbidity block is re-read so the new LED currents appear. The reply is shown for
		/// selectors 1 and 2; any other selector prints "Unknow error" after the request has
		/// already been sent.
		/// </summary>
		public async Task TurbidityAutoCurrent(string selection)
		{
			int sel = Int32.Parse(selection);
			string ret = await _sfcMaster.TurbidityAutoCurrent(sel);
			if (sel == 1)
			{
				Message += Environment.NewLine + "Turbidity low auto current " + ret;
			}
			else if (sel == 2)
			{
				Message += Environment.NewLine + "Turbidity high auto current " + ret;
			}
			else
			{
				Message += Environment.NewLine + "Unknow error";
			}
			if(ret == "Success!")
			{
				await this.GetTurbidityParameters();
			}
		}

		/// <summary>
		/// Stores one AD reading for the sample named by a new SP910TurbidityControl's
		/// TurbidtyGetSample, then moves TurbiditySampleIndex to the next sample. A name not in the
		/// list falls back to slot 0. For example, "50 NTU" stores into slot 1 and sets the index
		/// to 2, while "200 NTU" stores into slot 2 and wraps the index to 0.
		/// </summary>
		public async Task TurbidityReadSample()
		{
			 // The position of each name here is the first index into TurbiditySampleReg.
			 string[] sample = new string[] { "DI", "50 NTU", "200 NTU" };
			 int index = 0;
			 SP910TurbidityControl Tur = new SP910TurbidityControl();
			 string CurSample = Tur.TurbidtyGetSample();
			 for (int i = 0; i < sample.Length;i++)
			 {
				 if (CurSample == sample[i])
				 {
					 index = i;
					 break;
				 }
			 }

			 ushort[] buf = await _sfcMaster.TurbidityReadAd();
			 if (buf != null)
			 {
				 Message += Environment.NewLine + "Read turbidity sample " + CurSample + " success!";
				 Message += Environment.NewLine + "\tdark\tAD\tCurrent";
				 // The LED currents printed and stored come from the last turbidity parameter
				 // read, not from this reply.
				 Message += Environment.NewLine + "white" + buf[0].ToString() + "\t" + buf[1].ToString() + "\t" + this.TurbidityLedCurrentLow.ToString();
				 Message += Environment.NewLine + "red" + buf[2].ToString() + "\t" + buf[3].ToString() + "\t" + this.TurbidityLedCurrentHigh.ToString();
				 this.TurbiditySampleReg[index, 0, 0] = (UInt16)buf[0];
				 this.TurbiditySampleReg[index, 0, 1] = (UInt16)buf[1];
				 this.TurbiditySampleReg[index, 0, 2] = (UInt16)this.TurbidityLedCurrentLow;
				 this.TurbiditySampleReg[index, 1, 0] = (UInt16)buf[2];
				 this.TurbiditySampleReg[index, 1, 1] = (UInt16)buf[3];
				 this.TurbiditySampleReg[index, 1, 2] = (UInt16)this.TurbidityLedCurrentHigh;
				 // Advances and wraps the slot: 0 goes to 1, 1 to 2, and 2 to 0.
				 index++;
				 if (index >= sample.Length)
				 {
					 index = 0;
				 }
				 this.TurbiditySampleIndex = index;
			 }
			 else
			 {
					 Message += Environment.NewLine + "Read turbidity sample " + CurSample + " failed!";
			 }
		}

		/// <summary>
		/// The reply's first two words form a Single with word 1 as the high half. The value is
		/// only displayed, never stored.
		/// </summary>
		public async Task TurbidityReadValue()
		{
			ushort[] buf = await _sfcMaster.TurbidityReadValue();
			float Value = 0;
			if (buf != null)
			{
				Value = global::Modbus.Utility.ModbusUtility.GetSingle(buf[1], buf[0]);
				Message += Environment.NewLine + "Turbidity value: " + Value.ToString() + " NTU";
			}
			else
			{
				Message += Environment.NewLine + "Read turbidity value failed!";
			}
		}
		/// <summary>
		/// Runs zero calibration. Status word 0 means success, and then words 1 and 2 are the low
		/// and high AD readings, kept in TurbidityCalReading11 and TurbidityCalReading11High. A
		/// null reply is reported as no response.
		/// </summary>
		public async Task TurbidityReadCalZeroValue()
		{
			ushort[] buf = await _sfcMaster.TurbidityCalZero();
			if (buf != null)
			{
				if (buf[0] == 0)
				{
					Message += Environment.NewLine + "Calibrate zero success!";
					Message += Environment.NewLine + "AD Low : " + buf[1].ToString();
					Message += Environment.NewLine + "AD High: " + buf[2].ToString();
					this.TurbidityCalReading11 = (UInt16)buf[1];
					this.TurbidityCalReading11High = (UInt16)buf[2];
				}
				else
				{
					Message += Environment.NewLine + "Calibrate zero failed!";
				}
			}
			else
			{
				Message += Environment.NewLine + "Calibrate zero failed! No response!";
			}
		}
		/// <summary>
		/// TurbiditySetCalSample1 and TurbiditySetCalSample2 send the bound solution values (50 and
		/// 100 unless changed) ahead of the matching calibration reads. The Boolean result is
		/// printed as True or False.
		/// </summary>
		public async Task TurbiditySetCalSample1()
		{
			Boolean ret = await _sfcMaster.TurbiditySetCalSample1(this.TurbidityCalSolutionLow);
			Message += Environment.NewLine + "Set calibrate sample1 " + ret.ToString() + "!";
		}
		
		/// <summary>
		/// On success, word 1 is kept in TurbidityCalReading12 and word 2 in TurbidityCalReading21.
		/// A null reply is reported as a time-out.
		/// </summary>
		public async Task TurbidityReadCalSample1()
		{
			ushort[] buf = await _sfcMaster.TurbidityReadCalSample1();
			if (buf != null)
			{
				if (buf[0] == 0)
				{
					Message += Environment.NewLine + "Calibrate sample1 success!";
					Message += Environment.NewLine + "AD Low : " + buf[1].ToString();
					Message += Environment.NewLine + "AD High: " + buf[2].ToString();
					this.TurbidityCalReading12 = (UInt16)buf[1];
					this.TurbidityCalReading21 = (UInt16)buf[2];
				}
				else
				{
					Message += Environment.NewLine + "Set calibrate sample1 failed!";
				}
			}
			else
			{
				Message += Environment.NewLine + "Set calibrate sample1 failed! Time out.";
			}
		}
		public async Task TurbiditySetCalSample2()
		{
			Boolean ret = await _sfcMaster.TurbiditySetCalSample2(this.TurbidityCalSolutionHigh);
			Message += Environment.NewLine + "Set calibrate sample2 " + ret.ToString() + "!";
		}

		/// <summary>
		/// Only the high channel, word 2, is used for the second sample, and it is kept in
		/// TurbidityCalReading22.
		/// </summary>
		public async Task TurbidityReadCalSample2()
		{
			ushort[] buf = await _sfcMaster.TurbidityReadCalSample2();
			if (buf != null)
			{
				if (buf[0] == 0)
				{
					Message += Environment.NewLine + "Calibrate sample2 success!";
					Message += Environment.NewLine + "AD High: " + buf[2].ToString();
					this.TurbidityCalReading22 = (UInt16)buf[2];
				}
				else
				{
					Message += Environment.NewLine + "Set calibrate sample2 failed!";
				}
			}
			else
			{
				Message += Environment.NewLine + "Set calibrate sample2 failed! Time out.";
			}
		}

		/// <summary>
		/// Set by the first successful GetTurbParametersEPA. SetTurbParametersEPA refuses to write
		/// while it is false, so the EPA block is not written before it has been read once.
		/// </summary>
		public Boolean EPAParaFlag = false;
		/// <summary>
		/// Reads the EPA block into the bound properties. EPARsv is reallocated to the reply's
		/// reserved length so every reserved word is preserved for the next write.
		/// </summary>
		public async Task<Boolean> GetTurbParametersEPA()
		{
			if (_sfcMaster == null)
			{
				return false;
			}
			_SP910TurbidityParameterNew Ret = await _sfcMaster.GetTurbEPAParameters();
			if (Ret == null)
			{
				Message += Environment.NewLine + "Read turbidity parameter EPA failed!";
				return false;
			}
			Message += Environment.NewLine + "Read turbidity parameter EPA success!";

			// The flag is set as soon as a reply arrives, before the fields are copied.
			EPAParaFlag = true;
			this.EPATurbSlopeLow = Ret.SlopeLow;
			this.EPATurbOffsetLow = Ret.OffsetLow;
			this.EPATurbSlopeHigh = Ret.SlopeHigh;
			this.EPATurbOffsetHigh = Ret.OffsetHigh;
			this.EPATurbMin = Ret.Min;
			this.EPATurbMax = Ret.Max;
			this.EPATurbChangeLimit = Ret.ChangeLimit;
			this.EPATurbLedNum = Ret.LedNum;
			this.EPATurbPDCh = Ret.PdNum;
			this.EPATurbLedCurLow = Ret.LedCurrentLow;
			this.EPATurbLedCurHigh = Ret.LedCurrentHigh;
			this.EPATurbAutoMinLow = Ret.AutoMinLow;
			this.EPATurbAutoMaxLow = Ret.AutoMaxLow;
			this.EPATurbAutoMinHigh = Ret.AutoMinHigh;
			this.EPATurbAutoMaxHigh = Ret.AutoMaxHigh;
			this.EPATurbCalLimitLow = Ret.CalLimitLow;
			this.EPATurbCalLimitHigh = Ret.CalLimitHigh;
			this.EPADarkADLow = Ret.DarkLowAD;
			this.EPADarkADHigh = Ret.DarkHighAD;
			this.EPATurbDiAD = Ret.DiAD;
			this.EPATurbSolution1ADLow = Ret.Solution1ADLow;
			this.EPATurbSolution1ADHigh = Ret.Solution1ADHigh;
			this.EPATurbSolution2ADHigh = Ret.Solution2ADHigh;
			EPARsv = new UInt16[Ret.Rsv.Length];
			for (int i = 0; i < EPARsv.Length; i++)
			{
				EPARsv[i] = Ret.Rsv[i];
			}
			return true;
		}

		/// <summary>
		/// Assembles the block from the properties and EPARsv and sends it in one request. Reserved
		/// words are copied up to the shorter of the two arrays, so after a size mismatch the extra
		/// words of the new object are left unfilled by this loop.
		/// </summary>
		public async Task<Boolean> SetTurbParametersEPA()
		{
			if (this.EPAParaFlag == false)
			{
				Message += Environment.NewLine + "Pleas read first!";
				return false;
			}
			_SP910TurbidityParameterNew Param = new _SP910TurbidityParameterNew();
			Param.SlopeLow = this.EPATurbSlopeLow;
			Param.OffsetLow = this.EPATurbOffsetLow;
			Param.SlopeHigh = this.EPATurbSlopeHigh;
			Param.OffsetHigh = this.EPATurbOffsetHigh;
			Param.Min = this.EPATurbMin;
			Param.Max = this.EPATurbMax;
			Param.ChangeLimit = this.EPATurbChangeLimit;
			Param.LedNum = this.EPATurbLedNum;
			Param.PdNum = this.EPATurbPDCh;
			Param.LedCurrentLow = this.EPATurbLedCurLow;
			Param.LedCurrentHigh = this.EPATurbLedCurHigh;
			Param.AutoMinLow = this.EPATurbAutoMinLow;
			Param.AutoMaxLow = this.EPATurbAutoMaxLow;
			Param.AutoMinHigh = this.EPATurbAutoMinHigh;
			Param.AutoMaxHigh = this.EPATurbAutoMaxHigh;
			Param.CalLimitLow = this.EPATurbCalLimitLow;
			Param.CalLimitHigh = this.EPATurbCalLimitHigh;
			Param.DarkLowAD = this.EPADarkADLow;
			Param.DarkHighAD = this.EPADarkADHigh;
			Param.DiAD = this.EPATurbDiAD;
			Param.Solution1ADLow = this.EPATurbSolution1ADLow;
			Param.Solution1ADHigh = this.EPATurbSolution1ADHigh;
			Param.Solution2ADHigh = this.EPATurbSolution2ADHigh;
			for (int i = 0; i < Param.Rsv.Length && i < EPARsv.Length; i++)
			{
				Param.Rsv[i] = EPARsv[i];
			}

			Boolean ret = await _sfcMaster.SetTurbEPAParameters(Param);
			if (ret == true)
			{
				Message += Environment.NewLine + "Write turbidity parameter EPA success!";
			}
			else
			{
				Message += Environment.NewLine + "Write turbidity parameter EPA failed!";
			}
			return ret;
		}

		/// <summary>
		/// Starts as eight zero words and is replaced on every successful EPA read.
		/// </summary>
		public UInt16[] EPARsv = new UInt16[8];

		public Boolean ISOParaFlag = false;

		/// <summary>
		/// Works like GetTurbParametersEPA for the ISO block: it sets ISOParaFlag and reallocates
		/// ISORsv to the reply's reserved length.
		/// </summary>
		public async Task<Boolean> GetTurbParametersISO()
		{
			if (_sfcMaster == null)
			{
				return false;
			}
			_SP910TurbidityParameterNew Ret = await _sfcMaster.GetTurbISOParameters();
			if (Ret == null)
			{
				Message += Environment.NewLine + "Read turbidity parameter ISO failed!";
				return false;
			}
			Message += Environment.NewLine + "Read turbidity parameter ISO success!";

			ISOParaFlag = true;
			this.ISOTurbSlopeLow = Ret.SlopeLow;
			this.ISOTurbOffsetLow = Ret.OffsetLow;
			this.ISOTurbSlopeHigh = Ret.SlopeHigh;
			this.ISOTurbOffsetHigh = Ret.OffsetHigh;
			this.ISOTurbMin = Ret.Min;
			this.ISOTurbMax = Ret.Max;
			this.ISOTurbChangeLimit = Ret.ChangeLimit;
			this.ISOTurbLedNum =Ret.LedNum;
			this.ISOTurbPDCh = Ret.PdNum;
			this.ISOTurbLedCurLow = Ret.LedCurrentLow;
			this.ISOTurbLedCurHigh = Ret.LedCurrentHigh;
			this.ISOTurbAutoMinLow = Ret.AutoMinLow;
			this.ISOTurbAutoMaxLow = Ret.AutoMaxLow;
			this.ISOTurbAutoMinHigh = Ret.AutoMinHigh;
			this.ISOTurbAutoMaxHigh = Ret.AutoMaxHigh;
			this.ISOTurbCalLimitLow = Ret.CalLimitLow;
			this.ISOTurbCalLimitHigh = Ret.CalLimitHigh;
			this.ISODarkADLow = Ret.DarkLowAD;
			this.ISODarkADHigh = Ret.DarkHighAD;
			this.ISOTurbDiAD = Ret.DiAD;
			this.ISOTurbSolution1ADLow = Ret.Solution1ADLow;
			this.ISOTurbSolution1ADHigh = Ret.Solution1ADHigh;
			this.ISOTurbSolution2ADHigh = Ret.Solution2ADHigh;
			// The reserved array is reallocated to the reply's length on every read.
			ISORsv = new UInt16[Ret.Rsv.Length];
			for (int i = 0; i < Ret.Rsv.Length; i++)
			{
				ISORsv[i] = Ret.Rsv[i];
			}
			return true;
		}

		/// <summary>
		/// Works like SetTurbParametersEPA for the ISO block. It is gated by ISOParaFlag and copies
		/// reserved words up to the shorter array.
		/// </summary>
		public async Task<Boolean> SetTurbParametersISO()
		{
			if (this.ISOParaFlag == false)
			{
				Message += Environment.NewLine + "Please read first!";
				return false;
			}
			_SP910TurbidityParameterNew Param = new _SP910TurbidityParameterNew();
			Param.SlopeLow = this.ISOTurbSlopeLow;
			Param.OffsetLow = this.ISOTurbOffsetLow;
			Param.SlopeHigh = this.ISOTurbSlopeHigh;
			Param.OffsetHigh = this.ISOTurbOffsetHigh;
			Param.Min = this.ISOTurbMin;
			Param.Max = this.ISOTurbMax;
			Param.ChangeLimit = this.ISOTurbChangeLimit;
			Param.LedNum = this.ISOTurbLedNum;
			Param.PdNum = this.ISOTurbPDCh;
			Param.LedCurrentLow = this.ISOTurbLedCurLow;
			Param.LedCurrentHigh = this.ISOTurbLedCurHigh;
			Param.AutoMinLow = this.ISOTurbAutoMinLow;
			Param.AutoMaxLow = this.ISOTurbAutoMaxLow;
			Param.AutoMinHigh = this.ISOTurbAutoMinHigh;
			Param.AutoMaxHigh = this.ISOTurbAutoMaxHigh;
			Param.CalLimitLow = this.ISOTurbCalLimitLow;
			Param.CalLimitHigh = this.ISOTurbCalLimitHigh;
			Param.DarkLowAD = this.ISODarkADLow;
			Param.DarkHighAD = this.ISODarkADHigh;
			Param.DiAD = this.ISOTurbDiAD;
			Param.Solution1ADLow = this.ISOTurbSolution1ADLow;
			Param.Solution1ADHigh = this.ISOTurbSolution1ADHigh;
			Param.Solution2ADHigh = this.ISOTurbSolution2ADHigh;
			for (int i = 0; i < Param.Rsv.Length && i < ISORsv.Length; i++)
			{
				Param.Rsv[i] = ISORsv[i];
			}
			Boolean ret = await _sfcMaster.SetTurbISOParameters(Param);
			if (ret == false)
			{
				Message += Environment.NewLine + "Write turbidity parameter ISO failed!";
			}
			else
			{
				Message += Environment.NewLine + "Write turbidity parameter ISO succes!";
			}
			return ret;
		}

		public UInt16[] ISORsv = new UInt16[8];

		/// <summary>
		/// Selectors 1 and 2 run low and high auto current for EPA; 3 and 4 do the same for ISO. On
		/// the reply "Success!", the matching block is re-read so the new values appear. The
		/// selector is parsed with Int32.Parse and cast to ushort, and the request is sent before
		/// the selector's range is looked at.
		/// </summary>
		public async Task NewTurbAutoCurrent(string selection)
		{
			Boolean ret;
			int sel = Int32.Parse(selection);
			string Str = await _sfcMaster.NewTurbAutoCurrent((ushort)sel);
			if (sel == 1)
			{
				Message += Environment.NewLine + "Turbidity EPA low auto current " + Str;
			}
			else if (sel == 2)
			{
				Message += Environment.NewLine + "Turbidity EPA high auto current " + Str;
			}
			else if (sel == 3)
			{
				Message += Environment.NewLine + "Turbidity ISO low auto current " + Str;
			}
			else if (sel == 4)
			{
				Message += Environment.NewLine + "Turbidity ISO high auto current " + Str;
			}
			else
			{
				Message += Environment.NewLine + "Unknow error";
			}
			if (Str == "Success!")
			{
				if(sel == 1 || sel == 2)
				{
					ret = await GetTurbParametersEPA();
				}
				else if(sel == 3 || sel == 4)
				{
					ret = await GetTurbParametersISO();
				}
			}
		}
		/// <summary>
		/// One request returns four AD words, printed in the order EPA low, EPA high, ISO low, ISO
		/// high. Returns false when the master is missing or the reply is null.
		/// </summary>
		public async Task<Boolean> NewTurbReadAd(string selection)
		{
			if (_sfcMaster == null)
			{
				return false;
			}
			ushort[] ret = await _sfcMaster.NewTurbReadAd();
			if(ret == null)
			{
				Message += Environment.NewLine + "Turbidity read ad failed!";
				return false;
			}
			Message += Environment.NewLine + "Turbidity read ad success!";
			Message += Environment.NewLine + "EPA Low : " + ret[0].ToString();
			Message += Environment.NewLine + "EPA High: " + ret[1].ToString();
			Message += Environment.NewLine + "ISO Low : " + ret[2].ToString();
			Message += Environment.NewLine + "ISO High: " + ret[3].ToString();
			return true;
		}

		/// <summary>
		/// Running log shown to the user. Every method appends with Environment.NewLine, so the
		/// text only grows.
		/// </summary>
		private string  _Message;
		public string Message
		{
			get
			{
				return _Message;
			}
			set
			{
				// String.Equals treats two nulls as equal, so setting the same text again, null
				// included, raises no notification.
				if (String.Equals(_Message, value))
				{
					return;
				}

				_Message = value;

				RaisePropertyChanged(() => Message);
			}
		}

		/// <summary>
		/// Every command property follows the same pattern: the constructor assigns it once, and
		/// the setter notifies only when a different instance is set.
		/// </summary>
		private ReactiveCommand rebootBTLECommand;
		public ReactiveCommand RebootBTLECommand
		{
			get { return rebootBTLECommand; }
			set
			{
				if (Object.Equals(rebootBTLECommand, value))
				{
					return;
				}

				rebootBTLECommand = value;
				RaisePropertyChanged(() => RebootBTLECommand);
			}
		}

		private string _WorkStatus;
		public string WorkStatus
		{
			get
			{
				return _WorkStatus;
			}
			set
			{
				if (String.Equals(_WorkStatus, value))
				{
					return;
				}

				_WorkStatus= value;

				RaisePropertyChanged(() => WorkStatus);
			}
		}

		private ReactiveCommand setWorkStatusCommand;
		public ReactiveCommand SetWorkStatusCommand
		{
			get { return setWorkStatusCommand; }
			set
			{
				if (Object.Equals(setWorkStatusCommand, value))
				{
					return;
				}

				setWorkStatusCommand = value;
				RaisePropertyChanged(() => SetWorkStatusCommand);
			}
		}

		private ReactiveCommand getWorkStatusCommand;
		public ReactiveCommand GetWorkStatusCommand
		{
			get { return getWorkStatusCommand; }
			set
			{
				if (Object.Equals(getWorkStatusCommand, value))
				{
					return;
				}

				getWorkStatusCommand = value;
				RaisePropertyChanged(() => GetWorkStatusCommand);
			}
		}

		private ReactiveCommand setChinaParaCommand;
		public ReactiveCommand SetChinaParaCommand
		{
			get { return setChinaParaCommand; }
			set
			{
				if (Object.Equals(setChinaParaCommand, value))
				{
					return;
				}

				setChinaParaCommand = value;
				RaisePropertyChanged(() => SetChinaParaCommand);
			}
		}

		private ReactiveCommand setForeignParaCommand;
		public ReactiveCommand SetForeignParaCommand
		{
			get { return setForeignParaCommand; }
			set
			{
				if (Object.Equals(setForeignParaCommand, value))
				{
					return;
				}

				setForeignParaCommand = value;
				RaisePropertyChanged(() => SetForeignParaCommand);
			}
		}

		private ReactiveCommand sysSetPNCommand;
		public ReactiveCommand SysSetPNCommand
		{
			get { return sysSetPNCommand; }
			set
			{
				if (Object.Equals(sysSetPNCommand, value))
				{
					return;
				}

				sysSetPNCommand = value;
				RaisePropertyChanged(() => SysSetPNCommand);
			}
		}

		private ReactiveCommand sysSetPNSP800Command;
		public ReactiveCommand SysSetPNSP800Command
		{
			get { return sysSetPNSP800Command; }
			set
			{
				if (Object.Equals(sysSetPNSP800Command, value))
				{
					return;
				}

				sysSetPNSP800Command = value;
				RaisePropertyChanged(() => SysSetPNSP800Command);
			}
		}
		private ReactiveCommand sysSetPNSP1900Command;
		public ReactiveCommand SysSetPNSP1900Command
		{
			get { return sysSetPNSP1900Command; }
			set
			{
				if (Object.Equals(sysSetPNSP1900Command, value))
				{
					return;
				}

				sysSetPNSP1900Command = value;
				RaisePropertyChanged(() => SysSetPNSP1900Command);
			}
		}

		private ReactiveCommand sysSetSerialCommand;
		public ReactiveCommand SysSetSerialCommand
		{
			get { return sysSetSerialCommand; }
			set
			{
				if (Object.Equals(sysSetSerialCommand, value))
				{
					return;
				}

				sysSetSerialCommand = value;
				RaisePropertyChanged(() => SysSetSerialCommand);
			}
		}

		private ReactiveCommand sysSetHardVersionCommand;
		public ReactiveCommand SysSetHardVersionCommand
		{
			get { return sysSetHardVersionCommand; }
			set
			{
				if (Object.Equals(sysSetHardVersionCommand, value))
				{
					return;
				}

				sysSetHardVersionCommand = value;
				RaisePropertyChanged(() => SysSetHardVersionCommand);
			}
		}
		private ReactiveCommand sysSetDeviceNameCommand;
		public ReactiveCommand SysSetDeviceNameCommand
		{
			get { return sysSetDeviceNameCommand; }
			set
			{
				if (Object.Equals(sysSetDeviceNameCommand, value))
				{
					return;
				}

				sysSetDeviceNameCommand = value;
				RaisePropertyChanged(() => SysSetDeviceNameCommand);
			}
		}
		private ReactiveCommand sysSetBrareliaFlagCommand;
		public ReactiveCommand SysSetBrareliaFlagCommand
		{
			get { return sysSetBrareliaFlagCommand; }
			set
			{
				if (Object.Equals(sysSetBrareliaFlagCommand, value))
				{
					return;
				}

				sysSetBrareliaFlagCommand = value;
				RaisePropertyChanged(() => SysSetBrareliaFlagCommand);
			}
		}
		private ReactiveCommand sysSetScreenOffTimeCommand;
		public ReactiveCommand SysSetScreenOffTimeCommand
		{
			get { return sysSetScreenOffTimeCommand; }
			set
			{
				if (Object.Equals(sysSetScreenOffTimeCommand, value))
				{
					return;
				}

				sysSetScreenOffTimeCommand = value;
				RaisePropertyChanged(() => SysSetScreenOffTimeCommand);
			}
		}
		private ReactiveCommand sysSetPowerOffTimeCommand;
		public ReactiveCommand SysSetPowerOffTimeCommand
		{
			get { return sysSetPowerOffTimeCommand; }
			set
			{
				if (Object.Equals(sysSetPowerOffTimeCommand, value))
				{
					return;
				}

				sysSetPowerOffTimeCommand = value;
				RaisePropertyChanged(() => SysSetPowerOffTimeCommand);
			}
		}

		private ReactiveCommand sysReadCommand;
		public ReactiveCommand SysReadCommand
		{
			get { return sysReadCommand; }
			set
			{
				if (Object.Equals(sysReadCommand, value))
				{
					return;
				}

				sysReadCommand = value;
				RaisePropertyChanged(() => SysReadCommand);
			}
		}
		private ReactiveCommand sysFactoryDefaultCommand;
		public ReactiveCommand SysFactoryDefaultCommand
		{
			get { return sysFactoryDefaultCommand; }
			set
			{
				if (Object.Equals(sysFactoryDefaultCommand, value))
				{
					return;
				}

				sysFactoryDefaultCommand = value;
				RaisePropertyChanged(() => SysFactoryDefaultCommand);
			}
		}
		private ReactiveCommand sysSaveAsFactoryParaCommand;
		public ReactiveCommand SysSaveAsFactoryParaCommand
		{
			get { return sysSaveAsFactoryParaCommand; }
			set
			{
				if (Object.Equals(sysSaveAsFactoryParaCommand, value))
				{
					return;
				}

				sysSaveAsFactoryParaCommand = value;
				RaisePropertyChanged(() => SysSaveAsFactoryParaCommand);
			}
		}

		private ReactiveCommand sysEnableTurbCommand;
		public ReactiveCommand SysEnableTurbCommand
		{
			get { return sysEnableTurbCommand; }
			set
			{
				if (Object.Equals(sysEnableTurbCommand, value))
				{
					return;
				}

				sysEnableTurbCommand = value;
				RaisePropertyChanged(() => SysEnableTurbCommand);
			}
		}
		private ReactiveCommand sysDisableTurbCommand;
		public ReactiveCommand SysDisableTurbCommand
		{
			get { return sysDisableTurbCommand; }
			set
			{
				if (Object.Equals(sysDisableTurbCommand, value))
				{
					return;
				}

				sysDisableTurbCommand = value;
				RaisePropertyChanged(() => SysDisableTurbCommand);
			}
		}
		private ReactiveCommand sysEnableColorCommand;
		public ReactiveCommand SysEnableColorCommand
		{
			get { return sysEnableColorCommand; }
			set
			{
				if (Object.Equals(sysEnableColorCommand, value))
				{
					return;
				}

				sysEnableColorCommand = value;
				RaisePropertyChanged(() => SysEnableColorCommand);
			}
		}
		private ReactiveCommand sysDisableColorCommand;
		public ReactiveCommand SysDisableColorCommand
		{
			get { return sysDisableColorCommand; }
			set
			{
				if (Object.Equals(sysDisableColorCommand, value))
				{
					return;
				}

				sysDisableColorCommand = value;
				RaisePropertyChanged(() => SysDisableColorCommand);
			}
		}
		
		/// <summary>
		/// These are the two low-byte values of SysRsv[4] that GetSystemParameters and
		/// ChangeTurbType recognise. Any other byte shows the old layout and toggles to
		/// TurbType_EPA_ISO.
		/// </summary>
		public const byte TurbType_EPA_ISO = 0xA5;
		public const byte TurbType_OLD = 0x00;
		

		private ReactiveCommand sysSetDeviceTypeCommand;
		public ReactiveCommand SysSetDeviceTypeCommand
		{
			get
			{
				return sysSetDeviceTypeCommand;
			}
			set
			{
				if (Object.Equals(sysSetDeviceTypeCommand, value))
				{
					return;
				}
				sysSetDeviceTypeCommand = value;
				RaisePropertyChanged(() => SysSetDeviceTypeCommand);
			}
		}

		private ReactiveCommand _SysChangeTurbTypeCommand;
		public ReactiveCommand SysChangeTurbTypeCommand
		{
			get
			{
				return _SysChangeTurbTypeCommand;
			}
			set
			{
				if (Object.Equals(_SysChangeTurbTypeCommand, value))
				{
					return;
				}
				_SysChangeTurbTypeCommand = value;
				RaisePropertyChanged(() => SysChangeTurbTypeCommand);
			}
		}
		/// <summary>
		/// Holds the low byte of SysRsv[4] after each system parameter read. ChangeTurbType changes
		/// it locally before it writes.
		/// </summary>
		private byte _TurbType;
		public byte TurbType
		{
			get
			{
				return _TurbType;
			}
			set
			{
				if (_TurbType == value)
				{
					return;
				}
				_TurbType = value;
				RaisePropertyChanged(() => TurbType);
			}
		}
		/// <summary>
		/// Display text set together with IsOldTurb/IsNewTurb: either "EPA/ISO" or "Old".
		/// </summary>
		private string _sTurbType;
		public string sTurbType
		{
			get
			{
				return _sTurbType;
			}
			set
			{
				if (String.Equals(_sTurbType, value))
				{
					return;
				}

				_sTurbType = value;

				RaisePropertyChanged(() => sTurbType);
			}
		}
		/// <summary>
		/// Plain fields filled by GetSystemParameters; changing them raises no change notification.
		/// </summary>
		public UInt16 SysRunStatus;
		public UInt16 SysCommStatus;
		public UInt16 SysCalibStatus;
		public UInt16 SysConfigStatus;
		/// <summary>
		/// Bound product number. SetPNSP800 and SetPNSP1900 overwrite it with their preset before
		/// writing, and GetSystemParameters overwrites it with the device's value.
		/// </summary>
		private UInt32 _SysProductNumber;
		public UInt32 SysProductNumber
		{
			get
			{
				return _SysProductNumber;
			}
			set
			{
				if (_SysProductNumber == value)
				{
					return;
				}
				_SysProductNumber = value;
				RaisePropertyChanged(() => SysProductNumber);
			}
		}
		private String _SysDeviceName;
		public String SysDeviceName
		{
			get
			{
				return _SysDeviceName;
			}
			set
			{
				if (String.Equals(_SysDeviceName, value))
				{
					return;
				}

				_SysDeviceName = value;

				RaisePropertyChanged(() => SysDeviceName);
			}
		}
		private String _SysSerial;
		public String SysSerial
		{
			get
			{
				return _SysSerial;
			}
			set
			{
				if (String.Equals(_SysSerial, value))
				{
					return;
				}

				_SysSerial = value;

				RaisePropertyChanged(() => SysSerial);
			}
		}

		private String _SysHardVersion;
		public String SysHardVersion
		{
			get
			{
				return _SysHardVersion;
			}
			set
			{
				if (String.Equals(_SysHardVersion, value))
				{
					return;
				}

				_SysHardVersion = value;

				RaisePropertyChanged(() => SysHardVersion);
			}
		}

		private String _SysSoftVersion;
		public String SysSoftVersion
		{
			get
			{
				return _SysSoftVersion;
			}
			set
			{
				if (String.Equals(_SysSoftVersion, value))
				{
					return;
				}

				_SysSoftVersion = value;

				RaisePropertyChanged(() => SysSoftVersion);
			}
		}
		/// <summary>
		/// Copied from the system block. SetSysBrareliaFlag writes the flag to the device but does
		/// not update this field.
		/// </summary>
		public UInt16 SysIsBrarelia;
		private ushort _SysDeviceType;
		public ushort SysDeviceType
		{
			get
			{
				return _SysDeviceType;
			}
			set
			{
				if (_SysDeviceType == value)
				{
					return;
				}
				_SysDeviceType = value;
				RaisePropertyChanged(() => SysDeviceType);
			}
		}
		/// <summary>
		/// Selector index: 0 stands for device type 0 and for any other value read back, and 1
		/// stands for SysDeviceType_PiaoShui.
		/// </summary>
		private int _SysDeviceTypeIndex;
		public int SysDeviceTypeIndex
		{
			get
			{
				return _SysDeviceTypeIndex;
			}
			set
			{
				if (_SysDeviceTypeIndex == value)
				{
					return;
				}
				_SysDeviceTypeIndex = value;
				RaisePropertyChanged(() => SysDeviceTypeIndex);
			}
		}
		private String _SysParaVersion;
		public String SysParaVersion
		{
			get
			{
				return _SysParaVersion;
			}
			set
			{
				if (String.Equals(_SysParaVersion, value))
				{
					return;
				}

				_SysParaVersion = value;

				RaisePropertyChanged(() => SysParaVersion);
			}
		}

		/// <summary>
		/// The device type value that selects index 1, in both SetSysDeviceType and
		/// GetSystemParameters.
		/// </summary>
		public const ushort SysDeviceType_PiaoShui = 0x1111;

		/// <summary>
		/// Holds one of the two texts set by SysGetTurbModelStatus, or null before the first read.
		/// SetChinaPara and SetForeignPara branch on the exact text.
		/// </summary>
		private String _TurbModeStatus;
		public String TurbModeStatus
		{
			get
			{
				return _TurbModeStatus;
			}
			set
			{
				if (String.Equals(_TurbModeStatus, value))
				{
					return;
				}

				_TurbModeStatus = value;

				RaisePropertyChanged(() => TurbModeStatus);
			}
		}

		/// <summary>
		/// Holds one of the two texts set by SysGetColorModelStatus, or null before the first read.
		/// </summary>
		private String _ColorModeStatus;
		public String ColorModeStatus
		{
			get
			{
				return _ColorModeStatus;
			}
			set
			{
				if (String.Equals(_ColorModeStatus, value))
				{
					return;
				}

				_ColorModeStatus = value;

				RaisePropertyChanged(() => ColorModeStatus);
			}
		}

		private UInt16 _SysScreenOffTime;
		public UInt16 SysScreenOffTime
		{
			get
			{
				return _SysScreenOffTime;
			}
			set
			{
				if (_SysScreenOffTime == value)
				{
					return;
				}

				_SysScreenOffTime = value;

				RaisePropertyChanged(() => SysScreenOffTime);
			}
		}
		private UInt16 _SysPowerOffTime;
		public UInt16 SysPowerOffTime
		{
			get
			{
				return _SysPowerOffTime;
			}
			set
			{
				if (_SysPowerOffTime == value)
				{
					return;
				}

				_SysPowerOffTime = value;

				RaisePropertyChanged(() => SysPowerOffTime);
			}
		}
		/// <summary>
		/// Editable combined list of single-group and group-4 methods. Its order must match
		/// ColorimetryPara, because SetColorDefaultMethod indexes both by position.
		/// </summary>
		private ReactiveList<Sp910ColorMethod> colorimetryDefaultMethodList;
		public ReactiveList<Sp910ColorMethod> ColorimetryDefaultMethodList
		{
			get
			{
				return colorimetryDefaultMethodList;
			}
			set
			{
				if (Object.Equals(colorimetryDefaultMethodList, value))
				{
					return;
				}
				colorimetryDefaultMethodList = value;
				RaisePropertyChanged(() => ColorimetryDefaultMethodList);
			}
		}
		private ReactiveList<Sp910ColorLed> colorimetryLedList;
		public ReactiveList<Sp910ColorLed> ColorimetryLedList
		{
			get
			{
				return colorimetryLedList;
			}
			set
			{
				if (Object.Equals(colorimetryLedList, value))
				{
					return;
				}
				colorimetryLedList = value;
				RaisePropertyChanged(() => ColorimetryLedList);
			}
		}

		private ReactiveCommand readDefaultMethodCommad;
		public ReactiveCommand ReadDefaultMethodCommad
		{
			get { return readDefaultMethodCommad; }
			set
			{
				if (Object.Equals(readDefaultMethodCommad, value))
				{
					return;
				}
				readDefaultMethodCommad = value;
				RaisePropertyChanged(() => ReadDefaultMethodCommad);
			}
		}

		private ReactiveCommand writeDefaultMethodCommad;
		public ReactiveCommand WriteDefaultMethodCommad
		{
			get { return writeDefaultMethodCommad; }
			set
			{
				if (Object.Equals(writeDefaultMethodCommad, value))
				{
					return;
				}
				writeDefaultMethodCommad = value;
				RaisePropertyChanged(() => WriteDefaultMethodCommad);
			}
		}

		private ReactiveCommand enableDefaultMethodCommad;
		public ReactiveCommand EnableDefaultMethodCommad
		{
			get { return enableDefaultMethodCommad; }
			set
			{
				if (Object.Equals(enableDefaultMethodCommad, value))
				{
					return;
				}
				enableDefaultMethodCommad = value;
				RaisePropertyChanged(() => EnableDefaultMethodCommad);
			}
		}

		private ReactiveCommand readColorLedCommad;
		public ReactiveCommand ReadColorLedCommad
		{
			get { return readColorLedCommad; }
			set
			{
				if (Object.Equals(readColorLedCommad, value))
				{
					return;
				}
				readColorLedCommad = value;
				RaisePropertyChanged(() => ReadColorLedCommad);
			}
		}
		/// <summary>
		/// The LED info block from the last good GetColorimetryLedInfo. SetColorimetryLedInfo edits
		/// it in place and sends it, and ColorReadAD reads currents from it. Before any read it is
		/// a new, unfilled instance.
		/// </summary>
		public SP910ColorimetryLedInfo ColorLedInfo = new SP910ColorimetryLedInfo();

		private ReactiveCommand writeColorLedCommand;
		public ReactiveCommand WriteColorLedCommand
		{
			get { return writeColorLedCommand; }
			set
			{
				if (Object.Equals(writeColorLedCommand, value))
				{
					return;
				}
				writeColorLedCommand = value;
				RaisePropertyChanged(() => WriteColorLedCommand);
			}
		}

		private ReactiveCommand colorSetCurMethodCommand;
		public ReactiveCommand ColorSetCurMethodCommand
		{
			get { return colorSetCurMethodCommand; }
			set
			{
				if (Object.Equals(colorSetCurMethodCommand, value))
				{
					return;
				}
				colorSetCurMethodCommand = value;
				RaisePropertyChanged(() => ColorSetCurMethodCommand);
			}
		}

		private ReactiveCommand colorZeroCurMethodCommand;
		public ReactiveCommand ColorZeroCurMethodCommand
		{
			get { return colorZeroCurMethodCommand; }
			set
			{
				if (Object.Equals(colorZeroCurMethodCommand, value))
				{
					return;
				}
				colorZeroCurMethodCommand = value;
				RaisePropertyChanged(() => ColorZeroCurMethodCommand);
			}
		}
		private ReactiveCommand colorMeasureCurMethodCommand;
		public ReactiveCommand ColorMeasureCurMethodCommand
		{
			get { return colorMeasureCurMethodCommand; }
			set
			{
				if (Object.Equals(colorMeasureCurMethodCommand, value))
				{
					return;
				}
				colorMeasureCurMethodCommand = value;
				RaisePropertyChanged(() => ColorMeasureCurMethodCommand);
			}
		}
		private ReactiveCommand colorCalBlankCommand;
		public ReactiveCommand ColorCalBlankCommand
		{
			get { return colorCalBlankCommand; }
			set
			{
				if (Object.Equals(colorCalBlankCommand, value))
				{
					return;
				}
				colorCalBlankCommand = value;
				RaisePropertyChanged(() => ColorCalBlankCommand);
			}
		}
		private ReactiveCommand colorSetSampleValueCommand;
		public ReactiveCommand ColorSetSampleValueCommand
		{
			get { return colorSetSampleValueCommand; }
			set
			{
				if (Object.Equals(colorSetSampleValueCommand, value))
				{
					return;
				}
				colorSetSampleValueCommand = value;
				RaisePropertyChanged(() => ColorSetSampleValueCommand);
			}
		}
		private ReactiveCommand colorCalSlopeCommand;
		public ReactiveCommand ColorCalSlopeCommand
		{
			get { return colorCalSlopeCommand; }
			set
			{
				if (Object.Equals(colorCalSlopeCommand, value))
				{
					return;
				}
				colorCalSlopeCommand = value;
				RaisePropertyChanged(() => ColorCalSlopeCommand);
			}
		}
		private ReactiveCommand colorSetDefaultCommand;
		public ReactiveCommand ColorSetDefaultCommand
		{
			get { return colorSetDefaultCommand; }
			set
			{
				if (Object.Equals(colorSetDefaultCommand, value))
				{
					return;
				}
				colorSetDefaultCommand = value;
				RaisePropertyChanged(() => ColorSetDefaultCommand);
			}
		}
		private ReactiveCommand colorAutoCurrentCommand;
		public ReactiveCommand ColorAutoCurrentCommand
		{
			get { return colorAutoCurrentCommand; }
			set
			{
				if (Object.Equals(colorAutoCurrentCommand, value))
				{
					return;
				}
				colorAutoCurrentCommand = value;
				RaisePropertyChanged(() => ColorAutoCurrentCommand);
			}
		}
		private ReactiveCommand colorReadADCommand;
		public ReactiveCommand ColorReadADCommand
		{
			get { return colorReadADCommand; }
			set
			{
				if (Object.Equals(colorReadADCommand, value))
				{
					return;
				}
				colorReadADCommand = value;
				RaisePropertyChanged(() => ColorReadADCommand);
			}
		}
		/// <summary>
		/// The method id that SetColorCurMethod sends to the device.
		/// </summary>
		UInt16 _ColorCurMethodID;
		public UInt16 ColorCurMethodID
		{
			get { return _ColorCurMethodID; }
			set
			{
				if (_ColorCurMethodID == value)
				{
					return;
				}
				_ColorCurMethodID = value;
				RaisePropertyChanged(() => ColorCurMethodID);
			}
		}
		/// <summary>
		/// The sample value that ColorSetSample sends to the device.
		/// </summary>
		float _ColorCalSampleValue;
		public float ColorCalSampleValue
		{
			get { return _ColorCalSampleValue; }
			set
			{
				if (_ColorCalSampleValue == value)
				{
					return;
				}
				_ColorCalSampleValue = value;
				RaisePropertyChanged(() => ColorCalSampleValue);
			}
		}

		/// <summary>
		/// Double-LED list, index-aligned with ColorimetryPara.Color2Method for SetDColorMethod's
		/// position-by-position comparison.
		/// </summary>
		private ReactiveList<Sp910ColorMethod_2LED> colorDoubleMethodList;
		public ReactiveList<Sp910ColorMethod_2LED> ColorDoubleMethodList
		{
			get
			{
				return colorDoubleMethodList;
			}
			set
			{
				if (Object.Equals(colorDoubleMethodList, value))
				{
					return;
				}
				colorDoubleMethodList = value;
				RaisePropertyChanged(() => ColorDoubleMethodList);
			}
		}

		private ReactiveCommand readDColorMethodCommad;
		public ReactiveCommand ReadDColorMethodCommad
		{
			get { return readDColorMethodCommad; }
			set
			{
				if (Object.Equals(readDColorMethodCommad, value))
				{
					return;
				}
				readDColorMethodCommad = value;
				RaisePropertyChanged(() => ReadDColorMethodCommad);
			}
		}

		private ReactiveCommand writeDColorMethodCommad;
		public ReactiveCommand WriteDColorMethodCommad
		{
			get { return writeDColorMethodCommad; }
			set
			{
				if (Object.Equals(writeDColorMethodCommad, value))
				{
					return;
				}
				writeDColorMethodCommad = value;
				RaisePropertyChanged(() => WriteDColorMethodCommad);
			}
		}
		/// <summary>
		/// Three-LED list, index-aligned with ColorimetryPara.ColorTMethod for SetTColorMethod's
		/// position-by-position comparison.
		/// </summary>
		private ReactiveList<Sp910ColorMethod_3LED> colorTMethodList;
		public ReactiveList<Sp910ColorMethod_3LED> ColorTMethodList
		{
			get
			{
				return colorTMethodList;
			}
			set
			{
				if (Object.Equals(colorTMethodList, value))
				{
					return;
				}
				colorTMethodList = value;
				RaisePropertyChanged(() => ColorTMethodList);
			}
		}

		private ReactiveCommand readTColorMethodCommad;
		public ReactiveCommand ReadTColorMethodCommad
		{
			get { return readTColorMethodCommad; }
			set
			{
				if (Object.Equals(readTColorMethodCommad, value))
				{
					return;
				}
				readTColorMethodCommad = value;
				RaisePropertyChanged(() => ReadTColorMethodCommad);
			}
		}

		private ReactiveCommand writeTColorMethodCommad;
		public ReactiveCommand WriteTColorMethodCommad
		{
			get { return writeTColorMethodCommad; }
			set
			{
				if (Object.Equals(writeTColorMethodCommad, value))
				{
					return;
				}
				writeTColorMethodCommad = value;
				RaisePropertyChanged(() => WriteTColorMethodCommad);
			}
		}
		//Turbidity
		private ReactiveCommand turbidityReadCommand;
		public ReactiveCommand TurbidityReadCommand
		{
			get { return turbidityReadCommand; }
			set
			{
				if (Object.Equals(turbidityReadCommand, value))
				{
					return;
				}
				turbidityReadCommand = value;
				RaisePropertyChanged(() => TurbidityReadCommand);
			}
		}
		private ReactiveCommand turbidityWriteCommand;
		public ReactiveCommand TurbidityWriteCommand
		{
			get { return turbidityWriteCommand; }
			set
			{
				if (Object.Equals(turbidityWriteCommand, value))
				{
					return;
				}
				turbidityWriteCommand = value;
				RaisePropertyChanged(() => TurbidityWriteCommand);
			}
		}
		private ReactiveCommand turbidityReadAdCommand;
		public ReactiveCommand TurbidityReadAdCommand
		{
			get { return turbidityReadAdCommand; }
			set
			{
				if (Object.Equals(turbidityReadAdCommand, value))
				{
					return;
				}
				turbidityReadAdCommand = value;
				RaisePropertyChanged(() => TurbidityReadAdCommand);
			}
		}
		private ReactiveCommand turbidityAutoCurrentCommand;
		public ReactiveCommand TurbidityAutoCurrentCommand
		{
			get { return turbidityAutoCurrentCommand; }
			set
			{
				if (Object.Equals(turbidityAutoCurrentCommand, value))
				{
					return;
				}
				turbidityAutoCurrentCommand = value;
				RaisePropertyChanged(() => TurbidityAutoCurrentCommand);
			}
		}

		private ReactiveCommand turbidityReadSampleCommand;
		public ReactiveCommand TurbidityReadSampleCommand
		{
			get { return turbidityReadSampleCommand; }
			set
			{
				if (Object.Equals(turbidityReadSampleCommand, value))
				{
					return;
				}
				turbidityReadSampleCommand = value;
				RaisePropertyChanged(() => TurbidityReadSampleCommand);
			}
		}
		/// <summary>
		/// Slot for the next sample, advanced cyclically 0, 1, 2 by TurbidityReadSample; that
		/// method reads its slot from the sample name, not from this property.
		/// </summary>
		private int _TurbiditySampleIndex;
		public int TurbiditySampleIndex
		{
			get { return _TurbiditySampleIndex; }
			set
			{
				if (_TurbiditySampleIndex == value)
				{
					return;
				}
				_TurbiditySampleIndex = value;
				RaisePropertyChanged(() => TurbiditySampleIndex);
			}
		}
		float _TurbiditySlopeLow;
		public float TurbiditySlopeLow
		{
			get { return _TurbiditySlopeLow; }
			set
			{
				if (_TurbiditySlopeLow == value)
				{
					return;
				}
				_TurbiditySlopeLow = value;
				RaisePropertyChanged(() => TurbiditySlopeLow);
			}
		}
		float _TurbidityOffsetLow;
		public float TurbidityOffsetLow
		{
			get { return _TurbidityOffsetLow; }
			set
			{
				if (_TurbidityOffsetLow == value)
				{
					return;
				}
				_TurbidityOffsetLow = value;
				RaisePropertyChanged(() => TurbidityOffsetLow);
			}
		}
		float _TurbiditySlopeHigh;
		public float TurbiditySlopeHigh
		{
			get { return _TurbiditySlopeHigh; }
			set
			{
				if (_TurbiditySlopeHigh == value)
				{
					return;
				}
				_TurbiditySlopeHigh = value;
				RaisePropertyChanged(() => TurbiditySlopeHigh);
			}
		}
		float _TurbidityOffsetHigh;
		public float TurbidityOffsetHigh
		{
			get { return _TurbidityOffsetHigh; }
			set
			{
				if (_TurbidityOffsetHigh == value)
				{
					return;
				}
				_TurbidityOffsetHigh = value;
				RaisePropertyChanged(() => TurbidityOffsetHigh);
			}
		}
		float _TurbidityMin;
		public float TurbidityMin
		{
			get { return _TurbidityMin; }
			set
			{
				if (_TurbidityMin == value)
				{
					return;
				}
				_TurbidityMin = value;
				RaisePropertyChanged(() => TurbidityMin);
			}
		}
		float _TurbidityMax;
		public float TurbidityMax
		{
			get { return _TurbidityMax; }
			set
			{
				if (_TurbidityMax == value)
				{
					return;
				}
				_TurbidityMax = value;
				RaisePropertyChanged(() => TurbidityMax);
			}
		}
		/// <summary>
		/// A plain field, unlike its neighbours, so edits raise no change notification. It is still
		/// read and written together with the rest of the block.
		/// </summary>
		public float TurbidityChangeLimit;
		byte _TurbidityLedNumLow;
		public byte TurbidityLedNumLow
		{
			get { return _TurbidityLedNumLow; }
			set
			{
				if (_TurbidityLedNumLow == value)
				{
					return;
				}
				_TurbidityLedNumLow = value;
				RaisePropertyChanged(() => TurbidityLedNumLow);
			}
		}
		byte _TurbidityPdNumLow;
		public byte TurbidityPdNumLow
		{
			get { return _TurbidityPdNumLow; }
			set
			{
				if (_TurbidityPdNumLow == value)
				{
					return;
				}
				_TurbidityPdNumLow = value;
				RaisePropertyChanged(() => TurbidityPdNumLow);
			}
		}
		UInt16 _TurbidityLedCurrentLow;
		public UInt16 TurbidityLedCurrentLow
		{
			get { return _TurbidityLedCurrentLow; }
			set
			{
				if (_TurbidityLedCurrentLow == value)
				{
					return;
				}
				_TurbidityLedCurrentLow = value;
				RaisePropertyChanged(() => TurbidityLedCurrentLow);
			}
		}
		byte _TurbidityLedNumHigh;
		public byte TurbidityLedNumHigh
		{
			get { return _TurbidityLedNumHigh; }
			set
			{
				if (_TurbidityLedNumHigh == value)
				{
					return;
				}
				_TurbidityLedNumHigh = value;
				RaisePropertyChanged(() => TurbidityLedNumHigh);
			}
		}
		byte _TurbidityPdNumHigh;
		public byte TurbidityPdNumHigh
		{
			get { return _TurbidityPdNumHigh; }
			set
			{
				if (_TurbidityPdNumHigh == value)
				{
					return;
				}
				_TurbidityPdNumHigh = value;
				RaisePropertyChanged(() => TurbidityPdNumHigh);
			}
		}
		UInt16 _TurbidityLedCurrentHigh;
		public UInt16 TurbidityLedCurrentHigh
		{
			get { return _TurbidityLedCurrentHigh; }
			set
			{
				if (_TurbidityLedCurrentHigh == value)
				{
					return;
				}
				_TurbidityLedCurrentHigh = value;
				RaisePropertyChanged(() => TurbidityLedCurrentHigh);
			}
		}
		UInt16 _TurbidityCalLimitLow;
		public UInt16 TurbidityCalLimitLow
		{
			get { return _TurbidityCalLimitLow; }
			set
			{
				if (_TurbidityCalLimitLow == value)
				{
					return;
				}
				_TurbidityCalLimitLow = value;
				RaisePropertyChanged(() => TurbidityCalLimitLow);
			}
		}
		UInt16 _TurbidityCalLimitHigh;
		public UInt16 TurbidityCalLimitHigh
		{
			get { return _TurbidityCalLimitHigh; }
			set
			{
				if (_TurbidityCalLimitHigh == value)
				{
					return;
				}
				_TurbidityCalLimitHigh = value;
				RaisePropertyChanged(() => TurbidityCalLimitHigh);
			}
		}
		UInt16 _TurbidityAutoMinLow;
		public UInt16 TurbidityAutoMinLow
		{
			get { return _TurbidityAutoMinLow; }
			set
			{
				if (_TurbidityAutoMinLow == value)
				{
					return;
				}
				_TurbidityAutoMinLow = value;
				RaisePropertyChanged(() => TurbidityAutoMinLow);
			}
		}
		UInt16 _TurbidityAutoMaxLow;
		public UInt16 TurbidityAutoMaxLow
		{
			get { return _TurbidityAutoMaxLow; }
			set
			{
				if (_TurbidityAutoMaxLow == value)
				{
					return;
				}
				_TurbidityAutoMaxLow = value;
				RaisePropertyChanged(() => TurbidityAutoMaxLow);
			}
		}
		UInt16 _TurbidityAutoMinHigh;
		public UInt16 TurbidityAutoMinHigh
		{
			get { return _TurbidityAutoMinHigh; }
			set
			{
				if (_TurbidityAutoMinHigh == value)
				{
					return;
				}
				_TurbidityAutoMinHigh = value;
				RaisePropertyChanged(() => TurbidityAutoMinHigh);
			}
		}
		UInt16 _TurbidityAutoMaxHigh;
		public UInt16 TurbidityAutoMaxHigh
		{
			get { return _TurbidityAutoMaxHigh; }
			set
			{
				if (_TurbidityAutoMaxHigh == value)
				{
					return;
				}
				_TurbidityAutoMaxHigh = value;
				RaisePropertyChanged(() => TurbidityAutoMaxHigh);
			}
		}
		UInt16 _TurbidityDiLow;
		public UInt16 TurbidityDiLow
		{
			get { return _TurbidityDiLow; }
			set
			{
				if (_TurbidityDiLow == value)
				{
					return;
				}
				_TurbidityDiLow = value;
				RaisePropertyChanged(() => TurbidityDiLow);
			}
		}
		UInt16 _TurbidityDiHigh;
		public UInt16 TurbidityDiHigh
		{
			get { return _TurbidityDiHigh; }
			set
			{
				if (_TurbidityDiHigh == value)
				{
					return;
				}
				_TurbidityDiHigh = value;
				RaisePropertyChanged(() => TurbidityDiHigh);
			}
		}

		private ReactiveCommand turbidityMeasureCommand;
		public ReactiveCommand TurbidityMeasureCommand
		{
			get { return turbidityMeasureCommand; }
			set
			{
				if (Object.Equals(turbidityMeasureCommand, value))
				{
					return;
				}
				turbidityMeasureCommand = value;
				RaisePropertyChanged(() => TurbidityMeasureCommand);
			}
		}

		private ReactiveCommand turbidityCalZeroCommand;
		public ReactiveCommand TurbidityCalZeroCommand
		{
			get { return turbidityCalZeroCommand; }
			set
			{
				if (Object.Equals(turbidityCalZeroCommand, value))
				{
					return;
				}
				turbidityCalZeroCommand = value;
				RaisePropertyChanged(() => TurbidityCalZeroCommand);
			}
		}

		private ReactiveCommand turbiditySetCalLowSolutionCommand;
		public ReactiveCommand TurbiditySetCalLowSolutionCommand
		{
			get { return turbiditySetCalLowSolutionCommand; }
			set
			{
				if (Object.Equals(turbiditySetCalLowSolutionCommand, value))
				{
					return;
				}
				turbiditySetCalLowSolutionCommand = value;
				RaisePropertyChanged(() => TurbiditySetCalLowSolutionCommand);
			}
		}

		private ReactiveCommand turbidityCalLowSolutionCommand;
		public ReactiveCommand TurbidityCalLowSolutionCommand
		{
			get { return turbidityCalLowSolutionCommand; }
			set
			{
				if (Object.Equals(turbidityCalLowSolutionCommand, value))
				{
					return;
				}
				turbidityCalLowSolutionCommand = value;
				RaisePropertyChanged(() => TurbidityCalLowSolutionCommand);
			}
		}

		private ReactiveCommand turbiditySetCalHighSolutionCommand;
		public ReactiveCommand TurbiditySetCalHighSolutionCommand
		{
			get { return turbiditySetCalHighSolutionCommand; }
			set
			{
				if (Object.Equals(turbiditySetCalHighSolutionCommand, value))
				{
					return;
				}
				turbiditySetCalHighSolutionCommand = value;
				RaisePropertyChanged(() => TurbiditySetCalHighSolutionCommand);
			}
		}

		private ReactiveCommand turbidityCalHighSolutionCommand;
		public ReactiveCommand TurbidityCalHighSolutionCommand
		{
			get { return turbidityCalHighSolutionCommand; }
			set
			{
				if (Object.Equals(turbidityCalHighSolutionCommand, value))
				{
					return;
				}
				turbidityCalHighSolutionCommand = value;
				RaisePropertyChanged(() => TurbidityCalHighSolutionCommand);
			}
		}
		/// <summary>
		/// Standard solution values sent by the two set-sample commands; the constructor starts
		/// them at 50 and 100.
		/// </summary>
		float _TurbidityCalSolutionLow;
		public float TurbidityCalSolutionLow
		{
			get { return _TurbidityCalSolutionLow; }
			set
			{
				if (_TurbidityCalSolutionLow == value)
				{
					return;
				}
				_TurbidityCalSolutionLow = value;
				RaisePropertyChanged(() => TurbidityCalSolutionLow);
			}
		}
		float _TurbidityCalSolutionHigh;
		public float TurbidityCalSolutionHigh
		{
			get { return _TurbidityCalSolutionHigh; }
			set
			{
				if (_TurbidityCalSolutionHigh == value)
				{
					return;
				}
				_TurbidityCalSolutionHigh = value;
				RaisePropertyChanged(() => TurbidityCalSolutionHigh);
			}
		}

		/// <summary>
		/// Raw AD readings from the turbidity calibration steps: 11 and 11High come from zero
		/// calibration, 12 and 21 from sample 1, and 22 from sample 2.
		/// </summary>
		public UInt16 TurbidityCalReading11;
		public UInt16 TurbidityCalReading11High;
		public UInt16 TurbidityCalReading12;
		public UInt16 TurbidityCalReading21;
		public UInt16 TurbidityCalReading22;

		/// <summary>
		/// Both visibility flags start Hidden. A successful GetSystemParameters makes exactly one
		/// of them Visible, and OnLoaded uses them to choose which turbidity block to read.
		/// </summary>
		private Visibility _IsNewTurb = Visibility.Hidden;
		public Visibility IsNewTurb
		{
			get { return _IsNewTurb; }
			set
			{
				if (_IsNewTurb == value)
				{
					return;
				}
				_IsNewTurb = value;
				RaisePropertyChanged(() => IsNewTurb);
			}
		}
		private Visibility _IsOldTurb = Visibility.Hidden;
		public Visibility IsOldTurb
		{
			get { return _IsOldTurb; }
			set
			{
				if (_IsOldTurb == value)
				{
					return;
				}
				_IsOldTurb = value;
				RaisePropertyChanged(() => IsOldTurb);
			}
		}

		private ReactiveCommand _NewTurbAutoCurrentCommand;
		public ReactiveCommand NewTurbAutoCurrentCommand
		{
			get { return _NewTurbAutoCurrentCommand; }
			set
			{
				if (Object.Equals(_NewTurbAutoCurrentCommand, value))
				{
					return;
				}
				_NewTurbAutoCurrentCommand = value;
				RaisePropertyChanged(() => NewTurbAutoCurrentCommand);
			}
		}
		private ReactiveCommand _NewTurbReadAdCommand;
		public ReactiveCommand NewTurbReadAdCommand
		{
			get { return _NewTurbReadAdCommand; }
			set
			{
				if (Object.Equals(_NewTurbReadAdCommand, value))
				{
					return;
				}
				_NewTurbReadAdCommand = value;
				RaisePropertyChanged(() => NewTurbReadAdCommand);
			}
		}
		/// <summary>
		/// EPA block fields, filled by GetTurbParametersEPA and sent back by SetTurbParametersEPA.
		/// SetPNSP800 overwrites EPATurbMax and EPATurbChangeLimit between those two calls.
		/// </summary>
		float _EPATurbSlopeLow;
		public float EPATurbSlopeLow
		{
			get
			{
				return _EPATurbSlopeLow;
			}
			set
			{
				if (_EPATurbSlopeLow == value)
				{
					return;
				}
				_EPATurbSlopeLow = value;
				RaisePropertyChanged(() => EPATurbSlopeLow);
			}
		}
		float _EPATurbOffsetLow;
		public float EPATurbOffsetLow
		{
			get
			{
				return _EPATurbOffsetLow;
			}
			set
			{
				if (_EPATurbOffsetLow == value)
				{
					return;
				}
				_EPATurbOffsetLow = value;
				RaisePropertyChanged(() => EPATurbOffsetLow);
			}
		}
		float _EPATurbSlopeHigh;
		public float EPATurbSlopeHigh
		{
			get
			{
				return _EPATurbSlopeHigh;
			}
			set
			{
				if (_EPATurbSlopeHigh == value)
				{
					return;
				}
				_EPATurbSlopeHigh = value;
				RaisePropertyChanged(() => EPATurbSlopeHigh);
			}
		}
		float _EPATurbOffsetHigh;
		public float EPATurbOffsetHigh
		{
			get
			{
				return _EPATurbOffsetHigh;
			}
			set
			{
				if (_EPATurbOffsetHigh == value)
				{
					return;
				}
				_EPATurbOffsetHigh = value;
				RaisePropertyChanged(() => EPATurbOffsetHigh);
			}
		}
		float _EPATurbMin;
		public float EPATurbMin
		{
			get
			{
				return _EPATurbMin;
			}
			set
			{
				if (_EPATurbMin == value)
				{
					return;
				}
				_EPATurbMin = value;
				RaisePropertyChanged(() => EPATurbMin);
			}
		}
		float _EPATurbMax;
		public float EPATurbMax
		{
			get
			{
				return _EPATurbMax;
			}
			set
			{
				if (_EPATurbMax == value)
				{
					return;
				}
				_EPATurbMax = value;
				RaisePropertyChanged(() => EPATurbMax);
			}
		}
		float _EPATurbChangeLimit;
		public float EPATurbChangeLimit
		{
			get
			{
				return _EPATurbChangeLimit;
			}
			set
			{
				if (_EPATurbChangeLimit == value)
				{
					return;
				}
				_EPATurbChangeLimit = value;
				RaisePropertyChanged(() => EPATurbChangeLimit);
			}
		}
		byte _EPATurbLedNum;
		public byte EPATurbLedNum
		{
			get
			{
				return _EPATurbLedNum;
			}
			set
			{
				if (_EPATurbLedNum == value)
				{
					return;
				}
				_EPATurbLedNum = value;
				RaisePropertyChanged(() => EPATurbLedNum);
			}
		}
		byte _EPATurbPDCh;
		public byte EPATurbPDCh
		{
			get
			{
				return _EPATurbPDCh;
			}
			set
			{
				if (_EPATurbPDCh == value)
				{
					return;
				}
				_EPATurbPDCh = value;
				RaisePropertyChanged(() => EPATurbPDCh);
			}
		}
		ushort _EPATurbLedCurLow;
		public ushort EPATurbLedCurLow
		{
			get
			{
				return _EPATurbLedCurLow;
			}
			set
			{
				if (_EPATurbLedCurLow == value)
				{
					return;
				}
				_EPATurbLedCurLow = value;
				RaisePropertyChanged(() => EPATurbLedCurLow);
			}
		}
		ushort _EPATurbLedCurHigh;
		public ushort EPATurbLedCurHigh
		{
			get
			{
				return _EPATurbLedCurHigh;
			}
			set
			{
				if (_EPATurbLedCurHigh == value)
				{
					return;
				}
				_EPATurbLedCurHigh = value;
				RaisePropertyChanged(() => EPATurbLedCurHigh);
			}
		}
		ushort _EPATurbAutoMinLow;
		public ushort EPATurbAutoMinLow
		{
			get
			{
				return _EPATurbAutoMinLow;
			}
			set
			{
				if (_EPATurbAutoMinLow == value)
				{
					return;
				}
				_EPATurbAutoMinLow = value;
				RaisePropertyChanged(() => EPATurbAutoMinLow);
			}
		}
		ushort _EPATurbAutoMaxLow;
		public ushort EPATurbAutoMaxLow
		{
			get
			{
				return _EPATurbAutoMaxLow;
			}
			set
			{
				if (_EPATurbAutoMaxLow == value)
				{
					return;
				}
				_EPATurbAutoMaxLow = value;
				RaisePropertyChanged(() => EPATurbAutoMaxLow);
			}
		}
		ushort _EPATurbAutoMinHigh;
		public ushort EPATurbAutoMinHigh
		{
			get
			{
				return _EPATurbAutoMinHigh;
			}
			set
			{
				if (_EPATurbAutoMinHigh == value)
				{
					return;
				}
				_EPATurbAutoMinHigh = value;
				RaisePropertyChanged(() => EPATurbAutoMinHigh);
			}
		}
		ushort _EPATurbAutoMaxHigh;
		public ushort EPATurbAutoMaxHigh
		{
			get
			{
				return _EPATurbAutoMaxHigh;
			}
			set
			{
				if (_EPATurbAutoMaxHigh == value)
				{
					return;
				}
				_EPATurbAutoMaxHigh = value;
				RaisePropertyChanged(() => EPATurbAutoMaxHigh);
			}
		}
		ushort _EPATurbCalLimitLow;
		public ushort EPATurbCalLimitLow
		{
			get
			{
				return _EPATurbCalLimitLow;
			}
			set
			{
				if (_EPATurbCalLimitLow == value)
				{
					return;
				}
				_EPATurbCalLimitLow = value;
				RaisePropertyChanged(() => EPATurbCalLimitLow);
			}
		}
		ushort _EPATurbCalLimitHigh;
		public ushort EPATurbCalLimitHigh
		{
			get
			{
				return _EPATurbCalLimitHigh;
			}
			set
			{
				if (_EPATurbCalLimitHigh == value)
				{
					return;
				}
				_EPATurbCalLimitHigh = value;
				RaisePropertyChanged(() => EPATurbCalLimitHigh);
			}
		}
		ushort _EPADarkADLow;
		public ushort EPADarkADLow
		{
			get
			{
				return _EPADarkADLow;
			}
			set
			{
				if (_EPADarkADLow == value)
				{
					return;
				}
				_EPADarkADLow = value;
				RaisePropertyChanged(() => EPADarkADLow);
			}
		}
		ushort _EPADarkADHigh;
		public ushort EPADarkADHigh
		{
			get
			{
				return _EPADarkADHigh;
			}
			set
			{
				if (_EPADarkADHigh == value)
				{
					return;
				}
				_EPADarkADHigh = value;
				RaisePropertyChanged(() => EPADarkADHigh);
			}
		}
		ushort _EPATurbDiAD;
		public ushort EPATurbDiAD
		{
			get
			{
				return _EPATurbDiAD;
			}
			set
			{
				if (_EPATurbDiAD == value)
				{
					return;
				}
				_EPATurbDiAD = value;
				RaisePropertyChanged(() => EPATurbDiAD);
			}
		}
		ushort _EPATurbSolution1ADLow;
		public ushort EPATurbSolution1ADLow
		{
			get
			{
				return _EPATurbSolution1ADLow;
			}
			set
			{
				if (_EPATurbSolution1ADLow == value)
				{
					return;
				}
				_EPATurbSolution1ADLow = value;
				RaisePropertyChanged(() => EPATurbSolution1ADLow);
			}
		}
		ushort _EPATurbSolution1ADHigh;
		public ushort EPATurbSolution1ADHigh
		{
			get
			{
				return _EPATurbSolution1ADHigh;
			}
			set
			{
				if (_EPATurbSolution1ADHigh == value)
				{
					return;
				}
				_EPATurbSolution1ADHigh = value;
				RaisePropertyChanged(() => EPATurbSolution1ADHigh);
			}
		}
		ushort _EPATurbSolution2ADHigh;
		public ushort EPATurbSolution2ADHigh
		{
			get
			{
				return _EPATurbSolution2ADHigh;
			}
			set
			{
				if (_EPATurbSolution2ADHigh == value)
				{
					return;
				}
				_EPATurbSolution2ADHigh = value;
				RaisePropertyChanged(() => EPATurbSolution2ADHigh);
			}
		}

		private ReactiveCommand _EPATurbReadCommand;
		public ReactiveCommand EPATurbReadCommand
		{
			get { return _EPATurbReadCommand; }
			set
			{
				if (Object.Equals(_EPATurbReadCommand, value))
				{
					return;
				}
				_EPATurbReadCommand = value;
				RaisePropertyChanged(() => EPATurbReadCommand);
			}
		}
		private ReactiveCommand _EPATurbWriteCommand;
		public ReactiveCommand EPATurbWriteCommand
		{
			get { return _EPATurbWriteCommand; }
			set
			{
				if (Object.Equals(_EPATurbWriteCommand, value))
				{
					return;
				}
				_EPATurbWriteCommand = value;
				RaisePropertyChanged(() => EPATurbWriteCommand);
			}
		}
		/// <summary>
		/// ISO block fields, filled by GetTurbParametersISO and sent back by SetTurbParametersISO.
		/// SetPNSP800 overwrites ISOTurbMax and ISOTurbChangeLimit between those two calls.
		/// </summary>
		float _ISOTurbSlopeLow;
		public float ISOTurbSlopeLow
		{
			get
			{
				return _ISOTurbSlopeLow;
			}
			set
			{
				if (_ISOTurbSlopeLow == value)
				{
					return;
				}
				_ISOTurbSlopeLow = value;
				RaisePropertyChanged(() => ISOTurbSlopeLow);
			}
		}
		float _ISOTurbOffsetLow;
		public float ISOTurbOffsetLow
		{
			get
			{
				return _ISOTurbOffsetLow;
			}
			set
			{
				if (_ISOTurbOffsetLow == value)
				{
					return;
				}
				_ISOTurbOffsetLow = value;
				RaisePropertyChanged(() => ISOTurbOffsetLow);
			}
		}
		float _ISOTurbSlopeHigh;
		public float ISOTurbSlopeHigh
		{
			get
			{
				return _ISOTurbSlopeHigh;
			}
			set
			{
				if (_ISOTurbSlopeHigh == value)
				{
					return;
				}
				_ISOTurbSlopeHigh = value;
				RaisePropertyChanged(() => ISOTurbSlopeHigh);
			}
		}
		float _ISOTurbOffsetHigh;
		public float ISOTurbOffsetHigh
		{
			get
			{
				return _ISOTurbOffsetHigh;
			}
			set
			{
				if (_ISOTurbOffsetHigh == value)
				{
					return;
				}
				_ISOTurbOffsetHigh = value;
				RaisePropertyChanged(() => ISOTurbOffsetHigh);
			}
		}
		float _ISOTurbMin;
		public float ISOTurbMin
		{
			get
			{
				return _ISOTurbMin;
			}
			set
			{
				if (_ISOTurbMin == value)
				{
					return;
				}
				_ISOTurbMin = value;
				RaisePropertyChanged(() => ISOTurbMin);
			}
		}
		float _ISOTurbMax;
		public float ISOTurbMax
		{
			get
			{
				return _ISOTurbMax;
			}
			set
			{
				if (_ISOTurbMax == value)
				{
					return;
				}
				_ISOTurbMax = value;
				RaisePropertyChanged(() => ISOTurbMax);
			}
		}
		float _ISOTurbChangeLimit;
		public float ISOTurbChangeLimit
		{
			get
			{
				return _ISOTurbChangeLimit;
			}
			set
			{
				if (_ISOTurbChangeLimit == value)
				{
					return;
				}
				_ISOTurbChangeLimit = value;
				RaisePropertyChanged(() => ISOTurbChangeLimit);
			}
		}
		byte _ISOTurbLedNum;
		public byte ISOTurbLedNum
		{
			get
			{
				return _ISOTurbLedNum;
			}
			set
			{
				if (_ISOTurbLedNum == value)
				{
					return;
				}
				_ISOTurbLedNum = value;
				RaisePropertyChanged(() => ISOTurbLedNum);
			}
		}
		byte _ISOTurbPDCh;
		public byte ISOTurbPDCh
		{
			get
			{
				return _ISOTurbPDCh;
			}
			set
			{
				if (_ISOTurbPDCh == value)
				{
					return;
				}
				_ISOTurbPDCh = value;
				RaisePropertyChanged(() => ISOTurbPDCh);
			}
		}
		ushort _ISOTurbLedCurLow;
		public ushort ISOTurbLedCurLow
		{
			get
			{
				return _ISOTurbLedCurLow;
			}
			set
			{
				if (_ISOTurbLedCurLow == value)
				{
					return;
				}
				_ISOTurbLedCurLow = value;
				RaisePropertyChanged(() => ISOTurbLedCurLow);
			}
		}
		ushort _ISOTurbLedCurHigh;
		public ushort ISOTurbLedCurHigh
		{
			get
			{
				return _ISOTurbLedCurHigh;
			}
			set
			{
				if (_ISOTurbLedCurHigh == value)
				{
					return;
				}
				_ISOTurbLedCurHigh = value;
				RaisePropertyChanged(() => ISOTurbLedCurHigh);
			}
		}
		ushort _ISOTurbAutoMinLow;
		public ushort ISOTurbAutoMinLow
		{
			get
			{
				return _ISOTurbAutoMinLow;
			}
			set
			{
				if (_ISOTurbAutoMinLow == value)
				{
					return;
				}
				_ISOTurbAutoMinLow = value;
				RaisePropertyChanged(() => ISOTurbAutoMinLow);
			}
		}
		ushort _ISOTurbAutoMaxLow;
		public ushort ISOTurbAutoMaxLow
		{
			get
			{
				return _ISOTurbAutoMaxLow;
			}
			set
			{
				if (_ISOTurbAutoMaxLow == value)
				{
					return;
				}
				_ISOTurbAutoMaxLow = value;
				RaisePropertyChanged(() => ISOTurbAutoMaxLow);
			}
		}
		ushort _ISOTurbAutoMinHigh;
		public ushort ISOTurbAutoMinHigh
		{
			get
			{
				return _ISOTurbAutoMinHigh;
			}
			set
			{
				if (_ISOTurbAutoMinHigh == value)
				{
					return;
				}
				_ISOTurbAutoMinHigh = value;
				RaisePropertyChanged(() => ISOTurbAutoMinHigh);
			}
		}
		ushort _ISOTurbAutoMaxHigh;
		public ushort ISOTurbAutoMaxHigh
		{
			get
			{
				return _ISOTurbAutoMaxHigh;
			}
			set
			{
				if (_ISOTurbAutoMaxHigh == value)
				{
					return;
				}
				_ISOTurbAutoMaxHigh = value;
				RaisePropertyChanged(() => ISOTurbAutoMaxHigh);
			}
		}
		ushort _ISOTurbCalLimitLow;
		public ushort ISOTurbCalLimitLow
		{
			get
			{
				return _ISOTurbCalLimitLow;
			}
			set
			{
				if (_ISOTurbCalLimitLow == value)
				{
					return;
				}
				_ISOTurbCalLimitLow = value;
				RaisePropertyChanged(() => ISOTurbCalLimitLow);
			}
		}
		ushort _ISOTurbCalLimitHigh;
		public ushort ISOTurbCalLimitHigh
		{
			get
			{
				return _ISOTurbCalLimitHigh;
			}
			set
			{
				if (_ISOTurbCalLimitHigh == value)
				{
					return;
				}
				_ISOTurbCalLimitHigh = value;
				RaisePropertyChanged(() => ISOTurbCalLimitHigh);
			}
		}
		ushort _ISODarkADLow;
		public ushort ISODarkADLow
		{
			get
			{
				return _ISODarkADLow;
			}
			set
			{
				if (_ISODarkADLow == value)
				{
					return;
				}
				_ISODarkADLow = value;
				RaisePropertyChanged(() => ISODarkADLow);
			}
		}
		ushort _ISODarkADHigh;
		public ushort ISODarkADHigh
		{
			get
			{
				return _ISODarkADHigh;
			}
			set
			{
				if (_ISODarkADHigh == value)
				{
					return;
				}
				_ISODarkADHigh = value;
				RaisePropertyChanged(() => ISODarkADHigh);
			}
		}
		ushort _ISOTurbDiAD;
		public ushort ISOTurbDiAD
		{
			get
			{
				return _ISOTurbDiAD;
			}
			set
			{
				if (_ISOTurbDiAD == value)
				{
					return;
				}
				_ISOTurbDiAD = value;
				RaisePropertyChanged(() => ISOTurbDiAD);
			}
		}
		ushort _ISOTurbSolution1ADLow;
		public ushort ISOTurbSolution1ADLow
		{
			get
			{
				return _ISOTurbSolution1ADLow;
			}
			set
			{
				if (_ISOTurbSolution1ADLow == value)
				{
					return;
				}
				_ISOTurbSolution1ADLow = value;
				RaisePropertyChanged(() => ISOTurbSolution1ADLow);
			}
		}
		ushort _ISOTurbSolution1ADHigh;
		public ushort ISOTurbSolution1ADHigh
		{
			get
			{
				return _ISOTurbSolution1ADHigh;
			}
			set
			{
				if (_ISOTurbSolution1ADHigh == value)
				{
					return;
				}
				_ISOTurbSolution1ADHigh = value;
				RaisePropertyChanged(() => ISOTurbSolution1ADHigh);
			}
		}
		ushort _ISOTurbSolution2ADHigh;
		public ushort ISOTurbSolution2ADHigh
		{
			get
			{
				return _ISOTurbSolution2ADHigh;
			}
			set
			{
				if (_ISOTurbSolution2ADHigh == value)
				{
					return;
				}
				_ISOTurbSolution2ADHigh = value;
				RaisePropertyChanged(() => ISOTurbSolution2ADHigh);
			}
		}
		private ReactiveCommand _ISOTurbReadCommand;
		public ReactiveCommand ISOTurbReadCommand
		{
			get { return _ISOTurbReadCommand; }
			set
			{
				if (Object.Equals(_ISOTurbReadCommand, value))
				{
					return;
				}
				_ISOTurbReadCommand = value;
				RaisePropertyChanged(() => ISOTurbReadCommand);
			}
		}
		private ReactiveCommand _ISOTurbWriteCommand;
		public ReactiveCommand ISOTurbWriteCommand
		{
			get { return _ISOTurbWriteCommand; }
			set
			{
				if (Object.Equals(_ISOTurbWriteCommand, value))
				{
					return;
				}
				_ISOTurbWriteCommand = value;
				RaisePropertyChanged(() => ISOTurbWriteCommand);
			}
		}
		/// <summary>
		/// Set to Visible by OnLoaded when both the firmware version and the boot version meet the
		/// 259 threshold.
		/// </summary>
		Visibility _IsSupportUprage;
		public Visibility IsSupportUprage
		{
			get { return _IsSupportUprage; }
			set
			{
				if (_IsSupportUprage == value)
				{
					return;
				}
				_IsSupportUprage = value;
				RaisePropertyChanged(() => IsSupportUprage);
			}
		}
	}
}
