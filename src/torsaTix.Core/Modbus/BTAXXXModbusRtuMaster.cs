/*
 * Reads and writes a BTA-400 gateway's holding registers: its Modbus address, an 88-register
 * parameter block at ParaStart, the scan table and the online-device table. GetPara decodes the
 * parameter block by fixed offsets, and each setter writes one field back at ParaStart plus the
 * same offset, so the offset constants must stay in step with GetPara. Commands go to
 * CommandRegister as a code followed by arguments. A scan is StartScan, then GetScanDeviceNum,
 * then GetScanDevice for each index. A read that returns null makes the decoders return null.
 */
using System.Threading.Tasks;
using Modbus.Utility;
using torsaTix.Model;

namespace torsaTix.Modbus
{
    /// <summary>Master of the BTA-400 gateway: modbus address, BLE mode, DAC output, bound devices, scan and online devices.</summary>
    public class BTAXXXModbusRtuMaster : BTA100ModbusRtuMaster
    {
        /// <summary>
        /// One register, read by GetModbusAddr and written by SetModbusAddr.
        /// </summary>
        public const ushort ModbusAddrRegister = 0x0031;

        // Parameters: BLE MAC, BLE version, BLE work mode, DAC 4/20 mA, 4 bound MACs (9 each), 4 bound names, 4 CR-200 localized max, CR flags.
        public const ushort XParaLength = 88;
        /// <summary>
        /// Registers 0 to 11 hold the MAC (8) and the version (4), so the work mode is register 12.
        /// </summary>
        public const int BTLEWorkModeOffset = 12;
        /// <summary>
        /// Registers 13 and 14 are the DAC 4 mA and 20 mA values, so the four 9-register MAC slots
        /// take registers 15 to 50.
        /// </summary>
        public const int BoundMacOffset = 15;
        /// <summary>
        /// 15 + 4 * 9 = 51: the four 8-register name slots take registers 51 to 82.
        /// </summary>
        public const int BoundNameOffset = 51;
        /// <summary>
        /// 51 + 4 * 8 = 83: the four values take 83 to 86, the flag takes 87, and the block totals
        /// XParaLength, 88.
        /// </summary>
        public const int BoundCRLocalizdMaxOffset = 83;
        public const int BoundCRFlagOffset = 87;

        public const ushort ScanNumRegister = 0x0200;
        /// <summary>
        /// Scanned devices are packed ScanLength registers apart with no gap, so device 2 starts at
        /// 0x0210 + 36 = 0x0234.
        /// </summary>
        public const ushort ScanStart = 0x0210;
        public const ushort ScanLength = 18;
        /// <summary>
        /// Each online slot is OnlineStride (40) registers apart, but only the first OnlineLength
        /// (38) are read; device 1 starts at 0x0428.
        /// </summary>
        public const ushort OnlineStart = 0x0400;
        public const ushort OnlineLength = 38;
        public const ushort OnlineStride = 40;

        public const ushort CmdStartScan = 0x10;
        public const ushort CmdDacStart = 0x11;
        public const ushort CmdDacStop = 0x12;

        /// <summary>
        /// The two BTLE values passed to SetBTLEWorkMode.
        /// </summary>
        public readonly ushort BTLE_Observer = 0;
        public readonly ushort BTLE_Perphral = 1;

        public BTAXXXModbusRtuMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter)
        {
        }

        public Task<bool> SetModbusAddr(ushort address) => WriteSingleRegisterAsync(ModbusAddrRegister, address);

        public Task<ushort[]> GetModbusAddr() => ReadHoldingRegistersAsync(ModbusAddrRegister, 1);

        /// <summary>
        /// `new` hides the base GetPara, so a call made through a BTA100ModbusRtuMaster reference
        /// still runs the base method.
        /// </summary>
        public new async Task<BTAXXXPara> GetPara()
        {
            var r = await ReadHoldingRegistersAsync(ParaStart, XParaLength);
            if (r == null)
            {
                return null;
            }
            var p = new BTAXXXPara
            {
                BTLEMac = Chars(r, 0, 8), BTLEVersion = Chars(r, 8, 4), BTLEWorkMode = r[BTLEWorkModeOffset], DAC4mA = r[13], DAC20mA = r[14],
                BoundMac1 = Chars(r, BoundMacOffset, 9), BoundMac2 = Chars(r, BoundMacOffset + 9, 9),
                BoundMac3 = Chars(r, BoundMacOffset + 18, 9), BoundMac4 = Chars(r, BoundMacOffset + 27, 9),
                BoundName1 = Chars(r, BoundNameOffset, 8), BoundName2 = Chars(r, BoundNameOffset + 8, 8),
                BoundName3 = Chars(r, BoundNameOffset + 16, 8), BoundName4 = Chars(r, BoundNameOffset + 24, 8),
                BoundCRFlag = r[BoundCRFlagOffset],
            };
            // Copies registers 83 to 86 into the existing BoundCRLocalizdMax array, which needs
            // room for four values.
            System.Array.Copy(r, BoundCRLocalizdMaxOffset, p.BoundCRLocalizdMax, 0, 4);
            return p;
        }

