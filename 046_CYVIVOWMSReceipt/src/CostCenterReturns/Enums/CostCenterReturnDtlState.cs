using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt.CostCenterReturns.Enums
{
    /// <summary>
    /// 成本中心退库单状态
    /// </summary>
    public enum CostCenterReturnDtlState
    {
        /// <summary>
        /// 保存
        /// </summary>
        [Label("创建")]
        Craeted = 0,
    }
}
