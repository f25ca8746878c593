using CYVIVO.MetaModel;
using CYVIVO.ObjectModel;


namespace CYVIVO.EMS.Fittings.Scraps
{
    /// <summary>
    /// 配件来源
    /// </summary>
    public enum FittingScrapType
    {
        /// <summary>
        /// 正常
        /// </summary>
        [Label("正常")]
        Normal =1,
        /// <summary>
        /// Abnormal is 0 and Normal is 1, the reverse of declaration order.
        /// </summary>
        [Label("异常")]
        Abnormal =0
    }
}
