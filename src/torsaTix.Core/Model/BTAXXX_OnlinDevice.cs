/*
 * Plain fields with no logic; LS202 and CR200 are created with the object, so both exist whatever
 * the device is.
 */
namespace torsaTix.Model
{
    /// <summary>A device online behind a BTA-400: PN, SN, status, and its LS-202 and CR-200 values.</summary>
    public class BTAXXX_OnlinDevice
    {
        public uint PN;
        public uint SN;
        public ushort Status;
        public LS202Data LS202 = new LS202Data();
        public CR200Data CR200 = new CR200Data();

        /// <summary>
        /// Separate from the same-named nested classes in BTAX00_DEVICE; the fields overlap but the
        /// types do not convert.
        /// </summary>
        public class LS202Data
        {
            public ushort MeasureResult;
            public float SectionalArea;
            public float BucketMaxHeight;
            public float BucketMinHeight;
            public ushort BatteryVoltage;
            public ushort ErrorCode;
            public float Dst;
            public float Level;
            public float Volume;
            public float Dosage;
            public float Remain;
            public float Current;
            /// <summary>
            /// Current and DACCurrent are separate fields, a float and a ushort.
            /// </summary>
            public ushort DACCurrent;
        }

        public class CR200Data
        {
            public float General;
            public float Localized;
            public float Temperature;
            public ushort Battery;
            public ushort ErrorCode;
            public float Current;
            public ushort DACCurrent;
        }
    }
}
