/*
 * Drives the SP400, SP360, SP350/SP355 and EM400/EM401 factory tabs made by
 * SimulatedInstrument.CreateTabAsync, running their commands by name and checking the instrument's
 * registers, the tab's fields or its Message. Most tests write fields, clear them and read them
 * back, so only values the instrument kept can pass. Result plants a status word and values at
 * SP400ModbusRtuMaster.ResultStart before a command runs, so the command meets that outcome. In
 * these tests, status 0 leads to success and 1 to failure. Dialogs stands in for user dialogs for
 * commands that confirm or show progress.
 */
using System;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using System.Windows;
using Acr.UserDialogs;
using MvvmCross;
using torsaTix.Modbus;
using torsaTix.Model;
using torsaTix.PC.ViewModels;
using Xunit;

namespace torsaTix.Tests
{
    /// <summary>The SP400, SP360, SP350 and EM400 tabs as the app's FactoryTabMap makes them, driven by their commands and jobs.</summary>
    public class SP4xxTabTests
    {
        /// <summary>
        /// Finds the command property by name through reflection and calls its Execute with one
        /// argument, which is null when none is given. The dynamic call lets ToTask bind to the
        /// observable's runtime element type, and the result is awaited as a plain Task.
        /// </summary>
        private static Task Run(object tab, string command, object parameter = null)
        {
            var cmd = tab.GetType().GetProperty(command).GetValue(tab);
            object run = cmd.GetType().GetMethod("Execute").Invoke(cmd, new[] { parameter });
            return (Task)TaskObservableExtensions.ToTask((dynamic)run);
        }

        /// <summary>Puts a command's status and values where the instrument leaves them.</summary>
        private static Task<bool> Result(ModbusRtuDevice device, params ushort[] values) =>
            device.ModbusRtuMaster.WriteMultipleRegistersAsync(SP400ModbusRtuMaster.ResultStart, values);

        [Fact]
        public async Task Sp400OldParameterBlockIsWrittenAndReadBack()
        {
            using var instrument = new SimulatedInstrument("SP400");
            var tab = await instrument.CreateTabAsync<SP400FactoryViewModel>();
            // Visible selects the old parameter layout for both the write and the read.
            tab.IsOldVer = Visibility.Visible;
            tab.CondIntercept = 2.5f; tab.LogFlag = 0xAA55; tab.PtsaSlope = 1.25f;
            await Run(tab, nameof(tab.WriteCommand));
            // Cleared, so the read must bring the values back from the instrument.
            tab.CondIntercept = tab.PtsaSlope = 0; tab.LogFlag = 0;

            await Run(tab, nameof(tab.ReadCommand));

            Assert.Equal((2.5f, (ushort)0xAA55, 1.25f), (tab.CondIntercept, tab.LogFlag, tab.PtsaSlope));
        }

        [Fact]
        public async Task Sp400OldHardwareGetThenSetCurrentKeepsTheOtherChannels()
        {
            using var instrument = new SimulatedInstrument("SP400", version: "v1.2");
            var tab = await instrument.CreateTabAsync<SP400FactoryViewModel>();
            // With hardware v1.2, the system read switches the tab to the old layout.
            await Run(tab, nameof(tab.SysReadCommand));
            Assert.Equal(Visibility.Visible, tab.IsOldVer);
            (tab.PtsacT365, tab.PtsacS420) = (111, 333);
            await Run(tab, nameof(tab.WriteCommand));
            (tab.PtsacT365, tab.PtsacS420) = (0, 0);

            // Loads all channel currents from the instrument first. Setting "T420" then changes
            // only T420, and the final read shows T365 111 and S420 333 kept beside the new T420
            // of 50.
            await Run(tab, nameof(tab.PtsaGetCurCommand));
            tab.PtsacT420 = 50;
            await Run(tab, nameof(tab.PtsaSetCurCommand), "T420");
            (tab.PtsacT365, tab.PtsacT420, tab.PtsacS420) = (0, 0, 0);
            await Run(tab, nameof(tab.ReadCommand));

            Assert.Equal(((ushort)111, (ushort)50, (ushort)333), (tab.PtsacT365, tab.PtsacT420, tab.PtsacS420));
        }

