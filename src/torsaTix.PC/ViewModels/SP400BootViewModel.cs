using System.IO;
using System.Threading.Tasks;
using System.Windows;
using ReactiveUI;
using torsaTix.Core;
using torsaTix.Model;
using torsaTix.Modbus;
using torsaTix.Modbus.Boot;
using torsaTix.PC.Helpers;
using torsaTix.Shared.Messages;

namespace torsaTix.PC.ViewModels
{
    /// <summary>The system and firmware part of the SP4xx pages and tabs: the SP7xx/SP9xx firmware update through the master, or by YModem to a boot loader.</summary>
    public class SP400BootViewModel : SpXXXBootViewModel
    {
        private readonly YModemBoot _yModemBoot;

        public SP400BootViewModel(ModbusRtuDevice rtuDevice, ProductId id) : this(rtuDevice, new DevicePageParameter { ProductId = id })
        {
        }

        public SP400BootViewModel(ModbusRtuDevice rtuDevice, DevicePageParameter param) : base(rtuDevice, param, ListedIdentity(rtuDevice, param), null)
        {
        }

        /// <summary>An instrument in its YModem boot loader (rtuDevice null when it has no Modbus link): the update sends the image through yModemBoot.</summary>
        public SP400BootViewModel(ModbusRtuDevice rtuDevice, YModemBoot yModemBoot, ProductId id) : this(rtuDevice, id)
        {
            _yModemBoot = yModemBoot;
            UpdateFirmwareCommand = ReactiveCommand.CreateFromTask(YModemUpdateAsync);
        }

        /// <summary>Sends the chosen image by YModem; 0 when the boot loader took it, 1 otherwise.</summary>
        public async Task<int> YModemUpdateAsync()
        {
            UpdateFirmwareViewModel.Progress = 0;
            byte[] data = await OpenFile();
            if (data == null)
                return 1;

            int ret = await _yModemBoot.SendAsync(Path.GetFileName(BinFilePath), data, ProgressAction) ? 0 : 1;
            MessageBox.Show(Application.Current.MainWindow, TranslateHelper.GetString(ret == 0 ? "firmware_updated" : "firmware_update_failed"), "torsaTix",
                MessageBoxButton.OK, ret == 0 ? MessageBoxImage.Information : MessageBoxImage.Error);
            MessageBus.Current.SendMessage(new DisconnectDeviceMessage(ProductId, SerialNum));
            return ret;
        }
    }
}
