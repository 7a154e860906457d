/*
 * Calibration record with product and serial, pH 4, 7 and 10 buffer values and voltages, acid and
 * base lines, and ORP values.
 */
namespace torsaTix.Model
{
    /// <summary>pH/ORP calibration record.</summary>
    public class pHorpCalibPara
    {
        public uint PN;
        public string SN;
        public float pH4Value;
        public float pH4Voltage;
        public float pH7Value;
        public float pH7Voltage;
        public float pH10Value;
        public float pH10Voltage;
        /// <summary>
        /// Unlike the three buffers above, this value has no voltage field.
        /// </summary>
        public float pH918Value;
        public float pHAcidSlope;
        public float pHAcidIntercept;
        public float pHBaseSlope;
        public float pHBaseIntercept;
        public float OrpValue;
        public float OrpSlope;
        public float OrpSolution;
    }
}
