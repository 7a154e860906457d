/*
 * Converts SP910 colorimetry method records between the device-side SP910Method form and an
 * editable form with plain strings and one property per array element. The SP910Method constructor
 * decodes the fixed char arrays, the LED number and the disable byte, and ToMethod encodes them
 * back, so a record can be read, edited and returned. The copy constructor duplicates an edited
 * row under a new index. Sp910ColorLed holds the LED number to wavelength table used in both
 * directions. Sp910ColorMethod3Led is a plain property holder with three values for each
 * LED-related setting and has no conversion code.
 */
using System.Collections.Generic;
using ReactiveUI.Legacy;
using torsaTix.Model;
using torsaTix.Shared.Helpers;

namespace torsaTix.PC.ViewModels
{
    public partial class Sp910ColorMethod
    {
        public int Index { get; set; }
        public ushort Id { get; set; }
        public string Name { get; set; }
        public string LedWave { get; set; }
        public ushort TimeSec1 { get; set; }
        public ushort TimeSec2 { get; set; }
        public ushort TimeSec3 { get; set; }
        public float Dp0 { get; set; }
        public float Dp1 { get; set; }
        public float Dp2 { get; set; }
        public float Dp3 { get; set; }
        public float Dp4 { get; set; }
        public float Max { get; set; }
        public string Form1 { get; set; }
        public string Form2 { get; set; }
        public string Form3 { get; set; }
        public float Factor1 { get; set; }
        public float Factor2 { get; set; }
        public float Factor3 { get; set; }
        public byte FormId { get; set; }
        public byte UnitId { get; set; }
        public byte DecNum { get; set; }
        /// <summary>
        /// Disable setting kept as text, converted from and to the device byte by
        /// SP910Method.DisableByteToString and DisableFlagToByte.
        /// </summary>
        public string sDisable { get; set; }

        public List<string> LedList { get; set; }
        public List<string> EnableList { get; set; }

        /// <summary>
        /// Builds an editable row from a device record; the chained this(index) runs before any
        /// field is copied.
        /// </summary>
        public Sp910ColorMethod(int index, SP910Method method) : this(index)
        {
            Id = method.Id;
            // Trailing NUL padding is removed, so "ABC" followed by five NUL characters becomes
            // "ABC".
            Name = new string(method.Name).TrimEnd('\0');
            // An LED number with no entry in the table becomes an empty string.
            LedWave = Sp910ColorLed.ColorimetryLedNumToWaveLen(method.LedNum);
            // TimeSec and later Factor must hold at least three elements, otherwise the index
            // access throws.
            TimeSec1 = method.TimeSec[0];
            TimeSec2 = method.TimeSec[1];
            TimeSec3 = method.TimeSec[2];
            Dp0 = method.Dp0;
            Dp1 = method.Dp1;
            Dp2 = method.Dp2;
            Dp3 = method.Dp3;
            Dp4 = method.Dp4;
            Max = method.Max;
            Form1 = new string(method.Form1).TrimEnd('\0');
            Form2 = new string(method.Form2).TrimEnd('\0');
            Form3 = new string(method.Form3).TrimEnd('\0');
            Factor1 = method.Factor[0];
            Factor2 = method.Factor[1];
            Factor3 = method.Factor[2];
            FormId = method.FormId;
            UnitId = method.UnitId;
            DecNum = method.DecNum;
            sDisable = SP910Method.DisableByteToString(method.Disable);
        }

        /// <summary>
        /// Builds a new device record from the edited fields, reversing each conversion done by the
        /// SP910Method constructor.
        /// </summary>
        public SP910Method ToMethod()
        {
            SP910Method method = new SP910Method();
            // Name is converted to an 8-character array and each form to a 6-character array;
            // StringToArray.ToArray decides how longer or shorter text is fitted.
            method.Name = StringToArray.ToArray(Name, 8);
            method.Id = Id;
            method.Dp0 = Dp0;
            method.Dp1 = Dp1;
            method.Dp2 = Dp2;
            method.Dp3 = Dp3;
            method.Dp4 = Dp4;
            method.Max = Max;
            method.FormId = FormId;
            method.UnitId = UnitId;
            method.DecNum = DecNum;
            // Maps the wavelength text back to its LED number, for example "455" to 5.
            method.LedNum = Sp910ColorLed.WavelenToLedChannel(LedWave);
            method.TimeSec = new[] { TimeSec1, TimeSec2, TimeSec3 };
            method.Form1 = StringToArray.ToArray(Form1, 6);
            method.Form2 = StringToArray.ToArray(Form2, 6);
            method.Form3 = StringToArray.ToArray(Form3, 6);
            method.Factor = new[] { Factor1, Factor2, Factor3 };
            method.Disable = SP910Method.DisableFlagToByte(sDisable);
            return method;
        }

