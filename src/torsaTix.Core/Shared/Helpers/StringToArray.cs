using System;

namespace torsaTix.Shared.Helpers
{
    /// <summary>Text to a fixed-length char array, padded with '\0'.</summary>
    public static class StringToArray
    {
        public static char[] ToArray(string text, int length)
        {
            var chars = new char[length];
            (text ?? string.Empty).CopyTo(0, chars, 0, Math.Min(length, (text ?? string.Empty).Length));
            return chars;
        }
    }
}
