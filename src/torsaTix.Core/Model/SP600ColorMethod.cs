/*
 * Holds one SP600/SP505 colorimetry method: name and form as 16-character buffers, three time
 * values, zero and sample readings, and the current and default slope and intercept.
 */
namespace torsaTix.Model
{
    /// <summary>SP600/SP505 colorimetry method: name, chemical form, AD channel, times, calibration.</summary>
    public class SP600ColorMethod
    {
        public ushort MethodId;
        public char[] Name = new char[16];
        public char[] Form = new char[16];
        public ushort AdChannel;
        public ushort[] Time = new ushort[3];
        public ushort ZeroValue;
        public ushort SampleValue;
        public float Max;
        public float Slope;
        public float Intercept;
        public float DefSlope;
        public float DefIntercept;
        public float Absb;
        public ushort UnitId;
    }
}
