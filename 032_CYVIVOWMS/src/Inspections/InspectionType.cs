/*
 * Classifies inspections by labelled code from 0 to 6. The recheck kinds also carry Category
 * "Recheck" and Incoming carries "Inspection", while the remaining kinds have no category.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Inspections
{
    public enum InspectionType
    {
        [LabelAttribute("来料检验"), System.ComponentModel.Category("Inspection")]
        Incoming = 0,
        [LabelAttribute("超期复检"), System.ComponentModel.Category("Recheck")]
        OverdueRecheck = 1,
        [LabelAttribute("其他复检"), System.ComponentModel.Category("Recheck")]
        OtherRecheck = 2,
        [LabelAttribute("返工")]
        Rework = 3,
        [LabelAttribute("挑选")]
        Sorting = 4,
        [LabelAttribute("预警复检"), System.ComponentModel.Category("Recheck")]
        EarlyWarning = 5,
        [LabelAttribute("客户退货不良")]
        客户退货不良 = 6,
        /// <summary>
        /// Folds Iqc and ASN into Incoming (0), three recheck names into OverdueRecheck (1), and
        /// Reinspection and Qc into OtherRecheck (2).
        /// </summary>
        Iqc = Incoming, ASN = Incoming, Reexamination = OverdueRecheck, OverdueInspection = OverdueRecheck, BatchReexamination = OverdueRecheck, Reinspection = OtherRecheck, Qc = OtherRecheck,
    }
}
