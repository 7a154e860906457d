/*
 * Holds an EM400's parameter block as public fields. It reuses the SP400Parameter nested types for
 * conductivity, the second PTSA block and temperature. Only the PTSA block has its own subclass,
 * which adds a maximum value. Every nested block is created with the object, so none starts null.
 */
namespace torsaTix.Model
{
    /// <summary>The whole parameter block of an EM400 before hardware 1.5: conductivity, PTSA, temperature and its RTD correction.</summary>
    public class EM400Parameter
    {
        public class PtsaPara : SP400Parameter.PtsaPara
        {
            public ushort MaxValue;
        }

        public byte IsSystemParameter;
        public byte Rsv1;
        public ushort ParameterVersion;
        public SP400Parameter.CondPara Cond = new SP400Parameter.CondPara();
        public PtsaPara Ptsa = new PtsaPara();
        public SP400Parameter.Ptsa2Para Ptsa2 = new SP400Parameter.Ptsa2Para();
        public SP400Parameter.TemperaturePara Temperature = new SP400Parameter.TemperaturePara();
        public uint UserDefineConductivity;
        public ushort PtsaCalSolution;
        public ushort CondCalSolution;
        /// <summary>
        /// These four floats are separate fields here, while SP400Parameter keeps two of them
        /// inside its Temperature2Para block.
        /// </summary>
        public float temp_Rx, rxCorr, temp_R0, temp_RTDA;
    }
}
