/*
 * Backs a factory tab for a Modbus RTU device. It reads the device's system block, Bluetooth and
 * DAC settings, bound-device tables and up to four online device records into change-notifying
 * properties, and writes edited values back. The constructor casts the tab's master to the
 * device-specific master and wires each ReactiveCommand to one async method, and OnLoaded runs the
 * first reads once. Get methods pull data from the master into properties, Set methods push
 * properties to the master, and each outcome is appended as a new line to Message. GetOnlineDevice
 * fills the four-slot Online cache at DeviceIndex, and DeviceSelectionChanged later shows a cached
 * slot again without contacting the device.
 */
using System;
using System.Threading.Tasks;
using Modbus.Utility;
using torsaTix.Modbus;
using torsaTix.Model;
using torsaTix.Core;
using ReactiveUI;


namespace torsaTix.PC.ViewModels
{
	/// <summary>
	/// Every device call goes through _sfcMaster, one awaited request after another, so the master
	/// is called in the order the awaits appear. Most state is held in notifying properties, but a
	/// few plain public fields hold raw status words.
	/// </summary>
	public class BTAXXXFactoryViewModel : ModbusDeviceTabViewModel
	{
		/// <summary>
		/// Set once in the constructor by an as-cast. It is null when the inherited master is not a
		/// BTAXXXModbusRtuMaster, a case that GetSystemParameters checks before use.
		/// </summary>
		private BTAXXXModbusRtuMaster         _sfcMaster;
		/// <summary>
		/// Lets OnLoaded run its startup reads on the first call only; nothing here sets it back to
		/// false.
		/// </summary>
		private bool                          _loaded = false;

		/// <summary>
		/// Display message
		/// </summary>
		public string Message
		{
			// Message is a running log: each operation appends a line that begins with
			// Environment.NewLine, so the first entry starts on a new line and nothing here ever
			// removes text.
			get => _message;
			set
			{
				// Ordinal comparison skips the notification when the text is unchanged. Every
				// hand-written setter below follows the same compare-then-raise pattern, using
				// Equals for commands and == for numbers.
				if (string.Equals(_message, value, StringComparison.Ordinal))
					return;

				_message = value;
				RaisePropertyChanged(nameof(Message));
			}
		}

		/// <summary>
		/// 设置Serial命令
		/// </summary>
		public ReactiveCommand SysSetSerialCommand
		{
			get => _sysSetSerialCommand;
			set
			{
				if (Equals(_sysSetSerialCommand, value))
					return;

				_sysSetSerialCommand = value;
				RaisePropertyChanged(nameof(SysSetSerialCommand));
			}
		}
        
		/// <summary>
		/// 设置HardVersion命令
		/// </summary>
		public ReactiveCommand SysSetHardVersionCommand
		{
			get => _sysSetHardVersionCommand;
			set
			{
				if (Equals(_sysSetHardVersionCommand, value))
					return;

				_sysSetHardVersionCommand = value;
				RaisePropertyChanged(nameof(SysSetHardVersionCommand));
			}
		}

		/// <summary>
		/// 读取设备系统参数命令
		/// </summary>
		public ReactiveCommand SysReadCommand
		{
			get => _sysReadCommand;
			set
			{
				if (Equals(_sysReadCommand, value))
					return;

				_sysReadCommand = value;
				RaisePropertyChanged(nameof(SysReadCommand));
			}
		}

		/// <summary>
		/// 产品编号
		/// </summary>
		public uint SysProductNumber
		{
			get => _sysProductNumber;
			set
			{
				if (_sysProductNumber == value)
					return;

				_sysProductNumber = value;
				RaisePropertyChanged(nameof(SysProductNumber));
			}
		}

		/// <summary>
		/// Status words copied from the system parameter block by GetSystemParameters; as plain
		/// fields they are assigned without raising any change notification.
		/// </summary>
		public ushort SysRunStatus;
		public ushort SysCommStatus;
		public ushort SysCalibStatus;
		public ushort SysConfigStatus;

		/// <summary>
		/// 设备名称
		/// </summary>
		public string SysDeviceName
		{
			get => _sysDeviceName;
			set
			{
				if (string.Equals(_sysDeviceName, value, StringComparison.Ordinal))
					return;

				_sysDeviceName = value;
				RaisePropertyChanged(nameof(SysDeviceName));
			}
		}

		/// <summary>
		/// 设备序列编号
		/// </summary>
		public string SysSerial
		{
			get => _sysSerial;
			set
			{
				if (string.Equals(_sysSerial, value, StringComparison.Ordinal))
					return;

				_sysSerial = value;
				RaisePropertyChanged(nameof(SysSerial));
			}
		}

		/// <summary>
		/// 设备硬件版本号
		/// </summary>
		public string SysHardVersion
		{
			get => _sysHardVersion;
			set
			{
				if (string.Equals(_sysHardVersion, value, StringComparison.Ordinal))
					return;

				_sysHardVersion = value;
				RaisePropertyChanged(nameof(SysHardVersion));
			}
		}

		/// <summary>
		/// 设备软件版本号
		/// </summary>
		public string SysSoftVersion
		{
			get => _sysSoftVersion;
			set
			{
				if (string.Equals(_sysSoftVersion, value, StringComparison.Ordinal))
					return;

				_sysSoftVersion = value;
				RaisePropertyChanged(nameof(SysSoftVersion));
			}
		}

		/// <summary>
		/// Also copied by GetSystemParameters without notification; SysRsv has seven slots and
		/// receives the block's Rsv entries by index.
		/// </summary>
		public ushort SysIsBrarelia;
		public ushort[] SysRsv = new ushort[7];

		/// <summary>
		/// 设备modbus地址
		/// </summary>
		public ushort SysModbusAddr
		{
			get => _sysModbusAddr;
			set
			{
				if (_sysModbusAddr == value)
					return;

				_sysModbusAddr = value;
				RaisePropertyChanged(nameof(SysModbusAddr));
			}
		}

