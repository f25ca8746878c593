/*
 * Holds one row of the plan-management screen. Each row brings together a production order, a
 * process tech order and a resource with the plan's times, quantities, status, delivery and
 * material dates, work order details and combined-order data. Every column is a statically
 * registered managed property, and the CLR property only forwards to GetProperty/SetProperty with
 * that registration. References are stored as an id property paired with a RefEntity property. A
 * few read-only columns are view properties that read their value through those references instead
 * of storing it.
 */
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.APS.ProcessTechOrders;
using CYVIVO.APS.ProductionOrders;
using CYVIVO.APS.Simulations.PlanManageViewModels.Configs;
using CYVIVO.Common.Configs;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.WipResources;
using CYVIVO.Items;
using System;
using CYVIVO.Core.WorkOrders;

namespace CYVIVO.APS.Simulations.PlanManageViewModels
{
    /// <summary>
    /// The attributes make the class a serializable root entity, bind its query conditions to
    /// PlanManageViewModelCriteria and attach ImportModeConfig; the Chinese strings in Label
    /// attributes are the captions for the class and its properties.
    /// </summary>
    [RootEntity]
    [Serializable]
    [ConditionQueryType(typeof(PlanManageViewModelCriteria))]
    [Label("计划管理")]
    [EntityWithConfig(typeof(ImportModeConfig))]
    public class PlanManageViewModel : Entity<string>
    {
        /// <summary>
        /// Each registration is bound to its CLR property through the lambda passed to Register, so
        /// the static field and the property it names must stay in step when either is renamed.
        /// </summary>
        public static readonly Property<string> PlanNoProperty = P<PlanManageViewModel>.Register(e => e.PlanNo);
        public string PlanNo
        {
            get { return this.GetProperty(PlanNoProperty); }
            set { this.SetProperty(PlanNoProperty, value); }
        }

        /// <summary>
        /// Like PlanNo, PlanTaskId is registered without a Label attribute.
        /// </summary>
        public static readonly Property<string> PlanTaskIdProperty = P<PlanManageViewModel>.Register(e => e.PlanTaskId);
        public string PlanTaskId
        {
            get { return this.GetProperty(PlanTaskIdProperty); }
            set { this.SetProperty(PlanTaskIdProperty, value); }
        }

        [Label("生产订单")]
        public static readonly IRefIdProperty ProductOrderIdProperty = P<PlanManageViewModel>.RegisterRefId(e => e.ProductOrderId, ReferenceType.Normal);
        /// <summary>
        /// GetRefId returns an untyped value that the getter casts to double, so this id is
        /// non-nullable, unlike the double? ids of CombinedItem and Customer further down, which
        /// use the nullable accessors.
        /// </summary>
        public double ProductOrderId
        {
            get { return (double)GetRefId(ProductOrderIdProperty); }
            set { this.SetRefId(ProductOrderIdProperty, value); }
        }

        /// <summary>
        /// RegisterRef ties this entity property to ProductOrderIdProperty, so the ProductOrder
        /// returned here is the one identified by ProductOrderId rather than an independent value.
        /// </summary>
        public static readonly RefEntityProperty<ProductOrder> ProductOrderProperty = P<PlanManageViewModel>.RegisterRef(e => e.ProductOrder, ProductOrderIdProperty);
        public ProductOrder ProductOrder
        {
            get { return this.GetRefEntity(ProductOrderProperty); }
            set { this.SetRefEntity(ProductOrderProperty, value); }
        }

