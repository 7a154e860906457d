using torsaTix.Core.ViewModels;

namespace torsaTix.PC.Messages
{
    /// <summary>The device list's selected instrument (null for none), whose page is to be shown.</summary>
    public class DeviceItemMessage
    {
        public ItemViewModel ItemVm { get; set; }

        public bool IsInBoot { get; set; }
    }
}
