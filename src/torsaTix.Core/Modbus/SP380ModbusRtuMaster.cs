using System;
using System.Threading.Tasks;
using Modbus.Utility;
using torsaTix.Model;

namespace torsaTix.Modbus
{
    /// <summary>
    /// Master of the SP380 family (SP380, SP380P, SP710PP): system block, work status, PTSA, polymer and fluorescein modules.
    /// </summary>
    public class SP380ModbusRtuMaster : ModbusRtuMaster
    {
        public const ushort CommandRegister = 100;          // command code, argument
        public const ushort WorkStatusRegister = 102;       // 1 factory, 0 user
        public const ushort PtsaMeasureEnableRegister = 103;
        public const ushort FlcnMeasureEnableRegister = 104;
        public const ushort VersionFlagsRegister = 105;     // bit 0: SP400 series new version
        public const ushort PowerOffTimeRegister = 110;
        public const ushort ScreenOffTimeRegister = 111;
        public const ushort DateTimeStart = 112;            // year, month, day, hour, minute, second
        public const ushort SystemStart = 200;              // product number (2), 6 status words, serial, versions, name, rsv, MAC
        public const ushort SystemLength = 42;
        public const ushort SerialOffset = 8;
        public const ushort HardVersionOffset = 16;
        public const ushort DeviceNameOffset = 24;
        public const ushort PtsaStart = 300;                // SP700 layout PTSA block
        public const ushort PtsaLength = 41;
        public const ushort PtsaCurrentOffset = 10;         // cT365, cS365, cT420, cS420
        public const ushort Sp380PtsaStart = 400;
        public const ushort Sp380PtsaLength = 20;
        public const ushort Sp380Ptsa2Start = 420;
        public const ushort Sp380Ptsa2Length = 28;
        public const ushort NameConfigStart = 450;
        public const ushort NameConfigLength = 22;
        public const ushort Sp380FlcnStart = 480;
        public const ushort Sp380FlcnLength = 32;
        public const ushort Sp710FlcnStart = 520;
        public const ushort Sp710FlcnLength = 39;
        public const ushort Sp710Ptsa2Start = 560;
        public const ushort Sp710Ptsa2Length = 32;
        public const ushort Sp380PPtsaStart = 600;
        public const ushort Sp380PPolymerStart = 700;
        public const ushort Sp380PParaLength = 75;
        public const ushort Sp710PPPolymerStart = 800;
        public const ushort Sp710PPPolymerLength = 26;
        public const ushort PtsaAdStart = 900;              // dark, AD of T365, S365, T420 (S410), S420 (S470)
        public const ushort PtsaValueStart = 910;           // status bits, value (float)
        public const ushort CalZeroResultStart = 913;       // status, t365Di, s365Di, t420Di, s420Di
        public const ushort CalSolutionStart = 918;         // solution (float)
        public const ushort CalSolutionResultStart = 920;   // status, t365d, s365d, t420d, s420d
        public const ushort AdvCalResultStart = 930;        // 10 rows of T365, S365, T420, S420
        public const ushort AdvCalResultLength = 40;
        public const ushort AutoCurrentRangeStart = 970;    // min, max of T365, S365, T420, S420
        public const ushort FlcnAdStart = 980;              // dark, AD of the low, mid, high range
        public const ushort PolymerAdStart = 990;
        public const ushort PolymerValueStart = 994;        // status, value (float)

        public const ushort FactoryDefaultCode = 1;
        public const ushort PtsaAutoCurrentCode = 2;
        public const ushort PtsaAdvCalCode = 3;
        public const ushort PtsaCalZeroCode = 4;
        public const ushort PtsaCalSolutionCode = 5;
        public const ushort FlcnAutoCurrentCode = 6;

        public SP380ModbusRtuMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter)
        {
        }

        /// <summary>MAC address read with the system parameters, as 12 hex digits (it names the saved parameter files).</summary>
        public string macAddress { get; private set; }

        private Task<bool> Command(ushort code, ushort argument = 0)
        {
            return WriteMultipleRegistersAsync(CommandRegister, new[] { code, argument });
        }

        private async Task<ushort[]> CommandThenRead(ushort code, ushort start, ushort count)
        {
            return await Command(code) ? await ReadHoldingRegistersAsync(start, count) : null;
        }




        private static ushort[] Text(string text, int count)
        {
            var r = new ushort[count];
            Chars(r, 0, ModbusUtility.ConvertStringToChar(text, 2 * count));
            return r;
        }

