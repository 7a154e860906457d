namespace torsaTix.Model
{
    /// <summary>SP910 colorimetry: LED settings and the standard default methods.</summary>
    public class SP910ColorimetryParameter1
    {
        public ushort[] LedCurrent = new ushort[SP910ColorimetryLedInfo.LedNum];
        public byte[] LedToPdMap = new byte[SP910ColorimetryLedInfo.LedNum];
        public SP910MinMax[] LedAutoCurrent = new SP910MinMax[SP910ColorimetryLedInfo.LedNum];
        public SP910Method[] ColorMethod = new SP910Method[64];
    }
}
