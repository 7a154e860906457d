/*
 * Code-behind for a WPF user control whose grid load handler fills NdsaNameFalg with Invalid and
 * Valid once, then selects Invalid.
 */
using System.Windows;
using System.Windows.Controls;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>
    /// SP395NdsaControl.xaml 的交互逻辑
    /// </summary>
    public partial class SP395NdsaControl : UserControl
    {
        /// <summary>
        /// Guards the fill, because WPF can raise Loaded again when the control re-enters the
        /// visual tree.
        /// </summary>
        bool _loaded = false;

        public SP395NdsaControl()
        {
            this.InitializeComponent();
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            if (!_loaded)
            {
                NdsaNameFalg.Items.Add("Invalid");
                NdsaNameFalg.Items.Add("Valid");
                NdsaNameFalg.SelectedIndex = 0;

                _loaded = true;
            }
        }
    }
}
