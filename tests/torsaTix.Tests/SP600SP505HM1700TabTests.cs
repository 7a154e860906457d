using System;
using System.IO;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Modbus.Utility;
using MvvmCross;
using MvvmCross.Plugin.File;
using torsaTix.Core;
using torsaTix.Modbus;
using torsaTix.Model;
using torsaTix.PC.ViewModels;
using Xunit;

namespace torsaTix.Tests
{
    /// <summary>The SP600, SP505 and HM1700 tabs as the app's FactoryTabMap makes them, driven by their commands.</summary>
    public class SP600SP505HM1700TabTests
    {
        /// <summary>
        /// Finds the command property by name, so the name must match the view model's spelling
        /// exactly. A name that is not found fails with a null reference, not a compile error.
        /// </summary>
        private static Task Run(object tab, string command, object parameter = null)
        {
            var cmd = tab.GetType().GetProperty(command).GetValue(tab);
            object run = cmd.GetType().GetMethod("Execute").Invoke(cmd, new[] { parameter });
            // Execute's result is typed as object; dynamic lets ToTask bind to the observable's
            // real element type at run time.
            return (Task)TaskObservableExtensions.ToTask((dynamic)run);
        }

        private static SP700ModbusRtuMaster Master(ModbusDeviceTabViewModel tab) => Assert.IsType<SP700ModbusRtuMaster>(tab.ModbusRtuMaster);

        [Fact]
        public async Task Sp600ColorimetryMethodsAreReadUpToTheFirstWithoutName()
        {
            using var instrument = new SimulatedInstrument("SP600");
            var tab = await instrument.CreateTabAsync<SP600FactoryViewModel>();
            var master = Master(tab);
            // Writes from offset 8: 120 is expected back as ColorcT365. The last word is 3 while
            // only methods 0 and 1 get names, so a count of 2 shows the read stops at the first
            // unnamed method.
            await master.WriteMultipleRegisters(SP700ModbusRtuMaster.SP600ColorBlock + 8, new ushort[] { 120, 0, 0, 0, 1, 3 });
            var method = new SP600ColorMethod { AdChannel = 2, Slope = -0.25f, Name = ModbusUtility.ConvertStringToChar("Fe", 16), Form = ModbusUtility.ConvertStringToChar("Fe2+", 16) };
            Assert.True(await master.SP600SetColorMethod(method, 0));
            Assert.True(await master.SP600SetColorMethod(method, 1));

            await Run(tab, "ReadMethodCommad");

            Assert.Equal(((ushort)120, 2), (tab.ColorcT365, tab.ColorimetryMethodList.Count));
            var item = tab.ColorimetryMethodList[1];
            // ID is the method's index, and AdChannel is shown as a string.
            Assert.Equal((1, "Fe", "Fe2+", "2", -0.25f), (item.ID, item.Name, item.Form, item.AdChannel, item.Slope));
        }

        [Fact]
        public async Task Sp600RpCalibrationWritesItsRpAndKeepsTheRestOfTheBlock()
        {
            using var instrument = new SimulatedInstrument("SP600");
            var tab = await instrument.CreateTabAsync<SP600FactoryViewModel>();
            var block = new SP600ConductivityParameter2();
            // Non-zero values outside Rp[2] show that the calibration writes back the rest of the
            // block it read instead of zeros.
            block.Rs[1] = 12.5f; block.Rp[1] = 7f; block.VolCompFactor[3] = -0.5f;
            Assert.True(await Master(tab).SP600SetCondParameter2(block));
            var result = new ushort[3];
            // The reading 1000 goes into words 1 and 2 of the result block; with a solution of 500
            // the test expects 2000 in Rp[2].
            ModbusUtility.SetUint32(result, 1, BitConverter.SingleToUInt32Bits(1000f));
            await tab.ModbusRtuMaster.WriteMultipleRegisters(SP700ModbusRtuMaster.ResultBlock, result);
            tab.CondCalRpSolution = 500f;

            await Run(tab, "CondCalRp2Command");
            var back = await Master(tab).SP600GetCondParameters2();

            Assert.Equal((2000f, 12.5f, 7f, -0.5f), (back.Rp[2], back.Rs[1], back.Rp[1], back.VolCompFactor[3]));
        }

