using CYVIVO.ObjectModel;

namespace CYVIVO.Items
{
    /// <summary>
    /// 物料的分类标识：采购收货按它分成品、原材料、线边仓三类建单
    /// </summary>
    public enum ClassifySign
    {
        /// <summary>
        /// 成品件
        /// </summary>
        [Label("成品件")]
        成品件 = 0,
        /// <summary>
        /// 原材料
        /// </summary>
        [Label("原材料")]
        原材料 = 1,
        /// <summary>
        /// 线边仓
        /// </summary>
        [Label("线边仓")]
        线边仓 = 2,
    }
}
