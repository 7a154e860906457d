namespace torsaTix.Mldp
{
    /// <summary>State of a listed instrument's link.</summary>
    public enum MldpStatus
    {
        Ready,
        Disconnected,
    }
}
