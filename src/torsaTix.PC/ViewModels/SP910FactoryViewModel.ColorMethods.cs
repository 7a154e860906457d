/*
 * Reads and writes the colorimetry setup of an SP910 device through _sfcMaster, appending each
 * step's progress and result to Message. The get methods fill two things: device-side records
 * (TColorimetryPara.ColorTMethod, ColorMethod3Led, ColorLedInfo) and the editable lists built from
 * them (ColorTMethodList, ColorimetryDefaultMethod3LedList, ColorimetryLedList). The matching set
 * methods copy list values back into those records and write them, so a get must succeed first to
 * size and fill the arrays. Calibration and measurement commands return a ushort buffer whose
 * first word is a status, zero meaning success, followed by raw values or floats built from
 * register pairs.
 */
using Acr.UserDialogs;
using Modbus.Utility;
using MvvmCross.IoC;
using MvvmCross.Navigation;
using MvvmCross.Plugin.File;
using System.Threading.Tasks;
using torsaTix.Model;
using torsaTix.Modbus;
using MvvmCross.ViewModels;
using MvvmCross.Plugin.Messenger;
using MvvmDialogs;
using System.Windows;
using System;

namespace torsaTix.PC.ViewModels
{
    partial class SP910FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        /// <summary>
        /// Pushes edits in ColorTMethodList back to the device. Each entry is compared field by
        /// field with its cached device record, and only differing entries are copied and written.
        /// It returns false as soon as one write fails, and entries after that one are not tried.
        /// </summary>
        public async Task<bool> SetTColorMethod()
        {
            ushort i = 0;
            // The outcome starts from NewMethod(), and after that only a failed write changes it.
            // If NewMethod returns 0, the method reports failure even when every write succeeds.
            int ret = NewMethod();
            int Num3 = 0;

            Num3 = TColorimetryPara.Num;

            Message = Message + System.Environment.NewLine + "Set three led default method...";

            const ushort offset = 0;
            // The bound is the smaller of the cached count and the list length. For example, with
            // Num 5 and 3 list rows, only entries 0 to 2 are checked, and entries 3 and 4 stay as
            // they are.
            for (i = 0; i < Num3 && i < ColorTMethodList.Count; i++)
            {
                // check change
                string TName = ModbusUtility.ConvertCharToString(TColorimetryPara.ColorTMethod[i].Name);
                string LName = ColorTMethodList[i].Name;
                ushort TLedNum1 = TColorimetryPara.ColorTMethod[i].LedNum1;
                // The list holds wavelengths but the device record holds LED numbers, so each
                // wavelength goes through ColorimetryLedWaveLenToNum before the comparison.
                // Otherwise every row would look changed.
                ushort LLedNum1 = ColorimetryLedWaveLenToNum(ColorTMethodList[i].LedWave1);
                ushort TLedCur1 = TColorimetryPara.ColorTMethod[i].LedCur1;
                ushort LLedCur1 = ColorTMethodList[i].LedCur1;
                ushort TLedNum2 = TColorimetryPara.ColorTMethod[i].LedNum2;
                ushort LLedNum2 = ColorimetryLedWaveLenToNum(ColorTMethodList[i].LedWave2);
                ushort TLedCur2 = TColorimetryPara.ColorTMethod[i].LedCur2;
                ushort LLedCur2 = ColorTMethodList[i].LedCur2;
                ushort TLedNum3 = TColorimetryPara.ColorTMethod[i].LedNum3;
                ushort LLedNum3 = ColorimetryLedWaveLenToNum(ColorTMethodList[i].LedWave3);
                ushort TLedCur3 = TColorimetryPara.ColorTMethod[i].LedCur3;
                ushort LLedCur3 = ColorTMethodList[i].LedCur3;
                string TForm1 = ModbusUtility.ConvertCharToString(TColorimetryPara.ColorTMethod[i].Form1);
                string LForm1 = ColorTMethodList[i].Form1;
                string TForm2 = ModbusUtility.ConvertCharToString(TColorimetryPara.ColorTMethod[i].Form2);
                string LForm2 = ColorTMethodList[i].Form2;
                string TForm3 = ModbusUtility.ConvertCharToString(TColorimetryPara.ColorTMethod[i].Form3);
                string LForm3 = ColorTMethodList[i].Form3;

                // The disable flag is converted once here and used twice: in the comparison and in
                // the rollback after a failed write.
                byte cfg = SP910Method.DisableFlagToByte(ColorTMethodList[i].sDisable);

                // A difference in any single field causes the whole entry to be rewritten. Rows
                // that match their cached record exactly generate no traffic at all.
                if (TColorimetryPara.ColorTMethod[i].Id != ColorTMethodList[i].Id
                    || TName != LName
                    || TLedNum1 != LLedNum1
                    || TLedCur1 != LLedCur1
                    || TLedNum2 != LLedNum2
                    || TLedCur2 != LLedCur2
                    || TLedNum3 != LLedNum3
                    || TLedCur3 != LLedCur3
                    || TColorimetryPara.ColorTMethod[i].TimeSec[0] != ColorTMethodList[i].TimeSec1
                    || TColorimetryPara.ColorTMethod[i].TimeSec[1] != ColorTMethodList[i].TimeSec2
                    || TColorimetryPara.ColorTMethod[i].TimeSec[2] != ColorTMethodList[i].TimeSec3
                    || TColorimetryPara.ColorTMethod[i].Dp1 != ColorTMethodList[i].Dp1
                    || TColorimetryPara.ColorTMethod[i].Dp2 != ColorTMethodList[i].Dp2
                    || TColorimetryPara.ColorTMethod[i].Max != ColorTMethodList[i].Max
                    || TForm1 != LForm1
                    || TForm2 != LForm2
                    || TForm3 != LForm3
                    || TColorimetryPara.ColorTMethod[i].Factor[0] != ColorTMethodList[i].Factor1
                    || TColorimetryPara.ColorTMethod[i].Factor[1] != ColorTMethodList[i].Factor2
                    || TColorimetryPara.ColorTMethod[i].Factor[2] != ColorTMethodList[i].Factor3
                    || TColorimetryPara.ColorTMethod[i].FormId != ColorTMethodList[i].FormId
                    || TColorimetryPara.ColorTMethod[i].UnitId != ColorTMethodList[i].UnitId
                    || TColorimetryPara.ColorTMethod[i].DecNum != ColorTMethodList[i].DecNum
                    || TColorimetryPara.ColorTMethod[i].Disable != cfg
                    || TColorimetryPara.ColorTMethod[i].SubAddBits != ColorTMethodList[i].SubAddBits
                    )
                {
                    TColorimetryPara.ColorTMethod[i].Id = ColorTMethodList[i].Id;
                    string sName = ColorTMethodList[i].Name;
                    // The string is packed into a char array as long as the existing one, so the
                    // record keeps the fixed layout the device expects.
                    TColorimetryPara.ColorTMethod[i].Name = ModbusUtility.ConvertStringToChar(sName, TColorimetryPara.ColorTMethod[i].Name.Length); 
                    TColorimetryPara.ColorTMethod[i].LedNum1 = ColorimetryLedWaveLenToNum(ColorTMethodList[i].LedWave1);
                    TColorimetryPara.ColorTMethod[i].LedCur1 = ColorTMethodList[i].LedCur1;
                    TColorimetryPara.ColorTMethod[i].LedNum2 = ColorimetryLedWaveLenToNum(ColorTMethodList[i].LedWave2);
                    TColorimetryPara.ColorTMethod[i].LedCur2 = ColorTMethodList[i].LedCur2;
                    TColorimetryPara.ColorTMethod[i].LedNum3 = ColorimetryLedWaveLenToNum(ColorTMethodList[i].LedWave3);
                    TColorimetryPara.ColorTMethod[i].LedCur3 = ColorTMethodList[i].LedCur3;
                    TColorimetryPara.ColorTMethod[i].TimeSec[0] = ColorTMethodList[i].TimeSec1;
                    TColorimetryPara.ColorTMethod[i].TimeSec[1] = ColorTMethodList[i].TimeSec2;
                    TColorimetryPara.ColorTMethod[i].TimeSec[2] = ColorTMethodList[i].TimeSec3;
                    TColorimetryPara.ColorTMethod[i].Dp1 = ColorTMethodList[i].Dp1;
                    TColorimetryPara.ColorTMethod[i].Dp2 = ColorTMethodList[i].Dp2;
                    TColorimetryPara.ColorTMethod[i].Max = ColorTMethodList[i].Max;

                    string sForm1 = ColorTMethodList[i].Form1;
                    string sForm2 = ColorTMethodList[i].Form2;
                    string sForm3 = ColorTMethodList[i].Form3;

                    TColorimetryPara.ColorTMethod[i].Form1 = ModbusUtility.ConvertStringToChar(sForm1, TColorimetryPara.ColorTMethod[i].Form1.Length);
                    TColorimetryPara.ColorTMethod[i].Form2 = ModbusUtility.ConvertStringToChar(sForm2, TColorimetryPara.ColorTMethod[i].Form2.Length);
                    TColorimetryPara.ColorTMethod[i].Form3 = ModbusUtility.ConvertStringToChar(sForm3, TColorimetryPara.ColorTMethod[i].Form3.Length);
                    TColorimetryPara.ColorTMethod[i].Factor[0] = ColorTMethodList[i].Factor1;
                    TColorimetryPara.ColorTMethod[i].Factor[1] = ColorTMethodList[i].Factor2;
                    TColorimetryPara.ColorTMethod[i].Factor[2] = ColorTMethodList[i].Factor3;

                    TColorimetryPara.ColorTMethod[i].FormId = ColorTMethodList[i].FormId;
                    TColorimetryPara.ColorTMethod[i].UnitId = ColorTMethodList[i].UnitId;
                    TColorimetryPara.ColorTMethod[i].DecNum = ColorTMethodList[i].DecNum;
                    TColorimetryPara.ColorTMethod[i].Disable = SP910Method.DisableFlagToByte(ColorTMethodList[i].sDisable);
                    TColorimetryPara.ColorTMethod[i].SubAddBits = ColorTMethodList[i].SubAddBits;

                    // Every field has already been copied into the cached record before this
                    // write. The record therefore matches the list even if the device rejects it.
                    if (!await _sfcMaster.TColorSetOneDefaultMethod(i, TColorimetryPara.ColorTMethod[i], offset))
                    {
                        this.Message = this.Message + System.Environment.NewLine + "Write method " + LName + " failed!";
                        // Storing the bitwise complement of cfg makes the cached Disable differ
                        // from the list (for example, 0x01 becomes 0xFE). The next call then sees
                        // this entry as changed and sends it again.
                        TColorimetryPara.ColorTMethod[i].Disable = (byte)~cfg;
                        ret = 0;
                        // Stops at the first failure, so later changed entries are left unsent
                        // until the next call.
                        break;
                    }
                    this.Message = this.Message + System.Environment.NewLine + "Write method " + LName + " success!";
                }
            }

            // A single ret == 0, from NewMethod or from any failed write, makes the whole call
            // report failure.
            if (ret == 0)
            {
                this.Message = this.Message + System.Environment.NewLine + "Write colorimetry default method failed!";
                return false;
            }

            this.Message = this.Message + System.Environment.NewLine + "Write colorimetry default method success!";

            return true;
        }

