/*
 * Enumerates the states of an adjustment document from Create (0) to UnAudit (6), each with a
 * display label.
 */
using CYVIVO.LES;
using CYVIVO.ObjectModel;
namespace CYVIVO.WMS.INV.Adjust
{
    public enum AdjustState
    {
        [Label("创建")]
        Create = 0,

        [Label("审批")]
        Audit = 1,

        [Label("工作流审批中")]
        Auditing = 2,

        [Label("执行中")]
        Executing = 3,

        [Label("完工")]
        Finish = 4,

        [Label("关闭")]
        Close = 5,

        [Label("未审批")]
        UnAudit = 6
    }

    
}
