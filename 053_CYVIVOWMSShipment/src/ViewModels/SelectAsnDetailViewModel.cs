/*
 * Describes one received-goods detail row offered for selection. It holds the row's line number,
 * two quantities and links to an item, a purchase order and a purchase order detail. Each link is
 * a pair: an id property registered with RegisterRefId, and an entity property registered with
 * RegisterRef against that id property. Display fields such as item code and order number are
 * registered with RegisterView over a path through those linked entities, for example p =>
 * p.Item.Code, rather than with plain Register, so they depend on the matching link.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.PO.PurchaseOrders;
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;

namespace CYVIVO.WMS.Shipment.ViewModels
{
    /// <summary>
    /// 选择收货明细ViewModel
    /// </summary>
    [Serializable]
    [Label("选择收货明细ViewModel")]
    [RootEntity]
    public class SelectAsnDetailViewModel : ViewModel
    {
        public SelectAsnDetailViewModel()
        {
        }


        /// <summary>
        ///行号
        /// </summary>
        [Label("行号")]
        public static readonly Property<string> LineNoProperty = P<SelectAsnDetailViewModel>.Register(e => e.LineNo);
        /// <summary>
        /// This is a plain stored string registered with Register rather than RegisterView, so it
        /// is this row's own line number and not one read from a linked entity.
        /// </summary>
        public string LineNo
        {
            get { return GetProperty(LineNoProperty); }
            set { SetProperty(LineNoProperty, value); }
        }

        /// <summary>
        ///物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<SelectAsnDetailViewModel>.RegisterRefId(e => e.ItemId, ReferenceType.Strong);
        /// <summary>
        /// The item id is declared as a non-nullable double and read by casting GetRefId, unlike
        /// the Double? id in SelectOnhandViewModel; the link is registered as ReferenceType.Strong.
        /// </summary>
        public double ItemId
        {
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// Registered with ItemIdProperty as its id property, so this entity property and ItemId
        /// describe one link; the view properties below reach Item through it.
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<SelectAsnDetailViewModel>.RegisterRef(e => e.Item, ItemIdProperty);
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }


        /// <summary>
        ///物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<SelectAsnDetailViewModel>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// Mapped by the view path p =&gt; p.Item.Code through the Item link.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
            set { SetProperty(ItemCodeProperty, value); }
        }

        /// <summary>
        ///物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<SelectAsnDetailViewModel>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
            set { SetProperty(ItemNameProperty, value); }
        }

        /// <summary>
        ///规格型号
        /// </summary>
        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<SelectAsnDetailViewModel>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
            set { SetProperty(ItemSpecificationModelProperty, value); }
        }

        /// <summary>
        ///单位
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<SelectAsnDetailViewModel>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// This is the only view path here that goes two hops, Item and then Unit, so it needs both
        /// the item and its unit to resolve.
        /// </summary>
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
            set { SetProperty(ItemUnitNameProperty, value); }
        }

        /// <summary>
        ///收货数量
        /// </summary>
        [Label("收货数量")]
        public static readonly Property<decimal> QtyProperty = P<SelectAsnDetailViewModel>.Register(e => e.Qty);
        /// <summary>
        /// Received quantity, kept on the row beside UnCreateReturnQty so one row shows both what
        /// arrived and what is still open to return.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        ///未建单可退货数
        /// </summary>
        [Label("未建单可退货数")]
        public static readonly Property<decimal> UnCreateReturnQtyProperty = P<SelectAsnDetailViewModel>.Register(e => e.UnCreateReturnQty);
        /// <summary>
        /// The returnable quantity not yet on a return document is stored on the row; this class
        /// does not derive it from Qty.
        /// </summary>
        public decimal UnCreateReturnQty
        {
            get { return GetProperty(UnCreateReturnQtyProperty); }
            set { SetProperty(UnCreateReturnQtyProperty, value); }
        }

        /// <summary>
        ///采购订单
        /// </summary>
        [Label("采购订单")]
        public static readonly IRefIdProperty PurchaseOrderIdProperty = P<SelectAsnDetailViewModel>.RegisterRefId(e => e.PurchaseOrderId, ReferenceType.Strong);
        /// <summary>
        /// Same id and entity pairing as ItemId, also ReferenceType.Strong; PurchaseOrderNo below
        /// is read through the PurchaseOrder entity this id links.
        /// </summary>
        public double PurchaseOrderId
        {
            get { return (double)GetRefId(PurchaseOrderIdProperty); }
            set { SetRefId(PurchaseOrderIdProperty, value); }
        }

        public static readonly RefEntityProperty<PurchaseOrder> PurchaseOrderProperty = P<SelectAsnDetailViewModel>.RegisterRef(e => e.PurchaseOrder, PurchaseOrderIdProperty);
        public PurchaseOrder PurchaseOrder
        {
            get { return GetRefEntity(PurchaseOrderProperty); }
            set { SetRefEntity(PurchaseOrderProperty, value); }
        }


        /// <summary>
        ///采购订单号
        /// </summary>
        [Label("采购订单号")]
        public static readonly Property<string> PurchaseOrderNoProperty = P<SelectAsnDetailViewModel>.RegisterView(e => e.PurchaseOrderNo, p => p.PurchaseOrder.No);
        /// <summary>
        /// View path p =&gt; p.PurchaseOrder.No, one hop through the order link.
        /// </summary>
        public string PurchaseOrderNo
        {
            get { return GetProperty(PurchaseOrderNoProperty); }
            set { SetProperty(PurchaseOrderNoProperty, value); }
        }

        /// <summary>
        ///采购明细行号
        /// </summary>
        [Label("采购明细行号")]
        public static readonly IRefIdProperty PurchaseOrderDetailIdProperty = P<SelectAsnDetailViewModel>.RegisterRefId(e => e.PurchaseOrderDetailId, ReferenceType.Strong);
        /// <summary>
        /// The third link pair points at the purchase order detail itself, while LineNo above is
        /// this row's own line number.
        /// </summary>
        public double PurchaseOrderDetailId
        {
            get { return (double)GetRefId(PurchaseOrderDetailIdProperty); }
            set { SetRefId(PurchaseOrderDetailIdProperty, value); }
        }

        public static readonly RefEntityProperty<PurchaseOrderDetail> PurchaseOrderDetailProperty = P<SelectAsnDetailViewModel>.RegisterRef(e => e.PurchaseOrderDetail, PurchaseOrderDetailIdProperty);
        public PurchaseOrderDetail PurchaseOrderDetail
        {
            get { return GetRefEntity(PurchaseOrderDetailProperty); }
            set { SetRefEntity(PurchaseOrderDetailProperty, value); }
        }


        /// <summary>
        ///采购订单明细行号
        /// </summary>
        [Label("采购订单明细行号")]
        public static readonly Property<string> PurchaseOrderDetailLineNoProperty = P<SelectAsnDetailViewModel>.RegisterView(e => e.PurchaseOrderDetailLineNo, p => p.PurchaseOrderDetail.LineNo);
        /// <summary>
        /// View path p =&gt; p.PurchaseOrderDetail.LineNo, so the row carries two line numbers: its
        /// own LineNo and the order detail's.
        /// </summary>
        public string PurchaseOrderDetailLineNo
        {
            get { return GetProperty(PurchaseOrderDetailLineNoProperty); }
            set { SetProperty(PurchaseOrderDetailLineNoProperty, value); }
        }

    }
}
