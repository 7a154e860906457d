/*
 * Backs a factory tab for a level sensor reached through a LevelModbusBleMaster. Each
 * ReactiveCommand built in the constructor wraps one async method that reads or writes a group of
 * device settings through that master, and the results are mirrored into change-notifying
 * properties bound by the view. Each outcome is reported by appending a success or failure line to
 * Message. Volume-list editing keeps two parallel copies: the bound VolumeList rows and the
 * VolumeListTable array sent to the device. Measurement capture starts storage on the device, then
 * pulls each stored group into MeasureData in 50-register chunks and saves it as CSV.
 */
using Acr.UserDialogs;
using MvvmDialogs;
using Newtonsoft.Json;
using ReactiveUI;
using ReactiveUI.Legacy;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using torsaTix.Model;
using torsaTix.Modbus;
using SimpleWifi;
using Splat;

namespace torsaTix.PC.ViewModels
{
    /// <summary>
    /// The base class receives the tab title "Factory". This class calls several members it does
    /// not define, such as ModbusRtuMaster, RaisePropertyChanged, CsvLevelSensorParaSave,
    /// CsvLS202MeasureDataSave and CsvLS202MeasureData4096Save. Those members come from the base
    /// type and are not declared in this class.
    /// </summary>
    public class LevelSensorFactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        /// <summary>
        /// Latch for OnLoaded so the initial read sequence runs once per view-model instance.
        /// Nothing clears it, so later visits to the tab keep the values from the first load until
        /// a command refreshes them.
        /// </summary>
        private bool _loaded;

        /// <summary>
        /// Reserved words from the last system-parameter read. GetSystemParameters copies para.Rsv
        /// into it element by element, so the device array may have at most 7 entries; a longer one
        /// would throw IndexOutOfRangeException at the copy.
        /// </summary>
        public ushort[] SysRsv = new ushort[7];

        /// <summary>
        /// The base ModbusRtuMaster viewed as a LevelModbusBleMaster, or null when the base master
        /// is another type. Methods that test it for null do nothing in that case. The calibration,
        /// main-board, volume-list and data methods call it without a test, so they need it set.
        /// </summary>
        private LevelModbusBleMaster _sfcMaster;

        /// <summary>
        /// Raw status words from the last successful GetSystemParameters. They are public fields,
        /// not properties, so bindings get no change notification when they are updated.
        /// </summary>
        public ushort SysRunStatus;
        public ushort SysCommStatus;
        public ushort SysCalibStatus;
        public ushort SysConfigStatus;
        /// <summary>
        /// Copied verbatim from para.IsBrarelia by GetSystemParameters. Like the status words
        /// above, it raises no change notification.
        /// </summary>
        public ushort SysIsBrarelia;

        /// <summary>
        /// Backing fields for the command properties further down. The constructor assigns each one
        /// it builds through the matching property setter, which also raises a change notification.
        /// </summary>
        ReactiveCommand sysSetSerialCommand;
        ReactiveCommand sysSetDeviceNameCommand;
        ReactiveCommand sysReadCommand;
        ReactiveCommand sysSetScreenOffTimeCommand;
        ReactiveCommand sysSetPowerOffTimeCommand;
        ReactiveCommand sysSetmACommand;
        ReactiveCommand sysCancelmACommand;
        ReactiveCommand sysRestoreFactoryCommand;
        ReactiveCommand sysSetFactoryParaCommand;
        ReactiveCommand saveParaAsCsvCommand;
        ReactiveCommand setModbusAddrCommand;
        ReactiveCommand modbusCommReadCommand;
        ReactiveCommand readCommand;
        ReactiveCommand writeCommand;
        ReactiveCommand setTimeCommand;
        ReactiveCommand setBtleWorkModeCommand;
        ReactiveCommand writeCalFirstPonitCommand;
        ReactiveCommand writeCalSecondPonitCommand;
        ReactiveCommand writeCalThirdPonitCommand;
        ReactiveCommand readCalRealPonitCommand;
        ReactiveCommand setIsTurnOffSensorCommand;
        ReactiveCommand readMainBoardFirmVersionCommand;
        ReactiveCommand readMainBoardHardVersionCommand;
        ReactiveCommand writeMainBoardHardVersionCommand;
        ReactiveCommand readMainBoardReadStatusCommand;
        ReactiveCommand readMainBoardVGACommand;
        ReactiveCommand writeMainBoardVGACommand;
        ReactiveCommand readMainBoardSlope1Command;
        ReactiveCommand writeMainBoardSlope1Command;
        ReactiveCommand readMainBoardIntercept1Command;
        ReactiveCommand writeMainBoardIntercept1Command;
        ReactiveCommand readMainBoardSlope2Command;
        ReactiveCommand writeMainBoardSlope2Command;
        ReactiveCommand readMainBoardIntercept2Command;
        ReactiveCommand writeMainBoardIntercept2Command;
        ReactiveCommand readMainBoardFilterRatioCommand;
        ReactiveCommand writeMainBoardFilterRatioCommand;
        ReactiveCommand mainBoardLoadFactoryParaCommand;
        ReactiveCommand mainBoardSetAsFactoryParaCommand;
        ReactiveCommand mainBoardScanAfterShockCommand;
        ReactiveCommand readMainBoardPeakDeltaCommand;
        ReactiveCommand writeMainBoardPeakDeltaCommand;
        ReactiveCommand readMainBoardAfterShockLeftCommand;
        ReactiveCommand writeMainBoardAfterShockLeftCommand;
        ReactiveCommand readMainBoardAfterShockRightCommand;
        ReactiveCommand writeMainBoardAfterShockRightCommand;
        ReactiveCommand readMainBoardEndIndexPowerThCommand;
        ReactiveCommand writeMainBoardEndIndexPowerThCommand;
        ReactiveCommand readMainBoardEndIndexThCommand;
        ReactiveCommand writeMainBoardEndIndexThCommand;
        ReactiveCommand readMainBoardPowerAdjustStepRatioCommand;
        ReactiveCommand writeMainBoardPowerAdjustStepRatioCommand;
        ReactiveCommand readMainBoardTurstDistanceCmCommand;
        ReactiveCommand writeMainBoardTurstDistanceCmCommand;
        ReactiveCommand readMainBoardFixVolSettingCommand;
        ReactiveCommand writeMainBoardFixVolSettingCommand;
        ReactiveCommand writeMainBoardAutoEnergyAdjustCommand;
        ReactiveCommand writeMainBoardNumPulsesCommand;
        ReactiveCommand readVolumeInfoCommand;
        ReactiveCommand enableVolumeListCommand;
        ReactiveCommand readVolumeListCommand;
        ReactiveCommand writeVolumeListCommand;
        ReactiveCommand volumeListAddOneCommand;
        ReactiveCommand volumeListDeleteOneCommand;
        ReactiveCommand readMeasureInfoCommand;
        ReactiveCommand dataStartCommand;
        ReactiveCommand data4096StartCommand;
        ReactiveCommand dataReadOneCommand;
        ReactiveCommand data4096ReadOneCommand;
        ReactiveCommand dataReadAllCommand;
        ReactiveCommand dataShowCurveCommad;
        ReactiveCommand dataSaveCsvCommad;

        /// <summary>
        /// Builds the commands once the base constructor has run, and relies on ModbusRtuMaster
        /// being available at that point for the cast below. CreateFromTask wraps each async method
        /// so ReactiveUI runs it when the bound control fires the command. Create wraps the
        /// synchronous volume-list editors and the CSV save.
        /// </summary>
        public LevelSensorFactoryViewModel(ModbusRtuDevice modbusDevice, ProductId id)
          : base("Factory", modbusDevice, id)
        {
            // The as cast yields null instead of throwing when the master is not a
            // LevelModbusBleMaster. See _sfcMaster for what then happens in each method.
            this._sfcMaster = ModbusRtuMaster as LevelModbusBleMaster;

            // The bool type argument here, and on the other CreateFromTask calls, is the result
            // type of a Task<bool> method, not an input. Executing the command runs
            // GetSystemParameters and emits its success flag.
            SysReadCommand = ReactiveCommand.CreateFromTask<bool>(GetSystemParameters);

            SysSetSerialCommand = ReactiveCommand.CreateFromTask(SetSystemSerial);

            SysSetDeviceNameCommand = ReactiveCommand.CreateFromTask(SetSystemDeviceName);

            SysSetScreenOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysScreenOffTime);

            SysSetPowerOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysPowerOffTime);

            SysSetmACommand = ReactiveCommand.CreateFromTask(SetmA);

            SysCancelmACommand = ReactiveCommand.CreateFromTask(CancelmA);

            SetTimeCommand = ReactiveCommand.CreateFromTask(SetSysTime);

            SysRestoreFactoryCommand = ReactiveCommand.CreateFromTask(SysRestorFactoryPara);

            SysSetFactoryParaCommand = ReactiveCommand.CreateFromTask(SysSetFactoryPara);

            // Produces the bool that SaveParaAsCsv returns, which is the result of the CSV helper
            // or false when a device read failed first.
            SaveParaAsCsvCommand = ReactiveCommand.CreateFromTask<bool>(SaveParaAsCsv);

            ModbusCommReadCommand = ReactiveCommand.CreateFromTask(GetCommParameters);

            SetModbusAddrCommand = ReactiveCommand.CreateFromTask(SetModbusAddr);

            // LS202 Measure parameters

            ReadCommand = ReactiveCommand.CreateFromTask(GetSensorParameters);

            WriteCommand = ReactiveCommand.CreateFromTask(SetSensorParameters);

            // SetBtleWorkMode may rewrite BtleWorkMode before sending. The command result is the
            // master's success flag.
            SetBtleWorkModeCommand = ReactiveCommand.CreateFromTask<bool>(SetBtleWorkMode);

            // Main board calibrate start

            WriteCalFirstPonitCommand = ReactiveCommand.CreateFromTask(SetFristCalPoint);

            WriteCalSecondPonitCommand = ReactiveCommand.CreateFromTask(SetSecondCalPoint);

            WriteCalThirdPonitCommand = ReactiveCommand.CreateFromTask(SetThirdCalPoint);

            ReadCalRealPonitCommand = ReactiveCommand.CreateFromTask(GetCalRealPoint);

            SetIsTurnOffSensorCommand = ReactiveCommand.CreateFromTask(SetIsTurnOffWhenFailed);

            ReadMainBoardFirmVersionCommand = ReactiveCommand.CreateFromTask(GetMainBoardFirmVersion);

            ReadMainBoardHardVersionCommand = ReactiveCommand.CreateFromTask(GetMainBoardHardVersion);

            WriteMainBoardHardVersionCommand = ReactiveCommand.CreateFromTask(SetMainBoardHardVersion);

            ReadMainBoardReadStatusCommand = ReactiveCommand.CreateFromTask(GetMainBoardStatus);

            ReadMainBoardVGACommand = ReactiveCommand.CreateFromTask(GetMainBoardVGA);

            WriteMainBoardVGACommand = ReactiveCommand.CreateFromTask(SetMainBoardVGA);

            ReadMainBoardSlope1Command = ReactiveCommand.CreateFromTask(GetMainBoardSlope1);

            WriteMainBoardSlope1Command = ReactiveCommand.CreateFromTask(SetMainBoardSlope1);

            ReadMainBoardIntercept1Command = ReactiveCommand.CreateFromTask(GetMainBoardIntercept1);

            WriteMainBoardIntercept1Command = ReactiveCommand.CreateFromTask(SetMainBoardIntercept1);

            ReadMainBoardSlope2Command = ReactiveCommand.CreateFromTask(GetMainBoardSlope2);

            WriteMainBoardSlope2Command = ReactiveCommand.CreateFromTask(SetMainBoardSlope2);

            ReadMainBoardIntercept2Command = ReactiveCommand.CreateFromTask(GetMainBoardIntercept2);

            WriteMainBoardIntercept2Command = ReactiveCommand.CreateFromTask(SetMainBoardIntercept2);

            ReadMainBoardFilterRatioCommand = ReactiveCommand.CreateFromTask(GetMainBoardFilterRatio);

            WriteMainBoardFilterRatioCommand = ReactiveCommand.CreateFromTask(SetMainBoardFilterRatio);

            MainBoardLoadFactoryParaCommand = ReactiveCommand.CreateFromTask(LoadMainBoardFactoryPara);

            MainBoardSetAsFactoryParaCommand = ReactiveCommand.CreateFromTask(SetAsMainBoardFactoryPara);

            // Main board calibrate end

            // Main board Probe settings start

            MainBoardScanAfterShockCommand = ReactiveCommand.CreateFromTask<bool>(MainBoardScanProbeAfterShock);

            // Main board Probe setting end

            ReadVolumeInfoCommand = ReactiveCommand.CreateFromTask<bool>(GetVolumeListinfo);

            ReadVolumeListCommand = ReactiveCommand.CreateFromTask<bool>(GetVolumeList);

            WriteVolumeListCommand = ReactiveCommand.CreateFromTask<bool>(SetVolumeList);

            EnableVolumeListCommand = ReactiveCommand.CreateFromTask(SetVolumeListEnableFlag);

            // Create<int> makes the command parameter the zero-based row index handed to
            // VolumeListAddOne, which runs synchronously. A negative index means after the last
            // row.
            VolumeListAddOneCommand = ReactiveCommand.Create<int>(VolumeListAddOne);

            VolumeListDeleteOneCommand = ReactiveCommand.Create<int>(VolumeListDeleteOne);

            // VolumeList is created here, before any command can run, because GetVolumeList,
            // SetVolumeList and both row editors read VolumeList.Count without a null test.
            VolumeList = new ReactiveList<VolumeListItem>();

            ReadMeasureInfoCommand = ReactiveCommand.CreateFromTask<bool>(GetMeasureInfo);

            DataStartCommand = ReactiveCommand.CreateFromTask<bool>(StartMeasureData);

            DataReadOneCommand = ReactiveCommand.CreateFromTask<bool>(MeasureDataReadOne);

            DataReadAllCommand = ReactiveCommand.CreateFromTask<bool>(MeasureDataReadAll);

            // Here the bool argument is the result type of the synchronous MeasureDataSave, not an
            // input.
            DataSaveCsvCommad = ReactiveCommand.Create<bool>(MeasureDataSave);

            // The two 4096 commands parallel the standard capture path with 4096-word groups
            // instead of DataPackSize words, and they share the MeasureData buffers with it.
            Data4096StartCommand = ReactiveCommand.CreateFromTask<bool>(StartMeasureData4096);

            Data4096ReadOneCommand = ReactiveCommand.CreateFromTask<bool>(MeasureData4096ReadOne);
        }

        /// <summary>
        /// Meant to be called when the view is shown. The four steps are awaited in order, so
        /// requests go to the device one sequence at a time. A failed step only adds a failure
        /// line, and the next step still runs. Because the method is async void, an exception
        /// thrown by the master cannot be observed by the caller.
        /// </summary>
        public async void OnLoaded() // 画面表示
        {
            if (!this._loaded)
            {
                // The flag is set before the first await, so a second call made while these reads
                // are still in progress returns at once instead of starting a parallel sequence.
                this._loaded = true;
                await GetSystemParameters();
                await GetCommParameters();
                await GetSensorParameters();
                await SetSysTime();
            }
        }

        /// <summary>
        /// Sends the SysDeviceName text as it is bound. Nothing is re-read afterwards, so the
        /// screen keeps showing the typed name whatever the outcome; SysReadCommand refreshes it
        /// from the device.
        /// </summary>
        public async System.Threading.Tasks.Task SetSystemDeviceName()
        {
            if (this._sfcMaster != null)
            {
                if (await _sfcMaster.SysSetDeviceName(this.SysDeviceName))
                {
                    Message += Environment.NewLine + "Set device name success!";
                }
                else
                {
                    Message += Environment.NewLine + "Set device name failed!";
                }
            }
        }

        /// <summary>
        /// Same pattern as SetSystemDeviceName, for the serial string. SysSerial is also what
        /// SaveParaAsCsv and both measurement saves record as SN.
        /// </summary>
        public async System.Threading.Tasks.Task SetSystemSerial()
        {
            if (this._sfcMaster != null)
            {
                if (await _sfcMaster.SysSetSerial(this.SysSerial))
                {
                    Message += Environment.NewLine + "Set serial success!";
                }
                else
                {
                    Message += Environment.NewLine + "Set serial failed!";
                }
            }
        }

        /// <summary>
        /// Sends SysHardVersion with the same null guard and success or failure reporting as the
        /// other system setters.
        /// </summary>
        public async System.Threading.Tasks.Task SetSystemHardversion()
        {
            if (this._sfcMaster != null)
            {
                if (await _sfcMaster.SysSetHardversion(this.SysHardVersion))
                {
                    Message += Environment.NewLine + "Set hardversion success!";
                }
                else
                {
                    Message += Environment.NewLine + "Set hardversion failed!";
                }
            }
        }

        /// <summary>
        /// Takes no value from the view model, because LevelModbusBleMaster.SetSystemDateTime
        /// supplies the date and time itself. OnLoaded calls this last, after the three reads.
        /// </summary>
        public async System.Threading.Tasks.Task SetSysTime()
        {
            if (this._sfcMaster != null)
            {
                if (await _sfcMaster.SetSystemDateTime())
                {
                    Message += Environment.NewLine + "Set Date&Time success!";
                }
                else
                {
                    Message += Environment.NewLine + "Set Date&Time failed!";
                }
            }
        }

        /// <summary>
        /// Sends a parameterless request through the master. The message text describes it as
        /// setting the current parameters as the factory set. No view-model value is sent, and
        /// nothing is re-read.
        /// </summary>
        public async System.Threading.Tasks.Task SysSetFactoryPara()
        {
            if (this._sfcMaster != null)
            {
                if (await _sfcMaster.SysSetFactoryPara())
                {
                    Message += Environment.NewLine + "Set Parameter as factory success!";
                }
                else
                {
                    Message += Environment.NewLine + "Set Parameter as factory failed!";
                }
            }
        }

        /// <summary>
        /// Collects one CSV record from three device reads: system parameters, sensor parameters
        /// and communication parameters. The system read also refreshes the Sys* properties used
        /// below. Any failed read returns false before a file is written. The sensor and comm reads
        /// here go straight to the master and do not update the bound sensor or Modbus properties,
        /// so the record can hold newer values than the screen shows.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> SaveParaAsCsv()
        {
            // When _sfcMaster is null, GetSystemParameters returns false. That makes this the
            // guard that keeps the direct master calls below from running without a master.
            if (!await GetSystemParameters())
            {
                return false;
            }
            // Supplies the Para block of the record. It goes into the record unchanged and is not
            // copied into the view-model properties.
            LevelSensorParameters para = await _sfcMaster.GetParameters();
            if (para == null)
            {
                Message += Environment.NewLine + "Read sensor parameters failed!";
                return false;
            }

            CommParameters cpara = await _sfcMaster.ReadCommParameters();
            if (cpara == null)
            {
                Message += Environment.NewLine + "Read Comm parameters failed!";
                return false;
            }

            // The header fields come from the Sys* properties just refreshed and from the master's
            // MAC. The timestamp is the local time, zero-padded, with a 24-hour clock, in the
            // pattern year-month-day hour:minute:second.
            CsvLevelSensorPara csvpara = new CsvLevelSensorPara();
            csvpara.PN = SysProductNumber;
            csvpara.SN = SysSerial;
            csvpara.MAC = this._sfcMaster.macAddress;
            csvpara.time = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            csvpara.SysDeviceName = SysDeviceName;
            csvpara.SysHardVersion = SysHardVersion;
            csvpara.SysSoftVersion = SysSoftVersion;
            csvpara.PowerOffTime = SysPowerOffTime;
            csvpara.ScreenOffTime = SysScreenOffTime;
            csvpara.Para = para;
            csvpara.comm = cpara;

            // The bool returned by the base CSV helper decides both the message and the method
            // result.
            bool res = CsvLevelSensorParaSave(csvpara);
            if (!res)
            {
                Message += Environment.NewLine + "Parameters save failed!";
            }
            else
            {
                Message += Environment.NewLine + "Parameters save success!";
            }
            return res;
        }

        /// <summary>
        /// Nothing is re-read after the restore. Use SysReadCommand or ReadCommand to see what the
        /// device now holds.
        /// </summary>
        public async System.Threading.Tasks.Task SysRestorFactoryPara()
        {
            if (this._sfcMaster != null)
            {
                if (await _sfcMaster.SysRestoryFactoryPara())
                {
                    Message += Environment.NewLine + "Restore factory parameter success!";
                }
                else
                {
                    Message += Environment.NewLine + "Restore factory parameter failed!";
                }
            }
        }

        /// <summary>
        /// Sends the bound float DACmA through SetmAAsync; the messages call this a 4~20mA setting.
        /// CancelmA is the counterpart and sends no value.
        /// </summary>
        public async System.Threading.Tasks.Task SetmA()
        {
            if (this._sfcMaster != null)
            {
                if (await _sfcMaster.SetmAAsync(DACmA))
                {
                    Message += Environment.NewLine + "Set 4~20mA success!";
                }
                else
                {
                    Message += Environment.NewLine + "Set 4~20mA failed!";
                }
            }
        }

        /// <summary>
        /// Sends a parameterless cancel request for the 4~20mA setting made by SetmA. DACmA is left
        /// as it is.
        /// </summary>
        public async System.Threading.Tasks.Task CancelmA()
        {
            if (this._sfcMaster != null)
            {
                if (await _sfcMaster.CancelmAAsync())
                {
                    Message += Environment.NewLine + "Cancel 4~20mA success!";
                }
                else
                {
                    Message += Environment.NewLine + "Cancel 4~20mA failed!";
                }
            }
        }


        /// <summary>
        /// Reads the system block, then the power-off time, then the screen-off time, and returns
        /// true only if all three succeed. Properties are updated as soon as the block arrives, so
        /// a later failure returns false but keeps the Sys* values from this read. It returns false
        /// with no message when there is no master. SaveParaAsCsv relies on a true result meaning
        /// the Sys* values are current.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> GetSystemParameters()
        {
            if (this._sfcMaster != null)
            {
                // A null block means the read failed. None of the Sys* values are touched in that
                // case, and the else branch reports the failure.
                SysParameter para = await _sfcMaster.GetSystemParametersAsync();
                if (para != null)
                {
                    Message += Environment.NewLine + "Read system parameter success!";
                    SysRunStatus = para.RunStatus;
                    SysCommStatus = para.CommStatus;
                    SysCalibStatus = para.CalibStatus;
                    SysConfigStatus = para.ConfigStatus;
                    SysProductNumber = para.ProductNumber;
                    // The device sends fixed-length char arrays padded with NUL, and new string
                    // keeps that padding, so each text is cut at its first '\0'. For example, the
                    // array 'L','S','\0','\0' becomes "LS". An array with no NUL is kept whole.
                    // The serial, hardware and software version strings below follow the same
                    // steps.
                    SysDeviceName = new string(para.DeviceName);
                    int index = SysDeviceName.IndexOf('\0');
                    if (index != -1)
                    {
                        SysDeviceName = SysDeviceName.Substring(0, index);
                    }


                    SysSerial = new string(para.Serial);
                    index = SysSerial.IndexOf('\0');
                    if (index != -1)
                    {
                        SysSerial = SysSerial.Substring(0, index);
                    }

                    SysHardVersion = new string(para.HardVersion);
                    index = SysHardVersion.IndexOf('\0');
                    if (index != -1)
                    {
                        SysHardVersion = SysHardVersion.Substring(0, index);
                    }

                    SysSoftVersion = new string(para.SoftVersion);
                    index = SysSoftVersion.IndexOf('\0');
                    if (index != -1)
                    {
                        SysSoftVersion = SysSoftVersion.Substring(0, index);
                    }
                    SysIsBrarelia = para.IsBrarelia;

                    // The loop bound is the device array's length, so when para.Rsv is shorter
                    // than 7, the remaining SysRsv entries keep values from earlier reads.
                    for (int i = 0; i < para.Rsv.Length; i++)
                    {
                        SysRsv[i] = para.Rsv[i];
                    }


                    // Zero is treated as the failure value. A result of 0 is reported as a failed
                    // read and ends the method with false before the screen-off time is requested,
                    // and SysPowerOffTime keeps its old value.
                    ushort tmp = await _sfcMaster.GetPowerOffTimeAsync();
                    if (tmp != 0)
                    {
                        SysPowerOffTime = tmp;
                        Message += Environment.NewLine + "Read power off time success!";
                    }
                    else
                    {
                        Message += Environment.NewLine + "Read power off time failed!";
                        return false;
                    }

                    // The screen-off time follows the same rule: a zero result is a failed read
                    // and returns false, while the system block and power-off time already taken
                    // stay in place.
                    tmp = await _sfcMaster.GetScreenOffTimeAsync();
                    if (tmp != 0)
                    {
                        SysScreenOffTime = tmp;
                        Message += Environment.NewLine + "Read screen off time success!";
                    }
                    else
                    {
                        Message += Environment.NewLine + "Read screen off time failed!";
                        return false;
                    }

                    tmp = await _sfcMaster.GetScreenOffTimeAsync();

                    return true;
                }
                else
                {
                    Message += Environment.NewLine + "Read system parameter failed!";
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike the bool-returning setters, the master returns text here, and it is placed
        /// between the fixed words of the message. The method does not judge success itself.
        /// </summary>
        public async System.Threading.Tasks.Task SetSysScreenOffTime()
        {
            if (this._sfcMaster != null)
            {
                string res = await _sfcMaster.SetScreenOffTimeAsync(SysScreenOffTime);
                Message += Environment.NewLine + "Set screen off time " + res + "!";
            }
        }

        /// <summary>
        /// Also called by StartMeasureData and StartMeasureData4096 after they raise
        /// SysPowerOffTime to 3600. Those callers do not look at the outcome, which only reaches
        /// Message.
        /// </summary>
        public async System.Threading.Tasks.Task SetSysPowerOffTime()
        {
            if (this._sfcMaster != null)
            {
                string res = await _sfcMaster.SetPowerOffTimeAsync(SysPowerOffTime);
                Message += Environment.NewLine + "Set power off time " + res + "!";
            }
        }

        /// <summary>
        /// Copies the five serial-line settings into the bound Modbus* properties. On failure they
        /// keep their previous values. Of these five, only the address has a write path on this
        /// tab, through SetModbusAddr.
        /// </summary>
        public async System.Threading.Tasks.Task GetCommParameters()
        {
            if (this._sfcMaster != null)
            {
                CommParameters para = await _sfcMaster.ReadCommParameters();
                if (para != null)
                {
                    ModbusAddr = para.ModbusAddr;
                    ModbusCommDataBits = para.DataBits;
                    ModbusCommStopBits = para.StopBits;
                    ModbusCommParity = para.SParity;
                    ModbusCommBaudrate = para.Baudrate;
                    Message += Environment.NewLine + "Read Comm parameters success!";
                }
                else
                {
                    Message += Environment.NewLine + "Read Comm parameters failed!";
                }
            }
        }

        /// <summary>
        /// Writes ModbusAddr alone. Nothing is re-read, so the address shown afterwards is the one
        /// sent, not one confirmed by the device.
        /// </summary>
        public async System.Threading.Tasks.Task SetModbusAddr()
        {
            if (this._sfcMaster != null)
            {
                if (await _sfcMaster.SetModbusAddr(ModbusAddr))
                {
                    Message += Environment.NewLine + "Set modbus address success!";
                }
                else
                {
                    Message += Environment.NewLine + "Set modbus address failed!";
                }
            }
        }



        /// <summary>
        /// Loads the sensor parameter block into the bound properties. Several values read here are
        /// not sent back by SetSensorParameters. The BLE MAC, BLE version and DisWithUnit are
        /// display only. The BLE on/off byte and work mode go through SetBtleWorkMode. The turn-off
        /// flag and rsv go through SetIsTurnOffWhenFailed, and the unit through SetUnitFlag.
        /// </summary>
        public async System.Threading.Tasks.Task GetSensorParameters()
        {
            if (this._sfcMaster != null)
            {
                LevelSensorParameters para = await _sfcMaster.GetParameters();

                if (para == null)
                {
                    Message += Environment.NewLine + "Read sensor parameters failed!";
                }
                else
                {
                    Message += Environment.NewLine + "Read sensor parameters success!";

                    MeasureResult = para.MeasureResult;
                    SectionalArea = para.SectionalArea;
                    BucketMaxHeight = para.BucketMaxHeight;
                    BucketMinHeight = para.BucketMinHeight;
                    Hex4mA = para.Hex4mA;
                    Hex20mA = para.Hex20mA;
                    LowDistance = para.LowDistance;
                    HighDistance = para.HighDistance;
                    MeasurePeriod = para.MeasurePeriod;
                    FilterStrength = para.FilterStrength;
                    CurrentDirection = para.CurrentDirection;
                    FirstCalibPointLength = para.FirstCalibPointLength;
                    SecondCalibPointLength = para.SecondCalibPointLength;
                    ThirdCalibPointLength = para.ThirdCalibPointLength;
                    FirstCalibPointRealLength = para.FirstCalibPointRealLength;
                    SecondCalibPointRealLength = para.SecondCalibPointRealLength;
                    ThirdCalibPointRealLength = para.ThirdCalibPointRealLength;
                    DeadZone = para.DeadZone;
                    VGAGAIN = para.VGAGAIN;

                    // Same NUL trimming as the system strings. The MAC and version texts are shown
                    // but never written back.
                    BTLEMac = new string(para.BTLEMac);
                    int index = BTLEMac.IndexOf('\0');
                    if (index != -1)
                    {
                        BTLEMac = BTLEMac.Substring(0, index);
                    }

                    BTLEVersion = new string(para.BTLEVersion);
                    index = BTLEVersion.IndexOf('\0');
                    if (index != -1)
                    {
                        BTLEVersion = BTLEVersion.Substring(0, index);
                    }

                    IsBTLEOpen = para.IsBTLEOpen;
                    // Any non-zero byte counts as on for the display text. The raw byte stays in
                    // IsBTLEOpen and is what SetBtleWorkMode sends back.
                    if (para.IsBTLEOpen != 0)
                    {
                        sIsBTLEOpen = "ON";
                    }
                    else
                    {
                        sIsBTLEOpen = "OFF";
                    }

                    BtleWorkMode = para.BTLEWorkMode;
                    // The mode's display text comes from the parameter object's own method, not
                    // from a table in this class.
                    sBtleWorkMode = para.GetBTLEWorkMode();

                    IsTurnOffWhenFailed = para.IsTurnOffWhenFailed;

                    // Kept so that SetIsTurnOffWhenFailed can send it together with the turn-off
                    // flag.
                    rsv = para.rsv;

                    // Maps the device unit code to the selector index used by SetUnitFlag: 0x11
                    // gives 1, 0x12 gives 2, and any other code, including 0x10, gives 0. Because
                    // SetUnitFlag maps index 0 back to 0x10, an unrecognised code read here is
                    // written as 0x10 the next time the unit is saved.
                    UnitFlag = para.UnitFlag;
                    if (UnitFlag == 0x11)
                    {
                        UnitFlagIndex = 1;
                    }
                    else if (UnitFlag == 0x12)
                    {
                        UnitFlagIndex = 2;
                    }
                    else
                    {
                        UnitFlagIndex = 0;
                    }

                    DisWithUnit = para.DisWithUnit;
                }
            }
        }


        /// <summary>
        /// Builds a fresh parameter object from the bound values and sends it in one write. Only
        /// the fields assigned below are set. The BLE, turn-off, unit and rsv members are left at
        /// whatever the LevelSensorParameters constructor gives them. There is no null test, so a
        /// master must be present.
        /// </summary>
        public async System.Threading.Tasks.Task SetSensorParameters()
        {
            LevelSensorParameters para = new LevelSensorParameters();

            para.MeasureResult = MeasureResult;
            para.SectionalArea = SectionalArea;
            para.BucketMaxHeight = BucketMaxHeight;
            para.BucketMinHeight = BucketMinHeight;
            para.Hex4mA = Hex4mA;
            para.Hex20mA = Hex20mA;
            para.LowDistance = LowDistance;
            para.HighDistance = HighDistance;
            para.MeasurePeriod = MeasurePeriod;
            para.FilterStrength = FilterStrength;
            para.CurrentDirection = CurrentDirection;
            para.FirstCalibPointLength = FirstCalibPointLength;
            para.SecondCalibPointLength = SecondCalibPointLength;
            para.ThirdCalibPointLength = ThirdCalibPointLength;
            para.FirstCalibPointRealLength = FirstCalibPointRealLength;
            para.SecondCalibPointRealLength = SecondCalibPointRealLength;
            para.ThirdCalibPointRealLength = ThirdCalibPointRealLength;
            para.DeadZone = DeadZone;
            para.VGAGAIN = VGAGAIN;

            // The screen keeps the values that were sent whatever the outcome. ReadCommand shows
            // what the device actually stored.
            if (await _sfcMaster.SetParameters(para))
            {
                Message += Environment.NewLine + "Set sensor parameters success!";
            }
            else
            {
                Message += Environment.NewLine + "Set sensor parameters failed!";
            }
        }

        /// <summary>
        /// Mode values above 2 are replaced with 1 before sending, and the replacement is written
        /// back to BtleWorkMode so the view shows it. For example, 5 becomes 1, while 0, 1 and 2
        /// pass through.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> SetBtleWorkMode()
        {
            if (BtleWorkMode > 2)
            {
                BtleWorkMode = 1;
            }
            // The on/off byte travels in the same request as the mode. sIsBTLEOpen and
            // sBtleWorkMode are not refreshed here.
            bool ret = await _sfcMaster.SetLSBtleWorkMode(IsBTLEOpen, BtleWorkMode);
            if (ret)
            {
                Message += Environment.NewLine + "Set bluetooth work mode success!";
            }
            else
            {
                Message += Environment.NewLine + "Set bluetooth work mode failed!";
            }
            return ret;
        }

        /// <summary>
        /// One command saves two settings: the unit flag is written only after the turn-off flag
        /// write succeeds. If the first write fails, SetUnitFlag is not called and no unit request
        /// is made.
        /// </summary>
        public async System.Threading.Tasks.Task SetIsTurnOffWhenFailed()
        {
            if (await _sfcMaster.SetIsTurnOffWhenFailed(IsTurnOffWhenFailed, rsv))
            {
                Message += Environment.NewLine + "Set turn off sensor success!";
                // Runs after a successful turn-off write. Its own success or failure line follows
                // that of the first write.
                await SetUnitFlag();
            }
            else
            {
                Message += Environment.NewLine + "Set turn off sensor failed!";
            }
        }

        /// <summary>
        /// Converts UnitFlagIndex back to the device code, the reverse of the mapping in
        /// GetSensorParameters, and matches the Unit_Flag_ constants. An index outside 0 to 2
        /// leaves UnitFlag at its last value, which is then sent as is.
        /// </summary>
        public async System.Threading.Tasks.Task SetUnitFlag()
        {
            // Parameter: 1--m,L 2--cm,L
            if (UnitFlagIndex == 0)
            {
                // Index 0 maps to 0x10, so it is also the code written for any unrecognised value
                // read earlier.
                UnitFlag = 0x10;
            }
            else if (UnitFlagIndex == 1)
            {
                UnitFlag = 0x11;
            }
            else if (UnitFlagIndex == 2)
            {
                UnitFlag = 0x12;
            }

            // UnitFlag has already been updated before this write, so the screen shows the new
            // code even if the write fails.
            if (await _sfcMaster.SetUnitFlag(UnitFlag))
            {
                Message += Environment.NewLine + "Set Unit success!";
            }
            else
            {
                Message += Environment.NewLine + "Set Unit failed!";
            }
        }

        /// <summary>
        /// Each calibration write sends only the nominal length for its point. The matching real
        /// lengths are not sent; GetCalRealPoint reads them back. A master must be present, as
        /// there is no null test.
        /// </summary>
        public async System.Threading.Tasks.Task SetFristCalPoint()
        {
            if (await _sfcMaster.SetFirstCalPoint(FirstCalibPointLength))
            {
                Message += Environment.NewLine + "Set first calibrate length success!";
            }
            else
            {
                Message += Environment.NewLine + "Set first calibrate length failed!";
            }
        }

        /// <summary>
        /// Same as SetFristCalPoint, for SecondCalibPointLength.
        /// </summary>
        public async System.Threading.Tasks.Task SetSecondCalPoint()
        {
            if (await _sfcMaster.SetSecondCalPoint(SecondCalibPointLength))
            {
                Message += Environment.NewLine + "Set second calibrate length success!";
            }
            else
            {
                Message += Environment.NewLine + "Set second calibrate length failed!";
            }
        }
        /// <summary>
        /// Same as SetFristCalPoint, for ThirdCalibPointLength.
        /// </summary>
        public async System.Threading.Tasks.Task SetThirdCalPoint()
        {
            if (await _sfcMaster.SetThirdCalPoint(ThirdCalibPointLength))
            {
                Message += Environment.NewLine + "Set third calibrate length success!";
            }
            else
            {
                Message += Environment.NewLine + "Set third calibrate length failed!";
            }
        }
        /// <summary>
        /// Expects at least three values, in the order first, second, third point. A null result
        /// leaves all three real lengths unchanged.
        /// </summary>
        public async System.Threading.Tasks.Task GetCalRealPoint()
        {
            uint[] tmp = await _sfcMaster.GetCalRealPoint();
            if (tmp == null)
            {
                Message += Environment.NewLine + "Read calibrate point real length failed!";
            }
            else
            {
                Message += Environment.NewLine + "Read calibrate point real length success!";
                FirstCalibPointRealLength = tmp[0];
                SecondCalibPointRealLength = tmp[1];
                ThirdCalibPointRealLength = tmp[2];
            }
        }

        /// <summary>
        /// Formats the first 32-bit word as v&lt;top byte&gt;.&lt;next byte&gt;r&lt;low 16
        /// bits&gt;. BitConverter.GetBytes follows the machine byte order, which is little-endian
        /// on usual PCs, so PNReg[3] is the most significant byte. For example, 0x0102000A gives
        /// the bytes 0A 00 02 01 and the text v1.2r10.
        /// </summary>
        public async System.Threading.Tasks.Task GetMainBoardFirmVersion()
        {
            uint[] tmp = await _sfcMaster.GetMainBoardFirmVersion();
            if (tmp == null)
            {
                Message += Environment.NewLine + "Read main board firmware version failed!";
            }
            else
            {
                Message += Environment.NewLine + "Read main board firmware version success!";
                // The low two bytes are recombined as PNReg[1] * 256 + PNReg[0], so the build
                // number can range from 0 to 65535.
                Byte[] PNReg = BitConverter.GetBytes(tmp[0]);
                MainBoardFirmVersion = "v" + PNReg[3].ToString() + "." + PNReg[2].ToString() + "r" + ((PNReg[1] << 8) + PNReg[0]).ToString();
            }
        }

        /// <summary>
        /// Splits the 32-bit word into two 16-bit halves: MainBoardHardVersion1 is the high half
        /// and MainBoardHardVersion2 the low half. For example, 0x00030007 gives Version1 = 3 and
        /// Version2 = 7.
        /// </summary>
        public async System.Threading.Tasks.Task GetMainBoardHardVersion()
        {
            uint[] tmp = await _sfcMaster.GetMainBoardHardVersion();
            if (tmp == null)
            {
                Message += Environment.NewLine + "Read main board hardware version failed!";
            }
            else
            {
                Message += Environment.NewLine + "Read main board hardware version success!";
                Byte[] PNReg = BitConverter.GetBytes(tmp[0]);
                MainBoardHardVersion1 = (ushort)((PNReg[3] << 8) + PNReg[2]);
                MainBoardHardVersion2 = (ushort)((PNReg[1] << 8) + PNReg[0]);
            }
        }

        /// <summary>
        /// Sends the halves low first: element 0 is Version2 and element 1 is Version1, the reverse
        /// of their display order. The pair read above as 3 and 7 is therefore written as {7, 3}.
        /// </summary>
        public async System.Threading.Tasks.Task SetMainBoardHardVersion()
        {
            ushort[] tmp = new ushort[2];
            tmp[0] = MainBoardHardVersion2;
            tmp[1] = MainBoardHardVersion1;
            if (!await _sfcMaster.SetMainBoardHardVersion(tmp))
            {
                Message += Environment.NewLine + "Set main board hardware version failed!";
            }
            else
            {
                Message += Environment.NewLine + "Set main board hardware version success!";
            }
        }

        /// <summary>
        /// Publishes the first status word unchanged. A null result leaves MainBoardStatus as it
        /// was.
        /// </summary>
        public async System.Threading.Tasks.Task GetMainBoardStatus()
        {
            uint[] tmp = await _sfcMaster.GetMainBoardStatus();
            if (tmp == null)
            {
                Message += Environment.NewLine + "Read main board status failed!";
            }
            else
            {
                Message += Environment.NewLine + "Read main board status success!";
                Byte[] PNReg = BitConverter.GetBytes(tmp[0]);
                MainBoardStatus = tmp[0];
            }
        }

        /// <summary>
        /// The gain is the second of the words returned. SetMainBoardVGA writes the same two-word
        /// layout with 0 in the first word.
        /// </summary>
        public async System.Threading.Tasks.Task GetMainBoardVGA()
        {
            ushort[] tmp = await _sfcMaster.GetMainBoardVGA();
            if (tmp == null)
            {
                Message += Environment.NewLine + "Read main board VGA failed!";
            }
            else
            {
                Message += Environment.NewLine + "Read main board VGA success!";
                MainBoardVGA = tmp[1];
            }
        }

        /// <summary>
        /// Writes the two-word block {0, MainBoardVGA}, the shape GetMainBoardVGA reads back from
        /// index 1.
        /// </summary>
        public async System.Threading.Tasks.Task SetMainBoardVGA()
        {
            ushort[] tmp = new ushort[2];
            tmp[0] = 0;
            tmp[1] = MainBoardVGA;
            if (!await _sfcMaster.SetMainBoardVGA(tmp))
            {
                Message += Environment.NewLine + "Write main board VGA failed!";
            }
            else
            {
                Message += Environment.NewLine + "Write main board VGA success!";
            }
        }

        /// <summary>
        /// Each slope and intercept getter takes element 0 of a float array and keeps the old value
        /// on null. The matching setters send a single float. These methods have no null test on
        /// the master.
        /// </summary>
        public async System.Threading.Tasks.Task GetMainBoardSlope1()
        {
            float[] tmp = await _sfcMaster.GetMainBoardSlope1();
            if (tmp == null)
            {
                Message += Environment.NewLine + "Read main board slope1 failed!";
            }
            else
            {
                Message += Environment.NewLine + "Read main board slope1 success!";
                MainBoardSlope1 = tmp[0];
            }
        }

        /// <summary>
        /// Sends MainBoardSlope1 as it is bound. Nothing is re-read, so ReadMainBoardSlope1Command
        /// shows what the board kept.
        /// </summary>
        public async System.Threading.Tasks.Task SetMainBoardSlope1()
        {
            if (!await _sfcMaster.SetMainBoardSlope1(MainBoardSlope1))
            {
                Message += Environment.NewLine + "Write main board slope1 failed!";
            }
            else
            {
                Message += Environment.NewLine + "Write main board slope1 success!";
            }
        }

        /// <summary>
        /// Same shape as GetMainBoardSlope1, for the first intercept.
        /// </summary>
        public async System.Threading.Tasks.Task GetMainBoardIntercept1()
        {
            float[] tmp = await _sfcMaster.GetMainBoardIntercept1();
            if (tmp == null)
            {
                Message += Environment.NewLine + "Read main board Intercept1 failed!";
            }
            else
            {
                Message += Environment.NewLine + "Read main board Intercept1 success!";
                MainBoardIntercept1 = tmp[0];
            }
        }

        public async System.Threading.Tasks.Task SetMainBoardIntercept1()
        {
            if (!await _sfcMaster.SetMainBoardIntercept1(MainBoardIntercept1))
            {
                Message += Environment.NewLine + "Write main board Intercept1 failed!";
            }
            else
            {
                Message += Environment.NewLine + "Write main board Intercept1 success!";
            }
        }

        /// <summary>
        /// Same shape as GetMainBoardSlope1, for the second slope.
        /// </summary>
        public async System.Threading.Tasks.Task GetMainBoardSlope2()
        {
            float[] tmp = await _sfcMaster.GetMainBoardSlope2();
            if (tmp == null)
            {
                Message += Environment.NewLine + "Read main board slope2 failed!";
            }
            else
            {
                Message += Environment.NewLine + "Read main board slope2 success!";
                MainBoardSlope2 = tmp[0];
            }
        }

        public async System.Threading.Tasks.Task SetMainBoardSlope2()
        {
            if (!await _sfcMaster.SetMainBoardSlope2(MainBoardSlope2))
            {
                Message += Environment.NewLine + "Write main board slope2 failed!";
            }
            else
            {
                Message += Environment.NewLine + "Write main board slope2 success!";
            }
        }

        /// <summary>
        /// Same shape as GetMainBoardSlope1, for the second intercept.
        /// </summary>
        public async System.Threading.Tasks.Task GetMainBoardIntercept2()
        {
            float[] tmp = await _sfcMaster.GetMainBoardIntercept2();
            if (tmp == null)
            {
                Message += Environment.NewLine + "Read main board Intercept2 failed!";
            }
            else
            {
                Message += Environment.NewLine + "Read main board Intercept2 success!";
                MainBoardIntercept2 = tmp[0];
            }
        }

        public async System.Threading.Tasks.Task SetMainBoardIntercept2()
        {
            if (!await _sfcMaster.SetMainBoardIntercept2(MainBoardIntercept2))
            {
                Message += Environment.NewLine + "Write main board Intercept2 failed!";
            }
            else
            {
                Message += Environment.NewLine + "Write main board Intercept2 success!";
            }
        }

        /// <summary>
        /// Takes element 0 of a uint array. A null result leaves MainBoardFilterRatio unchanged.
        /// </summary>
        public async System.Threading.Tasks.Task GetMainBoardFilterRatio()
        {
            uint[] tmp = await _sfcMaster.GetMainBoardFilterRatio();
            if (tmp == null)
            {
                Message += Environment.NewLine + "Read main board filter ration failed!";
            }
            else
            {
                Message += Environment.NewLine + "Read main board filter ration success!";
                MainBoardFilterRatio = tmp[0];
            }
        }

        /// <summary>
        /// Sends the bound ratio as one uint. There is no range check here.
        /// </summary>
        public async System.Threading.Tasks.Task SetMainBoardFilterRatio()
        {
            if (!await _sfcMaster.SetMainBoardFilterRatio(MainBoardFilterRatio))
            {
                Message += Environment.NewLine + "Write main board filter ratio failed!";
            }
            else
            {
                Message += Environment.NewLine + "Write main board filter ratio success!";
            }
        }

        /// <summary>
        /// Nothing on screen is refreshed afterwards. Run the individual main-board reads to see
        /// the loaded values.
        /// </summary>
        public async System.Threading.Tasks.Task LoadMainBoardFactoryPara()
        {
            if (!await _sfcMaster.LoadMainBoardFactoryPara())
            {
                Message += Environment.NewLine + "Load Main board factory parameter failed!";
            }
            else
            {
                Message += Environment.NewLine + "Load Main board factory parameter success!";
            }
        }

        /// <summary>
        /// Parameterless request. The message describes it as storing the board's current
        /// parameters as its factory set, the set that LoadMainBoardFactoryPara brings back.
        /// </summary>
        public async System.Threading.Tasks.Task SetAsMainBoardFactoryPara()
        {
            if (!await _sfcMaster.SetAsMainBoardFactoryPara())
            {
                Message += Environment.NewLine + "Set Main board's Current parameter as factory parameter failed!";
            }
            else
            {
                Message += Environment.NewLine + "Set Main board's Current parameter as factory parameter success!";
            }
        }

        /// <summary>
        /// Returns the master's flag as the command result. Per the message, success means the scan
        /// was started, not that it finished.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> MainBoardScanProbeAfterShock()
        {
            bool ret = await _sfcMaster.MainBoardScanProbeAfterShock();
            if (ret)
            {
                Message += Environment.NewLine + "Start Main board to scan probe aftershock success!";
            }
            else
            {
                Message += Environment.NewLine + "Start Main board to scan probe aftershock failed!";
            }
            return ret;
        }

        /// <summary>
        /// Reads a two-word header: word 0 is the enable flag and word 1 is the number of stored
        /// rows. The button text is always set to the opposite of the current state, so one button
        /// toggles the list.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> GetVolumeListinfo()
        {
            ushort[] tmp = await _sfcMaster.GetVolumeListInfo();
            if (tmp != null)
            {
                VolumeListEnable = tmp[0];
                // Only the exact value of VolumeEnableFlag counts as enabled. Any other word,
                // including 0, shows Disable.
                if (VolumeListEnable == 23205) // 0x5a65
                {
                    SVolumeEnable = "Enable";
                    SEnableVolumeButtontContent = "Disable";
                }
                else
                {
                    SVolumeEnable = "Disable";
                    SEnableVolumeButtontContent = "Enable";
                }
                // GetVolumeList uses this count as the number of single-row reads to make.
                VolumeListItemNum = tmp[1];
                Message += Environment.NewLine + "Get volume list information success!";
                return true;
            }
            else
            {
                Message += Environment.NewLine + "Get volume list information failed!";
                return false;
            }
        }

        /// <summary>
        /// Toggles based on the last flag held locally, not on a fresh read. If VolumeListEnable
        /// equals 23205, it writes 0; otherwise it writes 23205. The local field is changed before
        /// the write is sent.
        /// </summary>
        public async System.Threading.Tasks.Task SetVolumeListEnableFlag()
        {
            string str;
            if (VolumeListEnable == 23205)
            {
                VolumeListEnable = 0;
                str = "Disable";
            }
            else
            {
                VolumeListEnable = 23205; //0x5A65
                str = "Enable";
            }
            // After a successful write, the header is read again so the labels and count follow
            // the device.
            if (await _sfcMaster.SetVolumeListEnableFlag(VolumeListEnable))
            {
                Message += Environment.NewLine + str + "volume list success!";
                // Updates SVolumeEnable, the button text and VolumeListItemNum from the device's
                // answer.
                await GetVolumeListinfo();
            }
            else
            {
                Message += Environment.NewLine + str + "volume list failed!";
            }
        }

        /// <summary>
        /// Refreshes the header first and returns false if that fails. It then reads one row per
        /// request, VolumeListItemNum requests in all, and fills both VolumeListTable and the bound
        /// rows numbered from 1. VolumeList is cleared before the loop, so a failure part way
        /// through leaves only the rows read so far and returns false.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> GetVolumeList()
        {
            if (!await GetVolumeListinfo())
            {
                return false;
            }
            // Sized from the header count. With a count of 0, both copies end up empty and the
            // method still reports success.
            VolumeListTable = new torsaTix.Model.LeveleSensorVolumeListItem[VolumeListItemNum];
            VolumeList.Clear();
            for (int i = 0; i < VolumeListItemNum; i++)
            {
                // Asks for one row starting at row i. Only res[0] is used, so a non-null result
                // must contain at least one entry.
                torsaTix.Model.LeveleSensorVolumeListItem[] res = await _sfcMaster.GetVolumeList(i, 1);
                if (res == null)
                {
                    Message += Environment.NewLine + "Read volume list failed!";
                    return false;
                }
                else
                {
                    VolumeListTable[i] = new torsaTix.Model.LeveleSensorVolumeListItem();
                    VolumeListTable[i] = res[0];
                    VolumeListItem tmp = new VolumeListItem();
                    tmp.No = i + 1;
                    tmp.Height = VolumeListTable[i].Height;
                    tmp.Volume = VolumeListTable[i].Volume;
                    VolumeList.Add(tmp);
                }
            }
            Message += Environment.NewLine + "Read volume list success!";
            return true;
        }

        /// <summary>
        /// Writes the edited rows in three steps: set the stored count to 0, write all rows from
        /// position 0, then set the count to the row total. A failure after the first step returns
        /// before the final count is written, so the last count sent in that case is 0.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> SetVolumeList()
        {
            // An empty list only needs the count cleared; no rows are written, and VolumeListTable
            // is left untouched.
            if (VolumeList.Count <= 0)
            {
                VolumeListItemNum = 0;
                if (!await _sfcMaster.SetVolumeListItemNum(VolumeListItemNum))
                {
                    Message += Environment.NewLine + "Write volume list number failed!";
                    return false;
                }
                Message += Environment.NewLine + "Write volume list number success!";
                return true;
            }

            // Clearing the count comes before the row write, so during the write the device is
            // last told the list holds no rows.
            VolumeListItemNum = 0;
            if (!await _sfcMaster.SetVolumeListItemNum(VolumeListItemNum))
            {
                Message += Environment.NewLine + "Write volume list number failed!";
                return false;
            }

            // Rebuilt from the bound rows, so values edited in the grid are what get sent. The No
            // column is not sent.
            VolumeListTable = new torsaTix.Model.LeveleSensorVolumeListItem[VolumeList.Count];
            for (int i = 0; i < VolumeList.Count; i++)
            {
                VolumeListTable[i] = new torsaTix.Model.LeveleSensorVolumeListItem();
                VolumeListTable[i].Height = VolumeList[i].Height;
                VolumeListTable[i].Volume = VolumeList[i].Volume;
            }

            // All rows go in one call starting at position 0, and the master decides how they are
            // split into requests.
            if (!await _sfcMaster.WriteVolumeList(0, VolumeListTable))
            {
                Message += Environment.NewLine + "Write volume list failed!";
                return false;
            }

            // Only after the rows are written is the real count sent. On success VolumeListItemNum
            // equals VolumeList.Count.
            VolumeListItemNum = (ushort)VolumeList.Count;
            if (!await _sfcMaster.SetVolumeListItemNum(VolumeListItemNum))
            {
                Message += Environment.NewLine + "Write volume list number failed!";
                return false;
            }
            Message += Environment.NewLine + "Write volume list number success!";
            return true;
        }

        /// <summary>
        /// Removes the row at a zero-based index by copying the others into a shorter array, then
        /// rebuilds the bound list so row numbers stay 1..n with no gaps. For example, rows 1, 2, 3
        /// with index 1 leave the old first and third rows, numbered 1 and 2. Only the local copies
        /// change; WriteVolumeListCommand sends them.
        /// </summary>
        public void VolumeListDeleteOne(int index)
        {
            if (VolumeList.Count == 0)
            {
                return;
            }
            // An empty list or an index outside 0..Count-1 is ignored without a message.
            if ((index >= VolumeList.Count) || (index < 0))
            {
                return;
            }

            // Deleting the only row clears both copies. VolumeListTable becomes null rather than
            // empty, and VolumeListAddOne copes with that because it tests VolumeList.Count before
            // touching the table.
            if (VolumeList.Count == 1)
            {
                VolumeList.Clear();
                VolumeListTable = null;
                return;
            }

            torsaTix.Model.LeveleSensorVolumeListItem[] tmp = new torsaTix.Model.LeveleSensorVolumeListItem[VolumeList.Count - 1];
            // Rows before index keep their slots. The next loop moves every row after index down
            // by one slot.
            for (int i = 0; i < index; i++)
            {
                tmp[i] = new Model.LeveleSensorVolumeListItem();
                tmp[i].Height = VolumeList[i].Height;
                tmp[i].Volume = VolumeList[i].Volume;
            }

            // Row i lands in slot i - 1, closing the gap left by the removed row.
            for (int i = index + 1; i < VolumeList.Count; i++)
            {
                tmp[i - 1] = new Model.LeveleSensorVolumeListItem();
                tmp[i - 1].Height = VolumeList[i].Height;
                tmp[i - 1].Volume = VolumeList[i].Volume;
            }

            VolumeListTable = new Model.LeveleSensorVolumeListItem[tmp.Length];
            for (int i = 0; i < tmp.Length; i++)
            {
                VolumeListTable[i] = new Model.LeveleSensorVolumeListItem();
                VolumeListTable[i] = tmp[i];
            }

            VolumeList.Clear();
            for (int i = 0; i < VolumeListTable.Length; i++)
            {
                VolumeListItem t = new VolumeListItem();
                t.No = i + 1;
                t.Height = VolumeListTable[i].Height;
                t.Volume = VolumeListTable[i].Volume;
                VolumeList.Add(t);
            }
        }

        /// <summary>
        /// Inserts a row after the row at index, starting with that row's height and volume. On an
        /// empty list it creates one row with height and volume 1.0. A negative index means after
        /// the last row, and an index at or past Count is ignored. For example, three rows and
        /// index 0 give four rows: rows 1 and 2 hold the first row's values, and the old rows 2 and
        /// 3 become 3 and 4.
        /// </summary>
        public void VolumeListAddOne(int index)
        {
            if (VolumeList.Count == 0)
            {
                // The empty case builds the table directly and adds one bound row, then falls
                // through to the common rebuild below.
                VolumeListTable = new torsaTix.Model.LeveleSensorVolumeListItem[1];
                VolumeListTable[0] = new torsaTix.Model.LeveleSensorVolumeListItem();
                VolumeListTable[0].Height = 1.0f;
                VolumeListTable[0].Volume = 1.0f;

                VolumeListItem t = new VolumeListItem();
                t.No = 1;
                t.Height = VolumeListTable[0].Height;
                t.Volume = VolumeListTable[0].Volume;
                VolumeList.Add(t);
            }
            else
            {
                // Any negative index is turned into the last position, so the new row goes to the
                // end.
                if (index < 0)
                {
                    index = VolumeList.Count - 1;
                }
                // Rejects indexes past the end without changing either copy.
                if ((index >= VolumeList.Count) && (VolumeList.Count != 0))
                {
                    return;
                }

                torsaTix.Model.LeveleSensorVolumeListItem[] tmp = new torsaTix.Model.LeveleSensorVolumeListItem[VolumeList.Count + 1];
                for (int i = 0; i <= index; i++)
                {
                    tmp[i] = new Model.LeveleSensorVolumeListItem();
                    tmp[i].Height = VolumeList[i].Height;
                    tmp[i].Volume = VolumeList[i].Volume;
                }
                // The inserted slot takes the entry at index, so the new row starts with that
                // row's height and volume.
                tmp[index + 1] = new Model.LeveleSensorVolumeListItem();
                tmp[index + 1] = tmp[index];

                // Rows after index move down one slot to make room for the inserted one.
                for (int i = index + 1; i < VolumeList.Count; i++)
                {
                    tmp[i + 1] = new Model.LeveleSensorVolumeListItem();
                    tmp[i + 1].Height = VolumeList[i].Height;
                    tmp[i + 1].Volume = VolumeList[i].Volume;
                }

                VolumeListTable = new Model.LeveleSensorVolumeListItem[tmp.Length];
                for (int i = 0; i < tmp.Length; i++)
                {
                    VolumeListTable[i] = new Model.LeveleSensorVolumeListItem();
                    VolumeListTable[i] = tmp[i];
                }
            }

            // Both branches end here: the bound list is rebuilt from VolumeListTable with row
            // numbers 1..n, so the two copies match.
            VolumeList.Clear();
            for (int i = 0; i < VolumeListTable.Length; i++)
            {
                VolumeListItem t = new VolumeListItem();
                t.No = i + 1;
                t.Height = VolumeListTable[i].Height;
                t.Volume = VolumeListTable[i].Volume;
                VolumeList.Add(t);
            }
        }

        /// <summary>
        /// Reads the live measurement snapshot in one request and fills the six display properties.
        /// On null, they keep their last values and false is returned.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> GetMeasureInfo()
        {
            LevelSensorMeasureInfo info = await _sfcMaster.GetMeasureInfo();
            if (info == null)
            {
                Message += Environment.NewLine + "Read measure datas failed!";
                return false;
            }
            MeasureDis = info.Distance;
            MeasureLevel = info.Level;
            MeasureVolume = info.Volume;
            MeasureUsageVolume = info.UsageVolume;
            MeasureCurrentHex = info.CurrentHex;
            MeasureCurrentmA = info.CurrentmA;
            Message += Environment.NewLine + "Read measure datas success!";
            return true;
        }

        /// <summary>
        /// Every command property follows one pattern. The getter returns the backing field. The
        /// setter ignores an equal value, and otherwise stores the new command and raises a
        /// property-changed notification, so a view bound before assignment picks it up.
        /// object.Equals compares commands by reference unless their type overrides Equals.
        /// </summary>
        public ReactiveCommand SysSetSerialCommand
        {
            get
            {
                return this.sysSetSerialCommand;
            }

            set
            {
                if (object.Equals(this.sysSetSerialCommand, value))
                {
                    return;
                }

                this.sysSetSerialCommand = value;
                RaisePropertyChanged(() => this.SysSetSerialCommand);
            }
        }

        public ReactiveCommand SysSetDeviceNameCommand
        {
            get
            {
                return this.sysSetDeviceNameCommand;
            }

            set
            {
                if (object.Equals(this.sysSetDeviceNameCommand, value))
                {
                    return;
                }

                this.sysSetDeviceNameCommand = value;
                RaisePropertyChanged(() => this.SysSetDeviceNameCommand);
            }
        }

        public ReactiveCommand SysReadCommand
        {
            get
            {
                return this.sysReadCommand;
            }

            set
            {
                if (object.Equals(this.sysReadCommand, value))
                {
                    return;
                }

                this.sysReadCommand = value;
                RaisePropertyChanged(() => this.SysReadCommand);
            }
        }

        public ReactiveCommand SysSetScreenOffTimeCommand
        {
            get
            {
                return this.sysSetScreenOffTimeCommand;
            }

            set
            {
                if (object.Equals(this.sysSetScreenOffTimeCommand, value))
                {
                    return;
                }

                this.sysSetScreenOffTimeCommand = value;
                RaisePropertyChanged(() => this.SysSetScreenOffTimeCommand);
            }
        }

        public ReactiveCommand SysSetPowerOffTimeCommand
        {
            get
            {
                return this.sysSetPowerOffTimeCommand;
            }

            set
            {
                if (object.Equals(this.sysSetPowerOffTimeCommand, value))
                {
                    return;
                }

                this.sysSetPowerOffTimeCommand = value;
                RaisePropertyChanged(() => this.SysSetPowerOffTimeCommand);
            }
        }

        public ReactiveCommand SysSetmACommand
        {
            get
            {
                return this.sysSetmACommand;
            }

            set
            {
                if (object.Equals(this.sysSetmACommand, value))
                {
                    return;
                }

                this.sysSetmACommand = value;
                RaisePropertyChanged(() => this.SysSetmACommand);
            }
        }

        public ReactiveCommand SysCancelmACommand
        {
            get
            {
                return this.sysCancelmACommand;
            }

            set
            {
                if (object.Equals(this.sysCancelmACommand, value))
                {
                    return;
                }

                this.sysCancelmACommand = value;
                RaisePropertyChanged(() => this.SysCancelmACommand);
            }
        }

        public ReactiveCommand SysRestoreFactoryCommand
        {
            get
            {
                return this.sysRestoreFactoryCommand;
            }

            set
            {
                if (object.Equals(this.sysRestoreFactoryCommand, value))
                {
                    return;
                }

                this.sysRestoreFactoryCommand = value;
                RaisePropertyChanged(() => this.SysRestoreFactoryCommand);
            }
        }

        public ReactiveCommand SysSetFactoryParaCommand
        {
            get
            {
                return this.sysSetFactoryParaCommand;
            }

            set
            {
                if (object.Equals(this.sysSetFactoryParaCommand, value))
                {
                    return;
                }

                this.sysSetFactoryParaCommand = value;
                RaisePropertyChanged(() => this.SysSetFactoryParaCommand);
            }
        }

        public ReactiveCommand SaveParaAsCsvCommand
        {
            get
            {
                return this.saveParaAsCsvCommand;
            }

            set
            {
                if (object.Equals(this.saveParaAsCsvCommand, value))
                {
                    return;
                }

                this.saveParaAsCsvCommand = value;
                RaisePropertyChanged(() => this.SaveParaAsCsvCommand);
            }
        }


        /// <summary>
        /// The value properties below use the same guard. Numeric ones compare with ==, and string
        /// ones compare ordinally, so a change in letter case alone still counts as a change and
        /// notifies.
        /// </summary>
        uint sysProductNumber;

        /// <summary>
        /// Written to every CSV record as PN, both by SaveParaAsCsv and by the measurement saves.
        /// </summary>
        public uint SysProductNumber
        {
            get
            {
                return this.sysProductNumber;
            }

            set
            {
                if (this.sysProductNumber == value)
                {
                    return;
                }

                this.sysProductNumber = value;
                this.RaisePropertyChanged(() => this.SysProductNumber);
            }
        }

        string sysDeviceName;

        /// <summary>
        /// Filled by GetSystemParameters after NUL trimming and sent as is by SetSystemDeviceName.
        /// </summary>
        public string SysDeviceName
        {
            get
            {
                return this.sysDeviceName;
            }

            set
            {
                if (string.Equals(this.sysDeviceName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.sysDeviceName = value;
                this.RaisePropertyChanged(() => this.SysDeviceName);
            }
        }

        string sysSerial;

        /// <summary>
        /// Filled after NUL trimming. It is sent by SetSystemSerial and recorded as SN in every
        /// CSV.
        /// </summary>
        public string SysSerial
        {
            get
            {
                return this.sysSerial;
            }

            set
            {
                if (string.Equals(this.sysSerial, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.sysSerial = value;
                this.RaisePropertyChanged(() => this.SysSerial);
            }
        }

        string sysHardVersion;


        public string SysHardVersion
        {
            get
            {
                return this.sysHardVersion;
            }

            set
            {
                if (string.Equals(this.sysHardVersion, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.sysHardVersion = value;
                this.RaisePropertyChanged(() => this.SysHardVersion);
            }
        }

        string sysSoftVersion;


        public string SysSoftVersion
        {
            get
            {
                return this.sysSoftVersion;
            }

            set
            {
                if (string.Equals(this.sysSoftVersion, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.sysSoftVersion = value;
                this.RaisePropertyChanged(() => this.SysSoftVersion);
            }
        }

        ushort sysPowerOffTime;


        /// <summary>
        /// Zero is never stored here from a read, since GetSystemParameters treats 0 as a failed
        /// read. The capture start methods raise it to at least 3600.
        /// </summary>
        public ushort SysPowerOffTime
        {
            get
            {
                return this.sysPowerOffTime;
            }

            set
            {
                if (this.sysPowerOffTime == value)
                {
                    return;
                }

                this.sysPowerOffTime = value;
                this.RaisePropertyChanged(() => this.SysPowerOffTime);
            }
        }

        ushort sysScreenOffTime;


        public ushort SysScreenOffTime
        {
            get
            {
                return this.sysScreenOffTime;
            }

            set
            {
                if (this.sysScreenOffTime == value)
                {
                    return;
                }

                this.sysScreenOffTime = value;
                this.RaisePropertyChanged(() => this.SysScreenOffTime);
            }
        }

        float dACmA;


        /// <summary>
        /// Float guards compare with ==, so assigning NaN raises a notification every time, because
        /// NaN never equals itself.
        /// </summary>
        public float DACmA
        {
            get
            {
                return this.dACmA;
            }

            set
            {
                if (this.dACmA == value)
                {
                    return;
                }

                this.dACmA = value;
                this.RaisePropertyChanged(() => this.DACmA);
            }
        }

        /*	------ modbus parameters ------------*/
        ushort modbusAddr;

        /// <summary>
        /// Filled by GetCommParameters and sent by SetModbusAddr. Nothing in this class limits its
        /// range.
        /// </summary>
        public ushort ModbusAddr
        {
            get
            {
                return this.modbusAddr;
            }

            set
            {
                if (this.modbusAddr == value)
                {
                    return;
                }

                this.modbusAddr = value;
                this.RaisePropertyChanged(() => this.ModbusAddr);
            }
        }

        ushort modbusCommDataBits;

        public ushort ModbusCommDataBits
        {
            get
            {
                return this.modbusCommDataBits;
            }

            set
            {
                if (this.modbusCommDataBits == value)
                {
                    return;
                }

                this.modbusCommDataBits = value;
                this.RaisePropertyChanged(() => this.ModbusCommDataBits);
            }
        }

        ushort modbusCommStopBits;

        public ushort ModbusCommStopBits
        {
            get
            {
                return this.modbusCommStopBits;
            }

            set
            {
                if (this.modbusCommStopBits == value)
                {
                    return;
                }

                this.modbusCommStopBits = value;
                this.RaisePropertyChanged(() => this.ModbusCommStopBits);
            }
        }

        string modbusCommParity;

        /// <summary>
        /// Held as text taken from the parameter's SParity member, unlike the numeric serial
        /// settings around it.
        /// </summary>
        public string ModbusCommParity
        {
            get
            {
                return this.modbusCommParity;
            }

            set
            {
                if (string.Equals(this.modbusCommParity, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.modbusCommParity = value;
                this.RaisePropertyChanged(() => this.ModbusCommParity);
            }
        }

        ushort modbusCommBaudrate;

        public ushort ModbusCommBaudrate
        {
            get
            {
                return this.modbusCommBaudrate;
            }

            set
            {
                if (this.modbusCommBaudrate == value)
                {
                    return;
                }

                this.modbusCommBaudrate = value;
                this.RaisePropertyChanged(() => this.ModbusCommBaudrate);
            }
        }

        public ReactiveCommand SetModbusAddrCommand
        {
            get
            {
                return this.setModbusAddrCommand;
            }

            set
            {
                if (object.Equals(this.setModbusAddrCommand, value))
                {
                    return;
                }

                this.setModbusAddrCommand = value;
                RaisePropertyChanged(() => this.SetModbusAddrCommand);
            }
        }

        public ReactiveCommand ModbusCommReadCommand
        {
            get
            {
                return this.modbusCommReadCommand;
            }

            set
            {
                if (object.Equals(this.modbusCommReadCommand, value))
                {
                    return;
                }

                this.modbusCommReadCommand = value;
                RaisePropertyChanged(() => this.ModbusCommReadCommand);
            }
        }

        /*	------ LS202 measure parameters ------------*/
        uint measureResult;

        /// <summary>
        /// First of the sensor measure parameters. Each is filled by GetSensorParameters and sent
        /// back in the block written by SetSensorParameters.
        /// </summary>
        public uint MeasureResult
        {
            get
            {
                return this.measureResult;
            }

            set
            {
                if (this.measureResult == value)
                {
                    return;
                }

                this.measureResult = value;
                this.RaisePropertyChanged(() => this.MeasureResult);
            }
        }

        float sectionalArea;

        /// <summary>
        /// A float compared with ==, so a value differing only by rounding still counts as a
        /// change.
        /// </summary>
        public float SectionalArea
        {
            get
            {
                return this.sectionalArea;
            }

            set
            {
                if (this.sectionalArea == value)
                {
                    return;
                }

                this.sectionalArea = value;
                this.RaisePropertyChanged(() => this.SectionalArea);
            }
        }

        float bucketMaxHeight;

        public float BucketMaxHeight
        {
            get
            {
                return this.bucketMaxHeight;
            }

            set
            {
                if (this.bucketMaxHeight == value)
                {
                    return;
                }

                this.bucketMaxHeight = value;
                this.RaisePropertyChanged(() => this.BucketMaxHeight);
            }
        }


        float bucketMinHeight;

        public float BucketMinHeight
        {
            get
            {
                return this.bucketMinHeight;
            }

            set
            {
                if (this.bucketMinHeight == value)
                {
                    return;
                }

                this.bucketMinHeight = value;
                this.RaisePropertyChanged(() => this.BucketMinHeight);
            }
        }

        ushort hex4mA;

        /// <summary>
        /// Raw values passed through unchanged in both directions, together with Hex20mA. No
        /// scaling is done in this class.
        /// </summary>
        public ushort Hex4mA
        {
            get
            {
                return this.hex4mA;
            }

            set
            {
                if (this.hex4mA == value)
                {
                    return;
                }

                this.hex4mA = value;
                this.RaisePropertyChanged(() => this.Hex4mA);
            }
        }

        ushort hex20mA;

        public ushort Hex20mA
        {
            get
            {
                return this.hex20mA;
            }

            set
            {
                if (this.hex20mA == value)
                {
                    return;
                }

                this.hex20mA = value;
                this.RaisePropertyChanged(() => this.Hex20mA);
            }
        }

        ushort lowDistance;

        public ushort LowDistance
        {
            get
            {
                return this.lowDistance;
            }

            set
            {
                if (this.lowDistance == value)
                {
                    return;
                }

                this.lowDistance = value;
                this.RaisePropertyChanged(() => this.LowDistance);
            }
        }

        ushort highDistance;


        public ushort HighDistance
        {
            get
            {
                return this.highDistance;
            }

            set
            {
                if (this.highDistance == value)
                {
                    return;
                }

                this.highDistance = value;
                this.RaisePropertyChanged(() => this.HighDistance);
            }
        }

        ushort measurePeriod;


        public ushort MeasurePeriod
        {
            get
            {
                return this.measurePeriod;
            }

            set
            {
                if (this.measurePeriod == value)
                {
                    return;
                }

                this.measurePeriod = value;
                this.RaisePropertyChanged(() => this.MeasurePeriod);
            }
        }

        ushort filterStrength;

        public ushort FilterStrength
        {
            get
            {
                return this.filterStrength;
            }

            set
            {
                if (this.filterStrength == value)
                {
                    return;
                }

                this.filterStrength = value;
                this.RaisePropertyChanged(() => this.FilterStrength);
            }
        }

        ushort currentDirection;

        public ushort CurrentDirection
        {
            get
            {
                return this.currentDirection;
            }

            set
            {
                if (this.currentDirection == value)
                {
                    return;
                }

                this.currentDirection = value;
                this.RaisePropertyChanged(() => this.CurrentDirection);
            }
        }

        uint firstCalibPointLength;

        /// <summary>
        /// Sent alone by SetFristCalPoint and also as part of the full block by
        /// SetSensorParameters.
        /// </summary>
        public uint FirstCalibPointLength
        {
            get
            {
                return this.firstCalibPointLength;
            }

            set
            {
                if (this.firstCalibPointLength == value)
                {
                    return;
                }

                this.firstCalibPointLength = value;
                this.RaisePropertyChanged(() => this.FirstCalibPointLength);
            }
        }

        uint secondCalibPointLength;

        public uint SecondCalibPointLength
        {
            get
            {
                return this.secondCalibPointLength;
            }

            set
            {
                if (this.secondCalibPointLength == value)
                {
                    return;
                }

                this.secondCalibPointLength = value;
                this.RaisePropertyChanged(() => this.SecondCalibPointLength);
            }
        }

        uint thirdCalibPointLength;

        public uint ThirdCalibPointLength
        {
            get
            {
                return this.thirdCalibPointLength;
            }

            set
            {
                if (this.thirdCalibPointLength == value)
                {
                    return;
                }

                this.thirdCalibPointLength = value;
                this.RaisePropertyChanged(() => this.ThirdCalibPointLength);
            }
        }

        uint firstCalibPointRealLength;

        /// <summary>
        /// Refreshed both by GetCalRealPoint and by GetSensorParameters. It is also sent back in
        /// the SetSensorParameters block.
        /// </summary>
        public uint FirstCalibPointRealLength
        {
            get
            {
                return this.firstCalibPointRealLength;
            }

            set
            {
                if (this.firstCalibPointRealLength == value)
                {
                    return;
                }

                this.firstCalibPointRealLength = value;
                this.RaisePropertyChanged(() => this.FirstCalibPointRealLength);
            }
        }


        uint secondCalibPointRealLength;

        public uint SecondCalibPointRealLength
        {
            get
            {
                return this.secondCalibPointRealLength;
            }

            set
            {
                if (this.secondCalibPointRealLength == value)
                {
                    return;
                }

                this.secondCalibPointRealLength = value;
                this.RaisePropertyChanged(() => this.SecondCalibPointRealLength);
            }
        }

        uint thirdCalibPointRealLength;

        public uint ThirdCalibPointRealLength
        {
            get
            {
                return this.thirdCalibPointRealLength;
            }

            set
            {
                if (this.thirdCalibPointRealLength == value)
                {
                    return;
                }

                this.thirdCalibPointRealLength = value;
                this.RaisePropertyChanged(() => this.ThirdCalibPointRealLength);
            }
        }

        ushort deadZone;

        public ushort DeadZone
        {
            get
            {
                return this.deadZone;
            }

            set
            {
                if (this.deadZone == value)
                {
                    return;
                }

                this.deadZone = value;
                this.RaisePropertyChanged(() => this.DeadZone);
            }
        }

        ushort vGAGAIN;

        /// <summary>
        /// Part of the sensor block. The main-board gain read and written by the VGA commands is
        /// the separate MainBoardVGA.
        /// </summary>
        public ushort VGAGAIN
        {
            get
            {
                return this.vGAGAIN;
            }

            set
            {
                if (this.vGAGAIN == value)
                {
                    return;
                }

                this.vGAGAIN = value;
                this.RaisePropertyChanged(() => this.VGAGAIN);
            }
        }


        string bTLEMac;


        /// <summary>
        /// Display only: trimmed at the first NUL when read and never sent back.
        /// </summary>
        public string BTLEMac
        {
            get
            {
                return this.bTLEMac;
            }

            set
            {
                if (string.Equals(this.bTLEMac, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.bTLEMac = value;
                this.RaisePropertyChanged(() => this.BTLEMac);
            }
        }

        string bTLEVersion;


        public string BTLEVersion
        {
            get
            {
                return this.bTLEVersion;
            }

            set
            {
                if (string.Equals(this.bTLEVersion, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.bTLEVersion = value;
                this.RaisePropertyChanged(() => this.BTLEVersion);
            }
        }

        byte isBTLEOpen;

        /// <summary>
        /// The raw on/off byte sent by SetBtleWorkMode. sIsBTLEOpen is derived from it only when
        /// the sensor block is read, so editing this value does not change that text.
        /// </summary>
        public byte IsBTLEOpen
        {
            get
            {
                return this.isBTLEOpen;
            }

            set
            {
                if (this.isBTLEOpen == value)
                {
                    return;
                }

                this.isBTLEOpen = value;
                this.RaisePropertyChanged(() => this.IsBTLEOpen);
            }
        }

        string sisBTLEOpen;

        /// <summary>
        /// The "ON" or "OFF" text set only in GetSensorParameters.
        /// </summary>
        public string sIsBTLEOpen
        {
            get
            {
                return this.sisBTLEOpen;
            }

            set
            {
                if (string.Equals(this.sisBTLEOpen, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.sisBTLEOpen = value;
                this.RaisePropertyChanged(() => this.sIsBTLEOpen);
            }
        }

        byte btleWorkMode;

        /// <summary>
        /// SetBtleWorkMode replaces values above 2 with 1 before sending, and writes that back
        /// here.
        /// </summary>
        public byte BtleWorkMode
        {
            get
            {
                return this.btleWorkMode;
            }

            set
            {
                if (this.btleWorkMode == value)
                {
                    return;
                }

                this.btleWorkMode = value;
                this.RaisePropertyChanged(() => this.BtleWorkMode);
            }
        }

        string sbtleWorkMode;

        public string sBtleWorkMode
        {
            get
            {
                return this.sbtleWorkMode;
            }

            set
            {
                if (string.Equals(this.sbtleWorkMode, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.sbtleWorkMode = value;
                this.RaisePropertyChanged(() => this.sBtleWorkMode);
            }
        }

        byte isTurnOffWhenFailed;

        /// <summary>
        /// Sent by SetIsTurnOffWhenFailed together with rsv, not as part of the sensor block.
        /// </summary>
        public byte IsTurnOffWhenFailed
        {
            get
            {
                return this.isTurnOffWhenFailed;
            }

            set
            {
                if (this.isTurnOffWhenFailed == value)
                {
                    return;
                }

                this.isTurnOffWhenFailed = value;
                this.RaisePropertyChanged(() => this.IsTurnOffWhenFailed);
            }
        }

        /// <summary>
        /// A public field with no change notification. It is read from the sensor block and sent
        /// with the turn-off flag.
        /// </summary>
        public byte rsv;

        ushort unitFlag;

        /// <summary>
        /// Device unit code: 0x10, 0x11 or 0x12, per the Unit_Flag_ constants. SetUnitFlag derives
        /// it from UnitFlagIndex before writing.
        /// </summary>
        public ushort UnitFlag
        {
            get
            {
                return this.unitFlag;
            }

            set
            {
                if (this.unitFlag == value)
                {
                    return;
                }

                this.unitFlag = value;
                this.RaisePropertyChanged(() => this.UnitFlag);
            }
        }

        int unitFlagIndex;

        /// <summary>
        /// Index bound to the unit selector: 0, 1 and 2 map to 0x10, 0x11 and 0x12 in both
        /// directions.
        /// </summary>
        public int UnitFlagIndex
        {
            get
            {
                return this.unitFlagIndex;
            }

            set
            {
                if (this.unitFlagIndex == value)
                {
                    return;
                }

                this.unitFlagIndex = value;
                this.RaisePropertyChanged(() => this.UnitFlagIndex);
            }
        }

        float disWithUnit;

        /// <summary>
        /// Display only: read from the sensor block and never written.
        /// </summary>
        public float DisWithUnit
        {
            get
            {
                return this.disWithUnit;
            }

            set
            {
                if (this.disWithUnit == value)
                {
                    return;
                }

                this.disWithUnit = value;
                this.RaisePropertyChanged(() => this.DisWithUnit);
            }
        }

        public ReactiveCommand ReadCommand
        {
            get
            {
                return this.readCommand;
            }

            set
            {
                if (object.Equals(this.readCommand, value))
                {
                    return;
                }

                this.readCommand = value;
                RaisePropertyChanged(() => this.ReadCommand);
            }
        }

        public ReactiveCommand WriteCommand
        {
            get
            {
                return this.writeCommand;
            }

            set
            {
                if (object.Equals(this.writeCommand, value))
                {
                    return;
                }

                this.writeCommand = value;
                RaisePropertyChanged(() => this.WriteCommand);
            }
        }

        public ReactiveCommand SetTimeCommand
        {
            get
            {
                return this.setTimeCommand;
            }

            set
            {
                if (object.Equals(this.setTimeCommand, value))
                {
                    return;
                }

                this.setTimeCommand = value;
                RaisePropertyChanged(() => this.SetTimeCommand);
            }
        }

        public ReactiveCommand SetBtleWorkModeCommand
        {
            get
            {
                return this.setBtleWorkModeCommand;
            }

            set
            {
                if (object.Equals(this.setBtleWorkModeCommand, value))
                {
                    return;
                }

                this.setBtleWorkModeCommand = value;
                RaisePropertyChanged(() => this.SetBtleWorkModeCommand);
            }
        }

        public ReactiveCommand WriteCalFirstPonitCommand 
        {
            get
            {
                return this.writeCalFirstPonitCommand;
            }

            set
            {
                if (object.Equals(this.writeCalFirstPonitCommand, value))
                {
                    return;
                }

                this.writeCalFirstPonitCommand = value;
                RaisePropertyChanged(() => this.WriteCalFirstPonitCommand);
            }
        }

        public ReactiveCommand WriteCalSecondPonitCommand 
        {
            get
            {
                return this.writeCalSecondPonitCommand;
            }

            set
            {
                if (object.Equals(this.writeCalSecondPonitCommand, value))
                {
                    return;
                }

                this.writeCalSecondPonitCommand = value;
                RaisePropertyChanged(() => this.WriteCalSecondPonitCommand);
            }
        }

        public ReactiveCommand WriteCalThirdPonitCommand 
        {
            get
            {
                return this.writeCalThirdPonitCommand;
            }

            set
            {
                if (object.Equals(this.writeCalThirdPonitCommand, value))
                {
                    return;
                }

                this.writeCalThirdPonitCommand = value;
                RaisePropertyChanged(() => this.WriteCalThirdPonitCommand);
            }
        }

        public ReactiveCommand ReadCalRealPonitCommand
        {
            get
            {
                return this.readCalRealPonitCommand;
            }

            set
            {
                if (object.Equals(this.readCalRealPonitCommand, value))
                {
                    return;
                }

                this.readCalRealPonitCommand = value;
                RaisePropertyChanged(() => this.ReadCalRealPonitCommand);
            }
        }


        public ReactiveCommand SetIsTurnOffSensorCommand
        {
            get
            {
                return this.setIsTurnOffSensorCommand;
            }

            set
            {
                if (object.Equals(this.setIsTurnOffSensorCommand, value))
                {
                    return;
                }

                this.setIsTurnOffSensorCommand = value;
                RaisePropertyChanged(() => this.SetIsTurnOffSensorCommand);
            }
        }


        string mainBoardFirmVersion;

        /// <summary>
        /// Text built by GetMainBoardFirmVersion. There is no write path for it.
        /// </summary>
        public string MainBoardFirmVersion
        {
            get
            {
                return this.mainBoardFirmVersion;
            }

            set
            {
                if (string.Equals(this.mainBoardFirmVersion, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.mainBoardFirmVersion = value;
                this.RaisePropertyChanged(() => this.MainBoardFirmVersion);
            }
        }

        ushort mainBoardHardVersion1;

        /// <summary>
        /// High half of the hardware version word. MainBoardHardVersion2 is the low half; see the
        /// read and write methods for their order on the wire.
        /// </summary>
        public ushort MainBoardHardVersion1
        {
            get
            {
                return this.mainBoardHardVersion1;
            }

            set
            {
                if (this.mainBoardHardVersion1 == value)
                {
                    return;
                }

                this.mainBoardHardVersion1 = value;
                this.RaisePropertyChanged(() => this.MainBoardHardVersion1);
            }
        }

        ushort mainBoardHardVersion2;


        public ushort MainBoardHardVersion2
        {
            get
            {
                return this.mainBoardHardVersion2;
            }

            set
            {
                if (this.mainBoardHardVersion2 == value)
                {
                    return;
                }

                this.mainBoardHardVersion2 = value;
                this.RaisePropertyChanged(() => this.MainBoardHardVersion2);
            }
        }

        uint mainBoardStatus;

        public uint MainBoardStatus
        {
            get
            {
                return this.mainBoardStatus;
            }

            set
            {
                if (this.mainBoardStatus == value)
                {
                    return;
                }

                this.mainBoardStatus = value;
                this.RaisePropertyChanged(() => this.MainBoardStatus);
            }
        }

        ushort mainBoardVGA;

        /// <summary>
        /// Taken from element 1 of the VGA read, and written back as element 1 of the VGA block.
        /// </summary>
        public ushort MainBoardVGA
        {
            get
            {
                return this.mainBoardVGA;
            }

            set
            {
                if (this.mainBoardVGA == value)
                {
                    return;
                }

                this.mainBoardVGA = value;
                this.RaisePropertyChanged(() => this.MainBoardVGA);
            }
        }

        float mainBoardSlope1;

        /// <summary>
        /// Read and written on its own, unlike the sensor-block fields. The same applies to the
        /// other intercept and slope values.
        /// </summary>
        public float MainBoardSlope1
        {
            get
            {
                return this.mainBoardSlope1;
            }

            set
            {
                if (this.mainBoardSlope1 == value)
                {
                    return;
                }

                this.mainBoardSlope1 = value;
                this.RaisePropertyChanged(() => this.MainBoardSlope1);
            }
        }

        float mainBoardIntercept1;

        public float MainBoardIntercept1
        {
            get
            {
                return this.mainBoardIntercept1;
            }

            set
            {
                if (this.mainBoardIntercept1 == value)
                {
                    return;
                }

                this.mainBoardIntercept1 = value;
                this.RaisePropertyChanged(() => this.MainBoardIntercept1);
            }
        }

        float mainBoardSlope2;

        public float MainBoardSlope2
        {
            get
            {
                return this.mainBoardSlope2;
            }

            set
            {
                if (this.mainBoardSlope2 == value)
                {
                    return;
                }

                this.mainBoardSlope2 = value;
                this.RaisePropertyChanged(() => this.MainBoardSlope2);
            }
        }

        float mainBoardIntercept2;

        public float MainBoardIntercept2
        {
            get
            {
                return this.mainBoardIntercept2;
            }

            set
            {
                if (this.mainBoardIntercept2 == value)
                {
                    return;
                }

                this.mainBoardIntercept2 = value;
                this.RaisePropertyChanged(() => this.MainBoardIntercept2);
            }
        }

        uint mainBoardFilterRatio;

        public uint MainBoardFilterRatio
        {
            get
            {
                return this.mainBoardFilterRatio;
            }

            set
            {
                if (this.mainBoardFilterRatio == value)
                {
                    return;
                }

                this.mainBoardFilterRatio = value;
                this.RaisePropertyChanged(() => this.MainBoardFilterRatio);
            }
        }

        public ReactiveCommand ReadMainBoardFirmVersionCommand
        {
            get
            {
                return this.readMainBoardFirmVersionCommand;
            }

            set
            {
                if (object.Equals(this.readMainBoardFirmVersionCommand, value))
                {
                    return;
                }

                this.readMainBoardFirmVersionCommand = value;
                RaisePropertyChanged(() => this.ReadMainBoardFirmVersionCommand);
            }
        }


        public ReactiveCommand ReadMainBoardHardVersionCommand
        {
            get
            {
                return this.readMainBoardHardVersionCommand;
            }

            set
            {
                if (object.Equals(this.readMainBoardHardVersionCommand, value))
                {
                    return;
                }

                this.readMainBoardHardVersionCommand = value;
                RaisePropertyChanged(() => this.ReadMainBoardHardVersionCommand);
            }
        }

        public ReactiveCommand WriteMainBoardHardVersionCommand
        {
            get
            {
                return this.writeMainBoardHardVersionCommand;
            }

            set
            {
                if (object.Equals(this.writeMainBoardHardVersionCommand, value))
                {
                    return;
                }

                this.writeMainBoardHardVersionCommand = value;
                RaisePropertyChanged(() => this.WriteMainBoardHardVersionCommand);
            }
        }

        public ReactiveCommand ReadMainBoardReadStatusCommand
        {
            get
            {
                return this.readMainBoardReadStatusCommand;
            }

            set
            {
                if (object.Equals(this.readMainBoardReadStatusCommand, value))
                {
                    return;
                }

                this.readMainBoardReadStatusCommand = value;
                RaisePropertyChanged(() => this.ReadMainBoardReadStatusCommand);
            }
        }

        public ReactiveCommand ReadMainBoardVGACommand
        {
            get
            {
                return this.readMainBoardVGACommand;
            }

            set
            {
                if (object.Equals(this.readMainBoardVGACommand, value))
                {
                    return;
                }

                this.readMainBoardVGACommand = value;
                RaisePropertyChanged(() => this.ReadMainBoardVGACommand);
            }
        }

        public ReactiveCommand WriteMainBoardVGACommand
        {
            get
            {
                return this.writeMainBoardVGACommand;
            }

            set
            {
                if (object.Equals(this.writeMainBoardVGACommand, value))
                {
                    return;
                }

                this.writeMainBoardVGACommand = value;
                RaisePropertyChanged(() => this.WriteMainBoardVGACommand);
            }
        }

        public ReactiveCommand ReadMainBoardSlope1Command
        {
            get
            {
                return this.readMainBoardSlope1Command;
            }

            set
            {
                if (object.Equals(this.readMainBoardSlope1Command, value))
                {
                    return;
                }

                this.readMainBoardSlope1Command = value;
                RaisePropertyChanged(() => this.ReadMainBoardSlope1Command);
            }
        }

        public ReactiveCommand WriteMainBoardSlope1Command
        {
            get
            {
                return this.writeMainBoardSlope1Command;
            }

            set
            {
                if (object.Equals(this.writeMainBoardSlope1Command, value))
                {
                    return;
                }

                this.writeMainBoardSlope1Command = value;
                RaisePropertyChanged(() => this.WriteMainBoardSlope1Command);
            }
        }

        public ReactiveCommand ReadMainBoardIntercept1Command
        {
            get
            {
                return this.readMainBoardIntercept1Command;
            }

            set
            {
                if (object.Equals(this.readMainBoardIntercept1Command, value))
                {
                    return;
                }

                this.readMainBoardIntercept1Command = value;
                RaisePropertyChanged(() => this.ReadMainBoardIntercept1Command);
            }
        }

        public ReactiveCommand WriteMainBoardIntercept1Command
        {
            get
            {
                return this.writeMainBoardIntercept1Command;
            }

            set
            {
                if (object.Equals(this.writeMainBoardIntercept1Command, value))
                {
                    return;
                }

                this.writeMainBoardIntercept1Command = value;
                RaisePropertyChanged(() => this.WriteMainBoardIntercept1Command);
            }
        }

        public ReactiveCommand ReadMainBoardSlope2Command
        {
            get
            {
                return this.readMainBoardSlope2Command;
            }

            set
            {
                if (object.Equals(this.readMainBoardSlope2Command, value))
                {
                    return;
                }

                this.readMainBoardSlope2Command = value;
                RaisePropertyChanged(() => this.ReadMainBoardSlope2Command);
            }
        }

        public ReactiveCommand WriteMainBoardSlope2Command
        {
            get
            {
                return this.writeMainBoardSlope2Command;
            }

            set
            {
                if (object.Equals(this.writeMainBoardSlope2Command, value))
                {
                    return;
                }

                this.writeMainBoardSlope2Command = value;
                RaisePropertyChanged(() => this.WriteMainBoardSlope2Command);
            }
        }

        public ReactiveCommand ReadMainBoardIntercept2Command
        {
            get
            {
                return this.readMainBoardIntercept2Command;
            }

            set
            {
                if (object.Equals(this.readMainBoardIntercept2Command, value))
                {
                    return;
                }

                this.readMainBoardIntercept2Command = value;
                RaisePropertyChanged(() => this.ReadMainBoardIntercept2Command);
            }
        }

        public ReactiveCommand WriteMainBoardIntercept2Command
        {
            get
            {
                return this.writeMainBoardIntercept2Command;
            }

            set
            {
                if (object.Equals(this.writeMainBoardIntercept2Command, value))
                {
                    return;
                }

                this.writeMainBoardIntercept2Command = value;
                RaisePropertyChanged(() => this.WriteMainBoardIntercept2Command);
            }
        }

        public ReactiveCommand ReadMainBoardFilterRatioCommand
        {
            get
            {
                return this.readMainBoardFilterRatioCommand;
            }

            set
            {
                if (object.Equals(this.readMainBoardFilterRatioCommand, value))
                {
                    return;
                }

                this.readMainBoardFilterRatioCommand = value;
                RaisePropertyChanged(() => this.ReadMainBoardFilterRatioCommand);
            }
        }

        public ReactiveCommand WriteMainBoardFilterRatioCommand
        {
            get
            {
                return this.writeMainBoardFilterRatioCommand;
            }

            set
            {
                if (object.Equals(this.writeMainBoardFilterRatioCommand, value))
                {
                    return;
                }

                this.writeMainBoardFilterRatioCommand = value;
                RaisePropertyChanged(() => this.WriteMainBoardFilterRatioCommand);
            }
        }

        public ReactiveCommand MainBoardLoadFactoryParaCommand
        {
            get
            {
                return this.mainBoardLoadFactoryParaCommand;
            }

            set
            {
                if (object.Equals(this.mainBoardLoadFactoryParaCommand, value))
                {
                    return;
                }

                this.mainBoardLoadFactoryParaCommand = value;
                RaisePropertyChanged(() => this.MainBoardLoadFactoryParaCommand);
            }
        }


        public ReactiveCommand MainBoardSetAsFactoryParaCommand
        {
            get
            {
                return this.mainBoardSetAsFactoryParaCommand;
            }

            set
            {
                if (object.Equals(this.mainBoardSetAsFactoryParaCommand, value))
                {
                    return;
                }

                this.mainBoardSetAsFactoryParaCommand = value;
                RaisePropertyChanged(() => this.MainBoardSetAsFactoryParaCommand);
            }
        }

        public ReactiveCommand MainBoardScanAfterShockCommand
        {
            get
            {
                return this.mainBoardScanAfterShockCommand;
            }

            set
            {
                if (object.Equals(this.mainBoardScanAfterShockCommand, value))
                {
                    return;
                }

                this.mainBoardScanAfterShockCommand = value;
                RaisePropertyChanged(() => this.MainBoardScanAfterShockCommand);
            }
        }

        ushort mainBoardPeakDelta;

        public ushort MainBoardPeakDelta
        {
            get
            {
                return this.mainBoardPeakDelta;
            }

            set
            {
                if (this.mainBoardPeakDelta == value)
                {
                    return;
                }

                this.mainBoardPeakDelta = value;
                this.RaisePropertyChanged(() => this.MainBoardPeakDelta);
            }
        }

        public ReactiveCommand ReadMainBoardPeakDeltaCommand
        {
            get
            {
                return this.readMainBoardPeakDeltaCommand;
            }

            set
            {
                if (object.Equals(this.readMainBoardPeakDeltaCommand, value))
                {
                    return;
                }

                this.readMainBoardPeakDeltaCommand = value;
                RaisePropertyChanged(() => this.ReadMainBoardPeakDeltaCommand);
            }
        }


        public ReactiveCommand WriteMainBoardPeakDeltaCommand
        {
            get
            {
                return this.writeMainBoardPeakDeltaCommand;
            }

            set
            {
                if (object.Equals(this.writeMainBoardPeakDeltaCommand, value))
                {
                    return;
                }

                this.writeMainBoardPeakDeltaCommand = value;
                RaisePropertyChanged(() => this.WriteMainBoardPeakDeltaCommand);
            }
        }

        ushort mainBoardAfterShockLeft;

        public ushort MainBoardAfterShockLeft
        {
            get
            {
                return this.mainBoardAfterShockLeft;
            }

            set
            {
                if (this.mainBoardAfterShockLeft == value)
                {
                    return;
                }

                this.mainBoardAfterShockLeft = value;
                this.RaisePropertyChanged(() => this.MainBoardAfterShockLeft);
            }
        }

        public ReactiveCommand ReadMainBoardAfterShockLeftCommand
        {
            get
            {
                return this.readMainBoardAfterShockLeftCommand;
            }

            set
            {
                if (object.Equals(this.readMainBoardAfterShockLeftCommand, value))
                {
                    return;
                }

                this.readMainBoardAfterShockLeftCommand = value;
                RaisePropertyChanged(() => this.ReadMainBoardAfterShockLeftCommand);
            }
        }

        public ReactiveCommand WriteMainBoardAfterShockLeftCommand
        {
            get
            {
                return this.writeMainBoardAfterShockLeftCommand;
            }

            set
            {
                if (object.Equals(this.writeMainBoardAfterShockLeftCommand, value))
                {
                    return;
                }

                this.writeMainBoardAfterShockLeftCommand = value;
                RaisePropertyChanged(() => this.WriteMainBoardAfterShockLeftCommand);
            }
        }

        ushort mainBoardAfterShockRight;

        public ushort MainBoardAfterShockRight
        {
            get
            {
                return this.mainBoardAfterShockRight;
            }

            set
            {
                if (this.mainBoardAfterShockRight == value)
                {
                    return;
                }

                this.mainBoardAfterShockRight = value;
                this.RaisePropertyChanged(() => this.MainBoardAfterShockRight);
            }
        }

        public ReactiveCommand ReadMainBoardAfterShockRightCommand
        {
            get
            {
                return this.readMainBoardAfterShockRightCommand;
            }

            set
            {
                if (object.Equals(this.readMainBoardAfterShockRightCommand, value))
                {
                    return;
                }

                this.readMainBoardAfterShockRightCommand = value;
                RaisePropertyChanged(() => this.ReadMainBoardAfterShockRightCommand);
            }
        }

        public ReactiveCommand WriteMainBoardAfterShockRightCommand
        {
            get
            {
                return this.writeMainBoardAfterShockRightCommand;
            }

            set
            {
                if (object.Equals(this.writeMainBoardAfterShockRightCommand, value))
                {
                    return;
                }

                this.writeMainBoardAfterShockRightCommand = value;
                RaisePropertyChanged(() => this.WriteMainBoardAfterShockRightCommand);
            }
        }

        ushort mainBoardEndIndexPowerTh;

        public ushort MainBoardEndIndexPowerTh
        {
            get
            {
                return this.mainBoardEndIndexPowerTh;
            }

            set
            {
                if (this.mainBoardEndIndexPowerTh == value)
                {
                    return;
                }

                this.mainBoardEndIndexPowerTh = value;
                this.RaisePropertyChanged(() => this.MainBoardEndIndexPowerTh);
            }
        }

        public ReactiveCommand ReadMainBoardEndIndexPowerThCommand
        {
            get
            {
                return this.readMainBoardEndIndexPowerThCommand;
            }

            set
            {
                if (object.Equals(this.readMainBoardEndIndexPowerThCommand, value))
                {
                    return;
                }

                this.readMainBoardEndIndexPowerThCommand = value;
                RaisePropertyChanged(() => this.ReadMainBoardEndIndexPowerThCommand);
            }
        }

        public ReactiveCommand WriteMainBoardEndIndexPowerThCommand
        {
            get
            {
                return this.writeMainBoardEndIndexPowerThCommand;
            }

            set
            {
                if (object.Equals(this.writeMainBoardEndIndexPowerThCommand, value))
                {
                    return;
                }

                this.writeMainBoardEndIndexPowerThCommand = value;
                RaisePropertyChanged(() => this.WriteMainBoardEndIndexPowerThCommand);
            }
        }

        ushort mainBoardEndIndexTh;

        public ushort MainBoardEndIndexTh
        {
            get
            {
                return this.mainBoardEndIndexTh;
            }

            set
            {
                if (this.mainBoardEndIndexTh == value)
                {
                    return;
                }

                this.mainBoardEndIndexTh = value;
                this.RaisePropertyChanged(() => this.MainBoardEndIndexTh);
            }
        }

        public ReactiveCommand ReadMainBoardEndIndexThCommand
        {
            get
            {
                return this.readMainBoardEndIndexThCommand;
            }

            set
            {
                if (object.Equals(this.readMainBoardEndIndexThCommand, value))
                {
                    return;
                }

                this.readMainBoardEndIndexThCommand = value;
                RaisePropertyChanged(() => this.ReadMainBoardEndIndexThCommand);
            }
        }

        public ReactiveCommand WriteMainBoardEndIndexThCommand
        {
            get
            {
                return this.writeMainBoardEndIndexThCommand;
            }

            set
            {
                if (object.Equals(this.writeMainBoardEndIndexThCommand, value))
                {
                    return;
                }

                this.writeMainBoardEndIndexThCommand = value;
                RaisePropertyChanged(() => this.WriteMainBoardEndIndexThCommand);
            }
        }

        float mainBoardPowerAdjustStepRatio;

        public float MainBoardPowerAdjustStepRatio
        {
            get
            {
                return this.mainBoardPowerAdjustStepRatio;
            }

            set
            {
                if (this.mainBoardPowerAdjustStepRatio == value)
                {
                    return;
                }

                this.mainBoardPowerAdjustStepRatio = value;
                this.RaisePropertyChanged(() => this.MainBoardPowerAdjustStepRatio);
            }
        }

        public ReactiveCommand ReadMainBoardPowerAdjustStepRatioCommand
        {
            get
            {
                return this.readMainBoardPowerAdjustStepRatioCommand;
            }

            set
            {
                if (object.Equals(this.readMainBoardPowerAdjustStepRatioCommand, value))
                {
                    return;
                }

                this.readMainBoardPowerAdjustStepRatioCommand = value;
                RaisePropertyChanged(() => this.ReadMainBoardPowerAdjustStepRatioCommand);
            }
        }

        public ReactiveCommand WriteMainBoardPowerAdjustStepRatioCommand
        {
            get
            {
                return this.writeMainBoardPowerAdjustStepRatioCommand;
            }

            set
            {
                if (object.Equals(this.writeMainBoardPowerAdjustStepRatioCommand, value))
                {
                    return;
                }

                this.writeMainBoardPowerAdjustStepRatioCommand = value;
                RaisePropertyChanged(() => this.WriteMainBoardPowerAdjustStepRatioCommand);
            }
        }

        float mainBoardTurstDistanceCm;

        public float MainBoardTurstDistanceCm
        {
            get
            {
                return this.mainBoardTurstDistanceCm;
            }

            set
            {
                if (this.mainBoardTurstDistanceCm == value)
                {
                    return;
                }

                this.mainBoardTurstDistanceCm = value;
                this.RaisePropertyChanged(() => this.MainBoardTurstDistanceCm);
            }
        }

        public ReactiveCommand ReadMainBoardTurstDistanceCmCommand
        {
            get
            {
                return this.readMainBoardTurstDistanceCmCommand;
            }

            set
            {
                if (object.Equals(this.readMainBoardTurstDistanceCmCommand, value))
                {
                    return;
                }

                this.readMainBoardTurstDistanceCmCommand = value;
                RaisePropertyChanged(() => this.ReadMainBoardTurstDistanceCmCommand);
            }
        }

        public ReactiveCommand WriteMainBoardTurstDistanceCmCommand
        {
            get
            {
                return this.writeMainBoardTurstDistanceCmCommand;
            }

            set
            {
                if (object.Equals(this.writeMainBoardTurstDistanceCmCommand, value))
                {
                    return;
                }

                this.writeMainBoardTurstDistanceCmCommand = value;
                RaisePropertyChanged(() => this.WriteMainBoardTurstDistanceCmCommand);
            }
        }

        ushort mainBoardFixVolSetting;

        public ushort MainBoardFixVolSetting
        {
            get
            {
                return this.mainBoardFixVolSetting;
            }

            set
            {
                if (this.mainBoardFixVolSetting == value)
                {
                    return;
                }

                this.mainBoardFixVolSetting = value;
                this.RaisePropertyChanged(() => this.MainBoardFixVolSetting);
            }
        }

        public ReactiveCommand ReadMainBoardFixVolSettingCommand
        {
            get
            {
                return this.readMainBoardFixVolSettingCommand;
            }

            set
            {
                if (object.Equals(this.readMainBoardFixVolSettingCommand, value))
                {
                    return;
                }

                this.readMainBoardFixVolSettingCommand = value;
                RaisePropertyChanged(() => this.ReadMainBoardFixVolSettingCommand);
            }
        }

        public ReactiveCommand WriteMainBoardFixVolSettingCommand
        {
            get
            {
                return this.writeMainBoardFixVolSettingCommand;
            }

            set
            {
                if (object.Equals(this.writeMainBoardFixVolSettingCommand, value))
                {
                    return;
                }

                this.writeMainBoardFixVolSettingCommand = value;
                RaisePropertyChanged(() => this.WriteMainBoardFixVolSettingCommand);
            }
        }

        ushort mainBoardAutoEnergyAdjust;

        public ushort MainBoardAutoEnergyAdjust
        {
            get
            {
                return this.mainBoardAutoEnergyAdjust;
            }

            set
            {
                if (this.mainBoardAutoEnergyAdjust == value)
                {
                    return;
                }

                this.mainBoardAutoEnergyAdjust = value;
                this.RaisePropertyChanged(() => this.MainBoardAutoEnergyAdjust);
            }
        }

        public ReactiveCommand WriteMainBoardAutoEnergyAdjustCommand
        {
            get
            {
                return this.writeMainBoardAutoEnergyAdjustCommand;
            }

            set
            {
                if (object.Equals(this.writeMainBoardAutoEnergyAdjustCommand, value))
                {
                    return;
                }

                this.writeMainBoardAutoEnergyAdjustCommand = value;
                RaisePropertyChanged(() => this.WriteMainBoardAutoEnergyAdjustCommand);
            }
        }

        ushort mainBoardNumPulses;

        public ushort MainBoardNumPulses
        {
            get
            {
                return this.mainBoardNumPulses;
            }

            set
            {
                if (this.mainBoardNumPulses == value)
                {
                    return;
                }

                this.mainBoardNumPulses = value;
                this.RaisePropertyChanged(() => this.MainBoardNumPulses);
            }
        }

        public ReactiveCommand WriteMainBoardNumPulsesCommand
        {
            get
            {
                return this.writeMainBoardNumPulsesCommand;
            }

            set
            {
                if (object.Equals(this.writeMainBoardNumPulsesCommand, value))
                {
                    return;
                }

                this.writeMainBoardNumPulsesCommand = value;
                RaisePropertyChanged(() => this.WriteMainBoardNumPulsesCommand);
            }
        }

        /// <summary>
        /// The same value as the literal 23205 used in GetVolumeListinfo and
        /// SetVolumeListEnableFlag (0x5a65 = 23205).
        /// </summary>
        public const ushort VolumeEnableFlag = 0x5a65;

        /// <summary>
        /// The last enable word read or sent. It is a public field, so it raises no notification;
        /// the displayed state is SVolumeEnable.
        /// </summary>
        public ushort VolumeListEnable;

        string svolumeEnable;

        public string SVolumeEnable
        {
            get
            {
                return this.svolumeEnable;
            }
            set
            {
                if (string.Equals(this.svolumeEnable, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.svolumeEnable = value;
                this.RaisePropertyChanged(() => this.SVolumeEnable);
            }
        }

        /// <summary>
        /// Starts as "Enable" so the toggle button has a label before the first header read.
        /// </summary>
        string sEnableVolumeButtontContent = "Enable";

        public string SEnableVolumeButtontContent
        {
            get
            {
                return this.sEnableVolumeButtontContent;
            }
            set
            {
                if (string.Equals(this.sEnableVolumeButtontContent, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.sEnableVolumeButtontContent = value;
                this.RaisePropertyChanged(() => this.SEnableVolumeButtontContent);
            }
        }

        ushort volumeListItemNum;

        /// <summary>
        /// Row count from the device header. SetVolumeList also uses it to hold the count being
        /// sent, so after a successful write it equals VolumeList.Count.
        /// </summary>
        public ushort VolumeListItemNum
        {
            get
            {
                return this.volumeListItemNum;
            }
            set
            {
                if (this.volumeListItemNum == value)
                {
                    return;
                }
                this.volumeListItemNum = value;
                RaisePropertyChanged(() => this.VolumeListItemNum);
            }
        }

        ReactiveList<VolumeListItem> volumeList;

        /// <summary>
        /// Rows bound to the grid, numbered from 1. The read and edit methods keep it in step with
        /// VolumeListTable by rebuilding it after each change.
        /// </summary>
        public ReactiveList<VolumeListItem> VolumeList
        {
            get
            {
                return this.volumeList;
            }
            set
            {
                if (object.Equals(this.volumeList, value))
                {
                    return;
                }
                this.volumeList = value;
                this.RaisePropertyChanged(() => this.VolumeList);
            }
        }
        public ReactiveCommand ReadVolumeInfoCommand
        {
            get
            {
                return this.readVolumeInfoCommand;
            }
            set
            {
                if (object.Equals(this.readVolumeInfoCommand, value))
                {
                    return;
                }
                this.readVolumeInfoCommand = value;
                RaisePropertyChanged(() => this.ReadVolumeInfoCommand);
            }
        }
        /// <summary>
        /// Array form of the list in device order. It is null before any read or add and after the
        /// last row is deleted.
        /// </summary>
        public torsaTix.Model.LeveleSensorVolumeListItem[] VolumeListTable;

        public ReactiveCommand EnableVolumeListCommand
        {
            get
            {
                return this.enableVolumeListCommand;
            }
            set
            {
                if (object.Equals(this.enableVolumeListCommand, value))
                {
                    return;
                }
                this.enableVolumeListCommand = value;
                RaisePropertyChanged(() => this.EnableVolumeListCommand);
            }
        }

        ReactiveList<VolumeListItem> colorimetryDefaultMethodList;

        public ReactiveList<VolumeListItem> ColorimetryDefaultMethodList
        {
            get
            {
                return this.colorimetryDefaultMethodList;
            }
            set
            {
                if (object.Equals(this.colorimetryDefaultMethodList, value))
                {
                    return;
                }

                this.colorimetryDefaultMethodList = value;
                this.RaisePropertyChanged(() => this.ColorimetryDefaultMethodList);
            }
        }

        public ReactiveCommand ReadVolumeListCommand
        {
            get
            {
                return this.readVolumeListCommand;
            }
            set
            {
                if (object.Equals(this.readVolumeListCommand, value))
                {
                    return;
                }
                this.readVolumeListCommand = value;
                RaisePropertyChanged(() => this.ReadVolumeListCommand);
            }
        }

        public ReactiveCommand WriteVolumeListCommand
        {
            get
            {
                return this.writeVolumeListCommand;
            }
            set
            {
                if (object.Equals(this.writeVolumeListCommand, value))
                {
                    return;
                }
                this.writeVolumeListCommand = value;
                RaisePropertyChanged(() => this.WriteVolumeListCommand);
            }
        }

        public ReactiveCommand VolumeListAddOneCommand
        {
            get
            {
                return this.volumeListAddOneCommand;
            }
            set
            {
                if (object.Equals(this.volumeListAddOneCommand, value))
                {
                    return;
                }

                this.volumeListAddOneCommand = value;
                RaisePropertyChanged(() => this.VolumeListAddOneCommand);
            }
        }

        public ReactiveCommand VolumeListDeleteOneCommand
        {
            get
            {
                return this.volumeListDeleteOneCommand;
            }
            set
            {
                if (object.Equals(this.volumeListDeleteOneCommand, value))
                {
                    return;
                }

                this.volumeListDeleteOneCommand = value;
                RaisePropertyChanged(() => this.VolumeListDeleteOneCommand);
            }
        }

        public ReactiveCommand ReadMeasureInfoCommand
        {
            get
            {
                return this.readMeasureInfoCommand;
            }

            set
            {
                if (object.Equals(this.readMeasureInfoCommand, value))
                {
                    return;
                }

                this.readMeasureInfoCommand = value;
                RaisePropertyChanged(() => this.ReadMeasureInfoCommand);
            }
        }

        float measureDis;

        /// <summary>
        /// Live values from GetMeasureInfo, display only, together with the five measure properties
        /// that follow.
        /// </summary>
        public float MeasureDis
        {
            get
            {
                return this.measureDis;
            }
            set
            {
                if (this.measureDis == value)
                {
                    return;
                }

                this.measureDis = value;
                this.RaisePropertyChanged(() => this.MeasureDis);
            }
        }

        float measureLevel;

        public float MeasureLevel
        {
            get
            {
                return this.measureLevel;
            }
            set
            {
                if (this.measureLevel == value)
                {
                    return;
                }

                this.measureLevel = value;
                this.RaisePropertyChanged(() => this.MeasureLevel);
            }
        }

        float measureVolume;

        public float MeasureVolume
        {
            get
            {
                return this.measureVolume;
            }
            set
            {
                if (this.measureVolume == value)
                {
                    return;
                }

                this.measureVolume = value;
                this.RaisePropertyChanged(() => this.MeasureVolume);
            }
        }

        float measureUsageVolume;

        public float MeasureUsageVolume
        {
            get
            {
                return this.measureUsageVolume;
            }
            set
            {
                if (this.measureUsageVolume == value)
                {
                    return;
                }

                this.measureUsageVolume = value;
                this.RaisePropertyChanged(() => this.MeasureUsageVolume);
            }
        }

        float measureCurrentHex;

        public float MeasureCurrentHex
        {
            get
            {
                return this.measureCurrentHex;
            }
            set
            {
                if (this.measureCurrentHex == value)
                {
                    return;
                }

                this.measureCurrentHex = value;
                this.RaisePropertyChanged(() => this.MeasureCurrentHex);
            }
        }

        float measureCurrentmA;

        public float MeasureCurrentmA
        {
            get
            {
                return this.measureCurrentmA;
            }
            set
            {
                if (this.measureCurrentmA == value)
                {
                    return;
                }

                this.measureCurrentmA = value;
                this.RaisePropertyChanged(() => this.MeasureCurrentmA);
            }
        }

        string message;

        /// <summary>
        /// The log shown to the user. Every operation appends a line that starts with
        /// Environment.NewLine, so the text begins with a line break and only grows; nothing in
        /// this class trims it. Each append changes the string, so every append raises a
        /// notification.
        /// </summary>
        public string Message
        {
            get
            {
                return this.message;
            }
            set
            {
                if (string.Equals(this.message, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.message = value;
                this.RaisePropertyChanged(() => this.Message);
            }
        }
        /// <summary>
        /// Unit codes that SetUnitFlag and GetSensorParameters use, written there as the same
        /// literal numbers.
        /// </summary>
        public const byte Unit_Flag_Inch_Gal = 0x10;
        public const byte Unit_Flag_m_L = 0x11;
        public const byte Unit_Flag_cm_L = 0x12;

        /// <summary>
        /// Words per stored measurement group: 8448 * 2 = 16896 ushorts. _ReadMeasureData keeps
        /// this total in a ushort, which fits below 65535.
        /// </summary>
        public const int DataPackSize = 8448 * 2;

        /// <summary>
        /// Number of groups to store and read. It starts at 1, the lowest value DataNumChange
        /// allows.
        /// </summary>
        ushort dataNum = 1;

        /// <summary>
        /// The setter itself does not clamp. DataNumChange keeps the value within the six
        /// MeasureData slots.
        /// </summary>
        public ushort DataNum
        {
            get
            {
                return this.dataNum;
            }
            set
            {
                if (this.dataNum == value)
                {
                    return;
                }

                this.dataNum = value;
                RaisePropertyChanged(() => this.DataNum);
            }
        }

        /// <summary>
        /// Clamps DataNum to 1..6, the number of rows MeasureData holds. For example, 9 becomes 6,
        /// 0 becomes 1 and 4 is kept. Since DataNum is a ushort, the &lt;= 0 test only matches 0.
        /// </summary>
        public void DataNumChange()
        {
            if (DataNum > 6)
            {
                DataNum = 6;
            }
            else if (DataNum <= 0)
            {
                DataNum = 1;
            }
        }

        public ReactiveCommand DataStartCommand
        {
            get
            {
                return this.dataStartCommand;
            }
            set
            {
                if (object.Equals(this.dataStartCommand, value))
                {
                    return;
                }
                this.dataStartCommand = value;
                RaisePropertyChanged(() => this.DataStartCommand);
            }
        }

        public ReactiveCommand Data4096StartCommand
        {
            get
            {
                return this.data4096StartCommand;
            }
            set
            {
                if (object.Equals(this.data4096StartCommand, value))
                {
                    return;
                }
                this.data4096StartCommand = value;
                RaisePropertyChanged(() => this.Data4096StartCommand);
            }
        }

        /// <summary>
        /// Rows are allocated lazily: the standard path makes 16896-word rows and the 4096 path
        /// makes 4096-word rows. A row keeps the size it got first unless _ReadMeasureData grows
        /// it. The save methods copy every row, so rows not read in this session hold zeros or data
        /// from an earlier read.
        /// </summary>
        UInt16[][] MeasureData = new UInt16[6][]; //测量的数据   LS202存了6组数据

        /// <summary>
        /// Prepares buffers and asks the device to store DataNum groups. The data is fetched later
        /// with the read commands. The power-off time is raised to at least 3600 and written before
        /// the start request: for example, 600 becomes 3600, while 7200 is left alone.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> StartMeasureData()
        {
            // Read Measure data 
            if (MeasureData == null)
            {
                MeasureData = new ushort[6][];
            }
            for (int i = 0; i < MeasureData.Length; i++)
            {
                if (MeasureData[i] == null)
                {
                    MeasureData[i] = new ushort[DataPackSize];
                }
            }

            // The change is also visible on screen, because it goes through the SysPowerOffTime
            // property.
            if (SysPowerOffTime < 3600)
            {
                SysPowerOffTime = 3600;
                await SetSysPowerOffTime();
            }

            // The start request goes out even if the power-off write failed, since that result
            // only reaches Message.
            bool rt = await this._sfcMaster.StartStoreData(DataNum);
            if (!rt)
            {
                Message += Environment.NewLine + "Start to save measuring data failed!";
            }
            else
            {
                Message += Environment.NewLine + "Start to save measuring data success!";
            }
            return rt;
        }

        /// <summary>
        /// Same steps as StartMeasureData, but missing rows are allocated at 4096 words and the
        /// device is asked for the 4096 form. Rows already allocated keep their size.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> StartMeasureData4096()
        {
            int data_size = 4096;
            // Read Measure data 
            if (MeasureData == null)
            {
                MeasureData = new ushort[6][];
            }
            for (int i = 0; i < MeasureData.Length; i++)
            {
                if (MeasureData[i] == null)
                {
                    MeasureData[i] = new ushort[data_size];
                }
            }

            if (SysPowerOffTime < 3600)
            {
                SysPowerOffTime = 3600;
                await SetSysPowerOffTime();
            }

            bool rt = await this._sfcMaster.StartStoreData4096(DataNum);
            if (!rt)
            {
                Message += Environment.NewLine + "Start to save measuring data4096 failed!";
            }
            else
            {
                Message += Environment.NewLine + "Start to save measuring data4096 success!";
            }
            return rt;
        }

        /// <summary>
        /// Pulls one stored group into MeasureData[index] in chunks of at most 50 registers,
        /// setting the device read address before each chunk. 16896 words take 337 full chunks and
        /// one chunk of 46. It returns null on any failed step. On success it returns a separate
        /// array of the same size; callers use only whether it is null and read the data from
        /// MeasureData.
        /// </summary>
        public async System.Threading.Tasks.Task<ushort[]> _ReadMeasureData(ushort index)
        {
            ushort pkt_len_total = DataPackSize;
            ushort[] Reg = new ushort[pkt_len_total];
            // Grows the row when the 4096 path allocated it smaller, so the full read fits. A row
            // replaced here loses its earlier contents.
            if (MeasureData[index] == null || MeasureData[index].Length < pkt_len_total)
            {
                MeasureData[index] = new ushort[pkt_len_total];
            }

            int Percent = 0;
            int PercentOld = 0;
            int rxlen = 0;

            // let's transfer the contents of the packet in steps of 50 registers.
            rxlen = 0;      // start at offset 0 of buffer.
            // Each pass moves one chunk. rxlen counts the words received and is also the device
            // offset of the next chunk.
            while (rxlen < pkt_len_total)
            {
                // see if we have to do less than 50 registers this round
                int pack;
                if ((pkt_len_total - rxlen) > 50)
                {
                    pack = 50;
                }
                else
                {
                    pack = (pkt_len_total - rxlen);  // if so, just do the remainder.
                }

                // The offset stays below 16896, so the ushort cast is exact.
                ushort offset = (ushort)rxlen;

                // Each chunk is two requests, address then read. A failure in either returns null
                // and leaves the row partly filled with the chunks received so far.
                if (!await this._sfcMaster.DataSetAddr(index, (uint)offset))
                {
                    return null;
                }

                // Only the first pack entries are copied, so a non-null buffer must hold at least
                // that many words.
                ushort[] ReadBUf = await this._sfcMaster.ReadMeasureData(index, (ushort)pack);
                if (ReadBUf != null)
                {
                    for (int i = 0; i < pack; i++)
                    {
                        MeasureData[index][offset + i] = ReadBUf[i];
                    }
                }
                else
                {
                    return null;
                }

                rxlen = rxlen + pack;
                // Integer percentage, reported only when it rises. With 16896 words, the first
                // line, 1%, appears after the fourth chunk (200 * 100 / 16896 = 1), and 100% after
                // the last.
                Percent = rxlen * 100 / pkt_len_total;

                if (Percent > PercentOld)
                {
                    PercentOld = Percent;
                    Message += Environment.NewLine + PercentOld.ToString() + "%";
                }
            }

            return Reg;
        }

        /// <summary>
        /// Same chunked transfer for 4096 words: 81 chunks of 50 and one of 46. Here the percentage
        /// rises on every chunk, starting at 1% after the first (50 * 100 / 4096 = 1). It writes
        /// into MeasureData[index] without resizing, so the row must already hold 4096 words.
        /// MeasureData4096ReadOne allocates missing rows at that size.
        /// </summary>
        public async System.Threading.Tasks.Task<ushort[]> _ReadMeasureData4096(ushort index)
        {
            ushort pkt_len_total = 4096;
            ushort[] Reg = new ushort[pkt_len_total];

            int Percent = 0;
            int PercentOld = 0;
            int rxlen = 0;

            // let's transfer the contents of the packet in steps of 50 registers.
            rxlen = 0;      // start at offset 0 of buffer.
            while (rxlen < pkt_len_total)
            {
                // see if we have to do less than 50 registers this round
                int pack;
                if ((pkt_len_total - rxlen) > 50)
                {
                    pack = 50;
                }
                else
                {
                    pack = (pkt_len_total - rxlen);  // if so, just do the remainder.
                }

                ushort offset = (ushort)rxlen;

                // As in the standard path, a failed address or read ends the transfer with null.
                if (!await this._sfcMaster.DataSetAddr(index, (uint)offset))
                {
                    return null;
                }

                ushort[] ReadBUf = await this._sfcMaster.ReadMeasureData(index, (ushort)pack);
                if (ReadBUf != null)
                {
                    for (int i = 0; i < pack; i++)
                    {
                        MeasureData[index][offset + i] = ReadBUf[i];
                    }
                }
                else
                {
                    return null;
                }

                rxlen = rxlen + pack;
                Percent = rxlen * 100 / pkt_len_total;

                if (Percent > PercentOld)
                {
                    PercentOld = Percent;
                    Message += Environment.NewLine + PercentOld.ToString() + "%";
                }
            }

            return Reg;
        }

        

        public ReactiveCommand DataReadOneCommand
        {
            get
            {
                return this.dataReadOneCommand;
            }
            set
            {
                if (object.Equals(this.dataReadOneCommand, value))
                {
                    return;
                }
                this.dataReadOneCommand = value;
                RaisePropertyChanged(() => this.DataReadOneCommand);
            }
        }

        ushort dataReadIndex;

        /// <summary>
        /// Zero-based group index used by the single-read commands and recorded as Index in the
        /// CSV.
        /// </summary>
        public ushort DataReadIndex
        {
            get
            {
                return this.dataReadIndex;
            }
            set
            {
                if (this.dataReadIndex == value)
                {
                    return;
                }

                this.dataReadIndex = value;
                RaisePropertyChanged(() => this.DataReadIndex);
            }
        }

        /// <summary>
        /// Reads the group at DataReadIndex, allocates any missing rows, and then saves a CSV of
        /// all rows. MeasureDataSave runs after every successful group, so MeasureDataReadAll calls
        /// it once per group read.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> MeasureDataReadOne()
        {
            // Clamps the index to DataNum - 1; for example, with DataNum 3 an index of 5 becomes
            // 2. This relies on DataNum being at least 1.
            if (DataReadIndex >= DataNum)
            {
                DataReadIndex = (ushort)(DataNum - 1);
            }
            // Read Measure data 
            if (MeasureData == null)
            {
                MeasureData = new ushort[6][];
            }
            for (int i = 0; i < MeasureData.Length; i++)
            {
                if (MeasureData[i] == null)
                {
                    MeasureData[i] = new ushort[DataPackSize];
                }
            }

            Message += Environment.NewLine + "Start to read  measuring data ...";
            // Only the null test of the returned array matters; the data itself sits in
            // MeasureData.
            if ((await this._ReadMeasureData(DataReadIndex)) != null)
            {
                Message += Environment.NewLine + "Read measuring data success!";
            }
            else
            {
                Message += Environment.NewLine + "Read measuring data failed!";
                return false;
            }
            // Its result is not checked; the method reports true once the read has succeeded.
            this.MeasureDataSave();
            return true;
        }

        /// <summary>
        /// Counterpart for 4096-word groups. It clamps the index the same way, allocates missing
        /// rows at 4096 words, and saves through MeasureData4096Save.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> MeasureData4096ReadOne()
        {
            int data_size = 4096;
            if (DataReadIndex >= DataNum)
            {
                DataReadIndex = (ushort)(DataNum - 1);
            }
            // Read Measure data 
            if (MeasureData == null)
            {
                MeasureData = new ushort[6][];
            }
            for (int i = 0; i < MeasureData.Length; i++)
            {
                if (MeasureData[i] == null)
                {
                    MeasureData[i] = new ushort[data_size];
                }
            }

            Message += Environment.NewLine + "Start to read  measuring data4096 ...";
            if ((await this._ReadMeasureData4096(DataReadIndex)) != null)
            {
                Message += Environment.NewLine + "Read measuring data success!";
            }
            else
            {
                Message += Environment.NewLine + "Read measuring data failed!";
                return false;
            }
            this.MeasureData4096Save();
            return true;
        }

        /// <summary>
        /// Reads groups 0 to DataNum - 1 in order at the standard size and stops at the first
        /// failure. DataReadIndex is reset to 0 afterwards in either case. The result is that of
        /// the last read attempted, and it is false when DataNum is 0 and the loop does not run.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> MeasureDataReadAll()
        {
            bool result = false;
            DataReadIndex = 0;
            // Each pass calls MeasureDataReadOne, which may clamp DataReadIndex and which saves a
            // CSV after each success.
            while (DataReadIndex < DataNum)
            {
                result = await this.MeasureDataReadOne();
                if (!result)
                {
                    break;
                }
                DataReadIndex++;
            }
            // The reset leaves the single-read index at the first group for the next manual read.
            DataReadIndex = 0;
            return result;
        }

        public ReactiveCommand Data4096ReadOneCommand
        {
            get
            {
                return this.data4096ReadOneCommand;
            }
            set
            {
                if (object.Equals(this.data4096ReadOneCommand, value))
                {
                    return;
                }
                this.data4096ReadOneCommand = value;
                RaisePropertyChanged(() => this.Data4096ReadOneCommand);
            }
        }

        public ReactiveCommand DataReadAllCommand
        {
            get
            {
                return this.dataReadAllCommand;
            }
            set
            {
                if (object.Equals(this.dataReadAllCommand, value))
                {
                    return;
                }
                this.dataReadAllCommand = value;
                RaisePropertyChanged(() => this.DataReadAllCommand);
            }
        }

        /// <summary>
        /// Copies every MeasureData row into a new CsvLS202Data record and hands it to the CSV
        /// writer. Each row must already be allocated, which the start and read methods do. Target
        /// rows are DataPackSize long, so rows from either read path fit.
        /// </summary>
        public bool MeasureDataSave()
        {
            if (MeasureData == null)
            {
                Message += Environment.NewLine + "Please read data first!";
                return false;
            }
            // A new record each call, so nothing from a previous save carries over.
            CsvLS202Data cData = new CsvLS202Data();

            cData.PN = SysProductNumber;
            cData.SN = SysSerial;
            cData.MAC = this._sfcMaster.macAddress;
            // Minute resolution, in the form yyyyMMdd-HHmm, for example year, month and day
            // followed by a dash and hour and minute.
            cData.time = DateTime.Now.ToString("yyyyMMdd-HHmm");
            cData.Index = DataReadIndex;

            // If the new record has no Data array, one is made with one row per MeasureData row,
            // six here, each DataPackSize words long.
            if (cData.Data == null)
            {
                cData.Data = new ushort[MeasureData.Length][];
            }
            for (int i = 0; i < cData.Data.Length; i++)
            {
                if (cData.Data[i] == null)
                {
                    cData.Data[i] = new ushort[DataPackSize];
                }
            }

            // Copies each source row in full. A 4096-word row fills only the start of its target
            // row, and the remaining words stay zero.
            for (int i = 0; i < MeasureData.Length; i++)
            {
                for (int j = 0; j < MeasureData[i].Length; j++)
                {
                    cData.Data[i][j] = MeasureData[i][j];
                }
            }

            // The data is handed over after the copy. The success line follows without a separate
            // result check here.
            this.CsvLS202MeasureDataSave(cData);
            Message += Environment.NewLine + "Save data as Csv file success!";
            return true;
        }

        /// <summary>
        /// Same as MeasureDataSave, but the target rows are 4096 words and it saves through the
        /// 4096 CSV writer.
        /// </summary>
        public bool MeasureData4096Save()
        {
            int data_size = 4096;
            if (MeasureData == null)
            {
                Message += Environment.NewLine + "Please read data first!";
                return false;
            }
            CsvLS202Data cData = new CsvLS202Data();

            cData.PN = SysProductNumber;
            cData.SN = SysSerial;
            cData.MAC = this._sfcMaster.macAddress;
            cData.time = DateTime.Now.ToString("yyyyMMdd-HHmm");
            cData.Index = DataReadIndex;

            if (cData.Data == null)
            {
                cData.Data = new ushort[MeasureData.Length][];
            }
            for (int i = 0; i < cData.Data.Length; i++)
            {
                if (cData.Data[i] == null)
                {
                    cData.Data[i] = new ushort[data_size];
                }
            }

            for (int i = 0; i < MeasureData.Length; i++)
            {
                // Copies at most 4096 words per row, so rows filled by the standard path are cut
                // to their first 4096 words.
                for (int j = 0; j < Math.Min(MeasureData[i].Length, data_size); j++)
                {
                    cData.Data[i][j] = MeasureData[i][j];
                }
            }

            this.CsvLS202MeasureData4096Save(cData);
            Message += Environment.NewLine + "Save data4096 as Csv file success!";
            return true;
        }

        public ReactiveCommand DataShowCurveCommad
        {
            get
            {
                return this.dataShowCurveCommad;
            }
            set
            {
                if (object.Equals(this.dataShowCurveCommad, value))
                {
                    return;
                }
                this.dataShowCurveCommad = value;
                RaisePropertyChanged(() => this.DataShowCurveCommad);
            }
        }

        ushort dataShowIndex;

        public ushort DataShowIndex
        {
            get
            {
                return this.dataShowIndex;
            }
            set
            {
                if (this.dataShowIndex == value)
                {
                    return;
                }

                this.dataShowIndex = value;
                RaisePropertyChanged(() => this.DataShowIndex);
            }
        }

        public ReactiveCommand DataSaveCsvCommad
        {
            get
            {
                return this.dataSaveCsvCommad;
            }
            set
            {
                if (object.Equals(this.dataSaveCsvCommad, value))
                {
                    return;
                }
                this.dataSaveCsvCommad = value;
                RaisePropertyChanged(() => this.DataSaveCsvCommad);
            }
        }
    }
}
