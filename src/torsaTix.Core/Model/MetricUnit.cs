namespace torsaTix.Model
{
    /// <summary>Units a level sensor shows length and volume in.</summary>
    public enum MetricUnit
    {
        InchGallon,
        MeterLiter,
        CentimeterLiter,
    }
}
