/*
 * Defines a saved log record for one push to the TMS interface. It holds the address called, the
 * pushed and source order numbers, the sequence and retry counts, an operation, the request and
 * response bodies with their times, a request state and the elapsed milliseconds. Each value goes
 * through a registered Property key, read with GetProperty and written with SetProperty, and
 * SysUploadTmsLogConfig supplies the table mapping.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Shipment.Packings
{
    /// <summary>
    /// 推送TMS日志：同一来源单号每次新增推送序号加一（推送单号为 来源单号-序号）
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("推送TMS日志")]
    public class SysUploadTmsLog : DataEntity
    {
        /// <summary>
        /// Each value has a static Property key registered from a lambda that names the CLR
        /// property. The accessor below reads and writes only through that key, so the two must
        /// refer to the same member.
        /// </summary>
        [Label("接口地址")]
        public static readonly Property<string> InterfaceAddrProperty = P<SysUploadTmsLog>.Register(e => e.InterfaceAddr);
        /// <summary>
        /// 接口地址
        /// </summary>
        public string InterfaceAddr
        {
            get { return GetProperty(InterfaceAddrProperty); }
            set { SetProperty(InterfaceAddrProperty, value); }
        }

        /// <summary>
        /// OrderNo and SourceNo are separate strings. Nothing in this class builds one from the
        /// other, so the caller has to set both.
        /// </summary>
        [Label("推送单号")]
        public static readonly Property<string> OrderNoProperty = P<SysUploadTmsLog>.Register(e => e.OrderNo);
        /// <summary>
        /// 推送单号
        /// </summary>
        public string OrderNo
        {
            get { return GetProperty(OrderNoProperty); }
            set { SetProperty(OrderNoProperty, value); }
        }

        [Label("来源单号")]
        public static readonly Property<string> SourceNoProperty = P<SysUploadTmsLog>.Register(e => e.SourceNo);
        /// <summary>
        /// 来源单号
        /// </summary>
        public string SourceNo
        {
            get { return GetProperty(SourceNoProperty); }
            set { SetProperty(SourceNoProperty, value); }
        }

        /// <summary>
        /// Num and RetryCount are int and RequestState is a non-nullable enum. Unlike RequestDate
        /// and ResponseDate, none of them can hold null to mean "not yet set".
        /// </summary>
        [Label("推送序号")]
        public static readonly Property<int> NumProperty = P<SysUploadTmsLog>.Register(e => e.Num);
        /// <summary>
        /// 推送序号
        /// </summary>
        public int Num
        {
            get { return GetProperty(NumProperty); }
            set { SetProperty(NumProperty, value); }
        }

        [Label("重试次数")]
        public static readonly Property<int> RetryCountProperty = P<SysUploadTmsLog>.Register(e => e.RetryCount);
        /// <summary>
        /// 重试次数
        /// </summary>
        public int RetryCount
        {
            get { return GetProperty(RetryCountProperty); }
            set { SetProperty(RetryCountProperty, value); }
        }

        [Label("操作")]
        public static readonly Property<string> OperationProperty = P<SysUploadTmsLog>.Register(e => e.Operation);
        /// <summary>
        /// 操作
        /// </summary>
        public string Operation
        {
            get { return GetProperty(OperationProperty); }
            set { SetProperty(OperationProperty, value); }
        }

        /// <summary>
        /// The request and response times are nullable, so a log saved before a reply arrives can
        /// leave ResponseDate empty.
        /// </summary>
        [Label("请求时间")]
        public static readonly Property<DateTime?> RequestDateProperty = P<SysUploadTmsLog>.Register(e => e.RequestDate);
        /// <summary>
        /// 请求时间
        /// </summary>
        public DateTime? RequestDate
        {
            get { return GetProperty(RequestDateProperty); }
            set { SetProperty(RequestDateProperty, value); }
        }

        [Label("请求状态")]
        public static readonly Property<RequestState> RequestStateProperty = P<SysUploadTmsLog>.Register(e => e.RequestState);
        /// <summary>
        /// 请求状态
        /// </summary>
        public RequestState RequestState
        {
            get { return GetProperty(RequestStateProperty); }
            set { SetProperty(RequestStateProperty, value); }
        }

        /// <summary>
        /// RequestStr and ResponseStr hold the raw request and response bodies as plain strings.
        /// This class sets no length limit on them.
        /// </summary>
        [Label("请求内容")]
        public static readonly Property<string> RequestStrProperty = P<SysUploadTmsLog>.Register(e => e.RequestStr);
        /// <summary>
        /// 请求内容
        /// </summary>
        public string RequestStr
        {
            get { return GetProperty(RequestStrProperty); }
            set { SetProperty(RequestStrProperty, value); }
        }

        [Label("响应内容")]
        public static readonly Property<string> ResponseStrProperty = P<SysUploadTmsLog>.Register(e => e.ResponseStr);
        /// <summary>
        /// 响应内容
        /// </summary>
        public string ResponseStr
        {
            get { return GetProperty(ResponseStrProperty); }
            set { SetProperty(ResponseStrProperty, value); }
        }

        [Label("响应时间")]
        public static readonly Property<DateTime?> ResponseDateProperty = P<SysUploadTmsLog>.Register(e => e.ResponseDate);
        /// <summary>
        /// 响应时间
        /// </summary>
        public DateTime? ResponseDate
        {
            get { return GetProperty(ResponseDateProperty); }
            set { SetProperty(ResponseDateProperty, value); }
        }

        [Label("响应说明")]
        public static readonly Property<string> ResponseDescProperty = P<SysUploadTmsLog>.Register(e => e.ResponseDesc);
        /// <summary>
        /// 响应说明
        /// </summary>
        public string ResponseDesc
        {
            get { return GetProperty(ResponseDescProperty); }
            set { SetProperty(ResponseDescProperty, value); }
        }

        /// <summary>
        /// DelayTime is a long count of milliseconds. It is stored as given and is not computed
        /// here from RequestDate and ResponseDate.
        /// </summary>
        [Label("耗时(毫秒)")]
        public static readonly Property<long> DelayTimeProperty = P<SysUploadTmsLog>.Register(e => e.DelayTime);
        /// <summary>
        /// 耗时(毫秒)
        /// </summary>
        public long DelayTime
        {
            get { return GetProperty(DelayTimeProperty); }
            set { SetProperty(DelayTimeProperty, value); }
        }
    }

    /// <summary>
    /// Entity configuration for the log. It is internal, so only this assembly can use it.
    /// </summary>
    internal class SysUploadTmsLogConfig : EntityConfig<SysUploadTmsLog>
    {
        protected override void ConfigMeta()
        {
            // One chained call maps the entity to its table and every registered property to a
            // column, so a new Property field above is picked up without editing this method.
            Meta.MapTable().MapAllProperties();
        }
    }
}
