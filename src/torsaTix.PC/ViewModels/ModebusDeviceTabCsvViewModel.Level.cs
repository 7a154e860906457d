/*
 * Exports a level sensor's parameter set and its LS202 measurement buffers as CSV files. It also
 * holds the bindable state the export and calibration views read. Each save method resolves the
 * MvvmCross file store and builds a file name from ProductId and the record's identifiers. It
 * publishes the full path through NativePathName and the caption through ShareTitle, replaces any
 * existing file, then writes rows cell by cell with CsvHelper. Every save returns true only after
 * the store's WriteFile call returns. The list properties at the end raise change notifications
 * for the views that bind to them.
 */
using System;
using System.IO;
using System.Windows;
using MvvmCross.Plugin.File;
using ReactiveUI.Legacy;
using System.Reactive.Linq;
using System.IO.Ports;
using Modbus.Utility;
using MvvmCross;
using torsaTix.Rn4020;
using torsaTix.Core;
using CsvHelper;
using System.Globalization;

namespace torsaTix.PC.ViewModels
{
    public partial class ModebusDeviceTabCsvViewModel : ModbusDeviceTabViewModel
    {
        /// <summary>
        /// Writes one CsvLevelSensorPara as a labelled sheet with system, comm and parameter
        /// sections, returning false on any exception or when the store cannot be used.
        /// </summary>
        public bool CsvLevelSensorParaSave(CsvLevelSensorPara one)
        {
            try
            {
                // The store is resolved from the MvvmCross container on every call, so an
                // unregistered IMvxFileStore throws here and the method returns false.
                var storage = Mvx.Resolve<IMvxFileStore>();
                // For example, ProductId 7, SN "123" and MAC "M1" give "7_123_M1_Parameter.csv",
                // so a second export for the same device replaces the first.
                string sfea = string.Format("{0}_{1}_{2}_Parameter.csv", ProductId, one.SN, one.MAC);

                string filename = "torsaTix" + "/" +  sfea;
                // NativePathName is set before any store check, so it names the attempted file
                // even when the method later returns false.
                NativePathName = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, sfea);
                ShareTitle = "Export datalog file";
                // The write, existence check and delete all use this full base-directory path; the
                // "torsaTix/" form built above is replaced here.
                filename = NativePathName;
                // The store must also implement IMvxFileStoreAsync; a store that does not skips
                // the write and falls through to return false.
                if(storage is IMvxFileStoreAsync)
                {
                   
                    // Creates the torsaTix folder in the store; the file itself goes to the path
                    // held in filename.
                    storage.EnsureFolderExists("torsaTix");
                    // An existing file is deleted so the export always starts from an empty file.
                    if (storage.Exists(filename))
                    {
                        storage.DeleteFile(filename);
                    }
                    // If the delete did not remove the file, nothing is written and the method
                    // returns false.
                    if (!storage.Exists(filename))
                    {
                        storage.WriteFile(filename, (stream1) =>
                        {
                            using (StreamWriter sw4 = new StreamWriter(stream1))
                            {
                                // The culture passed here sets the number format and the field
                                // delimiter. No header row is produced, because only WriteField
                                // and NextRecord are called.
                                var cs4 = new CsvWriter(sw4,
                                    new CsvHelper.Configuration.CsvConfiguration(CultureInfo.CurrentCulture) { HasHeaderRecord = true });
                                // Each NextRecord ends the current row, so three calls before any
                                // field leave three blank rows at the top of the sheet.
                                cs4.NextRecord();
                                cs4.NextRecord();
                                cs4.NextRecord();
                                cs4.WriteField("System para");
                                cs4.NextRecord();
                                cs4.NextRecord();
                                // The empty first cell shifts every system label and value into
                                // the second and third columns.
                                cs4.WriteField("");
                                cs4.WriteField("PN");
                                cs4.WriteField(one.PN);
                                cs4.NextRecord();
                                cs4.WriteField("");
                                cs4.WriteField("SN");
                                cs4.WriteField(one.SN);
                                cs4.NextRecord();
                                cs4.WriteField("");
                                cs4.WriteField("Bluetooth MAC");
                                cs4.WriteField(one.MAC);
                                cs4.NextRecord();
                                cs4.WriteField("");
                                cs4.WriteField("Time");
                                // The time value is written as held in the record, with no
                                // formatting applied here.
                                cs4.WriteField(one.time);

                                cs4.NextRecord();
                                cs4.NextRecord();
                                cs4.WriteField("");
                                cs4.WriteField("Device Name");
                                cs4.WriteField(one.SysDeviceName);
                                cs4.NextRecord();
                                cs4.WriteField("");
                                cs4.WriteField("HardVersion");
                                cs4.WriteField(one.SysHardVersion);

                                cs4.NextRecord();
                                cs4.WriteField("");
                                cs4.WriteField("SoftVersion");
                                cs4.WriteField(one.SysSoftVersion);

                                cs4.NextRecord();
                                cs4.WriteField("");
                                cs4.WriteField("ScreenTime");
                                cs4.WriteField(one.ScreenOffTime);

                                cs4.NextRecord();
                                cs4.WriteField("");
                                cs4.WriteField("PowerOffTime");
                                cs4.WriteField(one.PowerOffTime);
                                cs4.NextRecord();

                                cs4.NextRecord();
                                cs4.NextRecord();
                                // The Comm section title starts in the first column, and its
                                // label/value rows below have no leading empty cell.
                                cs4.WriteField("Comm");
                                cs4.NextRecord();
                                cs4.NextRecord();
                                cs4.WriteField("ModbusAddr");
                                cs4.WriteField(one.comm.ModbusAddr);
                                cs4.NextRecord();
                                cs4.WriteField("DataBits");
                                cs4.WriteField(one.comm.DataBits);
                                cs4.NextRecord();
                                cs4.WriteField("StopBits");
                                cs4.WriteField(one.comm.StopBits);
                                cs4.NextRecord();
                                cs4.WriteField("Parity");
                                // The Parity row carries two value cells, Parity and then SParity,
                                // and SParity also gets its own row further down.
                                cs4.WriteField(one.comm.Parity);
                                cs4.WriteField(one.comm.SParity);
                                cs4.NextRecord();
                                cs4.WriteField("Baudrate");
                                cs4.WriteField(one.comm.Baudrate);
                                cs4.NextRecord();
                                cs4.WriteField("SParity");
                                cs4.WriteField(one.comm.SParity);


                                cs4.NextRecord();
                                cs4.NextRecord();
                                cs4.NextRecord();
                                cs4.WriteField("parameter");
                                cs4.NextRecord();
                                cs4.NextRecord();
                                // A third cell holds the unit for the value, here square metres.
                                cs4.WriteField("SectionalArea");
                                cs4.WriteField(one.Para.SectionalArea);
                                cs4.WriteField("m2");
                                cs4.NextRecord();
                                // No NextRecord separates the two bucket heights, so max and min
                                // share one row of six cells: label, value and unit each.
                                cs4.WriteField("BucketMaxHeight");
                                cs4.WriteField(one.Para.BucketMaxHeight);
                                cs4.WriteField("mm");
                                cs4.WriteField("BucketMinHeight");
                                cs4.WriteField(one.Para.BucketMinHeight);
                                cs4.WriteField("mm");

                                cs4.NextRecord();
                                cs4.NextRecord();
                                // The 4 mA and 20 mA values and the distances are written as
                                // numbers with no unit column.
                                cs4.WriteField("Hex4mA");
                                cs4.WriteField(one.Para.Hex4mA);
                                cs4.NextRecord();
                                cs4.WriteField("Hex20mA");
                                cs4.WriteField(one.Para.Hex20mA);
                                cs4.NextRecord();
                                cs4.WriteField("LowDistance");
                                cs4.WriteField(one.Para.LowDistance);
                                cs4.NextRecord();
                                cs4.WriteField("HighDistance");
                                cs4.WriteField(one.Para.HighDistance);
                                cs4.NextRecord();
                                cs4.WriteField("MeasurePeriod");
                                cs4.WriteField(one.Para.MeasurePeriod);
                                cs4.NextRecord();
                               
                                cs4.NextRecord();
                                cs4.WriteField("FilterStrength");
                                cs4.WriteField(one.Para.FilterStrength);

                                cs4.NextRecord();
                                cs4.WriteField("CurrentDirection");
                                cs4.WriteField(one.Para.CurrentDirection);

                                cs4.NextRecord();
                                // The three measured calibration lengths come first, followed by
                                // the three matching real lengths.
                                cs4.WriteField("FirstCalibPointLength");
                                cs4.WriteField(one.Para.FirstCalibPointLength);

                                cs4.NextRecord();
                                cs4.WriteField("SecondCalibPointLength");
                                cs4.WriteField(one.Para.SecondCalibPointLength);

                                cs4.NextRecord();
                                cs4.WriteField("ThirdCalibPointLength");
                                cs4.WriteField(one.Para.ThirdCalibPointLength);

                                cs4.NextRecord();
                                cs4.WriteField("FirstCalibPointRealLength");
                                cs4.WriteField(one.Para.FirstCalibPointRealLength);

                                cs4.NextRecord();
                                cs4.WriteField("SecondCalibPointRealLength");
                                cs4.WriteField(one.Para.SecondCalibPointRealLength);

                                cs4.NextRecord();
                                cs4.WriteField("ThirdCalibPointRealLength");
                                cs4.WriteField(one.Para.ThirdCalibPointRealLength);

                                cs4.NextRecord();
                                cs4.NextRecord();
                                cs4.WriteField("DeadZone");
                                cs4.WriteField(one.Para.DeadZone);
                                cs4.NextRecord();
                                cs4.WriteField("VGAGAIN");
                                cs4.WriteField(one.Para.VGAGAIN);
                                cs4.NextRecord();
                                cs4.NextRecord();
                                cs4.WriteField("BTLEMac");
                                // The BTLE MAC and version are turned into text with
                                // ModbusUtility.ConvertCharToString before writing.
                                cs4.WriteField(ModbusUtility.ConvertCharToString(one.Para.BTLEMac));
                                cs4.NextRecord();
                                cs4.NextRecord();
                                cs4.WriteField("BTLEVersion");
                                cs4.WriteField(ModbusUtility.ConvertCharToString(one.Para.BTLEVersion));
                                cs4.NextRecord();

                            }

                        });
                        // True means WriteFile returned without throwing; the content is not read
                        // back.
                        return true;
                    }

                }
            }
            catch(Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// Writes one LS202 buffer, one.Data[one.Index], as two side-by-side columns. The left
        /// column holds the leading samples and the right column holds the trailing 128 entries.
        /// </summary>
        public bool CsvLS202MeasureDataSave(CsvLS202Data one)
        {
            try
            {
                var storage = Mvx.Resolve<IMvxFileStore>();
                // Time and Index are part of the file name, so each capture and buffer index gets
                // its own file.
                string sfea = string.Format("{0}_{1}_{2}_{3}_{4}_Data.csv",ProductId, one.SN,one.MAC, one.time, one.Index);

                string filename = "torsaTix" + "/" + sfea;
                NativePathName = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, sfea);
                ShareTitle = "Export datalog file";
                filename = NativePathName;
                if (storage is IMvxFileStoreAsync)
                {

                    storage.EnsureFolderExists("torsaTix");
                    if (storage.Exists(filename))
                    {
                        storage.DeleteFile(filename);
                    }
                    if (!storage.Exists(filename))
                    {
                        storage.WriteFile(filename, (stream1) =>
                        {
                            using (StreamWriter sw4 = new StreamWriter(stream1))
                            {
                                var cs4 = new CsvWriter(sw4,
                                    new CsvHelper.Configuration.CsvConfiguration(CultureInfo.CurrentCulture) { HasHeaderRecord = true });
                                cs4.NextRecord();
                                cs4.NextRecord();
                                cs4.NextRecord();
                                cs4.WriteField("");
                                cs4.WriteField("PN");
                                cs4.WriteField(one.PN);

                                cs4.NextRecord();
                                cs4.WriteField("");
                                cs4.WriteField("SN");
                                cs4.WriteField(one.SN);

                                cs4.NextRecord();
                                cs4.WriteField("");
                                cs4.WriteField("MAC");
                                cs4.WriteField(one.MAC);

                                // Four NextRecord calls end the MAC row and add three blank rows
                                // before the column header.
                                cs4.NextRecord();
                                cs4.NextRecord();
                                cs4.NextRecord();
                                cs4.NextRecord();
                                // The header has two empty cells, then Num/Data, then two empty
                                // cells, then Num/Para. The column positions set here match those
                                // of the loop rows.
                                cs4.WriteField("");
                                cs4.WriteField("");
                                cs4.WriteField("Num");
                                cs4.WriteField("Data");
                                cs4.WriteField("");
                                cs4.WriteField("");
                                cs4.WriteField("Num");
                                cs4.WriteField("Para");
                                // With Data null only the header is written and the method still
                                // returns true. An out-of-range Index or a null inner array throws
                                // and ends in false.
                                if (one.Data != null)
                                {
                                    // The loop covers Length - 128 rows. For a 1152-entry buffer,
                                    // i runs 0 to 1023, giving Num 1 to 1024 on the left. A buffer
                                    // of 128 entries or fewer gives no rows.
                                    for (int i= 0; i < one.Data[one.Index].Length - 128; i++)
                                    {
                                        cs4.NextRecord();
                                        cs4.WriteField("");
                                        cs4.WriteField("");
                                        cs4.WriteField(i + 1);
                                        cs4.WriteField(one.Data[one.Index][i]);
                                        // The right-hand Para cells are filled only on the first
                                        // 128 rows. If the buffer has fewer than 256 entries there
                                        // are fewer loop rows, and only the first Length - 128
                                        // trailing entries appear.
                                        if (i < 128)
                                        {
                                            cs4.WriteField("");
                                            cs4.WriteField("");
                                            // Num continues past the data, and the value is taken
                                            // from the trailing block. For 1152 entries, row i = 0
                                            // shows Num 1025 with element 1024, and row i = 127
                                            // shows Num 1152 with element 1151.
                                            cs4.WriteField(one.Data[one.Index].Length - 128 + i + 1);
                                            cs4.WriteField(one.Data[one.Index][one.Data[one.Index].Length - 128 + i]);
                                        }
                                    }
                                }


                                // The sheet ends with a row of two empty cells after the last
                                // sample row.
                                cs4.NextRecord();
                                cs4.WriteField("");
                                cs4.WriteField("");


                            }

                        });
                        // Returns true even when Data was null and no sample rows were written.
                        return true;
                    }

                }
            }
            catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// Writes every entry of one.Data[one.Index] as a single Num/Data column, with no split-off
        /// trailing block.
        /// </summary>
        public bool CsvLS202MeasureData4096Save(CsvLS202Data one)
        {
            try
            {
                var storage = Mvx.Resolve<IMvxFileStore>();
                // Same naming as the measure-data export but with the Data4096 suffix, so both
                // files can exist for the same capture and index.
                string sfea = string.Format("{0}_{1}_{2}_{3}_{4}_Data4096.csv",ProductId, one.SN, one.MAC, one.time, one.Index);

                string filename = "torsaTix" + "/" + sfea;
                NativePathName = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, sfea);
                ShareTitle = "Export datalog file";
                filename = NativePathName;
                if (storage is IMvxFileStoreAsync)
                {

                    storage.EnsureFolderExists("torsaTix");
                    if (storage.Exists(filename))
                    {
                        storage.DeleteFile(filename);
                    }
                    if (!storage.Exists(filename))
                    {
                        storage.WriteFile(filename, (stream1) =>
                        {
                            using (StreamWriter sw4 = new StreamWriter(stream1))
                            {
                                var cs4 = new CsvWriter(sw4,
                                    new CsvHelper.Configuration.CsvConfiguration(CultureInfo.CurrentCulture) { HasHeaderRecord = true });
                                cs4.NextRecord();
                                cs4.NextRecord();
                                cs4.NextRecord();
                                cs4.WriteField("");
                                cs4.WriteField("PN");
                                cs4.WriteField(one.PN);

                                cs4.NextRecord();
                                cs4.WriteField("");
                                cs4.WriteField("SN");
                                cs4.WriteField(one.SN);

                                cs4.NextRecord();
                                cs4.WriteField("");
                                cs4.WriteField("MAC");
                                cs4.WriteField(one.MAC);

                                cs4.NextRecord();
                                cs4.NextRecord();
                                cs4.NextRecord();
                                cs4.NextRecord();
                                cs4.WriteField("");
                                cs4.WriteField("");
                                cs4.WriteField("Num");
                                cs4.WriteField("Data");
                                if (one.Data != null)
                                {
                                    // Num runs from 1 to Length, so a buffer of 4096 entries gives
                                    // 4096 rows after the header.
                                    for (int i = 0; i < one.Data[one.Index].Length; i++)
                                    {
                                        cs4.NextRecord();
                                        cs4.WriteField("");
                                        cs4.WriteField("");
                                        cs4.WriteField(i + 1);
                                        cs4.WriteField(one.Data[one.Index][i]);
                                    }
                                }


                                cs4.NextRecord();
                                cs4.WriteField("");
                                cs4.WriteField("");


                            }

                        });
                        return true;
                    }

                }
            }
            catch (Exception)
            {

            }
            return false;
        }

