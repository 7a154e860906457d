namespace torsaTix.Model
{
    /// <summary>SP200 colorimetry LEDs: number, photodiode, current, auto-current window and last dark/AD of each.</summary>
    public class SP200ColorimetryLedInfo
    {
        public const int LedCount = 7;

        /// <summary>One LED.</summary>
        public class Led
        {
            public ushort LedNum;
            public ushort PdCh;
            public ushort Current;
            public ushort AutoMin;
            public ushort AutoMax;
            public ushort pd_dark;
            public ushort pd_ad;
        }

        public Led[] LedInfos = new Led[LedCount];
    }
}
