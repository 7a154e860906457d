/*
 * Backs the PC app's main window, which shows one device page at a time, chosen by the device the
 * user selects. The constructor builds the scan list, status bar and BLE connect view models,
 * starts on the quick start page, and hands itself to the WPF user dialog service. It listens for
 * DeviceItemMessage on the ReactiveUI MessageBus and routes each message to OnDeviceItemMessage.
 * That handler maps the item's product id to a page type, fills a DevicePageParameter, prepares
 * the page with the item's Modbus RTU device and sets ContentPage. Pages for some product groups
 * are kept in ContentPages by item key and reused; removing a list entry or clearing the selection
 * drops them.
 */
using MvvmCross.Navigation;
using MvvmCross.Presenters;
using System;
using System.Collections.Generic;
using System.Windows;
using torsaTix.Core;
using torsaTix.Core.ViewModels;
using torsaTix.Model;
using Acr.UserDialogs;
using torsaTix.PC.WpfUserDialog;
using MvvmCross;
using ReactiveUI;
using torsaTix.PC.Messages;
using System.IO;
using Splat;
using Windows.UI.Notifications;
using MvvmCross.Platforms.Wpf.Presenters;
using System.Windows.Controls;
using torsaTix.PC.ViewModels.Probe;
using MvvmCross.ViewModels;
using torsaTix.Core.ViewModels.SP910;

namespace torsaTix.PC.ViewModels
{
    /// <summary>
    /// Plain data row pairing a running number with a height and a volume value.
    /// </summary>
    public class VolumeListItem
    {
        public int No { get; set; }
        public float Height { get; set; }
        public float Volume { get; set; }
    }

    public class MainViewModel : torsaTix.Core.ViewModels.MainViewModel
    {
        private readonly MainWindow _mainWindow;
        private DeviceScanViewModel _DeviceScanViewModel;
        private ConnectionStatusBarViewModel _ConnectionStatusBarViewModel;
        private ConnectViaSystemBleViewModel _ConnectViaSystemBleViewModel;
        private SP360FactoryViewModel _SP360FactoryViewModel;
        private SP380FactoryViewModel _SP380FactoryViewModel;
        private PressLevelSensorFactoryViewModel _PressLevelSensorFactoryViewModel;
        private SP395ViewModel _SP395ViewModel;
        private SP395FactoryViewModel _SP395FactoryViewModel;
        private SP400FactoryViewModel _SP400FactoryViewModel;
        private EM400FactoryViewModel _EM400FactoryViewModel;

        private QuickStartViewModel _quickStartViewModel;

        public MainViewModel() : base(null)
        {
            // The scan list is created first so that its Devices collection exists before the
            // handler below is attached to it.
            DeviceScanViewModel = new DeviceScanViewModel(this);
            // a kept page goes with its list entry, so that a new connection gets a page over its own link
            DeviceScanViewModel.Devices.CollectionChanged += (s, e) =>
            {
                // OldItems is null for Add events, so the empty array makes the loop do nothing
                // then; removals pass each old item's Key so its kept page is discarded.
                foreach (ItemViewModel item in e.OldItems ?? Array.Empty<ItemViewModel>())
                    ContentPages.Remove(item.Key);
            };
            ConnectionStatusBarViewModel = new ConnectionStatusBarViewModel(this);
            ConnectViaSystemBleViewModel = new ConnectViaSystemBleViewModel(this);

            // The quick start page is held in a field because it is both the first page shown and
            // the page restored when the selection is cleared.
            _quickStartViewModel = new QuickStartViewModel();
            ContentPage = _quickStartViewModel;


            AboutuPelvorixCommand = ReactiveCommand.Create(() =>
            {
            });

            QuickStartCommand = ReactiveCommand.Create(() =>
            {
                // Opens the quick start help page by its file name through App.GotoHelp.
                App.GotoHelp("torsaTix-QuickStart.html");
            });
            MessageBus.Current.Listen<DeviceItemMessage>()
                .Subscribe(msg =>
                {
                    // Every device selection message published anywhere on the bus lands in this
                    // one handler.
                    OnDeviceItemMessage(msg);
                });

            ((Mvx.Resolve<IUserDialogs>() as WpfUserDialogs)).MainViewModel = this;
        }


