/*
 * Each test builds an SP380, SP380P or SP710PP factory tab through SimulatedInstrument, runs its
 * commands as a bound button would, and checks the result on the tab's properties or by reading
 * the registers back through the device's SP380ModbusRtuMaster. The instrument made by TabAsync
 * (or made directly) is kept in _instrument, so Master and Dispose work on that same instrument.
 * Most tests write values, clear the tab fields, then read again, so a passing assertion depends
 * on what the instrument returned and not on values left in the tab.
 */
using System;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using ReactiveUI;
using torsaTix.Modbus;
using torsaTix.Model;
using torsaTix.PC.ViewModels;
using Xunit;

namespace torsaTix.Tests
{
    /// <summary>The SP380, SP380P and SP710PP factory tabs the app's map makes, against the instrument stand-in.</summary>
    public class SP380FamilyTests : IDisposable
    {
        /// <summary>
        /// Set by TabAsync or directly by a test; it stays null if neither runs, which is why
        /// Dispose uses ?. to release it.
        /// </summary>
        private SimulatedInstrument _instrument;

        public void Dispose() => _instrument?.Dispose();

        /// <summary>
        /// Keeps the new instrument in _instrument before creating the tab, so that Master and
        /// Dispose refer to the device the tab talks to.
        /// </summary>
        private async Task<T> TabAsync<T>(string product) where T : torsaTix.Core.ModbusDeviceTabViewModel
        {
            _instrument = new SimulatedInstrument(product);
            return await _instrument.CreateTabAsync<T>();
        }

        /// <summary>
        /// Evaluated on each use: the test fails here if the device's master is not an
        /// SP380ModbusRtuMaster, so it is only usable after TabAsync or IdentifyAsync has set up
        /// the device.
        /// </summary>
        private SP380ModbusRtuMaster Master => Assert.IsType<SP380ModbusRtuMaster>(_instrument.Device.ModbusRtuMaster);

        /// <summary>Executes the command as a bound button does and waits until it has run.</summary>
        private static async Task Run(ReactiveCommand command, object parameter = null)
        {
            // Subscribes before Execute so the end of the run cannot be missed; Skip(1) drops the
            // idle false that IsExecuting reports on subscribe, leaving the busy true and then the
            // false that marks completion.
            var done = command.IsExecuting.Skip(1).FirstAsync(busy => !busy).ToTask();
            ((System.Windows.Input.ICommand)command).Execute(parameter);
            await done;
        }

        [Fact]
        public async Task PtsaReadFillsTheSP710PPTab()
        {
            var tab = await TabAsync<SP710PPFactoryViewModel>("SP710PP");
            var para = new SP700PtsaParameter { f1 = 512.5f, t1 = 0.05f, cS420 = 321 };
            // The converted name is copied into para.Name from index 0, so the tab's read has to
            // turn the stored characters back into "PTSA-1".
            global::Modbus.Utility.ModbusUtility.ConvertStringToChar("PTSA-1", 16).CopyTo(para.Name, 0);
            // Writes the block through the master directly, so only the tab's read path is under
            // test.
            Assert.True(await Master.SetPtsaParameter(para));

            await Run(tab.PtsaReadCommand);

            Assert.Equal((512.5f, 0.05f, (ushort)321, "PTSA-1"), (tab.PtsaSlope, tab.PtsaT1, tab.PtsacS420, tab.PtsaProductName));
        }

        [Fact]
        public async Task PtsaWriteSendsThePgaGainsAndReadShowsTheInstrumentsOwn()
        {
            var tab = await TabAsync<SP710PPFactoryViewModel>("SP710PP");
            (tab.Ptsat365PGA, tab.Ptsas365PGA, tab.Ptsat420PGA, tab.Ptsas420PGA) = (1, 2, 3, 4);
            await Run(tab.PtsaWriteCommand);
            // The four gains are packed two per word with the first of each pair in the low byte:
            // gains 1 and 2 give 0x0201, and gains 3 and 4 give 0x0403.
            Assert.Equal(new ushort[] { 0x0201, 0x0403 }, (await Master.GetPtsaParameters()).Rsv);
            // Replaces the reserved words with new ones, so the read below has to unpack 0x0605
            // into 5 and 6 and 0x0807 into 7 and 8.
            Assert.True(await Master.SetPtsaParameter(new SP700PtsaParameter { Rsv = new ushort[] { 0x0605, 0x0807 } }));

            await Run(tab.PtsaReadCommand);

            Assert.Equal(((byte)5, (byte)6, (byte)7, (byte)8), (tab.Ptsat365PGA, tab.Ptsas365PGA, tab.Ptsat420PGA, tab.Ptsas420PGA));
        }

