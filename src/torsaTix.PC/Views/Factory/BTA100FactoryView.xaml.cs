using MvvmCross.Platforms.Wpf.Views;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the BTA-100: BTA100FactoryViewModel.</summary>
    public partial class BTA100FactoryView : MvxWpfView
    {
        public BTA100FactoryView()
        {
            InitializeComponent();
        }
    }
}
