namespace torsaTix.Model
{
    /// <summary>SP200 slope and intercept of each method.</summary>
    public class SP200SlopeTable
    {
        public float[] Slope;
        public float[] Intercept;
    }
}
