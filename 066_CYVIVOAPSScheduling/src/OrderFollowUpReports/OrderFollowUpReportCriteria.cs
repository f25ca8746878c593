/*
 * Holds the search inputs for the order follow-up report as registered managed properties, and
 * fetching it passes the whole object to OrderFollowUpReportController.QueryDatas. Text fields
 * such as Factory, Item and SaleOrder are matched as substrings in the database query. Factory,
 * Workshop and WipResource also accept a leading or trailing % in the in-memory pass, and Workshop
 * and WipResource are compared with each comma-separated part of the scheduled value. DeliveryType
 * picks the delivery date that DeliveryRange bounds, and a null ProductOrderState leaves closed
 * orders out.
 */
using CYVIVO.APS.Scheduling.OrderFollowUpReports.Enums;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;
using CYVIVO.Resources.ProcessTechs;
using CYVIVO.APS.Common.Schedulings;
namespace CYVIVO.APS.Scheduling.OrderFollowUpReports
{
    /// <summary>
    /// 综合查询订单状态的查询实体
    /// </summary>
    [Serializable]
    [QueryEntity]
    [Label("订单跟催表查询实体")]
    public class OrderFollowUpReportCriteria : Criteria
    {
      
        /// <summary>
        /// Factory is used twice: as a substring of the report's Factory column in the query, and
        /// in memory against the scheduled factory name. There, "Plant%" keeps names starting with
        /// Plant, "%A" keeps names ending in A, and text without % must match exactly.
        /// </summary>
        [Label("工厂")]
        public static readonly Property<string> FactoryProperty = P<OrderFollowUpReportCriteria>.Register(e => e.Factory);

        /// <summary>
        /// 工厂
        /// </summary>
        public string Factory
        {
            get { return GetProperty(FactoryProperty); }
            set { SetProperty(FactoryProperty, value); }
        }

        /// <summary>
        /// Workshop is filtered only in memory, after the schedule info has filled each report's
        /// Workshop. For example, "W1,W2" matches the criterion "W2" exactly or "W%" by prefix.
        /// </summary>
        [Label("车间")]
        public static readonly Property<string> WorkshopProperty = P<OrderFollowUpReportCriteria>.Register(e => e.Workshop);

        /// <summary>
        /// 车间
        /// </summary>
        public string Workshop
        {
            get { return GetProperty(WorkshopProperty); }
            set { SetProperty(WorkshopProperty, value); }
        }

        /// <summary>
        /// WipResource follows the same in-memory, comma-segment matching as Workshop. It is
        /// applied to the resource names taken from the plan tasks.
        /// </summary>
        [Label("生产资源")]
        public static readonly Property<string> WipResourceProperty = P<OrderFollowUpReportCriteria>.Register(e => e.WipResource);

        /// <summary>
        /// 生产资源
        /// </summary>
        public string WipResource
        {
            get { return GetProperty(WipResourceProperty); }
            set { SetProperty(WipResourceProperty, value); }
        }

        /// <summary>
        /// Item matches when it is a substring of either the item code or the item name.
        /// </summary>
        [Label("物料")]
        public static readonly Property<string> ItemProperty = P<OrderFollowUpReportCriteria>.Register(e => e.Item);

        /// <summary>
        /// 物料
        /// </summary>
        public string Item
        {
            get { return GetProperty(ItemProperty); }
            set { SetProperty(ItemProperty, value); }
        }

        [Label("客户")]
        public static readonly Property<string> CustomerProperty = P<OrderFollowUpReportCriteria>.Register(e => e.Customer);

        /// <summary>
        /// 客户
        /// </summary>
        public string Customer
        {
            get { return GetProperty(CustomerProperty); }
            set { SetProperty(CustomerProperty, value); }
        }

        /// <summary>
        /// EmployeeName is never compared with a report column. It is resolved to a set of sale
        /// orders, and only reports on those sale orders are returned.
        /// </summary>
        [Label("销售人员")]
        public static readonly Property<string> EmployeeNameProperty = P<OrderFollowUpReportCriteria>.Register(p => p.EmployeeName);

