/*
 * Drives factory setup of the device over the Modbus master `_sfcMaster`: it reads and writes the
 * fluorescein, turbidity, EPA and ISO turbidity parameter blocks, triggers auto-current and
 * calibration steps, reads raw AD values, and searches for the PTSA t1 setting. Each method awaits
 * one or more `_sfcMaster` calls, copies fields between a parameter structure and the view model's
 * bound properties, and appends status lines to `Message`, which works as a running log. For the
 * EPA and ISO blocks, a write is refused until a read has succeeded, using EPAParaFlag and
 * ISOParaFlag. The auto-current methods reread the matching parameter block when the device
 * answers "Success!". PtsaAutoSetT1 depends on GetPtsaParameters and SetPtsaParameters, and writes
 * PtsaT1 on each step.
 */
using Modbus.Utility;
using MvvmCross;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.Threading.Tasks;
using System.Windows;
using torsaTix.Model;
using LineSeries = OxyPlot.Series.LineSeries;

namespace torsaTix.PC.ViewModels
{
    partial class SP910FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        /// <summary>
        /// PTSA自动校准t1
        /// </summary>
        public async Task PtsaAutoSetT1()
        {
            // Numbers each attempt in the log, starting at 1.
            int i = 1;
            Message = Message + Environment.NewLine + "Start Auto Set t1 of Ptsa：";
            // The start, step and bounds are copied into locals once, so editing the bound
            // properties while the search runs does not change it.
            float t1 = Ptsat1Start;
            float step = Ptsat1Step;
            float min = Ptsat1Min;
            float max = Ptsat1Max;
            // Parameters are read before the loop, so a failed read stops the routine before
            // anything is written.
            if (!await GetPtsaParameters())
            {
                Message = Message + Environment.NewLine + "Failed!";
                return;
            }
            // If Ptsat1Start is outside [min, max], the loop never runs and result stays 0. The
            // final range check then judges that 0 against the end-point window.
            float result = 0;
            // Holds the last direction t1 moved: -1 down, 1 up, 0 not yet moved. A reading that
            // asks for the opposite direction means the target was stepped over, and the search
            // stops.
            int direction = 0;
            // Both bounds are inclusive. Once t1 steps past either bound the loop ends and the
            // last reading decides the outcome.
            while (min <= t1 && t1 <= max)
            {
                // The postfix i++ logs the current attempt number and then advances it.
                Message = Message + Environment.NewLine + i++ + ") t1 = " + t1;
                // PtsaT1 always holds the value actually written, even after the loop has moved
                // the local t1 outside the range.
                PtsaT1 = t1;
                // A failed write returns at once, so neither "Finished!" nor a success or failure
                // line is logged.
                if (!await SetPtsaParameters())
                {
                    return;
                }
                // Element 0 is a status bitmask and elements 1 and 2 are the two 16-bit halves of
                // the float reading. Status flags are only logged and never stop the search.
                var write = await _sfcMaster.PtsaReadValue();
                // Several flags can be set at once. For example, a status of 0x05 logs both "color
                // too high" and "over range".
                if (write[0] != 0)
                {
                    if ((write[0] & 0x01) != 0)
                    {
                        Message = Message + Environment.NewLine + "PTSA: color too high!";
                    }
                    if ((write[0] & 0x02) != 0)
                    {
                        Message = Message + Environment.NewLine + "PTSA: turbidity too high!";
                    }
                    if ((write[0] & 0x04) != 0)
                    {
                        Message = Message + Environment.NewLine + "PTSA: over range!";
                    }
                    if ((write[0] & 0x08) != 0)
                    {
                        Message = Message + Environment.NewLine + "PTSA: under range!";
                    }
                }
                // ModbusUtility.GetSingle takes the high-order word first, so write[2] is the high
                // half and write[1] the low half.
                result = ModbusUtility.GetSingle(write[2], write[1]);
                Message = Message + Environment.NewLine + "  PTSA = " + result;
                // Keeps the t1 just tested, so the loop can tell whether the step actually changed
                // it.
                float previous = t1;
                // Below the window, t1 is lowered. Worked example with window [9.5, 10.5], t1 = 5
                // and step 1: a reading of 9 sets direction -1 and t1 = 4. If the next reading is
                // 11, direction < 0 forces a break, and 11 is reported as Failed.
                if (result < PtsaEndPointMin)
                {
                    // An upward move followed by a reading below the window means the value jumped
                    // across the window between two steps, so there is no point continuing.
                    if (direction > 0)
                    {
                        break;
                    }
                    direction = -1;
                    t1 -= step;
                }
                else if (result > PtsaEndPointMax)
                {
                    // This is the mirror of the case above: a downward move followed by a reading
                    // above the window ends the search.
                    if (direction < 0)
                    {
                        break;
                    }
                    // Above the window, t1 is raised by one step.
                    direction = 1;
                    t1 += step;
                }
                else
                {
                    // The reading is inside [PtsaEndPointMin, PtsaEndPointMax], so the current
                    // PtsaT1 is kept.
                    break;
                }
                // A step of 0, or a step too small to change a large float, leaves t1 unchanged.
                // Without this break the same value would be written forever.
                if (t1 == previous)
                {
                    break;
                }
            }
            // The loop can also end because t1 left [min, max]. In that case the last reading is
            // outside the window and the result is Failed.
            Message = Message + Environment.NewLine + "Finished!";
            // Success is judged only by the last reading, not by how the loop ended.
            if (PtsaEndPointMin <= result && result <= PtsaEndPointMax)
            {
                Message = Message + Environment.NewLine + "Sucess!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Failed!";
            }
        }

