/*
 * Provides the factory-test screen for one Modbus RTU device, exposing bindable properties and
 * ReactiveUI commands that each forward to a device-specific RTU master. Each command runs an
 * async method that awaits one or more master calls, copies the result into properties, and
 * appends a success or failure line to Message. GetSystemParameters and GetPara read the device
 * into the System and Para properties; SetPara and the SysSet methods write edited values back.
 * ParaSaveAsCsv chains both reads before building a CSV record, so it exports only what was just
 * read. Two sensor groups share the same read path and differ only in their Modbus address and
 * result properties.
 */
using System;
using System.Threading.Tasks;
using ReactiveUI;
using torsaTix.Model;
using torsaTix.Modbus;

namespace torsaTix.PC.ViewModels
{
    /// <summary>
    /// The base class is given the tab title "Factory" plus the device and product id, and supplies
    /// ModbusRtuMaster and CsvMaBle2ParaSave used here.
    /// </summary>
    class MaBle2FactoryViewModel : ModebusDeviceTabCsvViewModel
    {
        /// <summary>
        /// Set once in the constructor with an "as" cast, so it is null when the inherited master
        /// is not a MaBle2ModbusRtuMaster. SetWorkStatus, GetWorkStatus and GetSystemParameters
        /// return early on null; every other method calls it directly and needs the cast to have
        /// succeeded.
        /// </summary>
        MaBle2ModbusRtuMaster _sfcMaster;

        /// <summary>
        /// Running log shown to the user; every method appends Environment.NewLine plus a line
        /// rather than replacing it. It starts null, and C# concatenation treats null as empty, so
        /// the first entry begins with a line break.
        /// </summary>
        string _Message;
        public string Message
        {
            get { return _Message; }
            set
            {
                // Ordinal string comparison; an unchanged value raises no PropertyChanged, which
                // keeps bindings from refreshing needlessly.
                if (string.Equals(_Message, value)) return;
                _Message = value;
                RaisePropertyChanged(nameof(Message));
            }
        }

        /// <summary>
        /// All command properties follow the same pattern: the setter notifies only when the
        /// reference changes, and each is assigned exactly once in the constructor.
        /// </summary>
        ReactiveCommand _RestartCPUCommand;
        public ReactiveCommand RestartCPUCommand { get => _RestartCPUCommand; set { if (Equals(_RestartCPUCommand, value)) return; _RestartCPUCommand = value; RaisePropertyChanged(nameof(RestartCPUCommand)); } }

        ReactiveCommand _ResetBTLECommand;
        public ReactiveCommand ResetBTLECommand { get => _ResetBTLECommand; set { if (Equals(_ResetBTLECommand, value)) return; _ResetBTLECommand = value; RaisePropertyChanged(nameof(ResetBTLECommand)); } }

        ReactiveCommand _ParaSaveAsCsvCommand;
        public ReactiveCommand ParaSaveAsCsvCommand { get => _ParaSaveAsCsvCommand; set { if (Equals(_ParaSaveAsCsvCommand, value)) return; _ParaSaveAsCsvCommand = value; RaisePropertyChanged(nameof(ParaSaveAsCsvCommand)); } }

        #region work status

        /// <summary>
        /// Holds either the text returned by GetWorkStatus or a fixed sentence chosen by
        /// SetWorkStatus after an "OK!" reply.
        /// </summary>
        string _WorkStatus;
        public string WorkStatus { get => _WorkStatus; set { if (string.Equals(_WorkStatus, value)) return; _WorkStatus = value; RaisePropertyChanged(nameof(WorkStatus)); } }

        ReactiveCommand _SetWorkStatusCommand;
        public ReactiveCommand SetWorkStatusCommand { get => _SetWorkStatusCommand; set { if (Equals(_SetWorkStatusCommand, value)) return; _SetWorkStatusCommand = value; RaisePropertyChanged(nameof(SetWorkStatusCommand)); } }

        ReactiveCommand _GetWorkStatusCommand;
        public ReactiveCommand GetWorkStatusCommand { get => _GetWorkStatusCommand; set { if (Equals(_GetWorkStatusCommand, value)) return; _GetWorkStatusCommand = value; RaisePropertyChanged(nameof(GetWorkStatusCommand)); } }

