/*
 * Exports device data to CSV files in the application's base directory, with one method per record
 * type: an LSP100 data log, SP200 parameters, pH/ORP module parameters and LSP100 parameters. Each
 * method builds a "<ProductId>_<serial>_<MAC>_<kind>.csv" name and stores the absolute path in the
 * shared NativePathName property, setting ShareTitle alongside it. It then resolves the MvvmCross
 * file store, deletes any file already at that path and writes a new one through a CsvHelper
 * writer inside the store's WriteFile callback. The sheets are laid out by hand: blank rows
 * separate titled sections, label/value pairs take one row each, and lists become a header row
 * followed by one row per item. Each method returns true once WriteFile returns. It returns false
 * when the store lacks IMvxFileStoreAsync, when the old file is still present after deletion, or
 * when any exception reaches its catch.
 */
using CsvHelper;
using CsvHelper.Configuration;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.File;
using System;
using System.Globalization;
using System.IO;
using torsaTix.Core;

namespace torsaTix.PC.ViewModels
{
    public partial class ModebusDeviceTabCsvViewModel : ModbusDeviceTabViewModel
    {
        /// <summary>
        /// Writes one LSP100 data log to "&lt;ProductId&gt;_&lt;SN&gt;_&lt;MAC&gt;_Datalog.csv".
        /// The file has the shared "System para" block, then a "Datalog" section holding an entry
        /// count and a table with one row per LogList entry. Unlike the parameter exports, the name
        /// ends in "_Datalog", so it never replaces a parameter file for the same device.
        /// </summary>
        public bool CsvLSP100DatalogSave(LSP100Datalogs one)
        {
            // Everything sits inside the try, including building the name. If one is null, the
            // first read of one.SN throws NullReferenceException, which ends as false before
            // NativePathName or ShareTitle are changed.
            try
            {
                // The store is looked up in the MvvmCross IoC container on every call. If the file
                // plugin is not registered, Resolve throws and the method returns false.
                MvvmCross.Plugin.File.IMvxFileStore fileStore = MvvmCross.Mvx.Resolve<MvvmCross.Plugin.File.IMvxFileStore>();

                // string.Format writes a null argument as an empty string. For example, ProductId
                // "X", SN "42" and MAC "M1" give "X_42_M1_Datalog.csv", while a null SN gives
                // "X__M1_Datalog.csv".
                string path2 = string.Format("{0}_{1}_{2}_Datalog.csv", ProductId, one.SN, one.MAC);
                string filePath1 = "torsaTix" + "/" + path2;
                // The same file name is joined to the application's base directory. NativePathName
                // is assigned here, before the file store is checked, so it holds this path even
                // on calls that write nothing and return false.
                NativePathName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("{0}_{1}_{2}_Datalog.csv", ProductId, one.SN, one.MAC));
                // ShareTitle is set together with NativePathName, so both change on every call
                // that gets past building the name.
                ShareTitle = "Export datalog file";
                // From here on, every Exists, DeleteFile and WriteFile call receives the absolute
                // path under the base directory.
                filePath1 = NativePathName;
                // Only a store that also implements IMvxFileStoreAsync continues. For any other
                // store the method writes nothing and falls through to return false.
                if (fileStore is MvvmCross.Plugin.File.IMvxFileStoreAsync)
                {
                    // This ensures a "torsaTix" folder relative to the file store. The CSV itself
                    // is written to the absolute filePath1.
                    fileStore.EnsureFolderExists("torsaTix");
                    // An earlier export for the same ProductId, SN and MAC is deleted first, so
                    // each successful call leaves only the latest data log at that path.
                    if (fileStore.Exists(filePath1))
                    {
                        fileStore.DeleteFile(filePath1);
                    }
                    // The write happens only if the path is now free. If the file still exists
                    // after DeleteFile, nothing is written and the method returns false.
                    if (!fileStore.Exists(filePath1))
                    {
                        // All CSV content is produced inside this callback, which WriteFile
                        // invokes with the stream for filePath1.
                        fileStore.WriteFile(filePath1, (stream1) =>
                        {

                            // When the using block ends, disposing the StreamWriter flushes its
                            // buffered text into stream1 and, because leaveOpen is not set, also
                            // closes stream1.
                            using (var streamWriter = new StreamWriter(stream1))
                            {
                                // CurrentCulture controls how numbers and dates are formatted, so
                                // a value such as 1.5 appears as "1,5" on a machine whose culture
                                // uses a decimal comma. HasHeaderRecord only affects headers that
                                // CsvHelper writes automatically for WriteRecords, which is not
                                // called here, so every header row in this file is written
                                // explicitly.
                                var csvWriter = new CsvWriter(streamWriter, new CsvConfiguration(CultureInfo.CurrentCulture)
                                {
                                    HasHeaderRecord = true,
                                });

                                {
                                    // NextRecord ends the current row, and with no fields pending
                                    // it emits an empty row. These three calls therefore produce
                                    // blank rows 1–3, and "System para" lands in column A of row
                                    // 4.
                                    csvWriter.NextRecord();
                                    csvWriter.NextRecord();
                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("System para");

                                    // The first call ends the title row and the second adds blank
                                    // row 5. PN then goes in row 6.
                                    csvWriter.NextRecord();
                                    csvWriter.NextRecord();
                                    // Each label/value row starts with an empty field, so labels
                                    // sit in column B and values in column C.
                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("PN");
                                    csvWriter.WriteField(one.PN);
                                    csvWriter.NextRecord();

                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("SN");
                                    csvWriter.WriteField(one.SN);
                                    csvWriter.NextRecord();

                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("Bluetooth MAC");
                                    csvWriter.WriteField(one.MAC);
                                    csvWriter.NextRecord();

                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("Time");
                                    csvWriter.WriteField(one.time);
                                    csvWriter.NextRecord();

                                    // This extra empty row separates the identity rows (PN to
                                    // Time, rows 6–9) from the device information rows, which
                                    // start at row 11.
                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("Device Name");
                                    csvWriter.WriteField(one.SysDeviceName);
                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("HardVersion");
                                    csvWriter.WriteField(one.SysHardVersion);
                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("SoftVersion");
                                    csvWriter.WriteField(one.SysSoftVersion);
                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("ScreenTime");
                                    csvWriter.WriteField(one.ScreenOffTime);
                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("PowerOffTime");
                                    csvWriter.WriteField(one.PowerOffTime);
                                }
                                // The first of these three calls ends the PowerOffTime row, which
                                // the inner block leaves open. The other two add two blank rows
                                // before the "Datalog" title.
                                csvWriter.NextRecord();
                                csvWriter.NextRecord();
                                csvWriter.NextRecord();
                                csvWriter.WriteField("Datalog");
                                csvWriter.NextRecord();
                                csvWriter.NextRecord();
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("Num");
                                // The value written is LogList.Count itself, so the "Num" value
                                // always equals the number of data rows written below.
                                csvWriter.WriteField(one.LogList.Count);
                                csvWriter.NextRecord();
                                // Two empty fields push the table header to start in column C. The
                                // row is left open for the loop to close.
                                csvWriter.WriteField("");
                                csvWriter.WriteField("");
                                csvWriter.WriteField("Index");
                                csvWriter.WriteField("Time");
                                csvWriter.WriteField("Level");
                                csvWriter.WriteField("Battery(V)");

                                for (var i = 0; i < one.LogList.Count; i++)
                                {
                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("");
                                    // These four values must stay in the same order as the header
                                    // labels Index, Time, Level and Battery(V), because columns
                                    // are matched only by position.
                                    csvWriter.WriteField(one.LogList[i].Index);
                                    csvWriter.WriteField(one.LogList[i].Time);
                                    csvWriter.WriteField(one.LogList[i].Level);
                                    csvWriter.WriteField(one.LogList[i].Battery);
                                }
                                // Ends the last data row, or the header row when LogList is empty.
                                csvWriter.NextRecord();

                            }
                        });
                        // True means only that WriteFile returned without throwing. The written
                        // file is not read back or checked.
                        return true;
                    }
                }
            }
            catch (Exception e1)
            {
 
            }
            // Reached when the store lacks IMvxFileStoreAsync, when the old file could not be
            // removed, or after any exception caught above.
            return false;
        }

