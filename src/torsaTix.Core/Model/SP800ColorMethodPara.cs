namespace torsaTix.Model
{
    /// <summary>SP800 colorimetry methods: standard, fourth, two-LED and three-LED tables with their counts.</summary>
    public class SP800ColorMethodPara
    {
        public ushort Num1;
        public ushort Num2;
        public ushort Num3;
        public ushort Num4;
        public SP910Method[] ColorMethod = new SP910Method[64];
        public SP910Method[] ColorMethod4 = new SP910Method[64];
        public SP910Method_2LED[] Color2Method = new SP910Method_2LED[64];
        public SP910Method_3LED[] ColorTMethod = new SP910Method_3LED[64];
    }
}
