/*
 * Query criteria for SCADA interface logs: five optional filters are held as nullable managed
 * properties, and Fetch adds a condition only for those that carry a value, sorts by begin time
 * newest first and applies the paging settings.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.ZENNOTIA.BaseData.Enums;

namespace CYVIVO.ZENNOTIA.BaseData.Interfaces
{
    /// <summary>
    /// SCADA接口日志查询条件
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("SCADA接口日志查询")]
    public class ScadaInfDataLogCriteria : Criteria
    {
        /// <summary>
        /// Inclusive lower bound (&gt;=) on BeginDate; left null, the range has no start.
        /// </summary>
        [Label("开始时间从")]
        public static readonly Property<DateTime?> BeginDateFromProperty = P<ScadaInfDataLogCriteria>.Register(e => e.BeginDateFrom);
        public DateTime? BeginDateFrom
        {
            get { return GetProperty(BeginDateFromProperty); }
            set { SetProperty(BeginDateFromProperty, value); }
        }

        /// <summary>
        /// Inclusive upper bound (&lt;=) compared with the full BeginDate, time included, so a
        /// value at midnight leaves out entries later that same day.
        /// </summary>
        [Label("开始时间至")]
        public static readonly Property<DateTime?> BeginDateToProperty = P<ScadaInfDataLogCriteria>.Register(e => e.BeginDateTo);
        public DateTime? BeginDateTo
        {
            get { return GetProperty(BeginDateToProperty); }
            set { SetProperty(BeginDateToProperty, value); }
        }

        /// <summary>
        /// Nullable so that leaving it empty matches every interface type; direction and result
        /// below work the same way.
        /// </summary>
        [Label("接口名")]
        public static readonly Property<InfType?> InfTypeProperty = P<ScadaInfDataLogCriteria>.Register(e => e.InfType);
        public InfType? InfType
        {
            get { return GetProperty(InfTypeProperty); }
            set { SetProperty(InfTypeProperty, value); }
        }

        [Label("接口方向")]
        public static readonly Property<CallDirection?> CallDirectionProperty = P<ScadaInfDataLogCriteria>.Register(e => e.CallDirection);
        public CallDirection? CallDirection
        {
            get { return GetProperty(CallDirectionProperty); }
            set { SetProperty(CallDirectionProperty, value); }
        }

        [Label("执行结果")]
        public static readonly Property<CallResult?> CallResultProperty = P<ScadaInfDataLogCriteria>.Register(e => e.CallResult);
        public CallResult? CallResult
        {
            get { return GetProperty(CallResultProperty); }
            set { SetProperty(CallResultProperty, value); }
        }

        /// <summary>
        /// 按条件查询日志，最新的在前
        /// </summary>
        protected override EntityList Fetch()
        {
            // Filter values are copied to locals, so the query expressions capture plain values
            // instead of reading the criteria's properties.
            var from = this.BeginDateFrom;
            var to = this.BeginDateTo;
            var infType = this.InfType;
            var direction = this.CallDirection;
            var result = this.CallResult;
            // Each WhereIf is guarded by HasValue, so .Value is only used when set; with every
            // filter null all logs come back, newest first, limited by PagingInfo.
            return RF.Query<ScadaInfDataLog>()
                .WhereIf(from.HasValue, e => e.BeginDate >= from.Value)
                .WhereIf(to.HasValue, e => e.BeginDate <= to.Value)
                .WhereIf(infType.HasValue, e => e.InfType == infType.Value)
                .WhereIf(direction.HasValue, e => e.CallDirection == direction.Value)
                .WhereIf(result.HasValue, e => e.CallResult == result.Value)
                .OrderByDescending(e => e.BeginDate)
                .ToList(this.PagingInfo);
        }
    }
}
