/*
 * Builds the PC-side tab set for an SP700 device page. For pH/ORP product ids it adds the firmware
 * boot tab and a pH/ORP reading tab itself and reports success. For every other product id it
 * leaves tab creation and the result to the core base class. The system tab is a
 * SpXXXBootViewModel that shares this page's SystemParam and takes this page as its parent.
 */
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using ReactiveUI;
using System.IO.Ports;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Windows;
using torsaTix.Core.ViewModels;
using torsaTix.Core;
using torsaTix.Modbus;
using torsaTix.Model;
using Splat;

using torsaTix.Shared;
using torsaTix.Core.ViewModels.SP910;
using System;
using static System.Net.Mime.MediaTypeNames;
using System.Windows.Controls;

namespace torsaTix.PC.ViewModels
{
    public class SP700ViewModel : Core.ViewModels.SP700ViewModel
    {
        public SP700ViewModel() : base()
        {
        }

        protected override void CreateSystemViewModel(ModbusRtuDevice rtuDevice, DevicePageParameter param)
        {
            System = new SpXXXBootViewModel(rtuDevice, param, SystemParam, this);
        }

        protected override bool CreateSubViewModels(ModbusRtuDevice rtuDevice, DevicePageParameter param)
        {
            bool retVal = false;
            if (ProductIdExtension.IspHORPModel(param.ProductId))
            {
                CreateSystemViewModel(rtuDevice, param);
                DevicePageItems.Add(System);

                // The `as` cast passes null when the device is null or its master is not a
                // pH_ORP_ModbusBleMaster, so the reading tab can get a null master.
                pH_ORP_ReadingViewModel pH_ORP_ReadingViewModel = new pH_ORP_ReadingViewModel(rtuDevice?.ModbusRtuMaster as pH_ORP_ModbusBleMaster, param);
                DevicePageItems.Add(pH_ORP_ReadingViewModel);

                retVal = true;
            }
            else
            {
                // Non pH/ORP products get the base class's tabs, and the base result is returned
                // unchanged.
                retVal = base.CreateSubViewModels(rtuDevice, param);
            }

            return retVal;
        }
    }
}
