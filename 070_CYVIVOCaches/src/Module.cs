/*
 * Chooses the cache pair for CacheService once all modules are initialized. WPF clients use two
 * in-memory caches. Others prefer CSRedis, then StackExchange.Redis, then memory only, and the
 * local cache is always a new InMemoryCache.
 */
using System;
using CYVIVO.Configuration;
using CYVIVO.Modules;
using CYVIVO.Services;

namespace CYVIVO.Caches
{
    /// <summary>
    /// 缓存模块
    /// </summary>
    internal class Module : DomainModule
    {
        public override void Initialize(IApp app)
        {
            // Setup waits for this event rather than running now, so configuration and
            // CacheService are resolved only after every module has initialized.
            app.AllModulesIntialized += App_AllModulesIntialized;
        }

        /// <summary>
        /// 注册缓存工具
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void App_AllModulesIntialized(object sender, System.EventArgs e)
        {
            if (AppRuntime.Location.IsWPFUI)
            {
                AppRuntime.Service.Resolve<CacheService>().SetCache(new InMemoryCache(), new InMemoryCache());
            }
            else
            {
                var csredisOptions = AppRuntime.Config.Get<CSRedisCacheOptions>("RedisConnectionStrings", null);

                var cacheService = AppRuntime.Service.Resolve<CacheService>();
                // Example: with no RedisConnectionStrings section but an enabled RedisCache
                // section whose Configuration is non-empty, the distributed side is a RedisCache.
                // Only the CSRedis branch also registers the instance as IRedis.
                if (csredisOptions == null || !csredisOptions.EnableDistributedCache)
                {
                    var option = AppRuntime.Config.Get<RedisCacheOptions>("RedisCache", null);
                    if(option == null || option.Configuration.IsNullOrEmpty() || !option.EnableDistributedCache) {
                        cacheService.SetCache(new InMemoryCache(), new InMemoryCache());
                    } else {
                        cacheService.SetCache(new InMemoryCache(), new RedisCache(option.Configuration));
                    }
                }
                else
                {
                    var distributedCache = new CSRedisCache(csredisOptions);
                    cacheService.SetCache(new InMemoryCache(), distributedCache);
                    AppRuntime.Service.Register<IRedis>(distributedCache);
                }
            }
        }
    }
}
