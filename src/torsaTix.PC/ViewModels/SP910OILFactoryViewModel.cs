/*
 * Drives a factory-settings tab for a device reached through a Modbus RTU master. Each UI command
 * runs an async method that calls the master, appends a result line to Message, and copies any
 * returned data into change-notifying properties for the view. Curve data comes in two parallel
 * sets, chosen by the boolean first argument of the master's curve calls: true for the 24mm set
 * and false for the 16mm set. Each set has its own cache array, selected-curve index and group of
 * editor properties. Reads fill both the cache slot and the editor properties, while writes build
 * a new curve object from the editor properties and update the cache only when the device accepts
 * it. Cache slots stay null until OnLoaded or a read, write or clear fills them, and the selection
 * redraw and write-to-all steps work only from what is stored there.
 */
using System;
using System.Threading.Tasks;
using ReactiveUI;
using torsaTix.Core;
using torsaTix.Modbus;
using torsaTix.Model;

namespace torsaTix.PC.ViewModels
{
    /// <summary>
    /// Tab view model shown under the title "Factory". It inherits the connection from
    /// ModbusDeviceTabViewModel, and in this class every device exchange goes through _sfcMaster.
    /// </summary>
    internal class SP910OILFactoryViewModel : ModbusDeviceTabViewModel
    {
        /// <summary>
        /// The base class's master cast to the SP910OIL type. It is null when the base master is of
        /// another type, and then the methods that test it return early.
        /// </summary>
        private SP910OILModbusRtuMaster _sfcMaster;
        /// <summary>
        /// Public field that receives the constructor's device argument unchanged. Nothing in this
        /// class reads it after construction.
        /// </summary>
        public ModbusRtuDevice Sp910ModbusDevice;
        /// <summary>
        /// Public field that receives the constructor's product id unchanged, alongside
        /// Sp910ModbusDevice.
        /// </summary>
        public ProductId Sp910Id;
        /// <summary>
        /// Guard so that OnLoaded runs its full read sequence once per instance. Later load events
        /// keep whatever values the properties already hold.
        /// </summary>
        private bool _loaded = false;

        /// <summary>
        /// Constructor.
        /// </summary>
        public SP910OILFactoryViewModel(ModbusRtuDevice modbusDevice, ProductId id)
            : base("Factory", modbusDevice, id)
        {
            // The 'as' cast yields null instead of throwing when ModbusRtuMaster is some other
            // master type. That is why several methods below test _sfcMaster before calling it.
            this._sfcMaster = ModbusRtuMaster as SP910OILModbusRtuMaster;
            this.Sp910ModbusDevice = modbusDevice;
            this.Sp910Id = id;

            // For the string-typed commands, the view's command parameter is handed to the method.
            // SetWorkStatus compares it with "factory", and SetSysChemtreatFlag compares it with
            // "true".
            this.SetWorkStatusCommand = ReactiveCommand.CreateFromTask<string>(SetWorkStatus);
            this.GetWorkStatusCommand = ReactiveCommand.CreateFromTask(GetWorkStatus);

            // System commands. Each setter sends one value held in a Sys* property, while
            // SysReadCommand refreshes all of them from the device.
            this.SysSetDeviceNameCommand = ReactiveCommand.CreateFromTask(SetSystemDeviceName);
            this.SysSetSerialCommand = ReactiveCommand.CreateFromTask(SetSystemSerial);
            this.SysSetHardVersionCommand = ReactiveCommand.CreateFromTask(SetSystemHardversion);
            this.SysSetChemtreatFlagCommand = ReactiveCommand.CreateFromTask<string>(SetSysChemtreatFlag);
            this.SysSetScreenOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysScreenOffTime);
            this.SysSetPowerOffTimeCommand = ReactiveCommand.CreateFromTask(SetSysPowerOffTime);
            this.SysSetPNCommand = ReactiveCommand.CreateFromTask(SetDevicePN);
            this.SysReadCommand = ReactiveCommand.CreateFromTask(GetSystemParameters);

            // The 24mm curve commands wrap methods returning Task<bool>, so the bool type argument
            // is the command's result. The wrapped methods take no parameter and act on whatever
            // Curve24mmCurIndex currently selects.
            this.Curve24mmReadOneCommand = ReactiveCommand.CreateFromTask<bool>(GetOne24mmCurve);
            this.Curve24mmWriteOneCommand = ReactiveCommand.CreateFromTask<bool>(SetOne24mmCurve);
            this.Curve24mmClearOneCommand = ReactiveCommand.CreateFromTask<bool>(ClearOne24mmCurve);
            this.Curve24mmClearAllCommand = ReactiveCommand.CreateFromTask<bool>(ClearAll24mmCurve);
            this.WriteCurrentToAll24Command = ReactiveCommand.CreateFromTask(SetCurrentToAll24mmCurve);
            this.Curve24mmReadPubCommand = ReactiveCommand.CreateFromTask(GetPub24mmPara);
            this.Curve24mmWritePubCommand = ReactiveCommand.CreateFromTask(SetPub24mmPara);
            this.Curve24mmZeroCommand = ReactiveCommand.CreateFromTask(ReadCurve24mmZero);
            this.Curve24mmMeasureCommand = ReactiveCommand.CreateFromTask(ReadCurve24mmMeasureValue);

            // The 16mm commands mirror the 24mm set one for one, targeting Curve16mm and
            // Curve16mmCurIndex instead.
            this.Curve16mmReadOneCommand = ReactiveCommand.CreateFromTask<bool>(GetOne16mmCurve);
            this.Curve16mmWriteOneCommand = ReactiveCommand.CreateFromTask<bool>(SetOne16mmCurve);
            this.Curve16mmClearOneCommand = ReactiveCommand.CreateFromTask<bool>(ClearOne16mmCurve);
            this.Curve16mmClearAllCommand = ReactiveCommand.CreateFromTask<bool>(ClearAll16mmCurve);
            this.WriteCurrentToAll16Command = ReactiveCommand.CreateFromTask(SetCurrentToAll16mmCurve);
            this.Curve16mmReadPubCommand = ReactiveCommand.CreateFromTask(GetPub16mmPara);
            this.Curve16mmWritePubCommand = ReactiveCommand.CreateFromTask(SetPub16mmPara);
            this.Curve16mmZeroCommand = ReactiveCommand.CreateFromTask(ReadCurve16mmZero);
            this.Curve16mmMeasureCommand = ReactiveCommand.CreateFromTask(ReadCurve16mmMeasureValue);
        }

        /// <summary>
        /// Called on tab load
        /// </summary>
        public async void OnLoaded()
        {
            // OnLoaded is async void, so its caller cannot await it, and its exceptions go to the
            // synchronization context rather than to the caller.
            if (_loaded == true)
                return;
            // The flag is set before the first await. A second load event arriving while the
            // sequence below is still running therefore also returns at the check above.
            _loaded = true;

            /* Get status */
            await GetWorkStatus();

            /* System */
            await GetSystemParameters();

            /* Curve */
            for (int i = 0; i < Curve24mm.Length; i++)
            {
                // Every slot first gets an empty curve object. A read that fails below then still
                // leaves a non-null entry for OnCurve24mmSelectionChanged and
                // SetCurrentToAll24mmCurve to work from.
                Curve24mm[i] = new SP910OIL_T_OiwCurve();
            }
            for (int i = 0; i < Curve24mm.Length; i++)
            {
                // Counts down from the last index to 0. Each successful read also overwrites the
                // shared editor properties, so the last read (index 0) leaves the editor showing
                // curve 0. For an array of 10, the order is 9, 8, ..., 0. _GetOne24mmCurve refuses
                // indexes above 9, so any slot past 9 keeps its empty object.
                Curve24mmCurIndex = (Curve24mm.Length - 1) - i;
                await GetOne24mmCurve();
            }
            // After the final pass the index already equals 0, so this assignment raises no change
            // notification.
            Curve24mmCurIndex = 0;/* Display the first curve */
            // The pub block is read after the curves. A failure there only adds a log line and
            // does not touch the cached curves.
            await GetPub24mmPara();

            /* 16mm */
            for (int i = 0; i < Curve16mm.Length; i++)
            {
                // Same pre-fill as for 24mm, so that failed 16mm reads leave empty objects rather
                // than null slots.
                Curve16mm[i] = new SP910OIL_T_OiwCurve();
            }
            for (int i = 0; i < Curve16mm.Length; i++)
            {
                // Same countdown, ending with curve 0 in the 16mm editor. _GetOne16mmCurve has no
                // 0–9 guard, so every slot up to Curve16mm.Length - 1 is requested from the
                // device.
                Curve16mmCurIndex = (Curve16mm.Length - 1) - i;
                await GetOne16mmCurve();
            }
            // Already 0 after the last pass, as on the 24mm side.
            Curve16mmCurIndex = 0;/* Display the first curve */
            // Reads the 16mm pub block last, so Curve16mmPub* reflect the device once loading
            // finishes.
            await GetPub16mmPara();
        }

        /// <summary>
        /// Set work status
        /// </summary>
        public async Task SetWorkStatus(string selection)
        {
            // Without a master the command does nothing, not even a log entry.
            if (_sfcMaster == null)
                return;
            // The master answers with a status string. Only the exact text "OK!" counts as success
            // below, and any other text is logged as it is.
            var res = await _sfcMaster.SetWorkStatus(selection);
            Message += Environment.NewLine + "Set " + selection + "work status " + res;

            if (res == "OK!")
            {
                // Any selection other than exactly "factory" is shown as user status. On a result
                // other than "OK!", WorkStatus keeps its previous text.
                if (selection == "factory")
                    WorkStatus = "Factory work status!";
                else
                    WorkStatus = "User work status!";
            }
        }

        /// <summary>
        /// Get work status
        /// </summary>
        public async Task GetWorkStatus()
        {
            // A null master skips both the read and the log entry.
            if (_sfcMaster != null)
            {
                var res = await _sfcMaster.GetWorkStatus();
                // WorkStatus takes the device's raw answer here, whereas SetWorkStatus writes
                // fixed texts. The same status can therefore appear with different wording
                // depending on which path set it last.
                WorkStatus = res;
                Message += Environment.NewLine + "Work status: " + res + "!";
            }
        }

        /// <summary>
        /// Set product number
        /// </summary>
        public async Task SetDevicePN()
        {
            // Takes the product number as currently bound in the view. The write below sends it to
            // the device as a uint.
            var pn = SysProductNumber;
            // The write result only selects the log line. Both paths then re-read every system
            // parameter, so SysProductNumber and the other Sys* values show what the device
            // actually stores rather than what was typed.
            if (!await _sfcMaster.SysSetProductNumber(pn))
            {
                Message += Environment.NewLine + "Set device Product Number failed!";
            }
            else
            {
                Message += Environment.NewLine + "Set device Product Number sucess!";
            }
            /* Read system parameters again */
            await GetSystemParameters();
        }

        /// <summary>
        /// Set system device name
        /// </summary>
        public async Task SetSystemDeviceName()
        {
            // Passes the bound device name string to the master unchanged, with success or failure
            // shown only in the log. No re-read follows, so the view keeps the typed text either
            // way.
            if (await _sfcMaster.SysSetDeviceName(SysDeviceName))
            {
                Message += Environment.NewLine + "Set device name success!";
            }
            else
            {
                Message += Environment.NewLine + "Set device name failed!";
            }
        }

        /// <summary>
        /// Set system serial
        /// </summary>
        public async Task SetSystemSerial()
        {
            // Sends SysSerial as bound. Like the device name, it is not re-read afterwards.
            if (await _sfcMaster.SysSetSerial(SysSerial))
            {
                Message += Environment.NewLine + "Set serial success!";
            }
            else
            {
                Message += Environment.NewLine + "Set serial failed!";
            }
        }

        /// <summary>
        /// Set system hardversion
        /// </summary>
        public async Task SetSystemHardversion()
        {
            // Sends SysHardVersion as bound. Like the device name, it is not re-read afterwards.
            if (await _sfcMaster.SysSetHardversion(SysHardVersion))
            {
                Message += Environment.NewLine + "Set hardversion success!";
            }
            else
            {
                Message += Environment.NewLine + "Set hardversion failed!";
            }
        }

        /// <summary>
        /// Set the sys screen off time
        /// </summary>
        public async Task SetSysScreenOffTime()
        {
            // Whatever SetScreenOffTimeAsync returns is appended to the log verbatim.
            // SysScreenOffTime keeps the typed value without a re-read.
            var res = await _sfcMaster.SetScreenOffTimeAsync(SysScreenOffTime);
            Message += Environment.NewLine + "Set screen off time " + res + "!";
        }

        /// <summary>
        /// Set the sys power off time
        /// </summary>
        public async Task SetSysPowerOffTime()
        {
            // Same pattern for the power-off time: the returned value is logged verbatim, and
            // SysPowerOffTime keeps the typed value.
            var res = await _sfcMaster.SetPowerOffTimeAsync(SysPowerOffTime);
            Message += Environment.NewLine + "Set power off time " + res + "!";
        }

        /// <summary>
        /// Set chemteat flag
        /// 
        /// @param isChemtreat = 
        /// 	true: Enable chemtreat indication
        /// 	false: Disable chemtreat indication
        /// </summary>
        public async Task SetSysChemtreatFlag(string isChemtreat)
        {
            // Only the exact lowercase text "true" enables the flag; "True", null or any other
            // parameter sends false. For example, a parameter of "TRUE" clears the flag and logs a
            // Clear message.
            bool flag = (isChemtreat == "true") ? true : false;
            bool res = await _sfcMaster.SysSetCtFlag(flag);
            // flag selects the Set or Clear wording and res selects success or failure, giving
            // four possible log lines. The flag's new state is not read back into SysIsChemtreat.
            if (flag != false)
            {
                if (res == true)
                {
                    Message += Environment.NewLine + "Set Chemtreat flag success!";
                }
                else
                {
                    Message += Environment.NewLine + "Set Chemtreat flag failed!";
                }
            }
            else
            {
                if (res == true)
                {
                    Message += Environment.NewLine + "Clear Chemtreat flag success!";
                }
                else
                {
                    Message += Environment.NewLine + "Clear Chemtreat flag failed!";
                }
            }
        }

