/*
 * Drives fluorescein, colorimetry and PTSA calibration on the device through the _sfcMaster
 * client. Results are copied into bindable properties, and every outcome is appended to the
 * Message log. The read methods (GetFluoresceinParameters, GetColorimetryMethod, FlcnGetCurrent)
 * fill properties and caches that the write and search methods later send back, so a read should
 * come before the matching write. Two search loops, PCFlcnAutoCurrent and PtsaAutoSetT1, step a
 * setting on the device, measure again and stop once the reading lands in a configured window.
 * _PTSA2CompensationSet reads raw AD values, derives a new compensation coefficient for one gain
 * index, writes it and takes a new reading.
 */
using System;
using System.Threading.Tasks;
using Modbus.Utility;
using ReactiveUI;
using torsaTix.Model;
using torsaTix.Modbus;

namespace torsaTix.PC.ViewModels
{
    partial class SP710FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        /// <summary>
        /// Returns false with no log line when there is no _sfcMaster. Otherwise it reads the whole
        /// fluorescein block in one call and, on success, spreads it over the Fluorescein*
        /// properties, so SetFluoresceinParameters can later rebuild the same block.
        /// </summary>
        public async Task<bool> GetFluoresceinParameters()
        {
            if (_sfcMaster == null)
            {
                return false;
            }
            else
            {
                bool rc = false;

                SP710FluoresceinParameter ret = await _sfcMaster.Get710FluoresceinParameters();
                if (ret == null)
                {
                    Message += System.Environment.NewLine + "Read Fluorescein parameter failed!";
                }
                else
                {
                    Message += System.Environment.NewLine + "Read Fluorescein parameter success!";

                    FluoresceinName = ModbusUtility.ConvertCharToString(ret.Name);
                    FluoresceinRatio = ret.Ratio;
                    // Index 0, 1 and 2 of each three-element array map to the properties suffixed
                    // 0, 1, 2 or Low, Mid, High. SetFluoresceinParameters writes them back to the
                    // same positions.
                    FluoresceinSlope0 = ret.Slope[0];
                    FluoresceinSlope1 = ret.Slope[1];
                    FluoresceinSlope2 = ret.Slope[2];
                    FluoresceinOffset0 = ret.Offset[0];
                    FluoresceinOffset1 = ret.Offset[1];
                    FluoresceinOffset2 = ret.Offset[2];
                    Fluoresceins470Di0 = ret.s470Di[0];
                    Fluoresceins470Di1 = ret.s470Di[1];
                    Fluoresceins470Di2 = ret.s470Di[2];
                    FluoresceincS470Low = ret.cS470[0];
                    FluoresceincS470Mid = ret.cS470[1];
                    FluoresceincS470High = ret.cS470[2];
                    FluoresceinLowAutoMin = ret.LowAutoCurrentMin;
                    FluoresceinLowAutoMax = ret.LowAutoCurrentMax;
                    FluoresceinMidAutoMin = ret.MidAutoCurrentMin;
                    FluoresceinMidAutoMax = ret.MidAutoCurrentMax;
                    FluoresceinHighAutoMin = ret.HighAutoCurrentMin;
                    FluoresceinHighAutoMax = ret.HighAutoCurrentMax;
                    FluoresceinChangeLimitLow = ret.ChangeLimit[0];
                    FluoresceinChangeLimitMid = ret.ChangeLimit[1];
                    FluoresceinChangeLimitHigh = ret.ChangeLimit[2];
                    // The length of the local FluoresceinRsv array, not the device block, bounds
                    // how many reserved words are copied.
                    for (int i = 0; i < FluoresceinRsv.Length; i++)
                    {
                        FluoresceinRsv[i] = ret.Rsv[i];
                    }
                    rc = true;
                }
                return rc;
            }
        }

