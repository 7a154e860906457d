namespace torsaTix.PC.ViewModels
{
    /// <summary>One row of a level sensor's volume list; the same class stands in Source/DR-1300FL/ViewModels/MainViewModel.cs, not joined yet.</summary>
    public class VolumeListItem
    {
        public int No { get; set; }
        public float Height { get; set; }
        public float Volume { get; set; }
    }
}
