/*
 * Holds the bindable state of a device factory view model: command slots and numeric settings,
 * grouped by the prefixes Flcn, Turbidity, NewTurb, EPATurb/EPA and ISOTurb. Nearly every member
 * is a private backing field paired with a public property whose setter compares the incoming
 * value with the stored one, returns early when they match, and otherwise stores the value and
 * then calls RaisePropertyChanged with the property's name. The two Visibility properties follow
 * the same pattern. None of these setters validates ranges, orders paired limits or links one
 * property to another, so any rule between values must be enforced by the code that assigns them.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using ReactiveUI;

namespace torsaTix.PC.ViewModels
{
    partial class SP910FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        #region FlcnCalZeroCommand

        /// <summary>
        /// Backs FlcnCalZeroCommand even though the names differ; the notification below uses
        /// nameof on the property, so renaming the property keeps the announced name in step while
        /// the field name is irrelevant to listeners.
        /// </summary>
        private ReactiveCommand flcnZeroCommand;

        public ReactiveCommand FlcnCalZeroCommand
        {
            get => flcnZeroCommand;
            set
            {
                // The static object.Equals returns true when both sides are null and false when
                // only one is, so assigning null to an already null slot is a no-op, while
                // replacing a command with a different instance always notifies.
                if (Equals(flcnZeroCommand, value))
                {
                    return;
                }

                // The field is written before the notification so that any handler which reads
                // FlcnCalZeroCommand during the change callback already sees the new command
                // rather than the old one.
                flcnZeroCommand = value;
                RaisePropertyChanged(nameof(FlcnCalZeroCommand));
            }
        }

        #endregion

        #region FlcnSetCalLowSolutionCommand

        /// <summary>
        /// Backs FlcnSetCalLowSolutionCommand, the Set variant, which is a separate slot from the
        /// one behind FlcnCalLowSolutionCommand; the two can hold different commands and changing
        /// one never notifies for the other.
        /// </summary>
        private ReactiveCommand flcnSetCalSLowCommand;

        public ReactiveCommand FlcnSetCalLowSolutionCommand
        {
            get => flcnSetCalSLowCommand;
            set
            {
                // Same null handling as the other command setters: null to null returns here
                // without a notification, and null to a command or the reverse reaches the store
                // and notify steps.
                if (Equals(flcnSetCalSLowCommand, value))
                {
                    return;
                }

                flcnSetCalSLowCommand = value;
                RaisePropertyChanged(nameof(FlcnSetCalLowSolutionCommand));
            }
        }

        #endregion

        #region FlcnCalLowCommand

        /// <summary>
        /// Backs FlcnCalLowSolutionCommand; despite the similar region label it is independent of
        /// the Set low slot above and only raises its own property name.
        /// </summary>
        private ReactiveCommand flcnCalLowCommand;

        public ReactiveCommand FlcnCalLowSolutionCommand
        {
            get => flcnCalLowCommand;
            set
            {
                if (Equals(flcnCalLowCommand, value))
                {
                    return;
                }

                flcnCalLowCommand = value;
                RaisePropertyChanged(nameof(FlcnCalLowSolutionCommand));
            }
        }

        #endregion

        #region FlcnSetCalMidSolutionCommand

        /// <summary>
        /// Backs FlcnSetCalMidSolutionCommand, the Set counterpart to FlcnCalMidSolutionCommand,
        /// stored and announced independently of it.
        /// </summary>
        private ReactiveCommand flcnSetCalMidCommand;

        public ReactiveCommand FlcnSetCalMidSolutionCommand
        {
            get => flcnSetCalMidCommand;
            set
            {
                if (Equals(flcnSetCalMidCommand, value))
                {
                    return;
                }

                flcnSetCalMidCommand = value;
                RaisePropertyChanged(nameof(FlcnSetCalMidSolutionCommand));
            }
        }

        #endregion

        #region SP910FactoryViewModel - FlcnCalMidCommand

        /// <summary>
        /// Backs FlcnCalMidSolutionCommand; replacing this command announces only
        /// FlcnCalMidSolutionCommand, so views bound to the Set mid command are unaffected.
        /// </summary>
        private ReactiveCommand flcnCalMidCommand;

        public ReactiveCommand FlcnCalMidSolutionCommand
        {
            get => flcnCalMidCommand;
            set
            {
                if (Equals(flcnCalMidCommand, value))
                {
                    return;
                }

                flcnCalMidCommand = value;
                RaisePropertyChanged(nameof(FlcnCalMidSolutionCommand));
            }
        }

        #endregion

        #region SP910FactoryViewModel - FlcnCalHighCommand

        private ReactiveCommand flcnSetCalHighCommand;

        public ReactiveCommand FlcnSetCalHighSolutionCommand
        {
            get => flcnSetCalHighCommand;
            set
            {
                if (Equals(flcnSetCalHighCommand, value))
                {
                    return;
                }

                flcnSetCalHighCommand = value;
                RaisePropertyChanged(nameof(FlcnSetCalHighSolutionCommand));
            }
        }

        #endregion

        #region SP910FactoryViewModel - FlcnCalHighSolutionCommand

        /// <summary>
        /// Backs FlcnCalHighSolutionCommand, the non-Set high command, completing the low, mid and
        /// high pairs of Set and Cal command slots for the Flcn group.
        /// </summary>
        private ReactiveCommand flcnCalHighCommand;

        public ReactiveCommand FlcnCalHighSolutionCommand
        {
            get => flcnCalHighCommand;
            set
            {
                if (Equals(flcnCalHighCommand, value))
                {
                    return;
                }

                flcnCalHighCommand = value;
                RaisePropertyChanged(nameof(FlcnCalHighSolutionCommand));
            }
        }

        #endregion

        #region SP910FactoryViewModel - FlcnCalSolutionLow

        /// <summary>
        /// Stored as float, so values carry about seven significant digits; for example 12.3456789
        /// is held as roughly 12.34568.
        /// </summary>
        private float flcnCalSolutionLow;

        public float FlcnCalSolutionLow
        {
            get => flcnCalSolutionLow;
            set
            {
                // Float == is false for NaN against NaN, so assigning float.NaN while NaN is
                // already stored passes this check and notifies again on every assignment; 0 and
                // -0 compare equal, so switching between them neither stores nor notifies.
                if (flcnCalSolutionLow == value)
                {
                    return;
                }

                flcnCalSolutionLow = value;
                RaisePropertyChanged(nameof(FlcnCalSolutionLow));
            }
        }

        #endregion

        #region SP910FactoryViewModel - FlcnCalSolutionMid

        /// <summary>
        /// Mid value of the Flcn trio; nothing here requires it to lie between FlcnCalSolutionLow
        /// and FlcnCalSolutionHigh, so any float is accepted.
        /// </summary>
        private float flcnCalSolutionMid;

        public float FlcnCalSolutionMid
        {
            get => flcnCalSolutionMid;
            set
            {
                if (flcnCalSolutionMid == value)
                {
                    return;
                }

                flcnCalSolutionMid = value;
                RaisePropertyChanged(nameof(FlcnCalSolutionMid));
            }
        }

        #endregion

        #region SP910FactoryViewModel - FlcnCalSolutionHigh

        /// <summary>
        /// High value of the Flcn trio, with the same float equality behaviour: NaN always
        /// re-notifies and a sign-only change of zero is ignored.
        /// </summary>
        private float flcnCalSolutionHigh;

        public float FlcnCalSolutionHigh
        {
            get => flcnCalSolutionHigh;
            set
            {
                if (flcnCalSolutionHigh == value)
                {
                    return;
                }

                flcnCalSolutionHigh = value;
                RaisePropertyChanged(nameof(FlcnCalSolutionHigh));
            }
        }

        #endregion

        #region SP910FactoryViewModel - TurbidityReadCommand

        /// <summary>
        /// Backs TurbidityReadCommand even though the field is named differently; listeners only
        /// ever see the property name passed to RaisePropertyChanged.
        /// </summary>
        private ReactiveCommand turbidityReadCollectCommand;

        public ReactiveCommand TurbidityReadCommand
        {
            get => turbidityReadCollectCommand;
            set
            {
                if (Equals(turbidityReadCollectCommand, value))
                {
                    return;
                }

                turbidityReadCollectCommand = value;
                RaisePropertyChanged(nameof(TurbidityReadCommand));
            }
        }

        #endregion

        #region SP910FactoryViewModel - TurbidityWriteCommand

        /// <summary>
        /// Slot for TurbidityWriteCommand, held separately from the read command, so either can be
        /// swapped without touching the other.
        /// </summary>
        private ReactiveCommand turbidityWriteCommand;

        public ReactiveCommand TurbidityWriteCommand
        {
            get => turbidityWriteCommand;
            set
            {
                if (Equals(turbidityWriteCommand, value))
                {
                    return;
                }

                turbidityWriteCommand = value;
                RaisePropertyChanged(nameof(TurbidityWriteCommand));
            }
        }

        #endregion

        #region SP910FactoryViewModel - TurbidityReadAdCommand

        /// <summary>
        /// Slot for TurbidityReadAdCommand, which is distinct from NewTurbReadAdCommand further
        /// down; each raises only its own name.
        /// </summary>
        private ReactiveCommand turbidityReadAdCommand;

        public ReactiveCommand TurbidityReadAdCommand
        {
            get => turbidityReadAdCommand;
            set
            {
                if (Equals(turbidityReadAdCommand, value))
                {
                    return;
                }

                turbidityReadAdCommand = value;
                RaisePropertyChanged(nameof(TurbidityReadAdCommand));
            }
        }
        #endregion

        #region SP910FactoryViewModel - TurbidityAutoCurrentCommand

        /// <summary>
        /// Slot for TurbidityAutoCurrentCommand, independent of NewTurbAutoCurrentCommand;
        /// replacing one does not notify the other.
        /// </summary>
        private ReactiveCommand turbidityAutoCurrentCommand;

        public ReactiveCommand TurbidityAutoCurrentCommand
        {
            get => turbidityAutoCurrentCommand;
            set
            {
                if (Equals(turbidityAutoCurrentCommand, value))
                {
                    return;
                }

                turbidityAutoCurrentCommand = value;
                RaisePropertyChanged(nameof(TurbidityAutoCurrentCommand));
            }
        }

        #endregion

        #region SP910FactoryViewModel - TurbidityReadSampleCommand

        /// <summary>
        /// Slot for TurbidityReadSampleCommand; it shares no state with TurbiditySampleIndex in
        /// this class, so any link between the two has to come from whatever uses them.
        /// </summary>
        private ReactiveCommand turbidityReadSampleCommand;

        public ReactiveCommand TurbidityReadSampleCommand
        {
            get => turbidityReadSampleCommand;
            set
            {
                if (Equals(turbidityReadSampleCommand, value))
                {
                    return;
                }

                turbidityReadSampleCommand = value;
                RaisePropertyChanged(nameof(TurbidityReadSampleCommand));
            }
        }

        #endregion

        #region TurbiditySampleIndex

        /// <summary>
        /// Plain int with no bounds check, so negative values such as -1 or very large ones are
        /// stored and announced exactly as given.
        /// </summary>
        private int turbiditySampleIndex;

        public int TurbiditySampleIndex
        {
            get => turbiditySampleIndex;
            set
            {
                // Integer equality is exact, so assigning the current index again, for example 3
                // when 3 is stored, returns here without a notification.
                if (turbiditySampleIndex == value)
                {
                    return;
                }

                turbiditySampleIndex = value;
                RaisePropertyChanged(nameof(TurbiditySampleIndex));
            }
        }

        #endregion

        #region TurbiditySlopeLow

        /// <summary>
        /// Low-range slope of the Turbidity group; it pairs with TurbidityOffsetLow, and both are
        /// independent floats with no check that relates them.
        /// </summary>
        private float turbiditySlopeLow;

        public float TurbiditySlopeLow
        {
            get => turbiditySlopeLow;
            set
            {
                // A change from 0 to -0 is treated as no change because the two compare equal, so
                // the stored sign of zero stays as it was.
                if (turbiditySlopeLow == value)
                {
                    return;
                }

                turbiditySlopeLow = value;
                RaisePropertyChanged(nameof(TurbiditySlopeLow));
            }
        }

        #endregion

        #region TurbidityOffsetLow
        /// <summary>
        /// Low-range offset, paired with TurbiditySlopeLow; it accepts any float, including NaN,
        /// which re-notifies on every assignment.
        /// </summary>
        private float turbidityOffsetLow;

        public float TurbidityOffsetLow
        {
            get => turbidityOffsetLow;
            set
            {
                if (turbidityOffsetLow == value)
                {
                    return;
                }

                turbidityOffsetLow = value;
                RaisePropertyChanged(nameof(TurbidityOffsetLow));
            }
        }

        #endregion

        #region TurbiditySlopeHigh
        /// <summary>
        /// High-range slope, the counterpart of TurbiditySlopeLow; the low and high sets are stored
        /// separately and never copied between each other here.
        /// </summary>
        private float turbiditySlopeHigh;

        public float TurbiditySlopeHigh
        {
            get => turbiditySlopeHigh;
            set
            {
                if (turbiditySlopeHigh == value)
                {
                    return;
                }

                turbiditySlopeHigh = value;
                RaisePropertyChanged(nameof(TurbiditySlopeHigh));
            }
        }

        #endregion

        #region TurbidityOffsetHigh
        /// <summary>
        /// High-range offset, paired with TurbiditySlopeHigh and following the same float equality
        /// rules as the other Turbidity floats.
        /// </summary>
        private float turbidityOffsetHigh;

        public float TurbidityOffsetHigh
        {
            get => turbidityOffsetHigh;
            set
            {
                if (turbidityOffsetHigh == value)
                {
                    return;
                }

                turbidityOffsetHigh = value;
                RaisePropertyChanged(nameof(TurbidityOffsetHigh));
            }
        }

        #endregion

        #region TurbidityMin
        /// <summary>
        /// Lower bound of the Turbidity pair; the setter does not compare it with TurbidityMax, so
        /// a minimum of 10 with a maximum of 5 is stored exactly as given.
        /// </summary>
        private float turbidityMin;

        public float TurbidityMin
        {
            get => turbidityMin;
            set
            {
                if (turbidityMin == value)
                {
                    return;
                }

                turbidityMin = value;
                RaisePropertyChanged(nameof(TurbidityMin));
            }
        }

        #endregion

        #region TurbidityMax
        /// <summary>
        /// Upper bound of the Turbidity pair, accepted as any float without reference to
        /// TurbidityMin.
        /// </summary>
        private float turbidityMax;

        public float TurbidityMax
        {
            get => turbidityMax;
            set
            {
                if (turbidityMax == value)
                {
                    return;
                }

                turbidityMax = value;
                RaisePropertyChanged(nameof(TurbidityMax));
            }
        }

        #endregion

        #region TurbidityLedNumLow
        /// <summary>
        /// byte limits the value to 0 through 255; the setter adds no further range check beyond
        /// that.
        /// </summary>
        private byte turbidityLedNumLow;

        public byte TurbidityLedNumLow
        {
            get => turbidityLedNumLow;
            set
            {
                if (turbidityLedNumLow == value)
                {
                    return;
                }

                turbidityLedNumLow = value;
                RaisePropertyChanged(nameof(TurbidityLedNumLow));
            }
        }

        #endregion

        #region TurbidityPdNumLow
        /// <summary>
        /// Also a byte from 0 to 255, held separately for the low range from the high-range
        /// TurbidityPdNumHigh.
        /// </summary>
        private byte turbidityPdNumLow;

        public byte TurbidityPdNumLow
        {
            get => turbidityPdNumLow;
            set
            {
                if (turbidityPdNumLow == value)
                {
                    return;
                }

                turbidityPdNumLow = value;
                RaisePropertyChanged(nameof(TurbidityPdNumLow));
            }
        }

        #endregion

        #region TurbidityLedCurrentLow
        /// <summary>
        /// ushort limits the value to 0 through 65535, and the setter accepts anything within that
        /// range.
        /// </summary>
        private ushort turbidityLedCurrentLow;

        public ushort TurbidityLedCurrentLow
        {
            get => turbidityLedCurrentLow;
            set
            {
                if (turbidityLedCurrentLow == value)
                {
                    return;
                }

                turbidityLedCurrentLow = value;
                RaisePropertyChanged(nameof(TurbidityLedCurrentLow));
            }
        }

        #endregion

        #region TurbidityLedNumHigh
        /// <summary>
        /// High-range counterpart of TurbidityLedNumLow, with the same 0 to 255 byte range.
        /// </summary>
        private byte turbidityLedNumHigh;

        public byte TurbidityLedNumHigh
        {
            get => turbidityLedNumHigh;
            set
            {
                if (turbidityLedNumHigh == value)
                {
                    return;
                }

                turbidityLedNumHigh = value;
                RaisePropertyChanged(nameof(TurbidityLedNumHigh));
            }
        }

        #endregion

        #region TurbidityPdNumHigh
        /// <summary>
        /// High-range counterpart of TurbidityPdNumLow, also a byte.
        /// </summary>
        private byte turbidityPdNumHigh;

        public byte TurbidityPdNumHigh
        {
            get => turbidityPdNumHigh;
            set
            {
                if (turbidityPdNumHigh == value)
                {
                    return;
                }

                turbidityPdNumHigh = value;
                RaisePropertyChanged(nameof(TurbidityPdNumHigh));
            }
        }

        #endregion

        #region TurbidityLedCurrentHigh
        /// <summary>
        /// High-range counterpart of TurbidityLedCurrentLow, a ushort from 0 to 65535.
        /// </summary>
        private ushort turbidityLedCurrentHigh;

        public ushort TurbidityLedCurrentHigh
        {
            get => turbidityLedCurrentHigh;
            set
            {
                if (turbidityLedCurrentHigh == value)
                {
                    return;
                }

                turbidityLedCurrentHigh = value;
                RaisePropertyChanged(nameof(TurbidityLedCurrentHigh));
            }
        }

        #endregion

        #region TurbidityCalLimitLow
        /// <summary>
        /// ushort limit for the low range; no relation to TurbidityCalLimitHigh is enforced when it
        /// is set.
        /// </summary>
        private ushort turbidityCalLimitLow;

        public ushort TurbidityCalLimitLow
        {
            get => turbidityCalLimitLow;
            set
            {
                if (turbidityCalLimitLow == value)
                {
                    return;
                }

                turbidityCalLimitLow = value;
                RaisePropertyChanged(nameof(TurbidityCalLimitLow));
            }
        }

        #endregion

        #region TurbidityCalLimitHigh
        /// <summary>
        /// ushort limit for the high range, stored independently of TurbidityCalLimitLow.
        /// </summary>
        private ushort turbidityCalLimitHigh;

        public ushort TurbidityCalLimitHigh
        {
            get => turbidityCalLimitHigh;
            set
            {
                if (turbidityCalLimitHigh == value)
                {
                    return;
                }

                turbidityCalLimitHigh = value;
                RaisePropertyChanged(nameof(TurbidityCalLimitHigh));
            }
        }

        #endregion

        #region TurbidityAutoMinLow
        /// <summary>
        /// Lower automatic bound for the low range; the setter does not check it against
        /// TurbidityAutoMaxLow, so min 500 with max 100 is kept as given.
        /// </summary>
        private ushort turbidityAutoMinLow;

        public ushort TurbidityAutoMinLow
        {
            get => turbidityAutoMinLow;
            set
            {
                if (turbidityAutoMinLow == value)
                {
                    return;
                }

                turbidityAutoMinLow = value;
                RaisePropertyChanged(nameof(TurbidityAutoMinLow));
            }
        }

        #endregion

        #region TurbidityAutoMaxLow
        /// <summary>
        /// Upper automatic bound for the low range, a ushort from 0 to 65535 with no ordering
        /// check.
        /// </summary>
        private ushort turbidityAutoMaxLow;

        public ushort TurbidityAutoMaxLow
        {
            get => turbidityAutoMaxLow;
            set
            {
                if (turbidityAutoMaxLow == value)
                {
                    return;
                }

                turbidityAutoMaxLow = value;
                RaisePropertyChanged(nameof(TurbidityAutoMaxLow));
            }
        }

        #endregion

        #region TurbidityAutoMinHigh
        /// <summary>
        /// Lower automatic bound for the high range, separate from the low-range pair above.
        /// </summary>
        private ushort turbidityAutoMinHigh;

        public ushort TurbidityAutoMinHigh
        {
            get => turbidityAutoMinHigh;
            set
            {
                if (turbidityAutoMinHigh == value)
                {
                    return;
                }

                turbidityAutoMinHigh = value;
                RaisePropertyChanged(nameof(TurbidityAutoMinHigh));
            }
        }

        #endregion

        #region TurbidityAutoMaxHigh
        /// <summary>
        /// Upper automatic bound for the high range; like the other auto limits it is only compared
        /// for equality with the previous value.
        /// </summary>
        private ushort turbidityAutoMaxHigh;

        public ushort TurbidityAutoMaxHigh
        {
            get => turbidityAutoMaxHigh;
            set
            {
                if (turbidityAutoMaxHigh == value)
                {
                    return;
                }

                turbidityAutoMaxHigh = value;
                RaisePropertyChanged(nameof(TurbidityAutoMaxHigh));
            }
        }
        #endregion

        #region TurbidityDiLow
        /// <summary>
        /// ushort value for the low range, exact-compared, so re-assigning the same number raises
        /// nothing.
        /// </summary>
        private ushort turbidityDiLow;

        public ushort TurbidityDiLow
        {
            get => turbidityDiLow;
            set
            {
                if (turbidityDiLow == value)
                {
                    return;
                }

                turbidityDiLow = value;
                RaisePropertyChanged(nameof(TurbidityDiLow));
            }
        }

        #endregion

        #region TurbidityDiHigh
        /// <summary>
        /// High-range counterpart of TurbidityDiLow, with the same 0 to 65535 range.
        /// </summary>
        private ushort turbidityDiHigh;

        public ushort TurbidityDiHigh
        {
            get => turbidityDiHigh;
            set
            {
                if (turbidityDiHigh == value)
                {
                    return;
                }

                turbidityDiHigh = value;
                RaisePropertyChanged(nameof(TurbidityDiHigh));
            }
        }

        #endregion

        #region TurbidityMeasureCommand

        /// <summary>
        /// Slot for TurbidityMeasureCommand; it is null until something assigns it, and assigning
        /// null again causes no notification.
        /// </summary>
        private ReactiveCommand turbidityMeasureCommand;

        public ReactiveCommand TurbidityMeasureCommand
        {
            get => turbidityMeasureCommand;
            set
            {
                if (Equals(turbidityMeasureCommand, value))
                {
                    return;
                }

                turbidityMeasureCommand = value;
                RaisePropertyChanged(nameof(TurbidityMeasureCommand));
            }
        }

        #endregion

        #region TurbidityCalZeroCommand

        private ReactiveCommand turbidityZeroSetCommand;

        public ReactiveCommand TurbidityCalZeroCommand
        {
            get => turbidityZeroSetCommand;
            set
            {
                if (Equals(turbidityZeroSetCommand, value))
                {
                    return;
                }

                turbidityZeroSetCommand = value;
                RaisePropertyChanged(nameof(TurbidityCalZeroCommand));
            }
        }
        #endregion

        #region TurbiditySetCalLowSolutionCommand

        /// <summary>
        /// Backs TurbiditySetCalLowSolutionCommand, the Set variant, which is independent of
        /// TurbidityCalLowSolutionCommand.
        /// </summary>
        private ReactiveCommand turbiditySetCalSLowCommand;

        public ReactiveCommand TurbiditySetCalLowSolutionCommand
        {
            get => turbiditySetCalSLowCommand;
            set
            {
                if (Equals(turbiditySetCalSLowCommand, value))
                {
                    return;
                }

                turbiditySetCalSLowCommand = value;
                RaisePropertyChanged(nameof(TurbiditySetCalLowSolutionCommand));
            }
        }
        #endregion

        #region TurbidityCalLowSolutionCommand

        /// <summary>
        /// Backs TurbidityCalLowSolutionCommand; changing it announces only this property name.
        /// </summary>
        private ReactiveCommand turbidityCalLowCommand;

        public ReactiveCommand TurbidityCalLowSolutionCommand
        {
            get => turbidityCalLowCommand;
            set
            {
                if (Equals(turbidityCalLowCommand, value))
                {
                    return;
                }

                turbidityCalLowCommand = value;
                RaisePropertyChanged(nameof(TurbidityCalLowSolutionCommand));
            }
        }

        #endregion

        #region TurbiditySetCalHighSolutionCommand

        /// <summary>
        /// Backs TurbiditySetCalHighSolutionCommand, the Set variant for the high solution.
        /// </summary>
        private ReactiveCommand turbiditySetCalHighCommand;

        public ReactiveCommand TurbiditySetCalHighSolutionCommand
        {
            get => turbiditySetCalHighCommand;
            set
            {
                if (Equals(turbiditySetCalHighCommand, value))
                {
                    return;
                }

                turbiditySetCalHighCommand = value;
                RaisePropertyChanged(nameof(TurbiditySetCalHighSolutionCommand));
            }
        }

        #endregion

        #region TurbidityCalHighSolutionCommand

        /// <summary>
        /// Backs TurbidityCalHighSolutionCommand; unlike the Flcn group, the Turbidity group here
        /// has only low and high solution slots, with no mid.
        /// </summary>
        private ReactiveCommand turbidityCalHighCommand;

        public ReactiveCommand TurbidityCalHighSolutionCommand
        {
            get => turbidityCalHighCommand;
            set
            {
                if (Equals(turbidityCalHighCommand, value))
                {
                    return;
                }

                turbidityCalHighCommand = value;
                RaisePropertyChanged(nameof(TurbidityCalHighSolutionCommand));
            }
        }

        #endregion
        #region TurbidityCalSolutionLow
        /// <summary>
        /// Low solution value as float; NaN always re-notifies, while 0 and -0 count as equal.
        /// </summary>
        private float turbidityCalSolutionLow;

        public float TurbidityCalSolutionLow
        {
            get => turbidityCalSolutionLow;
            set
            {
                if (turbidityCalSolutionLow == value)
                {
                    return;
                }

                turbidityCalSolutionLow = value;
                RaisePropertyChanged(nameof(TurbidityCalSolutionLow));
            }
        }
        #endregion

        #region TurbidityCalSolutionHigh
        /// <summary>
        /// High solution value; no check ties it to TurbidityCalSolutionLow, so high below low is
        /// stored as given.
        /// </summary>
        private float turbidityCalSolutionHigh;

        public float TurbidityCalSolutionHigh
        {
            get => turbidityCalSolutionHigh;
            set
            {
                if (turbidityCalSolutionHigh == value)
                {
                    return;
                }

                turbidityCalSolutionHigh = value;
                RaisePropertyChanged(nameof(TurbidityCalSolutionHigh));
            }
        }

        #endregion


        /// <summary>
        /// Exposes a Visibility value directly, so a view can bind element visibility to it without
        /// a converter.
        /// </summary>
        public Visibility IsNewTurb
        {
            get => _isNewTurb;
            set
            {
                // Visibility is an enum, so the comparison is exact: setting Collapsed while
                // Collapsed is stored returns without a notification.
                if (_isNewTurb == value)
                {
                    return;
                }

                _isNewTurb = value;
                RaisePropertyChanged(nameof(IsNewTurb));
            }
        }


        /// <summary>
        /// Independent of IsNewTurb: nothing in these two setters keeps them opposite, so both can
        /// be Visible at once unless the assigning code prevents it.
        /// </summary>
        public Visibility IsOldTurb
        {
            get => _isOldTurb;
            set
            {
                if (_isOldTurb == value)
                {
                    return;
                }

                _isOldTurb = value;
                RaisePropertyChanged(nameof(IsOldTurb));
            }
        }

        #region NewTurbAutoCurrentCommand

        /// <summary>
        /// Slot for NewTurbAutoCurrentCommand, kept apart from TurbidityAutoCurrentCommand so each
        /// can be bound separately.
        /// </summary>
        private ReactiveCommand newTurbAutoCurrentCommand;

        public ReactiveCommand NewTurbAutoCurrentCommand
        {
            get => newTurbAutoCurrentCommand;
            set
            {
                if (Equals(newTurbAutoCurrentCommand, value))
                {
                    return;
                }

                newTurbAutoCurrentCommand = value;
                RaisePropertyChanged(nameof(NewTurbAutoCurrentCommand));
            }
        }

        #endregion

        #region NewTurbReadAdCommand

        /// <summary>
        /// Slot for NewTurbReadAdCommand, separate from TurbidityReadAdCommand; each setter raises
        /// only its own name.
        /// </summary>
        private ReactiveCommand newTurbReadAdCommand;

        public ReactiveCommand NewTurbReadAdCommand
        {
            get => newTurbReadAdCommand;
            set
            {
                if (Equals(newTurbReadAdCommand, value))
                {
                    return;
                }

                newTurbReadAdCommand = value;
                RaisePropertyChanged(nameof(NewTurbReadAdCommand));
            }
        }

        #endregion

        #region EPATurbSlopeLow
        /// <summary>
        /// Low-range slope of the EPATurb group, stored apart from the Turbidity and ISOTurb
        /// slopes, so writing one group never changes another.
        /// </summary>
        private float ePATurbSlopeLow;

        public float EPATurbSlopeLow
        {
            get => ePATurbSlopeLow;
            set
            {
                if (ePATurbSlopeLow == value)
                {
                    return;
                }

                ePATurbSlopeLow = value;
                RaisePropertyChanged(nameof(EPATurbSlopeLow));
            }
        }
        #endregion

        #region EPATurbOffsetLow
        /// <summary>
        /// Low-range offset, paired with EPATurbSlopeLow under the same float equality rules.
        /// </summary>
        private float ePATurbOffsetLow;

        public float EPATurbOffsetLow
        {
            get => ePATurbOffsetLow;
            set
            {
                if (ePATurbOffsetLow == value)
                {
                    return;
                }

                ePATurbOffsetLow = value;
                RaisePropertyChanged(nameof(EPATurbOffsetLow));
            }
        }
        #endregion

        #region EPATurbSlopeHigh
        /// <summary>
        /// High-range slope of the EPATurb group.
        /// </summary>
        private float ePATurbSlopeHigh;

        public float EPATurbSlopeHigh
        {
            get => ePATurbSlopeHigh;
            set
            {
                if (ePATurbSlopeHigh == value)
                {
                    return;
                }

                ePATurbSlopeHigh = value;
                RaisePropertyChanged(nameof(EPATurbSlopeHigh));
            }
        }
        #endregion

        #region EPATurbOffsetHigh

        /// <summary>
        /// High-range offset, paired with EPATurbSlopeHigh; NaN re-notifies on each assignment.
        /// </summary>
        private float ePATurbOffsetHigh;

        public float EPATurbOffsetHigh
        {
            get => ePATurbOffsetHigh;
            set
            {
                if (ePATurbOffsetHigh == value)
                {
                    return;
                }

                ePATurbOffsetHigh = value;
                RaisePropertyChanged(nameof(EPATurbOffsetHigh));
            }
        }
        #endregion

        #region EPATurbMin
        /// <summary>
        /// Lower bound of the EPATurb pair; it is not compared with EPATurbMax.
        /// </summary>
        private float ePATurbMin;

        public float EPATurbMin
        {
            get => ePATurbMin;
            set
            {
                if (ePATurbMin == value)
                {
                    return;
                }

                ePATurbMin = value;
                RaisePropertyChanged(nameof(EPATurbMin));
            }
        }
        #endregion

        #region EPATurbMax
        /// <summary>
        /// Upper bound of the EPATurb pair, accepted as any float.
        /// </summary>
        private float ePATurbMax;

        public float EPATurbMax
        {
            get => ePATurbMax;
            set
            {
                if (ePATurbMax == value)
                {
                    return;
                }

                ePATurbMax = value;
                RaisePropertyChanged(nameof(EPATurbMax));
            }
        }
        #endregion

        #region EPATurbChangeLimit
        /// <summary>
        /// Float limit with no sign check, so negative values are stored as given.
        /// </summary>
        private float ePATurbChangeLimit;

        public float EPATurbChangeLimit
        {
            get => ePATurbChangeLimit;
            set
            {
                if (ePATurbChangeLimit == value)
                {
                    return;
                }

                ePATurbChangeLimit = value;
                RaisePropertyChanged(nameof(EPATurbChangeLimit));
            }
        }
        #endregion

        #region EPATurbLedNum
        /// <summary>
        /// Single byte count from 0 to 255; unlike the Turbidity group, this one is not split into
        /// low and high values.
        /// </summary>
        private byte ePATurbLedNum;

        public byte EPATurbLedNum
        {
            get => ePATurbLedNum;
            set
            {
                if (ePATurbLedNum == value)
                {
                    return;
                }

                ePATurbLedNum = value;
                RaisePropertyChanged(nameof(EPATurbLedNum));
            }
        }
        #endregion

        #region EPATurbPDCh
        /// <summary>
        /// byte channel value, 0 through 255, a single setting rather than a low and high pair.
        /// </summary>
        private byte ePATurbPDCh;

        public byte EPATurbPDCh
        {
            get => ePATurbPDCh;
            set
            {
                if (ePATurbPDCh == value)
                {
                    return;
                }

                ePATurbPDCh = value;
                RaisePropertyChanged(nameof(EPATurbPDCh));
            }
        }
        #endregion

        #region EPATurbLedCurLow
        /// <summary>
        /// Low-range ushort current, paired with EPATurbLedCurHigh; the two are not ordered by the
        /// setters.
        /// </summary>
        private ushort ePATurbLedCurLow;

        public ushort EPATurbLedCurLow
        {
            get => ePATurbLedCurLow;
            set
            {
                if (ePATurbLedCurLow == value)
                {
                    return;
                }

                ePATurbLedCurLow = value;
                RaisePropertyChanged(nameof(EPATurbLedCurLow));
            }
        }
        #endregion

        #region EPATurbLedCurHigh
        /// <summary>
        /// High-range ushort current, stored independently of EPATurbLedCurLow.
        /// </summary>
        private ushort ePATurbLedCurHigh;

        public ushort EPATurbLedCurHigh
        {
            get => ePATurbLedCurHigh;
            set
            {
                if (ePATurbLedCurHigh == value)
                {
                    return;
                }

                ePATurbLedCurHigh = value;
                RaisePropertyChanged(nameof(EPATurbLedCurHigh));
            }
        }
        #endregion

        #region EPATurbAutoMinLow
        /// <summary>
        /// Lower automatic bound for the low range, ushort from 0 to 65535.
        /// </summary>
        private ushort ePATurbAutoMinLow;

        public ushort EPATurbAutoMinLow
        {
            get => ePATurbAutoMinLow;
            set
            {
                if (ePATurbAutoMinLow == value)
                {
                    return;
                }

                ePATurbAutoMinLow = value;
                RaisePropertyChanged(nameof(EPATurbAutoMinLow));
            }
        }
        #endregion

        #region EPATurbAutoMaxLow
        /// <summary>
        /// Upper automatic bound for the low range; no check against EPATurbAutoMinLow.
        /// </summary>
        private ushort ePATurbAutoMaxLow;

        public ushort EPATurbAutoMaxLow
        {
            get => ePATurbAutoMaxLow;
            set
            {
                if (ePATurbAutoMaxLow == value)
                {
                    return;
                }

                ePATurbAutoMaxLow = value;
                RaisePropertyChanged(nameof(EPATurbAutoMaxLow));
            }
        }
        #endregion

        #region EPATurbAutoMinHigh
        /// <summary>
        /// Lower automatic bound for the high range.
        /// </summary>
        private ushort ePATurbAutoMinHigh;

        public ushort EPATurbAutoMinHigh
        {
            get => ePATurbAutoMinHigh;
            set
            {
                if (ePATurbAutoMinHigh == value)
                {
                    return;
                }

                ePATurbAutoMinHigh = value;
                RaisePropertyChanged(nameof(EPATurbAutoMinHigh));
            }
        }
        #endregion

        #region EPATurbAutoMaxHigh
        /// <summary>
        /// Upper automatic bound for the high range; like the others, it is only compared with its
        /// own previous value.
        /// </summary>
        private ushort ePATurbAutoMaxHigh;

        public ushort EPATurbAutoMaxHigh
        {
            get => ePATurbAutoMaxHigh;
            set
            {
                if (ePATurbAutoMaxHigh == value)
                {
                    return;
                }

                ePATurbAutoMaxHigh = value;
                RaisePropertyChanged(nameof(EPATurbAutoMaxHigh));
            }
        }
        #endregion

        #region EPATurbCalLimitLow
        /// <summary>
        /// ushort limit for the low range of the EPATurb group.
        /// </summary>
        private ushort ePATurbCalLimitLow;

        public ushort EPATurbCalLimitLow
        {
            get => ePATurbCalLimitLow;
            set
            {
                if (ePATurbCalLimitLow == value)
                {
                    return;
                }

                ePATurbCalLimitLow = value;
                RaisePropertyChanged(nameof(EPATurbCalLimitLow));
            }
        }
        #endregion

        #region EPATurbCalLimitHigh
        /// <summary>
        /// ushort limit for the high range, independent of EPATurbCalLimitLow.
        /// </summary>
        private ushort ePATurbCalLimitHigh;

        public ushort EPATurbCalLimitHigh
        {
            get => ePATurbCalLimitHigh;
            set
            {
                if (ePATurbCalLimitHigh == value)
                {
                    return;
                }

                ePATurbCalLimitHigh = value;
                RaisePropertyChanged(nameof(EPATurbCalLimitHigh));
            }
        }
        #endregion

        #region EPADarkADLow
        /// <summary>
        /// Low-range AD value held as ushort, so a reading from 0 to 65535 can be displayed without
        /// conversion.
        /// </summary>
        private ushort ePADarkADLow;

        public ushort EPADarkADLow
        {
            get => ePADarkADLow;
            set
            {
                if (ePADarkADLow == value)
                {
                    return;
                }

                ePADarkADLow = value;
                RaisePropertyChanged(nameof(EPADarkADLow));
            }
        }
        #endregion

        #region EPADarkADHigh
        /// <summary>
        /// High-range counterpart of EPADarkADLow.
        /// </summary>
        private ushort ePADarkADHigh;

        public ushort EPADarkADHigh
        {
            get => ePADarkADHigh;
            set
            {
                if (ePADarkADHigh == value)
                {
                    return;
                }

                ePADarkADHigh = value;
                RaisePropertyChanged(nameof(EPADarkADHigh));
            }
        }
        #endregion

        #region EPATurbDiAD
        /// <summary>
        /// Single ushort AD value, not split by range.
        /// </summary>
        private ushort ePATurbDiAD;

        public ushort EPATurbDiAD
        {
            get => ePATurbDiAD;
            set
            {
                if (ePATurbDiAD == value)
                {
                    return;
                }

                ePATurbDiAD = value;
                RaisePropertyChanged(nameof(EPATurbDiAD));
            }
        }
        #endregion

        #region EPATurbSolution1ADLow
        /// <summary>
        /// ushort AD value for solution 1 at the low range.
        /// </summary>
        private ushort ePATurbSolution1ADLow;

        public ushort EPATurbSolution1ADLow
        {
            get => ePATurbSolution1ADLow;
            set
            {
                if (ePATurbSolution1ADLow == value)
                {
                    return;
                }

                ePATurbSolution1ADLow = value;
                RaisePropertyChanged(nameof(EPATurbSolution1ADLow));
            }
        }
        #endregion

        #region EPATurbSolution1ADHigh
        /// <summary>
        /// ushort AD value for solution 1 at the high range, stored apart from the low-range one.
        /// </summary>
        private ushort ePATurbSolution1ADHigh;

        public ushort EPATurbSolution1ADHigh
        {
            get => ePATurbSolution1ADHigh;
            set
            {
                if (ePATurbSolution1ADHigh == value)
                {
                    return;
                }

                ePATurbSolution1ADHigh = value;
                RaisePropertyChanged(nameof(EPATurbSolution1ADHigh));
            }
        }
        #endregion

        #region EPATurbSolution2ADHigh
        /// <summary>
        /// ushort AD value for solution 2 at the high range, following the same exact-equality
        /// setter.
        /// </summary>
        private ushort ePATurbSolution2ADHigh;

        public ushort EPATurbSolution2ADHigh
        {
            get => ePATurbSolution2ADHigh;
            set
            {
                if (ePATurbSolution2ADHigh == value)
                {
                    return;
                }

                ePATurbSolution2ADHigh = value;
                RaisePropertyChanged(nameof(EPATurbSolution2ADHigh));
            }
        }

        #endregion
        #region EPATurbReadCommand

        /// <summary>
        /// Slot for EPATurbReadCommand, distinct from TurbidityReadCommand, so the two groups can
        /// be read through separate bindings.
        /// </summary>
        private ReactiveCommand ePATurbReadCommand;

        public ReactiveCommand EPATurbReadCommand
        {
            get => ePATurbReadCommand;
            set
            {
                if (Equals(ePATurbReadCommand, value))
                {
                    return;
                }

                ePATurbReadCommand = value;
                RaisePropertyChanged(nameof(EPATurbReadCommand));
            }
        }

        #endregion

        #region EPATurbWriteCommand

        /// <summary>
        /// Slot for EPATurbWriteCommand, separate from TurbidityWriteCommand and replaced without
        /// affecting it.
        /// </summary>
        private ReactiveCommand ePATurbWriteCommand;

        public ReactiveCommand EPATurbWriteCommand
        {
            get => ePATurbWriteCommand;
            set
            {
                if (Equals(ePATurbWriteCommand, value))
                {
                    return;
                }

                ePATurbWriteCommand = value;
                RaisePropertyChanged(nameof(EPATurbWriteCommand));
            }
        }

        #endregion

        /// <summary>
        /// Low-range slope for the ISOTurb group; these members sit outside regions but follow the
        /// same compare, store and notify pattern.
        /// </summary>
        private float iSOTurbSlopeLow;

        public float ISOTurbSlopeLow
        {
            get => iSOTurbSlopeLow;
            set
            {
                if (iSOTurbSlopeLow == value)
                {
                    return;
                }

                iSOTurbSlopeLow = value;
                RaisePropertyChanged(nameof(ISOTurbSlopeLow));
            }
        }

        /// <summary>
        /// Low-range offset, paired with ISOTurbSlopeLow; any float is accepted.
        /// </summary>
        private float iSOTurbOffsetLow;

        public float ISOTurbOffsetLow
        {
            get => iSOTurbOffsetLow;
            set
            {
                if (iSOTurbOffsetLow == value)
                {
                    return;
                }

                iSOTurbOffsetLow = value;
                RaisePropertyChanged(nameof(ISOTurbOffsetLow));
            }
        }

        /// <summary>
        /// High-range slope of the ISOTurb group.
        /// </summary>
        private float iSOTurbSlopeHigh;

        public float ISOTurbSlopeHigh
        {
            get => iSOTurbSlopeHigh;
            set
            {
                if (iSOTurbSlopeHigh == value)
                {
                    return;
                }

                iSOTurbSlopeHigh = value;
                RaisePropertyChanged(nameof(ISOTurbSlopeHigh));
            }
        }

        /// <summary>
        /// High-range offset, paired with ISOTurbSlopeHigh.
        /// </summary>
        private float iSOTurbOffsetHigh;

        public float ISOTurbOffsetHigh
        {
            get => iSOTurbOffsetHigh;
            set
            {
                if (iSOTurbOffsetHigh == value)
                {
                    return;
                }

                iSOTurbOffsetHigh = value;
                RaisePropertyChanged(nameof(ISOTurbOffsetHigh));
            }
        }

        /// <summary>
        /// Lower bound of the ISOTurb pair; it is not checked against ISOTurbMax.
        /// </summary>
        private float iSOTurbMin;

        public float ISOTurbMin
        {
            get => iSOTurbMin;
            set
            {
                if (iSOTurbMin == value)
                {
                    return;
                }

                iSOTurbMin = value;
                RaisePropertyChanged(nameof(ISOTurbMin));
            }
        }

        /// <summary>
        /// Upper bound of the ISOTurb pair; assigning 5 when 5 is stored returns early, while NaN
        /// notifies each time.
        /// </summary>
        private float iSOTurbMax;

        public float ISOTurbMax
        {
            get => iSOTurbMax;
            set
            {
                if (iSOTurbMax == value)
                {
                    return;
                }

                iSOTurbMax = value;
                RaisePropertyChanged(nameof(ISOTurbMax));
            }
        }
    }
}