        /// <summary>
        /// Reloads the three-LED default methods from the device. It reads the count, reallocates
        /// the cached array, clears the list, and then reads each entry with offset 0 until one
        /// read returns null.
        /// </summary>
        public async Task<bool> GetTColorMethod()
        {
            ushort i = 0;
            int Num3 = 0;
            // Starting at 1 means a count of zero skips the loop and reports success with an empty
            // list.
            int ret = 1;

            Num3 = await _sfcMaster.TColorGetDefaultMethodNum();
            // -1 is the count read's failure value. Returning here leaves the previous array and
            // list untouched.
            if (Num3 == -1)
            {
                this.Message = this.Message + System.Environment.NewLine + "Read three led color method number failed!";
                return false;
            }
            // Num is stored before any entry is read. After a partial failure it is larger than
            // the number of filled entries, and SetTColorMethod stays within range only because it
            // also bounds by ColorTMethodList.Count.
            TColorimetryPara.Num = (ushort)(Num3 ) ;
            TColorimetryPara.ColorTMethod = new SP910Method_3LED[Num3];

            Message = Message + System.Environment.NewLine + "Read three led color default method...";

            ColorTMethodList.Clear();
            const ushort offset = 0;
            for (i = 0; i < Num3; i++)
            {
                SP910Method_3LED TColorMethod = await _sfcMaster.TColorGetOneDefaultMethod(i, offset);
                if (TColorMethod != null)
                {
                    TColorimetryPara.ColorTMethod[i] = TColorMethod;
                    // The list row gets the 1-based position (i + 1) and is built from the same
                    // record object that is stored in the array.
                    Sp910ColorMethod_3LED Tcolor_method = new Sp910ColorMethod_3LED(i + 1, TColorMethod);
                    ColorTMethodList.Add(Tcolor_method);
                    ret = 1;
                }
                else
                {
                    ret = 0;
                    // Entries before the failed one stay in both the array and the list. The
                    // remaining array slots stay null.
                    break;
                }
            }

            if (ret == 0)
            {
                this.Message = this.Message + System.Environment.NewLine + "Read three led color default method failed!";
                return false;
            }
            else
            {
                this.Message = this.Message + System.Environment.NewLine + "Read three led color default method success!";
                return true;
            }
        }

