namespace torsaTix.Model
{
    /// <summary>LED of a curve: LED number, its photodiode and its current.</summary>
    public class SP910OIL_T_Led
    {
        public byte LedNum;
        public byte LedToPDNum;
        public ushort Current;
    }
}
