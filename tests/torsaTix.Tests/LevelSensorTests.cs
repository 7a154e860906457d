using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Modbus.Utility;
using ReactiveUI;
using torsaTix.Modbus;
using torsaTix.Model;
using torsaTix.PC.ViewModels;
using Xunit;

namespace torsaTix.Tests
{
    /// <summary>The level (LS202) and pressure level (LSP100) factory tabs the app's map makes, over LevelModbusBleMaster.</summary>
    public class LevelSensorTests
    {
        private static async Task Run(ReactiveCommand command)
        {
            if (command is ReactiveCommand<Unit, bool> b)
            {
                await b.Execute();
            }
            else
            {
                await ((ReactiveCommand<Unit, Unit>)command).Execute();
            }
        }

        private static ushort[] Floats(params float[] values)
        {
            var r = new ushort[2 * values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                ModbusUtility.SetUint32(r, 2 * i, BitConverter.SingleToUInt32Bits(values[i]));
            }
            return r;
        }

        [Fact]
        public async Task SystemParametersWrittenAreReadBack()
        {
            using var instrument = new SimulatedInstrument("LS202");
            var tab = await instrument.CreateTabAsync<LevelSensorFactoryViewModel>();
            tab.SysSerial = "LS-0007";
            tab.SysPowerOffTime = 600;
            tab.SysScreenOffTime = 60;
            await Run(tab.SysSetSerialCommand);
            await Run(tab.SysSetPowerOffTimeCommand);
            await Run(tab.SysSetScreenOffTimeCommand);
            tab.SysSerial = "";
            tab.SysPowerOffTime = 0;

            await Run(tab.SysReadCommand);

            Assert.Equal("LS-0007", tab.SysSerial);
            Assert.Equal(600, tab.SysPowerOffTime);
        }

        [Fact]
        public async Task SensorParametersWrittenAreReadBackAndTheBleRegisterHoldsOpenAndMode()
        {
            using var instrument = new SimulatedInstrument("LS202");
            var tab = await instrument.CreateTabAsync<LevelSensorFactoryViewModel>();
            tab.SectionalArea = 2.5f;
            tab.ThirdCalibPointLength = 3000;
            tab.VGAGAIN = 12;
            tab.IsBTLEOpen = 1;
            tab.BtleWorkMode = 2;
            await Run(tab.WriteCommand);
            await Run(tab.SetBtleWorkModeCommand);
            tab.SectionalArea = 0;
            tab.ThirdCalibPointLength = 0;

            await Run(tab.ReadCommand);

            Assert.Equal(new object[] { 2.5f, 3000u, (ushort)12, (byte)1, (byte)2 }, new object[] { tab.SectionalArea, tab.ThirdCalibPointLength, tab.VGAGAIN, tab.IsBTLEOpen, tab.BtleWorkMode });
        }

        [Fact]
        public async Task CalibrationRealLengthsAreReadFromTheInstrument()
        {
            using var instrument = new SimulatedInstrument("LS202");
            var tab = await instrument.CreateTabAsync<LevelSensorFactoryViewModel>();
            await instrument.Device.ModbusRtuMaster.WriteMultipleRegistersAsync(LevelModbusBleMaster.LevelRealPointStart, new ushort[] { 1000, 0, 2000, 0, 4464, 1 });

            await Run(tab.ReadCalRealPonitCommand);

            Assert.Equal(new uint[] { 1000, 2000, 70000 }, new[] { tab.FirstCalibPointRealLength, tab.SecondCalibPointRealLength, tab.ThirdCalibPointRealLength });
        }

        [Fact]
        public async Task VolumeListWrittenIsReadBackAndTheEnableFlagIsShown()
        {
            using var instrument = new SimulatedInstrument("LS202");
            var tab = await instrument.CreateTabAsync<LevelSensorFactoryViewModel>();
            tab.VolumeListAddOne(-1);
            tab.VolumeListAddOne(-1);
            tab.VolumeList[1].Height = 2.5f;
            tab.VolumeList[1].Volume = 40f;
            await Run(tab.WriteVolumeListCommand);
            await Run(tab.EnableVolumeListCommand);
            tab.VolumeList.Clear();

            await Run(tab.ReadVolumeListCommand);

            Assert.Equal("Enable", tab.SVolumeEnable);
            Assert.Equal(new[] { 1f, 1f, 2.5f, 40f }, new[] { tab.VolumeList[0].Height, tab.VolumeList[0].Volume, tab.VolumeList[1].Height, tab.VolumeList[1].Volume });
        }

        [Fact]
        public async Task MeasurementAndMainBoardSlopeAreRead()
        {
            using var instrument = new SimulatedInstrument("LS202");
            var tab = await instrument.CreateTabAsync<LevelSensorFactoryViewModel>();
            await instrument.Device.ModbusRtuMaster.WriteMultipleRegistersAsync(LevelModbusBleMaster.MeasureStart, Floats(1.2f, 0.8f, 35f, 5f, 1200f, 12.5f));
            tab.MainBoardSlope1 = 1.75f;
            await Run(tab.WriteMainBoardSlope1Command);
            tab.MainBoardSlope1 = 0;

            await Run(tab.ReadMeasureInfoCommand);
            await Run(tab.ReadMainBoardSlope1Command);

            Assert.Equal(new[] { 1.2f, 0.8f, 35f, 12.5f, 1.75f }, new[] { tab.MeasureDis, tab.MeasureLevel, tab.MeasureVolume, tab.MeasureCurrentmA, tab.MainBoardSlope1 });
        }