        /// <summary>
        /// Writes SP200 parameters to "&lt;ProductId&gt;_&lt;SN&gt;_&lt;MAC&gt;_Parameter.csv". The
        /// sections are the shared "System para" block, a "Led Info" table, a "Method" block of
        /// single values and a wide table with one row per entry in MethodList. CsvLSP100ParaSave
        /// uses the same name pattern, so for equal ProductId, SN and MAC each export replaces the
        /// other's file.
        /// </summary>
        public bool CsvSP200ParaSave(CsvSP200Para one)
        {
            // A null one, or a null ColorPara, LedInfo or MethodList when the callback reaches it,
            // throws NullReferenceException. If that exception reaches the catch, the method
            // returns false.
            try
            {
                MvvmCross.Plugin.File.IMvxFileStore fileStore = MvvmCross.Mvx.Resolve<MvvmCross.Plugin.File.IMvxFileStore>();
                // The name is built as in the data log export, with "_Parameter" in place of
                // "_Datalog". A null SN or MAC becomes an empty segment.
                string path2 = string.Format("{0}_{1}_{2}_Parameter.csv", ProductId, one.SN, one.MAC);
                string filePath1 = "torsaTix" + "/" + path2;
                // NativePathName is set to the base directory plus the file name before any
                // file-store check, so it changes even when nothing is written.
                NativePathName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("{0}_{1}_{2}_Parameter.csv", ProductId, one.SN, one.MAC));
                // ShareTitle is given the same text that the data log export uses.
                ShareTitle = "Export datalog file";
                // The file-store calls below act on this absolute path.
                filePath1 = NativePathName;
                // Stores without IMvxFileStoreAsync skip the write and fall through to false.
                if (fileStore is MvvmCross.Plugin.File.IMvxFileStoreAsync)
                {
                    // The ensured folder is relative to the store, while filePath1 is absolute.
                    fileStore.EnsureFolderExists("torsaTix");
                    // A previous parameter file at this path is removed, so the new export does
                    // not sit next to stale data.
                    if (fileStore.Exists(filePath1))
                    {
                        fileStore.DeleteFile(filePath1);
                    }
                    // If deletion left the file in place, no write happens and the result is
                    // false.
                    if (!fileStore.Exists(filePath1))
                    {
                        // WriteFile supplies the stream for filePath1, and the whole sheet is
                        // built inside this callback.
                        fileStore.WriteFile(filePath1, (stream1) =>
                        {

                            // Disposing this writer flushes the CSV text into stream1 and closes
                            // the stream.
                            using (var streamWriter = new StreamWriter(stream1))
                            {
                                // Values are formatted with the current culture. HasHeaderRecord
                                // has no effect here because WriteRecords is never called.
                                var csvWriter = new CsvWriter(streamWriter, new CsvConfiguration(CultureInfo.CurrentCulture)
                                {
                                    HasHeaderRecord = true,
                                });

                                {
                                    // Rows 1–15 follow the same layout as the data log export:
                                    // three blank rows, the title, a blank row, PN to Time, a
                                    // blank row, then Device Name to PowerOffTime.
                                    csvWriter.NextRecord();
                                    csvWriter.NextRecord();
                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("System para");

                                    csvWriter.NextRecord();
                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("PN");
                                    csvWriter.WriteField(one.PN);
                                    csvWriter.NextRecord();

                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("SN");
                                    csvWriter.WriteField(one.SN);
                                    csvWriter.NextRecord();

                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("Bluetooth MAC");
                                    csvWriter.WriteField(one.MAC);
                                    csvWriter.NextRecord();

                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("Time");
                                    csvWriter.WriteField(one.time);
                                    csvWriter.NextRecord();

                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("Device Name");
                                    csvWriter.WriteField(one.SysDeviceName);
                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("HardVersion");
                                    csvWriter.WriteField(one.SysHardVersion);
                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("SoftVersion");
                                    csvWriter.WriteField(one.SysSoftVersion);
                                    csvWriter.NextRecord();

                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("ScreenTime");
                                    csvWriter.WriteField(one.ScreenOffTime);
                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("PowerOffTime");
                                    csvWriter.WriteField(one.PowerOffTime);
                                }
                                // This ends the PowerOffTime row left open above. The next two
                                // calls add two blank rows before the "Led Info" title.
                                csvWriter.NextRecord();
                                csvWriter.NextRecord();
                                csvWriter.NextRecord();
                                csvWriter.WriteField("Led Info");
                                csvWriter.NextRecord();
                                // A single blank row follows the title. The header then fills
                                // columns B to I, and its labels "Wave" and "PD" head the LedWave
                                // and PdNum values.
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("LedNum");
                                csvWriter.WriteField("Wave");
                                csvWriter.WriteField("PD");
                                csvWriter.WriteField("Current");
                                csvWriter.WriteField("ADMin");
                                csvWriter.WriteField("ADMax");
                                csvWriter.WriteField("pd_dark");
                                csvWriter.WriteField("pd_ad");


                                // The loop ends the previous row (the header on the first pass)
                                // before writing each LED. LED rows start in column B with one
                                // leading empty field, one column left of the data log table.
                                for (var i = 0; i < one.LedInfo.Count; i++)
                                {
                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("");
                                    // Values are matched to the header only by position, so any
                                    // new LED column must be added to both the header and this
                                    // loop in the same place.
                                    csvWriter.WriteField(one.LedInfo[i].LedNum);
                                    csvWriter.WriteField(one.LedInfo[i].LedWave);
                                    csvWriter.WriteField(one.LedInfo[i].PdNum);
                                    csvWriter.WriteField(one.LedInfo[i].LedCurrent);
                                    csvWriter.WriteField(one.LedInfo[i].AdMin);
                                    csvWriter.WriteField(one.LedInfo[i].AdMax);
                                    csvWriter.WriteField(one.LedInfo[i].pd_dark);
                                    csvWriter.WriteField(one.LedInfo[i].pd_ad);
                                }

                                // Ends the last LED row, or the header if LedInfo is empty. The
                                // next two calls add two blank rows before the "Method" title.
                                csvWriter.NextRecord();
                                csvWriter.NextRecord();
                                csvWriter.NextRecord();
                                csvWriter.WriteField("Method");
                                // This only ends the title row. Unlike the other sections, no
                                // blank row follows before the first value row.
                                csvWriter.NextRecord();


                                // The method-level values that follow use the same layout as the
                                // system block: an empty column A, the label in column B and the
                                // value in column C.
                                csvWriter.WriteField("");
                                csvWriter.WriteField("CurMethod ID");
                                csvWriter.WriteField(one.ColorPara.CurMethodId);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("LastMethod ID");
                                csvWriter.WriteField(one.ColorPara.LastMethodId);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("Unit Index");
                                csvWriter.WriteField(one.ColorPara.UnitIndex);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("Unit");
                                // The Unit row holds four values in columns C to F. Each one is
                                // passed through ModbusUtility.ConvertCharToString before it is
                                // written.
                                csvWriter.WriteField(global::Modbus.Utility.ModbusUtility.ConvertCharToString(one.ColorPara.unit0));
                                csvWriter.WriteField(global::Modbus.Utility.ModbusUtility.ConvertCharToString(one.ColorPara.unit1));
                                csvWriter.WriteField(global::Modbus.Utility.ModbusUtility.ConvertCharToString(one.ColorPara.unit2));
                                csvWriter.WriteField(global::Modbus.Utility.ModbusUtility.ConvertCharToString(one.ColorPara.unit3));
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("MethodNum");
                                // MethodNum is taken from ColorPara and is written independently
                                // of MethodList. Unlike the data log's "Num", the shown code does
                                // not tie it to the number of method rows below.
                                csvWriter.WriteField(one.ColorPara.MethodNum);

                                // The first call ends the MethodNum row and the second adds one
                                // blank row before the method table header.
                                csvWriter.NextRecord();
                                csvWriter.NextRecord();
                                // The header has 58 labels starting in column B. The loop below
                                // writes 58 values per method in the same order; the labels
                                // formNFactor head the formcoefficientN values.
                                csvWriter.WriteField("");
                                csvWriter.WriteField("Index");
                                csvWriter.WriteField("Id");
                                csvWriter.WriteField("Name");
                                csvWriter.WriteField("time1");
                                csvWriter.WriteField("time2");
                                csvWriter.WriteField("time3");
                                csvWriter.WriteField("max");
                                csvWriter.WriteField("slope");
                                csvWriter.WriteField("intercept");
                                csvWriter.WriteField("defSlope");
                                csvWriter.WriteField("defIntercept");
                                csvWriter.WriteField("currentabsb");
                                csvWriter.WriteField("sampleConcAbsbHigh");
                                csvWriter.WriteField("sampleConcAbsbLow");
                                csvWriter.WriteField("AbsbHigh");
                                csvWriter.WriteField("AbsbLow");
                                csvWriter.WriteField("absbresult");
                                csvWriter.WriteField("FormCount");
                                csvWriter.WriteField("FormIndex");
                                csvWriter.WriteField("form1");
                                csvWriter.WriteField("form1Factor");
                                csvWriter.WriteField("form2");
                                csvWriter.WriteField("form2Factor");
                                csvWriter.WriteField("form3");
                                csvWriter.WriteField("form3Factor");
                                csvWriter.WriteField("form4");
                                csvWriter.WriteField("form4Factor");
                                // LedChannelCount is followed by six fixed groups of five columns
                                // (LedNum, PdCh, zeroPdValue, samplePdValue, absb).
                                csvWriter.WriteField("LedChannelCount");
                                csvWriter.WriteField("LedNum1");
                                csvWriter.WriteField("PdCh1");
                                csvWriter.WriteField("zeroPdValue1");
                                csvWriter.WriteField("samplePdValue1");
                                csvWriter.WriteField("absb1");
                                csvWriter.WriteField("LedNum2");
                                csvWriter.WriteField("PdCh2");
                                csvWriter.WriteField("zeroPdValue2");
                                csvWriter.WriteField("samplePdValue2");
                                csvWriter.WriteField("absb2");
                                csvWriter.WriteField("LedNum3");
                                csvWriter.WriteField("PdCh3");
                                csvWriter.WriteField("zeroPdValue3");
                                csvWriter.WriteField("samplePdValue3");
                                csvWriter.WriteField("absb3");
                                csvWriter.WriteField("LedNum4");
                                csvWriter.WriteField("PdCh4");
                                csvWriter.WriteField("zeroPdValue4");
                                csvWriter.WriteField("samplePdValue4");
                                csvWriter.WriteField("absb4");
                                csvWriter.WriteField("LedNum5");
                                csvWriter.WriteField("PdCh5");
                                csvWriter.WriteField("zeroPdValue5");
                                csvWriter.WriteField("samplePdValue5");
                                csvWriter.WriteField("absb5");
                                csvWriter.WriteField("LedNum6");
                                csvWriter.WriteField("PdCh6");
                                csvWriter.WriteField("zeroPdValue6");
                                csvWriter.WriteField("samplePdValue6");
                                csvWriter.WriteField("absb6");
                                // Each method row is written with the same close-then-write
                                // pattern as the LED table, so an empty MethodList leaves only the
                                // header.
                                for (var i = 0; i < one.MethodList.Count; i++)
                                {
                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("");
                                    csvWriter.WriteField(one.MethodList[i].Index);
                                    csvWriter.WriteField(one.MethodList[i].methodId);
                                    csvWriter.WriteField(one.MethodList[i].sName);
                                    csvWriter.WriteField(one.MethodList[i].timeCount1);
                                    csvWriter.WriteField(one.MethodList[i].timeCount2);
                                    csvWriter.WriteField(one.MethodList[i].timeCount3);
                                    csvWriter.WriteField(one.MethodList[i].max);
                                    csvWriter.WriteField(one.MethodList[i].slope);
                                    csvWriter.WriteField(one.MethodList[i].intercept);
                                    csvWriter.WriteField(one.MethodList[i].defSlope);
                                    csvWriter.WriteField(one.MethodList[i].defIntercept);
                                    csvWriter.WriteField(one.MethodList[i].currentabsb);
                                    csvWriter.WriteField(one.MethodList[i].sampleConcAbsbHigh);
                                    csvWriter.WriteField(one.MethodList[i].sampleConcAbsbLow);
                                    csvWriter.WriteField(one.MethodList[i].AbsbHigh);
                                    csvWriter.WriteField(one.MethodList[i].AbsbLow);
                                    csvWriter.WriteField(one.MethodList[i].absbresult);
                                    csvWriter.WriteField(one.MethodList[i].Form_Count);
                                    csvWriter.WriteField(one.MethodList[i].FormIndex);
                                    csvWriter.WriteField(one.MethodList[i].form1);
                                    csvWriter.WriteField(one.MethodList[i].formcoefficient1);
                                    csvWriter.WriteField(one.MethodList[i].form2);
                                    csvWriter.WriteField(one.MethodList[i].formcoefficient2);
                                    csvWriter.WriteField(one.MethodList[i].form3);
                                    csvWriter.WriteField(one.MethodList[i].formcoefficient3);
                                    csvWriter.WriteField(one.MethodList[i].form4);
                                    csvWriter.WriteField(one.MethodList[i].formcoefficient4);

                                    // All six LED/PD groups are written for every method, whatever
                                    // its LedChannelCount value. The header column count therefore
                                    // stays constant at 58.
                                    csvWriter.WriteField(one.MethodList[i].LedChannelCount);
                                    csvWriter.WriteField(one.MethodList[i].LedNum1);
                                    csvWriter.WriteField(one.MethodList[i].PdCh1);
                                    csvWriter.WriteField(one.MethodList[i].zeroPdValue1);
                                    csvWriter.WriteField(one.MethodList[i].samplePdValue1);
                                    csvWriter.WriteField(one.MethodList[i].absb1);
                                    csvWriter.WriteField(one.MethodList[i].LedNum2);
                                    csvWriter.WriteField(one.MethodList[i].PdCh2);
                                    csvWriter.WriteField(one.MethodList[i].zeroPdValue2);
                                    csvWriter.WriteField(one.MethodList[i].samplePdValue2);
                                    csvWriter.WriteField(one.MethodList[i].absb2);
                                    csvWriter.WriteField(one.MethodList[i].LedNum3);
                                    csvWriter.WriteField(one.MethodList[i].PdCh3);
                                    csvWriter.WriteField(one.MethodList[i].zeroPdValue3);
                                    csvWriter.WriteField(one.MethodList[i].samplePdValue3);
                                    csvWriter.WriteField(one.MethodList[i].absb3);
                                    csvWriter.WriteField(one.MethodList[i].LedNum4);
                                    csvWriter.WriteField(one.MethodList[i].PdCh4);
                                    csvWriter.WriteField(one.MethodList[i].zeroPdValue4);
                                    csvWriter.WriteField(one.MethodList[i].samplePdValue4);
                                    csvWriter.WriteField(one.MethodList[i].absb4);
                                    csvWriter.WriteField(one.MethodList[i].LedNum5);
                                    csvWriter.WriteField(one.MethodList[i].PdCh5);
                                    csvWriter.WriteField(one.MethodList[i].zeroPdValue5);
                                    csvWriter.WriteField(one.MethodList[i].samplePdValue5);
                                    csvWriter.WriteField(one.MethodList[i].absb5);
                                    csvWriter.WriteField(one.MethodList[i].LedNum6);
                                    csvWriter.WriteField(one.MethodList[i].PdCh6);
                                    csvWriter.WriteField(one.MethodList[i].zeroPdValue6);
                                    csvWriter.WriteField(one.MethodList[i].samplePdValue6);
                                    csvWriter.WriteField(one.MethodList[i].absb6);
                                }
                                // Ends the last method row, or the header when MethodList is
                                // empty.
                                csvWriter.NextRecord();

                            }

                        });
                        // Success means only that WriteFile returned without an exception.
                        return true;
                    }
                }
            }
            catch (Exception e1)
            {

            }
            // Reached when the store check fails, when the old file could not be removed, or when
            // an exception was caught.
            return false;
        }

        /// <summary>
        /// Writes pH/ORP module parameters to
        /// "&lt;ProductId&gt;_&lt;SSerial&gt;_&lt;MAC&gt;_Parameter.csv", taking the serial and
        /// other identity values from one.Sys. The system block has only PN to SoftVersion, with no
        /// ScreenTime or PowerOffTime rows. It is followed by a "Module parameter" section of
        /// label/value rows split into small groups by blank rows.
        /// </summary>
        public bool CsvpHOrpModuleParaSave(CsvpHorpModulePara one)
        {
            // one and one.Sys are read while the name is built, so a null for either throws here
            // and ends as false before NativePathName changes.
            try
            {
                MvvmCross.Plugin.File.IMvxFileStore fileStore = MvvmCross.Mvx.Resolve<MvvmCross.Plugin.File.IMvxFileStore>();

                // The serial segment comes from Sys.SSerial rather than an SN property. For
                // example, ProductId "X", SSerial "42" and MAC "M1" give "X_42_M1_Parameter.csv".
                string path2 = string.Format("{0}_{1}_{2}_Parameter.csv", ProductId, (one.Sys.SSerial), one.MAC);
                string filePath1 = "torsaTix" + "/" + path2;
                // NativePathName is set before the store check, so it points at this file even on
                // calls that return false.
                NativePathName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("{0}_{1}_{2}_Parameter.csv", ProductId, (one.Sys.SSerial), one.MAC));
                ShareTitle = "Export datalog file";
                filePath1 = NativePathName;
                // As in the other exporters, only an IMvxFileStoreAsync store leads to a write.
                if (fileStore is MvvmCross.Plugin.File.IMvxFileStoreAsync)
                {
                    fileStore.EnsureFolderExists("torsaTix");
                    // The old file is deleted first. If it survives, the check below skips the
                    // write and the method returns false.
                    if (fileStore.Exists(filePath1))
                    {
                        fileStore.DeleteFile(filePath1);
                    }
                    if (!fileStore.Exists(filePath1))
                    {
                        // The sheet is written into the stream that WriteFile passes to this
                        // callback.
                        fileStore.WriteFile(filePath1, (stream1) =>
                        {

                            // Disposing this writer flushes the written text into stream1 and
                            // closes it.
                            using (var streamWriter = new StreamWriter(stream1))
                            {
                                // Number formatting follows the current culture. HasHeaderRecord
                                // does not apply because every header row is written explicitly.
                                var csvWriter = new CsvWriter(streamWriter, new CsvConfiguration(CultureInfo.CurrentCulture)
                                {
                                    HasHeaderRecord = true,
                                });

                                {
                                    csvWriter.NextRecord();
                                    csvWriter.NextRecord();
                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("System para");

                                    csvWriter.NextRecord();
                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("PN");
                                    // PN, SN and the device fields come from one.Sys, while the
                                    // MAC and time come from one itself.
                                    csvWriter.WriteField(one.Sys.ProductNumber);
                                    csvWriter.NextRecord();

                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("SN");
                                    csvWriter.WriteField(one.Sys.SSerial);
                                    csvWriter.NextRecord();

                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("Bluetooth MAC");
                                    csvWriter.WriteField(one.MAC);
                                    csvWriter.NextRecord();

                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("Time");
                                    csvWriter.WriteField(one.time);
                                    csvWriter.NextRecord();

                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("Device Name");
                                    csvWriter.WriteField(one.Sys.SDeviceName);
                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("HardVersion");
                                    csvWriter.WriteField(one.Sys.SHardVersion);
                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("SoftVersion");
                                    csvWriter.WriteField(one.Sys.SSoftVersion);
                                }
                                // The first call ends the SoftVersion row. The remaining three add
                                // three blank rows, one more than the other exporters place before
                                // their second section.
                                csvWriter.NextRecord();
                                csvWriter.NextRecord();
                                csvWriter.NextRecord();
                                csvWriter.NextRecord();
                                csvWriter.WriteField("Module parameter");
                                csvWriter.NextRecord();
                                // One blank row follows the title. The groups are then pH
                                // gain/intercept plus ORP (6 rows), calibration voltages (3), BTLE
                                // and battery (4), temperature (3), and RunTime with PowerOffTime
                                // (2), with one blank row between groups.
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("pHGainAcid");
                                csvWriter.WriteField(one.Para.pHGainAcid);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("pHInterceptAcid");
                                csvWriter.WriteField(one.Para.pHInterceptAcid);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("pHGainBase");
                                csvWriter.WriteField(one.Para.pHGainBase);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("pHInterceptBase");
                                csvWriter.WriteField(one.Para.pHInterceptBase);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("orpSlope");
                                csvWriter.WriteField(one.Para.orpSlope);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("orpSolution");
                                csvWriter.WriteField(one.Para.orpSolution);

                                // Ends the orpSolution row and adds the blank row that separates
                                // the calibration voltage group.
                                csvWriter.NextRecord();
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("pH7CalibVoltage");
                                csvWriter.WriteField(one.Para.pH7CalibVoltage);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("pH4CalibVoltage");
                                csvWriter.WriteField(one.Para.pH4CalibVoltage);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("pH10CalibVoltage");
                                csvWriter.WriteField(one.Para.pH10CalibVoltage);
                                // Ends the pH10CalibVoltage row and adds a blank row before the
                                // BTLE and battery group.
                                csvWriter.NextRecord();
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("BTLEConfigFlag");
                                csvWriter.WriteField(one.Para.BTLEConfigFlag);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("BTLEWorkMode");
                                csvWriter.WriteField(one.Para.BTLEWorkMode);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("BatteryLowVoltage10");
                                csvWriter.WriteField(one.Para.BatteryLowVoltage10);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("BatteryVoltage");
                                csvWriter.WriteField(one.Para.BatteryVoltage);
                                // Ends the BatteryVoltage row and adds a blank row before the
                                // temperature group.
                                csvWriter.NextRecord();
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("TempRtdCurrent");
                                csvWriter.WriteField(one.Para.TempRtdCurrent);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("TempR0");
                                csvWriter.WriteField(one.Para.TempR0);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("TempRtda");
                                csvWriter.WriteField(one.Para.TempRtda);

                                // Ends the TempRtda row and adds a blank row before the run-time
                                // group.
                                csvWriter.NextRecord();
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("RunTime");
                                csvWriter.WriteField(one.Para.RunTime);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("");
                                csvWriter.WriteField("PowerOffTime");
                                csvWriter.WriteField(one.Para.PowerOffTime);

                            }

                        });
                        // True means WriteFile returned. The content is not verified.
                        return true;
                    }
                }
            }
            catch (Exception e1)
            {
 
            }
            // Reached after a failed store check, an old file that could not be removed, or a
            // caught exception.
            return false;
        }

        /// <summary>
        /// Writes LSP100 parameters to "&lt;ProductId&gt;_&lt;SN&gt;_&lt;MAC&gt;_Parameter.csv",
        /// using the same system block as the data log export followed by a "parameter" section.
        /// CsvSP200ParaSave builds the same name, so with equal ProductId, SN and MAC the two
        /// exports overwrite each other.
        /// </summary>
        public bool CsvLSP100ParaSave(CsvLSP100Para one)
        {
            // A null one, or a null one.Para once the callback reaches it, throws. If that
            // exception reaches the catch, the method returns false.
            try
            {
                MvvmCross.Plugin.File.IMvxFileStore fileStore = MvvmCross.Mvx.Resolve<MvvmCross.Plugin.File.IMvxFileStore>();

                // A null SN or MAC adds an empty segment to the name, as in the other exporters.
                string path2 = string.Format("{0}_{1}_{2}_Parameter.csv", ProductId, one.SN, one.MAC);
                string filePath1 = "torsaTix" + "/" + path2;
                // NativePathName is updated here, before the store is checked, so it changes even
                // when no file is written.
                NativePathName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("{0}_{1}_{2}_Parameter.csv", ProductId, one.SN, one.MAC));
                ShareTitle = "Export datalog file";
                filePath1 = NativePathName;
                // Any store that does not implement IMvxFileStoreAsync produces no file and a
                // false result.
                if (fileStore is MvvmCross.Plugin.File.IMvxFileStoreAsync)
                {
                    fileStore.EnsureFolderExists("torsaTix");
                    // The old export is deleted first, and the write below runs only if the path
                    // is then free.
                    if (fileStore.Exists(filePath1))
                    {
                        fileStore.DeleteFile(filePath1);
                    }
                    if (!fileStore.Exists(filePath1))
                    {
                        // WriteFile calls this callback with the stream that the whole sheet is
                        // written to.
                        fileStore.WriteFile(filePath1, (stream1) =>
                        {

                            // Disposing this writer flushes the text and closes stream1.
                            using (var streamWriter = new StreamWriter(stream1))
                            {
                                // Values are formatted with the current culture. HasHeaderRecord
                                // is irrelevant because no automatic header is written.
                                var csvWriter = new CsvWriter(streamWriter, new CsvConfiguration(CultureInfo.CurrentCulture)
                                {
                                    HasHeaderRecord = true,
                                });

                                {
                                    // Rows 1–15 repeat the system block layout used by the data
                                    // log and SP200 exports.
                                    csvWriter.NextRecord();
                                    csvWriter.NextRecord();
                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("System para");

                                    csvWriter.NextRecord();
                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("PN");
                                    csvWriter.WriteField(one.PN);
                                    csvWriter.NextRecord();

                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("SN");
                                    csvWriter.WriteField(one.SN);
                                    csvWriter.NextRecord();

                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("Bluetooth MAC");
                                    csvWriter.WriteField(one.MAC);
                                    csvWriter.NextRecord();

                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("Time");
                                    csvWriter.WriteField(one.time);
                                    csvWriter.NextRecord();

                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("Device Name");
                                    csvWriter.WriteField(one.SysDeviceName);
                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("HardVersion");
                                    csvWriter.WriteField(one.SysHardVersion);
                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("SoftVersion");
                                    csvWriter.WriteField(one.SysSoftVersion);
                                    csvWriter.NextRecord();

                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("ScreenTime");
                                    csvWriter.WriteField(one.ScreenOffTime);
                                    csvWriter.NextRecord();
                                    csvWriter.WriteField("");
                                    csvWriter.WriteField("PowerOffTime");
                                    csvWriter.WriteField(one.PowerOffTime);
                                }
                                // Ends the PowerOffTime row and adds two blank rows before the
                                // "parameter" title.
                                csvWriter.NextRecord();
                                csvWriter.NextRecord();
                                csvWriter.NextRecord();
                                csvWriter.WriteField("parameter");
                                csvWriter.NextRecord();
                                // Adds one blank row after the title.
                                csvWriter.NextRecord();
                                // Unlike every other label/value section, these rows have no
                                // leading empty field, so labels sit in column A and values in
                                // column B.
                                csvWriter.WriteField("Height");
                                csvWriter.WriteField(one.Para.Height);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("Temperature");
                                csvWriter.WriteField(one.Para.Temperature);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("BTLEMac");
                                // BTLEMac and BTLEVersion are passed through
                                // ModbusUtility.ConvertCharToString. The other values are written
                                // as they are, formatted by the current culture.
                                csvWriter.WriteField(global::Modbus.Utility.ModbusUtility.ConvertCharToString(one.Para.BTLEMac));
                                csvWriter.NextRecord();
                                csvWriter.WriteField("BTLEVersion");
                                csvWriter.WriteField(global::Modbus.Utility.ModbusUtility.ConvertCharToString(one.Para.BTLEVersion));
                                csvWriter.NextRecord();
                                csvWriter.WriteField("BTLEWorkMode");
                                csvWriter.WriteField(one.Para.BTLEWorkMode);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("UnitFlag");
                                csvWriter.WriteField(one.Para.UnitFlag);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("SectionalArea");
                                csvWriter.WriteField(one.Para.SectionalArea);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("BucketMaxHeight");
                                csvWriter.WriteField(one.Para.BucketMaxHeight);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("BucketMinHeight");
                                csvWriter.WriteField(one.Para.BucketMinHeight);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("Density");
                                csvWriter.WriteField(one.Para.Density);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("Hex4mA");
                                csvWriter.WriteField(one.Para.Hex4mA);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("Hex20mA");
                                csvWriter.WriteField(one.Para.Hex20mA);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("MeasurePeriod");
                                csvWriter.WriteField(one.Para.MeasurePeriod);
                                csvWriter.NextRecord();
                                csvWriter.WriteField("LogPeriod");
                                csvWriter.WriteField(one.Para.LogPeriod);
                                // Ends the LogPeriod row, the last row of the sheet.
                                csvWriter.NextRecord();
                            }

                        });
                        // A true result means WriteFile returned without throwing.
                        return true;
                    }
                }
            }
            catch (Exception e1)
            {
 
            }
            // Reached when no write happened or an exception was caught.
            return false;
        }
    }
}