        /// <summary>
        /// Rebuilds a full parameter block from the current property values, so any field that was
        /// not read first goes out with whatever the property holds. The name is converted to a
        /// 16-element char form before sending. The device's result text is appended to the log as
        /// received.
        /// </summary>
        public async Task SetFluoresceinParameters()
        {
            SP710FluoresceinParameter para = new SP710FluoresceinParameter();
            para.Name = ModbusUtility.ConvertStringToChar(FluoresceinName, 16);
            para.Ratio = FluoresceinRatio;
            para.Slope[0] = FluoresceinSlope0;
            para.Slope[1] = FluoresceinSlope1;
            para.Slope[2] = FluoresceinSlope2;
            para.Offset[0] = FluoresceinOffset0;
            para.Offset[1] = FluoresceinOffset1;
            para.Offset[2] = FluoresceinOffset2;
            para.s470Di[0] = Fluoresceins470Di0;
            para.s470Di[1] = Fluoresceins470Di1;
            para.s470Di[2] = Fluoresceins470Di2;
            para.cS470[0] = FluoresceincS470Low;
            para.cS470[1] = FluoresceincS470Mid;
            para.cS470[2] = FluoresceincS470High;
            para.LowAutoCurrentMin = FluoresceinLowAutoMin;
            para.LowAutoCurrentMax = FluoresceinLowAutoMax;
            para.MidAutoCurrentMin = FluoresceinMidAutoMin;
            para.MidAutoCurrentMax = FluoresceinMidAutoMax;
            para.HighAutoCurrentMin = FluoresceinHighAutoMin;
            para.HighAutoCurrentMax = FluoresceinHighAutoMax;
            para.ChangeLimit[0] = FluoresceinChangeLimitLow;
            para.ChangeLimit[1] = FluoresceinChangeLimitMid;
            para.ChangeLimit[2] = FluoresceinChangeLimitHigh;

            // Copied by the length of FluoresceinRsv, so para.Rsv must be at least that long or
            // indexing throws.
            for (int i = 0; i < FluoresceinRsv.Length; i++)
            {
                para.Rsv[i] = FluoresceinRsv[i];
            }

            string rc = await _sfcMaster.Set710FluoresceinParameter(para);

            Message += System.Environment.NewLine + "Write Fluorescein parameters " + rc;
        }

        /// <summary>
        /// Triggers a single measurement. Register 0 of the reply is a status word; a null reply or
        /// any nonzero status counts as failure.
        /// </summary>
        public async Task<bool> FlcnMeasure()
        {
            ushort[] vals = await _sfcMaster.FluoresceinMeasure();

            if (vals == null || vals[0] != 0)
            {
                Message += System.Environment.NewLine + "Fluorescein measure failed!";
                return false;
            }
            else
            {
                Message += System.Environment.NewLine + "Fluorescein measure success!";

                // Registers 1 and 2 hold the float reading, with register 2 passed as the first
                // argument. Registers 3 to 5 are shown as raw AD counts.
                float val = ModbusUtility.GetSingle(vals[2], vals[1]);
                Message += System.Environment.NewLine + "Fluorescein:" + val.ToString() + " ppb";
                Message += System.Environment.NewLine + "AD:" + vals[3].ToString() + ", " + vals[4].ToString() + ", " + vals[5].ToString();

                return true;
            }
        }

        /// <summary>
        /// selection arrives as text and goes through int.Parse, so a non-numeric string throws
        /// before any device call. A value of 1 is logged as Low and 2 as Mid; any other number is
        /// logged as High but is still passed to the device unchanged.
        /// </summary>
        public async Task FluoresceinReadAd(string selection)
        {
            int sel = int.Parse(selection);
            ushort[] ret = await _sfcMaster.FluoresceinReadAd(sel);
            if (ret != null)
            {
                if (sel == 1)
                {
                    Message += System.Environment.NewLine + "Read fluorescein Low AD success!";
                }
                else if (sel == 2)
                {
                    Message += System.Environment.NewLine + "Read fluorescein Mid AD success!";
                }
                else
                {
                    Message += System.Environment.NewLine + "Read fluorescein High AD success!";
                }
                // Register 0 of the reply is shown as dark and register 1 as AD. The current
                // column is not read from the device; it comes from the cached cS470 property for
                // that range, so it shows the last value read or set locally.
                Message += System.Environment.NewLine + "dark\tAD\tCurrent";
                ushort ch;
                if (sel == 1)
                {
                    ch = FluoresceincS470Low;
                }
                else if (sel == 2)
                {
                    ch = FluoresceincS470Mid;
                }
                else
                {
                    ch = FluoresceincS470High;
                }
                Message += System.Environment.NewLine + ret[0].ToString() + "\t" + ret[1].ToString() + "\t" + ch.ToString();
            }
            else
            {
                if (sel == 1)
                {
                    Message += System.Environment.NewLine + "Read fluorescein Low AD failed!";
                }
                else if (sel == 2)
                {
                    Message += System.Environment.NewLine + "Read fluorescein Mid AD failed!";
                }
                else
                {
                    Message += System.Environment.NewLine + "Read fluorescein High AD failed!";
                }
            }
        }

        /// <summary>
        /// Asks the device to run its own auto-current routine for selection 1 (low), 2 (mid) or 3
        /// (high). A number outside 1 to 3 is still sent; only the log line differs.
        /// </summary>
        public async Task FluoresceinAutoCurrent(string selection)
        {
            int sel = int.Parse(selection);
            string ret = await _sfcMaster.FluoresceinAutoCurrent(sel);
            if (sel == 1)
            {
                Message += System.Environment.NewLine + "Fluorescein low auto current " + ret;
            }
            else if (sel == 2)
            {
                Message += System.Environment.NewLine + "Fluorescein mid auto current " + ret;
            }
            else if (sel == 3)
            {
                Message += System.Environment.NewLine + "Fluorescein high auto current " + ret;
            }
            else
            {
                Message += System.Environment.NewLine + "Unknow error";
            }

            // Only the exact reply text "Success!" triggers a re-read of the parameter block,
            // which refreshes the cS470 properties with whatever the device now stores.
            if (ret == "Success!")
            {
                await GetFluoresceinParameters();
            }
        }

