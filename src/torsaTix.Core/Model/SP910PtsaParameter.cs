/*
 * PTSA calibration for four LED channels, T365, S365, T420 and S420, each with DI AD, LED and
 * photodiode numbers, current and auto-current limits, plus product, line and range values; public
 * fields with no logic.
 */
namespace torsaTix.Model
{
    /// <summary>SP910 PTSA calibration.</summary>
    public class SP910PtsaParameter
    {
        public string SProductName;
        public float ProductFactor;
        public float Slope;
        public float T1;
        public float T2;
        public float MinRange;
        public float MaxRange;
        public float ColorLimit;
        public float TurbLimit;
        public ushort T365Di;
        public ushort S365Di;
        public ushort T420Di;
        public ushort S420Di;
        /// <summary>
        /// LED and photodiode numbers are single bytes, while the DI values and currents are
        /// ushort.
        /// </summary>
        public byte T365LedNum;
        public byte S365LedNum;
        public byte T420LedNum;
        public byte S420LedNum;
        public byte T365LedPdNum;
        public byte S365LedPdNum;
        public byte T420LedPdNum;
        public byte S420LedPdNum;
        public ushort T365LedCurrent;
        public ushort S365LedCurrent;
        public ushort T420LedCurrent;
        public ushort S420LedCurrent;
        /// <summary>
        /// A min and a max per channel, in the same T365, S365, T420, S420 order as the fields
        /// above.
        /// </summary>
        public ushort T365AutoCurrentMin;
        public ushort T365AutoCurrentMax;
        public ushort S365AutoCurrentMin;
        public ushort S365AutoCurrentMax;
        public ushort T420AutoCurrentMin;
        public ushort T420AutoCurrentMax;
        public ushort S420AutoCurrentMin;
        public ushort S420AutoCurrentMax;
    }
}