        #endregion

        #region system

        /// <summary>
        /// Fixed at seven entries; GetSystemParameters copies sp.Rsv into it element by element, so
        /// a reply with more than seven reserved words would throw IndexOutOfRangeException.
        /// </summary>
        public ushort[] SysRsv = new ushort[7];
        /// <summary>
        /// These status words are plain fields, not properties, so changing them raises no
        /// PropertyChanged; they are only refreshed by GetSystemParameters.
        /// </summary>
        public ushort SysRunStatus;
        public ushort SysCommStatus;
        public ushort SysCalibStatus;
        public ushort SysConfigStatus;

        uint _SysProductNumber;
        public uint SysProductNumber { get => _SysProductNumber; set { if (_SysProductNumber == value) return; _SysProductNumber = value; RaisePropertyChanged(nameof(SysProductNumber)); } }

        /// <summary>
        /// The four string properties below are filled from fixed-length char arrays cut at the
        /// first NUL, and SysSerial and SysHardVersion are also the values the SysSet commands send
        /// back.
        /// </summary>
        string _SysDeviceName;
        public string SysDeviceName { get => _SysDeviceName; set { if (string.Equals(_SysDeviceName, value)) return; _SysDeviceName = value; RaisePropertyChanged(nameof(SysDeviceName)); } }

        string _SysSerial;
        public string SysSerial { get => _SysSerial; set { if (string.Equals(_SysSerial, value)) return; _SysSerial = value; RaisePropertyChanged(nameof(SysSerial)); } }

        string _SysHardVersion;
        public string SysHardVersion { get => _SysHardVersion; set { if (string.Equals(_SysHardVersion, value)) return; _SysHardVersion = value; RaisePropertyChanged(nameof(SysHardVersion)); } }

        string _SysSoftVersion;
        public string SysSoftVersion { get => _SysSoftVersion; set { if (string.Equals(_SysSoftVersion, value)) return; _SysSoftVersion = value; RaisePropertyChanged(nameof(SysSoftVersion)); } }

        /// <summary>
        /// Copied straight from the system-parameter reply with no notification, like the status
        /// fields.
        /// </summary>
        public ushort SysIsBrarelia;

        ReactiveCommand _SysSetSerialCommand;
        public ReactiveCommand SysSetSerialCommand { get => _SysSetSerialCommand; set { if (Equals(_SysSetSerialCommand, value)) return; _SysSetSerialCommand = value; RaisePropertyChanged(nameof(SysSetSerialCommand)); } }

        ReactiveCommand _SysSetHardVersionCommand;
        public ReactiveCommand SysSetHardVersionCommand { get => _SysSetHardVersionCommand; set { if (Equals(_SysSetHardVersionCommand, value)) return; _SysSetHardVersionCommand = value; RaisePropertyChanged(nameof(SysSetHardVersionCommand)); } }

        ReactiveCommand _SysReadCommand;
        public ReactiveCommand SysReadCommand { get => _SysReadCommand; set { if (Equals(_SysReadCommand, value)) return; _SysReadCommand = value; RaisePropertyChanged(nameof(SysReadCommand)); } }

        #endregion

        #region para

        /// <summary>
        /// Public field with no change notification. After GetPara it is the object returned by the
        /// master; SetPara creates one if still null and overwrites its USART fields before sending
        /// it.
        /// </summary>
        public MaBle2Para Para;

        ReactiveCommand _ReadParaCommand;
        public ReactiveCommand ReadParaCommand { get => _ReadParaCommand; set { if (Equals(_ReadParaCommand, value)) return; _ReadParaCommand = value; RaisePropertyChanged(nameof(ReadParaCommand)); } }

        ReactiveCommand _WriteParaCommand;
        public ReactiveCommand WriteParaCommand { get => _WriteParaCommand; set { if (Equals(_WriteParaCommand, value)) return; _WriteParaCommand = value; RaisePropertyChanged(nameof(WriteParaCommand)); } }