        /// <summary>
        /// Copies every field except Index from another row, so the copy takes the index passed in
        /// here.
        /// </summary>
        public Sp910ColorMethod(int index, Sp910ColorMethod method) : this(index)
        {
            Id = method.Id;
            Name = method.Name;
            LedWave = method.LedWave;
            TimeSec1 = method.TimeSec1;
            TimeSec2 = method.TimeSec2;
            TimeSec3 = method.TimeSec3;
            Dp0 = method.Dp0;
            Dp1 = method.Dp1;
            Dp2 = method.Dp2;
            Dp3 = method.Dp3;
            Dp4 = method.Dp4;
            Max = method.Max;
            Form1 = method.Form1;
            Form2 = method.Form2;
            Form3 = method.Form3;
            Factor1 = method.Factor1;
            Factor2 = method.Factor2;
            Factor3 = method.Factor3;
            FormId = method.FormId;
            UnitId = method.UnitId;
            DecNum = method.DecNum;
            sDisable = method.sDisable;
        }
    }

    /// <summary>
    /// Three-LED variant holding one wavelength, one Dp0 to Dp2 set, one change limit and one
    /// calibration limit per LED, with shared timing, forms and factors.
    /// </summary>
    public class Sp910ColorMethod3Led
    {
        public int Index { get; set; }
        public ushort Id { get; set; }
        public string Name { get; set; }
        public string LedWave_1 { get; set; }
        public string LedWave_2 { get; set; }
        public string LedWave_3 { get; set; }
        public ushort TimeSec1 { get; set; }
        public ushort TimeSec2 { get; set; }
        public ushort TimeSec3 { get; set; }
        public float Dp0_1 { get; set; }
        public float Dp0_2 { get; set; }
        public float Dp0_3 { get; set; }
        public float Dp1_1 { get; set; }
        public float Dp1_2 { get; set; }
        public float Dp1_3 { get; set; }
        public float Dp2_1 { get; set; }
        public float Dp2_2 { get; set; }
        public float Dp2_3 { get; set; }
        public float ChangeLimit_1 { get; set; }
        public float ChangeLimit_2 { get; set; }
        public float ChangeLimit_3 { get; set; }
        public float CalLimit_1 { get; set; }
        public float CalLimit_2 { get; set; }
        public float CalLimit_3 { get; set; }
        public float Max { get; set; }
        public string Form1 { get; set; }
        public string Form2 { get; set; }
        public string Form3 { get; set; }
        public float Factor1 { get; set; }
        public float Factor2 { get; set; }
        public float Factor3 { get; set; }
        public byte FormId { get; set; }
        public byte UnitId { get; set; }
        public byte DecNum { get; set; }
        public string sDisable { get; set; }
    }

    public class Sp910ColorLed
    {
        public ushort Index { get; set; }
        public string LedWave { get; set; }
        public byte PdNum { get; set; }
        public ushort LedCurrent { get; set; }
        public ushort AdMin { get; set; }
        public ushort AdMax { get; set; }
        /// <summary>
        /// Wavelengths offered for selection, listed in the same order as LED numbers 1, 2, 5, 6,
        /// 7, 8 and 9 in ColorimetryLedNumToWaveLen.
        /// </summary>
        public static ReactiveList<string> LedList { get; set; } = new ReactiveList<string>
        {
            "560", "570", "455", "525", "365", "630", "420"
        };

        /// <summary>
        /// Only numbers 1, 2 and 5 to 9 have a wavelength; 0, 3, 4 and anything above 9 give an
        /// empty string.
        /// </summary>
        public static string ColorimetryLedNumToWaveLen(ushort num)
        {
            switch (num)
            {
                case 1: return "560";
                case 2: return "570";
                case 5: return "455";
                case 6: return "525";
                case 7: return "365";
                case 8: return "630";
                case 9: return "420";
                default: return "";
            }
        }

        /// <summary>
        /// Linear search over numbers 0 to 9 that returns the first one whose wavelength equals the
        /// text exactly, so "630" gives 8 on the ninth pass; text that is in no table entry, such
        /// as "600", falls through to 1.
        /// </summary>
        public static ushort WavelenToLedChannel(string wave)
        {
            for (ushort i = 0; i <= 9; i++)
            {
                if (ColorimetryLedNumToWaveLen(i) == wave)
                {
                    return i;
                }
            }
            return 1;
        }

    }
}
