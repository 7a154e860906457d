using System.Collections.Generic;
using System.Threading.Tasks;
using Modbus.Utility;
using torsaTix.Model;

namespace torsaTix.Modbus
{
    /// <summary>
    /// The log of a level sensor through its master: record count and length, records newest first, clear (the shared data log's clear).
    /// A record: index (2), time in seconds since 1970 (2), level (float), battery in tenths of a volt.
    /// </summary>
    public class CorrosionLevelDatalogMaster
    {
        public const ushort LevelLogInfoStart = 52000;    // record count (2), record length in registers
        public const ushort LevelLogSelectStart = 52003;  // index of the first record wanted (2, counted from 1), record count
        public const ushort LevelLogDataStart = 52010;    // the records, newest first

        public CorrosionLevelDatalogMaster(ModbusRtuMaster master, ProductId id)
        {
            Master = master;
            ProductId = id;
        }

        public ModbusRtuMaster Master { get; }

        public ProductId ProductId { get; }

        public async Task<LevelLogInfo> ReadLevelLogInfor()
        {
            var r = await Master.ReadHoldingRegistersAsync(LevelLogInfoStart, 3);
            return r == null ? null : new LevelLogInfo { Count = (int)ModbusUtility.GetUInt32(r, 0), ItemLength = r[2] };
        }

        /// <summary>count records from index down (of total), each itemLength registers (none when shorter than a record); null when they cannot be read.</summary>
        public async Task<List<LSP100Log>> ReadLevelLogs(int index, int count, int itemLength, int total)
        {
            if (itemLength < 7)
            {
                return new List<LSP100Log>();
            }
            var select = new ushort[3];
            ModbusUtility.SetUint32(select, 0, (uint)index);
            select[2] = (ushort)count;
            if (!await Master.WriteMultipleRegistersAsync(LevelLogSelectStart, select))
            {
                return null;
            }
            var r = await Master.ReadHoldingRegistersAsync(LevelLogDataStart, (ushort)(count * itemLength));
            if (r == null)
            {
                return null;
            }
            var logs = new List<LSP100Log>();
            for (int i = 0; i < count; i++)
            {
                int at = i * itemLength;
                logs.Add(new LSP100Log
                {
                    Index = ModbusUtility.GetUInt32(r, at), TimeStamp = ModbusUtility.GetUInt32(r, at + 2),
                    Level = ModbusUtility.GetSingle(r[at + 5], r[at + 4]), Battery10 = r[at + 6],
                });
            }
            return logs;
        }

        public Task<bool> ClearDatalog() => Master.ClearDatalog();
    }
}
