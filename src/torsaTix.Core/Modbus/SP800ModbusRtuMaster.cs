using System.Threading.Tasks;
using torsaTix.Model;

namespace torsaTix.Modbus
{
    /// <summary>
    /// Master of the SP800 and SP1900: the SP910 map, plus the turbidity and colorimetry module switches, save as factory
    /// parameters, and the fourth and two-LED colorimetry method tables.
    /// </summary>
    public class SP800ModbusRtuMaster : SP910ModbusRtuMaster
    {
        public const ushort TurbModelEnableRegister = 40024;  // 1: turbidity module enabled
        public const ushort ColorModelEnableRegister = 40025; // 1: colorimetry module enabled
        public const ushort SystemBrareliaFlag = SysBlock + 30; // IsBrarelia of the inherited system read, which the SP800 tab shows
        public const ushort Color4NumRegister = 53500;
        public const ushort Color4Base = 53501;               // methods of MethodLength, as the default table
        public const ushort Color2NumRegister = 56500;
        public const ushort Color2Base = 56501;               // methods of MethodLength, as the two-LED table
        public const ushort CmdSaveAsFactory = 3;

        public SP800ModbusRtuMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter)
        {
        }

        public new Task<bool> SysSetCtFlag(bool set) => WriteSingleRegisterAsync(SystemBrareliaFlag, set ? SysBrareliaFlag : (ushort)0);

        public Task<bool> SysSaveParaAsFactory() => CommandAsync(CmdSaveAsFactory);

        public Task<bool> SysEnableTurbModel(bool enable) => WriteSingleRegisterAsync(TurbModelEnableRegister, (ushort)(enable ? 1 : 0));

        public Task<bool> SysEnableColorModel(bool enable) => WriteSingleRegisterAsync(ColorModelEnableRegister, (ushort)(enable ? 1 : 0));

        public Task<bool[]> SysGetIsTurbModelEnable() => IsEnabled(TurbModelEnableRegister);

        public Task<bool[]> SysGetIsColorModelEnable() => IsEnabled(ColorModelEnableRegister);

        private async Task<bool[]> IsEnabled(ushort register)
        {
            var regs = await ReadHoldingRegistersAsync(register, 1);
            return regs == null ? null : new[] { regs[0] == 1 };
        }

        /// <summary>Number of methods of the fourth table, -1 when it cannot be read.</summary>
        public Task<int> Color4GetDefaultMethodNum() => MethodNum(Color4NumRegister);

        public Task<SP910Method> Color4GetOneDefaultMethod(ushort index, ushort offset) =>
            ColorimetryGetOneDefaultMethod(index, (ushort)(Color4Base - MethodStart + offset));

        public Task<bool> Color4SetOneDefaultMethod(ushort index, SP910Method method, ushort offset) =>
            ColorimetrySetOneDefaultMethod(index, method, (ushort)(Color4Base - MethodStart + offset));

        /// <summary>Number of two-LED methods, -1 when it cannot be read.</summary>
        public Task<int> Color2GetDefaultMethodNum() => MethodNum(Color2NumRegister);

        public Task<SP910Method_2LED> Color2GetOneDefaultMethod(ushort index, ushort offset) =>
            DColorGetOneDefaultMethod(index, (ushort)(Color2Base - DColorBase + offset));

        public Task<bool> Color2SetOneDefaultMethod(ushort index, SP910Method_2LED method, ushort offset) =>
            DColorSetOneDefaultMethod(index, method, (ushort)(Color2Base - DColorBase + offset));
    }
}
