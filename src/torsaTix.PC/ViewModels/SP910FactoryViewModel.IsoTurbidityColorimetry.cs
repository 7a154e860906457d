/*
 * Holds the bindable state for a factory test tab of an SP910 device and runs a 16mm pipe AD check
 * against it. Each property stores a value in its own backing field and raises a change
 * notification only when the new value differs. The command properties only store ReactiveCommand
 * instances, and nothing here creates or runs them. In the 16mm flow, ColorTest16mm reads AD words
 * through _sfcMaster into one of seven numbered sample slots and advances the slot number.
 * Color16mmShowAll prints all seven slots to Message, and Test16mmSaveAsExcel turns them into
 * per-LED mean, standard deviation and relative deviation before passing the result to
 * ExcelSP8xxSP9xx16mmTestDataSave.
 */
using Acr.UserDialogs;
using Newtonsoft.Json;
using OxyPlot;
using OxyPlot.Series;
using ReactiveUI.Legacy;
using System;
using System.Linq;
using System.Threading.Tasks;
using torsaTix.Model;
using torsaTix.Modbus;
using System.Windows;

namespace torsaTix.PC.ViewModels
{
    /// <summary>
    /// Implementation of TabViewModel used for checking device attached over Modbus
    /// </summary>
    partial class SP910FactoryViewModel : ModebusDeviceTabCsvViewModel
    {

        #region isoturb
        /// <summary>
        /// Message
        /// </summary>

        /// <summary>
        /// System product number loaded from Modbus/Device object
        /// </summary>

        /// <summary>
        /// System serial number loaded from Modbus/Device object
        /// </summary>


        /// <summary>
        /// 变化阈值
        /// </summary>
        public float ISOTurbChangeLimit
        {
            // The getter returns the backing field as stored, with no conversion or range check,
            // and the setter below accepts any float.
            get { return isoTurbChangeLimit; }
            set
            {
                // This is an exact float comparison, so any difference in the last bit counts as a
                // change and raises a notification, while assigning the same value again is a
                // no-op.
                if (isoTurbChangeLimit == value) return;
                isoTurbChangeLimit = value;
                // The expression-based RaisePropertyChanged takes the property name from the
                // lambda, so renaming the property keeps the notification in step.
                RaisePropertyChanged(() => ISOTurbChangeLimit);
            }
        }

        /// <summary>
        ///  LED个数
        /// </summary>
        public byte ISOTurbLedNum
        {
            // The LED count is held as a byte, so the setter accepts only values from 0 to 255 and
            // makes no further check.
            get { return isoTurbLedNum; }
            set
            {
                // Every setter in this file begins with the same guard, so bindings that write
                // back an unchanged value never cause a redundant notification.
                if (isoTurbLedNum == value) return;
                isoTurbLedNum = value;
                RaisePropertyChanged(() => ISOTurbLedNum);
            }
        }

        /// <summary>
        /// 光电二极管个数
        /// </summary>
        public byte ISOTurbPDCh
        {
            // The photodiode channel count is kept as a byte, like the LED count above.
            get { return isoTurbPDCh; }
            set
            {
                if (isoTurbPDCh == value) return;
                isoTurbPDCh = value;
                RaisePropertyChanged(() => ISOTurbPDCh);
            }
        }

        /// <summary>
        /// LED低电流
        /// </summary>
        public UInt16 ISOTurbLedCurLow
        {
            // The low LED current is held as an unsigned 16-bit value, so it ranges from 0 to
            // 65535.
            get { return isoTurbLedCurLow; }
            set
            {
                if (isoTurbLedCurLow == value) return;
                isoTurbLedCurLow = value;
                RaisePropertyChanged(() => ISOTurbLedCurLow);
            }
        }

        /// <summary>
        /// LED高电流
        /// </summary>
        public UInt16 ISOTurbLedCurHigh
        {
            get { return isoTurbLedCurHigh; }
            set
            {
                if (isoTurbLedCurHigh == value) return;
                isoTurbLedCurHigh = value;
                RaisePropertyChanged(() => ISOTurbLedCurHigh);
            }
        }

        /// <summary>
        /// 自动挡位(10th)
        /// </summary>
        public UInt16 ISOTurbAutoMinLow
        {
            // Each auto-range bound is held as a plain UInt16, and no check here keeps a minimum
            // at or below its matching maximum.
            get { return isoTurbAutoMinLow; }
            set
            {
                if (isoTurbAutoMinLow == value) return;
                isoTurbAutoMinLow = value;
                RaisePropertyChanged(() => ISOTurbAutoMinLow);
            }
        }