        // ----- system -----

        public async Task<string> SetWorkStatus(string selection)
        {
            return await WriteSingleRegisterAsync(WorkStatusRegister, (ushort)(selection == "factory" ? 1 : 0)) ? "OK!" : "failed";
        }

        public async Task<string> GetWorkStatus()
        {
            var r = await ReadHoldingRegistersAsync(WorkStatusRegister, 1);
            return r == null ? "failed" : r[0] == 1 ? "Factory work status!" : "User work status!";
        }

        public async Task<string> ParamLoadFactoryDefault()
        {
            return await Command(FactoryDefaultCode) ? "success" : "failed";
        }

        public Task<bool> SysSetDeviceName(string name) => WriteMultipleRegistersAsync((ushort)(SystemStart + DeviceNameOffset), Text(name, 8));

        public Task<bool> SysSetSerial(string serial) => WriteMultipleRegistersAsync((ushort)(SystemStart + SerialOffset), Text(serial, 8));

        public Task<bool> SysSetHardversion(string version) => WriteMultipleRegistersAsync((ushort)(SystemStart + HardVersionOffset), Text(version, 4));

        public async Task<string> SetScreenOffTimeAsync(ushort time)
        {
            return await WriteSingleRegisterAsync(ScreenOffTimeRegister, time) ? "success" : "failed";
        }

        public async Task<string> SetPowerOffTimeAsync(ushort time)
        {
            return await WriteSingleRegisterAsync(PowerOffTimeRegister, time) ? "success" : "failed";
        }

        /// <summary>Screen-off time, 0 when it cannot be read.</summary>
        public async Task<ushort> GetScreenOffTimeAsync()
        {
            var r = await ReadHoldingRegistersAsync(ScreenOffTimeRegister, 1);
            return r == null ? (ushort)0 : r[0];
        }

        /// <summary>Power-off time, 0 when it cannot be read.</summary>
        public async Task<ushort> GetPowerOffTimeAsync()
        {
            var r = await ReadHoldingRegistersAsync(PowerOffTimeRegister, 1);
            return r == null ? (ushort)0 : r[0];
        }

        public Task<bool> SetSystemDateTime()
        {
            var now = DateTime.Now;
            return WriteMultipleRegistersAsync(DateTimeStart, new[] { (ushort)now.Year, (ushort)now.Month, (ushort)now.Day, (ushort)now.Hour, (ushort)now.Minute, (ushort)now.Second });
        }

        public async Task<SysParameter> GetSystemParametersAsync()
        {
            var r = await ReadHoldingRegistersAsync(SystemStart, SystemLength);
            if (r == null)
            {
                return null;
            }
            var p = new SysParameter
            {
                ProductNumber = ModbusUtility.GetUInt32(r, 0),
                RunStatus = r[2], CommStatus = r[3], CalibStatus = r[4], ConfigStatus = r[5], IsChemtreat = r[6], IsBrarelia = r[7],
                Serial = Chars(r, SerialOffset, 8), HardVersion = Chars(r, HardVersionOffset, 4), SoftVersion = Chars(r, 20, 4),
                DeviceName = Chars(r, DeviceNameOffset, 8),
            };
            Array.Copy(r, 32, p.Rsv, 0, 7);
            macAddress = Convert.ToHexString(ModbusUtility.GetAsciiBytes(r, 39, 3));
            return p;
        }

        /// <summary>Version flags of the instrument as bits; null when they cannot be read.</summary>
        public async Task<bool[]> IsSP400SeriesNewVersion()
        {
            var r = await ReadHoldingRegistersAsync(VersionFlagsRegister, 1);
            return r == null ? null : new[] { (r[0] & 1) != 0 };
        }

        public Task<ushort[]> GetPtsaMeasureStatus() => ReadHoldingRegistersAsync(PtsaMeasureEnableRegister, 1);

        public Task<bool> EnablePtsaMeasure(bool enable) => WriteSingleRegisterAsync(PtsaMeasureEnableRegister, (ushort)(enable ? 1 : 0));

        public Task<ushort[]> GetFlcnMeasureStatus() => ReadHoldingRegistersAsync(FlcnMeasureEnableRegister, 1);

        public Task<bool> EnableFlcnMeasure(bool enable) => WriteSingleRegisterAsync(FlcnMeasureEnableRegister, (ushort)(enable ? 1 : 0));

