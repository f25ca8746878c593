/*
 * Declares the demand-sort row of an assignment detail. MrpDemandSort adds to MrpSort only a
 * parent reference to MrpAssignProjectDetail, which ties it to that detail's DemandSortList. Its
 * config maps it to APS_MRP_DEMAND_SORT and enables phantoms but, unlike the detail config, does
 * not enable sort.
 */
using CYVIVO.Domain;
using CYVIVO.ManagedProperty;
using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;
using System;
using System.Linq.Expressions;

namespace CYVIVO.APS.Kitting.MrpAssignProjects
{
    [Serializable]
    [ChildEntity]//MRP需求排序
    [Label("MRP需求排序")]
    public class MrpDemandSort : MrpSort
    {
/// <summary>
/// MRP分配方案明细
/// </summary>
public static readonly IRefIdProperty MrpAssignProjectDetailIdProperty = P<MrpDemandSort>.RegisterRefId(e => e.MrpAssignProjectDetailId, ReferenceType.Parent);
public double MrpAssignProjectDetailId
{
get { return (double)GetRefId(MrpAssignProjectDetailIdProperty); }
set { SetRefId(MrpAssignProjectDetailIdProperty, value); }
}
/// <summary>
/// Registered against MrpAssignProjectDetailIdProperty, so the double id and this entity reference
/// describe the same parent link.
/// </summary>
public static readonly RefEntityProperty<MrpAssignProjectDetail> MrpAssignProjectDetailProperty = P<MrpDemandSort>.RegisterRef(e => e.MrpAssignProjectDetail, MrpAssignProjectDetailIdProperty);
public MrpAssignProjectDetail MrpAssignProjectDetail
{
get { return GetRefEntity(MrpAssignProjectDetailProperty); }
set { SetRefEntity(MrpAssignProjectDetailProperty, value); }
}
}
/// <summary>
/// MRP需求排序 实体配置
/// </summary>
internal class MrpDemandSortConfig : EntityConfig<MrpDemandSort>
{
protected override void ConfigMeta()
{
Meta.MapTable("APS_MRP_DEMAND_SORT").MapAllProperties();
Meta.EnablePhantoms();
}
}
}
