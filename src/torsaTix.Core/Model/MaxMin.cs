namespace torsaTix.Model
{
    /// <summary>Range of an auto current (a value type: callers fill the elements of a new array).</summary>
    public struct MaxMin
    {
        public ushort Max;
        public ushort Min;
    }
}
