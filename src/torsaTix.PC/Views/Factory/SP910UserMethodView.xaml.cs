/*
 * Turns the user-method buttons into view-model calls: reading the default or user colorimetry
 * methods, writing the user method while the view's Progress bar shows how far it is, and saving
 * or loading a CSV chosen in a file dialog.
 */
using System.Windows;
using Acr.UserDialogs;
using Microsoft.Win32;
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Colorimetry user methods of the SP910 family: SP910UserMethodViewModel.</summary>
    public partial class SP910UserMethodView : MvxWpfView
    {
        public SP910UserMethodView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Read again on every use, so the handlers follow DataContext changes.
        /// </summary>
        private SP910UserMethodViewModel ViewModel => DataContext as SP910UserMethodViewModel;

        private async void ReadDefault_Click(object sender, RoutedEventArgs e) => await ViewModel.GetColorimetryDefaultMethod();

        private async void ReadUser_Click(object sender, RoutedEventArgs e) => await ViewModel.GetColorimetryUserMethod();

        private async void WriteUser_Click(object sender, RoutedEventArgs e)
        {
            // The using block disposes the progress after the write, setting the bar to 100 even
            // if the write throws.
            using (var progress = new BarProgress(this))
            {
                await ViewModel.WriteColorimetryUserMethod(progress);
            }
        }

        private void SaveCsv_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new SaveFileDialog { Filter = "CSV|*.csv" };
            // ShowDialog returns a nullable bool; only an explicit true passes, so Cancel or
            // closing the dialog does nothing.
            if (dialog.ShowDialog() == true)
            {
                ViewModel.WriteCsvFile(dialog.FileName);
            }
        }

        private void LoadCsv_Click(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "CSV|*.csv" };
            if (dialog.ShowDialog() == true)
            {
                ViewModel.ReadCsvFile(dialog.FileName);
            }
        }

        /// <summary>Shows the progress of the write in the view's bar.</summary>
        private sealed class BarProgress : IProgressDialog
        {
            private readonly SP910UserMethodView _view;

            public BarProgress(SP910UserMethodView view) => _view = view;

            public int PercentComplete
            {
                // The bar's double value, truncated to int.
                get => (int)_view.Progress.Value;
                set => _view.Progress.Value = value;
            }

            /// <summary>
            /// Dispose only fills the bar, so a finished write always ends at 100 percent.
            /// </summary>
            public void Dispose() => _view.Progress.Value = 100;
        }
    }
}
