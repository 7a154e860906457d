// Stand-in for the Modbus.Utility.ModbusUtility helpers of the company's NModbus build: conversions between holding
// registers and floats, 32-bit numbers and text. A 32-bit value spans two registers, low word first, so callers pass
// (regs[i + 1], regs[i]) as (high, low). Text is two ASCII characters per register, high byte first, ended by '\0'.
using System;

namespace Modbus.Utility
{
    public static class ModbusUtility
    {
        public static float GetSingle(ushort highOrderValue, ushort lowOrderValue)
        {
            return BitConverter.Int32BitsToSingle((int)GetUInt32(highOrderValue, lowOrderValue));
        }

        public static uint GetUInt32(ushort highOrderValue, ushort lowOrderValue)
        {
            return ((uint)highOrderValue << 16) | lowOrderValue;
        }

        public static uint GetUInt32(ushort[] registers, int start)
        {
            return GetUInt32(registers[start + 1], registers[start]);
        }

        public static void SetUint32(ushort[] registers, int start, uint value)
        {
            registers[start] = (ushort)value;
            registers[start + 1] = (ushort)(value >> 16);
        }

        public static byte[] GetAsciiBytes(ushort[] registers, int start, int count)
        {
            var bytes = new byte[count * 2];
            for (int i = 0; i < count; i++)
            {
                bytes[2 * i] = (byte)(registers[start + i] >> 8);
                bytes[2 * i + 1] = (byte)registers[start + i];
            }
            return bytes;
        }

        public static string GetString(ushort[] registers, int start, int count)
        {
            return ConvertCharToString(Array.ConvertAll(GetAsciiBytes(registers, start, count), b => (char)b));
        }

        public static string ConvertCharToString(char[] chars)
        {
            if (chars == null)
            {
                return string.Empty;
            }
            int end = Array.IndexOf(chars, '\0');
            return new string(chars, 0, end < 0 ? chars.Length : end);
        }

        public static char[] ConvertStringToChar(string text, int length)
        {
            text = text ?? string.Empty;
            var chars = new char[length];
            text.CopyTo(0, chars, 0, Math.Min(length, text.Length));
            return chars;
        }
    }
}
