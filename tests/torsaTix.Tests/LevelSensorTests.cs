/*
 * Exercises the LS202 level and LSP100/LSP101 pressure level factory tabs, the level page and the
 * strapping-table window against a SimulatedInstrument, at register addresses from
 * LevelModbusBleMaster and CorrosionLevelDatalogMaster. Round-trip tests set properties, write,
 * reset some properties, read and assert. Decoding tests first write raw registers through the
 * device's ModbusRtuMaster. Tests that read logs or save files register an IMvxMessenger or
 * IMvxFileStore in the shared Mvx container before creating the tab. Files written to the temp
 * folder are deleted before asserting.
 */
using System;
using System.IO;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Modbus.Utility;
using MvvmCross;
using MvvmCross.Plugin.File;
using MvvmCross.Plugin.Messenger;
using ReactiveUI;
using torsaTix.Core;
using torsaTix.Core.DevicePageFactory;
using torsaTix.Modbus;
using torsaTix.Model;
using torsaTix.PC;
using torsaTix.PC.ViewModels;
using Xunit;

namespace torsaTix.Tests
{
    /// <summary>The level (LS202) and pressure level (LSP100) factory tabs the app's map makes, over LevelModbusBleMaster.</summary>
    public class LevelSensorTests
    {
        /// <summary>
        /// The commands here are typed either ReactiveCommand&lt;Unit, bool&gt; or
        /// ReactiveCommand&lt;Unit, Unit&gt;, and any other type fails the cast. Execute returns a
        /// cold observable, so awaiting it is what runs the command.
        /// </summary>
        private static async Task Run(ReactiveCommand command)
        {
            if (command is ReactiveCommand<Unit, bool> b)
            {
                await b.Execute();
            }
            else
            {
                await ((ReactiveCommand<Unit, Unit>)command).Execute();
            }
        }

        /// <summary>
        /// Each float is packed into two registers by SetUint32 at offset 2*i, so Floats(a, b)
        /// gives four registers.
        /// </summary>
        private static ushort[] Floats(params float[] values)
        {
            var r = new ushort[2 * values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                ModbusUtility.SetUint32(r, 2 * i, BitConverter.SingleToUInt32Bits(values[i]));
            }
            return r;
        }

        [Fact]
        public async Task SystemParametersWrittenAreReadBack()
        {
            using var instrument = new SimulatedInstrument("LS202");
            var tab = await instrument.CreateTabAsync<LevelSensorFactoryViewModel>();
            tab.SysSerial = "LS-0007";
            tab.SysPowerOffTime = 600;
            tab.SysScreenOffTime = 60;
            await Run(tab.SysSetSerialCommand);
            await Run(tab.SysSetPowerOffTimeCommand);
            await Run(tab.SysSetScreenOffTimeCommand);
            // Only the serial and the power-off time are reset and asserted. SysScreenOffTime is
            // written but never checked.
            tab.SysSerial = "";
            tab.SysPowerOffTime = 0;

            await Run(tab.SysReadCommand);

            Assert.Equal("LS-0007", tab.SysSerial);
            Assert.Equal(600, tab.SysPowerOffTime);
        }

        [Fact]
        public async Task SensorParametersWrittenAreReadBackAndTheBleRegisterHoldsOpenAndMode()
        {
            using var instrument = new SimulatedInstrument("LS202");
            var tab = await instrument.CreateTabAsync<LevelSensorFactoryViewModel>();
            tab.SectionalArea = 2.5f;
            tab.ThirdCalibPointLength = 3000;
            tab.VGAGAIN = 12;
            tab.IsBTLEOpen = 1;
            tab.BtleWorkMode = 2;
            await Run(tab.WriteCommand);
            await Run(tab.SetBtleWorkModeCommand);
            // Only these two are reset, so the VGAGAIN, IsBTLEOpen and BtleWorkMode expectations
            // would also hold if the read left those values alone.
            tab.SectionalArea = 0;
            tab.ThirdCalibPointLength = 0;

            await Run(tab.ReadCommand);

            Assert.Equal(new object[] { 2.5f, 3000u, (ushort)12, (byte)1, (byte)2 }, new object[] { tab.SectionalArea, tab.ThirdCalibPointLength, tab.VGAGAIN, tab.IsBTLEOpen, tab.BtleWorkMode });
        }

