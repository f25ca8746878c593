/*
 * Type of a requisition or return document: made by hand (0, the default value) or made
 * automatically (1).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.WMS.MaterialBills
{
    /// <summary>
    /// 领料/退料单类型
    /// </summary>
    public enum MesMrpType
    {
        [Label("手工单")]
        MANUAL = 0 ,
        [Label("自动单")]
        AUTO = 1
    }
}
