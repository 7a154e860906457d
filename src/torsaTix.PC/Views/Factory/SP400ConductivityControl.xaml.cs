/*
 * Code-behind for a WPF user control that lists four resistor values as text in Resistor on its
 * first grid load and selects 210.
 */
using System.Windows;
using System.Windows.Controls;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>
    /// SP400ConductivityControl.xaml 的交互逻辑
    /// </summary>
    public partial class SP400ConductivityControl : UserControl
    {
        /// <summary>
        /// Set once the list is filled, so a repeated Loaded event does not append the four values
        /// again.
        /// </summary>
        bool Form_Loaded = false;

        public SP400ConductivityControl()
        {
            this.InitializeComponent();
        }

        private void Grid_Loaded(object sender, RoutedEventArgs e)
        {
            if (!Form_Loaded)
            {
                Resistor.Items.Add("210");
                Resistor.Items.Add("5110");
                Resistor.Items.Add("49900");
                Resistor.Items.Add("200000");
                Resistor.SelectedIndex = 0;
                Form_Loaded = true;
            }
        }
    }
}
