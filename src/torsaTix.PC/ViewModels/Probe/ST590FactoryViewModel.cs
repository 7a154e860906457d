/*
 * Provides the factory tab for a probe that has two measurement channels, labelled POLY and PTSA,
 * and talks to the probe through the shared Modbus master. Every public async method makes one or
 * a few requests through ProbeMaster, copies the reply into bindable properties, appends a status
 * line to Message, and returns true or false. The constructor wraps these methods in
 * ReactiveCommands for the view. OnLoaded runs the read methods once in a fixed chain. The
 * calibration methods send a command, wait, read back the calibration result, and re-read
 * parameters on success. Identity, measurement and parameter values live only in the properties,
 * so each Set method writes whatever the user last edited or the last Get fetched.
 */
using ReactiveUI;
using System;
using System.Threading.Tasks;
using System.Windows;
using torsaTix.Core;
using torsaTix.Modbus;
using torsaTix.PC.Properties;

namespace torsaTix.PC.ViewModels.Probe
{
    /// <summary>
    /// Inherits the Modbus master and page parameter from ModbusDeviceTabViewModel; every device
    /// call goes through the ProbeMaster view of that master.
    /// </summary>
    class ST590FactoryViewModel : ModbusDeviceTabViewModel
    {
        /// <summary>
        /// Records whether the initial read chain in OnLoaded has started. It is never reset, so
        /// the chain runs at most once per instance.
        /// </summary>
        bool _loaded;

        #region Property
        /// <summary>
        /// Re-evaluated on every access with an "as" cast, so it is null when the base master is
        /// not a ProbeModbusMaster. OnLoaded returns early in that case.
        /// </summary>
        protected ProbeModbusMaster ProbeMaster { get => ModbusRtuMaster as ProbeModbusMaster; }

        uint _ST590PN;
        /// <summary>
        /// Every property in this class uses the same setter shape: it returns early when the value
        /// is unchanged and otherwise stores it and raises PropertyChanged. Assigning a fetched
        /// value that equals the current one therefore sends no notification to the view.
        /// </summary>
        public uint ST590PN { get => _ST590PN; set { if (_ST590PN == value) return; _ST590PN = value; RaisePropertyChanged(() => ST590PN); } }
        string _ST590SN;
        /// <summary>
        /// Strings are compared ordinally, so "abc" and "ABC" count as different and both raise a
        /// notification; null and null count as equal.
        /// </summary>
        public string ST590SN { get => _ST590SN; set { if (string.Equals(_ST590SN, value, StringComparison.Ordinal)) return; _ST590SN = value; RaisePropertyChanged(() => ST590SN); } }
        string _ST590HardVer;
        public string ST590HardVer { get => _ST590HardVer; set { if (string.Equals(_ST590HardVer, value, StringComparison.Ordinal)) return; _ST590HardVer = value; RaisePropertyChanged(() => ST590HardVer); } }
        string _ST590SoftVer;
        public string ST590SoftVer { get => _ST590SoftVer; set { if (string.Equals(_ST590SoftVer, value, StringComparison.Ordinal)) return; _ST590SoftVer = value; RaisePropertyChanged(() => ST590SoftVer); } }

        /// <summary>
        /// The command properties are set once in the constructor. They have setters with
        /// notification so the view can bind to them like any other property.
        /// </summary>
        ReactiveCommand _ST590GetPNCommand;
        public ReactiveCommand ST590GetPNCommand { get => _ST590GetPNCommand; set { if (Equals(_ST590GetPNCommand, value)) return; _ST590GetPNCommand = value; RaisePropertyChanged(() => ST590GetPNCommand); } }
        ReactiveCommand _ST590GetSNCommand;
        public ReactiveCommand ST590GetSNCommand { get => _ST590GetSNCommand; set { if (Equals(_ST590GetSNCommand, value)) return; _ST590GetSNCommand = value; RaisePropertyChanged(() => ST590GetSNCommand); } }
        ReactiveCommand _ST590SetSNCommand;
        public ReactiveCommand ST590SetSNCommand { get => _ST590SetSNCommand; set { if (Equals(_ST590SetSNCommand, value)) return; _ST590SetSNCommand = value; RaisePropertyChanged(() => ST590SetSNCommand); } }
        ReactiveCommand _ST590GetHardVerCommand;
        public ReactiveCommand ST590GetHardVerCommand { get => _ST590GetHardVerCommand; set { if (Equals(_ST590GetHardVerCommand, value)) return; _ST590GetHardVerCommand = value; RaisePropertyChanged(() => ST590GetHardVerCommand); } }
        ReactiveCommand _ST590SetHardVerCommand;
        public ReactiveCommand ST590SetHardVerCommand { get => _ST590SetHardVerCommand; set { if (Equals(_ST590SetHardVerCommand, value)) return; _ST590SetHardVerCommand = value; RaisePropertyChanged(() => ST590SetHardVerCommand); } }
        ReactiveCommand _ST590GetSoftVerCommand;
        public ReactiveCommand ST590GetSoftVerCommand { get => _ST590GetSoftVerCommand; set { if (Equals(_ST590GetSoftVerCommand, value)) return; _ST590GetSoftVerCommand = value; RaisePropertyChanged(() => ST590GetSoftVerCommand); } }

        /// <summary>
        /// Filled from element 0 of the max-value read in ST590GetValues, and written back
        /// unchanged by ST590SetMaxValue. The success message of ST590SetMaxValue reports it in
        /// ppm.
        /// </summary>
        UInt16 _ST590MaxValue;
        public UInt16 ST590MaxValue { get => _ST590MaxValue; set { if (_ST590MaxValue == value) return; _ST590MaxValue = value; RaisePropertyChanged(() => ST590MaxValue); } }
        float _ST590Value;
        /// <summary>
        /// Float setters compare with ==, so a NaN reply always counts as a change and raises a
        /// notification each time it is assigned.
        /// </summary>
        public float ST590Value { get => _ST590Value; set { if (_ST590Value == value) return; _ST590Value = value; RaisePropertyChanged(() => ST590Value); } }
        float _ST590CurretmA;
        public float ST590CurretmA { get => _ST590CurretmA; set { if (_ST590CurretmA == value) return; _ST590CurretmA = value; RaisePropertyChanged(() => ST590CurretmA); } }

