using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace torsaTix.Rn4020
{
    /// <summary>
    /// An RN4020 (or MC17) BLE dongle on a serial port, driven by its ASCII commands (each ends with CR LF).
    /// After ConnectAsync its port is a transparent (MLDP) link to the instrument.
    /// </summary>
    public class BLEAdapter : SerialAdapter
    {
        public const string CmdVersion = "V";
        public const string CmdFactoryReset = "SF,1";
        /// <summary>Features: central role, MLDP enabled.</summary>
        public const string CmdSetCentralMldp = "SR,92000000";
        public const string CmdReboot = "R,1";
        public const string CmdScan = "F";
        public const string CmdStopScan = "X";
        public const string CmdConnect = "E,0,";
        public const string CmdMldp = "I";
        /// <summary>Sent in MLDP mode: back to the dongle's commands, the connection kept.</summary>
        public const string CmdEscape = "$$$";
        public const string CmdKill = "K";
        public const string ReplyOk = "AOK";
        public const string ReplyRebooted = "CMD";
        public const string ReplyConnected = "Connected";
        public const string ReplyMldp = "MLDP";
        public const string ReplyCommandMode = "CMD";
        public const int CommandTimeout = 2000;
        public const int ConnectTimeout = 10000;
        /// <summary>How long a scan listens, in ms.</summary>
        public const int ScanTime = 3000;

        public BLEAdapter()
        {
        }

        /// <summary>The dongle on serialPort, already open: the link of an instrument it connected.</summary>
        public BLEAdapter(SerialPort serialPort)
        {
            SerialPort = serialPort;
            PortName = serialPort.PortName;
        }

        public ModelType CurrentModel { get; private set; }

        /// <summary>Opens the port, tells the dongle's model by its version answer and closes it; false when no dongle answers.</summary>
        public async Task<bool> CheckAdapter(string portName, int baudRate, int parity, bool isRn4020)
        {
            if (!Open(portName, baudRate, parity, isRn4020))
            {
                return false;
            }

            var version = await CommandAsync(CmdVersion, "\n", CommandTimeout);
            Close();
            if (version == null)
            {
                return false;
            }

            CurrentModel = version.Contains(nameof(ModelType.MC17)) ? ModelType.MC17 : ModelType.RN4020;
            return true;
        }

        public async Task<bool> ResetToFactoryAsync()
        {
            return await CommandAsync(CmdFactoryReset, ReplyOk, CommandTimeout) != null;
        }

        /// <summary>Sets the central role with MLDP and reboots the dongle so that it holds.</summary>
        public async Task<bool> SetBleModeAsync()
        {
            return await CommandAsync(CmdSetCentralMldp, ReplyOk, CommandTimeout) != null
                && await CommandAsync(CmdReboot, ReplyRebooted, CommandTimeout) != null;
        }

        /// <summary>Devices advertising in ScanTime (lines "MAC,type,name,..."); null when the dongle does not answer.</summary>
        public async Task<ScanResult[]> ScanAsync()
        {
            var found = await CommandAsync(CmdScan, ReplyOk, CommandTimeout);
            if (found == null)
            {
                return null;
            }

            await Task.Delay(ScanTime);
            found += await CommandAsync(CmdStopScan, ReplyOk, CommandTimeout);
            var results = new List<ScanResult>();
            foreach (var line in found.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var fields = line.Split(',');
                if (fields.Length >= 3 && fields[0].Length == 12 && fields[0].All(Uri.IsHexDigit) && results.All(r => r.MacAddress != fields[0]))
                {
                    results.Add(new ScanResult(PortName, fields[0], fields[2]));
                }
            }

            return results.ToArray();
        }

        /// <summary>Connects to the device at macAddress and enters MLDP (transparent) mode.</summary>
        public async Task<bool> ConnectAsync(string macAddress)
        {
            return await CommandAsync(CmdConnect + macAddress, ReplyConnected, ConnectTimeout) != null
                && await CommandAsync(CmdMldp, ReplyMldp, CommandTimeout) != null;
        }

        /// <summary>Leaves MLDP mode and ends the connection, so that the dongle takes its commands again; false when it does not answer.</summary>
        public async Task<bool> DisconnectAsync()
        {
            return await CommandAsync(CmdEscape, ReplyCommandMode, CommandTimeout) != null
                && await CommandAsync(CmdKill, ReplyOk, CommandTimeout) != null;
        }

        /// <summary>Sends command and reads until the answer holds reply; the text read, or null when reply did not come in time.</summary>
        private async Task<string> CommandAsync(string command, string reply, int timeout)
        {
            await SerialPort.WriteAsync(Encoding.ASCII.GetBytes(command + "\r\n"), false);
            var text = new StringBuilder();
            var buffer = new byte[256];
            long deadline = Environment.TickCount64 + timeout;
            while (!text.ToString().Contains(reply))
            {
                int left = (int)(deadline - Environment.TickCount64);
                int read = left > 0 ? await SerialPort.ReadAsync(buffer, 0, buffer.Length, left) : 0;
                if (read <= 0)
                {
                    return null;
                }

                text.Append(Encoding.ASCII.GetString(buffer, 0, read));
            }

            return text.ToString();
        }
    }
}
