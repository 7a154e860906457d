/*
 * Builds the view from its markup; View_Loaded calls OnLoaded on DataContext when it is an
 * SP710FactoryViewModel, else does nothing.
 */
using System.Windows;
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the SP710 family: SP710FactoryViewModel.</summary>
    public partial class SP710FactoryView : MvxWpfView
    {
        public SP710FactoryView()
        {
            InitializeComponent();
        }

        private void View_Loaded(object sender, RoutedEventArgs e) => (DataContext as SP710FactoryViewModel)?.OnLoaded();
    }
}
