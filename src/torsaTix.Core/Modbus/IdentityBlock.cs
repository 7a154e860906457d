using System.Text;

namespace torsaTix.Modbus
{
    /// <summary>
    /// Identity block: the holding registers that ModbusRtuMaster.RequestSalveAddressAsync reads.
    /// Offsets count from Start. Text is ASCII, two characters a register (the first in the high byte), NUL-padded.
    /// DeviceSimulator links this file and seeds the same layout.
    /// </summary>
    internal static class IdentityBlock
    {
        public const ushort Start = 60000;
        public const ushort Length = 26;

        public const int Product = 0;
        public const int Mode = 1;
        public const int Serial = 2;
        public const int SerialLength = 8;
        public const int HardVersion = 10;
        public const int FwVersion = 14;
        public const int VersionLength = 4;
        public const int DeviceName = 18;
        public const int DeviceNameLength = 8;

        public static void SetText(ushort[] registers, int offset, int length, string text)
        {
            var bytes = Encoding.ASCII.GetBytes(text ?? string.Empty);
            for (int i = 0; i < length; i++)
            {
                int high = 2 * i < bytes.Length ? bytes[2 * i] : 0;
                int low = 2 * i + 1 < bytes.Length ? bytes[2 * i + 1] : 0;
                registers[offset + i] = (ushort)(high << 8 | low);
            }
        }

        public static string GetText(ushort[] registers, int offset, int length)
        {
            var bytes = new byte[2 * length];
            for (int i = 0; i < length; i++)
            {
                bytes[2 * i] = (byte)(registers[offset + i] >> 8);
                bytes[2 * i + 1] = (byte)registers[offset + i];
            }

            return Encoding.ASCII.GetString(bytes).Split('\0')[0];
        }
    }
}