        /// <summary>
        /// Reloads the three-wave default methods into ColorMethod3Led and
        /// ColorimetryDefaultMethod3LedList. Each device record is copied field by field into a
        /// list row, turning char arrays into strings and LED numbers into text.
        /// </summary>
        public async Task GetColorimetryDefaultMethod3Led()
        {
            ushort i = 0;
            int ret = 0;
            ushort Num;
            int num3 = await _sfcMaster.ColorimetryGetDefaultMethod3Num();
            if (num3 == -1)
            {
                Message = Message + System.Environment.NewLine + "Read colorimetry default method of 3 waves failed!";
                // On a failed count read, the old array, list and count are kept.
                return;
            }
            ColorMethod3LedNum = (ushort)num3;
            Num = ColorMethod3LedNum;
            Message = Message + System.Environment.NewLine + "Read colorimetry default method of 3 waves...";

            ColorMethod3Led = new SP910Method3Led[ColorMethod3LedNum];
            ColorimetryDefaultMethod3LedList.Clear();
            // ret = -1 marks "nothing read yet". With a count of zero the loop never runs, and the
            // result falls through to the success message.
            ret = -1;
            i = 0;

            while (i < Num)
            {
                SP910Method3Led DMethod3Led = await _sfcMaster.ColorimetryGetOneDefaultMethod3(i);
                if (DMethod3Led != null)
                {
                    ColorMethod3Led[i] = DMethod3Led;
                    Sp910ColorMethod3Led TMethod3Led = new Sp910ColorMethod3Led();
                    TMethod3Led.Index = i + 1;
                    TMethod3Led.Id = DMethod3Led.Id;
                    TMethod3Led.Name = ModbusUtility.ConvertCharToString(DMethod3Led.Name);
                    // LED numbers are stored as decimal text. SetColorimetryMethod3 parses them
                    // back with ushort.Parse.
                    TMethod3Led.LedWave_1 = DMethod3Led.LedNum_1.ToString();
                    TMethod3Led.LedWave_2 = DMethod3Led.LedNum_2.ToString();
                    TMethod3Led.LedWave_3 = DMethod3Led.LedNum_3.ToString();
                    TMethod3Led.TimeSec1 = DMethod3Led.TimeSec[0];
                    TMethod3Led.TimeSec2 = DMethod3Led.TimeSec[1];
                    TMethod3Led.TimeSec3 = DMethod3Led.TimeSec[2];
                    TMethod3Led.Dp0_1 = DMethod3Led.Dp0_1;
                    TMethod3Led.Dp0_2 = DMethod3Led.Dp0_2;
                    TMethod3Led.Dp0_3 = DMethod3Led.Dp0_3;
                    TMethod3Led.Dp1_1 = DMethod3Led.Dp1_1;
                    TMethod3Led.Dp1_2 = DMethod3Led.Dp1_2;
                    TMethod3Led.Dp1_3 = DMethod3Led.Dp1_3;
                    TMethod3Led.Dp2_1 = DMethod3Led.Dp2_1;
                    TMethod3Led.Dp2_2 = DMethod3Led.Dp2_2;
                    TMethod3Led.Dp2_3 = DMethod3Led.Dp2_3;
                    TMethod3Led.ChangeLimit_1 = DMethod3Led.ChangeLimit_1;
                    TMethod3Led.ChangeLimit_2 = DMethod3Led.ChangeLimit_2;
                    TMethod3Led.ChangeLimit_3 = DMethod3Led.ChangeLimit_3;
                    TMethod3Led.CalLimit_1 = DMethod3Led.CalLimit_1;
                    TMethod3Led.CalLimit_2 = DMethod3Led.CalLimit_2;
                    TMethod3Led.CalLimit_3 = DMethod3Led.CalLimit_3;
                    TMethod3Led.Max = DMethod3Led.Max;
                    TMethod3Led.Form1 = ModbusUtility.ConvertCharToString(DMethod3Led.Form1);
                    TMethod3Led.Form2 = ModbusUtility.ConvertCharToString(DMethod3Led.Form2);
                    TMethod3Led.Form3 = ModbusUtility.ConvertCharToString(DMethod3Led.Form3);
                    TMethod3Led.Factor1 = DMethod3Led.Factor[0];
                    TMethod3Led.Factor2 = DMethod3Led.Factor[1];
                    TMethod3Led.Factor3 = DMethod3Led.Factor[2];
                    TMethod3Led.FormId = DMethod3Led.FormId;
                    TMethod3Led.UnitId = DMethod3Led.UnitId;
                    TMethod3Led.DecNum = DMethod3Led.DecNum;

                    ColorimetryDefaultMethod3LedList.Add(TMethod3Led);
                    ret = 1;
                }
                else
                {
                    ret = 0;
                    // On failure, i equals the number of entries read successfully.
                    break;
                }
                i++;
            }
            if (ret == 0)
            { 
                // Shrinking the count to the entries actually read keeps SetColorimetryMethod3
                // from touching null slots. For example, if 4 are expected and the third read
                // fails, i is 2 and only entries 0 and 1 will be written.
                ColorMethod3LedNum = i;
                Message = Message + System.Environment.NewLine + "Read colorimetry default method of 3 waves failed!";
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Read colorimetry default method of 3 waves success!";
            }
        }

