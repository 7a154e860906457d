/*
 * Writes one device's stored parameter record to a human-readable CSV file, with one method per
 * record type (HM1700, MaBle2, SP210). Each method returns true once it has handed the file to the
 * file store, and false otherwise. All three follow the same path: resolve the MvvmCross file
 * store, build a file name from ProductId plus the record's SN and MAC, and publish the absolute
 * path and a title through NativePathName and ShareTitle. They then delete any file already at
 * that path and stream rows through a CsvHelper writer. The rows form a hand-laid sheet rather
 * than class-mapped records: section titles go in the first column, a blank first field indents
 * label/value pairs, and empty rows act as spacers.
 */
using System;
using System.Globalization;
using System.Linq;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.Configuration.Attributes;
using MvvmCross.Base;
using MvvmCross;
using MvvmCross.ViewModels;
using MvvmCross.Plugin.File;
using MvvmCross.Plugin.Messenger;
using System.Reactive.Linq;
using System.Windows;
using Acr.UserDialogs;
using torsaTix.Modbus;


namespace torsaTix.PC.ViewModels
{
    public partial class ModebusDeviceTabCsvViewModel : torsaTix.Core.ModbusDeviceTabViewModel
    {
        /// <summary>
        /// Exports a CsvHM1700Para as a sheet with five sections: system, PAH, turbidity, pH module
        /// system and pH module parameters. It returns false if the resolved store is not
        /// async-capable, if the path still exists after deletion, or if anything inside the try
        /// block throws; every exception is swallowed here rather than passed to the caller.
        /// </summary>
        public bool CsvHM1700ParaSave(CsvHM1700Para one)
        {
            try
            {
                // The store is resolved from the MvvmCross IoC container on every call; if no
                // IMvxFileStore is registered, Resolve throws and the catch below turns that into
                // a false result.
                var mvxFileStore = Mvx.Resolve<IMvxFileStore>();
                // With ProductId "P1", SN "123" and MAC "AA", name becomes
                // "P1_123_AA_Parameter.csv". A null SN or MAC concatenates as an empty string, so
                // a null SN gives "P1__AA_Parameter.csv". A null one throws here, before
                // NativePathName is assigned.
                String name = ProductId + "_" + one.SN + "_" + one.MAC + "_Parameter.csv";
                String pathName = "torsaTix/" + name;
                // share path
                this.NativePathName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ProductId + "_" + one.SN + "_" + one.MAC + "_Parameter.csv");
                // NativePathName and ShareTitle are assigned before any file work, so they keep
                // these new values even when the method later returns false.
                this.ShareTitle = "Export datalog file";
                // From here on the store works with the absolute path under
                // AppDomain.CurrentDomain.BaseDirectory, the same value exposed through
                // NativePathName.
                pathName = NativePathName;

                // Only a store that also implements IMvxFileStoreAsync gets a file; any other
                // store falls through to return false with nothing written, although the share
                // properties above are already set.
                if (mvxFileStore is IMvxFileStoreAsync)
                {
                    mvxFileStore.EnsureFolderExists("torsaTix");
                    // 如果沒有檔案，才加入                  
                    if (mvxFileStore.Exists(pathName))
                    {
                        // Removing an earlier export with the same ProductId, SN and MAC means
                        // each call produces a fresh file rather than adding to an old one.
                        mvxFileStore.DeleteFile(pathName);
                    }

                    // Normally true right after the delete; if the path is still reported as
                    // existing, no write happens and the method returns false.
                    if (!mvxFileStore.Exists(pathName))
                    {

                        // WriteFile passes the callback the stream for pathName; the whole sheet
                        // is produced inside this callback, so a failure partway through escapes
                        // as an exception rather than as a return value.
                        mvxFileStore.WriteFile(pathName, (stream1) =>
                        {
                            // The using blocks unwind in reverse order, so the CsvWriter is
                            // disposed before the StreamWriter that owns the stream.
                            // CurrentCulture is handed to CsvHelper, so number formatting follows
                            // the machine's regional settings; for example, a decimal comma can
                            // appear instead of a point.
                            using (var textWriter = new System.IO.StreamWriter(stream1))
                            using (var csv = new CsvWriter(textWriter, new CsvConfiguration(CultureInfo.CurrentCulture) { HasHeaderRecord = true }))
                            {
                                // NextRecord ends the current row; when no field has been written
                                // it emits an empty row, so the sheet starts with three blank
                                // lines.
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.NextRecord();

                                #region system para
                                // The section title sits alone in the first column. The
                                // WriteField("") calls that follow push each label to the second
                                // column and its value to the third, so a row reads: blank, PN,
                                // value.
                                csv.WriteField("System para"); csv.NextRecord();
                                csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("PN"); csv.WriteField(one.PN); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("SN"); csv.WriteField(one.SN); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("Bluetooth MAC"); csv.WriteField(one.MAC); csv.NextRecord();
                                // If time is not a string, CsvHelper converts it to text using the
                                // culture given in the configuration, so its format depends on
                                // that culture.
                                csv.WriteField(""); csv.WriteField("Time"); csv.WriteField(one.time); csv.NextRecord();
                                csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("Device Name"); csv.WriteField(one.SysDeviceName); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("HardVersion"); csv.WriteField(one.SysHardVersion); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("SoftVersion"); csv.WriteField(one.SysSoftVersion); csv.NextRecord();
                                // The sheet label is ScreenTime while the value comes from
                                // ScreenOffTime; the label text and the property name differ.
                                csv.WriteField(""); csv.WriteField("ScreenTime"); csv.WriteField(one.ScreenOffTime); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("PowerOffTime"); csv.WriteField(one.PowerOffTime); csv.NextRecord();

                                #endregion
                                csv.NextRecord();
                                csv.NextRecord();

                                #region PAH param
                                csv.WriteField("PAH"); csv.NextRecord();
                                csv.NextRecord();
                                csv.NextRecord();
                                // f1, t1 and t2 share one row as three label/value pairs, giving
                                // seven fields: blank, f1, value, t1, value, t2, value.
                                csv.WriteField(""); csv.WriteField("f1"); csv.WriteField(one.PAHPara.f1); csv.WriteField("t1"); csv.WriteField(one.PAHPara.t1); csv.WriteField("t2"); csv.WriteField(one.PAHPara.t2); csv.NextRecord();
                                csv.NextRecord();
                                // This is the column header for the four wavelength rows below:
                                // two blank fields, then Current, DI and AD. Each following row
                                // puts its name in column B and its three values under these
                                // headings.
                                csv.WriteField(""); csv.WriteField(""); csv.WriteField("Current"); csv.WriteField("DI"); csv.WriteField("AD"); csv.NextRecord();

                                // Each row writes its current, DI and AD values in that order. The
                                // rows stay aligned with the header only while each keeps exactly
                                // one leading blank field, one name and three values.
                                csv.WriteField(""); csv.WriteField("t365"); csv.WriteField(one.PAHPara.cT365); csv.WriteField(one.PAHPara.t365Di); csv.WriteField(one.PAHPara.t365d); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("s365"); csv.WriteField(one.PAHPara.cS365); csv.WriteField(one.PAHPara.s365Di); csv.WriteField(one.PAHPara.s365d); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("t420"); csv.WriteField(one.PAHPara.cT420); csv.WriteField(one.PAHPara.t420Di); csv.WriteField(one.PAHPara.t420d); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("s420"); csv.WriteField(one.PAHPara.cS420); csv.WriteField(one.PAHPara.s420Di); csv.WriteField(one.PAHPara.s420d); csv.NextRecord();
                                csv.NextRecord();

                                // From here each row holds two label/value pairs, five fields
                                // wide, except the single-pair S365Switch row.
                                csv.WriteField(""); csv.WriteField("Solution"); csv.WriteField(one.PAHPara.Solution); csv.WriteField("Cal Info"); csv.WriteField(one.PAHPara.PtsaCalInfo); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("Min"); csv.WriteField(one.PAHPara.MinRange); csv.WriteField("Max"); csv.WriteField(one.PAHPara.MaxRange); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("ColorThreshold"); csv.WriteField(one.PAHPara.ColorThreshold); csv.WriteField("TurbThreshold"); csv.WriteField(one.PAHPara.TurbThreshold); csv.NextRecord();
                                // SName is written under the label ProductName and Ratio under
                                // ProductFactor.
                                csv.WriteField(""); csv.WriteField("ProductName"); csv.WriteField(one.PAHPara.SName); csv.WriteField("ProductFactor"); csv.WriteField(one.PAHPara.Ratio); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("S365Switch"); csv.WriteField(one.PAHPara.S365SwitchGate); csv.NextRecord();
                                csv.NextRecord();

                                // originScmp and gainIndexV are read at indices 0 to 7, four per
                                // row, so each array needs at least eight entries. A shorter
                                // array, or a null PAHPara2, throws inside the callback and the
                                // export ends with false.
                                csv.WriteField(""); csv.WriteField("originScmp 1~4:"); csv.WriteField(one.PAHPara2.originScmp[0]); csv.WriteField(one.PAHPara2.originScmp[1]); csv.WriteField(one.PAHPara2.originScmp[2]); csv.WriteField(one.PAHPara2.originScmp[3]); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("originScmp 5~8:"); csv.WriteField(one.PAHPara2.originScmp[4]); csv.WriteField(one.PAHPara2.originScmp[5]); csv.WriteField(one.PAHPara2.originScmp[6]); csv.WriteField(one.PAHPara2.originScmp[7]); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("gainIndexV 1~4:"); csv.WriteField(one.PAHPara2.gainIndexV[0]); csv.WriteField(one.PAHPara2.gainIndexV[1]); csv.WriteField(one.PAHPara2.gainIndexV[2]); csv.WriteField(one.PAHPara2.gainIndexV[3]); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("gainIndexV 5~8:"); csv.WriteField(one.PAHPara2.gainIndexV[4]); csv.WriteField(one.PAHPara2.gainIndexV[5]); csv.WriteField(one.PAHPara2.gainIndexV[6]); csv.WriteField(one.PAHPara2.gainIndexV[7]); csv.NextRecord();
                                csv.NextRecord();

                                #endregion

                                csv.NextRecord();
                                csv.NextRecord();

                                #region Turbidity param
                                csv.WriteField("Turbidity"); csv.NextRecord();
                                csv.NextRecord();
                                // Each turbidity array is read at indices 0 to 2 after its label.
                                // An array with fewer than three entries, or a null TurbPara,
                                // throws and the export returns false.
                                csv.WriteField(""); csv.WriteField("CalSolution"); csv.WriteField(one.TurbPara.CalSolution[0]); csv.WriteField(one.TurbPara.CalSolution[1]); csv.WriteField(one.TurbPara.CalSolution[2]); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("MaxValue"); csv.WriteField(one.TurbPara.MaxValue); csv.NextRecord();
                                // s470PGA is a single value, while the rows around it write three
                                // entries each.
                                csv.WriteField(""); csv.WriteField("s470PGA"); csv.WriteField(one.TurbPara.s470PGA); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("Slope"); csv.WriteField(one.TurbPara.Slope[0]); csv.WriteField(one.TurbPara.Slope[1]); csv.WriteField(one.TurbPara.Slope[2]); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("Offset"); csv.WriteField(one.TurbPara.Offset[0]); csv.WriteField(one.TurbPara.Offset[1]); csv.WriteField(one.TurbPara.Offset[2]); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("s470Di"); csv.WriteField(one.TurbPara.s470Di[0]); csv.WriteField(one.TurbPara.s470Di[1]); csv.WriteField(one.TurbPara.s470Di[2]); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("cS470"); csv.WriteField(one.TurbPara.cS470[0]); csv.WriteField(one.TurbPara.cS470[1]); csv.WriteField(one.TurbPara.cS470[2]); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("ChangeLimit"); csv.WriteField(one.TurbPara.ChangeLimit[0]); csv.WriteField(one.TurbPara.ChangeLimit[1]); csv.WriteField(one.TurbPara.ChangeLimit[2]); csv.NextRecord();
                                #endregion

                                csv.NextRecord();
                                csv.NextRecord();

                                #region pH module sys
                                csv.WriteField("pHModule Sys"); csv.NextRecord();
                                csv.NextRecord();
                                // This PN row takes ProductNumber from the pH module record,
                                // separate from the top-level PN written in the system section.
                                csv.WriteField(""); csv.WriteField("PN"); csv.WriteField(one.pHModuleSys.ProductNumber); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("DeviceName"); csv.WriteField(one.pHModuleSys.SDeviceName); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("Serial"); csv.WriteField(one.pHModuleSys.SSerial); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("HardVersion"); csv.WriteField(one.pHModuleSys.SHardVersion); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("SoftVersion"); csv.WriteField(one.pHModuleSys.SSoftVersion); csv.NextRecord();
                                #endregion

                                csv.NextRecord();
                                csv.NextRecord();

                                #region pH module para
                                csv.WriteField("pHModule Para"); csv.NextRecord();
                                csv.NextRecord();
                                // Each pH module value gets its own three-field row with the same
                                // blank, label, value layout as the system section; a null
                                // pHModulePara throws on the first read here.
                                csv.WriteField(""); csv.WriteField("pHGainAcid"); csv.WriteField(one.pHModulePara.pHGainAcid); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("pHInterceptAcid"); csv.WriteField(one.pHModulePara.pHInterceptAcid); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("pHGainBase"); csv.WriteField(one.pHModulePara.pHGainBase); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("pHInterceptBase"); csv.WriteField(one.pHModulePara.pHInterceptBase); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("orpSlope"); csv.WriteField(one.pHModulePara.orpSlope); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("orpSolution"); csv.WriteField(one.pHModulePara.orpSolution); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("pH7CalibVoltage"); csv.WriteField(one.pHModulePara.pH7CalibVoltage); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("pH4CalibVoltage"); csv.WriteField(one.pHModulePara.pH4CalibVoltage); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("pH10CalibVoltage"); csv.WriteField(one.pHModulePara.pH10CalibVoltage); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("BTLEConfigFlag"); csv.WriteField(one.pHModulePara.BTLEConfigFlag); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("BatteryLowVoltage10"); csv.WriteField(one.pHModulePara.BatteryLowVoltage10); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("TempRtdCurrent"); csv.WriteField(one.pHModulePara.TempRtdCurrent); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("TempR0"); csv.WriteField(one.pHModulePara.TempR0); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("TempRtda"); csv.WriteField(one.pHModulePara.TempRtda); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("BTLEWorkMode"); csv.WriteField(one.pHModulePara.BTLEWorkMode); csv.NextRecord();
                                // There is no NextRecord between BatteryVoltage, RunTime and
                                // PowerOffTime, so all three pairs land on one nine-field row:
                                // blank, BatteryVoltage, value, blank, RunTime, value, blank,
                                // PowerOffTime, value. No NextRecord follows, so no row terminator
                                // is written after it.
                                csv.WriteField(""); csv.WriteField("BatteryVoltage"); csv.WriteField(one.pHModulePara.BatteryVoltage);
                                csv.WriteField(""); csv.WriteField("RunTime"); csv.WriteField(one.pHModulePara.RunTime);
                                csv.WriteField(""); csv.WriteField("PowerOffTime"); csv.WriteField(one.pHModulePara.PowerOffTime);
                                #endregion

                            }
                        }
                        );

                        // Reached only after WriteFile has returned without throwing.
                        return true;
                    }
                }
            }
            catch (System.Exception)
            {
            }
            // This is the shared exit for a store without async support, a path that still exists
            // after deletion, or any exception that reached the try block, including one raised in
            // the writing callback.
            return false;
        }

