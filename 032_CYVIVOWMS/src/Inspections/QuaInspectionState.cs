/*
 * Defines six labelled quality-inspection states, 0 to 5: not submitted, submitted, inspected,
 * cancelled, partly inspected and needing inspection. Every later member is an alias of one of
 * these, so the many status names used by callers collapse onto five values; Cancel (3) has no
 * alias.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Inspections
{
    public enum QuaInspectionState
    {
        [LabelAttribute("未报检")]
        UnInspection = 0,
        [LabelAttribute("已报检")]
        Inspection = 1,
        [LabelAttribute("已质检")]
        QuaInspection = 2,
        [LabelAttribute("已取消")]
        Cancel = 3,
        [LabelAttribute("部分质检")]
        PartQuaInspection = 4,
        [LabelAttribute("需检验")]
        Duty = 5,
        MateriaRlNeedsInspection = Duty,
        NoDeal = UnInspection, Default = UnInspection, 检验完成 = QuaInspection, None = UnInspection, NoInspection = UnInspection, NoInspect = UnInspection, NoBeSubmmit = UnInspection, Not = UnInspection, NoPlan = UnInspection,
        BeSubmmited = Inspection, Created = Inspection, Prepared = Inspection,
        // 046 DiskCollectService：不需要 IQC 检验、直接落地的收货明细（之后生成入库转储单）
        Pending = QuaInspection,
        Complete = QuaInspection, Completed = QuaInspection, Finished = QuaInspection, Executed = QuaInspection, Inspected = QuaInspection, QuaInspectionClose = QuaInspection, PassAudit = QuaInspection,
        Qualified = QuaInspection, Qualifed = QuaInspection, QualityCheckMerits = QuaInspection, QualityCheck = QuaInspection, Yes = QuaInspection,
        /// <summary>
        /// Names meaning inspection is not required or exempt also equal QuaInspection (2). Such
        /// lines therefore compare the same as lines that were actually inspected.
        /// </summary>
        NoNeed = QuaInspection, NotRequired = QuaInspection, Exemption = QuaInspection, WaitGrounding = QuaInspection,
        NoReport = UnInspection, Reported = Inspection, AlreadyReported = Inspection, WaitInspection = Inspection, Waiting = Inspection, Inspectiong = Inspection, BeInspection = Inspection, Have = QuaInspection,
        /// <summary>
        /// Fail and Unqualified equal QuaInspection (2), just as Passed does. The value therefore
        /// records that inspection finished, not what its outcome was.
        /// </summary>
        Audited = QuaInspection, Delaring = Inspection, Fail = QuaInspection, Inspeced = QuaInspection, NonInspection = UnInspection, NotAccepted = UnInspection, NotChecking = UnInspection, NotInspecte = UnInspection, Passed = QuaInspection, Report = Inspection, Submit = Inspection, UnReported = UnInspection, Unqualified = QuaInspection, Wait = Inspection, die = Inspection,
        待检 = Inspection,
        // 046 收货明细状态按质检状态推进：PartCheck 已报检、All 部分质检、Yes 已质检（与 AsnState 的同名状态对应）
        PartCheck = Inspection, All = PartQuaInspection,
        /// <summary>
        /// These partial-inspection names equal PartQuaInspection (4).
        /// </summary>
        PartQuaInspectionClose = PartQuaInspection, PartInspect = PartQuaInspection, Partial = PartQuaInspection,
    }
}
