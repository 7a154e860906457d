/*
 * Holds one temperature calibration in public fields; nothing here checks or derives them, and Rsv
 * starts as sixteen zero bytes.
 */
namespace torsaTix.Model
{
    /// <summary>SP700 temperature calibration.</summary>
    public class SP700TemperatureParameter
    {
        public ushort Unit;
        public float R0;
        public float RtdA;
        public float TempRx;
        public float TempK;
        public float TempB;
        public float Factor;
        public byte[] Rsv = new byte[16];
    }
}
