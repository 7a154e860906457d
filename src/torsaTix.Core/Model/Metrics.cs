namespace torsaTix.Model
{
    /// <summary>Unit conversions of the level sensors.</summary>
    public static class Metrics
    {
        public static float Inch2Mm(float inch) => inch * 25.4f;

        public static float GallonM3(float gallon) => gallon * 0.003785411784f;
    }
}
