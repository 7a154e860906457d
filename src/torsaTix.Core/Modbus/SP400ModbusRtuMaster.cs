using System;
using System.Threading.Tasks;
using Modbus.Utility;
using torsaTix.Model;

namespace torsaTix.Modbus
{
    /// <summary>
    /// Master of the SP400: system block, work status, power and screen off times, PTSA, PTSA part 2, conductivity,
    /// temperature, the old whole parameter block and the log flag. A command is a code (and its argument) written to
    /// CommandRegister; its status (0: done) and values are then read from ResultStart.
    /// </summary>
    public class SP400ModbusRtuMaster : ModbusRtuMaster
    {
        public const ushort CommandRegister = 1000;       // code, argument
        public const ushort ResultStart = 1002;           // status, values
        public const ushort CmdFactoryDefault = 1;
        public const ushort CmdPtsaAutoCurrent = 2;
        public const ushort CmdPtsaReadAd = 3;
        public const ushort CmdPtsaAdvCal = 4;            // argument: calibration number
        public const ushort CmdPtsaReadValue = 5;
        public const ushort CmdPtsaCalZero = 6;
        public const ushort CmdPtsaCalSolution = 7;
        public const ushort CmdCondCalibrate = 8;
        public const ushort CmdCondMeasure = 9;
        public const ushort CmdReadTemperature = 10;
        public const ushort CmdCondTestData = 11;
        public const ushort CmdPtsaShieldCheck = 14;
        public const ushort CmdCondCalResistor = 15;      // argument: resistor index (210, 5110, 49900, 200000 ohm)
        public const ushort WorkStatusRegister = 1100;    // FactoryWork or UserWork
        public const ushort FactoryWork = 1;
        public const ushort UserWork = 0;
        public const ushort PowerOffTimeRegister = 1101;
        public const ushort ScreenOffTimeRegister = 1102;
        public const ushort DateTimeStart = 1103;         // year, month, day, hour, minute, second
        public const ushort LogFlagRegister = 1109;       // 0xAA55: log enabled
        public const ushort SysStart = 1200;              // run, comm, calib, config status, product number (2), serial (8), hard (4), soft (4), name (8), IsBrarelia, reserved (7), IsChemtreat
        public const ushort SysLength = 39;
        public const ushort PtsaStart = 1300;             // name (8), f1, t1, t2, ratio, min, max, color, turbidity, s365dOff, solution, result, switch gate, currents (4), Di (4), d (4)
        public const ushort PtsaLength = 41;
        public const ushort Ptsa2Start = 1350;            // gainIndexV (8 floats), originScmp (8 floats)
        public const ushort PtsaCurrentStart = 1390;      // T365, S365, T420, S420
        public const ushort PtsaAutoRangeStart = 1394;    // min, max of T365, S365, T420, S420
        public const ushort PtsaCalSolutionStart = 1402;  // float
        public const ushort PtsaAdvCalStart = 1404;       // f1, t1, t2
        public const ushort PtsaAdvResultStart = 1410;    // 10 x (T365, S365, T420, S420)
        public const ushort PtsaAdvResultLength = 40;
        public const ushort CondStart = 1500;             // form, solution (2), user (2), K, intercept, pow, TDS, Cp, Rmeasure, limit, limit solution, abs limit, abs limit solution, Rg (4 floats), RX (4 floats), reserved (2)
        public const ushort CondLength = 41;
        public const ushort CondCalSolutionStart = 1545;  // float
        public const ushort CondTestDataCount = 10;       // floats of the conductivity test
        public const ushort TempStart = 1600;             // unit, R0, RtdA, Rx, K, B, factor, reserved (8)
        public const ushort TempLength = 21;
        public const ushort ParameterStart = 2000;        // SP400Parameter, in field order
        public const ushort ParameterLength = 104;

        public SP400ModbusRtuMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter)
        {
        }

        /// <summary>Address the instrument was connected by, saved with its parameters.</summary>
        public string macAddress => Name;

        public async Task<string> SetWorkStatus(string selection)
        {
            return await WriteSingleRegisterAsync(WorkStatusRegister, selection == "factory" ? FactoryWork : UserWork) ? "OK!" : "failed";
        }

