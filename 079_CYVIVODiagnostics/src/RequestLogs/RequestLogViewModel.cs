/*
 * Provides a paged, filterable, read-only view of the request logs kept by the log service.
 * RequestLogViewModel wraps one DataPortalLog and exposes its fields as read-only properties
 * computed from that wrapped object. RequestLogViewModelCriteria holds the filter values. Its
 * Fetch copies them, together with the current paging and sort settings, into a
 * DataPortalLogCriteria and asks the log service for one page. It then converts each entry's time
 * to local time, wraps the entry in a view model and records the total count for paging.
 */
using CYVIVO;
using CYVIVO.Domain;
using CYVIVO.Logging;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;
using CYVIVO.MetaModel;
using CYVIVO.LogData;

namespace CYVIVO.Diagnostics.RequestLogs
{
    /// <summary>
    /// 请求日志视图模型。
    /// </summary>
    [LabelAttribute("请求日志视图模型")]
    [DisplayMemberAttribute("Method")]
    [RootEntityAttribute]
    [CYVIVO.MetaModel.ConditionQueryTypeAttribute(typeof(RequestLogViewModelCriteria))]
    public class RequestLogViewModel : ViewModel
    {
        /// <summary>
        /// This is the only settable property, and every other property of this view model reads
        /// through it. It has to be assigned before they are read, as Fetch does when it builds
        /// each row.
        /// </summary>
        [LabelAttribute("请求日志")]
        public static readonly Property<CYVIVO.LogData.DataPortalLog> DataPortalLogProperty = P<RequestLogViewModel>.Register(e => e.DataPortalLog);
        /// <summary>
        /// 获取或设置请求日志。
        /// </summary>
        public CYVIVO.LogData.DataPortalLog DataPortalLog { get { return GetProperty(DataPortalLogProperty); } set { SetProperty(DataPortalLogProperty, value); } }
        /// <summary>
        /// 获取或设置记录时间。
        /// </summary>
        [LabelAttribute("记录时间")]
        public static readonly Property<DateTime> LogTimeProperty = P<RequestLogViewModel>.RegisterReadOnly(e => e.LogTime, p => p.DataPortalLog.LogTime);
        /// <summary>
        /// 获取或设置记录时间。
        /// </summary>
        public DateTime LogTime { get { return GetProperty(LogTimeProperty); } }
       
        /// <summary>
        /// Like the properties below, this one is registered read-only with a getter that reads the
        /// matching field of DataPortalLog. It has no storage of its own and changes whenever
        /// DataPortalLog is replaced.
        /// </summary>
        [LabelAttribute("库存组织")]
        public static readonly Property<string> InvOrgProperty = P<RequestLogViewModel>.RegisterReadOnly(e => e.InvOrg, p => p.DataPortalLog.InvOrg);
        /// <summary>
        /// 获取或设置库存组织。
        /// </summary>
        public string InvOrg { get { return GetProperty(InvOrgProperty); }}

