/*
 * Exposes bindable state for the PTSA, Cond and Temperature sections of SP710FactoryViewModel as
 * numeric values and ReactiveCommand slots. Every property follows one pattern: the getter returns
 * its backing field, and the setter returns early when the new value equals the stored one,
 * otherwise stores it and calls RaisePropertyChanged with the matching APropertyString key. No
 * property reads or updates another, so each value and each command changes and notifies on its
 * own. Values are ushort, uint or float and are compared with ==, while commands are compared with
 * Object.Equals. Nothing shown here validates ranges or runs the commands; the setters only hold
 * state and announce changes.
 */
using System;
using ReactiveUI;

namespace torsaTix.PC.ViewModels
{
    internal partial class SP710FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        /// <summary>
        /// First of three ushort settings, Step, Max and Min, each able to hold 0 through 65535.
        /// Their setters are independent, so changing Step never re-raises Max or Min.
        /// </summary>
        public ushort PtsatAutoS420Step
        {
            get { return _ptsatAutoS420Step; }
            set
            {
                // Skipping equal values keeps listeners from seeing a change that did not happen.
                // For example, with 5 stored, setting 5 returns here with no notification, while
                // setting 6 goes on to store 6 and raise once.
                if (_ptsatAutoS420Step == value) return;
                _ptsatAutoS420Step = value;
                // The field is written on the line before this call, so any handler that reads the
                // getter while the notification is being raised already sees the new value.
                RaisePropertyChanged(APropertyString.PtsatAutoS420Step);
            }
        }
        /// <summary>
        /// Max and Min are stored independently of each other. Neither setter compares its value
        /// against the other, so a Min above Max is accepted as given.
        /// </summary>
        public ushort PtsatAutoS420Max
        {
            get { return _ptsatAutoS420Max; }
            set
            {
                if (_ptsatAutoS420Max == value) return;
                _ptsatAutoS420Max = value;
                RaisePropertyChanged(APropertyString.PtsatAutoS420Max);
            }
        }
        public ushort PtsatAutoS420Min
        {
            get { return _ptsatAutoS420Min; }
            set
            {
                if (_ptsatAutoS420Min == value) return;
                _ptsatAutoS420Min = value;
                RaisePropertyChanged(APropertyString.PtsatAutoS420Min);
            }
        }
        /// <summary>
        /// ReactiveCommand slot. The setter swaps which command object the property exposes and
        /// announces the swap, but assigning a command here neither executes it nor disposes the
        /// previous one.
        /// </summary>
        public ReactiveCommand PtsatMeasureDICommand
        {
            get { return _ptsatMeasureDICommand; }
            set
            {
                // The static Object.Equals returns true when both sides are null or the same
                // reference, so assigning null over null, or the same command again, raises
                // nothing. Otherwise it falls back to the command's own Equals.
                if (Object.Equals(_ptsatMeasureDICommand, value)) return;
                _ptsatMeasureDICommand = value;
                RaisePropertyChanged(APropertyString.PtsatMeasureDICommand);
            }
        }
        public ReactiveCommand PtsatMeasure100Command
        {
            get { return _ptsatMeasure100Command; }
            set
            {
                if (Object.Equals(_ptsatMeasure100Command, value)) return;
                _ptsatMeasure100Command = value;
                RaisePropertyChanged(APropertyString.PtsatMeasure100Command);
            }
        }
        public ReactiveCommand PtsatMeasureNO8Command
        {
            get { return _ptsatMeasureNO8Command; }
            set
            {
                if (Object.Equals(_ptsatMeasureNO8Command, value)) return;
                _ptsatMeasureNO8Command = value;
                RaisePropertyChanged(APropertyString.PtsatMeasureNO8Command);
            }
        }
        /// <summary>
        /// The calibrate and write-slope commands are separate slots. Replacing one leaves the
        /// other's binding untouched, because each setter notifies only its own key.
        /// </summary>
        public ReactiveCommand PtsaCalibrateCommand
        {
            get { return _ptsaCalibrateCommand; }
            set
            {
                if (Object.Equals(_ptsaCalibrateCommand, value)) return;
                _ptsaCalibrateCommand = value;
                RaisePropertyChanged(APropertyString.PtsaCalibrateCommand);
            }
        }
        public ReactiveCommand PtsaWriteSlopeCommand
        {
            get { return _ptsaWriteSlopeCommand; }
            set
            {
                if (Object.Equals(_ptsaWriteSlopeCommand, value)) return;
                _ptsaWriteSlopeCommand = value;
                RaisePropertyChanged(APropertyString.PtsaWriteSlopeCommand);
            }
        }
        /// <summary>
        /// Like the measure commands above, these T1 command setters only replace the stored
        /// reference and notify; any computation happens in whatever command object is assigned.
        /// </summary>
        public ReactiveCommand PtsatCaculateT1Command
        {
            get { return _ptsatCaculateT1Command; }
            set
            {
                if (Object.Equals(_ptsatCaculateT1Command, value)) return;
                _ptsatCaculateT1Command = value;
                RaisePropertyChanged(APropertyString.PtsatCaculateT1Command);
            }
        }
        public ReactiveCommand PtsatWriteT1Command
        {
            get { return _ptsatWriteT1Command; }
            set
            {
                if (Object.Equals(_ptsatWriteT1Command, value)) return;
                _ptsatWriteT1Command = value;
                RaisePropertyChanged(APropertyString.PtsatWriteT1Command);
            }
        }