        /// <summary>
        /// The else-if chain is tested in order and only the first matching branch runs, so a
        /// product id matched by several tests is handled by the earliest one. The first four
        /// branches and the level/BTA branch build a new page on each selection. The corrosion,
        /// probe, MA_485DB and power pack branches reuse a page already stored under the item's
        /// Key.
        /// </summary>
        void OnDeviceItemMessage(DeviceItemMessage msg)
        {
            // A message without an item means nothing is selected: the quick start page is shown
            // again and every kept page is dropped, so later selections start fresh.
            if (msg.ItemVm == null)
            {
                ContentPage = _quickStartViewModel;
                ContentPages.Clear();
                return;
            }

            var deviceItemViewModel = msg.ItemVm as DeviceItemViewModel;
            // Items that are not DeviceItemViewModel are ignored here, and the method returns
            // before the tab index reset at the end.
            if (deviceItemViewModel == null)
                return;



            // Shared parameters taken from the selected item; later branches may overwrite
            // FwVersion or add MetricUnit before the page is prepared.
            DevicePageParameter p = new DevicePageParameter()
            {
                ProductId = msg.ItemVm.ProductId,
                HardVersion = msg.ItemVm.HardVersion,
                FwVersion = msg.ItemVm.FwVersion,
                IsBoot = msg.IsInBoot,
                SerialNum = msg.ItemVm.SerialNumber,

                ModbusAddress = deviceItemViewModel.ModbusAddress,
            };

            if (msg.ItemVm.ProductId.IsEM400() || msg.ItemVm.ProductId.IsEM401())
            {
                // Within the EM400/EM401 group, an id that also tests as Sp355 gets no new page,
                // so the current ContentPage stays.
                if (!msg.ItemVm.ProductId.IsSp355())
                {
                    // The as cast passes null to the page when the item is not a
                    // Sp4XxItemViewModel.
                    SP4xxPageViewModel actualContentViewModel = new SP4xxPageViewModel(
                        msg.ItemVm as Sp4XxItemViewModel,
                         p
                    );
                    actualContentViewModel.ExplicitPrepareAsync(deviceItemViewModel.ModbusRtuDevice, p);
                    ContentPage = actualContentViewModel;
                } 
            }
            else if(msg.ItemVm.ProductId.IsSp395())
            {
                SP4xxPageViewModel actualContentViewModel = new SP4xxPageViewModel(
                     msg.ItemVm as Sp4XxItemViewModel,
                    p
                    );
                actualContentViewModel.ExplicitPrepareAsync(deviceItemViewModel.ModbusRtuDevice, p);
                ContentPage = actualContentViewModel;
            }
            else if (msg.ItemVm.ProductId.IsSp350() || msg.ItemVm.ProductId.IsSp400() ||
                msg.ItemVm.ProductId.IsSp360() || msg.ItemVm.ProductId.IsSp395() ||
                msg.ItemVm.ProductId.IsSp380() || msg.ItemVm.ProductId.IsSp380P() || msg.ItemVm.ProductId.IsSP710PP())
            {
                SP4xxPageViewModel actualContentViewModel = new SP4xxPageViewModel(
                     msg.ItemVm as Sp4XxItemViewModel,
                    p
                    );
                actualContentViewModel.ExplicitPrepareAsync(deviceItemViewModel.ModbusRtuDevice, p);
                ContentPage = actualContentViewModel;
            }
            else if (msg.ItemVm.ProductId.IsSp91X() && msg.ItemVm is Sp7X9XItemViewModel sp7x9x)
            {
                SP910ViewModel actualContentViewModel = new SP910ViewModel();
                // FwVersion is set again from the pattern-matched item, replacing the value copied
                // when p was built.
                p.FwVersion = sp7x9x.FwVersion;
                actualContentViewModel.ExplicitPrepareAsync(deviceItemViewModel.ModbusRtuDevice, p);
                ContentPage = actualContentViewModel;
            }
            else if ((msg.ItemVm.ProductId.IsSP710X() || msg.ItemVm.ProductId.IsSp700X() || msg.ItemVm.ProductId.IsHM1700()
                    || msg.ItemVm.ProductId.IsSp600() || msg.ItemVm.ProductId.IsSp505()
                    || msg.ItemVm.ProductId.IsSp210() 
                    || msg.ItemVm.ProductId.IsSp200())
                    && msg.ItemVm is Sp7X9XItemViewModel sp700)
            {
                SP700ViewModel actualContentViewModel = new SP700ViewModel();
                p.FwVersion = sp700.FwVersion;
                actualContentViewModel.ExplicitPrepareAsync(deviceItemViewModel.ModbusRtuDevice, p);
                ContentPage = actualContentViewModel;
            }
            else if (msg.ItemVm.ProductId.IsLevelSensor() || msg.ItemVm.ProductId == ProductId.BTA100 ||
                     msg.ItemVm.ProductId.IsBTAX00() || msg.ItemVm.ProductId.IsBTA400())
            {
                DevicePageViewModel content = null;
                // Level sensors also pass the item's metric unit setting, so the page starts in
                // the unit the list item uses.
                if (msg.ItemVm.ProductId.IsLevelSensor() && msg.ItemVm is LevelItemViewModel vm)
                {
                    p.FwVersion = vm.FwVersion;
                    p.MetricUnit = vm.UnitViewModel.MetricUnit;

                    content = new LevelPageViewModel();
                }
                else if (msg.ItemVm.ProductId == ProductId.BTA100)
                {
                    // BTA100, BTAX00 and BTA400/BTA400C all get the same Bta100PageViewModel page
                    // type.
                    content = new Bta100PageViewModel();
                }
                else if (msg.ItemVm.ProductId == ProductId.BTAX00)
                {
                    content = new Bta100PageViewModel();
                }
                else if (msg.ItemVm.ProductId == ProductId.BTA400 || msg.ItemVm.ProductId == ProductId.BTA400C)
                {
                    content = new Bta100PageViewModel();
                }

                content.ExplicitPrepareAsync(deviceItemViewModel.ModbusRtuDevice, p);
                ContentPage = content;
            }
            else if (msg.ItemVm.ProductId.IsCorrosion())
            {
                // A kept page is reused so that it keeps its state while the same device is
                // selected again; its entry lives until the device leaves the list or the
                // selection is cleared.
                if (ContentPages.ContainsKey(msg.ItemVm.Key))
                {
                    ContentPage = ContentPages[msg.ItemVm.Key];
                }
                else
                {
                    PcCorrosionPageViewModel content = new PcCorrosionPageViewModel();
                    content.ExplicitPrepareAsync(deviceItemViewModel.ModbusRtuDevice, p);
                    // The new page is stored before it is shown, so the next selection of this Key
                    // takes the reuse path.
                    ContentPages[msg.ItemVm.Key] = content;
                    ContentPage = content;
                }
            }
            else if (msg.ItemVm.ProductId.IsProbe())
            {
                // Same reuse-by-Key pattern as the corrosion branch, for probe devices.
                if (ContentPages.ContainsKey(msg.ItemVm.Key))
                {
                    ContentPage = ContentPages[msg.ItemVm.Key];
                }
                else
                {
                    ProbePageViewModel content = new ProbePageViewModel(null);
                    content.ExplicitPrepareAsync(deviceItemViewModel.ModbusRtuDevice, p);
                    ContentPages[msg.ItemVm.Key] = content;
                    ContentPage = content;
                }
            }
            else if (msg.ItemVm.ProductId == ProductId.MA_485DB)
            {
                // Same reuse-by-Key pattern, for MA_485DB devices.
                if (ContentPages.ContainsKey(msg.ItemVm.Key))
                {
                    ContentPage = ContentPages[msg.ItemVm.Key];
                }
                else
                {
                    Ma485dbPageViewModel content = new Ma485dbPageViewModel(null);
                    content.ExplicitPrepareAsync(deviceItemViewModel.ModbusRtuDevice, p);
                    ContentPages[msg.ItemVm.Key] = content;
                    ContentPage = content;
                }
            }
            else if ( msg.ItemVm.ProductId == ProductId.PPP4
                || msg.ItemVm.ProductId == ProductId.MA_BLE_2
                || msg.ItemVm.ProductId == ProductId.MA_WB)
            {
                // PPP4, MA_BLE_2 and MA_WB share one page type and the same reuse-by-Key pattern.
                if (ContentPages.ContainsKey(msg.ItemVm.Key))
                {
                    ContentPage = ContentPages[msg.ItemVm.Key];
                }
                else
                {
                    PowerPackProPageViewModel content = new PowerPackProPageViewModel(null);
                    content.ExplicitPrepareAsync(deviceItemViewModel.ModbusRtuDevice, p);
                    ContentPages[msg.ItemVm.Key] = content;
                    ContentPage = content;
                }
            }

            // Runs after every branch, including when no product test matched and ContentPage was
            // left unchanged, so the view returns to its first tab.
            SelectedTabIndex = 0;
        }

