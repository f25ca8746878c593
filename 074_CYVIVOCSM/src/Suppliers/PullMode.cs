using CYVIVO.ObjectModel;

namespace CYVIVO.CSM.Suppliers
{
    /// <summary>
    /// Members carry fixed numbers 0 and 1; keep them stable.
    /// </summary>
    public enum PullMode
    {
        /// <summary>
        /// 领料倒冲
        /// </summary>
        [Label("领料倒冲")]
        Receive = 0,
        /// <summary>
        /// 全部倒冲
        /// </summary>
        [Label("全部倒冲")]
        All = 1,
        // 调用方使用的值
        Supplier = 2,
    }
}