        /// <summary>
        /// 读荧光素参数
        /// </summary>
        public async Task GetFluoresceinParameters()
        {
            // With no master connected, the method returns silently and logs nothing.
            if (_sfcMaster == null)
            {
                return;
            }
            // The parameters come in two blocks. If block 1 fails, nothing is updated. If block 2
            // fails, the block-1 properties are already updated while the block-2 properties keep
            // their old values.
            var flcnPara1 = await _sfcMaster.GetFluoresceinParameters1();
            if (flcnPara1 == null)
            {
                Message = Message + Environment.NewLine + "Read fluorescein parameter1 failed!";
                return;
            }
            else
            {
                Message = Message + Environment.NewLine + "Read fluorescein parameter1 success!";
            }
            FluoresceinSlopeLow = flcnPara1.SlopeLow;
            FluoresceinOffsetLow = flcnPara1.OffsetLow;
            Fluoresceins470DiLow = flcnPara1.S470DiLow;
            FluoresceinLedNum = flcnPara1.LedNum;
            FluoresceinPdNum = flcnPara1.PdNum;
            FluoresceincS470Low = flcnPara1.Cs470Low;
            FluoresceinMin = flcnPara1.Min;
            FluoresceinMax = flcnPara1.Max;
            // Name is a fixed-length char array padded with '\0'. The string is cut at the first
            // null, so a name stored as "ABC" followed by nulls becomes "ABC". If there is no
            // null, the whole array is kept.
            FluoresceinProductName = new string(flcnPara1.Name);
            int index = FluoresceinProductName.IndexOf('\0');
            if (index != -1)
            {
                FluoresceinProductName = FluoresceinProductName.Substring(0, index);
            }
            FluoresceinFactor = flcnPara1.Factor;
            FluoresceinAutoMinLow = flcnPara1.AutoMinLow;
            FluoresceinAutoMaxLow = flcnPara1.AutoMaxLow;
            FluoresceincS470Mid = flcnPara1.Cs470Mid;
            Fluoresceins470DiMid = flcnPara1.S470DiMid;
            FluoresceinSlopeMid = flcnPara1.SlopeMid;
            FluoresceinOffsetMid = flcnPara1.OffsetMid;

            // The second block is read only after the first has been applied to the properties.
            var flcnPara2 = await _sfcMaster.GetFluoresceinParameters2();
            if (flcnPara2 == null)
            {
                Message = Message + Environment.NewLine + "Read fluorescein parameter2 failed!";
                return;
            }
            else
            {
                Message = Message + Environment.NewLine + "Read fluorescein parameter2 success!";
            }
            FluoresceincS470High = flcnPara2.Cs470High;
            Fluoresceins470DiHigh = flcnPara2.S470DiHigh;
            FluoresceinSlopeHigh = flcnPara2.SlopeHigh;
            FluoresceinOffsetHigh = flcnPara2.OffsetHigh;
            FluoresceinChangeLimitLow = flcnPara2.ChangeLimitLow;
            FluoresceinChangeLimitMid = flcnPara2.ChangeLimitMid;
            FluoresceinChangeLimitHigh = flcnPara2.ChangeLimitHigh;
            FluoresceinAutoMinMid = flcnPara2.AutoMinMid;
            FluoresceinAutoMaxMid = flcnPara2.AutoMaxMid;
            FluoresceinAutoMinHigh = flcnPara2.AutoMinHigh;
            FluoresceinAutoMaxHigh = flcnPara2.AutoMaxHigh;
            // Copies into the existing FluoresceinRsv array. The loop runs over
            // FluoresceinRsv.Length, so the device's Rsv must be at least that long.
            for (int i = 0; i < FluoresceinRsv.Length; i++)
            {
                FluoresceinRsv[i] = flcnPara2.Rsv[i];
            }
        }