        /// <summary>
        /// Writes the three-wave defaults back to the device. It copies only the LED numbers, Dp
        /// values, limits and Max from the list rows into the cached records. Name, times,
        /// formulas, factors and ids go out as last read. Writing stops at the first entry the
        /// device rejects.
        /// </summary>
        public async Task SetColorimetryMethod3()
        {
            ushort i = 0;
            bool ret = false;
            // The count comes from the last GetColorimetryDefaultMethod3Led, so that method must
            // run first for the array and list to line up.
            ushort Num = ColorMethod3LedNum;

            for (i = 0; i < Num; i++)
            {
                // ushort.Parse throws if the edited text is not a number in the range 0 to 65535.
                // The exception leaves the method before anything more is written.
                ColorMethod3Led[i].LedNum_1 = ushort.Parse(ColorimetryDefaultMethod3LedList[i].LedWave_1);
                ColorMethod3Led[i].LedNum_2 = ushort.Parse(ColorimetryDefaultMethod3LedList[i].LedWave_2);
                ColorMethod3Led[i].LedNum_3 = ushort.Parse(ColorimetryDefaultMethod3LedList[i].LedWave_3);
                ColorMethod3Led[i].Dp0_1 = ColorimetryDefaultMethod3LedList[i].Dp0_1;
                ColorMethod3Led[i].Dp0_2 = ColorimetryDefaultMethod3LedList[i].Dp0_2;
                ColorMethod3Led[i].Dp0_3 = ColorimetryDefaultMethod3LedList[i].Dp0_3;
                ColorMethod3Led[i].Dp1_1 = ColorimetryDefaultMethod3LedList[i].Dp1_1;
                ColorMethod3Led[i].Dp1_2 = ColorimetryDefaultMethod3LedList[i].Dp1_2;
                ColorMethod3Led[i].Dp1_3 = ColorimetryDefaultMethod3LedList[i].Dp1_3;
                ColorMethod3Led[i].Dp2_1 = ColorimetryDefaultMethod3LedList[i].Dp2_1;
                ColorMethod3Led[i].Dp2_2 = ColorimetryDefaultMethod3LedList[i].Dp2_2;
                ColorMethod3Led[i].Dp2_3 = ColorimetryDefaultMethod3LedList[i].Dp2_3;
                ColorMethod3Led[i].ChangeLimit_1 = ColorimetryDefaultMethod3LedList[i].ChangeLimit_1;
                ColorMethod3Led[i].ChangeLimit_2 = ColorimetryDefaultMethod3LedList[i].ChangeLimit_2;
                ColorMethod3Led[i].ChangeLimit_3 = ColorimetryDefaultMethod3LedList[i].ChangeLimit_3;
                ColorMethod3Led[i].CalLimit_1 = ColorimetryDefaultMethod3LedList[i].CalLimit_1;
                ColorMethod3Led[i].CalLimit_2 = ColorimetryDefaultMethod3LedList[i].CalLimit_2;
                ColorMethod3Led[i].CalLimit_3 = ColorimetryDefaultMethod3LedList[i].CalLimit_3;
                ColorMethod3Led[i].Max = ColorimetryDefaultMethod3LedList[i].Max;

                ret = await _sfcMaster.ColorimetrySetOneDefaultMethod3(i, ColorMethod3Led[i]);
                if (!ret)
                    break;
            }
            // The three outcomes: Num > 0 with every write accepted gives success. Num == 0 leaves
            // ret false and reports that there are no methods. Otherwise a write failed.
            if ((ret) && (Num > 0))
                Message = Message + System.Environment.NewLine + "Write colorimetry default method of 3 waves success!";
            else if (!ret)
            {
                if (Num == 0)
                    Message = Message + System.Environment.NewLine + "No colorimetry default method of 3 waves!";
                else
                    Message = Message + System.Environment.NewLine + "Write colorimetry default method of 3 waves failed!";
            }

        }