		/// <summary>
		/// 设置设备modbus地址命令
		/// </summary>
		public ReactiveCommand SysSetModebusAddrCommand
		{
			get => _sysSetModbusAddrCommand;
			set
			{
				if (Equals(_sysSetModbusAddrCommand, value))
					return;

				_sysSetModbusAddrCommand = value;
				RaisePropertyChanged(nameof(SysSetModebusAddrCommand));
			}
		}

		/// <summary>
		/// 读取当前参数命令
		/// </summary>
		public ReactiveCommand ReadParaCommand
		{
			get => _readParaCommand;
			set
			{
				if (Equals(_readParaCommand, value))
					return;

				_readParaCommand = value;
				RaisePropertyChanged(nameof(ReadParaCommand));
			}
		}

		/// <summary>
		/// 扫描设备命令
		/// </summary>
		public ReactiveCommand StartScanCommand
		{
			get => _startScanCommand;
			set
			{
				if (Equals(_startScanCommand, value))
					return;

				_startScanCommand = value;
				RaisePropertyChanged(nameof(StartScanCommand));
			}
		}

		/// <summary>
		/// 绑定 设备 Mac 命令
		/// </summary>
		public ReactiveCommand SetBoundMACCommand
		{
			get => _setBoundMACCommand;
			set
			{
				if (Equals(_setBoundMACCommand, value))
					return;

				_setBoundMACCommand = value;
				RaisePropertyChanged(nameof(SetBoundMACCommand));
			}
		}

		/// <summary>
		/// 绑定 设备 Name 命令
		/// </summary>
		public ReactiveCommand SetBoundNameCommand
		{
			get => _setBoundNameCommand;
			set
			{
				if (Equals(_setBoundNameCommand, value))
					return;

				_setBoundNameCommand = value;
				RaisePropertyChanged(nameof(SetBoundNameCommand));
			}
		}

		/// <summary>
		/// Command that sends all four BoundCRLocalizdMax values to the device in one call.
		/// </summary>
		public ReactiveCommand SetBoundCRLocalizdMaxCommand
		{
			get => _setBoundCRLocalizdMaxCommand;
			set
			{
				if (Equals(_setBoundCRLocalizdMaxCommand, value))
					return;

				_setBoundCRLocalizdMaxCommand = value;
				RaisePropertyChanged(nameof(SetBoundCRLocalizdMaxCommand));
			}
		}

		/// <summary>
		/// Set bluetooth work mode command
		/// </summary>
		public ReactiveCommand SetBTLEWorkModeCommand
		{
			get => _setBTLEWorkModeCommand;
			set
			{
				if (Equals(_setBTLEWorkModeCommand, value))
					return;

				_setBTLEWorkModeCommand = value;
				RaisePropertyChanged(nameof(SetBTLEWorkModeCommand));
			}
		}

		/// <summary>
		/// Set current Output command
		/// </summary>
		public ReactiveCommand SetDACOutputCommand
		{
			get => _setDACOutputCommand;
			set
			{
				if (Equals(_setDACOutputCommand, value))
					return;

				_setDACOutputCommand = value;
				RaisePropertyChanged(nameof(SetDACOutputCommand));
			}
		}

		/// <summary>
		/// Bluetooth Mac
		/// </summary>
		public string BTLEMac
		{
			get => _btLEMac;
			set
			{
				if (string.Equals(_btLEMac, value, StringComparison.Ordinal))
					return;

				_btLEMac = value;
				RaisePropertyChanged(nameof(BTLEMac));
			}
		}

		/// <summary>
		/// Bluetooth Version
		/// </summary>
		public string BTLEVersion
		{
			get => _btLEVersion;
			set
			{
				if (string.Equals(_btLEVersion, value, StringComparison.Ordinal))
					return;

				_btLEVersion = value;
				RaisePropertyChanged(nameof(BTLEVersion));
			}
		}

		/// <summary>
		/// Bluetooth Mode
		/// </summary>
		public int BTLEModeIndex
		{
			// SetBTLEWorkMode maps 0 to observer mode and any other value to peripheral mode.
			// GetParameters sets 0 only for the observer value and 1 for everything else.
			get => _btLEModeIndex;
			set
			{
				if (_btLEModeIndex == value)
					return;

				_btLEModeIndex = value;
				RaisePropertyChanged(nameof(BTLEModeIndex));
			}
		}
        
		/// <summary>
		/// DAC Output Index
		/// </summary>
		public int DACOutputIndex
		{
			// Selects the output channel passed to SetDACOutput; 4 or more makes that method
			// return false without sending.
			get => _dacOutputIndex;
			set
			{
				if (_dacOutputIndex == value)
					return;

				_dacOutputIndex = value;
				RaisePropertyChanged(nameof(DACOutputIndex));
			}
		}

		/// <summary>
		/// DAC Output mA
		/// </summary>
		public float DACOutputmA
		{
			get => _dacOutputmA;
			set
			{
				// Exact float comparison; a NaN never equals itself, so assigning NaN raises the
				// notification every time, and the same holds for the other float properties.
				if (_dacOutputmA == value)
					return;

				_dacOutputmA = value;
				RaisePropertyChanged(nameof(DACOutputmA));
			}
		}

		/// <summary>
		/// DAC 4mA
		/// </summary>
		public ushort DAC4mA
		{
			get => _dac4mA;
			set
			{
				if (_dac4mA == value)
					return;

				_dac4mA = value;
				RaisePropertyChanged(nameof(DAC4mA));
			}
		}

		/// <summary>
		/// DAC 20mA
		/// </summary>
		public ushort DAC20mA
		{
			get => _dac20mA;
			set
			{
				if (_dac20mA == value)
					return;

				_dac20mA = value;
				RaisePropertyChanged(nameof(DAC20mA));
			}
		}