        /// <summary>
        /// 写荧光素参数
        /// </summary>
        public async Task SetFluoresceinParameters()
        {
            // Builds block 1 entirely from the bound properties. Values never read from the device
            // are sent as whatever the properties currently hold.
            var flcnPara1 = new SP910FluoresceinParameter1();
            flcnPara1.SlopeLow = FluoresceinSlopeLow;
            flcnPara1.OffsetLow = FluoresceinOffsetLow;
            flcnPara1.S470DiLow = Fluoresceins470DiLow;
            flcnPara1.LedNum = FluoresceinLedNum;
            flcnPara1.PdNum = FluoresceinPdNum;
            flcnPara1.Cs470Low = FluoresceincS470Low;
            flcnPara1.Min = FluoresceinMin;
            flcnPara1.Max = FluoresceinMax;
            // The name is fitted into the fixed-length Name array. Extra characters are dropped,
            // and shorter names are padded with '\0', which GetFluoresceinParameters trims off
            // again.
            char[] nameArr = FluoresceinProductName.ToCharArray();
            for (int i = 0; i < flcnPara1.Name.Length; i++)
            {
                if (i < nameArr.Length)
                {
                    flcnPara1.Name[i] = nameArr[i];
                }
                else
                {
                    flcnPara1.Name[i] = '\0';
                }
            }
            flcnPara1.Factor = FluoresceinFactor;
            flcnPara1.AutoMinLow = FluoresceinAutoMinLow;
            flcnPara1.AutoMaxLow = FluoresceinAutoMaxLow;
            flcnPara1.Cs470Mid = FluoresceincS470Mid;
            flcnPara1.S470DiMid = Fluoresceins470DiMid;
            flcnPara1.SlopeMid = FluoresceinSlopeMid;
            flcnPara1.OffsetMid = FluoresceinOffsetMid;
            // Block 2 is sent only when block 1 returns exactly "success" in lowercase. Any other
            // text, including "Success!", skips the second write.
            string result = await _sfcMaster.SetFluoresceinParameters1(flcnPara1);
            Message = Message + Environment.NewLine + "Write fluorescein parameter1 " + result;
            if (result == "success")
            {
                var flcnPara2 = new SP910FluoresceinParameter2();
                flcnPara2.Cs470High = FluoresceincS470High;
                flcnPara2.S470DiHigh = Fluoresceins470DiHigh;
                flcnPara2.SlopeHigh = FluoresceinSlopeHigh;
                flcnPara2.OffsetHigh = FluoresceinOffsetHigh;
                flcnPara2.ChangeLimitLow = FluoresceinChangeLimitLow;
                flcnPara2.ChangeLimitMid = FluoresceinChangeLimitMid;
                flcnPara2.ChangeLimitHigh = FluoresceinChangeLimitHigh;
                flcnPara2.AutoMinMid = FluoresceinAutoMinMid;
                flcnPara2.AutoMaxMid = FluoresceinAutoMaxMid;
                flcnPara2.AutoMinHigh = FluoresceinAutoMinHigh;
                flcnPara2.AutoMaxHigh = FluoresceinAutoMaxHigh;
                // The loop runs over flcnPara2.Rsv.Length, so FluoresceinRsv must be at least as
                // long as that array.
                for (int i = 0; i < flcnPara2.Rsv.Length; i++)
                {
                    flcnPara2.Rsv[i] = FluoresceinRsv[i];
                }
                string result1 = await _sfcMaster.SetFluoresceinParameters2(flcnPara2);
                Message = Message + Environment.NewLine + "Write fluorescein parameter2 " + result1;
            }
        }

        /// <summary>
        /// 读取荧光素AD
        /// </summary>
        public async Task FluoresceinReadAd(string selection)
        {
            // Int32.Parse throws on text that is not a number. A value of 1 selects Low, 2 selects
            // Mid, and any other number is treated as High, both in the request and in the log.
            int sel = Int32.Parse(selection);
            var write = await _sfcMaster.FluoresceinReadAd(sel);
            if (write != null)
            {
                if (sel == 1)
                {
                    Message = Message + Environment.NewLine + "Read fluorescein Low AD success!";
                }
                else if (sel == 2)
                {
                    Message = Message + Environment.NewLine + "Read fluorescein Mid AD success!";
                }
                else
                {
                    Message = Message + Environment.NewLine + "Read fluorescein High AD success!";
                }
                // Writes a tab-separated header for the row below. Dark and AD come from the
                // device, and Current is taken from the view model's property.
                Message = Message + Environment.NewLine + "dark\tAD\tCurrent";
                // Element 0 is the dark reading and element 1 the AD reading. The Current column
                // shows the last value loaded or edited in the view model, not a value returned by
                // this call.
                if (sel == 1)
                {
                    Message = Message + Environment.NewLine + write[0].ToString() + "\t" + write[1].ToString() + "\t" + FluoresceincS470Low.ToString();
                }
                else if (sel == 2)
                {
                    Message = Message + Environment.NewLine + write[0].ToString() + "\t" + write[1].ToString() + "\t" + FluoresceincS470Mid.ToString();
                }
                else
                {
                    Message = Message + Environment.NewLine + write[0].ToString() + "\t" + write[1].ToString() + "\t" + FluoresceincS470High.ToString();
                }
            }
            else
            {
                // A null response is reported as a failure for the selected range only, and the
                // properties are left unchanged.
                if (sel == 1)
                {
                    Message = Message + Environment.NewLine + "Read fluorescein Low AD failed!";
                }
                else if (sel == 2)
                {
                    Message = Message + Environment.NewLine + "Read fluorescein Mid AD failed!";
                }
                else
                {
                    Message = Message + Environment.NewLine + "Read fluorescein High AD failed!";
                }
            }
        }

        /// <summary>
        /// 自动校准荧光素的电流
        /// </summary>
        public async Task FluoresceinAutoCurrent(string selection)
        {
            // Values 1, 2 and 3 name Low, Mid and High. Any other number is still sent to the
            // device, logs "Unknow error", and its result is still checked below.
            int sel = Int32.Parse(selection);
            var result = await _sfcMaster.FluoresceinAutoCurrent(sel);
            if (sel == 1)
            {
                Message = Message + Environment.NewLine + "Fluorescein low auto current " + result;
            }
            else if (sel == 2)
            {
                Message = Message + Environment.NewLine + "Fluorescein mid auto current " + result;
            }
            else if (sel == 3)
            {
                Message = Message + Environment.NewLine + "Fluorescein high auto current " + result;
            }
            else
            {
                Message = Message + Environment.NewLine + "Unknow error";
            }
            // On "Success!" both fluorescein blocks are read again, so the bound properties match
            // the device after the adjustment. Any other reply leaves them unchanged.
            if (result == "Success!")
            {
                await GetFluoresceinParameters();
            }
        }

