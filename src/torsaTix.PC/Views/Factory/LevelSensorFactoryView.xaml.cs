using System.Windows.Controls;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>The level sensor factory tab: system, communication, parameters, calibration, main board, volume list, measurement and raw data.</summary>
    public partial class LevelSensorFactoryView : UserControl
    {
        public LevelSensorFactoryView()
        {
            InitializeComponent();
        }
    }
}
