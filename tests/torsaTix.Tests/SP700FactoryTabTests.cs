/*
 * These tests check the SP710 factory tab the app's map creates, the SP700 tab used on an SP710,
 * SP700ModbusRtuMaster parameter blocks called directly, and two CMin calculations. Tabs are held
 * as dynamic Tab objects, and their commands run by name through Tab.Run. _instrument is an SP700
 * that some tests use, while others open their own SP710 in a using scope. DatalogAdapter sits
 * between a device and its stream and fills the record block after each record-select write.
 * SilentAdapter answers every request with null, so the masters' failure values can be checked.
 */
using System;
using System.Threading.Tasks;
using Modbus.Utility;
using synetoTemperatureCal;
using torsaTix.Modbus;
using torsaTix.Model;
using Xunit;

namespace torsaTix.Tests
{
    /// <summary>The SP710 tab the app's map makes, and the SP700 family's parameter blocks through the master the device gets.</summary>
    public class SP700FactoryTabTests : IDisposable
    {
        /// <summary>
        /// A new SP700 instrument is created for each test, because xUnit builds a fresh class
        /// instance per test, and Dispose releases it.
        /// </summary>
        private readonly SimulatedInstrument _instrument = new SimulatedInstrument("SP700");

        public void Dispose() => _instrument.Dispose();

        private async Task<SP700ModbusRtuMaster> MasterAsync()
        {
            // Identification comes first, and only then is the device's master checked to be an
            // SP700ModbusRtuMaster.
            await _instrument.IdentifyAsync();
            return Assert.IsType<SP700ModbusRtuMaster>(_instrument.Device.ModbusRtuMaster);
        }

        [Fact]
        public async Task Sp710TabWritesSerialAndPowerOffTimeAndReadsThemBack()
        {
            using var sp710 = new SimulatedInstrument("SP710");
            dynamic tab = new Tab(await sp710.CreateTabAsync<torsaTix.Core.ModbusDeviceTabViewModel>());
            tab.SysSerial = "SP7-0042";
            tab.PowerOffTime = (ushort)600;
            tab.SysHardVersion = "v1.5";
            await tab.Run("SysSetSerialCommand");
            await tab.Run("SysSetHardVersionCommand");
            await tab.Run("SetPowerOffTimeCommand");
            // The serial and power-off time are cleared after the writes, so the values asserted
            // after SysReadCommand come from the instrument.
            tab.SysSerial = "";
            tab.PowerOffTime = (ushort)0;

            await tab.Run("SysReadCommand");

            Assert.Equal("SP7-0042", (string)tab.SysSerial);
            Assert.Equal((ushort)600, (ushort)tab.PowerOffTime);
        }

        [Fact]
        public async Task Sp710FluoresceinMeasureShowsTheValueAndTheThreeAds()
        {
            using var sp710 = new SimulatedInstrument("SP710");
            dynamic tab = new Tab(await sp710.CreateTabAsync<torsaTix.Core.ModbusDeviceTabViewModel>());
            // Word 0 is the status, words 1 and 2 hold the float 12.5 (set just below), and words
            // 3 to 5 hold the three ADs 101, 202 and 303.
            var block = new ushort[] { 0, 0, 0, 101, 202, 303 };
            ModbusUtility.SetUint32(block, 1, BitConverter.SingleToUInt32Bits(12.5f));
            Assert.True(await sp710.Device.ModbusRtuMaster.WriteMultipleRegistersAsync(SP700ModbusRtuMaster.ResultBlock, block));

            await tab.Run("FluoresceinMeaureCommand");

            // The message must end with the value line and the AD line, separated by
            // Environment.NewLine.
            Assert.EndsWith("Fluorescein:12.5 ppb" + Environment.NewLine + "AD:101, 202, 303", (string)tab.Message);
        }

        [Fact]
        public async Task Sp710pHModulePnIsReadBackInTheModuleSystemBlock()
        {
            using var sp710 = new SimulatedInstrument("SP710");
            dynamic tab = new Tab(await sp710.CreateTabAsync<torsaTix.Core.ModbusDeviceTabViewModel>());
            var master = sp710.Device.ModbusRtuMaster;
            // Presets 7 in the word after the product number, so the PN write with "2" can be
            // shown to leave that word alone.
            await master.WriteSingleRegisterAsync(SP700ModbusRtuMaster.pHModuleProductNumber + 1, 7);

            await tab.Run("pHORPWritePNCommand", "2");
            await tab.Run("pHModuleSysReadCommand");

            // After the PN write and the module system read, the tab shows 50309 and the preset
            // word still reads 7.
            Assert.Equal(50309u, (uint)tab.pHModuleSysProductNumber);
            Assert.Equal((ushort)7, (await master.ReadHoldingRegistersAsync(SP700ModbusRtuMaster.pHModuleProductNumber + 1, 1))[0]);
        }

