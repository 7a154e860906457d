namespace torsaTix.Model
{
    /// <summary>
    /// Product number an instrument reports. Numbers are those the program writes as PN where it gives them;
    /// the others are placeholders until the real ones are known.
    /// DeviceSimulator links this file to turn --product NAME into the number it seeds.
    /// </summary>
    public enum ProductId
    {
        /// <summary>
        /// Zero is the value an unset field or an unread number holds.
        /// </summary>
        UNKNOWN = 0,

        // SP-4xx line
        SP400 = 50201,
        SP350 = 50206,
        SP395 = 50209,
        SP400NCA = 50211,
        SP395T = 50221,
        SP395N = 50226,
        SP350P = 50228,
        SP350N = 50234,

        // SP-700 line, with the pH/ORP modules
        SP700 = 50301,
        SP700B = 50302,
        PH_ORP = 50303,
        PH_ORP_2 = 50309,
        PH_ORP_3 = 50312,
        SP710B = 50316,
        SP710US = 50317,
        SP710BUS = 50318,
        SP710CA = 50320,
        SP710BCA = 50321,
        SP710 = 50352,

        // SP-9xx line
        SP910 = 50601,
        SP910CT = 50604,
        SP910HAOSHI = 50605,
        SP910CREST = 50607,
        SP800 = 50610,
        SP910US = 50611,
        SP1900 = 50631,

        SP210 = 50801,
        CR200 = 51006,

        // level and pressure-level sensors
        LS202 = 54002,
        LSP100 = 54005,
        LSP200 = 54009,
        LSP300 = 54010,
        LS200 = 54011,
        LSP101 = 54012,
        LSP201 = 54013,
        LSP301 = 54014,

        // placeholders
        SP200 = 1,
        SP308,
        SP355,
        SP360,
        SP380,
        SP380P,
        SP505,
        SP600,
        SP700CT,
        SP710P,
        SP710PP,
        SP910OIL,
        DR1300_FL,
        EM400,
        EM401,
        HM1700,
        BTA100,
        BTAX00,
        BTA400,
        BTA400C,
        CR300,
        ST500,
        ST510,
        ST590,
        UC50,
        MA_485DB,
        MA_BLE_2,
        MA_WB,
        PPP4,

        /// <summary>
        /// Error is 0xFFFF (65535), above every number in this list.
        /// </summary>
        Error = 0xFFFF,
    }
}