        [Fact]
        public async Task Sp400CalculatedSlopeIsWrittenAndReadBack()
        {
            using var instrument = new SimulatedInstrument("SP400");
            var tab = await instrument.CreateTabAsync<SP400FactoryViewModel>();
            await Run(tab, nameof(tab.PtsaReadCommand));
            tab.PtsaCalSlope = 1.75f;
            // Without measured DI readings, the slope write is refused with an error message and
            // PtsaSlope stays 0.
            Assert.False(await tab.PtsaCalWriteSlope());
            Assert.EndsWith("Error! Please measure ptsa DI!", tab.Message);
            Assert.Equal(0, tab.PtsaSlope);

            // Filling the four PtsaCalDIAD readings lets the same write succeed.
            new ushort[] { 900, 800, 700, 600 }.CopyTo(tab.PtsaCalDIAD, 0);
            Assert.True(await tab.PtsaCalWriteSlope());
            // Cleared, so the read proves that 1.75 was stored.
            tab.PtsaSlope = 0;
            await Run(tab, nameof(tab.PtsaReadCommand));

            Assert.Equal(1.75f, tab.PtsaSlope);
        }

        [Fact]
        public async Task Sp400AdvancedCalibrationAndLedCurrentsAreReadBackThroughThePtsaRead()
        {
            using var instrument = new SimulatedInstrument("SP400");
            var tab = await instrument.CreateTabAsync<SP400FactoryViewModel>();
            (tab.PtsaAdvCalF1, tab.PtsaAdvCalT1, tab.PtsaAdvCalT2, tab.PtsacS420) = (2.5f, 0.25f, -0.5f, 333);
            // The advanced calibration write stores F1, T1 and T2, which the PTSA read returns as
            // PtsaSlope, PtsaT1 and PtsaT2. The S420 current set next comes back through the same
            // read.
            await Run(tab, nameof(tab.PtsaAdvCalWriteCommand));
            await Run(tab, nameof(tab.PtsaSetCurCommand), "S420");
            tab.PtsacS420 = 0;

            await Run(tab, nameof(tab.PtsaReadCommand));

            Assert.Equal((2.5f, 0.25f, -0.5f, (ushort)333), (tab.PtsaSlope, tab.PtsaT1, tab.PtsaT2, tab.PtsacS420));
        }

        [Fact]
        public async Task Sp400AutoCurrentRangesAreNotWrittenBeforeTheyAreRead()
        {
            using var instrument = new SimulatedInstrument("SP400");
            var tab = await instrument.CreateTabAsync<SP400FactoryViewModel>();
            var master = (SP400ModbusRtuMaster)tab.ModbusRtuMaster;
            var ranges = new ushort[] { 1, 2, 3, 4, 5, 6, 7, 8 };
            // The ranges are put on the instrument directly, so the tab has never read them.
            Assert.True(await master.PtsaAutoWritePara(ranges));

            // Running the write without a prior read must leave the instrument's ranges unchanged.
            await Run(tab, nameof(tab.PtsaAutoWriteCommand));

            Assert.Equal(ranges, await master.PtsaAutoReadPara());
        }

        [Fact]
        public async Task Sp400AutoT1OnV16HardwareWritesTheT1ThatMeetsTheEndPoint()
        {
            using var instrument = new SimulatedInstrument("SP400", version: "v1.6");
            var tab = await instrument.CreateTabAsync<SP400FactoryViewModel>();
            await Run(tab, nameof(tab.SysReadCommand));
            // Result layout: status 0 in the first register, then the raw bits of the float 98.5
            // in the next two, which is what the auto job finds there.
            var value = new ushort[3];
            global::Modbus.Utility.ModbusUtility.SetUint32(value, 1, (uint)BitConverter.SingleToInt32Bits(98.5f));
            await Result(instrument.Device, value);

            await Run(tab, nameof(tab.PtsaT1AutoSetCommand));
            // The job has written a T1 to the instrument. Clearing the field and reading back must
            // show that it equals Ptsat1Start.
            tab.PtsaT1 = 0;
            await Run(tab, nameof(tab.PtsaReadCommand));

            Assert.Equal(tab.Ptsat1Start, tab.PtsaT1);
        }

        [Fact]
        public async Task Sp400ShieldCheckShowsTheDarkValues()
        {
            using var instrument = new SimulatedInstrument("SP400");
            var tab = await instrument.CreateTabAsync<SP400FactoryViewModel>();
            // Status 0 followed by four values. The check must pass and list them tab-separated as
            // the dark t365, s365, t420 and s420 values.
            await Result(instrument.Device, 0, 11, 12, 13, 14);

            await Run(tab, nameof(tab.PtsaShieldCheckCommand));

            Assert.EndsWith("PTSA shield check passed!" + Environment.NewLine + "Dark t365/s365/t420/s420: 11\t12\t13\t14", tab.Message);
        }

