/*
 * Child entity that records one serial number inside a gift pack. Each row ties a pack label and a
 * child serial to a sale-out shipping order (its parent), a shipping order detail, an order
 * assignment and, optionally, an item. Read-only view properties expose the child item's code,
 * name and specification and the shipping order number. GiftPackChildSnController queries these
 * rows by PackLabel or ShippingOrderId and saves them in bulk. The config maps them to
 * MES_GIFT_PACK_CHILD_SN and enables phantoms and the inventory organisation.
 */
using System;
using CYVIVO.CSM.Customers;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Items;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Shipment;
using CYVIVO.WMS.Shipment.Shipment;

namespace CYVIVO.WMS.Shipment.Shipment
{
    /// <summary>
    /// 礼包出货子项序列号
    /// </summary>
    [Serializable]
    [ChildEntity, ObjectModel.Label("礼包子项序列号")]
    public class GiftPackChildSn : DataEntity
    {
        #region 属性定义

        /// <summary>
        /// ReferenceType.Parent marks SaleOutSO as the parent of this child entity. The other
        /// references here are Normal.
        /// </summary>
        [Label("销售出库单")]
        public static readonly IRefIdProperty ShippingOrderIdProperty = P<GiftPackChildSn>.RegisterRefId(e => e.ShippingOrderId, ReferenceType.Parent);
        public double ShippingOrderId
        {
            get { return (double)GetRefId(ShippingOrderIdProperty); }
            set { SetRefId(ShippingOrderIdProperty, value); }
        }

        /// <summary>
        /// SaleOutSO is named by its namespace path. ShippingOrder and ShippingOrderId share
        /// ShippingOrderIdProperty, so setting either one sets the stored id.
        /// </summary>
        public static readonly RefEntityProperty<WMS.Shipment.SaleOutSO> ShippingOrderProperty = P<GiftPackChildSn>.RegisterRef(e => e.ShippingOrder, ShippingOrderIdProperty);
        public WMS.Shipment.SaleOutSO ShippingOrder
        {
            get { return GetRefEntity(ShippingOrderProperty); }
            set { SetRefEntity(ShippingOrderProperty, value); }
        }

        /// <summary>
        /// The detail and assignment ids are non-nullable doubles cast from GetRefId, so each row
        /// is expected to carry both. Only ChildItemId below is nullable.
        /// </summary>
        [Label("销售出库单明细")]
        public static readonly IRefIdProperty ShippingOrderDetailIdProperty = P<GiftPackChildSn>.RegisterRefId(e => e.ShippingOrderDetailId, ReferenceType.Normal);
        public double ShippingOrderDetailId
        {
            get { return (double)GetRefId(ShippingOrderDetailIdProperty); }
            set { SetRefId(ShippingOrderDetailIdProperty, value); }
        }

        public static readonly RefEntityProperty<ShippingOrderDetail> ShippingOrderDetailProperty = P<GiftPackChildSn>.RegisterRef(e => e.ShippingOrderDetail, ShippingOrderDetailIdProperty);
        public ShippingOrderDetail ShippingOrderDetail
        {
            get { return GetRefEntity(ShippingOrderDetailProperty); }
            set { SetRefEntity(ShippingOrderDetailProperty, value); }
        }

        [Label("订单分配")]
        public static readonly IRefIdProperty ShippingOrderAssignIdProperty = P<GiftPackChildSn>.RegisterRefId(e => e.ShippingOrderAssignId, ReferenceType.Normal);
        public double ShippingOrderAssignId
        {
            get { return (double)GetRefId(ShippingOrderAssignIdProperty); }
            set { SetRefId(ShippingOrderAssignIdProperty, value); }
        }

        public static readonly RefEntityProperty<ShippingOrderAssign> ShippingOrderAssignProperty = P<GiftPackChildSn>.RegisterRef(e => e.ShippingOrderAssign, ShippingOrderAssignIdProperty);
        public ShippingOrderAssign ShippingOrderAssign
        {
            get { return GetRefEntity(ShippingOrderAssignProperty); }
            set { SetRefEntity(ShippingOrderAssignProperty, value); }
        }

