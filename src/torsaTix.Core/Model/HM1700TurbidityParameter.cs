/*
 * Holds an HM1700 turbidity calibration. Each three-element array has one entry per range, and
 * each range's auto-current minimum and maximum are separate fields. All arrays are allocated with
 * fixed lengths when the object is created.
 */
namespace torsaTix.Model
{
    /// <summary>HM1700 turbidity calibration (three ranges).</summary>
    public class HM1700TurbidityParameter
    {
        public float[] CalSolution = new float[3];
        public ushort[] ChangeLimit = new ushort[3];
        public float MaxValue;
        public float[] Offset = new float[3];
        public float[] Slope = new float[3];
        public ushort[] cS470 = new ushort[3];
        public ushort[] s470Di = new ushort[3];
        public ushort s470PGA;
        public ushort Rsv1;
        public ushort LowAutoCurrentMin;
        public ushort LowAutoCurrentMax;
        public ushort MidAutoCurrentMin;
        public ushort MidAutoCurrentMax;
        public ushort HighAutoCurrentMin;
        public ushort HighAutoCurrentMax;
        public ushort[] Rsv = new ushort[2];
    }
}
