/*
 * Drives factory calibration and test steps for an SP710 device through _sfcMaster, covering the
 * Ptsa channels, conductivity, temperature and a pH/ORP module. Each method awaits one or more
 * _sfcMaster calls. It then either copies the returned values into view-model properties or builds
 * a parameter object from those properties and writes it back, appending status lines to Message
 * in both cases. Some steps depend on earlier ones: PtsaMeasureNO8 fills PtsaCalNo8AD before
 * PtsaCaculateT1 can run, and ReadTemperature fills TemperatureCalR0 and TemperatureCalR1 for
 * TemperatureCaculate, whose result TemperatureCalResultWrite sends to the device. The
 * conductivity and temperature read/write pairs shift Form and Unit by one in opposite directions,
 * so the view model holds a zero-based value.
 */
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using MvvmCross;
using MvvmCross.Platforms.Wpf.Views;
using Modbus.Utility;
using torsaTix.Model;
using static Modbus.Utility.ModbusUtility;

namespace torsaTix.PC.ViewModels
{
    partial class SP710FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        /// <summary>
        /// measure no8
        /// </summary>
        public async Task<bool> PtsaMeasureNO8()
        {
            {
                // Every status line is appended to Message rather than replacing it, so Message
                // builds up a running log of the whole session.
                Message = Message + Environment.NewLine + "Measure NO8:";

            }
            // PtsaReadValue must succeed first. When it fails, no AD data is read and PtsaCalNo8AD
            // keeps whatever it held before.
            if (await PtsaReadValue() == false)
            {
                Message = Message + Environment.NewLine + "Ptsa measure NO.8 solution failed!";
                return false;
            }
            // Data must hold at least eight words, two per channel in the order t365, s365, t420,
            // s420. The even index is printed under Dark, and the odd index is the AD value kept
            // for calibration.
            ushort[] Data = await _sfcMaster.PtsaReadAd();
            // A null reply returns false and leaves PtsaCalNo8AD untouched.
            if (Data == null)
            {
                Message = Message + Environment.NewLine + "Ptsa measure NO.8 solution failed!";
                return false;
            }
            // Only the odd-index words are stored. PtsaCaculateT1 later checks that all four are
            // nonzero to confirm that this step ran.
            PtsaCalNo8AD[0] = Data[1];
            PtsaCalNo8AD[1] = Data[3];
            PtsaCalNo8AD[2] = Data[5];
            PtsaCalNo8AD[3] = Data[7];
            { 
                Message = Message + Environment.NewLine + "Ptsa measure NO.8 solution success!";
                Message = Message + Environment.NewLine + "\tDark" + "\tAD" + "\tCurrent";
                Message = Message + Environment.NewLine + "t365" + "\t" + Data[0].ToString() + "\t" + PtsaCalNo8AD[0].ToString() + "\t" + PtsacT365.ToString();
                Message = Message + Environment.NewLine + "s365" + "\t" + Data[2].ToString() + "\t" + PtsaCalNo8AD[1].ToString() + "\t" + PtsacS365.ToString();
                Message = Message + Environment.NewLine + "t420" + "\t" + Data[4].ToString() + "\t" + PtsaCalNo8AD[2].ToString() + "\t" + PtsacT420.ToString();
                Message = Message + Environment.NewLine + "s420" + "\t" + Data[6].ToString() + "\t" + PtsaCalNo8AD[3].ToString() + "\t" + PtsacS420.ToString();
            }
            // Each ratio divides the NO8 reading by the matching PtsaCalDIAD entry, so an AD of
            // 3000 against 1500 gives 2.0. Under float rules, a zero PtsaCalDIAD entry gives
            // infinity, or NaN when the reading is also zero.
            float a = (float)PtsaCalNo8AD[0] / (float)PtsaCalDIAD[0];
            float b = (float)PtsaCalNo8AD[1] / (float)PtsaCalDIAD[1];
            float c = (float)PtsaCalNo8AD[2] / (float)PtsaCalDIAD[2];
            float d = (float)PtsaCalNo8AD[3] / (float)PtsaCalDIAD[3];

            // The version defaults to 1 when SysHardVersion yields no usable number, and that
            // default selects the oldest formula.
            decimal SysVersionnumr = 1M;
            string x = SysHardVersion;
            // The character class removes every character that is not a digit or a dot, so "V1.60"
            // becomes "1.60".
            x = Regex.Replace(x, @"[^\d.\d]", "");
            // The first pattern allows at most one dot and the second requires at least one digit.
            // Text such as "1.6.0" or "." fails, keeps the default of 1, and never reaches
            // decimal.Parse.
            if (Regex.IsMatch(x, @"^[+-]?\d*[.]?\d*$") && Regex.IsMatch(x, @"\d"))
            {
                SysVersionnumr = decimal.Parse(x);
            }

            // The formula depends on the hardware version and FluoresceinStatus. Each later
            // version block overwrites Result, so the highest threshold passed wins. For example,
            // version 2.20 with fluorescein enabled computes the else branch, then the 1.65
            // branch, and finally keeps the 2.15 branch. Versions above 1.55 and up to 1.65 keep
            // the first else branch, as does 1.55 or lower when FluoresceinStatus is "Enable".
            float Result;
            if (FluoresceinStatus != "Enable" && SysVersionnumr <= 1.55M)
            {
                // Every formula in this chain has an algebraic inverse in PtsaCaculateT1, which
                // solves it for the PtsaT1 term with PtsaNO8Value as the result. A change to any
                // formula here must be matched there.
                Result = PtsaSlope * (b - 1) / (a + PtsaT1 * (d - 1)) + PtsaT2 * (d - 1) / c;
            }
            else
            {
                Result = PtsaSlope * (b - 1) / (a + PtsaT1 * d) + PtsaT2 * d / c;
            }

            // The thresholds are compared as decimals, so 1.65 itself does not pass this test,
            // while 1.66 does.
            if (SysVersionnumr > 1.65M)
            {
                if (FluoresceinStatus == "Enable")
                {
                    Result = PtsaSlope * (b - 1) / (a + PtsaT1 * (d / a)) + PtsaT2 * (d / a) / c;
                }
                else
                {
                    Result = PtsaSlope * (b - 1) / (a + PtsaT1 * d) + PtsaT2 * (d - 1) / c;
                }
            }
            if (SysVersionnumr > 2.15M)
            {
                if (FluoresceinStatus == "Enable")
                {
                    Result = PtsaSlope * (b - 1) / (a + PtsaT1 * d + PtsaT2 * (d - 1));
                }
                else
                {
                    Result = PtsaSlope * (b - 1) / (a + PtsaT1 * (d - 1)) + PtsaT2 * (d - 1) / c;
                }
            }
            // Above 3.05 with fluorescein enabled, the PtsaT2 term is no longer divided by c.
            if (SysVersionnumr > 3.05M)
            {
                if (FluoresceinStatus == "Enable")
                {
                    Result = PtsaSlope * (b - 1) / (a + PtsaT1 * (d / a)) + PtsaT2 * (d - 1);
                }
                else
                {
                    Result = PtsaSlope * (b - 1) / (a + PtsaT1 * (d - 1)) + PtsaT2 * (d - 1) / c;
                }
            }



            // Result is only logged and is not stored in any property. Later calibration uses the
            // raw AD values kept in PtsaCalNo8AD.
            Message = Message + Environment.NewLine + "Caculate value: " + Result.ToString();

            return true;
        }
        /// <summary>
        /// Computes PtsaCalT1 so that the matching formula in PtsaMeasureNO8 would return
        /// PtsaNO8Value for the stored NO8 readings. It then writes the value through
        /// PtsaCalWriteT1 and returns that call's result.
        /// </summary>
        public async Task<bool> PtsaCaculateT1()
        {
            bool rc = true;
            // A zero in any of the four stored AD values is taken to mean that PtsaMeasureNO8 has
            // not succeeded yet. In that case the method stops before any division.
            for (int m = 0; m < 4; m++)
            {
                if (PtsaCalNo8AD[m] == 0)
                {
                    rc = false;
                    break;
                }
            }
            if (rc == false)
            {
                Message = Message + Environment.NewLine + "Error! Please measure NO.8 solution!";
                return false;
            }


            // The version is parsed exactly as in PtsaMeasureNO8, so both methods choose matching
            // branches for the same SysHardVersion.
            decimal SysVersionnum = 1M;
            string x = SysHardVersion;
            x = Regex.Replace(x, @"[^\d.\d]", "");
            if (Regex.IsMatch(x, @"^[+-]?\d*[.]?\d*$") && Regex.IsMatch(x, @"\d"))
            {
                SysVersionnum = decimal.Parse(x);
            }

            float a = (float)PtsaCalNo8AD[0] / (float)PtsaCalDIAD[0];
            float b = (float)PtsaCalNo8AD[1] / (float)PtsaCalDIAD[1];
            float c = (float)PtsaCalNo8AD[2] / (float)PtsaCalDIAD[2];
            float d = (float)PtsaCalNo8AD[3] / (float)PtsaCalDIAD[3];

            // A non-positive target falls back to 100. That value is written back to PtsaNO8Value,
            // so it stays set for later runs.
            if (PtsaNO8Value <= 0)
            {
                PtsaNO8Value = 100;
            }

            // Worked example for this branch: take PtsaSlope 10, a 2, b 3, c 1, d 2, PtsaT2 0 and
            // a target of 100. Then 10·2/100 − 2 = −1.8, and dividing by d − 1 = 1 gives −1.8.
            // Putting −1.8 back into the matching PtsaMeasureNO8 formula gives 20/(2 − 1.8) = 100.
            if (FluoresceinStatus != "Enable" && SysVersionnum <= 1.55M)
            {
                PtsaCalT1 = PtsaSlope * (b - 1) / (PtsaNO8Value - PtsaT2 * (d - 1) / c) - a;
                PtsaCalT1 /= (d - 1);
            }
            else
            {
                PtsaCalT1 = PtsaSlope * (b - 1) / (PtsaNO8Value - PtsaT2 * d / c) - a;
                PtsaCalT1 /= (d);
            }

            // As in PtsaMeasureNO8, each later version block overwrites PtsaCalT1, so the highest
            // threshold passed decides the value.
            if (SysVersionnum > 1.65M)
            {
                if (FluoresceinStatus == "Enable")
                {
                    PtsaCalT1 = PtsaSlope * (b - 1) / (PtsaNO8Value - PtsaT2 * (d / a) / c) - a;
                    PtsaCalT1 /= d/a;
                }
                else
                {
                    PtsaCalT1 = PtsaSlope * (b - 1) / (PtsaNO8Value - PtsaT2 * (d - 1) / c) - a;
                    PtsaCalT1 /= (d);
                }
            }
            if (SysVersionnum > 2.15M)
            {
                if (FluoresceinStatus == "Enable")
                {
                    // Here the PtsaT2 term is subtracted after dividing by the target, not inside
                    // the division. This is because the matching 2.15 formula puts PtsaT2·(d − 1)
                    // in the same denominator as a.
                    PtsaCalT1 = PtsaSlope * (b - 1) / PtsaNO8Value - PtsaT2 * (d - 1) - a;
                    PtsaCalT1 /= d;
                }
                else
                {
                    PtsaCalT1 = PtsaSlope * (b - 1) / (PtsaNO8Value - PtsaT2 * (d - 1) / c) - a;
                    PtsaCalT1 /= (d-1);
                }
            }
            if (SysVersionnum > 3.05M)
            {
                if (FluoresceinStatus == "Enable")
                {
                    // Multiplying by a/d undoes the d/a factor that the 3.05 formula applies to
                    // PtsaT1.
                    PtsaCalT1 = (PtsaSlope * (b - 1) / (PtsaNO8Value - PtsaT2 * (d - 1)) - a) * a / d;
                }
                else
                {
                    PtsaCalT1 = PtsaSlope * (b - 1) / (PtsaNO8Value - PtsaT2 * (d - 1) / c) - a;
                    PtsaCalT1 /= (d - 1);
                }
            }

            // Under float rules, division by a zero d, d − 1, d/a or denominator produces infinity
            // or NaN. This check rejects such a value before anything is written to the device.
            if ((float.IsInfinity(PtsaCalT1) == true) || (float.IsNaN(PtsaCalT1) == true))
            {
                Message = Message + Environment.NewLine + "Error! t1: " + PtsaCalT1.ToString();
                return false;
            }

            Message = Message + Environment.NewLine + "Success! T1: " + PtsaCalT1.ToString();

            // PtsaCalWriteT1 is awaited only once PtsaCalT1 holds a finite value, and its result
            // becomes this method's result.
            return await PtsaCalWriteT1();
        }

