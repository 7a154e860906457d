extern alias simulator;

using System.Threading.Tasks;
using simulator::DeviceSimulator;
using torsaTix.Modbus;
using torsaTix.Model;
using Xunit;

namespace torsaTix.Tests
{
    /// <summary>
    /// The transport through TcpModbusRtuDevice to the instrument stand-in, started in-process on a free loopback port.
    /// </summary>
    public class TransportTests : System.IDisposable
    {
        /// <summary>
        /// The field initializer runs before the constructor, so the simulator exists when Start is
        /// called there.
        /// </summary>
        private readonly Simulator _simulator = new Simulator("SP710", "SN0042", "v1.5");
        private readonly TcpModbusRtuDevice _device;
        private readonly ModbusRtuMaster _master;

        public TransportTests()
        {
            TcpModbusRtuDevice.Host = "127.0.0.1";
            // Start(0) binds any free loopback port and returns it; Host and Port are static,
            // shared by every device.
            TcpModbusRtuDevice.Port = _simulator.Start(0);
            _device = new TcpModbusRtuDevice("SP710", "instrument.invalid");
            // A 300 ms read timeout keeps the no-reply test short.
            _device.StreamResource.ReadTimeout = 300;
            // Slave 1 with a SystemParam holding only the SP710 id, which is enough for the
            // register tests without an identity read.
            _master = _device.CreateModbusRtuMaster(1, new SystemParam { ProductId = ProductId.SP710 }, SlaveMode.App, "SP710");
        }

        public void Dispose()
        {
            _device.StreamResource.Close();
            _simulator.Dispose();
        }

        [Fact]
        public async Task IdentityIsTheSeededOne()
        {
            var status = await _device.RequestSalveAddressAsync(_master);

            Assert.Equal(ProductId.SP710, status.SystemParam.ProductId);
            Assert.Equal("SN0042", status.SystemParam.SerialNumber);
            Assert.Equal("v1.5", status.SystemParam.FwVersion);
            Assert.Equal("v1.5", status.SystemParam.HardVersion);
        }

        [Fact]
        public async Task RegistersWrittenAreReadBack()
        {
            // 0xBEEF checks that all 16 bits survive; the single write then replaces the middle
            // register, so reading back 1000 to 1002 gives 1, 7, 0xBEEF.
            Assert.True(await _master.WriteMultipleRegistersAsync(1000, new ushort[] { 1, 2, 0xBEEF }));
            Assert.True(await _master.WriteSingleRegisterAsync(1001, 7));
            Assert.Equal(new ushort[] { 1, 7, 0xBEEF }, await _master.ReadHoldingRegistersAsync(1000, 3));
        }

        [Fact]
        public async Task ExceptionReplyGivesNull()
        {
            var tap = new TapAdapter(_device.StreamResource);

            Assert.Null(await new DiagnosticsMaster(tap).EchoAsync());
            Assert.Equal(0x88, tap.LastReply[1]);
        }

        [Fact]
        public async Task CrcMismatchGivesFailure()
        {
            var tap = new TapAdapter(_device.StreamResource) { CorruptReply = true };
            var master = new ModbusRtuMaster(1, tap);

            // A reply does arrive, but its CRC no longer matches, so the read gives null and the
            // write false.
            Assert.Null(await master.ReadHoldingRegistersAsync(0, 2));
            Assert.NotNull(tap.LastReply);
            Assert.False(await master.WriteSingleRegisterAsync(0, 1));
        }

        [Fact]
        public async Task TimeoutGivesFailure()
        {
            // the stand-in drops a request whose CRC is wrong: no reply comes
            var tap = new TapAdapter(_device.StreamResource) { CorruptRequest = true };
            var master = new ModbusRtuMaster(1, tap);

            // No reply comes, so the adapter gives null once the 300 ms read timeout passes, and
            // the write fails the same way.
            Assert.Null(await master.ReadHoldingRegistersAsync(0, 2));
            Assert.Null(tap.LastReply);
            Assert.False(await master.WriteMultipleRegistersAsync(0, new ushort[] { 1 }));
        }

        /// <summary>Passes frames on, corrupting the CRC of the request or of the reply when asked.</summary>
        private class TapAdapter : ModbusStreamAdapter
        {
            private readonly ModbusStreamAdapter _inner;

            public TapAdapter(ModbusStreamAdapter inner)
            {
                _inner = inner;
            }

            public bool CorruptRequest { get; set; }

            public bool CorruptReply { get; set; }

            public byte[] LastReply { get; private set; }

            public override async Task<byte[]> WriteReadAsync(byte[] buffer, int responseLength, byte skip = 0)
            {
                if (CorruptRequest)
                {
                    // XOR with 0xFF always changes the byte; in Modbus RTU the last byte is the
                    // high byte of the CRC, and the caller's buffer is changed in place.
                    buffer[^1] ^= 0xFF;
                }

                // LastReply stays null when nothing came back; the reply corruption below skips
                // that case.
                LastReply = await _inner.WriteReadAsync(buffer, responseLength, skip);
                if (CorruptReply && LastReply != null)
                {
                    LastReply[^1] ^= 0xFF;
                }

                return LastReply;
            }

            public override Task<byte[]> WriteReadAsyncNoCheckEnding(byte[] buffer, int responseLength, byte skip = 0)
            {
                // Sends the variant without the ending check through the same path, so the tap
                // applies whichever read the master uses.
                return WriteReadAsync(buffer, responseLength, skip);
            }
        }

        /// <summary>Sends function 8 (diagnostics), which the stand-in does not serve.</summary>
        private class DiagnosticsMaster : ModbusRtuMaster
        {
            public DiagnosticsMaster(ModbusStreamAdapter adapter)
                : base(1, adapter)
            {
            }

            public Task<byte[]> EchoAsync()
            {
                // Function 8 with four data bytes; 8 bytes is the length of a full echo: address,
                // function, four data bytes and two CRC bytes.
                return TransactAsync(8, new byte[] { 0, 0, 0x12, 0x34 }, 8);
            }
        }
    }
}
