namespace torsaTix.Model
{
    /// <summary>One point of the strapping table, numbered from 1.</summary>
    public class StrappingTableItem
    {
        public int ID { get; set; }
        public float Height { get; set; }
        public float Volume { get; set; }
    }
}
