/*
 * Maps each SP700-family parameter set to a fixed block of holding registers and converts between
 * those blocks and model objects. Get methods read a block in one request and decode fields at
 * fixed offsets, returning null when the read fails. Set methods fill a new zeroed array of the
 * block's length at the same offsets and write it in one call, so registers no field covers are
 * sent as 0. A command is two registers, code and argument, written at CommandRegister by
 * CommandAsync, and CommandResultAsync reads the outcome from ResultBlock only after that write
 * succeeds. Methods that return strings map success to fixed text and any failure to "failed"
 * through Result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Modbus.Utility;
using torsaTix.Model;

namespace torsaTix.Modbus
{
    /// <summary>
    /// Master of the SP700 family (SP700, SP700B, SP700CT, SP710...): one block of holding registers per parameter set;
    /// a command is its code (and argument) written to the command register, its outcome read from the result block.
    /// </summary>
    public class SP700ModbusRtuMaster : ModbusRtuMaster
    {
        // System block: statuses, product number, serial, versions, device name, flags; product number to device name are the identity block's registers.
        public const ushort SysBlock = IdentityBlock.Start - 4;
        /// <summary>
        /// 39 registers, as ReadSystemAsync decodes them: statuses 0 to 3, product number 4, serial
        /// 6 to 13, hardware version 14 to 17, software version 18 to 21, device name 22 to 29,
        /// IsBrarelia 30, reserved from 31, IsChemtreat 38. As a const it is fixed into
        /// ReadSystemAsync at compile time, so a derived class's own SysBlockLength does not change
        /// that read.
        /// </summary>
        public const ushort SysBlockLength = 39;
        /// <summary>
        /// A single register: ReadSystemAsync takes only offset 4, and SysSetProductNumber writes
        /// only that one.
        /// </summary>
        public const ushort SysProductNumber = SysBlock + 4;
        public const ushort SysSerial = SysBlock + 6;
        public const ushort SysHardVersion = SysBlock + 14;
        public const ushort SysDeviceName = SysBlock + 22;
        /// <summary>
        /// Registers 0x30 to 0x36 are single-word settings, each read or written on its own.
        /// </summary>
        public const ushort WorkStatusRegister = 0x0030;
        public const ushort ScreenOffTimeRegister = 0x0032;
        public const ushort PowerOffTimeRegister = 0x0033;
        public const ushort LanguageRegister = 0x0031;
        public const ushort PtsaMeasureEnableRegister = 0x0034;
        public const ushort FlcnMeasureEnableRegister = 0x0035;
        public const ushort FlcnModelEnableRegister = 0x0036;

        // Command register (code, argument) and the block holding a command's outcome.
        public const ushort CommandRegister = 0x0040;
        /// <summary>
        /// Outcome of the last command. How many registers carry meaning depends on the command, so
        /// each caller passes its own count.
        /// </summary>
        public const ushort ResultBlock = 0x0050;

        public const ushort PtsaBlock = 0x0100;
        public const ushort PtsaBlockLength = 41;
        /// <summary>
        /// 0x0130, past the end of the 41-register PTSA block at 0x0128.
        /// </summary>
        public const ushort PtsaCalSolutionRegister = 0x0130;
        public const ushort CondBlock = 0x0140;
        public const ushort CondBlockLength = 41;
        /// <summary>
        /// 0x0170, past the end of the 41-register conductivity block at 0x0168.
        /// </summary>
        public const ushort CondCalSolutionRegister = 0x0170;
        public const ushort TemperatureBlock = 0x0180;
        public const ushort TemperatureBlockLength = 21;
        public const ushort pHORPBlock = 0x01A0;
        public const ushort pHORPBlockLength = 15;
        public const ushort SP710pHORPBlock = 0x01B0;
        public const ushort SP710pHORPBlockLength = 16;
        public const ushort pHORPModelBlock = 0x01C0;
        public const ushort pHORPModelBlockLength = 16;
        public const ushort pHCalSolutionRegister = 0x01D0;
        public const ushort OrpCalSolutionRegister = 0x01D1;
        public const ushort pHTestDataBlock = 0x0200;
        public const ushort CondTestDataBlock = 0x0220;
        public const ushort TestDataLength = 20;
        public const ushort FluoresceinBlock = 0x0240;
        public const ushort FluoresceinBlockLength = 29;
        public const ushort ColorMethodBlock = 0x0280;
        public const ushort ColorMethodLength = 32;
        public const ushort ColorCurMethodRegister = 0x0380;
        public const ushort ColorCalSampleRegister = 0x0381;
        public const ushort PtsaAdvCalResultBlock = 0x0400;
        /// <summary>
        /// 40 registers, ten calibration points of four channels each.
        /// </summary>
        public const ushort PtsaAdvCalResultLength = 40;
        public const ushort SP710PtsaBlock = 0x0440;
        public const ushort SP710PtsaBlockLength = 41;
        /// <summary>
        /// 0x0451, cT365 of the SP710 PTSA block, with cS365, cT420 and cS420 after it.
        /// </summary>
        public const ushort SP710PtsaCurrent = SP710PtsaBlock + 17;
        public const ushort SP710PtsaBlock2 = 0x0470;
        public const ushort SP710PtsaBlock2Length = 32;
        public const ushort SP710FluoresceinBlock = 0x0490;
        public const ushort SP710FluoresceinBlockLength = 39;
        /// <summary>
        /// 0x04A9, cS470 of the low range, with mid and high in the next two registers.
        /// </summary>
        public const ushort SP710FlcnCurrent = SP710FluoresceinBlock + 25;
        public const ushort PtsaAutoCurrentRangeBlock = 0x04B8;
        public const ushort Sp710BondMacBlock = 0x04C0;
        public const ushort PtsaTestDataBlock = 0x04D0;
        public const ushort PtsaTestDataLength = 50;
        public const ushort pHModuleSysBlock = 0x0510;
        public const ushort pHModuleProductNumber = pHModuleSysBlock + 4; // the one PN register of the module, read in its system block
        public const ushort pHModuleBlock = 0x0540;
        public const ushort pHModuleBlockLength = 33;
        /// <summary>
        /// 0x0561 is the first register after the 33-register module block at 0x0540.
        /// </summary>
        public const ushort pHModuleBatteryRegister = 0x0561;

        // SP710P, SP200, SP210: colorimetry methods and turbidity (SP710P), date and time, SP200 colorimetry, SP210 bleach.
        public const ushort SP710PColorMethodBlock = 0x1000;
        public const ushort SP710PColorMethodLength = 30;
        public const ushort SP710PTurbBlock = 0x1100;
        public const ushort SP710PTurbBlockLength = 91;
        public const ushort DateTimeBlock = 0x1160;
        public const ushort SP210ColorBlock = 0x1180;
        public const ushort SP210ColorBlockLength = 57;
        public const ushort SP200ColorParaBlock = 0x1200;
        public const ushort SP200ColorParaLength = 20;
        public const ushort SP200LedBlock = 0x1220;
        public const ushort SP200LedLength = 7;
        public const ushort SP200SlopeTableBlock = 0x1260;
        public const ushort SP200MethodBlock = 0x1400;
        public const ushort SP200MethodLength = 100;
        public const ushort CmdSP200SaveParaAsFactory = 0x80;
        public const ushort CmdSP200RestoreFactoryPara = 0x81;
        public const ushort CmdSP200RestoreCodePara = 0x82;
        public const ushort CmdSP200AutoCurrent = 0x83;

        // Command codes.
        public const ushort CmdRebootBle = 0x01;
        public const ushort CmdFactoryDefault = 0x02;
        public const ushort CmdPtsaAutoCurrent = 0x10;
        public const ushort CmdPtsaAdvCal = 0x11;
        public const ushort CmdPtsaCalZero = 0x12;
        public const ushort CmdPtsaCalSolution = 0x13;
        public const ushort CmdPtsaMeasure = 0x14;
        public const ushort CmdPtsaReadAd = 0x15;
        public const ushort CmdCondCalResistor = 0x20;
        public const ushort CmdCondCalibrate = 0x21;
        public const ushort CmdCondMeasure = 0x22;
        public const ushort CmdReadTemperature = 0x30;
        public const ushort CmdpHSerialToE2 = 0x40;
        public const ushort CmdpHRestoreModel = 0x41;
        public const ushort CmdpHCalibrate = 0x42;
        public const ushort CmdpHMeasure = 0x43;
        public const ushort CmdOrpCalibrate = 0x44;
        public const ushort CmdOrpMeasure = 0x45;
        public const ushort CmdFluoresceinReadAd = 0x50;
        public const ushort CmdFluoresceinAutoCurrent = 0x51;
        public const ushort CmdColorZero = 0x60;
        public const ushort CmdColorMeasure = 0x61;
        public const ushort CmdColorCalBlank = 0x62;
        public const ushort CmdColorCalSlope = 0x63;
        public const ushort CmdColorResumeDefault = 0x64;
        public const ushort CmdPtsaStartTestData = 0x16;
        public const ushort CmdFluoresceinMeasure = 0x52;

        public const ushort LanguageEnglish = 0;
        public const ushort LanguageChinese = 1;
        /// <summary>
        /// The index in this array is added to PtsaCurrentRegister, so the order has to match the
        /// current registers.
        /// </summary>
        protected static readonly string[] PtsaChannels = { "T365", "S365", "T420", "S420" };
        /// <summary>
        /// Lower case, because Set710FlcnCurrent lowercases its argument before matching.
        /// </summary>
        private static readonly string[] FlcnChannels = { "low", "mid", "high" };

        /// <summary>
        /// GetWorkStatus reports any value other than 1 as user status.
        /// </summary>
        public const ushort FactoryWorkStatus = 1;
        public const ushort UserWorkStatus = 0;

        // SP600, SP505, HM1700: conductivity (two cells), colorimetry, turbidity blocks; method i at SP600ColorMethodBlock + i * SP600ColorMethodLength.
        public const ushort SP600CondBlock = 0x0900;
        public const ushort SP600CondBlockLength = 41;
        public const ushort SP600Cond2Block = 0x0930;
        public const ushort SP600Cond2BlockLength = 24;
        public const ushort CondParaInTempBlock = 0x0950;
        public const ushort CondParaInTempLength = 8;
        public const ushort SP600ColorBlock = 0x0960;
        public const ushort SP600ColorBlockLength = 16;
        public const ushort SP600ColorCurrent = SP600ColorBlock + 8;
        public const ushort HM1700TurbBlock = 0x0970;
        public const ushort HM1700TurbBlockLength = 39;
        /// <summary>
        /// Method i starts at 0x0A00 + 40 * i, so index 3 is at 0x0A78.
        /// </summary>
        public const ushort SP600ColorMethodBlock = 0x0A00;
        public const ushort SP600ColorMethodLength = 40;

        public SP700ModbusRtuMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter)
        {
        }

        /// <summary>Address (MAC) of the instrument's link, shown in saved parameters.</summary>
        public string macAddress { get; set; }

        #region register helpers
        /// <summary>
        /// The caller picks the success wording, and a false outcome always becomes "failed".
        /// </summary>
        protected static string Result(bool ok, string success) => ok ? success : "failed";

        /// <summary>
        /// argument defaults to 0. The result only says whether the two-register write went
        /// through, not what the command did.
        /// </summary>
        protected Task<bool> CommandAsync(ushort code, ushort argument = 0) =>
            WriteMultipleRegistersAsync(CommandRegister, new[] { code, argument });

        /// <summary>Runs a command and reads count registers of its outcome; null when either fails.</summary>
        protected async Task<ushort[]> CommandResultAsync(ushort code, ushort count, ushort argument = 0) =>
            await CommandAsync(code, argument) ? await ReadHoldingRegistersAsync(ResultBlock, count) : null;

        /// <summary>
        /// Used for settings that hold one float: calibration solutions, the colorimetry sample and
        /// the pH stability limit.
        /// </summary>
        protected Task<bool> WriteFloatAsync(ushort address, float value) => WriteMultipleRegistersAsync(address, Float(value));
        #endregion

        #region system
        /// <summary>
        /// Command 0x01 with argument 0. No outcome register is read.
        /// </summary>
        public Task<bool> RebootBTLE() => CommandAsync(CmdRebootBle);

        /// <summary>
        /// Only the exact, case-sensitive text "factory" selects 1. Any other text, "Factory" and
        /// null included, writes 0 (user).
        /// </summary>
        public async Task<string> SetWorkStatus(string selection) =>
            Result(await WriteSingleRegisterAsync(WorkStatusRegister, selection == "factory" ? FactoryWorkStatus : UserWorkStatus), "OK!");

        public async Task<string> GetWorkStatus()
        {
            var r = await ReadHoldingRegistersAsync(WorkStatusRegister, 1);
            if (r == null)
                return "failed";
            // Only 1 is reported as factory. Every other value, not just 0, is reported as user.
            return r[0] == FactoryWorkStatus ? "Factory work status!" : "User work status!";
        }

        /// <summary>
        /// Command 0x02. Success means only that the command was written, because no outcome
        /// register is read.
        /// </summary>
        public async Task<string> ParamLoadFactoryDefault() => Result(await CommandAsync(CmdFactoryDefault), "success");

        /// <summary>
        /// The device name area is eight registers, 22 to 29 of the system block.
        /// </summary>
        public Task<bool> SysSetDeviceName(string name) => WriteMultipleRegistersAsync(SysDeviceName, Text(name, 8));

        /// <summary>
        /// The serial area is eight registers, 6 to 13 of the system block.
        /// </summary>
        public Task<bool> SysSetSerial(string serial) => WriteMultipleRegistersAsync(SysSerial, Text(serial, 8));

        /// <summary>
        /// The hardware version area is four registers, 14 to 17 of the system block.
        /// </summary>
        public Task<bool> SysSetHardversion(string version) => WriteMultipleRegistersAsync(SysHardVersion, Text(version, 4));

        /// <summary>One register: the next is the identity block's mode.</summary>
        public Task<bool> SysSetProductNumber(uint pn) => WriteSingleRegisterAsync(SysProductNumber, (ushort)pn);

        /// <summary>
        /// sec is written to 0x32 as is, with no range check here.
        /// </summary>
        public async Task<string> SetScreenOffTimeAsync(ushort sec) => Result(await WriteSingleRegisterAsync(ScreenOffTimeRegister, sec), "success");

        public async Task<string> SetPowerOffTimeAsync(ushort sec) => Result(await WriteSingleRegisterAsync(PowerOffTimeRegister, sec), "success");

        /// <summary>Seconds, or 0 when the read fails.</summary>
        public async Task<ushort> GetScreenOffTimeAsync() => (await ReadHoldingRegistersAsync(ScreenOffTimeRegister, 1))?[0] ?? 0;

        /// <summary>
        /// Register 0x33, read like the screen-off time. A failed read also gives 0.
        /// </summary>
        public async Task<ushort> GetPowerOffTimeAsync() => (await ReadHoldingRegistersAsync(PowerOffTimeRegister, 1))?[0] ?? 0;

        /// <summary>
        /// Non-virtual, and SP395 hides it with its own read, so the code that runs depends on the
        /// reference's static type.
        /// </summary>
        public Task<SysParameter> GetSystemParametersAsync() => ReadSystemAsync(SysBlock);

        /// <summary>System block of the wireless pH/ORP module, same layout as the instrument's.</summary>
        public Task<SysParameter> GetSp710pHORPModelSysParameters() => ReadSystemAsync(pHModuleSysBlock);

        private async Task<SysParameter> ReadSystemAsync(ushort start)
        {
            // Reads the same 39 registers for the instrument and the pH module. Only start
            // differs.
            var r = await ReadHoldingRegistersAsync(start, SysBlockLength);
            if (r == null)
                return null;
            var p = new SysParameter
            {
                RunStatus = r[0], CommStatus = r[1], CalibStatus = r[2], ConfigStatus = r[3],
                ProductNumber = r[4],
                Serial = Chars(r, 6, 8), HardVersion = Chars(r, 14, 4), SoftVersion = Chars(r, 18, 4), DeviceName = Chars(r, 22, 8),
                IsBrarelia = r[30], IsChemtreat = r[38],
            };
            // The reserved words start at 31, and Rsv's length must keep the copy inside the 39
            // registers read.
            Array.Copy(r, 31, p.Rsv, 0, p.Rsv.Length);
            // The char arrays stay as read, and string forms are added alongside them for display.
            p.SSerial = ModbusUtility.ConvertCharToString(p.Serial);
            p.SHardVersion = ModbusUtility.ConvertCharToString(p.HardVersion);
            p.SSoftVersion = ModbusUtility.ConvertCharToString(p.SoftVersion);
            p.SDeviceName = ModbusUtility.ConvertCharToString(p.DeviceName);
            return p;
        }

        public Task<bool> SetLanguageEnglish() => WriteSingleRegisterAsync(LanguageRegister, LanguageEnglish);

        public Task<bool> SetLanguageChinese() => WriteSingleRegisterAsync(LanguageRegister, LanguageChinese);

        public async Task<string> GetLanguage()
        {
            var r = await ReadHoldingRegistersAsync(LanguageRegister, 1);
            // 1 reads as Chinese, and every other value, not just 0, reads as English. A failed
            // read gives "failed".
            return r == null ? "failed" : r[0] == LanguageChinese ? "Chinese" : "English";
        }

        /// <summary>
        /// Writes 0x36, the model enable, not the measure enable at 0x35 that EnableFlcnMeasure
        /// uses.
        /// </summary>
        public Task<bool> SP710EnableFlcn(bool enable) => WriteSingleRegisterAsync(FlcnModelEnableRegister, (ushort)(enable ? 1 : 0));

        public Task<ushort[]> SP710GetFlcnModeStatus() => ReadHoldingRegistersAsync(FlcnModelEnableRegister, 1);
        #endregion

        #region PTSA
        /// <summary>
        /// Non-virtual. SP400 hides it with a block at 1540 that puts the name first, so the layout
        /// used depends on the reference type.
        /// </summary>
        public async Task<SP700PtsaParameter> GetPtsaParameters()
        {
            var r = await ReadHoldingRegistersAsync(PtsaBlock, PtsaBlockLength);
            if (r == null)
                return null;
            // Floats in pairs at 0 to 15, Solution 16, LED currents 17 to 20, Di values 21 to 24,
            // Name 25 to 32, CalResult 33, switch gate 34, d values 35 to 38, and s365dOff at 39
            // to 40: all 41 registers.
            var p = new SP700PtsaParameter
            {
                f1 = F(r, 0), t1 = F(r, 2), t2 = F(r, 4), Ratio = F(r, 6), MinRange = F(r, 8), MaxRange = F(r, 10),
                ColorThreshold = F(r, 12), TurbThreshold = F(r, 14), Solution = r[16],
                cT365 = r[17], cS365 = r[18], cT420 = r[19], cS420 = r[20],
                t365Di = r[21], s365Di = r[22], t420Di = r[23], s420Di = r[24], Name = Chars(r, 25, 8),
                CalResult = r[33], S365SwitchGate = r[34], t365d = r[35], s365d = r[36], t420d = r[37], s420d = r[38], s365dOff = F(r, 39),
            };
            p.SName = ModbusUtility.ConvertCharToString(p.Name);
            return p;
        }

        public Task<bool> SetPtsaParameter(SP700PtsaParameter p)
        {
            // Filled at the offsets GetPtsaParameters reads, so a read followed by a write sends
            // every field back where it came from.
            var r = new ushort[PtsaBlockLength];
            F(r, 0, p.f1); F(r, 2, p.t1); F(r, 4, p.t2); F(r, 6, p.Ratio); F(r, 8, p.MinRange); F(r, 10, p.MaxRange);
            F(r, 12, p.ColorThreshold); F(r, 14, p.TurbThreshold);
            r[16] = p.Solution; r[17] = p.cT365; r[18] = p.cS365; r[19] = p.cT420; r[20] = p.cS420;
            r[21] = p.t365Di; r[22] = p.s365Di; r[23] = p.t420Di; r[24] = p.s420Di;
            Chars(r, 25, p.Name);
            r[33] = p.CalResult; r[34] = p.S365SwitchGate; r[35] = p.t365d; r[36] = p.s365d; r[37] = p.t420d; r[38] = p.s420d;
            F(r, 39, p.s365dOff);
            return WriteMultipleRegistersAsync(PtsaBlock, r);
        }

        /// <summary>
        /// Only the command write is checked here, with no status read. The SP400 version also
        /// reads the status.
        /// </summary>
        public async Task<string> PtsaAutoCurrent() => Result(await CommandAsync(CmdPtsaAutoCurrent), "success");

        /// <summary>Dark and AD of t365, s365, t420, s420.</summary>
        public Task<ushort[]> PtsaReadAd() => CommandResultAsync(CmdPtsaReadAd, 8);

        /// <summary>Takes calibration point num (0..9) of the advanced calibration.</summary>
        public async Task<string> PtsaAdvCal(ushort num) => Result(await CommandAsync(CmdPtsaAdvCal, num), "success");

        /// <summary>T365, S365, T420, S420 of the ten advanced calibration points.</summary>
        public Task<ushort[]> PtsaReadAdvCalResult() => ReadHoldingRegistersAsync(PtsaAdvCalResultBlock, PtsaAdvCalResultLength);

        /// <summary>Status bits, then the PTSA value (float).</summary>
        public Task<ushort[]> PtsaReadValue() => CommandResultAsync(CmdPtsaMeasure, 3);

        /// <summary>Status, then t365Di, s365Di, t420Di, s420Di.</summary>
        public Task<ushort[]> PtsaCalZero() => CommandResultAsync(CmdPtsaCalZero, 5);

        /// <summary>
        /// Writes the float to 0x0130 and 0x0131. The calibration command takes no argument.
        /// </summary>
        public Task<bool> PtsaSetCalSolution(float solution) => WriteFloatAsync(PtsaCalSolutionRegister, solution);

        /// <summary>Calibrates with the solution set; status, then T365d, S365d, T420d, S420d.</summary>
        public Task<ushort[]> PtsaReadCalSolution() => CommandResultAsync(CmdPtsaCalSolution, 5);

        /// <summary>
        /// Writes 1 to enable and 0 to disable.
        /// </summary>
        public Task<bool> EnablePtsaMeasure(bool enable) => WriteSingleRegisterAsync(PtsaMeasureEnableRegister, (ushort)(enable ? 1 : 0));

        /// <summary>
        /// Same register and values as EnablePtsaMeasure.
        /// </summary>
        public Task<bool> PtsaEnableMeasure(bool enable) => EnablePtsaMeasure(enable);

        /// <summary>
        /// A one-element array holding the enable word, or null.
        /// </summary>
        public Task<ushort[]> GetPtsaMeasureStatus() => ReadHoldingRegistersAsync(PtsaMeasureEnableRegister, 1);

        /// <summary>
        /// Sends the command only. PtsaReadTestData reads the records from PtsaTestDataBlock
        /// afterwards.
        /// </summary>
        public Task<bool> PtsaStartTestData() => CommandAsync(CmdPtsaStartTestData);

        /// <summary>Test records of five registers each, the fifth the value in tenths.</summary>
        public Task<ushort[]> PtsaReadTestData() => ReadHoldingRegistersAsync(PtsaTestDataBlock, PtsaTestDataLength);

        /// <summary>Current ranges: min and max of T365, S365, T420, S420.</summary>
        public Task<ushort[]> PtsaAutoReadPara() => ReadHoldingRegistersAsync(PtsaAutoCurrentRangeBlock, 8);

        /// <summary>
        /// range is written as given from 0x04B8, and its length sets how many registers go out.
        /// Eight values, as min/max pairs per channel, match what PtsaAutoReadPara returns.
        /// </summary>
        public Task<bool> PtsaAutoWritePara(ushort[] range) => WriteMultipleRegistersAsync(PtsaAutoCurrentRangeBlock, range);

        /// <summary>cT365, cS365, cT420, cS420.</summary>
        /// <summary>First of the LED currents of T365, S365, T420, S420.</summary>
        protected virtual ushort PtsaCurrentRegister => SP710PtsaCurrent;

        /// <summary>
        /// Four registers from the virtual start, cT365 first.
        /// </summary>
        public Task<ushort[]> SP710GetPtsaCurrent() => ReadHoldingRegistersAsync(PtsaCurrentRegister, 4);

        public async Task<bool> SetPtsaCurrent(string channel, ushort current)
        {
            // Array.IndexOf compares strings exactly and case-sensitively: "T420" gives 2, so the
            // start + 2 is written.
            int i = Array.IndexOf(PtsaChannels, channel);
            // An unknown channel gives -1, and && then returns false before any I/O.
            return i >= 0 && await WriteSingleRegisterAsync((ushort)(PtsaCurrentRegister + i), current);
        }

        public async Task<SP710PtsaParameter> SP710GetPtsaParameters()
        {
            // Same 41-register layout as GetPtsaParameters, read from 0x0440.
            var r = await ReadHoldingRegistersAsync(SP710PtsaBlock, SP710PtsaBlockLength);
            return r == null ? null : new SP710PtsaParameter
            {
                f1 = F(r, 0), t1 = F(r, 2), t2 = F(r, 4), Ratio = F(r, 6), MinRange = F(r, 8), MaxRange = F(r, 10),
                ColorThreshold = F(r, 12), TurbThreshold = F(r, 14), Solution = r[16],
                cT365 = r[17], cS365 = r[18], cT420 = r[19], cS420 = r[20],
                t365Di = r[21], s365Di = r[22], t420Di = r[23], s420Di = r[24], Name = Chars(r, 25, 8),
                CalResult = r[33], S365SwitchGate = r[34], t365d = r[35], s365d = r[36], t420d = r[37], s420d = r[38], s365dOff = F(r, 39),
            };
        }

        public Task<bool> SP710SetPtsaParameter(SP710PtsaParameter p)
        {
            // Mirrors SP710GetPtsaParameters offset for offset.
            var r = new ushort[SP710PtsaBlockLength];
            F(r, 0, p.f1); F(r, 2, p.t1); F(r, 4, p.t2); F(r, 6, p.Ratio); F(r, 8, p.MinRange); F(r, 10, p.MaxRange);
            F(r, 12, p.ColorThreshold); F(r, 14, p.TurbThreshold);
            r[16] = p.Solution; r[17] = p.cT365; r[18] = p.cS365; r[19] = p.cT420; r[20] = p.cS420;
            r[21] = p.t365Di; r[22] = p.s365Di; r[23] = p.t420Di; r[24] = p.s420Di;
            Chars(r, 25, p.Name);
            r[33] = p.CalResult; r[34] = p.S365SwitchGate; r[35] = p.t365d; r[36] = p.s365d; r[37] = p.t420d; r[38] = p.s420d;
            F(r, 39, p.s365dOff);
            return WriteMultipleRegistersAsync(SP710PtsaBlock, r);
        }

        /// <summary>PGA compensation: gain index voltages, then original S compensations.</summary>
        public async Task<SP710PtsaParameter2> SP710GetPtsaParameters2()
        {
            // Eight gain voltages in 0 to 15 and eight original S compensations in 16 to 31. The
            // model arrays need at least eight entries.
            var r = await ReadHoldingRegistersAsync(SP710PtsaBlock2, SP710PtsaBlock2Length);
            if (r == null)
                return null;
            var p = new SP710PtsaParameter2();
            for (int i = 0; i < 8; i++)
            {
                p.gainIndexV[i] = F(r, 2 * i);
                p.originScmp[i] = F(r, 16 + 2 * i);
            }
            return p;
        }

        public Task<bool> SP710SetPtsaParameter2(SP710PtsaParameter2 p)
        {
            // Same offsets as the read, and all 32 registers are written.
            var r = new ushort[SP710PtsaBlock2Length];
            for (int i = 0; i < 8; i++)
            {
                F(r, 2 * i, p.gainIndexV[i]);
                F(r, 16 + 2 * i, p.originScmp[i]);
            }
            return WriteMultipleRegistersAsync(SP710PtsaBlock2, r);
        }
        #endregion

        #region conductivity
        public async Task<SP700ConductivityParameter> GetCondParameters()
        {
            var r = await ReadHoldingRegistersAsync(CondBlock, CondBlockLength);
            if (r == null)
                return null;
            // Form at 0, CondSolution and UserDefineCond as 32-bit values at 1 and 3, then floats
            // from 5. The two limit solutions are single words at 19 and 22.
            var p = new SP700ConductivityParameter
            {
                Form = r[0], CondSolution = ModbusUtility.GetUInt32(r, 1), UserDefineCond = ModbusUtility.GetUInt32(r, 3),
                CondK = F(r, 5), Intercept = F(r, 7), PowFactor = F(r, 9), TdsFactor = F(r, 11), TempCp = F(r, 13),
                Rmeasure = F(r, 15), CondEndingPointLimit = F(r, 17), CondEndingPointLimitSolution = r[19],
                CondEndingPointAbsLimit = F(r, 20), CondEndingPointAbsLimitSolution = r[22],
            };
            // Rg floats at 23 to 30 and SampleRX at 31 to 38. Reserved bytes are packed two per
            // register into 39 and 40, high byte first.
            for (int i = 0; i < 4; i++)
            {
                p.Rg[i] = F(r, 23 + 2 * i);
                p.SampleRX[i] = F(r, 31 + 2 * i);
                // The (byte) cast keeps the low 8 bits of the shifted word, so r[39] = 0x1234
                // gives Rsv[0] = 0x12 and Rsv[1] = 0x34.
                p.Rsv[i] = (byte)(r[39 + i / 2] >> (i % 2 == 0 ? 8 : 0));
            }
            return p;
        }

        public async Task<string> SetCondParameter(SP700ConductivityParameter p)
        {
            // A zeroed buffer, which the |= below relies on for registers 39 and 40.
            var r = new ushort[CondBlockLength];
            r[0] = p.Form;
            ModbusUtility.SetUint32(r, 1, p.CondSolution);
            ModbusUtility.SetUint32(r, 3, p.UserDefineCond);
            F(r, 5, p.CondK); F(r, 7, p.Intercept); F(r, 9, p.PowFactor); F(r, 11, p.TdsFactor); F(r, 13, p.TempCp);
            F(r, 15, p.Rmeasure); F(r, 17, p.CondEndingPointLimit); r[19] = p.CondEndingPointLimitSolution;
            F(r, 20, p.CondEndingPointAbsLimit); r[22] = p.CondEndingPointAbsLimitSolution;
            for (int i = 0; i < 4; i++)
            {
                F(r, 23 + 2 * i, p.Rg[i]);
                F(r, 31 + 2 * i, p.SampleRX[i]);
                // Rsv[0] = 0x12 and Rsv[1] = 0x34 rebuild 0x1234 in register 39.
                r[39 + i / 2] |= (ushort)(p.Rsv[i] << (i % 2 == 0 ? 8 : 0));
            }
            return Result(await WriteMultipleRegistersAsync(CondBlock, r), "success");
        }

        /// <summary>Conductivity measured on the calibration resistor, or 0 when it fails.</summary>
        public async Task<float> CalResCondParameter()
        {
            // Two result registers decoded as one float, with no status word before them.
            var r = await CommandResultAsync(CmdCondCalResistor, 2);
            return r == null ? 0 : F(r, 0);
        }

        public Task<bool> SetCondCalSolution(float solution) => WriteFloatAsync(CondCalSolutionRegister, solution);

        /// <summary>Status, then error code.</summary>
        public Task<ushort[]> CalibrateCond() => CommandResultAsync(CmdCondCalibrate, 2);

        /// <summary>Status, then conductivity (float).</summary>
        public Task<ushort[]> MeasureCond() => CommandResultAsync(CmdCondMeasure, 3);

        /// <summary>The last ten conductivity readings (floats).</summary>
        public Task<ushort[]> GetCondTestData() => ReadHoldingRegistersAsync(CondTestDataBlock, TestDataLength);
        #endregion

        #region temperature
        public async Task<SP700TemperatureParameter> GetTemperatureParameters()
        {
            var r = await ReadHoldingRegistersAsync(TemperatureBlock, TemperatureBlockLength);
            if (r == null)
                return null;
            // Unit at 0, then six floats from 1 to 12.
            var p = new SP700TemperatureParameter
            {
                Unit = r[0], R0 = F(r, 1), RtdA = F(r, 3), TempRx = F(r, 5), TempK = F(r, 7), TempB = F(r, 9), Factor = F(r, 11),
            };
            // Reserved bytes are packed two per register from 13, high byte first. With 21
            // registers, at most 16 bytes fit.
            for (int i = 0; i < p.Rsv.Length; i++)
                p.Rsv[i] = (byte)(r[13 + i / 2] >> (i % 2 == 0 ? 8 : 0));
            return p;
        }

        public async Task<string> SetTemperatureParameter(SP700TemperatureParameter p)
        {
            // A zeroed buffer, which the |= in the loop relies on.
            var r = new ushort[TemperatureBlockLength];
            r[0] = p.Unit;
            F(r, 1, p.R0); F(r, 3, p.RtdA); F(r, 5, p.TempRx); F(r, 7, p.TempK); F(r, 9, p.TempB); F(r, 11, p.Factor);
            for (int i = 0; i < p.Rsv.Length; i++)
                r[13 + i / 2] |= (ushort)(p.Rsv[i] << (i % 2 == 0 ? 8 : 0));
            return Result(await WriteMultipleRegistersAsync(TemperatureBlock, r), "success");
        }

        /// <summary>RTD resistance and temperature (°F).</summary>
        public async Task<float[]> ReadTemperature()
        {
            // Four result registers, resistance at 0 to 1 and temperature at 2 to 3. Null when the
            // command or the read fails.
            var r = await CommandResultAsync(CmdReadTemperature, 4);
            return r == null ? null : new[] { F(r, 0), F(r, 2) };
        }
        #endregion

        #region pH/ORP
        public async Task<SP700pHORPParameter> GetpHORPParameters()
        {
            var r = await ReadHoldingRegistersAsync(pHORPBlock, pHORPBlockLength);
            // Serial in 0 to 7, bound MAC in 8 to 13, and the stability limit as one integer word
            // at 14.
            return r == null ? null : new SP700pHORPParameter { Serail = Chars(r, 0, 8), BaundMac = Chars(r, 8, 6), StableLimit100mV = r[14] };
        }

        public async Task<string> SetpHORPParameter(SP700pHORPParameter p)
        {
            // Same offsets as the read, and all 15 registers are written.
            var r = new ushort[pHORPBlockLength];
            Chars(r, 0, p.Serail);
            Chars(r, 8, p.BaundMac);
            r[14] = p.StableLimit100mV;
            return Result(await WriteMultipleRegistersAsync(pHORPBlock, r), "success");
        }

        public async Task<SP710pHORPParameter> Get710pHORPParameters()
        {
            var r = await ReadHoldingRegistersAsync(SP710pHORPBlock, SP710pHORPBlockLength);
            if (r == null)
                return null;
            // Same serial and MAC offsets as the SP700 block, but the limit is a float at 14 to
            // 15. SetpHStableLimit writes that same float.
            var p = new SP710pHORPParameter { Serail = Chars(r, 0, 8), BaundMac = Chars(r, 8, 6), StableLimitmV = F(r, 14) };
            p.SBondMac = ModbusUtility.ConvertCharToString(p.BaundMac);
            p.SSerail = ModbusUtility.ConvertCharToString(p.Serail);
            return p;
        }

        public async Task<SP700pHORPModelParameter> GetpHORPModelParameters()
        {
            var r = await ReadHoldingRegistersAsync(pHORPModelBlock, pHORPModelBlockLength);
            // The product number is read only after the model block read succeeds, and a failure
            // of either gives null. Registers 0 and 1 of the model block are not decoded.
            var pn = r == null ? null : await ReadHoldingRegistersAsync(pHModuleProductNumber, 1);
            return pn == null ? null : new SP700pHORPModelParameter
            {
                ProductNumber = pn[0], pHGainAcid = F(r, 2), pHInterceptAcid = F(r, 4), pHGainBase = F(r, 6),
                pHInterceptBase = F(r, 8), orpSlope = F(r, 10), orpSolution = F(r, 12), pH7Voltage = F(r, 14),
            };
        }

        /// <summary>One register: the next is the module's mode.</summary>
        public Task<bool> SetpHORPModelPN(uint pn) => WriteSingleRegisterAsync(pHModuleProductNumber, (ushort)pn);

        /// <summary>
        /// Command 0x40. Only the write is checked.
        /// </summary>
        public async Task<string> SetpHORPSerialToE2() => Result(await CommandAsync(CmdpHSerialToE2), "success");

        public Task<bool> RestorepHORPModelParameters() => CommandAsync(CmdpHRestoreModel);

        /// <summary>The last ten pH readings in mV (floats).</summary>
        public Task<ushort[]> GetpHORPTestData() => ReadHoldingRegistersAsync(pHTestDataBlock, TestDataLength);

        /// <summary>
        /// pH goes out as one 16-bit word with no scaling here.
        /// </summary>
        public Task<bool> SetpHCalSolution(ushort pH) => WriteSingleRegisterAsync(pHCalSolutionRegister, pH);

        /// <summary>Status, then error (1 solution too high, 2 too low).</summary>
        public Task<ushort[]> CalibratepH() => CommandResultAsync(CmdpHCalibrate, 2);

        /// <summary>Status, then pH (float).</summary>
        public Task<ushort[]> MeasurepH() => CommandResultAsync(CmdpHMeasure, 3);

        /// <summary>
        /// mV goes out as one 16-bit word with no scaling here.
        /// </summary>
        public Task<bool> SetOrpCalSolution(ushort mV) => WriteSingleRegisterAsync(OrpCalSolutionRegister, mV);

        /// <summary>Status, then outcome (1 done, 2 solution too high, 3 too low).</summary>
        public Task<ushort[]> CalibrateOrp() => CommandResultAsync(CmdOrpCalibrate, 2);

        /// <summary>Status, then ORP in mV (float).</summary>
        public Task<ushort[]> MeasureOrp() => CommandResultAsync(CmdOrpMeasure, 3);

        /// <summary>
        /// 0x01B0 + 14 is the float that Get710pHORPParameters reads as StableLimitmV.
        /// </summary>
        public Task<bool> SetpHStableLimit(float mV) => WriteFloatAsync(SP710pHORPBlock + 14, mV);

        /// <summary>MAC of the bound wireless module, 16 characters.</summary>
        public Task<ushort[]> GetSp710BondMac() => ReadHoldingRegistersAsync(Sp710BondMacBlock, 8);

        public async Task<SP700WirlesspHOrpModelParameter> GetSp710pHORPModelParameters()
        {
            // 33 registers: five words, RunTime and TimeStamp as 32-bit values at 5 and 7, then
            // twelve floats from 9 to 32.
            var r = await ReadHoldingRegistersAsync(pHModuleBlock, pHModuleBlockLength);
            return r == null ? null : new SP700WirlesspHOrpModelParameter
            {
                BTLEConfigFlag = r[0], BTLEWorkMode = r[1], BatteryVoltage = r[2], BatteryLowVoltage10 = r[3], PowerOffTime = r[4],
                RunTime = ModbusUtility.GetUInt32(r, 5), TimeStamp = ModbusUtility.GetUInt32(r, 7),
                TempR0 = F(r, 9), TempRtda = F(r, 11), TempRtdCurrent = F(r, 13), pH4CalibVoltage = F(r, 15),
                pH7CalibVoltage = F(r, 17), pH10CalibVoltage = F(r, 19), pHGainAcid = F(r, 21), pHGainBase = F(r, 23),
                pHInterceptAcid = F(r, 25), pHInterceptBase = F(r, 27), orpSlope = F(r, 29), orpSolution = F(r, 31),
            };
        }

        /// <summary>Battery voltage of the wireless module.</summary>
        public async Task<float[]> pHOrpModuleReadBattery()
        {
            // Two registers from 0x0561 read as one float, returned as a one-element array or
            // null.
            var r = await ReadHoldingRegistersAsync(pHModuleBatteryRegister, 2);
            return r == null ? null : new[] { F(r, 0) };
        }
        #endregion

        #region fluorescein
        public async Task<SP700BFluoresceinParameter> GetFluoresceinParameters()
        {
            var r = await ReadHoldingRegistersAsync(FluoresceinBlock, FluoresceinBlockLength);
            if (r == null)
                return null;
            var p = new SP700BFluoresceinParameter
            {
                LowAutoCurrentMin = r[18], LowAutoCurrentMax = r[19], MidAutoCurrentMin = r[20], MidAutoCurrentMax = r[21],
                HighAutoCurrentMin = r[22], HighAutoCurrentMax = r[23],
            };
            // For range i (0 low, 1 mid, 2 high): slope at 2i, offset at 6 + 2i, s470Di at 12 + i,
            // cS470 at 15 + i, ChangeLimit at 24 + i. For example, i = 1 has its slope at 2 and
            // its offset at 8.
            for (int i = 0; i < 3; i++)
            {
                p.Slope[i] = F(r, 2 * i);
                p.Offset[i] = F(r, 6 + 2 * i);
                p.s470Di[i] = r[12 + i];
                p.cS470[i] = r[15 + i];
                p.ChangeLimit[i] = r[24 + i];
            }
            // Reserved words at 27 and 28. Rsv needs room for two entries, or Array.Copy throws.
            Array.Copy(r, 27, p.Rsv, 0, 2);
            return p;
        }

        public async Task<string> SetFluoresceinParameter(SP700BFluoresceinParameter p)
        {
            // Mirrors the read's offsets, with the auto ranges at 18 to 23.
            var r = new ushort[FluoresceinBlockLength];
            for (int i = 0; i < 3; i++)
            {
                F(r, 2 * i, p.Slope[i]);
                F(r, 6 + 2 * i, p.Offset[i]);
                r[12 + i] = p.s470Di[i];
                r[15 + i] = p.cS470[i];
                r[24 + i] = p.ChangeLimit[i];
            }
            r[18] = p.LowAutoCurrentMin; r[19] = p.LowAutoCurrentMax; r[20] = p.MidAutoCurrentMin;
            r[21] = p.MidAutoCurrentMax; r[22] = p.HighAutoCurrentMin; r[23] = p.HighAutoCurrentMax;
            // p.Rsv needs at least two entries, or Array.Copy throws.
            Array.Copy(p.Rsv, 0, r, 27, 2);
            return Result(await WriteMultipleRegistersAsync(FluoresceinBlock, r), "success");
        }

        /// <summary>Dark and AD of range sel (1 low, 2 mid, 3 high).</summary>
        public Task<ushort[]> FluoresceinReadAd(int sel) => CommandResultAsync(CmdFluoresceinReadAd, 2, (ushort)sel);

        /// <summary>Status, fluorescein (float), then three ADs.</summary>
        public Task<ushort[]> FluoresceinMeasure() => CommandResultAsync(CmdFluoresceinMeasure, 6);

        public async Task<SP710FluoresceinParameter> Get710FluoresceinParameters()
        {
            var r = await ReadHoldingRegistersAsync(SP710FluoresceinBlock, SP710FluoresceinBlockLength);
            if (r == null)
                return null;
            var p = new SP710FluoresceinParameter
            {
                Name = Chars(r, 0, 8), Ratio = F(r, 8), LowAutoCurrentMin = r[31], LowAutoCurrentMax = r[32],
                MidAutoCurrentMin = r[33], MidAutoCurrentMax = r[34], HighAutoCurrentMin = r[35], HighAutoCurrentMax = r[36],
            };
            // The order differs from the SP700B block: name 0 to 7, ratio 8 to 9, slopes at 10 +
            // 2i, offsets at 16 + 2i, change limits at 22 + i, currents at 25 + i, Di at 28 + i,
            // auto ranges 31 to 36, and reserved 37 to 38.
            for (int i = 0; i < 3; i++)
            {
                p.Slope[i] = F(r, 10 + 2 * i);
                p.Offset[i] = F(r, 16 + 2 * i);
                p.ChangeLimit[i] = r[22 + i];
                p.cS470[i] = r[25 + i];
                p.s470Di[i] = r[28 + i];
            }
            Array.Copy(r, 37, p.Rsv, 0, 2);
            p.SName = ModbusUtility.ConvertCharToString(p.Name);
            return p;
        }

        public async Task<string> Set710FluoresceinParameter(SP710FluoresceinParameter p)
        {
            // Mirrors Get710FluoresceinParameters. p.Rsv needs two entries.
            var r = new ushort[SP710FluoresceinBlockLength];
            Chars(r, 0, p.Name);
            F(r, 8, p.Ratio);
            for (int i = 0; i < 3; i++)
            {
                F(r, 10 + 2 * i, p.Slope[i]);
                F(r, 16 + 2 * i, p.Offset[i]);
                r[22 + i] = p.ChangeLimit[i];
                r[25 + i] = p.cS470[i];
                r[28 + i] = p.s470Di[i];
            }
            r[31] = p.LowAutoCurrentMin; r[32] = p.LowAutoCurrentMax; r[33] = p.MidAutoCurrentMin;
            r[34] = p.MidAutoCurrentMax; r[35] = p.HighAutoCurrentMin; r[36] = p.HighAutoCurrentMax;
            Array.Copy(p.Rsv, 0, r, 37, 2);
            return Result(await WriteMultipleRegistersAsync(SP710FluoresceinBlock, r), "success");
        }

        /// <summary>cS470 of the low, mid and high range.</summary>
        public Task<ushort[]> Get710FlcnCurrent() => ReadHoldingRegistersAsync(SP710FlcnCurrent, 3);

        public async Task<bool> Set710FlcnCurrent(string range, ushort current)
        {
            // Case-insensitive through ToLowerInvariant. A null range stays null, IndexOf finds
            // nothing, and false is returned without a write. "Mid" gives index 1 and register
            // 0x04AA.
            int i = Array.IndexOf(FlcnChannels, range?.ToLowerInvariant());
            return i >= 0 && await WriteSingleRegisterAsync((ushort)(SP710FlcnCurrent + i), current);
        }

        /// <summary>
        /// Writes 0x35, the measure enable, which is separate from SP710EnableFlcn's 0x36.
        /// </summary>
        public Task<bool> EnableFlcnMeasure(bool enable) => WriteSingleRegisterAsync(FlcnMeasureEnableRegister, (ushort)(enable ? 1 : 0));

        public Task<ushort[]> GetFlcnMeasureStatus() => ReadHoldingRegistersAsync(FlcnMeasureEnableRegister, 1);

        /// <summary>
        /// sel goes as the command argument. Only the command write is checked.
        /// </summary>
        public async Task<string> FluoresceinAutoCurrent(int sel) => Result(await CommandAsync(CmdFluoresceinAutoCurrent, (ushort)sel), "Success!");
        #endregion

        #region colorimetry
        public async Task<SP700ColorParameter> GetColorParameters(ushort index)
        {
            // index picks a 32-register slot, so index 3 reads from 0x0280 + 96 = 0x02E0. Slot 8
            // would start at 0x0380, the current-method register.
            var r = await ReadHoldingRegistersAsync((ushort)(ColorMethodBlock + index * ColorMethodLength), ColorMethodLength);
            if (r == null)
                return null;
            var p = new SP700ColorParameter
            {
                MethodId = index, Name = Chars(r, 0, 8), AdChannel = r[8], ZeroValue = r[12], SampleValue = r[13],
                Max = F(r, 14), Slope = F(r, 16), Intercept = F(r, 18), DefSlope = F(r, 20), DefIntercept = F(r, 22), Absb = F(r, 24),
                UnitId = r[26],
            };
            // Three time words at 9 to 11.
            Array.Copy(r, 9, p.Time, 0, 3);
            p.SName = ModbusUtility.ConvertCharToString(p.Name);
            return p;
        }

        public Task<bool> SetColorParameter(SP700ColorParameter p, ushort index)
        {
            // Registers 27 to 31 are not decoded by the read, and this write sends them as 0.
            var r = new ushort[ColorMethodLength];
            Chars(r, 0, p.Name);
            r[8] = p.AdChannel;
            Array.Copy(p.Time, 0, r, 9, 3);
            r[12] = p.ZeroValue; r[13] = p.SampleValue;
            F(r, 14, p.Max); F(r, 16, p.Slope); F(r, 18, p.Intercept); F(r, 20, p.DefSlope); F(r, 22, p.DefIntercept); F(r, 24, p.Absb);
            r[26] = p.UnitId;
            return WriteMultipleRegistersAsync((ushort)(ColorMethodBlock + index * ColorMethodLength), r);
        }

        /// <summary>
        /// The zero, measure and calibration commands below take no argument, so the method they
        /// act on is not passed with them.
        /// </summary>
        public Task<bool> ColorimetrySetCurMethod(ushort id) => WriteSingleRegisterAsync(ColorCurMethodRegister, id);

        /// <summary>Status, dark, AD.</summary>
        public Task<ushort[]> ColorZeroCurMethod() => CommandResultAsync(CmdColorZero, 3);

        /// <summary>Status, dark, AD, absorbance (float), value (float).</summary>
        public Task<ushort[]> ColoremetryReadCurMethod() => CommandResultAsync(CmdColorMeasure, 7);

        /// <summary>Status, DP2 (float).</summary>
        public Task<ushort[]> ColorCalBlack() => CommandResultAsync(CmdColorCalBlank, 3);

        /// <summary>
        /// Writes the float to 0x0381 and 0x0382.
        /// </summary>
        public Task<bool> ColorCalSetSample(float value) => WriteFloatAsync(ColorCalSampleRegister, value);

        /// <summary>Status, DP1 (float).</summary>
        public Task<ushort[]> ColorCalSlope() => CommandResultAsync(CmdColorCalSlope, 3);

        /// <summary>Status, DP1 (float), DP2 (float).</summary>
        public Task<ushort[]> ColorCalResumeDefault() => CommandResultAsync(CmdColorResumeDefault, 5);
        #endregion

        // SP710P, SP200, SP210
        public async Task<SP710PColorParameter> SP710PGetColorParameters(ushort index)
        {
            // 30-register slots from 0x1000, so index 2 starts at 0x103C.
            var r = await ReadHoldingRegistersAsync((ushort)(SP710PColorMethodBlock + index * SP710PColorMethodLength), SP710PColorMethodLength);
            if (r == null)
                return null;
            var p = new SP710PColorParameter
            {
                MethodId = index, Name = Chars(r, 0, 8), AdChannel = r[8], ZeroValue = r[12], SampleValue = r[13],
                Max = F(r, 14), Slope = F(r, 16), Intercept = F(r, 18), DefSlope = F(r, 20), DefIntercept = F(r, 22), Absb = F(r, 24),
                UnitId = r[26], Current = r[27], PGA = r[28],
            };
            Array.Copy(r, 9, p.Time, 0, 3);
            p.SName = ModbusUtility.ConvertCharToString(p.Name);
            return p;
        }

        public Task<bool> SP710PSetColorParameter(SP710PColorParameter p, ushort index)
        {
            // Register 29 is neither read nor kept, and it goes out as 0.
            var r = new ushort[SP710PColorMethodLength];
            Chars(r, 0, p.Name);
            r[8] = p.AdChannel;
            Array.Copy(p.Time, 0, r, 9, 3);
            r[12] = p.ZeroValue; r[13] = p.SampleValue;
            F(r, 14, p.Max); F(r, 16, p.Slope); F(r, 18, p.Intercept); F(r, 20, p.DefSlope); F(r, 22, p.DefIntercept); F(r, 24, p.Absb);
            r[26] = p.UnitId; r[27] = p.Current; r[28] = p.PGA;
            return WriteMultipleRegistersAsync((ushort)(SP710PColorMethodBlock + index * SP710PColorMethodLength), r);
        }

        public async Task<SP710P_TurbPara> SP710PGetTurbPara()
        {
            var r = await ReadHoldingRegistersAsync(SP710PTurbBlock, SP710PTurbBlockLength);
            if (r == null)
                return null;
            var d = new Reader(r);
            var p = new SP710P_TurbPara();
            // The three groups are read one after another with no offsets given. The read and
            // SP710PSetTurbPara must therefore list the same fields in the same order and types.
            foreach (var g in new[] { p.Low, p.Mid, p.High })
            {
                g.Slope = d.F(); g.Intercept = d.F(); g.cS365 = d.U(); g.S365PGA = d.U(); g.s365dDI = d.F(); g.CalSo1 = d.F(); g.CalSo2 = d.F();
                g.CalAD1 = d.U(); g.CalAD2 = d.U(); g.AutoMin = d.U(); g.AutoMax = d.U(); g.ChangeLimit = d.U();
            }
            // originScmp comes before gainIndexV here, the reverse of the SP710 PTSA part-2 block.
            p.MinValue = d.F(); p.MaxValue = d.F();
            for (int i = 0; i < 8; i++)
                p.originScmp[i] = d.F();
            for (int i = 0; i < 8; i++)
                p.gainIndexV[i] = d.F();
            p.s365dOff = d.F(); p.cT365 = d.U(); p.T365PGA = d.U();
            return p;
        }

        public Task<bool> SP710PSetTurbPara(SP710P_TurbPara p)
        {
            // Built by appending, so the length comes from the fields appended and is not checked
            // against SP710PTurbBlockLength.
            var w = new List<ushort>();
            foreach (var g in new[] { p.Low, p.Mid, p.High })
            {
                w.AddRange(Float(g.Slope, g.Intercept)); w.Add(g.cS365); w.Add(g.S365PGA); w.AddRange(Float(g.s365dDI, g.CalSo1, g.CalSo2));
                w.AddRange(new[] { g.CalAD1, g.CalAD2, g.AutoMin, g.AutoMax, g.ChangeLimit });
            }
            w.AddRange(Float(p.MinValue, p.MaxValue)); w.AddRange(Float(p.originScmp)); w.AddRange(Float(p.gainIndexV));
            w.AddRange(Float(p.s365dOff)); w.Add(p.cT365); w.Add(p.T365PGA);
            return WriteMultipleRegistersAsync(SP710PTurbBlock, w.ToArray());
        }

        public Task<bool> SetSystemDateTime()
        {
            // DateTime.Now is read once, so all six fields come from the same instant in local
            // time. The year is sent whole, not as an offset.
            var t = DateTime.Now;
            return WriteMultipleRegistersAsync(DateTimeBlock, new[] { (ushort)t.Year, (ushort)t.Month, (ushort)t.Day, (ushort)t.Hour, (ushort)t.Minute, (ushort)t.Second });
        }

        /// <summary>
        /// Command only. Only the write is checked, and no outcome is read.
        /// </summary>
        public Task<bool> SP200SaveParaAsFactory() => CommandAsync(CmdSP200SaveParaAsFactory);

        public Task<bool> SP200RestoreFactoryPara() => CommandAsync(CmdSP200RestoreFactoryPara);

        public Task<bool> SP200RestoreCodePara() => CommandAsync(CmdSP200RestoreCodePara);

        /// <summary>Starts the auto current of LED ledNum (from 1).</summary>
        public Task<bool> SP200AutoCurrent(ushort ledNum) => CommandAsync(CmdSP200AutoCurrent, ledNum);

        public async Task<SP200ColorimetryLedInfo> SP200GetColorLedInfo()
        {
            // Seven registers per LED. The count read is SP200LedLength times
            // SP200ColorimetryLedInfo.LedCount, while the loop fills LedInfos.Length entries.
            var r = await ReadHoldingRegistersAsync(SP200LedBlock, SP200LedLength * SP200ColorimetryLedInfo.LedCount);
            if (r == null)
                return null;
            var d = new Reader(r);
            var p = new SP200ColorimetryLedInfo();
            // Each LED's seven words are taken in the order LedNum, PdCh, Current, AutoMin,
            // AutoMax, pd_dark, pd_ad.
            for (int i = 0; i < p.LedInfos.Length; i++)
                p.LedInfos[i] = new SP200ColorimetryLedInfo.Led { LedNum = d.U(), PdCh = d.U(), Current = d.U(), AutoMin = d.U(), AutoMax = d.U(), pd_dark = d.U(), pd_ad = d.U() };
            return p;
        }

        public Task<bool> SP200SetColorLedInfo(SP200ColorimetryLedInfo p)
        {
            // Seven words for each entry of LedInfos, in the read's order. The total is not
            // checked against LedCount.
            var w = new List<ushort>();
            foreach (var l in p.LedInfos)
                w.AddRange(new[] { l.LedNum, l.PdCh, l.Current, l.AutoMin, l.AutoMax, l.pd_dark, l.pd_ad });
            return WriteMultipleRegistersAsync(SP200LedBlock, w.ToArray());
        }

        public async Task<SP200ColorPara> SP200GetColorPara()
        {
            var r = await ReadHoldingRegistersAsync(SP200ColorParaBlock, SP200ColorParaLength);
            if (r == null)
                return null;
            var d = new Reader(r);
            var p = new SP200ColorPara { CurMethodId = d.U(), LastMethodId = d.U(), MethodNum = d.U(), UnitIndex = d.U(), unit0 = d.C(8), unit1 = d.C(8), unit2 = d.C(8), unit3 = d.C(8) };
            // The four unit names are also kept as strings in sUnit, in the same order.
            p.sUnit = Array.ConvertAll(new[] { p.unit0, p.unit1, p.unit2, p.unit3 }, ModbusUtility.ConvertCharToString);
            return p;
        }

        public Task<bool> SP200SetColorPara(SP200ColorPara p)
        {
            // The same four words and four unit names as the read, built by appending.
            var w = new List<ushort> { p.CurMethodId, p.LastMethodId, p.MethodNum, p.UnitIndex };
            foreach (var u in new[] { p.unit0, p.unit1, p.unit2, p.unit3 })
                w.AddRange(Text(u, 4));
            return WriteMultipleRegistersAsync(SP200ColorParaBlock, w.ToArray());
        }

        public async Task<SP200ColorMethod> SP200GetColorMethodOne(int index)
        {
            // 100-register slots from 0x1400, so index 2 reads from 0x14C8.
            var r = await ReadHoldingRegistersAsync((ushort)(SP200MethodBlock + index * SP200MethodLength), SP200MethodLength);
            if (r == null)
                return null;
            var d = new Reader(r);
            var p = new SP200ColorMethod { methodId = d.U(), name = d.C(16), Form_Count = d.U(), FormIndex = d.U() };
            p.sName = ModbusUtility.ConvertCharToString(p.name);
            var forms = new string[4];
            // The four form names are decoded one after another and kept only as strings.
            for (int i = 0; i < 4; i++)
                forms[i] = ModbusUtility.ConvertCharToString(d.C(8));
            (p.sForm1, p.sForm2, p.sForm3, p.sForm4) = (forms[0], forms[1], forms[2], forms[3]);
            for (int i = 0; i < 4; i++)
                p.formcoefficient[i] = d.F();
            p.LedChannelCount = d.U();
            // Five word arrays in this order. Each array's own length sets how many registers it
            // takes, so writes must use arrays of the same lengths.
            foreach (var a in new[] { p.LedNum, p.PdCh, p.timeCount, p.zeroPdValue, p.samplePdValue })
                for (int i = 0; i < a.Length; i++)
                    a[i] = d.U();
            p.max = d.F(); p.slope = d.F(); p.intercept = d.F(); p.defSlope = d.F(); p.defIntercept = d.F();
            for (int i = 0; i < 6; i++)
                p.absb[i] = d.F();
            p.currentabsb = d.F(); p.sampleConcAbsbHigh = d.F(); p.sampleConcAbsbLow = d.F(); p.AbsbHigh = d.F(); p.AbsbLow = d.F(); p.absbresult = d.F();
            p.UnitIndex = d.U();
            return p;
        }

        /// <summary>Writes every method; false at the first that fails.</summary>
        public async Task<bool> SP200SetColorMethod(SP200ColorMethod[] methods)
        {
            // The address comes from the position m in the array, not from p.methodId: methods[0]
            // goes to 0x1400 and methods[1] to 0x1464.
            for (int m = 0; m < methods.Length; m++)
            {
                var p = methods[m];
                var w = new List<ushort> { p.methodId };
                w.AddRange(Text(p.name, 8)); w.Add(p.Form_Count); w.Add(p.FormIndex);
                foreach (var f in new[] { p.sForm1, p.sForm2, p.sForm3, p.sForm4 })
                    w.AddRange(Text(f, 4));
                w.AddRange(Float(p.formcoefficient)); w.Add(p.LedChannelCount);
                foreach (var a in new[] { p.LedNum, p.PdCh, p.timeCount, p.zeroPdValue, p.samplePdValue })
                    w.AddRange(a);
                w.AddRange(Float(p.max, p.slope, p.intercept, p.defSlope, p.defIntercept)); w.AddRange(Float(p.absb));
                w.AddRange(Float(p.currentabsb, p.sampleConcAbsbHigh, p.sampleConcAbsbLow, p.AbsbHigh, p.AbsbLow, p.absbresult)); w.Add(p.UnitIndex);
                // Methods written before a failure stay written. An empty array returns true with
                // no I/O.
                if (!await WriteMultipleRegistersAsync((ushort)(SP200MethodBlock + m * SP200MethodLength), w.ToArray()))
                    return false;
            }
            return true;
        }

        /// <summary>Slope and intercept (floats) of each of count methods.</summary>
        public async Task<SP200SlopeTable> SP200GetSlopeTable(ushort count)
        {
            // Four registers per method, slope then intercept, so count 3 reads 12 registers. 4 *
            // count is cast to ushort, so counts of 16384 and above wrap around.
            var r = await ReadHoldingRegistersAsync(SP200SlopeTableBlock, (ushort)(4 * count));
            if (r == null)
                return null;
            var p = new SP200SlopeTable { Slope = new float[count], Intercept = new float[count] };
            for (int i = 0; i < count; i++)
            {
                p.Slope[i] = F(r, 4 * i);
                p.Intercept[i] = F(r, 4 * i + 2);
            }
            return p;
        }

        public Task<bool> SP200SetSlopeTable(SP200SlopeTable p, ushort count)
        {
            // 4 * count zeroed registers. Entries past p.Slope.Length stay 0, and Intercept needs
            // at least as many entries as are used.
            var r = new ushort[4 * count];
            for (int i = 0; i < count && i < p.Slope.Length; i++)
            {
                F(r, 4 * i, p.Slope[i]);
                F(r, 4 * i + 2, p.Intercept[i]);
            }
            return WriteMultipleRegistersAsync(SP200SlopeTableBlock, r);
        }

        public async Task<SP210ColorPara> SP210GetColorPara()
        {
            var r = await ReadHoldingRegistersAsync(SP210ColorBlock, SP210ColorBlockLength);
            if (r == null)
                return null;
            var d = new Reader(r);
            // Fields are read in sequence with no offsets, so SP210SetColorPara must append them
            // in exactly this order and with the same types.
            return new SP210ColorPara
            {
                CT365 = d.U(), CS365 = d.U(), CT420 = d.U(), CS420 = d.U(), LowLedCh = d.U(), HighLedCh = d.U(), LowPGA = d.U(), HighPGA = d.U(),
                Min = d.F(), Max = d.F(), DefLowDP1 = d.F(), DefLowDP2 = d.F(), DefHighDP1 = d.F(), DefHighDP2 = d.F(),
                LowDP1 = d.F(), LowDP2 = d.F(), HighDP1 = d.F(), HighDP2 = d.F(), SwitchAbsLimit = d.F(),
                LowCalDIZeroAD = d.U(), HighCalDIZeroAD = d.U(), LowCalSolution1AD = d.U(), HighCalSolution1AD = d.U(), HighCalSolution2AD = d.U(),
                LowCalSolution1Absb = d.F(), LowCalTemperatureC = d.F(), HighCalSolution1Absb = d.F(), HighCalSolution2Absb = d.F(), HighCalTemperatureC = d.F(),
                LowMeasureZeroAd = d.U(), LowMeasureReadAd = d.U(), HighMeasureZeroAd = d.U(), HighMeasureReadAd = d.U(),
                LowMeasureAbsb = d.F(), LowMeasureTemperatureC = d.F(), HighMeasureAbsb = d.F(), HighMeasureTemperatureC = d.F(),
            };
        }

        public Task<bool> SP210SetColorPara(SP210ColorPara p)
        {
            // Same field order as SP210GetColorPara, built by appending.
            var w = new List<ushort> { p.CT365, p.CS365, p.CT420, p.CS420, p.LowLedCh, p.HighLedCh, p.LowPGA, p.HighPGA };
            w.AddRange(Float(p.Min, p.Max, p.DefLowDP1, p.DefLowDP2, p.DefHighDP1, p.DefHighDP2, p.LowDP1, p.LowDP2, p.HighDP1, p.HighDP2, p.SwitchAbsLimit));
            w.AddRange(new[] { p.LowCalDIZeroAD, p.HighCalDIZeroAD, p.LowCalSolution1AD, p.HighCalSolution1AD, p.HighCalSolution2AD });
            w.AddRange(Float(p.LowCalSolution1Absb, p.LowCalTemperatureC, p.HighCalSolution1Absb, p.HighCalSolution2Absb, p.HighCalTemperatureC));
            w.AddRange(new[] { p.LowMeasureZeroAd, p.LowMeasureReadAd, p.HighMeasureZeroAd, p.HighMeasureReadAd });
            w.AddRange(Float(p.LowMeasureAbsb, p.LowMeasureTemperatureC, p.HighMeasureAbsb, p.HighMeasureTemperatureC));
            return WriteMultipleRegistersAsync(SP210ColorBlock, w.ToArray());
        }

        // SP600, SP505, HM1700
        public async Task<SP600ConductivityParameter> SP600GetCondParameters()
        {
            var r = await ReadHoldingRegistersAsync(SP600CondBlock, SP600CondBlockLength);
            if (r == null)
                return null;
            var p = new SP600ConductivityParameter
            {
                Form = r[0], CondSolution = ModbusUtility.GetUInt32(r, 1), UserDefineCond = ModbusUtility.GetUInt32(r, 3),
                CondK = F(r, 5), Intercept = F(r, 7), PowFactor = F(r, 9), TdsFactor = F(r, 11), TempCp = F(r, 13),
                Rmeasure = F(r, 15), CondEndingPointLimit = F(r, 17), CondEndingPointLimitSolution = r[19],
                CondEndingPointAbsLimit = F(r, 20), CondEndingPointAbsLimitSolution = r[22], EnableBits = r[39], Rsv = r[40],
            };
            // Same layout as GetCondParameters through register 38. Registers 39 and 40 are whole
            // words here (EnableBits, Rsv) rather than packed reserved bytes.
            for (int i = 0; i < 4; i++)
            {
                p.Rg[i] = F(r, 23 + 2 * i);
                p.SampleRX[i] = F(r, 31 + 2 * i);
            }
            return p;
        }

        public Task<bool> SP600SetCondParameter(SP600ConductivityParameter p)
        {
            var r = new ushort[SP600CondBlockLength];
            r[0] = p.Form;
            ModbusUtility.SetUint32(r, 1, p.CondSolution);
            ModbusUtility.SetUint32(r, 3, p.UserDefineCond);
            F(r, 5, p.CondK); F(r, 7, p.Intercept); F(r, 9, p.PowFactor); F(r, 11, p.TdsFactor); F(r, 13, p.TempCp);
            F(r, 15, p.Rmeasure); F(r, 17, p.CondEndingPointLimit); r[19] = p.CondEndingPointLimitSolution;
            F(r, 20, p.CondEndingPointAbsLimit); r[22] = p.CondEndingPointAbsLimitSolution;
            for (int i = 0; i < 4; i++)
            {
                F(r, 23 + 2 * i, p.Rg[i]);
                F(r, 31 + 2 * i, p.SampleRX[i]);
            }
            // Whole words, so the model's EnableBits and Rsv go out unchanged.
            r[39] = p.EnableBits; r[40] = p.Rsv;
            return WriteMultipleRegistersAsync(SP600CondBlock, r);
        }

        public async Task<SP600ConductivityParameter2> SP600GetCondParameters2()
        {
            var r = await ReadHoldingRegistersAsync(SP600Cond2Block, SP600Cond2BlockLength);
            if (r == null)
                return null;
            var p = new SP600ConductivityParameter2();
            // Rs at 2i, Rp at 8 + 2i, VolCompFactor at 16 + 2i, so i = 3 uses 6, 14 and 22.
            for (int i = 0; i < 4; i++)
            {
                p.Rs[i] = F(r, 2 * i);
                p.Rp[i] = F(r, 8 + 2 * i);
                p.VolCompFactor[i] = F(r, 16 + 2 * i);
            }
            return p;
        }

        public Task<bool> SP600SetCondParameter2(SP600ConductivityParameter2 p)
        {
            var r = new ushort[SP600Cond2BlockLength];
            for (int i = 0; i < 4; i++)
            {
                F(r, 2 * i, p.Rs[i]);
                F(r, 8 + 2 * i, p.Rp[i]);
                F(r, 16 + 2 * i, p.VolCompFactor[i]);
            }
            return WriteMultipleRegistersAsync(SP600Cond2Block, r);
        }

        /// <summary>VolCompFactor0, Rs, Rp, VolCompFactor.</summary>
        public async Task<float[]> GetCondParaInTemp()
        {
            // Four floats at 0, 2, 4 and 6 of the 8-register block.
            var r = await ReadHoldingRegistersAsync(CondParaInTempBlock, CondParaInTempLength);
            return r == null ? null : new[] { F(r, 0), F(r, 2), F(r, 4), F(r, 6) };
        }

        /// <summary>
        /// values are raw registers, so the caller packs the floats itself.
        /// </summary>
        public Task<bool> SetCondParaInTemp(ushort[] values) => WriteMultipleRegistersAsync(CondParaInTempBlock, values);

        public async Task<SP600ColorParameter> SP600GetColorPara()
        {
            // Auto-current ranges as min/max pairs per channel at 0 to 7, currents at 8 to 11,
            // current method and method count at 12 and 13.
            var r = await ReadHoldingRegistersAsync(SP600ColorBlock, SP600ColorBlockLength);
            return r == null ? null : new SP600ColorParameter
            {
                CRangeT365Min = r[0], CRangeT365Max = r[1], CRangeS365Min = r[2], CRangeS365Max = r[3],
                CRangeT420Min = r[4], CRangeT420Max = r[5], CRangeS420Min = r[6], CRangeS420Max = r[7],
                cT365 = r[8], cS365 = r[9], cT420 = r[10], cS420 = r[11], CurMethodId = r[12], MethodNum = r[13], Rsv = new[] { r[14], r[15] },
            };
        }

        /// <summary>Writes cT365, cS365, cT420, cS420.</summary>
        public Task<bool> SP600SetColorCurrent(ushort[] current) => WriteMultipleRegistersAsync(SP600ColorCurrent, current);

        public async Task<SP600ColorMethod> SP600GetColorMethod(ushort index)
        {
            // 40-register slots from 0x0A00. Fields end at 34, and 35 to 39 are neither decoded
            // nor kept.
            var r = await ReadHoldingRegistersAsync((ushort)(SP600ColorMethodBlock + index * SP600ColorMethodLength), SP600ColorMethodLength);
            if (r == null)
                return null;
            var p = new SP600ColorMethod
            {
                MethodId = index, Name = Chars(r, 0, 8), Form = Chars(r, 8, 8), AdChannel = r[16], ZeroValue = r[20], SampleValue = r[21],
                Max = F(r, 22), Slope = F(r, 24), Intercept = F(r, 26), DefSlope = F(r, 28), DefIntercept = F(r, 30), Absb = F(r, 32), UnitId = r[34],
            };
            // Three time words at 17 to 19.
            Array.Copy(r, 17, p.Time, 0, 3);
            return p;
        }

        public Task<bool> SP600SetColorMethod(SP600ColorMethod p, ushort index)
        {
            // Registers 35 to 39 go out as 0.
            var r = new ushort[SP600ColorMethodLength];
            Chars(r, 0, p.Name);
            Chars(r, 8, p.Form);
            r[16] = p.AdChannel;
            Array.Copy(p.Time, 0, r, 17, 3);
            r[20] = p.ZeroValue; r[21] = p.SampleValue;
            F(r, 22, p.Max); F(r, 24, p.Slope); F(r, 26, p.Intercept); F(r, 28, p.DefSlope); F(r, 30, p.DefIntercept); F(r, 32, p.Absb);
            r[34] = p.UnitId;
            return WriteMultipleRegistersAsync((ushort)(SP600ColorMethodBlock + index * SP600ColorMethodLength), r);
        }

        public async Task<HM1700TurbidityParameter> GetHM1700TurbParameters()
        {
            var r = await ReadHoldingRegistersAsync(HM1700TurbBlock, HM1700TurbBlockLength);
            if (r == null)
                return null;
            var p = new HM1700TurbidityParameter
            {
                MaxValue = F(r, 6), s470PGA = r[8], Rsv1 = r[9], LowAutoCurrentMin = r[28], LowAutoCurrentMax = r[29],
                MidAutoCurrentMin = r[30], MidAutoCurrentMax = r[31], HighAutoCurrentMin = r[32], HighAutoCurrentMax = r[33], Rsv = new[] { r[37], r[38] },
            };
            // For range i: calibration solution at 2i, slope at 10 + 2i, offset at 16 + 2i, s470Di
            // at 22 + i, cS470 at 25 + i, ChangeLimit at 34 + i. MaxValue takes 6 to 7, between
            // the solutions and the slopes.
            for (int i = 0; i < 3; i++)
            {
                p.CalSolution[i] = F(r, 2 * i);
                p.Slope[i] = F(r, 10 + 2 * i);
                p.Offset[i] = F(r, 16 + 2 * i);
                p.s470Di[i] = r[22 + i];
                p.cS470[i] = r[25 + i];
                p.ChangeLimit[i] = r[34 + i];
            }
            return p;
        }

        public Task<bool> SetHM1700TurbParameter(HM1700TurbidityParameter p)
        {
            // Mirrors GetHM1700TurbParameters. p.Rsv needs at least two entries for registers 37
            // and 38.
            var r = new ushort[HM1700TurbBlockLength];
            for (int i = 0; i < 3; i++)
            {
                F(r, 2 * i, p.CalSolution[i]);
                F(r, 10 + 2 * i, p.Slope[i]);
                F(r, 16 + 2 * i, p.Offset[i]);
                r[22 + i] = p.s470Di[i];
                r[25 + i] = p.cS470[i];
                r[34 + i] = p.ChangeLimit[i];
            }
            F(r, 6, p.MaxValue);
            r[8] = p.s470PGA; r[9] = p.Rsv1; r[28] = p.LowAutoCurrentMin; r[29] = p.LowAutoCurrentMax; r[30] = p.MidAutoCurrentMin;
            r[31] = p.MidAutoCurrentMax; r[32] = p.HighAutoCurrentMin; r[33] = p.HighAutoCurrentMax; r[37] = p.Rsv[0]; r[38] = p.Rsv[1];
            return WriteMultipleRegistersAsync(HM1700TurbBlock, r);
        }
    }
}
