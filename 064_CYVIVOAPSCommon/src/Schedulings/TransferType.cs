using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.Schedulings
{
    /// <summary>
    /// 转款因素
    /// </summary>
    [LabelAttribute("转款因素")]
    public enum TransferType
    {
        /// <summary>
        /// 规格型号
        /// </summary>
        [Label("规格型号")]
        Specification = 0,

        /// <summary>
        /// 相似度
        /// </summary>
        [Label("相似度")]
        Similarity = 10,

        ReferenceTransfer = Similarity
    }
}
