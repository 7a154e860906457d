/*
 * Mid auto limits, the high-range line and the per-range change limits of a fluorescein
 * calibration, as plain public fields.
 */
namespace torsaTix.Model
{
    /// <summary>SP910 fluorescein calibration, high range and limits.</summary>
    public class SP910FluoresceinParameter2
    {
        public ushort AutoMinMid;
        public ushort AutoMaxMid;
        public float SlopeHigh;
        public float OffsetHigh;
        public ushort S470DiHigh;
        public ushort Cs470High;
        public ushort AutoMinHigh;
        public ushort AutoMaxHigh;
        public ushort ChangeLimitLow;
        public ushort ChangeLimitMid;
        public ushort ChangeLimitHigh;
        /// <summary>
        /// Thirteen reserved words, zeroed on construction.
        /// </summary>
        public ushort[] Rsv = new ushort[13];
    }
}
