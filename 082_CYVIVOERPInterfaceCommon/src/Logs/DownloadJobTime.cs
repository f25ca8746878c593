/*
 * Keeps the time of the last download for each job type as a root row with two managed properties,
 * which DownloadJobTimeConfig maps to storage.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ERPInterface.Common.Enums;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.ERPInterface.Common.Logs
{
    /// <summary>
    /// 下载任务时间：每种下载任务最后一次成功下载的时间，下一次按它增量下载
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("下载任务时间")]
    public class DownloadJobTime : DataEntity
    {
        /// <summary>
        /// 任务类型
        /// </summary>
        [Label("任务类型")]
        public static readonly Property<JobType> JobTypeProperty = P<DownloadJobTime>.Register(e => e.JobType);
        /// <summary>
        /// Nothing in this class keeps JobType unique, so having one row per type depends on
        /// whoever saves it.
        /// </summary>
        public JobType JobType { get => GetProperty(JobTypeProperty); set => SetProperty(JobTypeProperty, value); }

        /// <summary>
        /// 最后下载时间
        /// </summary>
        [Label("最后下载时间")]
        public static readonly Property<DateTime?> LastDownloadDateProperty = P<DownloadJobTime>.Register(e => e.LastDownloadDate);
        /// <summary>
        /// Nullable: a row with no recorded download reads back null, and a caller has to handle
        /// that before using it as a start point.
        /// </summary>
        public DateTime? LastDownloadDate { get => GetProperty(LastDownloadDateProperty); set => SetProperty(LastDownloadDateProperty, value); }
    }

    internal class DownloadJobTimeConfig : EntityConfig<DownloadJobTime>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable().MapAllProperties();
        }
    }
}