        /// <summary>
        /// 自动挡位轮换(MAX不包括)
        /// </summary>
        public UInt16 ISOTurbAutoMaxLow
        {
            // The property only stores the value. Any meaning of the exclusive maximum given in
            // the summary is left to the code that uses it.
            get { return isoTurbAutoMaxLow; }
            set
            {
                if (isoTurbAutoMaxLow == value) return;
                isoTurbAutoMaxLow = value;
                RaisePropertyChanged(() => ISOTurbAutoMaxLow);
            }
        }

        /// <summary>
        /// 自动挡位(10th)
        /// </summary>
        public UInt16 ISOTurbAutoMinHigh
        {
            get { return isoTurbAutoMinHigh; }
            set
            {
                if (isoTurbAutoMinHigh == value) return;
                isoTurbAutoMinHigh = value;
                RaisePropertyChanged(() => ISOTurbAutoMinHigh);
            }
        }

        /// <summary>
        /// 自动挡位轮换(MAX不包括)
        /// </summary>
        public UInt16 ISOTurbAutoMaxHigh
        {
            get { return isoTurbAutoMaxHigh; }
            set
            {
                if (isoTurbAutoMaxHigh == value) return;
                isoTurbAutoMaxHigh = value;
                RaisePropertyChanged(() => ISOTurbAutoMaxHigh);
            }
        }

        /// <summary>
        /// 二级校准点
        /// </summary>
        public UInt16 ISOTurbCalLimitLow
        {
            // The low and high calibration limits are separate fields, and each setter notifies
            // only for its own property.
            get { return isoTurbCalLimitLow; }
            set
            {
                if (isoTurbCalLimitLow == value) return;
                isoTurbCalLimitLow = value;
                RaisePropertyChanged(() => ISOTurbCalLimitLow);
            }
        }

        /// <summary>
        /// 二级校准点
        /// </summary>
        public UInt16 ISOTurbCalLimitHigh
        {
            get { return isoTurbCalLimitHigh; }
            set
            {
                if (isoTurbCalLimitHigh == value) return;
                isoTurbCalLimitHigh = value;
                RaisePropertyChanged(() => ISOTurbCalLimitHigh);
            }
        }

        /// <summary>
        /// This unsigned 16-bit AD value has no summary. It follows the same compare, store and
        /// notify pattern as the documented properties.
        /// </summary>
        public UInt16 ISODarkADLow
        {
            get { return isoDarkADLow; }
            set
            {
                if (isoDarkADLow == value) return;
                isoDarkADLow = value;
                RaisePropertyChanged(() => ISODarkADLow);
            }
        }

        /// <summary>
        /// This is the high counterpart of ISODarkADLow, with the same range of 0 to 65535 and the
        /// same change-only notification.
        /// </summary>
        public UInt16 ISODarkADHigh
        {
            get { return isoDarkADHigh; }
            set
            {
                if (isoDarkADHigh == value) return;
                isoDarkADHigh = value;
                RaisePropertyChanged(() => ISODarkADHigh);
            }
        }

        /// <summary>
        /// A single AD value with no low or high variant. It is stored and notified in the same way
        /// as the others.
        /// </summary>
        public UInt16 ISOTurbDiAD
        {
            get { return isoTurbDiAD; }
            set
            {
                if (isoTurbDiAD == value) return;
                isoTurbDiAD = value;
                RaisePropertyChanged(() => ISOTurbDiAD);
            }
        }

        /// <summary>
        /// Solution 1 has both a low and a high AD property, each with its own backing field.
        /// </summary>
        public UInt16 ISOTurbSolution1ADLow
        {
            get { return isoTurbSolution1ADLow; }
            set
            {
                if (isoTurbSolution1ADLow == value) return;
                isoTurbSolution1ADLow = value;
                RaisePropertyChanged(() => ISOTurbSolution1ADLow);
            }
        }

        public UInt16 ISOTurbSolution1ADHigh
        {
            get { return isoTurbSolution1ADHigh; }
            set
            {
                if (isoTurbSolution1ADHigh == value) return;
                isoTurbSolution1ADHigh = value;
                RaisePropertyChanged(() => ISOTurbSolution1ADHigh);
            }
        }

