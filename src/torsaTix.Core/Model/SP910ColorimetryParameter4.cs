namespace torsaTix.Model
{
    /// <summary>SP910 colorimetry: the three-LED methods.</summary>
    public class SP910ColorimetryParameter4
    {
        public ushort Num;
        public SP910Method_3LED[] ColorTMethod = new SP910Method_3LED[0];
    }
}