		/// <summary>
		/// Bound MAC
		/// </summary>
		public string BoundMac1
		{
			get => _boundMac1;
			set
			{
				if (string.Equals(_boundMac1, value, StringComparison.Ordinal))
					return;

				_boundMac1 = value;
				RaisePropertyChanged(nameof(BoundMac1));
			}
		}
		public string BoundMac2
		{
			get => _boundMac2;
			set
			{
				if (string.Equals(_boundMac2, value, StringComparison.Ordinal))
					return;

				_boundMac2 = value;
				RaisePropertyChanged(nameof(BoundMac2));
			}
		}
		public string BoundMac3
		{
			get => _boundMac3;
			set
			{
				if (string.Equals(_boundMac3, value, StringComparison.Ordinal))
					return;

				_boundMac3 = value;
				RaisePropertyChanged(nameof(BoundMac3));
			}
		}
		public string BoundMac4
		{
			get => _boundMac4;
			set
			{
				if (string.Equals(_boundMac4, value, StringComparison.Ordinal))
					return;

				_boundMac4 = value;
				RaisePropertyChanged(nameof(BoundMac4));
			}
		}

		/// <summary>
		/// Bound Name
		/// </summary>
		public string BoundName1
		{
			get => _boundName1;
			set
			{
				if (string.Equals(_boundName1, value, StringComparison.Ordinal))
					return;

				_boundName1 = value;
				RaisePropertyChanged(nameof(BoundName1));
			}
		}
		public string BoundName2
		{
			get => _boundName2;
			set
			{
				if (string.Equals(_boundName2, value, StringComparison.Ordinal))
					return;

				_boundName2 = value;
				RaisePropertyChanged(nameof(BoundName2));
			}
		}
		public string BoundName3
		{
			get => _boundName3;
			set
			{
				if (string.Equals(_boundName3, value, StringComparison.Ordinal))
					return;

				_boundName3 = value;
				RaisePropertyChanged(nameof(BoundName3));
			}
		}
		public string BoundName4
		{
			get => _boundName4;
			set
			{
				if (string.Equals(_boundName4, value, StringComparison.Ordinal))
					return;

				_boundName4 = value;
				RaisePropertyChanged(nameof(BoundName4));
			}
		}

		/// <summary>
		/// Unlike the hand-written setters, these pass the backing field by reference to the base
		/// SetProperty helper.
		/// </summary>
		public ushort BoundCRLocalizdMax1
		{
			get => _boundCRLocalizdMax1;
			set =>  SetProperty(ref _boundCRLocalizdMax1, value);
		}
		public ushort BoundCRLocalizdMax2
		{
			get => _boundCRLocalizdMax2;
			set => SetProperty(ref _boundCRLocalizdMax2, value);
		}
		public ushort BoundCRLocalizdMax3
		{
			get => _boundCRLocalizdMax3;
			set => SetProperty(ref _boundCRLocalizdMax3, value);
		}
		public ushort BoundCRLocalizdMax4
		{
			get => _boundCRLocalizdMax4;
			set => SetProperty(ref _boundCRLocalizdMax4, value);
		}

		/// <summary>
		/// Each flag holds 0 or 1 as GetParameters sets it from one bit of the device's BoundCRFlag
		/// word; SetBoundName treats any nonzero value as set when it rebuilds that word.
		/// </summary>
		public ushort BoundCRFlag1
		{
			get => _boundCRFlag1 ;
			set => SetProperty(ref _boundCRFlag1, value);
		}
		public ushort BoundCRFlag2
		{
			get => _boundCRFlag2;
			set => SetProperty(ref _boundCRFlag2, value);
		}
		public ushort BoundCRFlag3
		{
			get => _boundCRFlag3;
			set => SetProperty(ref _boundCRFlag3, value);
		}
		public ushort BoundCRFlag4
		{
			get => _boundCRFlag4;
			set => SetProperty(ref _boundCRFlag4, value);
		}

		/// <summary>
		/// 读取在线设备总数命令
		/// </summary>
		public ReactiveCommand ReadOnlineDeviceNumCommand
		{
			get => _readOnlineDeviceNumCommand;
			set
			{
				if (Equals(_readOnlineDeviceNumCommand, value))
					return;

				_readOnlineDeviceNumCommand = value;
				RaisePropertyChanged(nameof(ReadOnlineDeviceNumCommand));
			}
		}
        
		/// <summary>
		/// Four-slot cache of online device records, filled per index by GetOnlineDevice and read
		/// by DeviceSelectionChanged; a slot stays null until a read for it succeeds.
		/// </summary>
		public BTAXXX_OnlinDevice[] Online = new BTAXXX_OnlinDevice[4];

		/// <summary>
		/// Online Device Selection
		/// </summary>
		public int DeviceIndex
		{
			// Zero-based slot in Online that GetOnlineDevice reads into and DeviceSelectionChanged
			// displays; log messages show it one-based.
			get => _deviceIndex;
			set
			{
				if (_deviceIndex == value)
					return;

				_deviceIndex = value;
				RaisePropertyChanged(nameof(DeviceIndex));
			}
		}
        
		/// <summary>
		/// Online Device Product Number
		/// </summary>
		public uint PN
		{
			get => _pn;
			set
			{
				if (_pn == value)
					return;

				_pn = value;
				RaisePropertyChanged(nameof(PN));
			}
		}

		/// <summary>
		/// Online Device Type
		/// </summary>
		public string DeviceType
		{
			get => _deviceType;
			set
			{
				if (string.Equals(_deviceType, value, StringComparison.Ordinal))
					return;

				_deviceType = value;
				RaisePropertyChanged(nameof(DeviceType));
			}
		}
        
		/// <summary>
		/// Online Device Sencode Number
		/// </summary>
		public uint SN
		{
			get => _sn;
			set
			{
				if (_sn == value)
					return;

				_sn = value;
				RaisePropertyChanged(nameof(SN));
			}
		}

		/// <summary>
		/// Online Device Status
		/// </summary>
		public string DeviceStatus
		{
			get => _deviceStatus;
			set
			{
				if (string.Equals(_deviceStatus, value, StringComparison.Ordinal))
					return;

				_deviceStatus = value;
				RaisePropertyChanged(nameof(DeviceStatus));
			}
		}

