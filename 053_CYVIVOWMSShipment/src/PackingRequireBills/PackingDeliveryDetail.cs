/*
 * Describes one delivery line of a packing requirement bill: it holds references to a
 * PackingRequireBill, a SaleOutSO and a SaleOutSODetail, and exposes order and item data read
 * through those references. Each reference is a pair of properties, a double id registered with
 * RegisterRefId and an entity registered with RegisterRef against that id. The getter-only
 * properties are registered with RegisterView and a path expression, so their values come from the
 * referenced order or detail rather than from fields of this entity. RePackingQty is the one
 * writable value property, and PackingDeliveryDetailConfig leaves it without a table column.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.ObjectModel;
using CYVIVO.Common;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Shipment.PackingRequireBills
{
    /// <summary>
    /// Marked as a root entity and serializable; its config maps it to the
    /// PKG_REQ_BILL_DELIVERY_DTL table.
    /// </summary>
    [RootEntity]
    [Label("发货明细")]
    [Serializable]
    public class PackingDeliveryDetail : DataEntity
    {
          
           /// <summary>
           /// Id half of the bill reference; PackingRequireBillProperty below is registered against
           /// this id property, so the two describe one reference, and changing the key type means
           /// changing both along with the double casts in the accessors.
           /// </summary>
           public static readonly IRefIdProperty PackingRequireBillIdProperty = P<PackingDeliveryDetail>.RegisterRefId(e => e.PackingRequireBillId);
                public double PackingRequireBillId
                {
                    // Casts the stored id to double, the type declared for this reference key.
                    get { return (double)GetRefId(PackingRequireBillIdProperty); }
                    set { this.SetRefId(PackingRequireBillIdProperty, value); }
                }
                /// <summary>
                /// Entity half of the same reference; the getter and setter go through GetRefEntity
                /// and SetRefEntity with this property rather than touching the id directly.
                /// </summary>
                public readonly static RefEntityProperty<PackingRequireBill> PackingRequireBillProperty = P<PackingDeliveryDetail>.RegisterRef(e => e.PackingRequireBill, PackingRequireBillIdProperty); 
                public PackingRequireBill PackingRequireBill
                {
                    get { return GetRefEntity(PackingRequireBillProperty); }
                    set { this.SetRefEntity(PackingRequireBillProperty, value); }
                }

                /// <summary>
                /// This reference is typed SaleOutSO, so the view path for ShippingOrderNo reads
                /// SaleOutSO's No member.
                /// </summary>
                [Label("销售出库单")]
                public static readonly IRefIdProperty ShippingOrderIdProperty = P<PackingDeliveryDetail>.RegisterRefId(e => e.ShippingOrderId);
                public double ShippingOrderId
                {
                    get { return (double)GetRefId(ShippingOrderIdProperty); }
                    set { this.SetRefId(ShippingOrderIdProperty, value); }
                }
                public readonly static RefEntityProperty<SaleOutSO> ShippingOrderProperty = P<PackingDeliveryDetail>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty); 
                public SaleOutSO ShippingOrder
                {
                    get { return GetRefEntity(ShippingOrderProperty); }
                    set { this.SetRefEntity(ShippingOrderProperty, value); }
                }

                /// <summary>
                /// Every view property below except ShippingOrderNo reads through this detail
                /// reference.
                /// </summary>
                [Label("销售出库明细")]
                public static readonly IRefIdProperty ShippingOrderDetailIdProperty = P<PackingDeliveryDetail>.RegisterRefId(e => e.ShippingOrderDetailId);
                public double ShippingOrderDetailId
                {
                    get { return (double)GetRefId(ShippingOrderDetailIdProperty); }
                    set { this.SetRefId(ShippingOrderDetailIdProperty, value); }
                }
                public readonly static RefEntityProperty<SaleOutSODetail> ShippingOrderDetailProperty = P<PackingDeliveryDetail>.RegisterRef(e => e.ShippingOrderDetail, ShippingOrderDetailIdProperty); 
                public SaleOutSODetail ShippingOrderDetail
                {
                    get { return GetRefEntity(ShippingOrderDetailProperty); }
                    set { this.SetRefEntity(ShippingOrderDetailProperty, value); }
                }

                /// <summary>
                /// Getter only: RegisterView binds it to the path ShippingOrder.No, so its value
                /// follows whichever order ShippingOrderId points at.
                /// </summary>
                [ObjectModel.Label("单号")]
                public static readonly Property<string> ShippingOrderNoProperty = P<PackingDeliveryDetail>.RegisterView<string>(e => e.ShippingOrderNo, p => p.ShippingOrder.No);
                public string ShippingOrderNo
                {
                    get { return GetProperty(ShippingOrderNoProperty); }
                }

                /// <summary>
                /// Comes from ShippingOrderDetail, a different reference from the one
                /// ShippingOrderNo uses.
                /// </summary>
                [ObjectModel.Label("行号")]
                public static readonly Property<string> LineNoProperty = P<PackingDeliveryDetail>.RegisterView<string>(e => e.LineNo, p => p.ShippingOrderDetail.LineNo);
                public string LineNo
                {
                    get { return GetProperty(LineNoProperty); }
                }

                /// <summary>
                /// Typed ShippingOrderState and read from the detail line's own OrderState, not
                /// from the order header.
                /// </summary>
                [ObjectModel.Label("行状态")]
                public static readonly Property<ShippingOrderState> OrderStateProperty = P<PackingDeliveryDetail>.RegisterView<ShippingOrderState>(e => e.OrderState, p => p.ShippingOrderDetail.OrderState);
                public ShippingOrderState OrderState
                {
                    get { return GetProperty(OrderStateProperty); }
                }

                /// <summary>
                /// Item fields go one level deeper, through the detail's Item reference.
                /// </summary>
                [ObjectModel.Label("物料编码")]
                public static readonly Property<string> ItemCodeProperty = P<PackingDeliveryDetail>.RegisterView<string>(e => e.ItemCode, p => p.ShippingOrderDetail.Item.Code);
                public string ItemCode
                {
                    get { return GetProperty(ItemCodeProperty); }
                }

                [ObjectModel.Label("物料名称")]
                public static readonly Property<string> ItemNameProperty = P<PackingDeliveryDetail>.RegisterView<string>(e => e.ItemName, p => p.ShippingOrderDetail.Item.Name);
                public string ItemName
                {
                    get { return GetProperty(ItemNameProperty); }
                }

                [ObjectModel.Label("规格型号")]
                public static readonly Property<string> ItemSpecificationModelProperty = P<PackingDeliveryDetail>.RegisterView<string>(e => e.ItemSpecificationModel, p => p.ShippingOrderDetail.Item.SpecificationModel);
                public string ItemSpecificationModel
                {
                    get { return GetProperty(ItemSpecificationModelProperty); }
                }

                [ObjectModel.Label("物料扩展属性")]
                public static readonly Property<string> ItemExtPropNameProperty = P<PackingDeliveryDetail>.RegisterView<string>(e => e.ItemExtPropName, p => p.ShippingOrderDetail.ItemExtPropName);
                public string ItemExtPropName
                {
                    get { return GetProperty(ItemExtPropNameProperty); }
                }

                /// <summary>
                /// Goes two levels past the detail: its Item, then that item's Unit.
                /// </summary>
                [ObjectModel.Label("主单位")]
                public static readonly Property<string> ItemUnitNameProperty = P<PackingDeliveryDetail>.RegisterView<string>(e => e.ItemUnitName, p => p.ShippingOrderDetail.Item.Unit.Name);
                public string ItemUnitName
                {
                    get { return GetProperty(ItemUnitNameProperty); }
                }

                /// <summary>
                /// The ordered, cancelled and picked quantities are mirrored from the detail as
                /// decimals; this class does no arithmetic on them.
                /// </summary>
                [ObjectModel.Label("订货数")]
                public static readonly Property<decimal> ExpectQtyProperty = P<PackingDeliveryDetail>.RegisterView<decimal>(e => e.ExpectQty, p => p.ShippingOrderDetail.ExpectQty);
                public decimal ExpectQty
                {
                    get { return GetProperty(ExpectQtyProperty); }
                }

                [ObjectModel.Label("取消数")]
                public static readonly Property<decimal> CancelQtyProperty = P<PackingDeliveryDetail>.RegisterView<decimal>(e => e.CancelQty, p => p.ShippingOrderDetail.CancelQty);
                public decimal CancelQty
                {
                    get { return GetProperty(CancelQtyProperty); }
                }

                [ObjectModel.Label("拣货数")]
                public static readonly Property<decimal> PickingQtyProperty = P<PackingDeliveryDetail>.RegisterView<decimal>(e => e.PickingQty, p => p.ShippingOrderDetail.PickingQty);
                public decimal PickingQty
                {
                    get { return GetProperty(PickingQtyProperty); }
                }

                /// <summary>
                /// Labeled as the BOM version and taken unchanged from the detail's LotAtt08.
                /// </summary>
                [ObjectModel.Label("BOM版本")]
                public static readonly Property<string> LotAtt08Property = P<PackingDeliveryDetail>.RegisterView<string>(e => e.LotAtt08, p => p.ShippingOrderDetail.LotAtt08);
                public string LotAtt08
                {
                    get { return GetProperty(LotAtt08Property); }
                }

                /// <summary>
                /// OrderNo and OrderLineNo are the detail's related order number and line, separate
                /// from SaleOrderNo and from ShippingOrderNo.
                /// </summary>
                [ObjectModel.Label("相关单号")]
                public static readonly Property<string> OrderNoProperty = P<PackingDeliveryDetail>.RegisterView<string>(e => e.OrderNo, p => p.ShippingOrderDetail.OrderNo);
                public string OrderNo
                {
                    get { return GetProperty(OrderNoProperty); }
                }

                [ObjectModel.Label("相关订单行号")]
                public static readonly Property<string> OrderLineNoProperty = P<PackingDeliveryDetail>.RegisterView<string>(e => e.OrderLineNo, p => p.ShippingOrderDetail.OrderLineNo);
                public string OrderLineNo
                {
                    get { return GetProperty(OrderLineNoProperty); }
                }

                [ObjectModel.Label("销售订单号")]
                public static readonly Property<string> SaleOrderNoProperty = P<PackingDeliveryDetail>.RegisterView<string>(e => e.SaleOrderNo, p => p.ShippingOrderDetail.SaleOrderNo);
                public string SaleOrderNo
                {
                    get { return GetProperty(SaleOrderNoProperty); }
                }

                /// <summary>
                /// Typed bool?, so callers can see three states: true, false or null.
                /// </summary>
                [ObjectModel.Label("是否新增")]
                public static readonly Property<bool?> IsNewDetailProperty = P<PackingDeliveryDetail>.RegisterView<bool?>(e => e.IsNewDetail, p => p.ShippingOrderDetail.IsNewDetail);
                public bool? IsNewDetail
                {
                    get { return GetProperty(IsNewDetailProperty); }
                }

                /// <summary>
                /// Registered with plain Register rather than RegisterView, so it holds its own
                /// value instead of following a path; the config's DontMapColumn leaves it without
                /// a column in the table.
                /// </summary>
                [ObjectModel.Label("装箱数量")]
                public static readonly Property<decimal> RePackingQtyProperty = P<PackingDeliveryDetail>.Register(e => e.RePackingQty);
                public decimal RePackingQty
                {
                    get { return GetProperty(RePackingQtyProperty); }
                    set
                    {
                        this.SetProperty(RePackingQtyProperty, value);
                    }
                }
                
    }
}