        /// <summary>
        /// These four values are elements 0–3 of the ST590GetParas reply. ST590SetLedCurrents sends
        /// them back in the same order through ST590SetParas.
        /// </summary>
        UInt16 _ST590cT365;
        public UInt16 ST590cT365 { get => _ST590cT365; set { if (_ST590cT365 == value) return; _ST590cT365 = value; RaisePropertyChanged(() => ST590cT365); } }
        UInt16 _ST590cS365;
        public UInt16 ST590cS365 { get => _ST590cS365; set { if (_ST590cS365 == value) return; _ST590cS365 = value; RaisePropertyChanged(() => ST590cS365); } }
        UInt16 _ST590cT420;
        public UInt16 ST590cT420 { get => _ST590cT420; set { if (_ST590cT420 == value) return; _ST590cT420 = value; RaisePropertyChanged(() => ST590cT420); } }
        UInt16 _ST590cS420;
        public UInt16 ST590cS420 { get => _ST590cS420; set { if (_ST590cS420 == value) return; _ST590cS420 = value; RaisePropertyChanged(() => ST590cS420); } }       

        /// <summary>
        /// These four values are elements 4–7 of the ST590GetParas reply. No method in this class
        /// writes them to the device; they change only after a read or a successful calibration.
        /// </summary>
        UInt16 _ST590t365DI;
        public UInt16 ST590t365DI { get => _ST590t365DI; set { if (_ST590t365DI == value) return; _ST590t365DI = value; RaisePropertyChanged(() => ST590t365DI); } }
        UInt16 _ST590s365DI;
        public UInt16 ST590s365DI { get => _ST590s365DI; set { if (_ST590s365DI == value) return; _ST590s365DI = value; RaisePropertyChanged(() => ST590s365DI); } }
        UInt16 _ST590t420DI;
        public UInt16 ST590t420DI { get => _ST590t420DI; set { if (_ST590t420DI == value) return; _ST590t420DI = value; RaisePropertyChanged(() => ST590t420DI); } }
        UInt16 _ST590s420DI;
        public UInt16 ST590s420DI { get => _ST590s420DI; set { if (_ST590s420DI == value) return; _ST590s420DI = value; RaisePropertyChanged(() => ST590s420DI); } }
        /// <summary>
        /// These four values are elements 8–11 of the ST590GetParas reply, which therefore must
        /// hold at least 12 values. They are read-only from the device's point of view, like the DI
        /// group.
        /// </summary>
        UInt16 _ST590t365d;
        public UInt16 ST590t365d { get => _ST590t365d; set { if (_ST590t365d == value) return; _ST590t365d = value; RaisePropertyChanged(() => ST590t365d); } }
        UInt16 _ST590s365d;
        public UInt16 ST590s365d { get => _ST590s365d; set { if (_ST590s365d == value) return; _ST590s365d = value; RaisePropertyChanged(() => ST590s365d); } }
        UInt16 _ST590t420d;
        public UInt16 ST590t420d { get => _ST590t420d; set { if (_ST590t420d == value) return; _ST590t420d = value; RaisePropertyChanged(() => ST590t420d); } }
        UInt16 _ST590s420d;
        public UInt16 ST590s420d { get => _ST590s420d; set { if (_ST590s420d == value) return; _ST590s420d = value; RaisePropertyChanged(() => ST590s420d); } }
        /// <summary>
        /// Slope, Offset, t1 and t2 map to elements 0–3 of ST590GetSlopeParas, and
        /// ST590SetSlopeParas writes them back in that same order as a four-float array.
        /// </summary>
        float _ST590Slope;
        public float ST590Slope { get => _ST590Slope; set { if (_ST590Slope == value) return; _ST590Slope = value; RaisePropertyChanged(() => ST590Slope); } }
        float _ST590Offset;
        public float ST590Offset { get => _ST590Offset; set { if (_ST590Offset == value) return; _ST590Offset = value; RaisePropertyChanged(() => ST590Offset); } }
        float _ST590t1;
        public float ST590t1 { get => _ST590t1; set { if (_ST590t1 == value) return; _ST590t1 = value; RaisePropertyChanged(() => ST590t1); } }
        float _ST590t2;
        public float ST590t2 { get => _ST590t2; set { if (_ST590t2 == value) return; _ST590t2 = value; RaisePropertyChanged(() => ST590t2); } }

        ReactiveCommand _ST590GetValueCommand;
        public ReactiveCommand ST590GetValueCommand { get => _ST590GetValueCommand; set { if (Equals(_ST590GetValueCommand, value)) return; _ST590GetValueCommand = value; RaisePropertyChanged(() => ST590GetValueCommand); } }
        ReactiveCommand _ST590SetMaxValueCommand;
        public ReactiveCommand ST590SetMaxValueCommand { get => _ST590SetMaxValueCommand; set { if (Equals(_ST590SetMaxValueCommand, value)) return; _ST590SetMaxValueCommand = value; RaisePropertyChanged(() => ST590SetMaxValueCommand); } }
        ReactiveCommand _ST590GetParaCommand;
        public ReactiveCommand ST590GetParaCommand { get => _ST590GetParaCommand; set { if (Equals(_ST590GetParaCommand, value)) return; _ST590GetParaCommand = value; RaisePropertyChanged(() => ST590GetParaCommand); } }
        ReactiveCommand _ST590SetCurrentsCommand;
        public ReactiveCommand ST590SetCurrentsCommand { get => _ST590SetCurrentsCommand; set { if (Equals(_ST590SetCurrentsCommand, value)) return; _ST590SetCurrentsCommand = value; RaisePropertyChanged(() => ST590SetCurrentsCommand); } }
        ReactiveCommand _ST590GetSlopeParaCommand;
        public ReactiveCommand ST590GetSlopeParaCommand { get => _ST590GetSlopeParaCommand; set { if (Equals(_ST590GetSlopeParaCommand, value)) return; _ST590GetSlopeParaCommand = value; RaisePropertyChanged(() => ST590GetSlopeParaCommand); } }
        ReactiveCommand _ST590SetSlopeParaCommand;
        public ReactiveCommand ST590SetSlopeParaCommand { get => _ST590SetSlopeParaCommand; set { if (Equals(_ST590SetSlopeParaCommand, value)) return; _ST590SetSlopeParaCommand = value; RaisePropertyChanged(() => ST590SetSlopeParaCommand); } }

