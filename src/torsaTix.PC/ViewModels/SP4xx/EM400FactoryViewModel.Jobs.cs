/*
 * Two factory jobs over the shield master. The shield check reports its status code and four dark
 * readings. The S365 compensation job handles one PGA gain: it reads the part 2 parameters and the
 * AD, then computes the S365 reading the solution should give from the slope, T1 and T2. It
 * adjusts that gain's compensation entry, writes it back, and re-reads the parameters and a value.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace torsaTix.PC.ViewModels
{
    /// <summary>PTSA shield check and the PTSA part 2 compensation of one gain.</summary>
    public partial class EM400FactoryViewModel
    {
        public async Task PtsaShieldCheck()
        {
            ushort[] data = await _sfcMaster.PtsaShieldCheck();
            // A status of 0 means the check passed. The range data[1..5] is elements 1 to 4.
            Message += Environment.NewLine + (data == null ? "PTSA shield check failed! Time out!" : data[0] == 0 ? "PTSA shield check passed!" : "PTSA shield check failed! Code: " + data[0]);
            if (data != null)
                Message += Environment.NewLine + "Dark t365/s365/t420/s420: " + string.Join("\t", data[1..5]);
        }

        /// <summary>
        /// Sets the S365 compensation of gain index (PGA 1, 2, 5 ... 200) so that the AD read now gives the solution's value,
        /// writes it and measures.
        /// </summary>
        public async Task<bool> _PTSA2CompensationSet(float solution, int index)
        {
            // The four DI readings are divisors below, so each must have been measured.
            if (PtsaT365Di == 0 || PtsaS365Di == 0 || PtsaT420Di == 0 || PtsaS420Di == 0)
            {
                Message += Environment.NewLine + "Error! Please measure ptsa DI!";
                return false;
            }
            var para = await _sfcMaster.SP710GetPtsaParameters2();
            ushort[] ad = para == null ? null : await _sfcMaster.PtsaReadAd();
            if (ad == null)
            {
                Message += Environment.NewLine + "Read PTSA AD failed!";
                return false;
            }
            // Index 0 to 7 selects the PGA; for example, index 3 gives 10.
            float pga = new float[] { 1, 2, 5, 10, 20, 50, 100, 200 }[index];
            float t365 = (float)ad[1] / PtsaT365Di, t420 = (float)ad[5] / PtsaT420Di, s420 = (float)ad[7] / PtsaS420Di;
            // Keeps only the digits and dots of the hardware version, so "V1.60" becomes 1.60. A
            // version that cannot be parsed counts as 1.
            decimal hw = decimal.TryParse(Regex.Replace(SysHardVersion ?? "", @"[^\d.]", ""), NumberStyles.Number, CultureInfo.InvariantCulture, out var v) ? v : 1;
            float a = hw <= 1.55m ? t365 + PtsaT1 * (s420 - 1) : t365 + PtsaT1 * s420;
            // For b, only versions above 1.55 up to 1.65 use s420 as it is; every other version
            // uses s420 − 1.
            float b = hw <= 1.55m || hw > 1.65m ? PtsaT2 * (s420 - 1) / t420 : PtsaT2 * s420 / t420;
            float s365New = ((solution - b) * a / PtsaSlope + 1) * PtsaS365Di;
            float old = para.originScmp[index];
            // Scales by 200/pga. For PGA 10 that is 20, so the new compensation is s365New/20 −
            // (ad[3]/20 − old).
            para.originScmp[index] = s365New / (200 / pga) - (ad[3] / (200 / pga) - old);
            Message += Environment.NewLine + "PGA " + pga + ": S365 AD " + ad[3] + " -> " + s365New + ", compensation " + old + " -> " + para.originScmp[index];
            if (!await _sfcMaster.SP710SetPtsaParameter2(para))
            {
                Message += Environment.NewLine + "Write PTSA parameters part 2 failed!";
                return false;
            }
            return await GetPtsaParameters2() && await PtsaReadValue();
        }
    }
}
