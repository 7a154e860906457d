/*
 * Builds the prompt window and, once its DataContext becomes an IModalDialogViewModel, copies that
 * view model's DialogResult into the window's each time it changes, which closes a window shown
 * with ShowDialog.
 */
using System.ComponentModel;
using System.Windows;
using MvvmDialogs;

namespace torsaTix.PC.Views
{
    /// <summary>The prompt dialog; closes when its view model's DialogResult is set (OK).</summary>
    public partial class WpfUserDialogsPromptView : Window
    {
        public WpfUserDialogsPromptView()
        {
            InitializeComponent();
            DataContextChanged += (s, e) =>
            {
                if (e.NewValue is IModalDialogViewModel viewModel)
                {
                    viewModel.PropertyChanged += (o, args) =>
                    {
                        if (args.PropertyName == nameof(IModalDialogViewModel.DialogResult))
                        {
                            // Setting DialogResult on a window not shown modally throws
                            // InvalidOperationException.
                            DialogResult = viewModel.DialogResult;
                        }
                    };
                }
            };
        }
    }
}
