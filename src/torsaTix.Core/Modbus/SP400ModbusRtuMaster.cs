/*
 * Adds the SP400's own registers to the SP700 master. These are a 41-register PTSA block at 1540
 * that begins with the name, and a 104-register parameter block at 2000 holding conductivity,
 * PTSA, temperature and calibration settings. Blocks are decoded and encoded with the nested
 * Cursor, whose position advances with each field, so every Get/Put pair must walk the same fields
 * in the same order and widths. The static Get and Put overloads handle the repeated
 * sub-structures for GetParameters and SetParameters. Commands go through Command, which writes
 * code and argument to CommandRegister and reads status and values from ResultStart only after
 * that write succeeds.
 */
using System;
using System.Threading.Tasks;
using Modbus.Utility;
using torsaTix.Model;

namespace torsaTix.Modbus
{
    /// <summary>
    /// Master of the SP400: the SP700 master's system, work status, off times, PTSA, conductivity and temperature
    /// transactions, with its own PTSA block, whole parameter block, log flag and the commands whose status it checks.
    /// A command is a code (and its argument) written to CommandRegister; its status (0: done) and values are then read from ResultStart.
    /// </summary>
    public class SP400ModbusRtuMaster : SP700ModbusRtuMaster
    {
        /// <summary>
        /// Same address as the inherited ResultBlock, 0x0050.
        /// </summary>
        public const ushort ResultStart = ResultBlock;    // status, values
        public const ushort CmdPtsaShieldCheck = 14;
        /// <summary>
        /// Register 2096. GetParameters reaches LogFlag at cursor 96 only while the reserved arrays
        /// read before it keep their lengths.
        /// </summary>
        public const ushort LogFlagRegister = ParameterStart + 96;  // the parameter block's LogFlag; 0xAA55: log enabled
        public const ushort PtsaStart = 1540;             // name (8), f1, t1, t2, ratio, min, max, color, turbidity, s365dOff, solution, result, switch gate, currents (4), Di (4), d (4)
        public const ushort PtsaLength = 41;
        /// <summary>
        /// 1569. After the 8 name registers, nine floats take 8 to 25, and Solution, CalResult and
        /// S365SwitchGate take 26 to 28, so cT365 sits at offset 29.
        /// </summary>
        public const ushort PtsaCurrentStart = PtsaStart + 29;      // the PTSA block's cT365, cS365, cT420, cS420
        /// <summary>
        /// 1548. f1, t1 and t2 follow the 8 name registers directly, six registers in all.
        /// </summary>
        public const ushort PtsaAdvCalStart = PtsaStart + 8;        // the PTSA block's f1, t1, t2
        public const ushort ParameterStart = 2000;        // SP400Parameter, in field order
        public const ushort ParameterLength = 104;

        public SP400ModbusRtuMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter)
        {
        }

        /// <summary>Address the instrument was connected by, saved with its parameters.</summary>
        public new string macAddress => Name;

        /// <summary>
        /// Writes the LogFlag word alone. A later SetParameters writes the whole block, so it
        /// overwrites this with the LogFlag it carries.
        /// </summary>
        public Task<bool> Sp400EnableLog(ushort flag) => WriteSingleRegisterAsync(LogFlagRegister, flag);

        public Task<ushort[]> Sp400GetLogFlag() => ReadHoldingRegistersAsync(LogFlagRegister, 1);