        [Fact]
        public async Task PolymerWriteThenReadBringsTheValuesBack()
        {
            var tab = await TabAsync<SP710PPFactoryViewModel>("SP710PP");
            (tab.PolymerName, tab.PolymerSlope, tab.PolymerCs470, tab.PolymerRsv) = ("PP-7", 2.5f, (ushort)640, new ushort[] { 1, 2, 3, 4 });
            await Run(tab.PolymerWriteCommand);
            (tab.PolymerName, tab.PolymerSlope, tab.PolymerCs470) = ("", 0, 0);

            // The name, slope and cS470 were cleared after the write, so the values asserted below
            // must come from the instrument.
            await Run(tab.PolymerReadCommand);

            Assert.Equal(("PP-7", 2.5f, (ushort)640), (tab.PolymerName, tab.PolymerSlope, tab.PolymerCs470));
            Assert.Equal(new ushort[] { 1, 2, 3, 4 }, tab.PolymerRsv);
        }

        [Fact]
        public async Task WorkStatusSetThenReadAndNoAnswerGivesFailed()
        {
            var tab = await TabAsync<SP710PPFactoryViewModel>("SP710PP");
            // The parameter "factory" selects the status to set, and the read that follows reports
            // it as "Factory work status!".
            await Run(tab.SetWorkStatusCommand, "factory");
            await Run(tab.GetWorkStatusCommand);
            Assert.Equal("Factory work status!", tab.WorkStatus);

            // Disposing the instrument leaves the next read without an answer, which the tab shows
            // as "failed".
            _instrument.Dispose();
            await Run(tab.GetWorkStatusCommand);
            Assert.Equal("failed", tab.WorkStatus);
        }

        [Fact]
        public async Task PtsaValueStatusBitsAndFloatAreDecoded()
        {
            var tab = await TabAsync<SP710PPFactoryViewModel>("SP710PP");
            // Word 0 is the status word, and words 1 and 2 receive the float 98.5 through
            // SetUint32 at index 1.
            var value = new ushort[] { 0x0004, 0, 0 };
            global::Modbus.Utility.ModbusUtility.SetUint32(value, 1, (uint)BitConverter.SingleToInt32Bits(98.5f));
            Assert.True(await Master.WriteMultipleRegistersAsync(SP380ModbusRtuMaster.PtsaValueStart, value));

            await Run(tab.PtsaMeasureCommand);

            // Status 0x0004 must produce the over-range text and must not produce the
            // colour-too-high text, while the float value is still reported.
            Assert.Contains("PTSA: over range!", tab.Message);
            Assert.DoesNotContain("color too high", tab.Message);
            Assert.Contains("PTSA value: 98.5 ppb.", tab.Message);
        }

        [Fact]
        public async Task SP380PPtsaAndPolymerWritesAreReadBackApart()
        {
            var tab = await TabAsync<SP380PFactoryViewModel>("SP380P");
            (tab.Ptsaf, tab.PtsacS470, tab.PtsaProductName, tab.Polymerf) = (9.5f, (ushort)470, "PT-380", 2.5f);
            // The PTSA and polymer blocks are written separately and read separately, so neither
            // write may overwrite the other block.
            await Run(tab.WritePtsaParaCommand);
            await Run(tab.WritePolymerParaCommand);
            (tab.Ptsaf, tab.PtsacS470, tab.PtsaProductName, tab.Polymerf) = (0, 0, "", 0);

            await Run(tab.ReadPtsaParaCommand);
            await Run(tab.ReadPolymerParaCommand);

            Assert.Equal((9.5f, (ushort)470, "PT-380", 2.5f), (tab.Ptsaf, tab.PtsacS470, tab.PtsaProductName, tab.Polymerf));
        }

        [Fact]
        public async Task SP380PWriteSlopeWritesTheCalculatedSlopes()
        {
            var tab = await TabAsync<SP380PFactoryViewModel>("SP380P");
            (tab.PtsaCalSlope, tab.PolymerCalSlope) = (12.5f, 3.5f);

            await Run(tab.PtsaWriteSlopeCommand);
            await Run(tab.PolymerWriteSlopeCommand);

            var ptsa = await Master.SP380PGetPtsaPara();
            // After both slope writes, the PTSA block holds 12.5 as f1 and 100 as Solution, and
            // the polymer block holds 3.5 as f1.
            Assert.Equal((12.5f, (ushort)100, 3.5f), (ptsa.f1, ptsa.Solution, (await Master.SP380PGetPolymerPara()).f1));
        }

