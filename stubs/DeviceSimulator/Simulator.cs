// Stand-in for the instrument: a plain Modbus RTU slave with no device logic.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using torsaTix.Modbus;
using torsaTix.Model;

namespace DeviceSimulator
{
    /// <summary>
    /// Modbus RTU slave: a bank of 65536 registers that keeps what functions 6 and 16 write and gives it to 3 and 4;
    /// any other function gets an exception reply (illegal function); a frame with a wrong CRC gets no reply.
    /// It answers whatever slave address it is asked at. Only the identity block is seeded.
    /// </summary>
    public sealed class Simulator : IDisposable
    {
        /// <summary>The BLE address the simulated RN4020 dongle finds the instrument at.</summary>
        public const string BleMacAddress = "001EC0000042";

        private readonly ushort[] _registers = new ushort[65536];
        private readonly CancellationTokenSource _stop = new CancellationTokenSource();
        private TcpListener _listener;
        private System.IO.Ports.SerialPort _serialPort;

        public Simulator(string product, string serial, string version)
        {
            var id = Enum.Parse<ProductId>(product, true);
            int start = IdentityBlock.Start;
            _registers[start + IdentityBlock.Product] = (ushort)id;
            IdentityBlock.SetText(_registers, start + IdentityBlock.Serial, IdentityBlock.SerialLength, serial);
            IdentityBlock.SetText(_registers, start + IdentityBlock.HardVersion, IdentityBlock.VersionLength, version);
            IdentityBlock.SetText(_registers, start + IdentityBlock.FwVersion, IdentityBlock.VersionLength, version);
            IdentityBlock.SetText(_registers, start + IdentityBlock.DeviceName, IdentityBlock.DeviceNameLength, id.ToString());
            _name = id.ToString();
        }

        private readonly string _name;

        /// <summary>Listens on 127.0.0.1:port (0 for a free port); gives the port.</summary>
        public int Start(int port)
        {
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            _ = AcceptAsync();
            return ((IPEndPoint)_listener.LocalEndpoint).Port;
        }

        /// <summary>Answers on a serial device too (9600 8N1); behind an RN4020 BLE dongle when rn4020 is set.</summary>
        public void StartSerial(string path, bool rn4020 = false)
        {
            _serialPort = new System.IO.Ports.SerialPort(path, 9600);
            _serialPort.Open();
            _ = Task.Run(() => rn4020 ? ServeDongleAsync(_serialPort.BaseStream) : ServeAsync(_serialPort.BaseStream));
        }

        /// <summary>
        /// Plain answers of an RN4020 dongle to its ASCII commands (lines ending CR LF): a scan finds this instrument,
        /// connecting to it works; "I" (MLDP) makes the link transparent, and Modbus RTU is served until "$$$" brings the commands back.
        /// </summary>
        private async Task ServeDongleAsync(Stream stream)
        {
            var reader = new StreamReader(stream, System.Text.Encoding.ASCII);
            string line;
            try
            {
                while ((line = (await reader.ReadLineAsync(_stop.Token))?.Trim()) != null)
                {
                    string answer = line switch
                    {
                        "V" => "RN4020 V1.33.5 (simulator)",
                        "SF,1" or "X" or "K" => "AOK",
                        "R,1" => "Reboot\r\nCMD",
                        "F" => $"AOK\r\n{BleMacAddress},0,{_name},-40",
                        "I" => "MLDP",
                        _ when line.StartsWith("SR,") || line.StartsWith("SS,") => "AOK",
                        _ when line == "E,0," + BleMacAddress => "AOK\r\nConnected",
                        _ => "ERR",
                    };
                    var bytes = System.Text.Encoding.ASCII.GetBytes(answer + "\r\n");
                    await stream.WriteAsync(bytes, 0, bytes.Length, _stop.Token);
                    if (line == "I")
                    {
                        await ServeAsync(stream, true);
                        bytes = System.Text.Encoding.ASCII.GetBytes("CMD\r\n");
                        await stream.WriteAsync(bytes, 0, bytes.Length, _stop.Token);
                    }
                }
            }
            catch (Exception e) when (e is OperationCanceledException || e is IOException || e is ObjectDisposedException)
            {
            }
        }

