/*
 * Builds the view from its markup; View_Loaded calls OnLoaded on DataContext when it is an
 * SP400FactoryViewModel, else does nothing.
 */
using System.Windows;
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the SP400: SP400FactoryViewModel.</summary>
    public partial class SP400FactoryView : MvxWpfView
    {
        public SP400FactoryView()
        {
            InitializeComponent();
        }

        private void View_Loaded(object sender, RoutedEventArgs e) => (DataContext as SP400FactoryViewModel)?.OnLoaded();
    }
}
