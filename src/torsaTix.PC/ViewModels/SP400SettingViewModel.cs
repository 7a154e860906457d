/*
 * Holds the Modbus address and baud rate of the instrument's system settings, with three commands
 * over the tab's master. Read fills both properties, write sends their current values, and reset
 * asks the instrument to restore its settings. Each command ends by setting Result from whether
 * the master call succeeded.
 */
using System.Threading.Tasks;
using ReactiveUI;
using torsaTix.Core;
using torsaTix.Modbus;

namespace torsaTix.PC.ViewModels
{
    /// <summary>The SP-3xx/4xx and EM-4xx system settings tab: Modbus address and baud rate read, written and reset.</summary>
    public class SP400SettingViewModel : ModbusDeviceTabViewModel
    {
        public SP400SettingViewModel(ModbusRtuDevice rtuDevice, DevicePageParameter param)
            : base(Properties.Resources.SP400SettingControl_Str_35_0_1, rtuDevice, param.ProductId)
        {
            ReadCommand = ReactiveCommand.CreateFromTask(ReadAsync);
            // Sends whatever the two properties hold. Before any read they are 0, so a write at
            // that point sends 0 for both.
            WriteCommand = ReactiveCommand.CreateFromTask(async () => Done(await ModbusRtuMaster.WriteSystemSettingsAsync(ModbusAddress, BaudRate)));
            ResetCommand = ReactiveCommand.CreateFromTask(async () => Done(await ModbusRtuMaster.ResetSystemSettingsAsync()));
        }

        public ReactiveCommand ReadCommand { get; }

        public ReactiveCommand WriteCommand { get; }

        public ReactiveCommand ResetCommand { get; }

        private ushort _modbusAddress;
        public ushort ModbusAddress
        {
            get => _modbusAddress;
            set => SetProperty(ref _modbusAddress, value);
        }

        private uint _baudRate;
        public uint BaudRate
        {
            get => _baudRate;
            set => SetProperty(ref _baudRate, value);
        }

        private string _result;
        /// <summary>"OK!" or "failed", after each command.</summary>
        public string Result
        {
            get => _result;
            set => SetProperty(ref _result, value);
        }

        private async Task ReadAsync()
        {
            var settings = await ModbusRtuMaster.ReadSystemSettingsAsync();
            // Null means the read failed. The properties then keep their previous values.
            if (settings != null)
            {
                (ModbusAddress, BaudRate) = settings.Value;
            }
            Done(settings != null);
        }

        /// <summary>
        /// Result is set only after a command completes.
        /// </summary>
        private void Done(bool ok) => Result = ok ? "OK!" : "failed";
    }
}