        /// <summary>
        /// The calibration solution for POLY slope calibration. It starts at 30 and is shown in ppm
        /// in the progress log. It is a float, but ST590CalibrateSlope casts it to UInt16 before
        /// sending, so 30.7 is sent as 30.
        /// </summary>
        float _ST590Solution = 30;
        public float ST590Solution { get => _ST590Solution; set { if (_ST590Solution == value) return; _ST590Solution = value; RaisePropertyChanged(() => ST590Solution); } }
        ReactiveCommand _ST590CalibrateDICommand;
        public ReactiveCommand ST590CalibrateDICommand { get => _ST590CalibrateDICommand; set { if (Equals(_ST590CalibrateDICommand, value)) return; _ST590CalibrateDICommand = value; RaisePropertyChanged(() => ST590CalibrateDICommand); } }
        ReactiveCommand _ST590CalibrateSlopeCommand;
        public ReactiveCommand ST590CalibrateSlopeCommand { get => _ST590CalibrateSlopeCommand; set { if (Equals(_ST590CalibrateSlopeCommand, value)) return; _ST590CalibrateSlopeCommand = value; RaisePropertyChanged(() => ST590CalibrateSlopeCommand); } }

        /// <summary>
        /// The PTSA channel mirrors the POLY block: max value, measured value and loop current come
        /// from ST590PTSAGetValues. The max value is written by ST590PTSASetMaxValue and reported
        /// in ppb.
        /// </summary>
        UInt16 _ST590PTSAMaxValue;
        public UInt16 ST590PTSAMaxValue { get => _ST590PTSAMaxValue; set { if (_ST590PTSAMaxValue == value) return; _ST590PTSAMaxValue = value; RaisePropertyChanged(() => ST590PTSAMaxValue); } }
        float _ST590PTSAValue;
        public float ST590PTSAValue { get => _ST590PTSAValue; set { if (_ST590PTSAValue == value) return; _ST590PTSAValue = value; RaisePropertyChanged(() => ST590PTSAValue); } }
        float _ST590PTSACurretmA;
        public float ST590PTSACurretmA { get => _ST590PTSACurretmA; set { if (_ST590PTSACurretmA == value) return; _ST590PTSACurretmA = value; RaisePropertyChanged(() => ST590PTSACurretmA); } }

        /// <summary>
        /// Unlike POLY, the PTSA LED currents have their own read, ST590PTSAGetLedCurrents, and
        /// their own write, ST590PTSASetLedCurrents; the PTSA parameter read does not include them.
        /// </summary>
        UInt16 _ST590PTSAcT365;
        public UInt16 ST590PTSAcT365 { get => _ST590PTSAcT365; set { if (_ST590PTSAcT365 == value) return; _ST590PTSAcT365 = value; RaisePropertyChanged(() => ST590PTSAcT365); } }
        UInt16 _ST590PTSAcS365;
        public UInt16 ST590PTSAcS365 { get => _ST590PTSAcS365; set { if (_ST590PTSAcS365 == value) return; _ST590PTSAcS365 = value; RaisePropertyChanged(() => ST590PTSAcS365); } }
        UInt16 _ST590PTSAcT420;
        public UInt16 ST590PTSAcT420 { get => _ST590PTSAcT420; set { if (_ST590PTSAcT420 == value) return; _ST590PTSAcT420 = value; RaisePropertyChanged(() => ST590PTSAcT420); } }
        UInt16 _ST590PTSAcS420;
        public UInt16 ST590PTSAcS420 { get => _ST590PTSAcS420; set { if (_ST590PTSAcS420 == value) return; _ST590PTSAcS420 = value; RaisePropertyChanged(() => ST590PTSAcS420); } }
        /// <summary>
        /// The four DI values are taken from elements 4–7 of the ST590PTSAGetParas reply.
        /// </summary>
        UInt16 _ST590PTSAt365DI;
        public UInt16 ST590PTSAt365DI { get => _ST590PTSAt365DI; set { if (_ST590PTSAt365DI == value) return; _ST590PTSAt365DI = value; RaisePropertyChanged(() => ST590PTSAt365DI); } }
        UInt16 _ST590PTSAs365DI;
        public UInt16 ST590PTSAs365DI { get => _ST590PTSAs365DI; set { if (_ST590PTSAs365DI == value) return; _ST590PTSAs365DI = value; RaisePropertyChanged(() => ST590PTSAs365DI); } }
        UInt16 _ST590PTSAt420DI;
        public UInt16 ST590PTSAt420DI { get => _ST590PTSAt420DI; set { if (_ST590PTSAt420DI == value) return; _ST590PTSAt420DI = value; RaisePropertyChanged(() => ST590PTSAt420DI); } }
        UInt16 _ST590PTSAs420DI;
        public UInt16 ST590PTSAs420DI { get => _ST590PTSAs420DI; set { if (_ST590PTSAs420DI == value) return; _ST590PTSAs420DI = value; RaisePropertyChanged(() => ST590PTSAs420DI); } }
        /// <summary>
        /// The four d values are taken from elements 0–3 of the ST590PTSAGetParas reply, so this
        /// block and the DI block together need an 8-element reply.
        /// </summary>
        UInt16 _ST590PTSAt365d;
        public UInt16 ST590PTSAt365d { get => _ST590PTSAt365d; set { if (_ST590PTSAt365d == value) return; _ST590PTSAt365d = value; RaisePropertyChanged(() => ST590PTSAt365d); } }
        UInt16 _ST590PTSAs365d;
        public UInt16 ST590PTSAs365d { get => _ST590PTSAs365d; set { if (_ST590PTSAs365d == value) return; _ST590PTSAs365d = value; RaisePropertyChanged(() => ST590PTSAs365d); } }
        UInt16 _ST590PTSAt420d;
        public UInt16 ST590PTSAt420d { get => _ST590PTSAt420d; set { if (_ST590PTSAt420d == value) return; _ST590PTSAt420d = value; RaisePropertyChanged(() => ST590PTSAt420d); } }
        UInt16 _ST590PTSAs420d;
        public UInt16 ST590PTSAs420d { get => _ST590PTSAs420d; set { if (_ST590PTSAs420d == value) return; _ST590PTSAs420d = value; RaisePropertyChanged(() => ST590PTSAs420d); } }
        /// <summary>
        /// f1, k and b are the three floats of ST590PTSAGetSlopeParas, in that order, and
        /// ST590PTSASetSlopeParas sends them back as a three-element array.
        /// </summary>
        float _ST590PTSAf1;
        public float ST590PTSAf1 { get => _ST590PTSAf1; set { if (_ST590PTSAf1 == value) return; _ST590PTSAf1 = value; RaisePropertyChanged(() => ST590PTSAf1); } }
        float _ST590PTSAk;
        public float ST590PTSAk { get => _ST590PTSAk; set { if (_ST590PTSAk == value) return; _ST590PTSAk = value; RaisePropertyChanged(() => ST590PTSAk); } }
        float _ST590PTSAb;
        public float ST590PTSAb { get => _ST590PTSAb; set { if (_ST590PTSAb == value) return; _ST590PTSAb = value; RaisePropertyChanged(() => ST590PTSAb); } }