        [Label("订单数量")]
        public static readonly Property<decimal> ProductOrderQtyProperty = P<PlanManageViewModel>.Register(e => e.ProductOrderQty);
        public decimal ProductOrderQty
        {
            get { return this.GetProperty(ProductOrderQtyProperty); }
            set { this.SetProperty(ProductOrderQtyProperty, value); }
        }

        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<PlanManageViewModel>.RegisterView(e => e.ItemCode, p => p.ProductOrder.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<PlanManageViewModel>.RegisterView(e => e.ItemName, p => p.ProductOrder.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        [Label("制程工艺单")]
        public static readonly IRefIdProperty ProcessTechOrderIdProperty = P<PlanManageViewModel>.RegisterRefId(e => e.ProcessTechOrderId, ReferenceType.Normal);
        /// <summary>
        /// Same non-nullable id pattern as ProductOrderId, here for the process tech order
        /// reference that ProcessTechOrderProperty below resolves.
        /// </summary>
        public double ProcessTechOrderId
        {
            get { return (double)GetRefId(ProcessTechOrderIdProperty); }
            set { this.SetRefId(ProcessTechOrderIdProperty, value); }
        }

        /// <summary>
        /// ProcessTechOrder is resolved from ProcessTechOrderIdProperty in the same way
        /// ProductOrder is resolved from its id.
        /// </summary>
        public static readonly RefEntityProperty<ProcessTechOrder> ProcessTechOrderProperty = P<PlanManageViewModel>.RegisterRef(e => e.ProcessTechOrder, ProcessTechOrderIdProperty);
        public ProcessTechOrder ProcessTechOrder
        {
            get { return this.GetRefEntity(ProcessTechOrderProperty); }
            set { this.SetRefEntity(ProcessTechOrderProperty, value); }
        }

        [Label("制程数量")]
        public static readonly Property<decimal> ProcessTechOrderQtyProperty = P<PlanManageViewModel>.Register(e => e.ProcessTechOrderQty);
        public decimal ProcessTechOrderQty
        {
            get { return this.GetProperty(ProcessTechOrderQtyProperty); }
            set { this.SetProperty(ProcessTechOrderQtyProperty, value); }
        }

        [Label("生产订单编号")]
        public static readonly Property<string> ProductOrderCodeProperty = P<PlanManageViewModel>.Register(e => e.ProductOrderCode);
        public string ProductOrderCode
        {
            get { return this.GetProperty(ProductOrderCodeProperty); }
            set { this.SetProperty(ProductOrderCodeProperty, value); }
        }

        [Label("制程单编号")]
        public static readonly Property<string> ProcessTechOrderCodeProperty = P<PlanManageViewModel>.Register(e => e.ProcessTechOrderCode);
        public string ProcessTechOrderCode
        {
            get { return this.GetProperty(ProcessTechOrderCodeProperty); }
            set { this.SetProperty(ProcessTechOrderCodeProperty, value); }
        }

        [Label("制程编码")]
        public static readonly Property<string> ProcessTechCodeProperty = P<PlanManageViewModel>.Register(e => e.ProcessTechCode);
        public string ProcessTechCode
        {
            get { return this.GetProperty(ProcessTechCodeProperty); }
            set { this.SetProperty(ProcessTechCodeProperty, value); }
        }

        [Label("制程名称")]
        public static readonly Property<string> ProcessTechNameProperty = P<PlanManageViewModel>.Register(e => e.ProcessTechName);
        public string ProcessTechName
        {
            get { return this.GetProperty(ProcessTechNameProperty); }
            set { this.SetProperty(ProcessTechNameProperty, value); }
        }

        [Label("制程物料编码")]
        public static readonly Property<string> ProcessTechItemCodeProperty = P<PlanManageViewModel>.Register(e => e.ProcessTechItemCode);
        public string ProcessTechItemCode
        {
            get { return this.GetProperty(ProcessTechItemCodeProperty); }
            set { this.SetProperty(ProcessTechItemCodeProperty, value); }
        }

        [Label("制程物料名称")]
        public static readonly Property<string> ProcessTechItemNameProperty = P<PlanManageViewModel>.Register(e => e.ProcessTechItemName);
        public string ProcessTechItemName
        {
            get { return this.GetProperty(ProcessTechItemNameProperty); }
            set { this.SetProperty(ProcessTechItemNameProperty, value); }
        }

        [Label("资源")]
        public static readonly IRefIdProperty ResourceIdProperty = P<PlanManageViewModel>.RegisterRefId(e => e.ResourceId, ReferenceType.Normal);
        /// <summary>
        /// ResourceId uses the same non-nullable ref id pattern and points at a WipResource through
        /// ResourceProperty below.
        /// </summary>
        public double ResourceId
        {
            get { return (double)GetRefId(ResourceIdProperty); }
            set { this.SetRefId(ResourceIdProperty, value); }
        }

        /// <summary>
        /// Resource is the WipResource entity resolved from ResourceIdProperty.
        /// </summary>
        public static readonly RefEntityProperty<WipResource> ResourceProperty = P<PlanManageViewModel>.RegisterRef(e => e.Resource, ResourceIdProperty);
        public WipResource Resource
        {
            get { return this.GetRefEntity(ResourceProperty); }
            set { this.SetRefEntity(ResourceProperty, value); }
        }

        [Label("资源编码")]
        public static readonly Property<string> ResourceCodeProperty = P<PlanManageViewModel>.Register(e => e.ResourceCode);
        public string ResourceCode
        {
            get { return this.GetProperty(ResourceCodeProperty); }
            set { this.SetProperty(ResourceCodeProperty, value); }
        }

        [Label("资源名称")]
        public static readonly Property<string> ResourceNameProperty = P<PlanManageViewModel>.Register(e => e.ResourceName);
        public string ResourceName
        {
            get { return this.GetProperty(ResourceNameProperty); }
            set { this.SetProperty(ResourceNameProperty, value); }
        }

        [Label("计划开始时间")]
        public static readonly Property<DateTime> StartTimeProperty = P<PlanManageViewModel>.Register(e => e.StartTime);
        public DateTime StartTime
        {
            get { return this.GetProperty(StartTimeProperty); }
            set { this.SetProperty(StartTimeProperty, value); }
        }

        [Label("计划结束时间")]
        public static readonly Property<DateTime> EndTimeProperty = P<PlanManageViewModel>.Register(e => e.EndTime);
        public DateTime EndTime
        {
            get { return this.GetProperty(EndTimeProperty); }
            set { this.SetProperty(EndTimeProperty, value); }
        }

        [Label("计划明细更新时间")]
        public static readonly Property<DateTime> UpdateTimeProperty = P<PlanManageViewModel>.Register(e => e.UpdateTime);
        public DateTime UpdateTime
        {
            get { return this.GetProperty(UpdateTimeProperty); }
            set { this.SetProperty(UpdateTimeProperty, value); }
        }

        [Label("未排数量")]
        public static readonly Property<decimal> UnArrageQtyProperty = P<PlanManageViewModel>.Register(e => e.UnArrageQty);
        public decimal UnArrageQty
        {
            get { return this.GetProperty(UnArrageQtyProperty); }
            set { this.SetProperty(UnArrageQtyProperty, value); }
        }

        [Label("计划数量")]
        public static readonly Property<decimal> PlanAmountProperty = P<PlanManageViewModel>.Register(e => e.PlanAmount);
        public decimal PlanAmount
        {
            get { return this.GetProperty(PlanAmountProperty); }
            set { this.SetProperty(PlanAmountProperty, value); }
        }

        [Label("已完成数量")]
        public static readonly Property<decimal?> DoneQtyProperty = P<PlanManageViewModel>.Register(e => e.DoneQty);
        public decimal? DoneQty
        {
            get { return this.GetProperty(DoneQtyProperty); }
            set { this.SetProperty(DoneQtyProperty, value); }
        }

        [Label("计划状态")]
        public static readonly Property<TaskPlanStatus?> StatusProperty = P<PlanManageViewModel>.Register(e => e.Status);
        public TaskPlanStatus? Status
        {
            get { return this.GetProperty(StatusProperty); }
            set { this.SetProperty(StatusProperty, value); }
        }

        [Label("工厂交期")]
        public static readonly Property<DateTime?> PromiseDeliveryProperty = P<PlanManageViewModel>.Register(e => e.PromiseDelivery);
        public DateTime? PromiseDelivery
        {
            get { return this.GetProperty(PromiseDeliveryProperty); }
            set { this.SetProperty(PromiseDeliveryProperty, value); }
        }

        [Label("客户交期")]
        public static readonly Property<DateTime?> RequireDeliveryProperty = P<PlanManageViewModel>.Register(e => e.RequireDelivery);
        public DateTime? RequireDelivery
        {
            get { return this.GetProperty(RequireDeliveryProperty); }
            set { this.SetProperty(RequireDeliveryProperty, value); }
        }

        [Label("齐料日期")]
        public static readonly Property<DateTime?> RawMaterialDateProperty = P<PlanManageViewModel>.Register(e => e.RawMaterialDate);
        public DateTime? RawMaterialDate
        {
            get { return this.GetProperty(RawMaterialDateProperty); }
            set { this.SetProperty(RawMaterialDateProperty, value); }
        }

        [Label("关键事件完成期")]
        public static readonly Property<DateTime?> CriticalEventCruxCompleteDateProperty = P<PlanManageViewModel>.Register(e => e.CriticalEventCruxCompleteDate);
        public DateTime? CriticalEventCruxCompleteDate
        {
            get { return this.GetProperty(CriticalEventCruxCompleteDateProperty); }
            set { this.SetProperty(CriticalEventCruxCompleteDateProperty, value); }
        }

        [Label("工单关键事件完成期")]
        public static readonly Property<DateTime?> WorkOrderCruxCompleteDateProperty = P<PlanManageViewModel>.Register(e => e.WorkOrderCruxCompleteDate);
        public DateTime? WorkOrderCruxCompleteDate
        {
            get { return this.GetProperty(WorkOrderCruxCompleteDateProperty); }
            set { this.SetProperty(WorkOrderCruxCompleteDateProperty, value); }
        }

        [Label("工单号")]
        public static readonly Property<string> WorkOrderProperty = P<PlanManageViewModel>.Register(e => e.WorkOrder);
        public string WorkOrder
        {
            get { return this.GetProperty(WorkOrderProperty); }
            set { this.SetProperty(WorkOrderProperty, value); }
        }

        /// <summary>
        /// WorkOrderType is a nullable WorkOrderType enum and, unlike its neighbours, carries no
        /// Label attribute.
        /// </summary>
        public static readonly Property<WorkOrderType?> WorkOrderTypeProperty = P<PlanManageViewModel>.Register(e => e.WorkOrderType);
        public WorkOrderType? WorkOrderType
        {
            get { return this.GetProperty(WorkOrderTypeProperty); }
            set { this.SetProperty(WorkOrderTypeProperty, value); }
        }

        [Label("供应商")]
        public static readonly Property<string> SupplierNameProperty = P<PlanManageViewModel>.Register(e => e.SupplierName);
        public string SupplierName
        {
            get { return this.GetProperty(SupplierNameProperty);}
            set { this.SetProperty(SupplierNameProperty, value); }
        }

        #region 组合订单
        /// <summary> 组合订单号 </summary>
        [MaxLength(80)]
        [Label("组合订单号")]
        public static readonly Property<string> CombinedOrderCodeProperty = P<PlanManageViewModel>.Register(e => e.CombinedOrderCode);
        /// <summary>
        /// The MaxLength(80) attribute on the registration caps this code at 80 characters.
        /// </summary>
        public string CombinedOrderCode
        {
            get { return this.GetProperty(CombinedOrderCodeProperty); }
            set { this.SetProperty(CombinedOrderCodeProperty, value); }
        }

        /// <summary> 组合订单物料 </summary>
        [Label("组合物料")]
        public static readonly IRefIdProperty CombinedItemIdProperty = P<PlanManageViewModel>.RegisterRefId(e => e.CombinedItemId, ReferenceType.Normal);
        /// <summary>
        /// CombinedItemId uses GetRefNullableId and SetRefNullableId, so a row without a combined
        /// item holds null here instead of a numeric id.
        /// </summary>
        public double? CombinedItemId
        {
            get { return (double?)GetRefNullableId(CombinedItemIdProperty); }
            set { this.SetRefNullableId(CombinedItemIdProperty, value); }
        }

        /// <summary>
        /// CombinedItem is resolved from CombinedItemIdProperty and relates to the Item type, the
        /// same type the ItemCode view reads from ProductOrder.
        /// </summary>
        public static readonly RefEntityProperty<Item> CombinedItemProperty = P<PlanManageViewModel>.RegisterRef(e => e.CombinedItem, CombinedItemIdProperty);
        public Item CombinedItem
        {
            get { return this.GetRefEntity(CombinedItemProperty); }
            set { this.SetRefEntity(CombinedItemProperty, value); }
        }

        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<PlanManageViewModel>.RegisterRefId(e => e.CustomerId, ReferenceType.Normal);
        /// <summary>
        /// CustomerId follows the same nullable reference pattern as CombinedItemId.
        /// </summary>
        public double? CustomerId
        {
            get { return (double?)GetRefNullableId(CustomerIdProperty); }
            set { this.SetRefNullableId(CustomerIdProperty, value); }
        }

        /// <summary>
        /// Customer is resolved from CustomerIdProperty and is the source of the CustomerName view
        /// below.
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<PlanManageViewModel>.RegisterRef(e => e.Customer, CustomerIdProperty);
        public Customer Customer
        {
            get { return this.GetRefEntity(CustomerProperty); }
            set { this.SetRefEntity(CustomerProperty, value); }
        }

        [Label("客户名称")]
        public static readonly Property<string> CustomerNameProperty = P<PlanManageViewModel>.RegisterView(e => e.CustomerName, p => p.Customer.Name);
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
        }

        [Label("所属车间ID")]
        public static readonly Property<double?> WorkshopIdProperty = P<PlanManageViewModel>.Register(e => e.WorkshopId);
        public double? WorkshopId
        {
            get { return this.GetProperty(WorkshopIdProperty); }
            set { this.SetProperty(WorkshopIdProperty, value); }
        }

        [Label("分配工厂")]
        public static readonly Property<string> FactoryNameProperty = P<PlanManageViewModel>.Register(e => e.FactoryName);
        public string FactoryName
        {
            get { return this.GetProperty(FactoryNameProperty); }
            set { this.SetProperty(FactoryNameProperty, value); }
        }
        #endregion
    }
}