		/// <summary>
		/// Online Device LS202 Measure Result
		/// </summary>
		public ushort MeasureResult
		{
			// The properties from here through LSDACCurrent mirror the LS202 block of the online
			// device record last read or selected.
			get => _measureResult;
			set
			{
				if (_measureResult == value)
					return;

				_measureResult = value;
				RaisePropertyChanged(nameof(MeasureResult));
			}
		}
		public float SectionalArea
		{
			get => _sectionalArea;
			set
			{
				if (_sectionalArea == value)
					return;

				_sectionalArea = value;
				RaisePropertyChanged(nameof(SectionalArea));
			}
		}
		public float BucketMaxHeight
		{
			get => _bucketMaxHeight;
			set
			{
				if (_bucketMaxHeight == value)
					return;

				_bucketMaxHeight = value;
				RaisePropertyChanged(nameof(BucketMaxHeight));
			}
		}
		/// <summary>
		/// Private, unlike its neighbours, but it still raises a notification when GetOnlineDevice
		/// or DeviceSelectionChanged assigns it.
		/// </summary>
		private float BucketMinHeight
		{
			get => _bucketMinHeight;
			set
			{
				if (_bucketMinHeight == value)
					return;

				_bucketMinHeight = value;
				RaisePropertyChanged(nameof(BucketMinHeight));
			}
		}
		public ushort BatteryVoltage
		{
			get => _batteryVoltage;
			set
			{
				if (_batteryVoltage == value)
					return;

				_batteryVoltage = value;
				RaisePropertyChanged(nameof(BatteryVoltage));
			}
		}
		public ushort ErrorCode
		{
			get => _errorCode;
			set
			{
				if (_errorCode == value)
					return;

				_errorCode = value;
				RaisePropertyChanged(nameof(ErrorCode));
			}
		}
		public float Dst
		{
			get => _dst;
			set
			{
				if (_dst == value)
					return;

				_dst = value;
				RaisePropertyChanged(nameof(Dst));
			}
		}
		public float Level
		{
			get => _level;
			set
			{
				if (_level == value)
					return;

				_level = value;
				RaisePropertyChanged(nameof(Level));
			}
		}
		public float Volume
		{
			get => _volume;
			set
			{
				if (_volume == value)
					return;

				_volume = value;
				RaisePropertyChanged(nameof(Volume));
			}
		}
		public float Dosage
		{
			get => _dosage;
			set
			{
				if (_dosage == value)
					return;

				_dosage = value;
				RaisePropertyChanged(nameof(Dosage));
			}
		}
		public float Remain
		{
			get => _remain;
			set
			{
				if (_remain == value)
					return;

				_remain = value;
				RaisePropertyChanged(nameof(Remain));
			}
		}
		public float LSCurrent
		{
			get => _lSCurrent;
			set
			{
				if (_lSCurrent == value)
					return;

				_lSCurrent = value;
				RaisePropertyChanged(nameof(LSCurrent));
			}
		}
		public ushort LSDACCurrent
		{
			get => _lSDACCurrent;
			set
			{
				if (_lSDACCurrent == value)
					return;

				_lSDACCurrent = value;
				RaisePropertyChanged(nameof(LSDACCurrent));
			}
		}

		/// <summary>
		/// The properties from here through CRDACCurrent mirror the CR200 block of the same record.
		/// </summary>
		public float General
		{
			get => _general;
			set
			{
				if (_general == value)
					return;

				_general = value;
				RaisePropertyChanged(nameof(General));
			}
		}
		public float Localized
		{
			get => _localized;
			set
			{
				if (_localized == value)
					return;

				_localized = value;
				RaisePropertyChanged(nameof(Localized));
			}
		}
		public float Temperature
		{
			get => _temperature;
			set
			{
				if (_temperature == value)
					return;

				_temperature = value;
				RaisePropertyChanged(nameof(Temperature));
			}
		}
		public ushort Battery
		{
			get => _battery;
			set
			{
				if (_battery == value)
					return;

				_battery = value;
				RaisePropertyChanged(nameof(Battery));
			}
		}
		/// <summary>
		/// Holds the CR200 error code, kept apart from the LS202 ErrorCode above.
		/// </summary>
		public ushort ErrorCode2
		{
			get => _errorCode2;
			set
			{
				if (_errorCode2 == value)
					return;

				_errorCode2 = value;
				RaisePropertyChanged(nameof(ErrorCode2));
			}
		}
		public float CRCurrent
		{
			get => _cRCurrent;
			set
			{
				if (_cRCurrent == value)
					return;

				_cRCurrent = value;
				RaisePropertyChanged(nameof(CRCurrent));
			}
		}
		public ushort CRDACCurrent
		{
			get => _cRDACCurrent;
			set
			{
				if (_cRDACCurrent == value)
					return;

				_cRDACCurrent = value;
				RaisePropertyChanged(nameof(CRDACCurrent));
			}
		}


		//==========================================================================================
		public BTAXXXFactoryViewModel(ModbusRtuDevice modbusDevice, ProductId id)
			: base("Factory", modbusDevice, id)
		{
			// The as operator yields null instead of throwing when the inherited ModbusRtuMaster
			// is of another type.
			_sfcMaster = ModbusRtuMaster as BTAXXXModbusRtuMaster;

			// Each command runs its method asynchronously; the generic forms receive the command
			// parameter from the view as a bool or a string.
			SysSetModebusAddrCommand    = ReactiveCommand.CreateFromTask(SetModbusAddr);
			SysSetSerialCommand         = ReactiveCommand.CreateFromTask(SetSystemSerial);
			SysSetHardVersionCommand    = ReactiveCommand.CreateFromTask(SetSystemHardversion);
			SysReadCommand              = ReactiveCommand.CreateFromTask(GetSystemParameters);
			ReadParaCommand             = ReactiveCommand.CreateFromTask(GetParameters);
			SetBTLEWorkModeCommand      = ReactiveCommand.CreateFromTask<bool>(SetBTLEWorkMode);
			// The string parameters carry numbers as text: "1" to "4" select a bound slot, and for
			// DAC output "0" means stop while any other integer means start.
			SetDACOutputCommand         = ReactiveCommand.CreateFromTask<string>(SetDACOutput);
			SetBoundMACCommand          = ReactiveCommand.CreateFromTask<string>(SetBoundMac);
			SetBoundNameCommand         = ReactiveCommand.CreateFromTask<string>(SetBoundName);
			SetBoundCRLocalizdMaxCommand = ReactiveCommand.CreateFromTask(SetBoundCRLocalizdMax);
			StartScanCommand            = ReactiveCommand.CreateFromTask<bool>(StartScan);
			ReadOnlineDeviceNumCommand  = ReactiveCommand.CreateFromTask<bool>(GetOnlineDevice);
		}
        
