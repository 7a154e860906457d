/*
 * Runs the SP910 tab's jobs against the instrument through _sfcMaster: each job awaits one or more
 * master calls, copies what comes back into the tab's properties and adds one line per outcome to
 * Message, through Report, ShowStatus or ShowAd. Several writes end by reading back: SetPNNumber,
 * ChangeTurbType and SetFactoryDefault call GetSystemParameters, and PtsaAutoCurrent rereads the
 * PTSA parameters. The advanced calibration is a sequence: PtsaAdvCal and PtsaReadAdvCalResult run
 * once per point, storing four words per point in PtsaAdvCalData and advancing PtsaAdvCalNum.
 * PtsaAdvCalCaculate then solves and enables the write, and PtsaAdvCalWrite sends the result and
 * resets the count. ExcelSP910ParaSave separately writes a CsvSP910Para record into a new Excel
 * workbook.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using Microsoft.Office.Interop.Excel;
using Modbus.Utility;
using ReactiveUI;
using torsaTix.Modbus;
using torsaTix.Model;

namespace torsaTix.PC.ViewModels
{
    /// <summary>System, desk menu and PTSA jobs of the SP910 tab, and its Excel parameter file.</summary>
    partial class SP910FactoryViewModel
    {
        /// <summary>
        /// Ids of the colorimetry default methods that SetVersionPara marks Disable for the China
        /// version. Every other method, and every method in the foreign version, is marked Enable.
        /// </summary>
        private static readonly ushort[] ForeignMethodIds = { 53, 54, 55, 56, 57, 61, 69, 70, 74, 75 };

        public ReactiveCommand SysSetChemtreatFlagCommand { get; set; }
        public ReactiveCommand SysSetSP910HAOSHICommand { get; set; }
        /// <summary>
        /// This is a public field rather than a property, so assigning it in GetSystemParameters
        /// raises no change notice. It holds the IsChemtreat value read from the instrument.
        /// </summary>
        public ushort SysIsBrarelia;
        private SP910ModbusRtuMaster ModbusRtuSfcMaster => _sfcMaster;

        public async Task GetSystemParameters()
        {
            var sys = await _sfcMaster.GetSystemParametersAsync();
            // On no reply, only the failure line is added and every system property keeps its
            // previous value.
            if (sys == null)
            {
                Message += Environment.NewLine + "Read system parameter failed!";
                return;
            }
            Message += Environment.NewLine + "Read system parameter success!";
            SysProductNumber = sys.ProductNumber;
            // The device strings arrive as char arrays padded with NULs. TrimEnd removes only
            // trailing ones, so SP910 followed by three NULs becomes SP910, while a NUL in the
            // middle stays.
            SysDeviceName = new string(sys.DeviceName).TrimEnd('\0');
            SysSerial = new string(sys.Serial).TrimEnd('\0');
            SysHardVersion = new string(sys.HardVersion).TrimEnd('\0');
            SysSoftVersion = new string(sys.SoftVersion).TrimEnd('\0');
            SysIsBrarelia = sys.IsChemtreat;
            // Copies the reserved words into SysRsv from index 0. SysRsv must be at least as long
            // as sys.Rsv, or CopyTo throws.
            sys.Rsv.CopyTo(SysRsv, 0);
            // Shows the word as four upper-case hex digits, so 261 becomes 0105.
            SysParaVersion = SysRsv[2].ToString("X4");
            // The byte cast keeps the low eight bits of the word. Any value other than
            // TurbType_EPA_ISO is treated as the old type, and IsNewTurb and IsOldTurb are always
            // set opposite to each other.
            TurbType = (byte)SysRsv[4];
            sTurbType = TurbType == TurbType_EPA_ISO ? "EPA/ISO" : "Old";
            IsNewTurb = TurbType == TurbType_EPA_ISO ? Visibility.Visible : Visibility.Hidden;
            IsOldTurb = TurbType == TurbType_EPA_ISO ? Visibility.Hidden : Visibility.Visible;
            // These are read after the system block, so they are refreshed only when the system
            // read succeeded.
            SysScreenOffTime = await _sfcMaster.GetScreenOffTimeAsync();
            SysPowerOffTime = await _sfcMaster.GetPowerOffTimeAsync();
        }

        public async Task SetSystemDeviceName() => Report("Set device name", await _sfcMaster.SysSetDeviceName(SysDeviceName));

        public async Task SetSystemSerial() => Report("Set serial", await _sfcMaster.SysSetSerial(SysSerial));

        public async Task SetSystemHardversion() => Report("Set hardversion", await _sfcMaster.SysSetHardversion(SysHardVersion));

        public async Task SetSysScreenOffTime() => Message += Environment.NewLine + "Set screen off time " + await _sfcMaster.SetScreenOffTimeAsync(SysScreenOffTime) + "!";

        public async Task SetSysPowerOffTime() => Message += Environment.NewLine + "Set power off time " + await _sfcMaster.SetPowerOffTimeAsync(SysPowerOffTime) + "!";

        /// <summary>
        /// Only the exact string true sets the flag; True, false, null or any other string clears
        /// it.
        /// </summary>
        public async Task SetSysChemtreatFlag(string isChemtreat) =>
            Report(isChemtreat == "true" ? "Set Chemtreat flag" : "Clear Chemtreat flag", await _sfcMaster.SysSetCtFlag(isChemtreat == "true"));

        /// <summary>
        /// SetDevicePN sends whatever is in SysProductNumber, while the fixed variants below send
        /// the ProductId value cast to uint.
        /// </summary>
        public Task SetDevicePN() => SetPNNumber(SysProductNumber);

        public Task SetDevice910() => SetPNNumber((uint)ProductId.SP910);

        public Task SetDevice910CT() => SetPNNumber((uint)ProductId.SP910CT);

        public Task SetDevice910HAOSHI() => SetPNNumber((uint)ProductId.SP910HAOSHI);

        public Task SetDevice910CREST() => SetPNNumber((uint)ProductId.SP910CREST);

        public Task SetDevice910US() => SetPNNumber((uint)ProductId.SP910US);

        private async Task SetPNNumber(uint pn)
        {
            // The system parameters are read back whether or not the write succeeded, so the tab
            // shows the number the instrument holds.
            Report("Set device Product Number " + pn, await _sfcMaster.SysSetProductNumber(pn));
            await GetSystemParameters();
        }

        public async Task SetFactoryDefault()
        {
            string result = await _sfcMaster.ParamLoadFactoryDefault();
            Message += Environment.NewLine + "Factory Default " + result + "!";
            // The reread runs only for the exact, case-sensitive result success.
            if (result == "success")
            {
                await GetWorkStatus();
                await GetSystemParameters();
            }
        }

        /// <summary>The China version disables the foreign-only colorimetry methods; the foreign version enables them.</summary>
        public Task<bool> SetChinaPara() => SetVersionPara(true);

        public Task<bool> SetForeignPara() => SetVersionPara(false);

        private async Task<bool> SetVersionPara(bool china)
        {
            // The default method list is read from the instrument only when it is empty. If that
            // read fails, nothing is written and false is returned.
            if (ColorimetryDefaultMethodList.Count <= 0 && !await GetColorDefaultMethod())
            {
                return false;
            }
            foreach (var method in ColorimetryDefaultMethodList)
            {
                // Every method in the list is reassigned. With china set, an id found in
                // ForeignMethodIds becomes Disable and any other id becomes Enable; with china
                // clear, all become Enable. So id 61 is Disable in the China version and Enable in
                // the foreign one, while id 60 is Enable in both.
                method.sDisable = china && ForeignMethodIds.Contains(method.Id) ? "Disable" : "Enable";
            }
            bool result = await SetColorDefaultMethod();
            Report(china ? "Set China version" : "Set foreign version", result);
            return result;
        }

        public async Task<bool> ChangeTurbType()
        {
            // Toggles the type: EPA/ISO becomes old, and any other current value, not only the old
            // one, becomes EPA/ISO.
            var type = TurbType == TurbType_EPA_ISO ? TurbType_OLD : TurbType_EPA_ISO;
            bool result = await _sfcMaster.SysSP910SetTurbType(type);
            Report("Change turbidity type", result);
            // Rereads even when the write failed, which refreshes TurbType for the next toggle.
            await GetSystemParameters();
            return result;
        }

        public async Task GetDeskMenu()
        {
            var names = await _sfcMaster.GetDeskMenu();
            Report("Read desk menu", names != null);
            // The reply must hold at least eight names. Indexes 0 to 7 go to the menus in the same
            // order that SetDeskMenu sends them back.
            if (names != null)
            {
                (DeskMenuPtsaName, DeskMenuFlcnName, DeskMenuColorName, DeskMenuTurbName) = (names[0], names[1], names[2], names[3]);
                (DeskMenuPowerName, DeskMenuAbsbName, DeskMenuCalName, DeskMenuSysName) = (names[4], names[5], names[6], names[7]);
            }
        }

        public async Task SetDeskMenu() => Report("Write desk menu", await _sfcMaster.SetDeskMenu(new[] { DeskMenuPtsaName, DeskMenuFlcnName,
            DeskMenuColorName, DeskMenuTurbName, DeskMenuPowerName, DeskMenuAbsbName, DeskMenuCalName, DeskMenuSysName }));

        public async Task<bool> GetPtsaParameters()
        {
            var p = await _sfcMaster.GetPtsaParameters();
            Report("Read PTSA parameter", p != null);
            // On no reply, the PTSA properties keep their previous values.
            if (p == null)
            {
                return false;
            }
            (PtsaProductName, PtsaProductFactor, PtsaSlope, PtsaT1, PtsaT2) = (p.SProductName, p.ProductFactor, p.Slope, p.T1, p.T2);
            (PtsaMinValue, PtsaMaxValue, PtsaColorLimit, PtsaTurbLimit) = (p.MinRange, p.MaxRange, p.ColorLimit, p.TurbLimit);
            (PtsaT365Di, PtsaS365Di, PtsaT420Di, PtsaS420Di) = (p.T365Di, p.S365Di, p.T420Di, p.S420Di);
            (PtsaLedt365Num, PtsaLeds365Num, PtsaLedt420Num, PtsaLeds420Num) = (p.T365LedNum, p.S365LedNum, p.T420LedNum, p.S420LedNum);
            (PtsaLedt365PdNum, PtsaLeds365PdNum, PtsaLedt420PdNum, PtsaLeds420PdNum) = (p.T365LedPdNum, p.S365LedPdNum, p.T420LedPdNum, p.S420LedPdNum);
            (PtsacT365, PtsacS365, PtsacT420, PtsacS420) = (p.T365LedCurrent, p.S365LedCurrent, p.T420LedCurrent, p.S420LedCurrent);
            (PtsaT365AutoCurrentMin, PtsaT365AutoCurrentMax, PtsaS365AutoCurrentMin, PtsaS365AutoCurrentMax) =
                (p.T365AutoCurrentMin, p.T365AutoCurrentMax, p.S365AutoCurrentMin, p.S365AutoCurrentMax);
            (PtsaT420AutoCurrentMin, PtsaT420AutoCurrentMax, PtsaS420AutoCurrentMin, PtsaS420AutoCurrentMax) =
                (p.T420AutoCurrentMin, p.T420AutoCurrentMax, p.S420AutoCurrentMin, p.S420AutoCurrentMax);
            return true;
        }

        public async Task<bool> SetPtsaParameters()
        {
            // Builds the parameter block from the current properties, field for field the reverse
            // of GetPtsaParameters. A read followed by this write therefore sends back what was
            // read, plus any edits.
            bool result = await _sfcMaster.SetPtsaParameters(new SP910PtsaParameter
            {
                SProductName = PtsaProductName, ProductFactor = PtsaProductFactor, Slope = PtsaSlope, T1 = PtsaT1, T2 = PtsaT2,
                MinRange = PtsaMinValue, MaxRange = PtsaMaxValue, ColorLimit = PtsaColorLimit, TurbLimit = PtsaTurbLimit,
                T365Di = PtsaT365Di, S365Di = PtsaS365Di, T420Di = PtsaT420Di, S420Di = PtsaS420Di,
                T365LedNum = PtsaLedt365Num, S365LedNum = PtsaLeds365Num, T420LedNum = PtsaLedt420Num, S420LedNum = PtsaLeds420Num,
                T365LedPdNum = PtsaLedt365PdNum, S365LedPdNum = PtsaLeds365PdNum, T420LedPdNum = PtsaLedt420PdNum, S420LedPdNum = PtsaLeds420PdNum,
                T365LedCurrent = PtsacT365, S365LedCurrent = PtsacS365, T420LedCurrent = PtsacT420, S420LedCurrent = PtsacS420,
                T365AutoCurrentMin = PtsaT365AutoCurrentMin, T365AutoCurrentMax = PtsaT365AutoCurrentMax,
                S365AutoCurrentMin = PtsaS365AutoCurrentMin, S365AutoCurrentMax = PtsaS365AutoCurrentMax,
                T420AutoCurrentMin = PtsaT420AutoCurrentMin, T420AutoCurrentMax = PtsaT420AutoCurrentMax,
                S420AutoCurrentMin = PtsaS420AutoCurrentMin, S420AutoCurrentMax = PtsaS420AutoCurrentMax,
            });
            Report("Write PTSA parameter", result);
            return result;
        }

        public async Task PtsaAutoCurrent()
        {
            var result = await _sfcMaster.PtsaAutoCurrent();
            Message += Environment.NewLine + "PTSA auto current " + result;
            // Unlike SetFactoryDefault, the reread here needs the exact text Success!, with a
            // capital S and the exclamation mark.
            if (result == "Success!")
            {
                await GetPtsaParameters();
            }
        }

        /// <summary>
        /// The reply is read as dark and AD pairs in channel order: T365 from r[0] and r[1], S365
        /// from r[2] and r[3], and so on.
        /// </summary>
        public async Task PtsaReadAD() => ShowAd("Read PTSA AD", await _sfcMaster.PtsaReadAd(), "T365", "S365", "T420", "S420");

        public async Task PtsaReadS365Data() => ShowAd("Read PTSA S365 data", await _sfcMaster.PtsaReadS365Data(), "S365");

        public async Task PtsaReadValue()
        {
            var r = await _sfcMaster.PtsaReadValue();
            // r[0] is a status, and r[1] and r[2] form a float. NModbus GetSingle takes the high
            // word first, so r[2] is the high half. The value is shown whatever the status.
            Message += Environment.NewLine + (r == null ? "Read PTSA value failed!" :
                "PTSA value: " + ModbusUtility.GetSingle(r[2], r[1]) + " ppm, status " + r[0]);
        }

        public async Task PtsaReadCalZeroValue() => ShowStatus("PTSA calibrate zero", await _sfcMaster.PtsaCalZero());

        public async Task PtsaSetCalSolution() => Report("Set PTSA calibrate solution", await _sfcMaster.PtsaSetCalSolution(PtsaCalSolution));

        public async Task PtsaReadCalSolution() => ShowStatus("PTSA calibrate solution", await _sfcMaster.PtsaReadCalSolution());

        public async Task PtsaShieldCheck()
        {
            var r = await _sfcMaster.PtsaShieldCheck(_shieldCheckNum);
            ShowStatus("PTSA shield check " + _shieldCheckNum, r);
            // The check number advances only on status 0, so a failed or unanswered check is
            // repeated with the same number.
            if (r != null && r[0] == 0)
            {
                _shieldCheckNum++;
            }
        }

        /// <summary>Starts the measurement of the next advanced calibration point.</summary>
        public async Task PtsaAdvCal() => Report("PTSA advanced calibration point " + (PtsaAdvCalNum + 1), await _sfcMaster.PtsaAdvCal(PtsaAdvCalNum));

        /// <summary>Keeps the four ADs of the point just measured.</summary>
        public async Task PtsaReadAdvCalResult()
        {
            var r = await _sfcMaster.PtsaReadAdvCalResult();
            // PtsaAdvCalNum is the zero-based slot of the next point, so the label counts from 1.
            ShowStatus("Read PTSA advanced calibration point " + (PtsaAdvCalNum + 1), r);
            // A point is kept only on status 0 and when its four words fit. With a 20-word buffer,
            // PtsaAdvCalNum 4 needs 5 * 4 = 20 and fills words 16 to 19, while 5 would need 24, so
            // nothing is stored. The reply must hold at least five words.
            if (r != null && r[0] == 0 && (PtsaAdvCalNum + 1) * 4 <= PtsaAdvCalData.Length)
            {
                Array.Copy(r, 1, PtsaAdvCalData, PtsaAdvCalNum * 4, 4);
                // Advancing the count makes the next PtsaAdvCal measure the following point.
                PtsaAdvCalNum++;
            }
        }

        /// <summary>The instrument solves slope, t1 and t2 from the points kept.</summary>
        public async Task PtsaAdvCalCaculate()
        {
            // Sends the kept points and their count; only the first PtsaAdvCalNum * 4 words hold
            // points of this run.
            var r = await _sfcMaster.PtsaAdvCalculate(PtsaAdvCalData, PtsaAdvCalNum);
            ShowStatus("PTSA advanced calibration solve", r);
            if (r != null && r[0] == 0)
            {
                // Three floats follow the status, each given as low word then high word: slope
                // from r[1] and r[2], t1 from r[3] and r[4], and t2 from r[5] and r[6].
                PtsaAdvSlope = ModbusUtility.GetSingle(r[2], r[1]);
                PtsaAdvT1 = ModbusUtility.GetSingle(r[4], r[3]);
                PtsaAdvT2 = ModbusUtility.GetSingle(r[6], r[5]);
                // Set only after a successful solve; PtsaAdvCalWrite clears it again.
                PtsaAdvWriteEnable = true;
            }
        }

        public async Task PtsaAdvCalWrite()
        {
            (PtsaSlope, PtsaT1, PtsaT2) = (PtsaAdvSlope, PtsaAdvT1, PtsaAdvT2);
            // The solved values are copied into PtsaSlope, PtsaT1 and PtsaT2 before the whole PTSA
            // block is written. If the write fails, they stay there, and the enable flag and point
            // count are left for a retry.
            if (await SetPtsaParameters())
            {
                PtsaAdvWriteEnable = false;
                // Resetting the count makes the next calibration fill PtsaAdvCalData from slot 0
                // again.
                PtsaAdvCalNum = 0;
            }
        }

        /// <summary>Number of three-LED methods the instrument holds; they are read first when none are known.</summary>
        private int NewMethod()
        {
            // Fills the three-LED parameters from ColorTMethodList only when they hold no methods
            // and the list has some. Num 0 with three listed methods becomes Num 3 with three
            // converted methods, while a Num of 2 is returned as it is.
            if (TColorimetryPara.Num == 0 && ColorTMethodList.Count > 0)
            {
                TColorimetryPara.Num = (ushort)ColorTMethodList.Count;
                TColorimetryPara.ColorTMethod = ColorTMethodList.Select(m => m.ToMethod()).ToArray();
            }
            return TColorimetryPara.Num;
        }

        private void Report(string job, bool ok) => Message += Environment.NewLine + job + (ok ? " success!" : " failed!");

        /// <summary>
        /// There are three outcomes: no reply; status 0, with the remaining words tab-separated, so
        /// {0, 12, 34} shows success! followed by 12 and 34 split by a tab; or the nonzero status.
        /// </summary>
        private void ShowStatus(string job, ushort[] r) => Message += Environment.NewLine + job +
            (r == null ? " failed! No response!" : r[0] == 0 ? " success! " + string.Join("\t", r.Skip(1)) : " failed! Status " + r[0]);

        private void ShowAd(string job, ushort[] r, params string[] channels)
        {
            Report(job, r != null);
            // Nothing is listed when r is null; otherwise, r needs two words per channel.
            for (int i = 0; r != null && i < channels.Length; i++)
            {
                Message += Environment.NewLine + channels[i] + "\tdark " + r[2 * i] + "\tAD " + r[2 * i + 1];
            }
        }

        /// <summary>Writes the parameters, one block per module, to {product}_{SN}_{MAC}_Parameter.xlsx.</summary>
        public bool ExcelSP910ParaSave(CsvSP910Para one)
        {
            // Any exception, from Excel automation or from reflection, is reported in Message and
            // gives false.
            try
            {
                // The file goes in the application's base directory and is named from the
                // ProductId property and the record's SN and MAC.
                NativePathName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, $"{ProductId}_{one.SN}_{one.MAC}_Parameter.xlsx");
                var xApp = new Microsoft.Office.Interop.Excel.Application { Visible = false };
                Workbook xlBook = xApp.Workbooks.Add();
                Microsoft.Office.Interop.Excel.Range cells = xApp.Cells;
                int row = 1;
                // Writes five blocks in order, each a title row with the block's type name
                // followed by one name and value row per field.
                foreach (var block in new object[] { one, one.Ptsa, one.Flcn1, one.Flcn2, one.Turb })
                {
                    cells[row++, 1] = block.GetType().Name;
                    // Type.GetFields() without flags returns public instance and static fields.
                    // Only primitive and string fields are written, so arrays, enums, decimals and
                    // nested types are skipped.
                    foreach (var field in block.GetType().GetFields().Where(f => f.FieldType.IsPrimitive || f.FieldType == typeof(string)))
                    {
                        cells[row, 1] = field.Name;
                        cells[row++, 2] = field.GetValue(block)?.ToString();
                    }
                }
                cells[row++, 1] = "Colorimetry LED";
                // Writes four rows, with the name in column 1 and the values from column 2. Null
                // elements of ColorLedAutoCurrent give empty cells in both limit rows.
                foreach (var (name, values) in new (string, Array)[] { ("LedCurrent", one.ColorLedCurrent), ("LedToPdMap", one.ColorLedToPdMap),
                    ("AutoCurrentMin", one.ColorLedAutoCurrent.Select(m => m?.Min).ToArray()), ("AutoCurrentMax", one.ColorLedAutoCurrent.Select(m => m?.Max).ToArray()) })
                {
                    cells[row, 1] = name;
                    for (int i = 0; i < values.Length; i++)
                    {
                        cells[row, i + 2] = values.GetValue(i)?.ToString();
                    }
                    row++;
                }
                row = MethodRows(cells, row, "Colorimetry", one.Color1);
                // Only the first Color2Num entries of Color2 are written.
                row = MethodRows(cells, row, "Colorimetry 2 LED", one.Color2.Take(one.Color2Num).ToArray());
                // With alerts off, SaveAs replaces an existing file of that name without asking.
                xApp.DisplayAlerts = false;
                xlBook.SaveAs(NativePathName);
                xApp.Quit();
                return true;
            }
            catch (Exception e)
            {
                Message += Environment.NewLine + e.Message;
                return false;
            }
        }

        /// <summary>The title, the names of the method's fields, then the fields of each method read, one row each.</summary>
        private static int MethodRows<T>(Microsoft.Office.Interop.Excel.Range cells, int row, string title, T[] methods)
        {
            // Takes the public instance fields of T in the order reflection returns them, which
            // sets the column order of the header and of each row.
            var fields = typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance);
            cells[row++, 1] = title;
            for (int c = 0; c < fields.Length; c++)
            {
                cells[row, c + 1] = fields[c].Name;
            }
            // Null methods get no row; if none are left, only the title and header rows are
            // written.
            foreach (var m in methods.Where(m => m != null))
            {
                row++;
                for (int c = 0; c < fields.Length; c++)
                {
                    var v = fields[c].GetValue(m);
                    // char[] is tested before Array because it is also an Array. Text is trimmed
                    // of trailing NULs, and other arrays are joined by spaces, so {1, 2, 3}
                    // becomes 1 2 3.
                    cells[row, c + 1] = v is char[] text ? new string(text).TrimEnd('\0') : v is Array a ? string.Join(" ", a.Cast<object>()) : v?.ToString();
                }
            }
            // Returns the row after the last one written. A title at 10, header at 11 and two
            // methods at 12 and 13 give 14; with no methods, it gives 12.
            return row + 1;
        }
    }
}