        /// <summary>
        /// 荧光素读取数据
        /// </summary>
        public async Task FlcnReadValue()
        {
            // The reply has the same layout as the PTSA reading: element 0 is status, and the
            // float is built from element 2 (high word) and element 1 (low word).
            var write = await _sfcMaster.FlcnReadValue();
            float result;
            if (write != null)
            {
                // A nonzero status logs a failure, but the value is still decoded and shown.
                if (write[0] == 0)
                {
                    Message = Message + Environment.NewLine + "Read Fluorescein value success!";
                }
                else
                {
                    Message = Message + Environment.NewLine + "Read Fluorescein value failed!";
                }
                result = ModbusUtility.GetSingle(write[2], write[1]);
                Message = Message + Environment.NewLine + "Fluorescein value: " + result.ToString() + " ppb.";
            }
            else
            {
                Message = Message + Environment.NewLine + "Read Fluorescein value failed! Time out!";
            }
        }

        /// <summary>
        /// 荧光素校准0点
        /// </summary>
        public async Task FlcnReadCalZeroValue()
        {
            // Elements 1 to 3 are logged in the order low, mid, high. They are printed even when
            // the status in element 0 reports failure.
            var write = await _sfcMaster.FlcnCalZero();
            if (write != null)
            {
                if (write[0] == 0)
                {
                    Message = Message + Environment.NewLine + "Fluorescein calibrate zero success!";
                }
                else
                {
                    Message = Message + Environment.NewLine + "Fluorescein calibrate zero failed!";
                }
                // Prints the low value first, followed by the mid and high values in parentheses.
                Message = Message + Environment.NewLine + "s520DiLow(s520DiMid, s520DiHigh): " + write[1].ToString() + "(" + write[2].ToString() + ", " + write[3].ToString() + ")";
            }
            else
            {
                Message = Message + Environment.NewLine + "Calibrate zero failed! No response! Time out!";
            }
        }

        /// <summary>
        /// 荧光素校准设置低点溶液
        /// </summary>
        public async Task FlcnSetCalLowSolution()
        {
            // Sends the low-point solution value from FlcnCalSolutionLow. The return value only
            // says whether the device accepted it.
            bool result = await _sfcMaster.FlcnSetCalLowSolution(FlcnCalSolutionLow);
            if (result)
            {
                Message = Message + Environment.NewLine + "Set calibrate low solution true!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set calibrate low solution failed!";
            }
        }

        /// <summary>
        /// 荧光素校准设置中点溶液
        /// </summary>
        public async Task FlcnSetCalLMidSolution()
        {
            // Same as the low-point setter, but for the mid solution from FlcnCalSolutionMid.
            bool result = await _sfcMaster.FlcnSetCalMidSolution(FlcnCalSolutionMid);
            if (result)
            {
                Message = Message + Environment.NewLine + "Set calibrate Mid solution true!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set calibrate Mid solution failed!";
            }
        }

        /// <summary>
        /// 荧光素校准设置高点溶液
        /// </summary>
        public async Task FlcnSetCalLHighSolution()
        {
            // Same as the low-point setter, but for the high solution from FlcnCalSolutionHigh.
            bool result = await _sfcMaster.FlcnSetCalHighSolution(FlcnCalSolutionHigh);
            if (result)
            {
                Message = Message + Environment.NewLine + "Set calibrate High solution true!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set calibrate High solution failed!";
            }
        }

        /// <summary>
        /// 荧光素校准读取低点溶液
        /// </summary>
        public async Task FlcnReadCalLowSolution()
        {
            // The low solution value is sent again before reading, so the device calibrates
            // against the current FlcnCalSolutionLow. If that send fails, no read is made.
            if (await _sfcMaster.FlcnSetCalLowSolution(FlcnCalSolutionLow))
            {
                Message = Message + Environment.NewLine + "Set calibrate low solution true!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set calibrate low solution failed!";
                return;
            }

            // Element 0 is status, and elements 1 and 2 are logged as the low and mid values.
            var write = await _sfcMaster.FlcnReadCalLowSolution();
            if (write != null)
            {
                if (write[0] == 0)
                {
                    Message = Message + Environment.NewLine + "Fluorescein calibrate low solution success!";
                }
                else
                {
                    Message = Message + Environment.NewLine + "Fluorescein calibrate low solution failed!";
                }
                // The low step shows its own value in element 1 and the next range's value in
                // element 2.
                Message = Message + Environment.NewLine + "s520DiLow(s520DiMid): " + write[1].ToString() + "(" + write[2].ToString() + ")";
            }
            else
            {
                Message = Message + Environment.NewLine + "Fluorescein calibrate low solution failed! Time out.";
            }
        }