        [LabelAttribute("用户")]
        public static readonly Property<string> UserProperty = P<RequestLogViewModel>.RegisterReadOnly(e => e.User, p => p.DataPortalLog.User);
        /// <summary>
        /// 获取或设置用户。
        /// </summary>
        public string User { get { return GetProperty(UserProperty); }}
        [LabelAttribute("Ip")]
        public static readonly Property<string> IpProperty = P<RequestLogViewModel>.RegisterReadOnly(e => e.Ip, p => p.DataPortalLog.Ip);
        /// <summary>
        /// 获取或设置Ip。
        /// </summary>
        public string Ip { get { return GetProperty(IpProperty); }}
        /// <summary>
        /// Shown here as a string, while the criteria filters on it as bool?.
        /// </summary>
        [LabelAttribute("是否成功")]
        public static readonly Property<string> IsSuccessProperty = P<RequestLogViewModel>.RegisterReadOnly(e => e.IsSuccess, p => p.DataPortalLog.IsSuccess);
        /// <summary>
        /// 获取或设置是否成功。
        /// </summary>
        public string IsSuccess { get { return GetProperty(IsSuccessProperty); }}
        [LabelAttribute("服务名")]
        public static readonly Property<string> ServiceNameProperty = P<RequestLogViewModel>.RegisterReadOnly(e => e.ServiceName, p => p.DataPortalLog.ServiceName);
        /// <summary>
        /// 获取或设置服务名。
        /// </summary>
        public string ServiceName { get { return GetProperty(ServiceNameProperty); }}
        [LabelAttribute("模块")]
        public static readonly Property<string> ApiTypeProperty = P<RequestLogViewModel>.RegisterReadOnly(e => e.ApiType, p => p.DataPortalLog.ApiType);
        /// <summary>
        /// 获取或设置模块。
        /// </summary>
        public string ApiType { get { return GetProperty(ApiTypeProperty); }}
        /// <summary>
        /// Here ApiName is the stored text; in the criteria the same field is a RequestType value
        /// that Fetch turns into its label.
        /// </summary>
        [LabelAttribute("请求类型")]
        public static readonly Property<string> ApiNameProperty = P<RequestLogViewModel>.RegisterReadOnly(e => e.ApiName, p => p.DataPortalLog.ApiName);
        /// <summary>
        /// 获取或设置请求类型。
        /// </summary>
        public string ApiName { get { return GetProperty(ApiNameProperty); }}
        [LabelAttribute("方法名")]
        public static readonly Property<string> MethodProperty = P<RequestLogViewModel>.RegisterReadOnly(e => e.Method, p => p.DataPortalLog.Method);
        /// <summary>
        /// 获取或设置方法名。
        /// </summary>
        public string Method { get { return GetProperty(MethodProperty); }}
        /// <summary>
        /// Request, Response and Error are the log's text fields, shown as stored.
        /// </summary>
        [LabelAttribute("请求数据")]
        public static readonly Property<string> RequestProperty = P<RequestLogViewModel>.RegisterReadOnly(e => e.Request, p => p.DataPortalLog.Request);
        /// <summary>
        /// 获取或设置请求数据。
        /// </summary>
        public string Request { get { return GetProperty(RequestProperty); }}
        [LabelAttribute("响应数据")]
        public static readonly Property<string> ResponseProperty = P<RequestLogViewModel>.RegisterReadOnly(e => e.Response, p => p.DataPortalLog.Response);
        /// <summary>
        /// 获取或设置响应数据。
        /// </summary>
        public string Response { get { return GetProperty(ResponseProperty); }}
        [LabelAttribute("错误信息")]
        public static readonly Property<string> ErrorProperty = P<RequestLogViewModel>.RegisterReadOnly(e => e.Error, p => p.DataPortalLog.Error);
        /// <summary>
        /// 获取或设置错误信息。
        /// </summary>
        public string Error { get { return GetProperty(ErrorProperty); }}
        [LabelAttribute("执行时间")]
        public static readonly Property<long> ExecutionTimeProperty = P<RequestLogViewModel>.RegisterReadOnly(e => e.ExecutionTime, p => p.DataPortalLog.ExecutionTime);
        /// <summary>
        /// 获取或设置执行时间。
        /// </summary>
        public long ExecutionTime { get { return GetProperty(ExecutionTimeProperty); }}
    }

    /// <summary>
    /// 请求日志视图模型查询。
    /// </summary>
    [LabelAttribute("请求日志视图模型查询")]
    [DisplayMemberAttribute("Method")]
    [QueryEntityAttribute]
    public class RequestLogViewModelCriteria : Criteria
    {
        /// <summary>
        /// 构造查询实体。
        /// </summary>
        public RequestLogViewModelCriteria()
        {
            // A fresh DateRange means LogTime is not null by default, and its begin and end values
            // become the time bounds passed to the log service.
            LogTime = new DateRange();
            // ApiName starts as the zero value of RequestType, not null. Unless it is cleared,
            // Fetch sends that value's label instead of an empty string.
            ApiName = default(RequestType);
        }

