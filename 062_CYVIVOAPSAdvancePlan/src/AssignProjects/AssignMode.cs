using CYVIVO.ObjectModel;

namespace CYVIVO.APS.AdvancePlan.AssignProjects
{
    /// <summary>
    /// 分派模式
    /// </summary>
    public enum AssignMode
    {
        /// <summary>
        /// 切换方向
        /// </summary>
        [Label("切换方向")]
        SwitchDirection = 1,

        /// <summary>
        /// 强制分派
        /// </summary>
        [Label("强制分派")]
        ForceAssign = 11,

        /// <summary>
        /// 忽略
        /// </summary>
        [Label("忽略")]
        Ignore = 21,

        /// <summary>
        /// 不分派
        /// </summary>
        [Label("不分派")]
        NoAssign = 31,
        ATC = 41,
        OnlyATC = 51,
        ManualAfterATC = 61,
        AutoAfterATC = 71,
        START = 81,
        END = 91,
        FACTORY = 101,
        FACTORY_OFFDAY = 111,
        AssignModeByReverse = 121,

    }
}
