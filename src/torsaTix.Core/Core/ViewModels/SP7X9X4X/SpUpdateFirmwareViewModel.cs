using System;
using System.Threading.Tasks;
using torsaTix.Modbus;

namespace torsaTix.Core.ViewModels.SP7X9X4X
{
    /// <summary>Sends a firmware image to the instrument through its master, in blocks, reporting progress.</summary>
    public class SpUpdateFirmwareViewModel : UpdateFirmwareViewModel
    {
        private readonly ModbusRtuMaster _master;

        public SpUpdateFirmwareViewModel(ModbusRtuMaster master)
        {
            _master = master;
        }

        private string _fileName;
        public string FileName
        {
            get => _fileName;
            set => SetProperty(ref _fileName, value);
        }

        /// <summary>
        /// Sends file fileIndex of fileCount; progress gets the percent of all files. Gives 0 when the instrument accepts the image,
        /// 1 when a transfer fails, or the instrument's own verdict (2: image not supported).
        /// </summary>
        public async Task<int> UpdateFirmwareAsync(string fileName, int length, byte[] bytes, Action<int> progress, bool isUser, int fileIndex, int fileCount, bool isApp)
        {
            FileName = fileName;
            if (!await _master.StartFirmwareUpdateAsync(length, isUser && this.isUser, isApp))
            {
                return 1;
            }

            int blocks = (length + ModbusRtuMaster.FirmwareBlockBytes - 1) / ModbusRtuMaster.FirmwareBlockBytes;
            for (int i = 0; i < blocks; i++)
            {
                int offset = i * ModbusRtuMaster.FirmwareBlockBytes;
                if (!await _master.WriteFirmwareBlockAsync((ushort)i, bytes, offset, Math.Min(ModbusRtuMaster.FirmwareBlockBytes, length - offset)))
                {
                    return 1;
                }
                progress?.Invoke(((fileIndex - 1) * 100 + (i + 1) * 100 / blocks) / fileCount);
            }

            return await _master.FinishFirmwareUpdateAsync() ?? 1;
        }
    }
}
