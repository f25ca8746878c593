/*
 * Defines one line of a lend order as a child entity, plus a mapping class that stores it in table
 * INV_LEND_DTL. Each line holds its own editable data: quantity, expected return date, returned
 * quantity, finished flag and extension-property text. It also holds ids for a lend requirement,
 * an item, a lot/LPN onhand record and the parent InventoryLend. The remaining properties are
 * read-only views, each reading a value through one of those references. Item code, name,
 * specification and unit come from Item. Lot, location, LPN and available quantity come from
 * LotLpnOnhand. State, number, lender, department, date and warehouse come from the parent order.
 * The view values therefore depend on those id properties pointing at existing records.
 */
namespace CYVIVO.WMS.INV.BorrowLend
{
    using System;
    using CYVIVO.ObjectModel;
    using CYVIVO.Core;
    using CYVIVO.MetaModel;
    using CYVIVO.Domain;
    using CYVIVO.WMS.Common;
    using CYVIVO.Inventory;
    using CYVIVO.Inventory.Onhands;

    /// <summary>
    /// 借出明细
    /// </summary>
    [Serializable]
    [Label("借货明细")]
    [ChildEntity]
    [DisplayMember(nameof(LineNo))]
    public class InventoryLendDetail : BaseBillDetail
    {
        #region 属性

        /// <summary>
        /// Required marks the lent quantity as mandatory. Nothing in this class compares it with
        /// AvailableQty or ReturnQty.
        /// </summary>
        [Label("借出数量")]
        [Required]
        public static readonly Property<decimal> QtyProperty = P<InventoryLendDetail>.Register(e => e.Qty);
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// The type is DateTime? but the property is also marked Required. The nullable type lets a
        /// new line start with no date, while the attribute marks the date as needed.
        /// </summary>
        [Label("预计返还日期")]
        [Required]
        public static readonly Property<DateTime?> ExpectReturnDateProperty = P<InventoryLendDetail>.Register(e => e.ExpectReturnDate);
        public DateTime? ExpectReturnDate
        {
            get { return GetProperty(ExpectReturnDateProperty); }
            set { SetProperty(ExpectReturnDateProperty, value); }
        }

        /// <summary>
        /// Has no Required attribute. A line starts with the decimal default of 0 returned until it
        /// is set.
        /// </summary>
        [Label("已返还数量")]
        public static readonly Property<decimal> ReturnQtyProperty = P<InventoryLendDetail>.Register(e => e.ReturnQty);
        public decimal ReturnQty
        {
            get { return GetProperty(ReturnQtyProperty); }
            set { SetProperty(ReturnQtyProperty, value); }
        }

        /// <summary>
        /// A plain flag. Nothing in this class sets it from ReturnQty or Qty.
        /// </summary>
        [Label("已完工")]
        public static readonly Property<bool> IsFinishProperty = P<InventoryLendDetail>.Register(e => e.IsFinish);
        public bool IsFinish
        {
            get { return GetProperty(IsFinishProperty); }
            set { SetProperty(IsFinishProperty, value); }
        }

        /// <summary>
        /// Unlike the criterion's ids, this id and the ones below are non-nullable double. A line
        /// therefore always carries a numeric id for each reference.
        /// </summary>
        public static readonly IRefIdProperty LendRequireIdProperty = P<InventoryLendDetail>.RegisterRefId(a => a.LendRequireId, ReferenceType.Normal);
        public double LendRequireId
        {
            get { return GetRefId(LendRequireIdProperty); }
            set { this.SetRefId(LendRequireIdProperty, value); }
        }
        public static readonly RefEntityProperty<LendRequire> LendRequireProperty = P<InventoryLendDetail>.RegisterRef(e => e.LendRequire, LendRequireIdProperty);
        public LendRequire LendRequire
        {
            get { return GetRefEntity(LendRequireProperty); }
            set { this.SetRefEntity(LendRequireProperty, value); }
        }

