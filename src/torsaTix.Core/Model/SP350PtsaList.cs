namespace torsaTix.Model
{
    /// <summary>One row of the SP350 PTSA product list as the tab shows it.</summary>
    public class SP350PtsaList
    {
        public int Index { get; set; }
        public string Name { get; set; }
        public float Factor { get; set; }
    }
}
