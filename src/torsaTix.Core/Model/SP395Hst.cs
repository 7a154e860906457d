/*
 * Holds SP395 HST calibration as flat public fields: five floats, four DI values, avgNum, and the
 * four current values cT365 to cS420.
 */
namespace torsaTix.Model
{
    /// <summary>SP395 HST (TTA) calibration.</summary>
    public class SP395Hst
    {
        public float f1;
        public float t1;
        public float t2;
        public float p1;
        public float p2;
        public ushort t365Di;
        public ushort s365Di;
        public ushort t420Di;
        public ushort s420Di;
        public ushort avgNum;
        public ushort cT365;
        public ushort cS365;
        public ushort cT420;
        public ushort cS420;
    }
}
