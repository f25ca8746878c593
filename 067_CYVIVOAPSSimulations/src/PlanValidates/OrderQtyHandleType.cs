using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Simulations.PlanValidates
{
    /// <summary>
    /// 工艺单计划数处理方式
    /// </summary>
    public enum OrderQtyHandleType
    {
        /// <summary>
        /// 手动处理
        /// </summary>
        [Label("手动处理")]
        ManualProcess = 0,

        /// <summary>
        /// 自动处理较晚拆分的工艺单计划数
        /// </summary>
        [Label("自动处理较晚拆分的工艺单计划数")]
        LatestTaskAutoProcess = 1,

        /// <summary>
        /// 自动处理较早拆分的工艺单计划数
        /// </summary>
        [Label("自动处理较早拆分的工艺单计划数")]
        EarliestTaskAutoProcess = 2,
        SingleOptimize = 3,
    }
}
