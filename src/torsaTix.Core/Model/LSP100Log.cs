namespace torsaTix.Model
{
    /// <summary>One record of a pressure level sensor's log: index, time (seconds since 1970), level, battery in tenths of a volt.</summary>
    public class LSP100Log
    {
        public uint Index;
        public uint TimeStamp;
        public float Level;
        public ushort Battery10;
    }
}