        /// <summary>
        /// Get systemParamrters
        /// </summary>
        public async Task GetSystemParameters()
        {
            // A null master returns before anything is read, including the two timer values at the
            // end.
            if (_sfcMaster == null)
                return;

            // A null result means the block read failed. The branch below then skips every field
            // copy, but the method still goes on to the two timer reads.
            var parameter = await _sfcMaster.GetSystemParametersAsync();
            if (parameter == null)
            {
                Message += Environment.NewLine + "Read system parameter failed!";
            }
            else
            {
                Message += Environment.NewLine + "Read system parameter success!";

                // The four status words are plain public fields rather than notifying properties,
                // so assigning them raises no PropertyChanged.
                SysRunStatus = parameter.RunStatus;
                SysCommStatus = parameter.CommStatus;
                SysCalibStatus = parameter.CalibStatus;
                SysConfigStatus = parameter.ConfigStatus;

                // Goes through the notifying setter, which raises PropertyChanged only when the
                // number differs from the current one.
                SysProductNumber = parameter.ProductNumber;

                /* Get DeviceName */
                SysDeviceName = new string(parameter.DeviceName);
                // The name arrives as a fixed-size char array padded with NUL, and everything from
                // the first '\0' on is cut off. For example, {'A','B','\0','\0'} becomes "AB". An
                // array without any NUL is kept at its full length.
                int idx = SysDeviceName.IndexOf('\0');
                if (idx != -1)
                    SysDeviceName = SysDeviceName.Substring(0, idx);

                /* Get serial and hardware version string */
                SysSerial = new string(parameter.Serial);
                // Same NUL trimming as for the device name, reusing idx.
                idx = SysSerial.IndexOf('\0');
                if (idx != -1)
                    SysSerial = SysSerial.Substring(0, idx);

                // Hardware version text, trimmed at its first NUL in the same way.
                SysHardVersion = new string(parameter.HardVersion);
                idx = SysHardVersion.IndexOf('\0');
                if (idx != -1)
                    SysHardVersion = SysHardVersion.Substring(0, idx);

                // Software version, which has no setter command in this class and is only ever
                // filled from the device. It is trimmed the same way.
                SysSoftVersion = new string(parameter.SoftVersion);
                idx = SysSoftVersion.IndexOf('\0');
                if (idx != -1)
                    SysSoftVersion = SysSoftVersion.Substring(0, idx);

                // The chemtreat flag goes into a plain field, so no change notification is raised.
                SysIsChemtreat = parameter.IsChemtreat;
                // Copies word by word into the existing 7-slot SysRsv array, which relies on Rsv
                // holding at most 7 words. A shorter Rsv leaves the remaining slots with their old
                // values.
                for (int i = 0; i < parameter.Rsv.Length; i++)
                {
                    SysRsv[i] = parameter.Rsv[i];
                }
            }

            // The timers come from separate requests, made whether or not the block read
            // succeeded. Their results are assigned without any failure check.
            SysScreenOffTime = await _sfcMaster.GetScreenOffTimeAsync();
            SysPowerOffTime = await _sfcMaster.GetPowerOffTimeAsync();
        }

        /// <summary>
        /// Get One 24mm curve setting
        /// 
        /// @param Index = curve Index, 0 - 9.
        /// 	0: 400
        /// 	1: 2k
        /// 	2: 5k
        /// 	others: user defined
        /// </summary>
        public async Task<bool> _GetOne24mmCurve(int Index)
        {
            // Indexes outside 0–9 are rejected before any device traffic and without a log line.
            if (Index < 0 || Index > 9)
                return false;
            if (_sfcMaster == null)
                return false;

            // true selects the 24mm curve set on the device.
            var getOne24mmCurveParameter = await _sfcMaster.GetOneCurve(true, Index);
            if (getOne24mmCurveParameter == null)
            {
                // Log text numbers curves from 1, so Index 0 is reported as "Curve 1" and Index 9
                // as "Curve 10".
                Message += Environment.NewLine + "Read 24mm Curve " + (Index + 1) + " parameter failed!";
                return false;
            }
            else
            {
                // The returned object is stored as the cache slot itself and then copied field by
                // field into the editor properties. After this call the editor shows this curve
                // even if Curve24mmCurIndex points elsewhere, as happens during OnLoaded's
                // countdown.
                Message += Environment.NewLine + "Read 24mm Curve " + (Index + 1) + " parameter success!";
                /* Update gui to the read value */

                Curve24mm[Index] = getOne24mmCurveParameter;

                // Same NUL trimming as for the system strings, so the editor never shows the
                // padding.
                Curve24mmName = new string(getOne24mmCurveParameter.Name);
                int idx = Curve24mmName.IndexOf('\0');
                if (idx != -1)
                    Curve24mmName = Curve24mmName.Substring(0, idx);
                // Set points and raw values map to the numbered properties by position:
                // SetPoint[0] to Curve24mmSetPoint1, Raw[0] to Curve24mmRaw01, and so on. The
                // arrays therefore need at least 3 and 12 entries.
                Curve24mmSetPoint1 = getOne24mmCurveParameter.SetPoint[0];
                Curve24mmSetPoint2 = getOne24mmCurveParameter.SetPoint[1];
                Curve24mmSetPoint3 = getOne24mmCurveParameter.SetPoint[2];
                Curve24mmRaw01 = getOne24mmCurveParameter.Raw[0];
                Curve24mmRaw02 = getOne24mmCurveParameter.Raw[1];
                Curve24mmRaw03 = getOne24mmCurveParameter.Raw[2];
                Curve24mmRaw04 = getOne24mmCurveParameter.Raw[3];
                Curve24mmRaw05 = getOne24mmCurveParameter.Raw[4];
                Curve24mmRaw06 = getOne24mmCurveParameter.Raw[5];
                Curve24mmRaw07 = getOne24mmCurveParameter.Raw[6];
                Curve24mmRaw08 = getOne24mmCurveParameter.Raw[7];
                Curve24mmRaw09 = getOne24mmCurveParameter.Raw[8];
                Curve24mmRaw10 = getOne24mmCurveParameter.Raw[9];
                Curve24mmRaw11 = getOne24mmCurveParameter.Raw[10];
                Curve24mmRaw12 = getOne24mmCurveParameter.Raw[11];

                // Each of the four LED blocks supplies an LED number, an LED-to-PD number and a
                // current. They land unchanged in byte and ushort editor properties of the same
                // widths.
                Curve24mmLEDT365LEDNum = getOne24mmCurveParameter.LEDT365.LedNum;
                Curve24mmLEDT365PDNum = getOne24mmCurveParameter.LEDT365.LedToPDNum;
                Curve24mmLEDT365Current = getOne24mmCurveParameter.LEDT365.Current;
                Curve24mmLEDS365LEDNum = getOne24mmCurveParameter.LEDS365.LedNum;
                Curve24mmLEDS365PDNum = getOne24mmCurveParameter.LEDS365.LedToPDNum;
                Curve24mmLEDS365Current = getOne24mmCurveParameter.LEDS365.Current;
                Curve24mmLEDT470LEDNum = getOne24mmCurveParameter.LEDT470.LedNum;
                Curve24mmLEDT470PDNum = getOne24mmCurveParameter.LEDT470.LedToPDNum;
                Curve24mmLEDT470Current = getOne24mmCurveParameter.LEDT470.Current;
                Curve24mmLEDS470LEDNum = getOne24mmCurveParameter.LEDS470.LedNum;
                Curve24mmLEDS470PDNum = getOne24mmCurveParameter.LEDS470.LedToPDNum;
                Curve24mmLEDS470Current = getOne24mmCurveParameter.LEDS470.Current;
                return true;
            }
        }
        /// <summary>
        /// Command entry point that reads whichever curve Curve24mmCurIndex selects.
        /// ClearOne24mmCurve also uses its bool result to decide whether to go on.
        /// </summary>
        public async Task<bool> GetOne24mmCurve()
        {
            return (await _GetOne24mmCurve(Curve24mmCurIndex));
        }

        /// <summary>
        /// Set One 24mm curve setting
        /// 
        /// @param Index = curve Index, 3 - 9.
        /// 	0: 400
        /// 	1: 2k
        /// 	2: 5k
        /// 	others: user defined
        /// </summary>
        public async Task<bool> _SetOne24mmCurve(int Index)
        {
            // A fresh object, so every value sent comes from the editor properties and none from
            // the cache. There is no range check here; Index goes to the master as given.
            var setOne24mmCurveParameter = new SP910OIL_T_OiwCurve();

            /* Fill parameter with gui input value */
            var names = Curve24mmName.ToCharArray();
            // Fits the editor name into the fixed-length Name array. Characters beyond Name.Length
            // are dropped and unused slots become '\0'. For example, "ABC" in a length-8 array
            // gives A, B, C followed by five NULs.
            for (int i = 0; i < setOne24mmCurveParameter.Name.Length; i++)
            {
                if (i < names.Length)
                    setOne24mmCurveParameter.Name[i] = names[i];
                else
                    setOne24mmCurveParameter.Name[i] = '\0';
            }
            // Values go back into the same positions the read used, so a read followed by a write
            // with no edits sends the device its own values.
            setOne24mmCurveParameter.SetPoint[0] = Curve24mmSetPoint1;
            setOne24mmCurveParameter.SetPoint[1] = Curve24mmSetPoint2;
            setOne24mmCurveParameter.SetPoint[2] = Curve24mmSetPoint3;
            setOne24mmCurveParameter.Raw[0] = Curve24mmRaw01;
            setOne24mmCurveParameter.Raw[1] = Curve24mmRaw02;
            setOne24mmCurveParameter.Raw[2] = Curve24mmRaw03;
            setOne24mmCurveParameter.Raw[3] = Curve24mmRaw04;
            setOne24mmCurveParameter.Raw[4] = Curve24mmRaw05;
            setOne24mmCurveParameter.Raw[5] = Curve24mmRaw06;
            setOne24mmCurveParameter.Raw[6] = Curve24mmRaw07;
            setOne24mmCurveParameter.Raw[7] = Curve24mmRaw08;
            setOne24mmCurveParameter.Raw[8] = Curve24mmRaw09;
            setOne24mmCurveParameter.Raw[9] = Curve24mmRaw10;
            setOne24mmCurveParameter.Raw[10] = Curve24mmRaw11;
            setOne24mmCurveParameter.Raw[11] = Curve24mmRaw12;

            // The LED blocks are taken from the editor as well, so this write replaces every field
            // of the curve.
            setOne24mmCurveParameter.LEDT365.LedNum = Curve24mmLEDT365LEDNum;
            setOne24mmCurveParameter.LEDT365.LedToPDNum = Curve24mmLEDT365PDNum;
            setOne24mmCurveParameter.LEDT365.Current = Curve24mmLEDT365Current;
            setOne24mmCurveParameter.LEDS365.LedNum = Curve24mmLEDS365LEDNum;
            setOne24mmCurveParameter.LEDS365.LedToPDNum = Curve24mmLEDS365PDNum;
            setOne24mmCurveParameter.LEDS365.Current = Curve24mmLEDS365Current;
            setOne24mmCurveParameter.LEDT470.LedNum = Curve24mmLEDT470LEDNum;
            setOne24mmCurveParameter.LEDT470.LedToPDNum = Curve24mmLEDT470PDNum;
            setOne24mmCurveParameter.LEDT470.Current = Curve24mmLEDT470Current;
            setOne24mmCurveParameter.LEDS470.LedNum = Curve24mmLEDS470LEDNum;
            setOne24mmCurveParameter.LEDS470.LedToPDNum = Curve24mmLEDS470PDNum;
            setOne24mmCurveParameter.LEDS470.Current = Curve24mmLEDS470Current;

            /* Write one 24mm curve parameter to MCU */
            if (await _sfcMaster.SetOneCurve(true, Index, setOne24mmCurveParameter))
            {
                // The cache takes the new object only after the device accepts it. On failure the
                // cached entry keeps its earlier content, which a later selection change will
                // redisplay.
                Message += Environment.NewLine + "Write 24mm Curve " + (Index + 1) + " parameters success!";
                /* Update cached curve */
                Curve24mm[Index] = setOne24mmCurveParameter;
                return true;
            }
            else
            {
                Message += Environment.NewLine + "Write 24mm Curve " + (Index + 1) + " parameters failed!";
                return false;
            }
        }
        /// <summary>
        /// Command entry point that writes the editor's values to the curve selected by
        /// Curve24mmCurIndex.
        /// </summary>
        public async Task<bool> SetOne24mmCurve()
        {
            return (await _SetOne24mmCurve(Curve24mmCurIndex));
        }

        /// <summary>
        /// Clear One 24mm curve setting
        /// 
        /// @param Index = curve Index, 3 - 9.
        /// 	0: 400
        /// 	1: 2k
        /// 	2: 5k
        /// 	others: user defined
        /// </summary>
        public async Task<bool> _ClearOne24mmCurve(int Index)
        {
            // Only curves 3–9 can be cleared. Indexes 0–2 return false with no log line, and
            // ClearOne24mmCurve then stops.
            if (Index < 3 || Index > 9)
                return false;

            var clearOne24mmCurveParameter = new SP910OIL_T_OiwCurve();
            // The generated name is "USER-" followed by Index - 2, so Index 3 gives "USER-1" and
            // Index 9 gives "USER-7". It is also assigned to Curve24mmName, so the editor shows it
            // even if the write below fails.
            Curve24mmName = "USER-" + ((Index + 1) - 3);
            var names = Curve24mmName.ToCharArray();
            // Same NUL padding as a normal write, so the device receives a full fixed-length name.
            for (int i = 0; i < clearOne24mmCurveParameter.Name.Length; i++)
            {
                if (i < names.Length)
                    clearOne24mmCurveParameter.Name[i] = names[i];
                else
                    clearOne24mmCurveParameter.Name[i] = '\0';
            }
            // Set points and raw values are zeroed, while the LED blocks below come from the
            // editor properties. Both callers read the curve first, so those properties hold the
            // curve's own LED settings and clearing keeps them.
            clearOne24mmCurveParameter.SetPoint[0] = 0;
            clearOne24mmCurveParameter.SetPoint[1] = 0;
            clearOne24mmCurveParameter.SetPoint[2] = 0;
            clearOne24mmCurveParameter.Raw[0] = 0;
            clearOne24mmCurveParameter.Raw[1] = 0;
            clearOne24mmCurveParameter.Raw[2] = 0;
            clearOne24mmCurveParameter.Raw[3] = 0;
            clearOne24mmCurveParameter.Raw[4] = 0;
            clearOne24mmCurveParameter.Raw[5] = 0;
            clearOne24mmCurveParameter.Raw[6] = 0;
            clearOne24mmCurveParameter.Raw[7] = 0;
            clearOne24mmCurveParameter.Raw[8] = 0;
            clearOne24mmCurveParameter.Raw[9] = 0;
            clearOne24mmCurveParameter.Raw[10] = 0;
            clearOne24mmCurveParameter.Raw[11] = 0;

            // LED settings are carried over from the editor rather than zeroed.
            clearOne24mmCurveParameter.LEDT365.LedNum = Curve24mmLEDT365LEDNum;
            clearOne24mmCurveParameter.LEDT365.LedToPDNum = Curve24mmLEDT365PDNum;
            clearOne24mmCurveParameter.LEDT365.Current = Curve24mmLEDT365Current;
            clearOne24mmCurveParameter.LEDS365.LedNum = Curve24mmLEDS365LEDNum;
            clearOne24mmCurveParameter.LEDS365.LedToPDNum = Curve24mmLEDS365PDNum;
            clearOne24mmCurveParameter.LEDS365.Current = Curve24mmLEDS365Current;
            clearOne24mmCurveParameter.LEDT470.LedNum = Curve24mmLEDT470LEDNum;
            clearOne24mmCurveParameter.LEDT470.LedToPDNum = Curve24mmLEDT470PDNum;
            clearOne24mmCurveParameter.LEDT470.Current = Curve24mmLEDT470Current;
            clearOne24mmCurveParameter.LEDS470.LedNum = Curve24mmLEDS470LEDNum;
            clearOne24mmCurveParameter.LEDS470.LedToPDNum = Curve24mmLEDS470PDNum;
            clearOne24mmCurveParameter.LEDS470.Current = Curve24mmLEDS470Current;

            // A clear is an ordinary SetOneCurve write of this zeroed object, with true selecting
            // the 24mm set.
            if (await _sfcMaster.SetOneCurve(true, Index, clearOne24mmCurveParameter))
            {
                Message += Environment.NewLine + "Clear 24mm Curve " + (Index + 1) + " parameters success!";
                // The cache is replaced only after the device accepts the cleared curve.
                Curve24mm[Index] = clearOne24mmCurveParameter;
            }
            else
            {
                Message += Environment.NewLine + "Clear 24mm Curve " + (Index + 1) + " parameters failed!";
                return false;
            }

            return true;
        }
        /// <summary>
        /// Runs three steps and returns false at the first one that fails. It reads the selected
        /// curve to load its LED settings into the editor, writes the cleared curve, then reads it
        /// back so the editor shows the device's stored values. With curve 0–2 selected, the first
        /// read succeeds and the clear step then refuses.
        /// </summary>
        public async Task<bool> ClearOne24mmCurve()
        {
            if (!await GetOne24mmCurve())
            {
                return false;
            }

            if (!await _ClearOne24mmCurve(Curve24mmCurIndex))
            {
                return false;
            }

            return (await GetOne24mmCurve());
        }

