namespace torsaTix.Model
{
    /// <summary>AD limits of one colorimetry LED for the auto current.</summary>
    public class SP910MinMax
    {
        public ushort Min;
        public ushort Max;
    }
}
