/*
 * Inspection bill status with four real values, 0 to 3, each carrying a Label; every other member
 * is an alias of one of them. Parsing any alias name yields the base value, and because values are
 * shared, ToString may return an alias name instead of the labelled one.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.QMS.Common
{
    /// <summary>
    /// 检验单状态
    /// </summary>
    [Label("检验单状态")]
    public enum InspectionStatus
    {
        [Label("待检")]
        WaitInspection = 0,
        [Label("检验中")]
        Inspecting = 1,
        [Label("已检")]
        Inspectioned = 2,
        [Label("作废")]
        Cancel = 3,
        Editing = Inspecting, Inspected = Inspectioned, Completed = Inspectioned,
        /// <summary>
        /// These waiting and created aliases, including the Chinese-named ones, all equal
        /// WaitInspection (0).
        /// </summary>
        UnChecked = WaitInspection, Unchecked = WaitInspection, UnInspected = WaitInspection, UnInspect = WaitInspection, NotInspect = WaitInspection, NotInspection = WaitInspection, NotInsepcted = WaitInspection, NoInspected = WaitInspection, NoInspection = WaitInspection, NotExamined = WaitInspection, NotStart = WaitInspection, NotStarted = WaitInspection, Pending = WaitInspection, Waiting = WaitInspection, InspectionWait = WaitInspection, Undone = WaitInspection, New = WaitInspection, Create = WaitInspection, Created = WaitInspection, Draft = WaitInspection, 未开始 = WaitInspection, 未开始检验 = WaitInspection, 待检验 = WaitInspection, Release = WaitInspection, Waiver = WaitInspection,
        /// <summary>
        /// Saving, suspending and similar aliases equal Inspecting (1), so such bills count as in
        /// progress.
        /// </summary>
        Checking = Inspecting, Save = Inspecting, NewBuild = Inspecting, InspectOff = Inspecting, Suspended = Inspecting,
 InInspection = Inspecting, InspectionIng = Inspecting, Inspectting = Inspecting, InProcess = Inspecting, InProgress = Inspecting, Underway = Inspecting, Doing = Inspecting, Alreadystarted = Inspecting, Oobing = Inspecting, 检验中 = Inspecting, 已开启检验 = Inspecting,
        /// <summary>
        /// Completion and submission aliases equal Inspectioned (2).
        /// </summary>
        Done = Inspectioned, Finished = Inspectioned, Complete = Inspectioned, InspectCompleted = Inspectioned, Checked = Inspectioned, End = Inspectioned, InspectionEnd = Inspectioned, Submit = Inspectioned, Submited = Inspectioned, Submitted = Inspectioned, Committed = Inspectioned, 已提交 = Inspectioned, 已检验 = Inspectioned,
        /// <summary>
        /// Passed and NotQualified both equal Inspectioned (2), so this status cannot separate
        /// passed bills from failed ones.
        /// </summary>
        Passed = Inspectioned, Qualified = Inspectioned, Qualify = Inspectioned, 合格 = Inspectioned, NotQualified = Inspectioned, Approved = Inspectioned, Confirmed = Inspectioned, Detected = Inspectioned, FirstJudgement = Inspectioned, Enough = Inspectioned,

        /// <summary>
        /// Cancellation aliases equal Cancel (3).
        /// </summary>
        Cancelled = Cancel, Remove = Cancel, Disable = Cancel, 已取消 = Cancel
    }
}