        /// <summary>
        /// Clear All 24mm curve setting
        /// </summary>
        public async Task<bool> ClearAll24mmCurve()
        {
            // The loop counter is the Curve24mmCurIndex property itself, so each step raises a
            // change notification. On an early return the index is left on the curve that failed.
            // Curves 0–2 are never visited, and after a full run the counter stands at 10.
            for (Curve24mmCurIndex = 3; Curve24mmCurIndex <= 9; Curve24mmCurIndex++)
            {
                /* Get The curve parameters */
                if (!await _GetOne24mmCurve(Curve24mmCurIndex))
                    return false;
                /* Clear this curve option */
                if (!await _ClearOne24mmCurve(Curve24mmCurIndex))
                    return false;
                /* Get the cleared curve parameters */
                if (!await _GetOne24mmCurve(Curve24mmCurIndex))
                    return false;
            }
            // Brings the index back from 10, where the loop left it, to curve 9, whose freshly
            // read values are already in the editor.
            Curve24mmCurIndex = 9;/* Display the last cleared curve */
            return true;
        }

        /// <summary>
        /// Set current curve parameter to all the maybe significant curves for 24mm.
        /// This can simplified the Set procedure aimed at this kind of operation
        /// </summary>
        public async Task SetCurrentToAll24mmCurve()
        {
            // Builds the selected curve from the editor exactly as _SetOne24mmCurve does.
            var setOne24mmCurveParameter = new SP910OIL_T_OiwCurve();

            /* Fill parameter with gui input value */
            var names = Curve24mmName.ToCharArray();
            for (int i = 0; i < setOne24mmCurveParameter.Name.Length; i++)
            {
                if (i < names.Length)
                    setOne24mmCurveParameter.Name[i] = names[i];
                else
                    setOne24mmCurveParameter.Name[i] = '\0';
            }
            setOne24mmCurveParameter.SetPoint[0] = Curve24mmSetPoint1;
            setOne24mmCurveParameter.SetPoint[1] = Curve24mmSetPoint2;
            setOne24mmCurveParameter.SetPoint[2] = Curve24mmSetPoint3;
            setOne24mmCurveParameter.Raw[0] = Curve24mmRaw01;
            setOne24mmCurveParameter.Raw[1] = Curve24mmRaw02;
            setOne24mmCurveParameter.Raw[2] = Curve24mmRaw03;
            setOne24mmCurveParameter.Raw[3] = Curve24mmRaw04;
            setOne24mmCurveParameter.Raw[4] = Curve24mmRaw05;
            setOne24mmCurveParameter.Raw[5] = Curve24mmRaw06;
            setOne24mmCurveParameter.Raw[6] = Curve24mmRaw07;
            setOne24mmCurveParameter.Raw[7] = Curve24mmRaw08;
            setOne24mmCurveParameter.Raw[8] = Curve24mmRaw09;
            setOne24mmCurveParameter.Raw[9] = Curve24mmRaw10;
            setOne24mmCurveParameter.Raw[10] = Curve24mmRaw11;
            setOne24mmCurveParameter.Raw[11] = Curve24mmRaw12;

            setOne24mmCurveParameter.LEDT365.LedNum = Curve24mmLEDT365LEDNum;
            setOne24mmCurveParameter.LEDT365.LedToPDNum = Curve24mmLEDT365PDNum;
            setOne24mmCurveParameter.LEDT365.Current = Curve24mmLEDT365Current;
            setOne24mmCurveParameter.LEDS365.LedNum = Curve24mmLEDS365LEDNum;
            setOne24mmCurveParameter.LEDS365.LedToPDNum = Curve24mmLEDS365PDNum;
            setOne24mmCurveParameter.LEDS365.Current = Curve24mmLEDS365Current;
            setOne24mmCurveParameter.LEDT470.LedNum = Curve24mmLEDT470LEDNum;
            setOne24mmCurveParameter.LEDT470.LedToPDNum = Curve24mmLEDT470PDNum;
            setOne24mmCurveParameter.LEDT470.Current = Curve24mmLEDT470Current;
            setOne24mmCurveParameter.LEDS470.LedNum = Curve24mmLEDS470LEDNum;
            setOne24mmCurveParameter.LEDS470.LedToPDNum = Curve24mmLEDS470PDNum;
            setOne24mmCurveParameter.LEDS470.Current = Curve24mmLEDS470Current;

            /* Write one 24mm curve parameter to MCU */
            if (await _sfcMaster.SetOneCurve(true, Curve24mmCurIndex, setOne24mmCurveParameter))
            {
                // The copy loop runs only after the selected curve has been accepted. If that
                // first write fails, nothing else is sent.
                Message += Environment.NewLine + "Write 24mm Curve " + (Curve24mmCurIndex + 1) + " parameters success!";

                // Visits every index from 0 to GetCurveNum() - 1 except the selected one,
                // including 0–2, which clearing never touches. For example, with index 4 selected,
                // writes go to 4 first, then 0, 1, 2, 3, 5, 6 and onward.
                for (int i = 0; i < SP910OIL_T_OiwPara.GetCurveNum(); i++)
                {
                    if (i == Curve24mmCurIndex)
                        continue;

                    /* 
                     * Copy curve gain data to all curves.
                     * This can simplify customer calibration operation.
                     * Customer just need calibrate one curve and just need
                     * to clear sub even curves calibration data. 
                     */
                    var curveTem = new SP910OIL_T_OiwCurve();
                    // curveTem now refers to the cached entry itself, since the object created
                    // just above is replaced. The four LED blocks are therefore changed in the
                    // cache as they are assigned. The curve's own name, set points and raw values
                    // stay as cached.
                    curveTem = Curve24mm[i];
                    curveTem.LEDS365 = setOne24mmCurveParameter.LEDS365;
                    curveTem.LEDT365 = setOne24mmCurveParameter.LEDT365;
                    curveTem.LEDS470 = setOne24mmCurveParameter.LEDS470;
                    curveTem.LEDT470 = setOne24mmCurveParameter.LEDT470;

                    // Each copy is written under its own index i. On the first failure the loop
                    // stops, and later curves are neither sent nor changed.
                    if (await _sfcMaster.SetOneCurve(true, i, curveTem))
                    {
                        Message += Environment.NewLine + "Write 24mm Curve " + (i + 1) + " parameters success!";
                        Curve24mm[i] = curveTem;
                    }
                    else
                    {
                        Message += Environment.NewLine + "Write 24mm Curve " + (i + 1) + " parameters failed!";
                        break;
                    }
                }

                /* Update cached curve */
                Curve24mm[Curve24mmCurIndex] = setOne24mmCurveParameter;
            }
            else
            {
                // When the first write fails, no cache entry is touched.
                Message += Environment.NewLine + "Write 24mm Curve " + (Curve24mmCurIndex + 1) + " parameters failed!";
            }
        }

        /// <summary>
        /// On 24mm curve selection changed
        /// </summary>
        public void OnCurve24mmSelectionChanged()
        {
            // Synchronous: it redraws the editor from Curve24mm alone, without any device traffic.
            var selectedCurve = new SP910OIL_T_OiwCurve();
            // The object created above is replaced by the cached entry. A null slot returns here
            // and leaves the editor unchanged, and the index must lie inside the array.
            selectedCurve = Curve24mm[Curve24mmCurIndex];
            if (selectedCurve == null)
                return;

            /* Update gui with the cached value of selective curve */
            Curve24mmName = new string(selectedCurve.Name);
            // Same NUL trimming as after a device read.
            int idx = Curve24mmName.IndexOf('\0');
            if (idx != -1)
                Curve24mmName = Curve24mmName.Substring(0, idx);
            // Uses the same positional mapping as _GetOne24mmCurve, so an entry cached by a read,
            // write, clear or write-to-all shows exactly as it was stored.
            Curve24mmSetPoint1 = selectedCurve.SetPoint[0];
            Curve24mmSetPoint2 = selectedCurve.SetPoint[1];
            Curve24mmSetPoint3 = selectedCurve.SetPoint[2];
            Curve24mmRaw01 = selectedCurve.Raw[0];
            Curve24mmRaw02 = selectedCurve.Raw[1];
            Curve24mmRaw03 = selectedCurve.Raw[2];
            Curve24mmRaw04 = selectedCurve.Raw[3];
            Curve24mmRaw05 = selectedCurve.Raw[4];
            Curve24mmRaw06 = selectedCurve.Raw[5];
            Curve24mmRaw07 = selectedCurve.Raw[6];
            Curve24mmRaw08 = selectedCurve.Raw[7];
            Curve24mmRaw09 = selectedCurve.Raw[8];
            Curve24mmRaw10 = selectedCurve.Raw[9];
            Curve24mmRaw11 = selectedCurve.Raw[10];
            Curve24mmRaw12 = selectedCurve.Raw[11];

            // LED blocks are copied back into the byte and ushort editor properties.
            Curve24mmLEDT365LEDNum = selectedCurve.LEDT365.LedNum;
            Curve24mmLEDT365PDNum = selectedCurve.LEDT365.LedToPDNum;
            Curve24mmLEDT365Current = selectedCurve.LEDT365.Current;
            Curve24mmLEDS365LEDNum = selectedCurve.LEDS365.LedNum;
            Curve24mmLEDS365PDNum = selectedCurve.LEDS365.LedToPDNum;
            Curve24mmLEDS365Current = selectedCurve.LEDS365.Current;
            Curve24mmLEDT470LEDNum = selectedCurve.LEDT470.LedNum;
            Curve24mmLEDT470PDNum = selectedCurve.LEDT470.LedToPDNum;
            Curve24mmLEDT470Current = selectedCurve.LEDT470.Current;
            Curve24mmLEDS470LEDNum = selectedCurve.LEDS470.LedNum;
            Curve24mmLEDS470PDNum = selectedCurve.LEDS470.LedToPDNum;
            Curve24mmLEDS470Current = selectedCurve.LEDS470.Current;
        }

        /// <summary>
        /// Get 24mm pub parameter
        /// </summary>
        public async Task GetPub24mmPara()
        {
            // Without a master, the pub properties keep their values and nothing is logged.
            if (_sfcMaster == null)
                return;

            // true selects the 24mm pub block. A null result means failure and leaves the five Pub
            // properties unchanged.
            var pub = await _sfcMaster.GetPubPara(true);
            if (pub == null)
            {
                Message += Environment.NewLine + "Read 24mm pub parameter failed!";
            }
            else
            {
                Message += Environment.NewLine + "Read 24mm pub parameter success!";
                /* Update gui to the read value */
                Curve24mmPubMaxS365 = pub.MaxS365;
                // The five values are copied one to one from the block into their editor
                // properties.
                Curve24mmPubMaxS470 = pub.MaxS470;
                Curve24mmPubAbsb365Switch = pub.Absb365Switch;
                Curve24mmPubAbsb470Switch = pub.Absb470Switch;
                Curve24mmPubMaxAbsb365 = pub.MaxAbsb365;
            }
        }

        /// <summary>
        /// Set 24mm pub parameter
        /// </summary>
        public async Task SetPub24mmPara()
        {
            // Builds the pub block from the five editor properties. The master's result is
            // appended to the log verbatim, and the properties are not re-read afterwards.
            var pubPara = new SP910OIL_T_PubPara();
            pubPara.MaxS365 = Curve24mmPubMaxS365;
            pubPara.MaxS470 = Curve24mmPubMaxS470;
            pubPara.Absb365Switch = Curve24mmPubAbsb365Switch;
            pubPara.Absb470Switch = Curve24mmPubAbsb470Switch;
            pubPara.MaxAbsb365 = Curve24mmPubMaxAbsb365;
            var res = await _sfcMaster.SetPubPara(true, pubPara);
            Message += Environment.NewLine + "Write 24mm pub parameters " + res;
        }

        /// <summary>
        /// Read 24mm current curve Zero
        /// </summary>
        public async Task ReadCurve24mmZero()
        {
            /* Set current curve */
            bool res = await _sfcMaster.SetCurCurveIndex(true, (ushort)Curve24mmCurIndex);
            // The device must be told which curve is current before zero is read, so a failed
            // index write ends the method. The (ushort) cast keeps the value unchanged for indexes
            // 0–9.
            if (res != true)
            {
                Message += Environment.NewLine + "Set 24mm current curve Index failed!";
                return;
            }

            // GetCurveZero returns an array or null, and null ends the method after a log line.
            var zero = await _sfcMaster.GetCurveZero(true);
            if (zero == null)
            {
                Message += Environment.NewLine + "24mm Zero failed!" + res;
                return;
            }

            // The header uses the 0-based index, without the +1 used by the read and write
            // messages. The curve logged there as "Curve 1" appears here as "Curve 0".
            Message += Environment.NewLine + "24mm Curve " + Curve24mmCurIndex + " Zero:";
            // Prints two labelled rows of four columns: entries 0–3 under L and entries 4–7 under
            // H. The array therefore needs at least 8 entries.
            Message += Environment.NewLine + "L" + "\t" + "t365" + "\t" + "s365" + "\t" + "t420" + "\t" + "s420";
            Message += Environment.NewLine + "\t" + zero[0] + "\t" + zero[1] + "\t" + zero[2] + "\t" + zero[3];
            Message += Environment.NewLine + "H" + "\t" + "t365" + "\t" + "s365" + "\t" + "t420" + "\t" + "s420";
            Message += Environment.NewLine + "\t" + zero[4] + "\t" + zero[5] + "\t" + zero[6] + "\t" + zero[7];
        }

