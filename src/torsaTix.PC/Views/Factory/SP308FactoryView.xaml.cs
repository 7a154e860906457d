using MvvmCross.Platforms.Wpf.Views;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the SP308: SP308FactoryViewModel.</summary>
    public partial class SP308FactoryView : MvxWpfView
    {
        public SP308FactoryView()
        {
            InitializeComponent();
        }
    }
}
