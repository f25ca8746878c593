/*
 * Labels a container usage record as in use (0), shipped (10) or recycled (20).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Containers
{
    public enum RecordState
    {
        [LabelAttribute("使用中")]
        BeUsed = 0,
        [LabelAttribute("已发货")]
        Delivered = 10,
        [LabelAttribute("已回收")]
        Recycled = 20
    }
}
