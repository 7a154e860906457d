using torsaTix.Core.ViewModels;
using torsaTix.Modbus;
using torsaTix.Model;

namespace torsaTix.Core.DevicePageFactory
{
    /// <summary>
    /// The app's map from product to the factory tab it creates; registered at setup, asked by the device pages
    /// (Core cannot name the app's tab classes).
    /// </summary>
    public interface IFactoryTabMap
    {
        /// <summary>The product's factory tab, or null when the product has none.</summary>
        ModbusDeviceTabViewModel CreateFactoryTab(ModbusRtuDevice device, ProductId id);

        /// <summary>The tab a page shows when its product has no factory tab.</summary>
        TabViewModel CreateNoticeTab();
    }
}
