namespace torsaTix.Model
{
    /// <summary>Decimals a length and a volume are shown with in each unit.</summary>
    public static class MetricUnitExtension
    {
        public static int LengthDecimal(this MetricUnit unit) => unit == MetricUnit.MeterLiter ? 3 : unit == MetricUnit.CentimeterLiter ? 1 : 2;

        public static int VolumeDecimal(this MetricUnit unit) => unit == MetricUnit.InchGallon ? 2 : 1;
    }
}
