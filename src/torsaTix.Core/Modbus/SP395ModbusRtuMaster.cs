/*
 * Adds to the SP400 master a 77-register parameter block at 0x0D00 and four more commands. Reads
 * fetch a whole block and decode it through Regs, a cursor that returns one field after another,
 * so the order of its calls is the register layout. Writes fill a fresh array through the same
 * cursor and send it in one request. Each HST, NDSA or name-config setter covers only its own
 * slice of the block, and each slice's size comes from subtracting the neighbouring offsets.
 * Commands use the inherited command register and result block, and CommandDoneAsync turns a
 * one-register status into a string.
 */
using System;
using System.Threading.Tasks;
using Modbus.Utility;
using torsaTix.Model;

namespace torsaTix.Modbus
{
    /// <summary>
    /// Master of the SP395 (SP395, SP395T, SP395N): the SP400 master's system, work status, off times, PTSA and
    /// conductivity transactions, with its own system block (which holds the BLE MAC), the HST/NDSA block and the
    /// HST and NDSA commands, whose outcome code is read from the result block.
    /// </summary>
    public class SP395ModbusRtuMaster : SP400ModbusRtuMaster
    {
        // System block: the SP700 master's, then the BLE MAC.
        public new const ushort SysBlockLength = 41;
        /// <summary>
        /// Offset 0x26 is 38, so the MAC takes the last three registers (38 to 40) of the
        /// 41-register block. The SP700 system read decodes register 38 as IsChemtreat.
        /// </summary>
        public const ushort SysMac = SysBlock + 0x26;

        // HST/NDSA block (hardware before v1.5): HST, HST solution, HST auto windows, NDSA, NDSA solution, names.
        public const ushort ParamBlock = 0x0D00;
        /// <summary>
        /// The block covers offsets 0x00 to 0x4C. NdsaMaxValueRegister at offset 0x50 lies past it
        /// and is reached only by its own single-register calls.
        /// </summary>
        public const ushort ParamBlockLength = 77;
        public const ushort HstBlock = ParamBlock;
        /// <summary>
        /// Offset 0x14 comes right after the 19 HST registers and HstCalSolution at 0x13.
        /// </summary>
        public const ushort HstAutoBlock = ParamBlock + 0x14;
        /// <summary>
        /// Offset 0x1C (28) follows the four auto windows, which take two registers each from 0x14.
        /// </summary>
        public const ushort NdsaBlock = ParamBlock + 0x1C;
        /// <summary>
        /// Offset 0x37 (55). The two name groups of 11 registers each run from here to the end of
        /// the block at 0x4C.
        /// </summary>
        public const ushort NameConfigBlock = ParamBlock + 0x37;
        public const ushort NdsaMaxValueRegister = ParamBlock + 0x50;

        // PTSA (hardware v1.5 on): the SP400 PTSA block.
        public const ushort PtsaMaxRange = PtsaStart + 18;

        /// <summary>
        /// The two auto-current commands are judged by a one-register status. The two read-AD
        /// commands return eight result registers.
        /// </summary>
        public const ushort CmdHstAutoCurrent = 0x18;
        public const ushort CmdHstReadAd = 0x19;
        public const ushort CmdNdsaAutoCurrent = 0x1A;
        public const ushort CmdNdsaReadAd = 0x1B;

        public SP395ModbusRtuMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter)
        {
        }

        /// <summary>BLE MAC of the instrument, as the last system read gave it.</summary>
        public new string macAddress { get; private set; }

        /// <summary>Reads or writes registers in order from a cursor.</summary>
        private class Regs
        {
            public readonly ushort[] R;
            /// <summary>
            /// Index of the next register. Every accessor moves it forward by its field's width, so
            /// a Regs must be used in strict field order.
            /// </summary>
            public int I;

            public Regs(ushort[] r) => R = r;

            public ushort U() => R[I++];

            public void U(ushort v) => R[I++] = v;

            /// <summary>
            /// Takes two registers as one 32-bit value, with the word order of
            /// ModbusUtility.GetUInt32. U32(v) uses the matching SetUint32.
            /// </summary>
            public uint U32() { var v = ModbusUtility.GetUInt32(R, I); I += 2; return v; }

            public void U32(uint v) { ModbusUtility.SetUint32(R, I, v); I += 2; }

            /// <summary>
            /// Reinterprets the 32 bits as an IEEE single without numeric conversion, so a value
            /// written with F(v) reads back bit for bit.
            /// </summary>
            public float F() => BitConverter.UInt32BitsToSingle(U32());

            public void F(float v) => U32(BitConverter.SingleToUInt32Bits(v));

            /// <summary>
            /// chars counts characters: 16 characters take and skip 8 registers. Each byte returned
            /// becomes one char.
            /// </summary>
            public char[] T(int chars) { var t = Array.ConvertAll(ModbusUtility.GetAsciiBytes(R, I, chars / 2), b => (char)b); I += chars / 2; return t; }

