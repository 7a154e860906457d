/*
 * Three-LED colorimetry method with one set of Dp values, change limit and calibration limit per
 * LED, suffixed _1 to _3 like the three LED numbers; plain fields with no logic.
 */
namespace torsaTix.Model
{
    /// <summary>SP910 special colorimetry method with three LEDs and a curve per LED.</summary>
    public class SP910Method3Led
    {
        public ushort Id;
        public char[] Name = new char[8];
        public ushort LedNum_1;
        public ushort LedNum_2;
        public ushort LedNum_3;
        public ushort[] TimeSec = new ushort[3];
        public float Dp0_1, Dp0_2, Dp0_3;
        public float Dp1_1, Dp1_2, Dp1_3;
        public float Dp2_1, Dp2_2, Dp2_3;
        public float ChangeLimit_1, ChangeLimit_2, ChangeLimit_3;
        public float CalLimit_1, CalLimit_2, CalLimit_3;
        public float Max;
        public char[] Form1 = new char[6];
        public char[] Form2 = new char[6];
        public char[] Form3 = new char[6];
        /// <summary>
        /// Three factors, allocated zeroed, so a new instance can be indexed 0 to 2.
        /// </summary>
        public float[] Factor = new float[3];
        public byte FormId;
        public byte UnitId;
        public byte DecNum;
    }
}
