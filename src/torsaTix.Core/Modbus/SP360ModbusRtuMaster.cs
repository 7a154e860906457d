/*
 * Serves the SP360 on top of the SP400 master, adding auto current per fluorescein range and the
 * 30-register fluorescein parameter block, which is read and written in one transaction each, in
 * the same field order.
 */
using System.Threading.Tasks;
using torsaTix.Model;

namespace torsaTix.Modbus
{
    /// <summary>Master of the SP360: the SP400's system and work status transactions, the SP700's fluorescein AD read, and fluorescein in three ranges.</summary>
    public class SP360ModbusRtuMaster : SP400ModbusRtuMaster
    {
        /// <summary>
        /// Declared new, so it hides the inherited constant of the same name; this class's calls
        /// use this value.
        /// </summary>
        public new const ushort CmdFluoresceinAutoCurrent = 12;   // argument: range 1 (low), 2 (mid), 3 (high)
        public const ushort FluoresceinStart = 1700;          // slope (3 floats), intercept (3 floats), s470di (3), cS470 (3), auto current min, max (3 x 2), change limit (3), t365di, ct365, solution
        public const ushort FluoresceinLength = 30;

        public SP360ModbusRtuMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter)
        {
        }

        public new async Task<string> FluoresceinAutoCurrent(int range)
        {
            // The range goes as the command's argument; only a result whose first value is 0
            // counts as success, and a null result gives "failed".
            var result = await Command(CmdFluoresceinAutoCurrent, (ushort)range, 1);
            return result != null && result[0] == 0 ? "Success!" : "failed";
        }

        public async Task<SP360FlcnParameter> GetFluoresceinParametersAsync()
        {
            var regs = await ReadHoldingRegistersAsync(FluoresceinStart, FluoresceinLength);
            if (regs == null)
            {
                return null;
            }
            var c = new Cursor(regs);
            var p = new SP360FlcnParameter();
            // Slopes take registers 0-5 and intercepts 6-11, two each, so range 2 (index 1) reads
            // its slope at 2 and its intercept at 8; the word fields then start at register 12.
            for (int i = 0; i < 3; i++)
            {
                (p.slope[i], p.intercept[i]) = (F(regs, 2 * i), F(regs, 6 + 2 * i));
            }
            c.I = 12;
            c.U(p.s470di);
            c.U(p.cS470);
            for (int i = 0; i < 3; i++)
            {
                (p.AutoCurrentLimit[i].Min, p.AutoCurrentLimit[i].Max) = (c.U(), c.U());
            }
            c.U(p.ChangeLimit);
            (p.t365di, p.ct365, p.CalSolution) = (c.U(), c.U(), c.U());
            return p;
        }

        public Task<bool> SetFluoresceinParametersAsync(SP360FlcnParameter p)
        {
            // The setter puts the fields in the getter's order into a zeroed 30-register buffer; a
            // field moved in one must move in the other.
            var c = new Cursor(new ushort[FluoresceinLength]);
            c.Put(p.slope);
            c.Put(p.intercept);
            c.Put(p.s470di);
            c.Put(p.cS470);
            foreach (var range in p.AutoCurrentLimit)
            {
                c.Put(range.Min, range.Max);
            }
            c.Put(p.ChangeLimit);
            c.Put(p.t365di, p.ct365, p.CalSolution);
            return WriteMultipleRegistersAsync(FluoresceinStart, c.R);
        }
    }
}
