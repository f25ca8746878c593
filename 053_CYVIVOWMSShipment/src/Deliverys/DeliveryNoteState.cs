using CYVIVO.ObjectModel;
using CYVIVO;

namespace CYVIVO.WMS.Shipment.Deliverys
{
    /// <summary>
    /// 发货通知单状态
    /// </summary>
    public enum DeliveryNoteState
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
        Audited = 10,
        /// <summary>
        /// 取消
        /// </summary>
        [Label("取消")]
        Cancel = 20,
        /// <summary>
        /// 执行中
        /// </summary>
        [Label("执行中")]
        UnderExecution = 30,
        /// <summary>
        ///  交货
        /// </summary>
        [Label("完工")]
        Delivery = 40
    }
}
