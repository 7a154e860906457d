using System;
using System.Threading.Tasks;
using Modbus.Utility;

namespace torsaTix.Modbus
{
    /// <summary>Plain register reads and writes by address, and the text and float encodings the family masters share.</summary>
    public partial class ModbusRtuMaster
    {
        public Task<ushort[]> ReadMultipleRegisters(ushort start, ushort count) => ReadHoldingRegistersAsync(start, count);

        public Task<bool> WriteMultipleRegisters(ushort start, ushort[] values) => WriteMultipleRegistersAsync(start, values);

        /// <summary>The float at address (low word first), NaN when it cannot be read.</summary>
        public async Task<float> ReadSingleFloat(ushort address)
        {
            var r = await ReadHoldingRegistersAsync(address, 2);
            return r == null ? float.NaN : F(r, 0);
        }

        protected Task<bool> WriteMultipleRegistersAsync(int start, ushort[] values) => WriteMultipleRegistersAsync((ushort)start, values);

        protected Task<bool> WriteSingleRegisterAsync(int address, ushort value) => WriteSingleRegisterAsync((ushort)address, value);

        /// <summary>Text of count registers, two characters each, high byte first.</summary>
        protected static char[] Chars(ushort[] r, int start, int count) => System.Array.ConvertAll(ModbusUtility.GetAsciiBytes(r, start, count), b => (char)b);

        protected static ushort[] Text(string text, int count) => Text(ModbusUtility.ConvertStringToChar(text, 2 * count), count);

        protected static ushort[] Text(char[] chars, int count)
        {
            var r = new ushort[count];
            for (int i = 0; i < count; i++)
            {
                int high = 2 * i < chars.Length ? chars[2 * i] : 0, low = 2 * i + 1 < chars.Length ? chars[2 * i + 1] : 0;
                r[i] = (ushort)((high & 0xFF) << 8 | (low & 0xFF));
            }
            return r;
        }

        protected static ushort[] Float(params float[] values)
        {
            var r = new ushort[2 * values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                ModbusUtility.SetUint32(r, 2 * i, (uint)System.BitConverter.SingleToInt32Bits(values[i]));
            }
            return r;
        }

        /// <summary>The float at register i (low word first).</summary>
        protected static float F(ushort[] r, int i) => ModbusUtility.GetSingle(r[i + 1], r[i]);

        protected static void F(ushort[] r, int i, float value) => ModbusUtility.SetUint32(r, i, (uint)System.BitConverter.SingleToInt32Bits(value));

        /// <summary>Puts text, two characters a register, high byte first, from register i.</summary>
        protected static void Chars(ushort[] r, int i, char[] text)
        {
            for (int k = 0; k < text.Length / 2; k++)
            {
                r[i + k] = (ushort)((byte)text[2 * k] << 8 | (byte)text[2 * k + 1]);
            }
        }

        /// <summary>Takes the fields of a parameter block in order.</summary>
        protected sealed class Reader
        {
            private readonly ushort[] _regs;
            private int _i;

            public Reader(ushort[] regs) => _regs = regs;

            public ushort U() => _regs[_i++];

            public byte B() => (byte)_regs[_i++];

            public ushort[] Us(int n) => Array.ConvertAll(new ushort[n], _ => U());

            public float F() => ModbusUtility.GetSingle(_regs[_i + 1], _regs[(_i += 2) - 2]);

            public uint L() => ModbusUtility.GetUInt32(_regs, (_i += 2) - 2);

            public char[] C(int n)
            {
                var bytes = ModbusUtility.GetAsciiBytes(_regs, _i, n / 2);
                _i += n / 2;
                return Array.ConvertAll(bytes, b => (char)b);
            }
        }
    }
}