        /// <summary>
        /// 荧光素校准读取中溶液数据
        /// </summary>
        public async Task FlcnReadCalMidSolution()
        {
            // The mid solution value is sent first. If that send fails, the read below is skipped.
            if (await _sfcMaster.FlcnSetCalMidSolution(FlcnCalSolutionMid))
            {
                Message = Message + Environment.NewLine + "Set calibrate Mid solution true!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set calibrate Mid solution failed!";
                return;
            }

            // For the mid step, elements 2 and 3 are logged; element 1 is not shown.
            var write = await _sfcMaster.FlcnReadCalMidSolution();
            if (write != null)
            {
                if (write[0] == 0)
                {
                    Message = Message + Environment.NewLine + "Fluorescein calibrate mid solution success!";
                }
                else
                {
                    Message = Message + Environment.NewLine + "Fluorescein calibrate mid solution failed!";
                }
                // Shows the mid value, with the high value in parentheses.
                Message = Message + Environment.NewLine + "s520DiMid(520DiHigh): " + write[2].ToString() + "(" + write[3].ToString() + ")";
            }
            else
            {
                Message = Message + Environment.NewLine + "Fluorescein calibrate mid solution failed! Time out.";
            }
        }

        /// <summary>
        /// 荧光素校准读取高溶液数据
        /// </summary>
        public async Task FlcnReadCalHighSolution()
        {
            // The high solution value is sent first. If that send fails, the read below is
            // skipped.
            if (await _sfcMaster.FlcnSetCalHighSolution(FlcnCalSolutionHigh))
            {
                Message = Message + Environment.NewLine + "Set calibrate High solution true!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Set calibrate High solution failed!";
                return;
            }

            // For the high step, only element 3 is logged.
            var write = await _sfcMaster.FlcnReadCalHighSolution();
            if (write != null)
            {
                if (write[0] == 0)
                {
                    Message = Message + Environment.NewLine + "Fluorescein calibrate High solution success!";
                }
                else
                {
                    Message = Message + Environment.NewLine + "Fluorescein calibrate High solution failed!";
                }
                Message = Message + Environment.NewLine + "s520DiHigh: " + write[3].ToString();
            }
            else
            {
                Message = Message + Environment.NewLine + "Fluorescein calibrate High solution failed! Time out.";
            }
        }

        /// <summary>
        /// 获取浊度参数
        /// </summary>
        public async Task GetTurbidityParameters()
        {
            // With no master connected, the method returns without logging.
            if (_sfcMaster == null)
            {
                return;
            }
            // Turbidity uses a single parameter block. A null reply leaves every turbidity
            // property unchanged.
            var writeTurbPara = await _sfcMaster.GetTurbiditygParameters();
            if (writeTurbPara == null)
            {
                Message = Message + Environment.NewLine + "Read turbidity parameter1 failed!";
                return;
            }
            else
            {
                Message = Message + Environment.NewLine + "Read turbidity parameter success!";
            }
            TurbiditySlopeLow = writeTurbPara.SlopeLow;
            TurbidityOffsetLow = writeTurbPara.OffsetLow;
            TurbiditySlopeHigh = writeTurbPara.SlopeHigh;
            TurbidityOffsetHigh = writeTurbPara.OffsetHigh;
            TurbidityMin = writeTurbPara.Min;
            TurbidityMax = writeTurbPara.Max;
            TurbidityChangeLimit = writeTurbPara.ChangeLimit;
            TurbidityLedNumLow = writeTurbPara.LedNumLow;
            TurbidityPdNumLow = writeTurbPara.PdNumLow;
            TurbidityLedCurrentLow = writeTurbPara.LedCurrentLow;
            TurbidityLedNumHigh = writeTurbPara.LedNumHigh;
            TurbidityPdNumHigh = writeTurbPara.PdNumHigh;
            TurbidityLedCurrentHigh = writeTurbPara.LedCurrentHigh;
            TurbidityCalLimitLow = writeTurbPara.CalLimitLow;
            TurbidityCalLimitHigh = writeTurbPara.CalLimitHigh;
            TurbidityAutoMinLow = writeTurbPara.AutoMinLow;
            TurbidityAutoMaxLow = writeTurbPara.AutoMaxLow;
            TurbidityAutoMinHigh = writeTurbPara.AutoMinHigh;
            TurbidityAutoMaxHigh = writeTurbPara.AutoMaxHigh;
            TurbidityDiLow = writeTurbPara.DiLow;
            TurbidityDiHigh = writeTurbPara.DiHigh;
            // Copies into the existing TurbidityRsv array, so the device's Rsv must be at least
            // TurbidityRsv.Length long.
            for (int i = 0; i < TurbidityRsv.Length; i++)
            {
                TurbidityRsv[i] = writeTurbPara.Rsv[i];
            }
        }

        /// <summary>
        /// 写浊度参数
        /// </summary>
        public async Task<bool> SetTurbidityParameters()
        {
            // Builds the block from the bound properties. The caller receives the device's bool
            // result as well as the log line.
            SP910TurbidityParameter para = new SP910TurbidityParameter();
            para.SlopeLow = TurbiditySlopeLow;
            para.OffsetLow = TurbidityOffsetLow;
            para.SlopeHigh = TurbiditySlopeHigh;
            para.OffsetHigh = TurbidityOffsetHigh;
            para.Min = TurbidityMin;
            para.Max = TurbidityMax;
            para.ChangeLimit = TurbidityChangeLimit;
            para.LedNumLow = TurbidityLedNumLow;
            para.PdNumLow = TurbidityPdNumLow;
            para.LedCurrentLow = TurbidityLedCurrentLow;
            para.LedNumHigh = TurbidityLedNumHigh;
            para.PdNumHigh = TurbidityPdNumHigh;
            para.LedCurrentHigh = TurbidityLedCurrentHigh;
            para.CalLimitLow = TurbidityCalLimitLow;
            para.CalLimitHigh = TurbidityCalLimitHigh;
            para.AutoMinLow = TurbidityAutoMinLow;
            para.AutoMaxLow = TurbidityAutoMaxLow;
            para.AutoMinHigh = TurbidityAutoMinHigh;
            para.AutoMaxHigh = TurbidityAutoMaxHigh;
            para.DiLow = TurbidityDiLow;
            para.DiHigh = TurbidityDiHigh;
            // The loop is bounded by TurbidityRsv.Length, so para.Rsv must be at least that long.
            for (int i = 0; i < TurbidityRsv.Length; i++)
            {
                para.Rsv[i] = TurbidityRsv[i];
            }
            var write = await _sfcMaster.SetTurbidityParameters(para);
            if (write)
            {
                Message = Message + Environment.NewLine + "Write turbidity parameter success!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Write turbidity parameter failed!";
            }
            return write;
        }

