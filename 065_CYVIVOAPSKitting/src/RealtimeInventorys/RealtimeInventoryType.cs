using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Kitting.RealtimeInventorys
{
    /// <summary>
    /// 在线实时库存类型
    /// </summary>
    public enum RealtimeInventoryType
    {
        /// <summary>
        /// (线边)在线库存
        /// </summary>
        [Label("在线")]
        Online = 0,

        /// <summary>
        /// 仓库库存
        /// </summary>
        [Label("库存")]
        Inv = 1,
    }
}