        [Fact]
        public async Task CalibrationRealLengthsAreReadFromTheInstrument()
        {
            using var instrument = new SimulatedInstrument("LS202");
            var tab = await instrument.CreateTabAsync<LevelSensorFactoryViewModel>();
            // These are three uint lengths, low word first: 1000, 2000, and 4464 + 1 × 65536 =
            // 70000.
            await instrument.Device.ModbusRtuMaster.WriteMultipleRegistersAsync(LevelModbusBleMaster.LevelRealPointStart, new ushort[] { 1000, 0, 2000, 0, 4464, 1 });

            await Run(tab.ReadCalRealPonitCommand);

            Assert.Equal(new uint[] { 1000, 2000, 70000 }, new[] { tab.FirstCalibPointRealLength, tab.SecondCalibPointRealLength, tab.ThirdCalibPointRealLength });
        }

        [Fact]
        public async Task VolumeListWrittenIsReadBackAndTheEnableFlagIsShown()
        {
            using var instrument = new SimulatedInstrument("LS202");
            var tab = await instrument.CreateTabAsync<LevelSensorFactoryViewModel>();
            // Each call appends one item. The assertion shows that a new item starts at height 1
            // and volume 1; only the second item is edited.
            tab.VolumeListAddOne(-1);
            tab.VolumeListAddOne(-1);
            tab.VolumeList[1].Height = 2.5f;
            tab.VolumeList[1].Volume = 40f;
            await Run(tab.WriteVolumeListCommand);
            // The enable flag is written apart from the list, and the read is expected to show it
            // as "Enable".
            await Run(tab.EnableVolumeListCommand);
            tab.VolumeList.Clear();

            await Run(tab.ReadVolumeListCommand);

            Assert.Equal("Enable", tab.SVolumeEnable);
            Assert.Equal(new[] { 1f, 1f, 2.5f, 40f }, new[] { tab.VolumeList[0].Height, tab.VolumeList[0].Volume, tab.VolumeList[1].Height, tab.VolumeList[1].Volume });
        }

        [Fact]
        public async Task MeasurementAndMainBoardSlopeAreRead()
        {
            using var instrument = new SimulatedInstrument("LS202");
            var tab = await instrument.CreateTabAsync<LevelSensorFactoryViewModel>();
            // There are six floats from MeasureStart. The first three and the sixth are asserted
            // as distance, level, volume and current; the fourth and fifth (5 and 1200) are not
            // checked.
            await instrument.Device.ModbusRtuMaster.WriteMultipleRegistersAsync(LevelModbusBleMaster.MeasureStart, Floats(1.2f, 0.8f, 35f, 5f, 1200f, 12.5f));
            tab.MainBoardSlope1 = 1.75f;
            await Run(tab.WriteMainBoardSlope1Command);
            tab.MainBoardSlope1 = 0;

            await Run(tab.ReadMeasureInfoCommand);
            await Run(tab.ReadMainBoardSlope1Command);

            Assert.Equal(new[] { 1.2f, 0.8f, 35f, 12.5f, 1.75f }, new[] { tab.MeasureDis, tab.MeasureLevel, tab.MeasureVolume, tab.MeasureCurrentmA, tab.MainBoardSlope1 });
        }

        [Fact]
        public async Task Data4096IsReadFromTheSelectedSetToItsEnd()
        {
            using var instrument = new SimulatedInstrument("LS202");
            var tab = await instrument.CreateTabAsync<LevelSensorFactoryViewModel>();
            // This reads set 2 of 3. Afterwards the data-address registers are expected to hold
            // the chosen index 2, then 4050 and 0.
            tab.DataNum = 3;
            tab.DataReadIndex = 2;

            await Run(tab.Data4096ReadOneCommand);

            Assert.Contains("Read measuring data success!", tab.Message);
            Assert.Equal(new ushort[] { 2, 4050, 0 }, await instrument.Device.ModbusRtuMaster.ReadHoldingRegistersAsync(LevelModbusBleMaster.DataAddrStart, 3));
        }

        [Fact]
        public async Task Data4096AndFullSetsAreReadOneAfterTheOther()
        {
            using var instrument = new SimulatedInstrument("LS202");
            var tab = await instrument.CreateTabAsync<LevelSensorFactoryViewModel>();

            // The 4096 read runs before and after a full-set read, and the last message must still
            // be the CSV save of the 4096 data.
            await Run(tab.Data4096ReadOneCommand);
            await Run(tab.DataReadOneCommand);
            await Run(tab.Data4096ReadOneCommand);

            Assert.EndsWith("Save data4096 as Csv file success!", tab.Message);
        }

