using System;
using System.Threading.Tasks;
using System.Windows;
using torsaTix.PC.ViewModels;
using torsaTix.PC.Views;

namespace torsaTix.PC.WpfUserDialog
{
    /// <summary>Runs a job under a modal progress window.</summary>
    public static class ProgressDialog
    {
        /// <summary>Shows the window while action runs; gives its view model (ErrorCode, ResultObject) when it is done.</summary>
        public static ProgressViewModel Show(Func<ProgressViewModel, Task> action, string title, string status = "", string cancelText = null)
        {
            var viewModel = new ProgressViewModel { ProgressAction = action, Title = title, Status = status };
            var view = new ProgressView { DataContext = viewModel };
            if (cancelText != null)
            {
                view.CancelButton.Content = cancelText;
            }

            var window = new Window { Title = title, Content = view, SizeToContent = SizeToContent.WidthAndHeight, ResizeMode = ResizeMode.NoResize, Owner = Application.Current.MainWindow };
            window.Loaded += async (s, e) =>
            {
                await viewModel.RunProgress();
                window.Close();
            };
            window.ShowDialog();
            return viewModel;
        }
    }
}
