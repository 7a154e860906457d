/*
 * Reads and writes the SP380-family instrument's holding-register blocks over Modbus RTU,
 * converting each block to and from a model object. Every getter reads one fixed-length block and
 * returns null when the read yields nothing. Every setter builds a zero-filled array of the
 * block's length, fills each field at its offset and sends it in one multi-register write, so a
 * getter and its setter must keep identical offsets. Floats take two registers, which is why
 * offsets step by two over a float. Layouts overlap: the SP380 PTSA block ends on the SP700
 * block's first 14 registers, and the SP380P PTSA and polymer blocks share one 75-register layout
 * at two bases. GetSystemParametersAsync also stores the MAC in the inherited macAddress field.
 */
using System;
using System.Threading.Tasks;
using Modbus.Utility;
using torsaTix.Model;

namespace torsaTix.Modbus
{
    /// <summary>
    /// Master of the SP380 family (SP380, SP380P, SP710PP): system block, work status, PTSA, polymer and fluorescein modules.
    /// </summary>
    public class SP380ModbusRtuMaster : SP700ModbusRtuMaster
    {
        public const ushort VersionFlagsRegister = 105;     // bit 0: SP400 series new version
        public const ushort SystemStart = IdentityBlock.Start; // the identity block (product number, mode, serial, versions, name), 6 status words, rsv, MAC
        /// <summary>
        /// 42 registers cover the identity block, the six status words, seven reserved words at
        /// 32..38 and three MAC registers at 39..41 of the read array.
        /// </summary>
        public const ushort SystemLength = 42;
        public const ushort SerialOffset = IdentityBlock.Serial;
        public const ushort HardVersionOffset = IdentityBlock.HardVersion;
        public const ushort DeviceNameOffset = IdentityBlock.DeviceName;
        /// <summary>
        /// The status words follow the identity block directly, so the six words read at
        /// StatusOffset through StatusOffset + 5 move with IdentityBlock.Length.
        /// </summary>
        public const ushort StatusOffset = IdentityBlock.Length;
        public const ushort PtsaStart = 0x0600;             // SP700 layout PTSA block, clear of the SP700 master's registers
        /// <summary>
        /// 43 registers hold three floats at 0..5, eight LED words at 6..13, the solution word at
        /// 14, four floats at 15..22, an 8-register name at 23..30, the ratio float, two words,
        /// four words, a float at 39..40 and two reserved words at 41..42.
        /// </summary>
        public const ushort PtsaLength = 43;
        public const ushort PtsaCurrentOffset = 10;         // cT365, cS365, cT420, cS420
        /// <summary>
        /// Offset 6 of this block is PtsaStart, so SP380 F1 (offset 6) is SP700 f1 (offset 0),
        /// T365Di (12) is t365Di (6), and Ct365 (16) is cT365 at PtsaStart + PtsaCurrentOffset.
        /// With length 20 the block ends at PtsaStart + 13.
        /// </summary>
        public const ushort Sp380PtsaStart = PtsaStart - 6;   // P1, P2, FcDi, Rsv, then f1 ... currents on the SP700 layout's registers
        public const ushort Sp380PtsaLength = 20;
        public const ushort Sp380Ptsa2Start = 420;
        /// <summary>
        /// 28 registers hold eight current-limit words as a min/max pair per channel, then reserved
        /// words from offset 8.
        /// </summary>
        public const ushort Sp380Ptsa2Length = 28;
        public const ushort NameConfigStart = 450;
        /// <summary>
        /// 22 registers hold the PTSA flag, an 8-register name and a factor float at 0..10, then
        /// the same three fields for fluorescein at 11..21.
        /// </summary>
        public const ushort NameConfigLength = 22;
        public const ushort Sp380FlcnStart = SP710FluoresceinBlock + 5;  // Rsv on the SP710 layout's name tail and ratio, then its slope ... limits
        /// <summary>
        /// 32 registers hold reserved words from offset 0, three slopes (5..10), three offsets
        /// (11..16), three each of change limits, currents and Di words (17..25), and three min/max
        /// auto-current pairs (26..31).
        /// </summary>
        public const ushort Sp380FlcnLength = 32;
        public const ushort Sp380PPtsaStart = 600;
        public const ushort Sp380PPolymerStart = 700;
        /// <summary>
        /// One 75-register layout serves both SP380P blocks, at 600 for PTSA and at 700 for
        /// polymer, decoded by the shared GetPPPara and SetPPPara.
        /// </summary>
        public const ushort Sp380PParaLength = 75;
        public const ushort Sp710PPPolymerStart = 800;
        /// <summary>
        /// 26 registers hold an 8-register name, five floats at 8..17, four words at 18..21 and
        /// reserved words from 22.
        /// </summary>
        public const ushort Sp710PPPolymerLength = 26;
        public const ushort PtsaValueStart = ResultBlock;    // the inherited PtsaReadValue reads the measure command's outcome here
        /// <summary>
        /// PolymerReadAD takes four registers here, 990..993, which ends where PolymerValueStart
        /// begins.
        /// </summary>
        public const ushort PolymerAdStart = 990;
        public const ushort PolymerValueStart = 994;        // status, value (float)

