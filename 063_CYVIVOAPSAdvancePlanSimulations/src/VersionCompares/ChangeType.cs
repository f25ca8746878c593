/*
 * Four change states, each carrying a display label, numbered 0 to 3 in declaration order.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.APS.AdvancePlan.Simulations.VersionCompares
{
    public enum ChangeType
    {
        [Label("新增")]
        Create,
        [Label("修改")]
        Update,
        [Label("删除")]
        Delete,
        [Label("未变化")]
        Unchanged
    }
}
