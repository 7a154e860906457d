using System;
using System.Globalization;
using System.Threading.Tasks;
using Modbus.Utility;
using torsaTix.Model;
using torsaTix.Model.SubFuncCode;

namespace torsaTix.Modbus
{
    /// <summary>
    /// The instrument's data log, the same on every family that keeps one: file list, record count of a file, records, clear.
    /// </summary>
    public partial class ModbusRtuMaster
    {
        public const ushort DatalogInfoStart = 57000;           // file number, name length in bytes
        public const ushort DatalogNamesStart = 57002;          // the file names, one after the other
        public const ushort DatalogCommand = 57390;             // command register
        public const ushort DatalogClearCode = 1;
        public const ushort DatalogCountRegister = 57398;       // record count of the file named at DatalogCountSelect
        public const ushort DatalogCountSelect = 57400;
        public const ushort DatalogRecordSelect = 57500;        // file index, record index, record type (0xFFFF: any)
        public const ushort DatalogRecordStart = 57510;         // no (2), type, year, month, day, hour, minute, second, content
        public const int DatalogRecordHead = 9;
        public const int DatalogContentLength = 16;             // registers of content; SP700B records hold twice as much

        public async Task<DatalogFileInfo> ReadDatalogInfo()
        {
            var regs = await ReadHoldingRegistersAsync(DatalogInfoStart, 2);
            return regs == null ? null : new DatalogFileInfo { FileNumber = regs[0], NameLength = regs[1] };
        }

        public async Task<DatalogFileNames> ReadDatalogFileNames(DatalogFileInfo info)
        {
            var names = new DatalogFileNames();
            ushort length = (ushort)((info.NameLength + 1) / 2);
            for (int i = 0; i < info.FileNumber; i++)
            {
                var regs = await ReadHoldingRegistersAsync((ushort)(DatalogNamesStart + i * length), length);
                if (regs == null)
                {
                    return null;
                }
                names.FileNames.Add(ModbusUtility.GetString(regs, 0, length));
            }
            return names;
        }

        /// <summary>Record count of the named file; 0 when it cannot be read.</summary>
        public async Task<ushort> ReadDatalogFileLogCount(string fileName, int nameLength)
        {
            var name = new ushort[(nameLength + 1) / 2];
            var chars = ModbusUtility.ConvertStringToChar(fileName, name.Length * 2);
            for (int i = 0; i < name.Length; i++)
            {
                name[i] = (ushort)(chars[2 * i] << 8 | chars[2 * i + 1]);
            }
            if (!await WriteMultipleRegistersAsync(DatalogCountSelect, name))
            {
                return 0;
            }
            var regs = await ReadHoldingRegistersAsync(DatalogCountRegister, 1);
            return regs == null ? (ushort)0 : regs[0];
        }

        /// <summary>
        /// Record recordIndex of file fileIndex, or null when it cannot be read. A record with an invalid date (none there,
        /// or a bad one) has no DataTime (default): the callers skip it and read on.
        /// </summary>
        public async Task<DatalogRecord> ReadDatalogRecord(ushort fileIndex, int recordIndex, bool isSP700B, int recordType = -1)
        {
            if (!await WriteMultipleRegistersAsync(DatalogRecordSelect, new[] { fileIndex, (ushort)recordIndex, (ushort)recordType }))
            {
                return null;
            }
            int content = isSP700B ? 2 * DatalogContentLength : DatalogContentLength;
            var regs = await ReadHoldingRegistersAsync(DatalogRecordStart, (ushort)(DatalogRecordHead + content));
            if (regs == null)
            {
                return null;
            }
            DateTime.TryParseExact($"{regs[3]:D4}{regs[4]:D2}{regs[5]:D2}{regs[6]:D2}{regs[7]:D2}{regs[8]:D2}", "yyyyMMddHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out var time);
            return new DatalogRecord
            {
                No = ModbusUtility.GetUInt32(regs, 0),
                LogRecordType = regs[2],
                DataTime = time,
                LogFactoryContent = ModbusUtility.GetString(regs, DatalogRecordHead, content),
            };
        }

        public Task<bool> ClearDatalog()
        {
            return WriteSingleRegisterAsync(DatalogCommand, DatalogClearCode);
        }
    }
}
