/*
 * Exercises the SP395 factory tab and SP395ModbusRtuMaster against a SimulatedInstrument seeded as
 * SP395T. Each test writes values through the tab or the master and reads them back, so a pass
 * means the write and the read agree on where each value sits in the registers. The instrument is
 * disposed through IDisposable after each test; one test disposes it early to cut off its replies.
 */
using System;
using System.Threading.Tasks;
using Modbus.Utility;
using torsaTix.Modbus;
using torsaTix.Model;
using Xunit;

namespace torsaTix.Tests
{
    /// <summary>The SP395 tab the app's map makes, and the master's parameter blocks, against the stand-in seeded as an SP395T.</summary>
    public class SP395TabTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets a fresh instrument.
        /// </summary>
        private readonly SimulatedInstrument _instrument = new SimulatedInstrument("SP395T");

        public void Dispose() => _instrument.Dispose();

        /// <summary>
        /// Identifies first, then requires the device's master to be SP395ModbusRtuMaster, failing
        /// the test otherwise.
        /// </summary>
        private async Task<SP395ModbusRtuMaster> MasterAsync()
        {
            await _instrument.IdentifyAsync();
            return Assert.IsType<SP395ModbusRtuMaster>(_instrument.Device.ModbusRtuMaster);
        }

        [Fact]
        public async Task TabWritesSystemSettingsAndReadsThemBack()
        {
            var tab = await _instrument.CreateTabAsync<torsaTix.PC.ViewModels.SP395FactoryViewModel>();
            tab.SysSerial = "SN395";
            tab.PowerOffTime = 600;
            await tab.SetSystemSerial();
            await tab.SetSysPowerOffTime();
            // Cleared before the read, so the assert can only pass on values returned by the
            // instrument.
            tab.SysSerial = "";
            tab.PowerOffTime = 0;

            Assert.True(await tab.GetSystemParameters());

            Assert.Equal(("SN395", (ushort)600), (tab.SysSerial, tab.PowerOffTime));
        }

        [Fact]
        public async Task HstNdsaAndNamesLandInTheirPlacesOfTheParameterBlock()
        {
            var master = await MasterAsync();
            var hst = new SP395HstParameter();
            hst.Hst.f1 = 1.5f;
            hst.Hst.cS420 = 420;
            var ndsa = new SP395NdsaParameter();
            ndsa.Ndsa.rsv[0] = 7;
            ndsa.Ndsa.autoS420 = new MaxMin { Min = 10, Max = 20 };
            ndsa.Ndsa.s420Di = 99;
            var names = new SP395NameConfig { NdsaNameFlag = 0xA55A, NdsaName = ModbusUtility.ConvertStringToChar("NDSA", 16), NdsaFactor = 2.5f };
            Assert.Equal("success", await master.SetHstParameters(hst));
            // Only the fourth of the four auto ranges is non-zero, and it must come back as
            // HstAutoS420.
            Assert.Equal("success", await master.SetHstAutoParameters(new[] { new MaxMin(), new MaxMin(), new MaxMin(), new MaxMin { Min = 3, Max = 4 } }));
            Assert.True(await master.SetNdsaParameters(ndsa));
            Assert.True(await master.SetNameConfigPara(names));

            // One read returns the whole parameter block, so each assert below also shows that no
            // write overwrote another write's fields.
            var p = await master.GetParameters();

            Assert.Equal((1.5f, (ushort)420), (p.Hst.f1, p.Hst.cS420));
            Assert.Equal(new MaxMin { Min = 3, Max = 4 }, p.HstAutoS420);
            Assert.Equal(((ushort)7, new MaxMin { Min = 10, Max = 20 }, (ushort)99), (p.Ndsa.rsv[0], p.Ndsa.autoS420, p.Ndsa.s420Di));
            Assert.Equal(("NDSA", 2.5f, (ushort)0xA55A), (ModbusUtility.ConvertCharToString(p.NameConfig.NdsaName), p.NameConfig.NdsaFactor, p.NameConfig.NdsaNameFlag));
        }

        [Fact]
        public async Task PtsaParametersWrittenAreReadBackAndTheMaxValueIsTheirRange()
        {
            var master = await MasterAsync();
            var para = new SP700PtsaParameter { f1 = 512.5f, CalResult = 3, s365dOff = 1.25f, Name = ModbusUtility.ConvertStringToChar("TTA", 16) };
            Assert.True(await master.SetPtsaParameter(para));
            // The max value is written by its own call and comes back as MaxRange of the PTSA
            // parameters.
            Assert.True(await master.SetPtsaMaxValue(10f));

            var back = await master.GetPtsaParameters();

            Assert.Equal((512.5f, (ushort)3, 1.25f, 10f), (back.f1, back.CalResult, back.s365dOff, back.MaxRange));
            Assert.Equal("TTA", ModbusUtility.ConvertCharToString(back.Name));
        }

        [Fact]
        public async Task SetMaxWritesTheTypedValue()
        {
            var tab = new Tab(await _instrument.CreateTabAsync<torsaTix.PC.ViewModels.SP395FactoryViewModel>());

            // Runs the tab's SetMaxValueCommand with the text "7.5", which must reach the
            // instrument as the float 7.5.
            await tab.Run("SetMaxValueCommand", "7.5");

            Assert.Equal(7.5f, (await ((SP395ModbusRtuMaster)_instrument.Device.ModbusRtuMaster).GetPtsaParameters()).MaxRange);
        }

        [Fact]
        public async Task CommandOutcomeCodeDecidesItsResult()
        {
            var master = await MasterAsync();
            // The command writes its code and a zero into the two registers at CommandRegister.
            // With nothing written to ResultBlock, the outcome is "Success!".
            Assert.Equal("Success!", await master.PtsaAutoCurrent());
            Assert.Equal(new ushort[] { SP395ModbusRtuMaster.CmdPtsaAutoCurrent, 0 }, await master.ReadHoldingRegistersAsync(SP395ModbusRtuMaster.CommandRegister, 2));

            // Writing 1 into ResultBlock makes the next command report "failed", so the outcome is
            // taken from that register.
            Assert.True(await master.WriteSingleRegisterAsync(SP395ModbusRtuMaster.ResultBlock, 1));

            Assert.Equal("failed", await master.HstAutoCurrent());
        }

        [Fact]
        public async Task NoReplyGivesTheFailureValues()
        {
            var master = await MasterAsync();
            // Disposing the instrument stops its replies. Each getter must then return its failure
            // value instead of throwing: null, "failed", 0 and null.
            _instrument.Dispose();

            Assert.Null(await master.GetSystemParametersAsync());
            Assert.Equal("failed", await master.GetWorkStatus());
            Assert.Equal((ushort)0, await master.GetScreenOffTimeAsync());
            Assert.Null(await master.PtsaReadValue());
        }
    }
}
