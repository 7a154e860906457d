/*
 * Builds the view from its markup; View_Loaded calls OnLoaded on DataContext when it is an
 * SP350FactoryViewModel, else does nothing.
 */
using System.Windows;
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the SP350 and SP355: SP350FactoryViewModel.</summary>
    public partial class SP350FactoryView : MvxWpfView
    {
        public SP350FactoryView()
        {
            InitializeComponent();
        }

        private void View_Loaded(object sender, RoutedEventArgs e) => (DataContext as SP350FactoryViewModel)?.OnLoaded();
    }
}