        // ----- PTSA, SP700 layout -----

        public async Task<SP700PtsaParameter> GetPtsaParameters()
        {
            var r = await ReadHoldingRegistersAsync(PtsaStart, PtsaLength);
            if (r == null)
            {
                return null;
            }
            return new SP700PtsaParameter
            {
                f1 = F(r, 0), t1 = F(r, 2), t2 = F(r, 4),
                t365Di = r[6], s365Di = r[7], t420Di = r[8], s420Di = r[9],
                cT365 = r[10], cS365 = r[11], cT420 = r[12], cS420 = r[13], Solution = r[14],
                MinRange = F(r, 15), MaxRange = F(r, 17), ColorThreshold = F(r, 19), TurbThreshold = F(r, 21),
                Name = Chars(r, 23, 8), Ratio = F(r, 31), CalResult = r[33], S365SwitchGate = r[34],
                t365d = r[35], s365d = r[36], t420d = r[37], s420d = r[38], s365dOff = F(r, 39),
            };
        }

        public Task<bool> SetPtsaParameter(SP700PtsaParameter p)
        {
            var r = new ushort[PtsaLength];
            F(r, 0, p.f1); F(r, 2, p.t1); F(r, 4, p.t2);
            r[6] = p.t365Di; r[7] = p.s365Di; r[8] = p.t420Di; r[9] = p.s420Di;
            r[10] = p.cT365; r[11] = p.cS365; r[12] = p.cT420; r[13] = p.cS420; r[14] = p.Solution;
            F(r, 15, p.MinRange); F(r, 17, p.MaxRange); F(r, 19, p.ColorThreshold); F(r, 21, p.TurbThreshold);
            Chars(r, 23, p.Name); F(r, 31, p.Ratio); r[33] = p.CalResult; r[34] = p.S365SwitchGate;
            r[35] = p.t365d; r[36] = p.s365d; r[37] = p.t420d; r[38] = p.s420d; F(r, 39, p.s365dOff);
            return WriteMultipleRegistersAsync(PtsaStart, r);
        }

        /// <summary>LED currents of T365, S365, T420, S420.</summary>
        public Task<ushort[]> SP710GetPtsaCurrent() => ReadHoldingRegistersAsync(PtsaStart + PtsaCurrentOffset, 4);

        public async Task<bool> SetPtsaCurrent(string channel, ushort current)
        {
            int index = Array.IndexOf(new[] { "T365", "S365", "T420", "S420" }, channel);
            return index >= 0 && await WriteSingleRegisterAsync((ushort)(PtsaStart + PtsaCurrentOffset + index), current);
        }

        public async Task<string> PtsaAutoCurrent()
        {
            return await Command(PtsaAutoCurrentCode) ? "success!" : "failed!";
        }

        public Task<ushort[]> PtsaAutoReadPara() => ReadHoldingRegistersAsync(AutoCurrentRangeStart, 8);

        public Task<bool> PtsaAutoWritePara(ushort[] ranges) => WriteMultipleRegistersAsync(AutoCurrentRangeStart, ranges);

        public Task<ushort[]> PtsaReadAd() => ReadHoldingRegistersAsync(PtsaAdStart, 8);

        /// <summary>Status bits (1 color, 2 turbidity, 4 over, 8 under range) and the value as a float.</summary>
        public Task<ushort[]> PtsaReadValue() => ReadHoldingRegistersAsync(PtsaValueStart, 3);

        public async Task<string> PtsaAdvCal(ushort number)
        {
            return await Command(PtsaAdvCalCode, number) ? "success" : "failed";
        }

        public Task<ushort[]> PtsaReadAdvCalResult() => ReadHoldingRegistersAsync(AdvCalResultStart, AdvCalResultLength);

        public Task<ushort[]> PtsaCalZero() => CommandThenRead(PtsaCalZeroCode, CalZeroResultStart, 5);

        public async Task<bool> PtsaSetCalSolution(float solution)
        {
            var r = new ushort[2];
            F(r, 0, solution);
            return await WriteMultipleRegistersAsync(CalSolutionStart, r) && await Command(PtsaCalSolutionCode);
        }

        public Task<ushort[]> PtsaReadCalSolution() => ReadHoldingRegistersAsync(CalSolutionResultStart, 5);

