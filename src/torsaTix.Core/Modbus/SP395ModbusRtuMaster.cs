using System;
using System.Threading.Tasks;
using Modbus.Utility;
using torsaTix.Model;

namespace torsaTix.Modbus
{
    /// <summary>
    /// Master of the SP395 (SP395, SP395T, SP395N): one block of holding registers per parameter set, floats and
    /// 32-bit numbers low word first, text two characters a register; a command is its code (and argument) written to
    /// the command register, its outcome read from the result block.
    /// </summary>
    public class SP395ModbusRtuMaster : ModbusRtuMaster
    {
        // System block: statuses, product number, serial, versions, device name, flags, BLE MAC.
        public const ushort SysBlock = 0x0000;
        public const ushort SysBlockLength = 41;
        public const ushort SysProductNumber = 0x0004;
        public const ushort SysSerial = 0x0006;
        public const ushort SysHardVersion = 0x000E;
        public const ushort SysDeviceName = 0x0016;
        public const ushort SysMac = 0x0026;
        public const ushort WorkStatusRegister = 0x0030;
        public const ushort ScreenOffTimeRegister = 0x0032;
        public const ushort PowerOffTimeRegister = 0x0033;
        public const ushort DateTimeBlock = 0x0034;            // year, month, day, hour, minute, second

        public const ushort CommandRegister = 0x0040;          // code, argument
        public const ushort ResultBlock = 0x0050;

        // HST/NDSA block (hardware before v1.5): HST, HST solution, HST auto windows, NDSA, NDSA solution, names.
        public const ushort ParamBlock = 0x0100;
        public const ushort ParamBlockLength = 77;
        public const ushort HstBlock = 0x0100;
        public const ushort HstAutoBlock = 0x0114;
        public const ushort NdsaBlock = 0x011C;
        public const ushort NameConfigBlock = 0x0137;
        public const ushort NdsaMaxValueRegister = 0x0150;

        // PTSA block (hardware v1.5 on): the SP700 PTSA layout.
        public const ushort PtsaBlock = 0x0200;
        public const ushort PtsaBlockLength = 41;
        public const ushort PtsaMaxRange = 0x0211;
        public const ushort PtsaCalSolutionRegister = 0x0230;
        public const ushort CondBlock = 0x0240;
        public const ushort CondBlockLength = 41;
        public const ushort CondCalSolutionRegister = 0x0270;
        public const ushort PtsaAdvCalResultBlock = 0x0300;
        public const ushort PtsaAdvCalResultLength = 40;
        public const ushort CondTestDataBlock = 0x0330;
        public const ushort CondTestDataLength = 20;

        public const ushort CmdFactoryDefault = 0x02;
        public const ushort CmdHstAutoCurrent = 0x10;
        public const ushort CmdHstReadAd = 0x11;
        public const ushort CmdNdsaAutoCurrent = 0x12;
        public const ushort CmdNdsaReadAd = 0x13;
        public const ushort CmdPtsaAutoCurrent = 0x20;
        public const ushort CmdPtsaReadAd = 0x21;
        public const ushort CmdPtsaAdvCal = 0x22;
        public const ushort CmdPtsaCalZero = 0x23;
        public const ushort CmdPtsaCalSolution = 0x24;
        public const ushort CmdPtsaMeasure = 0x25;
        public const ushort CmdPtsaShieldCheck = 0x26;
        public const ushort CmdCondCalResistor = 0x30;
        public const ushort CmdCondCalibrate = 0x31;
        public const ushort CmdCondMeasure = 0x32;

        public const ushort FactoryWorkStatus = 1;
        public const ushort UserWorkStatus = 0;

        public SP395ModbusRtuMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter)
        {
        }

        /// <summary>BLE MAC of the instrument, as the last system read gave it.</summary>
        public string macAddress { get; private set; }

        /// <summary>Reads or writes registers in order from a cursor.</summary>
        private class Regs
        {
            public readonly ushort[] R;
            public int I;

            public Regs(ushort[] r) => R = r;

