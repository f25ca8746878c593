using CYVIVO.ObjectModel;

namespace CYVIVO.Tech.Routings.Technologys
{
    /// <summary>
    /// 工艺路线图节点类型
    /// </summary>
    public enum ActivityType
    {
        /// <summary>
        /// 开始
        /// </summary>
        [Label("开始")]
        Start = 0,

        /// <summary>
        /// 工序
        /// </summary>
        [Label("工序")]
        Process = 1,

        /// <summary>
        /// 结束
        /// </summary>
        [Label("结束")]
        End = 2,
    }
}
