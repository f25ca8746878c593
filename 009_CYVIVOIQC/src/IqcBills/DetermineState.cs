/*
 * Defines two determination outcomes with fixed numeric values, each carrying a display label.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.IQC.IqcBills
{
    public enum DetermineState
    {
        [Label("审批后让步接收")]
        Compromise = 0,
        [Label("退货")]
        Retur = 1,
    }
}
