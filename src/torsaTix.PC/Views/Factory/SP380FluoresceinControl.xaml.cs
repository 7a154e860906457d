/*
 * Code-behind for a WPF user control that fills the FlcnNameFalg list with Invalid and Valid on
 * the first grid load and selects Invalid.
 */
using System.Windows;
using System.Windows.Controls;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>
    /// SP380FluoresceinControl.xaml 的交互逻辑
    /// </summary>
    public partial class SP380FluoresceinControl : UserControl
    {
        /// <summary>
        /// Stays true after the first fill, so later Loaded events add no duplicate items.
        /// </summary>
        bool _loaded = false;

        public SP380FluoresceinControl()
        {
            this.InitializeComponent();
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_loaded)
            {
                FlcnNameFalg.Items.Add("Invalid");
                FlcnNameFalg.Items.Add("Valid");
                FlcnNameFalg.SelectedIndex = 0;

                _loaded = true;
            }
        }
    }
}
