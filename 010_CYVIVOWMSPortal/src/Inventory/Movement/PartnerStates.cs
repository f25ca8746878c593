using CYVIVO.Domain;

namespace CYVIVO.Inventory.Movement
{
    /// <summary>
    /// 客户状态的常用值（客户的 State）
    /// </summary>
    public static class CustomerState
    {
        /// <summary>已确认（启用）</summary>
        public const State Confirmed = State.Activated;
    }

    /// <summary>
    /// 供应商状态的常用值（供应商的 State）
    /// </summary>
    public static class SupplierState
    {
        /// <summary>已确认（启用）</summary>
        public const State Confirmed = State.Activated;
    }
}
