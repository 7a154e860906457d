/*
 * Shows the quick start help page in the embedded browser. It picks an HTML file in the
 * executable's Help folder that matches the current UI culture and falls back to the English page.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;

namespace torsaTix.PC.Views
{
    /// <summary>
    /// Interaction logic for QuickStartPageControl.xaml
    /// </summary>
    public partial class QuickStartPageControl : UserControl
    {
        public QuickStartPageControl()
        {
            InitializeComponent();
            this.Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
            var language = Thread.CurrentThread.CurrentUICulture.Name;
            var folder = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);

            // Names are tried from most to least specific. For culture de-DE that gives
            // QuickStart_de-DE, _deu, _DEU (the Windows name) and then _de before QuickStart.html,
            // whose existence is not checked.
            var filename = folder + @"\Help\QuickStart_" + language + ".html";
            if (!File.Exists(filename))
            {
                // Try language abbreviation 
                language = Thread.CurrentThread.CurrentUICulture.ThreeLetterISOLanguageName;
                filename = folder + @"\Help\QuickStart_" + language + ".html";
                if (!File.Exists(filename))
                {
                    // Try language abbreviation 
                    language = Thread.CurrentThread.CurrentUICulture.ThreeLetterWindowsLanguageName;
                    filename = folder + @"\Help\QuickStart_" + language + ".html";
                    if (!File.Exists(filename))
                    {
                        // Try language abbreviation 
                        language = Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName;
                        filename = folder + @"\Help\QuickStart_" + language + ".html";
                        if (!File.Exists(filename))
                        {
                            // Default to English if not found
                            filename = folder + @"\Help\QuickStart.html";
                        }
                    }
                }
            }
            // The absolute path becomes a file URI for the browser control.
            Browser.Navigate(new Uri(filename));
        }
    }
}
