using torsaTix.Core.ViewModels;

namespace torsaTix.Shared.ViewModels.Level
{
    /// <summary>Page of the BTA gateways: the system tab and the factory tab the app's map makes for the product.</summary>
    public class Bta100PageViewModel : DevicePageViewModel
    {
    }
}
