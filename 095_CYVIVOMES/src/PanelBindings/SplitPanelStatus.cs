/*
 * Panel split status: not yet split (0) or already split (1).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.MES.PanelBindings
{
    public enum SplitPanelStatus
    {
        [Label("未分板")]
        NotSplit = 0,

        [Label("已分板")]
        AlreadySplit = 1,
    }
}
