/*
 * Colorimetry method measured with two LEDs, each with its own number and current, sharing one Dp
 * line, range, forms and flags; plain fields only.
 */
namespace torsaTix.Model
{
    /// <summary>SP910 colorimetry method measured with two LEDs.</summary>
    public class SP910Method_2LED
    {
        public ushort Id;
        public char[] Name = new char[8];
        public ushort LedNum1;
        public ushort LedCur1;
        public ushort LedNum2;
        public ushort LedCur2;
        public ushort[] TimeSec = new ushort[3];
        public float Dp0;
        public float Dp1;
        public float Dp2;
        public float Max;
        public char[] Form1 = new char[6];
        public char[] Form2 = new char[6];
        public char[] Form3 = new char[6];
        public float[] Factor = new float[3];
        public byte FormId;
        public byte UnitId;
        public byte DecNum;
        /// <summary>
        /// Stored as a raw byte; unlike SP910Method, this class has no helper that turns it into
        /// text.
        /// </summary>
        public byte Disable;
        public byte SubAddBits;
    }
}
