/*
 * Holds SP380 fluorescein calibration in three-element arrays, one entry per range, with its own
 * CurrentLimit struct for the auto-current windows.
 */
namespace torsaTix.Model
{
    /// <summary>SP380 fluorescein calibration (low, mid, high range).</summary>
    public class SP380FluoresceinParameter
    {
        /// <summary>
        /// A struct, so the three entries of AutoCurrentLimit start as zero pairs rather than null.
        /// </summary>
        public struct CurrentLimit
        {
            public ushort Min;
            public ushort Max;
        }

        public ushort[] Current = new ushort[3];
        public float[] Slope = new float[3];
        public float[] Offset = new float[3];
        public ushort[] Di = new ushort[3];
        public CurrentLimit[] AutoCurrentLimit = new CurrentLimit[3];
        public ushort[] ChangeLimit = new ushort[3];
        public ushort[] Rsv = new ushort[5];
    }
}