        [Fact]
        public async Task CommParityIsNamed()
        {
            using var instrument = new SimulatedInstrument("LS202");
            var tab = await instrument.CreateTabAsync<LevelSensorFactoryViewModel>();
            // These are five comm registers: address 7, then 9600, 8, 1 and parity code 2. Code 2
            // is expected as "Even", the same code-to-name pairing the MA_BLE_2 tab uses.
            await instrument.Device.ModbusRtuMaster.WriteMultipleRegistersAsync(LevelModbusBleMaster.CommStart, new ushort[] { 7, 9600, 8, 1, 2 });

            await Run(tab.ModbusCommReadCommand);

            Assert.Equal((ushort)7, tab.ModbusAddr);
            Assert.Equal("Even", tab.ModbusCommParity);
        }

        [Fact]
        public async Task SilentInstrumentGivesTheFailureMessage()
        {
            // The instrument is disposed before the read, so it never answers. The command is
            // expected to report failure in Message rather than throw.
            var instrument = new SimulatedInstrument("LS202");
            var tab = await instrument.CreateTabAsync<LevelSensorFactoryViewModel>();
            instrument.Dispose();

            await Run(tab.ReadCommand);

            Assert.EndsWith("Read sensor parameters failed!", tab.Message);
        }

        [Fact]
        public async Task PressParametersWrittenAreReadBack()
        {
            using var instrument = new SimulatedInstrument("LSP100");
            var tab = await instrument.CreateTabAsync<PressLevelSensorFactoryViewModel>();
            tab.Height = 3.25f;
            tab.Density = 1.02f;
            tab.LogPeriod = 15;
            tab.UnitFlagIndex = 2;
            await Run(tab.WriteCommand);
            // Only Height and UnitFlagIndex are reset, so only they prove a read; Density and
            // LogPeriod keep their set values either way.
            tab.Height = 0;
            tab.UnitFlagIndex = 0;

            await Run(tab.ReadCommand);

            Assert.Equal(new object[] { 3.25f, 1.02f, (ushort)15, 2 }, new object[] { tab.Height, tab.Density, tab.LogPeriod, tab.UnitFlagIndex });
        }

        [Fact]
        public async Task PressVolumeTableOf40IsWrittenAndReadBack()
        {
            using var instrument = new SimulatedInstrument("LSP100");
            var tab = await instrument.CreateTabAsync<PressLevelSensorFactoryViewModel>();
            // Item i gets height 0.25 × (i + 1) and volume 10 × (i + 1), so the fortieth item is
            // 10 and 400.
            for (int i = 0; i < 40; i++)
            {
                tab.VolumeListAddOne(-1);
                tab.VolumeList[i].Height = 0.25f * (i + 1);
                tab.VolumeList[i].Volume = 10f * (i + 1);
            }
            await Run(tab.WriteVolumeListCommand);
            tab.VolumeList.Clear();

            await Run(tab.ReadVolumeListCommand);

            Assert.Equal(40, tab.VolumeList.Count);
            Assert.Equal((0.25f, 10f, 10f, 400f), (tab.VolumeList[0].Height, tab.VolumeList[0].Volume, tab.VolumeList[39].Height, tab.VolumeList[39].Volume));
        }

        [Fact]
        public async Task PressLogIsReadNewestFirstAndCleared()
        {
            // A fresh messenger hub goes into the container before the tab is created, as in the
            // other log test.
            Mvx.IoCProvider.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            using var instrument = new SimulatedInstrument("LSP100");
            var tab = await instrument.CreateTabAsync<PressLevelSensorFactoryViewModel>();
            var master = instrument.Device.ModbusRtuMaster;
            // The log info holds a record count of 2 as a uint, low word first, then 8. The later
            // test puts 4 in that third place and gets no records.
            await master.WriteMultipleRegistersAsync(CorrosionLevelDatalogMaster.LevelLogInfoStart, new ushort[] { 2, 0, 8 });
            var level = Floats(1.5f);
            // The first record holds index 2, time 3600, level 1.5 (two registers from Floats) and
            // battery 37. The second holds index 1 and battery 36.
            await master.WriteMultipleRegistersAsync(CorrosionLevelDatalogMaster.LevelLogDataStart, new ushort[] { 2, 0, 3600, 0, level[0], level[1], 37, 0, 1, 0, 0, 0, 0, 0, 36, 0 });

            await Run(tab.ReadDatalogInfoCommand);
            await Run(tab.ReadAllLogCommand);
            await tab.ClearAllDatalog();

            // Index 2 comes first in the list, battery 37 shows as 3.7, and 3600 seconds shows as
            // 01:00 in the time string.
            Assert.Equal(new uint[] { 2, 1 }, new[] { tab.FileLogRecordList[0].Index, tab.FileLogRecordList[1].Index });
            Assert.Equal(new[] { 1.5f, 3.7f }, new[] { tab.FileLogRecordList[0].Level, tab.FileLogRecordList[0].Battery });
            Assert.Equal("01/01/1970 01:00", tab.FileLogRecordList[0].Time);
            // After clearing, the select registers are expected to hold 2, 0, 2 and the tab's
            // count to be 0.
            Assert.Equal(new ushort[] { 2, 0, 2 }, await master.ReadHoldingRegistersAsync(CorrosionLevelDatalogMaster.LevelLogSelectStart, 3));
            Assert.Equal(0, tab.DatalogNums);
        }