		/// <summary>
		/// Declared async void, so callers cannot await it, and an exception from one of the reads
		/// surfaces on the synchronization context, not in the caller.
		/// </summary>
		public async void OnLoaded()
		{
			// The flag is set before the first await, so a second call made while the reads are
			// still pending returns at once.
			if (_loaded)
				return;

			_loaded = true;

			// System parameters are read both before and after the device parameter read, so the
			// system block and Modbus address left on screen come from the last read.
			await GetSystemParameters();
			await GetParameters();
			await GetSystemParameters();

			// Reads slots 3, 2, 1 and then 0. Each successful read overwrites the shared display
			// properties, so ending on slot 0 leaves DeviceIndex at 0 with slot 0 on screen, and
			// all slots that read successfully are cached in Online.
			DeviceIndex = 3; await GetOnlineDevice();
			DeviceIndex = 2; await GetOnlineDevice();
			DeviceIndex = 1; await GetOnlineDevice();
			DeviceIndex = 0; await GetOnlineDevice();
		}


		/// <summary>
		/// 设置产品Serial
		/// </summary>
		public async Task SetSystemSerial()
		{
			// The serial text is sent as entered; the log line reports only the master's bool
			// result.
			if (await _sfcMaster.SysSetSerial(SysSerial))
			{
				Message += Environment.NewLine + "Set serial success!";
			}
			else
			{
				Message += Environment.NewLine + "Set serial failed!";
			}
		}

		/// <summary>
		/// 设置产品硬件版本号
		/// </summary>
		public async Task SetSystemHardversion()
		{
			if (await _sfcMaster.SysSetHardversion(SysHardVersion))
			{
				Message += Environment.NewLine + "Set hardversion success!";
			}
			else
			{
				Message += Environment.NewLine + "Set hardversion failed!";
			}
		}

		/// <summary>
		/// 设置modbus从机地址
		/// </summary>
		public async Task  SetModbusAddr()
		{
			// Sends SysModbusAddr as entered; the shown address is refreshed only by the next
			// GetSystemParameters read.
			if (await _sfcMaster.SetModbusAddr(SysModbusAddr))
			{
				Message += Environment.NewLine + "Set modbus address success!";
			}
			else
			{
				Message += Environment.NewLine + "Set modbus address failed!";
			}
		}

		/// <summary>
		/// 读取产品系统参数
		/// </summary>
		public async Task GetSystemParameters()
		{
			// With no device-specific master, it returns without logging anything.
			if (_sfcMaster == null)
				return;

			var Para = await _sfcMaster.GetSystemParametersAsync();

			// A null block means the read failed; all status fields and strings keep their
			// previous values.
			if (Para == null)
			{
				Message += Environment.NewLine + "Read system parameter failed!";
				return;
			}
			// Logged before the strings are decoded and before the separate Modbus address read,
			// which logs its own line.
			Message += Environment.NewLine + "Read system parameter success!";

			SysRunStatus      = Para.RunStatus;
			SysCommStatus     = Para.CommStatus;
			SysCalibStatus    = Para.CalibStatus;
			SysConfigStatus   = Para.ConfigStatus;
			SysProductNumber  = Para.ProductNumber;

			// A null char array becomes an empty string; otherwise the text is cut at the first
			// NUL, so 'A','B','\0','x' gives "AB". The same steps follow for Serial, HardVersion
			// and SoftVersion.
			SysDeviceName = new string(Para.DeviceName?? new char[]{});
			int index = SysDeviceName.IndexOf('\0');
			if (index != -1)
				SysDeviceName = SysDeviceName.Substring(0, index);	// 获取字符串的子字符串，去掉乱码
			SysSerial = new string(Para.Serial ?? new char[] { });
			index = SysSerial.IndexOf('\0');
			if (index != -1)
				SysSerial = SysSerial.Substring(0, index);	// 获取字符串的子字符串，去掉乱码
			SysHardVersion = new string(Para.HardVersion ?? new char[] { });
			index = SysHardVersion.IndexOf('\0');
			if (index != -1)
				SysHardVersion = SysHardVersion.Substring(0, index);	// 获取字符串的子字符串，去掉乱码
			SysSoftVersion = new string(Para.SoftVersion ?? new char[] { });
			index = SysSoftVersion.IndexOf('\0');
			if (index != -1)
				SysSoftVersion = SysSoftVersion.Substring(0, index);	// 获取字符串的子字符串，去掉乱码

			SysIsBrarelia    = Para.IsBrarelia;
			// Copies Para.Rsv into the seven-slot SysRsv one element at a time, bounded by the
			// length of the incoming array.
			for (int i = 0; i < Para.Rsv.Length; i++)	SysRsv[i] = Para.Rsv[i];
			
			// A separate request made only after the block read succeeded. Only the first returned
			// register is used, and a null result leaves SysModbusAddr unchanged.
			var modbus_addr = await _sfcMaster.GetModbusAddr();
			if (modbus_addr != null)
			{
				SysModbusAddr = modbus_addr[0];
				Message += Environment.NewLine + "Read modbus address success!";
			}
			else
			{
				Message += Environment.NewLine + "Read modbus address failed!";
			}
		}