        /// <summary>
        /// Float settings compare with exact ==, so any change in the stored bits except between
        /// zeros notifies. For example, 0.1f to 0.1000001f raises a change even though the values
        /// look alike when printed.
        /// </summary>
        public float PtsaNO8Value
        {
            get { return _ptsaNO8Value; }
            set
            {
                // Because NaN never equals itself, assigning NaN while NaN is already stored
                // passes this check and raises a notification on every set.
                if (_ptsaNO8Value == value) return;
                _ptsaNO8Value = value;
                RaisePropertyChanged(APropertyString.PtsaNO8Value);
            }
        }
        /// <summary>
        /// Starts six value/command pairs for the 200, 100, 50, 20, 10 and 5 PGA solutions. Each
        /// float has its own Set command, and setting the float does not execute that command.
        /// </summary>
        public float Ptsa2Solution200PGA
        {
            get { return _ptsa2Solution200PGA; }
            set
            {
                // Positive and negative zero compare equal, so setting -0f when 0f is stored
                // returns here, keeps the old 0f and raises nothing.
                if (_ptsa2Solution200PGA == value) return;
                _ptsa2Solution200PGA = value;
                RaisePropertyChanged(APropertyString.Ptsa2Solution200PGA);
            }
        }
        /// <summary>
        /// Command paired with Ptsa2Solution200PGA. The two are linked only by name; neither setter
        /// touches the other property.
        /// </summary>
        public ReactiveCommand Ptsa2Set200PGACommand
        {
            get { return _ptsa2Set200PGACommand; }
            set
            {
                if (Object.Equals(_ptsa2Set200PGACommand, value)) return;
                _ptsa2Set200PGACommand = value;
                RaisePropertyChanged(APropertyString.Ptsa2Set200PGACommand);
            }
        }
        public float Ptsa2Solution100PGA
        {
            get { return _ptsa2Solution100PGA; }
            set
            {
                if (_ptsa2Solution100PGA == value) return;
                _ptsa2Solution100PGA = value;
                RaisePropertyChanged(APropertyString.Ptsa2Solution100PGA);
            }
        }
        public ReactiveCommand Ptsa2Set100PGACommand
        {
            get { return _ptsa2Set100PGACommand; }
            set
            {
                if (Object.Equals(_ptsa2Set100PGACommand, value)) return;
                _ptsa2Set100PGACommand = value;
                RaisePropertyChanged(APropertyString.Ptsa2Set100PGACommand);
            }
        }
        /// <summary>
        /// The 50 PGA pair follows the same store-then-notify order as the 200 and 100 pairs above
        /// it.
        /// </summary>
        public float Ptsa2Solution50PGA
        {
            get { return _ptsa2Solution50PGA; }
            set
            {
                if (_ptsa2Solution50PGA == value) return;
                _ptsa2Solution50PGA = value;
                RaisePropertyChanged(APropertyString.Ptsa2Solution50PGA);
            }
        }
        public ReactiveCommand Ptsa2Set50PGACommand
        {
            get { return _ptsa2Set50PGACommand; }
            set
            {
                if (Object.Equals(_ptsa2Set50PGACommand, value)) return;
                _ptsa2Set50PGACommand = value;
                RaisePropertyChanged(APropertyString.Ptsa2Set50PGACommand);
            }
        }
        public float Ptsa2Solution20PGA
        {
            get { return _ptsa2Solution20PGA; }
            set
            {
                if (_ptsa2Solution20PGA == value) return;
                _ptsa2Solution20PGA = value;
                RaisePropertyChanged(APropertyString.Ptsa2Solution20PGA);
            }
        }
        public ReactiveCommand Ptsa2Set20PGACommand
        {
            get { return _ptsa2Set20PGACommand; }
            set
            {
                if (Object.Equals(_ptsa2Set20PGACommand, value)) return;
                _ptsa2Set20PGACommand = value;
                RaisePropertyChanged(APropertyString.Ptsa2Set20PGACommand);
            }
        }
        /// <summary>
        /// The 10 PGA value sits beside its Set command, like the other solution values.
        /// </summary>
        public float Ptsa2Solution10PGA
        {
            get { return _ptsa2Solution10PGA; }
            set
            {
                if (_ptsa2Solution10PGA == value) return;
                _ptsa2Solution10PGA = value;
                RaisePropertyChanged(APropertyString.Ptsa2Solution10PGA);
            }
        }
        public ReactiveCommand Ptsa2Set10PGACommand
        {
            get { return _ptsa2Set10PGACommand; }
            set
            {
                if (Object.Equals(_ptsa2Set10PGACommand, value)) return;
                _ptsa2Set10PGACommand = value;
                RaisePropertyChanged(APropertyString.Ptsa2Set10PGACommand);
            }
        }
        /// <summary>
        /// Last solution value in the group. Its setter behaves the same as the five above: an
        /// exact float comparison, then store, then notify.
        /// </summary>
        public float Ptsa2Solution5PGA
        {
            get { return _ptsa2Solution5PGA; }
            set
            {
                if (_ptsa2Solution5PGA == value) return;
                _ptsa2Solution5PGA = value;
                RaisePropertyChanged(APropertyString.Ptsa2Solution5PGA);
            }
        }
        public ReactiveCommand Ptsa2Set5PGACommand
        {
            get { return _ptsa2Set5PGACommand; }
            set
            {
                if (Object.Equals(_ptsa2Set5PGACommand, value)) return;
                _ptsa2Set5PGACommand = value;
                RaisePropertyChanged(APropertyString.Ptsa2Set5PGACommand);
            }
        }
        /// <summary>
        /// The start and read test commands are held in separate slots, so either can be replaced
        /// at run time while the other stays bound.
        /// </summary>
        public ReactiveCommand PtsaStartTestCommand
        {
            get { return _ptsaStartTestCommand; }
            set
            {
                if (Object.Equals(_ptsaStartTestCommand, value)) return;
                _ptsaStartTestCommand = value;
                RaisePropertyChanged(APropertyString.PtsaStartTestCommand);
            }
        }
        public ReactiveCommand PtsaReadTestCommand
        {
            get { return _ptsaReadTestCommand; }
            set
            {
                if (Object.Equals(_ptsaReadTestCommand, value)) return;
                _ptsaReadTestCommand = value;
                RaisePropertyChanged(APropertyString.PtsaReadTestCommand);
            }
        }

