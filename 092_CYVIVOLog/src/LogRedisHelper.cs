/*
 * Supplies the type argument for the RedisHelper<LogRedisHelper> log client.
 */
namespace CYVIVO.Log
{
    class LogRedisHelper : RedisHelper<LogRedisHelper> 
    {
    }
}
