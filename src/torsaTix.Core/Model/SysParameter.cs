/*
 * System block of a module held as public fields; serial, versions and name appear both as strings
 * and as fixed char arrays, and nothing here keeps the two in step.
 */
namespace torsaTix.Model
{
    /// <summary>System block of a module (product number, serial, versions, name).</summary>
    public class SysParameter
    {
        public uint ProductNumber;
        public string SSerial;
        public string SHardVersion;
        public string SSoftVersion;
        public string SDeviceName;
        public ushort RunStatus;
        public ushort CommStatus;
        public ushort CalibStatus;
        public ushort ConfigStatus;
        public char[] Serial = new char[16];
        public char[] HardVersion = new char[8];
        public char[] SoftVersion = new char[8];
        public char[] DeviceName = new char[16];
        public ushort IsBrarelia;
        public ushort IsChemtreat;
        /// <summary>
        /// Seven reserved words, zeroed on construction.
        /// </summary>
        public ushort[] Rsv = new ushort[7];
    }
}
