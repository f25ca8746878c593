using CYVIVO.ObjectModel;

namespace CYVIVO.MES.ProductionVolumes
{
    /// <summary>
    /// 卷号货品状态
    /// </summary>
    public enum ProductGoodsStatus
    {
        /// <summary>
        /// 正常
        /// </summary>
        [Label("正常")]
        Normal = 0,

        /// <summary>
        /// 超出（不计入存储筒子数）
        /// </summary>
        [Label("超出")]
        OverSortie = 1,
    }
}