        /// <summary>
        /// The USART properties are the editable copy of the device parameters: GetPara fills them
        /// from the reply and SetPara copies them back into Para before writing.
        /// </summary>
        uint _Usart1BaudRate;
        public uint Usart1BaudRate { get => _Usart1BaudRate; set { if (_Usart1BaudRate == value) return; _Usart1BaudRate = value; RaisePropertyChanged(nameof(Usart1BaudRate)); } }

        ushort _Usart1Databits;
        public ushort Usart1Databits { get => _Usart1Databits; set { if (_Usart1Databits == value) return; _Usart1Databits = value; RaisePropertyChanged(nameof(Usart1Databits)); } }

        ushort _Usart1Stopbits;
        public ushort Usart1Stopbits { get => _Usart1Stopbits; set { if (_Usart1Stopbits == value) return; _Usart1Stopbits = value; RaisePropertyChanged(nameof(Usart1Stopbits)); } }
        
        /// <summary>
        /// Filled by GetPara but not copied back by SetPara; writing relies on the string form
        /// sUsart1Parity instead.
        /// </summary>
        ushort _Usart1Parity;
        public ushort Usart1Parity { get => _Usart1Parity; set { if (_Usart1Parity == value) return; _Usart1Parity = value; RaisePropertyChanged(nameof(Usart1Parity)); } }

        /// <summary>
        /// String form of USART1 parity; this, not the numeric Usart1Parity, is what SetPara places
        /// in Para.
        /// </summary>
        string _sUsart1Parity;
        public string sUsart1Parity { get => _sUsart1Parity; set { if (string.Equals(_sUsart1Parity, value)) return; _sUsart1Parity = value; RaisePropertyChanged(nameof(sUsart1Parity)); } }

        uint _Usart3BaudRate;
        public uint Usart3BaudRate { get => _Usart3BaudRate; set { if (_Usart3BaudRate == value) return; _Usart3BaudRate = value; RaisePropertyChanged(nameof(Usart3BaudRate)); } }

        ushort _Usart3Databits;
        public ushort Usart3Databits { get => _Usart3Databits; set { if (_Usart3Databits == value) return; _Usart3Databits = value; RaisePropertyChanged(nameof(Usart3Databits)); } }

        ushort _Usart3Stopbits;
        public ushort Usart3Stopbits { get => _Usart3Stopbits; set { if (_Usart3Stopbits == value) return; _Usart3Stopbits = value; RaisePropertyChanged(nameof(Usart3Stopbits)); } }

        /// <summary>
        /// Like Usart1Parity, read by GetPara and not copied back; SetPara uses sUsart3Parity.
        /// </summary>
        ushort _Usart3Parity;
        public ushort Usart3Parity { get => _Usart3Parity; set { if (_Usart3Parity == value) return; _Usart3Parity = value; RaisePropertyChanged(nameof(Usart3Parity)); } }

        string _sUsart3Parity;
        public string sUsart3Parity { get => _sUsart3Parity; set { if (string.Equals(_sUsart3Parity, value)) return; _sUsart3Parity = value; RaisePropertyChanged(nameof(sUsart3Parity)); } }

        #endregion

        #region sensor

        /// <summary>
        /// Modbus slave address of the first sensor; ReadSensorPN and ReadSensorValue pass it
        /// together with the register properties below to the master.
        /// </summary>
        ushort _SensorModbusAddr;
        public ushort SensorModbusAddr { get => _SensorModbusAddr; set { if (_SensorModbusAddr == value) return; _SensorModbusAddr = value; RaisePropertyChanged(nameof(SensorModbusAddr)); } }

        ushort _SensorPNRegAddr;
        public ushort SensorPNRegAddr { get => _SensorPNRegAddr; set { if (_SensorPNRegAddr == value) return; _SensorPNRegAddr = value; RaisePropertyChanged(nameof(SensorPNRegAddr)); } }

        uint _SensorPN;
        public uint SensorPN { get => _SensorPN; set { if (_SensorPN == value) return; _SensorPN = value; RaisePropertyChanged(nameof(SensorPN)); } }