        public SP380ModbusRtuMaster(byte slaveAddress, ModbusStreamAdapter streamAdapter) : base(slaveAddress, streamAdapter)
        {
        }

        // ----- system -----

        public new Task<bool> SysSetDeviceName(string name) => WriteMultipleRegistersAsync((ushort)(SystemStart + DeviceNameOffset), Text(name, 8));

        /// <summary>
        /// Each write goes to SystemStart plus the field's offset: the same registers that
        /// GetSystemParametersAsync decodes at that offset of its read.
        /// </summary>
        public new Task<bool> SysSetSerial(string serial) => WriteMultipleRegistersAsync((ushort)(SystemStart + SerialOffset), Text(serial, 8));

        public new Task<bool> SysSetHardversion(string version) => WriteMultipleRegistersAsync((ushort)(SystemStart + HardVersionOffset), Text(version, 4));

        public new async Task<SysParameter> GetSystemParametersAsync()
        {
            // One read covers the whole system block, and the offsets below index into r, which
            // starts at SystemStart.
            var r = await ReadHoldingRegistersAsync(SystemStart, SystemLength);
            if (r == null)
            {
                // A failed Modbus exchange gives the caller null rather than a partly filled
                // object. The other getters below follow the same rule.
                return null;
            }
            var p = new SysParameter
            {
                ProductNumber = r[IdentityBlock.Product],
                RunStatus = r[StatusOffset], CommStatus = r[StatusOffset + 1], CalibStatus = r[StatusOffset + 2], ConfigStatus = r[StatusOffset + 3],
                IsChemtreat = r[StatusOffset + 4], IsBrarelia = r[StatusOffset + 5],
                Serial = Chars(r, SerialOffset, 8), HardVersion = Chars(r, HardVersionOffset, 4), SoftVersion = Chars(r, IdentityBlock.FwVersion, 4),
                DeviceName = Chars(r, DeviceNameOffset, 8),
            };
            // Copies the seven reserved words at 32..38, so p.Rsv must hold at least seven entries
            // or Array.Copy throws.
            Array.Copy(r, 32, p.Rsv, 0, 7);
            // As a side effect, the three MAC registers become the inherited macAddress field as
            // an uppercase hex string without separators, so this method refreshes it.
            macAddress = Convert.ToHexString(ModbusUtility.GetAsciiBytes(r, 39, 3));
            return p;
        }

        /// <summary>Version flags of the instrument as bits; null when they cannot be read.</summary>
        public async Task<bool[]> IsSP400SeriesNewVersion()
        {
            var r = await ReadHoldingRegistersAsync(VersionFlagsRegister, 1);
            // Returns a one-element array: a register value of 3 gives {true}, and 2 gives
            // {false}.
            return r == null ? null : new[] { (r[0] & 1) != 0 };
        }

        // ----- PTSA, SP700 layout -----