        [Fact]
        public async Task Sp400ResistorCalibrationFollowsTheInstrumentsStatus()
        {
            using var instrument = new SimulatedInstrument("SP400");
            var tab = await instrument.CreateTabAsync<SP400FactoryViewModel>();
            // Status 1 makes the resistor calibration report failure.
            await Result(instrument.Device, 1);
            await Run(tab, nameof(tab.CondCalRCommand));
            Assert.EndsWith("Calibrate resistor failed!", tab.Message);

            // Status 0 with value registers after it turns the message into success, carrying R =
            // 210.
            await Result(instrument.Device, 0, 0, 0x4352);
            await Run(tab, nameof(tab.CondCalRCommand));
            Assert.Contains("Calibrate resistor success! R = 210", tab.Message);
        }

        [Fact]
        public async Task NoAnswerGivesTheFailureValues()
        {
            // Not in a using block, because the instrument is disposed by hand after the tab is
            // made, leaving the master with no replies.
            var instrument = new SimulatedInstrument("SP400");
            var tab = await instrument.CreateTabAsync<SP400FactoryViewModel>();
            var master = (SP400ModbusRtuMaster)tab.ModbusRtuMaster;
            instrument.Dispose();

            // Each getter must return its failure value rather than throw: "failed", 0 and null.
            Assert.Equal("failed", await master.GetWorkStatus());
            Assert.Equal(0, await master.GetPowerOffTimeAsync());
            Assert.Null(await master.GetSystemParametersAsync());
        }

        [Fact]
        public async Task Sp360FluoresceinIsWrittenAndReadBack()
        {
            using var instrument = new SimulatedInstrument("SP360");
            var tab = await instrument.CreateTabAsync<SP360FactoryViewModel>();
            tab.FluoresceinOffset3 = -0.75f; tab.FluoresceinCurrent3 = 100; tab.FluoresceinCalSolution = 50;
            await Run(tab, nameof(tab.FluoresceinWriteCommand));
            // Cleared, so the read must restore all three values from the instrument.
            tab.FluoresceinOffset3 = 0; tab.FluoresceinCurrent3 = tab.FluoresceinCalSolution = 0;

            await Run(tab, nameof(tab.FluoresceinReadCommand));

            Assert.Equal((-0.75f, (ushort)100, (ushort)50), (tab.FluoresceinOffset3, tab.FluoresceinCurrent3, tab.FluoresceinCalSolution));
        }

        [Fact]
        public async Task Sp350SerialAndWorkStatusAreWrittenAndReadBack()
        {
            using var instrument = new SimulatedInstrument("SP350");
            var tab = await instrument.CreateTabAsync<SP350FactoryViewModel>();
            tab.SysSerial = "SP3-0042"; tab.SysHardVersion = "1.4";
            await Run(tab, nameof(tab.SysSetSerialCommand));
            await Run(tab, nameof(tab.SysSetHardVersionCommand));
            // The "factory" parameter sets the work status, which GetWorkStatus later reports as
            // "Factory work status!".
            await Run(tab, nameof(tab.SetWorkStatusCommand), "factory");
            // SysSerial and WorkStatus are cleared, so the asserts rest on the reads.
            tab.SysSerial = tab.WorkStatus = null;

            // Besides the serial, this system read must also leave IsOldVer visible.
            await Run(tab, nameof(tab.SysReadCommand));
            await Run(tab, nameof(tab.GetWorkStatusCommand));

            Assert.Equal(("SP3-0042", "Factory work status!", Visibility.Visible), (tab.SysSerial, tab.WorkStatus, tab.IsOldVer));
        }

        [Fact]
        public async Task Sp350OldParameterBlockAndProductNameAreWrittenAndReadBack()
        {
            using var instrument = new SimulatedInstrument("SP350");
            var tab = await instrument.CreateTabAsync<SP350FactoryViewModel>();
            tab.IsOldVer = Visibility.Visible;
            // Product name, factor, name flag index and conductivity intercept all go out with one
            // WriteCommand in the old layout.
            tab.PtsaName = "Brand A"; tab.PtsaFactor = 1.5f; tab.PtsaNameFlagIndex = 1; tab.CondIntercept = 2.5f;
            await Run(tab, nameof(tab.WriteCommand));
            tab.PtsaName = null; tab.PtsaFactor = tab.CondIntercept = 0; tab.PtsaNameFlagIndex = 0;

            await Run(tab, nameof(tab.ReadCommand));

            Assert.Equal(("Brand A", 1.5f, 1, 2.5f), (tab.PtsaName, tab.PtsaFactor, tab.PtsaNameFlagIndex, tab.CondIntercept));
        }

