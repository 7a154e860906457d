/*
 * Drives the PTSA optical channels of an SP710 device from a factory tool and reports each step by
 * appending text to Message. Every operation makes one or more calls on _sfcMaster and reads the
 * reply as an array of ushort registers; a null reply counts as a failed or timed-out exchange.
 * Several methods share state across calls: the advanced-calibration slot counter and result
 * buffer, the ten-slot reread buffer, and the DI and 100 ppb AD snapshots. Those shared values
 * feed later steps: PtsaCalibrate needs both snapshots taken first, the calculate methods fill the
 * values PtsaAdvCalWrite sends, and PtsaSaveInfo writes everything gathered to CSV. Auto-current
 * and the AD sweep loop over set-current and read-AD calls until the AD falls in range, a limit is
 * reached, or a stop flag is set.
 */
using System;
using torsaTix.Model;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Splat;
using Modbus.Utility;
using System.Xml.Serialization;
using CsvHelper;
using System.Text.RegularExpressions;
using SimpleWifi;
using torsaTix.Rn4020;
using System.IO.Ports;
using System.Threading;
using System.Reactive.Linq;
using Acr.UserDialogs;
using OxyPlot;
using torsaTix.PC.ViewModels;


namespace torsaTix.PC.ViewModels
{
    partial class SP710FactoryViewModel : ModebusDeviceTabCsvViewModel  
    {
        #region function
        /// <summary>
        /// Reads dark and lit AD values for all four channels. The reply holds four dark/AD pairs
        /// in the order t365, s365, t420, s420; the Current column shows the cached properties, not
        /// values read back from the device.
        /// </summary>
        public async Task<bool> PtsaReadAD()
        {
            ushort[] response;
            response = await _sfcMaster.PtsaReadAd();

            // Indices 0 to 7 are read here, so any reply that is not null must hold at least eight
            // registers.
            if (response != null)
            {
                Message += Environment.NewLine + "Read PTSA AD success!";
                Message += Environment.NewLine + "\tDark\tAD\tCurrent";
                Message += Environment.NewLine + "t365\t" + response[0] + "\t" + response[1] + "\t" + PtsacT365;
                Message += Environment.NewLine + "s365\t" + response[2] + "\t" + response[3] + "\t" + PtsacS365;
                Message += Environment.NewLine + "t420\t" + response[4] + "\t" + response[5] + "\t" + PtsacT420;
                Message += Environment.NewLine + "s420\t" + response[6] + "\t" + response[7] + "\t" + PtsacS420;
            }
            else
            {
                Message += Environment.NewLine + "Read PTSA AD failed!";
                return false;
            }
            return true;
        }
        /// <summary>
        /// Runs one step of a ten-slot advanced calibration. PtsaAdvCalNum picks the slot and moves
        /// to the next slot only when the device answers "success", so a failed step is retried in
        /// the same slot on the next call.
        /// </summary>
        public async Task PtsaAdvCal()
        {
            // Wraps an out-of-range counter before it is sent, so the device only gets slot
            // numbers 0 to 9.
            if (PtsaAdvCalNum >= 10)
                PtsaAdvCalNum = 0;
            string s = await _sfcMaster.PtsaAdvCal(PtsaAdvCalNum);
            Message += Environment.NewLine + "PTSA advanced calibration of " + PtsaAdvCalNum + " " + s + "!";
            if (s == "success")
            {
                PtsaAdvCalNum++;
                // Wraps after the increment as well; for example, a successful step at slot 9
                // moves the counter to 10, which resets it to 0.
                if (PtsaAdvCalNum >= 10)
                    PtsaAdvCalNum = 0;
            }
        }
        /// <summary>
        /// Reads the stored advanced-calibration results, prints them as four-column rows, and
        /// keeps a copy in PtsaAdvCalData for PtsaSaveInfo.
        /// </summary>
        public async Task PtsaReadAdvCalResult()
        {
            ushort[] response;

            response = await _sfcMaster.PtsaReadAdvCalResult();
            if (response != null)
            {
                Message += Environment.NewLine + "Read Ptsa advance calibration result success!";
                Message += Environment.NewLine + "T365\tS365\tT420\tS420";
                // Integer division drops a trailing partial row; a 42-register reply prints 10
                // rows and leaves out the last two values.
                for (int i = 0; i < response.Length/4; i++)
                {
                    Message += Environment.NewLine + response[4*i] + "\t" + response[4*i+1] + "\t" + response[4 * i + 2]
                        + "\t" + response[4 * i + 3];
                }
                // Copies as many values as PtsaAdvCalData holds, so the reply must be at least
                // that long.
                for (int i = 0; i < PtsaAdvCalData.Length; i++)
                    PtsaAdvCalData[i] = response[i];
            }
            else
            {
                Message += Environment.NewLine + "Read Ptsa advance calibration result failed!";
            }
        }
        /// <summary>
        /// Reads the advanced-calibration results and fits slope, t1 and t2 with CMin in its
        /// modeSP710Serials1 mode. It stores the fit as the pending advanced parameters only when
        /// the residual is acceptable, and sets PtsaAdvWriteEnable to match the outcome.
        /// </summary>
        public async Task PtsaAdvCalCaculate()
        {
            ushort[] response;

            response = await _sfcMaster.PtsaReadAdvCalResult();
            if (response != null)
            {
                Message += Environment.NewLine + "Read Ptsa advance calibration result success!";
                Message += Environment.NewLine + "T365\tS365\tT420\tS420";
                for (int i = 0; i < response.Length / 4; i++)
                {
                    Message += Environment.NewLine + response[4 * i] + "\t" + response[4 * i + 1] + "\t" + response[4 * i + 2]
                        + "\t" + response[4 * i + 3];
                }
                for (int i = 0; i < PtsaAdvCalData.Length; i++)
                    PtsaAdvCalData[i] = response[i];

                // The fit input always has 40 entries: registers are copied in order and any
                // unfilled tail stays 0.0. The reply therefore cannot exceed 40 registers.
                double[] res = new double[40];
                for (int i = 0; i < response.Length; i++)
                    res[i] = response[i];

                CMin fit = new CMin();
                fit.Ptsa(fit.modeSP710Serials1,res);
                Message += Environment.NewLine + "slope = " + fit.gSlope + "'\tt1 = " + fit.gT1 + "'\tt2 = " + fit.gT2;
                Message += Environment.NewLine + "残差 = " + fit.Sum() ;
                // Fit accepted only if the residual is in [0, 100) and the slope is nonzero; for
                // example, a residual of 42.5 with slope 0.8 passes, and 120 fails. A failed fit
                // keeps the earlier PtsaAdv values and only clears the enable flag.
                double ll= fit.Sum();
                PtsaAdvCalRsd = ll;
                if (ll >= 0 && ll < 100 && fit.gSlope != 0)
                {
                    PtsaAdvWriteEnable = true;
                    PtsaAdvT1 = fit.gT1;
                    PtsaAdvT2 = fit.gT2;
                    PtsaAdvSlope = fit.gSlope;
                }
                else
                {
                    PtsaAdvWriteEnable = false;
                }
            }
            else
            {
                Message += Environment.NewLine + "Read Ptsa advance calibration result failed!";
            }
        }
        /// <summary>
        /// Same read-and-fit flow as PtsaAdvCalCaculate, but with CMin mode modeSP710Serials2 and a
        /// looser acceptance rule.
        /// </summary>
        public async Task PtsaAdvCalCaculateNew()
        {
            ushort[] response;

            response = await _sfcMaster.PtsaReadAdvCalResult();
            if (response != null)
            {
                Message += Environment.NewLine + "Read Ptsa  new advance calibration result success!";
                Message += Environment.NewLine + "T365\tS365\tT420\tS420";
                for (int i = 0; i < response.Length / 4; i++)
                {
                    Message += Environment.NewLine + response[4 * i] + "\t" + response[4 * i + 1] + "\t" + response[4 * i + 2]
                        + "\t" + response[4 * i + 3];
                }
                for (int i = 0; i < PtsaAdvCalData.Length; i++)
                    PtsaAdvCalData[i] = response[i];

                double[] res = new double[40];
                for (int i = 0; i < response.Length; i++)
                    res[i] = response[i];

                CMin fit = new CMin();
                fit.Ptsa(fit.modeSP710Serials2, res);
                Message += Environment.NewLine + "slope = " + fit.gSlope + "'\tt1 = " + fit.gT1 + "'\tt2 = " + fit.gT2;
                Message += Environment.NewLine + "残差 = " + fit.Sum();
                double ll = fit.Sum();
                PtsaAdvCalRsd = ll;
                // Accepts residuals in [0, 300) and, unlike the other variant, does not reject a
                // zero slope.
                if (ll >= 0 && ll < 300)
                {
                    PtsaAdvT1 = fit.gT1;
                    PtsaAdvT2 = fit.gT2;
                    PtsaAdvSlope = fit.gSlope;
                    PtsaAdvWriteEnable = true;
                }
                else
                {
                    PtsaAdvWriteEnable = false;
                }
            }
            else
            {
                Message += Environment.NewLine + "Read Ptsa new advance calibration result failed!";
            }
        }
        /// <summary>
        /// Copies the pending advanced-fit values into the live PTSA parameters, writes them to the
        /// device, then reads them back so the properties show what the device holds. The order
        /// matters: SetPtsaParameters sends the values assigned just above.
        /// </summary>
        public async Task PtsaAdvCalWrite()
        {
            PtsaSlope = PtsaAdvSlope;
            PtsaT1 = PtsaAdvT1;
            PtsaT2 = PtsaAdvT2;
            await SetPtsaParameters();
            await GetPtsaParameters();
        }
        /// <summary>
        /// Reads one PTSA measurement. Register 0 is a status word, and registers 1 and 2 hold a
        /// float that is printed in ppb. The method returns true whenever a value was decoded, even
        /// if warning bits are set.
        /// </summary>
        public async Task<bool> PtsaReadValue()
        {
            ushort[] response;
            float value = 0;
            response = await _sfcMaster.PtsaReadValue();
            if (response != null)
            {
                // Status 0 means a clean reading.
                if (response[0] == 0)
                {
                    Message += Environment.NewLine + "Read PTSA value success!";
                    // ModbusUtility.GetSingle takes the high-order word first, so register 2 is
                    // the high word and register 1 the low word.
                    value = ModbusUtility.GetSingle(response[2], response[1]);
                    Message += Environment.NewLine + "PTSA value: " + value + " ppb.";
                    return true;
                }
                else
                {
                    // 0xff is checked before the bit tests because all four warning bits are set
                    // in it; it signals that the device could not take its semaphore, and no value
                    // is decoded.
                    if (response[0] == 0xff)
                    {
                        Message += Environment.NewLine + "Read PTSA value failed! Get Semaphore failed!";
                        return false;
                    }
                    // Bits 0 to 3 are independent warnings and may appear together; for example,
                    // status 0x05 reports both "color too high" and "over range". Other set bits
                    // print nothing.
                    if ((response[0] & 0x01) != 0)
                        Message += Environment.NewLine + "PTSA: color too high!";
                    if ((response[0] & 0x02) != 0)
                        Message += Environment.NewLine + "PTSA: turbidity too high!";
                    if ((response[0] & 0x04) != 0)
                        Message += Environment.NewLine + "PTSA: over range!";
                    if ((response[0] & 0x08) != 0)
                        Message += Environment.NewLine + "PTSA: under range!";
                    value = ModbusUtility.GetSingle(response[2], response[1]);
                    Message += Environment.NewLine + "PTSA value: " + value + " ppb.";
                    return true;
                }
            }
            else
            {
                Message += Environment.NewLine + "Read PTSA value failed! Time out!";
                return false;
            }
        }
        /// <summary>
        /// Takes one reading and stores it in the ten-slot PtsaRereadValue ring buffer at
        /// PtsaRereadNum, then advances the slot. After ten readings the next one overwrites slot
        /// 0.
        /// </summary>
        public async Task PtsaReread()
        {
            ushort[] response;
            if (PtsaRereadNum >= 10)
                PtsaRereadNum = 0;
            response = await _sfcMaster.PtsaReadValue();

            if (response == null)
            {
                Message += Environment.NewLine + "Read PTSA value failed!";
            }
            else
            {
                // This path decodes the value whatever the status word holds, including 0xff, and
                // stores it in the buffer.
                Message += Environment.NewLine + "Read PTSA value sucess!";
                if ((response[0] & 0x01) != 0)
                    Message += Environment.NewLine + "PTSA: color too high!";
                if ((response[0] & 0x02) != 0)
                    Message += Environment.NewLine + "PTSA: turbidity too high!";
                if ((response[0] & 0x04) != 0)
                    Message += Environment.NewLine + "PTSA: over range!";
                if ((response[0] & 0x08) != 0)
                    Message += Environment.NewLine + "PTSA: under range!";
                float val;
                val = ModbusUtility.GetSingle(response[2], response[1]);
                PtsaRereadValue[PtsaRereadNum] = val;
                Message += Environment.NewLine + "PTSA value[" + PtsaRereadNum + "]: " + val + "ppb";
                PtsaRereadNum++;
                if (PtsaRereadNum >= 10)
                    PtsaRereadNum = 0;
            }
        }
        /// <summary>
        /// Prints all ten buffer slots, including ones not filled since the buffer was created.
        /// </summary>
        public void PtsaShowRereadValue()
        {
            Message += Environment.NewLine + "Ptsa values:";
            for (int i = 0; i < PtsaRereadValue.Length; i++)
                Message += Environment.NewLine + i + ":\t" + PtsaRereadValue[i] + "ppb";
        }
        /// <summary>
        /// Asks the device to calibrate zero in DI water. Status 0 means success; the four DI AD
        /// values in registers 1 to 4 are printed whether or not it succeeded.
        /// </summary>
        public async Task PtsaReadCalZeroValue()
        {
            ushort[] response;

            response = await _sfcMaster.PtsaCalZero();
            if (response != null)
            {
                if (response[0] == 0)
                {
                    Message += Environment.NewLine + "PTSA calibrate zero success!";
                }
                else
                {
                    Message += Environment.NewLine + "PTSA calibrate zero failed!";
                }
                Message += Environment.NewLine + "t365Di\ts365Di\tt420Di\ts420Di";
                Message += Environment.NewLine + response[1] + "\t" + response[2] + "\t" + response[3] + "\t" + response[4];
            }
            else
            {
                Message += Environment.NewLine + "Calibrate zero failed! No response! Time out!";
            }
        }
        /// <summary>
        /// Sends PtsaCalSolution to the device and reports only the boolean acknowledgement.
        /// </summary>
        public async Task PtsaSetCalSolution()
        {
            bool response;

            response = await _sfcMaster.PtsaSetCalSolution(PtsaCalSolution);
            if (response == true)
            {
                Message += Environment.NewLine + "Set calibrate solution success!";
            }
            else
            {
                Message += Environment.NewLine + "Set calibrate solution failed!";
            }
        }
        /// <summary>
        /// Reads the outcome of a solution calibration. Status 0 to 4 all count as success, and 1
        /// to 4 add a warning line. On success the parameters are read back because the device may
        /// have changed them.
        /// </summary>
        public async Task PtsaReadCalSolution()
        {
            ushort[] response;
            response = await _sfcMaster.PtsaReadCalSolution();
            if (response != null)
            {
                // For example, status 2 prints success plus "Above average slope value", while
                // status 5 or higher is a failure and skips the parameter refresh.
                if (response[0] <= 4)
                {
                    Message += Environment.NewLine + "PTSA calibrate solution success!";
                    if (response[0] == 1)
                    {
                        Message += Environment.NewLine + "Below average slope value";
                    }
                    else if (response[0] == 2)
                    {
                        Message += Environment.NewLine + "Above average slope value";
                    }
                    else if (response[0] == 3)
                    {
                        Message += Environment.NewLine + "DI and solution too close";
                    }
                    else if (response[0] == 4)
                    {
                        Message += Environment.NewLine + "Internal Parameter warning";
                    }
                    await GetPtsaParameters();
                }
                else
                {
                    Message += Environment.NewLine + "PTSA calibrate solution failed!";
                }

                // The four AD values are printed on both the success and failure paths.
                Message += Environment.NewLine + "T365d\tS365d\tT420d\tS420d";
                Message += Environment.NewLine + response[1] + "\t" + response[2] + "\t" + response[3] + "\t" + response[4];
            }
            else
            {
                Message += Environment.NewLine + "PTSA calibrate solution failed! Time out.";
            }
        }
        /// <summary>
        /// Asks the device to start a data-test run; PtsaReadTestData fetches the results
        /// afterwards.
        /// </summary>
        public async Task PtsaTestStart()
        {
            bool response = await _sfcMaster.PtsaStartTestData();
            if (response == true)
            {
                Message += Environment.NewLine + "Start ptsa data test success!";
            }
            else
            {
                Message += Environment.NewLine + "Start ptsa data test failed!";
            }
        }
        /// <summary>
        /// Prints the data-test results with the cached t1, t2 and slope for context. The reply is
        /// a series of five-register records: four channel ADs followed by a value in tenths of a
        /// ppb.
        /// </summary>
        public async Task PtsaReadTestData()
        {
            ushort[] response;
            response = await _sfcMaster.PtsaReadTestData();
            if (response == null)
            {
                Message += Environment.NewLine + "Read ptsa data test failed!";
                return;
            }
            else
            {
                float value;
                Message += Environment.NewLine + "Read ptsa data test success!";
                Message += Environment.NewLine + "t1 = " + PtsaT1;
                Message += Environment.NewLine + "t2 = " + PtsaT2;
                Message += Environment.NewLine + "f = " + PtsaSlope;
                Message += Environment.NewLine + "t365d\ts365d\tt420d\ts420d\tvalue";
                // Steps by five registers per record, so the reply length must be a multiple of
                // five.
                for (int i = 0; i < response.Length; i += 5)
                {
                    value = response[i + 4];
                    // Converts tenths to ppb; for example, 1234 becomes 123.4 ppb.
                    value = value / 10;
                    Message += Environment.NewLine + response[i] + "\t" + response[i + 1] + "\t" + response[i + 2] + "\t" + response[i + 3] + "\t" + value + "ppb";
                }
            }
        }
        /// <summary>
        /// Toggles PTSA measuring. PtsaRunStatus holds the action the next call will take, not the
        /// current state: "StopPtsa" sends false to stop, and any other value sends true to start.
        /// The label flips only when the device accepts the command.
        /// </summary>
        public async Task<bool> PtsaEnable()
        {
            // Without a device connection the method returns false and prints nothing.
            if (_sfcMaster == null)
                return false;
            bool state = true;
            if (PtsaRunStatus == "StopPtsa")
                state = false;
            bool res;

            res = await _sfcMaster.PtsaEnableMeasure(state);
            if (res)
            {
                if (PtsaRunStatus == "StopPtsa")
                {
                    PtsaRunStatus = "StartPtsa";
                    Message += Environment.NewLine + "Stop PTSA Success!";
                }
                else
                {
                    PtsaRunStatus = "StopPtsa";
                    Message += Environment.NewLine + "Start PTSA Success!";
                }
            }

            else
            {
                if (PtsaRunStatus == "StopPtsa")
                    Message += Environment.NewLine + "Stop PTSA failed!";
                else
                    Message += Environment.NewLine + "Start PTSA failed!";
            }
            return res;
        }
        /// <summary>
        /// Sweeps one LED current across all four channels together and records the lit AD at each
        /// step. The number of steps is (4095 - PtsaCurrentStart) / PtsaCurrentStep, so the step
        /// must be nonzero. For example, start 95 and step 400 give 10 steps at currents 495, 895,
        /// and so on up to 4095.
        /// </summary>
        public async Task<bool> PtsaADTest()
        {
            if (_sfcMaster == null)
                return false;
            int Num = (4095 - PtsaCurrentStart) / PtsaCurrentStep;
            ushort[] PtsaAD = new ushort[Num * 5];

            Message += Environment.NewLine + "Start test current and AD:";
            int failed = 0;
            int Numnum = 0;
            for (int i = 0; i < Num; i++)
            {
                Numnum = i;
                // The current is start + step * (i + 1), so the first point is already one step
                // above the start value.
                ushort cur = (ushort)(PtsaCurrentStep * (i + 1));
                cur += PtsaCurrentStart;
                Message += Environment.NewLine + "Index: " + (i + 1);
                // The same current goes to all four channel properties, and SetPtsaParameters then
                // sends them.
                PtsacT365 = PtsacS365 = PtsacT420 = PtsacS420 = cur;
                await Task.Delay(500);
                // Each failure repeats the same index (i-- then continue) after a one-second
                // pause. The counter resets only after a fully successful step, so three failures
                // in a row end the sweep.
                if (await SetPtsaParameters() == false)
                {
                    failed++;
                    Message += Environment.NewLine + "Failed!";
                    if (failed >= 3)
                    {
                        break;
                    }
                    else
                    {
                        i--;
                        await Task.Delay(1000);
                        continue;
                    }
                }
                // Waits one second after changing the current before reading the AD.
                await Task.Delay(1000);
                ushort[] adv = await _sfcMaster.PtsaReadAd();
                if (adv == null)
                {
                    Message += Environment.NewLine + "Read PTSA AD failed!";
                    failed++;
                    if (failed >= 3)
                    {
                        break;
                    }
                    else
                    {
                        i--;
                        await Task.Delay(1000);
                        continue;
                    }
                }
                else
                {
                    Message += Environment.NewLine + "Read PTSA AD success!";
                    Message += Environment.NewLine + "\tDark\tAD\tCurrent";
                    Message += Environment.NewLine + "t365\t" + adv[0] + "\t" + adv[1] + "\t" + PtsacT365;
                    Message += Environment.NewLine + "s365\t" + adv[2] + "\t" + adv[3] + "\t" + PtsacS365;
                    Message += Environment.NewLine + "t420\t" + adv[4] + "\t" + adv[5] + "\t" + PtsacT420;
                    Message += Environment.NewLine + "s420\t" + adv[6] + "\t" + adv[7] + "\t" + PtsacS420;
                }
                failed = 0;
                // Stores only the lit AD of each channel (odd reply indices) at four slots per
                // step.
                PtsaAD[i * 4] = adv[1];
                PtsaAD[i * 4 + 1] = adv[3];
                PtsaAD[i * 4 + 2] = adv[5];
                PtsaAD[i * 4 + 3] = adv[7];
            }
            Message += Environment.NewLine + "success!";
            Message += Environment.NewLine + "\tCurrent\tt365d\ts365d\tt420d\ts365d\t";
            // Numnum is the last index attempted, so the summary lists steps 0 to Numnum - 1.
            for (int i = 0; i < Numnum; i++)
            {
                ushort cur = (ushort)(PtsaCurrentStep * (i + 1));
                cur += PtsaCurrentStart;
                Message += Environment.NewLine + "\t" + cur + "\t" + PtsaAD[i * 4] + "\t" + PtsaAD[i * 4 + 1] + "\t" + PtsaAD[i * 4 + 2] + "\t" + PtsaAD[i * 4 + 3];
            }
            // Returns false only when the sweep ended on failures, meaning the break after three
            // in a row.
            if (failed > 0)
                return false;
            return true;
        }
        /// <summary>
        /// Gathers the current calibration, current and DI values, the advanced-fit data and the
        /// reread buffer into one CsvPtsaPara record stamped with local time, then saves it through
        /// CsvPtsaInfoSave. It uses cached properties only and makes no device call apart from
        /// reading _sfcMaster.macAddress.
        /// </summary>
        public void PtsaSaveInfo()
        {
            CsvPtsaPara Para = new CsvPtsaPara();
            Para.PN = SysProductNumber;
            Para.SN = SysSerial;
            Para.MAC = _sfcMaster.macAddress;
            Para.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            Para.PtsaSlope = PtsaSlope;
            Para.PtsaT1 = PtsaT1;
            Para.PtsaT2 = PtsaT2;
            Para.PtsaAdvCalRsd = PtsaAdvCalRsd;
            Para.PtsaT365Di = PtsaT365Di;
            Para.PtsaS365Di = PtsaS365Di;
            Para.PtsaT420Di = PtsaT420Di;
            Para.PtsaS420Di = PtsaS420Di;
            Para.PtsacT365 = PtsacT365;
            Para.PtsacS365 = PtsacS365;
            Para.PtsacT420 = PtsacT420;
            Para.PtsacS420 = PtsacS420;
            Para.Ptsat365d = Ptsat365d;
            Para.Ptsas365d = Ptsas365d;
            Para.Ptsat420d = Ptsat420d;
            Para.ptsas420d = Ptsas420d;

            Para.PtsaCalInfo = PtsaCalInfo;
            Para.PtsaSolution = PtsaSolution;
            Para.PtsaMinValue = PtsaMinValue;
            Para.PtsaMaxValue = PtsaMaxValue;
            Para.PtsaColorThreshold = PtsaColorThreshold;
            Para.PtsaTurbThreshold = PtsaTurbThreshold;
            Para.PtsaProductName = PtsaProductName;
            Para.PtsaProductFactor = PtsaProductFactor;
            Para.PtsaCalResult = PtsaCalResult;
            Para.PtsaS365SwitchGate = PtsaS365SwitchGate;
            Para.Ptsat365d = Ptsat365d;
            Para.Ptsas365d = Ptsas365d;
            Para.Ptsat420d = Ptsat420d;
            Para.ptsas420d = Ptsas420d;

            // Both copy loops go by the view model's array lengths, so the CsvPtsaPara arrays must
            // be at least as long.
            for (int i = 0; i < PtsaAdvCalData.Length; i++)
                Para.PtsaAdvCalData[i] = PtsaAdvCalData[i];
            for (int i = 0; i < PtsaRereadValue.Length; i++)
                Para.PtsaRereadValue[i] = PtsaRereadValue[i];

            if(!CsvPtsaInfoSave(Para))
            {
                Message += Environment.NewLine + "Ptsa info save failed!";
                return;
            }
            Message += Environment.NewLine + "Ptsa info save success!";
        }
        /// <summary>
        /// Reads the four LED currents into the cached properties in the order t365, s365, t420,
        /// s420; on failure the properties keep their earlier values.
        /// </summary>
        public async Task<bool> PtsaGetCurrent()
        {
            ushort[] response;
            response = await _sfcMaster.SP710GetPtsaCurrent();
            if (response == null)
            {
                Message += Environment.NewLine + "Get ptsa current failed!";
                return false;
            }
            PtsacT365 = response[0];
            PtsacS365 = response[1];
            PtsacT420 = response[2];
            PtsacS420 = response[3];
            Message += Environment.NewLine + "Get ptsa current success!";
            return true;
        }
        /// <summary>
        /// Sends the cached current of the named channel. Ch must be exactly "T365", "S365", "T420"
        /// or "S420"; any other name fails without contacting the device.
        /// </summary>
        public async Task<bool> PtsaSetCurrent(string Ch)
        {
            ushort cur;
            if (Ch == "T365")
            {
                cur = PtsacT365;
            }
            else if (Ch == "S365")
                cur = PtsacS365;
            else if (Ch == "T420")
                cur = PtsacT420;
            else if (Ch == "S420")
                cur = PtsacS420;
            else
            {
                Message += Environment.NewLine + "Set " + Ch + " current failed!";
                return false;
            }

            bool response = await _sfcMaster.SetPtsaCurrent(Ch, cur);
            if (response == false)
            {
                Message += Environment.NewLine + "Set " + Ch + " current failed!"; ;
            }
            else
            {
                Message += Environment.NewLine + "Set " + Ch + " current success!";
            }
            return response;
        }
        /// <summary>
        /// Searches for the current that puts one channel's lit AD inside [Min, Max]. It starts
        /// from that channel's configured start current and moves by a fixed step: up when the AD
        /// is below Min, down when it is above Max. Only a result inside the window is stored and
        /// sent as the channel's current.
        /// </summary>
        public async Task<bool> PCPtsaAutoCurrent(string Ch)
        {
            ushort Cur;
            ushort Step;
            ushort Max;
            ushort Min;
            ushort dark = 0;
            ushort AD = 0;
            if (Ch == "T365")
            {
                Cur = PtsatAutoT365Start;
                Step = PtsatAutoT365Step;
                Max = PtsatAutoT365Max;
                Min = PtsatAutoT365Min;
            }
            else if (Ch == "S365")
            {
                Cur = PtsatAutoS365Start;
                Step = PtsatAutoS365Step;
                Max = PtsatAutoS365Max;
                Min = PtsatAutoS365Min;
            }
            else if (Ch == "T420")
            {
                Cur = PtsatAutoT420Start;
                Step = PtsatAutoT420Step;
                Max = PtsatAutoT420Max;
                Min = PtsatAutoT420Min;
            }
            else if (Ch == "S420")
            {
                Cur = PtsatAutoS420Start;
                Step = PtsatAutoS420Step;
                Max = PtsatAutoS420Max;
                Min = PtsatAutoS420Min;
            }
            else
                return false;
            Message += Environment.NewLine + "Start " + Ch + "Auto current:";
            AD = 0;
            // Cleared on each run so that an earlier PtsaStopAutoCurrent call does not stop this
            // one; the flag is checked once per loop, before the current is set.
            PtsaStopAutoCurrentFlag = false;
            while (Cur < ushort.MaxValue)
            {
                if(PtsaStopAutoCurrentFlag == true)
                {
                    Message += Environment.NewLine + "Stop " + Ch + " auto current!";
                    return false;
                }
                bool response = await _sfcMaster.SetPtsaCurrent(Ch, Cur);
                if (response == false)
                {
                    Message += Environment.NewLine + "Set " + Ch + " current failed!";
                    return false;
                }

                ushort[] res = await _sfcMaster.PtsaReadAd();
                if(res == null)
                {
                    Message += Environment.NewLine + "Read AD failed!";
                    return false;
                }
                // Picks this channel's dark/AD pair from the eight-register reply, using the same
                // layout as PtsaReadAD.
                if (Ch == "T365")
                {
                    AD = res[1];
                    dark = res[0];
                }
                else if (Ch == "S365")
                {
                    AD = res[3];
                    dark = res[2];
                }
                else if (Ch == "T420")
                {
                    AD = res[5];
                    dark = res[4];
                }
                else if (Ch == "S420")
                {
                    AD = res[7];
                    dark = res[6];
                }
                else
                {
                    AD = 0;
                    dark = 0;
                }

                Message += Environment.NewLine + "Cur: " + Cur + "； Dark:" + dark +"; AD " + AD;
                // Example with Min 2000, Max 3000 and Step 100: an AD of 1500 raises Cur by 100
                // for the next try, an AD of 3200 lowers it by 100, and an AD of 2500 ends the
                // search.
                if (Min <= AD && AD <= Max)
                    break;
                else
                {
                    if (AD < Min)
                    {
                        // These guards stop before Cur would wrap past ushort.MaxValue or below
                        // zero.
                        if (Cur > ushort.MaxValue - Step)
                            break;
                        Cur += Step;
                    }
                    else
                    {
                        if (Cur < Step)
                            break;
                        Cur -= Step;
                    }
                }
            }
            // Re-checked because the loop also ends through the wrap guards. In that case the
            // method still returns true but leaves the stored current unchanged.
            if (Min <= AD && AD <= Max)
            {
                Message += Environment.NewLine + Ch + "Auto current success!";
                if (Ch == "T365")
                {
                    PtsacT365 = Cur;
                }
                else if (Ch == "S365")
                {
                    PtsacS365 = Cur;
                }
                else if (Ch == "T420")
                {
                    PtsacT420 = Cur;
                }
                else if (Ch == "S420")
                {
                    PtsacS420 = Cur;
                }
                await PtsaSetCurrent(Ch);
            }
            return true;
        }
        /// <summary>
        /// Only sets the flag; a running PCPtsaAutoCurrent sees it at the top of its next loop.
        /// </summary>
        public void PtsaStopAutoCurrent()
        {
            PtsaStopAutoCurrentFlag = true;
        }
        /// <summary>
        /// Takes the DI-water AD snapshot that PtsaCalibrate needs, keeping the lit AD of each
        /// channel (reply indices 1, 3, 5, 7) in PtsaCalDIAD slots 0 to 3.
        /// </summary>
        public async Task<bool> PtsaMeasureDI()
        {
            ushort[] response;
            response = await _sfcMaster.PtsaReadAd();
            if (response == null)
            {
                Message += Environment.NewLine + "Ptsa measure DI failed!"; 
                return false;
            }
            PtsaCalDIAD[0] = response[1];
            PtsaCalDIAD[1] = response[3];
            PtsaCalDIAD[2] = response[5];
            PtsaCalDIAD[3] = response[7];
            Message += Environment.NewLine + "Ptsa measure DI success!";
            Message += Environment.NewLine + "\tDark\tAD\tCurrent";
            Message += Environment.NewLine + "t365\t" + response[0] + "\t" + PtsaCalDIAD[0] + "\t" + PtsacT365;
            Message += Environment.NewLine + "s365\t" + response[2] + "\t" + PtsaCalDIAD[1] + "\t" + PtsacS365;
            Message += Environment.NewLine + "t420\t" + response[4] + "\t" + PtsaCalDIAD[2] + "\t" + PtsacT420;
            Message += Environment.NewLine + "s420\t" + response[6] + "\t" + PtsaCalDIAD[3] + "\t" + PtsacS420;
            return true;
        }
        /// <summary>
        /// Takes the 100 ppb AD snapshot in the same slot layout as PtsaMeasureDI, into
        /// PtsaCal100AD.
        /// </summary>
        public async Task<bool> PtsaMeasure100()
        {
            ushort[] response;
            response = await _sfcMaster.PtsaReadAd();
            if (response == null)
            {
                Message += Environment.NewLine + "Ptsa measure 100ppb failed!";
                return false;
            }

            PtsaCal100AD[0] = response[1];
            PtsaCal100AD[1] = response[3];
            PtsaCal100AD[2] = response[5];
            PtsaCal100AD[3] = response[7];

            Message += Environment.NewLine + "Ptsa measure 100ppb success!";
            Message += Environment.NewLine + "\tDark\tAD\tCurrent";
            Message += Environment.NewLine + "t365\t" + response[0] + "\t" + PtsaCal100AD[0] + "\t" + PtsacT365;
            Message += Environment.NewLine + "s365\t" + response[2] + "\t" + PtsaCal100AD[1] + "\t" + PtsacS365;
            Message += Environment.NewLine + "t420\t" + response[4] + "\t" + PtsaCal100AD[2] + "\t" + PtsacT420;
            Message += Environment.NewLine + "s420\t" + response[6] + "\t" + PtsaCal100AD[3] + "\t" + PtsacS420;
            return true;
        }
        /// <summary>
        /// Computes the PTSA slope from the DI and 100 ppb snapshots and writes it to the device.
        /// The formula depends on the hardware version and whether fluorescein is enabled; a slope
        /// that is infinite or NaN is rejected before anything is written.
        /// </summary>
        public async Task<bool> PtsaCalibrate()
        {
            bool state = true;
            for (int i = 0; i < 4; i++)
            {
                // A zero in any slot means that snapshot has not been taken yet, so the
                // calibration is refused.
                if (PtsaCalDIAD[i] == 0)
                {
                    state = false;
                    break;
                }
            }
            if (state == false)
            {
                Message += Environment.NewLine + "Error! Please measure ptsa DI!";
                return false;
            }
            for (int i = 0; i < 4; i++)
            {
                if (PtsaCal100AD[i] == 0)
                {
                    state = false;
                    break;
                }
            }
            if (state == false)
            {
                Message += Environment.NewLine + "Error! Please measure 100ppb solution";
                return false;
            }

            float cT365;
            float cT420;
            float cS360;
            float cS420;

            // Each ratio divides a 100 ppb slot by the DI value in the same slot. The ratio names
            // follow slot order: slot 1 feeds cT420 and slot 2 feeds cS360.
            cT365 = ((float)PtsaCal100AD[0] / PtsaCalDIAD[0]);
            cT420 = ((float)PtsaCal100AD[1] / PtsaCalDIAD[1]);
            cS360 = ((float)PtsaCal100AD[2] / PtsaCalDIAD[2]);
            cS420 = ((float)PtsaCal100AD[3] / PtsaCalDIAD[3]);

            decimal num = 1;
            string tempr = SysHardVersion;
            // Keeps only digits and dots; for example, "V1.60" becomes "1.60". Text with two dots,
            // such as "1.2.3", fails the next pattern, and num stays 1.
            tempr = Regex.Replace(tempr, @"[^\d.\d]", "");
            if (Regex.IsMatch(tempr, @"^[+-]?\d*[.]?\d*$") && Regex.IsMatch(tempr, @"\d"))
            {
                num = decimal.Parse(tempr);
            }
            // The formula blocks below run in sequence, and each later matching block overwrites
            // the slope. For example, with fluorescein off: 1.60 keeps the formula from the else
            // branch, 2.20 ends with the num >= 2.15 formula, and 3.10 ends with the num >= 3.05
            // formula.
            if (FluoresceinStatus != "Enable" && num <= (decimal)1.55)
            {
                PtsaCalSlope = (100 - PtsaT2 * (cS420 - 1) / cS360) * (cT365 + PtsaT1 * (cS420 - 1)) / (cT420 - 1);
            }
            else
            {
                PtsaCalSlope = (100 - PtsaT2 * cS420 / cS360) * (cT365 + PtsaT1 * cS420) / (cT420 - 1);
            }

           
            if (FluoresceinStatus == "Enable" && num > (decimal)1.650)
            {
                PtsaCalSlope = (100 - PtsaT2 * (cS420 / cT365) / cS360) * (cT365 + PtsaT1 * (cS420 / cT365)) / (cT420 - 1);
            }
            else if (num > (decimal)1.650)
            {
                PtsaCalSlope = (float)(100.0 - PtsaT2 * (cS420 - 1.0) / cS360) * (cT365 + PtsaT1 * cS420) / (cT420 - 1);
            }

            if (num >= (decimal)2.15)
            {
                if(FluoresceinStatus == "Enable")
                {
                    PtsaCalSlope = (float)(100.0 * (cT365 + PtsaT1 * cS420 + PtsaT2 * (cS420 - 1.0)) / (cT420 - 1.0));
                }
                else
                {
                    PtsaCalSlope = (float)((100.0 - PtsaT2 * (cS420 - 1.0) / cS360) * (cT365 + PtsaT1 * (cS420 - 1.0)) / (cT420 - 1.0));
                }
                
            } 

            if (num >= (decimal)3.05)
            {
                if (FluoresceinStatus == "Enable")
                {
                    PtsaCalSlope = (float)(100.0 - PtsaT2 * (cS420 - 1.0)) * (cT365 + PtsaT1 * cS420 / cT365) / (cT420 - 1);
                }
                else
                {
                    PtsaCalSlope = (float)((100.0 - PtsaT2 * (cS420 - 1.0) / cS360) * (cT365 + PtsaT1 * (cS420 - 1.0)) / (cT420 - 1.0));
                }
            }
            // A ratio of exactly 1 for cT420 makes the divisor zero, which gives an infinite or
            // NaN slope; that result is reported and nothing is written.
            if (float.IsInfinity(PtsaCalSlope) || float.IsNaN(PtsaCalSlope))
            {
                Message += Environment.NewLine + "Error! Slope: " + PtsaCalSlope;
                return false;
            }
            Message += Environment.NewLine + "Succes! Slope: " + PtsaCalSlope;
            // The slope has already been stored in PtsaCalSlope; PtsaCalWriteSlope sends it to the
            // device.
            await PtsaCalWriteSlope();
            return true;
        }
    #endregion
    }
}