        public async Task<string> GetWorkStatus()
        {
            var regs = await ReadHoldingRegistersAsync(WorkStatusRegister, 1);
            return regs == null ? "failed" : regs[0] == FactoryWork ? "Factory work status!" : "User work status!";
        }

        public async Task<string> ParamLoadFactoryDefault()
        {
            return await Command(CmdFactoryDefault, 0, 0) == null ? "failed" : "success";
        }

        public Task<bool> SetSystemDateTime()
        {
            var now = DateTime.Now;
            return WriteMultipleRegistersAsync(DateTimeStart, new[] { (ushort)now.Year, (ushort)now.Month, (ushort)now.Day, (ushort)now.Hour, (ushort)now.Minute, (ushort)now.Second });
        }

        public Task<bool> SysSetSerial(string serial) => WriteMultipleRegistersAsync(SysStart + 6, Text(serial, 8));

        public Task<bool> SysSetHardversion(string version) => WriteMultipleRegistersAsync(SysStart + 14, Text(version, 4));

        public Task<bool> SysSetDeviceName(string name) => WriteMultipleRegistersAsync(SysStart + 22, Text(name, 8));

        public Task<bool> SysSetProductNumber(uint number)
        {
            var regs = new ushort[2];
            ModbusUtility.SetUint32(regs, 0, number);
            return WriteMultipleRegistersAsync(SysStart + 4, regs);
        }

        public async Task<SysParameter> GetSystemParametersAsync()
        {
            var regs = await ReadHoldingRegistersAsync(SysStart, SysLength);
            if (regs == null)
            {
                return null;
            }
            var sys = new SysParameter
            {
                RunStatus = regs[0], CommStatus = regs[1], CalibStatus = regs[2], ConfigStatus = regs[3],
                ProductNumber = ModbusUtility.GetUInt32(regs, 4),
                Serial = Chars(regs, 6, 8), HardVersion = Chars(regs, 14, 4), SoftVersion = Chars(regs, 18, 4), DeviceName = Chars(regs, 22, 8),
                IsBrarelia = regs[30], IsChemtreat = regs[38],
            };
            Array.Copy(regs, 31, sys.Rsv, 0, sys.Rsv.Length);
            return sys;
        }

        public async Task<string> SetPowerOffTimeAsync(ushort time) => await WriteSingleRegisterAsync(PowerOffTimeRegister, time) ? "success" : "failed";

        public async Task<string> SetScreenOffTimeAsync(ushort time) => await WriteSingleRegisterAsync(ScreenOffTimeRegister, time) ? "success" : "failed";

        /// <summary>Power off time; 0 when it cannot be read.</summary>
        public async Task<ushort> GetPowerOffTimeAsync() => (await ReadHoldingRegistersAsync(PowerOffTimeRegister, 1))?[0] ?? 0;

        /// <summary>Screen off time; 0 when it cannot be read.</summary>
        public async Task<ushort> GetScreenOffTimeAsync() => (await ReadHoldingRegistersAsync(ScreenOffTimeRegister, 1))?[0] ?? 0;

        public Task<bool> Sp400EnableLog(ushort flag) => WriteSingleRegisterAsync(LogFlagRegister, flag);

        public async Task<SP400Parameter> GetParameters()
        {
            var regs = await ReadHoldingRegistersAsync(ParameterStart, ParameterLength);
            if (regs == null)
            {
                return null;
            }
            var c = new Cursor(regs);
            var p = new SP400Parameter { IsSystemParameter = (byte)(regs[0] >> 8), Rsv1 = (byte)regs[0] };
            c.I = 1;
            p.ParameterVersion = c.U();
            Get(c, p.Cond);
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
            c.U(p.Rsv2);
            return p;
        }

        public Task<bool> SetParameters(SP400Parameter p)
        {
            var c = new Cursor(new ushort[ParameterLength]);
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
            return WriteMultipleRegistersAsync(ParameterStart, c.R);
        }

