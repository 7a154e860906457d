namespace torsaTix.Model
{
    /// <summary>SP910 colorimetry: the added default methods.</summary>
    public class SP910ColorimetryParameter2
    {
        public ushort Num;
        public SP910Method[] ColorMethod = new SP910Method[0];
    }
}
