namespace torsaTix.Model
{
    /// <summary>Run status word of the SP800 system block while a command runs (1: busy).</summary>
    public enum SP800RunStatus : ushort
    {
        Idle = 0,
        CmdFailed = 2,
    }
}
