/*
 * Plain field holder for the SP700-layout PTSA block: SP380ModbusRtuMaster.GetPtsaParameters fills
 * it from 43 registers and SetPtsaParameter writes it back, while neither sets SName or
 * PtsaCalInfo.
 */
namespace torsaTix.Model
{
    /// <summary>SP700 PTSA calibration.</summary>
    public class SP700PtsaParameter
    {
        public string SName;
        public string PtsaCalInfo;
        public ushort Solution;
        public float f1;
        public float t1;
        public float t2;
        public float Ratio;
        public float MinRange;
        public float MaxRange;
        public float ColorThreshold;
        public float TurbThreshold;
        public ushort S365SwitchGate;
        public ushort cT365;
        public ushort cS365;
        public ushort cT420;
        public ushort cS420;
        public ushort t365Di;
        public ushort s365Di;
        public ushort t420Di;
        public ushort s420Di;
        public ushort t365d;
        public ushort s365d;
        public ushort t420d;
        public ushort s420d;
        /// <summary>
        /// The 16 chars go to and from the 8 name registers at offset 23 of the block.
        /// </summary>
        public char[] Name = new char[16];
        public ushort CalResult;
        public float s365dOff;
        /// <summary>SP710PP: the PGA gains, s365/t365 and s420/t420 (high and low byte).</summary>
        public ushort[] Rsv = new ushort[2];
    }
}
