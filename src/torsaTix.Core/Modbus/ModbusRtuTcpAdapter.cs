/*
 * Carries Modbus RTU frames over a TCP socket, connecting on the first transfer and keeping that
 * connection for later ones. Each transfer drains leftover bytes, writes the request and reads the
 * reply through the inherited ReadReplyAsync loop, with ReadAsync turning a timed-out read into 0
 * bytes. An I/O, socket or cancellation error closes the connection and gives null, so the next
 * transfer connects anew.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace torsaTix.Modbus
{
    /// <summary>
    /// Link over TCP to a WiFi instrument: RTU frames as they are, no MBAP header. Connects at the first request.
    /// </summary>
    public class ModbusRtuTcpAdapter : ModbusStreamAdapter
    {
        private TcpClient _client;
        private NetworkStream _stream;

        public ModbusRtuTcpAdapter(string host, int port)
        {
            Host = host;
            Port = port;
        }

        public string Host { get; }

        public int Port { get; }

        public override Task<byte[]> WriteReadAsync(byte[] buffer, int responseLength, byte skip = 0)
        {
            return TransferAsync(buffer, responseLength, skip, true);
        }

        public override Task<byte[]> WriteReadAsyncNoCheckEnding(byte[] buffer, int responseLength, byte skip = 0)
        {
            return TransferAsync(buffer, responseLength, skip, false);
        }

        public override void Close()
        {
            _client?.Close();
            _client = null;
            _stream = null;
        }

        private async Task<byte[]> TransferAsync(byte[] buffer, int responseLength, byte skip, bool checkEnding)
        {
            try
            {
                if (_client == null)
                {
                    var client = new TcpClient();
                    // The connect is bounded by ReadTimeout; running out cancels it into the catch
                    // below, which gives null.
                    using (var cts = new CancellationTokenSource(ReadTimeout))
                    {
                        await client.ConnectAsync(Host, Port, cts.Token);
                    }

                    // The fields are set only after a successful connect, so a failed attempt
                    // leaves _client null and the next call tries again.
                    _client = client;
                    _stream = client.GetStream();
                }

                // a reply that came after its request timed out
                while (_stream.DataAvailable)
                {
                    _stream.ReadByte();
                }

                await _stream.WriteAsync(buffer, 0, buffer.Length);
                return await ReadReplyAsync(ReadAsync, responseLength, skip, checkEnding);
            }
            catch (Exception e) when (e is IOException || e is SocketException || e is OperationCanceledException)
            {
                Close();
                return null;
            }
        }

        private async Task<int> ReadAsync(byte[] buffer, int offset, int count, int timeout)
        {
            using (var cts = new CancellationTokenSource(timeout))
            {
                try
                {
                    return await _stream.ReadAsync(buffer.AsMemory(offset, count), cts.Token);
                }
                catch (OperationCanceledException)
                {
                    // ReadReplyAsync takes 0 as no data in time and gives null for the whole
                    // reply, instead of letting an exception escape.
                    return 0;
                }
            }
        }
    }
}
