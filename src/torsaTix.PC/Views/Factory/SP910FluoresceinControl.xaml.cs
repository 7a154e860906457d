using System.Windows;
using System.Windows.Controls;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>
    /// SP-910 荧光素控件
    /// </summary>
    public partial class SP910FluoresceinControl : UserControl
    {

        /// <summary>
        /// 构造函数
        /// </summary>
        public SP910FluoresceinControl()
        {
            // Builds the elements declared in XAML; named fields are null until this runs.
            InitializeComponent();
        }

    }

}
