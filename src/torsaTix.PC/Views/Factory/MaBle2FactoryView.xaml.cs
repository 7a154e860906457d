using MvvmCross.Platforms.Wpf.Views;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the MA-BLE-2, PPP4 and MA-WB: MaBle2FactoryViewModel.</summary>
    public partial class MaBle2FactoryView : MvxWpfView
    {
        public MaBle2FactoryView()
        {
            InitializeComponent();
        }
    }
}
