/*
 * Holds one three-LED SP910 colorimetry method as editable properties and converts it to and from
 * an SP910Method_3LED record. Reading a record turns NUL-padded char arrays into trimmed strings,
 * each of the three LED numbers into a wavelength string, three-element TimeSec and Factor arrays
 * into numbered properties, and the Disable byte into a string. ToMethod performs the reverse
 * conversions into a new record. The copy constructor duplicates an existing item under a
 * different index.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Acr.UserDialogs;

using MvvmCross;
using MvvmCross.Plugin.File;
using MvvmCross.ViewModels;

using torsaTix.Model;
using torsaTix.Modbus;
using torsaTix.Rn4020;
using torsaTix.Shared.Helpers;


namespace torsaTix.PC.ViewModels
{
  /// <summary>
  /// SP910 測色モード メソッド 波長 3つ
  /// </summary>
  public partial class Sp910ColorMethod_3LED
  {
    /// <summary>
    /// 無効なメソッドの値
    /// </summary>
    public const byte DisableMethod = 150;

    /// <summary>
    /// index
    /// </summary>
    public int Index { get; set; }

    public ushort Id { get; set; }

    public string Name { get; set; }

    public string LedWave1 { get; set; }
    public ushort LedCur1 { get; set; }

    public string LedWave2 { get; set; }
    public ushort LedCur2 { get; set; }

    public string LedWave3 { get; set; }
    public ushort LedCur3 { get; set; }

    public ushort TimeSec1 { get; set; }
    public ushort TimeSec2 { get; set; }
    public ushort TimeSec3 { get; set; }

    /// <summary>
    /// Unlike the two-LED item there is no Dp0, so only Dp1 and Dp2 pass between item and record.
    /// </summary>
    public float Dp1 { get; set; }
    public float Dp2 { get; set; }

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

    public string  sDisable { get; set; }

    public byte SubAddBits { get; set; }
    public List<string> LedList { get; set; }
    public List<string> EnableList { get; set; }

    /// <summary>
    /// Runs the index-only constructor first, then takes each value below from the record.
    /// </summary>
    public Sp910ColorMethod_3LED( int index, SP910Method_3LED method ) : this( index )
    {
      Id = method.Id;

      // The record's char array is NUL-padded, and TrimEnd strips only trailing NULs, so A,B,\0,\0
      // becomes "AB".
      Name = new string(method.Name).TrimEnd('\0');
      // Each LED number becomes a wavelength string that ToMethod maps back with
      // WavelenToLedChannel, so both mappings must agree for the channel to survive a round trip.
      LedWave1 = Sp910ColorLed.ColorimetryLedNumToWaveLen( method.LedNum1 );
      LedCur1 = method.LedCur1;
      LedWave2 = Sp910ColorLed.ColorimetryLedNumToWaveLen(method.LedNum2);
      LedCur2 = method.LedCur2;
      LedWave3 = Sp910ColorLed.ColorimetryLedNumToWaveLen(method.LedNum3);
      LedCur3 = method.LedCur3;
      // TimeSec and Factor each need at least three elements, or these reads throw
      // IndexOutOfRangeException.
      TimeSec1 = method.TimeSec[0];
      TimeSec2 = method.TimeSec[1];
      TimeSec3 = method.TimeSec[2];
      Dp1 = method.Dp1;
      Dp2 = method.Dp2;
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
      // Disable is edited as a string and returns to a byte through DisableFlagToByte in ToMethod.
      sDisable = SP910Method.DisableByteToString( method.Disable );
      SubAddBits = method.SubAddBits;
    }


    /// <summary>
    /// Builds a new record from the current values and leaves this item unchanged.
    /// </summary>
    public SP910Method_3LED ToMethod()
    {
      SP910Method_3LED method = new SP910Method_3LED();

      // 8 is the requested name length and 6 the length for each Form, matching the record's fixed
      // fields.
      method.Name = StringToArray.ToArray( Name, 8 );

      method.Id = Id;
      method.Dp1 = Dp1;
      method.Dp2 = Dp2;
      method.Max = Max;
      method.FormId = FormId;
      method.UnitId = UnitId;
      method.DecNum = DecNum;

      method.LedNum1 = Sp910ColorLed.WavelenToLedChannel( LedWave1 );
      method.LedCur1 = LedCur1;
      method.LedNum2 = Sp910ColorLed.WavelenToLedChannel( LedWave2);
      method.LedCur2 = LedCur2;
      method.LedNum3 = Sp910ColorLed.WavelenToLedChannel( LedWave3 );
      method.LedCur3 = LedCur3;
      // New arrays are built on each call, so returned records never share TimeSec or Factor
      // arrays.
      method.TimeSec = new ushort[] { TimeSec1, TimeSec2, TimeSec3 };

      method.Form1 = StringToArray.ToArray( Form1, 6 );
      method.Form2 = StringToArray.ToArray( Form2, 6 );
      method.Form3 = StringToArray.ToArray( Form3, 6 );
      method.Factor = new float[] { Factor1, Factor2, Factor3 };
      method.Disable = SP910Method.DisableFlagToByte( sDisable );
      method.SubAddBits = SubAddBits;

      return method;
    }


    /// <summary>
    /// Index comes from the argument rather than the source, and LedList and EnableList are not
    /// copied.
    /// </summary>
    public Sp910ColorMethod_3LED(int index, Sp910ColorMethod_3LED method) : this(index)
    {
      Id = method.Id;
      Name = method.Name;
      LedWave1 = method.LedWave1;
      LedCur1 = method.LedCur1;
      LedWave2 = method.LedWave2;
      LedCur2 = method.LedCur2;
      LedWave3 = method.LedWave3;
      LedCur3 = method.LedCur3;
      TimeSec1 = method.TimeSec1;
      TimeSec2 = method.TimeSec2;
      TimeSec3 = method.TimeSec3;
      Dp1 = method.Dp1;
      Dp2 = method.Dp2;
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
      SubAddBits = method.SubAddBits;
    }
  }
}
