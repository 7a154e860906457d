using System.IO;
using System.Threading.Tasks;
using ReactiveUI;
using torsaTix.Core;
using torsaTix.Modbus;
using torsaTix.PC.Helpers;
using torsaTix.Shared.Messages;

namespace torsaTix.PC.ViewModels
{
    /// <summary>System tab of a probe wired to the PC (ST-500 boot): its plain image sent through the master in blocks, the state shown in Info.</summary>
    public class ST500BootViewModel : SpXXXBootViewModel
    {
        public ST500BootViewModel(ModbusRtuDevice rtuDevice, DevicePageParameter param) : base(rtuDevice, param, ListedIdentity(rtuDevice, param), null)
        {
            UpdateFirmwareCommand = ReactiveCommand.CreateFromTask(UpgradeAsync);
        }

        /// <summary>0 when the probe took the image, 1 when it could not be read or sent, else the probe's verdict.</summary>
        public async Task<int> UpgradeAsync()
        {
            UpdateFirmwareViewModel.Progress = 0;
            byte[] data = await OpenFile();
            if (data == null)
                return 1;

            Info = Properties.Resources.ST500BootViewModel_Upgrading;
            int ret = await SpUpdateFirmwareViewModel.UpdateFirmwareAsync(Path.GetFileName(BinFilePath), data.Length, data, ProgressAction, !IsFactory, 1, 1, true);
            Info = ret == 0 ? TranslateHelper.GetString("firmware_updated") : Properties.Resources.ST500BootViewModel_Upgrade_Failed;
            if (ret == 0)
            {
                MessageBus.Current.SendMessage(new DisconnectDeviceMessage(ProductId, SerialNum));
            }
            return ret;
        }
    }
}
