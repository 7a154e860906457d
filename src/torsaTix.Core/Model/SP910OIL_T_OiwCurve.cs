namespace torsaTix.Model
{
    /// <summary>SP910OIL oil-in-water curve: name, set points, raw calibration data and the LEDs of T/S 365 and 470.</summary>
    public class SP910OIL_T_OiwCurve
    {
        public char[] Name = new char[16];
        public ushort[] SetPoint = new ushort[3];
        public ushort[] Raw = new ushort[12];
        public SP910OIL_T_Led LEDT365 = new SP910OIL_T_Led();
        public SP910OIL_T_Led LEDS365 = new SP910OIL_T_Led();
        public SP910OIL_T_Led LEDT470 = new SP910OIL_T_Led();
        public SP910OIL_T_Led LEDS470 = new SP910OIL_T_Led();
    }
}