        /// <summary>
        /// 读取浊度EPA参数
        /// </summary>
        public async Task<bool> GetTurbParametersEPA()
        {
            // Returns false with no log when no master is connected.
            if (_sfcMaster == null)
            {
                return false;
            }
            var para = await _sfcMaster.GetTurbEPAParameters();
            if (para == null)
            {
                Message = Message + Environment.NewLine + "Read turbidity parameter EPA failed!";
                return false;
            }
            else
            {
                Message = Message + Environment.NewLine + "Read turbidity parameter EPA success!";
            }
            // Set only after a non-null read. It enables SetTurbParametersEPA and is never cleared
            // in this code, so later writes are allowed even if a later read fails.
            EPAParaFlag = true;
            this.EPATurbSlopeLow = para.SlopeLow;
            this.EPATurbOffsetLow = para.OffsetLow;
            this.EPATurbSlopeHigh = para.SlopeHigh;
            this.EPATurbOffsetHigh = para.OffsetHigh;
            this.EPATurbMin = para.Min;
            this.EPATurbMax = para.Max;
            this.EPATurbChangeLimit = para.ChangeLimit;
            this.EPATurbLedNum = para.LedNum;
            this.EPATurbPDCh = para.PdNum;
            this.EPATurbLedCurLow = para.LedCurrentLow;
            this.EPATurbLedCurHigh = para.LedCurrentHigh;
            this.EPATurbAutoMinLow = para.AutoMinLow;
            this.EPATurbAutoMaxLow = para.AutoMaxLow;
            this.EPATurbAutoMinHigh = para.AutoMinHigh;
            this.EPATurbAutoMaxHigh = para.AutoMaxHigh;
            this.EPATurbCalLimitLow = para.CalLimitLow;
            this.EPATurbCalLimitHigh = para.CalLimitHigh;
            this.EPADarkADLow = para.DarkLowAD;
            this.EPADarkADHigh = para.DarkHighAD;
            this.EPATurbDiAD = para.DiAD;
            this.EPATurbSolution1ADLow = para.Solution1ADLow;
            this.EPATurbSolution1ADHigh = para.Solution1ADHigh;
            this.EPATurbSolution2ADHigh = para.Solution2ADHigh;
            // A new array sized to the device's reserved field replaces EPARsv on every read, so
            // its length always matches the last successful read.
            this.EPARsv = new ushort[para.Rsv.Length];
            for (int i = 0; i < this.EPARsv.Length; i++)
            {
                this.EPARsv[i] = para.Rsv[i];
            }
            return true;
        }

        /// <summary>
        /// 写浊度EPA参数
        /// </summary>
        public async Task<bool> SetTurbParametersEPA()
        {
            // Refuses to write until a read has succeeded, so every field sent, including the
            // reserved words, has been loaded from the device at least once.
            if (!EPAParaFlag)
            {
                Message = Message + Environment.NewLine + "Pleas read first!";
                return false;
            }
            _SP910TurbidityParameterNew para = new _SP910TurbidityParameterNew();
            para.SlopeLow = this.EPATurbSlopeLow;
            para.OffsetLow = this.EPATurbOffsetLow;
            para.SlopeHigh = this.EPATurbSlopeHigh;
            para.OffsetHigh = this.EPATurbOffsetHigh;
            para.Min = this.EPATurbMin;
            para.Max = this.EPATurbMax;
            para.ChangeLimit = this.EPATurbChangeLimit;
            para.LedNum = this.EPATurbLedNum;
            para.PdNum = this.EPATurbPDCh;
            para.LedCurrentLow = this.EPATurbLedCurLow;
            para.LedCurrentHigh = this.EPATurbLedCurHigh;
            para.AutoMinLow = this.EPATurbAutoMinLow;
            para.AutoMaxLow = this.EPATurbAutoMaxLow;
            para.AutoMinHigh = this.EPATurbAutoMinHigh;
            para.AutoMaxHigh = this.EPATurbAutoMaxHigh;
            para.CalLimitLow = this.EPATurbCalLimitLow;
            para.CalLimitHigh = this.EPATurbCalLimitHigh;
            para.DarkLowAD = this.EPADarkADLow;
            para.DarkHighAD = this.EPADarkADHigh;
            para.DiAD = this.EPATurbDiAD;
            para.Solution1ADLow = this.EPATurbSolution1ADLow;
            para.Solution1ADHigh = this.EPATurbSolution1ADHigh;
            para.Solution2ADHigh = this.EPATurbSolution2ADHigh;
            // Copies only up to the shorter of the two lengths. Any extra slots in para.Rsv keep
            // the defaults of a newly created _SP910TurbidityParameterNew.
            for (int i = 0; i < para.Rsv.Length && i < this.EPARsv.Length; i++)
            {
                para.Rsv[i] = this.EPARsv[i];
            }
            // The bool result is both logged and returned to the caller.
            var write = await _sfcMaster.SetTurbEPAParameters(para);
            if (write)
            {
                Message = Message + Environment.NewLine + "Write turbidity parameter EPA success!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Write turbidity parameter EPA failed!";
            }
            return write;
        }

