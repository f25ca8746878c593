/*
 * Enumerates outbound-bill dispositions, valued zero to two: rework or repair, extra draw and
 * sluggish.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.OQC.OutboundBills
{
    public enum SolutionType
    {
        [Label("返工返修")]
        ReworkRepair = 0,
        [Label("加抽")]
        ExtraDraw = 1,
        [Label("呆滞")]
        Sluggish = 2,
    }
}