        public async Task<SP700PtsaParameter> GetPtsaParameters()
        {
            var regs = await ReadHoldingRegistersAsync(PtsaStart, PtsaLength);
            if (regs == null)
            {
                return null;
            }
            var c = new Cursor(regs) { I = 8 };
            var p = new SP700PtsaParameter { Name = Chars(regs, 0, 8) };
            (p.f1, p.t1, p.t2, p.Ratio, p.MinRange, p.MaxRange, p.ColorThreshold, p.TurbThreshold, p.s365dOff) = (c.F(), c.F(), c.F(), c.F(), c.F(), c.F(), c.F(), c.F(), c.F());
            (p.Solution, p.CalResult, p.S365SwitchGate, p.cT365, p.cS365, p.cT420, p.cS420) = (c.U(), c.U(), c.U(), c.U(), c.U(), c.U(), c.U());
            (p.t365Di, p.s365Di, p.t420Di, p.s420Di, p.t365d, p.s365d, p.t420d, p.s420d) = (c.U(), c.U(), c.U(), c.U(), c.U(), c.U(), c.U(), c.U());
            return p;
        }

        /// <summary>Conductivity, PTSA and PTSA part 2 pieces of a whole parameter block, in field order.</summary>
        protected static void Get(Cursor c, SP400Parameter.CondPara k)
        {
            (k.TempCp, k.Rg1, k.Rg2, k.Rg3, k.Rg4, k.Cond_K, k.SampleRX1) = (c.F(), c.F(), c.F(), c.F(), c.F(), c.F(), c.F());
            (k.SampleRX2, k.SampleRX3, k.SampleRX4, k.Cond_B, k.Rlead, k.Intercept) = (c.F(), c.F(), c.F(), c.F(), c.F(), c.F());
        }

