/*
 * Carries one measurement as six float fields; CurrentHex is stored as a float like the rest.
 */
namespace torsaTix.Model
{
    /// <summary>A level sensor's measurement.</summary>
    public class LevelSensorMeasureInfo
    {
        public float Distance;
        public float Level;
        public float Volume;
        public float UsageVolume;
        public float CurrentHex;
        public float CurrentmA;
    }
}
