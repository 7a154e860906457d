/*
 * Holds serial and MAC both as strings and as fixed char arrays; nothing here keeps the two in
 * step.
 */
namespace torsaTix.Model
{
    /// <summary>SP710 pH/ORP settings.</summary>
    public class SP710pHORPParameter
    {
        public string SBondMac;
        public float StableLimitmV;
        public string SSerail;
        public char[] Serail = new char[16];
        public char[] BaundMac = new char[12];
    }
}
