/*
 * Drives the MA-BLE-2 family module over Modbus RTU and builds on the BTA100 master. The
 * system-parameter read adds a three-register MAC read that fills macAddress. GetPara and SetPara
 * use the same ten-register layout for the two serial ports. ReadUint32 and ReadFloat reach
 * sensors at other slave addresses by creating a short-lived master on the same StreamAdapter, so
 * this master's own slave address stays as it is.
 */
using System;
using System.Threading.Tasks;
using Modbus.Utility;
using torsaTix.Model;

namespace torsaTix.Modbus
{
    /// <summary>Master of the MA-BLE-2 (also PPP4, MA-WB): system block, serial port settings, restarts, and reads of the sensors behind it.</summary>
    public class MaBle2ModbusRtuMaster : BTA100ModbusRtuMaster
    {
        /// <summary>
        /// Three registers give six bytes, which macAddress shows as twelve hex digits.
        /// </summary>
        public const ushort MacStart = 0x0027;
        public const ushort MacLength = 3;

        // USART1 then USART3: baud rate (2), data bits, stop bits, parity.
        public const ushort UsartStart = 0x0100;
        /// <summary>
        /// Five registers per port: registers 0 to 4 hold USART1 and registers 5 to 9 hold USART3.
        /// </summary>
        public const ushort UsartLength = 10;

        public const ushort CmdRebootCpu = 0x01;
        public const ushort CmdRebootBle = 0x02;

        /// <summary>
        /// The index is the parity code in the register: 0 is None, 1 is Odd, 2 is Even.
        /// </summary>
        private static readonly string[] Parities = { "None", "Odd", "Even" };

        public MaBle2ModbusRtuMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter)
        {
        }

        /// <summary>BLE MAC of the module, read with the system parameters.</summary>
        public string macAddress { get; private set; }

        public override async Task<SysParameter> GetSystemParametersAsync()
        {
            var p = await base.GetSystemParametersAsync();
            // The MAC is read only after the base read succeeds. If either read fails, macAddress
            // keeps its earlier value, and p is still returned.
            var r = p == null ? null : await ReadHoldingRegistersAsync(MacStart, MacLength);
            if (r != null)
            {
                // Each byte becomes two upper-case hex digits, with the high byte of each register
                // first, so the register 0x1A2B gives "1A2B".
                macAddress = string.Concat(Array.ConvertAll(ModbusUtility.GetAsciiBytes(r, 0, MacLength), b => b.ToString("X2")));
            }
            return p;
        }

        public Task<bool> RebootCPU() => Command(CmdRebootCpu);

        public Task<bool> RebootRN4870() => Command(CmdRebootBle);

        /// <summary>
        /// The new keyword hides the base GetPara, so a caller that holds this object as a
        /// BTA100ModbusRtuMaster gets the base version.
        /// </summary>
        public new async Task<MaBle2Para> GetPara()
        {
            var r = await ReadHoldingRegistersAsync(UsartStart, UsartLength);
            if (r == null)
            {
                return null;
            }
            return new MaBle2Para
            {
                USART1_BaudRate = ModbusUtility.GetUInt32(r, 0), USART1_Databits = r[2], USART1_Stopbits = r[3], USART1_Parity = r[4],
                sUSART1_Parity = Parity(r[4]),
                USART3_BaudRate = ModbusUtility.GetUInt32(r, 5), USART3_Databits = r[7], USART3_Stopbits = r[8], USART3_Parity = r[9],
                sUSART3_Parity = Parity(r[9]),
            };
        }

        /// <summary>Writes both ports; the parity is taken from its name when it is one.</summary>
        public Task<bool> SetPara(MaBle2Para para)
        {
            var r = new ushort[UsartLength];
            ModbusUtility.SetUint32(r, 0, para.USART1_BaudRate);
            r[2] = para.USART1_Databits;
            r[3] = para.USART1_Stopbits;
            // A name found in Parities takes precedence over the numeric code, so "Even" writes 2.
            // A null or unknown name writes USART1_Parity unchanged.
            r[4] = Parity(para.sUSART1_Parity, para.USART1_Parity);
            ModbusUtility.SetUint32(r, 5, para.USART3_BaudRate);
            r[7] = para.USART3_Databits;
            r[8] = para.USART3_Stopbits;
            r[9] = Parity(para.sUSART3_Parity, para.USART3_Parity);
            return WriteMultipleRegistersAsync(UsartStart, r);
        }

        /// <summary>The 32-bit number at register of the sensor at modbusAddr behind the module.</summary>
        public async Task<uint[]> ReadUint32(ushort modbusAddr, ushort register)
        {
            // The cast keeps only the low byte of modbusAddr, so a modbusAddr of 256 addresses
            // slave 0.
            var r = await new ModbusRtuMaster((byte)modbusAddr, StreamAdapter).ReadHoldingRegistersAsync(register, 2);
            return r == null ? null : new[] { ModbusUtility.GetUInt32(r, 0) };
        }

        public async Task<float[]> ReadFloat(ushort modbusAddr, ushort register)
        {
            var r = await new ModbusRtuMaster((byte)modbusAddr, StreamAdapter).ReadHoldingRegistersAsync(register, 2);
            return r == null ? null : new[] { F(r, 0) };
        }

        /// <summary>
        /// A code past the end of the table comes back as its decimal text, so 5 gives "5".
        /// </summary>
        private static string Parity(ushort code) => code < Parities.Length ? Parities[code] : code.ToString();

        private static ushort Parity(string name, ushort code)
        {
            int i = Array.IndexOf(Parities, name);
            return i < 0 ? code : (ushort)i;
        }
    }
}
