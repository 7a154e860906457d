namespace torsaTix.Model
{
    /// <summary>SP380 product names and factors shown for PTSA and fluorescein; a flag of 42330 marks a name as valid.</summary>
    public class SP380NameConfig
    {
        public ushort PtsaNameFlag;
        public char[] PtsaName = new char[16];
        public float PtsaFactor;
        public ushort FlcnNameFlag;
        public char[] FlcnName = new char[16];
        public float FlcnFactor;
    }
}