        [Fact]
        public async Task LevelPageHoldsTheSystemTabAndTheFactoryTab()
        {
            // The page needs the factory tab map in the container, and the LSP101 product is
            // expected to get the pressure level tab.
            Mvx.IoCProvider.RegisterSingleton<IFactoryTabMap>(new FactoryTabMap());
            using var instrument = new SimulatedInstrument("LSP101");
            var system = await instrument.IdentifyAsync();
            var page = new PC.ViewModels.LevelPageViewModel();

            await page.ExplicitPrepareAsync(instrument.Device, new DevicePageParameter { ProductId = system.ProductId, SerialNum = system.SerialNumber });

            Assert.IsType<SpXXXBootViewModel>(page.DevicePageItems[0]);
            Assert.IsType<PressLevelSensorFactoryViewModel>(page.DevicePageItems[1]);
        }

        [Fact]
        public async Task StrappingTableRoundTripsThroughTheTabAndTheWindow()
        {
            using var instrument = new SimulatedInstrument("LS202");
            var tab = await instrument.CreateTabAsync<LevelSensorFactoryViewModel>();
            var master = (LevelModbusBleMaster)tab.ModbusRtuMaster;
            tab.VolumeListAddOne(-1);
            tab.VolumeList[0].Height = 0.5f;
            tab.VolumeList[0].Volume = 100f;
            await Run(tab.WriteVolumeListCommand);
            await Run(tab.EnableVolumeListCommand);
            // The window opens after the tab's write, so it shows the tab's item (0.5 and 100),
            // formatted to three and one decimals.
            var window = new LevelStrappingTablePCViewModel(master, MetricUnit.MeterLiter, "LS202", "SN0042");
            await window.StartPage();
            var table = new StrappingTableSettings { Enabled = true, ItemNum = 1 };
            table.Items.Add(new StrappingTableItem { ID = 1, Height = 2.25f, Volume = 40f });   // as the window hands it over, in m and L
            // This checks the other direction: the window's settings write 2.25 and 40, and the
            // tab's read must see them.
            Assert.True(await master.SetStrappinTableSettings(table));

            await Run(tab.ReadVolumeListCommand);

            Assert.Equal(("0.500", "100.0"), (window.Height1, window.Volume1));
            Assert.Equal((2.25f, 40f), (tab.VolumeList[0].Height, tab.VolumeList[0].Volume));
        }

        [Fact]
        public async Task StrappingWindowReadsAFullTable()
        {
            using var instrument = new SimulatedInstrument("LS202");
            await instrument.IdentifyAsync();
            var master = (LevelModbusBleMaster)instrument.Device.ModbusRtuMaster;
            // Twenty items are written twice, at offsets 0 and 20; with the enable flag and a
            // count of 40 they make a table of 40.
            var items = new LeveleSensorVolumeListItem[20];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = new LeveleSensorVolumeListItem { Height = 0.25f * (i + 1), Volume = 10f * (i + 1) };
            }
            await master.WriteVolumeList(0, items);
            await master.WriteVolumeList(20, items);
            await master.SetVolumeListEnableFlag(LevelModbusBleMaster.VolumeEnableFlag);
            await master.SetVolumeListItemNum(40);
            var window = new LevelStrappingTablePCViewModel(master, MetricUnit.MeterLiter, "LS202", "SN0042");

            await window.StartPage();

            // Height16 and Volume16 come from item 16, index 15: 0.25 × 16 = 4 and 10 × 16 = 160,
            // formatted to three and one decimals.
            Assert.Equal(("4.000", "160.0"), (window.Height16, window.Volume16));
        }

