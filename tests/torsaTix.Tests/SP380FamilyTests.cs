using System;
using System.Threading.Tasks;
using torsaTix.Modbus;
using torsaTix.Model;
using Xunit;

namespace torsaTix.Tests
{
    /// <summary>
    /// SP380ModbusRtuMaster as the SP380-family tabs drive it, against the instrument stand-in seeded as an SP710PP.
    /// (The tabs themselves declare Visibility fields, so their types do not load without WPF's PresentationCore.)
    /// </summary>
    public class SP380FamilyTests : IDisposable
    {
        private readonly SimulatedInstrument _instrument = new SimulatedInstrument("SP710PP");

        public void Dispose() => _instrument.Dispose();

        private async Task<SP380ModbusRtuMaster> MasterAsync()
        {
            await _instrument.IdentifyAsync();
            return Assert.IsType<SP380ModbusRtuMaster>(_instrument.Device.ModbusRtuMaster);
        }

        [Fact]
        public async Task PtsaParametersWrittenAreReadBack()
        {
            var master = await MasterAsync();
            var para = new SP700PtsaParameter { f1 = 512.5f, t1 = 0.05f, cS420 = 321, s365dOff = 1.25f };
            global::Modbus.Utility.ModbusUtility.ConvertStringToChar("PTSA-1", 16).CopyTo(para.Name, 0);
            Assert.True(await master.SetPtsaParameter(para));

            var back = await master.GetPtsaParameters();

            Assert.Equal(512.5f, back.f1);
            Assert.Equal(0.05f, back.t1);
            Assert.Equal((ushort)321, back.cS420);
            Assert.Equal(1.25f, back.s365dOff);
            Assert.Equal("PTSA-1", global::Modbus.Utility.ModbusUtility.ConvertCharToString(back.Name));
            Assert.Equal(new ushort[] { 0, 0, 0, 321 }, await master.SP710GetPtsaCurrent());
        }

        [Fact]
        public async Task PtsaAndPolymerBlocksAreApartAndTheNameIsDecoded()
        {
            var master = await MasterAsync();
            var polymer = new SP380P_PPPara { f1 = 2.5f, cS470 = 640 };
            polymer.gainIndexV[7] = 200;
            global::Modbus.Utility.ModbusUtility.ConvertStringToChar("PP-7", 16).CopyTo(polymer.Name, 0);
            Assert.True(await master.SP380PSetPolymerPara(polymer));
            Assert.True(await master.SP380PSetPtsaPara(new SP380P_PPPara { f1 = 9 }));

            var back = await master.SP380PGetPolymerPara();

            Assert.Equal(2.5f, back.f1);
            Assert.Equal((ushort)640, back.cS470);
            Assert.Equal(200f, back.gainIndexV[7]);
            Assert.Equal("PP-7", back.sName);
            Assert.Equal(9f, (await master.SP380PGetPtsaPara()).f1);
        }

        [Fact]
        public async Task SystemTextWrittenIsReadBackAndWorkStatusFollows()
        {
            var master = await MasterAsync();
            Assert.True(await master.SysSetSerial("SP710PP-0042"));
            Assert.Equal("OK!", await master.SetWorkStatus("factory"));

            var sys = await master.GetSystemParametersAsync();

            Assert.Equal("SP710PP-0042", new string(sys.Serial).TrimEnd('\0'));
            Assert.Equal("Factory work status!", await master.GetWorkStatus());
        }

        [Fact]
        public async Task NoAnswerGivesTheFailureValues()
        {
            var master = await MasterAsync();
            _instrument.Dispose();

            Assert.Equal("failed", await master.GetWorkStatus());
            Assert.Equal("failed", await master.ParamLoadFactoryDefault());
            Assert.Equal((ushort)0, await master.GetPowerOffTimeAsync());
            Assert.Null(await master.GetSystemParametersAsync());
            Assert.False(await master.SetPtsaCurrent("X999", 1));
        }

        [Fact]
        public async Task Sp380OldLayoutNameConfigAndFluoresceinLimitsRoundTrip()
        {
            var master = await MasterAsync();
            Assert.Equal("success", await master.SetPtsaParameterAsync(new SP380PtsaParametr { P2 = 1.5f, FcDi = 77, Rsv = 9 }));
            var names = new SP380NameConfig { FlcnNameFlag = 42330, FlcnFactor = 0.5f, FlcnName = "FLCN".PadRight(16, '\0').ToCharArray() };
            Assert.True(await master.SetNameConfigPara(names));
            var flcn = new SP380FluoresceinParameter();
            flcn.AutoCurrentLimit[2].Max = 900;
            flcn.Slope[1] = 3.25f;
            Assert.True(await master.SetFluoresceinParametersAsync(flcn));

            var ptsa = await master.GetPtsaParametersAsync();
            var namesBack = await master.GetNameConfigPara();
            var flcnBack = await master.GetFluoresceinParametersAsync();

            Assert.Equal((1.5f, (ushort)77, (ushort)9), (ptsa.P2, ptsa.FcDi, ptsa.Rsv));
            Assert.Equal((ushort)42330, namesBack.FlcnNameFlag);
            Assert.Equal("FLCN", global::Modbus.Utility.ModbusUtility.ConvertCharToString(namesBack.FlcnName));
            Assert.Equal(0.5f, namesBack.FlcnFactor);
            Assert.Equal((ushort)900, flcnBack.AutoCurrentLimit[2].Max);
            Assert.Equal(3.25f, flcnBack.Slope[1]);
        }

        [Fact]
        public async Task FactoryTabFirmwareUpdateIsNotAUserUpdate()
        {
            var master = await MasterAsync();
            var update = new torsaTix.Core.ViewModels.SP7X9X4X.SpUpdateFirmwareViewModel(master) { isUser = false };

            Assert.Equal(0, await update.UpdateFirmwareAsync("app.bin", 4, new byte[] { 1, 2, 3, 4 }, null, true, 1, 1, true));

            Assert.Equal((ushort)0, (await master.ReadHoldingRegistersAsync(ModbusRtuMaster.FirmwareCommandRegister + 3, 1))[0]);
        }
    }
}
