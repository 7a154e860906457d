using MvvmCross.Platforms.Wpf.Views;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the SP710 family: SP710FactoryViewModel.</summary>
    public partial class SP710FactoryView : MvxWpfView
    {
        public SP710FactoryView()
        {
            InitializeComponent();
        }
    }
}