        /// <summary>
        /// Read 24mm current curve measure value
        /// </summary>
        public async Task ReadCurve24mmMeasureValue()
        {
            // Unlike ReadCurve24mmZero, a failure to set the index is only logged, and the
            // measurement is still requested.
            bool res = await _sfcMaster.SetCurCurveIndex(true, (ushort)Curve24mmCurIndex);
            if (res != true)
            {
                Message += Environment.NewLine + "Set 24mm current curve Index failed!" + res;
            }

            // A null measurement array ends the method after logging.
            var meaSure = await _sfcMaster.GetCurveMeasureValue(true);
            if (meaSure == null)
            {
                Message += Environment.NewLine + "Read 24mm current curve measure value failed!" + res;
                return;
            }

            // Entry 0 of the result is not printed; entries 1–4 fill the four columns.
            Message += Environment.NewLine + "Curve " + Curve24mmCurIndex + " read";
            Message += Environment.NewLine + "t365" + "\t" + "s365" + "\t" + "t420" + "\t" + "s420";
            Message += Environment.NewLine + meaSure[1] + "\t" + meaSure[2] + "\t" + meaSure[3] + "\t" + meaSure[4];
            // GetSingle takes the high-order word first, so meaSure[6] is the high word and
            // meaSure[5] the low word of the float. The array needs at least 7 entries.
            var value = global::Modbus.Utility.ModbusUtility.GetSingle(meaSure[6], meaSure[5]);
            Message += Environment.NewLine + "Value: " + value;
        }

        /// <summary>
        /// Get One 16mm curve setting
        /// 
        /// @param Index = curve Index, 0 - 9.
        /// 	0: 400
        /// 	1: 2k
        /// 	2: 5k
        /// 	others: user defined
        /// </summary>
        public async Task<bool> _GetOne16mmCurve(int Index)
        {
            // Unlike _GetOne24mmCurve, there is no 0–9 check. The index goes straight to the
            // master, and it must lie inside Curve16mm for the cache store below.
            if (_sfcMaster == null)
                return false;

            // false selects the 16mm curve set on the device.
            var getOne16mmCurveParameter = await _sfcMaster.GetOneCurve(false, Index);
            if (getOne16mmCurveParameter == null)
            {
                // Log text numbers curves from 1, matching the 24mm messages.
                Message += Environment.NewLine + "Read 16mm Curve " + (Index + 1) + " parameter failed!";
                return false;
            }
            else
            {
                // As on the 24mm side, the returned object becomes the cache slot and is copied
                // into the editor, whatever Curve16mmCurIndex is.
                Message += Environment.NewLine + "Read 16mm Curve " + (Index + 1) + " parameter success!";
                /* Update gui to the read value */

                Curve16mm[Index] = getOne16mmCurveParameter;

                // NUL trimming of the fixed-size name array.
                Curve16mmName = new string(getOne16mmCurveParameter.Name);
                int idx = Curve16mmName.IndexOf('\0');
                if (idx != -1)
                    Curve16mmName = Curve16mmName.Substring(0, idx);
                // Positional mapping: SetPoint[0..2] and Raw[0..11] fill the numbered 16mm editor
                // properties.
                Curve16mmSetPoint1 = getOne16mmCurveParameter.SetPoint[0];
                Curve16mmSetPoint2 = getOne16mmCurveParameter.SetPoint[1];
                Curve16mmSetPoint3 = getOne16mmCurveParameter.SetPoint[2];
                Curve16mmRaw01 = getOne16mmCurveParameter.Raw[0];
                Curve16mmRaw02 = getOne16mmCurveParameter.Raw[1];
                Curve16mmRaw03 = getOne16mmCurveParameter.Raw[2];
                Curve16mmRaw04 = getOne16mmCurveParameter.Raw[3];
                Curve16mmRaw05 = getOne16mmCurveParameter.Raw[4];
                Curve16mmRaw06 = getOne16mmCurveParameter.Raw[5];
                Curve16mmRaw07 = getOne16mmCurveParameter.Raw[6];
                Curve16mmRaw08 = getOne16mmCurveParameter.Raw[7];
                Curve16mmRaw09 = getOne16mmCurveParameter.Raw[8];
                Curve16mmRaw10 = getOne16mmCurveParameter.Raw[9];
                Curve16mmRaw11 = getOne16mmCurveParameter.Raw[10];
                Curve16mmRaw12 = getOne16mmCurveParameter.Raw[11];

                // The four LED blocks go into the 16mm LED editor properties unchanged.
                Curve16mmLEDT365LEDNum = getOne16mmCurveParameter.LEDT365.LedNum;
                Curve16mmLEDT365PDNum = getOne16mmCurveParameter.LEDT365.LedToPDNum;
                Curve16mmLEDT365Current = getOne16mmCurveParameter.LEDT365.Current;
                Curve16mmLEDS365LEDNum = getOne16mmCurveParameter.LEDS365.LedNum;
                Curve16mmLEDS365PDNum = getOne16mmCurveParameter.LEDS365.LedToPDNum;
                Curve16mmLEDS365Current = getOne16mmCurveParameter.LEDS365.Current;
                Curve16mmLEDT470LEDNum = getOne16mmCurveParameter.LEDT470.LedNum;
                Curve16mmLEDT470PDNum = getOne16mmCurveParameter.LEDT470.LedToPDNum;
                Curve16mmLEDT470Current = getOne16mmCurveParameter.LEDT470.Current;
                Curve16mmLEDS470LEDNum = getOne16mmCurveParameter.LEDS470.LedNum;
                Curve16mmLEDS470PDNum = getOne16mmCurveParameter.LEDS470.LedToPDNum;
                Curve16mmLEDS470Current = getOne16mmCurveParameter.LEDS470.Current;
                return true;
            }
        }
        /// <summary>
        /// Command entry point that reads the curve selected by Curve16mmCurIndex.
        /// ClearOne16mmCurve relies on its bool result.
        /// </summary>
        public async Task<bool> GetOne16mmCurve()
        {
            return await _GetOne16mmCurve(Curve16mmCurIndex);
        }

        /// <summary>
        /// Set the selected 16mm curve setting
        /// </summary>
        public async Task<bool> SetOne16mmCurve()
        {
            // There is no index-taking helper on the 16mm side; the write always targets
            // Curve16mmCurIndex.
            var setOne16mmCurveParameter = new SP910OIL_T_OiwCurve();

            /* Fill parameter with gui input value */
            var names = Curve16mmName.ToCharArray();
            // Fits the name into Name.Length characters, dropping any extra characters and padding
            // the rest with '\0'.
            for (int i = 0; i < setOne16mmCurveParameter.Name.Length; i++)
            {
                if (i < names.Length)
                    setOne16mmCurveParameter.Name[i] = names[i];
                else
                    setOne16mmCurveParameter.Name[i] = '\0';
            }
            // Same positions the read used, so an unedited round trip sends the same values back.
            setOne16mmCurveParameter.SetPoint[0] = Curve16mmSetPoint1;
            setOne16mmCurveParameter.SetPoint[1] = Curve16mmSetPoint2;
            setOne16mmCurveParameter.SetPoint[2] = Curve16mmSetPoint3;
            setOne16mmCurveParameter.Raw[0] = Curve16mmRaw01;
            setOne16mmCurveParameter.Raw[1] = Curve16mmRaw02;
            setOne16mmCurveParameter.Raw[2] = Curve16mmRaw03;
            setOne16mmCurveParameter.Raw[3] = Curve16mmRaw04;
            setOne16mmCurveParameter.Raw[4] = Curve16mmRaw05;
            setOne16mmCurveParameter.Raw[5] = Curve16mmRaw06;
            setOne16mmCurveParameter.Raw[6] = Curve16mmRaw07;
            setOne16mmCurveParameter.Raw[7] = Curve16mmRaw08;
            setOne16mmCurveParameter.Raw[8] = Curve16mmRaw09;
            setOne16mmCurveParameter.Raw[9] = Curve16mmRaw10;
            setOne16mmCurveParameter.Raw[10] = Curve16mmRaw11;
            setOne16mmCurveParameter.Raw[11] = Curve16mmRaw12;

            // The LED blocks also come from the editor, so every field of the curve is replaced.
            setOne16mmCurveParameter.LEDT365.LedNum = Curve16mmLEDT365LEDNum;
            setOne16mmCurveParameter.LEDT365.LedToPDNum = Curve16mmLEDT365PDNum;
            setOne16mmCurveParameter.LEDT365.Current = Curve16mmLEDT365Current;
            setOne16mmCurveParameter.LEDS365.LedNum = Curve16mmLEDS365LEDNum;
            setOne16mmCurveParameter.LEDS365.LedToPDNum = Curve16mmLEDS365PDNum;
            setOne16mmCurveParameter.LEDS365.Current = Curve16mmLEDS365Current;
            setOne16mmCurveParameter.LEDT470.LedNum = Curve16mmLEDT470LEDNum;
            setOne16mmCurveParameter.LEDT470.LedToPDNum = Curve16mmLEDT470PDNum;
            setOne16mmCurveParameter.LEDT470.Current = Curve16mmLEDT470Current;
            setOne16mmCurveParameter.LEDS470.LedNum = Curve16mmLEDS470LEDNum;
            setOne16mmCurveParameter.LEDS470.LedToPDNum = Curve16mmLEDS470PDNum;
            setOne16mmCurveParameter.LEDS470.Current = Curve16mmLEDS470Current;

            /* Write one 16mm curve parameter to MCU */
            if (await _sfcMaster.SetOneCurve(false, Curve16mmCurIndex, setOne16mmCurveParameter))
            {
                // The cache takes the new object only when the device accepts it. A failed write
                // leaves the old entry in place.
                Message += Environment.NewLine + "Write 16mm Curve " + (Curve16mmCurIndex + 1) + " parameters success!";
                /* Update cached curve */
                Curve16mm[Curve16mmCurIndex] = setOne16mmCurveParameter;
                return true;
            }
            else
            {
                Message += Environment.NewLine + "Write 16mm Curve " + (Curve16mmCurIndex + 1) + " parameters failed!";
                return false;
            }
        }

        /// <summary>
        /// Clear One 16mm curve setting
        /// 
        /// @param Index = curve Index, 3 - 9.
        /// 	0: 400
        /// 	1: 2k
        /// 	2: 5k
        /// 	others: user defined
        /// </summary>
        public async Task<bool> _ClearOne16mmCurve(int Index)
        {
            // Only user curves 3–9 can be cleared. Other indexes return false without a log line.
            if (Index < 3 || Index > 9)
                return false;

            var clearOne16mmCurveParameter = new SP910OIL_T_OiwCurve();
            // Index 3 gives "USER-1" and Index 9 gives "USER-7". The editor name changes even if
            // the write fails.
            Curve16mmName = "USER-" + ((Index + 1) - 3);
            var names = Curve16mmName.ToCharArray();
            // Same NUL padding as a normal write.
            for (int i = 0; i < clearOne16mmCurveParameter.Name.Length; i++)
            {
                if (i < names.Length)
                    clearOne16mmCurveParameter.Name[i] = names[i];
                else
                    clearOne16mmCurveParameter.Name[i] = '\0';
            }
            // Zeroes set points and raw values. The LED blocks below keep whatever the preceding
            // read put in the editor.
            clearOne16mmCurveParameter.SetPoint[0] = 0;
            clearOne16mmCurveParameter.SetPoint[1] = 0;
            clearOne16mmCurveParameter.SetPoint[2] = 0;
            clearOne16mmCurveParameter.Raw[0] = 0;
            clearOne16mmCurveParameter.Raw[1] = 0;
            clearOne16mmCurveParameter.Raw[2] = 0;
            clearOne16mmCurveParameter.Raw[3] = 0;
            clearOne16mmCurveParameter.Raw[4] = 0;
            clearOne16mmCurveParameter.Raw[5] = 0;
            clearOne16mmCurveParameter.Raw[6] = 0;
            clearOne16mmCurveParameter.Raw[7] = 0;
            clearOne16mmCurveParameter.Raw[8] = 0;
            clearOne16mmCurveParameter.Raw[9] = 0;
            clearOne16mmCurveParameter.Raw[10] = 0;
            clearOne16mmCurveParameter.Raw[11] = 0;

            // LED settings are carried over from the editor rather than zeroed.
            clearOne16mmCurveParameter.LEDT365.LedNum = Curve16mmLEDT365LEDNum;
            clearOne16mmCurveParameter.LEDT365.LedToPDNum = Curve16mmLEDT365PDNum;
            clearOne16mmCurveParameter.LEDT365.Current = Curve16mmLEDT365Current;
            clearOne16mmCurveParameter.LEDS365.LedNum = Curve16mmLEDS365LEDNum;
            clearOne16mmCurveParameter.LEDS365.LedToPDNum = Curve16mmLEDS365PDNum;
            clearOne16mmCurveParameter.LEDS365.Current = Curve16mmLEDS365Current;
            clearOne16mmCurveParameter.LEDT470.LedNum = Curve16mmLEDT470LEDNum;
            clearOne16mmCurveParameter.LEDT470.LedToPDNum = Curve16mmLEDT470PDNum;
            clearOne16mmCurveParameter.LEDT470.Current = Curve16mmLEDT470Current;
            clearOne16mmCurveParameter.LEDS470.LedNum = Curve16mmLEDS470LEDNum;
            clearOne16mmCurveParameter.LEDS470.LedToPDNum = Curve16mmLEDS470PDNum;
            clearOne16mmCurveParameter.LEDS470.Current = Curve16mmLEDS470Current;

            // false selects the 16mm set; the clear is an ordinary write of this object.
            if (await _sfcMaster.SetOneCurve(false, Index, clearOne16mmCurveParameter))
            {
                // The cache entry is replaced only on success.
                Message += Environment.NewLine + "Clear 16mm Curve " + (Index + 1) + " parameters success!";
                /* Update cached curve */
                Curve16mm[Index] = clearOne16mmCurveParameter;
                return true;
            }
            else
            {
                Message += Environment.NewLine + "Clear 16mm Curve " + (Index + 1) + " parameters failed!";
                return false;
            }
        }
        /// <summary>
        /// Reads, clears and reads back, returning false at the first failed step. The last read
        /// leaves the editor showing the device's stored curve.
        /// </summary>
        public async Task<bool> ClearOne16mmCurve()
        {
            if (!await GetOne16mmCurve())
            {
                return false;
            }

            if (!await _ClearOne16mmCurve(Curve16mmCurIndex))
            {
                return false;
            }

            return await GetOne16mmCurve();
        }