        /// <summary>
        /// Solution 2 has only a high AD property in this file.
        /// </summary>
        public UInt16 ISOTurbSolution2ADHigh
        {
            get { return isoTurbSolution2ADHigh; }
            set
            {
                if (isoTurbSolution2ADHigh == value) return;
                isoTurbSolution2ADHigh = value;
                RaisePropertyChanged(() => ISOTurbSolution2ADHigh);
            }
        }
        /// <summary>
        /// ISO8473 读取命令
        /// </summary>
        public ReactiveUI.ReactiveCommand ISOTurbReadCommand
        {
            // Command properties are reference types, so the getter can return null until
            // something assigns a command.
            get { return isoTurbReadCommand; }
            set
            {
                // object.Equals returns true when both sides are null and false when only one side
                // is null, so the guard never throws on a null command and notifies when a command
                // is first set or cleared.
                if (object.Equals(isoTurbReadCommand, value)) return;
                isoTurbReadCommand = value;
                RaisePropertyChanged(() => ISOTurbReadCommand);
            }
        }

        /// <summary>
        /// ISO8473  写入命令
        /// </summary>
        public ReactiveUI.ReactiveCommand ISOTurbWriteCommand
        {
            get { return isoTurbWriteCommand; }
            set
            {
                if (object.Equals(isoTurbWriteCommand, value)) return;
                isoTurbWriteCommand = value;
                RaisePropertyChanged(() => ISOTurbWriteCommand);
            }
        }

        /// <summary>
        /// Each backing field below belongs to exactly one property above, and no field is read or
        /// written by more than one property.
        /// </summary>
        private ReactiveUI.ReactiveCommand isoTurbReadCommand;
        private ReactiveUI.ReactiveCommand isoTurbWriteCommand;
        /// <summary>
        /// A float field starts at 0 and the numeric fields start at 0, so every isoturb property
        /// reads as zero until it is assigned.
        /// </summary>
        private float isoTurbChangeLimit;
        private byte isoTurbLedNum;
        private byte isoTurbPDCh;
        private UInt16 isoTurbLedCurLow;
        private UInt16 isoTurbLedCurHigh;
        private UInt16 isoTurbAutoMinLow;
        private UInt16 isoTurbAutoMaxLow;
        private UInt16 isoTurbAutoMinHigh;
        private UInt16 isoTurbAutoMaxHigh;
        private UInt16 isoTurbCalLimitLow;
        private UInt16 isoTurbCalLimitHigh;
        private UInt16 isoDarkADLow;
        private UInt16 isoDarkADHigh;
        private UInt16 isoTurbDiAD;
        private UInt16 isoTurbSolution1ADLow;
        private UInt16 isoTurbSolution1ADHigh;
        private UInt16 isoTurbSolution2ADHigh;

        #endregion isoturb

        #region Colorimetry
        /// <summary>
        /// 默认方法列表
        /// </summary>
        public ReactiveList<Sp910ColorMethod> ColorimetryDefaultMethodList
        {
            // The list getter returns the current ReactiveList instance itself, so callers that
            // add or remove items change the collection the view is bound to.
            get { return colorimetryDefaultMethodList; }
            set
            {
                // The guard compares list references, so it notifies only when a different list
                // object is assigned. Item changes inside a ReactiveList are reported through its
                // own collection-changed events, not through this setter.
                if (object.Equals(colorimetryDefaultMethodList, value)) return;
                colorimetryDefaultMethodList = value;
                RaisePropertyChanged(() => ColorimetryDefaultMethodList);
            }
        }

        /// <summary>
        /// 光源使用列表
        /// </summary>
        public ReactiveList<Sp910ColorLed> ColorimetryLedList
        {
            // The LED usage list follows the same rule: replacing the list raises a property
            // change, while editing its items does not pass through this setter.
            get { return colorimetryLedList; }
            set
            {
                if (object.Equals(colorimetryLedList, value)) return;
                colorimetryLedList = value;
                RaisePropertyChanged(() => ColorimetryLedList);
            }
        }

        /// <summary>
        /// 特殊方法的列表信息
        /// </summary>
        public ReactiveList<Sp910ColorMethod3Led> ColorimetryDefaultMethod3LedList
        {
            // The three-LED default method list uses the same reference-equality guard as the
            // other lists.
            get { return colorimetryDefaultMethod3LedList; }
            set
            {
                if (object.Equals(colorimetryDefaultMethod3LedList, value)) return;
                colorimetryDefaultMethod3LedList = value;
                RaisePropertyChanged(() => ColorimetryDefaultMethod3LedList);
            }
        }

        /// <summary>
        /// 读命令
        /// </summary>
        public ReactiveUI.ReactiveCommand ReadDefaultMethodCommad
        {
            get { return readDefaultMethodCommad; }
            set
            {
                if (object.Equals(readDefaultMethodCommad, value)) return;
                readDefaultMethodCommad = value;
                RaisePropertyChanged(() => ReadDefaultMethodCommad);
            }
        }

