using System;
using System.Collections.Generic;
using torsaTix.Core;
using torsaTix.Core.DevicePageFactory;
using torsaTix.Core.ViewModels;
using torsaTix.Modbus;
using torsaTix.Model;
using torsaTix.PC.ViewModels;

namespace torsaTix.PC
{
    /// <summary>
    /// The app's map from product to the factory tab it creates. Each family adds its line to Tabs.
    /// </summary>
    public class FactoryTabMap : IFactoryTabMap
    {
        private static readonly List<(Func<ProductId, bool> IsProduct, Func<ModbusRtuDevice, ProductId, ModbusDeviceTabViewModel> Create)> Tabs =
            new List<(Func<ProductId, bool>, Func<ModbusRtuDevice, ProductId, ModbusDeviceTabViewModel>)>
            {
                (id => id.IsSP710PP(), (device, id) => new ViewModels.SP710PPFactoryViewModel(device, id)),
                (id => id.IsSp380(), (device, id) => new ViewModels.SP380FactoryViewModel(device, id)),
                (id => id.IsSp380P(), (device, id) => new ViewModels.SP380PFactoryViewModel(device, id)),
            };

        public ModbusDeviceTabViewModel CreateFactoryTab(ModbusRtuDevice device, ProductId id)
        {
            foreach (var tab in Tabs)
            {
                if (tab.IsProduct(id))
                {
                    return tab.Create(device, id);
                }
            }
            return null;
        }

        public TabViewModel CreateNoticeTab()
        {
            return new SPxxxNoticeViewModel();
        }
    }
}
