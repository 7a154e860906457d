using System.Windows;
using System.Windows.Controls;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>
    /// SP-910 系统配置
    /// </summary>
    public partial class SP910SysControl : UserControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public SP910SysControl()
        {
            //初始化组件
            InitializeComponent();
        }

    }

}
