/*
 * Defines a serializable root entity, keyed by a double, that holds one row for a production order
 * waiting to be assigned, with its process-tech and scheduling links, plus the config class that
 * maps it. Each value is kept in a static Property field registered through
 * P<APUnAssignOrderViewModel>.Register and read or written with GetProperty and SetProperty, so
 * each CLR property is only a typed wrapper over state held by the framework. The config maps
 * every property through MapView, then takes two properties out of column mapping and marks the
 * entity as non-tree.
 */
using System;
using CYVIVO.APS.Common;
using CYVIVO.APS.Common.AdvancePlans;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.AdvancePlan.Simulations.Assign
{
    /// <summary>
    /// 待安排生产订单视图
    /// </summary>
    [Serializable]
    [RootEntity]
    public class APUnAssignOrderViewModel : Entity<double>
    {
        /// <summary>
        /// 获取或设置 生产订单编号
        /// 前端显示：生产订单编号，后端数据类型：(string), 允许为空。
        /// </summary>
        [Label("生产订单编号")]
        public static readonly Property<string> ProductOrderCodeProperty = P<APUnAssignOrderViewModel>.Register(e => e.ProductOrderCode);
        /// <summary>
        /// This is a plain wrapper: the getter and setter go straight to ProductOrderCodeProperty
        /// and do no validation, so any string is stored as given, including null or empty.
        /// </summary>
        public string ProductOrderCode
        {
            get { return GetProperty(ProductOrderCodeProperty); }
            set { SetProperty(ProductOrderCodeProperty, value); }
        }
        /// <summary>
        /// 获取或设置 生产物料
        /// 前端显示：物料Id，后端数据类型：double。
        /// </summary>
        [Label("物料Id")]
        public static readonly Property<double> ItemIdProperty = P<APUnAssignOrderViewModel>.Register(e => e.ItemId);
        /// <summary>
        /// ItemId is a non-nullable double, so this row cannot hold null for its item;
        /// ProcessTechItemId, further down, is declared double? for that case.
        /// </summary>
        public double ItemId
        {
            get { return GetProperty(ItemIdProperty); }
            set { SetProperty(ItemIdProperty, value); }
        }
        /// <summary>
        /// 获取或设置 生产订单物料编码
        /// 前端显示：生产订单物料编码，后端数据类型：(string), 允许为空。
        /// </summary>
        [Label("生产订单物料编码")]
        public static readonly Property<string> ProductOrderItemCodeProperty = P<APUnAssignOrderViewModel>.Register(e => e.ProductOrderItemCode);
        /// <summary>
        /// This follows the same pattern as ProductOrderCode: a string kept under its own
        /// registered property, and nothing here ties it to ItemId.
        /// </summary>
        public string ProductOrderItemCode
        {
            get { return GetProperty(ProductOrderItemCodeProperty); }
            set { SetProperty(ProductOrderItemCodeProperty, value); }
        }
        /// <summary>
        /// 获取或设置 客户
        /// 前端显示：客户Id，后端数据类型：double。
        /// </summary>
        [Label("客户Id")]
        public static readonly Property<double> CustomerIdProperty = P<APUnAssignOrderViewModel>.Register(e => e.CustomerId);
        public double CustomerId
        {
            get { return GetProperty(CustomerIdProperty); }
            set { SetProperty(CustomerIdProperty, value); }
        }
        /// <summary>
        /// 获取或设置 节点序号
        /// 前端显示：节点序号，后端数据类型：int。
        /// </summary>
        [Label("节点序号")]
        public static readonly Property<int> NodeNumberProperty = P<APUnAssignOrderViewModel>.Register(e => e.NodeNumber);
        /// <summary>
        /// NodeNumber is an int, and the setter enforces no range, so zero or negative values are
        /// stored as given.
        /// </summary>
        public int NodeNumber
        {
            get { return GetProperty(NodeNumberProperty); }
            set { SetProperty(NodeNumberProperty, value); }
        }
        /// <summary>
        /// 获取或设置 订单数量
        /// 前端显示：订单数量，后端数据类型：decimal。
        /// </summary>
        [Label("订单数量")]
        public static readonly Property<decimal> OrderQtyProperty = P<APUnAssignOrderViewModel>.Register(e => e.OrderQty);
        /// <summary>
        /// OrderQty is a decimal, so a quantity such as 12.5 keeps its exact fractional digits, and
        /// the setter does not require it to be positive; it is stored apart from Qty and
        /// UnArrageQty, and the entity does nothing to keep the three consistent.
        /// </summary>
        public decimal OrderQty
        {
            get { return GetProperty(OrderQtyProperty); }
            set { SetProperty(OrderQtyProperty, value); }
        }
        /// <summary>
        /// 获取或设置 优先级
        /// 前端显示：优先级，后端数据类型：int。
        /// </summary>
        [Label("优先级")]
        public static readonly Property<int> PriorityProperty = P<APUnAssignOrderViewModel>.Register(e => e.Priority);
        /// <summary>
        /// Priority is an int stored as given; the entity defines no ordering or range for it.
        /// </summary>
        public int Priority
        {
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }
        /// <summary>
        /// 获取或设置 销售订单号
        /// 前端显示：销售订单，后端数据类型：string, 允许为空。
        /// </summary>
        [Label("销售订单")]
        public static readonly Property<string> SaleNoProperty = P<APUnAssignOrderViewModel>.Register(e => e.SaleNo);
        public string SaleNo
        {
            get { return GetProperty(SaleNoProperty); }
            set { SetProperty(SaleNoProperty, value); }
        }
        /// <summary>
        /// 获取或设置 最头层订单id
        /// 前端显示：TopOrderId，后端数据类型：double?, 允许为空。
        /// </summary>
        public static readonly Property<double?> TopOrderIdProperty = P<APUnAssignOrderViewModel>.Register(e => e.TopOrderId);
        /// <summary>
        /// TopOrderId has no Label attribute, unlike most properties here, and is double?, so a row
        /// with no top-level order can hold null instead of a real id.
        /// </summary>
        public double? TopOrderId
        {
            get { return GetProperty(TopOrderIdProperty); }
            set { SetProperty(TopOrderIdProperty, value); }
        }
        /// <summary>
        /// 获取或设置 订单相关单号
        /// 前端显示：相关单号，后端数据类型：string, 允许为空。
        /// </summary>
        [Label("相关单号")]
        public static readonly Property<string> RelevantCodeProperty = P<APUnAssignOrderViewModel>.Register(e => e.RelevantCode);
        public string RelevantCode
        {
            get { return GetProperty(RelevantCodeProperty); }
            set { SetProperty(RelevantCodeProperty, value); }
        }
        /// <summary>
        /// 获取或设置 客户要求日期
        /// 前端显示：客户交期，后端数据类型：datetime。
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<APUnAssignOrderViewModel>.Register(e => e.RequireDelivery);
        /// <summary>
        /// RequireDelivery is a non-nullable DateTime, so it can never be null, unlike
        /// RawMaterialDate or SuggestStart.
        /// </summary>
        public DateTime RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }
        /// <summary>
        /// 获取或设置 工厂承诺日期
        /// 前端显示：工厂交期，后端数据类型：datetime。
        /// </summary>
        [Label("工厂交期")]
        public static readonly Property<DateTime> PromiseDeliveryProperty = P<APUnAssignOrderViewModel>.Register(e => e.PromiseDelivery);
        /// <summary>
        /// PromiseDelivery is stored apart from RequireDelivery, and neither setter compares the
        /// two dates.
        /// </summary>
        public DateTime PromiseDelivery
        {
            get { return GetProperty(PromiseDeliveryProperty); }
            set { SetProperty(PromiseDeliveryProperty, value); }
        }
        /// <summary>
        /// 获取或设置 该订单指定的工厂Id
        /// 前端显示：指定工厂ID，后端数据类型：double?, 允许为空。
        /// </summary>
        [Label("指定工厂ID")]
        public static readonly Property<double?> UseFactoryIdProperty = P<APUnAssignOrderViewModel>.Register(e => e.UseFactoryId);
        /// <summary>
        /// UseFactoryId is double?, so null stays distinct from every real factory id value.
        /// </summary>
        public double? UseFactoryId
        {
            get { return GetProperty(UseFactoryIdProperty); }
            set { SetProperty(UseFactoryIdProperty, value); }
        }
        /// <summary>
        /// 获取或设置 生产订单类型
        /// 前端显示：工单类型，后端数据类型：ProductOrderType?, 允许为空。
        /// </summary>
        [Label("工单类型")]
        public static readonly Property<ProductOrderType?> OrderTypeProperty = P<APUnAssignOrderViewModel>.Register(e => e.OrderType);
        /// <summary>
        /// OrderType wraps the ProductOrderType enum in Nullable, so a row can carry no type at
        /// all; RealStatus below is not nullable and always holds some enum value.
        /// </summary>
        public ProductOrderType? OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
            set { SetProperty(OrderTypeProperty, value); }
        }
        /// <summary>
        /// 获取或设置 订单实际状态
        /// 前端显示：实单状态，后端数据类型：RealStatus。
        /// </summary>
        [Label("实单状态")]
        public static readonly Property<RealStatus> RealStatusProperty = P<APUnAssignOrderViewModel>.Register(e => e.RealStatus);
        public RealStatus RealStatus
        {
            get { return GetProperty(RealStatusProperty); }
            set { SetProperty(RealStatusProperty, value); }
        }
        /// <summary>
        /// 获取或设置 订单齐料日期
        /// 前端显示：订单齐料日期，后端数据类型：DateTime?, 允许为空。
        /// </summary>
        [Label("订单齐料日期")]
        public static readonly Property<DateTime?> OrderRawMaterialDateProperty = P<APUnAssignOrderViewModel>.Register(e => e.OrderRawMaterialDate);
        /// <summary>
        /// OrderRawMaterialDate and RawMaterialDate are two separate nullable dates under different
        /// registered properties, and setting one leaves the other unchanged.
        /// </summary>
        public DateTime? OrderRawMaterialDate
        {
            get { return GetProperty(OrderRawMaterialDateProperty); }
            set { SetProperty(OrderRawMaterialDateProperty, value); }
        }
        /// <summary>
        /// 获取或设置 订单地点
        /// 前端显示：订单属地，后端数据类型：string, 允许为空。
        /// </summary>
        [Label("订单属地")]
        public static readonly Property<string> OrderAreaProperty = P<APUnAssignOrderViewModel>.Register(e => e.OrderArea);
        public string OrderArea
        {
            get { return GetProperty(OrderAreaProperty); }
            set { SetProperty(OrderAreaProperty, value); }
        }
        /// <summary>
        /// 获取或设置 订单组
        /// 前端显示：订单组，后端数据类型：string, 允许为空。
        /// </summary>
        [Label("订单组")]
        public static readonly Property<string> OrderGroupProperty = P<APUnAssignOrderViewModel>.Register(e => e.OrderGroup);
        public string OrderGroup
        {
            get { return GetProperty(OrderGroupProperty); }
            set { SetProperty(OrderGroupProperty, value); }
        }
        /// <summary>
        /// 获取或设置 单据编码
        /// 前端显示：编号，后端数据类型：(string)。
        /// </summary>
        [Label("编号")]
        public static readonly Property<string> CodeProperty = P<APUnAssignOrderViewModel>.Register(e => e.Code);
        /// <summary>
        /// Code is labelled 编号 and stored apart from ProductOrderCode; the entity does not derive
        /// either one from the other.
        /// </summary>
        public string Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        /// <summary>
        /// 获取或设置 总数量
        /// 前端显示：数量，后端数据类型：decimal。
        /// </summary>
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<APUnAssignOrderViewModel>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// 获取或设置 未排数量
        /// 前端显示：未排数量，后端数据类型：decimal。
        /// </summary>
        [Label("未排数量")]
        public static readonly Property<decimal> UnArrageQtyProperty = P<APUnAssignOrderViewModel>.Register(e => e.UnArrageQty);
        /// <summary>
        /// The registered property is bound to this member through the lambda e =&gt; e.UnArrageQty
        /// passed to Register, so a rename must keep the field, the lambda and the member pointing
        /// at each other.
        /// </summary>
        public decimal UnArrageQty
        {
            get { return GetProperty(UnArrageQtyProperty); }
            set { SetProperty(UnArrageQtyProperty, value); }
        }
        /// <summary>
        /// 获取或设置 齐料日期
        /// 前端显示：齐料日期，后端数据类型：datetime?, 允许为空。
        /// </summary>
        [Label("齐料日期")]
        public static readonly Property<DateTime?> RawMaterialDateProperty = P<APUnAssignOrderViewModel>.Register(e => e.RawMaterialDate);
        public DateTime? RawMaterialDate
        {
            get { return GetProperty(RawMaterialDateProperty); }
            set { SetProperty(RawMaterialDateProperty, value); }
        }
        /// <summary>
        /// 获取或设置 生产订单Id
        /// 前端显示：ProductOrderId，后端数据类型：double。
        /// </summary>
        public static readonly Property<double> ProductOrderIdProperty = P<APUnAssignOrderViewModel>.Register(e => e.ProductOrderId);
        /// <summary>
        /// ProductOrderId has no Label and is a non-nullable double; it is a separate value from
        /// the entity's own double Id, which comes from Entity&lt;double&gt;.
        /// </summary>
        public double ProductOrderId
        {
            get { return GetProperty(ProductOrderIdProperty); }
            set { SetProperty(ProductOrderIdProperty, value); }
        }
        /// <summary>
        /// 获取或设置 订单关系
        /// 前端显示：生产关系，后端数据类型：ProductRelation?, 允许为空。
        /// </summary>
        [Label("生产关系")]
        public static readonly Property<ProductRelation?> ProductRelationProperty = P<APUnAssignOrderViewModel>.Register(e => e.ProductRelation);
        /// <summary>
        /// This property has the same name as its enum type, which C# allows; inside
        /// Property&lt;ProductRelation?&gt; the name still resolves to the enum type.
        /// </summary>
        public ProductRelation? ProductRelation
        {
            get { return GetProperty(ProductRelationProperty); }
            set { SetProperty(ProductRelationProperty, value); }
        }
        /// <summary>
        /// 获取或设置 下一个制程工艺单Id
        /// 前端显示：NextProcessTechOrderId，后端数据类型：double?, 允许为空。
        /// </summary>
        public static readonly Property<double?> NextProcessTechOrderIdProperty = P<APUnAssignOrderViewModel>.Register(e => e.NextProcessTechOrderId);
        /// <summary>
        /// NextProcessTechOrderId and NextSchedulingOrderId are independent nullable ids; null in
        /// either one means the row holds no link of that kind, and nothing here checks that the
        /// two agree.
        /// </summary>
        public double? NextProcessTechOrderId
        {
            get { return GetProperty(NextProcessTechOrderIdProperty); }
            set { SetProperty(NextProcessTechOrderIdProperty, value); }
        }
        /// <summary>
        /// 获取或设置 下一个排产工艺单Id
        /// 前端显示：NextSchedulingOrderId，后端数据类型：double?, 允许为空。
        /// </summary>
        public static readonly Property<double?> NextSchedulingOrderIdProperty = P<APUnAssignOrderViewModel>.Register(e => e.NextSchedulingOrderId);
        public double? NextSchedulingOrderId
        {
            get { return GetProperty(NextSchedulingOrderIdProperty); }
            set { SetProperty(NextSchedulingOrderIdProperty, value); }
        }
        /// <summary>
        /// 获取或设置 工艺Id
        /// 前端显示：ProcessTechId，后端数据类型：double。
        /// </summary>
        public static readonly Property<double> ProcessTechIdProperty = P<APUnAssignOrderViewModel>.Register(e => e.ProcessTechId);
        /// <summary>
        /// ProcessTechId and ProcessTechRouteId are non-nullable, unlike ProcessTechItemId, so
        /// every row stores some double value for both.
        /// </summary>
        public double ProcessTechId
        {
            get { return GetProperty(ProcessTechIdProperty); }
            set { SetProperty(ProcessTechIdProperty, value); }
        }
        /// <summary>
        /// 获取或设置 制程工艺流程Id
        /// 前端显示：ProcessTechRouteId，后端数据类型：double。
        /// </summary>
        public static readonly Property<double> ProcessTechRouteIdProperty = P<APUnAssignOrderViewModel>.Register(e => e.ProcessTechRouteId);
        public double ProcessTechRouteId
        {
            get { return GetProperty(ProcessTechRouteIdProperty); }
            set { SetProperty(ProcessTechRouteIdProperty, value); }
        }
        /// <summary>
        /// 获取或设置 制程工艺物料Id
        /// 前端显示：制程工艺物料Id，后端数据类型：double?, 允许为空。
        /// </summary>
        [Label("制程工艺物料Id")]
        public static readonly Property<double?> ProcessTechItemIdProperty = P<APUnAssignOrderViewModel>.Register(e => e.ProcessTechItemId);
        public double? ProcessTechItemId
        {
            get { return GetProperty(ProcessTechItemIdProperty); }
            set { SetProperty(ProcessTechItemIdProperty, value); }
        }
        /// <summary>
        /// 获取或设置 制程工艺单状态
        /// 前端显示：制程工艺单状态，后端数据类型：ProcessTechOrderState。
        /// </summary>
        [Label("制程工艺单状态")]
        public static readonly Property<ProcessTechOrderState> OrderStateProperty = P<APUnAssignOrderViewModel>.Register(e => e.OrderState);
        /// <summary>
        /// The setter enforces no state transitions: any ProcessTechOrderState value can be
        /// assigned directly, whatever the current state is.
        /// </summary>
        public ProcessTechOrderState OrderState
        {
            get { return GetProperty(OrderStateProperty); }
            set { SetProperty(OrderStateProperty, value); }
        }
        /// <summary>
        /// 获取或设置 建议开工时间
        /// 前端显示：建议开工日期，后端数据类型：datetime?, 允许为空。
        /// </summary>
        [Label("建议开工日期")]
        public static readonly Property<DateTime?> SuggestStartProperty = P<APUnAssignOrderViewModel>.Register(e => e.SuggestStart);
        /// <summary>
        /// SuggestStart is nullable, so a row can exist with no suggested start date at all.
        /// </summary>
        public DateTime? SuggestStart
        {
            get { return GetProperty(SuggestStartProperty); }
            set { SetProperty(SuggestStartProperty, value); }
        }
        /// <summary>
        /// 获取或设置 该制程工艺单分配的资源组
        /// 前端显示：分配资源组，后端数据类型：double?, 允许为空。
        /// </summary>
        [Label("分配资源组")]
        public static readonly Property<double?> ResourceGroupIdProperty = P<APUnAssignOrderViewModel>.Register(e => e.ResourceGroupId);
        public double? ResourceGroupId
        {
            get { return GetProperty(ResourceGroupIdProperty); }
            set { SetProperty(ResourceGroupIdProperty, value); }
        }
        /// <summary>
        /// 获取或设置 间隔天数
        /// 前端显示：间隔天数，后端数据类型：decimal?, 允许为空。
        /// </summary>
        [Label("间隔天数")]
        public static readonly Property<decimal?> IntervalDaysProperty = P<APUnAssignOrderViewModel>.Register(e => e.IntervalDays);
        /// <summary>
        /// IntervalDays is decimal?, so fractional days such as 1.5 are kept exactly, and null
        /// stays distinct from 0.
        /// </summary>
        public decimal? IntervalDays
        {
            get { return GetProperty(IntervalDaysProperty); }
            set { SetProperty(IntervalDaysProperty, value); }
        }
        /// <summary>
        /// 获取或设置 制程工艺是否锁定日期
        /// 前端显示：是否锁定，后端数据类型：bool。
        /// </summary>
        [Label("是否锁定")]
        public static readonly Property<bool> IsLockedProperty = P<APUnAssignOrderViewModel>.Register(e => e.IsLocked);
        /// <summary>
        /// IsLocked is only stored here; no other setter in this class checks it, so changes to the
        /// dates and other fields are still accepted while it is true.
        /// </summary>
        public bool IsLocked
        {
            get { return GetProperty(IsLockedProperty); }
            set { SetProperty(IsLockedProperty, value); }
        }
        /// <summary>
        /// 获取或设置 最头层订单编码
        /// 前端显示：TopOrderCode，后端数据类型：string。
        /// </summary>
        public static readonly Property<string> TopOrderCodeProperty = P<APUnAssignOrderViewModel>.Register(e => e.TopOrderCode);
        /// <summary>
        /// TopOrderCode has no Label and is one of the two properties the config passes to
        /// DontMapColumn, so unlike TopOrderId it is kept out of the view's column mapping.
        /// </summary>
        public string TopOrderCode
        {
            get { return GetProperty(TopOrderCodeProperty); }
            set { SetProperty(TopOrderCodeProperty, value); }
        }
        /// <summary>
        /// 获取或设置 下一个排产工艺单
        /// 前端显示：下一个排产工艺单编号，后端数据类型：string, 允许为空。
        /// </summary>
        [Label("下一个排产工艺单编号")]
        public static readonly Property<string> NextSchedulingOrderCodeProperty = P<APUnAssignOrderViewModel>.Register(e => e.NextSchedulingOrderCode);
        /// <summary>
        /// This is the second property passed to DontMapColumn in the config; if this property is
        /// renamed or removed, keep that call in step, because it reaches the property through this
        /// static field.
        /// </summary>
        public string NextSchedulingOrderCode
        {
            get { return GetProperty(NextSchedulingOrderCodeProperty); }
            set { SetProperty(NextSchedulingOrderCodeProperty, value); }
        }
    }

    /// <summary>
    /// APUnAssignOrderViewModel类的Config部分
    /// </summary>
    internal class APUnAssignOrderViewModelEntityConfig : EntityConfig<APUnAssignOrderViewModel>
    {
        /// <summary>
        /// The mapping runs in a fixed order: map every registered property through the view,
        /// exclude the two code properties, then mark the entity flat. The exclusions refer to the
        /// static Property fields, so both must stay registered on APUnAssignOrderViewModel.
        /// </summary>
        protected override void ConfigMeta()
        {
            // MapView is given a lambda that returns null, and its result goes to
            // MapAllProperties. Every registered property is mapped here, including the two
            // excluded on the next lines.
            Meta.MapAllProperties(Meta.MapView(() => null));
            // The exclusion comes after the full mapping call, and TopOrderCode and
            // NextSchedulingOrderCode are the only properties handled this way.
            Meta.DontMapColumn(Meta.Property(APUnAssignOrderViewModel.TopOrderCodeProperty));
            Meta.DontMapColumn(Meta.Property(APUnAssignOrderViewModel.NextSchedulingOrderCodeProperty));
            // Marking the entity as non-tree means its rows are configured as a flat set, not a
            // parent-child structure.
            Meta.IsTreeEntity = false;
        }
    }
}
