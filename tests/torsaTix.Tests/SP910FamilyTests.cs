/*
 * These xUnit tests drive a simulated instrument through the SP910 Modbus master and the PC view
 * models. Most tests use an SP910, and a few switch to a DR1300_FL or an SP308. Each test either
 * calls master methods directly to write registers and read them back, or runs tab commands by
 * name. Commands run through the dynamic Tab wrapper, SimulatedInstrument.Run, or the reflective
 * RunAsync helper. Tests that save a file read it into memory and delete it before asserting.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reactive;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Acr.UserDialogs;
using MvvmCross;
using MvvmCross.Plugin.File;
using torsaTix.Core;
using torsaTix.Modbus;
using torsaTix.Model;
using torsaTix.PC.ViewModels;
using Xunit;

namespace torsaTix.Tests
{
    /// <summary>The SP910 family's jobs: the SP910, user method and SP308 tabs, and the SP910 parameter blocks through the master.</summary>
    public class SP910FamilyTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test starts with its own
        /// simulated SP910. The field is not readonly because some tests dispose it and swap in
        /// another model.
        /// </summary>
        private SimulatedInstrument _instrument = new SimulatedInstrument("SP910");

        /// <summary>
        /// xUnit calls this after each test, and it disposes whichever instrument is current at
        /// that point, including a replacement.
        /// </summary>
        public void Dispose() => _instrument.Dispose();

        /// <summary>
        /// Identifying first gives Device its master. IsType then both checks that it is the SP910
        /// master and returns it typed.
        /// </summary>
        private async Task<SP910ModbusRtuMaster> MasterAsync()
        {
            await _instrument.IdentifyAsync();
            return Assert.IsType<SP910ModbusRtuMaster>(_instrument.Device.ModbusRtuMaster);
        }

        /// <summary>
        /// This is a do-nothing IProgressDialog, which the user-method writes require as an
        /// argument. It only stores PercentComplete, and Dispose has nothing to release.
        /// </summary>
        private sealed class Progress : IProgressDialog
        {
            public int PercentComplete { get; set; }

            public void Dispose()
            {
            }
        }

        [Fact]
        public async Task UserMethodsWrittenByTheTabAreReadBack()
        {
            // The test identifies directly rather than through MasterAsync, because the view model
            // takes the Device, not the master.
            await _instrument.IdentifyAsync();
            var tab = new SP910UserMethodViewModel(_instrument.Device, ProductId.SP910);
            tab.ColorimetryUserMethodList.Add(new Sp910ColorMethod(0) { Name = "Fe", LedWave = "525", Dp1 = 1.25f, sDisable = "Disable", Form1 = "Fe" });
            await tab.WriteColorimetryUserMethod(new Progress());
            // Clearing the list means the following read must refill it from the device, so the
            // single item proves the round trip. The assertion expects the read-back Id to be 201,
            // although the method was built with index 0.
            tab.ColorimetryUserMethodList.Clear();
            await tab.GetColorimetryUserMethod();

            var method = Assert.Single(tab.ColorimetryUserMethodList);
            Assert.Equal(("Fe", "525", 1.25f, "Disable", (ushort)201), (method.Name, method.LedWave, method.Dp1, method.sDisable, method.Id));
        }

        [Fact]
        public async Task Dr1300UserMethodsKeepTheirIdsAndTheCount()
        {
            // The SP910 simulator is disposed before the field is replaced, since Dispose only
            // reaches the current instance.
            _instrument.Dispose();
            _instrument = new SimulatedInstrument("DR1300_FL");
            await _instrument.IdentifyAsync();
            var tab = new SP910UserMethodViewModel(_instrument.Device, ProductId.DR1300_FL);
            tab.ColorimetryUserMethodList.Add(new Sp910ColorMethod(0) { Name = "Fe", LedWave = "525" });
            tab.ColorimetryUserMethodList.Add(new Sp910ColorMethod(1) { Name = "Mn", LedWave = "525" });
            await tab.WriteColorimetryUserMethod(new Progress());
            tab.ColorimetryUserMethodList.Clear();
            await tab.GetColorimetryUserMethod();

            // Methods built from indexes 0 and 1 are expected back as Ids 201 and 202, in list
            // order.
            Assert.Equal(new ushort[] { 201, 202 }, tab.ColorimetryUserMethodList.Select(m => m.Id));
        }

        [Fact]
        public async Task Sp910TabReadsChangesAndReadsBackThreeLedMethods()
        {
            // Wrapping the view model in Tab lets the test run commands by name and read
            // properties through dynamic.
            dynamic tab = new Tab(await _instrument.CreateTabAsync<ModbusDeviceTabViewModel>());
            var master = Assert.IsType<SP910ModbusRtuMaster>(_instrument.Device.ModbusRtuMaster);
            // Setting the three-LED method count to 1 makes the read command fetch exactly one
            // method, which is then written at index 0 with offset 0.
            Assert.True(await master.WritSingleRegister(SP910ModbusRtuMaster.TColorNumRegister, 1));
            Assert.True(await master.TColorSetOneDefaultMethod(0, new SP910Method_3LED { Id = 31, Name = "TP".ToCharArray() }, 0));
            await tab.Run("ReadTColorMethodCommad");
            // Only the in-memory item changes here, so the later write then read is what shows Dp1
            // reached the device.
            Assert.Single((IEnumerable<Sp910ColorMethod_3LED>)tab.ColorTMethodList).Dp1 = 2.5f;

            await tab.Run("WriteTColorMethodCommad");
            await tab.Run("ReadTColorMethodCommad");

            var method = Assert.Single((IEnumerable<Sp910ColorMethod_3LED>)tab.ColorTMethodList);
            Assert.Equal(((ushort)31, "TP", 2.5f), (method.Id, method.Name, method.Dp1));
        }

        [Fact]
        public async Task Sp910TabShowsAnEpaIsoTurbidityTypeAndChangesItToOld()
        {
            dynamic tab = new Tab(await _instrument.CreateTabAsync<ModbusDeviceTabViewModel>());
            Assert.True(await ((SP910ModbusRtuMaster)_instrument.Device.ModbusRtuMaster).SysSP910SetTurbType(0xA5));
            // The read command must turn the type value written straight to the device into the
            // displayed text.
            await tab.Run("SysReadCommand");
            Assert.Equal("EPA/ISO", (string)tab.sTurbType);

            await tab.Run("SysChangeTurbTypeCommand");

            Assert.Equal("Old", (string)tab.sTurbType);
        }

        [Fact]
        public async Task Sp910TabWritesTheSerialAndReadsItBack()
        {
            dynamic tab = new Tab(await _instrument.CreateTabAsync<ModbusDeviceTabViewModel>());
            tab.SysSerial = "SP9-0042";
            await tab.Run("SysSetSerialCommand");
            // Blanking the property ensures that the read below, not the earlier assignment,
            // supplies the compared serial.
            tab.SysSerial = "";

            await tab.Run("SysReadCommand");

            Assert.Equal("SP9-0042", (string)tab.SysSerial);
        }

        [Fact]
        public async Task Sp910TabProductNumberIsListedAsAnSp910OnTheNextConnect()
        {
            dynamic tab = new Tab(await _instrument.CreateTabAsync<ModbusDeviceTabViewModel>());

            await tab.Run("SysSetSP910CTCommand");

            // Identifying again reads the product id afresh, so the command's effect appears as
            // SP910CT. FactoryTabMap must then map that id to the SP910 factory tab.
            var id = (await _instrument.IdentifyAsync()).ProductId;
            Assert.Equal(ProductId.SP910CT, id);
            Assert.Equal("SP910FactoryViewModel", new torsaTix.PC.FactoryTabMap().CreateFactoryTab(_instrument.Device, id).GetType().Name);
        }

        [Fact]
        public async Task Sp910TabAutoSetT1WithAZeroStepEndsAndReportsFailure()
        {
            dynamic tab = new Tab(await _instrument.CreateTabAsync<ModbusDeviceTabViewModel>());
            // With a step of zero, the auto-set is expected to stop by itself and report failure
            // rather than run on.
            tab.Ptsat1Step = 0f;

            Task run = tab.Run("PtsaT1AutoSetCommand");

            // WhenAny returns whichever task finishes first. Asserting that it is the run task
            // shows the command ended within the 10-second delay.
            Assert.Same(run, await Task.WhenAny(run, Task.Delay(10000)));
            Assert.EndsWith("Failed!", (string)tab.Message);
        }

        [Fact]
        public async Task TurbidityFloatsBytesAndReservedRoundTrip()
        {
            var master = await MasterAsync();
            // The values cover a fraction, a small negative float, a byte field, the ushort
            // maximum of 65535, and one reserved slot, so each field kind is checked for byte
            // order and width.
            var para = new SP910TurbidityParameter { Min = 0.02f, Max = 1000f, LedNumHigh = 3, SlopeLow = -1.5e-3f, CalLimitHigh = 65535 };
            para.Rsv[3] = 7.5f;
            Assert.True(await master.SetTurbidityParameters(para));

            var back = await master.GetTurbiditygParameters();

            Assert.Equal((0.02f, 1000f, (byte)3, -1.5e-3f, (ushort)65535, 7.5f), (back.Min, back.Max, back.LedNumHigh, back.SlopeLow, back.CalLimitHigh, back.Rsv[3]));
        }

        [Fact]
        public async Task Sp910ParameterFileHoldsTheTwoLedMethodsAndTheMac()
        {
            var tab = await _instrument.CreateTabAsync<ModbusDeviceTabViewModel>();
            var master = Assert.IsType<SP910ModbusRtuMaster>(tab.ModbusRtuMaster);
            // A two-LED method count of 1 makes the save include exactly the one method written
            // next.
            Assert.True(await master.WritSingleRegister(SP910ModbusRtuMaster.DColorNumRegister, 1));
            Assert.True(await master.DColorSetOneDefaultMethod(0, new SP910Method_2LED { Id = 77, Name = "NH3-N".ToCharArray(), LedCur2 = 321 }, 0));

            await SimulatedInstrument.Run(tab, "SP910ParaSaveCommand", "excel");

            // NativePathName is read by reflection because the tab is typed as the base view
            // model. Deleting the file before the asserts keeps it from being left behind when one
            // fails.
            var path = (string)tab.GetType().GetProperty("NativePathName").GetValue(tab);
            var lines = File.ReadAllLines(path);
            File.Delete(path);
            Assert.Contains(lines, line => line.StartsWith("MAC,instrument.invalid,"));
            // The method row starts with Id 77 and the name, and LedCur2 321 lands in the sixth
            // column.
            Assert.Contains(lines, line => line.StartsWith("77,NH3-N,0,0,0,321,"));
        }

        [Fact]
        public async Task Sp910CsvParameterFileHoldsTheTwoLedMethodsItCounts()
        {
            // The CSV save needs an IMvxFileStore, so one rooted at the test's base directory is
            // registered.
            Mvx.IoCProvider.RegisterSingleton<IMvxFileStore>(new MvxFileStore(AppContext.BaseDirectory));
            var tab = Assert.IsAssignableFrom<ModebusDeviceTabCsvViewModel>(await _instrument.CreateTabAsync<ModbusDeviceTabViewModel>());
            // Color1 is empty and Color2Num is 1. The expected row therefore begins with two empty
            // columns before Id 12, and it shows LedNum1 and LedNum2 joined as "3/5".
            var one = new CsvSP910Para { SN = "SN0042", MAC = "M1", Color1 = new SP910Method[0], Color2Num = 1, Color2 = new[] { new SP910Method_2LED { Id = 12, LedNum1 = 3, LedNum2 = 5 } } };

            Assert.True(tab.CsvSP910ParaSave(one));

            var lines = File.ReadAllLines(tab.NativePathName);
            File.Delete(tab.NativePathName);
            Assert.Contains(lines, line => line.StartsWith(",,12,") && line.Contains(",3/5,"));
        }

        [Fact]
        public async Task Sp910ParameterFileCountsEachMethodReadOnceWithThePartTwoMethods()
        {
            var tab = await _instrument.CreateTabAsync<ModbusDeviceTabViewModel>();
            var master = Assert.IsType<SP910ModbusRtuMaster>(tab.ModbusRtuMaster);
            // The main count is set to 3, and register 50500 holds a second count of 2, so the
            // file should count 5 methods.
            Assert.True(await master.WritSingleRegister(SP910ModbusRtuMaster.MethodNumRegister, 3));
            Assert.True(await master.WritSingleRegister(50500, 2));
            foreach (ushort id in new ushort[] { 11, 12, 13, 21, 22 })
            {
                // Ids 11–13 go to indexes 0–2 at offset 0. Id 22, for example, goes to index 22 %
                // 10 - 1 = 1 at offset 50501 minus MethodBase.
                ushort offset = id < 20 ? (ushort)0 : (ushort)(50501 - SP910ModbusRtuMaster.MethodBase);
                Assert.True(await master.ColorimetrySetOneDefaultMethod((ushort)(id % 10 - 1), new SP910Method { Id = id }, offset));
            }

            await SimulatedInstrument.Run(tab, "SP910ParaSaveCommand", "excel");

            var path = (string)tab.GetType().GetProperty("NativePathName").GetValue(tab);
            var lines = File.ReadAllLines(path);
            File.Delete(path);
            Assert.Contains(lines, line => line.StartsWith("Color1Num,5,"));
            // Skip(2) drops the "Colorimetry," header and the line after it. The rows up to the
            // two-LED section must then list each id once, in write order.
            var ids = lines.SkipWhile(l => !l.StartsWith("Colorimetry,")).Skip(2).TakeWhile(l => !l.StartsWith("Colorimetry 2 LED,")).Select(l => l.Split(',')[0]);
            Assert.Equal(new[] { "11", "12", "13", "21", "22" }, ids);
        }

        [Fact]
        public async Task FluoresceinNameAndRangesRoundTrip()
        {
            var master = await MasterAsync();
            var para = new SP910FluoresceinParameter1 { Name = "FLCN-1".ToCharArray(), Min = 0.5f, Max = 500f, Cs470Mid = 12 };
            // This setter reports its result as the string "success" rather than a bool.
            Assert.Equal("success", await master.SetFluoresceinParameters1(para));

            var back = await master.GetFluoresceinParameters1();

            // The name comes back in a fixed char array padded with '\0', so the padding is
            // trimmed before comparing.
            Assert.Equal("FLCN-1", new string(back.Name).TrimEnd('\0'));
            Assert.Equal((0.5f, 500f, (ushort)12), (back.Min, back.Max, back.Cs470Mid));
        }

        [Fact]
        public async Task NoAnswerGivesEachJobsFailureValue()
        {
            var master = await MasterAsync();
            // Disposing the simulator after identification leaves the master with nothing
            // answering. Each job must then return its own failure value: null, "failed", 0xffff,
            // -1 or "Failed!".
            _instrument.Dispose();

            Assert.Null(await master.GetFluoresceinParameters1());
            Assert.Equal("failed", await master.SetFluoresceinParameters2(new SP910FluoresceinParameter2()));
            Assert.Equal((ushort)0xffff, await master.DColorGetDefaultMethodNum());
            Assert.Equal(-1, await master.ColorimetryGetDefaultMethodNum());
            Assert.Equal(-1, await master.TColorGetDefaultMethodNum());
            Assert.Equal(-1, await master.ColorimetryGetDefaultMethod3Num());
            Assert.Equal("Failed!", await master.TurbidityAutoCurrent(1));
            Assert.Equal("failed", await master.GetWorkStatus());
        }

        /// <summary>Runs one of the tab's commands to its end; the SP308 tab is internal to the program, so by name.</summary>
        private static Task RunAsync(object tab, string command)
        {
            // The command is looked up as a public property by name, and the lookup fails if the
            // name is wrong.
            var cmd = tab.GetType().GetProperty(command).GetValue(tab);
            // Execute is invoked with Unit.Default, and its returned observable is what gets
            // awaited.
            var observable = cmd.GetType().GetMethod("Execute").Invoke(cmd, new object[] { Unit.Default });
            // Picking the one-parameter ToTask overload gives a Task that completes when the
            // observable does.
            var toTask = typeof(TaskObservableExtensions).GetMethods().First(m => m.Name == "ToTask" && m.GetParameters().Length == 1);
            // ToTask is closed over the command type's second generic argument, which must equal
            // the observable's element type for Invoke to succeed.
            return (Task)toTask.MakeGenericMethod(cmd.GetType().GetGenericArguments()[1]).Invoke(null, new[] { observable });
        }

        [Fact]
        public async Task SP308TabWritesTheSerialReadsItBackAndMeasuresAllItsData()
        {
            _instrument.Dispose();
            _instrument = new SimulatedInstrument("SP308");
            var tab = await _instrument.CreateTabAsync<ModbusDeviceTabViewModel>();
            var master = Assert.IsType<SP910ModbusRtuMaster>(tab.ModbusRtuMaster);
            // Writing 4242 into the last register of the SP308 data block lets the test check that
            // a measurement covers the block's final value.
            Assert.True(await master.WritSingleRegister(SP910ModbusRtuMaster.SP308DataStart + SP910ModbusRtuMaster.SP308DataLength - 1, 4242));
            tab.GetType().GetProperty("SysSerial").SetValue(tab, "SP3-0042");
            tab.GetType().GetProperty("LedNum").SetValue(tab, (ushort)9);

            await RunAsync(tab, "SysSetSerialCommand");
            tab.GetType().GetProperty("SysSerial").SetValue(tab, "");
            await RunAsync(tab, "SysReadCommand");
            await RunAsync(tab, "MeasureCommand");

            Assert.Equal("SP3-0042", tab.GetType().GetProperty("SysSerial").GetValue(tab));
            Assert.Equal(7, await master.ReadSingleRegister(SP910ModbusRtuMaster.SP308LedRegister));
            // DataList is a field, not a property, so it is read with GetField. Exactly one
            // measurement is expected.
            var data = Assert.Single((List<SP308Data>)tab.GetType().GetField("DataList").GetValue(tab));
            Assert.Equal(4242, data.Data[SP910ModbusRtuMaster.SP308DataLength - 1]);

            // SaveDataCommand writes through IMvxFileStore, so a store is registered before it
            // runs.
            Mvx.IoCProvider.RegisterSingleton<IMvxFileStore>(new MvxFileStore(AppContext.BaseDirectory));
            await RunAsync(tab, "SaveDataCommand");
            var path = (string)tab.GetType().GetProperty("NativePathName").GetValue(tab);
            var last = File.ReadAllLines(path).Last();
            File.Delete(path);
            // The last saved line must end with the data length followed by the 4242 written into
            // the final register.
            Assert.EndsWith("," + SP910ModbusRtuMaster.SP308DataLength + ",4242", last);
        }

        [Fact]
        public async Task UserMethodsPastThirtyTwoAreNotCountedOnTheDevice()
        {
            await _instrument.IdentifyAsync();
            var tab = new SP910UserMethodViewModel(_instrument.Device, ProductId.SP910);
            // The loop adds 33 methods, one more than the count the device is expected to record.
            for (int i = 0; i < 33; i++)
            {
                tab.ColorimetryUserMethodList.Add(new Sp910ColorMethod(i) { Name = "Fe", LedWave = "525" });
            }

            await tab.WriteColorimetryUserMethod(new Progress());

            // Register 47000 is read as the device's user-method count, which must stop at 32 even
            // though 33 were written.
            Assert.Equal(32, await ((SP910ModbusRtuMaster)_instrument.Device.ModbusRtuMaster).ReadSingleRegister(47000));
        }
    }
}
