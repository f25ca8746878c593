using System;
using CYVIVO.Domain;
using CYVIVO.ObjectModel;

namespace CYVIVO.ShipPlan
{
    /// <summary>
    /// 配送状态
    /// </summary>
    [Serializable]
    public enum DeliveryState
    {
        /// <summary>
		/// 创建
		/// </summary>
        [Label("创建")]
        Created = 10,

        /// <summary>
        /// 审核
        /// </summary>
        [Label("审核")]
        Aduited = 20,

        /// <summary>
        /// 执行中
        /// </summary>
        [Label("执行中")]
        Executing = 30,

        /// <summary>
        /// 已完成
        /// </summary>
        [Label("已完成")]
        Finished = 40,

        /// <summary>
        /// 取消
        /// </summary>
        [Label("取消")]
        Cancel = 50,

        /// <summary>
        /// 关闭
        /// </summary>
        [Label("关闭")]
        ClosePlan = 60,

        create = Created, review = Aduited, running = Executing, CompleteDelivery = Finished, CancelComplete = Cancel, 已关闭 = ClosePlan, 已分配完 = Finished, New = Created
    }
    /// <summary>
    /// The source of a delivery plan: either built in this system or coming from outside.
    /// </summary>
    [Serializable]
    public enum DeliverySourceType
    {
        /// <summary>
        /// 自建
        /// </summary>
        [Label("自建")]
        SelfBuild = 0,
        /// <summary>
        /// 外部
        /// </summary>
        [Label("外部")]
        External = 1,
        /// <summary>
        /// 批量创建（委外备料等单据生成）
        /// </summary>
        [Label("批量创建")]
        BashedCreate = 2
    }
}