            public ushort U() => R[I++];

            public void U(ushort v) => R[I++] = v;

            public uint U32() { var v = ModbusUtility.GetUInt32(R, I); I += 2; return v; }

            public void U32(uint v) { ModbusUtility.SetUint32(R, I, v); I += 2; }

            public float F() => BitConverter.UInt32BitsToSingle(U32());

            public void F(float v) => U32(BitConverter.SingleToUInt32Bits(v));

            public char[] T(int chars) { var t = Array.ConvertAll(ModbusUtility.GetAsciiBytes(R, I, chars / 2), b => (char)b); I += chars / 2; return t; }

            public void T(char[] t) { for (int k = 0; k < t.Length / 2; k++) U((ushort)((byte)t[2 * k] << 8 | (byte)t[2 * k + 1])); }

            public MaxMin M() => new MaxMin { Min = U(), Max = U() };

            public void M(MaxMin m) { U(m.Min); U(m.Max); }
        }

        private static string Result(bool ok, string success) => ok ? success : "failed";

        private Task<bool> CommandAsync(ushort code, ushort argument = 0) =>
            WriteMultipleRegistersAsync(CommandRegister, new[] { code, argument });

        /// <summary>Runs a command and reads count registers of its outcome; null when either fails.</summary>
        private async Task<ushort[]> CommandResultAsync(ushort code, ushort count, ushort argument = 0) =>
            await CommandAsync(code, argument) ? await ReadHoldingRegistersAsync(ResultBlock, count) : null;

        /// <summary>Runs a command whose outcome is one code, 0 on success.</summary>
        private async Task<string> CommandDoneAsync(ushort code, string success, ushort argument = 0) =>
            Result((await CommandResultAsync(code, 1, argument))?[0] == 0, success);

        private Task<bool> WriteFloatAsync(ushort address, float value)
        {
            var r = new Regs(new ushort[2]);
            r.F(value);
            return WriteMultipleRegistersAsync(address, r.R);
        }

        private Task<bool> WriteTextAsync(ushort address, string text, int chars)
        {
            var r = new Regs(new ushort[chars / 2]);
            r.T(ModbusUtility.ConvertStringToChar(text, chars));
            return WriteMultipleRegistersAsync(address, r.R);
        }

        #region system
        public async Task<string> SetWorkStatus(string selection) =>
            Result(await WriteSingleRegisterAsync(WorkStatusRegister, selection == "factory" ? FactoryWorkStatus : UserWorkStatus), "OK!");

        public async Task<string> GetWorkStatus()
        {
            var r = await ReadHoldingRegistersAsync(WorkStatusRegister, 1);
            return r == null ? "failed" : r[0] == FactoryWorkStatus ? "Factory work status!" : "User work status!";
        }

        public async Task<string> ParamLoadFactoryDefault() => Result(await CommandAsync(CmdFactoryDefault), "success");

        public Task<bool> SysSetDeviceName(string name) => WriteTextAsync(SysDeviceName, name, 16);

        public Task<bool> SysSetSerial(string serial) => WriteTextAsync(SysSerial, serial, 16);

        public Task<bool> SysSetHardversion(string version) => WriteTextAsync(SysHardVersion, version, 8);

        public Task<bool> SysSetProductNumber(uint pn)
        {
            var r = new Regs(new ushort[2]);
            r.U32(pn);
            return WriteMultipleRegistersAsync(SysProductNumber, r.R);
        }

        public async Task<string> SetScreenOffTimeAsync(ushort sec) => Result(await WriteSingleRegisterAsync(ScreenOffTimeRegister, sec), "success");

        public async Task<string> SetPowerOffTimeAsync(ushort sec) => Result(await WriteSingleRegisterAsync(PowerOffTimeRegister, sec), "success");

        /// <summary>Seconds, or 0 when the read fails.</summary>
        public async Task<ushort> GetScreenOffTimeAsync() => (await ReadHoldingRegistersAsync(ScreenOffTimeRegister, 1))?[0] ?? 0;