        /// <summary>
        /// Sends the cached cS470 value for one range. Only "Low"/"low", "Mid"/"mid" and
        /// "High"/"high" are accepted; any other spelling returns false with no device call and no
        /// log line. Ch itself is forwarded as typed.
        /// </summary>
        public async Task<bool> FlcnSetCurrent(string Ch)
        {
            ushort cur;
            if (Ch == "Low" || Ch == "low")
            {
                cur = FluoresceincS470Low;
            }
            else if (Ch == "Mid" || Ch == "mid")
            {
                cur = FluoresceincS470Mid;
            }
            else if (Ch == "High" || Ch == "high")
            {
                cur = FluoresceincS470High;
            }
            else
            {
                return false;
            }
            bool ret = await _sfcMaster.Set710FlcnCurrent(Ch, cur);
            if (ret == true)
            {
                Message += System.Environment.NewLine + "Fluorescein set " + Ch + " current success!";
            }
            else
            {
                Message += System.Environment.NewLine + "Fluorescein set " + Ch + " current failed!";
            }
            return ret;
        }

        /// <summary>
        /// Reads the three range currents in Low, Mid, High order and overwrites the cached cS470
        /// properties. These later feed FlcnSetCurrent and the current column of FluoresceinReadAd.
        /// </summary>
        public async Task<bool> FlcnGetCurrent()
        {
            ushort[] vals = await _sfcMaster.Get710FlcnCurrent();

            if (vals == null)
            {
                Message += System.Environment.NewLine + "Fluorescein get current failed!";
                return false;
            }
            else
            {
                FluoresceincS470Low = vals[0];
                FluoresceincS470Mid = vals[1];
                FluoresceincS470High = vals[2];
                Message += System.Environment.NewLine + "Fluorescein get current success!";
                return true;
            }
        }

        /// <summary>
        /// Runs the auto-current search on the host side. Starting from the FlcnAutoStart value, it
        /// sets the current, reads AD and steps by FlcnAutoStep until AD lies within [FlcnAutoMin,
        /// FlcnAutoMax] for that range. The returned bool reports only whether every set and read
        /// succeeded. A search that ends outside the window still returns true and leaves the
        /// cached current unchanged.
        /// </summary>
        public async Task<bool> PCFlcnAutoCurrent(string Ch)
        {
            ushort Cur, Step, Max, Min, Dark, AD;
            int sel;
            if (Ch == "low" || Ch == "Low")
            {
                Cur = FlcnAutoStartLow;
                Step = FlcnAutoStepLow;
                Max = FlcnAutoMaxLow;
                Min = FlcnAutoMinLow;
                sel = 1;
            }
            else if (Ch == "mid" || Ch == "Mid")
            {
                Cur = FlcnAutoStartMid;
                Step = FlcnAutoStepMid;
                Max = FlcnAutoMaxMid;
                Min = FlcnAutoMinMid;
                sel = 2;
            }
            else if (Ch == "high" || Ch == "High")
            {
                Cur = FlcnAutoStartHigh;
                Step = FlcnAutoStepHigh;
                Max = FlcnAutoMaxHigh;
                Min = FlcnAutoMinHigh;
                sel = 3;
            }
            else
            { //should not be here
                return false;
            }

            Message += System.Environment.NewLine + "Start flcn " + Ch + "Auto current:";
            AD = 0;
            // Worked example: start 1000, step 100, window 2000 to 3000. AD 1500 raises Cur to
            // 1100, AD 3500 would lower it, and AD 2400 breaks out with Cur kept. The loop
            // condition also ends the search if Cur ever reaches 65535.
            while (Cur < 65535)
            {
                bool rc = await _sfcMaster.Set710FlcnCurrent(Ch, Cur);
                if (rc != true)
                {
                    Message += System.Environment.NewLine + "Set " + Ch + " current failed!";
                    return false;
                }
                ushort[] ret = await _sfcMaster.FluoresceinReadAd(sel);
                if (ret == null)
                {
                    Message += System.Environment.NewLine + "Read AD failed!";
                    return false;
                }
                AD = ret[1];
                Dark = ret[0];
                Message += System.Environment.NewLine + "Cur: " + Cur.ToString() + "； Dark:" + Dark.ToString() + "; AD " + AD.ToString();
                if (AD < Min)
                {
                    // Guards the ushort addition: if one more step would pass 65535, the search
                    // stops instead of wrapping around. With step 100 that happens for any Cur
                    // above 65435.
                    if (Cur > 65535 - Step)
                    {
                        break;
                    }
                    Cur += Step;
                }
                else if (AD > Max)
                {
                    // Likewise stops before the subtraction would wrap below zero, for example Cur
                    // 50 with step 100.
                    if (Cur < Step)
                    {
                        break;
                    }
                    Cur -= Step;
                }
                else
                {
                    break;
                }
            }
            // Tested again after the loop because the loop can also end on the wrap guards, in
            // which case AD is the last reading outside the window.
            if (Min <= AD && AD <= Max)
            {
                Message += System.Environment.NewLine + Ch + "Auto current success!";

                // The found current goes into the cached property first because FlcnSetCurrent
                // sends that property, not a parameter. The device already holds this current from
                // the last pass, so the call sends it again and logs the result.
                if (Ch == "Low" || Ch == "low")
                {
                    FluoresceincS470Low = Cur;
                }
                else if (Ch == "Mid" || Ch == "mid")
                {
                    FluoresceincS470Mid = Cur;
                }
                else if (Ch == "High" || Ch == "high")
                {
                    FluoresceincS470High = Cur;
                }

                await FlcnSetCurrent(Ch);
            }
            return true;
        }

