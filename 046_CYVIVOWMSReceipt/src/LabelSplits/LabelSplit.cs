/*
 * Declares LabelSplit, a serializable root data entity for 库存分卷 that records a state, a packing
 * label and storage location, actual length and width, a quantity and a remaining quantity, two
 * order numbers and a list of detail rows. Each value has a static descriptor registered through
 * P<LabelSplit>, and the instance accessors read and write only through that descriptor, never
 * through a backing field. Reference properties come in pairs, a numeric id plus an entity
 * registered against that id. The read-only view properties take their values by following the
 * PackingLabelEx and StorageLocation references, so they depend on those references being set.
 */
using System;
using System.Linq.Expressions;
using CYVIVO.WMS.Common;
using CYVIVO.Warehouses;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.MetaModel;
namespace CYVIVO.WMS.Receipt.LabelSplits
{
    /// <summary>
    /// ConditionQueryType ties this entity to LabelSplitCriteria as its query type, and the Label
    /// attributes on the class and on each descriptor supply the display captions.
    /// </summary>
    [Serializable]
    [RootEntity]
    [ConditionQueryType(typeof(LabelSplitCriteria))]
    [Label("库存分卷")]
    public class LabelSplit : DataEntity
    {
        /// <summary>
        /// 状态
        /// </summary>
        [Label("状态")]
        public static readonly Property<LabelSplitState> LabelSplitStateProperty = P<LabelSplit>.Register(e => e.LabelSplitState);
        public LabelSplitState LabelSplitState
        {
            get { return GetProperty(LabelSplitStateProperty); }
            set { SetProperty(LabelSplitStateProperty, value); }
        }
        /// <summary>
        /// 标签ID
        /// </summary>
        [Label("标签")]
        public static readonly IRefIdProperty PackingLabelExIdProperty = P<LabelSplit>.RegisterRefId(e => e.PackingLabelExId, ReferenceType.Normal);
        /// <summary>
        /// The id is exposed as a double, so the untyped value from GetRefId is cast on every read;
        /// a stored value of another numeric type would make that unboxing cast throw.
        /// </summary>
        public double PackingLabelExId
        {
            get { return (double)GetRefId(PackingLabelExIdProperty); }
            set { SetRefId(PackingLabelExIdProperty, value); }
        }
        /// <summary>
        /// RegisterRef is given PackingLabelExIdProperty, which links this entity reference to the
        /// id above, so PackingLabelEx and PackingLabelExId are two views of one reference.
        /// </summary>
        public static readonly RefEntityProperty<PackingLabelEx> PackingLabelExProperty = P<LabelSplit>.RegisterRef(e => e.PackingLabelEx, PackingLabelExIdProperty);
        public PackingLabelEx PackingLabelEx
        {
            get { return GetRefEntity(PackingLabelExProperty); }
            set { SetRefEntity(PackingLabelExProperty, value); }
        }
        /// <summary>
        /// 实际卷长(m)
        /// </summary>
        [Label("实际卷长(m)")]
        public static readonly Property<decimal?> ActualVolumeLongProperty = P<LabelSplit>.Register(e => e.ActualVolumeLong);
        /// <summary>
        /// Nullable, so a split can be saved before its actual roll length has been measured.
        /// </summary>
        public decimal? ActualVolumeLong
        {
            get { return GetProperty(ActualVolumeLongProperty); }
            set { SetProperty(ActualVolumeLongProperty, value); }
        }
        /// <summary>
        /// 实际幅宽(m)
        /// </summary>
        [Label("实际幅宽(m)")]
        public static readonly Property<decimal?> ActualWidthProperty = P<LabelSplit>.Register(e => e.ActualWidth);
        public decimal? ActualWidth
        {
            get { return GetProperty(ActualWidthProperty); }
            set { SetProperty(ActualWidthProperty,value); }
        }
        /// <summary>
        /// 数量(主)
        /// </summary>
        [Label("数量(主)")]
        public static readonly Property<decimal> QtyProperty = P<LabelSplit>.Register(e => e.Qty);
        /// <summary>
        /// Qty and LeaveQty are stored independently; nothing in this class keeps one in step with
        /// the other.
        /// </summary>
        public decimal Qty
        {
            get { return GetProperty(QtyProperty); }
            set { SetProperty(QtyProperty, value); }
        }
        /// <summary>
        /// 剩余数量
        /// </summary>
        [Label("剩余数量")]
        public static readonly Property<decimal> LeaveQtyProperty = P<LabelSplit>.Register(e => e.LeaveQty);
        public decimal LeaveQty
        {
            get { return GetProperty(LeaveQtyProperty); }
            set { SetProperty(LeaveQtyProperty, value); }
        }
        /// <summary>
        /// 库位ID
        /// </summary>
        [Label("库位")]
        public static readonly IRefIdProperty StorageLocationIdProperty = P<LabelSplit>.RegisterRefId(e => e.StorageLocationId, ReferenceType.Normal);
        /// <summary>
        /// Same id-and-entity pattern as the label reference, with the id cast from the value
        /// returned by GetRefId.
        /// </summary>
        public double StorageLocationId
        {
            get { return (double)GetRefId(StorageLocationIdProperty); }
            set { SetRefId(StorageLocationIdProperty, value); }
        }
        public static readonly RefEntityProperty<StorageLocation> StorageLocationProperty = P<LabelSplit>.RegisterRef(e => e.StorageLocation, StorageLocationIdProperty);
        public StorageLocation StorageLocation
        {
            get { return GetRefEntity(StorageLocationProperty); }
            set { SetRefEntity(StorageLocationProperty, value); }
        }
        /// <summary>
        /// 库存属性变更单号
        /// </summary>
        [Label("库存属性变更单号")]
        public static readonly Property<string> OnhandAdjustNoProperty = P<LabelSplit>.Register(e => e.OnhandAdjustNo);
        public string OnhandAdjustNo
        {
            get { return GetProperty(OnhandAdjustNoProperty); }
            set { SetProperty(OnhandAdjustNoProperty, value); }
        }
        /// <summary>
        /// 分卷明细
        /// </summary>
        [Label("明细")]
        public static readonly ListProperty<EntityList<LabelSplitDetail>> LabelSplitDetailListProperty = P<LabelSplit>.RegisterList(e => e.LabelSplitDetailList);
        /// <summary>
        /// There is no setter, so callers add or remove LabelSplitDetail rows on the returned list
        /// instead of replacing it, and GetLazyList supplies the list object itself.
        /// </summary>
        public EntityList<LabelSplitDetail> LabelSplitDetailList
        {
            get { return GetLazyList<EntityList<LabelSplitDetail>>(LabelSplitDetailListProperty); }
        }
        /// <summary>
        /// 上级条码
        /// </summary>
        [Label("上级条码")]
        public static readonly Property<string> PackageNoProperty = P<LabelSplit>.RegisterView(e => e.PackageNo, p => p.PackingLabelEx.PackageNo);
        /// <summary>
        /// View property registered with RegisterView: its value comes from the path
        /// PackingLabelEx.PackageNo, so it has only a getter and cannot be assigned on this entity.
        /// </summary>
        public string PackageNo
        {
            get { return GetProperty(PackageNoProperty); }
        }
        /// <summary>
        /// 条码
        /// </summary>
        [Label("条码")]
        public static readonly Property<string> NoProperty = P<LabelSplit>.RegisterView(e => e.No, p => p.PackingLabelEx.No);
        public string No
        {
            get { return GetProperty(NoProperty); }
        }
        /// <summary>
        /// 物料编码
        /// </summary>
        [Label("物料编码")]
        public static readonly Property<string> ItemCodeProperty = P<LabelSplit>.RegisterView(e => e.ItemCode, p => p.PackingLabelEx.Item.Code);
        /// <summary>
        /// Follows two references, from the label to its Item and then to Code.
        /// </summary>
        public string ItemCode
        {
            get { return GetProperty(ItemCodeProperty); }
        }
        /// <summary>
        /// 物料名称
        /// </summary>
        [Label("物料名称")]
        public static readonly Property<string> ItemNameProperty = P<LabelSplit>.RegisterView(e => e.ItemName, p => p.PackingLabelEx.Item.Name);
        public string ItemName
        {
            get { return GetProperty(ItemNameProperty); }
        }
        /// <summary>
        /// 卷号
        /// </summary>
        [Label("卷号")]
        public static readonly Property<string> VolumeNoSortieProperty = P<LabelSplit>.RegisterView(e => e.VolumeNoSortie, p => p.PackingLabelEx.VolumeNoSortie);
        public string VolumeNoSortie
        {
            get { return GetProperty(VolumeNoSortieProperty); }
        }
        /// <summary>
        /// 单位
        /// </summary>
        [Label("主单位")]
        public static readonly Property<string> ItemUnitNameProperty = P<LabelSplit>.RegisterView(e => e.ItemUnitName, p => p.PackingLabelEx.Item.Unit.Name);
        /// <summary>
        /// The longest path in this class, going from the label to its Item, then to the Unit, then
        /// to the Name.
        /// </summary>
        public string ItemUnitName
        {
            get { return GetProperty(ItemUnitNameProperty); }
        }
        /// <summary>
        /// 原卷长
        /// </summary>
        [Label("原卷长")]
        public static readonly Property<string> VolumeLongDesignProperty = P<LabelSplit>.RegisterView(e => e.VolumeLongDesign, p => p.PackingLabelEx.VolumeLongDesign);
        /// <summary>
        /// Typed as string, unlike the decimal? actual length, so comparing the original and actual
        /// lengths needs a conversion.
        /// </summary>
        public string VolumeLongDesign
        {
            get { return GetProperty(VolumeLongDesignProperty); }
        }
        /// <summary>
        /// 原幅宽
        /// </summary>
        [Label("原幅宽")]
        public static readonly Property<decimal?> ProductionWidthProperty = P<LabelSplit>.RegisterView(e => e.ProductionWidth, p => p.PackingLabelEx.DesignWidth);
        /// <summary>
        /// The property name differs from its source: it reads PackingLabelEx.DesignWidth.
        /// </summary>
        public decimal? ProductionWidth
        {
            get { return GetProperty(ProductionWidthProperty); }
        }
        /// <summary>
        /// 仓库编码
        /// </summary>
        [Label("仓库编码")]
        public static readonly Property<string> WhCodeProperty = P<LabelSplit>.RegisterView(e => e.WhCode, p => p.StorageLocation.Warehouse.Code);
        /// <summary>
        /// The only view property reached through the storage location rather than the label, going
        /// through StorageLocation.Warehouse.Code.
        /// </summary>
        public string WhCode
        {
            get { return GetProperty(WhCodeProperty); }
        }
        /// <summary>
        /// 销售订单号/行号
        /// </summary>
        [Label("销售订单号/行号")]
        public static readonly Property<string> ProjectNoProperty = P<LabelSplit>.Register(e => e.ProjectNo);
        /// <summary>
        /// Settable like a stored value, but LabelSplitConfig excludes it from column mapping.
        /// </summary>
        public string ProjectNo
        {
            get { return GetProperty(ProjectNoProperty); }
            set { SetProperty(ProjectNoProperty, value); }
        }
        /// <summary>
        /// 通知单号
        /// </summary>
        [Label("通知单号")]
        public static readonly Property<string> TaskNoProperty = P<LabelSplit>.Register(e => e.TaskNo);
        /// <summary>
        /// Also excluded from column mapping in LabelSplitConfig.
        /// </summary>
        public string TaskNo
        {
            get { return GetProperty(TaskNoProperty); }
            set { SetProperty(TaskNoProperty, value); }
        }
    }
}