		/// <summary>
		/// 读取设备参数
		/// </summary>
		public async Task GetParameters()
		{
			// One read returns all Bluetooth, DAC and bound-device settings; on null, only the
			// failure line is logged and every property keeps its value.
			var Para = await _sfcMaster.GetPara();

			if (Para != null)
			{
				BTLEMac = ModbusUtility.ConvertCharToString(Para.BTLEMac);
				BTLEVersion = ModbusUtility.ConvertCharToString(Para.BTLEVersion);

				// Maps the device's work mode to the view index: the observer value gives 0 and
				// any other value gives 1, the inverse of SetBTLEWorkMode.
				if (Para.BTLEWorkMode == _sfcMaster.BTLE_Observer)   BTLEModeIndex = 0;
				else                           BTLEModeIndex = 1;

				DAC4mA  = Para.DAC4mA;
				DAC20mA = Para.DAC20mA;

				BoundMac1 = ModbusUtility.ConvertCharToString(Para.BoundMac1);
				BoundMac2 = ModbusUtility.ConvertCharToString(Para.BoundMac2);
				BoundMac3 = ModbusUtility.ConvertCharToString(Para.BoundMac3);
				BoundMac4 = ModbusUtility.ConvertCharToString(Para.BoundMac4);

				BoundName1 = ModbusUtility.ConvertCharToString(Para.BoundName1);
				BoundName2 = ModbusUtility.ConvertCharToString(Para.BoundName2);
				BoundName3 = ModbusUtility.ConvertCharToString(Para.BoundName3);
				BoundName4 = ModbusUtility.ConvertCharToString(Para.BoundName4);

				// Needs at least four entries in BoundCRLocalizdMax; index 0 feeds slot 1, up to
				// index 3 for slot 4.
				BoundCRLocalizdMax1 = Para.BoundCRLocalizdMax[0];
				BoundCRLocalizdMax2 = Para.BoundCRLocalizdMax[1];
				BoundCRLocalizdMax3 = Para.BoundCRLocalizdMax[2];
				BoundCRLocalizdMax4 = Para.BoundCRLocalizdMax[3];

				// Bits 0 to 3 of the flag word map to slots 1 to 4, so 0x05 gives flags 1, 0, 1,
				// 0. Each flag is cleared first, so a clear bit always yields 0.
				ushort flag = Para.BoundCRFlag;
				BoundCRFlag1 = 0;
				if ((flag & (ushort)(0x01)) != 0) BoundCRFlag1 = 1;
				BoundCRFlag2 = 0;
				if ((flag & (ushort)(0x02)) != 0) BoundCRFlag2 = 1;
				BoundCRFlag3 = 0;
				if ((flag & (ushort)(0x04)) != 0) BoundCRFlag3 = 1;
				BoundCRFlag4 = 0;
				if ((flag & (ushort)(0x08)) != 0) BoundCRFlag4 = 1;

				Message += Environment.NewLine + "Read parameter success!";
			}
			else
			{
				Message += Environment.NewLine + "Read parameter failed!";
			}                                     
		}

		/// <summary>
		/// 设置蓝牙工作模式
		/// </summary>
		public async Task<bool> SetBTLEWorkMode()
		{
			// Index 0 selects the observer constant and every other index the peripheral constant,
			// both taken from the master.
			ushort mode;
			if (BTLEModeIndex == 0)
				mode = _sfcMaster.BTLE_Observer;
			else
				mode = _sfcMaster.BTLE_Perphral;

			bool res = await _sfcMaster.SetBTLEWorkMode(mode);
			if (res)
			{
				Message += Environment.NewLine + "Set buluetooth work mode success!";
			}
			else
			{
				Message += Environment.NewLine + "Set buluetooth work mode failed!";
			}
			// Returned so that StartScan can stop when the mode switch fails.
			return res;
		}

		/// <summary>
		/// 设置DAC Out
		/// </summary>
		public async Task<bool> SetDACOutput(string str)
		{
			// Channels 0 to 3 are accepted; 4 or more returns false with no message and no device
			// call.
			if (DACOutputIndex >= 4)
				return false;

			bool start;
			// "0" stops the output and any other integer, such as "1" or "-1", starts it;
			// Int32.Parse throws for text that is not an integer.
			if (Int32.Parse(str) == 0)	start = false;
			else						start = true;

			// The channel and mA value come from DACOutputIndex and DACOutputmA; the command
			// parameter only decides start or stop.
			bool res = await _sfcMaster.SetDACOutput(start, DACOutputIndex, DACOutputmA);
			if (res)
			{
				Message += Environment.NewLine + "Set current success!";
			}
			else
			{
				Message += Environment.NewLine + "Set current failed!";
			}
			return res;
		}

		/// <summary>
		/// 配置 Bound Mac
		/// </summary>
		public async Task SetBoundMac(string selection)
		{
			// The selection is a one-based slot number, and values outside 1 to 4 return without
			// logging. The device call uses the zero-based slot, so "3" sends BoundMac3 to slot 2.
			int sel = Int32.Parse(selection);
			if ((sel <= 0) || (sel > 4))
				return;

			string mac = "";
			if      (sel == 1)	mac = BoundMac1;
			else if (sel == 2)	mac = BoundMac2;
			else if (sel == 3)	mac = BoundMac3;
			else if (sel == 4)	mac = BoundMac4;

			if (await _sfcMaster.SetBoundMac(sel - 1, mac))
			{
				Message += Environment.NewLine + "Set bound mac " + sel.ToString() + " success!";
			}
			else
			{
				Message += Environment.NewLine + "Set bound mac " + sel.ToString() + " failed!";
			}
		}

