/*
 * Writes two kinds of device export to a CSV file in the application's base directory: a
 * measurement table for an SP308 reading set, and a full SP910 parameter dump. Both methods build
 * the same ProductId_SN_MAC_Parameter.csv name and store the absolute path in NativePathName on
 * the view model. Each then deletes any existing file of that name and streams a fixed row layout
 * through CsvHelper inside IMvxFileStore.WriteFile. The layout comes only from the order of
 * WriteField and NextRecord calls: labelled rows start with an empty cell so labels sit in the
 * second column, and bare NextRecord calls add blank rows between sections. Exceptions are caught
 * and reported only as a false result.
 */
using CsvHelper;
using CsvHelper.Configuration;
using MvvmCross;
using MvvmCross.Plugin.File;
using System;
using System.Globalization;
using System.IO;
using torsaTix.Core;
using torsaTix.Model;

namespace torsaTix.PC.ViewModels
{
    public partial class ModebusDeviceTabCsvViewModel : ModbusDeviceTabViewModel
    {
        /// <summary>
        /// Exports one SP308 reading set: a system block of identity and settings, then a
        /// measurement table with one column per DataList channel and one row per sample index.
        /// Returns true once the file has been written, false otherwise. The file name depends only
        /// on ProductId, SN and MAC, so an SP910 parameter export with the same three values
        /// replaces this file, and this export replaces that one.
        /// </summary>
        public bool CsvSP308DataSave(CsvSP308Data one)
        {
            // Stays false unless WriteFile returns normally; the empty catch then leaves it false,
            // so a caller only learns success or failure and never sees the exception.
            bool result = false;
            try
            {
                // The store is resolved from the MvvmCross container on every call; if no
                // IMvxFileStore is registered, the resolve throws and the method returns false.
                IMvxFileStore fileStore = Mvx.Resolve<IMvxFileStore>();
                // Example: if ProductId prints as P, SN is S1 and MAC is M1, the name is
                // P_S1_M1_Parameter.csv.
                string Name = string.Format("{0}_{1}_{2}_Parameter.csv", ProductId, one.SN, one.MAC);
                var csvFileName = "torsaTix/" + Name;
                // The absolute path in the application's base directory is kept on the view model
                // as NativePathName and then replaces csvFileName, so every store call below works
                // on this absolute path.
                NativePathName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, String.Format("{0}_{1}_{2}_Parameter.csv", ProductId, one.SN, one.MAC));
                ShareTitle = "Export datalog file";
                csvFileName = NativePathName;
                // The write happens only when the resolved store also implements
                // IMvxFileStoreAsync; with a plain IMvxFileStore the method returns false without
                // touching the disk.
                if (fileStore is IMvxFileStoreAsync test)
                {
                    fileStore.EnsureFolderExists("torsaTix");
                    // An earlier export with the same name is deleted first, so the new file never
                    // keeps rows from a previous run; the second Exists check lets the write go
                    // ahead only if the delete actually removed it.
                    if (fileStore.Exists(csvFileName))
                    {
                        fileStore.DeleteFile(csvFileName);
                    }
                    if (!fileStore.Exists(csvFileName))
                    {
                        // WriteFile hands the callback the file stream; disposing the StreamWriter
                        // at the end of the using block flushes its buffer into that stream.
                        fileStore.WriteFile(csvFileName, (stream1) =>
                        {
                            using (var streamWriter = new StreamWriter(stream1))
                            {
                                // Every field is written by hand, so the header setting plays no
                                // part in the output. The current culture governs how numbers are
                                // formatted, so the same data can give different text on machines
                                // with different regional settings.
                                var csv = new CsvWriter(streamWriter, new CsvConfiguration(CultureInfo.CurrentCulture) { HasHeaderRecord = true });
                                // Three blank rows lead the file before the section title; a
                                // NextRecord with no field before it produces an empty line.
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.WriteField("System para");
                                csv.NextRecord();
                                csv.NextRecord();

                                // Key-value rows take the form empty cell, label, value, so labels
                                // line up in the second column and values in the third; for
                                // example, an empty cell, then SN, then the serial number.
                                csv.WriteField("");
                                csv.WriteField("PN");
                                csv.WriteField(one.PN);
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("SN");
                                csv.WriteField(one.SN);
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("Bluetooth MAC");
                                csv.WriteField(one.MAC);
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("Time");
                                csv.WriteField(one.time);
                                csv.NextRecord();
                                csv.NextRecord();

                                csv.WriteField("");
                                csv.WriteField("Device Name");
                                csv.WriteField(one.SysDeviceName);
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("HardVersion");
                                csv.WriteField(one.SysHardVersion);
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("SoftVersion");
                                csv.WriteField(one.SysSoftVersion);
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("ScreenTime");
                                csv.WriteField(one.ScreenOffTime);
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("PowerOffTime");
                                csv.WriteField(one.PowerOffTime);
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.NextRecord();

                                // The measurement title is followed by three blank rows and then a
                                // header row: an empty cell, the LedNum label, and one channel
                                // label per DataList entry, in list order.
                                csv.WriteField("Measure Data");
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("LedNum");
                                // Each label is picked by the channel's LedNum value; only the
                                // values 0 to 7 have a label, and any other value writes no cell
                                // in this row.
                                for (int i = 0; i < one.DataList.Count; i++)
                                {
                                    if (one.DataList[i].LedNum == 0) { csv.WriteField("0:CM308 Red"); }
                                    else if (one.DataList[i].LedNum == 1) { csv.WriteField("1:CM308 Green"); }
                                    else if (one.DataList[i].LedNum == 2) { csv.WriteField("2:CM308 Blue"); }
                                    else if (one.DataList[i].LedNum == 3) { csv.WriteField("3: Red"); }
                                    else if (one.DataList[i].LedNum == 4) { csv.WriteField("4: Green"); }
                                    else if (one.DataList[i].LedNum == 5) { csv.WriteField("5:5 Blue"); }
                                    else if (one.DataList[i].LedNum == 6) { csv.WriteField("6:CM308 UV"); }
                                    else if (one.DataList[i].LedNum == 7) { csv.WriteField("7:CM308 IR"); }
                                }
                                // The row count comes from SP308Data.DataNum, not from the length
                                // of each Data array, so every channel's Data must hold at least
                                // that many entries. Otherwise the indexing throws, the exception
                                // is caught, and the method returns false.
                                for (int i = 0; i < SP308Data.DataNum; i++)
                                {
                                    // NextRecord comes first in each iteration, which ends the
                                    // header row (or the previous data row) before the new row
                                    // starts; the NextRecord after the loop closes the last row.
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    // The second column holds the 1-based sample number, followed
                                    // by one value per channel. With three channels, sample index
                                    // 0 gives an empty cell, then 1, then Data[0] of channels 0, 1
                                    // and 2.
                                    csv.WriteField(i + 1);
                                    for (int j = 0; j < one.DataList.Count; j++)
                                    {
                                        csv.WriteField(one.DataList[j].Data[i]);
                                    }
                                }
                                csv.NextRecord();
                            }
                        });
                        // Set only after WriteFile returns, so true means the callback ran to its
                        // end without throwing.
                        result = true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }

        /// <summary>
        /// Exports the SP910 parameter set in five titled sections: system, PTSA, flcn, turbidity
        /// and colour methods. Resolving the store, naming the file, deleting the old one and the
        /// true/false result follow the same steps as CsvSP308DataSave.
        /// </summary>
        public bool CsvSP910ParaSave(CsvSP910Para one)
        {
            bool result = false;
            try
            {
                IMvxFileStore fileStore = Mvx.Resolve<IMvxFileStore>();
                string Name = string.Format("{0}_{1}_{2}_Parameter.csv", ProductId, one.SN, one.MAC);
                var csvFileName = "torsaTix/" + Name;
                // NativePathName is overwritten on every export before any check runs, so it holds
                // the path of the most recent file either method wrote or tried to write.
                NativePathName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, String.Format("{0}_{1}_{2}_Parameter.csv", ProductId, one.SN, one.MAC));
                ShareTitle = "Export datalog file";
                csvFileName = NativePathName;
                if (fileStore is IMvxFileStoreAsync test)
                {
                    fileStore.EnsureFolderExists("torsaTix");
                    if (fileStore.Exists(csvFileName))
                    {
                        fileStore.DeleteFile(csvFileName);
                    }
                    if (!fileStore.Exists(csvFileName))
                    {
                        fileStore.WriteFile(csvFileName, (stream1) =>
                        {
                            using (var streamWriter = new StreamWriter(stream1))
                            {
                                var csv = new CsvWriter(streamWriter, new CsvConfiguration(CultureInfo.CurrentCulture) { HasHeaderRecord = true });
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.WriteField("System para");
                                csv.NextRecord();
                                csv.NextRecord();

                                csv.WriteField("");
                                csv.WriteField("PN");
                                csv.WriteField(one.PN);
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("SN");
                                csv.WriteField(one.SN);
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("Bluetooth MAC");
                                csv.WriteField(one.MAC);
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("Time");
                                csv.WriteField(one.time);
                                csv.NextRecord();
                                csv.NextRecord();

                                csv.WriteField("");
                                csv.WriteField("Device Name");
                                csv.WriteField(one.SysDeviceName);
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("HardVersion");
                                csv.WriteField(one.SysHardVersion);
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("SoftVersion");
                                csv.WriteField(one.SysSoftVersion);
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("ScreenTime");
                                csv.WriteField(one.ScreenOffTime);
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("PowerOffTime");
                                csv.WriteField(one.PowerOffTime);
                                csv.NextRecord();
                                csv.WriteField("");
                                // The system block here has one more row than the SP308 one,
                                // carrying SysIsBrarelia under the label as written.
                                csv.WriteField("Is BrareLia?");
                                csv.WriteField(one.SysIsBrarelia);
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.NextRecord();

                                // The PTSA section opens with f1, t1 and t2 on one row (f1 is
                                // filled from Ptsa.Slope), then a table whose header row lists
                                // Led, PD, Current, Di, CMin and CMax.
                                csv.WriteField("PTSA para");
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("f1");
                                csv.WriteField(one.Ptsa.Slope);
                                csv.WriteField("t1");
                                csv.WriteField(one.Ptsa.T1);
                                csv.WriteField("t2");
                                csv.WriteField(one.Ptsa.T2);
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("");
                                csv.WriteField("Led");
                                csv.WriteField("PD");
                                csv.WriteField("Current");
                                csv.WriteField("Di");
                                csv.WriteField("CMin");
                                csv.WriteField("CMax");
                                csv.NextRecord();
                                // Four rows follow in fixed order, t365, s365, t420 and s420. Each
                                // takes its matching LedNum, LedPdNum, LedCurrent, Di,
                                // AutoCurrentMin and AutoCurrentMax properties, so every value
                                // falls under the header column above it.
                                csv.WriteField("");
                                csv.WriteField("t365");
                                csv.WriteField(one.Ptsa.T365LedNum);
                                csv.WriteField(one.Ptsa.T365LedPdNum);
                                csv.WriteField(one.Ptsa.T365LedCurrent);
                                csv.WriteField(one.Ptsa.T365Di);
                                csv.WriteField(one.Ptsa.T365AutoCurrentMin);
                                csv.WriteField(one.Ptsa.T365AutoCurrentMax);
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("s365");
                                csv.WriteField(one.Ptsa.S365LedNum);
                                csv.WriteField(one.Ptsa.S365LedPdNum);
                                csv.WriteField(one.Ptsa.S365LedCurrent);
                                csv.WriteField(one.Ptsa.S365Di);
                                csv.WriteField(one.Ptsa.S365AutoCurrentMin);
                                csv.WriteField(one.Ptsa.S365AutoCurrentMax);
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("t420");
                                csv.WriteField(one.Ptsa.T420LedNum);
                                csv.WriteField(one.Ptsa.T420LedPdNum);
                                csv.WriteField(one.Ptsa.T420LedCurrent);
                                csv.WriteField(one.Ptsa.T420Di);
                                csv.WriteField(one.Ptsa.T420AutoCurrentMin);
                                csv.WriteField(one.Ptsa.T420AutoCurrentMax);
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("s420");
                                csv.WriteField(one.Ptsa.S420LedNum);
                                csv.WriteField(one.Ptsa.S420LedPdNum);
                                csv.WriteField(one.Ptsa.S420LedCurrent);
                                csv.WriteField(one.Ptsa.S420Di);
                                csv.WriteField(one.Ptsa.S420AutoCurrentMin);
                                csv.WriteField(one.Ptsa.S420AutoCurrentMax);

                                // The first NextRecord closes the s420 row, which was left open;
                                // the second adds a blank line before the range row.
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.WriteField("");
                                // MinRange and MaxRange sit in adjacent cells, followed by the
                                // unit text ppb.
                                csv.WriteField("Range:");
                                csv.WriteField(one.Ptsa.MinRange);
                                csv.WriteField(one.Ptsa.MaxRange);
                                csv.WriteField("ppb");
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("ColorLimit");
                                csv.WriteField(one.Ptsa.ColorLimit);
                                csv.WriteField("TurbLimit");
                                csv.WriteField(one.Ptsa.TurbLimit);
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("Name");
                                csv.WriteField(one.Ptsa.SProductName);
                                csv.WriteField("Factor");
                                csv.WriteField(one.Ptsa.ProductFactor);
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.NextRecord();

                                // The flcn section reads from two objects. Flcn1 supplies the
                                // range, LED and PD numbers, name, factor, the whole Low row and
                                // Mid's slope, offset and Di. Flcn2 supplies the change limits,
                                // Mid's CMin and CMax, and the whole High row.
                                csv.WriteField("flcn Para");
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("Range:");
                                csv.WriteField(one.Flcn1.Min);
                                csv.WriteField(one.Flcn1.Max);
                                csv.NextRecord();
                                csv.WriteField("LED Num");
                                csv.WriteField(one.Flcn1.LedNum);
                                csv.WriteField("PD Num");
                                csv.WriteField(one.Flcn1.PdNum);
                                csv.NextRecord();
                                csv.WriteField("");
                                // The low, mid and high change limits share one row, left to
                                // right.
                                csv.WriteField("Change Limit");
                                csv.WriteField(one.Flcn2.ChangeLimitLow);
                                csv.WriteField(one.Flcn2.ChangeLimitMid);
                                csv.WriteField(one.Flcn2.ChangeLimitHigh);
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("Name");
                                csv.WriteField(one.Flcn1.Name);
                                csv.WriteField("Factor");
                                csv.WriteField(one.Flcn1.Factor);
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("");
                                csv.WriteField("slope");
                                csv.WriteField("offset");
                                csv.WriteField("Di");
                                csv.WriteField("CMin");
                                csv.WriteField("CMax");
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("Low");
                                csv.WriteField(one.Flcn1.SlopeLow);
                                csv.WriteField(one.Flcn1.OffsetLow);
                                csv.WriteField(one.Flcn1.S470DiLow);
                                csv.WriteField(one.Flcn1.AutoMinLow);
                                csv.WriteField(one.Flcn1.AutoMaxLow);
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("Mid");
                                csv.WriteField(one.Flcn1.SlopeMid);
                                csv.WriteField(one.Flcn1.OffsetMid);
                                csv.WriteField(one.Flcn1.S470DiMid);
                                csv.WriteField(one.Flcn2.AutoMinMid);
                                csv.WriteField(one.Flcn2.AutoMaxMid);
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("High");
                                csv.WriteField(one.Flcn2.SlopeHigh);
                                csv.WriteField(one.Flcn2.OffsetHigh);
                                csv.WriteField(one.Flcn2.S470DiHigh);
                                csv.WriteField(one.Flcn2.AutoMinHigh);
                                csv.WriteField(one.Flcn2.AutoMaxHigh);

                                // The first NextRecord ends the High row; the other two leave
                                // blank rows before the turbidity title.
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.NextRecord();

                                // Turbidity comes from the single Turb object: a range row, a
                                // change-limit row, then a table with a Low and a High row. Their
                                // cells follow the header order LedNum, PdNum, Current, Slope,
                                // Offset, CalLimit, Di, Cmin, Cmax.
                                csv.WriteField("Turbidity Para");
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("Range:");
                                csv.WriteField(one.Turb.Min);
                                csv.WriteField(one.Turb.Max);
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("ChangeLimit");
                                csv.WriteField(one.Turb.ChangeLimit);
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("");
                                csv.WriteField("LedNum");
                                csv.WriteField("PdNum");
                                csv.WriteField("Current");
                                csv.WriteField("Slope");
                                csv.WriteField("Offset");
                                csv.WriteField("CalLimit");
                                csv.WriteField("Di");
                                csv.WriteField("Cmin");
                                csv.WriteField("Cmax");
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("Low");
                                csv.WriteField(one.Turb.LedNumLow);
                                csv.WriteField(one.Turb.PdNumLow);
                                csv.WriteField(one.Turb.LedCurrentLow);
                                csv.WriteField(one.Turb.SlopeLow);
                                csv.WriteField(one.Turb.OffsetLow);
                                csv.WriteField(one.Turb.CalLimitLow);
                                csv.WriteField(one.Turb.DiLow);
                                csv.WriteField(one.Turb.AutoMinLow);
                                csv.WriteField(one.Turb.AutoMaxLow);
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("High");
                                csv.WriteField(one.Turb.LedNumHigh);
                                csv.WriteField(one.Turb.PdNumHigh);
                                csv.WriteField(one.Turb.LedCurrentHigh);
                                csv.WriteField(one.Turb.SlopeHigh);
                                csv.WriteField(one.Turb.OffsetHigh);
                                csv.WriteField(one.Turb.CalLimitHigh);
                                csv.WriteField(one.Turb.DiHigh);
                                csv.WriteField(one.Turb.AutoMinHigh);
                                csv.WriteField(one.Turb.AutoMaxHigh);
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.NextRecord();

                                // The colour section lists saved methods from two arrays under one
                                // shared header row: single-LED methods in Color1, then two-LED
                                // methods in Color2.
                                csv.WriteField("Color Para");
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("Num");
                                // Num is the sum of both configured counts and is not reduced by
                                // the IsMethodSave filter below, so it can exceed the number of
                                // method rows. For example, Color1Num 3 and Color2Num 2 give 5
                                // even if only four methods are saved.
                                csv.WriteField(one.Color1Num + one.Color2Num);
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.WriteField("");
                                csv.WriteField("");
                                csv.WriteField("ID");
                                csv.WriteField("Name");
                                csv.WriteField("LED");
                                csv.WriteField("T1");
                                csv.WriteField("T2");
                                csv.WriteField("T3");
                                csv.WriteField("DP1");
                                csv.WriteField("DP2");
                                csv.WriteField("Max");
                                csv.WriteField("Form1");
                                csv.WriteField("Form2");
                                csv.WriteField("Form3");
                                csv.WriteField("point");
                                csv.WriteField("Enable");
                                // The loop stops at the smaller of Color1Num and the array length,
                                // so the count never indexes past the array; Color1Num 10 with an
                                // 8-element array gives at most 8 rows.
                                for (int i = 0; i < one.Color1Num && i < one.Color1.Length; i++)
                                {
                                    SP910Method method = one.Color1[i];
                                    // Only methods whose Id IsMethodSave accepts get a row; the
                                    // others are skipped without leaving a blank line.
                                    if (one.IsMethodSave(method.Id))
                                    {
                                        // NextRecord opens each method row, which also ends the
                                        // header row before the first method.
                                        csv.NextRecord();
                                        // Two empty cells put the Id under the ID header, which
                                        // itself follows two empty cells.
                                        csv.WriteField("");
                                        csv.WriteField("");
                                        csv.WriteField(method.Id);
                                        csv.WriteField(method.Name);
                                        csv.WriteField(method.LedNum);
                                        // TimeSec is read at indexes 0 to 2 for T1 to T3, so each
                                        // method needs at least three entries; a shorter array
                                        // throws and the method returns false.
                                        csv.WriteField(method.TimeSec[0]);
                                        csv.WriteField(method.TimeSec[1]);
                                        csv.WriteField(method.TimeSec[2]);
                                        csv.WriteField(method.Dp1);
                                        csv.WriteField(method.Dp2);
                                        csv.WriteField(method.Max);
                                        csv.WriteField(method.Form1);
                                        csv.WriteField(method.Form2);
                                        csv.WriteField(method.Form3);
                                        // DecNum fills the column headed point, and SDisable the
                                        // column headed Enable.
                                        csv.WriteField(method.DecNum);
                                        csv.WriteField(method.SDisable);
                                    }
                                }
                                for (int i = 0; i < one.Color2Num && i < one.Color2.Length; i++)
                                {
                                    SP910Method_2LED method = one.Color2[i];
                                    if (one.IsMethodSave(method.Id))
                                    {
                                        csv.NextRecord();
                                        csv.WriteField("");
                                        csv.WriteField("");
                                        csv.WriteField(method.Id);
                                        csv.WriteField(method.Name);
                                        // Two-LED methods fit both LED numbers into the one LED
                                        // column by joining them with a slash; LedNum1 3 and
                                        // LedNum2 5 give 3/5.
                                        csv.WriteField(method.LedNum1 + "/" + method.LedNum2);
                                        csv.WriteField(method.TimeSec[0]);
                                        csv.WriteField(method.TimeSec[1]);
                                        csv.WriteField(method.TimeSec[2]);
                                        csv.WriteField(method.Dp1);
                                        csv.WriteField(method.Dp2);
                                        csv.WriteField(method.Max);
                                        csv.WriteField(method.Form1);
                                        csv.WriteField(method.Form2);
                                        csv.WriteField(method.Form3);
                                        csv.WriteField(method.DecNum);
                                        // The Disable value is turned into text by
                                        // DisableByteToString, the static helper on the single-LED
                                        // method type.
                                        csv.WriteField(SP910Method.DisableByteToString(method.Disable));
                                    }
                                }
                                // Flush pushes everything the CsvWriter has buffered through to
                                // the file stream before the using block disposes the
                                // StreamWriter.
                                csv.Flush();
                            }
                        });
                        // Reached only when the WriteFile callback has finished; an exception in
                        // any section above skips this line and leaves the result false.
                        result = true;
                    }
                }
            }
            catch (Exception)
            {
            }
            return result;
        }
    }
}
