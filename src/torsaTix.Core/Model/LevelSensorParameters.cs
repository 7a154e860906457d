/*
 * Holds an ultrasonic level sensor's settings as public fields. The BLE address and version are
 * fixed-size character buffers, and GetBTLEWorkMode turns the work-mode byte into display text.
 */
namespace torsaTix.Model
{
    /// <summary>Ultrasonic level sensor parameters.</summary>
    public class LevelSensorParameters
    {
        /// <summary>
        /// Allocated with 18 elements when the object is created, so code that reads it can rely on
        /// that length.
        /// </summary>
        public char[] BTLEMac = new char[18];
        public char[] BTLEVersion = new char[16];
        public float BucketMaxHeight;
        public float BucketMinHeight;
        public ushort CurrentDirection;
        public ushort DeadZone;
        public ushort FilterStrength;
        /// <summary>
        /// There are three calibration points, and each pairs a length with its real length.
        /// </summary>
        public uint FirstCalibPointLength;
        public uint FirstCalibPointRealLength;
        public uint SecondCalibPointLength;
        public uint SecondCalibPointRealLength;
        public uint ThirdCalibPointLength;
        public uint ThirdCalibPointRealLength;
        public ushort Hex20mA;
        public ushort Hex4mA;
        public ushort HighDistance;
        public ushort LowDistance;
        public ushort MeasurePeriod;
        public float SectionalArea;
        public ushort VGAGAIN;
        public uint MeasureResult;
        public byte IsBTLEOpen;
        /// <summary>
        /// Stored as a byte; GetBTLEWorkMode prints it as a number, so 2 gives "Mode 2".
        /// </summary>
        public byte BTLEWorkMode;
        public byte IsTurnOffWhenFailed;
        public byte rsv;
        public ushort UnitFlag;
        public float DisWithUnit;

        /// <summary>The BLE work mode as shown.</summary>
        public string GetBTLEWorkMode() => "Mode " + BTLEWorkMode;
    }
}
