/*
 * Reads and writes the BTA-100's holding registers: the system block from IdentityBlock.Start, a
 * work status register, a command register and the parameter block at 0x0100. Text fields are
 * turned from and into runs of registers by the base class's Chars and Text, with the field
 * lengths given below. A read gives null when the instrument does not answer, and a write gives
 * the base class's bool result.
 */
using System.Threading.Tasks;
using Modbus.Utility;
using torsaTix.Model;

namespace torsaTix.Modbus
{
    /// <summary>Master of the BTA-100: system block, work status and device parameters; the BTA, MA-BLE-2 and UC50 masters build on it.</summary>
    public class BTA100ModbusRtuMaster : ModbusRtuMaster
    {
        // System block: the identity block (product number, mode, serial, versions, device name), then statuses, reserved.
        public const ushort SystemStart = IdentityBlock.Start;
        /// <summary>
        /// Register offsets into the system block as it is read, so r[StatusOffset] is the first
        /// register after the identity block.
        /// </summary>
        public const ushort SystemLength = 39;
        public const int SerialOffset = IdentityBlock.Serial;
        public const int HardVersionOffset = IdentityBlock.HardVersion;
        public const int SoftVersionOffset = IdentityBlock.FwVersion;
        public const int DeviceNameOffset = IdentityBlock.DeviceName;
        /// <summary>
        /// The six statuses follow the identity block in this order: run, comm, calib, config,
        /// IsChemtreat, IsBrarelia.
        /// </summary>
        public const int StatusOffset = IdentityBlock.Length;
        /// <summary>
        /// Array.Copy throws when p.Rsv is longer than the 7 registers left after offset 32 (39 −
        /// 32).
        /// </summary>
        public const int RsvOffset = 32;
        public const ushort WorkStatusRegister = 0x0030;
        public const ushort CommandRegister = 0x0040;

        // BTA-100 parameters: BLE MAC, BLE version, device MAC, device name, DAC 4/20 mA, BLE work mode.
        public const ushort ParaStart = 0x0100;
        /// <summary>
        /// 31 registers: text at 0 (8 long), 8 (4), 12 (8) and 20 (8), then the 4 mA DAC at 28, the
        /// 20 mA DAC at 29 and the work mode at 30, so 28 + 3 = 31.
        /// </summary>
        public const ushort ParaLength = 31;

        public const ushort UserWorkStatus = 0;
        public const ushort FactoryWorkStatus = 1;

        public BTA100ModbusRtuMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter)
        {
        }

        public virtual async Task<SysParameter> GetSystemParametersAsync()
        {
            var r = await ReadHoldingRegistersAsync(SystemStart, SystemLength);
            if (r == null)
            {
                return null;
            }
            var p = new SysParameter
            {
                ProductNumber = r[IdentityBlock.Product],
                RunStatus = r[StatusOffset], CommStatus = r[StatusOffset + 1], CalibStatus = r[StatusOffset + 2], ConfigStatus = r[StatusOffset + 3],
                IsChemtreat = r[StatusOffset + 4], IsBrarelia = r[StatusOffset + 5],
                Serial = Chars(r, SerialOffset, 8), HardVersion = Chars(r, HardVersionOffset, 4),
                SoftVersion = Chars(r, SoftVersionOffset, 4), DeviceName = Chars(r, DeviceNameOffset, 8),
            };
            System.Array.Copy(r, RsvOffset, p.Rsv, 0, p.Rsv.Length);
            return p;
        }

        /// <summary>
        /// Adding the offset to SystemStart turns a block offset into a register address; the
        /// serial is written as 8 registers and the hardware version as 4.
        /// </summary>
        public Task<bool> SysSetSerial(string serial) => WriteMultipleRegistersAsync(SystemStart + SerialOffset, Text(serial, 8));

        public Task<bool> SysSetHardversion(string version) => WriteMultipleRegistersAsync(SystemStart + HardVersionOffset, Text(version, 4));

        /// <summary>Writes the work status ("factory" or user); "OK!" or "failed".</summary>
        public async Task<string> SetWorkStatus(string selection)
        {
            // Any selection other than exactly "factory" (the comparison is case-sensitive) writes
            // the user status, 0.
            var code = selection == "factory" ? FactoryWorkStatus : UserWorkStatus;
            return await WriteSingleRegisterAsync(WorkStatusRegister, code) ? "OK!" : "failed";
        }

        /// <summary>"Factory", "User", or "failed" when it cannot be read.</summary>
        public async Task<string> GetWorkStatus()
        {
            var r = await ReadHoldingRegistersAsync(WorkStatusRegister, 1);
            // Any value other than 1 reads as "User".
            return r == null ? "failed" : r[0] == FactoryWorkStatus ? "Factory" : "User";
        }

        public async Task<BTA100> GetPara()
        {
            var r = await ReadHoldingRegistersAsync(ParaStart, ParaLength);
            if (r == null)
            {
                return null;
            }
            // The cast to byte drops the high byte of register 30.
            return new BTA100
            {
                BTLEMac = Chars(r, 0, 8), BTLEVersion = Chars(r, 8, 4), DeviceMac = Chars(r, 12, 8), DeviceName = Chars(r, 20, 8),
                DAC4mA = r[28], DAC20mA = r[29], BTLEWorkMode = (byte)r[30],
            };
        }

        public Task<bool> SetPara(BTA100 para)
        {
            // The array starts as all zeros, and each field overwrites only its own span, so the
            // whole block is written in one request.
            var r = new ushort[ParaLength];
            Text(para.BTLEMac, 8).CopyTo(r, 0);
            Text(para.BTLEVersion, 4).CopyTo(r, 8);
            Text(para.DeviceMac, 8).CopyTo(r, 12);
            Text(para.DeviceName, 8).CopyTo(r, 20);
            r[28] = para.DAC4mA;
            r[29] = para.DAC20mA;
            r[30] = para.BTLEWorkMode;
            return WriteMultipleRegistersAsync(ParaStart, r);
        }

        /// <summary>Writes a command code (and its argument) to the command register.</summary>
        protected Task<bool> Command(ushort code, ushort argument = 0) => WriteMultipleRegistersAsync(CommandRegister, new[] { code, argument });
    }
}