        [Fact]
        public async Task Sp700TabOfAnSp710WritesTheStableLimitReadInMvWithoutOverflow()
        {
            using var sp710 = new SimulatedInstrument("SP710");
            await sp710.IdentifyAsync();
            var master = Assert.IsType<SP700ModbusRtuMaster>(sp710.Device.ModbusRtuMaster);
            var type = typeof(torsaTix.PC.FactoryTabMap).Assembly.GetType("torsaTix.PC.ViewModels.Sp700FactoryViewModel");   // the SP700 tab, which the map gives the SP710's own tab before
            dynamic tab = new Tab(Activator.CreateInstance(type, sp710.Device, ProductId.SP710));
            // The stable limit 5 is stored as the raw word 500, and that word must survive the
            // tab's read followed by its write without change.
            Assert.True(await master.SetpHStableLimit(5f));

            await tab.Run("pHORPReadCommand");
            await tab.Run("pHORPWriteCommand");

            Assert.Equal((ushort)500, (await master.GetpHORPParameters()).StableLimit100mV);
        }

        [Fact]
        public async Task Sp710DataLogSkipsARecordWithAnInvalidDateAndReadsTheLaterOnes()
        {
            using var sp710 = new SimulatedInstrument("SP710");
            var system = await sp710.IdentifyAsync();
            // The months are given per record index: record 0 gets 12, record 1 gets 13, and
            // record 2 gets 1.
            var device = new DatalogDevice(sp710.Device, 12, 13, 1);   // record 2 dated month 13
            // The wrapping device needs its own master for the tab to use; it is built from the
            // identified system of the plain SP710.
            device.CreateModbusRtuMaster(1, system, SlaveMode.App, device.Name);
            dynamic tab = new Tab(new torsaTix.PC.FactoryTabMap().CreateFactoryTab(device, system.ProductId));
            var master = device.ModbusRtuMaster;
            await master.WriteMultipleRegistersAsync(ModbusRtuMaster.DatalogInfoStart, new ushort[] { 1, 4, 0x4C4F, 0x4731 });
            // Announces three records, so the tab selects records 0, 1 and 2 in turn.
            await master.WriteSingleRegisterAsync(ModbusRtuMaster.DatalogCountRegister, 3);

            await tab.Run("ReadFileListCommand");

            Assert.Equal(2, (int)tab.FileLogRecordList.Count);
            // Record 1, with month 13, is skipped, and the records for December and January
            // remain. Each record carries year 2024, day 31 and 08:05:09.
            Assert.Equal(("2024-12-31 08:05:09", "2024-01-31 08:05:09"), ((string)tab.FileLogRecordList[0].Time, (string)tab.FileLogRecordList[1].Time));
            Assert.EndsWith("Read data log success!", (string)tab.Message);
        }

        /// <summary>The instrument on its link, its data log holding record k dated months[k]: the stand-in keeps one record block for all.</summary>
        private class DatalogDevice : ModbusRtuDevice
        {
            /// <summary>
            /// Wraps the original device's stream in a DatalogAdapter and copies its name, so the
            /// tab created for this device talks to the same instrument.
            /// </summary>
            public DatalogDevice(ModbusRtuDevice device, params ushort[] months) : base(new DatalogAdapter(device.StreamResource, months))
            {
                Name = device.Name;
            }

            public override string Name { get; }

            public override string Address => null;

            public override Guid Guid { get; } = Guid.NewGuid();
        }

        /// <summary>Passes frames on; after the write that selects record k, puts that record in the record block.</summary>
        private class DatalogAdapter : ModbusStreamAdapter
        {
            private readonly ModbusStreamAdapter _inner;
            /// <summary>
            /// Record k takes _months[k] as its month, so a selected index beyond the array's end
            /// would throw.
            /// </summary>
            private readonly ushort[] _months;

            public DatalogAdapter(ModbusStreamAdapter inner, ushort[] months)
            {
                _inner = inner;
                _months = months;
            }

