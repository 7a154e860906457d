/*
 * Bundles the head and three product views as nested classes. Every view is created with the
 * object, so callers can fill or read any of them without a null check.
 */
namespace torsaTix.Model
{
    /// <summary>A device online behind a BTA-X00: its head and its data read as each product it may be.</summary>
    public class BTAX00_DEVICE
    {
        public HeadData Head = new HeadData();
        public CR200Data CR200 = new CR200Data();
        public LS202Data LS202 = new LS202Data();
        public LSP100Data LSP100 = new LSP100Data();

        public class HeadData
        {
            public uint PN;
            public uint SN;
            /// <summary>
            /// Unlike the other arrays here, Mac starts null until assigned.
            /// </summary>
            public char[] Mac;
        }

        public class CR200Data
        {
            public float General;
            /// <summary>
            /// These three are integers here, while BTAXXX_OnlinDevice.CR200Data keeps its
            /// Localized, Temperature and Current as floats.
            /// </summary>
            public ushort Localized100;
            public ushort Temperature100;
            public ushort Current100;
            public ushort Battery;
            public ushort ErrorCode;
        }

        public class LS202Data
        {
            /// <summary>
            /// Shares its first six fields with BTAXXX_OnlinDevice.LS202Data, but the two are
            /// separate types and do not convert.
            /// </summary>
            public ushort MeasureResult;
            public float SectionalArea;
            public float BucketMaxHeight;
            public float BucketMinHeight;
            public ushort BatteryVoltage;
            public ushort ErrorCode;
            public ushort UnitFlag;
        }

        public class LSP100Data
        {
            public float Height;
            public float Current;
            public float Volume;
            public float Usage;
            public float Temperature;
            public ushort UnitFlag;
            public ushort ErrorCode;
        }
    }
}
