/*
 * Hosts SP395ViewModel as the "Factory" tab of DeviceTabManagerView.
 */
using System.Windows;
using System.Windows.Controls;

using MvvmCross.Platforms.Wpf.Presenters.Attributes;
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views
{
    [WpfUserControlPresentation(Parent = typeof(DeviceTabManagerView), DividerBrush = "#000000", Orientation = 1, TabHeading = "Factory")]
    public partial class SP395View : MvxWpfView<SP395ViewModel>
    {
        public SP395View()
        {
            InitializeComponent();
        }

        /// <summary>
        /// GotFocus bubbles, so focusing any child control also clears the log. OnLoaded reads the
        /// device only once, so later focus gains just empty the log.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            // Reset the log.
            ViewModel.Message = "";

            // Execute action in viewmodel.
            ViewModel.OnLoaded();
        }
    }
}