        [Fact]
        public async Task Sp600ParametersSaveWritesTheLoadedMethodsAndTheLastRow()
        {
            // The save writes through the container's file store, rooted at the test output
            // directory. The registration is global, so it stays for later tests in the process.
            Mvx.IoCProvider.RegisterSingleton<IMvxFileStore>(new MvxFileStore(AppContext.BaseDirectory));
            using var instrument = new SimulatedInstrument("SP600");
            var tab = await instrument.CreateTabAsync<SP600FactoryViewModel>();
            await Master(tab).WriteMultipleRegisters(SP700ModbusRtuMaster.SP600ColorBlock + 13, new ushort[] { 1 });
            Assert.True(await Master(tab).SP600SetColorMethod(new SP600ColorMethod { Slope = 1.5f, Name = ModbusUtility.ConvertStringToChar("Cu", 16), Form = ModbusUtility.ConvertStringToChar("Cu2+", 16) }, 0));
            await Run(tab, "ReadMethodCommad");

            await Run(tab, "SP6000ParaSaveCommand", "csv");

            Assert.EndsWith("Parameters save success!", tab.Message);
            // The one named method appears as a row with slope 1.5; the file is deleted at the end
            // so runs do not pile up files.
            Assert.Contains(",,0,Cu,0,0,0,0,0,1.5,", File.ReadAllText(tab.NativePathName));
            Assert.Equal("RunTime,0 S", File.ReadAllLines(tab.NativePathName)[^1]);
            File.Delete(tab.NativePathName);
        }

        [Fact]
        public async Task Sp505ConductivityTdsBitAndParametersInTemperatureRoundTrip()
        {
            using var instrument = new SimulatedInstrument("SP505");
            var tab = await instrument.CreateTabAsync<SP505FactoryViewModel>();
            var changed = new System.Collections.Generic.List<string>();
            tab.PropertyChanged += (_, e) => changed.Add(e.PropertyName);
            // EnableBits 1 is expected to show as EnableTdsBit true.
            Assert.True(await Master(tab).SP600SetCondParameter(new SP600ConductivityParameter { CondK = 0.98f, EnableBits = 1 }));

            await Run(tab, "CondReadCommand");
            tab.CondRp = 1.5e5f; tab.CondVolCompFactor = -0.75f;
            await Run(tab, "CondParaInTempWriteCommand");
            // Zeroed before the read so the asserted values can only come from the instrument.
            tab.CondRp = 0; tab.CondVolCompFactor = 0;
            await Run(tab, "CondParaInTempReadCommand");

            Assert.Equal((0.98f, true), (tab.CondCondK, tab.EnableTdsBit));
            Assert.Contains("CondCondK", changed);
            Assert.Contains("Message", changed);
            Assert.Equal((1.5e5f, -0.75f), (tab.CondRp, tab.CondVolCompFactor));
        }

        [Fact]
        public async Task Sp505ListedDataLogFileOpensToItsRecords()
        {
            using var instrument = new SimulatedInstrument("SP505");
            var tab = await instrument.CreateTabAsync<SP505FactoryViewModel>();
            Mvx.IoCProvider.RegisterSingleton<Acr.UserDialogs.IUserDialogs>(new SP4xxTabTests.Dialogs());
            var master = Master(tab);
            await master.WriteMultipleRegistersAsync(ModbusRtuMaster.DatalogInfoStart, new ushort[] { 1, 4, 0x4C4F, 0x4731 });
            // A count of 3 against one written record block still gives three records.
            await master.WriteSingleRegisterAsync(ModbusRtuMaster.DatalogCountRegister, 3);
            await master.WriteMultipleRegistersAsync(ModbusRtuMaster.DatalogRecordStart, new ushort[] { 0, 7, 1, 2026, 12, 10, 12, 0, 0 });

            await Run(tab, "ReadFileListCommand");
            // Assert.Single both checks that exactly one file is listed and passes it to the
            // command.
            await Run(tab, "ReadFileContentCommand", Assert.Single(tab.SLogFileNameList));

            Assert.Equal(("LOG1", 3), (tab.FileLogName, tab.FileLogRecordList.Count));
        }

