using System.Threading.Tasks;
using torsaTix.Modbus;
using torsaTix.Model;
using Xunit;

namespace torsaTix.Tests
{
    /// <summary>The SP360 master against the stand-in seeded as an SP360 (its tab waits for the firmware-update types).</summary>
    public class SP360MasterTests
    {
        [Fact]
        public async Task FluoresceinParametersWrittenAreReadBack()
        {
            using var instrument = new SimulatedInstrument("SP360");
            await instrument.IdentifyAsync();
            var master = Assert.IsType<SP360ModbusRtuMaster>(instrument.Device.ModbusRtuMaster);
            var written = new SP360FlcnParameter { CalSolution = 100 };
            written.intercept[2] = -0.75f;
            written.AutoCurrentLimit[1].Max = 900;

            Assert.True(await master.SetFluoresceinParametersAsync(written));
            var read = await master.GetFluoresceinParametersAsync();

            Assert.Equal((-0.75f, (ushort)900, (ushort)100), (read.intercept[2], read.AutoCurrentLimit[1].Max, read.CalSolution));
        }
    }
}
