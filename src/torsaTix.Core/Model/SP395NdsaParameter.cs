namespace torsaTix.Model
{
    /// <summary>NDSA calibration as written to the SP395.</summary>
    public class SP395NdsaParameter
    {
        public SP395Ndsa Ndsa = new SP395Ndsa();
    }
}
