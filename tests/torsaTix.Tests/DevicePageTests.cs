/*
 * Opens device page view models against a SimulatedInstrument and checks which tabs each product
 * gets. Other tests read pH/ORP values, push a firmware image through SpUpdateFirmwareViewModel
 * and check SpBinFile's format errors. Pages open in two steps: IdentifyAsync gives the product id
 * and serial number, then ExplicitPrepareAsync builds the tabs from them using the IFactoryTabMap
 * the constructor registers. Image builds firmware images with the header laid out as SpBinFile
 * checks it.
 */
using System;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using Modbus.Utility;
using MvvmCross;
using torsaTix.Core;
using torsaTix.Core.DevicePageFactory;
using torsaTix.Core.ViewModels;
using torsaTix.Core.ViewModels.SP7X9X4X;
using torsaTix.Core.ViewModels.SP910;
using torsaTix.Modbus;
using torsaTix.Model;
using torsaTix.PC;
using torsaTix.PC.ViewModels;
using Xunit;

namespace torsaTix.Tests
{
    /// <summary>Device pages opened for the instrument stand-in, the firmware update of the system tab and the image check.</summary>
    public class DevicePageTests
    {
        public DevicePageTests()
        {
            // xUnit makes a new instance for each test, so the map is registered in the shared Mvx
            // container before every test; the page tests depend on it.
            Mvx.IoCProvider.RegisterSingleton<IFactoryTabMap>(new FactoryTabMap());
        }

        private static async Task<T> OpenAsync<T>(SimulatedInstrument instrument, T page) where T : DevicePageViewModel
        {
            var system = await instrument.IdentifyAsync();
            await page.ExplicitPrepareAsync(instrument.Device, new DevicePageParameter { ProductId = system.ProductId, SerialNum = system.SerialNumber });
            return page;
        }

        /// <summary>An SP image: the header SpBinFile checks, then the bytes.</summary>
        private static byte[] Image(ProductId id, byte[] body, ushort? crc = null)
        {
            // The header holds "SPFW" at byte 0, the product id as a ushort at 4, the version text
            // at 8, the body length as an int at 24 and the body's CRC16 as a ushort at 28, with
            // the body at HeaderLength. BitConverter writes in the machine's byte order. Passing
            // crc replaces the computed value, so a mismatch can be forced.
            var image = new byte[SpBinFile.HeaderLength + body.Length];
            Encoding.ASCII.GetBytes("SPFW").CopyTo(image, 0);
            BitConverter.GetBytes((ushort)id).CopyTo(image, 4);
            Encoding.ASCII.GetBytes("v1.6").CopyTo(image, 8);
            BitConverter.GetBytes(body.Length).CopyTo(image, 24);
            BitConverter.GetBytes(crc ?? ModbusRtuMaster.Crc16(body, body.Length)).CopyTo(image, 28);
            body.CopyTo(image, SpBinFile.HeaderLength);
            return image;
        }

        [Fact]
        public async Task Sp710PageHasTheSeededIdentityTheSystemTabAndTheFactoryTabOfTheMap()
        {
            using var instrument = new SimulatedInstrument("SP710");
            var page = await OpenAsync(instrument, new PC.ViewModels.SP700ViewModel());

            Assert.Equal(ProductId.SP710, page.SystemParam.ProductId);
            Assert.Equal("SN0042", page.SystemParam.SerialNumber);
            Assert.Equal("v1.5", page.SystemParam.FwVersion);
            // The page has two tabs: the boot/system tab first, then the factory tab the map gives
            // for SP710.
            Assert.Equal(2, page.DevicePageItems.Count);
            Assert.IsType<SpXXXBootViewModel>(page.DevicePageItems[0]);
            Assert.Equal("SP710FactoryViewModel", page.DevicePageItems[1].GetType().Name);
        }

        [Fact]
        public async Task Dr1300FlPageOpensTheSp910ExemTabAndTheUserMethods()
        {
            using var instrument = new SimulatedInstrument("DR1300_FL");
            var page = await OpenAsync(instrument, new PC.ViewModels.SP910ViewModel());

            Assert.IsType<SpXXXBootViewModel>(page.DevicePageItems[0]);
            Assert.Equal(3, page.DevicePageItems.Count);
            Assert.IsType<SP910EXEMFactoryViewModel>(page.DevicePageItems[1]);
            // The third tab must be the same object as page.UserMethod.
            Assert.Same(page.UserMethod, page.DevicePageItems[2]);
        }

        [Fact]
        public async Task ProductWithoutFactoryTabGetsTheNoticeTab()
        {
            using var instrument = new SimulatedInstrument("MA_485DB");
            var page = await OpenAsync(instrument, new Ma485dbPageViewModel());

            Assert.IsType<SystemXFViewModel>(page.DevicePageItems[0]);
            Assert.IsType<SPxxxNoticeViewModel>(page.DevicePageItems[1]);
        }

