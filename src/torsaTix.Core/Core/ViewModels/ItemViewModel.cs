using System;
using MvvmCross.ViewModels;
using torsaTix.Mldp;
using torsaTix.Model;
using torsaTix.Shared;

namespace torsaTix.Core.ViewModels
{
    /// <summary>One entry of the device list: who the instrument is and how it is reached.</summary>
    public class ItemViewModel : MvxViewModel
    {
        private MldpStatus _status;

        public ProductId ProductId { get; set; }

        public string SerialNumber { get; set; }

        public string HardVersion { get; set; }

        public string FwVersion { get; set; }

        public Guid DeviceGuid { get; set; }

        public string MacAddress { get; set; }

        public DeviceSource Source { get; set; }

        /// <summary>Names the instrument among those connected: its product and serial number.</summary>
        public string Key => ProductId + "_" + SerialNumber;

        public MldpStatus Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }
    }
}
