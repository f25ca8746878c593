using CYVIVO.ObjectModel;

namespace CYVIVO.MES.SuperToBigGoods
{
    /// <summary>
    /// 月目标产量的基准
    /// </summary>
    public enum BaseType
    {
        /// <summary>
        /// 按面积
        /// </summary>
        [Label("面积")]
        Area = 0,

        /// <summary>
        /// 按重量
        /// </summary>
        [Label("重量")]
        Weight = 1,
    }
}