        /// <summary>
        /// Reads all 104 registers at once. Tuple right-hand sides are evaluated left to right, so
        /// each c.F() or c.U() takes the next field in the order listed.
        /// </summary>
        public async Task<SP400Parameter> GetParameters()
        {
            var regs = await ReadHoldingRegistersAsync(ParameterStart, ParameterLength);
            if (regs == null)
            {
                return null;
            }
            var c = new Cursor(regs);
            // Register 0 holds two bytes, IsSystemParameter in the high byte and Rsv1 in the low:
            // 0x0102 gives 1 and 2. The cursor is then set past it by hand.
            var p = new SP400Parameter { IsSystemParameter = (byte)(regs[0] >> 8), Rsv1 = (byte)regs[0] };
            c.I = 1;
            p.ParameterVersion = c.U();
            Get(c, p.Cond);
            // Cond takes 13 floats (26 registers, 2 to 27), so nPow starts at 28.
            p.Cond2.nPow = c.F();
            c.U(p.Cond2.Rsv);
            Get(c, p.Ptsa);
            Get(c, p.Ptsa2);
            (p.Temperature.temp_k, p.Temperature.temp_b, p.Temperature2.temp_R0, p.Temperature2.temp_RTDA) = (c.F(), c.F(), c.F(), c.F());
            p.Temperature2.unit = c.U();
            c.U(p.Temperature2.Rsv);
            p.UserDefineConductivity = ModbusUtility.GetUInt32(regs, c.I);
            c.I += 2;
            (p.PtsaCalSolution, p.CondCalSolution, p.temp_Rx, p.LogFlag) = (c.U(), c.U(), c.F(), c.U());
            // Rsv2 takes as many registers as it holds. The fields read must fit in the 104
            // fetched, or Array.Copy throws.
            c.U(p.Rsv2);
            return p;
        }

        public Task<bool> SetParameters(SP400Parameter p)
        {
            // A zeroed 104-register buffer. Anything the Put calls do not reach is sent as 0.
            var c = new Cursor(new ushort[ParameterLength]);
            // Rebuilds register 0 as IsSystemParameter << 8 | Rsv1, so 1 and 2 give 0x0102,
            // followed by ParameterVersion.
            c.Put((ushort)(p.IsSystemParameter << 8 | p.Rsv1), p.ParameterVersion);
            Put(c, p.Cond);
            c.Put(p.Cond2.nPow);
            c.Put(p.Cond2.Rsv);
            Put(c, p.Ptsa);
            Put(c, p.Ptsa2);
            c.Put(p.Temperature.temp_k, p.Temperature.temp_b, p.Temperature2.temp_R0, p.Temperature2.temp_RTDA);
            c.Put(p.Temperature2.unit);
            c.Put(p.Temperature2.Rsv);
            ModbusUtility.SetUint32(c.R, c.I, p.UserDefineConductivity);
            c.I += 2;
            c.Put(p.PtsaCalSolution, p.CondCalSolution);
            c.Put(p.temp_Rx);
            c.Put(p.LogFlag);
            c.Put(p.Rsv2);
            // The whole block, LogFlag included, goes out in one write.
            return WriteMultipleRegistersAsync(ParameterStart, c.R);
        }

        public new async Task<SP700PtsaParameter> GetPtsaParameters()
        {
            var regs = await ReadHoldingRegistersAsync(PtsaStart, PtsaLength);
            if (regs == null)
            {
                return null;
            }
            // Name is decoded apart from the cursor from registers 0 to 7, so the cursor starts at
            // 8 for the nine floats.
            var c = new Cursor(regs) { I = 8 };
            var p = new SP700PtsaParameter { Name = Chars(regs, 0, 8) };
            (p.f1, p.t1, p.t2, p.Ratio, p.MinRange, p.MaxRange, p.ColorThreshold, p.TurbThreshold, p.s365dOff) = (c.F(), c.F(), c.F(), c.F(), c.F(), c.F(), c.F(), c.F(), c.F());
            (p.Solution, p.CalResult, p.S365SwitchGate, p.cT365, p.cS365, p.cT420, p.cS420) = (c.U(), c.U(), c.U(), c.U(), c.U(), c.U(), c.U());
            (p.t365Di, p.s365Di, p.t420Di, p.s420Di, p.t365d, p.s365d, p.t420d, p.s420d) = (c.U(), c.U(), c.U(), c.U(), c.U(), c.U(), c.U(), c.U());
            // 8 name registers + 18 float registers + 7 + 8 words = 41, the whole block.
            return p;
        }