        /// <summary>
        /// Rebuilds ColorimetryLedList, with one row per LED. It reads the LED count synchronously,
        /// then the auto-current limits, then the LED info, and both reads must return data. A
        /// row's wavelength is derived from its 1-based index, while its PD number, current and AD
        /// limits come from the arrays just read.
        /// </summary>
        public async Task GetColorimetryLedInfo()
        {
            int Num = 0;

            Num = _sfcMaster.ColorimetryGetLedNum();
            Message = Message + System.Environment.NewLine + "Read LED infomation...";

            // The list is cleared before the reads, so after any failure it is left empty.
            ColorimetryLedList.Clear();
            SP910MinMax[] ADLimit = await _sfcMaster.ColorimetryGetAutoCurrentLimit();
            if (ADLimit != null)
            {
                SP910ColorimetryLedInfo LedLedInfo = await _sfcMaster.ColorimetryGetLedInfo();
                if (LedLedInfo != null)
                {
                    // The smaller of the LED count and the limit array length bounds the rows. For
                    // example, with 11 LEDs and 8 limit pairs, only 8 rows are built.
                    for (int i = 0; i < Num && i < ADLimit.Length; i++)
                    {
                        // ColorimetryPara1 gets the same array references that were just read. It
                        // is only updated when at least one row is built.
                        ColorimetryPara1.LedCurrent = LedLedInfo.LedCurrent;
                        ColorimetryPara1.LedToPdMap = LedLedInfo.LedToPdMap;
                        ColorimetryPara1.LedAutoCurrent = ADLimit;
                        Sp910ColorLed TColorLed = new Sp910ColorLed();
                        TColorLed.Index = (ushort)(i + 1);
                        TColorLed.LedWave = Sp910ColorLed.ColorimetryLedNumToWaveLen(TColorLed.Index);
                        TColorLed.PdNum = LedLedInfo.LedToPdMap[i];
                        TColorLed.LedCurrent = LedLedInfo.LedCurrent[i];
                        TColorLed.AdMin = ADLimit[i].Min;
                        TColorLed.AdMax = ADLimit[i].Max;
                        ColorimetryLedList.Add(TColorLed);
                    }
                    // Kept only on success. SetColorimetryLedInfo and ColorReadAD read their
                    // arrays from this object.
                    ColorLedInfo = LedLedInfo;
                    Message = Message + System.Environment.NewLine + "Read LED infomation success!";
                }
                else
                {
                    Message = Message + System.Environment.NewLine + "Read LED infomation failed!";
                }
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Read LED infomation failed!";
            }
        }