        public async Task<ushort> GetPowerOffTimeAsync() => (await ReadHoldingRegistersAsync(PowerOffTimeRegister, 1))?[0] ?? 0;

        /// <summary>Sets the instrument's clock to the PC's.</summary>
        public Task<bool> SetSystemDateTime()
        {
            var t = DateTime.Now;
            return WriteMultipleRegistersAsync(DateTimeBlock, new[] { (ushort)t.Year, (ushort)t.Month, (ushort)t.Day, (ushort)t.Hour, (ushort)t.Minute, (ushort)t.Second });
        }

        public async Task<SysParameter> GetSystemParametersAsync()
        {
            var block = await ReadHoldingRegistersAsync(SysBlock, SysBlockLength);
            if (block == null)
            {
                return null;
            }
            var r = new Regs(block);
            var p = new SysParameter { RunStatus = r.U(), CommStatus = r.U(), CalibStatus = r.U(), ConfigStatus = r.U() };
            p.ProductNumber = r.U32();
            p.Serial = r.T(16);
            p.HardVersion = r.T(8);
            p.SoftVersion = r.T(8);
            p.DeviceName = r.T(16);
            p.IsBrarelia = r.U();
            for (int i = 0; i < p.Rsv.Length; i++)
            {
                p.Rsv[i] = r.U();
            }
            var mac = ModbusUtility.GetAsciiBytes(block, SysMac - SysBlock, 3);
            macAddress = BitConverter.ToString(mac).Replace('-', ':');
            return p;
        }
        #endregion

        #region HST and NDSA
        public async Task<SP395Parameter> GetParameters()
        {
            var block = await ReadHoldingRegistersAsync(ParamBlock, ParamBlockLength);
            if (block == null)
            {
                return null;
            }
            var r = new Regs(block);
            var p = new SP395Parameter();
            var h = p.Hst;
            h.f1 = r.F(); h.t1 = r.F(); h.t2 = r.F(); h.p1 = r.F(); h.p2 = r.F();
            h.t365Di = r.U(); h.s365Di = r.U(); h.t420Di = r.U(); h.s420Di = r.U(); h.avgNum = r.U();
            h.cT365 = r.U(); h.cS365 = r.U(); h.cT420 = r.U(); h.cS420 = r.U();
            p.HstCalSolution = r.U();
            p.HstAutoT365 = r.M(); p.HstAutoS365 = r.M(); p.HstAutoT420 = r.M(); p.HstAutoS420 = r.M();
            var n = p.Ndsa;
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
            c.HstNameFlag = r.U(); c.HstName = r.T(16); c.HstFactor = r.F();
            c.NdsaNameFlag = r.U(); c.NdsaName = r.T(16); c.NdsaFactor = r.F();
            return p;
        }

        public async Task<string> SetHstParameters(SP395HstParameter parameter)
        {
            var h = parameter.Hst;
            var r = new Regs(new ushort[NdsaBlock - HstBlock - 9]);
            r.F(h.f1); r.F(h.t1); r.F(h.t2); r.F(h.p1); r.F(h.p2);
            r.U(h.t365Di); r.U(h.s365Di); r.U(h.t420Di); r.U(h.s420Di); r.U(h.avgNum);
            r.U(h.cT365); r.U(h.cS365); r.U(h.cT420); r.U(h.cS420);
            return Result(await WriteMultipleRegistersAsync(HstBlock, r.R), "success");
        }

        /// <summary>Auto-current windows of T365, S365, T420, S420.</summary>
        public async Task<string> SetHstAutoParameters(MaxMin[] windows)
        {
            var r = new Regs(new ushort[2 * windows.Length]);
            Array.ForEach(windows, r.M);
            return Result(await WriteMultipleRegistersAsync(HstAutoBlock, r.R), "success");
        }

