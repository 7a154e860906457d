/*
 * Builds the view from its markup; View_Loaded calls OnLoaded on DataContext when it is an
 * HM1700FactoryViewModel, else does nothing.
 */
using System.Windows;
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the HM1700 group: HM1700FactoryViewModel.</summary>
    public partial class HM1700FactoryView : MvxWpfView
    {
        public HM1700FactoryView()
        {
            InitializeComponent();
        }

        private void View_Loaded(object sender, RoutedEventArgs e) => (DataContext as HM1700FactoryViewModel)?.OnLoaded();
    }
}
