/*
 * Records one run of a download job as a single root row. It holds which job ran, its direction,
 * mode and operation, how many records it handled and the outcome. It also keeps the timing, the
 * key of the data involved, and the raw request and response text. Each value lives in a
 * registered managed property that is read and written through GetProperty and SetProperty.
 * DownloadJobLogConfig maps the whole set to storage in one call, so a newly added property needs
 * no extra mapping line.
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
    /// 下载任务日志：一次下载（或下载数据转业务）任务的类型、方向、方式、条数、状态、起止时间与错误信息
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("下载任务日志")]
    public class DownloadJobLog : DataEntity
    {
        /// <summary>
        /// 任务类型
        /// </summary>
        [Label("任务类型")]
        public static readonly Property<JobType> JobTypeProperty = P<DownloadJobLog>.Register(e => e.JobType);
        /// <summary>
        /// JobType, JobDirection, JobMode and OperationType are four independent enums, and nothing
        /// in the class checks that a given combination makes sense.
        /// </summary>
        public JobType JobType { get => GetProperty(JobTypeProperty); set => SetProperty(JobTypeProperty, value); }

        /// <summary>
        /// 任务方向
        /// </summary>
        [Label("任务方向")]
        public static readonly Property<JobDirection> JobDirectionProperty = P<DownloadJobLog>.Register(e => e.JobDirection);
        public JobDirection JobDirection { get => GetProperty(JobDirectionProperty); set => SetProperty(JobDirectionProperty, value); }

        /// <summary>
        /// 任务方式
        /// </summary>
        [Label("任务方式")]
        public static readonly Property<JobMode> JobModeProperty = P<DownloadJobLog>.Register(e => e.JobMode);
        public JobMode JobMode { get => GetProperty(JobModeProperty); set => SetProperty(JobModeProperty, value); }

        /// <summary>
        /// 操作类型
        /// </summary>
        [Label("操作类型")]
        public static readonly Property<OperationType> OperationTypeProperty = P<DownloadJobLog>.Register(e => e.OperationType);
        public OperationType OperationType { get => GetProperty(OperationTypeProperty); set => SetProperty(OperationTypeProperty, value); }

        /// <summary>
        /// 处理状态
        /// </summary>
        [Label("处理状态")]
        public static readonly Property<ProcessState> StateProperty = P<DownloadJobLog>.Register(e => e.State);
        /// <summary>
        /// State uses the same ProcessState enum as DownloadJobTimeDetail and UploadTransaction.
        /// </summary>
        public ProcessState State { get => GetProperty(StateProperty); set => SetProperty(StateProperty, value); }

        /// <summary>
        /// 数据条数
        /// </summary>
        [Label("数据条数")]
        public static readonly Property<int> DataCountProperty = P<DownloadJobLog>.Register(e => e.DataCount);
        /// <summary>
        /// The three counters are plain ints with no check tying them together; a writer that sets
        /// DataCount = 10 and SuccessCount = 7 must set FailCount = 3 itself.
        /// </summary>
        public int DataCount { get => GetProperty(DataCountProperty); set => SetProperty(DataCountProperty, value); }

        /// <summary>
        /// 成功条数
        /// </summary>
        [Label("成功条数")]
        public static readonly Property<int> SuccessCountProperty = P<DownloadJobLog>.Register(e => e.SuccessCount);
        public int SuccessCount { get => GetProperty(SuccessCountProperty); set => SetProperty(SuccessCountProperty, value); }

        /// <summary>
        /// 失败条数
        /// </summary>
        [Label("失败条数")]
        public static readonly Property<int> FailCountProperty = P<DownloadJobLog>.Register(e => e.FailCount);
        public int FailCount { get => GetProperty(FailCountProperty); set => SetProperty(FailCountProperty, value); }

        /// <summary>
        /// 开始时间
        /// </summary>
        [Label("开始时间")]
        public static readonly Property<DateTime?> BeginDateProperty = P<DownloadJobLog>.Register(e => e.BeginDate);
        /// <summary>
        /// Nullable, so a log row can exist before its start time is written.
        /// </summary>
        public DateTime? BeginDate { get => GetProperty(BeginDateProperty); set => SetProperty(BeginDateProperty, value); }

        /// <summary>
        /// 结束时间
        /// </summary>
        [Label("结束时间")]
        public static readonly Property<DateTime?> EndDateProperty = P<DownloadJobLog>.Register(e => e.EndDate);
        /// <summary>
        /// Also nullable. EndDate - BeginDate yields a TimeSpan? that is null while either end is
        /// unset, and a run from 10:00 to 10:05 gives five minutes.
        /// </summary>
        public DateTime? EndDate { get => GetProperty(EndDateProperty); set => SetProperty(EndDateProperty, value); }

        /// <summary>
        /// 错误信息
        /// </summary>
        [Label("错误信息")]
        public static readonly Property<string> ErrorMessageProperty = P<DownloadJobLog>.Register(e => e.ErrorMessage);
        public string ErrorMessage { get => GetProperty(ErrorMessageProperty); set => SetProperty(ErrorMessageProperty, value); }

        /// <summary>
        /// 数据主键
        /// </summary>
        [Label("数据主键")]
        public static readonly Property<string> DataKeyProperty = P<DownloadJobLog>.Register(e => e.DataKey);
        /// <summary>
        /// DataKey is free text, so it can name a record from any job type without a typed
        /// reference.
        /// </summary>
        public string DataKey { get => GetProperty(DataKeyProperty); set => SetProperty(DataKeyProperty, value); }

        /// <summary>
        /// 请求报文
        /// </summary>
        [Label("请求报文")]
        public static readonly Property<string> RequestStrProperty = P<DownloadJobLog>.Register(e => e.RequestStr);
        /// <summary>
        /// RequestStr and ResponseStr keep whole payloads as strings, and this class sets no length
        /// limit on them.
        /// </summary>
        public string RequestStr { get => GetProperty(RequestStrProperty); set => SetProperty(RequestStrProperty, value); }

        /// <summary>
        /// 返回报文
        /// </summary>
        [Label("返回报文")]
        public static readonly Property<string> ResponseStrProperty = P<DownloadJobLog>.Register(e => e.ResponseStr);
        public string ResponseStr { get => GetProperty(ResponseStrProperty); set => SetProperty(ResponseStrProperty, value); }
    }

    /// <summary>
    /// Internal, so only code in this assembly can reference the configuration type.
    /// </summary>
    internal class DownloadJobLogConfig : EntityConfig<DownloadJobLog>
    {
        protected override void ConfigMeta()
        {
            // MapTable followed by MapAllProperties includes every property registered above
            // without listing them one by one.
            Meta.MapTable().MapAllProperties();
        }
    }
}
