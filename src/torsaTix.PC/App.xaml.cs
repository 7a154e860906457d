using System.Diagnostics;
using System.IO;
using System.Windows;
using MvvmCross;
using MvvmCross.Navigation;

namespace torsaTix.PC
{
    public partial class App : Application
    {
        /// <summary>Opens the main window, registers the services and shows MainView for MainViewModel in it.</summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            var window = new MainWindow();
            new Setup().Initialize(window);
            MainWindow = window;
            window.Show();
            Mvx.Resolve<IMvxNavigationService>().Navigate(new ViewModels.MainViewModel());
        }

        /// <summary>Opens a help page of the Help folder beside the program in the default browser.</summary>
        public static void GotoHelp(string page)
        {
            var path = Path.Combine(Path.GetDirectoryName(typeof(App).Assembly.Location), "Help", page);
            Process.Start(new ProcessStartInfo(path) { UseShellExecute = true });
        }
    }
}
