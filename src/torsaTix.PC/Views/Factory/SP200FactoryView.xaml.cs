/*
 * Builds the view from its markup; View_Loaded calls OnLoaded on DataContext when it is an
 * SP200FactoryViewModel, else does nothing.
 */
using System.Windows;
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the SP200: SP200FactoryViewModel.</summary>
    public partial class SP200FactoryView : MvxWpfView
    {
        public SP200FactoryView()
        {
            InitializeComponent();
        }

        private void View_Loaded(object sender, RoutedEventArgs e) => (DataContext as SP200FactoryViewModel)?.OnLoaded();
    }
}
