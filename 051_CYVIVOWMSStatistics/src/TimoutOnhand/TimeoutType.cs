using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Statistics.TimoutOnhand
{
    /// <summary>
    /// 超期类型
    /// </summary>
    public enum TimeoutType
    {
        /// <summary>
        /// 已过失效日期
        /// </summary>
        [Label("已超期")]
        Expired = 0,

        /// <summary>
        /// 在失效预警提前期内
        /// </summary>
        [Label("即将超期")]
        EarlyWarn = 1
    }
}
