/*
 * Holds SP700B fluorescein calibration in three-element arrays, one entry per range. Each range's
 * auto-current window is a pair of separate min and max fields rather than the MaxMin array that
 * SP360FlcnParameter uses.
 */
namespace torsaTix.Model
{
    /// <summary>SP700B fluorescein calibration (low, mid and high range).</summary>
    public class SP700BFluoresceinParameter
    {
        public float[] Slope = new float[3];
        public float[] Offset = new float[3];
        public ushort[] s470Di = new ushort[3];
        public ushort[] cS470 = new ushort[3];
        public ushort LowAutoCurrentMin;
        public ushort LowAutoCurrentMax;
        public ushort MidAutoCurrentMin;
        public ushort MidAutoCurrentMax;
        public ushort HighAutoCurrentMin;
        public ushort HighAutoCurrentMax;
        public ushort[] ChangeLimit = new ushort[3];
        public ushort[] Rsv = new ushort[2];
    }
}
