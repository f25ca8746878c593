/*
 * Describes one demand line of a delivery note as a child entity of DeliveryNote. It holds
 * references to the owning note, the item, an optional lot and an optional purchase order and its
 * detail, along with quantities, transport details and get-only view properties read from those
 * references. Each value is registered once as a static managed property through
 * P<DeliveryNoteDetail>, and the CLR accessor only forwards to the matching base-class store call.
 * Reference ids are doubles: required links use double with GetRefId, and optional links use
 * double? with GetRefNullableId.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Services;
using CYVIVO.Inventory.Commom;
using CYVIVO.ZENNOTIA;
using CYVIVO.PO.PurchaseOrders;

namespace CYVIVO.WMS.Shipment.Deliverys
{
    #region 实体

    // 以下代码为程序自动生成或者同步，请不要修改!
    /// <summary>
    ///交货单需求明细
    /// </summary>
    [Serializable]
    [ObjectModel.LabelAttribute("交货单需求明细")]
	[ChildEntity()]
    public class DeliveryNoteDetail : DataEntity
    {
        #region 
           /// <summary>
       /// 交货单Id
       /// </summary>
        [Label("交货单Id")]
		
        public static readonly IRefIdProperty DeliveryNoteIdProperty = P<DeliveryNoteDetail>.RegisterRefId(e => e.DeliveryNoteId, ReferenceType.Master);
		
		
        /// <summary>
        /// Id of the owning note, registered with ReferenceType.Master to match the [ChildEntity]
        /// mark on the class. It is typed double rather than double?, so unlike the lot and
        /// purchase-order ids it has no null state to clear to.
        /// </summary>
        public double DeliveryNoteId
        {
           get
           {
              // Reads the raw id from the base-class reference store and casts it to double. If
              // the id type changes, this cast, the property type and the setter must change
              // together.
              return (double)GetRefId(DeliveryNoteIdProperty);
           }
           set
           {
              SetRefId(DeliveryNoteIdProperty, value);
           }
        }

        /// <summary>
        /// Static readonly initializers run in textual order, so DeliveryNoteIdProperty must be
        /// declared above this line. Otherwise it would still be null when passed to RegisterRef.
        /// The entity property is bound to that id property, so both accessors work on the same
        /// link.
        /// </summary>
        public static readonly RefEntityProperty<DeliveryNote> DeliveryNoteProperty = P<DeliveryNoteDetail>.RegisterRef(e => e.DeliveryNote, DeliveryNoteIdProperty);
        public DeliveryNote DeliveryNote
        {
            get
            {
                // Resolves the referenced note through the base-class reference store, keyed by
                // the property registered above.
                return GetRefEntity(DeliveryNoteProperty);
            }
            set
            {
                SetRefEntity(DeliveryNoteProperty, value);
            }
        }

        /// <summary>
        /// 行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<DeliveryNoteDetail>.Register(e => e.LineNo);
        /// <summary>
        /// The line number is kept as a string, so any ordering on it is textual: "10" sorts before
        /// "9".
        /// </summary>
        public string LineNo
        {
            get
            {
                return GetProperty(LineNoProperty);
            }
            set
            {
                SetProperty(LineNoProperty, value);
            }
        }

        /// <summary>
        /// 行状态
        /// </summary>
        [Label("行状态")]
        public static readonly Property<DeliveryNoteState> OrderStateProperty = P<DeliveryNoteDetail>.Register(e => e.OrderState);
        /// <summary>
        /// The state of this line is typed with the same DeliveryNoteState enum used by the
        /// note-level state.
        /// </summary>
        public DeliveryNoteState OrderState
        {
            get
            {
                return GetProperty(OrderStateProperty);
            }
            set
            {
                SetProperty(OrderStateProperty, value);
            }
        }

        /// <summary>
        /// 销售订单
        /// </summary>
        [Label("销售订单")]
        [MaxLength(80)]
        public static readonly Property<string> OrderNoProperty = P<DeliveryNoteDetail>.Register(e => e.OrderNo);
        /// <summary>
        /// OrderNo and OrderLineNo are the only stored strings here with MaxLength(80). Other text
        /// fields, such as BoxNo or CarNo, carry no length attribute in this class.
        /// </summary>
        public string OrderNo
        {
            get
            {
                return GetProperty(OrderNoProperty);
            }
            set
            {
                SetProperty(OrderNoProperty, value);
            }
        }

        /// <summary>
        /// 销售订单行号
        /// </summary>
        [Label("销售订单行号")]
        [MaxLength(80)]
        public static readonly Property<string> OrderLineNoProperty = P<DeliveryNoteDetail>.Register(e => e.OrderLineNo);
        /// <summary>
        /// The sales order line number is stored as free text next to OrderNo. Unlike the
        /// purchase-order fields, it is not a reference to another entity.
        /// </summary>
        public string OrderLineNo
        {
            get
            {
                return GetProperty(OrderLineNoProperty);
            }
            set
            {
                SetProperty(OrderLineNoProperty, value);
            }
        }

        /// <summary>
        /// 销售订单类型
        /// </summary>
        [Label("销售订单类型")]
        public static readonly Property<string> SaleOrderTypeProperty = P<DeliveryNoteDetail>.Register(e => e.SaleOrderType);
        public string SaleOrderType
        {
            get
            {
                return GetProperty(SaleOrderTypeProperty);
            }
            set
            {
                SetProperty(SaleOrderTypeProperty, value);
            }
        }

        /// <summary>
        /// 移动类型
        /// </summary>
        [Label("移动类型")]
        public static readonly Property<string> MoveTypeProperty = P<DeliveryNoteDetail>.Register(e => e.MoveType);
        /// <summary>
        /// The move type is a plain string. No enum or reference constrains which values it may
        /// hold.
        /// </summary>
        public string MoveType
        {
            get
            {
                return GetProperty(MoveTypeProperty);
            }
            set
            {
                SetProperty(MoveTypeProperty, value);
            }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<DeliveryNoteDetail>.RegisterRefId(e => e.ItemId);

        /// <summary>
        /// Item link, registered without a ReferenceType argument, unlike DeliveryNoteId. It is
        /// non-nullable, so every line carries an item id.
        /// </summary>
        public double ItemId
        {
           get
           {
              return (double)GetRefId(ItemIdProperty);
           }
           set
           {
              SetRefId(ItemIdProperty, value);
           }
        }

        /// <summary>
        /// Bound to ItemIdProperty, which must be declared earlier for the same initializer-order
        /// reason as DeliveryNoteProperty. ItemCode, ItemName, ItemGroupCode, ItemUnitName and
        /// ItemSpecificationModel all read through this reference.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<DeliveryNoteDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get
            {
                return GetRefEntity(ItemProperty);
            }
            set
            {
                SetRefEntity(ItemProperty, value);
            }
        }

        /// <summary>
        /// 分配数
        /// </summary>
        [MinValue(0)]
        [Label("分配数")]
        public static readonly Property<decimal> AssignQtyProperty = P<DeliveryNoteDetail>.Register(e => e.AssignQty);
        /// <summary>
        /// Allocated quantity, kept as decimal and marked MinValue(0). The validation layer that
        /// reads this attribute is expected to reject negative values.
        /// </summary>
        public decimal AssignQty
        {
            get
            {
                return GetProperty(AssignQtyProperty);
            }
            set
            {
                SetProperty(AssignQtyProperty, value);
            }
        }

        /// <summary>
        /// 订货数
        /// </summary>
        [MinValue(0)]
        [Required()]
        [Label("订货数")]
        public static readonly Property<decimal> ExpectQtyProperty = P<DeliveryNoteDetail>.Register(e => e.ExpectQty);
        /// <summary>
        /// Ordered quantity. It is the only quantity marked Required, so a line is expected to
        /// state how much was ordered even when nothing is allocated or shipped yet.
        /// </summary>
        public decimal ExpectQty
        {
            get
            {
                return GetProperty(ExpectQtyProperty);
            }
            set
            {
                SetProperty(ExpectQtyProperty, value);
            }
        }

        /// <summary>
        /// 发货数
        /// </summary>
        [MinValue(0)]
        [Label("发货数")]
        public static readonly Property<decimal> ShippingQtyProperty = P<DeliveryNoteDetail>.Register(e => e.ShippingQty);
        /// <summary>
        /// Shipped quantity, also bounded below by MinValue(0).
        /// </summary>
        public decimal ShippingQty
        {
            get
            {
                return GetProperty(ShippingQtyProperty);
            }
            set
            {
                SetProperty(ShippingQtyProperty, value);
            }
        }

        /// <summary>
        /// 剩余数量
        /// </summary>
        [Label("剩余数量")]
        public static readonly Property<decimal> RemainingQtyProperty = P<DeliveryNoteDetail>.Register(e => e.RemainingQty);
        /// <summary>
        /// Unlike the three quantities above, RemainingQty has no MinValue attribute. The class
        /// stores whatever is assigned rather than computing it from ExpectQty and ShippingQty, so
        /// callers keep it consistent. For example, ExpectQty 10 and ShippingQty 4 would only give
        /// 6 if the caller sets it.
        /// </summary>
        public decimal RemainingQty
        {
            get
            {
                return GetProperty(RemainingQtyProperty);
            }
            set
            {
                SetProperty(RemainingQtyProperty, value);
            }
        }

        /// <summary>
        /// 未建单数
        /// </summary>
        [Label("未建单数")]
        public static readonly Property<decimal> UnCreateQtyProperty = P<DeliveryNoteDetail>.Register(e => e.UnCreateQty);
        /// <summary>
        /// Quantity not yet turned into a document. Like RemainingQty, it is stored as assigned,
        /// with no lower bound or derivation in this class.
        /// </summary>
        public decimal UnCreateQty
        {
            get
            {
                return GetProperty(UnCreateQtyProperty);
            }
            set
            {
                SetProperty(UnCreateQtyProperty, value);
            }
        }

        /// <summary>
        /// 指定批次
        /// </summary>
        [Label("指定批次")]
        public static readonly IRefIdProperty AppointLotIdProperty = P<DeliveryNoteDetail>.RegisterRefId(e => e.AppointLotId);
        /// <summary>
        /// Optional lot reference, so the nullable id accessors are used: null means no lot was
        /// specified for the line.
        /// </summary>
        public double? AppointLotId
        {
           get
           {
              return (double?)GetRefNullableId(AppointLotIdProperty);
           }
           set
           {
              SetRefNullableId(AppointLotIdProperty, value);
           }
        }

        /// <summary>
        /// Bound to AppointLotIdProperty. LotCode reads its Code through this reference.
        /// </summary>
        public static readonly RefEntityProperty<Lot> AppointLotProperty = P<DeliveryNoteDetail>.RegisterRef(e => e.AppointLot, AppointLotIdProperty);
        public Lot AppointLot
        {
            get
            {
                return GetRefEntity(AppointLotProperty);
            }
            set
            {
                SetRefEntity(AppointLotProperty, value);
            }
        }

        /// <summary>
        /// 箱号
        /// </summary>
        [Label("箱号")]
        public static readonly Property<string> BoxNoProperty = P<DeliveryNoteDetail>.Register(e => e.BoxNo);
        /// <summary>
        /// BoxNo, TitleNo, CarNo, DriverName and Tel are plain strings with no attributes beyond
        /// Label, so no format or length rule is applied here.
        /// </summary>
        public string BoxNo
        {
            get
            {
                return GetProperty(BoxNoProperty);
            }
            set
            {
                SetProperty(BoxNoProperty, value);
            }
        }

        /// <summary>
        /// 封号
        /// </summary>
        [Label("封号")]
        public static readonly Property<string> TitleNoProperty = P<DeliveryNoteDetail>.Register(e => e.TitleNo);
        public string TitleNo
        {
            get
            {
                return GetProperty(TitleNoProperty);
            }
            set
            {
                SetProperty(TitleNoProperty, value);
            }
        }

        /// <summary>
        /// 车牌号
        /// </summary>
        [Label("车牌号")]
        public static readonly Property<string> CarNoProperty = P<DeliveryNoteDetail>.Register(e => e.CarNo);
        public string CarNo
        {
            get
            {
                return GetProperty(CarNoProperty);
            }
            set
            {
                SetProperty(CarNoProperty, value);
            }
        }

        /// <summary>
        /// 司机姓名
        /// </summary>
        [Label("司机姓名")]
        public static readonly Property<string> DriverNameProperty = P<DeliveryNoteDetail>.Register(e => e.DriverName);
        public string DriverName
        {
            get
            {
                return GetProperty(DriverNameProperty);
            }
            set
            {
                SetProperty(DriverNameProperty, value);
            }
        }

        /// <summary>
        /// 电话
        /// </summary>
        [Label("电话")]
        public static readonly Property<string> TelProperty = P<DeliveryNoteDetail>.Register(e => e.Tel);
        public string Tel
        {
            get
            {
                return GetProperty(TelProperty);
            }
            set
            {
                SetProperty(TelProperty, value);
            }
        }

        /// <summary>
        /// 车辆到厂日期
        /// </summary>
        [Label("车辆到厂日期")]
        public static readonly Property<string> ArrivalDateProperty = P<DeliveryNoteDetail>.Register(e => e.ArrivalDate);
        /// <summary>
        /// The arrival date is kept as a string rather than DateTime, so no parsing or date
        /// validation happens in this class. Comparing two values is a text comparison.
        /// </summary>
        public string ArrivalDate
        {
            get
            {
                return GetProperty(ArrivalDateProperty);
            }
            set
            {
                SetProperty(ArrivalDateProperty, value);
            }
        }

        /// <summary>
        /// 车辆出厂日期
        /// </summary>
        [Label("车辆出厂日期")]
        public static readonly Property<string> ExfactoryDateProperty = P<DeliveryNoteDetail>.Register(e => e.ExfactoryDate);
        /// <summary>
        /// The departure date is held the same way as ArrivalDate, as unvalidated text.
        /// </summary>
        public string ExfactoryDate
        {
            get
            {
                return GetProperty(ExfactoryDateProperty);
            }
            set
            {
                SetProperty(ExfactoryDateProperty, value);
            }
        }

        /// <summary>
        /// 采购订单号
        /// </summary>
        [Label("采购订单号")]
        public static readonly IRefIdProperty PurchaseOrderIdProperty = P<DeliveryNoteDetail>.RegisterRefId(e => e.PurchaseOrderId);
        /// <summary>
        /// Optional link to a purchase order. It uses the nullable id accessors, so null means the
        /// line has no purchase order.
        /// </summary>
        public double? PurchaseOrderId
        {
           get
           {
              return (double?)GetRefNullableId(PurchaseOrderIdProperty);
           }
           set
           {
              SetRefNullableId(PurchaseOrderIdProperty, value);
           }
        }

        /// <summary>
        /// Bound to PurchaseOrderIdProperty. PurchaseOrderNo reads No through it.
        /// </summary>
        public static readonly RefEntityProperty<PurchaseOrder> PurchaseOrderProperty = P<DeliveryNoteDetail>.RegisterRef(e => e.PurchaseOrder, PurchaseOrderIdProperty);
        public PurchaseOrder PurchaseOrder
        {
            get
            {
                return GetRefEntity(PurchaseOrderProperty);
            }
            set
            {
                SetRefEntity(PurchaseOrderProperty, value);
            }
        }

        /// <summary>
        /// 采购订单行号
        /// </summary>
        [Label("采购订单行号")]
        public static readonly IRefIdProperty PurchaseOrderDetailIdProperty = P<DeliveryNoteDetail>.RegisterRefId(e => e.PurchaseOrderDetailId);
        /// <summary>
        /// Optional purchase order detail link, set independently of PurchaseOrderId. Nothing in
        /// this class checks that the chosen detail belongs to the chosen order.
        /// </summary>
        public double? PurchaseOrderDetailId
        {
           get
           {
              return (double?)GetRefNullableId(PurchaseOrderDetailIdProperty);
           }
           set
           {
              SetRefNullableId(PurchaseOrderDetailIdProperty, value);
           }
        }

        /// <summary>
        /// Bound to PurchaseOrderDetailIdProperty. PurchaseOrderDetailLineNo reads LineNo through
        /// it.
        /// </summary>
        public static readonly RefEntityProperty<PurchaseOrderDetail> PurchaseOrderDetailProperty = P<DeliveryNoteDetail>.RegisterRef(e => e.PurchaseOrderDetail, PurchaseOrderDetailIdProperty);
        public PurchaseOrderDetail PurchaseOrderDetail
        {
            get
            {
                return GetRefEntity(PurchaseOrderDetailProperty);
            }
            set
            {
                SetRefEntity(PurchaseOrderDetailProperty, value);
            }
        }

        /// <summary>
        /// 特殊库存
        /// </summary>
        [Label("特殊库存")]
        public static readonly Property<string> IsSpecialProperty = P<DeliveryNoteDetail>.Register(e => e.IsSpecial);
        /// <summary>
        /// Stored as a string rather than a bool, so any flag values it carries are text.
        /// </summary>
        public string IsSpecial
        {
            get
            {
                return GetProperty(IsSpecialProperty);
            }
            set
            {
                SetProperty(IsSpecialProperty, value);
            }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<DeliveryNoteDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// View property registered with RegisterView over the path Item.Code. It has only a
        /// getter, so the code follows from ItemId and changes only when the item reference
        /// changes.
        /// </summary>
        public string ItemCode
        {
            get
            {
                return GetProperty(ItemCodeProperty);
            }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<DeliveryNoteDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get
            {
                return GetProperty(ItemNameProperty);
            }
        }

        /// <summary>
        /// 物料组
        /// </summary>
        [Label("物料组")]
        public static readonly Property<string> ItemGroupCodeProperty = P<DeliveryNoteDetail>.RegisterView(e => e.ItemGroupCode, p => p.Item.ItemGroup.Code);
        /// <summary>
        /// This view path goes two references deep, Item then ItemGroup, before reading Code.
        /// </summary>
        public string ItemGroupCode
        {
            get
            {
                return GetProperty(ItemGroupCodeProperty);
            }
        }

        /// <summary>
        /// 主单位
        /// </summary>
        [Label("主单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<DeliveryNoteDetail>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// Reads the name of the item's unit through Item.Unit, again two references deep.
        /// </summary>
        public string ItemUnitName
        {
            get
            {
                return GetProperty(ItemUnitNameProperty);
            }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<DeliveryNoteDetail>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get
            {
                return GetProperty(ItemSpecificationModelProperty);
            }
        }

        /// <summary>
        /// 指定批次号
        /// </summary>
        [Label("指定批次号")]
        public static readonly Property<string> LotCodeProperty = P<DeliveryNoteDetail>.RegisterView(e => e.LotCode, p => p.AppointLot.Code);
        /// <summary>
        /// Reads the lot code through the optional AppointLot reference, so it depends on
        /// AppointLotId being set.
        /// </summary>
        public string LotCode
        {
            get
            {
                return GetProperty(LotCodeProperty);
            }
        }

        /// <summary>
        /// 采购订单号
        /// </summary>
        [Label("采购订单号")]
        public static readonly Property<string> PurchaseOrderNoProperty = P<DeliveryNoteDetail>.RegisterView(e => e.PurchaseOrderNo, p => p.PurchaseOrder.No);
        /// <summary>
        /// Taken from the referenced purchase order. This is separate from OrderNo, which is a
        /// stored sales order number.
        /// </summary>
        public string PurchaseOrderNo
        {
            get
            {
                return GetProperty(PurchaseOrderNoProperty);
            }
        }

        /// <summary>
        /// 采购订单明细行号
        /// </summary>
        [Label("采购订单明细行号")]
        public static readonly Property<string> PurchaseOrderDetailLineNoProperty = P<DeliveryNoteDetail>.RegisterView(e => e.PurchaseOrderDetailLineNo, p => p.PurchaseOrderDetail.LineNo);
        /// <summary>
        /// Taken from the referenced purchase order detail, separate from this line's own LineNo.
        /// </summary>
        public string PurchaseOrderDetailLineNo
        {
            get
            {
                return GetProperty(PurchaseOrderDetailLineNoProperty);
            }
        }
        #endregion
    }
    #endregion
}
