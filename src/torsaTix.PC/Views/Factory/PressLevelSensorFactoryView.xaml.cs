using System.Windows;
using System.Windows.Controls;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC.Views.Factory
{
    /// <summary>The pressure level sensor factory tab: system, product number, parameters, unit, volume list, measurement and data log.</summary>
    public partial class PressLevelSensorFactoryView : UserControl
    {
        public PressLevelSensorFactoryView()
        {
            InitializeComponent();
        }

        private void OnLoaded(object sender, RoutedEventArgs e) => (DataContext as PressLevelSensorFactoryViewModel)?.OnLoaded();
    }
}