        ReactiveCommand _ST590PTSAGetValueCommand;
        public ReactiveCommand ST590PTSAGetValueCommand { get => _ST590PTSAGetValueCommand; set { if (Equals(_ST590PTSAGetValueCommand, value)) return; _ST590PTSAGetValueCommand = value; RaisePropertyChanged(() => ST590PTSAGetValueCommand); } }
        ReactiveCommand _ST590PTSASetMaxValueCommand;
        public ReactiveCommand ST590PTSASetMaxValueCommand { get => _ST590PTSASetMaxValueCommand; set { if (Equals(_ST590PTSASetMaxValueCommand, value)) return; _ST590PTSASetMaxValueCommand = value; RaisePropertyChanged(() => ST590PTSASetMaxValueCommand); } }
        ReactiveCommand _ST590PTSAGetParaCommand;
        public ReactiveCommand ST590PTSAGetParaCommand { get => _ST590PTSAGetParaCommand; set { if (Equals(_ST590PTSAGetParaCommand, value)) return; _ST590PTSAGetParaCommand = value; RaisePropertyChanged(() => ST590PTSAGetParaCommand); } }
        ReactiveCommand _ST590PTSAGetSlopeParaCommand;
        public ReactiveCommand ST590PTSAGetSlopeParaCommand { get => _ST590PTSAGetSlopeParaCommand; set { if (Equals(_ST590PTSAGetSlopeParaCommand, value)) return; _ST590PTSAGetSlopeParaCommand = value; RaisePropertyChanged(() => ST590PTSAGetSlopeParaCommand); } }
        ReactiveCommand _ST590PTSASetSlopeParaCommand;
        public ReactiveCommand ST590PTSASetSlopeParaCommand { get => _ST590PTSASetSlopeParaCommand; set { if (Equals(_ST590PTSASetSlopeParaCommand, value)) return; _ST590PTSASetSlopeParaCommand = value; RaisePropertyChanged(() => ST590PTSASetSlopeParaCommand); } }
        ReactiveCommand _ST590PTSAGetCurrentsCommand;
        public ReactiveCommand ST590PTSAGetCurrentsCommand { get => _ST590PTSAGetCurrentsCommand; set { if (Equals(_ST590PTSAGetCurrentsCommand, value)) return; _ST590PTSAGetCurrentsCommand = value; RaisePropertyChanged(() => ST590PTSAGetCurrentsCommand); } }
        ReactiveCommand _ST590PTSASetCurrentsCommand;
        public ReactiveCommand ST590PTSASetCurrentsCommand { get => _ST590PTSASetCurrentsCommand; set { if (Equals(_ST590PTSASetCurrentsCommand, value)) return; _ST590PTSASetCurrentsCommand = value; RaisePropertyChanged(() => ST590PTSASetCurrentsCommand); } }

        /// <summary>
        /// The solution value for PTSA slope calibration. It starts at 100 and is passed as a
        /// UInt16 to ST590PTSASetCalSolution, so no conversion is needed, unlike ST590Solution.
        /// </summary>
        UInt16 _PTSASolution = 100;
        public UInt16 PTSASolution { get => _PTSASolution; set { if (_PTSASolution == value) return; _PTSASolution = value; RaisePropertyChanged(() => PTSASolution); } }
        ReactiveCommand _PTSACalibrateDICommand;
        public ReactiveCommand PTSACalibrateDICommand { get => _PTSACalibrateDICommand; set { if (Equals(_PTSACalibrateDICommand, value)) return; _PTSACalibrateDICommand = value; RaisePropertyChanged(() => PTSACalibrateDICommand); } }
        ReactiveCommand _PTSACalibrateCommand;
        public ReactiveCommand PTSACalibrateCommand { get => _PTSACalibrateCommand; set { if (Equals(_PTSACalibrateCommand, value)) return; _PTSACalibrateCommand = value; RaisePropertyChanged(() => PTSACalibrateCommand); } }

        /// <summary>
        /// The running log shown to the user. Each method appends Environment.NewLine plus text and
        /// never clears it, so the log grows for the life of the view model. Because concatenating
        /// a null string yields the other operand, the first entry starts with a blank line.
        /// </summary>
        string _Message;
        public string Message { get => _Message; set { if (string.Equals(_Message, value, StringComparison.Ordinal)) return; _Message = value; RaisePropertyChanged(() => Message); } }
        #endregion

