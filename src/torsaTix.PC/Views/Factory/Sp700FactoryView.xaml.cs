using MvvmCross.Platforms.Wpf.Views;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the SP700 family: Sp700FactoryViewModel.</summary>
    public partial class Sp700FactoryView : MvxWpfView
    {
        public Sp700FactoryView()
        {
            InitializeComponent();
        }
    }
}
