using CYVIVO.ObjectModel;

namespace CYVIVO.Resources.WipResources
{
    /// <summary>
    /// 领料方式
    /// </summary>
    public enum PullType
    {
        /// <summary>
        /// This is the only pull method defined. It pulls material by the order's remaining
        /// required quantity.
        /// </summary>
        [CYVIVO.ObjectModel.Label("按订单剩余需求数量领料")]
        ByResidueQty = 0
    }

    /// <summary>
    /// 生效状态
    /// </summary>
    public enum EffectiveStatus
    {
        /// <summary>
        /// 未生效
        /// </summary>
        [CYVIVO.ObjectModel.Label("未生效")]
        NotEffective = 0,

        /// <summary>
        /// 已生效
        /// </summary>
        [CYVIVO.ObjectModel.Label("已生效")]
        Effective = 1
    }
}
