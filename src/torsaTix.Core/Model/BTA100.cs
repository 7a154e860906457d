/*
 * Holds plain mutable fields with no logic; the four text fields start as empty char arrays of 16
 * or 8 chars.
 */
namespace torsaTix.Model
{
    /// <summary>BTA-100 device parameters.</summary>
    public class BTA100
    {
        public char[] BTLEMac = new char[16];
        public char[] BTLEVersion = new char[8];
        public char[] DeviceMac = new char[16];
        public char[] DeviceName = new char[16];
        public ushort DAC4mA;
        public ushort DAC20mA;
        public byte BTLEWorkMode;
    }
}
