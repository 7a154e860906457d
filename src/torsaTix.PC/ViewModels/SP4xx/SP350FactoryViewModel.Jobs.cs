using System;
using System.Threading.Tasks;
using System.Windows;

namespace torsaTix.PC.ViewModels
{
    /// <summary>PTSA shield check, data test read and the writing of calculated PTSA slope and T1.</summary>
    public partial class SP350FactoryViewModel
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

        /// <summary>Shows the PTSA data test the instrument ran: per row the dark readings and the value (ppb).</summary>
        public async Task PtsaReadTestData()
        {
            ushort[] data = await _sfcMaster.PtsaReadTestData();
            if (data == null)
            {
                Message += Environment.NewLine + "Read ptsa data test failed!";
                return;
            }
            Message += Environment.NewLine + "Read ptsa data test success!" + Environment.NewLine + "t1 = " + PtsaT1 + Environment.NewLine + "t2 = " + PtsaT2 + Environment.NewLine + "f = " + PtsaSlope;
            Message += Environment.NewLine + "t365d\ts365d\tt420d\ts420d\tvalue";
            for (int i = 0; i + 4 < data.Length; i += 5)
                Message += Environment.NewLine + data[i] + "\t" + data[i + 1] + "\t" + data[i + 2] + "\t" + data[i + 3] + "\t" + data[i + 4] / 10f + "ppb";
        }
    }
}
