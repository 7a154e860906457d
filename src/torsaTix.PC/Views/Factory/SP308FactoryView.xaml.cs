/*
 * Builds the view from its markup; View_Loaded calls OnLoaded on DataContext when it is an
 * SP308FactoryViewModel, else does nothing.
 */
using System.Windows;
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the SP308: SP308FactoryViewModel.</summary>
    public partial class SP308FactoryView : MvxWpfView
    {
        public SP308FactoryView()
        {
            InitializeComponent();
        }

        private void View_Loaded(object sender, RoutedEventArgs e) => (DataContext as SP308FactoryViewModel)?.OnLoaded();
    }
}