        #region can cal
        /// <summary>
        /// Reads the conductivity parameter block and copies each field into the Cond properties
        /// that SetCondParameters later writes back. It returns false when _sfcMaster is null or
        /// the read returns null, and in both cases the properties stay unchanged.
        /// </summary>
        public async Task<bool> GetCondParameters()
        {
            if (_sfcMaster == null)
                return false;

            bool rc = false;
            SP700ConductivityParameter param = await _sfcMaster.GetCondParameters();
            if (param != null)
            {
                Message = Message + Environment.NewLine + "Read conductivity parameter success!";
                CondRg0 = param.Rg[0];
                CondRg1 = param.Rg[1];
                CondRg2 = param.Rg[2];
                CondRg3 = param.Rg[3];
                CondSampleRx0 = param.SampleRX[0];
                CondSampleRx1 = param.SampleRX[1];
                CondSampleRx2 = param.SampleRX[2];
                CondSampleRx3 = param.SampleRX[3];
                CondTempCp = param.TempCp;
                CondCondK = param.CondK;
                CondIntercept = param.Intercept;
                CondPowFactor = param.PowFactor;
                CondRmeasure = param.Rmeasure;
                // The device Form is one-based and CondForm is zero-based, so Form 3 becomes 2. A
                // Form of 0 stays 0, which keeps the subtraction from wrapping the unsigned value.
                if (param.Form == 0)
                {
                    CondForm = 0;
                }
                else
                {
                    CondForm = (UInt16)(param.Form - 1);
                }
                CondTdsFactor = param.TdsFactor;
                CondSolution = param.CondSolution;
                CondUserDefineCond = param.UserDefineCond;
                CondEndingPointLimit = param.CondEndingPointLimit;
                CondEndingPointAbsLimit = param.CondEndingPointAbsLimit;
                CondEndingPointLimitSolution = param.CondEndingPointLimitSolution;
                CondEndingPointAbsLimitSolution = param.CondEndingPointAbsLimitSolution;
                // Copies CondRsv.Length entries, so param.Rsv must have at least that many.
                for (int m = 0; m < CondRsv.Length; m++)
                {
                    CondRsv[m] = param.Rsv[m];
                }
                rc = true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Read conductivity parameter failed!";
            }

            return rc;
        }
        /// <summary>
        /// Builds a full conductivity parameter block from the current Cond properties and writes
        /// it in one call. Any field not loaded by GetCondParameters is sent with its current
        /// view-model value. The status text returned by the write is appended to Message
        /// unchanged.
        /// </summary>
        public async Task SetCondParameters()
        {
            SP700ConductivityParameter param = new SP700ConductivityParameter();
            param.Rg[0] = CondRg0;
            param.Rg[1] = CondRg1;
            param.Rg[2] = CondRg2;
            param.Rg[3] = CondRg3;
            param.SampleRX[0] = CondSampleRx0;
            param.SampleRX[1] = CondSampleRx1;
            param.SampleRX[2] = CondSampleRx2;
            param.SampleRX[3] = CondSampleRx3;
            param.TempCp = CondTempCp;
            param.CondK = CondCondK;
            param.Intercept = CondIntercept;
            param.PowFactor = CondPowFactor;
            param.Rmeasure = CondRmeasure;
            // Adds back the one that GetCondParameters removed, so CondForm 2 is written as Form
            // 3. A Form read as 0 is written back as 1.
            param.Form = (UInt16)(CondForm + 1);
            param.TdsFactor = CondTdsFactor;
            param.CondSolution = CondSolution;
            param.UserDefineCond = CondUserDefineCond;
            param.CondEndingPointLimit = CondEndingPointLimit;
            param.CondEndingPointLimitSolution = CondEndingPointLimitSolution;
            param.CondEndingPointAbsLimit = CondEndingPointAbsLimit;
            param.CondEndingPointAbsLimitSolution = CondEndingPointAbsLimitSolution;
            // The loop runs over param.Rsv.Length, so CondRsv must have at least as many entries.
            for (int m = 0; m < param.Rsv.Length; m++)
            {
                param.Rsv[m] = CondRsv[m];
            }
            string rc = await _sfcMaster.SetCondParameter(param);
            Message = Message + Environment.NewLine + "Write conductivity parameters " + rc;
        }
        /// <summary>
        /// Only sends CondCalibSolution as the calibration solution. The calibration itself is
        /// started separately by CalibrateConductivity.
        /// </summary>
        public async Task SetCalCondSolution()
        {
            bool rc = await _sfcMaster.SetCondCalSolution(CondCalibSolution);
            if (rc == true)
            {
                Message = Message + Environment.NewLine + "Set conductivity calibrate solution success!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set conductivity calibrate solution failed!";
            }
        }
        /// <summary>
        /// rc[0] is a status word and rc[1] an error code. Success is reported only when both are
        /// zero, and the code is printed only when rc[0] is zero and rc[1] is not.
        /// </summary>
        public async Task CalibrateConductivity()
        {
            UInt16[] rc = await _sfcMaster.CalibrateCond();
            if (rc != null)
            {
                if (rc[0] == 0)
                {
                    if (rc[1] == 0)
                    {
                        Message = Message + Environment.NewLine + "Calibrate conductivity success!";
                    }
                    else
                    {
                        Message = Message + Environment.NewLine + "Calibrate conductivity failed!";
                        Message = Message + Environment.NewLine + "Failed error code: " + rc[1].ToString();
                    }
                }
                else
                {
                    Message = Message + Environment.NewLine + "Calibrate conductivity failed!";
                }
            }
            else
            {
                Message = Message + Environment.NewLine + "Calibrate conductivity failed!";
            }
        }
        public async Task MeasureConductivity()
        {
            UInt16[] rc = await _sfcMaster.MeasureCond();
            if (rc != null)
            {
                if (rc[0] != 0)
                {
                    Message = Message + Environment.NewLine + "Measure conductivity failed!";
                }
                else if (rc[0] == 0)
                {
                    Message = Message + Environment.NewLine + "Measure conductivity success!";
                    // GetSingle combines two 16-bit words into one float. It takes rc[2] as its
                    // first argument and rc[1] as its second, the reverse of their array order.
                    float value = GetSingle(rc[2], rc[1]);
                    Message = Message + Environment.NewLine + "Conductivity Value: " + value.ToString();
                }
                else
                {
                    Message = Message + Environment.NewLine + "Measure conductivity failed!";
                }
            }
            else
            {
                Message = Message + Environment.NewLine + "Measure conductivity failed!";
            }
        }
        public async Task GetCondTestData()
        {
            Message = Message + Environment.NewLine + "Start to read cond data!";
            ushort[] testData = await _sfcMaster.GetCondTestData();
            if (testData != null)
            {
                Message = Message + Environment.NewLine + "Read cond data success!";
                Message = Message + Environment.NewLine + "SN:\t" + SysSerial;
                // Each test value takes two consecutive words, with the odd-index word passed to
                // GetSingle first. A six-word reply gives three values numbered 1 to 3, and
                // integer division drops a trailing odd word.
                for (int m = 0; m < testData.Length / 2; m++)
                {
                    float value = GetSingle(testData[2 * m + 1], testData[2 * m]);
                    Message = Message + Environment.NewLine + (m + 1).ToString() + "\t" + value.ToString() + "\t" + "uS";
                }
            }
            else
            {
                Message = Message + Environment.NewLine + "Read cond data failed!";
            }
        }
        #endregion

