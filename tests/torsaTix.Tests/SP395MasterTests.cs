using System;
using System.Threading.Tasks;
using Modbus.Utility;
using torsaTix.Modbus;
using torsaTix.Model;
using Xunit;

namespace torsaTix.Tests
{
    /// <summary>
    /// SP395ModbusRtuMaster as the SP395 tabs drive it, against the instrument stand-in seeded as an SP395T.
    /// (The tabs declare Visibility fields, so their types do not load without WPF's PresentationCore.)
    /// </summary>
    public class SP395MasterTests : IDisposable
    {
        private readonly SimulatedInstrument _instrument = new SimulatedInstrument("SP395T");

        public void Dispose() => _instrument.Dispose();

        private async Task<SP395ModbusRtuMaster> MasterAsync()
        {
            await _instrument.IdentifyAsync();
            return Assert.IsType<SP395ModbusRtuMaster>(_instrument.Device.ModbusRtuMaster);
        }

        [Fact]
        public async Task SystemSettingsWrittenAreReadBack()
        {
            var master = await MasterAsync();
            Assert.True(await master.SysSetProductNumber(50226));
            Assert.True(await master.SysSetSerial("SN395"));
            Assert.True(await master.SysSetHardversion("v1.6"));
            Assert.True(await master.SysSetDeviceName("SP-395N"));
            Assert.Equal("success", await master.SetPowerOffTimeAsync(600));
            Assert.Equal("OK!", await master.SetWorkStatus("factory"));

            var sys = await master.GetSystemParametersAsync();

            Assert.Equal(50226u, sys.ProductNumber);
            Assert.Equal("SN395", ModbusUtility.ConvertCharToString(sys.Serial));
            Assert.Equal("v1.6", ModbusUtility.ConvertCharToString(sys.HardVersion));
            Assert.Equal("SP-395N", ModbusUtility.ConvertCharToString(sys.DeviceName));
            Assert.Equal("00:00:00:00:00:00", master.macAddress);
            Assert.Equal((ushort)600, await master.GetPowerOffTimeAsync());
            Assert.Equal("Factory work status!", await master.GetWorkStatus());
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
            Assert.Equal("success", await master.SetHstAutoParameters(new[] { new MaxMin(), new MaxMin(), new MaxMin(), new MaxMin { Min = 3, Max = 4 } }));
            Assert.True(await master.SetNdsaParameters(ndsa));
            Assert.True(await master.SetNameConfigPara(names));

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
            Assert.True(await master.SetPtsaMaxValue(10f));

            var back = await master.GetPtsaParameters();

            Assert.Equal((512.5f, (ushort)3, 1.25f, 10f), (back.f1, back.CalResult, back.s365dOff, back.MaxRange));
            Assert.Equal("TTA", ModbusUtility.ConvertCharToString(back.Name));
        }

        [Fact]
        public async Task CommandOutcomeCodeDecidesItsResult()
        {
            var master = await MasterAsync();
            Assert.Equal("Success!", await master.PtsaAutoCurrent());
            Assert.Equal(new ushort[] { SP395ModbusRtuMaster.CmdPtsaAutoCurrent, 0 }, await master.ReadHoldingRegistersAsync(SP395ModbusRtuMaster.CommandRegister, 2));

            Assert.True(await master.WriteSingleRegisterAsync(SP395ModbusRtuMaster.ResultBlock, 1));

            Assert.Equal("failed", await master.HstAutoCurrent());
        }

        [Fact]
        public async Task NoReplyGivesTheFailureValues()
        {
            var master = await MasterAsync();
            _instrument.Dispose();

            Assert.Null(await master.GetSystemParametersAsync());
            Assert.Equal("failed", await master.GetWorkStatus());
            Assert.Equal((ushort)0, await master.GetScreenOffTimeAsync());
            Assert.Null(await master.PtsaReadValue());
        }
    }
}