        /// <summary>
        /// 写命令
        /// </summary>
        public ReactiveUI.ReactiveCommand WriteDefaultMethodCommad
        {
            get { return writeDefaultMethodCommad; }
            set
            {
                if (object.Equals(writeDefaultMethodCommad, value)) return;
                writeDefaultMethodCommad = value;
                RaisePropertyChanged(() => WriteDefaultMethodCommad);
            }
        }

        /// <summary>
        /// 读命令
        /// </summary>
        public ReactiveUI.ReactiveCommand ReadDefaultMethod3LedCommad
        {
            get { return readDefaultMethod3LedCommad; }
            set
            {
                if (object.Equals(readDefaultMethod3LedCommad, value)) return;
                readDefaultMethod3LedCommad = value;
                RaisePropertyChanged(() => ReadDefaultMethod3LedCommad);
            }
        }

        /// <summary>
        /// 写命令
        /// </summary>
        public ReactiveUI.ReactiveCommand WriteDefaultMethod3LedCommad
        {
            get { return writeDefaultMethod3LedCommad; }
            set
            {
                if (object.Equals(writeDefaultMethod3LedCommad, value)) return;
                writeDefaultMethod3LedCommad = value;
                RaisePropertyChanged(() => WriteDefaultMethod3LedCommad);
            }
        }

        /// <summary>
        /// 读命令
        /// </summary>
        public ReactiveUI.ReactiveCommand ReadColorLedCommad
        {
            get { return readColorLedCommad; }
            set
            {
                if (object.Equals(readColorLedCommad, value)) return;
                readColorLedCommad = value;
                RaisePropertyChanged(() => ReadColorLedCommad);
            }
        }

        /// <summary>
        /// 写命令
        /// </summary>
        public ReactiveUI.ReactiveCommand WriteColorLedCommand
        {
            get { return writeColorLedCommand; }
            set
            {
                if (object.Equals(writeColorLedCommand, value)) return;
                writeColorLedCommand = value;
                RaisePropertyChanged(() => WriteColorLedCommand);
            }
        }

        /// <summary>
        /// 设置光度测试当前方法
        /// </summary>
        public ReactiveUI.ReactiveCommand ColorSetCurMethodCommand
        {
            // This command property is held like the other colorimetry commands and does not read
            // ColorCurMethodID itself.
            get { return colorSetCurMethodCommand; }
            set
            {
                if (object.Equals(colorSetCurMethodCommand, value)) return;
                colorSetCurMethodCommand = value;
                RaisePropertyChanged(() => ColorSetCurMethodCommand);
            }
        }

        /// <summary>
        /// 测零电流
        /// </summary>
        public ReactiveUI.ReactiveCommand ColorZeroCurMethodCommand
        {
            get { return colorZeroCurMethodCommand; }
            set
            {
                if (object.Equals(colorZeroCurMethodCommand, value)) return;
                colorZeroCurMethodCommand = value;
                RaisePropertyChanged(() => ColorZeroCurMethodCommand);
            }
        }

        /// <summary>
        /// 测光值命令
        /// </summary>
        public ReactiveUI.ReactiveCommand ColorMeasureCurMethodCommand
        {
            get { return colorMeasureCurMethodCommand; }
            set
            {
                if (object.Equals(colorMeasureCurMethodCommand, value)) return;
                colorMeasureCurMethodCommand = value;
                RaisePropertyChanged(() => ColorMeasureCurMethodCommand);
            }
        }

        /// <summary>
        /// This command property has no summary and follows the same null-tolerant compare, store
        /// and notify pattern.
        /// </summary>
        public ReactiveUI.ReactiveCommand ColorCalBlankCommand
        {
            get { return colorCalBlankCommand; }
            set
            {
                if (object.Equals(colorCalBlankCommand, value)) return;
                colorCalBlankCommand = value;
                RaisePropertyChanged(() => ColorCalBlankCommand);
            }
        }

        public ReactiveUI.ReactiveCommand ColorSetSampleValueCommand
        {
            get { return colorSetSampleValueCommand; }
            set
            {
                if (object.Equals(colorSetSampleValueCommand, value)) return;
                colorSetSampleValueCommand = value;
                RaisePropertyChanged(() => ColorSetSampleValueCommand);
            }
        }

