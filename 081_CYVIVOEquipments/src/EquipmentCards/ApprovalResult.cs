/*
 * The audit outcome. AuditEquipCardInner treats any value other than 审核通过 as a rejection.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Equipments.EquipmentCards
{
    /// <summary>
    /// 设备卡片审核结果
    /// </summary>
    public enum ApprovalResult
    {
        [Label("审核通过")]
        审核通过 = 1,

        [Label("审核不通过")]
        审核不通过 = 2,
    }
}