        ReactiveCommand _ReadPNCommand;
        public ReactiveCommand ReadPNCommand { get => _ReadPNCommand; set { if (Equals(_ReadPNCommand, value)) return; _ReadPNCommand = value; RaisePropertyChanged(nameof(ReadPNCommand)); } }


        ushort _SensorValueRegAddr;
        public ushort SensorValueRegAddr { get => _SensorValueRegAddr; set { if (_SensorValueRegAddr == value) return; _SensorValueRegAddr = value; RaisePropertyChanged(nameof(SensorValueRegAddr)); } }

        float _SensorValue;
        public float SensorValue { get => _SensorValue; set { if (_SensorValue == value) return; _SensorValue = value; RaisePropertyChanged(nameof(SensorValue)); } }

        ReactiveCommand _ReadValueCommand;
        public ReactiveCommand ReadValueCommand { get => _ReadValueCommand; set { if (Equals(_ReadValueCommand, value)) return; _ReadValueCommand = value; RaisePropertyChanged(nameof(ReadValueCommand)); } }

        /// <summary>
        /// Second sensor group; it mirrors the first and by default differs only in slave address
        /// (60 instead of 10), using the same two register addresses.
        /// </summary>
        ushort _SensorModbusAddr2;
        public ushort SensorModbusAddr2 { get => _SensorModbusAddr2; set { if (_SensorModbusAddr2 == value) return; _SensorModbusAddr2 = value; RaisePropertyChanged(nameof(SensorModbusAddr2)); } }

        ushort _SensorPNRegAddr2;
        public ushort SensorPNRegAddr2 { get => _SensorPNRegAddr2; set { if (_SensorPNRegAddr2 == value) return; _SensorPNRegAddr2 = value; RaisePropertyChanged(nameof(SensorPNRegAddr2)); } }

        uint _SensorPN2;
        public uint SensorPN2 { get => _SensorPN2; set { if (_SensorPN2 == value) return; _SensorPN2 = value; RaisePropertyChanged(nameof(SensorPN2)); } }

        ReactiveCommand _ReadPNCommand2;
        public ReactiveCommand ReadPNCommand2 { get => _ReadPNCommand2; set { if (Equals(_ReadPNCommand2, value)) return; _ReadPNCommand2 = value; RaisePropertyChanged(nameof(ReadPNCommand2)); } }


        ushort _SensorValueRegAddr2;
        public ushort SensorValueRegAddr2 { get => _SensorValueRegAddr2; set { if (_SensorValueRegAddr2 == value) return; _SensorValueRegAddr2 = value; RaisePropertyChanged(nameof(SensorValueRegAddr2)); } }

        float _SensorValue2;
        public float SensorValue2 { get => _SensorValue2; set { if (_SensorValue2 == value) return; _SensorValue2 = value; RaisePropertyChanged(nameof(SensorValue2)); } }

        ReactiveCommand _ReadValueCommand2;
        public ReactiveCommand ReadValueCommand2 { get => _ReadValueCommand2; set { if (Equals(_ReadValueCommand2, value)) return; _ReadValueCommand2 = value; RaisePropertyChanged(nameof(ReadValueCommand2)); } }