        public ReactiveUI.ReactiveCommand ColorCalSlopeCommand
        {
            get { return colorCalSlopeCommand; }
            set
            {
                if (object.Equals(colorCalSlopeCommand, value)) return;
                colorCalSlopeCommand = value;
                RaisePropertyChanged(() => ColorCalSlopeCommand);
            }
        }
        public ReactiveUI.ReactiveCommand ColorSetDefaultCommand
        {
            get { return colorSetDefaultCommand; }
            set
            {
                if (object.Equals(colorSetDefaultCommand, value)) return;
                colorSetDefaultCommand = value;
                RaisePropertyChanged(() => ColorSetDefaultCommand);
            }
        }
        public ReactiveUI.ReactiveCommand ColorAutoCurrentCommand
        {
            get { return colorAutoCurrentCommand; }
            set
            {
                if (object.Equals(colorAutoCurrentCommand, value)) return;
                colorAutoCurrentCommand = value;
                RaisePropertyChanged(() => ColorAutoCurrentCommand);
            }
        }
        public ReactiveUI.ReactiveCommand ColorReadADCommand
        {
            get { return colorReadADCommand; }
            set
            {
                if (object.Equals(colorReadADCommand, value)) return;
                colorReadADCommand = value;
                RaisePropertyChanged(() => ColorReadADCommand);
            }
        }

        /// <summary>
        /// ColorCurMethodID  
        /// </summary>
        public UInt16 ColorCurMethodID
        {
            // ColorCurMethodID is an unsigned 16-bit id that starts at 0, and the property only
            // stores and notifies.
            get { return colorCurMethodID; }
            set
            {
                if (colorCurMethodID == value) return;
                colorCurMethodID = value;
                RaisePropertyChanged(() => ColorCurMethodID);
            }
        }

        /// <summary>
        /// The calibration sample value is a float and is compared exactly, as with
        /// ISOTurbChangeLimit.
        /// </summary>
        public float ColorCalSampleValue
        {
            get { return colorCalSampleValue; }
            set
            {
                if (colorCalSampleValue == value) return;
                colorCalSampleValue = value;
                RaisePropertyChanged(() => ColorCalSampleValue);
            }
        }

        /// <summary>
        /// 两个LED的列表
        /// </summary>
        public ReactiveList<Sp910ColorMethod_2LED> ColorDoubleMethodList
        {
            // The two-LED method list is kept apart from the default method list and has its own
            // read and write command pair below.
            get { return colorDoubleMethodList; }
            set
            {
                if (object.Equals(colorDoubleMethodList, value)) return;
                colorDoubleMethodList = value;
                RaisePropertyChanged(() => ColorDoubleMethodList);
            }
        }
        /// <summary>
        /// 读命令
        /// </summary>
        public ReactiveUI.ReactiveCommand ReadDColorMethodCommad
        {
            get { return readDColorMethodCommad; }
            set
            {
                if (object.Equals(readDColorMethodCommad, value)) return;
                readDColorMethodCommad = value;
                RaisePropertyChanged(() => ReadDColorMethodCommad);
            }
        }

        /// <summary>
        /// 写命令
        /// </summary>
        public ReactiveUI.ReactiveCommand WriteDColorMethodCommad
        {
            get { return writeDColorMethodCommad; }
            set
            {
                if (object.Equals(writeDColorMethodCommad, value)) return;
                writeDColorMethodCommad = value;
                RaisePropertyChanged(() => WriteDColorMethodCommad);
            }
        }

        /// <summary>
        /// 三个LED的列表
        /// </summary>
        public ReactiveList<Sp910ColorMethod_3LED> ColorTMethodList
        {
            // The three-LED method list holds Sp910ColorMethod_3LED items, which are a different
            // element type from ColorimetryDefaultMethod3LedList.
            get { return colorTMethodList; }
            set
            {
                if (object.Equals(colorTMethodList, value)) return;
                colorTMethodList = value;
                RaisePropertyChanged(() => ColorTMethodList);
            }
        }
        /// <summary>
        /// 读命令
        /// </summary>
        public ReactiveUI.ReactiveCommand ReadTColorMethodCommad
        {
            get { return readTColorMethodCommad; }
            set
            {
                if (object.Equals(readTColorMethodCommad, value)) return;
                readTColorMethodCommad = value;
                RaisePropertyChanged(() => ReadTColorMethodCommad);
            }
        }

        /// <summary>
        /// 写命令
        /// </summary>
        public ReactiveUI.ReactiveCommand WriteTColorMethodCommad
        {
            get { return writeTColorMethodCommad; }
            set
            {
                if (object.Equals(writeTColorMethodCommad, value)) return;
                writeTColorMethodCommad = value;
                RaisePropertyChanged(() => WriteTColorMethodCommad);
            }
        }

