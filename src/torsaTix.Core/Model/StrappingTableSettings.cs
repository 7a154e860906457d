using System.Collections.Generic;

namespace torsaTix.Model
{
    /// <summary>The strapping table of a level sensor: whether it is used and its points.</summary>
    public class StrappingTableSettings
    {
        public bool Enabled { get; set; }
        public ushort ItemNum { get; set; }
        public List<StrappingTableItem> Items { get; set; } = new List<StrappingTableItem>();
    }
}
