/*
 * Holds SP600/SP505 conductivity calibration: form, solutions, CondK and other factors, two
 * ending-point limits each with its own solution field, and four-element arrays.
 */
namespace torsaTix.Model
{
    /// <summary>SP600/SP505 conductivity calibration, with the enable bits (bit 0: TDS).</summary>
    public class SP600ConductivityParameter
    {
        public ushort Form;
        public uint CondSolution;
        public uint UserDefineCond;
        public float CondK;
        public float Intercept;
        public float PowFactor;
        public float TdsFactor;
        public float TempCp;
        public float Rmeasure;
        public float CondEndingPointLimit;
        public ushort CondEndingPointLimitSolution;
        public float CondEndingPointAbsLimit;
        public ushort CondEndingPointAbsLimitSolution;
        public float[] Rg = new float[4];
        public float[] SampleRX = new float[4];
        /// <summary>
        /// To test the TDS bit, check whether EnableBits &amp; 1 is non-zero.
        /// </summary>
        public ushort EnableBits;
        public ushort Rsv;
    }
}
