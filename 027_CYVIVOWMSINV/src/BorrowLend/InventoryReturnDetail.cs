/*
 * Defines one line of a return bill and maps it to the INV_RETURN_DTL table. Each line belongs to
 * its return bill through a parent reference. It points back to the lend detail it settles, the
 * item, an optional lot and a storage location. The lot code is a view value read through the lot
 * reference. The source lot, LPN, extension attribute and lend line number are stored as plain
 * text. Qty holds the amount returned on this line and NoReturnQty the amount not yet returned.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Inventory.Commom;
using CYVIVO.Warehouses;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.INV.BorrowLend
{
    /// <summary>
    /// 返还明细
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("返还明细")]
    public class InventoryReturnDetail : BaseBillDetail
    {
        /// <summary>
        /// ReferenceType.Parent marks the return bill as this line's owner, unlike the Normal
        /// references below; the id is a non-nullable double read with GetRefId.
        /// </summary>
        [Label("返还单")]
        public static readonly IRefIdProperty InventoryReturnIdProperty = P<InventoryReturnDetail>.RegisterRefId(a => a.InventoryReturnId, ReferenceType.Parent);
        public double InventoryReturnId
        {
            get { return GetRefId(InventoryReturnIdProperty); }
            set { this.SetRefId(InventoryReturnIdProperty, value); }
        }
        public static readonly RefEntityProperty<InventoryReturn> InventoryReturnProperty = P<InventoryReturnDetail>.RegisterRef(e => e.InventoryReturn, InventoryReturnIdProperty);
        public InventoryReturn InventoryReturn
        {
            get { return GetRefEntity(InventoryReturnProperty); }
            set { this.SetRefEntity(InventoryReturnProperty, value); }
        }

        /// <summary>
        /// Only the id is registered for the lend detail, so this type has no navigation property
        /// to the lend line.
        /// </summary>
        [Label("借货明细")]
        public static readonly IRefIdProperty LendDetailIdProperty = P<InventoryReturnDetail>.RegisterRefId(a => a.LendDetailId, ReferenceType.Normal);
        /// <summary>
        /// 借货明细Id
        /// </summary>
        public double LendDetailId
        {
            get { return GetRefId(LendDetailIdProperty); }
            set { this.SetRefId(LendDetailIdProperty, value); }
        }

        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<InventoryReturnDetail>.RegisterRefId(a => a.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<InventoryReturnDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        [Label("批次")]
        public static readonly IRefIdProperty LotIdProperty = P<InventoryReturnDetail>.RegisterRefId(a => a.LotId, ReferenceType.Normal);
        /// <summary>
        /// Nullable, so a line can have no lot, while ItemId and StorageLocationId are
        /// non-nullable.
        /// </summary>
        public double? LotId
        {
            get { return GetRefNullableId(LotIdProperty); }
            set { this.SetRefNullableId(LotIdProperty, value); }
        }
        public static readonly RefEntityProperty<Lot> LotProperty = P<InventoryReturnDetail>.RegisterRef(e => e.Lot, LotIdProperty);
        public Lot Lot
        {
            get { return GetRefEntity(LotProperty); }
            set { this.SetRefEntity(LotProperty, value); }
        }

        /// <summary>
        /// Registered as a view of Lot.Code, so the value comes through the lot reference and the
        /// property has only a getter.
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<InventoryReturnDetail>.RegisterView(e => e.LotCode, p => p.Lot.Code);
        /// <summary>
        /// 批次号
        /// </summary>
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
        }

        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<InventoryReturnDetail>.RegisterRefId(a => a.StorageLocationId, ReferenceType.Normal);
        /// <summary>
        /// Non-nullable id with no entity property registered, so only the location id is available
        /// on this type.
        /// </summary>
        public double StorageLocationId
        {
            get { return GetRefId(StorageLocationIdProperty); }
            set { this.SetRefId(StorageLocationIdProperty, value); }
        }

        /// <summary>
        /// The lend line number is stored as text on the return line rather than read through
        /// LendDetailId.
        /// </summary>
        [Label("借货行号")]
        public static readonly Property<string> LendLineNoProperty = P<InventoryReturnDetail>.Register(e => e.LendLineNo);
        /// <summary>
        /// 借货行号
        /// </summary>
        public string LendLineNo
        {
            get { return GetProperty(LendLineNoProperty); }
            set { SetProperty(LendLineNoProperty, value); }
        }

        /// <summary>
        /// The extension attribute value and its display name are stored as two separate text
        /// columns.
        /// </summary>
        [Label("扩展属性")]
        public static readonly Property<string> ItemExtPropProperty = P<InventoryReturnDetail>.Register(e => e.ItemExtProp);
        /// <summary>
        /// 扩展属性
        /// </summary>
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        [Label("扩展属性名称")]
        public static readonly Property<string> ItemExtPropNameProperty = P<InventoryReturnDetail>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 扩展属性名称
        /// </summary>
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// Free text labelled as the original lot, kept apart from the LotId reference and the
        /// LotCode view.
        /// </summary>
        [Label("原批次")]
        public static readonly Property<string> SourceLotProperty = P<InventoryReturnDetail>.Register(e => e.SourceLot);
        /// <summary>
        /// 原批次
        /// </summary>
        public string SourceLot
        {
            get { return GetProperty(SourceLotProperty); }
            set { SetProperty(SourceLotProperty, value); }
        }

        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<InventoryReturnDetail>.Register(e => e.Lpn);
        /// <summary>
        /// LPN
        /// </summary>
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
            set { SetProperty(LpnProperty, value); }
        }

        [Label("返还数量")]
        public static readonly Property<decimal> QtyProperty = P<InventoryReturnDetail>.Register(e => e.Qty);
        /// <summary>
        /// 返还数量
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// Stored as its own column rather than derived from Qty here, so nothing in this type
        /// keeps the two in step.
        /// </summary>
        [Label("未返还数量")]
        public static readonly Property<decimal> NoReturnQtyProperty = P<InventoryReturnDetail>.Register(e => e.NoReturnQty);
        /// <summary>
        /// 未返还数量
        /// </summary>
        public decimal NoReturnQty
        {
            get { return GetProperty(NoReturnQtyProperty); }
            set { SetProperty(NoReturnQtyProperty, value); }
        }

        /// <summary>
        /// Plain bool labelled as whether the return goes in as new stock.
        /// </summary>
        [Label("是否新入库")]
        public static readonly Property<bool> IsNewReturnProperty = P<InventoryReturnDetail>.Register(e => e.IsNewReturn);
        /// <summary>
        /// 是否新入库
        /// </summary>
        public bool IsNewReturn
        {
            get { return GetProperty(IsNewReturnProperty); }
            set { SetProperty(IsNewReturnProperty, value); }
        }

    }

    internal class InventoryReturnDetailConfig : EntityConfig<InventoryReturnDetail>
    {
        protected override void ConfigMeta()
        {
            // Binds InventoryReturnDetail to INV_RETURN_DTL; MapAllProperties maps every
            // registered property rather than a chosen subset.
            Meta.MapTable("INV_RETURN_DTL").MapAllProperties();
        }
    }
}
