/*
 * Holds the SP400 parameter block and declares the nested block types that SP350Parameter and
 * EM400Parameter reuse; EM400's PTSA block extends PtsaPara. The outer class creates one of each
 * block when it is constructed, so none is null. Each main block has a second block (Cond2Para,
 * Ptsa2Para, Temperature2Para) holding extra settings and reserved words.
 */
namespace torsaTix.Model
{
    /// <summary>The whole parameter block of an SP400 before hardware 1.5: conductivity, PTSA, temperature and log flag.</summary>
    public class SP400Parameter
    {
        public class CondPara
        {
            public float TempCp, Rg1, Rg2, Rg3, Rg4, Cond_K, SampleRX1, SampleRX2, SampleRX3, SampleRX4, Cond_B, Rlead, Intercept;
        }

        public class Cond2Para
        {
            public float nPow;
            public ushort[] Rsv = new ushort[8];
        }

        public class PtsaPara
        {
            public float f1, t1, t2, p1, p2;
            public ushort t365Di, s365Di, t420Di, s420Di, avgNum, cT365, cS365, cT420, cS420, rsv;
        }

        public class Ptsa2Para
        {
            /// <summary>
            /// Four MaxMin windows; because MaxMin is a struct, the entries start as zero pairs.
            /// </summary>
            public MaxMin[] AutoCurrent = new MaxMin[4];
            public ushort[] Rsv = new ushort[8];
        }

        public class TemperaturePara
        {
            public float temp_k, temp_b;
        }

        public class Temperature2Para
        {
            public float temp_R0, temp_RTDA;
            public ushort unit;
            public ushort[] Rsv = new ushort[7];
        }

        public byte IsSystemParameter;
        public byte Rsv1;
        public ushort ParameterVersion;
        public CondPara Cond = new CondPara();
        public Cond2Para Cond2 = new Cond2Para();
        public PtsaPara Ptsa = new PtsaPara();
        public Ptsa2Para Ptsa2 = new Ptsa2Para();
        public TemperaturePara Temperature = new TemperaturePara();
        public Temperature2Para Temperature2 = new Temperature2Para();
        public uint UserDefineConductivity;
        public ushort PtsaCalSolution;
        public ushort CondCalSolution;
        public float temp_Rx;
        /// <summary>
        /// LogFlag has no counterpart in SP350Parameter or EM400Parameter.
        /// </summary>
        public ushort LogFlag;
        public ushort[] Rsv2 = new ushort[7];
    }
}
