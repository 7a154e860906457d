/*
 * Holds a pressure level sensor's settings as public fields, with the BLE address and version in
 * character buffers of 18 and 16 elements.
 */
namespace torsaTix.Model
{
    /// <summary>Pressure level sensor (LSP series) parameters.</summary>
    public class PressLevelSensorParameters
    {
        public char[] BTLEMac = new char[18];
        public char[] BTLEVersion = new char[16];
        /// <summary>
        /// Stored as a ushort here, where LevelSensorParameters uses a byte; GetBTLEWorkMode
        /// formats it, so 1 gives "Mode 1".
        /// </summary>
        public ushort BTLEWorkMode;
        public float BucketMaxHeight;
        public float BucketMinHeight;
        public float Density;
        public float Height;
        public ushort Hex20mA;
        public ushort Hex4mA;
        public ushort LogPeriod;
        public ushort MeasurePeriod;
        public float SectionalArea;
        public float Temperature;
        public ushort UnitFlag;
        public ushort ScreenOffTime;
        public ushort PowerOffTime;

        /// <summary>The BLE work mode as shown.</summary>
        public string GetBTLEWorkMode() => "Mode " + BTLEWorkMode;
    }
}
