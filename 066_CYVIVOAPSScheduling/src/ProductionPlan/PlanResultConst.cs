using CYVIVO.APS.Scheduling.PlanEdition;

namespace CYVIVO.APS.Scheduling.ProductionPlan
{
    /// <summary>
    /// 计划结果比较用的常量
    /// </summary>
    public static class PlanResultConst
    {
        /// <summary>
        /// 变动项
        /// </summary>
        public static class ChangeItem
        {
            /// <summary>
            /// 未指定变动项（全部），不按变动项过滤
            /// </summary>
            public const ChangeItemType NotProvided = ChangeItemType.All;
        }
    }
}
