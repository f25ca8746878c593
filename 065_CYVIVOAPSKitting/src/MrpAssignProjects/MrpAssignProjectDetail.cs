/*
 * Defines the detail row of an MRP assignment scheme and its table mapping. Each
 * MrpAssignProjectDetail belongs to one MrpAssignProject through a parent reference. It holds five
 * child lists: execution units, demand filters and sorts, and supply filters and sorts. Every
 * scalar value is a static registered Property read and written through GetProperty and
 * SetProperty rather than a backing field, and those static Property objects are what the config
 * below refers to. MrpAssignProjectDetailConfig maps the entity to table APS_MRP_PROJECT_DTL and
 * gives several text columns explicit widths.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.APS.Kitting.MrpAssignProjects
{
    /// <summary>
    /// Child entity on the lower side of the parent reference declared by MrpAssignProjectId below.
    /// It also owns lists of MrpExecute, MrpSupplySort, MrpSupplyWhere, MrpDemandWhere and
    /// MrpDemandSort rows, and the shown MrpExecute, MrpDemandSort and MrpDemandWhere types point
    /// back to it with their own parent references.
    /// </summary>
    [Serializable]
    [ChildEntity]//MRP分配方案明细
    [Label("MRP分配方案明细")]
    public class MrpAssignProjectDetail : DataEntity
    {
        /// <summary>
        /// 执行顺序
        /// </summary>
        [Label("执行顺序")]
        public static readonly Property<int> ExecuteNoProperty = P<MrpAssignProjectDetail>.Register(e => e.ExecuteNo);
        /// <summary>
        /// A plain int with no range check here, and nothing in this class orders the details by
        /// it, so any ordering by ExecuteNo is left to the code that reads the details.
        /// </summary>
        public int ExecuteNo
        {
            get { return GetProperty(ExecuteNoProperty); }
            set { SetProperty(ExecuteNoProperty, value); }
        }
        /// <summary>
        /// 供需范围- 需求范围
        /// </summary>
        [Label("需求范围")]
        [Required]
        public static readonly Property<string> DemandRangeProperty = P<MrpAssignProjectDetail>.Register(e => e.DemandRange);
        /// <summary>
        /// DemandRange and SupplyRange are the only properties in this class marked Required, so
        /// every other string may be left unset.
        /// </summary>
        public string DemandRange
        {
            get { return GetProperty(DemandRangeProperty); }
            set { SetProperty(DemandRangeProperty, value); }
        }
        /// <summary>
        /// 供需范围- 供应范围
        /// </summary>
        [Label("供应范围")]
        [Required]
        public static readonly Property<string> SupplyRangeProperty = P<MrpAssignProjectDetail>.Register(e => e.SupplyRange);
        public string SupplyRange
        {
            get { return GetProperty(SupplyRangeProperty); }
            set { SetProperty(SupplyRangeProperty, value); }
        }
        /// <summary>
        /// 供应关系- 需求筛选
        /// </summary>
        [Label("需求筛选")]
        [MaxLength(2000)]
        public static readonly Property<string> DemandWhereProperty = P<MrpAssignProjectDetail>.Register(e => e.DemandWhere);
        /// <summary>
        /// Free-text demand filter. The attribute caps it at 2000 characters while the config below
        /// sets the column width to 4000, and the two limits are set independently. Its structured
        /// counterpart is DemandWhereList, and nothing in this class copies between the string and
        /// the list.
        /// </summary>
        public string DemandWhere
        {
            get { return GetProperty(DemandWhereProperty); }
            set { SetProperty(DemandWhereProperty, value); }
        }
        /// <summary>
        /// 供应关系- 需求排序
        /// </summary>
        [Label("需求排序")]
        [MaxLength(2000)]
        public static readonly Property<string> DemandSortProperty = P<MrpAssignProjectDetail>.Register(e => e.DemandSort);
        /// <summary>
        /// Has the same 2000-character attribute and 4000-wide column as DemandWhere, and its
        /// structured form lives in DemandSortList.
        /// </summary>
        public string DemandSort
        {
            get { return GetProperty(DemandSortProperty); }
            set { SetProperty(DemandSortProperty, value); }
        }
        /// <summary>
        /// 供应关系- 供应筛选
        /// </summary>
        [Label("供应筛选")]
        [MaxLength(2000)]
        public static readonly Property<string> SupplyWhereProperty = P<MrpAssignProjectDetail>.Register(e => e.SupplyWhere);
        /// <summary>
        /// Has the same 2000/4000 pairing as DemandWhere, and its structured form lives in
        /// SupplyWhereList.
        /// </summary>
        public string SupplyWhere
        {
            get { return GetProperty(SupplyWhereProperty); }
            set { SetProperty(SupplyWhereProperty, value); }
        }
        /// <summary>
        /// 供应关系- 供应排序
        /// </summary>
        [Label("供应排序")]
        [MaxLength(2000)]
        public static readonly Property<string> SupplySortProperty = P<MrpAssignProjectDetail>.Register(e => e.SupplySort);
        /// <summary>
        /// Has the same 2000/4000 pairing as DemandWhere, and its structured form lives in
        /// SupplySortList.
        /// </summary>
        public string SupplySort
        {
            get { return GetProperty(SupplySortProperty); }
            set { SetProperty(SupplySortProperty, value); }
        }
        /// <summary>
        /// 执行参数
        /// </summary>
        [Label("执行参数")]
        public static readonly Property<int> DemandOffsetDaysProperty = P<MrpAssignProjectDetail>.Register(e => e.DemandOffsetDays);
        /// <summary>
        /// Labelled as an execution parameter and stored as a plain int with no bounds applied
        /// here, so zero and negative values are accepted as they are.
        /// </summary>
        public int DemandOffsetDays
        {
            get { return GetProperty(DemandOffsetDaysProperty); }
            set { SetProperty(DemandOffsetDaysProperty, value); }
        }
        /// <summary>
        /// 逻辑单元
        /// </summary>
        [Label("逻辑单元")]
        [MaxLength(2000)]
        public static readonly Property<string> ExecuteProperty = P<MrpAssignProjectDetail>.Register(e => e.Execute);
        /// <summary>
        /// Text form of the logic units, paired with ExecuteList of MrpExecute rows. It carries the
        /// same 2000-character attribute and 4000-wide column as the filter and sort strings.
        /// </summary>
        public string Execute
        {
            get { return GetProperty(ExecuteProperty); }
            set { SetProperty(ExecuteProperty, value); }
        }
        /// <summary>
        /// 调整顺序编码(后续扩展使用)
        /// </summary>
        [Label("调整顺序编码(后续扩展)")]
        [MaxLength(200)]
        public static readonly Property<string> AdjustSeqFullCodeProperty = P<MrpAssignProjectDetail>.Register(e => e.AdjustSeqFullCode);
        /// <summary>
        /// AdjustSeq, ChooseAssign, ChooseResult and UpdateData each come as a FullCode and Caption
        /// pair, all labelled for later extension. Each of the eight has a 200-character attribute
        /// and a 400-wide column set in the config, so changing one limit does not change the
        /// other.
        /// </summary>
        public string AdjustSeqFullCode
        {
            get { return GetProperty(AdjustSeqFullCodeProperty); }
            set { SetProperty(AdjustSeqFullCodeProperty, value); }
        }
        /// <summary>
        /// 调整顺序名称(后续扩展使用)
        /// </summary>
        [Label("调整顺序名称(后续扩展)")]
        [MaxLength(200)]
        public static readonly Property<string> AdjustSeqCaptionProperty = P<MrpAssignProjectDetail>.Register(e => e.AdjustSeqCaption);
        public string AdjustSeqCaption
        {
            get { return GetProperty(AdjustSeqCaptionProperty); }
            set { SetProperty(AdjustSeqCaptionProperty, value); }
        }
        /// <summary>
        /// 挑选分配编码(后续扩展使用)
        /// </summary>
        [Label("挑选分配编码(后续扩展)")]
        [MaxLength(200)]
        public static readonly Property<string> ChooseAssignFullCodeProperty = P<MrpAssignProjectDetail>.Register(e => e.ChooseAssignFullCode);
        public string ChooseAssignFullCode
        {
            get { return GetProperty(ChooseAssignFullCodeProperty); }
            set { SetProperty(ChooseAssignFullCodeProperty, value); }
        }
        /// <summary>
        /// 挑选分配名称(后续扩展使用)
        /// </summary>
        [Label("挑选分配名称(后续扩展)")]
        [MaxLength(200)]
        public static readonly Property<string> ChooseAssignCaptionProperty = P<MrpAssignProjectDetail>.Register(e => e.ChooseAssignCaption);
        public string ChooseAssignCaption
        {
            get { return GetProperty(ChooseAssignCaptionProperty); }
            set { SetProperty(ChooseAssignCaptionProperty, value); }
        }
        /// <summary>
        /// 选择结果编码(后续扩展使用)
        /// </summary>
        [Label("选择结果编码(后续扩展)")]
        [MaxLength(200)]
        public static readonly Property<string> ChooseResultFullCodeProperty = P<MrpAssignProjectDetail>.Register(e => e.ChooseResultFullCode);
        public string ChooseResultFullCode
        {
            get { return GetProperty(ChooseResultFullCodeProperty); }
            set { SetProperty(ChooseResultFullCodeProperty, value); }
        }
        /// <summary>
        /// 选择结果名称(后续扩展使用)
        /// </summary>
        [Label("选择结果名称(后续扩展)")]
        [MaxLength(200)]
        public static readonly Property<string> ChooseResultCaptionProperty = P<MrpAssignProjectDetail>.Register(e => e.ChooseResultCaption);
        public string ChooseResultCaption
        {
            get { return GetProperty(ChooseResultCaptionProperty); }
            set { SetProperty(ChooseResultCaptionProperty, value); }
        }
        /// <summary>
        /// 更新数据编码(后续扩展使用)
        /// </summary>
        [Label("更新数据编码(后续扩展)")]
        [MaxLength(200)]
        public static readonly Property<string> UpdateDataFullCodeProperty = P<MrpAssignProjectDetail>.Register(e => e.UpdateDataFullCode);
        public string UpdateDataFullCode
        {
            get { return GetProperty(UpdateDataFullCodeProperty); }
            set { SetProperty(UpdateDataFullCodeProperty, value); }
        }
        /// <summary>
        /// 更新数据名称(后续扩展使用)
        /// </summary>
        [Label("更新数据名称(后续扩展)")]
        [MaxLength(200)]
        public static readonly Property<string> UpdateDataCaptionProperty = P<MrpAssignProjectDetail>.Register(e => e.UpdateDataCaption);
        public string UpdateDataCaption
        {
            get { return GetProperty(UpdateDataCaptionProperty); }
            set { SetProperty(UpdateDataCaptionProperty, value); }
        }
        /// <summary>
        /// 逻辑单元
        /// </summary>
public static readonly ListProperty<EntityList<MrpExecute>> ExecuteListProperty = P<MrpAssignProjectDetail>.RegisterList(e => e.ExecuteList);
/// <summary>
/// Each child list has only a getter that goes through GetLazyList. Callers therefore add items to
/// or remove them from the returned list instead of assigning a new list.
/// </summary>
public EntityList<MrpExecute> ExecuteList
{
get { return GetLazyList(ExecuteListProperty); }
}
/// <summary>
/// 供应排序
/// </summary>
public static readonly ListProperty<EntityList<MrpSupplySort>> SupplySortListProperty = P<MrpAssignProjectDetail>.RegisterList(e => e.SupplySortList);
public EntityList<MrpSupplySort> SupplySortList
{
get { return GetLazyList(SupplySortListProperty); }
}
/// <summary>
/// 供应筛选
/// </summary>
public static readonly ListProperty<EntityList<MrpSupplyWhere>> SupplyWhereListProperty = P<MrpAssignProjectDetail>.RegisterList(e => e.SupplyWhereList);
public EntityList<MrpSupplyWhere> SupplyWhereList
{
get { return GetLazyList(SupplyWhereListProperty); }
}
/// <summary>
/// 需求过滤
/// </summary>
public static readonly ListProperty<EntityList<MrpDemandWhere>> DemandWhereListProperty = P<MrpAssignProjectDetail>.RegisterList(e => e.DemandWhereList);
public EntityList<MrpDemandWhere> DemandWhereList
{
get { return GetLazyList(DemandWhereListProperty); }
}
/// <summary>
/// 需求排序
/// </summary>
public static readonly ListProperty<EntityList<MrpDemandSort>> DemandSortListProperty = P<MrpAssignProjectDetail>.RegisterList(e => e.DemandSortList);
public EntityList<MrpDemandSort> DemandSortList
{
get { return GetLazyList(DemandSortListProperty); }
}
/// <summary>
/// MRP分配方案
/// </summary>
public static readonly IRefIdProperty MrpAssignProjectIdProperty = P<MrpAssignProjectDetail>.RegisterRefId(e => e.MrpAssignProjectId, ReferenceType.Parent);
/// <summary>
/// Id of the owning MrpAssignProject, exposed as a double. The getter casts the value GetRefId
/// returns, and the setter stores the id that ties this row to its parent.
/// </summary>
public double MrpAssignProjectId
{
get { return (double)GetRefId(MrpAssignProjectIdProperty); }
set { SetRefId(MrpAssignProjectIdProperty, value); }
}
/// <summary>
/// Entity side of the same link: it is registered against MrpAssignProjectIdProperty, so the double
/// id and this MrpAssignProject reference describe one parent relation.
/// </summary>
public static readonly RefEntityProperty<MrpAssignProject> MrpAssignProjectProperty = P<MrpAssignProjectDetail>.RegisterRef(e => e.MrpAssignProject, MrpAssignProjectIdProperty);
public MrpAssignProject MrpAssignProject
{
get { return GetRefEntity(MrpAssignProjectProperty); }
set { SetRefEntity(MrpAssignProjectProperty, value); }
}
}
/// <summary>
/// MRP分配方案明细 实体配置
/// </summary>
internal class MrpAssignProjectDetailConfig : EntityConfig<MrpAssignProjectDetail>
{
/// <summary>
/// The table mapping comes first, and then individual text columns get explicit widths. Properties
/// not listed here, such as DemandRange and SupplyRange, keep whatever width the general mapping
/// gives them.
/// </summary>
protected override void ConfigMeta()
{
Meta.MapTable("APS_MRP_PROJECT_DTL").MapAllProperties();
Meta.Property(e => e.DemandSort).ColumnMeta.HasLength(4000);
Meta.Property(e => e.DemandWhere).ColumnMeta.HasLength(4000);
Meta.Property(e => e.SupplySort).ColumnMeta.HasLength(4000);
Meta.Property(e => e.SupplyWhere).ColumnMeta.HasLength(4000);
Meta.Property(e => e.Execute).ColumnMeta.HasLength(4000);
Meta.Property(e => e.AdjustSeqFullCode).ColumnMeta.HasLength(400);
Meta.Property(e => e.AdjustSeqCaption).ColumnMeta.HasLength(400);
Meta.Property(e => e.ChooseAssignFullCode).ColumnMeta.HasLength(400);
Meta.Property(e => e.ChooseAssignCaption).ColumnMeta.HasLength(400);
Meta.Property(e => e.ChooseResultFullCode).ColumnMeta.HasLength(400);
Meta.Property(e => e.ChooseResultCaption).ColumnMeta.HasLength(400);
Meta.Property(e => e.UpdateDataFullCode).ColumnMeta.HasLength(400);
Meta.Property(e => e.UpdateDataCaption).ColumnMeta.HasLength(400);
// Sort and phantoms are both enabled for the detail. MrpExecute does the same, while the demand
// sort and demand filter configs enable phantoms only.
Meta.EnableSort();
Meta.EnablePhantoms();
}
}
}
