/*
 * Defines an analysis record that stores its own number, priority and nullable kitting result, a
 * reference to one ShippingOrder, and a list of ShippingOnhandAnalysisDetail children. Every other
 * property is a read-only view registered with a path that starts at ShippingOrder, so its value
 * is read through the referenced order and that order's related records. The ConditionQueryType
 * attribute ties the type to ShippingOnhandAnalysisCriteria, whose Fetch sends queries to
 * KittingController.GetShippingOnhandAnalyses. ShippingOnhandAnalysisConfig maps the entity to the
 * SHIP_ONHAND_AN table.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
using CYVIVO.Services;
using CYVIVO.Warehouses.Enums;
using CYVIVO.WMS.Common;
using CYVIVO.Core.Enums;

namespace CYVIVO.WMS.Shipment.Kittings
{
[Serializable]
    [RootEntity]
    [Label("发运单库存齐套分析")]
    [ConditionQueryType(typeof(ShippingOnhandAnalysisCriteria))]
    public class ShippingOnhandAnalysis : DataEntity
    {
        /// <summary>
        /// 分析号
        /// </summary>
        [Label("分析号")]
        public static readonly Property<string> NoProperty = P<ShippingOnhandAnalysis>.Register(e => e.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
            set { SetProperty(NoProperty, value); }
        }
        /// <summary>
        /// 优先级
        /// </summary>
        [Label("优先级")]
        public static readonly Property<int> PriorityProperty = P<ShippingOnhandAnalysis>.Register(e => e.Priority);
        /// <summary>
        /// Priority is a non-nullable int. KittingType below is nullable, so it can also hold no
        /// value at all, which stands apart from every KittingType member.
        /// </summary>
        public int Priority
        {
            get { return GetProperty(PriorityProperty); }
            set { SetProperty(PriorityProperty, value); }
        }

        /// <summary>
        /// 齐套情况
        /// </summary>
        [Label("齐套情况")]
        public static readonly Property<KittingType?> KittingTypeProperty = P<ShippingOnhandAnalysis>.Register(e => e.KittingType);
        public KittingType? KittingType
        {
            get { return GetProperty(KittingTypeProperty); }
            set { SetProperty(KittingTypeProperty, value); }
        }

        /// <summary>
        /// 发运单
        /// </summary>
        [Label("发运单")]
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<ShippingOnhandAnalysis>.RegisterRefId(e => e.ShippingOrderId, ReferenceType.Normal);
        /// <summary>
        /// The reference id is kept as a double, and the getter unboxes GetRefId's result as a
        /// double. RegisterRefId with ReferenceType.Normal makes this the key behind
        /// ShippingOrderProperty.
        /// </summary>
        public double ShippingOrderId
        {
            get { return (double)GetRefId(ShippingOrderIdProperty); }
            set { SetRefId(ShippingOrderIdProperty, value); }
        }
        /// <summary>
        /// RegisterRef binds this entity property to ShippingOrderIdProperty, so the ShippingOrder
        /// object and ShippingOrderId describe the same reference. Every view property below reads
        /// its value through this reference.
        /// </summary>
        public static readonly RefEntityProperty<ShippingOrder> ShippingOrderProperty = P<ShippingOnhandAnalysis>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);
        public ShippingOrder ShippingOrder
        {
            get { return GetRefEntity<ShippingOrder>(ShippingOrderProperty); }
            set { SetRefEntity(ShippingOrderProperty, value); }
        }
        /// <summary>
        /// 子对象集合
        /// </summary>
        public static readonly ListProperty<EntityList<ShippingOnhandAnalysisDetail>> ShippingOnhandAnalysisDetailListProperty = P<ShippingOnhandAnalysis>.RegisterList(e => e.ShippingOnhandAnalysisDetailList);
        /// <summary>
        /// There is no setter, so callers change the details by working on the list that
        /// GetLazyList returns rather than by replacing the list.
        /// </summary>
        public EntityList<ShippingOnhandAnalysisDetail> ShippingOnhandAnalysisDetailList
        {
            get { return GetLazyList(ShippingOnhandAnalysisDetailListProperty); }
        }

        /// <summary>
        /// 发运单号
        /// </summary>
        [Label("发运单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<ShippingOnhandAnalysis>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrder.No);
        /// <summary>
        /// RegisterView maps this read-only view to ShippingOrder.No, so it shows the referenced
        /// order's number and has no setter. Each property from here down to WarehouseName follows
        /// the same pattern with its own path.
        /// </summary>
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
        }

        /// <summary>
        /// 订单状态
        /// </summary>
        [Label("订单状态")]
        public static readonly Property<ShippingOrderState> OrderStateProperty = P<ShippingOnhandAnalysis>.RegisterView(e => e.OrderState, p => p.ShippingOrder.OrderState);
        public ShippingOrderState OrderState
        {
            get { return GetProperty(OrderStateProperty); }
        }

        [Label("单据大类")]
        public static readonly Property<OrderType> OrderTypeProperty = P<ShippingOnhandAnalysis>.RegisterView(e => e.OrderType, p => p.ShippingOrder.OrderType);
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
        }

        /// <summary>
        /// 订单小类
        /// </summary>
        [Label("单据小类")]
        public static readonly Property<string> TranNameProperty = P<ShippingOnhandAnalysis>.RegisterView(e => e.TranName, p => p.ShippingOrder.Transaction.Name);
        /// <summary>
        /// This path takes two steps, through the order's Transaction and then to its Name, so it
        /// reflects the transaction that the referenced order points to.
        /// </summary>
        public string TranName
        {
            get { return GetProperty(TranNameProperty); }
        }

        [Label("优先级类型")]
        public static readonly Property<PriorityType> PriorityTypeProperty = P<ShippingOnhandAnalysis>.RegisterView(e => e.PriorityType, p => p.ShippingOrder.PriorityType);
        public PriorityType PriorityType
        {
            get { return GetProperty(PriorityTypeProperty); }
        }

        /// <summary>
        /// 交货日期
        /// </summary>
        [Label("交货日期")]
        public static readonly Property<DateTime?> DeliveryDateProperty = P<ShippingOnhandAnalysis>.RegisterView(e => e.DeliveryDate, p => p.ShippingOrder.DeliveryDate);
        /// <summary>
        /// The view is typed DateTime?, so it can report that no date is present.
        /// </summary>
        public DateTime? DeliveryDate
        {
            get { return GetProperty(DeliveryDateProperty); }
        }

        /// <summary>
        /// 客户
        /// </summary>
        [Label("客户")]
        public static readonly Property<string> CustomerNameProperty = P<ShippingOnhandAnalysis>.RegisterView(e => e.CustomerName, p => p.ShippingOrder.Customer.Name);
        /// <summary>
        /// Customer and supplier names are separate views of the same order, one read through
        /// ShippingOrder.Customer and the other through ShippingOrder.Supplier.
        /// </summary>
        public string CustomerName
        {
            get { return GetProperty(CustomerNameProperty); }
        }

        /// <summary>
        /// 供应商
        /// </summary>
        [Label("供应商")]
        public static readonly Property<string> SupplierNameProperty = P<ShippingOnhandAnalysis>.RegisterView(e => e.SupplierName, p => p.ShippingOrder.Supplier.Name);
        public string SupplierName
        {
            get { return GetProperty(SupplierNameProperty); }
        }

        /// <summary>
        /// 生产部门
        /// </summary>
        [Label("生产部门")]
        public static readonly Property<string> EnterpriseNameProperty = P<ShippingOnhandAnalysis>.RegisterView(e => e.EnterpriseName, p => p.ShippingOrder.Enterprise.Name);
        public string EnterpriseName
        {
            get { return GetProperty(EnterpriseNameProperty); }
        }

        /// <summary>
        /// 运输公司
        /// </summary>
        [Label("运输公司")]
        public static readonly Property<string> TransportCompanyProperty = P<ShippingOnhandAnalysis>.RegisterView(e => e.TransportCompany, p => p.ShippingOrder.TransportCompany);
        public string TransportCompany
        {
            get { return GetProperty(TransportCompanyProperty); }
        }

        /// <summary>
        /// 是否部分发货
        /// </summary>
        [Label("是否部分发货")]
        public static readonly Property<bool> IsPartShippingProperty = P<ShippingOnhandAnalysis>.RegisterView(e => e.IsPartShipping, p => p.ShippingOrder.IsPartShipping);
        public bool IsPartShipping
        {
            get { return GetProperty(IsPartShippingProperty); }
        }

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<ShippingOnhandAnalysis>.RegisterView(e => e.WarehouseCode, p => p.ShippingOrder.ShippingWareHouse.Code);
        /// <summary>
        /// This code and the warehouse name below both come from the order's ShippingWareHouse; the
        /// analysis holds no warehouse reference of its own.
        /// </summary>
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
        }

        /// <summary>
        /// 仓库名称
        /// </summary>
        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<ShippingOnhandAnalysis>.RegisterView(e => e.WarehouseName, p => p.ShippingOrder.ShippingWareHouse.Name);
        public string WarehouseName
        {
            get { return GetProperty(WarehouseNameProperty); }
        }

    }
}