        public Task<bool> SetBTLEWorkMode(ushort mode) => WriteSingleRegisterAsync(ParaStart + BTLEWorkModeOffset, mode);

        /// <summary>
        /// Index 0 to 3 selects a slot; index 2 writes 9 registers at ParaStart + 15 + 18 =
        /// ParaStart + 33.
        /// </summary>
        public Task<bool> SetBoundMac(int index, string mac) => WriteMultipleRegistersAsync(ParaStart + BoundMacOffset + 9 * index, Text(mac, 9));

        /// <summary>
        /// Index 1 writes 8 registers at ParaStart + 51 + 8 = ParaStart + 59.
        /// </summary>
        public Task<bool> SetBoundName(int index, string name) => WriteMultipleRegistersAsync(ParaStart + BoundNameOffset + 8 * index, Text(name, 8));

        /// <summary>
        /// The array is written as given; four values fill registers 83 to 86.
        /// </summary>
        public Task<bool> SetBoundCRLocalizdMax(ushort[] max) => WriteMultipleRegistersAsync(ParaStart + BoundCRLocalizdMaxOffset, max);

        public Task<bool> SetBoundCRFlag(ushort flag) => WriteSingleRegisterAsync(ParaStart + BoundCRFlagOffset, flag);

        /// <summary>Starts (or stops) the current output of DAC channel index at mA.</summary>
        public Task<bool> SetDACOutput(bool start, int index, float mA)
        {
            var f = Float(mA);
            // A single write carries the code, the channel and the two registers of mA; stopping
            // sends CmdDacStop with the same channel and current.
            return WriteMultipleRegistersAsync(CommandRegister, new[] { start ? CmdDacStart : CmdDacStop, (ushort)index, f[0], f[1] });
        }

        /// <summary>
        /// Must come before GetScanDeviceNum and GetScanDevice, which read the table that the scan
        /// fills.
        /// </summary>
        public Task<bool> StartScan() => Command(CmdStartScan);

        public Task<ushort[]> GetScanDeviceNum() => ReadHoldingRegistersAsync(ScanNumRegister, 1);

        /// <summary>Registers of the index-th scanned device: name (8), MAC (8), SN (2).</summary>
        public Task<ushort[]> GetScanDevice(int index) => ReadHoldingRegistersAsync((ushort)(ScanStart + index * ScanLength), ScanLength);

        public async Task<BTAXXX_OnlinDevice> GetOnlineDevice(int index)
        {
            var r = await ReadHoldingRegistersAsync((ushort)(OnlineStart + index * OnlineStride), OnlineLength);
            if (r == null)
            {
                return null;
            }
            // PN and SN take two registers each (0 to 3), and the status is register 4.
            var d = new BTAXXX_OnlinDevice { PN = ModbusUtility.GetUInt32(r, 0), SN = ModbusUtility.GetUInt32(r, 2), Status = r[4] };
            // The LS-202 values take registers 5 to 26; each float takes two registers.
            d.LS202.MeasureResult = r[5];
            d.LS202.SectionalArea = F(r, 6);
            d.LS202.BucketMaxHeight = F(r, 8);
            d.LS202.BucketMinHeight = F(r, 10);
            d.LS202.BatteryVoltage = r[12];
            d.LS202.ErrorCode = r[13];
            d.LS202.Dst = F(r, 14);
            d.LS202.Level = F(r, 16);
            d.LS202.Volume = F(r, 18);
            d.LS202.Dosage = F(r, 20);
            d.LS202.Remain = F(r, 22);
            d.LS202.Current = F(r, 24);
            d.LS202.DACCurrent = r[26];
            // The CR-200 values take registers 27 to 37, which ends at OnlineLength - 1.
            d.CR200.General = F(r, 27);
            d.CR200.Localized = F(r, 29);
            d.CR200.Temperature = F(r, 31);
            d.CR200.Battery = r[33];
            d.CR200.ErrorCode = r[34];
            d.CR200.Current = F(r, 35);
            d.CR200.DACCurrent = r[37];
            return d;
        }
    }
}
