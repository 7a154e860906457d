/*
 * Builds the view from its markup; View_Loaded calls OnLoaded on DataContext when it is an
 * EM400FactoryViewModel, else does nothing.
 */
using System.Windows;
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the EM400 and EM401: EM400FactoryViewModel.</summary>
    public partial class EM400FactoryView : MvxWpfView
    {
        public EM400FactoryView()
        {
            InitializeComponent();
        }

        private void View_Loaded(object sender, RoutedEventArgs e) => (DataContext as EM400FactoryViewModel)?.OnLoaded();
    }
}
