/*
 * Converts a NodaTime zone to a TimeZoneInfo by its id, keeping successful lookups in the
 * process-wide memory cache with no expiry.
 */
using NodaTime;
using System;
using System.Runtime.Caching;

namespace CYVIVO.Schedule
{
    public static class DateTimeZoneExtensions
    {
        #region Private Fields
        private static readonly ObjectCache cache = MemoryCache.Default;
        #endregion
        #region Public Methods
        public static TimeZoneInfo ToTimeZoneInfo(this DateTimeZone dateTimeZone)
        {
            var key = dateTimeZone.Id;
            // Entries are keyed by the NodaTime id, so each resolvable id reaches the system
            // lookup only once.
            if (cache.Contains(key))
            {
                return cache.GetCacheItem(key).Value as TimeZoneInfo;
            }
            try
            {
                // The system zone with the same id is used, keeping its offsets and daylight rules.
                var timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(key);
                var policy = new CacheItemPolicy { AbsoluteExpiration = ObjectCache.InfiniteAbsoluteExpiration };
                cache.Set(key, timeZoneInfo, policy);
                return timeZoneInfo;
            }
            catch
            {
                // Ids the system cannot resolve fall back to the local zone and are not cached, so
                // they are looked up again on every call.
                return TimeZoneInfo.Local;
            }
        }
        #endregion
    }
}
