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
    }
}
