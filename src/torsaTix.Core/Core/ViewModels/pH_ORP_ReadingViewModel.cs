/*
 * Reads the pH/ORP module's six registers through its master when the tab is shown or ReadCommand
 * runs. It turns each register pair into a float for pH, ORP and temperature. Without a master or
 * an answer, only Result changes, to "failed", and the earlier values stay.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using Modbus.Utility;
using ReactiveUI;
using torsaTix.Modbus;

namespace torsaTix.Core.ViewModels
{
    /// <summary>The pH/ORP module's reading tab: reads and shows its pH, ORP and temperature.</summary>
    public class pH_ORP_ReadingViewModel : TabViewModel
    {
        private readonly pH_ORP_ModbusBleMaster _master;

        public pH_ORP_ReadingViewModel(pH_ORP_ModbusBleMaster master, DevicePageParameter param) : base("pH/ORP")
        {
            _master = master;
            ReadCommand = ReactiveCommand.CreateFromTask(ReadAsync);
        }

        public ICommand ReadCommand { get; }

        private float _pH;
        public float pH
        {
            get => _pH;
            set => SetProperty(ref _pH, value);
        }

        private float _orp;
        public float Orp
        {
            get => _orp;
            set => SetProperty(ref _orp, value);
        }

        private float _temperature;
        public float Temperature
        {
            get => _temperature;
            set => SetProperty(ref _temperature, value);
        }

        private string _result;
        /// <summary>"OK!" or "failed", after each reading.</summary>
        public string Result
        {
            get => _result;
            set => SetProperty(ref _result, value);
        }

        public override Task StartTab()
        {
            // Showing the tab reads once; nothing repeats the read until the command runs again.
            return ReadAsync();
        }

        public async Task ReadAsync()
        {
            // Reaching values[5] below needs at least six registers in the answer.
            var values = _master == null ? null : await _master.ReadReadingAsync();
            if (values == null)
            {
                Result = "failed";
                return;
            }
            // ModbusUtility.GetSingle takes the high word first, so each float has its high word
            // in the second register of its pair: registers 1 and 0 make pH, 3 and 2 ORP, 5 and 4
            // temperature.
            pH = ModbusUtility.GetSingle(values[1], values[0]);
            Orp = ModbusUtility.GetSingle(values[3], values[2]);
            Temperature = ModbusUtility.GetSingle(values[5], values[4]);
            Result = "OK!";
        }
    }
}
