/*
 * Records the outcome of one download run: the job type, whether it was started by hand, its time
 * window, the record counts, the resulting state and any error text. All values are managed
 * properties read and written through GetProperty and SetProperty. DownloadJobTimeDetailConfig
 * maps them to storage together.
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
    /// 下载任务明细：一次下载的任务类型、起止时间、条数与结果
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("下载任务明细")]
    public class DownloadJobTimeDetail : DataEntity
    {
        /// <summary>
        /// 任务类型
        /// </summary>
        [Label("任务类型")]
        public static readonly Property<JobType> JobTypeProperty = P<DownloadJobTimeDetail>.Register(e => e.JobType);
        public JobType JobType { get => GetProperty(JobTypeProperty); set => SetProperty(JobTypeProperty, value); }

        /// <summary>
        /// 是否手动
        /// </summary>
        [Label("是否手动")]
        public static readonly Property<bool> IsManualProperty = P<DownloadJobTimeDetail>.Register(e => e.IsManual);
        /// <summary>
        /// A plain bool rather than a nullable one, so every row is either manual or not, with no
        /// third unknown state.
        /// </summary>
        public bool IsManual { get => GetProperty(IsManualProperty); set => SetProperty(IsManualProperty, value); }

        /// <summary>
        /// 开始时间
        /// </summary>
        [Label("开始时间")]
        public static readonly Property<DateTime?> BeginDateProperty = P<DownloadJobTimeDetail>.Register(e => e.BeginDate);
        /// <summary>
        /// BeginDate and EndDate are nullable. For a run from 08:00 to 08:30, EndDate - BeginDate
        /// gives 30 minutes, and the result is null while EndDate is unset.
        /// </summary>
        public DateTime? BeginDate { get => GetProperty(BeginDateProperty); set => SetProperty(BeginDateProperty, value); }

        /// <summary>
        /// 结束时间
        /// </summary>
        [Label("结束时间")]
        public static readonly Property<DateTime?> EndDateProperty = P<DownloadJobTimeDetail>.Register(e => e.EndDate);
        public DateTime? EndDate { get => GetProperty(EndDateProperty); set => SetProperty(EndDateProperty, value); }

        /// <summary>
        /// 数据条数
        /// </summary>
        [Label("数据条数")]
        public static readonly Property<int> DataCountProperty = P<DownloadJobTimeDetail>.Register(e => e.DataCount);
        /// <summary>
        /// The counters are independent ints. For 20 records with 18 successes, FailCount = 2 has
        /// to be written explicitly, because no code here derives it.
        /// </summary>
        public int DataCount { get => GetProperty(DataCountProperty); set => SetProperty(DataCountProperty, value); }

        /// <summary>
        /// 成功条数
        /// </summary>
        [Label("成功条数")]
        public static readonly Property<int> SuccessCountProperty = P<DownloadJobTimeDetail>.Register(e => e.SuccessCount);
        public int SuccessCount { get => GetProperty(SuccessCountProperty); set => SetProperty(SuccessCountProperty, value); }

        /// <summary>
        /// 失败条数
        /// </summary>
        [Label("失败条数")]
        public static readonly Property<int> FailCountProperty = P<DownloadJobTimeDetail>.Register(e => e.FailCount);
        public int FailCount { get => GetProperty(FailCountProperty); set => SetProperty(FailCountProperty, value); }

        /// <summary>
        /// 处理状态
        /// </summary>
        [Label("处理状态")]
        public static readonly Property<ProcessState> StateProperty = P<DownloadJobTimeDetail>.Register(e => e.State);
        /// <summary>
        /// State shares the ProcessState enum with DownloadJobLog and UploadTransaction.
        /// </summary>
        public ProcessState State { get => GetProperty(StateProperty); set => SetProperty(StateProperty, value); }

        /// <summary>
        /// 错误信息
        /// </summary>
        [Label("错误信息")]
        public static readonly Property<string> ErrorMessageProperty = P<DownloadJobTimeDetail>.Register(e => e.ErrorMessage);
        /// <summary>
        /// ErrorMessage is free text with no length limit set here.
        /// </summary>
        public string ErrorMessage { get => GetProperty(ErrorMessageProperty); set => SetProperty(ErrorMessageProperty, value); }
    }

    internal class DownloadJobTimeDetailConfig : EntityConfig<DownloadJobTimeDetail>
    {
        protected override void ConfigMeta()
        {
            // Maps the table and every registered property in one chain, so a new property is
            // stored without changing this method.
            Meta.MapTable().MapAllProperties();
        }
    }
}
