using CYVIVO.Domain;

namespace CYVIVO.ObjectModel.Hooks
{
    /// <summary>
    /// 单据启用状态的常用值（State 的别名）
    /// </summary>
    public static class BillStates
    {
        /// <summary>已激活</summary>
        public const State Activated = State.Activated;
    }
}
