/*
 * Code-behind for a WPF user control that only builds the layout declared in its XAML.
 */
using System.Windows.Controls;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>
    /// SP395SysControl.xaml 的交互逻辑
    /// </summary>
    public partial class SP395SysControl : UserControl
    {
        public SP395SysControl()
        {
            this.InitializeComponent();
        }
    }
}
