using MvvmCross.Platforms.Wpf.Views;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the SP910 family: SP910FactoryViewModel.</summary>
    public partial class SP910FactoryView : MvxWpfView
    {
        public SP910FactoryView()
        {
            InitializeComponent();
        }
    }
}
