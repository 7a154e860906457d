/*
 * Holds one SP700 colorimetry method: the name as both the SName string and the 16-character Name
 * buffer, zero and sample readings, slope and intercept with their defaults, and three time
 * values.
 */
namespace torsaTix.Model
{
    /// <summary>SP700 colorimetry method.</summary>
    public class SP700ColorParameter
    {
        public ushort MethodId;
        public string SName;
        public ushort AdChannel;
        public ushort ZeroValue;
        public ushort SampleValue;
        public float Absb;
        public float Slope;
        public float Intercept;
        public float DefSlope;
        public float DefIntercept;
        public float Max;
        public ushort[] Time = new ushort[3];
        public char[] Name = new char[16];
        public ushort UnitId;
    }
}
