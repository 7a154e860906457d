// Stand-in for MvvmDialogs: IDialogService showing WPF message boxes owned by the calling view model's
// window (the main window when none has it as DataContext), and the modal dialog view model interface.
using System.ComponentModel;
using System.Linq;
using System.Windows;

namespace MvvmDialogs
{
    public interface IModalDialogViewModel : INotifyPropertyChanged
    {
        bool? DialogResult { get; }
    }

    public interface IDialogService
    {
        MessageBoxResult ShowMessageBox(INotifyPropertyChanged ownerViewModel, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon);
    }

    public class DialogService : IDialogService
    {
        public MessageBoxResult ShowMessageBox(INotifyPropertyChanged ownerViewModel, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon)
        {
            var app = Application.Current;
            return app.Dispatcher.Invoke(() =>
            {
                var owner = app.Windows.OfType<Window>().FirstOrDefault(w => w.DataContext == ownerViewModel) ?? app.MainWindow;
                return owner != null
                    ? MessageBox.Show(owner, messageBoxText, caption, button, icon)
                    : MessageBox.Show(messageBoxText, caption, button, icon);
            });
        }
    }
}