        /// <summary>Conductivity, PTSA and PTSA part 2 pieces of a whole parameter block, in field order.</summary>
        protected static void Get(Cursor c, SP400Parameter.CondPara k)
        {
            (k.TempCp, k.Rg1, k.Rg2, k.Rg3, k.Rg4, k.Cond_K, k.SampleRX1) = (c.F(), c.F(), c.F(), c.F(), c.F(), c.F(), c.F());
            (k.SampleRX2, k.SampleRX3, k.SampleRX4, k.Cond_B, k.Rlead, k.Intercept) = (c.F(), c.F(), c.F(), c.F(), c.F(), c.F());
        }

        /// <summary>
        /// 13 floats, 26 registers, in the order the matching Get reads them. The two must change
        /// together.
        /// </summary>
        protected static void Put(Cursor c, SP400Parameter.CondPara k) =>
            c.Put(k.TempCp, k.Rg1, k.Rg2, k.Rg3, k.Rg4, k.Cond_K, k.SampleRX1, k.SampleRX2, k.SampleRX3, k.SampleRX4, k.Cond_B, k.Rlead, k.Intercept);

        /// <summary>
        /// Five floats and then ten words, 20 registers.
        /// </summary>
        protected static void Get(Cursor c, SP400Parameter.PtsaPara t)
        {
            (t.f1, t.t1, t.t2, t.p1, t.p2) = (c.F(), c.F(), c.F(), c.F(), c.F());
            (t.t365Di, t.s365Di, t.t420Di, t.s420Di, t.avgNum) = (c.U(), c.U(), c.U(), c.U(), c.U());
            (t.cT365, t.cS365, t.cT420, t.cS420, t.rsv) = (c.U(), c.U(), c.U(), c.U(), c.U());
        }

        protected static void Put(Cursor c, SP400Parameter.PtsaPara t)
        {
            c.Put(t.f1, t.t1, t.t2, t.p1, t.p2);
            c.Put(t.t365Di, t.s365Di, t.t420Di, t.s420Di, t.avgNum, t.cT365, t.cS365, t.cT420, t.cS420, t.rsv);
        }

        protected static void Get(Cursor c, SP400Parameter.Ptsa2Para p)
        {
            // Each AutoCurrent entry is two registers, Min then Max. The array's own length sets
            // how many are read, and Rsv follows at once.
            for (int i = 0; i < p.AutoCurrent.Length; i++)
            {
                (p.AutoCurrent[i].Min, p.AutoCurrent[i].Max) = (c.U(), c.U());
            }
            c.U(p.Rsv);
        }

        protected static void Put(Cursor c, SP400Parameter.Ptsa2Para p)
        {
            foreach (var range in p.AutoCurrent)
            {
                // Same Min-then-Max order as the read. The array lengths must match those used
                // when reading.
                c.Put(range.Min, range.Max);
            }
            c.Put(p.Rsv);
        }

        /// <summary>
        /// Builds the SP400 order, with the name first, unlike the SP700 block where the name sits
        /// at 25. The method hides the base one, so only a call through an SP400 or SP395 reference
        /// uses this layout.
        /// </summary>
        public new Task<bool> SetPtsaParameter(SP700PtsaParameter p)
        {
            var c = new Cursor(new ushort[PtsaLength]);
            c.Put(Text(new string(p.Name), 8));
            c.Put(p.f1, p.t1, p.t2, p.Ratio, p.MinRange, p.MaxRange, p.ColorThreshold, p.TurbThreshold, p.s365dOff);
            c.Put(p.Solution, p.CalResult, p.S365SwitchGate, p.cT365, p.cS365, p.cT420, p.cS420);
            c.Put(p.t365Di, p.s365Di, p.t420Di, p.s420Di, p.t365d, p.s365d, p.t420d, p.s420d);
            return WriteMultipleRegistersAsync(PtsaStart, c.R);
        }

        /// <summary>
        /// Redirects the inherited SetPtsaCurrent and SP710GetPtsaCurrent to 1569.
        /// SetPtsaCurrent("S420", x) writes register 1569 + 3 = 1572.
        /// </summary>
        protected override ushort PtsaCurrentRegister => PtsaCurrentStart;

