using Modbus.Utility;

namespace torsaTix.Model
{
    /// <summary>SP910EXEM curve: line, LED, zero and read ADs, calibration solution, blank and slope ADs.</summary>
    public class SP910EXEM_Curve
    {
        public char[] Name = new char[16];
        public float Slope;
        public float Intercept;
        public SP910OIL_T_Led LED = new SP910OIL_T_Led();
        public ushort ADZero;
        public ushort ADRead;
        public float Solution;
        public ushort ADBlank;
        public ushort ADSlope;

        public string sName => ModbusUtility.ConvertCharToString(Name);
    }
}
