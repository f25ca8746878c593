/*
 * Holds one detail row of a production-order split as a child view model. Every value lives in a
 * managed property that is registered once as a static field and read or written through
 * GetProperty/SetProperty or the reference helpers. Each reference column comes in a pair: an id
 * property, and a RefEntityProperty registered against that id. The row is tied to its owning
 * BatchSplitOrderViewModel through a Parent-type reference id. Customer, item, process route and
 * split order use Normal-type references.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ObjectModel;
using CYVIVO.ManagedProperty;

namespace CYVIVO.APS.ProductionOrders.ViewModels
{
    /// <summary>
    /// 生产订单拆单明细
    /// </summary>    
    [Serializable]
    [ChildEntity()]
    [Label("拆分明细")]
    public class BatchSplitOrderDetailViewModel : ViewModel
    {
        /// <summary>	  
        /// 唯一键
        /// </summary>
        public static readonly IRefIdProperty BatchSplitOrderIdProperty = P<BatchSplitOrderDetailViewModel>.RegisterRefId<string>(e => e.BatchSplitOrderId, ReferenceType.Parent);

        /// <summary>
        /// 唯一键
        /// </summary>
        public string BatchSplitOrderId
        {
            // The raw GetRefId value is cast to string, so a null stored id reads back as null
            // instead of throwing. That lets a detail not yet attached to a parent be read safely.
            get { return (string)this.GetRefId(BatchSplitOrderIdProperty); }
            // Reference ids are written through SetRefId tagged FromInternal. The plain value
            // properties below call SetProperty without any change source.
            set { this.SetRefId(BatchSplitOrderIdProperty, value, ManagedPropertyChangedSource.FromInternal); }
        }
        /// <summary>
        /// Registered against BatchSplitOrderIdProperty, so this accessor and the id accessor above
        /// describe the same parent link. The entity is read with GetRefEntity and written with
        /// SetRefEntity.
        /// </summary>
        public static readonly RefEntityProperty<BatchSplitOrderViewModel> BatchSplitOrderProperty = P<BatchSplitOrderDetailViewModel>.RegisterRef(e => e.BatchSplitOrder, BatchSplitOrderIdProperty);

        public BatchSplitOrderViewModel BatchSplitOrder
        {
            get { return this.GetRefEntity(BatchSplitOrderProperty); }
            set { this.SetRefEntity(BatchSplitOrderProperty, value, ManagedPropertyChangedSource.FromInternal); }
        }

        /// <summary>	  
        /// 生产订单ID
        /// </summary>
        [Label("生产订单ID")]
        public static readonly Property<double> OrderIdProperty = P<BatchSplitOrderDetailViewModel>.Register(e => e.OrderId);

        /// <summary>
        /// 生产订单ID
        /// </summary>
        public double OrderId
        {
            // The order id is a double, matching the double-typed ids used for the customer, item,
            // route and split-order references in this row.
            get { return GetProperty<double>(OrderIdProperty); }
            set { SetProperty(OrderIdProperty, value); }
        }
        /// <summary>	  
        /// 生产订单编号
        /// </summary>
        [Label("生产订单编号")]
        public static readonly Property<string> CodeProperty = P<BatchSplitOrderDetailViewModel>.Register(e => e.Code);

        /// <summary>
        /// 生产订单编号
        /// </summary>
        public string Code
        {
            get { return GetProperty<string>(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        /// <summary>	  
        /// 客户交期
        /// </summary>
        [Label("客户交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<BatchSplitOrderDetailViewModel>.Register(e => e.RequireDelivery);

        /// <summary>
        /// 客户交期
        /// </summary>
        public DateTime RequireDelivery
        {
            // Both delivery dates are non-nullable DateTime, so reading them always yields a
            // DateTime value and never null.
            get { return GetProperty<DateTime>(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }
        /// <summary>	  
        /// 承诺交期
        /// </summary>
        [Label("工厂交期")]
        public static readonly Property<DateTime> PromiseDeliveryProperty = P<BatchSplitOrderDetailViewModel>.Register(e => e.PromiseDelivery);

        /// <summary>
        /// 承诺交期
        /// </summary>
        public DateTime PromiseDelivery
        {
            get { return GetProperty<DateTime>(PromiseDeliveryProperty); }
            set { SetProperty(PromiseDeliveryProperty, value); }
        }
        /// <summary>	  
        /// 优先级
        /// </summary>
        [Label("优先级")]
        public static readonly Property<Int32> PriorityProperty = P<BatchSplitOrderDetailViewModel>.Register(e => e.Priority);

        /// <summary>
        /// 优先级
        /// </summary>
        public int Priority
        {
            // Priority is a plain int copied onto the row; nothing in this class orders or
            // validates it.
            get { return GetProperty<int>(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }
        /// <summary>	  
        /// 销售订单编号
        /// </summary>
        [Label("销售订单编号")]
        public static readonly Property<string> SaleNoProperty = P<BatchSplitOrderDetailViewModel>.Register(e => e.SaleNo);

        /// <summary>
        /// 销售订单编号
        /// </summary>
        public string SaleNo
        {
            get { return GetProperty<string>(SaleNoProperty); }
            set { SetProperty(SaleNoProperty, value); }
        }
        /// <summary>	  
        /// 齐料日期
        /// </summary>
        [Label("齐料日期")]
        public static readonly Property<DateTime?> RawMaterialDateProperty = P<BatchSplitOrderDetailViewModel>.Register(e => e.RawMaterialDate);

        /// <summary>
        /// 齐料日期
        /// </summary>
        public DateTime? RawMaterialDate
        {
            // Unlike the two delivery dates, this date is DateTime?, so a row can legitimately
            // carry no material-ready date. Callers must handle null.
            get { return GetProperty<DateTime?>(RawMaterialDateProperty); }
            set { SetProperty(RawMaterialDateProperty, value); }
        }
        /// <summary>	  
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<ProductOrderState> OrderStateProperty = P<BatchSplitOrderDetailViewModel>.Register(e => e.OrderState);

        /// <summary>
        /// 状态
        /// </summary>
        public ProductOrderState OrderState
        {
            // The state uses the ProductOrderState enum, the same type as the state on
            // ExpandProductOrderViewModel, so values copy across without conversion.
            get { return GetProperty<ProductOrderState>(OrderStateProperty); }
            set { SetProperty(OrderStateProperty, value); }
        }

        /// <summary>	  
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<BatchSplitOrderDetailViewModel>.RegisterRefId<double>(e => e.CustomerId, ReferenceType.Normal);

        /// <summary>
        /// 客户
        /// </summary>
        public double? CustomerId
        {
            // CustomerIdProperty is registered with RegisterRefId<double>, but this accessor
            // exposes double? and casts the raw GetRefId result. A null stored id therefore reads
            // back as null rather than failing.
            get { return (double?)this.GetRefId(CustomerIdProperty); }
            set { this.SetRefId(CustomerIdProperty, value, ManagedPropertyChangedSource.FromInternal); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<BatchSplitOrderDetailViewModel>.RegisterRef(e => e.Customer, CustomerIdProperty);

        /// <summary>
        /// 客户
        /// </summary>
        public Customer Customer
        {
            // Paired with CustomerIdProperty, so this customer entity and CustomerId describe one
            // reference.
            get { return this.GetRefEntity(CustomerProperty); }
            set { this.SetRefEntity(CustomerProperty, value, ManagedPropertyChangedSource.FromInternal); }
        }
        /// <summary>	  
        /// 物料
        /// </summary>
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<BatchSplitOrderDetailViewModel>.RegisterRefId<double>(e => e.ItemId, ReferenceType.Normal);

        /// <summary>
        /// 物料
        /// </summary>
        public double ItemId
        {
            // The cast unboxes to a non-nullable double, so a stored item id must be present. A
            // null value here would throw on unboxing, unlike the nullable customer, route and
            // split-order ids.
            get { return (double)this.GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value, ManagedPropertyChangedSource.FromInternal); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<BatchSplitOrderDetailViewModel>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            // Paired with ItemIdProperty; the loaded item and ItemId describe one reference.
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value, ManagedPropertyChangedSource.FromInternal); }
        }
        /// <summary>	  
        /// 扩展属性
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<BatchSplitOrderDetailViewModel>.Register(e => e.ItemExtProp);

        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ItemExtProp
        {
            // The extension property is kept as plain text on the row, not as a reference, so no
            // entity is loaded for it.
            get { return GetProperty<string>(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }
        /// <summary>	  
        /// 扩展属性值
        /// </summary>
        [Label("扩展属性值")]
        public static readonly Property<string> ItemExtPropNameProperty = P<BatchSplitOrderDetailViewModel>.Register(e => e.ItemExtPropName);

        /// <summary>
        /// 扩展属性值
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty<string>(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
        /// <summary>	  
        /// 制程路线
        /// </summary>
        [Label("制程路线")]
        public static readonly IRefIdProperty ProcessTechRouteIdProperty = P<BatchSplitOrderDetailViewModel>.RegisterRefId<double>(e => e.ProcessTechRouteId, ReferenceType.Normal);

        /// <summary>
        /// 制程路线
        /// </summary>
        public double? ProcessTechRouteId
        {
            // Uses the nullable helpers GetRefNullableId/SetRefNullableId rather than
            // GetRefId/SetRefId, so a row may have no process route at all.
            get { return (double?)this.GetRefNullableId(ProcessTechRouteIdProperty); }
            set { this.SetRefNullableId(ProcessTechRouteIdProperty, value, ManagedPropertyChangedSource.FromInternal); }
        }

        /// <summary>
        /// 制程路线
        /// </summary>
        public static readonly RefEntityProperty<CYVIVO.APS.ProcessTechRoutes.ProcessTechRoute> ProcessTechRouteProperty = P<BatchSplitOrderDetailViewModel>.RegisterRef(e => e.ProcessTechRoute, ProcessTechRouteIdProperty);

        /// <summary>
        /// 制程路线
        /// </summary>
        public CYVIVO.APS.ProcessTechRoutes.ProcessTechRoute ProcessTechRoute
        {
            // Paired with ProcessTechRouteIdProperty, so the route entity follows the nullable id
            // above.
            get { return this.GetRefEntity(ProcessTechRouteProperty); }
            set { this.SetRefEntity(ProcessTechRouteProperty, value, ManagedPropertyChangedSource.FromInternal); }
        }
        /// <summary>	  
        /// 拆分生产订单
        /// </summary>
        public static readonly IRefIdProperty SplitProductOrderIdProperty = P<BatchSplitOrderDetailViewModel>.RegisterRefId<double>(e => e.SplitProductOrderId, ReferenceType.Normal);

        /// <summary>
        /// 拆分生产订单
        /// </summary>
        public double? SplitProductOrderId
        {
            // Also read and written through the nullable helpers, so a detail may not yet point at
            // a split ProductOrder. This property carries no Label, unlike the other columns.
            get { return (double?)this.GetRefNullableId(SplitProductOrderIdProperty); }
            set { this.SetRefNullableId(SplitProductOrderIdProperty, value, ManagedPropertyChangedSource.FromInternal); }
        }

        /// <summary>
        /// 拆分生产订单
        /// </summary>
        public static readonly RefEntityProperty<ProductOrder> SplitProductOrderProperty = P<BatchSplitOrderDetailViewModel>.RegisterRef(e => e.SplitProductOrder, SplitProductOrderIdProperty);

        /// <summary>
        /// 拆分生产订单
        /// </summary>
        public ProductOrder SplitProductOrder
        {
            // Paired with SplitProductOrderIdProperty, so the referenced ProductOrder follows that
            // nullable id.
            get { return this.GetRefEntity(SplitProductOrderProperty); }
            set { this.SetRefEntity(SplitProductOrderProperty, value, ManagedPropertyChangedSource.FromInternal); }
        }
        /// <summary>	  
        /// 数量
        /// </summary>
        [Label("订单数量")]
        public static readonly Property<Decimal> QtyProperty = P<BatchSplitOrderDetailViewModel>.Register(e => e.Qty);

        /// <summary>
        /// 数量
        /// </summary>
        public decimal Qty
        {
            // Quantity is decimal, so split amounts keep exact fractional values with no binary
            // floating-point rounding.
            get { return GetProperty<decimal>(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
    }
}