        [Fact]
        public async Task Sp350PtsaProductListIsWrittenAndReadBack()
        {
            // Seeded as SP355 while still using the SP350 tab.
            using var instrument = new SimulatedInstrument("SP355");
            var tab = await instrument.CreateTabAsync<SP350FactoryViewModel>();
            // The list is read before it is edited; the next test shows that a write without a
            // read is refused.
            await Run(tab, nameof(tab.ReadPtsaListCommad));
            tab.PtsaList.Add(new SP350PtsaList { Name = "Brand B", Factor = 0.8f });
            // The added entry and PtsaListNum 3 must survive the write, which must report success.
            tab.PtsaListNum = 3;

            await Run(tab, nameof(tab.WritePtsaListCommand));

            Assert.Contains("Set PTSA product list success!", tab.Message);
            Assert.Equal(("Brand B", 0.8f, (ushort)3), (tab.PtsaList[0].Name, tab.PtsaList[0].Factor, tab.PtsaListNum));
        }

        [Fact]
        public async Task Sp350ListReadInOneTabDoesNotLetAnotherTabWriteItsUnreadList()
        {
            using var first = new SimulatedInstrument("SP355");
            // The list is read on a tab of a first instrument. That tab is not kept, so its
            // command is named by string.
            await Run(await first.CreateTabAsync<SP350FactoryViewModel>(), "ReadPtsaListCommad");
            using var second = new SimulatedInstrument("SP355");
            var tab = await second.CreateTabAsync<SP350FactoryViewModel>();

            // The second instrument's tab never read its own list, so its write is refused with a
            // message asking for a read first.
            await Run(tab, nameof(tab.WritePtsaListCommand));

            Assert.EndsWith("Please read PTSA product list first!", tab.Message);
        }

        [Fact]
        public async Task Sp350PtsaTestDataShowsTheValuesInPpb()
        {
            using var instrument = new SimulatedInstrument("SP350");
            var tab = await instrument.CreateTabAsync<SP350FactoryViewModel>();
            // Five test-data registers: four raw values and a fifth shown in ppb at one tenth, so
            // 1005 becomes 100.5ppb.
            await instrument.Device.ModbusRtuMaster.WriteMultipleRegistersAsync(SP350ModbusRtuMaster.PtsaTestDataStart, new ushort[] { 11, 12, 13, 14, 1005 });

            await Run(tab, nameof(tab.PtsaReadTestCommand));

            Assert.Contains("11\t12\t13\t14\t100.5ppb", tab.Message);
        }

        [Fact]
        public async Task Em400OldParameterBlockIsWrittenAndReadBack()
        {
            // An EM401 instrument also opens the EM400 tab.
            using var instrument = new SimulatedInstrument("EM401");
            var tab = await instrument.CreateTabAsync<EM400FactoryViewModel>();
            tab.PtsaMaxValueOld = 300; tab.CondIntercept = 2.5f; tab.rxCorr = 0.25f;
            await Run(tab, nameof(tab.WriteCommand));
            // Cleared, so the read must restore all three values from the instrument.
            tab.PtsaMaxValueOld = 0; tab.CondIntercept = tab.rxCorr = 0;

            await Run(tab, nameof(tab.ReadCommand));

            Assert.Equal(((ushort)300, 2.5f, 0.25f), (tab.PtsaMaxValueOld, tab.CondIntercept, tab.rxCorr));
        }

        /// <summary>Dialogs that show nothing: alerts and confirmations pass, as the user's OK would.</summary>
        internal sealed class Dialogs : IUserDialogs, IProgressDialog
        {
            /// <summary>
            /// Loading returns this same object, so progress set on the dialog only lands in
            /// PercentComplete.
            /// </summary>
            public int PercentComplete { get; set; }
            public Task AlertAsync(string message, string title = null) => Task.CompletedTask;
            public Task<bool> ConfirmAsync(string message, string title = null) => Task.FromResult(true);
            /// <summary>
            /// Every prompt answers with a null result.
            /// </summary>
            public Task<PromptResult> PromptAsync(PromptConfig config) => Task.FromResult<PromptResult>(null);
            public IProgressDialog Loading(string title = null, Action onCancel = null, string cancelText = null, bool show = true, MaskType? maskType = null) => this;
            public void Dispose()
            {
            }
        }

