using CYVIVO.ObjectModel;

namespace CYVIVO.Items.Items
{
    /// <summary>
    /// 销售区域（同义的名称取相同的值）
    /// </summary>
    public enum SaleAreaType
    {
        /// <summary>
        /// 国内
        /// </summary>
        [Label("国内")]
        Domestic = 0,
        EN = 0,
        /// <summary>
        /// 国外
        /// </summary>
        [Label("国外")]
        Export = 1,
        Abroad = 1, ENGLISH = 1,
        // 调用方使用的值
        /// <summary>同 Domestic</summary>
        国内 = Domestic,
        /// <summary>同 Export</summary>
        国外 = Export,
    }
}
