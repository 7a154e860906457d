namespace torsaTix.Model
{
    /// <summary>Current and photodiode of each colorimetry LED.</summary>
    public class SP910ColorimetryLedInfo
    {
        public const int LedNum = 11;

        public ushort[] LedCurrent = new ushort[LedNum];
        public byte[] LedToPdMap = new byte[LedNum];
    }
}
