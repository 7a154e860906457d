/*
 * Code-behind of the SP700 factory tab: apart from building its XAML, it only passes the Loaded
 * event on to the view model.
 */
using System.Windows;
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the SP700 family: Sp700FactoryViewModel.</summary>
    public partial class Sp700FactoryView : MvxWpfView
    {
        public Sp700FactoryView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A null DataContext, or one that is not an Sp700FactoryViewModel, makes this do nothing.
        /// </summary>
        private void View_Loaded(object sender, RoutedEventArgs e) => (DataContext as Sp700FactoryViewModel)?.OnLoaded();
    }
}
