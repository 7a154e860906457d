using System.Collections.ObjectModel;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using torsaTix.Core.DevicePageFactory;
using torsaTix.Core.ViewModels.SP910;
using torsaTix.Modbus;
using torsaTix.Model;

namespace torsaTix.Core.ViewModels
{
    /// <summary>
    /// The page of one connected instrument: its system tab and its product's tabs, the factory tab coming from the app's IFactoryTabMap.
    /// </summary>
    public abstract class DevicePageViewModel : MvxViewModel
    {
        protected DevicePageViewModel(IMvxNavigationService navigationService = null)
        {
            NavigationService = navigationService;
        }

        protected IMvxNavigationService NavigationService { get; }

        public ObservableCollection<TabViewModel> DevicePageItems { get; } = new ObservableCollection<TabViewModel>();

        public ProductId ProductId { get; private set; }

        private SystemParam _systemParam;
        public SystemParam SystemParam
        {
            get => _systemParam;
            protected set => SetProperty(ref _systemParam, value);
        }

        private SystemXFViewModel _system;
        public SystemXFViewModel System
        {
            get => _system;
            set => SetProperty(ref _system, value);
        }

        private TabViewModel _selectedItem;
        /// <summary>The tab shown: the one left is stopped, the one shown started.</summary>
        public TabViewModel SelectedItem
        {
            get => _selectedItem;
            set
            {
                var old = _selectedItem;
                if (!SetProperty(ref _selectedItem, value)) return;
                old?.StopTab();
                value?.StartTab();
            }
        }

        /// <summary>Reads the instrument's system parameters through its master (the page's identity when it does not answer) and makes the tabs.</summary>
        public async Task ExplicitPrepareAsync(ModbusRtuDevice rtuDevice, DevicePageParameter param)
        {
            ProductId = param.ProductId;
            var status = rtuDevice?.ModbusRtuMaster == null ? null : await rtuDevice.RequestSalveAddressAsync(rtuDevice.ModbusRtuMaster);
            SystemParam = status?.SystemParam ?? new SystemParam
            {
                ProductId = param.ProductId,
                SerialNumber = param.SerialNum,
                HardVersion = param.HardVersion,
                FwVersion = param.FwVersion,
            };
            DevicePageItems.Clear();
            CreateSubViewModels(rtuDevice, param);
        }

        protected virtual void CreateSystemViewModel(ModbusRtuDevice rtuDevice, DevicePageParameter param)
        {
            System = new SystemXFViewModel(rtuDevice, param, SystemParam, this);
        }

        /// <summary>The system tab, then the product's factory tab, or the notice tab when the app has none (only the system tab in boot mode).</summary>
        protected virtual bool CreateSubViewModels(ModbusRtuDevice rtuDevice, DevicePageParameter param)
        {
            AddSystemTab(rtuDevice, param);
            if (!param.IsBoot && !AddFactoryTab(rtuDevice))
            {
                DevicePageItems.Add(Mvx.IoCProvider.Resolve<IFactoryTabMap>().CreateNoticeTab());
            }
            return true;
        }

        protected void AddSystemTab(ModbusRtuDevice rtuDevice, DevicePageParameter param)
        {
            CreateSystemViewModel(rtuDevice, param);
            if (System != null)
            {
                DevicePageItems.Add(System);
            }
        }

        /// <summary>Adds the factory tab the app's map makes for the product; false when it makes none.</summary>
        protected bool AddFactoryTab(ModbusRtuDevice rtuDevice)
        {
            var tab = Mvx.IoCProvider.Resolve<IFactoryTabMap>().CreateFactoryTab(rtuDevice, ProductId);
            if (tab != null)
            {
                DevicePageItems.Add(tab);
            }
            return tab != null;
        }
    }
}
