/*
 * Code-behind of the pH/ORP reading tab, with no logic beyond loading its XAML.
 */
using System.Windows.Controls;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>The pH/ORP module's reading tab.</summary>
    public partial class pH_ORP_ReadingView : UserControl
    {
        public pH_ORP_ReadingView()
        {
            InitializeComponent();
        }
    }
}
