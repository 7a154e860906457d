namespace torsaTix.Model
{
    /// <summary>Names and factors the SP395 shows for HST and NDSA; a flag of 0xA55A makes the name valid.</summary>
    public class SP395NameConfig
    {
        public ushort HstNameFlag;
        public char[] HstName = new char[16];
        public float HstFactor;
        public ushort NdsaNameFlag;
        public char[] NdsaName = new char[16];
        public float NdsaFactor;
    }
}
