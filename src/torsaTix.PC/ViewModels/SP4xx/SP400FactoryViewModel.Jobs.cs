using System;
using System.Threading.Tasks;
using System.Windows;
using Modbus.Utility;

namespace torsaTix.PC.ViewModels
{
    /// <summary>PTSA shield check, conductivity resistor calibration and the writing of calculated PTSA slope and T1.</summary>
    public partial class SP400FactoryViewModel
    {
        public async Task PtsaShieldCheck()
        {
            ushort[] data = await _sfcMaster.PtsaShieldCheck();
            Message += Environment.NewLine + (data == null ? "PTSA shield check failed! Time out!" : data[0] == 0 ? "PTSA shield check passed!" : "PTSA shield check failed! Code: " + data[0]);
            if (data != null)
                Message += Environment.NewLine + "Dark t365/s365/t420/s420: " + string.Join("\t", data[1..5]);
        }

        /// <summary>Writes the slope calculated by the PTSA calibration.</summary>
        public async Task<bool> PtsaCalWriteSlope()
        {
            if (!DiMeasured())
                return false;
            PtsaSlope = PtsaCalSlope;
            return await WritePtsa("slope");
        }

        /// <summary>Writes the T1 calculated from the NO8 solution.</summary>
        public async Task<bool> PtsaCalWriteT1()
        {
            if (!DiMeasured())
                return false;
            PtsaT1 = PtsaCalT1;
            return await WritePtsa("t1");
        }

        /// <summary>As the calculations: nothing is written before the PTSA DI has been measured.</summary>
        private bool DiMeasured()
        {
            if (Array.IndexOf(PtsaCalDIAD, (ushort)0) < 0)
                return true;
            Message += Environment.NewLine + "Error! Please measure ptsa DI!";
            return false;
        }

        private async Task<bool> WritePtsa(string what)
        {
            bool rc = IsOldVer == Visibility.Visible ? await SetParameters() : await SetPtsaParametersNew();
            Message += Environment.NewLine + "Write PTSA " + what + (rc ? " success!" : " failed!");
            return rc;
        }

        /// <summary>Calibrates with the resistor chosen by ConductivityResistorIndex (parameters before hardware 1.5).</summary>
        public async Task ConductivityCalResistor()
        {
            if (await CalResistor((ushort)ConductivityResistorIndex))
                await GetParameters();
        }

        public async Task ConductivityCalResistorNew()
        {
            if (await CalResistor(CondRList))
                await GetCondParametersNew();
        }

        private async Task<bool> CalResistor(ushort index)
        {
            ushort[] data = await _sfcMaster.CondCalResistor(index);
            bool rc = data != null && data[0] == 0;
            Message += Environment.NewLine + (rc ? "Calibrate resistor success! R = " + ModbusUtility.GetSingle(data[2], data[1]) : "Calibrate resistor failed!");
            return rc;
        }
    }
}