        #endregion
        public MaBle2FactoryViewModel(ModbusRtuDevice modbusDevice,  ProductId id) : base("Factory", modbusDevice, id)
        {
            // Must run before any command fires, since every command method reads _sfcMaster.
            _sfcMaster = ModbusRtuMaster as MaBle2ModbusRtuMaster;

            // The generic form forwards the command parameter as the selection string, so the view
            // must supply e.g. "factory" when executing it.
            SetWorkStatusCommand = ReactiveCommand.CreateFromTask<string>(SetWorkStatus);
            GetWorkStatusCommand = ReactiveCommand.CreateFromTask(GetWorkStatus);

            ResetBTLECommand = ReactiveCommand.CreateFromTask(RebootBTLE);
            RestartCPUCommand = ReactiveCommand.CreateFromTask(RebootCPU);
            ParaSaveAsCsvCommand = ReactiveCommand.CreateFromTask(ParaSaveAsCsv);
            SysSetSerialCommand = ReactiveCommand.CreateFromTask(SetSystemSerial);
            SysSetHardVersionCommand = ReactiveCommand.CreateFromTask(SetSystemHardversion);
            SysReadCommand = ReactiveCommand.CreateFromTask(GetSystemParameters);
            ReadParaCommand = ReactiveCommand.CreateFromTask(GetPara);
            WriteParaCommand = ReactiveCommand.CreateFromTask(SetPara);

            // Defaults for the first sensor; the user can edit them before pressing the read
            // buttons, which read the properties at call time.
            SensorModbusAddr = 10;
            SensorPNRegAddr = 41005;
            SensorValueRegAddr= 1006;
            ReadPNCommand = ReactiveCommand.CreateFromTask(ReadSensorPN);
            ReadValueCommand  = ReactiveCommand.CreateFromTask(ReadSensorValue);

            SensorModbusAddr2 = 60;
            SensorPNRegAddr2 = 41005;
            SensorValueRegAddr2 = 1006;
            ReadPNCommand2 = ReactiveCommand.CreateFromTask(ReadSensorPN2);
            ReadValueCommand2 = ReactiveCommand.CreateFromTask(ReadSensorValue2);
        }


        #region Func

        /// <summary>
        /// Awaits the master's CPU restart, logs the outcome and returns the acknowledgement so
        /// callers can chain on it.
        /// </summary>
        public async Task<bool> RebootCPU() 
        {
            bool ack = await _sfcMaster.RebootCPU();
            if (ack) Message += Environment.NewLine + "Restart system success!";
            else Message += Environment.NewLine + "Restart system failed!";
 
            return ack;
        }

        /// <summary>
        /// Same shape as RebootCPU but uses the master's Bluetooth module reset.
        /// </summary>
        public async Task<bool> RebootBTLE()
        { 
            bool ack = await _sfcMaster.RebootRN4870();

            if (ack) Message += Environment.NewLine + "Reset bluetooth success!";
            else Message += Environment.NewLine + "Reset bluetooth failed!";

            return ack;
        }

