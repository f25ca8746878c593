using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.SpecialTimes
{
    /// <summary>
    /// 资源范围，定义当前设备资源关联的范围
    /// </summary>
    public enum ResourceScope
    {
        /// <summary>
        /// 当前资源，默认为当前资源
        /// </summary>
        [Label("当前资源")]
        Resource = 0,

        /// <summary>
        /// 当前车间
        /// </summary>
        [Label("当前车间")]
        Workshop = 1,

        /// <summary>
        /// 所有资源
        /// </summary>
        [Label("所有资源")]
        All = 2,

        /// <summary>
        /// 主副资源（产线）
        /// </summary>
        [Label("主副资源（产线）")]
        Aount = 3,
        Single = Resource,
        Stage = Workshop,
    }
}
