namespace torsaTix.Model
{
    /// <summary>One log file with the number of its records.</summary>
    public class DataLogFile
    {
        public DataLogFile(int index)
        {
            Index = (ushort)index;
        }

        public ushort Index { get; set; }

        public string FileName { get; set; }

        public ushort RecordCount { get; set; }
    }
}