        /// <summary>
        /// Sends the selection, logs the raw reply and, only when the reply is exactly "OK!",
        /// updates WorkStatus. Example: "factory" with "OK!" gives "Factory work status!"; any
        /// other selection with "OK!" gives "User work status!"; any other reply leaves WorkStatus
        /// unchanged.
        /// </summary>
        public async Task SetWorkStatus(string selection)
        {
            if (_sfcMaster == null) return;

            string ack = await _sfcMaster.SetWorkStatus(selection);

            Message += Environment.NewLine + "Set " + selection + "work status " + ack;
   
            if (ack == "OK!")
            {
                if (selection == "factory") WorkStatus = "Factory work status!";
                else WorkStatus = "User work status!";
            }
        }
        /// <summary>
        /// Stores the device reply verbatim in WorkStatus and the log; a null master does nothing
        /// and logs nothing.
        /// </summary>
        public async Task GetWorkStatus()
        {
            if (_sfcMaster != null)
            {
                string ack = await _sfcMaster.GetWorkStatus();
                WorkStatus = ack;
            
                Message += Environment.NewLine + "Work status: " + ack + "!"; 
            }
        }
        /// <summary>
        /// Reads system parameters, then device parameters, and stops at the first failure so the
        /// CSV never mixes fresh data with stale values. On success it builds one record stamped
        /// with local time and returns the save result.
        /// </summary>
        public async Task<bool> ParaSaveAsCsv()
        {
            if (!await GetSystemParameters()) return false;
            if (!await GetPara()) return false;


            CsvMABLE2Para p = new CsvMABLE2Para();
            p.PN = SysProductNumber;
            p.SN = SysSerial;
            // The MAC comes from the master itself rather than from the system-parameter reply.
            p.MAC = _sfcMaster.macAddress;
            // Local clock formatted as year-month-day 24-hour time, e.g. "2024-03-05 14:07:09".
            p.time = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            p.SysDeviceName = SysDeviceName;
            p.SysHardVersion = SysHardVersion;
            p.SysSoftVersion = SysSoftVersion;
            p.Para = Para;

            bool ret = CsvMaBle2ParaSave(p);
            if (ret == false) Message += Environment.NewLine + "Parameters save failed!";
            else Message += Environment.NewLine + "Parameters save success!";

            return ret;
        }
        /// <summary>
        /// Sends the current SysSerial as edited in the view; nothing is re-read afterwards, so the
        /// displayed value is not confirmed by the device.
        /// </summary>
        public async Task SetSystemSerial()
        {
            bool ack = await _sfcMaster.SysSetSerial(SysSerial);
            if (ack)
            {
                Message += Environment.NewLine + "Set serial success!";
            }
            else
            {
                Message += Environment.NewLine + "Set serial failed!";
            }
        }
        /// <summary>
        /// Same as SetSystemSerial but for SysHardVersion.
        /// </summary>
        public async Task SetSystemHardversion()
        {
            bool ack = await _sfcMaster.SysSetHardversion(SysHardVersion);
            if (ack)
            {
                Message += Environment.NewLine + "Set hardversion success!";
            }
            else
            {
                Message += Environment.NewLine + "Set hardversion failed!";
            }
        }
        /// <summary>
        /// Returns false and logs a failure when the master is missing (silently) or returns null.
        /// Otherwise copies each field into properties and returns true, which ParaSaveAsCsv
        /// depends on.
        /// </summary>
        public async Task<bool> GetSystemParameters()
        {
            if (_sfcMaster == null) return false;

            var sp = await _sfcMaster.GetSystemParametersAsync();
            if (sp == null)
            {
                Message += Environment.NewLine + "Read system parameter failed!";
                return false;
            }
            Message += Environment.NewLine + "Read system parameter success!";

            SysRunStatus = sp.RunStatus;
            SysCommStatus = sp.CommStatus;
            SysCalibStatus = sp.CalibStatus;
            SysConfigStatus = sp.ConfigStatus;

            SysProductNumber = sp.ProductNumber;

            // The device sends fixed-length char buffers padded with NULs; the text is cut at the
            // first NUL. Example: 'A','B','\0','\0' becomes "AB"; a buffer with no NUL is kept
            // whole.
            SysDeviceName = new string(sp.DeviceName);
            int end = SysDeviceName.IndexOf('\0');
            if (end != -1) SysDeviceName = SysDeviceName.Substring(0, end);

            SysSerial = new string(sp.Serial);
            end = SysSerial.IndexOf('\0');
            if (end != -1) SysSerial = SysSerial.Substring(0, end);

            SysHardVersion = new string(sp.HardVersion);
            end = SysHardVersion.IndexOf('\0');
            if (end != -1) SysHardVersion = SysHardVersion.Substring(0, end);

            SysSoftVersion = new string(sp.SoftVersion);
            end = SysSoftVersion.IndexOf('\0');
            if (end != -1) SysSoftVersion = SysSoftVersion.Substring(0, end);

            SysIsBrarelia = sp.IsBrarelia;

            // The loop bound comes from the reply, so sp.Rsv must not be longer than SysRsv's
            // seven entries.
            for (int i = 0; i < sp.Rsv.Length; i++)
            {
                SysRsv[i] = sp.Rsv[i];
            }

            return true;
        }

        public async Task<bool> GetPara()
        {
            // A null reply means the read failed; nothing is changed in that case.
            MaBle2Para ack = await _sfcMaster.GetPara();
            if (ack != null)
            {
                if (Para == null)
                {
                    Para = new MaBle2Para();
                }

                // Para now refers to the reply object itself, so later SetPara edits modify that
                // same instance.
                Para = ack;

                Usart1BaudRate = ack.USART1_BaudRate;
                Usart1Databits = ack.USART1_Databits;
                Usart1Stopbits = ack.USART1_Stopbits;
                Usart1Parity = ack.USART1_Parity;
                sUsart1Parity = ack.sUSART1_Parity;

                Usart3BaudRate = ack.USART3_BaudRate;
                Usart3Databits = ack.USART3_Databits;
                Usart3Stopbits = ack.USART3_Stopbits;
                Usart3Parity = ack.USART3_Parity;
                sUsart3Parity = ack.sUSART3_Parity;


                Message += Environment.NewLine + "Read parameter success!";

                return true;
            }
            else
            {
                Message += Environment.NewLine + "Read parameter failed!";
                return false;
            }
        }

