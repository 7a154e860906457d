/*
 * Low and mid-range fluorescein calibration with LED, photodiode, factor and limits; the mid auto
 * limits and the high range are fields of SP910FluoresceinParameter2.
 */
namespace torsaTix.Model
{
    /// <summary>SP910 fluorescein calibration, low and mid range.</summary>
    public class SP910FluoresceinParameter1
    {
        /// <summary>
        /// Eight characters here, not the sixteen used by the other name arrays.
        /// </summary>
        public char[] Name = new char[8];
        public string SName;
        public byte LedNum;
        public byte PdNum;
        public float Factor;
        public float Min;
        public float Max;
        public float SlopeLow;
        public float OffsetLow;
        public ushort S470DiLow;
        public ushort Cs470Low;
        public ushort AutoMinLow;
        public ushort AutoMaxLow;
        public float SlopeMid;
        public float OffsetMid;
        public ushort S470DiMid;
        public ushort Cs470Mid;
    }
}
