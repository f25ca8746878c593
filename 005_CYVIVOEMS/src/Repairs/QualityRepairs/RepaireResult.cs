using CYVIVO.ObjectModel;

namespace CYVIVO.EMS.Repairs.QualityRepairs
{
    /// <summary>
    /// 品质维修单-维修结果
    /// </summary>
    public enum RepaireResult
    {
        /// <summary>
        /// 可用
        /// </summary>
        [Label("可用")]
        Enable = 0,
        /// <summary>
        /// 报废
        /// </summary>
        [Label("报废")]
        Scrap = 1,

        /// <summary>
        /// 降级使用
        /// </summary>
        [Label("降级使用")]
        Degrade = 2
    }
}
