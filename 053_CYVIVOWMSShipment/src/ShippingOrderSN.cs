using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Core;
using CYVIVO.Core.Enums;
using CYVIVO.Items;
using CYVIVO.Inventory.Task;
using CYVIVO.Resources.Employees;

namespace CYVIVO.WMS.Shipment
{
    /// <summary>
    /// Serial-number row of a shipping order. ShippingOrder is its parent, and every property
    /// without a setter below is a read-only view over a referenced entity.
    /// </summary>
    [DisplayMember("SN")]
    [Label("序列号")]
    [Serializable]
    [RootEntity]
    public class ShippingOrderSn : DataEntity
    {
        public ShippingOrderSn()
        {
            // New rows start with source IMM. Any other source has to be assigned after
            // construction.
            SourceType = CYVIVO.Inventory.Task.SourceType.IMM;
        }

        #region 属性  
        // 行号

        [Required, MaxLength(80), Label("行号")]
        public static readonly Property<string> LineNoProperty = P<ShippingOrderSn>.Register(e => e.LineNo);
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        //分配ID
        [MaxLength(80), Label("分配ID")]
        public static readonly Property<string> AssignIdProperty = P<ShippingOrderSn>.Register(e => e.AssignId);
        public string AssignId
        {
            get { return GetProperty(AssignIdProperty); }
            set { SetProperty(AssignIdProperty, value); }
        }

        //序列号
        [MaxLength(80), Label("SN"), Required]
        public static readonly Property<string> SNProperty = P<ShippingOrderSn>.Register(e => e.SN);
        public string SN
        {
            get { return GetProperty(SNProperty); }
            set { SetProperty(SNProperty, value); }
        }

        //数量
        [Label("数量")]
        public static readonly Property<decimal> QtyProperty = P<ShippingOrderSn>.Register(e => e.Qty);
        /// <summary>
        /// Decimal, so fractional quantities can be held. This class applies no range check to the
        /// value.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        //发运单号
        [Label("单号")]
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<ShippingOrderSn>.RegisterRefId(e => e.ShippingOrderId, ReferenceType.Parent);
        /// <summary>
        /// Parent reference: each row belongs to one ShippingOrder, and ShippingOrderNo and
        /// OrderType are read through it.
        /// </summary>
        public double ShippingOrderId
        {
            get { return (double)GetRefId(ShippingOrderIdProperty); }
            set { SetRefId(ShippingOrderIdProperty, value); }
        }

        public static readonly RefEntityProperty<ShippingOrder> ShippingOrderProperty = P<ShippingOrderSn>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);
        public ShippingOrder ShippingOrder
        {
            get { return GetRefEntity(ShippingOrderProperty); }
            set { SetRefEntity(ShippingOrderProperty, value); }
        }

        //来源
        [Label("来源")]
        public static readonly Property<SourceType> SourceTypeProperty = P<ShippingOrderSn>.Register(e => e.SourceType);
        public SourceType SourceType
        {
            get { return GetProperty(SourceTypeProperty); }
            set { SetProperty(SourceTypeProperty, value); }
        }


        //物料
        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<ShippingOrderSn>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            // The stored id is converted to double on every read.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// This Item drives ItemCode, ItemName, UnitCode, SpecificationModel and UdiModelName. It
        /// is a separate reference from ShippingOrderDetail.Item, which ShippingOrderDetailItemCode
        /// reads, and nothing in this class ties the two together.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<ShippingOrderSn>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        //物料编码
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<ShippingOrderSn>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// View properties have only getters. They change only when ItemId points at another item.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        //物料名称
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<ShippingOrderSn>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        //单位编码
        [Label("单位编码")]
        public static readonly Property<string> UnitCodeProperty = P<ShippingOrderSn>.RegisterView(e => e.UnitCode, p => p.Item.Unit.Code);
        public string UnitCode
        {
            get { return GetProperty(UnitCodeProperty); }
        }

        //物料规格型号
        [Label("物料规格型号")]
        public static readonly Property<string> SpecificationModelProperty = P<ShippingOrderSn>.RegisterView(e => e.SpecificationModel, p => p.Item.SpecificationModel);
        public string SpecificationModel
        {
            get { return GetProperty(SpecificationModelProperty); }
        }

        //行号
        [Label("行号")]
        public static readonly IRefIdProperty ShippingOrderDetailIdProperty = P<ShippingOrderSn>.RegisterRefId(e => e.ShippingOrderDetailId, ReferenceType.Normal);
        /// <summary>
        /// Not the same as LineNo. LineNo is this row's own required text, while
        /// ShippingOrderDetailLineNo is read from the referenced detail line.
        /// </summary>
        public double ShippingOrderDetailId
        {
            get { return (double)GetRefId(ShippingOrderDetailIdProperty); }
            set { SetRefId(ShippingOrderDetailIdProperty, value); }
        }

