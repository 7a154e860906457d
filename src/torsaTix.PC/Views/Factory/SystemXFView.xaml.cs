using System.Windows.Controls;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>The system tab: the instrument's identity and versions.</summary>
    public partial class SystemXFView : UserControl
    {
        public SystemXFView()
        {
            InitializeComponent();
        }
    }
}