        /// <summary>
        /// Writes the LED table back. It refuses when the row count differs from the device's LED
        /// count. It then builds the AD limit array and updates ColorLedInfo's current and PD-map
        /// arrays in place from the rows. The limits are written first, and the LED info only if
        /// the limits succeed. It depends on ColorLedInfo from an earlier successful
        /// GetColorimetryLedInfo.
        /// </summary>
        public async Task SetColorimetryLedInfo()
        {
            Message = Message + System.Environment.NewLine + "Set LED infomation...";
            int Num = ColorimetryLedList.Count;
            int n = _sfcMaster.ColorimetryGetLedNum();
            // A mismatch means the list was not built for this device's LED count, so nothing is
            // sent.
            if (Num != n)
            {
                Message = Message + System.Environment.NewLine + "Set LED infomation failed!";
                return;
            }
            SP910MinMax[] ADLimit = new SP910MinMax[_sfcMaster.ColorimetryGetLedNum()];
            // The loop is also bounded by the length of the cached current array, so it never
            // indexes past ColorLedInfo's arrays.
            for (int i = 0; i < Num && i < ColorLedInfo.LedCurrent.Length; i++)
            {
                ADLimit[i] = new SP910MinMax();
                ADLimit[i].Min = ColorimetryLedList[i].AdMin;
                ADLimit[i].Max = ColorimetryLedList[i].AdMax;
                ColorLedInfo.LedCurrent[i] = ColorimetryLedList[i].LedCurrent;
                ColorLedInfo.LedToPdMap[i] = ColorimetryLedList[i].PdNum;
            }
            if (await _sfcMaster.ColorimetrySetAutoCurrentLimit(ADLimit))
            {
                if (await _sfcMaster.ColorimetrySetLedInfo(ColorLedInfo))
                {
                    Message = Message + System.Environment.NewLine + "Set LED infomation success!";
                }
                else
                {
                    Message = Message + System.Environment.NewLine + "Set LED infomation failed!";
                }
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Set LED infomation failed!";
            }
        }

