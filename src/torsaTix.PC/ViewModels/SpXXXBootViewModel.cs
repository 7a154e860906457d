/*
 * Firmware update tab for SP-family devices. It reads the chosen file, either a .zip that may hold
 * an application image and a boot image, or a single .bin taken as the application. It uploads the
 * application first and then, outside boot mode, the boot image. It shows the outcome and asks for
 * the device to be disconnected. While the tab is active, device value reading is toggled off.
 */
using ReactiveUI;
using System.IO;
using System.Linq;
using System.Windows;
using torsaTix.Core.ViewModels;
using torsaTix.Core.ViewModels.SP7X9X4X;
using torsaTix.Core;
using torsaTix.Modbus;
using torsaTix.Model;
using torsaTix.PC.Helpers;
using torsaTix.Shared.Messages;
using System.Threading.Tasks;
using System.IO.Compression;
using System;

namespace torsaTix.PC.ViewModels
{
    public class SpXXXBootViewModel : FileBootViewModel
    {
        /// <summary>
        /// Typed view of the base UpdateFirmwareViewModel, which is null if that object is some
        /// other type.
        /// </summary>
        public SpUpdateFirmwareViewModel SpUpdateFirmwareViewModel
        {
            get
            {
                return UpdateFirmwareViewModel as SpUpdateFirmwareViewModel;
            }
        }

        /// <summary>
        /// Used without a parent page, so it makes a new SystemParam that carries only the product
        /// id.
        /// </summary>
        public SpXXXBootViewModel(ModbusRtuDevice rtuDevice, DevicePageParameter param) : base(rtuDevice, param, new SystemParam { ProductId = param.ProductId }, null)
        {
            UpdateFirmwareCommand = ReactiveCommand.CreateFromTask(BootRtuMasterExecute);
        }        

        public SpXXXBootViewModel(ModbusRtuDevice rtuDevice, DevicePageParameter param, SystemParam system, DevicePageViewModel parentViewModel) : base(rtuDevice, param, system, parentViewModel)
        {
            UpdateFirmwareCommand = ReactiveCommand.CreateFromTask(BootRtuMasterExecute);
        }

        /// <summary>
        /// Returns 0 on success and 1 when no usable image was found or it was rejected. Any other
        /// code comes from UpdateFirmwareAsync, where 2 means "not supported".
        /// </summary>
        private async Task<int> BootRtuMasterExecute()
        {
            UpdateFirmwareViewModel.Progress = 0;

            torsaTix.Model.SpBinFile app_bin = null;
            torsaTix.Model.SpBinFile boot_bin = null;

            string ext = Path.GetExtension(this.BinFilePath);
            // The extension is lower-cased, so ".ZIP" also counts. Any extension other than zip or
            // bin leaves both images null, and the method returns 1 with no message.
            if (ext?.ToLower() == ".zip")
            {
                using (ZipArchive archive = new ZipArchive(File.OpenRead(this.BinFilePath), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry entry in archive.Entries)
                    {
                        using (Stream stream = entry.Open())
                        using (var ms = new MemoryStream())
                        {
                            stream.CopyTo(ms);
                            torsaTix.Model.SpBinFile bin = new torsaTix.Model.SpBinFile(ms.ToArray(), ProductId);
                            // Entries with a format error are skipped silently. If several valid
                            // entries are of the same kind, the last one read wins.
                            if (bin.FormatError == 0)
                            {
                                if (bin.IsApp)
                                {
                                    app_bin = bin;
                                }
                                else
                                {
                                    boot_bin = bin;
                                }
                            }
                        }
                    }
                }
            }
            else if (ext?.ToLower() == ".bin")
            {
                byte[] data = await this.OpenFile();
                // When no data is read, the method returns 1 with no message and no disconnect.
                if (data == null)
                    return 1;

                app_bin = new torsaTix.Model.SpBinFile(data, ProductId);
            }

            if (app_bin == null && boot_bin == null)
                return 1;

            // Zip entries already had to pass the format check, so in practice only a .bin image
            // can trigger this message.
            if ((app_bin != null && app_bin.FormatError != 0) || (boot_bin != null && boot_bin.FormatError != 0))
            {
                MessageBox.Show(Application.Current.MainWindow, TranslateHelper.GetString("firmware_not_supported"), "torsaTix", MessageBoxButton.OK, MessageBoxImage.Error);
                return 1;
            }

            // Counts the images to write. For a zip holding both kinds the total is 2, and the
            // uploads are numbered 1 and 2 of 2 for progress.
            int total_update_file = 0;
            if (app_bin != null && app_bin.FormatError == 0)
            {
                total_update_file++;
            }

            if (boot_bin != null && boot_bin.FormatError == 0)
            {
                total_update_file++;
            }

            int ret = 0;
            if (app_bin != null)
            {
                BinInfo = app_bin.Info;
                // The flag passed is the inverse of IsFactory.
                ret = await SpUpdateFirmwareViewModel.UpdateFirmwareAsync(Path.GetFileName(this.BinFilePath), app_bin.Bytes.Length, app_bin.Bytes, ProgressAction, !IsFactory, 1, total_update_file, app_bin.IsApp);
            }

            // In boot mode only the application image is written, and any boot image is ignored.
            if (!IsBootMode)
            {
                // The boot image is written only when the application upload returned 0, or when
                // there was no application image and ret is still 0.
                if (ret == 0)
                {
                    if (boot_bin != null)
                    {
                        BinInfo = boot_bin.Info;
                        ret = await SpUpdateFirmwareViewModel.UpdateFirmwareAsync(Path.GetFileName(this.BinFilePath), boot_bin.Bytes.Length, boot_bin.Bytes, ProgressAction, !IsFactory, 2, total_update_file, boot_bin.IsApp);
                    }
                }
            }

            if (ret == 0)
            {
                MessageBox.Show(Application.Current.MainWindow, TranslateHelper.GetString("firmware_updated"), "torsaTix", MessageBoxButton.OK, MessageBoxImage.Information);
            }
            else
            {
                string message = TranslateHelper.GetString("firmware_update_failed");
                // Any nonzero code other than 2 shows the generic failure text.
                if (ret == 2)
                {
                    message = TranslateHelper.GetString("firmware_update_not_supported");
                }
                MessageBox.Show(Application.Current.MainWindow, message, "torsaTix", MessageBoxButton.OK, MessageBoxImage.Error);
            }

            // Sent after success or failure, but not after the early returns above.
            MessageBus.Current.SendMessage(new DisconnectDeviceMessage(ProductId, SerialNum));

            return ret;
        }

        public override async Task StartTab()
        {
            ToggleDeviceValueReading(false);
            // Yields so the caller resumes asynchronously after value reading has been toggled.
            await Task.Yield();
        }

        public override void StopTab()
        {
            // Reverses the false passed in StartTab.
            ToggleDeviceValueReading(true);
        }
    }
}
