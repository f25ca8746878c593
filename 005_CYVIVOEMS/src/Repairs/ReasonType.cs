/*
 * Cause of a fault: human (1) or not human (2); the default value zero names neither.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Repairs
{
    /// <summary>
    /// 故障原因类型
    /// </summary>
    public enum ReasonType
    {
        [Label("人为")]
        People = 1,

        [Label("非人为")]
        NoPeople = 2
    }
}
