/*
 * Adapts the shared BTA100 page for the PC app by creating an SpXXXBootViewModel as its system
 * view model.
 */
using torsaTix.Core;
using torsaTix.Core.ViewModels.SP910;
using torsaTix.Modbus;
namespace torsaTix.PC.ViewModels
{
    /// <inheritdoc />
    public class Bta100PageViewModel : torsaTix.Shared.ViewModels.Level.Bta100PageViewModel
    {
        public Bta100PageViewModel()
        {
        }

        protected override void CreateSystemViewModel(ModbusRtuDevice rtuDevice, DevicePageParameter param)
        {
            this.System = new SpXXXBootViewModel(rtuDevice, param, this.SystemParam, this);
        }

        protected override bool CreateSubViewModels(ModbusRtuDevice rtuDevice, DevicePageParameter param)
        {
            // The base builds the sub view models, and this override then reports true whatever
            // the base returned.
            base.CreateSubViewModels(rtuDevice, param);

            return true;
        }

    }
}