        #region Constructor
        /// <summary>
        /// Sets the tab header from resources and binds each public async method to a command. No
        /// device traffic happens here; the first reads happen in OnLoaded.
        /// </summary>
        public ST590FactoryViewModel(ModbusRtuMaster master, DevicePageParameter param) : base(master, param)
        {
            Header = Resources.G_Factory;

            // CreateFromTask turns each Task<bool> method into a command whose result is the
            // method's bool. ReactiveCommand keeps one command from re-entering while its task
            // runs, but separate commands can still run at the same time on the same master.
            ST590GetPNCommand = ReactiveCommand.CreateFromTask(ST590GetPN);
            ST590GetSNCommand = ReactiveCommand.CreateFromTask(ST590GetSN);
            ST590SetSNCommand = ReactiveCommand.CreateFromTask(ST590SetSN);
            ST590GetHardVerCommand = ReactiveCommand.CreateFromTask(ST590GetHardVer);
            ST590SetHardVerCommand = ReactiveCommand.CreateFromTask(ST590SetHardVer);
            ST590GetSoftVerCommand = ReactiveCommand.CreateFromTask(ST590GetSoftVer);

            ST590GetValueCommand = ReactiveCommand.CreateFromTask(ST590GetValues);
            ST590SetMaxValueCommand = ReactiveCommand.CreateFromTask(ST590SetMaxValue);
            ST590GetParaCommand = ReactiveCommand.CreateFromTask(ST590GetParas);
            // The POLY "set currents" command calls ST590SetLedCurrents, which writes only the
            // four LED current values.
            ST590SetCurrentsCommand = ReactiveCommand.CreateFromTask(ST590SetLedCurrents);
            ST590GetSlopeParaCommand = ReactiveCommand.CreateFromTask(ST590GetSlopeParas);
            ST590SetSlopeParaCommand = ReactiveCommand.CreateFromTask(ST590SetSlopeParas);

            ST590CalibrateDICommand = ReactiveCommand.CreateFromTask(ST590CalibrateDI);
            // The two POLY calibration commands run the multi-step sequences below, each of which
            // refreshes parameters when the device reports success.
            ST590CalibrateSlopeCommand = ReactiveCommand.CreateFromTask(ST590CalibrateSlope);

            ST590PTSAGetValueCommand = ReactiveCommand.CreateFromTask(ST590PTSAGetValues);
            ST590PTSASetMaxValueCommand = ReactiveCommand.CreateFromTask(ST590PTSASetMaxValue);
            ST590PTSAGetParaCommand = ReactiveCommand.CreateFromTask(ST590PTSAGetParas);
            ST590PTSAGetCurrentsCommand = ReactiveCommand.CreateFromTask(ST590PTSAGetLedCurrents);
            ST590PTSASetCurrentsCommand = ReactiveCommand.CreateFromTask(ST590PTSASetLedCurrents);
            ST590PTSAGetSlopeParaCommand = ReactiveCommand.CreateFromTask(ST590PTSAGetSlopeParas);
            ST590PTSASetSlopeParaCommand = ReactiveCommand.CreateFromTask(ST590PTSASetSlopeParas);

            // The PTSA calibration commands follow the same send, wait, read-result pattern as the
            // POLY ones but call the PTSA-specific master methods.
            PTSACalibrateDICommand = ReactiveCommand.CreateFromTask(PTSACalibrationDI);
            PTSACalibrateCommand = ReactiveCommand.CreateFromTask(PTSACalibrationSlope);
        }
        #endregion

        /// <summary>
        /// Declared async void so the view can call it as a load handler. Its result cannot be
        /// awaited, and an exception thrown in it is not returned to the caller. It performs the
        /// first read of all device values on the first call only.
        /// </summary>
        public async void OnLoaded()
        {
            // Without a ProbeModbusMaster there is nothing to read. Returning here also leaves
            // _loaded false, so a later call can still start the chain.
            if (ProbeMaster == null)
                return;

            if (!_loaded)
            {
                // The flag is set before any read. If a read fails, the chain stops and later
                // calls to OnLoaded will not retry; the user must use the individual Get commands.
                _loaded = true;

                // Identity reads come first: PN, SN, hardware version and software version. Each
                // failure stops everything after it, so one unreachable register leaves all later
                // values at their defaults.
                if (!await ST590GetPN())
                    return;
                if (!await ST590GetSN())
                    return;
                if (!await ST590GetHardVer())
                    return;
                if (!await ST590GetSoftVer())
                    return;

                // POLY values are read next: measurement, then the 12-value parameter block, then
                // the slope parameters.
                if (!await ST590GetValues())
                    return;
                if (!await ST590GetParas())
                    return;
                if (!await ST590GetSlopeParas())
                    return;

                // PTSA values are read last, in the same order as POLY. The extra LED current read
                // is needed because PTSA parameters do not include the currents.
                if (!await ST590PTSAGetValues())
                    return;
                if (!await ST590PTSAGetParas())
                    return;
                if (!await ST590PTSAGetLedCurrents())
                    return;

                if (!await ST590PTSAGetSlopeParas())
                    return;
            }
        }

        /// <summary>
        /// Reads the part number. A null reply means failure. On success, element 0 becomes ST590PN
        /// and the value is logged in decimal.
        /// </summary>
        public async Task<bool> ST590GetPN()
        {
            uint[] rt = await ProbeMaster.ST590GetPN();
            if (rt == null)
            {
                Message += Environment.NewLine + "Get PN failed!";
                return false;
            }

            // Relies on a non-null reply holding at least one element; only the first is used.
            ST590PN = rt[0];
            Message += Environment.NewLine + "Get PN success! PN: " + ST590PN.ToString();
            return true;
        }

