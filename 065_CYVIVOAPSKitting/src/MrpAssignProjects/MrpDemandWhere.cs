/*
 * Declares the demand-filter row of an assignment detail. MrpDemandWhere adds to MrpWhere only a
 * parent reference to MrpAssignProjectDetail, which ties it to that detail's DemandWhereList. Its
 * config maps it to APS_MRP_DEMAND_WHERE and enables phantoms but not sort.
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
    [ChildEntity]//MRP需求条件
    [Label("MRP需求筛选")]
    public class MrpDemandWhere : MrpWhere
    {
/// <summary>
/// MRP分配方案明细
/// </summary>
public static readonly IRefIdProperty MrpAssignProjectDetailIdProperty = P<MrpDemandWhere>.RegisterRefId(e => e.MrpAssignProjectDetailId, ReferenceType.Parent);
public double MrpAssignProjectDetailId
{
get { return (double)GetRefId(MrpAssignProjectDetailIdProperty); }
set { SetRefId(MrpAssignProjectDetailIdProperty, value); }
}
public static readonly RefEntityProperty<MrpAssignProjectDetail> MrpAssignProjectDetailProperty = P<MrpDemandWhere>.RegisterRef(e => e.MrpAssignProjectDetail, MrpAssignProjectDetailIdProperty);
public MrpAssignProjectDetail MrpAssignProjectDetail
{
get { return GetRefEntity(MrpAssignProjectDetailProperty); }
set { SetRefEntity(MrpAssignProjectDetailProperty, value); }
}
}
internal class MrpDemandWhereConfig : EntityConfig<MrpDemandWhere>
{
protected override void ConfigMeta()
{
Meta.MapTable("APS_MRP_DEMAND_WHERE").MapAllProperties();
// TargetType is inherited from MrpWhere, and this config widens its column to 4000 in this table.
Meta.Property(e =>e.TargetType).ColumnMeta.HasLength(4000);
Meta.EnablePhantoms();
}
}
}
