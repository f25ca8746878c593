/*
 * Declares the persisted types of an inventory transfer bill: the root bill, its requirement,
 * detail and serial-number lines, and a separate root record of the machines that draw on a
 * requirement. The bill and detail types add nothing to the inventory allocate base types they
 * inherit. The requirement adds a set count, and the serial-number line adds a packing label
 * reference. The machine record links to its requirement, machine and production note only through
 * plain numeric ids, with no navigation properties. Each type is bound to its table and columns by
 * an internal EntityConfig class in its ConfigMeta override.
 */
using System;
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using CYVIVO.Packages.ItemLabels;

namespace CYVIVO.WMS.INV.Allocate
{
    /// <summary>
    /// 库存转移单：调拨单（INV_ALLOCATE）的一种，主类型为 AllocateBillType.OnhandMove
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("库存转移单")]
    public class OnhandMove : InventoryAllocate
    {
    }

    /// <summary>
    /// 库存转移需求（INV_REQUIREMENT）
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("库存转移需求")]
    public class RequirementOnhandMove : Requirement
    {
        /// <summary>
        /// 需求套数
        /// </summary>
        [Label("需求套数")]
        public static readonly Property<int?> ReqGroupQtyProperty = P<RequirementOnhandMove>.Register(e => e.ReqGroupQty);
        /// <summary>
        /// Nullable, so a requirement with no set count stored reads null rather than 0.
        /// </summary>
        public int? ReqGroupQty { get { return GetProperty(ReqGroupQtyProperty); } set { SetProperty(ReqGroupQtyProperty, value); } }
    }

    /// <summary>
    /// 库存转移明细（INV_ALLOCATE_DETAIL）
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("库存转移明细")]
    public class OnhandMoveDetail : InventoryAllocateDetail
    {
    }

    /// <summary>
    /// 库存转移序列号（INV_ALLOCATE_SN）
    /// </summary>
    [Serializable]
    [ChildEntity]
    [Label("库存转移序列号")]
    public class OnhandMoveSn : InventoryAllocateSn
    {
        /// <summary>
        /// 包装标签
        /// </summary>
        [Label("包装标签")]
        public static readonly IRefIdProperty PackingLabelIdProperty = P<OnhandMoveSn>.RegisterRefId<double>(e => e.PackingLabelId, ReferenceType.Normal);
        /// <summary>
        /// The reference id is registered as double but exposed as double?, so a serial-number line
        /// with no packing label holds null.
        /// </summary>
        public double? PackingLabelId { get { return (double?)GetRefNullableId(PackingLabelIdProperty); } set { SetRefNullableId(PackingLabelIdProperty, value); } }
        /// <summary>
        /// Registered against PackingLabelIdProperty, so the label entity returned here is the one
        /// that id points to.
        /// </summary>
        public static readonly RefEntityProperty<PackingLabel> PackingLabelProperty = P<OnhandMoveSn>.RegisterRef(e => e.PackingLabel, PackingLabelIdProperty);
        public PackingLabel PackingLabel { get { return GetRefEntity(PackingLabelProperty); } set { SetRefEntity(PackingLabelProperty, value); } }
    }

    /// <summary>
    /// 库存转移需求领用机台
    /// </summary>
    [Serializable]
    [RootEntity]
    [Label("库存转移需求领用机台")]
    public class OnhandMoveReqWipResource : DataEntity
    {
        /// <summary>
        /// 库存转移需求Id
        /// </summary>
        [Label("库存转移需求")]
        public static readonly Property<double> RequirementOnhandMoveIdProperty = P<OnhandMoveReqWipResource>.Register(e => e.RequirementOnhandMoveId);
        /// <summary>
        /// A plain double rather than a reference property, so no RequirementOnhandMove entity is
        /// loaded through this record; only the id value is kept.
        /// </summary>
        public double RequirementOnhandMoveId { get { return GetProperty(RequirementOnhandMoveIdProperty); } set { SetProperty(RequirementOnhandMoveIdProperty, value); } }

        /// <summary>
        /// 机台Id
        /// </summary>
        [Label("机台")]
        public static readonly Property<double> WipResourceIdProperty = P<OnhandMoveReqWipResource>.Register(e => e.WipResourceId);
        public double WipResourceId { get { return GetProperty(WipResourceIdProperty); } set { SetProperty(WipResourceIdProperty, value); } }

        /// <summary>
        /// 需求数量
        /// </summary>
        [Label("需求数量")]
        public static readonly Property<decimal> RequireQtyProperty = P<OnhandMoveReqWipResource>.Register(e => e.RequireQty);
        /// <summary>
        /// Quantity for this one machine against the requirement; decimal keeps fractional amounts
        /// exact.
        /// </summary>
        public decimal RequireQty { get { return GetProperty(RequireQtyProperty); } set { SetProperty(RequireQtyProperty, value); } }

        /// <summary>
        /// 生产通知单Id
        /// </summary>
        [Label("生产通知单")]
        public static readonly Property<double> ProductionNoteIdProperty = P<OnhandMoveReqWipResource>.Register(e => e.ProductionNoteId);
        public double ProductionNoteId { get { return GetProperty(ProductionNoteIdProperty); } set { SetProperty(ProductionNoteIdProperty, value); } }

        /// <summary>
        /// 生产通知单号
        /// </summary>
        [Label("生产通知单号")]
        public static readonly Property<string> ProductionNoteNoProperty = P<OnhandMoveReqWipResource>.Register(e => e.ProductionNoteNo);
        /// <summary>
        /// Stored as its own string column next to ProductionNoteId, so it is not looked up from
        /// the note.
        /// </summary>
        public string ProductionNoteNo { get { return GetProperty(ProductionNoteNoProperty); } set { SetProperty(ProductionNoteNoProperty, value); } }
    }

    internal class OnhandMoveConfig : EntityConfig<OnhandMove>
    {
        protected override void ConfigMeta() { Meta.MapTable("INV_ALLOCATE").MapAllProperties(); }
    }

    internal class RequirementOnhandMoveConfig : EntityConfig<RequirementOnhandMove>
    {
        protected override void ConfigMeta() { Meta.MapTable("INV_REQUIREMENT").MapAllProperties(); }
    }

    internal class OnhandMoveDetailConfig : EntityConfig<OnhandMoveDetail>
    {
        /// <summary>
        /// Maps every property except the base detail's Flag, so Flag has no column for this type
        /// in INV_ALLOCATE_DTL.
        /// </summary>
        protected override void ConfigMeta() { Meta.MapTable("INV_ALLOCATE_DTL").MapAllPropertiesExcept(InventoryAllocateDetail.FlagProperty); }
    }

    internal class OnhandMoveSnConfig : EntityConfig<OnhandMoveSn>
    {
        protected override void ConfigMeta() { Meta.MapTable("INV_ALLOCATE_SN").MapAllProperties(); }
    }

    internal class OnhandMoveReqWipResourceConfig : EntityConfig<OnhandMoveReqWipResource>
    {
        /// <summary>
        /// No table name is passed, unlike the other configs here, so the table name is left to
        /// MapTable's default.
        /// </summary>
        protected override void ConfigMeta() { Meta.MapTable().MapAllProperties(); }
    }
}
