/*
 * Keeps calibration and device records in CSV files named after ProductId, placed in the
 * application's base directory, using the file store resolved from the MvvmCross container. Each
 * record kind has a pair of methods. The loader rebuilds a list property from its file. The adder
 * calls the loader first, then takes one of three paths: it creates the file with a header and the
 * new row, rewrites the whole file when a row with the same SN and PN exists, or appends a single
 * row. Each method sets NativePathName and ShareTitle as it runs. Exceptions are caught and
 * reported only as a false return. CsvPtsaInfoSave instead writes one key/value report file per SN
 * and MAC, replacing any earlier one.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using CsvHelper;
using CsvHelper.Configuration;
using System.Globalization;
using MvvmCross.Plugin.File;
using MvvmCross;
using Newtonsoft.Json;
using torsaTix.Core;
using torsaTix.Model;
using torsaTix.Modbus;
using ReactiveUI.Legacy;


namespace torsaTix.PC.ViewModels
{
    public partial class ModebusDeviceTabCsvViewModel : ModbusDeviceTabViewModel
    {
        string _PtsaLogCSVFilePath = string.Empty;
        string _CsvPtsaParaLogCSVFilePath = string.Empty;
        /// <summary>
        /// Adds no state of its own; name, device and id all go straight to the base constructor.
        /// </summary>
        public ModebusDeviceTabCsvViewModel(string name,
                                         ModbusRtuDevice device, ProductId id) : base(name, device, id)
        {
        }
        /// <summary>
        /// Reloads TemperatureCalList from "&lt;ProductId&gt;-TempertureCal.csv" in the base
        /// directory. Returns true when the file was parsed or does not exist; in the missing case
        /// the list is left empty. Returns false when the file store lacks the async interface or
        /// an exception occurs. CsvTemperatureCalAddOne relies on this call to learn which rows
        /// already exist.
        /// </summary>
        public bool CsvGetTemperatureCalLog()
        {
            try
            {
                // The store comes from the MvvmCross service locator, so the container must have
                // an IMvxFileStore registered before this runs.
                IMvxFileStore fileStore = Mvx.Resolve<IMvxFileStore>();
                string Filename = string.Format("{0}-TempertureCal.csv", ProductId);
                var Filepath = "torsaTix/" + Filename;
                // NativePathName is the path actually read below, and it is left set for later
                // use; ShareTitle is set here too.
                NativePathName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("{0}-TempertureCal.csv", ProductId));
                ShareTitle = "Export datalog file";
                var asyncFileStore = fileStore as IMvxFileStoreAsync;
                // The async interface is only tested for, never used, but a store without it makes
                // the method fail with false.
                if (asyncFileStore == null)
                {
                    return false;
                }
                // A new list replaces the old one on every call, so rows from an earlier load
                // never pile up.
                TemperatureCalList = new ReactiveList<CsvTemperatureCal>();
                TemperatureCalList.Clear();
                // The folder is created relative to the store, while the file itself is read from
                // the absolute base-directory path.
                fileStore.EnsureFolderExists("torsaTix");
                Filepath = NativePathName;
                var content = string.Empty;
                // A missing or unreadable file gives false here and sends control to the "return
                // true" branch with an empty list.
                if (fileStore.TryReadTextFile(Filepath, out content))
                {
                    // Parsing uses the current culture, the same one the writers use, so float and
                    // separator formats match between writing and reading on one machine.
                    var readerCal = new CsvReader(new StringReader(content), CultureInfo.CurrentCulture);
                    // The first Read plus ReadHeader consume the header row; each later Read
                    // yields one data row.
                    readerCal.Read();
                    readerCal.ReadHeader();

                    // Stops when Read returns false at the end of the content.
                    while (readerCal.Read())
                    {
                        CsvTemperatureCal one = new CsvTemperatureCal();
                        // Fields are read by position, not by header name, so the header text does
                        // not affect parsing, but column order must match the writers: PN, SN, R0,
                        // R1, Rtda, Time, MAC.
                        UInt32 PN = readerCal.GetField<UInt32>(0);
                        string SN = readerCal.GetField<string>(1);
                        // A value that does not parse as the requested type throws; the catch then
                        // returns false, and rows added before that point stay in the list.
                        float R0 = readerCal.GetField<float>(2);
                        float R1 = readerCal.GetField<float>(3);
                        float Rtda = readerCal.GetField<float>(4);
                        string time = readerCal.GetField<string>(5);
                        string MAC = readerCal.GetField<string>(6);
                        one.PN = PN;
                        one.SN = SN;
                        one.R0 = R0;
                        one.R1 = R1;
                        one.Rtda = Rtda;
                        one.time = time;
                        one.MAC = MAC;
                        // Rows keep file order, and duplicate PN/SN pairs are all added as they
                        // stand.
                        this.TemperatureCalList.Add(one);
                    }
                    return true;
                }
                else
                {
                    // No file yet counts as success with an empty list, so the adder can go on to
                    // create the file.
                    return true;
                }

            }

            catch (Exception ex)
            {

            }
            // Reached only after a caught exception; the exception object is discarded.
            return false;
        }
        /// <summary>
        /// Stores one temperature record keyed by SN and PN. It calls CsvGetTemperatureCalLog first
        /// so that TemperatureCalList mirrors the file. If the file is missing, it writes a header
        /// and the record. If a row has the same SN and PN, the whole file is rewritten with that
        /// row replaced. Otherwise the record is appended. For example, if the file holds (PN 1, SN
        /// "A") and (PN 1, SN "B"), adding (1, "B") rewrites both rows with the new B, while adding
        /// (2, "A") appends a third row.
        /// </summary>
        public bool CsvTemperatureCalAddOne(CsvTemperatureCal one)
        {
            // A failed reload stops the add, so nothing is written on top of a file that could not
            // be parsed.
            if (!CsvGetTemperatureCalLog())
            {
                return false;
            }
            try
            {
                IMvxFileStore fileStore = Mvx.Resolve<IMvxFileStore>();
                string Filename = string.Format("{0}-TempertureCal.csv", ProductId);
                var Filepath = "torsaTix/" + Filename;
                NativePathName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("{0}-TempertureCal.csv", ProductId));
                ShareTitle = "Export datalog file";
                // The same absolute path the loader read, so the existence check and the writes
                // below hit that file.
                Filepath = NativePathName;
                var asyncFileStore = fileStore as IMvxFileStoreAsync;
                if (asyncFileStore == null)
                {
                    return false;
                }

                fileStore.EnsureFolderExists("torsaTix");

                // This is true both on the very first add and when the loader found no readable
                // file.
                if (!fileStore.Exists(Filepath))
                {
                    //创建表头
                    fileStore.WriteFile(Filepath, (stream1 =>
                    {
                        using (var swStream = new StreamWriter(stream1))
                        {
                            // The header is written below field by field, so the first line of a
                            // new file is the header and the second line is the record.
                            var csv = new CsvHelper.CsvWriter(swStream, new CsvConfiguration(CultureInfo.CurrentCulture) { HasHeaderRecord = true });
                            csv.WriteField("PN");
                            csv.WriteField("SN");
                            csv.WriteField("R0");
                            csv.WriteField("R1");
                            csv.WriteField("Rtda");
                            csv.WriteField("Time");
                            csv.WriteField("Bluetooth MAC");
                            csv.NextRecord();
                            //一行写入
                            csv.WriteField(one.PN);
                            csv.WriteField(one.SN);
                            csv.WriteField(one.R0);
                            csv.WriteField(one.R1);
                            csv.WriteField(one.Rtda);
                            csv.WriteField(one.time);
                            csv.WriteField(one.MAC);
                            csv.NextRecord();

                        }
                    }));
                    return true;
                }
                else
                {
                    // Linear scan over the rows just reloaded; the cost grows with the file size.
                    for (var i = 0; i < TemperatureCalList.Count; i++)
                    {
                        // A row matches only when both SN and PN are equal; the same SN with a
                        // different PN counts as a new record.
                        if (TemperatureCalList[i].SN == one.SN && TemperatureCalList[i].PN == one.PN)
                        {
                            // The list is updated before the rewrite, so the loop below writes the
                            // new values in place of the old row while keeping the row's position.
                            TemperatureCalList[i] = one;
                            // The whole file content is replaced with the header plus every row in
                            // the list.
                            fileStore.WriteFile(Filepath, (stream =>
                            {
                                using (var swStream = new StreamWriter(stream))
                                {
                                    var csv = new CsvHelper.CsvWriter(swStream, new CsvConfiguration(CultureInfo.CurrentCulture) { HasHeaderRecord = false });

                                    // The header is written by hand here, so the HasHeaderRecord
                                    // setting above does not change the output.
                                    csv.WriteField("PN");
                                    csv.WriteField("SN");
                                    csv.WriteField("R0");
                                    csv.WriteField("R1");
                                    csv.WriteField("Rtda");
                                    csv.WriteField("Time");
                                    csv.WriteField("Bluetooth MAC");
                                    csv.NextRecord();
                                    foreach (CsvTemperatureCal io in TemperatureCalList)
                                    {
                                        csv.WriteField(io.PN);
                                        csv.WriteField(io.SN);
                                        csv.WriteField(io.R0);
                                        csv.WriteField(io.R1);
                                        csv.WriteField(io.Rtda);
                                        csv.WriteField(io.time);
                                        csv.WriteField(io.MAC);
                                        csv.NextRecord();
                                    }
                                }
                            }));
                            // Returns after the first match, so if the file already held duplicate
                            // SN/PN rows, only the first is replaced.
                            return true;
                        }
                    }
                    // Append path: no row matched, so the existing header and rows stay and one
                    // line is added.
                    using (var fs = fileStore.OpenWrite(Filepath))
                    {
                        // Moving to the end before writing makes this an append; without it the
                        // new row would overwrite the start of the file.
                        fs.Position = fs.Length;
                        using (var swStream = new StreamWriter(fs))
                        {
                            // No header is written on this path, because only WriteField and
                            // NextRecord are used and the file already has one.
                            var csv = new CsvHelper.CsvWriter(swStream, new CsvConfiguration(CultureInfo.CurrentCulture) { HasHeaderRecord = true });

                            csv.WriteField(one.PN);
                            csv.WriteField(one.SN);
                            csv.WriteField(one.R0);
                            csv.WriteField(one.R1);
                            csv.WriteField(one.Rtda);
                            csv.WriteField(one.time);
                            csv.WriteField(one.MAC);
                            csv.NextRecord();
                        }
                        // Both usings close here, which flushes the StreamWriter and saves the
                        // appended row.
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return false;
        }
        /// <summary>
        /// Reloads CsvpHorpCalibParaList from "&lt;ProductId&gt;-pHOrpCal.csv", following the same
        /// flow and return rules as CsvGetTemperatureCalLog but with 18 columns per row.
        /// </summary>
        public bool CsvGetpHOrpeCalLog()
        {
            try
            {
                IMvxFileStore fileStore = Mvx.Resolve<IMvxFileStore>();
                string Filename = string.Format("{0}-pHOrpCal.csv", ProductId);
                var Filepath = "torsaTix/" + Filename;
                NativePathName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("{0}-pHOrpCal.csv", ProductId));
                ShareTitle = "Export datalog file";
                var asyncFileStore = fileStore as IMvxFileStoreAsync;
                if (asyncFileStore == null)
                {
                    return false;
                }
                CsvpHorpCalibParaList = new ReactiveList<CsvpHorpCalibPara>();
                CsvpHorpCalibParaList.Clear();
                fileStore.EnsureFolderExists("torsaTix");
                Filepath = NativePathName;
                var content = string.Empty;
                if (fileStore.TryReadTextFile(Filepath, out content))
                {
                    // Uses the current culture, matching the writers in CsvpHORPCalAddOne.
                    var readerCal = new CsvReader(new StringReader(content), CultureInfo.CurrentCulture);
                    readerCal.Read();
                    readerCal.ReadHeader();

                    while (readerCal.Read())
                    {
                        CsvpHorpCalibPara one = new CsvpHorpCalibPara();
                        // The indexes follow the writers' column order: PN, SN, then voltage
                        // before value for pH4, pH7 and pH10, then pH9.18 value, acid and base
                        // slope/intercept, the three ORP fields, Time and MAC at index 17.
                        UInt32 PN = readerCal.GetField<UInt32>(0);
                        string SN = readerCal.GetField<string>(1);
                        float pH4Voltage = readerCal.GetField<float>(2);
                        float pH4Value = readerCal.GetField<float>(3);
                        float pH7Voltage = readerCal.GetField<float>(4);
                        float pH7Value = readerCal.GetField<float>(5);
                        float pH10Voltage = readerCal.GetField<float>(6);
                        float pH10Value = readerCal.GetField<float>(7);
                        float pH918Value = readerCal.GetField<float>(8);
                        float pHAcidSlope = readerCal.GetField<float>(9);
                        float pHAcidIntercept = readerCal.GetField<float>(10);
                        float pHBaseSlope = readerCal.GetField<float>(11);
                        float pHBaseIntercept = readerCal.GetField<float>(12);
                        float OrpSlope = readerCal.GetField<float>(13);
                        float OrpSolution = readerCal.GetField<float>(14);
                        float OrpValue = readerCal.GetField<float>(15);
                        string time = readerCal.GetField<string>(16);
                        string MAC = readerCal.GetField<string>(17);
                        // Every measurement goes into the nested para object, while time and MAC
                        // sit on the record itself; the writers read them back from the same
                        // places.
                        one.para.PN = PN;
                        one.para.SN = SN;
                        one.para.pH4Value = pH4Value;
                        one.para.pH4Voltage = pH4Voltage;
                        one.para.pH7Voltage = pH7Voltage;
                        one.para.pH7Value = pH7Value;
                        one.para.pH10Voltage = pH10Voltage;
                        one.para.pH10Value = pH10Value;
                        one.para.pH918Value = pH918Value;
                        one.para.pHAcidSlope = pHAcidSlope;
                        one.para.pHAcidIntercept = pHAcidIntercept;
                        one.para.pHBaseSlope = pHBaseSlope;
                        one.para.pHBaseIntercept = pHBaseIntercept;
                        one.para.OrpSlope = OrpSlope;
                        one.para.OrpSolution = OrpSolution;
                        one.para.OrpValue = OrpValue;
                        one.time = time;
                        one.MAC = MAC;
                        this.CsvpHorpCalibParaList.Add(one);
                    }
                    return true;
                }
                else
                {
                    return true;
                }

            }

            catch (Exception ex)
            {

            }
            return false;
        }
        /// <summary>
        /// Stores one pH/ORP calibration record, keyed by para.SN and para.PN. It uses the same
        /// create, replace-and-rewrite or append steps as CsvTemperatureCalAddOne, and the loader
        /// call refreshes the list first.
        /// </summary>
        public bool CsvpHORPCalAddOne(CsvpHorpCalibPara one)
        {
            if (!CsvGetpHOrpeCalLog())
            {
                return false;
            }
            try
            {
                IMvxFileStore fileStore = Mvx.Resolve<IMvxFileStore>();
                string Filename = string.Format("{0}-pHOrpCal.csv", ProductId);
                var Filepath = "torsaTix/" + Filename;
                NativePathName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("{0}-pHOrpCal.csv", ProductId));
                ShareTitle = "Export datalog file";
                Filepath = NativePathName;
                var asyncFileStore = fileStore as IMvxFileStoreAsync;
                if (asyncFileStore == null)
                {
                    return false;
                }

                fileStore.EnsureFolderExists("torsaTix");

                // A new file gets an 18-column header followed by this one record.
                if (!fileStore.Exists(Filepath))
                {
                    //创建表头
                    fileStore.WriteFile(Filepath, (stream1 =>
                    {
                        using (var swStream = new StreamWriter(stream1))
                        {
                            var csv = new CsvHelper.CsvWriter(swStream, new CsvConfiguration(CultureInfo.CurrentCulture) { HasHeaderRecord = true });
                            csv.WriteField("PN");
                            csv.WriteField("SN");
                            csv.WriteField("pH4 Voltage");
                            csv.WriteField("pH4 Value");
                            csv.WriteField("pH7 Voltage");
                            csv.WriteField("pH7 Value");
                            csv.WriteField("pH10 Voltage");
                            csv.WriteField("pH10 Value");
                            csv.WriteField("pH9.18 Value");
                            csv.WriteField("pH Acid Slope");
                            csv.WriteField("pH Acid Intercept");
                            csv.WriteField("pH Base Slope");
                            csv.WriteField("pH Base Intercept");
                            csv.WriteField("Orp Slope");
                            csv.WriteField("Orp Solution");
                            csv.WriteField("Orp Value");
                            csv.WriteField("Time");
                            csv.WriteField("Bluetooth MAC");
                            csv.NextRecord();
                            //一行写入
                            csv.WriteField(one.para.PN);
                            csv.WriteField(one.para.SN);
                            csv.WriteField(one.para.pH4Voltage);
                            csv.WriteField(one.para.pH4Value);
                            csv.WriteField(one.para.pH7Voltage);
                            csv.WriteField(one.para.pH7Value);
                            csv.WriteField(one.para.pH10Voltage);
                            csv.WriteField(one.para.pH10Value);
                            csv.WriteField(one.para.pH918Value);
                            csv.WriteField(one.para.pHAcidSlope);
                            csv.WriteField(one.para.pHAcidIntercept);
                            csv.WriteField(one.para.pHBaseSlope);
                            csv.WriteField(one.para.pHBaseIntercept);
                            csv.WriteField(one.para.OrpSlope);
                            csv.WriteField(one.para.OrpSolution);
                            csv.WriteField(one.para.OrpValue);
                            csv.WriteField(one.time);
                            csv.WriteField(one.MAC);
                            csv.NextRecord();

                        }
                    }));
                    return true;
                }
                else
                {
                    // Scans the list that the loader just refreshed from the file.
                    for (var i = 0; i < CsvpHorpCalibParaList.Count; i++)
                    {
                        // The key is the SN and PN inside para; time and MAC play no part in
                        // matching.
                        if (CsvpHorpCalibParaList[i].para.SN == one.para.SN && CsvpHorpCalibParaList[i].para.PN == one.para.PN)
                        {
                            CsvpHorpCalibParaList[i] = one;

                            // Replaces the whole file with the header and all rows, with the
                            // matching row already swapped for the new one.
                            fileStore.WriteFile(Filepath, (stream =>
                            {
                                using (var swStream = new StreamWriter(stream))
                                {
                                    var csv = new CsvHelper.CsvWriter(swStream, new CsvConfiguration(CultureInfo.CurrentCulture) { HasHeaderRecord = false });

                                    csv.WriteField("PN");
                                    csv.WriteField("SN");
                                    csv.WriteField("pH4 Voltage");
                                    csv.WriteField("pH4 Value");
                                    csv.WriteField("pH7 Voltage");
                                    csv.WriteField("pH7 Value");
                                    csv.WriteField("pH10 Voltage");
                                    csv.WriteField("pH10 Value");
                                    csv.WriteField("pH9.18 Value");
                                    csv.WriteField("pH Acid Slope");
                                    csv.WriteField("pH Acid Intercept");
                                    csv.WriteField("pH Base Slope");
                                    csv.WriteField("pH Base Intercept");
                                    csv.WriteField("Orp Slope");
                                    csv.WriteField("Orp Solution");
                                    csv.WriteField("Orp Value");
                                    csv.WriteField("Time");
                                    csv.WriteField("Bluetooth MAC");
                                    csv.NextRecord();
                                    // Writes rows in list order, so the replaced record keeps its
                                    // original line position.
                                    foreach (CsvpHorpCalibPara io in CsvpHorpCalibParaList)
                                    {
                                        //一行写入
                                        csv.WriteField(io.para.PN);
                                        csv.WriteField(io.para.SN);
                                        csv.WriteField(io.para.pH4Voltage);
                                        csv.WriteField(io.para.pH4Value);
                                        csv.WriteField(io.para.pH7Voltage);
                                        csv.WriteField(io.para.pH7Value);
                                        csv.WriteField(io.para.pH10Voltage);
                                        csv.WriteField(io.para.pH10Value);
                                        csv.WriteField(io.para.pH918Value);
                                        csv.WriteField(io.para.pHAcidSlope);
                                        csv.WriteField(io.para.pHAcidIntercept);
                                        csv.WriteField(io.para.pHBaseSlope);
                                        csv.WriteField(io.para.pHBaseIntercept);
                                        csv.WriteField(io.para.OrpSlope);
                                        csv.WriteField(io.para.OrpSolution);
                                        csv.WriteField(io.para.OrpValue);
                                        csv.WriteField(io.time);
                                        csv.WriteField(io.MAC);
                                        csv.NextRecord();
                                    }

                                }
                            }));
                            // Only the first matching row is replaced before returning.
                            return true;
                        }
                    }
                    // No match, so this record is added as a new last line.
                    using (var fs = fileStore.OpenWrite(Filepath))
                    {
                        // Seeking to the end keeps the existing header and rows intact.
                        fs.Position = fs.Length;
                        using (var swStream = new StreamWriter(fs))
                        {
                            var csv = new CsvHelper.CsvWriter(swStream, new CsvConfiguration(CultureInfo.CurrentCulture) { HasHeaderRecord = true });
                            //一行写入
                            csv.WriteField(one.para.PN);
                            csv.WriteField(one.para.SN);
                            csv.WriteField(one.para.pH4Voltage);
                            csv.WriteField(one.para.pH4Value);
                            csv.WriteField(one.para.pH7Voltage);
                            csv.WriteField(one.para.pH7Value);
                            csv.WriteField(one.para.pH10Voltage);
                            csv.WriteField(one.para.pH10Value);
                            csv.WriteField(one.para.pH918Value);
                            csv.WriteField(one.para.pHAcidSlope);
                            csv.WriteField(one.para.pHAcidIntercept);
                            csv.WriteField(one.para.pHBaseSlope);
                            csv.WriteField(one.para.pHBaseIntercept);
                            csv.WriteField(one.para.OrpSlope);
                            csv.WriteField(one.para.OrpSolution);
                            csv.WriteField(one.para.OrpValue);
                            csv.WriteField(one.time);
                            csv.WriteField(one.MAC);
                            csv.NextRecord();
                        }
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return false;
        }
        /// <summary>
        /// Reloads CsvpHORPMOduleDeviceList from "&lt;ProductId&gt;_pHOrpModule_DeviceList.csv",
        /// with the same flow and return rules as the other loaders. Each row has four columns: PN,
        /// SN, MAC, Time.
        /// </summary>
        public bool CsvGetpHOrpModuleDivceList()
        {
            try
            {
                IMvxFileStore fileStore = Mvx.Resolve<IMvxFileStore>();
                string Filename = string.Format("{0}_pHOrpModule_DeviceList.csv", ProductId);
                var Filepath = "torsaTix/" + Filename;
                NativePathName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("{0}_pHOrpModule_DeviceList.csv", ProductId));
                ShareTitle = "Export datalog file";
                var asyncFileStore = fileStore as IMvxFileStoreAsync;
                if (asyncFileStore == null)
                {
                    return false;
                }
                CsvpHORPMOduleDeviceList = new ReactiveList<CsvpHorpModuleDeviseListOne>();
                CsvpHORPMOduleDeviceList.Clear();
                fileStore.EnsureFolderExists("torsaTix");
                Filepath = NativePathName;
                var content = string.Empty;
                if (fileStore.TryReadTextFile(Filepath, out content))
                {
                    var readerCal = new CsvReader(new StringReader(content), CultureInfo.CurrentCulture);
                    readerCal.Read();
                    readerCal.ReadHeader();

                    while (readerCal.Read())
                    {
                        CsvpHorpModuleDeviseListOne one = new CsvpHorpModuleDeviseListOne();
                        // The columns are read by index, so the different MAC header texts that
                        // the two writers emit do not affect loading.
                        UInt32 PN = readerCal.GetField<UInt32>(0);
                        string SN = readerCal.GetField<string>(1);
                        string MAC = readerCal.GetField<string>(2);
                        string time = readerCal.GetField<string>(3);
                        one.PN = PN;
                        one.SN = SN;
                        one.MAC = MAC;
                        one.time = time;
                        // Rows keep file order, and any duplicates are kept as they are.
                        this.CsvpHORPMOduleDeviceList.Add(one);
                    }
                    return true;
                }
                else
                {
                    return true;
                }

            }

            catch (Exception ex)
            {

            }
            return false;
        }
        /// <summary>
        /// Adds or updates one device entry keyed by SN and PN, with the same three paths as the
        /// calibration adders. Only four fields are stored, and MAC is written before time.
        /// </summary>
        public bool CsvpHORPAddToDeviceList(CsvpHorpModuleDeviseListOne one)
        {
            if (!CsvGetpHOrpModuleDivceList())
            {
                return false;
            }
            try
            {
                IMvxFileStore fileStore = Mvx.Resolve<IMvxFileStore>();
                string Filename = string.Format("{0}_pHOrpModule_DeviceList.csv", ProductId);
                var Filepath = "torsaTix/" + Filename;
                NativePathName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("{0}_pHOrpModule_DeviceList.csv", ProductId));
                ShareTitle = "Export datalog file";
                Filepath = NativePathName;
                var asyncFileStore = fileStore as IMvxFileStoreAsync;
                if (asyncFileStore == null)
                {
                    return false;
                }

                fileStore.EnsureFolderExists("torsaTix");

                // First entry: the file is created with a header and this row.
                if (!fileStore.Exists(Filepath))
                {
                    //创建表头
                    fileStore.WriteFile(Filepath, (stream1 =>
                    {
                        using (var swStream = new StreamWriter(stream1))
                        {
                            var csv = new CsvHelper.CsvWriter(swStream, new CsvConfiguration(CultureInfo.CurrentCulture) { HasHeaderRecord = true });
                            csv.WriteField("PN");
                            csv.WriteField("SN");
                            // This header names the column "MAC"; the rewrite path below writes
                            // "Bluetooth MAC" for the same column.
                            csv.WriteField("MAC");
                            csv.WriteField("Time");
                            csv.NextRecord();
                            //一行写入
                            csv.WriteField(one.PN);
                            csv.WriteField(one.SN);
                            csv.WriteField(one.MAC);
                            csv.WriteField(one.time);
                            csv.NextRecord();

                        }
                    }));
                    return true;
                }
                else
                {
                    // Searches the freshly loaded list for an entry with the same identity.
                    for (var i = 0; i < CsvpHORPMOduleDeviceList.Count; i++)
                    {
                        // Matching uses SN and PN only, so a changed MAC or time for a known
                        // device updates its existing row.
                        if (CsvpHORPMOduleDeviceList[i].SN == one.SN && CsvpHORPMOduleDeviceList[i].PN == one.PN)
                        {
                            CsvpHORPMOduleDeviceList[i] = one;

                            // Rewrites the whole file from the list after the in-place
                            // replacement.
                            fileStore.WriteFile(Filepath, (stream =>
                            {
                                using (var swStream = new StreamWriter(stream))
                                {
                                    var csv = new CsvHelper.CsvWriter(swStream, new CsvConfiguration(CultureInfo.CurrentCulture) { HasHeaderRecord = false });

                                    // The header is written manually, so the HasHeaderRecord value
                                    // above has no effect on the output.
                                    csv.WriteField("PN");
                                    csv.WriteField("SN");
                                    csv.WriteField("Bluetooth MAC");
                                    csv.WriteField("Time");
                                    csv.NextRecord();
                                    foreach (CsvpHorpModuleDeviseListOne io in CsvpHORPMOduleDeviceList)
                                    {
                                        csv.WriteField(io.PN);
                                        csv.WriteField(io.SN);
                                        csv.WriteField(io.MAC);
                                        csv.WriteField(io.time);
                                        csv.NextRecord();
                                    }
                                }
                            }));
                            // Returns after the first match; no further rows are checked.
                            return true;
                        }
                    }
                    // New device: the row is appended after the existing ones.
                    using (var fs = fileStore.OpenWrite(Filepath))
                    {
                        // Seeking to the end prevents overwriting the header and the earlier rows.
                        fs.Position = fs.Length;
                        using (var swStream = new StreamWriter(fs))
                        {
                            var csv = new CsvHelper.CsvWriter(swStream, new CsvConfiguration(CultureInfo.CurrentCulture) { HasHeaderRecord = true });

                            csv.WriteField(one.PN);
                            csv.WriteField(one.SN);
                            csv.WriteField(one.MAC);
                            csv.WriteField(one.time);
                            csv.NextRecord();
                        }
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {

            }
            return false;
        }
        /// <summary>
        /// Writes a full parameter report for one PTSA unit as a human-readable CSV sheet. The file
        /// name is built from ProductId, SN and MAC, so each unit gets its own file and each save
        /// replaces that file. The file holds labelled key/value rows, a small table of current, DI
        /// and AD readings, fit results, and a per-point table. No loader exists here for this
        /// layout, and the method does not touch any list property.
        /// </summary>
        public bool CsvPtsaInfoSave(CsvPtsaPara one)
        {
            try
            {
                IMvxFileStore fileStore = Mvx.Resolve<IMvxFileStore>();
                // The file name comes from ProductId, one.SN and one.MAC. For example, product P,
                // SN "12" and MAC "AB" give "P_12_AB_PTSAPara.csv".
                string Filename = string.Format("{0}_{1}_{2}_PTSAPara.csv", ProductId, one.SN, one.MAC);
                var Filepath = "torsaTix/" + Filename;
                NativePathName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, string.Format("{0}_{1}_{2}_PTSAPara.csv", ProductId, one.SN, one.MAC));
                ShareTitle = "Export datalog file";
                Filepath = NativePathName;
                var asyncFileStore = fileStore as IMvxFileStoreAsync;
                if (asyncFileStore == null)
                {
                    return false;
                }

                fileStore.EnsureFolderExists("torsaTix");
                // The old report is deleted first so the write below always starts from an empty
                // file rather than appending.
                if(fileStore.Exists(Filepath))
                {
                    fileStore.DeleteFile(Filepath);
                }
                // After the delete this check passes, so the report is written; if the file still
                // exists, the method skips writing and ends returning false.
                if (!fileStore.Exists(Filepath))
                {
                    //创建表头
                    fileStore.WriteFile(Filepath, (stream1 =>
                    {
                        using (var swStream = new StreamWriter(stream1))
                        {
                            var csv = new CsvHelper.CsvWriter(swStream, new CsvConfiguration(CultureInfo.CurrentCulture) { HasHeaderRecord = true });
                            // The top block puts a label and its value on each row, rather than
                            // using one header row with records.
                            csv.WriteField("PN");
                            csv.WriteField(one.PN);
                            csv.NextRecord();
                            csv.WriteField("SN");
                            csv.WriteField(one.SN);
                            csv.NextRecord();
                            csv.WriteField("Bluetooth MAC");
                            csv.WriteField(one.MAC);
                            csv.NextRecord();
                            csv.WriteField("Time");
                            csv.WriteField(one.time);
                            csv.NextRecord();
                            // A NextRecord with no fields emits an empty line that visually
                            // separates the blocks.
                            csv.NextRecord();
                            //一行写入
                            csv.WriteField("solution");
                            csv.WriteField(one.PtsaSolution);
                            csv.WriteField("Min");
                            csv.WriteField(one.PtsaMinValue);
                            csv.WriteField("Max");
                            csv.WriteField(one.PtsaMaxValue);
                            csv.NextRecord();

                            // Each of these rows pairs two labels with their values across four
                            // cells.
                            csv.WriteField("ColorThreshold");
                            csv.WriteField(one.PtsaColorThreshold);
                            csv.WriteField("TurbThreshold");
                            csv.WriteField(one.PtsaTurbThreshold);
                            csv.NextRecord();
                            csv.WriteField("Product Name");
                            csv.WriteField(one.PtsaProductName);
                            csv.WriteField("Product Factor");
                            csv.WriteField(one.PtsaProductFactor);
                            csv.NextRecord();
                            csv.WriteField("Cal Result");
                            csv.WriteField(one.PtsaCalResult);
                            csv.WriteField("S365SwitchGate");
                            csv.WriteField(one.PtsaS365SwitchGate);
                            csv.NextRecord();
                            csv.NextRecord();
                            // The empty first cell leaves room for the row labels (Current, DI,
                            // AD) in the column below.
                            csv.WriteField("");
                            csv.WriteField("t365");
                            csv.WriteField("s365");
                            csv.WriteField("t420");
                            csv.WriteField("s420");
                            csv.NextRecord();
                            csv.WriteField("Current");
                            csv.WriteField(one.PtsacT365);
                            csv.WriteField(one.PtsacS365);
                            csv.WriteField(one.PtsacT420);
                            csv.WriteField(one.PtsacS420);
                            csv.NextRecord();
                            csv.WriteField("DI");
                            csv.WriteField(one.PtsaT365Di);
                            csv.WriteField(one.PtsaS365Di);
                            csv.WriteField(one.PtsaT420Di);
                            csv.WriteField(one.PtsaS420Di);
                            csv.NextRecord();
                            csv.WriteField("AD");
                            csv.WriteField(one.Ptsat365d);
                            csv.WriteField(one.Ptsas365d);
                            csv.WriteField(one.Ptsat420d);
                            csv.WriteField(one.ptsas420d);
                            // The AD row carries PtsaCalInfo as an extra sixth cell after the four
                            // readings.
                            csv.WriteField(one.PtsaCalInfo);
                            csv.NextRecord();
                            csv.NextRecord();
                            // The fit results share one row: slope, t1, t2 and RSD, each preceded
                            // by its label.
                            csv.WriteField("Slope");
                            csv.WriteField(one.PtsaSlope);
                            csv.WriteField("t1");
                            csv.WriteField(one.PtsaT1);
                            csv.WriteField("t2");
                            csv.WriteField(one.PtsaT2);
                            csv.WriteField("RSD");
                            csv.WriteField(one.PtsaAdvCalRsd);
                            csv.NextRecord();
                            csv.NextRecord();
                            csv.NextRecord();
                            csv.WriteField("");
                            csv.WriteField("t365d");
                            csv.WriteField("s365d");
                            csv.WriteField("t420d");
                            csv.WriteField("s420d");
                            csv.WriteField("Read Value");
                            csv.NextRecord();
                            // One row per entry of PtsaRereadValue. Each row writes the index i,
                            // four consecutive PtsaAdvCalData values and the reread value.
                            for (int i = 0;i< one.PtsaRereadValue.Length;i++)
                            {
                                csv.WriteField(i);
                                // PtsaAdvCalData is read in groups of four, so it needs at least 4
                                // × PtsaRereadValue.Length entries. For example, i = 2 reads
                                // indexes 8 to 11. A shorter array throws inside the write, and
                                // the catch turns that into false.
                                csv.WriteField(one.PtsaAdvCalData[i * 4]);
                                csv.WriteField(one.PtsaAdvCalData[i * 4 + 1]);
                                csv.WriteField(one.PtsaAdvCalData[i * 4 + 2]);
                                csv.WriteField(one.PtsaAdvCalData[i * 4 + 3]);
                                csv.WriteField(one.PtsaRereadValue[i]);
                                csv.NextRecord();
                            }
                        }
                    }));
                    // The report was written; the method has no other success path.
                    return true;
                }
            }
            catch (Exception ex)
            {

            }
            // Reached after a caught exception, a missing async interface, or a file that still
            // existed after the delete.
            return false;
        }

    }
}
