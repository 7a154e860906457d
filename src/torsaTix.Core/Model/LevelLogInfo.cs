namespace torsaTix.Model
{
    /// <summary>Record count and record length (registers) of a level sensor's log.</summary>
    public class LevelLogInfo
    {
        public int Count;
        public int ItemLength;
    }
}
