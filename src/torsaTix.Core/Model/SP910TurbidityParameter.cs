/*
 * Turbidity calibration with a common range and change limit and two parallel blocks, Low and
 * High, each holding LED, photodiode, current, DI, line, auto limits and calibration limit.
 */
namespace torsaTix.Model
{
    /// <summary>SP910 turbidity calibration.</summary>
    public class SP910TurbidityParameter
    {
        public float Min;
        public float Max;
        public float ChangeLimit;
        /// <summary>
        /// Start of the Low block; its fields mirror the High block that starts at LedNumHigh.
        /// </summary>
        public byte LedNumLow;
        public byte PdNumLow;
        public ushort LedCurrentLow;
        public ushort DiLow;
        public float SlopeLow;
        public float OffsetLow;
        public ushort AutoMinLow;
        public ushort AutoMaxLow;
        public ushort CalLimitLow;
        public byte LedNumHigh;
        public byte PdNumHigh;
        public ushort LedCurrentHigh;
        public ushort DiHigh;
        public float SlopeHigh;
        public float OffsetHigh;
        public ushort AutoMinHigh;
        public ushort AutoMaxHigh;
        public ushort CalLimitHigh;
        /// <summary>
        /// Four reserved floats, zeroed on construction.
        /// </summary>
        public float[] Rsv = new float[4];
    }
}