        /// <summary>
        /// Reads up to 8 method slots in order. Each raw block is cached in ColorMethod by slot,
        /// and a display entry with a 1-based Index is added to ColorimetryMethodList. The first
        /// slot whose name converts to an empty string ends the list and still counts as success; a
        /// null reply ends it as a failure. ColorMethodNum receives the count of listed methods.
        /// </summary>
        public async Task<bool> GetColorimetryMethod()
        {
            if (_sfcMaster == null)
            {
                return false;
            }
            else
            {
                ushort index = 0;
                ushort Num = 0;
                int flag = 1;
                bool rc = false;

                Message += System.Environment.NewLine + "Read colorimetry method...";

                // The list is cleared before reading, so after a failed read it holds only the
                // slots read before the failure.
                ColorimetryMethodList.Clear();
                index = 0;
                while (index < 8)
                {
                    SP700ColorParameter para = await _sfcMaster.GetColorParameters(index);

                    if (para != null)
                    {
                        // Cached before the empty-name check, so an empty slot's block is still
                        // stored in ColorMethod even though it gets no list entry.
                        ColorMethod[index] = para;

                        Sp700ColorMethod color = new Sp700ColorMethod();
                        color.Index = index + 1;
                        color.Name = ModbusUtility.ConvertCharToString(para.Name);
                        if (color.Name.Length <= 0)
                        {
                            break;
                        }

                        color.AdChannel = para.AdChannel.ToString() ?? "";
                        color.TimeSec1 = para.Time[0];
                        color.TimeSec2 = para.Time[1];
                        color.TimeSec3 = para.Time[2];
                        color.ZeroValue = para.ZeroValue;
                        color.SampleValue = para.SampleValue;
                        color.Max = para.Max;
                        color.Slope = para.Slope;
                        color.Intercept = para.Intercept;
                        color.DefSlope = para.DefSlope;
                        color.DefIntercept = para.DefIntercept;
                        color.Absb = para.Absb;
                        color.UnitId = para.UnitId;

                        ColorimetryMethodList.Add(color);
                        flag = 1;
                        Num++;
                    }
                    else
                    {
                        flag = 0;
                        break;
                    }
                    index++;
                }
                ColorMethodNum = Num;
                if (flag == 0)
                {
                    Message += System.Environment.NewLine + "Read colorimetry default method failed!";
                }
                else
                {
                    rc = true;
                    Message += System.Environment.NewLine + "Read colorimetry default method success!";
                }
                return rc;
            }
        }

        /// <summary>
        /// Writes back one block per listed method, pairing list position i with device slot i. The
        /// pairing holds because GetColorimetryMethod adds entries in slot order from 0. Each block
        /// starts from the ColorMethod cache of the last read, and only Slope, Intercept and UnitId
        /// come from the list entry, so edits to other list fields are not sent.
        /// </summary>
        public async Task SetColorimetryMethod()
        {
            bool PublicRc;
            PublicRc = false;

            int num = ColorimetryMethodList.Count;
            // An empty list returns at once with no log line, so a read is needed before anything
            // can be written.
            if (num <= 0)
            {
                return;
            }
            Message += System.Environment.NewLine + "Write colorimetry method...";
            for (int i = 0; i < num; i++)
            {
                SP700ColorParameter para = new SP700ColorParameter();
                // para now refers to the cached object, so the three assignments below also change
                // ColorMethod[i] itself.
                para = ColorMethod[i];
                para.Slope = ColorimetryMethodList[i].Slope;
                para.Intercept = ColorimetryMethodList[i].Intercept;
                para.UnitId = ColorimetryMethodList[i].UnitId;

                // Stops at the first failed slot. Slots written before it stay written, and the
                // final message reflects only the last result.
                PublicRc = await _sfcMaster.SetColorParameter(para, (ushort)i);
                if (PublicRc == false)
                {
                    break;
                }
            }
            if (PublicRc == true)
            {
                Message += System.Environment.NewLine + "Write colorimetry method success!";
            }
            else
            {
                Message += System.Environment.NewLine + "Write colorimetry method failed!";
            }
        }