        [Fact]
        public async Task StrappingWindowOfASilentInstrumentOpensDisabled()
        {
            var instrument = new SimulatedInstrument("LS202");
            await instrument.IdentifyAsync();
            // The window is built while the instrument still answers; then the instrument is
            // disposed, so StartPage reads nothing and the table is expected to show as disabled.
            var window = new LevelStrappingTablePCViewModel((LevelModbusBleMaster)instrument.Device.ModbusRtuMaster, MetricUnit.MeterLiter, "LS202", "SN0042");
            instrument.Dispose();

            await window.StartPage();

            Assert.Equal("Disabled", window.DisplayStrappingTableEnabled);
        }

        [Fact]
        public async Task PressLogSavedBeforeAnyReadIsSaved()
        {
            // The file store is rooted at the temp folder, and saving with no log read yet must
            // still succeed. The file is deleted before the assertion, so it goes even when the
            // assertion fails.
            Mvx.IoCProvider.RegisterSingleton<IMvxFileStore>(new MvxFileStore(Path.GetTempPath()));
            using var instrument = new SimulatedInstrument("LSP100");
            var tab = await instrument.CreateTabAsync<PressLevelSensorFactoryViewModel>();

            await Run(tab.SaveDataLogCommand);

            File.Delete(tab.NativePathName);
            Assert.EndsWith("Datalog save success!", tab.Message);
        }

        [Fact]
        public async Task PressPowerOffTimeIsTheSystemOne()
        {
            using var instrument = new SimulatedInstrument("LSP100");
            var tab = await instrument.CreateTabAsync<PressLevelSensorFactoryViewModel>();
            // WriteCommand sends PowerOffTime 900 and ScreenOffTime 30, and SysReadCommand then
            // shows the screen-off time among the system values. After the system power-off time
            // is set to 1200, the tab's read gives 1200, so the two views share these settings.
            tab.PowerOffTime = 900;
            tab.ScreenOffTime = 30;
            await Run(tab.WriteCommand);
            await Run(tab.SysReadCommand);
            tab.SysPowerOffTime = 1200;
            await Run(tab.SysSetPowerOffTimeCommand);

            await Run(tab.ReadCommand);

            Assert.Equal((ushort)30, tab.SysScreenOffTime);
            Assert.Equal((ushort)1200, tab.PowerOffTime);
        }

        [Fact]
        public async Task PressLogRecordsShorterThanARecordAreNone()
        {
            Mvx.IoCProvider.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
            using var instrument = new SimulatedInstrument("LSP100");
            var tab = await instrument.CreateTabAsync<PressLevelSensorFactoryViewModel>();
            // The third info value is 4 here instead of 8. The read is expected to give no records
            // and still report that it finished.
            await instrument.Device.ModbusRtuMaster.WriteMultipleRegistersAsync(CorrosionLevelDatalogMaster.LevelLogInfoStart, new ushort[] { 2, 0, 4 });

            await Run(tab.ReadDatalogInfoCommand);
            await Run(tab.ReadAllLogCommand);

            Assert.Empty(tab.FileLogRecordList);
            Assert.EndsWith("Read logs finished!", tab.Message);
        }

        [Fact]
        public async Task RawDataCsvHoldsTheSetRead()
        {
            Mvx.IoCProvider.RegisterSingleton<IMvxFileStore>(new MvxFileStore(Path.GetTempPath()));
            using var instrument = new SimulatedInstrument("LS202");
            var tab = await instrument.CreateTabAsync<LevelSensorFactoryViewModel>();
            // The window holds 1 to 50 in order, so each value in the CSV can be traced to a
            // window position.
            var window = new ushort[50];
            for (int i = 0; i < window.Length; i++)
            {
                window[i] = (ushort)(i + 1);
            }
            await instrument.Device.ModbusRtuMaster.WriteMultipleRegistersAsync(LevelModbusBleMaster.DataWindowStart, window);
            tab.DataNum = 2;
            tab.DataReadIndex = 1;

            await Run(tab.DataReadOneCommand);

            // The CSV is read and its file deleted before asserting, so the temp file goes even
            // when the assertion fails.
            var csv = File.ReadAllLines(tab.NativePathName);
            File.Delete(tab.NativePathName);
            Assert.Contains(",,1,1,,,16769,19", csv);   // the set read from offset 0, then its last 128 registers
        }
    }
}
