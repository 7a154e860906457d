/*
 * Public-field holder for one PTSA calibration with no behaviour; it carries the SP700 PTSA values
 * in a different field order and without a name string.
 */
namespace torsaTix.Model
{
    /// <summary>SP710 PTSA calibration: the SP700 set with calibration result, S365 switch gate and solution ADs.</summary>
    public class SP710PtsaParameter
    {
        public float f1;
        public float t1;
        public float t2;
        public float Ratio;
        public float MinRange;
        public float MaxRange;
        public float ColorThreshold;
        public float TurbThreshold;
        public ushort Solution;
        public ushort cT365;
        public ushort cS365;
        public ushort cT420;
        public ushort cS420;
        public ushort t365Di;
        public ushort s365Di;
        public ushort t420Di;
        public ushort s420Di;
        /// <summary>
        /// Sixteen null characters are allocated per instance; no string form of the name is held
        /// here.
        /// </summary>
        public char[] Name = new char[16];
        public ushort CalResult;
        public ushort S365SwitchGate;
        public ushort t365d;
        public ushort s365d;
        public ushort t420d;
        public ushort s420d;
        public float s365dOff;
    }
}
