/*
 * Holds the filter values for the order detail report and produces its rows. Each filter is a
 * property registered with P<>.Register and read or written through GetProperty and SetProperty,
 * so its value lives in the framework's property store and not in a field. When the query runs,
 * Fetch hands this whole object to OrderDetailInfoReportController.QueryDatas, and that method
 * decides how each filter narrows the result.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.Scheduling.OrderDetailInfoReports;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.Scheduling.OrderDetailInfoReports
{
    /// <summary>
    /// 订单明细表查询实体
    /// </summary>
    [Serializable]
    [LabelAttribute("订单明细表查询实体")]
    [QueryEntity]
    public class OrderDetailInfoReportCriteria : Criteria
    {
        /// <summary>
        /// 订单编号
        /// </summary>
        [LabelAttribute("订单编号")]
        public static readonly Property<string> OrderCodeProperty = P<OrderDetailInfoReportCriteria>.Register(e => e.OrderCode);

        /// <summary>
        /// A plain string filter. A null value is passed on unchanged, and any matching on it
        /// happens inside QueryDatas.
        /// </summary>
        public string OrderCode
        {
            get { return GetProperty(OrderCodeProperty); }
            set { SetProperty(OrderCodeProperty, value); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [LabelAttribute("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<OrderDetailInfoReportCriteria>.Register(e => e.ItemCode);

        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [LabelAttribute("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<OrderDetailInfoReportCriteria>.Register(e => e.ItemName);

        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        /// 分配工厂名称
        /// </summary>
        [LabelAttribute("分配工厂名称")]
        public static readonly Property<string> FactoryNameProperty = P<OrderDetailInfoReportCriteria>.Register(e => e.FactoryName);

        public string FactoryName
        {
            get { return GetProperty(FactoryNameProperty); }
            set { SetProperty(FactoryNameProperty, value); }
        }

        /// <summary>
        /// 生产订单状态
        /// </summary>
        [LabelAttribute("生产订单状态")]
        public static readonly Property<ProductOrderState?> ProductOrderStateProperty = P<OrderDetailInfoReportCriteria>.Register(e => e.ProductOrderState);

        /// <summary>
        /// This is nullable so the criteria can carry no state at all. A non-nullable enum would
        /// always hold at least its default member as a value.
        /// </summary>
        public ProductOrderState? ProductOrderState
        {
            get { return GetProperty(ProductOrderStateProperty); }
            set { SetProperty(ProductOrderStateProperty, value); }
        }

        /// <summary>
        /// 制程单状态
        /// </summary>
        [LabelAttribute("制程单状态")]
        public static readonly Property<ProcessTechOrderState?> ProcessTechOrderStateProperty = P<OrderDetailInfoReportCriteria>.Register(e => e.ProcessTechOrderState);

        /// <summary>
        /// This is nullable for the same reason as ProductOrderState: null means no process tech
        /// order state was chosen.
        /// </summary>
        public ProcessTechOrderState? ProcessTechOrderState
        {
            get { return GetProperty(ProcessTechOrderStateProperty); }
            set { SetProperty(ProcessTechOrderStateProperty, value); }
        }

        /// <summary>
        /// 客户交期
        /// </summary>
        [LabelAttribute("客户交期")]
        public static readonly Property<DateRange> RequireDeliveryProperty = P<OrderDetailInfoReportCriteria>.Register(e => e.RequireDelivery);

        /// <summary>
        /// The delivery-date filter is one DateRange value, not separate start and end properties.
        /// </summary>
        public DateRange RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }

        /// <summary>
        /// Resolves the controller from AppRuntime.Service on every call instead of keeping a
        /// reference. It returns the controller's list unchanged, with this criteria object as the
        /// only input.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<OrderDetailInfoReportController>().QueryDatas(this);
        }
    }
}