        /// <summary>
        /// 记录时间属性。
        /// </summary>
        [LabelAttribute("记录时间")]
        public static readonly Property<DateRange> LogTimeProperty = P<RequestLogViewModelCriteria>.Register(e => e.LogTime);
        /// <summary>
        /// 获取或设置记录时间。
        /// </summary>
        public DateRange LogTime { get { return GetProperty(LogTimeProperty); } set { SetProperty(LogTimeProperty, value); } }
        /// <summary>
        /// Text filters like this one are copied into the service criteria as typed; how they are
        /// matched is decided by the log service.
        /// </summary>
        [LabelAttribute("库存组织")]
        public static readonly Property<string> InvOrgProperty = P<RequestLogViewModelCriteria>.Register(e => e.InvOrg);
        /// <summary>
        /// 获取或设置库存组织。
        /// </summary>
        public string InvOrg { get { return GetProperty(InvOrgProperty); } set { SetProperty(InvOrgProperty, value); } }

        [LabelAttribute("用户")]
        public static readonly Property<string> UserProperty = P<RequestLogViewModelCriteria>.Register(e => e.User);
        /// <summary>
        /// 获取或设置用户。
        /// </summary>
        public string User { get { return GetProperty(UserProperty); } set { SetProperty(UserProperty, value); } }
        [LabelAttribute("Ip")]
        public static readonly Property<string> IpProperty = P<RequestLogViewModelCriteria>.Register(e => e.Ip);
        /// <summary>
        /// 获取或设置Ip。
        /// </summary>
        public string Ip { get { return GetProperty(IpProperty); } set { SetProperty(IpProperty, value); } }
        /// <summary>
        /// Nullable, so the filter can carry no choice as well as true or false; the value reaches
        /// the log service unchanged.
        /// </summary>
        [LabelAttribute("是否成功")]
        public static readonly Property<bool?> IsSuccessProperty = P<RequestLogViewModelCriteria>.Register(e => e.IsSuccess);
        /// <summary>
        /// 获取或设置是否成功。
        /// </summary>
        public bool? IsSuccess { get { return GetProperty(IsSuccessProperty); } set { SetProperty(IsSuccessProperty, value); } }
        [LabelAttribute("服务名")]
        public static readonly Property<string> ServiceNameProperty = P<RequestLogViewModelCriteria>.Register(e => e.ServiceName);
        /// <summary>
        /// 获取或设置服务名。
        /// </summary>
        public string ServiceName { get { return GetProperty(ServiceNameProperty); } set { SetProperty(ServiceNameProperty, value); } }
        [LabelAttribute("模块")]
        public static readonly Property<string> ApiTypeProperty = P<RequestLogViewModelCriteria>.Register(e => e.ApiType);
        /// <summary>
        /// 获取或设置模块。
        /// </summary>
        public string ApiType { get { return GetProperty(ApiTypeProperty); } set { SetProperty(ApiTypeProperty, value); } }
        /// <summary>
        /// Nullable, so it can be left empty; Fetch sends its label text, or an empty string when
        /// it is null.
        /// </summary>
        [LabelAttribute("接口名")]
        public static readonly Property<RequestType?> ApiNameProperty = P<RequestLogViewModelCriteria>.Register(e => e.ApiName);
        /// <summary>
        /// 获取或设置接口名。
        /// </summary>
        public RequestType? ApiName { get { return GetProperty(ApiNameProperty); } set { SetProperty(ApiNameProperty, value); } }
        [LabelAttribute("方法名")]
        public static readonly Property<string> MethodProperty = P<RequestLogViewModelCriteria>.Register(e => e.Method);
        /// <summary>
        /// 获取或设置方法名。
        /// </summary>
        public string Method { get { return GetProperty(MethodProperty); } set { SetProperty(MethodProperty, value); } }
        [LabelAttribute("请求数据")]
        public static readonly Property<string> RequestProperty = P<RequestLogViewModelCriteria>.Register(e => e.Request);
        /// <summary>
        /// 获取或设置请求数据。
        /// </summary>
        public string Request { get { return GetProperty(RequestProperty); } set { SetProperty(RequestProperty, value); } }
        [LabelAttribute("响应数据")]
        public static readonly Property<string> ResponseProperty = P<RequestLogViewModelCriteria>.Register(e => e.Response);
        /// <summary>
        /// 获取或设置响应数据。
        /// </summary>
        public string Response { get { return GetProperty(ResponseProperty); } set { SetProperty(ResponseProperty, value); } }
        [LabelAttribute("错误信息")]
        public static readonly Property<string> ErrorProperty = P<RequestLogViewModelCriteria>.Register(e => e.Error);
        /// <summary>
        /// 获取或设置错误信息。
        /// </summary>
        public string Error { get { return GetProperty(ErrorProperty); } set { SetProperty(ErrorProperty, value); } }
        /// <summary>
        /// Not nullable, so a value, 0 by default, is always copied into the service criteria.
        /// </summary>
        [LabelAttribute("执行时间")]
        public static readonly Property<long> ExecutionTimeProperty = P<RequestLogViewModelCriteria>.Register(e => e.ExecutionTime);
        /// <summary>
        /// 获取或设置执行时间。
        /// </summary>
        public long ExecutionTime { get { return GetProperty(ExecutionTimeProperty); } set { SetProperty(ExecutionTimeProperty, value); } }

