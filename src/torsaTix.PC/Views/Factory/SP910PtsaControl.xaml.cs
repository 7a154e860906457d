using System.Windows;
using System.Windows.Controls;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>
    /// SP-910 PTSA控件
    /// </summary>
    public partial class SP910PtsaControl : UserControl
    {

        /// <summary>
        /// 构造函数
        /// </summary>
        public SP910PtsaControl()
        {
            // Loads the XAML layout before any named element is touched.
            InitializeComponent();
        }

    }

}