            /// <summary>
            /// Forwards the frame first, then checks whether it was a multiple-register write to
            /// DatalogRecordSelect. If so, it fills the record block before returning the reply, so
            /// the caller's next read sees record k.
            /// </summary>
            public override async Task<byte[]> WriteReadAsync(byte[] buffer, int responseLength, byte skip = 0)
            {
                var reply = await _inner.WriteReadAsync(buffer, responseLength, skip);
                if (buffer[1] == ModbusRtuMaster.FunctionWriteMultipleRegisters && (buffer[2] << 8 | buffer[3]) == ModbusRtuMaster.DatalogRecordSelect)
                {
                    // In a Modbus write-multiple request, bytes 7 and 8 carry the first register
                    // and bytes 9 and 10 the second, big-endian; k is taken from the second
                    // register.
                    int k = buffer[9] << 8 | buffer[10];
                    // Writes through a new master on the inner adapter, so this write does not
                    // come back through this adapter. Record 1, for example, becomes {0, 2, 2,
                    // 2024, 13, 31, 8, 5, 9}.
                    await new ModbusRtuMaster(1, _inner).WriteMultipleRegistersAsync(ModbusRtuMaster.DatalogRecordStart, new ushort[] { 0, (ushort)(k + 1), 2, 2024, _months[k], 31, 8, 5, 9 });
                }
                return reply;
            }

            /// <summary>
            /// Sends frames without the ending check through the same path, so a record select sent
            /// this way also fills the record block.
            /// </summary>
            public override Task<byte[]> WriteReadAsyncNoCheckEnding(byte[] buffer, int responseLength, byte skip = 0) => WriteReadAsync(buffer, responseLength, skip);
        }

        [Fact]
        public async Task Sp710LanguageAndLedCurrentLandWhereTheirReadsLook()
        {
            using var sp710 = new SimulatedInstrument("SP710");
            await sp710.IdentifyAsync();
            var master = Assert.IsType<SP700ModbusRtuMaster>(sp710.Device.ModbusRtuMaster);
            // The master's macAddress is checked to equal the device address.
            Assert.Equal(sp710.Device.Address, master.macAddress);

            Assert.True(await master.SetLanguageChinese());
            Assert.Equal("Chinese", await master.GetLanguage());
            Assert.True(await master.SetPtsaCurrent("T420", 321));
            // An unknown current name such as "T999" is rejected with false.
            Assert.False(await master.SetPtsaCurrent("T999", 1));
            Assert.True(await master.Set710FlcnCurrent("High", 77));

            Assert.Equal((ushort)321, (await master.SP710GetPtsaParameters()).cT420);
            // The "High" fluorescein current lands in cS470 at index 2, and the T420 current lands
            // in the PTSA block's cT420.
            Assert.Equal((ushort)77, (await master.Get710FluoresceinParameters()).cS470[2]);
        }

        [Fact]
        public async Task Sp710TemperatureWriteGivesBackTheReservedBytesItRead()
        {
            using var sp710 = new SimulatedInstrument("SP710");
            dynamic tab = new Tab(await sp710.CreateTabAsync<torsaTix.Core.ModbusDeviceTabViewModel>());
            var master = Assert.IsType<SP700ModbusRtuMaster>(sp710.Device.ModbusRtuMaster);
            var para = new SP700TemperatureParameter { Unit = 1 };
            // Only reserved bytes 0 and 15 are nonzero, so a tab write that rebuilt Rsv from zeros
            // would fail the comparison below.
            para.Rsv[0] = 5; para.Rsv[15] = 9;
            Assert.Equal("success", await master.SetTemperatureParameter(para));

            await tab.Run("TemperatureReadCommand");
            await tab.Run("TemperatureWriteCommand");

            Assert.Equal(para.Rsv, (await master.GetTemperatureParameters()).Rsv);
        }

        [Fact]
        public async Task Sp710AutoCurrentRangesAreNotWrittenBeforeTheyAreRead()
        {
            using var sp710 = new SimulatedInstrument("SP710");
            dynamic tab = new Tab(await sp710.CreateTabAsync<torsaTix.Core.ModbusDeviceTabViewModel>());
            var master = Assert.IsType<SP700ModbusRtuMaster>(sp710.Device.ModbusRtuMaster);
            var ranges = new ushort[] { 100, 200, 300, 400, 500, 600, 700, 800 };
            Assert.True(await master.PtsaAutoWritePara(ranges));

            // The tab has not read the ranges, so its write must leave the preset 100 to 800 in
            // place.
            await tab.Run("PtsaAutoWriteCommand");

            Assert.Equal(ranges, await master.PtsaAutoReadPara());
        }