        /// <summary>
        /// Reads the serial number string. A null reply is treated as failure; an empty string
        /// counts as success and is stored as is.
        /// </summary>
        public async Task<bool> ST590GetSN()
        {
            string rt = await ProbeMaster.ST590GetSN();
            if (rt == null)
            {
                Message += Environment.NewLine + "Get serial number failed!";
                return false;
            }

            ST590SN = rt;
            Message += Environment.NewLine + "Get SN success! SN: " + ST590SN;
            return true;
        }

        /// <summary>
        /// Writes the current ST590SN, whether the user typed it or it came from the last read.
        /// ProbeMaster's bool result decides which message is logged.
        /// </summary>
        public async Task<bool> ST590SetSN()
        {
            if (!await ProbeMaster.ST590SetSN(ST590SN))
            {
                Message += Environment.NewLine + "Set serial number failed!";
                return false;
            }

            Message += Environment.NewLine + "Set SN success!";
            return true;
        }

        /// <summary>
        /// Same shape as ST590GetSN for the hardware version: null means failure, otherwise store
        /// the value and log it.
        /// </summary>
        public async Task<bool> ST590GetHardVer()
        {
            string result = await ProbeMaster.ST590GetHardVer();
            if (result == null)
            {
                Message += Environment.NewLine + "Get hardversion failed!";
                return false;
            }

            ST590HardVer = result;
            Message += Environment.NewLine + "Get hardversion success! " + ST590HardVer;
            return true;
        }

        /// <summary>
        /// Writes the current ST590HardVer text to the device without any local format check.
        /// </summary>
        public async Task<bool> ST590SetHardVer()
        {
            if (!await ProbeMaster.ST590SetHardVer(ST590HardVer))
            {
                Message += Environment.NewLine + "Set hardware version failed!";
                return false;
            }

            Message += Environment.NewLine + "Set hardware version success!";
            return true;
        }

        /// <summary>
        /// Reads the software version. There is no matching setter command in this class.
        /// </summary>
        public async Task<bool> ST590GetSoftVer()
        {
            string result = await ProbeMaster.ST590GetSoftVer();
            if (result == null)
            {
                Message += Environment.NewLine + "Get software version failed!";
                return false;
            }

            ST590SoftVer = result;
            Message += Environment.NewLine + "Get software version success! " + ST590SoftVer;
            return true;
        }

        /// <summary>
        /// Three reads run in sequence: max value, measured value, then loop current. A failure
        /// stops the method at that step, so values read earlier stay updated while later ones keep
        /// their old contents.
        /// </summary>
        public async Task<bool> ST590GetValues()
        {
            UInt16[] maxresult = await ProbeMaster.ST590GetMaxValue();
            if (maxresult == null)
            {
                Message += Environment.NewLine + "Get Poly max value failed!";
                return false;
            }
            // Each of the three replies is an array; only element 0 is used.
            ST590MaxValue = maxresult[0];

            float[] valueresult = await ProbeMaster.ST590GetValue();
            if (valueresult == null)
            {
                Message += Environment.NewLine + "Get Poly measure value failed!";
                return false;
            }
            // The measured value arrives as a float array, unlike the max value, which arrives as
            // UInt16.
            ST590Value = valueresult[0];

            float[] currentresult = await ProbeMaster.ST590GetCurrentmA();
            if (currentresult == null)
            {
                Message += Environment.NewLine + "Get Poly current value failed!";
                return false;
            }
            ST590CurretmA = currentresult[0];
          
            Message += Environment.NewLine + "Get Poly valued success!";
            return true;
        }

        /// <summary>
        /// Sends the current ST590MaxValue, which comes from the last read or the user's edit, and
        /// logs it with a ppm suffix on success.
        /// </summary>
        public async Task<bool> ST590SetMaxValue()
        {
            if (!await ProbeMaster.ST590SetMaxValue(ST590MaxValue))
            {
                Message += Environment.NewLine + "Set POLY max value failed!";
                return false;
            }

            Message += Environment.NewLine + "Set POLY max value success! " + ST590MaxValue.ToString() + " ppm";
            return true;
        }

        /// <summary>
        /// One read returns the whole POLY parameter block. The reply must have at least 12
        /// elements: 0–3 LED currents, 4–7 DI values and 8–11 d values.
        /// </summary>
        public async Task<bool> ST590GetParas()
        {
            UInt16[] result = await ProbeMaster.ST590GetParas();
            if (result == null)
            {
                Message += Environment.NewLine + "Get Poly parameters failed!";
                return false;
            }
            // The assignment order matches the element order, so changing the device register
            // layout needs only this mapping changed.
            ST590cT365 = result[0];
            ST590cS365 = result[1];
            ST590cT420 = result[2];
            ST590cS420 = result[3];
            ST590t365DI = result[4];
            ST590s365DI = result[5];
            ST590t420DI = result[6];
            ST590s420DI = result[7];
            ST590t365d = result[8];
            ST590s365d = result[9];
            ST590t420d = result[10];
            ST590s420d = result[11];

            Message += Environment.NewLine + "Get Poly parameters success!";
            return true;
        }

        /// <summary>
        /// Writes only the four LED current values. The method is named for currents but calls
        /// ProbeMaster.ST590SetParas with this four-element array.
        /// </summary>
        public async Task<bool> ST590SetLedCurrents()
        {
            // The order cT365, cS365, cT420, cS420 matches elements 0–3 of the ST590GetParas
            // reply, so a read followed by a set writes back the same values.
            UInt16[] result = { ST590cT365, ST590cS365, ST590cT420, ST590cS420 };
            if(!await ProbeMaster.ST590SetParas(result))
            {
                Message += Environment.NewLine + "Set Poly led currents failed!";
                return false;
            }

            Message += Environment.NewLine + "Set Poly led currents success!";
            return true;
        }

        /// <summary>
        /// Reads four floats. A null reply means failure, and a non-null reply must have at least
        /// four elements.
        /// </summary>
        public async Task<bool> ST590GetSlopeParas()
        {
            float[] result = await ProbeMaster.ST590GetSlopeParas();
            if (result == null)
            {
                Message += Environment.NewLine + "Get Poly slope parameters failed!";
                return false;
            }
            ST590Slope = result[0];
            ST590Offset = result[1];
            ST590t1 = result[2];
            ST590t2 = result[3];

            Message += Environment.NewLine + "Get Poly slope parameters success!";
            return true;
        }

