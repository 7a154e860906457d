namespace torsaTix.Model
{
    /// <summary>The SP350 PTSA product list: enable flag (0x1122: enabled), count, selected product and the products.</summary>
    public class SP350PtsaProductList
    {
        public const int MaxItems = 10;
        public ushort EnableFlag;
        public ushort Num;
        public ushort SelectIndex;
        public SP350PtsaProducItem[] List = new SP350PtsaProducItem[MaxItems];
    }
}
