/*
 * Builds the view from its markup; View_Loaded calls OnLoaded on DataContext when it is an
 * SP710PFactoryViewModel, else does nothing.
 */
using System.Windows;
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the SP710P: SP710PFactoryViewModel.</summary>
    public partial class SP710PFactoryView : MvxWpfView
    {
        public SP710PFactoryView()
        {
            InitializeComponent();
        }

        private void View_Loaded(object sender, RoutedEventArgs e) => (DataContext as SP710PFactoryViewModel)?.OnLoaded();
    }
}
