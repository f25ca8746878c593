using CYVIVO.ObjectModel;

namespace CYVIVO.SPC.ControlChartRules
{
    /// <summary>
    /// Defines which subgroup OneData sampling takes from each group: a random one, the first one,
    /// or the last one.
    /// </summary>
    public enum GetGroupMode
    {
        /// <summary>
        /// 在区间内随机取组
        /// </summary>
        [Label("在区间内随机取组")]
        Random = 0,

        /// <summary>
        /// 取区间内开始子组
        /// </summary>
        [Label("取区间内开始子组")]
        GetStartSubGroups = 1,

        /// <summary>
        /// 取区间内结束子组
        /// </summary>
        [Label("取区间内结束子组")]
        GetEndSubGroups = 2
    }
}
