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
    }
}
