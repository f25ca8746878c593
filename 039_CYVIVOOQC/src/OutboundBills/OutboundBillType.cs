using CYVIVO.ObjectModel;

namespace CYVIVO.OQC.OutboundBills
{
    /// <summary>
    /// 检验单类型
    /// </summary>
    public enum OutboundBillType
    {
        /// <summary>
        /// 常规
        /// </summary>
        [Label("常规")]
        Conventional = 0,
        /// <summary>
        /// 加抽
        /// </summary>
        [Label("加抽")]
        ExtraDraw = 1,
        /// <summary>
        /// 全检
        /// </summary>
        [Label("全检")]
        FullInspection = 2,

        /// <summary>
        /// 客户验货
        /// </summary>
        [Label("客户验货")]
        CustInspection = 3,

        /// <summary>
        /// 客户验货加抽
        /// </summary>
        [Label("客户验货加抽")]
        CustInspectionSample = 4,

        /// <summary>
        /// 待处理加抽
        /// </summary>
        [Label("待处理加抽")]
        WaitExtraDraw=5,
    }

}
