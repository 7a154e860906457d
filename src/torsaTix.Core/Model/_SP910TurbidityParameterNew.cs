/*
 * Turbidity calibration that uses one LED and photodiode for both ranges, with separate low and
 * high currents, lines, auto limits and calibration limits, plus dark, DI and solution ADs.
 */
namespace torsaTix.Model
{
    /// <summary>SP910 turbidity calibration of the new turbidity module (EPA or ISO).</summary>
    public class _SP910TurbidityParameterNew
    {
        public float SlopeLow;
        public float OffsetLow;
        public float SlopeHigh;
        public float OffsetHigh;
        public float Min;
        public float Max;
        public float ChangeLimit;
        public byte LedNum;
        public byte PdNum;
        public ushort LedCurrentLow;
        public ushort LedCurrentHigh;
        public ushort AutoMinLow;
        public ushort AutoMaxLow;
        public ushort AutoMinHigh;
        public ushort AutoMaxHigh;
        public ushort CalLimitLow;
        public ushort CalLimitHigh;
        /// <summary>
        /// Raw ADs: a dark AD per range, a DI AD and solution points, where only the high range
        /// holds a second solution AD.
        /// </summary>
        public ushort DarkLowAD;
        public ushort DarkHighAD;
        public ushort DiAD;
        public ushort Solution1ADLow;
        public ushort Solution1ADHigh;
        public ushort Solution2ADHigh;
        public ushort[] Rsv = new ushort[8];
    }
}
