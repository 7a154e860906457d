/*
 * Code-behind for a WPF turbidity sensor view: when the Sample combo box raises Loaded, it fills
 * it once with three fixed sample choices, and other code reads the chosen label through
 * TurbidtyGetSample.
 */
using System.Windows;
using System.Windows.Controls;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>
    /// SP-910 浊度传感器控件
    /// </summary>
    public partial class SP910TurbidityControl : UserControl
    {

        // 是否样品已加载
        private bool SampleLoaded = false;

        /// <summary>
        /// 构造函数
        /// </summary>
        public SP910TurbidityControl()
        {
            InitializeComponent();
        }

        // 样品加载
        private void Sample_Loaded(object sender, RoutedEventArgs e)
        {
            if (!SampleLoaded)
            {
                Sample.Items.Add("DI");
                Sample.Items.Add("50 NTU");
                Sample.Items.Add("200 NTU");
                // Preselecting index 0 makes "DI" the default, so a sample is already chosen
                // before the user picks one.
                Sample.SelectedIndex = 0;
                //添加样品之后，更改为已经加载，防止选项叠加
                SampleLoaded = true;
            }

        }

        /// <summary>
        /// 获取样品信息
        /// </summary>
        /// <returns>样品信息</returns>
        public string TurbidtyGetSample()
        {
            // Returns the displayed label, such as "200 NTU", not its index.
            return Sample.Text;
        }

    }
}
