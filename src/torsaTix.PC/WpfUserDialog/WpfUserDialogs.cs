/*
 * Shows the app's dialogs as WPF windows or message boxes owned by the main window. Each method
 * runs its window work through Dispatcher.Invoke, which blocks the caller until that work ends:
 * message boxes and the prompt return tasks already complete, while Loading and ShowError open
 * non-modal windows and return at once.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Acr.UserDialogs;
using torsaTix.PC.ViewModels;
using torsaTix.PC.Views;

namespace torsaTix.PC.WpfUserDialog
{
    /// <summary>The app's IUserDialogs: message boxes, the prompt and progress dialogs, shown on the UI thread.</summary>
    public class WpfUserDialogs : IUserDialogs
    {
        /// <summary>The main window's view model, which the dialogs are shown over.</summary>
        public ViewModels.MainViewModel MainViewModel { get; set; }

        /// <summary>
        /// The task is returned only after the user closes the box, since Show waits on the
        /// dispatcher.
        /// </summary>
        public Task AlertAsync(string message, string title = null)
        {
            Show(message, title, MessageBoxButton.OK, MessageBoxImage.Information);
            return Task.CompletedTask;
        }

        public Task<bool> ConfirmAsync(string message, string title = null)
        {
            // Only OK counts as confirmed; Cancel or closing the box gives false.
            return Task.FromResult(Show(message, title, MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK);
        }

        /// <summary>Shows the prompt dialog; its value is the dialog's input box.</summary>
        public Task<PromptResult> PromptAsync(PromptConfig config)
        {
            var viewModel = new WpfUserDialogsPromptViewModel(config);
            // ShowDialog blocks inside the dispatcher call, so the view model holds the user's
            // answer when the result is built below.
            Application.Current.Dispatcher.Invoke(() => new WpfUserDialogsPromptView { DataContext = viewModel, Owner = Application.Current.MainWindow }.ShowDialog());
            // Ok is true only for a DialogResult of true; false or null gives a cancelled result,
            // with PlaceHolder as its text.
            return Task.FromResult(new PromptResult(viewModel.DialogResult == true, viewModel.PlaceHolder));
        }

        /// <summary>Shows a progress window until the returned dialog is disposed.</summary>
        public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null)
        {
            var viewModel = new ProgressViewModel { Title = title };
            Window window = null;
            // Invoke runs this synchronously, so window is set before LoadingDialog gets it.
            Application.Current.Dispatcher.Invoke(() =>
            {
                window = new Window { Title = title, Content = new ProgressView { DataContext = viewModel }, SizeToContent = SizeToContent.WidthAndHeight, Owner = Application.Current.MainWindow };
                // Show, not ShowDialog, so Loading returns while the window stays up.
                window.Show();
            });
            return new LoadingDialog(viewModel, window);
        }

        /// <summary>Shows message as an error that closes itself after timeoutMillis.</summary>
        public void ShowError(string message, int timeoutMillis)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var window = new Window { Content = new TextBlock { Text = message, Margin = new Thickness(16) }, SizeToContent = SizeToContent.WidthAndHeight, WindowStyle = WindowStyle.ToolWindow, Owner = Application.Current.MainWindow };
                // A negative timeoutMillis throws when Interval is set.
                var timer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(timeoutMillis) };
                timer.Tick += (s, e) =>
                {
                    // Stopping first makes the timer tick once, so the window closes after one
                    // interval.
                    timer.Stop();
                    window.Close();
                };
                window.Show();
                timer.Start();
            });
        }

        private static MessageBoxResult Show(string message, string title, MessageBoxButton button, MessageBoxImage icon)
        {
            // Returns the pressed button through the dispatcher call, so a caller on any thread
            // gets the answer.
            return Application.Current.Dispatcher.Invoke(() => MessageBox.Show(message, title ?? string.Empty, button, icon));
        }

        /// <summary>
        /// Ties the Loading window to IProgressDialog: PercentComplete goes to the view model, and
        /// Dispose closes the window.
        /// </summary>
        private sealed class LoadingDialog : IProgressDialog
        {
            private readonly ProgressViewModel _viewModel;
            private readonly Window _window;

            public LoadingDialog(ProgressViewModel viewModel, Window window)
            {
                _viewModel = viewModel;
                _window = window;
            }

            public int PercentComplete
            {
                get => _viewModel.PercentComplete;
                set => _viewModel.PercentComplete = value;
            }

            public void Dispose()
            {
                // Closes through the window's own dispatcher, so it can be disposed from a worker
                // thread.
                _window.Dispatcher.Invoke(_window.Close);
            }
        }
    }
}