        /// <summary>
        /// Each of these properties raises a change notification only when the new value differs by
        /// Equals.
        /// </summary>
        public DeviceScanViewModel DeviceScanViewModel { get => _DeviceScanViewModel; set { if (Equals(_DeviceScanViewModel, value)) { return; } _DeviceScanViewModel = value; RaisePropertyChanged(() => DeviceScanViewModel); } }

        public ConnectionStatusBarViewModel ConnectionStatusBarViewModel { get => _ConnectionStatusBarViewModel; set { if (Equals(_ConnectionStatusBarViewModel, value)) { return; } _ConnectionStatusBarViewModel = value; RaisePropertyChanged(() => ConnectionStatusBarViewModel); } }
        public ConnectViaSystemBleViewModel ConnectViaSystemBleViewModel { get => _ConnectViaSystemBleViewModel; set { if (Equals(_ConnectViaSystemBleViewModel, value)) { return; } _ConnectViaSystemBleViewModel = value; RaisePropertyChanged(() => ConnectViaSystemBleViewModel); } }
        public SP360FactoryViewModel SP360FactoryViewModel { get => _SP360FactoryViewModel; set { if (Equals(_SP360FactoryViewModel, value)) { return; } _SP360FactoryViewModel = value; RaisePropertyChanged(() => SP360FactoryViewModel); } }
        public SP380FactoryViewModel SP380FactoryViewModel { get => _SP380FactoryViewModel; set { if (Equals(_SP380FactoryViewModel, value)) { return; } _SP380FactoryViewModel = value; RaisePropertyChanged(() => SP380FactoryViewModel); } }
        public PressLevelSensorFactoryViewModel PressLevelSensorFactoryViewModel { get => _PressLevelSensorFactoryViewModel; set { if (Equals(_PressLevelSensorFactoryViewModel, value)) { return; } _PressLevelSensorFactoryViewModel = value; RaisePropertyChanged(() => PressLevelSensorFactoryViewModel); } }
        public SP395ViewModel SP395ViewModel { get => _SP395ViewModel; set { if (Equals(_SP395ViewModel, value)) { return; } _SP395ViewModel = value; RaisePropertyChanged(() => SP395ViewModel); } }
        public SP395FactoryViewModel SP395FactoryViewModel { get => _SP395FactoryViewModel; set { if (Equals(_SP395FactoryViewModel, value)) { return; } _SP395FactoryViewModel = value; RaisePropertyChanged(() => SP395FactoryViewModel); } }
        public SP400FactoryViewModel SP400FactoryViewModel { get => _SP400FactoryViewModel; set { if (Equals(_SP400FactoryViewModel, value)) { return; } _SP400FactoryViewModel = value; RaisePropertyChanged(() => SP400FactoryViewModel); } }
        public EM400FactoryViewModel EM400FactoryViewModel { get => _EM400FactoryViewModel; set { if (Equals(_EM400FactoryViewModel, value)) { return; } _EM400FactoryViewModel = value; RaisePropertyChanged(() => EM400FactoryViewModel); } }

