using System.Threading.Tasks;
using torsaTix.Modbus;
using torsaTix.Model;
using Xunit;

namespace torsaTix.Tests
{
    /// <summary>The SP400 master against the stand-in seeded as an SP400 (its tab waits for the firmware-update and fitting types).</summary>
    public class SP400MasterTests : System.IDisposable
    {
        private readonly SimulatedInstrument _instrument = new SimulatedInstrument("SP400");

        public void Dispose() => _instrument.Dispose();

        private async Task<SP400ModbusRtuMaster> MasterAsync()
        {
            await _instrument.IdentifyAsync();
            return Assert.IsType<SP400ModbusRtuMaster>(_instrument.Device.ModbusRtuMaster);
        }

        [Fact]
        public async Task PtsaParametersWrittenAreReadBack()
        {
            var master = await MasterAsync();
            var written = new SP700PtsaParameter { Name = "PTSA-1".PadRight(16, '\0').ToCharArray(), f1 = 1.25f, s365dOff = -0.5f, CalResult = 3, s420d = 4000 };

            Assert.True(await master.SetPtsaParameter(written));
            var read = await master.GetPtsaParameters();

            Assert.Equal(written.Name, read.Name);
            Assert.Equal((1.25f, -0.5f, (ushort)3, (ushort)4000), (read.f1, read.s365dOff, read.CalResult, read.s420d));
        }

        [Fact]
        public async Task OldParameterBlockWrittenIsReadBack()
        {
            var master = await MasterAsync();
            var written = new SP400Parameter { IsSystemParameter = 1, UserDefineConductivity = 70000, LogFlag = 0xAA55, temp_Rx = 1.5f };
            written.Cond.Intercept = 2.5f;
            written.Ptsa2.AutoCurrent[3].Max = 300;

            Assert.True(await master.SetParameters(written));
            var read = await master.GetParameters();

            Assert.Equal((1, 70000u, (ushort)0xAA55, 1.5f), (read.IsSystemParameter, read.UserDefineConductivity, read.LogFlag, read.temp_Rx));
            Assert.Equal((2.5f, (ushort)300), (read.Cond.Intercept, read.Ptsa2.AutoCurrent[3].Max));
        }

        [Fact]
        public async Task CommandStatusDecidesTheResult()
        {
            var master = await MasterAsync();

            Assert.Equal("Success!", await master.PtsaAutoCurrent());
            Assert.True(await master.WriteSingleRegisterAsync(SP400ModbusRtuMaster.ResultStart, 1));
            Assert.Equal("failed", await master.PtsaAutoCurrent());
        }

        [Fact]
        public async Task NoAnswerGivesTheFailureValues()
        {
            var master = await MasterAsync();
            _instrument.Dispose();

            Assert.Equal("failed", await master.GetWorkStatus());
            Assert.Equal(0, await master.GetPowerOffTimeAsync());
            Assert.Null(await master.GetSystemParametersAsync());
        }
    }
}