        /// <summary>
        /// These are the backing fields for the bindable properties below; the setters write them
        /// only when the value changes.
        /// </summary>
        private string _nativePathName;
        private string _shareTitle;
        private ReactiveList<CsvTemperatureCal> _temperatureCalList;
        private ReactiveList<CsvpHorpCalibPara> _csvpHorpCalibParaList;
        private ReactiveList<CsvpHorpModuleDeviseListOne> _csvpHORPMOduleDeviceList;

        /// <summary>
        /// Holds the full path of the most recent save attempt; only this class and its subclasses
        /// can set it.
        /// </summary>
        public string NativePathName
        {
            get
            {
                return _nativePathName;
            }
            protected set
            {
                // The ordinal comparison skips the notification when the same path is assigned
                // again, as happens when one device's parameters are saved twice.
                if (string.Equals(_nativePathName, value, StringComparison.Ordinal))
                    return;
                _nativePathName = value;
                RaisePropertyChanged(nameof(NativePathName));
            }
        }
        /// <summary>
        /// Every save method sets it to the same caption, so the notification fires only on the
        /// first save.
        /// </summary>
        public string ShareTitle
        {
            get
            {
                return _shareTitle;
            }
            protected set
            {
                if (string.Equals(_shareTitle, value, StringComparison.Ordinal))
                    return;
                _shareTitle = value;
                RaisePropertyChanged(nameof(ShareTitle));
            }
        }
        /// <summary>
        /// This setter has public set access, unlike the two path properties above.
        /// </summary>
        public ReactiveList<CsvTemperatureCal> TemperatureCalList
        {
            get
            {
                return _temperatureCalList;
            }
            set
            {
                // Assigning the current list again raises nothing. Items added to or removed from
                // the list are not announced through this setter.
                if (Equals(_temperatureCalList, value))
                    return;
                _temperatureCalList = value;
                RaisePropertyChanged(nameof(TemperatureCalList));
            }
        }
        public ReactiveList<CsvpHorpCalibPara> CsvpHorpCalibParaList
        {
            get
            {
                return _csvpHorpCalibParaList;
            }
            set
            {
                if (Equals(_csvpHorpCalibParaList, value))
                    return;
                _csvpHorpCalibParaList = value;
                RaisePropertyChanged(nameof(CsvpHorpCalibParaList));
            }
        }
        /// <summary>
        /// The property name keeps the same letter case as its field; bindings must use
        /// CsvpHORPMOduleDeviceList exactly.
        /// </summary>
        public ReactiveList<CsvpHorpModuleDeviseListOne> CsvpHORPMOduleDeviceList
        {
            get
            {
                return _csvpHORPMOduleDeviceList;
            }
            set
            {
                if (Equals(_csvpHORPMOduleDeviceList, value))
                    return;
                _csvpHORPMOduleDeviceList = value;
                RaisePropertyChanged(nameof(CsvpHORPMOduleDeviceList));
            }
        }
    }
}