        /// <summary>
        /// 读取浊度ISO参数
        /// </summary>
        public async Task<bool> GetTurbParametersISO()
        {
            // Returns false with no log when no master is connected.
            if (_sfcMaster == null)
            {
                return false;
            }
            var para = await _sfcMaster.GetTurbISOParameters();
            if (para == null)
            {
                Message = Message + Environment.NewLine + "Read turbidity parameter ISO failed!";
                return false;
            }
            Message = Message + Environment.NewLine + "Read turbidity parameter ISO success!";
            // Set only after a non-null read, which enables SetTurbParametersISO. Nothing in this
            // code clears it.
            ISOParaFlag = true;
            this.ISOTurbSlopeLow = para.SlopeLow;
            this.ISOTurbOffsetLow = para.OffsetLow;
            this.ISOTurbSlopeHigh = para.SlopeHigh;
            this.ISOTurbOffsetHigh = para.OffsetHigh;
            this.ISOTurbMin = para.Min;
            this.ISOTurbMax = para.Max;
            this.ISOTurbChangeLimit = para.ChangeLimit;
            this.ISOTurbLedNum = para.LedNum;
            this.ISOTurbPDCh = para.PdNum;
            this.ISOTurbLedCurLow = para.LedCurrentLow;
            this.ISOTurbLedCurHigh = para.LedCurrentHigh;
            this.ISOTurbAutoMinLow = para.AutoMinLow;
            this.ISOTurbAutoMaxLow = para.AutoMaxLow;
            this.ISOTurbAutoMinHigh = para.AutoMinHigh;
            this.ISOTurbAutoMaxHigh = para.AutoMaxHigh;
            this.ISOTurbCalLimitLow = para.CalLimitLow;
            this.ISOTurbCalLimitHigh = para.CalLimitHigh;
            this.ISODarkADLow = para.DarkLowAD;
            this.ISODarkADHigh = para.DarkHighAD;
            this.ISOTurbDiAD = para.DiAD;
            this.ISOTurbSolution1ADLow = para.Solution1ADLow;
            this.ISOTurbSolution1ADHigh = para.Solution1ADHigh;
            this.ISOTurbSolution2ADHigh = para.Solution2ADHigh;
            // ISORsv is rebuilt at the length of the device's reserved field on every successful
            // read.
            this.ISORsv = new ushort[para.Rsv.Length];
            for (int i = 0; i < para.Rsv.Length; i++)
            {
                this.ISORsv[i] = para.Rsv[i];
            }
            return true;
        }

        /// <summary>
        /// 写浊度ISO参数
        /// </summary>
        public async Task<bool> SetTurbParametersISO()
        {
            // Same guard as the EPA write: without a prior successful read, nothing is sent and
            // false is returned.
            if (!ISOParaFlag)
            {
                Message = Message + Environment.NewLine + "Please read first!";
                return false;
            }
            _SP910TurbidityParameterNew para = new _SP910TurbidityParameterNew();
            para.SlopeLow = this.ISOTurbSlopeLow;
            para.OffsetLow = this.ISOTurbOffsetLow;
            para.SlopeHigh = this.ISOTurbSlopeHigh;
            para.OffsetHigh = this.ISOTurbOffsetHigh;
            para.Min = this.ISOTurbMin;
            para.Max = this.ISOTurbMax;
            para.ChangeLimit = this.ISOTurbChangeLimit;
            para.LedNum = this.ISOTurbLedNum;
            para.PdNum = this.ISOTurbPDCh;
            para.LedCurrentLow = this.ISOTurbLedCurLow;
            para.LedCurrentHigh = this.ISOTurbLedCurHigh;
            para.AutoMinLow = this.ISOTurbAutoMinLow;
            para.AutoMaxLow = this.ISOTurbAutoMaxLow;
            para.AutoMinHigh = this.ISOTurbAutoMinHigh;
            para.AutoMaxHigh = this.ISOTurbAutoMaxHigh;
            para.CalLimitLow = this.ISOTurbCalLimitLow;
            para.CalLimitHigh = this.ISOTurbCalLimitHigh;
            para.DarkLowAD = this.ISODarkADLow;
            para.DarkHighAD = this.ISODarkADHigh;
            para.DiAD = this.ISOTurbDiAD;
            para.Solution1ADLow = this.ISOTurbSolution1ADLow;
            para.Solution1ADHigh = this.ISOTurbSolution1ADHigh;
            para.Solution2ADHigh = this.ISOTurbSolution2ADHigh;
            // Copies only up to the shorter of the two lengths. Any extra slots keep their default
            // values.
            for (int i = 0; i < para.Rsv.Length && i < this.ISORsv.Length; i++)
            {
                para.Rsv[i] = this.ISORsv[i];
            }
            // The result is logged and returned; the failure case is tested first here.
            var write = await _sfcMaster.SetTurbISOParameters(para);
            if (!write)
            {
                Message = Message + Environment.NewLine + "Write turbidity parameter ISO failed!";
            }
            else
            {
                Message = Message + Environment.NewLine + "Write turbidity parameter ISO succes!";
            }
            return write;
        }

