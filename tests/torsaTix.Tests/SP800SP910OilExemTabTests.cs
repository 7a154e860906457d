using System;
using System.Collections;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using torsaTix.Core;
using torsaTix.Modbus;
using torsaTix.Model;
using Xunit;

namespace torsaTix.Tests
{
    /// <summary>The SP800, SP910OIL and DR1300-FL (SP910EXEM) tabs as the app's FactoryTabMap makes them, driven by their commands.</summary>
    public class SP800SP910OilExemTabTests
    {
        private static Task Run(object tab, string command, object parameter = null)
        {
            var cmd = tab.GetType().GetProperty(command).GetValue(tab);
            return (Task)TaskObservableExtensions.ToTask((dynamic)cmd.GetType().GetMethod("Execute").Invoke(cmd, new[] { parameter }));
        }

        private static object Get(object tab, string name) => tab.GetType().GetProperty(name).GetValue(tab);

        private static void Set(object tab, string name, object value) => tab.GetType().GetProperty(name).SetValue(tab, value);

        [Fact]
        public async Task SP800EpaTurbidityIsWrittenAndReadBack()
        {
            using var instrument = new SimulatedInstrument("SP800");
            var tab = await instrument.CreateTabAsync<ModbusDeviceTabViewModel>();
            await Run(tab, "EPATurbReadCommand");
            Set(tab, "EPATurbSlopeLow", 1.25f); Set(tab, "EPATurbLedCurHigh", (ushort)900);
            await Run(tab, "EPATurbWriteCommand");
            Set(tab, "EPATurbSlopeLow", 0f); Set(tab, "EPATurbLedCurHigh", (ushort)0);

            await Run(tab, "EPATurbReadCommand");

            Assert.Equal((1.25f, (ushort)900), ((float)Get(tab, "EPATurbSlopeLow"), (ushort)Get(tab, "EPATurbLedCurHigh")));
        }

        [Fact]
        public async Task SP800ModuleSwitchesAreReadBack()
        {
            using var instrument = new SimulatedInstrument("SP1900");
            var tab = await instrument.CreateTabAsync<ModbusDeviceTabViewModel>();
            await Run(tab, "SysEnableTurbCommand");
            await Run(tab, "SysDisableColorCommand");

            Assert.Equal(("Turbidity Enabled", "colorimetric Disabled"), (Get(tab, "TurbModeStatus"), Get(tab, "ColorModeStatus")));
        }

        [Fact]
        public async Task SP800TwoLedMethodsAreReadFromTheirOwnTable()
        {
            using var instrument = new SimulatedInstrument("SP800");
            var tab = await instrument.CreateTabAsync<ModbusDeviceTabViewModel>();
            var master = Assert.IsType<SP800ModbusRtuMaster>(tab.ModbusRtuMaster);
            Assert.True(await master.WritSingleRegister(SP800ModbusRtuMaster.Color2NumRegister, 1));
            Assert.True(await master.Color2SetOneDefaultMethod(0, new SP910Method_2LED { Id = 77, Name = "NH3-N".ToCharArray() }, 0));

            await Run(tab, "ReadDColorMethodCommad");

            dynamic method = Assert.Single((IEnumerable)Get(tab, "ColorDoubleMethodList"));
            Assert.Equal(((ushort)77, "NH3-N"), ((ushort)method.Id, (string)method.Name));
        }

        [Fact]
        public async Task SP800NoAnswerReportsTheMethodCountFailure()
        {
            var instrument = new SimulatedInstrument("SP800");
            var tab = await instrument.CreateTabAsync<ModbusDeviceTabViewModel>();
            instrument.Dispose();

            await Run(tab, "ReadDColorMethodCommad");

            Assert.EndsWith("Read color2 method number failed!", (string)Get(tab, "Message"));
        }

        [Fact]
        public async Task SP910Oil24mmCurveIsWrittenAndReadBack()
        {
            using var instrument = new SimulatedInstrument("SP910OIL");
            var tab = await instrument.CreateTabAsync<ModbusDeviceTabViewModel>();
            Set(tab, "Curve24mmCurIndex", 4); Set(tab, "Curve24mmName", "USER-2"); Set(tab, "Curve24mmRaw12", (ushort)4321);
            Set(tab, "Curve24mmLEDS470PDNum", (byte)3); Set(tab, "Curve24mmLEDS470Current", (ushort)650);
            await Run(tab, "Curve24mmWriteOneCommand");
            Set(tab, "Curve24mmName", ""); Set(tab, "Curve24mmRaw12", (ushort)0); Set(tab, "Curve24mmLEDS470PDNum", (byte)0); Set(tab, "Curve24mmLEDS470Current", (ushort)0);

            await Run(tab, "Curve24mmReadOneCommand");

            Assert.Equal(("USER-2", (ushort)4321, (byte)3, (ushort)650),
                (Get(tab, "Curve24mmName"), Get(tab, "Curve24mmRaw12"), Get(tab, "Curve24mmLEDS470PDNum"), Get(tab, "Curve24mmLEDS470Current")));
        }