		/// <summary>
		/// 配置 Bound Name
		/// </summary>
		public async Task SetBoundName(string selection)
		{
			// Same slot handling as SetBoundMac, applied to the name fields.
			int sel = Int32.Parse(selection);
			if ((sel <= 0) || (sel > 4))
				return;

			string name = "";
			if      (sel == 1)	name = BoundName1;
			else if (sel == 2)	name = BoundName2;
			else if (sel == 3)	name = BoundName3;
			else if (sel == 4)	name = BoundName4;

			if (await _sfcMaster.SetBoundName(sel - 1, name))
			{
				Message += Environment.NewLine + "Set bound name " + sel.ToString() + " success!";
			}
			else
			{
				Message += Environment.NewLine + "Set bound name " + sel.ToString() + " failed!";
			}

			// After the name write, whatever its result, the four BoundCR flags are packed into
			// one word and written. For example, flags 1, 0, 1, 0 give 0x05, the inverse of the
			// split in GetParameters.
			ushort flag = 0;
			if (BoundCRFlag1 != 0) flag |= (0x01);
			if (BoundCRFlag2 != 0) flag |= (0x02);
			if (BoundCRFlag3 != 0) flag |= (0x04);
			if (BoundCRFlag4 != 0) flag |= (0x08);
			if (await _sfcMaster.SetBoundCRFlag(flag))
			{
				Message += Environment.NewLine + "Set bound CR flag success!";
			}
			else
			{
				Message += Environment.NewLine + "Set bound CR flag failed!";
			}
		}

		/// <summary>
		/// 配置 Bound CR200 Localized Max 
		/// </summary>
		public async Task SetBoundCRLocalizdMax()
		{
			// The four values are sent together in slot order, with index 0 holding slot 1.
			ushort[] data = new ushort[4];
			data[0] = BoundCRLocalizdMax1;
			data[1] = BoundCRLocalizdMax2;
			data[2] = BoundCRLocalizdMax3;
			data[3] = BoundCRLocalizdMax4;

			if (await _sfcMaster.SetBoundCRLocalizdMax(data))
			{
				Message += Environment.NewLine + "Set bound CR-200 Localized Max success!";
			}
			else
			{
				Message += Environment.NewLine + "Set bound CR-200 Localized Max failed!";
			}
		}

		/// <summary>
		/// 启动扫描
		/// </summary>
		public async Task<bool> StartScan()
		{
			// Scanning runs in observer mode: if the index is not 0, it is set to 0 and written to
			// the device first. A failed write ends the method with false before any scan starts.
			bool flag = true;

			if (BTLEModeIndex != 0)
			{
				// The index change stays in the view even if the device rejects the mode write.
				BTLEModeIndex = 0;
				if (await SetBTLEWorkMode() == false)
					flag = false;
			}

			if (flag == false)
				return false;


			bool res = await _sfcMaster.StartScan();
			if (res)
			{
				Message += Environment.NewLine + "Start scan device success!";
				Message += Environment.NewLine + "Wait...";

				// Waits ten seconds before reading the count of scanned devices.
				await Task.Delay(10 * 1000);

				// Only Num[0] is used as the count. If the count read returns null, the method
				// still returns true and logs only that the count read failed.
				ushort[] Num = await _sfcMaster.GetScanDeviceNum();
				if (Num != null)
				{
					// The count is logged and then bounds the loop; with 0, no records are read.
					Message += Environment.NewLine + "Num: " + Num[0].ToString();
					for (int i = 0; i < Num[0]; i++)
					{
						// Each record is read by its zero-based index; a null record ends the
						// listing early, and "Finished!" is still logged.
						ushort[] Reg = await _sfcMaster.GetScanDevice(i);

						if (Reg == null)
							break;

						// Registers 0 to 7 are turned into bytes, and the first sixteen are copied
						// as chars for the name. Registers 8 to 15 give the MAC the same way,
						// reusing the same char buffer.
						byte[] bytes = ModbusUtility.GetAsciiBytes(Reg, 0, 8);
						char[] str = new char[16];
						for (int n = 0; n < 16; n++)
						{
							str[n] = (char)bytes[n];
						}
						string Name = ModbusUtility.ConvertCharToString(str);
						bytes = ModbusUtility.GetAsciiBytes(Reg, 8, 8);
						for (int n = 0; n < 16; n++)
						{
							str[n] = (char)bytes[n];
						}
						string Mac = ModbusUtility.ConvertCharToString(str);
						// Registers 17 and 16 are combined into the 32-bit serial number shown in
						// the log line.
						uint DeviceSN = ModbusUtility.GetUInt32(Reg[17], Reg[16]);

						Message += Environment.NewLine + i.ToString() + ": \t" + DeviceSN.ToString() + ", " + Name + ", " + Mac;
					}
					Message += Environment.NewLine + "Finished!";
				}
				else
				{
					Message += Environment.NewLine + "Get device number failed!";
				}
			}
			else
			{
				Message += Environment.NewLine + "Start scan device failed!";
			}
			// Reports only whether the scan started, not whether its results could be read.
			return res;
		}

		/// <summary>
		/// 读取在线设备
		/// </summary>
		public async Task<bool> GetOnlineDevice()
		{
			// Index 4 and above returns false with nothing logged; otherwise the read targets the
			// current DeviceIndex slot.
			if (DeviceIndex >= 4)
				return false;


			var device = await _sfcMaster.GetOnlineDevice(DeviceIndex);

			if (device != null)
			{
				// Caching the record lets DeviceSelectionChanged show this slot again without a
				// device read.
				Online[DeviceIndex] = device;

				PN = device.PN;
				// 54001, 54002 and 54007 map to LS-202, 54011 to LS-200 and 51006 to CR-200; any
				// other number leaves DeviceType at its previous text.
				if (PN == 54002 || PN == 54001 || PN == 54007)      DeviceType = "LS-202";
				else if (PN == 54011)                               DeviceType = "LS-200";
				else if (PN == 51006)                               DeviceType = "CR-200";

				SN = device.SN;
				// Status 0 shows as offline and any other value as online.
				if (device.Status == 0)     DeviceStatus = "OFF LINE";
				else                        DeviceStatus = "ON LINE";

				// Both sub-blocks are copied whatever DeviceType is, so the LS202 and CR200
				// property groups both come from this record.
				MeasureResult = device.LS202.MeasureResult;
				SectionalArea = device.LS202.SectionalArea;
				BucketMaxHeight = device.LS202.BucketMaxHeight;
				BucketMinHeight = device.LS202.BucketMinHeight;
				BatteryVoltage = device.LS202.BatteryVoltage;
				ErrorCode = device.LS202.ErrorCode;
				Dst = device.LS202.Dst;
				Level = device.LS202.Level;
				Volume = device.LS202.Volume;
				Dosage = device.LS202.Dosage;
				Remain = device.LS202.Remain;
				LSCurrent = device.LS202.Current;
				LSDACCurrent = device.LS202.DACCurrent;

				General = device.CR200.General;
				Localized = device.CR200.Localized;
				Temperature = device.CR200.Temperature;
				Battery = device.CR200.Battery;
				ErrorCode2 = device.CR200.ErrorCode;
				CRCurrent = device.CR200.Current;
				CRDACCurrent = device.CR200.DACCurrent;

				// The log numbers slots from 1, so index 0 appears as device 1.
				Message += Environment.NewLine + "Get online device " + (DeviceIndex + 1).ToString() + " success!";

				return true;
			}
			else
			{
				Message += Environment.NewLine + "Get online device " + (DeviceIndex + 1).ToString() + " failed!";
			}
			return false;
		}

