/*
 * Converts between inches and millimetres, and between gallons and cubic metres, using one
 * constant for each pair.
 */
namespace torsaTix.Model
{
    /// <summary>Unit conversions of the level sensors.</summary>
    public static class Metrics
    {
        /// <summary>
        /// For example, 2 inches gives 50.8 mm.
        /// </summary>
        public static float Inch2Mm(float inch) => inch * 25.4f;

        public static float GallonM3(float gallon) => gallon * 0.003785411784f;

        public static float Mm2Inch(float mm) => mm / 25.4f;

        public static float M3Gallon(float m3) => m3 / 0.003785411784f;
    }
}
