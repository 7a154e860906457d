/*
 * Extends the core SP910 page with PC-only tabs. The base tabs are built first. Unless the page
 * was opened for boot, a factory tab for DR1300_FL and then a user-method tab are appended. The
 * user-method tab is also exposed through the UserMethod property so bindings can reach it.
 */
using MvvmCross.Navigation;
using ReactiveUI;
using System.Windows;
using torsaTix.Core.ViewModels;
using torsaTix.Core.ViewModels.SP910;
using torsaTix.Core.ViewModels.SP7X9X4X;
using torsaTix.Core;
using torsaTix.Modbus;
using torsaTix.Model;
using torsaTix.PC.Helpers;
using torsaTix.Shared.Messages;

namespace torsaTix.PC.ViewModels
{
    public class SP910ViewModel : Core.ViewModels.SP910ViewModel
    {
        private SP910UserMethodViewModel _userMethod;
        public SP910UserMethodViewModel UserMethod
        {
            get => _userMethod;
            set
            {
                // Skipping equal values avoids raising a change notification when nothing changed.
                if (Equals(_userMethod, value))
                    return;

                _userMethod = value;
                this.RaisePropertyChanged(nameof(UserMethod));
            }
        }

        public SP910ViewModel() : base()
        {
        }

        protected override void CreateSystemViewModel(ModbusRtuDevice rtuDevice, DevicePageParameter param)
        {
            System = new SpXXXBootViewModel(rtuDevice, param, SystemParam, this);
        }

        protected override bool CreateSubViewModels(ModbusRtuDevice rtuDevice, DevicePageParameter param)
        {
            // The base runs first, so its tabs come before the PC-only ones in DevicePageItems.
            var result = base.CreateSubViewModels(rtuDevice, param);

            // A boot-mode page keeps only the base tabs.
            if (!param.IsBoot)
            {
                ModbusDeviceTabViewModel tabViewModel = null;

                // Only DR1300_FL gets the factory tab, and it is inserted ahead of the user-method
                // tab.
                if (ProductId == ProductId.DR1300_FL)
                {
                    tabViewModel = new SP910EXEMFactoryViewModel(rtuDevice, param.ProductId);
                }

                if (tabViewModel != null)
                    DevicePageItems.Add(tabViewModel);
                UserMethod = new SP910UserMethodViewModel(rtuDevice, param.ProductId);
                DevicePageItems.Add(UserMethod);
            }

            // The base result is returned whether or not extra tabs were added.
            return result;
        }
    }
}
