using System.Threading.Tasks;
using Modbus.Utility;
using torsaTix.Model;

namespace torsaTix.Modbus
{
    /// <summary>Master of the BTA-X00 gateway: system block of the BTA-100 and the devices online behind it.</summary>
    public class BTAX00ModbusRtuMaster : BTA100ModbusRtuMaster
    {
        public const ushort OnlineNumRegister = 0x0200;
        // One block per online device: PN, SN, MAC (16 chars), then the data of its product (16 registers).
        public const ushort OnlineStart = 0x0210;
        public const ushort OnlineLength = 28;
        public const ushort OnlineStride = 32;

        public BTAX00ModbusRtuMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter)
        {
        }

        public Task<ushort[]> GetOnlineDeviceNum() => ReadHoldingRegistersAsync(OnlineNumRegister, 1);

        /// <summary>The index-th online device, its data decoded as a CR-200, an LS-202 and an LSP-100; null when it cannot be read.</summary>
        public async Task<BTAX00_DEVICE> GetOneDevice(ushort index)
        {
            var r = await ReadHoldingRegistersAsync((ushort)(OnlineStart + index * OnlineStride), OnlineLength);
            if (r == null)
            {
                return null;
            }
            var d = new BTAX00_DEVICE();
            d.Head.PN = ModbusUtility.GetUInt32(r, 0);
            d.Head.SN = ModbusUtility.GetUInt32(r, 2);
            d.Head.Mac = Chars(r, 4, 8);
            d.CR200.General = F(r, 12);
            d.CR200.Localized100 = r[14];
            d.CR200.Temperature100 = r[15];
            d.CR200.Current100 = r[16];
            d.CR200.Battery = r[17];
            d.CR200.ErrorCode = r[18];
            d.LS202.MeasureResult = r[12];
            d.LS202.SectionalArea = F(r, 13);
            d.LS202.BucketMaxHeight = F(r, 15);
            d.LS202.BucketMinHeight = F(r, 17);
            d.LS202.BatteryVoltage = r[19];
            d.LS202.ErrorCode = r[20];
            d.LS202.UnitFlag = r[21];
            d.LSP100.Height = F(r, 12);
            d.LSP100.Current = F(r, 14);
            d.LSP100.Volume = F(r, 16);
            d.LSP100.Usage = F(r, 18);
            d.LSP100.Temperature = F(r, 20);
            d.LSP100.UnitFlag = r[22];
            d.LSP100.ErrorCode = r[23];
            return d;
        }
    }
}
