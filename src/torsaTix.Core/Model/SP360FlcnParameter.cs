/*
 * Holds SP360 fluorescein calibration, with one entry per range in each three-element array.
 * AutoCurrentLimit holds MaxMin value pairs, so its entries exist without separate allocation.
 */
namespace torsaTix.Model
{
    /// <summary>SP360 fluorescein calibration, three ranges (low, mid, high).</summary>
    public class SP360FlcnParameter
    {
        public float[] slope = new float[3];
        public float[] intercept = new float[3];
        public ushort[] s470di = new ushort[3];
        public ushort[] cS470 = new ushort[3];
        public MaxMin[] AutoCurrentLimit = new MaxMin[3];
        public ushort[] ChangeLimit = new ushort[3];
        public ushort t365di;
        public ushort ct365;
        public ushort CalSolution;
    }
}
