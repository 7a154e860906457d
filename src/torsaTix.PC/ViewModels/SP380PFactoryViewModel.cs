/*
 * Runs the factory tab for an SP380P device over Modbus. It reads the system, PTSA and polymer
 * parameter blocks from the device into bindable properties, lets an operator edit them, and
 * writes each block back whole. Calibration commands capture AD readings of a DI (blank) sample
 * and reference solutions into per-channel arrays. From those readings they derive slope, T1, T2
 * and per-gain compensation values, then store the results through the same block-write methods.
 * Every device call goes through the SP380 master taken from the base class, and every outcome is
 * appended to Message as a running log. The calibration steps need the DI measurement first,
 * because the later steps divide by it.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ReactiveUI;
using Acr.UserDialogs;
using System.IO;
using System.Windows;

using System.Text.RegularExpressions;
using torsaTix.Modbus;
using OxyPlot;
using OxyPlot.Series;
using System.Reactive;
using System.Reactive.Linq;




namespace torsaTix.PC.ViewModels
{
    /// <summary>
    /// View model for the "Factory" tab. The base class supplies ModbusRtuMaster and
    /// ExcelSP380PParaSave, which are used below. Nearly every public property here is a plain
    /// backing field plus a setter that raises PropertyChanged only when the value actually
    /// changes.
    /// </summary>
    public class SP380PFactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        /// <summary>
        /// The base class master, viewed as the SP380-specific master. All device reads and writes
        /// in this class go through it. Only GetPtsaParameters checks it for null before use.
        /// </summary>
        SP380ModbusRtuMaster _sfcMaster;
        /// <summary>
        /// Builds the optional firmware-boot view model and wires every command to its method. The
        /// base constructor receives the tab title "Factory" together with the device and product
        /// id.
        /// </summary>
        public SP380PFactoryViewModel(ModbusRtuDevice modbusDevice, torsaTix.Model.ProductId id)
            : base("Factory", modbusDevice, id)
        {

            // The "as" cast yields null when the base master is not an SP380ModbusRtuMaster. Most
            // methods below would then throw on their first device call.
            _sfcMaster = ModbusRtuMaster as SP380ModbusRtuMaster;

            // This is an exact type comparison, not "is". A subclass of TcpModbusRtuDevice
            // therefore takes the else branch and gets an upgrade view model.
            if(modbusDevice.GetType() == typeof(torsaTix.Modbus.TcpModbusRtuDevice))
            {
                // For a TCP device the upgrade UI is hidden and BootViewModel stays null. Any
                // binding or code that touches BootViewModel must allow for that.
                isSupportUprage = Visibility.Hidden;
            }
            else
            {
                isSupportUprage = Visibility.Visible;

                // The SP400BootViewModel is stored through the FileBootViewModel-typed property,
                // so it must be assignable to that type. It shares the same device and product id
                // as this tab.
                BootViewModel = new SP400BootViewModel(modbusDevice, id);
                BootViewModel.Info = "App  Mode";

                // Switches the nested firmware-update view model out of its user mode for this
                // factory tab.
                BootViewModel.UpdateFirmwareViewModel.isUser = false;
            }

            // For CreateFromTask the generic argument is the command result type, except for
            // SetWorkStatusCommand, where string is the parameter passed from the view. The
            // bool-returning methods therefore produce ReactiveCommand<Unit, bool>, matching the
            // property types declared below.
            SetWorkStatusCommand = ReactiveCommand.CreateFromTask<string>(SetWorkStatus);
            GetWorkStatusCommand = ReactiveCommand.CreateFromTask(GetWorkStatus);
            ParaSaveAsCsvCommand = ReactiveCommand.CreateFromTask<bool>(SP380PParaSave);
            SysSetSerialCommand = ReactiveCommand.CreateFromTask(SetSystemSerial);
            SysSetHardVersionCommand = ReactiveCommand.CreateFromTask(SetSystemHardversion);
            SysReadCommand = ReactiveCommand.CreateFromTask<bool>(GetSystemParameters);
            SetPowerOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysPowerOffTime);
            SetScreenOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysScreenOffTime);
            SysFactoryDefaultCommand = ReactiveCommand.CreateFromTask(SetFactoryDefault);
            ReadPtsaParaCommand = ReactiveCommand.CreateFromTask<bool>(GetPtsaParameters);
            WritePtsaParaCommand = ReactiveCommand.CreateFromTask<bool>(SetPtsaParameters);
            PtsaSet200PGACommand = ReactiveCommand.CreateFromTask<bool>(PtsaSetCompensationPGA200);
            PtsaSet100PGACommand = ReactiveCommand.CreateFromTask<bool>(PtsaSetCompensationPGA100);
            PtsaSet50PGACommand = ReactiveCommand.CreateFromTask<bool>(PtsaSetCompensationPGA50);
            PtsaSet20PGACommand = ReactiveCommand.CreateFromTask<bool>(PtsaSetCompensationPGA20);
            PtsaSet10PGACommand = ReactiveCommand.CreateFromTask<bool>(PtsaSetCompensationPGA10);
            PtsaSet5PGACommand = ReactiveCommand.CreateFromTask<bool>(PtsaSetCompensationPGA5);
            PtsaT2AutoSetCommand = ReactiveCommand.CreateFromTask(PtsaAutoSetT2);
            PtsaMeasureCommand = ReactiveCommand.CreateFromTask<bool>(PtsaReadValue);
            PtsatMeasureDICommand = ReactiveCommand.CreateFromTask<bool>(PtsaMeasureDI);
            PtsatMeasure100Command = ReactiveCommand.CreateFromTask<bool>(PtsaMeasure100);
            PtsatMeasureNO8Command = ReactiveCommand.CreateFromTask<bool>(PtsaMeasureNO8);
            // ReactiveCommand.Create over a method that returns Task<bool> emits the Task itself
            // as the command result. The command finishes as soon as the Task is created, while
            // the calibration and its device write continue afterwards. The same applies to
            // PtsatCaculateT1Command, PolymerCalibrateCommand and PolymerCaculateT2Command.
            PtsaCalibrateCommand = ReactiveCommand.Create(PtsaCalibrate);
            PtsaWriteSlopeCommand = ReactiveCommand.CreateFromTask<bool>(PtsaCalWriteSlope);
            PtsatCaculateT1Command = ReactiveCommand.Create(PtsaCaculateT1);
            PtsatWriteT1Command = ReactiveCommand.CreateFromTask<bool>(PtsaCalWriteT1);
            PtsatCaculateT2Command = ReactiveCommand.CreateFromTask<bool>(PtsaCaculateT2);
            ReadPolymerParaCommand = ReactiveCommand.CreateFromTask<bool>(ReadPolymerParameters);
            WritePolymerParaCommand = ReactiveCommand.CreateFromTask<bool>(WritePolymerParameters);
            PolymerMeasureDICommand= ReactiveCommand.CreateFromTask<bool>(PolymerMeasureDI);
            PolymerMeasure10Command = ReactiveCommand.CreateFromTask<bool>(PolymerMeasure10);
            PolymerMeasureNO8Command = ReactiveCommand.CreateFromTask<bool>(PolymerMeasureNO8);
            PolymerCalibrateCommand= ReactiveCommand.Create(PolymerCalibrate);
            PolymerWriteSlopeCommand= ReactiveCommand.CreateFromTask<bool>(PolymerCalWriteSlope);
            PolymerCaculateT2Command= ReactiveCommand.Create(PolymerCaculateT2);
            PolymerWriteT2Command= ReactiveCommand.CreateFromTask<bool>(PolymerCalWriteT2);
            PolymerMeasureCommand= ReactiveCommand.CreateFromTask<bool>(PolymerReadValue);
        }

        /// <summary>
        /// Set to true on the first OnLoaded call and never reset. Later calls do nothing, even
        /// when the first load stopped on a failed read.
        /// </summary>
        bool _loaded = false;
        /// <summary>
        /// Performs the initial device read when the view loads. Because it is async void, callers
        /// cannot await it or observe its exceptions. It reads in this order: work status, system
        /// parameters, PTSA block, polymer block.
        /// </summary>
        public async void OnLoaded()
        {
            if (_loaded == false)
            {
                
                // The flag is set before the first await. A second OnLoaded fired while the reads
                // are still pending therefore returns at once instead of starting a parallel read
                // sequence.
                _loaded = true;

                await GetWorkStatus();

                // A failed system read stops the sequence before PTSA, and a failed PTSA read
                // stops it before polymer. The failure text is already in Message, written by the
                // called method.
                if (await GetSystemParameters() == false)
                {
                    return;
                }
                if(await GetPtsaParameters()==false)
                {
                    return;
                }

                // The polymer read result is not checked because nothing follows it. A failure
                // shows only in Message.
                await ReadPolymerParameters();



            }
        }
        /// <summary>
        /// Backing field for the boot view model. It stays null when the constructor took the TCP
        /// branch.
        /// </summary>
        FileBootViewModel _BootViewModel;
        /// <summary>
        /// Exposes the firmware-boot view model to the view. The setter uses object.Equals so that
        /// reassigning the same instance raises no notification.
        /// </summary>
        public FileBootViewModel BootViewModel
        {
            get
            { return _BootViewModel; }
            set
            {
                if (object.Equals(_BootViewModel, value))
                    return;

                _BootViewModel = value;
                this.RaisePropertyChanged(nameof(BootViewModel));
            }
        }
        //SP380P parameters

        public Model.SP380P_PPPara PtsaPara = null;
        /// <summary>
        /// PolymerPara and the PtsaPara field above cache the last parameter block read from or
        /// written to the device. The read methods replace them with a fresh object, and a failed
        /// read sets them to null. SP380PParaSave reads a block again only when its cache is null,
        /// so after a failed read the next save re-reads the device.
        /// </summary>
        public Model.SP380P_PPPara PolymerPara = null;
        #region Get\Set SP380P Parameter and Data from SFC
        /// <summary>
        /// Every command property in this class follows the same pattern. It holds a private field,
        /// assigned once in the constructor, and a setter that raises PropertyChanged only when a
        /// different instance is set.
        /// </summary>
        ReactiveCommand<Unit, Unit> _SysSetSerialCommand;
        public ReactiveCommand<Unit, Unit> SysSetSerialCommand
        {
            get { return _SysSetSerialCommand; }
            set
            {
                if (object.Equals(_SysSetSerialCommand, value)) return;
                _SysSetSerialCommand = value;
                this.RaisePropertyChanged(nameof(SysSetSerialCommand));
            }
        }
        ReactiveCommand<Unit, Unit> _SysSetHardVersionCommand;
        public ReactiveCommand<Unit, Unit> SysSetHardVersionCommand
        {
            get { return _SysSetHardVersionCommand; }
            set
            {
                if (object.Equals(_SysSetHardVersionCommand, value)) return;
                _SysSetHardVersionCommand = value;
                this.RaisePropertyChanged(nameof(SysSetHardVersionCommand));
            }
        }
       
        /// <summary>
        /// Runs GetSystemParameters. Its bool result is true when the system block was read, even
        /// if the power-off or screen-off time reads then failed.
        /// </summary>
        ReactiveCommand<Unit, bool> _SysReadCommand;
        public ReactiveCommand<Unit, bool> SysReadCommand
        {
            get { return _SysReadCommand; }
            set
            {
                if (object.Equals(_SysReadCommand, value)) return;
                _SysReadCommand = value;
                this.RaisePropertyChanged(nameof(SysReadCommand));
            }
        }
        

        ReactiveCommand<Unit, Unit> _SysFactoryDefaultCommand;
        public ReactiveCommand<Unit, Unit> SysFactoryDefaultCommand
        {
            get { return _SysFactoryDefaultCommand; }
            set
            {
                if (object.Equals(_SysFactoryDefaultCommand, value)) return;
                _SysFactoryDefaultCommand = value;
                this.RaisePropertyChanged(nameof(SysFactoryDefaultCommand));
            }
        }
        /// <summary>
        /// Takes the work-status selection string from the view. SetWorkStatus treats "factory"
        /// specially and any other string as the user status.
        /// </summary>
        ReactiveCommand<string, Unit> _SetWorkStatusCommand;
        public ReactiveCommand<string, Unit> SetWorkStatusCommand
        {
            get { return _SetWorkStatusCommand; }
            set
            {
                if (object.Equals(_SetWorkStatusCommand, value)) return;
                _SetWorkStatusCommand = value;
                this.RaisePropertyChanged(nameof(SetWorkStatusCommand));
            }
        }
        ReactiveCommand<Unit, Unit> _GetWorkStatusCommand;
        public ReactiveCommand<Unit, Unit> GetWorkStatusCommand
        {
            get { return _GetWorkStatusCommand; }
            set
            {
                if (object.Equals(_GetWorkStatusCommand, value)) return;
                _GetWorkStatusCommand = value;
                this.RaisePropertyChanged(nameof(GetWorkStatusCommand));
            }
        }
        
        ReactiveCommand<Unit, Unit> _SetPowerOffTimeCommand;
        public ReactiveCommand<Unit, Unit> SetPowerOffTimeCommand
        {
            get { return _SetPowerOffTimeCommand; }
            set
            {
                if (object.Equals(_SetPowerOffTimeCommand, value)) return;
                _SetPowerOffTimeCommand = value;
                this.RaisePropertyChanged(nameof(SetPowerOffTimeCommand));
            }
        }
        ReactiveCommand<Unit, Unit> _SetScreenOffTimeCommand;
        public ReactiveCommand<Unit, Unit> SetScreenOffTimeCommand
        {
            get { return _SetScreenOffTimeCommand; }
            set
            {
                if (object.Equals(_SetScreenOffTimeCommand, value)) return;
                _SetScreenOffTimeCommand = value;
                this.RaisePropertyChanged(nameof(SetScreenOffTimeCommand));
            }
        }
        /// <summary>
        /// Runs SP380PParaSave. It emits true only when both cached parameter blocks are available
        /// and the CSV save succeeds.
        /// </summary>
        ReactiveCommand<Unit, bool> _ParaSaveAsCsvCommand;
        public ReactiveCommand<Unit, bool> ParaSaveAsCsvCommand
        {
            get { return _ParaSaveAsCsvCommand; }
            set
            {
                if (object.Equals(_ParaSaveAsCsvCommand, value)) return;
                _ParaSaveAsCsvCommand = value;
                this.RaisePropertyChanged(nameof(ParaSaveAsCsvCommand));
            }
        }

        




        #region UnwriteProperties - In process work - I don't know his usage
        /// <summary>
        /// These status words and the other plain public fields here raise no PropertyChanged. They
        /// are filled from the system block by GetSystemParameters, and a bound view does not see
        /// later changes to them.
        /// </summary>
        public ushort SysRunStatus;
        public ushort SysCommStatus;
        public ushort SysCalibStatus;
        public ushort SysConfigStatus;
        uint _SysProductNumber;
        /// <summary>
        /// Product number read from the system block. SP380PParaSave copies it into the CSV record
        /// as PN.
        /// </summary>
        public uint SysProductNumber
        {
            get { return _SysProductNumber; }
            set
            {
                if (_SysProductNumber != value)
                {
                    _SysProductNumber = value;
                    this.RaisePropertyChanged(nameof(SysProductNumber));
                }
            }
        }
        string _SysDeviceName;
        /// <summary>
        /// String properties compare ordinally, so a change in letter case still counts as a
        /// change. Assigning null over null raises nothing.
        /// </summary>
        public string SysDeviceName
        {
            get { return _SysDeviceName; }
            set
            {
                if (String.Equals(_SysDeviceName, value, StringComparison.Ordinal)) return;
                _SysDeviceName = value;
                this.RaisePropertyChanged(nameof(SysDeviceName));
            }
        }
        string _SysSerial;
        public string SysSerial
        {
            get { return _SysSerial; }
            set
            {
                if (String.Equals(_SysSerial, value, StringComparison.Ordinal)) return;
                _SysSerial = value;
                this.RaisePropertyChanged(nameof(SysSerial));
            }
        }
        string _SysHardVersion;
        public string SysHardVersion
        {
            get { return _SysHardVersion; }
            set
            {
                if (String.Equals(_SysHardVersion, value, StringComparison.Ordinal)) return;
                _SysHardVersion = value;
                this.RaisePropertyChanged(nameof(SysHardVersion));
            }
        }
        string _SysSoftVersion;
        public string SysSoftVersion
        {
            get { return _SysSoftVersion; }
            set
            {
                if (String.Equals(_SysSoftVersion, value, StringComparison.Ordinal)) return;
                _SysSoftVersion = value;
                this.RaisePropertyChanged(nameof(SysSoftVersion));
            }
        }
        /// <summary>
        /// Copied verbatim from the system block's IsBrarelia word by GetSystemParameters. It is a
        /// plain field without change notification.
        /// </summary>
        public ushort SysIsBrarelia;
        ushort _PowerOffTime;
        /// <summary>
        /// Written to the device by SetSysPowerOffTime. GetSystemParameters only assigns it when
        /// the device returns a non-zero value, because zero is treated there as a failed read.
        /// </summary>
        public ushort PowerOffTime
        {
            get { return _PowerOffTime; }
            set
            {
                if (_PowerOffTime != value)
                {
                    _PowerOffTime = value;
                    this.RaisePropertyChanged(nameof(PowerOffTime));
                }
            }
        }
        ushort _ScreenOffTime;
        /// <summary>
        /// Written to the device by SetSysScreenOffTime. GetSystemParameters reads it only after a
        /// successful power-off read, and only a non-zero reply updates it.
        /// </summary>
        public ushort ScreenOffTime
        {
            get { return _ScreenOffTime; }
            set
            {
                if (_ScreenOffTime != value)
                {
                    _ScreenOffTime = value;
                    this.RaisePropertyChanged(nameof(ScreenOffTime));
                }
            }
        }

      

        ReactiveCommand<Unit, bool> _ReadPtsaParaCommand;

        /// <summary>
        /// Runs GetPtsaParameters. That overwrites every Ptsa property with the device values,
        /// discarding any unsaved edits.
        /// </summary>
        public ReactiveCommand<Unit, bool> ReadPtsaParaCommand
        {
            get { return _ReadPtsaParaCommand; }
            set
            {
                if (object.Equals(_ReadPtsaParaCommand, value)) return;
                _ReadPtsaParaCommand = value;
                this.RaisePropertyChanged(nameof(ReadPtsaParaCommand));
            }
        }
        ReactiveCommand<Unit, bool> _WritePtsaParaCommand;

        /// <summary>
        /// Runs SetPtsaParameters. That rebuilds the PTSA block from the Ptsa properties and writes
        /// the whole block, so every field is sent, not just edited ones.
        /// </summary>
        public ReactiveCommand<Unit, bool> WritePtsaParaCommand
        {
            get { return _WritePtsaParaCommand; }
            set
            {
                if (object.Equals(_WritePtsaParaCommand, value)) return;
                _WritePtsaParaCommand = value;
                this.RaisePropertyChanged(nameof(WritePtsaParaCommand));
            }
        }

        ReactiveCommand<Unit, bool> _PtsaMeasureCommand;
        public ReactiveCommand<Unit, bool> PtsaMeasureCommand
        {
            get { return _PtsaMeasureCommand; }
            set
            {
                if (object.Equals(_PtsaMeasureCommand, value)) return;
                _PtsaMeasureCommand = value;
                this.RaisePropertyChanged(nameof(PtsaMeasureCommand));
            }
        }
        float _Ptsaf;
        /// <summary>
        /// Maps to the block's f1 field. The slope calibration writes PtsaCalSlope here, and the
        /// measurement formulas in this class divide by or multiply with it.
        /// </summary>
        public float Ptsaf
        {
            get { return _Ptsaf; }
            set
            {
                if (_Ptsaf != value)
                {
                    _Ptsaf = value;
                    this.RaisePropertyChanged(nameof(Ptsaf));
                }
            }
        }
        float _PtsaT1;
        /// <summary>
        /// Maps to the block's t1 field. It enters the formulas as the weight on the s410 ratio
        /// added to the t365 ratio, and the NO.8 calibration replaces it with PtsaCalT1.
        /// </summary>
        public float PtsaT1
        {
            get { return _PtsaT1; }
            set
            {
                if (_PtsaT1 != value)
                {
                    _PtsaT1 = value;
                    this.RaisePropertyChanged(nameof(PtsaT1));
                }
            }
        }
        float _PtsaT2;
        /// <summary>
        /// Maps to the block's t2 field. The formulas use it as t2 times (s410 ratio minus one); it
        /// is set by PtsaCaculateT2 and searched for by PtsaAutoSetT2.
        /// </summary>
        public float PtsaT2
        {
            get { return _PtsaT2; }
            set
            {
                if (_PtsaT2 != value)
                {
                    _PtsaT2 = value;
                    this.RaisePropertyChanged(nameof(PtsaT2));
                }
            }
        }
        ushort _PtsaT365DI;
        /// <summary>
        /// Stored DI reference AD values from the device block. _PTSA2CompensationSet divides the
        /// live t365 and s410 AD readings by the T365 and S410 values and scales its result by the
        /// S365 value.
        /// </summary>
        public ushort PtsaT365DI
        {
            get { return _PtsaT365DI; }
            set
            {
                if (_PtsaT365DI != value)
                {
                    _PtsaT365DI = value;
                    this.RaisePropertyChanged(nameof(PtsaT365DI));
                }
            }
        }
        ushort _PtsaS365DI;
        public ushort PtsaS365DI
        {
            get { return _PtsaS365DI; }
            set
            {
                if (_PtsaS365DI != value)
                {
                    _PtsaS365DI = value;
                    this.RaisePropertyChanged(nameof(PtsaS365DI));
                }
            }
        }
        ushort _PtsaS410DI;
        public ushort PtsaS410DI
        {
            get { return _PtsaS410DI; }
            set
            {
                if (_PtsaS410DI != value)
                {
                    _PtsaS410DI = value;
                    this.RaisePropertyChanged(nameof(PtsaS410DI));
                }
            }
        }
        ushort _PtsaS470DI;
        public ushort PtsaS470DI
        {
            get { return _PtsaS470DI; }
            set
            {
                if (_PtsaS470DI != value)
                {
                    _PtsaS470DI = value;
                    this.RaisePropertyChanged(nameof(PtsaS470DI));
                }
            }
        }
        ushort _PtsacT365;
        /// <summary>
        /// Per-channel values from the block that the AD tables print in their Current column next
        /// to each fresh reading.
        /// </summary>
        public ushort PtsacT365
        {
            get { return _PtsacT365; }
            set
            {
                if (_PtsacT365 != value)
                {
                    _PtsacT365 = value;
                    this.RaisePropertyChanged(nameof(PtsacT365));
                }
            }
        }
        ushort _PtsacS365;
        public ushort PtsacS365
        {
            get { return _PtsacS365; }
            set
            {
                if (_PtsacS365 != value)
                {
                    _PtsacS365 = value;
                    this.RaisePropertyChanged(nameof(PtsacS365));
                }
            }
        }
        ushort _PtsacS410;
        public ushort PtsacS410
        {
            get { return _PtsacS410; }
            set
            {
                if (_PtsacS410 != value)
                {
                    _PtsacS410 = value;
                    this.RaisePropertyChanged(nameof(PtsacS410));
                }
            }
        }
        ushort _PtsacS470;
        public ushort PtsacS470
        {
            get { return _PtsacS470; }
            set
            {
                if (_PtsacS470 != value)
                {
                    _PtsacS470 = value;
                    this.RaisePropertyChanged(nameof(PtsacS470));
                }
            }
        }
        ushort _PtsaT365PGA;
        /// <summary>
        /// Per-channel PGA words copied to and from the block unchanged. The compensation routine
        /// picks its gain from its index argument, not from these values.
        /// </summary>
        public ushort PtsaT365PGA
        {
            get { return _PtsaT365PGA; }
            set
            {
                if (_PtsaT365PGA != value)
                {
                    _PtsaT365PGA = value;
                    this.RaisePropertyChanged(nameof(PtsaT365PGA));
                }
            }
        }
        ushort _PtsaS365PGA;
        public ushort PtsaS365PGA
        {
            get { return _PtsaS365PGA; }
            set
            {
                if (_PtsaS365PGA != value)
                {
                    _PtsaS365PGA = value;
                    this.RaisePropertyChanged(nameof(PtsaS365PGA));
                }
            }
        }
        ushort _PtsaS410PGA;
        public ushort PtsaS410PGA
        {
            get { return _PtsaS410PGA; }
            set
            {
                if (_PtsaS410PGA != value)
                {
                    _PtsaS410PGA = value;
                    this.RaisePropertyChanged(nameof(PtsaS410PGA));
                }
            }
        }
        ushort _PtsaS470PGA;
        public ushort PtsaS470PGA
        {
            get { return _PtsaS470PGA; }
            set
            {
                if (_PtsaS470PGA != value)
                {
                    _PtsaS470PGA = value;
                    this.RaisePropertyChanged(nameof(PtsaS470PGA));
                }
            }
        }
        float _PtsaSolution;
        /// <summary>
        /// Shown as float, but the block stores it as ushort. SetPtsaParameters truncates it on
        /// write, so 99.7 becomes 99.
        /// </summary>
        public float PtsaSolution
        {
            get { return _PtsaSolution; }
            set
            {
                if (_PtsaSolution != value)
                {
                    _PtsaSolution = value;
                    this.RaisePropertyChanged(nameof(PtsaSolution));
                }
            }
        }
        float _PtsaMinValue;
        /// <summary>
        /// Range limits written into the block. Both calibration writers reset them to the solution
        /// value minus and plus 2, giving 98 to 102 for solution 100.
        /// </summary>
        public float PtsaMinValue
        {
            get { return _PtsaMinValue; }
            set
            {
                if (_PtsaMinValue != value)
                {
                    _PtsaMinValue = value;
                    this.RaisePropertyChanged(nameof(PtsaMinValue));
                }
            }
        }
        float _PtsaMaxValue;
        public float PtsaMaxValue
        {
            get { return _PtsaMaxValue; }
            set
            {
                if (_PtsaMaxValue != value)
                {
                    _PtsaMaxValue = value;
                    this.RaisePropertyChanged(nameof(PtsaMaxValue));
                }
            }
        }
        float _PtsaColorThreshold;
        public float PtsaColorThreshold
        {
            get { return _PtsaColorThreshold; }
            set
            {
                if (_PtsaColorThreshold != value)
                {
                    _PtsaColorThreshold = value;
                    this.RaisePropertyChanged(nameof(PtsaColorThreshold));
                }
            }
        }
        float _PtsaTurbThreshold;
        public float PtsaTurbThreshold
        {
            get { return _PtsaTurbThreshold; }
            set
            {
                if (_PtsaTurbThreshold != value)
                {
                    _PtsaTurbThreshold = value;
                    this.RaisePropertyChanged(nameof(PtsaTurbThreshold));
                }
            }
        }
        string _PtsaProductName;
        /// <summary>
        /// Name text for the block. SetPtsaParameters also converts it into the block's
        /// fixed-length character array.
        /// </summary>
        public string PtsaProductName
        {
            get { return _PtsaProductName; }
            set
            {
                if (String.Equals(_PtsaProductName, value, StringComparison.Ordinal)) return;
                _PtsaProductName = value;
                this.RaisePropertyChanged(nameof(PtsaProductName));
            }
        }
        float _PtsaProductFactor;
        public float PtsaProductFactor
        {
            get { return _PtsaProductFactor; }
            set
            {
                if (_PtsaProductFactor != value)
                {
                    _PtsaProductFactor = value;
                    this.RaisePropertyChanged(nameof(PtsaProductFactor));
                }
            }
        }

        /// <summary>
        /// Calibration result word copied to and from the block unchanged. It is a plain field
        /// without change notification.
        /// </summary>
        public ushort PtsaCalibResult;
        string _PtsasCalibResult;
        public string PtsasCalibResult
        {
            get { return _PtsasCalibResult; }
            set
            {
                if (String.Equals(_PtsasCalibResult, value, StringComparison.Ordinal)) return;
                _PtsasCalibResult = value;
                this.RaisePropertyChanged(nameof(PtsasCalibResult));
            }
        }

        ushort _PtsaS365SwitchGate;
        /// <summary>
        /// Copied to and from the block unchanged. No logic in this class reads it.
        /// </summary>
        public ushort PtsaS365SwitchGate
        {
            get { return _PtsaS365SwitchGate; }
            set
            {
                if (_PtsaS365SwitchGate != value)
                {
                    _PtsaS365SwitchGate = value;
                    this.RaisePropertyChanged(nameof(PtsaS365SwitchGate));
                }
            }
        }
        ushort _PtsaT365d;
        public ushort PtsaT365d
        {
            get { return _PtsaT365d; }
            set
            {
                if (_PtsaT365d != value)
                {
                    _PtsaT365d = value;
                    this.RaisePropertyChanged(nameof(PtsaT365d));
                }
            }
        }
        ushort _PtsaS365d;
        public ushort PtsaS365d
        {
            get { return _PtsaS365d; }
            set
            {
                if (_PtsaS365d != value)
                {
                    _PtsaS365d = value;
                    this.RaisePropertyChanged(nameof(PtsaS365d));
                }
            }
        }
        ushort _PtsaS410d;
        public ushort PtsaS410d
        {
            get { return _PtsaS410d; }
            set
            {
                if (_PtsaS410d != value)
                {
                    _PtsaS410d = value;
                    this.RaisePropertyChanged(nameof(PtsaS410d));
                }
            }
        }
        ushort _PtsaS470d;
        public ushort PtsaS470d
        {
            get { return _PtsaS470d; }
            set
            {
                if (_PtsaS470d != value)
                {
                    _PtsaS470d = value;
                    this.RaisePropertyChanged(nameof(PtsaS470d));
                }
            }
        }
        float _PtsaOriginScmp0;
        /// <summary>
        /// Compensation values for the eight gain slots. Index 0 to 7 in _PTSA2CompensationSet
        /// corresponds to PGA 1, 2, 5, 10, 20, 50, 100 and 200, and to the originScmp0 to
        /// originScmp7 properties.
        /// </summary>
        public float PtsaOriginScmp0
        {
            get { return _PtsaOriginScmp0; }
            set
            {
                if (_PtsaOriginScmp0 != value)
                {
                    _PtsaOriginScmp0 = value;
                    this.RaisePropertyChanged(nameof(PtsaOriginScmp0));
                }
            }
        }
        float _PtsaOriginScmp1;
        public float PtsaOriginScmp1
        {
            get { return _PtsaOriginScmp1; }
            set
            {
                if (_PtsaOriginScmp1 != value)
                {
                    _PtsaOriginScmp1 = value;
                    this.RaisePropertyChanged(nameof(PtsaOriginScmp1));
                }
            }
        }
        float _PtsaOriginScmp2;
        public float PtsaOriginScmp2
        {
            get { return _PtsaOriginScmp2; }
            set
            {
                if (_PtsaOriginScmp2 != value)
                {
                    _PtsaOriginScmp2 = value;
                    this.RaisePropertyChanged(nameof(PtsaOriginScmp2));
                }
            }
        }
        float _PtsaOriginScmp3;
        public float PtsaOriginScmp3
        {
            get { return _PtsaOriginScmp3; }
            set
            {
                if (_PtsaOriginScmp3 != value)
                {
                    _PtsaOriginScmp3 = value;
                    this.RaisePropertyChanged(nameof(PtsaOriginScmp3));
                }
            }
        }
        float _PtsaOriginScmp4;
        public float PtsaOriginScmp4
        {
            get { return _PtsaOriginScmp4; }
            set
            {
                if (_PtsaOriginScmp4 != value)
                {
                    _PtsaOriginScmp4 = value;
                    this.RaisePropertyChanged(nameof(PtsaOriginScmp4));
                }
            }
        }
        float _PtsaOriginScmp5;
        public float PtsaOriginScmp5
        {
            get { return _PtsaOriginScmp5; }
            set
            {
                if (_PtsaOriginScmp5 != value)
                {
                    _PtsaOriginScmp5 = value;
                    this.RaisePropertyChanged(nameof(PtsaOriginScmp5));
                }
            }
        }
        float _PtsaOriginScmp6;
        public float PtsaOriginScmp6
        {
            get { return _PtsaOriginScmp6; }
            set
            {
                if (_PtsaOriginScmp6 != value)
                {
                    _PtsaOriginScmp6 = value;
                    this.RaisePropertyChanged(nameof(PtsaOriginScmp6));
                }
            }
        }
        float _PtsaOriginScmp7;
        public float PtsaOriginScmp7
        {
            get { return _PtsaOriginScmp7; }
            set
            {
                if (_PtsaOriginScmp7 != value)
                {
                    _PtsaOriginScmp7 = value;
                    this.RaisePropertyChanged(nameof(PtsaOriginScmp7));
                }
            }
        }
        float _PtsaGainIndexV0;
        /// <summary>
        /// Eight per-gain values copied to and from the block's gainIndexV array. Nothing else in
        /// this class reads or computes them.
        /// </summary>
        public float PtsaGainIndexV0
        {
            get { return _PtsaGainIndexV0; }
            set
            {
                if (_PtsaGainIndexV0 != value)
                {
                    _PtsaGainIndexV0 = value;
                    this.RaisePropertyChanged(nameof(PtsaGainIndexV0));
                }
            }
        }
        float _PtsaGainIndexV1;
        public float PtsaGainIndexV1
        {
            get { return _PtsaGainIndexV1; }
            set
            {
                if (_PtsaGainIndexV1 != value)
                {
                    _PtsaGainIndexV1 = value;
                    this.RaisePropertyChanged(nameof(PtsaGainIndexV1));
                }
            }
        }
        float _PtsaGainIndexV2;
        public float PtsaGainIndexV2
        {
            get { return _PtsaGainIndexV2; }
            set
            {
                if (_PtsaGainIndexV2 != value)
                {
                    _PtsaGainIndexV2 = value;
                    this.RaisePropertyChanged(nameof(PtsaGainIndexV2));
                }
            }
        }
        float _PtsaGainIndexV3;
        public float PtsaGainIndexV3
        {
            get { return _PtsaGainIndexV3; }
            set
            {
                if (_PtsaGainIndexV3 != value)
                {
                    _PtsaGainIndexV3 = value;
                    this.RaisePropertyChanged(nameof(PtsaGainIndexV3));
                }
            }
        }
        float _PtsaGainIndexV4;
        public float PtsaGainIndexV4
        {
            get { return _PtsaGainIndexV4; }
            set
            {
                if (_PtsaGainIndexV4 != value)
                {
                    _PtsaGainIndexV4 = value;
                    this.RaisePropertyChanged(nameof(PtsaGainIndexV4));
                }
            }
        }
        float _PtsaGainIndexV5;
        public float PtsaGainIndexV5
        {
            get { return _PtsaGainIndexV5; }
            set
            {
                if (_PtsaGainIndexV5 != value)
                {
                    _PtsaGainIndexV5 = value;
                    this.RaisePropertyChanged(nameof(PtsaGainIndexV5));
                }
            }
        }
        float _PtsaGainIndexV6;
        public float PtsaGainIndexV6
        {
            get { return _PtsaGainIndexV6; }
            set
            {
                if (_PtsaGainIndexV6 != value)
                {
                    _PtsaGainIndexV6 = value;
                    this.RaisePropertyChanged(nameof(PtsaGainIndexV6));
                }
            }
        }
        float _PtsaGainIndexV7;
        public float PtsaGainIndexV7
        {
            get { return _PtsaGainIndexV7; }
            set
            {
                if (_PtsaGainIndexV7 != value)
                {
                    _PtsaGainIndexV7 = value;
                    this.RaisePropertyChanged(nameof(PtsaGainIndexV7));
                }
            }
        }
        float _PtsaSolution200PGA;
        /// <summary>
        /// Operator-entered value of the solution measured for the PGA 200 compensation.
        /// PtsaSetCompensationPGA200 passes it as the target value. The other PtsaSolutionNNPGA
        /// properties do the same for their gain.
        /// </summary>
        public float PtsaSolution200PGA
        {
            get { return _PtsaSolution200PGA; }
            set
            {
                if (_PtsaSolution200PGA != value)
                {
                    _PtsaSolution200PGA = value;
                    this.RaisePropertyChanged(nameof(PtsaSolution200PGA));
                }
            }
        }
        ReactiveCommand<Unit, bool> _PtsaSet200PGACommand;
        /// <summary>
        /// Runs the compensation for gain slot 7, PGA 200. The result is false when the parameter
        /// read, the AD read or the final block write fails.
        /// </summary>
        public ReactiveCommand<Unit, bool> PtsaSet200PGACommand
        {
            get { return _PtsaSet200PGACommand; }
            set
            {
                if (object.Equals(_PtsaSet200PGACommand, value)) return;
                _PtsaSet200PGACommand = value;
                this.RaisePropertyChanged(nameof(PtsaSet200PGACommand));
            }
        }
        float _PtsaSolution100PGA;
        public float PtsaSolution100PGA
        {
            get { return _PtsaSolution100PGA; }
            set
            {
                if (_PtsaSolution100PGA != value)
                {
                    _PtsaSolution100PGA = value;
                    this.RaisePropertyChanged(nameof(PtsaSolution100PGA));
                }
            }
        }
        ReactiveCommand<Unit, bool> _PtsaSet100PGACommand;
        public ReactiveCommand<Unit, bool> PtsaSet100PGACommand
        {
            get { return _PtsaSet100PGACommand; }
            set
            {
                if (object.Equals(_PtsaSet100PGACommand, value)) return;
                _PtsaSet100PGACommand = value;
                this.RaisePropertyChanged(nameof(PtsaSet100PGACommand));
            }
        }
        float _PtsaSolution50PGA;
        public float PtsaSolution50PGA
        {
            get { return _PtsaSolution50PGA; }
            set
            {
                if (_PtsaSolution50PGA != value)
                {
                    _PtsaSolution50PGA = value;
                    this.RaisePropertyChanged(nameof(PtsaSolution50PGA));
                }
            }
        }
        ReactiveCommand<Unit, bool> _PtsaSet50PGACommand;
        public ReactiveCommand<Unit, bool> PtsaSet50PGACommand
        {
            get { return _PtsaSet50PGACommand; }
            set
            {
                if (object.Equals(_PtsaSet50PGACommand, value)) return;
                _PtsaSet50PGACommand = value;
                this.RaisePropertyChanged(nameof(PtsaSet50PGACommand));
            }
        }
        float _PtsaSolution20PGA;
        public float PtsaSolution20PGA
        {
            get { return _PtsaSolution20PGA; }
            set
            {
                if (_PtsaSolution20PGA != value)
                {
                    _PtsaSolution20PGA = value;
                    this.RaisePropertyChanged(nameof(PtsaSolution20PGA));
                }
            }
        }
        ReactiveCommand<Unit, bool> _PtsaSet20PGACommand;
        public ReactiveCommand<Unit, bool> PtsaSet20PGACommand
        {
            get { return _PtsaSet20PGACommand; }
            set
            {
                if (object.Equals(_PtsaSet20PGACommand, value)) return;
                _PtsaSet20PGACommand = value;
                this.RaisePropertyChanged(nameof(PtsaSet20PGACommand));
            }
        }
        float _PtsaSolution10PGA;
        public float PtsaSolution10PGA
        {
            get { return _PtsaSolution10PGA; }
            set
            {
                if (_PtsaSolution10PGA != value)
                {
                    _PtsaSolution10PGA = value;
                    this.RaisePropertyChanged(nameof(PtsaSolution10PGA));
                }
            }
        }
        ReactiveCommand<Unit, bool> _PtsaSet10PGACommand;
        public ReactiveCommand<Unit, bool> PtsaSet10PGACommand
        {
            get { return _PtsaSet10PGACommand; }
            set
            {
                if (object.Equals(_PtsaSet10PGACommand, value)) return;
                _PtsaSet10PGACommand = value;
                this.RaisePropertyChanged(nameof(PtsaSet10PGACommand));
            }
        }
        float _PtsaSolution5PGA;
        public float PtsaSolution5PGA
        {
            get { return _PtsaSolution5PGA; }
            set
            {
                if (_PtsaSolution5PGA != value)
                {
                    _PtsaSolution5PGA = value;
                    this.RaisePropertyChanged(nameof(PtsaSolution5PGA));
                }
            }
        }
        ReactiveCommand<Unit, bool> _PtsaSet5PGACommand;
        public ReactiveCommand<Unit, bool> PtsaSet5PGACommand
        {
            get { return _PtsaSet5PGACommand; }
            set
            {
                if (object.Equals(_PtsaSet5PGACommand, value)) return;
                _PtsaSet5PGACommand = value;
                this.RaisePropertyChanged(nameof(PtsaSet5PGACommand));
            }
        }
        ReactiveCommand<Unit, bool> _PtsatMeasureDICommand;
        /// <summary>
        /// Capture commands. DI fills PtsaCalDIAD, 100 fills PtsaCal100AD, and NO8 fills
        /// PtsaCalNo8AD, each with the four odd-index AD readings.
        /// </summary>
        public ReactiveCommand<Unit, bool> PtsatMeasureDICommand
        {
            get { return _PtsatMeasureDICommand; }
            set
            {
                if (object.Equals(_PtsatMeasureDICommand, value)) return;
                _PtsatMeasureDICommand = value;
                this.RaisePropertyChanged(nameof(PtsatMeasureDICommand));
            }
        }
        ReactiveCommand<Unit, bool> _PtsatMeasure100Command;
        public ReactiveCommand<Unit, bool> PtsatMeasure100Command
        {
            get { return _PtsatMeasure100Command; }
            set
            {
                if (object.Equals(_PtsatMeasure100Command, value)) return;
                _PtsatMeasure100Command = value;
                this.RaisePropertyChanged(nameof(PtsatMeasure100Command));
            }
        }
        ReactiveCommand<Unit, bool> _PtsatMeasureNO8Command;
        public ReactiveCommand<Unit, bool> PtsatMeasureNO8Command
        {
            get { return _PtsatMeasureNO8Command; }
            set
            {
                if (object.Equals(_PtsatMeasureNO8Command, value)) return;
                _PtsatMeasureNO8Command = value;
                this.RaisePropertyChanged(nameof(PtsatMeasureNO8Command));
            }
        }
        ReactiveCommand<Unit, Task<bool>> _PtsaCalibrateCommand;
        /// <summary>
        /// Its output is the Task from PtsaCalibrate rather than the bool. Code that subscribes
        /// must await the emitted Task to learn whether the calibration succeeded.
        /// </summary>
        public ReactiveCommand<Unit, Task<bool>> PtsaCalibrateCommand
        {
            get { return _PtsaCalibrateCommand; }
            set
            {
                if (object.Equals(_PtsaCalibrateCommand, value)) return;
                _PtsaCalibrateCommand = value;
                this.RaisePropertyChanged(nameof(PtsaCalibrateCommand));
            }
        }
        ReactiveCommand<Unit, bool> _PtsaWriteSlopeCommand;
        public ReactiveCommand<Unit, bool> PtsaWriteSlopeCommand
        {
            get { return _PtsaWriteSlopeCommand; }
            set
            {
                if (object.Equals(_PtsaWriteSlopeCommand, value)) return;
                _PtsaWriteSlopeCommand = value;
                this.RaisePropertyChanged(nameof(PtsaWriteSlopeCommand));
            }
        }
        /// <summary>
        /// Results of the last T1, T2 and slope calculation, kept between steps. PtsaCalWriteSlope
        /// writes PtsaCalSlope as f1 even when it is still the initial 0.
        /// </summary>
        public float PtsaCalT1 = 0;
        public float PtsaCalT2 = 0;
        public float PtsaCalSlope = 0;
        ReactiveCommand<Unit, Task<bool>> _PtsatCaculateT1Command;
        /// <summary>
        /// Like PtsaCalibrateCommand, it emits the Task from PtsaCaculateT1, which itself ends by
        /// writing T1 through PtsaCalWriteT1.
        /// </summary>
        public ReactiveCommand<Unit, Task<bool>> PtsatCaculateT1Command
        {
            get { return _PtsatCaculateT1Command; }
            set
            {
                if (object.Equals(_PtsatCaculateT1Command, value)) return;
                _PtsatCaculateT1Command = value;
                this.RaisePropertyChanged(nameof(PtsatCaculateT1Command));
            }
        }
        ReactiveCommand<Unit, bool> _PtsatCaculateT2Command;
        public ReactiveCommand<Unit, bool> PtsatCaculateT2Command
        {
            get { return _PtsatCaculateT2Command; }
            set
            {
                if (object.Equals(_PtsatCaculateT2Command, value)) return;
                _PtsatCaculateT2Command = value;
                this.RaisePropertyChanged(nameof(PtsatCaculateT2Command));
            }
        }
        ReactiveCommand<Unit, bool> _PtsatWriteT1Command;
        public ReactiveCommand<Unit, bool> PtsatWriteT1Command
        {
            get { return _PtsatWriteT1Command; }
            set
            {
                if (object.Equals(_PtsatWriteT1Command, value)) return;
                _PtsatWriteT1Command = value;
                this.RaisePropertyChanged(nameof(PtsatWriteT1Command));
            }
        }
        

       
        /// <summary>
        /// Known concentration of the NO.8 solution used by the T1 and T2 calculations. Those
        /// methods put it back to 100 whenever it is zero or negative.
        /// </summary>
        float _PtsaNO8Value = 100;
        public float PtsaNO8Value
        {
            get { return _PtsaNO8Value; }
            set
            {
                if (_PtsaNO8Value != value)
                {
                    _PtsaNO8Value = value;
                    this.RaisePropertyChanged(nameof(PtsaNO8Value));
                }
            }
        }
        /// <summary>
        /// First t2 value PtsaAutoSetT2 writes to the device before it starts stepping.
        /// </summary>
        float _Ptsat2Start = 0.1f;
        public float Ptsat2Start
        {
            get { return _Ptsat2Start; }
            set
            {
                if (_Ptsat2Start != value)
                {
                    _Ptsat2Start = value;
                    this.RaisePropertyChanged(nameof(Ptsat2Start));
                }
            }
        }
        /// <summary>
        /// Amount added to or subtracted from t2 after each reading outside the end-point band.
        /// With 0.01, a start of 0.1 goes to 0.09 or 0.11.
        /// </summary>
        float _Ptsat2Step = 0.01f;
        public float Ptsat2Step
        {
            get { return _Ptsat2Step; }
            set
            {
                if (_Ptsat2Step != value)
                {
                    _Ptsat2Step = value;
                    this.RaisePropertyChanged(nameof(Ptsat2Step));
                }
            }
        }
        /// <summary>
        /// The auto-set loop runs only while t2 stays within [Ptsat2Min, Ptsat2Max]. The defaults
        /// 0.01 and 0.2 allow about ten steps down or ten up from 0.1.
        /// </summary>
        float _Ptsat2Max = 0.2f;
        public float Ptsat2Max
        {
            get { return _Ptsat2Max; }
            set
            {
                if (_Ptsat2Max != value)
                {
                    _Ptsat2Max = value;
                    this.RaisePropertyChanged(nameof(Ptsat2Max));
                }
            }
        }
        float _Ptsat2Min = 0.01f;
        public float Ptsat2Min
        {
            get { return _Ptsat2Min; }
            set
            {
                if (_Ptsat2Min != value)
                {
                    _Ptsat2Min = value;
                    this.RaisePropertyChanged(nameof(Ptsat2Min));
                }
            }
        }
        /// <summary>
        /// Band that counts as a successful PTSA reading in PtsaAutoSetT2. The defaults, 98.5 to
        /// 100.5, sit around a 100 reference.
        /// </summary>
        float _PtsaEndPointMax = 100.5f;
        public float PtsaEndPointMax
        {
            get { return _PtsaEndPointMax; }
            set
            {
                if (_PtsaEndPointMax != value)
                {
                    _PtsaEndPointMax = value;
                    this.RaisePropertyChanged(nameof(PtsaEndPointMax));
                }
            }
        }
        float _PtsaEndPointMin = 98.5f;
        public float PtsaEndPointMin
        {
            get { return _PtsaEndPointMin; }
            set
            {
                if (_PtsaEndPointMin != value)
                {
                    _PtsaEndPointMin = value;
                    this.RaisePropertyChanged(nameof(PtsaEndPointMin));
                }
            }
        }
        /// <summary>
        /// Runs PtsaAutoSetT2. It produces no value; the outcome appears only in Message.
        /// </summary>
        ReactiveCommand<Unit, Unit> _PtsaT2AutoSetCommand;
        public ReactiveCommand<Unit, Unit> PtsaT2AutoSetCommand
        {
            get { return _PtsaT2AutoSetCommand; }
            set
            {
                if (object.Equals(_PtsaT2AutoSetCommand, value)) return;
                _PtsaT2AutoSetCommand = value;
                this.RaisePropertyChanged(nameof(PtsaT2AutoSetCommand));
            }
        }


        ReactiveCommand<Unit, bool> _ReadPolymerParaCommand;

        /// <summary>
        /// Runs ReadPolymerParameters. That overwrites every Polymer property with the device
        /// values.
        /// </summary>
        public ReactiveCommand<Unit, bool> ReadPolymerParaCommand
        {
            get { return _ReadPolymerParaCommand; }
            set
            {
                if (object.Equals(_ReadPolymerParaCommand, value)) return;
                _ReadPolymerParaCommand = value;
                this.RaisePropertyChanged(nameof(ReadPolymerParaCommand));
            }
        }
        ReactiveCommand<Unit, bool> _WritePolymerParaCommand;

        public ReactiveCommand<Unit, bool> WritePolymerParaCommand
        {
            get { return _WritePolymerParaCommand; }
            set
            {
                if (object.Equals(_WritePolymerParaCommand, value)) return;
                _WritePolymerParaCommand = value;
                this.RaisePropertyChanged(nameof(WritePolymerParaCommand));
            }
        }
        float _Polymerf;
        /// <summary>
        /// Polymer block's f1. PolymerCalWriteSlope writes PolymerCalSlope here, and the polymer
        /// measurement formula multiplies by it.
        /// </summary>
        public float Polymerf
        {
            get { return _Polymerf; }
            set
            {
                if (_Polymerf != value)
                {
                    _Polymerf = value;
                    this.RaisePropertyChanged(nameof(Polymerf));
                }
            }
        }
        float _PolymerT1;
        public float PolymerT1
        {
            get { return _PolymerT1; }
            set
            {
                if (_PolymerT1 != value)
                {
                    _PolymerT1 = value;
                    this.RaisePropertyChanged(nameof(PolymerT1));
                }
            }
        }
        float _PolymerT2;
        public float PolymerT2
        {
            get { return _PolymerT2; }
            set
            {
                if (_PolymerT2 != value)
                {
                    _PolymerT2 = value;
                    this.RaisePropertyChanged(nameof(PolymerT2));
                }
            }
        }
        ushort _PolymerT365DI;
        /// <summary>
        /// Polymer DI reference values, copied to and from the block unchanged. The polymer
        /// calibration uses its own PolymerCalDIAD readings instead.
        /// </summary>
        public ushort PolymerT365DI
        {
            get { return _PolymerT365DI; }
            set
            {
                if (_PolymerT365DI != value)
                {
                    _PolymerT365DI = value;
                    this.RaisePropertyChanged(nameof(PolymerT365DI));
                }
            }
        }
        ushort _PolymerS365DI;
        public ushort PolymerS365DI
        {
            get { return _PolymerS365DI; }
            set
            {
                if (_PolymerS365DI != value)
                {
                    _PolymerS365DI = value;
                    this.RaisePropertyChanged(nameof(PolymerS365DI));
                }
            }
        }
        ushort _PolymerS410DI;
        public ushort PolymerS410DI
        {
            get { return _PolymerS410DI; }
            set
            {
                if (_PolymerS410DI != value)
                {
                    _PolymerS410DI = value;
                    this.RaisePropertyChanged(nameof(PolymerS410DI));
                }
            }
        }
        ushort _PolymerS470DI;
        public ushort PolymerS470DI
        {
            get { return _PolymerS470DI; }
            set
            {
                if (_PolymerS470DI != value)
                {
                    _PolymerS470DI = value;
                    this.RaisePropertyChanged(nameof(PolymerS470DI));
                }
            }
        }
        ushort _PolymercT365;
        public ushort PolymercT365
        {
            get { return _PolymercT365; }
            set
            {
                if (_PolymercT365 != value)
                {
                    _PolymercT365 = value;
                    this.RaisePropertyChanged(nameof(PolymercT365));
                }
            }
        }
        ushort _PolymercS365;
        public ushort PolymercS365
        {
            get { return _PolymercS365; }
            set
            {
                if (_PolymercS365 != value)
                {
                    _PolymercS365 = value;
                    this.RaisePropertyChanged(nameof(PolymercS365));
                }
            }
        }
        ushort _PolymercS410;
        public ushort PolymercS410
        {
            get { return _PolymercS410; }
            set
            {
                if (_PolymercS410 != value)
                {
                    _PolymercS410 = value;
                    this.RaisePropertyChanged(nameof(PolymercS410));
                }
            }
        }
        ushort _PolymercS470;
        public ushort PolymercS470
        {
            get { return _PolymercS470; }
            set
            {
                if (_PolymercS470 != value)
                {
                    _PolymercS470 = value;
                    this.RaisePropertyChanged(nameof(PolymercS470));
                }
            }
        }
        ushort _PolymerT365PGA;
        public ushort PolymerT365PGA
        {
            get { return _PolymerT365PGA; }
            set
            {
                if (_PolymerT365PGA != value)
                {
                    _PolymerT365PGA = value;
                    this.RaisePropertyChanged(nameof(PolymerT365PGA));
                }
            }
        }
        ushort _PolymerS365PGA;
        public ushort PolymerS365PGA
        {
            get { return _PolymerS365PGA; }
            set
            {
                if (_PolymerS365PGA != value)
                {
                    _PolymerS365PGA = value;
                    this.RaisePropertyChanged(nameof(PolymerS365PGA));
                }
            }
        }
        ushort _PolymerS410PGA;
        public ushort PolymerS410PGA
        {
            get { return _PolymerS410PGA; }
            set
            {
                if (_PolymerS410PGA != value)
                {
                    _PolymerS410PGA = value;
                    this.RaisePropertyChanged(nameof(PolymerS410PGA));
                }
            }
        }
        ushort _PolymerS470PGA;
        public ushort PolymerS470PGA
        {
            get { return _PolymerS470PGA; }
            set
            {
                if (_PolymerS470PGA != value)
                {
                    _PolymerS470PGA = value;
                    this.RaisePropertyChanged(nameof(PolymerS470PGA));
                }
            }
        }
        float _PolymerSolution;
        /// <summary>
        /// Float in the view, stored as ushort in the block. WritePolymerParameters truncates it,
        /// so 10.5 is written as 10.
        /// </summary>
        public float PolymerSolution
        {
            get { return _PolymerSolution; }
            set
            {
                if (_PolymerSolution != value)
                {
                    _PolymerSolution = value;
                    this.RaisePropertyChanged(nameof(PolymerSolution));
                }
            }
        }
        float _PolymerMinValue;
        public float PolymerMinValue
        {
            get { return _PolymerMinValue; }
            set
            {
                if (_PolymerMinValue != value)
                {
                    _PolymerMinValue = value;
                    this.RaisePropertyChanged(nameof(PolymerMinValue));
                }
            }
        }
        float _PolymerMaxValue;
        public float PolymerMaxValue
        {
            get { return _PolymerMaxValue; }
            set
            {
                if (_PolymerMaxValue != value)
                {
                    _PolymerMaxValue = value;
                    this.RaisePropertyChanged(nameof(PolymerMaxValue));
                }
            }
        }
        float _PolymerColorThreshold;
        public float PolymerColorThreshold
        {
            get { return _PolymerColorThreshold; }
            set
            {
                if (_PolymerColorThreshold != value)
                {
                    _PolymerColorThreshold = value;
                    this.RaisePropertyChanged(nameof(PolymerColorThreshold));
                }
            }
        }
        float _PolymerTurbThreshold;
        public float PolymerTurbThreshold
        {
            get { return _PolymerTurbThreshold; }
            set
            {
                if (_PolymerTurbThreshold != value)
                {
                    _PolymerTurbThreshold = value;
                    this.RaisePropertyChanged(nameof(PolymerTurbThreshold));
                }
            }
        }
        string _PolymerProductName;
        public string PolymerProductName
        {
            get { return _PolymerProductName; }
            set
            {
                if (String.Equals(_PolymerProductName, value, StringComparison.Ordinal)) return;
                _PolymerProductName = value;
                this.RaisePropertyChanged(nameof(PolymerProductName));
            }
        }
        float _PolymerProductFactor;
        public float PolymerProductFactor
        {
            get { return _PolymerProductFactor; }
            set
            {
                if (_PolymerProductFactor != value)
                {
                    _PolymerProductFactor = value;
                    this.RaisePropertyChanged(nameof(PolymerProductFactor));
                }
            }
        }

        /// <summary>
        /// Polymer calibration result word, copied to and from the block unchanged. It is a plain
        /// field without change notification.
        /// </summary>
        public ushort PolymerCalibResult;
        string _PolymersCalibResult;
        public string PolymersCalibResult
        {
            get { return _PolymersCalibResult; }
            set
            {
                if (String.Equals(_PolymersCalibResult, value, StringComparison.Ordinal)) return;
                _PolymersCalibResult = value;
                this.RaisePropertyChanged(nameof(PolymersCalibResult));
            }
        }

        ushort _PolymerS365SwitchGate;
        public ushort PolymerS365SwitchGate
        {
            get { return _PolymerS365SwitchGate; }
            set
            {
                if (_PolymerS365SwitchGate != value)
                {
                    _PolymerS365SwitchGate = value;
                    this.RaisePropertyChanged(nameof(PolymerS365SwitchGate));
                }
            }
        }
        ushort _PolymerT365d;
        public ushort PolymerT365d
        {
            get { return _PolymerT365d; }
            set
            {
                if (_PolymerT365d != value)
                {
                    _PolymerT365d = value;
                    this.RaisePropertyChanged(nameof(PolymerT365d));
                }
            }
        }
        ushort _PolymerS365d;
        public ushort PolymerS365d
        {
            get { return _PolymerS365d; }
            set
            {
                if (_PolymerS365d != value)
                {
                    _PolymerS365d = value;
                    this.RaisePropertyChanged(nameof(PolymerS365d));
                }
            }
        }
        ushort _PolymerS410d;
        public ushort PolymerS410d
        {
            get { return _PolymerS410d; }
            set
            {
                if (_PolymerS410d != value)
                {
                    _PolymerS410d = value;
                    this.RaisePropertyChanged(nameof(PolymerS410d));
                }
            }
        }
        ushort _PolymerS470d;
        public ushort PolymerS470d
        {
            get { return _PolymerS470d; }
            set
            {
                if (_PolymerS470d != value)
                {
                    _PolymerS470d = value;
                    this.RaisePropertyChanged(nameof(PolymerS470d));
                }
            }
        }
        float _PolymerOriginScmp0;
        /// <summary>
        /// Polymer compensation slots copied to and from the block's originScmp array. Nothing else
        /// in this class reads or changes them.
        /// </summary>
        public float PolymerOriginScmp0
        {
            get { return _PolymerOriginScmp0; }
            set
            {
                if (_PolymerOriginScmp0 != value)
                {
                    _PolymerOriginScmp0 = value;
                    this.RaisePropertyChanged(nameof(PolymerOriginScmp0));
                }
            }
        }
        float _PolymerOriginScmp1;
        public float PolymerOriginScmp1
        {
            get { return _PolymerOriginScmp1; }
            set
            {
                if (_PolymerOriginScmp1 != value)
                {
                    _PolymerOriginScmp1 = value;
                    this.RaisePropertyChanged(nameof(PolymerOriginScmp1));
                }
            }
        }
        float _PolymerOriginScmp2;
        public float PolymerOriginScmp2
        {
            get { return _PolymerOriginScmp2; }
            set
            {
                if (_PolymerOriginScmp2 != value)
                {
                    _PolymerOriginScmp2 = value;
                    this.RaisePropertyChanged(nameof(PolymerOriginScmp2));
                }
            }
        }
        float _PolymerOriginScmp3;
        public float PolymerOriginScmp3
        {
            get { return _PolymerOriginScmp3; }
            set
            {
                if (_PolymerOriginScmp3 != value)
                {
                    _PolymerOriginScmp3 = value;
                    this.RaisePropertyChanged(nameof(PolymerOriginScmp3));
                }
            }
        }
        float _PolymerOriginScmp4;
        public float PolymerOriginScmp4
        {
            get { return _PolymerOriginScmp4; }
            set
            {
                if (_PolymerOriginScmp4 != value)
                {
                    _PolymerOriginScmp4 = value;
                    this.RaisePropertyChanged(nameof(PolymerOriginScmp4));
                }
            }
        }
        float _PolymerOriginScmp5;
        public float PolymerOriginScmp5
        {
            get { return _PolymerOriginScmp5; }
            set
            {
                if (_PolymerOriginScmp5 != value)
                {
                    _PolymerOriginScmp5 = value;
                    this.RaisePropertyChanged(nameof(PolymerOriginScmp5));
                }
            }
        }
        float _PolymerOriginScmp6;
        public float PolymerOriginScmp6
        {
            get { return _PolymerOriginScmp6; }
            set
            {
                if (_PolymerOriginScmp6 != value)
                {
                    _PolymerOriginScmp6 = value;
                    this.RaisePropertyChanged(nameof(PolymerOriginScmp6));
                }
            }
        }
        float _PolymerOriginScmp7;
        public float PolymerOriginScmp7
        {
            get { return _PolymerOriginScmp7; }
            set
            {
                if (_PolymerOriginScmp7 != value)
                {
                    _PolymerOriginScmp7 = value;
                    this.RaisePropertyChanged(nameof(PolymerOriginScmp7));
                }
            }
        }
        float _PolymerGainIndexV0;
        public float PolymerGainIndexV0
        {
            get { return _PolymerGainIndexV0; }
            set
            {
                if (_PolymerGainIndexV0 != value)
                {
                    _PolymerGainIndexV0 = value;
                    this.RaisePropertyChanged(nameof(PolymerGainIndexV0));
                }
            }
        }
        float _PolymerGainIndexV1;
        public float PolymerGainIndexV1
        {
            get { return _PolymerGainIndexV1; }
            set
            {
                if (_PolymerGainIndexV1 != value)
                {
                    _PolymerGainIndexV1 = value;
                    this.RaisePropertyChanged(nameof(PolymerGainIndexV1));
                }
            }
        }
        float _PolymerGainIndexV2;
        public float PolymerGainIndexV2
        {
            get { return _PolymerGainIndexV2; }
            set
            {
                if (_PolymerGainIndexV2 != value)
                {
                    _PolymerGainIndexV2 = value;
                    this.RaisePropertyChanged(nameof(PolymerGainIndexV2));
                }
            }
        }
        float _PolymerGainIndexV3;
        public float PolymerGainIndexV3
        {
            get { return _PolymerGainIndexV3; }
            set
            {
                if (_PolymerGainIndexV3 != value)
                {
                    _PolymerGainIndexV3 = value;
                    this.RaisePropertyChanged(nameof(PolymerGainIndexV3));
                }
            }
        }
        float _PolymerGainIndexV4;
        public float PolymerGainIndexV4
        {
            get { return _PolymerGainIndexV4; }
            set
            {
                if (_PolymerGainIndexV4 != value)
                {
                    _PolymerGainIndexV4 = value;
                    this.RaisePropertyChanged(nameof(PolymerGainIndexV4));
                }
            }
        }
        float _PolymerGainIndexV5;
        public float PolymerGainIndexV5
        {
            get { return _PolymerGainIndexV5; }
            set
            {
                if (_PolymerGainIndexV5 != value)
                {
                    _PolymerGainIndexV5 = value;
                    this.RaisePropertyChanged(nameof(PolymerGainIndexV5));
                }
            }
        }
        float _PolymerGainIndexV6;
        public float PolymerGainIndexV6
        {
            get { return _PolymerGainIndexV6; }
            set
            {
                if (_PolymerGainIndexV6 != value)
                {
                    _PolymerGainIndexV6 = value;
                    this.RaisePropertyChanged(nameof(PolymerGainIndexV6));
                }
            }
        }
        float _PolymerGainIndexV7;
        public float PolymerGainIndexV7
        {
            get { return _PolymerGainIndexV7; }
            set
            {
                if (_PolymerGainIndexV7 != value)
                {
                    _PolymerGainIndexV7 = value;
                    this.RaisePropertyChanged(nameof(PolymerGainIndexV7));
                }
            }
        }
        /// <summary>
        /// Capture commands for the polymer channel. They fill PolymerCalDIAD, PolymerCal10AD and
        /// PolymerCalNo8AD from the polymer AD read.
        /// </summary>
        ReactiveCommand<Unit, bool> _PolymerMeasureDICommand;
        public ReactiveCommand<Unit, bool> PolymerMeasureDICommand
        {
            get { return _PolymerMeasureDICommand; }
            set
            {
                if (object.Equals(_PolymerMeasureDICommand, value)) return;
                _PolymerMeasureDICommand = value;
                this.RaisePropertyChanged(nameof(PolymerMeasureDICommand));
            }
        }
        ReactiveCommand<Unit, bool> _PolymerMeasure10Command;
        public ReactiveCommand<Unit, bool> PolymerMeasure10Command
        {
            get { return _PolymerMeasure10Command; }
            set
            {
                if (object.Equals(_PolymerMeasure10Command, value)) return;
                _PolymerMeasure10Command = value;
                this.RaisePropertyChanged(nameof(PolymerMeasure10Command));
            }
        }
        ReactiveCommand<Unit, bool> _PolymerMeasureNO8Command;
        public ReactiveCommand<Unit, bool> PolymerMeasureNO8Command
        {
            get { return _PolymerMeasureNO8Command; }
            set
            {
                if (object.Equals(_PolymerMeasureNO8Command, value)) return;
                _PolymerMeasureNO8Command = value;
                this.RaisePropertyChanged(nameof(PolymerMeasureNO8Command));
            }
        }
        /// <summary>
        /// Emits the Task from PolymerCalibrate, which computes the slope and then writes it
        /// through PolymerCalWriteSlope.
        /// </summary>
        ReactiveCommand<Unit, Task<bool>> _PolymerCalibrateCommand;
        public ReactiveCommand<Unit, Task<bool>> PolymerCalibrateCommand
        {
            get { return _PolymerCalibrateCommand; }
            set
            {
                if (object.Equals(_PolymerCalibrateCommand, value)) return;
                _PolymerCalibrateCommand = value;
                this.RaisePropertyChanged(nameof(PolymerCalibrateCommand));
            }
        }
        ReactiveCommand<Unit, bool> _PolymerWriteSlopeCommand;
        public ReactiveCommand<Unit, bool> PolymerWriteSlopeCommand
        {
            get { return _PolymerWriteSlopeCommand; }
            set
            {
                if (object.Equals(_PolymerWriteSlopeCommand, value)) return;
                _PolymerWriteSlopeCommand = value;
                this.RaisePropertyChanged(nameof(PolymerWriteSlopeCommand));
            }
        }
        /// <summary>
        /// Results of the last polymer T2 and slope calculation, kept until the matching write step
        /// copies them into the block.
        /// </summary>
        public float PolymerCalT2 = 0;
        public float PolymerCalSlope = 0;
        ReactiveCommand<Unit, Task<bool>> _PolymerCaculateT2Command;
        public ReactiveCommand<Unit, Task<bool>> PolymerCaculateT2Command
        {
            get { return _PolymerCaculateT2Command; }
            set
            {
                if (object.Equals(_PolymerCaculateT2Command, value)) return;
                _PolymerCaculateT2Command = value;
                this.RaisePropertyChanged(nameof(PolymerCaculateT2Command));
            }
        }
        ReactiveCommand<Unit, bool> _PolymerWriteT2Command;
        public ReactiveCommand<Unit, bool> PolymerWriteT2Command
        {
            get { return _PolymerWriteT2Command; }
            set
            {
                if (object.Equals(_PolymerWriteT2Command, value)) return;
                _PolymerWriteT2Command = value;
                this.RaisePropertyChanged(nameof(PolymerWriteT2Command));
            }
        }
       
        /// <summary>
        /// Known concentration for the polymer NO.8 step. PolymerCaculateT2 puts it back to 10
        /// whenever it is zero or negative.
        /// </summary>
        float _PolymerNO8Value = 10;
        public float PolymerNO8Value
        {
            get { return _PolymerNO8Value; }
            set
            {
                if (_PolymerNO8Value != value)
                {
                    _PolymerNO8Value = value;
                    this.RaisePropertyChanged(nameof(PolymerNO8Value));
                }
            }
        }
        ReactiveCommand<Unit, bool> _PolymerMeasureCommand;
        public ReactiveCommand<Unit, bool> PolymerMeasureCommand
        {
            get { return _PolymerMeasureCommand; }
            set
            {
                if (object.Equals(_PolymerMeasureCommand, value)) return;
                _PolymerMeasureCommand = value;
                this.RaisePropertyChanged(nameof(PolymerMeasureCommand));
            }
        }
        /// <summary>
        /// Receives the reserved words of the system block. The copy loop in GetSystemParameters
        /// requires the device array to have at most seven entries.
        /// </summary>
        public ushort[] SysRsv = new ushort[7];
        /// <summary>
        /// Captured AD readings per channel, in the order t365, s365, s410, s470. A zero entry
        /// means "not measured yet", and the calibration methods refuse to run until all four are
        /// non-zero.
        /// </summary>
        public ushort[] PtsaCalDIAD = new ushort[4];
        public ushort[] PtsaCal100AD = new ushort[4];
        public ushort[] PtsaCalNo8AD = new ushort[4];
        /// <summary>
        /// Polymer captures only fill entries 2 and 3 from the device. Entries 0 and 1 get fixed
        /// non-zero constants, so the all-four zero checks depend only on the two real readings.
        /// </summary>
        public ushort[] PolymerCalDIAD = new ushort[4];
        public ushort[] PolymerCal10AD = new ushort[4];
        public ushort[] PolymerCalNo8AD = new ushort[4];
        #endregion
        #region Properties For Execute
        Visibility _isSupportUprage;
        /// <summary>
        /// Visibility of the upgrade area. The constructor sets it to Hidden for TCP devices and
        /// Visible otherwise.
        /// </summary>
        public Visibility isSupportUprage
        {
            get { return _isSupportUprage; }
            set
            {
                if (_isSupportUprage == value)
                    return;
                _isSupportUprage = value;
                this.RaisePropertyChanged(nameof(isSupportUprage));
            }
        }
        string _WorkStatus;
        /// <summary>
        /// Last work status shown to the operator. GetWorkStatus sets it to the device's raw reply,
        /// and SetWorkStatus sets a fixed text after an "OK!" reply.
        /// </summary>
        public string WorkStatus
        {
            get { return _WorkStatus; }
            set
            {
                if (String.Equals(_WorkStatus, value, StringComparison.Ordinal)) return;
                _WorkStatus = value;
                this.RaisePropertyChanged(nameof(WorkStatus));
            }
        }
        string _Message;
        /// <summary>
        /// Append-only log. Every operation adds lines with +=, so the string grows for the
        /// lifetime of the tab.
        /// </summary>
        public string Message
        {
            get { return _Message; }
            set
            {
                if (String.Equals(_Message, value, StringComparison.Ordinal)) return;
                _Message = value;
                this.RaisePropertyChanged(nameof(Message));
            }
        }
        #endregion

        #endregion

        #region Get\Set Device Parameter from Class
           
        ReactiveCommand<Unit, Unit> _SP380PParaSaveCommand;
        public ReactiveCommand<Unit, Unit> SP380PParaSaveCommand
        {
            get { return _SP380PParaSaveCommand; }
            set
            {
                if (object.Equals(_SP380PParaSaveCommand, value)) return;
                _SP380PParaSaveCommand = value;
                this.RaisePropertyChanged(nameof(SP380PParaSaveCommand));
            }
        }
        #endregion

        #region SP380P Action Function

        /// <summary>
        /// Saves the device's current system, PTSA and polymer parameters as one CSV record. Cached
        /// blocks are reused, and the system fields come from the properties as last read, not from
        /// a fresh read.
        /// </summary>
        public async Task<bool> SP380PParaSave()
        {
            // Adds the wait notice, then pauses 100 ms before any device traffic begins.
            Message += Environment.NewLine + "Please wait...";
            await Task.Delay(100);
            // Reads from the device only when there is no cached block. A block read earlier is
            // saved as it is, including any edits already written through SetPtsaParameters.
            if(PtsaPara==null)
            {
                if (await GetPtsaParameters() == false)
                {
                    return false;
                }
            }
            if (PolymerPara == null)
            {
                if (await ReadPolymerParameters() == false)
                {
                    return false;
                }
            }
            // Collects the identification, the system settings and both cached parameter blocks
            // into one record. The MAC address comes straight from the master.
            CsvSP380PPara csvPara = new CsvSP380PPara();
            csvPara.PN = SysProductNumber;
            csvPara.SN = SysSerial;
            csvPara.MAC = _sfcMaster.macAddress;
            // Local time with a 24-hour clock, formatted like 2000-01-31 14:05:09.
            csvPara.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            csvPara.SysDeviceName = SysDeviceName;
            csvPara.SysHardVersion = SysHardVersion;
            csvPara.SysSoftVersion = SysSoftVersion;
            csvPara.PowerOffTime = PowerOffTime;
            csvPara.ScreenOffTime = ScreenOffTime;
            
            

            csvPara.Ptsa = PtsaPara;
            csvPara.Polymer = PolymerPara;
           
            // The base class method writes the record. Success or failure is both logged and
            // returned.
            if(ExcelSP380PParaSave(csvPara)==false)
            {
                Message += Environment.NewLine + "Parameters save failed!";
                return false;
            }
            else
            {
                Message += Environment.NewLine + "Parameters save success!";
                return true;
            }
        }

        /// <summary>
        /// Sends the chosen work status to the device. WorkStatus changes only when the reply is
        /// exactly "OK!".
        /// </summary>
        public async Task SetWorkStatus(string selection)
        {

            string result = await (_sfcMaster).SetWorkStatus(selection);
            Message += Environment.NewLine + "Set " + selection + " work status " + result;
            // Any other reply, such as an error text, is logged but leaves WorkStatus unchanged.
            if (result == "OK!")
            {
                // Only the literal "factory" selects the factory text; any other selection that
                // succeeded is reported as user status.
                if (selection == "factory")
                    WorkStatus = "Factory work status!";
                else
                    WorkStatus = "User work status!";
            }
        }
        /// <summary>
        /// Reads the work status and shows the device's reply string as it is, without checking it.
        /// </summary>
        public async Task GetWorkStatus()
        {

            string result = await _sfcMaster.GetWorkStatus();
            WorkStatus = result;
            Message += Environment.NewLine + "Work status: " + result;
        }
        

        /// <summary>
        /// set factory setting and refresh exist data
        /// </summary>
        /// <returns></returns>
        public async Task SetFactoryDefault()
        {
            // Asks the device to load its factory defaults. The reply string is logged as it is.
            string result = await _sfcMaster.ParamLoadFactoryDefault();
            Message += Environment.NewLine + "Factory Default " + result + "!";
            // Only the exact reply "success" triggers a refresh, and only of work status and
            // system parameters. The PTSA and polymer properties keep their old values until read
            // again.
            if (result == "success")
            {
                await GetWorkStatus();
                await GetSystemParameters();
            }
        }
        /// <summary>
        /// Writes SysDeviceName to the device and logs whether the device accepted it.
        /// </summary>
        public async Task SetSystemDeviceName()
        {

            if (await _sfcMaster.SysSetDeviceName(SysDeviceName))
                Message += Environment.NewLine + "Set device name success!";
            else
                Message += Environment.NewLine + "Set device name failed!";
        }
        /// <summary>
        /// Writes SysSerial to the device. Only the outcome is logged; the property is not read
        /// back.
        /// </summary>
        public async Task SetSystemSerial()
        {

            if (await _sfcMaster.SysSetSerial(SysSerial))
                Message += Environment.NewLine + "Set serial success!";
            else
                Message += Environment.NewLine + "Set serial failed!";
        }
        /// <summary>
        /// Writes SysHardVersion to the device and logs the outcome.
        /// </summary>
        public async Task SetSystemHardversion()
        {

            if (await _sfcMaster.SysSetHardversion(SysHardVersion))
                Message += Environment.NewLine + "Set hardversion success!";
            else
                Message += Environment.NewLine + "Set hardversion failed!";
        }
        /// <summary>
        /// Sends ScreenOffTime and logs the master's reply string as it is.
        /// </summary>
        public async Task SetSysScreenOffTime()
        {

            string result = await _sfcMaster.SetScreenOffTimeAsync(ScreenOffTime);
            Message += Environment.NewLine + "Set screen off time " + result + "!";
        }
        /// <summary>
        /// Sends PowerOffTime and logs the master's reply string as it is.
        /// </summary>
        public async Task SetSysPowerOffTime()
        {
            string result = await _sfcMaster.SetPowerOffTimeAsync(PowerOffTime);
            Message += Environment.NewLine + "Set power off time " + result + "!";
        }
        /// <summary>
        /// Reads the system block and spreads it over the Sys properties, then reads the power-off
        /// and screen-off times. It returns false only when the block itself cannot be read.
        /// </summary>
        public async Task<bool> GetSystemParameters()
        {

            Model.SysParameter sysPara = await _sfcMaster.GetSystemParametersAsync();
            if (sysPara == null)
            {
                Message += Environment.NewLine + "Read system parameter failed!";
                return false;
            }
            Message += Environment.NewLine + "Read system parameter success!";

            
            SysRunStatus = sysPara.RunStatus;
            SysCommStatus = sysPara.CommStatus;
            SysCalibStatus = sysPara.CalibStatus;
            SysConfigStatus = sysPara.ConfigStatus;
            SysProductNumber = sysPara.ProductNumber;
            // The fixed-size character arrays are cut at the first NUL character. For example, the
            // chars S, P, 3, NUL, x give "SP3", and an array with no NUL is kept whole.
            SysDeviceName = new string(sysPara.DeviceName);
            int i = SysDeviceName.IndexOf('\0');
            if (i != -1)
            {
                SysDeviceName = SysDeviceName.Substring(0, i);
            }            
        SysSerial = new string(sysPara.Serial);
            i = SysSerial.IndexOf('\0');
            if (i != -1)
            {
                SysSerial = SysSerial.Substring(0, i);
            }
            SysHardVersion = new string(sysPara.HardVersion);
            i = SysHardVersion.IndexOf('\0');
            if (i != -1)
            {
                SysHardVersion = SysHardVersion.Substring(0, i);
            }
            SysSoftVersion = new string(sysPara.SoftVersion);
            i = SysSoftVersion.IndexOf('\0');
            if (i != -1)
            {
                SysSoftVersion = SysSoftVersion.Substring(0, i);
            }
            
            // The status and reserved words go into plain fields, so no change notification is
            // raised for them.
            SysIsBrarelia = sysPara.IsBrarelia;

            // Copies element by element into the seven-entry SysRsv array. It is indexed by the
            // device array's length.
            for (int j = 0; j < sysPara.Rsv.Length; j++)
            {
                SysRsv[j] = sysPara.Rsv[j];
            }
            ushort ReadTemp;
            // A returned 0 is taken as a failed read. The earlier power-off value then stays, and
            // the screen-off time is not read at all.
            ReadTemp = await _sfcMaster.GetPowerOffTimeAsync();
            if (ReadTemp != 0)
            {
                PowerOffTime = ReadTemp;
                Message += Environment.NewLine + "Read power off time success!";
                // The screen-off time is read only after a good power-off read. A zero reply
                // leaves ScreenOffTime unchanged and adds no message.
                ReadTemp = await _sfcMaster.GetScreenOffTimeAsync();
                if (ReadTemp != 0)
                {
                    ScreenOffTime = ReadTemp;
                    Message += Environment.NewLine + "Read screen off time success!";
                    ReadTemp = await _sfcMaster.GetScreenOffTimeAsync();
                }
            }
            else
            {
                Message += Environment.NewLine + "Read power off time failed!";
            }
            

            // Returns true once the block was read. Failures of the time reads only show in
            // Message.
            return true;
        }
        #endregion


        #region SP380P Ptsa Function
        /// <summary>
        /// consist a PtsaPara,and set Ptsa Para by PtsaPara
        /// </summary>
        /// <returns></returns>
       

        public async Task<bool> SetPtsaParameters()
        {
            // Rebuilds the PTSA block from every Ptsa property and writes the whole block. A
            // missing block is created first, so this works before any read.
            if (PtsaPara == null)
            {
                PtsaPara = new Model.SP380P_PPPara();
            }
            PtsaPara.f1 = Ptsaf;
            PtsaPara.t1 = PtsaT1;
            PtsaPara.t2 = PtsaT2;
            PtsaPara.t365dDI = PtsaT365DI;
            PtsaPara.s365dDI = PtsaS365DI;
            PtsaPara.s410dDI = PtsaS410DI;
            PtsaPara.s470dDI = PtsaS470DI;
            PtsaPara.cT365 = PtsacT365;
            PtsaPara.cS365 = PtsacS365;
            PtsaPara.cS410 = PtsacS410;
            PtsaPara.cS470 = PtsacS470;
            PtsaPara.T365PGA = PtsaT365PGA;
            PtsaPara.S365PGA = PtsaS365PGA;
            PtsaPara.S410PGA = PtsaS410PGA;
            PtsaPara.S470PGA = PtsaS470PGA;
            // The float is truncated to ushort here, so a fractional solution value is lost on
            // write.
            PtsaPara.Solution = (ushort)PtsaSolution;
            PtsaPara.MinRange = PtsaMinValue;
            PtsaPara.MaxRange = PtsaMaxValue;
            PtsaPara.ColorThreshold = PtsaColorThreshold;
            PtsaPara.TurbThreshold = PtsaTurbThreshold;
            PtsaPara.sName = PtsaProductName;
            // Converts the product name to exactly Name.Length characters. The copy loop below
            // requires the returned array to have at least that many entries.
            char[] nameCharArray = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(PtsaProductName, PtsaPara.Name.Length);
            for (int j = 0; j < PtsaPara.Name.Length; j++)
            {
                PtsaPara.Name[j]= nameCharArray[j];
            }
            PtsaPara.Factor = PtsaProductFactor;
            PtsaPara.CalibResult = PtsaCalibResult;
            PtsaPara.S365SwitchGate = PtsaS365SwitchGate;
            PtsaPara.t365d = PtsaT365d;
            PtsaPara.s365d = PtsaS365d;
            PtsaPara.s410d = PtsaS410d;
            PtsaPara.s470d = PtsaS470d;
            PtsaPara.originScmp[0] = PtsaOriginScmp0;
            PtsaPara.originScmp[1] = PtsaOriginScmp1;
            PtsaPara.originScmp[2] = PtsaOriginScmp2;
            PtsaPara.originScmp[3] = PtsaOriginScmp3;
            PtsaPara.originScmp[4] = PtsaOriginScmp4;
            PtsaPara.originScmp[5] = PtsaOriginScmp5;
            PtsaPara.originScmp[6] = PtsaOriginScmp6;
            PtsaPara.originScmp[7] = PtsaOriginScmp7;
            PtsaPara.gainIndexV[0] = PtsaGainIndexV0;
            PtsaPara.gainIndexV[1] = PtsaGainIndexV1;
            PtsaPara.gainIndexV[2] = PtsaGainIndexV2;
            PtsaPara.gainIndexV[3] = PtsaGainIndexV3;
            PtsaPara.gainIndexV[4] = PtsaGainIndexV4;
            PtsaPara.gainIndexV[5] = PtsaGainIndexV5;
            PtsaPara.gainIndexV[6] = PtsaGainIndexV6;
            PtsaPara.gainIndexV[7] = PtsaGainIndexV7;
            // PtsaPara already holds the new values before the write, so after a failed write the
            // cache no longer matches the device.
            if (await _sfcMaster.SP380PSetPtsaPara(PtsaPara))
            {
                Message += Environment.NewLine + "Write PTSA parameters sucess!";
                return true;
            }
            else
            {
                Message += Environment.NewLine + "Write PTSA parameters failed!";
                return false;
            }
        }
        /// <summary>
        /// Reads the PTSA block and copies each field into its property, replacing unsaved edits.
        /// Most calibration steps call it first, so they work from device values.
        /// </summary>
        public async Task<bool> GetPtsaParameters()
        {
            // Returns false without a message when the master cast in the constructor failed.
            if (_sfcMaster == null)

                return false;

            if (PtsaPara == null)
            {
                PtsaPara = new Model.SP380P_PPPara();
            }
            // The freshly created block is replaced at once by the read result. A failed read
            // leaves PtsaPara null, which makes SP380PParaSave read again next time.
            PtsaPara = await _sfcMaster.SP380PGetPtsaPara();
            if (PtsaPara == null)
            {
                Message += Environment.NewLine + "Read ptsa parameter failed!";
                return false;
            }
            else
            {
                Message += Environment.NewLine + "Read ptsa parameter success!";
            }
            // Each assignment goes through a property setter, so the view refreshes only the
            // fields whose values differ from the current ones.
            Ptsaf = PtsaPara.f1;
            PtsaT1 = PtsaPara.t1;
            PtsaT2 = PtsaPara.t2;
            PtsaT365DI = PtsaPara.t365dDI;
            PtsaS365DI = PtsaPara.s365dDI;
            PtsaS410DI = PtsaPara.s410dDI;
            PtsaS470DI = PtsaPara.s470dDI;
            PtsacT365 = PtsaPara.cT365;
            PtsacS365 = PtsaPara.cS365;
            PtsacS410 = PtsaPara.cS410;
            PtsacS470 = PtsaPara.cS470;
            PtsaT365PGA = PtsaPara.T365PGA;
            PtsaS365PGA = PtsaPara.S365PGA;
            PtsaS410PGA = PtsaPara.S410PGA;
            PtsaS470PGA = PtsaPara.S470PGA;
            // ushort to float widens without loss, the reverse of the truncation in
            // SetPtsaParameters.
            PtsaSolution = PtsaPara.Solution;
            PtsaMinValue = PtsaPara.MinRange;
            PtsaMaxValue = PtsaPara.MaxRange;
            PtsaColorThreshold = PtsaPara.ColorThreshold;
            PtsaTurbThreshold = PtsaPara.TurbThreshold;
            PtsaProductName = PtsaPara.sName;
            PtsaProductFactor = PtsaPara.Factor;
            PtsaCalibResult = PtsaPara.CalibResult;
            PtsaS365SwitchGate = PtsaPara.S365SwitchGate;
            PtsaT365d = PtsaPara.t365d;
            PtsaS365d = PtsaPara.s365d;
            PtsaS410d = PtsaPara.s410d;
            PtsaS470d = PtsaPara.s470d;
            PtsaOriginScmp0 = PtsaPara.originScmp[0];
            PtsaOriginScmp1 = PtsaPara.originScmp[1];
            PtsaOriginScmp2 = PtsaPara.originScmp[2];
            PtsaOriginScmp3 = PtsaPara.originScmp[3];
            PtsaOriginScmp4 = PtsaPara.originScmp[4];
            PtsaOriginScmp5 = PtsaPara.originScmp[5];
            PtsaOriginScmp6 = PtsaPara.originScmp[6];
            PtsaOriginScmp7 = PtsaPara.originScmp[7];
            PtsaGainIndexV0 = PtsaPara.gainIndexV[0];
            PtsaGainIndexV1 = PtsaPara.gainIndexV[1];
            PtsaGainIndexV2 = PtsaPara.gainIndexV[2];
            PtsaGainIndexV3 = PtsaPara.gainIndexV[3];
            PtsaGainIndexV4 = PtsaPara.gainIndexV[4];
            PtsaGainIndexV5 = PtsaPara.gainIndexV[5];
            PtsaGainIndexV6 = PtsaPara.gainIndexV[6];
            PtsaGainIndexV7 = PtsaPara.gainIndexV[7];



            return true;
        }
        #region PtsaSetCompensation
        /// <summary>
        /// Begin the sample test, which recalculates the compensation
        /// of the PGA selected by index.
        /// </summary>
        /// <param name="solution"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public async Task<bool> _PTSA2CompensationSet(float solution,int index)
        {
            // Recomputes the compensation value for one gain slot from a live AD reading of a
            // solution with a known value, then writes the block back. The starting values here
            // are overwritten by the switch below.
            float PGA = 200;
            float originScmpOld = 1;

            // Refreshes the stored DI references, coefficients and compensation values from the
            // device. The calculation then uses the device's values, not unsaved edits.
            if (await GetPtsaParameters() == false)
                return false;

            int i = index;
            // Maps the slot index to its gain and its current compensation value. For example,
            // index 4 gives PGA 20 and PtsaOriginScmp4.
            switch (i)
            {
                case 0:
                    PGA = 1;
                    originScmpOld = PtsaOriginScmp0;
                    break;

                

                case 1:
                    PGA = 2;
                    originScmpOld = PtsaOriginScmp1;
                    break;
                case 2:
                    PGA = 5;
                    originScmpOld = PtsaOriginScmp2;
                    break;
                case 3:
                    PGA = 10;
                    originScmpOld = PtsaOriginScmp3;
                    break;
                case 4:
                    PGA = 20;
                    originScmpOld = PtsaOriginScmp4;
                    break;
                case 5:
                    PGA = 50;
                    originScmpOld = PtsaOriginScmp5;
                    break;
                case 6:
                    PGA = 100;
                    originScmpOld = PtsaOriginScmp6;
                    break;
                case 7:
                    PGA = 200;
                    originScmpOld = PtsaOriginScmp7;
                    break;
                // Any index outside 0 to 7 falls back to slot 7 with PGA 200, in both this switch
                // and the write-back switch.
                default:
                    PGA = 200;
                    originScmpOld = PtsaOriginScmp7;
                    break;
            }
            #region showInfo
            // The lines added to Message here and below narrate the four steps (read AD, compute
            // the new AD, compute the compensation, write back) for the operator.
            Message += Environment.NewLine + "---------------------------------------------------------------";
            Message += Environment.NewLine + PGA.ToString() + "档开始测试调整补偿系数";
            Message += Environment.NewLine + "\r\n Step 1" + " - " + "Read AD";
            #endregion
            ushort PtsaADT365 = 0;
            ushort PtsaADS365 = 0;
            ushort PtsaADS410 = 0;
            // The reply holds dark and AD values as pairs per channel: t365 at 0 and 1, s365 at 2
            // and 3, s410 at 4 and 5, s470 at 6 and 7. At least eight entries are required.
            ushort[] ADvalueList = await _sfcMaster.PtsaReadAd();
            if (ADvalueList!=null)
            {
                Message += Environment.NewLine + "Read PTSA AD success!";
                Message += Environment.NewLine + "\tDark\tAD\tCurrent";
                Message += Environment.NewLine + "t365\t" + ADvalueList[0 ] .ToString() + "\t" +ADvalueList[1] .ToString() + "\t" + PtsacT365.ToString();
                Message += Environment.NewLine + "s365\t" + ADvalueList[2] .ToString() + "\t" +ADvalueList[3].ToString() + "\t" + PtsacS365.ToString();
                Message += Environment.NewLine + "s410\t" + ADvalueList[4] .ToString()+ "\t" + ADvalueList[5] .ToString() + "\t" + PtsacS410.ToString();
                Message += Environment.NewLine + "s470\t" + ADvalueList[6] .ToString() + "\t" + ADvalueList[7].ToString() + "\t" + PtsacS470.ToString();




                // Only the odd-index AD values are used. The t365 and s410 values feed the
                // concentration model, and s365 feeds the compensation.
                PtsaADT365 = ADvalueList[1];
                PtsaADS365 = ADvalueList[3];
                PtsaADS410 = ADvalueList[5];
                ushort PtsaADS470 = ADvalueList[7];
            }
            else
            {
                Message += Environment.NewLine + "Read PTSA AD failed!";
                Message += Environment.NewLine + "---------------------------------------------------------------";
                return false;
            }
            #region ShowInfo
            Message += Environment.NewLine + "S365旧的AD值： " + PtsaADS365.ToString();
            Message += Environment.NewLine + "\r\n Step 2" + " - " + "根据solution计算新的AD值";
            #endregion
            // Holds the measured s365 value from index 3, even though its name says "dark". It is
            // the old reading that gets replaced by the computed one.
            float currentDarkS365 = PtsaADS365;
            // Ratios of the live reading to the stored DI reference per channel. If a stored DI
            // value is zero, the float division gives infinity or NaN instead of throwing.
            float temp = (float)PtsaADT365 / PtsaT365DI;
            float temp1 = (float)PtsaADS410 / PtsaS410DI;
            float C = temp + PtsaT1 * temp1;
            float T2 = PtsaT2 * (temp1 - 1);
            // Solves the concentration model for the s365 value the given solution should give.
            // For example, with T365DI 1000 and AD 900 the ratio is 0.9; with S410 at its DI value
            // and t1 0, C is 0.9. With f 100, solution 50 and S365DI 2000 this gives 2000 × (50 ×
            // 0.9 / 100 + 1) = 2900.
            float currentS365 = PtsaS365DI * ((solution - T2) * C/ Ptsaf+1);
            #region showInfo
            Message += Environment.NewLine + "S365新的AD值： " + currentS365.ToString();
            Message += Environment.NewLine + "\r\n Step 3" + " - " + "计算新的补偿系数";
            #endregion

            // Converts the gain to a divisor relative to PGA 200. PGA 200 gives 1, PGA 20 gives
            // 10, and PGA 1 gives 200.
            float Multiple = 200 / PGA;
            // Moves the compensation by the difference between the target and the measured s365
            // value, at the slot's scale. For example, at PGA 20, target 3000, measured 2500 and
            // old value 40: 300 − (250 − 40) = 90.
            float tempNew = currentS365 / Multiple -  ((currentDarkS365 / Multiple ) - originScmpOld);
            #region ShowInfo
            Message += Environment.NewLine + "S365新的旧偿系数： " + originScmpOld.ToString();
            Message += Environment.NewLine + "S365新的补偿系数： " + tempNew.ToString();
            Message += Environment.NewLine + "\r\n Step 4" + " - " + "回写新的补偿系数";
            #endregion 
            // Stores the new value in the same slot the first switch read from, so
            // SetPtsaParameters sends it with the rest of the block.
            i = index;
            switch (i)
            {
                case 0:
                    PtsaOriginScmp0 = tempNew;
                    break;
                case 1:
                    PtsaOriginScmp1 = tempNew;
                    break;
                case 2:
                    PtsaOriginScmp2 = tempNew;
                    break;
                case 3:
                    PtsaOriginScmp3 = tempNew;
                    break;
                case 4:
                    PtsaOriginScmp4 = tempNew;
                    break;
                case 5:
                    PtsaOriginScmp5 = tempNew;
                    break;
                case 6:
                    PtsaOriginScmp6 = tempNew;
                    break;
                case 7:
                    PtsaOriginScmp7 = tempNew;
                    break;
                default:
                    PtsaOriginScmp7 = tempNew;
                    break;
            }
            // Returns whatever the block write returned. The separator line is logged on both
            // paths.
            if (await SetPtsaParameters() == true)
            {
                Message += Environment.NewLine + "---------------------------------------------------------------";
                return true;
            }
            else
            {
                Message += Environment.NewLine + "---------------------------------------------------------------";
                return false;
            }
            
        }
        /// <summary>
        /// Measure PtsaSolution200PGA solution
        /// Calibrate 200PGA 
        /// </summary>
        /// <returns></returns>
        public async Task<bool>PtsaSetCompensationPGA200()
        {
            // Slot 7, PGA 200, calibrated with the operator's PtsaSolution200PGA value.
            return await _PTSA2CompensationSet(PtsaSolution200PGA,7);
        }
        /// <summary>
        /// measure PtsaSolution100PGA solution
        /// calibrate 100PGA
        /// </summary>
        /// <returns></returns>
        public async Task<bool> PtsaSetCompensationPGA100()
        {
            // Slot 6, PGA 100, with PtsaSolution100PGA.
            return await _PTSA2CompensationSet(PtsaSolution100PGA, 6);
        }
        /// <summary>
        /// measure PtsaSolution50PGA solution
        /// and calibrate 50PGA
        /// </summary>
        /// <returns></returns>
        public async Task<bool> PtsaSetCompensationPGA50()
        {
            // Slot 5, PGA 50, with PtsaSolution50PGA.
            return await _PTSA2CompensationSet(PtsaSolution50PGA, 5);

        }
        /// <summary>
        /// measure PtsaSolution20PGA sollution 
        /// and calibrate 20PGA 
        /// </summary>
        /// <returns></returns>
        public async Task<bool> PtsaSetCompensationPGA20()
        {
            // Slot 4, PGA 20, with PtsaSolution20PGA.
            return await _PTSA2CompensationSet(PtsaSolution20PGA, 4);
        }
        /// <summary>
        /// measure PtsaSolution10PGA solution
        /// and calibrate 10PGA
        /// </summary>
        /// <returns></returns>
        public async Task<bool> PtsaSetCompensationPGA10()
        {
            // Slot 3, PGA 10, with PtsaSolution10PGA.
            return await _PTSA2CompensationSet(PtsaSolution10PGA, 3);
        }
        /// <summary>
        ///  measure PtsaSolution5PGA solution
        /// calibrate 5PGA ,and write all compensation
        /// </summary>
        /// <returns></returns>
        public async Task<bool> PtsaSetCompensationPGA5()
        {
            // Slot 2, PGA 5, with PtsaSolution5PGA. Like the other wrappers, it writes only its
            // own slot together with the refreshed block.
            return await _PTSA2CompensationSet(PtsaSolution5PGA, 2);
        }
        #endregion
        /// <summary>
        /// Auto begin test T2
        /// </summary>
        /// <returns></returns>
        public async Task PtsaAutoSetT2()
        {
            // Searches for a t2 that brings the PTSA reading into the end-point band. It writes
            // each candidate t2 to the device and reads the value back, stepping in one direction
            // only.
            int i = 1;
            Message += Environment.NewLine + "Start Auto Set t2 of Ptsa：";
            // The search settings are copied once, so edits to the Ptsat2 properties during the
            // run have no effect.
            float t2 = Ptsat2Start;
            float step = Ptsat2Step;
            float min = Ptsat2Min;
            float max = Ptsat2Max;

            // Loads the device block first, so every write in the loop changes only t2 relative to
            // the device values.
            if (await GetPtsaParameters() == false)
            {
                Message += Environment.NewLine + "Failed!";
                return ;
            }
            float ptsa=0;
            int direction = 0;
            // The loop ends when t2 leaves [min, max], and also through the break statements for
            // timeout, success, reversal or a step that no longer changes t2.
            while (min <= t2 && t2<=max)
            {

                Message += Environment.NewLine + (i++).ToString() + ") t2 = " + t2.ToString();
                // Each candidate is stored in PtsaT2 and written with the whole block. A failed
                // write ends the method without the final Finished or Failed lines.
                PtsaT2 = t2;
                if (await SetPtsaParameters() == false)
                {

                    return ;
                }
                // The reply has a status word at 0 and the value in registers 1 and 2. A null
                // reply counts as a timeout and goes to the final band check with the previous
                // reading.
                ushort[] SP380_read_value = await _sfcMaster.PtsaReadValue();
                if (SP380_read_value == null)
                {
                    Message += Environment.NewLine + "Read PTSA value failed! Time out!";
                    break;
                }
                // The status word's low four bits each add a warning: 1 color, 2 turbidity, 4 over
                // range, 8 under range. The value is still used when flags are set.
                if(SP380_read_value[0]!=0)
                {
                    if ((SP380_read_value[0] &0x0001)!=0)
                    {
                        Message += Environment.NewLine + "PTSA: color too high!";
                    }
                    if ((SP380_read_value[0] & 0x0002) != 0)
                    {
                        Message += Environment.NewLine + "PTSA: turbidity too high!";
                    }
                    if ((SP380_read_value[0] & 0x0004) != 0)
                    {
                        Message += Environment.NewLine + "PTSA: over range!";
                    }
                    if ((SP380_read_value[0] & 0x0008) != 0)
                    {
                        Message += Environment.NewLine + "PTSA: under range!";
                    }
                }
                 // Combines registers 2 and 1, passed in that order, into a single-precision
                 // value.
                 ptsa = global::Modbus.Utility.ModbusUtility.GetSingle(SP380_read_value[2], SP380_read_value[1]);
                Message += Environment.NewLine + "  PTSA = " + ptsa.ToString();
                float previous = t2;
                // A low reading moves t2 down and a high reading moves it up. For example,
                // starting at 0.1, a reading of 97 gives 0.09; if the next reading is 99, the loop
                // stops inside the band.
                if (ptsa < PtsaEndPointMin)
                {
                    // A reading that crosses to the other side of the band stops the search. For
                    // example, 101 at 0.1 leads to 0.11, and then 97 at 0.11 stops with the device
                    // left at t2 0.11.
                    if (direction > 0)
                    {
                        break;
                    }
                    direction = -1;
                    t2 -= step;
                }
                else if (ptsa > PtsaEndPointMax)
                {
                    if (direction < 0)
                    {
                        break;
                    }
                    direction = 1;
                    t2 += step;
                }
                else
                {
                    // The reading is inside the band, so the t2 just written stays on the device.
                    break;
                }
                // Stops when adding the step no longer changes the float, for example with a step
                // of 0, which would otherwise loop without end.
                if (t2 == previous)
                {
                    break;
                }
            }
            Message += Environment.NewLine + "Finished!";
            // Success is judged only by the last reading. The ptsa variable starts at 0, so a
            // timeout on the first read reports failure unless the band includes 0.
            if ((PtsaEndPointMin <= ptsa) && (ptsa <= PtsaEndPointMax))
            {
                Message += Environment.NewLine + "Sucess!";
                return ;
            }
            else
            {
                Message += Environment.NewLine + "Failed!";
                return ;
            }   
        }
        /// <summary>
        /// Reads the current PTSA value and logs the status flags and the value. It returns true
        /// whenever the device replied, even when flags are set.
        /// </summary>
        public async Task<bool> PtsaReadValue()
        {
            ushort[] ptsaValue = await _sfcMaster.PtsaReadValue();
            float ptsa = 0;
            if (ptsaValue != null)
            {
                // A zero status word is the only case logged as a clean success. Otherwise only
                // the set flag bits are reported.
                if (ptsaValue[0] == 0)
                {
                    Message += Environment.NewLine + "Read PTSA value success!";
                }
                else
                {
                    if ((ptsaValue[0] & 0x0001) != 0)
                    {
                        Message += Environment.NewLine + "PTSA: color too high!";
                    }
                    if ((ptsaValue[0] & 0x0002) != 0)
                    {
                        Message += Environment.NewLine + "PTSA: turbidity too high!";
                    }
                    if ((ptsaValue[0] & 0x0004) != 0)
                    {
                        Message += Environment.NewLine + "PTSA: over range!";
                    }
                    if ((ptsaValue[0] & 0x0008) != 0)
                    {
                        Message += Environment.NewLine + "PTSA: under range!";
                    }
                }

                // The same register order as in PtsaAutoSetT2: index 2 first, then index 1.
                ptsa = global::Modbus.Utility.ModbusUtility.GetSingle(ptsaValue[2], ptsaValue[1]);
                Message += Environment.NewLine + "PTSA value: " + ptsa.ToString()  + " ppb.";
            }
            else
            {
                Message += Environment.NewLine + "Read PTSA value failed! Time out!";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Captures the DI baseline for the PTSA calibration. The four odd-index AD values go into
        /// PtsaCalDIAD, and the table is logged with the dark, AD and current columns.
        /// </summary>
        public async Task<bool> PtsaMeasureDI()
        {
            ushort[] ADvalueList = await _sfcMaster.PtsaReadAd();
            if (ADvalueList == null)
            {
                Message += Environment.NewLine + "Ptsa measure DI failed!";
                return false;
            }
            // Every later calibration ratio divides by these entries. A zero reading here keeps
            // the calibration steps blocked, or makes them produce infinity.
            PtsaCalDIAD[0]= ADvalueList[1];
            PtsaCalDIAD[1] = ADvalueList[3];
            PtsaCalDIAD[2] = ADvalueList[5];
            PtsaCalDIAD[3] = ADvalueList[7];
            Message += Environment.NewLine + "Ptsa measure DI success!";
            Message += Environment.NewLine + "\tDark\tAD\tCurrent";
            Message += Environment.NewLine + "t365\t" + ADvalueList[0].ToString() + "\t" + PtsaCalDIAD[0].ToString() + "\t" + PtsacT365.ToString();
            Message += Environment.NewLine + "s365\t" + ADvalueList[2] .ToString() + "\t" + PtsaCalDIAD[1].ToString() + "\t" + PtsacS365.ToString();
            Message += Environment.NewLine + "s410\t" + ADvalueList[4] .ToString() + "\t" + PtsaCalDIAD[2].ToString() + "\t" + PtsacS410.ToString();
            Message += Environment.NewLine + "s470\t" + ADvalueList[6] .ToString() + "\t" + PtsaCalDIAD[3].ToString() + "\t" + PtsacS470.ToString();
            return true;
        }
        /// <summary>
        /// Captures the readings of the 100 ppb solution into PtsaCal100AD, in the same layout as
        /// the DI capture.
        /// </summary>
        public async Task<bool> PtsaMeasure100()
        {
            ushort[] ADvalueList = await _sfcMaster.PtsaReadAd();
            if (ADvalueList == null)
            {
                Message += Environment.NewLine + "Ptsa measure 100ppb failed!";
                return false;
            }
            PtsaCal100AD[0] = ADvalueList[1];
            PtsaCal100AD[1] = ADvalueList[3];
            PtsaCal100AD[2] = ADvalueList[5];
            PtsaCal100AD[3] = ADvalueList[7];
            Message += Environment.NewLine + "Ptsa measure 100ppb success!";
            Message += Environment.NewLine + "\tDark\tAD\tCurrent";
            Message += Environment.NewLine + "t365\t" + ADvalueList[0].ToString() + "\t" + PtsaCal100AD[0].ToString() + "\t" + PtsacT365.ToString();
            Message += Environment.NewLine + "s365\t" + ADvalueList[2] .ToString()+ "\t" + PtsaCal100AD[1].ToString() + "\t" + PtsacS365.ToString();
            Message += Environment.NewLine + "s410\t" + ADvalueList[4].ToString() + "\t" + PtsaCal100AD[2].ToString() + "\t" + PtsacS410.ToString();
            Message += Environment.NewLine + "s470\t" + ADvalueList[6] .ToString() + "\t" + PtsaCal100AD[3].ToString() + "\t" + PtsacS470.ToString();

            return true;
        }
        /// <summary>
        /// Computes the PTSA slope from the DI and 100 ppb captures, using the current t1 and t2,
        /// and then writes it. Both capture arrays must have been filled first.
        /// </summary>
        public async Task<bool> PtsaCalibrate()
        {
            bool ret = true;
            // Any zero entry means the matching capture was not taken, and the calculation is
            // refused.
            for (int i = 0; i < 4; i++)
            {
                if (PtsaCalDIAD[i] == 0)
                {
                    ret = false;
                    break;
                }
            }
            if (ret == false)
            {
                Message += Environment.NewLine + "Error! Please measure ptsa DI!";
                return false;
            }
            for (int i = 0; i < 4; i++)
            {
                if (PtsaCal100AD[i] == 0)
                {
                    ret = false;
                    break;
                }
            }
            if (ret == false)
            {
                Message += Environment.NewLine + "Error! Please measure 100ppb solution";
                return false;
            }
            // The ratio of the 100 ppb reading to the DI reading per channel. Only t365, s365 and
            // s410 are used.
            float ADT365Diff = (float)PtsaCal100AD[0] / (float)PtsaCalDIAD[0];           
            float ADS365Diff = (float)PtsaCal100AD[1] / (float)PtsaCalDIAD[1];
            float ADS410Diff = (float)PtsaCal100AD[2] / (float)PtsaCalDIAD[2];
            // The slope makes the concentration model return exactly 100 for the captured ratios.
            // For example, with t365 ratio 0.9, s365 ratio 1.5, s410 ratio 1.0 and t1 0: 100 × 0.9
            // / 0.5 = 180.
            PtsaCalSlope = (float)(100.0 - PtsaT2 * (ADS410Diff - 1.0)) * (ADT365Diff + PtsaT1 * ADS410Diff);
            PtsaCalSlope /= (float)(ADS365Diff - 1.0);
            // An s365 ratio of exactly 1 divides by zero and gives infinity or NaN. Such a slope
            // is rejected here without being written.
            if (float.IsInfinity(PtsaCalSlope) || float.IsNaN(PtsaCalSlope))
            {
                Message += Environment.NewLine + "Error! Slope: " + PtsaCalSlope.ToString();
                return false;
            }
            Message += Environment.NewLine + "Succes! Slope: " + PtsaCalSlope.ToString();
            // The write result goes only to Message. The returned true reflects only that the
            // slope computation succeeded.
            await PtsaCalWriteSlope();
            return true;
        }
        /// <summary>
        /// Writes PtsaCalSlope as f1, together with solution 100 and the range 98 to 102, after
        /// refreshing all other fields from the device.
        /// </summary>
        public async Task<bool> PtsaCalWriteSlope()
        {
            bool ret = true;
            Message += Environment.NewLine + "Step 1 - Calibrate Ptsa Slope:";
            // The re-read replaces unsaved edits, so only the slope, solution and range differ
            // from the device values in the block written.
            if(await GetPtsaParameters()==false)
            {
                Message += Environment.NewLine + "Failed!";
                return false;
            }
            // Solution is set first because the range below is derived from it: 100 − 2 = 98 and
            // 100 + 2 = 102.
            PtsaSolution = 100;
            Ptsaf = PtsaCalSlope;
            PtsaMinValue = PtsaSolution - 2;
            PtsaMaxValue = PtsaSolution + 2;
            ret = await SetPtsaParameters();
            if (ret == true)
            {
                Message += Environment.NewLine + "Succes!";
                return true;
            }
            else
            {
                Message += Environment.NewLine + "Failed!";
                return false;
            }
        }
        /// <summary>
        /// Logs the device's own PTSA value for the NO.8 solution, captures its AD readings, and
        /// logs the concentration the current coefficients give for them. It writes nothing to the
        /// device.
        /// </summary>
        public async Task<bool> PtsaMeasureNO8()
        {
            Message += Environment.NewLine + "Measure NO8:";
            // A failed value read stops the method before the capture, so PtsaCalNo8AD keeps its
            // previous contents.
            if (await PtsaReadValue() == false)
            {
                Message += Environment.NewLine + "Ptsa measure NO.8 solution failed!";
                return false;
            }

            // A second AD read supplies the captured values. They go into PtsaCalNo8AD for the T1
            // and T2 calculations.
            ushort[] ADvalueList = await _sfcMaster.PtsaReadAd();
            if (ADvalueList == null)
            {
                Message += Environment.NewLine + "Ptsa measure NO.8 solution failed!";
                return false;
            }
            PtsaCalNo8AD[0] = ADvalueList[1];
            PtsaCalNo8AD[1] = ADvalueList[3];
            PtsaCalNo8AD[2] = ADvalueList[5];
            PtsaCalNo8AD[3] = ADvalueList[7];
            Message += Environment.NewLine + "Ptsa measure NO.8 solution success!";
            Message += Environment.NewLine + "\tDark\tAD\tCurrent";
            Message += Environment.NewLine + "t365\t" + ADvalueList[0].ToString() + "\t" + PtsaCalNo8AD[0].ToString() + "\t" + PtsacT365.ToString();
            Message += Environment.NewLine + "s365\t" + ADvalueList[2].ToString() + "\t" + PtsaCalNo8AD[1].ToString() + "\t" + PtsacS365.ToString();
            Message += Environment.NewLine + "s410\t" + ADvalueList[4].ToString() + "\t" + PtsaCalNo8AD[2].ToString() + "\t" + PtsacS410.ToString();
            Message += Environment.NewLine + "s470\t" + ADvalueList[6].ToString() + "\t" + PtsaCalNo8AD[3].ToString() + "\t" + PtsacS470.ToString();

            // Ratios against the DI capture, so PtsaMeasureDI must have run first. A zero DI entry
            // makes the printed value infinite or NaN.
            float ADT365Diff = (float)PtsaCalNo8AD[0] / (float)PtsaCalDIAD[0];
            float ADS365Diff = (float)PtsaCalNo8AD[1] / (float)PtsaCalDIAD[1];
            float ADS410Diff = (float)PtsaCalNo8AD[2] / (float)PtsaCalDIAD[2];
            // The inverse of the slope formula in PtsaCalibrate: with a slope calibrated at 100,
            // the 100 ppb ratios give exactly 100 here. With the ratios from the PtsaCalibrate
            // example and f 180: 180 × 0.5 / 0.9 = 100.
            float value = (float)Ptsaf * (ADS365Diff - 1) / (ADT365Diff + PtsaT1 * ADS410Diff) + PtsaT2 * (ADS410Diff - 1);
            Message += Environment.NewLine + "Caculate value: " + value.ToString();

            return true;
        }
        /// <summary>
        /// Solves the concentration model for t1 so that the NO.8 capture gives PtsaNO8Value, then
        /// writes it through PtsaCalWriteT1. Only the NO.8 capture is checked for zeros.
        /// </summary>
        public async Task<bool> PtsaCaculateT1()//算t1
        {
            bool ret = true;
            for (int i = 0; i < 4; i++)
            {
                if (PtsaCalNo8AD[i] == 0)
                {
                    ret = false;
                    break;
                }
            }
            if (ret == false)
            {
                Message += Environment.NewLine + "Error! Please measure NO.8 solution!";
                return false;
            } 
            string revision = SysHardVersion ?? string.Empty;
            revision = Regex.Replace(revision, @"[^\d.\d]", "");
            if (Regex.IsMatch(revision, @"^[+-]?\d*[.]?\d*$"))
            {
                decimal decTest;
                Decimal.TryParse(revision, out decTest);
            }
            float ADT365Diff = (float)PtsaCalNo8AD[0]/ (float)PtsaCalDIAD[0] ;
            float ADS365Diff = (float)PtsaCalNo8AD[1] / (float)PtsaCalDIAD[1] ;
            float ADS410Diff = (float)PtsaCalNo8AD[2] / (float)PtsaCalDIAD[2]; 
            // A non-positive target is replaced by 100, and the property setter shows the
            // corrected value.
            if (PtsaNO8Value <= 0)
            {
                PtsaNO8Value = 100;
            }
            // Rearranges value = f × (s365 − 1) / (t365 + t1 × s410) + t2 × (s410 − 1) for t1. The
            // division by the s410 ratio completes the solution.
            PtsaCalT1 = Ptsaf * (ADS365Diff - 1) / (PtsaNO8Value - PtsaT2 * (ADS410Diff - 1)) - ADT365Diff;
            PtsaCalT1 /= ADS410Diff;
            // Results that are infinite or NaN, for example from a zero denominator, are refused
            // and neither stored in PtsaT1 nor written.
            if (float.IsInfinity(PtsaCalT1) || float.IsNaN(PtsaCalT1))
            {
                Message += Environment.NewLine + "Error! t1: " + PtsaCalT1.ToString();
                return false;
            }
            Message += Environment.NewLine + "Success! T1: " + PtsaCalT1.ToString();
            // The result of the T1 write step becomes the result of this method.
            return await PtsaCalWriteT1();
        }
        /// <summary>
        /// Copies PtsaCalT1 into PtsaT1 and writes the block built from the current properties,
        /// with solution 100 and range 98 to 102. It does not re-read the device first.
        /// </summary>
        public async Task<bool> PtsaCalWriteT1()
        {
            bool ret = true;
            Message += Environment.NewLine + "Step 2 - Calibrate T1:";
            // Unlike the slope writer, this step keeps any unsaved edits in the other Ptsa
            // properties. They are sent along with the new t1.
            PtsaT1 = PtsaCalT1;


            

            if (ret == true)
            {
                // The same solution and range reset as in PtsaCalWriteSlope.
                PtsaSolution = 100;
                PtsaMinValue = PtsaSolution - 2;
                PtsaMaxValue = PtsaSolution + 2;
                await SetPtsaParameters();

                Message += Environment.NewLine + "Succes!";
                return true;
            }
            else
            {
                Message += Environment.NewLine + "Failed!";
                return false;
            }

        }
        /// <summary>
        /// Solves the concentration model for t2 so that the NO.8 capture gives PtsaNO8Value, then
        /// stores it in PtsaT2 and writes the block.
        /// </summary>
        public async Task<bool> PtsaCaculateT2()//算t2
        {
            bool ret = true;
            for (int i = 0; i < 4; i++)
            {
                if (PtsaCalNo8AD[i] == 0)
                {
                    ret = false;
                    break;
                }
            }
            if (ret == false)
            {
                Message += Environment.NewLine + "Error! Please measure NO.8 solution!";
                return false;
            }
            string revision = SysHardVersion ?? string.Empty;
            revision = Regex.Replace(revision, @"[^\d.\d]", "");
            if (Regex.IsMatch(revision, @"^[+-]?\d*[.]?\d*$"))
            {
                decimal decTest;
                Decimal.TryParse(revision, out decTest);
            }
            float ADT365Diff = (float)PtsaCalNo8AD[0] / (float)PtsaCalDIAD[0];
            float ADS365Diff = (float)PtsaCalNo8AD[1] / (float)PtsaCalDIAD[1];
            float ADS410Diff = (float)PtsaCalNo8AD[2] / (float)PtsaCalDIAD[2];
            if (PtsaNO8Value <= 0)
            {
                PtsaNO8Value = 100;
            }
            // Removes the part of the model that does not depend on t2 from the target value.
            PtsaCalT2 = PtsaNO8Value - Ptsaf * (ADS365Diff - 1) / (ADT365Diff+ PtsaT1 * ADS410Diff);
            // Dividing by the s410 ratio minus 1 gives t2. A ratio of exactly 1 divides by zero
            // and is refused by the check below.
            PtsaCalT2 /= ADS410Diff - 1;
            if (float.IsInfinity(PtsaCalT2) || float.IsNaN(PtsaCalT2))
            {
                Message += Environment.NewLine + "Error! t2: " + PtsaCalT2.ToString();
                return false;
            }
            Message += Environment.NewLine + "Success! t2: " + PtsaCalT2.ToString();
            // The block is built from the current properties without re-reading the device, so
            // unsaved edits are written too.
            PtsaT2 = PtsaCalT2;
            return await SetPtsaParameters();
        }


        #endregion
       
        #region SP150P Polymer Function
        /// <summary>
        /// Get Polymer Parameter from uPs and set to PolymerPara
        /// </summary>
        /// <returns></returns>
        
        public async Task<bool> ReadPolymerParameters()
        {
            // Reads the polymer block and copies each field into its Polymer property. A failed
            // read leaves PolymerPara null and the properties untouched.
            if (PolymerPara == null)
            {
                PolymerPara = new Model.SP380P_PPPara();
            }
            // The new block created above is replaced by the read result right away. Unlike
            // GetPtsaParameters, there is no null check on the master first.
            PolymerPara = await _sfcMaster.SP380PGetPolymerPara();
            if (PolymerPara==null)
            {
                Message += Environment.NewLine + "Read polymer parameter failed!";
                Message += Environment.NewLine;
                return false;
            }

            // The same field-by-field mapping as for PTSA, so the polymer block has the same
            // SP380P_PPPara layout.
            Polymerf = PolymerPara.f1;
            PolymerT1 = PolymerPara.t1;
            PolymerT2 = PolymerPara.t2;
            PolymerT365DI = PolymerPara.t365dDI;
            PolymerS365DI = PolymerPara.s365dDI;
            PolymerS410DI = PolymerPara.s410dDI;
            PolymerS470DI = PolymerPara.s470dDI;
            PolymercT365 = PolymerPara.cT365;
            PolymercS365 = PolymerPara.cS365;
            PolymercS410 = PolymerPara.cS410;
            PolymercS470 = PolymerPara.cS470;
            PolymerT365PGA = PolymerPara.T365PGA;
            PolymerS365PGA = PolymerPara.S365PGA;
            PolymerS410PGA = PolymerPara.S410PGA;
            PolymerS470PGA = PolymerPara.S470PGA;
            PolymerSolution = PolymerPara.Solution;
            PolymerMinValue = PolymerPara.MinRange;
            PolymerMaxValue = PolymerPara.MaxRange;
            PolymerColorThreshold = PolymerPara.ColorThreshold;
            PolymerTurbThreshold = PolymerPara.TurbThreshold;
            PolymerProductName = PolymerPara.sName;
            PolymerProductFactor = PolymerPara.Factor;
            PolymerCalibResult = PolymerPara.CalibResult;
            PolymerS365SwitchGate = PolymerPara.S365SwitchGate;
            PolymerT365d = PolymerPara.t365d;
            PolymerS365d = PolymerPara.s365d;
            PolymerS410d = PolymerPara.s410d;
            PolymerS470d = PolymerPara.s470d;
            PolymerOriginScmp0 = PolymerPara.originScmp[0];
            PolymerOriginScmp1 = PolymerPara.originScmp[1];
            PolymerOriginScmp2 = PolymerPara.originScmp[2];
            PolymerOriginScmp3 = PolymerPara.originScmp[3];
            PolymerOriginScmp4 = PolymerPara.originScmp[4];
            PolymerOriginScmp5 = PolymerPara.originScmp[5];
            PolymerOriginScmp6 = PolymerPara.originScmp[6];
            PolymerOriginScmp7 = PolymerPara.originScmp[7];
            PolymerGainIndexV0 = PolymerPara.gainIndexV[0];
            PolymerGainIndexV1 = PolymerPara.gainIndexV[1];
            PolymerGainIndexV2 = PolymerPara.gainIndexV[2];
            PolymerGainIndexV3 = PolymerPara.gainIndexV[3];
            PolymerGainIndexV4 = PolymerPara.gainIndexV[4];
            PolymerGainIndexV5 = PolymerPara.gainIndexV[5];
            PolymerGainIndexV6 = PolymerPara.gainIndexV[6];
            PolymerGainIndexV7 = PolymerPara.gainIndexV[7];
            Message += Environment.NewLine + "Read polymer parameter success!";
            Message += Environment.NewLine;
            return true;
        }
        /// <summary>
        /// Consist a PolymerPara, and set it to uPs
        /// </summary>
        /// <returns></returns>
        public async Task<bool> WritePolymerParameters()
        {
            // Rebuilds the polymer block from the Polymer properties and writes it whole, creating
            // the block first when none is cached.
            if (PolymerPara == null)
            {
                PolymerPara = new Model.SP380P_PPPara();
            }
            PolymerPara.f1 = Polymerf;
            PolymerPara.t1 = PolymerT1;
            PolymerPara.t2 = PolymerT2;
            PolymerPara.t365dDI = PolymerT365DI;
            PolymerPara.s365dDI = PolymerS365DI;
            PolymerPara.s410dDI = PolymerS410DI;
            PolymerPara.s470dDI = PolymerS470DI;
            PolymerPara.cT365 = PolymercT365;
            PolymerPara.cS365 = PolymercS365;
            PolymerPara.cS410 = PolymercS410;
            PolymerPara.cS470 = PolymercS470;
            PolymerPara.T365PGA = PolymerT365PGA;
            PolymerPara.S365PGA = PolymerS365PGA;
            PolymerPara.S410PGA = PolymerS410PGA;
            PolymerPara.S470PGA = PolymerS470PGA;
            // Truncated from float to ushort, so 10.5 is written as 10.
            PolymerPara.Solution = (ushort)PolymerSolution;
            PolymerPara.MinRange = PolymerMinValue;
            PolymerPara.MaxRange = PolymerMaxValue;
            PolymerPara.ColorThreshold = PolymerColorThreshold;
            PolymerPara.TurbThreshold = PolymerTurbThreshold;
            PolymerPara.sName = PolymerProductName;
            // Fixed-length name conversion, as in SetPtsaParameters. The returned array must have
            // at least Name.Length entries.
            char[] nameCharArray = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(PolymerProductName, PolymerPara.Name.Length);
            for (int j = 0; j < PolymerPara.Name.Length; j++)
            {
                PolymerPara.Name[j] = nameCharArray[j];
            }
            PolymerPara.Factor = PolymerProductFactor;
            PolymerPara.CalibResult = PolymerCalibResult;
            PolymerPara.S365SwitchGate = PolymerS365SwitchGate;
            PolymerPara.t365d = PolymerT365d;
            PolymerPara.s365d = PolymerS365d;
            PolymerPara.s410d = PolymerS410d;
            PolymerPara.s470d = PolymerS470d;
            PolymerPara.originScmp[0] = PolymerOriginScmp0;
            PolymerPara.originScmp[1] = PolymerOriginScmp1;
            PolymerPara.originScmp[2] = PolymerOriginScmp2;
            PolymerPara.originScmp[3] = PolymerOriginScmp3;
            PolymerPara.originScmp[4] = PolymerOriginScmp4;
            PolymerPara.originScmp[5] = PolymerOriginScmp5;
            PolymerPara.originScmp[6] = PolymerOriginScmp6;
            PolymerPara.originScmp[7] = PolymerOriginScmp7;
            PolymerPara.gainIndexV[0] = PolymerGainIndexV0;
            PolymerPara.gainIndexV[1] = PolymerGainIndexV1;
            PolymerPara.gainIndexV[2] = PolymerGainIndexV2;
            PolymerPara.gainIndexV[3] = PolymerGainIndexV3;
            PolymerPara.gainIndexV[4] = PolymerGainIndexV4;
            PolymerPara.gainIndexV[5] = PolymerGainIndexV5;
            PolymerPara.gainIndexV[6] = PolymerGainIndexV6;
            PolymerPara.gainIndexV[7] = PolymerGainIndexV7;

            // PolymerPara already holds the new values when the write is attempted, whether or not
            // the device accepts them.
            if (await _sfcMaster.SP380PSetPolymerPara(PolymerPara))
            {
                Message += Environment.NewLine + "Write Polymer parameters sucess!";
                Message += Environment.NewLine;
                return true;
            }
            else
            {
                Message += Environment.NewLine + "Write Polymer parameters failed!";
                Message += Environment.NewLine;
                return false;
            }
        }

        #region PolymerCalibration
        /// <summary>
        /// Captures the polymer DI baseline. Only entries 2 and 3 of the polymer AD reply are used,
        /// so the reply must have at least four entries.
        /// </summary>
        public async Task<bool> PolymerMeasureDI()
        {
            ushort[] ADvalueList = await _sfcMaster.SP380PPolymerReadAD();
            if (ADvalueList == null)
            {
                Message += Environment.NewLine + "Polymer measure DI failed!";
                Message += Environment.NewLine;
                return false;
            }
            // Fixed non-zero fillers. The zero checks in PolymerCalibrate then depend only on the
            // two real readings in entries 2 and 3.
            PolymerCalDIAD[0] = 1;
            PolymerCalDIAD[1] = 1;
            PolymerCalDIAD[2] = ADvalueList[2];
            PolymerCalDIAD[3] = ADvalueList[3];
            Message += Environment.NewLine + "Polymer measure DI success!";
            Message += Environment.NewLine + "\tAD\tCurrent";
            // Logs the two captured readings with the cS410 and cS470 values as the current
            // column.
            Message += Environment.NewLine + "s410\t" + PolymerCalDIAD[2].ToString() + "\t" + "\t" + PolymercS410.ToString();
            Message += Environment.NewLine + "s420\t" + PolymerCalDIAD[3].ToString() + "\t" + "\t" + PolymercS470.ToString();
            Message += Environment.NewLine;
            return true;
        }
        
        /// <summary>
        /// Captures the 10 ppb polymer reference into PolymerCal10AD, with the same filler
        /// constants and reply layout as the DI capture.
        /// </summary>
        public async Task<bool> PolymerMeasure10()
        {
            ushort[] ADvalueList = await _sfcMaster.SP380PPolymerReadAD();
            if (ADvalueList == null)
            {
                Message += Environment.NewLine + "Polymer measure 100ppb failed!";
                Message += Environment.NewLine;
                return false;
            }
            // A filler of 2 instead of 1 leaves all four entries non-zero, which the slope check
            // requires.
            PolymerCal10AD[0] = 2;
            PolymerCal10AD[1] = 2;
            PolymerCal10AD[2] = ADvalueList[2];
            PolymerCal10AD[3] = ADvalueList[3];
            Message += Environment.NewLine + "Polymer measure 10ppb success!";
            Message += Environment.NewLine + "\tAD\tCurrent";
            Message += Environment.NewLine + "s410\t" + PolymerCal10AD[2].ToString()  + "\t" + PolymercS410.ToString();
            Message += Environment.NewLine + "s420\t" + PolymerCal10AD[3].ToString()  + "\t" + PolymercS470.ToString();

            Message += Environment.NewLine;
            return true;
        }
        /// <summary>
        /// Computes the polymer slope from the DI and 10 ppb captures with the current t1 and t2,
        /// then writes it. The returned true does not include the write result.
        /// </summary>
        public async Task<bool> PolymerCalibrate()//算slope
        {
            bool ret = true;
            Message += Environment.NewLine + "Calibrate Slope:";

            for (int i = 0; i < 4; i++)
            {
                if (PolymerCalDIAD[i] == 0)
                {
                    ret = false;
                    break;
                }
            }
            if (ret == false)
            {
                Message += Environment.NewLine + "Error! Please measure Polymer DI!";
                Message += Environment.NewLine;
                return false;
            }
            for (int i = 0; i < 4; i++)
            {
                if (PolymerCal10AD[i] == 0)
                {
                    ret = false;
                    break;
                }
            }
            if (ret == false)
            {
                Message += Environment.NewLine + "Error! Please measure 10ppb solution";
                Message += Environment.NewLine;
                return false;
            }
            // Per-channel ratios of the 10 ppb reading to the DI reading, for s410 and s470.
            float ADS410Diff = (float)PolymerCal10AD[2] / (float)PolymerCalDIAD[2];
            float ADS470Diff = (float)PolymerCal10AD[3] / (float)PolymerCalDIAD[3];
            // Makes the polymer model return exactly 10 for these ratios. The expression PolymerT2
            // * 1 / ADS410Diff evaluates as t2 divided by the s410 ratio. For example, with s410
            // ratio 1, t1 and t2 both 0, and s470 ratio 1.5: 10 × 1 / 0.5 = 20.
            PolymerCalSlope = 10 * (1 + PolymerT1 * ADS410Diff + PolymerT2 * 1 / ADS410Diff);
            PolymerCalSlope /= (ADS470Diff - 1);
            if (float.IsInfinity(PolymerCalSlope) || float.IsNaN(PolymerCalSlope))
            {
                Message += Environment.NewLine + "Error! Slope: " + PolymerCalSlope.ToString();
                Message += Environment.NewLine;
                return false;
            }
            Message += Environment.NewLine + "Succes! Slope: " + PolymerCalSlope.ToString();
            // Writes the slope with solution 10 and range 9.5 to 10.5. That outcome appears only
            // in Message.
            await PolymerCalWriteSlope();
            return true;

        }
        /// <summary>
        /// Refreshes the polymer block from the device, then writes PolymerCalSlope as f1 with
        /// solution 10 and range 9.5 to 10.5.
        /// </summary>
        public async Task<bool> PolymerCalWriteSlope()
        {
            bool ret = true;
            Message += Environment.NewLine + "Step 1 - Calibrate Polymer Slope:";
            if (await ReadPolymerParameters() == false)
            {
                Message += Environment.NewLine + "Failed!";
                Message += Environment.NewLine;
                return false;
            }
            // The range is derived from the solution: 10 − 0.5 = 9.5 and 10 + 0.5 = 10.5.
            PolymerSolution = 10;
            Polymerf = PolymerCalSlope;
            PolymerMinValue = PolymerSolution - 0.5F;
            PolymerMaxValue = PolymerSolution + 0.5F;
            ret = await WritePolymerParameters();
            if (ret == true)
            {
                Message += Environment.NewLine + "Succes!";
                Message += Environment.NewLine;
                return true;
            }
            else
            {
                Message += Environment.NewLine + "Failed!";
                Message += Environment.NewLine;
                return false;
            }

        }
        /// <summary>
        /// Captures the polymer NO.8 readings and logs the concentration the current coefficients
        /// give. It writes nothing to the device.
        /// </summary>
        public async Task<bool> PolymerMeasureNO8()
        {
            ushort[] ADvalueList = await _sfcMaster.SP380PPolymerReadAD();
            if (ADvalueList == null)
            {
                Message += Environment.NewLine + "Polymer measure NO.8 solution failed!";
                Message += Environment.NewLine;
                return false;
            }
            PolymerCalNo8AD[0] = 3;
            PolymerCalNo8AD[1] = 3;
            PolymerCalNo8AD[2] = ADvalueList[2];
            PolymerCalNo8AD[3] = ADvalueList[3];
            Message += Environment.NewLine + "Polymer measure NO.8 solution success!";
            Message += Environment.NewLine + "\tAD\tCurrent";
            Message += Environment.NewLine + "s410\t" + PolymerCalNo8AD[2].ToString()  + "\t" + PolymercS410.ToString();
            Message += Environment.NewLine + "s470\t" + PolymerCalNo8AD[3].ToString()  + "\t" + PolymercS470.ToString();

            float ADS410Diff = (float)PolymerCalNo8AD[2] / (float)PolymerCalDIAD[2];
            float ADS470Diff = (float)PolymerCalNo8AD[3] / (float)PolymerCalDIAD[3];
            // The inverse of the slope formula in PolymerCalibrate. With the example slope of 20
            // and the same ratios: 20 × 0.5 / 1 = 10. A zero DI entry gives infinity or NaN here
            // without a check.
            float value = Polymerf * (ADS470Diff - 1) / (1 + PolymerT1 * ADS410Diff + PolymerT2 * 1 / ADS410Diff);//s470/s410透光率算法
            Message += Environment.NewLine + "Caculate value: " + value.ToString();
            return true;
        }
        /// <summary>
        /// Solves the polymer model for t2 so that the NO.8 capture gives PolymerNO8Value, then
        /// writes it through PolymerCalWriteT2.
        /// </summary>
        public async Task<bool> PolymerCaculateT2()
        {
            bool ret = true;
            for (int i = 0; i < 4; i++)
            {
                if (PolymerCalNo8AD[i] == 0)
                {
                    ret = false;
                    break;
                }
            }
            if (ret == false)
            {
                Message += Environment.NewLine + "Error! Please measure NO.8 solution!";
                return false;
            }
            // The ratios use the DI capture, so PolymerMeasureDI must have run before the NO.8
            // capture is used.
            float ADS410Diff = (float)PolymerCalNo8AD[2] / (float)PolymerCalDIAD[2];
            float ADS470Diff = (float)PolymerCalNo8AD[3] / (float)PolymerCalDIAD[3];
            // A non-positive target is replaced by 10 before the division below.
            if (PolymerNO8Value <= 0)
            {
                PolymerNO8Value = 10;
            }
            // From f × (s470 − 1) / target = 1 + t1 × s410 + t2 / s410, solved for t2. For
            // example, with f 20, s470 ratio 1.5, target 10, t1 0 and s410 ratio 1: (1 − 1) × 1 =
            // 0.
            PolymerCalT2 = (Polymerf * (ADS470Diff - 1) / PolymerNO8Value - 1 - PolymerT1 * ADS410Diff) * ADS410Diff;
            if (float.IsInfinity(PolymerCalT2) || float.IsNaN(PolymerCalT2))
            {
                Message += Environment.NewLine + "Error! T2: " + PolymerCalT2.ToString();
                return false;
            }
            Message += Environment.NewLine + "Success! T2: " + PolymerCalT2.ToString();
            // The polymer T2 write result becomes this method's result.
            return await PolymerCalWriteT2();

        }
        /// <summary>
        /// Stores PolymerCalT2 in PolymerT2 and writes the block from the current properties,
        /// without re-reading the device.
        /// </summary>
        public async Task<bool> PolymerCalWriteT2()
        {
            
                PolymerT2 = PolymerCalT2;
                return await WritePolymerParameters(); 

           
        }
        #endregion
        /// <summary>
        /// Reads the current polymer value and logs it. It returns false only when the device gives
        /// no reply, and no status bits are decoded here.
        /// </summary>
        public async Task<bool> PolymerReadValue()
        {
            ushort[] polymerValue = await _sfcMaster.PolymerReadValue();
            float polymer = 0;
            if (polymerValue != null)
            {

                Message += Environment.NewLine + "Read Polymer value success!";

                // The same register order as the PTSA reads: index 2, then index 1, combined into
                // a single-precision value.
                polymer = global::Modbus.Utility.ModbusUtility.GetSingle(polymerValue[2], polymerValue[1]);
                Message += Environment.NewLine + "Polymer value: " + polymer.ToString() + " ppb.";
            }
            else
            {
                Message += Environment.NewLine + "Read Polymer value failed! Time out!";
                return false;
            }
            return true;
        }
        #endregion

    }
}