        /// <summary>
        /// Clear All 16mm curve setting
        /// </summary>
        public async Task<bool> ClearAll16mmCurve()
        {
            // Uses Curve16mmCurIndex as the loop counter, raising a notification per step. It
            // stops on the failing curve, or reaches 10 after a full run.
            for (Curve16mmCurIndex = 3; Curve16mmCurIndex <= 9; Curve16mmCurIndex++)
            {
                /* Get The curve parameters */
                if (!await _GetOne16mmCurve(Curve16mmCurIndex))
                    return false;
                /* Clear this curve option */
                if (!await _ClearOne16mmCurve(Curve16mmCurIndex))
                    return false;
                /* Get the cleared curve parameters */
                if (!await _GetOne16mmCurve(Curve16mmCurIndex))
                    return false;
            }
            // Returns the index from 10 to 9, the curve whose values the last read placed in the
            // editor.
            Curve16mmCurIndex = 9;/* Display the last cleared curve */
            return true;
        }

        /// <summary>
        /// Set current curve parameter to all the maybe significant curves for 16mm.
        /// This can simplified the Set procedure aimed at this kind of operation
        /// </summary>
        public async Task SetCurrentToAll16mmCurve()
        {
            // Builds the selected 16mm curve from the editor, like SetOne16mmCurve.
            var setOne16mmCurveParameter = new SP910OIL_T_OiwCurve();

            /* Fill parameter with gui input value */
            var names = Curve16mmName.ToCharArray();
            for (int i = 0; i < setOne16mmCurveParameter.Name.Length; i++)
            {
                if (i < names.Length)
                    setOne16mmCurveParameter.Name[i] = names[i];
                else
                    setOne16mmCurveParameter.Name[i] = '\0';
            }
            setOne16mmCurveParameter.SetPoint[0] = Curve16mmSetPoint1;
            setOne16mmCurveParameter.SetPoint[1] = Curve16mmSetPoint2;
            setOne16mmCurveParameter.SetPoint[2] = Curve16mmSetPoint3;
            setOne16mmCurveParameter.Raw[0] = Curve16mmRaw01;
            setOne16mmCurveParameter.Raw[1] = Curve16mmRaw02;
            setOne16mmCurveParameter.Raw[2] = Curve16mmRaw03;
            setOne16mmCurveParameter.Raw[3] = Curve16mmRaw04;
            setOne16mmCurveParameter.Raw[4] = Curve16mmRaw05;
            setOne16mmCurveParameter.Raw[5] = Curve16mmRaw06;
            setOne16mmCurveParameter.Raw[6] = Curve16mmRaw07;
            setOne16mmCurveParameter.Raw[7] = Curve16mmRaw08;
            setOne16mmCurveParameter.Raw[8] = Curve16mmRaw09;
            setOne16mmCurveParameter.Raw[9] = Curve16mmRaw10;
            setOne16mmCurveParameter.Raw[10] = Curve16mmRaw11;
            setOne16mmCurveParameter.Raw[11] = Curve16mmRaw12;

            setOne16mmCurveParameter.LEDT365.LedNum = Curve16mmLEDT365LEDNum;
            setOne16mmCurveParameter.LEDT365.LedToPDNum = Curve16mmLEDT365PDNum;
            setOne16mmCurveParameter.LEDT365.Current = Curve16mmLEDT365Current;
            setOne16mmCurveParameter.LEDS365.LedNum = Curve16mmLEDS365LEDNum;
            setOne16mmCurveParameter.LEDS365.LedToPDNum = Curve16mmLEDS365PDNum;
            setOne16mmCurveParameter.LEDS365.Current = Curve16mmLEDS365Current;
            setOne16mmCurveParameter.LEDT470.LedNum = Curve16mmLEDT470LEDNum;
            setOne16mmCurveParameter.LEDT470.LedToPDNum = Curve16mmLEDT470PDNum;
            setOne16mmCurveParameter.LEDT470.Current = Curve16mmLEDT470Current;
            setOne16mmCurveParameter.LEDS470.LedNum = Curve16mmLEDS470LEDNum;
            setOne16mmCurveParameter.LEDS470.LedToPDNum = Curve16mmLEDS470PDNum;
            setOne16mmCurveParameter.LEDS470.Current = Curve16mmLEDS470Current;

            /* Write one 16mm curve parameter to MCU */
            if (await _sfcMaster.SetOneCurve(false, Curve16mmCurIndex, setOne16mmCurveParameter))
            {
                // The copy to other curves runs only when the selected curve was accepted.
                Message += Environment.NewLine + "Write 16mm Curve " + (Curve16mmCurIndex + 1) + " parameters success!";

                // Covers every other index up to GetCurveNum() - 1, including 0–2. With index 2
                // selected, for example, the order is 2, then 0, 1, 3, 4 and onward.
                for (int i = 0; i < SP910OIL_T_OiwPara.GetCurveNum(); i++)
                {
                    if (i == Curve16mmCurIndex)
                        continue;

                    /* 
                     * Copy curve gain data to all curves.
                     * This can simplify customer calibration operation.
                     * Customer just need calibrate one curve and just need
                     * to clear sub even curves calibration data. 
                     */
                    var curveTem = new SP910OIL_T_OiwCurve();
                    // curveTem aliases the cached entry, so the LED blocks change in the cache as
                    // they are assigned. The other fields of that curve stay as cached.
                    curveTem = Curve16mm[i];
                    curveTem.LEDS365 = setOne16mmCurveParameter.LEDS365;
                    curveTem.LEDT365 = setOne16mmCurveParameter.LEDT365;
                    curveTem.LEDS470 = setOne16mmCurveParameter.LEDS470;
                    curveTem.LEDT470 = setOne16mmCurveParameter.LEDT470;

                    // Stops at the first failed write, leaving later curves unsent and unchanged.
                    if (await _sfcMaster.SetOneCurve(false, i, curveTem))
                    {
                        Message += Environment.NewLine + "Write 16mm Curve " + (i + 1) + " parameters success!";
                        Curve16mm[i] = curveTem;
                    }
                    else
                    {
                        Message += Environment.NewLine + "Write 16mm Curve " + (i + 1) + " parameters failed!";
                        break;
                    }
                }

                /* Update cached curve */
                Curve16mm[Curve16mmCurIndex] = setOne16mmCurveParameter;
            }
            else
            {
                // If the first write fails, no cache entry changes.
                Message += Environment.NewLine + "Write 16mm Curve " + (Curve16mmCurIndex + 1) + " parameters failed!";
            }
        }

        /// <summary>
        /// On 16mm curve selection changed
        /// </summary>
        public void OnCurve16mmSelectionChanged()
        {
            // Redraws the 16mm editor from the cache only, with no device request.
            var selectedCurve = new SP910OIL_T_OiwCurve();
            // A null cached slot returns and leaves the editor as it was. The index must be within
            // the array bounds.
            selectedCurve = Curve16mm[Curve16mmCurIndex];
            if (selectedCurve == null)
                return;

            /* Update gui with the cached value of selective curve */
            Curve16mmName = new string(selectedCurve.Name);
            // Trims the cached name at its first NUL.
            int idx = Curve16mmName.IndexOf('\0');
            if (idx != -1)
                Curve16mmName = Curve16mmName.Substring(0, idx);
            // Same positional mapping as _GetOne16mmCurve.
            Curve16mmSetPoint1 = selectedCurve.SetPoint[0];
            Curve16mmSetPoint2 = selectedCurve.SetPoint[1];
            Curve16mmSetPoint3 = selectedCurve.SetPoint[2];
            Curve16mmRaw01 = selectedCurve.Raw[0];
            Curve16mmRaw02 = selectedCurve.Raw[1];
            Curve16mmRaw03 = selectedCurve.Raw[2];
            Curve16mmRaw04 = selectedCurve.Raw[3];
            Curve16mmRaw05 = selectedCurve.Raw[4];
            Curve16mmRaw06 = selectedCurve.Raw[5];
            Curve16mmRaw07 = selectedCurve.Raw[6];
            Curve16mmRaw08 = selectedCurve.Raw[7];
            Curve16mmRaw09 = selectedCurve.Raw[8];
            Curve16mmRaw10 = selectedCurve.Raw[9];
            Curve16mmRaw11 = selectedCurve.Raw[10];
            Curve16mmRaw12 = selectedCurve.Raw[11];

            // LED blocks are restored into their byte and ushort properties.
            Curve16mmLEDT365LEDNum = selectedCurve.LEDT365.LedNum;
            Curve16mmLEDT365PDNum = selectedCurve.LEDT365.LedToPDNum;
            Curve16mmLEDT365Current = selectedCurve.LEDT365.Current;
            Curve16mmLEDS365LEDNum = selectedCurve.LEDS365.LedNum;
            Curve16mmLEDS365PDNum = selectedCurve.LEDS365.LedToPDNum;
            Curve16mmLEDS365Current = selectedCurve.LEDS365.Current;
            Curve16mmLEDT470LEDNum = selectedCurve.LEDT470.LedNum;
            Curve16mmLEDT470PDNum = selectedCurve.LEDT470.LedToPDNum;
            Curve16mmLEDT470Current = selectedCurve.LEDT470.Current;
            Curve16mmLEDS470LEDNum = selectedCurve.LEDS470.LedNum;
            Curve16mmLEDS470PDNum = selectedCurve.LEDS470.LedToPDNum;
            Curve16mmLEDS470Current = selectedCurve.LEDS470.Current;
        }

        /// <summary>
        /// Get 16mm pub parameter
        /// </summary>
        public async Task GetPub16mmPara()
        {
            // Without a master, nothing is read or logged.
            if (_sfcMaster == null)
                return;

            // false selects the 16mm pub block. A null result leaves the Pub properties untouched.
            var pub = await _sfcMaster.GetPubPara(false);
            if (pub == null)
            {
                Message += Environment.NewLine + "Read 16mm pub parameter failed!";
            }
            else
            {
                Message += Environment.NewLine + "Read 16mm pub parameter success!";
                /* Update gui to the read value */
                Curve16mmPubMaxS365 = pub.MaxS365;
                // Copied one to one into the 16mm Pub properties.
                Curve16mmPubMaxS470 = pub.MaxS470;
                Curve16mmPubAbsb365Switch = pub.Absb365Switch;
                Curve16mmPubAbsb470Switch = pub.Absb470Switch;
                Curve16mmPubMaxAbsb365 = pub.MaxAbsb365;
            }
        }

        /// <summary>
        /// Set 16mm pub parameter
        /// </summary>
        public async Task SetPub16mmPara()
        {
            // Sends the five 16mm Pub editor values and logs the result verbatim, with no re-read.
            var pubPara = new SP910OIL_T_PubPara();
            pubPara.MaxS365 = Curve16mmPubMaxS365;
            pubPara.MaxS470 = Curve16mmPubMaxS470;
            pubPara.Absb365Switch = Curve16mmPubAbsb365Switch;
            pubPara.Absb470Switch = Curve16mmPubAbsb470Switch;
            pubPara.MaxAbsb365 = Curve16mmPubMaxAbsb365;
            var res = await _sfcMaster.SetPubPara(false, pubPara);
            Message += Environment.NewLine + "Write 16mm pub parameters " + res;
        }

        /// <summary>
        /// Read 16mm current curve Zero
        /// </summary>
        public async Task ReadCurve16mmZero()
        {
            /* Set current curve */
            bool res = await _sfcMaster.SetCurCurveIndex(false, (ushort)Curve16mmCurIndex);
            // The index must be accepted by the device before zero is read; otherwise the method
            // ends.
            if (res != true)
            {
                Message += Environment.NewLine + "Set 16mm current curve Index failed!";
                return;
            }

            // A null zero array ends the method after logging.
            var zero = await _sfcMaster.GetCurveZero(false);
            if (zero == null)
            {
                Message += Environment.NewLine + "Zero failed!" + res;
                return;
            }

            // The header shows the 0-based index, one less than the number used in read and write
            // messages.
            Message += Environment.NewLine + "16mm Curve " + Curve16mmCurIndex + " Zero:";
            // Entries 0–3 form the L row and entries 4–7 the H row, so at least 8 entries are
            // needed.
            Message += Environment.NewLine + "L" + "\t" + "t365" + "\t" + "s365" + "\t" + "t420" + "\t" + "s420";
            Message += Environment.NewLine + "\t" + zero[0] + "\t" + zero[1] + "\t" + zero[2] + "\t" + zero[3];
            Message += Environment.NewLine + "H" + "\t" + "t365" + "\t" + "s365" + "\t" + "t420" + "\t" + "s420";
            Message += Environment.NewLine + "\t" + zero[4] + "\t" + zero[5] + "\t" + zero[6] + "\t" + zero[7];
        }

        /// <summary>
        /// Read 16mm current curve measure value
        /// </summary>
        public async Task ReadCurve16mmMeasureValue()
        {
            // A failed index write is only logged; the measurement request still follows.
            bool res = await _sfcMaster.SetCurCurveIndex(false, (ushort)Curve16mmCurIndex);
            if (res != true)
            {
                Message += Environment.NewLine + "Set 16mm current curve Index failed!" + res;
            }

            // A null result ends the method after logging.
            var meaSure = await _sfcMaster.GetCurveMeasureValue(false);
            if (meaSure == null)
            {
                Message += Environment.NewLine + "Read 16mm current curve measure value failed!" + res;
                return;
            }

            // Entries 1–4 fill the four columns, and entry 0 is not shown.
            Message += Environment.NewLine + "16mm Curve " + Curve16mmCurIndex + " read:";
            Message += Environment.NewLine + "t365" + "\t" + "s365" + "\t" + "t420" + "\t" + "s420";
            Message += Environment.NewLine + meaSure[1] + "\t" + meaSure[2] + "\t" + meaSure[3] + "\t" + meaSure[4];
            // meaSure[6] is passed as the high-order word and meaSure[5] as the low word of the
            // float.
            var value = global::Modbus.Utility.ModbusUtility.GetSingle(meaSure[6], meaSure[5]);

            Message += Environment.NewLine + "Value: " + value;
        }

        //Output
        public string Message
        {
            // Message is an ever-growing log: callers append with +=, and each append builds a new
            // string and raises PropertyChanged. It starts null, and concatenation treats null as
            // empty, so the first entry begins with a newline.
            get { return _message; }
            set
            {
                // Ordinal comparison skips the notification when the text is identical. null and
                // "" count as different.
                if (string.Equals(_message, value, StringComparison.Ordinal))
                {
                    return;
                } //Nothing to Change

                _message = value;
                RaisePropertyChanged(() => Message);
            }
        }

        /// <summary>
        /// Status text shown in the view. It holds either the device's raw answer or one of the two
        /// fixed texts from SetWorkStatus.
        /// </summary>
        public string WorkStatus
        {
            get { return _workStatus; }
            set
            {
                // No notification is raised when the text is unchanged.
                if (string.Equals(_workStatus, value, StringComparison.Ordinal))
                {
                    return;
                } //Nothing to Change

                _workStatus = value;
                RaisePropertyChanged(() => WorkStatus);
            }
        }
        /// <summary>
        /// Backing field for Message. It is null until the first append.
        /// </summary>
        private string _message;
        /// <summary>
        /// Backing field for WorkStatus. It is null until the first status read or set.
        /// </summary>
        private string _workStatus;

