/*
 * Builds the markup, then on every Loaded event, which WPF can raise more than once, calls
 * OnLoaded on an SP380PFactoryViewModel DataContext.
 */
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>SP380P factory tab.</summary>
    public partial class SP380PFactoryView : MvxWpfView
    {
        public SP380PFactoryView()
        {
            InitializeComponent();
            Loaded += (s, e) => (DataContext as SP380PFactoryViewModel)?.OnLoaded();
        }
    }
}
