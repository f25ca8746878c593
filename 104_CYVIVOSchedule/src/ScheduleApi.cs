/*
 * Wraps Hangfire's recurring-job API behind a shared instance that JobController uses to add,
 * remove and fire jobs by key. The static constructor configures Hangfire's global storage once
 * from the "hangfire" connection string, choosing the backend by a substring of the provider name.
 * AddOrUpdate resolves the time zone used for cron evaluation and spreads jobs over five queues by
 * key hash.
 */
using System;
using System.Linq.Expressions;
using Hangfire;
using Hangfire.MySql;
using Hangfire.Oracle.Core;
using Hangfire.PostgreSql;
using Hangfire.SqlServer;
using NodaTime;
using System.Runtime.InteropServices;
using Hangfire.DM;
using CYVIVO.Configuration;

namespace CYVIVO.Schedule
{
    public class ScheduleApi
    {
        public static ScheduleApi Instance = new ScheduleApi();

        /// <summary>
        /// Runs before Instance is first used, so storage is set before any RecurringJob call made
        /// through this class; a missing connection string throws, which surfaces as a
        /// TypeInitializationException. Providers are tested in order, and an unmatched provider
        /// configures no storage here.
        /// </summary>
        static ScheduleApi()
        {
            var conf = GlobalConfiguration.Configuration.UseSimpleAssemblyNameTypeSerializer().UseRecommendedSerializerSettings();
            var connection = AppRuntime.Config.GetConnectionString("hangfire");
            if (connection == null)
            {
                throw new PlatformException("找不到链接字符串[hangfire]");
            }
            if (connection.ProviderName.IndexOf("Oracle", StringComparison.OrdinalIgnoreCase) > -1)
            {
                // A one-tick poll interval makes workers poll the queue almost continuously;
                // schema preparation is off, so the Oracle tables must already exist.
                conf.UseStorage(new OracleStorage(connection.ConnectionString, new OracleStorageOptions
                {
                    QueuePollInterval = TimeSpan.FromTicks(1),
                    PrepareSchemaIfNecessary = false
                }));
            }
            else if (connection.ProviderName.IndexOf("SqlClient", StringComparison.OrdinalIgnoreCase) > -1
                || connection.ProviderName.IndexOf("SqlServer", StringComparison.OrdinalIgnoreCase) > -1)
            {
                conf.UseSqlServerStorage(connection.ConnectionString, new SqlServerStorageOptions
                {
                    CommandBatchMaxTimeout = TimeSpan.FromMinutes(5),
                    QueuePollInterval = TimeSpan.FromTicks(1),
                    UseRecommendedIsolationLevel = true,
                    SlidingInvisibilityTimeout = TimeSpan.FromMinutes(1),
                });
            }
            else if (connection.ProviderName.IndexOf("MySql.Data", StringComparison.OrdinalIgnoreCase) > -1)
            {
                // Makes sure user variables are allowed on the MySQL connection, appending the
                // setting only when that exact text is not already present.
                if (!connection.ConnectionString.Contains("Allow User Variables"))
                {
                    connection.ConnectionString += ";Allow User Variables=true";
                }
                conf.UseStorage(new MySqlStorage(connection.ConnectionString, new MySqlStorageOptions
                {
                    QueuePollInterval = TimeSpan.FromTicks(1),
                    PrepareSchemaIfNecessary = true
                }));
            }
            else if (connection.ProviderName.IndexOf("Npgsql", StringComparison.OrdinalIgnoreCase) > -1)
            {
                conf.UsePostgreSqlStorage(connection.ConnectionString, new PostgreSqlStorageOptions
                {
                    PrepareSchemaIfNecessary = true
                });
            }
            else if (connection.ProviderName.IndexOf("Dm.DmClient", StringComparison.OrdinalIgnoreCase) > -1)
            {
                conf.UseStorage(new DMStorage(connection.ConnectionString, new DMStorageOptions()
                {
                    QueuePollInterval = TimeSpan.FromTicks(1),
                    PrepareSchemaIfNecessary = false
                }));
            }
        }

        /// <summary>
        /// Maps only the Shanghai zone, from its IANA id on Windows and from its Windows id on
        /// Linux; any other id returns an empty string.
        /// </summary>
        static string GetTimeZoneId(string systemDefaultTimeZoneId)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) && systemDefaultTimeZoneId == @"Asia/Shanghai")
            {
                return "China Standard Time";
            }
            else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux) && systemDefaultTimeZoneId == @"China Standard Time")
            {
                return "Asia/Shanghai";
            }
            return string.Empty;
        }
        public void AddOrUpdate(string key, Expression<Action> methodCall, string cronExpression)
        {
            var systemDefaultTimeZone = NodaTime.DateTimeZoneProviders.Tzdb.GetSystemDefault();
            // The conversion falls back to the local zone when the system cannot resolve the
            // NodaTime id.
            var tz = systemDefaultTimeZone.ToTimeZoneInfo();
            var systemDefaultTimeZoneId = GetTimeZoneId(systemDefaultTimeZone.Id);
            // On Windows, a system zone of Asia/Shanghai maps to China Standard Time, and the
            // local zone is then used directly.
            if (!systemDefaultTimeZoneId.IsNullOrEmpty() && systemDefaultTimeZoneId == "China Standard Time")
            {
                tz = TimeZoneInfo.Local;
            }
            // Spreads jobs over queue0 to queue4: a hash of -7 gives -7 % 5 = -2, whose absolute
            // value yields "queue2".
            var queueName = "queue" + Math.Abs(key.GetHashCode() % 5).ToString();
            RecurringJob.AddOrUpdate(key, methodCall, cronExpression, tz, queueName);
        }

        public void Remove(string key)
        {
            // Raises no error when the key has no recurring job, so deleting or disabling an
            // unregistered config still succeeds.
            RecurringJob.RemoveIfExists(key);
        }

        public void Trigger(string key)
        {
            RecurringJob.Trigger(key);
        }
    }

}
