/*
 * Holds the first SP380 PTSA calibration block: five floats, then nine ushort DI and current
 * values, then one reserved word.
 */
namespace torsaTix.Model
{
    /// <summary>SP380 PTSA calibration, first block (hardware before v1.5).</summary>
    public class SP380PtsaParametr
    {
        public float F1;
        public float T1;
        public float T2;
        public float P1;
        public float P2;
        public ushort T365Di;
        public ushort S365Di;
        public ushort T420Di;
        public ushort S420Di;
        public ushort FcDi;
        public ushort Ct365;
        public ushort Cs365;
        public ushort Ct420;
        public ushort Cs420;
        public ushort Rsv;
    }
}
