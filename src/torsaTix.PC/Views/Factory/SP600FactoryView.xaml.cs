/*
 * Builds the view from its markup; View_Loaded calls OnLoaded on DataContext when it is an
 * SP600FactoryViewModel, else does nothing.
 */
using System.Windows;
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the SP600 group: SP600FactoryViewModel.</summary>
    public partial class SP600FactoryView : MvxWpfView
    {
        public SP600FactoryView()
        {
            InitializeComponent();
        }

        private void View_Loaded(object sender, RoutedEventArgs e) => (DataContext as SP600FactoryViewModel)?.OnLoaded();
    }
}