        [Fact]
        public async Task SP380HardVersionWithoutDigitsReadsAsBeforeV15()
        {
            var tab = await TabAsync<SP380FactoryViewModel>("SP380");
            // A version string with no digits must be stored and read back unchanged, and the tab
            // treats it as old hardware, so IsOldVer is Visible.
            tab.SysHardVersion = "none";
            await Run(tab.SysSetHardVersionCommand);

            await Run(tab.SysReadCommand);

            Assert.Equal(("none", System.Windows.Visibility.Visible), (tab.SysHardVersion, tab.IsOldVer));
        }

        [Fact]
        public async Task SP380AutoCurrentRangesAreNotWrittenBeforeTheyAreRead()
        {
            var tab = await TabAsync<SP380FactoryViewModel>("SP380");
            var ranges = new ushort[] { 1, 2, 3, 4, 5, 6, 7, 8 };
            // Presets the ranges through the master; the tab has not read them, so its write must
            // leave these eight words untouched and report that a read is needed first.
            Assert.True(await Master.PtsaAutoWritePara(ranges));

            await Run(tab.PtsaAutoWriteCommand);

            Assert.Equal(ranges, await Master.PtsaAutoReadPara());
            Assert.EndsWith("Please read Ptsa autocurrent ranges first!", tab.Message);
        }

        [Fact]
        public async Task SP380SystemOffTimesAndOldLayoutPtsaWithItsNameFlagRoundTrip()
        {
            var tab = await TabAsync<SP380FactoryViewModel>("SP380");
            (tab.SysHardVersion, tab.PowerOffTime, tab.ScreenOffTime) = ("v1.2", 30, 10);
            await Run(tab.SysSetHardVersionCommand);
            await Run(tab.SetPowerOffTimeCommand);
            await Run(tab.SetScreenOffTimeCommand);
            (tab.PowerOffTime, tab.ScreenOffTime) = (0, 0);
            await Run(tab.SysReadCommand);
            Assert.Equal(("v1.2", (ushort)30, (ushort)10), (tab.SysHardVersion, tab.PowerOffTime, tab.ScreenOffTime));

            // hardware before v1.5: the PTSA commands take the SP380 layout and the name config
            (tab.PtsaP2, tab.PtsaFcDi, tab.PtsaName, tab.PtsaNameFlagIndex, tab.FlcnName) = (1.5f, (ushort)77, "PT", 1, "FL");
            // Writes the PTSA block and the name configuration together; the read below brings
            // back P2, FcDi, the name and its flag index.
            await Run(tab.PtsaWriteCommand);
            (tab.PtsaP2, tab.PtsaFcDi, tab.PtsaName, tab.PtsaNameFlagIndex) = (0, 0, "", 0);
            await Run(tab.PtsaReadCommand);

            // The fluorescein flag index reads 0 after the PTSA write, and the raw PTSA name flag
            // word for index 1 is checked as 42330.
            Assert.Equal((1.5f, (ushort)77, "PT", 1, 0), (tab.PtsaP2, tab.PtsaFcDi, tab.PtsaName, tab.PtsaNameFlagIndex, tab.FlcnNameFlagIndex));
            Assert.Equal((ushort)42330, (await Master.GetNameConfigPara()).PtsaNameFlag);
        }

        [Fact]
        public async Task SP380BeforeV15WriteSlopeWritesTheSP380Layout()
        {
            var tab = await TabAsync<SP380FactoryViewModel>("SP380");
            tab.SysHardVersion = "v1.2";
            await Run(tab.SysSetHardVersionCommand);
            // The read after setting v1.2 lets the tab take the hardware version before the slope
            // write picks a layout.
            await Run(tab.SysReadCommand);
            (tab.PtsaCalSlope, tab.PtsaFcDi) = (2.5f, (ushort)77);
            await Run(tab.PtsaWriteSlopeCommand);
            (tab.PtsaSlope, tab.PtsaFcDi) = (0, 0);

            await Run(tab.PtsaReadCommand);

            // The calibrated slope 2.5 that was written comes back as PtsaSlope, and FcDi 77 is
            // kept in the same block.
            Assert.Equal((2.5f, (ushort)77), (tab.PtsaSlope, tab.PtsaFcDi));
            Assert.Contains("Write slope success!", tab.Message);
        }