        /// <summary>
        /// One request returns both ranges: elements 0 and 1 are the low dark and AD readings, and
        /// elements 2 and 3 are the high ones. A selection of 1 or 2 picks which pair to log. Any
        /// other number logs only the header on success and nothing on failure.
        /// </summary>
        public async Task TurbidityReadAd(string selection)
        {
            int sel = Int32.Parse(selection);
            var write = await _sfcMaster.TurbidityReadAd();
            if (write != null)
            {
                if (sel == 1)
                {
                    Message = Message + Environment.NewLine + "Read turbidity Low AD success!";
                }
                else if (sel == 2)
                {
                    Message = Message + Environment.NewLine + "Read turbidity High AD success!";
                }
                Message = Message + Environment.NewLine + "dark\tAD\tCurrent";
                if (sel == 1)
                {
                    // The Current column comes from TurbidityLedCurrentLow in the view model, not
                    // from this reply.
                    Message = Message + Environment.NewLine + write[0].ToString() + "\t" + write[1].ToString() + "\t" + TurbidityLedCurrentLow.ToString();
                }
                else if (sel == 2)
                {
                    // For the high range, the pair is taken from elements 2 and 3, with
                    // TurbidityLedCurrentHigh as the current.
                    Message = Message + Environment.NewLine + write[2].ToString() + "\t" + write[3].ToString() + "\t" + TurbidityLedCurrentHigh.ToString();
                }
            }
            else
            {
                if (sel == 1)
                {
                    Message = Message + Environment.NewLine + "Read turbidity Low AD failed!";
                }
                else if (sel == 2)
                {
                    Message = Message + Environment.NewLine + "Read turbidity High AD failed!";
                }
            }
        }

        /// <summary>
        /// A selection of 1 means low and 2 means high. Other numbers are still sent, log "Unknow
        /// error", and can still trigger the reread below.
        /// </summary>
        public async Task TurbidityAutoCurrent(string selection)
        {
            int sel = Int32.Parse(selection);
            var result = await _sfcMaster.TurbidityAutoCurrent(sel);
            if (sel == 1)
            {
                Message = Message + Environment.NewLine + "Turbidity low auto current " + result;
            }
            else if (sel == 2)
            {
                Message = Message + Environment.NewLine + "Turbidity high auto current " + result;
            }
            else
            {
                Message = Message + Environment.NewLine + "Unknow error";
            }
            if (result == "Success!")
            {
                // On "Success!" the turbidity block is read again, so the bound properties show
                // the device's values after the adjustment.
                await GetTurbidityParameters();
            }
        }

        /// <summary>
        /// Values 1 and 2 are EPA low and high, and 3 and 4 are ISO low and high. The cast to
        /// ushort wraps negative input, so -1 is sent as 65535.
        /// </summary>
        public async Task NewTurbAutoCurrent(string selection)
        {
            int sel = Int32.Parse(selection);
            var result = await _sfcMaster.NewTurbAutoCurrent((ushort)sel);
            if (sel == 1)
            {
                Message = Message + Environment.NewLine + "Turbidity EPA low auto current " + result;
            }
            else if (sel == 2)
            {
                Message = Message + Environment.NewLine + "Turbidity EPA high auto current " + result;
            }
            else if (sel == 3)
            {
                Message = Message + Environment.NewLine + "Turbidity ISO low auto current " + result;
            }
            else if (sel == 4)
            {
                Message = Message + Environment.NewLine + "Turbidity ISO high auto current " + result;
            }
            else
            {
                Message = Message + Environment.NewLine + "Unknow error";
            }
            // Only EPA selections trigger a reread of the EPA block, which also sets EPAParaFlag
            // again.
            if (result == "Success!")
            {
                if (sel == 1 || sel == 2)
                {
                    await GetTurbParametersEPA();
                }
            }
            // Only ISO selections trigger a reread of the ISO block. Any other selection rereads
            // nothing, even on success.
            if (result == "Success!")
            {
                if (sel == 3 || sel == 4)
                {
                    await GetTurbParametersISO();
                }
            }
        }
        
        /// <summary>
        /// 浊度读取AD
        /// </summary>
        public async Task<bool> NewTurbReadAd(string selection)
        {
            // Returns false with no log when no master is connected.
            if (_sfcMaster == null)
            {
                return false;
            }
            // One read returns four values, logged in the order EPA low, EPA high, ISO low, ISO
            // high. A null reply logs a failure and returns false.
            var write = await _sfcMaster.NewTurbReadAd();
            if (write == null)
            {
                Message = Message + Environment.NewLine + "Turbidity read ad failed!";
                return false;
            }
            Message = Message + Environment.NewLine + "Turbidity read ad success!";
            Message = Message + Environment.NewLine + "EPA Low : " + write[0];
            Message = Message + Environment.NewLine + "EPA High: " + write[1];
            Message = Message + Environment.NewLine + "ISO Low : " + write[2];
            Message = Message + Environment.NewLine + "ISO High: " + write[3];
            return true;
        }
    }
}