        public async Task<SP710PtsaParameter2> SP710GetPtsaParameters2()
        {
            var r = await ReadHoldingRegistersAsync(Sp710Ptsa2Start, Sp710Ptsa2Length);
            if (r == null)
            {
                return null;
            }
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
            var r = new ushort[Sp710Ptsa2Length];
            for (int i = 0; i < 8; i++)
            {
                F(r, 2 * i, p.gainIndexV[i]);
                F(r, 16 + 2 * i, p.originScmp[i]);
            }
            return WriteMultipleRegistersAsync(Sp710Ptsa2Start, r);
        }

        // ----- PTSA, SP380 layout (hardware before v1.5) -----

        public async Task<SP380PtsaParametr> GetPtsaParametersAsync()
        {
            var r = await ReadHoldingRegistersAsync(Sp380PtsaStart, Sp380PtsaLength);
            if (r == null)
            {
                return null;
            }
            return new SP380PtsaParametr
            {
                F1 = F(r, 0), T1 = F(r, 2), T2 = F(r, 4), P1 = F(r, 6), P2 = F(r, 8),
                T365Di = r[10], S365Di = r[11], T420Di = r[12], S420Di = r[13], FcDi = r[14],
                Ct365 = r[15], Cs365 = r[16], Ct420 = r[17], Cs420 = r[18], Rsv = r[19],
            };
        }

        public async Task<string> SetPtsaParameterAsync(SP380PtsaParametr p)
        {
            var r = new ushort[Sp380PtsaLength];
            F(r, 0, p.F1); F(r, 2, p.T1); F(r, 4, p.T2); F(r, 6, p.P1); F(r, 8, p.P2);
            r[10] = p.T365Di; r[11] = p.S365Di; r[12] = p.T420Di; r[13] = p.S420Di; r[14] = p.FcDi;
            r[15] = p.Ct365; r[16] = p.Cs365; r[17] = p.Ct420; r[18] = p.Cs420; r[19] = p.Rsv;
            return await WriteMultipleRegistersAsync(Sp380PtsaStart, r) ? "success" : "failed";
        }

        public async Task<SP380PtsaParametr2> GetPtsaParametersAsync2()
        {
            var r = await ReadHoldingRegistersAsync(Sp380Ptsa2Start, Sp380Ptsa2Length);
            if (r == null)
            {
                return null;
            }
            var p = new SP380PtsaParametr2
            {
                cT365LimitMin = r[0], cT365LimitMax = r[1], cS365LimitMin = r[2], cS365LimitMax = r[3],
                cT420LimitMin = r[4], cT420LimitMax = r[5], cS420LimitMin = r[6], cS420LimitMax = r[7],
            };
            Array.Copy(r, 8, p.Rsv, 0, p.Rsv.Length);
            return p;
        }

        public async Task<string> SetPtsaParameterAsync2(SP380PtsaParametr2 p)
        {
            var r = new ushort[Sp380Ptsa2Length];
            new[] { p.cT365LimitMin, p.cT365LimitMax, p.cS365LimitMin, p.cS365LimitMax, p.cT420LimitMin, p.cT420LimitMax, p.cS420LimitMin, p.cS420LimitMax }.CopyTo(r, 0);
            p.Rsv.CopyTo(r, 8);
            return await WriteMultipleRegistersAsync(Sp380Ptsa2Start, r) ? "success" : "failed";
        }

        public async Task<SP380NameConfig> GetNameConfigPara()
        {
            var r = await ReadHoldingRegistersAsync(NameConfigStart, NameConfigLength);
            if (r == null)
            {
                return null;
            }
            return new SP380NameConfig
            {
                PtsaNameFlag = r[0], PtsaName = Chars(r, 1, 8), PtsaFactor = F(r, 9),
                FlcnNameFlag = r[11], FlcnName = Chars(r, 12, 8), FlcnFactor = F(r, 20),
            };
        }

        public Task<bool> SetNameConfigPara(SP380NameConfig p)
        {
            var r = new ushort[NameConfigLength];
            r[0] = p.PtsaNameFlag; Chars(r, 1, p.PtsaName); F(r, 9, p.PtsaFactor);
            r[11] = p.FlcnNameFlag; Chars(r, 12, p.FlcnName); F(r, 20, p.FlcnFactor);
            return WriteMultipleRegistersAsync(NameConfigStart, r);
        }

        // ----- fluorescein -----

