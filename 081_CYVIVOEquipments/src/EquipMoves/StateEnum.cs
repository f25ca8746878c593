/*
 * Approval states for equipment moves: awaiting submission, awaiting review, approved or rejected.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Equipments.EquipMoves
{
    public enum StateEnum
    {
        [Label("待提交")]
        Submiting,

        [Label("待审核")]
        Auditing,

        [Label("已审核")]
        Audited,

        [Label("已驳回")]
        Reject,
    }
}