        /// <summary>
        /// Exports a CsvMABLE2Para: the system section, then a Para section with serial settings
        /// for two ports, labelled PC (USART1_*) and Sensor (USART3_*). It uses the same file name
        /// formula as the other exports, so an export for equal ProductId, SN and MAC replaces
        /// whatever file was there.
        /// </summary>
        public bool CsvMaBle2ParaSave(CsvMABLE2Para one)
        {
            try
            {
                // Resolved from the IoC container on each call, exactly as in the HM1700 export; a
                // missing registration ends in false.
                var mvxFileStore = Mvx.Resolve<IMvxFileStore>();
                // The name follows the same pattern as the HM1700 export, e.g.
                // "P1_123_AA_Parameter.csv" for ProductId P1, SN 123 and MAC AA.
                String name = ProductId + "_" + one.SN + "_" + one.MAC + "_Parameter.csv";
                String pathName = "torsaTix/" + name;
                // share path
                this.NativePathName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ProductId + "_" + one.SN + "_" + one.MAC + "_Parameter.csv");
                // The share properties are set here, before the store check, so they change even
                // when nothing is written.
                this.ShareTitle = "Export datalog file";
                pathName = NativePathName;

                // Same gate as the HM1700 export: without IMvxFileStoreAsync support nothing is
                // written and false is returned.
                if (mvxFileStore is IMvxFileStoreAsync)
                {
                    mvxFileStore.EnsureFolderExists("torsaTix");
                    // 如果沒有檔案，才加入                  
                    if (mvxFileStore.Exists(pathName))
                    {
                        // An existing file for the same identifiers is deleted, so the write below
                        // starts from an empty file.
                        mvxFileStore.DeleteFile(pathName);
                    }

                    if (!mvxFileStore.Exists(pathName))
                    {

                        mvxFileStore.WriteFile(pathName, (stream1) =>
                        {
                            // Same writer setup as the HM1700 export; numbers are formatted with
                            // CurrentCulture.
                            using (var textWriter = new System.IO.StreamWriter(stream1))
                            using (var csv = new CsvWriter(textWriter, new CsvConfiguration(CultureInfo.CurrentCulture) { HasHeaderRecord = true }))
                            {
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.NextRecord();

                                #region system para
                                csv.WriteField("System para"); csv.NextRecord();
                                csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("PN"); csv.WriteField(one.PN); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("SN"); csv.WriteField(one.SN); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("Bluetooth MAC"); csv.WriteField(one.MAC); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("Time"); csv.WriteField(one.time); csv.NextRecord();
                                csv.NextRecord();
                                // The system section stops after SoftVersion here; it has no
                                // ScreenTime or PowerOffTime rows.
                                csv.WriteField(""); csv.WriteField("Device Name"); csv.WriteField(one.SysDeviceName); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("HardVersion"); csv.WriteField(one.SysHardVersion); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("SoftVersion"); csv.WriteField(one.SysSoftVersion); csv.NextRecord();
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.WriteField("Para"); csv.NextRecord();
                                csv.NextRecord();
                                csv.NextRecord();
                                // These rows put the port label in the first column instead of a
                                // blank, so column A marks the first of each port's four rows.
                                csv.WriteField("PC"); csv.WriteField("BaudRate"); csv.WriteField(one.Para.USART1_BaudRate); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("Databits"); csv.WriteField(one.Para.USART1_Databits); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("Stopbits"); csv.WriteField(one.Para.USART1_Stopbits); csv.NextRecord();
                                // The Parity row carries two values after its label, USART1_Parity
                                // and then sUSART1_Parity, making it four fields wide.
                                csv.WriteField(""); csv.WriteField("Parity"); csv.WriteField(one.Para.USART1_Parity); csv.WriteField(one.Para.sUSART1_Parity); csv.NextRecord();
                                csv.WriteField("Sensor"); csv.WriteField("BaudRate"); csv.WriteField(one.Para.USART3_BaudRate); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("Databits"); csv.WriteField(one.Para.USART3_Databits); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("Stopbits"); csv.WriteField(one.Para.USART3_Stopbits); csv.NextRecord();
                                // This is the final row, and no NextRecord follows it, so no row
                                // terminator is written after it.
                                csv.WriteField(""); csv.WriteField("Parity"); csv.WriteField(one.Para.USART3_Parity); csv.WriteField(one.Para.sUSART3_Parity);

                                #endregion


                            }
                        }
                        );

                        // Returned once WriteFile has come back without an exception.
                        return true;
                    }
                }
            }
            catch (System.Exception)
            {
            }
            // Reached on the non-async store path, when the file survives deletion, or after any
            // swallowed exception.
            return false;
        }

        /// <summary>
        /// Exports a CsvSP210Para: the system section, then a Bleach section with LED currents,
        /// channel and gain settings, range, default and live DP values, calibration readings and
        /// measurement readings, then a Temperature section. The gate, the delete-then-write order
        /// and the failure handling match the other two exports.
        /// </summary>
        public bool CsvSP210ParaSave(CsvSP210Para one)
        {
            try
            {
                // Same per-call container lookup as the other exports.
                var mvxFileStore = Mvx.Resolve<IMvxFileStore>();
                // Shares the file name formula of the other exports, so the last export for a
                // given ProductId, SN and MAC wins.
                String name = ProductId + "_" + one.SN + "_" + one.MAC + "_Parameter.csv";
                String pathName = "torsaTix/" + name;
                // share path
                this.NativePathName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ProductId + "_" + one.SN + "_" + one.MAC + "_Parameter.csv");
                // The share properties are assigned before the store check and keep their values
                // on failure.
                this.ShareTitle = "Export datalog file";
                pathName = NativePathName;

                // Only an async-capable store gets a file; otherwise the method returns false.
                if (mvxFileStore is IMvxFileStoreAsync)
                {
                    mvxFileStore.EnsureFolderExists("torsaTix");
                    // 如果沒有檔案，才加入                  
                    if (mvxFileStore.Exists(pathName))
                    {
                        // The old file is removed so the sheet is rebuilt from scratch.
                        mvxFileStore.DeleteFile(pathName);
                    }

                    if (!mvxFileStore.Exists(pathName))
                    {

                        mvxFileStore.WriteFile(pathName, (stream1) =>
                        {
                            // Same writer setup; CurrentCulture controls how numeric fields are
                            // rendered.
                            using (var textWriter = new System.IO.StreamWriter(stream1))
                            using (var csv = new CsvWriter(textWriter, new CsvConfiguration(CultureInfo.CurrentCulture) { HasHeaderRecord = true }))
                            {
                                csv.NextRecord();
                                csv.NextRecord();
                                csv.NextRecord();

                                #region system para
                                csv.WriteField("System para"); csv.NextRecord();
                                csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("PN"); csv.WriteField(one.PN); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("SN"); csv.WriteField(one.SN); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("Bluetooth MAC"); csv.WriteField(one.MAC); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("Time"); csv.WriteField(one.time); csv.NextRecord();
                                csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("Device Name"); csv.WriteField(one.SysDeviceName); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("HardVersion"); csv.WriteField(one.SysHardVersion); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("SoftVersion"); csv.WriteField(one.SysSoftVersion); csv.NextRecord();
                                csv.NextRecord();
                                csv.NextRecord();
                                // The Bleach section opens with a column header row: a blank first
                                // field, then four names. The Current row beneath puts its label
                                // in column A and CT365 to CS420 under those names in columns B to
                                // E.
                                csv.WriteField("Bleach"); csv.NextRecord();
                                csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("CT365"); csv.WriteField("CS365"); csv.WriteField("CT420"); csv.WriteField("CS420"); csv.NextRecord();
                                csv.WriteField("Current"); csv.WriteField(one.Para.CT365); csv.WriteField(one.Para.CS365); csv.WriteField(one.Para.CT420); csv.WriteField(one.Para.CS420); csv.NextRecord();
                                csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("LowLedCh"); csv.WriteField(one.Para.LowLedCh); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("HighLedCh"); csv.WriteField(one.Para.HighLedCh); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("LowPGA"); csv.WriteField(one.Para.LowPGA); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("HighPGA"); csv.WriteField(one.Para.HighPGA); csv.NextRecord();
                                // Min and Max share one five-field row.
                                csv.WriteField(""); csv.WriteField("Min"); csv.WriteField(one.Para.Min); csv.WriteField("Max"); csv.WriteField(one.Para.Max); csv.NextRecord();
                                csv.NextRecord();

                                // The Def* values and the unprefixed LowDP and HighDP values are
                                // written in separate blocks, split by an empty row.
                                csv.WriteField(""); csv.WriteField("DefLowDP1"); csv.WriteField(one.Para.DefLowDP1); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("DefLowDP2"); csv.WriteField(one.Para.DefLowDP2); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("DefHighDP1"); csv.WriteField(one.Para.DefHighDP1); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("DefHighDP2"); csv.WriteField(one.Para.DefHighDP2); csv.NextRecord();
                                csv.NextRecord();

                                // SwitchAbsLimit opens the block of live DP values and is written
                                // as its own three-field row.
                                csv.WriteField(""); csv.WriteField("SwitchAbsLimit"); csv.WriteField(one.Para.SwitchAbsLimit); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("LowDP1"); csv.WriteField(one.Para.LowDP1); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("LowDP2"); csv.WriteField(one.Para.LowDP2); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("HighDP1"); csv.WriteField(one.Para.HighDP1); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("HighDP2"); csv.WriteField(one.Para.HighDP2); csv.NextRecord();
                                csv.NextRecord();

                                // Calibration rows pack several label/value pairs per row, and the
                                // field count varies. This row has the low and high zero readings
                                // (five fields), the next has three pairs (seven fields), and the
                                // two HighCalSolution rows have five.
                                csv.WriteField(""); csv.WriteField("LowCalDIZeroAD"); csv.WriteField(one.Para.LowCalDIZeroAD);
                                csv.WriteField("HighCalDIZeroAD"); csv.WriteField(one.Para.HighCalDIZeroAD); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("LowCalSolution1AD"); csv.WriteField(one.Para.LowCalSolution1AD);
                                csv.WriteField("LowCalSolution1Absb"); csv.WriteField(one.Para.LowCalSolution1Absb); 
                                csv.WriteField("LowCalTemperatureC"); csv.WriteField(one.Para.LowCalTemperatureC); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("HighCalSolution1AD"); csv.WriteField(one.Para.HighCalSolution1AD);
                                csv.WriteField("HighCalSolution1Absb"); csv.WriteField(one.Para.HighCalSolution1Absb); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("HighCalSolution2AD"); csv.WriteField(one.Para.HighCalSolution2AD);
                                csv.WriteField("HighCalSolution2Absb"); csv.WriteField(one.Para.HighCalSolution2Absb); csv.NextRecord();
                                // A lone blank field keeps HighCalTemperatureC in column B, like
                                // the other labels; this row is three fields wide.
                                csv.WriteField(""); 
                                csv.WriteField("HighCalTemperatureC"); csv.WriteField(one.Para.HighCalTemperatureC); csv.NextRecord();
                                csv.NextRecord();

                                // The statement broken after "csv." is still a single member
                                // access. Each measurement row holds four pairs in nine fields:
                                // blank, then zero AD, read AD, absorbance and temperature for
                                // that channel.
                                csv.WriteField(""); csv.WriteField("LowMeasureZeroAd"); csv.WriteField(one.Para.LowMeasureZeroAd);
                                csv.WriteField("LowMeasureReadAd"); csv.WriteField(one.Para.LowMeasureReadAd); csv.
                                WriteField("LowMeasureAbsb"); csv.WriteField(one.Para.LowMeasureAbsb); csv.WriteField("LowMeasureTemperatureC"); csv.WriteField(one.Para.LowMeasureTemperatureC); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("HighMeasureZeroAd"); csv.WriteField(one.Para.HighMeasureZeroAd);
                                csv.WriteField("HighMeasureReadAd"); csv.WriteField(one.Para.HighMeasureReadAd); csv.
                                WriteField("HighMeasureAbsb"); csv.WriteField(one.Para.HighMeasureAbsb); csv.WriteField("HighMeasureTemperatureC"); csv.WriteField(one.Para.HighMeasureTemperatureC); csv.NextRecord();
                                csv.NextRecord();
                                
                                #endregion
                                // Together with the spacer row at the end of the Bleach block,
                                // this leaves two empty rows before the Temperature title.
                                csv.NextRecord();
                                #region temp param
                                csv.WriteField("Temperature"); csv.NextRecord();
                                csv.NextRecord();
                                // Every row here reads from one.Temp; if it is null the first read
                                // throws and the export returns false.
                                csv.WriteField(""); csv.WriteField("TempK"); csv.WriteField(one.Temp.TempK); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("TempB"); csv.WriteField(one.Temp.TempB); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("TempRx"); csv.WriteField(one.Temp.TempRx); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("R0"); csv.WriteField(one.Temp.R0); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("RtdA"); csv.WriteField(one.Temp.RtdA); csv.NextRecord();
                                csv.WriteField(""); csv.WriteField("Unit"); csv.WriteField(one.Temp.Unit); csv.NextRecord();
                                // Factor is the last pair and no NextRecord follows, so no row
                                // terminator is written after it.
                                csv.WriteField(""); csv.WriteField("Factor"); csv.WriteField(one.Temp.Factor);


                                #endregion

                            }
                        }
                        );

                        // Returned only after WriteFile completes without throwing.
                        return true;
                    }
                }
            }
            catch (System.Exception)
            {
            }
            // Common false result for the store gate, a surviving file, or any exception swallowed
            // above.
            return false;
        }
    }
}