        [Fact]
        public async Task PhOrpReadingTabShowsTheModuleValues()
        {
            using var instrument = new SimulatedInstrument("PH_ORP");
            await instrument.IdentifyAsync();
            // The reading tab is built directly on the device's master cast to
            // pH_ORP_ModbusBleMaster, not through a page; its second constructor argument is null.
            var reading = new pH_ORP_ReadingViewModel(instrument.Device.ModbusRtuMaster as pH_ORP_ModbusBleMaster, null);
            // Each float takes two registers, so the three values fill six registers starting at
            // ReadingStart.
            var values = new float[] { 7.25f, 212.5f, 23.5f };
            var registers = new ushort[6];
            for (int i = 0; i < 3; i++)
            {
                ModbusUtility.SetUint32(registers, 2 * i, BitConverter.SingleToUInt32Bits(values[i]));
            }
            await instrument.Device.ModbusRtuMaster.WriteMultipleRegistersAsync(pH_ORP_ModbusBleMaster.ReadingStart, registers);

            await ((ReactiveUI.ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit>)reading.ReadCommand).Execute();

            Assert.Equal(new[] { 7.25f, 212.5f, 23.5f }, new[] { reading.pH, reading.Orp, reading.Temperature });
            Assert.Equal("OK!", reading.Result);
        }

        [Fact]
        public async Task UpdateFirmwareLeavesTheImageInTheInstrumentAndReportsAllOfIt()
        {
            using var instrument = new SimulatedInstrument("SP710");
            await instrument.IdentifyAsync();
            var bin = new SpBinFile(Image(ProductId.SP710, new byte[] { 1, 2, 3, 4, 5 }), ProductId.SP710);
            Assert.Equal(0, bin.FormatError);
            int progress = 0;

            // The arguments are the image length and bytes, a progress callback that keeps the
            // last value reported, and three further arguments. The last argument, IsApp, comes
            // from the parsed file.
            int result = await new SpUpdateFirmwareViewModel(instrument.Device.ModbusRtuMaster)
                .UpdateFirmwareAsync("app.bin", bin.Bytes.Length, bin.Bytes, p => progress = p, true, 1, 1, bin.IsApp);

            Assert.Equal(0, result);
            // Result 0 and a last progress value of 100 together mean the whole image was reported
            // as sent.
            Assert.Equal(100, progress);
            // The block register starts with two registers, where block[1] is the byte count, then
            // the data two bytes per register, high byte first, so bytes 1 and 2 become 0x0102.
            // Reading 19 data registers (38 bytes) assumes the image went in one block, so the
            // block left in the instrument equals the full image.
            var block = await instrument.Device.ModbusRtuMaster.ReadHoldingRegistersAsync(ModbusRtuMaster.FirmwareBlockRegister, 2 + 19);
            var sent = new byte[block[1]];
            for (int i = 0; i < sent.Length; i++)
            {
                sent[i] = (byte)(block[2 + i / 2] >> (i % 2 == 0 ? 8 : 0));
            }
            Assert.Equal(bin.Bytes, sent);
        }

        [Fact]
        public async Task InstrumentVerdictDecidesTheUpdate()
        {
            using var instrument = new SimulatedInstrument("SP710");
            await instrument.IdentifyAsync();
            var master = instrument.Device.ModbusRtuMaster;
            // Presetting the status register to 2 makes the instrument's verdict 2, which
            // UpdateFirmwareAsync is expected to return instead of 0. The progress callback is
            // null here.
            await master.WriteSingleRegisterAsync(ModbusRtuMaster.FirmwareStatusRegister, 2);

            Assert.Equal(2, await new SpUpdateFirmwareViewModel(master).UpdateFirmwareAsync("app.bin", 3, new byte[] { 1, 2, 3 }, null, true, 1, 1, true));
        }

        [Fact]
        public void MalformedImageIsRefused()
        {
            // Error 1 is three bytes, too short for a header. Error 2 is an image built for SP910
            // opened as SP710. Error 3 is a stored CRC of 0x1234 that does not match the body.
            Assert.Equal(1, new SpBinFile(new byte[] { 1, 2, 3 }, ProductId.SP710).FormatError);
            Assert.Equal(2, new SpBinFile(Image(ProductId.SP910, new byte[] { 1 }), ProductId.SP710).FormatError);
            Assert.Equal(3, new SpBinFile(Image(ProductId.SP710, new byte[] { 1 }, 0x1234), ProductId.SP710).FormatError);
        }
    }
}
