/*
 * Backs a PC screen that shows and edits a tank strapping table of up to sixteen height/volume
 * rows, read from and written to a level device through _levelRtuMaster. StartPage loads the
 * device settings into the shared settings field and picks the display label for the enabled flag.
 * It then converts each row to the current metric unit and pushes it into the Height1–16 and
 * Volume1–16 string properties by name, through the reflection indexer, and finally signals
 * setReady. SetAsync reads those same sixteen properties back, parses and converts them, renumbers
 * the rows it keeps and writes settings to the device. StartPage has to run first, because
 * SetAsync modifies and resends the settings object it loaded.
 */
using torsaTix.Modbus;
using System;
using System.Linq;
using MvvmCross.ViewModels;
using System.Collections.Generic;
using ReactiveUI;
using System.Reactive.Subjects;
using System.Threading.Tasks;
using torsaTix.PC.Helpers;
using torsaTix.Model;
using System.Windows;
using System.Reactive.Linq;

namespace torsaTix.PC.ViewModels
{
    public partial class LevelStrappingTablePCViewModel : MvxViewModel
    {
        /// <summary>
        /// Device link used by StartPage and SetAsync; when it is null both skip all device work,
        /// though StartPage still signals setReady.
        /// </summary>
        protected LevelModbusBleMaster _levelRtuMaster;
        string _pruductType;
        public string PruductType
        {
            get => _pruductType;
            set
            {
                // The comparison ignores case, so assigning a value that differs only in letter
                // case neither stores it nor raises PropertyChanged; every string setter in this
                // class follows the same rule.
                if (string.Equals(_pruductType, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _pruductType = value;
                RaisePropertyChanged(() => PruductType);
            }
        }

        string _serialNumber;
        public string SerialNumber
        {
            get => _serialNumber;
            set
            {
                if (string.Equals(_serialNumber, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _serialNumber = value;
                RaisePropertyChanged(() => SerialNumber);
            }
        }

        string _heightHeader;
        public string HeightHeader
        {
            get => _heightHeader;
            set
            {
                if (string.Equals(_heightHeader, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _heightHeader = value;
                RaisePropertyChanged(() => HeightHeader);
            }
        }

        string _volumeHeader;
        public string VolumeHeader
        {
            get => _volumeHeader;
            set
            {
                if (string.Equals(_volumeHeader, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _volumeHeader = value;
                RaisePropertyChanged(() => VolumeHeader);
            }
        }

        bool _strappingTableEnabled;
        public bool StrappingTableEnabled
        {
            get { return _strappingTableEnabled; }
            set
            {
                if (_strappingTableEnabled == value) { return; }
                _strappingTableEnabled = value;
                RaisePropertyChanged(() => StrappingTableEnabled);
            }
        }

        string _displayStrappingTableEnabled;
        public string DisplayStrappingTableEnabled
        {
            get { return _displayStrappingTableEnabled; }
            set
            {
                if (string.Equals(_displayStrappingTableEnabled, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _displayStrappingTableEnabled = value;
                RaisePropertyChanged(() => DisplayStrappingTableEnabled);
            }
        }


        List<string> _displayStrappingTable;
        public List<string> DisplayStrappingTable
        {
            get { return _displayStrappingTable; }
            set
            {
                // List does not override Equals, so this is a reference check: assigning a new
                // list with the same contents still notifies, while changing the current list in
                // place raises nothing.
                if (Equals(_displayStrappingTable, value)) { return; }
                _displayStrappingTable = value;
                RaisePropertyChanged(() => DisplayStrappingTable);
            }
        }

        /// <summary>
        /// Maps each display label of the enabled choice to its bool; StartPage looks up a label by
        /// value and ChangeStrappingTable looks up a value by label. With two labels for the same
        /// bool, StartPage takes the first one the dictionary yields.
        /// </summary>
        Dictionary<string, bool> _displayStrappingTables;
        /// <summary>
        /// Selects the unit conversions applied in GetHeightForMetricUnit, GetVolumeForMetricUnit
        /// and SetAsync.
        /// </summary>
        MetricUnit _metricUnit;
        /// <summary>
        /// Settings object loaded by StartPage, then modified and sent back by SetAsync; its Items
        /// are replaced only when the table is enabled.
        /// </summary>
        StrappingTableSettings settings;
        ReactiveCommand _setCommand;
        /// <summary>
        /// Exposed for binding; only this class and its subclasses can replace the command.
        /// </summary>
        public ReactiveCommand SetCommand
        {
            get => _setCommand;
            protected set
            {
                if (Equals(_setCommand, value)) { return; }
                _setCommand = value;
                RaisePropertyChanged(() => SetCommand);
            }
        }

        /// <summary>
        /// Turns a stored row height into display text for the current unit. The value goes through
        /// Metrics.Inch2Mm and is then divided by 10 for CentimeterLiter or 1000 for MeterLiter,
        /// while InchGallon shows it unconverted. The decimal count comes from LengthDecimal, so a
        /// result of 2 builds the format "F2" and a value of 12.3 shows as "12.30". Any other unit
        /// falls back to plain ToString with no fixed decimals.
        /// </summary>
        public string GetHeightForMetricUnit(StrappingTableItem item)
        {
            if (_metricUnit == MetricUnit.CentimeterLiter)
            {
                return (Metrics.Inch2Mm(item.Height) / 10f).ToString(string.Format("F{0}", _metricUnit.LengthDecimal()));
            }
            else if (_metricUnit == MetricUnit.MeterLiter)
            {
                return (Metrics.Inch2Mm(item.Height) / 1000f).ToString(string.Format("F{0}", _metricUnit.LengthDecimal()));
            }
            else if (_metricUnit == MetricUnit.InchGallon)
            {
                return item.Height.ToString(string.Format("F{0}", _metricUnit.LengthDecimal()));
            }
            return item.Height.ToString();
        }

        /// <summary>
        /// Volume counterpart: for both CentimeterLiter and MeterLiter the stored volume goes
        /// through Metrics.GallonM3 and is multiplied by 1000, InchGallon shows the raw value, and
        /// VolumeDecimal sets the decimals; other units use plain ToString.
        /// </summary>
        public string GetVolumeForMetricUnit(StrappingTableItem item)
        {
            if (_metricUnit == MetricUnit.CentimeterLiter)
            {
                return (Metrics.GallonM3(item.Volume) * 1000f).ToString(string.Format("F{0}", _metricUnit.VolumeDecimal()));
            }
            else if (_metricUnit == MetricUnit.MeterLiter)
            {
                return (Metrics.GallonM3(item.Volume) * 1000f).ToString(string.Format("F{0}", _metricUnit.VolumeDecimal()));
            }
            else if (_metricUnit == MetricUnit.InchGallon)
            {
                return item.Volume.ToString(string.Format("F{0}", _metricUnit.VolumeDecimal()));
            }
            return item.Volume.ToString();
        }

        /// <summary>
        /// Reads or writes a public property of this class by name, so StartPage and SetAsync can
        /// address Height1…Height16 and Volume1…Volume16 in a loop. A name with no matching
        /// property makes GetProperty return null, and the access then throws
        /// NullReferenceException; setting a value whose type does not match the property makes
        /// SetValue throw.
        /// </summary>
        public object this[string propertyname]
        {
            get { return typeof(LevelStrappingTablePCViewModel).GetProperty(propertyname).GetValue(this, null); }
            set { typeof(LevelStrappingTablePCViewModel).GetProperty(propertyname).SetValue(this, value, null); }
        }

        /// <summary>
        /// Loads the strapping table from the device into the bound properties; SetAsync later
        /// writes back the settings object loaded here.
        /// </summary>
        public async Task StartPage()
        {
            if (_levelRtuMaster != null)
            {

                settings = await _levelRtuMaster.GetStrappinTableSettings();
                // A null reply counts as disabled.
                StrappingTableEnabled = settings != null && settings.Enabled;
                // Reverse lookup of the label for the current flag; if no entry has that value,
                // FirstOrDefault returns a default pair whose Key is null, so the label becomes
                // null.
                var data = _displayStrappingTables.FirstOrDefault(kv => kv.Value == StrappingTableEnabled);
                DisplayStrappingTableEnabled = data.Key;

                if (settings != null && settings.Enabled)
                {
                    foreach (var item in settings.Items)
                    {
                        // Only sixteen Height/Volume property pairs exist, so rows with a higher
                        // ID are dropped instead of reaching the indexer with a name it cannot
                        // resolve.
                        if (item.ID > 16)
                        {
                            continue;
                        }
                        // Values are set by property name: a row with ID 3 writes Height3 and
                        // Volume3.
                        this["Height" + item.ID.ToString()] = GetHeightForMetricUnit(item);
                        this["Volume" + item.ID.ToString()] = GetVolumeForMetricUnit(item);
                        // Raised explicitly because the setters stay silent when the new text
                        // equals the old one ignoring case, so the view still refreshes every
                        // loaded row.
                        RaisePropertyChanged("Height" + item.ID.ToString());
                        RaisePropertyChanged("Volume" + item.ID.ToString());
                    }
                }
            }
            // Signals readiness on every call, including when there is no device link or the table
            // is disabled.
            setReady.OnNext(true);
        }
        /// <summary>
        /// Starts as false so subscribers see not-ready until the first StartPage completes; being
        /// a BehaviorSubject, it replays the latest value to late subscribers.
        /// </summary>
        BehaviorSubject<bool> setReady = new BehaviorSubject<bool>(false);
        string _height1;
        public string Height1
        {
            get => _height1;
            set
            {
                if (string.Equals(_height1, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _height1 = value;
                RaisePropertyChanged(() => Height1);
            }
        }
        string _height2;
        public string Height2
        {
            get => _height2;
            set
            {
                if (string.Equals(_height2, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _height2 = value;
                RaisePropertyChanged(() => Height2);
            }
        }
        string _height3;
        public string Height3
        {
            get => _height3;
            set
            {
                if (string.Equals(_height3, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _height3 = value;
                RaisePropertyChanged(() => Height3);
            }
        }
        string _height4;
        public string Height4
        {
            get => _height4;
            set
            {
                if (string.Equals(_height4, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _height4 = value;
                RaisePropertyChanged(() => Height4);
            }
        }
        string _height5;
        public string Height5
        {
            get => _height5;
            set
            {
                if (string.Equals(_height5, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _height5 = value;
                RaisePropertyChanged(() => Height5);
            }
        }
        string _height6;
        public string Height6
        {
            get => _height6;
            set
            {
                if (string.Equals(_height6, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _height6 = value;
                RaisePropertyChanged(() => Height6);
            }
        }
        string _height7;
        public string Height7
        {
            get => _height7;
            set
            {
                if (string.Equals(_height7, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _height7 = value;
                RaisePropertyChanged(() => Height7);
            }
        }
        string _height8;
        public string Height8
        {
            get => _height8;
            set
            {
                if (string.Equals(_height8, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _height8 = value;
                RaisePropertyChanged(() => Height8);
            }
        }
        string _height9;
        public string Height9
        {
            get => _height9;
            set
            {
                if (string.Equals(_height9, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _height9 = value;
                RaisePropertyChanged(() => Height9);
            }
        }
        string _height10;
        public string Height10
        {
            get => _height10;
            set
            {
                if (string.Equals(_height10, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _height10 = value;
                RaisePropertyChanged(() => Height10);
            }
        }
        string _height11;
        public string Height11
        {
            get => _height11;
            set
            {
                if (string.Equals(_height11, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _height11 = value;
                RaisePropertyChanged(() => Height11);
            }
        }
        string _height12;
        public string Height12
        {
            get => _height12;
            set
            {
                if (string.Equals(_height12, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _height12 = value;
                RaisePropertyChanged(() => Height12);
            }
        }
        string _height13;
        public string Height13
        {
            get => _height13;
            set
            {
                if (string.Equals(_height13, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _height13 = value;
                RaisePropertyChanged(() => Height13);
            }
        }
        string _height14;
        public string Height14
        {
            get => _height14;
            set
            {
                if (string.Equals(_height14, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _height14 = value;
                RaisePropertyChanged(() => Height14);
            }
        }
        string _height15;
        public string Height15
        {
            get => _height15;
            set
            {
                if (string.Equals(_height15, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _height15 = value;
                RaisePropertyChanged(() => Height15);
            }
        }
        string _height16;
        public string Height16
        {
            get => _height16;
            set
            {
                if (string.Equals(_height16, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _height16 = value;
                RaisePropertyChanged(() => Height16);
            }
        }
        string _volume1;
        public string Volume1
        {
            get => _volume1;
            set
            {
                if (string.Equals(_volume1, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _volume1 = value;
                RaisePropertyChanged(() => Volume1);
            }
        }
        string _volume2;
        public string Volume2
        {
            get => _volume2;
            set
            {
                if (string.Equals(_volume2, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _volume2 = value;
                RaisePropertyChanged(() => Volume2);
            }
        }
        string _volume3;
        public string Volume3
        {
            get => _volume3;
            set
            {
                if (string.Equals(_volume3, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _volume3 = value;
                RaisePropertyChanged(() => Volume3);
            }
        }
        string _volume4;
        public string Volume4
        {
            get => _volume4;
            set
            {
                if (string.Equals(_volume4, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _volume4 = value;
                RaisePropertyChanged(() => Volume4);
            }
        }
        string _volume5;
        public string Volume5
        {
            get => _volume5;
            set
            {
                if (string.Equals(_volume5, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _volume5 = value;
                RaisePropertyChanged(() => Volume5);
            }
        }
        string _volume6;
        public string Volume6
        {
            get => _volume6;
            set
            {
                if (string.Equals(_volume6, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _volume6 = value;
                RaisePropertyChanged(() => Volume6);
            }
        }
        string _volume7;
        public string Volume7
        {
            get => _volume7;
            set
            {
                if (string.Equals(_volume7, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _volume7 = value;
                RaisePropertyChanged(() => Volume7);
            }
        }
        string _volume8;
        public string Volume8
        {
            get => _volume8;
            set
            {
                if (string.Equals(_volume8, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _volume8 = value;
                RaisePropertyChanged(() => Volume8);
            }
        }
        string _volume9;
        public string Volume9
        {
            get => _volume9;
            set
            {
                if (string.Equals(_volume9, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _volume9 = value;
                RaisePropertyChanged(() => Volume9);
            }
        }
        string _volume10;
        public string Volume10
        {
            get => _volume10;
            set
            {
                if (string.Equals(_volume10, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _volume10 = value;
                RaisePropertyChanged(() => Volume10);
            }
        }
        string _volume11;
        public string Volume11
        {
            get => _volume11;
            set
            {
                if (string.Equals(_volume11, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _volume11 = value;
                RaisePropertyChanged(() => Volume11);
            }
        }
        string _volume12;
        public string Volume12
        {
            get => _volume12;
            set
            {
                if (string.Equals(_volume12, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _volume12 = value;
                RaisePropertyChanged(() => Volume12);
            }
        }
        string _volume13;
        public string Volume13
        {
            get => _volume13;
            set
            {
                if (string.Equals(_volume13, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _volume13 = value;
                RaisePropertyChanged(() => Volume13);
            }
        }
        string _volume14;
        public string Volume14
        {
            get => _volume14;
            set
            {
                if (string.Equals(_volume14, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _volume14 = value;
                RaisePropertyChanged(() => Volume14);
            }
        }
        string _volume15;
        public string Volume15
        {
            get => _volume15;
            set
            {
                if (string.Equals(_volume15, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _volume15 = value;
                RaisePropertyChanged(() => Volume15);
            }
        }
        string _volume16;
        public string Volume16
        {
            get => _volume16;
            set
            {
                if (string.Equals(_volume16, value, StringComparison.OrdinalIgnoreCase)) { return; }
                _volume16 = value;
                RaisePropertyChanged(() => Volume16);
            }
        }
        /// <summary>
        /// Collects the sixteen edited rows, converts them back and writes the settings to the
        /// device, then reports success or the exception message in a message box. If StartPage has
        /// not loaded settings, the first assignment throws and the outer catch reports it.
        /// </summary>
        public async Task SetAsync()
        {
            if (_levelRtuMaster != null)
            {
                try
                {
                    settings.Enabled = StrappingTableEnabled;
                    if (StrappingTableEnabled == true)
                    {
                        List<StrappingTableItem> setting = new List<StrappingTableItem>();

                        // Rows are read in order from 1 to 16; a row is kept only when both its
                        // height text and its volume text parse as float under the current
                        // culture.
                        for (int item = 1; item <= 16; item++)
                        {
                            try
                            {
                                // A property still holding null makes ToString throw here; the
                                // empty catch below then skips that row as well.
                                if (float.TryParse(this["Height" + item.ToString()].ToString(), out float height)
                                && float.TryParse(this["Volume" + item.ToString()].ToString(), out float volume))
                                {
                                    // Converts the typed values to the form sent to the device.
                                    // CentimeterLiter divides the height by 100 (150 becomes 1.5)
                                    // and keeps the volume. InchGallon passes the height through
                                    // Inch2Mm and then divides by 1000, and the volume through
                                    // GallonM3 and then multiplies by 1000. MeterLiter sends both
                                    // as typed.
                                    if (_metricUnit == MetricUnit.CentimeterLiter)
                                    {
                                        height = height / 100f;
                                    }
                                    else if (_metricUnit == MetricUnit.InchGallon)
                                    {
                                        height = Metrics.Inch2Mm(height) / 1000f;
                                        volume = Metrics.GallonM3(volume) * 1000f;
                                    }
                                    // IDs are renumbered from the kept rows, so gaps close up:
                                    // filled rows 1, 2 and 4 are sent as IDs 1, 2 and 3.
                                    setting.Add(new StrappingTableItem() { ID = setting.Count + 1, Height = height, Volume = volume });
                                }
                            }
                            catch { }
                        }
                        settings.Items = setting;
                        // At most sixteen rows are kept, so the count always fits in a ushort.
                        settings.ItemNum = (ushort)setting.Count;
                    }
                    else
                    {
                        // When the table is disabled only the count is cleared; Items keeps
                        // whatever was loaded last.
                        settings.ItemNum = 0;
                    }

                    // Write errors and any exception above reach the catch below, which shows the
                    // message instead of letting it propagate.
                    await _levelRtuMaster.SetStrappinTableSettings(settings);
                    MessageBox.Show(TranslateHelper.GetString("Straping_Updated"), TranslateHelper.GetString("G_Message"), MessageBoxButton.OK, MessageBoxImage.Information);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, TranslateHelper.GetString("Error"), MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        /// <summary>
        /// Maps a chosen display label back to the enabled flag; null, empty or unknown labels
        /// leave the flag unchanged.
        /// </summary>
        private void ChangeStrappingTable(string strappingtableenabled)
        {
            if (string.IsNullOrEmpty(strappingtableenabled))
            {
                return;
            }
            if (!_displayStrappingTables.ContainsKey(strappingtableenabled))
            {
                return;
            }
            StrappingTableEnabled = _displayStrappingTables[strappingtableenabled];
        }
    }
}