            /// <summary>
            /// Packs two characters per register, the first in the high byte, keeping the low 8
            /// bits of each char. An odd last character is not written. The text must hold as many
            /// characters as the matching read expects, or every later field moves.
            /// </summary>
            public void T(char[] t) { for (int k = 0; k < t.Length / 2; k++) U((ushort)((byte)t[2 * k] << 8 | (byte)t[2 * k + 1])); }

            /// <summary>
            /// Object initializers run in order, so Min takes the first register and Max the
            /// second. M(m) writes them the same way.
            /// </summary>
            public MaxMin M() => new MaxMin { Min = U(), Max = U() };

            public void M(MaxMin m) { U(m.Min); U(m.Max); }
        }

        /// <summary>Runs a command whose outcome is one code, 0 on success.</summary>
        private async Task<string> CommandDoneAsync(ushort code, string success, ushort argument = 0) =>
            Result((await CommandResultAsync(code, 1, argument))?[0] == 0, success);

        #region system
        public new async Task<SysParameter> GetSystemParametersAsync()
        {
            // SysBlockLength here is the 41 declared above. The inherited ReadSystemAsync is bound
            // to SP700's constant and reads only 39, so only this method sees the MAC. The method
            // hides the base rather than overriding it, so a call through an SP700 or SP400
            // reference runs the base read and leaves macAddress unset.
            var block = await ReadHoldingRegistersAsync(SysBlock, SysBlockLength);
            if (block == null)
            {
                return null;
            }
            var r = new Regs(block);
            var p = new SysParameter { RunStatus = r.U(), CommStatus = r.U(), CalibStatus = r.U(), ConfigStatus = r.U() };
            // Registers 4 and 5 are read as one 32-bit value, and the cast keeps its low 16 bits.
            // The cursor then sits on the serial at 6.
            p.ProductNumber = (ushort)r.U32();
            p.Serial = r.T(16);
            p.HardVersion = r.T(8);
            p.SoftVersion = r.T(8);
            p.DeviceName = r.T(16);
            p.IsBrarelia = r.U();
            // The reserved words start at 31. Their count decides where the cursor stops, but the
            // MAC below is read at a fixed offset and does not depend on it.
            for (int i = 0; i < p.Rsv.Length; i++)
            {
                p.Rsv[i] = r.U();
            }
            var mac = ModbusUtility.GetAsciiBytes(block, SysMac - SysBlock, 3);
            // Convert.ToHexString gives two uppercase hex digits per byte with no separators, and
            // the result is kept in macAddress until the next call.
            macAddress = Convert.ToHexString(mac);
            return p;
        }
        #endregion

        #region HST and NDSA
        public new async Task<SP395Parameter> GetParameters()
        {
            // One request for all 77 registers. A failed read returns null rather than a partly
            // filled object.
            var block = await ReadHoldingRegistersAsync(ParamBlock, ParamBlockLength);
            if (block == null)
            {
                return null;
            }
            var r = new Regs(block);
            var p = new SP395Parameter();
            var h = p.Hst;
            // Five floats (10 registers) and then nine words make 19 registers, 0x00 to 0x12.
            // HstCalSolution follows at 0x13.
            h.f1 = r.F(); h.t1 = r.F(); h.t2 = r.F(); h.p1 = r.F(); h.p2 = r.F();
            h.t365Di = r.U(); h.s365Di = r.U(); h.t420Di = r.U(); h.s420Di = r.U(); h.avgNum = r.U();
            h.cT365 = r.U(); h.cS365 = r.U(); h.cT420 = r.U(); h.cS420 = r.U();
            p.HstCalSolution = r.U();
            p.HstAutoT365 = r.M(); p.HstAutoS365 = r.M(); p.HstAutoT420 = r.M(); p.HstAutoS420 = r.M();
            var n = p.Ndsa;
            // NDSA starts at 0x1C with its reserved words. After its fields and NdsaCalSolution
            // the cursor has to be at 0x37, where the name config begins.
            for (int i = 0; i < n.rsv.Length; i++)
            {
                n.rsv[i] = r.U();
            }
            n.autoT365 = r.M(); n.autoS365 = r.M(); n.autoT420 = r.M(); n.autoS420 = r.M();
            n.f1 = r.F(); n.t1 = r.F(); n.t2 = r.F();
            n.cT365 = r.U(); n.cS365 = r.U(); n.cT420 = r.U(); n.cS420 = r.U();
            n.t365Di = r.U(); n.s365Di = r.U(); n.t420Di = r.U(); n.s420Di = r.U();
            p.NdsaCalSolution = r.U();
            var c = p.NameConfig;
            // Each group is a flag, a 16-character name (8 registers) and a float, 11 registers in
            // all. The second group ends at 0x4C, the last register of the block.
            c.HstNameFlag = r.U(); c.HstName = r.T(16); c.HstFactor = r.F();
            c.NdsaNameFlag = r.U(); c.NdsaName = r.T(16); c.NdsaFactor = r.F();
            return p;
        }

