/*
 * Plain fields that pair a product number with separate acid and base pH lines, ORP slope and
 * solution, and a pH7 voltage; there is no logic.
 */
namespace torsaTix.Model
{
    /// <summary>SP700 pH/ORP module: product number and pH/ORP calibration.</summary>
    public class SP700pHORPModelParameter
    {
        public uint ProductNumber;
        public float pHGainAcid;
        public float pHInterceptAcid;
        public float pHGainBase;
        public float pHInterceptBase;
        public float orpSlope;
        public float orpSolution;
        public float pH7Voltage;
    }
}