        /// <summary>
        /// Sends ColorCurMethodID to the device; the outcome is only logged.
        /// </summary>
        public async Task SetColorCurMethod()
        {
            Message += System.Environment.NewLine + "Set current method...";
            if (await _sfcMaster.ColorimetrySetCurMethod(ColorCurMethodID) == true)
            {
                Message += System.Environment.NewLine + "Set current method success!";
            }
            else
            {
                Message += System.Environment.NewLine + "Set current method failed!";
            }
        }

        /// <summary>
        /// Register 0 of the reply is the status, and zero means success. Registers 1 and 2 are
        /// shown as dark and AD counts. A null reply and a nonzero status produce the same failure
        /// line.
        /// </summary>
        public async Task ColorZeroCurMethod()
        {
            ushort[] ret = await _sfcMaster.ColorZeroCurMethod();
            if (ret != null)
            {
                if (ret[0] == 0)
                {
                    Message += System.Environment.NewLine + "Colorimetry zero success!";
                    Message += System.Environment.NewLine + "Dark: " + ret[1].ToString() + ", AD: " + ret[2].ToString();
                }
                else
                {
                    Message += System.Environment.NewLine + "Colorimetry zero failed!";
                }
            }
            else
            {
                Message += System.Environment.NewLine + "Colorimetry zero failed!";
            }
        }

        /// <summary>
        /// Uses the same status rule as the zero command. Registers 3 and 4 form the absorbance
        /// float and registers 5 and 6 the value float, each pair passed with the higher register
        /// first.
        /// </summary>
        public async Task ColorMeasureCurMethod()
        {
            ushort[] ret = await _sfcMaster.ColoremetryReadCurMethod();
            if (ret != null)
            {
                if (ret[0] == 0)
                {
                    Message += System.Environment.NewLine + "Colorimetry measure success!";
                    Message += System.Environment.NewLine + "Dark: " + ret[1].ToString() + ", AD: " + ret[2].ToString();
                    float abs = ModbusUtility.GetSingle(ret[4], ret[3]);
                    float val = ModbusUtility.GetSingle(ret[6], ret[5]);
                    Message += System.Environment.NewLine + "abs: " + abs.ToString() + ", Value: " + val.ToString();
                }
                else
                {
                    Message += System.Environment.NewLine + "Colorimetry measure failed!";
                }
            }
            else
            {
                Message += System.Environment.NewLine + "Colorimetry measure failed!";
            }
        }

        /// <summary>
        /// Registers 1 and 2 of a successful reply form one float, which is logged as DP2.
        /// </summary>
        public async Task ColorCalBlank()
        {
            ushort[] ret = await _sfcMaster.ColorCalBlack();
            if (ret != null)
            {
                if (ret[0] == 0)
                {
                    Message += System.Environment.NewLine + "Colorimetry calibrate blank success!";
                    float val = ModbusUtility.GetSingle(ret[2], ret[1]);
                    Message += System.Environment.NewLine + "DP2: " + val.ToString();
                }
                else
                {
                    Message += System.Environment.NewLine + "Colorimetry calibrate blank failed!";
                }
            }
            else
            {
                Message += System.Environment.NewLine + "Colorimetry calibrate blank failed!";
            }
        }

        /// <summary>
        /// Sends ColorCalSampleValue as given; no range check is done here.
        /// </summary>
        public async Task ColorSetSample()
        {
            if (await _sfcMaster.ColorCalSetSample(ColorCalSampleValue) == true)
            {
                Message += System.Environment.NewLine + "Colorimetry set sample value success!";
            }
            else
            {
                Message += System.Environment.NewLine + "Colorimetry set sample value failed!";
            }
        }

        /// <summary>
        /// Registers 1 and 2 of a successful reply form one float, which is logged as DP1.
        /// </summary>
        public async Task ColorCalSlope()
        {
            ushort[] ret = await _sfcMaster.ColorCalSlope();
            if (ret != null)
            {
                if (ret[0] == 0)
                {
                    Message += System.Environment.NewLine + "Colorimetry calibrate slope success!";
                    float val = ModbusUtility.GetSingle(ret[2], ret[1]);
                    Message += System.Environment.NewLine + "DP1: " + val.ToString();
                }
                else
                {
                    Message += System.Environment.NewLine + "Colorimetry calibrate slope failed!";
                }
            }
            else
            {
                Message += System.Environment.NewLine + "Colorimetry calibrate slope failed!";
            }
        }