        /// <summary>
        /// Set work status command.
        /// </summary>
        public ReactiveCommand SetWorkStatusCommand
        {
            // The constructor assigns each command once. The setter exists so the property can
            // notify if a different command object is stored.
            get { return _setWorkStatusCommand; }
            set
            {
                // object.Equals compares the old and new command, and an equal one raises nothing.
                if (Equals(_setWorkStatusCommand, value))
                {
                    return;
                } //Nothing to Change

                _setWorkStatusCommand = value;
                RaisePropertyChanged(() => SetWorkStatusCommand);
            }
        }

        /// <summary>
        /// Get work status command.
        /// </summary>
        public ReactiveCommand GetWorkStatusCommand
        {
            get { return _getWorkStatusCommand; }
            set
            {
                if (Equals(_getWorkStatusCommand, value))
                {
                    return;
                } //Nothing to Change

                _getWorkStatusCommand = value;
                RaisePropertyChanged(() => GetWorkStatusCommand);
            }
        }
        /// <summary>
        /// Backing fields for the two work-status commands.
        /// </summary>
        private ReactiveCommand _setWorkStatusCommand;
        private ReactiveCommand _getWorkStatusCommand;

        #region SP910OIL commands

        /// <summary>
        /// sys set serial command.
        /// </summary>
        public ReactiveCommand SysSetSerialCommand
        {
            // Command properties for the system group. Each stores the command built in the
            // constructor and notifies only when replaced by a different object.
            get { return _sysSetSerialCommand; }
            set
            {
                if (Equals(_sysSetSerialCommand, value))
                {
                    return;
                } //Nothing to Change

                _sysSetSerialCommand = value;
                RaisePropertyChanged(() => SysSetSerialCommand);
            }
        }

        /// <summary>
        /// sys set hardwareVersion command.
        /// </summary>
        public ReactiveCommand SysSetHardVersionCommand
        {
            get { return _sysSetHardVersionCommand; }
            set
            {
                if (Equals(_sysSetHardVersionCommand, value))
                {
                    return;
                } //Nothing to Change

                _sysSetHardVersionCommand = value;
                RaisePropertyChanged(() => SysSetHardVersionCommand);
            }
        }

        /// <summary>
        /// sys set devicename command.
        /// </summary>
        public ReactiveCommand SysSetDeviceNameCommand
        {
            get { return _sysSetDeviceNameCommand; }
            set
            {
                if (Equals(_sysSetDeviceNameCommand, value))
                {
                    return;
                } //Nothing to Change

                _sysSetDeviceNameCommand = value;
                RaisePropertyChanged(() => SysSetDeviceNameCommand);
            }
        }

        /// <summary>
        /// sys set chemtreat flag
        /// </summary>
        public ReactiveCommand SysSetChemtreatFlagCommand
        {
            get { return _sysSetChemtreatFlagCommand; }
            set
            {
                if (Equals(_sysSetChemtreatFlagCommand, value))
                {
                    return;
                } //Nothing to Change

                _sysSetChemtreatFlagCommand = value;
                RaisePropertyChanged(() => SysSetChemtreatFlagCommand);
            }
        }

        /// <summary>
        /// sys set screen off time
        /// </summary>
        public ReactiveCommand SysSetScreenOffTimeCommand
        {
            get { return _sysSetScreenOffTimeCommand; }
            set
            {
                if (Equals(_sysSetScreenOffTimeCommand, value))
                {
                    return;
                } //Nothing to Change

                _sysSetScreenOffTimeCommand = value;
                RaisePropertyChanged(() => SysSetScreenOffTimeCommand);
            }
        }

        /// <summary>
        /// sys set power off time
        /// </summary>
        public ReactiveCommand SysSetPowerOffTimeCommand
        {
            get { return _sysSetPowerOffTimeCommand; }
            set
            {
                if (Equals(_sysSetPowerOffTimeCommand, value))
                {
                    return;
                } //Nothing to Change

                _sysSetPowerOffTimeCommand = value;
                RaisePropertyChanged(() => SysSetPowerOffTimeCommand);
            }
        }

        /// <summary>
        /// sys set product number
        /// </summary>
        public ReactiveCommand SysSetPNCommand
        {
            get { return _sysSetPNCommand; }
            set
            {
                if (Equals(_sysSetPNCommand, value))
                {
                    return;
                } //Nothing to Change

                _sysSetPNCommand = value;
                RaisePropertyChanged(() => SysSetPNCommand);
            }
        }

        /// <summary>
        /// sys read command.
        /// </summary>
        public ReactiveCommand SysReadCommand
        {
            // Refresh command. It re-runs GetSystemParameters, the same read that SetDevicePN
            // performs after writing.
            get { return _sysReadCommand; }
            set
            {
                if (Equals(_sysReadCommand, value))
                {
                    return;
                } //Nothing to Change

                _sysReadCommand = value;
                RaisePropertyChanged(() => SysReadCommand);
            }
        }

        //System Parameter
        public ushort SysRunStatus;
        /// <summary>
        /// Plain public fields filled by GetSystemParameters. They carry no change notification,
        /// unlike the properties below.
        /// </summary>
        public ushort SysCommStatus;
        public ushort SysCalibStatus;
        public ushort SysConfigStatus;
        public ushort SysIsChemtreat;
        /// <summary>
        /// Fixed 7-slot array that GetSystemParameters copies the reserved words into, one by one.
        /// </summary>
        public ushort[] SysRsv = new ushort[7];
        /// <summary>
        /// Product number that is both read from and written to the device. It notifies only on
        /// change.
        /// </summary>
        public uint SysProductNumber
        {
            get { return _sysProductNumber; }
            set
            {
                if (_sysProductNumber == value)
                    return;

                _sysProductNumber = value;
                RaisePropertyChanged(() => SysProductNumber);
            }
        }
        /// <summary>
        /// Holds the NUL-trimmed name after a read, and is sent as is by SetSystemDeviceName.
        /// </summary>
        public string SysDeviceName
        {
            get { return _sysDeviceName; }
            set
            {
                if (String.Equals(_sysDeviceName, value, StringComparison.Ordinal))
                {
                    return;
                } //Nothing to Change

                _sysDeviceName = value;
                RaisePropertyChanged(() => SysDeviceName);
            }
        }
        /// <summary>
        /// Serial text: trimmed after reads, sent unchanged by SetSystemSerial.
        /// </summary>
        public string SysSerial
        {
            get { return _sysSerial; }
            set
            {
                if (String.Equals(_sysSerial, value, StringComparison.Ordinal))
                {
                    return;
                } //Nothing to Change

                _sysSerial = value;
                RaisePropertyChanged(() => SysSerial);
            }
        }
        /// <summary>
        /// Hardware version text: trimmed after reads, sent unchanged by SetSystemHardversion.
        /// </summary>
        public string SysHardVersion
        {
            get { return _sysHardVersion; }
            set
            {
                if (String.Equals(_sysHardVersion, value, StringComparison.Ordinal))
                {
                    return;
                } //Nothing to Change

                _sysHardVersion = value;
                RaisePropertyChanged(() => SysHardVersion);
            }
        }
        /// <summary>
        /// Software version, filled only by GetSystemParameters; no command writes it.
        /// </summary>
        public string SysSoftVersion
        {
            get { return _sysSoftVersion; }
            set
            {
                if (String.Equals(_sysSoftVersion, value, StringComparison.Ordinal))
                {
                    return;
                } //Nothing to Change
                
                _sysSoftVersion = value;
                RaisePropertyChanged(() => SysSoftVersion);
            }
        }
        /// <summary>
        /// Screen-off time as a raw ushort. It is read separately from the parameter block and
        /// written by SetSysScreenOffTime.
        /// </summary>
        public ushort SysScreenOffTime
        {
            get { return _sysScreenOffTime; }
            set
            {
                if (_sysScreenOffTime == value)
                    return;

                _sysScreenOffTime = value;
                RaisePropertyChanged(() => SysScreenOffTime);
            }
        }
        /// <summary>
        /// Power-off time as a raw ushort, with the same separate read and write as the screen-off
        /// time.
        /// </summary>
        public ushort SysPowerOffTime
        {
            get { return _sysPowerOffTime; }
            set
            {
                if (_sysPowerOffTime == value)
                    return;

                _sysPowerOffTime = value;
                RaisePropertyChanged(() => SysPowerOffTime);
            }
        }

        /// <summary>
        /// Backing fields for the notifying system properties. The strings stay null until the
        /// first successful read.
        /// </summary>
        private uint _sysProductNumber;
        private string _sysDeviceName;
        private string _sysSerial;
        private string _sysHardVersion;
        private string _sysSoftVersion;
        private ushort _sysScreenOffTime;
        private ushort _sysPowerOffTime;

        /// <summary>
        /// Backing fields for the system commands, each set once by the constructor.
        /// </summary>
        private ReactiveCommand _sysSetSerialCommand;
        private ReactiveCommand _sysSetHardVersionCommand;
        private ReactiveCommand _sysSetDeviceNameCommand;
        private ReactiveCommand _sysSetChemtreatFlagCommand;
        private ReactiveCommand _sysSetScreenOffTimeCommand;
        private ReactiveCommand _sysSetPowerOffTimeCommand;
        private ReactiveCommand _sysSetPNCommand;
        private ReactiveCommand _sysReadCommand;

        /// <summary>
        /// 24mm Curve operation commands
        /// </summary>
        public ReactiveCommand Curve24mmReadOneCommand
        {
            // Notifying holders for the 24mm curve commands, all assigned in the constructor.
            get { return _curve24mmReadOneCommand; }
            set
            {
                if (Equals(_curve24mmReadOneCommand, value))
                {
                    return;
                } //Nothing to Change

                _curve24mmReadOneCommand = value;
                RaisePropertyChanged(() => Curve24mmReadOneCommand);
            }
        }
        public ReactiveCommand Curve24mmWriteOneCommand
        {
            get { return _curve24mmWriteOneCommand; }
            set
            {
                if (Equals(_curve24mmWriteOneCommand, value))
                {
                    return;
                } //Nothing to Change

                _curve24mmWriteOneCommand = value;
                RaisePropertyChanged(() => Curve24mmWriteOneCommand);
            }
        }
        public ReactiveCommand Curve24mmClearOneCommand
        {
            get { return _curve24mmClearOneCommand; }
            set
            {
                if (Equals(_curve24mmClearOneCommand, value))
                {
                    return;
                } //Nothing to Change

                _curve24mmClearOneCommand = value;
                RaisePropertyChanged(() => Curve24mmClearOneCommand);
            }
        }
        public ReactiveCommand Curve24mmClearAllCommand
        {
            get { return _curve24mmClearAllCommand; }
            set
            {
                if (Equals(_curve24mmClearAllCommand, value))
                {
                    return;
                } //Nothing to Change

                _curve24mmClearAllCommand = value;
                RaisePropertyChanged(() => Curve24mmClearAllCommand);
            }
        }
        public ReactiveCommand Curve24mmReadPubCommand
        {
            get { return _curve24mmReadPubCommand; }
            set
            {
                if (Equals(_curve24mmReadPubCommand, value))
                {
                    return;
                } //Nothing to Change

                _curve24mmReadPubCommand = value;
                RaisePropertyChanged(() => Curve24mmReadPubCommand);
            }
        }
        public ReactiveCommand Curve24mmWritePubCommand
        {
            get { return _curve24mmWritePubCommand; }
            set
            {
                if (Equals(_curve24mmWritePubCommand, value))
                {
                    return;
                } //Nothing to Change

                _curve24mmWritePubCommand = value;
                RaisePropertyChanged(() => Curve24mmWritePubCommand);
            }
        }
        public ReactiveCommand Curve24mmMeasureCommand
        {
            get { return _curve24mmMeasureCommand; }
            set
            {
                if (Equals(_curve24mmMeasureCommand, value))
                {
                    return;
                } //Nothing to Change

                _curve24mmMeasureCommand = value;
                RaisePropertyChanged(() => Curve24mmMeasureCommand);
            }
        }
        public ReactiveCommand Curve24mmZeroCommand
        {
            get { return _curve24mmZeroCommand; }
            set
            {
                if (Equals(_curve24mmZeroCommand, value))
                {
                    return;
                } //Nothing to Change

                _curve24mmZeroCommand = value;
                RaisePropertyChanged(() => Curve24mmZeroCommand);
            }
        }
        public ReactiveCommand WriteCurrentToAll24Command
        {
            get { return _writeCurrentToAll24Command; }
            set
            {
                if (Equals(_writeCurrentToAll24Command, value))
                {
                    return;
                } //Nothing to Change

                _writeCurrentToAll24Command = value;
                RaisePropertyChanged(() => WriteCurrentToAll24Command);
            }
        }

        /// <summary>
        /// Backing fields for the 24mm commands.
        /// </summary>
        private ReactiveCommand _curve24mmReadOneCommand;
        private ReactiveCommand _curve24mmWriteOneCommand;
        private ReactiveCommand _curve24mmClearOneCommand;
        private ReactiveCommand _curve24mmClearAllCommand;
        private ReactiveCommand _writeCurrentToAll24Command;
        private ReactiveCommand _curve24mmReadPubCommand;
        private ReactiveCommand _curve24mmWritePubCommand;
        private ReactiveCommand _curve24mmMeasureCommand;
        private ReactiveCommand _curve24mmZeroCommand;

