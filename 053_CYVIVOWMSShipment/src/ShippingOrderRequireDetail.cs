/*
 * Defines the requirement detail line of a shipping order and its table mapping. Each line belongs
 * to one ShippingOrder through a non-nullable id reference. It adds its own stored fields to those
 * of ShippingOrderRequireDetailBase: item manager, ERP sub-warehouse, supplement reason, picking
 * and unpicked quantities, plan date, and link ids. It also shows the parent order's type and
 * source through view properties. The config maps the entity to SO_REQUIRE_DTL and indexes item id
 * together with the requirement number.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Core.Enums;
using CYVIVO.Inventory.Task;

namespace CYVIVO.WMS.Shipment
{
    [Serializable]
    [RootEntity]
    [Label("发运订单需求明细")]
    public class ShippingOrderRequireDetail : ShippingOrderRequireDetailBase
    {
        /// <summary>
        /// ShippingOrderId is the owning order. Unlike the nullable ids in the kitting criteria,
        /// the getter casts the stored id straight to double rather than returning double?.
        /// </summary>
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<ShippingOrderRequireDetail>.RegisterRefId<double>(e => e.ShippingOrderId);
        public static readonly RefEntityProperty<ShippingOrder> ShippingOrderProperty = P<ShippingOrderRequireDetail>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);
        public double ShippingOrderId
        {
            get { return (double)GetRefId(ShippingOrderIdProperty); }
            set { SetRefId(ShippingOrderIdProperty, value); }
        }
        public ShippingOrder ShippingOrder
        {
            get { return GetRefEntity(ShippingOrderProperty); }
            set { SetRefEntity(ShippingOrderProperty, value); }
        }

        [Label("物料负责人")]
        public static readonly Property<string> ItemManagerNameProperty = P<ShippingOrderRequireDetail>.Register(e => e.ItemManagerName);
        public string ItemManagerName
        {
            get { return GetProperty(ItemManagerNameProperty); }
            set { SetProperty(ItemManagerNameProperty, value); }
        }


        /// <summary>
        /// Erp仓库Id
        /// </summary>
        [Label("Erp子库Id")]
        public static readonly Property<double?> ErpWarehouseIdProperty = P<ShippingOrderRequireDetail>.Register(e => e.ErpWarehouseId);
        /// <summary>
        /// ErpWarehouseId is a plain nullable number rather than a reference, so it holds the
        /// ERP-side id without loading any warehouse entity.
        /// </summary>
        public double? ErpWarehouseId
        {
            get { return GetProperty(ErpWarehouseIdProperty); }
            set { SetProperty(ErpWarehouseIdProperty, value); }
        }

        [Label("增补原因")]
        public static readonly Property<string> AddItemResonProperty = P<ShippingOrderRequireDetail>.Register(e => e.AddItemReson);
        public string AddItemReson
        {
            get { return GetProperty(AddItemResonProperty); }
            set { SetProperty(AddItemResonProperty, value); }
        }

        /// <summary>
        /// DeliveryPlanId, TicketCardDtlId and ShipmentDetailId are plain nullable numbers, not
        /// registered references. They hold a link id without loading the linked row, and null
        /// means no link.
        /// </summary>
        [Label("发货计划Id")]
        public static readonly Property<double?> DeliveryPlanIdProperty = P<ShippingOrderRequireDetail>.Register(e => e.DeliveryPlanId);
        public double? DeliveryPlanId
        {
            get { return GetProperty(DeliveryPlanIdProperty); }
            set { SetProperty(DeliveryPlanIdProperty, value); }
        }

        [Label("委外流转卡明细Id")]
        public static readonly Property<double?> TicketCardDtlIdProperty = P<ShippingOrderRequireDetail>.Register(e => e.TicketCardDtlId);
        public double? TicketCardDtlId
        {
            get { return GetProperty(TicketCardDtlIdProperty); }
            set { SetProperty(TicketCardDtlIdProperty, value); }
        }

        /// <summary>
        /// PickingQty and UnPickQty are stored independently. Nothing in this class derives one
        /// from the other or from a required quantity, so any relation between them is kept by the
        /// code that sets them.
        /// </summary>
        [Label("拣货数量")]
        public static readonly Property<decimal> PickingQtyProperty = P<ShippingOrderRequireDetail>.Register(e => e.PickingQty);
        public decimal PickingQty
        {
            get { return GetProperty(PickingQtyProperty); }
            set { SetProperty(PickingQtyProperty, value); }
        }

        [Label("未拣数量")]
        public static readonly Property<decimal> UnPickQtyProperty = P<ShippingOrderRequireDetail>.Register(e => e.UnPickQty);
        public decimal UnPickQty
        {
            get { return GetProperty(UnPickQtyProperty); }
            set { SetProperty(UnPickQtyProperty, value); }
        }

        [Label("需求计划日期")]
        public static readonly Property<DateTime?> RequirePlanDateProperty = P<ShippingOrderRequireDetail>.Register(e => e.RequirePlanDate);
        public DateTime? RequirePlanDate
        {
            get { return GetProperty(RequirePlanDateProperty); }
            set { SetProperty(RequirePlanDateProperty, value); }
        }

        [Label("发运单明细Id")]
        public static readonly Property<double?> ShipmentDetailIdProperty = P<ShippingOrderRequireDetail>.Register(e => e.ShipmentDetailId);
        public double? ShipmentDetailId
        {
            get { return GetProperty(ShipmentDetailIdProperty); }
            set { SetProperty(ShipmentDetailIdProperty, value); }
        }

        /// <summary>
        /// RegisterView follows the path ShippingOrder.OrderType, so the value comes from the
        /// parent order rather than from a column of this row. There is no setter; to change the
        /// value, change the order.
        /// </summary>
        [Label("发运单单据类型")]
        public static readonly Property<OrderType> OrderTypeProperty = P<ShippingOrderRequireDetail>.RegisterView(e => e.OrderType, p => p.ShippingOrder.OrderType);
        
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
        }

        /// <summary>
        /// SourceType uses the same view mechanism, read from the parent order's SourceType through
        /// the ShippingOrder reference.
        /// </summary>
        [Label("发运单来源")]
        public static readonly Property<SourceType> SourceTypeProperty = P<ShippingOrderRequireDetail>.RegisterView(e => e.SourceType, p => p.ShippingOrder.SourceType);
        public SourceType SourceType
        {
            get { return GetProperty(SourceTypeProperty); }
        }
    }

    internal class ShippingOrderRequireDetailConfig : EntityConfig<ShippingOrderRequireDetail>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("SO_REQUIRE_DTL").MapAllProperties();
            // ItemIdProperty and SoRequireNoProperty come from the base class. Indexing them as
            // one group supports lookups by item and requirement number together.
            Meta.IndexGroupOnProperties(ShippingOrderRequireDetailBase.ItemIdProperty, ShippingOrderRequireDetailBase.SoRequireNoProperty);
            // Phantom support is on, matching the SHIPPING_ORDER_DTL mapping.
            Meta.EnablePhantoms();
        }
    }
}
