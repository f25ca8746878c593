using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt.CostCenterReturns.Enums
{
    /// <summary>
    /// 成本中心退库单状态
    /// </summary>
    public enum StockPresentType
    {
        /// <summary>
        /// 保存
        /// </summary>
        [Label("保存")]
        Saved = 0,

        /// <summary>
        /// 审核
        /// </summary>
        [Label("审核")]
        Audited = 1,

        /// <summary>
        /// 送达
        /// </summary>
        [Label("已送达")]
        Delivered = 2,
    }
}
