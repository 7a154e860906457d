namespace torsaTix.Core
{
    /// <summary>Excel cell colours (BGR) of the parameter sheets.</summary>
    public static class Color
    {
        public const ulong IndianBlue = 0xBD814F;
        public const ulong OragneYellow = 0x00C0FF;
    }
}
