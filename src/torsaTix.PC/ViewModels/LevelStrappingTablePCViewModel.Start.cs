/*
 * Builds the strapping table view from the level master, the unit, the product type and the serial
 * number. The enabled/disabled choice is a dictionary from the localized labels to their flags,
 * and its keys are the list that is shown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ReactiveUI;
using torsaTix.Model;
using torsaTix.Modbus;
using torsaTix.PC.Properties;

namespace torsaTix.PC.ViewModels
{
    /// <summary>The strapping table of a level sensor, opened from its factory tab over the tab's master.</summary>
    public partial class LevelStrappingTablePCViewModel
    {
        public LevelStrappingTablePCViewModel(LevelModbusBleMaster master, MetricUnit unit, string productType, string serialNumber)
        {
            _levelRtuMaster = master;
            _metricUnit = unit;
            PruductType = productType;
            SerialNumber = serialNumber;
            HeightHeader = Resources.Straping_Height_Display;
            VolumeHeader = Resources.Straping_Volume_Display;
            _displayStrappingTables = new Dictionary<string, bool> { [Resources.G_Enabled] = true, [Resources.G_Disabled] = false };
            DisplayStrappingTable = _displayStrappingTables.Keys.ToList();
            // SetCommand runs SetAsync only while setReady allows it.
            SetCommand = ReactiveCommand.CreateFromTask(SetAsync, setReady);
            // WhenAnyValue emits the current value on subscribing and then every change, so
            // ChangeStrappingTable also runs once at construction.
            this.WhenAnyValue(x => x.DisplayStrappingTableEnabled).Subscribe(ChangeStrappingTable);
        }
    }
}
