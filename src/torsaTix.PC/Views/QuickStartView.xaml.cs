using System.Windows.Controls;

namespace torsaTix.PC.Views
{
    /// <summary>The quick-start page (QuickStartViewModel): the help page in a browser.</summary>
    public partial class QuickStartView : UserControl
    {
        public QuickStartView()
        {
            InitializeComponent();
        }
    }
}
