/*
 * Code-behind of the ST-590 factory tab; besides building its XAML, it only hooks the view's
 * Loaded event to the view model.
 */
using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels.Probe;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the ST-590 probe: ST590FactoryViewModel.</summary>
    public partial class ST590FactoryView : MvxWpfView
    {
        public ST590FactoryView()
        {
            InitializeComponent();
            // WPF can raise Loaded more than once, so OnLoaded may run again; a DataContext of
            // another type is skipped.
            Loaded += (s, e) => (DataContext as ST590FactoryViewModel)?.OnLoaded();
        }
    }
}
