/*
 * Builds the view from its markup; View_Loaded calls OnLoaded on DataContext when it is an
 * SP210FactoryViewModel, else does nothing.
 */
using System.Windows;
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the SP210: SP210FactoryViewModel.</summary>
    public partial class SP210FactoryView : MvxWpfView
    {
        public SP210FactoryView()
        {
            InitializeComponent();
        }

        private void View_Loaded(object sender, RoutedEventArgs e) => (DataContext as SP210FactoryViewModel)?.OnLoaded();
    }
}
