/*
 * Turbidity calibration split into three Range objects, each with its own line, S365 settings, two
 * calibration points and auto and change limits, plus fields common to all ranges.
 */
namespace torsaTix.Model
{
    /// <summary>SP710P turbidity: low, mid and high range and the shared S365 channel settings.</summary>
    public class SP710P_TurbPara
    {
        /// <summary>Calibration of one turbidity range.</summary>
        public class Range
        {
            public float Slope;
            public float Intercept;
            public ushort cS365;
            public ushort S365PGA;
            public float s365dDI;
            public float CalSo1;
            public float CalSo2;
            public ushort CalAD1;
            public ushort CalAD2;
            public ushort AutoMin;
            public ushort AutoMax;
            public ushort ChangeLimit;
        }

        /// <summary>
        /// Each range is allocated here, so Low, Mid and High are non-null on a new instance and
        /// share no state.
        /// </summary>
        public Range Low = new Range();
        public Range Mid = new Range();
        public Range High = new Range();
        public float MinValue;
        public float MaxValue;
        public float[] originScmp = new float[8];
        public float[] gainIndexV = new float[8];
        public float s365dOff;
        public ushort cT365;
        public ushort T365PGA;
    }
}
