using System.Windows.Controls;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>The pressure level sensor factory tab: system, product number, parameters, unit, volume list, measurement and data log.</summary>
    public partial class PressLevelSensorFactoryView : UserControl
    {
        public PressLevelSensorFactoryView()
        {
            InitializeComponent();
        }
    }
}
