using CYVIVO.ObjectModel;

namespace CYVIVO.Warehouses.Enums
{
    /// <summary>
    /// 强制收货控制
    /// </summary>
    public enum ForcedReceive
    {
        /// <summary>
        /// 不生效
        /// </summary>
        [Label("不生效")]
        NotEffective = 0,
        /// <summary>
        /// 生效
        /// </summary>
        [Label("生效")]
        Effective = 1,
        // 调用方使用的值
        Open = Effective,
        Yes = Effective,
    }
}
