using CYVIVO.Domain;

namespace CYVIVO.WMS.INV.Count
{
    /// <summary>
    /// 盘点规则的启用状态（规则的 State 取这些值）
    /// </summary>
    public static class StockCountRuleState
    {
        /// <summary>启用</summary>
        public const State Enable = State.Enable;
    }

    /// <summary>
    /// 盘点单状态（单据的 State 取这些值）
    /// </summary>
    public static class StockCountState
    {
        /// <summary>新建（创建）</summary>
        public const CountState New = CountState.Create;
    }
}
