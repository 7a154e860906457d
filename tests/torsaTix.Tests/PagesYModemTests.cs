/*
 * Drives SimulatedInstrument through the SP4xx and corrosion device pages, and checks YModem
 * firmware transfers against a receiver that runs inside the test over loopback TCP. OpenAsync
 * identifies the instrument and passes its product id, serial and hardware version to the page
 * before the test touches the page's tabs. Run turns a ReactiveUI command into a task that can be
 * awaited. For YModem, Link opens a listener on a free loopback port and a ModbusRtuTcpAdapter
 * aimed at it. ReceiveAsync is started before SendAsync so both ends run together, and the
 * receiver's result is awaited only after the sender has finished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reactive.Threading.Tasks;
using System.Text;
using System.Threading.Tasks;
using Modbus.Utility;
using MvvmCross;
using OxyPlot.Series;
using torsaTix.Core;
using torsaTix.Core.DevicePageFactory;
using torsaTix.Modbus;
using torsaTix.Modbus.Boot;
using torsaTix.PC;
using torsaTix.PC.ViewModels;
using torsaTix.PC.ViewModels.Probe;
using Xunit;
using static torsaTix.Modbus.Boot.YModemBoot;

namespace torsaTix.Tests
{
    /// <summary>The SP4xx and corrosion pages as the app opens them, and the YModem firmware transfer to a receiver written here.</summary>
    public class PagesYModemTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so the FactoryTabMap singleton is registered
        /// in the MvvmCross container before every test, ahead of any page being opened.
        /// </summary>
        public PagesYModemTests()
        {
            Mvx.IoCProvider.RegisterSingleton<IFactoryTabMap>(new FactoryTabMap());
        }

        /// <summary>
        /// Execute returns an observable, and ToTask completes when that observable completes, so
        /// awaiting the task waits for the command's work. The cast throws InvalidCastException for
        /// a command whose parameter or result type is not Unit.
        /// </summary>
        private static Task Run(ReactiveUI.ReactiveCommand command) =>
            TaskObservableExtensions.ToTask(((ReactiveUI.ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit>)command).Execute());

        private static async Task<T> OpenAsync<T>(SimulatedInstrument instrument, T page) where T : Core.ViewModels.DevicePageViewModel
        {
            // Identification comes first because the page preparation below needs the product id,
            // serial number and hardware version it reports.
            var system = await instrument.IdentifyAsync();
            await page.ExplicitPrepareAsync(instrument.Device, new DevicePageParameter { ProductId = system.ProductId, SerialNum = system.SerialNumber, HardVersion = system.HardVersion });
            return page;
        }

        /// <summary>YModem receiver on the far end of a TCP link: asks with 'C', checks block numbers and CRC, NAKs the first EOT and answers the second ACK, then 'C'; cancelData: CAN to the first data block.</summary>
        private static async Task<(string Header, List<byte[]> Blocks)> ReceiveAsync(TcpListener listener, bool cancelData)
        {
            using var client = await listener.AcceptTcpClientAsync();
            var s = client.GetStream();
            var blocks = new List<byte[]>();
            string header = null;
            int eots = 0;
            // Until the sender writes its first byte, the receiver sends 'C' every 100 ms, so a
            // 'C' sent before the sender is listening is simply repeated.
            while (!s.DataAvailable)
            {
                s.WriteByte(CRC);
                await Task.Delay(100);
            }
            while (true)
            {
                // Each turn reads one lead byte. EOT ends the file; any other byte is taken as a
                // block start, and STX selects the 1024-byte size.
                int kind = s.ReadByte();
                if (kind == EOT)
                {
                    // The first EOT is NAKed and the second is ACKed, so the sender must repeat
                    // EOT once before the file counts as done. eots counts them.
                    s.WriteByte(++eots == 1 ? NAK : ACK);
                    if (eots == 2)
                    {
                        // as lrzsz rb: the 'C' for the closing block comes after the ACK, once it is ready for it
                        await Task.Delay(200);
                        s.WriteByte(CRC);
                    }
                    continue;
                }
                // After the lead byte come the block number, its complement, the data and a
                // two-byte CRC, hence the 4 extra bytes. For example, an STX frame is 1028 bytes,
                // giving n = 1024.
                var frame = new byte[(kind == STX ? 1024 : 128) + 4];
                await s.ReadExactlyAsync(frame);
                int n = frame.Length - 4;
                // The block number and its one's complement must match; for example, block 1 is
                // followed by 0xFE.
                Assert.Equal(frame[0], (byte)~frame[1]);
                // The CRC covers only the data and arrives high byte first.
                Assert.Equal(Crc16(frame, 2, n), frame[^2] << 8 | frame[^1]);
                // A block 0 that arrives after the header has been seen is the closing empty
                // header. It is ACKed and the receiver stops.
                if (frame[0] == 0 && header != null)
                {
                    s.WriteByte(ACK);
                    return (header, blocks);
                }
                if (frame[0] == 0)
                {
                    // The header block carries the file name and the decimal length separated by
                    // NUL, followed by NUL padding. Trimming the trailing NULs leaves, for
                    // example, "app.bin\01500".
                    header = Encoding.ASCII.GetString(frame, 2, n).TrimEnd('\0');
                    // ACK confirms the header, and 'C' asks for the first data block.
                    s.Write(new[] { ACK, CRC });
                    continue;
                }
                // Data blocks must arrive numbered from 1 upward, with none skipped or repeated.
                Assert.Equal(blocks.Count + 1, frame[0]);
                // Keeps only the data, padding included, without the number, complement or CRC.
                blocks.Add(frame[2..^2]);
                // With cancelData, the first data block is answered with two CAN bytes instead of
                // ACK, and the receiver returns at once.
                s.Write(cancelData ? new[] { CAN, CAN } : new[] { ACK });
                if (cancelData)
                {
                    return (header, blocks);
                }
            }
        }

        /// <summary>
        /// Port 0 lets the OS pick a free port, which is then read back from LocalEndpoint so the
        /// adapter can connect to it on loopback.
        /// </summary>
        private static (TcpListener, ModbusRtuTcpAdapter) Link()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            return (listener, new ModbusRtuTcpAdapter("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port) { ReadTimeout = 500 });
        }

        [Fact]
        public async Task YModemSendsHeaderCrcCheckedBlocksAndEnd()
        {
            // Checks Crc16 first: over "123456789" it must give 0x31C3, the known check value of
            // CRC-16/XMODEM, which the receiver relies on.
            Assert.Equal(0x31C3, Crc16(Encoding.ASCII.GetBytes("123456789"), 0, 9));
            var (listener, link) = Link();
            // 1500 bytes need two 1024-byte blocks, which makes 2048 bytes sent. The first 1500
            // must equal the image and the last 548 must all be PAD.
            var image = Enumerable.Range(0, 1500).Select(i => (byte)(i * 7)).ToArray();
            int progress = 0;
            // Started before SendAsync and awaited after it, so the receiver answers while the
            // sender runs.
            var receiving = ReceiveAsync(listener, false);

            bool sent = await new YModemBoot(link).SendAsync("app.bin", image, p => progress = p);

            var (header, blocks) = await receiving;
            listener.Stop();
            Assert.True(sent);
            // The last value given to the progress callback must be 100 once the whole image is
            // sent.
            Assert.Equal(100, progress);
            Assert.Equal("app.bin\01500", header);
            Assert.Equal(2, blocks.Count);
            Assert.Equal(image, blocks.SelectMany(b => b).Take(1500));
            Assert.All(blocks.SelectMany(b => b).Skip(1500), b => Assert.Equal(PAD, b));
        }

        [Fact]
        public async Task YModemCancelledByTheReceiverFails()
        {
            var (listener, link) = Link();
            var receiving = ReceiveAsync(listener, true);

            // CR200YModemBoot sends a 300-byte image with no progress callback. The receiver
            // cancels after the first data block.
            bool sent = await new CR200YModemBoot(link).SendAsync("cr200.bin", new byte[300], null);

            var (_, blocks) = await receiving;
            listener.Stop();
            Assert.False(sent);
            // SendAsync must report false, and the single block received must be a 128-byte one.
            Assert.Equal(128, Assert.Single(blocks).Length);
        }

        [Fact]
        public async Task Sp400PageHasTheBootAndSettingsTabsAndSettingsAreWrittenAndOutliveAFirmwareUpdate()
        {
            using var instrument = new SimulatedInstrument("SP400");
            var page = await OpenAsync(instrument, new SP4xxPageViewModel(null, new DevicePageParameter()));
            var boot = Assert.IsType<SP400BootViewModel>(page.DevicePageItems[0]);
            var settings = page.DevicePageItems.OfType<SP400SettingViewModel>().Single();
            // Values are written and then cleared, so the final read can only pass if the
            // instrument kept them.
            settings.ModbusAddress = 7; settings.BaudRate = 115200;
            await Run(settings.WriteCommand);
            settings.ModbusAddress = 0; settings.BaudRate = 0;
            // An image of exactly two FirmwareBlockBytes blocks is sent between the write and the
            // read, so the settings must outlive the firmware update.
            var image = Enumerable.Repeat((byte)0xA5, 2 * ModbusRtuMaster.FirmwareBlockBytes).ToArray();
            await boot.SpUpdateFirmwareViewModel.UpdateFirmwareAsync("app.bin", image.Length, image, null, true, 1, 1, true);

            await Run(settings.ReadCommand);

            // The read must restore address 7 and 115200 baud and report "OK!".
            Assert.Equal(((ushort)7, 115200u, "OK!"), (settings.ModbusAddress, settings.BaudRate, settings.Result));
        }

        [Fact]
        public async Task CorrosionPageChartReadsTheProbeReadings()
        {
            using var instrument = new SimulatedInstrument("CR200");
            var page = await OpenAsync(instrument, new PcCorrosionPageViewModel());
            // For a CR200, the page's tabs come in this order: boot, factory, probe chart.
            Assert.IsType<SP400BootViewModel>(page.DevicePageItems[0]);
            Assert.IsType<Cr200FactoryViewModel>(page.DevicePageItems[1]);
            var chart = Assert.IsType<ProbeChartViewModel>(page.DevicePageItems[2]);
            // Each float reading takes two registers, so three readings need six. SetUint32 fills
            // them at offsets 0, 2 and 4 from the raw float bits.
            var registers = new ushort[6];
            var values = new[] { 0.12f, 3.5f, 21.25f };
            for (int i = 0; i < 3; i++)
            {
                ModbusUtility.SetUint32(registers, 2 * i, BitConverter.SingleToUInt32Bits(values[i]));
            }
            await instrument.Device.ModbusRtuMaster.WriteMultipleRegistersAsync(ProbeModbusMaster.CorrosionReadingsStart, registers);
            // The chart model is built before the read. Each reading must then appear as the
            // single point of its own series, with Y equal to that reading.
            chart.CreateChartModel();

            await Run(chart.ReadCommand);

            Assert.Equal(values, chart.Readings);
            Assert.Equal(values, chart.ChartModel.Series.Select(s => ((LineSeries)s).Points.Single().Y).Select(y => (float)y));
        }
    }
}
