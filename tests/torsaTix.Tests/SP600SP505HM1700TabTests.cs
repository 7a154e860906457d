using System;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using Modbus.Utility;
using torsaTix.Core;
using torsaTix.Modbus;
using torsaTix.Model;
using torsaTix.PC.ViewModels;
using Xunit;

namespace torsaTix.Tests
{
    /// <summary>The SP600, SP505 and HM1700 tabs as the app's FactoryTabMap makes them, driven by their commands.</summary>
    public class SP600SP505HM1700TabTests
    {
        private static Task Run(object tab, string command, object parameter = null)
        {
            var cmd = tab.GetType().GetProperty(command).GetValue(tab);
            object run = cmd.GetType().GetMethod("Execute").Invoke(cmd, new[] { parameter });
            return (Task)TaskObservableExtensions.ToTask((dynamic)run);
        }

        private static SP700ModbusRtuMaster Master(ModbusDeviceTabViewModel tab) => Assert.IsType<SP700ModbusRtuMaster>(tab.ModbusRtuMaster);

        [Fact]
        public async Task Sp600ColorimetryMethodsAreReadUpToTheFirstWithoutName()
        {
            using var instrument = new SimulatedInstrument("SP600");
            var tab = await instrument.CreateTabAsync<SP600FactoryViewModel>();
            var master = Master(tab);
            await master.WriteMultipleRegisters(SP700ModbusRtuMaster.SP600ColorBlock + 8, new ushort[] { 120, 0, 0, 0, 1, 3 });
            var method = new SP600ColorMethod { AdChannel = 2, Slope = -0.25f, Name = ModbusUtility.ConvertStringToChar("Fe", 16), Form = ModbusUtility.ConvertStringToChar("Fe2+", 16) };
            Assert.True(await master.SP600SetColorMethod(method, 0));
            Assert.True(await master.SP600SetColorMethod(method, 1));

            await Run(tab, "ReadMethodCommad");

            Assert.Equal(((ushort)120, 2), (tab.ColorcT365, tab.ColorimetryMethodList.Count));
            var item = tab.ColorimetryMethodList[1];
            Assert.Equal((1, "Fe", "Fe2+", "2", -0.25f), (item.ID, item.Name, item.Form, item.AdChannel, item.Slope));
        }

        [Fact]
        public async Task Sp600RpCalibrationWritesTheRangeRpAndItIsReadBack()
        {
            using var instrument = new SimulatedInstrument("SP600");
            var tab = await instrument.CreateTabAsync<SP600FactoryViewModel>();
            var result = new ushort[3];
            ModbusUtility.SetUint32(result, 1, BitConverter.SingleToUInt32Bits(1000f));
            await tab.ModbusRtuMaster.WriteMultipleRegisters(SP700ModbusRtuMaster.ResultBlock, result);
            tab.CondCalRpSolution = 500f;
            tab.CondRs1 = 12.5f;

            await Run(tab, "CondCalRp2Command");
            tab.CondRp2 = 0; tab.CondRs1 = 0;
            await Run(tab, "Cond2ReadCommand");

            Assert.Equal((2000f, 12.5f), (tab.CondRp2, tab.CondRs1));
        }

        [Fact]
        public async Task Sp505ConductivityTdsBitAndParametersInTemperatureRoundTrip()
        {
            using var instrument = new SimulatedInstrument("SP505");
            var tab = await instrument.CreateTabAsync<SP505FactoryViewModel>();
            Assert.True(await Master(tab).SP600SetCondParameter(new SP600ConductivityParameter { CondK = 0.98f, EnableBits = 1 }));

            await Run(tab, "CondReadCommand");
            tab.CondRp = 1.5e5f; tab.CondVolCompFactor = -0.75f;
            await Run(tab, "CondParaInTempWriteCommand");
            tab.CondRp = 0; tab.CondVolCompFactor = 0;
            await Run(tab, "CondParaInTempReadCommand");

            Assert.Equal((0.98f, true), (tab.CondCondK, tab.EnableTdsBit));
            Assert.Equal((1.5e5f, -0.75f), (tab.CondRp, tab.CondVolCompFactor));
        }

        [Fact]
        public async Task Hm1700TurbidityIsWrittenAndReadBack()
        {
            using var instrument = new SimulatedInstrument("HM1700");
            var tab = await instrument.CreateTabAsync<ModbusDeviceTabViewModel>();
            void Set(string name, object value) => tab.GetType().GetProperty(name).SetValue(tab, value);
            object Get(string name) => tab.GetType().GetProperty(name).GetValue(tab);
            Set("TurbCalSolutionHigh", 800f); Set("TurbAutoMaxMid", (ushort)4000); Set("TurbSlopeLow", 1.25f);

            await Run(tab, "TurbWriteCommand");
            Set("TurbCalSolutionHigh", 0f); Set("TurbAutoMaxMid", (ushort)0); Set("TurbSlopeLow", 0f);
            await Run(tab, "TurbReadCommand");

            Assert.Equal((800f, (ushort)4000, 1.25f), (Get("TurbCalSolutionHigh"), Get("TurbAutoMaxMid"), Get("TurbSlopeLow")));
        }
    }
}
