/*
 * Builds the PC device page for SP4xx-family units on top of the shared view model. In boot mode
 * the constructor picks a boot view model from the available transport. Otherwise
 * CreateSystemViewModel reads the hardware version to set the old-platform flag. That flag gates
 * the system boot view model and, for EM401, the settings page added in CreateSubViewModels.
 */
using MvvmCross;
using MvvmDialogs;
using System;
using System.Windows;
using torsaTix.Core.DevicePageFactory;
using torsaTix.Modbus;
using torsaTix.Mldp;
using torsaTix.Core.ViewModels.SP910;
using torsaTix.Core.ViewModels.SP7X9X4X;
using torsaTix.Core;
using torsaTix.Model;

namespace torsaTix.PC.ViewModels
{
    public class SP4xxPageViewModel : torsaTix.Shared.ViewModels.SP7X9X4X.SP4xxPageViewModel
    {
        /// <summary>
        /// Set by the version check in CreateSystemViewModel. True means that check found the
        /// hardware version below v1.5.
        /// </summary>
        private bool isOldSP400Platform = false;

        public SP4xxPageViewModel(Sp4XxItemViewModel itemViewModel, DevicePageParameter param) : base(null)
        {
            if (param.IsBoot)
            {
                if (itemViewModel.YModemBoot != null)
                {
                    System = new SP400BootViewModel(null, itemViewModel.YModemBoot, param.ProductId);
                }
                // When both transports exist, this later assignment wins, so the Modbus RTU boot
                // view model replaces the YModem one.
                if (itemViewModel.ModbusRtuDevice != null)
                {
                    System = new SP400BootViewModel(itemViewModel.ModbusRtuDevice, param);
                }
            }
            
            isOldSP400Platform = true;

        }

        protected override void CreateSystemViewModel(ModbusRtuDevice rtuDevice, DevicePageParameter param)
        {
            //檢查版本
            if (!param.IsBoot)
            {
                if ((ProductId.IsSp400() || ProductId.IsSp395() || ProductId.IsSp380() || ProductId.IsSp380P() || ProductId.IsSp350()))
                {
                    if (param.HardVersion != null && param.HardVersion != "")
                    {
                        var vStr = param.HardVersion;
                        // A value such as "Bluetooth1.4" becomes "v1.4" so it can be compared with
                        // "v1.5". Replace also rewrites any later occurrence of the word.
                        if (vStr.StartsWith("Bluetooth"))
                        {
                            vStr = vStr.Replace("Bluetooth", "v");
                        }
                        isOldSP400Platform = !VersionNum.CompareGE(vStr, "v1.5");
                    }
                }

                // Old-platform units and units without a Modbus device get no boot view model
                // here.
                if (!isOldSP400Platform && rtuDevice != null)
                {
                    System = new SP400BootViewModel(rtuDevice, param);
                }
            }
        }


        protected override bool CreateSubViewModels(ModbusRtuDevice rtuDevice, DevicePageParameter param)
        {
            base.CreateSubViewModels(rtuDevice, param);
            if (!param.IsBoot)
            {
                if (ProductId.IsSp400() || ProductId.IsSp350() || ProductId.IsSp380() || ProductId.IsSp380P() || ProductId.IsSp395() || ProductId.IsEM400() ||
                    (ProductId.IsEM401() && !isOldSP400Platform))
                {
                    SP400SettingViewModel sp400SettingViewModel = new SP400SettingViewModel(rtuDevice, param);
                    DevicePageItems.Add(sp400SettingViewModel);
                }
            }

            // Ensures the page shows at least a notice when no item applies, for example in boot
            // mode if the base added nothing.
            if (DevicePageItems.Count == 0)
            {
                DevicePageItems.Add(new SPxxxNoticeViewModel());
            }

            return true;
        }
    }
}
