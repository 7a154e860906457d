/*
 * Drives the BTA100, BTAXXX, BTAX00, UC50, MA_BLE_2, ST590 and CR200 factory tabs against a
 * SimulatedInstrument by running their commands, then checks the values they read back. Most tests
 * follow one order: set properties, run the write commands, reset the same properties to null or
 * zero, run the read commands, then assert. The reset is what makes each assertion prove a round
 * trip through the instrument rather than a leftover value. Other tests first write raw registers
 * through the tab's ModbusRtuMaster to check decoding, and the last one disposes the instrument
 * first to check the failure text.
 */
using System;
using System.Threading.Tasks;
using torsaTix.Core;
using torsaTix.Modbus;
using torsaTix.PC.ViewModels;
using torsaTix.PC.ViewModels.Probe;
using Xunit;

namespace torsaTix.Tests
{
    /// <summary>The BTA, MA-BLE-2, UC50 and probe tabs as the app's FactoryTabMap makes them, driven by their commands.</summary>
    public class BtaMaUc50ProbeTabTests
    {
        /// <summary>
        /// Commands are passed by name, so the generic ModbusDeviceTabViewModel tabs, whose
        /// commands are not reached through the static type, use the same helper as the typed tabs.
        /// </summary>
        private static Task Run(object tab, string command, object parameter = null) => SimulatedInstrument.Run(tab, command, parameter);

        /// <summary>
        /// These are reflection getters and setters for ModbusDeviceTabViewModel properties. A
        /// misspelt name gives a null PropertyInfo and so a NullReferenceException at run time, not
        /// a compile error.
        /// </summary>
        private static object Get(object tab, string name) => tab.GetType().GetProperty(name).GetValue(tab);

        private static void Set(object tab, string name, object value) => tab.GetType().GetProperty(name).SetValue(tab, value);

        [Fact]
        public async Task Bta100ParametersAndWorkStatusAreWrittenAndReadBack()
        {
            using var instrument = new SimulatedInstrument("BTA100");
            var tab = await instrument.CreateTabAsync<BTA100FactoryViewModel>();
            tab.BTLEMac = "C0FFEE123456"; tab.BTLEVersion = "1.2"; tab.DeviceMac = "AB12"; tab.DeviceName = "Tank 7"; tab.DAC20mA = 3900; tab.BTLEWorkMode = 1;
            await Run(tab, nameof(tab.WriteParaCommand));
            // The parameter is lower-case "factory" while the assertion expects "Factory", so
            // WorkStatus has to come from the read and not from an echo of the parameter.
            await Run(tab, nameof(tab.SetWorkStatusCommand), "factory");
            // DeviceMac and BTLEVersion are not reset, so only these four values are proven to
            // round-trip.
            tab.BTLEMac = tab.DeviceName = null; tab.DAC20mA = 0; tab.BTLEWorkMode = 0;

            await Run(tab, nameof(tab.ReadParaCommand));
            await Run(tab, nameof(tab.GetWorkStatusCommand));

            Assert.Equal(("C0FFEE123456", "Tank 7", (ushort)3900, (byte)1), (tab.BTLEMac, tab.DeviceName, tab.DAC20mA, tab.BTLEWorkMode));
            Assert.Equal("Factory", tab.WorkStatus);
        }

        [Fact]
        public async Task Bta100ParametersWrittenBeforeAnyReadAreReadBack()
        {
            using var instrument = new SimulatedInstrument("BTA100");
            var tab = await instrument.CreateTabAsync<BTA100FactoryViewModel>();
            tab.DAC4mA = 800;
            await Run(tab, nameof(tab.WriteParaCommand));
            tab.DAC4mA = 0;

            await Run(tab, nameof(tab.ReadParaCommand));

            // DeviceName was never set, so the read is expected to give an empty string, not null.
            Assert.Equal(((ushort)800, ""), (tab.DAC4mA, tab.DeviceName));
        }

        [Fact]
        public async Task Uc50SystemTextIsWrittenAndReadBack()
        {
            using var instrument = new SimulatedInstrument("UC50");
            var tab = await instrument.CreateTabAsync<UC50FactoryViewModel>();
            tab.SysSerial = "UC-0042"; tab.SysDeviceName = "Dosing pump"; tab.SysHardVersion = "H2.1";
            await Run(tab, nameof(tab.SysSetSerialCommand));
            await Run(tab, nameof(tab.SysSetDeviceNameCommand));
            await Run(tab, nameof(tab.SysSetHardVersionCommand));
            tab.SysSerial = tab.SysDeviceName = tab.SysHardVersion = null;

            await Run(tab, nameof(tab.SysReadCommand));

            Assert.Equal(("UC-0042", "Dosing pump", "H2.1"), (tab.SysSerial, tab.SysDeviceName, tab.SysHardVersion));
        }