		/// <summary>
		/// 缓存设备重新显示
		/// </summary>
		public bool DeviceSelectionChanged()
		{
			// Works only from the cache: a slot that has never been read successfully is null, and
			// the method then returns false without logging.
			if (DeviceIndex >= 4)
				return false;

			BTAXXX_OnlinDevice device = new BTAXXX_OnlinDevice();
			device = Online[DeviceIndex];
			if (device != null)
			{
				// Uses the same mapping and copying as GetOnlineDevice. When this slot's PN is
				// unrecognised, DeviceType keeps the text from the slot shown before.
				PN = device.PN;
				if (PN == 54002 || PN == 54001 || PN == 54007)      DeviceType = "LS-202";
				else if (PN == 54011)                               DeviceType = "LS-200";
				else if (PN == 51006)                               DeviceType = "CR-200";

				SN = device.SN;
				if (device.Status == 0)     DeviceStatus = "OFF LINE";
				else                        DeviceStatus = "ON LINE";

				MeasureResult = device.LS202.MeasureResult;
				SectionalArea = device.LS202.SectionalArea;
				BucketMaxHeight = device.LS202.BucketMaxHeight;
				BucketMinHeight = device.LS202.BucketMinHeight;
				BatteryVoltage = device.LS202.BatteryVoltage;
				ErrorCode = device.LS202.ErrorCode;
				Dst = device.LS202.Dst;
				Level = device.LS202.Level;
				Volume = device.LS202.Volume;
				Dosage = device.LS202.Dosage;
				Remain = device.LS202.Remain;
				LSCurrent = device.LS202.Current;
				LSDACCurrent = device.LS202.DACCurrent;

				General = device.CR200.General;
				Localized = device.CR200.Localized;
				Temperature = device.CR200.Temperature;
				Battery = device.CR200.Battery;
				ErrorCode2 = device.CR200.ErrorCode;
				CRCurrent = device.CR200.Current;
				CRDACCurrent = device.CR200.DACCurrent;

				// Logged one-based, like the read messages.
				Message += Environment.NewLine + "Change to online device " + (DeviceIndex + 1).ToString() + "!";

				return true;
			}

			return false;
		}

		//===============================================
		//Members

		private string                          _message;

		//System Para
		private ReactiveCommand                 _sysSetSerialCommand;
		private ReactiveCommand                 _sysSetHardVersionCommand;
		private ReactiveCommand                 _sysReadCommand;
		private uint                            _sysProductNumber;
		private string                          _sysDeviceName;
		private string                          _sysSerial;
		private string                          _sysHardVersion;
		private string                          _sysSoftVersion;
		private ushort                          _sysModbusAddr;
		private ReactiveCommand                 _sysSetModbusAddrCommand;

		private ReactiveCommand                 _readParaCommand;
		private string                          _btLEMac;
		private string                          _btLEVersion;
		private int                             _btLEModeIndex;
		private int                             _dacOutputIndex;
		private float                           _dacOutputmA;
		private ushort                          _dac4mA;
		private ushort                          _dac20mA;
		private string                          _boundMac1;
		private string                          _boundMac2;
		private string                          _boundMac3;
		private string                          _boundMac4;
		private string                          _boundName1;
		private string                          _boundName2;
		private string                          _boundName3;
		private string                          _boundName4;
		private ushort                          _boundCRLocalizdMax1;
		private ushort                          _boundCRLocalizdMax2;
		private ushort                          _boundCRLocalizdMax3;
		private ushort                          _boundCRLocalizdMax4;
		private ushort                          _boundCRFlag1;
		private ushort                          _boundCRFlag2;
		private ushort                          _boundCRFlag3;
		private ushort                          _boundCRFlag4;
		private ReactiveCommand                 _startScanCommand;
		private ReactiveCommand                 _setBoundMACCommand;
		private ReactiveCommand                 _setBoundNameCommand;
		private ReactiveCommand                 _setBoundCRLocalizdMaxCommand;
		private ReactiveCommand                 _setBTLEWorkModeCommand;
		private ReactiveCommand                 _setDACOutputCommand;

		private ReactiveCommand                 _readOnlineDeviceNumCommand;
		private int                             _deviceIndex;
		private uint                            _pn;
		private string                          _deviceType;
		private uint                            _sn;
		private string                          _deviceStatus;

		private ushort                          _measureResult;
		private float                           _sectionalArea;
		private float                           _bucketMaxHeight;
		private float                           _bucketMinHeight;
		private ushort                          _batteryVoltage;
		private ushort                          _errorCode;
		private float                           _dst;
		private float                           _level;
		private float                           _volume;
		private float                           _dosage;
		private float                           _remain;
		private float                           _lSCurrent;
		private ushort                          _lSDACCurrent;

		private float                           _general;
		private float                           _localized;
		private float                           _temperature;
		private ushort                          _battery;
		private ushort                          _errorCode2;
		private float                           _cRCurrent;
		private ushort                          _cRDACCurrent;
	}
}