        /// <summary>
        /// Starts eight ushort range settings, Min and Max for each of T365, S365, T420 and S420.
        /// They are backed by separate fields from the earlier PtsatAutoS420 values, so setting
        /// PtsaAutoS420Min does not change or notify PtsatAutoS420Min.
        /// </summary>
        public ushort PtsaAutoT365Min
        {
            get { return _ptsaAutoT365Min; }
            set
            {
                if (_ptsaAutoT365Min == value) return;
                _ptsaAutoT365Min = value;
                RaisePropertyChanged(APropertyString.PtsaAutoT365Min);
            }
        }
        /// <summary>
        /// As with the other pairs, Max is stored without checking it against PtsaAutoT365Min.
        /// </summary>
        public ushort PtsaAutoT365Max
        {
            get { return _ptsaAutoT365Max; }
            set
            {
                if (_ptsaAutoT365Max == value) return;
                _ptsaAutoT365Max = value;
                RaisePropertyChanged(APropertyString.PtsaAutoT365Max);
            }
        }
        public ushort PtsaAutoS365Min
        {
            get { return _ptsaAutoS365Min; }
            set
            {
                if (_ptsaAutoS365Min == value) return;
                _ptsaAutoS365Min = value;
                RaisePropertyChanged(APropertyString.PtsaAutoS365Min);
            }
        }
        public ushort PtsaAutoS365Max
        {
            get { return _ptsaAutoS365Max; }
            set
            {
                if (_ptsaAutoS365Max == value) return;
                _ptsaAutoS365Max = value;
                RaisePropertyChanged(APropertyString.PtsaAutoS365Max);
            }
        }
        public ushort PtsaAutoT420Min
        {
            get { return _ptsaAutoT420Min; }
            set
            {
                if (_ptsaAutoT420Min == value) return;
                _ptsaAutoT420Min = value;
                RaisePropertyChanged(APropertyString.PtsaAutoT420Min);
            }
        }
        public ushort PtsaAutoT420Max
        {
            get { return _ptsaAutoT420Max; }
            set
            {
                if (_ptsaAutoT420Max == value) return;
                _ptsaAutoT420Max = value;
                RaisePropertyChanged(APropertyString.PtsaAutoT420Max);
            }
        }
        /// <summary>
        /// Do not confuse this with PtsatAutoS420Min earlier in the class. The names differ by one
        /// letter, and each property notifies with its own APropertyString key.
        /// </summary>
        public ushort PtsaAutoS420Min
        {
            get { return _ptsaAutoS420Min; }
            set
            {
                if (_ptsaAutoS420Min == value) return;
                _ptsaAutoS420Min = value;
                RaisePropertyChanged(APropertyString.PtsaAutoS420Min);
            }
        }
        public ushort PtsaAutoS420Max
        {
            get { return _ptsaAutoS420Max; }
            set
            {
                if (_ptsaAutoS420Max == value) return;
                _ptsaAutoS420Max = value;
                RaisePropertyChanged(APropertyString.PtsaAutoS420Max);
            }
        }
        /// <summary>
        /// The read and write commands for the auto range values above. These setters only swap
        /// command references; none of them copies the eight range values anywhere.
        /// </summary>
        public ReactiveCommand PtsaAutoReadCommand
        {
            get { return _ptsaAutoReadCommand; }
            set
            {
                if (Object.Equals(_ptsaAutoReadCommand, value)) return;
                _ptsaAutoReadCommand = value;
                RaisePropertyChanged(APropertyString.PtsaAutoReadCommand);
            }
        }
        public ReactiveCommand PtsaAutoWriteCommand
        {
            get { return _ptsaAutoWriteCommand; }
            set
            {
                if (Object.Equals(_ptsaAutoWriteCommand, value)) return;
                _ptsaAutoWriteCommand = value;
                RaisePropertyChanged(APropertyString.PtsaAutoWriteCommand);
            }
        }
        /// <summary>
        /// Start of the Cond group. The read, write and CalR commands each have an independent slot
        /// with the same Object.Equals guard as the PTSA commands.
        /// </summary>
        public ReactiveCommand CondReadCommand
        {
            get { return _condReadCommand; }
            set
            {
                if (Object.Equals(_condReadCommand, value)) return;
                _condReadCommand = value;
                RaisePropertyChanged(APropertyString.CondReadCommand);
            }
        }
        public ReactiveCommand CondWriteCommand
        {
            get { return _condWriteCommand; }
            set
            {
                if (Object.Equals(_condWriteCommand, value)) return;
                _condWriteCommand = value;
                RaisePropertyChanged(APropertyString.CondWriteCommand);
            }
        }
        public ReactiveCommand CondCalRCommand
        {
            get { return _condCalRCommand; }
            set
            {
                if (Object.Equals(_condCalRCommand, value)) return;
                _condCalRCommand = value;
                RaisePropertyChanged(APropertyString.CondCalRCommand);
            }
        }
        /// <summary>
        /// CondRg0 through CondRg3 are four indexed floats, each with its own field and
        /// notification, so updating one index leaves the others and their bindings as they are.
        /// </summary>
        public float CondRg0
        {
            get { return _condRg0; }
            set
            {
                if (_condRg0 == value) return;
                _condRg0 = value;
                RaisePropertyChanged(APropertyString.CondRg0);
            }
        }
        public float CondRg1
        {
            get { return _condRg1; }
            set
            {
                if (_condRg1 == value) return;
                _condRg1 = value;
                RaisePropertyChanged(APropertyString.CondRg1);
            }
        }
        public float CondRg2
        {
            get { return _condRg2; }
            set
            {
                if (_condRg2 == value) return;
                _condRg2 = value;
                RaisePropertyChanged(APropertyString.CondRg2);
            }
        }
        public float CondRg3
        {
            get { return _condRg3; }
            set
            {
                if (_condRg3 == value) return;
                _condRg3 = value;
                RaisePropertyChanged(APropertyString.CondRg3);
            }
        }
        /// <summary>
        /// CondSampleRx0 through CondSampleRx3 mirror the Rg indices 0 to 3, but nothing here ties
        /// a sample value to its Rg counterpart.
        /// </summary>
        public float CondSampleRx0
        {
            get { return _condSampleRx0; }
            set
            {
                if (_condSampleRx0 == value) return;
                _condSampleRx0 = value;
                RaisePropertyChanged(APropertyString.CondSampleRx0);
            }
        }
        public float CondSampleRx1
        {
            get { return _condSampleRx1; }
            set
            {
                if (_condSampleRx1 == value) return;
                _condSampleRx1 = value;
                RaisePropertyChanged(APropertyString.CondSampleRx1);
            }
        }
        public float CondSampleRx2
        {
            get { return _condSampleRx2; }
            set
            {
                if (_condSampleRx2 == value) return;
                _condSampleRx2 = value;
                RaisePropertyChanged(APropertyString.CondSampleRx2);
            }
        }
        public float CondSampleRx3
        {
            get { return _condSampleRx3; }
            set
            {
                if (_condSampleRx3 == value) return;
                _condSampleRx3 = value;
                RaisePropertyChanged(APropertyString.CondSampleRx3);
            }
        }
        /// <summary>
        /// CondTempCp, CondCondK, CondIntercept and CondPowFactor are independent float settings,
        /// each compared exactly before storing.
        /// </summary>
        public float CondTempCp
        {
            get { return _condTempCp; }
            set
            {
                if (_condTempCp == value) return;
                _condTempCp = value;
                RaisePropertyChanged(APropertyString.CondTempCp);
            }
        }
        public float CondCondK
        {
            get { return _condCondK; }
            set
            {
                if (_condCondK == value) return;
                _condCondK = value;
                RaisePropertyChanged(APropertyString.CondCondK);
            }
        }
        public float CondIntercept
        {
            get { return _condIntercept; }
            set
            {
                if (_condIntercept == value) return;
                _condIntercept = value;
                RaisePropertyChanged(APropertyString.CondIntercept);
            }
        }
        public float CondPowFactor
        {
            get { return _condPowFactor; }
            set
            {
                if (_condPowFactor == value) return;
                _condPowFactor = value;
                RaisePropertyChanged(APropertyString.CondPowFactor);
            }
        }
        public float CondRmeasure
        {
            get { return _condRmeasure; }
            set
            {
                if (_condRmeasure == value) return;
                _condRmeasure = value;
                RaisePropertyChanged(APropertyString.CondRmeasure);
            }
        }
        /// <summary>
        /// CondForm is a ushort, so its comparison is exact integer equality with no float
        /// rounding. For example, 2 over 2 is a no-op and 3 over 2 notifies.
        /// </summary>
        public ushort CondForm
        {
            get { return _condForm; }
            set
            {
                if (_condForm == value) return;
                _condForm = value;
                RaisePropertyChanged(APropertyString.CondForm);
            }
        }
        /// <summary>
        /// A float setting between the integer-typed CondForm and CondSolution; its equality check
        /// is the exact float comparison used throughout.
        /// </summary>
        public float CondTdsFactor
        {
            get { return _condTdsFactor; }
            set
            {
                if (_condTdsFactor == value) return;
                _condTdsFactor = value;
                RaisePropertyChanged(APropertyString.CondTdsFactor);
            }
        }
        /// <summary>
        /// CondSolution and CondUserDefineCond are uint, holding 0 through 4294967295, which is
        /// wider than the ushort settings around them.
        /// </summary>
        public uint CondSolution
        {
            get { return _condSolution; }
            set
            {
                if (_condSolution == value) return;
                _condSolution = value;
                RaisePropertyChanged(APropertyString.CondSolution);
            }
        }
        public uint CondUserDefineCond
        {
            get { return _condUserDefineCond; }
            set
            {
                if (_condUserDefineCond == value) return;
                _condUserDefineCond = value;
                RaisePropertyChanged(APropertyString.CondUserDefineCond);
            }
        }
        /// <summary>
        /// The two float limits pair by name with the ushort ...Solution properties below, but each
        /// of the four stores and notifies on its own.
        /// </summary>
        public float CondEndingPointLimit
        {
            get { return _condEndingPointLimit; }
            set
            {
                if (_condEndingPointLimit == value) return;
                _condEndingPointLimit = value;
                RaisePropertyChanged(APropertyString.CondEndingPointLimit);
            }
        }
        public float CondEndingPointAbsLimit
        {
            get { return _condEndingPointAbsLimit; }
            set
            {
                if (_condEndingPointAbsLimit == value) return;
                _condEndingPointAbsLimit = value;
                RaisePropertyChanged(APropertyString.CondEndingPointAbsLimit);
            }
        }
        public ushort CondEndingPointLimitSolution
        {
            get { return _condEndingPointLimitSolution; }
            set
            {
                if (_condEndingPointLimitSolution == value) return;
                _condEndingPointLimitSolution = value;
                RaisePropertyChanged(APropertyString.CondEndingPointLimitSolution);
            }
        }
        public ushort CondEndingPointAbsLimitSolution
        {
            get { return _condEndingPointAbsLimitSolution; }
            set
            {
                if (_condEndingPointAbsLimitSolution == value) return;
                _condEndingPointAbsLimitSolution = value;
                RaisePropertyChanged(APropertyString.CondEndingPointAbsLimitSolution);
            }
        }
        /// <summary>
        /// CondRList is a ushort and follows the same equal-value early return as the other integer
        /// settings.
        /// </summary>
        public ushort CondRList
        {
            get { return _condRList; }
            set
            {
                if (_condRList == value) return;
                _condRList = value;
                RaisePropertyChanged(APropertyString.CondRList);
            }
        }
        /// <summary>
        /// Commands for the Cond calibration flow. Assigning any of these four does not run it, and
        /// each replacement raises only its own key.
        /// </summary>
        public ReactiveCommand SetCondCalibSolutionCommand
        {
            get { return _setCondCalibSolutionCommand; }
            set
            {
                if (Object.Equals(_setCondCalibSolutionCommand, value)) return;
                _setCondCalibSolutionCommand = value;
                RaisePropertyChanged(APropertyString.SetCondCalibSolutionCommand);
            }
        }
        public ReactiveCommand CalibrateCondCommand
        {
            get { return _calibrateCondCommand; }
            set
            {
                if (Object.Equals(_calibrateCondCommand, value)) return;
                _calibrateCondCommand = value;
                RaisePropertyChanged(APropertyString.CalibrateCondCommand);
            }
        }
        public ReactiveCommand MeasureCondCommand
        {
            get { return _measureCondCommand; }
            set
            {
                if (Object.Equals(_measureCondCommand, value)) return;
                _measureCondCommand = value;
                RaisePropertyChanged(APropertyString.MeasureCondCommand);
            }
        }
        public ReactiveCommand CondTestDataCommand
        {
            get { return _condTestDataCommand; }
            set
            {
                if (Object.Equals(_condTestDataCommand, value)) return;
                _condTestDataCommand = value;
                RaisePropertyChanged(APropertyString.CondTestDataCommand);
            }
        }
        /// <summary>
        /// CondCalibSolution is a float, distinct from the uint CondSolution above, so changing one
        /// never notifies or updates the other.
        /// </summary>
        public float CondCalibSolution
        {
            get { return _condCalibSolution; }
            set
            {
                if (_condCalibSolution == value) return;
                _condCalibSolution = value;
                RaisePropertyChanged(APropertyString.CondCalibSolution);
            }
        }