        public new async Task<SP700PtsaParameter> GetPtsaParameters()
        {
            var r = await ReadHoldingRegistersAsync(PtsaStart, PtsaLength);
            if (r == null)
            {
                return null;
            }
            // These offsets mirror SetPtsaParameter exactly; a field moved in one must move in the
            // other.
            return new SP700PtsaParameter
            {
                f1 = F(r, 0), t1 = F(r, 2), t2 = F(r, 4),
                t365Di = r[6], s365Di = r[7], t420Di = r[8], s420Di = r[9],
                cT365 = r[10], cS365 = r[11], cT420 = r[12], cS420 = r[13], Solution = r[14],
                MinRange = F(r, 15), MaxRange = F(r, 17), ColorThreshold = F(r, 19), TurbThreshold = F(r, 21),
                Name = Chars(r, 23, 8), Ratio = F(r, 31), CalResult = r[33], S365SwitchGate = r[34],
                t365d = r[35], s365d = r[36], t420d = r[37], s420d = r[38], s365dOff = F(r, 39), Rsv = new[] { r[41], r[42] },
            };
        }

        public new Task<bool> SetPtsaParameter(SP700PtsaParameter p)
        {
            // Every one of the 43 slots is assigned below, so the write replaces the whole block
            // rather than merging with the instrument's values.
            var r = new ushort[PtsaLength];
            F(r, 0, p.f1); F(r, 2, p.t1); F(r, 4, p.t2);
            r[6] = p.t365Di; r[7] = p.s365Di; r[8] = p.t420Di; r[9] = p.s420Di;
            r[10] = p.cT365; r[11] = p.cS365; r[12] = p.cT420; r[13] = p.cS420; r[14] = p.Solution;
            F(r, 15, p.MinRange); F(r, 17, p.MaxRange); F(r, 19, p.ColorThreshold); F(r, 21, p.TurbThreshold);
            Chars(r, 23, p.Name); F(r, 31, p.Ratio); r[33] = p.CalResult; r[34] = p.S365SwitchGate;
            // p.Rsv needs at least two entries here.
            r[35] = p.t365d; r[36] = p.s365d; r[37] = p.t420d; r[38] = p.s420d; F(r, 39, p.s365dOff); r[41] = p.Rsv[0]; r[42] = p.Rsv[1];
            return WriteMultipleRegistersAsync(PtsaStart, r);
        }

        /// <summary>LED currents of T365, S365, T420, S420.</summary>
        public new Task<ushort[]> SP710GetPtsaCurrent() => ReadHoldingRegistersAsync(PtsaStart + PtsaCurrentOffset, 4);

        public new async Task<bool> SetPtsaCurrent(string channel, ushort current)
        {
            // The channel's position in the inherited PtsaChannels picks the register: index 2
            // writes PtsaStart + 10 + 2. An unknown name gives -1, and && skips the write and
            // returns false.
            int index = Array.IndexOf(PtsaChannels, channel);
            return index >= 0 && await WriteSingleRegisterAsync((ushort)(PtsaStart + PtsaCurrentOffset + index), current);
        }

        public new async Task<string> PtsaAutoCurrent()
        {
            // This text is lowercase "success!", while FluoresceinAutoCurrent answers "Success!";
            // any exact comparison must allow for both.
            return await CommandAsync(CmdPtsaAutoCurrent) ? "success!" : "failed!";
        }

        // ----- PTSA, SP380 layout (hardware before v1.5; the SP700 layout extends it: the fields they share share registers) -----

        public async Task<SP380PtsaParametr> GetPtsaParametersAsync()
        {
            // Offsets 6..19 of this read are the first 14 SP700 registers, so values written here
            // show up in GetPtsaParameters and the other way round.
            var r = await ReadHoldingRegistersAsync(Sp380PtsaStart, Sp380PtsaLength);
            if (r == null)
            {
                return null;
            }
            return new SP380PtsaParametr
            {
                P1 = F(r, 0), P2 = F(r, 2), FcDi = r[4], Rsv = r[5], F1 = F(r, 6), T1 = F(r, 8), T2 = F(r, 10),
                T365Di = r[12], S365Di = r[13], T420Di = r[14], S420Di = r[15],
                Ct365 = r[16], Cs365 = r[17], Ct420 = r[18], Cs420 = r[19],
            };
        }

