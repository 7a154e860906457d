/*
 * Serves the SP350 and SP355 on top of the SP400 master, adding this model's whole parameter block
 * and a PTSA product list of named entries with factors. Getters give null when the read fails,
 * and setters give false. Each block is read and written in one transaction in a fixed field
 * order, so the getter and the setter must keep the same sequence.
 */
using System.Linq;
using System.Threading.Tasks;
using Modbus.Utility;
using torsaTix.Model;

namespace torsaTix.Modbus
{
    /// <summary>Master of the SP350/SP355: the SP400's system, PTSA and command transactions and the PTSA data test, its own whole parameter block and the PTSA product list.</summary>
    public class SP350ModbusRtuMaster : SP400ModbusRtuMaster
    {
        public const ushort CmdRestorePtsaList = 0x17;
        public const ushort PtsaListStart = 1800;          // enable flag (0x1122: enabled), count, selected, 10 x (name (8), factor)
        /// <summary>
        /// Three header registers plus ten items of 10 registers each (8 name, 2 factor) give 3 +
        /// 100 = 103.
        /// </summary>
        public const ushort PtsaListLength = 103;
        public const ushort PtsaTestDataStart = PtsaTestDataBlock;      // 10 x (t365d, s365d, t420d, s420d, value x 10)
        public const ushort SP350ParameterLength = 96;     // SP350Parameter at ParameterStart, in field order

        public SP350ModbusRtuMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter)
        {
        }

        public new async Task<SP350Parameter> GetParameters()
        {
            var regs = await ReadHoldingRegistersAsync(ParameterStart, SP350ParameterLength);
            if (regs == null)
            {
                return null;
            }
            var c = new Cursor(regs) { I = 2 };
            // Register 0 packs two bytes, high IsSystemParameter and low Rsv1, and register 1 is
            // the version; the fields that follow come from register 2 on.
            var p = new SP350Parameter { IsSystemParameter = (byte)(regs[0] >> 8), Rsv1 = (byte)regs[0], ParameterVersion = regs[1] };
            Get(c, p.Cond);
            Get(c, p.Ptsa);
            Get(c, p.Ptsa2);
            (p.Temperature.temp_k, p.Temperature.temp_b) = (c.F(), c.F());
            p.UserDefineConductivity = ModbusUtility.GetUInt32(regs, c.I);
            c.I += 2;
            (p.PtsaCalSolution, p.CondCalSolution, p.temp_Rx, p.PtsaNameFlag) = (c.U(), c.U(), c.F(), c.U());
            p.PtsaName = Chars(regs, c.I, 8);
            c.I += 8;
            p.PtsaFactor = c.F();
            c.U(p.Rsv2);
            return p;
        }

        public Task<bool> SetParameters(SP350Parameter p)
        {
            // The buffer is SP350ParameterLength registers long, so any register not filled below
            // is written as zero.
            var c = new Cursor(new ushort[SP350ParameterLength]);
            // Rebuilds register 0 from the two bytes GetParameters splits, and the same field
            // order follows; a field moved here must move there too.
            c.Put((ushort)(p.IsSystemParameter << 8 | p.Rsv1), p.ParameterVersion);
            Put(c, p.Cond);
            Put(c, p.Ptsa);
            Put(c, p.Ptsa2);
            c.Put(p.Temperature.temp_k, p.Temperature.temp_b);
            ModbusUtility.SetUint32(c.R, c.I, p.UserDefineConductivity);
            c.I += 2;
            c.Put(p.PtsaCalSolution, p.CondCalSolution);
            c.Put(p.temp_Rx);
            c.Put(p.PtsaNameFlag);
            c.Put(Text(new string(p.PtsaName), 8));
            c.Put(p.PtsaFactor);
            c.Put(p.Rsv2);
            return WriteMultipleRegistersAsync(ParameterStart, c.R);
        }

        public async Task<SP350PtsaProductList> ReadPtsaList()
        {
            var regs = await ReadHoldingRegistersAsync(PtsaListStart, PtsaListLength);
            if (regs == null)
            {
                return null;
            }
            var list = new SP350PtsaProductList { EnableFlag = regs[0], Num = regs[1], SelectIndex = regs[2] };
            // Only the first Num items are read, capped at MaxItems; item i has its name at
            // register 3 + 10i and its factor at 11 + 10i, so item 2 reads 23 and 31.
            for (int i = 0; i < list.Num && i < SP350PtsaProductList.MaxItems; i++)
            {
                var name = Chars(regs, 3 + 10 * i, 8);
                list.List[i] = new SP350PtsaProducItem { Name = name, sName = ModbusUtility.ConvertCharToString(name), Factor = F(regs, 11 + 10 * i) };
            }
            return list;
        }

        public Task<bool> WritePtsaList(SP350PtsaProductList list)
        {
            var c = new Cursor(new ushort[PtsaListLength]);
            c.Put(list.EnableFlag, list.Num, list.SelectIndex);
            // Items are written in order up to the first null entry or MaxItems; later registers
            // stay zero, and Num is written as given, not recounted.
            foreach (var item in list.List.Take(SP350PtsaProductList.MaxItems).TakeWhile(item => item != null))
            {
                c.Put(Text(new string(item.Name), 8));
                c.Put(item.Factor);
            }
            return WriteMultipleRegistersAsync(PtsaListStart, c.R);
        }

        /// <summary>
        /// Changes only the first register of the list, leaving the count, the selection and the
        /// items as they are.
        /// </summary>
        public Task<bool> WritePtsalistEnableFlag(ushort flag) => WriteSingleRegisterAsync(PtsaListStart, flag);

        /// <summary>
        /// True only when the command gives a result whose first value is 0; a null result compares
        /// unequal and gives false.
        /// </summary>
        public async Task<bool> RestoreDefaultPtsaList() => (await Command(CmdRestorePtsaList, 0, 1))?[0] == 0;
    }
}