        /// <summary>
        /// The reply holds two floats: DP1 in registers 1 and 2 and DP2 in registers 3 and 4. On
        /// success the method list is read again, so the list and the ColorMethod cache show the
        /// restored values instead of stale ones.
        /// </summary>
        public async Task ColorCalResumeDefault()
        {
            ushort[] ret = await _sfcMaster.ColorCalResumeDefault();
            if (ret != null)
            {
                if (ret[0] == 0)
                {
                    Message += System.Environment.NewLine + "Colorimetry resume default success!";
                    float val = ModbusUtility.GetSingle(ret[2], ret[1]);
                    Message += System.Environment.NewLine + "DP1: " + val.ToString();
                    float val2 = ModbusUtility.GetSingle(ret[4], ret[3]);
                    Message += System.Environment.NewLine + "DP2: " + val2.ToString();
                    await GetColorimetryMethod();
                }
                else
                {
                    Message += System.Environment.NewLine + "Colorimetry resume default failed!";
                }
            }
            else
            {
                Message += System.Environment.NewLine + "Colorimetry resume default failed!";
            }
        }

        /// <summary>
        /// Searches for a PtsaT1 that brings the PTSA reading within [PtsaEndPointMin,
        /// PtsaEndPointMax]. It starts at Ptsat1Start, moves by Ptsat1Step and stays within
        /// [Ptsat1Min, Ptsat1Max]. Each pass writes the parameter block with the trial T1 and takes
        /// a reading. The parameters are read first so that every other field in each write carries
        /// the current device values.
        /// </summary>
        public async Task PtsaAutoSetT1()
        {
            int i = 1; ;
            ushort[] Result;
            float PTSA;
            float T1 = Ptsat1Start;
            float Step = Ptsat1Step;
            float Min = Ptsat1Min;
            float Max = Ptsat1Max;

            Message += System.Environment.NewLine + "Start Auto Set t1 of Ptsa：";
            if (!(await GetPtsaParameters()))
            {
                Message += System.Environment.NewLine + "Failed!";
                return;
            }
            PTSA = 0;
            // direction records the last move: -1 lowered T1 and +1 raised it. A reading that
            // would reverse the move ends the search, so the loop cannot oscillate around the
            // window. For example, with start 0.5 and step 0.1, a PTSA above max sets T1 to 0.6; a
            // PTSA below min on the next pass then breaks with T1 still 0.6.
            int direction = 0;
            while ((Min <= T1) && (T1 <= Max))
            {
                Message += System.Environment.NewLine + (i++).ToString() + ") t1 = " + T1.ToString();
                PtsaT1 = T1;
                if (!(await SetPtsaParameters()))
                {
                    return;
                }
                Result = await _sfcMaster.PtsaReadValue();
                if (Result == null)
                {
                    Message += System.Environment.NewLine + "Failed!";
                    return;
                }
                // The status bits are only logged. The reading in registers 1 and 2 is still used
                // for the search when a flag is set.
                if (Result[0] != 0)
                {
                    if ((Result[0] & 0x1) != 0)
                    {
                        Message += System.Environment.NewLine + "PTSA: color too high!";
                    }
                    if ((Result[0] & 0x02) != 0)
                    {
                        Message += System.Environment.NewLine + "PTSA: turbidity too high!";
                    }
                    if ((Result[0] & 0x04) != 0)
                    {
                        Message += System.Environment.NewLine + "PTSA: over range!";
                    }
                    if ((Result[0] & 0x08) != 0)
                    {
                        Message += System.Environment.NewLine + "PTSA: under range!";
                    }
                }
                PTSA = ModbusUtility.GetSingle(Result[2], Result[1]);
                Message += System.Environment.NewLine + "  PTSA = " + PTSA.ToString();
                float previous = T1;
                // A reading below the window lowers T1 and a reading above it raises T1.
                if (PTSA < PtsaEndPointMin)
                {
                    if (direction > 0)
                    {
                        break;
                    }
                    direction = -1;
                    T1 -= Step;
                }
                else if (PTSA > PtsaEndPointMax)
                {
                    if (direction < 0)
                    {
                        break;
                    }
                    direction = 1;
                    T1 += Step;
                }
                else
                {
                    break;
                }
                // Ends the search when stepping no longer changes T1, as when Step is zero or too
                // small for float precision at this magnitude.
                if (T1 == previous)
                {
                    break;
                }
            }
            Message += System.Environment.NewLine + "Finished!";
            // Judged on the last reading only. When the loop ended because T1 left [Min, Max], the
            // device keeps the last T1 that was written.
            if ((PtsaEndPointMin <= PTSA) && (PTSA <= PtsaEndPointMax))
            {
                Message += System.Environment.NewLine + "Sucess!";
            }
            else
            {
                Message += System.Environment.NewLine + "Failed!";
            }
        }

