/*
 * Holds SP380P calibration as flat fields. The name is kept both as a string and as a 16-character
 * buffer. The fields also cover solution, factor and range, thresholds, LED currents, four d
 * values each paired with a DI value, four PGA settings and a calibration result code.
 */
namespace torsaTix.Model
{
    /// <summary>SP380P PTSA / polymer calibration.</summary>
    public class SP380P_PPPara
    {
        public string sName;
        public string CalInfo;
        public ushort Solution;
        public float f1;
        public float t1;
        public float t2;
        public float Factor;
        public float MinRange;
        public float MaxRange;
        public float ColorThreshold;
        public float TurbThreshold;
        public ushort S365SwitchGate;
        public ushort cT365;
        public ushort cS365;
        public ushort cS410;
        public ushort cS470;
        public ushort t365d;
        public ushort t365dDI;
        public ushort s365d;
        public ushort s365dDI;
        public ushort s410d;
        public ushort s410dDI;
        public ushort s470d;
        public ushort s470dDI;
        /// <summary>
        /// gainIndexV and originScmp both have eight elements, allocated when the object is
        /// created.
        /// </summary>
        public float[] gainIndexV = new float[8];
        public float[] originScmp = new float[8];
        public char[] Name = new char[16];
        public ushort T365PGA;
        public ushort S365PGA;
        public ushort S410PGA;
        public ushort S470PGA;
        public ushort CalibResult;
    }
}
