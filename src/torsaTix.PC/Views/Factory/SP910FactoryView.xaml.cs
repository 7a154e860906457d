/*
 * Builds the view from its markup; View_Loaded calls OnLoaded on DataContext when it is an
 * SP910FactoryViewModel, else does nothing.
 */
using System.Windows;
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the SP910 family: SP910FactoryViewModel.</summary>
    public partial class SP910FactoryView : MvxWpfView
    {
        public SP910FactoryView()
        {
            InitializeComponent();
        }

        private void View_Loaded(object sender, RoutedEventArgs e) => (DataContext as SP910FactoryViewModel)?.OnLoaded();
    }
}
