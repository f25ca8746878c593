/*
 * Defines the failed-audit workflow category under the name held in CategoryName. Each new
 * instance carries a fresh QmsBillAuditConfig, so definitions in this category hold an inspection
 * type and a quality-category list.
 */
namespace CYVIVO.QMS.WorkFlow.AuditFailedList;

using CYVIVO.WorkFlow.Base.FlowDefinitions.Categorys;
using CYVIVO.WorkFlow.Base.FlowInstances;

/// <summary>
/// 不合格审核工作流分类
/// </summary>
[Serializable]
public class QmsBillAuditCategory : WorkFlowCategoryBase
{
    /// <summary>
    /// 不合格审核分类
    /// </summary>
    public static readonly string CategoryName = "不合格审核";

    /// <summary>
    /// 构造函数
    /// </summary>
    public QmsBillAuditCategory()
    {
        // UnqualifiedAuditController looks up enabled definitions by this same static name.
        this.Name = CategoryName;
        this.Config = new QmsBillAuditConfig();
    }
}
