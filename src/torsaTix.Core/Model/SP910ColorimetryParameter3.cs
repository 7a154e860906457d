namespace torsaTix.Model
{
    /// <summary>SP910 colorimetry: the two-LED methods.</summary>
    public class SP910ColorimetryParameter3
    {
        public ushort Num;
        public SP910Method_2LED[] DColorMethod = new SP910Method_2LED[0];
    }
}
