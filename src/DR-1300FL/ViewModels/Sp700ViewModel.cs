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
    public class Sp700ColorMethod
    {
        public int Index
        { get; set; }

        public string Name 
        { get; set; }
        
        public string AdChannel
        { get; set; }

        public ushort TimeSec1
        { get; set; }

        public ushort TimeSec2
        { get; set; }
        
        public ushort TimeSec3
        { get; set; }

        public ushort ZeroValue
        { get; set; }
        public ushort SampleValue
        { get; set; }
        public float Max
        { get; set; }
        
        public float Slope
        { get; set; }
        
        public float Intercept
        { get; set; }
        
        public float DefSlope
        { get; set; }
        
        public float DefIntercept
        { get; set; }
        
        public float Absb
        { get; set; }

        public ushort UnitId
        { get; set; }
    }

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

                pH_ORP_ReadingViewModel pH_ORP_ReadingViewModel = new pH_ORP_ReadingViewModel(rtuDevice?.ModbusRtuMaster as pH_ORP_ModbusBleMaster, param);
                DevicePageItems.Add(pH_ORP_ReadingViewModel);

                retVal = true;
            }
            else
            {
                retVal = base.CreateSubViewModels(rtuDevice, param);
            }

            return retVal;
        }
    }
}