        public async Task<SP380FluoresceinParameter> GetFluoresceinParametersAsync()
        {
            var r = await ReadHoldingRegistersAsync(Sp380FlcnStart, Sp380FlcnLength);
            if (r == null)
            {
                return null;
            }
            var p = new SP380FluoresceinParameter();
            for (int i = 0; i < 3; i++)
            {
                p.Current[i] = r[i];
                p.Slope[i] = F(r, 3 + 2 * i);
                p.Offset[i] = F(r, 9 + 2 * i);
                p.Di[i] = r[15 + i];
                p.AutoCurrentLimit[i].Min = r[18 + 2 * i];
                p.AutoCurrentLimit[i].Max = r[19 + 2 * i];
                p.ChangeLimit[i] = r[24 + i];
            }
            Array.Copy(r, 27, p.Rsv, 0, p.Rsv.Length);
            return p;
        }

        public Task<bool> SetFluoresceinParametersAsync(SP380FluoresceinParameter p)
        {
            var r = new ushort[Sp380FlcnLength];
            for (int i = 0; i < 3; i++)
            {
                r[i] = p.Current[i];
                F(r, 3 + 2 * i, p.Slope[i]);
                F(r, 9 + 2 * i, p.Offset[i]);
                r[15 + i] = p.Di[i];
                r[18 + 2 * i] = p.AutoCurrentLimit[i].Min;
                r[19 + 2 * i] = p.AutoCurrentLimit[i].Max;
                r[24 + i] = p.ChangeLimit[i];
            }
            p.Rsv.CopyTo(r, 27);
            return WriteMultipleRegistersAsync(Sp380FlcnStart, r);
        }

        public async Task<SP710FluoresceinParameter> Get710FluoresceinParameters()
        {
            var r = await ReadHoldingRegistersAsync(Sp710FlcnStart, Sp710FlcnLength);
            if (r == null)
            {
                return null;
            }
            var p = new SP710FluoresceinParameter
            {
                Name = Chars(r, 0, 8), Ratio = F(r, 8),
                LowAutoCurrentMin = r[31], LowAutoCurrentMax = r[32], MidAutoCurrentMin = r[33],
                MidAutoCurrentMax = r[34], HighAutoCurrentMin = r[35], HighAutoCurrentMax = r[36],
            };
            for (int i = 0; i < 3; i++)
            {
                p.Slope[i] = F(r, 10 + 2 * i);
                p.Offset[i] = F(r, 16 + 2 * i);
                p.ChangeLimit[i] = r[22 + i];
                p.cS470[i] = r[25 + i];
                p.s470Di[i] = r[28 + i];
            }
            Array.Copy(r, 37, p.Rsv, 0, p.Rsv.Length);
            return p;
        }

        public async Task<string> Set710FluoresceinParameter(SP710FluoresceinParameter p)
        {
            var r = new ushort[Sp710FlcnLength];
            Chars(r, 0, p.Name); F(r, 8, p.Ratio);
            for (int i = 0; i < 3; i++)
            {
                F(r, 10 + 2 * i, p.Slope[i]);
                F(r, 16 + 2 * i, p.Offset[i]);
                r[22 + i] = p.ChangeLimit[i];
                r[25 + i] = p.cS470[i];
                r[28 + i] = p.s470Di[i];
            }
            new[] { p.LowAutoCurrentMin, p.LowAutoCurrentMax, p.MidAutoCurrentMin, p.MidAutoCurrentMax, p.HighAutoCurrentMin, p.HighAutoCurrentMax }.CopyTo(r, 31);
            p.Rsv.CopyTo(r, 37);
            return await WriteMultipleRegistersAsync(Sp710FlcnStart, r) ? "success" : "failed";
        }

        /// <summary>Auto current of range 1 (low), 2 (mid) or 3 (high).</summary>
        public async Task<string> FluoresceinAutoCurrent(int range)
        {
            return await Command(FlcnAutoCurrentCode, (ushort)range) ? "Success!" : "failed!";
        }

        /// <summary>Dark and AD of range 1 (low), 2 (mid) or 3 (high).</summary>
        public Task<ushort[]> FluoresceinReadAd(int range) => ReadHoldingRegistersAsync((ushort)(FlcnAdStart + 2 * (range - 1)), 2);

        // ----- SP380P PTSA and polymer, SP710PP polymer -----

        public Task<SP380P_PPPara> SP380PGetPtsaPara() => GetPPPara(Sp380PPtsaStart);

        public Task<bool> SP380PSetPtsaPara(SP380P_PPPara p) => SetPPPara(Sp380PPtsaStart, p);

