using CYVIVO.ObjectModel;

namespace CYVIVO.Core.Enums
{
    /// <summary>
    /// 设备质量状态
    /// </summary>
    public enum QualityState
    {
        /// <summary>
        /// 合格
        /// </summary>
        [Label("合格")]
        Qualified = 0,

        /// <summary>
        /// 不合格
        /// </summary>
        [Label("不合格")]
        NotQualified = 1,

        /// <summary>
        /// 已维修
        /// </summary>
        [Label("已维修")]
        Repaired = 2,

        /// <summary>
        /// 报废
        /// </summary>
        [Label("报废")]
        Scrap = 3,
    }
}
