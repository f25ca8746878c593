/*
 * Describes one original production order row inside a batch split. Each row belongs to a
 * BatchSplitOrderViewModel through a composition reference keyed by a string id. The row carries
 * the order's id and code, an item reference, quantity, an optional process route, priority,
 * state, change type, a related code, a sale number, an optional customer, delivery dates and a
 * data source. Item name, source type and specification are view properties read through the Item
 * reference. The extension property fields and the other values are stored on the row itself.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using System.Linq.Expressions;
using CYVIVO.APS.ProcessTechRoutes;
using CYVIVO.Items;
using CYVIVO.APS.Common.Schedulings;
using CYVIVO.CSM.Customers;
using CYVIVO.WMS;

namespace CYVIVO.APS.ProductionOrders.ViewModels
{
    /// <summary>
    /// 原始数据
    /// </summary>
    [Serializable]
    [ChildEntityAttribute]
    [Label("原始数据")]
    public class OriginalDetailViewModel : ViewModel
    {
        #region 父对象

        /// 拆分订单Id
        public static readonly IRefIdProperty BatchSplitOrderIdProperty = P<OriginalDetailViewModel>.RegisterRefId(e => e.BatchSplitOrderId, ReferenceType.Composition);
        /// <summary>
        /// Key of the owning batch split view model, held as a String. The composition reference
        /// type ties this row to the parent's OriginalDetailList rather than to a free-standing
        /// lookup.
        /// </summary>
        public String BatchSplitOrderId
        {
            get { return (String)GetRefId(BatchSplitOrderIdProperty); }
            set { SetRefId(BatchSplitOrderIdProperty, value); }
        }

        /// <summary>
        /// Parent entity paired with BatchSplitOrderIdProperty by RegisterRef, so the entity and
        /// the id describe the same owner.
        /// </summary>
        public static readonly RefEntityProperty<BatchSplitOrderViewModel> BatchSplitOrderProperty = P<OriginalDetailViewModel>.RegisterRef<BatchSplitOrderViewModel>(e => e.BatchSplitOrder, BatchSplitOrderIdProperty);
        public BatchSplitOrderViewModel BatchSplitOrder
        {
            get { return GetRefEntity<BatchSplitOrderViewModel>(BatchSplitOrderProperty); }
            set { SetRefEntity(BatchSplitOrderProperty, value); }
        }

        #endregion

        /// <summary>
        /// 生产订单ID
        /// </summary> 
        [Label("生产订单ID")]
        public static readonly Property<Double> IdProperty = P<OriginalDetailViewModel>.Register(e => e.Id);
        /// <summary>
        /// Production order id as a Double. It is registered with Register, not RegisterRefId, so
        /// it is a plain value and no order entity is resolved from it.
        /// </summary>
        public Double Id
        {
            get { return GetProperty(IdProperty); }
            set { SetProperty(IdProperty, value); }
        }
        /// <summary>
        /// 生产订单编号
        /// </summary> 
        [Label("生产订单编号")]
        public static readonly Property<String> CodeProperty = P<OriginalDetailViewModel>.Register(e => e.Code);
        public String Code
        {
            get { return GetProperty(CodeProperty); }
            set { SetProperty(CodeProperty, value); }
        }
        /// <summary>
        /// 物料Id
        /// </summary> 
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<OriginalDetailViewModel>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Item key, registered as a normal reference. Unlike the route and customer ids it is a
        /// non-nullable Double, so every row carries an item id. Its label reads as item code,
        /// although the value is the id.
        /// </summary>
        public Double ItemId
        {
            get { return (Double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }
        /// <summary>
        /// Item entity resolved from ItemIdProperty. ItemName, ItemSourceType and
        /// ItemSpecificationModel are all read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<OriginalDetailViewModel>.RegisterRef<Item>(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity<Item>(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }
        /// <summary>
        /// 物料名称
        /// </summary> 
        [Label("物料名称")]
        public static readonly Property<String> ItemNameProperty = P<OriginalDetailViewModel>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// View property that RegisterView maps to Item.Name, so its value follows the referenced
        /// item rather than being typed onto the row.
        /// </summary>
        public String ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }
        /// <summary>
        /// 扩展属性
        /// </summary> 
        [Label("扩展属性")]
        public static readonly Property<String> ItemExtPropProperty = P<OriginalDetailViewModel>.Register(e => e.ItemExtProp);
        /// <summary>
        /// The extension property and its value are plain strings registered with Register. They
        /// are not read from Item, so they must be set on the row directly.
        /// </summary>
        public String ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }
        /// <summary>
        /// 扩展属性值
        /// </summary> 
        [Label("扩展属性值")]
        public static readonly Property<String> ItemExtPropNameProperty = P<OriginalDetailViewModel>.Register(e => e.ItemExtPropName);
        public String ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }
        /// <summary>
        /// 部件类型
        /// </summary> 
        [Label("部件类型")]
        public static readonly Property<ItemSourceType?> ItemSourceTypeProperty = P<OriginalDetailViewModel>.RegisterView(e => e.ItemSourceType, p => p.Item.ItemSourceType);
        /// <summary>
        /// Read from Item.ItemSourceType by RegisterView. The nullable type lets the row hold no
        /// source type.
        /// </summary>
        public ItemSourceType? ItemSourceType
        {
            get { return GetProperty(ItemSourceTypeProperty); }
            set { SetProperty(ItemSourceTypeProperty, value); }
        }
        /// <summary>
        /// 规格型号
        /// </summary> 
        [Label("规格型号")]
        public static readonly Property<String> ItemSpecificationModelProperty = P<OriginalDetailViewModel>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// Specification model, mapped by RegisterView to Item.SpecificationModel in the same way
        /// as the name.
        /// </summary>
        public String ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }
        /// <summary>
        /// 数量
        /// </summary> 
        [Label("数量")]
        public static readonly Property<Decimal> QtyProperty = P<OriginalDetailViewModel>.Register(e => e.Qty);
        /// <summary>
        /// Quantity of the original order as a Decimal, the same type as the parent's SplitQty.
        /// </summary>
        public Decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// 制程路线
        /// </summary> 
        [Label("制程路线")]
        public static readonly IRefIdProperty ProcessTechRouteIdProperty = P<OriginalDetailViewModel>.RegisterRefId(e => e.ProcessTechRouteId, ReferenceType.Normal);
        /// <summary>
        /// Optional route. The id is a nullable Double read and written through GetRefNullableId
        /// and SetRefNullableId, so a row may have no route.
        /// </summary>
        public Double? ProcessTechRouteId
        {
            get { return (Double?)GetRefNullableId(ProcessTechRouteIdProperty); }
            set { SetRefNullableId(ProcessTechRouteIdProperty, value); }
        }
        /// <summary>
        /// Route entity paired with ProcessTechRouteIdProperty. With a null id there is no route
        /// for it to resolve.
        /// </summary>
        public static readonly RefEntityProperty<ProcessTechRoute> ProcessTechRouteProperty = P<OriginalDetailViewModel>.RegisterRef<ProcessTechRoute>(e => e.ProcessTechRoute, ProcessTechRouteIdProperty);
        public ProcessTechRoute ProcessTechRoute
        {
            get { return GetRefEntity<ProcessTechRoute>(ProcessTechRouteProperty); }
            set { SetRefEntity(ProcessTechRouteProperty, value); }
        }
        /// <summary>
        /// 优先级
        /// </summary> 
        [Label("优先级")]
        public static readonly Property<Int32> PriorityProperty = P<OriginalDetailViewModel>.Register(e => e.Priority);
        /// <summary>
        /// Order priority as a plain Int32 stored on the row.
        /// </summary>
        public Int32 Priority
        {
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }
        /// <summary>
        /// 生产订单状态
        /// </summary> 
        [Label("状态")]
        public static readonly Property<ProductOrderState> OrderStateProperty = P<OriginalDetailViewModel>.Register(e => e.OrderState);
        /// <summary>
        /// State of the original production order as a ProductOrderState value. The label shows it
        /// simply as state.
        /// </summary>
        public ProductOrderState OrderState
        {
            get { return GetProperty(OrderStateProperty); }
            set { SetProperty(OrderStateProperty, value); }
        }
        /// <summary>
        /// 订单变更类型
        /// </summary> 
        [Label("拆合类型")]
        public static readonly Property<OrderChangeType> ChangeTypeProperty = P<OriginalDetailViewModel>.Register(e => e.ChangeType);
        /// <summary>
        /// Change type of the order. Its label reads as split/merge type.
        /// </summary>
        public OrderChangeType ChangeType
        {
            get { return GetProperty(ChangeTypeProperty); }
            set { SetProperty(ChangeTypeProperty, value); }
        }
        /// <summary>
        /// 订单变更单号
        /// </summary> 
        [Label("相关单号")]
        public static readonly Property<String> RelevantCodeProperty = P<OriginalDetailViewModel>.Register(e => e.RelevantCode);
        /// <summary>
        /// Code of the related change document. The label shows it as related number.
        /// </summary>
        public String RelevantCode
        {
            get { return GetProperty(RelevantCodeProperty); }
            set { SetProperty(RelevantCodeProperty, value); }
        }
        /// <summary>
        /// 销售订单编号
        /// </summary> 
        [Label("销售订单编号")]
        public static readonly Property<String> SaleNoProperty = P<OriginalDetailViewModel>.Register(e => e.SaleNo);
        /// <summary>
        /// Sales order number held as a plain string, with no reference to a sales order entity.
        /// </summary>
        public String SaleNo
        {
            get { return GetProperty(SaleNoProperty); }
            set { SetProperty(SaleNoProperty, value); }
        }
        /// <summary>
        /// 客户Id
        /// </summary> 
        [Label("客户")]
        public static readonly IRefIdProperty CustomerIdProperty = P<OriginalDetailViewModel>.RegisterRefId(e => e.CustomerId, ReferenceType.Normal);
        /// <summary>
        /// Customer key as a nullable Double, so a row may carry no customer. The value returned by
        /// GetRefId is cast to Double?.
        /// </summary>
        public Double? CustomerId
        {
            get { return (Double?)GetRefId(CustomerIdProperty); }
            set { SetRefId(CustomerIdProperty, value); }
        }
        /// <summary>
        /// Customer entity paired with CustomerIdProperty by RegisterRef.
        /// </summary>
        public static readonly RefEntityProperty<Customer> CustomerProperty = P<OriginalDetailViewModel>.RegisterRef<Customer>(e => e.Customer, CustomerIdProperty);
        public Customer Customer
        {
            get { return GetRefEntity<Customer>(CustomerProperty); }
            set { SetRefEntity(CustomerProperty, value); }
        }
        /// <summary>
        /// 客户交期
        /// </summary> 
        [Label("客户交期")]
        public static readonly Property<DateTime> RequireDeliveryProperty = P<OriginalDetailViewModel>.Register(e => e.RequireDelivery);
        /// <summary>
        /// Customer-requested delivery date. It is a non-nullable DateTime, so it always holds a
        /// value.
        /// </summary>
        public DateTime RequireDelivery
        {
            get { return GetProperty(RequireDeliveryProperty); }
            set { SetProperty(RequireDeliveryProperty, value); }
        }
        /// <summary>
        /// 工厂交期
        /// </summary> 
        [Label("工厂交期")]
        public static readonly Property<DateTime> PromiseDeliveryProperty = P<OriginalDetailViewModel>.Register(e => e.PromiseDelivery);
        /// <summary>
        /// Factory-promised delivery date, also non-nullable, kept next to the customer date on the
        /// same row.
        /// </summary>
        public DateTime PromiseDelivery
        {
            get { return GetProperty(PromiseDeliveryProperty); }
            set { SetProperty(PromiseDeliveryProperty, value); }
        }
        /// <summary>
        /// 齐料日期
        /// </summary> 
        [Label("齐料日期")]
        public static readonly Property<DateTime?> RawMaterialDateProperty = P<OriginalDetailViewModel>.Register(e => e.RawMaterialDate);
        /// <summary>
        /// Material-complete date. It is nullable, unlike the two delivery dates, so it can stay
        /// empty.
        /// </summary>
        public DateTime? RawMaterialDate
        {
            get { return GetProperty(RawMaterialDateProperty); }
            set { SetProperty(RawMaterialDateProperty, value); }
        }
        /// <summary>
        /// 生产订单来源类型
        /// </summary> 
        [Label("来源类型")]
        public static readonly Property<DataSource> DataSourceProperty = P<OriginalDetailViewModel>.Register(e => e.DataSource);
        /// <summary>
        /// Source type of the production order as a DataSource value. Its label reads as source
        /// type.
        /// </summary>
        public DataSource DataSource
        {
            get { return GetProperty(DataSourceProperty); }
            set { SetProperty(DataSourceProperty, value); }
        }

    }
}
