namespace torsaTix.Model
{
    /// <summary>SP910 fluorescein calibration, low and mid range.</summary>
    public class SP910FluoresceinParameter1
    {
        public string Name;
        public byte LedNum;
        public byte PdNum;
        public float Factor;
        public ushort Min;
        public ushort Max;
        public float SlopeLow;
        public float OffsetLow;
        public ushort S470DiLow;
        public ushort AutoMinLow;
        public ushort AutoMaxLow;
        public float SlopeMid;
        public float OffsetMid;
        public ushort S470DiMid;
    }
}
