using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt.SaleRetDeliveryReceipt
{
    /// <summary>
    /// 退货状态
    /// </summary>
    public enum RetDeliveryState
    {
        /// <summary>
        /// 创建
        /// </summary>
        [Label("创建")]
        New = 0,

        /// <summary>
        /// 审核
        /// </summary>
        [Label("审核")]
        Audited = 1,

        /// <summary>
        /// 取消
        /// </summary>
        [Label("取消")]
        Cancel = 2,
        
        /// <summary>
        /// 执行中
        /// </summary>
        [Label("执行中")]
        UnderExecution = 3,

        /// <summary>
        /// 完工
        /// </summary>
        [Label("完工")]
        Delivery = 4,
    }
}
