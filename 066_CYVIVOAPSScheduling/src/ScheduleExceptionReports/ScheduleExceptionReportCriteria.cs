/*
 * Holds the filters for the schedule exception report: text filters, a delivery-date type and
 * range, and an exception type. Each value is registered through P<>.Register and read and written
 * through GetProperty and SetProperty. Fetch first enforces a bound on the date range, then
 * resolves ScheduleExceptionReportController and passes this criteria object to it.
 */
using CYVIVO.APS.Scheduling.ProduceScheduleReports.Enums;
using CYVIVO.APS.Scheduling.ScheduleExceptionReports.Enums;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Scheduling.ScheduleExceptionReports
{
    /// <summary>
    /// 排程异常分析表查询
    /// </summary>
    [Label("排程异常分析表查询"), QueryEntity]
    [Serializable]
    public class ScheduleExceptionReportCriteria : Criteria
    {
        /// <summary>
        /// 工厂
        /// </summary>
        [Label("工厂")]
        public readonly static Property<string> FactoryProperty = P<ScheduleExceptionReportCriteria>.Register(e => e.Factory);

        /// <summary>
        /// 工厂
        /// </summary>
        public string Factory
        {
            get
            {
                // When empty, QueryInfos applies no factory filter. Otherwise it keeps only
                // resources whose factory code or name contains this text.
                return GetProperty(FactoryProperty);
            }
            set
            {
                SetProperty(FactoryProperty, value);
            }
        }

        /// <summary>
        /// 车间
        /// </summary>
        [Label("车间")]
        public readonly static Property<string> WorkshopProperty = P<ScheduleExceptionReportCriteria>.Register(e => e.Workshop);

        /// <summary>
        /// 车间
        /// </summary>
        public string Workshop
        {
            get
            {
                // When non-empty, QueryInfos keeps only resources whose workshop code or name
                // contains this text. Resources without a workshop are dropped.
                return GetProperty(WorkshopProperty);
            }
            set
            {
                SetProperty(WorkshopProperty, value);
            }
        }

        /// <summary>
        /// 生产资源
        /// </summary>
        [Label("生产资源")]
        public readonly static Property<string> WipResourceProperty = P<ScheduleExceptionReportCriteria>.Register(e => e.WipResource);

        /// <summary>
        /// 生产资源
        /// </summary>
        public string WipResource
        {
            get
            {
                // Matched as a substring of the plan task resource's code or name.
                return GetProperty(WipResourceProperty);
            }
            set
            {
                SetProperty(WipResourceProperty, value);
            }
        }

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public readonly static Property<string> ItemProperty = P<ScheduleExceptionReportCriteria>.Register(e => e.Item);

        /// <summary>
        /// 物料
        /// </summary>
        public string Item
        {
            get
            {
                // Matched as a substring of the item's code or name.
                return GetProperty(ItemProperty);
            }
            set
            {
                SetProperty(ItemProperty, value);
            }
        }

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public readonly static Property<string> CustomerProperty = P<ScheduleExceptionReportCriteria>.Register(e => e.Customer);

        /// <summary>
        /// 客户
        /// </summary>
        public string Customer
        {
            get
            {
                // When set, rows whose product order has no customer are excluded.
                return GetProperty(CustomerProperty);
            }
            set
            {
                SetProperty(CustomerProperty, value);
            }
        }

        /// <summary>
        /// 销售订单
        /// </summary>
        [Label("销售订单")]
        public readonly static Property<string> SaleOrderProperty = P<ScheduleExceptionReportCriteria>.Register(e => e.SaleOrder);

        /// <summary>
        /// 销售订单
        /// </summary>
        public string SaleOrder
        {
            get
            {
                // Compared as a substring of the product order's SaleNo. A non-empty value also
                // lets Fetch skip the date-range limit.
                return GetProperty(SaleOrderProperty);
            }
            set
            {
                SetProperty(SaleOrderProperty, value);
            }
        }

        /// <summary>
        /// 生产订单
        /// </summary>
        [Label("生产订单")]
        public readonly static Property<string> ProductOrderProperty = P<ScheduleExceptionReportCriteria>.Register(e => e.ProductOrder);

        /// <summary>
        /// 生产订单
        /// </summary>
        public string ProductOrder
        {
            get
            {
                // Compared as a substring of the product order's code. A non-empty value also lets
                // Fetch skip the date-range limit.
                return GetProperty(ProductOrderProperty);
            }
            set
            {
                SetProperty(ProductOrderProperty, value);
            }
        }

        /// <summary>
        /// 交期类型: 计划时间、要求交期、承诺交期
        /// </summary>
        [Label("交期类型")]
        public readonly static Property<DeliveryType> DeliveryTypeProperty = P<ScheduleExceptionReportCriteria>.Register(e => e.DeliveryType);

        /// <summary>
        /// 交期类型: 计划时间、要求交期、承诺交期
        /// </summary>
        public DeliveryType DeliveryType
        {
            get
            {
                // Selects whether DeliveryRange limits the plan task times, the required delivery
                // date or the promised delivery date.
                return GetProperty(DeliveryTypeProperty);
            }
            set
            {
                SetProperty(DeliveryTypeProperty, value);
            }
        }

        /// <summary>
        /// 交期范围
        /// </summary>
        [Label("交期范围")]
        public readonly static Property<DateRange> DeliveryRangeProperty = P<ScheduleExceptionReportCriteria>.Register(e => e.DeliveryRange);

        /// <summary>
        /// 交期范围
        /// </summary>
        public DateRange DeliveryRange
        {
            get
            {
                // Either bound may be empty for QueryInfos, but Fetch requires both when no sale
                // or product order text is given.
                return GetProperty(DeliveryRangeProperty);
            }
            set
            {
                SetProperty(DeliveryRangeProperty, value);
            }
        }

        /// <summary>
        /// 异常类型
        /// </summary>
        [Label("异常类型")]
        public readonly static Property<ReportExceptionType?> ExceptionTypeProperty = P<ScheduleExceptionReportCriteria>.Register(e => e.ExceptionType);

        /// <summary>
        /// 异常类型
        /// </summary>
        public ReportExceptionType? ExceptionType
        {
            get
            {
                return GetProperty(ExceptionTypeProperty);
            }
            set
            {
                SetProperty(ExceptionTypeProperty, value);
            }
        }

        protected override EntityList Fetch()
        {
            // A sale order or product order filter narrows the result enough that the date-range
            // check is skipped entirely.
            if (SaleOrder.IsNullOrEmpty() && ProductOrder.IsNullOrEmpty())
            {
                // The limit is 32 × 24 × 3600 = 2,764,800 seconds, or 32 days, including time of
                // day. A range from Jan 1 00:00 to Feb 2 00:00 passes because it is not greater
                // than the limit, while Feb 2 00:00:01 fails. A null range or a missing bound also
                // fails. A range whose end is before its begin gives a negative span and passes.
                if (DeliveryRange == null || !DeliveryRange.BeginValue.HasValue || !DeliveryRange.EndValue.HasValue || (DeliveryRange.EndValue.Value - DeliveryRange.BeginValue.Value).TotalSeconds > 32 * 24 * 3600)
                {
                    throw new CYVIVO.Domain.Validation.ValidationException("查询条件的交期范围最大不能超过一个月!");
                }
            }
            // The controller comes from the service container rather than being constructed here,
            // and it receives this criteria object as its filter source.
            return AppRuntime.Service.Resolve<ScheduleExceptionReportController>().GetScheduleExceptionReports(this);
        }
    }
}
