namespace torsaTix.Model
{
    /// <summary>The SP395 parameter block: HST, its solution and auto-current windows, NDSA, its solution, names.</summary>
    public class SP395Parameter
    {
        public SP395Hst Hst = new SP395Hst();
        public ushort HstCalSolution;
        public MaxMin HstAutoT365;
        public MaxMin HstAutoS365;
        public MaxMin HstAutoT420;
        public MaxMin HstAutoS420;
        public SP395Ndsa Ndsa = new SP395Ndsa();
        public ushort NdsaCalSolution;
        public SP395NameConfig NameConfig = new SP395NameConfig();
    }
}
