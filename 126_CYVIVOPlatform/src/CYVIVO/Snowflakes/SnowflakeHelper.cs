/*
 * Generates 64-bit ids from three parts packed from high bits to low: milliseconds since a fixed
 * epoch, a 10-bit worker number and a 12-bit sequence within the millisecond. SnowflakeHelper
 * keeps one shared generator whose worker number comes from the SNOWFLAKE_WORKER_ID variable or,
 * failing that, from the low bits of the machine's IPv4 address. Each NextId call on a generator
 * runs under that generator's lock, so its ids do not repeat and keep rising, because it waits out
 * a clock that steps back or a sequence that runs out.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace CYVIVO.Snowflakes
{
    /// <summary>
    /// 雪花算法的唯一 Id：41 位毫秒时间戳（自 2020-01-01 起）+ 10 位机器号 + 12 位序号，
    /// 同一进程内严格递增，不同机器（机器号取自本机 IP，可由环境变量 SNOWFLAKE_WORKER_ID 指定）不重复。
    /// </summary>
    public static class SnowflakeHelper
    {
        /// <summary>
        /// Built once when the class is first used, so the worker number is fixed for the whole
        /// process.
        /// </summary>
        private static readonly SnowflakeExtension.Snowflake _default = new SnowflakeExtension.Snowflake(SnowflakeExtension.Snowflake.DefaultWorkerId());

        /// <summary>下一个 Id</summary>
        public static long NextId() => _default.NextId();

        /// <summary>下一个 Id 的十进制字符串</summary>
        public static string NextIdString() => NextId().ToString(System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// 雪花 Id 的生成器与本机地址
    /// </summary>
    public static class SnowflakeExtension
    {
        public sealed class Snowflake
        {
            private const int WorkerBits = 10;
            private const int SequenceBits = 12;
            /// <summary>
            /// MaxWorker is 1023 and SequenceMask 4095, the largest values that fit in 10 and 12
            /// bits.
            /// </summary>
            private const long MaxWorker = (1L << WorkerBits) - 1;
            private const long SequenceMask = (1L << SequenceBits) - 1;
            private static readonly DateTime Epoch = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            private readonly object _sync = new object();
            private long _lastTimestamp = -1;
            private long _sequence;

            public Snowflake(long workerId)
            {
                if (workerId < 0 || workerId > MaxWorker) throw new ArgumentOutOfRangeException(nameof(workerId), "机器号必须在 0~" + MaxWorker + " 之间");
                this.WorkerId = workerId;
            }

            /// <summary>机器号</summary>
            public long WorkerId { get; }

            /// <summary>下一个 Id；时钟回拨时等到追上上次的时间</summary>
            public long NextId()
            {
                lock (_sync)
                {
                    var timestamp = Now();
                    // If the clock reads earlier than the last id's time, block until it catches
                    // up, so timestamps never go backward.
                    if (timestamp < _lastTimestamp) timestamp = WaitUntil(_lastTimestamp);
                    if (timestamp == _lastTimestamp)
                    {
                        // Within the same millisecond the sequence counts up; after 4096 ids it
                        // wraps to 0, and the call sleeps into the next millisecond so no id
                        // repeats.
                        _sequence = (_sequence + 1) & SequenceMask;
                        if (_sequence == 0) timestamp = WaitUntil(_lastTimestamp + 1);
                    }
                    else _sequence = 0;
                    _lastTimestamp = timestamp;
                    // Example: time 1000, worker 261 and sequence 0 give 1000<<22 | 261<<12 =
                    // 4194304000 + 1069056 = 4195373056.
                    return (timestamp << (WorkerBits + SequenceBits)) | (this.WorkerId << SequenceBits) | _sequence;
                }
            }

            private static long Now() => (long)(DateTime.UtcNow - Epoch).TotalMilliseconds;

            private static long WaitUntil(long timestamp)
            {
                var now = Now();
                // Polls in 1 ms sleeps while the caller still holds _sync, so other callers on
                // this generator wait too.
                while (now < timestamp) { System.Threading.Thread.Sleep(1); now = Now(); }
                return now;
            }

            /// <summary>本机的 IPv4 地址（取第一块已连接网卡的地址，没有时为回环地址）</summary>
            public static IPAddress GetLocalIPAddress()
            {
                try
                {
                    var address = NetworkInterface.GetAllNetworkInterfaces()
                        .Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                        .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                        .Select(a => a.Address)
                        .FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                    // Returns the first IPv4 address found on an interface that is up and not
                    // loopback; with none, the loopback address.
                    return address ?? IPAddress.Loopback;
                }
                catch (NetworkInformationException)
                {
                    return IPAddress.Loopback;
                }
            }

            /// <summary>默认机器号：环境变量 SNOWFLAKE_WORKER_ID，否则取本机 IPv4 地址的末 10 位</summary>
            internal static long DefaultWorkerId()
            {
                var configured = Environment.GetEnvironmentVariable("SNOWFLAKE_WORKER_ID");
                // A variable that is missing, not a number or outside 0..1023 falls back to the
                // address.
                if (long.TryParse(configured, out var id) && id >= 0 && id <= MaxWorker) return id;
                var bytes = GetLocalIPAddress().GetAddressBytes();
                // Keeps the low 10 bits of the last two address bytes: bytes 1 and 5 give (1<<8)|5
                // = 261, bytes 4 and 200 give 1224 & 1023 = 200, and the loopback fallback gives
                // 1.
                return ((bytes[bytes.Length - 2] << 8) | bytes[bytes.Length - 1]) & MaxWorker;
            }
        }
    }
}
