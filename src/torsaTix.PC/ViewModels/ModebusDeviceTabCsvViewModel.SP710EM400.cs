/*
 * Writes a device's parameter snapshot to a CSV report for one of two instrument layouts. Each
 * method takes a parameter object, names the file from ProductId, the serial and the MAC, and sets
 * NativePathName and ShareTitle. It then resolves the MvvmCross file store, deletes any earlier
 * file at that path, and writes the report row by row through CsvHelper. Section titles sit in the
 * first column, and label/value cells start from the second, separated by blank spacer rows. Both
 * methods build the same file name pattern, so exporting either layout for the same ProductId,
 * serial and MAC replaces the file the other one wrote. Each returns true once the write call
 * completes, and false when the store lacks the async interface, the old file survives deletion,
 * or anything inside the try throws.
 */
using System;
using System.Linq;
using System.Reflection;
using Acr.UserDialogs;
using MvvmCross.ViewModels;
using MvvmCross.Plugin.Messenger;

using System.IO;
using Newtonsoft.Json;
using System.IO.Ports;
using OxyPlot;
using System.Timers;
using OxyPlot.Axes;
using torsaTix.Model;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography;
using Windows.Storage.Streams;
using System.IO.Compression;
using MvvmCross.Plugin.File;

using CsvHelper;
using CsvHelper.Configuration;

namespace torsaTix.PC.ViewModels
{
    public partial class ModebusDeviceTabCsvViewModel : torsaTix.Core.ModbusDeviceTabViewModel
    {

