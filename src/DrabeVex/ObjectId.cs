using System;
using System.Security.Cryptography;
using System.Threading;

namespace DrabeVex
{
    /// <summary>
    /// Unique ids as 24 hex digits: the creation time in seconds (4 bytes), a random value fixed for
    /// the process (5 bytes) and a counter (3 bytes), so ids made later sort after earlier ones.
    /// </summary>
    public static class ObjectId
    {
        private static readonly byte[] _random = RandomNumberGenerator.GetBytes(5);
        private static int _counter = RandomNumberGenerator.GetInt32(0x1000000);

        public static string NewId()
        {
            var bytes = new byte[12];
            var timestamp = GetTimestampFromDateTime(DateTime.UtcNow);
            bytes[0] = (byte)(timestamp >> 24);
            bytes[1] = (byte)(timestamp >> 16);
            bytes[2] = (byte)(timestamp >> 8);
            bytes[3] = (byte)timestamp;
            Array.Copy(_random, 0, bytes, 4, 5);
            var counter = Interlocked.Increment(ref _counter) & 0xffffff;
            bytes[9] = (byte)(counter >> 16);
            bytes[10] = (byte)(counter >> 8);
            bytes[11] = (byte)counter;
            return Convert.ToHexString(bytes).ToLowerInvariant();
        }

        /// <summary>
        /// Seconds since 1970-01-01 UTC of a UTC time.
        /// </summary>
        public static int GetTimestampFromDateTime(DateTime timestamp)
            => (int)Math.Floor((timestamp - DateTime.UnixEpoch).TotalSeconds);
    }
}
