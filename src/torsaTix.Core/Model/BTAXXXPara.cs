/*
 * Plain data fields with no logic; all char arrays start null.
 */
namespace torsaTix.Model
{
    /// <summary>BTA-400 parameters: BLE, DAC calibration and the four bound devices.</summary>
    public class BTAXXXPara
    {
        public char[] BTLEMac;
        public char[] BTLEVersion;
        public ushort BTLEWorkMode;
        public ushort DAC4mA;
        public ushort DAC20mA;
        public char[] BoundMac1, BoundMac2, BoundMac3, BoundMac4;
        public char[] BoundName1, BoundName2, BoundName3, BoundName4;
        /// <summary>
        /// The only array allocated up front, with four slots to match the four numbered Bound
        /// fields.
        /// </summary>
        public ushort[] BoundCRLocalizdMax = new ushort[4];
        public ushort BoundCRFlag;
    }
}
