/*
 * Builds the markup, then on every Loaded event, which WPF can raise more than once, calls
 * OnLoaded on an SP380FactoryViewModel DataContext.
 */
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>SP380 factory tab.</summary>
    public partial class SP380FactoryView : MvxWpfView
    {
        public SP380FactoryView()
        {
            InitializeComponent();
            Loaded += (s, e) => (DataContext as SP380FactoryViewModel)?.OnLoaded();
        }
    }
}