        /// <summary>
        /// Required and limited to 80 characters. GetByPackLabel and GetByPackLabels match on this
        /// value exactly, and many child serial rows can share one pack label.
        /// </summary>
        [Label("礼包标签号")]
        [Required, MaxLength(80)]
        public static readonly Property<string> PackLabelProperty = P<GiftPackChildSn>.Register(e => e.PackLabel);
        public string PackLabel
        {
            get { return GetProperty(PackLabelProperty); }
            set { SetProperty(PackLabelProperty, value); }
        }

        /// <summary>
        /// Also required, with an 80-character limit. Nothing in this entity stops the same ChildSn
        /// from appearing on more than one row.
        /// </summary>
        [Label("子项序列号")]
        [Required, MaxLength(80)]
        public static readonly Property<string> ChildSnProperty = P<GiftPackChildSn>.Register(e => e.ChildSn);
        public string ChildSn
        {
            get { return GetProperty(ChildSnProperty); }
            set { SetProperty(ChildSnProperty, value); }
        }

        [Label("子项物料")]
        public static readonly IRefIdProperty ChildItemIdProperty = P<GiftPackChildSn>.RegisterRefId(e => e.ChildItemId, ReferenceType.Normal);
        /// <summary>
        /// Nullable, so a child serial can be saved without an item. The ChildItem views below then
        /// have no item to read from.
        /// </summary>
        public double? ChildItemId
        {
            get { return GetRefNullableId(ChildItemIdProperty); }
            set { SetRefNullableId(ChildItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ChildItemProperty = P<GiftPackChildSn>.RegisterRef(e => e.ChildItem, ChildItemIdProperty);
        public Item ChildItem
        {
            get { return GetRefEntity(ChildItemProperty); }
            set { SetRefEntity(ChildItemProperty, value); }
        }

        [Label("子项物料编码")]
        public static readonly Property<string> ChildItemCodeProperty =
            P<GiftPackChildSn>.RegisterView(e => e.ChildItemCode, p => p.ChildItem.Code);
        public string ChildItemCode
        {
            get { return GetProperty(ChildItemCodeProperty); }
        }

        [Label("子项物料名称")]
        public static readonly Property<string> ChildItemNameProperty =
            P<GiftPackChildSn>.RegisterView(e => e.ChildItemName, p => p.ChildItem.Name);
        public string ChildItemName
        {
            get { return GetProperty(ChildItemNameProperty); }
        }

        [Label("子项规格型号")]
        public static readonly Property<string> ChildItemSpecificationModelProperty =
            P<GiftPackChildSn>.RegisterView(e => e.ChildItemSpecificationModel, p => p.ChildItem.SpecificationModel);
        public string ChildItemSpecificationModel
        {
            get { return GetProperty(ChildItemSpecificationModelProperty); }
        }

        [Label("销售出库单号")]
        public static readonly Property<string> ShippingOrderNoProperty =
            P<GiftPackChildSn>.RegisterView(e => e.ShippingOrderNo, p => p.ShippingOrder.No);
        public string ShippingOrderNo
        {
            get { return GetProperty(ShippingOrderNoProperty); }
        }

        #endregion 属性定义
    }

    /// <summary>
    /// Besides the table mapping and the phantoms that CutingItemConfig also enables, this config
    /// calls EnableInvOrg.
    /// </summary>
    internal class GiftPackChildSnConfig : EntityConfig<GiftPackChildSn>
    {
        /// <summary>
        /// 配置元数据。
        /// </summary>
        protected override void ConfigMeta()
        {
            Meta.MapTable("MES_GIFT_PACK_CHILD_SN").MapAllProperties();
            Meta.EnablePhantoms();
            Meta.EnableInvOrg();
        }
    }
}
