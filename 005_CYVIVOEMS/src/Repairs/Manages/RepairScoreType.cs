/*
 * Repair ratings from one to five points; each member's value equals its score, so casting to int
 * gives the points, and zero names no member.
 */
using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Repairs.Manages
{
    /// <summary>
    /// 维修评分
    /// </summary>
    public enum RepairScoreType
    {
        [Label("1分")]
        One=1,
        [Label("2分")]
        Two=2,
        [Label("3分")]
        Three=3,
        [Label("4分")]
        Four=4,
        [Label("5分")]
        Five=5
    }
}
