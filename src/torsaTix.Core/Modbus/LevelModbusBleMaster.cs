/*
 * Reads and writes level sensor settings kept in fixed holding-register blocks. A getter reads a
 * block in one request and decodes it by offset. A setter writes the writable front of a block
 * (LevelWriteLength, PressWriteLength) or a single register. Command sends a code and its
 * arguments in one multi-register write to CommandRegister. ReadFloats, ReadUInts and U32 turn
 * register pairs into floats or uints and back. A failed read returns null (0 for the off times);
 * a failed write returns false or "failed".
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Modbus.Utility;
using torsaTix.Model;

namespace torsaTix.Modbus
{
    /// <summary>
    /// Master of the level sensors (LS20x ultrasonic, LSP1xx pressure): system block, off times, communication, the ultrasonic
    /// and pressure parameter blocks, main board, volume list (the strapping table), measurement and raw echo data.
    /// A command is a code (and its arguments) written to CommandRegister. 32-bit values are low word first.
    /// </summary>
    public class LevelModbusBleMaster : ModbusRtuMaster
    {
        public const ushort CommandRegister = 100;        // code, arguments
        public const ushort CmdSetFactoryPara = 1;
        public const ushort CmdRestoreFactoryPara = 2;
        public const ushort CmdSetmA = 3;                 // argument: mA (float)
        public const ushort CmdCancelmA = 4;
        public const ushort CmdPressPVClear = 5;
        public const ushort CmdMainBoardLoadFactory = 6;
        public const ushort CmdMainBoardSetAsFactory = 7;
        public const ushort CmdScanAfterShock = 8;
        public const ushort CmdStoreData = 9;             // argument: data number
        public const ushort CmdStoreData4096 = 10;        // argument: data number
        /// <summary>
        /// 60000 - 4 = 59996, so SysStart + 4 is IdentityBlock.Start + Product, SysStart + 6 is
        /// Serial (60002) and SysStart + 22 is DeviceName (60018).
        /// </summary>
        public const ushort SysStart = IdentityBlock.Start - 4; // product number to name are the identity block's registers; run, comm, calib, config status, product number, mode, serial (8), hard (4), soft (4), name (8), IsBrarelia, reserved (7)
        /// <summary>
        /// 4 status registers, then 26 identity registers (IdentityBlock.Length), then IsBrarelia
        /// and 7 reserved: 4 + 26 + 1 + 7 = 38.
        /// </summary>
        public const ushort SysLength = 38;
        public const ushort PowerOffTimeRegister = 240;
        public const ushort ScreenOffTimeRegister = 241;
        public const ushort DateTimeStart = 242;          // year, month, day, hour, minute, second
        public const ushort CommStart = 250;              // modbus address, baudrate, data bits, stop bits, parity
        public const ushort CommLength = 5;
        public const ushort LevelStart = 300;             // measure result (2), area, max, min (floats), hex 4/20 mA, low, high distance, period, filter, direction, cal lengths (3 x 2), real lengths (3 x 2), dead zone, VGA gain
        /// <summary>
        /// SetParameters builds exactly these 29 registers: 2 + 6 (three floats) + 7 + 12 (six
        /// 32-bit lengths) + 2.
        /// </summary>
        public const ushort LevelWriteLength = 29;        // then BLE MAC (9), BLE version (8), BLE open|work mode, turn off|rsv, unit flag, distance with unit (float)
        /// <summary>
        /// 29 + 9 (MAC) + 8 (version) + 3 single registers + 2 (float) = 51.
        /// </summary>
        public const ushort LevelLength = 51;
        /// <summary>
        /// Register 315; the three 32-bit calibration lengths sit at +0, +2 and +4.
        /// </summary>
        public const ushort LevelCalPointStart = LevelStart + 15;
        /// <summary>
        /// Register 321, the three measured real lengths, which are only read here.
        /// </summary>
        public const ushort LevelRealPointStart = LevelStart + 21;
        /// <summary>
        /// Registers 346, 347 and 348 are each written alone, outside the 29-register write.
        /// </summary>
        public const ushort LevelBtleRegister = LevelStart + 46;
        public const ushort LevelTurnOffRegister = LevelStart + 47;
        public const ushort LevelUnitRegister = LevelStart + 48;
        /// <summary>
        /// Every field takes two registers, so field k is at MainBoardStart + 2k.
        /// </summary>
        public const ushort MainBoardStart = 400;         // firmware version, hardware version, status, VGA, slope1, intercept1, slope2, intercept2, filter ratio (2 each)
        public const ushort PressStart = 500;             // height, area, max, min, temperature, density (floats), hex 4/20 mA, measure, log period
        /// <summary>
        /// Six floats (12 registers) + 4 registers = 16, the part SetPressParameters writes.
        /// </summary>
        public const ushort PressWriteLength = 16;        // then 2 unused (screen and power off time are the system block's ScreenOffTimeRegister, PowerOffTimeRegister), BLE MAC (9), BLE version (8), BLE work mode, unit flag
        public const ushort PressLength = 37;
        /// <summary>
        /// The last register of the 37, 536.
        /// </summary>
        public const ushort PressUnitRegister = PressStart + 36;
        /// <summary>
        /// Six floats, 12 registers, read in one request.
        /// </summary>
        public const ushort MeasureStart = 600;           // distance, level, volume, usage volume, current hex, current mA (floats)
        public const ushort VolumeInfoStart = 700;        // enable flag (VolumeEnableFlag: enabled), item number
        /// <summary>
        /// Each item takes 4 registers, so item i is at 702 + 4i.
        /// </summary>
        public const ushort VolumeListStart = 702;        // items: height, volume (floats)
        public const ushort VolumeEnableFlag = 0x5AA5;
        public const ushort DataAddrStart = 1000;         // data index, offset (2)
        /// <summary>
        /// DataSetAddr writes the index, the low half of the offset and then the high half.
        /// </summary>
        public const ushort DataWindowStart = 1003;       // the registers from the selected offset on

        public LevelModbusBleMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter)
        {
        }

        /// <summary>Address the instrument was connected by, saved with its parameters.</summary>
        public string macAddress => Name;

        /// <summary>
        /// 8 registers at 59996 + 22 = 60018, the identity block's DeviceName field.
        /// </summary>
        public Task<bool> SysSetDeviceName(string name) => WriteMultipleRegistersAsync(SysStart + 22, Text(name, 8));

        public Task<bool> SysSetSerial(string serial) => WriteMultipleRegistersAsync(SysStart + 6, Text(serial, 8));

        public Task<bool> SysSetHardversion(string version) => WriteMultipleRegistersAsync(SysStart + 14, Text(version, 4));

        /// <summary>
        /// Only the low 16 bits are written: 0x00010002 becomes 2.
        /// </summary>
        public Task<bool> SysSetProductNumber(uint number) => WriteSingleRegisterAsync(SysStart + 4, (ushort)number);

        public Task<bool> SetSystemDateTime()
        {
            // Uses local time; the year is written in full.
            var now = DateTime.Now;
            return WriteMultipleRegistersAsync(DateTimeStart, new[] { (ushort)now.Year, (ushort)now.Month, (ushort)now.Day, (ushort)now.Hour, (ushort)now.Minute, (ushort)now.Second });
        }

        public Task<bool> SysSetFactoryPara() => Command(CmdSetFactoryPara);

        public Task<bool> SysRestoryFactoryPara() => Command(CmdRestoreFactoryPara);

        /// <summary>
        /// The code is followed by the two registers of mA.
        /// </summary>
        public Task<bool> SetmAAsync(float mA) => Command(CmdSetmA, Float(mA));

        public Task<bool> CancelmAAsync() => Command(CmdCancelmA);

        public async Task<SysParameter> GetSystemParametersAsync()
        {
            var regs = await ReadHoldingRegistersAsync(SysStart, SysLength);
            if (regs == null)
            {
                return null;
            }
            var sys = new SysParameter
            {
                RunStatus = regs[0], CommStatus = regs[1], CalibStatus = regs[2], ConfigStatus = regs[3],
                ProductNumber = regs[4],
                Serial = Chars(regs, 6, 8), HardVersion = Chars(regs, 14, 4), SoftVersion = Chars(regs, 18, 4), DeviceName = Chars(regs, 22, 8),
                IsBrarelia = regs[30],
            };
            // Registers 31 and onward; the length of Rsv sets the count, and up to 7 fit in the 38
            // registers.
            Array.Copy(regs, 31, sys.Rsv, 0, sys.Rsv.Length);
            return sys;
        }

        /// <summary>Power off time; 0 when it cannot be read.</summary>
        public async Task<ushort> GetPowerOffTimeAsync() => (await ReadHoldingRegistersAsync(PowerOffTimeRegister, 1))?[0] ?? 0;

        /// <summary>Screen off time; 0 when it cannot be read.</summary>
        public async Task<ushort> GetScreenOffTimeAsync() => (await ReadHoldingRegistersAsync(ScreenOffTimeRegister, 1))?[0] ?? 0;

        /// <summary>
        /// The write result is turned into "success" or "failed", as SetPowerOffTimeAsync also
        /// does.
        /// </summary>
        public async Task<string> SetPowerOffTimeAsync(ushort time) => await WriteSingleRegisterAsync(PowerOffTimeRegister, time) ? "success" : "failed";

        public async Task<string> SetScreenOffTimeAsync(ushort time) => await WriteSingleRegisterAsync(ScreenOffTimeRegister, time) ? "success" : "failed";

        public async Task<CommParameters> ReadCommParameters()
        {
            var regs = await ReadHoldingRegistersAsync(CommStart, CommLength);
            // Parity 1 is "Odd" and 2 is "Even"; 0 or any other value is "None".
            return regs == null ? null : new CommParameters
            {
                ModbusAddr = regs[0], Baudrate = regs[1], DataBits = regs[2], StopBits = regs[3], Parity = regs[4],
                SParity = regs[4] == 1 ? "Odd" : regs[4] == 2 ? "Even" : "None",
            };
        }

        /// <summary>
        /// The address is the first register of the comm block.
        /// </summary>
        public Task<bool> SetModbusAddr(ushort address) => WriteSingleRegisterAsync(CommStart, address);

        public async Task<LevelSensorParameters> GetParameters()
        {
            var r = await ReadHoldingRegistersAsync(LevelStart, LevelLength);
            if (r == null)
            {
                return null;
            }
            // Registers 46 and 47 each pack two bytes, with the high byte first.
            return new LevelSensorParameters
            {
                MeasureResult = ModbusUtility.GetUInt32(r, 0), SectionalArea = F(r, 2), BucketMaxHeight = F(r, 4), BucketMinHeight = F(r, 6),
                Hex4mA = r[8], Hex20mA = r[9], LowDistance = r[10], HighDistance = r[11], MeasurePeriod = r[12], FilterStrength = r[13], CurrentDirection = r[14],
                FirstCalibPointLength = ModbusUtility.GetUInt32(r, 15), SecondCalibPointLength = ModbusUtility.GetUInt32(r, 17), ThirdCalibPointLength = ModbusUtility.GetUInt32(r, 19),
                FirstCalibPointRealLength = ModbusUtility.GetUInt32(r, 21), SecondCalibPointRealLength = ModbusUtility.GetUInt32(r, 23), ThirdCalibPointRealLength = ModbusUtility.GetUInt32(r, 25),
                DeadZone = r[27], VGAGAIN = r[28], BTLEMac = Chars(r, 29, 9), BTLEVersion = Chars(r, 38, 8),
                IsBTLEOpen = (byte)(r[46] >> 8), BTLEWorkMode = (byte)r[46], IsTurnOffWhenFailed = (byte)(r[47] >> 8), rsv = (byte)r[47],
                UnitFlag = r[48], DisWithUnit = F(r, 49),
            };
        }

        /// <summary>
        /// Writes only registers 0 to 28; the BLE, turn-off, unit and distance registers have their
        /// own setters or are read only.
        /// </summary>
        public Task<bool> SetParameters(LevelSensorParameters p)
        {
            var r = new List<ushort>();
            r.AddRange(U32(p.MeasureResult));
            r.AddRange(Float(p.SectionalArea, p.BucketMaxHeight, p.BucketMinHeight));
            r.AddRange(new[] { p.Hex4mA, p.Hex20mA, p.LowDistance, p.HighDistance, p.MeasurePeriod, p.FilterStrength, p.CurrentDirection });
            r.AddRange(U32(p.FirstCalibPointLength, p.SecondCalibPointLength, p.ThirdCalibPointLength, p.FirstCalibPointRealLength, p.SecondCalibPointRealLength, p.ThirdCalibPointRealLength));
            r.Add(p.DeadZone);
            r.Add(p.VGAGAIN);
            return WriteMultipleRegistersAsync(LevelStart, r.ToArray());
        }

        /// <summary>
        /// isOpen 1 and mode 2 become 0x0102, the same packing that GetParameters splits.
        /// </summary>
        public Task<bool> SetLSBtleWorkMode(byte isOpen, byte mode) => WriteSingleRegisterAsync(LevelBtleRegister, (ushort)(isOpen << 8 | mode));

        public Task<bool> SetIsTurnOffWhenFailed(byte turnOff, byte rsv) => WriteSingleRegisterAsync(LevelTurnOffRegister, (ushort)(turnOff << 8 | rsv));

        public Task<bool> SetUnitFlag(ushort flag) => WriteSingleRegisterAsync(LevelUnitRegister, flag);

        /// <summary>
        /// Writes the two registers at 315; the second point is at 317 and the third at 319.
        /// </summary>
        public Task<bool> SetFirstCalPoint(uint length) => WriteMultipleRegistersAsync(LevelCalPointStart, U32(length));

        public Task<bool> SetSecondCalPoint(uint length) => WriteMultipleRegistersAsync(LevelCalPointStart + 2, U32(length));

        public Task<bool> SetThirdCalPoint(uint length) => WriteMultipleRegistersAsync(LevelCalPointStart + 4, U32(length));

        /// <summary>The real lengths the three calibration points measured; null when they cannot be read.</summary>
        public Task<uint[]> GetCalRealPoint() => ReadUInts(LevelRealPointStart, 3);

        /// <summary>
        /// Each uint getter reads two registers per value.
        /// </summary>
        public Task<uint[]> GetMainBoardFirmVersion() => ReadUInts(MainBoardStart, 1);

        public Task<uint[]> GetMainBoardHardVersion() => ReadUInts(MainBoardStart + 2, 1);

        /// <summary>
        /// The array is written as given, so the caller supplies both registers in device order.
        /// </summary>
        public Task<bool> SetMainBoardHardVersion(ushort[] version) => WriteMultipleRegistersAsync(MainBoardStart + 2, version);

        public Task<uint[]> GetMainBoardStatus() => ReadUInts(MainBoardStart + 4, 1);

        public Task<ushort[]> GetMainBoardVGA() => ReadHoldingRegistersAsync(MainBoardStart + 6, 2);

        public Task<bool> SetMainBoardVGA(ushort[] vga) => WriteMultipleRegistersAsync(MainBoardStart + 6, vga);

        public Task<float[]> GetMainBoardSlope1() => ReadFloats(MainBoardStart + 8, 1);

        public Task<bool> SetMainBoardSlope1(float value) => WriteMultipleRegistersAsync(MainBoardStart + 8, Float(value));

        public Task<float[]> GetMainBoardIntercept1() => ReadFloats(MainBoardStart + 10, 1);

        public Task<bool> SetMainBoardIntercept1(float value) => WriteMultipleRegistersAsync(MainBoardStart + 10, Float(value));

        public Task<float[]> GetMainBoardSlope2() => ReadFloats(MainBoardStart + 12, 1);

        public Task<bool> SetMainBoardSlope2(float value) => WriteMultipleRegistersAsync(MainBoardStart + 12, Float(value));

        public Task<float[]> GetMainBoardIntercept2() => ReadFloats(MainBoardStart + 14, 1);

        public Task<bool> SetMainBoardIntercept2(float value) => WriteMultipleRegistersAsync(MainBoardStart + 14, Float(value));

        public Task<uint[]> GetMainBoardFilterRatio() => ReadUInts(MainBoardStart + 16, 1);

        public Task<bool> SetMainBoardFilterRatio(uint value) => WriteMultipleRegistersAsync(MainBoardStart + 16, U32(value));

        public Task<bool> LoadMainBoardFactoryPara() => Command(CmdMainBoardLoadFactory);

        public Task<bool> SetAsMainBoardFactoryPara() => Command(CmdMainBoardSetAsFactory);

        public Task<bool> MainBoardScanProbeAfterShock() => Command(CmdScanAfterShock);

        public async Task<PressLevelSensorParameters> GetPressParameters()
        {
            var r = await ReadHoldingRegistersAsync(PressStart, PressLength);
            if (r == null)
            {
                return null;
            }
            // Makes two more reads for the off times; if either fails, that field is 0 and the
            // result is not null.
            return new PressLevelSensorParameters
            {
                Height = F(r, 0), SectionalArea = F(r, 2), BucketMaxHeight = F(r, 4), BucketMinHeight = F(r, 6), Temperature = F(r, 8), Density = F(r, 10),
                Hex4mA = r[12], Hex20mA = r[13], MeasurePeriod = r[14], LogPeriod = r[15], ScreenOffTime = await GetScreenOffTimeAsync(), PowerOffTime = await GetPowerOffTimeAsync(),
                BTLEMac = Chars(r, 18, 9), BTLEVersion = Chars(r, 27, 8), BTLEWorkMode = r[35], UnitFlag = r[36],
            };
        }

        public async Task<bool> SetPressParameters(PressLevelSensorParameters p)
        {
            var r = new List<ushort>(Float(p.Height, p.SectionalArea, p.BucketMaxHeight, p.BucketMinHeight, p.Temperature, p.Density));
            r.AddRange(new[] { p.Hex4mA, p.Hex20mA, p.MeasurePeriod, p.LogPeriod });
            // The three writes run in order and stop at the first failure, so the block may be
            // written while the off times are not.
            return await WriteMultipleRegistersAsync(PressStart, r.ToArray())
                && await WriteSingleRegisterAsync(ScreenOffTimeRegister, p.ScreenOffTime) && await WriteSingleRegisterAsync(PowerOffTimeRegister, p.PowerOffTime);
        }

        public Task<bool> PressSetUnitFlag(ushort flag) => WriteSingleRegisterAsync(PressUnitRegister, flag);

        public Task<bool> LSP100PressSensorPVClear() => Command(CmdPressPVClear);

        /// <summary>Enable flag and item number of the volume list; null when they cannot be read.</summary>
        public Task<ushort[]> GetVolumeListInfo() => ReadHoldingRegistersAsync(VolumeInfoStart, 2);

        public Task<bool> SetVolumeListEnableFlag(ushort flag) => WriteSingleRegisterAsync(VolumeInfoStart, flag);

        public Task<bool> SetVolumeListItemNum(ushort number) => WriteSingleRegisterAsync(VolumeInfoStart + 1, number);

        /// <summary>
        /// Reads 4 * count registers in one request: index 3 with count 2 starts at 714 and reads 8
        /// registers.
        /// </summary>
        public async Task<LeveleSensorVolumeListItem[]> GetVolumeList(int index, int count)
        {
            var f = await ReadFloats((ushort)(VolumeListStart + 4 * index), 2 * count);
            if (f == null)
            {
                return null;
            }
            var items = new LeveleSensorVolumeListItem[count];
            for (int i = 0; i < count; i++)
            {
                items[i] = new LeveleSensorVolumeListItem { Height = f[2 * i], Volume = f[2 * i + 1] };
            }
            return items;
        }

        /// <summary>Writes the items from index on, one item a write, as they are read: a write holds at most 123 registers.</summary>
        public async Task<bool> WriteVolumeList(int index, LeveleSensorVolumeListItem[] items)
        {
            // Stops at the first failed write; items already written stay written.
            for (int i = 0; i < items.Length; i++)
            {
                if (!await WriteMultipleRegistersAsync((ushort)(VolumeListStart + 4 * (index + i)), Float(items[i].Height, items[i].Volume)))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The volume list (m, L) as the strapping table reads it (inch, gallon): enabled when the flag is VolumeEnableFlag,
        /// items numbered from 1, read one by one; SetStrappinTableSettings takes them in m and L.
        /// </summary>
        public async Task<StrappingTableSettings> GetStrappinTableSettings()
        {
            // Everything depends on this read; if it fails, the whole result is null.
            var info = await GetVolumeListInfo();
            if (info == null)
            {
                return null;
            }
            var settings = new StrappingTableSettings { Enabled = info[0] == VolumeEnableFlag, ItemNum = info[1] };
            // Loops info[1] times with one read each; one failed read makes the whole result null.
            for (int i = 0; i < info[1]; i++)
            {
                var item = await GetVolumeList(i, 1);
                if (item == null)
                {
                    return null;
                }
                // Height m * 1000 gives mm, then inches; Volume L / 1000 gives m3, then gallons.
                settings.Items.Add(new StrappingTableItem { ID = i + 1, Height = Metrics.Mm2Inch(item[0].Height * 1000f), Volume = Metrics.M3Gallon(item[0].Volume / 1000f) });
            }
            return settings;
        }

        public async Task<bool> SetStrappinTableSettings(StrappingTableSettings settings)
        {
            // Items is read up to ItemNum entries, so it must hold at least that many.
            var items = new LeveleSensorVolumeListItem[settings.ItemNum];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = new LeveleSensorVolumeListItem { Height = settings.Items[i].Height, Volume = settings.Items[i].Volume };
            }
            // First the flag, then the items (skipped when there are none), then the count,
            // stopping at the first failure.
            return await SetVolumeListEnableFlag(settings.Enabled ? VolumeEnableFlag : (ushort)0)
                && (items.Length == 0 || await WriteVolumeList(0, items))
                && await SetVolumeListItemNum(settings.ItemNum);
        }

        public async Task<LevelSensorMeasureInfo> GetMeasureInfo()
        {
            var f = await ReadFloats(MeasureStart, 6);
            // All six values, CurrentHex included, are decoded as floats.
            return f == null ? null : new LevelSensorMeasureInfo { Distance = f[0], Level = f[1], Volume = f[2], UsageVolume = f[3], CurrentHex = f[4], CurrentmA = f[5] };
        }

        public Task<bool> StartStoreData(ushort number) => Command(CmdStoreData, number);

        public Task<bool> StartStoreData4096(ushort number) => Command(CmdStoreData4096, number);

        /// <summary>Selects data set index from offset on for ReadMeasureData.</summary>
        public Task<bool> DataSetAddr(ushort index, uint offset) => WriteMultipleRegistersAsync(DataAddrStart, new[] { index, (ushort)offset, (ushort)(offset >> 16) });

        /// <summary>count registers of the selected data set from the selected offset; null when they cannot be read.</summary>
        public Task<ushort[]> ReadMeasureData(ushort index, ushort count) => ReadHoldingRegistersAsync(DataWindowStart, count);

        private Task<bool> Command(ushort code, params ushort[] arguments)
        {
            // Register 0 holds the code and the arguments follow it, in one write.
            var regs = new ushort[1 + arguments.Length];
            regs[0] = code;
            arguments.CopyTo(regs, 1);
            return WriteMultipleRegistersAsync(CommandRegister, regs);
        }

        private async Task<float[]> ReadFloats(ushort start, int count)
        {
            // Two registers per float; count 6 reads 12.
            var r = await ReadHoldingRegistersAsync(start, (ushort)(2 * count));
            return r == null ? null : Floats(r, count);
        }

        private static float[] Floats(ushort[] r, int count)
        {
            var f = new float[count];
            for (int i = 0; i < count; i++)
            {
                f[i] = F(r, 2 * i);
            }
            return f;
        }

        /// <summary>
        /// Two registers per value, read in one request and decoded with ModbusUtility.GetUInt32.
        /// </summary>
        private async Task<uint[]> ReadUInts(ushort start, int count)
        {
            var r = await ReadHoldingRegistersAsync(start, (ushort)(2 * count));
            if (r == null)
            {
                return null;
            }
            var u = new uint[count];
            for (int i = 0; i < count; i++)
            {
                u[i] = ModbusUtility.GetUInt32(r, 2 * i);
            }
            return u;
        }



        /// <summary>
        /// Each value takes two registers at 2i through ModbusUtility.SetUint32, the reverse of the
        /// GetUInt32 that ReadUInts uses.
        /// </summary>
        private static ushort[] U32(params uint[] values)
        {
            var r = new ushort[2 * values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                ModbusUtility.SetUint32(r, 2 * i, values[i]);
            }
            return r;
        }


    }
}