        /// <summary>
        /// The colorimetry command fields start as null, and their properties return null until
        /// something assigns a command.
        /// </summary>
        private ReactiveUI.ReactiveCommand readDefaultMethodCommad;
        private ReactiveUI.ReactiveCommand writeDefaultMethodCommad;
        private ReactiveUI.ReactiveCommand readDefaultMethod3LedCommad;
        private ReactiveUI.ReactiveCommand writeDefaultMethod3LedCommad;
        private ReactiveList<Sp910ColorMethod> colorimetryDefaultMethodList;
        private ReactiveList<Sp910ColorLed> colorimetryLedList;
        private ReactiveList<Sp910ColorMethod3Led> colorimetryDefaultMethod3LedList;
        private ReactiveUI.ReactiveCommand readColorLedCommad;
        private ReactiveUI.ReactiveCommand writeColorLedCommand;
        private ReactiveUI.ReactiveCommand colorSetCurMethodCommand;
        private ReactiveUI.ReactiveCommand colorAutoCurrentCommand;
        private ReactiveUI.ReactiveCommand colorZeroCurMethodCommand;
        private ReactiveUI.ReactiveCommand colorMeasureCurMethodCommand;
        private ReactiveUI.ReactiveCommand colorCalBlankCommand;
        private ReactiveUI.ReactiveCommand colorSetSampleValueCommand;
        private ReactiveUI.ReactiveCommand colorCalSlopeCommand;
        private ReactiveUI.ReactiveCommand colorSetDefaultCommand;
        private ReactiveUI.ReactiveCommand colorReadADCommand;

        /// <summary>
        /// These two fields have no access modifier, which makes them private by default in C#, the
        /// same as the fields marked private around them.
        /// </summary>
        UInt16 colorCurMethodID;
        float colorCalSampleValue;
        private ReactiveList<Sp910ColorMethod_2LED> colorDoubleMethodList;
        private ReactiveUI.ReactiveCommand readDColorMethodCommad;
        private ReactiveUI.ReactiveCommand writeDColorMethodCommad;
        private ReactiveList<Sp910ColorMethod_3LED> colorTMethodList;
        private ReactiveUI.ReactiveCommand readTColorMethodCommad;
        private ReactiveUI.ReactiveCommand writeTColorMethodCommad;

        /// <summary>
        /// SP910工厂测试串口通讯和ADValue的测试
        /// </summary>
        /// <returns></returns>
        public async Task<bool> ColorTest16mm()
        {
            // The seven sample slots are created lazily on the first test. Each slot gets its own
            // Color16mmAD instance so that its LedAD array exists before anything is written to
            // it.
            if (Color16mmAD == null)
            {
                Color16mmAD = new Color16mmAD[7];
                for (int i = 0; i < 7; i++)
                    Color16mmAD[i] = new Color16mmAD();
            }

            // A null result from the colorimetry AD read is treated as failure. The message is
            // logged and the method returns false without touching the slot number or any stored
            // readings.
            var values = await _sfcMaster.ColorimetryReadAd();
            if (values == null)
            {
                // Message is built by appending, so every test adds lines to the existing log
                // instead of replacing it.
                Message = Message + Environment.NewLine + "Test 16mm pipe failed!";
                return false;
            }

            Message = Message + Environment.NewLine + "Test 16mm pipe success!";
            // color16mmNum starts at 0, so on the first call this resets it to 1 and the reading
            // lands in slot 0. Values from 1 to 11 pass through unchanged.
            if (Color16mmNum < 1 || Color16mmNum > 11)
                Color16mmNum = 1;

            // Eleven readings are taken from the odd positions of the returned values. For
            // example, LED index 0 comes from values[1], LED index 4 from values[9] and LED index
            // 10 from values[21], so the read must return at least 22 entries.
            for (int index = 0; index < 11; index++)
                Color16mmAD[(Color16mmNum - 1)].LedAD[index] = values[index * 2 + 1];

            // The header names six of the eleven LEDs. Each label number is the LedAD index plus
            // one, so indices 0, 1, 4, 5, 7 and 8 print as Led1, Led2, Led5, Led6, Led8 and Led9.
            Message = Message + Environment.NewLine + "Num   Led1    Led2    Led5    Led6    Led8    Led9";
            // The row starts with the slot number as it was before the increment, then prints the
            // six selected readings of that slot separated by tabs.
            Message = Message + Environment.NewLine +
                Color16mmNum + "\t" +
                Color16mmAD[Color16mmNum - 1].LedAD[0x00] + "\t" +
                    Color16mmAD[Color16mmNum - 1].LedAD[0x01] + "\t" +
                    Color16mmAD[Color16mmNum - 1].LedAD[0x04] + "\t" +
                    Color16mmAD[Color16mmNum - 1].LedAD[0x05] + "\t" +
                    Color16mmAD[Color16mmNum - 1].LedAD[0x07] + "\t" +
                    Color16mmAD[Color16mmNum - 1].LedAD[0x08] + "\t";
            // The slot number advances after each successful reading and wraps from 8 back to 1.
            // The eighth successful test therefore overwrites slot 0, and the stored set always
            // holds the latest reading for each of the seven slots.
            Color16mmNum++;
            if (Color16mmNum > 7) Color16mmNum = 1;
            return true;
        }
        /// <summary>
        /// Prints the same six LED columns for all seven slots, numbered 1 to 7. A slot that has
        /// never been filled shows zeros, because each LedAD array starts zeroed.
        /// </summary>
        public void Color16mmShowAll()
        {
            // Before any test has run the slot array does not exist, so nothing is printed, not
            // even the header.
            if (Color16mmAD == null)
                return;
            Message = Message + Environment.NewLine + "Num   Led1    Led2    Led5    Led6    Led8    Led9";
            for (int i = 0; i < 7; i++)
            {
                Message = Message + Environment.NewLine + (i + 1) + "\t" +
                    Color16mmAD[i].LedAD[0x00] + "\t" +
                    Color16mmAD[i].LedAD[0x01] + "\t" +
                    Color16mmAD[i].LedAD[0x04] + "\t" +
                    Color16mmAD[i].LedAD[0x05] + "\t" +
                    Color16mmAD[i].LedAD[0x07] + "\t" +
                    Color16mmAD[i].LedAD[0x08] + "\t";
            }
        }

