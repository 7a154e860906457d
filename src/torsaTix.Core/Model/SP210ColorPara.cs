/*
 * Holds SP210 colorimetry calibration as flat fields for a low and a high range. Each range has an
 * LED channel, a PGA value, calibration AD and absorbance values, and measurement readings. The
 * high range has two calibration solutions and the low range has one. Default values sit beside
 * the working values.
 */
namespace torsaTix.Model
{
    /// <summary>SP210 colorimetry calibration (low and high range).</summary>
    public class SP210ColorPara
    {
        public ushort CS365;
        public ushort CS420;
        public ushort CT365;
        public ushort CT420;
        public float DefHighDP1;
        public float DefHighDP2;
        public float DefLowDP1;
        public float DefLowDP2;
        public float HighDP1;
        public float HighDP2;
        public float LowDP1;
        public float LowDP2;
        public ushort HighCalDIZeroAD;
        public ushort HighCalSolution1AD;
        public float HighCalSolution1Absb;
        public ushort HighCalSolution2AD;
        public float HighCalSolution2Absb;
        public float HighCalTemperatureC;
        public ushort HighLedCh;
        public float HighMeasureAbsb;
        public ushort HighMeasureReadAd;
        public float HighMeasureTemperatureC;
        public ushort HighMeasureZeroAd;
        public ushort HighPGA;
        public ushort LowCalDIZeroAD;
        public ushort LowCalSolution1AD;
        public float LowCalSolution1Absb;
        public float LowCalTemperatureC;
        public ushort LowLedCh;
        public float LowMeasureAbsb;
        public ushort LowMeasureReadAd;
        public float LowMeasureTemperatureC;
        public ushort LowMeasureZeroAd;
        public ushort LowPGA;
        public float Min;
        public float Max;
        /// <summary>
        /// A single value shared by both ranges, like Min and Max.
        /// </summary>
        public float SwitchAbsLimit;
    }
}
