/*
 * Reads and writes the EM400's whole parameter block, 81 registers at ParameterStart, in one
 * request each way. A Cursor walks the registers in field order. GetParameters and SetParameters
 * must visit the fields in the same order, so every field keeps the same offset in both
 * directions.
 */
using System.Threading.Tasks;
using Modbus.Utility;
using torsaTix.Model;

namespace torsaTix.Modbus
{
    /// <summary>Master of the EM400/EM401: the SP400's system, PTSA and data log transactions and its own whole parameter block.</summary>
    public class EM400ModbusRtuMaster : SP400ModbusRtuMaster
    {
        public const ushort EM400ParameterLength = 81;     // EM400Parameter at ParameterStart, in field order

        public EM400ModbusRtuMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter)
        {
        }

        /// <summary>
        /// `new` hides SP400ModbusRtuMaster.GetParameters; a call made through a base reference
        /// gets the SP400 block instead.
        /// </summary>
        public new async Task<EM400Parameter> GetParameters()
        {
            var regs = await ReadHoldingRegistersAsync(ParameterStart, EM400ParameterLength);
            if (regs == null)
            {
                return null;
            }
            // The cursor starts at 2 because register 0 packs two bytes and register 1 holds the
            // version.
            var c = new Cursor(regs) { I = 2 };
            // The high byte is IsSystemParameter and the low byte is Rsv1.
            var p = new EM400Parameter { IsSystemParameter = (byte)(regs[0] >> 8), Rsv1 = (byte)regs[0], ParameterVersion = regs[1] };
            Get(c, p.Cond);
            Get(c, p.Ptsa);
            p.Ptsa.MaxValue = c.U();
            Get(c, p.Ptsa2);
            (p.Temperature.temp_k, p.Temperature.temp_b) = (c.F(), c.F());
            // The cursor has no 32-bit integer reader here, so the value is read at c.I and the
            // cursor is moved past its two registers by hand.
            p.UserDefineConductivity = ModbusUtility.GetUInt32(regs, c.I);
            c.I += 2;
            (p.PtsaCalSolution, p.CondCalSolution) = (c.U(), c.U());
            (p.temp_Rx, p.rxCorr, p.temp_R0, p.temp_RTDA) = (c.F(), c.F(), c.F(), c.F());
            return p;
        }

        public async Task<string> SetParameters(EM400Parameter p)
        {
            // The buffer starts zeroed and is filled in the same order that GetParameters reads
            // it.
            var c = new Cursor(new ushort[EM400ParameterLength]);
            c.Put((ushort)(p.IsSystemParameter << 8 | p.Rsv1), p.ParameterVersion);
            Put(c, p.Cond);
            Put(c, p.Ptsa);
            c.Put(p.Ptsa.MaxValue);
            Put(c, p.Ptsa2);
            c.Put(p.Temperature.temp_k, p.Temperature.temp_b);
            ModbusUtility.SetUint32(c.R, c.I, p.UserDefineConductivity);
            c.I += 2;
            c.Put(p.PtsaCalSolution, p.CondCalSolution);
            c.Put(p.temp_Rx, p.rxCorr, p.temp_R0, p.temp_RTDA);
            // The reply is reduced to the strings "success" or "failed".
            return await WriteMultipleRegistersAsync(ParameterStart, c.R) ? "success" : "failed";
        }
    }
}
