using CYVIVO.ObjectModel;
using CYVIVO;

namespace CYVIVO.WMS.Shipment.DeliveryPlans
{
    /// <summary>
    /// 发货计划状态
    /// </summary>
    public enum PlanState
    {
        /// <summary>
        /// 创建
        /// </summary>
        [Label("创建")]
        Created = 0,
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
        Executing = 3,
        /// <summary>
        /// 完工
        /// </summary>
        [Label("完工")]
        Finished = 4,
        /// <summary>
        /// 延迟发货
        /// </summary>
        [Label("延迟发货")]
        Delay = 5,
    }
}
