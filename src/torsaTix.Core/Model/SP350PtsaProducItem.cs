namespace torsaTix.Model
{
    /// <summary>One product of the SP350 PTSA product list: name (16 characters) and factor.</summary>
    public class SP350PtsaProducItem
    {
        public const int NameLength = 16;
        public string sName;
        public char[] Name = new char[NameLength];
        public float Factor;
    }
}