        /// <summary>
        /// Computes and writes a new S365 compensation coefficient for one gain index, given the
        /// expected solution value. Index 0 to 7 selects PGA 1, 2, 5, 10, 20, 50, 100 or 200 and
        /// the matching originScmp field; any other index is treated as 7. The parameters are read
        /// again first so that PtsaT1, PtsaT2, the slope, the divisors and the old coefficient are
        /// current.
        /// </summary>
        public async Task<bool> _PTSA2CompensationSet(float solution,int index)
        {
            float PGA = 200;
            float originScmpOld = 1.0f;

            if (!(await GetPtsaParameters2()))
            {
                return false;
            }

            switch (index)
            {
                case 0:
                    PGA = 1;
                    originScmpOld = this.originScmp0;
                    break;

                case 1:
                    PGA = 2;
                    originScmpOld = this.originScmp1;
                    break;

                case 2:
                    PGA = 5;
                    originScmpOld = this.originScmp2;
                    break;

                case 3:
                    PGA = 10;
                    originScmpOld = this.originScmp3;
                    break;

                case 4:
                    PGA = 20;
                    originScmpOld = this.originScmp4;
                    break;

                case 5:
                    PGA = 50;
                    originScmpOld = this.originScmp5;
                    break;

                case 6:
                    PGA = 100;
                    originScmpOld = this.originScmp6;
                    break;

                case 7:
                default:
                    PGA = 200;
                    originScmpOld = this.originScmp7;
                    break;
            }

            Message += System.Environment.NewLine + "---------------------------------------------------------------";
            Message += System.Environment.NewLine + PGA.ToString() + "档开始测试调整补偿系数";
            Message += System.Environment.NewLine + "\r\n Step 1 - Read AD";

            float t365Ad, s365Ad, t420Ad, s420Ad;
            // The reply holds dark/AD pairs for t365, s365, t420 and s420 in registers 0 to 7.
            // Only the AD values, in the odd registers, enter the calculation.
            ushort[] buf = await _sfcMaster.PtsaReadAd();
            if (buf != null)
            {
                Message += System.Environment.NewLine + "Read PTSA AD success!";
                Message += System.Environment.NewLine + "\tDark\tAD\tCurrent";
                Message += System.Environment.NewLine + "t365\t" + buf[0].ToString() + "\t" + buf[1].ToString() + "\t" + PtsacT365.ToString();
                Message += System.Environment.NewLine + "s365\t" + buf[2].ToString() + "\t" + buf[3].ToString() + "\t" + PtsacS365.ToString();
                Message += System.Environment.NewLine + "t420\t" + buf[4].ToString() + "\t" + buf[5].ToString() + "\t" + PtsacT420.ToString();
                Message += System.Environment.NewLine + "s420\t" + buf[6].ToString() + "\t" + buf[7].ToString() + "\t" + PtsacS420.ToString();

                t365Ad = buf[1];
                s365Ad = buf[3];
                t420Ad = buf[5];
                s420Ad = buf[7];
            }
            else
            {
                Message += System.Environment.NewLine + "Read PTSA AD failed!";
                Message += System.Environment.NewLine + "---------------------------------------------------------------";
                return false;
            }

            Message += System.Environment.NewLine + "S365旧的AD值： " + s365Ad.ToString();
            Message += System.Environment.NewLine + "\r\n Step 2 - 根据solution计算新的AD值";

            // Each AD value is divided by its stored divisor, except the old S365 AD, which is
            // kept raw for the coefficient step.
            float s365DiOld = s365Ad;
            float t1365Di = t365Ad / PtsaT365Di;
            float t1420Di = t420Ad / PtsaT420Di;
            float s420Di = s420Ad / PtsaS420Di;
            float s365Di;
            float sVal;
            float tVal;
            decimal cVal;
            cVal = 1;
            string hardVersionString;
            hardVersionString = SysHardVersion;
            // Keeps only the digits and dots of SysHardVersion; a text such as "V1.60" becomes
            // "1.60" and parses to 1.60. If parsing fails, cVal stays 1, which falls in the
            // at-or-below-1.55 range tested below.
            hardVersionString = System.Text.RegularExpressions.Regex.Replace(hardVersionString, @"[^\d.\d]", "");
            if (System.Text.RegularExpressions.Regex.IsMatch(hardVersionString, @"^[+-]?\d*[.]?\d*$") && decimal.TryParse(hardVersionString, out decimal parsedVersion))
            {
                cVal = parsedVersion;
            }

            // The formula depends on FluoresceinStatus and cVal. At or below 1.55 without
            // fluorescein, both terms subtract 1 from s420Di. Above 1.65 with fluorescein, both
            // use s420Di / t1365Di. Above 1.65 without fluorescein, only tVal subtracts 1. Every
            // other case, such as 1.60 either way, uses s420Di unchanged. The second block runs
            // after the first and overrides it whenever cVal > 1.65.
            if ((FluoresceinStatus != "Enable") && (cVal <= 1.55M))
            {
                sVal = t1365Di + this.PtsaT1 * (s420Di - 1f);
                tVal = this.PtsaT2 * (s420Di - 1f) / t1420Di;
            }
            else
            {
                sVal = t1365Di + this.PtsaT1 * s420Di;
                tVal = this.PtsaT2 * s420Di / t1420Di;
            }
            if (this.FluoresceinStatus == "Enable" && cVal > 1.65M)
            {
                sVal = t1365Di + this.PtsaT1 * (s420Di / t1365Di);
                tVal = this.PtsaT2 * (s420Di / t1365Di) / t1420Di;
            }
            else if (cVal > 1.65M)
            {
                sVal = t1365Di + this.PtsaT1 * s420Di;
                tVal = this.PtsaT2 * (s420Di - 1f) / t1420Di;
            }
            // Target S365 AD: (solution - tVal) times sVal divided by PtsaSlope, plus 1, times the
            // S365 divisor. This is the reverse of dividing an AD value by PtsaS365Di.
            s365Di = ((solution - tVal) * sVal / this.PtsaSlope + 1f) * PtsaS365Di;
            Message += System.Environment.NewLine + "S365新的AD值： " + s365Di.ToString();

            Message += System.Environment.NewLine + "\r\n Step 3 - 计算新的补偿系数";
            // newCoe works out to originScmpOld + (s365Di - s365DiOld) / pgaScale, with pgaScale =
            // 200 / PGA. For example, index 3 (PGA 10) gives pgaScale 20; an old coefficient of
            // 1.0, old AD 2000 and new AD 2400 give 1.0 + 400 / 20 = 21.
            float pgaScale = 200f / PGA;
            float newCoe = s365Di / pgaScale - (s365DiOld / pgaScale - originScmpOld);
            Message += System.Environment.NewLine + "S365新的旧偿系数： " + originScmpOld.ToString();
            Message += System.Environment.NewLine + "S365新的补偿系数： " + newCoe.ToString();

            Message += System.Environment.NewLine + "\r\n Step 4 - 回写新的补偿系数";
            // Writes to the same originScmp field the first switch read from, including the
            // fallback to 7 for unknown indexes.
            switch (index)
            {
                case 0:
                    originScmp0 = newCoe;
                    break;

                case 1:
                    originScmp1 = newCoe;
                    break;

                case 2:
                    originScmp2 = newCoe;
                    break;

                case 3:
                    originScmp3 = newCoe;
                    break;

                case 4:
                    originScmp4 = newCoe;
                    break;

                case 5:
                    originScmp5 = newCoe;
                    break;

                case 6:
                    originScmp6 = newCoe;
                    break;

                case 7:
                default:
                    originScmp7 = newCoe;
                    break;
            }

            // The new coefficient is already in the property at this point; if the write fails, it
            // stays there locally and false is returned. After a successful write, the PTSA value
            // is read back and that result becomes the return value.
            if (await SetPtsaParameters2())
            {
                bool resTmp = await PtsaReadValue();
                Message += System.Environment.NewLine + "---------------------------------------------------------------";
                return resTmp;
            }
            Message += System.Environment.NewLine + "---------------------------------------------------------------";
            return false;
        }

        /// <summary>
        /// Each wrapper passes its own Ptsa2Solution value and the gain index for that PGA, from 7
        /// for 200 down to 2 for 5.
        /// </summary>
        public async Task<bool> Ptsa2SetCompensationPGA200()
        {
            return await _PTSA2CompensationSet(Ptsa2Solution200PGA, 7);
        }

        public async Task<bool> Ptsa2SetCompensationPGA100()
        {
            return await _PTSA2CompensationSet(Ptsa2Solution100PGA, 6);
        }

        public async Task<bool> Ptsa2SetCompensationPGA50()
        {
            return await _PTSA2CompensationSet(Ptsa2Solution50PGA, 5);
        }

        public async Task<bool> Ptsa2SetCompensationPGA20()
        {
            return await _PTSA2CompensationSet(Ptsa2Solution20PGA, 4);
        }

        public async Task<bool> Ptsa2SetCompensationPGA10()
        {
            return await _PTSA2CompensationSet(Ptsa2Solution10PGA, 3);
        }

        public async Task<bool> Ptsa2SetCompensationPGA5()
        {
            return await _PTSA2CompensationSet(Ptsa2Solution5PGA, 2);
        }
    }
}
