using System.Diagnostics;
using System.IO;
using System.Windows;

namespace torsaTix.PC
{
    public partial class App : Application
    {
        /// <summary>Opens a help page of the Help folder beside the program in the default browser.</summary>
        public static void GotoHelp(string page)
        {
            var path = Path.Combine(Path.GetDirectoryName(typeof(App).Assembly.Location), "Help", page);
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }
    }
}