        /// <summary>
        /// Builds the longer report: system data, then the PTSA, conductivity, temperature, color,
        /// Flcn, pH and pH-module sections, in that fixed order. All values are read straight from
        /// the sub-objects of one. Any of those sub-objects being null, or an array shorter than
        /// the indices used below, throws inside the try, and the method then returns false.
        /// </summary>
        public bool CsvSP710ParaSave(CsvSP710Para one)
        {
            // Every failure from here on, including those raised inside the write callback, ends
            // in the catch below and turns into a false result, not an exception to the caller.
            try
            {
                // The store is resolved from the MvvmCross container on each call, so the method
                // depends on IMvxFileStore having been registered before it runs.
                var fileStore = MvvmCross.Mvx.Resolve<IMvxFileStore>();
                // File names take the form ProductId_SN_MAC_Parameter.csv. For example, if
                // ProductId formats as P, SN is S01 and MAC is M01, the name is
                // P_S01_M01_Parameter.csv. SN and MAC go into the name exactly as stored.
                var datafilename = string.Format("{0}_{1}_{2}_Parameter.csv", ProductId, one.SN, one.MAC);
                string path = "torsaTix/" + datafilename;
                // NativePathName and ShareTitle are assigned before any check or write, so they
                // hold the new values even when the method later returns false.
                NativePathName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("{0}_{1}_{2}_Parameter.csv", ProductId, one.SN, one.MAC));
                ShareTitle = "Export datalog file";
                // From here on the store works with the absolute path in the application's base
                // directory, the same value just stored in NativePathName.
                path = NativePathName;
                // Writing happens only when the resolved store also implements IMvxFileStoreAsync.
                // Any other store skips the whole block and the method returns false without
                // touching the disk.
                if (fileStore is IMvxFileStoreAsync)
                {
                    fileStore.EnsureFolderExists("torsaTix");
                    // The old file is removed first, so the export never appends to or mixes with
                    // an earlier report of the same name.
                    if (fileStore.Exists(path))
                        fileStore.DeleteFile(path);

                    // This second check makes the write depend on the delete having worked. If the
                    // file is still there, nothing is written and the method falls through to
                    // return false.
                    if (!fileStore.Exists(path))
                    {
                        // The store hands the callback a stream for the target file. Disposing the
                        // StreamWriter at the end of the using block also closes that stream,
                        // which ends the file.
                        fileStore.WriteFile(path, stream1 =>
                        {
                            using (var writer = new System.IO.StreamWriter(stream1))
                            {
                                // Passing CurrentCulture makes CsvHelper format floats and pick
                                // its delimiter according to the machine's culture, so the same
                                // data can come out with different separators on different
                                // systems. The header setting matters only for record-based
                                // writes; every cell here comes from explicit WriteField and
                                // NextRecord calls.
                                var csv = new CsvHelper.CsvWriter(writer, new CsvHelper.Configuration.CsvConfiguration(System.Globalization.CultureInfo.CurrentCulture)
                                {
                                    HasHeaderRecord = true
                                });
                                {
                                    // NextRecord with no fields pending ends an empty row, so
                                    // these three calls leave three blank lines at the top of the
                                    // report.
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.NextRecord();

                                    // Section titles are written alone in the first column and
                                    // followed by blank rows. Every data row below starts with an
                                    // empty field so its label falls into the second column.
                                    csv.WriteField("System para");
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("PN");
                                    // The generic overload converts the value through CsvHelper's
                                    // converter for that type. Numeric cells therefore follow the
                                    // culture configured above.
                                    csv.WriteField<UInt32>(one.PN);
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
                                    // A blank row separates the identity rows (PN, SN, MAC, Time)
                                    // from the device settings that follow.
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
                                    csv.WriteField<UInt16>(one.ScreenOffTime);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("PowerOffTime");
                                    csv.WriteField<UInt16>(one.PowerOffTime);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("Flcn Module");
                                    csv.WriteField(one.FlcnEnable);
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.NextRecord();

                                    // Reads from one.Ptsa. The first row packs three label/value
                                    // pairs side by side: f1, t1 and t2.
                                    csv.WriteField("PTSA para");
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("f1");
                                    csv.WriteField<float>(one.Ptsa.f1);
                                    csv.WriteField("t1");
                                    csv.WriteField<float>(one.Ptsa.t1);
                                    csv.WriteField("t2");
                                    csv.WriteField<float>(one.Ptsa.t2);
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    // Two leading empty cells shift the Current, DI and AD titles
                                    // to the third column onward. That lines them up with the
                                    // values in the rows below, which start after the empty field
                                    // and the row label.
                                    csv.WriteField("");
                                    csv.WriteField("");
                                    csv.WriteField("Current");
                                    csv.WriteField("DI");
                                    csv.WriteField("AD");
                                    
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    // Each of the four light rows (t365, s365, t420, s420) writes
                                    // the same trio in the order current, DI value, AD value,
                                    // matching the header just written.
                                    csv.WriteField("t365");
                                    csv.WriteField<UInt16>(one.Ptsa.cT365);
                                    csv.WriteField<UInt16>(one.Ptsa.t365Di);
                                    csv.WriteField<UInt16>(one.Ptsa.t365d);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("s365");
                                    csv.WriteField<UInt16>(one.Ptsa.cS365);
                                    csv.WriteField<UInt16>(one.Ptsa.s365Di);
                                    csv.WriteField<UInt16>(one.Ptsa.s365d);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("t420");
                                    csv.WriteField<UInt16>(one.Ptsa.cT420);
                                    csv.WriteField<UInt16>(one.Ptsa.t420Di);
                                    csv.WriteField<UInt16>(one.Ptsa.t420d);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("s420");
                                    csv.WriteField<UInt16>(one.Ptsa.cS420);
                                    csv.WriteField<UInt16>(one.Ptsa.s420Di);
                                    csv.WriteField<UInt16>(one.Ptsa.s420d);
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    // Solution is written as a number, and the calibration info
                                    // string goes into the cells after it on the same row.
                                    csv.WriteField("Solution");
                                    csv.WriteField<UInt16>(one.Ptsa.Solution);
                                    csv.WriteField("Cal Info");
                                    csv.WriteField(one.Ptsa.PtsaCalInfo);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    // MinRange and MaxRange share one row as two label/value
                                    // pairs.
                                    csv.WriteField("Min");
                                    csv.WriteField<float>(one.Ptsa.MinRange);
                                    csv.WriteField("Max");
                                    csv.WriteField<float>(one.Ptsa.MaxRange);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("ColorThreshold");
                                    csv.WriteField<float>(one.Ptsa.ColorThreshold);
                                    csv.WriteField("TurbThreshold");
                                    csv.WriteField<float>(one.Ptsa.TurbThreshold);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("ProductName");
                                    csv.WriteField(one.Ptsa.SName);
                                    csv.WriteField("ProductFactor");
                                    csv.WriteField<float>(one.Ptsa.Ratio);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("S365Switch");
                                    csv.WriteField<UInt16>(one.Ptsa.S365SwitchGate);
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.NextRecord();

                                    // Reads from one.Cond. The Rg and SampleRX rows below index 0
                                    // to 3, so both arrays need at least four elements.
                                    csv.WriteField("Conductivity Para");
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("Rg");
                                    // Each array element gets its own cell after the label, so Rg
                                    // fills columns three to six.
                                    csv.WriteField<float>(one.Cond.Rg[0]);
                                    csv.WriteField<float>(one.Cond.Rg[1]);
                                    csv.WriteField<float>(one.Cond.Rg[2]);
                                    csv.WriteField<float>(one.Cond.Rg[3]);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("SampleRx");
                                    csv.WriteField<float>(one.Cond.SampleRX[0]);
                                    csv.WriteField<float>(one.Cond.SampleRX[1]);
                                    csv.WriteField<float>(one.Cond.SampleRX[2]);
                                    csv.WriteField<float>(one.Cond.SampleRX[3]);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("TempCp");
                                    csv.WriteField<float>(one.Cond.TempCp);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("CondK");
                                    csv.WriteField<float>(one.Cond.CondK);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("Intecept");
                                    csv.WriteField<float>(one.Cond.Intercept);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("PowFactor");
                                    csv.WriteField<float>(one.Cond.PowFactor);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("Rmeasure");
                                    csv.WriteField<float>(one.Cond.Rmeasure);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    // Form is written twice in one row: first its numeric code,
                                    // then the text held in SForm.
                                    csv.WriteField("Form");
                                    csv.WriteField<UInt16>(one.Cond.Form);
                                    csv.WriteField(one.Cond.SForm);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("TdsFactor");
                                    csv.WriteField<float>(one.Cond.TdsFactor);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("Solution");
                                    csv.WriteField<UInt32>(one.Cond.CondSolution);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("UserDefinedCond");
                                    csv.WriteField<UInt32>(one.Cond.UserDefineCond);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("TdsFactor");
                                    csv.WriteField<float>(one.Cond.TdsFactor);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    // Each ending-point limit is paired on its row with the
                                    // solution value it belongs to, as two label/value pairs.
                                    csv.WriteField("EndingPointLimit");
                                    csv.WriteField<float>(one.Cond.CondEndingPointLimit);
                                    csv.WriteField("EndingPointLimitSolution");
                                    csv.WriteField<UInt16>(one.Cond.CondEndingPointLimitSolution);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("EndingPointAbsLimit");
                                    csv.WriteField<float>(one.Cond.CondEndingPointAbsLimit);
                                    csv.WriteField("EndingPointAbsLimitSolution");
                                    csv.WriteField<UInt16>(one.Cond.CondEndingPointAbsLimitSolution);
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.NextRecord();

                                    // Reads from one.Temp. The linear coefficients TempK, TempB
                                    // and TempRx fill one row, and the RTD values R0 and RtdA with
                                    // Unit and Factor fill the next.
                                    csv.WriteField("Temperatrue Para");
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("TempK");
                                    csv.WriteField<float>(one.Temp.TempK);
                                    csv.WriteField("TempB");
                                    csv.WriteField<float>(one.Temp.TempB);
                                    csv.WriteField("TempRx");
                                    csv.WriteField<float>(one.Temp.TempRx);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("R0");
                                    csv.WriteField<float>(one.Temp.R0);
                                    csv.WriteField("RtdA");
                                    csv.WriteField<float>(one.Temp.RtdA);
                                    csv.WriteField("Unit");
                                    // Unit is written as its raw UInt16 code, not as a unit name.
                                    csv.WriteField<UInt16>(one.Temp.Unit);
                                    csv.WriteField("Factor");
                                    csv.WriteField<float>(one.Temp.Factor);
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.NextRecord();

                                    // The color section has a count row, then a column header row,
                                    // then one row per color method.
                                    csv.WriteField("Color Para");
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.NextRecord();

                                    csv.WriteField("");
                                    csv.WriteField("Num");
                                    // ColorNum is written here and also used as the loop bound
                                    // below. The number of rows therefore follows this count, not
                                    // the length of the Color array. A count larger than the array
                                    // throws and yields false.
                                    csv.WriteField<Int32>(one.ColorNum);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    // Two empty cells, then fourteen column titles. They align
                                    // with the loop rows, which also start with two empty cells.
                                    csv.WriteField("");
                                    csv.WriteField("ID");
                                    csv.WriteField("Name");
                                    csv.WriteField("Led");
                                    csv.WriteField("Time1");
                                    csv.WriteField("Time2");
                                    csv.WriteField("Time3");
                                    csv.WriteField("Max");
                                    // DP1 and DP2 head the Slope and Intercept values, and DefDP1
                                    // and DefDP2 head the default slope and intercept.
                                    csv.WriteField("DP1");
                                    csv.WriteField("DP2");
                                    csv.WriteField("DefDP1");
                                    csv.WriteField("DefDP2");
                                    csv.WriteField("ZeroValue");
                                    csv.WriteField("SampleValue");
                                    csv.WriteField("Absb");

                                    // The loop opens each row by first ending the previous one. On
                                    // the first pass that previous row is the header. With
                                    // ColorNum 0 the header is ended by the first NextRecord after
                                    // the loop, so the layout stays intact.
                                    for(int i=0; i< one.ColorNum; i++)
                                    {
                                        csv.NextRecord();
                                        csv.WriteField("");
                                        csv.WriteField("");
                                        // Field order follows the header exactly: ID, name, LED
                                        // channel, three times, max, slope, intercept, default
                                        // slope, default intercept, zero value, sample value,
                                        // absorbance.
                                        csv.WriteField<UInt16>(one.Color[i].MethodId);
                                        csv.WriteField(one.Color[i].SName);
                                        csv.WriteField<UInt16>(one.Color[i].AdChannel);
                                        // Time is indexed 0 to 2, so each color entry needs at
                                        // least three time values.
                                        csv.WriteField<UInt16>(one.Color[i].Time[0]);
                                        csv.WriteField<UInt16>(one.Color[i].Time[1]);
                                        csv.WriteField<UInt16>(one.Color[i].Time[2]);
                                        csv.WriteField<float>(one.Color[i].Max);
                                        csv.WriteField<float>(one.Color[i].Slope);
                                        csv.WriteField<float>(one.Color[i].Intercept);
                                        csv.WriteField<float>(one.Color[i].DefSlope);
                                        csv.WriteField<float>(one.Color[i].DefIntercept);
                                        csv.WriteField<UInt16>(one.Color[i].ZeroValue);
                                        csv.WriteField<UInt16>(one.Color[i].SampleValue);
                                        csv.WriteField<float>(one.Color[i].Absb);
                                    }

                                    // The first of these three calls ends the last color row, or
                                    // the header row when there are no colors. The other two leave
                                    // blank spacer lines.
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.NextRecord();

                                    // Reads from one.Flcn. A product row comes first, then a table
                                    // whose rows are the Low, Mid and High ranges.
                                    csv.WriteField("Flcn Para");
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("ProductName");
                                    csv.WriteField(one.Flcn.SName);
                                    csv.WriteField("ProductFactor");
                                    csv.WriteField<float>(one.Flcn.Ratio);
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    // As in the other tables, two leading empty cells line the
                                    // seven column titles up with the range rows.
                                    csv.WriteField("");
                                    csv.WriteField("");
                                    csv.WriteField("slope");
                                    csv.WriteField("intercept");
                                    csv.WriteField("current");
                                    csv.WriteField("DI");
                                    csv.WriteField("ChangeLimit");
                                    csv.WriteField("AotuCurrentLow");
                                    csv.WriteField("AotuCurrentHigh");
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    // Low, Mid and High read index 0, 1 and 2 of Slope, Offset,
                                    // cS470, s470Di and ChangeLimit, so each of those arrays needs
                                    // at least three elements. The auto-current bounds come from
                                    // separate per-range fields, not from arrays.
                                    csv.WriteField("Low");
                                    csv.WriteField<float>(one.Flcn.Slope[0]);
                                    // The value under the intercept column is taken from Offset.
                                    csv.WriteField<float>(one.Flcn.Offset[0]);
                                    csv.WriteField<UInt16>(one.Flcn.cS470[0]);
                                    csv.WriteField<UInt16>(one.Flcn.s470Di[0]);
                                    csv.WriteField<UInt16>(one.Flcn.ChangeLimit[0]);
                                    csv.WriteField<UInt16>(one.Flcn.LowAutoCurrentMin);
                                    csv.WriteField<UInt16>(one.Flcn.LowAutoCurrentMax);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("Mid");
                                    csv.WriteField<float>(one.Flcn.Slope[1]);
                                    csv.WriteField<float>(one.Flcn.Offset[1]);
                                    csv.WriteField<UInt16>(one.Flcn.cS470[1]);
                                    csv.WriteField<UInt16>(one.Flcn.s470Di[1]);
                                    csv.WriteField<UInt16>(one.Flcn.ChangeLimit[1]);
                                    csv.WriteField<UInt16>(one.Flcn.MidAutoCurrentMin);
                                    csv.WriteField<UInt16>(one.Flcn.MidAutoCurrentMax);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("High");
                                    csv.WriteField<float>(one.Flcn.Slope[2]);
                                    csv.WriteField<float>(one.Flcn.Offset[2]);
                                    csv.WriteField<UInt16>(one.Flcn.cS470[2]);
                                    csv.WriteField<UInt16>(one.Flcn.s470Di[2]);
                                    csv.WriteField<UInt16>(one.Flcn.ChangeLimit[2]);
                                    csv.WriteField<UInt16>(one.Flcn.HighAutoCurrentMin);
                                    csv.WriteField<UInt16>(one.Flcn.HighAutoCurrentMax);
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.NextRecord();

                                    // Reads from one.pH: the bonded MAC text and the stable limit
                                    // share a single row.
                                    csv.WriteField("pH Para");
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("BondMac");
                                    csv.WriteField(one.pH.SBondMac);
                                    csv.WriteField("StableLimit");
                                    csv.WriteField<float>(one.pH.StableLimitmV);
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.NextRecord();

                                    // This section reads from three different members: pHModuleSys
                                    // for identity and versions, pHModule for calibration and
                                    // runtime data, and pHModuleBattery for the battery reading.
                                    csv.WriteField("pH Module Para");
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("PN");
                                    csv.WriteField<UInt32>(one.pHModuleSys.ProductNumber);
                                    csv.WriteField("SN");
                                    csv.WriteField(one.pHModuleSys.SSerial);
                                    csv.WriteField("DeviceName");
                                    csv.WriteField(one.pHModuleSys.SDeviceName);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("HardVerion");
                                    csv.WriteField(one.pHModuleSys.SHardVersion);
                                    csv.WriteField("SoftVerion");
                                    csv.WriteField(one.pHModuleSys.SSoftVersion);
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("TimeStap");
                                    // TimeStamp is written as its raw UInt32 value, with no
                                    // conversion to a date.
                                    csv.WriteField<UInt32>(one.pHModule.TimeStamp);
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    // The Slope column on the Acid and Base rows is filled from
                                    // the pHGain fields, with intercepts in the column next to it.
                                    csv.WriteField("");
                                    csv.WriteField("");
                                    csv.WriteField("Slope");
                                    csv.WriteField("Intercept");
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("Acid");
                                    csv.WriteField<float>(one.pHModule.pHGainAcid);
                                    csv.WriteField<float>(one.pHModule.pHInterceptAcid);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("Base");
                                    csv.WriteField<float>(one.pHModule.pHGainBase);
                                    csv.WriteField<float>(one.pHModule.pHInterceptBase);
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    // Header cells for the three calibration voltages, aligned
                                    // over the Voltage row that follows.
                                    csv.WriteField("");
                                    csv.WriteField("");
                                    csv.WriteField("CalibpH4");
                                    csv.WriteField("CalibpH7");
                                    csv.WriteField("CalibpH10");
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("Voltage");
                                    csv.WriteField<float>(one.pHModule.pH4CalibVoltage);
                                    csv.WriteField<float>(one.pHModule.pH7CalibVoltage);
                                    csv.WriteField<float>(one.pHModule.pH10CalibVoltage);
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("OrpSlope");
                                    // OrpSlope and OrpSolution share one row as two label/value
                                    // pairs.
                                    csv.WriteField<float>(one.pHModule.orpSlope);
                                    csv.WriteField("OrpSolution");
                                    csv.WriteField<float>(one.pHModule.orpSolution);
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("BatteryVoltage");
                                    // The battery value is turned into text with a " V" suffix
                                    // before writing, so the cell holds a string, not a number.
                                    // ToString uses the current culture's decimal separator.
                                    csv.WriteField(one.pHModuleBattery.ToString()+" V");
                                    csv.WriteField("BatteryLowVolate");
                                    // The low-voltage threshold is stored in tenths of a volt and
                                    // divided by 10f for display. For example, a stored 36 becomes
                                    // 3.6, written as "3.6 V" in a culture that uses a dot.
                                    csv.WriteField((one.pHModule.BatteryLowVoltage10/10f).ToString()+" V");
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("TempR0");
                                    csv.WriteField<float>(one.pHModule.TempR0);
                                    csv.WriteField("TempRtda");
                                    csv.WriteField<float>(one.pHModule.TempRtda);
                                    csv.WriteField("TempRtdCurrent");
                                    csv.WriteField<float>(one.pHModule.TempRtdCurrent);
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    // Unlike the other data rows, this one has no leading empty
                                    // field, so the RunTime label sits in the first column.
                                    csv.WriteField("RunTime");
                                    // RunTime is converted to text and given an " S" suffix, so
                                    // the cell is text and not a number.
                                    csv.WriteField(one.pHModule.RunTime.ToString()+" S");
                                    csv.NextRecord();
                                }
                            }
                        });
                        // True means WriteFile returned without throwing. It does not re-check the
                        // file on disk.
                        return true;
                    }

                }

            }
            catch(Exception ex)
            {

            }

