/*
 * One polymer calibration as plain public fields; Name starts as sixteen null characters, Rsv as
 * four zeros, and everything else at zero.
 */
namespace torsaTix.Model
{
    /// <summary>SP710PP polymer calibration.</summary>
    public class SP710PPPolymerParameter
    {
        public char[] Name = new char[16];
        public float Ratio;
        public float Slope;
        public float Offset;
        public float Min;
        public float Max;
        public ushort Cs470;
        public ushort PGAIndex;
        public ushort Cals470DI;
        public ushort Cals470d;
        public ushort[] Rsv = new ushort[4];
    }
}