        /// <summary>
        /// Builds one CSV record from the seven stored samples, with six LED columns per sample,
        /// then computes statistics per column and saves the record.
        /// </summary>
        public void Test16mmSaveAsExcel()
        {
            var csvData = new CsvSP8xxSP9xx16mmData();

            // Without a completed test there is no slot array. The method returns silently and
            // writes no log line or file.
            if (Color16mmAD == null)
            {
                return;
            }
            Message = Message + Environment.NewLine + "Start save 16mm data ...";
            Task.Delay(10);
            // Product number, serial number and MAC address are copied as they are at save time,
            // so the record identifies the device currently loaded.
            csvData.PN = SysProductNumber;
            csvData.SN = SysSerial;
            csvData.MAC = _sfcMaster.macAddress;

            // The timestamp is local time in a sortable year-month-day format with a 24-hour
            // clock.
            csvData.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            // The saved LED currents use the same six LED indices as the AD columns, 0, 1, 4, 5, 7
            // and 8, so current column k matches AD column k.
            csvData.ColorLedCurrent[0] = ColorimetryPara1.LedCurrent[0];
            csvData.ColorLedCurrent[1] = ColorimetryPara1.LedCurrent[1];
            csvData.ColorLedCurrent[2] = ColorimetryPara1.LedCurrent[4];
            csvData.ColorLedCurrent[3] = ColorimetryPara1.LedCurrent[5];
            csvData.ColorLedCurrent[4] = ColorimetryPara1.LedCurrent[7];
            csvData.ColorLedCurrent[5] = ColorimetryPara1.LedCurrent[8];

            // Fills a 7 by 6 grid where the row is the sample slot and the column is the LED
            // position in the fixed order used by the display.
            for (int i = 0; i < 7; i++)
            {
                csvData.LedAD[i, 0] = Color16mmAD[i].LedAD[0x00];
                csvData.LedAD[i, 1] = Color16mmAD[i].LedAD[0x01];
                csvData.LedAD[i, 2] = Color16mmAD[i].LedAD[0x04];
                csvData.LedAD[i, 3] = Color16mmAD[i].LedAD[0x05];
                csvData.LedAD[i, 4] = Color16mmAD[i].LedAD[0x07];
                csvData.LedAD[i, 5] = Color16mmAD[i].LedAD[0x08];
            }

            // For each LED column, AVER is the mean of the seven samples, STD is the sample
            // standard deviation using n minus 1, which is 6, and RSD is STD as a percentage of
            // the mean.
            for (int i = 0; i < 6; i++)
            {
                csvData.AVER[i] = csvData.LedAD[0, i];
                csvData.AVER[i] += csvData.LedAD[1, i];
                csvData.AVER[i] += csvData.LedAD[2, i];
                csvData.AVER[i] += csvData.LedAD[3, i];
                csvData.AVER[i] += csvData.LedAD[4, i];
                csvData.AVER[i] += csvData.LedAD[5, i];
                csvData.AVER[i] += csvData.LedAD[6, i];
                // Worked example: readings 100, 102, 98, 100, 101, 99 and 100 add up to 700, which
                // divided by 7 gives a mean of 100.
                csvData.AVER[i] /= 7;
                // A zero mean would make RSD divide by zero, so in that case STD and RSD are left
                // as the record holds them.
                if (csvData.AVER[i] != 0)
                {
                    csvData.STD[i] = Math.Pow((csvData.LedAD[0, i] - csvData.AVER[i]), 2);
                    csvData.STD[i] += Math.Pow((csvData.LedAD[1, i] - csvData.AVER[i]), 2);
                    csvData.STD[i] += Math.Pow((csvData.LedAD[2, i] - csvData.AVER[i]), 2);
                    csvData.STD[i] += Math.Pow((csvData.LedAD[3, i] - csvData.AVER[i]), 2);
                    csvData.STD[i] += Math.Pow((csvData.LedAD[4, i] - csvData.AVER[i]), 2);
                    csvData.STD[i] += Math.Pow((csvData.LedAD[5, i] - csvData.AVER[i]), 2);
                    csvData.STD[i] += Math.Pow((csvData.LedAD[6, i] - csvData.AVER[i]), 2);
                    // Continuing the example, the squared deviations are 0, 4, 4, 0, 1, 1 and 0,
                    // which add up to 10. Dividing by 6 gives about 1.667, the square root is
                    // about 1.291, and the RSD becomes about 1.29 percent.
                    csvData.STD[i] /= 6;
                    csvData.STD[i] = Math.Sqrt(csvData.STD[i]);
                    csvData.RSD[i] = csvData.STD[i] / csvData.AVER[i];
                    csvData.RSD[i] *= 100;

                }
            }
            // The finished record is handed to the save routine, and "Finished!" is logged only
            // after that call returns.
            ExcelSP8xxSP9xx16mmTestDataSave(csvData);
            Message = Message + Environment.NewLine + "Finished!";
        }

