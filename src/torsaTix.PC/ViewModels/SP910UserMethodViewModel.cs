/*
 * Keeps two lists of colorimetry methods for an SP91x instrument in step with the device over
 * Modbus and with CSV files. GetColorimetryDefaultMethod and GetColorimetryUserMethod clear their
 * list and refill it, reading one method at a time through the SP910 master.
 * WriteColorimetryUserMethod renumbers the user list, sends each entry back, and then stores the
 * list length in the same count register the user reader reads. WriteCsvFile and ReadCsvFile move
 * the user list to and from a CSV whose columns are matched by position, so the writer and the
 * reader must keep the same field order. The selection and tab properties hold UI state only and
 * raise change notifications.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using CsvHelper;
using CsvHelper.Configuration;
using MvvmCross;
using MvvmCross.Plugin.File;
using ReactiveUI.Legacy;
using torsaTix.Core;
using torsaTix.Model;
using torsaTix.Modbus;

namespace torsaTix.PC.ViewModels
{
    public class SP910UserMethodViewModel : ModbusDeviceTabViewModel
    {
        ReactiveList<Sp910ColorMethod> _mColorimetryDefaultMethodList;

        /// <summary>
        /// Methods read from the device's default area, numbered from 1 in read order; like every
        /// property here, the setter raises a notification only when the value really changes.
        /// </summary>
        public ReactiveList<Sp910ColorMethod> ColorimetryDefaultMethodList
        {
            get => _mColorimetryDefaultMethodList;
            set
            {
                if (Equals(_mColorimetryDefaultMethodList, value)) return;
                _mColorimetryDefaultMethodList = value;
                RaisePropertyChanged(nameof(ColorimetryDefaultMethodList));
            }
        }

        ReactiveList<Sp910ColorMethod> _mColorimetryUserMethodList;

        /// <summary>
        /// The editable list that is sent to the device and saved to or loaded from CSV.
        /// </summary>
        public ReactiveList<Sp910ColorMethod> ColorimetryUserMethodList
        {
            get => _mColorimetryUserMethodList;
            set
            {
                if (Equals(_mColorimetryUserMethodList, value)) return;
                _mColorimetryUserMethodList = value;
                RaisePropertyChanged(nameof(ColorimetryUserMethodList));
            }
        }

        Sp910ColorMethod _mSelectedDefaultItem;

        public Sp910ColorMethod SelectedDefaultItem
        {
            get => _mSelectedDefaultItem;
            set
            {
                if (Equals(_mSelectedDefaultItem, value)) return;
                _mSelectedDefaultItem = value;
                RaisePropertyChanged(nameof(SelectedDefaultItem));
            }
        }

        Sp910ColorMethod _mSelectedUserItem;

        public Sp910ColorMethod SelectedUserItem
        {
            get => _mSelectedUserItem;
            set
            {
                if (Equals(_mSelectedUserItem, value)) return;
                _mSelectedUserItem = value;
                RaisePropertyChanged(nameof(SelectedUserItem));
            }
        }

        int _mSelectTab;

        public int SelectedTab
        {
            get => _mSelectTab;
            set
            {
                if (_mSelectTab == value) return;
                _mSelectTab = value;
                RaisePropertyChanged(nameof(SelectedTab));
            }
        }

        /// <summary>
        /// Cast with as on every access, so it is null whenever the base master is not an
        /// SP910ModbusRtuMaster; every device call below goes through it.
        /// </summary>
        private SP910ModbusRtuMaster _sfcMaster => ModbusRtuMaster as SP910ModbusRtuMaster;

        public SP910UserMethodViewModel(ModbusRtuDevice device, ProductId id) : base("User Method", device, id)
        {
            // Both lists start empty so the Get and Read methods can call Clear or Add on them
            // straight away.
            ColorimetryDefaultMethodList = new ReactiveList<Sp910ColorMethod>();
            ColorimetryUserMethodList = new ReactiveList<Sp910ColorMethod>();
        }

        public async Task GetColorimetryDefaultMethod()
        {
            // Clearing first means a failed read leaves only what was fetched before the failure,
            // never stale entries.
            ColorimetryDefaultMethodList.Clear();

            // This first pass is outside the try, so a failing read here propagates to the caller.
            var count = await _sfcMaster.ColorimetryGetDefaultMethodNum();
            for (ushort i = 0; i < count; i++)
            {
                var spMethod = await _sfcMaster.ColorimetryGetOneDefaultMethod(i);
                // A null record is skipped but its number is still used up: with count 3 and
                // record 1 null, the list holds numbers 1 and 3.
                if (spMethod == null) continue;
                var method = new Sp910ColorMethod((ushort)(i + 1), spMethod);
                ColorimetryDefaultMethodList.Add(method);
            }

            try
            {
                // The extra block runs only for SP91x products other than the three excluded ones;
                // any exception in it is swallowed, keeping whatever was already added.
                if (ProductId.IsSp91X() && ProductId != ProductId.SP800 &&
                    ProductId != ProductId.SP1900 && ProductId != ProductId.DR1300_FL)
                {
                    var extraCount = await _sfcMaster.ReadSingleRegister(50500);
                    ushort addr = 50501;
                    // The start address depends on the count: 5 extra methods start at 50501 and
                    // are read with offset 50501 - 44000 = 6501, while 12 start at 54001, giving
                    // offset 10001.
                    if (extraCount > 10) addr = 54001;
                    for (ushort i = 0; i < extraCount; i++)
                    {
                        var spMethod =
                            await _sfcMaster.ColorimetryGetOneDefaultMethod(i, (ushort)(addr - 44000));
                        if (spMethod == null) continue;
                        // Extra methods are numbered after the first pass, so with 8 standard and
                        // 2 extra they get 9 and 10.
                        var method = new Sp910ColorMethod(count + i + 1,
                            spMethod);
                        ColorimetryDefaultMethodList.Add(method);
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        public async Task GetColorimetryUserMethod()
        {
            ColorimetryUserMethodList.Clear();

            try
            {
                // Reads the same count register that WriteColorimetryUserMethod writes at the end
                // of a save.
                var count = await _sfcMaster.ReadSingleRegister(47000);
                ushort offset;
                // SP910 devices use offset 3001 and the others 3000; WriteColorimetryUserMethod
                // chooses the same way, so reads and writes address the same records.
                if (ProductId.IsSp910()) offset = 3001;
                else offset = 3000;

                for (ushort i = 0; i < count; i++)
                {
                    // Each index adds one entry numbered i + 1; an exception stops the loop and is
                    // only written to the console, leaving the entries read so far.
                    var spMethod = await _sfcMaster.ColorimetryGetOneDefaultMethod(i, offset);
                    var method = new Sp910ColorMethod((ushort)(i + 1), spMethod);
                    ColorimetryUserMethodList.Add(method);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        public async Task WriteColorimetryUserMethod(IProgressDialog progressViewModel)
        {
            // At most 32 methods are sent; later list entries are neither written nor counted.
            int count = Math.Min(ColorimetryUserMethodList.Count, 32);
            ushort offset;
            if (ProductId.IsSp910()) offset = 3001;
            else offset = 3000;

            for (ushort i = 0; i < 32 && i < count; i++)
            {
                // Progress climbs to 95 across the loop and is set to 100 at the end; with count 4
                // it reports 23, 47, 71, 95. An empty list skips the loop, so this never divides
                // by zero.
                progressViewModel.PercentComplete = (i + 1) * 95 / count;
                // Entries are renumbered in place before sending, so the list itself ends with
                // Index 0, 1, 2… and Id 201, 202, 203…, whatever values it held before.
                ColorimetryUserMethodList[i].Index = i;
                ColorimetryUserMethodList[i].Id = (ushort)(201 + i);

                // Exceptions here are not caught; they abort the save before the count register is
                // updated.
                await _sfcMaster.ColorimetrySetOneDefaultMethod(i, ColorimetryUserMethodList[i].ToMethod(),
                    offset);
            }

            try
            {
                // The count is written only after every record has been sent, and a failure here
                // is just logged.
                await _sfcMaster.WritSingleRegister(47000, (ushort)count);
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }

            progressViewModel.PercentComplete = 100;
        }        

        public void WriteCsvFile(string csvFileName)
        {
            IMvxFileStore fileStore = Mvx.Resolve<IMvxFileStore>();
            // Makes sure the torsaTix folder exists; csvFileName itself is used exactly as the
            // caller passes it.
            fileStore.EnsureFolderExists("torsaTix");
            fileStore.WriteFile(csvFileName, stream =>
            {
                using (var writer = new StreamWriter(stream))
                {
                    // CsvHelper's own header is turned off because WriteRecordsToCsv writes the
                    // header row itself; numbers use the current culture, and ReadCsvFile parses
                    // with that culture too.
                    var csv = new CsvWriter(writer, new CsvConfiguration(CultureInfo.CurrentCulture)
                    { HasHeaderRecord = false });
                    WriteRecordsToCsv(csv);
                }
            });
        }

        protected void WriteRecordsToCsv(CsvWriter csv)
        {
            // Header names come in the same order as the values below, and ReadCsvFile reads
            // fields by this position, not by name.
            csv.WriteField("Index");
            csv.WriteField("Id");
            csv.WriteField("Name");
            csv.WriteField("LedWave");
            csv.WriteField("TimeSec1");
            csv.WriteField("TimeSec2");
            csv.WriteField("TimeSec3");
            csv.WriteField("Dp0");
            csv.WriteField("Dp1");
            csv.WriteField("Dp2");
            csv.WriteField("Dp3");
            csv.WriteField("Dp4");
            csv.WriteField("Max");
            csv.WriteField("Form1");
            csv.WriteField("Factor1");
            csv.WriteField("Form2");
            csv.WriteField("Factor2");
            csv.WriteField("Form3");
            csv.WriteField("Factor3");
            csv.WriteField("FormId");
            csv.WriteField("UnitId");
            csv.WriteField("DecNum");
            csv.WriteField("Enable");
            csv.NextRecord();

            for (int i = 0; i < ColorimetryUserMethodList.Count; i++)
            {
                Sp910ColorMethod method = ColorimetryUserMethodList[i];
                // The Index column is the list position, not method.Index.
                csv.WriteField(i);
                csv.WriteField(method.Id);
                csv.WriteField(method.Name);
                csv.WriteField(method.LedWave);
                csv.WriteField(method.TimeSec1);
                csv.WriteField(method.TimeSec2);
                csv.WriteField(method.TimeSec3);
                csv.WriteField(method.Dp0);
                csv.WriteField(method.Dp1);
                csv.WriteField(method.Dp2);
                csv.WriteField(method.Dp3);
                csv.WriteField(method.Dp4);
                csv.WriteField(method.Max);
                csv.WriteField(method.Form1);
                csv.WriteField(method.Factor1);
                csv.WriteField(method.Form2);
                csv.WriteField(method.Factor2);
                csv.WriteField(method.Form3);
                csv.WriteField(method.Factor3);
                csv.WriteField(method.FormId);
                csv.WriteField(method.UnitId);
                csv.WriteField(method.DecNum);
                // The last column, headed Enable, is filled from sDisable, and ReadCsvFile reads
                // it back into sDisable.
                csv.WriteField(method.sDisable);
                csv.NextRecord();
            }
        }

        public bool ReadCsvFile(string csvFileName)
        {
            IMvxFileStore fileStore = Mvx.Resolve<IMvxFileStore>();
            string txt = String.Empty;
            // If the file cannot be read, nothing is added and the method still returns true.
            if (fileStore.TryReadTextFile(csvFileName, out txt))
            {
                using (StringReader sr = new StringReader(txt))
                {
                    using (var csv = new CsvReader(sr, CultureInfo.CurrentCulture))
                    {
                        try
                        {
                            // The first row is taken as the header row written by
                            // WriteRecordsToCsv and skipped, so every later row is a method.
                            csv.Read();
                            csv.ReadHeader();

                            while (csv.Read())
                            {
                                // Fields are read by position 0 to 22, matching the write order; a
                                // missing or unparsable field throws and ends the import.
                                int index = csv.GetField<int>(0);
                                ushort id = csv.GetField<ushort>(1);
                                string name = csv.GetField<string>(2);
                                string ledWave = csv.GetField<string>(3);
                                ushort timeSec1 = csv.GetField<ushort>(4);
                                ushort timeSec2 = csv.GetField<ushort>(5);
                                ushort timeSec3 = csv.GetField<ushort>(6);
                                float dp0 = csv.GetField<float>(7);
                                float dp1 = csv.GetField<float>(8);
                                float dp2 = csv.GetField<float>(9);
                                float dp3 = csv.GetField<float>(10);
                                float dp4 = csv.GetField<float>(11);
                                float max = csv.GetField<float>(12);
                                string form1 = csv.GetField<string>(13);
                                float factor1 = csv.GetField<float>(14);
                                string form2 = csv.GetField<string>(15);
                                float factor2 = csv.GetField<float>(16);
                                string form3 = csv.GetField<string>(17);
                                float factor3 = csv.GetField<float>(18);
                                byte formId = csv.GetField<byte>(19);
                                byte unitId = csv.GetField<byte>(20);
                                byte decNum = csv.GetField<byte>(21);
                                string sDisable = csv.GetField<string>(22);
                                // The CSV index goes to the constructor; Id and the other values
                                // are assigned afterwards.
                                var method = new Sp910ColorMethod(index);
                                method.Id = id;
                                method.Name = name;
                                method.LedWave = ledWave;
                                method.TimeSec1 = timeSec1;
                                method.TimeSec2 = timeSec2;
                                method.TimeSec3 = timeSec3;
                                method.Dp0 = dp0;
                                method.Dp1 = dp1;
                                method.Dp2 = dp2;
                                method.Dp3 = dp3;
                                method.Dp4 = dp4;
                                method.Max = max;
                                method.Form1 = form1;
                                method.Form2 = form2;
                                method.Form3 = form3;
                                method.Factor1 = factor1;
                                method.Factor2 = factor2;
                                method.Factor3 = factor3;
                                method.FormId = formId;
                                method.UnitId = unitId;
                                method.DecNum = decNum;
                                method.sDisable = sDisable;

                                // Rows are appended without clearing the list, so an import adds
                                // to any methods already present.
                                ColorimetryUserMethodList.Add(method);
                            }
                        }
                        catch (Exception e)
                        {
                            Console.WriteLine(e);
                            // Rows parsed before the failing one stay in the list, even though
                            // false is returned.
                            return false;
                        }
                    }
                }
            }

            return true;
        }
    }
}
