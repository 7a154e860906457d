namespace torsaTix.Model
{
    /// <summary>SP600 conductivity cell resistances (Rs, Rp) and voltage compensation factors of the four ranges.</summary>
    public class SP600ConductivityParameter2
    {
        public float[] Rs = new float[4];
        public float[] Rp = new float[4];
        public float[] VolCompFactor = new float[4];
    }
}