        protected static void Put(Cursor c, SP400Parameter.CondPara k) =>
            c.Put(k.TempCp, k.Rg1, k.Rg2, k.Rg3, k.Rg4, k.Cond_K, k.SampleRX1, k.SampleRX2, k.SampleRX3, k.SampleRX4, k.Cond_B, k.Rlead, k.Intercept);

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
                c.Put(range.Min, range.Max);
            }
            c.Put(p.Rsv);
        }

        public Task<bool> SetPtsaParameter(SP700PtsaParameter p)
        {
            var c = new Cursor(new ushort[PtsaLength]);
            c.Put(Text(new string(p.Name), 8));
            c.Put(p.f1, p.t1, p.t2, p.Ratio, p.MinRange, p.MaxRange, p.ColorThreshold, p.TurbThreshold, p.s365dOff);
            c.Put(p.Solution, p.CalResult, p.S365SwitchGate, p.cT365, p.cS365, p.cT420, p.cS420);
            c.Put(p.t365Di, p.s365Di, p.t420Di, p.s420Di, p.t365d, p.s365d, p.t420d, p.s420d);
            return WriteMultipleRegistersAsync(PtsaStart, c.R);
        }

        public async Task<SP710PtsaParameter2> SP710GetPtsaParameters2()
        {
            var regs = await ReadHoldingRegistersAsync(Ptsa2Start, 32);
            if (regs == null)
            {
                return null;
            }
            var p = new SP710PtsaParameter2();
            for (int i = 0; i < 8; i++)
            {
                p.gainIndexV[i] = F(regs, 2 * i);
                p.originScmp[i] = F(regs, 16 + 2 * i);
            }
            return p;
        }

        public Task<bool> SP710SetPtsaParameter2(SP710PtsaParameter2 p)
        {
            var c = new Cursor(new ushort[32]);
            c.Put(p.gainIndexV);
            c.Put(p.originScmp);
            return WriteMultipleRegistersAsync(Ptsa2Start, c.R);
        }

        public Task<ushort[]> SP710GetPtsaCurrent() => ReadHoldingRegistersAsync(PtsaCurrentStart, 4);

        /// <summary>Sets the current of one channel ("T365", "S365", "T420" or "S420").</summary>
        public Task<bool> SetPtsaCurrent(string channel, ushort current)
        {
            int index = Array.IndexOf(new[] { "T365", "S365", "T420", "S420" }, channel);
            return index < 0 ? Task.FromResult(false) : WriteSingleRegisterAsync((ushort)(PtsaCurrentStart + index), current);
        }

        public Task<ushort[]> PtsaAutoReadPara() => ReadHoldingRegistersAsync(PtsaAutoRangeStart, 8);

        public Task<bool> PtsaAutoWritePara(ushort[] ranges) => WriteMultipleRegistersAsync(PtsaAutoRangeStart, ranges);

        public async Task<string> PtsaAutoCurrent()
        {
            var result = await Command(CmdPtsaAutoCurrent, 0, 1);
            return result != null && result[0] == 0 ? "Success!" : "failed";
        }

        /// <summary>Dark and AD of T365, S365, T420, S420.</summary>
        public async Task<ushort[]> PtsaReadAd() => (await Command(CmdPtsaReadAd, 0, 9))?[1..];

        public async Task<string> PtsaAdvCal(ushort number)
        {
            var result = await Command(CmdPtsaAdvCal, number, 1);
            return result != null && result[0] == 0 ? "success" : "failed";
        }

        public Task<ushort[]> PtsaReadAdvCalResult() => ReadHoldingRegistersAsync(PtsaAdvResultStart, PtsaAdvResultLength);

        public async Task<string> PtsaWrtieAdvanceCalParameters(float f1, float t1, float t2)
        {
            var c = new Cursor(new ushort[6]);
            c.Put(f1, t1, t2);
            return await WriteMultipleRegistersAsync(PtsaAdvCalStart, c.R) ? "success" : "failed";
        }

        /// <summary>Status (bits: color, turbidity... too high), value (float).</summary>
        public Task<ushort[]> PtsaReadValue() => Command(CmdPtsaReadValue, 0, 3);

        /// <summary>Status, t365Di, s365Di, t420Di, s420Di.</summary>
        public Task<ushort[]> PtsaCalZero() => Command(CmdPtsaCalZero, 0, 5);

        public Task<bool> PtsaSetCalSolution(float solution) => WriteFloat(PtsaCalSolutionStart, solution);

        /// <summary>Status, T365d, S365d, T420d, S420d.</summary>
        public Task<ushort[]> PtsaReadCalSolution() => Command(CmdPtsaCalSolution, 0, 5);

        /// <summary>Status (0: shielded), dark of T365, S365, T420, S420.</summary>
        public Task<ushort[]> PtsaShieldCheck() => Command(CmdPtsaShieldCheck, 0, 5);

        /// <summary>Status (0: calibrated), measured resistance (float).</summary>
        public Task<ushort[]> CondCalResistor(ushort index) => Command(CmdCondCalResistor, index, 3);

        public async Task<SP700ConductivityParameter> GetCondParameters()
        {
            var regs = await ReadHoldingRegistersAsync(CondStart, CondLength);
            if (regs == null)
            {
                return null;
            }
            var c = new Cursor(regs) { I = 5 };
            var p = new SP700ConductivityParameter { Form = regs[0], CondSolution = ModbusUtility.GetUInt32(regs, 1), UserDefineCond = ModbusUtility.GetUInt32(regs, 3) };
            (p.CondK, p.Intercept, p.PowFactor, p.TdsFactor, p.TempCp, p.Rmeasure, p.CondEndingPointLimit) = (c.F(), c.F(), c.F(), c.F(), c.F(), c.F(), c.F());
            (p.CondEndingPointLimitSolution, p.CondEndingPointAbsLimit, p.CondEndingPointAbsLimitSolution) = (c.U(), c.F(), c.U());
            for (int i = 0; i < 4; i++)
            {
                p.Rg[i] = F(regs, 23 + 2 * i);
                p.SampleRX[i] = F(regs, 31 + 2 * i);
            }
            Bytes(regs, 39, p.Rsv);
            return p;
        }

        public async Task<string> SetCondParameter(SP700ConductivityParameter p)
        {
            var c = new Cursor(new ushort[CondLength]);
            c.Put(p.Form);
            ModbusUtility.SetUint32(c.R, 1, p.CondSolution);
            ModbusUtility.SetUint32(c.R, 3, p.UserDefineCond);
            c.I = 5;
            c.Put(p.CondK, p.Intercept, p.PowFactor, p.TdsFactor, p.TempCp, p.Rmeasure, p.CondEndingPointLimit);
            c.Put(p.CondEndingPointLimitSolution);
            c.Put(p.CondEndingPointAbsLimit);
            c.Put(p.CondEndingPointAbsLimitSolution);
            c.Put(p.Rg);
            c.Put(p.SampleRX);
            c.Put(p.Rsv);
            return await WriteMultipleRegistersAsync(CondStart, c.R) ? "success" : "failed";
        }

        public Task<bool> SetCondCalSolution(float solution) => WriteFloat(CondCalSolutionStart, solution);

        /// <summary>Status, error code (0: calibrated).</summary>
        public Task<ushort[]> CalibrateCond() => Command(CmdCondCalibrate, 0, 2);

        /// <summary>Status, conductivity (float).</summary>
        public Task<ushort[]> MeasureCond() => Command(CmdCondMeasure, 0, 3);

        /// <summary>The conductivity test values, two registers (a float) each.</summary>
        public async Task<ushort[]> GetCondTestData() => (await Command(CmdCondTestData, 0, 1 + 2 * CondTestDataCount))?[1..];

        public async Task<SP700TemperatureParameter> GetTemperatureParameters()
        {
            var regs = await ReadHoldingRegistersAsync(TempStart, TempLength);
            if (regs == null)
            {
                return null;
            }
            var c = new Cursor(regs) { I = 1 };
            var p = new SP700TemperatureParameter { Unit = regs[0] };
            (p.R0, p.RtdA, p.TempRx, p.TempK, p.TempB, p.Factor) = (c.F(), c.F(), c.F(), c.F(), c.F(), c.F());
            Bytes(regs, 13, p.Rsv);
            return p;
        }

        public async Task<string> SetTemperatureParameter(SP700TemperatureParameter p)
        {
            var c = new Cursor(new ushort[TempLength]);
            c.Put(p.Unit);
            c.Put(p.R0, p.RtdA, p.TempRx, p.TempK, p.TempB, p.Factor);
            c.Put(p.Rsv);
            return await WriteMultipleRegistersAsync(TempStart, c.R) ? "success" : "failed";
        }

        /// <summary>Resistance and temperature (°F).</summary>
        public async Task<float[]> ReadTemperature()
        {
            var result = await Command(CmdReadTemperature, 0, 5);
            return result == null ? null : new[] { F(result, 1), F(result, 3) };
        }

        /// <summary>Writes the command's code and argument, then reads its status and count - 1 values; null when either fails.</summary>
        protected async Task<ushort[]> Command(ushort code, ushort argument, ushort count)
        {
            if (!await WriteMultipleRegistersAsync(CommandRegister, new[] { code, argument }))
            {
                return null;
            }
            return count == 0 ? Array.Empty<ushort>() : await ReadHoldingRegistersAsync(ResultStart, count);
        }

        protected Task<bool> WriteFloat(ushort start, float value)
        {
            var c = new Cursor(new ushort[2]);
            c.Put(value);
            return WriteMultipleRegistersAsync(start, c.R);
        }




        protected static void Bytes(ushort[] regs, int index, byte[] bytes)
        {
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = (byte)(i % 2 == 0 ? regs[index + i / 2] >> 8 : regs[index + i / 2]);
            }
        }

        /// <summary>Reads and writes a register block in field order: a float takes two registers (low word first).</summary>
        protected sealed class Cursor
        {
            public readonly ushort[] R;
            public int I;

            public Cursor(ushort[] regs)
            {
                R = regs;
            }

            public float F()
            {
                I += 2;
                return ModbusRtuMaster.F(R, I - 2);
            }

            public ushort U() => R[I++];

            public void U(ushort[] into)
            {
                Array.Copy(R, I, into, 0, into.Length);
                I += into.Length;
            }

            public void Put(params float[] values)
            {
                foreach (var v in values)
                {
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
                    R[I++] = (ushort)(bytes[i] << 8 | (i + 1 < bytes.Length ? bytes[i + 1] : 0));
                }
            }
        }
    }
}