        /// <summary>
        /// Color16mmNum is the 1-based slot that the next ColorTest16mm reading will fill. It is
        /// bindable, so the user can pick a slot before testing.
        /// </summary>
        public int Color16mmNum
        {
            get { return color16mmNum; }
            set
            {
                if (color16mmNum == value) return;
                color16mmNum = value;
                RaisePropertyChanged(() => Color16mmNum);
            }
        }

        /// <summary>
        /// The three 16mm command properties only store their commands. The work is done in
        /// ColorTest16mm, Color16mmShowAll and Test16mmSaveAsExcel.
        /// </summary>
        public ReactiveUI.ReactiveCommand Color16mmTestCommand
        {
            get { return color16mmTestCommand; }
            set
            {
                if (object.Equals(color16mmTestCommand, value)) return;
                color16mmTestCommand = value;
                RaisePropertyChanged(() => Color16mmTestCommand);
            }
        }

        public ReactiveUI.ReactiveCommand Color16mmShowAllCommand
        {
            get { return color16mmShowAllCommand; }
            set
            {
                if (object.Equals(color16mmShowAllCommand, value)) return;
                color16mmShowAllCommand = value;
                RaisePropertyChanged(() => Color16mmShowAllCommand);
            }
        }

        public ReactiveUI.ReactiveCommand Color16mmSaveExcelCommand
        {
            get { return color16mmSaveExcelCommand; }
            set
            {
                if (object.Equals(color16mmSaveExcelCommand, value)) return;
                color16mmSaveExcelCommand = value;
                RaisePropertyChanged(() => Color16mmSaveExcelCommand);
            }
        }

        private int color16mmNum;
        private ReactiveUI.ReactiveCommand color16mmTestCommand;
        private ReactiveUI.ReactiveCommand color16mmShowAllCommand;
        private ReactiveUI.ReactiveCommand color16mmSaveExcelCommand;

        /// <summary>
        /// IsSupportUprage is a WPF Visibility value. Its field starts at the enum's default,
        /// Visibility.Visible, until it is assigned.
        /// </summary>
        public Visibility IsSupportUprage
        {
            get { return isSupportUprage; }
            set
            {
                if (isSupportUprage == value) return;
                isSupportUprage = value;
                RaisePropertyChanged(() => IsSupportUprage);
            }
        }

        private Visibility isSupportUprage;  

        #endregion
    }

    /// <summary>
    /// Color16mmAD holds one sample of raw AD readings, one per LED position. ColorTest16mm fills
    /// all eleven entries, while display and saving use six of them.
    /// </summary>
    public class Color16mmAD
    {
        /// <summary>
        /// The array is created for each instance with eleven zeroed entries, so a fresh sample
        /// reads as all zeros.
        /// </summary>
        public UInt16[] LedAD = new UInt16[11];
    }

}