        public async Task<string> SetHstParameters(SP395HstParameter parameter)
        {
            var h = parameter.Hst;
            // NdsaBlock - HstBlock - 9 = 28 - 9 = 19 registers, just the HST fields. The 9 left
            // out are HstCalSolution and the 8 auto-window registers, which this write does not
            // touch.
            var r = new Regs(new ushort[NdsaBlock - HstBlock - 9]);
            r.F(h.f1); r.F(h.t1); r.F(h.t2); r.F(h.p1); r.F(h.p2);
            r.U(h.t365Di); r.U(h.s365Di); r.U(h.t420Di); r.U(h.s420Di); r.U(h.avgNum);
            r.U(h.cT365); r.U(h.cS365); r.U(h.cT420); r.U(h.cS420);
            return Result(await WriteMultipleRegistersAsync(HstBlock, r.R), "success");
        }

        /// <summary>Auto-current windows of T365, S365, T420, S420.</summary>
        public async Task<string> SetHstAutoParameters(MaxMin[] windows)
        {
            // Two registers per window, Min first. Four windows fill exactly 0x14 to 0x1B, and
            // more would run into the NDSA registers.
            var r = new Regs(new ushort[2 * windows.Length]);
            Array.ForEach(windows, r.M);
            return Result(await WriteMultipleRegistersAsync(HstAutoBlock, r.R), "success");
        }

        public Task<bool> SetNdsaParameters(SP395NdsaParameter parameter)
        {
            var n = parameter.Ndsa;
            // 0x37 - 0x1C - 1 = 26 registers. The register left before NameConfigBlock is the one
            // GetParameters reads as NdsaCalSolution, so this write does not change it.
            var r = new Regs(new ushort[NameConfigBlock - NdsaBlock - 1]);
            Array.ForEach(n.rsv, r.U);
            r.M(n.autoT365); r.M(n.autoS365); r.M(n.autoT420); r.M(n.autoS420);
            r.F(n.f1); r.F(n.t1); r.F(n.t2);
            r.U(n.cT365); r.U(n.cS365); r.U(n.cT420); r.U(n.cS420);
            r.U(n.t365Di); r.U(n.s365Di); r.U(n.t420Di); r.U(n.s420Di);
            return WriteMultipleRegistersAsync(NdsaBlock, r.R);
        }

        public Task<bool> SetNameConfigPara(SP395NameConfig c)
        {
            // 0x0D00 + 77 - 0x0D37 = 22 registers, the two 11-register name groups. Each name
            // needs 16 characters so that its factor lands where GetParameters reads it.
            var r = new Regs(new ushort[ParamBlock + ParamBlockLength - NameConfigBlock]);
            r.U(c.HstNameFlag); r.T(c.HstName); r.F(c.HstFactor);
            r.U(c.NdsaNameFlag); r.T(c.NdsaName); r.F(c.NdsaFactor);
            return WriteMultipleRegistersAsync(NameConfigBlock, r.R);
        }

        /// <summary>
        /// One register at 0x0D50, returned as a one-element array, or null when the read fails.
        /// </summary>
        public Task<ushort[]> GetNdsaMaxValue() => ReadHoldingRegistersAsync(NdsaMaxValueRegister, 1);

        public Task<bool> SetNdsaMaxValue(ushort value) => WriteSingleRegisterAsync(NdsaMaxValueRegister, value);

        /// <summary>
        /// Succeeds only when the command write works and the first result register reads 0. Any
        /// other status, or a failed transfer, yields "failed".
        /// </summary>
        public Task<string> HstAutoCurrent() => CommandDoneAsync(CmdHstAutoCurrent, "success!");

        public Task<string> NdsaAutoCurrent() => CommandDoneAsync(CmdNdsaAutoCurrent, "success!");

        /// <summary>Dark and lit AD of T365, S365, T420, S420.</summary>
        public Task<ushort[]> HstReadAd() => CommandResultAsync(CmdHstReadAd, 8);

        /// <summary>
        /// Eight result registers in the same channel order as HstReadAd, taken after the NDSA
        /// read-AD command.
        /// </summary>
        public Task<ushort[]> NdsaReadAd() => CommandResultAsync(CmdNdsaReadAd, 8);
        #endregion

        #region PTSA
        /// <summary>
        /// PtsaStart + 18 is the SP400 PTSA block's MaxRange: 8 name registers, then f1, t1, t2,
        /// Ratio and MinRange at two registers each. Only that one float changes.
        /// </summary>
        public Task<bool> SetPtsaMaxValue(float value) => WriteFloatAsync(PtsaMaxRange, value);
        #endregion
    }
}
