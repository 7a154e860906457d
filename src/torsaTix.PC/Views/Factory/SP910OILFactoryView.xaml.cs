using System.Windows;
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the SP910OIL: SP910OILFactoryViewModel.</summary>
    public partial class SP910OILFactoryView : MvxWpfView
    {
        public SP910OILFactoryView()
        {
            InitializeComponent();
        }

        private void View_Loaded(object sender, RoutedEventArgs e) => (DataContext as SP910OILFactoryViewModel)?.OnLoaded();
    }
}