        /// <summary>
        /// Selected 24mm curve. The wrappers, writes, zero and measure reads and the selection
        /// redraw all use it, and ClearAll24mmCurve uses it as its loop counter. The setter does no
        /// range check.
        /// </summary>
        public int Curve24mmCurIndex
        {
            get { return _curve24mmCurIndex; }
            set
            {
                if (_curve24mmCurIndex == value)
                    return;

                _curve24mmCurIndex = value;
                RaisePropertyChanged(() => Curve24mmCurIndex);
            }
        }
        /// <summary>
        /// Editable curve name. It is null until the first read, and the write paths call
        /// ToCharArray on it.
        /// </summary>
        public string Curve24mmName
        {
            get { return _curve24mmName; }
            set
            {
                if (String.Equals(_curve24mmName, value, StringComparison.Ordinal))
                {
                    return;
                } //Nothing to Change

                _curve24mmName = value;
                RaisePropertyChanged(() => Curve24mmName);
            }
        }
        /// <summary>
        /// First of three set-point editors, matching SetPoint[0]; the next two match SetPoint[1]
        /// and SetPoint[2].
        /// </summary>
        public ushort Curve24mmSetPoint1
        {
            get { return _curve24mmSetPoint1; }
            set
            {
                if (_curve24mmSetPoint1 == value)
                    return;

                _curve24mmSetPoint1 = value;
                RaisePropertyChanged(() => Curve24mmSetPoint1);
            }
        }
        public ushort Curve24mmSetPoint2
        {
            get { return _curve24mmSetPoint2; }
            set
            {
                if (_curve24mmSetPoint2 == value)
                    return;

                _curve24mmSetPoint2 = value;
                RaisePropertyChanged(() => Curve24mmSetPoint2);
            }
        }
        public ushort Curve24mmSetPoint3
        {
            get { return _curve24mmSetPoint3; }
            set
            {
                if (_curve24mmSetPoint3 == value)
                    return;

                _curve24mmSetPoint3 = value;
                RaisePropertyChanged(() => Curve24mmSetPoint3);
            }
        }
        /// <summary>
        /// First of twelve raw-value editors, Raw01 to Raw12, matching Raw[0] to Raw[11] in order.
        /// </summary>
        public ushort Curve24mmRaw01
        {
            get { return _curve24mmRaw01; }
            set
            {
                if (_curve24mmRaw01 == value)
                    return;

                _curve24mmRaw01 = value;
                RaisePropertyChanged(() => Curve24mmRaw01);
            }
        }
        public ushort Curve24mmRaw02
        {
            get { return _curve24mmRaw02; }
            set
            {
                if (_curve24mmRaw02 == value)
                    return;

                _curve24mmRaw02 = value;
                RaisePropertyChanged(() => Curve24mmRaw02);
            }
        }
        public ushort Curve24mmRaw03
        {
            get { return _curve24mmRaw03; }
            set
            {
                if (_curve24mmRaw03 == value)
                    return;

                _curve24mmRaw03 = value;
                RaisePropertyChanged(() => Curve24mmRaw03);
            }
        }
        public ushort Curve24mmRaw04
        {
            get { return _curve24mmRaw04; }
            set
            {
                if (_curve24mmRaw04 == value)
                    return;

                _curve24mmRaw04 = value;
                RaisePropertyChanged(() => Curve24mmRaw04);
            }
        }
        public ushort Curve24mmRaw05
        {
            get { return _curve24mmRaw05; }
            set
            {
                if (_curve24mmRaw05 == value)
                    return;

                _curve24mmRaw05 = value;
                RaisePropertyChanged(() => Curve24mmRaw05);
            }
        }
        public ushort Curve24mmRaw06
        {
            get { return _curve24mmRaw06; }
            set
            {
                if (_curve24mmRaw06 == value)
                    return;

                _curve24mmRaw06 = value;
                RaisePropertyChanged(() => Curve24mmRaw06);
            }
        }
        public ushort Curve24mmRaw07
        {
            get { return _curve24mmRaw07; }
            set
            {
                if (_curve24mmRaw07 == value)
                    return;

                _curve24mmRaw07 = value;
                RaisePropertyChanged(() => Curve24mmRaw07);
            }
        }
        public ushort Curve24mmRaw08
        {
            get { return _curve24mmRaw08; }
            set
            {
                if (_curve24mmRaw08 == value)
                    return;

                _curve24mmRaw08 = value;
                RaisePropertyChanged(() => Curve24mmRaw08);
            }
        }
        public ushort Curve24mmRaw09
        {
            get { return _curve24mmRaw09; }
            set
            {
                if (_curve24mmRaw09 == value)
                    return;

                _curve24mmRaw09 = value;
                RaisePropertyChanged(() => Curve24mmRaw09);
            }
        }
        public ushort Curve24mmRaw10
        {
            get { return _curve24mmRaw10; }
            set
            {
                if (_curve24mmRaw10 == value)
                    return;

                _curve24mmRaw10 = value;
                RaisePropertyChanged(() => Curve24mmRaw10);
            }
        }
        public ushort Curve24mmRaw11
        {
            get { return _curve24mmRaw11; }
            set
            {
                if (_curve24mmRaw11 == value)
                    return;

                _curve24mmRaw11 = value;
                RaisePropertyChanged(() => Curve24mmRaw11);
            }
        }
        public ushort Curve24mmRaw12
        {
            get { return _curve24mmRaw12; }
            set
            {
                if (_curve24mmRaw12 == value)
                    return;

                _curve24mmRaw12 = value;
                RaisePropertyChanged(() => Curve24mmRaw12);
            }
        }
        /// <summary>
        /// LED editors come in groups of three per block: LED number and LED-to-PD number as bytes,
        /// and current as a ushort.
        /// </summary>
        public byte Curve24mmLEDT365LEDNum
        {
            get { return _curve24mmLEDT365LEDNum; }
            set
            {
                if (_curve24mmLEDT365LEDNum == value)
                    return;

                _curve24mmLEDT365LEDNum = value;
                RaisePropertyChanged(() => Curve24mmLEDT365LEDNum);
            }
        }
        public byte Curve24mmLEDT365PDNum
        {
            get { return _curve24mmLEDT365PDNum; }
            set
            {
                if (_curve24mmLEDT365PDNum == value)
                    return;

                _curve24mmLEDT365PDNum = value;
                RaisePropertyChanged(() => Curve24mmLEDT365PDNum);
            }
        }
        /// <summary>
        /// Current for the first LED block, kept as a ushort like the other three block currents.
        /// </summary>
        public ushort Curve24mmLEDT365Current
        {
            get { return _curve24mmLEDT365Current; }
            set
            {
                if (_curve24mmLEDT365Current == value)
                    return;

                _curve24mmLEDT365Current = value;
                RaisePropertyChanged(() => Curve24mmLEDT365Current);
            }
        }
        public byte Curve24mmLEDS365LEDNum
        {
            get { return _curve24mmLEDS365LEDNum; }
            set
            {
                if (_curve24mmLEDS365LEDNum == value)
                    return;

                _curve24mmLEDS365LEDNum = value;
                RaisePropertyChanged(() => Curve24mmLEDS365LEDNum);
            }
        }
        public byte Curve24mmLEDS365PDNum
        {
            get { return _curve24mmLEDS365PDNum; }
            set
            {
                if (_curve24mmLEDS365PDNum == value)
                    return;

                _curve24mmLEDS365PDNum = value;
                RaisePropertyChanged(() => Curve24mmLEDS365PDNum);
            }
        }
        public ushort Curve24mmLEDS365Current
        {
            get { return _curve24mmLEDS365Current; }
            set
            {
                if (_curve24mmLEDS365Current == value)
                    return;

                _curve24mmLEDS365Current = value;
                RaisePropertyChanged(() => Curve24mmLEDS365Current);
            }
        }
        public byte Curve24mmLEDT470LEDNum
        {
            get { return _curve24mmLEDT470LEDNum; }
            set
            {
                if (_curve24mmLEDT470LEDNum == value)
                    return;

                _curve24mmLEDT470LEDNum = value;
                RaisePropertyChanged(() => Curve24mmLEDT470LEDNum);
            }
        }
        public byte Curve24mmLEDT470PDNum
        {
            get { return _curve24mmLEDT470PDNum; }
            set
            {
                if (_curve24mmLEDT470PDNum == value)
                    return;

                _curve24mmLEDT470PDNum = value;
                RaisePropertyChanged(() => Curve24mmLEDT470PDNum);
            }
        }
        public ushort Curve24mmLEDT470Current
        {
            get { return _curve24mmLEDT470Current; }
            set
            {
                if (_curve24mmLEDT470Current == value)
                    return;

                _curve24mmLEDT470Current = value;
                RaisePropertyChanged(() => Curve24mmLEDT470Current);
            }
        }
        public byte Curve24mmLEDS470LEDNum
        {
            get { return _curve24mmLEDS470LEDNum; }
            set
            {
                if (_curve24mmLEDS470LEDNum == value)
                    return;

                _curve24mmLEDS470LEDNum = value;
                RaisePropertyChanged(() => Curve24mmLEDS470LEDNum);
            }
        }
        public byte Curve24mmLEDS470PDNum
        {
            get { return _curve24mmLEDS470PDNum; }
            set
            {
                if (_curve24mmLEDS470PDNum == value)
                    return;

                _curve24mmLEDS470PDNum = value;
                RaisePropertyChanged(() => Curve24mmLEDS470PDNum);
            }
        }
        public ushort Curve24mmLEDS470Current
        {
            get { return _curve24mmLEDS470Current; }
            set
            {
                if (_curve24mmLEDS470Current == value)
                    return;

                _curve24mmLEDS470Current = value;
                RaisePropertyChanged(() => Curve24mmLEDS470Current);
            }
        }

        /// <summary>
        /// Pub-block editors are floats compared with ==. Because NaN never equals itself,
        /// assigning NaN always raises a notification.
        /// </summary>
        public float Curve24mmPubMaxS365
        {
            get { return _curve24mmPubMaxS365; }
            set
            {
                if (_curve24mmPubMaxS365 == value)
                    return;

                _curve24mmPubMaxS365 = value;
                RaisePropertyChanged(() => Curve24mmPubMaxS365);
            }
        }
        public float Curve24mmPubMaxS470
        {
            get { return _curve24mmPubMaxS470; }
            set
            {
                if (_curve24mmPubMaxS470 == value)
                    return;

                _curve24mmPubMaxS470 = value;
                RaisePropertyChanged(() => Curve24mmPubMaxS470);
            }
        }
        /// <summary>
        /// Float editor for the 365 switch value, sent and read as part of the 24mm pub block.
        /// </summary>
        public float Curve24mmPubAbsb365Switch
        {
            get { return _curve24mmPubAbsb365Switch; }
            set
            {
                if (_curve24mmPubAbsb365Switch == value)
                    return;

                _curve24mmPubAbsb365Switch = value;
                RaisePropertyChanged(() => Curve24mmPubAbsb365Switch);
            }
        }
        public float Curve24mmPubAbsb470Switch
        {
            get { return _curve24mmPubAbsb470Switch; }
            set
            {
                if (_curve24mmPubAbsb470Switch == value)
                    return;

                _curve24mmPubAbsb470Switch = value;
                RaisePropertyChanged(() => Curve24mmPubAbsb470Switch);
            }
        }
        public float Curve24mmPubMaxAbsb365
        {
            get { return _curve24mmPubMaxAbsb365; }
            set
            {
                if (_curve24mmPubMaxAbsb365 == value)
                    return;

                _curve24mmPubMaxAbsb365 = value;
                RaisePropertyChanged(() => Curve24mmPubMaxAbsb365);
            }
        }

        /// <summary>
        /// Cached 24mm curve parameters.
        /// </summary>
        public SP910OIL_T_OiwCurve[] Curve24mm = new SP910OIL_T_OiwCurve[SP910OIL_T_OiwPara.GetCurveNum()];

        /// <summary>
        /// Backing fields for the 24mm editor. The index starts at 0, numbers at zero and the name
        /// at null until a read fills them. The Curve24mm cache above is sized by GetCurveNum() and
        /// holds null entries until filled.
        /// </summary>
        private int _curve24mmCurIndex;
        private string _curve24mmName;
        private ushort _curve24mmSetPoint1;
        private ushort _curve24mmSetPoint2;
        private ushort _curve24mmSetPoint3;
        private ushort _curve24mmRaw01;
        private ushort _curve24mmRaw02;
        private ushort _curve24mmRaw03;
        private ushort _curve24mmRaw04;
        private ushort _curve24mmRaw05;
        private ushort _curve24mmRaw06;
        private ushort _curve24mmRaw07;
        private ushort _curve24mmRaw08;
        private ushort _curve24mmRaw09;
        private ushort _curve24mmRaw10;
        private ushort _curve24mmRaw11;
        private ushort _curve24mmRaw12;
        private byte _curve24mmLEDT365LEDNum;
        private byte _curve24mmLEDT365PDNum;
        private ushort _curve24mmLEDT365Current;
        private byte _curve24mmLEDS365LEDNum;
        private byte _curve24mmLEDS365PDNum;
        private ushort _curve24mmLEDS365Current;
        private byte _curve24mmLEDT470LEDNum;
        private byte _curve24mmLEDT470PDNum;
        private ushort _curve24mmLEDT470Current;
        private byte _curve24mmLEDS470LEDNum;
        private byte _curve24mmLEDS470PDNum;
        private ushort _curve24mmLEDS470Current;
        /// <summary>
        /// Backing fields for the five 24mm pub values, written together by SetPub24mmPara.
        /// </summary>
        private float _curve24mmPubMaxS365;
        private float _curve24mmPubMaxS470;
        private float _curve24mmPubAbsb365Switch;
        private float _curve24mmPubAbsb470Switch;
        private float _curve24mmPubMaxAbsb365;
        #endregion

        /// <summary>
        /// 16mm Curve operation commands
        /// </summary>
        public ReactiveCommand Curve16mmReadOneCommand
        {
            // Notifying holders for the 16mm curve commands, all assigned in the constructor.
            get { return _curve16mmReadOneCommand; }
            set
            {
                if (Equals(_curve16mmReadOneCommand, value))
                {
                    return;
                } //Nothing to Change

                _curve16mmReadOneCommand = value;
                RaisePropertyChanged(() => Curve16mmReadOneCommand);
            }
        }
        public ReactiveCommand Curve16mmWriteOneCommand
        {
            get { return _curve16mmWriteOneCommand; }
            set
            {
                if (Equals(_curve16mmWriteOneCommand, value))
                {
                    return;
                } //Nothing to Change

                _curve16mmWriteOneCommand = value;
                RaisePropertyChanged(() => Curve16mmWriteOneCommand);
            }
        }
        public ReactiveCommand Curve16mmClearOneCommand
        {
            get { return _curve16mmClearOneCommand; }
            set
            {
                if (Equals(_curve16mmClearOneCommand, value))
                {
                    return;
                } //Nothing to Change

                _curve16mmClearOneCommand = value;
                RaisePropertyChanged(() => Curve16mmClearOneCommand);
            }
        }
        public ReactiveCommand Curve16mmClearAllCommand
        {
            get { return _curve16mmClearAllCommand; }
            set
            {
                if (Equals(_curve16mmClearAllCommand, value))
                {
                    return;
                } //Nothing to Change

                _curve16mmClearAllCommand = value;
                RaisePropertyChanged(() => Curve16mmClearAllCommand);
            }
        }
        public ReactiveCommand Curve16mmReadPubCommand
        {
            get { return _curve16mmReadPubCommand; }
            set
            {
                if (Equals(_curve16mmReadPubCommand, value))
                {
                    return;
                } //Nothing to Change

                _curve16mmReadPubCommand = value;
                RaisePropertyChanged(() => Curve16mmReadPubCommand);
            }
        }
        public ReactiveCommand Curve16mmWritePubCommand
        {
            get { return _curve16mmWritePubCommand; }
            set
            {
                if (Equals(_curve16mmWritePubCommand, value))
                {
                    return;
                } //Nothing to Change

                _curve16mmWritePubCommand = value;
                RaisePropertyChanged(() => Curve16mmWritePubCommand);
            }
        }
        public ReactiveCommand Curve16mmMeasureCommand
        {
            get { return _curve16mmMeasureCommand; }
            set
            {
                if (Equals(_curve16mmMeasureCommand, value))
                {
                    return;
                } //Nothing to Change

                _curve16mmMeasureCommand = value;
                RaisePropertyChanged(() => Curve16mmMeasureCommand);
            }
        }
        public ReactiveCommand Curve16mmZeroCommand
        {
            get { return _curve16mmZeroCommand; }
            set
            {
                if (Equals(_curve16mmZeroCommand, value))
                {
                    return;
                } //Nothing to Change

                _curve16mmZeroCommand = value;
                RaisePropertyChanged(() => Curve16mmZeroCommand);
            }
        }
        public ReactiveCommand WriteCurrentToAll16Command
        {
            get { return _writeCurrentToAll16Command; }
            set
            {
                if (Equals(_writeCurrentToAll16Command, value))
                {
                    return;
                } //Nothing to Change

                _writeCurrentToAll16Command = value;
                RaisePropertyChanged(() => WriteCurrentToAll16Command);
            }
        }