        public void Dispose()
        {
            _stop.Cancel();
            _listener?.Stop();
            _serialPort?.Close();
        }

        private async Task AcceptAsync()
        {
            try
            {
                while (true)
                {
                    var client = await _listener.AcceptTcpClientAsync(_stop.Token);
                    _ = ServeAsync(client.GetStream()).ContinueWith(t => client.Dispose());
                }
            }
            catch (Exception e) when (e is OperationCanceledException || e is SocketException || e is ObjectDisposedException)
            {
            }
        }

        /// <summary>Serves Modbus RTU on stream; behind the dongle (mldp), until what comes starts with its escape "$$$".</summary>
        private async Task ServeAsync(Stream stream, bool mldp = false)
        {
            var received = new List<byte>();
            var chunk = new byte[512];
            try
            {
                while (true)
                {
                    int count = await stream.ReadAsync(chunk, 0, chunk.Length, _stop.Token);
                    if (count == 0)
                    {
                        return;
                    }

                    received.AddRange(new ArraySegment<byte>(chunk, 0, count));
                    if (mldp && received.Count >= 3 && received.GetRange(0, 3).TrueForAll(b => b == '$'))
                    {
                        return;
                    }

                    int length;
                    while ((length = FrameLength(received)) > 0 && received.Count >= length)
                    {
                        var frame = received.GetRange(0, length).ToArray();
                        received.RemoveRange(0, length);
                        if (Crc16(frame, length - 2) != (frame[length - 2] | frame[length - 1] << 8))
                        {
                            received.Clear();
                            continue;
                        }

                        var reply = Answer(frame);
                        await stream.WriteAsync(reply, 0, reply.Length, _stop.Token);
                    }
                }
            }
            catch (Exception e) when (e is OperationCanceledException || e is IOException || e is ObjectDisposedException)
            {
            }
        }

        /// <summary>Length of the request at the head of received, 0 while it is not known yet.</summary>
        private static int FrameLength(List<byte> received)
        {
            if (received.Count < 2)
            {
                return 0;
            }

            switch (received[1])
            {
                case 3:
                case 4:
                case 6:
                    return 8;
                case 16:
                    return received.Count < 7 ? 0 : 9 + received[6];
                default:
                    // other functions: what came is taken as the frame
                    return received.Count;
            }
        }

        private byte[] Answer(byte[] frame)
        {
            byte function = frame[1];
            int address = frame[2] << 8 | frame[3];
            int count = frame[4] << 8 | frame[5];
            byte[] reply;

            lock (_registers)
            {
                switch (function)
                {
                    case 3:
                    case 4:
                        reply = new byte[5 + 2 * count];
                        reply[2] = (byte)(2 * count);
                        for (int i = 0; i < count; i++)
                        {
                            ushort value = _registers[(address + i) & 0xFFFF];
                            reply[3 + 2 * i] = (byte)(value >> 8);
                            reply[4 + 2 * i] = (byte)value;
                        }

                        break;
                    case 6:
                        _registers[address] = (ushort)count;
                        reply = (byte[])frame.Clone();
                        break;
                    case 16:
                        for (int i = 0; i < count; i++)
                        {
                            _registers[(address + i) & 0xFFFF] = (ushort)(frame[7 + 2 * i] << 8 | frame[8 + 2 * i]);
                        }

                        reply = new byte[8];
                        Array.Copy(frame, 2, reply, 2, 4);
                        break;
                    default:
                        reply = new byte[5];
                        reply[2] = 1;
                        function |= 0x80;
                        break;
                }
            }

            reply[0] = frame[0];
            reply[1] = function;
            ushort crc = Crc16(reply, reply.Length - 2);
            reply[reply.Length - 2] = (byte)crc;
            reply[reply.Length - 1] = (byte)(crc >> 8);
            return reply;
        }

        private static ushort Crc16(byte[] data, int count)
        {
            int crc = 0xFFFF;
            for (int i = 0; i < count; i++)
            {
                crc ^= data[i];
                for (int bit = 0; bit < 8; bit++)
                {
                    bool lsb = (crc & 1) == 1;
                    crc >>= 1;
                    if (lsb)
                    {
                        crc ^= 0xA001;
                    }
                }
            }

            return (ushort)crc;
        }
    }
}
