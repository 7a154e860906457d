using Modbus.Utility;

namespace torsaTix.Model
{
    /// <summary>DR1300-FL curve: line, LED, range, calibration points (AD and solution), time and DI check AD.</summary>
    public class SP910DR1300_Curve
    {
        public char[] Name = new char[16];
        public float Slope;
        public float Intercept;
        public SP910OIL_T_Led LED = new SP910OIL_T_Led();
        public ushort Min;
        public ushort ADRead;
        public ushort CalAD0;
        public float CalSo1;
        public ushort CalAD1;
        public float CalSo2;
        public ushort CalAD2;
        public ushort Time;
        public ushort CheckDIAD;
        public ushort Max;

        public string sName => ModbusUtility.ConvertCharToString(Name);
    }
}
