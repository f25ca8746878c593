using CYVIVO.ObjectModel;

namespace CYVIVO.WMS.Receipt.ArrivalPlans
{
    /// <summary>
    /// 到货状态
    /// </summary>
    public enum ArrivalState
    {
        /// <summary>
        /// 保存
        /// </summary>
        [Label("创建")]
        Save = 0,

        /// <summary>
        /// 审核
        /// </summary>
        [Label("审核")]
        Audit = 1,

        /// <summary>
        /// 取消
        /// </summary>
        [Label("取消")]
        Cancel = 2,

        /// <summary>
        /// 已建单
        /// </summary>
        [Label("已建单")]
        Created = 3,

        /// <summary>
        /// 执行中
        /// </summary>
        [Label("执行中")]
        Execute = 4,

        /// <summary>
        /// 已完成
        /// </summary>
        [Label("已完成")]
        Finish = 5
    }
}
