using System;
using CYVIVO.Common.WorkFlow.Models;

namespace CYVIVO.WorkFlow.Base.Common.Activities.Audit
{
    /// <summary>
    /// 审批活动（类似于ERP里的表单）
    /// </summary>
    [Serializable]
    public class AuditModel : TriggerModel
    {
	    /// <summary>
	    /// 审批意见
	    /// </summary>
	    public string Opinion { get; set; }
    }
}