        #region temperature cal
        /// <summary>
        /// Reads the temperature parameter block into the Temperature properties, returning false
        /// when _sfcMaster is null or the read fails. TemperatureCalResultWrite depends on this
        /// read to fill the fields it does not change.
        /// </summary>
        public async Task<bool> GetTemperatureParameters()
        {
            if (_sfcMaster == null)
                return false;
            SP700TemperatureParameter param = await _sfcMaster.GetTemperatureParameters();
            if (param != null)
            {
                Message = Message + Environment.NewLine + "Read temperature parameter success!";
                TemperatureTempK = param.TempK;
                TemperatureTempB = param.TempB;
                TemperatureRx = param.TempRx;
                TemperatureR0 = param.R0;
                TemperatureRtda = param.RtdA;
                // The device Unit is one-based and TemperatureUnit is zero-based.
                // SetTemperatureParameters adds the one back, so Unit 2 is read as 1 and written
                // as 2.
                TemperatureUnit = (UInt16)(param.Unit - 1);
                TemperatureFactor = param.Factor;
                // Copies TemperatureRsv.Length entries from param.Rsv, which must be at least that
                // long.
                for (int m = 0; m < TemperatureRsv.Length; m++)
                {
                    TemperatureRsv[m] = param.Rsv[m];
                }
            }
            else
            {
                Message = Message + Environment.NewLine + "Read temperature parameter failed!";
                return false;
            }

            return true;
        }
        /// <summary>
        /// Writes every Temperature property as one block, so a field not loaded from the device
        /// first is sent with its current view-model value. The returned status text is appended to
        /// Message unchanged.
        /// </summary>
        public async Task SetTemperatureParameters()
        {
            SP700TemperatureParameter param = new SP700TemperatureParameter();
            param.TempK = TemperatureTempK;
            param.TempB = TemperatureTempB;
            param.TempRx = TemperatureRx;
            param.R0 = TemperatureR0;
            param.RtdA = TemperatureRtda;
            param.Unit = (UInt16)(TemperatureUnit + 1);
            param.Factor = TemperatureFactor;
            for (int i = 0; i < param.Rsv.Length; i++)
            {
                param.Rsv[i] = TemperatureRsv[i];
            }

            string rc = await _sfcMaster.SetTemperatureParameter(param);
            Message = Message + Environment.NewLine + "Write temperature parameters " + rc;
        }
        /// <summary>
        /// r selects where the resistance reading goes: "1" stores it in TemperatureCalR0, "2" in
        /// TemperatureCalR1, and any other integer only logs it. int.Parse runs before the null
        /// check on _sfcMaster and throws on text that is not an integer.
        /// </summary>
        public async Task ReadTemperature(string r)
        {
            int sel = int.Parse(r);
            if (_sfcMaster == null)
            {
                return;
            }
            float[] cal_data = await _sfcMaster.ReadTemperature();
            if (cal_data != null)
            {
                Message = Message + Environment.NewLine + "Read temperature success!";
                if (sel == 1)
                {
                    TemperatureCalR0 = cal_data[0];
                }
                else if (sel == 2)
                {
                    TemperatureCalR1 = cal_data[0];
                }
                // cal_data[1] is converted with (value − 32) × 5/9, so 212 gives about 100 and 32
                // gives 0. The result is only logged.
                double TempC = 0.555555555555 * (cal_data[1] - 32);
                Message = Message + Environment.NewLine + "R:" + cal_data[0].ToString() + "\t" + "T:" + TempC.ToString();
            }
            else
            {
                Message = Message + Environment.NewLine + "Read temperature failed!";
            }
        }
        /// <summary>
        /// Uses TemperatureCalR0 and TemperatureCalR1 from ReadTemperature together with
        /// TemperatureCalT1. These three values and the constant x are passed to resolve_Ra, and
        /// its result goes into TemperatureCalRtda for TemperatureCalResultWrite.
        /// </summary>
        public void TemperatureCaculate()
        {
            double RdaR0, RdaR1, RdaT1;
            double x = -5.8019E-07;
            RdaR0 = TemperatureCalR0;
            RdaR1 = TemperatureCalR1;
            RdaT1 = TemperatureCalT1;

            // A zero TemperatureCalR0 skips the calculation without any message and leaves
            // TemperatureCalRtda as it was.
            if (RdaR0 != 0.0)
            {
                CMin cv = new CMin();
                double Rda = cv.resolve_Ra(RdaR0, RdaR1, RdaT1, x);
                TemperatureCalRtda = (float)Rda;


                Message = Message + Environment.NewLine + "R0:" + TemperatureCalR0.ToString() + "\t" + "Rtda:" + Rda.ToString();
            }


        }
        /// <summary>
        /// Reads the current block first so that only R0 and Rtda change, writes the block, then
        /// reads it again so the properties and Message show what the device now holds. If the
        /// first read fails, nothing is written.
        /// </summary>
        public async Task TemperatureCalResultWrite()
        {
            if (await GetTemperatureParameters() == true)
            {
                TemperatureR0 = TemperatureCalR0;
                TemperatureRtda = TemperatureCalRtda;
                await SetTemperatureParameters();

                //check result
                await GetTemperatureParameters();
            }
        }
        /// <summary>
        /// Appends one CSV record. R0 and Rtda come from the parameter properties, which hold the
        /// device values after TemperatureCalResultWrite, while R1 comes from the calibration
        /// reading. The time is local time in yyyy-MM-dd HH:mm:ss form.
        /// </summary>
        public void TemperatureSaveInfo()
        {
            CsvTemperatureCal cal_data = new CsvTemperatureCal();
            cal_data.PN = SysProductNumber;
            cal_data.SN = SysSerial;
            cal_data.MAC = _sfcMaster.macAddress;
            cal_data.R0 = TemperatureR0;
            cal_data.R1 = TemperatureCalR1;
            cal_data.Rtda = TemperatureRtda;
            cal_data.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

            bool rc = CsvTemperatureCalAddOne(cal_data);
            if (rc == false)
            {
                Message = Message + Environment.NewLine + "Temperature info save failed!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Temperature info save success!";
            }

        }
        #endregion