        /// <summary>
        /// Packs the four slope values in read order and sends them in one call. Partial writes are
        /// not possible from here.
        /// </summary>
        public async Task<bool> ST590SetSlopeParas()
        {
            float[] result = { ST590Slope, ST590Offset, ST590t1, ST590t2 };
            if (!await ProbeMaster.ST590SetSlopeParas(result))
            {
                Message += Environment.NewLine + "Set Poly slope parameters failed!";
                return false;
            }

            Message += Environment.NewLine + "Set Poly slope parameters success!";
            return true;
        }

        /// <summary>
        /// POLY DI calibration. It logs a start line, sends the calibrate command, waits, then
        /// reads the device's calibration result string and refreshes parameters when that string
        /// is exactly "success".
        /// </summary>
        public async Task<bool> ST590CalibrateDI()
        {
            Message += Environment.NewLine + "Start POLY DI calibration...";
            // Short pause of 100 ms before the command. The same 100 ms pattern appears before
            // each device call in the calibration methods.
            await Task.Delay(100);
            if (!await ProbeMaster.ST590CalibrateDI())
            {
                Message += Environment.NewLine + "POLY DI calibration failed!";
                return false;
            }

            // Waits 900 ms after the calibrate command, then 100 ms more, before asking for the
            // result, giving 1 second in total between start and result read.
            await Task.Delay(900);
            Message += Environment.NewLine + "Get POLY DI calibration result...";
            await Task.Delay(100);
            // The result string is logged verbatim. A null result appends only a line break and
            // leads to false.
            string rt = await ProbeMaster.ST590GetCalResult();
            Message += Environment.NewLine + rt;
            // Ordinal, case-sensitive match: "Success" or "success " counts as failure and leaves
            // parameters unrefreshed.
            if (rt == "success")
            {
                // Both refresh reads are awaited but their results are ignored, so the method
                // returns true even if a refresh fails; the refresh failure shows only in Message.
                await ST590GetParas();
                await ST590GetSlopeParas();
                return true;
            }

            return false;
        }

        /// <summary>
        /// POLY slope calibration in four logged steps: set solution, start calibration, wait, read
        /// result. Failure at step 1 or 2 returns false at once without reading a result.
        /// </summary>
        public async Task<bool> ST590CalibrateSlope()
        {
            // The step line shows the float value, for example "30 ppm". The value actually sent
            // is the truncated UInt16.
            Message += Environment.NewLine + "1: Set solution: " + ST590Solution.ToString() + " ppm";
            await Task.Delay(100);
            // The explicit cast drops the fractional part; for example 12.9 is sent as 12.
            if (!await ProbeMaster.ST590SetCalSolution((UInt16)ST590Solution))
            {
                Message += Environment.NewLine + "Set solution failed!";
                return false;
            }

            Message += Environment.NewLine + "2: Start calibration";
            await Task.Delay(100);
            // Sent only after the solution write succeeded, so the device always has the current
            // solution when calibration starts.
            if (!await ProbeMaster.ST590CalibrateSlope())
            {
                Message += Environment.NewLine + "Start calibration failed!";
                return false;
            }

            Message += Environment.NewLine + "3: Waiting...";
            // Same 900 + 100 ms wait as DI calibration before the result read.
            await Task.Delay(900);
            Message += Environment.NewLine + "4: Read calibration result";
            await Task.Delay(100);
            string rt = await ProbeMaster.ST590GetCalResult();
            Message += Environment.NewLine + rt;
            // On an exact "success" match both POLY parameter groups are refreshed, because
            // calibration may have changed either.
            if (rt == "success")
            {
                await ST590GetParas();
                await ST590GetSlopeParas();
                return true;
            }

            return false;
        }

        /// <summary>
        /// PTSA counterpart of ST590GetValues, using the PTSA-specific reads in the same max,
        /// value, current order, with the same stop-at-first-failure behavior.
        /// </summary>
        public async Task<bool> ST590PTSAGetValues()
        {
            UInt16[] maxresult = await ProbeMaster.ST590PTSAGetMaxValue();
            if (maxresult == null)
            {
                Message += Environment.NewLine + "Get PTSA max value failed!";
                return false;
            }
            ST590PTSAMaxValue = maxresult[0];

            float[] valueresult = await ProbeMaster.ST590PTSAGetValue();
            if (valueresult == null)
            {
                Message += Environment.NewLine + "Get PTSA measure value failed!";
                return false;
            }
            ST590PTSAValue = valueresult[0];

            float[] currentresult = await ProbeMaster.ST590PTSAGetmACurrent();
            if (currentresult == null)
            {
                Message += Environment.NewLine + "Get PTSA current failed!";
                return false;
            }
            ST590PTSACurretmA = currentresult[0];

            Message += Environment.NewLine + "Get PTSA values success!";
            return true;
        }

        /// <summary>
        /// Writes ST590PTSAMaxValue. The success log appends "ppb" directly after the number, with
        /// no space.
        /// </summary>
        public async Task<bool> ST590PTSASetMaxValue()
        {
            if (!await ProbeMaster.ST590PTSASetMaxValue(ST590PTSAMaxValue))
            {
                Message += Environment.NewLine + "Set PTSA max value failed!";
                return false;
            }

            // The message shows the local property rather than a value read back from the device.
            Message += Environment.NewLine + "Set PTSA max value success! " + ST590PTSAMaxValue.ToString() + "ppb";
            return true;
        }

