using System;

namespace CYVIVO.EventMessages.MES.Inspection
{
    /// <summary>
    /// 检验单审核信息基类
    /// </summary>
    [Serializable]
    public class InspBillAuditInfoBase
    {
    }
}