        [Fact]
        public async Task SP910Oil16mmSharedParametersAreWrittenAndReadBack()
        {
            using var instrument = new SimulatedInstrument("SP910OIL");
            var tab = await instrument.CreateTabAsync<ModbusDeviceTabViewModel>();
            Set(tab, "Curve16mmPubMaxS470", 2.5f); Set(tab, "Curve16mmPubMaxAbsb365", -0.75f);
            await Run(tab, "Curve16mmWritePubCommand");
            Set(tab, "Curve16mmPubMaxS470", 0f); Set(tab, "Curve16mmPubMaxAbsb365", 0f);

            await Run(tab, "Curve16mmReadPubCommand");

            Assert.Equal((2.5f, -0.75f), ((float)Get(tab, "Curve16mmPubMaxS470"), (float)Get(tab, "Curve16mmPubMaxAbsb365")));
        }

        [Fact]
        public async Task SP910OilMeasureSelectsTheCurveAndShowsTheFloatValue()
        {
            using var instrument = new SimulatedInstrument("SP910OIL");
            var tab = await instrument.CreateTabAsync<ModbusDeviceTabViewModel>();
            var master = Assert.IsType<SP910OILModbusRtuMaster>(tab.ModbusRtuMaster);
            Assert.True(await master.WriteMultipleRegisters(SP910ModbusRtuMaster.ResultStart, new ushort[] { 0, 11, 22, 33, 44, 0, 0x4148 }));
            Set(tab, "Curve16mmCurIndex", 2);

            await Run(tab, "Curve16mmMeasureCommand");

            Assert.Equal(2, await master.ReadSingleRegister(SP910ModbusRtuMaster.SelectRegister));
            Assert.EndsWith("11\t22\t33\t44" + Environment.NewLine + "Value: 12.5", (string)Get(tab, "Message"));
        }

        [Fact]
        public async Task DR1300CurveIsWrittenAndReadBack()
        {
            using var instrument = new SimulatedInstrument("DR1300_FL");
            var tab = await instrument.CreateTabAsync<ModbusDeviceTabViewModel>();
            Assert.True(await tab.ModbusRtuMaster.WriteMultipleRegisters(SP910OILModbusRtuMaster.ExemCurveNumRegister, new ushort[] { 2 }));
            await Run(tab, "CurveReadCommand");
            Set(tab, "CurveCurIndex", 1); Set(tab, "CurveName", "Cl2"); Set(tab, "CurveDR1300CalSo2", 1.5f); Set(tab, "CurveDR1300Max", (ushort)60000);
            await Run(tab, "CurveWriteOneCommand");
            Set(tab, "CurveName", ""); Set(tab, "CurveDR1300CalSo2", 0f); Set(tab, "CurveDR1300Max", (ushort)0);

            await Run(tab, "CurveReadCommand");

            Assert.Equal(("Cl2", 1.5f, (ushort)60000), (Get(tab, "CurveName"), (float)Get(tab, "CurveDR1300CalSo2"), Get(tab, "CurveDR1300Max")));
        }

        [Fact]
        public async Task DR1300CurveIndexChangeShowsThatCurve()
        {
            using var instrument = new SimulatedInstrument("DR1300_FL");
            var tab = await instrument.CreateTabAsync<ModbusDeviceTabViewModel>();
            var master = Assert.IsType<SP910OILModbusRtuMaster>(tab.ModbusRtuMaster);
            Assert.True(await master.WriteMultipleRegisters(SP910OILModbusRtuMaster.ExemCurveNumRegister, new ushort[] { 2 }));
            Assert.True(await master.SP910DR1300_SetOneCurve(1, new SP910DR1300_Curve { Name = "Cl2".ToCharArray(), Max = 600 }));
            await Run(tab, "CurveReadCommand");

            Set(tab, "CurveCurIndex", 1);
            tab.GetType().GetMethod("OnCurveSelectionChanged").Invoke(tab, null);

            Assert.Equal(("Cl2", (ushort)600), (Get(tab, "CurveName"), Get(tab, "CurveDR1300Max")));
        }

        [Fact]
        public async Task SP800BrareliaFlagIsShownAsWritten()
        {
            using var instrument = new SimulatedInstrument("SP800");
            var tab = await instrument.CreateTabAsync<ModbusDeviceTabViewModel>();
            await Run(tab, "SysSetBrareliaFlagCommand", "true");

            await Run(tab, "SysReadCommand");

            Assert.Equal(((SP800ModbusRtuMaster)tab.ModbusRtuMaster).SysBrareliaFlag, tab.GetType().GetField("SysIsBrarelia").GetValue(tab));
        }

        [Fact]
        public async Task DR1300GarlaviaPNIsSetByChoiceAndAnUnknownChoiceWritesNothing()
        {
            using var instrument = new SimulatedInstrument("DR1300_FL");
            var tab = await instrument.CreateTabAsync<ModbusDeviceTabViewModel>();
            await Run(tab, "SetGarlaviaPNCommand", "2");
            await Run(tab, "SetGarlaviaPNCommand", "4");
            Assert.EndsWith("Set PN of Garlavia failed!", (string)Get(tab, "Message"));
            Set(tab, "GarlaviaPN", "");

            await Run(tab, "GetGarlaviaPNCommand");

            Assert.Equal("LPV449.98.01002", Get(tab, "GarlaviaPN"));
        }
    }
}