        [Fact]
        public async Task Sp710FluoresceinPcAutoCurrentStopsAtTheTopOfTheCurrentRange()
        {
            using var sp710 = new SimulatedInstrument("SP710");
            dynamic tab = new Tab(await sp710.CreateTabAsync<torsaTix.Core.ModbusDeviceTabViewModel>());
            // The step is far larger than the span from 100 to 200, so the command needs only a
            // few steps before it stops.
            tab.FlcnAutoMinLow = (ushort)100; tab.FlcnAutoMaxLow = (ushort)200; tab.FlcnAutoStepLow = (ushort)30000;

            Task run = tab.Run("FlcnPCAutoCurCommand", "Low");

            // Task.WhenAny returns whichever task finishes first, so the run must complete within
            // 10 s, and the message then has to show "Cur: 60000".
            Assert.Same(run, await Task.WhenAny(run, Task.Delay(10000)));
            Assert.Contains("Cur: 60000", (string)tab.Message);
        }

        [Fact]
        public async Task Sp710SystemReadTakesAnEmptyHardwareVersion()
        {
            using var sp710 = new SimulatedInstrument("SP710", version: "");
            dynamic tab = new Tab(await sp710.CreateTabAsync<torsaTix.Core.ModbusDeviceTabViewModel>());

            await tab.Run("SysReadCommand");

            // An empty hardware version is kept as "" and leaves IsNewCal true.
            Assert.Equal(("", true), ((string)tab.SysHardVersion, (bool)tab.IsNewCal));
        }

        [Fact]
        public async Task Sp700TabPtsaWriteKeepsTheFieldsItDoesNotShow()
        {
            dynamic tab = new Tab(await _instrument.CreateTabAsync<torsaTix.Core.ModbusDeviceTabViewModel>());
            var master = Assert.IsType<SP700ModbusRtuMaster>(_instrument.Device.ModbusRtuMaster);
            // Presets words 33 onward: 2, 1, 100, 200, 300 and 400, with the float 1.5 in words 6
            // and 7 of this preset.
            var preset = new ushort[] { 2, 1, 100, 200, 300, 400, 0, 0 };
            ModbusUtility.SetUint32(preset, 6, BitConverter.SingleToUInt32Bits(1.5f));
            Assert.True(await master.WriteMultipleRegistersAsync(SP700ModbusRtuMaster.PtsaBlock + 33, preset));

            await tab.Run("PtsaReadCommand");
            tab.PtsaSlope = 480f;
            await tab.Run("PtsaWriteCommand");

            var back = await master.GetPtsaParameters();
            // After a read, a slope change to 480 and a write, the preset words must come back as
            // CalResult, S365SwitchGate, t365d, s365d, t420d, s420d and s365dOff.
            Assert.Equal((480f, (ushort)2, (ushort)1, (ushort)100, (ushort)200, (ushort)300, (ushort)400, 1.5f),
                (back.f1, back.CalResult, back.S365SwitchGate, back.t365d, back.s365d, back.t420d, back.s420d, back.s365dOff));
        }

        [Fact]
        public async Task Sp700TabPtsaWriteBeforeAReadWritesAnEmptyName()
        {
            dynamic tab = new Tab(await _instrument.CreateTabAsync<torsaTix.Core.ModbusDeviceTabViewModel>());

            // No read has filled the tab, so this write goes out with an empty name and must still
            // report success.
            await tab.Run("PtsaWriteCommand");

            Assert.EndsWith("Write PTSA parameters sucess!", (string)tab.Message);
        }

        [Fact]
        public async Task WorkStatusFactoryIsReadBack()
        {
            var master = await MasterAsync();
            // A successful set is reported as "OK!".
            Assert.Equal("OK!", await master.SetWorkStatus("factory"));
            Assert.Equal("Factory work status!", await master.GetWorkStatus());
        }

        [Fact]
        public async Task ConductivityFloatsWordsAndReservedBytesRoundTrip()
        {
            var master = await MasterAsync();
            var para = new SP700ConductivityParameter { Form = 2, CondSolution = 1413, CondK = 0.98f, CondEndingPointAbsLimitSolution = 7 };
            para.Rg[3] = 1.5e4f;
            // The trailing 0xFF checks that the reserved bytes come back unchanged next to the
            // floats and words.
            para.Rsv = new byte[] { 1, 2, 3, 0xFF };
            Assert.Equal("success", await master.SetCondParameter(para));

            var back = await master.GetCondParameters();

            Assert.Equal((2, 1413u, 0.98f, (ushort)7, 1.5e4f), (back.Form, back.CondSolution, back.CondK, back.CondEndingPointAbsLimitSolution, back.Rg[3]));
            Assert.Equal(para.Rsv, back.Rsv);
        }

