using CYVIVO.ObjectModel;

namespace CYVIVO.MES.BatchWIP.Products
{
    /// <summary>
    /// 批次来源枚举
    /// </summary>
    public enum BatchSource
    {
        /// <summary>
        /// 拆批
        /// </summary>
        [Label("拆批")]
        Split,

        /// <summary>
        /// 合批
        /// </summary>
        [Label("合批")]
        Merge
    }
}
