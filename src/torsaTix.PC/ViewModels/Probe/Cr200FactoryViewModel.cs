/*
 * Loads and writes a device's serial number and, for corrosion products, two extra float values,
 * choosing the register layout by product. ST500-family products other than ST510 keep the serial
 * as a 32-bit number at register 1031. Other devices reached through a ProbeModbusMaster keep it
 * as text at register 41014. StartTab reads all values before handing off to the base tab logic,
 * and SetSerialNum writes the edited SerialNumber back using the same product test.
 */
using Modbus.Utility;
using System.Threading.Tasks;
using torsaTix.Core;
using torsaTix.Model;
using torsaTix.Modbus;
using torsaTix.PC.Properties;

namespace torsaTix.PC.ViewModels.Probe
{
    public class Cr200FactoryViewModel : ModbusDeviceTabViewModel
    {
        /// <summary>
        /// Null when the master passed to the constructor is not a ProbeModbusMaster, which is why
        /// both methods check it before taking the probe branch.
        /// </summary>
        protected ProbeModbusMaster ProbeMaster => ModbusRtuMaster as ProbeModbusMaster;
        public Cr200FactoryViewModel(ModbusRtuMaster master, DevicePageParameter param) : base(master, param)
        {
            Header = PC.Properties.Resources.G_Factory;
            // Fixed once here from the product id, and it decides whether StartTab reads Rx and
            // Rp.
            IsCorrosion = ProductId.IsCorrosion();
        }

        private string serialNumber;
        public string SerialNumber
        {
            get => serialNumber;
            set
            {
                if (string.Equals(serialNumber, value)) return;
                serialNumber = value;
                RaisePropertyChanged(nameof(SerialNumber));
            }
        }

        private bool _isCorrosion;
        public bool IsCorrosion
        {
            get => _isCorrosion;
            set
            {
                if (_isCorrosion == value) return;
                _isCorrosion = value;
                RaisePropertyChanged(nameof(IsCorrosion));
            }
        }

        private float rx;
        public float Rx
        {
            get => rx;
            set
            {
                if (rx == value) return;
                rx = value;
                RaisePropertyChanged(nameof(Rx));
            }
        }

        private float rp;
        public float Rp
        {
            get => rp;
            set
            {
                if (rp == value) return;
                rp = value;
                RaisePropertyChanged(nameof(Rp));
            }
        }

        public async override Task StartTab()
        {
            // If neither branch applies, SerialNumber keeps whatever value it already had.
            if (ProductId.IsST500xx() && ProductId != ProductId.ST510)
            {
                var buf = await ModbusRtuMaster.ReadMultipleRegisters(1031, 4);
                // Decodes a 32-bit value from the start of the four-register buffer and shows it
                // as decimal text.
                var value = ModbusUtility.GetUInt32(buf, 0);
                SerialNumber = value.ToString();

            }
            else if (ProbeMaster != null)
            {
                var buf = await ProbeMaster.ReadMultipleRegisters(41014, 8);
                var value = ModbusUtility.GetString(buf, 0, 8);
                SerialNumber = value;
            }
            if (IsCorrosion)
            {
                // Read only for corrosion products; otherwise Rx and Rp keep their previous
                // values.
                Rx = await ModbusRtuMaster.ReadSingleFloat(46010);
                Rp = await ModbusRtuMaster.ReadSingleFloat(46012);
            }
            // The base start runs only after the device values above have been loaded.
            await base.StartTab();
        }

        public async Task SetSerialNum()
        {
            if (ProductId.IsST500xx() && ProductId != ProductId.ST510)
            {
                uint val;
                // Text that is not a valid unsigned 32-bit number, such as "-1" or "4294967296",
                // is silently not written.
                if (uint.TryParse(SerialNumber, out val))
                {
                    ushort[] values = new ushort[2];
                    // Packs the number into two registers for the write to 1031, the same address
                    // StartTab reads from.
                    ModbusUtility.SetUint32(values, 0, val);
                    await ModbusRtuMaster.WriteMultipleRegisters(1031, values);
                }
            }
            else if (ProbeMaster != null)
            {
                await ProbeMaster.SetSerialNum(SerialNumber);
            }
        }
    }
}
