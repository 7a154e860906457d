namespace torsaTix.Model
{
    /// <summary>
    /// What the instrument runs: its application or its boot loader (firmware update).
    /// </summary>
    public enum SlaveMode
    {
        App = 0,
        Boot = 1,
    }
}