        #region pHORP cal
        /// <summary>
        /// Reads the pH/ORP block and fills pHORPSerial, WirelessBaundMac and pHStableLimit. When
        /// CompareVersions returns a positive value for SysSoftVersion against "v1.0r268", the bond
        /// MAC is also read, and true is returned only if both reads succeed. Otherwise the first
        /// read alone decides the result.
        /// </summary>
        public async Task<bool> GetpHORPParameters()
        {
            if (_sfcMaster == null)
                return false;
            bool rc = false;
            SP710pHORPParameter param = await _sfcMaster.Get710pHORPParameters();
            if (param != null)
            {
                Message = Message + Environment.NewLine + "Read pH/ORP parameter success!";
                pHORPSerial = ConvertCharToString(param.Serail);
                WirelessBaundMac = ConvertCharToString(param.BaundMac);
                pHStableLimit = param.StableLimitmV;
                if (CompareVersions(this.SysSoftVersion, "v1.0r268") > 0)
                {
                    ushort[] ReVal = await _sfcMaster.GetSp710BondMac();
                    if (ReVal != null)
                    {
                        // The loop copies the first 16 bytes from GetAsciiBytes, one char per
                        // byte. The resulting MAC replaces the one taken from the parameter block.
                        byte[] TmpReVal = GetAsciiBytes(ReVal, (ushort)0, (ushort)8);
                        char[] chars = new char[16];
                        for (int i = 0; i < chars.Length; ++i)
                        {
                            chars[i] = (char)TmpReVal[i];
                        }
                        WirelessBaundMac = ModbusUtility.ConvertCharToString(chars);
                        Message = Message + Environment.NewLine + "Read Bond MAC success!";
                        rc = true;
                    }
                    else
                    {
                        Message = Message + Environment.NewLine + "Read Bond MAC failed!";
                    }
                }
                else
                {
                    rc = true;
                }
            }
            else
            {
                Message = Message + Environment.NewLine + "Read pH/ORP parameter failed!";
            }
            return rc;

        }
        /// <summary>
        /// "2" selects 50309, "3" selects 50312, and any other integer, including "1", selects
        /// 50303. Non-numeric text makes int.Parse throw before anything is sent. After a
        /// successful write, the parameters are read again to refresh the properties.
        /// </summary>
        public async Task SetpHOrpModulePN(string selection)
        {
            int sel = int.Parse(selection);

            if (sel == 2)
            {
                pHORModelPN = 50309;
            }
            else if (sel == 3)
            {
                pHORModelPN = 50312;
            }
            else
            {
                pHORModelPN = 50303;
            }

            bool rc = await _sfcMaster.SetpHORPModelPN(pHORModelPN);
            if (rc == true)
            {
                Message = Message + Environment.NewLine + "Write pH/ORP module PN success!";
                await GetpHORPParameters();
            }
            else
            {
                Message = Message + Environment.NewLine + "Write pH/ORP module PN failed!";
            }
        }
        /// <summary>
        /// Only pHStableLimit is written. The other values read by GetpHORPParameters are not sent.
        /// </summary>
        public async Task SetpHORPParameters()
        {
            bool rc = await _sfcMaster.SetpHStableLimit(pHStableLimit);
            if (rc == true)
            {
                Message = Message + Environment.NewLine + "Set pH StableLimit mV success!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set pH StableLimit mV failed!";
            }
        }
        public async Task RestorepHORPParameters()
        {
            bool rc = await _sfcMaster.RestorepHORPModelParameters();
            if (rc == true)
            {
                Message = Message + Environment.NewLine + "Restore pH/ORP Model parameters success!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Restore pH/ORP Model parameters failed!";
            }

            // The parameters are read again whether or not the restore succeeded.
            await GetpHORPParameters();
        }
        public async Task GetpHTestData()
        {
            Message = Message + Environment.NewLine + "Start to read pH data!";
            ushort[] testData = await _sfcMaster.GetpHORPTestData();
            if (testData != null)
            {
                Message = Message + Environment.NewLine + "Read pH data success!";
                Message = Message + Environment.NewLine + "SN:\t" + pHORPSerial;
                // Uses the same two-word layout as GetCondTestData: word 2m+1 is passed first and
                // word 2m second. Values are numbered from 1 and labelled in mV under pHORPSerial.
                for (int m = 0; m < testData.Length / 2; m++)
                {
                    float value = GetSingle(testData[2 * m + 1], testData[2 * m]);
                    Message = Message + Environment.NewLine + (m + 1).ToString() + "\t" + value.ToString() + "\t" + "mV";
                }
            }
            else
            {
                Message = Message + Environment.NewLine + "Read pH data failed!";
            }
        }
        public async Task CalibratepH(string pHSolution)
        {
            // pHSolution is parsed as an int and cast to UInt16, so "7" is sent as 7. Calibration
            // starts only after the device accepts the solution.
            UInt16 pH = (UInt16)(int.Parse(pHSolution));
            bool rc = await _sfcMaster.SetpHCalSolution(pH);
            if (rc == false)
            {
                Message = Message + Environment.NewLine + "Set pH calibrate solution failed!";
                return;
            }

            UInt16[] ret = await _sfcMaster.CalibratepH();
            if (ret == null)
            {
                Message = Message + Environment.NewLine + "Calibrate pH failed!";
            }
            else if (ret[0] != 0)
            {
                Message = Message + Environment.NewLine + "Calibrate pH failed!";
            }
            else if (ret[1] != 0)
            {
                Message = Message + Environment.NewLine + "Calibrate pH failed!";
                // ret[0] is the command status and ret[1] the result code. A result code of 0
                // means success, 1 means too high and 2 too low, and any other nonzero code prints
                // only the generic failure.
                if (ret[1] == 1)
                {
                    Message = Message + Environment.NewLine + "pH solution too high!";
                }
                else if (ret[1] == 2)
                {
                    Message = Message + Environment.NewLine + "pH solution too low!";
                }
            }
            else
            {
                Message = Message + Environment.NewLine + "Calibrate pH " + pH.ToString() + " success!";
            }
        }
        public async Task MeasurepH()
        {
            UInt16[] ret = await _sfcMaster.MeasurepH();
            if (ret == null)
            {
                Message = Message + Environment.NewLine + "Measure pH failed!";
            }
            else if (ret[0] != 0)
            {
                Message = Message + Environment.NewLine + "Measure pH failed!";
            }
            else
            {
                // The pH value spans ret[1] and ret[2], which are passed to GetSingle in reverse
                // array order, as in the other measure methods.
                float value = GetSingle(ret[2], ret[1]);
                Message = Message + Environment.NewLine + "Measure pH success!";
                Message = Message + Environment.NewLine + "pH vaule: " + value.ToString();

            }
        }
        public async Task SetOrpCalibSolution()
        {
            bool rc = await _sfcMaster.SetOrpCalSolution(OrpCalibSolution);
            if (rc == true)
            {
                Message = Message + Environment.NewLine + "Set orp calib solution success!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set orp calib solution failed!";

            }
        }
        /// <summary>
        /// Unlike pH calibration, a result code of 1 means success here. A code of 2 reports too
        /// high, 3 too low, and 0 or any other code prints only the generic failure; a nonzero
        /// ret[0] fails before the code is checked.
        /// </summary>
        public async Task CalibrateOrp()
        {
            UInt16[] ret = await _sfcMaster.CalibrateOrp();
            if (ret == null)
            {
                Message = Message + Environment.NewLine + "Calibrate orp failed!";
            }
            else if (ret[0] != 0)
            {
                Message = Message + Environment.NewLine + "Calibrate orp failed!";
            }
            else if (ret[1] == 1)
            {
                Message = Message + Environment.NewLine + "Calibrate orp succes!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Calibrate orp failed!";
                if (ret[1] == 2)
                {
                    Message = Message + Environment.NewLine + "orp solution too high!";
                }
                else if (ret[1] == 3)
                {
                    Message = Message + Environment.NewLine + "orp solution too low!";
                }
            }
        }
        public async Task MeasureOrp()
        {
            UInt16[] ret = await _sfcMaster.MeasureOrp();
            if (ret == null)
            {
                Message = Message + Environment.NewLine + "Measure orp failed!";
            }
            else if (ret[0] != 0)
            {
                Message = Message + Environment.NewLine + "Measure orp failed!";
                return;
            }
            else
            {
                Message = Message + Environment.NewLine + "Measure orp success!";
                // ret[2] is passed first and ret[1] second, and the value is logged in mV.
                float orpmV = GetSingle(ret[2], ret[1]);
                Message = Message + Environment.NewLine + "Orp value: " + orpmV.ToString() + "mV";

            }
        }
        /// <summary>
        /// 读取710模块的系统参数
        /// </summary>
        public async Task<bool> pHModuleGetSystemParameters()
        {
            // Returns false without a message when _sfcMaster is null.
            if (_sfcMaster == null)
            {
                return false;
            }

            torsaTix.Model.SysParameter Param = await _sfcMaster.GetSp710pHORPModelSysParameters();
            if (Param != null)
            {
                Message = Message + Environment.NewLine + "Read system parameter success!";
                pHModuleSysRunStatus = Param.RunStatus;
                pHModuleSysCommStatus = Param.CommStatus;
                pHModuleSysCalibStatus = Param.CalibStatus;
                pHModuleSysConfigStatus = Param.ConfigStatus;
                pHModuleSysProductNumber = Param.ProductNumber;
                // The text fields arrive as fixed char arrays and are cut at the first NUL, so
                // {'A','B','\0','\0'} becomes "AB". An array without a NUL is kept whole.
                pHModuleSysDeviceName = new string(Param.DeviceName);
                int pos = pHModuleSysDeviceName.IndexOf((char)0);
                if (pos != -1)
                {
                    pHModuleSysDeviceName = pHModuleSysDeviceName.Substring(0, pos);
                }
                pHModuleSysSerial = new string(Param.Serial);
                pos = pHModuleSysSerial.IndexOf((char)0);
                if (pos != -1)
                {
                    pHModuleSysSerial = pHModuleSysSerial.Substring(0, pos);
                }
                pHModuleSysHardVersion = new string(Param.HardVersion);
                pos = pHModuleSysHardVersion.IndexOf((char)0);
                if (pos != -1)
                {
                    pHModuleSysHardVersion = pHModuleSysHardVersion.Substring(0, pos);
                }
                pHModuleSysSoftVersion = new string(Param.SoftVersion);
                pos = pHModuleSysSoftVersion.IndexOf((char)0);
                if (pos != -1)
                {
                    pHModuleSysSoftVersion = pHModuleSysSoftVersion.Substring(0, pos);
                }
                pHModuleSysIsChemtreat = Param.IsChemtreat;
                // The loop runs over Param.Rsv.Length, so pHModuleSysRsv must be at least that
                // long.
                for (int m = 0; m < Param.Rsv.Length; m++)
                {
                    pHModuleSysRsv[m] = Param.Rsv[m];
                }
                return true;
            }
            else
            {
                Message = Message + Environment.NewLine + "Read system parameter failed!";
                return false;
            }
        }
        /// <summary>
        /// 读取710模块参数
        /// </summary>
        public async Task<bool> pHModuleGetParameters()
        {
            if (_sfcMaster == null)
            {
                return false;
            }
            // The parameter block is read first, and a null reply returns false before any
            // property changes. The battery is read separately afterwards.
            SP700WirlesspHOrpModelParameter Param = await _sfcMaster.GetSp710pHORPModelParameters();
            if (Param == null)
            {
                Message = Message + Environment.NewLine + "Rread pH/ Orp parameters failed!";
                return false;
            }
            pHModuleTimeStamp = Param.TimeStamp;
            pHModulepHAcidSlope = Param.pHGainAcid;
            pHModulepHAcidIntercept = Param.pHInterceptAcid;
            pHModulepHBaseSlope = Param.pHGainBase;
            pHModulepHBaseIntercept = Param.pHInterceptBase;
            pHModuleOrpSlope = Param.orpSlope;
            pHModuleOrpSolution = Param.orpSolution;
            pHModulepH7CalibVoltage = Param.pH7CalibVoltage;
            pHModulepH4CalibVoltage = Param.pH4CalibVoltage;
            pHModulepH10CalibVoltage = Param.pH10CalibVoltage;
            pHModuleBTLEConfigFlag = Param.BTLEConfigFlag;
            pHModuleBatteryLowVoltage10 = Param.BatteryLowVoltage10;
            pHModuleTempRtdCurrent = Param.TempRtdCurrent;
            pHModuleTempR0 = Param.TempR0;
            pHModuleTempRtda = Param.TempRtda;
            pHModuleBTLEWorkMode = Param.BTLEWorkMode;
            pHModuleBatteryVoltage = Param.BatteryVoltage;
            pHModuleRunTimeSec = Param.RunTime;
            Message = Message + Environment.NewLine + "Rread pH/Orp parameters success!";
            float[] BatteryReVal = await _sfcMaster.pHOrpModuleReadBattery();

            // A failed battery read is logged but does not change the result. The method still
            // returns true because the parameter block was read, and pHModuleBattery keeps its
            // previous value.
            if (BatteryReVal == null)
            {
                Message = Message + Environment.NewLine + "Rread pH/Orp battery failed!";
            }
            else
            {
                pHModuleBattery = BatteryReVal[0];
                Message = Message + Environment.NewLine + "Rread pH/Orp battery success!";
                Message = Message + Environment.NewLine + "pH Modue Battery: " + pHModuleBattery.ToString() + "V";

            }
            return true;
        }
        #endregion

    }

}
