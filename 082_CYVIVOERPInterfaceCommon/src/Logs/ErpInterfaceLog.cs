/*
 * Captures one ERP interface call as a root row. It holds a description, the call direction, start
 * and end time, the raw request and response, an error text, a remark and the code location that
 * made the call. Every field is a managed property, and ErpInterfaceLogConfig maps them all to
 * storage in one chain.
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
    /// ERP接口记录：一次接口调用的说明、方向、起止时间、请求与返回报文、错误信息与调用位置
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("ERP接口记录")]
    public class ErpInterfaceLog : DataEntity
    {
        /// <summary>
        /// 说明
        /// </summary>
        [Label("说明")]
        public static readonly Property<string> DescProperty = P<ErpInterfaceLog>.Register(e => e.Desc);
        /// <summary>
        /// Desc is free text naming the call, with no fixed list of values.
        /// </summary>
        public string Desc { get => GetProperty(DescProperty); set => SetProperty(DescProperty, value); }

        /// <summary>
        /// 任务方向
        /// </summary>
        [Label("任务方向")]
        public static readonly Property<JobDirection> JobDirectionProperty = P<ErpInterfaceLog>.Register(e => e.JobDirection);
        /// <summary>
        /// Uses the same JobDirection enum as DownloadJobLog, so both logs describe direction with
        /// one set of values.
        /// </summary>
        public JobDirection JobDirection { get => GetProperty(JobDirectionProperty); set => SetProperty(JobDirectionProperty, value); }

        /// <summary>
        /// 开始时间
        /// </summary>
        [Label("开始时间")]
        public static readonly Property<DateTime?> BeginDateProperty = P<ErpInterfaceLog>.Register(e => e.BeginDate);
        public DateTime? BeginDate { get => GetProperty(BeginDateProperty); set => SetProperty(BeginDateProperty, value); }

        /// <summary>
        /// 结束时间
        /// </summary>
        [Label("结束时间")]
        public static readonly Property<DateTime?> EndDateProperty = P<ErpInterfaceLog>.Register(e => e.EndDate);
        /// <summary>
        /// Both times are nullable. A call logged at 09:00:00 and answered at 09:00:02 has an
        /// EndDate - BeginDate of two seconds, and the result is null until EndDate is set.
        /// </summary>
        public DateTime? EndDate { get => GetProperty(EndDateProperty); set => SetProperty(EndDateProperty, value); }

        /// <summary>
        /// 错误信息
        /// </summary>
        [Label("错误信息")]
        public static readonly Property<string> ErrorMessageProperty = P<ErpInterfaceLog>.Register(e => e.ErrorMessage);
        public string ErrorMessage { get => GetProperty(ErrorMessageProperty); set => SetProperty(ErrorMessageProperty, value); }

        /// <summary>
        /// 请求报文
        /// </summary>
        [Label("请求报文")]
        public static readonly Property<string> RequestProperty = P<ErpInterfaceLog>.Register(e => e.Request);
        /// <summary>
        /// Request and Response hold the raw payload text; unlike DownloadJobLog, these properties
        /// are named without a Str suffix.
        /// </summary>
        public string Request { get => GetProperty(RequestProperty); set => SetProperty(RequestProperty, value); }

        /// <summary>
        /// 返回报文
        /// </summary>
        [Label("返回报文")]
        public static readonly Property<string> ResponseProperty = P<ErpInterfaceLog>.Register(e => e.Response);
        public string Response { get => GetProperty(ResponseProperty); set => SetProperty(ResponseProperty, value); }

        /// <summary>
        /// 备注
        /// </summary>
        [Label("备注")]
        public static readonly Property<string> RemarkProperty = P<ErpInterfaceLog>.Register(e => e.Remark);
        /// <summary>
        /// Remark is a separate free-text field alongside ErrorMessage.
        /// </summary>
        public string Remark { get => GetProperty(RemarkProperty); set => SetProperty(RemarkProperty, value); }

        /// <summary>
        /// 调用位置
        /// </summary>
        [Label("调用位置")]
        public static readonly Property<string> ProgramPathProperty = P<ErpInterfaceLog>.Register(e => e.ProgramPath);
        /// <summary>
        /// ProgramPath is a plain string, filled by the caller with whatever location it reports.
        /// </summary>
        public string ProgramPath { get => GetProperty(ProgramPathProperty); set => SetProperty(ProgramPathProperty, value); }
    }

    internal class ErpInterfaceLogConfig : EntityConfig<ErpInterfaceLog>
    {
        protected override void ConfigMeta()
        {
            // Internal configuration that maps the table and all registered properties.
            Meta.MapTable().MapAllProperties();
        }
    }
}
