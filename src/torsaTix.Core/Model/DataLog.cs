namespace torsaTix.Model
{
    /// <summary>One log record as shown: number, type, time and content.</summary>
    public class DataLog
    {
        public DataLog(int no)
        {
            Index = (ushort)no;
        }

        public ushort Index { get; set; }

        public string Type { get; set; }

        public string Time { get; set; }

        public string Content { get; set; }
    }
}
