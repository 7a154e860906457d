namespace torsaTix.Model
{
    /// <summary>SP910OIL parameters shared by the curves of one cell.</summary>
    public class SP910OIL_T_PubPara
    {
        public float MaxS365;
        public float MaxS470;
        public float Absb365Switch;
        public float Absb470Switch;
        public float MaxAbsb365;
    }
}