        public Task<bool> SetNdsaParameters(SP395NdsaParameter parameter)
        {
            var n = parameter.Ndsa;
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
            var r = new Regs(new ushort[ParamBlock + ParamBlockLength - NameConfigBlock]);
            r.U(c.HstNameFlag); r.T(c.HstName); r.F(c.HstFactor);
            r.U(c.NdsaNameFlag); r.T(c.NdsaName); r.F(c.NdsaFactor);
            return WriteMultipleRegistersAsync(NameConfigBlock, r.R);
        }

        public Task<ushort[]> GetNdsaMaxValue() => ReadHoldingRegistersAsync(NdsaMaxValueRegister, 1);

        public Task<bool> SetNdsaMaxValue(ushort value) => WriteSingleRegisterAsync(NdsaMaxValueRegister, value);

        public Task<string> HstAutoCurrent() => CommandDoneAsync(CmdHstAutoCurrent, "success!");

        public Task<string> NdsaAutoCurrent() => CommandDoneAsync(CmdNdsaAutoCurrent, "success!");

        /// <summary>Dark and lit AD of T365, S365, T420, S420.</summary>
        public Task<ushort[]> HstReadAd() => CommandResultAsync(CmdHstReadAd, 8);

        public Task<ushort[]> NdsaReadAd() => CommandResultAsync(CmdNdsaReadAd, 8);
        #endregion

        #region PTSA
        public async Task<SP700PtsaParameter> GetPtsaParameters()
        {
            var block = await ReadHoldingRegistersAsync(PtsaBlock, PtsaBlockLength);
            if (block == null)
            {
                return null;
            }
            var r = new Regs(block);
            var p = new SP700PtsaParameter { f1 = r.F(), t1 = r.F(), t2 = r.F() };
            p.t365Di = r.U(); p.s365Di = r.U(); p.t420Di = r.U(); p.s420Di = r.U();
            p.cT365 = r.U(); p.cS365 = r.U(); p.cT420 = r.U(); p.cS420 = r.U();
            p.Solution = r.U();
            p.MinRange = r.F(); p.MaxRange = r.F(); p.ColorThreshold = r.F(); p.TurbThreshold = r.F();
            p.Name = r.T(16);
            p.Ratio = r.F();
            p.CalResult = r.U(); p.S365SwitchGate = r.U();
            p.t365d = r.U(); p.s365d = r.U(); p.t420d = r.U(); p.s420d = r.U();
            p.s365dOff = r.F();
            return p;
        }

        public Task<bool> SetPtsaParameter(SP700PtsaParameter p)
        {
            var r = new Regs(new ushort[PtsaBlockLength]);
            r.F(p.f1); r.F(p.t1); r.F(p.t2);
            r.U(p.t365Di); r.U(p.s365Di); r.U(p.t420Di); r.U(p.s420Di);
            r.U(p.cT365); r.U(p.cS365); r.U(p.cT420); r.U(p.cS420);
            r.U(p.Solution);
            r.F(p.MinRange); r.F(p.MaxRange); r.F(p.ColorThreshold); r.F(p.TurbThreshold);
            r.T(p.Name);
            r.F(p.Ratio);
            r.U(p.CalResult); r.U(p.S365SwitchGate);
            r.U(p.t365d); r.U(p.s365d); r.U(p.t420d); r.U(p.s420d);
            r.F(p.s365dOff);
            return WriteMultipleRegistersAsync(PtsaBlock, r.R);
        }

        public Task<bool> SetPtsaMaxValue(float value) => WriteFloatAsync(PtsaMaxRange, value);

        public Task<bool> PtsaSetCalSolution(float value) => WriteFloatAsync(PtsaCalSolutionRegister, value);

        public Task<string> PtsaAutoCurrent() => CommandDoneAsync(CmdPtsaAutoCurrent, "Success!");

        public Task<ushort[]> PtsaReadAd() => CommandResultAsync(CmdPtsaReadAd, 8);

        /// <summary>Takes advanced calibration point number.</summary>
        public Task<string> PtsaAdvCal(ushort number) => CommandDoneAsync(CmdPtsaAdvCal, "success", number);

