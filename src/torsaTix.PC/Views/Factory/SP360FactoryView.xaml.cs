/*
 * Builds the view from its markup; View_Loaded calls OnLoaded on DataContext when it is an
 * SP360FactoryViewModel, else does nothing.
 */
using System.Windows;
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the SP360: SP360FactoryViewModel.</summary>
    public partial class SP360FactoryView : MvxWpfView
    {
        public SP360FactoryView()
        {
            InitializeComponent();
        }

        private void View_Loaded(object sender, RoutedEventArgs e) => (DataContext as SP360FactoryViewModel)?.OnLoaded();
    }
}
