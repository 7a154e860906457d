/*
 * Holds one SP200 colorimetry method as public fields. Fixed-size arrays sit beside their string
 * forms: name is a 16-character buffer and sName is its string. There are four formula strings and
 * four coefficients.
 */
namespace torsaTix.Model
{
    /// <summary>One SP200 colorimetry method: formulas, LEDs and photodiodes, timing, zero/sample values, calibration.</summary>
    public class SP200ColorMethod
    {
        public ushort methodId;
        public char[] name = new char[16];
        public string sName;
        public ushort Form_Count;
        public ushort FormIndex;
        public string sForm1;
        public string sForm2;
        public string sForm3;
        public string sForm4;
        public float[] formcoefficient = new float[4];
        public ushort LedChannelCount;
        /// <summary>
        /// Six slots, the same length as PdCh, zeroPdValue, samplePdValue and absb.
        /// </summary>
        public ushort[] LedNum = new ushort[6];
        public ushort[] PdCh = new ushort[6];
        public ushort[] timeCount = new ushort[3];
        public ushort[] zeroPdValue = new ushort[6];
        public ushort[] samplePdValue = new ushort[6];
        public float max;
        public float slope;
        public float intercept;
        /// <summary>
        /// Default slope and intercept, kept beside the current pair.
        /// </summary>
        public float defSlope;
        public float defIntercept;
        public float[] absb = new float[6];
        public float currentabsb;
        public float sampleConcAbsbHigh;
        public float sampleConcAbsbLow;
        public float AbsbHigh;
        public float AbsbLow;
        public float absbresult;
        public ushort UnitIndex;
    }
}
