using System.Windows;
using System.Windows.Controls;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>The level sensor factory tab: system, communication, parameters, calibration, main board, volume list, measurement and raw data.</summary>
    public partial class LevelSensorFactoryView : UserControl
    {
        public LevelSensorFactoryView()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e) => (DataContext as LevelSensorFactoryViewModel)?.OnLoaded();
    }
}
