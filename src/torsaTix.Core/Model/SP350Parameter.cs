namespace torsaTix.Model
{
    /// <summary>The whole parameter block of an SP350 before hardware 1.5: conductivity, PTSA, temperature and the PTSA product name and factor.</summary>
    public class SP350Parameter
    {
        public byte IsSystemParameter;
        public byte Rsv1;
        public ushort ParameterVersion;
        public SP400Parameter.CondPara Cond = new SP400Parameter.CondPara();
        public SP400Parameter.PtsaPara Ptsa = new SP400Parameter.PtsaPara();
        public SP400Parameter.Ptsa2Para Ptsa2 = new SP400Parameter.Ptsa2Para();
        public SP400Parameter.TemperaturePara Temperature = new SP400Parameter.TemperaturePara();
        public uint UserDefineConductivity;
        public ushort PtsaCalSolution;
        public ushort CondCalSolution;
        public float temp_Rx;
        /// <summary>42330 (0xA55A): the product name and factor below are used.</summary>
        public ushort PtsaNameFlag;
        public char[] PtsaName = new char[16];
        public float PtsaFactor;
        public ushort[] Rsv2 = new ushort[11];
    }
}