        /// <summary>
        /// Start of the six Temperature commands: read, write, cal, cal calculate, cal result write
        /// and cal save info. All six share the Object.Equals guard, so reassigning the same
        /// instance is silent.
        /// </summary>
        public ReactiveCommand TemperatureReadCommand
        {
            get { return _temperatureReadCommand; }
            set
            {
                if (Object.Equals(_temperatureReadCommand, value)) return;
                _temperatureReadCommand = value;
                RaisePropertyChanged(APropertyString.TemperatureReadCommand);
            }
        }
        public ReactiveCommand TemperatureWriteCommand
        {
            get { return _temperatureWriteCommand; }
            set
            {
                if (Object.Equals(_temperatureWriteCommand, value)) return;
                _temperatureWriteCommand = value;
                RaisePropertyChanged(APropertyString.TemperatureWriteCommand);
            }
        }
        public ReactiveCommand TemperatureCalCommand
        {
            get { return _temperatureCalCommand; }
            set
            {
                if (Object.Equals(_temperatureCalCommand, value)) return;
                _temperatureCalCommand = value;
                RaisePropertyChanged(APropertyString.TemperatureCalCommand);
            }
        }
        public ReactiveCommand TemperatureCalCaculateCommand
        {
            get { return _temperatureCalCaculateCommand; }
            set
            {
                if (Object.Equals(_temperatureCalCaculateCommand, value)) return;
                _temperatureCalCaculateCommand = value;
                RaisePropertyChanged(APropertyString.TemperatureCalCaculateCommand);
            }
        }
        public ReactiveCommand TemperatureCalResultWriteCommand
        {
            get { return _temperatureCalResultWriteCommand; }
            set
            {
                if (Object.Equals(_temperatureCalResultWriteCommand, value)) return;
                _temperatureCalResultWriteCommand = value;
                RaisePropertyChanged(APropertyString.TemperatureCalResultWriteCommand);
            }
        }
        public ReactiveCommand TemperatureCalSaveInfoCommand
        {
            get { return _temperatureCalSaveInfoCommand; }
            set
            {
                if (Object.Equals(_temperatureCalSaveInfoCommand, value)) return;
                _temperatureCalSaveInfoCommand = value;
                RaisePropertyChanged(APropertyString.TemperatureCalSaveInfoCommand);
            }
        }
        /// <summary>
        /// TemperatureTempK and TemperatureTempB are separate float settings, and setting one does
        /// not recompute or notify the other.
        /// </summary>
        public float TemperatureTempK
        {
            get { return _temperatureTempK; }
            set
            {
                if (_temperatureTempK == value) return;
                _temperatureTempK = value;
                RaisePropertyChanged(APropertyString.TemperatureTempK);
            }
        }
        public float TemperatureTempB
        {
            get { return _temperatureTempB; }
            set
            {
                if (_temperatureTempB == value) return;
                _temperatureTempB = value;
                RaisePropertyChanged(APropertyString.TemperatureTempB);
            }
        }
        /// <summary>
        /// TemperatureRx, TemperatureR0 and TemperatureRtda are plain stored floats; no getter
        /// derives its value from the others.
        /// </summary>
        public float TemperatureRx
        {
            get { return _temperatureRx; }
            set
            {
                if (_temperatureRx == value) return;
                _temperatureRx = value;
                RaisePropertyChanged(APropertyString.TemperatureRx);
            }
        }
        public float TemperatureR0
        {
            get { return _temperatureR0; }
            set
            {
                if (_temperatureR0 == value) return;
                _temperatureR0 = value;
                RaisePropertyChanged(APropertyString.TemperatureR0);
            }
        }
        public float TemperatureRtda
        {
            get { return _temperatureRtda; }
            set
            {
                if (_temperatureRtda == value) return;
                _temperatureRtda = value;
                RaisePropertyChanged(APropertyString.TemperatureRtda);
            }
        }
        /// <summary>
        /// TemperatureUnit is a ushort, so it is compared by exact integer value, unlike the float
        /// temperature settings around it.
        /// </summary>
        public ushort TemperatureUnit
        {
            get { return _temperatureUnit; }
            set
            {
                if (_temperatureUnit == value) return;
                _temperatureUnit = value;
                RaisePropertyChanged(APropertyString.TemperatureUnit);
            }
        }
        public float TemperatureFactor
        {
            get { return _temperatureFactor; }
            set
            {
                if (_temperatureFactor == value) return;
                _temperatureFactor = value;
                RaisePropertyChanged(APropertyString.TemperatureFactor);
            }
        }
        /// <summary>
        /// TemperatureCalR0 and TemperatureCalR1 are backed by separate fields from TemperatureR0,
        /// so setting TemperatureCalR0 leaves TemperatureR0 unchanged and unannounced.
        /// </summary>
        public float TemperatureCalR0
        {
            get { return _temperatureCalR0; }
            set
            {
                if (_temperatureCalR0 == value) return;
                _temperatureCalR0 = value;
                RaisePropertyChanged(APropertyString.TemperatureCalR0);
            }
        }
        public float TemperatureCalR1
        {
            get { return _temperatureCalR1; }
            set
            {
                // As in every float setter here, the new value is stored before the notification,
                // and a NaN assigned over a NaN still raises a change.
                if (_temperatureCalR1 == value) return;
                _temperatureCalR1 = value;
                RaisePropertyChanged(APropertyString.TemperatureCalR1);
            }
        }
    }
}
