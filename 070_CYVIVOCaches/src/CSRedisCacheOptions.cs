/*
 * Settings that CSRedisCache turns into a CSRedis connection string. When SentinelInfo is set,
 * MasterName replaces Host and Sentinel lists the sentinel addresses.
 */
namespace CYVIVO.Caches
{
    public class CSRedisCacheOptions
    {
        public string Host                      { get; set; }

        public string Password                { get; set; }

        public int DbName                     { get; set; }

        public int Poolsize                   { get; set; } = 50;

        public bool SSL                        { get; set; }

        public int WriteBuffer                { get; set; } = 10240;

        public SentinelConfig SentinelInfo      { get; set; }

        /// <summary>
        /// Read by Module: when false, setup falls back to the RedisCache section.
        /// </summary>
        public virtual bool EnableDistributedCache { get; set; } = true;

        public class SentinelConfig
        {
            public string MasterName { get; set; }

            public string[] Sentinel { get; set; }
        }
    }
}
