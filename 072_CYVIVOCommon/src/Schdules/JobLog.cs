/*
 * Declares the JobLog entity, which holds records for a job by key with state, message and error
 * text, start and end times and an update time, and maps it to the JOB_LOG table. Its attributes
 * opt it out of entity rules and submit handling. The config gives Key a non-unique index so many
 * rows can share a key. It also groups Key with StartTime in a combined index and makes the two
 * text columns MAX length.
 */
using System;
using System.Xml.Serialization;
using System.Linq.Expressions;

using CYVIVO.ObjectModel;
using CYVIVO.Domain;
using CYVIVO.Domain.Validation;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;

namespace CYVIVO.Common.Schdules
{
    #region entityjobLog

    /// <summary>
    /// 任务日志
    /// </summary>
    [Serializable]
    [Label("任务日志")]
    [RootEntity]
    [IgnoreEntityRule]
    [IgnoreSubmitting]
    [IgnoreSubmitted]
    public partial class JobLog : Entity<double>
    {
        /// <summary>
        /// Key
        /// </summary>
        [Label("Key")]
        public static readonly Property<string> KeyProperty = P<JobLog>.Register(e => e.Key);
        public string Key
        {
            get { return GetProperty(KeyProperty); }
            set { this.SetProperty(KeyProperty, value); }
        }

        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<JobState> StateProperty = P<JobLog>.Register(e => e.State);
        /// <summary>
        /// Uses JobState, a different type from the State that JobConfig uses.
        /// </summary>
        public JobState State
        {
            get { return GetProperty(StateProperty); }
            set { this.SetProperty(StateProperty, value); }
        }

        /// <summary>
        /// 日志
        /// </summary>
        [Label("日志")]
        public static readonly Property<string> MessageProperty = P<JobLog>.Register(e => e.Message);
        public string Message
        {
            get { return GetProperty(MessageProperty); }
            set { this.SetProperty(MessageProperty, value); }
        }

        /// <summary>
        /// 错误
        /// </summary>
        [Label("错误")]
        public static readonly Property<string> ErrorProperty = P<JobLog>.Register(e => e.Error);
        public string Error
        {
            get { return GetProperty(ErrorProperty); }
            set { this.SetProperty(ErrorProperty, value); }
        }

        /// <summary>
        /// 开始时间
        /// </summary>
        [Label("开始时间")]
        public static readonly Property<DateTime> StartTimeProperty = P<JobLog>.Register(e => e.StartTime);
        public DateTime StartTime
        {
            get { return GetProperty(StartTimeProperty); }
            set { this.SetProperty(StartTimeProperty, value); }
        }

        /// <summary>
        /// 结束时间
        /// </summary>
        [Label("结束时间")]
        public static readonly Property<DateTime?> EndTimeProperty = P<JobLog>.Register(e => e.EndTime);
        /// <summary>
        /// Nullable, unlike StartTime, so a record can exist without an end time.
        /// </summary>
        public DateTime? EndTime
        {
            get { return GetProperty(EndTimeProperty); }
            set { this.SetProperty(EndTimeProperty, value); }
        }

        /// <summary>
        /// 更新时间
        /// </summary>
        [Label("更新时间")]
        public static readonly Property<DateTime> UpdateDateProperty = P<JobLog>.Register(e => e.UpdateDate);
        /// <summary>
        /// Not nullable, so it holds default DateTime when never set.
        /// </summary>
        public DateTime UpdateDate
        {
            get { return GetProperty(UpdateDateProperty); }
            set { this.SetProperty(UpdateDateProperty, value); }
        }
    }
    /// <summary> 
    /// jobLog配置
    /// </summary>
    internal partial class JobLogConfig : EntityConfig<JobLog>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps every property first; the lines below refine single columns.
            Meta.MapTable("JOB_LOG").MapAllProperties();
            // Non-unique because one key collects many log rows.
            Meta.Property(JobLog.KeyProperty).MapColumn().HasIndex(IndexTypeMeta.NonUnique);
            // MAX length so long texts are not cut to a fixed column width.
            Meta.Property(JobLog.MessageProperty).MapColumn().HasLength("MAX");
            Meta.Property(JobLog.ErrorProperty).MapColumn().HasLength("MAX");
            // A combined index on Key then StartTime lets the database find a key's rows in
            // start-time order within one index.
            Meta.IndexGroupOnProperties(JobLog.KeyProperty, JobLog.StartTimeProperty);
            Meta.DisablePhantoms();
            Meta.DisableDataSync();
            Meta.DisableInvOrg();
        }
    }
    #endregion
}