        /// <summary>
        /// Backing fields for the 16mm commands.
        /// </summary>
        private ReactiveCommand _curve16mmReadOneCommand;
        private ReactiveCommand _curve16mmWriteOneCommand;
        private ReactiveCommand _curve16mmClearOneCommand;
        private ReactiveCommand _curve16mmClearAllCommand;
        private ReactiveCommand _writeCurrentToAll16Command;
        private ReactiveCommand _curve16mmReadPubCommand;
        private ReactiveCommand _curve16mmWritePubCommand;
        private ReactiveCommand _curve16mmMeasureCommand;
        private ReactiveCommand _curve16mmZeroCommand;

        /// <summary>
        /// Selected 16mm curve. It is used by the 16mm read, write, clear, zero, measure and redraw
        /// methods, and serves as ClearAll16mmCurve's loop counter. The setter has no range check.
        /// </summary>
        public int Curve16mmCurIndex
        {
            get { return _curve16mmCurIndex; }
            set
            {
                if (_curve16mmCurIndex == value)
                    return;

                _curve16mmCurIndex = value;
                RaisePropertyChanged(() => Curve16mmCurIndex);
            }
        }
        /// <summary>
        /// Editable 16mm curve name. It is null until a read or clear sets it.
        /// </summary>
        public string Curve16mmName
        {
            get { return _curve16mmName; }
            set
            {
                if (String.Equals(_curve16mmName, value, StringComparison.Ordinal))
                {
                    return;
                } //Nothing to Change

                _curve16mmName = value;
                RaisePropertyChanged(() => Curve16mmName);
            }
        }
        /// <summary>
        /// First 16mm set-point editor, matching SetPoint[0].
        /// </summary>
        public ushort Curve16mmSetPoint1
        {
            get { return _curve16mmSetPoint1; }
            set
            {
                if (_curve16mmSetPoint1 == value)
                    return;

                _curve16mmSetPoint1 = value;
                RaisePropertyChanged(() => Curve16mmSetPoint1);
            }
        }
        public ushort Curve16mmSetPoint2
        {
            get { return _curve16mmSetPoint2; }
            set
            {
                if (_curve16mmSetPoint2 == value)
                    return;

                _curve16mmSetPoint2 = value;
                RaisePropertyChanged(() => Curve16mmSetPoint2);
            }
        }
        public ushort Curve16mmSetPoint3
        {
            get { return _curve16mmSetPoint3; }
            set
            {
                if (_curve16mmSetPoint3 == value)
                    return;

                _curve16mmSetPoint3 = value;
                RaisePropertyChanged(() => Curve16mmSetPoint3);
            }
        }
        /// <summary>
        /// First of the twelve 16mm raw editors, matching Raw[0].
        /// </summary>
        public ushort Curve16mmRaw01
        {
            get { return _curve16mmRaw01; }
            set
            {
                if (_curve16mmRaw01 == value)
                    return;

                _curve16mmRaw01 = value;
                RaisePropertyChanged(() => Curve16mmRaw01);
            }
        }
        public ushort Curve16mmRaw02
        {
            get { return _curve16mmRaw02; }
            set
            {
                if (_curve16mmRaw02 == value)
                    return;

                _curve16mmRaw02 = value;
                RaisePropertyChanged(() => Curve16mmRaw02);
            }
        }
        public ushort Curve16mmRaw03
        {
            get { return _curve16mmRaw03; }
            set
            {
                if (_curve16mmRaw03 == value)
                    return;

                _curve16mmRaw03 = value;
                RaisePropertyChanged(() => Curve16mmRaw03);
            }
        }
        public ushort Curve16mmRaw04
        {
            get { return _curve16mmRaw04; }
            set
            {
                if (_curve16mmRaw04 == value)
                    return;

                _curve16mmRaw04 = value;
                RaisePropertyChanged(() => Curve16mmRaw04);
            }
        }
        public ushort Curve16mmRaw05
        {
            get { return _curve16mmRaw05; }
            set
            {
                if (_curve16mmRaw05 == value)
                    return;

                _curve16mmRaw05 = value;
                RaisePropertyChanged(() => Curve16mmRaw05);
            }
        }
        public ushort Curve16mmRaw06
        {
            get { return _curve16mmRaw06; }
            set
            {
                if (_curve16mmRaw06 == value)
                    return;

                _curve16mmRaw06 = value;
                RaisePropertyChanged(() => Curve16mmRaw06);
            }
        }
        public ushort Curve16mmRaw07
        {
            get { return _curve16mmRaw07; }
            set
            {
                if (_curve16mmRaw07 == value)
                    return;

                _curve16mmRaw07 = value;
                RaisePropertyChanged(() => Curve16mmRaw07);
            }
        }
        public ushort Curve16mmRaw08
        {
            get { return _curve16mmRaw08; }
            set
            {
                if (_curve16mmRaw08 == value)
                    return;

                _curve16mmRaw08 = value;
                RaisePropertyChanged(() => Curve16mmRaw08);
            }
        }
        public ushort Curve16mmRaw09
        {
            get { return _curve16mmRaw09; }
            set
            {
                if (_curve16mmRaw09 == value)
                    return;

                _curve16mmRaw09 = value;
                RaisePropertyChanged(() => Curve16mmRaw09);
            }
        }
        public ushort Curve16mmRaw10
        {
            get { return _curve16mmRaw10; }
            set
            {
                if (_curve16mmRaw10 == value)
                    return;

                _curve16mmRaw10 = value;
                RaisePropertyChanged(() => Curve16mmRaw10);
            }
        }
        public ushort Curve16mmRaw11
        {
            get { return _curve16mmRaw11; }
            set
            {
                if (_curve16mmRaw11 == value)
                    return;

                _curve16mmRaw11 = value;
                RaisePropertyChanged(() => Curve16mmRaw11);
            }
        }
        public ushort Curve16mmRaw12
        {
            get { return _curve16mmRaw12; }
            set
            {
                if (_curve16mmRaw12 == value)
                    return;

                _curve16mmRaw12 = value;
                RaisePropertyChanged(() => Curve16mmRaw12);
            }
        }
        /// <summary>
        /// First 16mm LED block: byte LED and PD numbers, then a ushort current.
        /// </summary>
        public byte Curve16mmLEDT365LEDNum
        {
            get { return _curve16mmLEDT365LEDNum; }
            set
            {
                if (_curve16mmLEDT365LEDNum == value)
                    return;

                _curve16mmLEDT365LEDNum = value;
                RaisePropertyChanged(() => Curve16mmLEDT365LEDNum);
            }
        }
        public byte Curve16mmLEDT365PDNum
        {
            get { return _curve16mmLEDT365PDNum; }
            set
            {
                if (_curve16mmLEDT365PDNum == value)
                    return;

                _curve16mmLEDT365PDNum = value;
                RaisePropertyChanged(() => Curve16mmLEDT365PDNum);
            }
        }
        /// <summary>
        /// Current for the first 16mm LED block.
        /// </summary>
        public ushort Curve16mmLEDT365Current
        {
            get { return _curve16mmLEDT365Current; }
            set
            {
                if (_curve16mmLEDT365Current == value)
                    return;

                _curve16mmLEDT365Current = value;
                RaisePropertyChanged(() => Curve16mmLEDT365Current);
            }
        }
        public byte Curve16mmLEDS365LEDNum
        {
            get { return _curve16mmLEDS365LEDNum; }
            set
            {
                if (_curve16mmLEDS365LEDNum == value)
                    return;

                _curve16mmLEDS365LEDNum = value;
                RaisePropertyChanged(() => Curve16mmLEDS365LEDNum);
            }
        }
        public byte Curve16mmLEDS365PDNum
        {
            get { return _curve16mmLEDS365PDNum; }
            set
            {
                if (_curve16mmLEDS365PDNum == value)
                    return;

                _curve16mmLEDS365PDNum = value;
                RaisePropertyChanged(() => Curve16mmLEDS365PDNum);
            }
        }
        public ushort Curve16mmLEDS365Current
        {
            get { return _curve16mmLEDS365Current; }
            set
            {
                if (_curve16mmLEDS365Current == value)
                    return;

                _curve16mmLEDS365Current = value;
                RaisePropertyChanged(() => Curve16mmLEDS365Current);
            }
        }
        public byte Curve16mmLEDT470LEDNum
        {
            get { return _curve16mmLEDT470LEDNum; }
            set
            {
                if (_curve16mmLEDT470LEDNum == value)
                    return;

                _curve16mmLEDT470LEDNum = value;
                RaisePropertyChanged(() => Curve16mmLEDT470LEDNum);
            }
        }
        public byte Curve16mmLEDT470PDNum
        {
            get { return _curve16mmLEDT470PDNum; }
            set
            {
                if (_curve16mmLEDT470PDNum == value)
                    return;

                _curve16mmLEDT470PDNum = value;
                RaisePropertyChanged(() => Curve16mmLEDT470PDNum);
            }
        }
        public ushort Curve16mmLEDT470Current
        {
            get { return _curve16mmLEDT470Current; }
            set
            {
                if (_curve16mmLEDT470Current == value)
                    return;

                _curve16mmLEDT470Current = value;
                RaisePropertyChanged(() => Curve16mmLEDT470Current);
            }
        }
        public byte Curve16mmLEDS470LEDNum
        {
            get { return _curve16mmLEDS470LEDNum; }
            set
            {
                if (_curve16mmLEDS470LEDNum == value)
                    return;

                _curve16mmLEDS470LEDNum = value;
                RaisePropertyChanged(() => Curve16mmLEDS470LEDNum);
            }
        }
        public byte Curve16mmLEDS470PDNum
        {
            get { return _curve16mmLEDS470PDNum; }
            set
            {
                if (_curve16mmLEDS470PDNum == value)
                    return;

                _curve16mmLEDS470PDNum = value;
                RaisePropertyChanged(() => Curve16mmLEDS470PDNum);
            }
        }
        public ushort Curve16mmLEDS470Current
        {
            get { return _curve16mmLEDS470Current; }
            set
            {
                if (_curve16mmLEDS470Current == value)
                    return;

                _curve16mmLEDS470Current = value;
                RaisePropertyChanged(() => Curve16mmLEDS470Current);
            }
        }

        /// <summary>
        /// Float pub editors for 16mm, compared with ==. NaN always raises a notification.
        /// </summary>
        public float Curve16mmPubMaxS365
        {
            get { return _curve16mmPubMaxS365; }
            set
            {
                if (_curve16mmPubMaxS365 == value)
                    return;

                _curve16mmPubMaxS365 = value;
                RaisePropertyChanged(() => Curve16mmPubMaxS365);
            }
        }
        public float Curve16mmPubMaxS470
        {
            get { return _curve16mmPubMaxS470; }
            set
            {
                if (_curve16mmPubMaxS470 == value)
                    return;

                _curve16mmPubMaxS470 = value;
                RaisePropertyChanged(() => Curve16mmPubMaxS470);
            }
        }
        public float Curve16mmPubAbsb365Switch
        {
            get { return _curve16mmPubAbsb365Switch; }
            set
            {
                if (_curve16mmPubAbsb365Switch == value)
                    return;

                _curve16mmPubAbsb365Switch = value;
                RaisePropertyChanged(() => Curve16mmPubAbsb365Switch);
            }
        }
        public float Curve16mmPubAbsb470Switch
        {
            get { return _curve16mmPubAbsb470Switch; }
            set
            {
                if (_curve16mmPubAbsb470Switch == value)
                    return;

                _curve16mmPubAbsb470Switch = value;
                RaisePropertyChanged(() => Curve16mmPubAbsb470Switch);
            }
        }
        public float Curve16mmPubMaxAbsb365
        {
            get { return _curve16mmPubMaxAbsb365; }
            set
            {
                if (_curve16mmPubMaxAbsb365 == value)
                    return;

                _curve16mmPubMaxAbsb365 = value;
                RaisePropertyChanged(() => Curve16mmPubMaxAbsb365);
            }
        }

        /// <summary>
        /// Cached 16mm curve parameters.
        /// </summary>
        public SP910OIL_T_OiwCurve[] Curve16mm = new SP910OIL_T_OiwCurve[SP910OIL_T_OiwPara.GetCurveNum()];

        /// <summary>
        /// Backing fields for the 16mm editor. The Curve16mm cache above is sized by GetCurveNum()
        /// and holds nulls until OnLoaded or a read, write or clear fills a slot.
        /// </summary>
        private int _curve16mmCurIndex;
        private string _curve16mmName;
        private ushort _curve16mmSetPoint1;
        private ushort _curve16mmSetPoint2;
        private ushort _curve16mmSetPoint3;
        private ushort _curve16mmRaw01;
        private ushort _curve16mmRaw02;
        private ushort _curve16mmRaw03;
        private ushort _curve16mmRaw04;
        private ushort _curve16mmRaw05;
        private ushort _curve16mmRaw06;
        private ushort _curve16mmRaw07;
        private ushort _curve16mmRaw08;
        private ushort _curve16mmRaw09;
        private ushort _curve16mmRaw10;
        private ushort _curve16mmRaw11;
        private ushort _curve16mmRaw12;
        private byte _curve16mmLEDT365LEDNum;
        private byte _curve16mmLEDT365PDNum;
        private ushort _curve16mmLEDT365Current;
        private byte _curve16mmLEDS365LEDNum;
        private byte _curve16mmLEDS365PDNum;
        private ushort _curve16mmLEDS365Current;
        private byte _curve16mmLEDT470LEDNum;
        private byte _curve16mmLEDT470PDNum;
        private ushort _curve16mmLEDT470Current;
        private byte _curve16mmLEDS470LEDNum;
        private byte _curve16mmLEDS470PDNum;
        private ushort _curve16mmLEDS470Current;
        /// <summary>
        /// Backing fields for the five 16mm pub values, written together by SetPub16mmPara.
        /// </summary>
        private float _curve16mmPubMaxS365;
        private float _curve16mmPubMaxS470;
        private float _curve16mmPubAbsb365Switch;
        private float _curve16mmPubAbsb470Switch;
        private float _curve16mmPubMaxAbsb365;
    }
}
