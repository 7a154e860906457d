/*
 * Builds the view from its markup; View_Loaded calls OnLoaded on DataContext when it is an
 * SP505FactoryViewModel, else does nothing.
 */
using System.Windows;
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the SP505 group: SP505FactoryViewModel.</summary>
    public partial class SP505FactoryView : MvxWpfView
    {
        public SP505FactoryView()
        {
            InitializeComponent();
        }

        private void View_Loaded(object sender, RoutedEventArgs e) => (DataContext as SP505FactoryViewModel)?.OnLoaded();
    }
}
