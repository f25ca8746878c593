/*
 * Gives storage-location names to platform State values: open, Enable and Normal all equal
 * State.Enable, and closed and Disable equal State.Disable, so queries compare a location's State
 * with State.Enable directly.
 */
using CYVIVO.Domain;

namespace CYVIVO.Warehouses
{
    /// <summary>
    /// 储位状态：储位的 State 取平台 State 的值
    /// </summary>
    public static class StorageLocationState
    {
        /// <summary>储位开启</summary>
        public const State 储位开启 = State.Enable;
        public const State Enable = State.Enable;
        public const State Normal = State.Enable;
        /// <summary>储位关闭</summary>
        public const State 储位关闭 = State.Disable;
        public const State Disable = State.Disable;
    }
}
