/*
 * Builds the view from its markup; View_Loaded calls OnLoaded on DataContext when it is an
 * SP800FactoryViewModel, else does nothing.
 */
using System.Windows;
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the SP800 and SP1900: SP800FactoryViewModel.</summary>
    public partial class SP800FactoryView : MvxWpfView
    {
        public SP800FactoryView()
        {
            InitializeComponent();
        }

        private void View_Loaded(object sender, RoutedEventArgs e) => (DataContext as SP800FactoryViewModel)?.OnLoaded();
    }
}
