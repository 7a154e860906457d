/*
 * Fluorescein calibration kept as public fields; each per-range array holds three entries, index 0
 * to 2, allocated zeroed on construction.
 */
namespace torsaTix.Model
{
    /// <summary>SP710 fluorescein calibration (three ranges).</summary>
    public class SP710FluoresceinParameter
    {
        public string SName;
        public float Ratio;
        public float[] Slope = new float[3];
        public float[] Offset = new float[3];
        public ushort[] ChangeLimit = new ushort[3];
        public ushort[] cS470 = new ushort[3];
        public ushort[] s470Di = new ushort[3];
        /// <summary>
        /// The auto-current limits are separate scalar pairs for each range, not three-element
        /// arrays like the fields above.
        /// </summary>
        public ushort LowAutoCurrentMin;
        public ushort LowAutoCurrentMax;
        public ushort MidAutoCurrentMin;
        public ushort MidAutoCurrentMax;
        public ushort HighAutoCurrentMin;
        public ushort HighAutoCurrentMax;
        public char[] Name = new char[16];
        public ushort[] Rsv = new ushort[2];
    }
}
