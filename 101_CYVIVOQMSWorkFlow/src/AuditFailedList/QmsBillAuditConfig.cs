/*
 * Holds the category settings of one failed-audit workflow definition: an optional inspection
 * type, a string of quality-category ids and the matching category names. Each value lives in a
 * registered entity property and is read and written through GetProperty and SetProperty.
 * ToConfigJson writes the three values as JSON. The controller and validation rule in this module
 * deserialize the definition's CategoryConfig string back into this type with Newtonsoft, then use
 * the type and id list to choose or check a definition.
 */
namespace CYVIVO.QMS.WorkFlow.AuditFailedList;

using Newtonsoft.Json;
using CYVIVO.Core.Inspections;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;
using CYVIVO.WorkFlow.Base.FlowDefinitions.Categorys;

/// <summary>
/// 不合格审核工作流分类配置
/// </summary>
[Serializable]
[RootEntity]
[Label("不合格审核工作流分类配置")]
public class QmsBillAuditConfig : WorkFlowCategoryConfigBase
{
    /// <summary>
    /// 检验类型
    /// </summary>
    [Label("检验类型")]
    public static readonly Property<InspectionType?> InspectionTypeProperty = P<QmsBillAuditConfig>.Register(e => e.InspectionType);

    /// <summary>
    /// 检验类型
    /// </summary>
    public InspectionType? InspectionType
    {
        // A null inspection type means the definition is not tied to any type; the definition
        // lookup treats it as a wider match.
        get { return this.GetProperty(InspectionTypeProperty); }
        set { this.SetProperty(InspectionTypeProperty, value); }
    }

    /// <summary>
    /// 质量分类ID集合
    /// </summary>
    [Label("质量分类ID集合")]
    public static readonly Property<string> JoinQualityCategotyIdsProperty = P<QmsBillAuditConfig>.Register(e => e.JoinQualityCategotyIds);

    /// <summary>
    /// 质量分类ID集合
    /// </summary>
    public string JoinQualityCategotyIds
    {
        // The controller parses this value with ToIdList and tests a bill's quality-category id
        // against it. When it is null or empty, the definition counts as category-free in the
        // lookups that require no categories.
        get { return this.GetProperty(JoinQualityCategotyIdsProperty); }
        set { this.SetProperty(JoinQualityCategotyIdsProperty, value); }
    }

    /// <summary>
    /// 质量分类名称集合
    /// </summary>
    [Label("质量分类名称集合")]
    public static readonly Property<string> JoinQualityCategotyNamesProperty = P<QmsBillAuditConfig>.Register(e => e.JoinQualityCategotyNames);

    /// <summary>
    /// 质量分类名称集合
    /// </summary>
    public string JoinQualityCategotyNames
    {
        get { return this.GetProperty(JoinQualityCategotyNamesProperty); }
        set { this.SetProperty(JoinQualityCategotyNamesProperty, value); }
    }

    /// <inheritdoc/>
    public override string ToConfigJson()
    {
        // The anonymous object keeps the JSON names equal to the property names, so deserializing
        // into this class maps them back.
        return JsonConvert.SerializeObject(new
        {
            this.InspectionType,
            this.JoinQualityCategotyIds,
            this.JoinQualityCategotyNames
        });
    }

    /// <summary>
    /// 获取显示配置字符串
    /// </summary>
    /// <returns></returns>
    public override string GetDisplayConfigStr()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        // A null inspection type leaves the label part empty, while the separators are still
        // written.
        sb.Append("检验类型：" + (this.InspectionType != null ? ((InspectionType)this.InspectionType).ToLabel() : null) + ";");
        // The stored names are shown as they are; the ids are not used for display.
        sb.Append("质量分类：" + this.JoinQualityCategotyNames + ";");
        return sb.ToString();
    }
}
