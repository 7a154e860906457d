/*
 * Colorimetry method as public fields, with two static helpers that convert the Disable byte to
 * and from text.
 */
namespace torsaTix.Model
{
    /// <summary>SP910 colorimetry method.</summary>
    public class SP910Method
    {
        public const byte DisableCode = 150;

        public ushort Id;
        public char[] Name = new char[8];
        public ushort LedNum;
        public ushort[] TimeSec = new ushort[3];
        public float Dp0;
        public float Dp1;
        public float Dp2;
        public float Dp3;
        public float Dp4;
        public float Max;
        public byte DecNum;
        public char[] Form1 = new char[6];
        public char[] Form2 = new char[6];
        public char[] Form3 = new char[6];
        public float[] Factor = new float[3];
        public byte FormId;
        public byte UnitId;
        public byte Disable;
        public string SDisable;

        /// <summary>
        /// Only DisableCode maps to "Disable"; any other byte, such as 0 or 1, reads as "Enable".
        /// </summary>
        public static string DisableByteToString(byte disable) => disable == DisableCode ? "Disable" : "Enable";

        /// <summary>
        /// The match is exact and case-sensitive: "disable" or null gives 0, so the two helpers
        /// round-trip only for 150 and 0.
        /// </summary>
        public static byte DisableFlagToByte(string flag) => flag == "Disable" ? DisableCode : (byte)0;
    }
}
