using CYVIVO.ObjectModel;

namespace CYVIVO.EventMessages.PQC.Models
{
    /// <summary>
    /// 胶水单类型
    /// </summary>
    public enum GluePatrolInspType
    {
        /// <summary>
        /// 常规
        /// </summary>
        [Label("常规")]
        Normal = 0,

        /// <summary>
        /// 返工
        /// </summary>
        [Label("返工")]
        Rework = 1,
        // 调用方使用的值
        LoadProductInsp = 2,
        PDA = 3,
        Quality = 4,
        [Label("成品")]
        成品 = 5,
    }
}
