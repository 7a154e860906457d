namespace torsaTix.Model
{
    /// <summary>HST calibration as written to the SP395.</summary>
    public class SP395HstParameter
    {
        public SP395Hst Hst = new SP395Hst();
    }
}
