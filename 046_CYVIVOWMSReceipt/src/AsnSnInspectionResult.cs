using CYVIVO.ObjectModel;
using CYVIVO.WMS.Receipt.Receipt;

namespace CYVIVO.WMS.Receipt
{
    /// <summary>
    /// 收货明细检验和IQC检验单共用的明细料号检验状态
    /// </summary>
    public enum AsnSnInspectionResult
    {
        /// <summary>
        /// 未质检
        /// </summary>
        [Label("未质检")]
        None,
        /// <summary>
        /// 合格
        /// </summary>
        [Label("合格")]
        Pass,
        /// <summary>
        /// 不合格
        /// </summary>
        [Label("不合格")]
        Fail,
        Nonconforming = Fail,
    }
}
