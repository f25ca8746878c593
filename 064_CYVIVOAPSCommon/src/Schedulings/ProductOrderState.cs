using CYVIVO.ObjectModel;

namespace CYVIVO.APS.Common.Schedulings
{
    /// <summary>
    /// 生产订单状态
    /// </summary>
    public enum ProductOrderState
    {
        /// <summary>
        /// 未生成
        /// </summary>
        [Label("未生成")]
        UNGENERATE = 0,

        /// <summary>
        /// 已生成
        /// </summary>
        [Label("已生成")]
        GENERATE = 10,

        /// <summary>
        /// 无效
        /// </summary>
        [Label("无效")]
        INVALID = 15,

        /// <summary>
        /// 挂起
        /// </summary>
        [Label("挂起")]
        HANGUP = 20,

        /// <summary>
        /// 部分下达
        /// </summary>
        [Label("部分下达")]
        PARTIALRELEASE = 24,

        /// <summary>
        /// 已下达
        /// </summary>
        [Label("已下达")]
        RELEASE = 26,

        /// <summary>
        /// 部分完成
        /// 
        /// 表示某个订单中至少有一个制程工艺单已完成，则为部分完成
        /// </summary>
        [Label("部分完成")]
        PARTIALCOMPLETE = 28,

        /// <summary>
        /// 已完成
        /// 
        /// 表示所有制程工艺单均已完成，则为已完成。
        /// </summary>
        [Label("已完成")]
        COMPLETE = 30
    }
}