        public ReactiveCommand AboutuPelvorixCommand { get; }
        public ReactiveCommand QuickStartCommand { get; }

        /// <summary>
        /// Backing field for ContentPage, the view model the window shows as its main content.
        /// </summary>
        private MvxViewModel _ContentPage;
        /// <summary>
        /// Reselecting a kept page assigns the same instance, so Equals suppresses a second
        /// notification.
        /// </summary>
        public MvxViewModel ContentPage { get => _ContentPage; set { if (Equals(_ContentPage, value)) { return; } _ContentPage = value; RaisePropertyChanged(() => ContentPage); } }

        /// <summary>
        /// Kept pages by list item Key; only the corrosion, probe, MA_485DB and power pack branches
        /// add to it.
        /// </summary>
        protected Dictionary<string, MvxViewModel> ContentPages = new Dictionary<string, MvxViewModel>();


        private int _SelectedTabIndex;
        public int SelectedTabIndex {
            get => _SelectedTabIndex;
            set
            {
                // Equal values return early, so setting 0 again after each selection raises no
                // notification when the first tab is already selected.
                if (_SelectedTabIndex == value) { return; }
                _SelectedTabIndex = value;
                RaisePropertyChanged(()=>SelectedTabIndex);
            }
        }
    }

    /// <summary>
    /// Empty view model that serves as the quick start content page, shown at start and whenever
    /// the selection is cleared.
    /// </summary>
    public class QuickStartViewModel : MvxViewModel
    {
        public QuickStartViewModel()
        {
        }
    }
}