        [Fact]
        public async Task Data4096IsReadFromTheSelectedSetToItsEnd()
        {
            using var instrument = new SimulatedInstrument("LS202");
            var tab = await instrument.CreateTabAsync<LevelSensorFactoryViewModel>();
            tab.DataNum = 3;
            tab.DataReadIndex = 2;

            await Run(tab.Data4096ReadOneCommand);

            Assert.Contains("Read measuring data success!", tab.Message);
            Assert.Equal(new ushort[] { 2, 4050, 0 }, await instrument.Device.ModbusRtuMaster.ReadHoldingRegistersAsync(LevelModbusBleMaster.DataAddrStart, 3));
        }

        [Fact]
        public async Task CommParityIsNamed()
        {
            using var instrument = new SimulatedInstrument("LS202");
            var tab = await instrument.CreateTabAsync<LevelSensorFactoryViewModel>();
            await instrument.Device.ModbusRtuMaster.WriteMultipleRegistersAsync(LevelModbusBleMaster.CommStart, new ushort[] { 7, 9600, 8, 1, 2 });

            await Run(tab.ModbusCommReadCommand);

            Assert.Equal((ushort)7, tab.ModbusAddr);
            Assert.Equal("Even", tab.ModbusCommParity);
        }

        [Fact]
        public async Task SilentInstrumentGivesTheFailureMessage()
        {
            var instrument = new SimulatedInstrument("LS202");
            var tab = await instrument.CreateTabAsync<LevelSensorFactoryViewModel>();
            instrument.Dispose();

            await Run(tab.ReadCommand);

            Assert.EndsWith("Read sensor parameters failed!", tab.Message);
        }

        // The pressure level tab holds WPF Visibility fields, so it does not load under the test host: its master paths are tested.
        [Fact]
        public async Task PressParametersWrittenAreReadBack()
        {
            using var instrument = new SimulatedInstrument("LSP100");
            await instrument.IdentifyAsync();
            var master = (LevelModbusBleMaster)instrument.Device.ModbusRtuMaster;

            Assert.True(await master.SetPressParameters(new PressLevelSensorParameters { Height = 3.25f, Density = 1.02f, LogPeriod = 15, PowerOffTime = 900 }));
            Assert.True(await master.PressSetUnitFlag(0x12));
            var read = await master.GetPressParameters();

            Assert.Equal(new object[] { 3.25f, 1.02f, (ushort)15, (ushort)900, (ushort)0x12 }, new object[] { read.Height, read.Density, read.LogPeriod, read.PowerOffTime, read.UnitFlag });
        }

        [Fact]
        public async Task PressLogIsReadFromTheSelectedRecordAndCleared()
        {
            using var instrument = new SimulatedInstrument("LSP100");
            await instrument.IdentifyAsync();
            var log = new CorrosionLevelDatalogMaster(instrument.Device.ModbusRtuMaster, ProductId.LSP100);
            var master = instrument.Device.ModbusRtuMaster;
            await master.WriteMultipleRegistersAsync(CorrosionLevelDatalogMaster.LevelLogInfoStart, new ushort[] { 2, 0, 8 });
            var level = Floats(1.5f);
            await master.WriteMultipleRegistersAsync(CorrosionLevelDatalogMaster.LevelLogDataStart, new ushort[] { 2, 0, 3600, 0, level[0], level[1], 37, 0, 1, 0, 0, 0, 0, 0, 36, 0 });

            var info = await log.ReadLevelLogInfor();
            var records = await log.ReadLevelLogs(2, 2, info.ItemLength, info.Count);

            Assert.Equal(new object[] { 2u, 3600u, 1.5f, (ushort)37, 1u }, new object[] { records[0].Index, records[0].TimeStamp, records[0].Level, records[0].Battery10, records[1].Index });
            Assert.Equal(new ushort[] { 2, 0, 2 }, await master.ReadHoldingRegistersAsync(CorrosionLevelDatalogMaster.LevelLogSelectStart, 3));
            Assert.True(await log.ClearDatalog());
            Assert.Equal(ModbusRtuMaster.DatalogClearCode, (await master.ReadHoldingRegistersAsync(ModbusRtuMaster.DatalogCommand, 1))[0]);
        }

        [Fact]
        public async Task StrappingTableIsTheVolumeList()
        {
            using var instrument = new SimulatedInstrument("LSP100");
            await instrument.IdentifyAsync();
            var master = (LevelModbusBleMaster)instrument.Device.ModbusRtuMaster;
            var table = new StrappingTableSettings { Enabled = true, ItemNum = 1 };
            table.Items.Add(new StrappingTableItem { ID = 1, Height = 0.5f, Volume = 120f });
            table.Items.Add(new StrappingTableItem { ID = 2, Height = 9f, Volume = 9f });

            Assert.True(await master.SetStrappinTableSettings(table));
            var read = await master.GetStrappinTableSettings();

            Assert.True(read.Enabled);
            Assert.Equal(new object[] { 1, 0.5f, 120f }, new object[] { read.Items.Count, read.Items[0].Height, read.Items[0].Volume });
        }
    }
}
