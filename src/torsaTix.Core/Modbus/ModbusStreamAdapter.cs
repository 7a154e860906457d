using System;
using System.Threading.Tasks;

namespace torsaTix.Modbus
{
    /// <summary>
    /// Link to an instrument (serial, TCP, system BLE): sends a request frame and gives back the reply frame,
    /// or null when no full reply came within ReadTimeout.
    /// </summary>
    public abstract class ModbusStreamAdapter
    {
        /// <summary>Address, function | 0x80, exception code, CRC.</summary>
        public const int ExceptionReplyLength = 5;

        /// <summary>Time a whole reply may take, in ms.</summary>
        public int ReadTimeout { get; set; } = 1000;

        /// <summary>Sends buffer and reads responseLength bytes after skip bytes; stops early at an exception reply.</summary>
        public abstract Task<byte[]> WriteReadAsync(byte[] buffer, int responseLength, byte skip = 0);

        /// <summary>Sends buffer and reads responseLength bytes after skip bytes, whatever they are.</summary>
        public abstract Task<byte[]> WriteReadAsyncNoCheckEnding(byte[] buffer, int responseLength, byte skip = 0);

        public virtual void Close()
        {
        }

        /// <summary>
        /// Reads a reply with readAsync(buffer, offset, count, timeout), which gives the bytes read or 0 when none came in time.
        /// </summary>
        protected async Task<byte[]> ReadReplyAsync(Func<byte[], int, int, int, Task<int>> readAsync, int responseLength, byte skip, bool checkEnding)
        {
            var reply = new byte[skip + responseLength];
            int length = reply.Length;
            int count = 0;
            long deadline = Environment.TickCount64 + ReadTimeout;

            while (count < length)
            {
                int timeout = (int)(deadline - Environment.TickCount64);
                int read = timeout > 0 ? await readAsync(reply, count, length - count, timeout) : 0;
                if (read <= 0)
                {
                    return null;
                }

                count += read;
                if (checkEnding && count >= skip + 2 && (reply[skip + 1] & 0x80) != 0)
                {
                    length = Math.Min(length, skip + ExceptionReplyLength);
                }
            }

            return reply.AsSpan(skip, length - skip).ToArray();
        }
    }
}
