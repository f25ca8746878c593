// Stand-ins for the Hangfire job storages of MySQL (Hangfire.MySql), Oracle (Hangfire.Oracle.Core)
// and DM (Hangfire.DM), which no registry here serves: only the members that 104's ScheduleApi
// calls. Each keeps its jobs in the served in-memory storage (Hangfire.InMemory), so jobs saved
// through it are scheduled and run in this process only; the served PostgreSQL and SQL Server
// storages are the ones that two programs can share.
using System;
using Hangfire;
using Hangfire.InMemory;
using Hangfire.Storage;

namespace Hangfire.Storages
{
    /// <summary>
    /// 把作业存储交给进程内存储的替身基类
    /// </summary>
    public abstract class HandedOnStorage : JobStorage
    {
        private readonly JobStorage inner = new InMemoryStorage();

        public override bool LinearizableReads => inner.LinearizableReads;

        public override bool HasFeature(string featureId) => inner.HasFeature(featureId);

        public override IMonitoringApi GetMonitoringApi() => inner.GetMonitoringApi();

        public override IStorageConnection GetConnection() => inner.GetConnection();
    }

    /// <summary>
    /// 存储选项（替身只保存，不使用）
    /// </summary>
    public class HandedOnStorageOptions
    {
        public TimeSpan QueuePollInterval { get; set; }

        public bool PrepareSchemaIfNecessary { get; set; }
    }
}

namespace Hangfire.MySql
{
    public class MySqlStorageOptions : Storages.HandedOnStorageOptions { }

    public class MySqlStorage : Storages.HandedOnStorage
    {
        public MySqlStorage(string connectionString, MySqlStorageOptions options) { }
    }
}

namespace Hangfire.Oracle.Core
{
    public class OracleStorageOptions : Storages.HandedOnStorageOptions { }

    public class OracleStorage : Storages.HandedOnStorage
    {
        public OracleStorage(string connectionString, OracleStorageOptions options) { }
    }
}

namespace Hangfire.DM
{
    public class DMStorageOptions : Storages.HandedOnStorageOptions { }

    public class DMStorage : Storages.HandedOnStorage
    {
        public DMStorage(string connectionString, DMStorageOptions options) { }
    }
}