        /// <summary>
        /// 查询实体。
        /// </summary>
        protected override EntityList Fetch()
        {
            // Rows are collected here in the order the log service returns them.
            var list = new EntityList<RequestLogViewModel>();

            // This is the same factory-provided service the audit endpoint writes to.
            var logService = LogServiceFactory.LogService;
            // Copies paging from PagingInfo, the sort from OrderInfoList, and each filter field.
            // The ?. on LogTime leaves both bounds null if LogTime was set to null. ApiName
            // becomes its label, or an empty string when null.
            var dlc = new DataPortalLogCriteria
            {
                PageNumber = PagingInfo.PageNumber,
                PageSize = PagingInfo.PageSize,
                LogBeginTime = LogTime?.BeginValue,
                LogEndTime = LogTime?.EndValue,
                User = User,
                Ip = Ip,
                InvOrg= InvOrg,
                IsSuccess = IsSuccess,
                ServiceName = ServiceName,
                ApiType = ApiType,
                ApiName = ApiName?.ToLabel() ?? "",
                Method = Method,
                Request = Request,
                Response = Response,
                Error = Error,
                ExecutionTime = ExecutionTime,
                OrderInfos = OrderInfoList,
            };
            // The result carries one page of entries in Data and a count in Total, which is used
            // below as the list's total count for paging.
            var logs = logService.GetRequestLogList(dlc);
            logs.Data.ForEach(p =>
            {
                // ToLocalTime treats a time whose Kind is Unspecified as UTC and leaves a Local
                // time unchanged. The result is written back onto the returned log object, so the
                // view model's LogTime shows the converted value.
                p.LogTime = p.LogTime.ToLocalTime();
                // Each row wraps the returned log object itself, and PersistenceStatus is set to
                // the zero value of its enum.
                list.Add(new RequestLogViewModel { DataPortalLog = p, PersistenceStatus = default(PersistenceStatus) });
            });

            // The total is set only when it is positive; with no matches the list's total count is
            // left untouched.
            if (logs.Total > 0)
            {
                list.SetTotalCount((int)logs.Total);
            }
            // The list holds only the current page; the full count used for paging comes from
            // SetTotalCount above.
            return list;
        }
    }
}