        /// <summary>T365, S365, T420, S420 AD of each of the ten advanced calibration points.</summary>
        public Task<ushort[]> PtsaReadAdvCalResult() => ReadHoldingRegistersAsync(PtsaAdvCalResultBlock, PtsaAdvCalResultLength);

        /// <summary>Outcome code and the four DI readings.</summary>
        public Task<ushort[]> PtsaCalZero() => CommandResultAsync(CmdPtsaCalZero, 5);

        /// <summary>Calibrates with the solution set; outcome code and the four readings.</summary>
        public Task<ushort[]> PtsaReadCalSolution() => CommandResultAsync(CmdPtsaCalSolution, 5);

        /// <summary>Outcome flags and the PTSA value (float).</summary>
        public Task<ushort[]> PtsaReadValue() => CommandResultAsync(CmdPtsaMeasure, 3);

        /// <summary>Outcome code of the light shield check, 0 when the shield holds.</summary>
        public Task<ushort[]> PtsaShieldCheck() => CommandResultAsync(CmdPtsaShieldCheck, 1);
        #endregion

        #region conductivity
        public async Task<SP700ConductivityParameter> GetCondParameters()
        {
            var block = await ReadHoldingRegistersAsync(CondBlock, CondBlockLength);
            if (block == null)
            {
                return null;
            }
            var r = new Regs(block);
            var p = new SP700ConductivityParameter { Form = r.U(), CondSolution = r.U32(), UserDefineCond = r.U32() };
            p.CondK = r.F(); p.Intercept = r.F(); p.PowFactor = r.F(); p.TdsFactor = r.F(); p.TempCp = r.F(); p.Rmeasure = r.F();
            p.CondEndingPointLimit = r.F(); p.CondEndingPointLimitSolution = r.U();
            p.CondEndingPointAbsLimit = r.F(); p.CondEndingPointAbsLimitSolution = r.U();
            for (int i = 0; i < 4; i++)
            {
                p.Rg[i] = r.F();
            }
            for (int i = 0; i < 4; i++)
            {
                p.SampleRX[i] = r.F();
            }
            Array.Copy(ModbusUtility.GetAsciiBytes(block, r.I, 2), p.Rsv, 4);
            return p;
        }

        public async Task<string> SetCondParameter(SP700ConductivityParameter p)
        {
            var r = new Regs(new ushort[CondBlockLength]);
            r.U(p.Form); r.U32(p.CondSolution); r.U32(p.UserDefineCond);
            r.F(p.CondK); r.F(p.Intercept); r.F(p.PowFactor); r.F(p.TdsFactor); r.F(p.TempCp); r.F(p.Rmeasure);
            r.F(p.CondEndingPointLimit); r.U(p.CondEndingPointLimitSolution);
            r.F(p.CondEndingPointAbsLimit); r.U(p.CondEndingPointAbsLimitSolution);
            Array.ForEach(p.Rg, r.F);
            Array.ForEach(p.SampleRX, r.F);
            r.U((ushort)(p.Rsv[0] << 8 | p.Rsv[1])); r.U((ushort)(p.Rsv[2] << 8 | p.Rsv[3]));
            return Result(await WriteMultipleRegistersAsync(CondBlock, r.R), "success");
        }

        public Task<bool> SetCondCalSolution(float value) => WriteFloatAsync(CondCalSolutionRegister, value);

        /// <summary>Calibrates gain resistor index; outcome code and the resistor found (float).</summary>
        public Task<ushort[]> CondCalResistor(ushort index) => CommandResultAsync(CmdCondCalResistor, 3, index);

        /// <summary>Outcome code and calibration error code.</summary>
        public Task<ushort[]> CalibrateCond() => CommandResultAsync(CmdCondCalibrate, 2);

        /// <summary>Outcome code and the conductivity (float).</summary>
        public Task<ushort[]> MeasureCond() => CommandResultAsync(CmdCondMeasure, 3);

        /// <summary>The last ten conductivity readings (floats).</summary>
        public Task<ushort[]> GetCondTestData() => ReadHoldingRegistersAsync(CondTestDataBlock, CondTestDataLength);
        #endregion
    }
}
