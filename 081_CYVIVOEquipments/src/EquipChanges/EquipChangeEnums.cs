/*
 * Approval states for equipment change records, from awaiting submission to approved or rejected,
 * and the cycle units of day and month.
 */
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.Equipments.EquipChanges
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

    public enum CycleUnitEnum
    {
        [Label("日")]
        Day,

        [Label("月")]
        Month,
    }
}