        [Fact]
        public async Task MeasureGivesStatusAndValueOfTheResultBlock()
        {
            var master = await MasterAsync();
            var block = new ushort[3];
            ModbusUtility.SetUint32(block, 1, BitConverter.SingleToUInt32Bits(98.5f));
            // Status 0x0004 goes in word 0, with the float set just above in words 1 and 2.
            block[0] = 0x0004;
            Assert.True(await master.WriteMultipleRegistersAsync(SP700ModbusRtuMaster.ResultBlock, block));

            var response = await master.PtsaReadValue();

            Assert.Equal(0x0004, response[0]);
            // The float is rebuilt from response words 2 and 1, in that order, and must equal the
            // 98.5 written.
            Assert.Equal(98.5f, ModbusUtility.GetSingle(response[2], response[1]));
            // The measure call leaves its command code, followed by 0, at CommandRegister.
            Assert.Equal(new ushort[] { SP700ModbusRtuMaster.CmdPtsaMeasure, 0 },
                await master.ReadHoldingRegistersAsync(SP700ModbusRtuMaster.CommandRegister, 2));
        }

        [Fact]
        public async Task SilentInstrumentGivesTheFailureValues()
        {
            var master = new SP700ModbusRtuMaster(1, new SilentAdapter());

            // With no reply, each call returns its failure value: null for the system parameters
            // and for the measure result, 0 for the power-off time, and "failed" for the work
            // status.
            Assert.Null(await master.GetSystemParametersAsync());
            Assert.Equal((ushort)0, await master.GetPowerOffTimeAsync());
            Assert.Equal("failed", await master.SetWorkStatus("user"));
            Assert.Null(await master.PtsaReadValue());
        }

        [Fact]
        public void PtsaFitFindsSlopeT1AndT2()
        {
            // Ten standards from 0 to 200 ppb; each standard uses four entries in data, a raw and
            // a reference reading for 365 and then for 420.
            var ppb = new double[] { 0, 10, 20, 40, 60, 80, 100, 120, 150, 200 };
            var data = new double[40];
            for (int i = 0; i < 10; i++)
            {
                // a420 cycles through 0, 0.01 and 0.02, so the 420 term is not constant and T2 can
                // be told apart from T1.
                double a420 = 0.01 * (i % 3);
                double a365 = ppb[i] / 500.0 + 0.05 + 0.3 * a420;
                // A reference of 1000 against 1000·10^a makes each pair's ratio 10^a. For i = 4,
                // a420 = 0.01 and a365 = 60/500 + 0.05 + 0.003 = 0.173.
                data[4 * i] = 1000 * Math.Pow(10, a365); data[4 * i + 1] = 1000;
                data[4 * i + 2] = 1000 * Math.Pow(10, a420); data[4 * i + 3] = 1000;
            }
            var fit = new CMin();

            Assert.Equal(0, fit.Ptsa(fit.modeSP700Serials, data));
            // The fit must recover the generator: ppb = 500·(a365 − 0.05 − 0.3·a420), giving slope
            // 500, T1 0.05 and T2 0.3.
            Assert.Equal((500f, 0.05f, 0.3f), (MathF.Round(fit.gSlope, 2), MathF.Round(fit.gT1, 4), MathF.Round(fit.gT2, 4)));
            Assert.True(fit.Sum() < 1e-6);
            // All-zero readings make the fit return -1.
            Assert.Equal(-1, fit.Ptsa(fit.modeSP700Serials, new double[40]));
        }

        private class SilentAdapter : ModbusStreamAdapter
        {
            public override Task<byte[]> WriteReadAsync(byte[] buffer, int responseLength, byte skip = 0) => Task.FromResult<byte[]>(null);

            public override Task<byte[]> WriteReadAsyncNoCheckEnding(byte[] buffer, int responseLength, byte skip = 0) => Task.FromResult<byte[]>(null);
        }

        [Fact]
        public void RtdCoefficientFromTwoReadings()
        {
            // The second reading is built as R(t) = R0(1 + A·t + B·t²) with R0 = 100, t = 50 and B
            // = −5.775e-7, and resolve_Ra must recover A = 3.9083e-3 to 9 decimal places.
            Assert.Equal(3.9083e-3, new CMin().resolve_Ra(100, 100 * (1 + 3.9083e-3 * 50 - 5.775e-7 * 2500), 50, -5.775e-7), 9);
        }
    }
}
