/*
 * Holds the StackExchange.Redis connection string and a switch enabling it.
 */
namespace CYVIVO.Caches
{
    public class RedisCacheOptions
    {
        public virtual string Configuration { get; set; }

        public virtual bool EnableDistributedCache { get; set; } = true;
    }
}
