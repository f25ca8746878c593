/*
 * Defines an inventory move detail line. Its values are kept in framework-managed properties
 * registered through P<InventoryMoveDetail> and accessed with GetProperty/SetProperty and the
 * reference-id helpers. Each link (lot, item, on-hand record, source and target location, parent
 * move) pairs an id property with an entity property registered from it. View properties read
 * codes, names and flags along those links. InventoryMoveDetailConfig maps the entity to table
 * INV_MOVE_DTL without Flag and widens two text columns. InventoryMoveDetailComparer treats two
 * details as one when target LPN, target location id and on-hand id all match, which suits set or
 * Distinct de-duplication.
 */
using System;
using System.Collections.Generic;
using CYVIVO.Core.Enums;
using CYVIVO.Domain;
using CYVIVO.Inventory.Commom;
using CYVIVO.Inventory.Onhands;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Warehouses;
using CYVIVO.WMS.INV;
using CYVIVO.WMS.Common;

namespace CYVIVO.WMS.INV.Move
{
    /// <summary>
    /// 库存移动明细Model
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("库存移动明细")]
    [DisplayMember("Id")]
    public partial class InventoryMoveDetail : BaseBillDetail
    {
        /// <summary>
        /// 目标LPN
        /// </summary>
        [MaxLength(80)]
        [Label("目标LPN")]
        public static readonly Property<string> TargetLpnProperty = P<InventoryMoveDetail>.Register(e => e.TargetLpn);
        /// <summary>
        /// 目标LPN
        /// </summary>
        public string TargetLpn
        {
            // The value is held in the entity's property store under TargetLpnProperty, not in a
            // field; every stored member below uses this same get/set pattern with its own static
            // property object.
            get { return GetProperty(TargetLpnProperty); }
            set { SetProperty(TargetLpnProperty, value); }
        }

        /// <summary>
        /// 移动数量
        /// </summary>
        [Label("移动数量")]
        public static readonly Property<decimal> QtyProperty = P<InventoryMoveDetail>.Register(e => e.Qty);
        /// <summary>
        /// 移动数量
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }

        /// <summary>
        /// 批次
        /// </summary>
        [Label("批次")]
        public static readonly IRefIdProperty LotIdProperty = P<InventoryMoveDetail>.RegisterRefId(e => e.LotId, ReferenceType.Lookup);

        /// <summary>
        /// 批次
        /// </summary>
        public double LotId
        {
            // GetRefId returns an untyped id that is cast to double here, so the lot id is read as
            // a plain double, unlike the nullable TargetLocationId further down.
            get { return (double)GetRefId(LotIdProperty); }
            set { SetRefId(LotIdProperty, value); }
        }

        /// <summary>
        /// 批次
        /// </summary>
        public static readonly RefEntityProperty<Lot> LotProperty = P<InventoryMoveDetail>.RegisterRef(e => e.Lot, LotIdProperty);

        /// <summary>
        /// 批次
        /// </summary>
        public Lot Lot
        {
            // Reads the Lot entity through LotProperty, which was registered against
            // LotIdProperty, so the entity and the id above describe the same reference.
            get { return GetRefEntity(LotProperty); }
            set { SetRefEntity(LotProperty, value); }
        }

        /// <summary>
        /// 来源LPN
        /// </summary>
        [MaxLength(80)]
        [Label("来源LPN")]
        public static readonly Property<string> SourceLpnProperty = P<InventoryMoveDetail>.Register(e => e.SourceLpn);
        /// <summary>
        /// 来源LPN
        /// </summary>
        public string SourceLpn
        {
            get { return GetProperty(SourceLpnProperty); }
            set { SetProperty(SourceLpnProperty, value); }
        }

        /// <summary>
        /// 可用数量
        /// </summary>
        [Label("可用数量")]
        public static readonly Property<decimal> AvailableQtyProperty = P<InventoryMoveDetail>.Register(e => e.AvailableQty);
        /// <summary>
        /// 可用数量
        /// </summary>
        public decimal AvailableQty
        {
            get { return GetProperty(AvailableQtyProperty); }
            set { SetProperty(AvailableQtyProperty, value); }
        }

        /// <summary>
        /// 项目
        /// </summary>
        [MaxLength(80)]
        [Label("项目")]
        public static readonly Property<string> ProjectNoProperty = P<InventoryMoveDetail>.Register(e => e.ProjectNo);
        /// <summary>
        /// 项目
        /// </summary>
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }

        /// <summary>
        /// 任务号
        /// </summary>
        [Label("任务号")]
        public static readonly Property<string> TaskNoProperty = P<InventoryMoveDetail>.Register(e => e.TaskNo);
        /// <summary>
        /// 任务号
        /// </summary>
        public string TaskNo
        {
            // TaskNoProperty has no MaxLength attribute, unlike the other string fields such as
            // SourceLpn and StorerCode.
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }

        /// <summary>
        /// 货主
        /// </summary>
        [MaxLength(80)]
        [Label("货主")]
        public static readonly Property<string> StorerCodeProperty = P<InventoryMoveDetail>.Register(e => e.StorerCode);
        /// <summary>
        /// 货主
        /// </summary>
        public string StorerCode
        {
            get { return GetProperty(StorerCodeProperty); }
            set { SetProperty(StorerCodeProperty, value); }
        }

        /// <summary>
        /// 库存状态
        /// </summary>
        [Label("库存状态")]
        public static readonly Property<OnhandState> OnhandStateProperty = P<InventoryMoveDetail>.Register(e => e.OnhandState);
        /// <summary>
        /// 库存状态
        /// </summary>
        public OnhandState OnhandState
        {
            get { return GetProperty(OnhandStateProperty); }
            set { SetProperty(OnhandStateProperty, value); }
        }

        /// <summary>
        /// 库存状态名称
        /// </summary>
        public string OnhandStateName
        {
            // The label text is derived from the current OnhandState on every read; there is no
            // registered property and no setter, so it cannot be assigned directly.
            get { return OnhandState.ToLabel(); }
        }

        /// <summary>
        /// 已分配数量
        /// </summary>
        [Label("已分配数量")]
        public static readonly Property<decimal> AllottedQtyProperty = P<InventoryMoveDetail>.Register(e => e.AllottedQty);
        /// <summary>
        /// 已分配数量
        /// </summary>
        public decimal AllottedQty
        {
            get { return GetProperty(AllottedQtyProperty); }
            set { SetProperty(AllottedQtyProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly IRefIdProperty ItemIdProperty = P<InventoryMoveDetail>.RegisterRefId(e => e.ItemId, ReferenceType.Lookup);

        /// <summary>
        /// 物料
        /// </summary>
        [Label("物料")]
        public double ItemId
        {
            // Here the Label attribute sits on this instance property, not on ItemIdProperty as
            // with the other ids.
            get { return (double)GetRefId(ItemIdProperty); }
            set { SetRefId(ItemIdProperty, value); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        public static readonly RefEntityProperty<Item> ItemProperty = P<InventoryMoveDetail>.RegisterRef(e => e.Item, ItemIdProperty);

        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        /// <summary>
        /// 行状态
        /// </summary>
        [Label("行状态")]
        public static readonly Property<InvState> InvStateProperty = P<InventoryMoveDetail>.Register(e => e.InvState);
        /// <summary>
        /// 行状态
        /// </summary>
        public InvState InvState
        {
            get { return GetProperty(InvStateProperty); }
            set { SetProperty(InvStateProperty, value); }
        }

        /// <summary>
        /// 库存明细
        /// </summary>
        [Label("库存明细")]
        public static readonly IRefIdProperty LotLpnOnhandIdProperty = P<InventoryMoveDetail>.RegisterRefId(e => e.LotLpnOnhandId, ReferenceType.Lookup);

        /// <summary>
        /// 库存明细
        /// </summary>
        public double LotLpnOnhandId
        {
            // This on-hand id is one of the three keys that InventoryMoveDetailComparer uses to
            // decide whether two details are the same.
            get { return (double)GetRefId(LotLpnOnhandIdProperty); }
            set { SetRefId(LotLpnOnhandIdProperty, value); }
        }

        /// <summary>
        /// 库存明细
        /// </summary>
        public static readonly RefEntityProperty<LotLpnOnhand> LotLpnOnhandProperty = P<InventoryMoveDetail>.RegisterRef(e => e.LotLpnOnhand, LotLpnOnhandIdProperty);

        /// <summary>
        /// 库存明细
        /// </summary>
        public LotLpnOnhand LotLpnOnhand
        {
            get { return GetRefEntity(LotLpnOnhandProperty); }
            set { SetRefEntity(LotLpnOnhandProperty, value); }
        }

        /// <summary>
        /// 来源库位
        /// </summary>
        [Label("来源库位")]
        public static readonly IRefIdProperty SourceLocationIdProperty = P<InventoryMoveDetail>.RegisterRefId(e => e.SourceLocationId, ReferenceType.Lookup);

        /// <summary>
        /// 来源库位
        /// </summary>
        public double SourceLocationId
        {
            get { return (double)GetRefId(SourceLocationIdProperty); }
            set { SetRefId(SourceLocationIdProperty, value); }
        }

        /// <summary>
        /// 来源库位
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> SourceLocationProperty = P<InventoryMoveDetail>.RegisterRef(e => e.SourceLocation, SourceLocationIdProperty);

        /// <summary>
        /// 来源库位
        /// </summary>
        public StorageLocation SourceLocation
        {
            get { return GetRefEntity(SourceLocationProperty); }
            set { SetRefEntity(SourceLocationProperty, value); }
        }

        /// <summary>
        /// 目标库位
        /// </summary>
        [Label("目标库位")]
        public static readonly IRefIdProperty TargetLocationIdProperty = P<InventoryMoveDetail>.RegisterRefId(e => e.TargetLocationId, ReferenceType.Lookup);

        /// <summary>
        /// 目标库位
        /// </summary>
        public double? TargetLocationId
        {
            // Uses the nullable reference-id calls, so a detail with no target location reads null
            // here; the comparer's == on double? treats two nulls as matching.
            get { return (double?)GetRefNullableId(TargetLocationIdProperty); }
            set { SetRefNullableId(TargetLocationIdProperty, value); }
        }

        /// <summary>
        /// 目标库位
        /// </summary>
        public static readonly RefEntityProperty<StorageLocation> TargetLocationProperty = P<InventoryMoveDetail>.RegisterRef(e => e.TargetLocation, TargetLocationIdProperty);

        /// <summary>
        /// 目标库位
        /// </summary>
        public StorageLocation TargetLocation
        {
            get { return GetRefEntity(TargetLocationProperty); }
            set { SetRefEntity(TargetLocationProperty, value); }
        }

        /// <summary>
        /// 库存移动
        /// </summary>
        [Label("库存移动")]
        public static readonly IRefIdProperty InventoryMoveIdProperty = P<InventoryMoveDetail>.RegisterRefId(e => e.InventoryMoveId, ReferenceType.Reference);

        /// <summary>
        /// 库存移动
        /// </summary>
        public double InventoryMoveId
        {
            // InventoryMoveIdProperty is registered with ReferenceType.Reference, the only id in
            // this class not registered as Lookup; it links the detail to its parent
            // InventoryMove, which several view properties below read through.
            get { return (double)GetRefId(InventoryMoveIdProperty); }
            set { SetRefId(InventoryMoveIdProperty, value); }
        }

        /// <summary>
        /// 库存移动
        /// </summary>
        public static readonly RefEntityProperty<InventoryMove> InventoryMoveProperty = P<InventoryMoveDetail>.RegisterRef(e => e.InventoryMove, InventoryMoveIdProperty);

        /// <summary>
        /// 库存移动
        /// </summary>
        public InventoryMove InventoryMove
        {
            get { return GetRefEntity(InventoryMoveProperty); }
            set { SetRefEntity(InventoryMoveProperty, value); }
        }

        /// <summary>
        /// UI标识
        /// </summary>
        public static readonly Property<bool> FlagProperty = P<InventoryMoveDetail>.Register(e => e.Flag);
        /// <summary>
        /// UI标识
        /// </summary>
        public bool Flag
        {
            // FlagProperty is excluded from the table mapping in InventoryMoveDetailConfig, so
            // this value exists only on the loaded object and is not stored with the row.
            get { return GetProperty(FlagProperty); }
            set { SetProperty(FlagProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性Code
        /// </summary>
        [Label("物料扩展属性")]
        [MaxLength(120)]
        public static readonly Property<string> ItemExtPropProperty = P<InventoryMoveDetail>.Register(e => e.ItemExtProp);
        /// <summary>
        /// 物料扩展属性Code
        /// </summary>
        public string ItemExtProp
        {
            // The MaxLength(120) declared on ItemExtPropProperty differs from the 480 column width
            // that InventoryMoveDetailConfig sets for this property.
            get { return GetProperty(ItemExtPropProperty); }
            set { SetProperty(ItemExtPropProperty, value); }
        }

        /// <summary>
        /// 物料扩展属性值(JSON:属性Code、属性值)
        /// </summary>
        [Label("物料扩展属性")]
        [MaxLength(500)]
        public static readonly Property<string> ItemExtPropNameProperty = P<InventoryMoveDetail>.Register(e => e.ItemExtPropName);
        /// <summary>
        /// 物料扩展属性值(JSON:属性Code、属性值)
        /// </summary>
        public string ItemExtPropName
        {
            // Declared with MaxLength(500), while InventoryMoveDetailConfig gives the column a
            // length of 2000.
            get { return GetProperty(ItemExtPropNameProperty); }
            set { SetProperty(ItemExtPropNameProperty, value); }
        }

        /// <summary>
        /// 正在关闭任务
        /// </summary>
        [Label("正在关闭任务")]
        public static readonly Property<bool> IsClosingProperty = P<InventoryMoveDetail>.Register(e => e.IsClosing);
        /// <summary>
        /// 正在关闭任务
        /// </summary>
        public bool IsClosing
        {
            get { return GetProperty(IsClosingProperty); }
            set { SetProperty(IsClosingProperty, value); }
        }

        /// <summary>
        /// 站台组
        /// </summary>
        [Label("站台组")]
        public static readonly Property<string> StationGroupProperty = P<InventoryMoveDetail>.Register(e => e.StationGroup);
        /// <summary>
        /// 站台组
        /// </summary>
        public string StationGroup
        {
            get { return GetProperty(StationGroupProperty); }
            set { SetProperty(StationGroupProperty, value); }
        }


        /// <summary>
        /// 批次号
        /// </summary>
        [Label("批次号")]
        public static readonly Property<string> LotCodeProperty = P<InventoryMoveDetail>.RegisterView(e => e.LotCode, p => p.Lot.Code);
        /// <summary>
        /// 批次号
        /// </summary>
        public string LotCode
        {
            // Read-only view value taken from the referenced Lot's Code by the path given to
            // RegisterView; there is no setter, so callers cannot assign it on the detail.
            get { return GetProperty(LotCodeProperty); }
        }

        /// <summary>
        /// 物料编码
        /// </summary>
        [MaxLength(80)]
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<InventoryMoveDetail>.RegisterView(e => e.ItemCode, p => p.Item.Code);
        /// <summary>
        /// 物料编码
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }

        /// <summary>
        /// 物料名称
        /// </summary>
        [MaxLength(80)]
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<InventoryMoveDetail>.RegisterView(e => e.ItemName, p => p.Item.Name);
        /// <summary>
        /// 物料名称
        /// </summary>
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }

        /// <summary>
        /// 物料规格
        /// </summary>
        [MaxLength(80)]
        [Label("物料规格")]
        public static readonly Property<string> ItemSpecificationModelProperty = P<InventoryMoveDetail>.RegisterView(e => e.ItemSpecificationModel, p => p.Item.SpecificationModel);
        /// <summary>
        /// 物料规格
        /// </summary>
        public string ItemSpecificationModel
        {
            get { return GetProperty(ItemSpecificationModelProperty); }
        }

        /// <summary>
        /// 基本单位
        /// </summary>
        [MaxLength(80)]
        [Label("单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<InventoryMoveDetail>.RegisterView(e => e.ItemUnitName, p => p.Item.Unit.Name);
        /// <summary>
        /// 单位标识
        /// </summary>
        public string ItemUnitName
        {
            // The view path runs two references deep, first Item and then its Unit, to reach the
            // unit name.
            get { return GetProperty(ItemUnitNameProperty); }
        }

        /// <summary>
        /// 启用物料扩展属性
        /// </summary>
        [Label("启用物料扩展属性")]
        public static readonly Property<bool> EnableExtProProperty = P<InventoryMoveDetail>.RegisterView(e => e.EnableExtPro, p => p.Item.EnableExtendProperty);
        /// <summary>
        /// 启用物料扩展属性
        /// </summary>
        public bool EnableExtPro
        {
            // Exposes the referenced item's EnableExtendProperty flag next to ItemExtProp and
            // ItemExtPropName, which hold the extended-property code and values on this line.
            get { return GetProperty(EnableExtProProperty); }
        }

        [Label("订单类型")]
        public static readonly Property<OrderType> InventoryMoveOrderTypeProperty = P<InventoryMoveDetail>.RegisterView(e => e.InventoryMoveOrderType, p => p.InventoryMove.OrderType);
        public OrderType InventoryMoveOrderType
        {
            // The order type comes from the parent InventoryMove through the InventoryMove
            // reference, not from a column of this detail.
            get { return GetProperty(InventoryMoveOrderTypeProperty); }
        }

        public static readonly Property<double> InvMoveWarehouseIdProperty = P<InventoryMoveDetail>.RegisterView(e => e.InvMoveWarehouseId, p => p.InventoryMove.WarehouseId);
        public double InvMoveWarehouseId
        {
            get { return GetProperty(InvMoveWarehouseIdProperty); }
            // Unlike most view values, InvMoveWarehouseId and TargetLocationType have setters.
            // These call LoadProperty instead of SetProperty to write into the view property.
            set { LoadProperty(InvMoveWarehouseIdProperty, value); }
        }

        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WarehouseCodeProperty = P<InventoryMoveDetail>.RegisterView(e => e.WarehouseCode, p => p.InventoryMove.Warehouse.Code);
        /// <summary>
        /// 仓库编码
        /// </summary>
        public string WarehouseCode
        {
            // Also two references deep: the parent InventoryMove, then its Warehouse, then the
            // warehouse Code.
            get { return GetProperty(WarehouseCodeProperty); }
        }

        /// <summary>
        /// 库存移动单号
        /// </summary>
        [Label("单据号")]
        public static readonly Property<string> InventoryMoveNoProperty = P<InventoryMoveDetail>.RegisterView(e => e.InventoryMoveNo, p => p.InventoryMove.No);
        /// <summary>
        /// 库存移动单号
        /// </summary>
        public string InventoryMoveNo
        {
            // The bill number is read from the parent move's No through the same parent reference.
            get { return GetProperty(InventoryMoveNoProperty); }
        }

        /// <summary>
        /// 来源库位
        /// </summary>
        [Label("来源库位")]
        public static readonly Property<string> SourceLocationCodeProperty = P<InventoryMoveDetail>.RegisterView(e => e.SourceLocationCode, p => p.SourceLocation.Code);
        /// <summary>
        /// 来源库位
        /// </summary>
        public string SourceLocationCode
        {
            // Code of the referenced source location, read by the view path, to show next to
            // SourceLocationId.
            get { return GetProperty(SourceLocationCodeProperty); }
        }

        /// <summary>
        /// 目标库位类型
        /// </summary>
        [Label("目标库位类型")]
        public static readonly Property<LibraryType> TargetLocationTypeProperty = P<InventoryMoveDetail>.RegisterView(e => e.TargetLocationType, p => p.TargetLocation.LibraryType);
        /// <summary>
        /// 目标库位类型
        /// </summary>
        public LibraryType TargetLocationType
        {
            // The location type is read from TargetLocation.LibraryType by the view path; the
            // setter uses LoadProperty like InvMoveWarehouseId.
            get { return GetProperty(TargetLocationTypeProperty); }
            set { LoadProperty(TargetLocationTypeProperty, value); }
        }
    }

    /// <summary>
    /// Metadata setup for InventoryMoveDetail; its ConfigMeta override supplies the table mapping
    /// and the column adjustments.
    /// </summary>
    internal class InventoryMoveDetailConfig : EntityConfig<InventoryMoveDetail>
    {
        protected override void ConfigMeta()
        {
            // Maps the registered properties of InventoryMoveDetail to INV_MOVE_DTL except
            // FlagProperty, so any property added to the class is included by this call unless it
            // is added to the exception list.
            Meta.MapTable("INV_MOVE_DTL")
                .MapAllPropertiesExcept(InventoryMoveDetail.FlagProperty);

            // Sets the column lengths to 480 and 2000 for the two extended-property columns, wider
            // than the MaxLength values of 120 and 500 declared on those properties.
            this.Meta.Property(InventoryMoveDetail.ItemExtPropProperty).ColumnMeta.HasLength(480);
            this.Meta.Property(InventoryMoveDetail.ItemExtPropNameProperty).ColumnMeta.HasLength(2000);

            this.Meta.EnablePhantoms();
        }
    }

    /// <summary>
    /// Equality by target LPN, target location id and on-hand record id, with a hash built from the
    /// same keys so that hashing collections group details consistently.
    /// </summary>
    public class InventoryMoveDetailComparer : IEqualityComparer<InventoryMoveDetail>
    {
        public bool Equals(InventoryMoveDetail x, InventoryMoveDetail y)
        {
            // If either side is null the answer is false, so even two null references are not
            // reported equal.
            if (x == null || y == null)
                return false;

            // All three keys must match. TargetLpn uses string equality, TargetLocationId compares
            // as double? (null equals only null), and LotLpnOnhandId compares as double. Example:
            // two lines for on-hand 42 moving to location 7 with LPN "P1" are equal. Change one
            // LPN to "P2" and they are not.
            if (x.TargetLpn == y.TargetLpn && x.TargetLocationId == y.TargetLocationId && x.LotLpnOnhandId == y.LotLpnOnhandId)
                return true;

            return false;
        }

        /// <summary>
        /// The hash must agree with Equals. Equal details share the same TargetLpn, so both take
        /// the same branch below and combine the same values.
        /// </summary>
        public int GetHashCode(InventoryMoveDetail obj)
        {
            // Null hashes to 0; Equals never matches a null anyway.
            if (obj == null)
                return 0;
            // When TargetLpn has content, its hash is XORed with both id hashes; otherwise
            // TargetLpn is left out and only the two ids are combined.
            if (obj.TargetLpn.IsNotEmpty())
            {
                return obj.TargetLpn.GetHashCode() ^ obj.TargetLocationId.GetHashCode() ^ obj.LotLpnOnhandId.GetHashCode();
            }
            // With no TargetLpn and a null TargetLocationId, the empty double? hashes to 0, so the
            // result is just the hash of LotLpnOnhandId.
            return obj.TargetLocationId.GetHashCode() ^ obj.LotLpnOnhandId.GetHashCode();
        }
    }
}