        public Task<SP380P_PPPara> SP380PGetPolymerPara() => GetPPPara(Sp380PPolymerStart);

        public Task<bool> SP380PSetPolymerPara(SP380P_PPPara p) => SetPPPara(Sp380PPolymerStart, p);

        public Task<ushort[]> SP380PPolymerReadAD() => ReadHoldingRegistersAsync(PolymerAdStart, 4);

        public Task<ushort[]> PolymerReadValue() => ReadHoldingRegistersAsync(PolymerValueStart, 3);

        private async Task<SP380P_PPPara> GetPPPara(ushort start)
        {
            var r = await ReadHoldingRegistersAsync(start, Sp380PParaLength);
            if (r == null)
            {
                return null;
            }
            var p = new SP380P_PPPara
            {
                f1 = F(r, 0), t1 = F(r, 2), t2 = F(r, 4),
                t365dDI = r[6], s365dDI = r[7], s410dDI = r[8], s470dDI = r[9],
                cT365 = r[10], cS365 = r[11], cS410 = r[12], cS470 = r[13],
                T365PGA = r[14], S365PGA = r[15], S410PGA = r[16], S470PGA = r[17], Solution = r[18],
                MinRange = F(r, 19), MaxRange = F(r, 21), ColorThreshold = F(r, 23), TurbThreshold = F(r, 25),
                Name = Chars(r, 27, 8), Factor = F(r, 35), CalibResult = r[37], S365SwitchGate = r[38],
                t365d = r[39], s365d = r[40], s410d = r[41], s470d = r[42],
            };
            p.sName = ModbusUtility.ConvertCharToString(p.Name);
            for (int i = 0; i < 8; i++)
            {
                p.originScmp[i] = F(r, 43 + 2 * i);
                p.gainIndexV[i] = F(r, 59 + 2 * i);
            }
            return p;
        }

        private Task<bool> SetPPPara(ushort start, SP380P_PPPara p)
        {
            var r = new ushort[Sp380PParaLength];
            F(r, 0, p.f1); F(r, 2, p.t1); F(r, 4, p.t2);
            new[] { p.t365dDI, p.s365dDI, p.s410dDI, p.s470dDI, p.cT365, p.cS365, p.cS410, p.cS470, p.T365PGA, p.S365PGA, p.S410PGA, p.S470PGA, p.Solution }.CopyTo(r, 6);
            F(r, 19, p.MinRange); F(r, 21, p.MaxRange); F(r, 23, p.ColorThreshold); F(r, 25, p.TurbThreshold);
            Chars(r, 27, p.Name); F(r, 35, p.Factor); r[37] = p.CalibResult; r[38] = p.S365SwitchGate;
            r[39] = p.t365d; r[40] = p.s365d; r[41] = p.s410d; r[42] = p.s470d;
            for (int i = 0; i < 8; i++)
            {
                F(r, 43 + 2 * i, p.originScmp[i]);
                F(r, 59 + 2 * i, p.gainIndexV[i]);
            }
            return WriteMultipleRegistersAsync(start, r);
        }

        public async Task<SP710PPPolymerParameter> SP710PPGetPolymerPara()
        {
            var r = await ReadHoldingRegistersAsync(Sp710PPPolymerStart, Sp710PPPolymerLength);
            if (r == null)
            {
                return null;
            }
            var p = new SP710PPPolymerParameter
            {
                Name = Chars(r, 0, 8), Ratio = F(r, 8), Slope = F(r, 10), Offset = F(r, 12), Min = F(r, 14), Max = F(r, 16),
                Cs470 = r[18], PGAIndex = r[19], Cals470DI = r[20], Cals470d = r[21],
            };
            Array.Copy(r, 22, p.Rsv, 0, p.Rsv.Length);
            return p;
        }

        public Task<bool> SP710PPSetPolymerPara(SP710PPPolymerParameter p)
        {
            var r = new ushort[Sp710PPPolymerLength];
            Chars(r, 0, p.Name); F(r, 8, p.Ratio); F(r, 10, p.Slope); F(r, 12, p.Offset); F(r, 14, p.Min); F(r, 16, p.Max);
            r[18] = p.Cs470; r[19] = p.PGAIndex; r[20] = p.Cals470DI; r[21] = p.Cals470d;
            p.Rsv.CopyTo(r, 22);
            return WriteMultipleRegistersAsync(Sp710PPPolymerStart, r);
        }
    }
}
