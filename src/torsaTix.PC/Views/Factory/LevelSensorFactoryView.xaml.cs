using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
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

        /// <summary>Keeps the data number within the sets the sensor stores.</summary>
        private void DataNum_SourceUpdated(object sender, DataTransferEventArgs e) => (DataContext as LevelSensorFactoryViewModel)?.DataNumChange();

        /// <summary>Opens the strapping table of this sensor over the tab's master, in the sensor's unit (UnitFlagIndex 0 in/gal, 1 m/L, 2 cm/L, as MetricUnit).</summary>
        private void StrappingTable_Click(object sender, RoutedEventArgs e)
        {
            var tab = (LevelSensorFactoryViewModel)DataContext;
            var table = new LevelStrappingTablePCViewModel(tab.ModbusRtuMaster as LevelModbusBleMaster, (MetricUnit)tab.UnitFlagIndex, tab.ProductId.ToString(), tab.SysSerial);
            Mvx.Resolve<IMvxNavigationService>().Navigate(table);
        }
    }
}
