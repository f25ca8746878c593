using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Inspections
{
    /// <summary>
    /// Partial inspection has the highest value, so numeric order does not match progress order.
    /// </summary>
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
        None = UnInspection, NoInspection = UnInspection, NoInspect = UnInspection, NoBeSubmmit = UnInspection, Not = UnInspection, NoPlan = UnInspection,
        BeSubmmited = Inspection, Created = Inspection, Pending = Inspection, Prepared = Inspection,
        Complete = QuaInspection, Completed = QuaInspection, Finished = QuaInspection, Executed = QuaInspection, Inspected = QuaInspection, QuaInspectionClose = QuaInspection, PassAudit = QuaInspection,
        Qualified = QuaInspection, Qualifed = QuaInspection, QualityCheckMerits = QuaInspection, QualityCheck = QuaInspection, All = QuaInspection, Yes = QuaInspection,
        NoNeed = QuaInspection, NotRequired = QuaInspection, Exemption = QuaInspection,
        PartQuaInspectionClose = PartQuaInspection, PartInspect = PartQuaInspection, PartCheck = PartQuaInspection, Partial = PartQuaInspection,
    }
}