        [Fact]
        public async Task BtaxxxBoundDevicesAndOnlineDeviceAreDecoded()
        {
            using var instrument = new SimulatedInstrument("BTA400");
            var tab = await instrument.CreateTabAsync<BTAXXXFactoryViewModel>();
            tab.BoundName3 = "CR left"; tab.BoundCRFlag3 = 1; tab.BoundCRLocalizdMax2 = 250; tab.BoundMac2 = "AA:BB:CC:DD:EE:FF";
            // The string parameter selects the bound-device slot: 3 for the name and 2 for the
            // MAC, matching the BoundName3 and BoundMac2 values set above.
            await Run(tab, nameof(tab.SetBoundNameCommand), "3");
            await Run(tab, nameof(tab.SetBoundMACCommand), "2");
            await Run(tab, nameof(tab.SetBoundCRLocalizdMaxCommand));
            // This is one online-device record of 38 registers, written as the second record
            // (OnlineStart plus one stride) to match DeviceIndex 1 below. The 32-bit type code
            // goes low word first: 51006 & 0xFFFF is 51006 and 51006 >> 16 is 0. Registers 35 and
            // 36 also hold the float low word first, so 0x0000 then 0x4190 make 0x41900000, which
            // is 18.0f.
            var online = new ushort[38];
            online[0] = 51006 & 0xFFFF; online[1] = 51006 >> 16; online[4] = 1; online[35] = 0x0000; online[36] = 0x4190; // CR-200, 18.0 mA
            await tab.ModbusRtuMaster.WriteMultipleRegisters(BTAXXXModbusRtuMaster.OnlineStart + BTAXXXModbusRtuMaster.OnlineStride, online);
            tab.DeviceIndex = 1;

            await Run(tab, nameof(tab.ReadParaCommand));
            await Run(tab, nameof(tab.ReadOnlineDeviceNumCommand));

            // BoundCRFlag1 was never written, so the expected 0 shows that unset slots read as
            // zero.
            Assert.Equal(("CR left", (ushort)0, (ushort)1, (ushort)250, "AA:BB:CC:DD:EE:FF"), (tab.BoundName3, tab.BoundCRFlag1, tab.BoundCRFlag3, tab.BoundCRLocalizdMax2, tab.BoundMac2));
            Assert.Equal(("CR-200", "ON LINE", 18.0f), (tab.DeviceType, tab.DeviceStatus, tab.CRCurrent));
        }

        [Fact]
        public async Task BtaX00ListsEveryOnlineDeviceAndShowsTheChosenOne()
        {
            using var instrument = new SimulatedInstrument("BTAX00");
            var tab = await instrument.CreateTabAsync<BTAX00FactoryViewModel>();
            await tab.ModbusRtuMaster.WriteMultipleRegisters(BTAX00ModbusRtuMaster.OnlineNumRegister, new ushort[] { 16 });
            // Only the sixteenth record (index 15) is filled. Its type code 51006 with high word 0
            // is expected to show as "CR200", without the hyphen the BTAXXX tab gives.
            await tab.ModbusRtuMaster.WriteMultipleRegisters(BTAX00ModbusRtuMaster.OnlineStart + 15 * BTAX00ModbusRtuMaster.OnlineStride, new ushort[] { 51006, 0 });

            await Run(tab, nameof(tab.ReadOnlineDeiveCommand));
            tab.DeviceIndex = 15;
            // DeviceSelectionChanged is called here after DeviceIndex is set, and the DeviceType
            // assertion depends on that call.
            tab.DeviceSelectionChanged();

            // One list entry is expected per online device, labelled from 1, so index 15 reads
            // "16".
            Assert.Equal((16, "16"), (tab.DeviceIndexList.Count, tab.DeviceIndexList[15]));
            Assert.Equal("CR200", tab.DeviceType);
        }

