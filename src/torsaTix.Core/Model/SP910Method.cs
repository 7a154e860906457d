namespace torsaTix.Model
{
    /// <summary>SP910 colorimetry method.</summary>
    public class SP910Method
    {
        public ushort Id;
        public char[] Name = new char[8];
        public byte LedNum;
        public ushort[] TimeSec = new ushort[3];
        public float Dp1;
        public float Dp2;
        public float Max;
        public byte DecNum;
        public char[] Form1 = new char[6];
        public char[] Form2 = new char[6];
        public char[] Form3 = new char[6];
        public string SDisable;
    }
}
