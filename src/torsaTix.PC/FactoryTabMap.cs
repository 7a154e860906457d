/*
 * Maps a product id to the factory tab view model built for it. CreateFactoryTab walks the Tabs
 * list in order and builds the tab from the first entry whose predicate accepts the id. Because
 * the first match wins, an earlier entry takes any id that a later entry would also accept. When
 * no entry matches, the caller gets null. The notice tab does not depend on the product and is
 * built separately.
 */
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
        /// <summary>
        /// Each entry pairs a predicate on the product id with a factory that takes the device and
        /// the id. The ST590 entry and the corrosion/ST500xx entry differ from the rest: they pass
        /// the device's ModbusRtuMaster and a new DevicePageParameter that holds only ProductId.
        /// The SP910 entry excludes SP910OIL, so that id always goes to its own entry further down
        /// the list, wherever that entry sits.
        /// </summary>
        private static readonly List<(Func<ProductId, bool> IsProduct, Func<ModbusRtuDevice, ProductId, ModbusDeviceTabViewModel> Create)> Tabs =
            new List<(Func<ProductId, bool>, Func<ModbusRtuDevice, ProductId, ModbusDeviceTabViewModel>)>
            {
                (id => id.IsSP710PP(), (device, id) => new ViewModels.SP710PPFactoryViewModel(device, id)),
                (id => id.IsSp380(), (device, id) => new ViewModels.SP380FactoryViewModel(device, id)),
                (id => id.IsSp380P(), (device, id) => new ViewModels.SP380PFactoryViewModel(device, id)),
                (id => id == ProductId.LS202 || id == ProductId.LS200, (device, id) => new LevelSensorFactoryViewModel(device, id)),
                (id => id.IsLSP100Series() || id.IsLSP101Series(), (device, id) => new PressLevelSensorFactoryViewModel(device, id)),
                (id => id.IsSP710(), (device, id) => new ViewModels.SP710FactoryViewModel(device, id)),
                (id => id.IsSP700() || id.IsSP700B(), (device, id) => new ViewModels.Sp700FactoryViewModel(device, id)),
                (id => id == ProductId.SP710P, (device, id) => new ViewModels.SP710PFactoryViewModel(device, id)),
                (id => id.IsSp200(), (device, id) => new ViewModels.SP200FactoryViewModel(device, id)),
                (id => id.IsSp210(), (device, id) => new ViewModels.SP210FactoryViewModel(device, id)),
                (id => id.IsSp910() && id != ProductId.SP910OIL, (device, id) => new ViewModels.SP910FactoryViewModel(device, id)),
                (id => id == ProductId.SP308, (device, id) => new ViewModels.SP308FactoryViewModel(device, id)),
                (id => id.IsSp600(), (device, id) => new ViewModels.SP600FactoryViewModel(device, id)),
                (id => id.IsSp505(), (device, id) => new ViewModels.SP505FactoryViewModel(device, id)),
                (id => id.IsHM1700(), (device, id) => new ViewModels.HM1700FactoryViewModel(device, id)),
                (id => id == ProductId.SP800 || id == ProductId.SP1900, (device, id) => new ViewModels.SP800FactoryViewModel(device, id)),
                (id => id == ProductId.SP910OIL, (device, id) => new ViewModels.SP910OILFactoryViewModel(device, id)),
                (id => id == ProductId.BTA100, (device, id) => new ViewModels.BTA100FactoryViewModel(device, id)),
                (id => id == ProductId.BTAX00, (device, id) => new ViewModels.BTAX00FactoryViewModel(device, id)),
                (id => id.IsBTA400(), (device, id) => new ViewModels.BTAXXXFactoryViewModel(device, id)),
                (id => id == ProductId.MA_BLE_2 || id == ProductId.PPP4 || id == ProductId.MA_WB, (device, id) => new ViewModels.MaBle2FactoryViewModel(device, id)),
                (id => id == ProductId.UC50, (device, id) => new ViewModels.UC50FactoryViewModel(device, id)),
                (id => id == ProductId.ST590, (device, id) => new ViewModels.Probe.ST590FactoryViewModel(device.ModbusRtuMaster, new DevicePageParameter { ProductId = id })),
                (id => id == ProductId.SP400 || id == ProductId.SP400NCA, (device, id) => new ViewModels.SP400FactoryViewModel(device, id)),
                (id => id == ProductId.SP360, (device, id) => new ViewModels.SP360FactoryViewModel(device, id)),
                (id => id.IsSp350() || id.IsSp355(), (device, id) => new ViewModels.SP350FactoryViewModel(device, id)),
                (id => id == ProductId.EM400 || id == ProductId.EM401, (device, id) => new ViewModels.EM400FactoryViewModel(device, id)),
                (id => id.IsSp395(), (device, id) => new ViewModels.SP395FactoryViewModel(device, id)),
                (id => id.IsCorrosion() || id.IsST500xx(), (device, id) => new ViewModels.Probe.Cr200FactoryViewModel(device.ModbusRtuMaster, new DevicePageParameter { ProductId = id })),
            };

        /// <summary>
        /// The scan is linear and stops at the first predicate that returns true. Only that entry's
        /// Create runs, so each call builds at most one view model.
        /// </summary>
        public ModbusDeviceTabViewModel CreateFactoryTab(ModbusRtuDevice device, ProductId id)
        {
            foreach (var tab in Tabs)
            {
                if (tab.IsProduct(id))
                {
                    return tab.Create(device, id);
                }
            }
            // No predicate accepted the id, so the product gets no factory tab.
            return null;
        }

        /// <summary>
        /// Returns a new notice view model on each call, whatever the product.
        /// </summary>
        public TabViewModel CreateNoticeTab()
        {
            return new SPxxxNoticeViewModel();
        }
    }
}