        /// <summary>
        /// Shows the raw readings. The buffer holds a dark/AD word pair per LED, so row i prints
        /// words 2i and 2i+1 (for example, row 3 uses words 6 and 7) next to the cached current.
        /// Eleven rows are printed, so the buffer needs at least 22 words and ColorLedInfo must
        /// already be loaded.
        /// </summary>
        public async Task ColorReadAD()
        {
            ushort i;
            ushort[] u16Buf = await _sfcMaster.ColorimetryReadAd();
            if (u16Buf != null)
            {
                Message = Message + System.Environment.NewLine + "Read color AD success!";
                Message = Message + System.Environment.NewLine + "Dark\tAD\tCurrent";
                Message = Message + System.Environment.NewLine + "\tDark\tAD\tCurrent";
                for (i = 0; i < 11; i++)
                {
                    Message = Message + System.Environment.NewLine + i.ToString() + "\t" + u16Buf[2 * i] + "\t" + u16Buf[2 * i + 1] + "\t" + ColorLedInfo.LedCurrent[i];
                }
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Read color AD failed!";
            }
        }

        /// <summary>
        /// Starts the device's automatic current adjustment. It then polls the system parameters
        /// every 2 seconds until RunStatus is 0 or 1 or about 20 seconds of delay have passed, and
        /// then reads the result word.
        /// </summary>
        public async Task ColorAutoCurrent()
        {
            if (await _sfcMaster.ColorimetryAutoCurrent())
            {
                Message = Message + System.Environment.NewLine + "Start Colorimetry AutoCurrent success!";
                int timcout = 0;
                Message = Message + System.Environment.NewLine + "Waiting...";
                // The timeout counts only the delays, not the time the reads take, so there are at
                // most 10 waits.
                while (timcout < 20000)
                {
                    SysParameter SysPara = await _sfcMaster.GetSystemParametersAsync();
                    // A null parameter read is treated as still running, and polling continues.
                    if (SysPara != null && ((SysPara.RunStatus == 0) || (SysPara.RunStatus == 1)))
                        break;
                    await Task.Delay(2000);
                    timcout += 2000;
                }

                // The result is read whether polling ended early or timed out.
                ushort[] u16Buf = await _sfcMaster.ColorimetryReadAutoCurrentResult();
                if (u16Buf != null)
                {
                    if (u16Buf[0] == 0)
                    {
                        // On success the LED table is read again, so the list shows the currents
                        // the device chose.
                        await GetColorimetryLedInfo();
                        Message = Message + System.Environment.NewLine + "Colorimetry AutoCurrent success!";
                    }
                    else
                    {
                        // The low byte is the error kind (1 too low, 2 too high) and the high byte
                        // is the LED number. For example, 0x0301 reports "LED 3 too low!". Other
                        // codes only produce the generic failure line.
                        if ((u16Buf[0] & 0xff) == 0x1)
                            Message = Message + System.Environment.NewLine + "LED " + (u16Buf[0] >> 8) + " too low!";
                        else if ((u16Buf[0] & 0xff) == 0x2)
                            Message = Message + System.Environment.NewLine + "LED " + (u16Buf[0] >> 8) + " too high!";

                        Message = Message + System.Environment.NewLine + "Colorimetry AutoCurrent failed!";
                    }
                }
                else
                {
                    Message = Message + System.Environment.NewLine + "Colorimetry AutoCurrent failed!";
                }
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Start Colorimetry AutoCurrent failed!";
            }
        }

        /// <summary>
        /// Sends ColorCurMethodID as the method to use for the zero and measure commands that
        /// follow.
        /// </summary>
        public async Task SetColorCurMethod()
        {
            Message = Message + System.Environment.NewLine + "Set current method...";
            if (await _sfcMaster.ColorimetrySetCurMethod(ColorCurMethodID))
            {
                Message = Message + System.Environment.NewLine + "Set current method success!";
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Set current method failed!";
            }
        }

        /// <summary>
        /// Runs a zero on the current method. On status 0, word 1 is shown as the dark reading and
        /// word 2 as the AD reading.
        /// </summary>
        public async Task ColorZeroCurMethod()
        {
            ushort[] u16Buf = await _sfcMaster.ColorZeroCurMethod();
            if (u16Buf != null)
            {
                if (u16Buf[0] == 0)
                {
                    Message = Message + System.Environment.NewLine + "Colorimetry zero success!";
                    Message = Message + System.Environment.NewLine + "Dark: " + u16Buf[1] + ", AD: " + u16Buf[2];
                }
                else
                {
                    Message = Message + System.Environment.NewLine + "Colorimetry zero failed!";
                }
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Colorimetry zero failed!";
            }
        }