        public async Task<string> SetPtsaParameterAsync(SP380PtsaParametr p)
        {
            var r = new ushort[Sp380PtsaLength];
            F(r, 0, p.P1); F(r, 2, p.P2); r[4] = p.FcDi; r[5] = p.Rsv; F(r, 6, p.F1); F(r, 8, p.T1); F(r, 10, p.T2);
            r[12] = p.T365Di; r[13] = p.S365Di; r[14] = p.T420Di; r[15] = p.S420Di;
            r[16] = p.Ct365; r[17] = p.Cs365; r[18] = p.Ct420; r[19] = p.Cs420;
            // The answer is "success" or "failed", without the exclamation marks of the command
            // methods.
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
            // Reserved words from offset 8 fill p.Rsv, whose length must not exceed 20, the words
            // left in the 28-register block.
            Array.Copy(r, 8, p.Rsv, 0, p.Rsv.Length);
            return p;
        }

        public async Task<string> SetPtsaParameterAsync2(SP380PtsaParametr2 p)
        {
            var r = new ushort[Sp380Ptsa2Length];
            // The eight limits go in min/max order per channel (T365, S365, T420, S420), matching
            // the getter's offsets 0..7.
            new[] { p.cT365LimitMin, p.cT365LimitMax, p.cS365LimitMin, p.cS365LimitMax, p.cT420LimitMin, p.cT420LimitMax, p.cS420LimitMin, p.cS420LimitMax }.CopyTo(r, 0);
            // The same 20-word limit applies to p.Rsv here, or CopyTo throws.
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
            // Each name goes through Chars over 8 registers, and the factors are floats at offsets
            // 9 and 20.
            r[0] = p.PtsaNameFlag; Chars(r, 1, p.PtsaName); F(r, 9, p.PtsaFactor);
            r[11] = p.FlcnNameFlag; Chars(r, 12, p.FlcnName); F(r, 20, p.FlcnFactor);
            return WriteMultipleRegistersAsync(NameConfigStart, r);
        }

        // ----- fluorescein, SP380 layout (the SP710 layout of v1.5 extends it, as for PTSA) -----

        public async Task<SP380FluoresceinParameter> GetFluoresceinParametersAsync()
        {
            var r = await ReadHoldingRegistersAsync(Sp380FlcnStart, Sp380FlcnLength);
            if (r == null)
            {
                return null;
            }
            var p = new SP380FluoresceinParameter();
            // Each i covers one range. For i = 1 the code reads the slope at 7, the offset at 13,
            // the change limit at 18, the current at 21, Di at 24 and the limits at 28 and 29.
            for (int i = 0; i < 3; i++)
            {
                p.Slope[i] = F(r, 5 + 2 * i);
                p.Offset[i] = F(r, 11 + 2 * i);
                p.ChangeLimit[i] = r[17 + i];
                p.Current[i] = r[20 + i];
                p.Di[i] = r[23 + i];
                p.AutoCurrentLimit[i].Min = r[26 + 2 * i];
                p.AutoCurrentLimit[i].Max = r[27 + 2 * i];
            }
            // The reserved words start the block at offset 0, ahead of the first slope at 5.
            Array.Copy(r, 0, p.Rsv, 0, p.Rsv.Length);
            return p;
        }

        public Task<bool> SetFluoresceinParametersAsync(SP380FluoresceinParameter p)
        {
            var r = new ushort[Sp380FlcnLength];
            for (int i = 0; i < 3; i++)
            {
                F(r, 5 + 2 * i, p.Slope[i]);
                F(r, 11 + 2 * i, p.Offset[i]);
                r[17 + i] = p.ChangeLimit[i];
                r[20 + i] = p.Current[i];
                r[23 + i] = p.Di[i];
                r[26 + 2 * i] = p.AutoCurrentLimit[i].Min;
                r[27 + 2 * i] = p.AutoCurrentLimit[i].Max;
            }
            p.Rsv.CopyTo(r, 0);
            return WriteMultipleRegistersAsync(Sp380FlcnStart, r);
        }

