/*
 * Builds the settings view from its markup and adds no logic of its own.
 */
using System.Windows.Controls;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>The SP-3xx/4xx system settings tab.</summary>
    public partial class SP400SettingView : UserControl
    {
        public SP400SettingView()
        {
            InitializeComponent();
        }
    }
}