        /// <summary>
        /// Measures with the current method. On status 0, words 1 and 2 are the dark and AD
        /// readings. Words 3–4 and 5–6 each form a float, with the higher-index word passed to
        /// GetSingle as the high-order half.
        /// </summary>
        public async Task ColorMeasureCurMethod()
        {
            ushort[] u16Buf = await _sfcMaster.ColoremetryReadCurMethod();
            if (u16Buf != null)
            {
                if (u16Buf[0] == 0)
                {
                    Message = Message + System.Environment.NewLine + "Colorimetry measure success!";
                    Message = Message + System.Environment.NewLine + "Dark: " + u16Buf[1] + ", AD: " + u16Buf[2];
                    // For example, the absorbance comes from GetSingle(word 4, word 3).
                    float fABS = ModbusUtility.GetSingle(u16Buf[4], u16Buf[3]);
                    float fV = ModbusUtility.GetSingle(u16Buf[6], u16Buf[5]);
                    Message = Message + System.Environment.NewLine + "abs: " + fABS + ", Value: " + fV;
                }
                else
                {
                    Message = Message + System.Environment.NewLine + "Colorimetry measure failed!";
                }
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Colorimetry measure failed!";
            }
        }

        /// <summary>
        /// Runs blank calibration through ColorCalBlack. On status 0, words 1–2 form the DP2 float,
        /// with word 2 as the high-order half.
        /// </summary>
        public async Task ColorCalBlank()
        {
            ushort[] u16Buf = await _sfcMaster.ColorCalBlack();
            if (u16Buf != null)
            {
                if (u16Buf[0] == 0)
                {
                    Message = Message + System.Environment.NewLine + "Colorimetry calibrate blank success!";
                    float fDp2 = ModbusUtility.GetSingle(u16Buf[2], u16Buf[1]);
                    Message = Message + System.Environment.NewLine + "DP2: " + fDp2;
                }
                else
                {
                    Message = Message + System.Environment.NewLine + "Colorimetry calibrate blank failed!";
                }
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Colorimetry calibrate blank failed!";
            }            
        }

        /// <summary>
        /// Sends ColorCalSampleValue to the device and reports only whether the write was accepted.
        /// </summary>
        public async Task ColorSetSample()
        {
            if (await _sfcMaster.ColorCalSetSample(ColorCalSampleValue))
            {
                Message = Message + System.Environment.NewLine + "Colorimetry set sample value success!";
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Colorimetry set sample value failed!";
            }
        }

        /// <summary>
        /// Runs slope calibration. On status 0, words 1–2 form the DP1 float, with word 2 as the
        /// high-order half.
        /// </summary>
        public async Task ColorCalSlope()
        {
            ushort[] u16Buf = await _sfcMaster.ColorCalSlope();
            if (u16Buf != null)
            {
                if (u16Buf[0] == 0)
                {
                    Message = Message + System.Environment.NewLine + "Colorimetry calibrate slope success!";
                    float fDp1 = ModbusUtility.GetSingle(u16Buf[2], u16Buf[1]);
                    Message = Message + System.Environment.NewLine + "DP1: " + fDp1;
                }
                else
                {
                    Message = Message + System.Environment.NewLine + "Colorimetry calibrate slope failed!";
                }
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Colorimetry calibrate slope failed!";
            }
        }

        /// <summary>
        /// Restores the default calibration. On status 0, it shows DP1 from words 1–2 and DP2 from
        /// words 3–4, with the higher word of each pair as the high-order half.
        /// </summary>
        public async Task ColorCalResumeDefault()
        {
            ushort[] u16Buf = await _sfcMaster.ColorCalResumeDefault();
            if (u16Buf != null)
            {
                if (u16Buf[0] == 0)
                {
                    Message = Message + System.Environment.NewLine + "Colorimetry resume default success!";
                    float fDp1 = ModbusUtility.GetSingle(u16Buf[2], u16Buf[1]);
                    Message = Message + System.Environment.NewLine + "DP1: " + fDp1;
                    float fDp2 = ModbusUtility.GetSingle(u16Buf[4], u16Buf[3]);
                    Message = Message + System.Environment.NewLine + "DP2: " + fDp2;
                }
                else
                {
                    Message = Message + System.Environment.NewLine + "Colorimetry resume default failed!";
                }
            }
            else
            {
                Message = Message + System.Environment.NewLine + "Colorimetry resume default failed!";
            }
        }
    }
}
