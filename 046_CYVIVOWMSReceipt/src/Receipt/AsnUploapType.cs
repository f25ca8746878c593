using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt.Receipt
{
    /// <summary>
    /// ASN 创建可执行的任务数控制
    /// </summary>
    public enum AsnUploapType
    {
        /// <summary>
        /// ASN 允许建提建多任务执行
        /// </summary>
        [Label("多任务")]
        MultiTasking,

        /// <summary>
        /// ASN 一单一任务
        /// </summary>
        [Label("单任务")]
        SingleTasking,
        [Label("按明细")]
        按明细,
        [Label("按交易")]
        按交易,
        [Label("同步上传")]
        SynchronousUpload
    }
}
