using torsaTix.Model;

namespace torsaTix.Shared.Messages
{
    /// <summary>Sent on the message bus when an instrument is let go (after a firmware update): the device list drops it.</summary>
    public class DisconnectDeviceMessage
    {
        public DisconnectDeviceMessage(ProductId productId, string serialNumber)
        {
            ProductId = productId;
            SerialNumber = serialNumber;
        }

        public ProductId ProductId { get; }

        public string SerialNumber { get; }
    }
}