        /// <summary>
        /// ItemProperty below is built on this id. The ItemCode, ItemName, ItemSpecificationModel
        /// and ItemUnitName views read through that reference.
        /// </summary>
        [Label("物料编码")]
        public static readonly IRefIdProperty ItemIdProperty = P<InventoryLendDetail>.RegisterRefId(a => a.ItemId, ReferenceType.Normal);
        public double ItemId
        {
            get { return GetRefId(ItemIdProperty); }
            set { this.SetRefId(ItemIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Items.Item> ItemProperty = P<InventoryLendDetail>.RegisterRef(e => e.Item, ItemIdProperty);
        public CYVIVO.Items.Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { this.SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// Links the line to an onhand record. LotId, LotCode, the storage location views, Lpn and
        /// AvailableQty are all read through this reference.
        /// </summary>
        public static readonly IRefIdProperty LotLpnOnhandIdProperty = P<InventoryLendDetail>.RegisterRefId(a => a.LotLpnOnhandId, ReferenceType.Normal);
        public double LotLpnOnhandId
        {
            get { return GetRefId(LotLpnOnhandIdProperty); }
            set { this.SetRefId(LotLpnOnhandIdProperty, value); }
        }
        public static readonly RefEntityProperty<CYVIVO.Inventory.Onhands.LotLpnOnhand> LotLpnOnhandProperty = P<InventoryLendDetail>.RegisterRef(e => e.LotLpnOnhand, LotLpnOnhandIdProperty);
        public CYVIVO.Inventory.Onhands.LotLpnOnhand LotLpnOnhand
        {
            get { return GetRefEntity(LotLpnOnhandProperty); }
            set { this.SetRefEntity(LotLpnOnhandProperty, value); }
        }

        /// <summary>
        /// ReferenceType.Parent, unlike the Normal references above, marks InventoryLend as the
        /// owner of this child line. The order-level views further down read through this
        /// reference.
        /// </summary>
        public static readonly IRefIdProperty InventoryLendIdProperty = P<InventoryLendDetail>.RegisterRefId(a => a.InventoryLendId, ReferenceType.Parent);
        public double InventoryLendId
        {
            get { return GetRefId(InventoryLendIdProperty); }
            set { this.SetRefId(InventoryLendIdProperty, value); }
        }
        public static readonly RefEntityProperty<InventoryLend> InventoryLendProperty = P<InventoryLendDetail>.RegisterRef(e => e.InventoryLend, InventoryLendIdProperty);
        public InventoryLend InventoryLend
        {
            get { return GetRefEntity(InventoryLendProperty); }
            set { this.SetRefEntity(InventoryLendProperty, value); }
        }

        /// <summary>
        /// MaxLength(120) is the property's rule, while the config class below sets this column's
        /// length to 480 separately. Keep both in mind when changing either one.
        /// </summary>
        [Label("物料扩展属性")]
        [MaxLength(120)]
        public static readonly Property<string> ItemExtPropProperty = P<InventoryLendDetail>.Register(e => e.ItemExtProp);
        public string ItemExtProp
        {
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        [Label("物料扩展属性名称")]
        [MaxLength(500)]
        public static readonly Property<string> ItemExtPropNameProperty = P<InventoryLendDetail>.Register(e => e.ItemExtPropName);
        public string ItemExtPropName
        {
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// RegisterView gives a property whose value is taken from the lambda path, here Item.Code.
        /// No setter is declared, so the value is changed by pointing ItemId at another item.
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<InventoryLendDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<InventoryLendDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        [Label("规格型号")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<InventoryLendDetail>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }

        /// <summary>
        /// The path crosses two references, Item then Unit, so the value depends on both being
        /// present.
        /// </summary>
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<InventoryLendDetail>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
        }

        /// <summary>
        /// The lot id is read from the onhand record, not stored as a separate reference on this
        /// line.
        /// </summary>
        public static readonly Property<double> LotIdProperty = P<InventoryLendDetail>.RegisterView(e => e.LotId, p => p.LotLpnOnhand.LotId);
        public double LotId
        {
            get { return GetProperty(LotIdProperty); }
        }
        [Label("批次")]
        public static readonly Property<string> LotCodeProperty = P<InventoryLendDetail>.RegisterView(e => e.LotCode, p => p.LotLpnOnhand.LotCode);
        public string LotCode
        {
            get { return GetProperty(LotCodeProperty); }
        }

        public static readonly Property<double> StorageLocationIdProperty = P<InventoryLendDetail>.RegisterView(e => e.StorageLocationId, p => p.LotLpnOnhand.StorageLocationId);
        public double StorageLocationId
        {
            get { return GetProperty(StorageLocationIdProperty); }
        }

        [Label("库位")]
        public static readonly Property<string> StorageLocationCodeProperty = P<InventoryLendDetail>.RegisterView(e => e.StorageLocationCode, p => p.LotLpnOnhand.StorageLocation.Code);
        public string StorageLocationCode
        {
            get { return GetProperty(StorageLocationCodeProperty); }
        }

        [Label("库位名称")]
        public static readonly Property<string> StorageLocationNameProperty = P<InventoryLendDetail>.RegisterView(e => e.StorageLocationName, p => p.LotLpnOnhand.StorageLocation.Name);
        public string StorageLocationName
        {
            get { return GetProperty(StorageLocationNameProperty); }
        }

        [Label("LPN")]
        public static readonly Property<string> LpnProperty = P<InventoryLendDetail>.RegisterView(e => e.Lpn, p => p.LotLpnOnhand.Lpn);
        public string Lpn
        {
            get { return GetProperty(LpnProperty); }
        }

        /// <summary>
        /// Mirrors the onhand record's AvailableQty through the reference, so it shows that
        /// record's figure. It is not a value kept on this line.
        /// </summary>
        [Label("可用数量")]
        public static readonly Property<decimal> AvailableQtyProperty = P<InventoryLendDetail>.RegisterView(e => e.AvailableQty, p => p.LotLpnOnhand.AvailableQty);
        public decimal AvailableQty
        {
            get { return GetProperty(AvailableQtyProperty); }
        }

        /// <summary>
        /// The state is the parent order's state. Every line of one order shows the same value, and
        /// it can only be changed on the InventoryLend.
        /// </summary>
        [Label("单据状态")]
        public static readonly Property<LendState> LendStateProperty = P<InventoryLendDetail>.RegisterView(e => e.LendState, p => p.InventoryLend.LendState);
        public LendState LendState
        {
            get { return GetProperty(LendStateProperty); }
        }

        [Label("单号")]
        public static readonly Property<string> InvLendNoProperty = P<InventoryLendDetail>.RegisterView(e => e.InvLendNo, p => p.InventoryLend.No);
        public string InvLendNo
        {
            get { return GetProperty(InvLendNoProperty); }
        }

        [Label("借出人")]
        public static readonly Property<string> InvLenderProperty = P<InventoryLendDetail>.RegisterView(e => e.InvLender, p => p.InventoryLend.Lender);
        public string InvLender
        {
            get { return GetProperty(InvLenderProperty); }
        }

        [Label("借出部门")]
        public static readonly Property<string> EnterpriseNameProperty = P<InventoryLendDetail>.RegisterView(e => e.EnterpriseName, p => p.InventoryLend.Enterprise.Name);
        public string EnterpriseName
        {
            get { return GetProperty(EnterpriseNameProperty); }
        }

        /// <summary>
        /// Declared as non-nullable DateTime and read from the parent's LendDate. It shows the
        /// order's date, not a date per line.
        /// </summary>
        [Label("借出时间")]
        public static readonly Property<DateTime> InvLendDateProperty = P<InventoryLendDetail>.RegisterView(e => e.InvLendDate, p => p.InventoryLend.LendDate);
        public DateTime InvLendDate
        {
            get { return GetProperty(InvLendDateProperty); }
        }

        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<InventoryLendDetail>.RegisterView(e => e.WarehouseCode, p => p.InventoryLend.Warehouse.Code);
        public string WarehouseCode
        {
            get { return GetProperty(WarehouseCodeProperty); }
        }

        [Label("仓库名称")]
        public static readonly Property<string> WarehouseNameProperty = P<InventoryLendDetail>.RegisterView(e => e.WarehouseName, p => p.InventoryLend.Warehouse.Name);
        public string WarehouseName
        {
            get { return GetProperty(WarehouseNameProperty); }
        }

        #endregion

        #region 构造函数

        public InventoryLendDetail() { }
        #endregion
    }

    /// <summary>
    /// Internal class holding the storage configuration for InventoryLendDetail.
    /// </summary>
    internal class InventoryLendDetailConfig : EntityConfig<InventoryLendDetail>
    {
        protected override void ConfigMeta()
        {
            // MapAllProperties maps the properties to columns of INV_LEND_DTL in one call. The two
            // calls below then set lengths for the extension-property columns.
            Meta.MapTable("INV_LEND_DTL").MapAllProperties();
            // Sets the ItemExtProp column length to 480 and the ItemExtPropName column length to
            // 2000. These are separate from the MaxLength values of 120 and 500 on the properties.
            Meta.Property(InventoryLendDetail.ItemExtPropProperty).ColumnMeta.HasLength(480);
            Meta.Property(InventoryLendDetail.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);
            // Phantom support is switched on for this entity as the last step of the mapping.
            Meta.EnablePhantoms();
        }
    }
}