        [Fact]
        public async Task Em400DataLogFilesAreListedOpenedAndReadAgainAfterAClear()
        {
            using var instrument = new SimulatedInstrument("EM400");
            var tab = await instrument.CreateTabAsync<EM400FactoryViewModel>();
            // Registered after the tab is made and before the first command that would show a
            // dialog.
            Mvx.IoCProvider.RegisterSingleton<IUserDialogs>(new Dialogs());
            var master = instrument.Device.ModbusRtuMaster;
            // The info area and the count register set up what the listing must show: one file
            // with 3 records.
            await master.WriteMultipleRegistersAsync(ModbusRtuMaster.DatalogInfoStart, new ushort[] { 1, 4, 0x4C4F, 0x4731 });
            await master.WriteSingleRegisterAsync(ModbusRtuMaster.DatalogCountRegister, 3);

            await Run(tab, nameof(tab.ReadFileListCommand));

            var file = Assert.Single(tab.SLogFileNameList);
            Assert.Equal(("LOG1", 3), (file.FileName, (int)file.RecordCount));

            // One record is planted at DatalogRecordStart. Reading the file's content must then
            // yield 3 records, matching its record count.
            await master.WriteMultipleRegistersAsync(ModbusRtuMaster.DatalogRecordStart, new ushort[] { 0, 7, 1, 2026, 12, 10, 12, 0, 0 });
            await Run(tab, nameof(tab.ReadFileContentCommand), file);
            Assert.Equal(3, tab.FileLogRecordList.Count);

            await Run(tab, nameof(tab.ClearDataLogCommand));
            // After the clear, the first info register is set to 0 here, so the next listing finds
            // no files.
            await master.WriteSingleRegisterAsync(ModbusRtuMaster.DatalogInfoStart, 0);
            await Run(tab, nameof(tab.ReadFileListCommand));
            Assert.Empty(tab.SLogFileNameList);
        }

        [Fact]
        public async Task Em400CompensationMakesTheAdGiveTheSolution()
        {
            using var instrument = new SimulatedInstrument("EM400");
            var tab = await instrument.CreateTabAsync<EM400FactoryViewModel>();
            tab.originScmp7 = 5;
            await Run(tab, nameof(tab.Ptsa2WriteCommand));
            // With originScmp7 written but no DI values, the compensation fails with the same DI
            // error as the SP400 slope write.
            Assert.False(await tab._PTSA2CompensationSet(100, 7));
            Assert.EndsWith("Error! Please measure ptsa DI!", tab.Message);
            // DI values, slope, T1 and T2 are set on the tab, and the result block gets status 0
            // followed by the instrument's readings. With these, _PTSA2CompensationSet(100, 7)
            // must succeed and move originScmp7 from 5 to 205.
            tab.PtsaT365Di = 1000; tab.PtsaS365Di = 500; tab.PtsaT420Di = tab.PtsaS420Di = 1000; tab.PtsaSlope = 100; tab.PtsaT1 = tab.PtsaT2 = 0;
            await Result(instrument.Device, 0, 0, 1000, 0, 800, 0, 1000, 0, 1000);

            Assert.True(await tab._PTSA2CompensationSet(100, 7));

            Assert.Equal(205f, tab.originScmp7);
        }

        [Fact]
        public async Task Em400ParametersSaveWritesTheLastRow()
        {
            // A file store rooted at the test output folder is registered before the CSV save.
            Mvx.IoCProvider.RegisterSingleton<MvvmCross.Plugin.File.IMvxFileStore>(new MvvmCross.Plugin.File.MvxFileStore(AppContext.BaseDirectory));
            using var instrument = new SimulatedInstrument("EM400");
            var tab = await instrument.CreateTabAsync<EM400FactoryViewModel>();
            tab.gainIndexV7 = 8.5f;
            // gainIndexV7 is written to the instrument first; the saved CSV's last line must end
            // with its value, 8.5.
            await Run(tab, nameof(tab.Ptsa2WriteCommand));

            await Run(tab, nameof(tab.SaveParaAsCsvCommand));

            Assert.EndsWith(",8.5", System.IO.File.ReadAllLines(tab.NativePathName)[^1]);
            // Removes the saved file so repeated runs do not leave it behind.
            System.IO.File.Delete(tab.NativePathName);
        }
    }
}
