using System.Windows;
using System.Windows.Controls;
using MvvmCross;
using MvvmCross.Navigation;
using torsaTix.Modbus;
using torsaTix.Model;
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

        /// <summary>Opens the strapping table of this sensor over the tab's master.</summary>
        private void StrappingTable_Click(object sender, RoutedEventArgs e)
        {
            var tab = (LevelSensorFactoryViewModel)DataContext;
            var table = new LevelStrappingTablePCViewModel(tab.ModbusRtuMaster as LevelModbusBleMaster, MetricUnit.MeterLiter, tab.ProductId.ToString(), tab.SysSerial);
            Mvx.Resolve<IMvxNavigationService>().Navigate(table);
        }
    }
}
