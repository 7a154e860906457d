using MvvmCross.Platforms.Wpf.Views;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>Factory tab of the UC50: UC50FactoryViewModel.</summary>
    public partial class UC50FactoryView : MvxWpfView
    {
        public UC50FactoryView()
        {
            InitializeComponent();
        }
    }
}
