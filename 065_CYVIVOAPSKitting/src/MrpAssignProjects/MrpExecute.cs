/*
 * Declares one execution unit of an assignment detail. An MrpExecute holds a code and a caption
 * and points to its owning MrpAssignProjectDetail through a parent reference, which ties it to
 * that detail's ExecuteList. MrpExecuteConfig maps it to APS_MRP_EXECUTE, widens the code column,
 * and enables both sort and phantoms as the detail config does.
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
    [ChildEntity]//Mrp物料分配
    [Label("Mrp物料分配")]
    public class MrpExecute : DataEntity
    {
/// <summary>
/// 执行编码
/// </summary>
[Label("执行编码")]
[MaxLength(400)]
public static readonly Property<string> ExecuteFullCodeProperty = P<MrpExecute>.Register(e => e.ExecuteFullCode);
/// <summary>
/// Carries a 400-character attribute while the config sets its column width to 800, and the two
/// limits are set separately.
/// </summary>
public string ExecuteFullCode
{
    get { return GetProperty(ExecuteFullCodeProperty); }
    set { SetProperty(ExecuteFullCodeProperty, value); }
}
/// <summary>
/// 执行名称
/// </summary>
[Label("执行名称")]
public static readonly Property<string> ExecuteCaptionProperty = P<MrpExecute>.Register(e => e.ExecuteCaption);
/// <summary>
/// Has no length attribute and no width in the config, so its column keeps whatever the general
/// mapping assigns.
/// </summary>
public string ExecuteCaption
{
    get { return GetProperty(ExecuteCaptionProperty); }
    set { SetProperty(ExecuteCaptionProperty, value); }
}
/// <summary>
/// MRP分配方案明细
/// </summary>
public static readonly IRefIdProperty MrpAssignProjectDetailIdProperty = P<MrpExecute>.RegisterRefId(e => e.MrpAssignProjectDetailId, ReferenceType.Parent);
/// <summary>
/// Parent id exposed as a double through a cast of GetRefId's result. This is the value that ties
/// the row to its MrpAssignProjectDetail.
/// </summary>
public double MrpAssignProjectDetailId
{
get { return (double)GetRefId(MrpAssignProjectDetailIdProperty); }
set { SetRefId(MrpAssignProjectDetailIdProperty, value); }
}
/// <summary>
/// Registered against MrpAssignProjectDetailIdProperty, so the id above and this entity reference
/// are two views of one parent link.
/// </summary>
public static readonly RefEntityProperty<MrpAssignProjectDetail> MrpAssignProjectDetailProperty = P<MrpExecute>.RegisterRef(e => e.MrpAssignProjectDetail, MrpAssignProjectDetailIdProperty);
public MrpAssignProjectDetail MrpAssignProjectDetail
{
get { return GetRefEntity(MrpAssignProjectDetailProperty); }
set { SetRefEntity(MrpAssignProjectDetailProperty, value); }
}
    }
    /// <summary>
    /// Mrp物料分配 实体配置
    /// </summary>
    internal class MrpExecuteConfig : EntityConfig<MrpExecute>
    {
protected override void ConfigMeta()
{
Meta.MapTable("APS_MRP_EXECUTE").MapAllProperties();
Meta.Property(e => e.ExecuteFullCode).ColumnMeta.HasLength(800);
// Enabling sort here matches the detail config, whereas the demand sort and demand filter configs
// enable phantoms only.
Meta.EnableSort();
Meta.EnablePhantoms();
}
    }
}
