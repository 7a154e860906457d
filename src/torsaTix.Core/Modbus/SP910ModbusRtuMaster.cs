/*
 * Drives SP910-family instruments over Modbus RTU holding registers, using the read, write and
 * command helpers it inherits from the SP700 master. Instrument commands follow one pattern: an
 * optional argument is written first (a float to ValueRegister or a channel to SelectRegister),
 * then the command code is sent, and results come back from the result block, either through
 * CommandResultAsync or a later plain read. Parameter blocks and method records are decoded by
 * Read, with a Reader consumed field by field, and encoded with the nested Writer. Each block's
 * read length comes from its encoder's register count, so the decoder and encoder field orders
 * must stay in step. Method tables are addressed as base plus offset plus index times record
 * length, and the SP800 master reuses this scheme for its own tables. Depending on the method,
 * failures come back as null, false, -1, 0xffff, 0 or a failure string.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using torsaTix.Model;

namespace torsaTix.Modbus
{
    /// <summary>
    /// Master of the SP910 family (SP910, SP91X, SP308): the SP700 master's system, work status, off times, PTSA, fluorescein
    /// and colorimetry transactions, with the SP910's own turbidity, fluorescein, PTSA and colorimetry blocks and commands.
    /// </summary>
    public class SP910ModbusRtuMaster : SP700ModbusRtuMaster
    {
        /// <summary>
        /// The Flcn calibration reads, PtsaReadAdvCalResult and ColorimetryReadAutoCurrentResult
        /// read here directly, after a command sent by an earlier call.
        /// </summary>
        public const ushort ResultStart = ResultBlock;        // the inherited command helpers read a command's outcome here
        public const ushort ValueRegister = 40010;            // float argument of a command
        public const ushort SelectRegister = 40012;           // channel argument of a command
        public const ushort BootVersionRegister = 40021;
        /// <summary>
        /// The SP800 master points its own SysSetCtFlag at SysBlock + 30 instead.
        /// </summary>
        public const ushort SystemCtFlag = SysBlock + 38;     // IsChemtreat of the inherited system read
        public const ushort SystemDeviceType = SysBlock + 32; // reserved word 1: device type
        public const ushort SystemTurbType = SysBlock + 35;   // reserved word 4: turbidity module type
        /// <summary>
        /// 8 names of 8 characters at two characters per register take 32 registers, 40150 to
        /// 40181, the length GetDeskMenu reads.
        /// </summary>
        public const ushort DeskMenuStart = 40150;            // 8 names of 8 characters
        /// <summary>
        /// The parameter blocks start 100 registers apart, and each block's length comes from its
        /// Encode method.
        /// </summary>
        public const ushort TurbidityStart = 40200;
        public const ushort TurbEpaStart = 40300;
        public const ushort TurbIsoStart = 40400;
        public const ushort Fluorescein1Start = 40500;
        public const ushort Fluorescein2Start = 40600;
        public const ushort PtsaStart = 40700;
        /// <summary>
        /// PtsaAdvCalculate writes the caller's point data here before sending the solve command.
        /// </summary>
        public const ushort PtsaAdvDataStart = 40800;        // ADs of the advanced calibration points (4 each)
        /// <summary>
        /// Each LED area holds 2 * SP910ColorimetryLedInfo.LedNum registers; with the 11 LEDs the
        /// comments give, that is 22, so 41000 to 41021 ends before AutoCurrentLimitStart.
        /// </summary>
        public const ushort LedInfoStart = 41000;             // LED current (11), LED to PD map (11)
        public const ushort AutoCurrentLimitStart = 41030;    // min, max of each LED
        public const ushort ColorAdStart = 41060;             // dark, AD of each LED
        /// <summary>
        /// MethodStart adds one register to this base for some products, and a record's address is
        /// MethodStart + offset + index * MethodLength; on an unshifted SP910, record 2 of the
        /// default table starts at 44000 + 80 = 44080.
        /// </summary>
        public const ushort MethodBase = 44000;               // default methods; callers add the offset of the other tables
        public const ushort MethodNumRegister = 43999;
        /// <summary>
        /// The default, two-LED and three-LED tables all use 40-register records; the three-wave
        /// table uses Method3Length.
        /// </summary>
        public const ushort MethodLength = 40;
        public const ushort DColorNumRegister = 48500;
        /// <summary>
        /// Each table starts one register after its count register; this holds for DColor, TColor
        /// and Method3 alike.
        /// </summary>
        public const ushort DColorBase = 48501;
        public const ushort TColorNumRegister = 49000;
        public const ushort TColorBase = 49001;
        public const ushort Method3NumRegister = 51000;
        public const ushort Method3Base = 51001;
        public const ushort Method3Length = 61;
        public const ushort SP308LedRegister = 52000;
        public const ushort SP308DataStart = 52001;
        /// <summary>
        /// SP308ReadData reads this in ReadBlock chunks: 1296 registers take ten reads of 120 and a
        /// last read of 96.
        /// </summary>
        public const ushort SP308DataLength = 1296;
        /// <summary>
        /// Stays under the 125-register limit that standard Modbus sets on a single
        /// holding-register read.
        /// </summary>
        public const ushort ReadBlock = 120;

        // Command codes, clear of the SP700 codes the inherited transactions use.
        public const ushort CmdTurbReadAd = 10, CmdTurbRead = 11, CmdTurbZero = 12, CmdTurbSample1 = 13, CmdTurbSample2 = 14,
            CmdTurbAutoCurrent = 15, CmdNewTurbAutoCurrent = 27, CmdNewTurbReadAd = 28, CmdFlcnAutoCurrent = 29, CmdFlcnRead = 30,
            CmdFlcnZero = 23, CmdFlcnLow = 24, CmdFlcnMid = 25, CmdFlcnHigh = 26, CmdPtsaS365 = 35, CmdPtsaShieldCheck = 36,
            CmdPtsaAdvSolve = 38, CmdColorReadAd = 40, CmdColorAutoCurrent = 41, CmdSP308Measure = 50;
        /// <summary>
        /// The `new` constants hide the SP700 values of the same names, so inherited SP700 code
        /// still sends its own codes, while this class's PtsaAutoCurrent and PtsaAdvCal send 31 and
        /// 37.
        /// </summary>
        public new const ushort CmdPtsaAutoCurrent = 31, CmdPtsaAdvCal = 37;

        public SP910ModbusRtuMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter)
        {
        }

        /// <summary>Value of the system block's CT flag when the instrument is a Chemtreat (Brarelia) one.</summary>
        public readonly ushort SysBrareliaFlag = 0x5A5A;

        // ---- commands ----
        private async Task<bool> CommandValue(ushort code, float value) => await WriteFloatAsync(ValueRegister, value) && await CommandAsync(code);

        /// <summary>
        /// Gives null, and sends no command, when the selection write fails; the int is cast to
        /// ushort, so a negative selection wraps around, for example -1 becomes 65535.
        /// </summary>
        protected async Task<ushort[]> SelectResult(ushort code, int selection, ushort count) =>
            await WriteSingleRegisterAsync(SelectRegister, (ushort)selection) ? await CommandResultAsync(code, count) : null;

        private async Task<string> AutoCurrent(ushort code, int selection)
        {
            var result = await SelectResult(code, selection, 1);
            // Reports success only when a result came back and its first word is 0; any nonzero
            // status, like a failed transaction, gives "Failed!".
            return result != null && result[0] == 0 ? "Success!" : "Failed!";
        }

        /// <summary>
        /// decode runs only on a successful read, so callers get null and never a partly filled
        /// object when the transaction fails.
        /// </summary>
        protected async Task<T> Read<T>(ushort start, int length, Func<Reader, T> decode) where T : class
        {
            var regs = await ReadHoldingRegistersAsync(start, (ushort)length);
            return regs == null ? null : decode(new Reader(regs));
        }

        /// <summary>
        /// Sends the whole encoded block in a single write-multiple transaction starting at start.
        /// </summary>
        protected Task<bool> Write(ushort start, Writer writer) => WriteMultipleRegistersAsync(start, writer.ToArray());

        /// <summary>
        /// Gives 0 both when the register holds 0 and when the read fails.
        /// </summary>
        public async Task<ushort> ReadSingleRegister(ushort address) => (await ReadHoldingRegistersAsync(address, 1))?[0] ?? 0;

        public Task<bool> WritSingleRegister(ushort address, ushort value) => WriteSingleRegisterAsync(address, value);

        // ---- system ----
        public Task<ushort[]> ReadBootVersion() => ReadHoldingRegistersAsync(BootVersionRegister, 1);

        /// <summary>
        /// The SP800 master hides this with `new`; a call made through an SP910-typed reference
        /// still reaches this version and SysBlock + 38.
        /// </summary>
        public Task<bool> SysSetCtFlag(bool set) => WriteSingleRegisterAsync(SystemCtFlag, set ? SysBrareliaFlag : (ushort)0);

        public Task<bool> SysSP910SetTurbType(ushort type) => WriteSingleRegisterAsync(SystemTurbType, type);

        /// <summary>
        /// Array.ConvertAll visits the 8 empty slots in index order, so each slot takes the next 8
        /// characters from the Reader; trailing NULs are trimmed, so short names come back
        /// unpadded.
        /// </summary>
        public Task<string[]> GetDeskMenu() => Read(DeskMenuStart, 32, r => Array.ConvertAll(new string[8], _ => new string(r.C(8)).TrimEnd('\0')));

        public Task<bool> SetDeskMenu(string[] names)
        {
            var writer = new Writer();
            // Each name goes through S(name, 8), so the write length grows with the number of
            // names passed, while GetDeskMenu always reads 32 registers.
            Array.ForEach(names, name => writer.S(name, 8));
            return Write(DeskMenuStart, writer);
        }

        public Task<bool> SysSP800SetDeviceType(ushort type) => WriteSingleRegisterAsync(SystemDeviceType, type);

        // ---- turbidity ----
        public Task<ushort[]> TurbidityReadAd() => CommandResultAsync(CmdTurbReadAd, 4);

        /// <summary>
        /// The second argument of CommandResultAsync is the number of result words returned after
        /// the command: 2 here, 4 for the AD reads, 3 for the calibrations.
        /// </summary>
        public Task<ushort[]> TurbidityReadValue() => CommandResultAsync(CmdTurbRead, 2);

        public Task<ushort[]> TurbidityCalZero() => CommandResultAsync(CmdTurbZero, 3);

        /// <summary>
        /// Writes only the value argument and sends no command; CmdTurbSample1 goes out later, with
        /// TurbidityReadCalSample1.
        /// </summary>
        public Task<bool> TurbiditySetCalSample1(float value) => WriteFloatAsync(ValueRegister, value);

        /// <summary>
        /// Like sample 1, this writes the same ValueRegister, and TurbidityReadCalSample2 sends the
        /// command.
        /// </summary>
        public Task<bool> TurbiditySetCalSample2(float value) => WriteFloatAsync(ValueRegister, value);

        public Task<ushort[]> TurbidityReadCalSample1() => CommandResultAsync(CmdTurbSample1, 3);

        public Task<ushort[]> TurbidityReadCalSample2() => CommandResultAsync(CmdTurbSample2, 3);

        public Task<string> TurbidityAutoCurrent(int selection) => AutoCurrent(CmdTurbAutoCurrent, selection);

        /// <summary>
        /// The ushort selection widens to int and is cast back in SelectResult, so its value is
        /// unchanged.
        /// </summary>
        public Task<string> NewTurbAutoCurrent(ushort selection) => AutoCurrent(CmdNewTurbAutoCurrent, selection);

        public Task<ushort[]> NewTurbReadAd() => CommandResultAsync(CmdNewTurbReadAd, 4);

        /// <summary>
        /// Object-initializer assignments run in textual order, so the Reader is consumed exactly
        /// in the order listed; this order must match Encode below, whose Count on an empty
        /// parameter sets the read length.
        /// </summary>
        public Task<SP910TurbidityParameter> GetTurbiditygParameters() => Read(TurbidityStart, Encode(new SP910TurbidityParameter()).Count, r => new SP910TurbidityParameter
        {
            Min = r.F(), Max = r.F(), ChangeLimit = r.F(), LedNumLow = r.B(), PdNumLow = r.B(), LedCurrentLow = r.U(), DiLow = r.U(),
            SlopeLow = r.F(), OffsetLow = r.F(), AutoMinLow = r.U(), AutoMaxLow = r.U(), CalLimitLow = r.U(), LedNumHigh = r.B(),
            PdNumHigh = r.B(), LedCurrentHigh = r.U(), DiHigh = r.U(), SlopeHigh = r.F(), OffsetHigh = r.F(), AutoMinHigh = r.U(),
            AutoMaxHigh = r.U(), CalLimitHigh = r.U(), Rsv = new[] { r.F(), r.F(), r.F(), r.F() },
        });

        public Task<bool> SetTurbidityParameters(SP910TurbidityParameter p) => Write(TurbidityStart, Encode(p));

        /// <summary>
        /// Field order defines the register layout of the block at TurbidityStart; changing it here
        /// without the decoder above desynchronises both.
        /// </summary>
        private static Writer Encode(SP910TurbidityParameter p) => new Writer().F(p.Min).F(p.Max).F(p.ChangeLimit).U(p.LedNumLow)
            .U(p.PdNumLow).U(p.LedCurrentLow).U(p.DiLow).F(p.SlopeLow).F(p.OffsetLow).U(p.AutoMinLow).U(p.AutoMaxLow).U(p.CalLimitLow)
            .U(p.LedNumHigh).U(p.PdNumHigh).U(p.LedCurrentHigh).U(p.DiHigh).F(p.SlopeHigh).F(p.OffsetHigh).U(p.AutoMinHigh)
            .U(p.AutoMaxHigh).U(p.CalLimitHigh).F(p.Rsv[0]).F(p.Rsv[1]).F(p.Rsv[2]).F(p.Rsv[3]);

        /// <summary>
        /// EPA and ISO blocks share one layout and differ only in start address, 40300 versus
        /// 40400.
        /// </summary>
        public Task<_SP910TurbidityParameterNew> GetTurbEPAParameters() => GetNewTurb(TurbEpaStart);

        public Task<_SP910TurbidityParameterNew> GetTurbISOParameters() => GetNewTurb(TurbIsoStart);

        public Task<bool> SetTurbEPAParameters(_SP910TurbidityParameterNew p) => Write(TurbEpaStart, Encode(p));

        public Task<bool> SetTurbISOParameters(_SP910TurbidityParameterNew p) => Write(TurbIsoStart, Encode(p));

        private Task<_SP910TurbidityParameterNew> GetNewTurb(ushort start) => Read(start, Encode(new _SP910TurbidityParameterNew()).Count, r => new _SP910TurbidityParameterNew
        {
            SlopeLow = r.F(), OffsetLow = r.F(), SlopeHigh = r.F(), OffsetHigh = r.F(), Min = r.F(), Max = r.F(), ChangeLimit = r.F(),
            LedNum = r.B(), PdNum = r.B(), LedCurrentLow = r.U(), LedCurrentHigh = r.U(), AutoMinLow = r.U(), AutoMaxLow = r.U(),
            AutoMinHigh = r.U(), AutoMaxHigh = r.U(), CalLimitLow = r.U(), CalLimitHigh = r.U(), DarkLowAD = r.U(), DarkHighAD = r.U(),
            DiAD = r.U(), Solution1ADLow = r.U(), Solution1ADHigh = r.U(), Solution2ADHigh = r.U(), Rsv = r.Us(8),
        });

        /// <summary>
        /// The reserved tail always takes 8 registers: Us pads a short or null Rsv with zeros and
        /// drops any extra entries.
        /// </summary>
        private static Writer Encode(_SP910TurbidityParameterNew p) => new Writer().F(p.SlopeLow).F(p.OffsetLow).F(p.SlopeHigh)
            .F(p.OffsetHigh).F(p.Min).F(p.Max).F(p.ChangeLimit).U(p.LedNum).U(p.PdNum).U(p.LedCurrentLow).U(p.LedCurrentHigh)
            .U(p.AutoMinLow).U(p.AutoMaxLow).U(p.AutoMinHigh).U(p.AutoMaxHigh).U(p.CalLimitLow).U(p.CalLimitHigh).U(p.DarkLowAD)
            .U(p.DarkHighAD).U(p.DiAD).U(p.Solution1ADLow).U(p.Solution1ADHigh).U(p.Solution2ADHigh).Us(p.Rsv, 8);

        // ---- fluorescein ----
        public Task<SP910FluoresceinParameter1> GetFluoresceinParameters1() => Read(Fluorescein1Start, Encode(new SP910FluoresceinParameter1()).Count, r => new SP910FluoresceinParameter1
        {
            Name = r.C(8), LedNum = r.B(), PdNum = r.B(), Factor = r.F(), Min = r.F(), Max = r.F(), SlopeLow = r.F(), OffsetLow = r.F(),
            S470DiLow = r.U(), Cs470Low = r.U(), AutoMinLow = r.U(), AutoMaxLow = r.U(), SlopeMid = r.F(), OffsetMid = r.F(),
            S470DiMid = r.U(), Cs470Mid = r.U(),
        });

        /// <summary>
        /// Reports the write outcome as "success" or "failed", unlike the bool of the other
        /// setters.
        /// </summary>
        public async Task<string> SetFluoresceinParameters1(SP910FluoresceinParameter1 p) => await Write(Fluorescein1Start, Encode(p)) ? "success" : "failed";

        /// <summary>
        /// C treats a null Name as empty and passes 8 / 2 = 4 to Text.
        /// </summary>
        private static Writer Encode(SP910FluoresceinParameter1 p) => new Writer().C(p.Name, 8).U(p.LedNum).U(p.PdNum).F(p.Factor)
            .F(p.Min).F(p.Max).F(p.SlopeLow).F(p.OffsetLow).U(p.S470DiLow).U(p.Cs470Low).U(p.AutoMinLow).U(p.AutoMaxLow)
            .F(p.SlopeMid).F(p.OffsetMid).U(p.S470DiMid).U(p.Cs470Mid);

        public Task<SP910FluoresceinParameter2> GetFluoresceinParameters2() => Read(Fluorescein2Start, Encode(new SP910FluoresceinParameter2()).Count, r => new SP910FluoresceinParameter2
        {
            AutoMinMid = r.U(), AutoMaxMid = r.U(), SlopeHigh = r.F(), OffsetHigh = r.F(), S470DiHigh = r.U(), Cs470High = r.U(),
            AutoMinHigh = r.U(), AutoMaxHigh = r.U(), ChangeLimitLow = r.U(), ChangeLimitMid = r.U(), ChangeLimitHigh = r.U(), Rsv = r.Us(13),
        });

        public async Task<string> SetFluoresceinParameters2(SP910FluoresceinParameter2 p) => await Write(Fluorescein2Start, Encode(p)) ? "success" : "failed";

        private static Writer Encode(SP910FluoresceinParameter2 p) => new Writer().U(p.AutoMinMid).U(p.AutoMaxMid).F(p.SlopeHigh)
            .F(p.OffsetHigh).U(p.S470DiHigh).U(p.Cs470High).U(p.AutoMinHigh).U(p.AutoMaxHigh).U(p.ChangeLimitLow).U(p.ChangeLimitMid)
            .U(p.ChangeLimitHigh).Us(p.Rsv, 13);

        /// <summary>
        /// Hides SP700's FluoresceinAutoCurrent and sends this family's code 29 through the
        /// selection path.
        /// </summary>
        public new Task<string> FluoresceinAutoCurrent(int selection) => AutoCurrent(CmdFlcnAutoCurrent, selection);

        public Task<ushort[]> FlcnReadValue() => CommandResultAsync(CmdFlcnRead, 3);

        public Task<ushort[]> FlcnCalZero() => CommandResultAsync(CmdFlcnZero, 4);

        /// <summary>
        /// The command is sent only if the float write succeeded, because &amp;&amp; skips the
        /// second await when the first gives false.
        /// </summary>
        public Task<bool> FlcnSetCalLowSolution(float value) => CommandValue(CmdFlcnLow, value);

        public Task<bool> FlcnSetCalMidSolution(float value) => CommandValue(CmdFlcnMid, value);

        public Task<bool> FlcnSetCalHighSolution(float value) => CommandValue(CmdFlcnHigh, value);

        /// <summary>
        /// Sends no command; the three calibration reads are identical reads of 4 words at
        /// ResultStart, so each returns whatever the last Flcn command left there.
        /// </summary>
        public Task<ushort[]> FlcnReadCalLowSolution() => ReadHoldingRegistersAsync(ResultStart, 4);

        public Task<ushort[]> FlcnReadCalMidSolution() => ReadHoldingRegistersAsync(ResultStart, 4);

        public Task<ushort[]> FlcnReadCalHighSolution() => ReadHoldingRegistersAsync(ResultStart, 4);

        // ---- PTSA ----
        public new Task<SP910PtsaParameter> GetPtsaParameters() => Read(PtsaStart, Encode(new SP910PtsaParameter()).Count, r => new SP910PtsaParameter
        {
            SProductName = new string(r.C(8)).TrimEnd('\0'), ProductFactor = r.F(), Slope = r.F(), T1 = r.F(), T2 = r.F(), MinRange = r.F(),
            MaxRange = r.F(), ColorLimit = r.F(), TurbLimit = r.F(), T365Di = r.U(), S365Di = r.U(), T420Di = r.U(), S420Di = r.U(),
            T365LedNum = r.B(), S365LedNum = r.B(), T420LedNum = r.B(), S420LedNum = r.B(), T365LedPdNum = r.B(), S365LedPdNum = r.B(),
            T420LedPdNum = r.B(), S420LedPdNum = r.B(), T365LedCurrent = r.U(), S365LedCurrent = r.U(), T420LedCurrent = r.U(),
            S420LedCurrent = r.U(), T365AutoCurrentMin = r.U(), T365AutoCurrentMax = r.U(), S365AutoCurrentMin = r.U(),
            S365AutoCurrentMax = r.U(), T420AutoCurrentMin = r.U(), T420AutoCurrentMax = r.U(), S420AutoCurrentMin = r.U(),
            S420AutoCurrentMax = r.U(),
        });

        public Task<bool> SetPtsaParameters(SP910PtsaParameter p) => Write(PtsaStart, Encode(p));

        /// <summary>
        /// S pads or cuts the product name to 8 characters; the decoder reads them back with C(8)
        /// and trims trailing NULs.
        /// </summary>
        private static Writer Encode(SP910PtsaParameter p) => new Writer().S(p.SProductName, 8).F(p.ProductFactor).F(p.Slope).F(p.T1)
            .F(p.T2).F(p.MinRange).F(p.MaxRange).F(p.ColorLimit).F(p.TurbLimit).U(p.T365Di).U(p.S365Di).U(p.T420Di).U(p.S420Di)
            .U(p.T365LedNum).U(p.S365LedNum).U(p.T420LedNum).U(p.S420LedNum).U(p.T365LedPdNum).U(p.S365LedPdNum).U(p.T420LedPdNum)
            .U(p.S420LedPdNum).U(p.T365LedCurrent).U(p.S365LedCurrent).U(p.T420LedCurrent).U(p.S420LedCurrent)
            .U(p.T365AutoCurrentMin).U(p.T365AutoCurrentMax).U(p.S365AutoCurrentMin).U(p.S365AutoCurrentMax)
            .U(p.T420AutoCurrentMin).U(p.T420AutoCurrentMax).U(p.S420AutoCurrentMin).U(p.S420AutoCurrentMax);

        /// <summary>
        /// Selection 0 is still written to SelectRegister before the command.
        /// </summary>
        public new Task<string> PtsaAutoCurrent() => AutoCurrent(CmdPtsaAutoCurrent, 0);

        public Task<ushort[]> PtsaReadS365Data() => CommandResultAsync(CmdPtsaS365, 4);

        public Task<ushort[]> PtsaShieldCheck(int group) => SelectResult(CmdPtsaShieldCheck, group, 3);

        /// <summary>
        /// Writes the point number, then sends the command only if that write succeeded; the
        /// measured status and ADs are read afterwards with PtsaReadAdvCalResult.
        /// </summary>
        public new async Task<bool> PtsaAdvCal(ushort point) => await WriteSingleRegisterAsync(SelectRegister, point) && await CommandAsync(CmdPtsaAdvCal);

        /// <summary>Status and the 4 ADs of the advanced calibration point just measured.</summary>
        public new Task<ushort[]> PtsaReadAdvCalResult() => ReadHoldingRegistersAsync(ResultStart, 5);

        /// <summary>Status, slope, t1 and t2 solved by the instrument from the points given.</summary>
        public async Task<ushort[]> PtsaAdvCalculate(ushort[] data, ushort count) =>
            await WriteMultipleRegistersAsync(PtsaAdvDataStart, data) ? await SelectResult(CmdPtsaAdvSolve, count, 7) : null;

        // ---- colorimetry ----
        public int ColorimetryGetLedNum() => SP910ColorimetryLedInfo.LedNum;

        /// <summary>Number of default methods, -1 when it cannot be read.</summary>
        public Task<int> ColorimetryGetDefaultMethodNum() => MethodNum(MethodNumRegister);

        /// <summary>The SP308, SP800, SP1900 and DR1300-FL keep their method tables one register on: their user methods (offset 3000) follow the count at 47000.</summary>
        protected ushort MethodStart => (ushort)(MethodBase + (SystemParam.ProductId.IsSp91X() && !SystemParam.ProductId.IsSp910() ? 1 : 0));

        /// <summary>
        /// A stored count of 0 to 65535 widens to int, so -1 stays distinct for a failed read.
        /// </summary>
        protected async Task<int> MethodNum(ushort register) => (await ReadHoldingRegistersAsync(register, 1))?[0] ?? -1;

        /// <summary>
        /// The address sum is computed in int and then cast to ushort. The SP800 master passes
        /// offset = Color4Base - MethodStart + its own offset, so MethodStart cancels out: Color4
        /// record 3 at offset 0 starts at 53501 + 120 = 53621.
        /// </summary>
        public Task<SP910Method> ColorimetryGetOneDefaultMethod(ushort index, ushort offset = 0) =>
            Read((ushort)(MethodStart + offset + index * MethodLength), MethodLength, r => new SP910Method
            {
                Id = r.U(), Name = r.C(8), LedNum = r.U(), TimeSec = r.Us(3), Dp0 = r.F(), Dp1 = r.F(), Dp2 = r.F(), Dp3 = r.F(), Dp4 = r.F(),
                Max = r.F(), Form1 = r.C(6), Form2 = r.C(6), Form3 = r.C(6), Factor = new[] { r.F(), r.F(), r.F() }, FormId = r.B(),
                UnitId = r.B(), DecNum = r.B(), Disable = r.B(),
            });

        /// <summary>
        /// The encoder order mirrors the decoder in ColorimetryGetOneDefaultMethod at the same
        /// address formula; change both together.
        /// </summary>
        public Task<bool> ColorimetrySetOneDefaultMethod(ushort index, SP910Method m, ushort offset) =>
            Write((ushort)(MethodStart + offset + index * MethodLength), new Writer().U(m.Id).C(m.Name, 8).U(m.LedNum).Us(m.TimeSec, 3)
                .F(m.Dp0).F(m.Dp1).F(m.Dp2).F(m.Dp3).F(m.Dp4).F(m.Max).C(m.Form1, 6).C(m.Form2, 6).C(m.Form3, 6)
                .F(m.Factor[0]).F(m.Factor[1]).F(m.Factor[2]).U(m.FormId).U(m.UnitId).U(m.DecNum).U(m.Disable));

        /// <summary>
        /// Gives 0xffff on a failed read, rather than the -1 that MethodNum gives.
        /// </summary>
        public async Task<ushort> DColorGetDefaultMethodNum() => (await ReadHoldingRegistersAsync(DColorNumRegister, 1))?[0] ?? 0xffff;

        /// <summary>
        /// Same addressing as the default table but based at DColorBase with no shift; the SP800's
        /// Color2 calls cancel DColorBase, so their record i starts at 56501 + i * 40.
        /// </summary>
        public Task<SP910Method_2LED> DColorGetOneDefaultMethod(ushort index, ushort offset) =>
            Read((ushort)(DColorBase + offset + index * MethodLength), MethodLength, r => new SP910Method_2LED
            {
                Id = r.U(), Name = r.C(8), LedNum1 = r.U(), LedCur1 = r.U(), LedNum2 = r.U(), LedCur2 = r.U(), TimeSec = r.Us(3),
                Dp0 = r.F(), Dp1 = r.F(), Dp2 = r.F(), Max = r.F(), Form1 = r.C(6), Form2 = r.C(6), Form3 = r.C(6),
                Factor = new[] { r.F(), r.F(), r.F() }, FormId = r.B(), UnitId = r.B(), DecNum = r.B(), Disable = r.B(), SubAddBits = r.B(),
            });

        public Task<bool> DColorSetOneDefaultMethod(ushort index, SP910Method_2LED m, ushort offset) =>
            Write((ushort)(DColorBase + offset + index * MethodLength), new Writer().U(m.Id).C(m.Name, 8).U(m.LedNum1).U(m.LedCur1)
                .U(m.LedNum2).U(m.LedCur2).Us(m.TimeSec, 3).F(m.Dp0).F(m.Dp1).F(m.Dp2).F(m.Max).C(m.Form1, 6).C(m.Form2, 6)
                .C(m.Form3, 6).F(m.Factor[0]).F(m.Factor[1]).F(m.Factor[2]).U(m.FormId).U(m.UnitId).U(m.DecNum).U(m.Disable).U(m.SubAddBits));

        /// <summary>Number of three-LED methods, -1 when it cannot be read.</summary>
        public Task<int> TColorGetDefaultMethodNum() => MethodNum(TColorNumRegister);

        /// <summary>
        /// Three-LED records carry Dp1 and Dp2 only, with no Dp0, so their layout differs from the
        /// two-LED one after TimeSec.
        /// </summary>
        public Task<SP910Method_3LED> TColorGetOneDefaultMethod(ushort index, ushort offset) =>
            Read((ushort)(TColorBase + offset + index * MethodLength), MethodLength, r => new SP910Method_3LED
            {
                Id = r.U(), Name = r.C(8), LedNum1 = r.U(), LedCur1 = r.U(), LedNum2 = r.U(), LedCur2 = r.U(), LedNum3 = r.U(),
                LedCur3 = r.U(), TimeSec = r.Us(3), Dp1 = r.F(), Dp2 = r.F(), Max = r.F(), Form1 = r.C(6), Form2 = r.C(6),
                Form3 = r.C(6), Factor = new[] { r.F(), r.F(), r.F() }, FormId = r.B(), UnitId = r.B(), DecNum = r.B(), Disable = r.B(),
                SubAddBits = r.B(),
            });

        public Task<bool> TColorSetOneDefaultMethod(ushort index, SP910Method_3LED m, ushort offset) =>
            Write((ushort)(TColorBase + offset + index * MethodLength), new Writer().U(m.Id).C(m.Name, 8).U(m.LedNum1).U(m.LedCur1)
                .U(m.LedNum2).U(m.LedCur2).U(m.LedNum3).U(m.LedCur3).Us(m.TimeSec, 3).F(m.Dp1).F(m.Dp2).F(m.Max).C(m.Form1, 6)
                .C(m.Form2, 6).C(m.Form3, 6).F(m.Factor[0]).F(m.Factor[1]).F(m.Factor[2]).U(m.FormId).U(m.UnitId).U(m.DecNum)
                .U(m.Disable).U(m.SubAddBits));

        /// <summary>Number of default methods of 3 waves, -1 when it cannot be read.</summary>
        public Task<int> ColorimetryGetDefaultMethod3Num() => MethodNum(Method3NumRegister);

        /// <summary>
        /// Has no offset parameter: record i always starts at 51001 + i * 61, so record 2 starts at
        /// 51123.
        /// </summary>
        public Task<SP910Method3Led> ColorimetryGetOneDefaultMethod3(ushort index) =>
            Read((ushort)(Method3Base + index * Method3Length), Method3Length, r => new SP910Method3Led
            {
                Id = r.U(), Name = r.C(8), LedNum_1 = r.U(), LedNum_2 = r.U(), LedNum_3 = r.U(), TimeSec = r.Us(3),
                Dp0_1 = r.F(), Dp0_2 = r.F(), Dp0_3 = r.F(), Dp1_1 = r.F(), Dp1_2 = r.F(), Dp1_3 = r.F(), Dp2_1 = r.F(), Dp2_2 = r.F(),
                Dp2_3 = r.F(), ChangeLimit_1 = r.F(), ChangeLimit_2 = r.F(), ChangeLimit_3 = r.F(), CalLimit_1 = r.F(),
                CalLimit_2 = r.F(), CalLimit_3 = r.F(), Max = r.F(), Form1 = r.C(6), Form2 = r.C(6), Form3 = r.C(6),
                Factor = new[] { r.F(), r.F(), r.F() }, FormId = r.B(), UnitId = r.B(), DecNum = r.B(),
            });

        public Task<bool> ColorimetrySetOneDefaultMethod3(ushort index, SP910Method3Led m) =>
            Write((ushort)(Method3Base + index * Method3Length), new Writer().U(m.Id).C(m.Name, 8).U(m.LedNum_1).U(m.LedNum_2)
                .U(m.LedNum_3).Us(m.TimeSec, 3).F(m.Dp0_1).F(m.Dp0_2).F(m.Dp0_3).F(m.Dp1_1).F(m.Dp1_2).F(m.Dp1_3).F(m.Dp2_1)
                .F(m.Dp2_2).F(m.Dp2_3).F(m.ChangeLimit_1).F(m.ChangeLimit_2).F(m.ChangeLimit_3).F(m.CalLimit_1).F(m.CalLimit_2)
                .F(m.CalLimit_3).F(m.Max).C(m.Form1, 6).C(m.Form2, 6).C(m.Form3, 6).F(m.Factor[0]).F(m.Factor[1]).F(m.Factor[2])
                .U(m.FormId).U(m.UnitId).U(m.DecNum));

        /// <summary>
        /// The first LedNum registers are currents, the next LedNum are the LED-to-PD map; the byte
        /// cast keeps only each value's low 8 bits.
        /// </summary>
        public Task<SP910ColorimetryLedInfo> ColorimetryGetLedInfo() => Read(LedInfoStart, 2 * SP910ColorimetryLedInfo.LedNum, r =>
            new SP910ColorimetryLedInfo { LedCurrent = r.Us(SP910ColorimetryLedInfo.LedNum), LedToPdMap = Array.ConvertAll(r.Us(SP910ColorimetryLedInfo.LedNum), v => (byte)v) });

        /// <summary>
        /// Us pads a short current array with zeros to LedNum entries, and the map is widened back
        /// to one register per LED.
        /// </summary>
        public Task<bool> ColorimetrySetLedInfo(SP910ColorimetryLedInfo info) => Write(LedInfoStart,
            new Writer().Us(info.LedCurrent, SP910ColorimetryLedInfo.LedNum).Us(Array.ConvertAll(info.LedToPdMap, v => (ushort)v), SP910ColorimetryLedInfo.LedNum));

        public Task<SP910MinMax[]> ColorimetryGetAutoCurrentLimit() => Read(AutoCurrentLimitStart, 2 * SP910ColorimetryLedInfo.LedNum, r =>
        {
            var limits = new SP910MinMax[SP910ColorimetryLedInfo.LedNum];
            for (int i = 0; i < limits.Length; i++)
            {
                // Pairs are read min first, then max, one pair per LED in order.
                limits[i] = new SP910MinMax { Min = r.U(), Max = r.U() };
            }
            return limits;
        });

        public Task<bool> ColorimetrySetAutoCurrentLimit(SP910MinMax[] limits)
        {
            var writer = new Writer();
            foreach (var limit in limits)
            {
                // A null entry is written as 0, 0; the number of pairs written follows
                // limits.Length, not LedNum.
                writer.U(limit?.Min ?? 0).U(limit?.Max ?? 0);
            }
            return Write(AutoCurrentLimitStart, writer);
        }

        /// <summary>
        /// The ADs are read only if the command transaction succeeded; otherwise null.
        /// </summary>
        public async Task<ushort[]> ColorimetryReadAd() => await CommandAsync(CmdColorReadAd) ? await ReadHoldingRegistersAsync(ColorAdStart, 2 * SP910ColorimetryLedInfo.LedNum) : null;

        public Task<bool> ColorimetryAutoCurrent() => CommandAsync(CmdColorAutoCurrent);

        /// <summary>
        /// Reads the single status word left by ColorimetryAutoCurrent, so that must be called
        /// first.
        /// </summary>
        public Task<ushort[]> ColorimetryReadAutoCurrentResult() => ReadHoldingRegistersAsync(ResultStart, 1);

        // ---- SP308 ----
        public Task<bool> SP308SetLedNum(ushort led) => WriteSingleRegisterAsync(SP308LedRegister, led);

        public Task<bool> SP308Measure() => CommandAsync(CmdSP308Measure);

        public async Task<ushort[]> SP308ReadData()
        {
            var data = new ushort[SP308DataLength];
            // The last chunk is cut to the remaining length: Math.Min(120, 1296 - 1200) = 96.
            for (int start = 0; start < data.Length; start += ReadBlock)
            {
                var block = await ReadHoldingRegistersAsync((ushort)(SP308DataStart + start), (ushort)Math.Min(ReadBlock, data.Length - start));
                if (block == null)
                {
                    // Any failed chunk discards the data already read and gives null for the whole
                    // spectrum.
                    return null;
                }
                // Each chunk is copied at its own offset, so the array ends up in register order.
                block.CopyTo(data, start);
            }
            return data;
        }

        /// <summary>Puts the fields of a parameter block in order.</summary>
        protected sealed class Writer : List<ushort>
        {
            public Writer U(ushort v)
            {
                Add(v);
                return this;
            }

            /// <summary>
            /// Always adds exactly n registers, zero-filling when v is null or shorter and ignoring
            /// entries past n.
            /// </summary>
            public Writer Us(ushort[] v, int n)
            {
                for (int i = 0; i < n; i++) Add(v != null && i < v.Length ? v[i] : (ushort)0);
                return this;
            }

            public Writer F(float v) => Put(Float(v));

            /// <summary>
            /// n counts characters; Text is given n / 2, so 8 characters make 4 in the call, and a
            /// null array is passed on as empty.
            /// </summary>
            public Writer C(char[] c, int n) => Put(Text(c ?? Array.Empty<char>(), n / 2));

            /// <summary>
            /// Unlike C, passes the string to Text without any null substitution.
            /// </summary>
            public Writer S(string s, int n) => Put(Text(s, n / 2));

            /// <summary>
            /// Appends the converted registers and returns the same Writer, so the calls chain.
            /// </summary>
            private Writer Put(ushort[] regs)
            {
                AddRange(regs);
                return this;
            }
        }
    }
}
