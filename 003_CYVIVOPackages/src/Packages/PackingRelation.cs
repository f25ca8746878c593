/*
 * Models one package as a persisted entity. It holds the package number, unit, item and
 * quantities, its links within the package tree, and references to a process, station, work order
 * and ASN, plus a group of F-prefixed source fields. Two flags are derived inside setters instead
 * of standing alone: assigning PackageNo sets IsPacked, and assigning PackedQty or FullPackedQty
 * recomputes IsFullPackage. The config maps every property to PACKING_RELATION, indexes PackageNo,
 * keeps the tree links as ids without foreign keys and enables phantoms.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.Items;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.Packages;

namespace CYVIVO.Packages
{
    /// <summary>
    /// 装箱关系：一个包装（PackageNo）及其包装单位、所装数量；TreePId 指向外一层包装，
    /// RootId 指向最外层包装。物料标签的 RelationId 指向所在的装箱关系
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("装箱关系")]
    [DisplayMember(nameof(PackageNo))]
    public class PackingRelation : DataEntity
    {
        #region 属性

        [Label("包装号")]
        public static readonly Property<string> PackageNoProperty = P<PackingRelation>.Register(e => e.PackageNo);
        /// <summary>
        /// 包装号
        /// </summary>
        public string PackageNo
        {
            // IsPacked follows PackageNo only when it is assigned through this setter: null or
            // empty text gives false and any other text gives true. A later direct assignment to
            // IsPacked overrides it.
            get { return GetProperty(PackageNoProperty); }
            // 有了包装号即已打包（封箱）
            set { SetProperty(PackageNoProperty, value); this.IsPacked = !string.IsNullOrEmpty(value); }
        }

        /// <summary>
        /// A plain string column. TreePId is a separate id reference, and this class sets neither
        /// one from the other.
        /// </summary>
        [Label("父包装号")]
        public static readonly Property<string> ParentNoProperty = P<PackingRelation>.Register(e => e.ParentNo);
        /// <summary>
        /// 父包装号
        /// </summary>
        public string ParentNo
        {
            get { return GetProperty(ParentNoProperty); }
            set { SetProperty(ParentNoProperty, value); }
        }

        [Label("上级包装关系")]
        public static readonly IRefIdProperty TreePIdProperty = P<PackingRelation>.RegisterRefId(e => e.TreePId, ReferenceType.Normal);
        /// <summary>
        /// Nullable, so a relation can exist with no enclosing package.
        /// </summary>
        public double? TreePId
        {
            get { return GetRefNullableId(TreePIdProperty); }
            set { SetRefNullableId(TreePIdProperty, value); }
        }

        [Label("顶层包装关系")]
        public static readonly IRefIdProperty RootIdProperty = P<PackingRelation>.RegisterRefId(e => e.RootId, ReferenceType.Normal);
        /// <summary>
        /// Non-nullable, unlike TreePId; the getter casts the GetRefId result to double.
        /// </summary>
        public double RootId
        {
            get { return (double)GetRefId(RootIdProperty); }
            set { SetRefId(RootIdProperty, value); }
        }

        [Label("包装单位")]
        public static readonly IRefIdProperty PackageUnitIdProperty = P<PackingRelation>.RegisterRefId(e => e.PackageUnitId, ReferenceType.Normal);
        /// <summary>
        /// Non-nullable, so every relation carries a package unit id, read through the same cast as
        /// RootId.
        /// </summary>
        public double PackageUnitId
        {
            get { return (double)GetRefId(PackageUnitIdProperty); }
            set { SetRefId(PackageUnitIdProperty, value); }
        }

        /// <summary>
        /// Registered against PackageUnitIdProperty, so this entity reference and PackageUnitId
        /// describe the same link.
        /// </summary>
        public static readonly RefEntityProperty<PackingUnit> PackageUnitProperty = P<PackingRelation>.RegisterRef(e => e.PackageUnit, PackageUnitIdProperty);
        /// <summary>
        /// 包装单位
        /// </summary>
        public PackingUnit PackageUnit
        {
            get { return GetRefEntity(PackageUnitProperty); }
            set { SetRefEntity(PackageUnitProperty, value); }
        }

        /// <summary>
        /// Read-only view of PackageUnit.Name registered through RegisterView, which is why there
        /// is no setter.
        /// </summary>
        [Label("包装单位名称")]
        public static readonly Property<string> PackageUnitNameProperty = P<PackingRelation>.RegisterView<string>(e => e.PackageUnitName, p => p.PackageUnit.Name);
        /// <summary>
        /// 包装单位名称
        /// </summary>
        public string PackageUnitName
        {
            get { return GetProperty(PackageUnitNameProperty); }
        }

        [Label("物料")]
        public static readonly IRefIdProperty ItemIdProperty = P<PackingRelation>.RegisterRefId(e => e.ItemId, ReferenceType.Normal);
        /// <summary>
        /// Nullable, so a relation need not name an item.
        /// </summary>
        public double? ItemId
        {
            get { return GetRefNullableId(ItemIdProperty); }
            set { SetRefNullableId(ItemIdProperty, value); }
        }

        public static readonly RefEntityProperty<Item> ItemProperty = P<PackingRelation>.RegisterRef(e => e.Item, ItemIdProperty);
        /// <summary>
        /// 物料
        /// </summary>
        public Item Item
        {
            get { return GetRefEntity(ItemProperty); }
            set { SetRefEntity(ItemProperty, value); }
        }

        [Label("物料数量")]
        public static readonly Property<decimal> ItemQtyProperty = P<PackingRelation>.Register(e => e.ItemQty);
        /// <summary>
        /// 物料数量
        /// </summary>
        public decimal ItemQty
        {
            get { return GetProperty(ItemQtyProperty); }
            set { SetProperty(ItemQtyProperty, value); }
        }

        [Label("已装数量")]
        public static readonly Property<decimal> PackedQtyProperty = P<PackingRelation>.Register(e => e.PackedQty);
        /// <summary>
        /// 已装数量
        /// </summary>
        public decimal PackedQty
        {
            get { return GetProperty(PackedQtyProperty); }
            // Stores the value and then recomputes IsFullPackage, so the flag reflects whichever
            // of PackedQty or FullPackedQty was assigned last.
            set { SetProperty(PackedQtyProperty, value); this.UpdateFullPackage(); }
        }

        [Label("满包数量")]
        public static readonly Property<decimal> FullPackedQtyProperty = P<PackingRelation>.Register(e => e.FullPackedQty);
        /// <summary>
        /// 满包数量
        /// </summary>
        public decimal FullPackedQty
        {
            get { return GetProperty(FullPackedQtyProperty); }
            // Example: with FullPackedQty 10, a PackedQty of 9 gives false, and 10 or 12 gives
            // true. With FullPackedQty 0 or below the result is false whatever PackedQty is, so a
            // capacity that was never set never counts as full.
            set { SetProperty(FullPackedQtyProperty, value); this.UpdateFullPackage(); }
        }

        /// <summary>
        /// 已装数量达到满包数量即满包
        /// </summary>
        private void UpdateFullPackage() => this.IsFullPackage = this.FullPackedQty > 0 && this.PackedQty >= this.FullPackedQty;

        /// <summary>
        /// Also written by the PackageNo setter; a direct assignment here is not checked against
        /// PackageNo.
        /// </summary>
        [Label("是否已打包")]
        public static readonly Property<bool> IsPackedProperty = P<PackingRelation>.Register(e => e.IsPacked);
        /// <summary>
        /// 是否已打包
        /// </summary>
        public bool IsPacked
        {
            get { return GetProperty(IsPackedProperty); }
            set { SetProperty(IsPackedProperty, value); }
        }

        /// <summary>
        /// Normally derived by UpdateFullPackage. This public setter can override it until
        /// PackedQty or FullPackedQty is assigned again.
        /// </summary>
        [Label("是否满包")]
        public static readonly Property<bool> IsFullPackageProperty = P<PackingRelation>.Register(e => e.IsFullPackage);
        /// <summary>
        /// 是否满包
        /// </summary>
        public bool IsFullPackage
        {
            get { return GetProperty(IsFullPackageProperty); }
            set { SetProperty(IsFullPackageProperty, value); }
        }

        [Label("是否完工")]
        public static readonly Property<bool> IsProcessFinishProperty = P<PackingRelation>.Register(e => e.IsProcessFinish);
        /// <summary>
        /// 是否完工
        /// </summary>
        public bool IsProcessFinish
        {
            get { return GetProperty(IsProcessFinishProperty); }
            set { SetProperty(IsProcessFinishProperty, value); }
        }

        [Label("打包时间")]
        public static readonly Property<DateTime?> PackedDateProperty = P<PackingRelation>.Register(e => e.PackedDate);
        /// <summary>
        /// 打包时间
        /// </summary>
        public DateTime? PackedDate
        {
            get { return GetProperty(PackedDateProperty); }
            set { SetProperty(PackedDateProperty, value); }
        }

        /// <summary>
        /// Stored as a plain nullable double, not a registered reference, so no entity is attached
        /// to it.
        /// </summary>
        [Label("打包人")]
        public static readonly Property<double?> PackingByProperty = P<PackingRelation>.Register(e => e.PackingBy);
        /// <summary>
        /// 打包人
        /// </summary>
        public double? PackingBy
        {
            get { return GetProperty(PackingByProperty); }
            set { SetProperty(PackingByProperty, value); }
        }

        /// <summary>
        /// ProcessId, StationId, WorkOrderId and AsnId are all nullable normal references, so any
        /// of them can be absent.
        /// </summary>
        [Label("工序")]
        public static readonly IRefIdProperty ProcessIdProperty = P<PackingRelation>.RegisterRefId(e => e.ProcessId, ReferenceType.Normal);
        public double? ProcessId
        {
            get { return GetRefNullableId(ProcessIdProperty); }
            set { SetRefNullableId(ProcessIdProperty, value); }
        }

        [Label("工位")]
        public static readonly IRefIdProperty StationIdProperty = P<PackingRelation>.RegisterRefId(e => e.StationId, ReferenceType.Normal);
        public double? StationId
        {
            get { return GetRefNullableId(StationIdProperty); }
            set { SetRefNullableId(StationIdProperty, value); }
        }

        [Label("工单")]
        public static readonly IRefIdProperty WorkOrderIdProperty = P<PackingRelation>.RegisterRefId(e => e.WorkOrderId, ReferenceType.Normal);
        public double? WorkOrderId
        {
            get { return GetRefNullableId(WorkOrderIdProperty); }
            set { SetRefNullableId(WorkOrderIdProperty, value); }
        }

        [Label("ASN单")]
        public static readonly IRefIdProperty AsnIdProperty = P<PackingRelation>.RegisterRefId(e => e.AsnId, ReferenceType.Normal);
        public double? AsnId
        {
            get { return GetRefNullableId(AsnIdProperty); }
            set { SetRefNullableId(AsnIdProperty, value); }
        }

        /// <summary>
        /// Stored as text next to AsnId; the two are assigned independently.
        /// </summary>
        [Label("ASN单号")]
        public static readonly Property<string> AsnNoProperty = P<PackingRelation>.Register(e => e.AsnNo);
        /// <summary>
        /// ASN单号
        /// </summary>
        public string AsnNo
        {
            get { return GetProperty(AsnNoProperty); }
            set { SetProperty(AsnNoProperty, value); }
        }

        /// <summary>
        /// FParentPacking is a string separate from ParentNo and TreePId, and the F-prefixed fields
        /// are assigned independently of the rest.
        /// </summary>
        [Label("父包装")]
        public static readonly Property<string> FParentPackingProperty = P<PackingRelation>.Register(e => e.FParentPacking);
        /// <summary>
        /// 父包装
        /// </summary>
        public string FParentPacking
        {
            get { return GetProperty(FParentPackingProperty); }
            set { SetProperty(FParentPackingProperty, value); }
        }

        [Label("包装数量")]
        public static readonly Property<decimal> FqtyPackingProperty = P<PackingRelation>.Register(e => e.FqtyPacking);
        /// <summary>
        /// 包装数量
        /// </summary>
        public decimal FqtyPacking
        {
            get { return GetProperty(FqtyPackingProperty); }
            set { SetProperty(FqtyPackingProperty, value); }
        }

        [Label("包装日期")]
        public static readonly Property<DateTime?> FPackingDateProperty = P<PackingRelation>.Register(e => e.FPackingDate);
        /// <summary>
        /// 包装日期
        /// </summary>
        public DateTime? FPackingDate
        {
            get { return GetProperty(FPackingDateProperty); }
            set { SetProperty(FPackingDateProperty, value); }
        }

        [Label("来源数据")]
        public static readonly Property<string> FSourceDataProperty = P<PackingRelation>.Register(e => e.FSourceData);
        /// <summary>
        /// 来源数据
        /// </summary>
        public string FSourceData
        {
            get { return GetProperty(FSourceDataProperty); }
            set { SetProperty(FSourceDataProperty, value); }
        }

        [Label("来源Id")]
        public static readonly Property<double?> FSourceIdProperty = P<PackingRelation>.Register(e => e.FSourceId);
        /// <summary>
        /// 来源Id
        /// </summary>
        public double? FSourceId
        {
            get { return GetProperty(FSourceIdProperty); }
            set { SetProperty(FSourceIdProperty, value); }
        }

        /// <summary>
        /// Nullable, so a relation may have no source type. LabelSouceTypes defines only ASN (0),
        /// so any non-null value here is ASN.
        /// </summary>
        [Label("来源类型")]
        public static readonly Property<LabelSouceTypes?> FSourceTypeProperty = P<PackingRelation>.Register(e => e.FSourceType);
        /// <summary>
        /// 来源类型
        /// </summary>
        public LabelSouceTypes? FSourceType
        {
            get { return GetProperty(FSourceTypeProperty); }
            set { SetProperty(FSourceTypeProperty, value); }
        }

        [Label("物流状态")]
        public static readonly Property<LogisticState> StateProperty = P<PackingRelation>.Register(e => e.State);
        /// <summary>
        /// 物流状态
        /// </summary>
        public LogisticState State
        {
            get { return GetProperty(StateProperty); }
            set { SetProperty(StateProperty, value); }
        }

        #endregion
    }

    internal class PackingRelationConfig : EntityConfig<PackingRelation>
    {
        protected override void ConfigMeta()
        {
            Meta.MapTable("PACKING_RELATION").MapAllProperties();
            Meta.Property(PackingRelation.PackageNoProperty).ColumnMeta.HasIndex();
            // 上级、顶层包装关系只存Id，不建外键
            Meta.Property(PackingRelation.TreePIdProperty).ColumnMeta.IgnoreFK();
            Meta.Property(PackingRelation.RootIdProperty).ColumnMeta.IgnoreFK();
            // Turns phantom handling on for this entity, the opposite of
            // ItemPackageRuleWithDeleteConfig, which disables it so it can read phantom-deleted
            // rows.
            Meta.EnablePhantoms();
        }
    }
}
