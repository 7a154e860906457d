namespace torsaTix.Model
{
    /// <summary>One point of a level sensor's volume list: volume at a height.</summary>
    public class LeveleSensorVolumeListItem
    {
        public float Height;
        public float Volume;
    }
}
