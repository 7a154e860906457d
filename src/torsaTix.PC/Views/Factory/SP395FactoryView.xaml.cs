using MvvmCross.Platforms.Wpf.Views;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>SP395 factory tab: system, HST/NDSA (hardware before v1.5), PTSA and conductivity, data log.</summary>
    public partial class SP395FactoryView : MvxWpfView
    {
        public SP395FactoryView()
        {
            InitializeComponent();
            Loaded += (s, e) => (DataContext as SP395FactoryViewModel)?.OnLoaded();
        }
    }
}
