/*
 * Plain data holder for one conductivity calibration; no method reads or checks these fields, so
 * ranges and units are kept by whatever fills them.
 */
namespace torsaTix.Model
{
    /// <summary>SP700 conductivity calibration.</summary>
    public class SP700ConductivityParameter
    {
        public ushort Form;
        public string SForm;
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
        /// <summary>
        /// Allocated with four zeroed slots, so a new instance can be indexed 0 to 3.
        /// </summary>
        public float[] Rg = new float[4];
        public float[] SampleRX = new float[4];
        public byte[] Rsv = new byte[4];
    }
}
