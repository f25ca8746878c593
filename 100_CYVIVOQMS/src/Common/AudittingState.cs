/*
 * Two-state audit flag. Pending and DecisionMaking alias ToAudit (0), and Audited, Completed, End
 * and the other extra names alias Auditted (1).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Common
{
    /// <summary>
    /// 审核状态
    /// </summary>
    [Label("审核状态")]
    public enum AudittingState
    {
        [Label("待审")]
        ToAudit = 0,
        [Label("已审")]
        Auditted = 1,
        Pending = ToAudit, DecisionMaking = ToAudit,
        Audited = Auditted, AuditPass = Auditted, Completed = Auditted, Confirm = Auditted, End = Auditted, Finished = Auditted,

    }
}
