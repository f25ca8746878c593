using CYVIVO.Domain;

namespace CYVIVO.WMS.INV.OverDueRules
{
    /// <summary>
    /// 超期管理规则的启用状态（规则的 State 取这两个值）
    /// </summary>
    public static class OverDueListState
    {
        /// <summary>启用</summary>
        public const State Enable = State.Enable;

        /// <summary>禁用</summary>
        public const State DisEnable = State.DisEnable;
    }
}
