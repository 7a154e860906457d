/*
 * Builds the markup, then on every Loaded event, which WPF can raise more than once, calls
 * OnLoaded on an SP710PPFactoryViewModel DataContext.
 */
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>SP710PP factory tab: system, PTSA and polymer.</summary>
    public partial class SP710PPFactoryView : MvxWpfView
    {
        public SP710PPFactoryView()
        {
            InitializeComponent();
            Loaded += (s, e) => (DataContext as SP710PPFactoryViewModel)?.OnLoaded();
        }
    }
}
