using CYVIVO.ObjectModel;

namespace CYVIVO.Inventory.Piles
{
    /// <summary>
    /// 垛日志的操作类型
    /// </summary>
    public enum PileOpType
    {
        /// <summary>
        /// 垛状态变更
        /// </summary>
        [Label("垛状态变更")]
        PileState = 0,

        /// <summary>
        /// 收货导入
        /// </summary>
        [Label("收货导入")]
        ReceiveImport = 10,

        /// <summary>
        /// 移除物料
        /// </summary>
        [Label("移除")]
        Remove = 20,
    }
}
