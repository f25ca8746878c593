/*
 * Holds the filter values for querying production orders and passes itself to
 * ProductOrderController.GetProductOrderList when fetched. Every filter follows one pattern: a
 * labelled static registered property backs an instance property that reads and writes through
 * GetProperty and SetProperty. The factory filter instead pairs a reference id with its Enterprise
 * entity. New instances start with both delivery-date ranges set to day granularity and range type
 * Last, and the remaining filters start at their type defaults.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using System;

namespace CYVIVO.APS.ProductionOrders
{
    /// <summary>
    /// 生产订单查询
    /// </summary>
    [QueryEntity]
    [Label("生产订单查询")]
    [Serializable]
    public class ProductOrderCriteria : Criteria
    {
        /// <summary>
        /// The lambda binds this static descriptor to the Code property. Any new filter needs both
        /// a static field and accessors that pass that same field to GetProperty and SetProperty.
        /// </summary>
        [Label("生产订单编码")]
        public static readonly Property<string> CodeProperty = P<ProductOrderCriteria>.Register(e => e.Code);
        /// <summary>
        /// 生产订单编码
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }

        /// <summary>
        /// This is nullable so the state can be left unset, which differs from every
        /// ProductOrderState value. The same holds for the other nullable enum filters below.
        /// </summary>
        [Label("状态")]
        public static readonly Property<ProductOrderState?> OrderStateProperty = P<ProductOrderCriteria>.Register(e => e.OrderState);
        public ProductOrderState? OrderState
        {
            get { return GetProperty(OrderStateProperty); }
            set { SetProperty(OrderStateProperty, value); }
        }

        [Label("销售订单编号")]
        public static readonly Property<string> SaleNoProperty = P<ProductOrderCriteria>.Register(e => e.SaleNo);
        public string SaleNo
        {
            get { return GetProperty(SaleNoProperty); }
            set { SetProperty(SaleNoProperty, value); }
        }

        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<ProductOrderCriteria>.Register(e => e.CustomerName);
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
            set { SetProperty(CustomerNameProperty, value); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ProductOrderCriteria>.Register(e => e.ItemCode);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ProductOrderCriteria>.Register(e => e.ItemName);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        [Label("基本分类")]
        public static readonly Property<ItemType?> ItemTypeProperty = P<ProductOrderCriteria>.Register(e => e.ItemType);
        public ItemType? ItemType
        {
            get { return GetProperty(ItemTypeProperty); }
            set { SetProperty(ItemTypeProperty, value); }
        }

        [Label("规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<ProductOrderCriteria>.Register(e => e.SpecificationModel);
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
            set { SetProperty(SpecificationModelProperty, value); }
        }

        /// <summary>
        /// This is a DateRange object rather than two dates. The constructor gives it a non-null
        /// default, so code reading it after construction sees a range unless a caller assigns
        /// null.
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateRange> RequireDeliveryProperty = P<ProductOrderCriteria>.Register(e => e.RequireDelivery);
        public DateRange RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }

        [Label("工厂交期")]
        public static readonly Property<DateRange> PromiseDeliveryProperty = P<ProductOrderCriteria>.Register(e => e.PromiseDelivery);
        public DateRange PromiseDelivery
        {
            get { return GetProperty(PromiseDeliveryProperty); }
            set { SetProperty(PromiseDeliveryProperty, value); }
        }

        [Label("数据来源")]
        public static readonly Property<DataSource?> DataSourceProperty = P<ProductOrderCriteria>.Register(e => e.DataSource);
        public DataSource? DataSource
        {
            get { return GetProperty(DataSourceProperty); }
            set { SetProperty(DataSourceProperty, value); }
        }

        /// <summary>
        /// This is typed as the nullable ProcessRouteState enum, not bool, so it can be unset or
        /// hold any value of that enum.
        /// </summary>
        [Label("是否存在制程路线")]
        public static readonly Property<ProcessRouteState?> IsExistProcessRouteProperty = P<ProductOrderCriteria>.Register(e => e.IsExistProcessRoute);
        public ProcessRouteState? IsExistProcessRoute
        {
            get { return GetProperty(IsExistProcessRouteProperty); }
            set { SetProperty(IsExistProcessRouteProperty, value); }
        }

        [Label("相关单号")]
        public static readonly Property<string> RelevantCodeProperty = P<ProductOrderCriteria>.Register(e => e.RelevantCode);
        public string RelevantCode
        {
            get { return GetProperty(RelevantCodeProperty); }
            set { SetProperty(RelevantCodeProperty, value); }
        }

        /// <summary>
        /// Unlike the enum filters, this is non-nullable, so it always holds true or false and
        /// cannot express an unset state.
        /// </summary>
        [Label("是否包含相关")]
        public static readonly Property<bool> IsRelevantProperty = P<ProductOrderCriteria>.Register(e => e.IsRelevant);
        public bool IsRelevant
        {
            get { return GetProperty(IsRelevantProperty); }
            set { SetProperty(IsRelevantProperty, value); }
        }

        /// <summary>
        /// Reads go through GetRefNullableId and are cast to double?, which matches the nullable
        /// value the setter accepts.
        /// </summary>
        [Label("指定工厂")]
        public static readonly IRefIdProperty FactoryIdProperty = P<ProductOrderCriteria>.RegisterRefId(e => e.FactoryId);
        public double? FactoryId
        {
            get { return (double?)GetRefNullableId(FactoryIdProperty); }
            set { SetRefNullableId(FactoryIdProperty, value); }
        }

        /// <summary>
        /// This is registered against FactoryIdProperty, so the Enterprise reference and FactoryId
        /// describe the same factory through one id property.
        /// </summary>
        public static readonly RefEntityProperty<Resources.Enterprises.Enterprise> FactoryProperty = P<ProductOrderCriteria>.RegisterRef(e => e.Factory, FactoryIdProperty);
        public Resources.Enterprises.Enterprise Factory
        {
            get { return GetRefEntity(FactoryProperty); }
            set { SetRefEntity(FactoryProperty, value); }
        }

        [Label("工单类型")]
        public static readonly Property<ProductOrderType?> OrderTypeProperty = P<ProductOrderCriteria>.Register(e => e.OrderType);
        public ProductOrderType? OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }


        [Label("评审状态")]
        public static readonly Property<Common.AdvancePlans.ReviewStatus?> ReviewStatusProperty = P<ProductOrderCriteria>.Register(e => e.ReviewStatus);
        public Common.AdvancePlans.ReviewStatus? ReviewStatus
        {
            get { return GetProperty(ReviewStatusProperty); }
            set { SetProperty(ReviewStatusProperty, value); }
        }

        /// <summary>
        /// The controller is resolved from AppRuntime.Service on each fetch and receives this
        /// criteria object whole, so every filter value set here reaches GetProductOrderList.
        /// </summary>
        protected override EntityList Fetch()
        {
            return AppRuntime.Service.Resolve<ProductOrderController>().GetProductOrderList(this);
        }

        /// <summary>
        /// Each delivery filter gets its own DateRange instance, so changing one range does not
        /// alter the other.
        /// </summary>
        public ProductOrderCriteria()
        {
            this.RequireDelivery = new DateRange() { DateTimePart = DateTimePart.Day, DateRangeType = DateRangeType.Last };
            this.PromiseDelivery = new DateRange() { DateTimePart = DateTimePart.Day, DateRangeType = DateRangeType.Last };
        }
    }
}