        /// <summary>
        /// 销售人员
        /// </summary>
        public string EmployeeName
        {
            get { return GetProperty(EmployeeNameProperty); }
            set { SetProperty(EmployeeNameProperty, value); }
        }

        [Label("销售订单")]
        public static readonly Property<string> SaleOrderProperty = P<OrderFollowUpReportCriteria>.Register(e => e.SaleOrder);
        /// <summary>
        /// 销售订单
        /// </summary>
        public string SaleOrder
        {
            get { return GetProperty(SaleOrderProperty); }
            set { SetProperty(SaleOrderProperty, value); }
        }

        [Label("生产订单")]
        public static readonly Property<string> ProductOrderProperty = P<OrderFollowUpReportCriteria>.Register(e => e.ProductOrder);
        /// <summary>
        /// 生产订单
        /// </summary>
        public string ProductOrder
        {
            get { return GetProperty(ProductOrderProperty); }
            set { SetProperty(ProductOrderProperty, value); }
        }

        /// <summary>
        /// RequireDelivery makes DeliveryRange bound the required delivery date, and
        /// PromiseDelivery makes it bound the promised date. Any other value ignores DeliveryRange.
        /// </summary>
        [Label("交期类型")]
        public static readonly Property<DeliveryType> DeliveryTypeProperty = P<OrderFollowUpReportCriteria>.Register(e => e.DeliveryType);

        /// <summary>
        /// 交期类型
        /// </summary>
        public DeliveryType DeliveryType
        {
            get { return GetProperty(DeliveryTypeProperty); }
            set { SetProperty(DeliveryTypeProperty, value); }
        }


        /// <summary>
        /// Each end that is present is an inclusive bound on the date chosen by DeliveryType, and
        /// either end may be left empty.
        /// </summary>
        [Label("范围")]
        public static readonly Property<DateRange> DeliveryRangeProperty =
            P<OrderFollowUpReportCriteria>.Register(e => e.DeliveryRange);
        /// <summary>
        /// 范围
        /// </summary>
        public DateRange DeliveryRange
        {
            get { return GetProperty(DeliveryRangeProperty); }
            set { SetProperty(DeliveryRangeProperty, value); }
        }

        /// <summary>
        /// Although it is registered as a single reference id, the controller splits the text on
        /// commas, so "a,b" keeps reports whose ProcessTechId is a or b.
        /// </summary>
        [Label("制程工艺")]
        public static readonly IRefIdProperty ProcessTechIdProperty = P<OrderFollowUpReportCriteria>.RegisterRefId(e => e.ProcessTechId);
        public static readonly RefEntityProperty<ProcessTech> ProcessTechProperty = P<OrderFollowUpReportCriteria>.RegisterRef(e => e.ProcessTech, ProcessTechIdProperty);
        public string ProcessTechId
        {
            get { return (string)GetRefNullableIdObject(ProcessTechIdProperty); }
            set { SetRefNullableId(ProcessTechIdProperty, value); }
        }

        public ProcessTech ProcessTech { get { return GetRefEntity(ProcessTechProperty); } set { SetRefEntity(ProcessTechProperty, value); } }

        /// <summary>
        /// When null, account-closed and production-order-closed orders and closed process-tech
        /// orders are excluded. When set, only orders in exactly that state are kept, and closed
        /// states can be chosen this way.
        /// </summary>
        [Label("生产订单状态")]
        public static readonly Property<ProductOrderState?> ProductOrderStateProperty = P<OrderFollowUpReportCriteria>.Register(p => p.ProductOrderState);
        /// <summary>
        /// 生产订单状态
        /// </summary>
        public ProductOrderState? ProductOrderState
        {
            get { return GetProperty(ProductOrderStateProperty); }
            set { SetProperty(ProductOrderStateProperty, value); }
        }

        /// <summary>
        /// Returns the page that QueryDatas has already ordered and paged using this criteria's
        /// OrderInfoList and PagingInfo.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<OrderFollowUpReportController>().QueryDatas(this);
        }
    }
}
