namespace torsaTix.Model
{
    /// <summary>Auto-current window of one channel.</summary>
    public struct MaxMin
    {
        public ushort Min;
        public ushort Max;
    }
}
