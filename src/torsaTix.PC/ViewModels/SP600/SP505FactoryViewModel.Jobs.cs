using System;
using System.Threading.Tasks;

// The SP505 tab's properties are plain; PropertyChanged.Fody weaves their change notices, in this class only.
[assembly: PropertyChanged.FilterType(@"^torsaTix\.PC\.ViewModels\.SP505FactoryViewModel$")]

namespace torsaTix.PC.ViewModels
{
    /// <summary>Conductivity resistor calibration.</summary>
    partial class SP505FactoryViewModel
    {
        public async Task ConductivityCalResistor()
        {
            float cond = await _sfcMaster.CalResCondParameter();
            if (cond > 0)
                Message += Environment.NewLine + "Conductivity calibrate resistor success!" + Environment.NewLine + "Conductivity: " + cond;
            else
                Message += Environment.NewLine + "Conductivity calibrate resistor failed!";
        }
    }
}
