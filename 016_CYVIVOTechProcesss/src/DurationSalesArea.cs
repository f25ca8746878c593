using CYVIVO.ObjectModel;

namespace CYVIVO.Tech.Processs
{
    /// <summary>
    /// 销售区域
    /// </summary>
    public enum DurationSalesArea
    {
        /// <summary>
        /// 中文
        /// </summary>
        [Label("中文")]
        CHS = 0,
        /// <summary>
        /// 英文
        /// </summary>
        [Label("英文")]
        ENG = 1,
        // 调用方使用的值
        Abroad = ENG,
        Domestic = CHS,
        Export = ENG,
        国内 = CHS,
        国外 = ENG,
    }
}
