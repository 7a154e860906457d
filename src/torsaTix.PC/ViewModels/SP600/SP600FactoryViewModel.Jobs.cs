using System;
using System.Threading.Tasks;

namespace torsaTix.PC.ViewModels
{
    /// <summary>Conductivity resistor calibration and the Rp calibration of one conductivity range.</summary>
    partial class SP600FactoryViewModel
    {
        public async Task ConductivityCalResistor()
        {
            float cond = await _sfcMaster.CalResCondParameter();
            if (cond > 0)
                Message += Environment.NewLine + "Conductivity calibrate resistor success!" + Environment.NewLine + "Conductivity: " + cond;
            else
                Message += Environment.NewLine + "Conductivity calibrate resistor failed!";
        }

        /// <summary>Rp of range index from the measured conductivity of the solution CondCalRpSolution (uS), written back into parameters2 as read.</summary>
        public async Task<bool> CondCalRp(int index)
        {
            if (!await MeasureConductivity() || !await GetCondParameters2())
                return false;
            float vSol = 1000000.0f / CondMeasureValue, rSol = 1000000.0f / CondCalRpSolution;
            float rIn = vSol * rSol / (rSol - vSol);
            switch (index)
            {
                case 0: CondRp0 = rIn; break;
                case 1: CondRp1 = rIn; break;
                case 2: CondRp2 = rIn; break;
                default: CondRp3 = rIn; break;
            }
            if (!await SetCondParameters2())
                return false;
            await MeasureConductivity();
            return true;
        }
    }
}
