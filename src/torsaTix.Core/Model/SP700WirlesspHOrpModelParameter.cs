/*
 * Plain field set for a wireless pH/ORP module, covering link, battery, timing, temperature sensor
 * and pH/ORP calibration values, with no logic.
 */
namespace torsaTix.Model
{
    /// <summary>Wireless pH/ORP module parameters.</summary>
    public class SP700WirlesspHOrpModelParameter
    {
        public ushort BTLEConfigFlag;
        public ushort BTLEWorkMode;
        public ushort BatteryVoltage;
        public ushort BatteryLowVoltage10;
        public ushort PowerOffTime;
        public uint RunTime;
        public uint TimeStamp;
        public float TempR0;
        public float TempRtda;
        public float TempRtdCurrent;
        /// <summary>
        /// The buffer voltages and the gain/intercept pairs below are stored independently; nothing
        /// here derives one from the other.
        /// </summary>
        public float pH4CalibVoltage;
        public float pH7CalibVoltage;
        public float pH10CalibVoltage;
        public float pHGainAcid;
        public float pHGainBase;
        public float pHInterceptAcid;
        public float pHInterceptBase;
        public float orpSlope;
        public float orpSolution;
    }
}