        [Fact]
        public async Task MaBle2ParityIsWrittenByNameAndSensorIsReadAtItsAddress()
        {
            using var instrument = new SimulatedInstrument("MA_BLE_2");
            var tab = await instrument.CreateTabAsync<ModbusDeviceTabViewModel>();
            // This test reads before writing and the next one writes without reading; both orders
            // are expected to round-trip.
            await Run(tab, "ReadParaCommand");
            Set(tab, "Usart1BaudRate", 19200u); Set(tab, "sUsart1Parity", "Even");
            await Run(tab, "WriteParaCommand");
            Set(tab, "sUsart1Parity", null);
            // A second ModbusRtuMaster over the same stream resource writes the sensor part number
            // as 54002 (low word) and 0 (high word), apart from the tab's own master.
            await new ModbusRtuMaster(10, instrument.Device.StreamResource).WriteMultipleRegistersAsync(41005, new ushort[] { 54002, 0 });

            await Run(tab, "ReadParaCommand");
            await Run(tab, "ReadPNCommand");

            // Parity is written by name ("Even"). It is expected back both as code 2 in
            // Usart1Parity and as the name in sUsart1Parity, which was reset to null.
            Assert.Equal((19200u, (ushort)2, "Even"), (Get(tab, "Usart1BaudRate"), Get(tab, "Usart1Parity"), Get(tab, "sUsart1Parity")));
            Assert.Equal(54002u, Get(tab, "SensorPN"));
        }

        [Fact]
        public async Task MaBle2PortsWrittenBeforeAnyReadAreReadBack()
        {
            using var instrument = new SimulatedInstrument("MA_BLE_2");
            var tab = await instrument.CreateTabAsync<ModbusDeviceTabViewModel>();
            Set(tab, "Usart3BaudRate", 9600u); Set(tab, "Usart3Databits", (ushort)8); Set(tab, "sUsart3Parity", "Odd");
            await Run(tab, "WriteParaCommand");
            Set(tab, "Usart3BaudRate", 0u);

            await Run(tab, "ReadParaCommand");

            Assert.Equal((9600u, (ushort)8, "Odd"), (Get(tab, "Usart3BaudRate"), Get(tab, "Usart3Databits"), Get(tab, "sUsart3Parity")));
        }

        [Fact]
        public async Task St590SlopeAndCalibrationResult()
        {
            using var instrument = new SimulatedInstrument("ST590");
            var tab = await instrument.CreateTabAsync<ModbusDeviceTabViewModel>();
            Set(tab, "ST590Slope", 1.25f); Set(tab, "ST590t2", -3.5f);
            await Run(tab, "ST590SetSlopeParaCommand");
            Set(tab, "ST590Slope", 0f); Set(tab, "ST590t2", 0f);
            // The calibration result register is preset to CalSuccess, so the calibrate command
            // finds a successful outcome.
            await tab.ModbusRtuMaster.WriteMultipleRegisters(ProbeModbusMaster.CalResultRegister, new ushort[] { ProbeModbusMaster.CalSuccess });

            await Run(tab, "ST590CalibrateDICommand");

            // No read command runs after the reset, so the calibrate command is expected to bring
            // the slope and t2 back as well.
            Assert.Equal((1.25f, -3.5f), (Get(tab, "ST590Slope"), Get(tab, "ST590t2")));
            // Matching with a newline on each side requires "success" to stand as a line of its
            // own in the message.
            Assert.Contains(Environment.NewLine + "success" + Environment.NewLine, (string)Get(tab, "Message"));
        }

        [Fact]
        public async Task Cr200SerialIsWrittenAndReadBack()
        {
            using var instrument = new SimulatedInstrument("CR200");
            var tab = await instrument.CreateTabAsync<Cr200FactoryViewModel>();
            tab.SerialNumber = "CR2-7781";
            await tab.SetSerialNum();
            tab.SerialNumber = null;

            // StartTab is the only read here. It is expected both to restore the serial number and
            // to set IsCorrosion.
            await tab.StartTab();

            Assert.True(tab.IsCorrosion);
            Assert.Equal("CR2-7781", tab.SerialNumber);
        }

        [Fact]
        public async Task NoAnswerGivesTheFailureValues()
        {
            // There is no using here because the instrument is disposed before the commands run,
            // so it never answers. Both commands are expected to finish without throwing and
            // report failure through WorkStatus and Message.
            var instrument = new SimulatedInstrument("BTA100");
            var tab = await instrument.CreateTabAsync<BTA100FactoryViewModel>();
            instrument.Dispose();

            await Run(tab, nameof(tab.GetWorkStatusCommand));
            await Run(tab, nameof(tab.SysReadCommand));

            Assert.Equal("failed", tab.WorkStatus);
            Assert.EndsWith("Read system parameter failed!", tab.Message);
        }
    }
}