        public static readonly RefEntityProperty<ShippingOrderDetail> ShippingOrderDetailProperty = P<ShippingOrderSn>.RegisterRef(e => e.ShippingOrderDetail, ShippingOrderDetailIdProperty);
        public ShippingOrderDetail ShippingOrderDetail
        {
            get { return GetRefEntity(ShippingOrderDetailProperty); }
            set { SetRefEntity(ShippingOrderDetailProperty, value); }
        }

        //行号
        [Label("行号")]
        public static readonly Property<string> ShippingOrderDetailLineNoProperty = P<ShippingOrderSn>.RegisterView(e => e.ShippingOrderDetailLineNo, p => p.ShippingOrderDetail.LineNo);
        public string ShippingOrderDetailLineNo
        {
            get { return GetProperty(ShippingOrderDetailLineNoProperty); }
        }

        //物料编号
        [Label("物料编号")]
        public static readonly Property<string> ShippingOrderDetailItemCodeProperty = P<ShippingOrderSn>.RegisterView(e => e.ShippingOrderDetailItemCode, p => p.ShippingOrderDetail.Item.Code);
        public string ShippingOrderDetailItemCode
        {
            get { return GetProperty(ShippingOrderDetailItemCodeProperty); }
        }

        //发运单号
        [Label("发运单号")]
        public static readonly Property<string> ShippingOrderNoProperty = P<ShippingOrderSn>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrder.No);
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
        }

        //是否发货
        [Label("是否发货")]        
        public static readonly Property<bool> IsShipmentProperty = P<ShippingOrderSn>.Register(e => e.IsShipment);
        /// <summary>
        /// IsShipment, IsReceive, IsDeliveryPacking and IsCollect are independent flags. This class
        /// enforces no order between them and does not tie IsShipment to ShipperId or ShippingDate.
        /// </summary>
        public bool IsShipment
        {
            get { return GetProperty(IsShipmentProperty); }
            set { SetProperty(IsShipmentProperty, value); }
        }

        //发货人
        [Label("发货人")]       
        public static readonly IRefIdProperty ShipperIdProperty = P<ShippingOrderSn>.RegisterRefId(e => e.ShipperId, ReferenceType.Normal);
        /// <summary>
        /// Nullable, unlike the other references, so a row can exist with no shipper. ShipperCode
        /// and ShipperName then have no employee to read from.
        /// </summary>
        public double? ShipperId
        {
            get { return (double?)GetRefNullableId(ShipperIdProperty); }
            set { SetRefNullableId(ShipperIdProperty, value); }
        }

        public static readonly RefEntityProperty<Employee> ShipperProperty = P<ShippingOrderSn>.RegisterRef(e => e.Shipper, ShipperIdProperty);
        public Employee Shipper
        {
            get { return GetRefEntity(ShipperProperty); }
            set { SetRefEntity(ShipperProperty, value); }
        }

        //发货时间
        [Label("发货时间")]
        public static readonly Property<DateTime?> ShippingDateProperty = P<ShippingOrderSn>.Register(e => e.ShippingDate);
        /// <summary>
        /// Null until a shipping time is assigned.
        /// </summary>
        public DateTime? ShippingDate
        {
            get { return GetProperty(ShippingDateProperty); }
            set { SetProperty(ShippingDateProperty, value); }
        }

        //已接收
        [Label("已接收")]       
        public static readonly Property<bool> IsReceiveProperty = P<ShippingOrderSn>.Register(e => e.IsReceive);
        public bool IsReceive
        {
            get { return GetProperty(IsReceiveProperty); }
            set { SetProperty(IsReceiveProperty, value); }
        }

        //生产批次
        [Label("生产批次")]
        public static readonly Property<string> ProduceLotProperty = P<ShippingOrderSn>.Register(e => e.ProduceLot);
        /// <summary>
        /// The config below excludes this property from the table, so its value is neither saved
        /// with the row nor loaded from it.
        /// </summary>
        public string ProduceLot
        {
            get { return GetProperty(ProduceLotProperty); }
            set { SetProperty(ProduceLotProperty, value); }
        }

        //发货装箱
        [Label("发货装箱")]
        public static readonly Property<bool> IsDeliveryPackingProperty = P<ShippingOrderSn>.Register(e => e.IsDeliveryPacking);
        public bool IsDeliveryPacking
        {
            get { return GetProperty(IsDeliveryPackingProperty); }
            set { SetProperty(IsDeliveryPackingProperty, value); }
        }

        //是否出库采集
        [Label("是否出库采集")]
        public static readonly Property<bool> IsCollectProperty = P<ShippingOrderSn>.Register(e => e.IsCollect);
        public bool IsCollect
        {
            get { return GetProperty(IsCollectProperty); }
            set { SetProperty(IsCollectProperty, value); }
        }

        //装箱单号
        [Label("装箱单号")]
        public static readonly Property<string> RePackingNoProperty = P<ShippingOrderSn>.Register(e => e.RePackingNo);
        /// <summary>
        /// Plain text, not a reference. No packing entity is linked through it.
        /// </summary>
        public string RePackingNo
        {
            get { return GetProperty(RePackingNoProperty); }
            set { SetProperty(RePackingNoProperty, value); }
        }

        //样机借用内码
        [Label("样机借用内码")]
        public static readonly Property<string> DeviceIdProperty = P<ShippingOrderSn>.Register(e => e.DeviceId);
        public string DeviceId
        {
            get { return GetProperty(DeviceIdProperty); }
            set { SetProperty(DeviceIdProperty, value); }
        }

        //明细行状态
        [Label("明细行状态")]
        public static readonly Property<ShippingOrderState> DetailOrderStateProperty = P<ShippingOrderSn>.RegisterView(e => e.DetailOrderState, p => p.ShippingOrderDetail.OrderState);
        /// <summary>
        /// Read from the detail line, not stored here. It follows that line's OrderState whenever
        /// the detail changes.
        /// </summary>
        public ShippingOrderState DetailOrderState
        {
            get { return GetProperty(DetailOrderStateProperty); }
        }

        //单据大类
        [Label("单据大类")]
        public static readonly Property<OrderType> OrderTypeProperty = P<ShippingOrderSn>.RegisterView(e => e.OrderType, p => p.ShippingOrder.OrderType);
        public OrderType OrderType
        {
            get { return GetProperty(OrderTypeProperty); }
        }

        //明细相关单号
        [Label("明细相关单号")]
        public static readonly Property<string> DetailOrderNoProperty = P<ShippingOrderSn>.RegisterView(e => e.DetailOrderNo, p => p.ShippingOrderDetail.OrderNo);
        public string DetailOrderNo
        {
            get { return GetProperty(DetailOrderNoProperty); }
        }

        //明细相关单行号
        [Label("明细相关单行号")]
        public static readonly Property<string> DetailOrderLineNoProperty = P<ShippingOrderSn>.RegisterView(e => e.DetailOrderLineNo, p => p.ShippingOrderDetail.OrderLineNo);
        public string DetailOrderLineNo
        {
            get { return GetProperty(DetailOrderLineNoProperty); }
        }

        //发货人工号
        [Label("发货人工号")]
        public static readonly Property<string> ShipperCodeProperty = P<ShippingOrderSn>.RegisterView(e => e.ShipperCode, p => p.Shipper.Code);
        public string ShipperCode
        {
            get { return GetProperty(ShipperCodeProperty); }
        }

        //发货人姓名
        [Label("发货人姓名")]
        public static readonly Property<string> ShipperNameProperty = P<ShippingOrderSn>.RegisterView(e => e.ShipperName, p => p.Shipper.Name);
        public string ShipperName
        {
            get { return GetProperty(ShipperNameProperty); }
        }

        //机器型号
        [Label("机器型号")]
        public static readonly Property<string> UdiModelNameProperty = P<ShippingOrderSn>.RegisterView(e => e.UdiModelName, p => p.Item.UdiModel);
        public string UdiModelName
        {
            get { return GetProperty(UdiModelNameProperty); }
        }
        #endregion
    }  

    internal class ShippingOrderSNConfig : EntityConfig<ShippingOrderSn>
    {
        protected override void ConfigMeta()
        {
            // Order matters. MapAllProperties first maps every registered property, including
            // ProduceLot, and the next line then removes that single column.
            Meta.MapTable("SHIPPING_ORDER_SN").MapAllProperties();
            Meta.Property(ShippingOrderSn.ProduceLotProperty).DontMapColumn();
            // Composite index on detail line and allocation, for lookups that filter on
            // ShippingOrderDetailId and AssignId together.
            Meta.IndexGroupOnProperties(ShippingOrderSn.ShippingOrderDetailIdProperty, ShippingOrderSn.AssignIdProperty);
            Meta.EnablePhantoms();
        }
    }
}
