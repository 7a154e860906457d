namespace torsaTix.Model
{
    /// <summary>SP710 pH/ORP settings.</summary>
    public class SP710pHORPParameter
    {
        public string SBondMac;
        public float StableLimitmV;
    }
}