        [Fact]
        public async Task SP380V16FitAndFluoresceinWrittenThroughOneLayoutAreReadThroughTheOther()
        {
            var tab = await TabAsync<SP380FactoryViewModel>("SP380");
            tab.SysHardVersion = "v1.6";
            await Run(tab.SysSetHardVersionCommand);
            await Run(tab.SysReadCommand);
            (tab.PtsaAdvSlope, tab.PtsaAdvT1, tab.PtsaAdvT2, tab.PtsaS420Di, tab.PtsacT365) = (2.5f, 0.25f, -0.5f, (ushort)4200, (ushort)365);
            // The advanced calibration write stores slope, T1, T2, S420Di and cT365; the plain
            // PTSA read must return all five after the fields were zeroed.
            await Run(tab.PtsaAdvCalWriteCommand);
            (tab.PtsaSlope, tab.PtsaT1, tab.PtsaT2, tab.PtsaS420Di, tab.PtsacT365) = (0, 0, 0, 0, 0);

            await Run(tab.PtsaReadCommand);

            Assert.Equal((2.5f, 0.25f, -0.5f, (ushort)4200, (ushort)365), (tab.PtsaSlope, tab.PtsaT1, tab.PtsaT2, tab.PtsaS420Di, tab.PtsacT365));
            tab.PtsacT365 = 0;
            // PtsacT365 was zeroed just before, so the 365 seen afterwards is the value the
            // auto-current command read from the instrument.
            await Run(tab.PtsaAutoCurrentCommand);
            Assert.Equal((ushort)365, tab.PtsacT365);

            (tab.FluoresceinSlope1, tab.Fluoresceins470Di1, tab.FluoresceinMidAutoMax, tab.FluoresceinChangeLimitMid) = (3.25f, (ushort)470, (ushort)900, (ushort)12);
            await Run(tab.FluoresceinWriteCommand);
            tab.FluoresceinChangeLimitMid = 0;
            // With "2" as parameter the command fills the Mid fields, which must show the slope,
            // S470Di, auto maximum and change limit written through FluoresceinWriteCommand.
            await Run(tab.FluoresceinAutoCurrentCommand, "2");

            Assert.Equal((3.25f, (ushort)470, (ushort)900, (ushort)12), (tab.FluoresceinMidSlope, tab.FluoresceinMidDi, tab.FluoresceinMidMax, tab.FluoresceinChangeLimitMid));
        }

        [Fact]
        public async Task SP380FluoresceinWriteThenReadBringsTheValuesBack()
        {
            var tab = await TabAsync<SP380FactoryViewModel>("SP380");
            (tab.FluoresceinName, tab.FluoresceinSlope1, tab.FluoresceincS470Mid) = ("FLCN", 3.25f, (ushort)900);
            await Run(tab.FluoresceinWriteCommand);
            (tab.FluoresceinName, tab.FluoresceinSlope1, tab.FluoresceincS470Mid) = ("", 0, 0);

            await Run(tab.FluoresceinReadCommand);

            Assert.Equal(("FLCN", 3.25f, (ushort)900), (tab.FluoresceinName, tab.FluoresceinSlope1, tab.FluoresceincS470Mid));
        }

        [Fact]
        public async Task FactoryTabFirmwareUpdateIsNotAUserUpdate()
        {
            _instrument = new SimulatedInstrument("SP380");
            // Identifies without making a tab, so that Master is set before the update view model
            // is given it.
            await _instrument.IdentifyAsync();
            var update = new torsaTix.Core.ViewModels.SP7X9X4X.SpUpdateFirmwareViewModel(Master) { isUser = false };

            // A return value of 0 is what the test expects from a completed update run with isUser
            // set to false.
            Assert.Equal(0, await update.UpdateFirmwareAsync("app.bin", 4, new byte[] { 1, 2, 3, 4 }, null, true, 1, 1, true));

            // The register three past FirmwareCommandRegister must still read 0 after this
            // factory-tab update.
            Assert.Equal((ushort)0, (await Master.ReadHoldingRegistersAsync(ModbusRtuMaster.FirmwareCommandRegister + 3, 1))[0]);
        }
    }
}
