/*
 * Holds SP395 NDSA calibration. A four-word reserved array comes first, then four MaxMin
 * auto-current windows, three floats, four currents and four DI values. The MaxMin fields are
 * value types, so they need no allocation.
 */
namespace torsaTix.Model
{
    /// <summary>SP395 NDSA calibration with its auto-current windows.</summary>
    public class SP395Ndsa
    {
        public ushort[] rsv = new ushort[4];
        public MaxMin autoT365;
        public MaxMin autoS365;
        public MaxMin autoT420;
        public MaxMin autoS420;
        public float f1;
        public float t1;
        public float t2;
        public ushort cT365;
        public ushort cS365;
        public ushort cT420;
        public ushort cS420;
        public ushort t365Di;
        public ushort s365Di;
        public ushort t420Di;
        public ushort s420Di;
    }
}
