/*
 * Calls the view model's OnLoaded when the view loads.
 */
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the BTA-X00: BTAX00FactoryViewModel.</summary>
    public partial class BTAX00FactoryView : MvxWpfView
    {
        public BTAX00FactoryView()
        {
            InitializeComponent();
            // Loaded can fire again whenever the view re-enters the tree; a null DataContext, or
            // one of another type, skips the call.
            Loaded += (s, e) => (DataContext as BTAX00FactoryViewModel)?.OnLoaded();
        }
    }
}