        /// <summary>Auto current of range 1 (low), 2 (mid) or 3 (high).</summary>
        public new async Task<string> FluoresceinAutoCurrent(int range)
        {
            // range is sent as the command's argument word. The unchecked cast keeps only its low
            // 16 bits, so a negative range arrives as a large value.
            return await CommandAsync(CmdFluoresceinAutoCurrent, (ushort)range) ? "Success!" : "failed!";
        }

        // ----- SP380P PTSA and polymer, SP710PP polymer -----

        public Task<SP380P_PPPara> SP380PGetPtsaPara() => GetPPPara(Sp380PPtsaStart);

        public Task<bool> SP380PSetPtsaPara(SP380P_PPPara p) => SetPPPara(Sp380PPtsaStart, p);

        /// <summary>
        /// Same layout as SP380PGetPtsaPara, based 100 registers higher.
        /// </summary>
        public Task<SP380P_PPPara> SP380PGetPolymerPara() => GetPPPara(Sp380PPolymerStart);

        public Task<bool> SP380PSetPolymerPara(SP380P_PPPara p) => SetPPPara(Sp380PPolymerStart, p);

        /// <summary>
        /// Returns the four raw AD words undecoded, or null when the read fails.
        /// </summary>
        public Task<ushort[]> SP380PPolymerReadAD() => ReadHoldingRegistersAsync(PolymerAdStart, 4);

        /// <summary>
        /// Returns three raw registers, the status word and then the value float over two
        /// registers, for the caller to decode.
        /// </summary>
        public Task<ushort[]> PolymerReadValue() => ReadHoldingRegistersAsync(PolymerValueStart, 3);

        private async Task<SP380P_PPPara> GetPPPara(ushort start)
        {
            // One read of the full 75-register layout at start: 600 for PTSA or 700 for polymer.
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
            // sName is derived from Name only here. SetPPPara writes Name, so changes made only to
            // sName are not sent.
            p.sName = ModbusUtility.ConvertCharToString(p.Name);
            // Eight originScmp floats occupy 43..58 and eight gainIndexV floats occupy 59..74,
            // ending the block; for i = 7 the code reads 57 and 73.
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
            // These thirteen words fill registers 6..18, and the array's order is the register
            // order the getter reads.
            new[] { p.t365dDI, p.s365dDI, p.s410dDI, p.s470dDI, p.cT365, p.cS365, p.cS410, p.cS470, p.T365PGA, p.S365PGA, p.S410PGA, p.S470PGA, p.Solution }.CopyTo(r, 6);
            F(r, 19, p.MinRange); F(r, 21, p.MaxRange); F(r, 23, p.ColorThreshold); F(r, 25, p.TurbThreshold);
            Chars(r, 27, p.Name); F(r, 35, p.Factor); r[37] = p.CalibResult; r[38] = p.S365SwitchGate;
            r[39] = p.t365d; r[40] = p.s365d; r[41] = p.s410d; r[42] = p.s470d;
            for (int i = 0; i < 8; i++)
            {
                F(r, 43 + 2 * i, p.originScmp[i]);
                F(r, 59 + 2 * i, p.gainIndexV[i]);
            }
            // All 75 registers are assigned, so this write replaces the whole block at start.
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
            // Reserved words start at 22, so p.Rsv can hold at most 4, the rest of the 26-register
            // block.
            Array.Copy(r, 22, p.Rsv, 0, p.Rsv.Length);
            return p;
        }

        public Task<bool> SP710PPSetPolymerPara(SP710PPPolymerParameter p)
        {
            var r = new ushort[Sp710PPPolymerLength];
            Chars(r, 0, p.Name); F(r, 8, p.Ratio); F(r, 10, p.Slope); F(r, 12, p.Offset); F(r, 14, p.Min); F(r, 16, p.Max);
            r[18] = p.Cs470; r[19] = p.PGAIndex; r[20] = p.Cals470DI; r[21] = p.Cals470d;
            // The same 4-entry limit on p.Rsv holds here, or CopyTo throws.
            p.Rsv.CopyTo(r, 22);
            return WriteMultipleRegistersAsync(Sp710PPPolymerStart, r);
        }
    }
}
