using System.Windows.Controls;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>The notice tab of a product without a factory tab.</summary>
    public partial class SPxxxNoticeView : UserControl
    {
        public SPxxxNoticeView()
        {
            InitializeComponent();
        }
    }
}