        [Fact]
        public async Task Hm1700TurbidityIsWrittenAndReadBack()
        {
            using var instrument = new SimulatedInstrument("HM1700");
            var tab = await instrument.CreateTabAsync<ModbusDeviceTabViewModel>();
            void Set(string name, object value) => tab.GetType().GetProperty(name).SetValue(tab, value);
            object Get(string name) => tab.GetType().GetProperty(name).GetValue(tab);
            Set("TurbCalSolutionHigh", 800f); Set("TurbAutoMaxMid", (ushort)4000); Set("TurbSlopeLow", 1.25f);

            await Run(tab, "TurbWriteCommand");
            // Values from the high, mid and low groups are cleared so the read has to restore each
            // of them.
            Set("TurbCalSolutionHigh", 0f); Set("TurbAutoMaxMid", (ushort)0); Set("TurbSlopeLow", 0f);
            await Run(tab, "TurbReadCommand");

            Assert.Equal((800f, (ushort)4000, 1.25f), (Get("TurbCalSolutionHigh"), Get("TurbAutoMaxMid"), Get("TurbSlopeLow")));
        }

        [Fact]
        public async Task Hm1700PtsaCalibrationFieldsRoundTrip()
        {
            using var instrument = new SimulatedInstrument("HM1700");
            dynamic tab = new Tab(await instrument.CreateTabAsync<ModbusDeviceTabViewModel>());
            await tab.Run("PtsaReadCommand");
            tab.PtsaCalResult = (ushort)2; tab.PtsaS365SwitchGate = (ushort)9; tab.Ptsat365d = (ushort)1; tab.Ptsas365d = (ushort)2;
            tab.Ptsat420d = (ushort)3; tab.Ptsas420d = (ushort)4; tab.Ptsas365dOff = 0.25f;

            await tab.Run("PtsaWriteCommand");
            // PtsaCalResult is not in the tuple; it is checked only through the closing message.
            tab.PtsaCalResult = (ushort)0; tab.PtsaS365SwitchGate = (ushort)0; tab.Ptsas420d = (ushort)0; tab.Ptsas365dOff = 0f;
            await tab.Run("PtsaReadCommand");

            Assert.Equal(((ushort)9, (ushort)1, (ushort)2, (ushort)3, (ushort)4, 0.25f),
                ((ushort)tab.PtsaS365SwitchGate, (ushort)tab.Ptsat365d, (ushort)tab.Ptsas365d, (ushort)tab.Ptsat420d, (ushort)tab.Ptsas420d, (float)tab.Ptsas365dOff));
            Assert.EndsWith("Above average slope value", (string)tab.Message);
        }

        [Fact]
        public async Task Hm1700AutoSetT1WithItsZeroStepEndsFailed()
        {
            using var instrument = new SimulatedInstrument("HM1700");
            dynamic tab = new Tab(await instrument.CreateTabAsync<ModbusDeviceTabViewModel>());
            tab.PtsaEndPointMin = 1f; tab.PtsaEndPointMax = 2f;

            // Endpoints are set and the step is left at its default.
            Task run = tab.Run("PtsaT1AutoSetCommand");

            // A step that never advances would loop; the 10 s delay turns that into a failed
            // assert rather than a hang.
            Assert.Same(run, await Task.WhenAny(run, Task.Delay(10000)));
            Assert.EndsWith("Failed!", (string)tab.Message);
        }
    }
}