            // Reached when the store is not async-capable, when the old file could not be removed,
            // or after any exception caught above.
            return false;
        }


        /// <summary>
        /// Builds the shorter report: the same system block, one optical parameter block read from
        /// Para1 and laid out like the PTSA section, then two eight-element arrays from Para2. It
        /// uses the same path, delete-then-write and true/false flow as the longer export, with the
        /// same file name pattern.
        /// </summary>
        public bool CsvEM400ParaSave(CsvEM400Para one)
        {
            try
            {
                // The store must already be registered with MvvmCross. Resolution failure lands in
                // the catch and gives false.
                var fileStore = MvvmCross.Mvx.Resolve<IMvxFileStore>();
                var datafilename = string.Format("{0}_{1}_{2}_Parameter.csv", ProductId, one.SN, one.MAC);
                string path = "torsaTix/" + datafilename;
                // NativePathName and ShareTitle are set at this point, so they change even if
                // nothing is written afterwards.
                NativePathName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("{0}_{1}_{2}_Parameter.csv", ProductId, one.SN, one.MAC));
                ShareTitle = "Export datalog file";
                path = NativePathName;
                // Without IMvxFileStoreAsync on the store, nothing is written and false is
                // returned.
                if (fileStore is IMvxFileStoreAsync)
                {
                    fileStore.EnsureFolderExists("torsaTix");
                    if (fileStore.Exists(path))
                        fileStore.DeleteFile(path);

                    // The write goes ahead only if the earlier delete actually removed the file,
                    // or there was none.
                    if (!fileStore.Exists(path))
                    {
                        fileStore.WriteFile(path, stream1 =>
                        {
                            using (var writer = new System.IO.StreamWriter(stream1))
                            {
                                // CurrentCulture again drives number formatting and the delimiter.
                                // All cells are written explicitly, so the header flag plays no
                                // part.
                                var csv = new CsvHelper.CsvWriter(writer, new CsvHelper.Configuration.CsvConfiguration(System.Globalization.CultureInfo.CurrentCulture)
                                {
                                    HasHeaderRecord = true
                                });
                                {
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.NextRecord();

                                    // Identical to the system block of the longer report, except
                                    // that it ends before any module-enable row.
                                    csv.WriteField("System para");
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("PN");
                                    csv.WriteField<UInt32>(one.PN);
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
                                    csv.WriteField<UInt16>(one.ScreenOffTime);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("PowerOffTime");
                                    csv.WriteField<UInt16>(one.PowerOffTime);
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.NextRecord();


                                    // Same row layout as the PTSA block: f1/t1/t2, the
                                    // current/DI/AD table, solution, range, thresholds, product
                                    // and switch rows. All values come from Para1.
                                    csv.WriteField("Chlorophyl-a para");
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("f1");
                                    csv.WriteField<float>(one.Para1.f1);
                                    csv.WriteField("t1");
                                    csv.WriteField<float>(one.Para1.t1);
                                    csv.WriteField("t2");
                                    csv.WriteField<float>(one.Para1.t2);
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    // Two empty cells align the Current, DI and AD titles with the
                                    // value columns of the four light rows below.
                                    csv.WriteField("");
                                    csv.WriteField("");
                                    csv.WriteField("Current");
                                    csv.WriteField("DI");
                                    csv.WriteField("AD");

                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("t365");
                                    // Each light row writes current, DI value and AD value in that
                                    // order, under the header just written.
                                    csv.WriteField<UInt16>(one.Para1.cT365);
                                    csv.WriteField<UInt16>(one.Para1.t365Di);
                                    csv.WriteField<UInt16>(one.Para1.t365d);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("s365");
                                    csv.WriteField<UInt16>(one.Para1.cS365);
                                    csv.WriteField<UInt16>(one.Para1.s365Di);
                                    csv.WriteField<UInt16>(one.Para1.s365d);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("t420");
                                    csv.WriteField<UInt16>(one.Para1.cT420);
                                    csv.WriteField<UInt16>(one.Para1.t420Di);
                                    csv.WriteField<UInt16>(one.Para1.t420d);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("s420");
                                    csv.WriteField<UInt16>(one.Para1.cS420);
                                    csv.WriteField<UInt16>(one.Para1.s420Di);
                                    csv.WriteField<UInt16>(one.Para1.s420d);
                                    csv.NextRecord();
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("Solution");
                                    csv.WriteField<UInt16>(one.Para1.Solution);
                                    csv.WriteField("Cal Info");
                                    // The calibration info string from Para1 is written as-is next
                                    // to the Solution value.
                                    csv.WriteField(one.Para1.PtsaCalInfo);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("Min");
                                    csv.WriteField<float>(one.Para1.MinRange);
                                    csv.WriteField("Max");
                                    csv.WriteField<float>(one.Para1.MaxRange);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("ColorThreshold");
                                    csv.WriteField<float>(one.Para1.ColorThreshold);
                                    csv.WriteField("TurbThreshold");
                                    csv.WriteField<float>(one.Para1.TurbThreshold);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("ProductName");
                                    csv.WriteField(one.Para1.SName);
                                    csv.WriteField("ProductFactor");
                                    csv.WriteField<float>(one.Para1.Ratio);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("S365Switch");
                                    csv.WriteField<UInt16>(one.Para1.S365SwitchGate);
                                    csv.NextRecord();
                                    csv.NextRecord();


                                    // The eight-element arrays are split into two rows of four:
                                    // indices 0 to 3 on the first row and 4 to 7 on the second.
                                    // Both originScmp and gainIndexV therefore need at least eight
                                    // elements, or the write throws and the method returns false.
                                    csv.WriteField("");
                                    // The label cell itself carries the index range the row
                                    // covers, so the following four cells need no separate header
                                    // row.
                                    csv.WriteField("originScmp 1~4:");
                                    csv.WriteField<float>(one.Para2.originScmp[0]);
                                    csv.WriteField<float>(one.Para2.originScmp[1]);
                                    csv.WriteField<float>(one.Para2.originScmp[2]);
                                    csv.WriteField<float>(one.Para2.originScmp[3]);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("originScmp 5~8:");
                                    csv.WriteField<float>(one.Para2.originScmp[4]);
                                    csv.WriteField<float>(one.Para2.originScmp[5]);
                                    csv.WriteField<float>(one.Para2.originScmp[6]);
                                    csv.WriteField<float>(one.Para2.originScmp[7]);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    // gainIndexV uses the same two-row, four-per-row split as
                                    // originScmp.
                                    csv.WriteField("gainIndexV 1~4:");
                                    csv.WriteField<float>(one.Para2.gainIndexV[0]);
                                    csv.WriteField<float>(one.Para2.gainIndexV[1]);
                                    csv.WriteField<float>(one.Para2.gainIndexV[2]);
                                    csv.WriteField<float>(one.Para2.gainIndexV[3]);
                                    csv.NextRecord();
                                    csv.WriteField("");
                                    csv.WriteField("gainIndexV 5~8:");
                                    csv.WriteField<float>(one.Para2.gainIndexV[4]);
                                    csv.WriteField<float>(one.Para2.gainIndexV[5]);
                                    csv.WriteField<float>(one.Para2.gainIndexV[6]);
                                    csv.WriteField<float>(one.Para2.gainIndexV[7]);
                                    csv.NextRecord();
                                    // Flush pushes CsvHelper's buffered output into the
                                    // StreamWriter before the using block disposes it and closes
                                    // the store's stream.
                                    csv.Flush();
                                }
                            }
                        });
                        // True is returned once WriteFile completes without throwing.
                        return true;
                    }

                }

            }
            catch (Exception ex)
            {

            }

            // False covers a non-async store, a file that survived deletion, and any exception
            // thrown in the try block.
            return false;
        }

    }
}
