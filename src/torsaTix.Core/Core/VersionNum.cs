using System;

namespace torsaTix.Core
{
    /// <summary>Versions written "v1.5.14": compared number by number.</summary>
    public static class VersionNum
    {
        /// <summary>True when version is the same as or later than than.</summary>
        public static bool CompareGE(string version, string than)
        {
            var a = Numbers(version);
            var b = Numbers(than);
            for (int i = 0; i < Math.Max(a.Length, b.Length); i++)
            {
                int x = i < a.Length ? a[i] : 0, y = i < b.Length ? b[i] : 0;
                if (x != y)
                {
                    return x > y;
                }
            }
            return true;
        }

        private static int[] Numbers(string version)
        {
            return Array.ConvertAll(version.TrimStart('v', 'V').Split('.'), part => int.TryParse(part, out var n) ? n : 0);
        }
    }
}
