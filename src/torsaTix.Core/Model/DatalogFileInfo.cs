namespace torsaTix.Model
{
    /// <summary>The instrument's data log: how many log files it holds and the length of their names in bytes.</summary>
    public class DatalogFileInfo
    {
        public int FileNumber;
        public ushort NameLength;
    }
}