        public new async Task<string> PtsaAutoCurrent()
        {
            var result = await Command(CmdPtsaAutoCurrent, 0, 1);
            // Only a status of 0 counts as success. The null that a failed transfer gives fails
            // too.
            return result != null && result[0] == 0 ? "Success!" : "failed";
        }

        /// <summary>Dark and AD of T365, S365, T420, S420.</summary>
        public new async Task<ushort[]> PtsaReadAd() => (await Command(CmdPtsaReadAd, 0, 9))?[1..];

        public new async Task<string> PtsaAdvCal(ushort number)
        {
            // number goes as the command argument and selects the calibration point. The first
            // result register is the status.
            var result = await Command(CmdPtsaAdvCal, number, 1);
            return result != null && result[0] == 0 ? "success" : "failed";
        }

        public async Task<string> PtsaWrtieAdvanceCalParameters(float f1, float t1, float t2)
        {
            // Six registers, f1, t1 and t2 at 1548 to 1553, two per float. The rest of the PTSA
            // block is left as it is.
            var c = new Cursor(new ushort[6]);
            c.Put(f1, t1, t2);
            return await WriteMultipleRegistersAsync(PtsaAdvCalStart, c.R) ? "success" : "failed";
        }

        /// <summary>Status (0: shielded), dark of T365, S365, T420, S420.</summary>
        public Task<ushort[]> PtsaShieldCheck() => Command(CmdPtsaShieldCheck, 0, 5);

        /// <summary>Status (0: calibrated), measured resistance (float).</summary>
        public Task<ushort[]> CondCalResistor(ushort index) => Command(CmdCondCalResistor, index, 3);

        /// <summary>Writes the command's code and argument, then reads its status and count - 1 values; null when either fails.</summary>
        protected async Task<ushort[]> Command(ushort code, ushort argument, ushort count)
        {
            // Code and argument go out as one two-register write. Without its success no result is
            // read.
            if (!await WriteMultipleRegistersAsync(CommandRegister, new[] { code, argument }))
            {
                return null;
            }
            // A count of 0 skips the read and yields an empty array. Otherwise count registers are
            // read from ResultStart, status first, or null is returned when the read fails.
            return count == 0 ? Array.Empty<ushort>() : await ReadHoldingRegistersAsync(ResultStart, count);
        }

        /// <summary>Reads and writes a register block in field order: a float takes two registers (low word first).</summary>
        protected sealed class Cursor
        {
            public readonly ushort[] R;
            /// <summary>
            /// Index of the next register. Every accessor moves it by its field's width.
            /// </summary>
            public int I;

            public Cursor(ushort[] regs)
            {
                R = regs;
            }

            public float F()
            {
                // Advances first and then decodes from I - 2, the two registers just passed.
                I += 2;
                return ModbusRtuMaster.F(R, I - 2);
            }

            public ushort U() => R[I++];

            /// <summary>
            /// Copies into.Length registers into the caller's array and advances by that count.
            /// Array.Copy throws when fewer remain.
            /// </summary>
            public void U(ushort[] into)
            {
                Array.Copy(R, I, into, 0, into.Length);
                I += into.Length;
            }

            public void Put(params float[] values)
            {
                foreach (var v in values)
                {
                    // Stores the float's raw 32 bits through ModbusUtility.SetUint32, two
                    // registers per value, with no numeric conversion.
                    ModbusUtility.SetUint32(R, I, (uint)BitConverter.SingleToInt32Bits(v));
                    I += 2;
                }
            }

            public void Put(params ushort[] values)
            {
                values.CopyTo(R, I);
                I += values.Length;
            }

            public void Put(byte[] bytes)
            {
                for (int i = 0; i < bytes.Length; i += 2)
                {
                    // High byte first. An odd last byte is paired with 0, so 3 bytes make 2
                    // registers.
                    R[I++] = (ushort)(bytes[i] << 8 | (i + 1 < bytes.Length ? bytes[i + 1] : 0));
                }
            }
        }
    }
}
