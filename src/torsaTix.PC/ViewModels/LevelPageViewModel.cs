/*
 * PC page view model for level devices: it builds its System part as an SpXXXBootViewModel over
 * the device link and page parameter, and runs the base sub-view-model setup but always reports
 * success.
 */
using torsaTix.Core;
using torsaTix.Mldp;
using torsaTix.Modbus;
using torsaTix.Rn4020;

namespace torsaTix.PC.ViewModels
{
	public class LevelPageViewModel : Core.ViewModels.LevelPageViewModel
	{
		public LevelPageViewModel()
			: base(null)
		{
		}

		protected override void CreateSystemViewModel(ModbusRtuDevice rtuDevice, DevicePageParameter param)
		{
			System = new SpXXXBootViewModel(rtuDevice, param, SystemParam, this);
		}

		protected override bool CreateSubViewModels(ModbusRtuDevice rtuDevice, DevicePageParameter param)
		{
			base.CreateSubViewModels(rtuDevice, param);
			return true;
		}
	}
}
