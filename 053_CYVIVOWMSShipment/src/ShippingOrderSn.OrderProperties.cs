/*
 * Describes a serial-number record that belongs to a shipping order and can point to one of its
 * detail lines, an item and a shipper employee. Each value is a framework-managed property: a
 * static registration plus an instance accessor that calls GetProperty, SetProperty, GetRefId or
 * GetRefEntity. Properties registered with RegisterView are read-only projections that follow a
 * path through referenced entities, such as the item's code or the parent order's number. The
 * config class maps the entity to the SHIPPING_ORDER_SN table, keeps ProduceLot out of the
 * columns, adds a composite index and enables phantoms.
 */
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory;
using CYVIVO.Inventory.Task;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Resources.Employees;
using System;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// 发运单行SN
    /// </summary>
    [Serializable]
    [RootEntity]
    [DisplayMember(nameof(SN))]
    [Label("序列号")]
    public partial class ShippingOrderSn : DataEntity
    {
        /// <summary>
        /// Every newly constructed record starts with SourceType set to Manual; code that assigns
        /// SourceType afterwards replaces that default.
        /// </summary>
        public ShippingOrderSn()
        {
            this.SourceType = SourceType.Manual;
        }

        public string LineNo
        {
            get { return this.GetProperty(LineNoProperty); }
            set { this.SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        /// Capped at 80 characters; the config pairs this with the detail-line id in one index
        /// group.
        /// </summary>
        [Label("分配ID")]
        [MaxLength(80)]
        public static readonly Property<string> AssignIdProperty =
            P<ShippingOrderSn>.Register(e => e.AssignId);
        public string AssignId
        {
            get { return this.GetProperty(AssignIdProperty); }
            set { this.SetProperty(AssignIdProperty, value); }
        }

        /// <summary>
        /// Required and capped at 80 characters; the DisplayMember attribute on the class also
        /// makes this the value shown for the record.
        /// </summary>
        [Label("SN")]
        [MaxLength(80)]
        [Required]
        public static readonly Property<string> SNProperty = P<ShippingOrderSn>.Register(e => e.SN);
        public string SN
        {
            get { return this.GetProperty(SNProperty); }
            set { this.SetProperty(SNProperty, value); }
        }

        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<ShippingOrderSn>.Register(e => e.Qty);

        /// <summary>
        /// Registered as a Strong reference, while the detail line and shipper references below are
        /// Weak.
        /// </summary>
        [Label("单号")]
        public static readonly IRefIdProperty ShippingOrderIdProperty =
            P<ShippingOrderSn>.RegisterRefId(e => e.ShippingOrderId, ReferenceType.Strong);
        /// <summary>
        /// The getter casts the value returned by GetRefId to double before returning it.
        /// </summary>
        public double ShippingOrderId
        {
            get { return (double)this.GetRefId(ShippingOrderIdProperty); }
            set { this.SetRefId(ShippingOrderIdProperty, value); }
        }

        /// <summary>
        /// Bound to ShippingOrderIdProperty, so the order entity is resolved through that id, and
        /// setting the entity goes through the same pairing.
        /// </summary>
        public static readonly RefEntityProperty<ShippingOrder> ShippingOrderProperty =
            P<ShippingOrderSn>.RegisterRef<ShippingOrder>(e => e.ShippingOrder, ShippingOrderIdProperty);
        public ShippingOrder ShippingOrder
        {
            get { return this.GetRefEntity(ShippingOrderProperty); }
            set { this.SetRefEntity(ShippingOrderProperty, value); }
        }

        public SourceType SourceType
        {
            get { return this.GetProperty(SourceTypeProperty); }
            set { this.SetProperty(SourceTypeProperty, value); }
        }


        public Item Item
        {
            get { return this.GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// A view property has no stored value of its own; it reads main.Item.Code through the Item
        /// reference, and no setter is declared for it.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ShippingOrderSn>.RegisterView(e => e.ItemCode,
            main => main.Item.Code);

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ShippingOrderSn>.RegisterView(e => e.ItemName,
            main => main.Item.Name);
        public string ItemName
        {
            get { return this.GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// Follows two hops, from Item to its Unit and then to that unit's Code.
        /// </summary>
        [Label("单位编码")]
        public static readonly Property<string> UnitCodeProperty = P<ShippingOrderSn>.RegisterView(e => e.UnitCode,
            main => main.Item.Unit.Code);
        public string UnitCode
        {
            get { return this.GetProperty(UnitCodeProperty); }
        }

        public string SpecificationModel
        {
            get { return this.GetProperty(SpecificationModelProperty); }
        }

        /// <summary>
        /// A Weak reference to the detail line; it shares the "行号" label with the line-number view
        /// property further down.
        /// </summary>
        [Label("行号")]
        public static readonly IRefIdProperty ShippingOrderDetailIdProperty =
            P<ShippingOrderSn>.RegisterRefId(e => e.ShippingOrderDetailId, ReferenceType.Weak);

        public static readonly RefEntityProperty<ShippingOrderDetail> ShippingOrderDetailProperty =
            P<ShippingOrderSn>.RegisterRef<ShippingOrderDetail>(e => e.ShippingOrderDetail, ShippingOrderDetailIdProperty);
        public ShippingOrderDetail ShippingOrderDetail
        {
            get { return this.GetRefEntity(ShippingOrderDetailProperty); }
            set { this.SetRefEntity(ShippingOrderDetailProperty, value); }
        }

        /// <summary>
        /// Reads LineNo through the ShippingOrderDetail reference, so the value comes from the
        /// linked detail line.
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> ShippingOrderDetailLineNoProperty = P<ShippingOrderSn>.RegisterView(e => e.ShippingOrderDetailLineNo,
            main => main.ShippingOrderDetail.LineNo);
        public string ShippingOrderDetailLineNo
        {
            get { return this.GetProperty(ShippingOrderDetailLineNoProperty); }
        }

        /// <summary>
        /// Reads the item code through the detail line, which can differ from ItemCode because that
        /// one is read through this record's own Item reference.
        /// </summary>
        [Label("物料编号")]
        public static readonly Property<string> ShippingOrderDetailItemCodeProperty = P<ShippingOrderSn>.RegisterView(e => e.ShippingOrderDetailItemCode,
            main => main.ShippingOrderDetail.Item.Code);
        public string ShippingOrderDetailItemCode
        {
            get { return this.GetProperty(ShippingOrderDetailItemCodeProperty); }
        }

        /// <summary>
        /// Projects the No field of the parent order reached through the strong ShippingOrder
        /// reference.
        /// </summary>
        [Label("发运单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<ShippingOrderSn>.RegisterView(e => e.ShippingOrderNo,
            main => main.ShippingOrder.No);
        public string ShippingOrderNo
        {
            get { return this.GetProperty(ShippingOrderNoProperty); }
        }


        /// <summary>
        /// A Weak reference to an Employee, exposed through the Shipper navigation property below.
        /// </summary>
        [Label("发货人")]
        public static readonly IRefIdProperty ShipperIdProperty =
            P<ShippingOrderSn>.RegisterRefId(e => e.ShipperId, ReferenceType.Weak);

        public static readonly RefEntityProperty<Employee> ShipperProperty =
            P<ShippingOrderSn>.RegisterRef<Employee>(e => e.Shipper, ShipperIdProperty);
        public Employee Shipper
        {
            get { return this.GetRefEntity(ShipperProperty); }
            set { this.SetRefEntity(ShipperProperty, value); }
        }

        /// <summary>
        /// Declared as a nullable DateTime, so a record can exist without a shipping time.
        /// </summary>
        [Label("发货时间")]
        public static readonly Property<DateTime?> ShippingDateProperty =
            P<ShippingOrderSn>.Register(e => e.ShippingDate);

        public bool IsReceive
        {
            get { return this.GetProperty(IsReceiveProperty); }
            set { this.SetProperty(IsReceiveProperty, value); }
        }


        public bool IsDeliveryPacking
        {
            get { return this.GetProperty(IsDeliveryPackingProperty); }
            set { this.SetProperty(IsDeliveryPackingProperty, value); }
        }

        public bool IsCollect
        {
            get { return this.GetProperty(IsCollectProperty); }
            set { this.SetProperty(IsCollectProperty, value); }
        }



        /// <summary>
        /// Reads OrderState from the linked detail line, so it follows whichever detail the weak
        /// reference points to.
        /// </summary>
        [Label("明细行状态")]
        public static readonly Property<ShippingOrderState> DetailOrderStateProperty =
            P<ShippingOrderSn>.RegisterView(e => e.DetailOrderState, main => main.ShippingOrderDetail.OrderState);

        /// <summary>
        /// Projects OrderType from the parent shipping order.
        /// </summary>
        [Label("单据大类")]
        public static readonly Property<OrderType> OrderTypeProperty =
            P<ShippingOrderSn>.RegisterView(e => e.OrderType, main => main.ShippingOrder.OrderType);
        public OrderType OrderType
        {
            get { return this.GetProperty(OrderTypeProperty); }
        }


    }

    internal class ShippingOrderSNConfig : EntityConfig<ShippingOrderSn>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties runs first, so the DontMapColumn call that follows can exclude
            // ProduceLot from the mapping it produced.
            base.Meta.MapTable("SHIPPING_ORDER_SN").MapAllProperties();
            base.Meta.Property(ShippingOrderSn.ProduceLotProperty).DontMapColumn();
            // Builds a single composite index over the detail-line id followed by AssignId.
            base.Meta.IndexGroupOnProperties(ShippingOrderSn.ShippingOrderDetailIdProperty, ShippingOrderSn.AssignIdProperty);
            base.Meta.EnablePhantoms();
        }
    }
}
