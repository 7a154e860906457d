namespace torsaTix.Model
{
    /// <summary>SP910OIL oil-in-water curve table of one cell (16 mm or 24 mm).</summary>
    public class SP910OIL_T_OiwPara
    {
        public const int CurveNum = 10;

        public static int GetCurveNum() => CurveNum;
    }
}
