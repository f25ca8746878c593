/*
 * Two label states, stored as 0 (created) and 1 (effective).
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Labels
{
    /// <summary>
    /// 标签状态
    /// </summary>
    public enum LabelState
    {
        [Label("已创建")]
        Created = 0,
        [Label("有效")]
        Effect = 1,
    }
}
