using System;
using System.Text;
using torsaTix.Modbus;

namespace torsaTix.Model
{
    /// <summary>
    /// A firmware image for an SP instrument. Header (little-endian): "SPFW", product id (2), kind (1: 0 app, 1 boot), reserved (1),
    /// version (16 ASCII), image length (4), CRC-16 of the image (2), reserved (2); then the image. FormatError: 0 good,
    /// 1 no SP image, 2 for another product, 3 length or CRC wrong.
    /// </summary>
    public class SpBinFile
    {
        public const int HeaderLength = 32;

        public SpBinFile(byte[] data, ProductId productId)
        {
            Bytes = data;
            if (data.Length < HeaderLength || Encoding.ASCII.GetString(data, 0, 4) != "SPFW")
            {
                FormatError = 1;
                return;
            }

            IsApp = data[6] == 0;
            Info = (IsApp ? "App " : "Boot ") + Encoding.ASCII.GetString(data, 8, 16).TrimEnd('\0');
            int length = BitConverter.ToInt32(data, 24);
            if (BitConverter.ToUInt16(data, 4) != (ushort)productId)
            {
                FormatError = 2;
            }
            else if (length != data.Length - HeaderLength || ModbusRtuMaster.Crc16(data[HeaderLength..], length) != BitConverter.ToUInt16(data, 28))
            {
                FormatError = 3;
            }
        }

        /// <summary>The whole image, header included, as sent to the instrument.</summary>
        public byte[] Bytes { get; }

        public int FormatError { get; }

        public bool IsApp { get; }

        public string Info { get; }
    }
}
