/*
 * Button handlers forward clicks to the view model's async read and serial number jobs.
 */
using System.Windows;
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels.Probe;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the CR-200 and ST-500 probes: Cr200FactoryViewModel.</summary>
    public partial class Cr200FactoryView : MvxWpfView
    {
        public Cr200FactoryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The direct cast throws if DataContext is another type, and a null DataContext throws on
        /// the call. Because the handler is async void, exceptions from the awaited task reach the
        /// WPF dispatcher rather than a caller.
        /// </summary>
        private async void Read_Click(object sender, RoutedEventArgs e) => await ((Cr200FactoryViewModel)DataContext).StartTab();

        private async void SetSerialNum_Click(object sender, RoutedEventArgs e) => await ((Cr200FactoryViewModel)DataContext).SetSerialNum();
    }
}
