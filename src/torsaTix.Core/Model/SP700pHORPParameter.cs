namespace torsaTix.Model
{
    /// <summary>SP700 pH/ORP settings: sensor serial, bound wireless module MAC, stable limit.</summary>
    public class SP700pHORPParameter
    {
        public char[] Serail = new char[16];
        public char[] BaundMac = new char[12];
        public ushort StableLimit100mV;
    }
}
