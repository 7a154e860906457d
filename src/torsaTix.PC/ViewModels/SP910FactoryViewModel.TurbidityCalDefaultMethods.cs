/*
 * Runs the device's factory turbidity calibration and its colorimetry method setup through the
 * _sfcMaster Modbus client, and logs each step by appending lines to Message. The turbidity
 * methods read sample and calibration AD values into TurbiditySampleReg and the
 * TurbidityCalReading properties. Both read-calibration methods write the solution value before
 * reading back. The colorimetry get methods fill the device caches ColorimetryPara1,
 * ColorimetryPara2 and DColorimetryPara3, along with the lists ColorimetryDefaultMethodList and
 * ColorDoubleMethodList. Each set method compares every list entry with its cached device copy and
 * writes only the entries that differ, so it depends on the matching get having filled that cache
 * first.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using torsaTix.Model;
using System.Reactive;
using torsaTix.Modbus;
using ReactiveUI.Legacy;
using System.Reactive.Linq;
using System.Reactive.Concurrency;
using System.ComponentModel.DataAnnotations;

namespace torsaTix.PC.ViewModels
{
    partial class SP910FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        #region turbidity
        /// <summary>
        /// Read turbidity sample AD, each sample 2 data register
        /// </summary>
        async public Task TurbidityReadSample()
        {
            // The matched name's position in this array becomes the first index of
            // TurbiditySampleReg, so the order DI, 50 NTU, 200 NTU fixes which row each reading is
            // stored in.
            String[] sample = new String[] { "DI", "50 NTU", "200 NTU" };
            // Stays 0 when the current name matches no entry, so an unrecognised selection is
            // stored in the DI row.
            int index = 0;
            torsaTix.PC.Views.Factory.SP910TurbidityControl v = new Views.Factory.SP910TurbidityControl();
            // The name comes from a newly constructed SP910TurbidityControl. Only an exact,
            // case-sensitive string match selects a row.
            String CurSample = v.TurbidtyGetSample();
            for (int i = 0; i < sample.Length; i++)
            {
                if (CurSample == sample[i])
                {
                    index = i;
                    break;
                }
            }
            // Null means the read failed. On success four registers are used: ret[0] and ret[1]
            // for the white row, and ret[2] and ret[3] for the red row, each ordered dark then AD
            // as in the header line.
            ushort[] ret = await _sfcMaster.TurbidityReadAd();
            if (ret != null)
            {
                Message += Environment.NewLine + "Read turbidity sample " + CurSample + " success!";
                Message += Environment.NewLine + "\tdark\tAD\tCurrent";
                Message += Environment.NewLine + "white" + ret[0].ToString() + "\t" + ret[1].ToString() + "\t" + TurbidityLedCurrentLow.ToString();
                Message += Environment.NewLine + "red" + ret[2].ToString() + "\t" + ret[3].ToString() + "\t" + TurbidityLedCurrentHigh.ToString();

                // The last index picks the field: 0 is dark, 1 is AD, and 2 is the LED current
                // property at read time. The white row (middle index 0) pairs with
                // TurbidityLedCurrentLow and the red row (middle index 1) with
                // TurbidityLedCurrentHigh.
                TurbiditySampleReg[index, 0, 0] = ret[0];
                TurbiditySampleReg[index, 0, 1] = ret[1];
                TurbiditySampleReg[index, 0, 2] = TurbidityLedCurrentLow;

                TurbiditySampleReg[index, 1, 0] = ret[2];
                TurbiditySampleReg[index, 1, 1] = ret[3];
                TurbiditySampleReg[index, 1, 2] = TurbidityLedCurrentHigh;

                //next sample, roll over
                index++;
                // Wraps to the first sample so repeated reads cycle through all three. For
                // example, after reading 200 NTU at index 2 the index becomes 3 and rolls back to
                // 0. A failed read leaves TurbiditySampleIndex unchanged.
                if (index >= sample.Length)
                {
                    index = 0;
                }
                TurbiditySampleIndex = index;
            }
            else
            {
                Message += Environment.NewLine + "Read turbidity sample " + CurSample + " failed!";
            }
        }

        /// <summary>
        /// Read Sample's value, calculate to get float value
        /// </summary>
        async public Task TurbidityReadValue()
        {
            ushort[] ret = await _sfcMaster.TurbidityReadValue();
            float f = 0;
            if (ret != null)
            {
                // GetSingle joins two 16-bit registers into one 32-bit float. ret[1] is passed
                // first and ret[0] second, so swapping them would decode a different value.
                f = global::Modbus.Utility.ModbusUtility.GetSingle(ret[1], ret[0]);
                Message += Environment.NewLine + "Turbidity value: " + f.ToString() + " NTU";
            }
            else
            {
                Message += Environment.NewLine + "Read turbidity value failed!";
            }
        }

        /// <summary>
        /// Calibrate zero, set 0 point and get AD value
        /// </summary>
        async public Task TurbidityReadCalZeroValue()
        {
            // ret[0] is a status word, and 0 means success. Only in that case are ret[1] and
            // ret[2] taken as the low and high AD values.
            ushort[] ret = await _sfcMaster.TurbidityCalZero();
            if (ret != null)
            {
                if (ret[0] == 0)
                {
                    Message += Environment.NewLine + "Calibrate zero success!";
                    Message += Environment.NewLine + "AD Low : " + ret[1].ToString();
                    Message += Environment.NewLine + "AD High: " + ret[2].ToString();
                    // These two properties are set only by a successful zero calibration. The
                    // sample1 and sample2 steps fill the other reading properties.
                    TurbidityCalReading11 = ret[1];
                    TurbidityCalReading11High = ret[2];
                }
                else
                {
                    Message += Environment.NewLine + "Calibrate zero failed!";
                }
            }
            else
            {
                // A null reply is logged separately from a nonzero status word, so the log shows
                // which of the two happened.
                Message += Environment.NewLine + "Calibrate zero failed! No response!";
            }
        }

        /// <summary>
        /// Set sample1 low value
        /// </summary>
        async public Task TurbiditySetCalSample1()
        {
            // Writes only TurbidityCalSolutionLow and reads no AD values back, unlike
            // TurbidityReadCalSample1.
            bool b = await _sfcMaster.TurbiditySetCalSample1(TurbidityCalSolutionLow);
            if (b)
            {
                Message += Environment.NewLine + "Set calibrate sample1 success!";
            }
            else
            {
                Message += Environment.NewLine + "Set calibrate sample1 failed!";
            }
        }

        /// <summary>
        /// Writes the sample1 solution value and then reads the calibration result. The read is
        /// attempted only after that write succeeds, because a failed write returns early.
        /// </summary>
        async public Task TurbidityReadCalSample1()
        {
            bool b = await _sfcMaster.TurbiditySetCalSample1(TurbidityCalSolutionLow);
            if (b)
            {
                Message += Environment.NewLine + "Set calibrate sample1 success!";
            }
            else
            {
                Message += Environment.NewLine + "Set calibrate sample1 failed!";
                return;
            }
            // The reply has the same layout as the zero calibration: status in ret[0], then low AD
            // and high AD.
            ushort[] ret = await _sfcMaster.TurbidityReadCalSample1();
            if (ret != null)
            {
                if (ret[0] == 0)
                {
                    Message += Environment.NewLine + "Calibrate sample1 success!";
                    Message += Environment.NewLine + "AD Low : " + ret[1].ToString();
                    Message += Environment.NewLine + "AD High: " + ret[2].ToString();
                    // Low AD goes to TurbidityCalReading12 and high AD to TurbidityCalReading21.
                    // TurbidityReadCalSample2 later fills TurbidityCalReading22.
                    TurbidityCalReading12 = ret[1];
                    TurbidityCalReading21 = ret[2];
                }
                else
                {
                    Message += Environment.NewLine + "Set calibrate sample1 failed!";
                }
            }
            else
            {
                // Null is logged as a timeout, distinct from the nonzero-status branch above.
                Message += Environment.NewLine + "Set calibrate sample1 failed! Time out.";
            }
        }

        /// <summary>
        /// Set sample2 high value
        /// </summary>
        async public Task TurbiditySetCalSample2()
        {
            // Writes only TurbidityCalSolutionHigh and reads nothing back.
            bool b = await _sfcMaster.TurbiditySetCalSample2(TurbidityCalSolutionHigh);
            if (b)
            {
                Message += Environment.NewLine + "Set calibrate sample2 success!";
            }
            else
            {
                Message += Environment.NewLine + "Set calibrate sample2 failed!";
            }
        }

        async public Task TurbidityReadCalSample2()
        {
            // Uses the same write-then-read order as TurbidityReadCalSample1, with
            // TurbidityCalSolutionHigh. A failed write stops before the read.
            bool b = await _sfcMaster.TurbiditySetCalSample2(TurbidityCalSolutionHigh);
            if (b)
            {
                Message += Environment.NewLine + "Set calibrate sample2 success!";
            }
            else
            {
                Message += Environment.NewLine + "Set calibrate sample2 failed!";
                return;
            }
            ushort[] ret = await _sfcMaster.TurbidityReadCalSample2();
            if (ret != null)
            {
                if (ret[0] == 0)
                {
                    Message += Environment.NewLine + "Calibrate sample2 success!";
                    // Only the high AD in ret[2] is logged and kept, in TurbidityCalReading22.
                    // ret[1] is not used.
                    Message += Environment.NewLine + "AD High: " + ret[2].ToString();
                    TurbidityCalReading22 = ret[2];
                }
                else
                {
                    Message += Environment.NewLine + "Set calibrate sample2 failed!";
                }
            }
            else
            {
                Message += Environment.NewLine + "Set calibrate sample2 failed! Time out.";
            }
        }
        #endregion

        #region colorimetry

        /// <summary>
        /// Get colorimetry LED method info from device
        /// </summary>
        async public Task<bool> GetColorDefaultMethod()
        {
            // Success flag shared by both read loops: it is set to 1 after each good read and to 0
            // at the first null. Because it starts at 1, a table with zero methods counts as
            // success.
            int i = 1;
            // The list is cleared before the count is read, so any failure below leaves it holding
            // only the methods read so far.
            ColorimetryDefaultMethodList.Clear();

            int ret1 = await _sfcMaster.ColorimetryGetDefaultMethodNum();
            // Number of methods in the first table. Entries are fetched one by one with offset 0.
            ushort Num = (ushort)ret1;

            ushort a = 0;
            while (a < Num)
            {
                torsaTix.Model.SP910Method method = await _sfcMaster.ColorimetryGetOneDefaultMethod((ushort)a, 0);
                if (method != null)
                {
                    // List numbers are 1-based: table index a becomes method number a + 1.
                    Sp910ColorMethod m = new Sp910ColorMethod((ushort)(a + 1), method);
                    // Writes into the existing ColorMethod array of ColorimetryPara1. This method
                    // does not reallocate that array, unlike the second table's array.
                    ColorimetryPara1.ColorMethod[a] = method;
                    ColorimetryDefaultMethodList.Add(m);
                    i = 1;
                }
                else
                {
                    i = 0;
                    break;
                }
                a++;
            }

            if (i == 0)
            {
                // Returns before the second table is read, so a part 1 failure leaves
                // ColorimetryPara2 untouched.
                Message += Environment.NewLine + "Read colorimetry default method part 1 failed!";
                return false;
            }
            else
            {
                Message += Environment.NewLine + "Read colorimetry default method part 1 success!";
            }
            /* Read more method */
            ushort ret2 = await _sfcMaster.ReadSingleRegister(50500);
            // The second table's count comes from a single register read at 50500. It sizes the
            // ColorimetryPara2 array before any entry is fetched.
            ushort added = ret2;
            ColorimetryPara2.Num = added;
            ColorimetryPara2.ColorMethod = new SP910Method[added];
              
            // The base address is 50501 for up to 10 methods and 54001 above that. Subtracting
            // 44000 gives the offset passed to each read, 6501 or 10001. SetColorDefaultMethod
            // uses these same two offsets when writing.
            ushort Addr = 50501;
            if (added > 10)
            {
                Addr = 54001;
            }

            ushort i1 = 0;
            while (i1 < added)
            {
                torsaTix.Model.SP910Method method = await _sfcMaster.ColorimetryGetOneDefaultMethod((ushort)i1, (ushort)(Addr - 44000));
                if (method != null)
                {
                    // Numbering continues after the first table. With Num = 20, entry i1 = 0
                    // becomes method 21, so the list holds both tables in one sequence.
                    Sp910ColorMethod m = new Sp910ColorMethod((ushort)(Num + i1 + 1), method);
                    ColorimetryPara2.ColorMethod[i1] = method;
                    ColorimetryDefaultMethodList.Add(m);
                    i = 1;
                }
                else
                {
                    i = 0;
                    break;
                }
                i1++;
            }
            if (i == 0)
            {
                Message += Environment.NewLine + "Read colorimetry default method part 2 failed!";
                return false;
            }
            else
            {
                Message += Environment.NewLine + "Read colorimetry default method part 2 success!";
            }
            // True only when both tables were read completely.
            return true;
        }

        /// <summary>
        /// Set LED methods to device
        /// </summary>
        async public Task<bool> SetColorDefaultMethod()
        {
            // The list is split back into the two tables: the first num1 entries map to
            // ColorimetryPara1 and the rest to ColorimetryPara2.
            int used = ColorimetryDefaultMethodList.Count;
            ushort offset = 0;

            // The count is read from the device again rather than taken from the cache. It is then
            // capped at the list length, so num1 = min(device count, used).
            int ret1 = await _sfcMaster.ColorimetryGetDefaultMethodNum();
            int num1 = ret1;
            if (num1 > used)
            {
                num1 = used;
            }

            int i;
            // Each entry is compared field by field with the cached device copy, and matching
            // entries are skipped. Only changed methods are written, and each one costs a Modbus
            // write.
            for (i = 0; i < num1; i++)
            {
                string n1 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara1.ColorMethod[i].Name);
                string n2 = ColorimetryDefaultMethodList[i].Name;
                ushort id1 = ColorimetryPara1.ColorMethod[i].Id;
                ushort id2 = ColorimetryDefaultMethodList[i].Id;
                string f11 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara1.ColorMethod[i].Form1);
                string f12 = ColorimetryDefaultMethodList[i].Form1;
                string f21 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara1.ColorMethod[i].Form2);
                string f22 = ColorimetryDefaultMethodList[i].Form2;
                string f31 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara1.ColorMethod[i].Form3);
                string f32 = ColorimetryDefaultMethodList[i].Form3;
                ushort led1 = ColorimetryPara1.ColorMethod[i].LedNum;
                // The list holds a wavelength while the cache holds an LED number, so the
                // wavelength goes through WavelenToLedChannel before comparing. The disable flag
                // is likewise converted to a byte.
                ushort led2 = Sp910ColorLed.WavelenToLedChannel(ColorimetryDefaultMethodList[i].LedWave);
                byte Disable = Model.SP910Method.DisableFlagToByte(ColorimetryDefaultMethodList[i].sDisable);
                if (n1 != n2
                    || led1 != led2
                    || id1 != id2
                    || ColorimetryPara1.ColorMethod[i].TimeSec[0] != ColorimetryDefaultMethodList[i].TimeSec1
                    || ColorimetryPara1.ColorMethod[i].TimeSec[1] != ColorimetryDefaultMethodList[i].TimeSec2
                    || ColorimetryPara1.ColorMethod[i].TimeSec[2] != ColorimetryDefaultMethodList[i].TimeSec3
                    || ColorimetryPara1.ColorMethod[i].Dp0 != ColorimetryDefaultMethodList[i].Dp0
                    || ColorimetryPara1.ColorMethod[i].Dp1 != ColorimetryDefaultMethodList[i].Dp1
                    || ColorimetryPara1.ColorMethod[i].Dp2 != ColorimetryDefaultMethodList[i].Dp2
                    || ColorimetryPara1.ColorMethod[i].Max != ColorimetryDefaultMethodList[i].Max
                    || f11 != f12
                    || f21 != f22
                    || f31 != f32
                    || ColorimetryPara1.ColorMethod[i].Factor[0] != ColorimetryDefaultMethodList[i].Factor1
                    || ColorimetryPara1.ColorMethod[i].Factor[1] != ColorimetryDefaultMethodList[i].Factor2
                    || ColorimetryPara1.ColorMethod[i].Factor[2] != ColorimetryDefaultMethodList[i].Factor3
                    || ColorimetryPara1.ColorMethod[i].DecNum != ColorimetryDefaultMethodList[i].DecNum
                    || ColorimetryPara1.ColorMethod[i].Disable != Disable
                     )
                {

                    torsaTix.Model.SP910Method temp = new SP910Method();
                    temp = ColorimetryDefaultMethodList[i].ToMethod();
                    // First-table methods are written at their own index with offset 0, the same
                    // offset used when reading them.
                    bool suc = await _sfcMaster.ColorimetrySetOneDefaultMethod((ushort)i, temp, offset);
                    string str = global::Modbus.Utility.ModbusUtility.ConvertCharToString(temp.Name);
                    if (suc)
                    {
                        Message += Environment.NewLine + "Write Method " + str + " success!";
                        // The cache is updated only after a successful write, so an entry that
                        // failed still differs on the next call and is written again.
                        ColorimetryPara1.ColorMethod[i] = temp;
                    }
                    else
                    {
                        Message += Environment.NewLine + "Write Method " + str + " failed!";
                        // Stops at the first failure and returns false. Later entries in the list
                        // are not written.
                        return false;
                    }
                }
            }

            // The remaining entries belong to the second table. For example, with 25 entries and a
            // device count of 20, num1 is 20 and num2 is 5.
            int num2 = used - num1;
            if (num2 < 0)
            {
                num2 = 0;
            }
            //Set methods
            offset = 6501;
            // Offset 6501 becomes 10001 for more than 10 entries, matching the two offsets
            // GetColorDefaultMethod derives from 50501 and 54001. Here the threshold uses the
            // list's remaining count, while the reader uses the count in register 50500.
            if (num2 > 10)
            {
                offset = (ushort)(offset + 3500);
            }
            for (i = num1; i < (num1 + num2); i++)
            {
                // List index i maps to second-table index i - num1. In the 25/20 example, i = 22
                // is compared against ColorimetryPara2.ColorMethod[2].
                string n1 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara2.ColorMethod[i - num1].Name);
                string n2 = ColorimetryDefaultMethodList[i].Name;
                ushort id1 = ColorimetryPara2.ColorMethod[i - num1].Id;
                ushort id2 = ColorimetryDefaultMethodList[i].Id;
                string f11 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara2.ColorMethod[i - num1].Form1);
                string f12 = ColorimetryDefaultMethodList[i].Form1;
                string f21 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara2.ColorMethod[i - num1].Form2);
                string f22 = ColorimetryDefaultMethodList[i].Form2;
                string f31 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(ColorimetryPara2.ColorMethod[i - num1].Form3);
                string f32 = ColorimetryDefaultMethodList[i].Form3;
                ushort led1 = ColorimetryPara2.ColorMethod[i - num1].LedNum;
                ushort led2 = Sp910ColorLed.WavelenToLedChannel(ColorimetryDefaultMethodList[i].LedWave);
                byte Disable = Model.SP910Method.DisableFlagToByte(ColorimetryDefaultMethodList[i].sDisable);

                if (n1 != n2
                    || led1 != led2
                    || id1 != id2
                    || ColorimetryPara2.ColorMethod[i - num1].Dp0 != ColorimetryDefaultMethodList[i].Dp0
                    || ColorimetryPara2.ColorMethod[i - num1].Dp1 != ColorimetryDefaultMethodList[i].Dp1
                    || ColorimetryPara2.ColorMethod[i - num1].Dp2 != ColorimetryDefaultMethodList[i].Dp2
                    || ColorimetryPara2.ColorMethod[i - num1].Max != ColorimetryDefaultMethodList[i].Max
                    || ColorimetryPara2.ColorMethod[i - num1].TimeSec[0] != ColorimetryDefaultMethodList[i].TimeSec1
                    || ColorimetryPara2.ColorMethod[i - num1].TimeSec[1] != ColorimetryDefaultMethodList[i].TimeSec2
                    || ColorimetryPara2.ColorMethod[i - num1].TimeSec[2] != ColorimetryDefaultMethodList[i].TimeSec3
                    || f11 != f12
                    || f21 != f22
                    || f31 != f32
                    || ColorimetryPara2.ColorMethod[i - num1].Factor[0] != ColorimetryDefaultMethodList[i].Factor1
                    || ColorimetryPara2.ColorMethod[i - num1].Factor[1] != ColorimetryDefaultMethodList[i].Factor2
                    || ColorimetryPara2.ColorMethod[i - num1].Factor[2] != ColorimetryDefaultMethodList[i].Factor3
                    || ColorimetryPara2.ColorMethod[i - num1].DecNum != ColorimetryDefaultMethodList[i].DecNum
                    || ColorimetryPara2.ColorMethod[i - num1].Disable != Disable
                     )
                {
                    torsaTix.Model.SP910Method temp = new SP910Method();
                    temp = ColorimetryDefaultMethodList[i].ToMethod();

                    // Written at the second-table index rather than the list index, with the
                    // offset chosen above.
                    bool suc = await _sfcMaster.ColorimetrySetOneDefaultMethod((ushort)(i - num1), temp, offset);
                    string str = global::Modbus.Utility.ModbusUtility.ConvertCharToString(temp.Name);
                    if (suc)
                    {
                        Message += Environment.NewLine + "Write Method " + str + " success!";
                        ColorimetryPara2.ColorMethod[i - num1] = temp;
                    }
                    else
                    {
                        Message += Environment.NewLine + "Write Method " + str + " failed!";
                        return false;
                    }
                }

            }
            return true;
        }

        /// <summary>
        /// Maps a wavelength string to the LED number stored in two-LED methods; for example, "455"
        /// returns 5, and any unlisted string returns 0. SetDColorMethod uses it both to compare
        /// and to write LedNum1 and LedNum2.
        /// </summary>
        byte ColorimetryLedWaveLenToNum(string Wave)
        {

            switch (Wave)
            {
                case "560":
                    return 1;
                case "570":
                    return 2;
                case "455":
                    return 5;
                case "525":
                    return 6;
                case "365":
                    return 7;
                case "630":
                    return 8;
                case "420":
                    return 9;
                default:
                    return 0;
            }

        }

        async public Task<bool> GetDColorMethod()
        {
            ushort i = 0;
            ushort Num = 0;
            int ret = 1;

            ushort ret1 = await _sfcMaster.DColorGetDefaultMethodNum();
            Num = ret1;

            // The count 0xffff is treated as a failure. This check runs before the list is
            // cleared, so a failed count read keeps the previous list.
            if (Num == 0xffff)
            {
                Message += Environment.NewLine + "Read color3 method number failed!";
                return false;
            }
            Message += Environment.NewLine + "Read color3 default method...";

            ColorDoubleMethodList.Clear();

            ushort offset = 0;
            DColorimetryPara3.Num = Num;
            // The cache array is reallocated to the reported count, and every entry is read with
            // offset 0.
            DColorimetryPara3.DColorMethod = new SP910Method_2LED[Num];
            for (i = 0; i < Num; i++)
            {
                SP910Method_2LED temp = await _sfcMaster.DColorGetOneDefaultMethod(i, offset);
                if (temp != null)
                {
                    DColorimetryPara3.DColorMethod[i] = temp;
                    // Method numbers are 1-based, as in the single-LED list.
                    Sp910ColorMethod_2LED m = new Sp910ColorMethod_2LED((ushort)(i + 1), temp);
                    ColorDoubleMethodList.Add(m);
                    ret = 1;
                }
                else
                {
                    ret = 0;
                    break;
                }
            }
            // ret starts at 1, so a count of zero methods ends in success.
            if (ret == 0)
            {
                Message += Environment.NewLine + "Read color3 default method failed!";
                return false;
            }
            Message += Environment.NewLine + "Read color3 default method success!";
            return true;
        }
        async public Task<bool> SetDColorMethod()
        {
            ushort i = 0;
            int Num = 0;
            int ret = 1;

            // The count is read from the device again, and the loop below stops at the smaller of
            // that count and the list length.
            ushort ret1 = await _sfcMaster.DColorGetDefaultMethodNum();
            Num = ret1;

            if (Num == 0xffff)
            {
                Message += Environment.NewLine + "Read color3 method number failed!";
                return false;
            }

            Message += Environment.NewLine + "Set color3 default method...";

            ushort offset = 0;
            // Indexes DColorimetryPara3.DColorMethod with the same i, so it depends on
            // GetDColorMethod having sized and filled that array.
            for (i = 0; i < Num && i < ColorDoubleMethodList.Count; i++)
            {
                string n1 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(DColorimetryPara3.DColorMethod[i].Name);
                string n2 = ColorDoubleMethodList[i].Name;

                ushort led1_1 = DColorimetryPara3.DColorMethod[i].LedNum1;
                // Wavelengths are mapped here with ColorimetryLedWaveLenToNum, not
                // WavelenToLedChannel, and the result is compared with the cached LED numbers.
                ushort led2_1 = ColorimetryLedWaveLenToNum(ColorDoubleMethodList[i].LedWave1);
                ushort Curr11 = DColorimetryPara3.DColorMethod[i].LedCur1;
                ushort Curr12 = ColorDoubleMethodList[i].LedCur1;
                ushort led1_2 = DColorimetryPara3.DColorMethod[i].LedNum2;
                ushort led2_2 = ColorimetryLedWaveLenToNum(ColorDoubleMethodList[i].LedWave2);
                ushort Curr21 = DColorimetryPara3.DColorMethod[i].LedCur2;
                ushort Curr22 = ColorDoubleMethodList[i].LedCur2;

                string f11 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(DColorimetryPara3.DColorMethod[i].Form1);
                string f12 = ColorDoubleMethodList[i].Form1;
                string f21 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(DColorimetryPara3.DColorMethod[i].Form2);
                string f22 = ColorDoubleMethodList[i].Form2;
                string f31 = global::Modbus.Utility.ModbusUtility.ConvertCharToString(DColorimetryPara3.DColorMethod[i].Form3);
                string f32 = ColorDoubleMethodList[i].Form3;

                byte Disable = Model.SP910Method.DisableFlagToByte(ColorDoubleMethodList[i].sDisable);
                // This check covers more fields than the single-LED one, adding both LED currents,
                // FormId, UnitId and SubAddBits.
                if (DColorimetryPara3.DColorMethod[i].Id != ColorDoubleMethodList[i].Id
                    || n1 != n2
                    || led1_1 != led2_1
                    || Curr11 != Curr12
                    || led1_2 != led2_2
                    || Curr21 != Curr22
                    || DColorimetryPara3.DColorMethod[i].TimeSec[0] != ColorDoubleMethodList[i].TimeSec1
                    || DColorimetryPara3.DColorMethod[i].TimeSec[1] != ColorDoubleMethodList[i].TimeSec2
                    || DColorimetryPara3.DColorMethod[i].TimeSec[2] != ColorDoubleMethodList[i].TimeSec3
                    || DColorimetryPara3.DColorMethod[i].Dp0 != ColorDoubleMethodList[i].Dp0
                    || DColorimetryPara3.DColorMethod[i].Dp1 != ColorDoubleMethodList[i].Dp1
                    || DColorimetryPara3.DColorMethod[i].Dp2 != ColorDoubleMethodList[i].Dp2
                    || DColorimetryPara3.DColorMethod[i].Max != ColorDoubleMethodList[i].Max
                    || f11 != f12
                    || f21 != f22
                    || f31 != f32
                    || DColorimetryPara3.DColorMethod[i].Factor[0] != ColorDoubleMethodList[i].Factor1
                    || DColorimetryPara3.DColorMethod[i].Factor[1] != ColorDoubleMethodList[i].Factor2
                    || DColorimetryPara3.DColorMethod[i].Factor[2] != ColorDoubleMethodList[i].Factor3
                    || DColorimetryPara3.DColorMethod[i].FormId != ColorDoubleMethodList[i].FormId
                    || DColorimetryPara3.DColorMethod[i].UnitId != ColorDoubleMethodList[i].UnitId
                    || DColorimetryPara3.DColorMethod[i].DecNum != ColorDoubleMethodList[i].DecNum
                    || DColorimetryPara3.DColorMethod[i].Disable != Disable
                    || DColorimetryPara3.DColorMethod[i].SubAddBits != ColorDoubleMethodList[i].SubAddBits
                    )
                {
                    // Unlike the single-LED set, the cached entry is overwritten in place before
                    // the write, so the cache already holds the new values if the write fails.
                    DColorimetryPara3.DColorMethod[i].Id = ColorDoubleMethodList[i].Id;
                    string newName = ColorDoubleMethodList[i].Name;
                    // ConvertStringToChar is given the existing array's length, so the cached
                    // field keeps its size whatever the new name's length.
                    DColorimetryPara3.DColorMethod[i].Name = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(newName, DColorimetryPara3.DColorMethod[i].Name.Length);

                    DColorimetryPara3.DColorMethod[i].LedNum1 = ColorimetryLedWaveLenToNum(ColorDoubleMethodList[i].LedWave1);
                    DColorimetryPara3.DColorMethod[i].LedCur1 = ColorDoubleMethodList[i].LedCur1;
                    DColorimetryPara3.DColorMethod[i].LedNum2 = ColorimetryLedWaveLenToNum(ColorDoubleMethodList[i].LedWave2);
                    DColorimetryPara3.DColorMethod[i].LedCur2 = ColorDoubleMethodList[i].LedCur2;

                    DColorimetryPara3.DColorMethod[i].TimeSec[0] = ColorDoubleMethodList[i].TimeSec1;
                    DColorimetryPara3.DColorMethod[i].TimeSec[1] = ColorDoubleMethodList[i].TimeSec2;
                    DColorimetryPara3.DColorMethod[i].TimeSec[2] = ColorDoubleMethodList[i].TimeSec3;

                    DColorimetryPara3.DColorMethod[i].Dp0 = ColorDoubleMethodList[i].Dp0;
                    DColorimetryPara3.DColorMethod[i].Dp1 = ColorDoubleMethodList[i].Dp1;
                    DColorimetryPara3.DColorMethod[i].Dp2 = ColorDoubleMethodList[i].Dp2;
                    DColorimetryPara3.DColorMethod[i].Max = ColorDoubleMethodList[i].Max;

                    string o1 = ColorDoubleMethodList[i].Form1;
                    string o2 = ColorDoubleMethodList[i].Form2;
                    string o3 = ColorDoubleMethodList[i].Form3;

                    DColorimetryPara3.DColorMethod[i].Form1 = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(o1, DColorimetryPara3.DColorMethod[i].Form1.Length);
                    DColorimetryPara3.DColorMethod[i].Form2 = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(o2, DColorimetryPara3.DColorMethod[i].Form2.Length);
                    DColorimetryPara3.DColorMethod[i].Form3 = global::Modbus.Utility.ModbusUtility.ConvertStringToChar(o3, DColorimetryPara3.DColorMethod[i].Form3.Length);

                    DColorimetryPara3.DColorMethod[i].Factor[0] = ColorDoubleMethodList[i].Factor1;
                    DColorimetryPara3.DColorMethod[i].Factor[1] = ColorDoubleMethodList[i].Factor2;
                    DColorimetryPara3.DColorMethod[i].Factor[2] = ColorDoubleMethodList[i].Factor3;

                    DColorimetryPara3.DColorMethod[i].FormId = ColorDoubleMethodList[i].FormId;
                    DColorimetryPara3.DColorMethod[i].UnitId = ColorDoubleMethodList[i].UnitId;
                    DColorimetryPara3.DColorMethod[i].DecNum = ColorDoubleMethodList[i].DecNum;
                    DColorimetryPara3.DColorMethod[i].Disable = Model.SP910Method.DisableFlagToByte(ColorDoubleMethodList[i].sDisable);
                    DColorimetryPara3.DColorMethod[i].SubAddBits = ColorDoubleMethodList[i].SubAddBits;

                    // Written at index i with offset 0, the same offset GetDColorMethod read from.
                    bool b1 = await _sfcMaster.DColorSetOneDefaultMethod(i, DColorimetryPara3.DColorMethod[i], offset);
                    if (b1 == false)
                    {
                        // keep the cached entry different so the next set writes it again
                        DColorimetryPara3.DColorMethod[i].Id = (ushort)(ColorDoubleMethodList[i].Id + 1);
                        Message += Environment.NewLine + "Write method " + n2 + " failed!";
                        ret = 0;
                        // The first failed write ends the loop, and later entries stay unwritten
                        // until the next call.
                        break;
                    }
                    Message += Environment.NewLine + "Write method " + n2 + " success!";
                }
            }
            // With ret still 1, every differing entry was written. When nothing differed, nothing
            // is sent and success is still reported.
            if (ret == 0)
            {
                Message += Environment.NewLine + "Write colorimetry default method failed!";
                return false;
            }
            Message += Environment.NewLine + "Write colorimetry default method success!";
            return true;
        }

        #endregion
    }
}
