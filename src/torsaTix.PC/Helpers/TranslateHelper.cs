using torsaTix.PC.Properties;

namespace torsaTix.PC.Helpers
{
    /// <summary>The program's strings by key, over the same resources as Properties.Resources; the key itself when there is none.</summary>
    public static class TranslateHelper
    {
        public static string GetString(string key)
        {
            return Resources.ResourceManager.GetString(key, Resources.Culture) ?? key;
        }
    }
}
