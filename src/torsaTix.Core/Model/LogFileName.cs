namespace torsaTix.Model
{
    /// <summary>One log file in the list of files shown.</summary>
    public class LogFileName
    {
        public ushort Index { get; set; }

        public string FileName { get; set; }
    }
}