        /// <summary>
        /// Writes the view's USART values into Para (creating it if no read has happened) and sends
        /// the whole object. Fields of Para not listed here keep whatever the last read returned,
        /// or defaults if none.
        /// </summary>
        public async Task<bool> SetPara()
        {
            if (Para == null)
            {
                Para = new MaBle2Para();
            }

            Para.USART1_BaudRate = Usart1BaudRate;
            Para.USART1_Databits = Usart1Databits;
            Para.USART1_Stopbits = Usart1Stopbits;
            Para.sUSART1_Parity = sUsart1Parity;

            Para.USART3_BaudRate = Usart3BaudRate;
            Para.USART3_Databits = Usart3Databits;
            Para.USART3_Stopbits = Usart3Stopbits;
            Para.sUSART3_Parity = sUsart3Parity;

            bool ack = await _sfcMaster.SetPara(Para);
            if (ack)
            {
                Message += Environment.NewLine + "Write parameter success!";
            }
            else
            {
                Message += Environment.NewLine + "Write parameter failed!";
            }

            return ack;
        }

        /// <summary>
        /// Thin pass-through; callers treat a null array as a failed read and use only element 0 of
        /// a non-null one.
        /// </summary>
        public async Task<uint[]> ReadUint32(ushort ModbusAddr, ushort RegAddr)
        {
            uint[] sn = await _sfcMaster.ReadUint32(ModbusAddr, RegAddr);
            return sn;
        }

        /// <summary>
        /// Same pass-through for float registers.
        /// </summary>
        public async Task<float[]> ReadFloat(ushort ModbusAddr, ushort RegAddr)
        {
            float[] ack = await _sfcMaster.ReadFloat(ModbusAddr, RegAddr);
            return ack;
        }
        /// <summary>
        /// Reads the first sensor's product number from the configured address and register; a
        /// non-null result must hold at least one element, because element 0 is taken without a
        /// length check.
        /// </summary>
        public async Task<bool> ReadSensorPN()
        {
            uint[] pn = await ReadUint32(SensorModbusAddr, SensorPNRegAddr);
            if (pn != null)
            {
                SensorPN = pn[0];
                Message += Environment.NewLine + "Read PN success!";
                return true;
            }
            else
            {
                Message += Environment.NewLine + "Read PN failed!";
                return false;
            }
        }
        /// <summary>
        /// Same flow as ReadSensorPN but reads a float value into SensorValue.
        /// </summary>
        public async Task<bool> ReadSensorValue()
        {
            float[] sv = await ReadFloat(SensorModbusAddr, SensorValueRegAddr);
            if (sv != null)
            {
                SensorValue = sv[0];
                Message += Environment.NewLine + "Read measure value success!";
                return true;
            }
            else
            {
                Message += Environment.NewLine + "Read measure value failed!";
                return false;
            }
        }

        /// <summary>
        /// Identical to ReadSensorPN but uses the second sensor's address, register and result
        /// property.
        /// </summary>
        public async Task<bool> ReadSensorPN2()
        {
            uint[] pn = await ReadUint32(SensorModbusAddr2, SensorPNRegAddr2);
            if (pn != null)
            {
                SensorPN2 = pn[0];
                Message += Environment.NewLine + "Read PN2 success!";
                return true;
            }
            else
            {
                Message += Environment.NewLine + "Read PN2 failed!";
                return false;
            }
        }
        /// <summary>
        /// Identical to ReadSensorValue for the second sensor group.
        /// </summary>
        public async Task<bool> ReadSensorValue2()
        {
            float[] sv = await ReadFloat(SensorModbusAddr2, SensorValueRegAddr2);
            if (sv != null)
            {
                SensorValue2 = sv[0];
                Message += Environment.NewLine + "Read measure value2 success!";
                return true;
            }
            else
            {
                Message += Environment.NewLine + "Read measure value2 failed!";
                return false;
            }
        }

        #endregion
    }
}
