/*
 * Plain data holders with public fields. Most of them pair a device's identity (PN, SN, MAC and a
 * time string) with system strings, power and screen timeouts, and one or more parameter objects
 * from torsaTix.Model. Apart from CsvSP910Para.IsMethodSave, none of them has methods or
 * validation. Whoever fills a record also keeps any count fields and array lengths consistent.
 * Some nested objects are allocated at construction, while others stay null until something
 * assigns them. Check the field before reading a nested member.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using ReactiveUI.Legacy;
using ReactiveUI;
using System.Windows;
using MvvmCross;
using MvvmCross.Base;
using torsaTix.Model;
using System.Runtime.Serialization.Formatters.Binary;
using torsaTix.Rn4020;
using Excel = Microsoft.Office.Interop.Excel;
using Newtonsoft.Json;
using torsaTix.Core;
using torsaTix.Modbus;

using CsvHelper;
using System.Security.Cryptography;
using MvvmCross.Plugin.File;


namespace torsaTix.PC.ViewModels
{
    #region save to csv
    /// <summary>
    /// Holds one set of readings with an index and the device identity.
    /// </summary>
    public class CsvLS202Data
    {
        public ushort Index;

        public uint PN;
        public string SN;
        public string MAC;
        public string time;

        /// <summary>
        /// Allocates only the outer array of six rows. Each inner ushort[] starts as null, so every
        /// row must be assigned before its elements are read or written. Rows may also differ in
        /// length.
        /// </summary>
        public ushort[][] Data = new ushort[6][];
    }
    /// <summary>
    /// Temperature-calibration record. R0, R1 and Rtda are kept as float, next to the same
    /// PN/SN/MAC/time identity as the other records.
    /// </summary>
    public class CsvTemperatureCal
    {
        public uint PN;
        public string SN;
        public string MAC;

        public float R0;
        public float R1;
        public float Rtda;
        public string time;
    }
    /// <summary>
    /// Unlike most records here, this one has no PN or SN, only a time, a MAC and one calibration
    /// object.
    /// </summary>
    public class CsvpHorpCalibPara
    {
        public string time;
        public string MAC;
        /// <summary>
        /// Created with the record, so para is non-null for a new instance and its members can be
        /// set directly.
        /// </summary>
        public torsaTix.Model.pHorpCalibPara para = new pHorpCalibPara();
    }
    public class CsvpHorpModulePara
    {
        public string time;
        public string MAC;
        /// <summary>
        /// Neither Sys nor Para is initialised here, so both are null on a new instance until
        /// assigned.
        /// </summary>
        public torsaTix.Model.SysParameter Sys;
        public torsaTix.Model.SP700WirlesspHOrpModelParameter Para;
    }
    /// <summary>
    /// Carries only identification fields, with no parameter payload.
    /// </summary>
    public class CsvpHorpModuleDeviseListOne
    {
        public string time;
        public string MAC;
        public uint PN;
        public string SN;
    }
    /// <summary>
    /// Flattens the calibration values into separate scalar fields instead of holding a nested
    /// model object.
    /// </summary>
    public class CsvPtsaPara
    {
        public uint PN;
        public string SN;
        public string MAC;
        public string time;

        public float PtsaSlope;
        public float PtsaT1;
        public float PtsaT2;
        public ushort PtsaT365Di;
        public ushort PtsaS365Di;
        public ushort PtsaT420Di;
        public ushort PtsaS420Di;
        public ushort PtsacT365;
        public ushort PtsacS365;
        public ushort PtsacT420;
        public ushort PtsacS420;
        public ushort Ptsat365d;
        public ushort Ptsas365d;
        public ushort Ptsat420d;
        public ushort ptsas420d;
        public string PtsaCalInfo;
        public ushort PtsaSolution;
        public float PtsaMinValue;
        public float PtsaMaxValue;
        public float PtsaColorThreshold;
        public float PtsaTurbThreshold;
        public string PtsaProductName;
        public float PtsaProductFactor;
        public ushort PtsaCalResult;
        public ushort PtsaS365SwitchGate;

        public double PtsaAdvCalRsd;
        /// <summary>
        /// Fixed at 40 zeroed slots when created. Nothing here enforces a length if another array
        /// is assigned.
        /// </summary>
        public ushort[] PtsaAdvCalData = new ushort[40];
        /// <summary>
        /// Fixed at 10 zeroed slots when created, with the same caveat on reassignment.
        /// </summary>
        public float[] PtsaRereadValue = new float[10];
    }

    /// <summary>
    /// The Ptsa and Ptsa2 parameter objects are created with the record, so a fresh instance never
    /// holds null for them.
    /// </summary>
    public class CsvSP350Para
    {
        public uint PN;
        public string SN;
        public string MAC;
        public string time;

        public string SysDeviceName;
        public string SysHardVersion;
        public string SysSoftVersion;
        public ushort PowerOffTime;
        public ushort ScreenOffTime;

        public torsaTix.Model.SP700PtsaParameter Ptsa = new torsaTix.Model.SP700PtsaParameter();
        public torsaTix.Model.SP710PtsaParameter2 Ptsa2 = new torsaTix.Model.SP710PtsaParameter2();
    }
    /// <summary>
    /// Same shape as CsvSP350Para but without the second Ptsa parameter object.
    /// </summary>
    public class CsvSP395Para
    {
        public uint PN;
        public string SN;
        public string MAC;
        public string time;

        public string SysDeviceName;
        public string SysHardVersion;
        public string SysSoftVersion;
        public ushort PowerOffTime;
        public ushort ScreenOffTime;

        public torsaTix.Model.SP700PtsaParameter Ptsa = new torsaTix.Model.SP700PtsaParameter();
    }
    /// <summary>
    /// Adds a fluorescein parameter object to the two Ptsa objects, and all three are created up
    /// front.
    /// </summary>
    public class CsvSP380Para
    {
        public uint PN;
        public string SN;
        public string MAC;
        public string time;

        public string SysDeviceName;
        public string SysHardVersion;
        public string SysSoftVersion;
        public ushort PowerOffTime;
        public ushort ScreenOffTime;

        public torsaTix.Model.SP700PtsaParameter Ptsa = new torsaTix.Model.SP700PtsaParameter();
        public torsaTix.Model.SP710PtsaParameter2 Ptsa2 = new torsaTix.Model.SP710PtsaParameter2();
        public torsaTix.Model.SP710FluoresceinParameter Flcn = new torsaTix.Model.SP710FluoresceinParameter();
    }
    public class CsvSP380PPara
    {
        public uint PN;
        public string SN;
        public string MAC;
        public string time;

        public string SysDeviceName;
        public string SysHardVersion;
        public string SysSoftVersion;
        public ushort PowerOffTime;
        public ushort ScreenOffTime;

        public torsaTix.Model.SP380P_PPPara Ptsa = new torsaTix.Model.SP380P_PPPara();
        /// <summary>
        /// Polymer has the same type as Ptsa, but each field gets its own instance, so changing one
        /// does not change the other.
        /// </summary>
        public torsaTix.Model.SP380P_PPPara Polymer = new torsaTix.Model.SP380P_PPPara();
    }

    /// <summary>
    /// Combines Ptsa, conductivity and temperature parameter objects, all allocated when the record
    /// is created.
    /// </summary>
    public class CsvSP400Para
    {
        public uint PN;
        public string SN;
        public string MAC;
        public string time;

        public string SysDeviceName;
        public string SysHardVersion;
        public string SysSoftVersion;
        public ushort PowerOffTime;
        public ushort ScreenOffTime;

        public torsaTix.Model.SP700PtsaParameter Ptsa = new torsaTix.Model.SP700PtsaParameter();
        public torsaTix.Model.SP700ConductivityParameter Cond = new torsaTix.Model.SP700ConductivityParameter();
        public torsaTix.Model.SP700TemperatureParameter Temp = new torsaTix.Model.SP700TemperatureParameter();
    }

    public class CsvSP710Para
    {
        public uint PN;
        public string SN;
        public string MAC;
        public string time;

        public string SysDeviceName;
        public string SysHardVersion;
        public string SysSoftVersion;
        public ushort PowerOffTime;
        public ushort ScreenOffTime;

        /// <summary>
        /// Kept as a string rather than a bool, so its text is whatever the filling code writes.
        /// </summary>
        public string FlcnEnable;
        /// <summary>
        /// Not tied to Color; nothing here makes ColorNum match Color.Length. For example, ColorNum
        /// can be 3 while Color is null or has 5 entries.
        /// </summary>
        public int ColorNum;
        /// <summary>
        /// No array is created here, so Color is null until assigned.
        /// </summary>
        public torsaTix.Model.SP700ColorParameter[] Color;

        public float pHModuleBattery;

        public torsaTix.Model.SP700PtsaParameter Ptsa = new torsaTix.Model.SP700PtsaParameter();
        public torsaTix.Model.SP700ConductivityParameter Cond = new torsaTix.Model.SP700ConductivityParameter();
        public torsaTix.Model.SP700TemperatureParameter Temp = new torsaTix.Model.SP700TemperatureParameter();
        public torsaTix.Model.SP710FluoresceinParameter Flcn = new torsaTix.Model.SP710FluoresceinParameter();
        public torsaTix.Model.SP710pHORPParameter pH = new torsaTix.Model.SP710pHORPParameter();

        /// <summary>
        /// The wireless pH/ORP module's parameters and system block are allocated together with the
        /// record.
        /// </summary>
        public torsaTix.Model.SP700WirlesspHOrpModelParameter pHModule = new torsaTix.Model.SP700WirlesspHOrpModelParameter();
        public torsaTix.Model.SysParameter pHModuleSys = new torsaTix.Model.SysParameter();

    }

    /// <summary>
    /// Uses Para1 and Para2 as the names for the same two Ptsa parameter types that other records
    /// call Ptsa and Ptsa2.
    /// </summary>
    public class CsvEM400Para
    {
        public uint PN;
        public string SN;
        public string MAC;
        public string time;

        public string SysDeviceName;
        public string SysHardVersion;
        public string SysSoftVersion;
        public ushort PowerOffTime;
        public ushort ScreenOffTime;

        public torsaTix.Model.SP700PtsaParameter Para1 = new torsaTix.Model.SP700PtsaParameter();
        public torsaTix.Model.SP710PtsaParameter2 Para2 = new SP710PtsaParameter2();
    }

    /// <summary>
    /// Bundles PAH, pH-module and turbidity parameter objects, and all five are created at
    /// construction.
    /// </summary>
    public class CsvHM1700Para
    {
        public uint PN;
        public string SN;
        public string MAC;
        public string time;

        public string SysDeviceName;
        public string SysHardVersion;
        public string SysSoftVersion;
        public ushort PowerOffTime;
        public ushort ScreenOffTime;

        public torsaTix.Model.SP700PtsaParameter          PAHPara = new torsaTix.Model.SP700PtsaParameter();
        public torsaTix.Model.SP710PtsaParameter2         PAHPara2 = new torsaTix.Model.SP710PtsaParameter2();
        public torsaTix.Model.SysParameter                pHModuleSys = new torsaTix.Model.SysParameter();
        public torsaTix.Model.SP700WirlesspHOrpModelParameter pHModulePara = new torsaTix.Model.SP700WirlesspHOrpModelParameter();
        public torsaTix.Model.HM1700TurbidityParameter    TurbPara = new torsaTix.Model.HM1700TurbidityParameter();
    }

    /// <summary>
    /// Has no PowerOffTime or ScreenOffTime fields, unlike most records here.
    /// </summary>
    public class CsvMABLE2Para
    {
        public uint PN;
        public string SN;
        public string MAC;
        public string time;

        public string SysDeviceName;
        public string SysHardVersion;
        public string SysSoftVersion;

        public torsaTix.Model.MaBle2Para Para = new torsaTix.Model.MaBle2Para();
    }

    /// <summary>
    /// Pairs a color parameter object with a temperature parameter object, and both are allocated
    /// up front.
    /// </summary>
    public class CsvSP210Para
    {
        public uint PN;
        public string SN;
        public string MAC;
        public string time;

        public string SysDeviceName;
        public string SysHardVersion;
        public string SysSoftVersion;

        public torsaTix.Model.SP210ColorPara Para = new torsaTix.Model.SP210ColorPara();
        public torsaTix.Model.SP700TemperatureParameter Temp = new torsaTix.Model.SP700TemperatureParameter();
    }

    public class CsvSP308Data
    {
        public uint PN;
        public string SN;
        public string MAC;
        public string time;

        public string SysDeviceName;
        public string SysHardVersion;
        public string SysSoftVersion;
        public ushort PowerOffTime;
        public ushort ScreenOffTime;

        public string FlcnEnable;

        /// <summary>
        /// Null until a list is assigned, so code that adds entries has to create the list first.
        /// </summary>
        public List<SP308Data> DataList;
    }

    /// <summary>
    /// Unlike most records here, it has no version strings and no parameter objects.
    /// </summary>
    public class CsvSP8xxSP9xx16mmData
    {
        public uint PN;
        public string SN;
        public string MAC;
        public string time;

        public string SysDeviceName;
        /// <summary>
        /// Six slots for six LED currents, zero at creation.
        /// </summary>
        public ushort[] ColorLedCurrent = new ushort[6];
        /// <summary>
        /// Rectangular array of 7 rows by 6 columns, so LedAD.Length is 42 and every element is
        /// addressed as [row, column].
        /// </summary>
        public ushort[,] LedAD = new ushort[7, 6];
        /// <summary>
        /// RSD, STD and AVER each have six zeroed slots, the same column count as LedAD.
        /// </summary>
        public double[] RSD = new double[6];
        public double[] STD = new double[6];
        public double[] AVER = new double[6];
    }

    /// <summary>
    /// Color1Num and Color2Num are separate from the arrays they describe, and both arrays stay
    /// null until assigned.
    /// </summary>
    public class CsvSP910Para
    {
        public uint PN;
        public string SN;
        public string MAC;
        public string time;

        public string SysDeviceName;
        public string SysHardVersion;
        public string SysSoftVersion;
        public string SysIsBrarelia;
        public ushort PowerOffTime;
        public ushort ScreenOffTime;

        public int Color1Num;
        public torsaTix.Model.SP910Method[] Color1;

        public int Color2Num;
        public torsaTix.Model.SP910Method_2LED[] Color2;

        /// <summary>
        /// Returns true only for the method ids listed in the condition and false for every other
        /// value. For example, Id 12 or 170 gives true, while Id 11 or 0 gives false.
        /// </summary>
        public bool IsMethodSave(ushort Id)
        {
            // A plain chain of equality tests with no range logic. Adding an id means adding
            // another comparison here.
            if (Id == 12 ||         /// Ptsa。藍光

                Id == 3 || Id == 7 || /// OIT
                Id == 19 || Id == 30 ||
                Id == 14 ||         /// Fluorescein

                Id == 18 ||         /// H2S, total-S

                Id == 10 ||         /// turbidity

                Id == 170)          /// 21170014   Conductivity
                return true;
            else
                return false;
        }

        /// <summary>
        /// The Ptsa, fluorescein and turbidity parameter objects are created with the record, so
        /// they are non-null on a new instance.
        /// </summary>
        public torsaTix.Model.SP910PtsaParameter Ptsa = new torsaTix.Model.SP910PtsaParameter();
        public torsaTix.Model.SP910FluoresceinParameter1 Flcn1 = new torsaTix.Model.SP910FluoresceinParameter1();
        public torsaTix.Model.SP910FluoresceinParameter2 Flcn2 = new torsaTix.Model.SP910FluoresceinParameter2();
        public torsaTix.Model.SP910TurbidityParameter Turb = new torsaTix.Model.SP910TurbidityParameter();
        /// <summary>
        /// Creates only the 11-slot array. Each slot starts at the default value of SP910MinMax,
        /// and this code fills in none of them.
        /// </summary>
        public torsaTix.Model.SP910MinMax[] ColorLedAutoCurrent = new torsaTix.Model.SP910MinMax[11];
        /// <summary>
        /// Eleven zeroed LED currents, the same count as ColorLedAutoCurrent and ColorLedToPdMap.
        /// </summary>
        public ushort[] ColorLedCurrent = new ushort[11];
        /// <summary>
        /// Eleven zeroed bytes, one per color LED, matching the length of the two arrays above.
        /// </summary>
        public Byte[] ColorLedToPdMap = new Byte[11];
    }

    /// <summary>
    /// LedInfo, ColorPara and MethodList are all left null, so the code that fills the record must
    /// assign them.
    /// </summary>
    public class CsvSP200Para
    {
        public uint PN;
        public string SN;
        public string MAC;
        public string time;

        public string SysDeviceName;
        public string SysHardVersion;
        public string SysSoftVersion;
        public ushort PowerOffTime;
        public ushort ScreenOffTime;

        /// <summary>
        /// Uses ReactiveList from ReactiveUI.Legacy rather than a plain List.
        /// </summary>
        public ReactiveList<SP200ColorLed> LedInfo;
        public torsaTix.Model.SP200ColorPara ColorPara;
        public ReactiveList<SP200ColorMethodList> MethodList;
    }
    /// <summary>
    /// Para is not initialised, so it is null on a new instance.
    /// </summary>
    public class CsvLSP100Para
    {
        public uint PN;
        public string SN;
        public string MAC;
        public string time;

        public string SysDeviceName;
        public string SysHardVersion;
        public string SysSoftVersion;
        public ushort PowerOffTime;
        public ushort ScreenOffTime;

        public PressLevelSensorParameters Para;

    }
    /// <summary>
    /// Both comm and Para start as null.
    /// </summary>
    public class CsvLevelSensorPara
    {
        public uint PN;
        public string SN;
        public string MAC;
        public string time;

        public string SysDeviceName;
        public string SysHardVersion;
        public string SysSoftVersion;
        public ushort PowerOffTime;
        public ushort ScreenOffTime;

        public CommParameters comm;
        public LevelSensorParameters Para;
    }
    /// <summary>
    /// DataNum is a separate count, and all six float arrays start null. Nothing here ties DataNum
    /// to the arrays' lengths or makes the arrays equal in length.
    /// </summary>
    public class CsvpHModelMeasureData
    {
        public uint PN;
        public string SN;
        public string MAC;
        public string time;

        public string SysDeviceName;
        public string SysHardVersion;
        public string SysSoftVersion;

        public int DataNum;
        public float[] pHValue;
        public float[] pHVoltage;
        public float[] OrpValue;
        public float[] OrpVoltage;

        public float[] Temp100Res;
        public float[] TempC;
    }

    /// <summary>
    /// Holds device identity plus a log list that stays null until assigned.
    /// </summary>
    public class LSP100Datalogs
    {
        public uint PN;
        public string SN;
        public string MAC;
        public string time;

        public string SysDeviceName;
        public string SysHardVersion;
        public string SysSoftVersion;
        public ushort PowerOffTime;
        public ushort ScreenOffTime;

        public ReactiveList<LSP100MeasureDataLog> LogList;
    }
    #endregion
}