        /// <summary>
        /// Reads the PTSA parameter block. It needs at least eight elements, and the mapping below
        /// differs from the POLY order.
        /// </summary>
        public async Task<bool> ST590PTSAGetParas()
        {
            UInt16[] result = await ProbeMaster.ST590PTSAGetParas();
            if (result == null)
            {
                Message += Environment.NewLine + "Get PTSA parameters failed!";
                return false;
            }

            // Elements 4–7 go to the DI properties and elements 0–3 go to the d properties; for
            // example a reply of {a,b,c,d,e,f,g,h} sets t365DI=e and t365d=a.
            ST590PTSAt365DI = result[4];
            ST590PTSAs365DI = result[5];
            ST590PTSAt420DI = result[6];
            ST590PTSAs420DI = result[7];
            ST590PTSAt365d = result[0];
            ST590PTSAs365d = result[1];
            ST590PTSAt420d = result[2];
            ST590PTSAs420d = result[3];

            Message += Environment.NewLine + "Get PTSA parameters success!";
            return true;
        }

        /// <summary>
        /// A separate read for the four PTSA LED currents, in cT365, cS365, cT420, cS420 order. The
        /// reply type is inferred from the master method.
        /// </summary>
        public async Task<bool> ST590PTSAGetLedCurrents()
        {
            var result = await ProbeMaster.ST590PTSAGetLedCurrents();
            if(result == null)
            {
                Message += Environment.NewLine + "Get PTSA led currents failed!";
                return false;
            }

            ST590PTSAcT365 = result[0];
            ST590PTSAcS365 = result[1];
            ST590PTSAcT420 = result[2];
            ST590PTSAcS420 = result[3];

            Message += Environment.NewLine + "Get PTSA led currents success!";
            return true;
        }

        /// <summary>
        /// Writes the four PTSA LED currents in the same order they are read, so a get followed by
        /// a set is a round trip.
        /// </summary>
        public async Task<bool> ST590PTSASetLedCurrents()
        {
            UInt16[] rt = { ST590PTSAcT365, ST590PTSAcS365, ST590PTSAcT420, ST590PTSAcS420 };
            if(!await ProbeMaster.ST590PTSASetLedCurrents(rt))
            {
                Message += Environment.NewLine + "Set PTSA led currents failed!";
                return false;
            }

            Message += Environment.NewLine + "Set PTSA led currents success!";
            return true;
        }

        /// <summary>
        /// Reads three floats, f1, k and b in that order; a non-null reply must hold at least
        /// three.
        /// </summary>
        public async Task<bool> ST590PTSAGetSlopeParas()
        {
            float[] result = await ProbeMaster.ST590PTSAGetSlopeParas();
            if (result == null)
            {
                Message += Environment.NewLine + "Get PTSA slope parameters failed!";
                return false;
            }

            ST590PTSAf1 = result[0];
            ST590PTSAk = result[1];
            ST590PTSAb = result[2];

            Message += Environment.NewLine + "Get PTSA slope parameters success!";
            return true;
        }

        /// <summary>
        /// Writes f1, k and b as one three-element array.
        /// </summary>
        public async Task<bool> ST590PTSASetSlopeParas()
        {
            // The array order must match the read order in ST590PTSAGetSlopeParas for a round trip
            // to keep values in place.
            float[] result = { ST590PTSAf1, ST590PTSAk, ST590PTSAb };
            if(!await ProbeMaster.ST590PTSASetSlopeParas(result))
            {
                Message += Environment.NewLine + "Set PTSA slope parameters failed!";
                return false;
            }

            Message += Environment.NewLine + "Set PTSA slope parameters success!";
            return true;
        }

        /// <summary>
        /// PTSA DI calibration. It differs from the POLY version in that it logs no start line and
        /// has no initial 100 ms pause.
        /// </summary>
        public async Task<bool> PTSACalibrationDI()
        {
            // A false reply ends the method before any wait or result read.
            if (!await ProbeMaster.ST590PtsaCalDI())
            {
                Message += Environment.NewLine + "PTSA DI calibration failed!";
                return false;
            }

            await Task.Delay(900);
            Message += Environment.NewLine + "Get PTSA DI calibration result...";
            await Task.Delay(100);
            // The same result read as the POLY calibrations is used for PTSA, so the device
            // reports both channels' calibration outcomes through this one call.
            string rt = await ProbeMaster.ST590GetCalResult();
            Message += Environment.NewLine + rt;
            if (rt == "success")
            {
                // Refreshes the PTSA parameters and slope values on success. Their own bool
                // results are ignored, as in the POLY calibrations.
                await ST590PTSAGetParas();
                await ST590PTSAGetSlopeParas();
                return true;
            }

            return false;
        }

        /// <summary>
        /// PTSA slope calibration in five logged steps: set solution, confirm, start calibration,
        /// wait, read result. Any device call that fails stops the sequence.
        /// </summary>
        public async Task<bool> PTSACalibrationSlope()
        {
            Message += Environment.NewLine + "1 Start set PTSA solution..."; 
            await Task.Delay(100);
            // PTSASolution is already a UInt16, so the value shown in the log equals the value
            // sent.
            if (!await ProbeMaster.ST590PTSASetCalSolution(PTSASolution))
            {
                Message += Environment.NewLine + "set PTSA solution failed!";
                return false;
            }

            // An extra 100 ms pause after the solution write, before the success line and the next
            // command, so steps 2 and 3 are logged only after it.
            await Task.Delay(100);
            Message += Environment.NewLine + "2 Set PTSA solution success!";
            Message += Environment.NewLine + "3 Start PTSA slope calibration...";
            await Task.Delay(100);
            if (!await ProbeMaster.ST590PtsaCalSlope())
            {
                Message += Environment.NewLine + "PTSA slope calibration failed!";
                return false;
            }

            Message += Environment.NewLine + "4 waiting...";
            await Task.Delay(900);
            Message += Environment.NewLine + "5 Get PTSA slope calibration result...";
            await Task.Delay(100);
            // The result read is the same shared call. Only an exact "success" string triggers the
            // PTSA refresh and returns true.
            string rt = await ProbeMaster.ST590GetCalResult();
            Message += Environment.NewLine + rt;
            if (rt == "success")
            {
                // Refreshing both PTSA groups keeps the view in step with whatever the calibration
                // changed on the device.
                await ST590PTSAGetParas();
                await ST590PTSAGetSlopeParas();
                return true;
            }

            return false;
        }
    }
}
